/*
 * Implements the curve viewer's side of its manager interface and the handlers behind its buttons,
 * menus and panels. Navigation, recording and file work go through delegate members such as
 * GetNumberOfShots, NextShot, SetCurrentIndex and OpenFile, each called only when set. Every
 * navigation ends with ShowShotPosition, so the number box and the slider follow the manager.
 * Shown curves are boolean flags paired with menu checks. ActiveCurveTypes packs these flags into
 * a bit mask that depends on the platform; SaveSettings stores that mask and SetActiveCurveTypes
 * unpacks it on RestoreSettings. The shown range fields (fStartXShow to fEndYShow) are shared by
 * the zoom settings, the point info and the saved settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// CurveView: the designer handlers (playback, menus, zoom settings, info of point, layout)
    /// and the state, settings and print members of ICurveViewBase.
    /// </summary>
    public partial class CurveView : UserControl, ICurveViewBase, IMessageFilter
    {
        #region ICurveViewBase

        /// <summary>
        /// Record, play and the shot buttons follow the manager: while recording only Stop works,
        /// playing needs more than one shot.
        /// </summary>
        public void NewState(EchoManager.States state, EchoManager.ServiceRecordStates serviceState, bool bShotLoadedFromFile)
        {
            // Recording by either the manager or the service record counts; while it runs, only
            // the stop buttons stay usable.
            bRecordOn = state == EchoManager.States.Recording || serviceState == EchoManager.ServiceRecordStates.Recording;
            bOnline = !bShotLoadedFromFile;
            // Stepping and replay need more than one shot: a single loaded shot leaves play, the
            // step buttons and the slider disabled.
            bool bShots = state != EchoManager.States.Disabled && GetNumberOfShots != null && GetNumberOfShots() > 1;
            btRecord2.Enabled = !bRecordOn && !timerPlay.Enabled && state != EchoManager.States.Disabled;
            // Stop is usable during a recording or a replay; a replay is known from the running
            // play timer.
            btStop.Enabled = btStop2.Enabled = bRecordOn || timerPlay.Enabled;
            btPlay.Enabled = btPlay2.Enabled = !bRecordOn && !timerPlay.Enabled && bShots;
            btFirst.Enabled = btPrev.Enabled = btNext.Enabled = btLast.Enabled = !bRecordOn && bShots;
            trackBarSelectShotNr.Enabled = !bRecordOn && bShots;
            tbShotNr.Enabled = !bRecordOn;
            miFile.Enabled = !bRecordOn;
        }

        /// <summary>Takes back ranges, curves, hold shot and options saved by SaveSettings.</summary>
        public void RestoreSettings(ViewerSettings vs)
        {
            if (vs == null)
                return;
            // A rectangle of width 0 or less counts as not saved and leaves the current range as
            // it is.
            if (vs.Pic.Width > 0)
            {
                fStartXPic = vs.Pic.Left; fEndXPic = vs.Pic.Right;
                fStartYPic = vs.Pic.Top; fEndYPic = vs.Pic.Bottom;
            }
            if (vs.Show.Width > 0)
            {
                fStartXShow = vs.Show.Left; fEndXShow = vs.Show.Right;
                fStartYShow = vs.Show.Top; fEndYShow = vs.Show.Bottom;
            }
            if (vs.Back.Width > 0)
            {
                fStartXBack = vs.Back.Left; fEndXBack = vs.Back.Right;
                fStartYBack = vs.Back.Top; fEndYBack = vs.Back.Bottom;
            }
            // A mask of 0 keeps the curves now shown; any other mask is unpacked into flags and
            // menu checks by SetActiveCurveTypes.
            if (vs.SelectedCurves != 0)
                SetActiveCurveTypes(vs.SelectedCurves);
            iIdNrOfDataToShow = vs.SelectedEchoInfoId;
            iXPositionOfLastEcho = vs.SelectedEchoInfoPosition;
            esSaved = vs.HoldShot;
            iSavedCurvesShows = vs.SelectedHoldCurves;
            cbHold.Checked = esSaved != null;
            miOptionsHighres.Checked = vs.HiResolution;
            // The chained assignment keeps the echo data flag and its menu check equal.
            bEchoDataActive = miOptionsEchodata.Checked = vs.EchoData;
            miOptionsExtended.Checked = vs.Extended;
            miOptionsLegende.Checked = vs.Legende;
            // A replay that was running when the settings were saved starts again here; the timer
            // is never stopped here.
            if (vs.PlayTimerRuns)
                timerPlay.Start();
            // The picture is refreshed once after all fields are set, not once per option.
            RefreshPicture();
        }

        /// <summary>Hands the view's state with the given note to the manager.</summary>
        public void SaveSettings(string s)
        {
            ViewerSettings vs = new ViewerSettings();
            vs.Show = RectangleF.FromLTRB(fStartXShow, fStartYShow, fEndXShow, fEndYShow);
            vs.Back = RectangleF.FromLTRB(fStartXBack, fStartYBack, fEndXBack, fEndYBack);
            vs.Pic = RectangleF.FromLTRB(fStartXPic, fStartYPic, fEndXPic, fEndYPic);
            // -1 when no index delegate is set.
            vs.CurrentCurveId = GetCurrentIndex != null ? GetCurrentIndex() : -1;
            vs.SelectedEchoInfoId = iIdNrOfDataToShow;
            vs.SelectedEchoInfoPosition = iXPositionOfLastEcho;
            vs.HoldShot = esSaved;
            // The curve flags are stored as the bit mask that RestoreSettings reads back.
            vs.SelectedCurves = ActiveCurveTypes();
            vs.SelectedHoldCurves = iSavedCurvesShows;
            vs.PlayTimerRuns = timerPlay.Enabled;
            vs.HiResolution = miOptionsHighres.Checked;
            vs.EchoData = bEchoDataActive;
            vs.Extended = miOptionsExtended.Checked;
            vs.Legende = miOptionsLegende.Checked;
            vs.Note = s;
            // Without the manager delegate, the built settings are dropped.
            if (SetSettingsToManager != null)
                SetSettingsToManager(vs);
        }

        /// <summary>1 slow, 2 medium, 3 fast replay.</summary>
        public void SetPlaySpeed(int iSpeed)
        {
            // Interval is in milliseconds: 1 gives one shot per second and 2 gives two. Any other
            // value, not only 3, gives ten per second and checks the fast entry.
            timerPlay.Interval = iSpeed == 1 ? 1000 : iSpeed == 2 ? 500 : 100;
            miSpeedSlow.Checked = iSpeed == 1;
            miSpeedMedium.Checked = iSpeed == 2;
            miSpeedFast.Checked = iSpeed != 1 && iSpeed != 2;
            if (NewSpeed != null)
                NewSpeed(iSpeed);
        }

        public void SetLocalizedText()
        {
            if (dictionary == null)
                return;
            // The curve names are kept in fields as well as on the menu, because they are also
            // passed to the viewer below.
            sEchoCurveName = dictionary.Text("2807");
            // The detection curve takes a different text on platform P3.
            sDetektionCurveName = dictionary.Text(context != null && context.Plattform == "P3" ? "2806" : "2797");
            sFalseSignalCurveName = dictionary.Text("178");
            sLogEchoCurveName = dictionary.Text("2799");
            miEchoCurveAct.Text = sEchoCurveName;
            miDetectionCurveAct.Text = sDetektionCurveName;
            miErrorCurveAct.Text = sFalseSignalCurveName;
            miEchoCurveLog.Text = sLogEchoCurveName;
            miSpeed.Text = dictionary.Text("2855");
            miSpeedFast.Text = dictionary.Text("2856");
            miSpeedMedium.Text = dictionary.Text("4503");
            miSpeedSlow.Text = dictionary.Text("2858");
            miFilePrint.Text = dictionary.Text("29010");
            menuItemZoomSettings.Text = lblZoomsettings.Text = dictionary.Text("29521");
            miOptions.Text = dictionary.Text("3313");
            miUnit.Text = dictionary.Text("devA_sId_381");
            btZoomsettingsCancel.Text = dictionary.Text("12");
            btZoomsettingsOK.Text = btInfoOK.Text = dictionary.Text("5");
            // The viewer gets the same names, and the picture is then redrawn with them.
            ecv.SetCurvesName(sEchoCurveName, sDetektionCurveName, sFalseSignalCurveName, sLogEchoCurveName);
            RefreshPicture();
        }

        /// <summary>Shows the false signal curve with the echo curve.</summary>
        public void ShowFalseSignal()
        {
            // This sets the flag rather than toggling it as miErrorCurveAct_Click does, so a
            // second call leaves the curve shown.
            bErrorCurveActive = true;
            miErrorCurveAct.Checked = true;
            if (ErrorCurveSelected != null)
                ErrorCurveSelected(true);
            getBitmap();
        }

        public void SetStartOptions()
        {
            SetStartOptions(false);
        }

        /// <summary>
        /// The curves a new view starts with: the echo curve, with bStoersignal also the false
        /// signal curve; the whole picture is shown.
        /// </summary>
        public void SetStartOptions(bool bStoersignal)
        {
            // The click handler toggles, so it is called only when the echo curve is off; a hidden
            // menu entry leaves the curve alone.
            if (!miEchoCurveAct.Checked && miEchoCurveAct.Visible)
                miEchoCurveAct_Click(this, EventArgs.Empty);
            if (bStoersignal)
                ShowFalseSignal();
            // Finally, the 100 percent handler shows the whole picture.
            bt100Percent_Click(this, EventArgs.Empty);
        }

        /// <summary>Hands the printable picture with the echo tables of the shot to the owner.</summary>
        public void PrintCurrentView()
        {
            // Nothing is printed without the print delegate or a current shot; BuildEchodataTables
            // reads the shot.
            if (PrintDocument == null || es == null)
                return;
            string[,] echodata;
            string[,] stoerEchodata;
            BuildEchodataTables(out echodata, out stoerEchodata);
            PrintDetails details = CurveViewShared.DetailsOf(GetSensorInfo != null ? GetSensorInfo() : null);
            // The bitmap is disposed as soon as PrintDocument returns, so the receiver must use or
            // copy it within the call. A missing comment delegate gives an empty comment; a
            // missing sensor delegate passes null to DetailsOf.
            using (Bitmap bmp = BuildCurvesForPrinting())
                PrintDocument(bmp, lblDatum.Text, System.IO.Path.GetFileName(fileName), tbShotNr.Text, echodata, stoerEchodata,
                    GetComment != null ? GetComment() : "", details);
        }

        /// <summary>Opens the zoom settings with the shown range in the shown units.</summary>
        public void ZoomSettings()
        {
            // Distances are converted to the shown unit with three decimals; amplitudes stay
            // unconverted, with two decimals.
            tbZoomsettingsDistanceFrom.Text = ToShowUnit(fStartXShow).ToString("0.000");
            tbZoomsettingsDistanceTo.Text = ToShowUnit(fEndXShow).ToString("0.000");
            tbZoomsettingsAmplitudeFrom.Text = fStartYShow.ToString("0.00");
            tbZoomsettingsAmplitudeTo.Text = fEndYShow.ToString("0.00");
            lblZoomsettingsDistanceFromUnit.Text = lblZoomsettingsDistanceToUnit.Text = unitNames.Unit(iUnitId);
            lblZoomsettingsAmplitudeFromUnit.Text = lblZoomsettingsAmplitudeToUnit.Text = labelY.Text;
            panelZoomsettings.Visible = true;
            ShowFullFrame(panelZoomsettings);
            panelZoomsettings.BringToFront();
        }

        #endregion

        #region helpers

        /// <summary>Unit names as the curve viewer writes them on its axes.</summary>
        private static readonly UnitList unitNames = new UnitList(2);

        private double ToShowUnit(double dMeter)
        {
            // Values are kept in unit 45, so that id returns the value unchanged. Any other id is
            // converted from 45, e.g. to 44 when miUnitFt is chosen.
            return iUnitId == 45 ? dMeter : UnitConversionTable.ConvertUnit(dMeter, 45, iUnitId, null);
        }

        /// <summary>The curve bits of the shown curves, as getBitmap passes them to the viewer.</summary>
        private int ActiveCurveTypes()
        {
            // Each shown curve adds its own bit, and P3 uses other bits than the else branch.
            // Example outside P3: the echo and false signal curves give 1024 + 512 = 1536.
            int curveTypesToShow = 0;
            if (context.Plattform == "P3")
            {
                if (bEchoCurveActive) curveTypesToShow += 16384;
                if (bDetectionCurveActive) curveTypesToShow += 8192;
                if (bErrorCurveActive) curveTypesToShow += 32768;
                if (bRawCurveActive) curveTypesToShow += 4096;
                if (bEchoCurveComparisonActive) curveTypesToShow += 65536;
                if (bOverfillActive) curveTypesToShow += 131072;
                if (bRawCurveVoltActive) curveTypesToShow += 1048576;
                if (bBaselineCurveActive) curveTypesToShow += 2097152;
                if (bDifferenceBaselineCurveActive) curveTypesToShow += 4194304;
                // This flag sets two bits at once, 8388608 + 16777216 = 25165824;
                // SetActiveCurveTypes reads back only the first of them.
                if (bDetectionCurveVoltActive) curveTypesToShow += 8388608 + 16777216;
            }
            else
            {
                if (bEchoCurveActive) curveTypesToShow += 1024;
                if (bDetectionCurveActive) curveTypesToShow += 256;
                if (bErrorCurveActive) curveTypesToShow += 512;
                if (bEchoCurveLogActive) curveTypesToShow += 2048;
            }
            return curveTypesToShow;
        }

        private void SetActiveCurveTypes(int curves)
        {
            bool p3 = context.Plattform == "P3";
            // Mirror of ActiveCurveTypes: each flag and its menu check are set together from one
            // bit. Example outside P3: 1536 turns the echo and false signal curves on and
            // detection off. Flags that only one platform has are forced off on the other. Nothing
            // is notified or redrawn here.
            miEchoCurveAct.Checked = bEchoCurveActive = (curves & (p3 ? 16384 : 1024)) != 0;
            miDetectionCurveAct.Checked = bDetectionCurveActive = (curves & (p3 ? 8192 : 256)) != 0;
            miErrorCurveAct.Checked = bErrorCurveActive = (curves & (p3 ? 32768 : 512)) != 0;
            miEchoCurveLog.Checked = bEchoCurveLogActive = !p3 && (curves & 2048) != 0;
            miRawCurveAct.Checked = bRawCurveActive = p3 && (curves & 4096) != 0;
            miEchoCurveComparison.Checked = bEchoCurveComparisonActive = p3 && (curves & 65536) != 0;
            miOverfill.Checked = bOverfillActive = p3 && (curves & 131072) != 0;
            miRawCurveVolt.Checked = bRawCurveVoltActive = p3 && (curves & 1048576) != 0;
            miBaselineVolt.Checked = bBaselineCurveActive = p3 && (curves & 2097152) != 0;
            miDifferenceBaselineVolt.Checked = bDifferenceBaselineCurveActive = p3 && (curves & 4194304) != 0;
            miDetectionVolt.Checked = bDetectionCurveVoltActive = p3 && (curves & 8388608) != 0;
        }

        /// <summary>
        /// The echo list of the shot (P2 distances in cm, P3 in m) as print rows:
        /// distance, amplitude, width and the platform's quality columns; false signals as id, start,
        /// end, amplitude.
        /// </summary>
        private void BuildEchodataTables(out string[,] echodata, out string[,] stoerEchodata)
        {
            // When the shot has no such data, the result is empty tables with the right column
            // counts, so the printer never gets null.
            echodata = new string[0, 6];
            stoerEchodata = new string[0, 4];
            if (context.Plattform == "P3")
            {
                // The shared helper builds the P3 rows with this view's unit conversion, and the
                // P2 path below is skipped.
                CurveViewShared.EchodataTablesP3(es.GetItemData((int)EchoShot.EchoShotItems.EchosP3) as EchosDataP3,
                    es.GetItemData((int)EchoShot.EchoShotItems.FalseSignalsP3) as FalseSignalsDataP3, ToShowUnit, ref echodata, ref stoerEchodata);
                return;
            }
            EchodatenType echosP2 = es.GetItemData((int)EchoShot.EchoShotItems.Echos) as EchodatenType;
            if (echosP2 != null && echosP2.EchoDatenEK != null)
            {
                echodata = new string[echosP2.EchoDatenEK.Length, 6];
                for (int i = 0; i < echosP2.EchoDatenEK.Length; i++)
                {
                    EchoDataElement e = echosP2.EchoDatenEK[i];
                    // P2 distances are in centimetres and divided by 100 before conversion, e.g.
                    // OrtKorr 1250 gives 12.5, shown as 12.500 in unit 45. The last three columns
                    // are copied unconverted.
                    echodata[i, 0] = ToShowUnit(e.OrtKorr / 100.0).ToString("0.000");
                    echodata[i, 1] = e.AmpNorm.ToString();
                    echodata[i, 2] = ToShowUnit(e.Laenge / 100.0).ToString("0.000");
                    echodata[i, 3] = e.Nutz.ToString();
                    echodata[i, 4] = e.RelAmplitude.ToString();
                    echodata[i, 5] = e.Schwellwert.ToString();
                }
            }
            // False signals are read separately, so either table can be filled while the other
            // stays empty.
            EchodatenType stoerP2 = es.GetItemData((int)EchoShot.EchoShotItems.Stoerechos) as EchodatenType;
            if (stoerP2 != null && stoerP2.EchoDatenSE != null)
            {
                stoerEchodata = new string[stoerP2.EchoDatenSE.Length, 4];
                for (int i = 0; i < stoerP2.EchoDatenSE.Length; i++)
                {
                    StoerEchoDataElement f = stoerP2.EchoDatenSE[i];
                    stoerEchodata[i, 0] = f.IdNr.ToString();
                    // Start and end use the same division by 100 as the echo distances.
                    stoerEchodata[i, 1] = ToShowUnit(f.Anfang / 100.0).ToString("0.000");
                    stoerEchodata[i, 2] = ToShowUnit(f.Ende / 100.0).ToString("0.000");
                    stoerEchodata[i, 3] = f.Amp.ToString();
                }
            }
        }

        /// <summary>Menu entries that need a shown curve are enabled only with data.</summary>
        private void ShowContextMenuWithData(bool bWithData)
        {
            // Only entries that need a shot change here; the curve toggles stay enabled.
            miFileSaveAs.Enabled = bWithData;
            miFilePrint.Enabled = bWithData;
            miInfo.Enabled = bWithData;
            menuItemZoomIn.Enabled = bWithData;
            menuItemZoomOut.Enabled = bWithData;
            menuItemUnZoom.Enabled = bWithData;
            menuItemZoomSettings.Enabled = bWithData;
        }

        /// <summary>
        /// A click on the picture selects the echo nearest to the clicked distance (echo data on),
        /// else marks the clicked point; the mark is drawn by DrawInfoOfPoint.
        /// </summary>
        private void ShowInfoOfPoint(int x, int y)
        {
            // The click point is kept, so DrawInfoOfPoint can draw a mark even when no echo is
            // found.
            iYPositionOfInfo = y;
            iXPositionOfLastEcho = x;
            bInfoOfPointIsVisible = true;
            // Pixel to distance over the shown range, e.g. range 0..20, a picture 400 wide and x
            // 100 give 5.
            float fDist = fStartXShow + x * (fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width;
            int iNearest = -1;
            double dBest = double.MaxValue;
            // Without a shot, or with echo data off, no echo is searched and iNearest stays -1,
            // which means a plain point mark.
            if (es != null && bEchoDataActive)
            {
                if (context.Plattform == "P3")
                {
                    // The echo list is kept in a field, because DrawInfoOfPoint later looks up the
                    // selected id in it.
                    edtP3 = es.GetItemData((int)EchoShot.EchoShotItems.EchosP3) as EchosDataP3;
                    // Only echoes strictly inside the shown range count; when two echoes are
                    // equally near, the first one wins, because the test is strict.
                    if (edtP3 != null && edtP3.EchoDatenP3 != null)
                        foreach (EchoDataElementP3 e in edtP3.EchoDatenP3)
                            if (e.Ort > fStartXShow && e.Ort < fEndXShow && Math.Abs(e.Ort - fDist) < dBest)
                            {
                                dBest = Math.Abs(e.Ort - fDist);
                                iNearest = e.IdNr;
                            }
                }
                else
                {
                    edt = es.GetItemData((int)EchoShot.EchoShotItems.Echos) as EchodatenType;
                    // P2 positions are in centimetres, so the range bounds are scaled by 100 and
                    // the position is divided by 100 for the distance.
                    if (edt != null && edt.EchoDatenEK != null)
                        foreach (EchoDataElement e in edt.EchoDatenEK)
                            if (e.OrtKorr > fStartXShow * 100f && e.OrtKorr < fEndXShow * 100f && Math.Abs(e.OrtKorr / 100.0 - fDist) < dBest)
                            {
                                dBest = Math.Abs(e.OrtKorr / 100.0 - fDist);
                                iNearest = e.IdNr;
                            }
                }
            }
            iIdNrOfDataToShow = iNearest;
            // The manager is told only when an echo was found.
            if (iNearest >= 0 && SelectedEchoDataIdNo != null)
                SelectedEchoDataIdNo(iNearest);
            panelBitmapPaint();
        }

        /// <summary>Moves the marked point by iStep pixels (no echo to step to).</summary>
        private void ShowInfoOfPoint(int x, int y, int iStep)
        {
            // The new x is clamped to the picture, e.g. width 400, x 398 and step 5 give 399. The
            // selected echo id stays as it is, and nothing is repainted here.
            int xNew = Math.Max(0, Math.Min(panelBitmap.ClientSize.Width - 1, x + iStep));
            iYPositionOfInfo = y;
            iXPositionOfLastEcho = xNew;
            bInfoOfPointIsVisible = true;
        }

        /// <summary>
        /// The overlay of the picture: at the selected echo (or the marked point) a line with the
        /// distance and, for a point, the amplitude there.
        /// </summary>
        private Image DrawInfoOfPoint()
        {
            // Each call makes a new bitmap, owned by the caller; it stays empty while no point is
            // marked or the range is empty.
            Bitmap bmp = new Bitmap(Math.Max(1, panelBitmap.Width), Math.Max(1, panelBitmap.Height));
            if (!bInfoOfPointIsVisible || fEndXShow <= fStartXShow)
                return bmp;
            double dDist = fStartXShow + iXPositionOfLastEcho * (fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width;
            string txt = null;
            // A selected echo sets the distance and the text from its own data instead of from the
            // clicked pixel.
            if (iIdNrOfDataToShow >= 0)
            {
                if (context.Plattform == "P3" && edtP3 != null && edtP3.EchoDatenP3 != null)
                {
                    foreach (EchoDataElementP3 e in edtP3.EchoDatenP3)
                        if (e.IdNr == iIdNrOfDataToShow)
                        {
                            dDist = e.Ort;
                            txt = ToShowUnit(e.Ort).ToString("0.000") + " " + unitNames.Unit(iUnitId) + "\n" + e.Amplitude.ToString("0.0") + " " + labelY.Text;
                        }
                }
                else if (edt != null && edt.EchoDatenEK != null)
                {
                    foreach (EchoDataElement e in edt.EchoDatenEK)
                        if (e.IdNr == iIdNrOfDataToShow)
                        {
                            dDist = e.OrtKorr / 100.0;
                            txt = ToShowUnit(dDist).ToString("0.000") + " " + unitNames.Unit(iUnitId) + "\n" + e.AmpNorm + " " + labelY.Text;
                        }
                }
            }
            if (txt == null)
            {
                // The amplitude comes from the pixel row, with fEndYShow at the top: range 0..100,
                // height 200 and y 50 give 100 - 50*100/200 = 75.
                double dAmp = fEndYShow - iYPositionOfInfo * (fEndYShow - fStartYShow) / panelBitmap.ClientSize.Height;
                txt = ToShowUnit(dDist).ToString("0.000") + " " + unitNames.Unit(iUnitId) + "\n" + dAmp.ToString("0.00") + " " + labelY.Text;
            }
            // The x is worked out again from the distance and stored back, so after a zoom or
            // scroll the mark follows the echo or distance rather than the old pixel.
            int x = (int)((dDist - fStartXShow) * panelBitmap.ClientSize.Width / (fEndXShow - fStartXShow));
            iXPositionOfLastEcho = x;
            CurveViewShared.DrawInfoMark(bmp, x, iYPositionOfInfo, txt, labelX.Font, textRenderingHint);
            return bmp;
        }

        /// <summary>Shot number and track bar follow the manager's index.</summary>
        private void ShowShotPosition()
        {
            CurveViewShared.ShowShotPosition(GetCurrentIndex, GetNumberOfShots, tbShotNr, trackBarSelectShotNr, iTrackBarMin, bMBDownOnTB1);
        }

        private void ToggleCurve(ref bool bActive, MenuItem mi, Action<bool> selected)
        {
            // The flag is passed by ref, so the caller's own field flips. The menu check follows,
            // the delegate is told, and the picture is rebuilt.
            bActive = !bActive;
            mi.Checked = bActive;
            if (selected != null)
                selected(bActive);
            getBitmap();
            // The focus passes the picture panel and ends on buttonKeyControls.
            panelBitmap.Focus();
            buttonKeyControls.Focus();
        }

        #endregion

        #region playback

        private void btRecord2_Click(object sender, EventArgs e)
        {
            if (StartRecord != null)
                StartRecord();
        }

        private void btStop_Click(object sender, EventArgs e)
        {
            // Stop ends a replay and, only while recording, the recording as well.
            timerPlay.Stop();
            if (bRecordOn && StopRecord != null)
                StopRecord();
            btStop.Enabled = btStop2.Enabled = false;
            btPlay.Enabled = btPlay2.Enabled = true;
            btRecord2.Enabled = true;
        }

        /// <summary>Replays the shots from the shown one on, at the speed of the speed menu.</summary>
        private void btPlay_Click(object sender, EventArgs e)
        {
            // Replay needs at least two shots.
            if (GetNumberOfShots == null || GetNumberOfShots() < 2)
                return;
            // When the last shot is shown, the replay starts over at the first.
            if (GetCurrentIndex != null && GetCurrentIndex() >= GetNumberOfShots() - 1 && FirstShot != null)
                FirstShot();
            timerPlay.Start();
            btPlay.Enabled = btPlay2.Enabled = false;
            btRecord2.Enabled = false;
            btStop.Enabled = btStop2.Enabled = true;
        }

        private void timerPlay_Tick(object sender, EventArgs e)
        {
            // If NextShot returns false, or there is no delegate, the replay stops the same way as
            // with the Stop button.
            if (NextShot == null || !NextShot())
                btStop_Click(sender, e);
            ShowShotPosition();
        }

        private void btFirst_Click(object sender, EventArgs e)
        {
            if (FirstShot != null) FirstShot();
            ShowShotPosition();
        }

        private void btPrev_Click(object sender, EventArgs e)
        {
            if (PreviousShot != null) PreviousShot();
            ShowShotPosition();
        }

        private void btNext_Click(object sender, EventArgs e)
        {
            if (NextShot != null) NextShot();
            ShowShotPosition();
        }

        private void btLast_Click(object sender, EventArgs e)
        {
            if (LastShot != null) LastShot();
            ShowShotPosition();
        }

        /// <summary>A double click lets the shot number be typed; Enter goes there.</summary>
        private void tbShotNr_DoubleClick(object sender, EventArgs e)
        {
            tbShotNr.ReadOnly = false;
            // The number is shown one-based, so index 0 appears as 1.
            tbShotNr.Text = GetCurrentIndex != null ? (GetCurrentIndex() + 1).ToString() : "";
            tbShotNr.SelectAll();
        }

        private void tbShotNr_KeyPress(object sender, KeyPressEventArgs e)
        {
            CurveViewShared.ShotNrKeyPress(e, tbShotNr, GetNumberOfShots, SetCurrentIndex, ShowShotPosition, panelBitmap, buttonKeyControls);
        }

        /// <summary>While the slider is dragged only the number follows; the shot is loaded on release.</summary>
        private void trackBarSelectShotNr_Scroll(object sender, EventArgs e)
        {
            // The slider is one-based, so value 1 is index 0. A mouse drag only updates the text;
            // a keyboard scroll loads the shot at once.
            int n = GetNumberOfShots != null ? GetNumberOfShots() : 0;
            tbShotNr.Text = trackBarSelectShotNr.Value.ToString() + " / " + n.ToString();
            if (!bMBDownOnTB1 && SetCurrentIndex != null)
                SetCurrentIndex(trackBarSelectShotNr.Value - 1);
        }

        private void trackBarSelectShotNr_MouseDown(object sender, MouseEventArgs e)
        {
            bMBDownOnTB1 = true;
            // The position is remembered, so moves that do not change it leave the tool tip alone.
            pMosuePosition = e.Location;
        }

        private void trackBarSelectShotNr_MouseMove(object sender, MouseEventArgs e)
        {
            if (bMBDownOnTB1 && e.Location != pMosuePosition)
            {
                pMosuePosition = e.Location;
                lblToolTip.Text = tbShotNr.Text;
            }
        }

        private void trackBarSelectShotNr_MouseUp(object sender, MouseEventArgs e)
        {
            bMBDownOnTB1 = false;
            // The released position is loaded only if it differs from the manager's index, so a
            // click without moving loads nothing again.
            if (SetCurrentIndex != null && GetCurrentIndex != null && GetCurrentIndex() != trackBarSelectShotNr.Value - 1)
                SetCurrentIndex(trackBarSelectShotNr.Value - 1);
            ShowShotPosition();
        }

        private void miSpeedSlow_Click(object sender, EventArgs e)
        {
            SetPlaySpeed(1);
        }

        private void miSpeedMedium_Click(object sender, EventArgs e)
        {
            SetPlaySpeed(2);
        }

        private void miSpeedFast_Click(object sender, EventArgs e)
        {
            SetPlaySpeed(3);
        }

        /// <summary>Holds the shown curves as a second layer to compare with the next shots.</summary>
        private void cbHold_CheckedChanged(object sender, EventArgs e)
        {
            // Holding keeps a reference to the shown shot together with its curve mask;
            // unchecking, or checking with no shot, clears both.
            if (cbHold.Checked && es != null)
            {
                esSaved = es;
                iSavedCurvesShows = ActiveCurveTypes();
            }
            else
            {
                esSaved = null;
                iSavedCurvesShows = 0;
            }
            getBitmap();
        }

        private void cbHold_Click(object sender, EventArgs e)
        {
            panelBitmap.Focus();
            buttonKeyControls.Focus();
        }

        #endregion

        #region menus

        private void miFileNew_Click(object sender, EventArgs e)
        {
            if (NewFile == null)
                return;
            // An empty or null name from the delegate leaves everything as it is.
            string s = NewFile();
            if (!string.IsNullOrEmpty(s))
            {
                bNewFile = true;
                FileName = s;
            }
        }

        private void miFileOpen_Click(object sender, EventArgs e)
        {
            if (OpenFile == null)
                return;
            string s = OpenFile();
            if (string.IsNullOrEmpty(s))
                return;
            // The order is: name set, listeners told, then the current shot loaded and its
            // position shown.
            bNewFile = true;
            FileName = s;
            if (NewFileLoaded != null)
                NewFileLoaded(s);
            if (GetCurrentShot != null)
                SetEchoShot(GetCurrentShot());
            ShowShotPosition();
        }

        private void miFileSaveAs_Click(object sender, EventArgs e)
        {
            if (SaveFile == null)
                return;
            string s = SaveFile();
            if (!string.IsNullOrEmpty(s))
                FileName = s;
        }

        private void miFilePrint_Click(object sender, EventArgs e)
        {
            PrintCurrentView();
        }

        private void miEchoCurveAct_Click(object sender, EventArgs e)
        {
            ToggleCurve(ref bEchoCurveActive, miEchoCurveAct, b => { if (EchoCurveSelected != null) EchoCurveSelected(b); });
        }

        private void miDetectionCurveAct_Click(object sender, EventArgs e)
        {
            ToggleCurve(ref bDetectionCurveActive, miDetectionCurveAct, b => { if (DetectionCurveSelected != null) DetectionCurveSelected(b); });
        }

        private void miErrorCurveAct_Click(object sender, EventArgs e)
        {
            ToggleCurve(ref bErrorCurveActive, miErrorCurveAct, b => { if (ErrorCurveSelected != null) ErrorCurveSelected(b); });
        }

        private void miEchoCurveLog_Click(object sender, EventArgs e)
        {
            ToggleCurve(ref bEchoCurveLogActive, miEchoCurveLog, b => { if (EchoCurveLogSelected != null) EchoCurveLogSelected(b); });
        }

        private void miRawCurveAct_Click(object sender, EventArgs e)
        {
            ToggleCurve(ref bRawCurveActive, miRawCurveAct, b => { if (RawCurveSelected != null) RawCurveSelected(b); });
        }

        private void miEchoCurveComparison_Click(object sender, EventArgs e)
        {
            ToggleCurve(ref bEchoCurveComparisonActive, miEchoCurveComparison, b => { if (EchoCurveComparisonSelected != null) EchoCurveComparisonSelected(b); });
        }

        private void miOverfill_Click(object sender, EventArgs e)
        {
            ToggleCurve(ref bOverfillActive, miOverfill, b => { if (OverfillSelected != null) OverfillSelected(b); });
        }

        private void miFocusArea_Click(object sender, EventArgs e)
        {
            bFocusAreaActive = !bFocusAreaActive;
            miFocusArea.Checked = bFocusAreaActive;
            panelBitmapPaint();
        }

        private void miOptionsHighres_Click(object sender, EventArgs e)
        {
            miOptionsHighres.Checked = !miOptionsHighres.Checked;
            // 1 for high resolution, 0 otherwise.
            if (ResolutionChanged != null)
                ResolutionChanged(miOptionsHighres.Checked ? 1 : 0);
        }

        private void miOptionsEchodata_Click(object sender, EventArgs e)
        {
            // Both the echo data listener and the echo table listener hear of the change before
            // the picture is rebuilt.
            bEchoDataActive = !bEchoDataActive;
            miOptionsEchodata.Checked = bEchoDataActive;
            if (EchodataActive != null)
                EchodataActive(bEchoDataActive);
            if (ShowEchoTable != null)
                ShowEchoTable(bEchoDataActive);
            getBitmap();
        }

        private void miOptionsExtended_Click(object sender, EventArgs e)
        {
            miOptionsExtended.Checked = !miOptionsExtended.Checked;
            // The viewer's flag is set before the refresh, so the picture is drawn with it.
            ecv.Extended = miOptionsExtended.Checked;
            if (ExtendedRangeActive != null)
                ExtendedRangeActive(miOptionsExtended.Checked);
            RefreshPicture();
        }

        private void miOptionsLegende_Click(object sender, EventArgs e)
        {
            miOptionsLegende.Checked = !miOptionsLegende.Checked;
            panelBitmapPaint();
        }

        private void miUnitM_Click(object sender, EventArgs e)
        {
            miUnitM.Checked = true;
            miUnitFt.Checked = false;
            // miUnitM uses id 45 and miUnitFt uses 44; the same id goes to UnitId and to
            // UnitChanged.
            UnitId = 45;
            if (UnitChanged != null)
                UnitChanged(45);
            RefreshPicture();
        }

        private void miUnitFt_Click(object sender, EventArgs e)
        {
            miUnitM.Checked = false;
            miUnitFt.Checked = true;
            UnitId = 44;
            if (UnitChanged != null)
                UnitChanged(44);
            RefreshPicture();
        }

        /// <summary>Shows or hides the slider to scroll through the shots.</summary>
        private void miTimeScroll_Click(object sender, EventArgs e)
        {
            miTimeScroll.Checked = !miTimeScroll.Checked;
            trackBarSelectShotNr.Visible = miTimeScroll.Checked;
        }

        /// <summary>The device of the shown curves and where the shot comes from.</summary>
        private void miInfo_Click(object sender, EventArgs e)
        {
            // Without sensor info, the labels are cleared rather than left from an earlier call.
            EchoSensorInfo esi = GetSensorInfo != null ? GetSensorInfo() : null;
            lblInfoDevTagVal.Text = esi != null ? esi.Tag : "";
            lblInfoDevNameVal.Text = esi != null ? esi.DeviceName : "";
            lblInfoDevSnVal.Text = esi != null ? esi.SerialNumber : "";
            // The origin label shows only when the delegate reports the curve as read from the
            // device.
            lblHerkunft.Visible = GetIsEchocurveLoadedFromDevice != null && GetIsEchocurveLoadedFromDevice();
            panelInfo.Visible = true;
            ShowFullFrame(panelInfo);
            panelInfo.BringToFront();
        }

        private void btInfoOK_Click(object sender, EventArgs e)
        {
            panelInfo.Visible = false;
            ResetFrameSize();
            panelBitmap.Focus();
            buttonKeyControls.Focus();
        }

        private void menuItemZoomSettings_Click(object sender, EventArgs e)
        {
            ZoomSettings();
        }

        private void btZoomsettingsCancel_Click(object sender, EventArgs e)
        {
            panelZoomsettings.Visible = false;
            ResetFrameSize();
        }

        /// <summary>Shows the typed range; a range that is empty or not a number is not taken.</summary>
        private void btZoomsettingsOK_Click(object sender, EventArgs e)
        {
            // The helper receives the four range fields by ref; when it returns false, the panel
            // stays open and nothing is redrawn.
            if (!CurveViewShared.ReadZoomSettings(tbZoomsettingsDistanceFrom, tbZoomsettingsDistanceTo, tbZoomsettingsAmplitudeFrom, tbZoomsettingsAmplitudeTo,
                iUnitId, ref fStartXShow, ref fEndXShow, ref fStartYShow, ref fEndYShow))
                return;
            panelZoomsettings.Visible = false;
            ResetFrameSize();
            // The size is worked out before the picture is rebuilt.
            calcBitmapSize();
            getBitmap();
        }

        private void timerShowContextMenu_Tick(object sender, EventArgs e)
        {
            // One-shot timer: it stops on its first tick and opens the menu at the current mouse
            // position only if bContextmenu is still set at that moment.
            timerShowContextMenu.Stop();
            if (bContextmenu)
                cmPanelBitmap.Show(panelBitmap, panelBitmap.PointToClient(Control.MousePosition));
            bContextmenu = false;
        }

        private void timerNoDblClick_Tick(object sender, EventArgs e)
        {
            // One-shot: clears bNoDblClick once its interval has passed.
            timerNoDblClick.Stop();
            bNoDblClick = false;
        }

        #endregion

        #region layout and axes

        private void panelX_Paint(object sender, PaintEventArgs e)
        {
            // The axis panels paint only their cached image; nothing is drawn until the image
            // exists.
            if (imgX != null) e.Graphics.DrawImage(imgX, 0, 0);
        }

        private void panelY_Paint(object sender, PaintEventArgs e)
        {
            if (imgY != null) e.Graphics.DrawImage(imgY, 0, 0);
        }

        private void panelY2_Paint(object sender, PaintEventArgs e)
        {
            if (imgY2 != null) e.Graphics.DrawImage(imgY2, 0, 0);
        }

        private void panelDist_Paint(object sender, PaintEventArgs e)
        {
            if (imgDist != null) e.Graphics.DrawImage(imgDist, 0, 0);
        }

        private void panelBitmap_Resize(object sender, EventArgs e)
        {
            // No rebuild before the viewer exists or while painting is held back by bNoPaintNow.
            if (ecv == null || bNoPaintNow)
                return;
            // The panel's old Graphics is disposed before a new one is made from its handle.
            if (gr != null)
                gr.Dispose();
            gr = Graphics.FromHwnd(panelBitmap.Handle);
            calcBitmapSize();
            getBitmap();
        }

        /// <summary>Places the picture and the controls around it by the designer offsets.</summary>
        private void CurveView_Resize(object sender, EventArgs e)
        {
            // The designer offsets are added to the control size, e.g. Width 600 and an offset of
            // -80 give 520; Math.Max keeps each size at least 1. The other controls are placed
            // relative to the picture's edges, so the picture must be placed first.
            panelBitmap.SetBounds(iOffPanelBitmapLeft, iOffPanelBitmapTop,
                Math.Max(1, Width + iOffPanelBitmapWidth), Math.Max(1, Height + iOffPanelBitmapHeight));
            int l = panelBitmap.Left, t = panelBitmap.Top, r = panelBitmap.Right, b = panelBitmap.Bottom;
            int w = panelBitmap.Width, h = panelBitmap.Height;
            trackBarSelectShotNr.SetBounds(l + iOffTrackBarSeletShotNrLeft, trackBarSelectShotNr.Top, w + iOffTrackBarSeletShotNrWidth, trackBarSelectShotNr.Height);
            labelY.Location = new Point(l + iOffLabelYLeft, t + iOffLabelYTop);
            panelDist.SetBounds(l + iOffPanelDistLeft, t + iOffPanelDistTop, w + iOffPanelDistWidth, panelDist.Height);
            labelY2.Location = new Point(r + iOffLabelY2Left, t + iOffLabelY2Top);
            vScrollBar1.SetBounds(l + iOffVScrollBar1Left, t + iOffVScrollBar1Top, vScrollBar1.Width, h + iOffVScrollBar1Height);
            panelY.SetBounds(l + iOffPanelYLeft, t + iOffPanelYTop, panelY.Width, h + iOffPanelYHeight);
            panelY2.SetBounds(r + iOffPanelY2Left, t + iOffPanelY2Top, panelY2.Width, h + iOffPanelY2Height);
            panelX.SetBounds(l + iOffPanelXLeft, b + iOffPanelXTop, w + iOffPanelXWidth, panelX.Height);
            labelX.Location = new Point(r + iOffLabelXLeft, b + iOffLabelXTop);
            hScrollBar1.SetBounds(l + iOffHScrollBar1Left, b + iOffHScrollBar1Top, w + iOffHScrollBar1Width, hScrollBar1.Height);
        }

        private void CurveView_VisibleChanged(object sender, EventArgs e)
        {
            // Hiding stops a replay; showing lays the controls out again and redraws once a viewer
            // exists.
            if (!Visible)
            {
                timerPlay.Stop();
                return;
            }
            CurveView_Resize(sender, e);
            if (ecv != null)
                RefreshPicture();
        }

        /// <summary>A scroll bar shown or hidden by the paint changes the layout, not the picture.</summary>
        private void scrollBars_VisibleChanged(object sender, EventArgs e)
        {
            // The layout is redone and the bitmap rebuilt; as in panelBitmap_Resize, bNoPaintNow
            // holds back the rebuild.
            CurveView_Resize(sender, e);
            if (!bNoPaintNow && ecv != null)
                getBitmap();
        }

        #endregion
    }
}
