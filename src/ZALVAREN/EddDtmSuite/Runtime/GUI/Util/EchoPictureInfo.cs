/*
 * Renders an impedance curve, its switch-point zones and the switch states into a bitmap with
 * System.Drawing. ImpedanceCurveViewer holds the data shot, the view range, the axes and the label
 * texts. Each GetBitmap call turns an eImpedanceGraphParts mask into draw flags, lays out
 * graphArea, initializes both axes from actualRange, draws the chosen parts and returns the bitmap
 * with white made transparent. The curve and its impedance marker are drawn by a new
 * ImpedanceCurveShotDrawer, which maps values to pixels with the same axes and graph area. Zoom
 * writes bounds that the next GetBitmap passes to the axes, and SetData must come before GetBitmap
 * for any data-dependent part to appear.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Text;
using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Holds no state and has only an empty constructor.
    /// </summary>
    public class EchoPictureInfo
    {
        public EchoPictureInfo()
        {

        }
    }

    /// <summary>
    /// Mutable bounds of the visible value window. It is a reference type, so every holder of the
    /// same instance sees each change to these fields.
    /// </summary>
    public class ViewRange
    {
        public double Xstart;
        public double Xend;
        public double Ystart;
        public double Yend;

        public ViewRange(double Xstart, double Xend, double Ystart, double Yend)
        {
            this.Xstart = Xstart;
            this.Xend = Xend;
            this.Ystart = Ystart;
            this.Yend = Yend;
        }
    }

    /// <summary>
    /// Draws one shot's curve as connected line segments, plus a small filled circle at its
    /// impedance point. Values are mapped into graphArea with the Min and Max of the given axes.
    /// </summary>
    public class ImpedanceCurveShotDrawer
    {
        /// <summary>
        /// Set once in the constructor; a null shot makes Draw return at once.
        /// </summary>
        private bool valid = false;

        private Axis xax;
        private Axis yax;
        private Rectangle graphArea;


        private ImpedanceCurveShot shot;

        /// <summary>
        /// Chooses the thin silver pen and brush instead of the 2-pixel black ones. The caller sets
        /// it from the HoldCurve flag.
        /// </summary>
        public bool HoldCurve;

        /// <summary>
        /// Static, so the pens and brushes are shared by all drawers and created once.
        /// </summary>
        private static Brush impedanceBrush = Brushes.Black;
        private static Pen impedancePen = new Pen(impedanceBrush, 2);

        private static Brush impedanceBrushHold = Brushes.Silver;
        private static Pen impedancePenHold = new Pen(impedanceBrushHold, 1);

        public ImpedanceCurveShotDrawer(ImpedanceCurveShot shot, Axis xax, Axis yax, Rectangle graphArea)
        {
            this.shot = shot;
            this.xax = xax;
            this.yax = yax;
            this.graphArea = graphArea;

            valid = shot != null;
        }

        /// <summary>
        /// drawCurve gates only the line segments. The impedance marker is drawn in either case, as
        /// long as the curve step does not return early.
        /// </summary>
        public void Draw(Graphics gr, bool drawCurve)
        {
            if (!valid) return;
            if (drawCurve)
            {
                int count = shot.GetPointCount();
                // An empty shot returns here, before the impedance marker. A shot with one point
                // draws no segment but still reaches the marker.
                if (count <= 0) return;

                ImpedanceCurveShot.ImpedanceCurvePoint p1;
                ImpedanceCurveShot.ImpedanceCurvePoint p2;

                p2 = shot.GetPointAtIndex(0);

                // Each pass draws the segment from point i-1 to point i, so p2 is carried over as
                // the next p1.
                for (int i = 1; i < count; ++i)
                {
                    p1 = p2;
                    p2 = shot.GetPointAtIndex(i);

                    // Stops at the first segment whose start lies right of the axis. Points later
                    // in the sequence are never drawn, so this relies on points rising in X.
                    if (p1.ValueX > xax.Max) break;
                    if (p2.ValueX < xax.Min) continue;

                    // Skips a segment only when both ends lie on the same side outside the Y
                    // range. Segments that cross a limit are drawn unclipped and can reach outside
                    // graphArea.
                    if (p1.ValueY < yax.Min && p2.ValueY < yax.Min) continue;
                    if (p1.ValueY > yax.Max && p2.ValueY > yax.Max) continue;

                    // Pixel X = Left + (x - Min) * Width / (Max - Min), and pixel Y = Bottom minus
                    // the scaled y. With an X axis of 0..100, a Width of 340 and Left 30, x = 50
                    // lands at column 200.
                    Point pr1 = new Point(graphArea.Left, graphArea.Bottom);
                    pr1.Offset((int)((p1.ValueX - xax.Min) * graphArea.Width / (xax.Max - xax.Min)), -(int)((p1.ValueY - yax.Min) * graphArea.Height / (yax.Max - yax.Min)));

                    Point pr2 = new Point(graphArea.Left, graphArea.Bottom);
                    pr2.Offset((int)((p2.ValueX - xax.Min) * graphArea.Width / (xax.Max - xax.Min)), -(int)((p2.ValueY - yax.Min) * graphArea.Height / (yax.Max - yax.Min)));

                    if (HoldCurve)
                        gr.DrawLine(impedancePenHold, pr1, pr2);
                    else
                        gr.DrawLine(impedancePen, pr1, pr2);
                }
            }


            // The marker is drawn only when the point lies strictly inside both axis ranges, so a
            // point on an edge is hidden.
            ImpedanceCurveShot.ImpedanceCurvePoint pImpedance = shot.ImpedancePoint;
            if (pImpedance.ValueX <= xax.Min) return;
            if (pImpedance.ValueX >= xax.Max) return;
            if (pImpedance.ValueY <= yax.Min) return;
            if (pImpedance.ValueY >= yax.Max) return;

            int rad = 3;

            Point prImpedance = new Point(graphArea.Left, graphArea.Bottom);
            // Subtracting rad from both coordinates gives the top-left corner of the 6x6 box,
            // which centres the circle on the mapped point.
            prImpedance.Offset((int)((pImpedance.ValueX - xax.Min) * graphArea.Width / (xax.Max - xax.Min)) - rad, -(int)((pImpedance.ValueY - yax.Min) * graphArea.Height / (yax.Max - yax.Min)) - rad);
            Rectangle rpImpedance = new Rectangle(prImpedance, new Size(rad * 2, rad * 2));
            
            if(HoldCurve)
                gr.FillEllipse(impedanceBrushHold, rpImpedance);
            else
                gr.FillEllipse(impedanceBrush, rpImpedance);
        }
    }

    /// <summary>
    /// Produces the bitmap for the impedance view. Range, data, label texts and flags are kept in
    /// fields, so they persist between GetBitmap calls.
    /// </summary>
    public class ImpedanceCurveViewer
    {
        /// <summary>
        /// Used only when the Background part is drawn, through the DrawingArea setter and the
        /// percent label position.
        /// </summary>
        private int marginTop = 50;
        private int marginLeft = 30;
        private int marginRight = 30;
        private int marginBottom = 40;

        private Size drawingArea;
        private Rectangle graphArea;
        private XAxis xax;
        private YAxis yax;

        /// <summary>
        /// The range the axes are built from. After each render its Y bounds are overwritten with
        /// the Y axis's Min and Max.
        /// </summary>
        public ViewRange actualRange;
        /// <summary>
        /// Set by Zoom. Once it is non-null, each later GetBitmap assigns it to actualRange again,
        /// because it is never cleared.
        /// </summary>
        private ViewRange newRange;

        /// <summary>
        /// These flags are rewritten from the mask at the start of every GetBitmap. Their values
        /// between calls only echo the last request.
        /// </summary>
        private bool bDrawBackground;
        private bool bDrawGraph;
        private bool bDrawXAxie;
        private bool bDrawYAxie;
        private bool bDrawGrid;
        private bool bDrawImpedance;
        private bool bDrawSwitchState;
        private bool bDrawSwitch1Adjustment;
        private bool bDrawSwitch2Adjustment;
        private bool bHoldCurve;

        private string sImpedanceName;
        private string sSwitchPointStatus;
        private string[] sSwitchPointStatusValues;
        private string sSwitchPoint1Name;
        private string sSwitchPoint2Name;
        private string sSwitchPointFree;
        private string sSwitchPointHysteresis;
        private string sSwitchPointCovered;
        private string sSwitchPointOpenedValue;
        private string sSwitchPointClosedValue;

        private ImpedanceCurveShot es = null;

        protected bool bClear = true;

        private TextRenderingHint textRenderingHint;

        public ImpedanceCurveViewer()
        {
            drawingArea = new System.Drawing.Size(100, 100);
            xax = new XAxis();
            yax = new YAxis();
            actualRange = new ViewRange(0, 100, 0, 100);
            newRange = null;

            es = null;

            // Default texts. The setters below replace them, for example with translated ones.
            sSwitchPointStatus = "#Status";
            sSwitchPointStatusValues = new string[] { "#Unbedeckt", "#Bedeckt", "#Medium 1", "#Medium 2", "#Schaum" };
            sImpedanceName = "#Impedanzpunkt";
            sSwitchPoint1Name = "#Schaltausgang 1";
            sSwitchPoint2Name = "#Schaltausgang 2";
            sSwitchPointFree = "#Bedeckt";
            sSwitchPointHysteresis = "#Hysterese";
            sSwitchPointCovered = "#Unbedeckt";
            sSwitchPointOpenedValue = "#Aus";
            sSwitchPointClosedValue = "#Ein";


            bClear = true;
            graphArea = new Rectangle();

            OperatingSystem osInfo = System.Environment.OSVersion;

            if (osInfo.Version.Major >= 6)
            {
                textRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
            }
            else
            {
                textRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
            }
        }

        public string ImpedanceName
        {
            set
            {
                sImpedanceName = value;
            }
            get
            {
                return sImpedanceName;
            }
        }
        public string SwitchPointStatus
        {
            set
            {
                sSwitchPointStatus = value;
            }
            get
            {
                return sSwitchPointStatus;
            }
        }

        public string[] SwitchPointStatusValues
        {
            set
            {
                sSwitchPointStatusValues = value;
            }
            get
            {
                return sSwitchPointStatusValues;
            }
        }
        public string SwitchPoint1Name
        {
            set
            {
                sSwitchPoint1Name = value;
            }
            get
            {
                return sSwitchPoint1Name;
            }
        }
        public string SwitchPoint2Name
        {
            set
            {
                sSwitchPoint2Name = value;
            }
            get
            {
                return sSwitchPoint2Name;
            }
        }
        public string SwitchPointFree
        {
            set
            {
                sSwitchPointFree = value;
            }
            get
            {
                return sSwitchPointFree;
            }
        }
        public string SwitchPointHysteresis
        {
            set
            {
                sSwitchPointHysteresis = value;
            }
            get
            {
                return sSwitchPointHysteresis;
            }
        }
        public string SwitchPointCovered
        {
            set
            {
                sSwitchPointCovered = value;
            }
            get
            {
                return sSwitchPointCovered;
            }
        }
        public string SwitchPointOpenedValue
        {
            set
            {
                sSwitchPointOpenedValue = value;
            }
            get
            {
                return sSwitchPointOpenedValue;
            }
        }
        public string SwitchPointClosedValue
        {
            set
            {
                sSwitchPointClosedValue = value;
            }
            get
            {
                return sSwitchPointClosedValue;
            }
        }

        /// <summary>
        /// newRange is set to the actualRange object itself, so the new X bounds are written into
        /// actualRange at once. The Y bounds stay as they are.
        /// </summary>
        public void Zoom(double xStart, double xEnd)
        {
            newRange = actualRange;
            newRange.Xstart = xStart;
            newRange.Xend = xEnd;
        }

        /// <summary>
        /// Like the two-argument overload, it writes straight into the shared actualRange instance,
        /// here for both axes.
        /// </summary>
        public void Zoom(double xStart, double xEnd, double yStart, double yEnd)
        {
            newRange = actualRange;
            newRange.Xstart = xStart;
            newRange.Xend = xEnd;
            newRange.Ystart = yStart;
            newRange.Yend = yEnd;
        }

        public System.Drawing.Size DrawingArea
        {
            // Setting it derives graphArea from the margins. A 400x300 area gives X 30, Y 50,
            // Width 400-30-30 = 340 and Height 300-40-50 = 210. A size smaller than the margins
            // yields a negative width or height.
            set
            {
                drawingArea = value;
                graphArea.X = marginLeft;
                graphArea.Y = marginTop;
                graphArea.Height = drawingArea.Height - marginBottom - marginTop;
                graphArea.Width = drawingArea.Width - marginRight - marginLeft;
            }
            get
            {
                return drawingArea;
            }
        }

        /// <summary>
        /// Without data, GetBitmap still draws axes, grid and frame, but skips the date, the zones,
        /// the curve and the switch states.
        /// </summary>
        public void ClearData()
        {
            es = null;
        }

        public void SetData(ImpedanceCurveShot es)
        {
            this.es = es;
        }

        /// <summary>
        /// The overloads fill in defaults step by step: the stored drawingArea, all parts except
        /// HoldCurve, zoom 1 on both axes, and a client rectangle covering the whole bitmap.
        /// </summary>
        public Bitmap GetBitmap()
        {
            return GetBitmap(drawingArea);
        }

        public Bitmap GetBitmap(Size size)
        {
            return GetBitmap(size, eImpedanceGraphParts.All);
        }

        public Bitmap GetBitmap(Size size, eImpedanceGraphParts eGraphParts)
        {
            return GetBitmap(size, eGraphParts, 1, 1);
        }

        public Bitmap GetBitmap(Size size, eImpedanceGraphParts eGraphParts, double zoomX, double zoomY)
        {
            return GetBitmap(size, new Rectangle(new Point(0, 0), size), eGraphParts, zoomX, zoomY);
        }

        /// <summary>
        /// zoomX and zoomY go to the axis Initialize calls. zoomX also decides whether the zone
        /// labels are drawn.
        /// </summary>
        public Bitmap GetBitmap(Size size, Rectangle client, eImpedanceGraphParts eGraphParts, double zoomX, double zoomY)
        {
            string percent = "%";

            int yOffset = 0;

            // Every part is tested as a bit of the mask. eImpedanceGraphParts.All sets all listed
            // bits except HoldCurve.
            bDrawBackground = (eGraphParts & eImpedanceGraphParts.Background) != 0;
            bDrawGraph = (eGraphParts & eImpedanceGraphParts.Graph) != 0;
            bDrawXAxie = (eGraphParts & eImpedanceGraphParts.XAxie) != 0;
            bDrawYAxie = (eGraphParts & eImpedanceGraphParts.YAxie) != 0;
            bDrawGrid = (eGraphParts & eImpedanceGraphParts.Grid) != 0;
            bHoldCurve = (eGraphParts & eImpedanceGraphParts.HoldCurve) != 0;

            bDrawImpedance = (eGraphParts & eImpedanceGraphParts.Impedance) != 0;
            bDrawSwitchState = (eGraphParts & eImpedanceGraphParts.SwitchState) != 0;
            bDrawSwitch1Adjustment = (eGraphParts & eImpedanceGraphParts.Switch1Adjustment) != 0;
            bDrawSwitch2Adjustment = (eGraphParts & eImpedanceGraphParts.Switch2Adjustment) != 0;

            // With a background, the public setter lays out graphArea inside the margins. yOffset
            // moves the lower percent label 10 pixels further down.
            if (bDrawBackground)
            {
                DrawingArea = size;
                yOffset = 10;
            }
            else
            {
                // Assigns the field, not the property, so the margins are bypassed and graphArea
                // is set by the branches below.
                drawingArea = size;
                if (bDrawGraph)
                {
                    graphArea.Width = size.Width;
                    graphArea.Height = size.Height;
                    graphArea.X = 0;
                    graphArea.Y = 0;
                }
                else if (bDrawSwitchState)
                {
                    graphArea.Width = client.Width;
                    graphArea.Height = client.Height;
                    graphArea.X = client.X;
                    graphArea.Y = client.Y;
                }
                else
                {
                    // An axis-only request gets a zero-height strip at the top or a zero-width
                    // strip at the client's right edge. If both axes or neither are requested,
                    // graphArea keeps its value from the previous call.
                    if (bDrawXAxie && !bDrawYAxie)
                    {
                        graphArea.Width = client.Width;
                        graphArea.Height = 0;
                        graphArea.X = client.X;
                        graphArea.Y = 0;
                    }
                    if (!bDrawXAxie && bDrawYAxie)
                    {
                        graphArea.Width = 0;
                        graphArea.Height = client.Height;
                        graphArea.X = client.Width;
                        graphArea.Y = client.Y;
                    }
                }
            }

            Bitmap bm = new Bitmap(1, 1);

            try
            {
                if (drawingArea.Width > 0 && drawingArea.Height > 0)
                {
                    bm = new Bitmap(drawingArea.Width, drawingArea.Height);


                    Graphics gr = Graphics.FromImage(bm);

                    gr.TextRenderingHint = textRenderingHint;

                    Pen aPen = new Pen(Color.Black);
                    Pen lightGrayPen = new Pen(Color.LightGray);

                    Font font = new Font("Arial", 8);
                    Brush brush = new SolidBrush(System.Drawing.Color.Black);

                    // Berechnung Schriftgröße für Achsenlabel
                    string toMeasure = "X";
                    SizeF SizeToCheck = gr.MeasureString(toMeasure, font);
                    int axisTextHeight = (int)(SizeToCheck.Height / 2);

                    if (es != null)
                    {
                        string datetime = es.DateStr;
                        if (bDrawBackground) gr.DrawString(datetime, font, brush, 5, 3);
                    }

                    // Taking newRange here makes any Zoom applied in the next render, not at the
                    // moment Zoom was called.
                    if (newRange != null)
                    {
                        actualRange = newRange;
                    }

                    // Both axes receive the same graphArea, so axis ticks and the mapped data
                    // share one pixel frame.
                    xax.Initialize(actualRange.Xstart, actualRange.Xend, graphArea, zoomX);
                    yax.Initialize(actualRange.Ystart, actualRange.Yend, graphArea, zoomY);
                    yax.Is2ndAxie = false;
                    // Copies back the Y bounds the axis reports after Initialize. The zone
                    // polygons below map Y through actualRange, so they match the axis the curve
                    // drawer uses.
                    actualRange.Ystart = yax.Min;
                    actualRange.Yend = yax.Max;

                    xax.Draw(gr, bDrawGrid, bDrawXAxie);
                    yax.Draw(gr, bDrawGrid, bDrawYAxie);

                    if (bDrawGraph)
                    {
                        // Zones are drawn under the curve, because the curve drawer runs after
                        // this block.
                        if (bDrawSwitch1Adjustment || bDrawSwitch2Adjustment)
                        {
                            if (es != null)
                            {
                                // Values are mapped to bitmap pixels from the graph area's edges
                                // with rounding by +0.5; for Xstart 0, Xend 100, width 340, a switch
                                // point of 25 lies (25*340/100)+0.5 = 85.5, truncated to 85, right
                                // of the left edge.
                                int iLeftRise = graphArea.Left + (int)((es.EmtpyAdjustment.SwitchPoint1 - actualRange.Xstart) * graphArea.Width / (actualRange.Xend - actualRange.Xstart) + 0.5);
                                // The grey outer zone spans from the EmtpyAdjustment's
                                // SwitchPoint1 column to its SwitchPoint2 column. These two
                                // columns also bound the first and last label zones.
                                int iRightFall = graphArea.Left + (int)((es.EmtpyAdjustment.SwitchPoint2 - actualRange.Xstart) * graphArea.Width / (actualRange.Xend - actualRange.Xstart) + 0.5);
                                // Pixel row of the value 0 in the bitmap; the zone polygons stand
                                // on this baseline.
                                int iZero = graphArea.Bottom - (int)((0 - actualRange.Ystart) * graphArea.Height / (actualRange.Yend - actualRange.Ystart) + 0.5);
                                // Reused for each polygon drawn below.
                                Point[] ptf;

                                SolidBrush blueBrush2 = new SolidBrush(System.Drawing.Color.FromArgb(240, 240, 240));

                                // The grey outline is drawn only when the first switch point lies
                                // left of the second. The coloured zones below are drawn either
                                // way.
                                if (es.EmtpyAdjustment.SwitchPoint1 < es.EmtpyAdjustment.SwitchPoint2)
                                {
                                    // Pixel rows of the left and right amplitude thresholds. The
                                    // top edge of the polygon slopes from the left one to the
                                    // right one.
                                    int iLeftFall = graphArea.Bottom - (int)((es.EmtpyAdjustment.AmplitudeThresholdLeft - actualRange.Ystart) * graphArea.Height / (actualRange.Yend - actualRange.Ystart) + 0.5);
                                    int iRightRise = graphArea.Bottom - (int)((es.EmtpyAdjustment.AmplitudeThresholdRight - actualRange.Ystart) * graphArea.Height / (actualRange.Yend - actualRange.Ystart) + 0.5);

                                    ptf = new Point[] { new Point(iLeftRise, iZero), new Point(iLeftRise, iLeftFall), new Point(iRightFall, iRightRise), new Point(iRightFall, iZero) };

                                    // Alpha 63 of 255 makes every zone fill about a quarter
                                    // opaque, so grid and curve stay visible beneath.
                                    gr.FillPolygon(new SolidBrush(System.Drawing.Color.FromArgb(63, System.Drawing.Color.WhiteSmoke)), ptf);
                                    gr.DrawPolygon(Pens.DarkGray, ptf);
                                }

                                if (bDrawSwitch1Adjustment || bDrawSwitch2Adjustment)
                                {
                                    ImpedanceCurveShot.ImpedanceAdjustment adjustment;

                                    // When both Switch1Adjustment and Switch2Adjustment are set,
                                    // as with All, only output 1's adjustment is drawn.
                                    if (bDrawSwitch1Adjustment)
                                    {
                                        adjustment = es.Switch1Adjustment;
                                    }
                                    else
                                    {
                                        adjustment = es.Switch2Adjustment;
                                    }

                                    // Zweite Hysteresis
                                    int iSwitchPoint1 = graphArea.Left + (int)((adjustment.SwitchPoint1 - actualRange.Xstart) * graphArea.Width / (actualRange.Xend - actualRange.Xstart) + 0.5);
                                    int iSwitchPoint2 = graphArea.Left + (int)((adjustment.SwitchPoint2 - actualRange.Xstart) * graphArea.Width / (actualRange.Xend - actualRange.Xstart) + 0.5);

                                    System.Drawing.Color highColor;
                                    System.Drawing.Color lowColor;
                                    Brush aBrush;

                                    if (bDrawSwitch1Adjustment)
                                    {
                                        highColor = Color.DarkBlue;
                                        lowColor = Color.LightBlue;
                                        aBrush = Brushes.Blue;
                                    }
                                    else
                                    {
                                        highColor = Color.DarkGreen;
                                        lowColor = Color.LightGreen;
                                        aBrush = Brushes.Green;
                                    }

                                    Pen adjPen = new Pen(aBrush);

                                    // These names shadow the grey zone's values, but here they
                                    // come from the selected output's thresholds.
                                    int iLeftFall = graphArea.Bottom - (int)((adjustment.AmplitudeThresholdLeft - actualRange.Ystart) * graphArea.Height / (actualRange.Yend - actualRange.Ystart) + 0.5);
                                    int iRightRise = graphArea.Bottom - (int)((adjustment.AmplitudeThresholdRight - actualRange.Ystart) * graphArea.Height / (actualRange.Yend - actualRange.Ystart) + 0.5);

                                    // The first coloured zone runs from the grey zone's left edge
                                    // to this output's SwitchPoint1. Its top slopes from the left
                                    // threshold to the right threshold.
                                    ptf = new Point[] { new Point(iLeftRise, iZero), new Point(iLeftRise, iLeftFall), new Point(iSwitchPoint1, iRightRise), new Point(iSwitchPoint1, iZero) };
                                    gr.FillPolygon(new SolidBrush(System.Drawing.Color.FromArgb(63, highColor)), ptf);
                                    gr.DrawPolygon(adjPen, ptf);
                                    // The second zone is a flat-topped band between the output's
                                    // two switch points, at the height of the right threshold.
                                    ptf = new Point[] { new Point(iSwitchPoint1, iZero), new Point(iSwitchPoint1, iRightRise), new Point(iSwitchPoint2, iRightRise), new Point(iSwitchPoint2, iZero) };
                                    gr.FillPolygon(new SolidBrush(System.Drawing.Color.FromArgb(63, lowColor)), ptf);
                                    gr.DrawPolygon(adjPen, ptf);

                                    // Labels are drawn only for zoomX above 0.09 and below 1.01.
                                    // The default zoom of 1 shows them, a zoom of 2 hides them.
                                    if (zoomX > 0.09 && zoomX < 1.01)
                                    {
                                        string closed = SwitchPointCovered;
                                        string middle = SwitchPointHysteresis;
                                        string open = SwitchPointFree;

                                        // With OutputMode 1 on the drawn output, the texts of the
                                        // outer zones are swapped. The hysteresis text stays in
                                        // the middle.
                                        if (bDrawSwitch1Adjustment && es.Application.OutputMode1 == 1)
                                        {
                                            closed = SwitchPointFree;
                                            open = SwitchPointCovered;
                                        }
                                        else if (!bDrawSwitch1Adjustment && bDrawSwitch2Adjustment && es.Application.OutputMode2 == 1)
                                        {
                                            closed = SwitchPointFree;
                                            open = SwitchPointCovered;
                                        }

                                        int clickedLeft = iLeftRise;
                                        int clickedRight = iSwitchPoint1;

                                        // Each zone's span is clipped to graphArea before
                                        // centring. A zone entirely outside the graph gets a zero
                                        // or negative width and is left unlabelled.
                                        if (graphArea.Left > clickedLeft)
                                        {
                                            clickedLeft = graphArea.Left;
                                        }
                                        if (graphArea.Right < clickedRight)
                                        {
                                            clickedRight = graphArea.Right;
                                        }
                                        SizeF toCheck = gr.MeasureString(closed, font);
                                        // The label is drawn only if it fits strictly inside the
                                        // clipped span. For a span of 85..200 and a text width of
                                        // 50, it starts at 85 + (115 - 50) / 2 = 117.5.
                                        if (toCheck.Width < (clickedRight - clickedLeft))
                                        {
                                            // Every label sits two text heights above the bottom
                                            // edge of the graph.
                                            gr.DrawString(closed, font, aBrush, clickedLeft + (clickedRight - clickedLeft - toCheck.Width) / 2f, graphArea.Bottom - toCheck.Height * 2);
                                        }

                                        clickedLeft = iSwitchPoint1;
                                        clickedRight = iSwitchPoint2;

                                        if (graphArea.Left > clickedLeft)
                                        {
                                            clickedLeft = graphArea.Left;
                                        }
                                        if (graphArea.Right < clickedRight)
                                        {
                                            clickedRight = graphArea.Right;
                                        }
                                        toCheck = gr.MeasureString(middle, font);
                                        if (toCheck.Width < (clickedRight - clickedLeft))
                                        {
                                            gr.DrawString(middle, font, aBrush, clickedLeft + (clickedRight - clickedLeft - toCheck.Width) / 2f, graphArea.Bottom - toCheck.Height * 2);
                                        }

                                        clickedLeft = iSwitchPoint2;
                                        clickedRight = iRightFall;

                                        if (graphArea.Left > clickedLeft)
                                        {
                                            clickedLeft = graphArea.Left;
                                        }
                                        if (graphArea.Right < clickedRight)
                                        {
                                            clickedRight = graphArea.Right;
                                        }
                                        toCheck = gr.MeasureString(open, font);
                                        if (toCheck.Width < (clickedRight - clickedLeft))
                                        {
                                            gr.DrawString(open, font, aBrush, clickedLeft + (clickedRight - clickedLeft - toCheck.Width) / 2f, graphArea.Bottom - toCheck.Height * 2);
                                        }
                                    }
                                }
                            }
                        }

                        if (es != null)
                        {
                            // A new drawer per render captures the current axes and graphArea. The
                            // Impedance flag decides whether the curve lines are drawn, not the
                            // marker.
                            ImpedanceCurveShotDrawer drawer = new ImpedanceCurveShotDrawer(es, xax, yax, graphArea);
                            drawer.HoldCurve = bHoldCurve;
                            drawer.Draw(gr, bDrawImpedance);
                        }
                    }

                    if (bDrawSwitchState)
                    {
                        if (es != null)
                        {
                            string switch1Closed = sSwitchPoint1Name + ": " + sSwitchPointClosedValue;
                            string switch2Closed = sSwitchPoint2Name + ": " + sSwitchPointClosedValue;
                            string switch1Opened = sSwitchPoint1Name + ": " + sSwitchPointOpenedValue;
                            string switch2Opened = sSwitchPoint2Name + ": " + sSwitchPointOpenedValue;

                            SizeF aSize1 = gr.MeasureString(switch1Closed, font);
                            SizeF aSize2 = gr.MeasureString(switch2Closed, font);
                            SizeF aSize3 = gr.MeasureString(switch1Opened, font);
                            SizeF aSize4 = gr.MeasureString(switch2Opened, font);

                            // The widest of the four possible texts sets the column width, so the
                            // second status does not shift when the first one changes state.
                            int height = (int)aSize1.Height;
                            int width = (int)aSize1.Width;
                            if (width < aSize2.Width) width = (int)aSize2.Width;
                            if (width < aSize3.Width) width = (int)aSize3.Width;
                            if (width < aSize4.Width) width = (int)aSize4.Width;

                            int xpos = 20;
                            int hspace = 20;
                            int ypos = hspace;

                            string s;

                            // A SwitchingState of 1 selects the closed text; any other value
                            // selects the opened text.
                            s = es.SwitchingState1.SwitchingState == 1 ? switch1Closed : switch1Opened;

                            // The first status starts at x 20, and the second at 20 + width + 20,
                            // both on the row 20 + text height.
                            gr.DrawString(s, font, brush, xpos, ypos + height);
                            xpos += width + hspace;

                            s = es.SwitchingState2.SwitchingState == 1 ? switch2Closed : switch2Opened;
                            gr.DrawString(s, font, brush, xpos, ypos + height);
                            xpos += width + hspace;
                        }
                    }

                    if (bDrawBackground)
                    {
                        // One percent label goes above the Y axis and one right of the lower-right
                        // corner of the frame.
                        gr.DrawString(percent, font, brush, 5, marginTop - 20);
                        gr.DrawString(percent, font, brush, graphArea.Right + 6, graphArea.Bottom + 4 + yOffset);
                        gr.DrawRectangle(aPen, graphArea);

                        {
                            float curveOffsetX = 0;

                            // Impedanzkurvenlegende
                            string sLegend = "--" + " " + sImpedanceName;
                            SizeF curveNameWithDash = gr.MeasureString(sLegend, font);
                            // The legend sits at the left edge, flush with the bottom of the
                            // drawing area.
                            gr.DrawString(sLegend, font, Brushes.Black, curveOffsetX, this.DrawingArea.Height - curveNameWithDash.Height);
                            curveOffsetX += curveNameWithDash.Width + 10;
                        }
                    }
                    gr.Flush();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("GetBitmap Error: " + e.Message, "ImpedanceCurveViewer");
            }

            // Runs in its own try block, so the 1x1 placeholder is also made transparent and
            // returned.
            bClear = true;

            try
            {
                // Pure white pixels become transparent, which lets the bitmap be laid over other
                // content.
                bm.MakeTransparent(Color.White);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("GetBitmap Error: " + e.Message, "ImpedanceCurveViewer");
            }

            return bm;
        }

        /// <summary>
        /// Draws text rotated to read upward. The text is rendered into its own bitmap, with width
        /// and height swapped from the measured size, and that bitmap is placed by the StringFormat
        /// alignments.
        /// </summary>
        private void DrawVerticalText(Graphics gr, string sText, Font font, Brush textColor, int iPosX, int iPosY, StringFormat sf)
        {
            SizeF currentSize = gr.MeasureString(sText, font);
            Bitmap bmpText = new Bitmap((int)(currentSize.Height + 1), (int)(currentSize.Width + 1));
            Graphics grText = Graphics.FromImage(bmpText);
            grText.TextRenderingHint = textRenderingHint;

            // Translating by the width and then drawing at x = Width - Height cancel out. For a
            // point at text offset t, the row works out to Height - t, so the text starts at the
            // bottom row and runs up.
            grText.TranslateTransform(0, bmpText.Width);
            grText.RotateTransform(-90);
            grText.DrawString(sText, font, textColor, bmpText.Width - bmpText.Height, 0);
            grText.ResetTransform();
            grText.Flush();

            int xOffset = 0;
            int yOffset = 0;
            // Alignment runs along the text, which now points up, so it moves the image
            // vertically. Center lifts it by half: a height of 41 gives -20.
            if ((sf.Alignment & StringAlignment.Center) == StringAlignment.Center)
            {
                yOffset = -bmpText.Height / 2;
            }
            else if ((sf.Alignment & StringAlignment.Far) == StringAlignment.Far)
            {
                yOffset = -bmpText.Height;
            }

            // LineAlignment runs across the text lines, which are now horizontal, so it moves the
            // image left by half or by the full width.
            if ((sf.LineAlignment & StringAlignment.Center) == StringAlignment.Center)
            {
                xOffset = -bmpText.Width / 2;
            }
            else if ((sf.LineAlignment & StringAlignment.Far) == StringAlignment.Far)
            {
                xOffset = -bmpText.Width;
            }

            gr.DrawImage(bmpText, iPosX + xOffset, iPosY + yOffset);
        }
    }

    /// <summary>
    /// Flag bits for graph parts. All is 0x3FFFFFFF, bits 0 through 29, so HoldCurve at bit 30 is
    /// never part of All. AllCurves clears the low eight bits, leaving out Background through
    /// Y2Axie.
    /// </summary>
    [FlagsAttribute]
    public enum eGraphParts
    {
        All = 0x3FFFFFFF,

        AllCurves = 0x3FFFFF00,

        Background = 1,
        Graph = 2,
        XAxie = 4,
        YAxie = 8,
        Distance = 0x10,
        Grid = 0x20,
        Y2Axie = 0x40,
        EchoCurve = 0x100,
        StoerEchoCurve = 0x200,
        RohwertCurve = 0x400,
        LogEchoCurve = 0x800,
        EchoCurveP3 = 0x4000,
        DetectionCurveP3 = 0x2000,
        RawCurveP3 = 0x1000,
        FalseSignalCurveP3 = 0x8000,
        EchoCurveComparisonP3 = 0x10000,
        OverfillDetectionDataP3 = 0x20000,
        OverfillDetectionDataP3Filled = 0x40000,
        FocusRange = 0x80000,
        RawCurveP3Volt = 0x100000,
        BaselineCurveP3Volt = 0x200000,
        DifferenceBaselineCurveP3Volt = 0x400000, // Differenzkurve Baseline
        DetectionCurveDataFlexP3VoltPos = 0x800000, // Strom- / Spannungsmesswert Pos.
        DetectionCurveDataFlexP3VoltNeg = 0x1000000, // Strom- / Spannungsmesswert Neg.
        EchoData = 0x2000000,
        SilFunctionTestWithMedium = 0x4000000, // SIL-Kurven für FST bei Medium
        SilFunctionTestWithoutMedium = 0x8000000, // SIL-Kurven für FST ohne Medium
        HoldCurve = 0x40000000, // Beim neuen Bild alte Linie hinzufuegen

        CurvesForDevicDocumentation = 0x210EFFF
    }

    /// <summary>
    /// Flags read by ImpedanceCurveViewer.GetBitmap. Parts are combined with bitwise OR, and None
    /// requests nothing.
    /// </summary>
    [FlagsAttribute]
    public enum eImpedanceGraphParts
    {
        None = 0,

        All = 0x3FFFFFFF,

        /// <summary>
        /// Keeps bits 8 to 29, which select Impedance and both switch adjustments but none of the
        /// layout parts below.
        /// </summary>
        AllCurves = 0x3FFFFF00,

        Background = 1,
        Graph = 2,
        XAxie = 4,
        YAxie = 8,
        SwitchState = 0x10,
        Grid = 0x20,

        Impedance = 0x100,
        Switch1Adjustment = 0x200,
        Switch2Adjustment = 0x400,
        /// <summary>
        /// Bit 30 lies outside All, so a hold curve is drawn only when this flag is added
        /// explicitly.
        /// </summary>
        HoldCurve = 0x40000000 // Beim neuen Bild alte Linie hinzufuegen
    }
}
