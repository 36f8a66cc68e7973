#define Resolution

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	public class TankPict
	{
		TankDefinitionBase tank;
		int maxWidth;
		int maxHeight;
		double scale;
		Color highlightColor;
		bool hiResolution;
		string text100Percent;

		public TankPict(TankDefinitionBase tank, int maxWidth, int maxHeight)
		{
			this.tank = tank;
			this.maxWidth = maxWidth;
			this.maxHeight = maxHeight;
			highlightColor = Color.FromArgb(255, 255, 192);
			hiResolution = false;
			text100Percent = "";
		}

		public Color HighlightColor
		{
			get { return highlightColor; }
			set { highlightColor = value; }
		}

		public bool HiResolution
		{
			get { return hiResolution; }
			set { hiResolution = value; }
		}

		public string Text100Percent
		{
			get { return text100Percent; }
			set { text100Percent = value; }
		}

		public Bitmap GetBitmap(string highlight)
		{
			if (maxWidth == 0)
				maxWidth = 1;
			if (maxHeight == 0)
				maxHeight = 1;

			int howManyFold = hiResolution ? 2 : 1;
			int width = maxWidth;
			int height = maxHeight;
			Bitmap bitmap = new Bitmap(width, height);
			int heightMiddle, yOffset, heightTop, hOverall;
			Graphics graphics;
			Pen pen;

			// Teigherte berechnen
			if (tank is TankDefinitionLy)
			{
				float rotateAngle = (float) ((tank as TankDefinitionLy).Angle);
				double dia1 = (tank as TankDefinitionLy).InnerDia;
				dia1 += (tank as TankDefinitionLy).CentralHeight * Math.Sin((tank as TankDefinitionLy).Angle * Math.PI / 180);
				if (dia1 == 0)
					return bitmap;
				this.scale = height * 0.9 / dia1;
				scale = Math.Min(scale, width * 0.8 / tank.WTotal);
			}
			else
			{
				if (tank.HTotal == 0)
					return bitmap;
				if (tank is TankDefinitionSegment)
				{
					scale = height * 0.9 / tank.HTotal;
					scale = Math.Min(scale, width * 0.4 / tank.WTotal);
				}
				else
				{
					scale = height * 0.9 / tank.HTotal;
					scale = Math.Min(scale, width * 0.8 / tank.WTotal);
				}
			}
			heightMiddle = height / 2;

			// Offset auf Ausgangswert
			yOffset = 0;
			heightTop = 0;
			hOverall = 0;

			// Zeichenwerkzeuge
			graphics = Graphics.FromImage(bitmap);
			pen = new Pen(Color.FromArgb(0, 0, 0), howManyFold);

			if (!tank.Valid)
				return bitmap;

			if (tank is TankDefinitionSphere)
			{
				int dia2 = (int)((tank as TankDefinitionSphere).InnerDia * scale);
				graphics.DrawEllipse(pen, width / 2 - dia2 / 2, height / 2 - dia2 / 2, dia2, dia2);
				hOverall = heightMiddle - dia2 / 2;
				heightTop = heightMiddle + dia2 / 2;
			}

			if (tank is TankDefinitionSt || tank is TankDefinitionLy)
			{
				// Deckel/Boden
				TankEnd capTop;
				TankEnd capBottom;
				// Kesseldurchmesser
				int diameter;
				int height1;
				if (tank is TankDefinitionSt)
				{
					diameter = (int)((tank as TankDefinitionSt).InnerDia * scale);
					capTop = (tank as TankDefinitionSt).top;
					capBottom = (tank as TankDefinitionSt).bottom;
					height1 = (int)((tank as TankDefinitionSt).CentralHeight * scale);
					yOffset = height / 2 - (int)((tank.HTotal / 2) * scale);
				}
				else
				{
					diameter = (int)((tank as TankDefinitionLy).InnerDia * scale);
					capTop = (tank as TankDefinitionLy).top;
					capBottom = (tank as TankDefinitionLy).bottom;
					height1 = (int)((tank as TankDefinitionLy).CentralHeight * scale);
					yOffset = height / 2 - (int)((tank.WTotal / 2) * scale);
				}

				// Calculating scaled pictures cap
				int capTopHeight = 0;
				GraphicsPath capTopScaledPath = getCap(capTop, ref capTopHeight);

				Matrix matrix = new Matrix();
				matrix.Rotate(180F);
				capTopScaledPath.Transform(matrix);


				matrix = new Matrix();
				matrix.Translate(width / 2, capTopHeight + yOffset);
				capTopScaledPath.Transform(matrix);

				// Body
				GraphicsPath bodyScaledPath = new GraphicsPath();

				bodyScaledPath.AddRectangle(new Rectangle(-diameter / 2, 0, diameter, height1));


				matrix = new Matrix();
				matrix.Translate(width / 2, capTopHeight + yOffset);
				bodyScaledPath.Transform(matrix);

				// Bodencap
				int capBottomHeight = 0;
				GraphicsPath capBottomScaledPath = getCap(capBottom, ref capBottomHeight);
				matrix = new Matrix();

				capTopHeight++;		// seemed to be one pixel to low
				matrix.Translate(width / 2, capTopHeight + height1 + yOffset);
				capBottomScaledPath.Transform(matrix);

				Brush highlightBrush;
				if (tank is TankDefinitionLy)
				{
					float rotateAngle = (float) ((tank as TankDefinitionLy).Angle);
					matrix = new Matrix();
					matrix.RotateAt(90 + rotateAngle, new PointF(width / 2, height / 2));
					capTopScaledPath.Transform(matrix);
					bodyScaledPath.Transform(matrix);
					capBottomScaledPath.Transform(matrix);
					double overall = diameter;
					overall += (this.scale * (tank as TankDefinitionLy).CentralHeight * Math.Sin((tank as TankDefinitionLy).Angle * Math.PI / 180));

					hOverall = heightMiddle - (int)((overall) / 2);
					heightTop = heightMiddle + (int)((overall) / 2);

				}
				else
				{
					hOverall = yOffset;
					heightTop = yOffset + (int)(tank.HTotal * scale);
				}

				highlightBrush = new SolidBrush(highlightColor);
				if (highlight == "top" || highlight == "all")
				{
					graphics.FillPath(highlightBrush, capTopScaledPath);
				}
				graphics.DrawPath(pen, capTopScaledPath);

				if (highlight == "center" || highlight == "all")
				{
					graphics.FillPath(highlightBrush, bodyScaledPath);
				}
				graphics.DrawPath(pen, bodyScaledPath);

				if (highlight == "bottom" || highlight == "all")
				{
					graphics.FillPath(highlightBrush, capBottomScaledPath);
				}
				graphics.DrawPath(pen, capBottomScaledPath);
			}

			if (tank is TankDefinitionSegment)
			{
				int dia;
				int height1 = 0;
				int heightOffset = 0;
				int highlightCount = 0;
				TankDefinitionSegment tds = (tank as TankDefinitionSegment);

				Matrix matrix = new Matrix();
				yOffset = height / 2 - (int)((tank.HTotal / 2) * scale);
				hOverall = yOffset;
				heightTop = yOffset + (int)(tank.HTotal * scale);


				foreach (TankSegment ts in tds.Items)
				{

					// Calculating scaled pictures cap
					GraphicsPath leftSegment = new GraphicsPath();
					GraphicsPath rightSegment = new GraphicsPath();

					if (ts is TankSegmentBox)
					{
						int xwidth = (int)((ts as TankSegmentBox).XWidth * scale);
						height1 = (int)(ts.Height * scale);
						leftSegment.AddRectangle(new Rectangle(-xwidth / 2, 0, xwidth, height1));
						int ywidth = (int)((ts as TankSegmentBox).YWidth * scale);
						height1 = (int)(ts.Height * scale);
						rightSegment.AddRectangle(new Rectangle(-ywidth / 2, 0, ywidth, height1));
					}
					if (ts is TankSegmentCylinder)
					{
						dia = (int)((ts as TankSegmentCylinder).Diameter * scale);
						height1 = (int)(ts.Height * scale);
						leftSegment.AddRectangle(new Rectangle(-dia / 2, 0, dia, height1));
						rightSegment.AddRectangle(new Rectangle(-dia / 2, 0, dia, height1));
					}
					if (ts is TankSegmentCone)
					{
						int diaBottom = (int)((ts as TankSegmentCone).DiameterBottom * scale);
						int diaTop = (int)((ts as TankSegmentCone).DiameterTop * scale);
						height1 = (int)(ts.Height * scale);
						Point[] points = new Point[4];
						points[0] = new Point(-diaTop / 2, 0);
						points[1] = new Point(diaTop / 2, 0);
						points[2] = new Point(diaBottom / 2, height1);
						points[3] = new Point(-diaBottom / 2, height1);
						leftSegment.AddPolygon(points);
						rightSegment.AddPolygon(points);
					}
					if (ts is TankSegmentPyramid)
					{
						int xwidthBottom = (int)((ts as TankSegmentPyramid).XWidthBottom * scale);
						int xwidthTop = (int)((ts as TankSegmentPyramid).XWidthTop * scale);
						height1 = (int)(ts.Height * scale);
						Point[] points = new Point[4];
						points[0] = new Point(-xwidthTop / 2, 0);
						points[1] = new Point(xwidthTop / 2, 0);
						points[2] = new Point(xwidthBottom / 2, height1);
						points[3] = new Point(-xwidthBottom / 2, height1);
						leftSegment.AddPolygon(points);

						int ywidthBottom = (int)((ts as TankSegmentPyramid).YWidthBottom * scale);
						int ywidthTop = (int)((ts as TankSegmentPyramid).YWidthTop * scale);
						height1 = (int)(ts.Height * scale);
						points = new Point[4];
						points[0] = new Point(-ywidthTop / 2, 0);
						points[1] = new Point(ywidthTop / 2, 0);
						points[2] = new Point(ywidthBottom / 2, height1);
						points[3] = new Point(-ywidthBottom / 2, height1);
						rightSegment.AddPolygon(points);
					}


					matrix = new Matrix();
					matrix.Translate(width / 4, heightOffset + yOffset);
					leftSegment.Transform(matrix);
					matrix = new Matrix();
					matrix.Translate(width / 4 + width / 2, heightOffset + yOffset);
					rightSegment.Transform(matrix);

					Brush highlightBrush = new SolidBrush(highlightColor);
					if (highlight == highlightCount.ToString())
					{
						graphics.FillPath(highlightBrush, leftSegment);
						graphics.FillPath(highlightBrush, rightSegment);
					}
					graphics.DrawPath(pen, leftSegment);
					graphics.DrawPath(pen, rightSegment);
					heightOffset += height1;
					highlightCount++;
				}
			}





			if (highlight == "adjustment")
			{
				Brush black = new SolidBrush(Color.FromArgb(0, 0, 0));
				Pen lineHeStart = new Pen(Color.FromArgb(150, 150, 150), howManyFold);
				lineHeStart.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				lineHeStart.DashPattern = new float[2] { 5, 5 };

				int height1 = hOverall + (int)(tank.AbglHe_100 * scale);
				Point left = new Point(40 * howManyFold, height1);
				Point right = new Point(width - 40 * howManyFold, height1);
				graphics.DrawLine(lineHeStart, left, right);
				graphics.DrawString("100%", new Font("Arial", 8 * howManyFold, FontStyle.Regular), black, 0, height1 - 7 * howManyFold);
				if (text100Percent.Trim() != "")
				{
					graphics.DrawString(text100Percent, new Font("Arial", 8 * howManyFold, FontStyle.Regular), black, 0, height1 - 7 * howManyFold + 12 * howManyFold);
				}

				height1 = heightTop - (int)(tank.AbglHe_0 * scale);
				left = new Point(40 * howManyFold, height1);
				right = new Point(width - 40 * howManyFold, height1);
				graphics.DrawLine(lineHeStart, left, right);
				graphics.DrawString("0%", new Font("Arial", 8 * howManyFold, FontStyle.Regular), black, 10, height1 - 7 * howManyFold);

				if (tank.AbglHeGrayed_100 / tank.HTotal > 0.01 || tank.AbglHeGrayed_0 / tank.HTotal > 0.01)
				{
					int abgl100 = hOverall + (int)(tank.AbglHeGrayed_100 * scale);
					int abgl0 = heightTop - (int)(tank.AbglHeGrayed_0 * scale);
					int headWidth = (int)(tank.WTotal * scale) + 10;
					int centerLine = width / 2 - headWidth / 2;
					int alpha = Color.Gray.ToArgb() & 0x4fffffff;	// 1/3 Alpha
					Brush grayBrush = new SolidBrush(Color.FromArgb(alpha));

					if (tank.AbglHeGrayed_100 / tank.HTotal > 0.01)
						graphics.FillRectangle(grayBrush, centerLine, hOverall, headWidth, abgl100 - hOverall);
					if (tank.AbglHeGrayed_0 / tank.HTotal > 0.01)
						graphics.FillRectangle(grayBrush, centerLine, abgl0, headWidth, heightTop - abgl0);
				}
			}




#if Resolution
			if (hiResolution)
			{
				float hr = graphics.DpiX * howManyFold;
				float vr = graphics.DpiY * howManyFold;
				bitmap.SetResolution(hr, vr);
			}
#endif
			return bitmap;
		}

		private GraphicsPath getCap(TankEnd cap, ref int h)
		{
			GraphicsPath gp = new GraphicsPath();
			int dia = 0;

			switch (cap.Bodentyp)
			{
				case TankEnd.CapType.D6608:
				case TankEnd.CapType.Dkloepper:
				case TankEnd.CapType.Dkorb:
				case TankEnd.CapType.D6618:
					dia = (int)((cap as TankEndRounded).InnerDia * scale);
					h = (int)((cap as TankEndRounded).Height * scale);
					if (h > 0 && dia > 1)
						gp.AddArc(-dia / 2, -h, dia, 2 * h, 0, 180);
					break;

				case TankEnd.CapType.Dflach:
					break;

				case TankEnd.CapType.Dkegel:
					int diaBottom = (int)((cap as TankEndCone).InnerDia * scale);
					int diaTop = (int)((cap as TankEndCone).EndDia * scale);
					h = (int)((cap as TankEndCone).Height * scale);
					Point[] points = new Point[]{	new Point(-diaBottom / 2, 0), 
                                                    new Point(diaBottom / 2, 0),
                                                    new Point(diaTop / 2, h),
                                                    new Point(-diaTop / 2, h)};
					gp.AddPolygon(points);
					break;

				case TankEnd.CapType.Dkugel:
					dia = (int)((cap as TankEndSpheric).InnerDia * scale);
					h = (int)((cap as TankEndSpheric).Height * scale);
					int r = (int)((cap as TankEndSpheric).R * scale);
					double angle = Math.Atan2(dia / 2, r - h) * 180 / Math.PI;
					if (h > 0 && dia > 1 && r > 0)
						gp.AddArc(-r, -r, 2 * r, 2 * r, 90 - (float)angle, (float)(angle * 2));
					Matrix bc = new Matrix();
					bc.Translate(0, h - r);
					gp.Transform(bc);
					break;

				case TankEnd.CapType.DSchraeg:
					dia = (int)((cap as TankEndSlope).InnerDia * scale);
					h = (int)((cap as TankEndSlope).Height * scale);
					points = new Point[]{new Point(-dia / 2, 0), 
                                               new Point(dia / 2, 0),
                                               new Point(dia / 2, h)};
					gp.AddPolygon(points);
					break;

			}

			return gp;
		}
	}
}
