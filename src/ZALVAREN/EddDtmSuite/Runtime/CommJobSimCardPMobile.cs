/*
 * Runs a SIM card PIN operation against a device as a polled state machine: each doJob call first
 * checks for cancellation, then advances at most one step, so the caller must keep calling doJob
 * until jobDone is set. The constructor unpacks the request into a CsrSimCard. Its mode picks the
 * first packet: an upload that reads the attempts status, or a download that carries the PIN for
 * login or write. A download is followed by repeated result reads under a 20 second deadline. The
 * state, the comm packet and the deadline persist between calls, and GetSpecificData returns the
 * filled CsrSimCard.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System;

namespace ZALVAREN.EddDtmSuite.Runtime
    {
    /// <summary>
    /// Variant with fewer modes and no separate remaining-attempts step: the attempts counter is
    /// read together with the result. It reports the same jobType as the PM2 job.
    /// </summary>
    public class CommJobSimCardPMobile : CommJob
        {
        /// <summary>
        /// waitTry and waitCheckWritePin wait on uploads and waitWritePin on a download.
        /// checkWritePin only builds a fresh result read, and done is terminal and ignored by
        /// doJob.
        /// </summary>
        enum States { notStarted, waitTry,
            waitWritePin, checkWritePin, waitCheckWritePin, 
            done };
        States state;
        /// <summary>
        /// Holds the status of the latest poll only; zero continues the job and any other value
        /// ends it through SetErrorStat.
        /// </summary>
        int commStatus;
        InstanceVariables devData;
        DtmContext context;
        /// <summary>
        /// Serves as both input (Mode, Pin) and output (TryRemaining, SimPinActive, WriteSuccess,
        /// ActionResult), and is the same object handed out by GetSpecificData.
        /// </summary>
        CsrSimCard jobData;
        CommPacket comm;
        /// <summary>
        /// Deadline as an OLE Automation date in days, set once when the PIN download completes;
        /// later result rounds do not reset it, so the 20 s covers all of them together.
        /// </summary>
        double waitTimeOut;

        public CommJobSimCardPMobile(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, DeviceDescription.Parameters parList,
            Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
            {
            jobType = JobTypes.simCard;
            state = States.notStarted;
            this.devData = devData;
            this.context = context;
            jobData = CsrSimCard.DeSerialize(initData.SpecificData);
            }

        protected override void doJob()
            {
            // Cancellation is checked before any state step, so a release request ends the job
            // even while a packet is pending. The packet is released and dropped, so its result is
            // never read.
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
                return;
                }

            switch (state)
                {
                case States.notStarted:
                    // Only three modes are handled here; the PUK-test and ask-PUK modes leave the
                    // job in notStarted forever.
                    if (jobData.Mode == CsrSimCard.Modes.readTryPin)
                        {
                        // Both values travel in one upload: data 1 later becomes TryRemaining and
                        // data 2 holds the flag bits tested in waitTry.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter(1, 137, true, IndexBytes("3, 3"));

                        comm.AddParameter(2, 42, true, IndexBytes("12, 0, 10"));
                        state = States.waitTry;
                        }
                    if (jobData.Mode == CsrSimCard.Modes.loginPin)
                        {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        // Slot 1 carries the PIN as text and slot 2 writes 1 to parameter 137 at
                        // index 3,0, the same index that checkWritePin reads back in loginPin
                        // mode.
                        comm.AddParameter(1, 138, true, IndexBytes("3, 0"));
                        comm.SetData(1, jobData.Pin.ToString());

                        comm.AddParameter(2, 137, true, IndexBytes("3, 0"));
                        comm.SetData(2, "1");
                        state = States.waitWritePin;
                        }
                    if (jobData.Mode == CsrSimCard.Modes.writePin)
                        {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        comm.AddParameter(1, 138, true, IndexBytes("3, 0"));
                        comm.SetData(1, jobData.Pin.ToString());

                        // Differs from loginPin only in index 3,2, which checkWritePin reads back
                        // for writePin mode.
                        comm.AddParameter(2, 137, true, IndexBytes("3, 2"));
                        comm.SetData(2, "1");
                        state = States.waitWritePin;
                        }
                    break;

                case States.waitTry:
                    // PollAsync returns false while the exchange is still pending, so this call
                    // just returns and the same state is re-entered on the next call.
                    if (comm.PollAsync())
                        {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                            {
                            // Example: piu = 0xD0 has 0x10, 0x80 and 0x40 set, so SimPinActive
                            // becomes true; 0x90 gives false; 0x50 on a compatible device lacks
                            // 0x80 and sends the job back to notStarted.
                            int piu = comm.GetDataInt(2);
                            uint bit = 0x10;

                            // The 0x80/0x40 evaluation is applied only when the device passes the
                            // "S" version check; otherwise flag 0x10 alone ends the test and
                            // SimPinActive is left unchanged.
                            if((piu & bit) != 0)
                                {
                                PlicsmobileFunctions pmob = new PlicsmobileFunctions();
                                if (pmob.IsCompatibleVersion("S", devData))
                                    {
                                    bit = 0x80;
                                    if ((piu & bit) != 0)
                                        {
                                        bit = 0x40;
                                        if ((piu & bit) != 0)
                                            jobData.SimPinActive = true;
                                        else
                                            jobData.SimPinActive = false;
                                        jobData.TryRemaining = comm.GetDataInt(1);
                                        Success = true;
                                        jobDone = true;
                                        state = States.done;
                                        }
                                    else
                                        {
                                        // The status is not final yet, so the same read is rebuilt
                                        // and polled again with no time limit.
                                        state = States.notStarted;
                                        }
                                    }
                                else
                                    {
                                    jobData.TryRemaining = comm.GetDataInt(1);
                                    Success = true;
                                    jobDone = true;
                                    state = States.done;
                                    }
                                }
                            else
                                {
                                // With 0x10 clear, neither TryRemaining nor SimPinActive is
                                // written, yet the job still counts as successful.
                                Success = true;
                                jobDone = true;
                                state = States.done;
                                }
                            }
                        else
                            SetErrorStat();
                        }
                    break;

                case States.waitWritePin:
                    if (comm.PollAsync())
                        {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                            {
                            double timeOut = 20.0;
                            // 20 seconds converted into the day units used by OLE Automation
                            // dates, added to now.
                            waitTimeOut = (timeOut / (24 * (double)60 * 60)) + DateTime.Now.ToOADate();
                            // The result read is not built on this call but on the next one, when
                            // checkWritePin runs.
                            state = States.checkWritePin;
                            }
                        else
                            SetErrorStat();
                        }
                    break;

                case States.checkWritePin:
                    // Only loginPin and writePin reach this state, because only those modes set
                    // waitWritePin. Each round reads back the same index that was written for that
                    // mode.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    if (jobData.Mode == CsrSimCard.Modes.loginPin)
                        comm.AddParameter(1, 137, true, IndexBytes("3, 0"));
                    if (jobData.Mode == CsrSimCard.Modes.writePin)
                        comm.AddParameter(1, 137, true, IndexBytes("3, 2"));

                    // Register 3,3 is read along with the result, so a rejection can report
                    // remaining attempts without another round trip.
                    comm.AddParameter(2, 137, true, IndexBytes("3, 3"));
                    // The packet built here is polled starting with the next doJob call.
                    state = States.waitCheckWritePin;
                    break;


                case States.waitCheckWritePin:
                    if (comm.PollAsync())
                        {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                            {
                            // A value of 0 sets WriteSuccess true, 1 repeats the read until the
                            // deadline, and 2 or above sets WriteSuccess false together with the
                            // attempts counter.
                            int resultWook = comm.GetDataInt(1);
                            if (resultWook == 0)
                                {
                                jobData.ActionResult = resultWook;
                                jobData.WriteSuccess = true;
                                Success = true;
                                jobDone = true;
                                state = States.done;
                                }

                            if (resultWook == 1)
                                {
                                // While the result stays busy, rounds repeat until the 20 s
                                // deadline; once it has passed the job fails.
                                if (waitTimeOut <= DateTime.Now.ToOADate())
                                    SetErrorStat();
                                else
                                    state = States.checkWritePin;
                                }
                            
                            if (resultWook >= 2)
                                {
                                // ActionResult keeps the raw code, for example 3, so the caller
                                // can tell rejection codes apart.
                                jobData.ActionResult = resultWook;
                                jobData.WriteSuccess = false;
                                // Data 2 is the attempts counter read in the same packet. The job
                                // is reported as done and successful, and WriteSuccess tells
                                // whether the write was accepted.
                                jobData.TryRemaining = comm.GetDataInt(2);
                                Success = true;
                                jobDone = true;
                                state = States.done;
                                }
                            }
                        else
                            SetErrorStat();
                        }
                    break;

                case States.done:
                    break;

                default:
                    break;
                }
            }

        /// <summary>
        /// Returns the live jobData object, so the caller sees whatever the finished path wrote.
        /// Fields a path skips keep their deserialized values.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
            {
            res.SpecificData = jobData;
            }

        /// <summary>
        /// Ends the job as failed without setting lastError, unlike cancellation, which sets it to
        /// Canceled.
        /// </summary>
        void SetErrorStat()
            {
            state = States.done;
            Success = false;
            jobDone = true;
            }

        /// <summary>
        /// Releases only the packet. state and jobDone are left untouched, so this call does not
        /// end the job by itself.
        /// </summary>
        public override void Release()
            {
            // comm stays set after release, so a later cancel releases it once more.
            if (comm != null)
                {
                comm.Release();
                }
            }
        }
    }
