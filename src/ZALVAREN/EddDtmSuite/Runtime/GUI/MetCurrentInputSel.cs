/*
 * A wizard page where the user chooses between a current-input sensor and a HART sensor for one
 * measuring point, next to a picture that depends on the device type. initPage reads the FB
 * block's FbSourceBlock variable to preselect a radio button. ValidatePage writes the choice back
 * into the shared variable set, either through BlockBuilder or directly. Both methods look up the
 * FB block number from mstNo through MetScanPrMethods. mstNo holds the constructor default of 1
 * until initPage parses step.BlockNo.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.XPath;

using Microsoft.Win32;



using System.Runtime.Remoting;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// page MetCurrentInputSel
	/// </summary>
	public class MetCurrentInputSel : AssistentPageBase
	{
		#region Fields

		/// <summary>
		/// Item number of the measuring point, which selects the FB block. It is 1 until initPage
		/// parses step.BlockNo.
		/// </summary>
		private int mstNo;
		/// <summary>
		/// FbSourceBlock value read in initPage; it only decides which radio button starts checked.
		/// </summary>
		private int eb;
		private System.Windows.Forms.RadioButton rbHart;
		private System.Windows.Forms.RadioButton rbCurrent;
		private System.Windows.Forms.PictureBox pictureHd;
		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructors

		public MetCurrentInputSel()
		{
			InitializeComponent();
			mstNo = 1;
		}
		#endregion

		#region Dispose & InitializeComponent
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
		private void InitializeComponent()
		{
			this.rbHart = new System.Windows.Forms.RadioButton();
			this.rbCurrent = new System.Windows.Forms.RadioButton();
			this.pictureHd = new System.Windows.Forms.PictureBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add( this.pictureHd );
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size( 462, 196 );
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.rbHart);
			this.panelEdit.Controls.Add(this.rbCurrent);
			this.panelEdit.Location = new System.Drawing.Point(0, 228);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(462, 132);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(462, 32);
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// rbHart
			// 
			this.rbHart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbHart.Location = new System.Drawing.Point(30, 48);
			this.rbHart.Name = "rbHart";
			this.rbHart.Size = new System.Drawing.Size(272, 16);
			this.rbHart.TabIndex = 3;
			this.rbHart.Text = "HART Sensor verwenden";
			this.rbHart.CheckedChanged += new System.EventHandler(this.rbHart_CheckedChanged);
			// 
			// rbCurrent
			// 
			this.rbCurrent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbCurrent.Location = new System.Drawing.Point(30, 18);
			this.rbCurrent.Name = "rbCurrent";
			this.rbCurrent.Size = new System.Drawing.Size(272, 24);
			this.rbCurrent.TabIndex = 2;
			this.rbCurrent.Text = "4..20 mA Sensor verwenden";
			this.rbCurrent.CheckedChanged += new System.EventHandler(this.rbCurrent_CheckedChanged);
			// 
			// pictureHd
			// 
			this.pictureHd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pictureHd.Location = new System.Drawing.Point(12, 12);
			this.pictureHd.Name = "pictureHd";
			this.pictureHd.Size = new System.Drawing.Size(592, 200);
			this.pictureHd.SizeMode = PictureBoxSizeMode.CenterImage;
			this.pictureHd.TabIndex = 0;
			this.pictureHd.TabStop = false;
			// 
			// MetCurrentInputSel
			// 
			this.Name = "MetCurrentInputSel";
			this.Size = new System.Drawing.Size(462, 360);
			this.Resize += new System.EventHandler(this.MetCurrentInputSel_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region Validate & Init
		/// <summary>
		/// For current input, writes source 16 through BlockBuilder only if it is not already set,
		/// then resets the FB defaults if FbSensorType is not 10. For HART, sets FbSourceBlock to 1
		/// and clears EbSensorTypeSel of EB block 1. The page is always accepted.
		/// </summary>
		public override bool ValidatePage()
		{
			MetScanPrMethods m = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
			int fbBl = m.BlockNoFromItemNo(mstNo, "FB", "", arg.Context.DeviceTypeId) ;
			bool result = true;
			if (rbCurrent.Checked)
			{
				if(arg.Variables.GetVariable("FbSourceBlock", "FB", fbBl).ValueInt != 16)
				{
					BlockBuilder.SetEbSensorType(16, mstNo, 0, 0, 0, 0, arg.Variables);
				}

				if(arg.Variables.GetVariable("FbSensorType", "FB", fbBl).ValueInt != 10)
				{
					BlockBuilder.SetMstDefaultValues(fbBl, arg.Variables);
				}
			}
			else
			{
				// If the source is already 1, nothing is written, so an existing EbSensorTypeSel
				// value is kept.
				if(arg.Variables.GetVariable("FbSourceBlock", "FB", fbBl).ValueInt == 1)
					return result;
				arg.Variables.GetVariable("FbSourceBlock", "FB", fbBl).ValueInt = 1;
				arg.Variables.GetVariable("EbSensorTypeSel" , "EB", 1).ValueInt = 0;
			}
			return result;
		}

		protected override bool initPage()
		{
			minimumSize = new System.Drawing.Size(462, 360);
			// int.Parse throws if BlockNo is not an integer string.
			mstNo = int.Parse(step.BlockNo);

			panelHeader.Visible = true;

			labelHeader.Text = arg.Dictionary.Text("6092");
			rbCurrent.Text = arg.Dictionary.Text("sId_54");
			rbHart.Text = arg.Dictionary.Text("6091");

            if (arg.Context.DeviceTypeId == "160391" ||
                arg.Context.DeviceTypeId == "161391")
            {
				pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgMET391_Eingang.png");
			}
			else
			{
				pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgMET6xx_Eingang.png");
			}
			MetScanPrMethods m = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
			int fbBl = m.BlockNoFromItemNo(mstNo, "FB", "", arg.Context.DeviceTypeId) ;
			eb = arg.Variables.GetVariable("FbSourceBlock", "FB", fbBl).ValueInt;
			// Any value other than 16 preselects HART.
			if (eb == 16)
			{
				rbCurrent.Checked = true;
			}
			else
			{
				rbHart.Checked = true;
			}
			return true;
		}
		#endregion

		#region EventHandler

		private void rbCurrent_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void rbHart_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void MetCurrentInputSel_Resize(object sender, System.EventArgs e)
		{
			// Both buttons take the second tab stop plus the page's left field margin, so they
			// stay lined up as the width changes.
			int embeddedControlWidth = SpecialPage.EmbeddedControlWidth(Width);
			int tabPos = sgControls.sgBaseControl.GetTabPositions(embeddedControlWidth, 24)[1] + SpecialPage.FieldsMarginLeft;
			rbCurrent.Left = tabPos;
			rbHart.Left = tabPos;
		}

		#endregion
	}
}
