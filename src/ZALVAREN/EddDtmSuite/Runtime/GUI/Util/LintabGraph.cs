/*
 * Renders a line graph into a new Bitmap, with both axes fixed to a 0–100 scale. The public
 * overloads fill in defaults and all lead to the nine-argument GetBitmap. That method draws in a
 * fixed order: a white bitmap, the filled plot area, the grey grid with labels, the black axes and
 * their titles, then the red curve from Xp/Yp, and optionally dashed guides to a selected point.
 * Last, it stamps a DPI on the bitmap. Every size in the layout is multiplied by
 * resolutionMultipicator, so a caller can draw a larger bitmap for high-resolution output.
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
    public class LintabGraph
    {

        /// <summary>
        /// The overloads use -1 for iSelectedIndex to mean no marked point, 1 for the multiplier,
        /// and empty names so the built-in axis titles are used.
        /// </summary>
        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, Color backCol)
        {
            return GetBitmap(Xp, Yp, width, height, -1, backCol);
        }


        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, int iSelectedIndex, Color backCol)
        {
            return GetBitmap(Xp, Yp, width, height, 1, iSelectedIndex, backCol);
        }
        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, float resolutionMultipicator, Color backCol)
        {
            return GetBitmap(Xp, Yp, width, height, resolutionMultipicator, -1, backCol);
        }

        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, float resolutionMultipicator, Color backCol, string sNameX, string sNameY)
        {
            return GetBitmap(Xp, Yp, width, height, resolutionMultipicator, -1, backCol, sNameX, sNameY);
        }

        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, float resolutionMultipicator, int iSelectedIndex, Color backCol)
        {
            return GetBitmap(Xp, Yp, width, height, resolutionMultipicator, iSelectedIndex, backCol, "", "");
        }
        /// <summary>
        /// Xp and Yp are read as values on the 0–100 scale. Yp must have at least Xp.Length entries
        /// and must not be empty, because Yp[0] is read even when Xp is empty.
        /// </summary>
        public static Bitmap GetBitmap(double[] Xp, double[] Yp, int width, int height, float resolutionMultipicator, int iSelectedIndex, Color backCol, string sNameX, string sNameY)
        {

            //left space
            int iLeftSpace = 35;
            //offset from left (for Y-Axis)
            int offsetGraphLeft = 50;
            //right space
            int iRightSpace = 50;
            //bottom space
            int iBottomspace = 40;

            // Margins scale with the multiplier. For example, width 400, height 300 and multiplier
            // 1 give a plot rectangle at (50, 35) that is 300 by 225 pixels, while multiplier 2
            // gives (100, 70) and 200 by 130.
            iLeftSpace = (int)(iLeftSpace * resolutionMultipicator);
            offsetGraphLeft = (int)(offsetGraphLeft * resolutionMultipicator);
            iRightSpace = (int)(iRightSpace * resolutionMultipicator);
            iBottomspace = (int)(iBottomspace * resolutionMultipicator);

            //size of the graph
            Size s1 = new Size(width, height);
            //rec of the graph
            Rectangle recGraph = new Rectangle(offsetGraphLeft, iLeftSpace, s1.Width - iRightSpace - offsetGraphLeft, s1.Height - iBottomspace - iLeftSpace);


            //Bitmap iamge
            Bitmap bmp = new Bitmap(s1.Width, s1.Height);

            //Graphics
            Graphics g = Graphics.FromImage(bmp);
            // The whole image starts white, and only the plot rectangle below gets backCol.
            g.Clear(Color.White);

            Pen p = new Pen(Color.Black, resolutionMultipicator);
            Pen penThin = new Pen(Color.FromArgb(170, 170, 170), resolutionMultipicator);
            Font fText = new Font("Arial", 10 * resolutionMultipicator);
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
            //Draw Y-Axis 
            //-------------------------------------
            int iStep = 100; //10%-Schritte
            int iStep100 = 10; //bei 100 10-Striche
            // valY is pixels per unit on the 0–100 scale. With a height of 225 it is 2.25, so the
            // gridline for 50 lies 112 pixels above the bottom.
            double valY = (recGraph.Height / 100.0);
            for (int i = 0; i <= iStep; i = i + iStep100)
            {
                Point p1 = new Point(recGraph.Left, recGraph.Bottom);
                Point p2 = new Point(recGraph.Right, recGraph.Bottom);
                // Screen y grows downward, so a value is drawn by moving up from recGraph.Bottom.
                p1.Offset(0, -(int)(i * valY));
                p2.Offset(0, -(int)(i * valY));

                g.DrawLine(penThin, p1, p2);

                //draw number  1.00
                sText = i.ToString();
                // The label is measured so it can be right-aligned just left of the axis. Only
                // multiples of 20 get a label, while gridlines are drawn every 10.
                textSize = g.MeasureString(sText, fText);
                //Number left from graph
                if (i % 20 == 0) g.DrawString(sText, fText, bText, p1.X - textSize.Width - 3 * resolutionMultipicator, p1.Y - iYOffsetText);
            }


            //-------------------------------------
            //Draw x-Axis 
            //-------------------------------------
            iStep = 100; //10%-Schritte
            iStep100 = 10; //bei 100 10-Striche
            // valX works the same way horizontally. With a width of 300 it is 3, so x = 40 lies
            // 120 pixels right of recGraph.Left.
            double valX = (recGraph.Width / 100.0);
            for (int i = 0; i <= iStep; i = i + iStep100)
            {
                Point p1 = new Point(recGraph.Left, recGraph.Bottom);
                Point p2 = new Point(recGraph.Left, recGraph.Top);
                p1.Offset((int)(i * valX), 0);
                p2.Offset((int)(i * valX), 0);

                g.DrawLine(penThin, p1, p2);

                //draw number  0.1
                sText = i.ToString();
                // The label is centred under its vertical gridline by shifting it left by half its
                // measured width.
                textSize = g.MeasureString(sText, fText);

                //0.1 number center
                if (i % 20 == 0) g.DrawString(sText, fText, bText, p1.X - textSize.Width / 2, p1.Y + 10);
            }

            //------------------------
            //Draw Axis
            //------------------------

            Pen pAxis = new Pen(Color.FromArgb(0, 0, 0), 2 * resolutionMultipicator);

            // The axes are drawn after the grid so the thick black lines cover the grey gridlines
            // at 0.
            Point pAxisStart = new Point(recGraph.Left, recGraph.Bottom);
            Point pAxisEnd = new Point(recGraph.Right, recGraph.Bottom);
            g.DrawLine(pAxis, pAxisStart, pAxisEnd);

            pAxisStart = new Point(recGraph.Left, recGraph.Bottom);
            pAxisEnd = new Point(recGraph.Left, recGraph.Top);
            g.DrawLine(pAxis, pAxisStart, pAxisEnd);


            //------------------------
            //Draw Letters
            //------------------------
            //Linearity text
            sText = "Lin %";
            // An empty sNameY keeps the default title "Lin %". A non-empty one replaces it, and
            // the title is placed above the Y axis.
            if (sNameY != "") sText = sNameY;
            textSize = g.MeasureString(sText, fText);
            float textStartY;
            // The title's x position is the plot's left edge, clamped so it never starts left of
            // the image.
            textStartY = recGraph.Left;
            if (textStartY < 0)
                textStartY = 0f;
            g.DrawString(sText, fText, bText, textStartY, recGraph.Top - 25 * resolutionMultipicator);

            //X text
            sText = "%";
            // An empty sNameX keeps "%". The X title is right-aligned to the plot's right edge, 25
            // scaled pixels below the axis.
            if (sNameX != "") sText = sNameX;
            textSize = g.MeasureString(sText, fText);
            float textStartX;
            textStartX = recGraph.Bottom + 25 * resolutionMultipicator;
            if (textStartX < 0)
                textStartX = 0f;
            g.DrawString(sText, fText, bText, new RectangleF(new PointF(recGraph.Right - textSize.Width, textStartX), textSize));//0-Point on x-axis

            //------------------------
            //Draw Lin
            //------------------------

            Pen penLin = new Pen(Color.FromArgb(228, 33, 33), 2 * resolutionMultipicator);

            // The curve starts at the Y axis, at height Yp[0], so the first segment runs from x =
            // 0 to the first real point.
            double XYWert = Yp[0];
            Point pNext = new Point(recGraph.Left, recGraph.Bottom);
            pNext.Offset(0, -(int)(XYWert * valY));


            XYWert = Yp[0];
            pNext = new Point(recGraph.Left, recGraph.Bottom);
            pNext.Offset(0, -(int)(XYWert * valY));

            // Each pass draws a segment from the previous point to point i and then makes point i
            // the new start.
            for (int i = 0; i < Xp.Length; i++)
            {
                XYWert = Yp[i];
                // A Y value over 100 is only traced. It is still drawn, which puts it above the
                // plot area.
                if (XYWert > 100)
                {
                    Trace.WriteLine("Y is out of range");
                }
                Point pTemp = new Point(recGraph.Left, recGraph.Bottom);
                pTemp.Offset((int)(Xp[i] * valX), -(int)(XYWert * valY));

                g.DrawLine(penLin, pNext, pTemp);
                pNext = pTemp;

                // Drawing stops after the first point whose X, rounded to 4 decimals, reaches 100.
                // For example, 99.99996 counts, and later points are skipped.
                if (Math.Round(Xp[i], 4) >= 100) break;
            }

            //-----------------------------------
            //Draw lines for Selected Load Point
            //-----------------------------------
            if (iSelectedIndex >= 0)
            {
                // For a selected point, dashed lines run from the Y axis and from the X axis to
                // that point. iSelectedIndex must be a valid index into both arrays.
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


            // The bitmap's DPI is the drawing surface's DPI times the multiplier. Width divided by
            // DPI then stays the same when the caller scales the pixel size by that multiplier.
            float X = g.DpiX * resolutionMultipicator;
            float Y = g.DpiY * resolutionMultipicator;
            bmp.SetResolution(X, Y);

            return bmp;

        }

    }
}
