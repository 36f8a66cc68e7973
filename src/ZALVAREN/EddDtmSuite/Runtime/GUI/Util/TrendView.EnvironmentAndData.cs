/*
 * Binds the trend viewer to a device and a trend. It also handles curve selection, read progress,
 * the NAMUR status symbol, the frame and the menu commands. SetEnv has to run first: it stores
 * device data, context and dictionary, resolves the method set, builds arg and passes the context
 * on to curveViewer and trendManager. NewTrendData gives a trend to curveViewer, chooses curves 1
 * and 2, and resets the Show, Back and Pic copies of every axis limit to the data's full span. It
 * then redraws through showZoomedArea. The radio button handlers and the hide button change the
 * chosen curves and their axis ranges. The menu handlers fetch the trend from trendManager to
 * load, show info and print.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public partial class TrendView : System.Windows.Forms.UserControl
    {
        /// <summary>icon files of the NAMUR states, indexed by DtmMethodsBase.StatusIconId</summary>
        private static readonly string[] namurIconFiles = { "device diagnosis passiv.ico", "device ok.ico",
            "device maintenance required.ico", "device off specification.ico", "device failure.ico", "device under test.ico" };

        #region environment and data
        /// <summary>The device the trend belongs to; the curve viewer and the manager get it too.</summary>
        public void SetEnv(InstanceVariables devData, Parameters parList, DtmContext context, TextProvider dictionary)
        {
            this.devData = devData;
            this.parList = parList;
            this.context = context;
            this.dictionary = dictionary;
            // With no context, func keeps its earlier value, and SetStatusSymbolText then has no
            // method set to ask.
            if (context != null)
                func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // arg is rebuilt on every call, even when context is null.
            arg = new DtmMethodArgument(devData, context, dictionary);
            curveViewer.Context = context;
            curveViewer.Dictionary = dictionary;
            // The manager is optional; without one, only the viewer gets the environment.
            if (trendManager != null)
                trendManager.SetEnv(devData, parList, context, dictionary);
        }

        /// <summary>The texts of the menus and dialogs from the text provider given by SetEnv.</summary>
        public void SetLocalizedText()
        {
            // Before SetEnv, all texts keep their designer values.
            if (dictionary == null)
                return;
            miFile.Text = dictionary.Text("6344");
            miPrint.Text = dictionary.Text("29010");
            miZoomSettings.Text = lblZoomsettings.Text = dictionary.Text("29521");
            // Chained assignment: buttons with the same role in different dialogs share one text.
            btZoomsettingsOK.Text = btInfoOK.Text = btLoadOK.Text = btLoadOKNoData.Text = dictionary.Text("5");
            btZoomsettingsCancel.Text = btLoadCancel.Text = btLoadCancelNoData.Text = dictionary.Text("12");
            lblZoomsettingsDate.Text = lblLoadDatum1.Text = lblLoadDatum2.Text = dictionary.Text("29036");
            lblZoomsettingsTime.Text = lblLoadTime1.Text = lblLoadTime2.Text = dictionary.Text("6285");
            lblLoadCurveSelect.Text = dictionary.Text("6412");
        }

        /// <summary>The time (OLE Automation date) of the marked point; setting it moves the marker and shows its values.</summary>
        public double SelectedTime
        {
            get { return dDateOfShowPoint; }
            set
            {
                dDateOfShowPoint = value;
                // Without a trend there are no values to show; the marker is drawn once one is loaded.
                if (bTrenWithData)
                    ShowValuesOfSavedTime();
                // The bitmap is redrawn even when there is no trend data.
                getBitmap();
            }
        }

        /// <summary>The cursor of the plot outside of zooming and shifting.</summary>
        public new Cursor DefaultCursor
        {
            get { return defaultCursor; }
            // The field and the panel's live cursor are set together, so the panel switches right
            // away.
            set { defaultCursor = panelBitmap.Cursor = value; }
        }

        public void PrintCurrentView()
        {
            // Uses the menu handler, so printing is skipped when PrintDocument is not set or no
            // trend is loaded.
            miPrint_Click(this, EventArgs.Empty);
        }

        public void ZoomSettings()
        {
            miZoomSettings_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows a trend: the curves get the whole recorded span, curve 1 the first value and
        /// curve 2 the second one (if any), unless the user chose others before.
        /// </summary>
        public void NewTrendData(TrendData trendData)
        {
            // A null trend is ignored, and the previous one stays on screen.
            if (trendData == null)
                return;
            curveViewer.SetData(trendData);
            int iCount = trendData.GetCurveCount();
            // Curves are chosen again after a file load, or when a stored number no longer fits;
            // e.g. curve 2 was 3 and the new trend has 2 curves, so the choice resets to curves 0
            // and 1.
            if (bInitCurveMenu || iCurve1Nr < 0 || iCurve1Nr >= iCount || iCurve2Nr >= iCount)
            {
                // -100 marks "no curve"; the code treats any negative number this way.
                iCurve1Nr = iCount > 0 ? 0 : -100;
                iCurve2Nr = iCount > 1 ? 1 : -100;
                initCurveSelect(iCount);
                bInitCurveMenu = false;
            }
            // The second axis is used only when curve 2 is a real curve.
            bCurveOnY2 = iCurve2Nr >= 0;

            // All three copies of each X limit start at the recorded span.
            dStartXShow = dStartXBack = dStartXPic = curveViewer.dMinDate;
            dEndXShow = dEndXBack = dEndXPic = curveViewer.dMaxDate;
            // A span shorter than d10Seconds is widened backwards from the end; a trend with one
            // value has min equal to max date, so the view ends at it.
            if (dEndXShow - dStartXShow < d10Seconds)
                dStartXShow = dStartXBack = dStartXPic = dEndXShow - d10Seconds;
            // With no curves, the Y limits keep their earlier values.
            if (iCurve1Nr >= 0)
            {
                dStartYShow = dStartYBack = dStartYPic = curveViewer.daMinValue[iCurve1Nr];
                dEndYShow = dEndYBack = dEndYPic = curveViewer.daMaxValue[iCurve1Nr];
            }
            if (bCurveOnY2)
            {
                dStartY2Show = dStartY2Back = dStartY2Pic = curveViewer.daMinValue[iCurve2Nr];
                dEndY2Show = dEndY2Back = dEndY2Pic = curveViewer.daMaxValue[iCurve2Nr];
            }

            // An empty trend shows the context menu without its data entries and no date range.
            bTrenWithData = trendData.GetLength() > 0;
            ShowContextMenuWithData(bTrenWithData);
            // Curve 2 can be chosen only when there are at least two curves.
            miCurve2.Visible = iCount > 1;
            miCenterCurve2.Visible = bCurveOnY2;
            if (trendManager != null)
                miFileSave.Enabled = trendManager.AllowSaving();
            lblFile.Text = Path.GetFileName(Filename);
            lblDatum.Text = bTrenWithData ? DateTime.FromOADate(dStartXPic).ToShortDateString() + " - "
                + DateTime.FromOADate(dEndXPic).ToShortDateString() : "";
            setCurveLabels();
            showZoomedArea();
        }

        /// <summary>
        /// Builds one choice per curve into the two selection panels; curve 2 may also be hidden.
        /// The fixed entries of the curve menus give way to the panels.
        /// </summary>
        private void initCurveSelect(int iCount)
        {
            miCurve1.MenuItems.Clear();
            miCurve2.MenuItems.Clear();
            // On the first call the lists don't exist yet, so an empty list stands in and no
            // buttons are removed.
            foreach (RadioButton rb in alRadioButtons1 ?? new System.Collections.ArrayList())
                panelCurve1Select.Controls.Remove(rb);
            foreach (RadioButton rb in alRadioButtons2 ?? new System.Collections.ArrayList())
                panelCurve2Select.Controls.Remove(rb);
            alRadioButtons1 = new System.Collections.ArrayList();
            alRadioButtons2 = new System.Collections.ArrayList();
            // Every curve gets a button in both panels, at the same row.
            for (int i = 0; i < iCount; i++)
            {
                alRadioButtons1.Add(addCurveChoice(panelCurve1Select, i, i == iCurve1Nr));
                alRadioButtons2.Add(addCurveChoice(panelCurve2Select, i, i == iCurve2Nr));
            }
            // 20 pixels per row plus a margin, and panel 2 gets 20 more for the hide button; e.g.
            // 3 curves give heights 70 and 90.
            panelCurve1Select.Height = iCount * 20 + 10;
            panelCurve2Select.Height = iCount * 20 + 30;
            // When there is no curve 2, the hide choice is checked, so the panel shows the current
            // state.
            rb2HideCurve.Checked = iCurve2Nr < 0;
            if (dictionary != null)
                rb2HideCurve.Text = dictionary.Text("2245");
        }

        private RadioButton addCurveChoice(Panel panel, int iCurveNr, bool bChecked)
        {
            RadioButton rb = new RadioButton();
            rb.Text = dictionary != null ? curveViewer.CurveText(iCurveNr, dictionary) : curveViewer.CurveText(iCurveNr);
            rb.Tag = iCurveNr;
            // Row i sits at y = 5 + 20·i, e.g. curve 2 at y 45, which lines up with the panel
            // heights above.
            rb.Location = new Point(6, 5 + iCurveNr * 20);
            rb.Width = panel.Width - 12;
            // Checked is set before the handler is attached, so building the panel does not count
            // as a user choice.
            rb.Checked = bChecked;
            rb.CheckedChanged += new EventHandler(rbCurve_CheckedChanged);
            panel.Controls.Add(rb);
            return rb;
        }

        /// <summary>A curve chosen in a panel becomes curve 1 or 2 with its whole value range.</summary>
        private void rbCurve_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            // CheckedChanged also fires on the button that loses its check; only the newly checked
            // one counts.
            if (!rb.Checked)
                return;
            int iCurveNr = (int)rb.Tag;
            // The panel a button sits in decides whether it sets curve 1 or curve 2.
            if (rb.Parent == panelCurve1Select)
            {
                iCurve1Nr = iCurveNr;
                dStartYShow = dStartYBack = dStartYPic = curveViewer.daMinValue[iCurveNr];
                dEndYShow = dEndYBack = dEndYPic = curveViewer.daMaxValue[iCurveNr];
            }
            else
            {
                iCurve2Nr = iCurveNr;
                // Choosing a curve in panel 2 switches the second axis back on after it was
                // hidden.
                bCurveOnY2 = true;
                dStartY2Show = dStartY2Back = dStartY2Pic = curveViewer.daMinValue[iCurveNr];
                dEndY2Show = dEndY2Back = dEndY2Pic = curveViewer.daMaxValue[iCurveNr];
            }
            miCenterCurve2.Visible = bCurveOnY2;
            setCurveLabels();
            showZoomedArea();
        }

        /// <summary>Axis captions "name [unit]" and the measuring point of each shown curve.</summary>
        private void setCurveLabels()
        {
            labelY.Text = curveCaption(iCurve1Nr);
            // The measuring point text needs the dictionary, so without one it stays empty.
            labelYMst.Text = iCurve1Nr >= 0 && dictionary != null ? curveViewer.ParentText(iCurve1Nr, dictionary) : "";
            labelY2.Text = bCurveOnY2 ? curveCaption(iCurve2Nr) : "";
            labelY2Mst.Text = bCurveOnY2 && dictionary != null ? curveViewer.ParentText(iCurve2Nr, dictionary) : "";
        }

        private string curveCaption(int iCurveNr)
        {
            if (iCurveNr < 0)
                return "";
            string text = dictionary != null ? curveViewer.CurveText(iCurveNr, dictionary) : curveViewer.CurveText(iCurveNr);
            // e.g. curve text "Distance" with unit "m" gives "Distance [m]".
            return text + " [" + curveViewer.CurveUnit(iCurveNr) + "]";
        }

        /// <summary>
        /// Progress of a trend read from the device in percent; the rest time is estimated from
        /// the time taken so far.
        /// </summary>
        public int Progress
        {
            set
            {
                // The start time is taken only on the first positive value after 0, so the
                // estimate spans the whole read.
                if (progress == 0 && value > 0)
                    dtFirstProgressStepTime = DateTime.Now;
                progress = value;
                if (value > 0)
                {
                    // e.g. 20 s taken to reach 25 % gives 0.8 s per percent, and 0.8 × 75 gives a
                    // rest time of 60 s.
                    dSecondsPerPercent = (DateTime.Now - dtFirstProgressStepTime).TotalSeconds / value;
                    tsRestTime = TimeSpan.FromSeconds(dSecondsPerPercent * (100 - value));
                }
                else
                    tsRestTime = TimeSpan.FromSeconds(0);
                panelProgress.Visible = value > 0;
                panelProgress.Invalidate();
            }
        }
        #endregion

        #region status symbol
        /// <summary>
        /// The NAMUR state of the shown point as symbol, with the device status beside it; no
        /// symbol for a point without NAMUR state.
        /// </summary>
        private void SetStatusSymbolText(string sDeviceStatus, string sNamurStatus)
        {
            DtmMethodsBase.StatusIconId icon = DtmMethodsBase.StatusIconId.unvisible;
            // With no method set or an empty NAMUR state, the icon stays unvisible and nothing is
            // shown.
            if (func != null && sNamurStatus != "")
                icon = func.GetNamurStatusIconIndex(arg, sNamurStatus);
            bNamurStatusVisible = icon != DtmMethodsBase.StatusIconId.unvisible;
            if (bNamurStatusVisible)
            {
                // The icon is loaded from the icons folder under DtmPath; if the file is missing,
                // the image is cleared while the label still shows.
                string sIcon = Path.Combine(context.DtmPath, "icons\\" + namurIconFiles[(int)icon]);
                pictureNamurStatus.Image = File.Exists(sIcon) ? new Icon(sIcon).ToBitmap() : null;
                lblNamurStatus.Text = sDeviceStatus;
            }
            lblNamurStatus.Visible = bNamurStatusVisible;
            pictureNamurStatus.Visible = bNamurStatusVisible;
        }
        #endregion

        #region frame, resize and paint
        /// <summary>The frame around the curve area follows the curve panel.</summary>
        private void ResetFrameSize()
        {
            // Starts one pixel left of and above the panel. Since DrawRectangle draws width + 1
            // pixels, the right and bottom edges land one pixel outside the panel too.
            rectFrame = new Rectangle(panelBitmap.Left - 1, panelBitmap.Top - 1, panelBitmap.Width + 1, panelBitmap.Height + 1);
            // Invalidate makes TrendView_Paint draw the new frame.
            Invalidate();
        }

        private void TrendView_Resize(object sender, EventArgs e)
        {
            ResetFrameSize();
        }

        private void TrendView_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawRectangle(Pens.Gray, rectFrame);
        }
        #endregion

        #region menu
        /// <summary>The manager opens a trend file; its data arrives through NewTrendData.</summary>
        private void miFileLoad_Click(object sender, EventArgs e)
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            // The next NewTrendData then chooses the curves again for the new file.
            bInitCurveMenu = true;
            string sFile = trendManager.OpenFile();
            // An empty name means no file was opened: the name, label and event stay unchanged.
            if (sFile != "")
            {
                Filename = sFile;
                lblFile.Text = Path.GetFileName(sFile);
                miFileSave.Enabled = trendManager.AllowSaving();
                // Subscribers learn the new file name; the data itself comes through NewTrendData.
                if (NewFileLoaded != null)
                    NewFileLoaded(Filename);
            }
            SetFocus();
        }

        private void miCurve1_Click(object sender, EventArgs e)
        {
            showCurveSelect(panelCurve1Select, dockedDialogCurve1SelectAnchor, panelCurve2Select);
        }

        private void miCurve2_Click(object sender, EventArgs e)
        {
            showCurveSelect(panelCurve2Select, dockedDialogCurve2SelectAnchor, panelCurve1Select);
        }

        /// <summary>Curve 2 is hidden: the second axis stays empty.</summary>
        private void rb2HideCurve_CheckedChanged(object sender, EventArgs e)
        {
            if (!rb2HideCurve.Checked)
                return;
            // Same "no curve" mark as in NewTrendData.
            iCurve2Nr = -100;
            bCurveOnY2 = false;
            miCenterCurve2.Visible = false;
            setCurveLabels();
            showZoomedArea();
        }

        /// <summary>Reading from the device needs a chosen curve.</summary>
        private void cbLoadCurveSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            btLoadOK.Enabled = cbLoadCurveSelect.SelectedIndex >= 0;
        }

        /// <summary>Device, recording span, number of values and the range of each curve.</summary>
        private void miInfo_Click(object sender, EventArgs e)
        {
            TrendData td;
            // Without a trend, the info panel does not open.
            trendManager.GetTrendCurve(out td);
            if (td == null)
                return;
            lblInfoDevTag.Text = dictionary.Text("6052");
            lblInfoDevTagVal.Text = td.trendSensorInfo.Tag;
            lblInfoDevName.Text = dictionary.Text("28");
            lblInfoDevNameVal.Text = td.trendSensorInfo.DeviceName;
            lblInfoDevSn.Text = dictionary.Text("1099");
            lblInfoDevSnVal.Text = td.trendSensorInfo.SerialNumber;
            lblRecordBegin.Text = dictionary.Text("2140");
            lblRecordBeginVal.Text = DateTime.FromOADate(curveViewer.dMinDate).ToString();
            lblRecordEnd.Text = dictionary.Text("2141");
            lblRecordEndVal.Text = DateTime.FromOADate(curveViewer.dMaxDate).ToString();
            lblInfoNameAll.Text = dictionary.Text("devA_sId_340");
            lblInfoValueAll.Text = td.GetLength().ToString();
            // There are ten label pairs, so curves beyond the tenth are not listed.
            Label[] names = { lblInfoName1, lblInfoName2, lblInfoName3, lblInfoName4, lblInfoName5, lblInfoName6, lblInfoName7, lblInfoName8, lblInfoName9, lblInfoName10 };
            Label[] values = { lblInfoValue1, lblInfoValue2, lblInfoValue3, lblInfoValue4, lblInfoValue5, lblInfoValue6, lblInfoValue7, lblInfoValue8, lblInfoValue9, lblInfoValue10 };
            for (int i = 0; i < names.Length; i++)
            {
                // A pair shows only when the curve exists in both the count and the min list, so a
                // short list cannot index out of range.
                bool bCurve = i < td.GetCurveCount() && i < td.alMinValue.Count;
                names[i].Visible = values[i].Visible = bCurve;
                if (bCurve)
                {
                    names[i].Text = curveViewer.CurveText(i, dictionary);
                    values[i].Text = td.alMinValue[i] + " ... " + td.alMaxValue[i] + " " + curveViewer.CurveUnit(i);
                }
            }
            panelNote.Visible = true;
            panelNote.BringToFront();
        }

        /// <summary>
        /// The host prints the view as shown, with the device data and the curves of the info.
        /// </summary>
        private void miPrint_Click(object sender, EventArgs e)
        {
            if (PrintDocument == null)
                return;
            TrendData td;
            trendManager.GetTrendCurve(out td);
            if (td == null)
                return;
            // A picture of the whole control as it is shown now, menus and labels included.
            Bitmap bmpView = new Bitmap(Width, Height);
            DrawToBitmap(bmpView, new Rectangle(0, 0, Width, Height));
            PrintDetails details = new PrintDetails();
            details.DeviceName = td.trendSensorInfo.DeviceName;
            details.DeviceTag = td.trendSensorInfo.Tag;
            details.SerialNr = td.trendSensorInfo.SerialNumber;
            details.RecordDtmVersion = td.deviceTrendInfo.DtmVersion;
            details.RecordStartAt = DateTime.FromOADate(curveViewer.dMinDate).ToString();
            details.RecordEndAt = DateTime.FromOADate(curveViewer.dMaxDate).ToString();
            // The smaller count bounds both lists, as in the info panel.
            int iCount = Math.Min(td.GetCurveCount(), td.alMinValue.Count);
            string[,] sCurves = new string[iCount, 2];
            for (int i = 0; i < iCount; i++)
            {
                sCurves[i, 0] = curveViewer.CurveText(i, dictionary);
                sCurves[i, 1] = td.alMinValue[i] + " ... " + td.alMaxValue[i] + " " + curveViewer.CurveUnit(i);
            }
            // The second table passed is empty, with two columns and no rows.
            PrintDocument(bmpView, lblDatum.Text, Filename, sCurves, new string[0, 2], details);
            SetFocus();
        }
        #endregion
    }
}
