/*
 * Decides, for several device assistant wizards, whether a candidate page may follow the current
 * page, and builds unit-dependent note and label texts for the linearization and flow assistant
 * pages. Each branch method takes the current page from arg.WizardData.Name and the candidate page
 * from arg.ValueToCheck. It answers true or false from integer values read through arg.Variables,
 * from the device lock state, or from helper checks such as SetupAssistCompleteRangeValueCheck.
 * The branch methods themselves assign only a local result, so their answer depends on the
 * variable values at the moment of the call. The label methods turn a numeric unit code into unit
 * text through UnitList and combine it with localized dictionary text.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PulsP4Functions : P3FmcwFunctions
    {
        /// <summary>
        /// Routes the setup wizard. Result starts false and is set only when the current page and
        /// the candidate match a listed pair, so a null WizardData, an unknown page name or an
        /// unknown candidate all yield false. Within one case every if compares ValueToCheck with a
        /// different literal, so at most one assignment runs per call and the order of the ifs does
        /// not change the answer. Most pages pair a success target on check value 1 with
        /// SetupAssist_FunctionTestFalse for any other value, which makes those two outcomes
        /// exhaustive.
        /// </summary>
        [DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite betreten wird.")]
        [UsedVariables("SetupAssist_StringCheck,SetupAssist_ContinueTestActive,SetupAssist_SnrCheck,SetupAssist_FunctionTestCheck,Application_MediumType,SetupAssist_FunctionTestMode,SetupAssist_FunctionTestResult,SetupAssist_MeasuredValuesCheck,SetupAssist_ChainSelectionCheck,SetupAssist_MeasuringChainCheck,SetupAssist_ChangeValueSelection,SetupAssist_SwitchPointSelection,SetupAssist_SwitchPointBelowCheck,SetupAssist_SwitchPointAboveCheck,SetupAssist_RangeSelection")]
        [UsedFunctions("SetupAssistRangeValueFalseCheck,SetupAssistCompleteRangeValueCheck")]
        public bool SetupAssistBranchAction(DtmMethodArgument arg)
        {
            // This is the answer for any page pair not listed below; nothing resets it, so every
            // unmatched path returns false.
            bool result = false;
            // Without wizard data there is no current page to route from, so the method returns
            // false instead of dereferencing null.
            if (arg.WizardData != null)
            {
                switch (arg.WizardData.Name)
                {
                    // The start page splits on the device lock state alone. The two conditions are
                    // exact complements, so exactly one of SetupAssist_Pin and
                    // SetupAssist_StringIdentical is true for any lock state.
                    case "SetupAssist_StartInfo":
                        if ("SetupAssist_Pin" == arg.ValueToCheck)
                            result = (arg.Context.OnlineInfo.LockState == DeviceLockStates.parameterizationSIL);
                        if ("SetupAssist_StringIdentical" == arg.ValueToCheck)
                            result = (arg.Context.OnlineInfo.LockState != DeviceLockStates.parameterizationSIL);
                        break;

                    // StringCheck 1 advances, and 0, 2 or any other value routes to the failure
                    // page, so no value leaves both targets false.
                    case "SetupAssist_StringIdentical":
                        if ("SetupAssist_SnrIdentical" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt == 1);
                        if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt != 1);
                        break;

                    // The continue and verify targets both need SnrCheck 1 and split on
                    // ContinueTestActive being nonzero or zero, so they never hold together. The
                    // false-signal target reads only FalseSignalComplexAction_Performed, so it can
                    // be true at the same time as one of the others.
                    case "SetupAssist_SnrIdentical":
                        if ("SetupAssist_ContinueTest" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt != 0) 
                                    && (arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt == 1);
                        if ("SetupAssist_FalseSignal" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("FalseSignalComplexAction_Performed").ValueInt == 1);
                        if ("SetupAssist_VerifySafetyParams" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 0) 
                                    && (arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt == 1);
                        if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt != 1);
                        break;

                    // FunctionTestCheck 1 leads to parameter verification, and also to the
                    // false-signal page when that action was performed. Check 2 leads to changing
                    // values: ChangeValueSelection below 3, including 0 or negative values, picks
                    // switch points and exactly 3 picks ranges. For example, check 2 with
                    // selection 4 makes both targets false.
                    case "SetupAssist_ContinueTest":
                        if ("SetupAssist_FalseSignal" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("FalseSignalComplexAction_Performed").ValueInt == 1)
                                    && (arg.Variables.GetVariable("SetupAssist_FunctionTestCheck").ValueInt == 1);
                        if ("SetupAssist_VerifySafetyParams" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FunctionTestCheck").ValueInt == 1);
                        if ("SetupAssist_SwitchPointSelection" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FunctionTestCheck").ValueInt == 2)
                                    && (arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt < 3);
                        if ("SetupAssist_RangeSelection" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FunctionTestCheck").ValueInt == 2)
                                    && (arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt == 3);
                        break;

                    // SafetyParamsCheck 1 moves on to the non-safety parameters and any other
                    // value fails the test.
                    case "SetupAssist_VerifySafetyParams":
                        if ("SetupAssist_VerifyNotSafetyParams" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt == 1);
                        if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt != 1);
                        break;

                    // Both forward targets need NotSafetyParamsCheck 1 and split on
                    // Application_MediumType: 0 goes to SetupAssist_Settings01 and 1 to the change
                    // value selection. A medium type of 2 with check 1 matches neither, and it
                    // does not match the failure page either, because that page needs a check
                    // other than 1.
                    case "SetupAssist_VerifyNotSafetyParams":
                        if ("SetupAssist_Settings01" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("Application_MediumType").ValueInt == 0)
                                    && (arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt == 1);
                        if ("SetupAssist_ChangeValueSelection" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("Application_MediumType").ValueInt == 1)
                                    && (arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt == 1);
                        if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt != 1);
                        break;

                    // FalseSignalCheck 1 rejoins the safety parameter verification and any other
                    // value fails.
                    case "SetupAssist_FalseSignal":
                        if ("SetupAssist_VerifySafetyParams" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt == 1);
                        if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt != 1);
                        break;

                    // FunctionTestMode 1 or 2 maps to the measured values check, 3 to the change
                    // value selection and 0 to failure. A value such as 4 leaves all three false.
                    case "SetupAssist_Settings03":
                        if ("SetupAssist_MeasuredValuesCheck" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 1)
                                    || (arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 2);
                        if ("SetupAssist_ChangeValueSelection" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 3);
                        if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 0);
                        break;

                    // Only the values 1 and 2 lead anywhere from here; 0 or any other value
                    // answers false for both targets.
                    case "SetupAssist_MeasuredValuesCheck":
                        if ("SetupAssist_FunctionTestInfo" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_MeasuredValuesCheck").ValueInt == 1);
                        if ("SetupAssist_MeasuredValuesCheckFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_MeasuredValuesCheck").ValueInt == 2);
                        break;

                    // FunctionTestResult 1 continues to the measuring chain selection, 2 returns
                    // to SetupAssist_Settings03 and 0 fails. The values are compared exactly, so
                    // 3, for example, matches none.
                    case "SetupAssist_FunctionTestCheck":
                        if ("SetupAssist_MeasuringChainSelection" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FunctionTestResult").ValueInt == 1);
                        if ("SetupAssist_Settings03" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FunctionTestResult").ValueInt == 2);
                        if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FunctionTestResult").ValueInt == 0);
                        break;

                    // ChainSelectionCheck 1 enters the measuring chain page and 2 goes straight to
                    // finish. Other values match neither.
                    case "SetupAssist_MeasuringChainSelection":
                        if ("SetupAssist_MeasuringChain" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_ChainSelectionCheck").ValueInt == 1);
                        if ("SetupAssist_Finish" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_ChainSelectionCheck").ValueInt == 2);
                        break;

                    // MeasuringChainCheck 1 finishes and any other value goes to the measuring
                    // chain failure page.
                    case "SetupAssist_MeasuringChain":
                        if ("SetupAssist_Finish" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_MeasuringChainCheck").ValueInt == 1);
                        if ("SetupAssist_MeasuringChainFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_MeasuringChainCheck").ValueInt != 1);
                        break;

                    // This is the same split as on the continue-test page without the
                    // FunctionTestCheck gate: selection 1 or 2 means switch points and 3 means
                    // ranges.
                    case "SetupAssist_ChangeValueSelection":
                        if ("SetupAssist_SwitchPointSelection" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt == 1)
                                    || (arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt == 2);
                        if ("SetupAssist_RangeSelection" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt == 3);
                        break;

                    // ContinueTestActive 0 goes on to entering the switch point value and 1 goes
                    // to the interruption page. Other nonzero values match neither.
                    case "SetupAssist_SwitchPointSelection":
                        if ("SetupAssist_SwitchPointValue" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 0);
                        if("SetupAssist_Interruption" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 1);
                        break;

                    case "SetupAssist_SwitchPointValue":
                        // The else binds to the inner if, so it runs only when the candidate is
                        // this failure page. SwitchPointSelection 1 lets the below check decide
                        // and any other selection lets the above check decide; a check value of 2
                        // means failure.
                        if ("SetupAssist_MeasuringChainFalse" == arg.ValueToCheck)
                           if (arg.Variables.GetVariable("SetupAssist_SwitchPointSelection").ValueInt == 1)
                               result = (arg.Variables.GetVariable("SetupAssist_SwitchPointBelowCheck").ValueInt == 2);
                           else
                               result = (arg.Variables.GetVariable("SetupAssist_SwitchPointAboveCheck").ValueInt == 2);
                        // This target and the next one only ever set result to true and rely on
                        // the false default otherwise. Returning to the selection needs either
                        // check still at 0; for example, below 1 and above 0 returns.
                        if ("SetupAssist_SwitchPointSelection" == arg.ValueToCheck)
                            if ((arg.Variables.GetVariable("SetupAssist_SwitchPointBelowCheck").ValueInt == 0)
                                ||(arg.Variables.GetVariable("SetupAssist_SwitchPointAboveCheck").ValueInt == 0))
                                result = true;
                        // Finishing needs both checks at 1. A mix such as below 1 and above 2 does
                        // not finish.
                        if ("SetupAssist_Finish" == arg.ValueToCheck)
                            if ((arg.Variables.GetVariable("SetupAssist_SwitchPointBelowCheck").ValueInt == 1)
                            && (arg.Variables.GetVariable("SetupAssist_SwitchPointAboveCheck").ValueInt == 1))
                                result = true;
                        break;

                    // This mirrors the switch point selection: ContinueTestActive 0 goes on to the
                    // range value page and 1 to the interruption page.
                    case "SetupAssist_RangeSelection":
                        if ("SetupAssist_RangeValue" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 0);
                        if("SetupAssist_Interruption" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 1);
                        break;

                    // The page loops back to SetupAssist_RangeSelection only while neither
                    // SetupAssistCompleteRangeValueCheck nor SetupAssistRangeValueFalseCheck
                    // holds. Once either is true the return path closes and the finish or failure
                    // target decides.
                    case "SetupAssist_RangeValue":
                        if ("SetupAssist_MeasuringChainFalse" == arg.ValueToCheck)
                            result = SetupAssistRangeValueFalseCheck(arg);
                        if ("SetupAssist_RangeSelection" == arg.ValueToCheck)
                            result = !SetupAssistCompleteRangeValueCheck(arg) && !SetupAssistRangeValueFalseCheck(arg);
                        if ("SetupAssist_Finish" == arg.ValueToCheck)
                            result = SetupAssistCompleteRangeValueCheck(arg);
                        break;

                }
            }
            return result;
        }

        /// <summary>
        /// Routes the proof test wizard with the same contract as the setup routing: false unless
        /// the current page and the candidate are a listed pair whose condition holds. Here, unlike
        /// the setup routing, several targets can be true at once for the same values, so the
        /// answer for one candidate says nothing about the others. Examples are ProofAssist_Pin and
        /// ProofAssist_Restart on the device state page, or restart and current simulation on the
        /// PIN page. ProofAssist_Mode and ProofAssist_ApprovalMode drive most decisions.
        /// </summary>
        [DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite betreten wird.")]
        [UsedVariables("ProofAssist_ContinueTestActive,ProofAssist_ApprovalMode,ProofAssist_Mode,ProofAssist_OutputCheck,ProofAssist_RestartCheck,ProofAssist_LimitSignalCheck,ProofAssist_FaultCurrentMinCheck,ProofAssist_FaultCurrentMaxCheck,ProofAssist_SilRangeSelection,ProofAssist_SilRangeLimitCheck,ProofAssist_ContinueTestCheck")]
        [UsedFunctions("ProofAssistCompleteRangeSilValueCheck,ProofAssistRangeValueFalseCheck")]
        public bool ProofAssistBranchAction(DtmMethodArgument arg)
        {
            bool result = false;

            // Without wizard data there is no current page, so the answer stays false.
            if (arg.WizardData != null)
            {
                switch (arg.WizardData.Name)
                {
                    // ContinueTestActive 0 begins a new test at the mode page and 1 resumes
                    // through the continue-test page; any other value matches neither.
                    case "ProofAssist_StartInfo":
                        if ("ProofAssist_Mode" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt == 0);

                        if ("ProofAssist_ContinueTest" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt == 1);
                        break;

                    // ApprovalMode 1 or 3 checks the device state first and 2 goes straight to the
                    // process variable check.
                    case "ProofAssist_Mode":
                        if ("ProofAssist_DeviceState" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 1)
                                    || (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 3);

                        if ("ProofAssist_ProcessVariableCheck" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 2);
                        break;

                    // All three targets hinge on ProofAssistDeviceStateFalseCheck. When it is
                    // true, only the failure page holds. When it is false, the PIN and restart
                    // targets are decided by ProofAssist_Mode and the lock helpers.
                    case "ProofAssist_DeviceState":
                        // PIN entry needs mode 2 or 5 and a device that SilDeviceLocked or
                        // DeviceLockedForVerify reports as locked.
                        if ("ProofAssist_Pin" == arg.ValueToCheck)
                            result = ((arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 2) || (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 5))
                                     && (SilDeviceLocked(arg) || DeviceLockedForVerify(arg))
                                     && !ProofAssistDeviceStateFalseCheck(arg);

                        // Inside the first group the && binds before the ||. Restart therefore
                        // applies to mode 2 only when SilDeviceNotLocked holds, but to modes 3, 4
                        // and 5 whatever the lock state. For example, mode 5 on a locked device
                        // satisfies both this and the PIN target.
                        if ("ProofAssist_Restart" == arg.ValueToCheck)
                            result = (((arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 2) &&  SilDeviceNotLocked(arg))
                                     || ((arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 3)
                                         || (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 4)
                                         || (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 5)))
                                     && !ProofAssistDeviceStateFalseCheck(arg);

                        if ("ProofAssist_ProofTestFalse" == arg.ValueToCheck)
                            result = ProofAssistDeviceStateFalseCheck(arg);
                        break;

                    // Only the PIN, overfilling and failure targets on this page read
                    // ProofAssist_OutputCheck; restart and current simulation are decided by
                    // approval mode, mode and lock helpers.
                    case "ProofAssist_ProcessVariableCheck":
                        // For the PIN, any one of SilDeviceLocked, DeviceLockedForVerify or
                        // DeviceLockedNonSil is enough.
                        if ("ProofAssist_Pin" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 2)
                                    && (arg.Variables.GetVariable("ProofAssist_OutputCheck").ValueInt == 1) 
                                    && ((SilDeviceLocked(arg) || DeviceLockedForVerify(arg)) 
                                        || DeviceLockedNonSil(arg));

                        if ("ProofAssist_OverfillingSimulation" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 3)
                                    && (arg.Variables.GetVariable("ProofAssist_OutputCheck").ValueInt == 1);

                        // Restart depends only on approval mode 1 or 3 together with
                        // SilDeviceNotLocked, not on ProofAssist_Mode.
                        if ("ProofAssist_Restart" == arg.ValueToCheck)
                            result = ((arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 1)
                                    ||(arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 3))
                                    && SilDeviceNotLocked(arg);

                        // Current simulation needs approval mode 2 or 3, mode 2, and either of the
                        // two not-locked helpers.
                        if ("ProofAssist_CurrentSimulation" == arg.ValueToCheck)
                            result = ((arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 2)
                                    || (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 3))
                                    && (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 2)
                                    && (SilDeviceNotLocked(arg) || DeviceNotLocked(arg));

                        if ("ProofAssist_ProofTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_OutputCheck").ValueInt != 1);
                        break;

                    // Approval mode 1 or 3 restarts, and 2 or 3 with mode 2 simulates current, so
                    // approval mode 3 with mode 2 makes both targets true.
                    case "ProofAssist_Pin":
                        if ("ProofAssist_Restart" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 1)
                                    || (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 3);

                        if (arg.ValueToCheck == "ProofAssist_CurrentSimulation")
                            result = ((arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 2) 
                                    || (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 3))
                                    && (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 2);
                        break;

                    // Every forward target needs RestartCheck 1, and approval mode and mode then
                    // pick the target. Approval 1 with mode 2 goes to the maximum fault current.
                    // Approval 1 or 3 with mode 3, 4 or 5 goes to SIL range selection. Approval 3
                    // with mode 2 goes to current simulation. For example, approval 2 with mode 2
                    // and check 1 matches no target.
                    case "ProofAssist_RestartCheck":
                        if ("ProofAssist_FaultCurrentMax" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 1)
                                    && (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 2)
                                    && (arg.Variables.GetVariable("ProofAssist_RestartCheck").ValueInt == 1);

                        if ("ProofAssist_SilRangeSelection" == arg.ValueToCheck)
                            result = ((arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 1)
                                    || (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 3))
                                    && ((arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 3)
                                        || (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 4)
                                        || (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 5))
                                    && (arg.Variables.GetVariable("ProofAssist_RestartCheck").ValueInt == 1);

                        if ("ProofAssist_CurrentSimulation" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 3)
                                    && (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 2)
                                    && (arg.Variables.GetVariable("ProofAssist_RestartCheck").ValueInt == 1);

                        if ("ProofAssist_ProofTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_RestartCheck").ValueInt != 1);
                        break;

                    // With LimitSignalCheck 1, approval mode 2 finishes and approval mode 3
                    // continues to the maximum fault current. Any other check value fails, and
                    // approval mode 1 with check 1 matches nothing.
                    case "ProofAssist_CurrentSimulation":
                        if ("ProofAssist_Finish" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 2)
                                    && (arg.Variables.GetVariable("ProofAssist_LimitSignalCheck").ValueInt == 1);

                        if ("ProofAssist_FaultCurrentMax" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 3)
                                    && (arg.Variables.GetVariable("ProofAssist_LimitSignalCheck").ValueInt == 1);

                        if ("ProofAssist_ProofTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_LimitSignalCheck").ValueInt != 1);
                        break;

                    // From the overfilling simulation only approval mode 2 finishes; other
                    // approval modes with check 1 match neither target.
                    case "ProofAssist_OverfillingSimulation":
                        if ("ProofAssist_Finish" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 2)
                                    && (arg.Variables.GetVariable("ProofAssist_LimitSignalCheck").ValueInt == 1); 

                        if ("ProofAssist_ProofTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_LimitSignalCheck").ValueInt != 1);
                        break;

                    // Unlike most pages, failure needs the exact value 2 rather than any value
                    // other than 1, so a check of 0 leads to neither target.
                    case "ProofAssist_FaultCurrentMax":
                        if ("ProofAssist_FaultCurrentMin" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt == 1);
                        
                        if ("ProofAssist_ProofTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt == 2);
                        break;

                    // This follows the same pattern: 1 reaches the finish info page, 2 fails, and
                    // 0 or other values answer false for both.
                    case "ProofAssist_FaultCurrentMin":
                        if ("ProofAssist_FinishInfo" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt == 1);

                        if ("ProofAssist_ProofTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt == 2);
                        break;

                    // ContinueTestActive 1 interrupts. With 0, a nonzero range selection proceeds
                    // to the value check and selection 0 fails. ContinueTestActive values other
                    // than 0 and 1 match nothing.
                    case "ProofAssist_SilRangeSelection":
                        if ("ProofAssist_Interruption" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt == 1);
                        
                        if ("ProofAssist_SilRangeValueCheck" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt == 0)
                                    && (arg.Variables.GetVariable("ProofAssist_SilRangeSelection").ValueInt != 0);

                        if ("ProofAssist_ProofTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt == 0)
                                    && (arg.Variables.GetVariable("ProofAssist_SilRangeSelection").ValueInt == 0);
                        break;

                    // While neither ProofAssistCompleteRangeSilValueCheck nor
                    // ProofAssistRangeValueFalseCheck holds, the page loops back to the range
                    // selection. Once the complete check holds, approval mode 1 routes by mode (2
                    // to finish info, 3 or 4 to finish, 5 to maximum fault current), and approval
                    // mode 3 goes to the limit check whatever the mode. For example, complete with
                    // approval 1 and mode 1 matches no forward target.
                    case "ProofAssist_SilRangeValueCheck":
                        if ("ProofAssist_SilRangeSelection" == arg.ValueToCheck)
                            result = !ProofAssistCompleteRangeSilValueCheck(arg) && !ProofAssistRangeValueFalseCheck(arg);

                        if ("ProofAssist_FinishInfo" == arg.ValueToCheck)
                            result = ProofAssistCompleteRangeSilValueCheck(arg)
                                    && (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 1)
                                    && (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 2);

                        if ("ProofAssist_Finish" == arg.ValueToCheck)
                            result = ProofAssistCompleteRangeSilValueCheck(arg)
                                    && (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 1)
                                    && ((arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 3) 
                                        || (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 4));

                        if ("ProofAssist_FaultCurrentMax" == arg.ValueToCheck)
                            result = ProofAssistCompleteRangeSilValueCheck(arg)
                                    && (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 1)
                                    && (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 5);

                        if ("ProofAssist_SilRangeLimitCheck" == arg.ValueToCheck)
                            result = ProofAssistCompleteRangeSilValueCheck(arg)
                                    && (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 3);

                        if ("ProofAssist_ProofTestFalse" == arg.ValueToCheck)
                            result = ProofAssistRangeValueFalseCheck(arg);
                        break;

                    // Check value 1 finishes and anything else fails.
                    case "ProofAssist_SilRangeLimitCheck":
                        if ("ProofAssist_Finish" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_SilRangeLimitCheck").ValueInt == 1);

                        if ("ProofAssist_ProofTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_SilRangeLimitCheck").ValueInt != 1);
                        break;

                    // ContinueTestCheck 1 restarts at mode selection, 2 resumes at SIL range
                    // selection and any other value fails. Because of the negated form, exactly
                    // one of the three targets holds for any value.
                    case "ProofAssist_ContinueTest":
                        if ("ProofAssist_Mode" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ContinueTestCheck").ValueInt == 1);

                        if ("ProofAssist_SilRangeSelection" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("ProofAssist_ContinueTestCheck").ValueInt == 2);

                        if ("ProofAssist_ProofTestFalse" == arg.ValueToCheck)
                            result = !((arg.Variables.GetVariable("ProofAssist_ContinueTestCheck").ValueInt == 1)
                                    || (arg.Variables.GetVariable("ProofAssist_ContinueTestCheck").ValueInt == 2));
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Routes the webserver connection assistant using only APL_HTTPS_Mode. On the mode page, 0
        /// finishes and 1 goes to certificate selection. On the certificate page, 1 selects the
        /// simple mode and 2 the expert mode. Any other value, including 2 on the mode page, leaves
        /// the candidate false there.
        /// </summary>
        [DtmFunction("Webserver Verbindungseinstellung")]
        [UsedVariables("APL_HTTPS_Mode")]
        [UsedFunctions("")]
        public bool WebServerAssistBranchAction(DtmMethodArgument arg)
        {
            bool result = false;
            if (arg.WizardData != null)
            {
                switch (arg.WizardData.Name)
                {
                    case "WebserverAssist_Mode":
                        if ("WebserverAssist_Finish" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("APL_HTTPS_Mode").ValueInt == 0);
                        if ("WebserverAssist_CertificateSelection" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("APL_HTTPS_Mode").ValueInt == 1);
                        break;

                    case "WebserverAssist_CertificateSelection":
                        if ("WebserverAssist_SimpleMode" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("APL_HTTPS_Mode").ValueInt == 1);
                        if ("WebserverAssist_ExpertMode" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("APL_HTTPS_Mode").ValueInt == 2);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Overrides the base routing for the SIL verify and lock wizard with a subset of the setup
        /// pages. Compared with SetupAssistBranchAction, the serial number page goes to parameter
        /// verification on SnrCheck 1 without reading SetupAssist_ContinueTestActive. The
        /// non-safety parameter page also ends at SilLock_Finish instead of branching on the medium
        /// type. Null wizard data and unlisted pairs still answer false.
        /// </summary>
        [DtmFunction("Verzweigung SIL Verify&Lock")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool BranchActionSilVerifyAndLock(DtmMethodArgument arg)
        {
            bool result = false;
            if (arg.WizardData != null)
            {
                switch (arg.WizardData.Name)
                {
                    case "SetupAssist_StringIdentical":
                        if ("SetupAssist_SnrIdentical" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt == 1);
                        if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt != 1);
                        break;

                    // As in the setup routing, the false-signal target reads only
                    // FalseSignalComplexAction_Performed and can be true together with the
                    // verification target.
                    case "SetupAssist_SnrIdentical":
                        if ("SetupAssist_FalseSignal" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("FalseSignalComplexAction_Performed").ValueInt == 1);
                        if ("SetupAssist_VerifySafetyParams" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt == 1);
                        if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt != 1);
                        break;

                    case "SetupAssist_FalseSignal":
                        if ("SetupAssist_VerifySafetyParams" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt == 1);
                        if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt != 1);
                        break;

                    case "SetupAssist_VerifySafetyParams":
                        if ("SetupAssist_VerifyNotSafetyParams" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt == 1);
                        if("SetupAssist_FunctionTestFalse"== arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt != 1);
                        break;

                    // NotSafetyParamsCheck 1 completes the lock wizard and any other value fails.
                    case "SetupAssist_VerifyNotSafetyParams":
                        if ("SilLock_Finish" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt == 1);
                        if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
                            result = (arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt != 1);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a localized note that embeds the current unit text. The unit code from
        /// DeviceUnits_PhysicalValueUnit is resolved against the fixed "HART" unit table, and the
        /// resulting text is passed as the formatting argument of the dictionary entry.
        /// </summary>
        [DtmFunction("Note mit aktueller Einheit anzeigen ")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("")]
        public string LinAssistCalcAdjustmentUnitNote(DtmMethodArgument arg)
        {
            // This table is fixed, whereas the flow label methods pick theirs from the device type
            // data, so the same code can resolve to different text there.
            UnitList ul = new UnitList("HART");
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

            return arg.Dictionary.Text("Editor_sId_150113_080544",unit);
        }

        /// <summary>
        /// Returns the raw unit code without mapping it to text; it is the same integer the label
        /// methods pass to UnitList.
        /// </summary>
        [DtmFunction("Aktuelle Abgleicheinheit ermitteln")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("")]
        public int GetFbUnitSel(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
        }

        /// <summary>
        /// Builds the label for the approach width input on the flow assistant. The open channel
        /// type and the unit text select a parameter list from McertDefinitions, and the first
        /// entry named "ApproachWidth" supplies the localized label plus its short sign in
        /// parentheses. For example, label text T with short sign s yields "T (s)". If no entry
        /// matches, including for an empty list, the result is an empty string.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertApproachWidth ermitteln")]
        [UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("GetFbUnitSel,McertDefinitions.GetParameterList")]
        public string FlowMcertApproachWidthLabel(DtmMethodArgument arg)
        {
            int Flow_OpenChannelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;

            // The unit table here comes from arg.Context.TypeData.UnitTableSelection, so the unit
            // text depends on the device type data.
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string Flow_OpenChannelTypeUnit2 = ul.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
            
            McertParameter[] pl = McertDefinitions.GetParameterList(Flow_OpenChannelType, Flow_OpenChannelTypeUnit2);
            // The linear search returns at the first match, so a later entry with the same name is
            // never used.
            for (int i = 0; i < pl.Length; i++)
            {
                if (pl[i].Name == "ApproachWidth")
                {
                    return arg.Dictionary.Text(pl[i].LabelId) + string.Format(" ({0})", pl[i].ShortSign);
                }
            }
            return "";
        }

        /// <summary>
        /// Builds the crest height label with the same lookup, searching for "CrestHeight". The
        /// three flow label methods differ only in the parameter name they search for.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertCrestHeight ermitteln")]
        [UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertCrestHeightLabel(DtmMethodArgument arg)
        {
            int Flow_OpenChannelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string Flow_OpenChannelTypeUnit2 = ul.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] pl = McertDefinitions.GetParameterList(Flow_OpenChannelType, Flow_OpenChannelTypeUnit2);
            for (int i = 0; i < pl.Length; i++)
            {
                if (pl[i].Name == "CrestHeight")
                {
                    // The leading space in the format string separates the label from the
                    // parenthesized short sign.
                    return arg.Dictionary.Text(pl[i].LabelId) + string.Format(" ({0})", pl[i].ShortSign);
                }
            }
            // Returns an empty string when the parameter list for this channel type has no crest
            // height entry.
            return "";
        }

        /// <summary>
        /// Builds the crest length label with the same lookup, searching for "CrestLength"; it
        /// returns the first matching entry's label and short sign, or an empty string.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertCrestLength ermitteln")]
        [UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertCrestLengthLabel(DtmMethodArgument arg)
        {
            int Flow_OpenChannelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string Flow_OpenChannelTypeUnit2 = ul.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] pl = McertDefinitions.GetParameterList(Flow_OpenChannelType, Flow_OpenChannelTypeUnit2);
            for (int i = 0; i < pl.Length; i++)
            {
                if (pl[i].Name == "CrestLength")
                {
                    return arg.Dictionary.Text(pl[i].LabelId) + string.Format(" ({0})", pl[i].ShortSign);
                }
            }
            // Returns an empty string, not null, when no CrestLength entry exists for the selected
            // channel type and unit.
            return "";
        }

    }
}
