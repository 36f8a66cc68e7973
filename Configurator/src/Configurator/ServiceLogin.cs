/*
 * A fixed-size modal password dialog for the configurator's service mode. The constructor builds
 * and lays out the controls, and SetDictionary can swap the captions for translated texts. After
 * the dialog closes, the caller asks PasswordAccepted whether the typed text passes
 * VendorSpecifics.Service.CheckServicePw. The OK and Cancel buttons only set the dialog result, so
 * closing with OK does not itself check the password.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace Configurator
{
	/// <summary>
	/// Password dialog of the configurator for the service mode; the password is checked by
	/// VendorSpecifics.Service like the DTM's own service login panel.
	/// </summary>
	public class ServiceLogin : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtPw;

		public ServiceLogin()
		{
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.txtPw = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// These DialogResult values, together with AcceptButton and CancelButton below, let
			// Enter and Escape close the dialog as OK or Cancel without any click handlers.
			this.cmdOk.DialogResult = DialogResult.OK;
			this.cmdOk.Location = new System.Drawing.Point(96, 48);
			this.cmdOk.Size = new System.Drawing.Size(72, 24);
			this.cmdOk.TabIndex = 1;
			this.cmdOk.Text = "OK";
			this.cmdCancel.DialogResult = DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(176, 48);
			this.cmdCancel.Size = new System.Drawing.Size(72, 24);
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "Abbrechen";
			this.txtPw.Location = new System.Drawing.Point(96, 16);
			// Only the display is masked; txtPw.Text still holds the plain text that
			// PasswordAccepted checks.
			this.txtPw.PasswordChar = '*';
			this.txtPw.Size = new System.Drawing.Size(152, 20);
			// Tab index 0 gives the password box the first place in the tab order, ahead of OK and
			// Cancel.
			this.txtPw.TabIndex = 0;
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Text = "Passwort";
			this.AcceptButton = this.cmdOk;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(256, 80);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtPw);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOk);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.Text = "Service";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Translates the captions; without a dictionary the German texts stay.
		/// </summary>
		public void SetDictionary(TextProvider dictionary)
		{
			if (dictionary != null)
			{
				label1.Text = dictionary.Text("6250");
				cmdCancel.Text = dictionary.Text("12");
				cmdOk.Text = dictionary.Text("5");
			}
		}

		/// <summary>
		/// True when the entered password is the service password.
		/// </summary>
		public bool PasswordAccepted()
		{
			// Nothing is cached, so each call checks the text currently in the box.
			return VendorSpecifics.Service.CheckServicePw(txtPw.Text);
		}
	}
}
