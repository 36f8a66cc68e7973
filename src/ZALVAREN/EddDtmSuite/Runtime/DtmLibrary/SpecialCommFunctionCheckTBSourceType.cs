/*
 * Runs a state machine, one step per DoJob call, over the trend blocks counted by MaxTbCount. For
 * each block whose cached TrendActive is 1 and TrendSourceType is 255, it sends four downloads in
 * order: 2 to object 0x0083 for that block, then 1 and then 0 to object 0x0087 index "block,0",
 * then 0 to index "block,1". Each wait state does nothing until the current packet's PollAsync
 * returns true. It then checks the status and only after that builds the next packet, so the
 * downloads never overlap. A nonzero status ends the job through setError, and reaching the last
 * block ends it with success.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionCheckTBSourceType : SpecialCommFunctions
    {
        enum States
        {
            initCheckTB,
            waitCheckTB,
            waitSourceType,
            waitTrendActionStart,
            waitTrendActionEnd,
            waitTrendActionActivate,
            done
        };
        States state;
        InstanceVariables devData;
        Parameters parList;
        Transactions transactionsList;
        /// <summary>
        /// Index of the trend block being handled. The scan in initCheckTB resumes from this value,
        /// so blocks already handled are not checked again.
        /// </summary>
        int kurveNr;
        String blockType;

        public SpecialCommFunctionCheckTBSourceType(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, InstanceVariables devData, Parameters parList, Transactions transactionsList)
        : base(commServer, context, operation)
        {
            state = States.initCheckTB;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            kurveNr = 0;
            blockType = "TB";
        }


        public override void DoJob()
        {
            switch (state)
            {

                case States.initCheckTB:
                    // i is declared outside the loop so that the test after the loop can tell a
                    // match from a full scan, because break leaves i below MaxTbCount. Example:
                    // with MaxTbCount 3 and block 1 matching, kurveNr becomes 1 and i stays 1, so
                    // the job goes on to waitSourceType rather than done.
                    int i = 0;
                    for (i = kurveNr; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                    {
                        if ((devData.GetVariable("TrendActive", "TB", i).ValueInt == 1) &&
                          (devData.GetVariable("TrendSourceType", "TB", i).ValueInt == 255))
                        {
                            kurveNr = i;
                            // The packet is only built here. It is polled, and its status read, in
                            // waitSourceType.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameter(0, 0x0083, true, CommJob.IndexBytes("0," + kurveNr.ToString() + ",1"));
                            comm.SetData(0, 2);
                            state = States.waitSourceType;
                            break;
                        }
                    }
                    if (i >= devData.GetVariable("MaxTbCount").ValueInt)
                        state = States.done;
                    break;

                case States.waitSourceType:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameter(0, 0x0087, true, CommJob.IndexBytes(kurveNr.ToString() + ",0"));
                            comm.SetData(0, 1);
                            state = States.waitTrendActionStart;
                        }
                        else
                            setError();
                    }
                    break;

                case States.waitTrendActionStart:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameter(0, 0x0087, true, CommJob.IndexBytes(kurveNr.ToString() + ",0"));
                            comm.SetData(0, 0);
                            state = States.waitTrendActionEnd;
                        }
                        else
                            setError();
                    }
                    break;
                case States.waitTrendActionEnd:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameter(0, 0x0087, true, CommJob.IndexBytes(kurveNr.ToString() + ",1"));
                            comm.SetData(0, 0);
                            state = States.waitTrendActionActivate;
                        }
                        else
                            setError();
                    }
                    break;
                case States.waitTrendActionActivate:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // Moving past the finished block keeps the next scan from picking it
                            // again, since this class does not change the cached TrendSourceType
                            // values that initCheckTB reads.
                            kurveNr++;
                            if (kurveNr < devData.GetVariable("MaxTbCount").ValueInt)
                            {
                                state = States.initCheckTB;
                            }
                            else
                                state = States.done;
                        }
                        else
                            setError();
                    }
                    break;
                // Reached both after the last block and when no matching block remains. setError
                // does not pass through here, because it sets the job state itself.
                case States.done:
                    success = true;
                    commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }

        /// <summary>
        /// Releases the packet in flight, if there is one, and leaves the state as it is.
        /// </summary>
        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// Ends the job at once with success set to false and an errorMessage of the form
        /// "E&lt;status&gt;", a newline, then the packet's error text. For status 5 this is "E5"
        /// followed by that text.
        /// </summary>
        void setError()
        {
            state = States.done;
            errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }


    }
}
