using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN
{
	/// <summary>
	/// Step bar of the assistant pages: one field per step, the steps done and the current step
	/// drawn in their colours, the step text written beside the bar.
	/// </summary>
	public class VvoProgressBar : UserControl
	{
		private int steps = 8;
		private int stepValue;
		private Color activeColor = Color.Orange;
		private Color doneColor = Color.Green;

		public VvoProgressBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		/// <summary>Number of steps of the assistant (at least one).</summary>
		public int Steps
		{
			get { return steps; }
			set { steps = Math.Max(1, value); Invalidate(); }
		}

		/// <summary>Current step, counted from 1; 0 shows no step.</summary>
		public int StepValue
		{
			get { return stepValue; }
			set { stepValue = value; Invalidate(); }
		}

		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; Invalidate(); }
		}

		/// <summary>Sets the colours of the current step and of the steps done.</summary>
		public void SetOemColor(Color active, Color done)
		{
			activeColor = active;
			doneColor = done;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int barWidth = Width / 2;
			int fieldWidth = barWidth / steps;
			int top = 4, height = Height - 8;
			for (int i = 0; i < steps; i++)
			{
				Rectangle field = new Rectangle(4 + i * fieldWidth, top, fieldWidth - 4, height);
				Color color = (i + 1 < stepValue) ? doneColor : (i + 1 == stepValue ? activeColor : SystemColors.ControlLight);
				using (Brush brush = new SolidBrush(color))
					e.Graphics.FillRectangle(brush, field);
				e.Graphics.DrawRectangle(SystemPens.ControlDark, field);
			}
			TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(barWidth + 8, 0, Width - barWidth - 8, Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
		}
	}
}
