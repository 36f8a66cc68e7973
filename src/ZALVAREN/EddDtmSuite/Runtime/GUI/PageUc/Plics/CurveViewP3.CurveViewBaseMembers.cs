/*
 * Implements the part of CurveViewP3 that its owner calls, plus the handlers fired by its designer
 * controls. The owner pushes sensor info, shots, manager state and saved settings in. The view
 * pulls counts, indices, names and comments through null-checked delegate fields and pushes user
 * choices back the same way. Three ranges are shared state: Pic (the shot's range), Show (visible)
 * and Back (rendered). Most changes end in calcBitmapSize and getBitmap; changes to the selected
 * echo or marked point only repaint via panelBitmapPaint, and nothing renders before the viewer
 * has sensor info.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// CurveViewP3: the members of ICurveViewBase and the designer handlers (playback, menus,
    /// curve panels, zoom settings, info of point, layout).
    /// </summary>
    public partial class CurveViewP3 : UserControl, ICurveViewBase, IMessageFilter
    {
        /// <summary>Unit names as the curve viewer writes them on its axes.</summary>
        private static readonly UnitList unitNames = new UnitList(2);
        /// <summary>
        /// Empty until a file is opened or saved; PrintCurrentView passes only its name part.
        /// </summary>
        private string fileName = "";

        #region ICurveViewBase properties

        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                // The label text is rebuilt with the localized prefix; Path.GetFileName drops the
                // folder part of the path.
                lblFileText = sFilenameName + ": " + Path.GetFileName(value);
            }
        }

        /// <summary>Progress of a running upload in percent; 0 hides the progress bars.</summary>
        public int Progress
        {
            set
            {
                // Write-only. Any value above 0 shows both progress panels, and 0 or less hides
                // them; Refresh repaints them at once instead of waiting for the next paint
                // message.
                progress = value;
                panelProgress.Visible = panelProgress2.Visible = value > 0;
                panelProgress.Refresh();
                panelProgress2.Refresh();
            }
        }

        public double ShowDistanceBegin
        {
            get { return fStartXShow; }
            // The Show range is stored as float, so a double set here may read back slightly
            // different. Setting it does not redraw; RefreshPicture does.
            set { fStartXShow = (float)value; }
        }

        public double ShowDistanceEnd
        {
            get { return fEndXShow; }
            set { fEndXShow = (float)value; }
        }

        public double ShowAmplitudeBegin
        {
            get { return fStartYShow; }
            set { fStartYShow = (float)value; }
        }

        public double ShowAmplitudeEnd
        {
            get { return fEndYShow; }
            set { fEndYShow = (float)value; }
        }

        public string ShowDistanceUnit
        {
            // The units are whatever the axis labels show.
            get { return labelX.Text; }
        }

        public string ShowAmplitudeUnit
        {
            get { return labelY.Text; }
        }

        public TextProvider Dictionary
        {
            set { dictionary = value; }
        }

        public DtmContext Context
        {
            set { context = value; }
        }

        public Font Fnt
        {
            get { return fnt; }
            set { fnt = value; }
        }

        public Color BarColor
        {
            get { return barCol; }
            set { barCol = value; }
        }

        public Color TextColor
        {
            get { return textCol; }
            set { textCol = value; }
        }

        public int UnitId
        {
            get { return iUnitId; }
            set
            {
                iUnitId = value;
                // 45 is the id the m menu entry sets and 44 the ft one, as in the unit menu
                // handlers and ToShowUnit; any other id unchecks both entries.
                miUnitM.Checked = value == 45;
                miUnitFt.Checked = value == 44;
                // The viewer may not exist yet when the unit is set, so it is updated only when
                // present.
                if (ecv != null)
                    ecv.ShowUnit = value;
            }
        }

        /// <summary>Set when a new file starts: its first shot shows its whole range.</summary>
        public bool BNewFile
        {
            // Read and cleared by SetEchoShot, so only the next shot shows the whole range.
            set { bNewFile = value; }
        }

        public HelpProvider helpProvider
        {
            get { return hp; }
            set { hp = value; }
        }

        #endregion

        #region ICurveViewBase methods

        public void RefreshPicture()
        {
            // calcBitmapSize must come first so the rendered Back range is the shown one.
            calcBitmapSize();
            getBitmap();
        }

        public void SetSelectedEchoDataIdNo(int iIdNo)
        {
            // A negative id hides the info mark. Only the overlay is repainted; the curve layers
            // are not rendered again.
            iIdNrOfDataToShow = iIdNo;
            bInfoOfPointIsVisible = iIdNo >= 0;
            panelBitmapPaint();
        }

        public void SetSensorInfo(EchoSensorInfo esiNew)
        {
            SetSensorInfo(esiNew, false);
        }

        /// <summary>
        /// Takes the sensor's ranges and curve set; with new echo data its standard curves are
        /// switched on.
        /// </summary>
        public void SetSensorInfo(EchoSensorInfo esiNew, bool bNewEchodata)
        {
            // A null sensor info is ignored; the viewer ecv must already exist, as it is used here
            // without a check.
            if (esiNew == null)
                return;
            // The viewer gets the sensor first, then the view's own fields are set from it, and
            // everything is drawn again.
            ecv.SetSensorInfo(esiNew);
            SetDataFromSensorInfo(esiNew, bNewEchodata);
            RefreshPicture();
        }

        /// <summary>
        /// Shows a shot: its measuring range becomes the picture range (the whole range for the
        /// first shot of a new file, or while the first curve sets the zoom), date and shot
        /// number are updated.
        /// </summary>
        public void SetEchoShot(EchoShot esNew)
        {
            // The shot is stored before the null check, so a null shot clears es (PrintCurrentView
            // then does nothing) but leaves the picture as it is.
            es = esNew;
            if (es == null)
                return;
            ecv.SetData(es);
            // The as casts give null for a missing item or one of another type; the echo
            // selection, overlay and print code all check edtP3 and its array for null.
            edtP3 = es.GetItemData((int)EchoShot.EchoShotItems.EchosP3) as EchosDataP3;
            edtFalseSigP3 = es.GetItemData((int)EchoShot.EchoShotItems.FalseSignalsP3) as FalseSignalsDataP3;
            // A negative start keeps the previous picture start.
            if (es.MB_Start >= 0)
                fStartXPic = (float)es.MB_Start;
            // The end item must be a boxed double, since unboxing to double throws for any other
            // type. It is taken only if it differs from 1.0 by more than 0.01: 1.005 is ignored,
            // while 12.5 becomes the new picture end.
            object end = es.GetItemData((int)EchoShot.EchoShotItems.MB_Ende);
            if (end != null && Math.Abs((double)end - 1.0) > 0.01)
                fEndXPic = (float)(double)end;
            // Both flags are cleared here, so only the first shot after a new file, or before the
            // first curve, resets the zoom; later shots keep the user's range.
            if (bNewFile || bUnzoomToFirstCurve)
            {
                fStartXShow = fStartXPic;
                fEndXShow = fEndXPic;
                bNewFile = false;
                bUnzoomToFirstCurve = false;
            }
            // DateValue is an OLE Automation date, shown in the current culture's format.
            lblDatum.Text = DateTime.FromOADate(es.DateValue).ToString();
            ShowShotPosition();
            // A shown shot enables the menu entries that need data.
            ShowContextMenuWithData(true);
            RefreshPicture();
        }

        /// <summary>Stops the timers and frees the pictures before the view is dropped.</summary>
        public void Release()
        {
            // Stopping all four timers first keeps their ticks from touching the images freed
            // below.
            timerPlay.Stop();
            timerToolTip.Stop();
            timerShowContextMenu.Stop();
            timerNoDblClick.Stop();
            replaceImage(ref img, null);
            replaceImage(ref imgGrid, null);
            replaceImage(ref imgSaved, null);
            replaceImage(ref imgBitmap, null);
            // The paint Graphics is disposed and cleared, so a later resize creates a new one.
            if (gr != null)
            {
                gr.Dispose();
                gr = null;
            }
        }

        /// <summary>
        /// Keeps the manager's state; while recording only Stop works, playing needs more than
        /// one shot.
        /// </summary>
        public void NewState(EchoManager.States state, EchoManager.ServiceRecordStates serviceState, bool bShotLoadedFromFile)
        {
            managerState = state;
            managerServiceState = serviceState;
            bShotFromFile = bShotLoadedFromFile;
            // Both the manager's recording and the service recording count as recording.
            bRecordOn = state == EchoManager.States.Recording || serviceState == EchoManager.ServiceRecordStates.Recording;
            // Short-circuiting calls GetNumberOfShots only when the delegate is set. Example:
            // state not Disabled, 5 shots, no recording and no playback gives enabled Play and
            // step buttons and a disabled Stop. While recording, only Stop is enabled and there is
            // no navigation.
            bool bShots = state != EchoManager.States.Disabled && GetNumberOfShots != null && GetNumberOfShots() > 1;
            btStop.Enabled = bRecordOn || timerPlay.Enabled;
            btPlay.Enabled = !bRecordOn && !timerPlay.Enabled && bShots;
            btFirst.Enabled = btPrev.Enabled = btNext.Enabled = btLast.Enabled = !bRecordOn && bShots;
            trackBarSelectShotNr.Enabled = !bRecordOn && bShots;
            tbShotNr.Enabled = !bRecordOn;
            miFile.Enabled = !bRecordOn;
            // The origin label shows only for shots not loaded from a file.
            lblHerkunft.Visible = !bShotLoadedFromFile;
        }

        /// <summary>Takes back ranges, curves, hold shot, view and options saved by SaveSettings.</summary>
        public void RestoreSettings(ViewerSettings vs)
        {
            if (vs == null)
                return;
            // A rectangle without positive width counts as not saved, and the current range stays.
            // As the start distance is Left and the end is Right, an end not above the start is
            // skipped: 2 to 10 is taken, 10 to 2 is not.
            if (vs.Pic.Width > 0)
            {
                fStartXPic = vs.Pic.Left; fEndXPic = vs.Pic.Right;
                fStartYPic = vs.Pic.Top; fEndYPic = vs.Pic.Bottom;
            }
            if (vs.Show.Width > 0)
            {
                fStartXShow = vs.Show.Left; fEndXShow = vs.Show.Right;
                fStartYShow = vs.Show.Top; fEndYShow = vs.Show.Bottom;
                // A restored shown range also keeps the first curve from unzooming the view.
                bUnzoomToFirstCurve = false;
            }
            if (vs.Back.Width > 0)
            {
                fStartXBack = vs.Back.Left; fEndXBack = vs.Back.Right;
                fStartYBack = vs.Back.Top; fEndYBack = vs.Back.Bottom;
            }
            // A zero mask keeps the current curve flags.
            if (vs.SelectedCurves != 0)
                SetActiveCurveTypes(vs.SelectedCurves);
            iIdNrOfDataToShow = vs.SelectedEchoInfoId;
            iXPositionOfLastEcho = vs.SelectedEchoInfoPosition;
            esSaved = vs.HoldShot;
            iSavedCurvesShows = vs.SelectedHoldCurves;
            cbHold.Checked = esSaved != null;
            bOptionsHighresActive = vs.HiResolution;
            bEchoDataTableVisible = vs.EchoData;
            bOptionsExtendedActive = vs.Extended;
            bOptionsLegendeActive = vs.Legende;
            bOpenWithStoersignalausblendung = vs.OpenWithStoersignalausblendung;
            RadioButton[] views = ViewRadioButtons();
            // Only an index inside the array checks a button; -1, saved when none was checked,
            // checks none.
            if (vs.RadioButtonViewIndexChecked >= 0 && vs.RadioButtonViewIndexChecked < views.Length)
                views[vs.RadioButtonViewIndexChecked].Checked = true;
            // The check boxes are set from the restored flags.
            SetCheckBoxesChecked();
            // Playback starts if it ran when saved; a running timer is not stopped otherwise.
            if (vs.PlayTimerRuns)
                timerPlay.Start();
            RefreshPicture();
        }

        /// <summary>Hands the view's state with the given note to the manager.</summary>
        public void SaveSettings(string s)
        {
            ViewerSettings vs = new ViewerSettings();
            // FromLTRB stores the start amplitude as Top and the end as Bottom, and
            // RestoreSettings reads them back the same way.
            vs.Show = RectangleF.FromLTRB(fStartXShow, fStartYShow, fEndXShow, fEndYShow);
            vs.Back = RectangleF.FromLTRB(fStartXBack, fStartYBack, fEndXBack, fEndYBack);
            vs.Pic = RectangleF.FromLTRB(fStartXPic, fStartYPic, fEndXPic, fEndYPic);
            // -1 when the view cannot ask for the index.
            vs.CurrentCurveId = GetCurrentIndex != null ? GetCurrentIndex() : -1;
            vs.SelectedEchoInfoId = iIdNrOfDataToShow;
            vs.SelectedEchoInfoPosition = iXPositionOfLastEcho;
            vs.HoldShot = esSaved;
            // The saved mask holds the P3 curve bits, whatever the platform.
            vs.SelectedCurves = ActiveCurveTypes();
            vs.SelectedHoldCurves = iSavedCurvesShows;
            vs.PlayTimerRuns = timerPlay.Enabled;
            vs.HiResolution = bOptionsHighresActive;
            vs.EchoData = bEchoDataTableVisible;
            vs.Extended = bOptionsExtendedActive;
            vs.Legende = bOptionsLegendeActive;
            vs.OpenWithStoersignalausblendung = bOpenWithStoersignalausblendung;
            // FindIndex gives -1 when no view button is checked; otherwise the index follows the
            // order of ViewRadioButtons.
            vs.RadioButtonViewIndexChecked = Array.FindIndex(ViewRadioButtons(), rb => rb.Checked);
            // ServiceMode is true only while a service recording runs.
            vs.ServiceMode = managerServiceState == EchoManager.ServiceRecordStates.Recording;
            vs.Note = s;
            if (SetSettingsToManager != null)
                SetSettingsToManager(vs);
        }

        /// <summary>1 slow, 2 medium, 3 fast replay.</summary>
        public void SetPlaySpeed(int iSpeed)
        {
            // Intervals are in milliseconds: 1 gives 1000, 2 gives 500, and every other value, 3
            // included, gives 100. The owner learns the speed number, not the interval.
            timerPlay.Interval = iSpeed == 1 ? 1000 : iSpeed == 2 ? 500 : 100;
            if (NewSpeed != null)
                NewSpeed(iSpeed);
        }

        public void SetLocalizedText()
        {
            // Without a dictionary no text changes and nothing is redrawn.
            if (dictionary == null)
                return;
            sEchoCurveName = dictionary.Text("2807");
            sDetektionCurveName = dictionary.Text("2806");
            sFalseSignalCurveName = dictionary.Text("178");
            checkBoxCurveSel1.Text = sEchoCurveName;
            checkBoxCurveSel2.Text = sDetektionCurveName;
            checkBoxCurveSel3.Text = sFalseSignalCurveName;
            miFilePrint.Text = dictionary.Text("29010");
            menuItemZoomSettings.Text = lblZoomsettings.Text = dictionary.Text("29521");
            miUnit.Text = dictionary.Text("devA_sId_381");
            btZoomsettingsCancel.Text = dictionary.Text("12");
            btZoomsettingsOK.Text = btInfoOK.Text = dictionary.Text("5");
            // The log echo curve and SIL names are passed as they stand; this method does not set
            // them.
            ecv.SetCurvesName(sEchoCurveName, sDetektionCurveName, sFalseSignalCurveName, sLogEchoCurveName, sSilFunctionTestWithMedium, sSilFunctionTestWithoutMedium);
            // Context must be set before this call, as its DtmPath is read here without a check.
            dockedDialogCurveSelectAnchor.Init(dictionary.Text("6412"), Path.Combine(context.DtmPath, "icons\\performance.ico"));
            dockedDialogCurveOptionsAnchor.Init(dictionary.Text("3419"), Path.Combine(context.DtmPath, "icons\\otheroptions.ico"));
            RefreshPicture();
        }

        /// <summary>Shows the false signal curve with the echo curve.</summary>
        public void ShowFalseSignal()
        {
            // Setting Checked in code raises no Click event, so checkBoxCurveSel1_Click does not
            // run; the flag, the box and the owner are set here by hand.
            bErrorCurveActive = true;
            checkBoxCurveSel3.Checked = true;
            if (ErrorCurveSelected != null)
                ErrorCurveSelected(true);
            // The picture is rendered for the current Back range, without calcBitmapSize.
            getBitmap();
        }

        public void SetStartOptions()
        {
            SetStartOptions(bOpenWithStoersignalausblendung);
        }

        /// <summary>
        /// The curves a new view starts with: the echo curve, with bStoersignal also the false
        /// signal curve; the whole picture is shown.
        /// </summary>
        public void SetStartOptions(bool bStoersignal)
        {
            // Stored for SaveSettings and for the parameterless overload.
            bOpenWithStoersignalausblendung = bStoersignal;
            // With a Flex80 the echo curve is left off; setVisibleControls hides its box for these
            // sensors.
            if (!helper.IsFlex80)
            {
                bEchoCurveActive = true;
                if (EchoCurveSelected != null)
                    EchoCurveSelected(true);
            }
            SetCheckBoxesChecked();
            if (bStoersignal)
                ShowFalseSignal();
            // The 100 percent button's handler runs as if clicked, with this view as sender.
            bt100Percent_Click(this, EventArgs.Empty);
        }

        /// <summary>Hands the printable picture with the echo tables of the shot to the owner.</summary>
        public void PrintCurrentView()
        {
            // Nothing is printed without a print handler or a shown shot.
            if (PrintDocument == null || es == null)
                return;
            // The arrays start with no rows and with 7 or 4 columns. EchodataTablesP3 replaces
            // them through ref and gets ToShowUnit for the distances.
            string[,] echodata = new string[0, 7];
            string[,] stoerEchodata = new string[0, 4];
            CurveViewShared.EchodataTablesP3(edtP3, edtFalseSigP3, ToShowUnit, ref echodata, ref stoerEchodata);
            PrintDetails details = CurveViewShared.DetailsOf(GetSensorInfo != null ? GetSensorInfo() : null);
            // The bitmap is disposed as soon as the print handler returns.
            using (Bitmap bmp = BuildCurvesForPrinting())
                PrintDocument(bmp, lblDatum.Text, Path.GetFileName(fileName), tbShotNr.Text, echodata, stoerEchodata,
                    GetComment != null ? GetComment() : "", details);
        }

        /// <summary>Opens the zoom settings with the shown range in the shown units.</summary>
        public void ZoomSettings()
        {
            // Distances are shown in the display unit with three decimals; amplitudes are
            // unconverted, with two decimals.
            tbZoomsettingsDistanceFrom.Text = ToShowUnit(fStartXShow).ToString("0.000");
            tbZoomsettingsDistanceTo.Text = ToShowUnit(fEndXShow).ToString("0.000");
            tbZoomsettingsAmplitudeFrom.Text = fStartYShow.ToString("0.00");
            tbZoomsettingsAmplitudeTo.Text = fEndYShow.ToString("0.00");
            lblZoomsettingsDistanceFromUnit.Text = lblZoomsettingsDistanceToUnit.Text = unitNames.Unit(iUnitId);
            lblZoomsettingsAmplitudeFromUnit.Text = lblZoomsettingsAmplitudeToUnit.Text = labelY.Text;
            panelZoomsettings.Visible = true;
            // ShowFullFrame moves or shrinks the panel if it would leave the view; ResetFrameSize
            // undoes this when the panel closes.
            ShowFullFrame(panelZoomsettings);
            panelZoomsettings.BringToFront();
        }

        /// <summary>
        /// The arrow keys on the hidden key button move the selected echo to its neighbour (or the
        /// marked point by a pixel).
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            // For a key-down message WParam holds the virtual key code; the mask keeps only the
            // key code bits.
            Keys keyData = (Keys)(int)m.WParam & Keys.KeyCode;
            // Returning false lets every other message and key go on as usual.
            if (m.Msg != WM_KEYDOWN || (keyData != Keys.Left && keyData != Keys.Right))
                return false;
            try
            {
                // Only key presses sent to the hidden key button are taken.
                if (m.HWnd != buttonKeyControls.Handle)
                    return false;
                int iStep = keyData == Keys.Left ? -1 : 1;
                bool bFound = false;
                if (edtP3 != null && edtP3.EchoDatenP3 != null)
                {
                    // Example: echoes with ids 3, 7 and 9, with 7 selected; Right selects 9 if its
                    // distance lies strictly inside the shown range. At either end, or when the
                    // neighbour is outside the range, the selection stays, yet bFound is still
                    // set, so the marked point does not move either.
                    for (int i = 0; i < edtP3.EchoDatenP3.Length; i++)
                    {
                        if (edtP3.EchoDatenP3[i].IdNr != iIdNrOfDataToShow)
                            continue;
                        int iNext = i + iStep;
                        if (iNext >= 0 && iNext < edtP3.EchoDatenP3.Length
                            && edtP3.EchoDatenP3[iNext].Ort > fStartXShow && edtP3.EchoDatenP3[iNext].Ort < fEndXShow)
                            iIdNrOfDataToShow = edtP3.EchoDatenP3[iNext].IdNr;
                        bFound = true;
                        break;
                    }
                }
                // With no selected echo in the data, the marked point moves one pixel; that
                // overload does not paint, the paint below does.
                if (!bFound)
                    ShowInfoOfPoint(iXPositionOfLastEcho, iYPositionOfInfo, iStep);
                else if (SelectedEchoDataIdNo != null)
                    SelectedEchoDataIdNo(iIdNrOfDataToShow);
                panelBitmapPaint();
                // True consumes the key, so the button does not also handle it.
                return true;
            }
            catch (Exception ex)
            {
                // A failure is written to the debug output and the key passed on.
                Debug.WriteLine("PreFilterMessage Error: " + ex.Message, "CurveViewP3");
            }
            return false;
        }

        #endregion

        #region helpers

        private double ToShowUnit(double dMeter)
        {
            // Distances are kept in id 45 and converted only for display.
            return iUnitId == 45 ? dMeter : UnitConversionTable.ConvertUnit(dMeter, 45, iUnitId, null);
        }

        private RadioButton[] ViewRadioButtons()
        {
            // The order is the index that SaveSettings stores and RestoreSettings reads; changing
            // it remaps saved views.
            return new RadioButton[] { radioButtonViewBasic, radioButtonViewPos, radioButtonViewNeg, radioButtonViewError, radioButtonViewFree };
        }

        /// <summary>The curve bits of the shown curves, as getBitmap passes them to the viewer.</summary>
        private int ActiveCurveTypes()
        {
            // Each flag is a different power of two, so the sum equals a bitwise OR and
            // SetActiveCurveTypes can split it again. Example: the echo and false signal curves
            // give 16384 + 32768 = 49152. The bits stay clear of the 33554432 echo data bit and of
            // the 256 to 2048 bits that getBitmap uses on other platforms.
            int curves = 0;
            if (bEchoCurveActive) curves += 16384;
            if (bDetectionCurveActive) curves += 8192;
            if (bErrorCurveActive) curves += 32768;
            if (bRawCurveActive) curves += 4096;
            if (bEchoCurveComparisonActive) curves += 65536;
            if (bOverfillActive) curves += 131072;
            if (bRawCurveVoltActive) curves += 1048576;
            if (bBaselineCurveActive) curves += 2097152;
            if (bDifferenceBaselineCurveActive) curves += 4194304;
            if (bDetectionCurveVoltPosActive) curves += 8388608;
            if (bDetectionCurveVoltNegActive) curves += 16777216;
            if (bSilFunctionTestWithMediumActive) curves += 67108864;
            if (bSilFunctionTestWithoutMediumActive) curves += 134217728;
            return curves;
        }

        private void SetActiveCurveTypes(int curves)
        {
            // Every flag is written, so bits absent from the mask switch their curves off.
            bEchoCurveActive = (curves & 16384) != 0;
            bDetectionCurveActive = (curves & 8192) != 0;
            bErrorCurveActive = (curves & 32768) != 0;
            bRawCurveActive = (curves & 4096) != 0;
            bEchoCurveComparisonActive = (curves & 65536) != 0;
            bOverfillActive = (curves & 131072) != 0;
            bRawCurveVoltActive = (curves & 1048576) != 0;
            bBaselineCurveActive = (curves & 2097152) != 0;
            bDifferenceBaselineCurveActive = (curves & 4194304) != 0;
            bDetectionCurveVoltPosActive = (curves & 8388608) != 0;
            bDetectionCurveVoltNegActive = (curves & 16777216) != 0;
            bSilFunctionTestWithMediumActive = (curves & 67108864) != 0;
            bSilFunctionTestWithoutMediumActive = (curves & 134217728) != 0;
        }

        /// <summary>The curve and option check boxes show the view's flags.</summary>
        private void SetCheckBoxesChecked()
        {
            // Setting Checked in code raises no Click, so the owner is not told and nothing is
            // redrawn.
            checkBoxCurveSel1.Checked = bEchoCurveActive;
            checkBoxCurveSel2.Checked = bDetectionCurveActive;
            checkBoxCurveSel3.Checked = bErrorCurveActive;
            checkBoxCurveSel4.Checked = bRawCurveActive;
            checkBoxCurveSel5.Checked = bOverfillActive;
            checkBoxCurveSel6.Checked = bSilFunctionTestWithMediumActive;
            checkBoxCurveSel7.Checked = bSilFunctionTestWithoutMediumActive;
            checkBoxCurveSelComp.Checked = bEchoCurveComparisonActive;
            checkBoxCurveOpt1.Checked = bOptionsHighresActive;
            checkBoxCurveOpt2.Checked = bEchoDataTableVisible;
            checkBoxCurveOpt3.Checked = bOptionsExtendedActive;
            checkBoxCurveOpt4.Checked = bOptionsLegendeActive;
            checkBoxCurveOpt5.Checked = bFocusAreaActive;
        }

        /// <summary>
        /// The curves and controls each mode offers: Flex sensors choose a view instead of dB
        /// curves, the storage view loads from the device, the comparison view only shows.
        /// </summary>
        private void setVisibleControls()
        {
            // Example for a sensor that is no Flex80 and has no SIL test: in storage mode only the
            // echo curve and comparison boxes show; in comparison mode boxes 1 to 4 show, while
            // box 5 and the comparison box are hidden. A Flex80 loses boxes 1 to 5 and the
            // comparison box in every mode.
            bool bStorage = eCurveViewMode == CurveViewEvents.CurveViewMode.DTM_Storage;
            bool bComparison = eCurveViewMode == CurveViewEvents.CurveViewMode.DTM_Comparison;
            bCheckBoxCurveSel1Visible = !helper.IsFlex80;
            bCheckBoxCurveSel2Visible = !helper.IsFlex80 && !bStorage;
            bCheckBoxCurveSel3Visible = !helper.IsFlex80 && !bStorage;
            bCheckBoxCurveSel4Visible = !helper.IsFlex80 && !bStorage;
            bCheckBoxCurveSel5Visible = !helper.IsFlex80 && !bStorage && !bComparison;
            bCheckBoxCurveSel6Visible = helper.IsSilFunctrionTestAvailable && !bStorage && !bComparison;
            bCheckBoxCurveSel7Visible = helper.IsSilFunctrionTestAvailable && !bStorage && !bComparison;
            bCheckBoxCurveSelCompVisible = !helper.IsFlex80 && !bComparison;
            // The visibility is also kept in fields, as the curve anchor's hover handler reads
            // bCheckBoxCurveSelCompVisible.
            checkBoxCurveSel1.Visible = bCheckBoxCurveSel1Visible;
            checkBoxCurveSel2.Visible = bCheckBoxCurveSel2Visible;
            checkBoxCurveSel3.Visible = bCheckBoxCurveSel3Visible;
            checkBoxCurveSel4.Visible = bCheckBoxCurveSel4Visible;
            checkBoxCurveSel5.Visible = bCheckBoxCurveSel5Visible;
            checkBoxCurveSel6.Visible = bCheckBoxCurveSel6Visible;
            checkBoxCurveSel7.Visible = bCheckBoxCurveSel7Visible;
            checkBoxCurveSelComp.Visible = bCheckBoxCurveSelCompVisible;
            miLoadFromDevice.Visible = panelBtLoad.Visible = bStorage;
            miFile.Visible = !bComparison;
            miInfo.Visible = !bComparison;
            miTimeScroll.Visible = !bComparison;
            panel2.Visible = panelPlayStop.Visible = !bComparison;
            cbHold.Visible = !bComparison;
            // Only the multi viewer starts with the data entries enabled; other modes enable them
            // with the first shot in SetEchoShot.
            ShowContextMenuWithData(eCurveViewMode == CurveViewEvents.CurveViewMode.MultiViewer);
        }

        /// <summary>Menu entries that need a shown curve are enabled only with data.</summary>
        private void ShowContextMenuWithData(bool bWithData)
        {
            miFileSaveAs.Enabled = bWithData;
            miFilePrint.Enabled = bWithData;
            miInfo.Enabled = bWithData;
            menuItemUnZoom.Enabled = bWithData;
            menuItemZoomSettings.Enabled = bWithData;
        }

        private void hideDockedPanels()
        {
            panelCurveSelectView.Visible = false;
            panelCurveSelectComp.Visible = false;
            panelCurveSelectCurve.Visible = false;
            panelCurveOptions.Visible = false;
        }

        /// <summary>
        /// A click on the picture selects the echo nearest to the clicked distance, else marks
        /// the clicked point; the mark is drawn by DrawInfoOfPoint.
        /// </summary>
        private void ShowInfoOfPoint(int x, int y)
        {
            iYPositionOfInfo = y;
            iXPositionOfLastEcho = x;
            bInfoOfPointIsVisible = true;
            // Pixels map linearly onto the shown range: with 0 to 10 shown on a panel 500 wide, x
            // = 125 gives 2.5.
            double dDist = fStartXShow + x * (fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width;
            int iNearest = -1;
            double dBest = double.MaxValue;
            if (edtP3 != null && edtP3.EchoDatenP3 != null)
                foreach (EchoDataElementP3 e in edtP3.EchoDatenP3)
                    if (e.Ort > fStartXShow && e.Ort < fEndXShow && Math.Abs(e.Ort - dDist) < dBest)
                    {
                        dBest = Math.Abs(e.Ort - dDist);
                        iNearest = e.IdNr;
                    }
            // -1 when no echo qualifies; the overlay then marks the clicked point.
            iIdNrOfDataToShow = iNearest;
            // The owner hears only of an echo actually selected.
            if (iNearest >= 0 && SelectedEchoDataIdNo != null)
                SelectedEchoDataIdNo(iNearest);
            panelBitmapPaint();
        }

        /// <summary>Moves the marked point by iStep pixels (no echo to step to).</summary>
        private void ShowInfoOfPoint(int x, int y, int iStep)
        {
            iYPositionOfInfo = y;
            // The new position is held inside 0 to width - 1.
            iXPositionOfLastEcho = Math.Max(0, Math.Min(panelBitmap.ClientSize.Width - 1, x + iStep));
            bInfoOfPointIsVisible = true;
        }

        /// <summary>
        /// The overlay of the picture: at the selected echo (or the marked point) a line with the
        /// distance and the amplitude.
        /// </summary>
        private Image DrawInfoOfPoint()
        {
            // Both sizes are at least 1, as a bitmap cannot have zero size. The blank bitmap is
            // returned when nothing is marked or the shown range is empty, which also keeps the
            // divisions below from dividing by zero.
            Bitmap bmp = new Bitmap(Math.Max(1, panelBitmap.Width), Math.Max(1, panelBitmap.Height));
            if (!bInfoOfPointIsVisible || fEndXShow <= fStartXShow)
                return bmp;
            double dDist = fStartXShow + iXPositionOfLastEcho * (fEndXShow - fStartXShow) / panelBitmap.ClientSize.Width;
            // The y axis runs downwards, so y = 0 is the end amplitude; with 0 to 100 shown on a
            // panel 200 high, y = 50 gives 75.
            double dAmp = fEndYShow - iYPositionOfInfo * (fEndYShow - fStartYShow) / panelBitmap.ClientSize.Height;
            // A selected echo replaces the pointed values by its own distance and amplitude; with
            // duplicate ids the last one wins.
            if (iIdNrOfDataToShow >= 0 && edtP3 != null && edtP3.EchoDatenP3 != null)
                foreach (EchoDataElementP3 e in edtP3.EchoDatenP3)
                    if (e.IdNr == iIdNrOfDataToShow)
                    {
                        dDist = e.Ort;
                        dAmp = e.Amplitude;
                    }
            string txt = ToShowUnit(dDist).ToString("0.000") + " " + unitNames.Unit(iUnitId) + "\n" + dAmp.ToString("0.00") + " " + labelY.Text;
            int x = (int)((dDist - fStartXShow) * panelBitmap.ClientSize.Width / (fEndXShow - fStartXShow));
            // The pixel is computed back from the distance and stored, so keyboard stepping starts
            // from the selected echo's position.
            iXPositionOfLastEcho = x;
            CurveViewShared.DrawInfoMark(bmp, x, iYPositionOfInfo, txt, labelX.Font, textRenderingHint);
            return bmp;
        }

        /// <summary>Shot number and track bar follow the manager's index.</summary>
        private void ShowShotPosition()
        {
            CurveViewShared.ShowShotPosition(GetCurrentIndex, GetNumberOfShots, tbShotNr, trackBarSelectShotNr, iTrackBarMin, bMBDownOnTB1);
        }

        /// <summary>
        /// Extends the client range of a popup panel that does not fit, until ResetFrameSize.
        /// </summary>
        private void ShowFullFrame(Panel p)
        {
            // The former bounds are kept in rectFrame. pFrame stays null when the panel fits, so
            // ResetFrameSize then changes nothing; only one panel is tracked at a time.
            pFrame = null;
            rectFrame = new Rectangle(p.Location, p.Size);
            if (p.Bottom > ClientRectangle.Bottom)
            {
                pFrame = p;
                // Example: a view 400 high and a panel at 300 that is 200 high overhang by 100,
                // which is less than its top, so the panel moves up to 200. A panel taller than
                // the view goes to the top, is cut to the view's height and scrolls; the 20 extra
                // pixels make room for the vertical scroll bar.
                int i = p.Bottom - ClientRectangle.Bottom;
                if (i < p.Top) p.Top -= i;
                else
                {
                    p.Top = 0;
                    p.AutoScrollMinSize = p.Size;
                    p.Width += 20;
                    p.Height = ClientRectangle.Height;
                    p.AutoScroll = true;
                }
            }
            if (p.Right > ClientRectangle.Right)
            {
                pFrame = p;
                // A panel overhanging the right edge moves left by the overhang.
                p.Left -= p.Right - ClientRectangle.Right;
            }
        }

        private void ResetFrameSize()
        {
            if (pFrame != null)
            {
                pFrame.Location = rectFrame.Location;
                pFrame.Size = rectFrame.Size;
                // AutoScroll goes off again, while AutoScrollMinSize stays as set.
                pFrame.AutoScroll = false;
                pFrame = null;
            }
        }

        #endregion

        #region playback

        private void btStop_Click(object sender, EventArgs e)
        {
            timerPlay.Stop();
            // Stop ends a recording only while one runs.
            if (bRecordOn && StopRecord != null)
                StopRecord();
            btStop.Enabled = false;
            btPlay.Enabled = true;
        }

        /// <summary>Replays the shots from the shown one on.</summary>
        private void btPlay_Click(object sender, EventArgs e)
        {
            if (GetNumberOfShots == null || GetNumberOfShots() < 2)
                return;
            // At the last shot, playback starts again from the first.
            if (GetCurrentIndex != null && GetCurrentIndex() >= GetNumberOfShots() - 1 && FirstShot != null)
                FirstShot();
            timerPlay.Start();
            btPlay.Enabled = false;
            btStop.Enabled = true;
        }

        private void timerPlay_Tick(object sender, EventArgs e)
        {
            // Playback ends when there is no next shot or no way to ask for one.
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
            // The field shows the one-based shot number, the index plus one.
            tbShotNr.Text = GetCurrentIndex != null ? (GetCurrentIndex() + 1).ToString() : "";
            tbShotNr.SelectAll();
        }

        private void tbShotNr_KeyPress(object sender, KeyPressEventArgs e)
        {
            CurveViewShared.ShotNrKeyPress(e, tbShotNr, GetNumberOfShots, SetCurrentIndex, ShowShotPosition, buttonKeyControls);
        }

        /// <summary>While the slider is dragged only the number follows; the shot is loaded on release.</summary>
        private void trackBarSelectShotNr_Scroll(object sender, EventArgs e)
        {
            int n = GetNumberOfShots != null ? GetNumberOfShots() : 0;
            // The slider is one-based, so its value minus one is the index.
            tbShotNr.Text = trackBarSelectShotNr.Value.ToString() + " / " + n.ToString();
            // While the mouse holds the slider only the text follows; keyboard moves load the shot
            // at once.
            if (!bMBDownOnTB1 && SetCurrentIndex != null)
                SetCurrentIndex(trackBarSelectShotNr.Value - 1);
        }

        private void trackBarSelectShotNr_MouseDown(object sender, MouseEventArgs e)
        {
            bMBDownOnTB1 = true;
            // Remembered so that the move handler reacts only to real movement.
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
            // On release the shot is loaded only if the slider ends on another shot.
            if (SetCurrentIndex != null && GetCurrentIndex != null && GetCurrentIndex() != trackBarSelectShotNr.Value - 1)
                SetCurrentIndex(trackBarSelectShotNr.Value - 1);
            ShowShotPosition();
        }

        /// <summary>Holds the shown curves as a second layer to compare with the next shots.</summary>
        private void cbHold_CheckedChanged(object sender, EventArgs e)
        {
            // Holding needs a live shot; the held curves keep the mask they had when held.
            if (cbHold.Checked && es != null)
            {
                esSaved = es;
                iSavedCurvesShows = ActiveCurveTypes();
            }
            else
            {
                cbHold.Checked = false;
                esSaved = null;
                iSavedCurvesShows = 0;
            }
            getBitmap();
            // Focus returns to the hidden key button so the arrow keys work again.
            buttonKeyControls.Focus();
        }

        #endregion

        #region menus and panels

        private void miFileOpen_Click(object sender, EventArgs e)
        {
            if (OpenFile == null)
                return;
            string s = OpenFile();
            // An empty or null path means no file was chosen.
            if (string.IsNullOrEmpty(s))
                return;
            // Set before SetEchoShot so the file's first shot shows its whole range; the owner
            // hears of the file before the view asks for its shot.
            bNewFile = true;
            FileName = s;
            if (NewFileLoaded != null)
                NewFileLoaded(s);
            if (GetCurrentShot != null)
                SetEchoShot(GetCurrentShot());
        }

        private void miFileSaveAs_Click(object sender, EventArgs e)
        {
            if (SaveFile == null)
                return;
            string s = SaveFile();
            // A cancelled save keeps the old name.
            if (!string.IsNullOrEmpty(s))
                FileName = s;
        }

        private void miFilePrint_Click(object sender, EventArgs e)
        {
            PrintCurrentView();
        }

        private void miLoadFromDevice_Click(object sender, EventArgs e)
        {
            if (GetSavedCurvesFromDevice != null)
                GetSavedCurvesFromDevice();
        }

        private void miUnitM_Click(object sender, EventArgs e)
        {
            // The UnitId setter updates the menu checks and the viewer; then the owner is told and
            // the picture redrawn.
            UnitId = 45;
            if (UnitChanged != null)
                UnitChanged(45);
            RefreshPicture();
        }

        private void miUnitFt_Click(object sender, EventArgs e)
        {
            UnitId = 44;
            if (UnitChanged != null)
                UnitChanged(44);
            RefreshPicture();
        }

        /// <summary>Shows or hides the slider to scroll through the shots.</summary>
        private void miTimeScroll_Click(object sender, EventArgs e)
        {
            miTimeScroll.Checked = !miTimeScroll.Checked;
            // The slider's visibility follows the menu check.
            trackBarSelectShotNr.Visible = miTimeScroll.Checked;
        }

        /// <summary>The device of the shown curves.</summary>
        private void miInfo_Click(object sender, EventArgs e)
        {
            // Without sensor info the labels are emptied.
            EchoSensorInfo esi = GetSensorInfo != null ? GetSensorInfo() : null;
            lblInfoDevTagVal.Text = esi != null ? esi.Tag : "";
            lblInfoDevNameVal.Text = esi != null ? esi.DeviceName : "";
            lblInfoDevSnVal.Text = esi != null ? esi.SerialNumber : "";
            panelInfo.Visible = true;
            ShowFullFrame(panelInfo);
            panelInfo.BringToFront();
        }

        private void btInfoOK_Click(object sender, EventArgs e)
        {
            panelInfo.Visible = false;
            ResetFrameSize();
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
            // ReadZoomSettings writes the Show fields by reference; when it fails, the panel stays
            // open for correction.
            if (!CurveViewShared.ReadZoomSettings(tbZoomsettingsDistanceFrom, tbZoomsettingsDistanceTo, tbZoomsettingsAmplitudeFrom, tbZoomsettingsAmplitudeTo,
                iUnitId, ref fStartXShow, ref fEndXShow, ref fStartYShow, ref fEndYShow))
                return;
            panelZoomsettings.Visible = false;
            ResetFrameSize();
            // The Back range is reset to the new shown range before rendering.
            calcBitmapSize();
            getBitmap();
        }

        private void timerShowContextMenu_Tick(object sender, EventArgs e)
        {
            timerShowContextMenu.Stop();
            // The menu opens at the mouse position only if bContextmenu is still set when the
            // one-shot timer fires; the flag is cleared either way.
            if (bContextmenu)
                cmPanelBitmap.Show(panelBitmap, panelBitmap.PointToClient(Control.MousePosition));
            bContextmenu = false;
        }

        private void timerNoDblClick_Tick(object sender, EventArgs e)
        {
            timerNoDblClick.Stop();
            // bNoDblClick is cleared once the timer's interval has passed.
            bNoDblClick = false;
        }

        /// <summary>Hovering an anchor opens its panels beside it; the other anchor's panels close.</summary>
        private void dockedDialogCurveSelectAnchor_MouseHover(object sender, EventArgs e)
        {
            hideDockedPanels();
            // Panels stack downwards from the anchor's top and end at its left edge; with a Flex80
            // the view panel comes first and the curve panel starts at its bottom.
            int top = dockedDialogCurveSelectAnchor.Top;
            if (helper.IsFlex80)
            {
                panelCurveSelectView.Location = new Point(dockedDialogCurveSelectAnchor.Left - panelCurveSelectView.Width, top);
                panelCurveSelectView.Visible = true;
                panelCurveSelectView.BringToFront();
                top = panelCurveSelectView.Bottom;
            }
            panelCurveSelectCurve.Location = new Point(dockedDialogCurveSelectAnchor.Left - panelCurveSelectCurve.Width, top);
            panelCurveSelectCurve.Visible = true;
            panelCurveSelectCurve.BringToFront();
            // The comparison panel appears below the curve panel only in modes where its box is
            // visible.
            if (bCheckBoxCurveSelCompVisible)
            {
                panelCurveSelectComp.Location = new Point(panelCurveSelectCurve.Left, panelCurveSelectCurve.Bottom);
                panelCurveSelectComp.Visible = true;
                panelCurveSelectComp.BringToFront();
            }
        }

        private void dockedDialogCurveOptionsAnchor_MouseHover(object sender, EventArgs e)
        {
            hideDockedPanels();
            panelCurveOptions.Location = new Point(dockedDialogCurveOptionsAnchor.Left - panelCurveOptions.Width, dockedDialogCurveOptionsAnchor.Top);
            panelCurveOptions.Visible = true;
            panelCurveOptions.BringToFront();
        }

        /// <summary>
        /// The views of the Flex curves: basic (raw curve and baseline), positive product echos,
        /// negative probe end, false signals (with the difference curve); "free" lets the curve
        /// boxes choose.
        /// </summary>
        private void radioButtonView_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            // Unchecking a button raises CheckedChanged too; only the newly checked button acts.
            if (!rb.Checked)
                return;
            string view = (string)rb.Tag;
            bool bFree = view == "Free";
            if (!bFree)
            {
                // Each fixed view turns on the raw volt curve: Basic adds the baseline, Error adds
                // the baseline and the difference curve, and Pos and Neg add the matching
                // detection curve. Free leaves all flags as they are.
                bRawCurveVoltActive = true;
                bBaselineCurveActive = view == "Basic" || view == "Error";
                bDifferenceBaselineCurveActive = view == "Error";
                bDetectionCurveVoltPosActive = view == "Pos";
                bDetectionCurveVoltNegActive = view == "Neg";
            }
            // The curve boxes can be used only in the free view.
            foreach (Control c in panelCurveSelectCurve.Controls)
                c.Enabled = bFree;
            SetCheckBoxesChecked();
            if (RawCurveVoltCurveSelected != null) RawCurveVoltCurveSelected(bRawCurveVoltActive);
            if (BaselineCurveSelected != null) BaselineCurveSelected(bBaselineCurveActive);
            if (DifferenceBaselineCurveSelected != null) DifferenceBaselineCurveSelected(bDifferenceBaselineCurveActive);
            // One callback covers both detection volt curves and is true if either is on.
            if (DetectionVoltCurveSelected != null) DetectionVoltCurveSelected(bDetectionCurveVoltPosActive || bDetectionCurveVoltNegActive);
            calcBitmapSize();
            getBitmap();
        }

        #endregion

        #region layout and axes

        private void panelX_Paint(object sender, PaintEventArgs e)
        {
            if (imgX != null) e.Graphics.DrawImage(imgX, 0, 0);
        }

        private void panelY_Paint(object sender, PaintEventArgs e)
        {
            if (imgY != null) e.Graphics.DrawImage(imgY, 0, 0);
        }

        private void panelDist_Paint(object sender, PaintEventArgs e)
        {
            if (imgDist != null) e.Graphics.DrawImage(imgDist, 0, 0);
        }

        private void panelProgress_Paint(object sender, PaintEventArgs e)
        {
            // Without a set font, the control's own font is used.
            CurveViewShared.PaintProgress(panelProgress, e, progress, barCol, textCol, fnt ?? Font);
        }

        private void panelProgress2_Paint(object sender, PaintEventArgs e)
        {
            CurveViewShared.PaintProgress(panelProgress2, e, progress, barCol, textCol, fnt ?? Font);
        }

        /// <summary>A click beside the picture closes the open curve panels.</summary>
        private void panelX_MouseDown(object sender, MouseEventArgs e)
        {
            hideDockedPanels();
        }

        private void panelY_MouseDown(object sender, MouseEventArgs e)
        {
            hideDockedPanels();
        }

        private void panelDist_MouseDown(object sender, MouseEventArgs e)
        {
            hideDockedPanels();
        }

        private void CurveViewP3_MouseDown(object sender, MouseEventArgs e)
        {
            hideDockedPanels();
        }

        private void panelBitmap_Resize(object sender, EventArgs e)
        {
            // Nothing is done before the viewer exists or while bNoPaintNow is set.
            if (ecv == null || bNoPaintNow)
                return;
            // The Graphics for the panel is made again after each resize, and the old one is
            // disposed.
            if (gr != null)
                gr.Dispose();
            gr = Graphics.FromHwnd(panelBitmap.Handle);
            calcBitmapSize();
            getBitmap();
        }

        /// <summary>Places the picture and the controls around it by the designer offsets.</summary>
        private void CurveViewP3_Resize(object sender, EventArgs e)
        {
            // The designer offsets are added to the view's size; Math.Max keeps the picture at
            // least one pixel wide and high.
            panelBitmap.SetBounds(iOffPanelBitmapLeft, iOffPanelBitmapTop,
                Math.Max(1, Width + iOffPanelBitmapWidth), Math.Max(1, Height + iOffPanelBitmapHeight));
            // Every other control is placed from the picture panel's bounds, so the panel must be
            // placed first.
            int l = panelBitmap.Left, t = panelBitmap.Top, r = panelBitmap.Right, b = panelBitmap.Bottom;
            int w = panelBitmap.Width, h = panelBitmap.Height;
            trackBarSelectShotNr.SetBounds(l + iOffTrackBarSeletShotNrLeft, trackBarSelectShotNr.Top, w + iOffTrackBarSeletShotNrWidth, trackBarSelectShotNr.Height);
            labelY.Location = new Point(l + iOffLabelYLeft, t + iOffLabelYTop);
            panelDist.SetBounds(l + iOffPanelDistLeft, t + iOffPanelDistTop, w + iOffPanelDistWidth, panelDist.Height);
            vScrollBar1.SetBounds(l + iOffVScrollBar1Left, t + iOffVScrollBar1Top, vScrollBar1.Width, h + iOffVScrollBar1Height);
            panelY.SetBounds(l + iOffPanelYLeft, t + iOffPanelYTop, panelY.Width, h + iOffPanelYHeight);
            panelX.SetBounds(l + iOffPanelXLeft, b + iOffPanelXTop, w + iOffPanelXWidth, panelX.Height);
            labelX.Location = new Point(r + iOffLabelXLeft, b + iOffLabelXTop);
            hScrollBar1.SetBounds(l + iOffHScrollBar1Left, b + iOffHScrollBar1Top, w + iOffHScrollBar1Width, hScrollBar1.Height);
        }

        private void CurveViewP3_VisibleChanged(object sender, EventArgs e)
        {
            // A hidden view stops playback and closes its panels.
            if (!Visible)
            {
                timerPlay.Stop();
                hideDockedPanels();
                return;
            }
            // On showing, the layout is redone before drawing, as the size may have changed while
            // hidden.
            CurveViewP3_Resize(sender, e);
            if (ecv != null)
                RefreshPicture();
        }

        /// <summary>A scroll bar shown or hidden by the paint changes the layout, not the picture.</summary>
        private void scrollBars_VisibleChanged(object sender, EventArgs e)
        {
            CurveViewP3_Resize(sender, e);
            // Redraws only when painting is allowed and the viewer exists.
            if (!bNoPaintNow && ecv != null)
                getBitmap();
        }

        #endregion
    }
}
