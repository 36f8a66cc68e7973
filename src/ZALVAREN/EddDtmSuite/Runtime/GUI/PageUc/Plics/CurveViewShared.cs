using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// What the echo curve views (CurveView, CurveViewP3) and the trend view do alike; each
    /// view's handlers hand it their own controls and state.
    /// </summary>
    internal static class CurveViewShared
    {
        /// <summary>
        /// Enlarges the picture by dx/dy pixels (white), keeping what is drawn; bmp and g are
        /// replaced, so later drawing goes to the enlarged picture.
        /// </summary>
        internal static void ResizePicture(ref Bitmap bmp, ref Graphics g, int dx, int dy)
        {
            Bitmap bmpNew = new Bitmap(bmp.Width + dx, bmp.Height + dy);
            Graphics gNew = Graphics.FromImage(bmpNew);
            gNew.TextRenderingHint = g.TextRenderingHint;
            gNew.Clear(Color.White);
            gNew.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
            g.Dispose();
            bmp.Dispose();
            bmp = bmpNew;
            g = gNew;
        }

        /// <summary>
        /// A button's tooltip text is its Tag; it shows in lblToolTip (below the button, inside
        /// the owner) after the hover delay.
        /// </summary>
        internal static void ToolTipHover(Control owner, Label lblToolTip, Timer timerToolTip, object sender)
        {
            Control bt = (Control)sender;
            if (!(bt.Tag is string) || (string)bt.Tag == "")
                return;
            lblToolTip.Text = (string)bt.Tag;
            Point p = owner.PointToClient(bt.Parent.PointToScreen(new Point(bt.Left, bt.Bottom + 2)));
            lblToolTip.Location = new Point(Math.Max(0, Math.Min(p.X, owner.Width - lblToolTip.Width)), p.Y);
            timerToolTip.Interval = 500;
            timerToolTip.Start();
        }

        /// <summary>Moving over the button restarts the delay while the tip is not shown yet.</summary>
        internal static void ToolTipMove(Label lblToolTip, Timer timerToolTip)
        {
            if (!lblToolTip.Visible && timerToolTip.Enabled)
            {
                timerToolTip.Stop();
                timerToolTip.Start();
            }
        }

        /// <summary>bShow: the delay is over, the tip shows; else the mouse left, the tip hides.</summary>
        internal static void ToolTipShow(Label lblToolTip, Timer timerToolTip, bool bShow)
        {
            timerToolTip.Stop();
            lblToolTip.Visible = bShow;
            if (bShow)
                lblToolTip.BringToFront();
        }

        /// <summary>
        /// Size of a picture covering the Back range at the scale of the shown range (the
        /// panel's size for the shown range).
        /// </summary>
        internal static Size BackBitmapSize(Control panelBitmap, float fStartXShow, float fEndXShow, float fStartYShow, float fEndYShow,
            float fStartXBack, float fEndXBack, float fStartYBack, float fEndYBack)
        {
            int w = panelBitmap.Width;
            int h = panelBitmap.Height;
            if (fEndXShow != fStartXShow)
                w = (int)Math.Round(panelBitmap.Width * (double)(fEndXBack - fStartXBack) / (fEndXShow - fStartXShow));
            if (fEndYShow != fStartYShow)
                h = (int)Math.Round(panelBitmap.Height * (double)(fEndYBack - fStartYBack) / (fEndYShow - fStartYShow));
            return new Size(Math.Max(1, w), Math.Max(1, h));
        }

        /// <summary>
        /// + and - zoom like the buttons, Home shows the whole picture; the arrow keys are taken
        /// by the view's PreFilterMessage.
        /// </summary>
        internal static void ZoomKeys(KeyEventArgs e, EventHandler zoomIn, EventHandler zoomOut, EventHandler unZoom)
        {
            switch (e.KeyCode)
            {
                case Keys.Add:
                case Keys.Oemplus:
                    zoomIn(null, EventArgs.Empty);
                    break;
                case Keys.Subtract:
                case Keys.OemMinus:
                    zoomOut(null, EventArgs.Empty);
                    break;
                case Keys.Home:
                    unZoom(null, EventArgs.Empty);
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        /// <summary>Shot number and track bar follow the manager's index.</summary>
        internal static void ShowShotPosition(CurveViewEvents.GetCurrentIndexEvent getCurrentIndex, CurveViewEvents.GetNumberOfShotsEvent getNumberOfShots,
            TextBox tbShotNr, TrackBar trackBarSelectShotNr, int iTrackBarMin, bool bMBDownOnTB1)
        {
            if (getCurrentIndex == null || getNumberOfShots == null)
                return;
            int n = getNumberOfShots();
            int i = getCurrentIndex() + 1;
            tbShotNr.Text = i.ToString() + " / " + n.ToString();
            trackBarSelectShotNr.Maximum = Math.Max(iTrackBarMin, n);
            if (!bMBDownOnTB1)
                trackBarSelectShotNr.Value = Math.Max(trackBarSelectShotNr.Minimum, Math.Min(trackBarSelectShotNr.Maximum, i));
        }

        /// <summary>
        /// The typed shot number: Enter goes there and hands the focus to focusAfter (in this
        /// order), Escape drops it; only digits are taken.
        /// </summary>
        internal static void ShotNrKeyPress(KeyPressEventArgs e, TextBox tbShotNr, CurveViewEvents.GetNumberOfShotsEvent getNumberOfShots,
            CurveViewEvents.SetCurrentIndexEvent setCurrentIndex, Action showShotPosition, params Control[] focusAfter)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                e.Handled = true;
                int iShot;
                if (int.TryParse(tbShotNr.Text.Split('/')[0].Trim(), out iShot) && getNumberOfShots != null
                    && iShot >= 1 && iShot <= getNumberOfShots() && setCurrentIndex != null)
                    setCurrentIndex(iShot - 1);
                tbShotNr.ReadOnly = true;
                showShotPosition();
                foreach (Control c in focusAfter)
                    c.Focus();
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                e.Handled = true;
                tbShotNr.ReadOnly = true;
                showShotPosition();
            }
            else if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;
        }

        /// <summary>
        /// The zoom settings' range, distances typed in the shown unit, in metres; false (with a
        /// beep) for a range that is empty or not a number, the range then stays.
        /// </summary>
        internal static bool ReadZoomSettings(TextBox tbDistanceFrom, TextBox tbDistanceTo, TextBox tbAmplitudeFrom, TextBox tbAmplitudeTo, int iUnitId,
            ref float fStartXShow, ref float fEndXShow, ref float fStartYShow, ref float fEndYShow)
        {
            double dFrom, dTo, aFrom, aTo;
            if (!double.TryParse(tbDistanceFrom.Text, out dFrom) || !double.TryParse(tbDistanceTo.Text, out dTo)
                || !double.TryParse(tbAmplitudeFrom.Text, out aFrom) || !double.TryParse(tbAmplitudeTo.Text, out aTo)
                || dFrom >= dTo || aFrom >= aTo)
            {
                System.Media.SystemSounds.Beep.Play();
                return false;
            }
            if (iUnitId != 45)
            {
                dFrom = UnitConversionTable.ConvertUnit(dFrom, iUnitId, 45, null);
                dTo = UnitConversionTable.ConvertUnit(dTo, iUnitId, 45, null);
            }
            fStartXShow = (float)dFrom;
            fEndXShow = (float)dTo;
            fStartYShow = (float)aFrom;
            fEndYShow = (float)aTo;
            return true;
        }

        /// <summary>
        /// The P3 echo list as print rows (distance, amplitude, width, false echo, reliability,
        /// mobility, level in the shown unit) and its false signals (id, start, end, amplitude);
        /// a list the shot lacks leaves its table as it is.
        /// </summary>
        internal static void EchodataTablesP3(EchosDataP3 echos, FalseSignalsDataP3 falseSignals, Func<double, double> toShowUnit,
            ref string[,] echodata, ref string[,] stoerEchodata)
        {
            if (echos != null && echos.EchoDatenP3 != null)
            {
                echodata = new string[echos.EchoDatenP3.Length, 7];
                for (int i = 0; i < echos.EchoDatenP3.Length; i++)
                {
                    EchoDataElementP3 e = echos.EchoDatenP3[i];
                    echodata[i, 0] = toShowUnit(e.Ort).ToString("0.000");
                    echodata[i, 1] = e.Amplitude.ToString("0.0");
                    echodata[i, 2] = toShowUnit(e.Laenge).ToString("0.000");
                    echodata[i, 3] = e.Stoerechow.ToString("0");
                    echodata[i, 4] = e.Messsicherheit.ToString("0.0");
                    echodata[i, 5] = e.Mobilitaet.ToString("0");
                    echodata[i, 6] = e.Fuellstandsw.ToString("0");
                }
            }
            if (falseSignals != null && falseSignals.FalseSignalDataP3 != null)
            {
                stoerEchodata = new string[falseSignals.FalseSignalDataP3.Length, 4];
                for (int i = 0; i < falseSignals.FalseSignalDataP3.Length; i++)
                {
                    FalseSignalDataElementP3 f = falseSignals.FalseSignalDataP3[i];
                    stoerEchodata[i, 0] = f.IdNr.ToString();
                    stoerEchodata[i, 1] = toShowUnit(f.Begin).ToString("0.000");
                    stoerEchodata[i, 2] = toShowUnit(f.End).ToString("0.000");
                    stoerEchodata[i, 3] = f.Amplitude.ToString("0.0");
                }
            }
        }

        /// <summary>The device of the shown curves, as the print header names it.</summary>
        internal static PrintDetails DetailsOf(EchoSensorInfo esi)
        {
            PrintDetails details = new PrintDetails();
            if (esi != null)
            {
                details.DeviceName = esi.DeviceName;
                details.DeviceTag = esi.Tag;
                details.SerialNr = esi.SerialNumber;
                details.RecordDtmVersion = esi.DtmVersion;
            }
            return details;
        }

        /// <summary>The mark of the info of point: a line at x and the text in a yellow box beside it.</summary>
        internal static void DrawInfoMark(Bitmap bmp, int x, int y, string txt, Font font, TextRenderingHint textRenderingHint)
        {
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.TextRenderingHint = textRenderingHint;
                g.DrawLine(Pens.DarkGray, x, 0, x, bmp.Height);
                SizeF sz = g.MeasureString(txt, font);
                float tx = x + 4 + sz.Width < bmp.Width ? x + 4 : x - 4 - sz.Width;
                float ty = Math.Max(0, Math.Min(bmp.Height - sz.Height, y - sz.Height));
                g.FillRectangle(Brushes.LightYellow, tx, ty, sz.Width, sz.Height);
                g.DrawRectangle(Pens.Gray, tx, ty, sz.Width, sz.Height);
                g.DrawString(txt, font, Brushes.Black, tx, ty);
            }
        }

        /// <summary>A progress bar: the done part in the bar colour, the percentage on it.</summary>
        internal static void PaintProgress(Panel p, PaintEventArgs e, int progress, Color barCol, Color textCol, Font fnt)
        {
            Rectangle r = p.ClientRectangle;
            e.Graphics.DrawRectangle(Pens.Gray, r.X, r.Y, r.Width - 1, r.Height - 1);
            using (Brush bar = new SolidBrush(barCol))
                e.Graphics.FillRectangle(bar, r.X + 1, r.Y + 1, (r.Width - 2) * Math.Min(100, progress) / 100, r.Height - 2);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            using (Brush text = new SolidBrush(textCol))
                e.Graphics.DrawString(progress.ToString() + " %", fnt, text, r, sf);
        }
    }
}
