/*
 * Runs one cycle of live measured values for a device as a step-by-step state machine, with each
 * doJob call doing at most one step. A cycle builds or updates the XML value list, writes any
 * queued simulation requests, and sends a packet that registers every enabled value by parameter
 * number and index words. It then reads the floats back into the list and writes or reads the
 * device clock. The list in dynVarList is the shared state: SetDynParam stores an idx per value
 * that GetDynParam reads and clears, and Simulation and Clock write attributes into it.
 * SetJobParameter can queue simulation requests or a clock write at any time, and restart only
 * leaves done, so a finished cycle starts over by updating the existing list.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Each doJob call does one piece of work and returns; steps that wait on the device return
    /// false until PollAsync on their packet returns true.
    /// </summary>
    public
    class CommJobDynValuesMetV1 : CommJob
    {
        /// <summary>
        /// Steps run in declaration order, except that simulation repeats while requests remain and
        /// is skipped when none are queued; done is left only through restart.
        /// </summary>
        private enum States
        {
            notStarted = 0,
            simulation,
            setDynParam,
            getDynParam,
            clock,

            done
        }

        /// <summary>
        /// Packet for the value list; SetDynParam builds it and GetDynParam reads its results, so
        /// it has to stay alive between those steps.
        /// </summary>
        private CommPacket comm;
        private States state;
        /// <summary>
        /// Status of the last finished value packet; 0 and 1 count as success everywhere it is
        /// tested, and it is the only status GetSpecificData looks at, so clock and simulation
        /// failures do not show there.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// Root DynValues holds one child per value block whose name ends in a three-digit block
        /// number (SB_001 gives 1), each with one element per value carrying enabled, pnr, i1 to
        /// i5, unitCode and formatInfo.
        /// </summary>
        private XmlDocument dynVarList;
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList;
        private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData;
        /// <summary>
        /// Staged copy from NewDevData, merged into devData only at the start of the next cycle, so
        /// the data does not change while a cycle runs.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables newDevData;
        private DtmContext context;
        private DynValuesMetList dynValueMetList;
        /// <summary>
        /// Written to the list's build attribute when it is built fresh, which happens only while
        /// dynVarList is still empty.
        /// </summary>
        int buildCnt = 0;
        // the device clock (StructDataYear 68[0,part,1,0]): a SetTime of the clock page writes it, each cycle reads it
        private CommPacket clockComm;
        /// <summary>
        /// setTimeRequest is set by SetJobParameter and consumed when a clock packet is built;
        /// clockWrite remembers whether the packet in flight is that write.
        /// </summary>
        private bool setTimeRequest, clockWrite;
        /// <summary>
        /// Seconds added to the PC's time for a clock write, e.g. 3600 with the PC at 10:00:00
        /// writes 11:00:00; it stays set for later writes until the next SetTime.
        /// </summary>
        private double newTimeDifference;
        /// <summary>
        /// Raised on each successful read of the device time and written beside the difference.
        /// </summary>
        private int timeUploadCount;
        // the simulation page's SimulationRequests (value nodes with simulationChange and simulationValueChange), written
        // before the next read: the switch 75[value kind,block,block kind] and the value 27[the index words the value is read with]
        private readonly System.Collections.Generic.Queue<string> simulationRequests = new System.Collections.Generic.Queue<string>();
        /// <summary>
        /// Packet of the simulation request in flight; null means the next Simulation call dequeues
        /// and builds the next request.
        /// </summary>
        private CommPacket simuComm;

        public CommJobDynValuesMetV1(JobRequestData initData, NetCommWrapper commServer,
                                    ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
                                    ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList, DtmContext context,
                                    ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.dynamicValues;

            state = States.notStarted;

            // The job keeps its own InstanceVariables and merges the given values into it instead
            // of holding the caller's object.
            this.devData = new ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables(true);
            this.devData.Merge(devData);

            this.parList = parList;

            this.context = context;

            dynVarList = new XmlDocument();
            // The initial specific data may already carry a SetTime or SimulationRequest; the
            // queue exists by now because field initializers run before the constructor body.
            SetJobParameter(initData.SpecificData);
        }

        /// <summary>The clock page's SetTime: the device's clock is set to the PC's time plus the difference (seconds);
        /// another view's request for the values (no SetTime) leaves the clock as it is.</summary>
        public override void SetJobParameter(string jobParameter)
        {
            // Only the start of the string selects the kind: simulation requests are queued whole
            // under the lock, since Simulation dequeues them, and anything that is not a SetTime
            // ends here.
            if (jobParameter != null && jobParameter.StartsWith("<SimulationRequest"))
                lock (simulationRequests)
                    simulationRequests.Enqueue(jobParameter);
            if (jobParameter == null || !jobParameter.StartsWith("<SetTime"))
                return;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(jobParameter);
            // The difference is only stored; the write waits for the next Clock step.
            newTimeDifference = DtmMethodsBase.DoubleParse(doc.DocumentElement.GetAttribute("difference"));
            setTimeRequest = true;
        }
        public override void NewDevData(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables newDevData)
        {
            // A new copy replaces any earlier staged data, so of several calls before the next
            // cycle only the last is merged.
            this.newDevData = new ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables(true);
            this.newDevData.Merge(newDevData);

            devDataChanged = true;
        }

        /// <summary>
        /// False means the value step still has to build its packet, true means it is polling;
        /// reset on each step change and by SetErrorStat.
        /// </summary>
        bool StateInitialized = false;

        protected override void doJob()
        {
            // A release request wins over any step: the value packet is released and the job ends
            // as failed with Canceled.
            if (releaseRequest)
            {
                if (comm != null)
                {
                    comm.Release();
                    comm = null;
                }

                state = States.done;

                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            {
                switch (state)
                {
                    //
                    // notStarted
                    case States.notStarted:
                        // Device data staged by NewDevData is taken in here, before the list is
                        // built or updated.
                        if (devDataChanged)
                        {
                            devData.Merge(newDevData);
                            devDataChanged = false;
                        }
                        // dynValueList is empty -> new build
                        if (dynVarList.InnerXml == "")
                        {
                            dynValueMetList = new DynValuesMetList(context, devData, parList, dictionary);
                            // fills up the dynVarList (name, propName, format, context, BlobNr, Status)
                            String xmlString = dynValueMetList.DynList();
                            dynVarList.LoadXml(xmlString);
                            // The first build gets build="1".
                            dynVarList.DocumentElement.SetAttribute("build", (++buildCnt).ToString());
                        }
                        else
                        {
                            // No new build
                            String xml = dynValueMetList.UpdateDynList(1, dynVarList);
                            // The update returns a whole document that replaces the list, so the
                            // simulation and clock attributes survive only as far as UpdateDynList
                            // keeps them.
                            dynVarList.LoadXml(xml);
                        }

                        // Queued simulation requests are sent before this cycle's value packet.
                        state = simulationRequests.Count > 0 ? States.simulation : States.setDynParam;
                        break;

                    case States.simulation:
                        if (Simulation())
                            state = simulationRequests.Count > 0 ? States.simulation : States.setDynParam;
                        break;

                    //
                    // setDynParam
                    case States.setDynParam:
                        // Returns false while building and polling and also on failure, where
                        // SetErrorStat has already moved the state to done.
                        if (SetDynParam())
                        {
                            state = States.getDynParam;
                            StateInitialized = false;
                        }
                        break;

                    //
                    // getDynParam
                    case States.getDynParam:
                        // GetDynParam finishes in one call because it only reads the packet
                        // already received.
                        if (GetDynParam())
                        {
                            state = States.clock;
                            StateInitialized = false;
                        }
                        break;

                    case States.clock:
                        // A failed clock packet still ends the cycle with Success true; only the
                        // value packet's status decides failure.
                        if (Clock())
                        {
                            state = States.done;
                            StateInitialized = false;
                            Success = true;
                        }
                        break;

                    //
                    // done, startServiceMethod waits for this state
                    case States.done:
                        // Done is reported on every doJob call in this state until restart moves
                        // it back to notStarted.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                }
            }
        }
      /// <summary>
      ///  This call builds up a real time parameter data list for the device.
      /// </summary>
      /// <returns>True when data read is successfully done.</returns>
        bool SetDynParam()
        {
            // The first call builds and hands over the packet; later calls only poll it.
            if (!StateInitialized)
            {
                // idx numbers the packet entries from 1 in document order and is stored on each
                // value so GetDynParam can find its result.
                int idx = 1;
                // Not reset per value: for MW_schalt, STATUS and MstSTATUS it keeps the unit code
                // of an earlier value in this pass, or 0.
                int unitCode = 0;

                comm = NextCommPacket(comm, NetCommWrapper.Command.download);

                foreach (XmlElement blobElement in dynVarList.SelectNodes("DynValues/*"))
                {
                    // -> for each enabled value block
                    if (blobElement.GetAttribute("enabled") == "1")
                    {
                        // get block number
                        int blobNr = int.Parse(blobElement.Name.Substring(blobElement.Name.Length - 3));

                        foreach (XmlElement propElement in blobElement.SelectNodes("*"))
                        {
                            bool propFound = false;

                            // Only these seven value names are sent; other child elements of a
                            // block are ignored.
                            switch (propElement.Name)
                            {
                                case ("MW_schalt"):
                                case ("STATUS"):
                                case ("MstSTATUS"):
                                case ("MW_phys"):
                                case ("MW_proz"):
                                case ("MW_linproz"):
                                case ("MW_skal"):
                                    propFound = true;
                                    break;
                            }

                            if (propFound)
                            {
                                // if current value is enabled -> set up this value in comm packet
                                if (propElement.GetAttribute("enabled") == "1")
                                {
                                    switch (propElement.Name)
                                    {
                                        case ("MW_schalt"):
                                        case ("STATUS"):
                                        case ("MstSTATUS"):
                                             // No unit code for these variables
                                            break;
                                        default:
                                            unitCode = DtmMethodsBase.IntParse(propElement.GetAttribute("unitCode"));
                                            break;
                                    }
                                    // pnr must be present and numeric, or int.Parse throws.
                                    int pnr = int.Parse(propElement.GetAttribute("pnr"));

                                    propElement.SetAttribute("idx", idx.ToString());

                                    int[] val = new int[5];
                                    // Index words i1 to i5: N becomes the block number, MEH the
                                    // unit code, anything else is parsed as an integer, and a
                                    // missing attribute leaves 0; e.g. i1="N", i2="MEH", i3="3" in
                                    // block 2 with unit code 7 gives 2,7,3,0,0.
                                    for (int i = 1; i <= 5; i++)
                                    {
                                        XmlNode w = propElement.Attributes.GetNamedItem("i" + i.ToString("0"));
                                        if (w != null)
                                        {
                                            switch (w.Value.ToUpper())
                                            {
                                                case "N":
                                                    val[i - 1] = blobNr;      // block number
                                                    break;
                                                case "MEH":
                                                    val[i - 1] = unitCode;    // unit code
                                                    break;
                                                default:
                                                    val[i - 1] = DtmMethodsBase.IntParse(w.Value); // 32 bit value
                                                    break;
                                            }
                                        }
                                    }

                                    comm.AddParameter(idx,               // parameter index
                                                    pnr,                    // parameter number
                                                    true,                   // float value
                                                    CommJob.IndexBytes(val[0].ToString() + "," + val[1].ToString() + "," + val[2].ToString() + "," +
                                                                val[3].ToString() + "," + val[4].ToString()));

                                    idx++;
                                }
                            }
                        }
                    }
                }
                StateInitialized = true;
                return false;
            }
            else
            {
                // False from PollAsync means no answer yet; the state stays and the next doJob
                // polls again.
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();

                    // -> successful, continue with read operation
                    if (commStatus <= 1)
                        return true;
                    else
                    {
                        SetErrorStat();
                        return false;
                    }
                }
                else
                    return false;
            }
        }

        bool GetDynParam()
        {   
            // Walks the same blocks and names as SetDynParam and matches results by the idx stored
            // there.
            foreach (XmlElement blobElement in dynVarList.SelectNodes("DynValues/*"))
            {
                if (blobElement.GetAttribute("enabled") == "1")
                {
                    // get block number
                    int blobNr = int.Parse(blobElement.Name.Substring(blobElement.Name.Length - 3));

                    foreach (XmlElement propElement in blobElement.SelectNodes("*"))
                    {
                        bool propFound = false;

                        switch (propElement.Name)
                        {                            
                            case ("MW_schalt"):
                            case ("STATUS"):
                            case ("MstSTATUS"):
                            case ("MW_phys"):
                            case ("MW_proz"):
                            case ("MW_linproz"):
                            case ("MW_skal"):
                                propFound = true;
                                break;
                        }

                        if (propFound)
                        {

                            // Values without an idx were not in the packet and keep their old
                            // attributes.
                            if (propElement.GetAttribute("enabled") == "1" && propElement.GetAttribute("idx") != "")
                            {
                                switch (propElement.Name)
                                {
                                    case ("MW_schalt"):
                                    case ("STATUS"):
                                    case ("MstSTATUS"):
                                        // No unit code for these variables
                                        break;
                                    default:
                                        int unitCode = DtmMethodsBase.IntParse(propElement.GetAttribute("unitCode"));
                                        break;
                                }

                                int pnr = int.Parse(propElement.GetAttribute("pnr"));
                                int idx = int.Parse(propElement.GetAttribute("idx"));
                                // idx is cleared so a value left out of the next packet cannot
                                // read a stale index.
                                propElement.SetAttribute("idx", "");

                                if (comm.GetCommStatus() <= 1)
                                {
                                    double value = comm.GetDataFloat(idx);
                                    // valueStr uses the current culture's default number format.
                                    propElement.SetAttribute("valueStr", value.ToString());
                                    propElement.SetAttribute("status", "0");

                                    switch (propElement.Name)
                                    {
                                        case ("MW_schalt"):
                                            // Any value above 0 counts as switched on; 0 and
                                            // negative values give the other text.
                                            if (value > 0)
                                                propElement.SetAttribute("valueStrFm", dictionary.Text("31310"));
                                            else
                                                propElement.SetAttribute("valueStrFm", dictionary.Text("31164"));
                                            break;

                                        case ("STATUS"):
                                        case ("MstSTATUS"):
                                            // A nonzero status shows as E plus three digits, e.g.
                                            // 7 gives E007.
                                            if (value == 0)
                                                propElement.SetAttribute("valueStrFm", "");
                                            else
                                                propElement.SetAttribute("valueStrFm", "E" + value.ToString("000"));
                                            break;

                                        default:
                                            // formatInfo must be numeric for every other value, or
                                            // int.Parse throws.
                                            propElement.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(value, int.Parse(propElement.GetAttribute("formatInfo"))));
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // Device status is derived after all values in the list are set.
            DynValuesMetList.SetDeviceStatus(dynVarList, context, dictionary);
            return true;
        }

        /// <summary>Writes the next simulation request: each value named takes its simulation state and value in the list
        /// and in the device. True once written (or failed).</summary>
        bool Simulation()
        {
            // The first call dequeues and builds, later calls poll; the queue is not empty here
            // because doJob enters this state only when it has entries and only this method
            // dequeues.
            if (simuComm == null)
            {
                XmlDocument request = new XmlDocument();
                lock (simulationRequests)
                    request.LoadXml(simulationRequests.Dequeue());
                simuComm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                int key = 0;
                foreach (XmlElement change in request.SelectNodes("SimulationRequest/*/*"))
                {
                    // Each change is a grandchild named block/value and must match a value in the
                    // list that allows simulation; other entries are skipped.
                    XmlElement value = dynVarList.SelectSingleNode("DynValues/" + change.ParentNode.Name + "/" + change.Name) as XmlElement;
                    if (value == null || value.GetAttribute("simulationEnabled") != "1")
                        continue;
                    string blockNo = int.Parse(change.ParentNode.Name.Substring(change.ParentNode.Name.Length - 3)).ToString();
                    // The unit word for the value write follows i2: MEH becomes the parsed unit
                    // code, anything else is sent as written.
                    string unit = value.GetAttribute("i2").ToUpper() == "MEH" ? DtmMethodsBase.IntParse(value.GetAttribute("unitCode")).ToString() : value.GetAttribute("i2");
                    value.SetAttribute("simulation", change.GetAttribute("simulationChange"));
                    // Parameter 75 carries the switch; the list's simulation attribute is set
                    // before the device has answered.
                    simuComm.AddParameter(++key, 75, true, IndexBytes(value.GetAttribute("i1") + "," + blockNo + "," + value.GetAttribute("i4")));
                    simuComm.SetData(key, change.GetAttribute("simulationChange"));
                    // Only switching simulation on sends a value; switching off writes parameter
                    // 75 alone.
                    if (change.GetAttribute("simulationChange") != "1")
                        continue;
                    value.SetAttribute("simulationValue", change.GetAttribute("simulationValueChange"));
                    simuComm.AddParameter(++key, 27, true, IndexBytes(value.GetAttribute("i1") + "," + unit + "," + blockNo + "," + value.GetAttribute("i4")));
                    simuComm.SetData(key, change.GetAttribute("simulationValueChange"));
                }
                // A request with nothing to write is finished at once without polling, and the
                // next request or step follows.
                if (key == 0)
                    simuComm = null;
                return key == 0;
            }
            if (!simuComm.PollAsync())
                return false;
            // The packet is released whatever its status; a failed write does not stop the cycle,
            // and the list keeps the attributes set above.
            simuComm.Release();
            simuComm = null;
            return true;
        }

        /// <summary>Writes the clock when asked, then reads it: SB_001/SystemTimeDifference gets the device's time less the
        /// PC's (seconds) and a new timeUploadCount. True once read (or failed).</summary>
        bool Clock()
        {
            if (clockComm == null)
            {
                // A SetTime that arrives while a packet runs is taken by the next packet built
                // here.
                clockWrite = setTimeRequest;
                setTimeRequest = false;
                // The time parts are computed for a read too, where they are not sent.
                DateTime t = DateTime.Now.AddSeconds(newTimeDifference);
                int[] parts = { t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second };
                clockComm = commServer.NewCommPacket(clockWrite ? NetCommWrapper.Command.download : NetCommWrapper.Command.upload);
                for (int i = 0; i < parts.Length; i++)
                {
                    // Entries 1 to 6 are year, month, day, hour, minute and second, addressed by
                    // the second index word 0 to 5.
                    clockComm.AddParameter(i + 1, CommPacket.StructDataYear, true, IndexBytes("0," + i + ",1,0"));
                    if (clockWrite)
                        clockComm.SetData(i + 1, parts[i].ToString());
                }
                return false;
            }
            if (!clockComm.PollAsync())
                return false;
            CommPacket packet = clockComm;
            clockComm = null;
            // A failed packet ends the step without touching the list or the job's result.
            if (packet.GetCommStatus() > 1)
            {
                packet.Release();
                return true;
            }
            // After a write the step stays, and the next call builds an upload packet unless
            // another SetTime came in, so the written time is read back.
            if (clockWrite)
            {
                packet.Release();
                return false;   // read back next
            }
            // A device date that cannot exist, such as month 0, throws ArgumentOutOfRangeException
            // and leaves the list untouched.
            try
            {
                // Example: a device time of 11:00:05 read when the PC shows 11:00:00 gives
                // valueStr 5, rounded to whole seconds.
                DateTime device = new DateTime(packet.GetDataInt(1), packet.GetDataInt(2), packet.GetDataInt(3), packet.GetDataInt(4), packet.GetDataInt(5), packet.GetDataInt(6));
                // The list must contain SB_001/SystemTimeDifference at this point.
                XmlElement difference = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTimeDifference");
                difference.SetAttribute("valueStr", (device - DateTime.Now).TotalSeconds.ToString("0"));
                difference.SetAttribute("timeUploadCount", (++timeUploadCount).ToString());
            }
            catch (ArgumentOutOfRangeException)
            {
                // no valid time in the device
            }
            packet.Release();
            return true;
        }

        /// <summary>
        /// Hands over the current list, or after a failed value packet a fixed document marking a
        /// communication error, with the status and lastError in ErrInfo.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            CsrDynValues dynValues = new CsrDynValues();


            dynValues.Status = "0";

            if (commStatus <= 1)
            {
                dynValues.XmlData = dynVarList.InnerXml;
                res.SpecificData = dynValues;
            }
            else
            {
                XmlDocument specData = new XmlDocument();
                specData.LoadXml("<DynValues simulation=\"0\" commError=\"1\" build=\"0\"/>");
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);

                dynValues.XmlData = specData.InnerXml;
                dynValues.Status = commStatus.ToString();
                res.SpecificData = dynValues;
            }
        }

        /// <summary>
        /// Ends the job as failed; lastError is left as it was.
        /// </summary>
        void SetErrorStat()
        {
            state = States.done;
            Success = false;
            jobDone = true;
            // the next cycle builds a new packet instead of polling the failed one
            StateInitialized = false;
        }

        /// <summary>
        /// Only a finished job restarts; a running step is not interrupted, and the new pass
        /// updates the list instead of rebuilding it.
        /// </summary>
        protected override void restart()
        {
            if (state == States.done) state = States.notStarted;
        }

        /// <summary>
        /// Only the value packet is released here.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }
    }
}
