using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl
{
	public class SimpleTableRow : UserControl
	{
		private TruncLabel[]		cell;
		private int					cols;
		/// <summary>
		/// Created in the components container, so it is disposed together with the row.
		/// </summary>
		private System.Windows.Forms.ToolTip toolTip1;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Places the cells left to right from 0 with a 5 pixel gap, spaced by each cell's default
		/// width.
		/// </summary>
		public SimpleTableRow(int cols)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.cols = cols;
			int left = 0;
			cell = new TruncLabel[cols];
			for (int i=0; i<cols; i++)
			{
				cell[i] = new TruncLabel();
				Controls.Add(cell[i]);
				cell[i].Name = "cell" + i.ToString();
				cell[i].Left = left;
				left += cell[i].Width + 5;
			}
		}

		#region disposing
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

		#region Windows.Forms Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			// 
			// SimpleTableRow
			// 
			this.Name = "SimpleTableRow";
			this.Size = new System.Drawing.Size(288, 24);
		}
		#endregion

		public int Cols { get { return cols; } }

		/// <summary>
		/// Returns null when col is past the last cell.
		/// </summary>
		public TruncLabel Cell(int col)
		{
			if (col < cell.Length)
				return cell[col];
			else
				return null;
		}

		/// <summary>
		/// One tooltip serves every cell of the row. A column past the last cell is ignored.
		/// </summary>
		public void SetToolTip(int col, string text)
		{
			if (col < cell.Length)
				toolTip1.SetToolTip(cell[col],text);
		}
	}
}
