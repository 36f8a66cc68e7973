/*
 * Renders the curve view into a new 600 by 440 bitmap, laid out for printing. The method first
 * sets ecv's zoom and builds integer masks from the control's active-curve booleans. It then asks
 * ecv for separate images: marker lines, saved curves, live curves, log curves and axis labels.
 * Next it paints gray adjustment bands, green focus areas and dashed reference lines onto the
 * picture, stacks the images over them and adds a frame, unit texts and a legend. The legend grows
 * the picture one row at a time. ecv's zoom and data are switched temporarily and restored, so the
 * order of the GetBitmap calls matters.
 */
#region Using directives

using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using System.Drawing.Printing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
	/// Zeigt den vereinfachten Kurvenviewer fuer die PlicsDialog Seite an
	/// </summary>
	public partial class CurveView : System.Windows.Forms.UserControl, ICurveViewBase, IMessageFilter
    {
        /// <summary>
        /// Builds and returns the print bitmap. When ecv is null the result is a plain white 600 by
        /// 440 picture. Temporary bitmaps and the Graphics are disposed at the end, while the
        /// returned bitmap passes to the caller. The method reads many control fields: zoom range,
        /// active flags, labels, fonts and dictionary texts. Of shared state it changes only ecv's
        /// zoom and data, and each change is undone before the next image is requested.
        /// </summary>
        private System.Drawing.Bitmap BuildCurvesForPrinting()
        {
            // Layout in pixels. With 600 by 440 the plot area is 520 wide (innerWidth) and 350
            // high (innerHeight). It is placed at (40, 30), so it spans x 40..560 and y 30..380.
            // The margins leave room for the axis labels and the legend rows at the bottom.
            int picWidth = 600;
            int picHeight = 440;
            int innerWidth = picWidth - 80;
            int innerHeight = picHeight - 90;
            // The left Y label image is 30 wide and 360 high (innerHeight + 10). Its source
            // rectangle starts at y 5 and is innerHeight tall. The same sizes serve the right Y
            // axis.
            int YAchismarkierungWidth = 30;
            int YAchismarkierungHeight = innerHeight + 10;
            Rectangle bmpRectYAchismarkierung = new Rectangle(0, 5, YAchismarkierungWidth, innerHeight);
            // The X label image is 540 wide (innerWidth + 20) and 20 high. Its 520-wide source
            // rectangle is offset 10 pixels to the right.
            int XAchismarkierungWidth = innerWidth + 20;
            int XAchismarkierungHeight = 20;
            Rectangle bmpRectXAchismarkierung = new Rectangle(10, 0, innerWidth, 20);
            // The zoom-marker label image is 530 by 60. It is later drawn at (35, -20), so its top
            // 20 pixels fall outside the picture.
            int zoomMarkerWidth = innerWidth + 10;
            int zoomMarkerHeight = 60;  /* 30 + 30 */
            Rectangle bmpRectZoommarker = new Rectangle(5, 0, innerWidth, zoomMarkerHeight);
            int xAchsenStartPosition = 40;
            int yAchsenStartPosition = 30;
            // Anchor points for the axis-label images and the unit texts. The X unit text starts
            // at x 575 and is centred on y 400. The left and right Y unit texts are centred on
            // (15, 15) and (585, 15).
            Point pointLabelX = new Point(30, picHeight - 50);
            Point pointLabelY = new Point(0, 25);
            Point pointLabelY2 = new Point(picWidth - 30, 25);
            Point pointLabelZoom = new Point(35, -20);
            int xLabelTextPosition = picWidth - 25;
            int yLabelTextPosition = picHeight - 40;
            int yLabelLeftPosition = 15;
            int yLabelTextLeftPosition = 15;
            int yLabelRightPosition = picWidth - 15;
            int yLabelTextRightPosition = 15;

            // Bitmap erstellen
            Bitmap bmp = new Bitmap(picWidth, picHeight);
            // All drawing below goes to bmp through g. Both are later passed to ResizePicture by
            // ref, so these two variables must stay the only references used for drawing.
            Graphics g = Graphics.FromImage(bmp);
            // The control's own text rendering hint is copied so printed text matches its
            // settings.
            g.TextRenderingHint = textRenderingHint;
            // weisser Hintergrund
            g.Clear(Color.White);

            // The mask is a sum of flag values that are all distinct powers of two, each added at
            // most once. The sum therefore equals their bitwise OR, and 2 is added to it when it
            // is passed to ecv.GetBitmap.
            int curveTypesToShow = 0;

            // Every later step needs ecv. Without it the white bitmap is returned unchanged.
            if (ecv != null)
            {
                // Each helper image starts null and is only created when its condition holds. The
                // draw and dispose steps at the end therefore test each one for null.
                Bitmap bmpCurves = null;
                Bitmap bmpCurvesSaved = null;
                Bitmap bmpZoomMarker = null;
                Bitmap bmpXAchisLabel = null;
                Bitmap bmpYAchisLabel = null;
                Bitmap bmpY2AchisLabel = null;
                Bitmap bmpZoomLabel = null;
                Bitmap bmpLogCurves = null;
                Bitmap bmp3 = null;

                #region Zeichnungsobjekt

                // The view's current X and Y range is applied first. Every later switch of Y to
                // 0..MaxDb is followed at once by a call restoring this range, so all images share
                // this scale unless noted.
                ecv.Zoom(fStartXShow, fEndXShow, fStartYShow, fEndYShow);
                curveTypesToShow = 0;

                #region Kurven-Shows setzen

                // The flag values depend on the platform. For "P3" one set of values is used and
                // more curve kinds are offered; other platforms use a smaller set. The echo data
                // flag below is added on both paths.
                if (context.Plattform == "P3")
                {
                    if (bEchoCurveActive == true)
                        curveTypesToShow += 16384;
                    if (bDetectionCurveActive == true)
                        curveTypesToShow += 8192;
                    if (bErrorCurveActive == true)
                        curveTypesToShow += 32768;

                    if (bRawCurveActive == true)
                        curveTypesToShow += 4096;
                    if (bEchoCurveComparisonActive == true)
                        curveTypesToShow += 65536;
                    if (bOverfillActive == true)
                        curveTypesToShow += 131072;

                    if (bRawCurveVoltActive == true)
                        curveTypesToShow += 1048576;
                    if (bBaselineCurveActive == true)
                        curveTypesToShow += 2097152;
                    if (bDifferenceBaselineCurveActive == true)
                        curveTypesToShow += 4194304;

                    // This single active flag adds two values to the mask.
                    if (bDetectionCurveVoltActive == true)
                    {
                        curveTypesToShow += 8388608;
                        curveTypesToShow += 16777216;
                    }
                }
                else
                {
                    if (bEchoCurveActive == true)
                        curveTypesToShow += 1024;
                    if (bDetectionCurveActive == true)
                        curveTypesToShow += 256;
                    if (bErrorCurveActive == true)
                        curveTypesToShow += 512;

                    if (bEchoCurveLogActive == true)
                        curveTypesToShow += 2048;
                }
                // Added for either platform branch when echo data is active.
                if (bEchoDataActive == true)
                    curveTypesToShow += 33554432;

                #endregion

                #region Bitmap mit Linien von der x-Achse
                // The marker-line image uses one of two fixed masks, chosen only by whether the
                // overfill curve is active. It is built before any SetData switch, so it reflects
                // the live data.
                if (bOverfillActive == true)
                    bmpZoomMarker = ecv.GetBitmap(new Size(innerWidth, innerHeight), ref epi, 393250, 1, 1);
                else
                    bmpZoomMarker = ecv.GetBitmap(new Size(innerWidth, innerHeight), ref epi, 34, 1, 1);
                #endregion
                #region Kurven

                // Übergabe der gespeicherten Kurven
                if (esSaved != null && esSaved != null)
                {
                    // ecv is pointed at the saved data for the saved image. It is switched back to
                    // es before the live image at 151. Moving that GetBitmap above the restore
                    // would picture the saved data instead of the live data.
                    ecv.SetData(esSaved);

                    // The saved image uses iSavedCurvesShows plus 2, the same way the live image
                    // uses its own mask.
                    bmpCurvesSaved = ecv.GetBitmap(new Size(innerWidth, innerHeight), ref epi, 2 + iSavedCurvesShows, 1, 1);

                    #region Log-Kurve saved setzen
                    // When the saved mask has the 2048 bit, one more image is built with Y zoomed
                    // to 0..MaxDb, after which the normal Y range is restored.
                    if ((iSavedCurvesShows & 2048) != 0)
                    {
                        // Y-Zoom für log. Zeitbereich setzen
                        ecv.Zoom(fStartXShow, fEndXShow, 0, ecv.SensorInfo.MaxDb);
                        bmpLogCurves = ecv.GetBitmap(new Size(innerWidth, innerHeight), ref epi, 1073743874, 1, 1);
                        // alten Y-Zoom wieder herstellen
                        ecv.Zoom(fStartXShow, fEndXShow, fStartYShow, fEndYShow);
                    }
                    #endregion

                    // alte Daten wiederherstellen
                    ecv.SetData(es);
                }

                // The live curves use the mask built above. This call must follow ecv.SetData(es)
                // so it reads the live data.
                bmpCurves = ecv.GetBitmap(new Size(innerWidth, innerHeight), ref epi, 2 + curveTypesToShow, 1, 1);

                // bmp3 stays null unless the log curve is active, so it is then neither drawn nor
                // disposed.
                bmp3 = null;

                #region Log-Kurve setzen

                // The live log curve is imaged with Y zoomed to 0..MaxDb. The previous Y zoom is
                // restored before the axis labels are built, so the left axis uses the normal
                // range.
                if (bEchoCurveLogActive == true)
                {
                    // Y-Zoom für log. Zeitbereich setzen
                    ecv.Zoom(fStartXShow, fEndXShow, 0, ecv.SensorInfo.MaxDb);
                    bmp3 = ecv.GetBitmap(new Size(innerWidth, innerHeight), ref epi, 2050, 1, 1);
                    // alten Y-Zoom wieder herstellen
                    ecv.Zoom(fStartXShow, fEndXShow, fStartYShow, fEndYShow);
                }
                #endregion

                #endregion
                #region Achsenbeschriftung
                // Axis label images use the GetBitmap overload that also takes a source rectangle.
                // The X and left Y labels are built under the normal zoom.
                bmpXAchisLabel = ecv.GetBitmap(new Size(XAchismarkierungWidth, XAchismarkierungHeight), bmpRectXAchismarkierung, ref epi, 4, 1, 1);
                bmpYAchisLabel = ecv.GetBitmap(new Size(YAchismarkierungWidth, YAchismarkierungHeight), bmpRectYAchismarkierung, ref epi, 8, 1, 1);
                bmpY2AchisLabel = null;
                // The right Y axis is built only when panelY2 is visible. Its labels use the
                // 0..MaxDb range, and the zoom is restored right after.
                if (panelY2.Visible == true)
                {
                    // Y-Zoom für log. Zeitbereich setzen
                    ecv.Zoom(fStartXShow, fEndXShow, 0, ecv.SensorInfo.MaxDb);
                    bmpY2AchisLabel = ecv.GetBitmap(new Size(YAchismarkierungWidth, YAchismarkierungHeight), bmpRectYAchismarkierung, ref epi, 64, 1, 1);
                    // alten Y-Zoom wieder herstellen
                    ecv.Zoom(fStartXShow, fEndXShow, fStartYShow, fEndYShow);
                }

                // The zoom label image is built last, still under the normal zoom.
                bmpZoomLabel = ecv.GetBitmap(new Size(zoomMarkerWidth, zoomMarkerHeight), bmpRectZoommarker, ref epi, 16, 1, 1);
                #endregion
                #endregion
                // grauer Balken hinter der Marker-Untergrenze
                float fMinAdjastment = 0;
                // Adjustment limits come from up to three sources, and later sources win. First
                // are the SensorInfo strings, used only in DTM or MultiViewer mode and only when
                // both are non-empty. Then come the P3 additional information in es, then the Flex
                // P3 additional information. Zero from every source leaves the band undrawn.
                float fMaxAdjastment = 0;
                if (eCurveViewMode == CurveViewEvents.CurveViewMode.DTM || eCurveViewMode == CurveViewEvents.CurveViewMode.MultiViewer)
                {
                    if (ecv.SensorInfo.Min_abgleich != "" && ecv.SensorInfo.Max_abgleich != "")
                    {
                        fMinAdjastment = (float)(DtmMethodsBase.DoubleParse(ecv.SensorInfo.Min_abgleich));
                        fMaxAdjastment = (float)(DtmMethodsBase.DoubleParse(ecv.SensorInfo.Max_abgleich));
                    }
                }
                if (es != null)
                {
                    AdditionalInformationEchoCurveP3 aiEchoCurve = (AdditionalInformationEchoCurveP3)(es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve));
                    if (aiEchoCurve != null)
                    {
                        fMinAdjastment = (float)aiEchoCurve.MinAdjustment;
                        fMaxAdjastment = (float)aiEchoCurve.MaxAdjustment;
                    }

                    AdditionalInformationEchoCurveP3Flex aiEchoCurveFlex = (AdditionalInformationEchoCurveP3Flex)(es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3));
                    if (aiEchoCurveFlex != null)
                    {
                        fMinAdjastment = (float)aiEchoCurveFlex.AbgleichMinGesamtfuellstand;
                        fMaxAdjastment = (float)aiEchoCurveFlex.AbgleichMaxGesamtfuellstand;
                    }
                }
                // Both limits are mapped to pixels with (value - fStartXShow) / (fEndXShow -
                // fStartXShow) * innerWidth. For a range 0..10, min 8 and max 2 give XLineMin 416
                // and XLineMax 104. No swap is needed there, and the left band runs to 104 while
                // the right band starts at 416.
                if (fMinAdjastment > 0 || fMaxAdjastment > 0)
                {
                    string minLabel = "0 %";
                    string maxLabel = "100 %";
                    int XLineMin = (int)(((fMinAdjastment - fStartXShow) / (fEndXShow - fStartXShow)) * (innerWidth));
                    int XLineMax = (int)(((fMaxAdjastment - fStartXShow) / (fEndXShow - fStartXShow)) * (innerWidth));
                    // The swap moves the labels with the pixels. Afterwards XLineMax is never
                    // right of XLineMin, whichever limit is larger in value.
                    if (XLineMax > XLineMin)
                    {
                        int temp = XLineMax;
                        XLineMax = XLineMin;
                        XLineMin = temp;
                        string tempP = minLabel;
                        minLabel = maxLabel;
                        maxLabel = tempP;
                    }
                    // Left band. With XLineMax 104 it covers x 40..144, with a black triangle at
                    // 144 and its label centred below. At or past innerWidth - 1 the whole plot
                    // turns gray with no marker. Below 0 nothing is drawn on the left.
                    if (XLineMax >= 0)
                        if (XLineMax < innerWidth - 1)
                        {
                            g.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), xAchsenStartPosition, yAchsenStartPosition, XLineMax, innerHeight);
                            {
                                Point MaxWithText = new Point(xAchsenStartPosition + XLineMax, yAchsenStartPosition + innerHeight);
                                // The triangle has its corner at the bottom edge, a 15-pixel
                                // vertical side and a 7-pixel base extending right.
                                Point[] DiagWithText = { MaxWithText,   // Mittelpunkt 
                                                       new Point(MaxWithText.X,MaxWithText.Y - 15),  	// oben
                                                       new Point(MaxWithText.X+7,MaxWithText.Y)};  // Konverswinkel 
                                g.FillPolygon(Brushes.Black, DiagWithText);
                                SizeF tmpSizeMax = g.MeasureString(maxLabel, fnt);
                                g.DrawString(maxLabel, fnt, Brushes.Black, MaxWithText.X - tmpSizeMax.Width / 2, MaxWithText.Y + 2);
                            }
                        }
                        else
                            g.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), xAchsenStartPosition, yAchsenStartPosition, innerWidth, innerHeight);
                    // Right band. It runs from XLineMin to the right edge, with a triangle whose
                    // base extends left, and the other label. At or below 0 the whole plot turns
                    // gray; at or past innerWidth - 1 nothing is drawn.
                    if (XLineMin < innerWidth - 1)
                        if (XLineMin > 0)
                        {
                            g.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), xAchsenStartPosition + XLineMin, yAchsenStartPosition, innerWidth - XLineMin, innerHeight);
                            Point MinWithText = new Point(xAchsenStartPosition + XLineMin, yAchsenStartPosition + innerHeight);
                            Point[] DiagWithText = { MinWithText,   // Mittelpunkt 
                                                       new Point(MinWithText.X,MinWithText.Y - 15),  	// oben
                                                       new Point(MinWithText.X-7,MinWithText.Y)};  // Konverswinkel 
                            g.FillPolygon(Brushes.Black, DiagWithText);
                            SizeF tmpSizeMin = g.MeasureString(minLabel, fnt);
                            g.DrawString(minLabel, fnt, Brushes.Black, MinWithText.X - tmpSizeMin.Width / 2, MinWithText.Y + 2);
                        }
                        else
                            g.FillRectangle(new SolidBrush(Color.FromArgb(235, 235, 235)), xAchsenStartPosition, yAchsenStartPosition, innerWidth, innerHeight);

                }

                // grauer Balken hinter dem Fokussbereich
                float fFoa1 = 0;
                // Focus ranges are drawn only when bFocusAreaActive is set and es exists. The P3
                // info supplies one range and is overridden by the Flex info. The Flex info also
                // supplies a second range from the Trennschicht fields, drawn the same way.
                float fFoa2 = 0;
                if (bFocusAreaActive == true)
                {
                    if (es != null)
                    {
                        AdditionalInformationEchoCurveP3 aiEchoCurve = (AdditionalInformationEchoCurveP3)(es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve));
                        if (aiEchoCurve != null)
                        {
                            fFoa1 = (float)aiEchoCurve.FocusRangeStart;
                            fFoa2 = (float)aiEchoCurve.FocusRangeEnd;
                        }
                        AdditionalInformationEchoCurveP3Flex aiEchoCurveFlex = (AdditionalInformationEchoCurveP3Flex)(es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3));
                        float fFoa1FlexTR = 0;
                        float fFoa2FlexTR = 0;
                        if (aiEchoCurveFlex != null)
                        {
                            fFoa1 = (float)aiEchoCurveFlex.FokussierbereichAnfang;
                            fFoa2 = (float)aiEchoCurveFlex.FokussierbereichEnde;
                            fFoa1FlexTR = (float)aiEchoCurveFlex.FokussierbereichTrennschichtAnfang;
                            fFoa2FlexTR = (float)aiEchoCurveFlex.FokussierbereichTrennschichtEnde;
                        }

                        // After ordering start ≤ end, both are clamped into 0..innerWidth - 1, x2
                        // from start and x1 from end. The fill is inclusive, x1 - x2 + 1 wide. For
                        // a range 0..10 and a focus of 2..4 this gives pixels 104..208, a 105-wide
                        // fill at x 144.
                        if (fFoa1 > 0 || fFoa2 > 0)
                        {
                            int XLineStart = (int)(((fFoa1 - fStartXShow) / (fEndXShow - fStartXShow)) * (innerWidth));
                            int XLineEnd = (int)(((fFoa2 - fStartXShow) / (fEndXShow - fStartXShow)) * (innerWidth));
                            int x1, x2, temp;
                            if (XLineStart > XLineEnd)
                            {
                                temp = XLineEnd;
                                XLineEnd = XLineStart;
                                XLineStart = temp;
                            }
                            // A range wholly left of 0 gives x1 = 0 and x2 ≥ 0. One wholly at or
                            // right of innerWidth - 1 gives x1 = x2 = innerWidth - 1. Either way
                            // x2 < x1 fails and nothing is drawn.
                            x1 = 0; x2 = innerWidth - 1;
                            if (XLineEnd > 0)
                                if (XLineEnd < innerWidth - 1) x1 = XLineEnd;
                                else x1 = innerWidth - 1;
                            if (XLineStart < innerWidth - 1)
                                if (XLineStart > 0) x2 = XLineStart;
                                else x2 = 0;
                            if (x2 < x1)
                            {
                                // The green fill has alpha 75, so gray adjustment bands beneath it
                                // remain visible.
                                g.FillRectangle(new SolidBrush(Color.FromArgb(75, 0, 255, 0)), xAchsenStartPosition + x2, yAchsenStartPosition, x1 - x2 + 1, innerHeight);
                            }
                        }
                        if (fFoa1FlexTR > 0 || fFoa2FlexTR > 0)
                        {
                            int XLineStart = (int)(((fFoa1FlexTR - fStartXShow) / (fEndXShow - fStartXShow)) * (innerWidth));
                            int XLineEnd = (int)(((fFoa2FlexTR - fStartXShow) / (fEndXShow - fStartXShow)) * (innerWidth));
                            int x1, x2, temp;
                            if (XLineStart > XLineEnd)
                            {
                                temp = XLineEnd;
                                XLineEnd = XLineStart;
                                XLineStart = temp;
                            }
                            x1 = 0; x2 = innerWidth - 1;
                            if (XLineEnd > 0)
                                if (XLineEnd < innerWidth - 1) x1 = XLineEnd;
                                else x1 = innerWidth - 1;
                            if (XLineStart < innerWidth - 1)
                                if (XLineStart > 0) x2 = XLineStart;
                                else x2 = 0;
                            if (x2 < x1)
                            {
                                g.FillRectangle(new SolidBrush(Color.FromArgb(75, 0, 255, 0)), xAchsenStartPosition + x2, yAchsenStartPosition, x1 - x2 + 1, innerHeight);
                            }
                        }
                    }
                }

                #region Bitmaps zeichnen

                // Marker lines are drawn over the gray and green areas, before the vertical
                // reference lines and the curves.
                if (bmpZoomMarker != null)
                    g.DrawImage(bmpZoomMarker, xAchsenStartPosition, yAchsenStartPosition);
                if (es != null)
                {
                    float end_pipe = 0;
                    float sensor_length = 0;
                    float end_of_lin = 0;

                    AdditionalInformationEchoCurveP3 aiEchoCurve = (AdditionalInformationEchoCurveP3)(es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve));
                    AdditionalInformationEchoCurveP3Flex aiEchoCurveFlex = (AdditionalInformationEchoCurveP3Flex)(es.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3));

                    // Reference values are read when at least one info block exists, and the Flex
                    // values replace the P3 values. P3 gives the vessel height and the height plus
                    // AddRange. Flex gives the probe length, the probe length plus
                    // SicherheitAmSondenende, and EndeWirksameStoersignalausblendung.
                    if (aiEchoCurve != null || aiEchoCurveFlex != null)
                    {
                        string endPipeText = "";
                        string sensorLengthText = "";
                        if (aiEchoCurve != null)
                        {
                            end_pipe = (float)aiEchoCurve.VesselHeight;
                            sensor_length = (float)(aiEchoCurve.VesselHeight + aiEchoCurve.AddRange);
                            endPipeText = dictionary.Text("editor_a_sId_229"); //vesselheight
                            sensorLengthText = dictionary.Text("editor_b_sId_379");  //virtual end of vessel
                        }
                        if (aiEchoCurveFlex != null)
                        {
                            end_pipe = (float)aiEchoCurveFlex.SondenLaenge;
                            sensor_length = (float)(aiEchoCurveFlex.SicherheitAmSondenende + aiEchoCurveFlex.SondenLaenge);
                            endPipeText = dictionary.Text("4702");
                            sensorLengthText = dictionary.Text("editor_c_sId_120412_082139");
                            end_of_lin = (float)aiEchoCurveFlex.EndeWirksameStoersignalausblendung;
                        }
                        // The longer value is capped at the MB_Ende item of es, read as a double.
                        if (sensor_length > (double)es.GetItemData((int)EchoShot.EchoShotItems.MB_Ende)) sensor_length = (float)(double)es.GetItemData((int)EchoShot.EchoShotItems.MB_Ende);

                        StringFormat sFormat = new StringFormat();
                        sFormat.FormatFlags = StringFormatFlags.DirectionVertical;
                        sFormat.Alignment = StringAlignment.Center;

                        Pen endspp_pen = new Pen(Color.CadetBlue);
                        endspp_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                        Pen EndOfLineSup_Pen = new Pen(Color.Blue);
                        EndOfLineSup_Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                        // Reference labels run vertically. When the Y unit text is "dB" they are
                        // anchored at half the plot height and centred. Otherwise they sit at the
                        // plot bottom with Far alignment.
                        int YHight;
                        if (labelY.Text == "dB")
                        {
                            YHight = innerHeight / 2;
                            sFormat.Alignment = StringAlignment.Center;
                        }
                        else
                        {
                            YHight = innerHeight;
                            sFormat.Alignment = StringAlignment.Far;
                        }

                        // The end-of-suppression line is shown to either service user level or for
                        // any Flex P3 sensor. It appears only when its pixel lies strictly between
                        // 0 and innerWidth - 1.
                        if ((context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 || context.DtmUser == DtmContext.DtmUsers.ServiceEbene2) || ecv.SensorInfo.IsFlexP3())
                        {
                            // Ende wirksame Störsignaleausblendung
                            int Hicon = 0;
                            if (end_of_lin > 0)
                            {
                                // This position is scaled by innerWidth, like the other
                                // marks.
                                Hicon = (int)(((end_of_lin - fStartXShow) / (fEndXShow - fStartXShow)) * (innerWidth));
                                if (Hicon > 0)
                                {
                                    if (Hicon < innerWidth - 1)
                                    {
                                        // Enda wirksame STörsignalausblendung
                                        StringFormat sFormat1 = new StringFormat(sFormat);
                                        sFormat1.Alignment = StringAlignment.Far;
                                        string EOLSup_str = dictionary.Text("178");
                                        // The label goes left of the line, at x - 3 with
                                        // LineAlignment Far, when more than font height + 1 pixels
                                        // separate the line from the plot's left edge. Otherwise
                                        // it goes right of the line so it stays inside the plot.
                                        if (Hicon > fnt.Height + 1)
                                        {
                                            sFormat1.LineAlignment = StringAlignment.Far;
                                            DrawVerticalText(g, EOLSup_str, fnt, Brushes.Blue, xAchsenStartPosition + Hicon - 3, yAchsenStartPosition + YHight, sFormat1);
                                        }
                                        else
                                        {
                                            sFormat1.LineAlignment = StringAlignment.Near;
                                            DrawVerticalText(g, EOLSup_str, fnt, Brushes.Blue, xAchsenStartPosition + Hicon, yAchsenStartPosition + YHight, sFormat1);
                                        }
                                        g.DrawLine(EndOfLineSup_Pen, xAchsenStartPosition + Hicon, yAchsenStartPosition, xAchsenStartPosition + Hicon, yAchsenStartPosition + innerHeight);
                                    }
                                }
                            }
                        }

                        // The vessel or probe length line and its extended end are drawn only for
                        // the two service user levels. Hicon keeps the first line's pixel, or 0,
                        // for the overlap test at 456.
                        if (context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 || context.DtmUser == DtmContext.DtmUsers.ServiceEbene2)
                        {
                            // Länge Rohr: ENDE_ROHR, SensorLaenge
                            int Hicon = 0;
                            if (end_pipe > 0)
                            {
                                Hicon = (int)(((end_pipe - fStartXShow) / (fEndXShow - fStartXShow)) * (innerWidth));
                                if (Hicon > 0)
                                {
                                    if (Hicon < innerWidth - 1)
                                    {
                                        if (Hicon > fnt.Height + 1)
                                        {
                                            sFormat.LineAlignment = StringAlignment.Far;
                                            DrawVerticalText(g, endPipeText, fnt, Brushes.CadetBlue, xAchsenStartPosition + Hicon - 3, yAchsenStartPosition + YHight, sFormat);
                                        }
                                        else
                                        {
                                            sFormat.LineAlignment = StringAlignment.Near;
                                            DrawVerticalText(g, endPipeText, fnt, Brushes.CadetBlue, xAchsenStartPosition + Hicon, yAchsenStartPosition + YHight, sFormat);
                                        }
                                        g.DrawLine(endspp_pen, xAchsenStartPosition + Hicon, yAchsenStartPosition, xAchsenStartPosition + Hicon, yAchsenStartPosition + innerHeight);
                                    }
                                }
                            }

                            // The second line needs HasValidVesselHeightAddRange and a positive
                            // end_pipe. Unlike the other marks it may sit exactly on innerWidth.
                            if (ecv.SensorInfo.HasValidVesselHeightAddRange == true)
                            {
                                if (sensor_length >= 0 && end_pipe > 0)
                                {
                                    int Hicon2 = (int)(((sensor_length - fStartXShow) / (fEndXShow - fStartXShow)) * (innerWidth));
                                    if (Hicon2 > 0)
                                    {
                                        if (Hicon2 <= innerWidth)
                                        {
                                            // The label goes left of its line only when there is
                                            // room at the plot edge and the line lies more than
                                            // font height + 3 pixels right of the first line.
                                            // Otherwise it goes right, so the two labels do not
                                            // overlap.
                                            if (Hicon2 > fnt.Height + 1 && Hicon2 > Hicon + fnt.Height + 3)
                                            {
                                                sFormat.LineAlignment = StringAlignment.Far;
                                                DrawVerticalText(g, sensorLengthText, fnt, Brushes.CadetBlue, xAchsenStartPosition + Hicon2 - 3, yAchsenStartPosition + YHight, sFormat);
                                            }
                                            else
                                            {
                                                sFormat.LineAlignment = StringAlignment.Near;
                                                DrawVerticalText(g, sensorLengthText, fnt, Brushes.CadetBlue, xAchsenStartPosition + Hicon2, yAchsenStartPosition + YHight, sFormat);
                                            }
                                            g.DrawLine(endspp_pen, xAchsenStartPosition + Hicon2, yAchsenStartPosition, xAchsenStartPosition + Hicon2, yAchsenStartPosition + innerHeight);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion

                // Vergleichslinie
                float fSCANovf = 0;
                // The comparison line uses EndStoerechospeicher / 100 from the Stoerechokurve item
                // when that value is positive; 1250 gives 12.5, for example. Otherwise it uses the
                // ST_Ende item parsed as a number. Nothing is drawn when neither is positive.
                EchoKurveData echoKurveData = es != null ? (EchoKurveData)es.GetItemData((int)EchoShot.EchoShotItems.Stoerechokurve) : null;

                if (echoKurveData != null && echoKurveData.EndStoerechospeicher > 0)
                    fSCANovf = (float)(echoKurveData.EndStoerechospeicher) / 100;
                else if (es != null && es.GetItemData((int)EchoShot.EchoShotItems.ST_Ende) != null && DtmMethodsBase.DoubleParse(es.GetItemData((int)EchoShot.EchoShotItems.ST_Ende).ToString()) > 0)
                {
                    fSCANovf = (float)(DtmMethodsBase.DoubleParse(es.GetItemData((int)EchoShot.EchoShotItems.ST_Ende).ToString()));
                }
                if (fSCANovf > 0)
                {
                    // The line is blue, 2 pixels wide, dashed 5 on and 5 off. That sets it apart
                    // from the 1-pixel reference lines.
                    Pen scanovf_pen = new Pen(Color.Blue, 2);
                    scanovf_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    scanovf_pen.DashPattern = new float[] { 5, 5 };

                    int XLineOvf = (int)(((fSCANovf - fStartXShow) / (fEndXShow - fStartXShow)) * (innerWidth));
                    g.DrawLine(scanovf_pen, xAchsenStartPosition + XLineOvf, yAchsenStartPosition, xAchsenStartPosition + XLineOvf, yAchsenStartPosition + innerHeight);
                }

                // Curve images are stacked in this order, so the live curves end on top of the
                // saved and log curves.
                if (bmpLogCurves != null)
                    g.DrawImage(bmpLogCurves, xAchsenStartPosition, yAchsenStartPosition);
                if (bmpCurvesSaved != null)
                    g.DrawImage(bmpCurvesSaved, xAchsenStartPosition, yAchsenStartPosition);
                if (bmp3 != null)
                    g.DrawImage(bmp3, xAchsenStartPosition, yAchsenStartPosition);
                if (bmpCurves != null)
                    g.DrawImage(bmpCurves, xAchsenStartPosition, yAchsenStartPosition);

                // einen Rahmen um den Kurvenbereich zeichnen
                g.DrawRectangle(new Pen(Color.Black), xAchsenStartPosition, yAchsenStartPosition, innerWidth, innerHeight);

                // Achsenbeschriftung setzen
                if (bmpXAchisLabel != null)
                {
                    // The X unit text starts at x 575 and is centred vertically on y 400. Each Y
                    // unit text is centred on its point using its measured width and height.
                    g.DrawImage(bmpXAchisLabel, pointLabelX);
                    SizeF strsize = g.MeasureString(labelX.Text, labelX.Font);
                    g.DrawString(labelX.Text, labelX.Font, Brushes.Black, xLabelTextPosition, yLabelTextPosition - strsize.Height / 2);
                }
                if (bmpYAchisLabel != null)
                {
                    g.DrawImage(bmpYAchisLabel, pointLabelY);
                    SizeF strsize = g.MeasureString(labelY.Text, labelY.Font);
                    g.DrawString(labelY.Text, labelY.Font, Brushes.Black, yLabelLeftPosition - strsize.Width / 2, yLabelTextLeftPosition - strsize.Height / 2);
                }
                if (bmpY2AchisLabel != null)
                {
                    g.DrawImage(bmpY2AchisLabel, pointLabelY2);
                    SizeF strsize = g.MeasureString(labelY2.Text, labelY2.Font);
                    g.DrawString(labelY2.Text, labelY2.Font, Brushes.Black, yLabelRightPosition - strsize.Width / 2, yLabelTextRightPosition - strsize.Height / 2);
                }
                // The zoom label is drawn at (35, -20), so it is partly clipped at the top.
                if (bmpZoomLabel != null)
                    g.DrawImage(bmpZoomLabel, pointLabelZoom);

                #region Kurvenübersicht?


                // Legend layout. colX is the pen position in the current row and colY is the width
                // of the entry just written. colY resets to -5 after each entry, so a skipped
                // entry adds -5 + 5 = 0. A written entry 120 pixels wide moves colX to 125.
                float colX = 0.0f, colY = -5.0f;
                // Rows are placed at picHeight + curveOffsetY - text height, and picHeight itself
                // never changes. The first row sits at offset -15 and a second row at 0, both
                // inside the original picture. From the third row on the offset is positive, and
                // ResizePicture is called with 0 and 15 before that row is drawn.
                int curveOffsetY = -15;
                if (bEchoCurveActive == true)
                {
                    string text = "-- " + sEchoCurveName;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    // An entry that would pass the 600-pixel width starts a new row at colX 0.
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Red, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                // The detection entry follows the same wrap rule and is green for Flex sensors,
                // black otherwise.
                if (bDetectionCurveActive == true)
                {
                    string text = "-- " + sDetektionCurveName;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    if (ecv.SensorInfo.IsFlex() == true)
                        g.DrawString(text, labelX.Font, Brushes.Green, colX, picHeight + curveOffsetY - textSize.Height);
                    else
                        g.DrawString(text, labelX.Font, Brushes.Black, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                // The entries from here to 711 repeat the same pattern with their own flag, name
                // and colour.
                if (bErrorCurveActive == true)
                {
                    string text = "-- " + sFalseSignalCurveName;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Blue, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;


                if (bEchoCurveLogActive == true)
                {
                    string text = "-- " + sLogEchoCurveName;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Black, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if (bRawCurveActive == true)
                {
                    string text = "-- " + sRawCurveName;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Green, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if (bEchoCurveComparisonActive == true)
                {
                    string text = "-- " + sEchoCurveComparisonName;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Coral, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if (bOverfillActive == true)
                {
                    string text = "-- " + sOverfillName;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0) ResizePicture(ref bmp, ref g, 0, 15);
                    }

                    g.DrawString(text, labelX.Font, Brushes.DarkViolet, colX, picHeight + curveOffsetY - textSize.Height);

                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if (bRawCurveVoltActive == true)
                {
                    string text = "-- " + sEchoCurveName;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Red, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if (bBaselineCurveActive == true)
                {
                    string text = "-- " + sBaselineCurve;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Blue, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if (bDifferenceBaselineCurveActive == true)
                {
                    string text = "-- " + sDifferenceBaselineCurve;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Black, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if (bDetectionCurveVoltActive == true)
                {
                    string text = "-- " + sDetectionTresholdCurve;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Brown, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                // The colX update here is overwritten by the forced new row below.
                colX += colY + 5;
                colY = -5.0f;
                // Saved-curve entries always start on a new row. The offset advances
                // unconditionally, with a resize once it is positive, and colX returns to 0.
                curveOffsetY += 15;
                colX = 0;
                if (curveOffsetY > 0)
                    ResizePicture(ref bmp, ref g, 0, 15);


                // Saved entries test bits of iSavedCurvesShows, the same mask that chose what the
                // saved image at 134 contains. Some entries accept either of two bit values.
                if (((iSavedCurvesShows & 1024) != 0) || ((iSavedCurvesShows & 16384) != 0))
                {
                    string text = "-- " + sEchoCurveNameHold;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Orange, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if (((iSavedCurvesShows & 256) != 0) || ((iSavedCurvesShows & 8192) != 0))
                {
                    string text = "-- " + sDetektionCurveNameHold;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    // For Flex sensors this entry is DarkSeaGreen, otherwise gray.
                    if (ecv.SensorInfo.IsFlex() == true)
                        g.DrawString(text, labelX.Font, Brushes.DarkSeaGreen, colX, picHeight + curveOffsetY - textSize.Height);
                    else
                        g.DrawString(text, labelX.Font, Brushes.Gray, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if (((iSavedCurvesShows & 512) != 0) || ((iSavedCurvesShows & 32768) != 0))
                {
                    string text = "-- " + sFalseSignalCurveNameHold;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.DodgerBlue, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                // This bit also triggered the extra saved image at 141, so legend and picture stay
                // consistent.
                if ((iSavedCurvesShows & 2048) != 0)
                {
                    string text = "-- " + sLogEchoCurveNameHold;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Gray, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if ((iSavedCurvesShows & 4096) != 0)
                {
                    string text = "-- " + sRawCurveNameHold;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Gray, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }

                colX += colY + 5;
                colY = -5.0f;

                if ((iSavedCurvesShows & 131072) != 0)
                {
                    string text = "-- " + sOverfillNameHold;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0) ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Violet, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if ((iSavedCurvesShows & 1048576) != 0)
                {
                    string text = "-- " + sEchoCurveNameHold;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Orange, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if ((iSavedCurvesShows & 2097152) != 0)
                {
                    string text = "-- " + sBaselineCurveHold;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.DodgerBlue, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                if ((iSavedCurvesShows & 4194304) != 0)
                {
                    string text = "-- " + sDifferenceBaselineCurveHold;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.Gray, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }
                colX += colY + 5;
                colY = -5.0f;

                // This is the last legend entry; the update after it has no further reader.
                if ((iSavedCurvesShows & 8388608) != 0)
                {
                    string text = "-- " + sDetectionTresholdCurveHold;
                    SizeF textSize = g.MeasureString(text, labelX.Font);
                    if (colX + textSize.Width > picWidth)
                    {
                        curveOffsetY += 15;
                        colX = 0;
                        if (curveOffsetY > 0)
                            ResizePicture(ref bmp, ref g, 0, 15);
                    }
                    g.DrawString(text, labelX.Font, Brushes.RosyBrown, colX, picHeight + curveOffsetY - textSize.Height);
                    colY = textSize.Width;
                }

                colX += colY + 5;
                colY = -5.0f;

                #endregion
                // Pending drawing is flushed before the helpers and g are released.
                g.Flush();

                // Helper bitmaps were only painted onto bmp by DrawImage and can be released now.
                // bmp itself is returned and stays open.
                if (bmpZoomMarker != null) bmpZoomMarker.Dispose();
                if (bmpCurves != null) bmpCurves.Dispose();
                if (bmp3 != null) bmp3.Dispose();
                if (bmpCurvesSaved != null) bmpCurvesSaved.Dispose();
                if (bmpLogCurves != null) bmpLogCurves.Dispose();
                if (bmpXAchisLabel != null) bmpXAchisLabel.Dispose();
                if (bmpYAchisLabel != null) bmpYAchisLabel.Dispose();
                if (bmpY2AchisLabel != null) bmpY2AchisLabel.Dispose();
                if (bmpZoomLabel != null) bmpZoomLabel.Dispose();
                // If ResizePicture replaced g, the replacement is the one disposed here.
                if (g != null) g.Dispose();
            }
            // The result is 440 pixels high plus 15 for each ResizePicture call the legend made.
            return bmp;
        }
    }
}
