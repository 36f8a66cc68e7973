/*
 * Draws a five-bar signal indicator in a picture box. SetSignalValue stores the value and validity
 * and invalidates the box. The paint handler then fills each bar whose threshold the value exceeds
 * and only outlines the rest, with bars growing taller from left to right.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page
{
	/// <summary>
	/// Summary description for DiagPageSignal.
	/// </summary>
	public class DiagPageSignal : ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.ExListPageBase
	{
		#region field
		private System.Windows.Forms.PictureBox pictureBoxSignal;

			/// <summary>
			/// Signal value compared against the bar thresholds in the paint handler; it starts at
			/// 0, so no bar is filled.
			/// </summary>
			int sv;
			bool validValue;
        private System.ComponentModel.Container components = null;

		#endregion
		#region constructor

		public DiagPageSignal()
		{
			InitializeComponent();
			// Matches the designer height of the page.
			minimalHeight = 114;
			sv = 0;
			validValue = true;
			
		}

		#endregion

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBoxSignal = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pictureBoxSignal
			// 
			this.pictureBoxSignal.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.pictureBoxSignal.Location = new System.Drawing.Point(78, 24);
			this.pictureBoxSignal.Name = "pictureBoxSignal";
			this.pictureBoxSignal.Size = new System.Drawing.Size(102, 66);
			this.pictureBoxSignal.TabIndex = 0;
			this.pictureBoxSignal.TabStop = false;
			this.pictureBoxSignal.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxSignal_Paint);
			// 
			// DiagPageSignal
			// 
			this.Controls.Add(this.pictureBoxSignal);
			this.Name = "DiagPageSignal";
			this.Size = new System.Drawing.Size(288, 114);
			this.ResumeLayout(false);

		}
		#endregion

		public void SetSignalValue(int sv, bool valid)
		{
			this.sv = sv;
			validValue = valid;
			pictureBoxSignal.Invalidate();
		}
		private void pictureBoxSignal_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// With the designer size 102x66: w = 20, h = (66-2)/5 = 12, bottom = 65.
			int w = pictureBoxSignal.Width/5;
			int h = (pictureBoxSignal.Height-2)/5;
			int bottom = pictureBoxSignal.Height-1;
			
			Pen pen1 = new Pen(Color.Black);
			Brush brush1 = new SolidBrush(Color.Black);
			
			g.Clear(Color.FromArgb(230,230,230));
			// Bar i is filled when sv > values[i]; for example, sv = 50 fills bars 0 to 2, and
			// only sv above 80 fills all five.
			int[] values = new int[5]{0,20,40,60,80};

			for (int i=0;i<5;i++)
			{
				if (sv > values[i]) 
				{
					// Bar i starts at x = i*w, is w-4 wide (leaving a 4 px gap) and (i+1)*h tall,
					// ending at bottom. With h = 12, bar 4 is 60 px tall.
					g.DrawRectangle(pen1, i*w, (bottom-(i+1)*h), w-4,(i+1)*h);
					g.FillRectangle(brush1, i*w, (bottom-(i+1)*h), w-4,(i+1)*h);
				}
				else
				{
					g.DrawRectangle(pen1, i*w, (bottom-(i+1)*h), w-4,(i+1)*h);
				}

			}

		}

	}
}
