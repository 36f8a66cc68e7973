namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>Values of the device variable ApplicationTypeLiquids.</summary>
    public enum ApplicationTypeLiquids { ApplicationTypeLiquids_0 = 0, ApplicationTypeLiquids_1 = 1, ApplicationTypeLiquids_2 = 2, ApplicationTypeLiquids_3 = 3, ApplicationTypeLiquids_4 = 4 }

    /// <summary>Values of the device variable MediumType.</summary>
    public enum MediumTypes { MediumTyp_1 = 1 }

    /// <summary>Values of MainCurrentOutput_Configuration_GradientType.</summary>
    public enum GradientTypes { GradientTypes_0 = 0 }

    /// <summary>Entries of the "probe length changed?" list of the device data page.</summary>
    public enum ProbeLengthDpS { UnchangedButRepeatFirbatorMapping = 1, ShortenedNoFirbatorIsland = 2 }
}
