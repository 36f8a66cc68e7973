namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Values collected across the calibration pages; the counts, weight and pulse pages shown by
    /// both CalibrationNavigatorTrac and CalibrationNavigator read and write them through this.
    /// </summary>
    public interface ICalibrationNavigator
    {
        string CalibrationWeight { get; set; }
        int CalibrationWeightUnitId { get; set; }
        string CalibrationTime { get; set; }
        string CalibrationCounts { get; set; }
        string CalibrationSpeed { get; set; }
        string CalibrationLength { get; set; }
        int CalibrationLengthUnitId { get; set; }
        string TaraDifference { get; set; }
        string CountAverage { get; set; }
    }
}
