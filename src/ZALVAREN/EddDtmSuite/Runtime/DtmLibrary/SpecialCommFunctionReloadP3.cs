/*
 * Reads one flag from the device through a polled state machine, but only for devices whose
 * sub-device id reports the barDif measuring type. The first DoJob call either queues a
 * single-parameter upload and waits, or goes straight to done. Each wait call polls the packet
 * and, on status 0, copies the byte it returns into the ApplicationLocked variable. A further call
 * in the done state marks the job successful, so completion takes one extra DoJob call. A nonzero
 * status leaves the variable untouched and still ends in success.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public class SpecialCommFunctionReloadP3 : SpecialCommFunctions
    {
        private States state;
        private InstanceVariables devData;
        private ZalvarenSubDeviceId id;

        public SpecialCommFunctionReloadP3(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, InstanceVariables devData) : base(commServer, context, operation)
        {
            this.devData = devData;
            this.state = States.uploadStep1;
            // The sub-device id is derived once from the device type, and both DoJob and
            // UploadRequired decide on its measuring type.
            this.id = new ZalvarenSubDeviceId(context.DeviceTypeId);
        }

        public override void DoJob()
        {
            switch (this.state)
            {
                case States.uploadStep1:
                    // Set to done first, so a device of any other measuring type finishes on the
                    // next call without communication.
                    this.state = States.done;
                    if (this.id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                    {
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        this.comm.AddParameterG3(1, 0xf1);
                        this.state = States.uploadStep1Wait;
                    }
                    break;

                case States.uploadStep1Wait:
                {
                    if (!this.comm.PollAsync())
                    {
                        return;
                    }
                    base.commStatus = this.comm.GetCommStatus();
                    if (base.commStatus == 0)
                    {
                        // The reply is decoded as a single unsigned byte and stored as its decimal
                        // string, so a byte of 1 becomes "1".
                        CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[] { new CommPacket.VvoStructElement("ApplicationLocked", "UBYTE") };
                        this.comm.GetDataStructG3(1, ref data, false);
                        this.devData.GetVariable("ApplicationLocked").ValueStr = data[0].GetDataByte.ToString();
                    }
                    this.state = States.done;
                    break;
                }
                case States.done:
                    this.success = true;
                    base.commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }

        public override void Cancel()
        {
            if (this.comm != null)
            {
                this.comm.Release();
            }
        }

        /// <summary>
        /// Reports the same condition DoJob uses to decide whether it communicates at all.
        /// </summary>
        public bool UploadRequired()
        {
            bool flag = false;
            if (this.id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                flag = true;
            }
            return flag;
        }

        private enum States
        {
            uploadStep1,
            uploadStep1Wait,
            done
        }

        /// <summary>
        /// Names the parameter number that DoJob uploads.
        /// </summary>
        public enum vvo3IndexPuls
        {
            ApplicationLocked = 0xf1
        }
    }
}
