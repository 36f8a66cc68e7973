using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	#region enums

	/// <summary>
	/// controls what is to do after the last step of an assistent 
	/// </summary>
	public abstract class AssiNavigator
	{
		#region members
		/// <summary>
		/// the configured steps of an assistent are recorded here
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep[] steps;
		/// <summary>
		/// the current step of an assistent
		/// </summary>
		private int currentStep;
		/// <summary>
		/// contains the type of the assistent. eg. DDManual, DDAutomatic ...
		/// </summary>
		protected string assistentType;
		/// <summary>
		/// stores the label id of an assistent (used for online help)
		/// </summary>
		protected string labelId;
		/// <summary>
		/// contains the blockNo for the navigator instance for where this assistent is used for
		/// </summary>
		protected int blockNo;
		protected ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary;

		/// <summary>
		/// controls the download mode
		/// </summary>
		protected DownloadRequestMode downloadRequest;
		/// <summary>
		/// if true, the navigator leaves always the current step, once he arrives there
		/// </summary>
		private bool blockStepBack;
		/// <summary>
		/// if true, the navigator leaves always the current step, once he arrives there
		/// </summary>
		private bool blockStepCancel;

		private bool blockStepForward;

		/// <summary>
		/// gui refreshes heading bar with self created resources for description of future tasks in this assistant
		/// </summary>
		protected  bool customHeader;
		/// <summary>
		/// if LastStep is true and an assi summary exists, the data is stored here
		/// </summary>
		private AssistantSummaryItem[] assistSummaryItemData;
		/// <summary>
		/// is used during PreExecute methods, e.g. data for adjustment point
		/// </summary>
		string assistData;
        #endregion
        #region events

        /// <summary>
		/// A method may use this event to communicate per parameters with it's environment
		/// </summary>
		public event Assistent2BaseControl.OnActionEvent OnAction;

		/// <summary>
		/// A method may raise an event wanting some settings concerning the cancel messages to be applied
		/// </summary>
		public event Assistent2BaseControl.OnCancelMsgSettingsEvent OnCancelMsgSettings;
		
		#endregion
		#region Navigation methods & abstract methods / properties
        /// <summary>
        /// Property storing the maximum number of steps for an assistant
        /// </summary>
        protected abstract int MaxSteps { get ;}
        /// <summary>
        /// This method determines the subsequent step to a current one.
        /// </summary>
        /// <param name="assiData">Method settings</param>
        /// <returns>Subsequent step</returns>
        protected abstract ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep getNextStep(object assiData);
		/// <summary>
		/// Method determines the first step for a given assistant.
		/// </summary>
		/// <param name="assiData">Method settings</param>
		/// <returns>The one and only step of an one step assistant</returns>
		protected abstract ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep getFirstStep(object assiData);
		protected virtual ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep jumpOver(object assiData) { return null; }
	    #endregion

	    #region constructors

	    public AssiNavigator(DtmMethodArgument assiData)
	    {
		    this.blockNo = assiData?.BlockNo ?? 0;
		    this.dictionary = assiData.Dictionary;
		    this.steps = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep[100];
		    
		    assistentType = "";
		    blockStepBack = false;
		    blockStepCancel = false;
		    downloadRequest = DownloadRequestMode.yes;
		    blockStepForward = false;
		    customHeader = false;
	    }
        public AssiNavigator(DtmMethodArgument assiData, string assistentType)
        {
	        this.blockNo = assiData?.BlockNo ?? 0;
	        this.dictionary = assiData.Dictionary;
            this.assistentType = assistentType;
			this.steps = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep[100];
			blockStepBack = false;
			blockStepCancel = false;
			downloadRequest = DownloadRequestMode.yes;
			blockStepForward = false;
			customHeader = false;
		}
		#endregion

		#region public properties
		/// <summary>
		/// only a getter for the assistent type
		/// </summary>
		public string AssistentType
		{
			get { return assistentType; }
		}
		public string LabelId
		{
			get { return labelId; }
			set { labelId = value; }
		}
		/// <summary>
		/// tells if an assistent is a navigator. That means, if downloading is active, an one step assistent
		/// must be handled more sophiscated, because it is down immediately.
		/// </summary>
		public bool OneStepAssistant
		{
			set { oneStepAssistant = value; }
			get { return oneStepAssistant; }
		}
		/// <summary>
		/// gui refreshes heading bar with self created resources for description of future tasks in this assistant
		/// </summary>
		public bool CustomHeader
		{
			get { return customHeader; }
			set { customHeader = value; }
		}
		/// <summary>
		/// gets/sets the height of the picture panel
		/// </summary>
		protected int picturePanelHeight = 200;
		/// <summary>
		/// tells if an assistant is a one step assistant
		/// </summary>
		protected bool oneStepAssistant = false;
		/// <summary>
		/// helper to store previous step
		/// </summary>
		private int newPrevStep = 0;
		/// <summary>
		/// block no of navigator
		/// </summary>
		public int BlockNo
		{
			get { return blockNo; }
			set { blockNo = value; }
		}
		#endregion

		#region public methods
		/// <summary>
		/// Initializes the assistent.
		/// Must be called once before any other method is called
		/// <param name="assiData">Configured data of an assistent</param>
		/// </summary>
		public void Initialize(object assiData)
		{
			steps[1] = getFirstStep(assiData);
			currentStep = 1;
		}

		/// <summary>
		/// Gives the current step
		/// </summary>
		public ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep CurrentStep
		{
			get { return steps[currentStep]; }
		}

        /// <summary>
        /// Gives info on current step
        /// </summary>
        public virtual ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep CurrentStepInfo
        {
            get { return steps[currentStep]; }
        }


        /// <summary>
        /// one step is gone forward
        /// </summary>
        /// <returns>new current step. > 0 else 0 because there is no upcoming step</returns>
        public int NextStep(object assiData)
		{
			ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep step;
			step = this.getNextStep(assiData);
			if(step != null)
			{
				currentStep++;
				steps[currentStep] = step;
				return currentStep;
			}
			else
                return 0; // if zero is returned, then the end of the wizard was reached
		}
		/// <summary>
		/// jump one or more steps
		/// </summary>
		/// <returns>new current step. > 0 else 0 because there is no upcoming step</returns>
		public int JumpOver(object assiData)
		{
			ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep step;
			step = this.jumpOver(assiData);
			if(step != null)
			{
				currentStep = step.No;
				steps[currentStep] = step;
				return currentStep;
			}
			else
				return 0; // if zero is returned, then the end of the wizard was reached
		}
		/// <summary>
		/// one step is gone back.
		/// </summary>
		/// <returns>new current step. > 0 else 0 because there is no upcoming step</returns>
		public int PrevStep()
		{
			if(currentStep > 1)
			{
				steps[currentStep] = null;
				if (newPrevStep > 0)
				{
					currentStep = newPrevStep;
				}
				else
				{
					currentStep--;
				}
				blockStepForward = false; // activate forward existence from now
				return currentStep;
			}
			else
				return 0;
		}
		/// <summary>
		/// if this member is true, the navigator leaves always the current step, once he arrives there
		/// </summary>
		public bool BlockStepForward
		{
			get
			{
				return blockStepForward;
			}
			set
			{
				blockStepForward = value;
			}
		}
		/// <summary>
		/// if this member is true, the navigator leaves always the current step, once he arrives there
		/// </summary>
		public bool BlockStepBack
		{
			get
			{
				return blockStepBack;
			}
			set
			{
				blockStepBack = value;
			}
		}
		/// <summary>
		/// if this member is true, the navigator leaves always the current step, once he arrives there
		/// </summary>
		public bool BlockStepCancel
		{
			get
			{
				return blockStepCancel;
			}
			set
			{
				blockStepCancel = value;
			}
		}
		/// <summary>
		/// sets and gets the assistent summary data
		/// </summary>
		public ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssistantSummaryItem[] AssistSummaryItemData
		{
			get
			{
				return assistSummaryItemData;
			}
			set
			{
				assistSummaryItemData = value;
			}
		}
		/// <summary>
		/// gets/sets the assistent data in PreExecute methods
		/// </summary>
		public string AssistData
		{
			get { return assistData; }
			set { assistData = value; }
		}
		/// <summary>
		/// allows setting a PrevStep for rare use cases
		/// </summary>
		/// <param name="newPrevStep"></param>
		protected void setPrevStep(int newPrevStep)
		{
			this.newPrevStep = newPrevStep;
		}
		/// <summary>
		/// gets/sets the height of the picture panel
		/// </summary>
		public int PicturePanelHeight
		{
			set { picturePanelHeight = value; }
			get { return picturePanelHeight; }
		}
		/// <summary>
		/// In rare cases it may be useful to communicate directly between a method and its environment.
		/// Environment may be the assistant or the process control dtm. In both cases it may be useful, that a method
		/// wants the download function to be started, after a method step has finished succesfully.
		/// <param name="requestId">Type of request</param>
		/// <param name="requestData">Request specific data</param>
		/// <param name="resultData">Result data if any</param>
		/// </summary>
		protected void Action(string requestId, string requestData, ref string resultData)
		{
			if (OnAction != null)
				OnAction(this, requestId, requestData, ref resultData);
		}
		#endregion download request
		/// <summary>
		/// Some methods leads to situation, that the settings which are always done before an assistant is done may not be 
		/// reasonable to the assistants behave. As a consequence, this methods switches the download and the history functions on or off.
		/// Both functions may be configured independent of each other using values of the enumeration DownloadRequestMode.
		/// </summary>
		/// <param name="downloadSetting">What’s to setup resp. DownloadRequestMode.</param>
		public DownloadRequestMode DownloadRequest
		{
			set
			{
				downloadRequest = value;
			}
			get { return downloadRequest; }
		}
		/// <summary>
		/// A method wants to enable/disable a cancel message of its own.
		/// <param name="textId">Cancel message text id</param>
		/// <param name="enabled">Indicates whether or not to interpret</param>
		/// </summary>
		protected void SetCancelMsgSettings(string textId, bool enabled)
		{
			if (OnCancelMsgSettings != null)
				OnCancelMsgSettings(this, textId, enabled);
		}

		/// <summary>
		/// gives the button forward text for dynamic buttons
		/// Attention: CurrentStep might be null if this method is called from within AssistentMethod!
		/// </summary>
		/// <returns></returns>
		public virtual string GetForwardText()
		{
			return (dictionary.Text("5350") + " >");
		}
		/// <summary>
		/// gives the property jump over
		/// </summary>
		/// <returns></returns>
		public virtual bool GetJumpOverVisible()
		{
			return false;
		}
		/// <summary>
		/// gives the jump over text
		/// </summary>
		/// <returns></returns>
		public virtual string GetJumpOverText()
		{
			return "";
		}
		/// <summary>
		/// give the custom heading 
		/// </summary>
		/// <returns></returns>
		public virtual string GetCustomHeader()
		{
			return "";
		}
		/// <summary>
		/// evals the activity of the step back button
		/// </summary>
		/// <returns></returns>
		public virtual bool GetStepBackEnabled()
		{
			return CurrentStepInfo.No > 1 && !BlockStepBack;
		}

        public abstract IPageInterface getPageControl();
        
        public virtual bool LastStep()
        {
            return true;
        }


        #region types

        /// <summary>
        /// defines the click on the download button is disabled, enabled or enabled with question
        /// </summary>
        public enum DownloadRequestMode
		{
			no,
			yes,
			withQuestion,
			/// <summary>download of the digital filter settings</summary>
			digFilter,
			/// <summary>download of a new measuring point</summary>
			newMst
		}
		#endregion
	}
	#endregion enums
}
