namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Status markers of a trend point.
    /// </summary>
    internal static class PointInfo
    {
        /// <summary>
        /// Status of a point that holds no valid value: it is not drawn, not selected and not
        /// taken into the value statistics. It lies outside every status bit combination.
        /// </summary>
        public const int iIgnoreValue = -1;
    }
}
