/*
 * Runs the offset correction wizard as a chain of named steps. getFirstStep starts at "step1",
 * getNextStep picks the next step from the current step's name, and getPageControl builds the page
 * for whichever step is current. On platform "P3" the chain goes from step2 straight to step4, so
 * "step3" is never shown. The properties expose the entered distance and the offset values on the
 * navigator, so they stay available across steps.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class OffsetCorrection : AssiNavigator
    {

        DtmMethodArgument arg;
        string userInputDistance;
        string userOffset;
        string oldOffset;
        bool calibrationChanged = false;
        
        public OffsetCorrection(DtmMethodArgument assiData, string assistentType)
            : base(assiData)
        {
            this.arg = assiData;
            this.assistentType = assistentType;
            this.picturePanelHeight = 200;
            labelId = "userB_sId_415";
            // The distance starts as "0" rather than null, so UserInputDistance returns a string
            // before anything sets it.
            userInputDistance = "0";
            this.downloadRequest = DownloadRequestMode.no;
        }

        protected override DeviceDescription.AssiStep getFirstStep(object assiData)
        {
            DtmMethodArgument argument = assiData as DtmMethodArgument;
            AssiStep step = null;
            step = new AssiStep("step1", 1, "");
            return step;
        }

        /// <summary>
        /// Each new step is numbered CurrentStep.No + 1, so numbers follow the path taken: off P3
        /// the steps are numbered step1..step5 = 1..5; on P3 they are step1=1, step2=2, step4=3,
        /// step5=4.
        /// </summary>
        protected override DeviceDescription.AssiStep getNextStep(object assiData)
        {
            DtmMethodArgument argument = assiData as DtmMethodArgument;
            AssiStep step = null;

            switch (CurrentStep.Name)
            {
                case "step1":
                    step = new AssiStep("step2", CurrentStep.No + 1, "");
                    break;
                case "step2":
                    // Both branches break inside the if/else, so control never falls through into
                    // the "step3" case.
                    if (argument.Context.Plattform == "P3")
                    {
                        step = new AssiStep("step4", CurrentStep.No + 1, "");
                        break;
                    }
                    else
                    {
                        step = new AssiStep("step3", CurrentStep.No + 1, "");
                        break;
                    }
                case "step3":
                    // Called with 2 before moving from step3 to step4.
                    setPrevStep(2);
                    step = new AssiStep("step4", CurrentStep.No+1, "");
                    break;
                case "step4":
                    // Stepping back is blocked from step4 onward, and step5 is flagged as the last
                    // step.
                    BlockStepBack = true;
                    step = new AssiStep("step5", CurrentStep.No + 1, "");
                    step.LastStep = true;
                    break;
                // Here step stays null, so no step follows step5; BlockStepBack is cleared again.
                case "step5":
                    BlockStepBack = false;
                break;
            }            
            return step;
        }

        /// <summary>
        /// Returns 1 whatever the number of steps in the chain.
        /// </summary>
        protected override int MaxSteps
        {
            get
            {
                return 1;
            }
        }

        public override IPageInterface getPageControl()
        {
            switch (CurrentStep.Name)
            {
                case "step1":
                    return new OffsetCorrectionPage1();
                case "step2":
                    return new OffsetCorrectionPage2();
                case "step3":
                    return new OffsetCorrectionPage3();
                case "step4":
                    return new OffsetCorrectionPage4();
                case "step5":
                    return new OffsetCorrectionPage5();
                // Any step name not listed falls back to a genericPage.
                default:
                    return new GUI.PageUc.All.genericPage();
            }
        }

        #region Properties
        public string UserInputDistance
        {
            get { return userInputDistance; }
            set { userInputDistance = value; }
        }

        public string OldOffset
        {
            get { return oldOffset; }
            set { oldOffset = value; }
        }

        public string UserOffset
        {
            get { return userOffset; }
            set { userOffset = value; }
        }

        public bool CalibrationChanged
        {
            get { return calibrationChanged; }
            set { calibrationChanged = value; }
        }
        #endregion
    }
}
