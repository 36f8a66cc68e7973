/*
 * Draws a curve given by parallel X and Y arrays into a bitmap chart: a light fill, grid lines,
 * axes through zero, axis captions and an optional dashed marker for one point. Axis range and
 * captions are held in static fields set by MinMax, XAxiesText and YAxiesText, so these must be
 * called before GetBitmap, and their values are shared by every caller. The shorter GetBitmap
 * overloads forward to the six-argument one with a scale of 1.0 and a selection of -1, meaning
 * none. Both axes always use the same range, either iMin to iMax or a symmetric range derived from
 * the data.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class SensLintabGraph
    {
        #region			PrivateMemberData
        /// <summary>
        /// Axis range used for both axes unless auto-scaling applies; iMax is also the magnitude at
        /// or above which samples are left out of auto-scaling, and the X value at which drawing of
        /// the curve stops.
        /// </summary>
        static int iMin;
        static int iMax;

        static string sXText;
        static string sYText;

        #endregion		PrivateMemberData

        #region			GraphSettings

        /// <summary>
        /// text of X-Axies
        /// </summary>
        /// <param name="sText"></param>
        public static void XAxiesText(string sText)
        {
            sXText = sText;
        }

        /// <summary>
        /// text of Y-Axies
        /// </summary>
        /// <param name="sText"></param>
        public static void YAxiesText(string sText)
        {
            sYText = sText;
        }

        /// <summary>
        /// min max values of X-/Y-Axies
        /// </summary>
        /// <param name="iMin"></param>
        /// <param name="iMax"></param>
        public static void MinMax(int iMin, int iMax)
        {
            SensLintabGraph.iMin = iMin;
            SensLintabGraph.iMax = iMax;
        }

        #endregion		GraphSettings

        #region			Bitmap

        /// <summary>
        /// no hilited point
        /// </summary>
        /// <param name="Xp"></param>
        /// <param name="Yp"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height)
        {
            return GetBitmap(Xp, Yp, width, height, -1);
        }

        /// <summary>
        /// optional index by iSelectedIndex
        /// </summary>
        /// <param name="Xp"></param>
        /// <param name="Yp"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="iSelectedIndex"></param>
        /// <returns></returns>
        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, int iSelectedIndex)
        {
            return GetBitmap(Xp, Yp, width, height, 1.0f, iSelectedIndex);
        }

        /// <summary>
        /// no hilited point
        /// </summary>
        /// <param name="Xp"></param>
        /// <param name="Yp"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="resolutionMultipicator"></param>
        /// <returns></returns>
        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, float resolutionMultipicator)
        {
            return GetBitmap(Xp, Yp, width, height, resolutionMultipicator, -1);
        }

        /// <summary>
        /// make a bitmap for a graphic
        /// </summary>
        /// <param name="Xp">X-Points of Curve</param>
        /// <param name="Yp">Y-Points of Curve</param>
        /// <returns></returns>
        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, float resolutionMultipicator, int iSelectedIndex)
        {
            // dimensions
            const int nTopBorder = 35;
            const int nLeftBorder = 50;
            const int nRightBorder = 60;
            const int nBottomBorder = 40;

            // Borders grow with the multiplier so a larger bitmap keeps its proportions; at 2.0
            // the left border is 100 and the top border 70 pixels.
            int nAdditionalTopBorder = (int)(nTopBorder * resolutionMultipicator);
            int nAdditionalLeftBorder = (int)(nLeftBorder * resolutionMultipicator);
            int nAdditionalRightBorder = (int)(nRightBorder * resolutionMultipicator);
            int nAdditionalBottomBorder = (int)(nBottomBorder * resolutionMultipicator);

            Size BitmapSize = new Size(width, height);
            // Plot area inside the borders; a 400 by 300 bitmap at scale 1.0 gives left 50, top
            // 35, width 290 and height 225.
            Rectangle Area = new Rectangle(nAdditionalLeftBorder, nAdditionalTopBorder, BitmapSize.Width - nAdditionalRightBorder - nAdditionalLeftBorder, BitmapSize.Height - nAdditionalBottomBorder - nAdditionalTopBorder);

            double dXMin = iMin;
            double dXMax = iMax;
            double dYMin = iMin;
            double dYMax = iMax;

            bool setMinMax = false;
            // Auto-scaling applies only with at least four samples whose third X differs from
            // iMax; otherwise the range stays iMin to iMax.
            if ((Xp.Length >= 4))
            {
                if (Xp[2] != iMax)
                {
                    setMinMax = true;
                }
            }

            if (setMinMax)
            {
                double maxValue = 0.0;
                // Yp is read at every index of Xp, so it must be at least as long as Xp.
                for (int iIndex = 0; iIndex < Xp.Length; iIndex++)
                {
                    double dValueX = Math.Abs(Xp[iIndex]);

                    // Samples whose magnitude reaches iMax are not counted toward the largest
                    // magnitude.
                    if (dValueX < iMax)
                    {
                        if (dValueX > maxValue)
                        {
                            maxValue = dValueX;
                        }
                    }

                    double dValueY = Math.Abs(Yp[iIndex]);
                    if (dValueY < iMax)
                    {
                        if (dValueY > maxValue)
                        {
                            maxValue = dValueY;
                        }
                    }
                }
                // adapt coordinates

                if (maxValue > 0.0)
                {
                    // Rounds the largest magnitude up to 1, 2 or 5 times a power of ten. For 37:
                    // log is about 1.57, floor 1, dDif 3.7, so the range becomes -50 to 50.
                    double dLog = Math.Log10(maxValue);
                    double dLogFloor = Math.Floor(dLog);
                    int iLogFloor = (int)dLogFloor;
                    // Rounding to six places keeps an exact power such as 100 at dDif 1.0, so it
                    // maps to 100 rather than 200.
                    double dDif = Math.Round(Math.Pow(10.0, dLog - iLogFloor), 6);

                    // Magnitudes below 0.0001 are raised to a range of 0.001; for 0.00005 the
                    // floor is -5, which becomes -3.
                    if (iLogFloor <= -4)
                    {
                        iLogFloor = -3;
                        dDif = 1.0;
                    }

                    if (dDif <= 1.0)
                        maxValue = Math.Pow(10.0, iLogFloor);
                    else if (dDif <= 2.0)
                        maxValue = Math.Pow(10, iLogFloor) * 2.0;
                    else if (dDif <= 5.0)
                        maxValue = Math.Pow(10, iLogFloor) * 5.0;
                    else
                        maxValue = Math.Pow(10, iLogFloor) * 10.0;

                    dXMin = -maxValue;
                    dXMax = maxValue;
                    dYMin = -maxValue;
                    dYMax = maxValue;
                }
            }


            // calculate null line
            int nNullX = Area.Left + (int)((Area.Right - Area.Left) / (dXMax - dXMin) * (double)-dXMin);
            int nNullY = Area.Bottom - (int)((Area.Bottom - Area.Top) / (dYMax - dYMin) * (double)-dYMin);

            // new bitmap
            Bitmap bitmap = new Bitmap(BitmapSize.Width, BitmapSize.Height);
            Graphics g = Graphics.FromImage(bitmap);

            // draw background
            g.Clear(Color.White);

            // create pens
            Pen pFrame = new Pen(Color.Black, resolutionMultipicator);
            Pen pLine = new Pen(Color.FromArgb(170, 170, 170), resolutionMultipicator);
            Font fFont = new Font("Arial", 8.0f * resolutionMultipicator);

            Brush bText = new SolidBrush(Color.Black);
            Brush bText2 = new SolidBrush(Color.Red);
            Brush bText3 = new SolidBrush(Color.Blue);

            // X-Achsentext, dazu messen wir einmal die Stringhöhe
            string s = "X";
            SizeF size = g.MeasureString(s, fFont);
            // Half the text height, used to centre the tick labels on the grid lines vertically.
            int h = (int)(size.Height / 2.0f);

            // botto, null und left koordinaten
            Brush bFill = new SolidBrush(Color.FromArgb(255, 250, 210));
            g.FillRectangle(bFill, new Rectangle(Area.Left, Area.Top, Area.Width, Area.Height));

            // einzelnen Linien,
            double dXStepSize = (dYMax - dYMin) / 10.0;
            double dXPix = Area.Height / (double)(dYMax - dYMin);
            for (int i = -5; i <= 5; i++)
            {
                Point p1 = new Point(Area.Left, nNullY);
                Point p2 = new Point(Area.Right, nNullY);
                p1.Offset(0, -(int)(i * dXStepSize * dXPix));
                p2.Offset(0, -(int)(i * dXStepSize * dXPix));
                g.DrawLine(pLine, p1, p2);
                s = (dXStepSize * i).ToString("0.###");
                size = g.MeasureString(s, fFont);

                // Only i = -5, 0 and 5 get a label, which is half the range below zero, zero, and
                // half the range above.
                if (i % 5 == 0) // every 100%
                {
                    // Labels sit left of the area with a gap of 3 scaled pixels.
                    g.DrawString(s, fFont, bText, p1.X - size.Width - 3 * resolutionMultipicator, p1.Y - h);
                }
            }
            // einzelnen Linien,
            double dYStepSize = (dXMax - dXMin) / 10.0;
            double dYPix = Area.Height / (double)(dXMax - dXMin);
            for (int i = -5; i <= 5; i++)
            {
                Point p1 = new Point(nNullX, Area.Bottom);
                Point p2 = new Point(nNullX, Area.Top);
                p1.Offset((int)(i * dYStepSize * dYPix), 0);
                p2.Offset((int)(i * dYStepSize * dYPix), 0);
                g.DrawLine(pLine, p1, p2);
                s = (dYStepSize * i).ToString("0.###");
                size = g.MeasureString(s, fFont);

                if (i % 5 == 0) // every 100%
                {
                    // This offset of 10 pixels below the bottom does not grow with the multiplier.
                    g.DrawString(s, fFont, bText, p1.X - size.Width / 2.0f, p1.Y + 10);
                }
            }

            // Frame
            int nLeft = Area.Top;
            int nRight = Area.Bottom;
            int nBottom = Area.Left;
            int nTop = Area.Right;

            // Axes are 2 scaled pixels wide and cross at the zero point, not at the area edges.
            Pen p = new Pen(Color.FromArgb(0, 0, 0), 2.0f * resolutionMultipicator);
            Point p8 = new Point(nBottom, nNullY);
            Point p9 = new Point(nTop, nNullY);
            g.DrawLine(p, p8, p9);
            p8 = new Point(nNullX, nRight);
            p9 = new Point(nNullX, nLeft);
            g.DrawLine(p, p8, p9);

            // axies texts
            // y axie
            s = sYText;
            size = g.MeasureString(s, fFont);
            // The clamp only matters when the bitmap is narrower than the borders, which makes
            // Area.Left negative.
            float textLoc = Area.Left;
            if (textLoc < 0) textLoc = 0;
            g.DrawString(s, fFont, bText, textLoc, Area.Top - 25 * resolutionMultipicator);

            // x axie
            s = sXText;
            size = g.MeasureString(s, fFont);
            // X caption is right-aligned to the area and sits 25 scaled pixels below it.
            float noscale = Area.Bottom + 25 * resolutionMultipicator;
            if (noscale < 0) noscale = 0;

            g.DrawString(s, fFont, bText, new RectangleF(new PointF(Area.Right - size.Width, noscale), size));

            // draw curve
            Pen pCurve = new Pen(Color.FromArgb(228, 33, 33), 2.0f * resolutionMultipicator);
            // From here on, dYPix converts X data to pixels and dXPix converts Y data, matching
            // the grid spacing.
            var Y = Yp[0];
            var X = Xp[0];
            Point tmpP = new Point(nNullX, nNullY);
            // The curve starts at data coordinates 100 times iMin on both axes; the first pass
            // clips this start to the left and bottom edges before drawing.
            tmpP.Offset((int)(iMin * 100 * dYPix), -(int)(iMin * 100 * dXPix));
            // The loop makes one pass past the last sample, in which int.MaxValue stands in for
            // both coordinates.
            for (int i = 0; i <= Xp.Length; i++)
            {
                if (i == Xp.Length) // last point
                {
                    X = int.MaxValue;
                    Y = int.MaxValue;
                }
                else
                {
                    X = Xp[i];
                    Y = Yp[i];
                }

                // A Y above iMax is only traced; the point is still drawn, clipped to the area.
                if (Y > iMax)
                {
                    System.Diagnostics.Trace.WriteLine("Y is out of range");
                }

                Point p3 = new Point(nNullX, nNullY);
                p3.Offset((int)(X * dYPix), -(int)(Y * dXPix));

                // Moves the start point along the segment onto the left edge. For tmpP (30,200)
                // and p3 (60,170), m is 1 and tmpP becomes (50,180), which lies on that line.
                if (tmpP.X < Area.Left)
                {
                    double m = (p3.Y - tmpP.Y) / (double)(tmpP.X - p3.X);
                    tmpP.Y += (int)((tmpP.X - Area.Left) * m);
                    tmpP.X = Area.Left;
                }
                // Moves the start point along the segment up to the bottom edge, using the inverse
                // slope.
                if (tmpP.Y > Area.Bottom)
                {
                    double m = (p3.X - tmpP.X) / (double)(tmpP.Y - p3.Y);
                    tmpP.X += (int)((tmpP.Y - Area.Bottom) * m);
                    tmpP.Y = Area.Bottom;
                }

                // Moves the end point back along the segment onto the right edge.
                if (p3.X > Area.Right)
                {
                    double m = (p3.Y - tmpP.Y) / (double)(tmpP.X - p3.X);
                    p3.Y += (int)((p3.X - Area.Right) * m);
                    p3.X = Area.Right;
                }
                // Moves the end point along the segment down to the top edge.
                if (p3.Y < Area.Top)
                {
                    double m = (p3.X - tmpP.X) / (double)(tmpP.Y - p3.Y);
                    p3.X += (int)((p3.Y - Area.Top) * m);
                    p3.Y = Area.Top;
                }


                // A segment whose end is not right of its start, including a vertical one, is
                // skipped, but tmpP still moves on to p3.
                if (tmpP.X < p3.X) // die Liste ist nicht sortiert, somit können Werte außerhalb des Diagramms auftreten
                    g.DrawLine(pCurve, tmpP, p3);

                tmpP = p3;

                // Stops after the first point whose X, rounded to four places, reaches iMax; later
                // samples and the extra pass are then not drawn.
                if (Math.Round(X, 4) >= iMax)
                {
                    break;
                }
            }

            // mark selected
            if (iSelectedIndex >= 0)
            {
                Pen selectionPen = new Pen(Color.Black);
                selectionPen.DashStyle = DashStyle.Dash;

                Point p1Selected = new Point(nNullX, nNullY);
                p1Selected.Offset((int)(Xp[iSelectedIndex] * dYPix), -(int)(Yp[iSelectedIndex] * dXPix));
                Point p2Selected = new Point(nNullX, nNullY);
                p2Selected.Offset(0, -(int)(Yp[iSelectedIndex] * dXPix));
                Point p3Selected = new Point(nNullX, nNullY);
                p3Selected.Offset((int)(Xp[iSelectedIndex] * dYPix), 0);

                g.DrawLine(selectionPen, p2Selected, p1Selected);
                g.DrawLine(selectionPen, p3Selected, p1Selected);
            }

            // Raises the DPI by the multiplier, so a caller that scales width and height by the
            // same factor keeps the physical size; 96 DPI at 2.0 becomes 192.
            float horRes = bitmap.HorizontalResolution * resolutionMultipicator;
            float verRes = bitmap.VerticalResolution * resolutionMultipicator;
            bitmap.SetResolution(horRes, verRes);

            return bitmap;
        }
        #endregion		Bitmap

    }
}
