using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
    // Logische Änderungen
    // ===================
    // GetResult Action:   Javascript bzw. Device-Parameter aus dem eigenen Block wird abgefragt.
    // SetResult Action:   Javascript bzw. Device-Parameter des eigenen Blockes wird aktualisiert.
    // GetOnlineData:      Workingset-Parameter vom Host wird abgefragt.
    // UpdateOnlineData:   Workingset-Parameter des Hosts wird aktualisiert.

    public partial class AssistentPageBase : System.Windows.Forms.UserControl, IPageInterface {
        public delegate void OnAsyncActionFinishedEvent(object sender, bool success);
        public event OnAsyncActionFinishedEvent OnAsyncActionFinished;

        public delegate void OnUpdateAssistantViewEvent();
        public event OnUpdateAssistantViewEvent OnUpdateAssistantView;

        #region EventHandler methods
        /// <summary>
        /// Asynchronous action finished
        /// </summary>
        /// <param name="success"></param>
        protected void onAsyncActionFinished(bool success) {
            if (null != OnAsyncActionFinished) {
                OnAsyncActionFinished(this, success);
            }
        }

        /// <summary>
        /// Requests an update of the assistant view
        /// </summary>
        protected void onUpdateAssistantView()
        {
            if (null != OnUpdateAssistantView)
                OnUpdateAssistantView();
        }
        #endregion

        #region private variables
        protected DtmMethodArgument arg;
        protected ViewSettings viewSettings;
        protected AssiStep step;
        protected AssiNavigator navigator;
        /// <summary>
        /// Returned both by MinimumSize and by MinimalSize, so a derived page changes the two at
        /// once by setting this field.
        /// </summary>
        protected Size minimumSize = new Size(550, 375);  
        #endregion
        #region constructor methods

        public AssistentPageBase() {
            InitializeComponent();
        }

        #endregion


        /// <summary>
        /// Freigeben der verwendeten Ressourcen.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
					components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region virtual methods
        #region initialize methods
        /// <summary>
        /// Method for initialization of the user interface as well as
        /// initialization of inherated members and so one. Derived 
        /// classes may override this method to perform additional 
        /// initializations. If overriden, this method of the base class 
        /// should be called first.
        /// This method is called only once, when the popup window is opened.
        /// </summary>
        public bool InitPage(DtmMethodArgument arg, ViewSettings viewSettings, AssiStep step, AssiNavigator navigator) {
            // Stores the arguments for use by derived pages. OnLanguageChanged and
            // showCommunication use arg and viewSettings later, so they fail if InitPage has not
            // run.
            this.arg = arg;
            this.viewSettings = viewSettings;
            this.step = step;
            this.navigator = navigator;
            // Navigator must be non-null here, and viewSettings on the next line too. A null
            // argument makes this throw before initPage runs.
            panelPicture.Height = navigator.PicturePanelHeight;
			vvoProgressBar1.SetOemColor(viewSettings.QuickSetupProgressBarActiveColor, viewSettings.QuickSetupProgressBarDoneColor);
            // Derived pages must override initPage rather than InitPage, because InitPage is not
            // virtual. The fields above are already set when initPage is called.
            return initPage();
        }
		public override System.Drawing.Size MinimumSize {
			get { return minimumSize; }
		}
        /// <summary>
        /// overridable method for initialisation of the derived class
        /// called only once
        /// </summary>
        protected virtual bool initPage() {
            return true;
        }

        /// <summary>
        /// overridable method for validation of the user input
        /// called, when user presses the button LeftNavigation or RightNavigation
        /// </summary>
        public virtual bool ValidatePage() {
            return true;
        }

        /// <summary>
        /// overridable method for starting an asynchronous action
        /// called, when user presses the button LeftNavigation or RightNavigation
        /// </summary>
        public virtual bool StartAsynchronousAction() {
            // The base page starts no action. Returning false tells the caller that nothing
            // asynchronous is pending.
            return false;
        }
        public virtual bool StartAsynchronousAction(string info) {
            return false;
        }

        /// <summary>
        /// returns callback message to device files
        /// </summary>
        public virtual string CallbackMessage(string messageType, object messageData) {
            return callbackMessage(messageType, messageData);
        }
        #endregion

        #region Event handler methods
        /// <summary>
        /// call this method if GetResult or SetResult on the host should be called
        /// </summary>
        protected void onAction(string requestId, string requestData, ref string resultData) {
            // When nobody handles the event, resultData keeps the value the caller passed in.
            if (OnAction != null) {
                OnAction(this, requestId, requestData, ref resultData);
            }
        }

        /// <summary>
        /// call this method if GetOnlineData or UpdateOnlineData on the host should be called
        /// </summary>
        protected void updateOnlineDataAction(string requestId, string requestData, ref string resultData) {
            if (UpdateOnlineDataAction != null) {
                UpdateOnlineDataAction(this, requestId, requestData, ref resultData);
            }
        }

        /// <summary>
        /// call this method if data input has been changed
        /// </summary>
        protected void onDataChanged() {
            if (OnDataChanged != null) {
                OnDataChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// call this method to start communication job 
        /// </summary>
        protected void onStartCommJob(JobRequestData rd, ref string resultData) {
            // As with onAction, resultData stays unchanged when no host is attached.
            if (OnStartCommJob != null) {
                OnStartCommJob(this, rd, ref resultData);
            }
        }
        #endregion

        #region Helper methods

        protected void showCommunication(string label) {
            // Centres the busy panel on this control using its current size. It is not moved again
            // if the control is resized while visible.
            panelCommunication.Left = this.Width / 2 - panelCommunication.Width / 2;
            panelCommunication.Top = this.Height / 2 - panelCommunication.Height / 2;
            panelCommunication.Visible = true;
            panelCommunication.BackColor = viewSettings.TreeColor;
            // Repaints at once so the panel shows even if the UI thread is about to block during
            // communication.
            panelCommunication.Refresh();
            progressIndicatorCommunication.CircleColor = System.Drawing.Color.Green;
            progressIndicatorCommunication.Start();
            labelCommunication.Text = label;

        }
        protected void setCommunicationLabel(string label) {
            labelCommunication.Text = label;
        }
        protected void hideCommunication() {
            // Hides the panel before stopping the indicator. Both must be paired with
            // showCommunication so the indicator does not keep running.
            panelCommunication.Visible = false;
            progressIndicatorCommunication.Stop();
        }
        #endregion

        #region private member methods

        protected void showProgressStep() {
            vvoProgressBar1.Visible = true;
            // The step bar and the header are shown alternately, but ShowHeader does not hide the
            // bar again.
            panelHeader.Visible = false;
        }
        protected void InitProgressInfo(Int32 maxSteps, Int32 currentStep, String stepInfo ) {
            vvoProgressBar1.Steps = maxSteps;
            vvoProgressBar1.StepValue = currentStep;
            vvoProgressBar1.Text = stepInfo;
        }
        protected void ShowHeader(String label) {
            panelHeader.Visible = true;
            labelHeader.Visible = true;
            labelHeader.Text = label;
        }
		#endregion
		#endregion

		/// <summary>
		/// returns callback message to device files
		/// </summary>
		protected virtual string callbackMessage(string messageType, object messageData) {
			// Default callback answer when a derived page does not override this.
			return "1";
		}
		#region IPageInterface implementation
		#region EventHandler
		public event EventHandler OnDataChanged;
		public event Assistent2BaseControl.OnActionEvent OnAction;
		public event Assistent2BaseControl.UpdateOnlineDataActionEvent UpdateOnlineDataAction;
		public event Assistent2BaseControl.OnStartCommJobEvent OnStartCommJob;
		/// <summary>
		/// Current command line parameters of assistent
		/// </summary>
		public string FdtInvokeId {
			get;	// Get current idetifier
			set;	// Set new identifier
		}
		#endregion
		#region Methods
		/// <summary>
		/// This method is called first one, when pop up window is opened
		/// </summary>
		bool IPageInterface.InitPage(DtmContext context, Parameters paramList, Page Pg, IHostInterface Host, InstanceVariables DevData, ViewSettings viewSettings, int blockNo, TextProvider dictionary) {
			// The explicit interface InitPage does nothing and reports failure. Wizard pages are
			// set up through the public InitPage overload instead.
			return false;
		}
		/// <summary>
		/// Is called from DeviceTypeManager, when pop up window is closed
		/// </summary>
		public void Release() { }

		/// <summary>
		/// This method is called if actions are not finished and popup window should be freezed
		/// </summary>
		public bool Lock {
			get { return false; }
			set { }
		}

		/// <summary>
		/// is called, after the value of a parameter of the current tree item is changed
		/// </summary>
		public void OnParameterChanged() {
		}

		/// <summary>
		/// This method is called from DeviceTypeManager, when view settings are changed (e.g. user changes color scheme) 
		/// </summary>
		public void OnViewSettingsChanged(ViewSettings newSettings) {
		}

		/// <summary>
		/// This method determines, if the return button will be displayed
		/// </summary>
		public bool OnApply() {
			// Apply is allowed only if the page validates. Derived pages change this through
			// ValidatePage.
			return ValidatePage();
		}

		/// <summary>
		///  returns minimal size of the inherited control
		/// </summary>
		public Size MinimalSize {
			get { return minimumSize; }
		}

		/// <summary>
		/// Callback method of BuiltIn 
		/// </summary>
		public string ServiceCallback(string messageType, CommServiceResult messageData) {
			return null;
		}

		#endregion

		/// <summary>
		/// called when the user language has been changed
		/// inherited classes should update their iternal texts
		/// </summary>
		public virtual void OnLanguageChanged(TextProvider dictionary) {
			// Needs InitPage to have run first, since arg is null until then. Overrides should
			// call this base method to keep arg.Dictionary current.
			arg.Dictionary = dictionary;
		}
		/// <summary>
		/// called, when device has been opened (online) or closed (offline)
		/// </summary>
		public virtual void OnOnlineStateChanged() { }

		public virtual void OnParameterStatusChanged() { }
		public virtual void OnCommunicationActive(int commJob) { }
		#endregion

		/// <summary>
		/// Pixel width over which the ends of the horizontal line fade out
		/// </summary>
		const float gradAngle = 40;

		/// <summary>
		/// Paint a horizontal line with an accented gradient color
		/// </summary>
		protected void DrawHorizontalHelpLine(Object sender, System.Windows.Forms.PaintEventArgs e, Int32 iLeft, Int32 iRight, Int32 iBottom) {
			// Draws a one-pixel-high band from iLeft to iRight inclusive, hence the +1. For
			// example, iLeft 10 and iRight 109 give a width of 100.
			Rectangle rect = new Rectangle(iLeft, iBottom, iRight - iLeft + 1, 1);
			float fBenutzb = gradAngle;
			// Fraction of the width used by each fading end. With width 100 it is 0.4, so the fade
			// runs over the first and last 40 pixels. If the line is narrower than 80 pixels,
			// fProzu passes 0.5 and the two inner positions cross, which breaks the ascending
			// order the blend positions need.
			float fProzu = fBenutzb / rect.Width;
			int Addierwert = 15; //Darüber bestimmt man, um wieviel die Basisfarbe heller gemacht wird

			Color Basisfarbe = this.BackColor;
			// Lightens the base colour by 15 per channel so the line stands out against the
			// control background. For example, a BackColor of 240,240,240 becomes 255,255,255
			// after the clamp below.
			int iRot = Basisfarbe.R + Addierwert;
			int iGruen = Basisfarbe.G + Addierwert;
			int iBlau = Basisfarbe.B + Addierwert;

			// Clamps each channel to 255, because Color.FromArgb throws for values above 255.
			iRot = iRot < 256 ? iRot : 255;
			iGruen = iGruen < 256 ? iGruen : 255;
			iBlau = iBlau < 256 ? iBlau : 255;

			Basisfarbe = Color.FromArgb(iRot, iGruen, iBlau);
			// Goes from Transparent to the lightened colour. The blend below sets how much of the
			// end colour shows at each position, so both ends fade and the middle stays solid.
			LinearGradientBrush myLinearGradientBrush = new LinearGradientBrush(rect, Color.Transparent, Basisfarbe, LinearGradientMode.Horizontal);

			// The factors match the positions one by one: 0 at both edges and 1 between fProzu and
			// 1 - fProzu. Both arrays must have the same length, start at 0.0 and end at 1.0.
			float[] relativeIntensities = { 0.0f, 1.0f, 1.0f, 0.0f };
			float[] relativePositions = { 0.0f, fProzu, 1.0f - (fProzu), 1.0f };

			Blend myBlend = new Blend();
			myBlend.Factors = relativeIntensities;
			myBlend.Positions = relativePositions;
			myLinearGradientBrush.Blend = myBlend;

			// The brush is not disposed here, so every paint call creates a new GDI+ object.
			e.Graphics.FillRectangle(myLinearGradientBrush, rect);
		}

    }
}
