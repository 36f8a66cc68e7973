/*
 * Decides the page sequence of the lock/unlock wizard from the device lock state, the assistant
 * type and the platform. The constructor turns the current lock state into a starting SilFunctions
 * action and may set lockedForVerify. getFirstStep picks a PIN page, or the verify-string page for
 * a device locked for verification, and getNextStep moves from the current step name to the next
 * one. getNextStep branches on action, lockedForVerify and verifyData, which the pages can change
 * between steps through SilAction, LockedForVerify and the internal verifyData field.
 * getPageControl then turns each step name into its page control.
 */
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.sgControls;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class LockUnlockNavigator : AssiNavigator
    {

        /// <summary>
        /// Starting action derived from the lock state; getNextStep may switch it to unlock, and
        /// LockUnlockFinal sends it to the device on the unlock-info step.
        /// </summary>
        SilFunctions.Actions action;
        // This string contains the user input
        string inputPin;
        /// <summary>
        /// Set only for verifySIL; it routes "stepVerifyFunction" to the verify-later
        /// page.
        /// </summary>
        bool lockedForVerify;
        /// <summary>
        /// Result data checked when leaving "stepVerifySnr"; while it stays null the wizard goes
        /// straight to "stepVerify".
        /// </summary>
        internal CsrLocking verifyData;

        // --------------------------------------------------------------------   
        public LockUnlockNavigator(DtmMethodArgument assiData, string assistentType)
           : base(assiData, assistentType)
        {
            DtmMethodArgument arg = assiData;

            verifyData = null;
            // An empty PIN until a PIN page stores input through InputPin.
            inputPin = "";
            // <add key="0" value="DontPrepare"/>
            downloadRequest = DownloadRequestMode.no;

            // Lock states not listed leave action at the field's default value.
            switch (arg.Context.OnlineInfo.LockState)
            {

                case DeviceLockStates.LockStateUnknown:
                    action = SilFunctions.Actions.unknownSil;
                  break;
                  // An unlocked device gets a lock action.
                  case DeviceLockStates.parameterizationNotSIL:
                  action = SilFunctions.Actions.lockNotSil;
                  break;
                // A device locked outside SIL gets the SIL unlock action.
                case DeviceLockStates.lockedNotSIL:
                  action = SilFunctions.Actions.unlockSil;
                  break;
                case DeviceLockStates.parameterizationSIL:
                  // Cancel verification or do exit / unlock directly
                  action = SilFunctions.Actions.unknownSil;
                  break;
                // For a device in verification, the unlock assistant starts with unknownSil and
                // all other assistants with unlockSil.
                case DeviceLockStates.verifySIL:
                    // Cancel verification or do exit / unlock directly
                  if(this.assistentType == "StartUnlockAssistent")
                     action = SilFunctions.Actions.unknownSil;
                  else
                     action = SilFunctions.Actions.unlockSil;
                   // Set for both assistant types, so "stepVerifyFunction" later routes to the
                   // verify-later page in either case.
                   lockedForVerify = true;
                  break;
            }
        }

        /// <summary>
        /// Returns null for any assistant type other than the four listed.
        /// </summary>
        protected override AssiStep getFirstStep(object assiData)
        {
            DtmMethodArgument arg = assiData as DtmMethodArgument;
            DtmMethodsBase functionSpecific = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            
            AssiStep firstStep = null;
            // The header text id comes from the namespace-specific method set and depends on the
            // action chosen in the constructor.
            labelId = functionSpecific.LockHeaderTextIdAction(arg, action);

            // Manipulated device during lock wizard- firstStep is PinCode

            if (assistentType == "StartLockAssistent" || assistentType == "StartSilLockAssistent" || assistentType == "StartUnlockAssistent" || assistentType == "StartLockedForVerifyAssistent")
            {

                // A device already locked for verification skips the PIN and goes straight to the
                // verify-string step.
                if (assistentType == "StartLockedForVerifyAssistent")
                {
                    // Verify pre string not required (done yet)
                    firstStep = new AssiStep("stepVerifyString", 1, "");
                }
              else
                {
                    // Decrypt pin required
                    if (arg.Context.FunctionNameSpace == "protrac")
                        firstStep = new AssiStep("stepPinProTrac", 1, "");
                    else
                        firstStep = new AssiStep("stepPin", 1, "");

                    // For unlocked, locked (its PIN page unlocks it) or unknown states the PIN page is marked as the only step.
                    switch (arg.Context.OnlineInfo.LockState)
                    {
                        // For these states the PIN page is the whole wizard; parameterizationSIL
                        // and verifySIL continue to later steps.
                        case DeviceLockStates.parameterizationNotSIL:
                        case DeviceLockStates.lockedNotSIL:
                            firstStep.LastStep = true;
                            break;
                        case DeviceLockStates.LockStateUnknown:
                            firstStep.LastStep = true;
                            break;
                    }
                }
            }

            return firstStep;
        }

        /// <summary>
        /// Returns null when the current step has no successor, which holds for every error, final
        /// and later page and for unknown names.
        /// </summary>
        protected override AssiStep getNextStep(object assiData)
        {
            DtmMethodArgument arg = assiData as DtmMethodArgument;
            AssiStep nextStep = null;
            switch (CurrentStep.Name)
            {
                case "stepPin":
                case "stepPinProTrac":
                    // For example, verifySIL under "StartUnlockAssistent" leads to
                    // "stepUnlockInfo" as the last step, with action switched to unlock.
                    switch (arg.Context.OnlineInfo.LockState)
                    {
                        case DeviceLockStates.LockStateUnknown:
                        case DeviceLockStates.parameterizationSIL:
                            // Jump to final page
                            nextStep = new AssiStep("stepUnlockInfo", CurrentStep.No + 1, "");
                            nextStep.LastStep = true;
                            break;
                        case DeviceLockStates.verifySIL:
                            if (this.assistentType == "StartUnlockAssistent")
                            {
                                nextStep = new AssiStep("stepUnlockInfo", CurrentStep.No + 1, "");
                                // Changing action here means LockUnlockFinal sends an unlock, not
                                // unknownSil, on the next page.
                                action = SilFunctions.Actions.unlock;
                                nextStep.LastStep = true;
                            }
                            else
                                nextStep = new AssiStep("stepVerifyString", CurrentStep.No + 1, "");
                            break;
                        default:
                            nextStep = new AssiStep("stepVerifyString", CurrentStep.No + 1, "");
                            break;
                    }
                    break;
               case "stepVerifyString":
                    // If action equals unlock by this point, the verification stops on the error
                    // page.
                    if (action == SilFunctions.Actions.unlock)
                    {
                        nextStep = new AssiStep("stepVerifyStringError", CurrentStep.No + 1, "");
                        nextStep.LastStep = true;
                    }
                    else
                    {
                       // Only the "P3" platform adds the serial-number check before the final
                       // verification.
                       if (arg.Context.Plattform == "P3")
                           nextStep = new AssiStep("stepVerifySnr", CurrentStep.No + 1, "");
                       else
                           nextStep = new AssiStep("stepVerify", CurrentStep.No + 1, "");
                    }
                    break;
                case "stepVerifyStringError":
                    // Final page of wiz if PreString is wrong
                    break;

                case "stepVerifySnr":
                    //  No SIL-Unlock command before if device is not verfied
                    if (action == SilFunctions.Actions.unlock)
                    {
                        nextStep = new AssiStep("stepVerifySnrError", CurrentStep.No + 1, "");
                        nextStep.LastStep = true;
                    }
                    else
                    {
                        // With FunctionCheckRequired equal to 1 a function check page comes first;
                        // any other value, or null data, goes to "stepVerify".
                        CsrLocking rData = verifyData;
                        if (rData != null)
                        {
                            if (rData.FunctionCheckRequired == 1)
                                nextStep = new AssiStep("stepVerifyFunction", CurrentStep.No + 1, "");
                            else
                                nextStep = new AssiStep("stepVerify", CurrentStep.No + 1, "");
                        }
                        else nextStep = new AssiStep("stepVerify", CurrentStep.No + 1, "");
                    }
                    break;
                case "stepVerifyFunction":
                    // Final wizard page of verify-lock-later, the lock command was writen before
                    if (this.LockedForVerify)
                    {
                        nextStep = new AssiStep("stepVerifyFunctionLater", CurrentStep.No + 1, "");
                        nextStep.LastStep = true;
                    }
                    else if (action == SilFunctions.Actions.unlock)
                    {
                        nextStep = new AssiStep("stepVerifyFunctionError", CurrentStep.No + 1, "");
                        nextStep.LastStep = true;
                    }
                    else
                    {
                        nextStep = new AssiStep("stepVerify", CurrentStep.No + 1, "");
                    }
                    break;
                case "stepVerify":
                    // Final wizard page if device verify is wrong
                    if (action == SilFunctions.Actions.unlock)
                    {
                        nextStep = new AssiStep("stepVerifyError", CurrentStep.No + 1, "");
                        nextStep.LastStep = true;
                    }
                    else
                    {
                        nextStep = new AssiStep("stepVerifyFinal", CurrentStep.No + 1, "");
                        nextStep.LastStep = true;
                    }
                   break;
            }
            return nextStep;
        }

        /// <summary>
        /// A fixed count that does not follow the number of steps actually taken.
        /// </summary>
        protected override int MaxSteps
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// The error and verify-later steps share LockUnlockInfo, and "stepUnlockInfo" and
        /// "stepVerifyFinal" share LockUnlockFinal, which tells them apart by step name; unknown
        /// names yield null.
        /// </summary>
        public override IPageInterface getPageControl()
        {
            switch (CurrentStep.Name)
            {
                case "stepPin":
                    return new LockUnlockPin();
                case "stepPinProTrac":
                    return new LockUnlockPinProTrac();
                case "stepUnlockInfo":
                    return new LockUnlockFinal();
                case "stepVerifyString":
                    return new LockUnlockVerifyString();
                case "stepVerifySnr":
                    return new LockUnlockVerifySnr();
                case "stepVerifyFunction":
                    return new LockUnlockVerifyFunction();
                case "stepVerify":
                    return new LockUnlockVerify();
                case "stepVerifyStringError":
                case "stepVerifySnrError":
                    return new LockUnlockInfo();
                case "stepVerifyFunctionError":
                case "stepVerifyFunctionLater":
                    return new LockUnlockInfo();
                case "stepVerifyError":
                    return new LockUnlockInfo();
                case "stepVerifyFinal":
                    return new LockUnlockFinal();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Lets pages read and change the action that getNextStep and LockUnlockFinal act on.
        /// </summary>
        public SilFunctions.Actions SilAction
        {
          get { return action; }
          set { action = value;}
        }

        /// <summary>
        /// Filled by the PIN pages and sent by LockUnlockFinal on the unlock-info step.
        /// </summary>
        public string InputPin
        {
          get { return inputPin; }
          set {  inputPin = value; }
        }
        /// <summary>
        /// Can be changed by pages, which alters the route out of "stepVerifyFunction".
        /// </summary>
        public bool LockedForVerify
        {
            get { return lockedForVerify; }
            set { lockedForVerify = value; }
        }
    }
}
