/*
 * Runs as a polled state machine that, before a download, may send three density-concentration
 * values to the device in one download packet. The first DoJob call reads DensityAdjustUnit. The
 * packet is built only when that value is one of four listed codes and at least one of the three
 * concentration variables is not fully loaded. In that case the call also records the three names
 * in the caller's changed-parameter list and moves to waiting. Later calls poll the packet until
 * it completes, then end with success or an error message. Every other first-call outcome ends the
 * job at once as successful.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using DeviceDescription;
    using System.Collections;
    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public class SpecialCommFunctionPreDownloadProTrac : SpecialCommFunctions
    {
        /// <summary>
        /// Current step. It starts at downloadStep1 and, once it reaches done, DoJob matches no
        /// case, so further calls do nothing.
        /// </summary>
        private States state;
        private string unitCode;
        private InstanceVariables devData;
        private DeviceDescription.Parameters parList;
        private DeviceDescription.Transactions transactionsList;
        /// <summary>
        /// Caller's list that receives the names of the variables this job sends. When it is null,
        /// the values are still sent but nothing is recorded.
        /// </summary>
        private ArrayList changedParameterList;

        public SpecialCommFunctionPreDownloadProTrac(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, InstanceVariables devData, DeviceDescription.Parameters parList, DeviceDescription.Transactions transactionsList, string unitCode, ref ArrayList changedParameterList) : base(commServer, context, operation)
        {
            this.state = States.downloadStep1;
            this.unitCode = unitCode;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            // Only the list reference is kept. The ref parameter hands over the caller's list
            // object, so names added here appear in it, but a later reassignment of the caller's
            // variable is not seen.
            this.changedParameterList = changedParameterList;
        }

        public override void DoJob()
        {
            switch (this.state)
            {
                case States.downloadStep1:
                {
                    int densityAdjustUnit = this.devData.GetVariable("DensityAdjustUnit").ValueInt;
                    if ((((densityAdjustUnit == 0x69) || (densityAdjustUnit == 0x6a)) || (densityAdjustUnit == 0xf6)) || (densityAdjustUnit == 0xf9))
                    {
                        // If all three variables are already allDataLoaded, the job finishes below
                        // without any communication.
                        if (((this.devData.GetVariable("DensityConcentrationCarrier").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) || (this.devData.GetVariable("DensityConcentrationProduct").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)) || (this.devData.GetVariable("DensityConcentrationUnit").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.download);
                            // The unit value is sent as the first parameter and also appended to
                            // the index of the other two, so carrier and product are written under
                            // that unit. For example, a unit string of 3 gives the index strings
                            // 191,0,3 and 192,0,3.
                            string valueStr = this.devData.GetVariable("DensityConcentrationUnit").ValueStr;
                            this.comm.AddParameter(0, 0xb5, true, CommJob.IndexBytes("24,0"));
                            this.comm.SetData(0, valueStr);
                            this.comm.AddParameter(1, 0xb1, true, CommJob.IndexBytes("191,0," + valueStr));
                            this.comm.SetData(1, this.devData.GetVariable("DensityConcentrationCarrier").ValueStr);
                            this.comm.AddParameter(2, 0xb1, true, CommJob.IndexBytes("192,0," + valueStr));
                            this.comm.SetData(2, this.devData.GetVariable("DensityConcentrationProduct").ValueStr);
                            if (this.changedParameterList != null)
                            {
                                this.changedParameterList.Add("DensityConcentrationProduct");
                                this.changedParameterList.Add("DensityConcentrationCarrier");
                                this.changedParameterList.Add("DensityConcentrationUnit");
                            }
                            this.state = States.downloadStep1Wait;
                        }
                        else
                        {
                            this.state = States.done;
                            this.success = true;
                            base.commFunctionState = CommJob.JobStates.done;
                        }
                    }
                    else
                    {
                        this.state = States.done;
                        this.success = true;
                        base.commFunctionState = CommJob.JobStates.done;
                    }
                    break;
                }
                case States.downloadStep1Wait:
                    if (this.comm.PollAsync())
                    {
                        base.commStatus = this.comm.GetCommStatus();
                        // Statuses 0 and 1 both count as success. Anything higher goes to
                        // setError, which reads the packet's status and error text again.
                        if (this.commStatus <= 1)
                        {
                            this.state = States.done;
                            this.success = true;
                            base.commFunctionState = CommJob.JobStates.done;
                        }
                        else
                        {
                            this.setError();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Releases the pending packet if one was built. The state and result fields are left as
        /// they were.
        /// </summary>
        public override void Cancel()
        {
            if (this.comm != null)
            {
                this.comm.Release();
            }
        }

        private void setError()
        {
            this.state = States.done;
            // The message is E, then the numeric status, a line break, then the packet's error
            // text. For example, status 5 gives E5 on the first line and the text on the second.
            this.errorMessage = "E" + this.comm.GetCommStatus().ToString() + "\n" + this.comm.GetErrorText();
            this.success = false;
            base.commFunctionState = CommJob.JobStates.done;
        }

        private enum States
        {
            downloadStep1,
            downloadStep1Wait,
            done
        }
    }
}
