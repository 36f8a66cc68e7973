using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl
{
	/// <summary>
	/// Die Standardlampen für die Statusausgabe
	/// </summary>
	public class NamurIcons
	{
		public NamurIcons()
		{

		}

		/// <summary>
		/// Gibt das Icon für das Symbol zurück
		/// </summary>
		/// <param name="iSymbol"></param>
		/// <returns></returns>
		public static Image GetNamurIcon(int iSymbol)
		{
			Image img = null;
			// 0 and any value not listed return null.
			switch (iSymbol)
			{
				case 0:
					img = null;
					break;
				case 1:
	                            // A new Image is loaded on every call and belongs to the caller.
	                            // The resource stream is left open because GDI+ needs it for the
	                            // image's lifetime.
	                            img = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.deviceStat_1.gif"));
					break;
				case 2:
	                            img = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.deviceStat_2.gif"));
					break;
				case 3:
	                            img = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.deviceStat_3.gif"));
					break;
				case 4:
					img = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.deviceStat_4.gif"));
					break;
				case 5:
					img = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.deviceStat_5.gif"));
					break;
			}
			return img;
		}
	}

	/// <summary>
	/// Ein Label das sich selbst abschneidet wenn der Text zu lang wird. 
	/// Wenn der Text nicht ganz angezeigt wird kommt ein Tooltip mit dem gesamten Text.
	/// </summary>
	public class TruncLabel : System.Windows.Forms.Label
	{
		/// <summary>
		/// Der Text der auf keinen Fall verloren gehen darf, wird vom Label abgeschnitten wenn der
		/// Platz nicht ausreicht.
		/// </summary>
		public new string Text
		{
			// Hides Label.Text. Code that reaches this control through a Label reference gets the
			// shortened text.
			get{ return fullText; }
			set
			{
				fullText = value;
				TruncateLabel();
			}
		}

		protected System.Windows.Forms.ToolTip toolTipControl;
		private System.ComponentModel.Container components = null;
		private string fullText = "";

		public TruncLabel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();     
			toolTipControl = new System.Windows.Forms.ToolTip(components);
			// Picks up any text the base constructor set.
			fullText = base.Text;
		}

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

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Schneide Text ab, wenn die Label-Breite nicht ausreicht und setze Tooltipp, falls
		/// etwas abgeschnitten werden muss.
		/// </summary>
		private void TruncateLabel()
		{
			Font currentFont = Font;
			Graphics ggg = this.CreateGraphics();
			string newText = fullText;

			// Always measured from fullText, so widening the label restores characters that were
			// cut before.
			int neededSize = (int) ggg.MeasureString(fullText, currentFont).Width;
			if (neededSize > this.Width)
			{
				// cut characters from end until necessary space is avalilable
				string currentText = fullText.Substring(0, fullText.Length - 1);
				// Drops one character at a time until the text plus "..." fits. If nothing fits,
				// only "..." is shown.
				while(currentText.Length > 0)
				{
					if (ggg.MeasureString(currentText + "...", currentFont).Width > this.Width)
						currentText = currentText.Substring(0, currentText.Length - 1);
					else
					{
						newText = currentText + "...";
						break;
					}
				}
				if (currentText.Length == 0)
					newText = "...";

				//set tooltip if some text isn't displayed
				toolTipControl.SetToolTip(this, fullText);
			}
			else
			{
				//remove tooltip if all text displayed
				toolTipControl.SetToolTip(this, "");
			}
			base.Text = newText;
		}

		/// <summary>
		/// Änderung an der Größe berücksichtigen.
		/// </summary>
		protected override void OnResize(EventArgs e) 
		{
			// Truncates before the base raises Resize, so handlers see the new text.
			TruncateLabel();
			base.OnResize(e);
		}
	}

	/// <summary>
	/// Graphischer Balken
	/// </summary>
	public class VBar : System.Windows.Forms.Control
	{
		double percent;
		private System.ComponentModel.Container components = null;

		public VBar()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			percent = 0;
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

		#region Custom Code
		private void InitializeComponent()
		{
			this.Size = new System.Drawing.Size(24, 150);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.vBar_Paint);

		}

		/// <summary>
		/// Wert in Prozent von minus 10% bis 110% einlesen.
		/// </summary>
		public double Percent
		{
			set
			{
				if (value != percent)
				{
					// Clamped to -10..110, the range the scale in vBar_Paint covers.
					if (value > 110) value = 110;
					if (value < -10) value = -10;
					percent = value;
					Invalidate();
				}
			}
			get{ return percent; }
		}

		/// <summary>
		/// Den Balken und die Quaderlinen zeichnen.
		/// </summary>
		private void vBar_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			Pen blackPen = new Pen(Color.Black );
			Pen grayPen = new Pen(Color.Gray );
			Brush fill1 = new SolidBrush(Color.Green);

			// 120 units span the height, from -10 to 110. With Height 150 the factor is 1.25.
			double factor = (double)Height / 120;
			double f = factor * percent;
			// Zero line, 10 units above the bottom. With Height 150 it is at y = 150 - 12 = 138.
			int pos = Height - (int)(factor * 10);

			// draw bar
			if (f > 0)
			{
				// Positive values grow upward from the zero line: 50% with Height 150 fills 62 px,
				// from y 76 to 138.
				e.Graphics.FillRectangle(fill1, 0, pos-(int)f, Width, (int)f);
			}
			else
			{
				// Negative values fill downward from the zero line.
				e.Graphics.FillRectangle(fill1, 0, pos, Width, (int)-f);
			}

			// frame
			e.Graphics.DrawRectangle(blackPen,0,0, Width - 1, Height - 1);

			// lines
			for (int w = 0 ; w <= 100; w+= 10)
			{
				int h = pos - (int) ( factor * w);
				int width = Width / 4;
				// Ticks every 10%. The 0 and 100 ticks span the full width, 50 spans half, the
				// others a quarter.
				if (w == 0 || w == 100) width = Width - 1;
				if (w == 50) width = Width / 2;
				e.Graphics.DrawLine(grayPen, 0, h, width, h);
			}
		}
		#endregion Custom Code
	}
}
