/*
 * A wizard page for pump relay outputs. initPage loads the output list into abs, fills the
 * controls from the first output's variables and draws its picture. ValidatePage writes the chosen
 * AbValueSel value and, on compatible "S" versions, the forced switchover setting and its time
 * (entered in hours, stored in seconds) to every output in abs, marking each written variable as
 * changed offline. initPage has to run before ValidatePage, because until then abs is empty and
 * nothing is written. The dropdown's ValueChanged handler shows or hides the time box to match the
 * switchover choice.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class Setup624PumpRelaisMode : AssistentPageBase 
	{
		/// <summary>
		/// Output indices passed as the third argument of every GetVariable call. They are filled
		/// by initPage and read by ValidatePage.
		/// </summary>
		private int[] abs;
		/// <summary>
		/// A new generator is created on each initPage call, always for the first output in abs.
		/// </summary>
		private Runtime.GUI.Util.PictureGeneratorRelais pgen;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgMsg;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgFailMode;
		private System.Windows.Forms.PictureBox pictureArea;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgDropdownListSwitchingForce;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxSwitchingTime;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Setup624PumpRelaisMode()
		{
			InitializeComponent();

			// An empty array keeps ValidatePage's loop from running before initPage has filled the
			// list.
			abs = new int[0];
			// initPage later replaces this with 600 x 420.
			this.minimumSize = new System.Drawing.Size(550, 475);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if( components != null )
				{
					// The designer container is disposed only on an explicit dispose, but the base
					// class is disposed in both cases.
					components.Dispose();
				}
			}
          
            base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.sgMsg = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgFailMode = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgDropdownListSwitchingForce = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgTextBoxSwitchingTime = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgTextBoxSwitchingTime);
			this.panelEdit.Controls.Add(this.sgDropdownListSwitchingForce);
			this.panelEdit.Controls.Add(this.sgNote1);
			this.panelEdit.Controls.Add(this.sgFailMode);
			this.panelEdit.Controls.Add(this.sgMsg);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 188);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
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
			// 
			// sgMsg
			// 
			this.sgMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
			this.sgMsg.CurrentValue = null;
			this.sgMsg.CurrentValueId = -1;
			this.sgMsg.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgMsg.HelpLink = null;
			this.sgMsg.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
			this.sgMsg.Label = "Bezugsgröße";
			this.sgMsg.Location = new System.Drawing.Point(16, 16);
			this.sgMsg.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
			this.sgMsg.MeasValueStatusSymbolInfo = "";
			this.sgMsg.Name = "sgMsg";
			this.sgMsg.Size = new System.Drawing.Size(592, 24);
			this.sgMsg.Sorted = false;
			this.sgMsg.State = ZALVAREN.EddDtmSuite.sgControls.State.IDLE;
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
			this.sgFailMode.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgFailMode.Enabled = false;
			this.sgFailMode.HelpLink = null;
			this.sgFailMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
			this.sgFailMode.Label = "Verhalten bei Störung";
			this.sgFailMode.Location = new System.Drawing.Point(16, 48);
			this.sgFailMode.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
			this.sgFailMode.MeasValueStatusSymbolInfo = "";
			this.sgFailMode.Name = "sgFailMode";
			this.sgFailMode.Size = new System.Drawing.Size(592, 24);
			this.sgFailMode.Sorted = false;
			this.sgFailMode.State = ZALVAREN.EddDtmSuite.sgControls.State.IDLE;
			this.sgFailMode.TabIndex = 2;
			this.sgFailMode.ToolTip = null;
			this.sgFailMode.ToolTipStatus = null;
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
			this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.NONE;
			this.sgNote1.HelpLink = null;
			this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
			this.sgNote1.Label = "Label";
			this.sgNote1.Location = new System.Drawing.Point(16, 152);
			this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
			this.sgNote1.MeasValueStatusSymbolInfo = "";
			this.sgNote1.Name = "sgNote1";
			this.sgNote1.Size = new System.Drawing.Size(592, 24);
			this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.IDLE;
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
			this.sgDropdownListSwitchingForce.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgDropdownListSwitchingForce.HelpLink = null;
			this.sgDropdownListSwitchingForce.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
			this.sgDropdownListSwitchingForce.Label = "Zwangsumschaltung";
			this.sgDropdownListSwitchingForce.Location = new System.Drawing.Point(16, 80);
			this.sgDropdownListSwitchingForce.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
			this.sgDropdownListSwitchingForce.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListSwitchingForce.Name = "sgDropdownListSwitchingForce";
			this.sgDropdownListSwitchingForce.Size = new System.Drawing.Size(592, 24);
			this.sgDropdownListSwitchingForce.Sorted = false;
			this.sgDropdownListSwitchingForce.State = ZALVAREN.EddDtmSuite.sgControls.State.IDLE;
			this.sgDropdownListSwitchingForce.TabIndex = 7;
			this.sgDropdownListSwitchingForce.ToolTip = null;
			this.sgDropdownListSwitchingForce.ToolTipStatus = null;
			this.sgDropdownListSwitchingForce.ValueChanged += new System.EventHandler(this.sgDropdownListSwitchingForce_ValueChanged);
			// 
			// sgTextBoxSwitchingTime
			// 
			this.sgTextBoxSwitchingTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
			this.sgTextBoxSwitchingTime.CurrentUnit = "s";
			this.sgTextBoxSwitchingTime.CurrentValue = null;
			this.sgTextBoxSwitchingTime.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgTextBoxSwitchingTime.Format = ZALVAREN.EddDtmSuite.sgControls.Format.NONE;
			this.sgTextBoxSwitchingTime.FormatInfo = 0;
			this.sgTextBoxSwitchingTime.HelpLink = null;
			this.sgTextBoxSwitchingTime.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level2;
			this.sgTextBoxSwitchingTime.Label = "Umschaltzeit";
			this.sgTextBoxSwitchingTime.Location = new System.Drawing.Point(16, 112);
			this.sgTextBoxSwitchingTime.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
			this.sgTextBoxSwitchingTime.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxSwitchingTime.Name = "sgTextBoxSwitchingTime";
			this.sgTextBoxSwitchingTime.Readonly = false;
			this.sgTextBoxSwitchingTime.Size = new System.Drawing.Size(592, 24);
			this.sgTextBoxSwitchingTime.State = ZALVAREN.EddDtmSuite.sgControls.State.IDLE;
			this.sgTextBoxSwitchingTime.TabIndex = 8;
			this.sgTextBoxSwitchingTime.ToolTip = null;
			this.sgTextBoxSwitchingTime.ToolTipStatus = null;
			this.sgTextBoxSwitchingTime.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxSwitchingTime.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// Setup624PumpRelaisMode
			// 
			this.Name = "Setup624PumpRelaisMode";
			this.Size = new System.Drawing.Size(592, 420);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public override bool ValidatePage()
		{
			bool ret = true;
			// The explicit cast throws InvalidCastException if the namespace resolves to a
			// functions object of another type.
			MetScanPrMethods HelpFunctions = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

			for (int i = 0; i < abs.Length; i++) 
			{
				// Every pump relay output gets the same reference value, and the fault function is
				// always reset to 0, whatever sgFailMode shows.
				arg.Variables.GetVariable("AbValueSel", "AB", abs[i]).ValueInt = sgMsg.CurrentValueId;
				arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abs[i]).ValueInt = 0;

				// Both relay-mode variables are marked as changed even though this page assigns
				// neither of them.
				arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", abs[i]).SetOfflineChanged();
				arg.Variables.GetVariable("AbRelaisModeSel", "AB", abs[i]).SetOfflineChanged();
				arg.Variables.GetVariable("AbValueSel", "AB", abs[i]).SetOfflineChanged();
				arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abs[i]).SetOfflineChanged();

				// The switchover variables are written only on compatible "S" versions. This
				// matches initPage, which shows the switchover controls only in that case.
				if (HelpFunctions.IsCompatibleVersion("S", arg.Variables)) 
				{
					// The dropdown ids 0 and 1 added in initPage are stored directly as the force
					// flag.
					arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", abs[i]).ValueInt = sgDropdownListSwitchingForce.CurrentValueId;
					// The branch reads the force flag of abs[0], not abs[i], so every relay output
					// follows the first one's switchover setting.
					if (arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", abs[0]).ValueDbl != 0)
					{
						// Hours are scaled to seconds and rounded half up by the cast after adding
						// 0.5, e.g. 2.5 h gives 9000 s, and 0.0001 h is 0.36 s, which becomes 0.
						// CurrentValue is parsed with the current culture, and a value that is not
						// a number makes the page invalid.
						double k;
						if (!double.TryParse(sgTextBoxSwitchingTime.CurrentValue, out k))
						{
							ret = false;
							// Only the rest of this output is skipped. Its force flag is already
							// written, the remaining outputs are still processed, and
							// ChangeSkalUnit still runs.
							continue;
						}
						k = k * 3600;
						arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[i]).ValueDbl = (int)(k + .5d);
						arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[i]).SetOfflineChanged();
                    }
					else
					{
						// When forced switchover is off, the stored time is cleared to 0.
						arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[i]).ValueDbl = 0;
						arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[i]).SetOfflineChanged();
                    }
				}
			}
			// This runs after the loop, so it sees the new reference values of all outputs.
			HelpFunctions.ChangeSkalUnit(arg);

			// The result is false only when the switchover time failed to parse for at least one
			// output.
			return ret;
		}

		protected override bool initPage()
		{
            // This overrides the size set in the constructor.
            minimumSize = new System.Drawing.Size(600, 420);
			MetScanPrMethods HelpFunctions = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

			this.panelHeader.Visible = true;
			this.labelHeader.Text = arg.Dictionary.Text("anna_sId_105");
            sgNote1.Label = arg.Dictionary.Text("anna_sId_131");
			
			// The first entry of abs supplies the values shown on the page and the picture.
			// initPage indexes abs[0] without a length check, so the list has to contain at least
			// one output.
			abs = MetAssistentFunctions.PumpRelaisAbList(arg);
			Parameter relaisMode = arg.ParameterList.Items.GetItemByName("AbRelaisModeSel");

			this.sgMsg.Label = arg.Dictionary.Text("6062");
			this.sgFailMode.Label = arg.Dictionary.Text("3562");
			this.sgDropdownListSwitchingForce.Label = arg.Dictionary.Text("jonas_sId_120307_101532");
			this.sgTextBoxSwitchingTime.Label = arg.Dictionary.Text("jonas_sId_120307_132635");
			this.sgTextBoxSwitchingTime.CurrentUnit = arg.Dictionary.Text("6434");

			// Clearing first keeps repeated initPage calls from adding duplicate entries. Ids 0
			// (off) and 1 (on) are what the handler and ValidatePage test.
			this.sgDropdownListSwitchingForce.Clear();
			this.sgDropdownListSwitchingForce.Add(0, arg.Dictionary.Text("31164"));
			this.sgDropdownListSwitchingForce.Add(1, arg.Dictionary.Text("31310"));

			// This argument is bound to abs[0], so both selection lists are built for the first
			// output only.
			DtmMethodArgument args = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, abs[0], arg.ParameterList);
			string selectedValue = arg.Variables.GetVariable("AbValueSel", "AB", abs[0]).ValueStr;
			MetAssistentFunctions.PopulateListItems(this.sgMsg, HelpFunctions.AbValueSelection(args), selectedValue);

			selectedValue = arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abs[0]).ValueStr;
			MetAssistentFunctions.PopulateListItems(this.sgFailMode, HelpFunctions.AbFalseSignalModeList(args), selectedValue);

			// Both switchover controls start hidden, so they stay hidden on versions that are not
			// compatible "S" versions.
			sgTextBoxSwitchingTime.Visible = false;
			sgDropdownListSwitchingForce.Visible = false;

			if (HelpFunctions.IsCompatibleVersion("S", arg.Variables)) 
			{
				sgDropdownListSwitchingForce.Visible = true;
				// A nonzero switchover time, not AbPumpSwitchingForce itself, decides whether the
				// forced switchover shows as on.
				if (arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[0]).ValueDbl != 0)
				{
					sgDropdownListSwitchingForce.CurrentValueId = 1;
					sgTextBoxSwitchingTime.Visible = true;
					// The stored seconds are shown as hours, including fractions, e.g. 5400 s is
					// shown as 1.5.
					double switchingtime = (arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abs[0]).ValueDbl) / 3600;
					// ToString uses the current culture, the same one TryParse uses in
					// ValidatePage, so the displayed value parses back in that culture.
					sgTextBoxSwitchingTime.CurrentValue = switchingtime.ToString();
				}
				else
				{
					// The time box stays hidden from the earlier step, so with switchover off only
					// the dropdown is shown.
					sgDropdownListSwitchingForce.CurrentValueId = 0;
				}
			}
			
			pgen = new PictureGeneratorRelais();
			// The picture reflects the first output's variables, not the values currently being
			// edited on the page.
			pgen.Initialize(arg.Context.DtmPicturePath, viewSettings, arg.Variables, abs[0], arg.Dictionary, arg.Context);

			pictureArea.Image = pgen.GetPicture();

			return true;
		}

		private void sgDropdownListSwitchingForce_ValueChanged(object sender, System.EventArgs e)
		{
			if (sgDropdownListSwitchingForce.CurrentValueId == 0)
			{
				sgTextBoxSwitchingTime.Visible = false;
				// Switching off sets the time to "0", and switching on resets it to "1" hour, so
				// any earlier entry is lost whenever the selection changes.
				sgTextBoxSwitchingTime.CurrentValue = "0";
			}
			else
			{
				sgTextBoxSwitchingTime.Visible = true;
				sgTextBoxSwitchingTime.CurrentValue = "1";
			}

		}

	}
}
