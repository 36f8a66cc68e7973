namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System.Xml;

    /// <summary>
    /// Supplies the data of a dynamic item from its XML description.
    /// </summary>
    public delegate DynamicItemData GetMvItemData(XmlElement dynInfo, string itemName, DtmMethodArgument arg);

    /// <summary>
    /// Outcome of a device test run.
    /// </summary>
    public enum TestResult
    {
        /// <summary>
        /// execution do test completed and result means device is ok and has succeeded the test
        /// </summary>
        Success,
        
        /// <summary>
        /// execution do test completed and failed result means device is incorrect and did not succeeded the test
        /// </summary>
        Fail,
        
        /// <summary>
        /// execution do test cancelled or aborted
        /// </summary>
        NotTested
    }

    /// <summary>
    /// Kinds of data a service recording can hold; None selects nothing.
    /// </summary>
    public enum ServiceRecordingElement
    {
        None,
        ParameterBackup,
        Events,
        EchoCurves,
        ImpedanceCurve,
        Trend,
        PeakIndicators
    }

    public enum EnumImpedanceCurveXResolution
    {
        fine, coarse
    }

    public interface IAdjustLinearizationUnit
    {
        /// <summary>
        /// adjustmentUnitCode is the code of the unit the values are converted to.
        /// </summary>
        void AdjustValues(int adjustmentUnitCode);
    }
}
