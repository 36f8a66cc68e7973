/*
 * Drives the calibration assistant by turning the current step name into the next step and into
 * the page control shown for it. getFirstStep picks the start from the assistant type and the
 * device version. On devices compatible with version J, the null and pulse assistants jump
 * straight to a final info step; on others they start by measuring counts. Any other assistant
 * type opens the weigh calibration info page and seeds default values. getNextStep then walks a
 * fixed chain, branching on WeighCalibrationMode after the counts step. The string and unit
 * properties are shared state that the pages read and write while the assistant runs.
 */
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Navigator of the calibration assistant.
	/// Depending on the assistant type and the version of the device, the steps of the
	/// null calibration, the pulse calibration or the weigh calibration are provided.
	/// </summary>
	public class CalibrationNavigator : AssiNavigator, ICalibrationNavigator
	{
		/// <summary>
		/// Argument of the assistant, set in the constructor and again in getFirstStep;
		/// getPageControl uses it for its version check.
		/// </summary>
		Runtime.DtmLibrary.DtmMethodArgument arg = null;

		/// <summary>
		/// Values exchanged between pages; they start as "0", or 0 for unit ids, and only the weigh
		/// calibration branch of getFirstStep replaces them with other defaults.
		/// </summary>
		private string calibrationWeight = "0";
		private int calibrationWeightUnitId = 0;
		private string calibrationTime = "0";
		private string calibrationCounts = "0";
		private string calibrationSpeed = "0";
		private string calibrationLength = "0";
		private int calibrationLengthUnitId = 0;

		/// <summary>
		/// Empty until a successful null rate measurement stores the device's results through the
		/// TaraDifference and CountAverage properties.
		/// </summary>
		private string countAverage = "";
		private string taraDifference = "";

		public CalibrationNavigator(Runtime.DtmLibrary.DtmMethodArgument assiData, string assistentType)
			:base(assiData, assistentType)
		{
			arg = assiData;
			downloadRequest = DownloadRequestMode.yes;
		}

		protected override Runtime.DeviceDescription.AssiStep getFirstStep(object assiData)
		{
			arg = assiData as DtmMethodArgument;
			ProTracFunctions dtm = new ProTracFunctions();
			Runtime.DeviceDescription.AssiStep firstStep = null;

			firstStep = new Runtime.DeviceDescription.AssiStep("stepCalInfo", 1, "");

			// Each branch sets the label id and replaces the provisional first step; steps marked
			// LastStep end the chain, because getNextStep has no successor for them.
			if (assistentType == "StartNullCalibrationAssistent")
			{
				this.labelId = "mira_sId_714";
				if (dtm.IsCompatibleVersion("J", arg.Variables))
				{
					firstStep = new Runtime.DeviceDescription.AssiStep("stepNullCalInfoFinal", 1, "");
					firstStep.LastStep = true;
				}
				else
				{
					firstStep = new Runtime.DeviceDescription.AssiStep("stepNullGetCounts", 1, "");
				}
			}
			else if (assistentType == "StartPulseCalibrationAssistent")
			{
				this.labelId = "mira_sId_297";
				if (dtm.IsCompatibleVersion("J", arg.Variables))
				{
					firstStep = new Runtime.DeviceDescription.AssiStep("stepPulseCalInfoFinal", 1, "");
					firstStep.LastStep = true;
				}
				else
				{
					// The pulse assistant uses the same counts step as the null assistant, so both
					// continue to stepNullCalInfoFinal.
					firstStep = new Runtime.DeviceDescription.AssiStep("stepNullGetCounts", 1, "");
				}
			}
			else
			{
				this.labelId = "mira_sId_759";
				firstStep = new Runtime.DeviceDescription.AssiStep("stepCalInfo", 1, "");
				calibrationLengthUnitId = 45;
				calibrationWeightUnitId = 61;
				calibrationTime = "1";
				calibrationCounts = "45";
				calibrationSpeed = "1";
			}
			return firstStep;
		}

		protected override Runtime.DeviceDescription.AssiStep getNextStep(object assiData)
		{
			// This local arg shadows the field; the branching below reads WeighCalibrationMode
			// from the argument passed in.
			DtmMethodArgument arg = assiData as DtmMethodArgument;
			Runtime.DeviceDescription.AssiStep nextStep = null;

			// Successors are numbered CurrentStep.No + 1; names with no case, including
			// stepCalInfoFinal and the two single-step finals, yield null.
			string stepName = this.CurrentStep.Name;

			switch(stepName)
			{
				case "stepCalInfo":
					if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 1)
						nextStep = new Runtime.DeviceDescription.AssiStep("stepGetCounts", this.CurrentStep.No + 1, "");
					else
						nextStep = new Runtime.DeviceDescription.AssiStep("stepGetCounts", this.CurrentStep.No + 1, "");
					break;
				case "stepNullGetCounts":
					nextStep = new Runtime.DeviceDescription.AssiStep("stepNullCalInfoFinal", this.CurrentStep.No + 1, "");
					nextStep.LastStep = true;
					break;
				case "stepGetCounts":
					// Mode 1, as set on the CalibrationInfo page, leads to the static weight page;
					// any other value, including 0, leads to stepCalGetWeight. Example: info is
					// step 1, counts 2, weight 3, final 4.
					if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 1)
						nextStep = new Runtime.DeviceDescription.AssiStep("stepCalGetWeightStatic", this.CurrentStep.No + 1, "");
					else
						nextStep = new Runtime.DeviceDescription.AssiStep("stepCalGetWeight", this.CurrentStep.No + 1, "");
					break;
				case "stepCalGetWeight":
				case "stepCalGetWeightStatic":
					nextStep = new Runtime.DeviceDescription.AssiStep("stepCalInfoFinal", this.CurrentStep.No + 1, "");
					nextStep.LastStep = true;
					break;
				case "stepCalInfoFinal":
					break;
			}

			return nextStep;
		}

		protected override int MaxSteps
		{
			get
			{
				return 3;
			}
		}

		/// <summary>
		/// Each call builds a new page for the current step name and returns null for a name not
		/// listed.
		/// </summary>
		public override IPageInterface getPageControl()
		{
			switch (this.CurrentStep.Name)
			{
				case "stepCalInfo":
					return new CalibrationInfo();
				case "stepNullGetCounts":
					return new CalibrationNullGetCounts();
				case "stepGetCounts":
					return new CalibrationGetCounts();
				case "stepCalGetWeight":
					return new CalibrationWeight();
				case "stepCalGetWeightStatic":
					return new CalibrationWeightStatic();
				case "stepNullCalInfoFinal":
					ProTracFunctions dtm = new ProTracFunctions();
					// Devices compatible with version L get the CalibrationNullInfoV3 page; all
					// others get CalibrationNullInfo.
					if (dtm.IsCompatibleVersion("L", arg.Variables))
						return new CalibrationNullInfoV3();
					else
						return new CalibrationNullInfo();
				case "stepPulseCalInfoFinal":
					return new CalibrationPulseInfo();
				case "stepCalInfoFinal":
					return new CalibrationFinal();
			}

			return null;
		}


		#region Properties
		/// <summary>
		/// Weightreading of the operator.
		/// </summary>
		public string CalibrationWeight
		{
			get
			{
				return this.calibrationWeight;
			}
			set
			{
				this.calibrationWeight = value;
			}
		}

		/// <summary>
		/// Unit id of the calibration weight; the weigh branch of getFirstStep seeds it with 61.
		/// </summary>
		public int CalibrationWeightUnitId
		{
			get
			{
				return this.calibrationWeightUnitId;
			}
			set
			{
				this.calibrationWeightUnitId = value;
			}
		}

		/// <summary>
		/// Measuring time.
		/// </summary>
		public string CalibrationTime
		{
			get
			{
				return this.calibrationTime;
			}
			set
			{
				this.calibrationTime = value;
			}
		}

		/// <summary>
		/// Counts per measuring interval returned by the level gauge.
		/// </summary>
		public string CalibrationCounts
		{
			get
			{
				return this.calibrationCounts;
			}
			set
			{
				this.calibrationCounts = value;
			}
		}

		/// <summary>
		/// Belt speed during the calibration.
		/// </summary>
		public string CalibrationSpeed
		{
			get
			{
				return this.calibrationSpeed;
			}
			set
			{
				this.calibrationSpeed = value;
			}
		}

		/// <summary>
		/// Cell length set by the operator.
		/// </summary>
		public string CalibrationLength
		{
			get
			{
				return this.calibrationLength;
			}
			set
			{
				this.calibrationLength = value;
			}
		}

		/// <summary>
		/// Unity id of the cell length.
		/// </summary>
		public int CalibrationLengthUnitId
		{
			get
			{
				return this.calibrationLengthUnitId;
			}
			set
			{
				this.calibrationLengthUnitId = value;
			}
		}

		/// <summary>
		/// Written by CalibrationNullGetCounts from the TaraDifference attribute of a successful
		/// data collection result.
		/// </summary>
		public string TaraDifference
		{
			get
			{
				return this.taraDifference;
			}
			set
			{
				this.taraDifference = value;
			}
		}

		/// <summary>
		/// Written from the CollectedCounts attribute of that same result.
		/// </summary>
		public string CountAverage
		{
			get
			{
				return this.countAverage;
			}
			set
			{
				this.countAverage = value;
			}
		}

		#endregion
	}
}
