/*
 * Shows a small service password panel. On OK or Enter, checkPW asks
 * VendorSpecifics.Service.CheckServicePw; on success it sends a service flag message with value
 * "1" to the business object and the panel requests close, otherwise a message box is shown and
 * the panel stays open. A LoadXmlException during the check is reported with its file name. The
 * Paint handler gives the control focus once after each addFdtAxInit.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
	/// <summary>
	/// Summary description for ServiceLogin.
	/// </summary>
	public class ServiceLogin : FdtControlBase
	{
		/// <summary>
		/// Set by addFdtAxInit and cleared on the first paint that finds the control unfocused, so
		/// Focus is called at most once per init.
		/// </summary>
		private bool bFirstTime;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtPw;
		private System.ComponentModel.Container components = null;


		// ----------------------------------------------------------------------
		#region constructor/destructor
		// ----------------------------------------------------------------------

		// ----------------------
		public ServiceLogin()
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



		// ----------------------------------------------------------------------
		#region visual studio component
		// ----------------------------------------------------------------------
		
		// ----------------------
		private void InitializeComponent()
		{
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.txtPw = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cmdOk
			// 
			this.cmdOk.Enabled = false;
			this.cmdOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOk.Location = new System.Drawing.Point(96, 48);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(72, 24);
			this.cmdOk.TabIndex = 2;
			this.cmdOk.Text = "OK";
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(176, 48);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(72, 24);
			this.cmdCancel.TabIndex = 1;
			this.cmdCancel.Text = "Abbrechen";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// txtPw
			// 
			this.txtPw.Location = new System.Drawing.Point(96, 16);
			this.txtPw.Name = "txtPw";
			this.txtPw.PasswordChar = '*';
			this.txtPw.Size = new System.Drawing.Size(152, 20);
			this.txtPw.TabIndex = 0;
			this.txtPw.Text = "";
			this.txtPw.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPw_KeyPress);
			this.txtPw.TextChanged += new System.EventHandler(this.txtPw_TextChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(51, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Passwort";
			// 
			// ServiceLogin
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtPw);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOk);
			this.Name = "ServiceLogin";
			this.Size = new System.Drawing.Size(256, 80);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ServiceLogin_Paint);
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
			// Uses the same dictionary keys as PasswordLogin for the password label, Cancel and
			// OK.
			label1.Text = dictionary.Text("6250");
			cmdCancel.Text = dictionary.Text("12");
			cmdOk.Text = dictionary.Text("5");

			// flag the first time
			bFirstTime = true;

			return true;
		}
		#endregion
		// ----------------------------------------------------------------------





		// ----------------------------------------------------------------------
		#region internal functions
		// ----------------------------------------------------------------------

		// -------------------------
		private bool checkPW(string pw)
		{
			// Returns true only when CheckServicePw accepts the text; a rejection or
			// LoadXmlException shows a box and returns false, and any other exception propagates
			// to the caller.
			try
			{
				// check if valid service PW
				if (VendorSpecifics.Service.CheckServicePw(pw))
				{
					// set zalvaren service flag
					sendMessageToBo("SetZalvarenService", "1");
					// return true / password correct
					return true;
				}
				else
				{
					// The text box keeps its content so the user can retry.
					context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("29002"));
					return false;
				}
			}
			catch(VendorSpecifics.LoadXmlException ex)
			{
				context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("Jonas_sId_50", ex.FileName));
				return false;
			}
		}
		#endregion
		// ----------------------------------------------------------------------




		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			// On a false result the panel stays open.
			if (checkPW(txtPw.Text))
				closeUIRequest();
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel closes without sending the service flag message.
			closeUIRequest();	
		}

		private void txtPw_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Char 13 is Enter; this runs the same check as OK regardless of whether OK is
			// enabled.
			if (e.KeyChar == (char)13)
			{
				if (checkPW(txtPw.Text))
					closeUIRequest();
			}
		}


		private void ServiceLogin_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Focuses the control itself rather than txtPw.
			if (!this.Focused && bFirstTime)
			{
				bFirstTime = false;
				this.Focus();
			}
		}


		// -------------------------
		private void txtPw_TextChanged(object sender, EventArgs e)
		{
			// Any change, including deleting all text, enables OK; no length check happens here.
			cmdOk.Enabled = true;
		}
	}
}
