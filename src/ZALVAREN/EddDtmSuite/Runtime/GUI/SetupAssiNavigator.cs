/*
 * Runs the quick setup wizard as a fixed chain of steps. getFirstStep starts at "deviceData" with
 * number 1. getNextStep builds each later step from the name of the base's current step and adds
 * one to its number. getPageControl turns the current step name into a new page and refreshes the
 * "step n of m" text that CurrentPageInfo returns. The total m comes from maxStep, which MaxStep
 * can change and MaxSteps reports to the base.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Wizard navigator for the quick setup of the pulse/guided radar devices: device data,
    /// application, adjustment, false signal suppression and linearisation.
    /// </summary>
    public class SetupAssiNavigator : AssiNavigator
    {
        /// <summary>
        /// Five, matching the named steps that have a page; MaxSteps and the page info text both
        /// read this field.
        /// </summary>
        int maxStep = 5;
        /// <summary>
        /// Stays empty until getPageControl is called for the first time.
        /// </summary>
        string currentPageInfo = "";

        public SetupAssiNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            this.downloadRequest = DownloadRequestMode.no;
        }

        protected override AssiStep getFirstStep(object assiData)
        {
            this.labelId = "";
            return new AssiStep("deviceData", 1, "");
        }

        protected override AssiStep getNextStep(object assiData)
        {
            AssiStep newAssiStep = null;
            // Each case links one name to the next, e.g. current "application" with No 2 gives
            // "adjustment" with No 3; an unlisted name gives null.
            switch (base.CurrentStep.Name)
            {
                case "deviceData":
                    newAssiStep = new AssiStep("application", base.CurrentStep.No + 1, "");
                    break;
                case "application":
                    newAssiStep = new AssiStep("adjustment", base.CurrentStep.No + 1, "");
                    break;
                case "adjustment":
                    newAssiStep = new AssiStep("falseSignal", base.CurrentStep.No + 1, "");
                    break;
                case "falseSignal":
                    newAssiStep = new AssiStep("linearisation", base.CurrentStep.No + 1, "");
                    // The linearisation step is flagged as the last one, so it is reached as step
                    // 5.
                    newAssiStep.LastStep = true;
                    break;
                case "linearisation":
                    // "final" would get number 6, and getPageControl has no page for that name.
                    newAssiStep = new AssiStep("final", base.CurrentStep.No + 1, "");
                    break;
            }
            return newAssiStep;
        }

        protected override int MaxSteps
        {
            get { return this.maxStep; }
        }

        public override IPageInterface getPageControl()
        {
            // "step n of m", refreshed each time a page is requested
            currentPageInfo = dictionary.Text("editor_sId_120104_144753", base.CurrentStep.No.ToString(), this.maxStep.ToString());
            // Each call returns a fresh page; any name not listed, including "final", gives null.
            switch (base.CurrentStep.Name)
            {
                case "deviceData": return new DeviceDataPage();
                case "application": return new ApplicationPage();
                case "adjustment": return new AdjustmentInterfacePage();
                case "falseSignal": return new FalseSignalPage();
                case "linearisation": return new LinearisationPage();
                default: return null;
            }
        }

        /// <summary>
        /// Number of the current step.
        /// </summary>
        public new int CurrentStep
        {
            // This property hides the base's step object, so inside this class the object is
            // reached only through base.CurrentStep.
            get { return base.CurrentStep.No; }
        }

        public int MaxStep
        {
            get { return maxStep; }
            // A new value shows up in the page info text only on the next getPageControl call.
            set { maxStep = value; }
        }

        public string CurrentPageInfo
        {
            get { return currentPageInfo; }
        }
    }
}
