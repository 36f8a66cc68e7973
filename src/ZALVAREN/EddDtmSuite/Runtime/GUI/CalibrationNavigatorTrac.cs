/*
 * Drives the calibration assistant by choosing the first page from the assistant type, the next
 * page from the current step and the stored adjustment mode, and a new page control for each step.
 * The zero-rate type and the pulse type each open directly on a single page marked as the last
 * step. Any other type starts at the mode selection page and presets default calibration values.
 * On that full path the counts page follows, then the static weight page when the mode variable is
 * 1 or the dynamic weight page otherwise, and both end at the final page. The public calibration
 * properties are shared storage that the pages read and write through the navigator, as the
 * zero-rate counts page does with TaraDifference and CountAverage.
 */
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// sets up the assistent pages for the calibration
    /// </summary>
    public class CalibrationNavigatorTrac : AssiNavigator, ICalibrationNavigator
    {
        #region fields

        /// <summary>
        /// Set in the constructor and replaced on every getFirstStep call; it becomes null if that
        /// call receives anything other than a DtmMethodArgument.
        /// </summary>
        DtmMethodArgument arg;
        
        /// <summary>
        /// Values held for the whole assistant run; the numeric ones start as the text "0" and the
        /// two measurement results start empty.
        /// </summary>
        string calibrationWeight = "0";
        int calibrationWeightUnitId = 0;
        string calibrationTime = "0";
        string calibrationCounts = "0";
        string calibrationSpeed = "0";
        string calibrationLength = "0";
        int calibrationLengthUnitId = 0;
        string countAverage = "";
        string taraDifference = "";

        #endregion



        #region construction
        /// <summary>
        ///  Initializes a new instance of the <see cref="CalibrationNavigatorTrac"/> class.
        /// </summary>
        public CalibrationNavigatorTrac(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            this.arg = assiData;
            this.downloadRequest = DownloadRequestMode.no;
        }
        #endregion

        #region override functions
        /// <summary>
        /// Retrieve the first assistent step.
        /// </summary>
        /// <param name="assiData">assistent data</param>
        /// <returns>first assistent sp</returns>
        protected override AssiStep getFirstStep(object assiData)
        {
            this.arg = assiData as DtmMethodArgument;
            ProTracFunctions fMan = new ProTracFunctions();
            
            AssiStep firstStep = null;
            // Default first step; every branch below replaces it.
            firstStep = new AssiStep(AssHelper.AssistentSteps.stepCalInfo, 1, "");

            // Assistant type names are compared as exact, case-sensitive strings.
            if (this.assistentType == "StartNullCalibrationAssistentTrac")
            {
                this.labelId = "userA_sId_714";
                // The zero-rate assistant is a one-page assistant that opens on its final info
                // page.
                firstStep = new AssiStep(AssHelper.AssistentSteps.stepNullCalInfoFinal, 1, "");
                firstStep.LastStep = true;
            }
            else if (this.assistentType == "StartPulseCalibrationAssistent")
            {
                this.labelId = "userA_sId_297";
                // The pulse assistant is likewise a single final page.
                firstStep = new AssiStep(AssHelper.AssistentSteps.stepPulseCalInfoFinal, 1, "");
                firstStep.LastStep = true;
            } 
            else
            {
                // Any other type, including an unrecognised one, runs the full calibration that
                // starts at the mode page.
                this.labelId = "userA_sId_759";
                firstStep = new AssiStep(AssHelper.AssistentSteps.stepCalInfo, 1, "");
                // Preset defaults for the full path only; the zero-rate and pulse paths keep the
                // field initialisers.
                this.calibrationLengthUnitId = 45;
                this.calibrationWeightUnitId = 61;
                this.calibrationTime = "1";
                this.calibrationCounts = "45";
                this.calibrationSpeed = "1";
            }

            return firstStep;
        }

        /// <summary>
        /// Retrieve the step after 'curStep'.
        /// </summary>
        /// <param name="assiData">assistent data</param>
        /// <returns>assistent step object for the next step</returns>
        protected override AssiStep getNextStep(object assiData)
        {
            DtmMethodArgument curarg = assiData as DtmMethodArgument;

            AssiStep nextStep = null;
            
            // Step numbers grow by one from the current step; for example, mode page 1, counts
            // page 2, weight page 3, final page 4.
            switch (this.CurrentStep.Name)
            {
                case AssHelper.AssistentSteps.stepCalInfo:
                    // Whatever the mode value, the counts page follows the mode page.
                    if ((curarg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt) == 1)
                    {
                        nextStep = new AssiStep(AssHelper.AssistentSteps.stepGetCounts, this.CurrentStep.No + 1, "");
                    }
                    else
                    {
                        nextStep = new AssiStep(AssHelper.AssistentSteps.stepGetCounts, this.CurrentStep.No + 1, "");
                    }
                    break;
                // The zero-rate counts page is followed by the zero-rate final page.
                case AssHelper.AssistentSteps.stepNullGetCounts:
                    nextStep = new AssiStep(AssHelper.AssistentSteps.stepNullCalInfoFinal, this.CurrentStep.No + 1, "");
                    nextStep.LastStep = true;
                    break;
                case AssHelper.AssistentSteps.stepGetCounts:
                    // Mode 1 selects the static weight page; 0 or any other value selects the
                    // dynamic one.
                    if ((curarg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt) == 1)
                    {
                        nextStep = new AssiStep(AssHelper.AssistentSteps.stepCalGetWeightStatic, this.CurrentStep.No + 1, "");
                    }
                    else
                    {
                        nextStep = new AssiStep(AssHelper.AssistentSteps.stepCalGetWeight, this.CurrentStep.No + 1, "");
                    }
                    break;
                case AssHelper.AssistentSteps.stepCalGetWeight:
                    // Both weight pages lead to the same final page, which is marked as the last
                    // step.
                    nextStep = new AssiStep(AssHelper.AssistentSteps.stepCalInfoFinal, this.CurrentStep.No + 1, "");
                    nextStep.LastStep = true;
                    break;
                case AssHelper.AssistentSteps.stepCalGetWeightStatic:
                    nextStep = new AssiStep(AssHelper.AssistentSteps.stepCalInfoFinal, this.CurrentStep.No + 1, "");
                    nextStep.LastStep = true;
                    break;
                // The final step and any step name not listed return null, so no further step is
                // produced.
                case AssHelper.AssistentSteps.stepCalInfoFinal:
                    break;
            }

            return nextStep;
        }

        /// <summary>
        /// Maximum amount of steps to be shown in progress control.
        /// </summary>
        protected override int MaxSteps
        {
            // Fixed count for the progress control, the same whichever path is taken.
            get { return 3; }
        }

        /// <summary>
        /// Creates the needed user control for a assistent type.
        /// </summary>
        /// <returns>a user control for the actual assistent page</returns>
        public override IPageInterface getPageControl()
        {
            // Creates a new page instance on every call; a step name not mapped here returns null.
            switch (this.CurrentStep.Name)
            {
                case AssHelper.AssistentSteps.stepCalInfo:
                    // The mode selection page, which writes BeltScale_AdjustmentMode_Mode that
                    // getNextStep branches on.
                    return new CalibrationInfoTrac();

                case AssHelper.AssistentSteps.stepNullGetCounts:
                    // The zero-rate counts page, which stores its results in TaraDifference and
                    // CountAverage.
                    return new CalibrationNullGetCountsTrac();

                case AssHelper.AssistentSteps.stepGetCounts:
                    return new CalibrationGetCounts();

                case AssHelper.AssistentSteps.stepCalGetWeight:
                    return new CalibrationWeight();

                case AssHelper.AssistentSteps.stepCalGetWeightStatic:
                    return new CalibrationWeightStatic();

                case AssHelper.AssistentSteps.stepNullCalInfoFinal:
                    return new CalibrationNullInfoV3Trac();

                case AssHelper.AssistentSteps.stepPulseCalInfoFinal:
                    return new CalibrationPulseInfo();

                case AssHelper.AssistentSteps.stepCalInfoFinal:
                    return new CalibrationFinalTrac();
            }

            return null;
        }

        #endregion


        #region properties

        /// <summary>
        /// Pages of this assistant reach these values through the navigator; the setters store the
        /// values without conversion or checks.
        /// </summary>
        public string CalibrationWeight
        {
            get { return this.calibrationWeight; }
            set { this.calibrationWeight = value; }
        }
        public int CalibrationWeightUnitId
        {
            get { return this.calibrationWeightUnitId; }
            set { this.calibrationWeightUnitId = value; }
        }
        public string CalibrationTime
        {
            get { return this.calibrationTime; }
            set { this.calibrationTime = value; }
        }
        public string CalibrationCounts
        {
             get { return this.calibrationCounts; }
            set { this.calibrationCounts = value; }
        }
        public string CalibrationSpeed
        {
            get { return this.calibrationSpeed; }
            set { this.calibrationSpeed = value; }
        }
        public string CalibrationLength
        {
              get { return this.calibrationLength; }
            set { this.calibrationLength = value; }
        }
        public int CalibrationLengthUnitId
        {
              get { return this.calibrationLengthUnitId; }
            set { this.calibrationLengthUnitId = value; }
        }
        /// <summary>
        /// Written by the zero-rate counts page from the TaraDifference attribute of its
        /// measurement result.
        /// </summary>
        public string TaraDifference
        {
            get { return this.taraDifference; }
            set { this.taraDifference = value; }
        }
        /// <summary>
        /// Written by the zero-rate counts page from the CollectedCounts attribute of its
        /// measurement result.
        /// </summary>
        public string CountAverage
        {
            get { return this.countAverage; }
            set { this.countAverage = value; }
        }
        #endregion
    }
}
