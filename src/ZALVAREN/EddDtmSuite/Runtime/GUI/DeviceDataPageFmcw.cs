namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Quick setup of the FMCW radar sensors: the device data page of the Bar80 quick setup, with the FMCW header and
    /// without the second electronics, which an FMCW sensor does not have.
    /// </summary>
    public class DeviceDataPageFmcw : DeviceDataPageBar80
    {
        protected override string uploadVariables
        {
            get { return "DeviceUnit,DeviceName,Serialnumber,DeviceTag,Pin"; }
        }

        protected override void updateSlaveActivation()
        {
            sgLabelSlaveActivation.Visible = false;
            buttonSlave.Visible = false;
        }

        protected override bool initPage()
        {
            bool ok = base.initPage();
            labelHeader.Text = "Quick Setup (Gerätekonfiguration)";
            return ok;
        }
    }
}
