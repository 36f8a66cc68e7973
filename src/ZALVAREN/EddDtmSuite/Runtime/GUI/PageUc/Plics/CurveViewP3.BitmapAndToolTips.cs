/*
 * Draws the picture of a curve view and handles its tooltips and curve check boxes. getBitmap
 * renders up to three layers for the Back range through the viewer ecv: the grid, a held shot and
 * the live shot. Each old image is disposed via replaceImage, and then panelBitmapPaint shows the
 * layers. Check box changes call calcBitmapSize first, so that the Back range equals the shown
 * range before rendering. Tooltip, resize and zoom-key work is handed to CurveViewShared.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    public partial class CurveViewP3 : UserControl, ICurveViewBase, IMessageFilter
    {
        private void ResizePicture(ref Bitmap bmp, ref Graphics g, int dx, int dy)
        {
            CurveViewShared.ResizePicture(ref bmp, ref g, dx, dy);
        }

        /// <summary>
        /// The tooltip handlers pass lblToolTip and timerToolTip to CurveViewShared; leaving a
        /// button calls ToolTipShow with false, the timer's tick calls it with true.
        /// </summary>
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
        /// Draws the text turned by 90 degrees (reading upwards); Alignment places it along the
        /// vertical, LineAlignment across it.
        /// </summary>
        private void DrawVerticalText(Graphics gr, string sText, Font font, Brush textColor, int iPosX, int iPosY, StringFormat sf)
        {
            // The text is measured unrotated, so its width becomes the bitmap's height and its
            // height the width; the extra pixel covers the truncation of the float sizes. Example:
            // a 40.3 by 12.6 text gives a bitmap 13 wide and 41 tall.
            SizeF size = gr.MeasureString(sText, font);
            Bitmap bitmap = new Bitmap((int)(size.Height + 1), (int)(size.Width + 1));
            Graphics graph = Graphics.FromImage(bitmap);
            graph.TextRenderingHint = textRenderingHint;
            // Moving the origin to the bottom edge and turning by -90 degrees makes the string
            // start at the bottom left and run upwards inside the bitmap.
            graph.TranslateTransform(0, bitmap.Height);
            graph.RotateTransform(-90);
            graph.DrawString(sText, font, textColor, 0, 0);
            graph.ResetTransform();
            graph.Flush();

            int offsetLeft = 0;
            int offsetTop = 0;
            // StringAlignment is Near 0, Center 1, Far 2, so each test matches one value and Near
            // leaves the offset at 0. With the 41 pixel tall bitmap, Center moves it up by 20,
            // centring the text on iPosY; Far puts its lower end at iPosY.
            if ((sf.Alignment & StringAlignment.Center) == StringAlignment.Center)
                offsetTop = -bitmap.Height / 2;
            else if ((sf.Alignment & StringAlignment.Far) == StringAlignment.Far)
                offsetTop = -bitmap.Height;
            // Across the text the same rule uses the width: Far places the bitmap to the left of
            // iPosX.
            if ((sf.LineAlignment & StringAlignment.Center) == StringAlignment.Center)
                offsetLeft = -bitmap.Width / 2;
            else if ((sf.LineAlignment & StringAlignment.Far) == StringAlignment.Far)
                offsetLeft = -bitmap.Width;

            gr.DrawImage(bitmap, iPosX + offsetLeft, iPosY + offsetTop);
            // Both are released only after DrawImage has copied the bitmap into gr.
            graph.Dispose();
            bitmap.Dispose();
        }

        /// <summary>
        /// After a zoom the pictures cover just the shown range again (a pan widens them).
        /// </summary>
        private void calcBitmapSize()
        {
            // getBitmap renders the Back range; copying the shown range into it drops any widening
            // left from a pan.
            fStartXBack = fStartXShow;
            fEndXBack = fEndXShow;
            fStartYBack = fStartYShow;
            fEndYBack = fEndYShow;
        }

        /// <summary>
        /// Disposing before overwriting frees the image's GDI resources at once; a null newImage
        /// just frees the old one.
        /// </summary>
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
            // Without a viewer, sensor info or a panel with area, nothing is rendered and the old
            // layers stay.
            if (ecv == null || ecv.SensorInfo == null || panelBitmap.Width <= 0 || panelBitmap.Height <= 0)
                return;
            Size size = CurveViewShared.BackBitmapSize(panelBitmap, fStartXShow, fEndXShow, fStartYShow, fEndYShow, fStartXBack, fEndXBack, fStartYBack, fEndYBack);
            int curveCodierung = 0;
            // Only the P3 platform uses the full curve mask. Other platforms use four bits of
            // their own; for example, the echo and false signal curves give 1024 + 512 = 1536.
            if (context.Plattform == "P3")
                curveCodierung = ActiveCurveTypes();
            else
            {
                if (bEchoCurveActive) curveCodierung += 1024;
                if (bDetectionCurveActive) curveCodierung += 256;
                if (bErrorCurveActive) curveCodierung += 512;
                if (bEchoCurveLogActive) curveCodierung += 2048;
            }
            // The echo data bit is added on both branches.
            if (bOptionsEchodataActive) curveCodierung += 33554432;

            // The viewer is zoomed to the Back range before any layer is rendered, so all three
            // layers share it.
            ecv.Zoom(fStartXBack, fEndXBack, fStartYBack, fEndYBack);
            // The grid layer always gets 2 + 0x20; with overfill on, 0x60000 is added, which
            // contains the 131072 overfill bit of ActiveCurveTypes. epi is passed by reference
            // through every GetBitmap call.
            replaceImage(ref imgGrid, ecv.GetBitmap(size, ref epi, bOverfillActive ? 2 + 0x20 + 0x60000 : 2 + 0x20, 1.0, 1.0));

            // Cleared first, so with no held shot the saved layer stays null.
            replaceImage(ref imgSaved, null);
            if (esSaved != null)
            {
                // ecv holds one data set: the saved one only for its layer, then the live one again.
                ecv.SetData(esSaved);
                replaceImage(ref imgSaved, ecv.GetBitmap(size, ref epi, 2 + iSavedCurvesShows, 1.0, 1.0));
                ecv.SetData(es);
            }
            // The live layer gets the curve mask built above, always plus 2.
            replaceImage(ref img, ecv.GetBitmap(size, ref epi, 2 + curveCodierung, 1.0, 1.0));
            panelBitmapPaint();
        }

        /// <summary>
        /// One handler for every curve and option check box: its Tag names what it switches. The
        /// owner is told of the change and the picture is drawn again.
        /// </summary>
        private void checkBoxCurveSel1_Click(object sender, EventArgs e)
        {
            // The cast requires that this handler be attached only to check boxes; a Tag not
            // listed below changes no flag but still redraws.
            CheckBox cb = (CheckBox)sender;
            bool on = cb.Checked;
            switch ((string)cb.Tag)
            {
                case "bEchoCurveActive":
                    bEchoCurveActive = on;
                    if (EchoCurveSelected != null) EchoCurveSelected(on);
                    break;
                case "bDetectionCurveActive":
                    bDetectionCurveActive = on;
                    if (DetectionCurveSelected != null) DetectionCurveSelected(on);
                    break;
                case "bErrorCurveActive":
                    bErrorCurveActive = on;
                    if (ErrorCurveSelected != null) ErrorCurveSelected(on);
                    break;
                case "bRawCurveActive":
                    bRawCurveActive = on;
                    if (RawCurveSelected != null) RawCurveSelected(on);
                    break;
                case "bOverfillActive":
                    bOverfillActive = on;
                    if (OverfillSelected != null) OverfillSelected(on);
                    break;
                // Both SIL boxes raise the same delegate with their own state.
                case "bSilFunctionTestWithMediumActive":
                    bSilFunctionTestWithMediumActive = on;
                    if (SilFunctionTestCurveSelected != null) SilFunctionTestCurveSelected(on);
                    break;
                case "bSilFunctionTestWithoutMediumActive":
                    bSilFunctionTestWithoutMediumActive = on;
                    if (SilFunctionTestCurveSelected != null) SilFunctionTestCurveSelected(on);
                    break;
                case "bEchoCurveComparisonActive":
                    bEchoCurveComparisonActive = on;
                    if (EchoCurveComparisonSelected != null) EchoCurveComparisonSelected(on);
                    break;
                // Focus area and legend are view flags only; the owner is not told.
                case "bFocusAreaActive":
                    bFocusAreaActive = on;
                    break;
                case "bOptionsHighres":
                    bOptionsHighresActive = on;
                    // High resolution goes to the owner as 1, normal as 0.
                    if (ResolutionChanged != null) ResolutionChanged(on ? 1 : 0);
                    break;
                case "bOptionsExtended":
                    bOptionsExtendedActive = on;
                    if (ExtendedRangeActive != null) ExtendedRangeActive(on);
                    break;
                case "bOptionsLegende":
                    bOptionsLegendeActive = on;
                    break;
                case "EchoDataTable":
                    bEchoDataTableVisible = on;
                    if (ShowEchoTable != null) ShowEchoTable(on);
                    break;
            }
            // Every case ends here, so the picture is rendered again even for flags it may not
            // use.
            calcBitmapSize();
            getBitmap();
        }

        private void controlsPanelBitmap_KeyDown(object sender, KeyEventArgs e)
        {
            // CurveViewShared maps the zoom keys to the zoom in, zoom out and 100 percent
            // handlers.
            CurveViewShared.ZoomKeys(e, btZoomIn_Click, btZoomOut_Click, bt100Percent_Click);
        }

        /// <summary>
        /// The keyboard focus goes back to the hidden key button, where PreFilterMessage reads the
        /// arrow keys.
        /// </summary>
        private void controlsPanelBitmap_KeyUp(object sender, KeyEventArgs e)
        {
            // When the key button itself raised KeyUp, nothing changes.
            if (sender != buttonKeyControls)
                buttonKeyControls.Focus();
        }
    }
}
