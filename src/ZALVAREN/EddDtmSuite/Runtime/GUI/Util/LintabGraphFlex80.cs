/*
 * Renders a line graph into a new Bitmap, with both axes fixed to a 0–100 scale. Optional grey
 * bands mark the regions below abgl0 and above abgl100. The public overloads fill in defaults and
 * lead to the twelve-argument GetBitmap. That method draws the background, the bands, the grid and
 * labels, the axes with arrowheads, the caller's axis titles, and the red curve, then optionally
 * dashed guides to one point. Last, it sets the DPI. Unlike LintabGraph, the margins are not
 * scaled by the multiplier; on wide images the plot is moved right instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Summary description for LintabGraph.
    /// </summary>
    public class LintabGraphFlex80
    {

        /// <summary>
        /// The overloads use -1 for iSelectedIndex to mean no marked point and 1 for the
        /// multiplier. The axis titles must always be supplied.
        /// </summary>
        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, Color backCol, bool showAbgl, double abgl0, double abgl100, string nameX, string nameY)
        {
            return GetBitmap(Xp, Yp, width, height, -1, backCol, showAbgl, abgl0, abgl100, nameX, nameY);
        }


        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, int iSelectedIndex, Color backCol, bool showAbgl, double abgl0, double abgl100, string nameX, string nameY)
        {
            return GetBitmap(Xp, Yp, width, height, 1, iSelectedIndex, backCol, showAbgl, abgl0, abgl100, nameX, nameY);
        }
        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, float resolutionMultipicator, Color backCol, bool showAbgl, double abgl0, double abgl100, string nameX, string nameY)
        {
            return GetBitmap(Xp, Yp, width, height, resolutionMultipicator, -1, backCol, showAbgl, abgl0, abgl100, nameX, nameY);
        }

        /// <summary>
        /// Yp must not be empty and must cover every index of Xp that is reached. Values map onto
        /// the 0–100 scale of both axes.
        /// </summary>
        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, float resolutionMultipicator, int iSelectedIndex, Color backCol, bool showAbgl, double abgl0, double abgl100, string nameX, string nameY)
        {

            //left space
            int iLeftSpace = 30;
            //offset from left (for Y-Axis)
            int offsetGraphLeft = 50;
            //right space
            int iRightSpace = 50;
            //bottom space
            int iBottomspace = 25;

            //this is because of the bad graph resolution , the x-axis from 100-200% were not shown, until the screen size was larger than 1,5 m
            if (width >= 500)
            {
                // When the image is at least 500 wide and the multiplier is below 1.5, the plot
                // starts a third of the way across. For example, width 600 puts the plot at x =
                // 200 and gives it a width of 600 - 50 - 200 = 350.
                if (resolutionMultipicator < 1.5)
                {
                    offsetGraphLeft = width / 3;//is between resolution 1.0 and  1.5
                }
            }


            //size of the graph
            Size s1 = new Size(width, height);
            //rec of the graph
            Rectangle recGraph = new Rectangle(offsetGraphLeft, iLeftSpace, s1.Width - iRightSpace - offsetGraphLeft, s1.Height - iBottomspace - iLeftSpace);


            //Bitmap iamge
            Bitmap bmp = new Bitmap(s1.Width, s1.Height);

            //Graphics
            Graphics g = Graphics.FromImage(bmp);
            // Here the whole image takes backCol, so the plot area and the margins match.
            g.Clear(backCol);

            Pen p = new Pen(Color.Black, resolutionMultipicator);
            Pen penThin = new Pen(Color.FromArgb(170, 170, 170), resolutionMultipicator);
            Font fText = new Font("Arial", 8 * resolutionMultipicator);
            Brush bText = new SolidBrush(Color.Black);
            Brush bTextRed = new SolidBrush(Color.Red);
            Brush bTextBlue = new SolidBrush(Color.Blue);

            string sText = "X";
            SizeF textSize = g.MeasureString(sText, fText);


            //height for number for y-axis
            int iYOffsetText = (int)(textSize.Height / 2);

            //----------------


            Brush bWhite = new SolidBrush(backCol);
            //-------------------------------------
            //Fill middle with wite color
            g.FillRectangle(bWhite, new Rectangle(recGraph.Left, recGraph.Top, recGraph.Width, recGraph.Height));

            //-------------------------------------
            //Fill abgl middle with deleye color
            if (showAbgl)
            {
                Brush bAbgl = new SolidBrush(Color.FromArgb(230, 230, 230));
                try
                {
                    // The left band covers 0 to abgl0 and the right band covers abgl100 to the
                    // right edge. With a plot width of 350, abgl0 = 10 and abgl100 = 90, each band
                    // is 35 pixels wide, and the right band starts at Left + 315.
                    g.FillRectangle(bAbgl, new Rectangle(recGraph.Left, recGraph.Top, (int)(abgl0 * (recGraph.Width / 100.0)), recGraph.Height));
                    g.FillRectangle(bAbgl, new Rectangle(recGraph.Left + (int)(abgl100 * (recGraph.Width / 100.0)), recGraph.Top, recGraph.Width - (int)(abgl100 * (recGraph.Width / 100.0)), recGraph.Height));
                }
                catch { }
            }
            //-------------------------------------
            //Draw Y-Axis 
            //-------------------------------------

            int iStep = 100; //10%-Schritte
            int iStep100 = 10; //bei 100 10-Striche
            // valY is pixels per unit on the 0–100 scale. Gridlines are drawn every 10, labels
            // only at multiples of 20.
            double valY = (recGraph.Height / (double)iStep);
            for (int i = 0; i <= iStep; i = i + iStep100)
            {
                Point p1 = new Point(recGraph.Left, recGraph.Bottom);
                Point p2 = new Point(recGraph.Right, recGraph.Bottom);
                // Screen y grows downward, so each gridline is moved up from recGraph.Bottom.
                p1.Offset(0, -(int)(i * valY));
                p2.Offset(0, -(int)(i * valY));

                g.DrawLine(penThin, p1, p2);

                //draw number  1.00
                sText = i.ToString();
                textSize = g.MeasureString(sText, fText);
                //Number left from graph
                if (i % 20 == 0) g.DrawString(sText, fText, bText, p1.X - textSize.Width - 3 * resolutionMultipicator, p1.Y - iYOffsetText);

            }

            //-------------------------------------
            //Draw x-Axis 
            //-------------------------------------

            iStep = 100; //10%-Schritte
            iStep100 = 10; //bei 100 10-Striche
            // valX is horizontal pixels per unit. With a width of 350 it is 3.5, so the gridline
            // for 20 is at Left + 70.
            double valX = (recGraph.Width / (double)iStep);
            for (int i = 0; i <= iStep; i = i + iStep100)
            {
                Point p1 = new Point(recGraph.Left, recGraph.Bottom);
                Point p2 = new Point(recGraph.Left, recGraph.Top);
                p1.Offset((int)(i * valX), 0);
                p2.Offset((int)(i * valX), 0);

                g.DrawLine(penThin, p1, p2);

                //draw number  0.1
                sText = i.ToString();
                // The label is centred under its gridline by shifting it left by half its width.
                textSize = g.MeasureString(sText, fText);

                //0.1 number center
                if (i % 20 == 0) g.DrawString(sText, fText, bText, p1.X - textSize.Width / 2, p1.Y + 10);
            }

            //------------------------
            //Draw Axis
            //------------------------

            Pen pAxis = new Pen(Color.FromArgb(0, 0, 0), 2 * resolutionMultipicator);

            Point pAxisStart = new Point(recGraph.Left, recGraph.Bottom);
            // Both axes reach 25 scaled pixels past the plot. The arrow cap is set once on the
            // shared pen, so both lines end in an arrowhead.
            Point pAxisEnd = new Point(recGraph.Right + (int)(25 * resolutionMultipicator), recGraph.Bottom);
            pAxis.EndCap = LineCap.Custom;
            AdjustableArrowCap aAxis = new AdjustableArrowCap(5f, 10f);
            pAxis.CustomEndCap = aAxis;
            g.DrawLine(pAxis, pAxisStart, pAxisEnd);

            pAxisStart = new Point(recGraph.Left, recGraph.Bottom);
            pAxisEnd = new Point(recGraph.Left, recGraph.Top - (int)(25 * resolutionMultipicator));
            g.DrawLine(pAxis, pAxisStart, pAxisEnd);


            //------------------------
            //Draw Letters
            //------------------------
            //Linearity text

            sText = nameY;
            // The Y title is right-aligned to end 5 pixels left of the plot.
            textSize = g.MeasureString(sText, fText);
            if (recGraph.Left - textSize.Width - 5 < 0)
            {
                // If the title would start left of the image, each space becomes a line break so
                // the title stacks into a narrower block. It is then measured again.
                sText = nameY.Replace(" ", "\r\n");
                textSize = g.MeasureString(sText, fText);
            }
            g.DrawString(sText, fText, bText, recGraph.Left - textSize.Width - 5, recGraph.Top - 20 * resolutionMultipicator);

            sText = nameX;
            textSize = g.MeasureString(sText, fText);

            // The X title starts 10 scaled pixels past the plot's right edge. If it is wider than
            // 35 scaled pixels, Offset turns negative so that its right edge stays at Right + 40
            // scaled pixels. For example, a width of 50 at multiplier 1 gives Offset = -15.
            float Offset = 5 * resolutionMultipicator;
            if (textSize.Width > 35 * resolutionMultipicator)
            {
                Offset = 35 * resolutionMultipicator - textSize.Width;
            }


            g.DrawString(sText, fText, bText, recGraph.Left + recGraph.Width + Offset + 5 * resolutionMultipicator, recGraph.Bottom + 10 * resolutionMultipicator);
            //------------------------
            //Draw Lin
            //------------------------

            Pen penLin = new Pen(Color.FromArgb(228, 33, 33), 2 * resolutionMultipicator);

            // The curve starts on the Y axis at height Yp[0], so the first segment joins it to the
            // first real point.
            double XYWert = Yp[0];
            Point pNext = new Point(recGraph.Left, recGraph.Bottom);
            pNext.Offset(0, -(int)(XYWert * valY));


            XYWert = Yp[0];
            pNext = new Point(recGraph.Left, recGraph.Bottom);
            pNext.Offset(0, -(int)(XYWert * valY));

            for (int i = 0; i < Xp.Length; i++)
            {
                XYWert = Yp[i];
                // A Y value over 100 is only traced and is still drawn, above the plot.
                if (XYWert > 100)
                {
                    Trace.WriteLine("Y is out of range");
                }
                Point pTemp = new Point(recGraph.Left, recGraph.Bottom);
                pTemp.Offset((int)(Xp[i] * valX), -(int)(XYWert * valY));

                g.DrawLine(penLin, pNext, pTemp);
                // Each point becomes the start of the next segment.
                pNext = pTemp;

                // The loop stops after the first X that, rounded to 4 decimals, reaches 100, so
                // later points are not drawn.
                if (Math.Round(Xp[i], 4) >= 100) break;
            }

            //-----------------------------------
            //Draw lines for Selected Load Point
            //-----------------------------------
            if (iSelectedIndex >= 0)
            {
                // The dashed guides join the selected point to both axes. iSelectedIndex must be
                // valid for Xp and Yp.
                Pen penSelectedLP = new Pen(Color.Black);
                penSelectedLP.DashStyle = DashStyle.Dash;

                Point p1 = new Point(recGraph.Left, recGraph.Bottom);
                p1.Offset((int)(Xp[iSelectedIndex] * valX), -(int)(Yp[iSelectedIndex] * valY));

                Point p2 = new Point(recGraph.Left, recGraph.Bottom);
                p2.Offset(0, -(int)(Yp[iSelectedIndex] * valY));

                Point p3 = new Point(recGraph.Left, recGraph.Bottom);
                p3.Offset((int)(Xp[iSelectedIndex] * valX), 0);


                g.DrawLine(penSelectedLP, p2, p1);
                g.DrawLine(penSelectedLP, p3, p1);

            }


            // The DPI is taken from the bitmap's own resolution and multiplied, so width divided
            // by DPI stays the same when the pixel size is scaled by the multiplier.
            float X = bmp.HorizontalResolution * resolutionMultipicator;
            float Y = bmp.VerticalResolution * resolutionMultipicator;
            bmp.SetResolution(X, Y);

            return bmp;

        }

    }
}
