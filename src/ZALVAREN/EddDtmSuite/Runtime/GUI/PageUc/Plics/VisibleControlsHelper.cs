namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// What the curve view knows of the shown sensor (taken from its sensor info), to decide
    /// which curve and option controls it offers.
    /// </summary>
    public class VisibleControlsHelper
    {
        public bool IsFlex80 { get; set; }
        public bool IsPulsP3 { get; set; }
        public bool IsFmcwP3 { get; set; }
        public bool IsPuls2x { get; set; }
        public bool IsAura { get; set; }
        public bool IsAirG2 { get; set; }
        public bool IsPuls6x { get; set; }
        public bool IsSilFunctrionTestAvailable { get; set; }
    }
}
