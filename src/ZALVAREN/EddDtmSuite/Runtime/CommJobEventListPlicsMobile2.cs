/*
 * Reads a device's parameter-change history over a packet-based request protocol and merges it
 * with the history already stored in the device variables. doJob runs a state machine: read the
 * storage status, send a request with a start id, poll until the device reports ready, read the
 * packet count, fetch packets one by one into a byte buffer, signal the end of the transfer, then
 * decode, merge and optionally save. Each protocol step first builds a CommPacket in the shared
 * comm field and then polls it on later passes. StateInitialized marks which half is pending, and
 * loop lets doJob move on within the same call. The result is returned as a serialized event
 * history through GetSpecificData.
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
    /// Each doJob call advances the state machine until a step has to wait for the device, so doJob
    /// has to be called again until jobDone is set.
    /// </summary>
    public class CommJobEventListPlicsMobile2 : CommJob
    {
        /// <summary>
        /// Source of the stored EventHistory, the ActualTimeDifference used when decoding, and the
        /// identity fields copied into the result.
        /// </summary>
        private InstanceVariables devData;

        private States state;
        /// <summary>
        /// Device parameter indices used by the protocol steps; set once in the constructor to the
        /// VvoIndexParameter values.
        /// </summary>
        private VvoIndexValues vvoIndex;
        /// <summary>
        /// Status of the last finished packet; GetSpecificData uses it to choose between returning
        /// the history and returning error info.
        /// </summary>
        private int commStatus;
        private Parameters parList;
        private Transactions transactionsList;
       

        private DtmContext context;    

        /// <summary>
        /// The one packet in flight: each step overwrites it when it starts, so only one request is
        /// outstanding at a time.
        /// </summary>
        private CommPacket comm;

        // fuer Kommunikation
        private ushort gui_Id;
        /// <summary>
        /// Largest payload asked for per packet; computed in request() from the server's response
        /// limit.
        /// </summary>
        private ushort packetSize;
        /// <summary>
        /// Counts packet-number mismatches over the whole transfer and is never reset, so more than
        /// three mismatches in total end the job with an error.
        /// </summary>
        private int retryCount;
        /// <summary>
        /// First event id requested from the device; 1 asks for the full history, otherwise it is
        /// one past the newest stored parameter item.
        /// </summary>
        private uint startIdParams;
        /// <summary>
        /// Date of the newest stored parameter item; status() compares it with the device's last
        /// entry time.
        /// </summary>
        private uint startTimeParams;
        /// <summary>
        /// Number of packets the device reported; packetNo counts from 0 and must match the number
        /// each packet carries.
        /// </summary>
        private int packetCount;
        private uint packetNo;
        
        /// <summary>
        /// Holds the raw bytes of all received packets, in order, as boxed bytes; it is only
        /// decoded after the transfer ends.
        /// </summary>
        private System.Collections.ArrayList eventData;
        /// <summary>
        /// Result history built in evalParameter and then merged with evhOld.
        /// </summary>
        private EventHistory evh;
        /// <summary>
        /// History deserialized from the device variables; set to null whenever it cannot be
        /// continued, so only new data is returned.
        /// </summary>
        private EventHistory evhOld;
        /// <summary>
        /// Last value read in waitRequest: 0 still busy, 1 data ready, 2 nothing new for the
        /// requested id.
        /// </summary>
        private int requestStatus;
        /// <summary>
        /// Stays 0 in this class; it is added to the state number when a progress step is looked
        /// up.
        /// </summary>
        private int progressStepOffset;
        /// <summary>
        /// False means the current step has not sent its packet yet; true means the next pass polls
        /// the existing comm.
        /// </summary>
        private bool StateInitialized = false;

        /// <summary>
        /// A 60-second window, renewed after each packet, that bounds how long readData keeps
        /// retrying while the sensor reports busy.
        /// </summary>
        private CommJob.TimeoutCheck timeout;

        /// <summary>
        /// Target path for saving the result; an empty string means no file is written.
        /// </summary>
        private string autoSaveFile;
        /// <summary>
        /// Set by a step to make doJob process the new state at once instead of returning.
        /// </summary>
        private bool loop = false;
     
        /// <summary>
        /// Parameter index for each protocol step: status, request, read status, packet count, end
        /// of transfer, packet read and packet pointer.
        /// </summary>
        private class VvoIndexValues
        {
            public int EventStorageStatus;
            public int EventRequest;
            public int EventReadStatus;
            public int EventPacketCount;
            public int EventTransmissionFinished;
            public int EventPacketRead;
            public int EventPacketPointer;         
        }

        private enum StorageSelection
        {
            events = 0,
            parameter = 1
        }

        /// <summary>
        /// The index set this job uses; the constructor always picks it.
        /// </summary>
        private class VvoIndexParameter : VvoIndexValues
        {
            public VvoIndexParameter()
            {
                EventStorageStatus = 249;
                EventRequest = 250;
                EventReadStatus = 251;
                EventPacketCount = 252;
                EventTransmissionFinished = 253;
                EventPacketRead = 254;
                EventPacketPointer = 255;
            }
        }

        /// <summary>
        /// Besides naming steps, the numeric values serve as keys for the progress steps registered
        /// in doJob.
        /// </summary>
        enum States
        {
            notStarted = 0,
            baseData,
            waitingBaseData,
            status,
            request,
            waitRequest,
            packetCount,
            setPacketPointer,            
            readData,
            transmissionFinished,
            evalData,
            doneOK,
            doneError
        }

        /// <summary>
        /// Prepares the job: picks a session id, reads an optional auto-save path and works out
        /// where the incremental read has to start from the stored history.
        /// </summary>
        public CommJobEventListPlicsMobile2(JobRequestData initData, NetCommWrapper commServer,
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
            // Random.Next excludes its upper bound, so the session id lies between 1 and 65534 and
            // is never zero.
            this.gui_Id = (ushort)(new Random()).Next(1, 65535);
            this.packetCount = 0;
            this.packetNo = 0;
            this.startIdParams = 1;
            this.eventData = new System.Collections.ArrayList();
            this.evh = null;
            this.autoSaveFile = "";
            // The same id is sent with the request, the packet pointer and the end-of-transfer
            // command.
            this.timeout = new CommJob.TimeoutCheck(60);

            // allocate vvo indices         
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                      
            // check parameter variant
            this.vvoIndex = new VvoIndexParameter();            

           

            // check auto save name
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // SpecificData is optional XML; LoadXml throws on malformed text, which fails
            // construction.
            if (initData.SpecificData != null)
            {
                doc.LoadXml(initData.SpecificData);
                if (doc.DocumentElement != null)
                {
                    if (doc.DocumentElement.Attributes.GetNamedItem("autoSaveFile") != null)
                    {
                        autoSaveFile = doc.DocumentElement.GetAttribute("autoSaveFile");
                    }
                }
            }
            this.evhOld = new EventHistory();
            // If the stored history cannot be deserialized, the job reads everything from id 1 and
            // returns no old data.
            if (this.evhOld.Deserialize(devData.GetVariable("EventHistory").ValueStr))
            {
                // Every parameter item overwrites the start values, so the last one in the list
                // sets them; for example, if the last parameter item has id 41, reading starts at
                // 42.
                for (int i = 0; i < this.evhOld.Count; i++)
                {
                    if (this.evhOld[i] is EventHistoryParameterItem)
                    {
                        this.startIdParams = this.evhOld[i].EventId + 1;
                        this.startTimeParams = this.evhOld[i].EventDate;
                    }
                }
            }
            else
            {
                this.startIdParams = 1;
                this.evhOld = null;
            } 
        }

        
        /// <summary>
        /// A cancel request wins over everything else; otherwise the switch runs repeatedly while a
        /// step sets loop and returns as soon as a step is waiting.
        /// </summary>
        protected override void doJob()
        {
            

            // A cancelled job ends at once as failed, without finishing the transfer on the
            // device.
            if (releaseRequest)
            {
                this.state = States.doneError;
                this.lastError = "Canceled";
                this.Success = false;
                this.jobDone = true;
                return;
            }
            do
            {
                loop = false;
                switch (this.state)
                {
                    case States.notStarted:
                        
                        // Progress runs from 0 to 100 percent; the step weights below are keyed by
                        // state number, so readData gets most of the bar.
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;

                        this.progressStepOffset = 0;
                        // state, step, description
                        progressData.AddStep((int)States.request, 5, dictionary.Text("5400"));
                        progressData.AddStep((int)States.waitRequest, 5, dictionary.Text("5400"));
                        progressData.AddStep((int)States.packetCount, 5, dictionary.Text("5400"));
                        progressData.AddStep((int)States.readData, 45, dictionary.Text("5400"));
                        progressData.AddStep((int)States.transmissionFinished, 5, dictionary.Text("5400"));

                        loop = true;
                        // next state
                        this.state = States.status;
                        break;

                    case States.status:
                        // Each step method returns true only when its packet has completed with an
                        // OK status; the transition and the reset of StateInitialized happen here.
                        if (this.status())
                        {
                            this.state = States.request;
                                this.StateInitialized = false;
                        }
                        break;

                    case States.request:
                        if (this.request())
                        {
                                // 0.7 reports the step as mostly done once its packet is
                                // acknowledged.
                                this.progress = this.progressData.GetProgressInfo((int)this.state + this.progressStepOffset,
                                    0.7, this.jobType);
                                this.state = States.waitRequest;
                                this.StateInitialized = false;
                        }
                        break;

                    case States.waitRequest:
                        if (this.waitRequest())
                        {
                                this.progress = this.progressData.GetProgressInfo((int)this.state + this.progressStepOffset,
                                    0.7, this.jobType);
                            // Status 1 goes on to reading data; status 2 skips the transfer and
                            // decodes the empty buffer, which yields an empty history that is
                            // still merged with old data.
                            if (this.requestStatus == 1)
                            {
                                this.state = States.packetCount;
                                this.StateInitialized = false;
                            }
                            if (this.requestStatus == 2)
                            {

                                    this.StateInitialized = false;
                                    this.state = States.evalData;
                                    loop = true;
                            }
                        }
                        break;

                    case States.packetCount:
                        if (this.readPacketCount())
                        {
                                this.progress = this.progressData.GetProgressInfo((int)this.state + this.progressStepOffset,
                                    0.7, this.jobType);
                                this.state = States.readData; 
                                this.StateInitialized = false;
                        }
                        break;
                    case States.setPacketPointer:
                            if (this.setPacketPointer())
                            {
                                // The timeout is renewed after repositioning, so busy retries on
                                // the re-read packet get a fresh 60 seconds.
                                this.timeout = new TimeoutCheck(60);
                                this.state = States.readData; 
                                this.StateInitialized = false;
                            }
                        break;
                    case States.readData:
                        // readData sets the next state itself, so only the per-step flag is reset
                        // here.
                        if (this.readData())
                        {
                            this.StateInitialized = false;
                        }
                        break;
    
                    case States.transmissionFinished:
                        if (this.transmissionFinished())
                        {
                                this.progress = this.progressData.GetProgressInfo((int)this.state + this.progressStepOffset,
                                    0.7, this.jobType);
                                this.StateInitialized = false;
                                this.state = States.evalData;
                        }
                        break;

                    // This case does not set loop, so doneOK is handled on the next doJob call.
                    case States.evalData:
                        this.evalParameter(); 
                        this.MergeOldData();
                        // check for saving file
                        if (this.autoSaveFile != "")
                            saveFile();
                        // ok
                        this.state = States.doneOK;
                        break;

                    case States.doneError:
                        // Both end states report 100 percent and set jobDone; they differ only in
                        // Success.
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
            } while (loop);
        }



        /// <summary>
        /// Releases only the packet of the last step; earlier packets were replaced in comm.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                this.comm.Release();
            }
        }

        /// <summary>
        /// Decodes the buffer as status events: a 2-byte count, a 1-byte element type, then items
        /// read one after another with a shared index.
        /// </summary>
        private void evalEvents()
        {
                // zeitstempel seit 1970 in sekunden
                TimeSpan tsSinceEpoch = (DateTime.Now).Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
                // Seconds since 1970, computed from the local clock rather than UTC.
                long timestamp = (long)tsSinceEpoch.TotalSeconds;       

                if (this.eventData.Count == 0)
                {
                    this.evh = new EventHistory(0, 2, timestamp);
                }
                else
                {
                    byte[] data = new byte[this.eventData.Count];
                    this.eventData.CopyTo(data);
                    // The header is three bytes: the count in bytes 0 and 1, the element type in
                    // byte 2; decoding starts at index 3.
                    int index = 0;
                    // read header
                    int count = (int)ByteArray.BytesToLongVVO2(data, index, 2, false);
                    index += 2;
                    byte elementType;
                    // get byte 0 or 1
                    // distinguish event or parameter
                    elementType = data[index];
                    index += 1;

                    // The history is sized from the header count; a failing item stops the loop
                    // and leaves the later slots unfilled.
                    this.evh = new EventHistory(count, 2, timestamp);

                    // Only element type 1 is decoded; any other type leaves a sized history with
                    // no items.
                    if (elementType == 1)
                    {
                        // read elements in a loop
                        for (int i = 0; i < count; i++)
                        {
                            // check for event type
                                EventHistoryItem item = new EventHistoryStatusItem();
                                // Each item gets the device time difference before decoding, so
                                // its dates can be adjusted as it is read.
                                item.ActualTimeDifference = (uint)this.devData.GetVariable("ActualTimeDifference").ValueDbl;
                                if (!item.ReadFromByteArrayP2(data, ref index))
                                {
                                    break;
                                }
                                this.evh[i] = item;
                        }
                    } 
                  
                }  

                // Identity fields are set in both branches, so even an empty history carries the
                // device name and serial number.
                evh.DeviceTypeNo = this.devData.GetVariable("SubDeviceType").ValueStr;
                evh.SerialNumber = this.devData.GetVariable("Serialnumber").ValueStr;
                evh.DeviceTag = this.devData.GetVariable("DeviceTag").ValueStr;
                evh.DeviceName = this.devData.GetVariable("DeviceName").ValueStr;
                evh.DtmVersion = context.DtmVersion;
        }
        /// <summary>
        /// Decodes the buffer as parameter changes, applies device-specific value corrections and
        /// stores the result in the field evh.
        /// </summary>
        private void evalParameter()
        {
            // zeitstempel seit 1970 in sekunden
            TimeSpan tsSinceEpoch = (DateTime.Now).Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
            long timestamp = (long)tsSinceEpoch.TotalSeconds;

            // An empty history is set first, so an empty buffer still leaves evh non-null and
            // GetSpecificData can serialize it.
            this.evh = new EventHistory(0, 2, timestamp);
            if (this.eventData.Count == 0)
            {

            }
            else
            {
                // get the whole byte array
                byte[] data = new byte[this.eventData.Count];
                this.eventData.CopyTo(data);
                int index = 0;
                // read header
                int count = (int)ByteArray.BytesToLongVVO2(data, index, 2, false);
                index += 2;
                // get byte 0 or 1
                // distinguish event or parameter
                byte elementType = data[index];
                index += 1;

                // read data
                EventHistory evh = new EventHistory(count, 2, timestamp);

                

                // check for parameter block
                if (elementType == 2)
                {
                    // Holds the last non-empty user name, because an item with an empty name takes
                    // it; for example, items with users "a", "", "b" end up as "a", "a", "b".
                    string user = "";                   
                    // read elements in a loop
                    for (int i = 0; i < count; i++)
                    {
                        // allocate for basic
                            EventHistoryParameterItem item = new EventHistoryParameterItem();
                            item.ActualTimeDifference = (uint)this.devData.GetVariable("ActualTimeDifference").ValueDbl;
                            // Decoding stops at the first item that cannot be read; items read
                            // before it are kept.
                            if (!item.ReadFromByteArrayPlicsMobile2(data, ref index))
                            {
                                break;
                            }

                            // behandeln der User einträge im Parameter       
                            if (item.UserName != "")
                                user = item.UserName;
                            else
                                item.UserName = user;                          
                       
                            // attach
                            evh[i] = item;                        
                    }
                }
                
                // The corrections act on the local history before it is appended to the empty
                // field history.
                Plicsmobile2Functions func = new Plicsmobile2Functions();
                if (func != null)
                {
                    func.EventListParameterValueCorrections(new DtmMethodArgument(this.devData, context, dictionary,
                        0, this.parList), evh, transactionsList);
                }

                
                
                // merge to event history
                this.evh = this.evh.Add(evh);
                

                // Identity fields are filled only when data was received; with an empty buffer the
                // result stays an empty, unlabelled history.
                this.evh.DeviceTypeNo = this.devData.GetVariable("SubDeviceType").ValueStr;
                this.evh.SerialNumber = this.devData.GetVariable("Serialnumber").ValueStr;
                this.evh.DeviceTag = this.devData.GetVariable("DeviceTag").ValueStr;
                this.evh.DeviceName = this.devData.GetVariable("DeviceName").ValueStr;
                this.evh.DtmVersion = context.DtmVersion;
            }            

        }
        /// <summary>
        /// On success the caller gets the serialized history; otherwise it gets the last comm
        /// status and error text.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK && evh != null)
            {
                res.SpecificData = evh.Serialize();
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), this.lastError);
            }            
        }

        /// <summary>
        /// Puts the old history first and appends the newly read items, so the result covers
        /// everything recorded so far.
        /// </summary>
        private void MergeOldData()
        {
            // evhOld is null when no stored history could be read or when status() found it no
            // longer matches the device.
            if (this.evhOld == null)
            {
                return;
            }


            if (this.evhOld.Count > 0)
            {

                EventHistory merged = this.evhOld.Add(this.evh);
                this.evh = merged;
            }
        }
        /// <summary>
        /// Reads the device's storage status and checks whether the stored history can be
        /// continued; any mismatch or unreadable value makes the job read from id 1.
        /// </summary>
        private bool status()
        {
            if (!StateInitialized)
            { // Read Event Storage state

                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(2, vvoIndex.EventStorageStatus, true, IndexBytes(""));
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        // read out time values
                        try
                        {
                           
                            // Struct element 0 is the time of the device's last entry and element
                            // 2 its id; a parse failure goes to the catch below.
                            uint timeOfLastEntry = UInt32.Parse(comm.GetStructDataString(2, 0));
                            uint idOfLastEntry = UInt32.Parse(comm.GetStructDataString(2, 2));
                            // check if data was not deleted
                            if (this.startIdParams > idOfLastEntry + 1 || this.startTimeParams > timeOfLastEntry)
                            {
                                // Example: stored items end at id 10, so startIdParams is 11; if
                                // the device's last id is 4, then 11 > 5 and the device history is
                                // treated as new.
                                this.evhOld = null;
                                this.startIdParams = 1;
                            }
                        }
                        catch
                        {
                            // Unreadable status values are handled the same way as a mismatch, not
                            // as an error.
                            this.evhOld = null;
                            this.startIdParams = 1;
                        }
                        loop = true;
                        return true;
                    }
                    else
                    { // error
                        // A failed status read ends the job through doneError.
                        setErrorStat();
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sends the read request: struct element 0 is the start id, 1 the packet size, 2 the
        /// session id and 3 the type value.
        /// </summary>
        private bool request()
        {
            
            if (!StateInitialized)
            { // Request packet count
                byte type = 60;
                UInt32 param2 = 1;
                
                
                // Example: with MaxDataLenResp 128, packets carry at most 128 - 2 - 10 = 116 data
                // bytes.
                this.packetSize = (ushort)(this.commServer.MaxDataLenResp - 2 - 10);
                // Overwrites the default of 1 with the start id worked out in the constructor and
                // status().
                param2 = this.startIdParams;
                

                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameter(1, vvoIndex.EventRequest, true, IndexBytes(""));                
                
                comm.SetStructData(1, 0, param2.ToString());
                comm.SetStructData(1, 1, this.packetSize.ToString());
                comm.SetStructData(1, 2, gui_Id.ToString());                
                comm.SetStructData(1, 3, type.ToString());
                
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        loop = true;
                        return true;
                    }
                    else
                    { // error
                        setErrorStat();
                        return false;
                    }
                }
            }
            return false;
        }

       

        /// <summary>
        /// Polls the read status until the device has prepared the data; each poll is a new upload
        /// packet.
        /// </summary>
        private bool waitRequest()
        {
          if (!StateInitialized)
            { // Read packet count
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(1, vvoIndex.EventReadStatus, true, IndexBytes(""));
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        // 0 if in progress
                        // 1 if the request was successful
                        // 2 if the request was successful and no event exists for the requested id                        
                        this.requestStatus = Int32.Parse(comm.GetStructDataString(1, 1));
                        // Struct element 1 carries the status: 0 still busy, 1 data ready, 2
                        // nothing to send for the requested id.
                        switch (this.requestStatus)
                        {
                            // Busy: the packet is rebuilt on the next doJob call; loop is not set,
                            // so the job does not poll in a tight loop within one call.
                            case 0:
                                this.StateInitialized = false;
                                return false;
                            case 1:
                                break;
                            // Returns without setting loop; doJob sets loop itself for this case.
                            case 2:
                                return true;
                        }

                        // Any other status value returns true, but doJob moves on only for 1 or 2,
                        // so the state stays waitRequest.
                        loop = true;
                        return true;
                    }
                    else
                    { // error
                        setErrorStat();
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads how many packets the device prepared and restarts the packet counter at zero.
        /// </summary>
        private bool readPacketCount()
        {
            if (!StateInitialized)
            { // Read packet count
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(1, vvoIndex.EventPacketCount, true, IndexBytes(""));
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        // A count of zero or less makes readData skip straight to the
                        // end-of-transfer step.
                        this.packetCount = comm.GetDataInt(1);
                        this.packetNo = 0;
                        loop = true;
                        return true;
                    }
                    else
                    { // error
                        setErrorStat();
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads one packet per round and appends it to eventData, checking its number against
        /// packetNo; on a mismatch it repositions the device, and on a busy sensor it retries
        /// within the timeout.
        /// </summary>
        private bool readData()
        {
            if (!StateInitialized)
            {
                // Nothing to read: the end of the transfer is still signalled to the device.
                if (this.packetCount > 0)
                {
                    // read packets
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameter(1, vvoIndex.EventPacketRead, true, IndexBytes(""));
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
            else
            {
                // Progress inside the read step is packetNo / (packetCount + 1), so it stays below
                // 1; for example, packet 2 of 5 gives 2/6, about 0.33.
                if (comm.PollAsync())
                {
                    // progress                    
                    this.progress = progressData.GetProgressInfo((int)this.state + this.progressStepOffset, this.packetNo
                        / ((double)this.packetCount + 1), this.jobType);                    
                    commStatus = comm.GetCommStatus();
                    if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                    {                        
                        // Struct element 0 is the packet number sent by the device; element 1 is
                        // its payload as decimal byte values separated by semicolons.
                        int testNo = Int32.Parse(comm.GetStructDataString(1, 0));                       
                        // get data                     
                        string data = comm.GetStructDataString(1, 1);
                        // byte.Parse throws on an empty or non-numeric entry, and nothing in this
                        // method catches it.
                        string[] allData = data.Split(';');
                        byte[] data00 = new byte[allData.Length];
                        for (int i = 0; i < allData.Length; i++)
                        {
                            data00[i] = byte.Parse(allData[i]);                                                        
                        }
                        // Only a packet with the expected number is appended, so eventData stays
                        // in order with no duplicates.
                        if (testNo == packetNo)
                        {
                            // copy to data area
                            for (int i = 0; i < data00.Length; i++)
                            {
                                this.eventData.Add(data00[i]);
                            }
                            // finished check
                            if (this.packetNo + 1 >= this.packetCount)
                            {
                                // Example: with packetCount 3, packets 0, 1 and 2 are read and the
                                // transfer ends after packet 2, because 2 + 1 >= 3.
                                this.state = States.transmissionFinished;
                                loop = true;
                                return true;
                            }
                            this.packetNo += 1;
                            this.state = States.readData;
                            this.StateInitialized = false;
                        }
                        else
                        {
                            // A wrong packet number sends the job to setPacketPointer, which asks
                            // the device for packetNo again; the fourth mismatch in total fails
                            // the job.
                            this.retryCount += 1;
                            if (retryCount > 3)
                            {
                                // somethings wrong
                                setErrorStat();
                                return false;
                            }
                            // set to last packet
                            this.state = States.setPacketPointer;
                            this.StateInitialized = false;
                        }
                        // Each OK packet renews the busy-retry window.
                        this.timeout = new TimeoutCheck(60);
                        loop = true;
                    }
                    else
                    {
                        // If the sensor reports busy and the 60 seconds are not up, the same
                        // packet number is requested again on a later pass; otherwise the job
                        // fails.
                        if (waitForSensor(comm, 1) && !this.timeout.TimeOver)
                        {
                            // must read all packets from beginning
                            // sensor is momentarily occupied 
                            // next loop step
                            this.StateInitialized = false;
                            
                        }
                        else
                        {
                            // error
                            setErrorStat();
                        }                       
                    }
                }
            }
            return false;         
        }



        /// <summary>
        /// Tells the device which packet to send next, with the session id as struct element 0 and
        /// packetNo as element 1; the outcome is not checked.
        /// </summary>
        private bool setPacketPointer()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameter(1, vvoIndex.EventPacketPointer, true, IndexBytes(""));
                comm.SetStructData(1, 0, this.gui_Id.ToString());
                comm.SetStructData(1, 1, this.packetNo.ToString());
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    // not important if error
                    this.state = States.readData;
                    // Completion of the packet is enough: the state goes back to readData even if
                    // the device refused the pointer.
                    this.StateInitialized = false;
                    loop = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tells the device the transfer is over, sending the session id; it completes whatever
        /// status comes back.
        /// </summary>
        private bool transmissionFinished()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameter(1, vvoIndex.EventTransmissionFinished, true, IndexBytes(""));
                comm.SetData(1, this.gui_Id.ToString());
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    loop = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Leaves loop untouched, so doneError is finalised on the next doJob call unless a step
        /// had already set loop.
        /// </summary>
        private void setErrorStat()
        {
            this.state = States.doneError;
            this.lastError = this.dictionary.Text("3417");
        }

        /// <summary>
        /// Writing the file is best effort: a failure is swallowed and the job still ends as
        /// successful.
        /// </summary>
        private void saveFile()
        {
            try
            {
                this.evh.Serialize(this.autoSaveFile);
            }
            catch
            {
                // ignore error
            }
        }

    }
}
