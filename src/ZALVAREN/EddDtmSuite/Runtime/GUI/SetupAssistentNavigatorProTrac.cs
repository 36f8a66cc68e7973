/*
 * Runs the ProTrac setup assistant as a state machine. getNextStep starts from the name of the
 * current step and walks through a chain of named check states until one of them yields an
 * AssiStep to show. getPageControl then turns that step's name into the page control to display.
 * Whether a state produces a step depends on device variables and on ProTracFunctions checks, so
 * pages for absent options are skipped. Page definitions loaded in the constructor are looked up
 * by name, and loops over several inputs keep their position in the step's BlockNo from one call
 * to the next.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Collections.Generic;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using Applications = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ProTracFunctions.Applications;
using ProtracDeviceClass = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ProTracFunctions.ProtracDeviceClass;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Declares the setup assitent for ProTrac. Which pages needs to be shown during the assitent.
    /// </summary>
    /// <remarks>
    /// The navigator is derived form the AssiNavigator. You need to override:
    /// - getFirstStep(): Declare the first step.
    /// - getNextStep(): Declare the next step.
    /// - getPageControl(): Load a page for the specific assitent step.
    /// </remarks>
    public class SetupAssistentNavigatorProTrac : AssiNavigator
    {
        /// <summary>
        /// Set by getPageControl only when a sensor-selection step is shown. It holds the
        /// application of the most recent such step and keeps that value while later steps are
        /// shown.
        /// </summary>
        public Applications SlaveInputApplication;
        /// <summary>
        /// Page definitions for the device context, loaded in the constructor. getNextStep looks up
        /// pages here by name, for example "Relay", "TempComp" or "InputStandardize".
        /// </summary>
        Pages pgs;
        /// <summary>
        /// Argument kept from construction. getNextStep uses its own local arg, cast from its
        /// assiData parameter, instead of this field.
        /// </summary>
        private DtmMethodArgument arg;
        /// <summary>
        /// Index of the input a step refers to. It starts as the argument's BlockNo and is
        /// overwritten by getNextStep whenever it enters a per-input step; for the sensor
        /// assistants it becomes j minus the digit variable.
        /// </summary>
        public int InputNo;

        /// <summary>
        /// Keeps the argument and assistant type, sets the label id, takes the starting input
        /// number from the argument's BlockNo, and loads the page definitions for the argument's
        /// context.
        /// </summary>
        public SetupAssistentNavigatorProTrac(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            arg = assiData;
            this.assistentType = assistentType;
            labelId = "authorA_sId_20";
            InputNo = arg.BlockNo;

            // getNextStep calls getPageByName on this object for every step that is backed by a
            // page definition.
            pgs = DtmMethodsBase.LoadPagesDefinition(arg.Context);
        }

        /// <summary>
        /// Clears the cancel message (empty text, flag false) and lets getNextStep choose the first
        /// visible step. When CurrentStep is null, that walk begins at the empty step name.
        /// </summary>
        protected override AssiStep getFirstStep(Object assiData)
        {
            SetCancelMsgSettings("", false);
            return getNextStep(assiData);
        }

        /// <summary>
        /// Finds the step that follows CurrentStep. Every case either builds nextStepInfo, which
        /// ends the loop, or only sets stepName to the next check state and loops again. Check
        /// states that show nothing are therefore passed through within a single call. The order
        /// is: application selection, sensor assistants for summation, norm, vapor and X-ray, the
        /// input pages, background radiation, adjustment, damping, temperature compensation,
        /// outputs, and finally the standardization loop that ends with ProTracFinal.
        /// </summary>
        protected override AssiStep getNextStep(Object assiData)
        {
            // This local shadows the field of the same name and is the only argument used for the
            // checks below.
            DtmMethodArgument arg = assiData as DtmMethodArgument;
            AssiStep nextStepInfo = null;
            String stepName = "";
            int stepNo = 1;
            Page pg = null;
            int j = 0; // Step Counter for Multiple pages i.e Inputs

            // With no current step the walk starts at the empty name. Otherwise it starts at the
            // current step's name, and j resumes from that step's BlockNo so that per-input loops
            // continue where they stopped.
            if (CurrentStep != null)
            {
                stepName = CurrentStep.Name;
                stepNo = CurrentStep.No + 1;
                // An empty BlockNo leaves j at 0. Any other value must parse as an integer.
                if (CurrentStep.BlockNo != "") j = int.Parse(CurrentStep.BlockNo);
            }

            #region Loacl Variables Declarations

            // Used only in OutputCheck, where its bus type decides whether the current output page
            // is shown.
            ZalvarenSubDeviceId subDevID = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ProTracFunctions pcf = new ProTracFunctions();

            #endregion

            // The loop ends as soon as a case assigns nextStepInfo. Cases that only rename
            // stepName act as transitions and cost no extra page.
            do
            {
                switch (stepName)
                {
                    case "":
                        #region Select application or CommunicationMaster
                        // A communication master that passes the service check first gets the
                        // communication member page. All other devices go straight to application
                        // selection.
                        if (pcf.IsCommunicationMaster(arg))
                        {
                            if (pcf.IsZalvarenService(arg))
                                nextStepInfo = new AssiStep("AssInputCommMember", 1, "AssCommunicationMember");
                            else
                                nextStepInfo = new AssiStep("AssApplicationSel", 1, "AssApplicationSel");
                        }
                        else
                        {
                            nextStepInfo = new AssiStep("AssApplicationSel", 1, "AssApplicationSel");
                        }
                            
                        break;
                        #endregion
                        
                     case "AssInputCommMember" :
                        // After the communication member page, application selection always
                        // follows.
                        nextStepInfo = new AssiStep("AssApplicationSel", CurrentStep.No + 1, "AssApplicationSel");
                        break;

                    case "AssApplicationSel":
                        #region Enter input options if selected application is for inputs
                        // The input options page is shown only when IsInputPossible holds.
                        // Otherwise the summation check follows directly.
                        if (pcf.IsInputPossible(arg))
                            nextStepInfo = new AssiStep("AssInputOptions", CurrentStep.No + 1, "");
                        else
                            stepName = "CheckSummation";
                        break;
                        #endregion

                    case "AssInputOptions":
                        // After the input options, the sensor-assistant checks begin.
                        stepName = "CheckSummation";
                        j = -1;   // Start with 0
                        break;

                    case "BackgroundRadiationCheck":
                        #region Check Background Radiation

                        // From here on the cancel message is switched on with this text id.
                        // Earlier steps run with the setting cleared by getFirstStep.
                        SetCancelMsgSettings("authorC_sId_171213_111739", true);
                        if (pcf.BackgroundRadiationVisible(arg))
                        {
                            // The background radiation page always refers to input 0.
                            InputNo = 0;
                            pg = pgs.getPageByName("BackgroundRadiation");
                            nextStepInfo = new AssiStep("BackgroundRadiation", CurrentStep.No + 1, pg, InputNo.ToString());
                        }
                        else
                        {
                            // When the page is hidden, the page's own step name is reused as if
                            // the page had just been left, so the adjustment choice follows
                            // without showing it.
                            stepName = "BackgroundRadiation";
                            j = -1;
                        }

                        break;
                        #endregion

                    case "InputSourceType":
                        // InputSourceType is the page reached at the end of the input-function
                        // part. Leaving it leads to the background radiation check.
                        stepName = "BackgroundRadiationCheck";

                        break;

                    case "BackgroundRadiation":
                        #region Check Adjustment
                        // The general adjustment page takes precedence. Only when it is hidden
                        // does ApplicationTypeSel pick a specific adjustment page.
                        if (pcf.AssiAdjustmentVisible(arg))
                        {
                            pg = pgs.getPageByName("Adjustment");
                            nextStepInfo = new AssiStep("Adjustment", CurrentStep.No + 1, pg);
                        }
                        else
                        {
                            // With ApplicationTypeSel 3 or 8 the one point page is shown, with the
                            // xRayAlarm value the X-ray point page. Any other value gets the
                            // linearization page if it is visible, or else moves on to finalApp.
                            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
                            {
                                // 1 Point adjustment
                                case 3:
                                case 8:
                                    pg = pgs.getPageByName("Adj1Point");
                                    nextStepInfo = new AssiStep("Adj1Point", CurrentStep.No + 1, pg);
                                    break;

                                case (int)Applications.xRayAlarm:
                                    pg = pgs.getPageByName("AdjPointXRay");
                                    nextStepInfo = new AssiStep("AdjPointXRay", CurrentStep.No + 1, pg);
                                    break;

                                default:
                                    // Check if a linearization is possible
                                    if (pcf.AssiAdjustmentLinearizationVisible(arg))
                                    {
                                        pg = pgs.getPageByName("AdjLinearization");
                                        nextStepInfo = new AssiStep("AdjLinearization", CurrentStep.No + 1, pg);
                                    }
                                    else
                                    {
                                        // j is reset together with the move to finalApp, as it is
                                        // at every other transition into a new part of the walk.
                                        stepName = "finalApp";
                                        j = -1;
                                    }
                                    break;
                            }
                        }
                        break;
                        #endregion

                    case "Adjustment":
                        #region Check Adjustment Linearization
                        // Linearization follows the adjustment page only when it is visible and
                        // ApplicationTypeSel is not 5. Otherwise the walk moves on to finalApp.
                        if (pcf.AssiAdjustmentLinearizationVisible(arg) && !(arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 5))
                        {
                            pg = pgs.getPageByName("AdjLinearization");
                            nextStepInfo = new AssiStep("AdjLinearization", CurrentStep.No + 1, pg);
                        }
                        else
                        {
                            stepName = "finalApp";
                            j = -1;
                        }
                        break;
                        #endregion

                    case "AdjLinearization":
                    case "AdjPointXRay":
                    case "Adj1Point":
                        #region After adjusment. Step for inputs continues or finish of Assisten
                        // Each of the three adjustment pages leads to the same join point,
                        // finalApp.
                        stepName = "finalApp";
                        j = -1;
                        break;
                        #endregion

                    case "CheckSummation":
                        #region Start Assistent für input sensors

                        // Weigh-class devices count weighScaleSumSlave inputs, and all other
                        // devices count summationSlave inputs. With at least one such input, the
                        // matching sensor-selection step is shown; getPageControl picks its page
                        // by this step name.
                        if (pcf.GetDeviceClass(arg.Context.DeviceTypeId) == ProtracDeviceClass.weigh)
                        {
                            if (pcf.GetInputCount(Applications.weighScaleSumSlave, arg.Variables) > 0)
                            {
                                nextStepInfo = new AssiStep("StartProtracInputAssistentWeighSumm", CurrentStep.No + 1, "AssApplicationSel");
                            }
                            else
                            {
                                stepName = "CheckNormCompensation";
                                j = -1;
                            }
                        }
                        else
                        {
                            if (pcf.GetInputCount(Applications.summationSlave, arg.Variables) > 0)
                            {
                                nextStepInfo = new AssiStep("StartProtracInputAssistentSumm", CurrentStep.No + 1, "AssApplicationSel");
                            }
                            else
                            {
                                stepName = "CheckNormCompensation";
                                j = -1;
                            }
                        }
                        break;
                        #endregion

                    case "StartProtracInputAssistentSumm":
                    case "StartProtracInputAssistentWeighSumm":
                        #region After Assistent is runned, continue.
                        // Once either summation sensor assistant is left, the norm compensation
                        // check follows.
                        stepName = "CheckNormCompensation";
                        j = -1;
                        break;
                        #endregion

                    case "CheckNormCompensation":
                        #region Start Assistent für input sensors

                        // The norm compensation sensor assistant is offered only when at least one
                        // normCompensation input is counted.
                        if (pcf.GetInputCount(Applications.normCompensation, arg.Variables) > 0)
                        {
                            nextStepInfo = new AssiStep("StartProtracInputAssistentNorm", CurrentStep.No + 1, "AssApplicationSel");
                        }
                        else
                        {
                            stepName = "CheckVapor";
                            j = -1;
                        }
                        break;
                        #endregion

                    case "StartProtracInputAssistentNorm":
                        #region After Assistent is runned, continue.
                        // After the norm sensor assistant, the vapor check follows.
                        stepName = "CheckVapor";
                        j = -1;
                        break;
                        #endregion

                    case "CheckStd":
                        #region Start InputStandardize

                        // Loop over stdSlave inputs. Every transition into CheckStd sets j to -1,
                        // so the first pass shows input 0. With two inputs, j runs 0 and 1, and at
                        // j = 2 the final step follows.
                        j += 1;
                        // j = StepCounter
                        if (j < pcf.GetInputCount(Applications.stdSlave, arg.Variables))
                        {
                            InputNo = j;
                            pg = pgs.getPageByName("InputStandardize");
                            nextStepInfo = new AssiStep("InputStandardize", CurrentStep.No + 1, pg, InputNo.ToString());
                        }
                        else
                        {
                            // LastStep marks ProTracFinal as the end of the assistant.
                            // getPageControl shows SetupAssFinal for it.
                            nextStepInfo = new AssiStep("ProTracFinal", CurrentStep.No + 1, "");
                            nextStepInfo.LastStep = true;
                        }
                        break;
                        #endregion

                    case "InputStandardize":
                        #region Check to inizialize next InputStandardize-Step

                        // InpAutostandardizeDig decides whether input 0 gets a sensor assistant.
                        // With 0, every input gets one at InputNo j. With a nonzero value, input 0
                        // is skipped and each later input gets InputNo j minus that value; for
                        // value 1 and j = 2, InputNo is 1.
                        if (arg.Variables.GetVariable("InpAutostandardizeDig").ValueInt == 0 || j > 0)
                        {
                            InputNo = j - arg.Variables.GetVariable("InpAutostandardizeDig").ValueInt;
                            nextStepInfo = new AssiStep("StartProtracInputAssistentStd", CurrentStep.No + 1, "AssApplicationSel");
                            // BlockNo stores j so that the next call resumes the loop at j + 1
                            // through CheckStd.
                            nextStepInfo.BlockNo = j.ToString();
                        }
                        else
                        {
                            // The sensor assistant is skipped for input 0 here. CheckStd then
                            // increments j to 1.
                            stepName = "CheckStd";
                        }
                        break;
                        #endregion

                    case "StartProtracInputAssistentStd":
                        #region After Assistent is runned, continue.
                        // j is not reset here. It comes back from this step's BlockNo, so CheckStd
                        // moves on to the next input.
                        stepName = "CheckStd";
                        break;
                        #endregion

                    case "CheckVapor":
                        #region Start Assistent für input sensors

                        // The vapor sensor assistant always refers to input 0 and is offered only
                        // when a vaporCompensation input is counted.
                        if (pcf.GetInputCount(Applications.vaporCompensation, arg.Variables) > 0)
                        {
                            InputNo = 0;
                            nextStepInfo = new AssiStep("StartProtracInputAssistentVapor", CurrentStep.No + 1, "AssApplicationSel");
                        }
                        else
                        {
                            stepName = "CheckXRay";
                            j = -1;
                        }
                        break;
                        #endregion

                    case "StartProtracInputAssistentVapor":
                        #region After Assistent is runned, continue.
                        // After the vapor sensor assistant, the X-ray loop starts with j at -1.
                        stepName = "CheckXRay";
                        j = -1;
                        break;
                        #endregion

                    case "CheckXRay":
                        #region Start InputXRayAlarm

                        // Loop over xRayAlarm inputs, built like the standardization loop. With
                        // three inputs, j runs 0 to 2, and at j = 3 the temperature check follows.
                        j += 1;
                        // j = StepCounter
                        if (j < pcf.GetInputCount(Applications.xRayAlarm, arg.Variables))
                        {
                            InputNo = j;
                            pg = pgs.getPageByName("InputXRayAlarm");
                            nextStepInfo = new AssiStep("InputXRayAlarm", CurrentStep.No + 1, pg, InputNo.ToString());
                        }
                        else
                        {
                            stepName = "InputTemperatureCheck";
                        }
                        break;
                        #endregion

                    case "InputXRayAlarm":
                        #region Check to inizialize next InputXRayAlarm-Step

                        // InpXRayDig works like InpAutostandardizeDig. With value 1, input 0 shows
                        // only the alarm page, and for j = 1 the sensor assistant gets InputNo 1 -
                        // 1 = 0.
                        if (arg.Variables.GetVariable("InpXRayDig").ValueInt == 0 || j > 0)
                        {
                            InputNo = j - arg.Variables.GetVariable("InpXRayDig").ValueInt;
                            nextStepInfo = new AssiStep("StartProtracInputAssistentXRay", CurrentStep.No + 1, "AssApplicationSel");
                            // BlockNo carries j so that CheckXRay continues with the next input
                            // after the sensor assistant.
                            nextStepInfo.BlockNo = j.ToString();
                        }
                        else
                        {
                            stepName = "CheckXRay";
                        }
                        break;
                        #endregion

                    case "StartProtracInputAssistentXRay":
                        #region After Assistent is runned, continue.
                        // j is restored from this step's BlockNo on the next call, so the loop
                        // advances rather than restarting.
                        stepName = "CheckXRay";
                        break;
                        #endregion

                    case "InputTemperatureCheck":
                        #region Check if Temperature is needed
                        // The temperature input page is shown only when OptTempcomp is 1, and
                        // always for input "0".
                        if (arg.Variables.GetVariable("OptTempcomp").ValueInt == 1)
                        {
                            pg = pgs.getPageByName("InputTemperature");
                            nextStepInfo = new AssiStep("InputTemperature", CurrentStep.No + 1, pg, "0");
                        }
                        else
                            stepName = "InputFlowMeterCheck";
                        break;
                        #endregion

                    case "InputTemperature":
                        #region After InputTemperature. Continue.
                        // After the temperature input, the flow meter check follows whether or not
                        // the page was shown.
                        stepName = "InputFlowMeterCheck";
                        break;
                        #endregion

                    case "InputFlowMeterCheck":
                        #region Check if Flowmeter Correction is needed

                        // The flow meter page is shown only for ApplicationTypeSel 4.
                        if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 4)
                        {
                            pg = pgs.getPageByName("InputFlowMeter");
                            nextStepInfo = new AssiStep("InputFlowMeter", CurrentStep.No + 1, pg, "0");
                        }
                        else
                            stepName = "InputMoistCheck";                        
                        break;
                        #endregion
                    
                    case "InputFlowMeter":
                        #region After InputFlowMeter. Continue if flow inputs are available.
                        // Leaving the flow meter page requires at least one entry in InpFlowList.
                        SelectionList inputList = pcf.InpFlowList(arg);

                        if (inputList.Items.Count > 0)
                        
                            stepName = "InputMoistCheck";
                        
                        else
                        {
                            // With an empty list, an info text is shown and the walk returns to
                            // InputFlowMeterCheck. While ApplicationTypeSel is still 4, that shows
                            // the flow meter page again.
                            arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("authorB_sId_351"));
                            stepName = "InputFlowMeterCheck";
                        }
                        break;
                        #endregion

                    
                    case "InputMoistCheck":

                        #region Check if Moisture Reference Sensor is needed
                        // The moisture reference page needs IsCompatibleVersion for "H", IsNotSIL,
                        // and OptMoistcomp equal to 1. Any failed check moves on to process speed.
                        if (pcf.IsCompatibleVersion("H", arg.Variables) && pcf.IsNotSIL(arg))
                        {
                            if (arg.Variables.GetVariable("OptMoistcomp").ValueInt == 1)
                            {
                                pg = pgs.getPageByName("InputMoist");
                                nextStepInfo = new AssiStep("InputMoist", CurrentStep.No + 1, pg, "0");
                            }
                            else
                                stepName = "InputProcessSpeedCheck";
                        }
                        else
                            stepName = "InputProcessSpeedCheck";
                        break;
                        #endregion

                    case "InputMoist":
                        #region After Reference Moisture. Continue.
                        stepName = "InputProcessSpeedCheck";
                        break;
                        #endregion

                    case "InputProcessSpeedCheck":
                        #region Check if Process Speed Input is needed
                        // The process speed input page is shown only for ApplicationTypeSel 5, the
                        // same value that skips linearization after the adjustment page.
                        if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 5)
                        {
                            pg = pgs.getPageByName("InputProcessSpeed");
                            nextStepInfo = new AssiStep("InputProcessSpeed", CurrentStep.No + 1, pg, "0");
                        }
                        else
                            stepName = "InputFunctionInfoCheck";
                        break;
                        #endregion

                    case "InputProcessSpeed":
                        #region After Inputs. Continue.
                        stepName = "InputFunctionInfoCheck";
                        break;
                        #endregion

                    case "InputFunctionInfoCheck":
                        #region Check if Inputs Functions needed
                        // Input function pages are offered only when the device functions for the
                        // context's namespace report online. The info page additionally needs
                        // InputsVisible.
                        if (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace).IsOnline(arg))
                        {
                            if (pcf.InputsVisible(arg))
                                nextStepInfo = new AssiStep("InputFunctionInfo", CurrentStep.No + 1, "");
                            else
                                stepName = "InputFunctionFinishCheck";
                        }
                        else
                            stepName = "InputFunctionFinishCheck";
                        break;
                        #endregion

                    case "InputFunctionInfo":
                        #region After Input Function Info. Continue.
                        stepName = "InputFunctionFinishCheck";
                        break;
                        #endregion

                    case "InputFunctionFinishCheck":

                        #region Check if Inputs Functions needed
                        // Online devices get the input function finish page. Offline devices skip
                        // it and go straight to the source type page.
                        if (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace).IsOnline(arg))
                        {
                            nextStepInfo = new AssiStep("InputFunctionFinish", CurrentStep.No + 1, "");
                        }
                        else
                        {
                            pg = pgs.getPageByName("SourceType");
                            nextStepInfo = new AssiStep("InputSourceType", CurrentStep.No + 1, pg);
                        }
                        break;
                        #endregion

                    case "InputFunctionFinish":
                        #region After Input Function Finish. Continue.
                        pg = pgs.getPageByName("SourceType");
                        // Both ways out of the input-function part end on the same source type
                        // page.
                        nextStepInfo = new AssiStep("InputSourceType", CurrentStep.No + 1, pg);
                        break;
                        #endregion

                    case "finalApp":
                        // finalApp is the join point after the adjustment part. It leads to the
                        // damping check.
                        stepName = "IntegCheck";
                        break;

                    case "IntegCheck":
                        #region Check if Integ is available

                        // The Integ page is shown when DampingVisible holds.
                        if (pcf.DampingVisible(arg))
                        {
                            pg = pgs.getPageByName("Integ");
                            nextStepInfo = new AssiStep("Integ", CurrentStep.No + 1, pg);                            
                        }
                        else
                        {
                            stepName = "TempCompCheck";
                        }
                        break;
                        #endregion

                    case "Integ":
                        // After Integ, the temperature compensation check follows.
                        stepName = "TempCompCheck";
                        break;

                    case "TempCompCheck":
                        #region Temerature Compensation Page

                        // The temperature compensation page depends on InpTemperatureVisible.
                        if (pcf.InpTemperatureVisible(arg))
                        {
                            pg = pgs.getPageByName("TempComp");
                            nextStepInfo = new AssiStep("TempComp", CurrentStep.No + 1, pg);                         
                        }
                        else
                        {
                            stepName = "OutputCheck";
                        }
                        break;
                        #endregion

                    case "TempComp":
                        // After TempComp, the output check follows.
                        stepName = "OutputCheck";
                        break;

                    case "OutputCheck":
                        #region Check if Output is available

                        if (pcf.OutputVisible(arg))
                        {
                            // With outputs visible, pb and ff bus types skip the Stromausgang page
                            // and go to Relay if it is visible. Other bus types show Stromausgang
                            // first, and its successor checks the relay.
                            if (subDevID.BusType == ZalvarenSubDeviceId.BusTypes.pb || subDevID.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                            {
                                if (pcf.RelayVisible(arg))
                                {
                                    pg = pgs.getPageByName("Relay");
                                    nextStepInfo = new AssiStep("Relay", CurrentStep.No + 1, pg);
                                }
                                else
                                {
                                    stepName = "CheckStd";
                                    j = -1;
                                }
                            }
                            else
                            {
                                pg = pgs.getPageByName("Stromausgang");
                                nextStepInfo = new AssiStep("Stromausgang", CurrentStep.No + 1, pg);
                            }
                        }
                        else
                        {
                            // Without outputs, relay and totalizer are skipped as well, and the
                            // standardization loop starts at j = -1.
                            stepName = "CheckStd";
                            j = -1;
                        }

                        break;
                        #endregion

                    case "Stromausgang":
                        #region Stromausgang
                        // Relay is shown only when RelayVisible holds. Otherwise the walk goes
                        // straight to the standardization loop.
                        if (pcf.RelayVisible(arg))
                        {
                            pg = pgs.getPageByName("Relay");
                            nextStepInfo = new AssiStep("Relay", CurrentStep.No + 1, pg);
                        }
                        else
                        {
                            stepName = "CheckStd";
                            j = -1;
                        }
                        break;
                        #endregion
                    
                    case "Relay":
                        #region After Relay
                        // Totalizer is reachable only through Relay, so a hidden relay page also
                        // skips the totalizer.
                        if (pcf.TotalizerVisible(arg))
                        {
                            pg = pgs.getPageByName("Totalizer");
                            nextStepInfo = new AssiStep("Totalizer", CurrentStep.No + 1, pg);
                        }
                        else
                        {
                            stepName = "CheckStd";
                            j = -1;
                        }
                        break;
                        #endregion

                    case "Totalizer":
                        // After the totalizer, the standardization loop starts. The -1 makes its
                        // first pass show input 0.
                        stepName = "CheckStd";
                        j = -1;
                        break;

                    case "final":
                        nextStepInfo = null;
                        break;
                }
            }
            while (nextStepInfo == null);

            // nextStepInfo is non-null here because the loop only exits once a step has been
            // built.
            return nextStepInfo;
        }

        /// <summary>
        /// Load the specific page for an assistent step.
        /// </summary>
        /// <returns></returns>
        public override IPageInterface getPageControl()
        {
            // All sensor-selection steps share AssSensorSelectionControl and differ only in the
            // SlaveInputApplication value set here. Every name not listed, including page-backed
            // steps such as Relay, Integ, Adj1Point or InputTemperature, gets genericPage.
            switch (CurrentStep.Name)
            {
                case "StartProtracInputAssistentSumm":
                    #region Input_Sensor Assistent Application Summation Preasure
                    // Overwritten on each sensor-selection step. The value remains set after the
                    // assistant moves on to other steps.
                    SlaveInputApplication = Applications.summationSlave;
                    return new AssSensorSelectionControl();
                #endregion

                case "StartProtracInputAssistentWeighSumm":
                        #region Input_Sensor Assistent Application Weigh Preasure
                        // Weigh devices reach this step from CheckSummation, so their sensor
                        // selection is tied to weighScaleSumSlave.
                        SlaveInputApplication = Applications.weighScaleSumSlave;
                        return new AssSensorSelectionControl();
                #endregion

                case "StartProtracInputAssistentXRay":
                    #region Input_Sensor Assistent Application XRay
                    // Reached once per X-ray input from InputXRayAlarm. InputNo was already set by
                    // getNextStep.
                    SlaveInputApplication = Applications.xRayAlarm;
                    return new AssSensorSelectionControl();
                #endregion

                case "StartProtracInputAssistentStd":
                    #region Input_Sensor Assistent Application Std
                    // Reached once per standardization input. InputNo was set in getNextStep as j
                    // minus InpAutostandardizeDig.
                    SlaveInputApplication = Applications.stdSlave;
                    return new AssSensorSelectionControl();
                #endregion

                case "StartProtracInputAssistentVapor":
                    #region Input_Sensor Assistent Application Vapor
                    SlaveInputApplication = Applications.vaporCompensation;
                    return new AssSensorSelectionControl();
                #endregion

                case "StartProtracInputAssistentNorm":
                    #region Input_Sensor Assistent Application Norm
                    SlaveInputApplication = Applications.normCompensation;
                    return new AssSensorSelectionControl();
                #endregion

                case "AssApplicationSel":
                    return new AssApplicationSel();

                // The step name and the control class differ here: AssInputCommMember shows
                // AssCommunicationMember.
                case "AssInputCommMember":
                    return new AssCommunicationMember();

                case "AssInputOptions":
                    return new AssInputOptions();

                case "InputStandardize":
                    return new InputStandardizePage();

                case "InputXRayAlarm":
                    return new InputXRayAlarmPage();

                case "AdjLinearization":
                    return new AdjLinearizationPage();

                case "AdjPointXRay":
                    return new AdjPointXRay();

                // ProTracFinal is the step that getNextStep marks with LastStep.
                case "ProTracFinal":
                    return new SetupAssFinal();

                case "InputFunctionInfo":
                    return new AssiInputFunctionInfo();

                case "InputFunctionFinish":
                    return new AssiInputFunctionFinish();

                case "TempComp":
                    return new TempCompPage();

                case "BackgroundRadiation":
                    return new AssBackgroundRadiationPage();

                case "InputSourceType": // Auswahl Source Typ BI oder EC
                    return new SourceType();

                // Fallback for every step name not listed above.
                default:
                    return new genericPage();
            }
        }

        /// <summary>
        /// Always returns 1, regardless of how many steps getNextStep produces.
        /// </summary>
        protected override int MaxSteps
        {
            get { return 1; }
        }

        /// <summary>
        /// Overrides without changing anything and returns the base navigator's value.
        /// </summary>
        public override AssiStep CurrentStepInfo
        {
            get
            {
                return base.CurrentStepInfo;
            }
        }
    }
}
