/*
 * Builds a vertical stack of read-only sgTextBox rows at run time. InitTable disposes any previous
 * rows, creates rowCount new ones spaced 3 px apart, and sets minimalHeight to the total stack
 * height. The setters address rows by index and ignore indexes out of range.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;


namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page
{
	/// <summary>
	/// Summary description for DiagPageTableSg.
	/// </summary>
	public class DiagPageTableSg : ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.ExListPageBase
	{
		#region Fields
        /// <summary>
        /// Empty until InitTable, so before that every setter does nothing and RowCount is 0.
        /// </summary>
        sgTextBox[]		rows;

        private System.ComponentModel.Container components = null;

		#endregion

		#region constructor

		public DiagPageTableSg()
		{
			InitializeComponent();
			this.rows = new sgTextBox[0];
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
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Each call replaces all rows. For example, two rows 24 px tall sit at tops 8 and 35, and
		/// minimalHeight becomes 62.
		/// </summary>
		public void InitTable(int rowCount)
		{
			foreach (sgTextBox old in this.rows)
			{
				this.Controls.Remove(old);
				// Old rows are taken off the page and disposed before the array is replaced.
				old.Dispose();
			}
			this.rows = new sgTextBox[rowCount];		
			int top = 8;
			int left = 4;
			for (int i=0;i<rows.Length;i++)
			{
				sgTextBox tb = new sgTextBox(Format.STRING, 1000);
				this.Controls.Add(tb);
				tb.Format=Format.READONLY;
				tb.Left = left;
				tb.Top = top;
				// Rows fill the page width minus 4 px on each side, and the right anchor makes
				// them stretch when the page is resized.
				tb.Width = Width - 2*left;
                tb.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				tb.Readonly = true;
				// Placeholder label and value shown until SetValue writes real ones.
				tb.Label = "Test";
				tb.CurrentValue = "---";
				tb.BackColor=Color.FromArgb(230,230,230);
				tb.Indent = Indent.None;
				tb.EditSize = EditSize.M;
				// Layout is recalculated before tb.Height is read for the next row's top.
				tb.RecalcLayout();
				rows[i] = tb;
				top += tb.Height+3;
			}
			// The value includes the 3 px gap after the last row.
			minimalHeight = top;
		}

		public void SetValue(int row, string data)
		{
			if (row >= 0 && row < rows.Length)
			{
				rows[row].CurrentValue = data;
			}
		}
		
		public void SetValue(int row, string label, string data)
		{
			if (row >= 0 && row < rows.Length)
			{
				rows[row].Label = label;
				rows[row].CurrentValue = data;
			}
		}
		
		public void SetToolTip(int row, string text)
		{
			if (row >= 0 && row < rows.Length)
			{
				rows[row].ToolTip = text;
			}
		}

		public void SetForeColor(int row, Color color)
		{
			if (row >= 0 && row < rows.Length)
			{
				rows[row].ValueForeColor = color;
			}
		}

		public void SetVisible(int row, bool data)
		{
			if (row >= 0 && row < rows.Length)
			{
				rows[row].Visible = data;
			}
		}

		public int RowCount
		{
			get
				{
				return this.rows.Length;
				}
		}
	}
}
