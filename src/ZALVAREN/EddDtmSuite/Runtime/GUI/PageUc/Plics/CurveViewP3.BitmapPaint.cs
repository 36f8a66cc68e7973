/*
 * Renders the echo curve panel into an off-screen bitmap, layer by layer, then syncs the scroll
 * bars and axis panels to the same visible range. Every device distance becomes a pixel column
 * through (value − fStartXShow) / (fEndXShow − fStartXShow) × panel width, so all bands, lines and
 * labels follow the current zoom fields. Layers go bottom-up: white fill, grey out-of-range
 * shading, green focus bands, function test band, dashed WAL line, grid image, vessel and safety
 * markers, function test lines, legend, saved and live curve images, point info, border,
 * placeholder text and range triangles. Results are kept in the fields imgBitmap, imgMinMax, imgX,
 * imgY and imgDist, and each old image is disposed before it is replaced. When a scroll bar
 * appears or vanishes, the method runs itself once more at the end.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics;
// For Dialogs P3.


#endregion


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    public partial class CurveViewP3 : UserControl, ICurveViewBase, IMessageFilter
    {
        /// <summary>
        /// Draws only when bNoPaintNow is false, the panel has a positive size and img holds the
        /// live curve image. Otherwise it returns without touching imgBitmap, the scroll bars or
        /// the axis images. Each pass rebuilds the whole picture from the fields, so the last call
        /// decides what is shown.
        /// </summary>
        private void panelBitmapPaint()
        {
            // Everything below, including the scroll bar and axis updates, shares one try block.
            // An exception at any step stops the remaining layers and is only written to the trace
            // at the end, so imgBitmap then holds whatever layers were drawn before the failure.
            try
            {
                // bNoPaintNow is set further down while a scroll bar's visibility changes. Any
                // call that arrives while it is set does nothing, and the method repaints itself
                // once the change is done.
                if (!bNoPaintNow)
                {
                    // A zero width or height would make the Bitmap constructor below throw, so
                    // such a panel is skipped entirely.
                    if ((panelBitmap.Width > 0) && (panelBitmap.Height > 0))
                    {
                        if (img != null)
                        {
                            // PicX and PicY shift the pre-rendered images (grid, live and saved
                            // curves) so that the part starting at the visible range lands at the
                            // panel origin. Each stays 0 when its back range is empty, which keeps
                            // the division below from dividing by zero.
                            int PicX = 0;
                            int PicY = 0;
                            // Example: back range 0 to 20, img 1000 px wide and fStartXShow 5 give
                            // PicX = −(5 × 1000 / 20) = −250, so the image is drawn 250 px further
                            // left.
                            if (fEndXBack != fStartXBack)
                                PicX = -1 * (int)Math.Round((double)((fStartXShow - fStartXBack) * img.Width / (fEndXBack - fStartXBack)));
                            // PicY works from the top edge, fEndYShow against fEndYBack, because y
                            // grows downward in the image. Example: back range 0 to 100, img 400
                            // px high and fEndYShow 80 give PicY = (80 − 100) × 400 / 100 = −80.
                            if (fEndYBack != fStartYBack)
                                PicY = (int)Math.Round((double)((fEndYShow - fEndYBack) * img.Height / (fEndYBack - fStartYBack)));

                            // The panel bitmap is rebuilt at the panel's current size on every
                            // pass, and the previous one is disposed first to release its GDI
                            // resources.
                            if (imgBitmap != null)
                                imgBitmap.Dispose();
                            // Drawing starts on a white background the size of the panel, with
                            // text rendering taken from the textRenderingHint field.
                            imgBitmap = new Bitmap(panelBitmap.Width, panelBitmap.Height);
                            Graphics gfxBitmap = Graphics.FromImage(imgBitmap);
                            gfxBitmap.TextRenderingHint = textRenderingHint;
                            gfxBitmap.Clear(Color.White);

                            // Both extra-info records are looked up in the adjustment block and
                            // reused by the focus, vessel and function test sections. A null here
                            // means those later sections skip their Plus3 or Flex parts.
                            AdditionalInformationEchoCurveP3 esiePlus3 = null;
                            AdditionalInformationEchoCurveP3Flex esiePlusMFlex = null;

                            // bLeft and bRight record that a boundary of the adjustment range fell
                            // inside the panel. The black triangles for them are drawn at the very
                            // end so that they sit above the curves and text.
                            bool bRight = false;
                            bool bLeft = false;

							// The extreme initial values are placeholders. They are read at the
							// end only when bLeft or bRight is set, and that happens only after
							// both have been assigned real pixel positions.
							int minRange = Int32.MinValue;
                            int maxRange = Int32.MaxValue;

                            // The grey out-of-range shading and its percent labels are built only
                            // for device types other than the three tested here. For those three,
                            // the Plus3 and Flex records are not fetched in this block.
                            if (!(P3Functions.IsAura(context.DeviceTypeId) || P3Functions.IsPuls42(context.DeviceTypeId) || P3Functions.IsAirG2(context.DeviceTypeId)))
                            {
                                // minPos und maxPos leicht ausgrauen!
                                float minPos = 0;
                                float maxPos = 0;
                                if (eCurveViewMode == CurveViewEvents.CurveViewMode.DTM)
                                {
                                    // In DTM mode the sensor info strings supply the starting
                                    // range, and both must be non-empty before they are parsed.
                                    // Values found in the echo shot below replace them.
                                    if ((ecv.SensorInfo.Min_abgleich != "") && (ecv.SensorInfo.Max_abgleich != ""))
                                    {
                                        minPos = (float)DtmMethodsBase.DoubleParse(ecv.SensorInfo.Min_abgleich);
                                        maxPos = (float)DtmMethodsBase.DoubleParse(ecv.SensorInfo.Max_abgleich);
                                    }
                                }
                                if (es != null)
                                {
                                    esiePlus3 = (AdditionalInformationEchoCurveP3)es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve);
                                    esiePlusMFlex = (AdditionalInformationEchoCurveP3Flex)es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3);

                                    int iIndex = 0;
                                    int iCount = 0;
                                    if (GetCurrentIndex != null)
                                        iIndex = GetCurrentIndex() + 1;
                                    if (GetNumberOfShots != null)
                                        iCount = GetNumberOfShots();

                                    // The range sources apply in rising priority: sensor info,
                                    // then the Plus3 record, then the adjustment info item, then
                                    // the Flex record. Each present source overwrites what came
                                    // before, so the Flex values win when several exist.
                                    if (esiePlus3 != null)
                                    {
                                        minPos = (float)esiePlus3.MinAdjustment;
                                        maxPos = (float)esiePlus3.MaxAdjustment;

                                    }

                                    AbgleichInformationen pai = (AbgleichInformationen)es.GetItemData((int)EchoShot.EchoShotItems.AbgleichInfoP2);
                                    if (pai != null)
                                    {
                                        minPos = (float)pai.MinAbgleich;
                                        maxPos = (float)pai.MaxAbgleich;
                                    }

                                    if (esiePlusMFlex != null)
                                    {
                                        {
                                            minPos = (float)esiePlusMFlex.AbgleichMinGesamtfuellstand;
                                            maxPos = (float)esiePlusMFlex.AbgleichMaxGesamtfuellstand;
                                            float fAbgleichMinTrennschicht = (float)esiePlusMFlex.AbgleichMinTrennschicht;
                                            float fAbgleichMaxTrennschicht = (float)esiePlusMFlex.AbgleichMaxTrennschicht;
                                        }
                                    }
                                }
                                // Shading runs only when at least one bound is above zero, so a
                                // shot with both bounds at zero leaves the panel unshaded.
                                // Example: visible range 0 to 10, width 500, minPos 9 and maxPos 1
                                // give minRange 450 and maxRange 50.
                                if ((minPos > 0) || (maxPos > 0))
                                {
                                    string sZero = "0 %";
                                    string sOne = "100 %";
                                    minRange = (int)((minPos - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
                                    maxRange = (int)((maxPos - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);

                                    // After this step maxRange always holds the smaller pixel (the
                                    // left boundary) and minRange the larger one. The labels are
                                    // swapped along with them so each label stays with its own
                                    // bound. Example: minPos 1 → 50 and maxPos 9 → 450 become
                                    // maxRange 50 labelled "0 %" and minRange 450 labelled "100
                                    // %".
                                    if (maxRange > minRange)
                                    {
                                        int tempRange = maxRange;
                                        maxRange = minRange;
                                        minRange = tempRange;
                                        string stemp = sZero;
                                        sZero = sOne;
                                        sOne = stemp;
                                    }

                                    if (imgMinMax != null)
                                        imgMinMax.Dispose();

                                    // imgMinMax is a 12 px strip as wide as panelX that carries
                                    // only the percent labels. Each label is centred on its column
                                    // by half its measured width and shifted by panelX.Width −
                                    // panelBitmap.Width, so it lines up with the bitmap column it
                                    // names.
                                    imgMinMax = new Bitmap(panelX.Width, 12);
                                    Graphics gfxMinMax = Graphics.FromImage(imgMinMax);
                                    gfxMinMax.TextRenderingHint = textRenderingHint;
                                    gfxMinMax.Clear(Color.White);


                                    // Left shading works in three cases. A boundary inside the
                                    // panel greys 0 to maxRange, sets bLeft and writes its label.
                                    // A boundary at or beyond the right edge greys the whole
                                    // panel, since the entire view lies left of it. A negative
                                    // maxRange draws nothing on this side.
                                    if (maxRange >= 0)
                                    {
                                        if (maxRange < panelBitmap.Width - 1)
                                        {
                                            gfxBitmap.FillRectangle((new SolidBrush(Color.FromArgb(235, 235, 235))), 0, 0, maxRange, panelBitmap.Height);
                                            bLeft = true;
                                            Point p = new Point(maxRange, panelBitmap.Height);
                                            Point[] points = { p, new Point(p.X, p.Y - 15), new Point(p.X + 7, p.Y) };
                                            SizeF size = gfxMinMax.MeasureString(sOne, fnt);
                                            gfxMinMax.DrawString(sOne, fnt, Brushes.Black, p.X - size.Width / 2 + (panelX.Width - panelBitmap.Width), 0);
                                        }
                                        else
                                            gfxBitmap.FillRectangle((new SolidBrush(Color.FromArgb(235, 235, 235))), 0, 0, panelBitmap.Width, panelBitmap.Height);
                                    }

                                    // Right shading mirrors the left. A boundary strictly inside
                                    // greys from minRange to the right edge and sets bRight. A
                                    // boundary at or left of 0 greys the whole panel, and one at
                                    // or beyond width − 1 draws nothing.
                                    if (minRange < panelBitmap.Width - 1)
                                    {
                                        if (minRange > 0)
                                        {
                                            gfxBitmap.FillRectangle((new SolidBrush(Color.FromArgb(235, 235, 235))), minRange, 0, panelBitmap.Width - minRange, panelBitmap.Height);
                                            bRight = true;
                                            Point p = new Point(minRange, panelBitmap.Height);
                                            Point[] points = { p, new Point(p.X, p.Y - 15), new Point(p.X - 7, p.Y) };
                                            SizeF size = gfxMinMax.MeasureString(sZero, fnt);
                                            gfxMinMax.DrawString(sZero, fnt, Brushes.Black, p.X - size.Width / 2 + (panelX.Width - panelBitmap.Width), 0);
                                        }
                                        else
                                            gfxBitmap.FillRectangle((new SolidBrush(Color.FromArgb(235, 235, 235))), 0, 0, panelBitmap.Width, panelBitmap.Height);
                                    }
                                    gfxMinMax.Flush();
                                    gfxMinMax.Dispose();
                                }
                            }

                            #region zeichne Fokussierbereich
                            // minFse and maxFse hold the main focus range. They are read from
                            // Plus3 first and then from Flex, which overrides when present.
                            float minFse = 0;
                            float maxFse = 0;
                            // Focus bands are drawn only while the focus option is on and a shot
                            // is loaded.
                            if (bFocusAreaActive)
                            {
                                if (es != null)
                                {
                                    // For the three device types that skipped the adjustment
                                    // block, esiePlus3 is still null, so it is fetched here.
                                    // esiePlusMFlex stays null for them, so only the Plus3 focus
                                    // range can apply.
                                    if (P3Functions.IsAura(context.DeviceTypeId) || P3Functions.IsPuls42(context.DeviceTypeId) || P3Functions.IsAirG2(context.DeviceTypeId))
                                        esiePlus3 = (AdditionalInformationEchoCurveP3)es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve);

                                    if (esiePlus3 != null)
                                    {
                                        minFse = (float)esiePlus3.FocusRangeStart;
                                        maxFse = (float)esiePlus3.FocusRangeEnd;
                                    }

                                    // This second pair is a separate focus range that only the
                                    // Flex record supplies. It gets its own band below.
                                    float minFseGala = 0;
                                    float maxFseGala = 0;
                                    if (esiePlusMFlex != null)
                                    {
                                        minFse = (float)esiePlusMFlex.FokussierbereichAnfang;
                                        maxFse = (float)esiePlusMFlex.FokussierbereichEnde;
                                        minFseGala = (float)esiePlusMFlex.FokussierbereichTrennschichtAnfang;
                                        maxFseGala = (float)esiePlusMFlex.FokussierbereichTrennschichtEnde;
                                    }

                                    if ((minFse > 0) || (maxFse > 0))
                                    {
                                        // The ends are computed in float first so that one far
                                        // beyond the panel can be clamped to Int16.MaxValue
                                        // (32767) before use. Values below zero are not clamped
                                        // here but are limited to 0 further down.
                                        float start = (minFse - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width;
                                        float end = (maxFse - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width;

                                        int iStart = (int)start;
                                        int iEnd = (int)end;
                                        if (start > Int16.MaxValue)
                                        {
                                            iStart = Int16.MaxValue;
                                        }
                                        if (end > Int16.MaxValue)
                                        {
                                            iEnd = Int16.MaxValue;
                                        }
                                        int RangeBegin;
                                        int RangeEnd;

                                        // The ends are ordered so that iStart ≤ iEnd, whichever
                                        // order the record stores them in.
                                        if (iStart > iEnd)
                                        {
                                            int iTemp = iEnd;
                                            iEnd = iStart;
                                            iStart = iTemp;
                                        }

                                        // RangeEnd becomes the left pixel and RangeBegin the right
                                        // one, each clamped to 0..width − 1, and the fill covers
                                        // RangeEnd to RangeBegin inclusive. Example: width 500,
                                        // iStart −20 and iEnd 120 give a 121 px band from 0. A
                                        // range wholly left (iEnd ≤ 0) or wholly right (iStart ≥
                                        // width − 1) leaves RangeEnd ≥ RangeBegin, and nothing is
                                        // drawn.
                                        RangeBegin = 0;
                                        RangeEnd = panelBitmap.Width - 1;

                                        if (iEnd > 0)
                                        {
                                            if (iEnd < panelBitmap.Width - 1)
                                            {
                                                RangeBegin = iEnd;
                                            }
                                            else
                                                RangeBegin = panelBitmap.Width - 1;
                                        }
                                        if (iStart < panelBitmap.Width - 1)
                                        {
                                            if (iStart > 0)
                                            {
                                                RangeEnd = iStart;
                                            }
                                            else
                                                RangeEnd = 0;
                                        }

                                        if (RangeEnd < RangeBegin)
                                        {
                                            // The green is translucent (alpha 75), so grey shading
                                            // underneath stays visible where the two overlap.
                                            gfxBitmap.FillRectangle((new SolidBrush(Color.FromArgb(75, 0, 255, 0))), RangeEnd, 0, RangeBegin - RangeEnd + 1, panelBitmap.Height);
                                        }
                                    }
                                    // The Flex-only second range uses the same ordering and
                                    // clamping as the main focus range, but without the Int16
                                    // limit.
                                    if ((minFseGala > 0) || (maxFseGala > 0))
                                    {
                                        int iStartFseG = (int)((minFseGala - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
                                        int iEndFseG = (int)((maxFseGala - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);

                                        if (iStartFseG > iEndFseG)
                                        {
                                            int iTemp = iEndFseG;
                                            iEndFseG = iStartFseG;
                                            iStartFseG = iTemp;
                                        }

                                        int iRangeBegin = 0;
                                        int iRangeEnd = panelBitmap.Width - 1;

                                        if (iEndFseG > 0)
                                        {
                                            if (iEndFseG < panelBitmap.Width - 1)
                                            {
                                                iRangeBegin = iEndFseG;
                                            }
                                            else
                                                iRangeBegin = panelBitmap.Width - 1;
                                        }
                                        if (iStartFseG < panelBitmap.Width - 1)
                                        {
                                            if (iStartFseG > 0)
                                            {
                                                iRangeEnd = iStartFseG;
                                            }
                                            else
                                                iRangeEnd = 0;
                                        }

                                        if (iRangeEnd < iRangeBegin)
                                        {
                                            gfxBitmap.FillRectangle((new SolidBrush(Color.FromArgb(75, 0, 255, 0))), iRangeEnd, 0, iRangeBegin - iRangeEnd + 1, panelBitmap.Height);
                                        }
                                    }
                                }
                            }
                            #endregion

                            #region Zeichnen der Vergleichsbereiche der Funktionstest

                            // The function test compare region is filled here, before the grid, as
                            // a translucent band. Its boundary lines and labels are drawn later,
                            // above the vessel markers. The with-medium data is used when both
                            // flags are set.
                            if (es != null)
                            {
                                SilFunctionTestData silFunctionTestData = (SilFunctionTestData)es.GetItemData((int)EchoShot.EchoShotItems.SilFunctionTestData);
                                SilFunctionTestDataPart silFunctionTestPart = null;

                                if (silFunctionTestData != null)
                                {
                                    if (bSilFunctionTestWithMediumActive)
                                        silFunctionTestPart = silFunctionTestData.SilFunctionTestDataWithMedium;
                                    else if (bSilFunctionTestWithoutMediumActive)
                                        silFunctionTestPart = silFunctionTestData.SilFunctionTestDataWithoutMedium;
                                }

                                if (silFunctionTestPart != null)
                                {
                                    Pen pLowerSensingRange = new Pen(Color.Goldenrod);
                                    // Goldenrod at alpha 64, so the band tints the layers below
                                    // rather than hiding them.
                                    Color semiTransparetColor = Color.FromArgb(64, Color.Goldenrod.R, Color.Goldenrod.G, Color.Goldenrod.B);
                                    Brush brushLowSensingRange = new SolidBrush(semiTransparetColor);

                                    // Both region ends use the same distance-to-pixel mapping as
                                    // every other marker, and the band is posX2 − posX wide.
                                    int posX = (int)((silFunctionTestPart.CompareRegionBegin - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
                                    int posX2 = (int)((silFunctionTestPart.CompareRegionEnd - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);

                                    gfxBitmap.FillRectangle(brushLowSensingRange, posX, 0, posX2 - posX, panelBitmap.Height);

                                }
                            }
                            #endregion

                            #region Zeichnen der WAL-Linie



                            // The dashed WAL line position comes from the false-echo curve record
                            // when its end value is positive. Otherwise it comes from the ST_Ende
                            // item, when that item parses to a positive number.
                            if (es != null)
                            {
                                float wal = 0;
                                EchoKurveData eccp = (EchoKurveData)es.GetItemData((int)EchoShot.EchoShotItems.Stoerechokurve);

                                // The record's end value is divided by 100 before use. Example:
                                // 350 becomes 3.5, which is then mapped to a pixel like any other
                                // distance.
                                if ((eccp != null) && (eccp.EndStoerechospeicher > 0))
                                    wal = (float)eccp.EndStoerechospeicher / 100;
                                else if ((es.GetItemData((int)EchoShot.EchoShotItems.ST_Ende) != null) && (DtmMethodsBase.DoubleParse(es.GetItemData((int)EchoShot.EchoShotItems.ST_Ende).ToString()) > 0))
                                {
                                    wal = (float)DtmMethodsBase.DoubleParse(es.GetItemData((int)EchoShot.EchoShotItems.ST_Ende).ToString());
                                }

                                // Zero or a negative result means no line is drawn. The pen is 2
                                // px wide with 5 px dashes and 5 px gaps.
                                if (wal > 0)
                                {
                                    int val = (int)((wal - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
                                    Pen pEwAusb = new Pen(Color.Blue, 2);
                                    pEwAusb.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                                    pEwAusb.DashPattern = new float[] { 5, 5 };

                                    gfxBitmap.DrawLine(pEwAusb, val, 0, val, panelBitmap.Height);
                                }
                            }
                            #endregion

                            // The grid image goes over the shading and bands but under every
                            // marker and curve. It is offset by PicX and PicY, like the curve
                            // images.
                            gfxBitmap.DrawImage(imgGrid, PicX, PicY);
                            // posVessel, posAddRange and isolation stay 0 unless a Plus3 or Flex
                            // record is present. A 0 later suppresses the matching line.
                            float posVessel = 0;
                            float posAddRange = 0;
                            float isolation = 0;


                            // The vessel height, safety distance and isolation markers need at
                            // least one of the two extra-info records.
                            if ((es != null) && ((esiePlus3 != null) || (esiePlusMFlex != null)))
                            {
                                string anzeigename = "";
                                string sicherheitabstand = "";
                                if (esiePlus3 != null)
                                {
                                    // With Plus3, the vessel line sits at VesselHeight and the
                                    // safety line at VesselHeight + AddRange. The label text
                                    // depends on whether the sensor is a Puls2x.
                                    posVessel = (float)esiePlus3.VesselHeight;
                                    posAddRange = (float)(esiePlus3.VesselHeight + esiePlus3.AddRange);

                                    if (ecv.SensorInfo.IsPuls2x())
                                        anzeigename = dictionary.Text(DtmIds.YmlDammwandabstand);
                                    else
                                        anzeigename = dictionary.Text(DtmIds.YmlBehaelterhoehe);

                                    sicherheitabstand = dictionary.Text(DtmIds.YmlSicherheitsabstand);
                                }
                                // Flex overrides Plus3 when both exist, supplying probe length,
                                // probe length plus end safety, and the isolation end, which only
                                // Flex provides.
                                if (esiePlusMFlex != null)
                                {
                                    posVessel = (float)esiePlusMFlex.SondenLaenge;
                                    posAddRange = (float)(esiePlusMFlex.SicherheitAmSondenende + esiePlusMFlex.SondenLaenge);
                                    anzeigename = dictionary.Text(DtmIds.YmlLaengeMesssonde);
                                    sicherheitabstand = dictionary.Text(DtmIds.YmlSicherheitsabstandSondenende);

                                    isolation = (float)esiePlusMFlex.EndeWirksameStoersignalausblendung;
                                }

                                // The safety position is limited to the measuring distance of the
                                // shot. The MB_Ende item is unboxed as a double. Any other
                                // stored type throws, and the catch at the end of this method then
                                // aborts the whole paint.
                                if (posAddRange > (double)es.GetItemData((int)EchoShot.EchoShotItems.MB_Ende))
                                    posAddRange = (float)(double)es.GetItemData((int)EchoShot.EchoShotItems.MB_Ende);
                                // sfVertical is shared and changed by the vessel and safety
                                // labels. Each label sets its own LineAlignment just before it is
                                // drawn.
                                StringFormat sfVertical = new StringFormat();
                                sfVertical.FormatFlags = StringFormatFlags.DirectionVertical;
                                sfVertical.Alignment = StringAlignment.Center;

                                Pen pEib = new Pen(Color.CadetBlue);
                                pEib.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                                Pen pIsolation = new Pen(Color.Blue);
                                pIsolation.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                                int iPosIn;
                                // When the y axis shows dB, labels are centred on the panel's
                                // middle height. Otherwise they are anchored at the bottom with
                                // Far alignment.
                                if (labelY.Text == "dB")
                                {
                                    iPosIn = panelBitmap.ClientSize.Height / 2;
                                    sfVertical.Alignment = StringAlignment.Center;
                                }
                                else
                                {
                                    iPosIn = panelBitmap.ClientSize.Height - 1;
                                    sfVertical.Alignment = StringAlignment.Far;
                                }

                                // Isolation, vessel and safety markers appear only for the two
                                // service user levels or for a FlexP3 sensor.
                                if (context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 || context.DtmUser == DtmContext.DtmUsers.ServiceEbene2 || ecv.SensorInfo.IsFlexP3())
                                {
                                    int posIsolation = 0;
                                    if (isolation > 0)
                                    {
                                        // The isolation line is drawn only when its pixel lies
                                        // strictly inside the panel, from 1 to width − 2.
                                        posIsolation = (int)((isolation - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
                                        if (posIsolation > 0)
                                        {
                                            if (posIsolation < panelBitmap.ClientSize.Width - 1)
                                            {
                                                // A copy of sfVertical is used so that forcing Far
                                                // alignment for this label does not change the
                                                // shared format used by the vessel labels.
                                                StringFormat sf = new StringFormat(sfVertical);
                                                sf.Alignment = StringAlignment.Far;
                                                string s = dictionary.Text(DtmIds.YmlStorechospeicherWirksam);
                                                // The label goes left of the line (LineAlignment
                                                // Far, at x − 3) when at least fnt.Height + 2 px lie
                                                // to the left of the line. Otherwise it goes on the
                                                // right side (Near, at x).
                                                if (posIsolation > fnt.Height + 1)
                                                {
                                                    sf.LineAlignment = StringAlignment.Far;
                                                    DrawVerticalText(gfxBitmap, s, fnt, Brushes.Blue, posIsolation - 3, iPosIn, sf);
                                                }
                                                else
                                                {
                                                    sf.LineAlignment = StringAlignment.Near;
                                                    DrawVerticalText(gfxBitmap, s, fnt, Brushes.Blue, posIsolation, iPosIn, sf);
                                                }
                                                gfxBitmap.DrawLine(pIsolation, posIsolation, 0, posIsolation, panelBitmap.ClientSize.Height);
                                            }
                                        }
                                    }
                                }



                                if (context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 || context.DtmUser == DtmContext.DtmUsers.ServiceEbene2 || ecv.SensorInfo.IsFlexP3())
                                {
                                    // posEib also keeps the safety label clear of the vessel
                                    // label, and it stays 0 when no vessel pixel is computed.
                                    int posEib = 0;
                                    if (posVessel > 0)
                                    {
                                        posEib = (int)((posVessel - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
                                        if (posEib > 0)
                                        {
                                            if (posEib < panelBitmap.ClientSize.Width - 1)
                                            {
                                                // The label is placed the same way as the isolation
                                                // label: on the left when one text height fits
                                                // before the line, otherwise on the right.
                                                if (posEib > fnt.Height + 1)
                                                {
                                                    sfVertical.LineAlignment = StringAlignment.Far;
                                                    DrawVerticalText(gfxBitmap, anzeigename, fnt, Brushes.CadetBlue, posEib - 3, iPosIn, sfVertical);
                                                }
                                                else
                                                {
                                                    sfVertical.LineAlignment = StringAlignment.Near;
                                                    DrawVerticalText(gfxBitmap, anzeigename, fnt, Brushes.CadetBlue, posEib, iPosIn, sfVertical);
                                                }
                                                gfxBitmap.DrawLine(pEib, posEib, 0, posEib, panelBitmap.ClientSize.Height);
                                            }
                                        }
                                    }
                                    // The safety line needs three things: the sensor must report a
                                    // valid vessel height and add range, the safety position must
                                    // be non-negative, and the vessel height must be above zero.
                                    // Unlike the other markers, it is still drawn when it falls
                                    // exactly on the right edge (posSi ≤ width).
                                    if (ecv.SensorInfo.HasValidVesselHeightAddRange)
                                    {
                                        if ((posAddRange >= 0) && (posVessel > 0))
                                        {
                                            int posSi = (int)((posAddRange - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
                                            if (posSi > 0)
                                            {
                                                if (posSi <= panelBitmap.ClientSize.Width)
                                                {
                                                    // Only the Plus3 path gets a text label. With Flex
                                                    // data alone, only the line is drawn.
                                                    if (esiePlus3 != null)
                                                    {
                                                        // The label goes left of the line only when one text
                                                        // height fits and the line lies at least fnt.Height
                                                        // + 3 px right of the vessel line. Otherwise it goes
                                                        // to the right, so it is not placed onto the vessel
                                                        // label.
                                                        if ( posSi > fnt.Height + 1 && posSi > posEib + fnt.Height + 3)
                                                        {
                                                            sfVertical.LineAlignment = StringAlignment.Far;
                                                            DrawVerticalText(gfxBitmap, sicherheitabstand, fnt, Brushes.CadetBlue, posSi - 3, iPosIn, sfVertical);
                                                        }
                                                        else
                                                        {
                                                            sfVertical.LineAlignment = StringAlignment.Near;
                                                            DrawVerticalText(gfxBitmap, sicherheitabstand, fnt, Brushes.CadetBlue, posSi, iPosIn, sfVertical);
                                                        }
                                                    }
                                                    gfxBitmap.DrawLine(pEib, posSi, 0, posSi, panelBitmap.ClientSize.Height);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The result icon and label stay hidden unless a function test part is
                            // found below. Their visibility is applied after the block.
                            bSilFunctionTestResultVisible = false;
                            if (es != null)
                            {
                                // This uses the same with/without-medium choice as the compare
                                // band above, now drawing the region's boundary lines on top of
                                // the vessel markers.
                                SilFunctionTestData silFunctionTestData = (SilFunctionTestData)es.GetItemData((int)EchoShot.EchoShotItems.SilFunctionTestData);
                                SilFunctionTestDataPart silFunctionTestPart = null;

                                if (silFunctionTestData != null)
                                {
                                    if (bSilFunctionTestWithMediumActive)
                                        silFunctionTestPart = silFunctionTestData.SilFunctionTestDataWithMedium;
                                    else if (bSilFunctionTestWithoutMediumActive)
                                        silFunctionTestPart = silFunctionTestData.SilFunctionTestDataWithoutMedium;
                                }

                                if (silFunctionTestPart != null)
                                {
                                    Pen pLowerSecurityArea = new Pen(Color.Goldenrod);
                                    Color semiTransparetColor = Color.FromArgb(64, Color.Goldenrod.R, Color.Goldenrod.G, Color.Goldenrod.B);
                                    Brush brushLowSecurityArea = new SolidBrush(semiTransparetColor);
                                    
                                    Pen pUpperSecurityArea = new Pen(Color.Goldenrod);

                                    int posX = (int)((silFunctionTestPart.CompareRegionBegin - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
                                    int posX2 = (int)((silFunctionTestPart.CompareRegionEnd - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
                                    // posX3 is the maximum adjustment point. It is drawn as a
                                    // dashed line (10 px dash, 10 px gap), with a value label,
                                    // only when the prediction is valid.
                                    int posX3 = (int)((silFunctionTestPart.MaxAdjustmentPoint - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
                                    gfxBitmap.DrawLine(pLowerSecurityArea, posX, 0, posX, panelBitmap.Height);
                                    gfxBitmap.DrawLine(pLowerSecurityArea, posX2, 0, posX2, panelBitmap.Height);

                                    pUpperSecurityArea.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                                    pUpperSecurityArea.DashPattern = new float[] { 10, 10 };

                                    if (silFunctionTestPart.PredictionUpperAdjustmentValid)
                                    {
                                        // The value shows three decimals by default, none for unit
                                        // id 49 and two for unit id 47.
                                        string format = "0.000";
                                        if (iUnitId == 49)
                                        {
                                            format = "0";
                                        }
                                        if (iUnitId == 47)
                                        {
                                            format = "0.00";
                                        }
                                        // The point is converted from unit id 45 into the current
                                        // iUnitId before formatting, and the unit's name is
                                        // appended, giving "<text> (<value> <unit>)".
                                        string Pos3D = UnitConversionTable.ConvertUnit((double)silFunctionTestPart.MaxAdjustmentPoint, 45, iUnitId, null).ToString(format);
                                        string m = new UnitList(UnitList.Table.Normal).Unit(iUnitId);

                                        string sANameSecurityArea = (dictionary.Text(DtmIds.YmlSILFunctionTestMaxAdjustmentValue) + " (" + Pos3D + " " + m).Trim() + ")";

                                        gfxBitmap.DrawLine(pUpperSecurityArea, posX3, 0, posX3, panelBitmap.Height);

                                        // Berechne die Größe des Texts.
                                        StringFormat drawFormat = new StringFormat();
                                        drawFormat.FormatFlags = StringFormatFlags.DirectionVertical;

                                        // The label's measured length plus 16 px is passed to
                                        // DrawVerticalText as its y anchor, so a longer label gets
                                        // a larger anchor.
                                        SizeF sizeSLeft = gfxBitmap.MeasureString(sANameSecurityArea, fnt);
                                        int iStack = 16 + (int)sizeSLeft.Width;

                                        drawFormat.Alignment = StringAlignment.Far;
                                        // Near the right edge, within fnt.Height + 3 px, the label
                                        // goes 2 px left of the line. Elsewhere it goes 2 px to
                                        // the right.
                                        if (posX3 > panelBitmap.Width - fnt.Height - 3)
                                        {
                                            drawFormat.LineAlignment = StringAlignment.Far;
                                            DrawVerticalText(gfxBitmap, sANameSecurityArea, fnt, Brushes.Goldenrod, posX3 - 2, iStack, drawFormat);
                                        }
                                        else
                                        {
                                            drawFormat.LineAlignment = StringAlignment.Near;
                                            DrawVerticalText(gfxBitmap, sANameSecurityArea, fnt, Brushes.Goldenrod, posX3 + 2, iStack, drawFormat);
                                        }
                                    }

                                    bSilFunctionTestResultVisible = true;
                                    // The key joins the test result and the medium flag. The icon
                                    // file and text are reloaded only when the key differs from
                                    // the one stored in the picture box's Tag, so repeated paints
                                    // reuse the loaded image.
                                    string key=silFunctionTestPart.TestResult.ToString() + "_" + bSilFunctionTestWithMediumActive.ToString();
                                    if (pictureBoxSilFunctionTestResult?.Tag?.ToString() != key)
                                    {                                        
                                        // wurde geändert... auffrischen
                                        pictureBoxSilFunctionTestResult.Tag = key;
                                        // A TestResult of 1 selects the passed icon and text, and
                                        // every other value selects the failure ones. Both icons
                                        // load from the icons folder under context.DtmPath.
                                        if (silFunctionTestPart.TestResult == 1)
                                        {
                                            imgSilFunctionTestResult = new Bitmap(context.DtmPath + "\\icons\\device ok.ico");
                                            sSilFunctionTestResult = dictionary.Text(bSilFunctionTestWithMediumActive ? DtmIds.YmlPassedWithMedium : DtmIds.YmlPassedWithoutMedium);                                          
                                        }
                                        else
                                        {
                                            imgSilFunctionTestResult = new Bitmap(context.DtmPath + "\\icons\\device failure.ico");
                                            sSilFunctionTestResult = dictionary.Text(bSilFunctionTestWithMediumActive ? DtmIds.YmlNotPassedWithMedium : DtmIds.YmlNotPassedWithoutMedium);
                                        }
                                        
                                        pictureBoxSilFunctionTestResult.Image = imgSilFunctionTestResult;
                                        labelSilFunctionTestResult.Text = sSilFunctionTestResult;
                                        // The label ends 6 px left of the icon, using its width
                                        // after the new text has been set.
                                        labelSilFunctionTestResult.Left = pictureBoxSilFunctionTestResult.Left - labelSilFunctionTestResult.Width - 6;
                                    }
                                }
                            }

                            // Visibility is applied on every pass, so the icon and label disappear
                            // as soon as neither function test flag finds data.
                            pictureBoxSilFunctionTestResult.Visible = bSilFunctionTestResultVisible;
                            labelSilFunctionTestResult.Visible = bSilFunctionTestResultVisible;

                            #region zeichne Infos ins Bild
                            // The legend is drawn at the top right of the panel. sText exists only
                            // for measuring: all entries are joined with newlines so MeasureString
                            // returns the width of the longest, and every entry is then drawn
                            // starting at panel width minus that width.
                            if (bOptionsLegendeActive)
                            {
                                string sText = "";
                                if (bEchoCurveActive)
                                    sText = sText + "\n" + sEchoCurveName;
                                if (bDetectionCurveActive)
                                    sText = sText + "\n" + sDetektionCurveName;
                                if (bErrorCurveActive)
                                    sText = sText + "\n" + sFalseSignalCurveName;
                                if (bEchoCurveLogActive)
                                    sText = sText + "\n" + sLogEchoCurveName;
                                if (bRawCurveActive)
                                    sText = sText + "\n" + sRawCurveName;
                                if (bEchoCurveComparisonActive)
                                    sText = sText + "\n" + sEchoCurveComparisonName;
                                if (bOverfillActive)
                                    sText = sText + "\n" + sOverfillName;
                                if (bRawCurveVoltActive)
                                    sText = sText + "\n" + sEchoCurveName;
                                if (bBaselineCurveActive)
                                    sText = sText + "\n" + sBaselineCurve;
                                if (bDifferenceBaselineCurveActive)
                                    sText = sText + "\n" + sDifferenceBaselineCurve;
                                if (bDetectionCurveVoltPosActive)
                                    sText = sText + "\n" + sDetectionTresholdCurvePos;
                                if (bDetectionCurveVoltNegActive)
                                    sText = sText + "\n" + sDetectionTresholdCurveNeg;
                                if (bSilFunctionTestWithMediumActive)
                                    sText = sText + "\n" + sSilFunctionTestWithMedium;
                                if (bSilFunctionTestWithoutMediumActive)
                                    sText = sText + "\n" + sSilFunctionTestWithoutMedium;

                                // Held-curve names join the measurement only while the hold box is
                                // checked. Each set bit in iSavedCurvesShows adds one line, and
                                // some bits add the same name.
                                if (cbHold.Checked)
                                {
                                    if ((iSavedCurvesShows & 0x4000) != 0)
                                        sText = sText + "\n" + sEchoCurveNameHold;
                                    if ((iSavedCurvesShows & 0x2000) != 0)
                                        sText = sText + "\n" + sDetektionCurveNameHold;
                                    if ((iSavedCurvesShows & 0x8000) != 0)
                                        sText = sText + "\n" + sFalseSignalCurveNameHold;
                                    if ((iSavedCurvesShows & 0x1000) != 0)
                                        sText = sText + "\n" + sRawCurveNameHold;
                                    if ((iSavedCurvesShows & 0x400) != 0)
                                        sText = sText + "\n" + sEchoCurveNameHold;
                                    if ((iSavedCurvesShows & 0x100) != 0)
                                        sText = sText + "\n" + sDetektionCurveNameHold;
                                    if ((iSavedCurvesShows & 0x200) != 0)
                                        sText = sText + "\n" + sFalseSignalCurveNameHold;
                                    if ((iSavedCurvesShows & 0x800) != 0)
                                        sText = sText + "\n" + sLogEchoCurveNameHold;
                                    if ((iSavedCurvesShows & 0x00020000) != 0)
                                        sText = sText + "\n" + sOverfillNameHold;
                                    if ((iSavedCurvesShows & 0x00100000) != 0)
                                        sText = sText + "\n" + sEchoCurveNameHold;
                                    if ((iSavedCurvesShows & 0x00200000) != 0)
                                        sText = sText + "\n" + sBaselineCurveHold;
                                    if ((iSavedCurvesShows & 0x00400000) != 0)
                                        sText = sText + "\n" + sDifferenceBaselineCurveHold;
                                    if ((iSavedCurvesShows & 0x00800000) != 0)
                                        sText = sText + "\n" + sDetectionTresholdCurvePosHold;
                                    if ((iSavedCurvesShows & 0x01000000) != 0)
                                        sText = sText + "\n" + sDetectionTresholdCurveNegHold;
                                }

                                // Removes the leading newline left by the first entry. An empty
                                // legend skips this.
                                if (sText.Length > 0)
                                    sText = sText.Remove(0, 1);

                                // Den Text zeichen
                                float fWidth = gfxBitmap.MeasureString(sText, labelX.Font).Width;
                                // fTextHeight, the height of one line, is the row step, and rows
                                // start 5 px from the top. Example: with a 13 px line, the rows
                                // sit at y 5, 18, 31 and so on.
                                float fTextHeight = gfxBitmap.MeasureString("X", labelX.Font).Height;
                                float iHighText = 5;

                                string sDrawText;

                                // Each active entry draws its name in its curve colour plus a 15
                                // px sample line, from 20 to 5 px left of the text, at the text's
                                // vertical middle. It then steps down one row, so the order of
                                // these blocks fixes the order of the rows.
                                if (bEchoCurveActive)
                                {
                                    sDrawText = sEchoCurveName;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Red, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Red, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (bDetectionCurveActive)
                                {
                                    sDrawText = sDetektionCurveName;
                                    // The detection curve colour depends on the sensor: green for
                                    // Flex sensors, black otherwise. The held entry below follows
                                    // the same split with DarkSeaGreen and Gray.
                                    if (ecv.SensorInfo.IsFlex())
                                    {
                                        gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Green, panelBitmap.Width - fWidth, iHighText);
                                        gfxBitmap.DrawLine(Pens.Green, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);

                                    }
                                    else
                                    {
                                        gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Black, panelBitmap.Width - fWidth, iHighText);
                                        gfxBitmap.DrawLine(Pens.Black, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    }
                                    iHighText += fTextHeight;
                                }
                                if (bErrorCurveActive)
                                {
                                    sDrawText = sFalseSignalCurveName;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Blue, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Blue, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (bEchoCurveLogActive)
                                {
                                    sDrawText = sLogEchoCurveName;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Black, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Black, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (bRawCurveActive)
                                {
                                    sDrawText = sRawCurveName;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Green, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Green, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (bEchoCurveComparisonActive)
                                {
                                    sDrawText = sEchoCurveComparisonName;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Coral, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Coral, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (bOverfillActive)
                                {
                                    sDrawText = sOverfillName;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.DarkViolet, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.DarkViolet, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    // The overfill entry gets a second sample line, 5 px wide and
                                    // 3 px lower, in a colour built by adding a fixed offset to
                                    // Violet's ARGB value.
                                    gfxBitmap.DrawLine(new Pen(Color.FromArgb(Color.Violet.ToArgb() + 2013265920),5), panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2+ 3, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2 +3);

                                    iHighText += fTextHeight;
                                }
                                // The volt raw curve reuses the echo curve name, in red.
                                if (bRawCurveVoltActive)
                                {
                                    sDrawText = sEchoCurveName;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Red, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Red, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (bBaselineCurveActive)
                                {
                                    sDrawText = sBaselineCurve;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Blue, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Blue, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (bDifferenceBaselineCurveActive)
                                {
                                    sDrawText = sDifferenceBaselineCurve;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Black, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Black, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (bDetectionCurveVoltPosActive)
                                {
                                    sDrawText = sDetectionTresholdCurvePos;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Brown, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Brown, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (bDetectionCurveVoltNegActive)
                                {
                                    sDrawText = sDetectionTresholdCurveNeg;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Brown, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Brown, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (bSilFunctionTestWithMediumActive)
                                {
                                    sDrawText = sSilFunctionTestWithMedium;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Goldenrod, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Goldenrod, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (bSilFunctionTestWithoutMediumActive)
                                {
                                    sDrawText = sSilFunctionTestWithoutMedium;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Goldenrod, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Goldenrod, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                // Held entries are drawn from the iSavedCurvesShows bits alone.
                                // Each pair of bits (0x0400 or 0x4000, 0x0100 or 0x2000, 0x0200 or
                                // 0x8000) gives a single row.
                                if (((iSavedCurvesShows & 0x0400) != 0) || ((iSavedCurvesShows & 0x4000) != 0))
                                {
                                    sDrawText = sEchoCurveNameHold;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Orange, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Orange, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if (((iSavedCurvesShows & 0x0100) != 0) || ((iSavedCurvesShows & 0x2000) != 0))
                                {
                                    sDrawText = sDetektionCurveNameHold;
                                    if (ecv.SensorInfo.IsFlex())
                                    {
                                        gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.DarkSeaGreen, panelBitmap.Width - fWidth, iHighText);
                                        gfxBitmap.DrawLine(Pens.DarkSeaGreen, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);

                                    }
                                    else
                                    {
                                        gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Gray, panelBitmap.Width - fWidth, iHighText);
                                        gfxBitmap.DrawLine(Pens.Gray, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    }
                                    iHighText += fTextHeight;
                                }
                                if (((iSavedCurvesShows & 0x0200) != 0) || ((iSavedCurvesShows & 0x8000) != 0))
                                {
                                    sDrawText = sFalseSignalCurveNameHold;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.DodgerBlue, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.DodgerBlue, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if ((iSavedCurvesShows & 0x0800) != 0)
                                {
                                    sDrawText = sLogEchoCurveNameHold;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Gray, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Gray, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if ((iSavedCurvesShows & 0x1000) != 0)
                                {
                                    sDrawText = sRawCurveNameHold;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.DarkSeaGreen, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.DarkSeaGreen, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if ((iSavedCurvesShows & 0x00020000) != 0)
                                {
                                    sDrawText = sOverfillNameHold;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Violet, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Violet, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if ((iSavedCurvesShows & 0x00100000) != 0)
                                {
                                    sDrawText = sEchoCurveNameHold;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Orange, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Orange, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if ((iSavedCurvesShows & 0x00200000) != 0)
                                {
                                    sDrawText = sBaselineCurveHold;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.DodgerBlue, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.DodgerBlue, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if ((iSavedCurvesShows & 0x00400000) != 0)
                                {
                                    sDrawText = sDifferenceBaselineCurveHold;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.Gray, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.Gray, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if ((iSavedCurvesShows & 0x00800000) != 0)
                                {
                                    sDrawText = sDetectionTresholdCurvePosHold;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.RosyBrown, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.RosyBrown, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                                if ((iSavedCurvesShows & 0x01000000) != 0)
                                {
                                    sDrawText = sDetectionTresholdCurveNegHold;
                                    gfxBitmap.DrawString(sDrawText, labelX.Font, Brushes.RosyBrown, panelBitmap.Width - fWidth, iHighText);
                                    gfxBitmap.DrawLine(Pens.RosyBrown, panelBitmap.Width - fWidth - 20, iHighText + fTextHeight / 2, panelBitmap.Width - fWidth - 5, iHighText + fTextHeight / 2);
                                    iHighText += fTextHeight;
                                }
                            }
                            #endregion

                            // With a shot loaded, the saved curve image goes under the live one,
                            // both at the PicX/PicY offset. The point info overlay from
                            // DrawInfoOfPoint is laid on top at the origin.
                            if (es != null)
                            {
                                if (esSaved != null && imgSaved != null)
                                {
                                    gfxBitmap.DrawImage(imgSaved, PicX, PicY);
                                }
                                gfxBitmap.DrawImage(img, PicX, PicY);
                                gfxBitmap.Flush();
                                gfxBitmap.DrawImage(DrawInfoOfPoint(), 0, 0);
                            }
                            // The one-pixel black frame runs along the last column and row, hence
                            // width − 1 and height − 1.
                            gfxBitmap.DrawRectangle(new Pen(Color.Black), 0, 0, panelBitmap.Width - 1, panelBitmap.Height - 1);

                            // Meldung, falls Echokurve nicht vorhanden ist.
                            bool bProcessable = false;
                            // bProcessable is set when any non-null item's ItemType shares a bit
                            // with 0x3f, and the scan stops at the first match.
                            if (es != null)
                            {
                                foreach (EchoShotItem esi in es.Items)
                                {
                                    if (esi != null)
                                    {
                                        if (((int)esi.ItemType & 0x3f) != 0)
                                        {
                                            bProcessable = true;
                                            break;
                                        }
                                    }
                                }                                
                            }

                            // The centred placeholder text is drawn when there is no shot, when
                            // the shot reports Error, or when no item passed the test above.
                            // Without a dictionary the text is empty.
                            if (!((es != null) && !es.Error && bProcessable))
                            {
                                StringFormat sfMitte = new StringFormat();
                                sfMitte.Alignment = StringAlignment.Center;
                                sfMitte.LineAlignment = StringAlignment.Center;
                                int iDrawnChars;
                                int iDrawnLines;
                                int iFontSize = 25;
                                SizeF size;

                                string strText;
                                if (es == null)
                                {
                                    if (dictionary != null)
                                        strText = dictionary.Text(DtmIds.YmlNocurveloaded);
                                    else
                                        strText = "";
                                }
                                else
                                {
                                    if (dictionary != null)
                                        strText = dictionary.Text(DtmIds.YmlNocurveorscan);
                                    else
                                        strText = "";
                                }


                                // The font starts at 25 and shrinks in steps of 5 until the text
                                // fits the bitmap in both directions with every character laid
                                // out, or until it reaches 5. Example: a text too large at 25 and
                                // 20 but fitting at 15 is measured three times and drawn at 15.
                                size = gfxBitmap.MeasureString(strText, new Font("Arial", iFontSize), new SizeF(imgBitmap.Width, imgBitmap.Height), sfMitte, out iDrawnChars, out iDrawnLines);

                                while ((size.Width >= imgBitmap.Width || size.Height >= imgBitmap.Height || iDrawnChars < strText.Length) && (iFontSize > 5))
                                {
                                    iFontSize -= 5;
                                    size = gfxBitmap.MeasureString(strText, new Font("Arial", iFontSize), new SizeF(imgBitmap.Width, imgBitmap.Height), sfMitte, out iDrawnChars, out iDrawnLines);
                                }

                                gfxBitmap.DrawString(strText, new Font("Arial", iFontSize), Brushes.LightGray, new Rectangle(0, 0, imgBitmap.Width, imgBitmap.Height), sfMitte);

                            }

                            // The range triangles are filled last so that curves and text do not
                            // cover them. Each is 15 px high and reaches 7 px from its boundary
                            // into the unshaded side: rightward from maxRange and leftward from
                            // minRange.
                            if (bLeft)
                            {
                                Point p = new Point(maxRange, panelBitmap.Height);
                                Point[] points = { p, new Point(p.X, p.Y - 15), new Point(p.X + 7, p.Y) };
                                gfxBitmap.FillPolygon(Brushes.Black, points);
                            }
                            if (bRight)
                            {
                                Point p = new Point(minRange, panelBitmap.Height);
                                Point[] points = { p, new Point(p.X, p.Y - 15), new Point(p.X - 7, p.Y) };
                                gfxBitmap.FillPolygon(Brushes.Black, points);
                            }

                            gfxBitmap.Flush();
                            gfxBitmap.Dispose();

                            // The horizontal bar's range is the panel width in pixels, and the
                            // thumb's position and size are the visible range's share of the whole
                            // picture range. Example: picture 0 to 20, visible 5 to 10 and width
                            // 400 give Value 100, LargeChange 100 and SmallChange 10. Both values
                            // are clamped to 0..width.
                            hScrollBar1.Minimum = 0;
                            hScrollBar1.Maximum = panelBitmap.Width;
                            int iValue = (int)((fStartXShow - fStartXPic) / (fEndXPic - fStartXPic) * panelBitmap.Width);
                            if (iValue < hScrollBar1.Minimum)
                                iValue = hScrollBar1.Minimum;
                            if (iValue > hScrollBar1.Maximum)
                                iValue = hScrollBar1.Maximum;
                            hScrollBar1.Value = iValue;
                            int iLarge = (int)((fEndXShow - fStartXShow) / (fEndXPic - fStartXPic) * panelBitmap.Width);
                            if (iLarge < hScrollBar1.Minimum)
                                iLarge = hScrollBar1.Minimum;
                            if (iLarge > hScrollBar1.Maximum)
                                iLarge = hScrollBar1.Maximum;
                            hScrollBar1.LargeChange = iLarge;
                            hScrollBar1.SmallChange = hScrollBar1.LargeChange / 10;
                            // The bar is shown only while the visible range covers less than the
                            // whole picture (LargeChange < width − 1). A visibility change, made
                            // only while the control is visible, sets bNoPaintNow and bPosChanged,
                            // so calls in between return at once and the method repaints itself at
                            // the end.
                            if (hScrollBar1.LargeChange < hScrollBar1.Maximum - hScrollBar1.Minimum - 1)
                            {
                                if ((!hScrollBar1.Visible) && (this.Visible))
                                {
                                    hScrollBar1.Visible = true;
                                    bNoPaintNow = true;
                                    bPosChanged = true;
                                }
                            }
                            else
                            {
                                if ((hScrollBar1.Visible) && (this.Visible))
                                {
                                    hScrollBar1.Visible = false;
                                    bNoPaintNow = true;
                                    bPosChanged = true;
                                }
                            }

                            // The vertical bar uses the same scheme measured from the top, where
                            // the y range ends. Example: picture y 0 to 100, visible top 80 and
                            // height 300 give Value (80 − 100) / (0 − 100) × 300 = 60.
                            vScrollBar1.Minimum = 0;
                            vScrollBar1.Maximum = panelBitmap.Height;
                            iValue = (int)((fEndYShow - fEndYPic) / (fStartYPic - fEndYPic) * panelBitmap.Height);
                            if (iValue < vScrollBar1.Minimum)
                                iValue = vScrollBar1.Minimum;
                            if (iValue > vScrollBar1.Maximum)
                                iValue = vScrollBar1.Maximum;
                            vScrollBar1.Value = iValue;
                            iLarge = (int)((fStartYShow - fEndYShow) / (fStartYPic - fEndYPic) * panelBitmap.Height);
                            if (iLarge < vScrollBar1.Minimum)
                                iLarge = vScrollBar1.Minimum;
                            if (iLarge > vScrollBar1.Maximum)
                                iLarge = vScrollBar1.Maximum;
                            vScrollBar1.LargeChange = iLarge;
                            vScrollBar1.SmallChange = vScrollBar1.LargeChange / 10;
                            if (vScrollBar1.LargeChange < vScrollBar1.Maximum - vScrollBar1.Minimum - 1)
                            {
                                if ((!vScrollBar1.Visible) && (this.Visible))
                                {
                                    bNoPaintNow = true;
                                    vScrollBar1.Visible = true;
                                    bPosChanged = true;
                                }
                            }
                            else
                            {
                                if ((vScrollBar1.Visible) && (this.Visible))
                                {
                                    bNoPaintNow = true;
                                    vScrollBar1.Visible = false;
                                    bPosChanged = true;
                                }
                            }

                            // The visible range is passed to ecv before the three axis bitmaps are
                            // requested from it below.
                            ecv.Zoom(fStartXShow, fEndXShow, fStartYShow, fEndYShow);

                            #region zeichne X- und Y-Achse und Distanzachse
                            if (imgX != null)
                                imgX.Dispose();
                            // Each axis bitmap is requested from ecv with its panel size, a target
                            // rectangle and the shared epi passed by ref. The old image is then
                            // replaced and the panel refreshed. The x axis target starts 10 px in
                            // and 6 px down, and the distance strip is 30 px taller than its panel
                            // and shifted left by iOffPanelDistLeft.
                            imgX = ecv.GetBitmap(new Size(panelX.Width, panelX.Height), new Rectangle(10, 6, panelBitmap.Width, panelX.Height - 6), ref epi, 4, 1, 1);
                            panelX.Refresh();

                            if (imgY != null)
                                imgY.Dispose();
                            imgY = ecv.GetBitmap(new Size(panelY.Width, panelY.Height), new Rectangle(0, 5, panelY.Width, panelBitmap.Height), ref epi, 8, 1, 1);
                            panelY.Refresh();

                            if (imgDist != null)
                                imgDist.Dispose();
                            imgDist = ecv.GetBitmap(new Size(panelDist.Width, panelDist.Height + 30), new Rectangle(-iOffPanelDistLeft, 0, panelBitmap.Width, panelDist.Height + 30), ref epi, 16, 1, 1);
                            panelDist.Refresh();
                            #endregion

                            // After a scroll bar toggles, the flag is cleared and the method runs
                            // once more, rebuilding everything at the panel's current size.
                            // Otherwise the finished bitmap is shown by refreshing the panel.
                            if (bNoPaintNow)
                            {
                                bNoPaintNow = false;
                                panelBitmapPaint();
                            }
                            else
                            {
                                panelBitmap.Refresh();
                            }

                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures are only traced: first the message, then each inner exception's message
                // one indent level deeper, after which the indent level is restored. Example: an
                // exception with two nested inner exceptions writes three lines at levels n, n + 1
                // and n + 2, and leaves the level at n.
                Trace.WriteLine("panelBitmapPaint Error: " + exc.Message, "CurveViewP3");
                if (exc.InnerException != null)
                {
                    int iLevel = Trace.IndentLevel;
                    while (exc.InnerException != null)
                    {
                        Trace.Indent();
                        exc = exc.InnerException;
                        Trace.WriteLine(exc.Message, "CurveViewP3");
                    }
                    Trace.IndentLevel = iLevel;
                }
            }
        }
    }
}
