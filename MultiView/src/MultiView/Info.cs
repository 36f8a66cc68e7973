using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;

namespace MultiView
{
	/// <summary>
	/// Info dialog of the MultiViewer: program, DTM collection version and vendor.
	/// </summary>
	public class Info : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.Button buttonOk;

		public Info(DtmContext context)
		{
			this.labelInfo = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelInfo.Location = new System.Drawing.Point(12, 12);
			this.labelInfo.Size = new System.Drawing.Size(296, 100);
			this.buttonOk.DialogResult = DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(233, 120);
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.Text = "OK";
			this.AcceptButton = this.buttonOk;
			this.ClientSize = new System.Drawing.Size(320, 155);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.buttonOk);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Info";
			this.ResumeLayout(false);

			// The "\n" breaks put each part on its own line in the label.
			string sText = "MultiViewer\n\n" + context.DtmCollection + "\nVersion " + context.DtmVersion + " (" + context.DtmDate + ")";
			// A null DtmVendor leaves out the vendor lines instead of failing when FullName is
			// read.
			if (context.DtmVendor != null)
				sText += "\n\n" + context.DtmVendor.FullName + "\n" + context.DtmVendor.Copyright;
			labelInfo.Text = sText;
		}
	}
}
