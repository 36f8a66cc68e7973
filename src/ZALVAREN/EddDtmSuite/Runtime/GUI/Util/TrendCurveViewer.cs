/*
 * Renders up to two trend curves from a TrendData set into a Bitmap, with a time X axis, a left Y
 * axis and an optional right Y axis, and answers value and pixel queries against the last drawn
 * chart. SetData loads the data and derives the time range and padded per-curve value ranges, and
 * the DrawingArea setter derives the graph rectangle from fixed margins. Each GetBitmap overload
 * creates the pens and fonts, then builds the axes, then the curves bound to those axes, then
 * draws axes, grids, curves and error marks in that order. The second axis and curve are null
 * whenever the requested curve number is invalid, and every second-curve path checks for that. The
 * query methods read tx, crvl and crvr, so a GetBitmap call or the matching Init calls must come
 * first; defining TRACE keeps the Trace output in PositionOfTime.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Zalvaren TrendCurve-Viewer
    /// </summary>
    public class TrendCurveViewer
    {
        /// <summary>
        /// Translates curve and parent names when set, and is handed to each curve when it is
        /// created.
        /// </summary>
        protected TextProvider dictionary;
        /// <summary>
        /// Handed to each curve; CurveVisible reads DtmUser from it.
        /// </summary>
        protected DtmContext context;

        /// <summary>
        /// Starts as an empty DeviceTrendData from the constructor and is replaced only by a
        /// non-null argument to SetData.
        /// </summary>
        private TrendData trendData;            // Enthält FileInfo, ValueInfo und die Werte

        /// <summary>
        /// Size of the produced bitmap; graphArea stays an empty rectangle until the DrawingArea or
        /// GraphArea setter runs.
        /// </summary>
        private Size drawingArea = new Size(100 ,100); // Zeichenfläche in Pixel (=> Font)
        private Rectangle graphArea;            // Zeichenfläche des Graph
        /// <summary>
        /// The four margins are read only by the DrawingArea setter; example for 800x400: graph
        /// X=35, Y=44, Width=800-35-35=730, Height=400-30-44=326.
        /// </summary>
        private int marginTop = 44;            // früher fix 40
        private int marginLeft = 35;
        private int marginRight = 35;
        private int marginBottom = 30;
        /// <summary>
        /// Recreated on every GetBitmap call; fnt is also read by the curve-name methods, so those
        /// only work after a GetBitmap.
        /// </summary>
        private Font fnt;
        private Pen pnGrid, pnBlack;
        private Brush br;
        private Brush br1;
        private Brush br2;
        /// <summary>
        /// Set in GetBitmap to half the measured height of "X" in fnt.
        /// </summary>
        private int txtYOffset;           // zwecks Y-Zentrierung der X-Text4e

        /// <summary>
        /// Rebuilt by the Init*Axies methods; tyr is null when no valid second curve was requested.
        /// </summary>
        private TrendXAxis tx;
        private TrendYAxis tyl;
        private TrendYAxis tyr;

        /// <summary>
        /// crvl is created by every InitCurve1 call, crvr only for a valid curve number, otherwise
        /// it is null.
        /// </summary>
        private TrendCurve crvl;
        private TrendCurve crvr;

        // setzt TextRenderingHint (SingleBitPerPixelGridFit)
        private TextRenderingHint textRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
        /// <summary>
        /// Time range as OLE Automation dates (days since 1899-12-30); defaults to the ten minutes
        /// before construction and is overwritten by SetData when the data has points.
        /// </summary>
        public double dMinDate = DateTime.Now.AddMinutes(-10).ToOADate();
        public double dMaxDate = DateTime.Now.ToOADate();
        /// <summary>
        /// Per-curve value ranges indexed by curve number, defaulting to 0..100 for two curves;
        /// SetData replaces both with padded ranges.
        /// </summary>
        public double[] daMinValue = new double[2];
        public double[] daMaxValue = { 100, 100 };


        /// <summary>
        /// Creating a DeviceTrendData keeps trendData non-null even if SetData is never called.
        /// </summary>
        public TrendCurveViewer()
        {
            trendData = new DeviceTrendData();

            // starting with windows vista we have to take care of HighQuality clearType and Mono or strongly blurred text 
            if (System.Environment.OSVersion.Version.Major < 6)
                textRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
            else
                // bei win7 / SingleBitPerPixel sieht es einigermassen aus
                textRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
        }


        /// <summary>
        /// Grösse der Zeichenfläche (Angabe bei GetZoomedBitmap nicht notwendig)
        /// </summary>
        public Size DrawingArea
        {
            get
            {
                return drawingArea;
            }
            // Overwrites any rectangle given earlier through GraphArea.
            set
            {
                drawingArea = value;

                // Graph szaled
                graphArea.X = marginLeft;
                graphArea.Y = marginTop;
                // A drawing area under 74 px high or 70 px wide gives a negative graph size.
                graphArea.Height = drawingArea.Height - marginBottom - marginTop;
                graphArea.Width = drawingArea.Width - marginRight - marginLeft;
            }
        }

        // Strings für OnOff-Anzeige bei TrendAxen (damnit GUI die Sprache ändern kann)
        public void SetOnOffString(string sOnString, string sOffString, string sOpenString, string sClosedString)
        {
            // These are static fields set through the type, so the texts change for every axis in
            // the process, not just this viewer.
            TrendAxis.sOnText     = sOnString;
            TrendAxis.sOffText    = sOffString;
            TrendAxis.sOpenText   = sOpenString;
            TrendAxis.sClosedText = sClosedString;
        }

        // Strings für Error-Anzeige bei TrendAxen (damnit GUI die Sprache ändern kann)
        public void SetErrorString(string sError, string sSimulation, string sKommunikationsStoerung)
        {
            // Also static; note that sError is stored in sStoerung.
            TrendCurve.sSimulation = sSimulation;
            TrendCurve.sStoerung = sError;
            TrendCurve.sKommunikationsStoerung = sKommunikationsStoerung;
        }


        /// <summary>
        /// Graphgrösse und Position getesteter Abschnitt
        /// </summary>
        public Rectangle GraphArea
        {
            get
            {
                return graphArea;
            }
            // Lets the caller replace the margin-derived rectangle; the next DrawingArea
            // assignment recomputes it.
            set
            {
                graphArea = value;
            }
        }

        // set trenddata at the beginning
        public void SetData(TrendData devTrendData)
        {
            // A null argument leaves the previous data and all ranges unchanged.
            if (devTrendData != null)
            {
                trendData      = devTrendData;

                // The first and last point's times become the range; with no points the previous
                // dMinDate and dMaxDate stay.
                if (trendData.GetLength() > 0)
                {
                    dMinDate       = trendData.GetXVal(0).ToOADate();
                    dMaxDate       = trendData.GetXVal(trendData.GetLength() - 1).ToOADate();
                }

                daMinValue     =  trendData.alMinValue.ToArray(typeof(double)) as double[];
                daMaxValue     =  trendData.alMaxValue.ToArray(typeof(double)) as double[];

                // Buffer for Curves
                for (int i = 0; i < daMinValue.Length; i++)
                {
                    // Widens each range by 1/20 of its span on both sides, e.g. 10..50 has delta
                    // 40 and becomes 8..52; a zero span gets no padding. daMaxValue is indexed
                    // with the same i, so both lists need one entry per curve.
                    double dDelta = daMaxValue[i] - daMinValue[i];
                    daMinValue[i] = daMinValue[i] - (dDelta / 20);
                    daMaxValue[i] = daMaxValue[i] + (dDelta / 20);
                }
            }
        }

        // get Trendviewer graphics
        public Bitmap GetBitmap()
        {            
            // The caller receives the bitmap; the graph occupies graphArea inside it.
            Bitmap b = new Bitmap(drawingArea.Width,drawingArea.Height);
            Graphics g = Graphics.FromImage(b);
            g.TextRenderingHint = textRenderingHint;   // beste Rendering Hint falls der ausgewaehlte zu erroren scheint (z.B. ClearType .Net 1.0)

            // clear sheet
            g.Clear(Color.White);
                      
            // Pen, font, brush
            pnBlack = new Pen(Color.Black);
            pnGrid  = new Pen(Color.LightGray);
            fnt     = new Font(FontFamily.GenericSerif, 8.25f);  // Zeitachsenschrift  8.5 -> 8.25f
            br      = new SolidBrush (Color.Black);

            br1     = new SolidBrush (Color.Red);
            br2     = new SolidBrush (Color.Blue);

            // align axis-text correctly around center of <fnt>-height
            string sH = "X";
            // The height of one capital letter serves as the line height for centering axis text.
            SizeF s = g.MeasureString(sH, fnt);
            txtYOffset = (int)(s.Height/2);

            // draw file name
            g.DrawString("Datei: 123", fnt, br, 5, 3);

            // draw border around graph
            g.DrawRectangle(pnBlack, graphArea);

            // init axies with 1:1 (no zoom)
            InitXAxies(graphArea, 1);
            // This overload always shows curve 0 on the left and curve 1 on the right, using the
            // padded ranges from SetData.
            InitYAxies(graphArea, 1, 0);    // iCurveNr 0=CurrentValue
            InitY2Axies(graphArea, 1, 1);	// iCurveNr 1=DevStatus

            // init curves with 1:1 (no zoom)
            InitCurve1(graphArea, 0);       // yVar 0=CurrentValue
            // Curves are created after the axes because the TrendCurve constructor takes tx, tyl
            // and tyr.
            InitCurve2(graphArea, 1);       // yVar 1=DevStatus

            // print axies
            PrintXAxie(g);
            // Axes, then grids, then curves: each later drawing paints over the earlier ones, so
            // curves lie on top of the grid lines.
            PrintYAxie(g);
            PrintY2Axie(g);

            // plot grids
            PrintXAxieGrid(g);
            PrintYAxieGrid(g);
            PrintY2AxieGrid(g);

            // plot curves         
            PrintCurve1(g);
            PrintCurve2(g);

            // plot SPG-Errors above graph
            PrintSpgErrors(g);

            // The Graphics object is not flushed here, unlike in the overload below.
            return b;
        }

        // get Trendviewer graphics
        public Bitmap GetBitmap(double dXMin, double dXMax, double dYMin, double dYMax, double dY2Min, double dY2Max, int iCrv1Nr, int iCrv2Nr)
        {
            // Zoom overload: the caller gives the time and value ranges and picks which curves go
            // left and right; it also draws the curve names but not the file label, and the border
            // is drawn one pixel smaller because DrawRectangle covers width+1 by height+1 pixels.
            Bitmap b = new Bitmap(drawingArea.Width, drawingArea.Height);
            Graphics g = Graphics.FromImage(b);
            g.TextRenderingHint = textRenderingHint;   // beste Rendering Hint falls der ausgewaehlte zu errorn scheint (z.B. ClearType .Net 1.0)

            // clear sheet
            g.Clear(Color.White);

            // Pen, font, brush
            pnBlack = new Pen(Color.Black);
            pnGrid = new Pen(Color.LightGray);
            fnt = new Font(FontFamily.GenericSerif, 8.25f);  // Zeitachsenschrift  8.5 -> 8.25f
            br = new SolidBrush(Color.Black);

            br1 = new SolidBrush(Color.Red);
            br2 = new SolidBrush(Color.Blue);

            // align axis-text correctly around center of <fnt>-height
            string sH = "X";
            SizeF s = g.MeasureString(sH, fnt);
            txtYOffset = (int)(s.Height / 2);

            // draw border around graph
            g.DrawRectangle(pnBlack, graphArea.X, GraphArea.Y, graphArea.Width - 1, GraphArea.Height - 1);

            // init axies with 1:1 (no zoom)
            InitXAxies(graphArea, 1, dXMin, dXMax);
            // The given ranges are used as they are, without the 1/20 padding that SetData
            // applies.
            InitYAxies(graphArea, 1, dYMin, dYMax, iCrv1Nr);
            // An invalid iCrv2Nr leaves tyr null, and every later second-curve step is skipped.
            InitY2Axies(graphArea, 1, dY2Min, dY2Max, iCrv2Nr);

            // init curves with 1:1 (no zoom)
            InitCurve1(graphArea, iCrv1Nr);       // yVar 0=CurrentValue
            InitCurve2(graphArea, iCrv2Nr);       // yVar 1=DevStatus

            // print axies
            PrintXAxie(g);
            PrintYAxie(g);
            PrintY2Axie(g);

            // plot grids
            PrintXAxieGrid(g);
            PrintYAxieGrid(g);
            PrintY2AxieGrid(g);

            // plot curves         
            PrintCurve1(g);
            PrintCurve2(g);

            // plot SPG-Errors above graph
            PrintSpgErrors(g);

            // plot Curvenames above graph
            PrintCurve1Name(g, iCrv1Nr);
            // Curve 1's name is left-aligned and curve 2's right-aligned, both just above the
            // graph border.
            PrintCurve2Name(g, iCrv2Nr);

            // Daten senden
            g.Flush();

            return b;
        }

        // initiate the X-axies for this graph
        public void InitXAxies(Rectangle graphArea, double zoomfaktor)
        {
            // A time of 0 or less falls back to the ten minutes up to the moment of this call.
            tx = new TrendXAxis();
            if(dMinDate>0)
                tx.Initialize(dMinDate,dMaxDate, graphArea, zoomfaktor);            //DatensatzEndpunkte: direkt DataMin Max als Abz-SKala  
            else
                 tx.Initialize(DateTime.Now.AddMinutes(-10).ToOADate(), DateTime.Now.ToOADate(), graphArea, zoomfaktor);
        }

        // initiate the Y-axies for this graph
        public void InitYAxies(Rectangle graphArea, double zoomfaktor, int iCurveNr)
        {
            // Curve numbers outside the range arrays get 0..100.
            double MinValue = 0;
            double MaxValue = 100;

            if ((iCurveNr < daMinValue.Length) && (iCurveNr >= 0))
            {
                MinValue = daMinValue[iCurveNr];
                MaxValue = daMaxValue[iCurveNr];
            }

            ZalvarenSubDeviceId DevTypeNo = new ZalvarenSubDeviceId(trendData.trendSensorInfo.DeviceTypeNo);

            // Relaisunterscheidung
            if (iCurveNr >= 0 && iCurveNr < trendData.GetCurveCount())
                tyl = IsRelais(iCurveNr) ? new TrendRelaisAxis(UnitIsOpenClosed(iCurveNr)) : new TrendYAxis();
            else
                tyl = new TrendYAxis();

            // The relay check above gives a TrendRelaisAxis for relay units, with the open/closed
            // flag from UnitIsOpenClosed, and a plain TrendYAxis otherwise or for an invalid curve
            // number.
            tyl.Initialize(MinValue, MaxValue, graphArea, zoomfaktor);
            tyl.AxieColor = trendData.GetCurveColor(iCurveNr);

        }

        // initiate the Y-axies for this graph
        public void InitY2Axies(Rectangle graphArea, double zoomfaktor, int iCurveNr)
        {
            // The right axis exists only for a curve number within GetCurveCount; otherwise tyr
            // becomes null, which InitCurve2 and the print methods check.
            if (iCurveNr >= 0 && iCurveNr < trendData.GetCurveCount())
            {
                double MinValue = 0;
                double MaxValue = 100;


                // Inside this branch the number is already non-negative, so only the length of
                // daMinValue decides between the data range and the 0..100 default.
                if ((iCurveNr < daMinValue.Length) && (iCurveNr >= 0))
                {
                    MinValue = daMinValue[iCurveNr];
                    MaxValue = daMaxValue[iCurveNr];
                }

                ZalvarenSubDeviceId DevTypeNo = new ZalvarenSubDeviceId(trendData.trendSensorInfo.DeviceTypeNo);

                if (iCurveNr >= 0 && iCurveNr < trendData.GetCurveCount())
                    tyr = IsRelais(iCurveNr) ? new TrendRelaisAxis(UnitIsOpenClosed(iCurveNr)) : new TrendYAxis();
                else
                    tyr = new TrendYAxis();

                tyr.Initialize(MinValue, MaxValue, graphArea, zoomfaktor);
                tyr.AxieColor = trendData.GetCurveColor(iCurveNr);
                // Flags this axis as the second trend axis for its Draw.
                tyr.Is2ndTrendAxie = true;

            }
            else
                tyr = null;

        }

        // initiate the X-axies for this graph
        public void InitXAxies(Rectangle graphArea, double zoomfaktor, double dMin, double dMax)
        {
            tx = new TrendXAxis();
            // Unlike the other overload, there is no fallback for a non-positive start time.
            tx.Initialize(dMin, dMax, graphArea, zoomfaktor);
        }

        // initiate the Y-axies for this graph
        public void InitYAxies(Rectangle graphArea, double zoomfaktor, double dMin, double dMax, int iCurveNr)
        {
            // Relaisunterscheidung
            if (iCurveNr >= 0 && iCurveNr < trendData.GetCurveCount())
                tyl = IsRelais(iCurveNr) ? new TrendRelaisAxis(UnitIsOpenClosed(iCurveNr)) : new TrendYAxis();
            else
                tyl = new TrendYAxis();

            tyl.Initialize(dMin, dMax, graphArea, zoomfaktor);
            
            // A negative curve number takes curve 0's color; numbers past the curve count are
            // passed through unchanged.
            if(iCurveNr >= 0)
                tyl.AxieColor = trendData.GetCurveColor(iCurveNr);
            else
                tyl.AxieColor = trendData.GetCurveColor(0);

        }

        // initiate the Y-axies for this graph
        public void InitY2Axies(Rectangle graphArea, double zoomfaktor, double dMin, double dMax, int iCurveNr)
        {
            if (iCurveNr >= 0 && iCurveNr < trendData.GetCurveCount())
            {
                // Relaisunterscheidung
                if (iCurveNr >= 0 && iCurveNr < trendData.GetCurveCount())
                    tyr = IsRelais(iCurveNr) ? new TrendRelaisAxis(UnitIsOpenClosed(iCurveNr)) : new TrendYAxis();
                else
                    tyr = new TrendYAxis();

                // Same relay selection as the left axis, with the caller's range instead of the
                // data range.
                tyr.Initialize(dMin, dMax, graphArea, zoomfaktor);
                tyr.AxieColor = trendData.GetCurveColor(iCurveNr);
                tyr.Is2ndTrendAxie = true;

            }
            else
                tyr = null;

        }

        // initiate this curve
        public void InitCurve1(Rectangle graphArea, int iCurveNr)
        {
            // The curve is bound to the current tx and tyl, so InitXAxies and InitYAxies must run
            // first; dictionary and context are copied in now, so later changes to either property
            // reach the curve only when this method runs again.
            crvl = new TrendCurve(trendData, tx, tyl, graphArea, iCurveNr);
            crvl.Dictionary = dictionary;
            crvl.Context    = context;
            crvl.CurveColor = trendData.GetCurveColor(iCurveNr);
        }
        // initiate this curve
        public void InitCurve2(Rectangle graphArea, int iCurveNr)
        {
            // Expects InitY2Axies to have been called with the same curve number, so that tyr is
            // non-null whenever this branch is taken.
            if (iCurveNr >= 0 && iCurveNr < trendData.GetCurveCount())
            {
                crvr = new TrendCurve(trendData, tx, tyr, graphArea, iCurveNr);
                crvr.Dictionary = dictionary;
                crvr.Context = context;
                crvr.CurveColor = trendData.GetCurveColor(iCurveNr);
            }
            else
            {
                crvr = null;
            }
        }

        public bool IsRelaisCurve1()
        {
            // Reflects the axis built by the last InitYAxies call.
            return tyl is TrendRelaisAxis;
        }

        public bool IsRelaisCurve2()
        {
            if(tyr == null)
                return false;
            else
                return tyr is TrendRelaisAxis;
        }

        // print the X-axie 
        public bool PrintXAxie(Graphics gr)
        {
            try
            {
                // Exceptions from Draw are swallowed, so this method always returns true; the grid
                // variants call the same Draw with the two flags swapped.
                tx.Draw(gr, false, true);
            }
            catch
            {

            }
            return true;
        }

        // print the Y-axie itself
        public bool PrintYAxie(Graphics gr)
        {
            try
            {
                tyl.Draw(gr, false, true);
            }
            catch
            {

            }
            return true;
        }

        // print the Y-axie itself
        public bool PrintY2Axie(Graphics gr)
        {
            // Returns false only when there is no second axis.
            if (tyr != null)
            {
                try
                {
                    tyr.Draw(gr, false, true);
                }
                catch
                {

                }
                return true;

            }
            return false;
        }

        // print the X-axie grid (details)
        public bool PrintXAxieGrid(Graphics gr)
        {
            try
            {
                tx.Draw(gr, true, false);
            }
            catch
            {

            }
            return true;
        }

        // print the Y-axie grid (details)
        public bool PrintYAxieGrid(Graphics gr)
        {
            try
            {
                tyl.Draw(gr, true, false);
            }
            catch
            {

            }
            return true;
        }

        // print the Y-axie grid (details)
        public bool PrintY2AxieGrid(Graphics gr)
        {
            if (tyr != null)
            {
                try
                {
                    tyr.Draw(gr, true, false);
                }
                catch
                {

                }
                return true;
            }
            else
                return false;
        }


        // print the curve
        public bool PrintCurve1(Graphics gr)
        {
            // No null check: InitCurve1 must have run, or this throws.
            crvl.Draw(gr);
            return true;
        }

        // print the curve
        public bool PrintCurve2(Graphics gr)
        {
            if (crvr != null)
            {
                crvr.Draw(gr);
                return true;
            }
            else
                return false;
        }

        public bool PrintSpgErrors(Graphics gr)
        {
            // Curve 1 draws both SPG errors and general errors, curve 2 only general errors.
            crvl.DrawSpgErrors(gr);
            crvl.DrawErrors(gr);
            if (crvr != null)
                crvr.DrawErrors(gr);

            return true;
        }

        // Curve1-Datensatzname bzw Parentname bzw ValueName und Einheit anzeigen (Name ist notwendig)
        protected void PrintCurve1Name(Graphics gr, int iCurveNr)
        {
            // Joins parent text, curve text and unit with spaces and trims the ends, e.g. "Sensor
            // 1", "Temp" and "[°C]" give "Sensor 1 Temp [°C]"; the text sits 5 px above the
            // graph's top edge.
            String sName = (ParentText(iCurveNr) + " " + CurveText(iCurveNr) + " " + CurveUnit(iCurveNr)).Trim();
            SizeF s = gr.MeasureString(sName, fnt);
            gr.DrawString(sName, fnt, new SolidBrush(CurveColor(iCurveNr)), 5, graphArea.Top - s.Height - 5);
        }

        // Curve2-Datensatzname bzw Parentname bzw ValueName und Einheit anzeigen (Name ist notwendig)
        protected void PrintCurve2Name(Graphics gr, int iCurveNr)
        {
            String sName = (ParentText(iCurveNr) + " " + CurveText(iCurveNr) + " " + CurveUnit(iCurveNr)).Trim();
            SizeF s = gr.MeasureString(sName, fnt);
            // Subtracting the measured width from the bitmap width right-aligns the text 6 px from
            // the right edge.
            gr.DrawString(sName, fnt, new SolidBrush(CurveColor(iCurveNr)), drawingArea.Width - s.Width - 6, graphArea.Top - s.Height - 5);
            gr.Flush();     // Daten senden
        }

        /// <summary>
        /// Computes a value range for one curve over a time window and writes it to the ref
        /// parameters; they stay unchanged for an invalid curve number or when no point sets both
        /// bounds.
        /// </summary>
        public void CenterCurve(double dStartDate, double dEndDate, ref double dStartYVal, ref double dEndYVal, int iCurveNr)
        {
            double dMin = System.Double.PositiveInfinity;
            double dMax = System.Double.NegativeInfinity;
            double dVal;

            int iTrendDataLength = trendData.GetLength();
            if(trendData.GetCurveCount() > iCurveNr && iCurveNr >= 0)
            { 
                //für alle Punkte der Kurve
                for (int i = 0; i < iTrendDataLength; i++)
                {
                    //filter the double.max values
                    if ((trendData.GetXVal(i) >= DateTime.FromOADate(dStartDate))){
                        dVal = trendData.GetCurveVal(iCurveNr, i);

                        // Bit 0x1000 is masked out before the comparison, so status 0x1005 counts
                        // as 5 and is used, while 30 is skipped.
                        if((trendData.GetCurveStatus(iCurveNr, i) & ~0x1000) <= 29)
                        {
                            if (dVal < dMin)
                                dMin = dVal;

                            if (dVal > dMax)
                                dMax = dVal;
                        }

                        //wenn letzter Punkt im definierten Bereich gefunden, dann Ende
                        if (trendData.GetXVal(i) > DateTime.FromOADate(dEndDate))
                        {
                            // The first point after dEndDate is still included before the loop
                            // stops.
                            break;
                        }
                    }
                    else
                    {
                        // Every point before dStartDate resets both bounds to its own value, so
                        // the last point before the window seeds the range regardless of its
                        // status; with a start after all data the result rests only on the last
                        // point.
                        dMin = dMax = trendData.GetCurveVal(iCurveNr, i);
                    }
                }

                //nur wenn min und max nicht infinity
                if (!System.Double.IsInfinity(dMin) && !System.Double.IsInfinity(dMax))
                {
                    // Spans under 0.001 are widened evenly to exactly 0.001, e.g. min=max=5 gives
                    // dDifHalb 0.0005 and the range 4.9995..5.0005.
                    if (dMin > dMax - 0.001)
                    {
                        double dDifHalb = (0.001 - (dMax - dMin)) / 2;
                        dMin -= dDifHalb;
                        dMax += dDifHalb;
                    }

                    //falls min-max-Wert in dieser Gruppe gefunden wurde, dann gleich übernehmen
                    dStartYVal = dMin - (dMax - dMin) / 20;
                    // Both ends then get 1/20 of the span as margin, the same padding SetData
                    // applies.
                    dEndYVal = dMax + (dMax - dMin) / 20;
                }
            }
        }

        // Werte an x-Stelle bestimmen
        public bool YValuesOfPosition(ref int iPosX, out DateTime dtDateTime
                                            , out String sValue1, out String sValue2
                                            , out String sValueError1, out String sValueError2)
        {
            // The pixel becomes a time through tx; curve 1 may move that time to a data point
            // through the ref parameter, curve 2 is asked at the moved time, and iPosX is
            // recomputed from it so the caller's cursor can jump to that point.
            try
            {
                dtDateTime = System.DateTime.Now;
                double dTime = tx.PixelValue(iPosX);
                dtDateTime = DateTime.FromOADate(dTime);
                
                sValue1 = crvl.GetValueOfDate(ref dtDateTime, out sValueError1);

                if(crvr != null)
                     sValue2 = crvr.GetValueOfDate(ref dtDateTime, out sValueError2);
                else
                {
                    sValue2 = "";
                    sValueError2 = "";
                }

                dTime = dtDateTime.ToOADate();
                iPosX = tx.PixelPos(dTime);
                
                // Egal ob der Wert innerhalb der Sichtbaren Graphen liegt,
                // Es wird geprüft ob eine solche Zeit (gleich nächstem Wert) überhaupt im Datensatz vorhanden ist.
                if (dtDateTime == DateTime.MinValue)
                    return false;

            }
            catch
            {
                // Any exception resets every output and gives false.
                dtDateTime = System.DateTime.Now;
                sValue1 = "";
                sValue2 = "";
                sValueError1 = "";
                sValueError2 = "";
                return false;
            }

            return true;
        }

        // Werte an x-Stelle bestimmen
        public bool YValuesOfTime(DateTime dtDateTime, out String sValue1, out String sValue2, out String sValueError1, out String sValueError2)
        {
            String sStatusId;
            String sNamurStatus;

            // Discards the status outputs of the full overload.
            return YValuesOfTime(dtDateTime, out sValue1, out sValue2, out sValueError1, out sValueError2, out sStatusId, out sNamurStatus);
        }

        public bool YValuesOfTime(DateTime dtDateTime, out String sValue1, out String sValue2
                , out string sValueError1, out string sValueError2, out string sStatusId, out string sNamurStatus)
        {
            // Same time snapping as YValuesOfPosition, but without a try, so exceptions reach the
            // caller; sStatusId and sNamurStatus always come back empty.
            sValue1 = crvl.GetValueOfDate(ref dtDateTime, out sValueError1);

            if (crvr != null)
                sValue2 = crvr.GetValueOfDate(ref dtDateTime, out sValueError2);
            else
            {
                sValue2 = "";
                sValueError2 = "";
            }

            sStatusId = "";
            sNamurStatus = "";

            if (dtDateTime == DateTime.MinValue)
                return false;

            return true;
        }

        // Position von der angegebenen Zeit bestimmen
        public int PositionOfTime(double dDateTime)
        {
            int iPosX=0;
            try
            {
                // On failure the error is traced and 0 is returned, so 0 can mean either the left
                // edge or an error.
                iPosX = tx.PixelPos(dDateTime);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("PositionOfTime Error: " + ex.Message, "TrendCurveViewer");
            }
            return iPosX;
        }

        public String CurveText(int iCurveNr)
        {
            String sValue = "";

            // With a dictionary the name is translated; without one the raw name is used, e.g.
            // "Pressure" with number 2 gives "Pressure 2", and a null number gives "Pressure".
            if (dictionary != null)
            {
                sValue = CurveText(iCurveNr, dictionary);
            }
            else
            {
                if (trendData != null && iCurveNr >= 0 && iCurveNr < trendData.alValueName.Count)
                {
                    sValue = trendData.alValueName[iCurveNr].ToString();
                    sValue += " ";
                    sValue += trendData.alValueNameNr[iCurveNr]?.ToString();
                    sValue = sValue.Trim();
                }
                else
                    sValue = "";
            }

            return sValue;
        }

        public String CurveText(int iCurveNr, TextProvider dictionary)
        {
            String sValue;

            if (trendData != null && iCurveNr >= 0 && iCurveNr < trendData.alValueName.Count)
            {
                String sName = trendData.alValueName[iCurveNr].ToString().Trim();

                sValue = dictionary.Text(sName);

                // A translation starting with "?" is taken as not found, and the raw name is used
                // instead.
                if (sValue.StartsWith("?"))
                    sValue = sName;

                sValue += " ";
                sValue += trendData.alValueNameNr[iCurveNr]?.ToString();
                sValue = sValue.Trim();
            }
            else
                sValue = "";

            return sValue;
        }

        //ParentName (z.B. Messaufnehmer 1), evtl. mit Index
        public String ParentText(int iCurveNr)
        {
            String sValue = "";

            // Without a dictionary there is no raw fallback, so the parent text is empty.
            if (dictionary != null)
            {
                sValue = ParentText(iCurveNr, dictionary);
            }

            return sValue;
        }

        public String ParentText(int iCurveNr, TextProvider dictionary)
        {
            String sValue;

            if (trendData != null && iCurveNr >= 0 && iCurveNr < trendData.alParentName.Count)
            {
                String sName = trendData.alParentName[iCurveNr].ToString();

                sValue = dictionary.Text(sName);

                // Same "?" fallback as CurveText.
                if (sValue.StartsWith("?"))
                    sValue = sName;

                sValue += " ";
                sValue += trendData.alParentNameNr[iCurveNr]?.ToString();
                sValue = sValue.Trim();
            }
            else
                sValue = "";

            return sValue;
        }

        /// <summary>
        /// Textuelle Darstellung eines EddUnit- Eintrags
        /// </summary>
        /// <param name="iCurveNr"></param>
        /// <returns></returns>
        public string CurveUnit(int iCurveNr)
        {
            String sText = "";


            UnitList EddUnitEintrag;
            // The unit table is the sensor-specific selection when one is given, else "PB" for
            // hart2L2 or hart2L1 devices on platform "P3", else table 2.
            ZalvarenSubDeviceId DevTypeNo = new ZalvarenSubDeviceId(trendData.trendSensorInfo.DeviceTypeNo);

            // look if sensor-specific unit table is used
            if (trendData.trendSensorInfo.UnitTableSelection != "")
               EddUnitEintrag = new UnitList(trendData.trendSensorInfo.UnitTableSelection);
            else if ((DevTypeNo != null) &&
                (DevTypeNo.BusType == ZalvarenSubDeviceId.BusTypes.hart2L2 ||
                DevTypeNo.BusType == ZalvarenSubDeviceId.BusTypes.hart2L1) &&
                (DevTypeNo.Plattform == "P3"))
                EddUnitEintrag = new UnitList("PB");
            else
                EddUnitEintrag = new UnitList(2);

            // Curve numbers outside alValueUnits give an empty unit.
            if (trendData != null && iCurveNr >= 0 && iCurveNr < trendData.alValueUnits.Count)
            {

                // if unit string from trend file taken (won't be longer the 4 digits customer units or enum texts)
                if ((trendData.alValueUnitStrings.Count > iCurveNr) && trendData.alValueUnitStrings[iCurveNr].ToString().Trim() != "")
                {
                    sText = "[" + trendData.alValueUnitStrings[iCurveNr].ToString().Trim() + "]";
                }
                else
                {
                    // beim Relais wird keine Einheit angezeigt

                    string sIndex = trendData.alValueUnits[iCurveNr].ToString();
                    bool bConditionRelais  = IsRelais(iCurveNr);
                    bool bConditionNoDummy = sIndex != "";

                    // Relay curves and empty indexes get no unit text.
                    bool bCondition = bConditionNoDummy && !bConditionRelais;
                    if (bCondition)
                    {
                        // problems reading from sql database happens sometimes, because it was stored as a unit index ->min 32768 -> short clipped at 32767
                        int iIndex = DtmMethodsBase.IntParse(sIndex);
                        // A nonzero index is looked up in the chosen table, e.g. "12" gives "[" +
                        // Unit(12) + "]"; when IntParse yields 0 the raw index string is shown in
                        // brackets.
                        if (iIndex != 0)
                        {
                            sText = "[" + EddUnitEintrag.Unit(iIndex) + "]";
                        }
                        else
                        {
                            sText = "[" + sIndex + "]";
                        }
                    }
                } // if unit string from trend file taken, else

            } 
             
            else
                return "";

            return sText;
        }

        public bool CurveVisible(int iCurveNr)
        {
            // context is read only when the data marks the curve as not user-visible, because &&
            // stops after the first operand.
            bool bVisible = true;
            // A curve is hidden only when the user is at the customer level (Kunde) and the data marks it
            // as not user-visible. This needs context to be set.
            if(!trendData.GetUserVisibility(iCurveNr) && context.DtmUser == DtmContext.DtmUsers.Kunde)
            {
                bVisible = false;
            }

            return bVisible;
        }

        public Color CurveColor(int iCurveNr)
        {
            // Falls back to black when there is no data.
            if (trendData == null)
                return Color.Black; // Defaultfärbung

            return trendData.GetCurveColor(iCurveNr);
        }

        public String GetNamurStatus()
        {
            // Returns empty text before the first curve exists; otherwise both status getters ask
            // curve 1 only.
            if (crvl == null)
            {
                return "";
            }
            return crvl.GetNamurStatus();
        }

        public String GetDeviceStatus()
        {
            if (crvl == null)
            {
                return "";
            }
            return crvl.GetDeviceStatus();
        }

        public TextProvider Dictionary
        {
            set
            {
                // Only the field changes; existing curves keep their old dictionary until the next
                // InitCurve1 or InitCurve2.
                dictionary = value;
            }
        }

        public DtmContext Context
        {
            set
            {
                context = value;
            }
        }

        public DateTime TimeOfNextValue()
        {
            // No null check: curve 1 must exist, so a GetBitmap or InitCurve1 has to come first.
            DateTime dTime = crvl.GetTimeOfNextValue();
            return dTime;
        }

        public DateTime TimeOfPrevValue()
        {
            DateTime dTime = crvl.GetTimeOfPrevValue();
            return dTime;
        }

        /// <summary>
        /// Relaisunterscheidung
        /// </summary>
        /// <param name="iCurveNr"></param>
        /// <returns></returns>
        private bool IsRelais(int iCurveNr)
        {
            // A unit entry of "1100" counts as a relay only when the bus type is neither hart2L2
            // nor hart2L1, while "70001" and "70000" count for any bus type; callers must pass a
            // valid index into alValueUnits.
            ZalvarenSubDeviceId DevTypeNo = new ZalvarenSubDeviceId(trendData.trendSensorInfo.DeviceTypeNo);

            Boolean RelaisAxie = false;

            // gt1-Trendfiles
            if (DevTypeNo.BusType != ZalvarenSubDeviceId.BusTypes.hart2L2 && DevTypeNo.BusType != ZalvarenSubDeviceId.BusTypes.hart2L1)
            {
                if (trendData.alValueUnits[iCurveNr].ToString() == "1100")
                {
                    RelaisAxie = true;
                }
            }

            // t1-Trendfiles
            if (trendData.alValueUnits[iCurveNr].ToString() == "70001")
            {
                RelaisAxie = true;
            }

            // For ETheRTemperatureInHeadTransmitter
            if (trendData.alValueUnits[iCurveNr].ToString() == "70000")
            {
                RelaisAxie = true;
            }

            return RelaisAxie;
        }

        /// <summary>
        /// Relay curve: Open/Closed
        /// </summary>
        /// <param name="iCurveNr"></param>
        /// <returns></returns>
        private bool UnitIsOpenClosed(int iCurveNr)
        {
            // Only the unit "70001" gives true; relay axes chosen through "1100" or "70000" get
            // false here.
            Boolean OpenClosedAxie = false;
            ZalvarenSubDeviceId DevTypeNo = new ZalvarenSubDeviceId(trendData.trendSensorInfo.DeviceTypeNo);

            // t1-Trendfiles
            if (trendData.alValueUnits[iCurveNr].ToString() == "70001")
            {
                OpenClosedAxie = true;
            }

            return OpenClosedAxie;
        }

    }
}
