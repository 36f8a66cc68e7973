/*
 * Decides the steps of the dielectric assistant and the page control for each step, depending on
 * whether the context platform is "P3". On P3 the sequence is step1 followed by step2 as the last
 * step, using DielectricCalculateActionP3 and DielectricCalculateResultP3. On any other platform
 * step1 is the last step and shows DielectricCalculateAction. The constructor also chooses the
 * header label id and, on P3 only, classifies the application as Interface or BulkSolid through
 * P3PulsFlexFunctions. ErValue is a read-write number that starts at 2 and is held on the
 * navigator.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime;




namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class DielectricCalculateNavigator : AssiNavigator
    {

        /// <summary>
        /// Kept so that the step and page methods can check the platform after construction.
        /// </summary>
        DtmMethodArgument arg;

        public DielectricCalculateNavigator(DtmMethodArgument assiData, String assistentType)
            : base(assiData, assistentType)
        {
            arg = assiData;
            // The same platform test appears in getFirstStep, getNextStep and getPageControl, and
            // all of them must agree for the steps to line up with their pages.
            if (arg.Context.Plattform == "P3")
            {
                labelId = "jdoe_sId_120430_114206";
                P3PulsFlexFunctions p3PulsFlexFunctions = new P3PulsFlexFunctions();
                if (p3PulsFlexFunctions.IsInterfaceApp(arg))
                {
                    applicationP3 = ApplicationP3.Interface;
                }
                else
                {
                    applicationP3 = ApplicationP3.BulkSolid;
                }
            }
            else
                labelId = "jdoe_sId_234"; 
        }

        /// <summary>
        /// Returns the first step of the assi
        /// </summary>
        /// <param name="assiData">Calculation data which can be used for automatic assis</param>
        /// <returns>To store on myself (class DielectricCalculateNavigator).CurrentStep.</returns>
        protected override AssiStep getFirstStep(Object assiData)
        {
            AssiStep step = null;

            // Any other assistant type gets a null first step.
            if (assistentType == "StartDielectricAssistent")
            {
                step = new AssiStep("step1", 1, "");

                // Without the last-step flag, non-P3 runs would wait for a step that getNextStep
                // never produces.
                if (arg.Context.Plattform != "P3")
                    step.LastStep = true;
            }
            return step;
        }
        /// <summary>
        /// Getting the next step of the assi control
        /// </summary>
        protected override AssiStep getNextStep(Object assiData)
        {
            AssiStep nextStep = null;
            // Returning null means there is no further step, which happens after step2, for
            // unknown names, and after step1 off P3.
            switch (CurrentStep.Name)
            {
                case "step1":
                    {
                        if (arg.Context.Plattform == "P3")
                        {
                            // The step number is derived from the current one, so step2 is
                            // numbered 2.
                            nextStep = new AssiStep("step2", CurrentStep.No + 1, "");
                            nextStep.LastStep = true;
                        }
                    }
                    break;
                case "step2":

                    break;
                default:
                    break;
            }
            return nextStep;
        }
        /// <summary>
        /// maxsteps
        /// </summary>
        protected override int MaxSteps
        {
            get
            {
                // Two steps is the P3 path, while other platforms only run step1.
                return 2;
            }
        }
        /// <summary>
        /// Returning the pagecontrol belonging to the currentstep
        /// </summary>
        /// <returns>IPageInterface</returns>
        public override IPageInterface getPageControl()
        {
            // These names must match the ones created in getFirstStep and getNextStep, and an
            // unknown name gives no page.
            switch (CurrentStep.Name)
            {
                case "step1":
                {
                    if (arg.Context.Plattform == "P3")
                        return new DielectricCalculateActionP3();

                    return new DielectricCalculateAction();
                }
                case "step2":
                {
                    return new DielectricCalculateResultP3();
                }
                default: return null;
            }
        }

        public enum ApplicationP3
        {
            /// <summary>
            /// Interface-Application
            /// </summary>
            Interface,
            /// <summary>
            /// Bulk-Solid-Application
            /// </summary>
            BulkSolid
        }

        /// <summary>
        /// Assigned only on P3, so on other platforms it keeps the enum default, which is Interface
        /// because it is the first member.
        /// </summary>
        private ApplicationP3 applicationP3;


        public ApplicationP3 Application
        {
            get
            {
                return this.applicationP3;
            }

        }

                
        /// <summary>
        /// Holds 2 until a caller sets it through ErValue.
        /// </summary>
        private double erValue = 2;
        public double ErValue
        {
            get
            {
                return this.erValue;
            }
            set
            {
                this.erValue = value;
            }
        }

    }
}
