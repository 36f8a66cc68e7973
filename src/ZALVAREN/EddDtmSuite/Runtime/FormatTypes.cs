namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Values of the "Format" parameter property that the dynamic value jobs format specially
    /// (same numbers as CommJobDynValuesP3: 4 VvsCodeFormat, 9 VARIANT_minMaxBitField, 11 VARIANT_timestamp).
    /// </summary>
    public enum FormatTypes
    {
        String = 4,
        StateDevice = 9,
        TimeDiff = 11
    }
}
