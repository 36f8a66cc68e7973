/*
 * Shows a password entry panel whose length and digit rules depend on the device type, and
 * exchanges a PasswordInputBox XML record with the business object through sendMessageToBoString.
 * addFdtAxInit sets the limits and texts, loads the record, requires state "openWindow", copies
 * headline and value into the controls and sends the record back marked "windowIsOpen". Each edit
 * is validated by checkPassword, which switches the state icon and the OK button. acceptAndClose
 * writes value, save and state before requesting close, and addFdtAxPrepareToRelease turns the
 * final state into "inputDone" or "canceled" and sends the record again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
	/// <summary>
	/// Summary description for PasswordLogin.
	/// </summary>
	public class PasswordLogin : FdtControlBase
	{
		/// <summary>
		/// Compared with the parsed context.DeviceTypeId in addFdtAxInit and setTexts to pick the
		/// digits-only rules and their texts.
		/// </summary>
		private const uint DeviceTypeDis82 = 160763;

		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdCancel;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblHeadline;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Label labelPassword;
		private System.Windows.Forms.ImageList imageListEditState;
		private System.Windows.Forms.PictureBox pictureBoxEditState;
		private System.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.PictureBox pictureBox1;

		/// <summary>
		/// Empty until addFdtAxInit loads it; acceptAndClose and addFdtAxPrepareToRelease edit its
		/// attributes in place, so both depend on init having run.
		/// </summary>
		XmlDocument domPasswordInputBoxData = new XmlDocument();

		/// <summary>
		/// Inclusive bounds used by checkPassword and inserted into the info text by setTexts.
		/// </summary>
		uint passwordLenMin = 0;
		uint passwordLenMax = 0;
		bool bOnlyDigitsAllowed = false;

		/// <summary>
		/// Values are used as indexes into imageListEditState, so their order must match the images
		/// in its resource stream.
		/// </summary>
		private enum imgState_e
		{
			unmodified = 0,
			modified = 1,
			question = 2,
			error = 3,
		};


		// ----------------------------------------------------------------------
		#region constructor/destructor
		// ----------------------------------------------------------------------

		// ----------------------
		public PasswordLogin()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}


		// ----------------------
		// override base class dispose to clean up the component list.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion


		// ----------------------------------------------------------------------
		#region visual studio component
		// ----------------------------------------------------------------------
		
		// ----------------------
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PasswordLogin));
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.lblHeadline = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.pictureBoxEditState = new System.Windows.Forms.PictureBox();
			this.imageListEditState = new System.Windows.Forms.ImageList(this.components);
			this.labelInfo = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// cmdOk
			// 
			this.cmdOk.Enabled = false;
			this.cmdOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOk.Location = new System.Drawing.Point(248, 312);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(104, 24);
			this.cmdOk.TabIndex = 2;
			this.cmdOk.Text = "OK";
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(368, 312);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(104, 24);
			this.cmdCancel.TabIndex = 3;
			this.cmdCancel.Text = "Abbrechen";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// lblHeadline
			// 
			this.lblHeadline.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeadline.Location = new System.Drawing.Point(24, 16);
			this.lblHeadline.Name = "lblHeadline";
			this.lblHeadline.Size = new System.Drawing.Size(480, 96);
			this.lblHeadline.TabIndex = 23;
			this.lblHeadline.Text = "Error xxxxxxxx";
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point(128, 120);
			this.textBoxPassword.MaxLength = 20;
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.Size = new System.Drawing.Size(360, 20);
			this.textBoxPassword.TabIndex = 0;
			this.textBoxPassword.Text = "";
			this.textBoxPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPassword_KeyPress);
			this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
			this.textBoxPassword.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxPassword_KeyUp);
			// 
			// labelPassword
			// 
			this.labelPassword.AutoSize = true;
			this.labelPassword.Location = new System.Drawing.Point(24, 120);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(54, 16);
			this.labelPassword.TabIndex = 25;
			this.labelPassword.Text = "Password";
			// 
			// pictureBoxEditState
			// 
			this.pictureBoxEditState.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxEditState.Image")));
			this.pictureBoxEditState.Location = new System.Drawing.Point(104, 120);
			this.pictureBoxEditState.Name = "pictureBoxEditState";
			this.pictureBoxEditState.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxEditState.TabIndex = 26;
			this.pictureBoxEditState.TabStop = false;
			// 
			// imageListEditState
			// 
			this.imageListEditState.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListEditState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListEditState.ImageStream")));
			this.imageListEditState.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// labelInfo
			// 
			this.labelInfo.Location = new System.Drawing.Point(80, 160);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(424, 40);
			this.labelInfo.TabIndex = 27;
			this.labelInfo.Text = "Permitted password length: min. 6 characters, max. 20 characters";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(56, 160);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(16, 16);
			this.pictureBox1.TabIndex = 28;
			this.pictureBox1.TabStop = false;
			// 
			// PasswordLogin
			// 
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.pictureBoxEditState);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.lblHeadline);
			this.Controls.Add(this.labelPassword);
			this.Name = "PasswordLogin";
			this.Size = new System.Drawing.Size(512, 352);
			this.ResumeLayout(false);

		}
		#endregion
		// ----------------------------------------------------------------------





		// ----------------------------------------------------------------------
		#region implementation of the virtual fdt control functions
		// ----------------------------------------------------------------------

		// ----------------------
		protected override bool addFdtAxInit()
		{
			// UInt32.Parse throws if the id is not an unsigned decimal number.
			uint d = UInt32.Parse(context.DeviceTypeId);
			switch(d)
			{
				// Example: with these limits "0123" passes checkPassword, while "123" (too short)
				// and "12a4" (not digits) fail.
				case DeviceTypeDis82:
				{
					passwordLenMin = 4;
					passwordLenMax = 4;
					bOnlyDigitsAllowed = true;
				}
				break;

				default:
				{
					passwordLenMin = 6;
					passwordLenMax = 20;
					bOnlyDigitsAllowed = false;
				}
				break;
			}

			// Called after the limits are set because the default info text embeds passwordLenMin
			// and passwordLenMax.
			setTexts(true);

			// The reply must be XML with a PasswordInputBox root carrying these attributes;
			// otherwise LoadXml or the attribute lookups throw.
			string sResult = sendMessageToBoString("GetPasswordInputboxData", "");
			domPasswordInputBoxData.LoadXml(sResult);
			string sState =
				domPasswordInputBoxData.SelectSingleNode("/PasswordInputBox").Attributes.GetNamedItem("state").Value;
			if (sState == "openWindow")
			{
				lblHeadline.Text =
					domPasswordInputBoxData.SelectSingleNode("/PasswordInputBox").Attributes.GetNamedItem("headline").Value;
				textBoxPassword.Text =
					domPasswordInputBoxData.SelectSingleNode("/PasswordInputBox").Attributes.GetNamedItem("value").Value;

				// Pushing the record back marked "windowIsOpen" tells the business object the
				// panel is showing.
				domPasswordInputBoxData.SelectSingleNode("/PasswordInputBox").Attributes.GetNamedItem("state").Value = "windowIsOpen";
				sendMessageToBoString("SetPasswordInputboxData", domPasswordInputBoxData.OuterXml);
			}
			else
			{
				// The message is the only reaction; initialisation continues below.
				MessageBox.Show("internal error: invalid state for opening password login window");
			}

			// Setting Text above raised TextChanged, which may have changed the icon and enabled
			// OK; this resets both, so OK stays off until the user edits the text.
			pictureBoxEditState.Image = imageListEditState.Images[(int)imgState_e.unmodified];
			cmdOk.Enabled = false;
			textBoxPassword.SelectAll();

			return true;
		}


		// -------------------------
		protected override int addFdtAxPrepareToRelease()
		{
			string sState =
				domPasswordInputBoxData.
				SelectSingleNode("/PasswordInputBox").Attributes.GetNamedItem("state").Value;

			// Only acceptAndClose sets "inputDone_closeWindow"; any other state, such as
			// "windowIsOpen" after Cancel, is reported as "canceled".
			if (sState == "inputDone_closeWindow")
				domPasswordInputBoxData.
					SelectSingleNode("/PasswordInputBox").Attributes.GetNamedItem("state").Value = "inputDone";
			else
				domPasswordInputBoxData.
					SelectSingleNode("/PasswordInputBox").Attributes.GetNamedItem("state").Value = "canceled";

			sendMessageToBoString("SetPasswordInputboxData", domPasswordInputBoxData.OuterXml);

			return base.addFdtAxPrepareToRelease ();
		}


		// -------------------------
		protected override void executionContextChanged(DtmContext oldContext)
		{
			if (context.LanguageId != oldContext.LanguageId)
			{
				setTexts(false);
			}
		}
		#endregion
		// ----------------------------------------------------------------------



		// ----------------------------------------------------------------------
		#region internal functions
		// ----------------------------------------------------------------------
		private void setTexts(bool bStartup)
		{
			cmdCancel.Text = dictionary.Text("12");
			cmdOk.Text = dictionary.Text("5");

			uint d = UInt32.Parse(context.DeviceTypeId);
			switch(d)
			{
				case DeviceTypeDis82:
				{
					labelPassword.Text = dictionary.Text("Hanna_sId_170125_103048");
					labelInfo.Text = dictionary.Text("Hanna_sId_170315_145651");
				}
				break;

				default:
				{
					labelPassword.Text = dictionary.Text("6250");
					// With the default limits {0} becomes 6 and {1} becomes 20.
					labelInfo.Text = dictionary.Text("Hanna_sId_150520_110512").Replace("{0}", passwordLenMin.ToString()).Replace("{1}", passwordLenMax.ToString());
				}
				break;
			}
		}


		// ----------------------
		private bool checkPassword(string sPassword)
		{
			// Example with the default limits: 3 characters fails, 20 passes, 21 fails.
			if ((sPassword.Length < passwordLenMin) ||
				(sPassword.Length > passwordLenMax))
				return false;

			if (bOnlyDigitsAllowed)
			{
				try
				{
					// The parse serves only as a digit check; any exception makes the password
					// invalid.
					uint i = UInt32.Parse(sPassword);
				}
				catch
				{
					return false;
				}
			}		
			return true;
		}
		#endregion
		// ----------------------------------------------------------------------



		private void textBoxPassword_TextChanged(object sender, EventArgs e)
		{
			// Also runs for the programmatic Text assignment in addFdtAxInit.
			if (checkPassword(textBoxPassword.Text))
			{
				pictureBoxEditState.Image = imageListEditState.Images[(int)imgState_e.modified];
				cmdOk.Enabled = true;
			}
			else
			{
				pictureBoxEditState.Image = imageListEditState.Images[(int)imgState_e.error];
				cmdOk.Enabled = false;
			}
		}

		private void textBoxPassword_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Key code 13 is Enter; Ctrl+Enter and Alt+Enter are ignored, and the enabled OK
			// button stands for a currently valid password.
			if ((e.KeyValue == 13) && (!e.Control) && (!e.Alt) && (cmdOk.Enabled))
			{
				acceptAndClose();
			}
		}

		// ----------------------
		private void textBoxPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (bOnlyDigitsAllowed)
			{
				// Compares against ASCII '0' to '9', Enter and Backspace; any other key is
				// swallowed by setting Handled.
				byte c = (byte)e.KeyChar;
				if (((c < 0x30) || (c > 0x39)) &&	// '0'...'9'
					(c != 0x0d) &&		// Return
					(c != 0x08))		// Backspace
				{
					e.Handled = true;
					return;
				}
			}
		}

		private void acceptAndClose()
		{
			// Disabling OK first also blocks the Enter path in textBoxPassword_KeyUp from
			// repeating the accept.
			cmdOk.Enabled = false;
			cmdCancel.Enabled = false;
			domPasswordInputBoxData.SelectSingleNode("/PasswordInputBox").Attributes.GetNamedItem("value").Value = textBoxPassword.Text;
			domPasswordInputBoxData.SelectSingleNode("/PasswordInputBox").Attributes.GetNamedItem("save").Value = "1";
			// This state is what addFdtAxPrepareToRelease later reports as "inputDone".
			domPasswordInputBoxData.SelectSingleNode("/PasswordInputBox").Attributes.GetNamedItem("state").Value = "inputDone_closeWindow";
			closeUIRequest();
		}

		private void cmdOk_Click(object sender, EventArgs e)
		{
			acceptAndClose();
		}


		// -------------------------
		private void cmdCancel_Click(object sender, EventArgs e)
		{
			// Leaves the XML record untouched, so its state is reported as "canceled" at release.
			cmdOk.Enabled = false;
			cmdCancel.Enabled = false;
			closeUIRequest();
		}
	}
}
