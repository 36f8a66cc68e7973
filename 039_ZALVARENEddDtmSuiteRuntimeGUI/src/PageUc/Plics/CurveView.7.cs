using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    public partial class CurveView : UserControl, ICurveViewBase, IMessageFilter
    {
        /// <summary>
        /// Enlarges the picture by dx/dy pixels (white), keeping what is drawn; bmp and g are
        /// replaced, so later drawing goes to the enlarged picture.
        /// </summary>
        private void ResizePicture(ref Bitmap bmp, ref Graphics g, int dx, int dy)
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
        /// A button's tooltip text is its Tag; it shows in lblToolTip after the hover delay.
        /// </summary>
        private void bt_MouseHover(object sender, EventArgs e)
        {
            Control bt = (Control)sender;
            if (!(bt.Tag is string) || (string)bt.Tag == "")
                return;
            lblToolTip.Text = (string)bt.Tag;
            Point p = PointToClient(bt.Parent.PointToScreen(new Point(bt.Left, bt.Bottom + 2)));
            lblToolTip.Location = new Point(Math.Max(0, Math.Min(p.X, Width - lblToolTip.Width)), p.Y);
            timerToolTip.Interval = 500;
            timerToolTip.Start();
        }

        private void bt_MouseMove(object sender, MouseEventArgs e)
        {
            // Moving over the button restarts the delay while the tip is not shown yet.
            if (!lblToolTip.Visible && timerToolTip.Enabled)
            {
                timerToolTip.Stop();
                timerToolTip.Start();
            }
        }

        private void bt_MouseLeave(object sender, EventArgs e)
        {
            timerToolTip.Stop();
            lblToolTip.Visible = false;
        }

        private void timerToolTip_Tick(object sender, EventArgs e)
        {
            timerToolTip.Stop();
            lblToolTip.Visible = true;
            lblToolTip.BringToFront();
        }

        /// <summary>
        /// After a zoom the pictures cover just the shown range again (a pan widens them).
        /// </summary>
        private void calcBitmapSize()
        {
            fStartXBack = fStartXShow;
            fEndXBack = fEndXShow;
            fStartYBack = fStartYShow;
            fEndYBack = fEndYShow;
        }

        /// <summary>
        /// Size of a picture covering the Back range at the scale of the shown range.
        /// </summary>
        private Size backBitmapSize()
        {
            int w = panelBitmap.Width;
            int h = panelBitmap.Height;
            if (fEndXShow != fStartXShow)
                w = (int)Math.Round(panelBitmap.Width * (double)(fEndXBack - fStartXBack) / (fEndXShow - fStartXShow));
            if (fEndYShow != fStartYShow)
                h = (int)Math.Round(panelBitmap.Height * (double)(fEndYBack - fStartYBack) / (fEndYShow - fStartYShow));
            return new Size(Math.Max(1, w), Math.Max(1, h));
        }

        private static void replaceImage(ref Image target, Image newImage)
        {
            if (target != null)
                target.Dispose();
            target = newImage;
        }

        /// <summary>
        /// Renders grid, saved and live curves for the Back range and paints the view.
        /// </summary>
        private void getBitmap()
        {
            if (ecv == null || ecv.SensorInfo == null || panelBitmap.Width <= 0 || panelBitmap.Height <= 0)
                return;
            Size size = backBitmapSize();
            int curveTypesToShow = ActiveCurveTypes();
            if (bEchoDataActive) curveTypesToShow += 33554432;

            ecv.Zoom(fStartXBack, fEndXBack, fStartYBack, fEndYBack);
            replaceImage(ref imgGrid, ecv.GetBitmap(size, ref epi, bOverfillActive ? 393250 : 34, 1, 1));

            replaceImage(ref imgSaved, null);
            replaceImage(ref imgSaved2, null);
            if (esSaved != null)
            {
                // ecv holds one data set: the saved one only for its layers, then the live one again.
                ecv.SetData(esSaved);
                replaceImage(ref imgSaved, ecv.GetBitmap(size, ref epi, 2 + iSavedCurvesShows, 1, 1));
                if ((iSavedCurvesShows & 2048) != 0)
                {
                    ecv.Zoom(fStartXBack, fEndXBack, 0, ecv.SensorInfo.MaxDb);
                    replaceImage(ref imgSaved2, ecv.GetBitmap(new Size(size.Width, panelBitmap.Height), ref epi, 1073743874, 1, 1));
                    ecv.Zoom(fStartXBack, fEndXBack, fStartYBack, fEndYBack);
                }
                ecv.SetData(es);
            }

            replaceImage(ref img, ecv.GetBitmap(size, ref epi, 2 + curveTypesToShow, 1, 1));

            // The log curve has its own dB scale over the whole height, so it moves only in X.
            replaceImage(ref img2, null);
            if (bEchoCurveLogActive)
            {
                ecv.Zoom(fStartXBack, fEndXBack, 0, ecv.SensorInfo.MaxDb);
                replaceImage(ref img2, ecv.GetBitmap(new Size(size.Width, panelBitmap.Height), ref epi, 2050, 1, 1));
                ecv.Zoom(fStartXBack, fEndXBack, fStartYBack, fEndYBack);
            }
            panelBitmapPaint();
        }

        /// <summary>
        /// + and - zoom like the buttons, Home shows the whole picture; the arrow keys are taken
        /// by PreFilterMessage.
        /// </summary>
        private void controlsPanelBitmap_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Add:
                case Keys.Oemplus:
                    btZoomIn_Click(this, EventArgs.Empty);
                    break;
                case Keys.Subtract:
                case Keys.OemMinus:
                    btZoomOut_Click(this, EventArgs.Empty);
                    break;
                case Keys.Home:
                    bt100Percent_Click(this, EventArgs.Empty);
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// The keyboard focus goes back to the hidden key button, where PreFilterMessage reads the
        /// arrow keys.
        /// </summary>
        private void controlsPanelBitmap_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender != buttonKeyControls)
                buttonKeyControls.Focus();
        }
    }
}
