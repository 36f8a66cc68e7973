/*
 * Carries out one SIM card operation on a device as a polled state machine, where each doJob call
 * either builds a request packet or polls the pending one. The read modes upload a retry counter
 * and then finish. The login and write modes download the code values and a value of 1, then keep
 * uploading a result value until it reports success or failure, or a 20-second deadline passes.
 * After a failure, the job uploads the count of remaining tries. Results are written into the
 * deserialized request object, which GetSpecificData hands back.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
    {
    public class CommJobSimCardPM2 : CommJob
        {
        /// <summary>
        /// Read modes go notStarted, then waitTryPin or waitTryPuk, then done; login and write
        /// modes go notStarted, waitWritePin, checkWritePin, waitCheckWritePin (looping back to
        /// checkWritePin), and either done or waitRemaining then done.
        /// </summary>
        enum States { notStarted, waitTryPin, waitTryPuk,
            waitWritePin, checkWritePin, waitCheckWritePin, waitRemaining,
            done };
        States state;
        int commStatus;
        InstanceVariables devData;
        DtmContext context;
        CsrSimCard jobData;
        /// <summary>
        /// The packet currently being sent or polled; each new request replaces it.
        /// </summary>
        CommPacket comm;
        /// <summary>
        /// Deadline as an OLE Automation date, measured in days, so it compares directly with
        /// DateTime.Now.ToOADate().
        /// </summary>
        double waitTimeOut;

        public CommJobSimCardPM2(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, DeviceDescription.Parameters parList,
            Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
            {
            jobType = JobTypes.simCard;
            state = States.notStarted;
            this.devData = devData;
            this.context = context;
            // The same object receives the results and is returned by GetSpecificData.
            jobData = CsrSimCard.DeSerialize(initData.SpecificData);
            }

        protected override void doJob()
            {
            // Cancellation is checked before any state step, so a packet still in flight is
            // released even in the middle of a poll.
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
                // If Mode matches none of the five branches, state stays notStarted and every
                // later call repeats these checks.
                case States.notStarted:
                    if (jobData.Mode == CsrSimCard.Modes.readTryPin)
                        {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The first argument is the slot number that GetDataInt reads later: slot
                        // 1 holds the retry count and slot 2 holds the status bits.
                        comm.AddParameter(1, 137, true, IndexBytes("3, 3"));

                        comm.AddParameter(2, 42, true, IndexBytes("12, 0, 10"));
                        state = States.waitTryPin;
                        }
                    if (jobData.Mode == CsrSimCard.Modes.readTryPuk)
                        {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter(1, 137, true, IndexBytes("3, 5"));

                        comm.AddParameter(2, 42, true, IndexBytes("12, 0, 10"));
                        state = States.waitTryPuk;
                        }

                    if (jobData.Mode == CsrSimCard.Modes.loginPin)
                        {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        comm.AddParameter(1, 138, true, IndexBytes("3, 0"));
                        // The code value goes in slot 1. The 1 written to parameter 137 uses a
                        // sub-index that checkWritePin later reads back for this mode.
                        comm.SetData(1, jobData.Pin.ToString());

                        comm.AddParameter(2, 137, true, IndexBytes("3, 0"));
                        comm.SetData(2, "1");
                        state = States.waitWritePin;
                        }
                    if (jobData.Mode == CsrSimCard.Modes.loginPuk)
                        {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        // For loginPuk, the PUK is written first, then the new PIN, then the value
                        // 1, in that slot order.
                        comm.AddParameter(1, 138, true, IndexBytes("3, 2"));
                        comm.SetData(1, jobData.Puk.ToString());

                        comm.AddParameter(2, 138, true, IndexBytes("3, 0"));
                        comm.SetData(2, jobData.Pin.ToString());

                        comm.AddParameter(3, 137, true, IndexBytes("3, 4"));
                        comm.SetData(3, "1");
                        state = States.waitWritePin;
                        }
                    if (jobData.Mode == CsrSimCard.Modes.writePin)
                        {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        comm.AddParameter(1, 138, true, IndexBytes("3, 0"));
                        comm.SetData(1, jobData.Pin.ToString());

                        comm.AddParameter(2, 137, true, IndexBytes("3, 2"));
                        comm.SetData(2, "1");
                        state = States.waitWritePin;
                        }
                    break;

                case States.waitTryPin:
                    // PollAsync returns false while the packet is pending; the state is kept, so
                    // the next doJob call polls again.
                    if (comm.PollAsync())
                        {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                            {
                            // Only the 0x10, 0x80 and 0x40 bits of slot 2 are tested. For example,
                            // 0xD0 sets SimPinActive true, 0x90 sets it false, 0x50 resends the
                            // query, and 0x00 finishes without touching SimPinActive or
                            // TryRemaining.
                            int piu = comm.GetDataInt(2);
                            uint bit = 0x10;

                            if((piu & bit) != 0)
                                {
                                bit = 0x80;
                                if((piu & bit) != 0)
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
                                    // Returning to notStarted rebuilds and resends the same upload
                                    // on the next call, with no limit on how often this happens.
                                    state = States.notStarted;
                                    }
                                }
                            else
                                {
                                Success = true;
                                jobDone = true;
                                state = States.done;
                                }
                            }
                        else
                            SetErrorStat();
                        }
                    break;

                case States.waitTryPuk:
                    if (comm.PollAsync())
                        {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                            {
                            // Only the retry counter is read here; SimPinActive is left as it was.
                            jobData.TryRemaining = comm.GetDataInt(1);
                            Success = true;
                            jobDone = true;
                            state = States.done;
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
                            // A day has 24*60*60 = 86400 seconds, so 20/86400 days added to now
                            // gives a deadline 20 seconds later.
                            waitTimeOut = (timeOut / (24 * (double)60 * 60)) + DateTime.Now.ToOADate();
                            state = States.checkWritePin;
                            }
                        else
                            SetErrorStat();
                        }
                    break;

                case States.checkWritePin:
                    // A fresh upload packet is built on every pass, so each loop from
                    // waitCheckWritePin issues a new read of the same parameter that was written
                    // with 1.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    if (jobData.Mode == CsrSimCard.Modes.loginPin)
                        {
                        comm.AddParameter(1, 137, true, IndexBytes("3, 0"));
                        }
                    if (jobData.Mode == CsrSimCard.Modes.loginPuk)
                        {
                        comm.AddParameter(1, 137, true, IndexBytes("3, 4"));
                        }
                    if (jobData.Mode == CsrSimCard.Modes.writePin)
                        {
                        comm.AddParameter(1, 137, true, IndexBytes("3, 2"));
                        }
                    state = States.waitCheckWritePin;
                    break;


                case States.waitCheckWritePin:
                    if (comm.PollAsync())
                        {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                            {
                            // A value of 0 means success, 1 means keep polling until the deadline,
                            // and 2 or more means failure. A negative value matches no branch and
                            // leaves the state unchanged.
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
                                // The deadline is checked only when a reply of 1 arrives. On
                                // timeout, the job fails with ActionResult left unset.
                                if (waitTimeOut <= DateTime.Now.ToOADate())
                                    SetErrorStat();
                                else
                                    state = States.checkWritePin;
                                }
                            
                            if (resultWook >= 2)
                                {
                                jobData.ActionResult = resultWook;
                                jobData.WriteSuccess = false;

                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                                // loginPin and writePin read the same retry counter as readTryPin
                                // (3, 3), while loginPuk reads the one used by readTryPuk (3, 5).
                                if (jobData.Mode == CsrSimCard.Modes.loginPin ||
                                    jobData.Mode == CsrSimCard.Modes.writePin)
                                    {
                                    comm.AddParameter(1, 137, true, IndexBytes("3, 3"));
                                    }
                                else if (jobData.Mode == CsrSimCard.Modes.loginPuk)
                                    {
                                    comm.AddParameter(1, 137, true, IndexBytes("3, 5"));
                                    }

                                state = States.waitRemaining;
                                }
                            }
                        else
                            SetErrorStat();
                        }
                    break;

                case States.waitRemaining:
                    if (comm.PollAsync())
                        {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                            {
                            // Success is true here even though WriteSuccess is false, because
                            // communication worked; callers must check WriteSuccess and
                            // ActionResult to learn whether the code was accepted.
                            jobData.TryRemaining = comm.GetDataInt(1);
                            Success = true;
                            jobDone = true;
                            state = States.done;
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
        /// The results are valid only after jobDone; before that, fields such as TryRemaining hold
        /// whatever was deserialized.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
            {
            res.SpecificData = jobData;
            }

        /// <summary>
        /// Ends the job as failed after a communication error, a timeout or a non-zero comm status;
        /// unlike cancellation, it sets no lastError text.
        /// </summary>
        void SetErrorStat()
            {
            state = States.done;
            Success = false;
            jobDone = true;
            }

        /// <summary>
        /// Frees the current packet if there is one; packets that were already replaced are not
        /// touched here.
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
