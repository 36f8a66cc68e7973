using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Diagnose;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ExListControl
{
	/// <summary>
	/// Diagnostic page that hosts an error list view. Labels and entries are passed straight
	/// through to that view.
	/// </summary>
	public class DiagPageErrorList : ExListPageBase
	{
		#region private data

		private ZALVAREN.EddDtmSuite.Runtime.GUI.Diagnose.ErrorListView diagPageErrorList;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		public DiagPageErrorList()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			diagPageErrorList = new ZALVAREN.EddDtmSuite.Runtime.GUI.Diagnose.ErrorListView();
			diagPageErrorList.Visible = true;
			diagPageErrorList.Top = 1;
			diagPageErrorList.Left = 8;
			diagPageErrorList.Height = this.Height - 2;
			diagPageErrorList.Width = this.Width - 16;
			// The size comes from the page's size at construction, leaving 1 pixel above and below
			// and 8 on each side. Anchoring on all four edges keeps those margins when the page
			// resizes.
			diagPageErrorList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(diagPageErrorList);

			// let the base know how high this page wants to be
			minimalHeight = diagPageErrorList.StandardRowHeight * 6;
		}
		public void SetLabels(string detail, string reason, string action)
		{
			diagPageErrorList.SetLabels(detail, reason, action);
		}
		public void SetErrorList(List<ErrorInfo> errorInfo)
		{
			diagPageErrorList.SetErrorList(errorInfo);
		}
		#region Dispose
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// DiagPageErrorList
			// 
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DiagPageErrorList";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
