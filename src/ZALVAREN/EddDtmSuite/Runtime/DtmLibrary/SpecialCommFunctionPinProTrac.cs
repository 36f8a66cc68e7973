/*
 * Unlocks the device with a PIN and then runs a device action to its end, as a state machine that
 * moves at most one step per DoJob call. The PIN write must report status 0 before the
 * action-start write is built. A successful start hands over to an upload loop that reads the same
 * action parameter until it reads 0. Any other status goes straight to done with success false,
 * and errorMessage is left as it was. The operation argument is never consulted, so the job always
 * follows this download path; parList and transactionsList are not kept.
 */
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Sends a PIN, starts a device action and polls until that action reports that it has
    /// finished.
    /// </summary>
    public class SpecialCommFunctionPinProTrac : SpecialCommFunctions
    {
        private enum States
        {
            downloadStep1,
            downloadStep1Wait,
            downloadStepActionStart,
            downloadStepActionStartWait,
            downloadStepActionEndWait,
            done,
        }
        private States state;

        private InstanceVariables devData;
        /// <summary>
        /// The caller's PIN, written once in the first step as an integer value.
        /// </summary>
        private int pin;

        public SpecialCommFunctionPinProTrac(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, InstanceVariables devData, Parameters parList, Transactions transactionsList, int pin)
            : base(commServer, context, operation)
        {
            state = States.downloadStep1;
            this.devData = devData;
            this.pin = pin;
        }

        /// <summary>
        /// Each wait state keeps its packet in comm and only reads the status once PollAsync
        /// returns true, updating progress on every call until then. commFunctionState becomes done
        /// only on the call after the state has turned to done, so the runner needs one more pass
        /// to see the end.
        /// </summary>
        public override void DoJob()
        {
            switch (state)
            {
                case States.downloadStep1:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // The PIN goes to parameter 0x008A at index 2,4, and it must be accepted
                    // before the action is started.
                    comm.AddParameter(0, 0x008A, true, CommJob.IndexBytes("2,4"));
                    comm.SetData(0, pin);
                    state = States.downloadStep1Wait;
                    break;
                case States.downloadStep1Wait:
                    progress = comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            state = States.downloadStepActionStart;
                        }
                        else
                        {
                            state = States.done;
                            success = false;
                        }
                    }
                    break;
                case States.downloadStepActionStart:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // Writing 1 to parameter 0x0089 at index 2,2 starts the action; the same
                    // parameter is read back below to see when it ends.
                    comm.AddParameter(0, 0x0089, true, CommJob.IndexBytes("2,2"));
                    comm.SetData(0, 1); // Execute
                    state = States.downloadStepActionStartWait;
                    break;
                case States.downloadStepActionStartWait:
                    progress = comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // wait for action End 
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            // The read packet replaces the write packet in comm, so from here on
                            // Cancel and the next state work with the read.
                            comm.AddParameter(0, 0x0089, true, CommJob.IndexBytes("2,2"));
                            state = States.downloadStepActionEndWait;
                        }
                        else
                        {
                            state = States.done;
                            success = false;
                        }
                    }
                    break;
                case States.downloadStepActionEndWait:
                    progress = comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // A value of 0 means the action has ended; any other value repeats the
                            // read. There is no retry limit, so a device that never clears it
                            // keeps the job running until Cancel.
                            if (comm.GetDataInt(0) == 0)
                            {
                                state = States.done;
                                success = true;
                            }
                            else
                            {
                                // Going back to the start-wait state polls the packet just read
                                // once more. When that poll reports status 0, a new upload packet
                                // for 0x0089 is built and this state is entered again. A non-zero
                                // status there ends the job as failed.
                                state = States.downloadStepActionStartWait;
                            }
                        }
                        else
                        {
                            state = States.done;
                            success = false;
                        }
                    }
                    break;
                // Done is a resting state: further calls only set commFunctionState again and
                // leave success unchanged.
                case States.done:
                    commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }

        private void setError()
        {
            state = States.done;
            errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }

        /// <summary>
        /// Only the packet currently held in comm is released. Packets from earlier steps were
        /// replaced in comm and are not touched here.
        /// </summary>
        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }
    }
}
