/*
 * Lays out a grid of text cells as a vertical stack of row controls, each row owning its own
 * cells. Init builds the rows, and rearrange stacks them from the top with a 4-pixel gap,
 * stretches each to the table width and records the total height in OriginalHeight. Row-height
 * setters change every cell in a row and then call rearrange, while column setters reach the same
 * column in every row. Cell and SetToolTip forward to one row, returning null or doing nothing for
 * indices at or past the count.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl
{
	public class SimpleTable : UserControl
	{
		private SimpleTableRow[]	row;
		private int					rows;
		private int					cols;
		private int					originalHeight;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SimpleTable()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			rows = 0;
			cols = 0;
			originalHeight = 0;
			// An empty array lets rearrange and the resize handler run safely before Init.
			row = new SimpleTableRow[0];
		}

		#region disposing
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
			// 
			// SimpleTable
			// 
			this.Name = "SimpleTable";
			this.Resize += new System.EventHandler(SimpleTable_Resize);

		}
		#endregion

		public int Rows { get { return rows; } }
		public int Cols { get { return cols; } }
		public int OriginalHeight { get { return originalHeight; } }
		
		/// <summary>
		/// Arguments come columns first, then rows, the same order Cell takes.
		/// </summary>
		public void Init(int cols, int rows)
		{
			this.rows = rows;
			this.cols = cols;
			row = new SimpleTableRow[rows];
			for (int i=0; i<rows; i++)
			{
				row[i] = new SimpleTableRow(cols);
				row[i].Name = "row" + i.ToString();
				Controls.Add(row[i]);
			}
			rearrange();
		}

		/// <summary>
		/// Three rows 24 pixels high get tops 0, 28 and 56, and originalHeight becomes 84.
		/// </summary>
		private void rearrange()
		{
			int top = 0;
			for (int i=0; i<row.Length; i++)
			{
				row[i].Top = top; 
				top += (row[i].Height + 4);
				row[i].Width = this.Width;
			}
			originalHeight = top;
		}

		public void RowHeight(int height)
		{
			for (int i=0; i<row.Length; i++)
				rowHeight(i, height);
			rearrange();
		}

		public void RowHeight(int row, int height)
		{
			rowHeight(row, height);
			rearrange();
		}
		/// <summary>
		/// Leaves out rearrange so that RowHeight(height) restacks once after every row is set.
		/// </summary>
		private void rowHeight(int row, int height)
		{
			if (row < this.row.Length)
			{
				for (int i=0; i < this.row[row].Cols; i++)
					this.row[row].Cell(i).Height = height;
			}
		}

		/// <summary>
		/// Only horizontal geometry changes here and in ColLeft, so no restack is needed.
		/// </summary>
		public void ColWidth(int col, int width)
		{
			for (int i=0; i<row.Length; i++)
			{
				if (col < row[i].Cols)
					row[i].Cell(col).Width = width;
			}
		}

		public void ColLeft(int col, int left)
		{
			for (int i=0; i<row.Length; i++)
			{
				if (col < row[i].Cols)
					row[i].Cell(col).Left = left;
			}
		}

		public TruncLabel Cell(int col, int row)
		{
			if (row < this.row.Length)
			{
				if (col < this.row[row].Cols)
					return this.row[row].Cell(col);
				else
					return null;
			}
			else
				return null;
		}

		public void SetToolTip(int col, int row, string text)
		{
			if (row < this.row.Length)
			{
				this.row[row].SetToolTip(col,text);
			}
		}

		/// <summary>
		/// Only widths follow the table; tops and OriginalHeight stay as rearrange left them.
		/// </summary>
		private void SimpleTable_Resize(object sender, System.EventArgs e)
		{
			for (int i=0; i<row.Length; i++)
			{
				row[i].Width = this.Width;
			}
		}
	}
}
