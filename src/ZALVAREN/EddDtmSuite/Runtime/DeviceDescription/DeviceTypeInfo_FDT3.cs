namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// The FDT3 settings of a device type, written as the child element FDT3 of DeviceTypeInfo.
    /// </summary>
    public class DeviceTypeInfo_FDT3
    {
        public DeviceTypeInfo_FDT3 Clone()
        {
            return (DeviceTypeInfo_FDT3)this.MemberwiseClone();
        }
    }
}
