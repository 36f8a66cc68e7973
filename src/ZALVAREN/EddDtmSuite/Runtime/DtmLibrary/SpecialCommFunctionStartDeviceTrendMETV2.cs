/*
 * Restarts the device's trend curves by writing 0 and then 1 to parameter 0x0087 at each curve
 * index, one per curve up to the MaxTbCount read at construction. When DataLoggerActivate is 1,
 * each curve's current value is read first, and the stop and start writes follow only if some
 * curve read back 0; otherwise the job ends there. Any other DataLoggerActivate value goes
 * straight to the stop write, and a value of 3 ends after the stop without restarting. Each DoJob
 * call performs one step, and the status of the last packet decides success.
 */
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionStartDeviceTrendMETV2 : SpecialCommFunctions
    {

        private InstanceVariables devData;

        private enum States
        {
            checkCurveState,
            checkCurveStateWait,
            stopCurves,
            stopCurvesWait,
            startCurves,
            startCurvesWait,
            done
        }
        private States state;

        private ZalvarenSubDeviceId id;
        
        /// <summary>
        /// Read once in the constructor, and every packet built here gets this many parameters.
        /// </summary>
        private int maxCurves;
        /// <summary>
        /// Next parameter id for the stop and start writes. It starts at 1, so each id is one above
        /// its curve index.
        /// </summary>
        private int idx;

    
        public SpecialCommFunctionStartDeviceTrendMETV2(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, InstanceVariables devData)
            : base(commServer, context, operation)
        {
            this.devData = devData;
            state = States.checkCurveState;
            id = new ZalvarenSubDeviceId(context.DeviceTypeId);
            maxCurves = devData.GetVariable("MaxTbCount").ValueInt;
        }

        public override void DoJob()
        {
            switch (state)
            {
                case States.checkCurveState:
                    if (devData.GetVariable("DataLoggerActivate").ValueInt == 1)
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        for (int i = 0; i < maxCurves; i++)
                        {
                            // Parameter id i reads the curve at index "i,0", and the wait step
                            // looks up each value by the same id.
                            comm.AddParameter(i, 0x0087, true, CommJob.IndexBytes(i.ToString() + ",0"));
                        }
                        state = States.checkCurveStateWait;
                    }
                    else
                        state = States.stopCurves;
                    break;
                case States.checkCurveStateWait:
                    if (comm.PollAsync())
                    {
                        // Done is the default outcome. With a failed status, or with every curve
                        // reporting a nonzero value, the job ends without writing.
                        state = States.done;
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0 || commStatus == 1)
                        {
                            // The loop bound is read from MaxTbCount again, not taken from
                            // maxCurves.
                            for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                            {
                                // Curves whose own read failed are skipped. A single successful
                                // read of 0 is enough to stop and restart all curves.
                                if (comm.GetParameterStatus(i) == 0)
                                {
                                    if (comm.GetDataInt(i) == 0)
                                        state = States.stopCurves;
                                }
                            }
                        }
                    }
                    break;
                case States.stopCurves:
                    idx = 1;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    for (int i = 0; i < maxCurves; i++)
                    {
                        // Example with maxCurves 3: ids 1, 2 and 3 carry indexes "0,0", "1,0" and
                        // "2,0", each set to "0".
                        comm.AddParameter(idx, 0x0087, true, CommJob.IndexBytes(i.ToString() + ",0"));
                        comm.SetData(idx, "0");
                        idx++;
                    }

                    state = States.stopCurvesWait;
                    break;
                case States.stopCurvesWait:
                    // The write status is stored and checked; a failed write ends the job.
                    if (!comm.PollAsync())
                        break;
                    commStatus = comm.GetCommStatus();
                    // Status 1 counts as a successful write here, as in the read step.
                    if ((commStatus != 0 && commStatus != 1) || devData.GetVariable("DataLoggerActivate").ValueInt == 3)
                        state = States.done;
                    else
                        state = States.startCurves;

                    break;
                case States.startCurves:
                    idx = 1;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    for (int i = 0; i < maxCurves; i++)
                    {
                        comm.AddParameter(idx, 0x0087, true, CommJob.IndexBytes(i.ToString() + ",0"));
                        // Same ids and indexes as the stop write, now set to "1".
                        comm.SetData(idx, "1");
                        idx++;
                    }

                    state = States.startCurvesWait;
                    break;
                case States.startCurvesWait:
                    if (!comm.PollAsync())
                        break;
                    commStatus = comm.GetCommStatus();
                    // The start result is not checked here; the done step turns it into success.
                    state = States.done;
                    break;
                case States.done:
                    // Success is set only when the last read or write reported status 0 or 1.
                    success = (commStatus == 0 || commStatus == 1);
                    commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }

        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }

        public bool DownloadRequired()
        {
            // Returns false for 0 or a negative value; any positive DataLoggerActivate gives true.
            return devData.GetVariable("DataLoggerActivate").ValueInt > 0;
        }
    }
}
