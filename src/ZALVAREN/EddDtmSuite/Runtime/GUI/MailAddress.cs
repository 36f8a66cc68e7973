/*
 * A wizard page that edits where data for one block is sent: a mail address and subject, an SMS
 * number, or a WEB-VV server address with optional LUCOM router settings. initPage reads the
 * block's MbFileType variable and picks one of three modes from it. It then shows only the
 * matching panel and fills the controls from variables whose names end in the block number. Each
 * control's change handler writes its value straight back to that variable and flags it changed
 * offline, so values reach the variables as they are typed. ValidatePage then checks only the
 * fields of the chosen mode, and the resize handler keeps the panels aligned with the page's field
 * column.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
	using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
	using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
	using ZALVAREN.EddDtmSuite.Runtime.Variables;

	public class MailAddress : AssistentPageBase {
		/// <summary>
		/// Set by initPage from the file type. If initPage returns early, it stays null, so
		/// ValidatePage checks nothing and passes.
		/// </summary>
		private string mode; // mail / sms / wvv

		/// <summary>
		/// Block number parsed from step.BlockNo. It is used as the index for the MB variables and
		/// appended to names such as MailAddress and MailSubject.
		/// </summary>
		private int mbNo;

		private System.Windows.Forms.Panel panelMail;

		private System.Windows.Forms.Panel panelSms;

		private System.Windows.Forms.Label labelWvv1;

		private System.Windows.Forms.Label labelWvv2;

		private System.Windows.Forms.TextBox textWvv;

		private System.Windows.Forms.Label labelSms1;

		private System.Windows.Forms.Label labelMail1;

		private System.Windows.Forms.Label labelMail2;

		private System.Windows.Forms.TextBox textSubject;

		private System.Windows.Forms.ComboBox comboAddress;

		private System.Windows.Forms.PictureBox pictureHd;

		private System.Windows.Forms.Label lblPicInfo;

		private System.Windows.Forms.ComboBox comboAddressSMS;

		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxWvvFailure;

		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxWvvPostReplace;

		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxWvvPreDial;

		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelWvvAdditionalAT;

		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxWvvPassword;

		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxWvvUserName;

		private ZALVAREN.EddDtmSuite.sgControls.sgCheckbox sgCheckboxWvvLucomActive;

		private System.Windows.Forms.Panel panelWvv;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MailAddress() {
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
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
		private void InitializeComponent() {
			this.panelMail = new System.Windows.Forms.Panel();
			this.comboAddress = new System.Windows.Forms.ComboBox();
			this.textSubject = new System.Windows.Forms.TextBox();
			this.labelMail2 = new System.Windows.Forms.Label();
			this.labelMail1 = new System.Windows.Forms.Label();
			this.panelSms = new System.Windows.Forms.Panel();
			this.comboAddressSMS = new System.Windows.Forms.ComboBox();
			this.labelSms1 = new System.Windows.Forms.Label();
			this.panelWvv = new System.Windows.Forms.Panel();
			this.sgTextBoxWvvFailure = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTextBoxWvvPostReplace = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTextBoxWvvPreDial = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgLabelWvvAdditionalAT = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgTextBoxWvvPassword = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTextBoxWvvUserName = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgCheckboxWvvLucomActive = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
			this.textWvv = new System.Windows.Forms.TextBox();
			this.labelWvv2 = new System.Windows.Forms.Label();
			this.labelWvv1 = new System.Windows.Forms.Label();
			this.pictureHd = new System.Windows.Forms.PictureBox();
			this.lblPicInfo = new System.Windows.Forms.Label();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelMail.SuspendLayout();
			this.panelSms.SuspendLayout();
			this.panelWvv.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.lblPicInfo);
			this.panelPicture.Controls.Add(this.pictureHd);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.panelWvv);
			this.panelEdit.Controls.Add(this.panelSms);
			this.panelEdit.Controls.Add(this.panelMail);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 392);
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
			// panelMail
			// 
			this.panelMail.Controls.Add(this.comboAddress);
			this.panelMail.Controls.Add(this.textSubject);
			this.panelMail.Controls.Add(this.labelMail2);
			this.panelMail.Controls.Add(this.labelMail1);
			this.panelMail.Location = new System.Drawing.Point(16, 0);
			this.panelMail.Name = "panelMail";
			this.panelMail.Size = new System.Drawing.Size(528, 240);
			this.panelMail.TabIndex = 0;
			// 
			// comboAddress
			// 
			this.comboAddress.Location = new System.Drawing.Point(128, 24);
			this.comboAddress.MaxLength = 55;
			this.comboAddress.Name = "comboAddress";
			this.comboAddress.Size = new System.Drawing.Size(368, 21);
			this.comboAddress.TabIndex = 4;
			this.comboAddress.Text = "comboBox1";
			this.comboAddress.TextChanged += new System.EventHandler(this.comboAddress_TextChanged);
			// 
			// textSubject
			// 
			this.textSubject.Location = new System.Drawing.Point(128, 64);
			this.textSubject.MaxLength = 55;
			this.textSubject.Name = "textSubject";
			this.textSubject.Size = new System.Drawing.Size(368, 20);
			this.textSubject.TabIndex = 5;
			this.textSubject.Text = "textBox1";
			this.textSubject.TextChanged += new System.EventHandler(this.textSubject_TextChanged);
			// 
			// labelMail2
			// 
			this.labelMail2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelMail2.Location = new System.Drawing.Point(16, 64);
			this.labelMail2.Name = "labelMail2";
			this.labelMail2.Size = new System.Drawing.Size(104, 16);
			this.labelMail2.TabIndex = 2;
			this.labelMail2.Text = "Betreff";
			// 
			// labelMail1
			// 
			this.labelMail1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelMail1.Location = new System.Drawing.Point(16, 24);
			this.labelMail1.Name = "labelMail1";
			this.labelMail1.Size = new System.Drawing.Size(104, 16);
			this.labelMail1.TabIndex = 1;
			this.labelMail1.Text = "Adresse";
			// 
			// panelSms
			// 
			this.panelSms.Controls.Add(this.comboAddressSMS);
			this.panelSms.Controls.Add(this.labelSms1);
			this.panelSms.Location = new System.Drawing.Point(16, 32);
			this.panelSms.Name = "panelSms";
			this.panelSms.Size = new System.Drawing.Size(512, 208);
			this.panelSms.TabIndex = 1;
			// 
			// comboAddressSMS
			// 
			this.comboAddressSMS.Location = new System.Drawing.Point(176, 8);
			this.comboAddressSMS.MaxLength = 55;
			this.comboAddressSMS.Name = "comboAddressSMS";
			this.comboAddressSMS.Size = new System.Drawing.Size(312, 21);
			this.comboAddressSMS.TabIndex = 5;
			this.comboAddressSMS.Text = "comboBox1";
			this.comboAddressSMS.TextChanged += new System.EventHandler(this.comboAddressSMS_TextChanged);
			// 
			// labelSms1
			// 
			this.labelSms1.Location = new System.Drawing.Point(24, 8);
			this.labelSms1.Name = "labelSms1";
			this.labelSms1.Size = new System.Drawing.Size(136, 16);
			this.labelSms1.TabIndex = 1;
			this.labelSms1.Text = "Rufnummer";
			// 
			// panelWvv
			// 
			this.panelWvv.Controls.Add(this.sgTextBoxWvvFailure);
			this.panelWvv.Controls.Add(this.sgTextBoxWvvPostReplace);
			this.panelWvv.Controls.Add(this.sgTextBoxWvvPreDial);
			this.panelWvv.Controls.Add(this.sgLabelWvvAdditionalAT);
			this.panelWvv.Controls.Add(this.sgTextBoxWvvPassword);
			this.panelWvv.Controls.Add(this.sgTextBoxWvvUserName);
			this.panelWvv.Controls.Add(this.sgCheckboxWvvLucomActive);
			this.panelWvv.Controls.Add(this.textWvv);
			this.panelWvv.Controls.Add(this.labelWvv2);
			this.panelWvv.Controls.Add(this.labelWvv1);
			this.panelWvv.Location = new System.Drawing.Point(24, 8);
			this.panelWvv.Name = "panelWvv";
			this.panelWvv.Size = new System.Drawing.Size(560, 376);
			this.panelWvv.TabIndex = 2;
			// 
			// sgTextBoxWvvFailure
			// 
			this.sgTextBoxWvvFailure.CurrentUnit = "";
			this.sgTextBoxWvvFailure.CurrentValue = null;
			this.sgTextBoxWvvFailure.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgTextBoxWvvFailure.Format = ZALVAREN.EddDtmSuite.sgControls.Format.AllChars;
			this.sgTextBoxWvvFailure.FormatInfo = 0;
			this.sgTextBoxWvvFailure.HelpLink = null;
			this.sgTextBoxWvvFailure.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgTextBoxWvvFailure.Label = "Im Fehlerfall";
			this.sgTextBoxWvvFailure.Location = new System.Drawing.Point(16, 312);
			this.sgTextBoxWvvFailure.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
			this.sgTextBoxWvvFailure.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxWvvFailure.Name = "sgTextBoxWvvFailure";
			this.sgTextBoxWvvFailure.Readonly = false;
			this.sgTextBoxWvvFailure.Size = new System.Drawing.Size(544, 24);
			this.sgTextBoxWvvFailure.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgTextBoxWvvFailure.TabIndex = 10;
			this.sgTextBoxWvvFailure.ToolTip = null;
			this.sgTextBoxWvvFailure.ToolTipStatus = null;
			this.sgTextBoxWvvFailure.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxWvvFailure.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxWvvFailure.ValueChanged += new System.EventHandler(this.sgTextBoxWvvFailure_ValueChanged);
			// 
			// sgTextBoxWvvPostReplace
			// 
			this.sgTextBoxWvvPostReplace.CurrentUnit = "";
			this.sgTextBoxWvvPostReplace.CurrentValue = null;
			this.sgTextBoxWvvPostReplace.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgTextBoxWvvPostReplace.Format = ZALVAREN.EddDtmSuite.sgControls.Format.AllChars;
			this.sgTextBoxWvvPostReplace.FormatInfo = 0;
			this.sgTextBoxWvvPostReplace.HelpLink = null;
			this.sgTextBoxWvvPostReplace.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgTextBoxWvvPostReplace.Label = "Nach dem Senden";
			this.sgTextBoxWvvPostReplace.Location = new System.Drawing.Point(16, 280);
			this.sgTextBoxWvvPostReplace.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
			this.sgTextBoxWvvPostReplace.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxWvvPostReplace.Name = "sgTextBoxWvvPostReplace";
			this.sgTextBoxWvvPostReplace.Readonly = false;
			this.sgTextBoxWvvPostReplace.Size = new System.Drawing.Size(544, 24);
			this.sgTextBoxWvvPostReplace.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgTextBoxWvvPostReplace.TabIndex = 9;
			this.sgTextBoxWvvPostReplace.ToolTip = null;
			this.sgTextBoxWvvPostReplace.ToolTipStatus = null;
			this.sgTextBoxWvvPostReplace.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxWvvPostReplace.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxWvvPostReplace.ValueChanged += new System.EventHandler(this.sgTextBoxWvvPostReplace_ValueChanged);
			// 
			// sgTextBoxWvvPreDial
			// 
			this.sgTextBoxWvvPreDial.CurrentUnit = "";
			this.sgTextBoxWvvPreDial.CurrentValue = null;
			this.sgTextBoxWvvPreDial.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgTextBoxWvvPreDial.Format = ZALVAREN.EddDtmSuite.sgControls.Format.AllChars;
			this.sgTextBoxWvvPreDial.FormatInfo = 0;
			this.sgTextBoxWvvPreDial.HelpLink = null;
			this.sgTextBoxWvvPreDial.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgTextBoxWvvPreDial.Label = "Vor dem Senden";
			this.sgTextBoxWvvPreDial.Location = new System.Drawing.Point(16, 248);
			this.sgTextBoxWvvPreDial.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
			this.sgTextBoxWvvPreDial.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxWvvPreDial.Name = "sgTextBoxWvvPreDial";
			this.sgTextBoxWvvPreDial.Readonly = false;
			this.sgTextBoxWvvPreDial.Size = new System.Drawing.Size(544, 24);
			this.sgTextBoxWvvPreDial.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgTextBoxWvvPreDial.TabIndex = 8;
			this.sgTextBoxWvvPreDial.ToolTip = null;
			this.sgTextBoxWvvPreDial.ToolTipStatus = null;
			this.sgTextBoxWvvPreDial.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxWvvPreDial.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxWvvPreDial.ValueChanged += new System.EventHandler(this.sgTextBoxWvvPreDial_ValueChanged);
			// 
			// sgLabelWvvAdditionalAT
			// 
			this.sgLabelWvvAdditionalAT.HelpLink = null;
			this.sgLabelWvvAdditionalAT.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
			this.sgLabelWvvAdditionalAT.Label = "Zusätzliche AT-Befehle";
			this.sgLabelWvvAdditionalAT.Location = new System.Drawing.Point(16, 216);
			this.sgLabelWvvAdditionalAT.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
			this.sgLabelWvvAdditionalAT.MeasValueStatusSymbolInfo = "";
			this.sgLabelWvvAdditionalAT.Name = "sgLabelWvvAdditionalAT";
			this.sgLabelWvvAdditionalAT.Size = new System.Drawing.Size(544, 24);
			this.sgLabelWvvAdditionalAT.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgLabelWvvAdditionalAT.TabIndex = 7;
			this.sgLabelWvvAdditionalAT.ToolTip = null;
			this.sgLabelWvvAdditionalAT.ToolTipStatus = null;
			// 
			// sgTextBoxWvvPassword
			// 
			this.sgTextBoxWvvPassword.CurrentUnit = "";
			this.sgTextBoxWvvPassword.CurrentValue = null;
			this.sgTextBoxWvvPassword.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgTextBoxWvvPassword.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Password;
			this.sgTextBoxWvvPassword.FormatInfo = 0;
			this.sgTextBoxWvvPassword.HelpLink = null;
			this.sgTextBoxWvvPassword.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
			this.sgTextBoxWvvPassword.Label = "Kennwort";
			this.sgTextBoxWvvPassword.Location = new System.Drawing.Point(16, 176);
			this.sgTextBoxWvvPassword.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
			this.sgTextBoxWvvPassword.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxWvvPassword.Name = "sgTextBoxWvvPassword";
			this.sgTextBoxWvvPassword.Readonly = false;
			this.sgTextBoxWvvPassword.Size = new System.Drawing.Size(544, 24);
			this.sgTextBoxWvvPassword.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgTextBoxWvvPassword.TabIndex = 6;
			this.sgTextBoxWvvPassword.ToolTip = null;
			this.sgTextBoxWvvPassword.ToolTipStatus = null;
			this.sgTextBoxWvvPassword.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxWvvPassword.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxWvvPassword.ValueChanged += new System.EventHandler(this.sgTextBoxWvvPassword_ValueChanged);
			// 
			// sgTextBoxWvvUserName
			// 
			this.sgTextBoxWvvUserName.CurrentUnit = "";
			this.sgTextBoxWvvUserName.CurrentValue = null;
			this.sgTextBoxWvvUserName.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgTextBoxWvvUserName.Format = ZALVAREN.EddDtmSuite.sgControls.Format.AllChars;
			this.sgTextBoxWvvUserName.FormatInfo = 0;
			this.sgTextBoxWvvUserName.HelpLink = null;
			this.sgTextBoxWvvUserName.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
			this.sgTextBoxWvvUserName.Label = "Benutzername";
			this.sgTextBoxWvvUserName.Location = new System.Drawing.Point(16, 144);
			this.sgTextBoxWvvUserName.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
			this.sgTextBoxWvvUserName.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxWvvUserName.Name = "sgTextBoxWvvUserName";
			this.sgTextBoxWvvUserName.Readonly = false;
			this.sgTextBoxWvvUserName.Size = new System.Drawing.Size(544, 24);
			this.sgTextBoxWvvUserName.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgTextBoxWvvUserName.TabIndex = 5;
			this.sgTextBoxWvvUserName.ToolTip = null;
			this.sgTextBoxWvvUserName.ToolTipStatus = null;
			this.sgTextBoxWvvUserName.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxWvvUserName.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxWvvUserName.ValueChanged += new System.EventHandler(this.sgTextBoxWvvUserName_ValueChanged);
			// 
			// sgCheckboxWvvLucomActive
			// 
			this.sgCheckboxWvvLucomActive.CurrentValue = false;
			this.sgCheckboxWvvLucomActive.HelpLink = null;
			this.sgCheckboxWvvLucomActive.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
			this.sgCheckboxWvvLucomActive.Label = "Daten über LUCOM-Mobilfunkrouter versenden";
			this.sgCheckboxWvvLucomActive.Location = new System.Drawing.Point(16, 112);
			this.sgCheckboxWvvLucomActive.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
			this.sgCheckboxWvvLucomActive.MeasValueStatusSymbolInfo = "";
			this.sgCheckboxWvvLucomActive.Name = "sgCheckboxWvvLucomActive";
			this.sgCheckboxWvvLucomActive.Size = new System.Drawing.Size(672, 24);
			this.sgCheckboxWvvLucomActive.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgCheckboxWvvLucomActive.TabIndex = 4;
			this.sgCheckboxWvvLucomActive.ToolTip = null;
			this.sgCheckboxWvvLucomActive.ToolTipStatus = null;
			this.sgCheckboxWvvLucomActive.ValueChanged += new System.EventHandler(this.sgCheckboxWvvLucomActive_ValueChanged);
			// 
			// textWvv
			// 
			this.textWvv.Location = new System.Drawing.Point(240, 16);
			this.textWvv.MaxLength = 55;
			this.textWvv.Name = "textWvv";
			this.textWvv.Size = new System.Drawing.Size(264, 20);
			this.textWvv.TabIndex = 3;
			this.textWvv.Text = "textBox1";
			this.textWvv.TextChanged += new System.EventHandler(this.textWvv_TextChanged);
			// 
			// labelWvv2
			// 
			this.labelWvv2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelWvv2.Location = new System.Drawing.Point(240, 48);
			this.labelWvv2.Name = "labelWvv2";
			this.labelWvv2.Size = new System.Drawing.Size(304, 56);
			this.labelWvv2.TabIndex = 2;
			this.labelWvv2.Text = "(IP-Adresse oder URL des WEB-VV Servers";
			// 
			// labelWvv1
			// 
			this.labelWvv1.AutoSize = true;
			this.labelWvv1.Location = new System.Drawing.Point(16, 16);
			this.labelWvv1.Name = "labelWvv1";
			this.labelWvv1.Size = new System.Drawing.Size(130, 16);
			this.labelWvv1.TabIndex = 1;
			this.labelWvv1.Text = "Adresse WEB-VV Server";
			// 
			// pictureHd
			// 
			this.pictureHd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureHd.Location = new System.Drawing.Point(0, 0);
			this.pictureHd.Name = "pictureHd";
			this.pictureHd.Size = new System.Drawing.Size(592, 200);
			this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureHd.TabIndex = 1;
			this.pictureHd.TabStop = false;
			// 
			// lblPicInfo
			// 
			this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
			this.lblPicInfo.Name = "lblPicInfo";
			this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
			this.lblPicInfo.TabIndex = 7;
			this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MailAddress
			// 
			this.Name = "MailAddress";
			this.Size = new System.Drawing.Size(592, 624);
			this.Resize += new System.EventHandler(this.MailAddress_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelMail.ResumeLayout(false);
			this.panelSms.ResumeLayout(false);
			this.panelWvv.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Only the fields of the active mode are checked; in mail mode the address and, while its
		/// field is enabled, the subject must be non-empty. An unknown mode passes as valid.
		/// </summary>
		public override bool ValidatePage() {
			bool valid = true;

			// The three checks are separate ifs on mode, so at most one applies. With file type 9
			// the subject box is disabled, so an address of "a@b" with an empty subject still
			// passes.
			if (this.mode == "mail") {
				valid = (this.textSubject.Text != "" || !this.textSubject.Enabled) && comboAddress.Text != "";
			}

			if (this.mode == "sms") {
				valid = this.comboAddressSMS.Text != ""; 
			}

			if (this.mode == "wvv") {
				valid = this.textWvv.Text != "";
			}

			if (!valid) {
				// Shown once whichever field failed; the caller still gets false and decides what
				// to do with it.
				arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("sId_31")); //"Alle Felder müssen ausgefüllt sein!"
			}

			return valid;
		}

		protected override bool initPage() {
			this.minimumSize = new Size(600, 560);

			//Grafik
			lblPicInfo.Text = arg.Dictionary.Text("6283");

			// Two explicit device id pairs and an IsPlicsMobile2 test choose between three
			// bitmaps; every other id gets the third one.
			if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") {
				pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET391_Datenversand.png");
			} else if(arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762" || DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId)) {
				pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgPMobile_Datenversand.png");
			} else {
				pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET6xx_Datenversand.png");
			}
			MetScanPrMethods DtmMethods = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

			// int.Parse throws on a non-numeric BlockNo; there is no fallback here.
			mbNo = int.Parse(this.step.BlockNo);
			InstanceVariable mbFileType = arg.Variables.GetVariable("MbFileType", "MB", mbNo);

			int fileTypeErweitert;

			// Without MbFileType the page reports failure before mode, labels or panels are set
			// up.
			if (mbFileType == null) {
				return false;
			} else {
				fileTypeErweitert = mbFileType.ValueInt;
			}

			// Every unlisted code and all listed mail codes give mail mode. Only 11 and 13 give
			// sms, and 30, 40, 41, 60, 61, 63 and 64 give wvv. Code 9 is the one mail case that
			// disables the subject.
			switch (fileTypeErweitert) {
				case 0:
				case 3:
				case 4:
				case 6:
				case 7:
				case 8:
				case 24:
				case 100:
				case 238:
				case 224: case 225:
				case 20: case 21:
				case 1:
				case 2:
				case 5:
				case 22:
				case 23:
				case 241:
				case 242:
				case 240:
					// mail addresses
					mode = "mail";

					//Grafik
					lblPicInfo.Text = arg.Dictionary.Text("6283"); //"Angabe der Email-Adresse und des Betreffs."

					break;
				case 11:
				case 13:
					//Grafik
					lblPicInfo.Text = arg.Dictionary.Text("6363"); //"Angabe der Empfangsnummer, an die die SMS des geladenen Punktes geschickt wird."

					mode = "sms"; // SMS
					break;
				case 40:
				case 61:
				case 41:
				case 64:
				case 30:
				case 60:
				case 63:
					//Grafik
					lblPicInfo.Text = arg.Dictionary.Text("6430");

					mode = "wvv";
					if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") {
						pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET391_Datenversand.png");
					} else if (arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762" || DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId)) {
						pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgPMobile_Datenversand.png");
					} else {
						pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET6xx_Datenversand.png");
					}
					break;
				// Same as the mail types, but the subject field is disabled; ValidatePage then
				// does not require a subject text.
				case 9:
					// mail addresses
					mode = "mail";

					//Grafik
					lblPicInfo.Text = arg.Dictionary.Text("6283"); //"Angabe der Email-Adresse und des Betreffs."

					this.textSubject.Enabled = false;
					break;
				default: //--> mail addresses
					mode = "mail";

					//Grafik
					lblPicInfo.Text = arg.Dictionary.Text("6283"); //"Angabe der Email-Adresse und des Betreffs."

					break;
			}

			// Labels of all three panels are translated whatever the mode, hidden ones included.
			labelMail1.Text = arg.Dictionary.Text("40"); // "'Adresse"
			labelMail2.Text = arg.Dictionary.Text("6284"); // "Betreff"

			sgCheckboxWvvLucomActive.Label = arg.Dictionary.Text("Editor_sId_140806_143841"); // "Daten über Lucom-Mobilfunk-Router an WEB-VV senden"
			sgTextBoxWvvUserName.Label = arg.Dictionary.Text("6239"); // "Benutzername"
			sgTextBoxWvvPassword.Label = arg.Dictionary.Text("6250"); // "Kennwort"
			sgLabelWvvAdditionalAT.Label = arg.Dictionary.Text("editor_sId_120308_163214"); // "Zusätzliche AT-Befehle"
			sgTextBoxWvvPreDial.Label = arg.Dictionary.Text("Editor_sId_140806_143932"); // "Vor dem Senden"
			sgTextBoxWvvPostReplace.Label = arg.Dictionary.Text("Editor_sId_140806_143939"); // "Nach dem Senden"
			sgTextBoxWvvFailure.Label = arg.Dictionary.Text("editor_sId_120309_081411"); // "Im Fehlerfall"

			labelSms1.Text = arg.Dictionary.Text("29971"); //Telefonnummer

			// MbAddress for this block is forced to point at slot mbNo; any other number is
			// overwritten and flagged. Example: block 3 with MbAddress 5 becomes 3, so the page
			// reads and edits MailAddress3.
			int mbAddress = arg.Variables.GetVariable("MbAddress", "MB", mbNo).ValueInt;
			if (!(mbAddress == mbNo)) {
				mbAddress = mbNo;
				arg.Variables.GetVariable("MbAddress", "MB", mbNo).ValueInt = mbNo;
				arg.Variables.GetVariable("MbAddress", "MB", mbNo).SetOfflineChanged();
			}

			// All panels are hidden first; exactly one, matching mode, is shown below.
			panelMail.Visible = false;
			panelSms.Visible = false;
			panelWvv.Visible = false;

			if (mode == "mail") {
				// Liste füllen
				for (int i = 1; i <= 15; ++i) {
					if (arg.Variables.GetVariable("MailAddress" + i).ValueStr != "") {
						bool include = false;
						for (int j = 0; j < comboAddress.Items.Count; ++j) {
							if (comboAddress.Items[j].ToString().ToUpper() == arg.Variables.GetVariable("MailAddress" + i).ValueStr.ToUpper()) {
								include = true;
								break;
							}
						}

						if (!include) {
							string name = arg.Variables.GetVariable("MailAddress" + i).ValueStr;
							if (name.IndexOf("@") != -1 && name.ToUpper() != "VIS.ZALVAREN.EXAMPLE") {
								this.comboAddress.Items.Add(name);
							}
						}
					}
				}

				// MbSubject gets the same treatment as MbAddress, so the subject comes from
				// MailSubject{mbNo}.
				int mbSubject = arg.Variables.GetVariable("MbSubject", "MB", mbNo).ValueInt;
				if (!(mbSubject == mbNo)) {
					mbSubject = mbNo;
					arg.Variables.GetVariable("MbSubject", "MB", mbNo).ValueInt = mbSubject;
					arg.Variables.GetVariable("MbSubject", "MB", mbNo).SetOfflineChanged();
				}

				panelMail.Visible = true;
				// Assigning Text raises TextChanged when it differs from the current text, so the
				// handlers write the loaded values back and flag them changed.
				comboAddress.Text = arg.Variables.GetVariable("MailAddress" + mbAddress).ValueStr;
				textSubject.Text = arg.Variables.GetVariable("MailSubject" + mbSubject).ValueStr;
			}

			if (mode == "sms") {
				panelSms.Visible = true;
				// Same scan as the mail list, but it keeps only entries without "@". Mail
				// addresses and phone numbers thus share the MailAddress variables and are told
				// apart by that character.
				for (int i = 1; i <= 15; ++i) {
					if (arg.Variables.GetVariable("MailAddress" + i).ValueStr != "") {
						bool include = false;
						for (int j = 0; j < comboAddressSMS.Items.Count; ++j) {
							if (comboAddressSMS.Items[j].ToString().ToUpper() == arg.Variables.GetVariable("MailAddress" + i).ValueStr.ToUpper()) {
								include = true;
								break;
							}
						}

						if (!include) {
							string name = arg.Variables.GetVariable("MailAddress" + i).ValueStr;
							if (name.IndexOf("@") == -1 && name.ToUpper() != "VIS.ZALVAREN.EXAMPLE") {
								this.comboAddressSMS.Items.Add(name);
							}
						}
					}
				}

				comboAddressSMS.Text = arg.Variables.GetVariable("MailAddress" + mbAddress).ValueStr;
			}

			if (mode == "wvv") {
				panelWvv.Visible = true;

				string wvvDefault = "";

				// The wvv code groups differ only in labels and fallback server address; only 61
				// and 64 have a non-empty default.
				switch (fileTypeErweitert) {
					case 30:
					case 40:
					case 41:
						this.lblPicInfo.Text = arg.Dictionary.Text("Editor_sId_160125_092248"); // "Angabe der URL des ZALVAREN WEB-VV Server."
						labelWvv1.Text = arg.Dictionary.Text("Editor_sId_160125_085642"); // Web-VV-Serveradresse
						labelWvv2.Text = arg.Dictionary.Text("Editor_sId_170425_081027"); // "((IP-Adresse oder URL) des ZALVAREN Tank Clouds)";
						wvvDefault = "";
						break;
					case 60:
					case 63:
						this.lblPicInfo.Text = arg.Dictionary.Text("6430");
						labelWvv1.Text = arg.Dictionary.Text("6429"); // "Adresse ZALVAREN Web-VV-Server"
						labelWvv2.Text = arg.Dictionary.Text("Editor_sId_170425_081027"); // "((IP-Adresse oder URL) des ZALVAREN Tank Clouds)";
						wvvDefault = "";
						break;
					case 61:
					case 64:
						this.lblPicInfo.Text = arg.Dictionary.Text("6430");
						labelWvv1.Text = arg.Dictionary.Text("6429"); // "Adresse ZALVAREN Web-VV-Server"
						labelWvv2.Text = arg.Dictionary.Text("sId_30"); //"((IP-Adresse oder URL) des WEB-VV-Servers)";
						wvvDefault = "data-vis.zalvaren.example";
						break;
					default:
						break;
				}

				textWvv.Text = arg.Variables.GetVariable("MailAddress" + mbAddress).ValueStr;
				// An empty stored address is replaced by the group default. Through
				// textWvv_TextChanged that default is then written into MailAddress{mbNo}.
				if (textWvv.Text == "") {
					textWvv.Text = wvvDefault;
				}

				// The checkbox's own visibility comes from LucomRouterActiveVisible. Stored router
				// values are loaded only when it is visible, and LucomRouterActive "1" means
				// checked while anything else means unchecked.
				bool visible = DtmMethods.LucomRouterActiveVisible(arg);
				sgCheckboxWvvLucomActive.Visible = visible;
				this.UpdateWvvLucomVisible();
				if (visible) {
					if (arg.Variables.GetVariable("LucomRouterActive").ValueStr == "1") {
						sgCheckboxWvvLucomActive.CurrentValue = true;
					} else {
						sgCheckboxWvvLucomActive.CurrentValue = false;
					}
					sgTextBoxWvvUserName.CurrentValue = arg.Variables.GetVariable("LucomRouterUserName").ValueStr;
					sgTextBoxWvvPassword.CurrentValue = arg.Variables.GetVariable("LucomRouterPassword").ValueStr;
					sgTextBoxWvvPreDial.CurrentValue = arg.Variables.GetVariable("LucomRoutePreDial").ValueStr;
					sgTextBoxWvvPostReplace.CurrentValue = arg.Variables.GetVariable("LucomRouterPostReplace").ValueStr;
					sgTextBoxWvvFailure.CurrentValue = arg.Variables.GetVariable("LucomRouterFailure").ValueStr;
				}
			}

			return true;
		}
		/// <summary>
		/// Shows or hides the six router detail controls together, from
		/// LucomRouterAdditionalVisible. Called during page setup and after each checkbox change.
		/// </summary>
		private void UpdateWvvLucomVisible() {
			MetScanPrMethods DtmMethods = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

			bool visible = DtmMethods.LucomRouterAdditionalVisible(arg);
			sgTextBoxWvvUserName.Visible = visible;
			sgTextBoxWvvPassword.Visible = visible;
			sgLabelWvvAdditionalAT.Visible = visible;
			sgTextBoxWvvPreDial.Visible = visible;
			sgTextBoxWvvPostReplace.Visible = visible;
			sgTextBoxWvvFailure.Visible = visible;
		}

		/// <summary>
		/// Writes to MailAddress{mbNo}, the slot MbAddress was forced to, so each edit updates the
		/// variable and flags it changed.
		/// </summary>
		private void comboAddress_TextChanged(object sender, EventArgs e) {
			arg.Variables.GetVariable("MailAddress" + mbNo).ValueStr = comboAddress.Text;
			arg.Variables.GetVariable("MailAddress" + mbNo).SetOfflineChanged();
		}

		private void textSubject_TextChanged(object sender, EventArgs e) {
			arg.Variables.GetVariable("MailSubject" + mbNo).ValueStr = textSubject.Text;
			arg.Variables.GetVariable("MailSubject" + mbNo).SetOfflineChanged();
		}

		/// <summary>
		/// Shares the MailAddress{mbNo} variable with the mail and SMS combos; per mode only one of
		/// the three is visible.
		/// </summary>
		private void textWvv_TextChanged(object sender, EventArgs e) {
			arg.Variables.GetVariable("MailAddress" + mbNo).ValueStr = textWvv.Text;
			arg.Variables.GetVariable("MailAddress" + mbNo).SetOfflineChanged();
		}

		private void MailAddress_Resize(object sender, EventArgs e) {
			// Panel left edges follow the second tab position for the embedded width, plus the
			// page's left field margin. The SMS panel sits 8 pixels further left than the other
			// two.
			int margin = SpecialPage.EmbeddedControlWidth(this.Width);
			margin = sgControls.sgBaseControl.GetTabPositions(margin, 24)[1] + SpecialPage.FieldsMarginLeft;

			panelSms.Left = margin - 24;
			panelWvv.Left = margin - 16;

			panelMail.Left = margin - 16;
		}

		private void comboAddressSMS_TextChanged(object sender, System.EventArgs e) {
			arg.Variables.GetVariable("MailAddress" + mbNo).ValueStr = comboAddressSMS.Text;
			arg.Variables.GetVariable("MailAddress" + mbNo).SetOfflineChanged();
		}

		private void sgCheckboxWvvLucomActive_ValueChanged(object sender, EventArgs e) {
			// Stored as "1" or "0", the strings initPage compares against; visibility is refreshed
			// only after the variable is written.
			if (sgCheckboxWvvLucomActive.CurrentValue) {
				arg.Variables.GetVariable("LucomRouterActive").ValueStr = "1";
			} else {
				arg.Variables.GetVariable("LucomRouterActive").ValueStr = "0";
			}
			arg.Variables.GetVariable("LucomRouterActive").SetOfflineChanged();
			this.UpdateWvvLucomVisible();
		}

		/// <summary>
		/// Each router field handler copies CurrentValue into its own Lucom variable and flags it
		/// changed. The names must match those read in initPage.
		/// </summary>
		private void sgTextBoxWvvUserName_ValueChanged(object sender, EventArgs e) {
			arg.Variables.GetVariable("LucomRouterUserName").ValueStr = sgTextBoxWvvUserName.CurrentValue;
			arg.Variables.GetVariable("LucomRouterUserName").SetOfflineChanged();
		}

		private void sgTextBoxWvvPassword_ValueChanged(object sender, EventArgs e) {
			arg.Variables.GetVariable("LucomRouterPassword").ValueStr = sgTextBoxWvvPassword.CurrentValue;
			arg.Variables.GetVariable("LucomRouterPassword").SetOfflineChanged();
		}

		private void sgTextBoxWvvPreDial_ValueChanged(object sender, EventArgs e) {
			arg.Variables.GetVariable("LucomRoutePreDial").ValueStr = sgTextBoxWvvPreDial.CurrentValue;
			arg.Variables.GetVariable("LucomRoutePreDial").SetOfflineChanged();
		}

		private void sgTextBoxWvvPostReplace_ValueChanged(object sender, EventArgs e) {
			arg.Variables.GetVariable("LucomRouterPostReplace").ValueStr = sgTextBoxWvvPostReplace.CurrentValue;
			arg.Variables.GetVariable("LucomRouterPostReplace").SetOfflineChanged();
		}

		private void sgTextBoxWvvFailure_ValueChanged(object sender, EventArgs e) {
			arg.Variables.GetVariable("LucomRouterFailure").ValueStr = sgTextBoxWvvFailure.CurrentValue;
			arg.Variables.GetVariable("LucomRouterFailure").SetOfflineChanged();
		}
	}
}
