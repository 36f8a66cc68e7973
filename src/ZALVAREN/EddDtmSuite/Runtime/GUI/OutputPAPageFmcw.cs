namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Quick setup of the FMCW radar sensors: the output signal page of the Bar80 quick setup, with the FMCW header and the
    /// FMCW device's unit parameters.
    /// </summary>
    public class OutputPAPageFmcw : OutputPAPageBar80
    {
        protected override string unitParameters
        {
            get { return "ElectronicTemperatureValue_Unit"; }
        }

        protected override bool initPage()
        {
            bool ok = base.initPage();
            labelHeader.Text = "Quick Setup (Einstellung Ausgangssignal)";
            return ok;
        }
    }
}
