/*
 * Wraps the assistant navigator for assistants that have exactly one step, so no real navigation
 * takes place. Either constructor stores the page control that getPageControl later hands out: the
 * first takes a ready control, the second stores a page name and creates a genericPage. When the
 * base asks for the first step, a non-empty stored name is resolved against the loaded page
 * definitions; otherwise the step carries no page. The step is always flagged as the last, and no
 * next step is ever produced.
 */
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// In principle just a wrapper for the navigator who is not navigating, because he serves for one step assistants
	/// </summary>
	public class OneStepAssistentNavigator : AssiNavigator
	{
		/// <summary>
		/// internal handle to usercontrol
		/// </summary>
        private IPageInterface pageControl;

		/// <summary>
		/// handle to loaded page by name (alternative to pageControl)
		/// </summary>
		private string pageName;

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="assiData">configuration data for method</param>
		/// <param name="assistentType">the type of an assistent. Output information.</param>
		/// <param name="labelId">label id for online help</param>
		/// <param name="pageControl">user page control</param>
		public OneStepAssistentNavigator(DtmMethodArgument assiData, string assistentType, string labelId, IPageInterface pageControl)
			: base(assiData)
		{
			this.labelId = labelId;
			// Flags this navigator to the base as a one-step assistant.
			oneStepAssistant = true;
			this.pageControl = pageControl;
		}

		/// <summary>
		///  Alternative Ctor
		/// </summary>
		/// <param name="assiData">configuration data for method</param>
		/// <param name="assistentType">the type of an assistent. Output information.</param>
		/// <param name="labelId">label id for online help</param>
		/// <param name="pageName">name of the page to load</param>
		public OneStepAssistentNavigator(DtmMethodArgument assiData, string assistentType, string labelId, string pageName)
			: base(assiData)
		{
			this.labelId = labelId;
			oneStepAssistant = true;
			this.pageName = pageName;
            // With only a name given, a genericPage is the frame; its page definition is looked up
            // by name in getFirstStep.
            this.pageControl = new genericPage();
		}

		/// <summary>
		/// just dummy because who cares about the number of steps in a one step assistant
		/// </summary>
		protected override int MaxSteps
		{
			// Fixed at 1, matching the single step that getFirstStep builds.
			get { return 1; }
		}

		/// <summary>
		/// always a new navigation does not exist
		/// </summary>
		/// <param name="assiData"></param>
		/// <returns></returns>
        protected override ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep getNextStep(object assiData)
        {
            // Null means there is never a step after the first.
            return null;
        }
		/// <summary>
		/// builds the one and only element of this navigator
		/// </summary>
		/// <returns></returns>
        protected override ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep getFirstStep(object assiData)
        {
            DtmMethodArgument arg = assiData as DtmMethodArgument;

			ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep step;
			// resolve page by name
			if (pageName != null && pageName != "")
			{
				// load pages at first
				ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Pages pages = DtmMethodsBase.LoadPagesDefinition(arg.Context);
				// get page by name
				ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Page page = pages.getPageByName(this.pageName);

				// The page comes from the definitions loaded for the argument's context.
				step = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("Step1", 1, page, blockNo.ToString());
			}
			else step = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("Step1", 1, null, blockNo.ToString());

			// Marks the only step as final.
			step.LastStep = true;
			return step;
        }

        /// <summary>
        /// returns the page control stored by Ctor for frames
        /// </summary>
        /// <returns></returns>
        public override IPageInterface getPageControl()
		{
			// For the name-based constructor this is the genericPage created there.
			return this.pageControl;
		}
	}
}
