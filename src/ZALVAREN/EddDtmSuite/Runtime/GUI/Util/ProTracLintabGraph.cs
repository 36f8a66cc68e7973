/*
 * Draws a scatter chart of paired x/y samples into a bitmap, with a grid, axis labels, connecting
 * lines or steps, and, depending on the chosen type, a fitted logarithmic or exponential curve.
 * All configuration lives in static fields, so callers set the axis texts, limits, type, units,
 * densities and coefficients first, then call GetBitmap, which reads them. Every GetBitmap
 * overload funnels into the six-argument one. Exponential rendering stores its correlation
 * coefficient for GetCorrelationCoeff to read afterwards. Nested formula classes convert between a
 * display unit and the density used for fitting.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util 
{
	public class ProTracLintabGraph 
	{
		public static void XAxiesText(string sText)
		{
			sXText = sText;
		}

		public static void YAxiesText(string sText)
		{
			sYText = sText;
		}

		/// <summary>
		/// Uses one range for both axes. These limits only matter when GetBitmap gets no data
		/// points.
		/// </summary>
		public static void MinMax(int iMin, int iMax)
		{
			iMinX = iMin;
			iMaxX = iMax;
			iMinY = iMin;
			iMaxY = iMax;
		}

		public static void MinMax(int iMinX, int iMaxX, int iMinY, int iMaxY)
		{
			// The class qualifier is needed because the parameters hide the static fields of the
			// same names.
			ProTracLintabGraph.iMinX = iMinX;
			ProTracLintabGraph.iMaxX = iMaxX;
			ProTracLintabGraph.iMinY = iMinY;
			ProTracLintabGraph.iMaxY = iMaxY;
		}

		public static void Regression(RegressionType regressionType)
		{
			eRegressionType = regressionType;
		}

		public static void DensityUnit(int unit)
		{
			densityUnit = unit;
		}

		public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height) 
		{
			return GetBitmap(Xp, Yp, width, height, -1);
		}

		public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, int iSelectedIndex) 
		{
			return GetBitmap(Xp, Yp, width, height, 1, iSelectedIndex);
		}
		public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, float resolutionMultipicator) 
		{
			return GetBitmap(Xp, Yp, width, height, resolutionMultipicator, -1);
		}

		public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, float resolutionMultipicator, int iSelectedIndex) 
		{

			// Margins in pixels around the plot area, scaled below so that a larger resolution
			// multiplier keeps the same layout in physical units.
			int iTop=35;
			int iLeft=50;
			int iRight=50;
			int iBottom=40;

			iTop = (int)(iTop * resolutionMultipicator);
			iLeft = (int)(iLeft * resolutionMultipicator);
			iRight = (int)(iRight * resolutionMultipicator);
			iBottom = (int)(iBottom * resolutionMultipicator);

			Size rect = new Size(width, height);
			Rectangle rectGrid = new Rectangle(iLeft, iTop, rect.Width-iRight-iLeft, rect.Height-iBottom-iTop);
			double dMinX = 0;
			double dMaxX = 1000;
			double dMinY = 0;
			double dMaxY = 2;
			int x0, y0;

			//Find max and min value of x & y
			if(Xp.Length == 0){
				// With no data, the stored limits are used only if both axes have a nonzero bound.
				// Otherwise the range stays at 0..1000 by 0..2.
				if((iMinX != 0 || iMaxX != 0) && (iMinY != 0 || iMaxY != 0 ))
				{
					dMinX = iMinX;
					dMaxX = iMaxX;
					dMinY = iMinY;
					dMaxY = iMaxY;
				}
			}
			else {
				// The extremes start at 0, so the range always contains zero. For example, x
				// values of 5..20 give xmin 0. Yp must hold at least as many entries as Xp.
				double xmax = 0, ymax = 0, xmin = 0, ymin = 0;
				for (int i=0; i<Xp.Length; i++) 
				{
					double x = Xp[i];
					if (x > xmax)
						xmax = x;
					if (x < xmin)
						xmin = x;
					double y = Yp[i];
					if (y > ymax)
						ymax = y;
					if (y < ymin)
						ymin = y;
				}

				// In weight mode the x range is widened to include the zero-rate entry point, so
				// that point is drawn inside the grid.
				if(eRegressionType == RegressionType.weightrac)
				{
					if(WeighCountNullRate != 0)
					{
						if(WeighCountNullRate > xmax)
						{
							xmax = WeighCountNullRate;
						}
					}
				}
				// Negating before and after rounds the minimum outward with the same 1/2/5/10
				// steps. For example, xmin -3.2 gives CalcMaxVal(3.2) = 5, so dMinX is -5.
				dMinX = -CalcMaxVal(-xmin);
				dMaxX = CalcMaxVal(xmax);
				dMinY = -CalcMaxVal(-ymin);
				dMaxY = CalcMaxVal(ymax);

			}
			// A zero span would divide by zero in the scale factors. All-zero data gives 0..0
			// here, which becomes 0..10.
			if (dMaxX == dMinX)
				dMaxX = dMinX+10;
			if (dMaxY == dMinY)
				dMaxY = dMinY+10;
			// A range crossing zero is made symmetric, for example -5..20 becomes -20..20. The
			// grid loops from -5 to +5 steps rely on this to cover the range exactly.
			if (dMinX < 0 && dMaxX > 0) {
				if (-dMinX < dMaxX)
					dMinX = -dMaxX;
				else 
					dMaxX = -dMinX;
			}
			if (dMinY < 0 && dMaxY > 0) {
				if (-dMinY < dMaxY)
					dMinY = -dMaxY;
				else 
					dMaxY = -dMinY;
			}

			//Calculate zero position
			x0 = rectGrid.Left+(int)((rectGrid.Right-rectGrid.Left)/(double)(dMaxX-dMinX)*(0-dMinX));
			// Like x0 just above, y0 is the pixel position of value zero, measured up from the
			// grid bottom. For example, a grid from 35 to 335 with y range -2..2 gives y0 = 335 -
			// 300/4*2 = 185.
			y0 = rectGrid.Bottom-(int)((rectGrid.Bottom-rectGrid.Top)/(double)(dMaxY-dMinY)*(0-dMinY));

			// The bitmap is returned even if drawing fails part-way, because the catch below only
			// traces the error.
			Bitmap tmp = new Bitmap(rect.Width, rect.Height);
			try 
			{
				Graphics g = Graphics.FromImage(tmp);
				g.Clear(Color.White);
				//Pens, Colors, Fonts, Brushes
				Pen penAxies = new Pen(Color.Black, resolutionMultipicator);
				Pen penLines = new Pen(Color.FromArgb(170, 170, 170), resolutionMultipicator);
				Font fontLines = new Font("Arial", 10 * resolutionMultipicator);
				Brush brushAxies = new SolidBrush(Color.Black);
				Brush m_brushLine = new SolidBrush(Color.Red);
				Brush brushPoints = new SolidBrush(Color.Blue);

				//Get a little pixel extra at half font height size to prevent drawing failures
				string s = "X";
				SizeF size = g.MeasureString(s, fontLines);
				// Half the text height is used to centre y labels vertically on their grid lines.
				int iExtraHeight = (int)(size.Height / 2);

				//calc scale multiplicators

				double max = (dMaxX-dMinX)/10;
				// The grid step is a tenth of the x span; factor_x converts data units to pixels.
				double factor_x = rectGrid.Width/(double)(dMaxX-dMinX);
				// A symmetric range draws lines at steps -5..+5 around x0; a range starting at
				// zero draws steps 0..10.
				int iMin = 0;
				if (dMinX < 0)
					iMin = -5;
				int iMultipicator = 1;
				// Estimates the width of ten labels, then halves it while doubling iMultipicator
				// until it fits. For example, 60-pixel labels in a 500-pixel grid give 600, then
				// 300, so only every second label is drawn. The same multiplier thins the y
				// labels.
				float fWidth = g.MeasureString((max*11).ToString("0.###"), fontLines).Width*10;
				while(fWidth > rectGrid.Width) 
				{
					fWidth /= 2;
					iMultipicator *= 2;
				}

				for (int i=iMin; i<=iMin+10; i++) 
				{
					Point p1 = new Point(x0, rectGrid.Bottom);
					Point p2 = new Point(x0, rectGrid.Top);
					p1.Offset((int)(i*max*factor_x), 0);
					p2.Offset((int)(i*max*factor_x), 0);
					g.DrawLine(penLines, p1, p2);
					s = (max*i).ToString("0.###");
					size = g.MeasureString(s, fontLines);
					if (i%iMultipicator == 0)
					{
						g.DrawString(s, fontLines, brushAxies, p1.X-size.Width/2, p1.Y + 10 * resolutionMultipicator);
					}
				}

				double max_y = (dMaxY-dMinY)/10;
				string m_sYAxisFormat = "0.###";
				// This type can scale down to 1e-6 in CalcMaxVal, so the y labels need more
				// decimals.
				if (eRegressionType == RegressionType.step_degAPI)
				{
					m_sYAxisFormat = "0.#######";
				}
				double factor_y = rectGrid.Height/(double)(dMaxY-dMinY);
				// This is a local variable, separate from the static field of the same name.
				int iMinY = 0;
				if (dMinY < 0)
					iMinY = -5;
				for (int i=iMinY; i<=iMinY+10; i++) 
				{
					Point p1 = new Point(rectGrid.Left, y0);
					Point p2 = new Point(rectGrid.Right, y0);
					p1.Offset(0, -(int)(i*max_y*factor_y));
					p2.Offset(0, -(int)(i*max_y*factor_y));
					g.DrawLine(penLines, p1, p2);
					s = (max_y*i).ToString(m_sYAxisFormat);
					size = g.MeasureString(s, fontLines);
					if (i%iMultipicator == 0)
					{
						g.DrawString(s, fontLines, brushAxies, p1.X-size.Width-3 * resolutionMultipicator,
							p1.Y-iExtraHeight);
					}
				}

				int iY1 = rectGrid.Top;
				int iY2 = rectGrid.Bottom;
				int iX1 = rectGrid.Left;
				int iX2 = rectGrid.Right;

				// The zero axes are drawn thicker on top of the grid, at x0 and y0.
				Pen penHierarchyAxies = new Pen(Color.FromArgb(0, 0, 0), 2 * resolutionMultipicator);
				Point point1 = new Point(iX1, y0);
				Point point2 = new Point(iX2, y0);
				g.DrawLine(penHierarchyAxies, point1, point2);
				point1 = new Point(x0, iY2);
				point2 = new Point(x0, iY1);
				g.DrawLine(penHierarchyAxies, point1, point2);

				// The y caption sits above the grid's left edge; the x caption is right-aligned
				// below the grid.
				s = sYText;
				size = g.MeasureString(s, fontLines);
				float tmpWidth = rectGrid.Left;
				if (tmpWidth < 0)
					tmpWidth = 0;
				g.DrawString(s, fontLines, brushAxies, tmpWidth, rectGrid.Top-25 * resolutionMultipicator);

				s = sXText;
				size = g.MeasureString(s, fontLines);
				float tmpHeight = rectGrid.Bottom+25 * resolutionMultipicator;
				if (tmpHeight < 0)
					tmpHeight = 0;
				g.DrawString(s, fontLines, brushAxies, new RectangleF(new PointF(rectGrid.Right-size.Width, tmpHeight),size));

				Pen penGraph=new Pen(Color.FromArgb(228, 33, 33), resolutionMultipicator);

				double xLast = 0, yLast = 0;

				// Starts from the origin, so the first step segment begins at zero.
				Point pointLastTmp = new Point(x0, y0);
				for (int i=0; i<Xp.Length; i++) 
				{
					bool bDrawPoint = true;
					xLast = Xp[i];
					yLast = Yp[i];

					// This only traces, and it compares against the static limit from MinMax, not
					// the computed axis range.
					if(yLast > iMaxY)
					{
						Trace.WriteLine("Y is out of range");
					}

					Point pointTmp = new Point(x0, y0);
					pointTmp.Offset((int)(xLast*factor_x), -(int)(yLast*factor_y));

					// Clipping moves the previous point along the segment onto the left or bottom
					// edge, and the current point onto the right or top edge. A current point
					// clipped this way gets no marker. Integer casts make the edge points
					// approximate.
					if (pointLastTmp.X < rectGrid.Left) 
					{
						double factor_diff = (pointTmp.Y - pointLastTmp.Y) / (double)(pointLastTmp.X-pointTmp.X);
						pointLastTmp.Y += (int)((pointLastTmp.X-rectGrid.Left)*factor_diff);
						pointLastTmp.X = rectGrid.Left;
					}
					if (pointLastTmp.Y > rectGrid.Bottom) 
					{
						double factor_diff = (pointTmp.X - pointLastTmp.X) / (double)(pointLastTmp.Y-pointTmp.Y);
						pointLastTmp.X += (int)((pointLastTmp.Y-rectGrid.Bottom)*factor_diff);
						pointLastTmp.Y = rectGrid.Bottom;
					}
					if (pointTmp.X > rectGrid.Right) 
					{
						double factor_diff = (pointTmp.Y - pointLastTmp.Y) / (double)(pointLastTmp.X-pointTmp.X);
						pointTmp.Y += (int)((pointTmp.X-rectGrid.Right)*factor_diff);
						pointTmp.X = rectGrid.Right;
						bDrawPoint = false;
					}
					if (pointTmp.Y < rectGrid.Top) 
					{
						double factor_diff = (pointTmp.X - pointLastTmp.X) / (double)(pointLastTmp.Y-pointTmp.Y);
						pointTmp.X += (int)((pointTmp.Y-rectGrid.Top)*factor_diff);
						pointTmp.Y = rectGrid.Top;
						bDrawPoint = false;
					}


					// Segments are drawn only while x increases. A non-increasing point that is
					// exactly (0,0) ends the loop, so trailing zero pairs stop the plot.
					if (eRegressionType == RegressionType.linear) 
					{
						if (i>0)
						{
							if (pointLastTmp.X < pointTmp.X)
							{
								g.DrawLine(penGraph, pointLastTmp, pointTmp);
							}
							else if(xLast == 0 && yLast == 0)
							{
								break;
							}
						}
					}
						// step
					else if (eRegressionType == RegressionType.step ||
						eRegressionType == RegressionType.step_degAPI ) 
					{
						// last point was origin
						if (pointLastTmp.X == x0 && pointLastTmp.Y == y0)
							pointLastTmp.Y = pointTmp.Y;

						// Each step is a horizontal run at the previous level, then a vertical
						// jump to the new point.
						if (pointLastTmp.X < pointTmp.X) 
						{
							g.DrawLine(penGraph, pointLastTmp.X, pointLastTmp.Y, pointTmp.X, pointLastTmp.Y);
							g.DrawLine(penGraph, pointTmp.X, pointLastTmp.Y, pointTmp.X, pointTmp.Y);
						}
					}

					// The marker is a 5-by-5 square, scaled, at the point.
					if (bDrawPoint)
						g.FillRectangle(new SolidBrush(penGraph.Color), pointTmp.X-2 * resolutionMultipicator, 
							pointTmp.Y-2 * resolutionMultipicator, 5 * resolutionMultipicator, 5 * resolutionMultipicator);

					pointLastTmp = pointTmp;
				}

				if (eRegressionType == RegressionType.step ||
					eRegressionType == RegressionType.step_degAPI ) 
				{
					// The last step level is extended to the grid's right edge.
					if ( pointLastTmp.X < rectGrid.Right )
					{
						g.DrawLine(penGraph, pointLastTmp.X, pointLastTmp.Y, rectGrid.Right, pointLastTmp.Y);
					}
				}

				//Regression
				if ((eRegressionType & RegressionType.exponentiell) == RegressionType.exponentiell) 
				{
					// Each unit flag includes the exponentiell bit, so any of them enables this
					// block. The full-value tests need both bits, for example API = 17. A later
					// match replaces an earlier one.
					RegressionFormularBase regressionFormular = new RegressionFormularBase();
					if ((eRegressionType & RegressionType.API) == RegressionType.API)
					{
						regressionFormular = new RegressionFormularApi();
					}

					if ((eRegressionType & RegressionType.degBaumeLt) == RegressionType.degBaumeLt)
					{
						regressionFormular = new RegressionFormulardegBaumeLt();
					}
					if ((eRegressionType & RegressionType.degBaumeHt) == RegressionType.degBaumeHt)
					{
						regressionFormular = new RegressionFormulardegBaumeHt();
					}
					if ((eRegressionType & RegressionType.percentSolWt) == RegressionType.percentSolWt)
					{
						regressionFormular = new RegressionFormularpercentSolWt();
					}
					if ((eRegressionType & RegressionType.percentSolVol) == RegressionType.percentSolVol)
					{
						regressionFormular = new RegressionFormularpercentSolVol();
					}
					if ((eRegressionType & RegressionType.PPA) == RegressionType.PPA)
					{
						regressionFormular = new RegressionFormularPPAKgA();
					}
					if ((eRegressionType & RegressionType.KgA) == RegressionType.KgA)
					{
						regressionFormular = new RegressionFormularPPAKgA();
					}
					if ((eRegressionType & RegressionType.degBrix) == RegressionType.degBrix)
					{
						regressionFormular = new RegressionFormulardegBrix();
					}

					// p1 and p2 are the two reference densities used by the percent-solids and
					// PPA/KgA formulas.
					regressionFormular.p1 = DensityMedium1;
					regressionFormular.p2 = DensityMedium2;

					double r = 1;
					double Xln, Ylog;
					// Least-squares sums over (ln x, density): P1 Σln x, P2 Σd, P3 Σ ln x·d, P4 Σ
					// ln²x, P5 Σd². Points with x = 0 are skipped and the count reduced, because
					// ln(0) is undefined.
					double P1 = 0, P2 = 0, P3 = 0, P4 = 0, P5 = 0;
					double nValue = Xp.Length;

					for (int i=0; i < Xp.Length; i++) 
					{
						if(Xp[i] == 0)
						{
							nValue--;
						}
						else
						{
							Xln = Math.Log(Xp[i]);
							Ylog = regressionFormular.GetValueInDensity(Yp[i]);
							P1 += Xln;
							P2 += Ylog;
							P3 += Xln*Ylog;
							P4 += Xln*Xln;
							P5 += Ylog*Ylog;
						}
					}
					// The coefficient stays 1 when there are no usable points or the denominator
					// is zero. r also stays 1 then, so no warning is shown.
					CorrelationCoeff = 1;
					if(nValue > 0)
					{
						// Pearson's r as (Σxy − ΣxΣy/n) / sqrt((Σx² − (Σx)²/n)(Σy² − (Σy)²/n)).
						// The absolute value treats a falling trend as an equally good fit.
						double dZaeh = P3-1/nValue*P1*P2;
						double dNenn = Math.Sqrt((P4-1/nValue*P1*P1)*(P5-1/nValue*P2*P2));
						if(dNenn!=0) 
						{
							r = Math.Abs(dZaeh/dNenn);
							CorrelationCoeff = Math.Round(r, 6);
						}
					}

					// Fits density = puc·ln x + yoffset, then evaluates it at each pixel column i
					// right of x0, where x = i/factor_x. Each density is converted back to the
					// display unit, and a segment is drawn only when both ends lie strictly inside
					// the grid.
					if (Xp.Length > 2) 
					{
						double dZaeh = P3-1/nValue*P1*P2;
						double dNenn = P4-1/nValue*P1*P1;
						double puc = dZaeh/dNenn;
						double yoffset = 1/nValue*P2-puc*(1/nValue*P1);

						Point p1 = new Point(x0, y0);
						double dVal = puc*Math.Log(1/factor_x) + yoffset;
						p1.Offset(1, -(int)(regressionFormular.GetValueInUnit(dVal) * factor_y + 0.5));
						Point p2 = p1;
						for (int i=2; i<rectGrid.Width; i++) 
						{
							p2 = new Point(x0, y0);
							dVal = puc*Math.Log(i/factor_x) + yoffset;
							p2.Offset(i, -(int)(regressionFormular.GetValueInUnit(dVal) * factor_y + 0.5));
							if (p1.Y > rectGrid.Top && p1.Y < rectGrid.Bottom &&
								p2.Y > rectGrid.Top && p2.Y < rectGrid.Bottom)
								g.DrawLine(penGraph, p1, p2);
							p1 = p2;
						}
					}
					else if(Xp.Length == 2 || Xp.Length == 1)
					{
						// With one or two points the model is x = aTimesE·e^(b·d). One point takes
						// b from the absorption coefficient and thickness setters. Two points give
						// b = ln(x1/x0)/(d1−d0); for example x 100→50 over density 1→1.5 gives b ≈
						// -1.386.
						double b;
						if(Xp.Length == 1)
						{
							b = -(AbsorbtionCoeff * Thickness * 100.0);
						}
						else
						{
							double dZaeh = Math.Log(Xp[1]/Xp[0]);
							double dNenn = regressionFormular.GetValueInDensity(Yp[1]) - regressionFormular.GetValueInDensity(Yp[0]);
							b = dZaeh/dNenn;
						}

						double a = Xp[0];
						double eBX = Math.Exp(b*regressionFormular.GetValueInDensity(Yp[0]));
						// aTimesE = x0/e^(b·d0), so the curve passes through the first point. If
						// it is infinite, a flat line at the first y value is drawn instead.
						double aTimesE = a / eBX;
						if(Double.IsInfinity(aTimesE))
						{
							g.DrawLine(penGraph, new PointF(x0+1, (float)(y0 - Yp[0]*factor_y)),
								new PointF(x0+rectGrid.Width-1, (float)(y0 - Yp[0]*factor_y)));
						}
						else
						{
							// checkBounds records the previous column: -2 at the start, -1 inside,
							// 1 above the top, 0 below the bottom. On each crossing an extra point
							// at y0 or y0 minus the grid height is added, so the polyline jumps to
							// the boundary level instead of cutting across.
							ArrayList pointList = new ArrayList();
							int checkBounds = -2;
							for (int i=1; i<rectGrid.Width; i++) 
							{
								double dVal = i / factor_x;
								double dVal1 = Math.Log(dVal/aTimesE) / b;
								double dVal2 = (regressionFormular.GetValueInUnit(dVal1))*factor_y;
								PointF p1 = new PointF(x0+i, (float)(y0 - dVal2));
								if (p1.Y > rectGrid.Top && p1.Y < rectGrid.Bottom )
								{
									if (checkBounds >=0)//the y is outside the bound last time
									{
										// checkBounds 1 gives the level one grid height above y0;
										// checkBounds 0 gives y0 itself.
										pointList.Add(new PointF(x0+i, y0-checkBounds*rectGrid.Height));
									}
									pointList.Add(p1);
									checkBounds = -1;
								}
								else if (p1.Y <= rectGrid.Top)
								{
									if(checkBounds == 0)//the last y was 0
									{
										pointList.Add(new PointF(x0+i, y0));
										checkBounds = -1;
									}
									if(checkBounds == -1)//the last y was inside
									{
										pointList.Add(new PointF(x0+i, y0-rectGrid.Height));
									}
									checkBounds = 1;
								}
								else
								{
									if(checkBounds == 1)//the last y was above the top
									{
										pointList.Add(new PointF(x0+i, y0-rectGrid.Height));
										checkBounds = -1;
									}
									if(checkBounds == -1)//the last y in the inside
									{
										pointList.Add(new PointF(x0+i, y0));
									}
									checkBounds = 0;
								}
							}
							// DrawLines needs at least two points.
							if(pointList.Count >= 2)
								g.DrawLines(penGraph, (PointF[])pointList.ToArray(typeof(PointF)));
						}
					}
					// A fit of more than two points with r below 0.9 shows the gray warning text
					// in the right margin; below 0.8 it shows the red error text.
					if(r < 0.9 && Xp.Length > 2)
					{
						string message = ProTracLintabGraph.sWarningText;
						Brush brushColor = Brushes.Gray;
						if(r < 0.8)
						{
							message = ProTracLintabGraph.sErrorText;
							brushColor = Brushes.Red;
						}
						Font font = new Font(fontLines.FontFamily,10 * resolutionMultipicator, FontStyle.Bold);
						StringFormat format = StringFormat.GenericDefault;
						format.Alignment = StringAlignment.Center;
						format.LineAlignment = StringAlignment.Center;
						format.Trimming = StringTrimming.EllipsisWord;
						Rectangle paraRect = new Rectangle(rectGrid.Right, rectGrid.Top, width - rectGrid.Right, rectGrid.Height);
						g.DrawString(message, font, brushColor, paraRect ,format);
						g.Flush();
					}
				}

				//Draw from weight cases
				if(eRegressionType == RegressionType.weightrac)
				{
					// calc entry point
					if(WeighCountNullRate != 0)
					{
						// The entry point at (WeighCountNullRate, 0) is marked with a circle; the
						// y offset is always zero.
						Point pointTmp = new Point(x0, y0);
						pointTmp.Offset((int)(WeighCountNullRate*factor_x), -(int)(yLast*0));
						g.DrawEllipse(new Pen(penGraph.Color), pointTmp.X-3 * resolutionMultipicator, pointTmp.Y-3 * resolutionMultipicator, 
							6 * resolutionMultipicator, 6 * resolutionMultipicator);
					}

					double Xln, Ylog, P1, P2, P3, P4, P5, P6;
					int nValue;

					//  Regression
					nValue = Xp.Length;
					// Here P1 is the point count, and the other sums shift by one: P2 Σln x, P3
					// Σy, P4 Σ ln x·y, P5 Σ ln²x. A nonzero rate adds the pair (ln rate, 0) to the
					// sums and the count.
					P1 = nValue;
					Xln = 0.0;
					Ylog = 0.0;
					if(WeighCountNullRate != 0)
					{
						Xln = Math.Log(WeighCountNullRate);
						Ylog = 0.0;
						P1 += 1;
					}

					P2 = Xln;
					P3 = Ylog;
					P4 = Xln*Ylog;
					P5 = Xln*Xln;
					P6 = Ylog*Ylog; 
					for (int i=0; i<nValue; i++) 
					{
						if(Xp[i] == 0)
						{
							P1--;
						}
						else
						{
							Xln = Math.Log(Xp[i]);
							Ylog = Yp[i];

							P2 += Xln;
							P3 += Ylog;
							P4 += Xln*Ylog;
							P5 += Xln*Xln;
							P6 += Ylog*Ylog;
						}

					}

					// A fit needs two data points, or one data point plus the entry point.
					if(Xp.Length >= 2 || (Xp.Length >= 1 && WeighCountNullRate != 0))
					{
						double puc;
						double dZaeh = P4-1/P1*P2*P3;
						double dNenn = P5-1/P1*P2*P2;

						puc = dZaeh/dNenn;
						double yoffset = 0.0 ;
						// With an entry point the line is forced through (rate, 0): y = puc·(ln x
						// − ln rate). For example, rate 1000 and puc -0.5 give y ≈ 1.15 at x =
						// 100.
						if(WeighCountNullRate != 0)
						{
							yoffset = -puc*Math.Log(WeighCountNullRate);
						}
						else
						{
							yoffset = 1/P1*P3 - puc*(1/P1*P2);
						}

						Point p1 = new Point(x0, y0);
						p1.Offset(1, -(int)((puc*Math.Log(1/factor_x) + yoffset) * factor_y + 0.5));
						Point p2 = p1;
						for (int i=2; i<rectGrid.Width; i++) 
						{
							p2 = new Point(x0, y0);
							p2.Offset(i, -(int)((puc*Math.Log(i/factor_x) + yoffset) * factor_y + 0.5));
							if (p1.Y > rectGrid.Top && p1.Y < rectGrid.Bottom &&
								p2.Y > rectGrid.Top && p2.Y < rectGrid.Bottom)
								g.DrawLine(penGraph, p1, p2);
							p1 = p2;
						}
					}
				}

				// highlight selected point
				if (iSelectedIndex >= 0) 
				{
					// Dashed guides run from each axis to the selected point. iSelectedIndex must
					// be a valid index into both arrays; -1 skips this.
					Pen penHighlight = new Pen(Color.Black);
					penHighlight.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					Point pointTmp = new Point(x0, y0);
					pointTmp.Offset((int)(Xp[iSelectedIndex]*factor_x), -(int)(Yp[iSelectedIndex]*factor_y));
					Point pointLeftTmp = new Point(x0, y0);
					pointLeftTmp.Offset(0, -(int)(Yp[iSelectedIndex]*factor_y));
					Point pointBottomTmp = new Point(x0, y0);
					pointBottomTmp.Offset((int)(Xp[iSelectedIndex]*factor_x), 0);
					g.DrawLine(penHighlight, pointLeftTmp, pointTmp);
					g.DrawLine(penHighlight, pointBottomTmp, pointTmp);
				}
			}
			catch(Exception e)
			{
				Trace.WriteLine("GetBitmap Error: " + e.Message, "ProTracLintabGraph");
			}
			// DPI is multiplied by the same factor, so a bitmap drawn at a higher multiplier keeps
			// its physical size.
			float top = tmp.HorizontalResolution * resolutionMultipicator;
			float left = tmp.VerticalResolution * resolutionMultipicator;

			tmp.SetResolution(top, left);
			return tmp;	
		}

		/// <summary>
		/// Rounds a positive value up to 1, 2, 5 or 10 times a power of ten, and returns values ≤ 0
		/// unchanged. For example, 37 has exponent 1 and mantissa 3.7, giving 50. Values below
		/// 1e-3, or below 1e-6 for step_degAPI, become 2e-3 or 2e-6.
		/// </summary>
		private static double CalcMaxVal(double dVal)
		{
			double dResult = dVal;
			if (dVal > 0)
			{
				double dLog = Math.Log10(dVal);
				int iExponent = (int)Math.Floor(dLog);
				double dMantissa = Math.Round(Math.Pow(10, dLog - iExponent), 6);
				if (eRegressionType == RegressionType.step_degAPI)
				{
					if (iExponent <= -7)
					{
						iExponent = -6;
						dMantissa = 1;
					}
				}
				else if (iExponent <= -4)
				{
					iExponent = -3;
					dMantissa = 1;
				}

				if (dMantissa <= 0.95)
					dResult = Math.Pow(10, iExponent);
				else if (dMantissa <= 1.9)
					dResult = Math.Pow(10, iExponent) * 2;
				else if (dMantissa <= 4.75)
					dResult = Math.Pow(10, iExponent) * 5;
				else
					dResult = Math.Pow(10, iExponent) * 10;
			}
			return dResult;
		}

		/// <summary>
		/// Fallback axis limits set by MinMax. Zero on both bounds of an axis counts as unset for
		/// empty data.
		/// </summary>
		private static int iMinX = 0;
		private static int iMaxX = 0;
		private static int iMinY = 0;
		private static int iMaxY = 0;
		private static string sXText;
		private static string sYText;

		/// <summary>
		/// Written by each exponential render and read through GetCorrelationCoeff.
		/// </summary>
		private static double CorrelationCoeff;

		/// <summary>
		/// Default conversion between the selected display unit and the base density unit through
		/// UnitList. GetValueInDensity and GetValueInUnit are inverses.
		/// </summary>
		private class RegressionFormularBase
		{
			public virtual double GetValueInUnit(double dValue)
			{
				UnitList unitList = new UnitList(2);
				return unitList.ConvertUnit(dValue, densityBaseUnit, densityUnit);
			}
			public virtual double GetValueInDensity(double dValue)
			{
				UnitList unitList = new UnitList(2);
				return unitList.ConvertUnit(dValue, densityUnit, densityBaseUnit);
			}
			public double p1 = 1;
			public double p2 = 1;
		}

		/// <summary>
		/// API gravity: 141.5/d − 131.5, and the inverse. The guards return 0 where the division
		/// would be by zero.
		/// </summary>
		private class RegressionFormularApi: RegressionFormularBase
		{
			public override double GetValueInUnit(double dValue) 
			{
				if (dValue == 0)
					return 0;
				return 141.5/dValue - 131.5;
			}

			public override double GetValueInDensity(double dValue) 
			{
				if (dValue == -131.5)
					return 0;
				return 141.5/(dValue + 131.5);
			}
		}

		/// <summary>
		/// Baumé scale for liquids lighter than water: 140/d − 130, and its inverse.
		/// </summary>
		private class RegressionFormulardegBaumeLt: RegressionFormularBase
		{
			public override double GetValueInUnit(double dValue) 
			{
				if (dValue == 0)
					return 0;
				return 140/dValue - 130;
			}

			public override double GetValueInDensity(double dValue) 
			{
				if (dValue == -130)
					return 0;
				return 140/(dValue + 130);
			}
		}

		/// <summary>
		/// Baumé scale for liquids heavier than water: 145 − 145/d, and its inverse.
		/// </summary>
		private class RegressionFormulardegBaumeHt: RegressionFormularBase
		{
			public override double GetValueInUnit(double dValue) 
			{
				if (dValue == 0)
					return 0;
				return 145 - 145/dValue;
			}

			public override double GetValueInDensity(double dValue) 
			{
				if (dValue == 145)
					return 0;
				return -145/(dValue - 145);
			}
		}
		/// <summary>
		/// Percent by weight of a mix whose pure parts have densities p1 and p2: density p1 gives
		/// 0% and density p2 gives 100%. For example, p1 = 1, p2 = 2 and d = 1.5 give 66.7%.
		/// </summary>
		private class RegressionFormularpercentSolWt: RegressionFormularBase
		{
			public override double GetValueInUnit(double dValue) 
			{
				if (dValue == 0 || p1 == p2 )
					return 0;
				return ((p1*p2/(p1-p2)/dValue) - p2/(p1-p2))*100;
			}

			public override double GetValueInDensity(double dValue) 
			{
				dValue /= 100;
				if (dValue == -p2/(p1-p2) || p1 == p2)
					return 0;
				return p1*p2/(p1-p2)/(dValue + p2/(p1-p2));
			}
		}
		/// <summary>
		/// Percent by volume, linear in density: (d − p1)/(p2 − p1)·100. For example, p1 = 1, p2 =
		/// 2 and d = 1.5 give 50%.
		/// </summary>
		private class RegressionFormularpercentSolVol: RegressionFormularBase
		{
			public override double GetValueInUnit(double dValue) 
			{
				if ( p1 == p2 )
					return 0;
				return ((1/(p2-p1)*dValue) - p1/(p2-p1))*100;
			}

			public override double GetValueInDensity(double dValue) 
			{
				dValue /= 100;
				if ( p1 == p2 )
					return 0;
				return (dValue + p1/(p2-p1))*(p2-p1);
			}
		}

		/// <summary>
		/// GetValueInDensity solves v = (d − p1)/(1 − d/p2) for d, giving d = (v·p2 + p1·p2)/(v +
		/// p2).
		/// </summary>
		private class RegressionFormularPPAKgA: RegressionFormularBase
		{
			public override double GetValueInUnit(double dValue) 
			{
				if (dValue == -p2 )
					return 0;
				return (dValue - p1)/(1 - dValue/p2);
			}

			public override double GetValueInDensity(double dValue) 
			{
				if (dValue == -p2)
					return 0;
				return (dValue*p2 + p1*p2)/(dValue + p2);
			}
		}

		/// <summary>
		/// Brix is a cubic polynomial in density, so the reverse direction is found by search.
		/// </summary>
		private class RegressionFormulardegBrix: RegressionFormularBase
		{
			public override double GetValueInUnit(double dValue) 
			{
				return ((182.4601*dValue - 775.6821)*dValue +  1262.7794)*dValue - 669.5622;
			}

			public override double GetValueInDensity(double dValue) 
			{
				return  ApproximateValue(dValue);
			}

			private double ApproximateValue(double dValue)
			{
				return ApproximateValue(dValue, 1.5 , 0);
			}

			/// <summary>
			/// Step search from density 1.5 with step 2^-iTurns. A step is kept only if it moves
			/// closer, and the search stops within 1% of the target or after 20 turns. For target
			/// 20: 1.5 gives about 95, and 0.5 gives about -209, so 1.5 is kept; then 1.0 gives
			/// about 0, which is closer, so the search moves there.
			/// </summary>
			private double ApproximateValue(double dValue, double dDensityToCheck, int iTurns)
			{
				if (iTurns == 20)
				{
					return dDensityToCheck;
				}
				else
				{
					double dDensityCurrent = dDensityToCheck;
					double dValueCurrent = GetValueInUnit(dDensityCurrent);
					if (Math.Abs(dValueCurrent - dValue) <  Math.Abs(dValue / 100))
					{
						return dDensityCurrent;
					}

					if (dValueCurrent < dValue)
					{
						dDensityToCheck += Math.Pow(2, -iTurns);
					}
					else
					{
						dDensityToCheck -= Math.Pow(2, -iTurns);
					}

					double dValue2 = GetValueInUnit(dDensityToCheck);
					if (Math.Abs(dValueCurrent - dValue) < Math.Abs(dValue2 - dValue))
					{
						dDensityToCheck = dDensityCurrent;
					}
					return ApproximateValue(dValue, dDensityToCheck, iTurns + 1);
				}
			}
		}

		/// <summary>
		/// Shared defaults: linear plotting and identical display and base units, so the base
		/// conversion starts as a no-op.
		/// </summary>
		private static RegressionType eRegressionType = RegressionType.linear;
		private static int densityBaseUnit = 96;
		private static int densityUnit = 96;

		/// <summary>
		/// Plain values 0–8 choose the plot style. Each unit value adds one higher bit to
		/// exponentiell, so any unit selection implies an exponential fit.
		/// </summary>
		[Flags]
		public enum RegressionType 
		{
			linear		   = 0,
			exponentiell   = 1,
			step		   = 2,
			weightrac      = 4,
			step_degAPI    = 8,

			API			   = RegressionType.exponentiell + 16,
			degBrix		   = RegressionType.exponentiell + 32,
			degBaumeLt     = RegressionType.exponentiell + 64,
			degBaumeHt     = RegressionType.exponentiell + 128,
			percentSolWt   = RegressionType.exponentiell + 256,
			percentSolVol  = RegressionType.exponentiell + 512,
			PPA			   = RegressionType.exponentiell + 1024,
			KgA			   = RegressionType.exponentiell + 2048
		}

		/// <summary>
		/// Returns the value from the most recent exponential render. Other modes leave it
		/// unchanged.
		/// </summary>
		public static double GetCorrelationCoeff()
		{
			return CorrelationCoeff;
		}

		public static void SetAbsorbtionCoeff(double dCoeff)
		{
			AbsorbtionCoeff = dCoeff;
		}

		public static void SetThicknessM(double dThickness)
		{
			Thickness = dThickness;
		}

		public static void ErrorText(string sText)
		{
			sErrorText = sText;
		}

		public static void WarningText(string sText)
		{
			sWarningText = sText;
		}

		/// <summary>
		/// Zero disables the weight-mode entry point and its forced intercept.
		/// </summary>
		public static void SetWeighCountNullRate(double dCount)
		{
			WeighCountNullRate = dCount;
		}

		public static void SetDensityMedium1(double dDensity){DensityMedium1 = dDensity;}
		public static void SetDensityMedium2(double dDensity){DensityMedium2 = dDensity;}

		private static double AbsorbtionCoeff;

		private static double Thickness;

		private static string sErrorText;

		private static string sWarningText;

		private static double WeighCountNullRate = 0;

		private static double DensityMedium1 = 1;
		private static double DensityMedium2 = 2;

	}
}
