namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Parameter status codes of a VVO answer (CommPacket.GetParameterStatus) that upDownloadItemP3
    /// explains with the parameter names. 132 is COMM_INVDATA as CommJobDeviceIdent/CommJobHwScan test it.
    /// </summary>
    public enum VvoErrorCodes
    {
        VvoErrorCode_Response_DataInvalid = 132,
        VvoErrorCode_Response_TooMuchData = 133,
        VvoErrorCode_MessageFragment_NotOk = 134,
        VvoErrorCode_Message_notOk = 135
    }
}
