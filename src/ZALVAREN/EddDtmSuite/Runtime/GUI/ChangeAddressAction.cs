/*
 * A wizard page that lets the user change a device's bus address for HART, Modbus serial or
 * PROFIBUS, plus the HART loop current mode and the Modbus levelmaster address. initPage works out
 * the bus type once, fills the matching dropdowns with the allowed range, preselects the address
 * read from the device variables and keeps it in oldAddr, oldLmAddr and oldLoopCurrentMode.
 * ValidatePage checks the selection and asks for confirmation in risky cases.
 * StartAsynchronousAction compares the new values with the stored old ones and starts a
 * change-address communication job only if something differs. CallbackMessage takes the job result
 * and writes the returned addresses back into the device variables. The static
 * bAddressChangeRunning flag is shared by every instance of the page; while it is set, initPage
 * hides all editing and blocks cancel.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
	public class ChangeAddressAction : AssistentPageBase {
		private ComboBoxEx comboHartAddr;
		private Label labelHartAddr;
		private PictureBox pictureArea;
		private Panel panelModbus;
		private Panel panelPb;
		private Panel panelHart;
		private RadioButton radioButtonStandard;
		private RadioButton radioButtonMultidrop;
		private ComboBoxEx comboLoopCurrentMode;
		private Label labelLoopCurrentMode;
		private CheckBox checkBoxExtHARTAddressRange;
		private sgDropdownList sgDropdownListPbAddr;
		private sgDropdownList sgDropdownListModbusAddr;
		private sgTextBox sgAddressPbConfig;
		private sgDropdownList sgDropdownListLevelmasterAddr;
		private sgTextBox sgAddrModbusConfig;
		private sgTextBox sgAddrLevelMasterConfig;
		/// <summary>
		/// Address read in initPage for the active bus type. StartAsynchronousAction compares it
		/// with getNewAddress to decide whether a write is needed, and the HART handlers use it to
		/// restore the preselection.
		/// </summary>
		private int oldAddr;
		/// <summary>
		/// Levelmaster address read only in the Modbus branch of initPage. StartAsynchronousAction
		/// compares it with the levelmaster dropdown.
		/// </summary>
		private int oldLmAddr;
		/// <summary>
		/// Loop current mode as an index into comboLoopCurrentMode: 0 or 1, matching the two items
		/// added in initPage.
		/// </summary>
		private int oldLoopCurrentMode;
		/// <summary>
		/// Set in initPage to "HART", "MODBUS_SL" or "PB_DPV1", and every later switch branches on
		/// it. If none of the bus checks match, it stays null and those switches fall to their
		/// asserting default branch.
		/// </summary>
		private string busTypeDevice;
		/// <summary>
		/// Chooses the HART address list: 0..63 when true, 0..15 when false.
		/// </summary>
		private bool bExtHartAddressRangeUsable;
		/// <summary>
		/// When true, the loop current mode is pinned to index 1 and its combo cannot be enabled.
		/// </summary>
		private bool bLoopCurrentModeAlwaysMustBeOn;
		/// <summary>
		/// Static, so a job started from one page instance is still seen as running by a new
		/// instance until the result arrives or "cancel" is received.
		/// </summary>
		private  static bool bAddressChangeRunning;
		private System.ComponentModel.Container components = null;
		private PictureGenerator pictGen;

		#region constructors 

		/// <summary>
		/// Only builds the designer controls. Texts, ranges and values need arg and are filled in
		/// initPage.
		/// </summary>
		public ChangeAddressAction() {
			InitializeComponent();
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Components are disposed only on an explicit Dispose, not from the finalizer path.
			if ( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.panelPb = new System.Windows.Forms.Panel();
			this.sgDropdownListPbAddr = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgAddressPbConfig = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.panelHart = new System.Windows.Forms.Panel();
			this.labelLoopCurrentMode = new System.Windows.Forms.Label();
			this.comboLoopCurrentMode = new ZALVAREN.EddDtmSuite.Runtime.GUI.ComboBoxEx();
			this.checkBoxExtHARTAddressRange = new System.Windows.Forms.CheckBox();
			this.labelHartAddr = new System.Windows.Forms.Label();
			this.comboHartAddr = new ZALVAREN.EddDtmSuite.Runtime.GUI.ComboBoxEx();
			this.radioButtonMultidrop = new System.Windows.Forms.RadioButton();
			this.radioButtonStandard = new System.Windows.Forms.RadioButton();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.panelModbus = new System.Windows.Forms.Panel();
			this.sgDropdownListModbusAddr = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgDropdownListLevelmasterAddr = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgAddrModbusConfig = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgAddrLevelMasterConfig = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelPb.SuspendLayout();
			this.panelHart.SuspendLayout();
			this.panelModbus.SuspendLayout();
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
			this.panelEdit.Controls.Add(this.panelModbus);
			this.panelEdit.Controls.Add(this.panelPb);
			this.panelEdit.Controls.Add(this.panelHart);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 344);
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
			// panelPb
			// 
			this.panelPb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.panelPb.Controls.Add(this.sgDropdownListPbAddr);
			this.panelPb.Controls.Add(this.sgAddressPbConfig);
			this.panelPb.Location = new System.Drawing.Point(48, 24);
			this.panelPb.Name = "panelPb";
			this.panelPb.Size = new System.Drawing.Size(528, 104);
			this.panelPb.TabIndex = 5;
			// 
			// sgDropdownListPbAddr
			// 
			this.sgDropdownListPbAddr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.sgDropdownListPbAddr.CurrentValue = null;
			this.sgDropdownListPbAddr.CurrentValueId = -1;
			this.sgDropdownListPbAddr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListPbAddr.HelpLink = null;
			this.sgDropdownListPbAddr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
			this.sgDropdownListPbAddr.Label = "Geräteadresse";
			this.sgDropdownListPbAddr.Location = new System.Drawing.Point(8, 24);
			this.sgDropdownListPbAddr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListPbAddr.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListPbAddr.Name = "sgDropdownListPbAddr";
			this.sgDropdownListPbAddr.Size = new System.Drawing.Size(504, 24);
			this.sgDropdownListPbAddr.Sorted = false;
			this.sgDropdownListPbAddr.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgDropdownListPbAddr.TabIndex = 14;
			this.sgDropdownListPbAddr.ToolTip = null;
			this.sgDropdownListPbAddr.ToolTipStatus = null;
			this.sgDropdownListPbAddr.ValueChanged += new System.EventHandler(this.sgDropdownListPbAddr_ValueChanged);
			// 
			// sgAddressPbConfig
			// 
			this.sgAddressPbConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.sgAddressPbConfig.CurrentUnit = "";
			this.sgAddressPbConfig.CurrentValue = null;
			this.sgAddressPbConfig.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ExtraLarge;
			this.sgAddressPbConfig.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
			this.sgAddressPbConfig.FormatInfo = 0;
			this.sgAddressPbConfig.HelpLink = null;
			this.sgAddressPbConfig.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
			this.sgAddressPbConfig.Label = "Adresseinstellung";
			this.sgAddressPbConfig.Location = new System.Drawing.Point(8, 64);
			this.sgAddressPbConfig.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgAddressPbConfig.MeasValueStatusSymbolInfo = "";
			this.sgAddressPbConfig.Name = "sgAddressPbConfig";
			this.sgAddressPbConfig.Readonly = false;
			this.sgAddressPbConfig.Size = new System.Drawing.Size(504, 24);
			this.sgAddressPbConfig.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgAddressPbConfig.TabIndex = 13;
			this.sgAddressPbConfig.ToolTip = null;
			this.sgAddressPbConfig.ToolTipStatus = null;
			this.sgAddressPbConfig.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgAddressPbConfig.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// panelHart
			// 
			this.panelHart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.panelHart.Controls.Add(this.labelLoopCurrentMode);
			this.panelHart.Controls.Add(this.comboLoopCurrentMode);
			this.panelHart.Controls.Add(this.checkBoxExtHARTAddressRange);
			this.panelHart.Controls.Add(this.labelHartAddr);
			this.panelHart.Controls.Add(this.comboHartAddr);
			this.panelHart.Controls.Add(this.radioButtonMultidrop);
			this.panelHart.Controls.Add(this.radioButtonStandard);
			this.panelHart.Location = new System.Drawing.Point(48, 24);
			this.panelHart.Name = "panelHart";
			this.panelHart.Size = new System.Drawing.Size(528, 152);
			this.panelHart.TabIndex = 6;
			// 
			// labelLoopCurrentMode
			// 
			this.labelLoopCurrentMode.Location = new System.Drawing.Point(56, 104);
			this.labelLoopCurrentMode.Name = "labelLoopCurrentMode";
			this.labelLoopCurrentMode.Size = new System.Drawing.Size(120, 16);
			this.labelLoopCurrentMode.TabIndex = 11;
			this.labelLoopCurrentMode.Text = "Loop Current Mode";
			// 
			// comboLoopCurrentMode
			// 
			this.comboLoopCurrentMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.comboLoopCurrentMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboLoopCurrentMode.Location = new System.Drawing.Point(176, 104);
			this.comboLoopCurrentMode.Name = "comboLoopCurrentMode";
			this.comboLoopCurrentMode.Size = new System.Drawing.Size(184, 21);
			this.comboLoopCurrentMode.TabIndex = 9;
			this.comboLoopCurrentMode.SelectedIndexChanged += new System.EventHandler(this.comboLoopCurrentMode_SelectedIndexChanged);
			// 
			// checkBoxExtHARTAddressRange
			// 
			this.checkBoxExtHARTAddressRange.Location = new System.Drawing.Point(176, 136);
			this.checkBoxExtHARTAddressRange.Name = "checkBoxExtHARTAddressRange";
			this.checkBoxExtHARTAddressRange.Size = new System.Drawing.Size(296, 16);
			this.checkBoxExtHARTAddressRange.TabIndex = 8;
			this.checkBoxExtHARTAddressRange.Text = "erweiterter HART-Adressbereich";
			this.checkBoxExtHARTAddressRange.CheckedChanged += new System.EventHandler(this.checkBoxExtHARTAddressRange_CheckedChanged);
			// 
			// labelHartAddr
			// 
			this.labelHartAddr.Location = new System.Drawing.Point(56, 76);
			this.labelHartAddr.Name = "labelHartAddr";
			this.labelHartAddr.Size = new System.Drawing.Size(120, 16);
			this.labelHartAddr.TabIndex = 10;
			this.labelHartAddr.Text = "Adresse";
			// 
			// comboHartAddr
			// 
			this.comboHartAddr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.comboHartAddr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboHartAddr.Location = new System.Drawing.Point(176, 72);
			this.comboHartAddr.Name = "comboHartAddr";
			this.comboHartAddr.Size = new System.Drawing.Size(184, 21);
			this.comboHartAddr.TabIndex = 7;
			this.comboHartAddr.SelectedIndexChanged += new System.EventHandler(this.comboHartAddr_SelectedIndexChanged);
			// 
			// radioButtonMultidrop
			// 
			this.radioButtonMultidrop.Location = new System.Drawing.Point(24, 40);
			this.radioButtonMultidrop.Name = "radioButtonMultidrop";
			this.radioButtonMultidrop.Size = new System.Drawing.Size(272, 24);
			this.radioButtonMultidrop.TabIndex = 6;
			this.radioButtonMultidrop.Text = "Multidrop";
			this.radioButtonMultidrop.CheckedChanged += new System.EventHandler(this.radioButtonMultidrop_CheckedChanged);
			// 
			// radioButtonStandard
			// 
			this.radioButtonStandard.Location = new System.Drawing.Point(24, 8);
			this.radioButtonStandard.Name = "radioButtonStandard";
			this.radioButtonStandard.Size = new System.Drawing.Size(272, 24);
			this.radioButtonStandard.TabIndex = 5;
			this.radioButtonStandard.Text = "Standard";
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
			// panelModbus
			// 
			this.panelModbus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.panelModbus.Controls.Add(this.sgAddrLevelMasterConfig);
			this.panelModbus.Controls.Add(this.sgAddrModbusConfig);
			this.panelModbus.Controls.Add(this.sgDropdownListModbusAddr);
			this.panelModbus.Controls.Add(this.sgDropdownListLevelmasterAddr);
			this.panelModbus.Location = new System.Drawing.Point(48, 24);
			this.panelModbus.Name = "panelModbus";
			this.panelModbus.Size = new System.Drawing.Size(528, 176);
			this.panelModbus.TabIndex = 7;
			// 
			// sgDropdownListModbusAddr
			// 
			this.sgDropdownListModbusAddr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.sgDropdownListModbusAddr.CurrentValue = null;
			this.sgDropdownListModbusAddr.CurrentValueId = -1;
			this.sgDropdownListModbusAddr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListModbusAddr.HelpLink = null;
			this.sgDropdownListModbusAddr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
			this.sgDropdownListModbusAddr.Label = "Modbus Adresse";
			this.sgDropdownListModbusAddr.Location = new System.Drawing.Point(8, 24);
			this.sgDropdownListModbusAddr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListModbusAddr.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListModbusAddr.Name = "sgDropdownListModbusAddr";
			this.sgDropdownListModbusAddr.Size = new System.Drawing.Size(504, 24);
			this.sgDropdownListModbusAddr.Sorted = false;
			this.sgDropdownListModbusAddr.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgDropdownListModbusAddr.TabIndex = 14;
			this.sgDropdownListModbusAddr.ToolTip = null;
			this.sgDropdownListModbusAddr.ToolTipStatus = null;
			this.sgDropdownListModbusAddr.ValueChanged += new System.EventHandler(this.sgDropdownListModbusAddr_ValueChanged);
			// 
			// sgDropdownListLevelmasterAddr
			// 
			this.sgDropdownListLevelmasterAddr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.sgDropdownListLevelmasterAddr.CurrentValue = null;
			this.sgDropdownListLevelmasterAddr.CurrentValueId = -1;
			this.sgDropdownListLevelmasterAddr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListLevelmasterAddr.HelpLink = null;
			this.sgDropdownListLevelmasterAddr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
			this.sgDropdownListLevelmasterAddr.Label = "Levelmaster Adresse";
			this.sgDropdownListLevelmasterAddr.Location = new System.Drawing.Point(8, 96);
			this.sgDropdownListLevelmasterAddr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListLevelmasterAddr.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListLevelmasterAddr.Name = "sgDropdownListLevelmasterAddr";
			this.sgDropdownListLevelmasterAddr.Size = new System.Drawing.Size(504, 24);
			this.sgDropdownListLevelmasterAddr.Sorted = false;
			this.sgDropdownListLevelmasterAddr.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgDropdownListLevelmasterAddr.TabIndex = 15;
			this.sgDropdownListLevelmasterAddr.ToolTip = null;
			this.sgDropdownListLevelmasterAddr.ToolTipStatus = null;
			this.sgDropdownListLevelmasterAddr.ValueChanged += new System.EventHandler(this.sgDropdownListLevelmasterAddr_ValueChanged);
			// 
			// sgAddrModbusConfig
			// 
			this.sgAddrModbusConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.sgAddrModbusConfig.CurrentUnit = null;
			this.sgAddrModbusConfig.CurrentValue = null;
			this.sgAddrModbusConfig.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgAddrModbusConfig.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
			this.sgAddrModbusConfig.FormatInfo = 0;
			this.sgAddrModbusConfig.HelpLink = null;
			this.sgAddrModbusConfig.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
			this.sgAddrModbusConfig.Label = "modbus adresse";
			this.sgAddrModbusConfig.Location = new System.Drawing.Point(8, 56);
			this.sgAddrModbusConfig.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgAddrModbusConfig.MeasValueStatusSymbolInfo = "";
			this.sgAddrModbusConfig.Name = "sgAddrModbusConfig";
			this.sgAddrModbusConfig.Readonly = false;
			this.sgAddrModbusConfig.Size = new System.Drawing.Size(504, 24);
			this.sgAddrModbusConfig.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgAddrModbusConfig.TabIndex = 16;
			this.sgAddrModbusConfig.ToolTip = null;
			this.sgAddrModbusConfig.ToolTipStatus = null;
			this.sgAddrModbusConfig.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgAddrModbusConfig.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgAddrLevelMasterConfig
			// 
			this.sgAddrLevelMasterConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.sgAddrLevelMasterConfig.CurrentUnit = null;
			this.sgAddrLevelMasterConfig.CurrentValue = null;
			this.sgAddrLevelMasterConfig.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgAddrLevelMasterConfig.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
			this.sgAddrLevelMasterConfig.FormatInfo = 0;
			this.sgAddrLevelMasterConfig.HelpLink = null;
			this.sgAddrLevelMasterConfig.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
			this.sgAddrLevelMasterConfig.Label = "levelmaster adresse";
			this.sgAddrLevelMasterConfig.Location = new System.Drawing.Point(8, 128);
			this.sgAddrLevelMasterConfig.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgAddrLevelMasterConfig.MeasValueStatusSymbolInfo = "";
			this.sgAddrLevelMasterConfig.Name = "sgAddrLevelMasterConfig";
			this.sgAddrLevelMasterConfig.Readonly = false;
			this.sgAddrLevelMasterConfig.Size = new System.Drawing.Size(504, 24);
			this.sgAddrLevelMasterConfig.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgAddrLevelMasterConfig.TabIndex = 17;
			this.sgAddrLevelMasterConfig.ToolTip = null;
			this.sgAddrLevelMasterConfig.ToolTipStatus = null;
			this.sgAddrLevelMasterConfig.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgAddrLevelMasterConfig.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// ChangeAddressAction
			// 
			this.Name = "ChangeAddressAction";
			this.Size = new System.Drawing.Size(592, 576);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelPb.ResumeLayout(false);
			this.panelHart.ResumeLayout(false);
			this.panelModbus.ResumeLayout(false);
		}
		#endregion


		#region methods
		/// <summary>
		/// Every control label is taken from the dictionary first. The two loop current items must
		/// exist before SelectedIndex is set further down, and their order defines index 0 and
		/// index 1.
		/// </summary>
		protected override bool initPage() {
			labelHartAddr.Text = arg.Dictionary.Text("40");
			radioButtonStandard.Text = arg.Dictionary.Text("1559");
			radioButtonMultidrop.Text = arg.Dictionary.Text("jdoe_sId_240");
			checkBoxExtHARTAddressRange.Text = arg.Dictionary.Text("jdoe_sId_634");
			labelLoopCurrentMode.Text = arg.Dictionary.Text("jdoe_sId_120419_142054");
			comboLoopCurrentMode.AddItemEx(arg.Dictionary.Text("jdoe_sId_120419_142113"), 0);
			comboLoopCurrentMode.AddItemEx(arg.Dictionary.Text("jdoe_sId_120419_142134"), 1);
			sgDropdownListPbAddr.Label = arg.Dictionary.Text("40");
			sgAddressPbConfig.Label = arg.Dictionary.Text("jdoe_sId_424");
			sgDropdownListModbusAddr.Label = arg.Dictionary.Text("jdoe_sId_110921_155237");
			sgDropdownListLevelmasterAddr.Label = arg.Dictionary.Text("jdoe_sId_110715_135951");
			sgAddrModbusConfig.Label = arg.Dictionary.Text("jdoe_sId_424");
			sgAddrLevelMasterConfig.Label = arg.Dictionary.Text("jdoe_sId_424");

			uint busType, deviceType;
			string deviceSerialnumber;
			// Device-family helper chosen by the function namespace. It answers the bus-type tests
			// and supplies the Modbus parameter names.
			DtmMethodsBase funcNS = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			// Tested in order HART, Modbus, PA, and the first match wins.
			if(funcNS.IsHart(arg)) busTypeDevice="HART";
			else if(funcNS.IsModbus(arg)) busTypeDevice="MODBUS_SL";
			else if(funcNS.IsPa(arg)) busTypeDevice="PB_DPV1";
			else Debug.Assert(false, "Unsupported bus type");

			// Behaviour dependant on device type and variable ApprovalSil
			switch(arg.Context.DeviceTypeId) {
				// For these device type ids the loop current mode is always forced on, whatever
				// the variables say.
				case "31181":
				case "50181":
				case "51181":
				case "80181":
				case "81181":
					// Setting of loop current off or on is only via SIL parameter set.
					bLoopCurrentModeAlwaysMustBeOn=true;
					break;
				case "11260":
				case "12260":
				case "14260":
				case "18260":
				case "1011110":
				case "1010110":
					// For these ids it is forced on only when ApprovalSil is exactly 1; any other
					// value leaves the mode selectable.
					if(arg.Variables.GetVariable("ApprovalSil").ValueInt == 1)
						bLoopCurrentModeAlwaysMustBeOn=true;
					else
						bLoopCurrentModeAlwaysMustBeOn=false;
					break;
				default:
					bLoopCurrentModeAlwaysMustBeOn=false;
					break;
			}

			// All three panels are hidden first, so only the panel for the detected bus type ends
			// up visible.
			panelHart.Visible=false;
			panelPb.Visible=false;
			panelModbus.Visible=false;

			switch(busTypeDevice) {
				case "HART":
				{
					panelHart.Visible=true;
					// P3 shows the loop current controls and hides the standard/multidrop radios;
					// other platforms do the opposite.
					if(arg.Context.Plattform=="P3") {
						radioButtonStandard.Visible=false;
						radioButtonMultidrop.Visible=false;
					}
					if(arg.Context.Plattform!="P3") { // SIGMA
						labelLoopCurrentMode.Visible=false;
						comboLoopCurrentMode.Visible=false;
					}
					
					oldAddr=arg.Variables.GetVariable("HartAddress").ValueInt;
					if(arg.Context.Plattform=="P3") {
						oldLoopCurrentMode=arg.Variables.GetVariable("LoopCurrentMode").ValueInt;
					} else { // SIGMA
						// Off P3 the mode is derived from the address: address 0 gives 1 and any
						// other address gives 0. For example, oldAddr 5 gives mode 0.
						oldLoopCurrentMode = oldAddr!=0? 0: 1;
					}

					// Assigning SelectedIndex raises comboLoopCurrentMode_SelectedIndexChanged.
					if(bLoopCurrentModeAlwaysMustBeOn)
						comboLoopCurrentMode.SelectedIndex=1;
					else
						comboLoopCurrentMode.SelectedIndex=oldLoopCurrentMode;

					if(arg.Context.Plattform=="P3") {
						// Check if child host communication supports extended range
						string busTypeParent=arg.Context.BusTypeParent;
						// Under a HART parent the extended range depends on the parent's device
						// type: the listed ids disable it and any other id enables it. Non-HART
						// parents always enable it.
						if(busTypeParent=="HART") {
							string systemTag = ParentDtm.GetParentDtmSystemTag(arg.Context);
							ParentDtm.GetParentDtmDeviceTypeId(arg.Context, systemTag, out busType, out deviceType, out deviceSerialnumber);
							switch(deviceType) {
								case 150804:
								case 160820:
								case 230000:
									bExtHartAddressRangeUsable=true;
									break;
								case 151000:
								case 160391:
								case 160624:
								case 160625:
								case 160693:
								case 170610:
								case 170620:
									bExtHartAddressRangeUsable=false;
									break;
								default:
									bExtHartAddressRangeUsable=true;
									break;
							}
						}
						else {
							bExtHartAddressRangeUsable=true;
						}
					} else { // SIGMA
						bExtHartAddressRangeUsable=false;
					}

					// The checkbox stays hidden and only mirrors the flag; the address range below
					// is taken from the flag, not from the checkbox.
					checkBoxExtHARTAddressRange.Visible=false;
					checkBoxExtHARTAddressRange.Checked=bExtHartAddressRangeUsable;

					int maxAddress, minAddress;
					// Items run from 0 upward with the value as text, so SelectedIndex equals the
					// address. ValidatePage relies on this when it treats an index above 15 as the
					// extended range. Example: usable gives 64 items (0..63), otherwise 16 items
					// (0..15).
					maxAddress= bExtHartAddressRangeUsable? 63: 15;
					minAddress = 0;

					comboHartAddr.Items.Clear();
					for(int i=minAddress; i<=maxAddress; i++)
						comboHartAddr.AddItemEx(i.ToString(), i);

					// Standard mode is chosen only off P3 when the address is 0 and the mode is 1,
					// and off P3 the mode 1 follows from address 0 alone. P3 always takes the
					// multidrop path.
					if((oldAddr==0) && (oldLoopCurrentMode==1) && (arg.Context.Plattform!="P3")) { // SIGMA
						radioButtonStandard.Checked=true;
						comboHartAddr.SetListEx(0);
						comboLoopCurrentMode.Enabled=false;
						labelLoopCurrentMode.Enabled=false;
					} else {
						// Changing Checked raises radioButtonMultidrop_CheckedChanged, which
						// enables the address controls and reselects oldAddr if it is in range.
						radioButtonMultidrop.Checked=true;
						if(oldAddr<=maxAddress) {
							comboHartAddr.SetListEx(oldAddr);
						} else {
							// Old address is out of the allowed possible range.
							// e.g.: Address 50 ist set and ext. hart range is disabled.
							// -> Do not select an entry in the combo box.
						}
					}

					// The address controls are editable only in multidrop mode.
					labelHartAddr.Enabled=radioButtonMultidrop.Checked;
					comboHartAddr.Enabled=radioButtonMultidrop.Checked;
					checkBoxExtHARTAddressRange.Enabled=radioButtonMultidrop.Checked;
					break;
				}
					
				case "MODBUS_SL":
				{
					panelModbus.Visible=true;
					int maxAddress, minAddress;
					// Modbus addresses 1..247 give 247 entries. A stored address outside that
					// range leaves the dropdown with no selection (CurrentValueId -1), which
					// checkRange and getNewAddress treat as no address.
					maxAddress = 247;
					minAddress = 1;

					sgDropdownListModbusAddr.Clear();
					for(int i=minAddress; i<=maxAddress; i++)
						sgDropdownListModbusAddr.Add(i, i.ToString());

					oldAddr=arg.Variables.GetVariable(funcNS.GetParNameModbusAddress()).ValueInt;
					
					if((oldAddr>=minAddress) && (oldAddr<=maxAddress))
						sgDropdownListModbusAddr.CurrentValue = oldAddr.ToString();
					else
						sgDropdownListModbusAddr.CurrentValueId = -1;

					// The same locals are reused for the levelmaster range 0..31 (32 entries).
					maxAddress = 31;
					minAddress = 0;

					sgDropdownListLevelmasterAddr.Clear();
					for(int i=minAddress; i<=maxAddress; i++)
						sgDropdownListLevelmasterAddr.Add(i, i.ToString());

					oldLmAddr=arg.Variables.GetVariable(funcNS.GetParNameLevelmasterAddress()).ValueInt;

					if((oldLmAddr>=minAddress) && (oldLmAddr<=maxAddress))
						sgDropdownListLevelmasterAddr.CurrentValue = oldLmAddr.ToString();
					else
						sgDropdownListLevelmasterAddr.CurrentValueId = -1;

					// When the device reports hardware-set addresses, each affected dropdown shows
					// the effective address and is disabled. An effective value outside the range
					// is appended first so it can still be shown.
					if(funcNS.IsHardwareModbusAddressValid(arg)) {
						bool modbusAddressIsHardware = (arg.Variables.GetVariable("ModbusDeviceAddressInfo_HardwareModbusAddressValid").ValueInt != 0);
						bool levelmasterAddressIsHardware = (arg.Variables.GetVariable("ModbusDeviceAddressInfo_HardwareLevelmasterAddressValid").ValueInt != 0);

						if(modbusAddressIsHardware) {
							maxAddress = 247;
							minAddress = 1;
							int effectiveModbusAddress = arg.Variables.GetVariable("ModbusInfo_EffectiveModbusAddress").ValueInt;
							if((effectiveModbusAddress<minAddress) || (effectiveModbusAddress>maxAddress))
								sgDropdownListModbusAddr.Add(effectiveModbusAddress, effectiveModbusAddress.ToString());
							sgDropdownListModbusAddr.CurrentValue = effectiveModbusAddress.ToString();
							sgDropdownListModbusAddr.Enabled = false;
						}

						if(levelmasterAddressIsHardware) {
							maxAddress = 31;
							minAddress = 0;
							int effectiveLevelmasterAddress = arg.Variables.GetVariable("ModbusInfo_EffectiveLevelmasterAddress").ValueInt;
							if((effectiveLevelmasterAddress<minAddress) || (effectiveLevelmasterAddress>maxAddress))
								sgDropdownListLevelmasterAddr.Add(effectiveLevelmasterAddress, effectiveLevelmasterAddress.ToString());
							sgDropdownListLevelmasterAddr.CurrentValue = effectiveLevelmasterAddress.ToString();
							sgDropdownListLevelmasterAddr.Enabled = false;
						}

						// If both addresses are hardware-set, nothing on the page is editable, so
						// stepping forward is blocked.
						if(modbusAddressIsHardware & levelmasterAddressIsHardware)
							navigator.BlockStepForward = true;

						// The read-only text boxes show the formatted hardware-valid flags, so the
						// user can see why a dropdown is locked.
						string formattedValueModbusAddr = DocumentationUtil.FormattedVariableValue("ModbusDeviceAddressInfo_HardwareModbusAddressValid", arg);
						sgAddrModbusConfig.CurrentValue = formattedValueModbusAddr;
						sgAddrModbusConfig.Enabled = false;
						string formattedValueLevelmasterAddr = DocumentationUtil.FormattedVariableValue("ModbusDeviceAddressInfo_HardwareLevelmasterAddressValid", arg);
						sgAddrLevelMasterConfig.CurrentValue = formattedValueLevelmasterAddr;
						sgAddrLevelMasterConfig.Enabled = false;
					}
					else {
						// Not supported, hide
						sgAddrModbusConfig.Visible = false;
						sgAddrLevelMasterConfig.Visible = false;
					}

					break;
				}

				case "PB_DPV1":
				{
					panelPb.Visible=true;

					string parentSystemTag = ParentDtm.GetParentDtmSystemTag(arg.Context);
					ParentDtm.GetParentDtmDeviceTypeId(arg.Context, parentSystemTag, out busType, out deviceType, out deviceSerialnumber);
					// isPulsSeries is taken from the parent DTM's bus type and device type.
					// checkRange repeats this exact test, so the two must stay in sync.
					bool isPulsSeries = busType==0x62 && deviceType==112000;

					// Example: isPulsSeries gives 121 entries (1..121); otherwise 127 entries
					// (0..126).
					int maxAddress = isPulsSeries? 121: 126;
					int minAddress = isPulsSeries? 1: 0;
					sgDropdownListPbAddr.Clear();
					for(int i=minAddress; i<=maxAddress; i++) {
						sgDropdownListPbAddr.Add(i, i.ToString());
					}

					if(arg.Context.Plattform=="P3") {
						oldAddr=arg.Variables.GetVariable("PA_PB_DeviceAddress_Data").ValueInt;

						if((oldAddr>=minAddress) && (oldAddr<=maxAddress))
							sgDropdownListPbAddr.CurrentValue = oldAddr.ToString();
						else
							sgDropdownListPbAddr.CurrentValueId = -1;

						string formattedValue=DocumentationUtil.FormattedVariableValue("PA_PB_DeviceAddressWritability_Data", arg);
						sgAddressPbConfig.CurrentValue = formattedValue;
						sgAddressPbConfig.Enabled = false;

						// Writability 0 means the address cannot be changed on P3, so the dropdown
						// is locked and the page cannot advance.
						if(arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt==0) {
							sgDropdownListPbAddr.Enabled=false; // No address change possible
							navigator.BlockStepForward=true;
						}
					} else {
						oldAddr=arg.Variables.GetVariable("ProfibusAddress").ValueInt;

						if((oldAddr>=minAddress) && (oldAddr<=maxAddress))
							sgDropdownListPbAddr.CurrentValue = oldAddr.ToString();
						else
							sgDropdownListPbAddr.CurrentValueId = -1;

						// The address-configuration box is shown only on P3.
						sgAddressPbConfig.Visible=false;
					}
					break;
				}

				default:
					Debug.Assert(false, "Unsupported bus type: " + busTypeDevice);
					break;
			}

			showInfo();
			
			// A change job from an earlier instance is still running, so all editing is hidden and
			// cancel is blocked to keep a second job from starting.
			if(bAddressChangeRunning) {
				panelHart.Visible=false;
				panelPb.Visible=false;
				panelModbus.Visible=false;
				navigator.BlockStepCancel=true;
			}

			return true;
		}
	

		/// <summary>
		/// Returning false keeps the user on the page. Each failing case shows a message box first.
		/// </summary>
		public override bool ValidatePage() {
			bool result = true;

			switch(busTypeDevice) {
				case "HART":
					// A HART index above 15 means an address of 16..63, since the index equals the
					// address. The user must confirm it, and the default button is No.
					if(comboHartAddr.SelectedIndex<0) {
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("22"));
						result=false;
					}
					else {
						// Warn if the address is in the extended range.
						if(comboHartAddr.SelectedIndex>15) {
							string warning = arg.Dictionary.Text("jdoe_sId_635");
							if(arg.Context.SpecificFunctionContext.FdtQuestionBox(warning, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No) {
								result = false;
							}
						}
					}
					break;

				case "MODBUS_SL":
					// Modbus fails if either dropdown's State was set to Fail by its ValueChanged
					// handler, or if no levelmaster entry is selected.
					if((sgDropdownListModbusAddr.State==State.Fail) || (sgDropdownListLevelmasterAddr.State==State.Fail) || (sgDropdownListLevelmasterAddr.CurrentValueId == -1)) {
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("22"));
						result = false;
					}
					break;

				case "PB_DPV1":
					if(sgDropdownListPbAddr.State==State.Fail) {
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("22"));
						result=false;
					} else {
						if(arg.Context.Plattform=="P3") {
							// getNewAddress returns -1 when nothing is selected. On P3 the warning
							// is shown only for a real change and only when writability equals 1.
							int newAddress = getNewAddress();
							if(newAddress != oldAddr) {
								int writability=arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt;
								if(writability==1) {
									string warning = arg.Dictionary.Text("jdoe_sId_643");
									if(arg.Context.SpecificFunctionContext.FdtQuestionBox(warning, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No) {
										result = false;
									}
								}
							}
						}
					}
					break;

				default:
					Debug.Assert(false, "Unsupported bus type: " + busTypeDevice);
					break;
			}

			return result;
		}


		/// <summary>
		/// Returns true when a job was started and false when there was nothing to write. Example
		/// request for HART: ChangeDeviceAddress with subJob changeAddress, bustype HART, address
		/// 5, loopCurrentMode 0.
		/// </summary>
		public override bool StartAsynchronousAction() {
			XmlDocument xmlSpecificDocument = new XmlDocument();
			xmlSpecificDocument.LoadXml("<ChangeDeviceAddress subJob=\"changeAddress\" />");
			
			// Prevent writing if no address change.
			bool bSendWishToDevice=false;

			xmlSpecificDocument.DocumentElement.SetAttribute("bustype", busTypeDevice);
			int newAddress, newLoopCurrentMode;
			switch(busTypeDevice) {
				case "HART":
					newAddress=getNewAddress();
					xmlSpecificDocument.DocumentElement.SetAttribute("address", newAddress.ToString());
					
					// The loop current mode is sent as the combo index 0 or 1.
					newLoopCurrentMode=comboLoopCurrentMode.SelectedIndex;
					xmlSpecificDocument.DocumentElement.SetAttribute("loopCurrentMode", newLoopCurrentMode.ToString());
					
					// HART always carries both attributes, but the job is sent only if either
					// value changed.
					if((newAddress!=oldAddr) || (newLoopCurrentMode!=oldLoopCurrentMode))
						bSendWishToDevice=true;
					break;

				case "MODBUS_SL":
					// The hardware flags are read again exactly as in initPage, so hardware-set
					// addresses are never sent.
					bool modbusAddressIsHardware=false, levelmasterAddressIsHardware = false;
					DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
					if(func.IsHardwareModbusAddressValid(arg)) {
						modbusAddressIsHardware = (arg.Variables.GetVariable("ModbusDeviceAddressInfo_HardwareModbusAddressValid").ValueInt != 0);
						levelmasterAddressIsHardware = (arg.Variables.GetVariable("ModbusDeviceAddressInfo_HardwareLevelmasterAddressValid").ValueInt != 0);
					}

					newAddress=getNewAddress();
					// Modbus adds an attribute only for an address that changed and is not
					// hardware-set. Example: Modbus address 10 changed to 12 with the levelmaster
					// unchanged sends only address 12.
					if(newAddress!=oldAddr && !modbusAddressIsHardware) {
						bSendWishToDevice=true;
						xmlSpecificDocument.DocumentElement.SetAttribute("address", newAddress.ToString());
					}

					// If no Levelmaster entry is selected, CurrentValue is assumed to be
					// non-numeric and int.Parse throws. ValidatePage blocks that case when the
					// dropdown State is Fail or no entry is selected.
					newAddress=int.Parse(sgDropdownListLevelmasterAddr.CurrentValue);
					if(newAddress != oldLmAddr && !levelmasterAddressIsHardware) {
						bSendWishToDevice = true;
						xmlSpecificDocument.DocumentElement.SetAttribute("addressLevelmaster", newAddress.ToString());
					}
					break;
				
				case "PB_DPV1":
					// PROFIBUS always carries the address but is sent only when it changed.
					newAddress=getNewAddress();
					xmlSpecificDocument.DocumentElement.SetAttribute("address", newAddress.ToString());
					if(newAddress!=oldAddr) {
						bSendWishToDevice=true;
					}
					break;
			
				default:
					Debug.Assert(false, "Unsupported bus type: " + busTypeDevice);
					break;
			}

			if(bSendWishToDevice) {
				// write changes
				JobRequestData jobRequest = new JobRequestData();
				// The GUI is blocked while the job runs.
				jobRequest.BlockingGui = true;
				jobRequest.SendFdtOnProgress = false;
				jobRequest.SpecificData = xmlSpecificDocument.OuterXml;
				jobRequest.JobType = CommJob.JobTypes.changeDeviceAddress;
				jobRequest.GuiId = "unknown";
				string commJobResultMessage="";
				// The static flag and the cancel block are set before the job starts.
				// CallbackMessage clears the flag when the result for this job type arrives, and
				// StartAsynchronousAction with "cancel" clears it as well.
				bAddressChangeRunning=true;
				navigator.BlockStepCancel=true;
				base.onStartCommJob(jobRequest, ref commJobResultMessage);
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Only "cancel" is acted on, by clearing the running flag; the method always returns
		/// false.
		/// </summary>
		public override bool StartAsynchronousAction(string info) {
			if(info=="cancel") {
				bAddressChangeRunning=false;
			}
			return false;
		}

		
		/// <summary>
		/// Acts only on a ServiceCallback whose job type string equals the changeDeviceAddress job
		/// type. It always returns "1".
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData) {

			if(messageType == "ServiceCallback") {
				CommServiceResult result = messageData as CommServiceResult;

				if(result.JobType == CommJob.JobTypes.changeDeviceAddress.ToString() ) {
					// Job done, parse return code
					bAddressChangeRunning=false;
					// Success is exactly 1. The reply XML's attributes are read from its root
					// element, and a missing attribute reads as an empty string.
					if(result.Success == 1) {
						string xmlMsg = (string)result.SpecificData;
						string address="", addressWritability="", addressLevelmaster="", loopCurrentMode="";
						XmlDocument doc = new XmlDocument();
						doc.LoadXml(xmlMsg);
						if(doc.DocumentElement.GetAttribute("address")!=null)
							address=doc.DocumentElement.GetAttribute("address");

						if(doc.DocumentElement.GetAttribute("addressWritability")!=null)
							addressWritability=doc.DocumentElement.GetAttribute("addressWritability");

						if(doc.DocumentElement.GetAttribute("addressLevelmaster")!=null)
							addressLevelmaster = doc.DocumentElement.GetAttribute("addressLevelmaster");

						if(doc.DocumentElement.GetAttribute("loopCurrentMode")!=null)
							loopCurrentMode=doc.DocumentElement.GetAttribute("loopCurrentMode");

						switch(busTypeDevice) {
							// HART writes the returned address to HartAddress and TargetAddress.
							// On P3 it also parses loopCurrentMode as an int, so the reply must
							// carry a numeric value there.
							case "HART":
								//in validation we check if the input value is in the correct range
								arg.Variables.GetVariable("HartAddress").ValueStr = address;
								arg.Variables.GetVariable("TargetAddress").ValueStr = address;
								if(arg.Context.Plattform=="P3")
									arg.Variables.GetVariable("LoopCurrentMode").ValueInt = int.Parse(loopCurrentMode);
								break;

							case "MODBUS_SL":
								//in validation we check if the input value is in the correct range
								DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
								// An empty Modbus or levelmaster value leaves its variable
								// untouched.
								if(address != "") 
									arg.Variables.GetVariable(func.GetParNameModbusAddress()).ValueStr = address;
								if(addressLevelmaster != "") 
									arg.Variables.GetVariable(func.GetParNameLevelmasterAddress()).ValueStr = addressLevelmaster;
								
								// Only Puls x devices are virtual
								if(arg.Context.Plattform=="P3" && !P3Functions.IsPuls2x(arg.Context.DeviceTypeId)) {
									if(address != "") 
										arg.Variables.GetVariable(func.GetParNameEffectiveModbusAddress()).ValueStr = address;
									if(addressLevelmaster != "") 
										arg.Variables.GetVariable(func.GetParNameEffectiveLevelmasterAddress()).ValueStr = addressLevelmaster;
								}

								// TargetAddress follows the new Modbus address unless the parent
								// bus is USB.
								if(arg.Context.BusTypeParent!="USB")
									if(address!="")
										arg.Variables.GetVariable("TargetAddress").ValueStr=address;
								break;

							case "PB_DPV1":
								//in validation we check if the input value is in the correct range
								if(arg.Context.Plattform=="P3") {
									arg.Variables.GetVariable("PA_PB_DeviceAddress_Data").ValueStr = address;
									arg.Variables.GetVariable("TargetAddress").ValueStr = address;
									arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueStr=addressWritability;
								} else {
									arg.Variables.GetVariable("ProfibusAddress").ValueStr = address;
									arg.Variables.GetVariable("TargetAddress").ValueStr = address;
								}
								break;

							default:
								Debug.Assert(false, "Unsupported bus type: " + busTypeDevice);
								break;
						}

						// Parameter change is reported before the async action is marked finished.
						OnParameterChanged();
						onAsyncActionFinished(true);
					}
					else {
						// On failure the action is still marked finished before the error text
						// from ErrInfo is shown.
						onAsyncActionFinished(true);
						string errorMessage = result.ErrInfo.Message;
						// error in the service execution
						arg.Context.SpecificFunctionContext.FdtExclamationBox(errorMessage);
					}
				}
			}
			return "1";
		}


		private void showInfo() {
			// The picture generator is looked up by name, pointed at the Bitmaps folder under
			// DtmPath, and asked for the default picture with an empty key.
			pictGen=PictureGenerator.GetPictureGenerator("PictureGeneratorChangeAddress");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			pictureArea.Image = pictGen.GetPicture("");
		}


		private void radioButtonMultidrop_CheckedChanged(object sender, System.EventArgs e) {
			bool bMultidrop=radioButtonMultidrop.Checked;

			// The loop current combo is editable only in multidrop mode and only when the mode is
			// not forced on.
			comboLoopCurrentMode.Enabled=(bMultidrop && !bLoopCurrentModeAlwaysMustBeOn);
			labelLoopCurrentMode.Enabled=(bMultidrop && !bLoopCurrentModeAlwaysMustBeOn);
			
			labelHartAddr.Enabled=bMultidrop;
			comboHartAddr.Enabled=bMultidrop;
			checkBoxExtHARTAddressRange.Enabled=bMultidrop;

			// Multidrop restores the old address if it fits the current range. Standard selects
			// address 0 and forces loop current mode index 1.
			if(radioButtonMultidrop.Checked) {
				int maxAddress = bExtHartAddressRangeUsable ? 63 : 15;

				if(oldAddr<=maxAddress) {
					comboHartAddr.SetListEx(oldAddr);
				} else {
					// Old address is out of the allowed possible range.
					// e.g.: Address 50 ist set and ext. hart range is disabled.
					// -> Do not select an entry in the combo box.
				}
			} else {
				comboHartAddr.SetListEx(0);
				comboLoopCurrentMode.SelectedIndex = 1;
			}
		}


		private void checkBoxExtHARTAddressRange_CheckedChanged(object sender, System.EventArgs e) {

		}


		/// <summary>
		/// Chooses the loop current mode from the address: forced gives 1, an unchanged address
		/// restores the old mode, and otherwise address 0 gives 1 and any other address gives 0.
		/// Example: old address 3 with mode 1; picking 7 gives mode 0, and picking 3 again gives
		/// mode 1.
		/// </summary>
		private void comboHartAddr_SelectedIndexChanged(object sender, System.EventArgs e) {
			int newAddress=getNewAddress();
			if(bLoopCurrentModeAlwaysMustBeOn)
				comboLoopCurrentMode.SelectedIndex=1;
			else {
				if(newAddress==oldAddr) {
					comboLoopCurrentMode.SelectedIndex=oldLoopCurrentMode;
				} else {
					comboLoopCurrentMode.SelectedIndex=newAddress!=0? 0: 1;
				}
			}
			
			setBlockStepForwardState();
		}


		private void comboLoopCurrentMode_SelectedIndexChanged(object sender, System.EventArgs e) {
			setBlockStepForwardState();
		}


		/// <summary>
		/// The State and tooltip set here are what ValidatePage checks for Fail.
		/// </summary>
		private void sgDropdownListPbAddr_ValueChanged(object sender, System.EventArgs e) {
			string errorMessage = "";
			if(!checkRange("PB_DPV1", ref errorMessage)) {
				sgDropdownListPbAddr.State = State.Fail;
				sgDropdownListPbAddr.ToolTipStatus = errorMessage;
			} else {
				sgDropdownListPbAddr.State = State.OK;
				sgDropdownListPbAddr.ToolTipStatus = "";
			}
		}


		private void sgDropdownListModbusAddr_ValueChanged(object sender, System.EventArgs e) {
			string errorMessage = "";
			if(!checkRange("MODBUS_SL", ref errorMessage)) {
				sgDropdownListModbusAddr.State = State.Fail;
				sgDropdownListModbusAddr.ToolTipStatus = errorMessage;
			} else {
				sgDropdownListModbusAddr.State = State.OK;
				sgDropdownListModbusAddr.ToolTipStatus = "";
			}
		}


		private void sgDropdownListLevelmasterAddr_ValueChanged(object sender, System.EventArgs e) {
			string errorMessage = "";
			if(!checkRange("MODBUS_LEVELMASTER", ref errorMessage)) {
				sgDropdownListLevelmasterAddr.State = State.Fail;
				sgDropdownListLevelmasterAddr.ToolTipStatus = errorMessage;
			} else {
				sgDropdownListLevelmasterAddr.State = State.OK;
				sgDropdownListLevelmasterAddr.ToolTipStatus = "";
			}
		}


		/// <summary>
		/// Returns false with a message such as the dictionary text followed by "(0...31)" when
		/// nothing is selected or the value is outside the range. The PROFIBUS range is recomputed
		/// from the parent DTM on each call.
		/// </summary>
		private bool checkRange(string addressBusType, ref string errorMessage) {
			int newAddress=0, addressMax=0, addressMin=0;

			bool updateArgTaskRet=false;
			switch(addressBusType) {
				case "PB_DPV1":
					if(sgDropdownListPbAddr.CurrentValueId == -1) {
						updateArgTaskRet=true;
					} else {
						newAddress = int.Parse(sgDropdownListPbAddr.CurrentValue);
					}

					uint busType, deviceType;
					string deviceSerialnumber;
					string systemTag = ParentDtm.GetParentDtmSystemTag(arg.Context);
					ParentDtm.GetParentDtmDeviceTypeId(arg.Context, systemTag, out busType, out deviceType, out deviceSerialnumber);
					bool isPulsSeries = busType==0x62 && deviceType==112000;

					addressMax = isPulsSeries? 121: 126;
					addressMin = isPulsSeries? 1: 0;
					break;

				case "MODBUS_SL":
					if(sgDropdownListModbusAddr.CurrentValueId == -1) {
						updateArgTaskRet=true;
					} else {
						newAddress = int.Parse(sgDropdownListModbusAddr.CurrentValue);
					}

					addressMax = 247;
					addressMin = 1;
					break;

				case "MODBUS_LEVELMASTER":
					if(sgDropdownListLevelmasterAddr.CurrentValueId == -1) {
						updateArgTaskRet=true;
					} else {
						newAddress = int.Parse(sgDropdownListLevelmasterAddr.CurrentValue);
					}

					addressMax = 31;
					addressMin = 0;
					break;

				default:
					Debug.Assert(false, "Unsupported bus type: " + addressBusType);
					break;
			}

			// With no selection newAddress stays 0, which may lie inside the range, so
			// updateArgTaskRet is what makes that case fail.
			if((newAddress > addressMax) || (newAddress < addressMin) || updateArgTaskRet) {
				errorMessage = arg.Dictionary.Text("22");
				errorMessage += "  (" +addressMin.ToString() + "..." + addressMax.ToString() + ")";
				return false;
			} else return true;
		}


		/// <summary>
		/// Returns -1 when nothing is selected. HART parses the item text, which initPage fills
		/// with the number itself. For Modbus only the Modbus address is returned; the levelmaster
		/// value is parsed separately in StartAsynchronousAction.
		/// </summary>
		private int getNewAddress() {
			int newAddress=-1;

			switch(busTypeDevice) {
				case "HART":
					if(comboHartAddr.SelectedIndex>=0) {
						newAddress = int.Parse(comboHartAddr.SelectedItem.ToString());
					} else {
						newAddress = -1;
					}
					break;

				case "MODBUS_SL":
					if(sgDropdownListModbusAddr.CurrentValueId != -1) {
						newAddress = int.Parse(sgDropdownListModbusAddr.CurrentValue);
					} else {
						newAddress = -1;
					}
					break;

				case "PB_DPV1":
					if(sgDropdownListPbAddr.CurrentValueId != -1) {
						newAddress = int.Parse(sgDropdownListPbAddr.CurrentValue);
					} else {
						newAddress = -1;
					}
					break;

				default:
					Debug.Assert(false, "Unsupported bus type: " + busTypeDevice);
					break;
			}
			
			return newAddress;
		}
		
		
		private void setBlockStepForwardState() {
			int newAddress=getNewAddress();
		}

		#endregion
	}
}
