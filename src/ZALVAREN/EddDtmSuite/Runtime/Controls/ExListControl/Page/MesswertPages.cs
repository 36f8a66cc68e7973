using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page
{
	/// <summary>
	/// Measured value page: one read-only row per item of the block, with value, unit and status
	/// symbol.
	/// </summary>
	public class MesswertPageTableSg2 : ExListPageBase
	{
		sgTextBox[] rows = new sgTextBox[0];

		/// <summary>One row per item of the block, labelled with the item's label; offline the rows are disabled.</summary>
		public void InitTable(MvItemInfoList block, bool online)
		{
			foreach (sgTextBox old in rows)
			{
				Controls.Remove(old);
				old.Dispose();
			}
			rows = new sgTextBox[block.Items.Count];
			int top = 8;
			int left = 4;
			for (int i = 0; i < rows.Length; i++)
			{
				sgTextBox tb = new sgTextBox(Format.STRING, 1000);
				Controls.Add(tb);
				tb.Format = Format.READONLY;
				tb.Left = left;
				tb.Top = top;
				tb.Width = Width - 2 * left;
				tb.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				tb.Readonly = true;
				tb.Label = block.Items[i].Label;
				tb.CurrentValue = "---";
				tb.BackColor = Color.FromArgb(230, 230, 230);
				tb.EditSize = EditSize.M;
				tb.Enabled = online;
				tb.RecalcLayout();
				rows[i] = tb;
				top += tb.Height + 3;
			}
			minimalHeight = top;
		}

		public void SetValue(int row, string data)
		{
			if (row >= 0 && row < rows.Length)
				rows[row].CurrentValue = data;
		}

		public void SetValue(int row, string label, string data)
		{
			if (row >= 0 && row < rows.Length)
			{
				rows[row].Label = label;
				rows[row].CurrentValue = data;
			}
		}

		/// <summary>Value with unit and status symbol; stateInfo is the symbol's tooltip.</summary>
		public void SetValue(int row, string label, string data, string unit, MeasValueStatusSymbol symbol, string stateInfo)
		{
			if (row >= 0 && row < rows.Length)
			{
				rows[row].Label = label;
				rows[row].CurrentValue = data;
				rows[row].CurrentUnit = unit;
				rows[row].MeasValueStatus = symbol;
				rows[row].MeasValueStatusSymbolInfo = stateInfo;
			}
		}

		public void SetToolTip(int row, string text)
		{
			if (row >= 0 && row < rows.Length)
				rows[row].ToolTip = text;
		}
	}

	/// <summary>
	/// Overview page of the measurement points: a label and a percent bar per point; a bar whose
	/// value is not valid is drawn grey.
	/// </summary>
	public class MesswertPageMet : ExListPageBase
	{
		private string[] labels = new string[0];
		private double[] values = new double[0];
		private bool[] status = new bool[0];
		private bool[] barEnabled = new bool[0];
		private const int rowHeight = 24;

		/// <summary>The bars look the same for every device type and need no texts.</summary>
		public MesswertPageMet(string deviceTypeId, TextProvider dictionary)
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		public void Init(string[] labels)
		{
			bool[] percentBarEnabled = new bool[labels.Length];
			for (int i = 0; i < labels.Length; i++) percentBarEnabled[i] = true;
			Init(labels, percentBarEnabled);
		}

		/// <summary>percentBarEnabled: per label whether its value is a percentage drawn as a bar; the others show only the value.</summary>
		public void Init(string[] labels, bool[] percentBarEnabled)
		{
			this.labels = labels;
			barEnabled = percentBarEnabled;
			values = new double[labels.Length];
			status = new bool[labels.Length];
			minimalHeight = 8 + labels.Length * rowHeight;
			Invalidate();
		}

		/// <summary>Values in percent (0..100), in the order of the labels.</summary>
		public void SetPercentBarValues(double[] values)
		{
			Array.Copy(values, this.values, Math.Min(values.Length, this.values.Length));
			Invalidate();
		}

		/// <summary>true where the value is valid.</summary>
		public void SetPercentBarStatus(bool[] status)
		{
			Array.Copy(status, this.status, Math.Min(status.Length, this.status.Length));
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int labelWidth = Width / 3;
			int barWidth = Width - labelWidth - 70;
			for (int i = 0; i < labels.Length; i++)
			{
				int top = 8 + i * rowHeight;
				TextRenderer.DrawText(e.Graphics, labels[i], Font, new Rectangle(4, top, labelWidth - 8, rowHeight - 4), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				Rectangle bar = new Rectangle(labelWidth, top + 4, Math.Max(barWidth, 1), rowHeight - 10);
				bool showBar = i < barEnabled.Length && barEnabled[i];
				if (showBar)
				{
					double percent = Math.Max(0, Math.Min(100, values[i]));
					using (Brush brush = new SolidBrush(status[i] ? Color.SteelBlue : Color.LightGray))
						e.Graphics.FillRectangle(brush, bar.X, bar.Y, (int)(bar.Width * percent / 100), bar.Height);
					e.Graphics.DrawRectangle(Pens.Gray, bar);
				}
				string text = !status[i] ? "---" : showBar ? values[i].ToString("0.0") + " %" : values[i].ToString("0.###");
				TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(bar.Right + 4, top, 66, rowHeight - 4), ForeColor, TextFormatFlags.VerticalCenter);
			}
		}
	}

	/// <summary>
	/// Page showing one picture file.
	/// </summary>
	public class MesswertPagePicture : ExListPageBase
	{
		private readonly PictureBox picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage };

		public MesswertPagePicture()
		{
			Controls.Add(picture);
		}

		/// <summary>Shows the picture file; a missing file leaves the page empty.</summary>
		public void ShowPicture(string file)
		{
			picture.Image = File.Exists(file) ? Image.FromFile(file) : null;
			minimalHeight = picture.Image != null ? picture.Image.Height + 8 : 0;
		}
	}
}

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.BarGraphH
{
	/// <summary>
	/// Horizontal bar of a loop current over the 4..20 mA range, with the value and unit.
	/// </summary>
	public class BargraphHCurrent : UserControl
	{
		private double currentValue = 4;
		private string unitStr = "mA";
		private Color barGraphColor = Color.Empty;

		public BargraphHCurrent()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
		}

		public double CurrentValue
		{
			get { return currentValue; }
			set { currentValue = value; Invalidate(); }
		}

		public string UnitStr
		{
			get { return unitStr; }
			set { unitStr = value; Invalidate(); }
		}

		/// <summary>Colour of the bar; Empty draws it in the system highlight colour.</summary>
		public Color BarGraphColor
		{
			get { return barGraphColor; }
			set { barGraphColor = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle bar = new Rectangle(4, 4, Math.Max(Width - 8, 1), Math.Max(Height / 2 - 4, 1));
			double fraction = Math.Max(0, Math.Min(1, (currentValue - 4) / 16));
			using (Brush brush = new SolidBrush(barGraphColor.IsEmpty ? SystemColors.Highlight : barGraphColor))
				e.Graphics.FillRectangle(brush, bar.X, bar.Y, (int)(bar.Width * fraction), bar.Height);
			e.Graphics.DrawRectangle(Pens.Gray, bar);
			TextRenderer.DrawText(e.Graphics, currentValue.ToString("0.000") + " " + unitStr, Font,
				new Rectangle(0, bar.Bottom + 2, Width, Height - bar.Bottom - 2), ForeColor, TextFormatFlags.HorizontalCenter);
		}
	}
}
