namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// The escaped VVO parameters (a VVO parameter number is one byte) by which a P2 sensor gives its data by type: its
    /// details texts, in blocks of 16 characters under [line, column, block] (CommJobDeviceDetails; the hardware exchange
    /// writes the same texts back to escaped 116, CommJobHwExchangeP2.addDetailTxt), and the signed and unsigned bytes
    /// and floats of the DC measurement (CommJobDcMeasPlics).
    /// </summary>
    public enum DeviceDataTypes
    {
        ICM_STRING = 116,
        ICM_INTEGER8 = 15,
        ICM_UNSIGNED8 = 16,
        ICM_FLOAT = 17
    }
}
