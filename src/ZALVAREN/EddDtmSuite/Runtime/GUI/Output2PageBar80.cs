/*
 * Drives a setup-wizard page for the second current output. Six controls are bound by name to
 * instance variables, and a picture box shows a diagram drawn from those variables. initPage sets
 * the labels and binds the controls. If communication is possible, it also starts a
 * non-synchronous upload with navigation blocked, and CallbackMessage lifts the block and
 * refreshes the page when the result arrives. Every edit sets downloadRequired, which
 * StartAsynchronousAction checks before it requests a partial download of the changed values.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	using System;
	using System.IO; // Path
	using System.Xml; // XmlNode
	using System.ComponentModel; // BackgroundWorker
	using System.Data;   // DataRow
	using System.Drawing; // Size
	using System.Windows.Forms; // Keys

	using System.Collections.Generic;   // Dictionary

	// Specific imports
	using ZALVAREN.EddDtmSuite.Runtime;
	using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
	using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary; //Parameterlist

	using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

	using ZALVAREN.EddDtmSuite.sgControls; // TextBox, CheckBox, DropdownList, LimitIndicator, MeasurementValue, Note, InfoNotification

	//Zusätzliche Imports für Common Profile

	///
	/// <summary>
	/// Description of Output2PageBar80.
	/// </summary>
	public class Output2PageBar80 : AssistentPageBase
	{
		//Allgemein

		private bool downloadRequired = false;

		internal static int marginLeft = 30; // um den Rand fuer die Diagramme
											 // nicht an den Rand des Displayfensters zu kleben
		

		sgDropdownListAssistent sgDropdownListMinCurrent;
		sgDropdownListAssistent sgDropdownListMaxCurrent;
		sgDropdownListAssistent sgDropdownListOutputValue;
		sgDropdownListAssistent sgDropdownListFalse;
		PictureBox pictureBoxCurrent;
		sgLabel sgLabelHeader;
		sgNote sgNoteOutputInfo;
		sgTextBoxAssistent sgTextBoxCurrentMaxRange;
		sgTextBoxAssistent sgTextBoxCurrentMinRange;
		sgLabel sgLabelCurrentOutput2;
		/// <summary>
		/// Replaced with a newly initialized generator on each showInfo call and not reused between
		/// calls.
		/// </summary>
		PictureGenerator pictGen;

		///
		public Output2PageBar80()
		{
			// Builds the controls with fixed German labels and wires every ValueChanged handler;
			// initPage later replaces those labels with dictionary text.
			InitializeComponent();
			this.minimumSize = new Size(820,300);
		}

		///
		void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ZALVAREN.EddDtmSuite.Runtime.GUI.Output2PageBar80));
			this.sgDropdownListOutputValue = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgDropdownListMinCurrent = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgDropdownListMaxCurrent = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgDropdownListFalse = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.pictureBoxCurrent = new System.Windows.Forms.PictureBox();
			this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgNoteOutputInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgTextBoxCurrentMaxRange = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgTextBoxCurrentMinRange = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgLabelCurrentOutput2 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.panelPicture.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			//
			// panelPicture
			//
			this.panelPicture.Controls.Add(this.sgTextBoxCurrentMaxRange);
			this.panelPicture.Controls.Add(this.sgTextBoxCurrentMinRange);
			this.panelPicture.Controls.Add(this.pictureBoxCurrent);
			this.panelPicture.Controls.Add(this.sgLabelHeader);
			this.panelPicture.Controls.Add(this.sgDropdownListOutputValue);
			this.panelPicture.Controls.Add(this.sgDropdownListFalse);
			this.panelPicture.Controls.Add(this.sgDropdownListMaxCurrent);
			this.panelPicture.Controls.Add(this.sgDropdownListMinCurrent);
			this.panelPicture.Controls.Add(this.sgNoteOutputInfo);
			this.panelPicture.Controls.Add(this.sgLabelCurrentOutput2);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(832, 680);
			this.panelPicture.Controls.SetChildIndex(this.sgLabelCurrentOutput2, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgNoteOutputInfo, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListMinCurrent, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListMaxCurrent, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListFalse, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListOutputValue, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
			this.panelPicture.Controls.SetChildIndex(this.pictureBoxCurrent, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxCurrentMinRange, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxCurrentMaxRange, 0);
			//
			// panelEdit
			//
			this.panelEdit.Location = new System.Drawing.Point(0, 712);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(832, 16);
			//
			// panelHeader
			//
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(832, 32);
			//
			// labelHeader
			//
			this.labelHeader.Name = "labelHeader";
			//
			// lblHdInfo
			//
			this.lblHdInfo.Name = "lblHdInfo";
			//
			// vvoProgressBar1
			//
			this.vvoProgressBar1.Name = "vvoProgressBar1";
			this.vvoProgressBar1.Size = new System.Drawing.Size(832, 36);
			//
			// sgDropdownListOutputValue
			//
			this.sgDropdownListOutputValue.CurrentValue = null;
			this.sgDropdownListOutputValue.CurrentValueId = -1;
			this.sgDropdownListOutputValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListOutputValue.HelpLink = null;
			this.sgDropdownListOutputValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgDropdownListOutputValue.Label = "Ausgangsgröße";
			this.sgDropdownListOutputValue.Location = new System.Drawing.Point(8, 88);
			this.sgDropdownListOutputValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListOutputValue.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListOutputValue.Name = "sgDropdownListOutputValue";
			this.sgDropdownListOutputValue.Size = new System.Drawing.Size(520, 24);
			this.sgDropdownListOutputValue.Sorted = false;
			this.sgDropdownListOutputValue.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadWrite;
			this.sgDropdownListOutputValue.TabIndex = 9;
			this.sgDropdownListOutputValue.ToolTip = null;
			this.sgDropdownListOutputValue.ToolTipStatus = null;
			this.sgDropdownListOutputValue.ValueChanged += new System.EventHandler(this.sgDropdownListOutputValue_ValueChanged);
			//
			// sgDropdownListMinCurrent
			//
			this.sgDropdownListMinCurrent.CurrentValue = null;
			this.sgDropdownListMinCurrent.CurrentValueId = -1;
			this.sgDropdownListMinCurrent.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListMinCurrent.HelpLink = null;
			this.sgDropdownListMinCurrent.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
			this.sgDropdownListMinCurrent.Label = "Min.-Strom";
			this.sgDropdownListMinCurrent.Location = new System.Drawing.Point(8, 240);
			this.sgDropdownListMinCurrent.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListMinCurrent.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListMinCurrent.Name = "sgDropdownListMinCurrent";
			this.sgDropdownListMinCurrent.Size = new System.Drawing.Size(520, 24);
			this.sgDropdownListMinCurrent.Sorted = false;
			this.sgDropdownListMinCurrent.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadWrite;
			this.sgDropdownListMinCurrent.TabIndex = 11;
			this.sgDropdownListMinCurrent.ToolTip = null;
			this.sgDropdownListMinCurrent.ToolTipStatus = null;
			this.sgDropdownListMinCurrent.ValueChanged += new System.EventHandler(this.sgDropdownListMinCurrent_ValueChanged);
			//
			// sgDropdownListMaxCurrent
			//
			this.sgDropdownListMaxCurrent.CurrentValue = null;
			this.sgDropdownListMaxCurrent.CurrentValueId = -1;
			this.sgDropdownListMaxCurrent.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListMaxCurrent.HelpLink = null;
			this.sgDropdownListMaxCurrent.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
			this.sgDropdownListMaxCurrent.Label = "Max.-Strom";
			this.sgDropdownListMaxCurrent.Location = new System.Drawing.Point(8, 272);
			this.sgDropdownListMaxCurrent.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListMaxCurrent.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListMaxCurrent.Name = "sgDropdownListMaxCurrent";
			this.sgDropdownListMaxCurrent.Size = new System.Drawing.Size(520, 24);
			this.sgDropdownListMaxCurrent.Sorted = false;
			this.sgDropdownListMaxCurrent.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadWrite;
			this.sgDropdownListMaxCurrent.TabIndex = 12;
			this.sgDropdownListMaxCurrent.ToolTip = null;
			this.sgDropdownListMaxCurrent.ToolTipStatus = null;
			this.sgDropdownListMaxCurrent.ValueChanged += new System.EventHandler(this.sgDropdownListMaxCurrent_ValueChanged);
			//
			// sgDropdownListFalse
			//
			this.sgDropdownListFalse.CurrentValue = null;
			this.sgDropdownListFalse.CurrentValueId = -1;
			this.sgDropdownListFalse.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListFalse.HelpLink = null;
			this.sgDropdownListFalse.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
			this.sgDropdownListFalse.Label = "Verhalten bei Störung";
			this.sgDropdownListFalse.Location = new System.Drawing.Point(8, 208);
			this.sgDropdownListFalse.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListFalse.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListFalse.Name = "sgDropdownListFalse";
			this.sgDropdownListFalse.Size = new System.Drawing.Size(520, 24);
			this.sgDropdownListFalse.Sorted = false;
			this.sgDropdownListFalse.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadWrite;
			this.sgDropdownListFalse.TabIndex = 14;
			this.sgDropdownListFalse.ToolTip = null;
			this.sgDropdownListFalse.ToolTipStatus = null;
			this.sgDropdownListFalse.ValueChanged += new System.EventHandler(this.sgDropdownListFalse_ValueChanged);
			//
			// pictureBoxCurrent
			//
			this.pictureBoxCurrent.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxCurrent.Image")));
			this.pictureBoxCurrent.Location = new System.Drawing.Point(520, 144);
			this.pictureBoxCurrent.Name = "pictureBoxCurrent";
			this.pictureBoxCurrent.Size = new System.Drawing.Size(376, 200);
			this.pictureBoxCurrent.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxCurrent.TabIndex = 19;
			this.pictureBoxCurrent.TabStop = false;
			//
			// sgLabelHeader
			//
			this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sgLabelHeader.HelpLink = null;
			this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
			this.sgLabelHeader.Label = "Einstellung Ausgangssignal 2";
			this.sgLabelHeader.Location = new System.Drawing.Point(8, 48);
			this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
			this.sgLabelHeader.Name = "sgLabelHeader";
			this.sgLabelHeader.Size = new System.Drawing.Size(568, 24);
			this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadWrite;
			this.sgLabelHeader.TabIndex = 40;
			this.sgLabelHeader.ToolTip = null;
			this.sgLabelHeader.ToolTipStatus = null;
			//
			// sgNoteOutputInfo
			//
			this.sgNoteOutputInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNoteOutputInfo.HelpLink = null;
			this.sgNoteOutputInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
			this.sgNoteOutputInfo.Label = "Die gewählte Ausgangsgröße wird gleichzeitig der HART Variable SV zugewiesen.";
			this.sgNoteOutputInfo.Location = new System.Drawing.Point(8, 120);
			this.sgNoteOutputInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgNoteOutputInfo.MeasValueStatusSymbolInfo = "";
			this.sgNoteOutputInfo.Name = "sgNoteOutputInfo";
			this.sgNoteOutputInfo.Size = new System.Drawing.Size(568, 48);
			this.sgNoteOutputInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadWrite;
			this.sgNoteOutputInfo.TabIndex = 41;
			this.sgNoteOutputInfo.ToolTip = null;
			this.sgNoteOutputInfo.ToolTipStatus = null;
			//
			// sgTextBoxCurrentMaxRange
			//
			this.sgTextBoxCurrentMaxRange.CurrentUnit = "";
			this.sgTextBoxCurrentMaxRange.CurrentValue = null;
			this.sgTextBoxCurrentMaxRange.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgTextBoxCurrentMaxRange.Format = ZALVAREN.EddDtmSuite.sgControls.Format.long_as_is;
			this.sgTextBoxCurrentMaxRange.FormatInfo = 0;
			this.sgTextBoxCurrentMaxRange.HelpLink = null;
			this.sgTextBoxCurrentMaxRange.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
			this.sgTextBoxCurrentMaxRange.Label = "Stromausgang 100\u00A0% entspricht";
			this.sgTextBoxCurrentMaxRange.Location = new System.Drawing.Point(8, 336);
			this.sgTextBoxCurrentMaxRange.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgTextBoxCurrentMaxRange.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxCurrentMaxRange.Name = "sgTextBoxCurrentMaxRange";
			this.sgTextBoxCurrentMaxRange.Readonly = false;
			this.sgTextBoxCurrentMaxRange.Size = new System.Drawing.Size(520, 24);
			this.sgTextBoxCurrentMaxRange.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadWrite;
			this.sgTextBoxCurrentMaxRange.TabIndex = 65;
			this.sgTextBoxCurrentMaxRange.ToolTip = null;
			this.sgTextBoxCurrentMaxRange.ToolTipStatus = null;
			this.sgTextBoxCurrentMaxRange.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxCurrentMaxRange.ValueChanged += new System.EventHandler(this.sgTextBoxCurrentMaxRange_ValueChanged);
			//
			// sgTextBoxCurrentMinRange
			//
			this.sgTextBoxCurrentMinRange.CurrentUnit = "";
			this.sgTextBoxCurrentMinRange.CurrentValue = null;
			this.sgTextBoxCurrentMinRange.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgTextBoxCurrentMinRange.Format = ZALVAREN.EddDtmSuite.sgControls.Format.long_as_is;
			this.sgTextBoxCurrentMinRange.FormatInfo = 0;
			this.sgTextBoxCurrentMinRange.HelpLink = null;
			this.sgTextBoxCurrentMinRange.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
			this.sgTextBoxCurrentMinRange.Label = "Stromausgang 0\u00A0% entspricht";
			this.sgTextBoxCurrentMinRange.Location = new System.Drawing.Point(8, 304);
			this.sgTextBoxCurrentMinRange.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgTextBoxCurrentMinRange.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxCurrentMinRange.Name = "sgTextBoxCurrentMinRange";
			this.sgTextBoxCurrentMinRange.Readonly = false;
			this.sgTextBoxCurrentMinRange.Size = new System.Drawing.Size(520, 24);
			this.sgTextBoxCurrentMinRange.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadWrite;
			this.sgTextBoxCurrentMinRange.TabIndex = 64;
			this.sgTextBoxCurrentMinRange.ToolTip = null;
			this.sgTextBoxCurrentMinRange.ToolTipStatus = null;
			this.sgTextBoxCurrentMinRange.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxCurrentMinRange.ValueChanged += new System.EventHandler(this.sgTextBoxCurrentMinRange_ValueChanged);
			//
			// sgLabelCurrentOutput2
			//
			this.sgLabelCurrentOutput2.HelpLink = null;
			this.sgLabelCurrentOutput2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgLabelCurrentOutput2.Label = "Stromausgang 2";
			this.sgLabelCurrentOutput2.Location = new System.Drawing.Point(8, 176);
			this.sgLabelCurrentOutput2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabelCurrentOutput2.MeasValueStatusSymbolInfo = "";
			this.sgLabelCurrentOutput2.Name = "sgLabelCurrentOutput2";
			this.sgLabelCurrentOutput2.Size = new System.Drawing.Size(520, 24);
			this.sgLabelCurrentOutput2.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadWrite;
			this.sgLabelCurrentOutput2.TabIndex = 66;
			this.sgLabelCurrentOutput2.ToolTip = null;
			this.sgLabelCurrentOutput2.ToolTipStatus = null;
			//
			// Output2PageBar80
			//
			this.BackColor = System.Drawing.Color.White;
			this.Name = "Output2PageBar80";
			this.Size = new System.Drawing.Size(832, 728);
			this.Resize += new System.EventHandler(this.Output2PageBar80_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		///
		public override bool ValidatePage()
		{
			// The page never rejects input; it only releases forward navigation.
			this.navigator.BlockStepForward = false;
			return true;
		}

		///
		protected override bool initPage()
		{
			labelHeader.Text = "Quick Setup VEGAFLEX 80 (Einstellung Ausgangssignal)";
			this.panelHeader.Visible = true;
			this.panelHeader.BackColor = SystemColors.Control;
			this.panelEdit.Visible = false;
			this.panelPicture.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelPicture.BackColor = Color.White;
			this.panelEdit.Height = 0;

			// The navigator is cast to SetupAssiNavigatorBar80 three times, so this page only
			// works under that navigator type; any other type throws InvalidCastException here.
			this.InitProgressInfo(((SetupAssiNavigatorBar80)this.navigator).MaxStep, ((SetupAssiNavigatorBar80)this.navigator).CurrentStep, ((SetupAssiNavigatorBar80)this.navigator).CurrentPageInfo);
			this.showProgressStep();

      // Set before the controls are initialized so they work in assistant mode.
      arg.AssistantMode = true;

			this.sgLabelHeader.Label = this.arg.Dictionary.Text("devA_sId_130312_100814"); //Einstellung Ausgangssignal 2
			this.sgDropdownListOutputValue.Label = this.arg.Dictionary.Text("devA_sId_120105_145203"); //Ausgangsgroesse
			this.sgDropdownListMinCurrent.Label = this.arg.Dictionary.Text("3571"); //Min.-Strom
			this.sgDropdownListMaxCurrent.Label = this.arg.Dictionary.Text("3574"); //Max.-Strom
			this.sgDropdownListFalse.Label = this.arg.Dictionary.Text("3562"); //Verhalten bei Störung
			this.sgNoteOutputInfo.Label = this.arg.Dictionary.Text("devA_sId_120313_101910"); //Die gewählte Ausgangsgröße wird gleichzeitig der HART Variable SV zugewiesen.
			this.sgLabelCurrentOutput2.Label = this.arg.Dictionary.Text("devA_sId_111021_162327") + ":";
			this.sgTextBoxCurrentMinRange.Label = this.arg.Dictionary.Text("devA_sId_120314_170001"); //Stromausgang 0 % entspricht
			this.sgTextBoxCurrentMaxRange.Label = this.arg.Dictionary.Text("devA_sId_120314_170024"); //Stromausgang 100 % entspricht

			// The explicit cast throws if the function set for the context namespace is not
			// P3Functions; it is needed only for ParameterListForPage further down.
			P3Functions function = (P3Functions)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

			// Each control is bound to its variable name here, before UpdateControls and showInfo
			// read values through those bindings.
			this.sgDropdownListOutputValue.Initialize("HartDynamicVariableChannel_DeviceVariableCodeForSV", arg);
			this.sgDropdownListMinCurrent.Initialize("AnalogChannel2_CurrentOutputData_MinCurrent", arg);
			this.sgDropdownListMaxCurrent.Initialize("AnalogChannel2_CurrentOutputData_MaxCurrent", arg);			
			this.sgDropdownListFalse.Initialize("AnalogChannel2_CurrentOutputData_ErrorCurrentType", arg);			
			this.sgTextBoxCurrentMinRange.Initialize("AnalogChannel2_AdjustmentConfig_MinRange", arg);			
			this.sgTextBoxCurrentMaxRange.Initialize("AnalogChannel2_AdjustmentConfig_MaxRange", arg);		

			// The controls first show the values already held in the instance data; an upload
			// result later refreshes them again through CallbackMessage.
			UpdateControls();
			this.showInfo();


			if (this.arg.Context.CommunicationPossible)
			{
				string returnstring = "";
				// The candidate list includes GradientType, which has no control on this page, and
				// it leaves out both AdjustmentConfig range parameters, so those are never
				// uploaded here.
				string parameterList = "HartDynamicVariableChannel_DeviceVariableCodeForSV,AnalogChannel2_CurrentOutputData_MinCurrent,AnalogChannel2_CurrentOutputData_MaxCurrent";
				parameterList += ",AnalogChannel2_CurrentOutputData_GradientType,AnalogChannel2_CurrentOutputData_ErrorCurrentType";
				// The candidate list is reduced by ParameterListForPage; an empty result means
				// nothing needs reading, so no upload is started and navigation stays free.
				parameterList = function.ParameterListForPage(parameterList, this.arg.Variables, this.arg.ParameterList, true);

				if (parameterList != "")
				{
					// Both navigation directions stay blocked until the upload result arrives, so
					// the user cannot leave the page while device values are still being read.
					navigator.BlockStepForward = true;
					this.navigator.BlockStepBack = true;
					// onDataChanged follows every change to the navigator block flags in this
					// class.
					onDataChanged();
					//die Istwerte vom Geraet holen
					onAction("UploadNonSync", parameterList, ref returnstring);
				}
			}
			return true;

		}

		///
		public override string CallbackMessage(string messageType, object messageData)
		{
			//Datenuebertragungsserrivce
			if (messageData is CommServiceResult)
			{
				ZALVAREN.EddDtmSuite.Runtime.CommServiceResult result = messageData as CommServiceResult;

				// Both upload job types are handled alike, so a later synchronous upload refreshes
				// the page the same way as the initial non-synchronous one.
				if ((result.JobType == CommJob.JobTypes.uploadGui.ToString()) || (result.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString()))
				{
					// The failure branch below also lifts both blocks, so a failed upload never
					// traps the user on the page. It skips the control refresh, however, so the
					// page keeps showing the values it had before the upload.
					if (result.Success == 1)
					{
						this.navigator.BlockStepForward = false;
						this.navigator.BlockStepBack = false;
						onDataChanged();

						UpdateControls();
						this.showInfo();
					}
					else  //Fehler anzeigen
					{
						this.arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devB_sId_248"));
						this.navigator.BlockStepForward = false;
						this.navigator.BlockStepBack = false;
						onDataChanged();
					}
				}

				// Only a successful download reports completion through
				// onAsyncActionFinished(true); a failed one shows the same message as a failed
				// upload and reports nothing.
				if (result.JobType == CommJob.JobTypes.downloadGui.ToString())
				{
					if (result.Success == 1)
						onAsyncActionFinished(true);
					else  //Fehler anzeigen
						this.arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devB_sId_248"));
				}
			}

			// The callback always acknowledges with "1", whether the job succeeded or failed.
			return "1";
		}

		///
		public override bool StartAsynchronousAction()
		{
			string afterUploadstring = "";
			if ((downloadRequired) && (this.arg.Context.CommunicationPossible))
			{
				// Only backward navigation is blocked while the download runs.
				this.navigator.BlockStepBack = true;
				onDataChanged();

				DownloadRequestInfo info = new DownloadRequestInfo();
				// The download request carries the whole serialized variable set; with DownloadAll
				// false, the receiver picks out only the changed parameters.
				info.InstanceDataXml = this.arg.Variables.Serialize();
				// Only changed parameters are written, not the whole instance data, and the wizard
				// does not wait synchronously for completion.
				info.DownloadAll = false;
				info.SynchronizedMode = false;
				onAction("Download", info.Serialize(), ref afterUploadstring);
			}
			// Returns true only if the download call reports "1" in its result string. When
			// nothing changed or there is no communication, the string stays empty and false is
			// returned.
			return afterUploadstring == "1";
		}


		///
		private void UpdateControls()
		{			
			// Each control re-reads its bound variable. UpdateControls runs after initialization,
			// after a successful upload and after an output-value change.
			this.sgDropdownListOutputValue.UpdateValue();
			this.sgDropdownListMinCurrent.UpdateValue();
			this.sgDropdownListMaxCurrent.UpdateValue();
			this.sgDropdownListFalse.UpdateValue();
			this.sgTextBoxCurrentMinRange.UpdateValue();
			this.sgTextBoxCurrentMaxRange.UpdateValue();		
		}

		///
		private new void showInfo()
		{
			// The diagram is rebuilt from the current instance variables on every call, so it
			// always reflects the latest edits.
			this.pictGen = Util.PictureGenerator.GetPictureGenerator("PictureGeneratorStromAusgang2BarP3");
			// The bitmap folder is DtmPath plus a backslash and "Bitmaps\". For example, a DtmPath
			// of C:\Dtm gives C:\Dtm\Bitmaps\. The generator also receives viewSettings, the live
			// variables and the dictionary.
			this.pictGen.Initialize(arg.Context.DtmPath + "\\" + @"Bitmaps\", viewSettings, this.arg.Variables, 0, this.arg.Dictionary,arg.Context);
			this.pictureBoxCurrent.Image = this.pictGen.GetPicture("");
		}


		void sgDropdownListMinCurrent_ValueChanged(object sender, System.EventArgs e)
		{
			// The control first takes the new value, then the page is marked for download and the
			// diagram is redrawn from the updated variables.
			this.sgDropdownListMinCurrent.OnValueChanged();
			// Any edit marks the page so StartAsynchronousAction writes the values to the device.
			this.downloadRequired = true;
			showInfo();
		}
		void sgDropdownListMaxCurrent_ValueChanged(object sender, System.EventArgs e)
		{
			// Same sequence as the min-current handler: accept the value, mark the page for
			// download, redraw.
			this.sgDropdownListMaxCurrent.OnValueChanged();
			this.downloadRequired = true;
			showInfo();
		}
		void sgDropdownListFalse_ValueChanged(object sender, System.EventArgs e)
		{
			// The fault-behaviour selection follows the same accept, mark and redraw sequence.
			this.sgDropdownListFalse.OnValueChanged();
			this.downloadRequired = true;
			showInfo();
		}
		void sgDropdownListOutputValue_ValueChanged(object sender, System.EventArgs e)
		{
			this.sgDropdownListOutputValue.OnValueChanged();
			this.downloadRequired = true;
			// Changing the output value refreshes the dependent controls before the diagram is
			// redrawn.
			UpdateControls();
			showInfo();
		}
		void sgTextBoxCurrentMinRange_ValueChanged(object sender, System.EventArgs e)
		{
			// Range edits only mark the page for download; unlike the dropdown handlers they do
			// not redraw the diagram.
			this.sgTextBoxCurrentMinRange.OnValueChanged();
			this.downloadRequired = true;
		}
		void sgTextBoxCurrentMaxRange_ValueChanged(object sender, System.EventArgs e)
		{
			this.sgTextBoxCurrentMaxRange.OnValueChanged();
			this.downloadRequired = true;
		}		

		void Output2PageBar80_Resize(object sender, EventArgs e)
		{
			// The progress step is redrawn on resize so it follows the new page width.
			this.showProgressStep();
		}
	}
}
