using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    public partial class CurveView : UserControl, ICurveViewBase, IMessageFilter
    {
        private void ResizePicture(ref Bitmap bmp, ref Graphics g, int dx, int dy)
        {
            CurveViewShared.ResizePicture(ref bmp, ref g, dx, dy);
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
        /// After a zoom the pictures cover just the shown range again (a pan widens them).
        /// </summary>
        private void calcBitmapSize()
        {
            fStartXBack = fStartXShow;
            fEndXBack = fEndXShow;
            fStartYBack = fStartYShow;
            fEndYBack = fEndYShow;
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
            Size size = CurveViewShared.BackBitmapSize(panelBitmap, fStartXShow, fEndXShow, fStartYShow, fEndYShow, fStartXBack, fEndXBack, fStartYBack, fEndYBack);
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

        private void controlsPanelBitmap_KeyDown(object sender, KeyEventArgs e)
        {
            CurveViewShared.ZoomKeys(e, btZoomIn_Click, btZoomOut_Click, bt100Percent_Click);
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
