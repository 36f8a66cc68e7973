/*
 * Drives the lock and unlock wizard. It decides the SIL action, the step sequence, and the page
 * shown for each step. The constructor derives the starting action from the device lock state and
 * the assistant type. getFirstStep then picks the entry step, and its header text depends on that
 * action. getNextStep moves on by current step name, lock state, action, platform and verification
 * data, and getPageControl maps each step name to a page. Pages share state through this object:
 * the final page reads SilAction, InputPin and Mode when it sends its request, verifyData decides
 * whether a function check step follows, and getNextStep can switch the action to unlock partway
 * through.
 */
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Steps are identified by name strings, and the same names must match those tested in
	/// getNextStep, getPageControl and LockUnlockFinalP3.
	/// </summary>
	public class LockUnlockP3Navigator : AssiNavigator
	{
        /// <summary>
        /// The SIL action the wizard is working toward. It is compared against unlock in
        /// getNextStep to route to the error or info pages.
        /// </summary>
        private SilFunctions.Actions action; 

        /// <summary>
        /// Both start empty and are filled by pages through the properties. The final page passes
        /// them to GetLockActionXmlV2.
        /// </summary>
        private string inputPin;
        private string mode;

        /// <summary>
        /// Set only for a device in verifySIL state started by an assistant other than
        /// "StartUnlockP3Assistent"; makes a function check end on the deferred page.
        /// </summary>
        private bool lockedForVerify;

        /// <summary>
        /// Kept because getPageControl takes no argument but needs the platform and function
        /// namespace.
        /// </summary>
        private DtmMethodArgument arg;

        /// <summary>
        /// Null until another class in the assembly fills it. getNextStep treats null as "no
        /// function check required".
        /// </summary>
        internal CsrLocking verifyData;

        public LockUnlockP3Navigator(DtmMethodArgument assiData, string assistentType) : base(assiData, assistentType)
		{
            this.arg = assiData;
            verifyData = null;
            inputPin = "";
            mode = "";
            // Lock and unlock never asks for a parameter download.
            downloadRequest = DownloadRequestMode.no;
            // Initial action from the device lock state: an open device is to be locked, a locked
            // one unlocked, and LockStateUnknown or parameterizationSIL devices get UnknownSil. A state not listed
            // keeps the enum default.
            switch(arg.Context.OnlineInfo.LockState)
            {
                case DeviceLockStates.LockStateUnknown:                    
                    action = SilFunctions.Actions.unknownSil;
                    break;                    
                case DeviceLockStates.parameterizationNotSIL:
                    action = SilFunctions.Actions.lockAndVerify;
                    break;
                case DeviceLockStates.lockedNotSIL:
                    action = SilFunctions.Actions.unlockSil;
                    break;
                case DeviceLockStates.parameterizationSIL:
                    action = SilFunctions.Actions.unknownSil;
                    break;                    
                // The same lock state leads to opposite actions depending on the assistant that
                // started the wizard.
                case DeviceLockStates.verifySIL:
                    if(this.assistentType == "StartUnlockP3Assistent")
                    {
                        action = SilFunctions.Actions.unknownSil;
                    }else
                    {
                        action = SilFunctions.Actions.lockAndVerify;
                        lockedForVerify = true;
                    }
                    break;
            }
		}

       

        /// <summary>
        /// Returns the first step depending on the assistent type and lock state
        /// </summary>
        /// <returns>First Assistent step </returns>
        protected override AssiStep getFirstStep(object assiData)
        {
           
            // The local arg hides the field and comes from the passed data, not from the
            // constructor argument.
            DtmMethodArgument arg = assiData as DtmMethodArgument;
            DtmMethodsBase  bas = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            AssiStep retVal   = null;

            // The header text id depends on the action chosen in the constructor.
            labelId = bas.LockHeaderTextIdAction(arg, action);

            // For any other assistant type, retVal stays null and no first step is returned.
            if( this.assistentType == "StartLockP3Assistent" ||
                this.assistentType == "StartSilLockP3Assistent" ||
                this.assistentType == "StartUnlockP3Assistent" ||
                this.assistentType == "StartLockedForVerifyP3Assistent")
            {
                if( this.assistentType == "StartLockedForVerifyP3Assistent")
                {
                    // A device already locked for verification skips the PIN step and starts at
                    // the verification string.
                    retVal = new AssiStep("stepVerifyString",  1, "");
                }else
                {
                    retVal = new AssiStep("stepPin",  1, "");
                    // For LockStateUnknown and parameterizationNotSIL, the PIN step is flagged as
                    // the last one. For other states, getNextStep supplies a follow-up step.
                    switch(arg.Context.OnlineInfo.LockState)
                    {
                        case DeviceLockStates.LockStateUnknown:
                        case DeviceLockStates.parameterizationNotSIL:
                            retVal.LastStep = true;
                            break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the next step of an Assistent depending on current step id
        /// </summary>
        protected override AssiStep getNextStep(object assiData)
        {
            DtmMethodArgument arg = assiData as DtmMethodArgument;
            AssiStep retVal   = null;

            // Each new step is numbered one above the current one. Example: stepPin is 1,
            // stepVerifyString is 2, stepVerifySnr is 3.
            switch(this.CurrentStep.Name)
            {
                case "stepPin":
                    // LockStateUnknown and parameterizationSIL devices, and verifySIL devices in the unlock assistant, go
                    // straight to the final unlock page; every other state continues with the
                    // verification string.
                    switch (arg.Context.OnlineInfo.LockState)
                    {
                        case DeviceLockStates.LockStateUnknown:
                        case DeviceLockStates.parameterizationSIL:
                            retVal = new AssiStep("stepUnlockInfo",  this.CurrentStep.No + 1, "");
                            retVal.LastStep = true;
                            break;
                        case DeviceLockStates.verifySIL:
                            if(this.assistentType == "StartUnlockP3Assistent")
                            {
                                retVal = new AssiStep("stepUnlockInfo",  this.CurrentStep.No + 1, "");
                                // The final page sends the navigator's action, so a verifySIL device
                                // must be switched to Unlock here before that page starts.
                                this.action = SilFunctions.Actions.unlock;
                                retVal.LastStep = true;
                            }
                            else
                            {
                                retVal = new AssiStep("stepVerifyString",  this.CurrentStep.No + 1, "");
                            }
                            break;
                        default:
                            retVal = new AssiStep("stepVerifyString",  this.CurrentStep.No + 1, "");
                            break;
                    }
                    break;
                case "stepVerifyString":
                    // Once the action is unlock, every verification step leads to its own error
                    // page, which ends the wizard.
                    if (action == SilFunctions.Actions.unlock)
                    {
                        retVal = new AssiStep("stepVerifyStringError",  this.CurrentStep.No + 1, "");
                        retVal.LastStep = true;
                    }else
                    {

                        // The P3 platform adds a serial number check; other platforms go straight
                        // to stepVerify.
                        if(arg.Context.Plattform == "P3")
                        {
                            retVal = new AssiStep("stepVerifySnr",  this.CurrentStep.No + 1, "");
                        }else
                        {
                            retVal = new AssiStep("stepVerify",  this.CurrentStep.No + 1, "");
                        }
                    }
                    break;
                case "stepVerifyStringError":
                    // Steps that end the wizard return null, since there is no next step.
                    break;
                case "stepVerifySnr":
                    if (action == SilFunctions.Actions.unlock)
                    {
                        retVal = new AssiStep("stepVerifySnrError",  this.CurrentStep.No + 1, "");
                        retVal.LastStep = true;
                    }else
                    {
                        CsrLocking verifyResult  = verifyData;

                        if (verifyResult != null)
                        {
                            // Example: a verifyData with FunctionCheckRequired 1 leads to
                            // stepVerifyFunction. Any other value, or no data at all, goes to
                            // stepVerify.
                            if (verifyResult.FunctionCheckRequired == 1)
                            {
                                retVal = new AssiStep("stepVerifyFunction",  this.CurrentStep.No + 1, "");
                            } else {
                                retVal = new AssiStep("stepVerify",  this.CurrentStep.No + 1, "");                            
                            }
                        } else {
                            retVal = new AssiStep("stepVerify",  this.CurrentStep.No + 1, "");
                        }
                    }
                    break;
                case "stepVerifyFunction":
                    // The locked-for-verify case takes precedence over the unlock check. The
                    // wizard ends on the deferred-check page whatever the action.
                    if (LockedForVerify)
                    {
                        retVal = new AssiStep("stepVerifyFunctionLater",  this.CurrentStep.No + 1, "");
                        retVal.LastStep = true;
                    }else
                    if (action == SilFunctions.Actions.unlock)
                    {
                        retVal = new AssiStep("stepVerifyFunctionError",  this.CurrentStep.No + 1, "");
                        retVal.LastStep = true;
                    }else
                    {
                        retVal = new AssiStep("stepVerify",  this.CurrentStep.No + 1, "");                            
                    }
                    break;
                case "stepVerify":
                    // stepVerify is the last decision point: unlock ends on the error page, and
                    // anything else ends on the final page.
                    if (action == SilFunctions.Actions.unlock)
                    {
                        retVal = new AssiStep("stepVerifyError",  this.CurrentStep.No + 1, "");
                        retVal.LastStep = true;
                    }else
                    {
                        retVal = new AssiStep("stepVerifyFinal",  this.CurrentStep.No + 1, "");
                        retVal.LastStep = true;
                    }
                    break;
                case "stepVerifyError":
                    break;
                case "stepVerifyFinal":
                    break;
			}
            
            return retVal;
        }

        /// <summary>
        /// returns the maximum of steps id of all steps
        /// </summary>
        protected override int MaxSteps
        {
            get
            {
                // A constant that does not change with lock state or path.
                return 3;
            }
        }

        /// <summary>
        /// Return the page control to be displayed on Assistent
        /// </summary>
        public override IPageInterface getPageControl()
		{
            // Several step names share one page class. The shared page reads step.Name itself to
            // choose its texts.
            switch (this.CurrentStep.Name)
            {
                case "stepPin":
                    if(arg.Context.Plattform == "P3")
                    {
                        // On P3, the function set is cast to P3Functions, and access protection V2
                        // selects the device code page instead of the PIN page.
                        P3Functions f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                        if(f.IsAccesProtectionV2())
                        {
                            return new LockUnlockDeviceCode();
                        }else
                        {
                            return new LockUnlockPinP3();
                        }
                    }else
                    {
                        DtmMethodsBase bas = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                        // Off P3, the same choice between device code and PIN page is made by
                        // IsMet8xx.
                        if (bas.IsMet8xx(arg))
                            return new LockUnlockDeviceCode();
                        else
                            return new LockUnlockPinP3();
                    }
                    
                case "stepUnlockInfo":
                    // The unlock info step and the final verify step both use LockUnlockFinalP3,
                    // which sends different requests for each.
                    return new LockUnlockFinalP3();
                case "stepVerifyString":
                    return new LockUnlockVerifyStringP3();
                case "stepVerifySnr":
                    return new LockUnlockVerifySnrP3();
                case "stepVerifyFunction":
                    return new LockUnlockVerifyFunctionP3();
                    
                case "stepVerify":
                    return new LockUnlockVerifyP3();
                case "stepVerifyStringError":
                case "stepVerifySnrError":
                    // All error and deferred-check steps share the info page.
                    return new LockUnlockInfoP3();
                case "stepVerifyFunctionError":
                case "stepVerifyFunctionLater":
                    return new LockUnlockInfoP3();
                case "stepVerifyError":
                    return new LockUnlockInfoP3();
                case "stepVerifyFinal":
                    return new LockUnlockFinalP3();
                    
			}
			// An unknown step name yields no page.
			return null;
		}

        #region Properties

        /// <summary>
        /// Set by pages and by getNextStep. LockUnlockFinalP3 reads it when it builds the unlock
        /// request.
        /// </summary>
        public SilFunctions.Actions SilAction
        {
            set
            {
                this.action = value;
            }
            get
            {
                return this.action;
            }
        }

        /// <summary>
        /// Empty string until a page stores the entered PIN.
        /// </summary>
        public string InputPin
        {
            set
            {
                this.inputPin = value;
            }
            get
            {
                return this.inputPin;
            }
        }
        /// <summary>
        /// Empty string until a page sets it. It is passed to GetLockActionXmlV2 along with the
        /// PIN.
        /// </summary>
        public string Mode
        {
            set
            {
                this.mode = value;
            }
            get
            {
                return this.mode;
            }
        }
        
        /// <summary>
        /// Read by getNextStep after stepVerifyFunction. It is set in the constructor for verifySIL
        /// devices outside the unlock assistant.
        /// </summary>
        public bool LockedForVerify
        {
            set
            {
                this.lockedForVerify = value;
            }
            get
            {
                return this.lockedForVerify;
            }
        }
        #endregion
        
	}
}
