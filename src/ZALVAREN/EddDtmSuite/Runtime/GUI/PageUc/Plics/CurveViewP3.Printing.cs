/*
 * Composes a white 600 by 440 pixel bitmap of the current echo-curve view from images that ecv
 * renders plus shapes and text drawn with GDI+. After ecv is zoomed to fStartXShow..fEndXShow, the
 * curve, title and axis-bar images are rendered; then background bands, bmpShowed, marker lines,
 * the saved and current curves, the frame, the axis images and a wrapping legend are painted in
 * that order, so later layers cover earlier ones. Every marker maps an X value to a pixel with one
 * linear formula over plotWidth, reading its values from es and fields of the control. The legend
 * may enlarge the picture through ResizePicture, which gets the bitmap and Graphics by ref.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    public partial class CurveViewP3 : UserControl, ICurveViewBase, IMessageFilter
    {
        #region Lokale Methoden - BuildCurvesForPrinting  
        /// <summary>
        /// Returns a new bitmap that the caller owns; when ecv is set, all six intermediate bitmaps
        /// and the Graphics are disposed before returning. With ecv null nothing is drawn and the
        /// result is the blank white canvas. The method reads many control fields (visibility
        /// flags, es, esSaved, zoom bounds, epi, fnt, labelX, labelY) and calls Zoom and SetData on
        /// the shared ecv, leaving es set as its data whenever esSaved was used.
        /// </summary>
        private Bitmap BuildCurvesForPrinting()
        {
            // Canvas size in pixels; the plot area is derived from it: plotWidth 600 - 80 = 520
            // and plotHeight 440 - 90 = 350, which leaves room for the axis bars to the left and
            // top, the title image below the plot and the legend at the bottom.
            int canvasWidthBmp = 600;
            int canvasHeightBmp = 440;

            int plotWidth = canvasWidthBmp - 80; // Breite der (nicht skalierten) Balkendiagramme
            int plotHeight = canvasHeightBmp - 90;

            /// Hoehe des nicht skalierten X-Axelbalkendiagramms
            int borderHeightY = 30; // border left/right 
            // The left bar image is 30 wide and plotHeight + 10 = 360 high, ten pixels taller than
            // the plot; borderTransLeft is the rectangle passed to GetBitmap together with that
            // size.
            int borderHeightX = plotHeight + 10; // border top/bottom 
            Rectangle borderTransLeft = new Rectangle(0, 5, borderHeightY, plotHeight);

            // Hoehe der Titelzeile
            int cutLine = plotWidth + 20;
            // Title row image: cutLine = 520 + 20 = 540 wide by 20 high, with the cut rectangle
            // (10, 0, 520, 20) passed to GetBitmap alongside it.
            int titleHeight = 20;
            Rectangle cut = new Rectangle(10, 0, plotWidth, titleHeight);

            // The top bar image is 530 by 60; it is later drawn at transTop (35, -20), so its
            // upper 20 rows fall above the canvas and are cut off.
            int borderWidthX = plotWidth + 10;
            int borderHeightTitle = 60;
            Rectangle borderTransTop = new Rectangle(5, 0, plotWidth, borderHeightTitle);

            // titleOffset and titleBorderSizeH form the top-left corner (40, 30) of the plot area
            // on the canvas; every curve image, fill, marker and the frame is placed relative to
            // it, so the plot spans x 40..560 and y 30..380.
            int titleOffset = 40;
            int titleBorderSizeH = 30;
            // Anchors for the axis images and unit labels: the title image goes to (30, 390) just
            // under the plot, the X unit label to x 575 centred on y 400, and the Y unit label is
            // centred on (15, 15).
            Point transTitle = new Point(30, canvasHeightBmp - 50);
            Point transLeft = new Point(0, 25);
            Point transRight = new Point(canvasWidthBmp - 30, 25);
            Point transTop = new Point(35, -20);
            int labelXright = canvasWidthBmp - 25;
            int labelXTop = canvasHeightBmp - 40;
            int labelYwidth = 15;
            int labelYHeight = 15;
            int labelYright = canvasWidthBmp - 15;

            SizeF stringMeasure;

            // The returned canvas; it is cleared to white so any area no layer covers prints as
            // white.
            Bitmap bmpReturn = new Bitmap(canvasWidthBmp, canvasHeightBmp);
            Graphics g = Graphics.FromImage(bmpReturn);
            g.TextRenderingHint = textRenderingHint;
            g.Clear(Color.White);

            // Sum of single-bit curve codes for the curves that are switched on; each value is a
            // distinct power of two, so the sum equals a bitwise OR of the flags. Example on P3:
            // echo and detection on give 16384 + 8192 = 24576, passed to GetBitmap as 2 + 24576 =
            // 24578.
            int curveCodierung = 0;
            if (ecv != null)
            {
                Bitmap bmpCurve = null;
                Bitmap bmpShowed = null;
                Bitmap bmpCurveTemp = null;
                Bitmap bmpTitle = null;
                Bitmap bmpLeft = null;
                Bitmap bmpTop = null;

                // Zoom receives the same four bounds that the pixel formula of every marker below
                // uses, and it is called before any GetBitmap call, so the rendered curves and the
                // drawn markers are computed from the same window.
                ecv.Zoom(fStartXShow, fEndXShow, fStartYShow, fEndYShow);

                {
                    /// optimale Kurvencodierung bestimmen
                    curveCodierung = 0;
                    // The exact string "P3" selects the larger bit values and any other platform
                    // the four codes 256..2048; bOptionsEchodataActive adds 33554432 on either
                    // platform. The saved-curve legend further down tests both code sets for the
                    // echo, detection and error curves.
                    if (context.Plattform == "P3")
                    {
                        // Each active P3 curve adds its own bit; for example raw and error curves
                        // together give 4096 + 32768 = 36864.
                        if (bEchoCurveActive) curveCodierung += 16384;
                        if (bDetectionCurveActive) curveCodierung += 8192;
                        if (bErrorCurveActive) curveCodierung += 32768;
                        if (bRawCurveActive) curveCodierung += 4096;
                        if (bEchoCurveComparisonActive) curveCodierung += 65536;
                        if (bOverfillActive) curveCodierung += 131072;
                        if (bRawCurveVoltActive) curveCodierung += 1048576; // Rohsignal Wert UST_Anzeige umgerechnet
                        if (bBaselineCurveActive) curveCodierung += 2097152; // C_echoKurveBaseline = 0x200000; 
                        if (bDifferenceBaselineCurveActive) curveCodierung += 4194304;// C_echoKurveBaselineDiff 0x400000; 
                        if (bDetectionCurveVoltPosActive) curveCodierung += 8388608;   // C_detektionskurvePositiv 0x800000; 
                        if (bDetectionCurveVoltNegActive) curveCodierung += 16777216;  // C_detektionskurveNegativ 0x1000000; 
                        if (bSilFunctionTestWithMediumActive) curveCodierung += 67108864;  // C_silDataWithMedium 0x4000000
                        if (bSilFunctionTestWithoutMediumActive) curveCodierung += 134217728;  // C_silDataWithoutMedium 0x8000000                  
                    }
                    else
                    {
                        // Non-P3 codes; only this branch includes the log echo curve (2048), and
                        // the P3-only flags add nothing here even when they are set.
                        if (bEchoCurveActive) curveCodierung += 1024;
                        if (bDetectionCurveActive) curveCodierung += 256;
                        if (bErrorCurveActive) curveCodierung += 512;
                        if (bEchoCurveLogActive) curveCodierung += 2048;
                    }

                    // Abfrage wie die akt. Kurve erstellt werden muss (ueberfuellschutzkurve (negativ/positiv))
                    if (bOptionsEchodataActive) curveCodierung += 33554432;

                    //nicht ueberlastete Kurve als bmpShowed 
                    if (bOverfillActive)
                        bmpShowed = ecv.GetBitmap(new Size(plotWidth, plotHeight), ref epi, 2 + 0x20 + 0x60000, 1.0, 1.0);
                    else
                        bmpShowed = ecv.GetBitmap(new Size(plotWidth, plotHeight), ref epi, 2 + 0x20, 1.0, 1.0);

                    //gespeicherte Kurve
                    if (null != esSaved && null != esSaved)
                    {
                        // The saved echo shot is loaded into the shared ecv only long enough to
                        // render bmpCurveTemp; SetData(es) afterwards must come before the current
                        // curve is rendered, or bmpCurve and the title and axis images would be
                        // built from the saved data.
                        ecv.SetData(esSaved);

                        int codSaved = iSavedCurvesShows & ~2048;
                        // The saved bitmap uses the codes in iSavedCurvesShows as they are, added
                        // to 2, so it can show a different set of curves than the live flags
                        // select.
                        bmpCurveTemp = ecv.GetBitmap(new Size(plotWidth, plotHeight), ref epi,
                                                        2 + iSavedCurvesShows, 1.0, 1.0);

                        ecv.SetData(es);
                    }

                    // angezeigte Kurve
                    bmpCurve = ecv.GetBitmap(new Size(plotWidth, plotHeight), ref epi, 2 + curveCodierung, 1.0, 1.0);

                    /// Titelzeile des jeweiligen Diagramms
                    bmpTitle = ecv.GetBitmap(new Size(cutLine, titleHeight), cut, ref epi, 4, 1.0, 1.0);

                    /// Balken auf der Y-Achse
                    bmpLeft = ecv.GetBitmap(new Size(borderHeightY, borderHeightX), borderTransLeft, ref epi, 8, 1.0, 1.0);

                    /// Balken auf der X-Achse
                    bmpTop = ecv.GetBitmap(new Size(borderWidthX, borderHeightTitle), borderTransTop, ref epi, 16, 1.0, 1.0);
                }

                #region // graue Texturen fuer showed (non-transparent) curve fuer Umsetzung Gesamtfuellstand 
                // Adjustment bounds on the X axis; they stay 0 when no source supplies them.
                // Sources are applied in order and each later one overwrites the earlier: the
                // sensor info strings (DTM mode only), then the P3 additional information in es,
                // then the Flex P3 additional information.
                float fAdjMin = 0;
                float fAdjMax = 0;

                // die Abgleichbereiche muessen uerber eine feste Inbetriebnahme-Kalibrierung an den MaxPunkt und den Min.Punkt verschoben werden
                if (eCurveViewMode == CurveViewEvents.CurveViewMode.DTM)
                {
                    // Both strings must be non-empty before DoubleParse is applied, so a single
                    // filled value is ignored and the bounds stay 0.
                    if (ecv.SensorInfo.Min_abgleich != "" && ecv.SensorInfo.Max_abgleich != "")
                    {
                        fAdjMin = (float)DtmMethodsBase.DoubleParse(ecv.SensorInfo.Min_abgleich);
                        fAdjMax = (float)DtmMethodsBase.DoubleParse(ecv.SensorInfo.Max_abgleich);
                    }
                }

                if (null != es)
                {
                    AdditionalInformationEchoCurveP3 adInfoFmcw = (AdditionalInformationEchoCurveP3)es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve);
                    if (null != adInfoFmcw)
                    {
                        fAdjMin = (float)adInfoFmcw.MinAdjustment;
                        fAdjMax = (float)adInfoFmcw.MaxAdjustment;
                    }

                    // When es holds both kinds of additional information, the Flex values replace
                    // the P3 values just read.
                    AdditionalInformationEchoCurveP3Flex adInfoFlex = (AdditionalInformationEchoCurveP3Flex)es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3);
                    if (null != adInfoFlex)
                    {
                        fAdjMin = (float)adInfoFlex.AbgleichMinGesamtfuellstand;
                        fAdjMax = (float)adInfoFlex.AbgleichMaxGesamtfuellstand;
                        float fAdjMinSep = (float)adInfoFlex.AbgleichMinTrennschicht;
                        float fAdjMaxSep = (float)adInfoFlex.AbgleichMaxTrennschicht;
                    }
                }

                // Both values at 0 mean no adjustment is known, and negative values alone also
                // skip the gray bands.
                if (fAdjMin > 0 || fAdjMax > 0)
                {
                    string strMin = "0 %";
                    string strMax = "100 %";

                    // Linear mapping used by every marker: pixel = (value - fStartXShow) /
                    // (fEndXShow - fStartXShow) * plotWidth, truncated toward zero by the int
                    // cast; it needs fEndXShow to differ from fStartXShow. Example with the window
                    // 0..20 and plotWidth 520: fAdjMin 15 gives 390 and fAdjMax 2 gives 52. Values
                    // outside the window give pixels below 0 or beyond plotWidth.
                    int adjMin = (int)((fAdjMin - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth);
                    int adjMax = (int)((fAdjMax - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth);

                    // vertausche nur, wenn Min_Abgleich und Max_Abgleich in der "falschen" und nicht in der "richtigen" Reihenfolge sind. 
                    if (adjMax > adjMin)
                    {
                        // After the swap adjMax holds the smaller pixel and adjMin the larger, and
                        // the label strings swap with them. In the example above (52 < 390) no
                        // swap happens, so the left mark reads 100 % and the right one 0 %; with
                        // fAdjMin 2 and fAdjMax 15 the pixels swap and the left mark reads 0 %.
                        int temp = adjMax;
                        adjMax = adjMin;
                        adjMin = temp;

                        string strTemp = strMin;
                        strMin = strMax;
                        strMax = strTemp;
                    }

                    // Left band: gray from the plot's left edge to the smaller pixel, with a
                    // right-pointing triangle and its label below the plot. A pixel at plotWidth -
                    // 1 or beyond turns the whole plot gray; a negative pixel draws no left band.
                    if (adjMax >= 0)
                    {
                        if (adjMax < plotWidth - 1)
                        {
                            // final graue Farbe fuer den Abgleichsbereich_max aktivieren
                            g.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), titleOffset, titleBorderSizeH, adjMax, plotHeight);

                            // Markierung zeichnen
                            Point opintStart = new Point(titleOffset + adjMax, titleBorderSizeH + plotHeight);
                            // Triangle with its corner on the plot's bottom edge, rising 15 px up
                            // the mark and reaching 7 px to the right along the bottom.
                            Point[] mp = new Point[3];
                            mp[0] = opintStart;
                            mp[1] = new Point(opintStart.X, opintStart.Y - 15);
                            mp[2] = new Point(opintStart.X + 7, opintStart.Y);
                            g.FillPolygon(Brushes.Black, mp);

                            // Text zeichnen
                            SizeF strMinSize = g.MeasureString(strMax, fnt);
                            // The label is centred horizontally on the mark and starts 2 px below
                            // the plot's bottom edge, at y 382.
                            g.DrawString(strMax, fnt, Brushes.Black, opintStart.X - strMinSize.Width / 2,
                                                                        opintStart.Y + 2);
                        }
                        else
                            g.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), titleOffset, titleBorderSizeH, plotWidth, plotHeight);
                    }

                    // Right band: gray from the larger pixel to the right edge, with a
                    // left-pointing triangle. A pixel of 0 or less grays the whole plot, and one
                    // at plotWidth - 1 or beyond draws nothing on this side.
                    if (adjMin < plotWidth - 1)
                    {
                        if (0 < adjMin)
                        {
                            // final graue Farbe fuer den Abgleichsbereich_min aktivieren
                            g.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), titleOffset + adjMin, titleBorderSizeH, plotWidth - adjMin, plotHeight);

                            // Markierung zeichnen
                            Point opintStart = new Point(titleOffset + adjMin, titleBorderSizeH + plotHeight);
                            Point[] mp = new Point[3];
                            mp[0] = opintStart;
                            mp[1] = new Point(opintStart.X, opintStart.Y - 15);
                            mp[2] = new Point(opintStart.X - 7, opintStart.Y);
                            g.FillPolygon(Brushes.Black, mp);

                            // Text zeichnen
                            SizeF strMaxSize = g.MeasureString(strMin, fnt);
                            g.DrawString(strMin, fnt, Brushes.Black, opintStart.X - strMaxSize.Width / 2,
                                                                        opintStart.Y + 2);
                        }
                        else
                            g.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), titleOffset, titleBorderSizeH, plotWidth, plotHeight);
                    }
                }
                #endregion

                #region // gruene Focusbereichs-Markierung
                // Focus range on the X axis, drawn only when bFocusAreaActive is set and es is
                // present. As with the adjustment bounds, Flex P3 information read after the P3
                // information overwrites it, and Flex also supplies a separate Trennschicht range
                // that is drawn the same way.
                float adjFokusStart = 0;
                float adjFokusEnd = 0;

                if (bFocusAreaActive)
                {
                    if (null != es)
                    {
                        AdditionalInformationEchoCurveP3 adInfoFmcw = (AdditionalInformationEchoCurveP3)es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve);
                        if (null != adInfoFmcw)
                        {
                            adjFokusStart = (float)adInfoFmcw.FocusRangeStart;
                            adjFokusEnd = (float)adInfoFmcw.FocusRangeEnd;

                        }

                        AdditionalInformationEchoCurveP3Flex adInfoFlex = (AdditionalInformationEchoCurveP3Flex)es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3);
                        float adjFokusSepStart = 0;
                        float adjFokusSepEnd = 0;
                        if (null != adInfoFlex)
                        {
                            adjFokusStart = (float)adInfoFlex.FokussierbereichAnfang;
                            adjFokusEnd = (float)adInfoFlex.FokussierbereichEnde;

                            adjFokusSepStart = (float)adInfoFlex.FokussierbereichTrennschichtAnfang;
                            adjFokusSepEnd = (float)adInfoFlex.FokussierbereichTrennschichtEnde;
                        }

                        // A range with both ends at 0 or below counts as absent and draws nothing.
                        if ((adjFokusStart > 0 || adjFokusEnd > 0))
                        {
                            // Same pixel mapping as the gray bands; the ends are then ordered so
                            // that adjFocusStart holds the smaller pixel.
                            int adjFocusStart = (int)((adjFokusStart - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth);
                            int adjFocusEnd = (int)((adjFokusEnd - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth);

                            // immer der kleinere Wert soll vorne stehen.
                            if (adjFocusStart > adjFocusEnd)
                            {
                                int temp = adjFocusEnd;
                                adjFocusEnd = adjFocusStart;
                                adjFocusStart = temp;
                            }

                            // The defaults make the range empty: focusEnd 0 and focusStart
                            // plotWidth - 1 stay in place when the end lies at or left of the plot
                            // or the start lies at or right of its last pixel, and the check
                            // focusStart < focusEnd then skips drawing. Otherwise both ends are
                            // clamped to 0..plotWidth - 1.
                            int focusEnd = 0;
                            int focusStart = plotWidth - 1;

                            if (adjFocusEnd > 0)
                            {
                                if (adjFocusEnd < plotWidth - 1)
                                    focusEnd = adjFocusEnd;
                                else
                                    focusEnd = plotWidth - 1;
                            }

                            if (adjFocusStart < plotWidth - 1)
                            {
                                if (adjFocusStart > 0)
                                    focusStart = adjFocusStart;
                                else
                                    focusStart = 0;
                            }

                            // The width includes both end pixels, and the alpha of 75 lets the
                            // layers beneath show through. Example: ends 130 and 300 give a
                            // rectangle at x 170 that is 171 px wide.
                            if (focusStart < focusEnd)
                            {
                                // final gruen Farbe fuer Positionsbereich
                                g.FillRectangle(new SolidBrush(Color.FromArgb(75, 0, 255, 0)), titleOffset + focusStart, titleBorderSizeH, focusEnd - focusStart + 1, plotHeight);
                            }
                        }

                        // The Trennschicht range repeats the same ordering, clamping and fill with
                        // its own locals, so the two green areas can overlap and darken where they
                        // do.
                        if ((adjFokusSepStart > 0 || adjFokusSepEnd > 0))
                        {
                            int sepFocusStart = (int)((adjFokusSepStart - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth);
                            int sepFocusEnd = (int)((adjFokusSepEnd - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth);

                            // immer der kleinere Wert soll vorne stehen.
                            if (sepFocusStart > sepFocusEnd)
                            {
                                int temp = sepFocusEnd;
                                sepFocusEnd = sepFocusStart;
                                sepFocusStart = temp;
                            }

                            int focusEnd = 0;
                            int focusStart = plotWidth - 1;

                            if (sepFocusEnd > 0)
                            {
                                if (sepFocusEnd < plotWidth - 1)
                                    focusEnd = sepFocusEnd;
                                else
                                    focusEnd = plotWidth - 1;
                            }

                            if (sepFocusStart < plotWidth - 1)
                            {
                                if (sepFocusStart > 0)
                                    focusStart = sepFocusStart;
                                else
                                    focusStart = 0;
                            }

                            if (focusStart < focusEnd)
                            {
                                // final gruen Farbe fuer Positionsbereich
                                g.FillRectangle(new SolidBrush(Color.FromArgb(75, 0, 255, 0)), titleOffset + focusStart, titleBorderSizeH, focusEnd - focusStart + 1, plotHeight);
                            }
                        }
                    }
                }
                #endregion

                #region orange Markierung des Silfunktionstestbereichs


                // SIL function test compare region as a translucent goldenrod fill with alpha 64.
                // With both SIL flags on, the with-medium part is used; with neither, part stays
                // null and nothing is drawn here or in the later SIL block.
                if (null != es)
                {
                    SilFunctionTestData silFctData = (SilFunctionTestData)es.GetItemData((int)EchoShot.EchoShotItems.SilFunctionTestData);
                    SilFunctionTestDataPart part = null;
                    if (null != silFctData)
                    {
                        if (bSilFunctionTestWithMediumActive)
                            part = silFctData.SilFunctionTestDataWithMedium;
                        else if (bSilFunctionTestWithoutMediumActive)
                            part = silFctData.SilFunctionTestDataWithoutMedium;
                    }
                    if (null != part)
                    {
                        Pen orangePen = new Pen(Color.Goldenrod);
                        Color filterColor = Color.FromArgb(64, Color.Goldenrod.R, Color.Goldenrod.G, Color.Goldenrod.B);
                        Brush brush = new SolidBrush(filterColor);

                        // Unlike the focus range, these ends are clamped to 0..plotWidth rather
                        // than plotWidth - 1, and they are not reordered.
                        int compareRegionStart = (int)(((part.CompareRegionBegin - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth));
                        int compareRegionEnd = (int)(((part.CompareRegionEnd - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth));

                        if (compareRegionStart < 0)
                            compareRegionStart = 0;
                        else if (compareRegionStart > plotWidth) compareRegionStart = (plotWidth);

                        if (compareRegionEnd < 0)
                            compareRegionEnd = 0;
                        else if (compareRegionEnd > plotWidth) compareRegionEnd = plotWidth;

                        // Equal ends leave no fill, including the case where both are clamped to
                        // the same edge because the region lies fully outside the window.
                        if (!(compareRegionStart == compareRegionEnd))
                            g.FillRectangle(brush, titleOffset + compareRegionStart, titleBorderSizeH, compareRegionEnd - compareRegionStart, plotHeight);

                    }
                }


                #endregion

                // bmpShowed was rendered at plot size with the codes 2 + 0x20, plus 0x60000 when
                // overfill is on; it is painted after the bands so it lies on top of them, while
                // the markers that follow lie on top of it.
                if (null != bmpShowed)
                    g.DrawImage(bmpShowed, titleOffset, titleBorderSizeH);

                #region #region DTM horizontale Markierung in Balkendigramm fuer Displayabgleich_min und Displayabgleich_max
                if (null != es)
                {
                    // Vertical dashed markers for two adjustment points and, for Flex, a third
                    // line. P3 information gives VesselHeight and VesselHeight + AddRange; Flex
                    // information, applied after it, replaces them with SondenLaenge and
                    // SondenLaenge + SicherheitAmSondenende, sets fTemporary and switches both
                    // label texts.
                    float fMinAdjustment = 0;
                    float fMaxAdjustment = 0;
                    float fTemporary = 0;

                    AdditionalInformationEchoCurveP3 adInfoFmcw = (AdditionalInformationEchoCurveP3)es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve);
                    AdditionalInformationEchoCurveP3Flex adInfoFlex = (AdditionalInformationEchoCurveP3Flex)es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3);
                    if (null != adInfoFmcw || null != adInfoFlex)
                    {
                        string strLabelText1 = "";
                        string strLabelText2 = "";
                        if (null != adInfoFmcw)
                        {
                            fMinAdjustment = (float)adInfoFmcw.VesselHeight;
                            fMaxAdjustment = (float)(adInfoFmcw.VesselHeight + adInfoFmcw.AddRange);
                            strLabelText1 = dictionary.Text("dev1_sId_229");
                            strLabelText2 = dictionary.Text("dev2_sId_379");
                        }

                        if (null != adInfoFlex)
                        {
                            fMinAdjustment = (float)adInfoFlex.SondenLaenge;
                            fMaxAdjustment = (float)(adInfoFlex.SicherheitAmSondenende + adInfoFlex.SondenLaenge);
                            strLabelText1 = dictionary.Text("4702");
                            strLabelText2 = dictionary.Text("dev3_sId_120412_082139");
                            fTemporary = (float)adInfoFlex.EndeWirksameStoersignalausblendung;
                        }
                        // The upper value is capped at the MB_Ende item; the unboxing cast needs
                        // that item to be a boxed double. Example: a sum of 12.5 with MB_Ende 10.0
                        // puts the marker at 10.0.
                        if (fMaxAdjustment > (double)es.GetItemData((int)EchoShot.EchoShotItems.MB_Ende))
                            fMaxAdjustment = (float)((double)es.GetItemData((int)EchoShot.EchoShotItems.MB_Ende));

                        // zeichne die Abgleichmarkierungen
                        StringFormat sf = new StringFormat();
                        // sf is shared by the min and max labels, and each of them sets its own
                        // LineAlignment before drawing.
                        sf.FormatFlags = StringFormatFlags.DirectionVertical;
                        sf.Alignment = StringAlignment.Center;
                        // The CadetBlue dashed pen marks the min and max adjustments; the blue
                        // dashed fktPen marks the fTemporary line.
                        Pen adjustPen = new Pen(Color.CadetBlue);
                        adjustPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        Pen fktPen = new Pen(Color.Blue);
                        fktPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                        int labelTop;
                        // With a dB Y unit the labels are anchored at half the plot height (175)
                        // with centred alignment; with any other unit they are anchored at the
                        // bottom (350) with far alignment.
                        if (labelY.Text == "dB")
                        {
                            labelTop = plotHeight / 2;
                            sf.Alignment = StringAlignment.Center;
                        }
                        else
                        {
                            labelTop = plotHeight;
                            sf.Alignment = StringAlignment.Far;
                        }

                        // Einfuegen der STOERECHOAUSBLENDUNG
                        if (context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 || context.DtmUser == DtmContext.DtmUsers.ServiceEbene2 || ecv.SensorInfo.IsFlexP3())
                        {
                            int adjWirksameStoer = 0;
                            // Drawn only for service level 1 or 2 users or on a Flex P3 sensor,
                            // and only when fTemporary is positive and its pixel lies strictly
                            // between 0 and plotWidth - 1; fTemporary is nonzero only when Flex
                            // information was found.
                            if (fTemporary > 0)
                            {
                                // This pixel is scaled by plotWidth, like the other markers
                                // in this picture.
                                adjWirksameStoer = (int)((fTemporary - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth);
                                if (adjWirksameStoer > 0)
                                {
                                    if (adjWirksameStoer < plotWidth - 1)
                                    {
                                        // A copy of sf, so the alignments changed here leave the
                                        // format used by the min and max labels untouched.
                                        StringFormat lable = new StringFormat(sf);
                                        lable.Alignment = StringAlignment.Far;
                                        string strLabel = dictionary.Text("178");
                                        // Side switch used by every label in this block: a line
                                        // more than fnt.Height + 1 px from the plot's left edge
                                        // gets its label 3 px to its left with far line alignment,
                                        // otherwise at the line itself with near alignment.
                                        // Example with a 13 px font: a line at pixel 10 gets the
                                        // near side, one at 20 the far side.
                                        if (adjWirksameStoer > fnt.Height + 1)
                                        {
                                            lable.LineAlignment = StringAlignment.Far;
                                            DrawVerticalText(g, strLabel, fnt, Brushes.Blue, titleOffset + adjWirksameStoer - 3,
                                                                    titleBorderSizeH + labelTop, lable);
                                        }
                                        else
                                        {
                                            lable.LineAlignment = StringAlignment.Near;
                                            DrawVerticalText(g, strLabel, fnt, Brushes.Blue, titleOffset + adjWirksameStoer,
                                                                     titleBorderSizeH + labelTop, lable);
                                        }

                                        // The line runs the full plot height, from y 30 to 380, at
                                        // the pixel the label was placed against.
                                        g.DrawLine(fktPen, titleOffset + adjWirksameStoer, titleBorderSizeH, titleOffset + adjWirksameStoer,
                                                        titleBorderSizeH + plotHeight);
                                    }
                                }
                            }

                        }

                        // The min marker needs a positive fMinAdjustment whose pixel lies strictly
                        // between 0 and plotWidth - 1; adjMinAdjustment stays 0 when
                        // fMinAdjustment is not positive.
                        if (context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 || context.DtmUser == DtmContext.DtmUsers.ServiceEbene2 || ecv.SensorInfo.IsFlexP3())
                        {
                            int adjMinAdjustment = 0;
                            if (fMinAdjustment > 0)
                            {
                                adjMinAdjustment = (int)((fMinAdjustment - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth);
                                if (adjMinAdjustment > 0)
                                {
                                    if (adjMinAdjustment < plotWidth - 1)
                                    {
                                        if (adjMinAdjustment > fnt.Height + 1)
                                        {
                                            sf.LineAlignment = StringAlignment.Far;
                                            DrawVerticalText(g, strLabelText1, fnt, Brushes.CadetBlue, titleOffset + adjMinAdjustment - 3,
                                                                titleBorderSizeH + labelTop, sf);
                                        }
                                        else
                                        {
                                            sf.LineAlignment = StringAlignment.Near;
                                            DrawVerticalText(g, strLabelText1, fnt, Brushes.CadetBlue, titleOffset + adjMinAdjustment,
                                                                titleBorderSizeH + labelTop, sf);
                                        }

                                        g.DrawLine(adjustPen, titleOffset + adjMinAdjustment, titleBorderSizeH, titleOffset + adjMinAdjustment,
                                                    titleBorderSizeH + plotHeight);
                                    }
                                }
                            }

                            // CHECK fMaxAdjustment >= 0 has to be included, because first value has to be ignored (XML-Parameter AddRange = -1 by Parameteriging-tool (BA))
                            if (ecv.SensorInfo.HasValidVesselHeightAddRange)
                            {
                                // The max marker also requires a positive fMinAdjustment, and it
                                // accepts pixels up to and including plotWidth, while the other
                                // markers stop below plotWidth - 1.
                                if (fMaxAdjustment >= 0 && fMinAdjustment > 0)
                                {
                                    int adjMaxAdjustment = (int)((fMaxAdjustment - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth);

                                    if (adjMaxAdjustment > 0)
                                    {
                                        if (adjMaxAdjustment <= plotWidth)
                                        {
                                            // The max label goes to the far side only if it also
                                            // clears the min line by more than fnt.Height + 3 px,
                                            // which keeps the two labels apart. Example with a 13
                                            // px font: min at 100 and max at 110 gives 110 > 116
                                            // false, so the max label is drawn on the near side.
                                            if (adjMaxAdjustment > fnt.Height + 1 && adjMaxAdjustment > adjMinAdjustment + fnt.Height + 3)
                                            {
                                                sf.LineAlignment = StringAlignment.Far;
                                                DrawVerticalText(g, strLabelText2, fnt, Brushes.CadetBlue, titleOffset + adjMaxAdjustment - 3,
                                                                titleBorderSizeH + labelTop, sf);

                                            }
                                            else
                                            {
                                                sf.LineAlignment = StringAlignment.Near;
                                                DrawVerticalText(g, strLabelText2, fnt, Brushes.CadetBlue, titleOffset + adjMaxAdjustment,
                                                                titleBorderSizeH + labelTop, sf);
                                            }

                                            g.DrawLine(adjustPen, titleOffset + adjMaxAdjustment, titleBorderSizeH, titleOffset + adjMaxAdjustment,
                                                            titleBorderSizeH + plotHeight);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                #endregion

                #region DTM Markierung des orange Bereichs fuer Messbereichsanfang-Endanfang
                // Second SIL block, drawn after the adjustment markers: the part is chosen with
                // the same precedence as the fill above, and the compare-region edges become solid
                // goldenrod lines.
                if (null != es)
                {
                    SilFunctionTestData silFctData = (SilFunctionTestData)es.GetItemData((int)EchoShot.EchoShotItems.SilFunctionTestData);
                    SilFunctionTestDataPart part = null;
                    if (null != silFctData)
                    {
                        if (bSilFunctionTestWithMediumActive)
                            part = silFctData.SilFunctionTestDataWithMedium;
                        else if (bSilFunctionTestWithoutMediumActive)
                            part = silFctData.SilFunctionTestDataWithoutMedium;
                    }
                    if (null != part)
                    {
                        Pen orangePen = new Pen(Color.Goldenrod);
                        Color filterColor = Color.FromArgb(64, Color.Goldenrod.R, Color.Goldenrod.G, Color.Goldenrod.B);
                        Brush brush = new SolidBrush(filterColor);

                        int compareRegionStart = (int)(((part.CompareRegionBegin - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth));
                        int compareRegionEnd = (int)(((part.CompareRegionEnd - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth));

                        int maxAdjPoint = (int)(((part.MaxAdjustmentPoint - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth));

                        // Each edge is clamped like the fill, but a line is drawn only in the
                        // final else, so an edge that needed clamping gets no line.
                        if (compareRegionStart < 0)
                            compareRegionStart = 0;
                        else if (compareRegionStart > plotWidth)
                            compareRegionStart = plotWidth;
                        else
                            g.DrawLine(orangePen, titleOffset + compareRegionStart, titleBorderSizeH, titleOffset + compareRegionStart,
                                                                                titleBorderSizeH + plotHeight);

                        if (compareRegionEnd < 0)
                            compareRegionEnd = 0;
                        else if (compareRegionEnd > plotWidth)
                            compareRegionEnd = plotWidth;
                        else
                            g.DrawLine(orangePen, titleOffset + compareRegionEnd, titleBorderSizeH, titleOffset + compareRegionEnd,
                                                                                titleBorderSizeH + plotHeight);

                        // The prediction line is drawn only when maxAdjPoint lies within
                        // 0..plotWidth and PredictionUpperAdjustmentValid is set. The 10 on, 10
                        // off dash is set on orangePen only after the two edge lines were drawn
                        // with it solid, so moving these steps earlier would dash the edges too.
                        if (maxAdjPoint < 0)
                            maxAdjPoint = 0;
                        else if (maxAdjPoint > plotWidth)
                            maxAdjPoint = plotWidth;
                        else if (part.PredictionUpperAdjustmentValid)
                        {
                            orangePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                            orangePen.DashPattern = new float[] { 10, 10 };

                            // Digits depend on the display unit id: "0" for 49, "0.00" for 47 and
                            // "0.000" for any other. ConvertUnit turns MaxAdjustmentPoint from
                            // unit 45 into iUnitId before formatting.
                            string format = "0.000";
                            if (iUnitId == 49)
                            {
                                format = "0";
                            }
                            if (iUnitId == 47)
                            {
                                format = "0.00";
                            }
                            string xValText = UnitConversionTable.ConvertUnit(part.MaxAdjustmentPoint, 45, this.iUnitId, null).ToString(format);
                            string XValUnit = new UnitList(UnitList.Table.Distance).Unit(this.iUnitId);
                            // Builds "<text> (<value> <unit>)"; Trim runs before the closing
                            // parenthesis is added, so an empty unit name leaves no space, e.g. a
                            // value of 2.5 with format "0.000" and no unit ends in "(2.500)".
                            string leftText = (dictionary.Text("dev2_sId_230704_111836") + " (" + xValText + " " + XValUnit).Trim() + ")";

                            g.DrawLine(orangePen, titleOffset + maxAdjPoint, titleBorderSizeH, titleOffset + maxAdjPoint,
                                                                                titleBorderSizeH + plotHeight);

                            // namePos is a separate format from sf, so its vertical direction and
                            // alignments apply only to this label.
                            StringFormat namePos = new StringFormat();
                            namePos.FormatFlags = StringFormatFlags.DirectionVertical;
                            namePos.Alignment = StringAlignment.Near;
                            SizeF maxAdjPointTextSize = g.MeasureString(leftText, fnt);
                            int topText = 0;
                            // The label starts at the top of the plot (topText 0) and sits 2 px
                            // right of the line, switching to 2 px left with far alignment when
                            // the line is within fnt.Height + 3 px of the right edge.
                            if (maxAdjPoint > plotWidth - fnt.Height - 3)
                            {
                                namePos.LineAlignment = StringAlignment.Far;
                                DrawVerticalText(g, leftText, fnt, Brushes.Goldenrod, titleOffset + maxAdjPoint - 2,
                                                        titleBorderSizeH + topText, namePos);
                            }
                            else
                            {
                                namePos.LineAlignment = StringAlignment.Near;
                                DrawVerticalText(g, leftText, fnt, Brushes.Goldenrod, titleOffset + maxAdjPoint + 2,
                                                        titleBorderSizeH + topText, namePos);
                            }

                        }

                        // The SIL test result icon is drawn 16 by 16 in the top-right corner at x
                        // 584, with sSilFunctionTestResult right-aligned against it and centred on
                        // y 8; both are drawn only when a SIL part was selected.
                        if (bSilFunctionTestResultVisible)
                        {
                            g.DrawImage(imgSilFunctionTestResult, canvasWidthBmp - 16, 0, 16, 16);
                            SizeF strSize = g.MeasureString(sSilFunctionTestResult, fnt);
                            g.DrawString(sSilFunctionTestResult, fnt, Brushes.Black, canvasWidthBmp - strSize.Width - 16, 8 - strSize.Height / 2);
                        }
                    }
                }
                #endregion

                #region DTM Messbereichanfang und Messbereichende im Balkendiagramm
                /// // Messbereichsanfang
                float rightMBA = 0;
                // Marker at rightMBA: EndStoerechospeicher of the Stoerechokurve data is divided
                // by 100 after a float cast, so 250 gives 2.5 without integer truncation. Only
                // when that data is missing or not positive is the ST_Ende item parsed instead; a
                // non-positive result from both draws no line.
                EchoKurveData dataP1 = (EchoKurveData)es.GetItemData((int)EchoShot.EchoShotItems.Stoerechokurve);
                if (null != dataP1 && dataP1.EndStoerechospeicher > 0)
                    rightMBA = ((float)dataP1.EndStoerechospeicher / 100);
                else if (null != es.GetItemData((int)EchoShot.EchoShotItems.ST_Ende) && DtmMethodsBase.DoubleParse(es.GetItemData((int)EchoShot.EchoShotItems.ST_Ende).ToString()) > 0)
                {	//+++ MBA +++ 
                    rightMBA = ((float)DtmMethodsBase.DoubleParse(es.GetItemData((int)EchoShot.EchoShotItems.ST_Ende).ToString()));
                }
                // A 2 px blue line dashed 5 on, 5 off, at the usual pixel mapping; unlike the
                // other markers, the pixel is used without range checks.
                if (rightMBA > 0)
                {
                    int adjMBD = (int)((rightMBA - fStartXShow) / (fEndXShow - fStartXShow) * plotWidth);

                    Pen MBA = new Pen(Color.Blue, 2);
                    MBA.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    MBA.DashPattern = new float[] { 5, 5 };
                    g.DrawLine(MBA, titleOffset + adjMBD, titleBorderSizeH, titleOffset + adjMBD,
                                                                titleBorderSizeH + plotHeight);
                }
                #endregion

                #region Rahmen um alle Diagramme zeichnen
                // The saved curve and then the current curve are drawn after all fills and
                // markers, so the curves stay visible over them and the current curve covers the
                // saved one where they cross; the black 520 by 350 frame at (40, 30) follows.
                if (bmpCurveTemp != null)
                    g.DrawImage(bmpCurveTemp, titleOffset, titleBorderSizeH);
                if (bmpCurve != null)
                    g.DrawImage(bmpCurve, titleOffset, titleBorderSizeH);
                // Umrahmung des Darstellungsbereichs fuer die Diagrammachsen mit Hilfe eines rechteckigen Linienzuges
                g.DrawRectangle(new Pen(Color.Black), titleOffset, titleBorderSizeH, plotWidth, plotHeight);

                // The X unit label is drawn only together with the title image, at x 575 and
                // vertically centred on y 400.
                if (bmpTitle != null)
                {
                    // die Ausgabe der Titelzeile by Balkendiagramm
                    g.DrawImage(bmpTitle, transTitle);

                    //stringmeasure gibt ein Size-/Grössenobjekt zurueck, in diesem Fall Hoehen und Breitendimension
                    stringMeasure = g.MeasureString(labelX.Text, labelX.Font);
                    // Text für die X-Achsenbeschriftung wird auf Höhe der Paketgrenze vertikal zentriert dargestellt. 
                    g.DrawString(labelX.Text, labelX.Font, Brushes.Black, labelXright, labelXTop - stringMeasure.Height / 2);
                }

                if (bmpLeft != null)
                {
                    // The Y unit label is centred on (15, 15), in the corner above the left bar,
                    // which starts at y 25.
                    g.DrawImage(bmpLeft, transLeft);

                    stringMeasure = g.MeasureString(labelY.Text, labelY.Font);
                    g.DrawString(labelY.Text, labelY.Font, Brushes.Black, labelYwidth - stringMeasure.Width / 2, labelYHeight - stringMeasure.Height / 2);
                }

                // Drawn at (35, -20), the 60 px high image is visible on y 0..39 and covers the
                // top 10 rows of the plot area.
                if (bmpTop != null)
                    g.DrawImage(bmpTop, transTop);

                #endregion 

                #region // Legendeneintraege
                // Legend layout: entries run left to right with a 5 px gap and wrap into 15 px
                // rows; curveListTop is the row offset from the canvas bottom, starting at -15 so
                // the first row's text ends at y 425.
                float positionX = 0.0f;
                // Starting at -5 makes the positionX += lastStringWidth + 5 step add nothing for a
                // hidden entry; after a shown entry of width 80 drawn at x 0 the next starts at
                // 85. The value is reset to -5 after every step.
                float lastStringWidth = -5.0f;
                string curveDescription;
                int curveListTop = -15;

                // nachfolgenden gelisteten Werte tauchen in der Kurvenanzeige-Bereich auf.  
                #region Kurvenanzeige
                if (bEchoCurveActive)
                {
                    curveDescription = "-- " + sEchoCurveName;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    // An entry that would pass the 600 px canvas width starts a new row at x 0.
                    // Moving to row offset 0 still fits the 440 px canvas, but every row beyond it
                    // calls ResizePicture with 0 and 15; since bmpReturn and g are passed by ref,
                    // later drawing and the returned image use whatever that call hands back.
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0)
                            ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    // Text is bottom-aligned on canvasHeightBmp + curveListTop; canvasHeightBmp
                    // keeps its original 440 after a resize, so each row lands 15 px below the
                    // previous one.
                    g.DrawString(curveDescription, labelX.Font, Brushes.Red, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0F;


                if (bDetectionCurveActive)
                {
                    curveDescription = "-- " + sDetektionCurveName;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0)
                            ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    // The detection curve entry is green for Flex sensors and black otherwise; the
                    // other live entries use fixed colours.
                    if (ecv.SensorInfo.IsFlex())
                        g.DrawString(curveDescription, labelX.Font, Brushes.Green, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    else
                        g.DrawString(curveDescription, labelX.Font, Brushes.Black, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);

                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0F;

                if (bErrorCurveActive)
                {
                    curveDescription = "-- " + sFalseSignalCurveName;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0)
                            ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Blue, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0F;

                if (bEchoCurveLogActive)
                {
                    curveDescription = "-- " + sLogEchoCurveName;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0)
                            ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Black, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0F;

                if (bRawCurveActive)
                {
                    curveDescription = "-- " + sRawCurveName;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0)
                            ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Green, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;

                if (bEchoCurveComparisonActive)
                {
                    curveDescription = "-- " + sEchoCurveComparisonName;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0)
                            ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Coral, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;

                if (bOverfillActive)
                {
                    curveDescription = "-- " + sOverfillName;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0)
                            ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.DarkViolet, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;

                // The raw-voltage entry reuses sEchoCurveName as its text and is drawn in red like
                // the echo entry.
                if (bRawCurveVoltActive)
                {
                    curveDescription = "-- " + sEchoCurveName;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Red, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                if (bBaselineCurveActive)
                {
                    curveDescription = "-- " + sBaselineCurve;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Blue, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                if (bDifferenceBaselineCurveActive)
                {
                    curveDescription = "-- " + sDifferenceBaselineCurve;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Black, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                if (bDetectionCurveVoltPosActive)
                {
                    curveDescription = "-- " + sDetectionTresholdCurvePos;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Brown, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                if (bDetectionCurveVoltNegActive)
                {
                    curveDescription = "-- " + sDetectionTresholdCurveNeg;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Brown, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                if (bSilFunctionTestWithMediumActive)
                {
                    curveDescription = "-- " + sSilFunctionTestWithMedium;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Goldenrod, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                if (bSilFunctionTestWithoutMediumActive)
                {
                    curveDescription = "-- " + sSilFunctionTestWithoutMedium;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Goldenrod, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;

                #endregion

                #region Kurvenanzeige
                // gesicherte Kurven beginnen in einer neuen Zeile
                curveListTop += 15;
                // Saved curves always start a new row, even when the current row is empty; from
                // offset -15 this moves to 0 without a resize, while any later row calls
                // ResizePicture.
                positionX = 0.0f;
                if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);

                // Los geht es mit dem Rest, erst die gesicherten Kurven
                if ((iSavedCurvesShows & 1024) != 0 ||
                    (iSavedCurvesShows & 16384) != 0)
                {
                    // Saved-curve entries follow the bits of iSavedCurvesShows rather than the
                    // live flags, and the echo, detection and error entries accept either
                    // platform's code (1024 or 16384, 256 or 8192, 512 or 32768).
                    curveDescription = "-- " + sEchoCurveNameHold;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Orange, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                if ((iSavedCurvesShows & 256) != 0 ||
                    (iSavedCurvesShows & 8192) != 0)
                {
                    curveDescription = "-- " + sDetektionCurveNameHold;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }

                    // The saved detection curve entry is dark sea green on Flex sensors and gray
                    // otherwise.
                    if (ecv.SensorInfo.IsFlex())
                        g.DrawString(curveDescription, labelX.Font, Brushes.DarkSeaGreen, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    else
                        g.DrawString(curveDescription, labelX.Font, Brushes.Gray, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                if ((iSavedCurvesShows & 512) != 0 ||
                    (iSavedCurvesShows & 32768) != 0)
                {
                    curveDescription = "-- " + sFalseSignalCurveNameHold;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.DodgerBlue, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;

                // The saved log echo entry tests only 2048, the log-echo code of the non-P3 branch
                // above.
                if ((iSavedCurvesShows & 2048) != 0)
                {
                    curveDescription = "-- " + sLogEchoCurveNameHold;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Gray, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;

                if ((iSavedCurvesShows & 4096) != 0)
                {
                    curveDescription = "-- " + sRawCurveNameHold;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Gray, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                if ((iSavedCurvesShows & 131072) != 0)
                {
                    curveDescription = "-- " + sOverfillNameHold;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Violet, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                // Bit 1048576 reuses the saved echo text and the orange colour of the first saved
                // entry.
                if ((iSavedCurvesShows & 1048576) != 0)
                {
                    curveDescription = "-- " + sEchoCurveNameHold;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Orange, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;

                if ((iSavedCurvesShows & 2097152) != 0)
                {
                    curveDescription = "-- " + sBaselineCurveHold;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.DodgerBlue, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                if ((iSavedCurvesShows & 4194304) != 0)
                {
                    curveDescription = "-- " + sDifferenceBaselineCurveHold;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.Gray, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;


                if ((iSavedCurvesShows & 8388608) != 0)
                {
                    curveDescription = "-- " + sDetectionTresholdCurvePosHold;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.RosyBrown, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                if ((iSavedCurvesShows & 16777216) != 0)
                {
                    curveDescription = "-- " + sDetectionTresholdCurveNegHold;
                    stringMeasure = g.MeasureString(curveDescription, labelX.Font);
                    if (positionX + stringMeasure.Width > canvasWidthBmp)
                    {
                        curveListTop += 15;
                        positionX = 0.0f;
                        if (curveListTop > 0) ResizePicture(ref bmpReturn, ref g, 0, 15);
                    }
                    g.DrawString(curveDescription, labelX.Font, Brushes.RosyBrown, positionX, canvasHeightBmp + curveListTop - stringMeasure.Height);
                    lastStringWidth = (float)stringMeasure.Width;
                }
                positionX += lastStringWidth + 5;
                lastStringWidth = -5.0f;

                #endregion
                #endregion

                // Flushes pending drawing on g before it and the temporary bitmaps are disposed;
                // bmpReturn is left open because it is the result.
                g.Flush();

                /// Speichergebundene Instanzen schliessen
                if (bmpCurve != null)
                    bmpCurve.Dispose();
                if (bmpShowed != null)
                    bmpShowed.Dispose();
                if (bmpCurveTemp != null)
                    bmpCurveTemp.Dispose();
                if (bmpTitle != null)
                    bmpTitle.Dispose();
                if (bmpLeft != null)
                    bmpLeft.Dispose();
                if (bmpTop != null)
                    bmpTop.Dispose();
                // g holds whatever Graphics the last ResizePicture call handed back, so this
                // disposes the one that drew last.
                if (g != null)
                    g.Dispose();
            }
            // With ecv null this is the untouched white 600 by 440 canvas.
            return bmpReturn;
        }
        #endregion
    }
}
