/*
 * Drives a SIM card PIN assistant with two steps. The first step depends on the device type, and
 * the second step is always the last one. getFirstStep and getNextStep build AssiStep objects by
 * name. getPageControl reads the name of CurrentStep to pick the page to show, so the step names
 * used in the three methods must match. PmSimCardAssistentControl is a control that never reports
 * changed data.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.GUI;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class PmSimCardAssi : AssiNavigator
    {
        private int maxSteps;
        public int LastActionResult = 0;

        #region c'tor
        public PmSimCardAssi(DtmMethodArgument assiData, string assistentType)
            : base(assiData)
        {
            // Fixes the picture panel height, the label id and the step limit, and turns off
            // download requests for this assistant.
            this.picturePanelHeight = 200;
            labelId = "editor_sId_289";
            maxSteps = 1;
            this.downloadRequest = DownloadRequestMode.no;
        }
        #endregion		
        
        #region override AssiNavigator
        protected override AssiStep getFirstStep(object assiData)
        {
            
            DtmMethodArgument arg = assiData as DtmMethodArgument;
            AssiStep currentStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("pinInput", 1, "");
            // Devices for which IsPlicsMobile2 is true start on pinInputPM2, which getPageControl
            // maps to PmSimCardPinPM2. All other devices start on pinInput.
            if (DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId)) currentStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("pinInputPM2", 1, "");
            return currentStep;
        }

        protected override AssiStep getNextStep(object assiData)
        {
            DtmMethodArgument arg = assiData as DtmMethodArgument;
            AssiStep nextStep = null;
            String oldStepName = "";
            int oldStepNo = 1;

            // Without a current step, oldStepName stays empty. Otherwise both values come from
            // that step.
            if (this.CurrentStep != null)
            {
                oldStepName = this.CurrentStep.Name;
                oldStepNo = this.CurrentStep.No + 1;
            }

            do
            {
                switch (oldStepName)
                {
                    // Both first-step variants lead to the same second step. That step is numbered
                    // 2 and is flagged LastStep to end the sequence.
                    case "pinInput":
                    case "pinInputPM2":
                        nextStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("pinInputStep2", 2, "");
                        nextStep.LastStep = true;
                        break;
                }
            } while (nextStep == null);
            return nextStep;
        }

        #endregion

        #region abstraker base
        protected override int MaxSteps
        {
            get { return this.maxSteps; }
        }

        public override IPageInterface getPageControl()
        {
            // Each case must use a name that the step methods create. Any other name returns null,
            // so no page is shown.
            switch (CurrentStep.Name)
            {
                case "pinInput":
                    return new PmSimCardPin();
                case "pinInputPM2":
                    return new PmSimCardPinPM2();
                case "pinInputStep2":
                    return new PmSimCardStep2();
                default:
                    return null;
            }
        }
        #endregion
    }

    public class PmSimCardAssistentControl : AssistentMetPrControl
    {
        /// <summary>
        /// Always returns false, whatever the user enters.
        /// </summary>
        protected override bool getDataChanged()
        { 
            return false; 
        }
    }
}
