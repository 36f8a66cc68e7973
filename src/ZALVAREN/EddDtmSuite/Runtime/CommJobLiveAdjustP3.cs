/*
 * Runs a live sensor adjustment for the minimum or maximum point as a state machine, one step for
 * each doJob call. The first step downloads an Action byte of 1 to the chosen start-adjust
 * parameter. The job then uploads that parameter again and again until its Action byte reads 0.
 * Finally it uploads the sensor adjust info and keeps the resulting physical minimum and maximum.
 * GetSpecificData reports the mode and both values once the job has finished.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobLiveAdjustP3 : CommJob
    {
        /// <summary>
        /// Listed in the order the job normally runs: start the adjust, poll until the Action byte
        /// clears, reload the adjusted limits, then finish.
        /// </summary>
        enum States
        {
            initAdjust,
            waitingAdjust,
            initAdjustActionState,
            waitingAdjustActionState,
            reloadAdjust,
            waitingReloadAdjust,
            done,
            doneError
        }

        /// <summary>
        /// Taken from the request's SpecificData; only the exact text "Min" selects the minimum
        /// parameter, and any other value, including empty, selects the maximum one.
        /// </summary>
        private string jobMode = "";

        private States state;

        private CommPacket comm;

        /// <summary>
        /// Status of the last finished transfer; GetSpecificData treats 0 as success and otherwise
        /// passes it on as the error code.
        /// </summary>
        private int commStatus;

        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;

        /// <summary>
        /// Set only in waitingReloadAdjust, so they stay 0 unless the final reload succeeds.
        /// </summary>
        private double physValueMin;
        private double physValueMax;

        public CommJobLiveAdjustP3(JobRequestData initData, NetCommWrapper commServer,
                                DtmContext context,
                                InstanceVariables devData, Parameters parList, Transactions transactionsList,
                                TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.liveAdjustP3;
            state = States.initAdjust;
            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;

            jobMode = initData.SpecificData;
        }

        protected override void doJob()
        {
            // A cancel request ends the job on this call whatever the state, with Success false,
            // and any open packet is left for Release.
            if (releaseRequest)
            {				//job must be released
                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            {
                switch (state)
                {
                    case States.initAdjust:
                        {
                            // A download packet writes to the device; the upload packets in later
                            // states read the same or other parameters back.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            if (jobMode == "Min")
                            {
                                comm.AddParameterG3(1, 0x109);      //Coll 1: 265 = 0x109 = Start Adjust Min
                            }
                            else
                            {
                                comm.AddParameterG3(1, 0x10A);      //Coll 1: 266 = 0x10A = Start Adjust Max
                            }

                            // One UBYTE member named Action with value 1, written as parameter 1's
                            // struct to trigger the adjustment.
                            CommPacket.VvoStructElement[] ve = new CommPacket.VvoStructElement[1]
                            {
                                new CommPacket.VvoStructElement("Action", "UBYTE", 1)
                            };
                            comm.SetDataStructG3(1, ref ve);

                            state = States.waitingAdjust;
                            break;
                        }
                    case States.waitingAdjust:	//wait until data is transferred
                        {
                            // PollAsync returns false while the transfer is pending; the state is
                            // left unchanged, so the next doJob call polls again.
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                if (commStatus == 0)
                                {
                                    state = States.initAdjustActionState;
                                }
                                else
                                {
                                    lastError = dictionary.Text("104");
                                    state = States.doneError;
                                }
                            }
                            break;
                        }
                    case States.initAdjustActionState:
                        {
                            // The finished packet is released before a new one replaces it, and
                            // this is repeated on every pass through the polling loop.
                            comm.Release();
                            // Reads back the same start-adjust parameter the job wrote, so the
                            // device can report through the Action byte when it has finished.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            if (jobMode == "Min")
                            {
                                comm.AddParameterG3(1, 0x109);      //Coll 1: 265 = 0x109 = Start Adjust Min
                            }
                            else
                            {
                                comm.AddParameterG3(1, 0x10A);      //Coll 1: 266 = 0x10A = Start Adjust Max
                            }

                            state = States.waitingAdjustActionState;
                            break;
                        }

                    case States.waitingAdjustActionState:
                        {
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                if (commStatus == 0)
                                {
                                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[1]
                                    {
                                        new CommPacket.VvoStructElement("Action", "UBYTE")
                                    };
                                    comm.GetDataStructG3(1, ref data, false);
                                    // A nonzero Action byte means the adjustment is still running,
                                    // so the job returns to initAdjustActionState and uploads
                                    // again; this loop has no limit of its own.
                                    if (data[0].GetDataByte == 0)
                                    {
                                        state = States.reloadAdjust;
                                    }
                                    else
                                    {
                                        state = States.initAdjustActionState;
                                    }
                                }
                                else
                                {
                                    lastError = dictionary.Text("104");
                                    state = States.doneError;
                                }
                            }
                            break;
                        }
                    case States.reloadAdjust:
                        {
                            comm.Release();
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            // Only the response to this upload feeds the final result.
                            comm.AddParameterG3(1, 0x104);      //Coll 1: 260 = 0x104 = InfoAdjustSensor

                            state = States.waitingReloadAdjust;

                            break;
                        }
                    case States.waitingReloadAdjust:
                        {
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                if (commStatus == 0)
                                {
                                    // The elements must follow the device struct's field order;
                                    // all five are read but only the first two are kept.
                                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[5]
                                    {
                                        new CommPacket.VvoStructElement("MinPhysicalValue", "FLOAT"),
                                        new CommPacket.VvoStructElement("MaxPhysicalValue", "FLOAT"),
                                        new CommPacket.VvoStructElement("MinPercentValue", "FLOAT"),
                                        new CommPacket.VvoStructElement("MaxPercentValue", "FLOAT"),
                                        new CommPacket.VvoStructElement("Offset", "FLOAT")
                                    };
                                    comm.GetDataStructG3(1, ref data, false);

                                    physValueMin = data[0].GetDataFloat;
                                    physValueMax = data[1].GetDataFloat;

                                    state = States.done;
                                }
                                else
                                {
                                    lastError = dictionary.Text("104");
                                    state = States.doneError;
                                }
                            }
                            break;
                        }

                    // Both end states only publish 100 percent progress and set the flags;
                    // lastError is already set by the step that failed.
                    case States.doneError:
                        {
                            progress = new ProgressInfo(jobType, "", 100, false);
                            Success = false;
                            jobDone = true;
                            break;
                        }
                    case States.done:
                        {
                            progress = new ProgressInfo(jobType, "", 100, false);
                            Success = true;
                            jobDone = true;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Releases only the packet now held, because every state change released the one before
        /// it.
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
            //jobMode;physMinValue;physMaxValue
            if ((commStatus == 0) && Success)
            {
                // For example, mode "Max" with limits 0 and 10.5 gives "Max;0;10.5";
                // double.ToString uses the current culture, so the decimal separator can differ.
                res.SpecificData = jobMode + ";" + physValueMin.ToString() + ";" + physValueMax.ToString();
                res.Success = 1;
            }
            else
            {
                // A cancel before any failed transfer leaves commStatus at 0, so the error carries
                // code "0" and the text "Canceled".
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        public override InstanceVariables GetSynchronizeData()
        {
            return synchronizeData;
        }
    }
}
