namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// VVO parameters the P2 device details text read (CommJobDeviceDetails) and the DC
    /// measurement (CommJobDcMeasPlics) address by data type; used as parameter numbers.
    /// </summary>
    public enum DeviceDataTypes
    {
        ICM_STRING = 270,
        ICM_INTEGER8 = 271,
        ICM_UNSIGNED8 = 272,
        ICM_FLOAT = 273
    }
}
