/*
 * Edits the pump relay settings of a set of relay channels as one wizard page. initPage gets the
 * channel indices from PumpRelaisAbList, fills the controls from the first channel's variables,
 * and shows or hides controls by device type, by the "V" and "S" version checks and by whether
 * pump weather is active. The value-changed handlers show or hide dependent controls and
 * range-check the feedback time, blocking forward navigation while it is out of range.
 * ValidatePage then writes the shown values into every listed channel, marks them changed offline
 * and calls ChangeAbUnitValue once. initPage must run before ValidatePage, since abs starts empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Wizard page built on AssistentPageBase, whose arg, navigator, viewSettings and header and
	/// picture panels are used throughout.
	/// </summary>
	public class Setup391PumpRelaisMode : AssistentPageBase
	{
		/// <summary>
		/// Indices of the relay channels this page edits, passed as the index argument to every
		/// GetVariable call on the "AB" block.
		/// </summary>
		private int[] abs;

		#region Windows Form Designer generated code

		/// <summary>
		/// Created in initPage for the first channel and used only to produce the image shown in
		/// pictureArea.
		/// </summary>
		private Util.PictureGeneratorRelais pgen;
		private sgControls.sgDropdownList sgMsg;
		private sgControls.sgDropdownList sgFailMode;
		private sgControls.sgDropdownList sgMonitoring;
		private sgControls.sgTextBox sgTime;
		private PictureBox pictureArea;
		private sgControls.sgNote sgNote1;
		private sgControls.sgDropdownList sgDropdownListSwitchingForce;
		private sgControls.sgTextBox sgTextBoxSwitchingTime;
		private sgControls.sgDropdownList sgOperationMode;
		private System.ComponentModel.Container components = null;


		public Setup391PumpRelaisMode()
		{
			InitializeComponent();

			// Empty until initPage fills it, so ValidatePage before that writes nothing to any
			// channel.
			abs = new int[0];
			minimumSize = new Size(550,475);									
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.sgOperationMode = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgMsg = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgFailMode = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgMonitoring = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgTime = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgDropdownListSwitchingForce = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgTextBoxSwitchingTime = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelEdit.Controls.Add(this.sgTextBoxSwitchingTime);
			this.panelEdit.Controls.Add(this.sgDropdownListSwitchingForce);
			this.panelEdit.Controls.Add(this.sgNote1);
			this.panelEdit.Controls.Add(this.sgTime);
			this.panelEdit.Controls.Add(this.sgMonitoring);
			this.panelEdit.Controls.Add(this.sgFailMode);
			this.panelEdit.Controls.Add(this.sgMsg);
			this.panelEdit.Controls.Add(this.sgOperationMode);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 280);
			this.panelHeader.Name = "panelHeader";
			this.labelHeader.Name = "labelHeader";
			this.lblHdInfo.Name = "lblHdInfo";
			this.vvoProgressBar1.Name = "vvoProgressBar1";
			// 
			// sgOperationMode
			// 
			this.sgOperationMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
																				| System.Windows.Forms.AnchorStyles.Right)));
			this.sgOperationMode.CurrentValue = null;
			this.sgOperationMode.CurrentValueId = -1;
			this.sgOperationMode.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M12S4;
			this.sgOperationMode.HelpLink = null;
			this.sgOperationMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.sgOperationMode.Label = "modus der pumpensteuerung";
			this.sgOperationMode.Location = new System.Drawing.Point(16, 16);
			this.sgOperationMode.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgOperationMode.MeasValueStatusSymbolInfo = "";
			this.sgOperationMode.Name = "sgOperationMode";
			this.sgOperationMode.Size = new System.Drawing.Size(592, 24);
			this.sgOperationMode.Sorted = false;
			this.sgOperationMode.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgOperationMode.TabIndex = 0;
			this.sgOperationMode.ToolTip = null;
			this.sgOperationMode.ToolTipStatus = null;
			// 
			// sgMsg
			// 
			this.sgMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
																		| System.Windows.Forms.AnchorStyles.Right)));
			this.sgMsg.CurrentValue = null;
			this.sgMsg.CurrentValueId = -1;
			this.sgMsg.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M12S4;
			this.sgMsg.HelpLink = null;
			this.sgMsg.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.sgMsg.Label = "Bezugsgröße";
			this.sgMsg.Location = new System.Drawing.Point(16, 48);
			this.sgMsg.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgMsg.MeasValueStatusSymbolInfo = "";
			this.sgMsg.Name = "sgMsg";
			this.sgMsg.Size = new System.Drawing.Size(592, 24);
			this.sgMsg.Sorted = false;
			this.sgMsg.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgMsg.TabIndex = 1;
			this.sgMsg.ToolTip = null;
			this.sgMsg.ToolTipStatus = null;
			// 
			// sgFailMode
			// 
			this.sgFailMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
																			| System.Windows.Forms.AnchorStyles.Right)));
			this.sgFailMode.CurrentValue = null;
			this.sgFailMode.CurrentValueId = -1;
			this.sgFailMode.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M12S4;
			this.sgFailMode.Enabled = false;
			this.sgFailMode.HelpLink = null;
			this.sgFailMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.sgFailMode.Label = "Verhalten bei Störung";
			this.sgFailMode.Location = new System.Drawing.Point(16, 80);
			this.sgFailMode.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgFailMode.MeasValueStatusSymbolInfo = "";
			this.sgFailMode.Name = "sgFailMode";
			this.sgFailMode.Size = new System.Drawing.Size(592, 24);
			this.sgFailMode.Sorted = false;
			this.sgFailMode.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgFailMode.TabIndex = 2;
			this.sgFailMode.ToolTip = null;
			this.sgFailMode.ToolTipStatus = null;
			// 
			// sgMonitoring
			// 
			this.sgMonitoring.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
																				| System.Windows.Forms.AnchorStyles.Right)));
			this.sgMonitoring.CurrentValue = null;
			this.sgMonitoring.CurrentValueId = -1;
			this.sgMonitoring.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M12S4;
			this.sgMonitoring.HelpLink = null;
			this.sgMonitoring.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.sgMonitoring.Label = "Punpenüberwachung";
			this.sgMonitoring.Location = new System.Drawing.Point(16, 112);
			this.sgMonitoring.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgMonitoring.MeasValueStatusSymbolInfo = "";
			this.sgMonitoring.Name = "sgMonitoring";
			this.sgMonitoring.Size = new System.Drawing.Size(592, 24);
			this.sgMonitoring.Sorted = false;
			this.sgMonitoring.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgMonitoring.TabIndex = 3;
			this.sgMonitoring.ToolTip = null;
			this.sgMonitoring.ToolTipStatus = null;
			this.sgMonitoring.ValueChanged += new EventHandler(sgMonitoring_ValueChanged);
			// 
			// sgTime
			// 
			this.sgTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
																		| System.Windows.Forms.AnchorStyles.Right)));
			this.sgTime.CurrentUnit = "s";
			this.sgTime.CurrentValue = null;
			this.sgTime.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M12S4;
			this.sgTime.Format = ZALVAREN.EddDtmSuite.sgControls.Format._e;
			this.sgTime.FormatInfo = 0;
			this.sgTime.HelpLink = null;
			this.sgTime.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.sgTime.Label = "Rückmeldezeit";
			this.sgTime.Location = new System.Drawing.Point(16, 144);
			this.sgTime.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgTime.MeasValueStatusSymbolInfo = "";
			this.sgTime.Name = "sgTime";
			this.sgTime.Readonly = false;
			this.sgTime.Size = new System.Drawing.Size(592, 24);
			this.sgTime.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgTime.TabIndex = 4;
			this.sgTime.ToolTip = null;
			this.sgTime.ToolTipStatus = null;
			this.sgTime.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTime.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTime.ValueChanged += new EventHandler(sgTime_ValueChanged);
			// 
			// pictureArea
			// 
			this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureArea.Location = new System.Drawing.Point(0, 0);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(592, 200);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 2;
			this.pictureArea.TabStop = false;
			// 
			// sgNote1
			// 
			this.sgNote1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
																		| System.Windows.Forms.AnchorStyles.Right)));
			this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.none;
			this.sgNote1.HelpLink = null;
			this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.none;
			this.sgNote1.Label = "Label";
			this.sgNote1.Location = new System.Drawing.Point(16, 248);
			this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgNote1.MeasValueStatusSymbolInfo = "";
			this.sgNote1.Name = "sgNote1";
			this.sgNote1.Size = new System.Drawing.Size(592, 24);
			this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgNote1.TabIndex = 6;
			this.sgNote1.ToolTip = null;
			this.sgNote1.ToolTipStatus = null;
			// 
			// sgDropdownListSwitchingForce
			// 
			this.sgDropdownListSwitchingForce.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
																								| System.Windows.Forms.AnchorStyles.Right)));
			this.sgDropdownListSwitchingForce.CurrentValue = null;
			this.sgDropdownListSwitchingForce.CurrentValueId = -1;
			this.sgDropdownListSwitchingForce.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M12S4;
			this.sgDropdownListSwitchingForce.HelpLink = null;
			this.sgDropdownListSwitchingForce.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.sgDropdownListSwitchingForce.Label = "Zwangsumschaltung";
			this.sgDropdownListSwitchingForce.Location = new System.Drawing.Point(16, 176);
			this.sgDropdownListSwitchingForce.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgDropdownListSwitchingForce.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListSwitchingForce.Name = "sgDropdownListSwitchingForce";
			this.sgDropdownListSwitchingForce.Size = new System.Drawing.Size(592, 24);
			this.sgDropdownListSwitchingForce.Sorted = false;
			this.sgDropdownListSwitchingForce.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgDropdownListSwitchingForce.TabIndex = 7;
			this.sgDropdownListSwitchingForce.ToolTip = null;
			this.sgDropdownListSwitchingForce.ToolTipStatus = null;
			this.sgDropdownListSwitchingForce.ValueChanged += new EventHandler(sgDropdownListSwitchingForce_ValueChanged);
			// 
			// sgTextBoxSwitchingTime
			// 
			this.sgTextBoxSwitchingTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
																						| System.Windows.Forms.AnchorStyles.Right)));
			this.sgTextBoxSwitchingTime.CurrentUnit = "s";
			this.sgTextBoxSwitchingTime.CurrentValue = null;
			this.sgTextBoxSwitchingTime.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M12S4;
			this.sgTextBoxSwitchingTime.Format = ZALVAREN.EddDtmSuite.sgControls.Format._e;
			this.sgTextBoxSwitchingTime.FormatInfo = 0;
			this.sgTextBoxSwitchingTime.HelpLink = null;
			this.sgTextBoxSwitchingTime.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgTextBoxSwitchingTime.Label = "Umschaltzeit";
			this.sgTextBoxSwitchingTime.Location = new System.Drawing.Point(16, 208);
			this.sgTextBoxSwitchingTime.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgTextBoxSwitchingTime.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxSwitchingTime.Name = "sgTextBoxSwitchingTime";
			this.sgTextBoxSwitchingTime.Readonly = false;
			this.sgTextBoxSwitchingTime.Size = new System.Drawing.Size(592, 24);
			this.sgTextBoxSwitchingTime.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgTextBoxSwitchingTime.TabIndex = 8;
			this.sgTextBoxSwitchingTime.ToolTip = null;
			this.sgTextBoxSwitchingTime.ToolTipStatus = null;
			this.sgTextBoxSwitchingTime.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxSwitchingTime.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// Setup391PumpRelaisMode
			// 
			this.Name = "Setup391PumpRelaisMode";
			this.Size = new System.Drawing.Size(592, 512);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Writes the page's selections to every relay channel in abs. It returns false only when
		/// the switchover time is not a number; other navigation is blocked by sgTime_ValueChanged.
		/// </summary>
		public override bool ValidatePage()
		{
			bool retVal = true;
			// The methods object is looked up from the context's function namespace and cast, so
			// that namespace must resolve to a MetScanPrMethods.
			DtmLibrary.MetScanPrMethods metScanPrMethods = (DtmLibrary.MetScanPrMethods)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(
			arg.Context.FunctionNameSpace);
						
			// Each channel in abs receives the same values, taken from the shared controls.
			for(int i=0; i<abs.Length; i++)
			{
				// The operation mode is written and marked only when the "V" check passes, which
				// is also when initPage fills and shows sgOperationMode.
				if (metScanPrMethods.IsCompatibleVersion("V", arg.Variables))
				{
					arg.Variables.GetVariable("AbRelaisOperationMode", "AB", abs[i]).ValueInt = sgOperationMode.CurrentValueId;
					arg.Variables.GetVariable("AbRelaisOperationMode", "AB", abs[i]).SetOfflineChanged();
				}

				// The reference value is stored as the id of the selected list entry, not as its
				// text.
				arg.Variables.GetVariable("AbValueSel", "AB", abs[i]).ValueInt = sgMsg.CurrentValueId;				
				// Fault behaviour is always written as 0. sgFailMode is disabled and only shows
				// the current value.
				arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abs[i]).ValueInt = 0;
					
				// These variables may be absent for the device, so each access is null-checked.
				if (arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", abs[i]) != null)
					arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", abs[i]).ValueInt = sgMonitoring.CurrentValueId;

				if (arg.Variables.GetVariable("AbPumpMonitoringTime", "AB", abs[i]) != null)
					arg.Variables.GetVariable("AbPumpMonitoringTime", "AB", abs[i]).ValueStr = sgTime.CurrentValue;
				
				// Both mode variables are marked changed even though this page does not assign
				// them.
				arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", abs[i]).SetOfflineChanged();
				arg.Variables.GetVariable("AbRelaisModeSel", "AB", abs[i]).SetOfflineChanged();
				arg.Variables.GetVariable("AbValueSel", "AB", abs[i]).SetOfflineChanged();
				arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abs[i]).SetOfflineChanged();

				if (arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", abs[i]) != null)
					arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", abs[i]).SetOfflineChanged();
				if (arg.Variables.GetVariable("AbPumpMonitoringTime", "AB", abs[i]) != null)
					arg.Variables.GetVariable("AbPumpMonitoringTime", "AB", abs[i]).SetOfflineChanged();

				// Forced-switching variables are written only when the "S" check passes.
				if (metScanPrMethods.IsCompatibleVersion("S", arg.Variables))
				{
					arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", abs[i]).ValueInt = sgDropdownListSwitchingForce.CurrentValueId;
					
					if ( arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", abs[0]).ValueDbl != 0.0 )
					{
						// Converts hours to whole seconds, rounding to nearest by adding 0.5
						// before the int cast. For example, 1.5 h gives 5400.5, stored as 5400.
						// Double.TryParse uses the current culture; null or non-numeric text makes
						// the page invalid.
						double tws;
						if (!Double.TryParse( sgTextBoxSwitchingTime.CurrentValue, out tws ))
						{
							retVal = false;
							// continue skips only the time write for this channel; the writes
							// already made for it stay, and the remaining channels are still
							// processed.
							continue;
						}
						tws = (3600.0 * tws) + 0.5;
						arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[i]).ValueDbl = (int)(tws);
						arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[i]).SetOfflineChanged();
					}
					else
					{
						// Force off stores 0.0, which initPage reads back as force off.
						arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[i]).ValueDbl = 0.0;
						arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[i]).SetOfflineChanged();
					}
				}
			}
			// Runs once after the loop, even when abs is empty.
			metScanPrMethods.ChangeAbUnitValue(arg, arg.BlockNo);
			return retVal;
		}

		protected override bool initPage()
		{
			// Raises the minimum size set in the constructor.
			minimumSize = new Size(600,520);

			DtmLibrary.MetScanPrMethods metScanPrMethods = (DtmLibrary.MetScanPrMethods)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(
			arg.Context.FunctionNameSpace);

			panelHeader.Visible = true;
			// Header and note texts come from the dictionary by key, replacing the designer
			// placeholder labels.
			labelHeader.Text = arg.Dictionary.Text("authorA_sId_105");
			sgNote1.Label = arg.Dictionary.Text("authorA_sId_131");
			// Everything below reads abs[0], so the list must hold at least one channel. An empty
			// list throws IndexOutOfRangeException.
			abs = DtmLibrary.MetAssistentFunctions.PumpRelaisAbList(arg);			
			Parameter paramAbRelaisModeSel = arg.ParameterList.Items.GetItemByName("AbRelaisModeSel");
						
			sgOperationMode.Label = arg.Dictionary.Text("AuthorB_sId_150616_081334");

			sgMsg.Label = arg.Dictionary.Text("6062");
			sgFailMode.Label = arg.Dictionary.Text("3562");
			sgMonitoring.Label = arg.Dictionary.Text("authorA_sId_156");
			sgTime.Label = arg.Dictionary.Text("authorA_sId_157");
			sgTime.CurrentUnit = "s";
			sgDropdownListSwitchingForce.Label = arg.Dictionary.Text("authorB_sId_120307_101532");
			sgTextBoxSwitchingTime.Label = arg.Dictionary.Text("authorB_sId_120307_132635");
			// The switching time unit comes from the dictionary, while the feedback time unit is
			// fixed to seconds.
			sgTextBoxSwitchingTime.CurrentUnit = arg.Dictionary.Text("6434");

			if (metScanPrMethods.IsCompatibleVersion("V", arg.Variables))
			{			
				// The stored value of the first channel is passed along with the list so the
				// dropdown reflects the device's current setting.
				string relaisModeOperation = arg.Variables.GetVariable("AbRelaisOperationMode", "AB", abs[0]).ValueStr;             
				DtmLibrary.MetAssistentFunctions.PopulateListItems(sgOperationMode, metScanPrMethods.AbRelaisOperationModeList(arg), relaisModeOperation);
			}
			// Cleared first so that running initPage again does not add the two entries twice.
			sgDropdownListSwitchingForce.Clear();
			// Ids 0 and 1 are the values the switching-force handler and ValidatePage test for off
			// and on.
			sgDropdownListSwitchingForce.Add(0, arg.Dictionary.Text("31164"));
			sgDropdownListSwitchingForce.Add(1, arg.Dictionary.Text("31310"));

			
			// Selection lists are built for the first channel only, and its values become the
			// shown defaults.
			DtmLibrary.DtmMethodArgument metArgument = new DtmLibrary.DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, abs[0], arg.ParameterList);
			
			string msgSelection = arg.Variables.GetVariable("AbValueSel", "AB", abs[0]).ValueStr;
			DtmLibrary.MetAssistentFunctions.PopulateListItems(sgMsg, metScanPrMethods.AbValueSelection(metArgument), msgSelection);
			 
			string falseSignalFuncSel = arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abs[0]).ValueStr;						          
			DtmLibrary.MetAssistentFunctions.PopulateListItems(sgFailMode, metScanPrMethods.AbFalseSignalModeList(metArgument), falseSignalFuncSel);


			// Pump monitoring is offered only for these two device types; for others both controls
			// are hidden and ValidatePage skips the variables when they are absent.
			if (arg.Context.DeviceTypeId == "160391" || 
				arg.Context.DeviceTypeId == "161391")
			{
				string pumpMonitoringActive = arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", abs[0]).ValueStr;
				DtmLibrary.MetAssistentFunctions.PopulateListItems(sgMonitoring, metScanPrMethods.OnOffList(metArgument), pumpMonitoringActive);
				
				
				string pumpMonitoringTime = arg.Variables.GetVariable("AbPumpMonitoringTime", "AB", abs[0]).ValueStr;
				sgTime.CurrentValue = pumpMonitoringTime;
				// The feedback time is shown only while monitoring is on ("1").
				// sgMonitoring_ValueChanged keeps this in step afterwards.
				sgTime.Visible = (pumpMonitoringActive == "1");
			}
			else
			{
				sgMonitoring.Visible = false;
				sgTime.Visible = false;
			}

			
			// Hidden by default; only the version branches below show them again.
			sgDropdownListSwitchingForce.Visible = false;
			sgTextBoxSwitchingTime.Visible = false;
																		
			// sgOperationMode is visible exactly when the "V" check passes.
			if ( metScanPrMethods.IsCompatibleVersion("V", arg.Variables))
				sgOperationMode.Visible=true;
			else 
				sgOperationMode.Visible=false;
			
			// With pump weather active, forced switching is fixed off and the operation mode is
			// locked to id 1. This branch takes precedence over the "S" branch.
			if ( metScanPrMethods.IsCompatibleVersion("V", arg.Variables) && metScanPrMethods.IsAbPumpWeatherActive(arg) )
			{
				sgDropdownListSwitchingForce.Visible = true;
				sgDropdownListSwitchingForce.Enabled = false;
				sgDropdownListSwitchingForce.CurrentValueId = 0;
				sgOperationMode.Enabled = false;
				// The fixed ids set here are what ValidatePage later writes, since the disabled
				// controls cannot be changed.
				sgOperationMode.CurrentValueId = 1;
			}
			else if ( metScanPrMethods.IsCompatibleVersion("S", arg.Variables))
			{
				sgDropdownListSwitchingForce.Visible = true;
								
				// A nonzero stored time is taken to mean forced switching is on; the
				// switching-force variable itself is not read here.
				if ( arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[0]).ValueDbl != 0.0 )
				{	
					sgDropdownListSwitchingForce.CurrentValueId = 1;
					sgTextBoxSwitchingTime.Visible = true;
					// Converts stored seconds back to hours, including fractions. For example,
					// 5400 s shows as 1.5.
					double displayTws = arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[0]).ValueDbl / 3600.0;
					// ToString uses the current culture, the same one Double.TryParse in
					// ValidatePage uses, so the shown text parses back.
					sgTextBoxSwitchingTime.CurrentValue = displayTws.ToString();
				}
				else
				{
					sgDropdownListSwitchingForce.CurrentValueId = 0;
				}
			}
			
			// A new generator is created on every initPage call, and the picture reflects the
			// first channel only.
			pgen = new Util.PictureGeneratorRelais();
			pgen.Initialize(arg.Context.DtmPicturePath, viewSettings, arg.Variables, abs[0], arg.Dictionary, arg.Context);
			pictureArea.Image = pgen.GetPicture();

			return true;
		}

		/// <summary>
		/// For 160391 and 161391 offers max and min, plus the limit modes on "O"-compatible
		/// versions. Other devices get max and min with a numbered common text.
		/// </summary>
		private DtmLibrary.SelectionList relaisModeSelList()
		{
			DtmLibrary.SelectionList modeSel = new DtmLibrary.SelectionList();

			if (arg.Context.DeviceTypeId == "160391" || 
				arg.Context.DeviceTypeId == "161391")
			{		
				modeSel.Items.Add( new DtmLibrary.SelctionListItem((int)DtmLibrary.BlockDefAB.RelaisOutputModes.PumpSt1, arg.Dictionary.Text("authorB_sId_510", "1")));
				modeSel.Items.Add( new DtmLibrary.SelctionListItem((int)DtmLibrary.BlockDefAB.RelaisOutputModes.PumpSt2, arg.Dictionary.Text("authorB_sId_510", "2")));

				// Uses a freshly constructed instance rather than the namespace lookup used by the
				// other methods.
				DtmLibrary.MetScanPrMethods metScanPrMethods = new DtmLibrary.MetScanPrMethods();
				if (metScanPrMethods.IsCompatibleVersion("O", arg.Variables))
				{
					modeSel.Items.Add( new DtmLibrary.SelctionListItem((int)DtmLibrary.BlockDefAB.RelaisOutputModes.PumpSt3, arg.Dictionary.Text("authorB_sId_511", "3"))); 
					modeSel.Items.Add( new DtmLibrary.SelctionListItem((int)DtmLibrary.BlockDefAB.RelaisOutputModes.PumpSt4, arg.Dictionary.Text("authorB_sId_511", "4")));
				}
			}
			else
			{
				modeSel.Items.Add( new DtmLibrary.SelctionListItem((int)DtmLibrary.BlockDefAB.RelaisOutputModes.PumpSt1, arg.Dictionary.Text("6406") + " 1" ));
				modeSel.Items.Add( new DtmLibrary.SelctionListItem((int)DtmLibrary.BlockDefAB.RelaisOutputModes.PumpSt2, arg.Dictionary.Text("6406") + " 2" ));
			}
			return modeSel;
		}

		private void sgMonitoring_ValueChanged(object sender, EventArgs e)
		{
			// Id 1 here corresponds to the stored value "1" that initPage tests when first setting
			// sgTime's visibility.
			sgTime.Visible = (sgMonitoring.CurrentValueId == 1);
		}

		/// <summary>
		/// Range-checks the feedback time against RangeMin and RangeMax of AbPumpMonitoringTime,
		/// falling back to 0..999 when a bound is not defined. For example, with the fallback, 1000
		/// marks the box as an error with the range "0...999" and blocks stepping forward. A value
		/// back in range clears both.
		/// </summary>
		private void sgTime_ValueChanged(object sender, EventArgs e)
		{
			int outOfRangeMax = 999;
			int outOfRangeMin = 0;
			int sgTimeValue = DtmLibrary.DtmMethodsBase.IntParse(sgTime.CurrentValue);

			// The parameter must be present in the list, because its PropertyList is read without
			// a null check.
			Parameter paramAbPumpMonitoringTime = arg.ParameterList.Items.GetItemByName("AbPumpMonitoringTime");
 	
			ElementPropertyConst rangemaxFert = 
				(ElementPropertyConst)(paramAbPumpMonitoringTime.PropertyList.GetItemByName("RangeMax"));
			if (rangemaxFert != null)
				outOfRangeMax = DtmLibrary.DtmMethodsBase.IntParse(rangemaxFert.ConstValue);

			// The same local is reused to hold the RangeMin property.
			rangemaxFert = (ElementPropertyConst)(paramAbPumpMonitoringTime.PropertyList.GetItemByName("RangeMin"));
			if (rangemaxFert != null)
				outOfRangeMin = DtmLibrary.DtmMethodsBase.IntParse(rangemaxFert.ConstValue);
				
			if (sgTimeValue > outOfRangeMax || sgTimeValue < outOfRangeMin)
			{
					
				sgTime.State = sgControls.State.error;
				sgTime.ToolTipStatus = arg.Dictionary.Text("authorA_sId_31", 
										outOfRangeMin.ToString("0") + "..." + outOfRangeMax.ToString("0"));
												

				navigator.BlockStepForward = true;
				// Both branches call onDataChanged, so the page reports a change whether or not
				// the value is in range.
				this.onDataChanged();
			}
			else
			{
				sgTime.State = sgControls.State.none;
				sgTime.ToolTipStatus = "";
				navigator.BlockStepForward = false;
				this.onDataChanged();
			}
		}

		/// <summary>
		/// Toggling replaces any entered time: off sets "0" hours, on sets a default of "1" hour.
		/// </summary>
		private void sgDropdownListSwitchingForce_ValueChanged(object sender, EventArgs e)
		{
			if (sgDropdownListSwitchingForce.CurrentValueId == 0)
			{
				sgTextBoxSwitchingTime.Visible = false;
				sgTextBoxSwitchingTime.CurrentValue = "0";
			}
			else
			{
				sgTextBoxSwitchingTime.Visible = true;
				// The default "1" is hours; if kept, ValidatePage stores 3600 * 1 + 0.5 = 3600.5,
				// truncated to 3600 seconds.
				sgTextBoxSwitchingTime.CurrentValue = "1";
			}
		}
		
	}
}
