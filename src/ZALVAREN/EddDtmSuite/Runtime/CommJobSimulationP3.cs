/*
 * Each call to doJob advances one step of a state machine until a terminal state sets jobDone. The
 * constructor splits the request into a function name, a parameter name and a value, and picks the
 * activation flag and progress text. A page upload reads every parameter named by
 * GetParNameSimulationValues in one packet and appends one XML child per parameter. Start reads
 * the parameter's current value and then writes it back with simulation on, while stop and update
 * write straight away. Only the comm field holds the packet in flight, and simuValue carries the
 * value read into the write step.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    using NetCommStatus = NetCommWrapper.CommSrvReturnVal;

    /// <summary>
    /// Job that reads, starts, stops or updates simulated values on the device and reports them as
    /// a Simulation XML document in the specific data.
    /// </summary>
    public class CommJobSimulationP3 : CommJob
    {
        /// <summary>
        /// The waiting states double as progress step keys, because AddStep and GetProgressInfo
        /// both receive the same casts of these values.
        /// </summary>
        private enum States
        {
            notStarted,
            setSimulationValue,
            waitingSetSimulationValue,
            initSimulationState,
            waitingSimulationState,
            getSimulationValue,
            waitingGetSimulationValue,
            doneOK,
            doneError
        };

        /// <summary>
        /// Starts at notStarted. Only doJob changes it, and doneOK or doneError finish the job on
        /// the call after they are set.
        /// </summary>
        private States state;
        /// <summary>
        /// Holds the status of the most recent completed packet, and GetSpecificData chooses
        /// between XML and error info by it. A canceled job keeps whatever status the last finished
        /// packet left.
        /// </summary>
        private int commStatus;

        /// <summary>
        /// Kept together with the parameter list, transactions and context that were passed in. The
        /// method argument built in the constructor wraps the same objects.
        /// </summary>
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;

        /// <summary>
        /// Each init state replaces this with a fresh packet, and Release acts on whichever packet
        /// is current at that moment.
        /// </summary>
        private CommPacket comm;

        // Parameter
        private string simuActivate;
        /// <summary>
        /// Stays null when the request has no second field. It names the parameter in every packet
        /// and, on a successful write, the XML element.
        /// </summary>
        private string simuParName;
        /// <summary>
        /// Holds the value as text: from the request, from the read step for a start, or the "0"
        /// set in the constructor. It is parsed only after a successful write.
        /// </summary>
        private string simuValue;
        /// <summary>
        /// The first request field, which picks both the progress text and the first state.
        /// </summary>
        private string function;
        /// <summary>
        /// The same text labels both progress steps.
        /// </summary>
        private string simuInfo;

        // Simulation
        private System.Xml.XmlDocument xmlSimuDoc;

        // Helpers

        DtmMethodArgument arg;
        /// <summary>
        /// The cast throws if the functions object for this namespace is not a P3Functions.
        /// </summary>
        P3Functions funcP3;
        CommPacket.VvoStructElement[] data;

        public CommJobSimulationP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
                    : base(initData, commServer, dictionary)
        {
            this.jobType = JobTypes.simulationP3;
            this.state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            arg = new DtmMethodArgument(devData, context, dictionary, 0, this.parList);
            funcP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // Set before the request is split, so a request with only one or two fields keeps it.
            simuValue = "0";
            // Every result element is appended under this one Simulation root.
            xmlSimuDoc = new XmlDocument();
            xmlSimuDoc.LoadXml("<Simulation/>");
            XmlElement root = (XmlElement)xmlSimuDoc.SelectSingleNode("Simulation");
            // Until any parameter is added, the result reports simulation as inactive.
            root.SetAttribute("simuActive", "0"); // Default ist deactivate


            // The request data is "function;parameter name;value". The name and value are
            // optional, and the value defaults to "0".
            string[] temp = initData.SpecificData.Split(';');

            // Split always returns at least one element, so this index exists. An empty request
            // gives an empty name that matches no case below.
            function = temp[0];

            // The length checks keep a request of one or two fields from indexing past the array.
            if (temp.Length > 1)
                simuParName = temp[1];

            if (temp.Length > 2)
                simuValue = temp[2];

            // set simulation values for new simu dialog
            simuInfo = arg.Dictionary.Text("3312");

            // The activation flag is left null for the page upload, which never writes, so it must
            // not reach the write step.
            switch (function)
            {
                // Sets the same text as the line above the switch, so a page upload keeps the
                // generic text.
                case "PageUploadSimulationP3":
                                simuInfo = arg.Dictionary.Text("3312");
                                break;
                // Starting reads the current value first, then writes it back with simulation
                // enabled. The simulation therefore begins at the device's present value.
                case "SimulationP3Start":
                                simuInfo = arg.Dictionary.Text("DevB_sId_121112_163323");
                                simuActivate = "1";
                                break;
                // Stop writes the flag 0, so the write disables simulation and sends the request
                // value, or "0" if none was given.
                case "SimulationP3Stop":
                                simuInfo = arg.Dictionary.Text("DevB_sId_121113_161932");
                                simuActivate = "0";
                                break;
                // An update keeps the flag at 1, so only the simulated value changes while
                // simulation stays on.
                case "SimulationP3UpdateValue":
                                simuInfo = arg.Dictionary.Text("DevA_sId_211001_075017");
                                simuActivate = "1";
                                break;
                // Any other name keeps the generic text and leaves the activation flag null.
                default:
                                break;
            }
        }

        /// <summary>
        /// Works as one step per call. The waiting states return without changing state until
        /// PollAsync reports that the packet is complete.
        /// </summary>
        protected override void doJob()
        {
            // Both locals are used only by the two states that read the full simulation list.
            int paramIndex;
            string[] paramNames;

            // Cancellation is checked before every step, so it can end the job even while a packet
            // is still pending.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                this.Success = false;
                jobDone = true;
                return;
            }

            switch (state)
            {
                case States.notStarted:

                    // Starts as true, and the terminal states set the final value.
                    Success = true;

                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;

                    progressData.AddStep((int)States.waitingGetSimulationValue, 30, simuInfo);
                    // The progress step for the write is placed after the read step, matching the
                    // start sequence of reading and then writing.
                    progressData.AddStep((int)States.waitingSetSimulationValue, 60, simuInfo); // get read data after simulation is set


                    // Any other function name leaves the state unchanged, so the job stays in
                    // notStarted and keeps re-entering this case.
                    switch (function)
                    {
                        // The page upload only reads, so it never reaches a state that writes.
                        case "PageUploadSimulationP3":
                            state = States.initSimulationState;
                            break;
                        // Start reads first, so the write that follows sends the device's own
                        // current value.
                        case "SimulationP3Start":
                            state = States.getSimulationValue;
                            break;
                        case "SimulationP3Stop":
                        // Stop and update write directly, using the value from the request data,
                        // which defaults to "0".
                        case "SimulationP3UpdateValue":
                            state = States.setSimulationValue;
                            break;
                    }

                    break;
                case States.getSimulationValue:

                    // The read packet carries the single parameter at index 1, which is the index
                    // decoded in the waiting state.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, simuParName, transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion);

                    state = States.waitingGetSimulationValue;

                    break;
                // Unlike the time job, this one passes the packet's own progress to the progress
                // calculation.
                case States.waitingGetSimulationValue:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        // The structure layout depends on the parameter and must match the
                        // device's layout, or the elements are decoded at the wrong offsets.
                        CommPacket.VvoStructElement[] outData = new CommPacket.VvoStructElement[] { new CommPacket.VvoStructElement("Enable", "UBYTE"), new CommPacket.VvoStructElement("Value", "FLOAT") };
                        // The element list is picked by name before the status check, although it
                        // is decoded only when the status is OK.
                        switch (simuParName)
                        {
                            // The PA blocks carry the value in the second element of three.
                            case "PA_FB1_Simulate":
                            case "PA_FB2_Simulate":
                            case "PA_FB3_Simulate":
                                outData = new CommPacket.VvoStructElement[]
                                {
                                    new CommPacket.VvoStructElement("Status", "UBYTE"),
                                    new CommPacket.VvoStructElement("Value", "FLOAT"),
                                    new CommPacket.VvoStructElement("Enabled", "UBYTE")
                                };
                              break;
                            // The FF blocks carry five elements. Only the second element, the main
                            // value, is taken here.
                            case "FF_FB1_Simulate":
                            case "FF_FB2_Simulate":
                            case "FF_FB3_Simulate":
                                outData = new CommPacket.VvoStructElement[]
                                {
                                    new CommPacket.VvoStructElement("Status", "UBYTE"),
                                    new CommPacket.VvoStructElement("Value", "FLOAT"),
                                    new CommPacket.VvoStructElement("TransducerStatus", "UBYTE"),
                                    new CommPacket.VvoStructElement("TransducerValue", "FLOAT"),
                                    new CommPacket.VvoStructElement("EnableDisable", "UBYTE")
                                };
                              break;
                            case "SimulationCoverageState":
                            case "SimulationSwitchingState":
                                outData = new CommPacket.VvoStructElement[]
                                {
                                    new CommPacket.VvoStructElement("Enable", "UBYTE"),
                                    new CommPacket.VvoStructElement("Value", "UBYTE")
                                };
                              break;                                
                            default:
                                outData = new CommPacket.VvoStructElement[]
                                {
                                    new CommPacket.VvoStructElement("Enable", "UBYTE"),
                                    new CommPacket.VvoStructElement("Value", "FLOAT")
                                };
                                break;
                        }
                        // This break leaves the state switch, so an error ends the job on the next
                        // call without decoding any data.
                        commStatus = comm.GetCommStatus();
                        if (commStatus != (int)NetCommStatus.OK)
                        {
                            state = States.doneError;
                            break;
                        }
                        comm.GetDataStructG3(1, ref outData);
                        // The coverage and switching states carry a byte value; all others a float.
                        if (simuParName == "SimulationCoverageState" || simuParName == "SimulationSwitchingState")
                            simuValue = outData[1].GetDataByte.ToString();
                        else
                            simuValue = outData[1].GetDataFloat.ToString();
                        // The value read goes into the write unchanged, and for a start the write
                        // sets the flag to 1.
                        state = States.setSimulationValue;
                    }
                    break;

                case States.setSimulationValue:
                    // The write packet also uses index 1. The element order for each parameter
                    // type matches the layout the read states decode for it.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    switch (simuParName)
                    {
                        // Sends status, value and flag, matching the Status, Value and Enabled
                        // layout that is read back.
                        case "PA_FB1_Simulate":
                        case "PA_FB2_Simulate":
                        case "PA_FB3_Simulate":
                            // The value 0x4B is sent as the status element ahead of the value for
                            // both the PA and FF blocks.
                            comm.AddParameterG3(1, simuParName, transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion, 0x4B, simuValue, simuActivate);
                            break;
                        case "FF_FB1_Simulate":
                        case "FF_FB2_Simulate":
                        case "FF_FB3_Simulate":
                            // FF blocks encode the enable state as 2 for enabled and 1 for
                            // disabled, not as 1 and 0. This matches the decoding in the state
                            // read further below.
                            string simTransState = simuActivate == "1" ? "2" : "1";
                            // Sends the five elements in read order: status, value, transducer
                            // status 0x80, transducer value 0 and the enable code.
                            comm.AddParameterG3(1, simuParName, transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion, 0x4B, simuValue, 0x80, 0, simTransState);
                            break;
                        // These parameters send the flag first, then the value, then the mode
                        // byte.
                        case "PN_FB_Distance_Simulate":
                        case "PN_FB_Level_Simulate":
                        case "PN_FB_Volume_Simulate":
                        case "PN_FB_Percent_Simulate":
                        case "PN_FB_LinPercent_Simulate":
                            // The same mode value 188 (0xBC) is sent for all of these parameters,
                            // following its inline note.
                            comm.AddParameterG3(1, simuParName, transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion, simuActivate, simuValue, 188 /*simulation mode Volume Flow=0xBC*/);
                            break;
                        // Sends flag then value, matching the Enable and Value layout that is read
                        // by default.
                        default:
                            comm.AddParameterG3(1, simuParName, transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion, simuActivate, simuValue);
                            break;
                    }
                    state = States.waitingSetSimulationValue;

                    break;

                case States.waitingSetSimulationValue:
                    // This progress is reported under the write step's key of 60.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommStatus.OK)
                        {
                            // The activation flag and value are parsed with the current culture. A
                            // value text that does not parse throws here, after the write has
                            // already succeeded.
                            setXmlSimulationValue(simuParName, int.Parse(simuActivate), double.Parse(simuValue));
                            // The element is added only after the device accepted the write, so a
                            // failed write leaves the root with no child.
                            state = States.doneOK;
                        }
                        else state = States.doneError;

                    }
                    break;

                case States.initSimulationState:

                    // Numbering starts at 1, the same start the waiting state uses when it
                    // decodes.
                    paramIndex = 1;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload); // New CommPacket

                    // The name list is fetched again in the waiting step, so it must return the
                    // same names in the same order for the indexes to line up.
                    paramNames = funcP3.GetParNameSimulationValues(arg);

                    // Each name gets the next index, so with three names the parameters sit at 1,
                    // 2 and 3.
                    foreach (string parName in paramNames)
                    { comm.AddParameterG3(paramIndex++, parName, transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion); }

                    state = States.waitingSimulationState;
                    break;

                case States.waitingSimulationState:
                                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                                    // Indexes restart at 1 on every poll, matching the order in
                                    // which the parameters were added to the packet.
                                    paramIndex = 1;

                                    // Until the packet completes, nothing is decoded and the state
                                    // stays the same for the next call.
                                    if (comm.PollAsync())
                                    {
                                        commStatus = comm.GetCommStatus();
                                        // A failed status ends the read without appending any
                                        // child, so the XML keeps only its root.
                                        if (commStatus != (int)NetCommStatus.OK)
                                        {
                                            state = States.doneError;
                                            break;
                                        }
                                        paramNames = funcP3.GetParNameSimulationValues(arg);
                                        // Every branch below sets both enable and val, so no value
                                        // carries over from the previous parameter.
                                        int enable = 0;
                                        double val = 0;

                                        CommPacket.VvoStructElement[] outData = new CommPacket.VvoStructElement[]
                                                        {
                                                            new CommPacket.VvoStructElement("Enable", "UBYTE"),
                                                            new CommPacket.VvoStructElement("Value", "FLOAT")
                                                        };

                                        // Every branch reads exactly one index and increments it
                                        // once, so the n-th name decodes the n-th parameter in the
                                        // packet.
                                        foreach (string parName in paramNames)
                                        {
                                            switch (parName)
                                            {
                                                case "PA_FB1_Simulate":
                                                case "PA_FB2_Simulate":
                                                case "PA_FB3_Simulate":
                                                                        outData = new CommPacket.VvoStructElement[]
                                                                        {
                                                                            new CommPacket.VvoStructElement("Status", "UBYTE"),
                                                                            new CommPacket.VvoStructElement("Value", "FLOAT"),
                                                                            new CommPacket.VvoStructElement("Enabled", "UBYTE")
                                                                        };
                                                                        // For the PA blocks the enable flag is the third
                                                                        // element, not the first as in the default layout.
                                                                        comm.GetDataStructG3(paramIndex++, ref outData);
                                                                        val = outData[1].GetDataFloat;
                                                                        enable = outData[2].GetDataByte;
                                                                      break;
                                                case "FF_FB1_Simulate":
                                                case "FF_FB2_Simulate":
                                                case "FF_FB3_Simulate":
                                                                        outData = new CommPacket.VvoStructElement[]
                                                                        {
                                                                            new CommPacket.VvoStructElement("Status", "UBYTE"),
                                                                            new CommPacket.VvoStructElement("Value", "FLOAT"),
                                                                            new CommPacket.VvoStructElement("TransducerStatus", "UBYTE"),
                                                                            new CommPacket.VvoStructElement("TransducerValue", "FLOAT"),
                                                                            new CommPacket.VvoStructElement("EnableDisable", "UBYTE")
                                                                        };
                                                                        comm.GetDataStructG3(paramIndex++, ref outData);
                                                                        // Maps the FF encoding back, so 2 becomes 1 and
                                                                        // anything else becomes 0.
                                                                        enable = outData[4].GetDataByte == 2? 1 : 0; //2 - enable, 1 - disable
                                                                        val = outData[1].GetDataFloat;
                                                                      break;
                                                // The byte value is widened to double so that all
                                                // types share one XML format.
                                                case "SimulationCoverageState":
                                                case "SimulationSwitchingState":
                                                                        outData = new CommPacket.VvoStructElement[] { new CommPacket.VvoStructElement("Enable", "UBYTE"), new CommPacket.VvoStructElement("Value", "UBYTE") };
                                                                        comm.GetDataStructG3(paramIndex++, ref outData);
                                                                        enable = outData[0].GetDataByte;
                                                                        val = outData[1].GetDataByte; //binary
                                                                      break;                                                                
                                                // The default layout puts the enable flag first and
                                                // the float value second.
                                                default:
                                                                        outData = new CommPacket.VvoStructElement[] { new CommPacket.VvoStructElement("Enable", "UBYTE"), new CommPacket.VvoStructElement("Value", "FLOAT") };
                                                                        comm.GetDataStructG3(paramIndex++, ref outData);
                                                                        enable = outData[0].GetDataByte;
                                                                        val = outData[1].GetDataFloat;
                                                                break;
                                             }

                                            // Each call appends a new element, so a name that
                                            // occurs twice appears twice in the result.
                                            setXmlSimulationValue(parName, enable, val );
                                        }

                                        // The job finishes after a single pass, even for
                                        // parameters that have no special case.
                                        state = States.doneOK;
                                    }
                                    break;

                case States.doneOK:
                    // Both terminal states report 100 percent, and they differ only in the Success
                    // flag.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = true;
                    jobDone = true;

                    break;
                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false);

                    Success = false;
                    jobDone = true;

                    break;
            }
        }

        public override void Release()
        {
            // Only the current packet is released. A job that never built a packet, such as one
            // canceled early, does nothing here.
            if (comm != null)
            {
                comm.Release();
            }
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == (int)NetCommStatus.OK)
            {
                // The XML is only returned on success. On failure only the error info is filled
                // in.
                res.SpecificData = xmlSimuDoc.InnerXml.ToString();
            }
            else
            {
                // The error code is the numeric status as text. The message is "Canceled" after a
                // cancel and otherwise whatever lastError already held.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Always reports a change, even when the job only read from the device.
        /// </summary>
        public override bool VariablesChanged
        {
            get { return true; }
        }

        /// <summary>
        /// Appends one child named after the parameter to the Simulation root. The name must
        /// therefore be a valid XML element name, or CreateElement throws.
        /// </summary>
        private void setXmlSimulationValue(string simuParam, int enable, double value )
        {
          
            XmlElement root = (XmlElement)xmlSimuDoc.SelectSingleNode("Simulation");
            // The element name and the simuName attribute are the same string, so each child can
            // be found by either.
            XmlElement elemSimulation = xmlSimuDoc.CreateElement(simuParam);
            elemSimulation.SetAttribute("simuName", simuParam);
            // The flag is written as an integer, so FF codes appear as the 1 or 0 they were mapped
            // to when read.
            elemSimulation.SetAttribute("simuActive", enable.ToString());
            // ToString uses the current culture, so a value such as 12.5 may appear as "12,5"
            // where the comma is the decimal separator.
            elemSimulation.SetAttribute("simuValue", value.ToString());

            // Create a new element
            xmlSimuDoc.SelectSingleNode("Simulation").AppendChild(elemSimulation);
        }
    }
}
