/*
 * Runs a device self-test as a state machine and builds an XML report of the results. The
 * constructor creates a report skeleton in which each function test has a localized label and a
 * default result. Each call to doJob then does one step: it builds a request, waits for the packet
 * to finish, decodes the reply and updates report attributes. After the status signal, an optional
 * SIL check runs, then either the peak branch with a real-time clock check or the point branch
 * with electronics and front-end temperatures. The fields state, comm, testResult and xmlDoc carry
 * the work between calls, and GetSpecificData returns either the XML or an error.
 */
using System;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Only one packet is in flight at a time: each init step replaces comm with a new packet and
    /// the matching waiting step polls it. Any state that reads comm depends on the state before it
    /// having built that packet.
    /// </summary>
    public class CommJobMetrologyTestP3 : CommJob
    {
        #region variables

        /// <summary>
        /// Values are cast to int and used as progress step keys. Four of them are registered as
        /// steps in notStarted, while GetProgressInfo is also called with other states such as
        /// waitingSilStep3 and waitingPeakPoint.
        /// </summary>
        private enum States
        {
            notStarted,
            initState,
            waitingState,
            initSilStep,
            waitingSilStep,
            waitingSilStep2,
            waitingSilStep3,
            initServiceError,
            waitingServiceError,
            initPeak,
            waitingPeak,
            initPeakPoint,
            waitingPeakPoint,
            initClock,
            waitingClock,
            waitingClockTime,
            waitingCheckTime,
            doneOK,
            doneError
        }

        /// <summary>
        /// Current step. doJob reads it on each call and moves it forward by at most one case.
        /// </summary>
        private States state;
        /// <summary>
        /// Status of the last finished packet, where 0 means success. GetSpecificData also reads it
        /// to choose between returning the report and returning an error.
        /// </summary>
        private int commStatus;

        private Variables.InstanceVariables devData;
        private DeviceDescription.Transactions transactionsList;
        private DtmContext context;
        /// <summary>
        /// The packet currently in flight. Every new request overwrites it, and Release acts only
        /// on the packet held here.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// Overall result, written to the root element only at doneOK. It starts at 1, any check
        /// that finds a problem raises it to 2, and nothing lowers it again.
        /// </summary>
        private int testResult;
        /// <summary>
        /// Local time after which the second clock read may start, set five seconds after the first
        /// read completes.
        /// </summary>
        private DateTime waitTime;
        /// <summary>
        /// First device clock reading. Its difference from deviceTimeWait decides clockControl.
        /// </summary>
        private DateTime deviceTime;
        private DateTime deviceTimeWait;

        /// <summary>
        /// Report built by setDefaultXml. Later steps assume every node they look up was created
        /// there.
        /// </summary>
        private XmlDocument xmlDoc;
        /// <summary>
        /// Scratch reference to whichever report element is being updated. It has no meaning
        /// between states.
        /// </summary>
        private XmlElement textNd;
        /// <summary>
        /// Filled in notStarted and used only for the status-signal request. The SIL requests use
        /// context.DeviceTypeId instead.
        /// </summary>
        private String subDeviceTypeId;
        /// <summary>
        /// Device helper cast from the namespace lookup. It must be assigned before setDefaultXml
        /// runs, because that method calls it.
        /// </summary>
        private DtmLibrary.P3Functions funcP3;
        private DtmLibrary.DtmMethodArgument arg;

        /// <summary>
        /// Reusable buffer, holding either the single SIL action byte or the seven-part clock
        /// record.
        /// </summary>
        private CommPacket.VvoStructElement[] data;

        /// <summary>
        /// Set once in the constructor. It decides whether the silCheck node exists and whether the
        /// SIL steps run.
        /// </summary>
        private bool SilTest = false;

        #endregion variables

        #region methods

        public CommJobMetrologyTestP3(JobRequestData initData, NetCommWrapper commServer,
            Variables.InstanceVariables devData, DeviceDescription.Transactions transactionsList,
            DtmContext context, Text.TextProvider dictionary) :
            base(initData, commServer, dictionary)
        {
            // The job starts in notStarted with an overall result of 1 and an empty sub-id, which
            // notStarted replaces.
            jobType = JobTypes.metrologyTestP3;
            state = States.notStarted;
            subDeviceTypeId = "";
            this.devData = devData;
            this.transactionsList = transactionsList;
            this.context = context;
            testResult = 1;
            // An explicit cast: a non-null helper of another type throws InvalidCastException, so
            // this job needs a namespace that yields P3Functions.
            funcP3 =
                (Runtime.DtmLibrary.P3Functions)Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            arg = new Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);

            // Exact, case-sensitive comparison. Any other value, including null, runs the standard
            // test.
            if (initData.SpecificData == "SIL")
                SilTest = true;

            // Must stay last. setDefaultXml reads devData, context, funcP3 and SilTest to decide
            // which report nodes to create, so all of them must already be set.
            setDefaultXml();
        }

        protected override void doJob()
        {
            // Release is checked before the switch on every call, so a cancel takes effect even
            // while a packet is pending. It sets the final flags directly and skips the doneError
            // case, so progress and silCheck keep their current values.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            {
                // Each case does one step and then breaks. Waiting cases return unchanged until
                // PollAsync reports completion, so the job only advances when doJob is called
                // again.
                switch (state)
                {
                    case States.notStarted:
                        this.Success = true;

                        // Progress runs from 10 to 100 percent across four steps of weight 20,
                        // keyed by state values. The SIL and standard runs differ only in the step
                        // text.
                        progressData.StartPerc = 10;
                        progressData.EndPerc = 100;
                        if (SilTest)
                        {
                            progressData.AddStep((int)States.initState, 20, dictionary.Text("DammR_sId_190318_163540"));
                            progressData.AddStep((int)States.initServiceError, 20, dictionary.Text("DammR_sId_190318_163540"));
                            progressData.AddStep((int)States.waitingPeak, 20, dictionary.Text("DammR_sId_190318_163540"));
                            progressData.AddStep((int)States.waitingCheckTime, 20, dictionary.Text("DammR_sId_190318_163540"));
                        }
                        else
                        {
                            progressData.AddStep((int)States.initState, 20, dictionary.Text("DammR_sId_180926_103244"));
                            progressData.AddStep((int)States.initServiceError, 20, dictionary.Text("DammR_sId_180926_103244"));
                            progressData.AddStep((int)States.waitingPeak, 20, dictionary.Text("DammR_sId_180926_103244"));
                            progressData.AddStep((int)States.waitingCheckTime, 20, dictionary.Text("DammR_sId_180926_103244"));
                        }

                        // The sub-id is derived from the device type id once here and kept for the
                        // status-signal request.
                        Runtime.DtmLibrary.ZalvarenSubDeviceId subDeviceTypeObj =
                            new Runtime.DtmLibrary.ZalvarenSubDeviceId(context.DeviceTypeId);
                        subDeviceTypeId = subDeviceTypeObj.SubId;

                        state = States.initState;
                        break;

                    case States.initState:
                        // Reports a fixed fraction of 0.5 for this step before the request is
                        // sent.
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        // Uploads the status-signal record as parameter 1. waitingState polls this
                        // packet.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(
                            1,
                            Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(
                                Runtime.DtmLibrary.P3Functions.Vvo3Struct.SignalStatus01,
                                subDeviceTypeId));
                        
                        state = States.waitingState;
                        break;

                    case States.waitingState:
                        // Nothing happens until the upload finishes. A non-zero status ends the
                        // job in doneError without setting an error text.
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // The array is passed by ref and then read back by index, so
                                // positions 0 to 2 and their types must match the reads below.
                                CommPacket.VvoStructElement[] signalStructure = new CommPacket.VvoStructElement[3];
                                signalStructure[0] = new CommPacket.VvoStructElement("NamurState", "UBYTE");
                                signalStructure[1] = new CommPacket.VvoStructElement("ZalvarenState", "UWORD");
                                signalStructure[2] = new CommPacket.VvoStructElement("DetailedState", "ULONG");
                                comm.GetDataStructG3(1, ref signalStructure);
                                int namurStatus = signalStructure[0].GetDataByte;
                                int deviceState = signalStructure[1].GetDataUInt16;
                                int detailedState = (int)signalStructure[2].GetDataUInt32;

                                // The raw values are stored on stateSignal before any judgement,
                                // so the report shows them whatever the outcome.
                                textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/stateSignal");
                                textNd.SetAttribute("deviceState", deviceState.ToString());
                                textNd.SetAttribute("namurState", namurStatus.ToString());
                                textNd.SetAttribute("detailedState", detailedState.ToString());
                                
                                // A non-zero device state together with namurStatus 0x2 or 0x4
                                // fails the status signal and resets the covered sub-tests to 0.
                                // Example: deviceState 5 and namurStatus 4 give stateSignal 2 and
                                // testResult 2. ramTest, logicalFlowControl, current and
                                // electronicTemp become 0, as do clockControl and silCheck where
                                // those nodes exist.
                                if ((deviceState != 0) && ((namurStatus == 0x2) || (namurStatus == 0x4)))
                                {
                                    textNd.SetAttribute("result", "2");
                                    testResult = 2;
                                    textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/ramTest");
                                    textNd.SetAttribute("result", "0");
                                    // clockControl exists only when this call returns true, so
                                    // every access repeats the same check. Without it,
                                    // SelectSingleNode returns null and SetAttribute throws.
                                    if (funcP3.QuarzFrequencyAvailable(arg))
                                    {
                                        textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/clockControl");
                                        textNd.SetAttribute("result", "0");
                                    }
                                    textNd =
                                        (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/logicalFlowControl");
                                    textNd.SetAttribute("result", "0");
                                    textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/current");
                                    textNd.SetAttribute("result", "0");
                                    textNd =
                                        (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/electronicTemp");
                                    textNd.SetAttribute("result", "0");
                                    if (SilTest)
                                    {
                                        textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/silCheck");
                                        textNd.SetAttribute("result", "0");
                                    }
                                }

                                // A non-zero detailed state marks one sub-test as 2. This runs
                                // after the block above, so it can turn a 0 written there into 2.
                                // The switch value comes from GetDataInt on parameter 1, not from
                                // the decoded structure, and codes not listed leave every node
                                // unchanged.
                                if (detailedState != 0)
                                {
                                    switch (comm.GetDataInt(1))
                                    {
                                        case 16003: // ram
                                        case 16012: // ROM-Checksum-Fail
                                            textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/ramTest");
                                            textNd.SetAttribute("result", "2");
                                            testResult = 2;
                                            break;
                                        // For this code testResult is raised even when there is no
                                        // clockControl node to mark.
                                        case 1002:
                                            if (funcP3.QuarzFrequencyAvailable(arg))
                                            {
                                                textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/clockControl");
                                                textNd.SetAttribute("result", "2");
                                            }
                                            testResult = 2;
                                            break;
                                        case 16001:
                                            textNd =
                                                (XmlElement)
                                                    xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/logicalFlowControl");
                                            textNd.SetAttribute("result", "2");
                                            testResult = 2;
                                            break;
                                        case 16011:
                                            textNd =
                                                (XmlElement)
                                                    xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/current");
                                            textNd.SetAttribute("result", "2");
                                            testResult = 2;
                                            break;
                                        case 16006:
                                            textNd =
                                                (XmlElement)
                                                    xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/electronicTemp");
                                            textNd.SetAttribute("result", "2");
                                            testResult = 2;
                                            break;
                                    }
                                }

                                // SIL runs do the SIL steps first and then make the same
                                // device-type choice. Point devices go to initPeakPoint and all
                                // others to initPeak.
                                if (SilTest)
                                    state = States.initSilStep;
                                else if (Runtime.DtmLibrary.P3Functions.IsPoint2x(context.DeviceTypeId))
                                    state = States.initPeakPoint;
                                else
                                    state = States.initPeak;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.initSilStep:
                        // Starts the SIL check by downloading action = 1 to the sil record,
                        // indexed with context.DeviceTypeId rather than subDeviceTypeId.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(
                            1,
                            Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(
                                Runtime.DtmLibrary.P3Functions.Vvo3Struct.sil, context.DeviceTypeId));
                        data = new CommPacket.VvoStructElement[1];
                        data[0] = new CommPacket.VvoStructElement("action", "UBYTE", 1);
                        comm.SetDataStructG3(1, ref data);
                        state = States.waitingSilStep;
                        break;

                    case States.waitingSilStep:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // Once the download is accepted, the sil record is uploaded again
                                // to see whether the action has finished.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(
                                    1,
                                    Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(
                                        Runtime.DtmLibrary.P3Functions.Vvo3Struct.sil,
                                        context.DeviceTypeId));
                                state = States.waitingSilStep2;
                            }
                            else
                            {
                                // SIL communication failures set an error text. doneError then
                                // also marks silCheck as 2.
                                lastError = dictionary.Text("27023");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.waitingSilStep2:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                data = new CommPacket.VvoStructElement[1];
                                data[0] = new CommPacket.VvoStructElement("action", "UBYTE");
                                comm.GetDataStructG3(1, ref data);
                                // The action byte is re-read until it returns 0. Any non-zero
                                // value queues another upload of the same record and stays in this
                                // state. The loop ends only on a 0 byte, a failed status or a
                                // release request.
                                if (data[0].GetDataByte == 0)
                                {
                                    // When the action is finished, the outcome is read from the
                                    // separate sil_status record.
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    comm.AddParameterG3(
                                        1,
                                        Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(
                                            Runtime.DtmLibrary.P3Functions.Vvo3Struct.sil_status,
                                            context.DeviceTypeId));
                                    state = States.waitingSilStep3;
                                }
                                else
                                {
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    comm.AddParameterG3(
                                        1,
                                        Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(
                                            Runtime.DtmLibrary.P3Functions.Vvo3Struct.sil,
                                            context.DeviceTypeId));
                                    state = States.waitingSilStep2;
                                }
                            }
                            else
                            {
                                lastError = dictionary.Text("27023");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.waitingSilStep3:
                        // This step reports the packet's own progress instead of the fixed 0.5
                        // used by the other steps.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                data = new CommPacket.VvoStructElement[1];
                                data[0] = new CommPacket.VvoStructElement("action", "UBYTE");
                                comm.GetDataStructG3(1, ref data);
                                int result = data[0].GetDataByte;

                                textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/silCheck");
                                // Only a byte of 1 passes. Any other value sets a label built from
                                // three dictionary texts and sets both silCheck and testResult to
                                // 2.
                                if (result == 1)
                                    textNd.SetAttribute("result", "1");
                                else
                                {
                                    textNd.SetAttribute("label",
                                        arg.Dictionary.Text("DammR_sId_190311_160740") + ": " +
                                        arg.Dictionary.Text("DammR_sId_190313_065754") + "\n" +
                                        arg.Dictionary.Text("DammR_sId_190313_065842"));
                                    textNd.SetAttribute("result", "2");
                                    testResult = 2;
                                }
                                // After the SIL steps, the run makes the same device-type choice
                                // as a run without SIL.
                                if (Runtime.DtmLibrary.P3Functions.IsPoint2x(context.DeviceTypeId))
                                    state = States.initPeakPoint;
                                else
                                    state = States.initPeak;
                            }
                            else
                            {
                                lastError = dictionary.Text("27023");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.initPeak:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Requests the min/max electronics temperature record by name through the
                        // transaction list.
                        comm.AddParameterG3(1, "ServiceMinMaxElectronicTemperature", transactionsList, 1);
                        state = States.waitingPeak;
                        break;

                    case States.waitingPeak:
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // Four slots, each ULONG timestamp followed by its FLOAT value.
                                // Indices 1 and 3 hold the minimum and maximum values.
                                CommPacket.VvoStructElement[] temperStructure = new CommPacket.VvoStructElement[4];
                                temperStructure[0] =
                                    new CommPacket.VvoStructElement("ServiceMinMaxElectronicTemperature_MinValueTime",
                                        "ULONG");
                                temperStructure[1] =
                                    new CommPacket.VvoStructElement("ServiceMinMaxElectronicTemperature_MinValue", "FLOAT");
                                temperStructure[2] =
                                    new CommPacket.VvoStructElement("ServiceMinMaxElectronicTemperature_MaxValueTime",
                                        "ULONG");
                                temperStructure[3] =
                                    new CommPacket.VvoStructElement("ServiceMinMaxElectronicTemperature_MaxValue", "FLOAT");
                                comm.GetDataStructG3(1, ref temperStructure);
                                double minValue = temperStructure[1].GetDataFloat;
                                double maxValue = temperStructure[3].GetDataFloat;

                                String minTimeStr = "---";
                                String maxTimeStr = "---";
                                // Timestamps are converted only when a real-time clock is
                                // available. Without one, no time attributes are written below.
                                if (funcP3.RealTimeClockAvailable(arg))
                                {
                                    // The raw seconds pass through SetUTCtoLocalTime, then
                                    // ActualTimeDifference, truncated to int, is added. The sum is
                                    // counted from 1970-01-01, so a sum of 86400 gives 1970-01-02
                                    // 00:00:00 before the next step.
                                    Int64 minTime = funcP3.SetUTCtoLocalTime(temperStructure[0].GetDataUInt32);
                                    minTime += (int)devData.GetVariable("ActualTimeDifference").ValueDbl;
                                    DateTime minDateTime = new DateTime(1970, 1, 1);
                                    minDateTime = minDateTime.AddSeconds(minTime);
                                    // new DateTime(1970, 1, 1) has Unspecified kind, which
                                    // ToUniversalTime treats as local time. The shown value
                                    // therefore shifts by the PC's UTC offset, and "G" formats it
                                    // in the current culture.
                                    minDateTime = minDateTime.ToUniversalTime();
                                    minTimeStr = minDateTime.ToString("G");

                                    Int64 maxTime = funcP3.SetUTCtoLocalTime(temperStructure[2].GetDataUInt32);
                                    maxTime += (int)devData.GetVariable("ActualTimeDifference").ValueDbl;
                                    DateTime maxDateTime = new DateTime(1970, 1, 1);
                                    maxDateTime = maxDateTime.AddSeconds(maxTime);
                                    maxDateTime = maxDateTime.ToUniversalTime();
                                    maxTimeStr = maxDateTime.ToString("G");
                                }

                                DtmLibrary.UnitList unitList = new DtmLibrary.UnitList(
                                    arg.Context.TypeData.UnitTableSelection);
                                String unit = unitList.Unit(32);
                                // IsPuls device types take the unit index from
                                // ElectronicTemperature_Unit, all others from
                                // ElectronicTemperatureValue_Unit. The index is looked up in the
                                // unit table chosen by the device type data.
                                if (Runtime.DtmLibrary.P3Functions.IsPuls(context.DeviceTypeId))
                                    unit = unitList.Unit(devData.GetVariable("ElectronicTemperature_Unit").ValueInt);
                                else
                                    unit = unitList.Unit(devData.GetVariable("ElectronicTemperatureValue_Unit").ValueInt);

                                textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/electronicTemp");
                                // Time attributes are written only when a real-time clock is
                                // available, while the value and label attributes are written in
                                // both cases.
                                if(funcP3.RealTimeClockAvailable(arg))
                                    textNd.SetAttribute("minValueTime", minTimeStr);
                                // "0.0" rounds to one decimal using the current culture, so 23.46
                                // becomes "23.5" followed by a space and the unit.
                                textNd.SetAttribute("minValue", minValue.ToString("0.0") + " " + unit);
                                if (funcP3.RealTimeClockAvailable(arg))
                                    textNd.SetAttribute("maxValueTime", maxTimeStr);
                                textNd.SetAttribute("maxValue", maxValue.ToString("0.0") + " " + unit);
                                textNd.SetAttribute("minValueTimeLabel", dictionary.Text("roland_sId_260"));
                                textNd.SetAttribute("minValueLabel", dictionary.Text("roland_sId_120423_092009"));
                                textNd.SetAttribute("maxValueTimeLabel", dictionary.Text("roland_sId_259"));
                                textNd.SetAttribute("maxValueLabel", dictionary.Text("roland_sId_120423_092027"));

                                // The peak branch continues with the clock check. electronicTemp
                                // keeps whatever result the status step gave it.
                                state = States.initClock;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.initPeakPoint:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Point devices read the electronics record as parameter 1 and, except for
                        // device type id 1000024, the front-end record as parameter 2 in the same
                        // packet.
                        comm.AddParameterG3(1, "ServiceMinMaxValueElectronicsTemperature", transactionsList, 1);
                        if (arg.Context.DeviceTypeId != "1000024")
                            comm.AddParameterG3(2, "ServiceMinMaxValueFrontEndTemperature", transactionsList, 1);
                        state = States.waitingPeakPoint;
                        break;

                    case States.waitingPeakPoint:
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // Same ULONG/FLOAT/ULONG/FLOAT layout as the peak branch. In this
                                // branch only the values are shown, never the timestamps.
                                CommPacket.VvoStructElement[] temperStructure = new CommPacket.VvoStructElement[4];
                                temperStructure[0] =
                                    new CommPacket.VvoStructElement("ServiceMinMaxElectronicTemperature_MinValueTime",
                                        "ULONG");
                                temperStructure[1] =
                                    new CommPacket.VvoStructElement("ServiceMinMaxElectronicTemperature_MinValue", "FLOAT");
                                temperStructure[2] =
                                    new CommPacket.VvoStructElement("ServiceMinMaxElectronicTemperature_MaxValueTime",
                                        "ULONG");
                                temperStructure[3] =
                                    new CommPacket.VvoStructElement("ServiceMinMaxElectronicTemperature_MaxValue", "FLOAT");
                                comm.GetDataStructG3(1, ref temperStructure);
                                double minValue = temperStructure[1].GetDataFloat;
                                double maxValue = temperStructure[3].GetDataFloat;

                                DtmLibrary.UnitList unitList =
                                    new DtmLibrary.UnitList(arg.Context.TypeData.UnitTableSelection);
                                String unit = unitList.Unit(32);
                                // Both the electronics and the front-end values below use the unit
                                // from ElectronicTemperatureValue_Unit.
                                unit = unitList.Unit(devData.GetVariable("ElectronicTemperatureValue_Unit").ValueInt);

                                textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/electronicTemp");
                                textNd.SetAttribute("minValue", minValue.ToString("0.0") + " " + unit);
                                textNd.SetAttribute("maxValue", maxValue.ToString("0.0") + " " + unit);
                                textNd.SetAttribute("minValueLabel", dictionary.Text("roland_sId_120423_092009"));
                                textNd.SetAttribute("maxValueLabel", dictionary.Text("roland_sId_120423_092027"));

                                // This condition must match the one in initPeakPoint, because
                                // parameter 2 is in the packet only when it was added there.
                                if (arg.Context.DeviceTypeId != "1000024")
                                {
                                    temperStructure = new CommPacket.VvoStructElement[4];
                                    temperStructure[0] =
                                        new CommPacket.VvoStructElement(
                                            "ServiceMinMaxValueFrontEndTemperature_MinValueTime",
                                            "ULONG");
                                    temperStructure[1] =
                                        new CommPacket.VvoStructElement("ServiceMinMaxValueFrontEndTemperature_MinValue",
                                            "FLOAT");
                                    temperStructure[2] =
                                        new CommPacket.VvoStructElement(
                                            "ServiceMinMaxValueFrontEndTemperature_MaxValueTime", "ULONG");
                                    temperStructure[3] =
                                        new CommPacket.VvoStructElement("ServiceMinMaxValueFrontEndTemperature_MaxValue",
                                            "FLOAT");
                                    comm.GetDataStructG3(2, ref temperStructure);
                                    minValue = temperStructure[1].GetDataFloat;
                                    maxValue = temperStructure[3].GetDataFloat;

                                    textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/frontEndTemp");
                                    textNd.SetAttribute("minValue", minValue.ToString("0.0") + " " + unit);
                                    textNd.SetAttribute("maxValue", maxValue.ToString("0.0") + " " + unit);
                                    textNd.SetAttribute("minValueLabel", dictionary.Text("roland_sId_130605_131849"));
                                    textNd.SetAttribute("maxValueLabel", dictionary.Text("roland_sId_130605_131823"));
                                    // frontEndTemp starts at 0 in the skeleton and becomes 1 only
                                    // here. For device type id 1000024 it stays 0 with no values.
                                    textNd.SetAttribute("result", "1");
                                }

                                // The point branch ends without a clock check.
                                state = States.doneOK;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.initClock:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Without a real-time clock, the clock check is skipped and the job goes
                        // straight to doneOK.
                        if (funcP3.RealTimeClockAvailable(arg))
                        {
                            // The system-time parameter number comes from the device helper rather
                            // than a fixed value.
                            comm.AddParameterG3(1, funcP3.GetParNoSystemTime(arg));
                            state = States.waitingClock;
                        }
                        else
                        {
                            state = States.doneOK;
                        }
                        break;

                    case States.waitingClock:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // Seven-part date and time record. Below, the first six elements
                                // become the year, month, day, hour, minute and second of the
                                // DateTime.
                                data = new CommPacket.VvoStructElement[7];
                                data[0] = new CommPacket.VvoStructElement("yr", "UWORD");
                                data[1] = new CommPacket.VvoStructElement("mo", "UBYTE");
                                data[2] = new CommPacket.VvoStructElement("dy", "UBYTE");
                                data[3] = new CommPacket.VvoStructElement("hr", "UBYTE");
                                data[4] = new CommPacket.VvoStructElement("mi", "UBYTE");
                                data[5] = new CommPacket.VvoStructElement("se", "UBYTE");
                                data[6] = new CommPacket.VvoStructElement("meridiem", "UBYTE");
                                comm.GetDataStructG3(1, ref data);
                                try
                                {
                                    deviceTime = new DateTime(data[0].GetDataUInt16,
                                        data[1].GetDataByte,
                                        data[2].GetDataByte,
                                        data[3].GetDataByte,
                                        data[4].GetDataByte,
                                        data[5].GetDataByte);
                                }
                                catch
                                {
                                    // An impossible date, such as month 0, makes the DateTime
                                    // constructor throw ArgumentOutOfRangeException. The PC's
                                    // local time is used instead, so the check can still finish.
                                    deviceTime = DateTime.Now;
                                }
                                // Sets the second read to start at least five seconds later by the
                                // PC clock.
                                waitTime = DateTime.Now.AddSeconds(5);
                                state = States.waitingClockTime;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.waitingClockTime:
                        // CompareTo returns -1 once waitTime is earlier than now. Until then, each
                        // call returns without doing anything.
                        if (waitTime.CompareTo(DateTime.Now) == -1)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, funcP3.GetParNoSystemTime(arg));
                            state = States.waitingCheckTime;
                        }
                        break;

                    case States.waitingCheckTime:
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                data = new CommPacket.VvoStructElement[7];
                                data[0] = new CommPacket.VvoStructElement("yr", "UWORD");
                                data[1] = new CommPacket.VvoStructElement("mo", "UBYTE");
                                data[2] = new CommPacket.VvoStructElement("dy", "UBYTE");
                                data[3] = new CommPacket.VvoStructElement("hr", "UBYTE");
                                data[4] = new CommPacket.VvoStructElement("mi", "UBYTE");
                                data[5] = new CommPacket.VvoStructElement("se", "UBYTE");
                                data[6] = new CommPacket.VvoStructElement("meridiem", "UBYTE");
                                comm.GetDataStructG3(1, ref data);
                                try
                                {
                                    deviceTimeWait = new DateTime(data[0].GetDataUInt16,
                                        data[1].GetDataByte,
                                        data[2].GetDataByte,
                                        data[3].GetDataByte,
                                        data[4].GetDataByte,
                                        data[5].GetDataByte);
                                }
                                catch
                                {
                                    deviceTimeWait = DateTime.Now;
                                }

                                // The device clock must advance at least five seconds while the PC
                                // waits at least five. Example: reads of 10:00:00 and 10:00:03
                                // give 3 and fail clockControl, while 10:00:06 gives 6 and leaves
                                // the default 1. If both reads fell back to DateTime.Now, the PC's
                                // own elapsed time decides.
                                if (deviceTimeWait.Subtract(deviceTime).TotalSeconds < 5)
                                {
                                    // Here, unlike the status step, testResult is raised only when
                                    // the clockControl node exists.
                                    if (funcP3.QuarzFrequencyAvailable(arg))
                                    {
                                        textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/clockControl");
                                        textNd.SetAttribute("result", "2");
                                        testResult = 2;
                                    }
                                }
                                state = States.doneOK;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.doneOK:
                        // Progress is set to 100 whatever the last step reported.
                        progress = new ProgressInfo(jobType, "", 100, false);

                        textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");
                        // The root result is written only here. A job that ends in doneError keeps
                        // the skeleton's root result of 0, while testdate is refreshed to the
                        // finish time.
                        textNd.SetAttribute("result", testResult.ToString());
                        textNd.SetAttribute("testdate", DateTime.Now.ToString("G"));
                        Success = true;
                        jobDone = true;
                        break;

                    case States.doneError:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        // silCheck exists only in SIL runs. Any failed job marks it 2, whichever
                        // step failed.
                        if (SilTest)
                        {
                            textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/silCheck");
                            textNd.SetAttribute("result", "2");
                        }
                        Success = false;
                        jobDone = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the report skeleton: a DeviceTest root with device identity attributes and a
        /// FunctionTests list whose children each carry a localized label and a default result.
        /// Later steps only change attributes on these nodes, so any node added or removed here
        /// must match the lookups in doJob.
        /// </summary>
        private void setDefaultXml()
        {
            // This local arg hides the field of the same name. func is kept as the base type so
            // the type test below can choose how to read the firmware variable.
            Runtime.DtmLibrary.DtmMethodArgument arg = new Runtime.DtmLibrary.DtmMethodArgument(devData, context,
                dictionary);
            Runtime.DtmLibrary.DtmMethodsBase func =
                Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<DeviceTest/>");
            XmlElement xmlDevice = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");
            // The root result starts at 0 and is replaced by testResult only at doneOK.
            xmlDevice.SetAttribute("result", "0");
            xmlDevice.SetAttribute("deviceName", devData.GetVariable("DeviceName").ValueStr);
            xmlDevice.SetAttribute("deviceTag", devData.GetVariable("DeviceTag").ValueStr);
            xmlDevice.SetAttribute("testdate", DateTime.Now.ToString("G"));

            // Uses the Serialnumber variable unless the helper reports an ASCII serial number, in
            // which case SerialNumberAscii_SerialNumberAscii replaces it.
            string serialnumber = arg.Variables.GetVariable("Serialnumber").ValueStr;
            if (func.SerialnumberAsciiAvailable())
                serialnumber = devData.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
            xmlDevice.SetAttribute("serialnumber", serialnumber);

            // A P3 helper supplies the name of the firmware variable. Any other helper reads
            // FirmwareVersionAscii.
            if (func is DtmLibrary.P3Functions)
                xmlDevice.SetAttribute("firmwareVersionAscii",
                                   devData.GetVariable((func as DtmLibrary.P3Functions).GetParNameFirmwareVersionAscii()).ValueStr);
            else
                xmlDevice.SetAttribute("firmwareVersionAscii",
                                   devData.GetVariable("FirmwareVersionAscii").ValueStr);

            // current and ramTest default to 1 when func.IsSIL reports a SIL device and to 0
            // otherwise. This does not depend on whether this run is a SIL test.
            string silStr = "0";
            if (func.IsSIL(arg))
                silStr = "1";

            XmlElement elem = xmlDoc.CreateElement("FunctionTests");
            xmlDoc.SelectSingleNode("DeviceTest").AppendChild(elem);
            elem = xmlDoc.CreateElement("current");
            elem.SetAttribute("label", arg.Dictionary.Text("DammR_sId_180927_070327"));
            elem.SetAttribute("result", silStr);
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(elem);

            elem = xmlDoc.CreateElement("logicalFlowControl");
            elem.SetAttribute("label", arg.Dictionary.Text("DammR_sId_180927_070704"));
            // logicalFlowControl, stateSignal and electronicTemp all default to 1.
            elem.SetAttribute("result", "1");
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(elem);

            elem = xmlDoc.CreateElement("ramTest");
            elem.SetAttribute("label", arg.Dictionary.Text("DammR_sId_180927_070738"));
            elem.SetAttribute("result", silStr);
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(elem);

            elem = xmlDoc.CreateElement("stateSignal");
            elem.SetAttribute("label", arg.Dictionary.Text("DammR_sId_180927_071115"));
            elem.SetAttribute("result", "1");
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(elem);

            elem = xmlDoc.CreateElement("electronicTemp");
            elem.SetAttribute("label", arg.Dictionary.Text("DammR_sId_180927_071301"));
            elem.SetAttribute("result", "1");
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(elem);

            elem = xmlDoc.CreateElement("frontEndTemp");
            elem.SetAttribute("label", arg.Dictionary.Text("DammR_sId_201221_085345"));
            // frontEndTemp defaults to 0, and only the point branch changes it.
            elem.SetAttribute("result", "0");
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(elem);

            // clockControl is created only when a quartz frequency is available, which is why
            // doJob repeats this check before each access.
            if (funcP3.QuarzFrequencyAvailable(arg))
            {
                elem = xmlDoc.CreateElement("clockControl");
                elem.SetAttribute("label", arg.Dictionary.Text("DammR_sId_180927_071353"));
                elem.SetAttribute("result", "1");
                xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(elem);
            }

            elem = xmlDoc.CreateElement("internalSupplyVoltage");
            elem.SetAttribute("label", arg.Dictionary.Text("DammR_sId_180927_071514"));
            // internalSupplyVoltage defaults to 0, and doJob never changes it.
            elem.SetAttribute("result", "0");
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(elem);

            // silCheck exists only in SIL runs and stays at 1 unless the SIL steps or doneError
            // change it.
            if (SilTest)
            {
                elem = xmlDoc.CreateElement("silCheck");
                elem.SetAttribute("label", arg.Dictionary.Text("DammR_sId_190311_160740"));
                elem.SetAttribute("result", "1");
                xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(elem);
            }
        }

        /// <summary>
        /// Releases the packet currently held in comm, if any packet was ever created.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Only commStatus decides which is returned, not Success. A job cancelled after a
            // successful poll still has status 0 and returns the report.
            if (commStatus == 0)
            {
                // The whole report is returned, including any defaults that no step replaced.
                res.SpecificData = xmlDoc.InnerXml.ToString();
            }
            else
            {
                // The error code is the status number as text. The message is whatever lastError
                // holds, since several failure paths set none.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        #endregion methods
    }
}
