/*
 * Shows a two-column table of labels and values in a SimpleTable. InitTextTable sizes the table
 * and sets minimalHeight, and SetValue writes a row's label and value cells. The resize handler
 * keeps the value column at contentWidth and narrows the label column when space runs short.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page
{
	/// <summary>
	/// Summary description for DiagPageTable.
	/// </summary>
	public class DiagPageTable : ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.ExListPageBase
	{
		private SimpleTable simpleTable1;

		protected int marginLeft = 10;
		private int marginTop = 10;
		private int labelWidth = 200;
		private int labelHeight = 16;
		/// <summary>
		/// Fixed width of the value column (column 1), used by the resize handler.
		/// </summary>
		private int contentWidth = 80;

        private System.ComponentModel.IContainer components = null;

		public DiagPageTable()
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
			this.simpleTable1 = new SimpleTable();
			this.SuspendLayout();
			// 
			// simpleTable1
			// 
			this.simpleTable1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.simpleTable1.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.simpleTable1.Location = new System.Drawing.Point(10, 10);
			this.simpleTable1.Name = "simpleTable1";
			this.simpleTable1.Size = new System.Drawing.Size(268, 106);
			this.simpleTable1.TabIndex = 0;
			this.simpleTable1.Resize += new System.EventHandler(this.simpleTable1_Resize);
			// 
			// DiagPageTable
			// 
			this.Controls.Add(this.simpleTable1);
			this.DockPadding.All = 10;
			this.Name = "DiagPageTable";
			this.ResumeLayout(false);

		}
		#endregion

		#region public members

		/// <summary>
		/// Must run before SetValue, whose bounds check uses the row count set here. Column 0 holds
		/// labels and column 1 holds values.
		/// </summary>
		public void InitTextTable(int rows, int labelWidth, int labelHeight)
		{
			int top = marginTop;
			this.labelWidth = labelWidth;
			this.labelHeight = labelHeight;
			
			simpleTable1.Init(2, rows);
			simpleTable1.RowHeight(labelHeight);
			simpleTable1.Left = this.marginLeft;
			// Leaves marginLeft on the left and 5 px on the right.
			simpleTable1.Width = this.Width - marginLeft - 5;


			// The page's minimum height follows the table's OriginalHeight plus 8 px.
			minimalHeight = simpleTable1.OriginalHeight + 8;
		}


		/// <summary>
		/// Indexes outside 0..Rows-1 are ignored. The value cell shows data, a space and unit, so
		/// an empty unit leaves a trailing space.
		/// </summary>
		public void SetValue(int index, string label, string data, string unit)
		{
			if (index<simpleTable1.Rows && index >= 0)
			{
				TruncLabel tl = simpleTable1.Cell(0, index);
				tl.Text = label;
				tl.TextAlign = ContentAlignment.MiddleLeft;
				tl = simpleTable1.Cell(1, index);
				tl.Text = data + " "+unit;
				tl.BorderStyle = BorderStyle.Fixed3D;
				tl.TextAlign = ContentAlignment.MiddleCenter;
			}
		}
		
		/// <summary>
		/// Same as the other overload but keeps the label cell's existing text.
		/// </summary>
		public void SetValue(int index, string data, string unit)
		{
			if (index<simpleTable1.Rows && index >= 0)
			{
				TruncLabel tl = simpleTable1.Cell(0, index);
				tl.TextAlign = ContentAlignment.MiddleLeft;
				tl = simpleTable1.Cell(1, index);
				tl.Text = data + " "+unit;
				tl.BorderStyle = BorderStyle.Fixed3D;
				tl.TextAlign = ContentAlignment.MiddleCenter;
			}
		}
		

		#endregion

		/// <summary>
		/// For a table width of 268 with labelWidth 200: 268-200-80-4 = -16 ≤ 0, so the label
		/// column shrinks to 268-80 = 188 and the value column sits at 188. At width 400, the label
		/// column keeps 200.
		/// </summary>
		private void simpleTable1_Resize(object sender, System.EventArgs e)
		{
			int w = labelWidth;
			simpleTable1.ColLeft(0, 0);

			if (simpleTable1.Width-labelWidth-contentWidth-4 <= 0)
			{
				w = simpleTable1.Width-contentWidth;
			}
			simpleTable1.ColWidth(0, w);
			
			simpleTable1.ColWidth(1, contentWidth);
			simpleTable1.ColLeft(1, w);

		}

		/// <summary>
		/// The tooltip goes on the value cell (column 1); only the upper row bound is checked here.
		/// </summary>
		public void SetToolTip(int row, string text)
		{
			if (row < simpleTable1.Rows)
			{
				simpleTable1.SetToolTip(1, row, text);
			}
		}
	}
}
