/*
 * Sets the device clock to the PC clock plus a stored offset and reads the clock back into the
 * instance variables, as a comm job that advances on repeated doJob calls. The constructor
 * deserializes a RealTimeClock from the job's specific data, and that object supplies both the
 * offset and the time format. doJob runs a state machine: it writes date, time and format in one
 * download packet, polls parameter 20 index 14 until it reads 0, and uploads the date and time
 * parts. It then converts them into seconds since 1970 and into the current offset from the PC
 * clock. The write layout depends on whether the device is identified as Met8xx or MET, and a
 * nonzero comm status or a release request ends in doneError.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobSetDeviceTimeP2 : CommJob
    {
        #region Private Classes

        /// <summary>
        /// Each doJob call runs exactly one case; doneOK and doneError only set the result flags
        /// and jobDone.
        /// </summary>
        private enum States
        {
            notStarted,
            initSntpProtocol,
            waitingSntpProtocol,
            initDeviceTime,
            waitingDeviceTime,
            initDeviceTimeAction,
            waitingDeviceTimeAction,
            initUploadDeviceTime,
            waitingUploadDeviceTime,
            initDaylightSaving,
            waitingDaylightSaving,
            doneOK,
            doneError
        }

        #endregion

        #region Private member

        private States state = States.notStarted;
        /// <summary>
        /// Status of the last finished packet; 0 means success, and GetSpecificData reports any
        /// other value as the error code.
        /// </summary>
        private int commStatus;

        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;
        
        private CommPacket comm;

        /// <summary>
        /// Read-back time as whole seconds since 1970-01-01, written into both the date variable
        /// and the time variable.
        /// </summary>
        private long totalSeconds;


        private DtmMethodArgument arg;
        private DtmMethodsBase func;

        /// <summary>
        /// Supplies the offset added to the PC clock and the time format that is written to the
        /// device.
        /// </summary>
        private RealTimeClock rt;    

        #endregion

        #region Constructor

        public CommJobSetDeviceTimeP2(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.setDeviceTimeP2;

            state = States.notStarted;

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            arg = new DtmMethodArgument(devData, context, dictionary, 0, parList);
            func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            rt = RealTimeClock.DeSerialize(initData.SpecificData);
        }

        #endregion

        #region Public Methods

        protected override void doJob()
        {
            // A release request ends the job at once, without waiting for an outstanding packet.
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
                #region Initialize comm job

                case States.notStarted:
                    this.Success = true;

                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;
                    // Three progress steps are registered, all with the same text.
                    progressData.AddStep(2, 10, dictionary.Text("DammR_sId_200416_065013"));
                    progressData.AddStep(4, 40, dictionary.Text("DammR_sId_200416_065013"));
                    progressData.AddStep(10,70, dictionary.Text("DammR_sId_200416_065013"));

                    state = States.initDeviceTime;
                    break;

                #endregion

                #region Set time

                case States.initDeviceTime:

                    // The target time is the PC clock shifted by the stored offset, and the int
                    // cast drops any fractional seconds; e.g. an offset of 3600 writes a time one
                    // hour ahead of now.
                    DateTime dt = DateTime.Now.AddSeconds((int)rt.ActualTimeDifference);
                    
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    DtmMethodsBase f = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The device family decides the layout: Met8xx and MET devices get four-part
                    // indexes and the format only if a TimeFormat variable exists, while other
                    // devices get two-part indexes, always the format, and a 1 on parameter 20
                    // index 14.
                    if (f.IsMet8xx(arg) || f.IsMET(arg))
                    {
                        // Each date or time part is sent as its decimal string, one packet entry
                        // per part, with keys 1 to 6 running from year to seconds.
                        comm.AddParameter(1, 68, true, IndexBytes("0,0,1,0"));
                        comm.SetData(1, dt.Year.ToString());

                        comm.AddParameter(2, 68, true, IndexBytes("0,1,1,0"));
                        comm.SetData(2, dt.Month.ToString());

                        comm.AddParameter(3, 68, true, IndexBytes("0,2,1,0"));
                        comm.SetData(3, dt.Day.ToString());

                        comm.AddParameter(4, 68, true, IndexBytes("0,3,1,0"));
                        comm.SetData(4, dt.Hour.ToString());

                        comm.AddParameter(5, 68, true, IndexBytes("0,4,1,0"));
                        comm.SetData(5, dt.Minute.ToString());

                        comm.AddParameter(6, 68, true, IndexBytes("0,5,1,0"));
                        comm.SetData(6, dt.Second.ToString());

                        if (arg.Variables.GetVariable("TimeFormat") != null)
                        {
                            // The format is sent only when the variables contain TimeFormat, and
                            // the same check guards storing and reading it back.
                            comm.AddParameter(7, CommPacket.vvo.SystemTimeFormat, true, IndexBytes("3"));
                            comm.SetData(7, rt.TimeFormat);
                        }
                    }
                    else
                    {
                        comm.AddParameter(1, 68, true, IndexBytes("4,0"));
                        comm.SetData(1, dt.Year.ToString());

                        comm.AddParameter(2, 68, true, IndexBytes("4,1"));
                        comm.SetData(2, dt.Month.ToString());

                        comm.AddParameter(3, 68, true, IndexBytes("4,2"));
                        comm.SetData(3, dt.Day.ToString());

                        comm.AddParameter(4, 68, true, IndexBytes("4,3"));
                        comm.SetData(4, dt.Hour.ToString());

                        comm.AddParameter(5, 68, true, IndexBytes("4,4"));
                        comm.SetData(5, dt.Minute.ToString());

                        comm.AddParameter(6, 68, true, IndexBytes("4,5"));
                        comm.SetData(6, dt.Second.ToString());

                        comm.AddParameter(7, CommPacket.vvo.SystemTimeFormat, true, IndexBytes("3"));
                        comm.SetData(7, rt.TimeFormat);

                        // This branch also writes 1 to parameter 20 index 14, the entry that
                        // waitingDeviceTimeAction later reads until it returns 0.
                        comm.AddParameter(8, 20, true, IndexBytes("14"));
                        comm.SetData(8, 1);
                    }

                    state = States.waitingDeviceTime;
                    break;

                case States.waitingDeviceTime:

                    // Progress is reported with a fixed packet progress of 1 while waiting.
                    progress = progressData.GetProgressInfo((int)state, 1, jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {       
                            // The written date and time count as read from the device (allDataLoaded)
                            // until the read-back sets their values.
                            arg.Variables.GetVariable("RealTimeClockDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            arg.Variables.GetVariable("RealTimeClockTime").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                     
                            // The format that was sent is stored at once, and the upload later
                            // overwrites it with the value the device returns.
                            if (arg.Variables.GetVariable("TimeFormat") != null)
                                arg.Variables.GetVariable("TimeFormat").SetOnlineValue(rt.TimeFormat); 

                            state = States.initDeviceTimeAction;
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }
                    break;

                #endregion

                #region Execute action

                // A new upload packet reads parameter 20 index 14. This state is entered again
                // after every nonzero read, so one read goes out per two doJob calls until the
                // device reports 0.
                case States.initDeviceTimeAction:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameter(1, 20, true, IndexBytes("14"));

                    state = States.waitingDeviceTimeAction;
                    break;

                case States.waitingDeviceTimeAction:

                    progress = progressData.GetProgressInfo((int)state, 1, jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // A value of 0 moves on to the read-back; any other value, e.g. a 1
                            // still present from the write, starts another read.
                            if (comm.GetDataInt(1) == 0)
                            {
                                state = States.initUploadDeviceTime;
                            }
                            else
                            {
                                state = States.initDeviceTimeAction;
                            }                            
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }
                    break;

                #endregion

                #region Initialize upload of device time

                case States.initUploadDeviceTime:

                    progress = progressData.GetProgressInfo((int)state, 1, jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            if (comm.GetDataInt(1) == 0)
                            {                                
                                // The read-back requests the six date and time parts under keys
                                // 101 to 106, and the format under 107 if TimeFormat exists.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                                comm.AddParameter(101, 68, true, IndexBytes("0,0"));
                                comm.AddParameter(102, 68, true, IndexBytes("0,1"));
                                comm.AddParameter(103, 68, true, IndexBytes("0,2"));
                                comm.AddParameter(104, 68, true, IndexBytes("0,3"));
                                comm.AddParameter(105, 68, true, IndexBytes("0,4"));
                                comm.AddParameter(106, 68, true, IndexBytes("0,5"));
                                if (arg.Variables.GetVariable("TimeFormat") != null)
                                    comm.AddParameter(107, CommPacket.vvo.SystemTimeFormat, true, IndexBytes("3"));

                                state = States.waitingUploadDeviceTime;
                            }
                            else
                            {
                                state = States.waitingUploadDeviceTime;
                            }
                            
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }

                    break;

                #endregion
                
                #region Wait for device time to read in

                case States.waitingUploadDeviceTime:

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            DateTime result;
                            // Values that the DateTime constructor rejects, such as month 0 or
                            // hour 24, fall back to 2000-01-01 00:00:00 instead of failing the
                            // job.
                            try
                            {                                
                               result = new DateTime(comm.GetDataInt(101), comm.GetDataInt(102), comm.GetDataInt(103), comm.GetDataInt(104), comm.GetDataInt(105), comm.GetDataInt(106));
                            }
                            catch (Exception)
                            {
                                result = new DateTime(2000, 1, 1, 0, 0, 0);
                            }

                            // Seconds since 1970-01-01 with no time zone adjustment, truncated by
                            // the long cast; e.g. 2000-01-01 00:00:00 gives 10957 days × 86400 =
                            // 946684800.
                            totalSeconds = (long)result.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

                            // The date variable and the time variable both receive the same full
                            // seconds count.
                            arg.Variables.GetVariable("RealTimeClockDate").SetOnlineValue(totalSeconds);
                            arg.Variables.GetVariable("RealTimeClockTime").SetOnlineValue(totalSeconds);
                            if (arg.Variables.GetVariable("TimeFormat") != null)
                                arg.Variables.GetVariable("TimeFormat").SetOnlineValue(comm.GetDataInt(107));

                            // OLE Automation dates count in days, so the difference times 86400
                            // gives how many seconds the device is ahead of the PC: a device 90
                            // seconds ahead yields (90/86400) × 86400 = 90, and a device that is
                            // behind gives a negative value.
                            double totalSecondsOffs = (result.ToOADate() - DateTime.Now.ToOADate()) * 24 * 3600;
                            arg.Variables.GetVariable("ActualTimeDifference").SetOnlineValue(totalSecondsOffs);
                            
                            state = States.doneOK;
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }

                    break;

                #endregion

                #region Job done OK

                case States.doneOK:
                    
                    // Both terminal states report 100 percent and set jobDone; they differ only in
                    // Success.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = true;
                    jobDone = true;
                    break;

                #endregion

                #region Job done with error

                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = false;
                    jobDone = true;
                    break;

                #endregion

                default:
                    break;
            }
        }

        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }            
        }

        /// <summary>
        /// On success SpecificData is left empty; otherwise the numeric comm status and lastError
        /// go into ErrInfo.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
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
        /// Reported as changed after every run, whether it failed or not.
        /// </summary>
        public override bool VariablesChanged
        {
            get { return true; }
        }

        public override InstanceVariables GetVariables()
        {
            return devData;
        }

        #endregion
    } 
}
