/*
 * Edits a device's web-server access settings on one page of the assistant: an on/off checkbox
 * plus a username and password box, backed by the variables WebServerEnabled, WebServerUsername
 * and WebServerPassword. initPage loads these values, shows the password box as stars when it
 * holds a value, sets the enabled state of the text boxes and loads the picture. A checkbox change
 * writes the variable back and marks it offline-changed. Text box changes go through
 * checkStepForward, which blocks forward navigation while either box is still being edited.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Assistent page of the device assistent.
	/// </summary>
	public class AccessProtectionWeb : AssistentPageBase
	{
		/// <summary>
		/// Set by showInfo, which replaces it with a newly fetched generator each time it runs.
		/// </summary>
		protected PictureGenerator pictGen;			// Graphic-Engine-Interfacehandle
		private System.Windows.Forms.PictureBox pictureArea;
		private System.Windows.Forms.Label lblPicInfo;
		private ZALVAREN.EddDtmSuite.sgControls.sgCheckbox sgCheckboxWebActivated;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxWebUser;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteWebInfo;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxWebPassword;
		MetScanPrMethods func = new MetScanPrMethods();
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor of the page.
		/// </summary>
		public AccessProtectionWeb()
		{
			// This call is needed for the Windows Forms Designer.
			InitializeComponent();
		}


		/// <summary>
		/// calls all disposing methodes
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{         
			// Only the designer container is released here, and only on explicit disposal; the
			// base class is always called afterwards.
			if(disposing)
			{
				if(components!=null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor 
		/// geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.lblPicInfo = new System.Windows.Forms.Label();
			this.sgNoteWebInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgTextBoxWebUser = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgCheckboxWebActivated = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
			this.sgTextBoxWebPassword = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.lblPicInfo);
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgTextBoxWebPassword);
			this.panelEdit.Controls.Add(this.sgNoteWebInfo);
			this.panelEdit.Controls.Add(this.sgTextBoxWebUser);
			this.panelEdit.Controls.Add(this.sgCheckboxWebActivated);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 288);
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
			// pictureArea
			// 
			this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureArea.Location = new System.Drawing.Point(0, 0);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(592, 200);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 1;
			this.pictureArea.TabStop = false;
			// 
			// lblPicInfo
			// 
			this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
			this.lblPicInfo.Name = "lblPicInfo";
			this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
			this.lblPicInfo.TabIndex = 6;
			this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sgNoteWebInfo
			// 
			this.sgNoteWebInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNoteWebInfo.HelpLink = null;
			this.sgNoteWebInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.noIndent;
			this.sgNoteWebInfo.Label = null;
			this.sgNoteWebInfo.Location = new System.Drawing.Point(24, 120);
			this.sgNoteWebInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgNoteWebInfo.MeasValueStatusSymbolInfo = "";
			this.sgNoteWebInfo.Name = "sgNoteWebInfo";
			this.sgNoteWebInfo.Size = new System.Drawing.Size(560, 56);
			this.sgNoteWebInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgNoteWebInfo.TabIndex = 10;
			this.sgNoteWebInfo.ToolTip = null;
			this.sgNoteWebInfo.ToolTipStatus = null;
			// 
			// sgTextBoxWebUser
			// 
			this.sgTextBoxWebUser.CurrentUnit = null;
			this.sgTextBoxWebUser.CurrentValue = null;
			this.sgTextBoxWebUser.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.MediumEdit;
			this.sgTextBoxWebUser.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
			this.sgTextBoxWebUser.FormatInfo = 0;
			this.sgTextBoxWebUser.HelpLink = null;
			this.sgTextBoxWebUser.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.oneIndent;
			this.sgTextBoxWebUser.Label = null;
			this.sgTextBoxWebUser.Location = new System.Drawing.Point(24, 56);
			this.sgTextBoxWebUser.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgTextBoxWebUser.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxWebUser.Name = "sgTextBoxWebUser";
			this.sgTextBoxWebUser.Readonly = false;
			this.sgTextBoxWebUser.Size = new System.Drawing.Size(560, 24);
			this.sgTextBoxWebUser.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxWebUser.TabIndex = 9;
			this.sgTextBoxWebUser.ToolTip = null;
			this.sgTextBoxWebUser.ToolTipStatus = null;
			this.sgTextBoxWebUser.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxWebUser.ValueChanged += new System.EventHandler(this.sgTextBoxWebUser_ValueChanged);
			// 
			// sgCheckboxWebActivated
			// 
			this.sgCheckboxWebActivated.CurrentValue = false;
			this.sgCheckboxWebActivated.HelpLink = null;
			this.sgCheckboxWebActivated.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.noIndent;
			this.sgCheckboxWebActivated.Label = null;
			this.sgCheckboxWebActivated.Location = new System.Drawing.Point(24, 24);
			this.sgCheckboxWebActivated.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgCheckboxWebActivated.MeasValueStatusSymbolInfo = "";
			this.sgCheckboxWebActivated.Name = "sgCheckboxWebActivated";
			this.sgCheckboxWebActivated.Size = new System.Drawing.Size(560, 24);
			this.sgCheckboxWebActivated.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgCheckboxWebActivated.TabIndex = 8;
			this.sgCheckboxWebActivated.ToolTip = null;
			this.sgCheckboxWebActivated.ToolTipStatus = null;
			this.sgCheckboxWebActivated.ValueChanged += new System.EventHandler(this.sgCheckboxWebActivated_ValueChanged);
			// 
			// sgTextBoxWebPassword
			// 
			this.sgTextBoxWebPassword.CurrentUnit = null;
			this.sgTextBoxWebPassword.CurrentValue = null;
			this.sgTextBoxWebPassword.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.MediumEdit;
			this.sgTextBoxWebPassword.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
			this.sgTextBoxWebPassword.FormatInfo = 0;
			this.sgTextBoxWebPassword.HelpLink = null;
			this.sgTextBoxWebPassword.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.oneIndent;
			this.sgTextBoxWebPassword.Label = null;
			this.sgTextBoxWebPassword.Location = new System.Drawing.Point(24, 88);
			this.sgTextBoxWebPassword.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgTextBoxWebPassword.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxWebPassword.Name = "sgTextBoxWebPassword";
			this.sgTextBoxWebPassword.Readonly = false;
			this.sgTextBoxWebPassword.Size = new System.Drawing.Size(560, 24);
			this.sgTextBoxWebPassword.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxWebPassword.TabIndex = 11;
			this.sgTextBoxWebPassword.ToolTip = null;
			this.sgTextBoxWebPassword.ToolTipStatus = null;
			this.sgTextBoxWebPassword.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxWebPassword.ValueChanged += new System.EventHandler(this.sgTextBoxWebPassword_ValueChanged);
			// 
			// AccessProtectionWeb
			// 
			this.Name = "AccessProtectionWeb";
			this.Size = new System.Drawing.Size(592, 520);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Is called when the user interface is complete and guarantees that all controls are created already
		/// </summary>
		public override bool ValidatePage() 
		{
			// Always accepts the page, so validation never stops navigation; forward blocking is
			// handled by checkStepForward instead.
			return true;
		}
		/// <summary>
		/// Initialize the gui by setting variable links or whatever needed to access the values on the edd.
		/// </summary>
		protected override bool initPage()
		{
			minimumSize = new Size(600, 488);
			panelHeader.Visible = true;
			// Joins two dictionary texts, with the second padded by spaces and placed in
			// parentheses.
			labelHeader.Text = arg.Dictionary.Text("Dana_sId_150519_133748") + "            (" + arg.Dictionary.Text("Dana_sId_150521_083112") + ")";

			sgCheckboxWebActivated.Label = arg.Dictionary.Text("Dana_sId_150520_133141");
			// Any value other than "0" checks the box; for example, "1" gives true.
			if (arg.Variables.GetVariable("WebServerEnabled").ValueStr == "0") sgCheckboxWebActivated.CurrentValue = false; else sgCheckboxWebActivated.CurrentValue = true;

			// load user and password
			sgTextBoxWebUser.Initialize("WebServerUsername", arg);
			sgTextBoxWebPassword.Initialize("WebServerPassword", arg);

			// set stars if exist
			string PW = arg.Variables.GetVariable("WebServerPassword").ValueStr;
			// The box holds whatever Initialize loaded, so a non-empty stored password is replaced
			// on screen by six stars instead of its real text.
			if (sgTextBoxWebPassword.CurrentValue != "")
			{
				sgTextBoxWebPassword.CurrentValue = "******";
			}

			sgNoteWebInfo.Label = arg.Dictionary.Text("Dana_sId_150520_133514");
			sgTextBoxWebUser.Label = arg.Dictionary.Text("6239");
			sgTextBoxWebPassword.Label = arg.Dictionary.Text("6250");

			// Runs after the checkbox value is set, so the text boxes match the loaded enabled
			// state.
			enablePwWeb();
			showInfo();
			return true;
		}

		/// <summary>
		/// enablePwWeb
		/// </summary>
		private void enablePwWeb()
		{
			if (sgCheckboxWebActivated.CurrentValue)
			{
				sgTextBoxWebUser.Enabled = true;
				sgTextBoxWebPassword.Enabled = true;
			}
			else
			{
				sgTextBoxWebUser.Enabled = false;
				sgTextBoxWebPassword.Enabled = false;
			}
		}

		/// <summary>
		/// showInfo
		/// </summary>
		private void showInfo()
		{
			// Picture
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAccessProtectionMet");
			// Bitmaps are read from the Bitmaps folder under the DTM path.
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			pictureArea.Image = pictGen.GetPicture("");
		}
		/// <summary>
		/// sgCheckboxWebActivated_ValueChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void sgCheckboxWebActivated_ValueChanged(object sender, System.EventArgs e)
		{
			// Stores the checkbox state as "1" or "0", the same encoding initPage reads.
			if (sgCheckboxWebActivated.CurrentValue) arg.Variables.GetVariable("WebServerEnabled").ValueStr = "1";
			else arg.Variables.GetVariable("WebServerEnabled").ValueStr = "0";

			// Flags the variable and the checkbox as changed offline. enablePwWeb then unlocks or
			// locks the credential boxes to match the new state.
			arg.Variables.GetVariable("WebServerEnabled").SetOfflineChanged();
			sgCheckboxWebActivated.State = ZALVAREN.EddDtmSuite.sgControls.State.IsOfflineChanged;
			enablePwWeb();
		}

		/// <summary>
		/// sgTextBoxWebUser_ValueChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void sgTextBoxWebUser_ValueChanged(object sender, System.EventArgs e)
		{
			// Lets the control process its own change before the page rechecks navigation, so
			// checkStepForward sees the updated State.
			sgTextBoxWebUser.OnValueChanged();
			checkStepForward();
		}

		/// <summary>
		/// sgTextBoxWebPassword_ValueChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void sgTextBoxWebPassword_ValueChanged(object sender, System.EventArgs e)
		{
			sgTextBoxWebPassword.OnValueChanged();
			checkStepForward();
		}

		/// <summary>
		/// checkStepForward
		/// </summary>
		private void checkStepForward()
		{
			// Forward navigation stays blocked while either box is in the IsEdited state. It is
			// released only when neither box is.
			if ((sgTextBoxWebUser.State == State.IsEdited) || (sgTextBoxWebPassword.State == State.IsEdited)) navigator.BlockStepForward = true;
			else navigator.BlockStepForward = false;
			// Notifies the base page after every text change, whether or not navigation was
			// blocked.
			onDataChanged();
		}

	}

}
