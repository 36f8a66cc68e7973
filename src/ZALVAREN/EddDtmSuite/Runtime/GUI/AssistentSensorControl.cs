/*
 * Hosts the sensor-side wizards. When a wizard is first entered, it turns the assistentType string
 * into a navigator object that drives the wizard's pages. When the wizard is left, it tells the
 * base control which result to hand back and whether there is unsaved data. All three hooks switch
 * on the same assistentType string. A new wizard type therefore needs a case in addInitialization
 * and, if it edits device data, usually also in getResult and getDataChanged. deviceData, context,
 * dictionary, paramList and navigator are not declared here and are used as members of the base
 * control.
 */
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class AssistentSensorControl : Assistent2BaseControl
    {
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Only the designer container is built here; the navigator is created later in
        /// addInitialization.
        /// </summary>
        public AssistentSensorControl()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
        }

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen. 
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal; the base class is
			// disposed in both cases.
			if( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

        //Beim ersten Betreten des Assistenten
        protected override bool addInitialization(int blockNo)
        {
            DtmMethodArgument arg = new DtmMethodArgument(deviceData, context, dictionary, 0, paramList);
            // Each case creates its navigator with a fresh DtmMethodArgument carrying blockNo and
            // passes the type string along. Navigator classes shared by several strings can tell
            // their variants apart that way, e.g. LockUnlockNavigator serves four lock and unlock
            // types. A string matching no case leaves navigator as it was.
            switch(assistentType)
            {
				case "StartDeviceTrendAssistent":
					navigator = new DeviceTrendNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
                case "StartLockAssistent":
                case "StartSilLockAssistent":
                case "StartUnlockAssistent":
                case "StartLockedForVerifyAssistent":
                    navigator = new LockUnlockNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
                    break;
                case "StartLockP3Assistent":
                case "StartSilLockP3Assistent":
                case "StartUnlockP3Assistent":
                case "StartLockedForVerifyP3Assistent":
                    navigator = new LockUnlockP3Navigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
                    break;
				// Null, pulse and full calibration all use CalibrationNavigator; the three Trac
				// variants below use CalibrationNavigatorTrac instead.
				case "StartNullCalibrationAssistent":
    				navigator = new CalibrationNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				case "StartPulseCalibrationAssistent":
					navigator = new CalibrationNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				case "StartCalibrationAssistent":
					navigator = new CalibrationNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				case "StartNullCalibrationAssistentTrac":
					navigator = new CalibrationNavigatorTrac(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				case "StartPulseCalibrationAssistentTrac":
					navigator = new CalibrationNavigatorTrac(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				case "StartCalibrationAssistentTrac":
					navigator = new CalibrationNavigatorTrac(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				case "StartOffsetCorrectionAssistent":
					navigator = new OffsetCorrection(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
                case "StartCurrentCalibrationAssistent":
                    navigator = new CurrentCalibrationNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
                    break;
				case "StartEchoCurveStorageAssistent":
					navigator = new EchoCurveStorageNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				case "StartChangeAddressAssistent":
					navigator = new ChangeAddressNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				case "StartDielectricAssistent":
					navigator = new DielectricCalculateNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				case "StartHwExchangeAssistent":
					navigator = new HwExNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				// The device test and the SIL proof test of every device with the test; the proof
				// test with its simulation steps only on the point level switches.
				case "StartMetrologyAssistent":
				case "StartSilMetrologyAssistent":
					navigator = new MetrologyNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				// When the function set for the context's namespace is any other type, navigator
				// is not assigned here and the method still returns true.
				case "StartProofAssistent":
					if (DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) is P3PointFunctions)
						navigator = new MetrologyNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
				case "StartSetupAssistent":
					navigator = new SetupAssiNavigator(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
					break;
            }
            // True is returned for every type, known or not, so initialization is never reported
            // as failed from here.
            return true;
        }

        //beim verlassen des Assistenten
        protected override object getResult()
        {
            // Six wizard types hand deviceData back as the result; every other type, including the
            // lock wizards and null or pulse calibration, returns null.
            switch (assistentType)
            {
                case "StartDeviceTrendAssistent":
				case "StartEchoCurveStorageAssistent":
				case "StartCalibrationAssistent":
				case "StartCalibrationAssistentTrac":
				case "StartChangeAddressAssistent":
				case "StartDielectricAssistent":
				{
                    return deviceData;
				}
                default:
                    return null;
            }
        }

        //wird aufgerufen um überprüfen zu können ob auf der Oberfläche zuvor Daten eingeben worden sind, die gespeichert werden müssen
        protected override bool getDataChanged()
        {
            // Thirteen types report changed data to the base control. StartChangeAddressAssistent
            // returns deviceData in getResult but is not listed here, so it reports false.
            switch (assistentType)
            {
				case "StartDeviceTrendAssistent":
				case "StartEchoCurveStorageAssistent": 
                case "StartLockAssistent":
                case "StartSilLockAssistent":
                case "StartUnlockAssistent":
                case "StartLockedForVerifyAssistent":
                case "StartLockP3Assistent":
                case "StartSilLockP3Assistent":
                case "StartUnlockP3Assistent":
                case "StartLockedForVerifyP3Assistent":
				case "StartCalibrationAssistent":
				case "StartCalibrationAssistentTrac":
				case "StartDielectricAssistent":
                    return true;
                default:
                    return false;
            }
        }
    }
}
