namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    #region using

    using System;

    using static Runtime.NetCommWrapper;
    using static Runtime.CommJob;
    using Runtime.Variables;
    using Runtime.DeviceDescription;

    #endregion

    /// 	<summary>
    /// 	  This class encapsulates the behavior of the special communication function "UnfreezeCurves".
    /// 	</summary>
    public class SpecialCommFunctionUnfreezeCurves : SpecialCommFunctions
    {
        #region Enums

        /// <summary>
        /// One packet is sent and waited on, then the job reports done.
        /// </summary>
        private enum States
        {
            downloadStep1,
            downloadStep1Wait,
            done,
        }

        #endregion

        #region Private Members

        private States state;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        #endregion

        #region Public Members
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of SpecialCommFunctionUnfreezeCurves
        /// </summary>
        /// <param name="commServer">CommServer Object</param>
        /// <param name="context">DtmContext</param>
        /// <param name="operation">CommFunctionOperation</param>
        /// <param name="devData">Instance Variables</param>
        /// <param name="parList">Parameter List</param>
        /// <param name="transactionsList">Transactions List</param>
        public SpecialCommFunctionUnfreezeCurves(NetCommWrapper commServer,
                                             DtmContext context,
                                             CommFunctionOperations operation,
                                             InstanceVariables devData,
                                             Parameters parList,
                                             Transactions transactionsList) : base(commServer, context, operation)
        {
            this.state = States.downloadStep1;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
        }


        #endregion

        #region Public Methods

        public override void DoJob()
        {
            // Used below as the last index byte: 0 picks the response status entry and 3 the
            // failure status entry of each transaction.
            int deviceCommRsp = 0;
            int deviceCommFailure = 3;
            switch (this.state)
            {
                case States.downloadStep1:
                    {
                        /* look up the transaction id for the device:
                         * 7 = SMM
                         * 8 = Paradar
                         * 1 = SDM
                         * 6 = SetupPA
                         * 0 = primary value (PLP = Coax, PLS = RTD, PN = tank, PA = other)
                         */
                        int trxDeviceIdx = 7;

                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Parameter type 52 with index "trx,0,45" and "trx,1,45" carries the range
                        // start and end; the same pair is repeated for every transaction.
                        comm.AddParameter(0, 52, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + ",0,45"));
                        comm.AddParameter(1, 52, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + ",1,45"));
                        // GetVariable is read fresh for each block, so all four transactions
                        // receive the same start and end as long as the variables do not change
                        // during this step.
                        comm.SetData(0, this.devData.GetVariable("EchoCurveRangeLimitStart").ValueStr);
                        comm.SetData(1, this.devData.GetVariable("EchoCurveRangeLimitEnd").ValueStr);
                        //communication status for device request
                        comm.AddParameter(2, 51, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + "," + deviceCommFailure.ToString()));
                        // Types 51 and 53 at index "trx,3" are both set to "1" for each
                        // transaction alongside the range values.
                        comm.SetData(2, "1");
                        //communication status for device failure 
                        comm.AddParameter(3, 53, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + "," + deviceCommFailure.ToString()));
                        comm.SetData(3, "1");

                        //build up the transaction for setup mode for device:
                        //8 = Paradar
                        trxDeviceIdx = 8;

                        // Parameter numbers go up in steps of ten per transaction (0, 10, 20, 30,
                        // 40), so each block keeps its own number range in the packet.
                        comm.AddParameter(10, 52, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + ",0,45"));
                        comm.AddParameter(11, 52, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + ",1,45"));
                        comm.SetData(10, this.devData.GetVariable("EchoCurveRangeLimitStart").ValueStr);
                        comm.SetData(11, this.devData.GetVariable("EchoCurveRangeLimitEnd").ValueStr);
                        //communication status for device request
                        comm.AddParameter(12, 51, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + "," + deviceCommFailure.ToString()));
                        comm.SetData(12, "1");
                        //communication status for device failure 
                        comm.AddParameter(13, 53, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + "," + deviceCommFailure.ToString()));
                        comm.SetData(13, "1");

                        //build up the transaction for setup mode for device:
                        // 1 = SDMB
                        trxDeviceIdx = 1;
                        comm.AddParameter(20, 52, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + ",0,45"));
                        comm.AddParameter(21, 52, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + ",1,45"));
                        comm.SetData(20, this.devData.GetVariable("EchoCurveRangeLimitStart").ValueStr);
                        comm.SetData(21, this.devData.GetVariable("EchoCurveRangeLimitEnd").ValueStr);
                        //communication status for device request
                        comm.AddParameter(22, 51, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + "," + deviceCommFailure.ToString()));
                        comm.SetData(22, "1");
                        //communication status for device failure 
                        comm.AddParameter(23, 53, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + "," + deviceCommFailure.ToString()));
                        comm.SetData(23, "1");


                        //build up the transaction for setup mode for device:
                        trxDeviceIdx = 6;
                        comm.AddParameter(30, 52, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + ",0,45"));
                        comm.AddParameter(31, 52, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + ",1,45"));
                        comm.SetData(30, this.devData.GetVariable("EchoCurveRangeLimitStart").ValueStr);
                        comm.SetData(31, this.devData.GetVariable("EchoCurveRangeLimitEnd").ValueStr);
                        //communication status for device request
                        comm.AddParameter(32, 51, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + "," + deviceCommFailure.ToString()));
                        comm.SetData(32, "1");
                        //communication status for device failure 
                        comm.AddParameter(33, 53, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + "," + deviceCommFailure.ToString()));
                        comm.SetData(33, "1");

                        //build up the transaction for primary value
                        trxDeviceIdx = 0;
                        // Transaction 0 gets only the type 53 flag at index "0,0", with no range
                        // values.
                        comm.AddParameter(40, 53, true, CommJob.IndexBytes(trxDeviceIdx.ToString() + "," + deviceCommRsp.ToString()));
                        comm.SetData(40, "1");


                        this.state = States.downloadStep1Wait;
                        break;
                    }

                case States.downloadStep1Wait:
                    this.progress = this.comm.GetProgress();
                    // Once the transfer finishes the comm status is read, so a device-side
                    // failure is surfaced here.
                    if (this.comm.PollAsync())
                    {
                        if (this.comm.GetCommStatus() != 0)
                        {
                            this.setError();
                            break;
                        }
                        this.state = States.done;
                        this.success = true;
                    }
                    break;

                case States.done:
                    this.commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Called from DoJob when the comm status reports a failure.
        /// </summary>
        private void setError()
        {
            this.state = States.done;
            this.errorMessage = "E" + this.comm.GetCommStatus().ToString() + "\n" + this.comm.GetErrorText();
            this.success = false;
            this.commFunctionState = CommJob.JobStates.done;
        }

        #endregion

        /// <summary>
        ///  Ereignis 'Job_Cancel'.
        /// </summary>
        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }

    }
}
