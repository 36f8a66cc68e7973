/*
 * Runs the "Simulation" communication function as a state machine that moves forward one step on
 * each DoJob call. It reads simulation XML, a Simulation root whose child elements carry id,
 * enabled and value attributes. First it downloads a packet of on/off flags laid out for the
 * device's bus type. Once that succeeds, it downloads the values of the enabled simulations in a
 * second packet. The XML must be set through NewSimulationXml or SetJobParameter before the first
 * DoJob, and both phases parse it again. A failed comm status ends the job through setError, and
 * Cancel releases the current packet.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    #region using

    using System;
    using static Runtime.NetCommWrapper;
    using static Runtime.CommJob;
    using Runtime.Variables;
    using Runtime.DeviceDescription;

    #endregion

    /// 	<summary>
    /// 	  This class encapsulates the behavior of the special communication function "Simulation".
    /// 	</summary>
    public class SpecialCommFunctionSimulation : SpecialCommFunctions
    {
        #region Public Properties

        /// <summary>
        /// Both phases parse this XML. It stays empty until set, and LoadXml throws on an empty
        /// string, so it must be assigned before DoJob runs.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string NewSimulationXml
        {
            get
            {
                return this.newSimulationXml;
            }
            set
            {
                this.newSimulationXml = value;
            }
        }

        #endregion

        #region Enums

        private enum States
        {
            initSimu,
            initSimuWait,
            changeSimu,
            changeSimuWait,
            done,
        }

        #endregion

        #region Private Members

        private States state;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private string newSimulationXml;

        /// <summary>
        /// These are filled from the device type id in initSimu and read again in changeSimu, so
        /// changeSimu relies on initSimu having run first.
        /// </summary>
        private ZalvarenSubDeviceId.BusTypes busType;
        private ZalvarenSubDeviceId id;
        private ZalvarenSubDeviceId.MeasuringTypes mpType;

        private System.Xml.XmlDocument xmlDoc;
        /// <summary>
        /// Holds one flag per simulation id 0 to 5, each "0" or "1". The id attribute is used
        /// directly as the index, so an id outside 0–5 throws IndexOutOfRangeException and a
        /// non-numeric id throws FormatException.
        /// </summary>
        private string[] stSimu = new string[6];

        #endregion

        #region Public Members
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of SpecialCommFunctionSimulation
        /// </summary>
        /// <param name="commServer">CommServer Object</param>
        /// <param name="context">DtmContext</param>
        /// <param name="operation">CommFunctionOperation</param>
        /// <param name="devData">Instance Variables</param>
        /// <param name="parList">Parameter List</param>
        /// <param name="transactionsList">Transactions List</param>
        public SpecialCommFunctionSimulation(NetCommWrapper commServer,
                                             DtmContext context,
                                             CommFunctionOperations operation,
                                             InstanceVariables devData,
                                             Parameters parList,
                                             Transactions transactionsList) : base(commServer, context, operation)
        {
            // Starting in initSimu means the flag reset goes out before any simulation value.
            this.state = States.initSimu;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.newSimulationXml = "";
        }
        #endregion

        #region Public Methods

        public override void DoJob()
        {
            // Each call does one step. A send state builds a packet and advances at once. A Wait
            // state returns unchanged until PollAsync reports that the transfer has finished.
            switch (this.state)
            {
                case States.initSimu:
                    // First reset all simulations
                    for (int i = 0; i < 6; i++)
                    { this.stSimu[i] = "0"; }

                    this.xmlDoc = new System.Xml.XmlDocument();
                    // With XmlResolver set to null, no external DTDs or entities referenced by the
                    // XML are fetched while it loads.
                    this.xmlDoc.XmlResolver = null;
                    this.xmlDoc.LoadXml(this.newSimulationXml);
                    System.Xml.XmlNodeList nodes = this.xmlDoc.SelectNodes("Simulation/*");
                    foreach (System.Xml.XmlElement elem in nodes)
                    {
                        // Only enabled="1" sets a flag; any other value or a missing attribute
                        // leaves it "0". Example: elements with id 0 and id 3 enabled give the
                        // flags 1,0,0,1,0,0.
                        if (elem.GetAttribute("enabled") == "1")
                            this.stSimu[Int32.Parse(elem.GetAttribute("id"))] = "1";
                    }

                    {   // Reset the Simulation Pressure and Level
                        this.id = new ZalvarenSubDeviceId(context.DeviceTypeId);
                        this.busType = id.BusType;
                        this.mpType = id.MeasType;

                        // The bus type decides how many flags are sent and which parameter layout
                        // carries them.
                        switch (this.busType)
                        {
                            case ZalvarenSubDeviceId.BusTypes.hart4L:
                            case ZalvarenSubDeviceId.BusTypes.hart2L1:
                            case ZalvarenSubDeviceId.BusTypes.hart2L2:
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                                // Keys 1 to 4 carry flags 0 to 3. Flag 4 is sent, under key 5,
                                // only for a barRel measuring type with device type number "67".
                                // Flag 5 is not sent on any bus.
                                comm.AddParameter(1, 75, true, CommJob.IndexBytes("0,1,2"));
                                comm.AddParameter(2, 75, true, CommJob.IndexBytes("1,1,2"));
                                comm.AddParameter(3, 75, true, CommJob.IndexBytes("2,1,2"));
                                comm.AddParameter(4, 75, true, CommJob.IndexBytes("0,2,3"));

                                if ((this.mpType == ZalvarenSubDeviceId.MeasuringTypes.barRel) && (this.id.DeviceTypeNo == "67"))
                                    comm.AddParameter(5, 75, true, CommJob.IndexBytes("0,3,2"));

                                comm.SetData(1, this.stSimu[0]);
                                comm.SetData(2, this.stSimu[1]);
                                comm.SetData(3, this.stSimu[2]);
                                comm.SetData(4, this.stSimu[3]);
                                if ((this.mpType == ZalvarenSubDeviceId.MeasuringTypes.barRel) && (this.id.DeviceTypeNo == "67"))
                                    comm.SetData(5, this.stSimu[4]);
                                break;
                            case ZalvarenSubDeviceId.BusTypes.profinet:
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                // Keys 1 and 2 carry flags 0 and 1 as on HART, but flag 2 uses a
                                // different parameter and index. Flag 3 is sent only for the puls
                                // measuring type, and flag 4 only for barRel on device type "67".
                                comm.AddParameter(1, 75, true, CommJob.IndexBytes("0,1,2"));
                                comm.AddParameter(2, 75, true, CommJob.IndexBytes("1,1,2"));
                                comm.AddParameter(3, 113, true, CommJob.IndexBytes("1"));

                                if (this.mpType == ZalvarenSubDeviceId.MeasuringTypes.puls)
                                    comm.AddParameter(4, 113, true, CommJob.IndexBytes("2"));

                                if ((this.mpType == ZalvarenSubDeviceId.MeasuringTypes.barRel) && (this.id.DeviceTypeNo == "67"))
                                    comm.AddParameter(5, 75, true, CommJob.IndexBytes("0,3,2"));

                                comm.SetData(1, this.stSimu[0]);
                                comm.SetData(2, this.stSimu[1]);
                                comm.SetData(3, this.stSimu[2]);
                                if (this.mpType == ZalvarenSubDeviceId.MeasuringTypes.puls)
                                    comm.SetData(4, this.stSimu[3]);
                                if ((this.mpType == ZalvarenSubDeviceId.MeasuringTypes.barRel) && (this.id.DeviceTypeNo == "67"))
                                    comm.SetData(5, this.stSimu[4]);
                                break;
                            case ZalvarenSubDeviceId.BusTypes.pb:
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                // Flags 0 to 2 are always sent. For barRel on device type "67",
                                // key 4 carries flag 3, using the same index that HART and
                                // Profinet use for flag 4.
                                comm.AddParameter(1, 75, true, CommJob.IndexBytes("0,1,2"));
                                comm.AddParameter(2, 75, true, CommJob.IndexBytes("1,1,2"));
                                comm.AddParameter(3, 75, true, CommJob.IndexBytes("2,1,2"));
                                if ((this.mpType == ZalvarenSubDeviceId.MeasuringTypes.barRel) && (this.id.DeviceTypeNo == "67"))
                                    comm.AddParameter(4, 75, true, CommJob.IndexBytes("0,3,2"));

                                comm.SetData(1, this.stSimu[0]);
                                comm.SetData(2, this.stSimu[1]);
                                comm.SetData(3, this.stSimu[2]);
                                if ((this.mpType == ZalvarenSubDeviceId.MeasuringTypes.barRel) && (this.id.DeviceTypeNo == "67"))
                                    comm.SetData(4, this.stSimu[3]);
                                break;
                        }
                        // The state is set after the packet is built, so the next call starts
                        // polling it.
                        this.state = States.initSimuWait;
                    }
                    break;

                case States.initSimuWait:
                    // Progress is refreshed on every call, even before the transfer finishes.
                    this.progress = comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        // Only an OK status moves on to the value download. Any other status ends
                        // the job through setError, so no values are sent after a failed reset.
                        if (this.commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            // Start simulation sequence  ...
                            this.state = States.changeSimu;
                        }
                        else
                        {
                            this.setError();
                        }
                    }
                    break;

                case States.changeSimu:
                    this.xmlDoc = new System.Xml.XmlDocument();
                    this.xmlDoc.XmlResolver = null;
                    // The XML is parsed again because the node list from initSimu was a local of
                    // an earlier DoJob call.
                    this.xmlDoc.LoadXml(this.newSimulationXml);
                    nodes = this.xmlDoc.SelectNodes("Simulation/*");

                    // The first enabled element creates the packet and each enabled element adds its
                    // value under its own key, so all enabled simulations are sent together and
                    // waited on in changeSimuWait.
                    int key = 0;
                    foreach (System.Xml.XmlElement elem in nodes)
                    {
                        if (elem.GetAttribute("enabled") == "1")
                        {
                            // key++ == 0 compares before it increments, so the first enabled
                            // element gets key 1, the next key 2, and so on. Example: with ids 0
                            // and 3 enabled on HART, id 0 goes under key 1 and id 3 under key 2.
                            if (key++ == 0) comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            // The value attribute must be present and parse as a number in the
                            // current culture, or Double.Parse throws. It is written back with
                            // val.ToString(), also in the current culture.
                            double val = Double.Parse(elem.GetAttribute("value"));

                            switch (this.busType)
                            {
                                case ZalvarenSubDeviceId.BusTypes.hart4L:
                                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                                    // Ids 0 to 3 each map to their own parameter index. An enabled
                                    // element with any other id still uses up a key but adds
                                    // nothing to the packet.
                                    switch (elem.GetAttribute("id"))
                                    {
                                        case ("0"):
                                            comm.AddParameter(key, 27, true, CommJob.IndexBytes("0,45,1,2"));
                                            comm.SetData(key, val.ToString());
                                            break;
                                        case ("1"):
                                            comm.AddParameter(key, 27, true, CommJob.IndexBytes("1,57,1,2"));
                                            comm.SetData(key, val.ToString());
                                            break;
                                        case ("2"):
                                            comm.AddParameter(key, 27, true, CommJob.IndexBytes("2,106,1,2"));
                                            comm.SetData(key, val.ToString());
                                            break;
                                        case ("3"):
                                            comm.AddParameter(key, 27, true, CommJob.IndexBytes("0,39,2,3"));
                                            comm.SetData(key, val.ToString());
                                            break;
                                    }
                                    break;
                                case ZalvarenSubDeviceId.BusTypes.profinet:
                                    break;
                                case ZalvarenSubDeviceId.BusTypes.pb:
                                    break;
                            }
                        }
                    }
                    this.state = States.changeSimuWait;
                    break;

                case States.changeSimuWait:
                    this.progress = comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        // An OK status moves to done, which reports the job finished on the next
                        // call rather than on this one.
                        if (this.commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            this.state = States.done;
                        }
                        else
                        {
                            this.setError();
                        }
                    }
                    break;
                case States.done:
                    // The machine stays in done, so every later call only repeats this assignment.
                    this.commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// This is an alternative to the NewSimulationXml setter. It only stores the string;
        /// parsing happens later in DoJob, so malformed XML surfaces there as an XmlException.
        /// </summary>
        public void SetJobParameter(string jobParameterXml)
        {
            this.newSimulationXml = jobParameterXml;
        }

        /// <summary>
        /// Ends the job in one call: state and commFunctionState both go to done and success is
        /// cleared. The message is "E", then the comm status, a newline and the comm error text;
        /// for status 5 it starts with "E5".
        /// </summary>
        private void setError()
        {
            this.state = States.done;
            this.errorMessage = "E" + this.comm.GetCommStatus().ToString() + "\n" + this.comm.GetErrorText();
            this.success = false;
            this.commFunctionState = CommJob.JobStates.done;
        }

        #endregion

        /// <summary>
        ///  Ereignis 'Job_Cancel'.
        /// </summary>
        public override void Cancel()
        {
            // Releases the packet built by whichever step ran last. The null check covers a cancel
            // that arrives before the first DoJob has built any packet.
            if (comm != null)
                comm.Release();
        }

    }
}
