/*
 * Drives a one-step input-selection assistant for ProTrac slave inputs. The constructor records
 * the assistant type and takes InputNo from the argument's block number. The single step is named
 * after the assistant type, and getPageControl switches on that name to choose the page. Before it
 * builds a sensor-selection page, it sets SlaveInputApplication, which that page reads back from
 * the navigator in its initPage, so the property must be set before the page is initialised.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class AssInputSelNavigator : SetupAssistentNavigatorProTrac
    {
        public AssInputSelNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            // The argument's block number becomes InputNo; the assistant type is also passed on to
            // the base constructor.
            DtmMethodArgument arg;
            arg = assiData;
            this.assistentType = assistentType;
            InputNo = arg.BlockNo;
        }
        protected override AssiStep getFirstStep(object assiData)
        {
            // The step name is the assistant type string, so getPageControl's switch on
            // CurrentStep.Name sees values such as "StartProtracInputAssistentSumm".
            AssiStep firstStep = new AssiStep(assistentType.ToString(), 1, "AssSensorSelectionControl");
            // Marking the first step as the last one makes the assistant end after this page, in
            // line with getNextStep returning null and MaxSteps being 1.
            firstStep.LastStep = true;

            return firstStep;
        }
        protected override AssiStep getNextStep(object assiData)
        {
            return null;
        }
        public override IPageInterface getPageControl()
        {
           
            // Each sensor-selection case sets the slave application before it creates the page.
            // The communication-member case leaves SlaveInputApplication unchanged, and an unknown
            // type returns null.
            switch (CurrentStep.Name) 
            {
                case "StartProtracInputAssistentSumm":
                    SlaveInputApplication = ProTracFunctions.Applications.summationSlave;
                    return new AssSensorSelectionControl();
                case "StartProtracInputAssistentWeighSumm":
                    SlaveInputApplication = ProTracFunctions.Applications.weighScaleSumSlave;
                    return new AssSensorSelectionControl();
                case "StartProtracInputAssistentNorm":
                    SlaveInputApplication = ProTracFunctions.Applications.normCompensation;
                    return new AssSensorSelectionControl();
                case "StartProtracInputAssistentXRay":
                    SlaveInputApplication = ProTracFunctions.Applications.xRayAlarm;
                    return new AssSensorSelectionControl();
                case "StartProtracInputAssistentStd":
                    SlaveInputApplication = ProTracFunctions.Applications.stdSlave;
                    return new AssSensorSelectionControl();
                case "StartProtracInputAssistentVapor":
                     SlaveInputApplication = ProTracFunctions.Applications.vaporCompensation;
                     return new AssSensorSelectionControl();
                case "StartProtracInputAssistentCommunicationMember":
                    return new AssCommunicationMember();

            }
            return null;
        }
       
    #region Properties
        protected override int MaxSteps
        {
            get { return 1; }
        }
        #endregion
    }
}
