/*
 * Builds a fixed description of a simple device as two matching collections, a Parameters list and
 * an InstanceVariables set. Each of the eleven entries is added to both in the same order, with
 * the same name string and data type, so names and positions line up between the two outputs. Nine
 * entries use the Ascii type, DeviceUnit uses Int and MeasRangeMax uses Real. Nothing is stored
 * beyond the two out arguments, so each call yields new, independent objects.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace MultiView
{
    /// <summary>
    /// Holds no state; its single static method is all of its behaviour.
    /// </summary>
    public class SimpleDeviceData
    {
        /// <summary>
        /// Both out arguments are always assigned with objects created during this call, so callers
        /// never share collections between calls.
        /// </summary>
        public static void GenerateDeviceData(out Parameters parList, out InstanceVariables devData)
        {
            parList = new Parameters();
            devData = new InstanceVariables();

            // The same variable is reused for every entry, but each block assigns a new Parameter
            // before setting Name and DtmDataType, so entries already in the list are not changed.
            Parameter par;

            par = new Parameter();
            par.Name = "DeviceTag";
            par.DtmDataType = InstanceVariables.InstanceDataTypes.Ascii;
            parList.Items.Add(par);
            // The name and type here repeat those of the Parameter just added; changing one
            // without the other leaves the two collections out of step.
            InstanceVariable devTagVar = new InstanceVariable("DeviceTag", InstanceVariables.InstanceDataTypes.Ascii);
            devData.Variables.Add(devTagVar);

            par = new Parameter();
            par.Name = "SubDeviceType";
            par.DtmDataType = InstanceVariables.InstanceDataTypes.Ascii;
            parList.Items.Add(par);
            InstanceVariable typeVar = new InstanceVariable("SubDeviceType", InstanceVariables.InstanceDataTypes.Ascii);
            devData.Variables.Add(typeVar);

            par = new Parameter();
            par.Name = "Serialnumber";
            par.DtmDataType = InstanceVariables.InstanceDataTypes.Ascii;
            parList.Items.Add(par);
            InstanceVariable serialnumberVar = new InstanceVariable("Serialnumber", InstanceVariables.InstanceDataTypes.Ascii);
            devData.Variables.Add(serialnumberVar);

            par = new Parameter();
            par.Name = "DeviceName";
            par.DtmDataType = InstanceVariables.InstanceDataTypes.Ascii;
            parList.Items.Add(par);
            InstanceVariable deviceNameVar = new InstanceVariable("DeviceName", InstanceVariables.InstanceDataTypes.Ascii);
            devData.Variables.Add(deviceNameVar);

            par = new Parameter();
            par.Name = "PowerSupply";
            par.DtmDataType = InstanceVariables.InstanceDataTypes.Ascii;
            parList.Items.Add(par);
            InstanceVariable powerSupplyVar = new InstanceVariable("PowerSupply", InstanceVariables.InstanceDataTypes.Ascii);
            devData.Variables.Add(powerSupplyVar);

            par = new Parameter();
            par.Name = "HartAddress";
            par.DtmDataType = InstanceVariables.InstanceDataTypes.Ascii;
            parList.Items.Add(par);
            InstanceVariable hartAddressVar = new InstanceVariable("HartAddress", InstanceVariables.InstanceDataTypes.Ascii);
            devData.Variables.Add(hartAddressVar);


            par = new Parameter();
            par.Name = "FirmwareVersion";
            par.DtmDataType = InstanceVariables.InstanceDataTypes.Ascii;
            parList.Items.Add(par);
            InstanceVariable firmwareVersionVar = new InstanceVariable("FirmwareVersion", InstanceVariables.InstanceDataTypes.Ascii);
            devData.Variables.Add(firmwareVersionVar);

            par = new Parameter();
            par.Name = "DtmVersionCreation";
            par.DtmDataType = InstanceVariables.InstanceDataTypes.Ascii;
            parList.Items.Add(par);
            InstanceVariable dtmVersionCreationVar = new InstanceVariable("DtmVersionCreation", InstanceVariables.InstanceDataTypes.Ascii);
            devData.Variables.Add(dtmVersionCreationVar);

            // This name is spelled with "DTM" in capitals, unlike DtmVersionCreation above, and
            // the string must stay identical in both collections.
            par = new Parameter();
            par.Name = "DTMVersionLastSave";
            par.DtmDataType = InstanceVariables.InstanceDataTypes.Ascii;
            parList.Items.Add(par);
            InstanceVariable dtmVersionLastSaveVar = new InstanceVariable("DTMVersionLastSave", InstanceVariables.InstanceDataTypes.Ascii);
            devData.Variables.Add(dtmVersionLastSaveVar);

            // The type changes from Ascii here: DeviceUnit is stored as Int in both the parameter
            // and the variable.
            par = new Parameter();
            par.Name = "DeviceUnit";
            par.DtmDataType = InstanceVariables.InstanceDataTypes.Int;
            parList.Items.Add(par);
            InstanceVariable deviceUnitVar = new InstanceVariable("DeviceUnit", InstanceVariables.InstanceDataTypes.Int);
            devData.Variables.Add(deviceUnitVar);

            // MeasRangeMax is the last entry and the only one of the Real type.
            par = new Parameter();
            par.Name = "MeasRangeMax";
            par.DtmDataType = InstanceVariables.InstanceDataTypes.Real;
            parList.Items.Add(par);
            InstanceVariable measRangeMaxVar = new InstanceVariable("MeasRangeMax", InstanceVariables.InstanceDataTypes.Real);
            devData.Variables.Add(measRangeMaxVar);
        }
    }
}
