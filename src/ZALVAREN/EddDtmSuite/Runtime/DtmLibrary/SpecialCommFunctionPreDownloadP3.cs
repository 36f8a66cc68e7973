/*
 * Sends changed unit and application settings to the device as structured download packets, one
 * step per DoJob call. DownloadRequired must run first, because it is the only code that sets the
 * unitChanged and applChanged flags. If neither flag is set, DoJob goes from the unit step to the
 * application step to done without sending anything. When a flag is set, the unit block is sent
 * before the application block, and each packet must finish with status 0 before the next step.
 * After the application packet succeeds, the job also waits until two seconds have passed since
 * that packet was built.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionPreDownloadP3 : SpecialCommFunctions
    {
        /// <summary>
        /// Steps run in the order Unit, UnitWait, Appl, ApplWait, done, even though Appl is
        /// declared first. Each "Wait" state polls the packet built by the state before it.
        /// </summary>
        private enum States
        {
            downloadStepAppl,
            downloadStepApplWait,
            downloadStepUnit,
            downloadStepUnitWait,
            done,
        }
        /// <summary>
        /// Current step. It is advanced only inside DoJob and setError.
        /// </summary>
        private States state;
        private InstanceVariables devData;
        private ZalvarenSubDeviceId id;
        private Transactions transactionsList;
        private TextProvider dictionary;
        /// <summary>
        /// Both flags start false and are set only by DownloadRequired, never reset here. They
        /// decide whether the unit and application packets are built at all.
        /// </summary>
        private bool applChanged = false;
        private bool unitChanged = false;
        /// <summary>
        /// Earliest time at which the application step may end. It is set when the application
        /// packet is built.
        /// </summary>
        private DateTime waitTime;

        /// <summary>
        /// Constructor
        /// </summary>
        public SpecialCommFunctionPreDownloadP3(NetCommWrapper commServer,
                                                DtmContext context,
                                                CommFunctionOperations operation,
                                                InstanceVariables devData,
                                                TextProvider dictionary,
                                                Transactions transactionsList)
            : base(commServer, context, operation)
        {
            this.devData = devData;
            this.transactionsList = transactionsList;
            this.dictionary = dictionary;
            // The job starts with the unit block, so units reach the device before the application
            // data.
            state = States.downloadStepUnit;
            id = new ZalvarenSubDeviceId(context.DeviceTypeId);
        }

        /// <summary>
        /// Each call does one step of the state machine and returns. A packet is built in one call,
        /// polled in later calls, and the done state is handled on the call after it is entered.
        /// </summary>
        public override void DoJob()
        {
            switch (state)
            {
                case States.downloadStepUnit:
                    if (unitChanged)
                    {
                        // Builds one download packet holding a struct for parameter 146 with the
                        // two unit values.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(0x0001, 146);
                        // Both unit values are sent as UWORD, taken from the integer value of each
                        // variable.
                        CommPacket.VvoStructElement[] deviceUnits = new CommPacket.VvoStructElement[2];
                        deviceUnits[0] = new CommPacket.VvoStructElement("DeviceUnits_PhysicalValueUnit", "UWORD", devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
                        deviceUnits[1] = new CommPacket.VvoStructElement("DeviceUnits_TemperatureUnit", "UWORD", devData.GetVariable("DeviceUnits_TemperatureUnit").ValueInt);
                        comm.SetDataStructG3(0x0001, ref deviceUnits);
                        state = States.downloadStepUnitWait;
                    }
                    else
                    {
                        // With no unit change this call only switches state, so the application
                        // step runs on the next call.
                        state = States.downloadStepAppl;
                    }
                    break;
                case States.downloadStepUnitWait:
                    // Until PollAsync reports completion, the state stays the same and the next
                    // call polls again.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Only status 0 counts as success. Any other status ends the job through
                        // setError.
                        if (commStatus == 0)
                        {
                            state = States.downloadStepAppl;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;
                case States.downloadStepAppl:
                    if (applChanged)
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(0x0001, 700);
                        // The struct has ten entries in a fixed order: eight UBYTE values from
                        // ValueInt, then two FLOAT values from ValueDbl.
                        CommPacket.VvoStructElement[] appData = new CommPacket.VvoStructElement[10];
                        appData[0] = new CommPacket.VvoStructElement("MediumType", "UBYTE", devData.GetVariable("Application_MediumType").ValueInt);
                        appData[1] = new CommPacket.VvoStructElement("ApplicationTypeLiquids", "UBYTE", devData.GetVariable("Application_ApplicationTypeLiquids").ValueInt);
                        appData[2] = new CommPacket.VvoStructElement("ApplicationTypeSolids", "UBYTE", devData.GetVariable("Application_ApplicationTypeSolids").ValueInt);
                        appData[3] = new CommPacket.VvoStructElement("MediumLiquids", "UBYTE", devData.GetVariable("Application_MediumLiquids").ValueInt);
                        appData[4] = new CommPacket.VvoStructElement("MediumSolids", "UBYTE", devData.GetVariable("Application_MediumSolids").ValueInt);
                        appData[5] = new CommPacket.VvoStructElement("VesselTopLiquids", "UBYTE", devData.GetVariable("Application_VesselTopLiquids").ValueInt);
                        appData[6] = new CommPacket.VvoStructElement("VesselBottomLiquids", "UBYTE", devData.GetVariable("Application_VesselBottomLiquids").ValueInt);
                        appData[7] = new CommPacket.VvoStructElement("VesselBottomSolids", "UBYTE", devData.GetVariable("Application_VesselBottomSolids").ValueInt);
                        appData[8] = new CommPacket.VvoStructElement("PipeDiameter", "FLOAT", devData.GetVariable("Application_PipeDiameter").ValueDbl);
                        appData[9] = new CommPacket.VvoStructElement("VesselHeight_MeasureEnd", "FLOAT", devData.GetVariable("Application_VesselHeight_MeasureEnd").ValueDbl);

                        comm.SetDataStructG3(0x0001, ref appData);
                        // For Puls4x device types a second parameter for the radar mode is added
                        // to the same packet, but only when the variant variable is 0. In every
                        // other case only the struct is sent.
                        if (P3Functions.IsPuls4x(context.DeviceTypeId))
                        {
                            //add library parameter
                            if (devData.GetVariable("DeviceIdentificationPULSP4_Variant").ValueInt == 0)
                            {
                                // This parameter is resolved through the transactions list using
                                // the connected device's Vvo3 parameter version.
                                comm.AddParameterG3(0x0002, "DeviceConfig_RadarMode", transactionsList, context.OnlineInfo.Vvo3ParameterVersion, devData.GetVariable("DeviceConfig_RadarMode_Mode").ValueInt);
                            }
                        }
						// Example: if the packet is built at 10:00:00.5, the job cannot reach done
						// before 10:00:02.5, even if the device answers sooner.
						waitTime = DateTime.Now.AddSeconds(2);
                        state = States.downloadStepApplWait;
                    }
                    else
                    {
                        state = States.done;
                    }
                    break;
                case States.downloadStepApplWait:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // CompareTo returns -1 only when waitTime is earlier than now. Until
                            // then the state stays ApplWait, so later calls repeat the poll and
                            // this check.
                            if (waitTime.CompareTo(DateTime.Now) == -1)
                                state = States.done;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;
                // Reports success. This is reached either after both packets succeed or directly
                // when nothing had changed.
                case States.done:
                    success = true;
                    commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }

        /// <summary>
        /// Releases the packet currently in use, if any. The step state is left unchanged.
        /// </summary>
        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// Ends the job as failed, with a fixed text from the dictionary as the error message.
        /// </summary>
        private void setError()
        {
            state = States.done;
            errorMessage = dictionary.Text("text_sId_131106_143624");
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }

        /// <summary>
        /// Compare dialog data with modified data
        /// </summary>
        public bool DownloadRequired(ArrayList changeCounters)
        {
            // Returns true when any group needs a download, and records which groups need one in
            // the two flags read by DoJob.
            bool retValue = false;

            // check the vvo parameters
            string paraName = "ChangeCounterCustomerParameter";
            // ArrayList.IndexOf compares entries with Equals against a new ChangeCounter for this
            // name. A result of -1 means the counter is absent, and the check is skipped.
            int changeIdx = changeCounters.IndexOf(new ChangeCounter(paraName));
            if (changeIdx >= 0)
            {
                // A counter that reports not equal marks the application block for download, even
                // if none of the application variables below is modified.
                if ((changeCounters[changeIdx] as ChangeCounter).IsEqual() == false)
                {
                    retValue = true;
                    applChanged = true;
                }
            }

            // Any one of the ten application variables in the validModified state marks the whole
            // application block. The packet always carries all ten values, not just the changed
            // ones.
            if ((devData.GetVariable("Application_MediumType").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                (devData.GetVariable("Application_ApplicationTypeLiquids").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                (devData.GetVariable("Application_ApplicationTypeSolids").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                (devData.GetVariable("Application_MediumLiquids").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                (devData.GetVariable("Application_MediumSolids").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                (devData.GetVariable("Application_VesselTopLiquids").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                (devData.GetVariable("Application_VesselBottomLiquids").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                (devData.GetVariable("Application_VesselBottomSolids").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                (devData.GetVariable("Application_PipeDiameter").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                (devData.GetVariable("Application_VesselHeight_MeasureEnd").Status == InstanceVariables.InstanceDataStatusTypes.validModified))
            {
                applChanged = true;
                retValue = true;
            }

            // A changed radar mode also marks the application block. DoJob, however, adds the
            // radar mode parameter only when the variant is 0.
            if (P3Functions.IsPuls4x(context.DeviceTypeId))
            {
                if (devData.GetVariable("DeviceConfig_RadarMode_Mode").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                {
                    applChanged = true;
                    retValue = true;
                }
            }

            // Example: if only the temperature unit changed, unitChanged becomes true and
            // applChanged stays false. DoJob then sends the unit struct and goes from the
            // application step straight to done.
            if (devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status == InstanceVariables.InstanceDataStatusTypes.validModified ||
                (devData.GetVariable("DeviceUnits_TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.validModified))
            {
                unitChanged = true;
                retValue = true;
            }

            // Several groups can be flagged in one call. The flags are never cleared here, so a
            // later call can only add groups.
            return retValue;
        }
    }
}
