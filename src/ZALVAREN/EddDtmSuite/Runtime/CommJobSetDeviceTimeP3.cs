/*
 * Sets a device's real-time clock and then reads it back to work out how far the device clock is
 * from the PC clock. The constructor takes the clock settings from the job's specific data, and
 * doJob runs a state machine that moves at most one state per call. First a download packet writes
 * the date, time, time format and a set flag. Then an upload packet reads the time format and the
 * time. The job is finished only when doJob reaches doneOK or doneError, where jobDone is set.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    using NetCommStatus = NetCommWrapper.CommSrvReturnVal;

    public class CommJobSetDeviceTimeP3 : CommJob
    {
        /// <summary>
        /// The integer values of these states also serve as the keys of the progress steps
        /// registered in the notStarted case.
        /// </summary>
        private enum States
        {
            notStarted,
            initSntpProtocol,
            waitingSntpProtocol,
            initDeviceTime,
            waitingDeviceTime,
            initUploadDeviceTime,
            waitingUploadDeviceTime,
            initDaylightSaving,
            waitingDaylightSaving,
            doneOK,
            doneError
        };

        private States state;
        /// <summary>
        /// Status of the last polled packet; GetSpecificData uses it to decide between an empty
        /// result and error info.
        /// </summary>
        private int commStatus;

        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;

        private CommPacket comm;
        private DtmMethodArgument arg;
        private P3Functions funcP3;
        /// <summary>
        /// Holds the requested settings: the offset in seconds from the PC clock, the time format,
        /// and the weekday.
        /// </summary>
        private RealTimeClock rt;

        public CommJobSetDeviceTimeP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.jobType = JobTypes.setDeviceTime;
            this.state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            // The arguments object gives access to the instance variables and device context,
            // which later steps use to pick the device family and store results.
            arg = new DtmMethodArgument(devData, context, dictionary, 0, this.parList);
            funcP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // The job's specific data must deserialize into a clock description, because every
            // later step reads rt.
            rt = RealTimeClock.DeSerialize(initData.SpecificData);
        }

        protected override void doJob()
        {
            // A release request ends the job at whatever state it is in, with failure and
            // "Canceled" as the error text.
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
                    // Success starts out true. It is decided finally only in the doneOK and
                    // doneError cases.
                    Success = true;

                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;

                    // The three steps map states to start percentages of 10, 40 and 70 within the
                    // 0–100 range, all with the same text.
                    progressData.AddStep((int)States.waitingSntpProtocol, 10, dictionary.Text("DevA_sId_200416_065013"));
                    progressData.AddStep((int)States.waitingDeviceTime, 40, dictionary.Text("DevA_sId_200416_065013"));
                    progressData.AddStep((int)States.waitingDaylightSaving, 70, dictionary.Text("DevA_sId_200416_065013"));

                    // The job goes directly to writing the device time.
                    state = States.initDeviceTime;
                    break;

                case States.initDeviceTime:
                    // The target time is local PC time shifted by the requested offset, truncated
                    // to whole seconds. For example, an offset of -3600.7 sets the clock 3600
                    // seconds behind the PC.
                    DateTime currTime = DateTime.Now.AddSeconds(((int)rt.ActualTimeDifference));
                    // The meridiem flag always comes from the 24-hour value: 0 before noon, 1 from
                    // noon on.
                    int ampm = currTime.Hour < 12 ? 0 : 1;
                    int hour = currTime.Hour;
                    // In 12-hour format only hours above 12 are reduced. For example, 15:30 is
                    // sent as hour 3 with meridiem 1, while hours 0 and 12 are sent unchanged.
                    if (rt.TimeFormat == 1) { if (hour > 12) hour -= 12; }

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // These two device families take a Time structure with a trailing weekday; the
                    // others take the structure without it.
                    if (P3Functions.IsAura(arg.Context.DeviceTypeId) || P3Functions.IsAirG2(arg.Context.DeviceTypeId))
                        comm.AddParameterG3(1, "Time", transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion, currTime.Year, currTime.Month, currTime.Day, hour, currTime.Minute, currTime.Second, ampm, rt.WeekDay);
                    else
                        comm.AddParameterG3(1, "Time", transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion, currTime.Year, currTime.Month, currTime.Day, hour, currTime.Minute, currTime.Second, ampm);
                    comm.AddParameterG3(2, "TimeFormat", transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion, rt.TimeFormat);
                    // Time, format and the set flag of 1 go in one download packet, under indices
                    // 1, 2 and 3.
                    comm.AddParameterG3(3, "TimeSet", transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion, 1);

                    state = States.waitingDeviceTime;
                    break;

                case States.waitingDeviceTime:
                    // Progress is reported on every poll while the download is pending.
                    progress = progressData.GetProgressInfo((int)state, 1, jobType);

                    // PollAsync returning false means the packet is still pending, so the state
                    // stays the same and the next doJob call polls again.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Any status other than OK sends the job to doneError and skips the
                        // read-back.
                        if (commStatus == (int)NetCommStatus.OK)
                        {
                            // Date and time are marked allDataLoaded without a value. The actual clock
                            // value is read in the following upload step.
                            arg.Variables.GetVariable("RealTimeClockDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            arg.Variables.GetVariable("RealTimeClockTime").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            // The time format variable takes the value that was just written, not
                            // one read from the device.
                            arg.Variables.GetVariable("TimeFormat").SetOnlineValue(rt.TimeFormat);

                            state = States.initUploadDeviceTime;
                        }
                        else state = States.doneError;
                    }
                    break;

                case States.initUploadDeviceTime:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // The upload asks for Time under index 1 and the system time format parameter
                    // under index 0x66. The reply is later read back under those same indices.
                    comm.AddParameterG3(1, "Time", transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion);
                    P3Functions funcP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The parameter number of the system time format comes from the functions
                    // object for the context's namespace.
                    comm.AddParameterG3(0x66, funcP3.GetParNoSystemTimeFormat(arg));
                    state = States.waitingUploadDeviceTime;
                    break;

                case States.waitingUploadDeviceTime:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommStatus.OK)
                        {
                            CommPacket.VvoStructElement[] outData = new CommPacket.VvoStructElement[] { new CommPacket.VvoStructElement("mo", "UBYTE")};
                            // The time format parameter is read first, because it decides how the
                            // hour in the Time structure is understood.
                            comm.GetDataStructG3(0x66, ref outData);

                            // A value of 1 is treated as 12-hour format in the hour conversion
                            // below.
                            int timeFormat = outData[0].GetDataByte;

                            // The structure layout must match the device family, so the read-back
                            // uses the same family check as the write.
                            if (P3Functions.IsAura(arg.Context.DeviceTypeId) || P3Functions.IsAirG2(arg.Context.DeviceTypeId))
                                outData = new CommPacket.VvoStructElement[]
                                {
                                    new CommPacket.VvoStructElement("Year", "UWORD"),
                                    new CommPacket.VvoStructElement("Month", "UBYTE"),
                                    new CommPacket.VvoStructElement("Day", "UBYTE"),
                                    new CommPacket.VvoStructElement("Hour", "UBYTE"),
                                    new CommPacket.VvoStructElement("Minute", "UBYTE"),
                                    new CommPacket.VvoStructElement("Second", "UBYTE"),
                                    new CommPacket.VvoStructElement("Meridiem", "UBYTE"),
                                    new CommPacket.VvoStructElement("WeekDay", "UBYTE")
                                };
                            else
                                outData = new CommPacket.VvoStructElement[]
                                {
                                    new CommPacket.VvoStructElement("Year", "UWORD"),
                                    new CommPacket.VvoStructElement("Month", "UBYTE"),
                                    new CommPacket.VvoStructElement("Day", "UBYTE"),
                                    new CommPacket.VvoStructElement("Hour", "UBYTE"),
                                    new CommPacket.VvoStructElement("Minute", "UBYTE"),
                                    new CommPacket.VvoStructElement("Second", "UBYTE"),
                                    new CommPacket.VvoStructElement("Meridiem", "UBYTE")
                                };

                            comm.GetDataStructG3(1, ref outData);

                            // Hour and meridiem sit at positions 3 and 6 in both layouts.
                            hour = outData[3].GetDataByte;
                            ampm = outData[6].GetDataByte;
                            // Converts a 12-hour reading back to 24 hours, e.g. hour 3 with
                            // meridiem 1 gives 15. An hour of 12 with meridiem 0 gives 0.
                            if (timeFormat == 1 && hour < 12)
                            {
                                if (ampm == 1)
                                    hour += 12;
                            }
                            else if (timeFormat == 1 && hour == 12 && ampm != 1)
                                hour = 0;
                            // If the fields do not form a valid date, the current PC time is used
                            // instead. The time difference then comes out near zero.
                            DateTime dt ;
                            try
                            {
                                dt = new DateTime(outData[0].GetDataUInt16, outData[1].GetDataByte, outData[2].GetDataByte, hour, outData[4].GetDataByte, outData[5].GetDataByte);
                            }
                            catch
                            {
                                dt = DateTime.Now;
                            }

                            // The OLE Automation date difference is in days, so multiplying by
                            // 86400 gives seconds. For example, a device 30 seconds ahead gives
                            // about +30, and a device behind gives a negative value.
                            double ActualTimeDifference = (dt.ToOADate() - DateTime.Now.ToOADate()) * 24 * 3600;
                            arg.Variables.GetVariable("ActualTimeDifference").SetOnlineValue(ActualTimeDifference);

                            // The weekday sits at position 7, which exists only in the longer
                            // layout used for these device families.
                            if (P3Functions.IsAura(arg.Context.DeviceTypeId) || P3Functions.IsAirG2(arg.Context.DeviceTypeId))
                                arg.Variables.GetVariable("Time_WeekDay").SetOnlineValue(outData[7].GetDataByte);

                            state = States.doneOK;
                        }
                        else state = States.doneError;
                    }
                    break;

                case States.doneOK:
                    // Both final states report 100 percent. They differ only in Success.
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

        /// <summary>
        /// The packet that is current at release time is released, whichever step created it.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// With an OK status the result carries empty specific data. Otherwise it carries the
        /// status code as text together with lastError.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == (int)NetCommStatus.OK)
            {
                res.SpecificData = "";
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Always reports changes, since a completed job updates several instance variables.
        /// </summary>
        public override bool VariablesChanged
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the same instance variables object that the constructor received.
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            return devData;
        }
    }
}
