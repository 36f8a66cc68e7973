/*
 * Picks its step chain from assistentType. The new and edit wizards run trendType, trendModus and
 * trendFinal, numbered 1 to 3. The info wizard opens directly on trendFinal as step 1, flagged as
 * the last step. Every step carries blockNo as text, so the pages work on the same block.
 * getPageControl maps each name to a new page.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Wizard navigator for the trend blocks: a new or edited trend goes through the trend type,
    /// then the recording mode, and ends on the summary; the info wizard shows the summary only.
    /// </summary>
    public class TrendAssiNavigator : AssiNavigator
    {
        public TrendAssiNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            // Sets the base's picture panel height for these pages.
            picturePanelHeight = 200;
        }

        protected override AssiStep getFirstStep(object assiData)
        {
            AssiStep firstStep = null;
            // Any other assistentType leaves the first step null.
            if (assistentType == "StartNewTrendAssistent" || assistentType == "StartEditTrendAssistent")
                firstStep = new AssiStep("trendType", 1, null, blockNo.ToString());
            if (assistentType == "StartInfoTrendAssistent")
            {
                firstStep = new AssiStep("trendFinal", 1, null, blockNo.ToString());
                firstStep.LastStep = true;
            }
            return firstStep;
        }

        protected override AssiStep getNextStep(object assiData)
        {
            AssiStep nextStep = null;
            // Here CurrentStep is the base's step object, because this class does not hide it.
            switch (CurrentStep.Name)
            {
                case "trendType":
                    nextStep = new AssiStep("trendModus", CurrentStep.No + 1, null, blockNo.ToString());
                    break;
                case "trendModus":
                    nextStep = new AssiStep("trendFinal", CurrentStep.No + 1, null, blockNo.ToString());
                    // The flag goes on trendFinal, so the new and edit wizards end at step 3.
                    nextStep.LastStep = true;
                    break;
            }
            return nextStep;
        }

        protected override int MaxSteps
        {
            // Matches the longest chain; the info wizard uses only one of these steps.
            get { return 3; }
        }

        public override IPageInterface getPageControl()
        {
            switch (CurrentStep.Name)
            {
                case "trendType":
                    return new TrendType();
                case "trendModus":
                    return new TrendModus();
                case "trendFinal":
                    return new MetFinal();
            }
            // Unknown step names have no page.
            return null;
        }
    }
}
