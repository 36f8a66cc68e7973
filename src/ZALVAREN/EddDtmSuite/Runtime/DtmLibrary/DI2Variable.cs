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

    // The selections below are device codes no file states: each takes the next value free beside the values
    // already declared for the same variable (BlockDefFB/BlockDefEB/BlockDefAB enums and the ones above).

    /// <summary>EbSensorTypeSel of an input block.</summary>
    public enum EbSensorsAusw { KDU30 = 0, Durchstrahl_L = 1 }

    /// <summary>EbValueSel of the second input block (0 is the physical value).</summary>
    public enum EbValuesAppl_1Ausw { IU_200_INOX = 1 }

    /// <summary>FbSensorType of the interface, weight and transmission blocks (after BlockDefFB.SensorTypes).</summary>
    public enum FbSensorTypeTRschAusw { Trennschicht_1_2 = 17 }
    public enum FbSensorTypeGewAusw { Tr_Spezifisches_Gewicht = 18 }
    public enum FbSensorTypeBaseAusw { Durchstrahlung = 19 }

    /// <summary>FbSensorType of HART sensors the linearisation assistant checks the unit of.</summary>
    public enum DevVarSensorType { HART_DISTANCE = 25, HART_DISTANCE_TEMP = 26, HART_TDR_VEGAFLEX66 = 27, HART_TDR_VEGAFLEX26 = 28, HART_VEGASON62_D = 29 }

    /// <summary>FbSourceBlock values naming a HART dynamic variable (after FbSourceBlockBase.AI).</summary>
    public enum DevVarSourceBlock { PV_PVFTIME_TNAME = 17, PVFTIMEPLUS_CODE = 18 }

    /// <summary>FbType of a weight block (after BlockDefFB.FbApplications).</summary>
    public enum FbTypeAusw { Gewicht = 15 }

    /// <summary>FbLinearisationTypeSel: 0 is linear, as a new block starts.</summary>
    public enum FbLinearisationTypeAusw { Linear_physikalisch = 0 }

    /// <summary>FbValue2Sel of a difference block.</summary>
    public enum FbValue2AnwAusw { IDM_200_DIFF = 0 }
    public enum FbValue2BaseAusw { Diff_MIND1_g_cm2__MIND2_g_cm2 = 1 }

    /// <summary>AbValueSel of the current outputs (0 and 7 are set directly).</summary>
    public enum AbValuesDensityAusw { FB_1__MIND1 = 1, FB_3__MIND2 = 2 }

    /// <summary>FbScalingUnitGroupSel: 0 is the group a new block starts with.</summary>
    public enum FbUnitGroupAusw { Dimensionslos = 0 }

    /// <summary>FbDifferenceOrder.</summary>
    public enum FbDiffAusw { MIND2_minus_MIND1_g_cm2 = 0 }

    /// <summary>PlicscomPageIdSel: the display page the assistant presets.</summary>
    public enum PlicscomPageIdSel { PlicscomTemplateScreen_1_000__1_000__Mensuranzeige_klein__Anzeige_und_Grafik = 0 }

    /// <summary>ApplicationSel (after BlockDefFB.DeviceApplications).</summary>
    public enum ApplicationAusw { Flex_Anwendung = 4 }

    /// <summary>AbType of an output block not in BlockDefAB.AbTypes.</summary>
    public static class ZalvarenFunctionTypes
    {
        public enum AbTypes { TSS_Schreiberanschluss = 14 }
    }

    /// <summary>Unit groups ScalingUnitsList offers: 0 is the blank group (HART code 251).</summary>
    public static class DeviceVariableBasic
    {
        public enum DisplayFilter { DD_NONE = 0, DD_AII = 1, DD_DIF = 2 }
    }

    /// <summary>Sub device types with a special case in the sensor selection.</summary>
    public static class DtmSpecials
    {
        public enum MaxDeviceTypes { PMx81_PMC211_PMC51 = 0 }
    }
}
