/*
 * Extends compactMsValDisplay with a bold, centred "ONLINE" label placed on the inherited
 * panelOnline, and sets that label's text again each time the online view is refreshed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	public class compactMsValDisplayOnline : compactMsValDisplay
	{
		private System.Windows.Forms.Label labelOnline;
		private System.ComponentModel.Container components = null;

		public compactMsValDisplayOnline()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// InitializeComponent never creates a container, so components stays null here
				// unless something else assigns it.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelOnline = new System.Windows.Forms.Label();
			this.panelOnline.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelOnline
			// 
			this.panelOnline.Controls.Add(this.labelOnline);
			this.panelOnline.Name = "panelOnline";
			this.panelOnline.Size = new System.Drawing.Size(160, 82);
			this.panelOnline.Controls.SetChildIndex(this.labelOnline, 0);
			this.panelOnline.Controls.SetChildIndex(this.labelInfo, 0);
			// 
			// labelInfo
			// 
			this.labelInfo.Location = new System.Drawing.Point(8, 64);
			this.labelInfo.Name = "labelInfo";
			// 
			// labelOnline
			// 
			this.labelOnline.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelOnline.Location = new System.Drawing.Point(24, 24);
			this.labelOnline.Name = "labelOnline";
			this.labelOnline.Size = new System.Drawing.Size(96, 24);
			this.labelOnline.TabIndex = 1;
			this.labelOnline.Text = "ONLINE";
			this.labelOnline.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// compactMsValDisplayPR
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.Name = "compactMsValDisplayPR";
			this.Size = new System.Drawing.Size(160, 82);
			this.panelOnline.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion



		protected override void refreshOnline()
		{
			base.refreshOnline();
			// Runs after the base refresh, so the label reads "ONLINE" when the refresh returns.
			this.labelOnline.Text = "ONLINE";
		}

	} //--- class compactMsValDisplayOnline ---
} 
