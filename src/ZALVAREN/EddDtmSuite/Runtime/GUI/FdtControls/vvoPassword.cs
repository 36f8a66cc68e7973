/*
 * A Windows Forms panel that lets the user turn password protection on or off, enter a DTM
 * password and a VV password, and send the choice to the device as a communication job. The state
 * field ties the pieces together. serviceCallback handles results of the "vvoPassword" job: in
 * connecting it fills the form from a read, and in download it resets the fields after a write.
 * checkValues marks short entries as invalid on each edit. SaveChangedPw validates, builds an XML
 * request in download mode and sends it, then moves state to download once the job is accepted.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
	/// <summary>
	/// password view
	/// </summary>
	public class VvoPassword : FdtControlSimpleSg
	{
		// control-states
		enum States {
			uninitialized = 0,
			connecting = 1,		 	// request to read password
			download = 2,			// request to write password
			ready = 3,				// do nothing
			error = 4,				// error	
		};
		/// <summary>
		/// Picks which branch of serviceCallback handles the next job result; the constructor sets
		/// it to uninitialized, and SaveChangedPw sets download or error.
		/// </summary>
		private States state;

		/// <summary>
		/// In the connecting branch this is replaced by the result's SpecificData, whose PwVv and
		/// PwVvo flags decide whether protection is shown as active.
		/// </summary>
		private CsrVvoPassword sr;	// command-specific result
		
		/// <summary>
		/// When false, the VV field is not length-checked and SaveChangedPw copies the DTM password
		/// into it, so both passwords are sent the same.
		/// </summary>
		private bool showVV = false;
		/// <summary>
		/// Read only in the download branch of serviceCallback, so OK closes the UI once the write
		/// result comes back rather than at the click.
		/// </summary>
		private bool setCloseUI = false;

		// pictures
		private PictureGenerator pictGen;

		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label2;
		private ZALVAREN.EddDtmSuite.sgControls.sgCheckbox sgSavePw;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgPwVv;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgPwDtm;
		private System.Windows.Forms.RadioButton rbActivated;
		private System.Windows.Forms.RadioButton rbDeactivated;
		private System.Windows.Forms.Label label1;
		private Panel panelData;
		private Panel panelPic;
		private Button cmdApply;
		private Button cmdCancel;
		private Button cmdOK;
		private PictureBox pictureBox1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public VvoPassword()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// minimal size
			MinimalSize = new Size(600, 500);

			state = States.uninitialized;
			sr = new CsrVvoPassword();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		//--------------------------------------------
		// designer
		//--------------------------------------------
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel2 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.sgSavePw = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
			this.sgPwVv = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgPwDtm = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.rbActivated = new System.Windows.Forms.RadioButton();
			this.rbDeactivated = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.panelData = new System.Windows.Forms.Panel();
			this.panelPic = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.cmdApply = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.panelAction.SuspendLayout();
			this.panelParameter.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panelData.SuspendLayout();
			this.panelPic.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelAction
			// 
			this.panelAction.Controls.Add(this.cmdApply);
			this.panelAction.Controls.Add(this.cmdCancel);
			this.panelAction.Controls.Add(this.cmdOK);
			this.panelAction.Location = new System.Drawing.Point(0, 576);
			this.panelAction.Name = "panelAction";
			this.panelAction.Size = new System.Drawing.Size(696, 40);
			this.panelAction.Controls.SetChildIndex(this.buttonClose, 0);
			this.panelAction.Controls.SetChildIndex(this.cmdOK, 0);
			this.panelAction.Controls.SetChildIndex(this.cmdCancel, 0);
			this.panelAction.Controls.SetChildIndex(this.cmdApply, 0);
			// 
			// buttonClose
			// 
			this.buttonClose.Location = new System.Drawing.Point(280, 8);
			this.buttonClose.Name = "buttonClose";
			// 
			// panelParameter
			// 
			this.panelParameter.Controls.Add(this.panelData);
			this.panelParameter.Controls.Add(this.panelPic);
			this.panelParameter.Name = "panelParameter";
			this.panelParameter.Size = new System.Drawing.Size(675, 528);
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 616);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(696, 24);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.label2);
			this.panel2.Controls.Add(this.sgSavePw);
			this.panel2.Controls.Add(this.sgPwVv);
			this.panel2.Controls.Add(this.sgPwDtm);
			this.panel2.Location = new System.Drawing.Point(24, 64);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(608, 168);
			this.panel2.TabIndex = 7;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(592, 40);
			this.label2.TabIndex = 3;
			this.label2.Text = "Die Aktivierung des Zugriffsschutz ist nur möglich, wenn für DTMs und VV (Visual" +
    " ZALVAREN)  ein Passwort definiert wird. Dabei können sowohl unterschiedliche, als " +
    "auch identische Passworte gewählt werden.";
			// 
			// sgSavePw
			// 
			this.sgSavePw.CurrentValue = true;
			this.sgSavePw.HelpLink = null;
			this.sgSavePw.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.INDENT1;
			this.sgSavePw.Label = "Save passwords on PC";
			this.sgSavePw.Location = new System.Drawing.Point(0, 136);
			this.sgSavePw.Name = "sgSavePw";
			this.sgSavePw.Size = new System.Drawing.Size(480, 24);
			this.sgSavePw.State = ZALVAREN.EddDtmSuite.sgControls.State.STATE_OK;
			this.sgSavePw.TabIndex = 2;
			this.sgSavePw.ToolTip = null;
			this.sgSavePw.ToolTipStatus = null;
			// 
			// sgPwVv
			// 
			this.sgPwVv.CurrentUnit = "";
			this.sgPwVv.CurrentValue = null;
			this.sgPwVv.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.MEDIUM;
			this.sgPwVv.Format = ZALVAREN.EddDtmSuite.sgControls.Format.TEXT;
			this.sgPwVv.FormatInfo = 0;
			this.sgPwVv.HelpLink = null;
			this.sgPwVv.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.INDENT1;
			this.sgPwVv.Label = "VV Password";
			this.sgPwVv.Location = new System.Drawing.Point(0, 88);
			this.sgPwVv.Name = "sgPwVv";
			this.sgPwVv.Readonly = false;
			this.sgPwVv.Size = new System.Drawing.Size(480, 24);
			this.sgPwVv.State = ZALVAREN.EddDtmSuite.sgControls.State.STATE_OK;
			this.sgPwVv.TabIndex = 1;
			this.sgPwVv.ToolTip = null;
			this.sgPwVv.ToolTipStatus = null;
			this.sgPwVv.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgPwVv.ValueChanged += new System.EventHandler(this.sgPwVv_ValueChanged);
			// 
			// sgPwDtm
			// 
			this.sgPwDtm.CurrentUnit = "";
			this.sgPwDtm.CurrentValue = null;
			this.sgPwDtm.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.MEDIUM;
			this.sgPwDtm.Format = ZALVAREN.EddDtmSuite.sgControls.Format.TEXT;
			this.sgPwDtm.FormatInfo = 0;
			this.sgPwDtm.HelpLink = null;
			this.sgPwDtm.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.INDENT1;
			this.sgPwDtm.Label = "DTM-Password";
			this.sgPwDtm.Location = new System.Drawing.Point(0, 56);
			this.sgPwDtm.Name = "sgPwDtm";
			this.sgPwDtm.Readonly = false;
			this.sgPwDtm.Size = new System.Drawing.Size(480, 24);
			this.sgPwDtm.State = ZALVAREN.EddDtmSuite.sgControls.State.STATE_OK;
			this.sgPwDtm.TabIndex = 0;
			this.sgPwDtm.ToolTip = null;
			this.sgPwDtm.ToolTipStatus = null;
			this.sgPwDtm.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgPwDtm.ValueChanged += new System.EventHandler(this.sgPwDtm_ValueChanged);
			// 
			// rbActivated
			// 
			this.rbActivated.Location = new System.Drawing.Point(16, 40);
			this.rbActivated.Name = "rbActivated";
			this.rbActivated.Size = new System.Drawing.Size(448, 16);
			this.rbActivated.TabIndex = 6;
			this.rbActivated.Text = "Activated";
			this.rbActivated.CheckedChanged += new System.EventHandler(this.rbActivated_CheckedChanged);
			// 
			// rbDeactivated
			// 
			this.rbDeactivated.Location = new System.Drawing.Point(16, 16);
			this.rbDeactivated.Name = "rbDeactivated";
			this.rbDeactivated.Size = new System.Drawing.Size(400, 16);
			this.rbDeactivated.TabIndex = 5;
			this.rbDeactivated.Tag = "";
			this.rbDeactivated.Text = "DeActivated";
			this.rbDeactivated.CheckedChanged += new System.EventHandler(this.rbDeactivated_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
((byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(184, 24);
			this.label1.TabIndex = 4;
			this.label1.Text = "Password protection";
			// 
			// panelData
			// 
			this.panelData.Controls.Add(this.panel2);
			this.panelData.Controls.Add(this.rbActivated);
			this.panelData.Controls.Add(this.rbDeactivated);
			this.panelData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelData.Location = new System.Drawing.Point(0, 224);
			this.panelData.Name = "panelData";
			this.panelData.Size = new System.Drawing.Size(675, 304);
			this.panelData.TabIndex = 10;
			// 
			// panelPic
			// 
			this.panelPic.BackColor = System.Drawing.Color.White;
			this.panelPic.Controls.Add(this.pictureBox1);
			this.panelPic.Controls.Add(this.label1);
			this.panelPic.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelPic.Location = new System.Drawing.Point(0, 0);
			this.panelPic.Name = "panelPic";
			this.panelPic.Size = new System.Drawing.Size(675, 224);
			this.panelPic.TabIndex = 11;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(96, 32);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(528, 184);
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			// 
			// cmdApply
			// 
			this.cmdApply.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.cmdApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdApply.Location = new System.Drawing.Point(592, 8);
			this.cmdApply.Name = "cmdApply";
			this.cmdApply.Size = new System.Drawing.Size(88, 24);
			this.cmdApply.TabIndex = 7;
			this.cmdApply.Text = "Übernehmen";
			this.cmdApply.Click += new System.EventHandler(this.cmdApply_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(496, 8);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(88, 24);
			this.cmdCancel.TabIndex = 6;
			this.cmdCancel.Text = "Abbrechen";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(400, 8);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(88, 24);
			this.cmdOK.TabIndex = 5;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// VvoPassword
			// 
			this.Name = "VvoPassword";
			this.Size = new System.Drawing.Size(696, 640);
			this.panelAction.ResumeLayout(false);
			this.panelParameter.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panelData.ResumeLayout(false);
			this.panelPic.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		protected override int addFdtAxPrepareToRelease()
		{
			// close anyway
			return 0x00000001;
		}

		//--------------------------------------------
		// serviceCallback
		//--------------------------------------------
		protected override void  serviceCallback(string messageType, string messageData)
		{
			// Progress messages are dropped; only "ServiceCallback" messages for the vvoPassword
			// job type go on to the state switch.
			if (messageType == "ServiceCallbackProgress") {
				// we don't show progress bar here
				return;
			} else if (messageType == "ServiceCallback") {
				CommServiceResult csr = CommServiceResult.DeSerialize(messageData);
				if (csr == null) return;

				// this serviceCallback is for someone else
				if (csr.JobType != "vvoPassword") return;

				// A failed job sets state to error before the switch, so the same call ends in the
				// error branch and hides the communication display.
				if (csr.Success == 0) {
					if (csr.ErrInfo!=null) {
						context.OnError(csr.ErrInfo.Message);
					}
					panelParameter.Enabled = false;
					state = States.error;
				}

				switch (state) {
					case States.uninitialized:
						break;

					case States.connecting:
						sr = csr.SpecificData as CsrVvoPassword;
						// Both flags zero means no protection is set: fields are cleared,
						// Deactivated is selected and the password panel is disabled.
						if(sr.PwVv==0&&sr.PwVvo==0)
						{
							sgPwDtm.CurrentValue = "";
							sgPwVv.CurrentValue = "";
							this.rbDeactivated.Checked = true;
							panel2.Enabled = false;
						}else
						{
							// An empty stored password is shown as "******"; SaveChangedPw leaves
							// out the attribute for a field still holding that text, so an
							// unedited field is not sent.
							string strPw = devData.GetVariable("PasswordVVO").ValueStr;
							if(strPw == "") 
							{
								sgPwDtm.CurrentValue = "******";
							}else
							{
								sgPwDtm.CurrentValue = strPw;
							}
							strPw = devData.GetVariable("PasswordVV").ValueStr;
							if(strPw == "") 
							{
								sgPwVv.CurrentValue = "******";
							} else
							{
								sgPwVv.CurrentValue = strPw;
							}
							this.rbActivated.Checked = true;
						}
						
						state = States.ready;
						base.hideCommunication();
						break;

					// After a write that turned protection off, the fields are cleared to match
					// the device; the states go back to OK either way.
					case States.download:
						if (rbDeactivated.Checked)
						{
							sgPwDtm.CurrentValue = "";
							sgPwVv.CurrentValue = "";
						}
						sgPwDtm.State = ZALVAREN.EddDtmSuite.sgControls.State.STATE_OK;
						sgPwVv.State = ZALVAREN.EddDtmSuite.sgControls.State.STATE_OK;
						state = States.ready;   
						base.hideCommunication();
						if (setCloseUI) base.closeUIRequest();
						break;

					case States.ready:
						break;

					case States.error:
						base.hideCommunication();
						panelParameter.Enabled = false;
						break;
						
				} // switch
			} // if (messageType == "ServiceCallback") {
		}

		/// <summary>
		/// Only panel2 changes here; field states are re-evaluated on the next edit or save through
		/// checkValues.
		/// </summary>
		private void rbDeactivated_CheckedChanged(object sender, System.EventArgs e)
		{
			panel2.Enabled = false;

		}

		private void rbActivated_CheckedChanged(object sender, System.EventArgs e)
		{
			panel2.Enabled = true;		
		}

		private void sgPwDtm_ValueChanged(object sender, System.EventArgs e)
		{
			checkValues();
		}

		private void sgPwVv_ValueChanged(object sender, System.EventArgs e)
		{
			checkValues();
		}

		/// <summary>
		/// Sets the visual state of each password field; with Deactivated selected both are OK
		/// whatever they contain.
		/// </summary>
		private void checkValues()
		{
			// if protection should be activated, 
			// passwords need at least 6 characters
			if(rbActivated.Checked)
			{

				string strNewPw = sgPwDtm.CurrentValue;
				strNewPw = strNewPw.Trim();

				// The trimmed text must have at least 6 characters: "  abc  " trims to 3 and is
				// NOT_VALID, while the placeholder "******" has 6 and counts as CHANGED.
				if (strNewPw.Length < 6)
				{
					sgPwDtm.State = ZALVAREN.EddDtmSuite.sgControls.State.STATE_NOT_VALID;
				} else
				{
					sgPwDtm.State = ZALVAREN.EddDtmSuite.sgControls.State.STATE_CHANGED;
				}
				
				if(showVV)
				{
					strNewPw = sgPwVv.CurrentValue;
					strNewPw = strNewPw.Trim();
					if (strNewPw.Length < 6)
					{
						sgPwVv.State = ZALVAREN.EddDtmSuite.sgControls.State.STATE_NOT_VALID;
					} else
					{
						sgPwVv.State = ZALVAREN.EddDtmSuite.sgControls.State.STATE_CHANGED;
					}
				}
			} else
			{
				sgPwDtm.State = ZALVAREN.EddDtmSuite.sgControls.State.STATE_OK;
				sgPwVv.State = ZALVAREN.EddDtmSuite.sgControls.State.STATE_OK;
			}
		}

		/// <summary>
		/// Runs checkValues first so the states tested below match the current text, then shows a
		/// message box and sends nothing if a checked field is NOT_VALID.
		/// </summary>
		private void SaveChangedPw()
		{
			checkValues();

			// show message box
			if (sgPwDtm.State == ZALVAREN.EddDtmSuite.sgControls.State.STATE_NOT_VALID)
			{
				context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("dev_sId_29") + " " + dictionary.Text("30127"));
			}
			else
			{
				// The VV field is checked only when showVV is set; otherwise it takes the DTM
				// value before the request is built.
				if(showVV)
				{
					if (sgPwVv.State == ZALVAREN.EddDtmSuite.sgControls.State.STATE_NOT_VALID) 
					{
						context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("dev_sId_29") + " " + dictionary.Text("30127"));
						return;
					}
				}else
				{
					//copy value to adjust the passwords
					sgPwVv.CurrentValue = sgPwDtm.CurrentValue;
				}

				JobRequestData jr = new JobRequestData();

				jr.BlockingGui = true;
				jr.GuiId = fdtInvokeId;
				jr.HideProgress = true;
				jr.JobType = CommJob.JobTypes.vvoPassword;
				jr.OwnerId = "passwordGUI";
				jr.SendFdtOnProgress = false;

				// prepare request
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.LoadXml("<req mode=\"download\"/>");
				if (rbActivated.Checked) {
					if (sgPwDtm.CurrentValue != "******") doc.DocumentElement.SetAttribute("newVvoPw", sgPwDtm.CurrentValue);
					if (sgPwVv.CurrentValue != "******") doc.DocumentElement.SetAttribute("newVvPw", sgPwVv.CurrentValue);
					doc.DocumentElement.SetAttribute("savePw", sgSavePw.CurrentValue ? "1" : "0");
				}
				else {
					// Turning protection off sends both passwords as empty strings, but savePw
					// still follows the checkbox.
					doc.DocumentElement.SetAttribute("newVvoPw", "");
					doc.DocumentElement.SetAttribute("newVvPw", "");
					if (sgSavePw.CurrentValue) doc.DocumentElement.SetAttribute("savePw", "1"); else doc.DocumentElement.SetAttribute("savePw", "0");
				}
				jr.SpecificData = doc.InnerXml;

				// and send it
				if (sendMessageToBoString("NewCommJob", jr.Serialize()) == "1") {
					// A reply of "1" means the job was queued; the result comes back later through
					// serviceCallback, handled in the download branch.
					state = States.download;
					base.showCommunication(dictionary.Text("5400"));
				}
				else {
					context.OnError(dictionary.Text("dev_sId_2"));
					state = States.error;
				}
			}
		}

		/// <summary>
		/// Only refreshes the status bar, always showing the DTM as connected.
		/// </summary>
		protected override void executionContextChanged(DtmContext oldContext)
		{
			statusBar1.SetDtmState(context, dictionary, FdtControlBase.ConnectionStates.DtmConnected);
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			base.closeUIRequest();
		}

		private void cmdApply_Click(object sender, System.EventArgs e)
		{
			SaveChangedPw();
		}

		/// <summary>
		/// Apply and OK both send through SaveChangedPw; OK also sets setCloseUI, so the UI closes
		/// when the download result is handled.
		/// </summary>
		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			SaveChangedPw();
			setCloseUI = true;
		}
	}
}
