namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Names of the instance variables the assistant functions preset; callers use ToString() as the
    /// variable name.
    /// </summary>
    public enum DI2Variable
    {
        AbRelaisModeSel, AbSourceBlock, AbType, AbValueSel, ApplicationSel,
        EbSensorTypeSel, EbType, EbUnitSel, EbValueSel,
        FbAdjustDiffMaxPercent, FbAdjustDiffMinPercent, FbAdjustFormat, FbAdjustMaxPercent, FbAdjustMaxPhysical,
        FbAdjustMinPercent, FbAdjustMinPhysical, FbDensity, FbDensityUnitSel, FbDifferenceOrder, FbDkValue,
        FbIntegrationTime, FbLinearisationTypeSel, FbOptSuppressNegValues, FbScalingFormat, FbScalingMax,
        FbScalingMin, FbScalingUnitGroupSel, FbScalingUnitSel, FbSensorType, FbSourceBlock, FbSourceBlock2,
        FbSourceType, FbSourceType2, FbTag, FbType, FbUnitSel, FbValue2Sel, FbValueSel,
        FirmwareVersion, MaxRelaisCount, PlicscomPageIdSel
    }

    /// <summary>
    /// Unit codes of FbUnitSel/FbDensityUnitSel (the HART codes of UnitList).
    /// </summary>
    public enum FbUnitListAusw
    {
        m = 45,
        mm = 49,
        PERCENT = 57,
        kgDM3 = 96
    }

    /// <summary>
    /// Print format of FbAdjustFormat/FbScalingFormat: the number of decimals.
    /// </summary>
    public enum GTPrintFormatAusw
    {
        _1dec = 1,
        _3dec = 3
    }

    /// <summary>
    /// Source type of a function block: an input block (sensor) or another function block
    /// (as BlockDefFbStandard and BlockDefFbDifference set them).
    /// </summary>
    public enum FbSourceTypeAusw
    {
        Sensor = 1,
        MB_max = 2
    }

    /// <summary>
    /// FbOptSuppressNegValues; a new block starts with 0 (no suppression).
    /// </summary>
    public enum FbOptSuppressNegValuesAusw
    {
        no = 0
    }

    /// <summary>
    /// FbSourceBlock values that are not an input block number: 16 is the analogue (current)
    /// input, as the current input selection page writes it.
    /// </summary>
    public enum FbSourceBlockBase
    {
        AI = 16
    }
}
