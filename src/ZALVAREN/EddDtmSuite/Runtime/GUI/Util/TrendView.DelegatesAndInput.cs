namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
    using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics;

    public partial class TrendView : System.Windows.Forms.UserControl
    {
        /// <summary>Asks the host to read the chosen curve of the given span from the device.</summary>
        public delegate void GetTrendFromDeviceEvent(DateTime dtStart, DateTime dtEnd, int iCurveIndex);
        public delegate bool PrintDocumentEvent(Bitmap bmp, string date, string filename, string[,] sRecMode, string[,] sStartStop, PrintDetails details);
        /// <summary>Asks the host to export the shown trend.</summary>
        public delegate void ExportDocumentEvent();
        public delegate void NewFileLoadedEvent(string sFileName);
        public delegate void ManualActualizeEvent();

        /// <summary>DTM: shown in the DTM with recording; MultiView: shown in the viewer program.</summary>
        public enum TrendViewMode
        {
            DTM,
            MultiView
        }

        private string filename = "";

        public TrendViewMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public string Filename
        {
            get { return filename; }
            set { filename = value; }
        }

        /// <summary>
        /// The hidden key button takes the focus, so the arrow and +/- keys move and zoom the view.
        /// </summary>
        private void SetFocus()
        {
            buttonKeyControls.Focus();
        }

        /// <summary>
        /// Hands the shown ranges, curves and point to the manager, so a view built again for the
        /// same trend starts where this one stood.
        /// </summary>
        private void SetSettingsToManager()
        {
            if (trendManager == null)
                return;
            TrendViewerSettings s = trendManager.SettingsOfViewer;
            s.bInitialized = true;
            s.iCurve1Nr = iCurve1Nr;
            s.iCurve2Nr = iCurve2Nr;
            s.dDateOfShowPoint = dDateOfShowPoint;
            s.bShowValuesOfPoint = bShowValuesOfPoint;
            s.dStartXBack = dStartXBack;
            s.dEndXBack = dEndXBack;
            s.dStartYBack = dStartYBack;
            s.dEndYBack = dEndYBack;
            s.dStartY2Back = dStartY2Back;
            s.dEndY2Back = dEndY2Back;
            s.dStartXShow = dStartXShow;
            s.dEndXShow = dEndXShow;
            s.dStartYShow = dStartYShow;
            s.dEndYShow = dEndYShow;
            s.dStartY2Show = dStartY2Show;
            s.dEndY2Show = dEndY2Show;
            s.dStartXPic = dStartXPic;
            s.dEndXPic = dEndXPic;
            s.dStartYPic = dStartYPic;
            s.dEndYPic = dEndYPic;
            s.dStartY2Pic = dStartY2Pic;
            s.dEndY2Pic = dEndY2Pic;
            s.sValue1OfShowPoint = lblSelYVal.Text;
            s.sValue2OfShowPoint = lblSelY2Val.Text;
            s.sFileName = filename;
            s.bShiftModus = bShiftModus;
        }

        private void panels_MouseDown(object sender, MouseEventArgs e)
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            SetFocus();
        }

        /// <summary>
        /// Arrow keys move the view by a tenth of its span, + and - zoom like the buttons.
        /// </summary>
        private void controlsPanelBitmap_KeyDown(object sender, KeyEventArgs e)
        {
            double dX = (dEndXShow - dStartXShow) / 10;
            double dY = (dEndYShow - dStartYShow) / 10;
            double dY2 = (dEndY2Show - dStartY2Show) / 10;
            switch (e.KeyCode)
            {
                case Keys.Left:
                    dX = -dX;
                    dY = dY2 = 0;
                    break;
                case Keys.Right:
                    dY = dY2 = 0;
                    break;
                case Keys.Up:
                    dX = 0;
                    break;
                case Keys.Down:
                    dX = 0;
                    dY = -dY;
                    dY2 = -dY2;
                    break;
                case Keys.Add:
                case Keys.Oemplus:
                    btZoomIn_Click(this, EventArgs.Empty);
                    e.Handled = true;
                    return;
                case Keys.Subtract:
                case Keys.OemMinus:
                    btZoomOut_Click(this, EventArgs.Empty);
                    e.Handled = true;
                    return;
                default:
                    return;
            }
            bKeyDown = true;
            dStartXBack = dStartXShow += dX;
            dEndXBack = dEndXShow += dX;
            dStartYBack = dStartYShow += dY;
            dEndYBack = dEndYShow += dY;
            dStartY2Back = dStartY2Show += dY2;
            dEndY2Back = dEndY2Show += dY2;
            e.Handled = true;
            getBitmap();
            getAxies();
            hScollBar1SetValue();
            vScollBar1SetValue();
            vScollBar2SetValue();
        }

        private void controlsPanelBitmap_KeyUp(object sender, KeyEventArgs e)
        {
            // The settings are handed over once the key is released, not for every repeat.
            if (bKeyDown)
            {
                bKeyDown = false;
                SetSettingsToManager();
            }
        }

        private void bt_MouseHover(object sender, EventArgs e)
        {
            CurveViewShared.ToolTipHover(this, lblToolTip, timerToolTip, sender);
        }

        private void bt_MouseMove(object sender, MouseEventArgs e)
        {
            CurveViewShared.ToolTipMove(lblToolTip, timerToolTip);
        }

        private void bt_MouseLeave(object sender, EventArgs e)
        {
            CurveViewShared.ToolTipShow(lblToolTip, timerToolTip, false);
        }

        private void timerToolTip_Tick(object sender, EventArgs e)
        {
            CurveViewShared.ToolTipShow(lblToolTip, timerToolTip, true);
        }

        /// <summary>
        /// Opens the curve selection panel beside its docked tab and closes the other one.
        /// </summary>
        private void dockedDialogCurve1SelectAnchor_MouseHover(object sender, EventArgs e)
        {
            showCurveSelect(panelCurve1Select, dockedDialogCurve1SelectAnchor, panelCurve2Select);
        }

        private void dockedDialogCurve2SelectAnchor_MouseHover(object sender, EventArgs e)
        {
            showCurveSelect(panelCurve2Select, dockedDialogCurve2SelectAnchor, panelCurve1Select);
        }

        private void showCurveSelect(Panel panel, Control anchor, Panel other)
        {
            other.Visible = false;
            panel.Location = new Point(anchor.Left - panel.Width, anchor.Top);
            panel.Visible = true;
            panel.BringToFront();
        }

        /// <summary>
        /// The menu entries that need a shown trend are enabled only with data.
        /// </summary>
        private void ShowContextMenuWithData(bool bWithData)
        {
            miPrint.Enabled = bWithData;
            miInfo.Enabled = bWithData;
            miUnzoom.Enabled = bWithData;
            miCurve1.Enabled = bWithData;
            miCurve2.Enabled = bWithData;
            miCenterCurve1.Enabled = bWithData;
            miCenterCurve2.Enabled = bWithData;
        }

        /// <summary>
        /// A right click opens the menu only when no second click (zoom out) followed in time.
        /// </summary>
        private void timerShowContextMenu_Tick(object sender, EventArgs e)
        {
            timerShowContextMenu.Stop();
            if (!bDisableContextMenu)
                contextMenu1.Show(panelBitmap, panelBitmap.PointToClient(Control.MousePosition));
        }

        private void timerNoDblClick_Tick(object sender, EventArgs e)
        {
            timerNoDblClick.Stop();
            bNoDblClick = false;
        }

        /// <summary>The status line asks for new values: the host is told.</summary>
        private void dynValuesStatusInfo1_ManualActualize(object sender, EventArgs e)
        {
            if (ManualActualize != null)
                ManualActualize();
        }
    }
}
