namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// This specifies the type of the firmware update algorithm.
    /// </summary>
    public enum FirmwareUpdateAlgorithmType_e
    {
        /// <summary>
        /// The values are fixed explicitly, so existing members keep their numbers when new ones
        /// are added; add new ones at the end.
        /// </summary>
        dtUnknown = 0,
        dtConnect = 1,
        dtPlattform1Sensor = 2,
        dtPlattform2Sensor = 3,
        dtWell5x = 4,
        dtMET = 5,
        dtPlicsradioC = 6,
        dtPlicsradioRTD = 7,
        dtEP = 8,
        dtCOM558 = 9,
        dtViaControlfile = 10,
    }
}
