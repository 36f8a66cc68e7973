/*
 * An edit page for two adjustment heights of a tank, H1 and H2, shown as two float text boxes
 * whose values are written back into the tank on every change. AddInitialization fills labels,
 * values and units from the tank and the text provider, then reports validity. Each ValueChanged
 * event goes through readControls, which parses both boxes, raises the change notification and
 * recomputes validity. The fields tank, dictionary, label, highlight and picturePath are inherited
 * from TankEditBase.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	public class TankEditAdjustment : TankEditBase
	{
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox txtMax;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox txtMin;
		private System.Windows.Forms.Label labelInfo;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TankEditAdjustment()
		{
			InitializeComponent();
		}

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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtMax = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.txtMin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.labelInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtMax
			// 
			this.txtMax.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtMax.CurrentUnit = "";
			this.txtMax.CurrentValue = null;
			this.txtMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.mm6;
			this.txtMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FloatPoint;
			this.txtMax.FormatInfo = 0;
			this.txtMax.HelpLink = null;
			this.txtMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.level1;
			this.txtMax.Label = "Max Abgleich";
			this.txtMax.Location = new System.Drawing.Point(0, 12);
			this.txtMax.Name = "txtMax";
			this.txtMax.Readonly = false;
			this.txtMax.Size = new System.Drawing.Size(618, 24);
			this.txtMax.State = ZALVAREN.EddDtmSuite.sgControls.State.NotSet;
			this.txtMax.TabIndex = 0;
			this.txtMax.ToolTip = null;
			this.txtMax.ToolTipStatus = null;
			this.txtMax.ValueChanged += new System.EventHandler(this.txtMax_ValueChanged);
			// 
			// txtMin
			// 
			this.txtMin.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtMin.CurrentUnit = "";
			this.txtMin.CurrentValue = null;
			this.txtMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.mm6;
			this.txtMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FloatPoint;
			this.txtMin.FormatInfo = 0;
			this.txtMin.HelpLink = null;
			this.txtMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.level1;
			this.txtMin.Label = "Min Abgleich";
			this.txtMin.Location = new System.Drawing.Point(0, 42);
			this.txtMin.Name = "txtMin";
			this.txtMin.Readonly = false;
			this.txtMin.Size = new System.Drawing.Size(618, 24);
			this.txtMin.State = ZALVAREN.EddDtmSuite.sgControls.State.NotSet;
			this.txtMin.TabIndex = 1;
			this.txtMin.ToolTip = null;
			this.txtMin.ToolTipStatus = null;
			this.txtMin.ValueChanged += new System.EventHandler(this.txtMin_ValueChanged);
			// 
			// labelInfo
			// 
			this.labelInfo.Location = new System.Drawing.Point(30, 90);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(558, 60);
			this.labelInfo.TabIndex = 2;
			this.labelInfo.Text = "label1";
			// 
			// TankEditAdjustment
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.txtMin);
			this.Controls.Add(this.txtMax);
			this.Name = "TankEditAdjustment";
			this.Resize += new System.EventHandler(this.TankEditAdjustment_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Both boxes use the same text id with a different argument, H1 for max and H2 for min.
		/// Tag holds the name of the tank property each box edits. The final showErrorStatus
		/// reports validity before any edit is made.
		/// </summary>
		protected override void AddInitialization()
		{
			label = dictionary.Text("alex_sId_197");
			highlight = "adjustment";
			txtMax.Label = dictionary.Text("alex_sId_196", "H1");
			txtMin.Label = dictionary.Text("alex_sId_196", "H2");
			txtMax.CurrentValue = tank.AbglHe_100.ToString();
			txtMin.CurrentValue = tank.AbglHe_0.ToString();
			txtMax.CurrentUnit = tank.Unit;
			txtMin.CurrentUnit = tank.Unit;
			txtMax.Tag = "AbglHe_100";
			txtMin.Tag = "AbglHe_0";

			labelInfo.Text = dictionary.Text("alex_sId_198");
			showErrorStatus();
		}

		/// <summary>
		/// Loads the page picture from picturePath. If loading throws, the error is written to the
		/// debugger log and a blank 10 by 10 bitmap is returned, so callers always receive a
		/// bitmap.
		/// </summary>
		public override Bitmap GetBitmap()
		{
			string fileName = picturePath + "tankAbglSt.png";
			Bitmap bitmap;
			try 
			{
				bitmap = new Bitmap(fileName);
			} 
			catch (Exception e) 
			{
				System.Diagnostics.Debugger.Log(0,"err", fileName + " error" + e.Message + e.StackTrace);
				return new Bitmap(10,10);
			}
			return bitmap;
		}

		/// <summary>
		/// Both values are parsed on every change, not only the one that was edited, so the tank
		/// matches both boxes after each edit.
		/// </summary>
		private void readControls()
		{
			tank.AbglHe_100 = DtmMethodsBase.DoubleParse(txtMax.CurrentValue);
			tank.AbglHe_0 = DtmMethodsBase.DoubleParse(txtMin.CurrentValue);

			SendOnChanged();
			showErrorStatus();
		}

		/// <summary>
		/// Validity is the AND of both boxes. Because &amp;= on bool does not short-circuit, both
		/// setErrorStatus calls still run and each box shows its own status.
		/// </summary>
		private void showErrorStatus()
		{
			bool valid = true;
			valid &= setErrorStatus(txtMax);
			valid &= setErrorStatus(txtMin);

			sendOnValidation(valid);
		}

		private void txtMax_ValueChanged(object sender, System.EventArgs e)
		{
			readControls();
		}


		private void txtMin_ValueChanged(object sender, System.EventArgs e)
		{
			readControls();
		}

		/// <summary>
		/// Moves the info label to the second tab position computed from the text box size, so it
		/// stays aligned with the boxes when the page is resized.
		/// </summary>
		private void TankEditAdjustment_Resize(object sender, System.EventArgs e)
		{
			int[] tabPos = sgBaseControl.GetTabPositions(txtMax.Width, txtMax.Height);
			labelInfo.Left = tabPos[1];
		}

	}
}
