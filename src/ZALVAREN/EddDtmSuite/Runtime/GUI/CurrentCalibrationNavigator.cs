/*
 * Navigator for the current-output calibration assistant. It runs four steps in a fixed order:
 * stepIntro, stepPt1, stepPt2, then final, which is marked as last. getPageControl creates a fresh
 * page for the current step name and falls back to a generic page for unknown names. The navigator
 * also keeps the method argument and a UserInputDistance string that starts at "0".
 */
using DevDaten = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class CurrentCalibrationNavigator : AssiNavigator
    {
        private DtmMethodArgument arg;
        string userInputDistance;

        public CurrentCalibrationNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData)
        {
            arg = assiData;
            this.assistentType = assistentType;
            picturePanelHeight = 200;
            labelId = "asmith_sId_349";
            userInputDistance = "0";
            downloadRequest = AssiNavigator.DownloadRequestMode.no;
        }

        protected override DevDaten.AssiStep getFirstStep(object assiData)
        {
            DtmMethodArgument args = assiData as DtmMethodArgument;

            DevDaten.AssiStep step = null;


            // The intro step is created whatever the assistant type is.
            step = new DevDaten.AssiStep("stepIntro", 1, "");

            return step;
        }
        protected override DevDaten.AssiStep getNextStep(object assiData)
        {
            DtmMethodArgument args = assiData as DtmMethodArgument;

            DevDaten.AssiStep step = null;


            switch (CurrentStep.Name)
            {
                case "stepIntro":
                    // Step numbers continue from the current step: stepIntro 1, stepPt1 2, stepPt2
                    // 3, final 4.
                    step = new DevDaten.AssiStep("stepPt1", CurrentStep.No + 1, "");
                    break;

                case "stepPt1":
                    step = new DevDaten.AssiStep("stepPt2", CurrentStep.No + 1, "");
                    break;

                case "stepPt2":
                    step = new DevDaten.AssiStep("final", CurrentStep.No + 1, "");
                    step.LastStep = true;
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
                case "stepIntro":
                    return new CurrentCalibrationIntro();
                case "stepPt1":
                    // Both calibration points use the same page class, each time as a new
                    // instance.
                    return new CurrentCalibrationUserInput();
                case "stepPt2":
                    return new CurrentCalibrationUserInput();
                case "final":
                    return new CurrentCalibrationFinal();
                default :
                    return new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All.genericPage();
            }
        }

        /// <summary>
        /// Read and written as a string. Its initial value is "0".
        /// </summary>
        public string UserInputDistance
        {
            get { return userInputDistance; }
            set { userInputDistance = value; }
        }

    }
}
