namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    public partial class TrendView : System.Windows.Forms.UserControl
    {
        #region file menu
        private void miFileNew_Click(object sender, EventArgs e)
        {
            NewFile();
        }

        /// <summary>The manager saves the trend under a new name; the view then shows that name.</summary>
        private void miFileSave_Click(object sender, EventArgs e)
        {
            string sFile = trendManager.SaveFileAs();
            if (sFile != "")
                Filename = sFile;
            SetFocus();
        }
        #endregion

        #region center curves
        /// <summary>
        /// Fits the value axis of curve 1 to the values shown in the current time span.
        /// </summary>
        private void miCenterCurve1_Click(object sender, EventArgs e)
        {
            curveViewer.CenterCurve(dStartXShow, dEndXShow, ref dStartYShow, ref dEndYShow, iCurve1Nr);
            dStartYBack = dStartYShow;
            dEndYBack = dEndYShow;
            showZoomedArea();
        }

        /// <summary>
        /// Fits the value axis of curve 2 to the values shown in the current time span.
        /// </summary>
        private void miCenterCurve2_Click(object sender, EventArgs e)
        {
            curveViewer.CenterCurve(dStartXShow, dEndXShow, ref dStartY2Show, ref dEndY2Show, iCurve2Nr);
            dStartY2Back = dStartY2Show;
            dEndY2Back = dEndY2Show;
            showZoomedArea();
        }

        private void showZoomedArea()
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            getBitmap();
            getAxies();
            hScollBar1SetValue();
            vScollBar1SetValue();
            vScollBar2SetValue();
            SetSettingsToManager();
            SetFocus();
        }
        #endregion

        #region zoom settings
        /// <summary>
        /// Opens the zoom settings with the shown time span and value ranges; only the fields the
        /// user then changes are taken over by OK.
        /// </summary>
        private void miZoomSettings_Click(object sender, EventArgs e)
        {
            bZoomSettingsSetNoChange = true;
            DateTime dtFrom = DateTime.FromOADate(dStartXShow);
            DateTime dtTo = DateTime.FromOADate(dEndXShow);
            dtpZoomsettingsDateFrom.Value = dtFrom;
            dtpZoomsettingsTimeFrom.Value = dtFrom;
            dtpZoomsettingsDateTo.Value = dtTo;
            dtpZoomsettingsTimeTo.Value = dtTo;
            tbZoomsettingsCurve1From.Text = dStartYShow.ToString("G6");
            tbZoomsettingsCurve1To.Text = dEndYShow.ToString("G6");
            tbZoomsettingsCurve2From.Text = dStartY2Show.ToString("G6");
            tbZoomsettingsCurve2To.Text = dEndY2Show.ToString("G6");
            bZoomSettingsSetNoChange = false;

            bZoomSettingsTimeFromChanged = false;
            bZoomSettingsTimeToChanged = false;
            bZoomSettingsCurve1Changed = false;
            bZoomSettingsCurve2Changed = false;
            panelZoomsettings.Visible = true;
            panelZoomsettings.BringToFront();
        }

        private void dtpZoomsettingsDateFrom_ValueChanged(object sender, EventArgs e)
        {
            bZoomSettingsTimeFromChanged |= !bZoomSettingsSetNoChange;
        }

        private void dtpZoomsettingsTimeFrom_ValueChanged(object sender, EventArgs e)
        {
            bZoomSettingsTimeFromChanged |= !bZoomSettingsSetNoChange;
        }

        private void dtpZoomsettingsDateTo_ValueChanged(object sender, EventArgs e)
        {
            bZoomSettingsTimeToChanged |= !bZoomSettingsSetNoChange;
        }

        private void dtpZoomsettingsTimeTo_ValueChanged(object sender, EventArgs e)
        {
            bZoomSettingsTimeToChanged |= !bZoomSettingsSetNoChange;
        }

        private void tbZoomsettingsCurve1From_TextChanged(object sender, EventArgs e)
        {
            bZoomSettingsCurve1Changed |= !bZoomSettingsSetNoChange;
        }

        private void tbZoomsettingsCurve1To_TextChanged(object sender, EventArgs e)
        {
            bZoomSettingsCurve1Changed |= !bZoomSettingsSetNoChange;
        }

        private void tbZoomsettingsCurve2From_TextChanged(object sender, EventArgs e)
        {
            bZoomSettingsCurve2Changed |= !bZoomSettingsSetNoChange;
        }

        private void tbZoomsettingsCurve2To_TextChanged(object sender, EventArgs e)
        {
            bZoomSettingsCurve2Changed |= !bZoomSettingsSetNoChange;
        }

        /// <summary>The value fields take digits, a sign and the decimal separator only.</summary>
        private void tbZoomsettingsCurveLength_KeyPress(object sender, KeyPressEventArgs e)
        {
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            e.Handled = !(char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar) || e.KeyChar == '-'
                          || separator.IndexOf(e.KeyChar) >= 0);
        }

        /// <summary>
        /// Takes the changed time span and value ranges; a range whose start is not below its end,
        /// or a value that does not parse, is left as shown.
        /// </summary>
        private void btZoomsettingsOK_Click(object sender, EventArgs e)
        {
            double dFrom = dStartXShow;
            double dTo = dEndXShow;
            if (bZoomSettingsTimeFromChanged)
                dFrom = (dtpZoomsettingsDateFrom.Value.Date + dtpZoomsettingsTimeFrom.Value.TimeOfDay).ToOADate();
            if (bZoomSettingsTimeToChanged)
                dTo = (dtpZoomsettingsDateTo.Value.Date + dtpZoomsettingsTimeTo.Value.TimeOfDay).ToOADate();
            if (dFrom < dTo)
            {
                dStartXBack = dStartXShow = dFrom;
                dEndXBack = dEndXShow = dTo;
            }

            double dMin, dMax;
            if (bZoomSettingsCurve1Changed && double.TryParse(tbZoomsettingsCurve1From.Text, out dMin)
                && double.TryParse(tbZoomsettingsCurve1To.Text, out dMax) && dMin < dMax)
            {
                dStartYBack = dStartYShow = dMin;
                dEndYBack = dEndYShow = dMax;
            }
            if (bZoomSettingsCurve2Changed && double.TryParse(tbZoomsettingsCurve2From.Text, out dMin)
                && double.TryParse(tbZoomsettingsCurve2To.Text, out dMax) && dMin < dMax)
            {
                dStartY2Back = dStartY2Show = dMin;
                dEndY2Back = dEndY2Show = dMax;
            }

            panelZoomsettings.Visible = false;
            showZoomedArea();
        }

        private void btZoomsettingsCancel_Click(object sender, EventArgs e)
        {
            panelZoomsettings.Visible = false;
            SetFocus();
        }
        #endregion

        #region load from device
        /// <summary>Opens the choice of curve and time span to read from the device.</summary>
        private void miLoadFromDevice_Click(object sender, EventArgs e)
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            panelLoadFromDevice.Visible = true;
            panelLoadFromDevice.BringToFront();
        }

        /// <summary>The host reads the chosen curve of the chosen span from the device.</summary>
        private void btLoadOK_Click(object sender, EventArgs e)
        {
            panelLoadFromDevice.Visible = false;
            if (GetTrendFromDevice != null)
                GetTrendFromDevice(dtpLoadDateStart.Value.Date + dtpLoadTimeStart.Value.TimeOfDay,
                                   dtpLoadDateEnd.Value.Date + dtpLoadTimeEnd.Value.TimeOfDay,
                                   cbLoadCurveSelect.SelectedIndex);
            SetFocus();
        }

        private void btLoadCancel_Click(object sender, EventArgs e)
        {
            panelLoadFromDevice.Visible = false;
            SetFocus();
        }

        private void btLoadCancelNoData_Click(object sender, EventArgs e)
        {
            panelLoadFromDeviceNoData.Visible = false;
            SetFocus();
        }
        #endregion

        #region view
        private void TrendView_Click(object sender, EventArgs e)
        {
            panelCurve1Select.Visible = false;
            panelCurve2Select.Visible = false;
            SetFocus();
        }

        /// <summary>Entering the view gives the keys to it, so arrows and +/- move and zoom.</summary>
        private void TrendView_MouseEnter(object sender, EventArgs e)
        {
            SetFocus();
        }

        /// <summary>
        /// While recording, the time axis follows the clock even when no new value came in: the
        /// shown span moves so that it ends now.
        /// </summary>
        private void timerScrollWoData_Tick(object sender, EventArgs e)
        {
            double dNow = DateTime.Now.ToOADate();
            if (dNow <= dEndXShow)
                return;
            dStartXBack = dStartXShow += dNow - dEndXShow;
            dEndXBack = dEndXShow = dNow;
            getBitmap();
            getAxies();
            hScollBar1SetValue();
        }
        #endregion
    }
}
