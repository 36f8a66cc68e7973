/*
 * Drives the step order of the tank wizard. getFirstStep always starts at the "selection" page,
 * and getNextStep picks each following page from the current step's name and, right after
 * selection, from the type of tank definition passed in. Tank kinds handled by the "center" step
 * go center, top, bottom; sphere and segment tanks each have one editing page. showAdjustmentPage
 * is fixed in the constructor and decides whether an adjustment page comes before the final result
 * page. maxSteps is reset when the wizard starts and set again once the tank kind is known, so the
 * reported step count matches the path taken.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	public class TankAssiNavigator : AssiNavigator
    {
        private int maxSteps;
        private bool showAdjustmentPage = true;

        public TankAssiNavigator(DtmMethodArgument assiData)
            : base(assiData)
        {
            // Keeps the argument's text dictionary for this navigator.
            dictionary = assiData.Dictionary;
            if (assiData.Context != null)
            {

                // An empty or "0" device type id skips the platform check, so the adjustment page
                // stays enabled.
                if ((assiData.Context.DeviceTypeId != "") && (assiData.Context.DeviceTypeId != "0"))
                {
                    ZalvarenSubDeviceId subDeviceIdMask = new ZalvarenSubDeviceId(assiData.Context.DeviceTypeId);

                    // Hides the adjustment page only on platform "P3" when the measuring type is
                    // not barDif.
                    if ((subDeviceIdMask.MeasType != ZalvarenSubDeviceId.MeasuringTypes.barDif)
                        && (subDeviceIdMask.Plattform == "P3"))
                        showAdjustmentPage = false;
                }
            }
            // Only a starting value; getFirstStep sets it to 5 when the wizard starts.
            maxSteps = 6;
        }


        protected override AssiStep getNextStep(object assiData)
        {
            LinCurveDefinition linCurveDefinition = assiData as LinCurveDefinition;
            AssiStep step = null;

            switch (CurrentStep.Name)
            {
                case "selection":
                    // Both of these definition types take the same path: center, top, bottom, then
                    // adjustment or result.
                    if ((assiData is TankDefinitionLy) || (assiData is TankDefinitionSt))
                    {
                        step = new AssiStep("center", CurrentStep.No + 1, "TankEditCenter");
                        // Counts selection, center, top, bottom and result, plus one for
                        // adjustment: 6 when it is shown, 5 when hidden.
                        maxSteps = 5 + ((showAdjustmentPage)?1:0);
                    }
                    if (assiData is TankDefinitionSphere)
                    {
                        step = new AssiStep("sphere", CurrentStep.No + 1, "TankEditCenter");
                        // Selection, sphere page and result, plus adjustment: 4 or 3 steps.
                        maxSteps = 3 + ((showAdjustmentPage) ? 1 : 0);
                    }
                    if (assiData is TankDefinitionSegment)
                    {
                        step = new AssiStep("segment", CurrentStep.No + 1, "TankEditSegment");
                        maxSteps = 3 + ((showAdjustmentPage) ? 1 : 0);
                    }

                    break;
                case "center":
                    step = new AssiStep("top", CurrentStep.No + 1, "TankEditCap");
                    break;
                case "top":
                    step = new AssiStep("bottom", CurrentStep.No + 1, "TankEditCap");
                    break;
                case "bottom":
                    // Step numbers keep counting from the current step, so the result page's
                    // number matches maxSteps on each path.
                    if (showAdjustmentPage)
                        step = new AssiStep("adjustment", CurrentStep.No + 1, "TankEditAdjustment");
                    else
                    {
                        step = new AssiStep("result", CurrentStep.No + 1, "TankEditResult");
                        // Marks the end of the wizard; every path ends on a "result" step flagged
                        // this way.
                        step.LastStep = true;
                    }
                    break;
                case "sphere":
                    if (showAdjustmentPage)
                        step = new AssiStep("adjustment", CurrentStep.No + 1, "TankEditAdjustment");
                    else
                    {
                        step = new AssiStep("result", CurrentStep.No + 1, "TankEditResult");
                        step.LastStep = true;
                    }
                    break;
                case "segment":
                    if (showAdjustmentPage)
                        step = new AssiStep("adjustment", CurrentStep.No + 1, "TankEditAdjustment");
                    else
                    {
                        step = new AssiStep("result", CurrentStep.No + 1, "TankEditResult");
                        step.LastStep = true;
                    }
                    break;
                case "adjustment":
                    step = new AssiStep("result", CurrentStep.No + 1, "TankEditResult");
                    step.LastStep = true;
                    break;
                // No step follows the result page; an unknown step name also yields null.
                case "result":
                    step = null;
                    break;
                default:
                    step = null;
                    break;
            }
            return step;
        }

        protected override AssiStep getFirstStep(object assiData)
        {
            // Placeholder count until the selection page fixes the tank kind in getNextStep.
            maxSteps = 5;
            return new AssiStep("selection", 1, "TankEditSelection");
        }

        protected override int MaxSteps
        {
            get { return maxSteps; }
        }

        public override IPageInterface getPageControl()
        {
            return null;
        }
    }

}
