namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Quick setup of the FMCW radar sensors: the additional settings page of the Bar80 quick setup, with the FMCW header.
    /// </summary>
    public class AdditionalPageFmcw : AdditionalPageBar80
    {
        protected override bool initPage()
        {
            bool ok = base.initPage();
            labelHeader.Text = "Quick Setup (Zusätzliche Einstellungen)";
            return ok;
        }
    }
}
