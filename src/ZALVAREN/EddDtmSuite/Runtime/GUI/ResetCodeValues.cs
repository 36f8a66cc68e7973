namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Reset ids handed (as text) to ResetInformationXml of the P3 function sets. The min/max
    /// band carries an offset of one above the case labels there (4001 is case 4000), 8001 is the
    /// HART configuration changed reset.
    /// </summary>
    public enum ResetCodeValues
    {
        ResetUserMinMaxLevelDistance = 4001,
        ResetUserMinMaxElectronicTemperature = 5001,
        ResetUserMinMaxInterfaceDistance = 5002,
        ResetUserMinMaxLevelReliability = 5003,
        ResetUserMinMaxInterfaceReliability = 5004,
        ResetUserMinMaxDielectricity = 5005,
        ResetUserMinMaxSensorTemperature = 5006,
        ResetUserMinMaxStaticPressure = 5007,
        ResetTotalizer1 = 5008,
        ResetTotalizer2 = 5009,
        ResetUserMinMaxLevelHeight = 5018,
        ResetAplPortStatistic = 5020,
        ResetHartDeviceState = 8001
    }
}
