/*
 * Reads the serial number, variant, variant index, hardware version and software version of the
 * additional electronics from a P3 device, using one upload request, and stores them in the shared
 * instance variables. The constructor keeps the device data and the function set chosen by the
 * context's function namespace, and it starts the job in the first upload state. DoJob is a state
 * machine that is called repeatedly. The first call builds a three-item upload packet, and later
 * calls poll it until it completes; on success they copy the results into the variables and mark
 * the job done. UploadRequired lets a caller decide beforehand whether running the job is
 * worthwhile.
 */
using System;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionAddElectronicsP3 : SpecialCommFunctions
    {
        /// <summary>
        /// Variable store that DoJob writes into. It is the object the caller passed in, so the
        /// caller sees the uploaded values.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData;
        /// <summary>
        /// Current step of DoJob. It only moves forward, from uploadStep1 to uploadStep1Wait to
        /// done.
        /// </summary>
        private States state;
        private P3Functions func;
        
        private enum States
        {
            uploadStep1,
            uploadStep1Wait,
            done
        }

        public SpecialCommFunctionAddElectronicsP3(
            ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper commServer,
            ZALVAREN.EddDtmSuite.Runtime.DtmContext context,
            CommFunctionOperations operation,
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData)
            : base(commServer, context, operation)
        {
            this.devData = devData;
            // The explicit cast requires the namespace to resolve to a P3Functions instance; any
            // other function set makes this throw InvalidCastException.
            func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            state = States.uploadStep1;
        }


        /// <summary>
        /// Returns true only when the additional electronics is visible for the current data. When
        /// a page parameter list is given, that list must also contain the electronics type
        /// parameter name; a null list skips that check. For example, visible but with the name
        /// missing from the list gives false.
        /// </summary>
        public bool UploadRequired(ArrayList pageParameterList)
        {
            DtmMethodArgument arg = new DtmMethodArgument(devData, context);
            if (func.AddElectronicsVisible(arg)) 
            {
                if (pageParameterList != null)
                {
                    if (!pageParameterList.Contains(func.GetParNameAddElectronicsType())) return false;
                }
                return true;
            }
            return false;
        }

        public override void DoJob()
        {
            switch(state)
            {
                // On the first call, requests three items numbered 1 to 3, whose index numbers
                // depend on the device type; the same numbers are used below to read each reply.
                case States.uploadStep1:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ElectronicsInformationAdditionalElectronics, context.DeviceTypeId));
                    comm.AddParameterG3(2, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.HardwareVersionAdditionalElectronics, context.DeviceTypeId));
                    comm.AddParameterG3(3, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SoftwareVersionAdditionalElectronics, context.DeviceTypeId));
                    this.state = States.uploadStep1Wait;
                    break;
                case States.uploadStep1Wait:
                    // When PollAsync returns false the state stays unchanged, so the next DoJob
                    // call polls again.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // A nonzero status skips every write and leaves success unset, but the job
                        // still ends as done.
                        if (commStatus == 0)
                        {
                            // Item 1 layout is a 32-bit serial number followed by two 16-bit
                            // values; GetDataStructG3 fills the elements of the passed array.
                            ZALVAREN.EddDtmSuite.Runtime.CommPacket.VvoStructElement[] f = new ZALVAREN.EddDtmSuite.Runtime.CommPacket.VvoStructElement[3];
                            f[0] = new CommPacket.VvoStructElement("sno", "ULONG");
                            f[1] = new CommPacket.VvoStructElement("variant", "UWORD");
                            f[2] = new CommPacket.VvoStructElement("index", "UWORD");
                            comm.GetDataStructG3 (1, ref f);
                            devData.GetVariable(func.GetParNameAddElectronicsSerialNo()).ValueLong = f[0].GetDataUInt32;
                            devData.GetVariable(func.GetParNameAddElectronicsVariant()).ValueInt = f[1].GetDataUInt16;
                            devData.GetVariable(func.GetParNameAddElectronicsVariantIndex()).ValueInt = f[2].GetDataUInt16;
                            devData.GetVariable(func.GetParNameAddElectronicsSerialNo()).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            devData.GetVariable(func.GetParNameAddElectronicsVariant()).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            devData.GetVariable(func.GetParNameAddElectronicsVariantIndex()).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                            // Item 2 is four bytes, which DeviceVersionInfo turns into the
                            // hardware version text.
                            f = new CommPacket.VvoStructElement[4];
                            f[0] = new CommPacket.VvoStructElement("sy", "UBYTE");
                            f[1] = new CommPacket.VvoStructElement("fun", "UBYTE");
                            f[2] = new CommPacket.VvoStructElement("err", "UBYTE");
                            f[3] = new CommPacket.VvoStructElement("cu", "UBYTE");
                            comm.GetDataStructG3 (2, ref f);
                            DeviceVersionInfo info = new DeviceVersionInfo(f[0].GetDataByte, f[1].GetDataByte, f[2].GetDataByte, f[3].GetDataByte);
                            devData.GetVariable("AddElectronicsHardwareVersion").ValueStr = info.ToString();
                            devData.GetVariable("AddElectronicsHardwareVersion").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                            // Item 3 is read as five bytes; the version text is built from the
                            // first four, as for the hardware version.
                            f = new CommPacket.VvoStructElement[5];
                            f[0] = new CommPacket.VvoStructElement("sy", "UBYTE");
                            f[1] = new CommPacket.VvoStructElement("fun", "UBYTE");
                            f[2] = new CommPacket.VvoStructElement("err", "UBYTE");
                            f[3] = new CommPacket.VvoStructElement("cu", "UBYTE");
                            f[4] = new CommPacket.VvoStructElement("build", "UBYTE");
                            comm.GetDataStructG3 (3, ref f);
                            info = new DeviceVersionInfo(f[0].GetDataByte, f[1].GetDataByte, f[2].GetDataByte, f[3].GetDataByte);
                            devData.GetVariable("AddElectronicsSoftwareVersion").ValueStr = info.ToString();
                            devData.GetVariable("AddElectronicsSoftwareVersion").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                            success = true;
                        }
                        // Reached once the packet completes, whatever the status, so later DoJob
                        // calls do nothing.
                        state = States.done;
                        commFunctionState = CommJob.JobStates.done;
                    }
                    break;
            }
        }

        /// <summary>
        /// Releases the packet only if one was created; a job cancelled before its first DoJob has
        /// no packet.
        /// </summary>
        public override void Cancel()
        {
            if (comm != null) comm.Release();
        }
    }
}
