/*
 * Writes the PC's current local date and time to the device as six separate values, or reads six
 * values back, and stores the result as an OLE Automation date in the LastModificationDate
 * instance variable. The constructor picks the first state from the operation. Each DoJob call
 * then advances one step: build and send a packet, poll it until it completes, then report done.
 * The packet stays in the inherited comm field between calls so that Cancel can release it. On a
 * status other than 0 or 1, setError records the status and error text and ends the job.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionModificationDate : SpecialCommFunctions
    {
        /// <summary>
        /// Each build state is followed by a wait state that repeats until its packet completes,
        /// and done is reached from either wait state.
        /// </summary>
        private enum States
        {
            downloadStep1,
            downloadStep1Wait,
            uploadStep1,
            uploadStep1Wait,
            done,
        }
        private States state;

        private InstanceVariables devData;
        /// <summary>
        /// Captured when the download packet is built and kept for the wait step, so the stored
        /// variable holds exactly what was sent, not the time the reply arrived.
        /// </summary>
        private DateTime dt;

        public SpecialCommFunctionModificationDate(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, InstanceVariables devData, Parameters parList, Transactions transactionsList)
            : base(commServer, context, operation)
        {
            // Any operation other than upload is treated as a download.
            if (operation == CommFunctionOperations.upload)
                state = States.uploadStep1;
            else
                state = States.downloadStep1;

            this.devData = devData;
        }

        public override void DoJob()
        {
            switch(state)
            {
                case States.downloadStep1:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // Parameters 0 to 5 carry year, month, day, hour, minute and second in that
                    // order. The upload reads them back with the same layout, so the two lists
                    // must stay in step.
                    comm.AddParameter(0, 7, true, CommJob.IndexBytes("0,0,0"));
                    comm.AddParameter(1, 7, true, CommJob.IndexBytes("1,0,0"));
                    comm.AddParameter(2, 7, true, CommJob.IndexBytes("2,0,0")); 
                    comm.AddParameter(3, 7, true, CommJob.IndexBytes("3,0,0"));
                    comm.AddParameter(4, 7, true, CommJob.IndexBytes("4,0,0"));
                    comm.AddParameter(5, 7, true, CommJob.IndexBytes("5,0,0"));
                    // Local time, not UTC. The values are sent as decimal strings without padding,
                    // so 9 minutes is sent as "9".
                    dt = DateTime.Now;
                    comm.SetData(0, dt.Year.ToString());
                    comm.SetData(1, dt.Month.ToString());
                    comm.SetData(2, dt.Day.ToString());
                    comm.SetData(3, dt.Hour.ToString());
                    comm.SetData(4, dt.Minute.ToString());
                    comm.SetData(5, dt.Second.ToString());
                    state = States.downloadStep1Wait;
                    break;
                case States.downloadStep1Wait:
                    progress = comm.GetProgress();
                    // PollAsync returns false while the transfer is still running. The state is
                    // kept, and the next DoJob call polls again and refreshes progress.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Status 1 is accepted as well as 0, the same test the upload branch uses.
                        if (commStatus == 0 || commStatus == 1)
                        {
                            // The local value is taken only once the device has the timestamp.
                            devData.Variables["LastModificationDate"].ValueDbl = dt.ToOADate();
                            devData.Variables["LastModificationDate"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            state = States.done;
                            success = true;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;
                case States.uploadStep1:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameter(0, 7, true, CommJob.IndexBytes("0,0,0"));
                    comm.AddParameter(1, 7, true, CommJob.IndexBytes("1,0,0"));
                    comm.AddParameter(2, 7, true, CommJob.IndexBytes("2,0,0"));
                    comm.AddParameter(3, 7, true, CommJob.IndexBytes("3,0,0"));
                    comm.AddParameter(4, 7, true, CommJob.IndexBytes("4,0,0"));
                    comm.AddParameter(5, 7, true, CommJob.IndexBytes("5,0,0"));
                    state = States.uploadStep1Wait;
                    break;
                case States.uploadStep1Wait:
                    progress = comm.GetProgress();

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0 || commStatus == 1)
                        {
                            DateTime d;
                            try{
                                // Any out-of-range part, such as month 13 or day 31 in a 30-day
                                // month, makes the constructor throw. The bare catch also covers a
                                // failing GetDataInt.
                                d = new DateTime(comm.GetDataInt(0), comm.GetDataInt(1), comm.GetDataInt(2), comm.GetDataInt(3), comm.GetDataInt(4), comm.GetDataInt(5));
                            }
                            catch
                            {
                                // The fallback still marks the variable as fully loaded, and its
                                // OLE Automation value is 25569.0.
                                d = new DateTime(1970, 1, 1); 
                            }
                            devData.Variables["LastModificationDate"].ValueDbl = d.ToOADate();
                            devData.Variables["LastModificationDate"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                            state = States.done;
                            success = true;
                        }
                        else
                        {
                            setError();
                        }
                        // These lines run after both branches; the result follows the
                        // communication status.
                        state = States.done;
                        success = (commStatus == 0 || commStatus == 1);
                    }
                    break;
                case States.done:
                    // Only here is the job marked done for its runner, one DoJob call after the
                    // step that set state to done; setError does both at once.
                    commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }

        private void setError()
        {
            state = States.done;
            // Example: status 5 with error text "timeout" gives "E5\ntimeout".
            errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }

        public override void Cancel()
        {
            // Guarded because Cancel can come before the first packet has been built.
            if (comm != null)
                comm.Release();
        }
    }
}
