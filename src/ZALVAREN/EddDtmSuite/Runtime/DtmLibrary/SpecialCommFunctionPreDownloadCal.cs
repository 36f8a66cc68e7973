/*
 * Writes the medium type selection and the dielectric constant to the device in one download
 * packet when either was modified, and records both names in the caller's changed-parameter list.
 * DoJob is driven by repeated calls: step1 decides and starts the packet, and step1Wait polls it
 * and finishes with success or with an error text built from the packet's status and message.
 */
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper;
using static ZALVAREN.EddDtmSuite.Runtime.CommPacket;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionPreDownloadCal : SpecialCommFunctions
    {
        private enum States
        {
            step1,
            step1Wait,
            done
        };

        private States state;
        private Variables.InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        /// <summary>
        /// The same list object the caller passed in, so names added here are visible to the
        /// caller.
        /// </summary>
        private System.Collections.ArrayList changedParameterList;

        public SpecialCommFunctionPreDownloadCal(NetCommWrapper commServer, DtmContext context,
           CommFunctionOperations operation, Variables.InstanceVariables devData,
            Parameters parList, Transactions transactionsList, string unitCode, ref System.Collections.ArrayList changedParameterList)
            : base(commServer, context, operation)
        {
            state = States.step1;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.changedParameterList = changedParameterList;
        }

        public override void DoJob()
        {
            // The switch has no case for done, so calls after completion do nothing.
            switch (state)
            {
                case States.step1:
                    // If either variable is modified, both names are added and both values are
                    // sent, so an unchanged partner is also written with its stored value.
                    if (devData.GetVariable("MediumTypeSel").Status == Variables.InstanceVariables.InstanceDataStatusTypes.validModified
                        || devData.GetVariable("DielectricConstant").Status == Variables.InstanceVariables.InstanceDataStatusTypes.validModified)
                    {
                        //Mark the parameter as changed
                        changedParameterList.Add("MediumTypeSel");
                        changedParameterList.Add("DielectricConstant");

                        //Initialize the comm packet object
                        comm = commServer.NewCommPacket(Command.download);

                        // Slot 0 is parameter 126 with index byte 9, and slot 1 is parameter 91
                        // with index byte 1; the slot numbers tie each SetData to its
                        // AddParameter.
                        comm.AddParameter(0, 126, true, CommJob.IndexBytes("9"));
                        comm.SetData(0, devData.GetVariable("MediumTypeSel").ValueStr);

                        comm.AddParameter(1, 91, true, CommJob.IndexBytes("1"));
                        comm.SetData(1, devData.GetVariable("DielectricConstant").ValueStr);

                        state = States.step1Wait;
                    }
                    else
                    {
                        // Nothing was modified, so the job finishes at once with success and no
                        // packet.
                        state = States.done;
                        success = true;
                        commFunctionState = CommJob.JobStates.done;
                    }
                    break;

                case States.step1Wait:
                    // Until the poll reports completion, the state stays step1Wait and the next
                    // call polls again.
                    if (comm.PollAsync() == true)
                    {
                        commStatus = comm.GetCommStatus();
                        // Any status at or below VVOErrorCode counts as success; only higher
                        // values are treated as errors.
                        if (commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
                            state = States.done;
                            success = true;
                            commFunctionState = CommJob.JobStates.done;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;

            }
        }

        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// Ends the job as failed with a message of the form E&lt;status&gt;, a newline, then the
        /// packet's error text; for example, status 7 gives "E7" followed by that text on the next
        /// line. The status is read again from comm rather than taken from commStatus.
        /// </summary>
        private void setError()
        {
            state = States.done;
            errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }
    }
}
