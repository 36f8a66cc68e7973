/*
 * Draws a schematic outline of a tank definition into a bitmap, optionally filling one part in the
 * highlight color and adding 0 % and 100 % adjustment lines. GetBitmap first derives a single
 * pixels-per-length scale from the tank's extents and the bitmap size. It then builds
 * GraphicsPaths for a sphere, for a vertical or horizontal cylinder assembled from getCap end
 * outlines and a cylinder rectangle, or for a segmented tank drawn as two side views. getCap reads
 * the scale field that GetBitmap has just set, so it only gives meaningful sizes during a
 * GetBitmap call. HighlightColor, HiResolution and Text100Percent must be set before GetBitmap to
 * take effect.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using System.Drawing;
using System.Drawing.Drawing2D;
using static ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    partial class TankPict
    {
        private TankDefinitionBase tank;
        private int maxWidth;
        private int maxHeight;
        /// <summary>
        /// Pixels per tank length unit. It is set in GetBitmap and read by getCap.
        /// </summary>
        private double scale;
        private System.Drawing.Color highlightColor;
        /// <summary>
        /// When true, the bitmap size, pen widths, fonts and margins are multiplied by 10, and the
        /// DPI is raised to match.
        /// </summary>
        private bool hiResolution;
        /// <summary>
        /// Optional second line printed below the "100%" label. A blank value prints nothing.
        /// </summary>
        private string text100Percent;

        public TankPict(TankDefinitionBase tank, int maxWidth, int maxHeight)
        {
            this.tank = tank;
            this.maxWidth = maxWidth;
            this.maxHeight = maxHeight;
            this.highlightColor = System.Drawing.Color.FromArgb(255, 255, 192);
            this.hiResolution = false;
            this.text100Percent = "";
        }
        public System.Drawing.Color HighlightColor
        {
            set { this.highlightColor = value; }
            get { return this.highlightColor; }
        }
        public bool HiResolution
        {
            set { this.hiResolution = value; }
            get { return this.hiResolution; }
        }
        public string Text100Percent
        {
            set { this.text100Percent = value; }
            get { return this.text100Percent; }
        }
        public Bitmap GetBitmap( string highlight)
        {
            // The Bitmap constructor rejects a zero width or height, so zero sizes are clamped to
            // 1.
            if (maxWidth == 0) maxWidth = 1;
            if (maxHeight == 0) maxHeight = 1;
            // For example, 272×184 in high resolution gives a 2720×1840 bitmap.
            int anlageResolution = hiResolution ? 10 : 1;
            int bmpWidth = maxWidth * anlageResolution;
            int bmpHeight = maxHeight * anlageResolution;
            Bitmap image = new Bitmap(bmpWidth, bmpHeight);
            #region scale preparation
            // A tilted horizontal cylinder spans its diameter plus the vertical projection of its
            // length, InnerDia + CentralHeight·sin(Angle). That span is fitted into 90 % of the
            // height and WTotal into 80 % of the width. Example: InnerDia 2, CentralHeight 6,
            // Angle 0, WTotal 8 on a 272×184 bitmap gives min(165.6 / 2, 217.6 / 8) = min(82.8,
            // 27.2) = 27.2.
            if (tank is TankDefinitionLy)
            {
                // that is horizontal tank
                float angle = (float)(tank as TankDefinitionLy).Angle;
                double width = (tank as TankDefinitionLy).InnerDia;
                width += (tank as TankDefinitionLy).CentralHeight * Math.Sin((tank as TankDefinitionLy).Angle * Math.PI / 180);
                // A zero span returns the blank bitmap, which keeps an infinite scale out of the
                // drawing code.
                if (width == 0) return image;
                scale = bmpHeight * 0.9 / width;
                // A WTotal of zero gives an infinite width term, so Math.Min falls back to the
                // height scale.
                scale = Math.Min(scale, bmpWidth*0.8 / tank.WTotal);
            }
            else
            {
                // that is vertical tank
                if (tank.HTotal == 0) return image;
                
                if (tank is TankDefinitionSegment)
                {
                    // Segment tanks are drawn twice side by side, so each view may use only 40 %
                    // of the width.
                    scale = bmpHeight * 0.9 / tank.HTotal;
                    scale = Math.Min(scale, bmpWidth*0.4 / tank.WTotal);
                }
                else
                {
                    scale = bmpHeight * 0.9 / tank.HTotal;
                    scale = Math.Min(scale, bmpWidth * 0.8 / tank.WTotal);
                }
            }
            #endregion
            // Vertical midline of the bitmap. Shapes are positioned relative to it.
            int center = bmpHeight / 2;
            // Pixel rows of the drawn tank's highest and lowest points. The adjustment lines and
            // gray bands are measured from these rows.
            int AbglHeGrayedTopPoint = 0;
            int AbglHeGrayedDownPoint = 0;
            int tankTop = 0;
            Graphics g = Graphics.FromImage(image);
            Pen p = new Pen(System.Drawing.Color.FromArgb(0, 0, 0), anlageResolution);
            // The scale is computed before this check, but an invalid tank still returns the blank
            // bitmap.
            if (!tank.Valid)
            {
                //just to enable a check for tanks from ddB           
                //nothing to draw
                return image;
            }
            if (tank is TankDefinitionSphere)
            {
                // create ellipse
                int width = (int)((tank as TankDefinitionSphere).InnerDia * scale);
                // The sphere is a circle of InnerDia·scale pixels, centered in the bitmap.
                g.DrawEllipse(p, bmpWidth / 2 - width / 2, bmpHeight / 2 - width / 2, width, width);
                AbglHeGrayedTopPoint = center - width / 2;
                AbglHeGrayedDownPoint = center + width / 2;
            }
            if (tank is TankDefinitionSt || tank is TankDefinitionLy)
            {
                // create cone and cylinder
                // determines the center line
                TankEnd top;
                TankEnd btm;
                int diameter;
                int cylHeight;
                // A vertical tank's top row sits half of HTotal above center. A horizontal tank is
                // first built upright along its length, so WTotal is used before the shape is
                // rotated.
                if (tank is TankDefinitionSt)
                {
                    diameter = (int)((tank as TankDefinitionSt).InnerDia * scale);
                    top = (tank as TankDefinitionSt).top;
                    btm = (tank as TankDefinitionSt).bottom;
                    cylHeight = (int)((tank as TankDefinitionSt).CentralHeight * scale);
                    tankTop = center - (int)(tank.HTotal / 2.0 * scale);
                }
                else
                {
                    diameter = (int)((tank as TankDefinitionLy).InnerDia * scale);
                    top = (tank as TankDefinitionLy).top;
                    btm = (tank as TankDefinitionLy).bottom;
                    cylHeight = (int)((tank as TankDefinitionLy).CentralHeight * scale);
                    tankTop = center - (int)(tank.WTotal / 2.0 * scale);
                }
                //create top end
                int capHeight = 0;
                // getCap returns an end that extends downward from y = 0. Rotating it 180° makes
                // it point up. It is then shifted so its base line meets the cylinder's top at
                // tankTop + capHeight, and its tip reaches tankTop.
                GraphicsPath topEnd = getCap(top, ref capHeight);
                Matrix m = new Matrix();
                // create bottom with the same heigt as top
                m.Rotate(180);
                topEnd.Transform(m);
                // move top to middle point - half of height
                m = new Matrix();
                m.Translate(bmpWidth / 2, capHeight + tankTop);
                topEnd.Transform(m);
                // create cylinder
                GraphicsPath cyl = new GraphicsPath();
                cyl.AddRectangle(new System.Drawing.Rectangle(-diameter / 2, 0, diameter, cylHeight));
                m = new Matrix();
                m.Translate(bmpWidth / 2, capHeight + tankTop);
                cyl.Transform(m);
                //create the lower end
                int lowCapHeight = 0;
                GraphicsPath btmEnd = getCap(btm, ref lowCapHeight);
                m = new Matrix();
                // correct values from end calc
                capHeight += 1;
                // move button to middle point - h/2 - cap height + h
                m.Translate(bmpWidth / 2, capHeight + cylHeight + tankTop);
                btmEnd.Transform(m);
                Brush b = new SolidBrush(this.highlightColor);
                // The upright assembly is rotated about the bitmap center by 90° plus the tilt
                // angle, which lays it horizontal and inclined by Angle.
                if (tank is TankDefinitionLy)
                {
                    // rotate objects around horizontal tank
                    float angle = (float)(tank as TankDefinitionLy).Angle;
                    m = new Matrix();
                    m.RotateAt(90f + angle, new PointF(bmpWidth / 2, bmpHeight / 2));
                    topEnd.Transform(m);
                    cyl.Transform(m);
                    btmEnd.Transform(m);
                    // center must consider the lenght horizontal and not vertical
                    double width = diameter;
                    width += (scale) * (tank as TankDefinitionLy).CentralHeight * Math.Sin((tank as TankDefinitionLy).Angle * Math.PI / 180);
                    AbglHeGrayedTopPoint = center - (int)(width / 2);
                    AbglHeGrayedDownPoint = center + (int)(width / 2);
                }
                else
                {
                    AbglHeGrayedTopPoint = tankTop;
                    AbglHeGrayedDownPoint = tankTop + (int)(tank.HTotal * scale);
                }
                // draw all
                if (highlight == "top" || highlight == "all")
                {
                    g.FillPath(b, topEnd);
                }
                g.DrawPath(p, topEnd);
                if (highlight == "center" || highlight == "all")
                {
                    g.FillPath(b, cyl);
                }
                g.DrawPath(p, cyl);
                if (highlight == "bottom" || highlight == "all")
                {
                    g.FillPath(b, btmEnd);
                }
                g.DrawPath(p, btmEnd);
            }
            // Segments are stacked downward from tankTop in list order. Each one is drawn twice:
            // segA uses the X dimensions and is centered at a quarter of the width, while segB
            // uses the Y dimensions and is centered at three quarters. Cylinders and cones use the
            // same outline in both views.
            if (tank is TankDefinitionSegment)
            {
                int h = 0;
                int posY = 0;
                int group = 0;
                TankDefinitionSegment segTank = tank as TankDefinitionSegment;
                Matrix m = new Matrix();
                tankTop = center - (int)(tank.HTotal / 2.0 * scale);
                AbglHeGrayedTopPoint = tankTop;
                AbglHeGrayedDownPoint = tankTop + (int)(tank.HTotal * scale);
                foreach (TankSegment seg in segTank.Items)
                {
                    GraphicsPath segA = new GraphicsPath();
                    GraphicsPath segB = new GraphicsPath();
                    if (seg is TankSegmentBox)
                    {
                        int w = (int)((seg as TankSegmentBox).XWidth * scale);
                        h = (int)((seg as TankSegmentBox).Height * scale);
                        segA.AddRectangle(new System.Drawing.Rectangle(-w / 2, 0, w, h));
                        w = (int)((seg as TankSegmentBox).YWidth * scale);
                        h = (int)((seg as TankSegmentBox).Height * scale);
                        segB.AddRectangle(new System.Drawing.Rectangle(-w / 2, 0, w, h));
                    }
                    if (seg is TankSegmentCylinder)
                    {
                        int w = (int)((seg as TankSegmentCylinder).Diameter * scale);
                        h = (int)((seg as TankSegmentCylinder).Height * scale);
                        segA.AddRectangle(new System.Drawing.Rectangle(-w / 2, 0, w, h));
                        segB.AddRectangle(new System.Drawing.Rectangle(-w / 2, 0, w, h));
                    }                    
                    if (seg is TankSegmentCone)
                    {
                        int d = (int)((seg as TankSegmentCone).DiameterBottom * scale);
                        int d2 = (int)((seg as TankSegmentCone).DiameterTop * scale);
                        h = (int)((seg as TankSegmentCone).Height * scale);
                        Point[] corners = new Point[4];
                        // A cone's top edge at y = 0 uses DiameterTop, and its bottom edge at y =
                        // h uses DiameterBottom. This matches the top-to-bottom stacking order.
                        corners[0] = new Point(-d2 / 2, 0);
                        corners[1] = new Point(d2 / 2, 0);
                        corners[2] = new Point(d / 2, h);
                        corners[3] = new Point(-d / 2, h);
                        segA.AddPolygon(corners);
                        segB.AddPolygon(corners);
                    }
                    if (seg is TankSegmentPyramid)
                    {
                        int x = (int)((seg as TankSegmentPyramid).XWidthBottom * scale);
                        int x2 = (int)((seg as TankSegmentPyramid).XWidthTop * scale);
                        h = (int)((seg as TankSegmentPyramid).Height * scale);
                        Point[] corners = new Point[4];
                        corners[0] = new Point(-x2 / 2, 0);
                        corners[1] = new Point(x2 / 2, 0);
                        corners[2] = new Point(x / 2, h);
                        corners[3] = new Point(-x / 2, h);
                        segA.AddPolygon(corners);
                        x = (int)((seg as TankSegmentPyramid).YWidthBottom * scale);
                        x2 = (int)((seg as TankSegmentPyramid).YWidthTop * scale);
                        h = (int)((seg as TankSegmentPyramid).Height * scale);
                        corners = new Point[4];
                        corners[0] = new Point(-x2 / 2, 0);
                        corners[1] = new Point(x2 / 2, 0);
                        corners[2] = new Point(x / 2, h);
                        corners[3] = new Point(-x / 2, h);
                        segB.AddPolygon(corners);
                    }
                    m = new Matrix();
                    m.Translate(bmpWidth / 4, posY + tankTop);
                    segA.Transform(m);
                    m = new Matrix();
                    m.Translate(bmpWidth / 4 + bmpWidth / 2, posY + tankTop);
                    segB.Transform(m);
                    Brush b = new SolidBrush(this.highlightColor);
                    // The highlight is compared with the zero-based segment index, so "0" fills
                    // the first segment in both views.
                    if (highlight == group.ToString())
                    {
                        g.FillPath(b, segA);
                        g.FillPath(b, segB);
                    }
                    g.DrawPath(p, segA);
                    g.DrawPath(p, segB);
                    // posY advances by this segment's scaled height, so the next segment starts
                    // where this one ends.
                    posY += h; //increment of current height
                    group++;
                }
            }
            // The 100 % line lies AbglHe_100 below the top extreme row, and the 0 % line lies
            // AbglHe_0 above the bottom extreme row. Both dashed lines run from 40 pixels in on
            // each side, scaled by the resolution factor. Their labels sit 7 scaled pixels above
            // the line.
            if (highlight == "adjustment")
            {
                Brush b = new SolidBrush(System.Drawing.Color.FromArgb(0, 0, 0));
                Pen csah = new Pen(System.Drawing.Color.FromArgb(150, 150, 150), anlageResolution);
                csah.DashStyle = DashStyle.Dash;
                csah.DashPattern = new float[] { 5, 5 };
                int Point = AbglHeGrayedTopPoint + (int)(tank.AbglHe_100 * scale);
                System.Drawing.Point p1 = new System.Drawing.Point(40 * anlageResolution, Point);
                System.Drawing.Point p2 = new System.Drawing.Point(bmpWidth - 40 * anlageResolution, Point);
                g.DrawLine(csah, p1, p2);
                g.DrawString("100%", new System.Drawing.Font("Arial", 8 * anlageResolution, FontStyle.Regular), b, 0, Point - 7 * anlageResolution);
                if (this.text100Percent.Trim() != "")
                {
                    g.DrawString(this.text100Percent, new System.Drawing.Font("Arial", 8 * anlageResolution, FontStyle.Regular), b, 0, Point - 7 * anlageResolution + 12 * anlageResolution);
                }
                Point = AbglHeGrayedDownPoint - (int)(tank.AbglHe_0 * scale);
                p1 = new System.Drawing.Point(40 * anlageResolution, Point);
                p2 = new System.Drawing.Point(bmpWidth - 40 * anlageResolution, Point);
                g.DrawLine(csah, p1, p2);
                g.DrawString("0%", new System.Drawing.Font("Arial", 8 * anlageResolution, FontStyle.Regular), b, 10, Point - 7 * anlageResolution);
                // Gray bands are drawn only where a grayed distance exceeds 1 % of HTotal. Each
                // band spans WTotal·scale + 10 pixels, centered horizontally. The upper band
                // reaches from the top extreme down to the grayed 100 % row, and the lower band
                // reaches from the grayed 0 % row down to the bottom extreme.
                if (tank.AbglHeGrayed_100 / tank.HTotal > 0.01 || tank.AbglHeGrayed_0 / tank.HTotal > 0.01)
                {
                    int Point100 = AbglHeGrayedTopPoint + (int)(tank.AbglHeGrayed_100 * scale);
                    int Point0 = AbglHeGrayedDownPoint - (int)(tank.AbglHeGrayed_0 * scale);
                    int iDummy = (int)(tank.WTotal * scale) + 10;
                    int left = bmpWidth / 2 - iDummy / 2;
                    int alpha = System.Drawing.Color.Gray.ToArgb() & 0x4fffffff;
                    Brush brush = new SolidBrush(System.Drawing.Color.FromArgb(alpha)); // TransParaent
                    //  AbglHeGrayed_100 [m or ft]  AbglHeGrayedTopPoint [Pixel]
                    if (tank.AbglHeGrayed_100 / tank.HTotal > 0.01) g.FillRectangle(brush, left, AbglHeGrayedTopPoint, iDummy, Point100 - AbglHeGrayedTopPoint);
                    if (tank.AbglHeGrayed_0 / tank.HTotal > 0.01) g.FillRectangle(brush, left, Point0, iDummy, AbglHeGrayedDownPoint - Point0);
                }
            }
            // Raising the DPI by the same factor of 10 keeps the physical size of the image equal
            // to the normal image while it holds ten times the pixels in each direction.
            if (hiResolution)
            {
                float xResol = image.HorizontalResolution * anlageResolution;
                float yResol = image.VerticalResolution * anlageResolution;
                image.SetResolution(xResol, yResol);
            }
            return image;
        }

        /// <summary>
        /// Outline of a tank end, its base line at y = 0; h gets the scaled height of the end.
        /// </summary>
        private GraphicsPath getCap(TankEnd cap, ref int h)
        {
            GraphicsPath gp = new GraphicsPath();
            int dia = 0;

            // The cap object must be the TankEnd subclass that matches its Bodentyp, because of
            // the casts below. A flat end adds no figure and leaves h as the caller set it, which
            // is 0 in GetBitmap.
            switch (cap.Bodentyp)
            {
                case TankEnd.CapType.D6608:
                case TankEnd.CapType.Dkloepper:
                case TankEnd.CapType.Dkorb:
                case TankEnd.CapType.D6618:
                    dia = (int)((cap as TankEndRounded).InnerDia * scale);
                    h = (int)((cap as TankEndRounded).Height * scale);
                    // The arc is the lower half of an ellipse whose box spans −h to h, so the
                    // curve runs from the base line down to depth h. Ends too small to draw are
                    // left empty.
                    if (h > 0 && dia > 1)
                        gp.AddArc(-dia / 2, -h, dia, 2 * h, 0, 180);
                    break;

                case TankEnd.CapType.Dflach:
                    break;

                case TankEnd.CapType.Dkegel:
                    int diaBottom = (int)((cap as TankEndCone).InnerDia * scale);
                    int diaTop = (int)((cap as TankEndCone).EndDia * scale);
                    h = (int)((cap as TankEndCone).Height * scale);
                    // A trapezoid that narrows or widens from InnerDia at the base line to EndDia
                    // at depth h.
                    Point[] points = new Point[]{    new Point(-diaBottom / 2, 0), 
                                                    new Point(diaBottom / 2, 0),
                                                    new Point(diaTop / 2, h),
                                                    new Point(-diaTop / 2, h)};
                    gp.AddPolygon(points);
                    break;

                case TankEnd.CapType.Dkugel:
                    dia = (int)((cap as TankEndSpheric).InnerDia * scale);
                    h = (int)((cap as TankEndSpheric).Height * scale);
                    int r = (int)((cap as TankEndSpheric).R * scale);
                    // Half-angle of the spherical cap seen from the sphere's center. Example: dia
                    // 120, r 100, h 20 gives atan2(60, 80) ≈ 36.87°, so the arc runs from 53.13°
                    // across 73.74° around the bottom of the circle, since 90° points down in
                    // GDI+.
                    double angle = Math.Atan2(dia / 2, r - h) * 180 / Math.PI;
                    if (h > 0 && dia > 1 && r > 0)
                        gp.AddArc(-r, -r, 2 * r, 2 * r, 90 - (float)angle, (float)(angle * 2));
                    Matrix bc = new Matrix();
                    // The circle is centered at the origin with its lowest point at y = r.
                    // Shifting by h − r moves that point to y = h. In the example, the chord ends
                    // move from y = 80 to y = 0, the base line.
                    bc.Translate(0, h - r);
                    gp.Transform(bc);
                    break;

                // A right triangle whose vertical edge is at the right side, so the end is deepest
                // at x = dia/2 and has zero depth at the left.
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
