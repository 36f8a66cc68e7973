/*
 * Turns the raw samples in detData.CurveData into a step curve and paints it into a rectangle
 * spanned by the x and y axes. The constructor scales each sample by YScale and flags samples
 * whose raw value is positive. It also works out the pixels per axis unit. DrawCurve draws one
 * step per sample, one XScale wide and centred on i * XScale - XOffset. It clips each step to the
 * axis ranges and joins neighbouring levels with vertical risers, optionally filling beneath each
 * step. DrawLine and FillRectangle turn axis-relative values into pixels with Y flipped, so larger
 * values sit higher.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class OverfillingDetectionCurve
    {
        private OverfillingDetectionDataP3 detData;
        private Axis xax;
        private Axis yax;
        private System.Drawing.Rectangle graphArea;

        private double[] aktkurvedB;
        private int[] aktkurveCol;

        /// <summary>
        /// True only where the raw sample is positive; other samples pull the curve down to
        /// yax.Min.
        /// </summary>
        private bool[] aktkurvedBStatus;

        /// <summary>
        /// Set only when XScale is nonzero; otherwise DrawCurve draws nothing.
        /// </summary>
        private bool valid;

        /// <summary>
        /// When true, the curve is drawn with a pink pen and fill instead of violet.
        /// </summary>
        public bool HoldCurve;
        private int maxMp = 0;
        private double xOffset = 0;
        private double spanne = 0;
        private float fXFactor = 0.0f;
        private float fYFactor = 0.0f;

        public OverfillingDetectionCurve(OverfillingDetectionDataP3 detData, Axis xax, Axis yax, System.Drawing.Rectangle graphArea)
        {
            this.detData = detData;
            this.xax = xax;
            this.yax = yax;
            this.graphArea = graphArea;
            // Pixels per axis unit, e.g. a width of 400 over an axis from 0 to 100 gives 4.
            this.fXFactor = (float)(graphArea.Width / (xax.Max - xax.Min));
            this.fYFactor = (float)(graphArea.Height / (yax.Max - yax.Min));
            short[] c = detData.CurveData;
            this.maxMp = c.Length;
            valid = false;
            aktkurvedB = new double[maxMp];
            aktkurveCol = new int[maxMp];
            aktkurvedBStatus = new bool[maxMp];

            spanne = detData.XScale;
            // A zero XScale returns early, leaving valid false and every array at zero.
            if (spanne == 0) return;

            xOffset = detData.XOffset;

            for (int i = 0; i < c.Length; ++i)
            {
                aktkurvedB[i] = c[i] * detData.YScale;
                aktkurvedBStatus[i] = (c[i] > 0);
            }

            valid = true;
        }

        public void Draw(Graphics gr, bool bFillBackground)
        {
            DrawCurve(gr, bFillBackground);
        }

        protected void DrawCurve(Graphics gr, bool bFillBackground)
        {
            if (!valid) return;

            double distance = 0;
            double lineshift = 0;
            // Level of the previously drawn step, used as the start of the next vertical riser; it
            // begins on the baseline.
            double lasty = yax.Min;

            Pen aktpen = new Pen(Color.DarkViolet);
            Color bkcol = Color.FromArgb(Color.Violet.ToArgb() + 2013265920);
            if (HoldCurve)
            {
                aktpen = new Pen(Color.HotPink);
                bkcol = Color.Pink;
            }

            if (detData != null)
            {
                distance = spanne;
                lineshift = distance / 2.0;
            }

            for (int i = 0; i < maxMp; i++)
            {
                // Example: XScale 2 and XOffset 1 give sample 3 the span 4 to 6.
                double xx = i * distance - lineshift - xOffset;
                double xx2 = i * distance + lineshift - xOffset;

                double val = aktkurvedB[i];
                if (aktkurvedBStatus[i])
                {
                    // After clipping, a step lying wholly outside the x range ends up with xx2 <=
                    // xx and is skipped, so lasty keeps its value.
                    if (xx2 > xax.Max) xx2 = xax.Max;
                    if (xx < xax.Min) xx = xax.Min;
                    if (xx2 > xx)
                    {
                        if (val >= yax.Min && val <= yax.Max)
                        {
                            if (bFillBackground) FillRectangle(gr, bkcol, (xx - xax.Min), (yax.Min - yax.Min), (xx2 - xx), (val - yax.Min));
                            // At the left edge there is no earlier step to join, so no riser is
                            // drawn.
                            if (xx > xax.Min) DrawLine(gr, aktpen, (xx - xax.Min), (lasty - yax.Min), (xx - xax.Min), (val - yax.Min));
                            DrawLine(gr, aktpen, (xx - xax.Min), (val - yax.Min), (xx2 - xax.Min), (val - yax.Min));
                            lasty = val;
                        }
                        else if (val > yax.Max)
                        {
                            // For a value above the range, the fill reaches the top, a riser is
                            // drawn only if the curve was below the top, and no horizontal segment
                            // is drawn.
                            if (bFillBackground) FillRectangle(gr, bkcol, (xx - xax.Min), (yax.Min - yax.Min), (xx2 - xx), (yax.Max - yax.Min));
                            if (xx > xax.Min) if (lasty < yax.Max) DrawLine(gr, aktpen, (xx - xax.Min), (lasty - yax.Min), (xx - xax.Min), (yax.Max - yax.Min));
                            lasty = yax.Max;
                        }
                        else
                        {
                            // For a value below the range, the curve drops to the baseline if it
                            // was above it.
                            if (xx > xax.Min) if (lasty > yax.Min) DrawLine(gr, aktpen, (xx - xax.Min), (lasty - yax.Min), (xx - xax.Min), (yax.Min - yax.Min));
                            lasty = yax.Min;
                        }
                    }
                }
                else
                {
                    // A non-positive raw sample drops the curve to the baseline, with no fill.
                    if (xx > xax.Min) if (lasty > yax.Min) DrawLine(gr, aktpen, (xx - xax.Min), (lasty - yax.Min), (xx - xax.Min), (yax.Min - yax.Min));
                    lasty = yax.Min;
                }
            }
        }

        private void DrawLine(Graphics gr, Pen pn, double X1, double Y1, double X2, double Y2)
        {
            // Subtracting from the height flips the y axis, since screen y grows downward.
            gr.DrawLine(pn, (float)X1 * fXFactor, graphArea.Height - ((float)Y1 * fYFactor), (float)X2 * fXFactor, graphArea.Height - ((float)Y2 * fYFactor));
        }

        private void FillRectangle(Graphics gr, Color col, double X, double Y, double width, double height)
        {
            Brush br = new SolidBrush(col);
            // The top edge is placed at Y + height and the rectangle extends down by height.
            gr.FillRectangle(br, (float)X * fXFactor, graphArea.Height - (((float)Y + (float)height) * fYFactor), (float)width * fXFactor, (float)height * fYFactor);
        }
    }  
}
