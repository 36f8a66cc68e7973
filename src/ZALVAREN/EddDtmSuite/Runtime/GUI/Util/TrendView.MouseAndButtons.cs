/*
 * Implements the mouse and toolbar interaction of a trend chart: initial setup, rectangle and
 * double-click zoom, drag panning, wheel zoom, the zoom, reset and mode buttons, and record/stop
 * control of the trend manager. Each axis (X as time in days, Y and Y2 as values) keeps three
 * ranges: Show is the visible window, Back is a second copy that every handler re-syncs to Show
 * when it finishes, and Pic is the full data extent used to reset and to limit zooming out.
 * Handlers change Show, copy it to Back, redraw with getBitmap and getAxies, and push the view to
 * the manager through SetSettingsToManager. MouseDown records pStart and clickedButton, which
 * MouseMove, MouseUp and DoubleClick read later. Double-click and wheel handlers first move the
 * view toward the pointer and then call btZoomIn_Click or btZoomOut_Click.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using C1.Win.C1FlexGrid;
using System.Reflection;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Zusammenfassung für TrendView.
    /// </summary>
    public partial class TrendView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Sets the initial ranges, labels, cursors, mode and the optional docked-anchor layout.
        /// Because it subscribes to MouseWheel, it must run only once per control, or each wheel
        /// notch would be handled more than once.
        /// </summary>
        public void AddInit()
        {
            // rectCurve covers the whole plot panel, measured in pixels from its top-left corner.
            rectCurve = new System.Drawing.Rectangle(0, 0, panelBitmap.Width, panelBitmap.Height);
            // Ten seconds expressed in days, about 0.000116, matching the unit of the X range
            // fields. It is the smallest X span that zooming and panning allow.
            d10Seconds = new TimeSpan(0, 0, 10).TotalDays;
            mode = TrendViewMode.DTM;
            curveViewer = new TrendCurveViewer();
            // All three copies of each range start from the viewer's current minimum and maximum.
            // Index 0 of the value arrays feeds the left Y axis and index 1 feeds Y2.
            dStartXShow = dStartXBack = dStartXPic = curveViewer.dMinDate;
            dEndXShow = dEndXBack = dEndXPic = curveViewer.dMaxDate;
            dStartYShow = dStartYBack = dStartYPic = curveViewer.daMinValue[0];
            dEndYShow = dEndYBack = dEndYPic = curveViewer.daMaxValue[0];
            dStartY2Show = dStartY2Back = dStartY2Pic = curveViewer.daMinValue[1];
            dEndY2Show = dEndY2Back = dEndY2Pic = curveViewer.daMaxValue[1];


            // Enforces the 10-second minimum width. For example, if all data share one timestamp
            // T, the visible window becomes T minus 10 s to T and avoids a zero-width range.
            if (dEndXShow - dStartXShow < d10Seconds)
                dStartXShow = dEndXShow - d10Seconds;

            lblSelDate.Text = "";
            lblSelTime.Text = "";
            lblSelYVal.Text = "";
            lblSelY2Val.Text = "";
            lblDatum.Text = "";
            lblFile.Text = "";
            labelY.Text = "";
            labelY2.Text = "";

            iCurve1Nr = -100;
            iCurve2Nr = -100;

            bInitCurveMenu = true;
            // The wheel is handled at UserControl level, so trendView_MouseWheel receives
            // coordinates relative to this control, not relative to panelBitmap.
            this.MouseWheel += new MouseEventHandler(trendView_MouseWheel);

            SetFocus();

            progress = 0;
            panelProgress.Update();

            // At this point recording is not running, so Record is enabled and Stop is disabled.
            ShowContextMenuWithData(false);
            btRecord.Enabled = true;
            btStop.Enabled = false;

            // Both hand cursors fall back to the standard hand. They are replaced only when the
            // embedded cursor resource exists, because GetManifestResourceStream returns null when
            // the resource name is not found.
            defaultCursor = Cursors.Arrow;
            handMove = Cursors.Hand;
            handArrow = Cursors.Hand;
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("UserContols.Hand.cur");
            if (s != null) handArrow = new Cursor(s);
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("UserContols.Hand_hold.cur");
            if (s != null) handMove = new Cursor(s);
            // Starts the control in zoom mode. This call also sets defaultCursor to
            // Cursors.Default, which replaces the Arrow assigned above.
            btZoomModus_Click(this, null);

            barCol = Color.Yellow;
            textCol = Color.Black;
            fnt = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);

            // The docked curve-selection layout applies only when a context exists and
            // func.ShowAsP3Trend() is true.
            if (context != null)
            {
                if (func.ShowAsP3Trend())
                {
                    // The layout changes run only while the first anchor is not visible. Each pass
                    // moves the right-hand controls left and narrows the plot, X axis panel and
                    // horizontal scrollbar by the anchor's width, so the plot leaves room for the
                    // docked selectors.
                    if (!dockedDialogCurve1SelectAnchor.Visible)
                    {
                        string CurveSelectString = "Kurvenauswahl";
                        if (dictionary != null)
                        {
                            // When a dictionary is available, its localized text replaces the
                            // built-in default caption used for both anchors.
                            CurveSelectString = dictionary.Text("6412");
                        }
                        dockedDialogCurve1SelectAnchor.Init(CurveSelectString + " 1", System.IO.Path.Combine(context.DtmPath, "icons\\performance.ico"));
                        dockedDialogCurve2SelectAnchor.Init(CurveSelectString + " 2", System.IO.Path.Combine(context.DtmPath, "icons\\performance.ico"));
                        this.vScrollBar2.Location = new System.Drawing.Point(this.vScrollBar2.Location.X - dockedDialogCurve1SelectAnchor.Width, this.vScrollBar2.Location.Y);
                        this.panelY2.Location = new System.Drawing.Point(this.panelY2.Location.X - dockedDialogCurve1SelectAnchor.Width, this.panelY2.Location.Y);
                        this.labelY2Mst.Location = new System.Drawing.Point(this.labelY2Mst.Location.X - dockedDialogCurve1SelectAnchor.Width, this.labelY2Mst.Location.Y);
                        this.labelYMst.Location = new System.Drawing.Point(this.labelYMst.Location.X - dockedDialogCurve1SelectAnchor.Width, this.labelYMst.Location.Y);
                        this.labelHideCurveVal.Location = new System.Drawing.Point(this.labelHideCurveVal.Location.X - dockedDialogCurve1SelectAnchor.Width, this.labelHideCurveVal.Location.Y);
                        this.panelBitmap.Width -= dockedDialogCurve1SelectAnchor.Width;
                        this.panelX.Width -= dockedDialogCurve1SelectAnchor.Width;
                        this.hScrollBar1.Width -= dockedDialogCurve1SelectAnchor.Width;

                        //Trend soll als P3 Trend angezeigt werden. Benutzer soll also nicht Identifikation von Performance-Parameter Ã¤ndern > P3 KomfortÃ¤nderung
                        this.miZoomIn.Visible = false;
                        this.miZoomOut.Visible = false;
                        this.miLoadFromDevice.Visible = false;
                        this.miCurve1.Visible = false;
                        this.miCurve2.Visible = false;
                        this.miCenterCurve1.Visible = false;
                        this.miCenterCurve2.Visible = false;
                        this.miInfo.Visible = false;
                    }
                }
            }
        }
        #region TrendCurveViewer
        /// <summary> 
        /// Anzeige und Daten der Trendansicht.
        /// </summary>
        public TrendCurveViewer CurveViewer
        {
            get { return curveViewer; }
            set { curveViewer = value; }
        }
        /// <summary>
        /// Sets the data source and adapts the load and record panels to the manager's concrete
        /// type. The type-specific changes happen only in DTM mode.
        /// </summary>
        public TrendManagerBase TrendManager
        {
            get { return trendManager; }
            set
            {
                trendManager = value;
                if (mode == TrendViewMode.DTM)
                {
                    if (trendManager is DeviceTrendManager)
                    {
                        panelRecordStop.Visible = false;
                        panelBtLoad.Visible = true;
                        // The device load button and menu item are enabled only when the device
                        // manager reports dynamic data.
                        miLoadFromDevice.Enabled = (trendManager as DeviceTrendManager).HasDynamicData();
                        btLoadFromDevice.Enabled = (trendManager as DeviceTrendManager).HasDynamicData();
                        dynValuesStatusInfo1.Visible = false;
                    }
                    else if (trendManager is DtmTrendManager)
                    {
                        if (context != null)
                        {
                            // The record/stop panel is shown only when the connection state is
                            // onlineChecked. Without a context the panel stays hidden.
                            panelRecordStop.Visible = context.ConnectionState == DtmContext.ConnectionStates.onlineChecked;
                            dynValuesStatusInfo1.Visible = false;
                        }
                        else
                        {
                            panelRecordStop.Visible = false;
                            dynValuesStatusInfo1.Visible = false;
                        }
                        // The order of these checks matters because later ones override earlier
                        // ones. An active recording forces the panel visible and enabled, an
                        // active service recording then disables it, and automatic logging finally
                        // hides it.
                        if ((trendManager as DtmTrendManager).RecordOn)
                        {
                            panelRecordStop.Enabled = true;
                            panelRecordStop.Visible = true;
                        }
                        if ((trendManager as DtmTrendManager).ServiceRecordActive)
                        {
                            panelRecordStop.Enabled = false;
                        }
                        if ((trendManager as DtmTrendManager).AutoLoggingAvailable)
                        {
                            panelRecordStop.Visible = false;
                        }
                        panelBtLoad.Visible = false;
                    }
                }
                // Runs for every manager and mode. The data context menu starts out hidden and the
                // progress panel is hidden.
                ShowContextMenuWithData(false);
                panelProgress.Visible = false;
            }
        }
        #endregion

        #region events
        /// <summary>
        /// Starts a mouse gesture by storing the press point and button that the move, up and
        /// double-click handlers read. It also clears dblClk, so a double click counts only for the
        /// current press sequence.
        /// </summary>
        private void panelBitmap_MouseDown(object sender, MouseEventArgs e)
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            dblClk = false;
            pStart = new Point(e.X, e.Y);
            pShifted = pStart;
            clickedButton = e.Button;
            holdButton = e.Button;
            bMouseMoved = false;
            // Panning starts with the right button in zoom mode or with the left button in shift
            // mode. The press must lie inside the plot.
            if ((e.Button == MouseButtons.Right && !bShiftModus) || (e.Button == MouseButtons.Left && bShiftModus))
            {
                if (e.X >= 0 && e.X < panelBitmap.Width && e.Y >= 0 && e.Y < panelBitmap.Height)
                {
                    // Builds a Back window twice as wide as the view and offset by the press
                    // position. For example, with view 0..100, width 200 and x = 50, it is
                    // -75..125. Y uses the opposite split because pixel rows grow downward.
                    dStartXBack = dStartXShow - ((dEndXShow - dStartXShow - e.X * (dEndXShow - dStartXShow) / panelBitmap.Width));
                    dEndXBack = dEndXShow + e.X * (dEndXShow - dStartXShow) / panelBitmap.Width;
                    dStartYBack = dStartYShow - e.Y * (dEndYShow - dStartYShow) / panelBitmap.Height;
                    dEndYBack = dEndYShow + ((dEndYShow - dStartYShow) - e.Y * (dEndYShow - dStartYShow) / panelBitmap.Height);
                    dStartY2Back = dStartY2Show - e.Y * (dEndY2Show - dStartY2Show) / panelBitmap.Height;
                    dEndY2Back = dEndY2Show + ((dEndY2Show - dStartY2Show) - e.Y * (dEndY2Show - dStartY2Show) / panelBitmap.Height);
                    bShiftCurveActive = true;
                    getBitmap();
                    getAxies();
                }
            }
        }
        private void panelBitmap_MouseMove(object sender, MouseEventArgs e)
        {
            // A move of more than 2 pixels on either axis with the pressed button marks the
            // gesture as a drag. MouseUp uses this to tell a click from a drag.
            if (e.Button == clickedButton && (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right))
            {
                if (Math.Abs(pStart.X - e.X) > 2 || Math.Abs(pStart.Y - e.Y) > 2) { bMouseMoved = true; }
            }
            // Zoom-mode rubber band. Refresh erases the previous rectangle, then the new rectangle
            // is drawn straight onto the panel's window handle, so it disappears at the next
            // repaint.
            if (e.Button == MouseButtons.Left && !bShiftModus)
            {
                int x = pStart.X < e.X ? pStart.X : e.X;
                int y = pStart.Y < e.Y ? pStart.Y : e.Y;
                int width = Math.Abs(pStart.X - e.X);
                int height = Math.Abs(pStart.Y - e.Y);

                Pen pen = new Pen(Color.Gray);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                panelBitmap.Refresh();
                Graphics g = Graphics.FromHwnd(panelBitmap.Handle);
                g.TextRenderingHint = textRenderingHint;
                g.DrawRectangle(pen, x, y, width, height);
                g.Flush();
                g.Dispose();
                panelBitmap.Cursor = Cursors.Cross;
            }
            // Panning follows the pointer. The offset is the range per pixel times the pixel
            // movement since the last move. For example, with 1 day over 500 px, dragging 50 px
            // right moves the window 0.1 day earlier.
            if ((e.Button == MouseButtons.Right && !bShiftModus) || (e.Button == MouseButtons.Left && bShiftModus))
            {
                if (e.X >= 0 && e.X < panelBitmap.Width && e.Y >= 0 && e.Y < panelBitmap.Height)
                {
                    double dStart = dStartXShow + (dEndXShow - dStartXShow) / panelBitmap.ClientSize.Width * (pShifted.X - e.X);
                    double dEnd = dEndXShow + (dEndXShow - dStartXShow) / panelBitmap.ClientSize.Width * (pShifted.X - e.X);
                    // The Y terms are subtracted because the screen's Y axis is inverted, so
                    // dragging downward raises both Y limits and brings higher values into view.
                    double dStart2 = dStartYShow - (dEndYShow - dStartYShow) / panelBitmap.ClientSize.Height * (pShifted.Y - e.Y);
                    double dEnd2 = dEndYShow - (dEndYShow - dStartYShow) / panelBitmap.ClientSize.Height * (pShifted.Y - e.Y);
                    double dStart3 = dStartY2Show - (dEndY2Show - dStartY2Show) / panelBitmap.ClientSize.Height * (pShifted.Y - e.Y);
                    double dEnd3 = dEndY2Show - (dEndY2Show - dStartY2Show) / panelBitmap.ClientSize.Height * (pShifted.Y - e.Y);
                    dStartXShow = dStart;
                    dEndXShow = dEnd;
                    // Panning keeps the width unchanged, but this repeats the 10-second floor in
                    // case the view was already narrower.
                    if (dEndXShow - dStartXShow < d10Seconds)
                        dStartXShow = dEndXShow - d10Seconds;
                    dStartYShow = dStart2;
                    dEndYShow = dEnd2;
                    dStartY2Show = dStart3;
                    dEndY2Show = dEnd3;
                    // pShifted becomes the new reference, so each MouseMove applies only the
                    // movement since the previous one.
                    pShifted = new Point(e.X, e.Y);
                    panelBitmap.Cursor = handMove;
                    bShiftCurveActive = true;
                    getBitmap();
                    getAxies();
                }
            }
        }
        private void panelBitmap_MouseUp(object sender, MouseEventArgs e)
        {
            // Normalizes the drag rectangle so it is the same whichever direction the user
            // dragged.
            int x = pStart.X < e.X ? pStart.X : e.X;
            int y = pStart.Y < e.Y ? pStart.Y : e.Y;
            int width = Math.Abs(pStart.X - e.X);
            int height = Math.Abs(pStart.Y - e.Y);
            holdButton = MouseButtons.None;
            if (bMouseMoved)
            {
                if (e.Button == MouseButtons.Left && !bShiftModus)
                {
                    // A zoom needs a drag of more than 10 px in at least one direction. Smaller
                    // left drags leave the view unchanged.
                    if ((width > 10) || (height > 10))
                    {
                        // left mouse button zooms in
                        double dStart1 = ((dEndXShow - dStartXShow) / panelBitmap.ClientSize.Width * x + dStartXShow);
                        double dEnd1 = ((dEndXShow - dStartXShow) / panelBitmap.ClientSize.Width * (x + width) + dStartXShow);
                        // The Y axis is inverted: the top pixel y maps to dEndYShow, so the upper
                        // edge of the rectangle gives the larger value (dEnd2 here) and y+height
                        // gives the smaller one (dStart2).
                        double dStart2 = ((dStartYShow - dEndYShow) / panelBitmap.ClientSize.Height * (y + height) + dEndYShow);
                        double dEnd2 = ((dStartYShow - dEndYShow) / panelBitmap.ClientSize.Height * y + dEndYShow);
                        double dStart3 = ((dStartY2Show - dEndY2Show) / panelBitmap.ClientSize.Height * (y + height) + dEndY2Show);
                        double dEnd3 = ((dStartY2Show - dEndY2Show) / panelBitmap.ClientSize.Height * y + dEndY2Show);
                        // Widens a too-narrow selection to 10 seconds around the same centre. For
                        // example, a 4-second span moves its start back 3 s and ends 10 s later,
                        // so the midpoint is unchanged.
                        if (dEnd1 - dStart1 < d10Seconds)
                        {
                            dStart1 = dStart1 - ((d10Seconds - (dEnd1 - dStart1)) / 2);
                            dEnd1 = dStart1 + d10Seconds;
                        }
                        dStartXBack = dStartXShow = dStart1;
                        dEndXBack = dEndXShow = dEnd1;
                        // Y and Y2 apply the same centred widening, but to a minimum span of 0.001
                        // value units.
                        if (dEnd2 - dStart2 < 0.001)
                        {
                            dStart2 = dStart2 - ((0.001 - (dEnd2 - dStart2)) / 2);
                            dEnd2 = dStart2 + 0.001;
                        }
                        dStartYBack = dStartYShow = dStart2;
                        dEndYBack = dEndYShow = dEnd2;
                        if (dEnd3 - dStart3 < 0.001)
                        {
                            dStart3 = dStart3 - ((0.001 - (dEnd3 - dStart3)) / 2);
                            dEnd3 = dStart3 + 0.001;
                        }
                        dStartY2Back = dStartY2Show = dStart3;
                        dEndY2Back = dEndY2Show = dEnd3;
                    }
                }
                if ((e.Button == MouseButtons.Right && !bShiftModus) || (e.Button == MouseButtons.Left && bShiftModus) || (e.Button == MouseButtons.Left && !bShiftModus))
                {
                    double start1 = dStartXShow;
                    double end1 = dEndXShow;
                    double start2 = dStartYShow;
                    double end2 = dEndYShow;
                    double start3 = dStartY2Show;
                    double end3 = dEndY2Show;
                    
                    dStartXBack = dStartXShow = start1;
                    dEndXBack = dEndXShow = end1;
                    dStartYBack = dStartYShow = start2;
                    dEndYBack = dEndYShow = end2;
                    dStartY2Back = dStartY2Show = start3;
                    dEndY2Back = dEndY2Show = end3;
                }
                // Any drag cancels a pending context menu, so a right-button pan does not open the
                // menu on release.
                timerShowContextMenu.Stop();
                bContextmenu = false;
            }
            else
            {
                // Without movement, the release is a click. A left click shows the values at that
                // point, and a right click starts the delayed context-menu timer.
                if (!dblClk)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        ShowValuesOfPoint(e.X, e.Y);
                    }
                    if (e.Button == MouseButtons.Right)
                    {
                        timerShowContextMenu.Start();
                        bContextmenu = true;
                    }
                }
                else
                {
                    // WinForms raises DoubleClick before the second MouseUp, so dblClk is set
                    // here. The pending context menu is cancelled so it does not appear after a
                    // right double click.
                    timerShowContextMenu.Stop();
                    bContextmenu = false;
                }
            }
            // Every release ends panning, copies Show back into Back, updates all three
            // scrollbars, redraws, and stores the view in the manager.
            bShiftCurveActive = false;
            dStartXBack = dStartXShow;
            dEndXBack = dEndXShow;
            dStartYBack = dStartYShow;
            dEndYBack = dEndYShow;
            dStartY2Back = dStartY2Show;
            dEndY2Back = dEndY2Show;

            hScollBar1SetValue();
            vScollBar1SetValue();
            vScollBar2SetValue();
            getBitmap();
            getAxies();
            panelBitmap.Cursor = defaultCursor;

            SetSettingsToManager();
        }
        private void panelBitmap_Click(object sender, EventArgs e)
        {
            // After a right click has armed the context menu, the next Click sets bNoDblClick and
            // starts timerNoDblClick. The following DoubleClick is then ignored instead of
            // zooming.
            if (bContextmenu) 
            { 
                timerNoDblClick.Start(); 
                bNoDblClick = true;
                bContextmenu = false;
            }
            SetFocus();
        }
        private void panelBitmap_DoubleClick(object sender, EventArgs e)
        {
            // Moves the view so the double-clicked point becomes the centre, then zooms in with
            // the left button or out with the right. For example, with width 400 and pStart.X 300,
            // the X shift is (300 - 200) / 400 = 0.25 of the range.
            if (!bNoDblClick)
            {
                dblClk = true;
                if (clickedButton == MouseButtons.Left)
                {
                    // left mouse button zooms in
                    double dStartStep = (double)((pStart.X - panelBitmap.ClientSize.Width / 2)) / panelBitmap.ClientSize.Width * (dEndXShow - dStartXShow);
                    // Y steps multiply by start minus end because a larger pixel row means a
                    // smaller value.
                    double dStartStep2 = (double)((pStart.Y - panelBitmap.ClientSize.Height / 2)) / panelBitmap.ClientSize.Height * (dStartYShow - dEndYShow);
                    double dStartStep3 = (double)((pStart.Y - panelBitmap.ClientSize.Height / 2)) / panelBitmap.ClientSize.Height * (dStartY2Show - dEndY2Show);
                    dStartXShow = dStartXShow + dStartStep;
                    dEndXShow = dEndXShow + dStartStep;
                    dStartYShow = dStartYShow + dStartStep2;
                    dEndYShow = dEndYShow + dStartStep2;
                    dStartY2Show = dStartY2Show + dStartStep3;
                    dEndY2Show = dEndY2Show + dStartStep3;
                    btZoomIn_Click(sender, null);
                }
                else if (clickedButton == MouseButtons.Right)
                {
                    timerShowContextMenu.Stop();
                    bContextmenu = false;
                    // right mouse button zooms out
                    double dStartStep = (double)((pStart.X - panelBitmap.ClientSize.Width / 2)) / panelBitmap.ClientSize.Width * (dEndXShow - dStartXShow);
                    double dStartStep2 = (double)((pStart.Y - panelBitmap.ClientSize.Height / 2)) / panelBitmap.ClientSize.Height * (dStartYShow - dEndYShow);
                    double dStartStep3 = (double)((pStart.Y - panelBitmap.ClientSize.Height / 2)) / panelBitmap.ClientSize.Height * (dStartY2Show - dEndY2Show);
                    dStartXShow = dStartXShow + dStartStep;
                    dEndXShow = dEndXShow + dStartStep;
                    dStartYShow = dStartYShow + dStartStep2;
                    dEndYShow = dEndYShow + dStartStep2;
                    dStartY2Show = dStartY2Show + dStartStep3;
                    dEndY2Show = dEndY2Show + dStartStep3;
                    btZoomOut_Click(sender, null);
                }
            }
            // Cleared on every call, so bNoDblClick suppresses at most one double click.
            bNoDblClick = false;
        }
        private void trendView_MouseWheel(object sender, MouseEventArgs e)
        {
            // Only wheel turns over the plot area count. The panel's bounds are compared with the
            // control-relative event coordinates.
            if (e.X >= panelBitmap.Left && e.X < panelBitmap.Right && e.Y >= panelBitmap.Top && e.Y < panelBitmap.Bottom)
            {
                if (e.Delta > 0)
                {//vorwÃƒÂ¤rts dreht vergrÃƒÂ¶ÃƒÅ¸ert
                    // Forward rotation shifts by half the pointer's offset from the centre before
                    // halving the span, so the data under the pointer stays in place. For example,
                    // a point at 30% of the range right of centre is still at 30% after the zoom.
                    double dStartStep = (double)(e.X - panelBitmap.Left - panelBitmap.ClientSize.Width / 2) / panelBitmap.ClientSize.Width * (dEndXShow - dStartXShow) / 2;
                    double dStartStep2 = (double)(e.Y - panelBitmap.Top - panelBitmap.ClientSize.Height / 2) / panelBitmap.ClientSize.Height * (dStartYShow - dEndYShow) / 2;
                    double dStartStep3 = (double)(e.Y - panelBitmap.Top - panelBitmap.ClientSize.Height / 2) / panelBitmap.ClientSize.Height * (dStartY2Show - dEndY2Show) / 2;
                    dStartXShow = dStartXShow + dStartStep;
                    dEndXShow = dEndXShow + dStartStep;
                    dStartYShow = dStartYShow + dStartStep2;
                    dEndYShow = dEndYShow + dStartStep2;
                    dStartY2Show = dStartY2Show + dStartStep3;
                    dEndY2Show = dEndY2Show + dStartStep3;
                    btZoomIn_Click(sender, null);
                }
                else
                {
                    // Backward rotation shifts by the full offset in the opposite direction before
                    // doubling the span, which also keeps the point under the pointer fixed. This
                    // holds unless btZoomOut_Click clamps the result to the full data extent.
                    double dStartStep = (double)(e.X - panelBitmap.Left - panelBitmap.ClientSize.Width / 2) / panelBitmap.ClientSize.Width * (dEndXShow - dStartXShow);
                    double dStartStep2 = (double)((e.Y - panelBitmap.Top) - panelBitmap.ClientSize.Height / 2) / panelBitmap.ClientSize.Height * (dStartYShow - dEndYShow);
                    double dStartStep3 = (double)(e.Y - panelBitmap.Top - panelBitmap.ClientSize.Height / 2) / panelBitmap.ClientSize.Height * (dStartY2Show - dEndY2Show);
                    dStartXShow = dStartXShow - dStartStep;
                    dEndXShow = dEndXShow - dStartStep;
                    dStartYShow = dStartYShow - dStartStep2;
                    dEndYShow = dEndYShow - dStartStep2;
                    dStartY2Show = dStartY2Show - dStartStep3;
                    dEndY2Show = dEndY2Show - dStartStep3;
                    btZoomOut_Click(sender, null);
                }
            }

        }
        #region buttons
        /// <summary>
        /// Shrinks every axis by a quarter of its span on each side, which halves it around the
        /// centre. The focus point is reset to the panel centre.
        /// </summary>
        private void btZoomIn_Click(object sender, EventArgs e)
        {

            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            pStart = new Point(panelBitmap.Width / 2, panelBitmap.Height / 2);
            double dStep = (dEndXShow - dStartXShow) * 0.25;
            double dStep2 = (dEndYShow - dStartYShow) * 0.25;
            double dStep3 = (dEndY2Show - dStartY2Show) * 0.25;
            // An axis is left unchanged when halving it would reach the limit: 10 seconds for X,
            // 0.004 for Y and Y2. For example, a Y span of 0.006 would become 0.003, so it stays
            // 0.006.
            if (dEndXShow - dStartXShow - 2 * dStep <= d10Seconds) dStep = 0;
            if (dEndYShow - dStartYShow - 2 * dStep2 <= 0.004) dStep2 = 0;
            if (dEndY2Show - dStartY2Show - 2 * dStep3 <= 0.004) dStep3 = 0;
            dStartXBack = dStartXShow = dStartXShow + dStep;
            dEndXBack = dEndXShow = dEndXShow - dStep;
            dStartYBack = dStartYShow = dStartYShow + dStep2;
            dEndYBack = dEndYShow = dEndYShow - dStep2;
            dStartY2Back = dStartY2Show = dStartY2Show + dStep3;
            dEndY2Back = dEndY2Show = dEndY2Show - dStep3;

            getBitmap();
            getAxies();

            SetSettingsToManager();
        }
        /// <summary>
        /// Grows every axis by half its span on each side, which doubles it, then clamps each edge
        /// separately to the full data extent.
        /// </summary>
        private void btZoomOut_Click(object sender, EventArgs e)
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            pStart = new Point(panelBitmap.Width / 2, panelBitmap.Height / 2);
            double dStep = (dEndXShow - dStartXShow) * 0.5;
            double dStep2 = (dEndYShow - dStartYShow) * 0.5;
            double dStep3 = (dEndY2Show - dStartY2Show) * 0.5;
            dStartXBack = dStartXShow = dStartXShow - dStep;
            dEndXBack = dEndXShow = dEndXShow + dStep;
            dStartYBack = dStartYShow = dStartYShow - dStep2;
            dEndYBack = dEndYShow = dEndYShow + dStep2;
            dStartY2Back = dStartY2Show = dStartY2Show - dStep3;
            dEndY2Back = dEndY2Show = dEndY2Show + dStep3;
            // Because each edge is clamped on its own, a view near one end of the data grows less
            // than double and its centre moves. For example, with data 0..100, the view 10..30
            // becomes 0..40.
            if (dStartXShow < dStartXPic) dStartXBack = dStartXShow = dStartXPic;
            if (dStartYShow < dStartYPic) dStartYBack = dStartYShow = dStartYPic;
            if (dStartY2Show < dStartY2Pic) dStartY2Back = dStartY2Show = dStartY2Pic;
            if (dEndXShow > dEndXPic) dEndXBack = dEndXShow = dEndXPic;
            if (dEndYShow > dEndYPic) dEndYBack = dEndYShow = dEndYPic;
            if (dEndY2Show > dEndY2Pic) dEndY2Back = dEndY2Show = dEndY2Pic;

            getBitmap();
            getAxies();

            SetSettingsToManager();
        }
        /// <summary>
        /// Restores the full data extent on all three axes and stores it in the manager.
        /// </summary>
        private void bt100Percent_Click(object sender, EventArgs e)
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            dStartXBack = dStartXShow = dStartXPic;
            dEndXBack = dEndXShow = dEndXPic;
            dStartYBack = dStartYShow = dStartYPic;
            dEndYBack = dEndYShow = dEndYPic;
            dStartY2Back = dStartY2Show = dStartY2Pic;
            dEndY2Back = dEndY2Show = dEndY2Pic;

            getBitmap();
            getAxies();

            SetSettingsToManager();
        }
        /// <summary>
        /// Zoom mode: left drag selects a zoom rectangle and right drag pans. The zoom button is
        /// shown pressed with the dark background.
        /// </summary>
        private void btZoomModus_Click(object sender, EventArgs e)
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            bShiftModus = false;
            btZoomModus.BackColor = System.Drawing.SystemColors.ControlDark;
            btShiftModus.BackColor = Color.Transparent;
            defaultCursor = Cursors.Default;
            panelBitmap.Cursor = defaultCursor;
            SetFocus();
        }
        /// <summary>
        /// Shift mode: the left button pans instead of zooming, and the hand cursor becomes the
        /// default for the plot.
        /// </summary>
        private void btShiftModus_Click(object sender, EventArgs e)
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            bShiftModus = true;
            btZoomModus.BackColor = Color.Transparent;
            btShiftModus.BackColor = System.Drawing.SystemColors.ControlDark;
            defaultCursor = handArrow;
            panelBitmap.Cursor = handArrow;
            SetFocus();
        }
        /// <summary>
        /// start recording
        /// </summary>
        private void btRecord_Click(object sender, EventArgs e)
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            // Recording is possible only with a DtmTrendManager. Other managers just get the focus
            // back.
            if (trendManager is DtmTrendManager)
            {
                bStartRecord = true;
                string sFile = "";
                // A new file is created only when the current file is not a record file or is
                // empty, so recording otherwise continues in the open file.
                if ((!(trendManager as DtmTrendManager).IsRecordFile) || ((trendManager as DtmTrendManager).IsEmptyFile))
                    sFile = trendManager.NewFile();
                (trendManager as DtmTrendManager).RecordOn = true;
                btRecord.Enabled = false;
                btStop.Enabled = true;
                // File load and new are disabled while recording and are re-enabled by
                // btStop_Click.
                miFileLoad.Enabled = false;
                miFileNew.Enabled = false;
                timerScrollWoData.Start();
                // Filename changes only when NewFile ran and returned a non-empty name.
                if (sFile != "")
                    Filename = sFile;
            }
            SetFocus();
        }
        /// <summary>
        /// stop recording
        /// </summary>
        private void btStop_Click(object sender, EventArgs e)
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            // Undoes the button, menu and timer changes made by btRecord_Click.
            if (trendManager is DtmTrendManager)
            {
                bStartRecord = false;
                (trendManager as DtmTrendManager).RecordOn = false;
                btRecord.Enabled = true;
                btStop.Enabled = false;
                miFileLoad.Enabled = true;
                miFileNew.Enabled = true;
                timerScrollWoData.Stop();
                // In the noCommSet state the record panel is disabled and hidden. The following &=
                // then hides the status info too, because the panel is no longer visible.
                if (context.ConnectionState == DtmContext.ConnectionStates.noCommSet)
                {
                    panelRecordStop.Enabled = false;
                    panelRecordStop.Visible = false;
                    dynValuesStatusInfo1.Visible &= panelRecordStop.Visible;
                }
            }
            SetFocus();
        }
        /// <summary>
        /// Closes the information note and restores the frame size.
        /// </summary>
        private void btInfoOK_Click(object sender, EventArgs e)
        {
            SetFocus();
            panelNote.Visible = false;
            ResetFrameSize();
        }

        #endregion

        #endregion
    }
}
