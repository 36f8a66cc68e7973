namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// List of available printouts
    /// </summary>
    public enum PrintSelection
    {
        /// <summary>
        /// Standard printout with no special data selection.
        /// </summary>
        Default,

        /// <summary>
        /// Data for the linking system
        /// </summary>
        DataSystem,

        /// <summary>
        /// Data to the evaluation
        /// </summary>
        DataForStatistics
    }
}
