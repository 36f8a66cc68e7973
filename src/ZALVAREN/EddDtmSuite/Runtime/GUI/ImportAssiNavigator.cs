/*
 * Runs the import assistant as a single step: the first step is named importSelection and is
 * already flagged as the last, no step follows it, and that step shows the selection page.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Wizard navigator for the import: the user chooses how the data is taken over; the choice
    /// stays in ImportSelection (oldStyle while nothing is chosen).
    /// </summary>
    public class ImportAssiNavigator : AssiNavigator
    {
        private DtmMethodsBase.ImportMode importSelection = DtmMethodsBase.ImportMode.oldStyle;

        public ImportAssiNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
        }

        public DtmMethodsBase.ImportMode ImportSelection
        {
            get { return importSelection; }
            set { importSelection = value; }
        }

        protected override AssiStep getFirstStep(object assiData)
        {
            AssiStep step = new AssiStep("importSelection", 1, "");
            // Flagging the only step as last matches MaxSteps of 1 and the null returned by
            // getNextStep.
            step.LastStep = true;
            return step;
        }

        protected override AssiStep getNextStep(object assiData)
        {
            return null;
        }

        protected override int MaxSteps
        {
            get { return 1; }
        }

        public override IPageInterface getPageControl()
        {
            // The page is picked by the step name set in getFirstStep, so the two strings must
            // stay equal; any other name gives no page.
            if (CurrentStep.Name == "importSelection")
                return new ImportControlSelections();
            return null;
        }
    }
}
