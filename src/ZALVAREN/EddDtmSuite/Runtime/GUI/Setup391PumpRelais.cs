/*
 * A setup page that lets the user choose which relay outputs drive a pump, the pump operating mode
 * and, where allowed, one relay flagged through the AbPumpWeatherActive variable. initPage reads
 * the AB block variables of each relay to preset the checkboxes, the mode list and the weather
 * selection. The checkbox, mode and weather handlers then keep the visible controls, the weather
 * relay list and the picture in step with the user's choices. ValidatePage writes those choices
 * back into each relay's AB block and marks every changed variable with SetOfflineChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Pumpe
	/// </summary>
	public class Setup391PumpRelais : AssistentPageBase
	{
		/// <summary>
		/// Indexed by relay item number 1 to 4; slot 0 stays null, so every loop over it starts at
		/// 1.
		/// </summary>
		private CheckBox[] check;
		/// <summary>
		/// Upper bound for every relay loop. initPage sets it to 4 for the two device type ids it
		/// names and to 3 for all others.
		/// </summary>
		private int maxAnzRelais = 4;
		/// <summary>
		/// AB block numbers returned by PumpRelaisAbList. initPage takes abs[0] to preselect the
		/// mode, and sgMode_ValueChanged refills it before writing the local mode.
		/// </summary>
		private int[] abs;
		private CheckBox checkRelais1;
		private CheckBox checkRelais2;
		private CheckBox checkRelais3;
		private CheckBox checkRelais4;
		private PictureBox pictureArea;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgMode;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelRelais;
		private ZALVAREN.EddDtmSuite.sgControls.sgCheckbox sgCheckboxWeather;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgDropdownWeatherList;
		private Container components = null;

		/// <summary>
		/// </summary>
		public Setup391PumpRelais ()
		{
			InitializeComponent ();
			// Five slots so that relay numbers 1 to 4 can be used directly as indexes.
			check = new CheckBox[5];
			check[1] = checkRelais1;
			check[2] = checkRelais2;
			check[3] = checkRelais3;
			check[4] = checkRelais4;
		}

		/// <summary>
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// Only the designer container is released here; the child controls are left to the
			// base class.
			if (disposing) {
				if (components != null) {
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// </summary>
		private void InitializeComponent ()
		{
			this.checkRelais1 = new CheckBox ();
			this.checkRelais2 = new CheckBox ();
			this.checkRelais3 = new CheckBox ();
			this.checkRelais4 = new CheckBox ();
			this.pictureArea = new PictureBox ();
			this.sgMode = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList ();
			this.sgLabelRelais = new ZALVAREN.EddDtmSuite.sgControls.sgLabel ();
			this.sgCheckboxWeather = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox ();
			this.sgDropdownWeatherList = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList ();
			// Layout stays suspended while controls are added and sized, and is resumed at the end
			// of this method.
			this.panelPicture.SuspendLayout ();
			this.panelEdit.SuspendLayout ();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add (this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size (608, 200);
			this.panelPicture.Controls.SetChildIndex (this.pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex (this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add (this.sgDropdownWeatherList);
			this.panelEdit.Controls.Add (this.sgCheckboxWeather);
			this.panelEdit.Controls.Add (this.sgLabelRelais);
			this.panelEdit.Controls.Add (this.sgMode);
			this.panelEdit.Controls.Add (this.checkRelais4);
			this.panelEdit.Controls.Add (this.checkRelais3);
			this.panelEdit.Controls.Add (this.checkRelais2);
			this.panelEdit.Controls.Add (this.checkRelais1);
			this.panelEdit.Location = new System.Drawing.Point (0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size (608, 272);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size (608, 32);
			this.panelHeader.Visible = true;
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
			this.vvoProgressBar1.Size = new System.Drawing.Size (608, 36);
			// 
			// checkRelais1
			// 
			this.checkRelais1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkRelais1.Location = new System.Drawing.Point (64, 40);
			this.checkRelais1.Name = "checkRelais1";
			this.checkRelais1.Size = new System.Drawing.Size (464, 16);
			this.checkRelais1.TabIndex = 0;
			this.checkRelais1.Text = "Relais1";
			// All four relay checkboxes share the same reaction: refresh visibility, then rebuild
			// the weather relay list.
			this.checkRelais1.CheckedChanged += new System.EventHandler (this.checkRelais1_CheckedChanged);
			// 
			// checkRelais2
			// 
			this.checkRelais2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkRelais2.Location = new System.Drawing.Point (64, 64);
			this.checkRelais2.Name = "checkRelais2";
			this.checkRelais2.Size = new System.Drawing.Size (464, 16);
			this.checkRelais2.TabIndex = 1;
			this.checkRelais2.Text = "Relais1";
			this.checkRelais2.CheckedChanged += new System.EventHandler (this.checkRelais2_CheckedChanged);
			// 
			// checkRelais3
			// 
			this.checkRelais3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkRelais3.Location = new System.Drawing.Point (64, 88);
			this.checkRelais3.Name = "checkRelais3";
			this.checkRelais3.Size = new System.Drawing.Size (464, 16);
			this.checkRelais3.TabIndex = 2;
			this.checkRelais3.Text = "Relais1";
			this.checkRelais3.CheckedChanged += new System.EventHandler (this.checkRelais3_CheckedChanged);
			// 
			// checkRelais4
			// 
			this.checkRelais4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkRelais4.Location = new System.Drawing.Point (64, 112);
			this.checkRelais4.Name = "checkRelais4";
			this.checkRelais4.Size = new System.Drawing.Size (464, 16);
			this.checkRelais4.TabIndex = 3;
			this.checkRelais4.Text = "Relais1";
			this.checkRelais4.CheckedChanged += new System.EventHandler (this.checkRelais4_CheckedChanged);
			// 
			// pictureArea
			// 
			this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureArea.Location = new System.Drawing.Point (0, 0);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size (608, 200);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 1;
			this.pictureArea.TabStop = false;
			// 
			// sgMode
			// 
			this.sgMode.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			// A CurrentValueId of -1 means no entry is selected. UpdateRelaisWeatherAbList treats
			// -1 on the weather list as "no choice yet".
			this.sgMode.CurrentValue = null;
			this.sgMode.CurrentValueId = -1;
			this.sgMode.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgMode.HelpLink = null;
			this.sgMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Left;
			this.sgMode.Label = "betriebsart";
			this.sgMode.Location = new System.Drawing.Point (8, 160);
			this.sgMode.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgMode.MeasValueStatusSymbolInfo = "";
			this.sgMode.Name = "sgMode";
			this.sgMode.Size = new System.Drawing.Size (704, 24);
			this.sgMode.Sorted = false;
			this.sgMode.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgMode.TabIndex = 4;
			this.sgMode.ToolTip = null;
			this.sgMode.ToolTipStatus = null;
			// Changing the mode rewrites AbRelaisModeLocalSel on the pump relay blocks and
			// refreshes visibility.
			this.sgMode.ValueChanged += new System.EventHandler (this.sgMode_ValueChanged);
			// 
			// sgLabelRelais
			// 
			this.sgLabelRelais.HelpLink = null;
			this.sgLabelRelais.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
			this.sgLabelRelais.Label = "auswahl der relais für die pumpensteuerung";
			this.sgLabelRelais.Location = new System.Drawing.Point (40, 8);
			this.sgLabelRelais.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabelRelais.MeasValueStatusSymbolInfo = "";
			this.sgLabelRelais.Name = "sgLabelRelais";
			this.sgLabelRelais.Size = new System.Drawing.Size (488, 24);
			this.sgLabelRelais.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgLabelRelais.TabIndex = 5;
			this.sgLabelRelais.ToolTip = null;
			this.sgLabelRelais.ToolTipStatus = null;
			// 
			// sgCheckboxWeather
			// 
			this.sgCheckboxWeather.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			this.sgCheckboxWeather.CurrentValue = false;
			this.sgCheckboxWeather.HelpLink = null;
			this.sgCheckboxWeather.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Left;
			this.sgCheckboxWeather.Label = "betrieb mit schönwetterpumpe";
			this.sgCheckboxWeather.Location = new System.Drawing.Point (8, 192);
			this.sgCheckboxWeather.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgCheckboxWeather.MeasValueStatusSymbolInfo = "";
			this.sgCheckboxWeather.Name = "sgCheckboxWeather";
			this.sgCheckboxWeather.Size = new System.Drawing.Size (704, 24);
			this.sgCheckboxWeather.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgCheckboxWeather.TabIndex = 6;
			this.sgCheckboxWeather.ToolTip = null;
			this.sgCheckboxWeather.ToolTipStatus = null;
			this.sgCheckboxWeather.ValueChanged += new System.EventHandler (this.sgCheckboxWeather_ValueChanged);
			// 
			// sgDropdownWeatherList
			// 
			this.sgDropdownWeatherList.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			this.sgDropdownWeatherList.CurrentValue = null;
			this.sgDropdownWeatherList.CurrentValueId = -1;
			this.sgDropdownWeatherList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgDropdownWeatherList.HelpLink = null;
			this.sgDropdownWeatherList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.DoubleLeft;
			this.sgDropdownWeatherList.Label = "schönwetterpumpe";
			this.sgDropdownWeatherList.Location = new System.Drawing.Point (8, 224);
			this.sgDropdownWeatherList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownWeatherList.MeasValueStatusSymbolInfo = "";
			this.sgDropdownWeatherList.Name = "sgDropdownWeatherList";
			this.sgDropdownWeatherList.Size = new System.Drawing.Size (704, 24);
			this.sgDropdownWeatherList.Sorted = false;
			this.sgDropdownWeatherList.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownWeatherList.TabIndex = 7;
			this.sgDropdownWeatherList.ToolTip = null;
			this.sgDropdownWeatherList.ToolTipStatus = null;
			// 
			// Setup391PumpRelais
			// 
			this.Name = "Setup391PumpRelais";
			this.Size = new System.Drawing.Size (608, 504);
			// On resize, the relay checkboxes are moved to the current field column.
			this.Resize += new System.EventHandler (this.Setup391PumpRelais_Resize);
			this.panelPicture.ResumeLayout (false);
			this.panelEdit.ResumeLayout (false);
		}
		#endregion

		/// <summary>
		/// </summary>
		public override bool ValidatePage ()
		{
			// Nothing in this method assigns false, so the page always reports success.
			bool stat = true;
			// The function object for the device namespace is cast to MetScanPrMethods; any other
			// type makes the cast throw InvalidCastException.
			MetScanPrMethods met = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace (arg.Context.FunctionNameSpace);

			for (int i = 1; i <= maxAnzRelais; i++) {
				// Converts the relay item number into the AB block number for this device type, so
				// the relay index and the block number may differ.
				int iBlk = met.BlockNoFromItemNo (i, "AB", "relais", arg.Context.DeviceTypeId);
				if (check[i].Checked) {
					int type = arg.Variables.GetVariable ("AbType", "AB", iBlk).ValueInt;
					int mode = sgMode.CurrentValueId;
					// The block is rebuilt when it is not already a standard relay with the chosen
					// mode and source block 1, or when it has no AbPumpMonitoringActive variable.
					// For example, a standard relay already in the selected mode with source 1 and
					// a monitoring variable skips the rebuild and only receives the writes below.
					if (!((type == (int)BlockDefAB.AbTypes.RelaisStd) &&
						(arg.Variables.GetVariable ("AbRelaisModeSel", "AB", iBlk).ValueInt == mode) &&
						(arg.Variables.GetVariable ("AbSourceBlock", "AB", iBlk).ValueInt == 1)) ||
						(arg.Variables.GetVariable ("AbPumpMonitoringActive", "AB", iBlk) == null)) {
						BlockBuilder bldr = new BlockBuilder (arg.Variables, arg.ParameterList);
						// Recreates the block from the pump definition with status validModified.
						// The mode and source variables are then set explicitly so they match the
						// user's choice.
						bldr.CreateBlock (iBlk, new BlockDefAbPumpStRelaisMoni ("1", mode), InstanceVariables.InstanceDataStatusTypes.validModified);
						arg.Variables.GetVariable ("AbRelaisModeSel", "AB", iBlk).ValueInt = mode;
						arg.Variables.GetVariable ("AbRelaisModeLocalSel", "AB", iBlk).ValueInt = mode;
						// SetOfflineChanged marks each written value as changed, so later
						// processing picks it up.
						arg.Variables.GetVariable ("AbRelaisModeSel", "AB", iBlk).SetOfflineChanged ();
						arg.Variables.GetVariable ("AbRelaisModeLocalSel", "AB", iBlk).SetOfflineChanged ();
						arg.Variables.GetVariable ("AbSourceBlock", "AB", iBlk).ValueInt = 1;
						arg.Variables.GetVariable ("AbSourceBlock", "AB", iBlk).SetOfflineChanged ();
					}
					// The monitoring input is only written when the block has that variable. Its
					// value is the block number plus 3, so block 5 gets 8.
					if (arg.Variables.GetVariable ("AbPumpMonitoringActive", "AB", iBlk) != null) {
						arg.Variables.GetVariable ("AbPumpMonitoringInput", "AB", iBlk).ValueInt = iBlk + 3;
						arg.Variables.GetVariable ("AbPumpMonitoringInput", "AB", iBlk).SetOfflineChanged ();
					}
					// The value is only written and flagged when it is not already 0, so an
					// unchanged block gets no extra change mark.
					if (arg.Variables.GetVariable ("AbFalseSignalFunctionSel", "AB", iBlk).ValueInt != 0) {
						arg.Variables.GetVariable ("AbFalseSignalFunctionSel", "AB", iBlk).ValueInt = 0;
						arg.Variables.GetVariable ("AbFalseSignalFunctionSel", "AB", iBlk).SetOfflineChanged ();
					}
					// Mode ids 14 to 17 map to relay groups 0 to 3; for example 16 gives group 2.
					// Any other id leaves the group value as it was, but it is still flagged
					// below.
					switch (sgMode.CurrentValueId) {
						case 14:
							arg.Variables.GetVariable ("AbRelaisGroup", "AB", iBlk).ValueInt = 0;
							break;
						case 15:
							arg.Variables.GetVariable ("AbRelaisGroup", "AB", iBlk).ValueInt = 1;
							break;
						case 16:
							arg.Variables.GetVariable ("AbRelaisGroup", "AB", iBlk).ValueInt = 2;
							break;
						case 17:
							arg.Variables.GetVariable ("AbRelaisGroup", "AB", iBlk).ValueInt = 3;
							break;
					}
					arg.Variables.GetVariable ("AbRelaisGroup", "AB", iBlk).SetOfflineChanged ();
					// Exactly one relay gets the value 1: the one whose item number equals the
					// weather list selection, and only while the weather checkbox is set. With
					// selection 2 and the box set, relay 2 gets 1 and relays 1 and 3 get 0.
					if (met.PumpWeatherAllowed (arg)) {
						if ((sgDropdownWeatherList.CurrentValueId == i) && (sgCheckboxWeather.CurrentValue)) {
							arg.Variables.GetVariable ("AbPumpWeatherActive", "AB", iBlk).ValueInt = 1;
						} else {
							arg.Variables.GetVariable ("AbPumpWeatherActive", "AB", iBlk).ValueInt = 0;
						}
						arg.Variables.GetVariable ("AbPumpWeatherActive", "AB", iBlk).SetOfflineChanged ();
					}
				} else {
					// An unchecked relay that is still in one of the four pump modes falls back to
					// mode 1. Relays in any other mode are left untouched.
					if ((arg.Variables.GetVariable ("AbRelaisModeSel", "AB", iBlk).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt1) ||
						(arg.Variables.GetVariable ("AbRelaisModeSel", "AB", iBlk).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt2) ||
						(arg.Variables.GetVariable ("AbRelaisModeSel", "AB", iBlk).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt3) ||
						(arg.Variables.GetVariable ("AbRelaisModeSel", "AB", iBlk).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt4)) {
						int modeDefault = 1;
						arg.Variables.GetVariable ("AbRelaisModeSel", "AB", iBlk).ValueInt = modeDefault;
						arg.Variables.GetVariable ("AbRelaisModeLocalSel", "AB", iBlk).ValueInt = modeDefault;
						arg.Variables.GetVariable ("AbRelaisModeSel", "AB", iBlk).SetOfflineChanged ();
						arg.Variables.GetVariable ("AbRelaisModeLocalSel", "AB", iBlk).SetOfflineChanged ();
					}
				}
			}
			return stat;
		}

		/// <summary>
		/// </summary>
		protected override bool initPage ()
		{
			// Sets the smallest size this page needs.
			minimumSize = new Size (592, 504);
			MetScanPrMethods met = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace (arg.Context.FunctionNameSpace);
			// Captions come from the device dictionary and replace the designer defaults.
			labelHeader.Text = arg.Dictionary.Text ("stefan_sId_104");
			this.sgMode.Label = arg.Dictionary.Text ("6063");
			this.sgLabelRelais.Label = arg.Dictionary.Text ("stefan_sId_104");
			this.sgCheckboxWeather.Label = arg.Dictionary.Text ("Roland_sId_150615_111533");
			this.sgDropdownWeatherList.Label = arg.Dictionary.Text ("Roland_sId_150615_112801");

			// PumpSt1 is the preselected mode when no pump relay block exists.
			int modeNo = (int)BlockDefAB.RelaisOutputModes.PumpSt1;

			abs = MetAssistentFunctions.PumpRelaisAbList (arg);
			if (abs.Length != 0) {
				// The first pump relay block's local mode decides which mode is shown, on the
				// assumption that all pump relays share one mode.
				modeNo = arg.Variables.GetVariable ("AbRelaisModeLocalSel", "AB", abs[0]).ValueInt;
			}

			// Fills the mode list and selects the entry whose id equals modeNo.
			MetAssistentFunctions.PopulateListItems (sgMode, relaisModeSelList (), modeNo.ToString ());

      if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") {
        maxAnzRelais = 4;
      } else {
        maxAnzRelais = 3;
        // Relay 4 is cleared and hidden so that updateVisible, which still reads checkRelais4,
        // does not count it on three-relay devices.
        checkRelais4.Checked = false;
        checkRelais4.Visible = false;
      }
			// A relay is shown as checked only if its block is a standard relay in one of the four
			// pump modes with source block 1. This matches the state that ValidatePage leaves in
			// place without rebuilding. Changing Checked here raises the CheckedChanged handlers
			// wired up in InitializeComponent.
			for (int i = 1; i <= maxAnzRelais; i++) {
				// Replaces the designer placeholder text with the numbered relay caption from the
				// dictionary.
				check[i].Text = arg.Dictionary.Text ("4347", i.ToString ());
				int abNo = met.BlockNoFromItemNo (i, "AB", "relais", arg.Context.DeviceTypeId);
				InstanceVariable type = arg.Variables.GetVariable ("AbType", "AB", abNo);
				if (type.ValueInt == (int)BlockDefAB.AbTypes.RelaisStd) {
					if (((arg.Variables.GetVariable ("AbRelaisModeSel", "AB", abNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt1) ||
						(arg.Variables.GetVariable ("AbRelaisModeSel", "AB", abNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt2) ||
						(arg.Variables.GetVariable ("AbRelaisModeSel", "AB", abNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt3) ||
						(arg.Variables.GetVariable ("AbRelaisModeSel", "AB", abNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt4)) &&
						(arg.Variables.GetVariable ("AbSourceBlock", "AB", abNo).ValueInt == 1)) {
						check[i].Checked = true;
					} else {
						check[i].Checked = false;
					}
				} else {
					check[i].Checked = false;
				}
			}
			// Relays 3 and 4 are only hidden here; their checked state stays and is still handled
			// by the loops up to maxAnzRelais.
			if (met.IsSIL( arg )) {
				checkRelais3.Visible = false;
				checkRelais4.Visible = false;
			}
			if (met.PumpWeatherAllowed (arg)) {
				// The weather list is filled first, so that the item id set below matches an entry
				// in it.
				UpdateRelaisWeatherAbList ();
				for (int i = 0; i < abs.Length; i++) {
					// Only blocks in PumpSt2 or PumpSt4 with AbPumpWeatherActive set to 1 restore
					// the weather choice. If several blocks qualify, the last one in abs decides
					// the selection.
					if ((arg.Variables.GetVariable ("AbRelaisModeSel", "AB", abs[i]).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt2) ||
						(arg.Variables.GetVariable ("AbRelaisModeSel", "AB", abs[i]).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt4)) {
						if (arg.Variables.GetVariable ("AbPumpWeatherActive", "AB", abs[i]).ValueInt == 1) {
							sgCheckboxWeather.CurrentValue = true;
							// Converts the block number back to the relay item number, because the
							// weather list ids are relay numbers.
							int itemId = met.ItemNoFromBlockNo (abs[i], "AB",arg.Context.DeviceTypeId);
							sgDropdownWeatherList.CurrentValueId = itemId;
						}
					}
				}
			}
			// Sets control visibility for the loaded state; updateVisible also loads the matching
			// picture.
			updateVisible ();
			sgCheckboxWeather.Refresh ();
			return true;
		}

		// -----------------------------------------------------------------------
		private SelectionList relaisModeSelList ()
		{
			// For the two named device types the list offers PumpSt1 and PumpSt2, plus PumpSt3 and
			// PumpSt4 when IsCompatibleVersion returns true for "O". Other devices get two entries
			// whose captions are a dictionary text followed by the number.
			SelectionList selList = new SelectionList ();
      if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") {
        selList.Items.Add (new SelctionListItem ((int)BlockDefAB.RelaisOutputModes.PumpSt1, arg.Dictionary.Text ("roland_sId_510", "1")));
        selList.Items.Add (new SelctionListItem ((int)BlockDefAB.RelaisOutputModes.PumpSt2, arg.Dictionary.Text ("roland_sId_510", "2")));
        MetScanPrMethods met = new MetScanPrMethods ();
        if( met.IsCompatibleVersion("O", arg.Variables) ) {
          selList.Items.Add (new SelctionListItem((int)BlockDefAB.RelaisOutputModes.PumpSt3, arg.Dictionary.Text("roland_sId_511", "3") ));
          selList.Items.Add (new SelctionListItem((int)BlockDefAB.RelaisOutputModes.PumpSt4, arg.Dictionary.Text("roland_sId_511", "4") ));
        }
      } else {
        selList.Items.Add (new SelctionListItem ((int)BlockDefAB.RelaisOutputModes.PumpSt1, arg.Dictionary.Text ("6406") + " 1"));
        selList.Items.Add (new SelctionListItem ((int)BlockDefAB.RelaisOutputModes.PumpSt2, arg.Dictionary.Text ("6406") + " 2"));
      }
			return selList;
		}

		/// <summary>
		/// Updaten der Schönwetter Pumpe Auswahlliste für die aktuell ausgewählten Relais.
		/// </summary>
		private void UpdateRelaisWeatherAbList ()
		{
			// A new MetScanPrMethods is created here, rather than the namespace lookup used in the
			// other methods.
			MetScanPrMethods met = new MetScanPrMethods ();
			if (met.PumpWeatherAllowed (arg)) {
				SelectionList selList = new SelectionList ();
				int defaultId = -1;
				// A selection the user has already made is kept while the list is rebuilt.
				if (sgDropdownWeatherList.CurrentValueId >= 0) {
					defaultId = sgDropdownWeatherList.CurrentValueId;
				}
				for (int i = 1; i <= maxAnzRelais; i++) {
					int iBlk = met.BlockNoFromItemNo (i, "AB", "relais", arg.Context.DeviceTypeId);
					InstanceVariable AbPumpWeatherActive = arg.Variables.GetVariable ("AbPumpWeatherActive", "AB", iBlk);
					if (AbPumpWeatherActive != null) {
						// Without an earlier selection, the first relay whose block has
						// AbPumpWeatherActive set to 1 becomes the default. Blocks without that
						// variable are skipped.
						if ((AbPumpWeatherActive.ValueInt == 1) && (defaultId == -1)) {
							defaultId = i;
						}
					}
					// Only checked relays are offered. For example, with relays 1 and 3 checked
					// the list holds ids 1 and 3, even if the default id names relay 2.
					if (check[i].Checked) {
						selList.Items.Add (new SelctionListItem (i, arg.Dictionary.Text ("4347", i.ToString ())));
					}
				}
				MetAssistentFunctions.PopulateListItems (sgDropdownWeatherList, selList, defaultId.ToString ());
			}
		}

		//---------------------------------------------------------------------------
		private void Setup391PumpRelais_Resize (object sender, System.EventArgs e)
		{
			// The left edge is tab position 1 of the embedded width plus the page's field margin.
			// All four checkboxes share this value, so they stay aligned.
			int w = PageUc.SpecialPage.EmbeddedControlWidth (Width);
			int[] tabPositions = sgBaseControl.GetTabPositions (w, 24);
			int marginLeft = tabPositions[1] + PageUc.SpecialPage.FieldsMarginLeft;
			checkRelais1.Left = marginLeft;
			checkRelais2.Left = marginLeft;
			checkRelais3.Left = marginLeft;
			checkRelais4.Left = marginLeft;
		}

		//-----------------------------------------------------------------------
		private void sgMode_ValueChanged (object sender, System.EventArgs e)
		{
			// The list is fetched again so that the new mode reaches the blocks currently in a
			// pump mode. Only AbRelaisModeLocalSel is written, without a change flag; ValidatePage
			// writes and flags both mode variables later.
			abs = MetAssistentFunctions.PumpRelaisAbList (arg);
			for (int i = 0; i < abs.Length; i++) {
				arg.Variables.GetVariable ("AbRelaisModeLocalSel", "AB", abs[i]).ValueInt = sgMode.CurrentValueId;
			}

			updateVisible ();
		}

		//---------------------------------------------------------------------------
		private void checkRelais1_CheckedChanged (object sender, System.EventArgs e)
		{
			// Each relay checkbox change refreshes visibility before rebuilding the weather list,
			// so the list reflects the new set of checked relays.
			updateVisible ();
			UpdateRelaisWeatherAbList ();
		}

		//---------------------------------------------------------------------------
		private void checkRelais2_CheckedChanged (object sender, System.EventArgs e)
		{
			updateVisible ();
			UpdateRelaisWeatherAbList ();
		}

		//---------------------------------------------------------------------------
		private void checkRelais3_CheckedChanged (object sender, System.EventArgs e)
		{
			updateVisible ();
			UpdateRelaisWeatherAbList ();
		}

		//---------------------------------------------------------------------------
		private void checkRelais4_CheckedChanged (object sender, EventArgs e)
		{
			updateVisible ();
			UpdateRelaisWeatherAbList ();
		}

		//---------------------------------------------------------------------------
		private void updateVisible ()
		{
			// The mode list appears only while at least one relay is checked. The weather checkbox
			// needs the weather function to be allowed and a mode of PumpSt2 or PumpSt4, and the
			// weather relay list additionally needs that checkbox to be set.
			if (checkRelais1.Checked || checkRelais2.Checked || checkRelais3.Checked || checkRelais4.Checked) {
				sgMode.Visible = true;
				MetScanPrMethods met = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace (arg.Context.FunctionNameSpace);
				if (met.PumpWeatherAllowed (arg)) {
					int mode = sgMode.CurrentValueId;
					if ((mode == (int)BlockDefAB.RelaisOutputModes.PumpSt2) ||
						(mode == (int)BlockDefAB.RelaisOutputModes.PumpSt4)) {
						sgCheckboxWeather.Visible = true;
						if (sgCheckboxWeather.CurrentValue) {
							sgDropdownWeatherList.Visible = true;
						} else {
							sgDropdownWeatherList.Visible = false;
						}
					} else {
						sgCheckboxWeather.Visible = false;
						// Hiding the weather checkbox also clears it, so ValidatePage then writes
						// 0 to AbPumpWeatherActive on every checked relay.
						sgCheckboxWeather.CurrentValue = false;
						sgDropdownWeatherList.Visible = false;
					}
				} else {
					sgCheckboxWeather.Visible = false;
					sgCheckboxWeather.CurrentValue = false;
					sgDropdownWeatherList.Visible = false;
				}
			} else {
				sgMode.Visible = false;
				sgCheckboxWeather.Visible = false;
				sgCheckboxWeather.CurrentValue = false;
				sgDropdownWeatherList.Visible = false;
			}
			// The picture is refreshed after every visibility change, because the weather flag or
			// the mode may have changed.
			showInfo ();
		}

		//---------------------------------------------------------------------------
		private void showInfo ()
		{
			// Default image when the mode id matches none of the four pump modes, for example -1
			// with nothing selected.
			string filename = "Pages\\PgMET6xx_REL_Pump1.png";

			// A set weather checkbox overrides the mode picture. Otherwise PumpSt1 and PumpSt3
			// share one image, and PumpSt2 and PumpSt4 share the other.
			if (sgCheckboxWeather.CurrentValue) {
				filename = "Pages\\PgMET_Pump_Weather.png";
			} else {
				switch (sgMode.CurrentValueId) {
					case (int)BlockDefAB.RelaisOutputModes.PumpSt1:
						filename = "Pages\\PgMET6xx_REL_Pump1a.png";
						break;
					case (int)BlockDefAB.RelaisOutputModes.PumpSt2:
						filename = "Pages\\PgMET6xx_REL_Pump2a.png";
						break;
					case (int)BlockDefAB.RelaisOutputModes.PumpSt3:
						filename = "Pages\\PgMET6xx_REL_Pump1a.png";
						break;
					case (int)BlockDefAB.RelaisOutputModes.PumpSt4:
						filename = "Pages\\PgMET6xx_REL_Pump2a.png";
						break;
				}
			}
			// The file is loaded from the device's picture folder through PictureGenerator.
			pictureArea.Image = PictureGenerator.LoadPictureFile (arg.Context.DtmPicturePath, filename);
		}

		//-----------------------------------------------------------------------
		private void sgCheckboxWeather_ValueChanged (object sender, System.EventArgs e)
		{
			// Toggling the weather checkbox shows or hides the weather relay list and switches to
			// or from the weather picture.
			updateVisible ();
			showInfo ();
		}



	}
}
