namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Status codes of the P3 device details text loader (CommJobDeviceDetailsP3): Good as
    /// NetCommWrapper.VVOCommState.OK, the others follow the last VVOCommState value.
    /// </summary>
    public enum CommErrors
    {
        Good = 0,
        MessageIdxError = 7,
        DataIsError = 8,
        EmptyBuffer = 9,
        TimeOut = 10
    }
}
