/*
 * Drives a two-step assistant. The first step, step1, is followed by stepFinal, which is marked as
 * the last step. getPageControl maps each step name to the page shown for it. MaxSteps reports
 * two, to match this sequence.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using System.Windows.Forms;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

    /// <summary>
    /// Zusammenfassungsbeschreibung für EchoCurveStorageNavigator.
    /// </summary>
    public class EchoCurveStorageNavigator : AssiNavigator
    {
        #region ANWENDERDEFINIERTE METHODEN

        public EchoCurveStorageNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            DtmMethodArgument arg = assiData;
            // Sets the text id that the base navigator uses for this assistant's label.
            labelId = "msmith_sId_447";
        }

        protected override AssiStep getFirstStep(object assiData)
        {
            AssiStep firstStep = null;

            // The sequence always begins with step1, numbered 1.
            firstStep = new AssiStep("step1", 1, "");

            return firstStep;
        }


        protected override AssiStep getNextStep(object assiData)
        {
            DtmMethodArgument arg = assiData as DtmMethodArgument;
            AssiStep nextStep = null;

            // Only step1 has a successor; for any other current step, null is returned.
            switch (this.CurrentStep.Name)
            {
                #region DDU
                case "step1":
                    // The final step is numbered one higher than the current step, so from step1
                    // it becomes 2, which matches MaxSteps.
                    nextStep = new AssiStep("stepFinal", this.CurrentStep.No + 1, "");
                    nextStep.LastStep = true;
                    break;
                #endregion

            }
            return nextStep;
        }

        protected override int MaxSteps
        {
            get
            {
                return 2;
            }
        }

        public override IPageInterface getPageControl()
        {
            // Step names with no matching page return null instead of a page.
            switch (this.CurrentStep.Name)
            {
                case "step1":
                    {
                        return new DeviceTrendP3Page2();
                    }
                case "stepFinal":
                    {
                        return new DeviceTrendPageFinal();
                    }
                default:
                    return null;
            }
        }
        #endregion

    }
}
