/*
 * A wizard page that shows a picture from the DTM's bitmap folder and hosts an embedded
 * TrendConfig control, which does the actual work. initPage loads the picture, reads the block
 * number from the step and passes it with the page argument to the embedded control. ValidatePage
 * returns whatever that control reports. On resize the control is moved to follow the field
 * column.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for TrendModus.
	/// </summary>
	public class TrendModus : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase
	{
		/// <summary>
		/// Block number parsed in initPage and handed to the embedded control.
		/// </summary>
		private int tbNo;

		private System.ComponentModel.Container components = null;
		private TrendConfig trendConfig1;
		private System.Windows.Forms.PictureBox pictureHd;

		public TrendModus()
		{
			// This call is required by the Windows.Forms Designer
			InitializeComponent();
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.trendConfig1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.TrendConfig();
			this.pictureHd = new System.Windows.Forms.PictureBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureHd);
			this.panelPicture.Name = "panelPicture";
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.trendConfig1);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 286);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// trendConfig1
			// 
			this.trendConfig1.Location = new System.Drawing.Point(0, 0);
			this.trendConfig1.Name = "trendConfig1";
			this.trendConfig1.Size = new System.Drawing.Size(464, 256);
			this.trendConfig1.TabIndex = 0;
			// 
			// pictureHd
			// 
			this.pictureHd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureHd.Location = new System.Drawing.Point(16, 16);
			this.pictureHd.Name = "pictureHd";
			this.pictureHd.Size = new System.Drawing.Size(568, 176);
			this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureHd.TabIndex = 0;
			this.pictureHd.TabStop = false;
			// 
			// TrendModus
			// 
			this.Name = "TrendModus";
			this.Size = new System.Drawing.Size(592, 504);
			this.Resize += new System.EventHandler(this.TrendModus_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		public override bool ValidatePage()
		{
			bool isValid = this.trendConfig1.ValidatePage();
			return isValid;
		}


		protected override bool initPage()
		{
			this.minimumSize = new System.Drawing.Size(592, 450);

			this.pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgXX_TrendStartStop.png");

			MetScanPrMethods func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

			// int.Parse throws if BlockNo is not numeric, so the page does not initialise.
			this.tbNo = int.Parse(step.BlockNo);
			// The page's init result is the embedded control's result, so a false return there
			// fails this page too.
			bool ret = trendConfig1.initPage(arg, tbNo);
			return ret;
		}


		private void TrendModus_Resize(object sender, System.EventArgs e)
		{
			int embeddedWidth = SpecialPage.EmbeddedControlWidth(Width);
			int[] tabPos = sgBaseControl.GetTabPositions(embeddedWidth, 24);

			int left = tabPos[1] + SpecialPage.FieldsMarginLeft;		 
			
			// Sits 16 px left of the field column that TrendType places its labels at, computed
			// the same way.
			this.trendConfig1.Left = left - 16;
		}

	}
}
