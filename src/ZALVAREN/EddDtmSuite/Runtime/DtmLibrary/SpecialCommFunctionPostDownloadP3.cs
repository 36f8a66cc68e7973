/*
 * Writes a sensor length reset value to the device after a download, as a small state machine that
 * the caller drives by calling DoJob repeatedly until commFunctionState is done. Only devices
 * whose sub-device id, built from DeviceTypeId, has the puls measuring type send anything. Other
 * devices end with success without a packet. The wait state polls the packet and ends the job as
 * failed, with a message, on a status other than OK. DownloadRequired separately reports whether
 * this write is needed, based on probe type, the customer-parameter change counter and the sensor
 * length variable's modification state.
 */
using System;
using static ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;
using System.Collections;
using static ZALVAREN.EddDtmSuite.Runtime.CommPacket;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionPostDownloadP3 : SpecialCommFunctions
    {
        private enum States
        {
            uploadStep1,
            uploadStep1Wait,
            done
        };

        private States state;
        private InstanceVariables devData;
        private ZalvarenSubDeviceId id;

        public SpecialCommFunctionPostDownloadP3(
            NetCommWrapper commServer,
            DtmContext context,
            CommFunctionOperations operation,
            InstanceVariables devData)
            : base(commServer, context, operation)
        {
            this.devData = devData;
            state = States.uploadStep1;
            id = new ZalvarenSubDeviceId(context.DeviceTypeId);
        }

        public enum vvo3IndexPuls
        {
            //
            // Currently the following VVO's are defined for the following indices:
            //
            // DeviceConfigPulsRadarSet (250):
            // - Sensorlength_ResetValueBehaelterhoehe (FLOAT)

            DeviceConfigPulsRadarSet = 250
        }

        public override void DoJob()
        {
            switch (state)
            {
                case States.uploadStep1:
                    //
                    // Set Default / Set Sensor length
                    //
                    state = States.done;
                    // State is already set to done above, so for any other measuring type the next
                    // DoJob call ends the job with success and nothing is sent.
                    if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
                    {
                        comm = commServer.NewCommPacket(Command.download);
                        // Slot 1 is declared with index 250 and the FLOAT type, and then gets its
                        // value as a one-element struct. AddParameterG3, SetDataStructG3 and
                        // GetParameterStatus must all use the same slot number.
                        comm.AddParameterG3(
                            1,
                            (int)vvo3IndexPuls.DeviceConfigPulsRadarSet,
                            (byte)DeviceDescription.VvoTransaction.VVODataTypes.FLOAT
                        );
                        VvoStructElement[] vvo3ValueStruct = new VvoStructElement[1];
                        vvo3ValueStruct[0] = new VvoStructElement("value", "FLOAT", devData.GetVariable("Sensorlength_ResetValueBehaelterhoehe").ValueDbl);
                        comm.SetDataStructG3(1, ref vvo3ValueStruct);
                        state = States.uploadStep1Wait;
                    }
                    break;


                case States.uploadStep1Wait:
                    // Until the packet completes, the state stays the same and is polled again on
                    // the next call.
                    if (comm.PollAsync() != true)
                        break;
                    commStatus = comm.GetCommStatus();
                    if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                    {
                    }
                    else
                    {
                        // The message holds slot 1's parameter status and the enum member's name:
                        // "E", then the status, then " with VVO3:DeviceConfigPulsRadarSet".
                        errorMessage = "E" + comm.GetParameterStatus(1).ToString() + " with VVO3:" + vvo3IndexPuls.DeviceConfigPulsRadarSet.ToString();
                        success = false;
                        commFunctionState = CommJob.JobStates.done;
                        // On failure the job is marked done here directly and state stays at
                        // uploadStep1Wait, so the done case never sets success back to true.
                        break;
                    }
                    // A successful write needs one more DoJob call, in the done case, to report
                    // success.
                    state = States.done;
                    break;


                case States.done:
                    success = true;
                    commFunctionState = CommJob.JobStates.done;
                    break;
            } // switch
        } // DoJob

        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }

        public bool DownloadRequired(ArrayList changeCounters)
        {
            bool downloadRequired = false;

            // For devices that are not puls, and for any probe type other than 3, this method
            // never requires a download.
            if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                if (devData.GetVariable("ProbetypePulsRadar").ValueInt == 3)
                {
                    string customerParameterCounterString = "ChangeCounterCustomerParameter";
                    // The counter is found by passing a new ChangeCounter with the same name to
                    // IndexOf. A result of -1 means the counter is absent and the check is
                    // skipped.
                    int location = changeCounters.IndexOf(new ChangeCounter(customerParameterCounterString));
                    if (location >= 0)
                    {
                        if ((changeCounters[location] as ChangeCounter).IsEqual() == false)
                        {
                            downloadRequired = true;
                        }
                    };

                    // A validModified status or a Modified flag of 1 on the sensor length requires
                    // a download, whatever the counter check found.
                    if (devData.GetVariable("Sensorlength_ResetValueBehaelterhoehe").Status == InstanceVariables.InstanceDataStatusTypes.validModified
                        || devData.GetVariable("Sensorlength_ResetValueBehaelterhoehe").Modified == 1)
                    {
                        downloadRequired = true;
                    }
                }
            }
            return downloadRequired;
        }
    }
}
