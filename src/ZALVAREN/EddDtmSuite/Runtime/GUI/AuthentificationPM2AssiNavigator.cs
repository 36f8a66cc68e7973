using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Navigator of the plicsmobile's access code assistants started from its Bluetooth and network access pages: one step,
    /// the page that writes the new Bluetooth access code or the network access code (PSK) to the device.
    /// </summary>
    public class AuthentificationPM2AssiNavigator : AssiNavigator
    {
        private string assistentType;

        public AuthentificationPM2AssiNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData)
        {
            this.picturePanelHeight = 200;
            labelId = "Jdoe_sId_160920_071239";
            this.assistentType = assistentType;
            this.downloadRequest = DownloadRequestMode.no;
        }

        protected override ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep getFirstStep(object assiData)
        {
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep step = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep(
                assistentType == "StartAuthentificationPskPM2Assistent" ? "psk" : "blePin", 1, "");
            step.LastStep = true;
            return step;
        }

        protected override ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep getNextStep(object assiData)
        {
            return null;
        }

        protected override int MaxSteps
        {
            get { return 1; }
        }

        public override IPageInterface getPageControl()
        {
            if (CurrentStep.Name == "psk")
                return new AuthentificationPskPM2();
            return new AuthentificationBlePinPM2();
        }
    }
}
