/*
 * Runs the device trend assistant with a page flow chosen by platform and measuring type. The
 * constructor sets isP3 from the context platform and isProTrac from the sub-device id. These
 * flags decide both the step sequence and which page classes getPageControl creates. P3 and
 * proTrac devices go through step1, step2 and stepFinal. All other devices insert step3 before
 * stepFinal. A first step exists only for the "StartDeviceTrendAssistent" type.
 */
using DevDaten = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class DeviceTrendNavigator : AssiNavigator
    {
        /// <summary>
        /// Both flags are set once in the constructor and read by getNextStep and getPageControl.
        /// </summary>
        internal bool isP3 = false;
        internal bool isProTrac = false;
        
        public DeviceTrendNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            DtmMethodArgument args = assiData;
            // The platform here is read directly from the context, and it also selects the header
            // text id.
            if (args.Context.Plattform == "P3")
            {
                isP3 = true;
                labelId = "jdoe_sId_176";
            }
            else
            {
                isP3 = false;
                labelId = "2146";
            }
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(args.Context.DeviceTypeId);
            // isProTrac is true only for the proTrac measuring type of the parsed device type id.
            if (deviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                isProTrac = true;
            else
                isProTrac = false;
        }

        protected override DevDaten.AssiStep getFirstStep(object assiData)
        {
            DtmMethodArgument args = assiData as DtmMethodArgument;

            DevDaten.AssiStep step = null;

            // Any other assistant type gets a null first step.
            if (assistentType == "StartDeviceTrendAssistent")
            {
                step = new DevDaten.AssiStep("step1", 1, "");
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
                    step = new DevDaten.AssiStep("step2", CurrentStep.No + 1, "");
                    break;
                case "step2":
                    // Example: a P3 device goes from step2 (No 2) straight to stepFinal (No 3). A
                    // standard device goes through step3 (No 3) to stepFinal (No 4).
                    if (isP3 || isProTrac)
                    {
                        step = new DevDaten.AssiStep("stepFinal", CurrentStep.No + 1, "");
                        step.LastStep = true;
                    }
                    else
                    {
                        step = new DevDaten.AssiStep("step3", CurrentStep.No + 1, "");
                    }
                    break;
                case "step3":
                    step = new DevDaten.AssiStep("stepFinal", CurrentStep.No + 1, "");
                    step.LastStep = true;
                    break;
            }

            return step;
        }

        protected override int MaxSteps
        {
            // Reports 3 for every variant, including the four-step standard flow.
            get { return 3; }
        }

        public override IPageInterface getPageControl()
        {
            // isP3 is checked first, so a P3 device with the proTrac measuring type gets the P3
            // pages.
            if (isP3)
            {
                switch (CurrentStep.Name)
                {
                    case "step1":
                        return new DeviceTrendP3Page1();
                    case "step2":
                        return new DeviceTrendP3Page2();
                    case "stepFinal":
                        return new DeviceTrendPageFinal();
                }
            }
            else
            {
                if (isProTrac)
                {
                    switch (CurrentStep.Name)
                    {
                        case "step1":
                            return new DeviceTrendProTracPage1();
                        case "step2":
                            return new DeviceTrendProTracPage2();
                        case "stepFinal":
                            return new DeviceTrendPageFinal();
                    }
                }
                else
                {
                    switch (CurrentStep.Name)
                    {
                        case "step1":
                            return new DeviceTrendPage1();
                        case "step2":
                            return new DeviceTrendPage2();
                        case "step3":
                            return new DeviceTrendPage3();
                        case "stepFinal":
                            return new DeviceTrendPageFinal();
                    }
                }
            }
            // Reached for step names the chosen variant has no page for, for example step3 on a P3
            // device.
            return null;

        }
    }
}
