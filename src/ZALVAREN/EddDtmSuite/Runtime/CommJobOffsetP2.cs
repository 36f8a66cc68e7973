/*
 * Corrects a device's measurement offset so that its measured value matches the distance passed in
 * the job request, by driving a state machine through a series of upload and download packets. The
 * base class calls doJob repeatedly, and each call handles only the current state: a "Req" state
 * builds a packet on commServer and moves to its "Resp" state, and that state polls the packet
 * until it finishes and then reads the results or ends the job on error. Base data read at the
 * start (device type, probe, ranges, saved application type) decides the branches taken later. The
 * sequence is: parameter reset, an optional standpipe range change with a wait for loops,
 * application type write, reading of the averaging setting and the old offset, a wait for loops,
 * reading of the measured value, and the write of the new offset. Solids devices then repeat this
 * for liquids, and the job ends with a restore, a second reset, a verify wait and, for standpipes,
 * a range restore. Release frees the last packet.
 */
using System;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Class which implements all the communication required to set the measurement offset
    /// so that the measured value matches the distance entered by the user
    /// </summary>
    public class CommJobOffsetP2 : CommJob
    {
        /// <summary>
        /// Device type codes compared with the deviceType value read at the start: P93_RADAR is 0,
        /// P93_US is 1 and P93_FLEX is 4. A device with any other value gets no application type
        /// from the switch in UplParaResetAtStartResp.
        /// </summary>
        private enum DevTypes
        {
            P93_RADAR,
            P93_US,
            P93_FLEX = 4
        }

        /// <summary>
        /// Each numeric value also picks a progress step, so the order of these members matters.
        /// notStarted is 0 and DownlAppTypeReq is 12; UplEndLoopCntResp is 19 and doneOk is 36.
        /// progressInfo adds these values to 12 * loopCnt.
        /// </summary>
        private enum States
        {
            notStarted,

            BaseDataResp,

            DownlParaResetAtStartReq,
            DownlParaResetAtStartResp,

            UplParaResetAtStartReq,
            UplParaResetAtStartResp,

            DownlParaMaxMeasRangeAtStartReq,
            DownlParaMaxMeasRangeAtStartResp,

            UplStandpipeLoopCntStartReq,
            UplStandpipeLoopCntStartResp,

            UplStandpipeEndLoopCntEndReq,
            UplStandpipeLoopCntEndResp,

            DownlAppTypeReq,
            DownlAppTypeResp,

            UplAverageFactReq,
            UplAverageFactResp,

            UplStartLoopCntReq,
            UplStartLoopCntResp,

            UplEndLoopCntReq,
            UplEndLoopCntResp,

            UplMeasValueReq,
            UplMeasValueResp,

            DownlMeasOffsetReq,
            DownlMeasOffsetResp,

            DownlAppTypeOldReq,
            DownlAppTypeOldResp,

            DownlParaResetAtEndReq,
            DownlParaResetAtEndResp,

            UplParaResetAtEndReq,
            UplParaResetAtEndResp,

            UplStartLoopCntVerifyReq,
            UplStartLoopCntVerifyResp,

            UplEndLoopCntVerifyReq,
            UplEndLoopCntVerifyResp,

            DownlStandpipeOldRangeAtStartReq,
            DownlStandpipeOldRangeAtStartResp,

            doneOk,
            doneError
        }

        /// <summary>
        /// Application type the job is currently configuring. It picks which parameter indices are
        /// written in DownlAppTypeReq and which offset parameter is read and written.
        /// </summary>
        private enum applicationTypeEnum
        {
            apSolids,
            apLiquids,
            apDefault
        };


        /// <summary>
        /// Current step of the state machine; doJob reads it and moves it on with each call.
        /// </summary>
        private States state = States.notStarted;
        /// <summary>
        /// Starts as apSolids or apDefault, depending on deviceType. It changes from apSolids to
        /// apLiquids after the first offset write, so the measure-and-write cycle runs twice for
        /// solids devices.
        /// </summary>
        private applicationTypeEnum curApplicationType;

        /// <summary>
        /// Packet of the step in progress. Each Req state replaces it and the matching Resp state
        /// polls it; Release frees whichever packet is current.
        /// </summary>
        private CommPacket comm = null;

        private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData;
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList;
          private DtmContext context;
        /// <summary>
        /// Status of the last finished packet; zero means success. GetSpecificData reports it when
        /// the job fails.
        /// </summary>
        private int commStatus; 
        private ZalvarenSubDeviceId subDeviceId;
           
        private int deviceNumber;
        private int deviceType;
        /// <summary>
        /// Application type read at the start, written back in DownlAppTypeOldReq after the liquids
        /// pass.
        /// </summary>
        private int savedAppType;
        private int probeType;
          /// <summary>
          /// Range read at the start. For a coaxial standpipe radar whose tubeLen is shorter, this
          /// value is written to the device before measuring.
          /// </summary>
          private double maxMeasRange;
        private double tubeLen;
        /// <summary>
        /// Range read at the start, written back at the end of the standpipe case to undo the
        /// maxMeasRange write.
        /// </summary>
        private double opRange;
        /// <summary>
        /// New offset = user distance - measured value + old offset. With the default type it is
        /// written to index 3 of the offset parameter; otherwise it is written to index 1.
        /// </summary>
        private double measOffsetNew;
        private double measOffsetOld;

        /// <summary>
        /// Device loop counter captured at the start of a wait, masked to 16 bits. Later readings
        /// are compared with it to count the loops that have passed.
        /// </summary>
        private int startLoopNo;
        /// <summary>
        /// Number of loops a wait must see before it moves on: 56 for the standpipe wait, or the
        /// value derived from the averaging setting for the other waits.
        /// </summary>
        private int nMinLoops;
        
        /// <summary>
        /// Distance measured by the device, and the target distance parsed from the job request.
        /// </summary>
        double measValue;
        double distanceEnteredByUser;

        /// <summary>
        /// Counts the extra passes through the measure-and-write cycle. It shifts the progress step
        /// index by 12 per pass, so the second pass uses progress steps 24 and up.
        /// </summary>
        private int loopCnt = 0;


        /// <summary>
        /// Constructor
        /// </summary>
        public CommJobOffsetP2(JobRequestData initData, NetCommWrapper commServer, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData, DtmContext context, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
                               ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {

            // The target distance comes in as text in SpecificData and is parsed once here. Every
            // later offset calculation uses this value.
            distanceEnteredByUser = DtmMethodsBase.DoubleParse(initData.SpecificData);
            this.context = context;
            this.devData = devData;
            this.parList = parList;
            JobType = JobTypes.offsetCorrection;
            
        }


        /// <summary>
        /// Does the comm job
        /// </summary>
        protected override void doJob()
        {

            // A cancel request takes priority over any state. The job ends as failed with the
            // error "Canceled", and no packet is sent.
            if (releaseRequest)
            {
                state = States.doneError;
                this.lastError = "Canceled";
                this.Success = false;
                jobDone = true;
            }
            else
            {
                // Only the current state is processed on each call. A Resp state whose packet has
                // not finished returns at once and keeps its state, so the same poll runs again on
                // the next call.
                switch (state)
                {
                    case States.notStarted:
                        // Resets the pass counter so the progress steps start at the first block.
                        loopCnt = 0;
                        // Defines 49 progress steps, numbered 0 to 48 by i, and each weighs 100/36
                        // (about 2.78). Steps that correspond to loop waits weigh ten times as
                        // much, so their long polling shows as a larger share of the bar.
                        double progrStepOffsetSetup = 100.0 / (12.0 + 12.0 + 12.0);

                        int i = 0;
                        // Steps 0 to 11. Only k = 11 matches a case here, which makes step 11
                        // heavy; that is the step of UplStandpipeLoopCntEndResp (state 11).
                        for (int k = 0; k <= 11; k++)
                        {
                            switch (k)
                            {
                                case 11:
                                case 19:
                                case 33:
                                    progressData.AddStep(i++, progrStepOffsetSetup * 10, dictionary.Text("jdoe_sId_285") + "...");
                                    break;
                                default:
                                    progressData.AddStep(i++, progrStepOffsetSetup, dictionary.Text("jdoe_sId_285") + "...");
                                    break;
                            }
                        }

                        // Steps 12 to 23. k = 19 makes step 19 heavy, which matches
                        // UplEndLoopCntResp on the first pass.
                        for (int k = 12; k <= 23; k++)
                        {
                            switch (k)
                            {
                                case 19:
                                case 33:
                                    progressData.AddStep(i++, progrStepOffsetSetup * 10, dictionary.Text("jdoe_sId_285") + "...");
                                    break;
                                default:
                                    progressData.AddStep(i++, progrStepOffsetSetup, dictionary.Text("jdoe_sId_285") + "...");
                                    break;
                            }
                        }
                        // Steps 24 to 48, for the second pass where loopCnt is 1. When k reaches
                        // 19 and 33, i is 31 and 45, which are UplEndLoopCntResp (19 + 12) and
                        // UplEndLoopCntVerifyResp (33 + 12).
                        for (int k = 12; k <= 36; k++)
                        {
                            switch (k)
                            {
                                case 19:
                                case 33:
                                    progressData.AddStep(i++, progrStepOffsetSetup * 10, dictionary.Text("jdoe_sId_285") + "...");
                                    break;
                                default:
                                    progressData.AddStep(i++, progrStepOffsetSetup, dictionary.Text("jdoe_sId_285") + "...");
                                    break;
                            }
                        }
                        subDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);


                        // A single upload fetches all the base data the later branches need. The
                        // handles 1 to 7 are the keys used with GetDataInt and GetDataFloat in
                        // BaseDataResp.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter((1), 29, true, IndexBytes("0"));//meas data -> deviceNumber
                        comm.AddParameter((2), 29, true, IndexBytes("1")); //meas data -> deviceType
                        comm.AddParameter((3), 126, true, IndexBytes("0"));//govern application type
                        comm.AddParameter((4), 29, true, IndexBytes("4"));//meas data -> deviceType and Probe combined
                        comm.AddParameter((5), 17, true, IndexBytes("0, 1, 45, 1, 2"));//measrange
                        comm.AddParameter((6), 30, true, IndexBytes("0, 45"));//Standpipe length

                        comm.AddParameter((7), 17, true, IndexBytes("1, 1, 45, 1, 2"));//oprange





                        // The packet has only been built here; the next call polls it in
                        // BaseDataResp.
                        state = States.BaseDataResp;
                        break;


                    case States.BaseDataResp:
                        // Returns without changing the state until the packet completes; the same
                        // pattern is used by every Resp state below.
                        if (!comm.PollAsync())
                            return;

                        // Assigns commStatus first so that GetSpecificData can report it. Any
                        // nonzero status ends the job through SetErrorStat.
                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            // Reads the values back by the handles given when the upload was
                            // built.
                            deviceNumber = comm.GetDataInt((1));
                            deviceType = comm.GetDataInt((2));
                            savedAppType = comm.GetDataInt((3));
                            probeType = comm.GetDataInt((4));
                            maxMeasRange = comm.GetDataFloat((5));
                            tubeLen = comm.GetDataFloat((6));
                            opRange = comm.GetDataFloat(7);
                            state = States.DownlParaResetAtStartReq;
                        }
                        else
                            SetErrorStat();

                        break;

                    case States.DownlParaResetAtStartReq:
                        // Starts the measurement with a parameter reset by writing 1 to the reset
                        // parameter.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameter((1), 22, true, IndexBytes("7, 0, 0"));//Write Parameter reset
                        comm.SetData(1, 1);
                        state = States.DownlParaResetAtStartResp;
                        break;


                    case States.DownlParaResetAtStartResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            state = States.UplParaResetAtStartResp;
                        }
                        else
                            SetErrorStat();

                        break;

                    // Reads the reset parameter back. UplParaResetAtStartResp sends the job back
                    // here while the value is not yet 0.
                    case States.UplParaResetAtStartReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter((1), 22, true, IndexBytes("7, 0, 0"));//Write Parameter reset
                        state = States.UplParaResetAtStartResp;
                        break;


                    case States.UplParaResetAtStartResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            // A nonzero value means the reset is still in progress, so the job
                            // polls again with a new upload.
                            if (comm.GetDataInt(1) != 0)
                            {
                                state = States.UplParaResetAtStartReq;
                            }
                            else
                            {
                                // Sets the application type and decides whether the standpipe
                                // range step is needed. A deviceType that matches no case leaves
                                // the state unchanged, so this same packet's result is examined
                                // again on the next call.
                                switch (deviceType)
                                {
                                    case (int)DevTypes.P93_RADAR:
                                        curApplicationType = applicationTypeEnum.apSolids;
                                        if (probeType == (int)DtmDevice.ProbeDescriptionType.Coaxial_Standpipe)
                                        {
                                            // The range is changed only when the standpipe tube is
                                            // shorter than maxMeasRange. For example, with tubeLen
                                            // 2.0 and maxMeasRange 6.0 the write happens, but with
                                            // tubeLen 8.0 it is skipped.
                                            if (tubeLen < maxMeasRange)
                                                state = States.DownlParaMaxMeasRangeAtStartReq;
                                            else
                                                state = States.DownlAppTypeReq;
                                        }                                    
                                        else
                                            state = States.DownlAppTypeReq;
                                    break;


                                    // Ultrasonic devices are handled as solids, with no standpipe
                                    // step.
                                    case (int)DevTypes.P93_US:
                                        curApplicationType = applicationTypeEnum.apSolids;
                                        state = States.DownlAppTypeReq;
                                    break;

                                    // Flex devices use the default type. That gives a single
                                    // offset pass and no restore of the saved application type.
                                    case (int)DevTypes.P93_FLEX:
                                        curApplicationType = applicationTypeEnum.apDefault;
                                        state = States.DownlAppTypeReq;
                                    break;
                                }


                            }
                        }
                        else
                            SetErrorStat();

                        break;

                    case States.DownlParaMaxMeasRangeAtStartReq:


                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Writes maxMeasRange into the same parameter that was read as opRange,
                        // and DownlStandpipeOldRangeAtStartReq puts opRange back at the end.
                        comm.AddParameter((1), 17, true, IndexBytes("1, 1, 45, 1, 2"));
                        comm.SetData(1, maxMeasRange);
                        state = States.DownlParaMaxMeasRangeAtStartResp;
                        break;


                    case States.DownlParaMaxMeasRangeAtStartResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            state = States.UplStandpipeLoopCntStartReq;
                        }
                        else
                            SetErrorStat();

                        break;

                    case States.UplStandpipeLoopCntStartReq:


                        // Reads the loop counter at the start of the standpipe wait.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter((1), 151, true, IndexBytes("0, 4"));
                        state = States.UplStandpipeLoopCntStartResp;
                        break;


                    case States.UplStandpipeLoopCntStartResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            // The counter arrives as a float; it is converted to text, parsed as
                            // an int and masked to 16 bits. UplStandpipeLoopCntEndResp uses the
                            // same conversion, so the two readings can be subtracted.
                            startLoopNo = DtmMethodsBase.IntParse(comm.GetDataFloat(1).ToString()) & 0xFFFF;
                            // The standpipe wait requires 4 * 14 = 56 loops.
                            nMinLoops = 4 * 14;                 
                            state = States.UplStandpipeEndLoopCntEndReq;

                        }
                        else
                            SetErrorStat();

                        break;

                    case States.UplStandpipeEndLoopCntEndReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter((1), 151, true, IndexBytes("0, 4"));
                        state = States.UplStandpipeLoopCntEndResp;
                        break;


                    case States.UplStandpipeLoopCntEndResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            // Loops passed since the start reading. For example, if startLoopNo is
                            // 100 and the new reading is 130, 30 loops have passed; 30/56 is
                            // reported as progress and the counter is read again.
                            int nLoops = DtmMethodsBase.IntParse(comm.GetDataFloat(1).ToString()) & 0xFFFF;
                            int acceptedLoops = nLoops - startLoopNo;
                            progressInfo((double)acceptedLoops / nMinLoops);
                            if (acceptedLoops >= nMinLoops)
                            {
                                state = States.DownlAppTypeReq;
                            }
                            else
                            {

                                state = States.UplStandpipeEndLoopCntEndReq;
                            }

                        }
                        else
                            SetErrorStat();

                        break;

                    // Writes the application type selected in curApplicationType. The liquids pass
                    // of a solids device enters here a second time.
                    case States.DownlAppTypeReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        // apDefault writes only index 1, with the value 1. Solids and liquids also
                        // write index 0, with 0 for solids and 1 for liquids.
                        switch (curApplicationType)
                        {

                            case applicationTypeEnum.apDefault:
                                comm.AddParameter((2), 126, true, IndexBytes("1"));//apType -> default
                                comm.SetData(2, 1);
                                break;

                            case applicationTypeEnum.apSolids:
                                comm.AddParameter((1), 126, true, IndexBytes("0"));
                                comm.AddParameter((2), 126, true, IndexBytes("1"));
                                comm.SetData(1, 0);
                                comm.SetData(2, 1);
                                break;

                            case applicationTypeEnum.apLiquids:
                                comm.AddParameter((1), 126, true, IndexBytes("0"));
                                comm.AddParameter((2), 126, true, IndexBytes("1"));
                                comm.SetData(1, 1);
                                comm.SetData(2, 1);
                                break;

                        }

                        state = States.DownlAppTypeResp;
                        break;


                    case States.DownlAppTypeResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            state = States.UplAverageFactReq;
                        }
                        else
                            SetErrorStat();

                        break;

                    // Reads two values at indices 0 and 1 of parameter 122, which set the loop
                    // wait, and the current offset, whose index depends on the application type.
                    case States.UplAverageFactReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                        comm.AddParameter((1), 122, true, IndexBytes("0"));//zType
                        comm.AddParameter((2), 122, true, IndexBytes("1"));//zType
                        // These indices must match the ones used for the write in
                        // DownlMeasOffsetReq, or the old offset added to the new one would be
                        // taken from a different slot.
                        switch (curApplicationType)
                        {


                            case applicationTypeEnum.apDefault:
                                comm.AddParameter(3, 12, true, IndexBytes("3, 45, 1, 1"));
                                break;
                            case applicationTypeEnum.apSolids:
                            case applicationTypeEnum.apLiquids:
                                comm.AddParameter(3, 12, true, IndexBytes("1, 45, 1, 1"));
                                break;


                        }


                        state = States.UplAverageFactResp;
                        break;


                    case States.UplAverageFactResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            int z_type = comm.GetDataInt(1);
                            int z_type1 = comm.GetDataInt(2);

                            // The current offset is read here because the measured value already
                            // includes it. It is added back in UplMeasValueResp.
                            measOffsetOld = comm.GetDataFloat(3);



                            // Wait length = max(z_type, z_type1)^2 * 5 + 20, masked to 16 bits.
                            // For example, if the larger value is 3, the job waits for 9 * 5 + 20
                            // = 65 loops.
                            int acceptedLoops = Math.Max(z_type, z_type1);
                            acceptedLoops *= acceptedLoops;
                            acceptedLoops = acceptedLoops * 5 + 20;
                            nMinLoops = acceptedLoops & 0xFFFF;
                            // Keeps nMinLoops at least 1 so that the progress ratio acceptedLoops
                            // / nMinLoops stays finite.
                            if (nMinLoops == 0)
                                nMinLoops = 1;


                            state = States.UplStartLoopCntReq;

                        }
                        else
                            SetErrorStat();


                        break;

                    case States.UplStartLoopCntReq:


                        // Starts the wait for fresh measurements after the configuration change.
                        // It uses the same counter parameter and the same 16-bit conversion as the
                        // standpipe wait.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter((1), 151, true, IndexBytes("0, 4"));
                        state = States.UplStartLoopCntResp;
                        break;


                    case States.UplStartLoopCntResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            startLoopNo = DtmMethodsBase.IntParse(comm.GetDataFloat(1).ToString()) & 0xFFFF;
                            state = States.UplEndLoopCntReq;

                        }
                        else
                            SetErrorStat();

                        break;

                    case States.UplEndLoopCntReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter((1), 151, true, IndexBytes("0, 4"));
                        state = States.UplEndLoopCntResp;
                        break;


                    case States.UplEndLoopCntResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            // The measured value is read only once at least nMinLoops loops have
                            // passed; until then this state keeps going back to UplEndLoopCntReq.
                            int nLoops = DtmMethodsBase.IntParse(comm.GetDataFloat(1).ToString()) & 0xFFFF;
                            int acceptedLoops = nLoops - startLoopNo;
                            progressInfo((double)acceptedLoops / nMinLoops);
                            if (acceptedLoops >= nMinLoops)
                            {
                                state = States.UplMeasValueReq;
                            }
                            else
                            {

                                state = States.UplEndLoopCntReq;
                            }

                        }
                        else
                            SetErrorStat();

                        break;

                    case States.UplMeasValueReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Reads the current measured value once the wait is over.
                        comm.AddParameter((1), 27, true, IndexBytes("0, 45, 1, 2"));
                        state = States.UplMeasValueResp;
                        break;


                    case States.UplMeasValueResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            measValue = comm.GetDataFloat(1);

                            // The correction compensates for both the measuring error and the
                            // offset already in the device. For example, a user distance of 5.00,
                            // a measured value of 4.80 and an old offset of 0.10 give 5.00 - 4.80
                            // + 0.10 = 0.30.
                            measOffsetNew = distanceEnteredByUser - measValue;
                            measOffsetNew += measOffsetOld;


                            state = States.DownlMeasOffsetReq;

                        }
                        else
                            SetErrorStat();

                        break;


                    case States.DownlMeasOffsetReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Selects the same offset index that UplAverageFactReq read for this
                        // application type.
                        switch (curApplicationType)
                        {

                            case applicationTypeEnum.apDefault:
                                comm.AddParameter((1), 12, true, IndexBytes("3, 45, 1, 1"));
                                break;
                            case applicationTypeEnum.apSolids:
                            case applicationTypeEnum.apLiquids:
                                comm.AddParameter((1), 12, true, IndexBytes("1, 45, 1, 1"));
                                break;


                        }
                        // The new offset is written only after the measured value has been read.
                        // An error in any earlier step ends the job before this point.
                        comm.SetData(1, measOffsetNew);
                        state = States.DownlMeasOffsetResp;


                        break;


                    case States.DownlMeasOffsetResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);

                            // Decides what follows the offset write. apDefault goes straight to
                            // the final reset, apLiquids restores the saved application type, and
                            // apSolids switches to liquids and runs the cycle again.
                            switch (curApplicationType)
                            {
                                case applicationTypeEnum.apDefault:
                                    state = States.DownlParaResetAtEndReq;
                                    break;
                                case applicationTypeEnum.apLiquids:
                                    state = States.DownlAppTypeOldReq;
                                    break;
                                case applicationTypeEnum.apSolids:
                                    // Second pass: from DownlAppTypeReq the job rewrites the type,
                                    // reads the averaging setting and the old offset again, waits,
                                    // measures and writes a new offset.
                                    curApplicationType = applicationTypeEnum.apLiquids;
                                    state = States.DownlAppTypeReq;
                                    // Moves the progress step index up by 12, so the second pass
                                    // reports on steps 24 to 35 instead of 12 to 23.
                                    loopCnt++;
                                    break;

                            }

                        }
                        else
                            SetErrorStat();

                        break;

                    case States.DownlAppTypeOldReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Writes back the application type read at the start, undoing the type
                        // writes made for the measurement.
                        comm.AddParameter((1), 126, true, IndexBytes("0"));
                        comm.SetData(1, savedAppType);
                        state = States.DownlAppTypeOldResp;
                        break;


                    case States.DownlAppTypeOldResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            state = States.DownlParaResetAtEndReq;
                        }
                        else
                            SetErrorStat();

                        break;

                    case States.DownlParaResetAtEndReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Second parameter reset, after the offset has been written. Only index 7
                        // is given here, while the reset at the start uses "7, 0, 0".
                        comm.AddParameter((1), 22, true, IndexBytes("7"));//Write Parameter reset
                        comm.SetData(1, 1);
                        state = States.DownlParaResetAtEndResp;
                        break;


                    case States.DownlParaResetAtEndResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            state = States.UplParaResetAtEndReq;
                        }
                        else
                            SetErrorStat();

                        break;

                    // Reads the reset parameter back; UplParaResetAtEndResp repeats this read
                    // until the value is 0.
                    case States.UplParaResetAtEndReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter((1), 22, true, IndexBytes("7"));//Write Parameter reset
                        state = States.UplParaResetAtEndResp;
                        break;


                    case States.UplParaResetAtEndResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            // A nonzero value means the reset has not finished, so the parameter
                            // is read again.
                            if (comm.GetDataInt(1) != 0)
                            {
                                state = States.UplParaResetAtEndReq;
                            }
                            else
                            {

                                // After the reset the job waits for nMinLoops more loops before it
                                // finishes. nMinLoops still holds the value computed from the last
                                // averaging read.
                                state = States.UplStartLoopCntVerifyReq;
                            }
                        }
                        else
                            SetErrorStat();

                        break;

                    case States.UplStartLoopCntVerifyReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Start of the verify wait. It reads the same counter parameter as the
                        // earlier waits.
                        comm.AddParameter((1), 151, true, IndexBytes("0,4"));
                        state = States.UplStartLoopCntVerifyResp;
                        break;


                    case States.UplStartLoopCntVerifyResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            startLoopNo = DtmMethodsBase.IntParse(comm.GetDataFloat(1).ToString()) & 0xFFFF;
                            state = States.UplEndLoopCntVerifyReq;

                        }
                        else
                            SetErrorStat();

                        break;

                    case States.UplEndLoopCntVerifyReq:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter((1), 151, true, IndexBytes("0,4"));
                        state = States.UplEndLoopCntVerifyResp;
                        break;


                    case States.UplEndLoopCntVerifyResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            // Same loop counting as the earlier waits; for example, 40 of 65 loops
                            // reports 40/65 as progress, and the counter is read again.
                            int nLoops = DtmMethodsBase.IntParse(comm.GetDataFloat(1).ToString()) & 0xFFFF;
                            int acceptedLoops = nLoops - startLoopNo;
                            progressInfo((double)acceptedLoops / nMinLoops);
                            if (acceptedLoops >= nMinLoops)
                            {
                                
                                // Only a coaxial standpipe radar whose tubeLen is below
                                // maxMeasRange had its range changed, so only that case must
                                // restore opRange; every other device finishes here.
                                if (deviceType == (int)DevTypes.P93_RADAR && probeType == (int)DtmDevice.ProbeDescriptionType.Coaxial_Standpipe)
                                {
                                    if (tubeLen < maxMeasRange)
                                        state = States.DownlStandpipeOldRangeAtStartReq;
                                    else
                                        state = States.doneOk;
                                }                                    
                                else
                                    state = States.doneOk;
                            }
                            else
                            {

                                state = States.UplEndLoopCntVerifyReq;
                            }

                        }
                        else
                            SetErrorStat();

                        break;

                    case States.DownlStandpipeOldRangeAtStartReq:


                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Writes opRange back to the range parameter that was set to maxMeasRange
                        // at the start.
                        comm.AddParameter((1), 17, true, IndexBytes("1, 1, 45, 1, 2"));
                        comm.SetData(1, opRange);
                        state = States.DownlStandpipeOldRangeAtStartResp;
                        break;


                    case States.DownlStandpipeOldRangeAtStartResp:
                        if (!comm.PollAsync())
                            return;

                        if ((commStatus = comm.GetCommStatus()) == 0)
                        {
                            progressInfo(1.0);
                            state = States.doneOk;
                        }
                        else
                            SetErrorStat();

                        break;

                    // Final state after a failure. Progress is set to 100 and the job is marked
                    // done and unsuccessful.
                    case States.doneError:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = false;
                        jobDone = true;
                        break;
                    // Final state after success. Progress is set to 100 and the job is marked done
                    // and successful.
                    case States.doneOk:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;
                }
            }

        }


        /// <summary>
        /// Ends the job as failed. Callers have already stored the nonzero commStatus, which
        /// GetSpecificData then reports.
        /// </summary>
        private void SetErrorStat()
        {
            state = States.doneError;
            Success = false;
            jobDone = true;
        }

        /// <summary>
        /// Maps the current state to a progress step and reports how far that step has gone. progr
        /// runs from 0 to 1, and wait states pass the ratio of loops seen to loops needed.
        /// </summary>
        private void progressInfo(double progr)
        {
            // Step index = state value + 12 * loopCnt. For example, UplEndLoopCntResp (19) on the
            // liquids pass (loopCnt 1) reports on step 31, one of the heavy steps defined in
            // notStarted.
            int spStep = ((int)state) + 12 * loopCnt;

            progress = progressData.GetProgressInfo(spStep, progr, jobType);
        }



        /// <summary>
        /// On success, returns an empty string as the job's data. Otherwise returns the last
        /// communication status together with lastError.
        /// </summary>
        public override void GetSpecificData(ref ZALVAREN.EddDtmSuite.Runtime.CommServiceResult res)
        {
            if (commStatus == 0)
            {
                res.SpecificData = "";
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }


        /// <summary>
        /// Frees the packet of the current step, if one was ever created.
        /// </summary>
        public override void Release()
        {
            if (null != comm)
            {
                comm.Release();
            }
        }



    }


   
}
