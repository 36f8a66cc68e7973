/*
 * Handles setup, menu visibility and mouse, wheel, button and scroll-bar navigation for a zoomable
 * curve plot drawn on panelBitmap. Each axis keeps three ranges: Pic is the full extent taken from
 * the sensor information, Show is the window being displayed, and Back is a wider range worked out
 * around Show. AddInit must run before any mouse handling, because it creates the Graphics object
 * used for rubber-band drawing and sets every range to defaults. Mode stores the view mode that
 * SetDataFromSensorInfo reads later, so mode-dependent menu hiding there follows the last Mode
 * call. Each navigation handler changes the Show range, then calls calcBitmapSize and getBitmap to
 * redraw.
 */
#region

using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using UserControl = System.Windows.Forms.UserControl;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
  public partial class CurveView : UserControl, ICurveViewBase, IMessageFilter
  {
    public void AddInit()
    {
      // Puts every control, flag, range, label and cursor back to its default state, so it can be
      // called again to reset the view.
      trackBarSelectShotNr.Visible = true;
      miTimeScroll_Click(this, null);

      // The Graphics is tied to the panel's window handle, so any earlier one is disposed before a
      // new one is created for the current handle.
      if (gr != null)
        gr.Dispose();
      gr = Graphics.FromHwnd(panelBitmap.Handle);

      dblClk = false;
      clickedButton = MouseButtons.None;
      bShiftModus = false;
      btZoomModus.BackColor = SystemColors.ControlDark;
      btShiftModus.BackColor = Color.Transparent;
      // Each handler is detached before it is attached, so repeated AddInit calls leave exactly
      // one subscription instead of stacking duplicates.
      MouseWheel -= form1_MouseWheel;
      MouseWheel += form1_MouseWheel;
      hScrollBar1.MouseMove -= hScrollBar_MouseMove;
      hScrollBar1.MouseMove += hScrollBar_MouseMove;
      vScrollBar1.MouseMove -= vScrollBar_MouseMove;
      vScrollBar1.MouseMove += vScrollBar_MouseMove;

      ecv = new EchoCurveViewer();
      ecv.ShowUnit = iUnitId;
      ecv.SensorInfo = new EchoSensorInfo();
      // Default ranges are X 0..30 and Y 0..120 for Pic, Show and Back alike, until
      // SetDataFromSensorInfo replaces them.
      fStartXShow = fStartXPic = fStartXBack = 0;
      fEndXShow = fEndXPic = fEndXBack = 30f;
      fStartYShow = fStartYPic = fStartYBack = 0;
      fEndYShow = fEndYPic = fEndYBack = 120f;
      tbShotNr.Text = "0 / 0";
      lblDatum.Text = "";
      lblFile.Text = "Dateiname: ";
      // Value is set before Minimum and Maximum, so all three end at 1 and the track bar offers a
      // single position.
      trackBarSelectShotNr.Value = 1;
      trackBarSelectShotNr.Minimum = 1;
      trackBarSelectShotNr.Maximum = 1;
      iTrackBarMin = 1;
      bEchoCurveActive = true;
      miEchoCurveAct.Checked = true;
      bEchoCurveLogActive = true;
      miEchoCurveLog.Checked = true;
      bDetectionCurveActive = false;
      miDetectionCurveAct.Checked = false;
      bErrorCurveActive = true;
      miErrorCurveAct.Checked = true;
      bRawCurveActive = false;
      miRawCurveAct.Checked = false;
      bFocusAreaActive = false;
      miFocusArea.Checked = false;
      bRawCurveVoltActive = true;
      miRawCurveVolt.Checked = true;
      bDifferenceBaselineCurveActive = false;
      miDifferenceBaselineVolt.Checked = false;
      bBaselineCurveActive = true;
      miBaselineVolt.Checked = true;
      bDetectionCurveVoltActive = false;
      miDetectionVolt.Checked = false;
      bEchoCurveLogIsActive = true;
      sEchoCurveName = "Echokurve";
      sDetektionCurveName = "Detektionskurve";
      sFalseSignalCurveName = "Störsignal";
      sLogEchoCurveName = "log. Echokurve";
      sRawCurveName = "Rohwertkurve";
      sEchoCurveComparisonName = "Echokurve der Inbetriebnahme";
      sOverfillName = "Nutzechohistorie";
      sBaselineCurve = "Bezugslinie";
      sDifferenceBaselineCurve = "Differenzkurve";
      sDetectionTresholdCurve = "Detektionsschwelle";
      sEchoCurveNameHold = "Echokurve (gehalten)";
      sDetektionCurveNameHold = "Detektionskurve (gehalten)";
      sFalseSignalCurveNameHold = "Störsignal (gehalten)";
      sLogEchoCurveNameHold = "log. Echokurve (gehalten)";
      sRawCurveNameHold = "Rohwertkurve (gehalten)";
      sOverfillNameHold = "Nutzechohistorie (gehalten)";
      sBaselineCurveHold = "Bezugslinie (gehalten)";
      sDifferenceBaselineCurveHold = "Differenzkurve (gehalten)";
      sDetectionTresholdCurveHold = "Detektionsschwelle (gehalten)";
      sFilenameName = "Dateiname";
      sHoldCurveName = "Kurven halten";
      barCol = Color.Yellow;
      textCol = Color.Black;
      fnt = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
      tbShotNr.ForeColor = textCol;
      tbShotNr.Font = fnt;

      // Both hand cursors start as the stock hand cursor and are replaced only when the embedded
      // cursor resource is found.
      defaultCursor = Cursors.Arrow;
      handMove = Cursors.Hand;
      handArrow = Cursors.Hand;

      Stream curFile = Assembly.GetExecutingAssembly().
                                GetManifestResourceStream("UserContols.Hand.cur");
      if (curFile != null) handArrow = new Cursor(curFile);

      curFile = Assembly.GetExecutingAssembly().
                         GetManifestResourceStream("UserContols.Hand_hold.cur");
      if (curFile != null) handMove = new Cursor(curFile);

      // An existing context is kept; a new DtmContext is created only on the first call.
      if (context == null) context = new DtmContext();

      ShowContextMenuWithData(false);

      panelBitmap.Focus();
      buttonKeyControls.Focus();
    }

    /// <summary>
    /// Sets the Y axis range and unit, curve flags and menu item visibility from the sensor type,
    /// the platform string in context and the current view mode. For a platform other than P2 or P3
    /// only the X and Back ranges are reset at the end. When bUseStandardCurves is false, the
    /// default curves are not switched on again.
    /// </summary>
    private void SetDataFromSensorInfo(EchoSensorInfo esi, bool bUseStandardCurves)
    {
      if (context.Plattform == "P2")
      {
        miRawCurveAct.Visible = false;
        miErrorCurveAct.Visible = true;
        // On P2 a flex sensor keeps the full voltage range as Pic but opens on a fixed window from
        // -0.16 to 0.32 V, so Show starts smaller than Pic.
        if (esi.IsFlex()) 
        {
          fStartYPic = (float)esi.MinVolt;
          fEndYPic = (float)esi.MaxVolt;
          labelY.Text = "V";

          // The second Y axis is shown when the log curve is active or bit 2048 is set in
          // iSavedCurvesShows.
          labelY2.Visible = bEchoCurveLogIsActive || (iSavedCurvesShows & 2048) != 0;
          panelY2  .Visible = bEchoCurveLogIsActive || (iSavedCurvesShows & 2048) != 0;

          fStartYShow = -0.16f;
          fEndYShow = 0.32f;

          miEchoCurveLog.Visible = true;
          miOptionsExtended.Visible = true;
        }
        else
        {
          if (esi.IsFlex()) 
          {
            fStartYPic = (float)esi.MinVolt;
            fEndYPic = (float)esi.MaxVolt;
            labelY.Text = "V";
          }
          else 
          {
            fStartYPic = 0;
            fEndYPic = (float)esi.MaxDb;
            labelY2.Visible = false;
            panelY2.Visible = false;
            labelY.Text = "dB";
          }
          // Non-flex P2 sensors open at full range, with Show equal to Pic, for example 0..MaxDb
          // on the dB axis.
          fStartYShow = fStartYPic;
          fEndYShow = fEndYPic;
          bEchoCurveLogActive = false;
          miEchoCurveLog.Checked = false;
          miEchoCurveLog.Visible = false;
          // Listeners hear that the log curve was turned off only when es is set and the event has
          // subscribers.
          if (es != null) 
          {
            if (EchoCurveLogSelected != null) EchoCurveLogSelected(false);
          }
          if (esi.IsPuls() && (eCurveViewMode != CurveViewEvents.CurveViewMode.MultiViewer))
            miOptionsExtended.Visible = true;
          else
            miOptionsExtended.Visible = false;

        }

        // MultiViewer mode overrides the branch results above and always hides the extended
        // options.
        if (eCurveViewMode == CurveViewEvents.CurveViewMode.MultiViewer)
          miOptionsExtended.Visible = false;

        miSeparatorInit.Visible = false;
        miEchoCurveComparison.Visible = false;
        miOverfill.Visible = false;
        miFocusArea.Visible = false;
        miSplitterFocus.Visible = false;
        miRawCurveVolt.Visible = false;
        miBaselineVolt.Visible = false;
        miDifferenceBaselineVolt.Visible = false;
        bRawCurveVoltActive = false;
        bBaselineCurveActive = false;
        bDifferenceBaselineCurveActive = false;
        bDetectionCurveVoltActive = false;
        miDetectionVolt.Visible = false;
      }
      else if (context.Plattform == "P3")
      {
        // A P3 flex sensor switches from the echo and log curves to voltage curves; the baseline
        // and raw voltage curves come on only when standard curves are requested.
        if (esi.IsFlexP3())
        {
          fStartYPic = (float) esi.MinVolt;
          fEndYPic = (float) esi.MaxVolt;
          labelY.Text = "V";
          fStartYShow = fStartYPic;
          fEndYShow = fEndYPic;
          bEchoCurveActive = false;
          bDetectionCurveActive = false;
          bErrorCurveActive = false;
          bEchoCurveLogActive = false;
          bRawCurveActive = false;
          bEchoCurveComparisonActive = false;
          bOverfillActive = false;
          bEchoCurveLogIsActive = false;

          if (bUseStandardCurves)
          {
            bBaselineCurveActive = true;
            bRawCurveVoltActive = true;
          }

          miEchoCurveAct.Visible = false;
          miDetectionCurveAct.Visible = false;
          miErrorCurveAct.Visible = false;
          miEchoCurveLog.Visible = false;
          miRawCurveAct.Visible = false;
          miEchoCurveComparison.Visible = false;
          miOverfill.Visible = false;
          miEchoCurveLog.Visible = false;
          miRawCurveVolt.Visible = true;
          miBaselineVolt.Visible = true;
          miDifferenceBaselineVolt.Visible = true;
        }
        else
        {
          // A non-flex P3 sensor uses a dB axis from 0 to MaxDb and does not use the second Y
          // axis.
          fStartYPic = 0;
          fEndYPic = (float)esi.MaxDb;
          labelY.Text = "dB";
          
          labelY2.Visible = false;
          panelY2.Visible = false;
          fStartYShow = fStartYPic;
          fEndYShow = fEndYPic;
          bEchoCurveLogActive = false;
          miEchoCurveLog.Checked = false;
          miEchoCurveLog.Visible = false;
          
          miEchoCurveAct.Visible = true;
          miDetectionCurveAct.Visible = true;
          miErrorCurveAct.Visible = true;
          miEchoCurveComparison.Visible = true;
          if (es != null) 
          {
            if (EchoCurveLogSelected != null) EchoCurveLogSelected(false);
          }

          // The raw curve, overfill, focus area and splitter items are offered only to the two
          // service user levels or in MultiViewer mode; otherwise they are hidden, switched off
          // and the raw curve deselection is sent on.
          if ((context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 ||
               context.DtmUser == DtmContext.DtmUsers.ServiceEbene2) ||
              eCurveViewMode == CurveViewEvents.CurveViewMode.MultiViewer)
          {
            miRawCurveAct.Visible = true;
            miOverfill.Visible = true;
            miFocusArea.Visible = true;
            miSplitterFocus.Visible = true;
          }
          else
          {
            miRawCurveAct.Checked = false;
            miRawCurveAct.Visible = false;
            bRawCurveActive = false;
            miOverfill.Visible = false;
            bOverfillActive = false;
            miFocusArea.Visible = false;
            bFocusAreaActive = false;
            miSplitterFocus.Visible = false;
            if (es != null) 
            {
              if (RawCurveSelected != null) RawCurveSelected(false);
            }
          }
          miRawCurveVolt.Visible = false;
          miBaselineVolt.Visible = false;
          miDifferenceBaselineVolt.Visible = false;
          bRawCurveVoltActive = false;
          bBaselineCurveActive = false;
          bDifferenceBaselineCurveActive = false;
          bDetectionCurveVoltActive = false;
          miDetectionVolt.Visible = false;

          if (bUseStandardCurves)
          {
            bEchoCurveActive = true;
            bErrorCurveActive = true;
          }
        }
        miOptionsExtended.Visible = true;

        miSeparatorInit.Visible = true;
        // This runs after both branches, so the comparison item is shown for flex sensors too,
        // even though the flex branch hid it.
        miEchoCurveComparison.Visible = true;

        // Storage and comparison modes hide further items after the sensor-based setup, so these
        // checks take priority over the choices made above.
        if (eCurveViewMode == CurveViewEvents.CurveViewMode.DTM_Storage)
        {
          miRawCurveAct.Visible = false;
          miErrorCurveAct.Visible = false;
          miDetectionCurveAct.Visible = false;
          bErrorCurveActive = false;
          miBaselineVolt.Checked = false;
          miBaselineVolt.Visible = false;
          miDifferenceBaselineVolt.Visible = false;
          miDetectionVolt.Visible = false;
          bBaselineCurveActive = false;
          miSeparatorInit.Visible = false;
          miOverfill.Visible = false;
          miFocusArea.Visible = false;
          miSplitterFocus.Visible = false;
        }
        if (eCurveViewMode == CurveViewEvents.CurveViewMode.DTM_Comparison)
        {
          miOverfill.Visible = false;
          miFocusArea.Visible = false;
          miSplitterFocus.Visible = false;
        }
      }

      // X always returns to the full Pic range, and Back is reset to the new Show range on both
      // axes, which discards any earlier zoom.
      fStartXShow = fStartXPic;
      fEndXShow = fEndXPic;
      fStartXBack = fStartXShow;
      fEndXBack = fEndXShow;
      fStartYBack = fStartYShow;
      fEndYBack = fEndYShow;

      // A visible curve menu is hidden and shown again; a hidden one stays hidden.
      if (miCurve.Visible)
      {
        miCurve.Visible = false;
        miCurve.Visible = true;
      }
    }
    /// <summary>
    /// Stores the mode for later checks and sets up menus, panels and curve flags for it. Modes
    /// without a case only have their value stored.
    /// </summary>
    public void Mode(CurveViewEvents.CurveViewMode eMode)
    {
      eCurveViewMode = eMode;
      switch (eMode)
      {
        case CurveViewEvents.CurveViewMode.MultiViewer:
          miEchoCurveAct.Visible = true;
          miDetectionCurveAct.Visible = true;
          miErrorCurveAct.Visible = true;
          miEchoCurveLog.Visible = true;
          miRawCurveAct.Visible = true;
          miFileNew.Visible = false;
          miUnit.Visible = true;

          miOptionsEchodata.Visible = true;
          miOptionsExtended.Visible = false;
          miOptionsHighres.Visible = false;

          panelPlayRecordStop.Visible = false;
          panelPlayStop.Visible = true;
          // The play/stop panel takes the place of the hidden play/record/stop panel.
          panelPlayStop.Location = panelPlayRecordStop.Location;
          miCurve.Visible = false;
          miCurve.Visible = true;
          ShowContextMenuWithData(true);
          break;
        case CurveViewEvents.CurveViewMode.DTM_Storage:
          miFileNew.Visible = false;
          miLoadFromDevice.Visible = true;
          panelBtLoad.Visible = true;
          miEchoCurveAct.Visible = false;
          miDetectionCurveAct.Visible = false;
          miErrorCurveAct.Visible = false;
          miRawCurveAct.Visible = false;
          miSeparatorInit.Visible = false;

          bEchoCurveActive = true;
          bDetectionCurveActive = false;
          bErrorCurveActive = false;
          bEchoCurveLogActive = false;
          bRawCurveActive = false;
          bEchoDataActive = true;

          miOptionsEchodata.Visible = true;
          miOptionsHighres.Visible = false;

          panelPlayRecordStop.Visible = false;
          panelPlayStop.Visible = true;
          panelPlayStop.Location = panelPlayRecordStop.Location;
          // The load button sits 19 pixels to the right of the play/stop panel, aligned with the
          // top of the hidden panel.
          panelBtLoad.Location = new Point(panelPlayStop.Right + 19, panelPlayRecordStop.Top);
          miCurve.Visible = false;
          miCurve.Visible = true;
          break;
        case CurveViewEvents.CurveViewMode.DTM_Comparison:
          miFile.Visible = false;
          miCurve.Visible = false;
          miInfo.Visible = false;
          miSpeed.Visible = false;
          miTimeScroll.Visible = false;
          menuItem2.Visible = false;
          menuItem3.Visible = false;
          miOptionsEchodata.Visible = false;
          miOptionsHighres.Visible = false;
          // A default EchoSensorInfo is used when no GetSensorInfo handler is attached; a P3 flex
          // sensor then shows the raw voltage curve instead of the echo curve.
          EchoSensorInfo esi = new EchoSensorInfo();
          if (GetSensorInfo != null)
          {
            esi = GetSensorInfo();
          }
          if (esi.IsFlexP3())
          {
            bEchoCurveActive = false;
            bRawCurveVoltActive = true;
          }
          else
          {
            bEchoCurveActive = true;
            bRawCurveVoltActive = false;
          }
          bDetectionCurveActive = false;
          bErrorCurveActive = false;
          bEchoCurveLogActive = false;
          bRawCurveActive = false;
          bEchoCurveComparisonActive = false;
          bOverfillActive = false;
          bFocusAreaActive = false;
          bBaselineCurveActive = false;
          bDifferenceBaselineCurveActive = false;
          bDetectionCurveVoltActive = false;

          panelPlayRecordStop.Visible = false;
          panelPlayStop.Visible = false;
          panel2.Visible = false;
          cbHold.Visible = false;
          lblFile.Visible = false;
          break;
      }
    }
    /// <summary>
    /// Records where and with which button a press began, for MouseMove, MouseUp and DoubleClick. A
    /// pan press inside the panel also sets a Back range twice the visible span, placed according
    /// to the press point.
    /// </summary>
    private void panelBitmap_MouseDown (object                 sender, 
                                        System.Windows.Forms.MouseEventArgs e                                        )
    {
      dblClk = false;
      pStart = new Point(e.X, e.Y);
      pShifted = pStart;
      clickedButton = e.Button;
      holdButton = e.Button;
      bMouseMoved = false;
      // Panning is the right button in zoom mode or the left button in shift mode; the same test
      // recurs in MouseMove and MouseUp.
      if((e.Button == MouseButtons.Right && !bShiftModus)||(e.Button == MouseButtons.Left && bShiftModus))
      {
        if((e.X >= 0) && (e.X < panelBitmap.Width) && (e.Y >= 0) && (e.Y < panelBitmap.Height))
        {
          // Example: Show X 0..30, width 300, press at x=100, so 100*30/300 = 10; StartBack = 0 -
          // (30 - 10) = -20 and EndBack = 30 + 10 = 40, a 60-wide range. Y works the same way from
          // the top edge.
          fStartXBack = fStartXShow - ((fEndXShow - fStartXShow) - e.X * (fEndXShow - fStartXShow) / panelBitmap.Width);
          fEndXBack = fEndXShow + e.X * (fEndXShow - fStartXShow)  / panelBitmap.Width;
          fStartYBack = fStartYShow - e.Y * (fEndYShow - fStartYShow)  / panelBitmap.Height;
          fEndYBack = fEndYShow + ((fEndYShow - fStartYShow) - e.Y * (fEndYShow - fStartYShow) / panelBitmap.Height);
          bPosChanged = true;
          getBitmap();
        }
      }
      if (!panelBitmap.Focused)
      {
        panelBitmap.Focus();
        buttonKeyControls.Focus();
      }
    }

    private void panelBitmap_MouseMove (object               sender, 
                                      System.Windows.Forms.MouseEventArgs e                                      )
    {
      // A press counts as a drag only once the held button has moved more than 2 pixels on either
      // axis; MouseUp uses this to tell a click from a zoom or pan.
      if(((e.Button == holdButton) && ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right))))
      {
        if ((Math.Abs(pStart.X - e.X) > 2) || (Math.Abs(pStart.Y - e.Y) > 2))
        {
          bMouseMoved = true;
        }
      }
      // Zoom-mode left drag repaints the plot, then draws a gray rectangle between the press point
      // and the cursor on the Graphics created in AddInit.
      if((e.Button == MouseButtons.Left) && !bShiftModus)
      {
        int x = (pStart.X < e.X) ? pStart.X : e.X;
        int y = (pStart.Y < e.Y) ? pStart.Y : e.Y;
        int w = Math.Abs(pStart.X - e.X);
        int h = Math.Abs(pStart.Y - e.Y);

        panelBitmapPaint();
        Pen p = new Pen(Color.Gray);
        gr.DrawRectangle(p, x, y, w, h);
        panelBitmap.Cursor = Cursors.Cross;
      }
      // Panning moves Show against the mouse by the pixel distance since the last move event.
      // Example: X 0..30, width 300, cursor moves from 150 to 120, so 30 * 0.1 = 3 and Show
      // becomes 3..33.
      if((e.Button == MouseButtons.Right && !bShiftModus)||(e.Button == MouseButtons.Left && bShiftModus))
      {
        if((e.X >= 0) && (e.X < panelBitmap.Width) && (e.Y >= 0) && (e.Y < panelBitmap.Height))
        {
          float x1 = fStartXShow + (fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width * (pShifted.X - e.X);
          float x2 = fEndXShow + (fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width * (pShifted.X - e.X);
          // Y is subtracted because screen Y grows downward while values grow upward.
          float y1 = fStartYShow - (fEndYShow - fStartYShow) / panelBitmap.ClientSize.Height * (pShifted.Y - e.Y);
          float y2 = fEndYShow - (fEndYShow - fStartYShow) / panelBitmap.ClientSize.Height * (pShifted.Y - e.Y);
          // The window is pushed back inside the Pic range with its width unchanged. In the
          // example above, with EndXPic 30, x2 = 33 is too far, so Show becomes 0..30.
          if(x1 < fStartXPic)
          {
            fStartXShow = fStartXPic;
            fEndXShow = fStartXPic +  (x2 - x1);
          }
          else if(x2 > fEndXPic)
          {
            fStartXShow = fEndXPic -  (x2 - x1);
            fEndXShow = fEndXPic;
          }
          else
          {
            fStartXShow = x1;
            fEndXShow = x2;
          }
          if(y1 < fStartYPic)
          {
            fStartYShow = fStartYPic;
            fEndYShow = fStartYPic + (y2 - y1);
          }
          else if(y2 > fEndYPic)
          {
            fStartYShow = fEndYPic - (y2 - y1);
            fEndYShow = fEndYPic;
          }
          else
          {
            fStartYShow = y1;
            fEndYShow = y2;
          }
          // pShifted advances on each move, so every event pans only by the step since the
          // previous one.
          pShifted = new Point(e.X, e.Y);

          panelBitmapPaint();
          panelBitmap.Cursor = handMove;
        }
      }
    }
    /// <summary>
    /// Ends a drag or click. A zoom-mode left drag zooms to the rectangle; any drag resets Back to
    /// three times the Show span, kept inside Pic; a plain click either shows point information or
    /// arms the context menu timer. A redraw follows in every case.
    /// </summary>
    private void panelBitmap_MouseUp (object                 sender, 
                                      System.Windows.Forms.MouseEventArgs e                                      )
    {
      int x = (pStart.X < e.X) ? pStart.X : e.X;
      int y = (pStart.Y < e.Y) ? pStart.Y : e.Y;
      int w = Math.Abs(pStart.X - e.X);
      int h = Math.Abs(pStart.Y - e.Y);
      // Clearing holdButton stops MouseMove from marking later moves as a drag until the next
      // press.
      holdButton = MouseButtons.None;
      if (bMouseMoved)
      {
        if ((e.Button == MouseButtons.Left) && !bShiftModus)
        {
          // Pixel bounds become values; Y is inverted so the rectangle's top maps to the higher
          // value. Example: X 0..30, width 300, x=100, w=50 gives 10..15; Y 0..120, height 240,
          // y=60, h=60 gives 60..90.
          float x1 = ((fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width) * x + fStartXShow;
          float x2 = ((fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width) * (x + w) + fStartXShow;
          float y1 = ((fStartYShow - fEndYShow) / panelBitmap.ClientSize.Height) * (y + h) + fEndYShow;
          float y2 = ((fStartYShow - fEndYShow) / panelBitmap.ClientSize.Height) * y + fEndYShow;

          fStartXShow = x1;
          fEndXShow = x2;
          fStartYShow = y1;
          fEndYShow = y2;
        }

        // This also covers the zoom-mode left drag, so Back is recomputed from the rectangle zoom
        // just applied.
        if (((e.Button == MouseButtons.Right) && !bShiftModus) || ((e.Button == MouseButtons.Left) && bShiftModus) ||
            ((e.Button == MouseButtons.Left) && !bShiftModus))
        {
          // Back extends one full span beyond each side of Show and is then clamped to Pic.
          // Example: Show 10..15 inside Pic 0..30 gives Back 5..20.
          float x1 = fStartXShow - (fEndXShow - fStartXShow);
          float x2 = fEndXShow + (fEndXShow - fStartXShow);
          float y1 = fStartYShow - (fEndYShow - fStartYShow);
          float y2 = fEndYShow + (fEndYShow - fStartYShow);

          fStartXBack = (x1 < fStartXPic) ? fStartXPic : x1;
          fEndXBack = (x2 > fEndXPic) ? fEndXPic : x2;
          fStartYBack = (y1 < fStartYPic) ? fStartYPic : y1;
          fEndYBack = (y2 > fEndYPic) ? fEndYPic : y2;
        }

        timerShowContextMenu.Stop();
        bContextmenu = false;
      }
      else if(!dblClk)
      {
        if((e.Button == MouseButtons.Left))
        {
          ShowInfoOfPoint(e.X, e.Y);
        }
        if(e.Button == MouseButtons.Right)
        {
          timerShowContextMenu.Start();
          bContextmenu = true;
        }
      }
      else
      {
        timerShowContextMenu.Stop();
        bContextmenu = false;
      }
      calcBitmapSize();
      getBitmap();
      panelBitmap.Cursor = defaultCursor;
    }

    /// <summary>
    /// When a right click has armed the context menu, this click sets bNoDblClick and starts
    /// timerNoDblClick, and the flag makes the next DoubleClick skip its zoom.
    /// </summary>
    private void panelBitmap_Click(object           sender, 
                                  EventArgs        e     )
    {
      if(bContextmenu)
      {
        timerNoDblClick.Start();
        bNoDblClick = true;
        bContextmenu = false;
      }
    }

    private void panelBitmap_DoubleClick(object     sender, 
                                        EventArgs  e     )
    {
      // The double click first moves the window so the pressed point is centred, then zooms in for
      // the left button or out for the right. Example: width 300, pStart.X 225, span 30: (225 -
      // 150) / 300 * 30 = 7.5 added to both X bounds.
      if (!bNoDblClick) 
      {
        dblClk = true;
        if(clickedButton == MouseButtons.Left)
        {
          float x1 = (pStart.X - panelBitmap.ClientSize.Width / 2) / (float) panelBitmap.ClientSize.Width *
                     (fEndXShow - fStartXShow);
          // Y uses start minus end because screen Y grows downward.
          float y1 = (pStart.Y - panelBitmap.ClientSize.Height / 2) / (float) panelBitmap.ClientSize.Height *
                     (fStartYShow - fEndYShow);

          fStartXShow += x1;
          fEndXShow += x1;
          fStartYShow += y1;
          fEndYShow += y1;
          btZoomIn_Click(sender, null);
        }
        else if(clickedButton == MouseButtons.Right)
        {
          timerShowContextMenu.Stop();
          bContextmenu = false;
          float x1 = (pStart.X - panelBitmap.ClientSize.Width / 2) / (float) panelBitmap.ClientSize.Width *
                     (fEndXShow - fStartXShow);
          float y1 = (pStart.Y - panelBitmap.ClientSize.Height / 2) / (float) panelBitmap.ClientSize.Height *
                     (fStartYShow - fEndYShow);

          fStartXShow += x1;
          fEndXShow += x1;
          fStartYShow += y1;
          fEndYShow += y1;
          btZoomOut_Click(sender, null);
        }
      }
      // The flag is cleared on every double click, so its suppression applies at most once.
      bNoDblClick = false;
    }
    private void form1_MouseWheel(object                 sender, 
                                  System.Windows.Forms.MouseEventArgs e                                  )
    {
      // The wheel position is relative to this control and is tested against panelBitmap's bounds,
      // so scrolling outside the plot does nothing.
      if(e.X >= panelBitmap.Left && e.X < panelBitmap.Right && e.Y >= panelBitmap.Top && e.Y < panelBitmap.Bottom)
      {
        if(e.Delta > 0)
        {
          // Shifting by half the cursor's offset and then halving the span keeps the value under
          // the cursor in place. Example: span 30, cursor offset 7.5 from the centre; a shift of
          // 3.75 followed by a span of 15 puts the same value at the same screen spot.
          float x1 = (e.X - panelBitmap.Left - panelBitmap.ClientSize.Width / 2) / 
            (float)panelBitmap.ClientSize.Width * (fEndXShow - fStartXShow) / 2;
          float y1 = (e.Y - panelBitmap.Top - panelBitmap.ClientSize.Height / 2) / 
            (float)panelBitmap.ClientSize.Height * (fStartYShow - fEndYShow) / 2;


          fStartXShow += x1;
          fEndXShow += x1;
          fStartYShow += y1;
          fEndYShow += y1;
          btZoomIn_Click(sender, null);
        }
        else
        {
          // For zooming out the window moves the other way by the full offset before the span
          // doubles, which again keeps the value under the cursor fixed.
          float x1 = (e.X - panelBitmap.Left - panelBitmap.ClientSize.Width / 2) / 
            (float)panelBitmap.ClientSize.Width * (fEndXShow - fStartXShow);
          float y1 = (e.Y - panelBitmap.Top - panelBitmap.ClientSize.Height / 2) / 
            (float)panelBitmap.ClientSize.Height * (fStartYShow - fEndYShow);


          fStartXShow -= x1;
          fEndXShow -= x1;
          fStartYShow -= y1;
          fEndYShow -= y1;
          btZoomOut_Click(sender, null);
        }
      }
    }

    /// <summary>
    /// Trims a quarter of the span from each side, which halves it around the centre: X 0..30
    /// becomes 7.5..22.5. No limit is applied here.
    /// </summary>
    private void btZoomIn_Click(object       sender, 
                              EventArgs    e       )
    {
      float xschritt = (fEndXShow - fStartXShow) / 4;
      float yschritt = (fEndYShow - fStartYShow) / 4;
      fStartXShow += xschritt;
      fEndXShow -= xschritt;
      fStartYShow += yschritt;
      fEndYShow -= yschritt;
      calcBitmapSize();
      getBitmap();
      panelBitmap.Focus();
      buttonKeyControls.Focus();
    }

    /// <summary>
    /// Adds half the span to each side, which doubles it around the centre: X 0..30 becomes
    /// -15..45. Nothing here keeps the result inside Pic.
    /// </summary>
    private void btZoomOut_Click(object       sender, 
                                EventArgs    e       )
    {
      float xschritt = (fEndXShow - fStartXShow) / 2;
      float yschritt = (fEndYShow - fStartYShow) / 2;
      fStartXShow -= xschritt;
      fEndXShow += xschritt;
      fStartYShow -= yschritt;
      fEndYShow += yschritt;
      calcBitmapSize();
      getBitmap();
      panelBitmap.Focus();
      buttonKeyControls.Focus();
    }

    /// <summary>
    /// Restores the full Pic range on both axes.
    /// </summary>
    private void bt100Percent_Click(object       sender, 
                                   EventArgs    e       )
    {
      fStartXShow = fStartXPic;
      fEndXShow = fEndXPic;
      fStartYShow = fStartYPic;
      fEndYShow = fEndYPic;
      calcBitmapSize();
      getBitmap();
      panelBitmap.Focus();
      buttonKeyControls.Focus();
    }

    /// <summary>
    /// Zoom mode makes a left drag draw a zoom rectangle and a right drag pan; the darker button
    /// background marks the active mode.
    /// </summary>
    private void btZoomModus_Click(object       sender, 
                                  EventArgs    e       )
    {
      bShiftModus = false;
      btZoomModus.BackColor = SystemColors.ControlDark;
      btShiftModus.BackColor = Color.Transparent;
      defaultCursor = Cursors.Default;
      panelBitmap.Cursor = defaultCursor;
      panelBitmap.Focus();
      buttonKeyControls.Focus();
    }

    private void btShiftModus_Click(object       sender, 
                                  EventArgs    e       )
    {
      // Shift mode swaps the roles, so a left drag pans, and uses the hand cursor loaded in
      // AddInit.
      bShiftModus = true;
      btZoomModus.BackColor = Color.Transparent;
      btShiftModus.BackColor = SystemColors.ControlDark;
      defaultCursor = handArrow;
      panelBitmap.Cursor = defaultCursor;
      panelBitmap.Focus();
      buttonKeyControls.Focus();
    }

    private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
    {
      // The view changes only when scrolling ends, so dragging the thumb does not redraw on every
      // step.
      if(e.Type == ScrollEventType.EndScroll)
      {
        // The scroll value is read as a pixel position along panelBitmap.Height over the whole Pic
        // range, with 0 mapping to EndYPic. Example: Pic 0..120, height 240, value 60 gives 90 as
        // the new upper bound, and the span is kept.
        float newY1 = (e.NewValue) * ((fStartYPic - fEndYPic) / panelBitmap.Height) + fEndYPic;

        fStartYShow = newY1 + (fStartYShow - fEndYShow);
        fEndYShow = newY1;
        calcBitmapSize();
        getBitmap();
      }
    }

    private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
    {
      if(e.Type == ScrollEventType.EndScroll)
      {
        // Despite its name, newX2 becomes the new start of the window; the end keeps the old span.
        // Example: Pic 0..30, width 300, value 100 gives a start of 10.
        float newX2 = (e.NewValue) * ((fEndXPic - fStartXPic) / panelBitmap.Width) + fStartXPic;
        fEndXShow = newX2 + (fEndXShow - fStartXShow);
        fStartXShow = newX2;
        calcBitmapSize();
        getBitmap();
      }
    }

    private void hScrollBar_MouseMove(object sender, MouseEventArgs e)
    {
      // Works out the thumb position and width from the scroll range, leaving out 17 pixels at
      // each end of the bar, and sets the cursor to point toward the side the pointer is on. The
      // range check prevents division by zero when Maximum equals Minimum.
      if (hScrollBar1.Maximum > hScrollBar1.Minimum)
      {
        int x = 17 + ((hScrollBar1.Width - 17 * 2) * (hScrollBar1.Value - hScrollBar1.Minimum)) / (hScrollBar1.Maximum - hScrollBar1.Minimum);
        int w = ((hScrollBar1.Width - 17 * 2) * (hScrollBar1.LargeChange - 1)) / (hScrollBar1.Maximum - hScrollBar1.Minimum);

        if (e.X < x) hScrollBar1.Cursor = Cursors.PanWest;
        else if (e.X > x + w + 1) hScrollBar1.Cursor = Cursors.PanEast;
        else hScrollBar1.Cursor = Cursors.NoMoveHoriz;
      }
    }
  }
}
