namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Text ids of the curve view labels and results. The views hand the id (taken by nameof)
    /// to the dictionary, which looks the text up.
    /// </summary>
    public static class DtmIds
    {
        public const string YmlBehaelterhoehe = nameof(YmlBehaelterhoehe);
        public const string YmlDammwandabstand = nameof(YmlDammwandabstand);
        public const string YmlLaengeMesssonde = nameof(YmlLaengeMesssonde);
        public const string YmlNocurveloaded = nameof(YmlNocurveloaded);
        public const string YmlNocurveorscan = nameof(YmlNocurveorscan);
        public const string YmlNotPassedWithMedium = nameof(YmlNotPassedWithMedium);
        public const string YmlNotPassedWithoutMedium = nameof(YmlNotPassedWithoutMedium);
        public const string YmlPassedWithMedium = nameof(YmlPassedWithMedium);
        public const string YmlPassedWithoutMedium = nameof(YmlPassedWithoutMedium);
        public const string YmlSILFunctionTestMaxAdjustmentValue = nameof(YmlSILFunctionTestMaxAdjustmentValue);
        public const string YmlSicherheitsabstand = nameof(YmlSicherheitsabstand);
        public const string YmlSicherheitsabstandSondenende = nameof(YmlSicherheitsabstandSondenende);
        public const string YmlStorechospeicherWirksam = nameof(YmlStorechospeicherWirksam);
    }
}
