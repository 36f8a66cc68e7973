/*
 * Runs a one-step assistant for changing the device address. The constructor picks the header text
 * id from the sub-device platform and turns off the download request. getFirstStep creates the
 * single step, already marked as last, but only for the "StartChangeAddressAssistent" type.
 * getNextStep then returns null, and getPageControl shows a ChangeAddressAction page for that
 * step.
 */
using DevDaten = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class ChangeAddressNavigator : AssiNavigator
    {
        public ChangeAddressNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            DtmMethodArgument args = assiData;
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(args.Context.DeviceTypeId);
            // The platform comes from the device type id parsed by ZalvarenSubDeviceId; only "P3"
            // gets its own header text id.
            if (deviceId.Plattform == "P3")
            {
                labelId = "jdoe_sId_120223_083119";
            }
            else
            {
                labelId = "jdoe_sId_239";
            }
            downloadRequest = AssiNavigator.DownloadRequestMode.no;
        }

        protected override DevDaten.AssiStep getFirstStep(object assiData)
        {
            DtmMethodArgument args = assiData as DtmMethodArgument;

            DevDaten.AssiStep step = null;

            // Any other assistant type gets a null first step.
            if (assistentType == "StartChangeAddressAssistent")
            {
                step = new DevDaten.AssiStep("step1", 1, "");
                step.LastStep = true;
            }
            return step;
        }
        protected override DevDaten.AssiStep getNextStep(object assiData)
        {
            DtmMethodArgument args = assiData as DtmMethodArgument;

            DevDaten.AssiStep step = null;

            switch (CurrentStep.Name)
            {
                case "step1":
                    // A null next step ends the assistant after its only page.
                    step = null;
                    break;
            }
            return step;
        }

        protected override int MaxSteps
        {
            get { return 1; }
        }
        public override IPageInterface getPageControl()
        {
            switch (CurrentStep.Name)
            {
                case "step1":
                    return new ChangeAddressAction();
                default :
                    return null;
            }
        }
    }
}
