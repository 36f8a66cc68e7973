/*
 * Implements mouse, wheel, button and scrollbar navigation for a curve plot drawn into
 * panelBitmap, and sets the initial display state. Every gesture edits the visible value window
 * (fStart/fEnd X/Y Show) and then calls calcBitmapSize and getBitmap, or panelBitmapPaint while
 * panning, to redraw. fStart/fEnd X/Y Pic are the data bounds that panning is clamped to, and the
 * Unzoom Y pair is the 100% vertical range. The wider Back window is set around the view on pan
 * start and on mouse up. AddInit must run first because it creates the Graphics object and the
 * cursors that the handlers use.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;



using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
	public partial class CurveViewP3 : UserControl, ICurveViewBase, IMessageFilter
	{
		/// <summary>
		/// Resets the control to its start-up state and can be called more than once. Event
		/// handlers are removed before being added, and the old Graphics is disposed, so repeated
		/// calls don't stack handlers or leak the previous drawing surface.
		/// </summary>
		public void AddInit()
		{
            bOpenWithStoersignalausblendung = false;

			trackBarSelectShotNr.Visible = true;
			miTimeScroll_Click(this, null);	// set default

			if (gr != null)
				gr.Dispose();
			// gr draws straight onto the panel's window, outside Paint, for the rubber-band
			// rectangle drawn in panelBitmap_MouseMove.
			gr = Graphics.FromHwnd(panelBitmap.Handle);

			dblClk = false;
			clickedButton = MouseButtons.None;

			bShiftModus = false;

			this.btZoomModus.BackColor = System.Drawing.SystemColors.ControlDark;
			this.btShiftModus.BackColor = System.Drawing.Color.Transparent;

			// Removing a handler that isn't attached does nothing, so this remove/add pair leaves
			// exactly one subscription however often AddInit runs.
			this.MouseWheel	-= new MouseEventHandler(form1_MouseWheel);
			this.MouseWheel	+= new MouseEventHandler(form1_MouseWheel);	

			this.hScrollBar1.MouseMove				-= new MouseEventHandler(hScrollBar_MouseMove);
			this.hScrollBar1.MouseMove				+= new MouseEventHandler(hScrollBar_MouseMove);		
			this.vScrollBar1.MouseMove				-= new MouseEventHandler(vScrollBar_MouseMove);
			this.vScrollBar1.MouseMove				+= new MouseEventHandler(vScrollBar_MouseMove);	

			ecv = new EchoCurveViewer();
			ecv.ShowUnit = this.iUnitId;
			ecv.SensorInfo = new EchoSensorInfo();

            // Placeholder ranges (X 0..30, Y 0..120) until SetDataFromSensorInfo replaces them
            // with sensor limits. Show, Pic and Back start identical, so nothing can be panned
            // yet.
            this.fStartXShow = this.fStartXPic = this.fStartXBack = 0;
            this.fEndXShow = this.fEndXPic = this.fEndXBack = 30;
            this.fStartYShow = this.fStartYPic = this.fStartYBack = this.fStartYUnzoom = 0;
            this.fEndYShow = this.fEndYPic = this.fEndYBack = this.fEndYUnzoom = 120;

			this.tbShotNr.Text = "0 / 0";
			lblDatum.Text = "";
			lblFileText = "Dateiname: ";

			// Minimum and Maximum are both 1 here, which leaves Value at 1 however the assignments
			// are ordered.
			this.trackBarSelectShotNr.Value = 1;
            this.trackBarSelectShotNr.Minimum = 1;
			this.trackBarSelectShotNr.Maximum = 1;
            this.iTrackBarMin = 1;

			this.bEchoCurveActive = true;
            this.bEchoCurveLogActive = true;
			this.bDetectionCurveActive = false;
			this.bErrorCurveActive = true;
			this.bRawCurveActive = false;
            this.bFocusAreaActive = true;
            this.bRawCurveVoltActive = true;
            this.bDifferenceBaselineCurveActive = false;
            this.bBaselineCurveActive = true;
            this.bDetectionCurveVoltPosActive = false;
            this.bDetectionCurveVoltNegActive = false;
            this.bSilFunctionTestWithMediumActive = false;
            this.bSilFunctionTestWithoutMediumActive = false;

            sEchoCurveName = "Echokurve";
            sDetektionCurveName = "Detektionskurve";
            sFalseSignalCurveName = "St\xf6rsignal";
            sLogEchoCurveName = "log. Echokurve";
            sRawCurveName = "Rohwertkurve";
            sEchoCurveComparisonName = "Echokurve der Inbetriebnahme";
            sOverfillName = "Nutzechohistorie";
            sBaselineCurve = "Bezugslinie";
            sDifferenceBaselineCurve = "Differenzkurve";
            sDetectionTresholdCurvePos = "positive Detektionsschwelle";
            sDetectionTresholdCurveNeg = "negative Detektionsschwelle";
            sSilFunctionTestWithMedium = "Funktionspr\xfcfung mit Medium";
            sSilFunctionTestWithoutMedium = "Funktionspr\xfcfung ohne Medium"; 

            sEchoCurveNameHold = "Echokurve (gehalten)";
            sDetektionCurveNameHold = "Detektionskurve (gehalten)";
            sFalseSignalCurveNameHold = "St\xf6rsignal (gehalten)";
            sLogEchoCurveNameHold = "log. Echokurve (gehalten)";
            sRawCurveNameHold = "Rohwertkurve (gehalten)";
            sOverfillNameHold = "Nutzechohistorie (gehalten)";
            sBaselineCurveHold = "Bezugslinie (gehalten)";
            sDifferenceBaselineCurveHold = "Differenzkurve (gehalten)";
            sDetectionTresholdCurvePosHold = "positive Detektionsschwelle (gehalten)";
            sDetectionTresholdCurveNegHold = "negative Detektionsschwelle (gehalten)";

            sFilenameName = "Dateiname";
            sHoldCurveName = "Kurven halten";

			barCol = Color.Yellow;
			textCol = Color.Black;

            fnt = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			tbShotNr.ForeColor = textCol;
            tbShotNr.Font = fnt;
			
			defaultCursor = Cursors.Arrow;
			// Both hand cursors fall back to Cursors.Hand; they are replaced only if the embedded
			// cursor resources are found.
			handMove	= Cursors.Hand;
			handArrow	= Cursors.Hand;

			Stream s = System.Reflection.Assembly.GetExecutingAssembly().
			GetManifestResourceStream("UserContols.Hand.cur");
				
			if (s != null) 
				handArrow	= new Cursor(s);

			s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("UserContols.Hand_hold.cur");
			if (s != null) 
				handMove	= new Cursor(s);

			ShowContextMenuWithData (false);

			this.panelBitmap.Focus();
			// Focus goes to the panel and then to buttonKeyControls. This pair repeats after every
			// zoom and mode button, so the key-handling button holds focus after each action.
			this.buttonKeyControls.Focus();

			if (context != null)
			{
				string caption = "Kurvenauswahl";
				string optionsCaption = "Darstellungsoptionen";

				// Without a dictionary the German default captions stay in place.
				if (dictionary != null)
				{
					caption = dictionary.Text("6412");
					optionsCaption = dictionary.Text("3419");
				}
                
                dockedDialogCurveSelectAnchor.Init(caption, Path.Combine(context.DtmPath, "icons\\performance.ico"));
                dockedDialogCurveOptionsAnchor.Init(optionsCaption, Path.Combine(context.DtmPath, "icons\\otheroptions.ico"));
			}

			this.panelProgress2.Top = this.panel1.Top;
            this.panelProgress2.Height = this.panel1.Height;
		}

		/// <summary>
		/// Sets the Y axis and the default curve flags from the sensor type, then makes the full X
		/// range visible and copies the view into the Back window. Returns early on null, leaving
		/// everything unchanged. bUseStandardCurves controls only whether the standard curve flags
		/// are switched on; the axis range and the flags turned off are applied either way.
		/// </summary>
		private void SetDataFromSensorInfo(EchoSensorInfo esi, bool bUseStandardCurves)
		{
			if (esi == null)
				return;
            
            this.helper.IsFlex80 = esi.IsFlexP3();
            this.helper.IsPulsP3 = esi.IsPuls();
            this.helper.IsFmcwP3 = esi.IsFmcw();
            this.helper.IsPuls2x = esi.IsPuls2x();
            this.helper.IsAura   = esi.IsAura();
            this.helper.IsAirG2 = esi.IsAirG2();
            this.helper.IsPuls6x = esi.IsPuls6x();

            this.helper.IsSilFunctrionTestAvailable = IsSilFunctionTestAvailable;

            if (esi.IsFlexP3() == true)
            {
                // Flex sensors plot in volts between MinVolt and MaxVolt. The same range becomes
                // the visible window and the 100% (Unzoom) range used by bt100Percent_Click.
                this.fStartYPic = (float)esi.MinVolt;
                this.fEndYPic = (float)esi.MaxVolt;
                this.labelY.Text = "V";
                this.fStartYShow = this.fStartYPic;
                this.fEndYShow = this.fEndYPic;

                this.fStartYUnzoom = this.fStartYPic;
                this.fEndYUnzoom = this.fEndYPic;

                this.bEchoCurveActive = false;
                this.bDetectionCurveActive = false;
                this.bErrorCurveActive = false;
                this.bEchoCurveLogActive = false;
                this.bRawCurveActive = false;
                this.bOverfillActive = false;

                if (bUseStandardCurves == true)
                {
                    this.bBaselineCurveActive = false;
                    this.bRawCurveVoltActive = true;
                }

            }
            else
            {
                // All other sensors plot in dB from 0 to MaxDb. The log echo curve is always
                // switched off here, and subscribers are told through EchoCurveLogSelected when es
                // is set.
                this.fStartYPic = 0;
                this.fEndYPic = (float)esi.MaxDb;
                this.labelY.Text = "dB";
                this.fStartYUnzoom = this.fStartYPic;
                this.fEndYUnzoom = this.fEndYPic;
                this.fStartYShow = this.fStartYPic;
                this.fEndYShow = this.fEndYPic;

                this.bEchoCurveLogActive = false;
                if(es!=null)
                    if(EchoCurveLogSelected!=null)
                        EchoCurveLogSelected(false);

                // Service levels keep their current raw-curve, overfill and focus-area flags. Any
                // other user has them cleared, and RawCurveSelected(false) is raised.
                if (context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 || context.DtmUser == DtmContext.DtmUsers.ServiceEbene2)
                {
                    // keine Änderung der Flags
                }
                else
                {
                    this.bRawCurveActive = false;
                    this.bOverfillActive = false;
                    this.bFocusAreaActive = false;
                    if(es!=null)    
                        if (RawCurveSelected != null)
                            RawCurveSelected(false);
                }

                this.bRawCurveVoltActive = false;
                this.bBaselineCurveActive = false;
                this.bDifferenceBaselineCurveActive = false;
                this.bDetectionCurveVoltPosActive = false;
                this.bDetectionCurveVoltNegActive = false;

                if (bUseStandardCurves == true)
                {
                    this.bEchoCurveActive = true;
                    this.bErrorCurveActive = true;
                }

            }

            // Mode overrides are applied after the sensor rules, so they win: comparison mode
            // hides the error curve, and storage mode also hides the baseline.
            if (this.eCurveViewMode == CurveViewEvents.CurveViewMode.DTM_Comparison)
            {
                this.bErrorCurveActive = false;
            }

            if (this.eCurveViewMode == CurveViewEvents.CurveViewMode.DTM_Storage)
            {
                this.bErrorCurveActive = false;
                this.bBaselineCurveActive = false;
            }
            // X is reset to the full data range even if the view was zoomed, and Back is made
            // equal to Show.
            this.fStartXShow = this.fStartXPic;
            this.fEndXShow = this.fEndXPic;

            this.fStartXBack = this.fStartXShow;
            this.fEndXBack = this.fEndXShow;
            this.fStartYBack = this.fStartYShow;
            this.fEndYBack = this.fEndYShow;

            this.SetCheckBoxesChecked();
        }

        /// <summary>
        /// Wird von außen aufgerufen um den Modus zu setzen.
        /// </summary>
        public void Mode(CurveViewEvents.CurveViewMode eMode)
        {
            this.eCurveViewMode = eMode;
            setVisibleControls();
        }

		//**************** Mouse-Zeugs *****************************

		private void panelBitmap_MouseDown(object sender, MouseEventArgs e)
		{
			this.panelCurveSelectView.Visible = false;
			this.panelCurveSelectComp.Visible = false;
			this.panelCurveSelectCurve.Visible = false;
			this.panelCurveOptions.Visible = false;

			dblClk = false;
			pStart = new System.Drawing.Point(e.X, e.Y);
			pShifted = pStart;
			clickedButton = e.Button;
			holdButton = e.Button;
			bMouseMoved = false;

			// The pan button is right in zoom mode and left in shift mode. The Back window becomes
			// twice the visible span, offset by the cursor. Example: X 0..30, width 300, e.X=100:
			// e.X*span/W = 10, so Back X = 0-(30-10) .. 30+10 = -20..40.
			if ((e.Button == MouseButtons.Right && !bShiftModus) || (e.Button == MouseButtons.Left && bShiftModus))
			{
				if (e.X >= 0 && e.X < panelBitmap.Width && e.Y >= 0 && e.Y < panelBitmap.Height)
				{
					fStartXBack = fStartXShow - (fEndXShow - fStartXShow - e.X * (fEndXShow - fStartXShow) / panelBitmap.Width);
					fEndXBack = fEndXShow + e.X * (fEndXShow - fStartXShow) / panelBitmap.Width;
					fStartYBack = fStartYShow - e.Y * (fEndYShow - fStartYShow) / panelBitmap.Height;
					fEndYBack = fEndYShow + (fEndYShow - fStartYShow - e.Y * (fEndYShow - fStartYShow) / panelBitmap.Height);
					bPosChanged = true;
					getBitmap();
				}
			}

			if (!panelBitmap.Focused)
			{
				this.panelBitmap.Focus();
				this.buttonKeyControls.Focus();
			}
		}

		private void panelBitmap_MouseMove(object sender, MouseEventArgs e)
		{
			// The drag counts as a move only when the same button is held and the cursor has moved
			// more than 2 pixels on either axis, so small jitter still counts as a click in
			// MouseUp.
			if (e.Button == holdButton && (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right))
			{
				if (Math.Abs(pStart.X - e.X) > 2 || Math.Abs(pStart.Y - e.Y) > 2)
					bMouseMoved = true;
			}

			// In zoom mode a left drag repaints the bitmap, then draws the selection rectangle
			// from pStart to the cursor, normalised so width and height are never negative.
			if (e.Button == MouseButtons.Left && !bShiftModus)
			{
				int iLeft = pStart.X < e.X ? pStart.X : e.X;
				int iTop = pStart.Y < e.Y ? pStart.Y : e.Y;
				int iWidth = Math.Abs(pStart.X - e.X);
				int iHeight = Math.Abs(pStart.Y - e.Y);

				panelBitmapPaint();
				Pen pen = new Pen(Color.Gray);
				gr.DrawRectangle(pen, iLeft, iTop, iWidth, iHeight);
				panelBitmap.Cursor = Cursors.Cross;
			}

			if ((e.Button == MouseButtons.Right && !bShiftModus) || (e.Button == MouseButtons.Left && bShiftModus))
			{
				if (e.X >= 0 && e.X < panelBitmap.Width && e.Y >= 0 && e.Y < panelBitmap.Height)
				{
					// Pans by the pixel delta since the last move event, not since pStart, because
					// pShifted is updated after each step. Y uses the opposite sign because screen
					// Y grows downward. Example: X 0..30, client width 300, drag from 150 to 140:
					// shift = 30/300*10 = 1, giving 1..31.
					float fNewStartX = fStartXShow + (fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width * (pShifted.X - e.X);
					float fNewEndX = fEndXShow + (fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width * (pShifted.X - e.X);
					float fNewStartY = fStartYShow - (fEndYShow - fStartYShow) / panelBitmap.ClientSize.Height * (pShifted.Y - e.Y);
					float fNewEndY = fEndYShow - (fEndYShow - fStartYShow) / panelBitmap.ClientSize.Height * (pShifted.Y - e.Y);

					// Clamps to the data bounds but keeps the span. Continuing the example with
					// fEndXPic=30: 31 > 30, so start = 30-31+1 = 0 and end = 30. Only one side is
					// checked per axis, so a span wider than the data isn't corrected here.
					if (fNewStartX < fStartXPic)
					{
						fStartXShow = fStartXPic;
						fEndXShow = fStartXPic + fNewEndX - fNewStartX;
					}
					else if (fNewEndX > fEndXPic)
					{
						fStartXShow = fEndXPic - fNewEndX + fNewStartX;
						fEndXShow = fEndXPic;
					}
					else
					{
						fStartXShow = fNewStartX;
						fEndXShow = fNewEndX;
					}

					if (fNewStartY < fStartYPic)
					{
						fStartYShow = fStartYPic;
						fEndYShow = fStartYPic + fNewEndY - fNewStartY;
					}
					else if (fNewEndY > fEndYPic)
					{
						fStartYShow = fEndYPic - fNewEndY + fNewStartY;
						fEndYShow = fEndYPic;
					}
					else
					{
						fStartYShow = fNewStartY;
						fEndYShow = fNewEndY;
					}

					pShifted = new System.Drawing.Point(e.X, e.Y);
					panelBitmapPaint();
					panelBitmap.Cursor = handMove;
				}
			}
		}

		/// <summary>
		/// Completes the gesture started in MouseDown. After a drag it applies the rubber-band zoom
		/// and resets the Back window; after a plain click it shows point info (left) or arms the
		/// context menu (right). It always recomputes and redraws the bitmap and restores the mode
		/// cursor.
		/// </summary>
		private void panelBitmap_MouseUp(object sender, MouseEventArgs e)
		{
			int iLeft = pStart.X < e.X ? pStart.X : e.X;
			int iTop = pStart.Y < e.Y ? pStart.Y : e.Y;
			int iWidth = Math.Abs(pStart.X - e.X);
			int iHeight = Math.Abs(pStart.Y - e.Y);

			holdButton = MouseButtons.None;

			if (bMouseMoved)
			{
				if (e.Button == MouseButtons.Left && !bShiftModus)
				{
					// Converts the rectangle's pixels to values. Y is inverted, so the rectangle's
					// bottom becomes the new lower bound. Example: Y 0..120, height 240, iTop=60,
					// iHeight=60: start = -120/240*180+120 = 30, end = -0.5*60+120 = 90.
					float fNewStartX = (fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width * iLeft + fStartXShow;
					float fNewEndX = (fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width * (iLeft + iWidth) + fStartXShow;
					float fNewStartY = (fStartYShow - fEndYShow) / panelBitmap.ClientSize.Height * (iTop + iHeight) + fEndYShow;
					float fNewEndY = (fStartYShow - fEndYShow) / panelBitmap.ClientSize.Height * iTop + fEndYShow;

					fStartXShow = fNewStartX;
					fEndXShow = fNewEndX;
					fStartYShow = fNewStartY;
					fEndYShow = fNewEndY;
				}

				// This covers every case where bMouseMoved is true and a left or right button is
				// reported: both pans and the rubber-band zoom.
				bool bSetBack = (e.Button == MouseButtons.Right && !bShiftModus)
					|| (e.Button == MouseButtons.Left && bShiftModus)
					|| (e.Button == MouseButtons.Left && !bShiftModus);

				if (bSetBack)
				{
					// Back becomes the view extended by one full span on each side, clamped to the
					// data bounds. Example: X 10..20 inside 0..30 gives 0..30.
					float fBackStartX = fStartXShow - (fEndXShow - fStartXShow);
					float fBackEndX = fEndXShow + (fEndXShow - fStartXShow);
					float fBackStartY = fStartYShow - (fEndYShow - fStartYShow);
					float fBackEndY = fEndYShow + (fEndYShow - fStartYShow);

					fStartXBack = fBackStartX < fStartXPic ? fStartXPic : fBackStartX;
					fEndXBack = fBackEndX > fEndXPic ? fEndXPic : fBackEndX;
					fStartYBack = fBackStartY < fStartYPic ? fStartYPic : fBackStartY;
					fEndYBack = fBackEndY > fEndYPic ? fEndYPic : fBackEndY;
				}

				timerShowContextMenu.Stop();
				bContextmenu = false;
			}
			else if (!dblClk)
			{
				// dblClk is cleared on every MouseDown, so this branch runs for a
				// press-and-release that did not move.
				if (e.Button == MouseButtons.Left)
					ShowInfoOfPoint(e.X, e.Y);

				if (e.Button == MouseButtons.Right)
				{
					// The context menu is not opened directly but through timerShowContextMenu.
					// The double-click and drag branches stop the timer, so a right double-click
					// does not also open the menu.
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
		/// When the previous right release armed the context menu, a short no-double-click window
		/// starts through timerNoDblClick and bNoDblClick. This makes panelBitmap_DoubleClick
		/// ignore the next double click.
		/// </summary>
		private void panelBitmap_Click(object sender, EventArgs e)
		{
			if (bContextmenu)
			{
				timerNoDblClick.Start();
				bNoDblClick = true;
				bContextmenu = false;
			}
		}

		/// <summary>
		/// Unless suppressed, moves the double-clicked point (pStart) to the centre, then zooms in
		/// (left button) or out (right button) around it. bNoDblClick is cleared afterwards in
		/// every case.
		/// </summary>
		private void panelBitmap_DoubleClick(object sender, EventArgs e)
		{
			if (!bNoDblClick)
			{
				dblClk = true;

				if (clickedButton == MouseButtons.Left)
				{
					// Offset from the centre in value units. Example: client width 300,
					// pStart.X=225, span 30: (225-150)/300*30 = 7.5. Y multiplies by (start-end)
					// because pixel Y grows downward.
					float fDeltaX = (pStart.X - panelBitmap.ClientSize.Width / 2) / (float)panelBitmap.ClientSize.Width * (fEndXShow - fStartXShow);
					float fDeltaY = (pStart.Y - panelBitmap.ClientSize.Height / 2) / (float)panelBitmap.ClientSize.Height * (fStartYShow - fEndYShow);

					fStartXShow += fDeltaX;
					fEndXShow += fDeltaX;
					fStartYShow += fDeltaY;
					fEndYShow += fDeltaY;

					btZoomIn_Click(sender, null);
				}
				else if (clickedButton == MouseButtons.Right)
				{
					timerShowContextMenu.Stop();
					bContextmenu = false;

					float fDeltaX = (pStart.X - panelBitmap.ClientSize.Width / 2) / (float)panelBitmap.ClientSize.Width * (fEndXShow - fStartXShow);
					float fDeltaY = (pStart.Y - panelBitmap.ClientSize.Height / 2) / (float)panelBitmap.ClientSize.Height * (fStartYShow - fEndYShow);

					fStartXShow += fDeltaX;
					fEndXShow += fDeltaX;
					fStartYShow += fDeltaY;
					fEndYShow += fDeltaY;

					btZoomOut_Click(sender, null);
				}
			}

			bNoDblClick = false;
		}

		/// <summary>
		/// The wheel arrives in this control's coordinates, so the test uses panelBitmap's bounds
		/// and the offsets subtract Left/Top. Both branches keep the value under the cursor at the
		/// same pixel. Zoom in shifts by half the cursor offset and then halves the span; zoom out
		/// shifts by minus the full offset and then doubles the span.
		/// </summary>
		private void form1_MouseWheel(object sender, MouseEventArgs e)
		{
			if (e.X >= panelBitmap.Left && e.X < panelBitmap.Right && e.Y >= panelBitmap.Top && e.Y < panelBitmap.Bottom)
			{
				if (e.Delta > 0)
				{
					float fDeltaX = (e.X - panelBitmap.Left - panelBitmap.ClientSize.Width / 2) / (float)panelBitmap.ClientSize.Width * (fEndXShow - fStartXShow) / 2f;
					float fDeltaY = (e.Y - panelBitmap.Top - panelBitmap.ClientSize.Height / 2) / (float)panelBitmap.ClientSize.Height * (fStartYShow - fEndYShow) / 2f;

					fStartXShow += fDeltaX;
					fEndXShow += fDeltaX;
					fStartYShow += fDeltaY;
					fEndYShow += fDeltaY;

					btZoomIn_Click(sender, null);
				}
				else
				{
					float fDeltaX = (e.X - panelBitmap.Left - panelBitmap.ClientSize.Width / 2) / (float)panelBitmap.ClientSize.Width * (fEndXShow - fStartXShow);
					float fDeltaY = (e.Y - panelBitmap.Top - panelBitmap.ClientSize.Height / 2) / (float)panelBitmap.ClientSize.Height * (fStartYShow - fEndYShow);

					fStartXShow -= fDeltaX;
					fEndXShow -= fDeltaX;
					fStartYShow -= fDeltaY;
					fEndYShow -= fDeltaY;

					btZoomOut_Click(sender, null);
				}
			}
		}

		/// <summary>
		/// Trims a quarter of the span from each side, halving it around the centre. Example: 0..30
		/// becomes 7.5..22.5. No clamping to the data bounds is done here.
		/// </summary>
		private void btZoomIn_Click(object sender, EventArgs e)
		{
			float fDeltaX = (fEndXShow - fStartXShow) * 0.25f;
			float fDeltaY = (fEndYShow - fStartYShow) * 0.25f;

			fStartXShow += fDeltaX;
			fEndXShow -= fDeltaX;
			fStartYShow += fDeltaY;
			fEndYShow -= fDeltaY;

			calcBitmapSize();
			getBitmap();

			this.panelBitmap.Focus();
			this.buttonKeyControls.Focus();
		}

		/// <summary>
		/// Adds half the span on each side, doubling it around the centre. This is the exact
		/// inverse of btZoomIn_Click: 7.5..22.5 becomes 0..30.
		/// </summary>
		private void btZoomOut_Click(object sender, EventArgs e)
		{
			float fDeltaX = (fEndXShow - fStartXShow) * 0.5f;
			float fDeltaY = (fEndYShow - fStartYShow) * 0.5f;

			fStartXShow -= fDeltaX;
			fEndXShow += fDeltaX;
			fStartYShow -= fDeltaY;
			fEndYShow += fDeltaY;

			calcBitmapSize();
			getBitmap();

			this.panelBitmap.Focus();
			this.buttonKeyControls.Focus();
		}

		/// <summary>
		/// X returns to the full data range and Y to the Unzoom range, which SetDataFromSensorInfo
		/// sets equal to the sensor's Y bounds.
		/// </summary>
		private void bt100Percent_Click(object sender, EventArgs e)
		{
			fStartXShow = fStartXPic;
			fEndXShow = fEndXPic;
			fStartYShow = fStartYUnzoom;
			fEndYShow = fEndYUnzoom;

			calcBitmapSize();
			getBitmap();

			this.panelBitmap.Focus();
			this.buttonKeyControls.Focus();
		}

		/// <summary>
		/// Zoom mode makes left drag draw a selection rectangle and right drag pan. The
		/// pressed-looking button shows the active mode.
		/// </summary>
		private void btZoomModus_Click(object sender, EventArgs e)
		{
			bShiftModus = false;
			this.btZoomModus.BackColor = System.Drawing.SystemColors.ControlDark;
			this.btShiftModus.BackColor = System.Drawing.Color.Transparent;

			defaultCursor = Cursors.Default;
			panelBitmap.Cursor = defaultCursor;

			this.panelBitmap.Focus();
			this.buttonKeyControls.Focus();
		}

		/// <summary>
		/// Shift mode makes left drag pan, and the hand cursor becomes the resting cursor over the
		/// plot.
		/// </summary>
		private void btShiftModus_Click(object sender, EventArgs e)
		{
			bShiftModus = true;
			this.btZoomModus.BackColor = System.Drawing.Color.Transparent;
			this.btShiftModus.BackColor = System.Drawing.SystemColors.ControlDark;

			defaultCursor = handArrow;
			panelBitmap.Cursor = defaultCursor;

			this.panelBitmap.Focus();
			this.buttonKeyControls.Focus();
		}

		/// <summary>
		/// Reacts only on EndScroll, so the plot redraws once per scroll gesture. The scrollbar
		/// value is scaled against the panel height, and value 0 puts the view's top at fEndYPic.
		/// Example: Y 0..120, height 240, NewValue 60: end = 60*(-120)/240+120 = 90, and a 30-unit
		/// span gives start 60.
		/// </summary>
		private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
		{
			if (e.Type == ScrollEventType.EndScroll)
			{
				float fNewEndY = e.NewValue * (fStartYPic - fEndYPic) / panelBitmap.Height + fEndYPic;
				fStartYShow = fNewEndY + (fStartYShow - fEndYShow);
				fEndYShow = fNewEndY;

				calcBitmapSize();
				getBitmap();
			}
		}

		/// <summary>
		/// Same scheme horizontally, keeping the visible span. Example: X 0..30, width 300,
		/// NewValue 100 gives start 10.
		/// </summary>
		private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
		{
			if (e.Type == ScrollEventType.EndScroll)
			{
				float fNewStartX = e.NewValue * (fEndXPic - fStartXPic) / panelBitmap.Width + fStartXPic;
				fEndXShow = fNewStartX + (fEndXShow - fStartXShow);
				fStartXShow = fNewStartX;

				calcBitmapSize();
				getBitmap();
			}
		}

		/// <summary>
		/// Estimates the thumb's pixel extent with integer arithmetic and shows a directional
		/// cursor on either side of it. The Maximum &gt; Minimum test avoids dividing by zero.
		/// Example: Width 234, Value 50 in 0..100, LargeChange 21: position 17+200*50/100 = 117 and
		/// size 200*20/100 = 40, so x &lt; 117 pans west and x &gt; 158 pans east.
		/// </summary>
		private void hScrollBar_MouseMove(object sender, MouseEventArgs e)
		{
			if (hScrollBar1.Maximum > hScrollBar1.Minimum)
			{
				int iThumbPos = 17 + (hScrollBar1.Width - 34) * (hScrollBar1.Value - hScrollBar1.Minimum) / (hScrollBar1.Maximum - hScrollBar1.Minimum);
				int iThumbSize = (hScrollBar1.Width - 34) * (hScrollBar1.LargeChange - 1) / (hScrollBar1.Maximum - hScrollBar1.Minimum);

				if (e.X < iThumbPos)
					hScrollBar1.Cursor = Cursors.PanWest;
				else if (e.X > iThumbPos + iThumbSize + 1)
					hScrollBar1.Cursor = Cursors.PanEast;
				else
					hScrollBar1.Cursor = Cursors.NoMoveHoriz;
			}
		}

		/// <summary>
		/// Vertical counterpart of hScrollBar_MouseMove, using Height and the Y coordinate.
		/// </summary>
		private void vScrollBar_MouseMove(object sender, MouseEventArgs e)
		{
			if (vScrollBar1.Maximum > vScrollBar1.Minimum)
			{
				int iThumbPos = 17 + (vScrollBar1.Height - 34) * (vScrollBar1.Value - vScrollBar1.Minimum) / (vScrollBar1.Maximum - vScrollBar1.Minimum);
				int iThumbSize = (vScrollBar1.Height - 34) * (vScrollBar1.LargeChange - 1) / (vScrollBar1.Maximum - vScrollBar1.Minimum);

				if (e.Y < iThumbPos)
					vScrollBar1.Cursor = Cursors.PanNorth;
				else if (e.Y > iThumbPos + iThumbSize + 1)
					vScrollBar1.Cursor = Cursors.PanSouth;
				else
					vScrollBar1.Cursor = Cursors.NoMoveVert;
			}
		}

		private void scrollBars_MouseEnter(object sender, EventArgs e)
		{
		}

		private void scrollBars_MouseLeave(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Copies the cached bitmap at the panel origin on each repaint; nothing is drawn while
		/// imgBitmap is null.
		/// </summary>
		private void panelBitmap_Paint(object sender, PaintEventArgs e)
		{
			if (imgBitmap != null)
				e.Graphics.DrawImage(imgBitmap, 0, 0);
		}
	}
}
