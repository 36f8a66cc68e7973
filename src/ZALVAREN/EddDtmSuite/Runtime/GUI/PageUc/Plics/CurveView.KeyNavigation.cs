#define DEBUG

using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// Displays the Echo Curve
    /// </summary>
    public partial class CurveView : System.Windows.Forms.UserControl, ICurveViewBase, IMessageFilter
    {
        /// <summary>
        /// Moves the selected echo to its left or right neighbour.
        /// </summary>
        /// <param name="keyData">The pressed key</param>
        /// <returns>true if the key was handled</returns>
        private bool MoveSelectedEcho(Keys keyData)
        {
            bool bHandled = false;
            int iStep = 0;
            bool bFound = false;
            switch (keyData)
            {
                case Keys.Left:
                    iStep = -1;
                    bHandled = true;
                    break;
                case Keys.Right:
                    iStep = 1;
                    bHandled = true;
                    break;
                case Keys.Up:
                case Keys.Down:
                    bHandled = true;
                    break;
            }
            // Up and Down are reported as handled but leave iStep at 0, so they are swallowed
            // without moving the selection.
            if (bEchoCurveActive && iStep != 0)
            {
                if (context.Plattform == "P2" && edt != null)
                {
                    for (int i = 0; i < edt.EchoDatenEK.Length; i++)
                    {
                        if (edt.EchoDatenEK[i].IdNr == iIdNrOfDataToShow)
                        {
                            int iNext = i + iStep;
                            // On P2, OrtKorr is compared against the shown range scaled by 100.
                            // For example, fStartXShow 1.5 and fEndXShow 4.0 accept OrtKorr
                            // strictly between 150 and 400. If the neighbour is past either end of
                            // the array or outside the shown range, the selection stays where it
                            // is, but bFound is still set.
                            if (iNext < edt.EchoDatenEK.Length && iNext >= 0
                                && edt.EchoDatenEK[iNext].OrtKorr > fStartXShow * 100f
                                && edt.EchoDatenEK[iNext].OrtKorr < fEndXShow * 100f)
                                iIdNrOfDataToShow = edt.EchoDatenEK[iNext].IdNr;
                            bFound = true;
                            break;
                        }
                    }
                }
                if (context.Plattform == "P3" && edtP3 != null)
                {
                    for (int i = 0; i < edtP3.EchoDatenP3.Length; i++)
                    {
                        if (edtP3.EchoDatenP3[i].IdNr == iIdNrOfDataToShow)
                        {
                            int iNext = i + iStep;
                            // On P3, Ort is compared against the shown range directly, without
                            // scaling.
                            if (iNext < edtP3.EchoDatenP3.Length && iNext >= 0
                                && edtP3.EchoDatenP3[iNext].Ort > fStartXShow
                                && edtP3.EchoDatenP3[iNext].Ort < fEndXShow)
                                iIdNrOfDataToShow = edtP3.EchoDatenP3[iNext].IdNr;
                            bFound = true;
                            break;
                        }
                    }
                }
                // This fallback runs when the current id is not in the echo list, or when no echo
                // data exists for the platform.
                if (!bFound)
                {
                    ShowInfoOfPoint(iXPositionOfLastEcho, iYPositionOfInfo, iStep);
                }
                else
                {
                    if (SelectedEchoDataIdNo != null)
                        SelectedEchoDataIdNo(iIdNrOfDataToShow);
                }
                // Focus must finally rest on buttonKeyControls, because PreFilterMessage only
                // reacts to key messages sent to that button's handle.
                panelBitmapPaint();
                panelBitmap.Focus();
                buttonKeyControls.Focus();
            }
            return bHandled;
        }

        /// <summary>
        /// Recieves all keyboard input.
        /// The keybaord events are filtered and the select echo is moved to the left or
        /// to the right by pressing the arrow keys.
        /// </summary>
        /// <param name="m">The keyboard input.</param>
        /// <returns>bool</returns>
        public bool PreFilterMessage(ref Message m)
        {
            // Masking with Keys.KeyCode strips the Shift, Ctrl and Alt bits, so Shift+Left still
            // counts as Left.
            Keys keyData = (Keys)(int)m.WParam & Keys.KeyCode;
            if (m.Msg == WM_KEYDOWN && (keyData == Keys.Left || keyData == Keys.Right))
            {
                try
                {
                    // Keys are acted on only while buttonKeyControls holds focus. Otherwise the
                    // message passes through unhandled, so arrow keys in other controls keep their
                    // normal behaviour.
                    if (m.HWnd == buttonKeyControls.Handle)
                    {
                        return MoveSelectedEcho(keyData);
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("PreFilterMessage Error: " + ex.Message, "CurveView");
                }
            }
            return false;
        }

        /// <summary>
        /// Load saved echo curves
        /// </summary>
        /// <param name="sender">Menu item</param>
        /// <param name="e">Click event</param>
        private void miLoadFromDevice_Click(object sender, EventArgs e)
        {
            if (GetSavedCurvesFromDevice != null)
                GetSavedCurvesFromDevice();
        }

        /// <summary>
        /// Extend the client range of the given control if horizontal or vertical scroll is needed
        /// </summary>
        /// <param name="p">Panel derived from <see cref="Control"/></param>
        private void ShowFullFrame(Panel p)
        {
            // Clearing pFrame first means ResetFrameSize only restores the frame if this call
            // actually changed it. rectFrame captures the geometry before any change so it can be
            // restored exactly.
            pFrame = null;
            rectFrame = new Rectangle(p.Location, p.Size);
            if (p.Bottom > ClientRectangle.Bottom)
            {
                pFrame = p;
                int i = p.Bottom - ClientRectangle.Bottom;
                // If moving the panel up by the overflow still leaves it at or below the top, it
                // is simply shifted. Otherwise it is pinned to the top, cut to the client height
                // and made scrollable.
                if (i < p.Top) p.Top -= i;
                else
                {
                    p.Top = 0;
                    // AutoScrollMinSize takes the full size before the height is reduced, so all
                    // of the original content stays reachable by scrolling.
                    p.AutoScrollMinSize = p.Size;
                    // The extra 20 pixels of width leave room next to the content once scrolling
                    // is enabled.
                    p.Width += 20;
                    p.Height = ClientRectangle.Height;
                    p.AutoScroll = true;
                }
            }
            if (p.Right > ClientRectangle.Right)
            {
                pFrame = p;
                int i = p.Right - ClientRectangle.Right;
                p.Left -= i;
            }
        }

        /// <summary>
        /// Reset control frame size if client range was changed via ShowFullFrame(<see cref="Control"/>)
        /// </summary>
        private void ResetFrameSize()
        {
            if (pFrame != null)
            {
                pFrame.Location = rectFrame.Location;
                pFrame.Size = rectFrame.Size;
                // Scrolling is switched off after the saved size is restored, returning the panel
                // to its state before ShowFullFrame.
                pFrame.AutoScroll = false;
                pFrame = null;
            }
        }

        /// <summary>
        /// Shows the Baseline Curve
        /// </summary>
        /// <param name="sender">Menu item</param>
        /// <param name="e">Click event</param>
        private void miBaseline_Click(object sender, EventArgs e)
        {
            // The flag is toggled, the menu check mark is kept in step, listeners are notified,
            // and then the bitmap is rebuilt with the new curve set.
            bBaselineCurveActive = !bBaselineCurveActive;
            miBaselineVolt.Checked = bBaselineCurveActive;
            if (BaselineCurveSelected != null)
                BaselineCurveSelected(bBaselineCurveActive);
            getBitmap();
        }

        /// <summary>
        /// Shows the Baseline Difference Curve
        /// </summary>
        /// <param name="sender">Menu item</param>
        /// <param name="e">Click event</param>
        private void miDifferenceBaseline_Click(object sender, EventArgs e)
        {
            bDifferenceBaselineCurveActive = !bDifferenceBaselineCurveActive;
            miDifferenceBaselineVolt.Checked = bDifferenceBaselineCurveActive;
            if (DifferenceBaselineCurveSelected != null)
                DifferenceBaselineCurveSelected(bDifferenceBaselineCurveActive);
            getBitmap();
        }

        /// <summary>
        /// Shows the Raw Echo Curve (Volt)
        /// </summary>
        /// <param name="sender">Menu item</param>
        /// <param name="e">Click event</param>
        private void miRawCurveVolt_Click(object sender, EventArgs e)
        {
            bRawCurveVoltActive = !bRawCurveVoltActive;
            miRawCurveVolt.Checked = bRawCurveVoltActive;
            if (RawCurveVoltCurveSelected != null)
                RawCurveVoltCurveSelected(bRawCurveVoltActive);
            getBitmap();
        }

        /// <summary>
        /// Shows the Detection Curve (Volt)
        /// </summary>
        /// <param name="sender">Menu item</param>
        /// <param name="e">Click event</param>
        private void miDetectionVolt_Click(object sender, EventArgs e)
        {
            bDetectionCurveVoltActive = !bDetectionCurveVoltActive;
            miDetectionVolt.Checked = bDetectionCurveVoltActive;
            if (DetectionVoltCurveSelected != null)
                DetectionVoltCurveSelected(bDetectionCurveVoltActive);
            getBitmap();
        }

        /// <summary>
        /// Draws the text vertically.
        /// </summary>
        /// <param name="sText">The text</param>
        /// <param name="font">The text font</param>
        /// <param name="textColor">The text color</param>
        /// <param name="iPosX">x-position</param>
        /// <param name="iPosY">y-position</param>
        private void DrawVerticalText
        (
            Graphics gr,
            string sText,
            Font font,
            Brush textColor,
            int iPosX,
            int iPosY,
            StringFormat sf
        )
        {
            SizeF textsize = gr.MeasureString(sText, font);

            // The cache swaps width and height of the measured text because the text is drawn
            // rotated by 90 degrees. For example, text measuring 60 x 14 gives a 15 x 61 bitmap.
            // The +1 keeps truncation from clipping the last pixel.
            Bitmap cache = new Bitmap((int)(textsize.Height + 1), (int)(textsize.Width + 1));
            Graphics cachegr = Graphics.FromImage(cache);
            cachegr.TextRenderingHint = textRenderingHint;
            // Translating before rotating by -90 makes the text read from bottom to top and keeps
            // it inside the bitmap.
            cachegr.TranslateTransform(0, cache.Width);
            cachegr.RotateTransform(-90);
            cachegr.DrawString(sText, font, textColor, cache.Width - cache.Height, 0);
            cachegr.ResetTransform();
            cachegr.Flush();

            // After rotation, Alignment (along the text) acts vertically and LineAlignment acts
            // horizontally, so each offset moves the opposite axis. For example, Center alignment
            // on a 61 pixel high cache gives offsety -30, centring the text on iPosY.
            int offsetx = 0, offsety = 0;
            // get the alignment of the string and offset it in order to place and align it in the right place
            if ((sf.Alignment & StringAlignment.Center) == StringAlignment.Center)
                offsety = -cache.Height / 2;
            else if ((sf.Alignment & StringAlignment.Far) == StringAlignment.Far)
                offsety = -cache.Height;

            if ((sf.LineAlignment & StringAlignment.Center) == StringAlignment.Center)
                offsetx = -cache.Width / 2;
            else if ((sf.LineAlignment & StringAlignment.Far) == StringAlignment.Far)
                offsetx = -cache.Width;

            gr.DrawImage(cache, iPosX + offsetx, iPosY + offsety);
        }
    }
}
