namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Status a dynamic value carries in its "status" attribute: the status byte the device sent
    /// with the value, 0 for a valid value.
    /// </summary>
    public enum DynValueStatus
    {
        STATUS_DATA_VALID = 0
    }
}
