using DevDaten = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Device test and proof test assistants of the print menu. The device test and the SIL proof
    /// test run the test on the device and show and print its result on one page; the proof test of
    /// the point level switches first simulates each switching output and the state, then the test.
    /// </summary>
    public class MetrologyNavigator : AssiNavigator
    {
        private DtmMethodArgument arg;

        public MetrologyNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            arg = assiData;
            // the test writes nothing the data set would have to take over
            downloadRequest = AssiNavigator.DownloadRequestMode.no;
        }

        protected override DevDaten.AssiStep getFirstStep(object assiData)
        {
            if (assistentType == "StartProofAssistent")
                return new DevDaten.AssiStep("MetrologyAssistentSimuOutputPoint", 1, "");
            DevDaten.AssiStep step = new DevDaten.AssiStep("MetrologyAssistentOnlineDiagnostic", 1, "");
            step.LastStep = true;
            return step;
        }

        protected override DevDaten.AssiStep getNextStep(object assiData)
        {
            DevDaten.AssiStep step = null;
            switch (CurrentStep.Name)
            {
                case "MetrologyAssistentSimuOutputPoint":
                    // the point functions tell whether a second switching output follows
                    arg.WizardData = CurrentStep;
                    arg.ValueToCheck = "MetrologyAssistentSimuOutput2Point";
                    P3PointFunctions point = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as P3PointFunctions;
                    step = new DevDaten.AssiStep(point.MetrologyAssistentBranchAction(arg) ? "MetrologyAssistentSimuOutput2Point" : "MetrologyAssistentDeviceStatePoint", CurrentStep.No + 1, "");
                    break;
                case "MetrologyAssistentSimuOutput2Point":
                    step = new DevDaten.AssiStep("MetrologyAssistentDeviceStatePoint", CurrentStep.No + 1, "");
                    break;
                case "MetrologyAssistentDeviceStatePoint":
                    step = new DevDaten.AssiStep("MetrologyAssistentOnlineDiagnostic", CurrentStep.No + 1, "");
                    step.LastStep = true;
                    break;
            }
            return step;
        }

        protected override int MaxSteps
        {
            get { return assistentType == "StartProofAssistent" ? 4 : 1; }
        }

        public override IPageInterface getPageControl()
        {
            switch (CurrentStep.Name)
            {
                case "MetrologyAssistentSimuOutputPoint":
                case "MetrologyAssistentSimuOutput2Point":
                    return new MetrologyAssistentSimuOutputPoint();
                case "MetrologyAssistentDeviceStatePoint":
                    return new MetrologyAssistentDeviceStatePoint();
                case "MetrologyAssistentOnlineDiagnostic":
                    // the P4 devices have their own final page (it also takes the SIL proof test's result)
                    if (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) is PulsP4Functions)
                        return new SetupAssistFinalPageP4();
                    return new MetrologyAssistentOnlineDiagnostic();
                default:
                    return null;
            }
        }
    }
}
