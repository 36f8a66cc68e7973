using System.Drawing;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Provides a horizontal or vertical axis with or without grid and numbers.
	/// </summary>
	public abstract class TrendAxis
	{
		/// <summary>
		/// These static label texts are shared by every axis and can be replaced, for example to
		/// translate them.
		/// </summary>
		public static string sOffText = "OFF";
		public static string sOnText = "ON";
		public static string sOpenText = "Open";
		public static string sClosedText = "Closed";
		
		protected double min;
		protected double max;
		protected int startPos;
		protected ArrayList steps;
		/// <summary>
		/// Subclasses decide the orientation. Drawing and the pixel conversions treat any value
		/// other than 1 as horizontal.
		/// </summary>
		protected int orientation; // 0=horizontal, 1=vertical
		protected Rectangle graphArea;
		/// <summary>
		/// Set to 0 here; nothing in this class reads it.
		/// </summary>
		protected double pixelPerUnit;
		protected bool bVerticalText = false; // write text vertical, not horizontal
		protected bool b2ndTrendAxie; // Axie on the right side
		protected Color axieColor;
		
		protected Font fnt = new Font("Arial", 8);
        
		public TrendAxis()
		{
			steps = new ArrayList(0);
			min=0;
			max=0;
			startPos=0;
			pixelPerUnit=0;
			orientation=0;
			// A 1x1 area keeps PixelPos at 0 until Initialize provides a real area.
			graphArea = new Rectangle(0,0,1,1);
			b2ndTrendAxie = false;
			axieColor = Color.Black;
		}
		
		/// <summary>
		/// Min value of the axie
		/// </summary>
		public double Min
		{
			get
			{
				return min;
			}
			set
			{
				min = value;
			}
		}
		
		/// <summary>
		/// Max value of the axie
		/// </summary>
		public double Max
		{
			get
			{
				return max;
			}
			set
			{
				max = value;
			}
		}
		
		/// <summary>
		/// Calculates the steps in axie depending on axie length and gr space
		/// and orientation (vertical or horizontal).<br>
		/// A call to Draw is needed to show the axie.
		/// </summary>
		/// <param name="min">min value of axie space</param>
		/// <param name="max">max value of axie space</param>
		/// <param name="graphArea">rectangle to draw the axie</param>
		public virtual void Initialize(double min, double max, Rectangle graphArea)
		{
			// A zoom factor of 1 means no zoom.
			Initialize(min, max, graphArea, 1);
		}
		
		/// <summary>
		/// Calculates the steps in axie depending on axie length and gr space
		/// and orientation (vertical or horizontal).<br>
		/// A call to Draw is needed to show the axie.
		/// </summary>
		/// <param name="min">min value of axie space</param>
		/// <param name="max">max value of axie space</param>
		/// <param name="graphArea">rectangle to draw the axie</param>
		/// <param name="zoomfactor">zoom factor</param>
		public abstract void Initialize(double min,double max, Rectangle graphArea, double zoomfactor);
		
		/// <summary>
		/// Draws the axie
		/// </summary>
		/// <param name="gr">graphics</param>
		public void Draw(Graphics gr)
		{
			Draw(gr, true, true);
		}
		
		/// <summary>
		/// Draws the axie
		/// </summary>
		/// <param name="gr">graphics</param>
		/// <param name="bDrawGrid">true if axie needs to draw it's grid also</param>
		/// <param name="bDrawTrendAxiesText">true if text should be drawn also</param>
		public void Draw(Graphics gr, bool bDrawGrid, bool bDrawTrendAxiesText)
		{
			Pen p = new Pen(Color.LightGray); // for grid
			Pen pAxie = new Pen(axieColor); // for axie
			Brush b = new SolidBrush(axieColor);
			string s = "X";
			SizeF size = gr.MeasureString(s, fnt);
			// Half the text height is used to centre a label vertically on its tick.
			int hoffset = (int)(size.Height/2); // for y-positioning of values
			float lasttextpos = -1111; // pos of last text with numbers, -1111 is a senseless anvalue
			
			// Grid
			if(bDrawGrid)
			{
				// p1 is the bottom-left corner and p2 the top-right corner. Right and Bottom are
				// exclusive, hence the -1.
				Point p1 = new Point(graphArea.Left, graphArea.Bottom-1);
				Point p2 = new Point(graphArea.Right-1, graphArea.Top);
				if(orientation==1) // vrtical
				{
					if(b2ndTrendAxie)
						gr.DrawLine(pAxie, p2.X, p2.Y, p2.X, p1.Y); // right
					else
						gr.DrawLine(pAxie, p1.X, p2.Y, p1.X, p1.Y); // left
				}
				else // horizontal
				{
					gr.DrawLine(pAxie, p1.X, p1.Y, p2.X, p1.Y); // bottom
				}
			}
			
			// Axie
			for(int i=0; i<steps.Count; i++)
			{
				// Axie Grid
				if(orientation==1) // vrtical
				{
					Point p1 = new Point(graphArea.Left, graphArea.Bottom-1);
					Point p2 = new Point(graphArea.Right-1, graphArea.Bottom-1);
					// Step positions count upward from the bottom, but screen y grows downward, so
					// the offset is negative.
					p1.Offset(0,-((TrendAxisStep)steps[i]).pos);
					p2.Offset(0,-((TrendAxisStep)steps[i]).pos);

					if(bDrawGrid)
						if(b2ndTrendAxie)
							gr.DrawLine(pAxie, p2.X-2, p2.Y, p2.X+2, p2.Y); // right
						else
							gr.DrawLine(pAxie, p1.X-2, p1.Y, p1.X+2, p1.Y); // left
					
					// The label is measured each time, because its width centres the rotated text.
					s = ((TrendAxisStep)steps[i]).text;
					size = gr.MeasureString(s, fnt);
					if(bDrawTrendAxiesText)
					{
						if(b2ndTrendAxie)
						{
							if(bVerticalText)
							{
								// Rotating by -90 swaps the axes, so the x argument is the negated
								// screen y shifted by half the text width, and the y argument is
								// the screen x. The rotation back by +90 must follow, or all later
								// drawing stays rotated.
								gr.RotateTransform(-90);
								gr.DrawString(s, fnt, b, -(p2.Y+(size.Width/2)), p2.X+5);
								gr.RotateTransform(90);
							}
							else
							{
								gr.DrawString(s, fnt, b, p2.X+5, p1.Y-hoffset-1);
							}
						}
						else
						{
							if(bVerticalText)
							{
								gr.RotateTransform(-90);
								gr.DrawString(s, fnt, b, -(p1.Y+(size.Width/2)), p1.X-size.Height-5);
								gr.RotateTransform(90);
							}
							else
							{
								// The label ends 5 px left of the axis line and is centred on the
								// tick.
								gr.DrawString(s, fnt, b, p1.X-size.Width-5, p1.Y-hoffset-1);
							}
						}
					}
				}
				else // horizontal
				{
					Point p1 = new Point(graphArea.Left, graphArea.Bottom-1);
					Point p2 = new Point(graphArea.Left, graphArea.Top);
					p1.Offset(((TrendAxisStep)steps[i]).pos,0);
					p2.Offset(((TrendAxisStep)steps[i]).pos,0);
					s = ((TrendAxisStep)steps[i]).text;
					if(bDrawGrid)
					{
						// The grid line is light gray; the tick drawn on top of it uses the axis
						// colour.
						gr.DrawLine(p, p1, p2);
						// A step with a label gets a tick ±4 px long; a step without one gets a
						// shorter ±2 px tick.
						if(s!="") // position counting lines
							gr.DrawLine(pAxie, p1.X, p1.Y-4, p1.X, p1.Y+4);
						else
							gr.DrawLine(pAxie, p1.X, p1.Y-2, p1.X, p1.Y+2);
					}

					size = gr.MeasureString(s, fnt);
					if(bDrawTrendAxiesText)
					if(s!="")
					{
						// The label is centred under its tick, 4 px below the axis.
						gr.DrawString(s, fnt, b, p1.X-size.Width/2, p1.Y+4);
						lasttextpos = p1.X+size.Width/2;
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the pixel position of a certain axie value along this axie
		/// </summary>
		/// <param name="val">axie value</param>
		/// <returns>axie pixel position</returns>
		public virtual int PixelPos(double val)
		{
			int pos = 0;
			// When min equals max, every value maps to position 0, avoiding a division by zero.
			if(max-min!=0)
			{
				if(orientation==1) // vrtical
				{
					if(graphArea.Height>1)
					{
						// The position counts up from the bottom and the fraction is cut off
						// toward zero. Example: min 0, max 100, height 201 puts 50 at pixel 100.
						pos = (int)(((val-min)/(max-min))*(graphArea.Height-1));
					}
				}
				else // horizontal
				{
					if(graphArea.Width>1)
					{
						pos = (int)(((val-min)/(max-min))*(graphArea.Width-1));
					}
				}
			}
			return pos;
		}
		
		/// <summary>
		/// Returns the axie value at a certain pixel position
		/// </summary>
		/// <param name="pos">pixel position</param>
		/// <returns>axie value</returns>
		public virtual double PixelValue(int pos)
		{
			double val=0;
			if(max-min!=0)
			{
				if(orientation==1) // vrtical
				{
					// This is the inverse of PixelPos. Example: min 0, max 100, height 201 turns
					// pixel 100 into 50.
					val = (pos*(max-min))/(graphArea.Height-1)+min;
				}
				else // horizontal
				{
					val = (pos*(max-min))/(graphArea.Width-1)+min;
				}
			}
			return val;
		}
		
		/// <summary>
		/// Used if the axie is used on the right side
		/// </summary>
		public bool Is2ndTrendAxie
		{
			get
			{
				return b2ndTrendAxie;
			}
			set
			{
				b2ndTrendAxie = value;
			}
		}
		
		/// <summary>
		/// Sets the color of the axie
		/// </summary>
		public Color AxieColor
		{
			get
			{
				return axieColor;
			}
			set
			{
				axieColor = value;
			}
		}
		
		/// <summary>
		/// Returns the value value of 1 unit for the pixelsystem of this axie
		/// </summary>
		public double PixelStep
		{
			get
			{
				// As in PixelValue: the height for a vertical axis, the width for a horizontal one.
				return (max-min)/((orientation==1 ? graphArea.Height : graphArea.Width)-1);
			}
		}
	}
}
