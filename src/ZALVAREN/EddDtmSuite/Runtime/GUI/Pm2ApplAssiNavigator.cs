/*
 * Runs a three-step assistant for an Mst block. The constructor loads the page definitions. For
 * the new and edit Mst assistant types, it also stores the block number as mstNo and reads the
 * sensor address. For the new type only, it activates the Mst and resets it to defaults. The base
 * navigator then calls getFirstStep and getNextStep, which choose each step from the current
 * step's name. It calls getPageControl to build the control for the current step.
 */
using System.Windows.Forms;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;


using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Zusammenfassende Beschreibung für Pm2ApplAssiNavigator.
	/// </summary>
	public class Pm2ApplAssiNavigator : AssiNavigator
	{
		private Pages pgs;
		private int maxSteps;
		private string mstNo;

        private XmlDocument childList;

		public int sensorAddress = 0;

        /// <summary>
        /// Any other assistentType string leaves mstNo null and sensorAddress at 0, while
        /// picturePanelHeight, labelId and maxSteps are still set.
        /// </summary>
        public Pm2ApplAssiNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData)
        {
            DtmMethodArgument assiDta = assiData;

            Plicsmobile2Functions mf = DtmMethodsBase.GetFunctionsByNamespace(assiDta.Context.FunctionNameSpace) as Plicsmobile2Functions;

            pgs = DtmMethodsBase.LoadPagesDefinition(assiDta.Context);

            picturePanelHeight = 200;
            labelId = "sId_29";
            childList = new XmlDocument();

            maxSteps = 3;

            if (assistentType == "StartNewPlicsMobile2MstAssistent" ||
                assistentType == "StartEditPlicsMobile2MstAssistent")
            {
                downloadRequest = AssiNavigator.DownloadRequestMode.newMst;
                labelId = "anon_sId_111";
                mstNo = assiDta.BlockNo.ToString();

                sensorAddress = mf.GetEbSensorAddress(assiDta, assiDta.BlockNo);
            }

            // Only the new-Mst type resets values, marking them validModified; the edit type keeps
            // the block's existing values.
            if (assistentType == "StartNewPlicsMobile2MstAssistent")
            {
                mf.ActivateMst(assiDta);
                mf.SetMstToDefaultValues(assiDta, InstanceDataStatusTypes.validModified);
            }
        }


		/// <summary>
		/// The first step reuses the next-step logic: with CurrentStep null it yields
		/// inputSelection numbered 1.
		/// </summary>
		protected override AssiStep getFirstStep(object assiData)
		{
			return getNextStep(assiData);
		}

		protected override AssiStep getNextStep(object assiData)
		{
            DtmMethodArgument assiDta = assiData as DtmMethodArgument;
            AssiStep nextStep = null;
            Page p = null;

            // get last step as string
            string stepName = "";
            int no = 1;
            // The number follows the current step: MstValueSelectionPM2 numbered 2 leads to
            // inputFinal numbered 3, which equals maxSteps.
            if (CurrentStep != null)
            {
                stepName = CurrentStep.Name;
                no = CurrentStep.No + 1;
            }

            // An unknown step name, the last step's among them, gives null and ends the loop.
            do
            {
                // select next step
                switch (stepName)
                {
                    case "":
                        // inputSelection and inputFinal carry no Page; their controls come from
                        // getPageControl instead.
                        nextStep = new AssiStep("inputSelection", no, null, mstNo);
                        break;

                    case "inputSelection":
                        p = pgs.getPageByName("MstValueSelectionPM2");
                        nextStep = new AssiStep("MstValueSelectionPM2", no, p, mstNo);
                        break;

                    case "MstValueSelectionPM2":
                        nextStep = new AssiStep("inputFinal", no, null, mstNo);
                        nextStep.LastStep = true;
                        break;

                    default:
                        stepName = "appFinal";
                        break;
                }
            } while ((nextStep == null) && (stepName != "appFinal"));
            return nextStep;
		}

		protected override int MaxSteps
		{
			get
			{
				return maxSteps;
			}
		}

		public override IPageInterface getPageControl()
		{

			// Needs a current step. MstValueSelectionPM2 falls to the default and gets a
			// genericPage.
			switch ( CurrentStep.Name ) 
			{
				case "inputSelection":
					return new Pm2SensorSelection();
				case "inputFinal":
					return new MetFinal();
				default:
					return new genericPage();
			}
		}

		/// <summary>
		/// Reads and writes the same public sensorAddress field that the constructor fills.
		/// </summary>
		public int SensorAddress
		{
			get
			{
				return sensorAddress;
			}

			set
			{
				sensorAddress = value;
			}
		}
	}
}
