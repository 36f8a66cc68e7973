/*
 * Rebuilds the off-screen image for the curve area in panelBitmap, then redraws the axis panels
 * and resizes the scroll bars to match the visible value range. The drawing order is the stacking
 * order: white background, gray shading outside the dAbgleich range, translucent green focus
 * ranges, a dashed blue line, the grid, vertical marker lines with labels, the legend, the curve
 * images, a border, a message when there is no usable data, and triangle markers on top. Values
 * are turned into pixels with one linear mapping from the range fStartXShow..fEndXShow onto the
 * panel width, used again for every marker. When a scroll bar has to be shown or hidden,
 * bNoPaintNow is set and the method runs one more full pass at the end. Any exception is written
 * to Trace, and the Graphics is always disposed in finally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
	public partial class CurveView : System.Windows.Forms.UserControl, ICurveViewBase, System.Windows.Forms.IMessageFilter
	{
		/// <summary>
		/// Does nothing unless bNoPaintNow is clear, panelBitmap has a positive size and img is
		/// set. Reads the echo data set es, the info records inside it and the view range fields,
		/// and replaces the fields imgBitmap, imgMinMax, imgX, imgY, imgY2 and imgDist.
		/// </summary>
		private void panelBitmapPaint()
		{
			// Declared outside the try so that finally can dispose it even when drawing throws
			// halfway.
			Graphics gBitmap = null;
			try
			{
				// While this flag is set, any nested call returns at once. The scroll bar code
				// below sets it before changing a scroll bar's visibility and clears it just
				// before the follow-up pass.
				if (!bNoPaintNow)
				{
					// A zero width or height would make the Bitmap constructor further down throw.
					if (panelBitmap.Width > 0 && panelBitmap.Height > 0)
					{	
						if (img != null)
						{
							// dx and dy move the grid and curve images, which cover the Back
							// range, so that the Show range lands at the panel origin. Example:
							// Back X 0..10, img.Width 1000, fStartXShow 2 gives dx = -(2 * 1000 /
							// 10) = -200. For Y, Back 0..100, img.Height 500 and fEndYShow 80 give
							// dy = (80 - 100) * 500 / 100 = -100.
							int dx = 0;
							int dy = 0;
							// The equality tests skip the division when the Back span is zero and
							// leave the offset at 0.
							if (!(fEndXBack == fStartXBack)) dx = -1 * (int)System.Math.Round((double)((fStartXShow - fStartXBack) * img.Width / (fEndXBack - fStartXBack)));
							if (!(fEndYBack == fStartYBack)) dy = (int)System.Math.Round((double)((fEndYShow - fEndYBack) * img.Height / (fEndYBack - fStartYBack)));
							// The old frame is released before a new one of the panel's current
							// size is made, so the bitmap follows resizes of panelBitmap.
							if (imgBitmap != null) imgBitmap.Dispose();
							imgBitmap = new Bitmap(panelBitmap.Width, panelBitmap.Height);
							gBitmap = Graphics.FromImage(imgBitmap);
							
							gBitmap.TextRenderingHint = textRenderingHint;
					
							// Every block that follows paints over what came before, so reordering
							// them changes which layers hide which.
							gBitmap.Clear(Color.White);

					
							// info and infoFlex stay null when es is null. They are read again
							// below for the focus range and the vessel height markers.
							AdditionalInformationEchoCurveP3 info = null;
							AdditionalInformationEchoCurveP3Flex infoFlex = null;
							float dAbgleichAnfang = 0;
							float dAbgleichEnde = 0;
							// The first source for the range bounds is the sensor info strings,
							// used only in DTM or MultiViewer mode and only when both strings are
							// non-empty.
							if (eCurveViewMode == CurveViewEvents.CurveViewMode.DTM || eCurveViewMode == CurveViewEvents.CurveViewMode.MultiViewer)
							{
								if (ecv.SensorInfo.Min_abgleich != "" && ecv.SensorInfo.Max_abgleich != "")
								{
									dAbgleichAnfang =(float) DtmMethodsBase.DoubleParse(ecv.SensorInfo.Min_abgleich);
									dAbgleichEnde = (float)DtmMethodsBase.DoubleParse(ecv.SensorInfo.Max_abgleich);
								}
							}	
							// Each later source overwrites the earlier one, so the last non-null
							// record wins: sensor strings, then info, then info2, then infoFlex.
							// Example: if both info and infoFlex are present, the infoFlex bounds
							// are used.
							if (es != null)
							{
								info = (AdditionalInformationEchoCurveP3)es.GetItemData(27);
								infoFlex = (AdditionalInformationEchoCurveP3Flex)es.GetItemData(36);
							
								int nullChoise = 0;
								int anzahlShots = 0;
								if (GetCurrentIndex != null) nullChoise = GetCurrentIndex() + 1;
								if (GetNumberOfShots != null) anzahlShots = GetNumberOfShots();
								if (info != null)
								{
									dAbgleichAnfang = (float)info.MinAdjustment;
									dAbgleichEnde = (float)info.MaxAdjustment;
								}
								AbgleichInformationen info2 = (AbgleichInformationen)es.GetItemData(31);
								if (info2 != null)
								{
									dAbgleichAnfang = (float)info2.MinAbgleich;
									dAbgleichEnde = (float)info2.MaxAbgleich;
								}
								if (infoFlex != null)
								{
									dAbgleichAnfang = (float)infoFlex.AbgleichMinGesamtfuellstand;
									dAbgleichEnde = (float)infoFlex.AbgleichMaxGesamtfuellstand;
									float dAbgleichAnfangTrennschicht = (float)infoFlex.AbgleichMinTrennschicht;
									float dAbgleichEndeTrennschicht = (float)infoFlex.AbgleichMaxTrennschicht;
								}
							}
		
							// These flags record whether a triangle marker must be drawn at the
							// end. The extreme defaults keep the line positions far outside the
							// panel when no range is drawn.
							bool bAbgleichEnde = false;
							bool bAbgleichAnfang = false;
							int iLineAnfang = int.MinValue;
							int iLineEnde = int.MaxValue;
							// A bound of zero counts as not given. Shading happens if either bound
							// is positive.
							if (dAbgleichAnfang > 0 || dAbgleichEnde > 0)
							{
								string strMax = "0 %";
								string strMin = "100 %";

								// Value to pixel: (value - fStartXShow) / (fEndXShow -
								// fStartXShow) * width, truncated toward zero by the int cast.
								// Example: Show 0..20 on 400 pixels puts value 5 at pixel 100. The
								// same formula is used for the focus range, the dashed line and
								// the markers.
								iLineAnfang = (int)((dAbgleichAnfang - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
								iLineEnde = (int)((dAbgleichEnde - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
								// After this step iLineEnde is always the left line and
								// iLineAnfang the right one. The labels are swapped along with the
								// positions, so the line from dAbgleichEnde is always labelled
								// "100 %" and the line from dAbgleichAnfang "0 %". Example: Anfang
								// 100 and Ende 300 become Ende 100 with "0 %" and Anfang 300 with
								// "100 %".
								if (iLineEnde > iLineAnfang)
								{
									int h = iLineEnde;
									iLineEnde = iLineAnfang;
									iLineAnfang = h;
									string s = strMax;
									strMax = strMin;
									strMin = s;
								}
								// A fresh 12-pixel strip, as wide as panelX, receives the two
								// percentage labels. The previous strip is disposed first.
								if (imgMinMax != null) imgMinMax.Dispose();
								imgMinMax = new Bitmap(panelX.Width, 12);
								Graphics gMinMax = Graphics.FromImage(imgMinMax);
								gMinMax.TextRenderingHint = textRenderingHint;
								gMinMax.Clear(Color.White);
                                
								// Left side: everything left of iLineEnde turns gray, and a label
								// and triangle are queued only when the line is inside the panel.
								// If the line is at or past the right edge, the whole panel is
								// gray and no label is drawn. If it is negative, nothing is
								// shaded.
								if (iLineEnde >= 0)
								{
									if (iLineEnde < panelBitmap.Width - 1)
									{
                                        gBitmap.FillRectangle(new SolidBrush(Color.FromArgb(235,235,235)), 0, 0, iLineEnde,
											panelBitmap.Height);
										bAbgleichEnde = true;
										Point p = new Point(iLineEnde, panelBitmap.Height);
										Point[] points = new Point[3] { p, new Point(p.X, p.Y - 15), new Point(p.X + 7, p.Y) };
										SizeF sizeMax = gMinMax.MeasureString(strMin, fnt);
										// The label is centred on the line and moved by the width
										// difference between panelX and panelBitmap. Example:
										// panelX 420, panelBitmap 400, line at 100, text 30 wide
										// gives x = 100 - 15 + 20 = 105.
										gMinMax.DrawString(strMin, fnt, Brushes.Black, p.X - sizeMax.Width / 2f + (panelX.Width - panelBitmap.Width), 0);
									}
									else	
                                        gBitmap.FillRectangle(new SolidBrush(Color.FromArgb(235,235,235)), 0, 0, panelBitmap.Width, panelBitmap.Height);
								
								}
						
								// Right side: everything from iLineAnfang to the right edge turns
								// gray. If the line is at pixel 0 or left of it, the whole panel
								// is gray with no label or triangle. At or past the right edge,
								// nothing is shaded.
								if (iLineAnfang < panelBitmap.Width - 1)
								{
									if (iLineAnfang > 0)
									{
                                        gBitmap.FillRectangle(new SolidBrush(Color.FromArgb(235,235,235)), iLineAnfang, 0, panelBitmap.Width - iLineAnfang,
											panelBitmap.Height);
										bAbgleichAnfang = true;
										Point p = new Point(iLineAnfang, panelBitmap.Height);
										Point[] points = new Point[3] { p, new Point(p.X, p.Y - 15), new Point(p.X - 7, p.Y) };
										SizeF sizeMax = gMinMax.MeasureString(strMax, fnt);
										gMinMax.DrawString(strMax, fnt, Brushes.Black, p.X - sizeMax.Width / 2f + (panelX.Width - panelBitmap.Width), 0);
									}
									else
                                        gBitmap.FillRectangle(new SolidBrush(Color.FromArgb(235,235,235)), 0, 0, panelBitmap.Width,
											panelBitmap.Height);
								}
								
								// gMinMax is released here and not in finally, so an exception
								// between its creation and this point skips its disposal.
								gMinMax.Flush();
								gMinMax.Dispose();
							}


							// The focus ranges need bFocusAreaActive and a non-null es. As with
							// the range bounds, infoFlex values replace info values.
							float dFokussierbereichAnfang = 0;
							float dFokussierbereichEnde = 0;
							if (bFocusAreaActive)
							{

								if (es != null)
								{
									if (info != null)
									{
										dFokussierbereichAnfang = (float)info.FocusRangeStart;
										dFokussierbereichEnde = (float)info.FocusRangeEnd;
									}
									float dFokussierbereichAnfangTrennschicht = 0;
									float dFokussierbereichEndeTrennschicht = 0;
									if (infoFlex != null)
									{
										dFokussierbereichAnfang = (float)infoFlex.FokussierbereichAnfang;
										dFokussierbereichEnde = (float)infoFlex.FokussierbereichEnde;
										dFokussierbereichAnfangTrennschicht = (float)infoFlex.FokussierbereichTrennschichtAnfang;
										dFokussierbereichEndeTrennschicht = (float)infoFlex.FokussierbereichTrennschichtEnde;
									}
									if (dFokussierbereichAnfang > 0 || dFokussierbereichEnde > 0)
									{
										// Same value to pixel mapping as above, then reordered so
										// that iLineStart <= iLineEnd.
										int iLineStart = (int)((dFokussierbereichAnfang - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
										int iLineEnd = (int)((dFokussierbereichEnde - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
										if (iLineStart > iLineEnd)
										{
											int h = iLineEnd;
											iLineEnd = iLineStart;
											iLineStart = h;
										}
										// The defaults are crossed (end 0, start width - 1), so a
										// range lying completely outside the view leaves start >=
										// end and nothing is filled. Example, width 400: pixels
										// 350..600 clamp to 350..399 and fill 50 columns; 450..600
										// keep start 399 and fill nothing; -50..-10 leave 0..0 and
										// fill nothing.
										int iEndLine = 0;
										int iStartLine = panelBitmap.Width - 1;

										if (iLineEnd > 0)
										{
											if (iLineEnd < panelBitmap.Width - 1)
											{
												iEndLine = iLineEnd;
											}
											else
												iEndLine = panelBitmap.Width - 1;
										}
							
										if (iLineStart < panelBitmap.Width - 1)
										{
											if (iLineStart > 0)
											{
												iStartLine = iLineStart;
											}
											else
												iStartLine = 0;
										}
										if (iStartLine < iEndLine)
										{
											// An alpha of 75 out of 255 lets the gray shading
											// below show through. The +1 makes the end column part
											// of the fill.
											gBitmap.FillRectangle(new SolidBrush(Color.FromArgb(75, Color.FromArgb(0, 255, 0))), iStartLine, 0, iEndLine - iStartLine + 1, panelBitmap.Height);
										}


									}
									// Trennschicht
									if (dFokussierbereichAnfangTrennschicht > 0 || dFokussierbereichEndeTrennschicht > 0)
									{
										// Same clamping and fill as for the first range, using the
										// second pair. That pair stays zero unless infoFlex is
										// present, so the block is skipped otherwise.
										int iLineStart = (int)((dFokussierbereichAnfangTrennschicht - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
										int iLineEnd = (int)((dFokussierbereichEndeTrennschicht - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
										if (iLineStart > iLineEnd)
										{
											int h = iLineEnd;
											iLineEnd = iLineStart;
											iLineStart = h;
										}
										int iEndLine = 0;
										int iStartLine = panelBitmap.Width - 1;

										if (iLineEnd > 0)
										{
											if (iLineEnd < panelBitmap.Width - 1)
											{
												iEndLine = iLineEnd;
											}
											else
												iEndLine = panelBitmap.Width - 1;
										}
							
										if (iLineStart < panelBitmap.Width - 1)
										{
											if (iLineStart > 0)
											{
												iStartLine = iLineStart;
											}
											else
												iStartLine = 0;
										}
										if (iStartLine < iEndLine)
										{
											gBitmap.FillRectangle(new SolidBrush(Color.FromArgb(75, Color.FromArgb(0, 255, 0))), iStartLine, 0, iEndLine - iStartLine + 1, panelBitmap.Height);
										}


									}
								}
							}

							if (es != null)
							{
								// The line position comes from item 3's EndStoerechospeicher
								// divided by 100 when it is positive (250 becomes 2.5). Otherwise
								// item 9, parsed from its string form, is used when positive.
								float dStoersignalausblendEnde = 0;
								EchoKurveData dat = (EchoKurveData)es.GetItemData(3);
								if (dat != null && dat.EndStoerechospeicher > 0) dStoersignalausblendEnde = (float)dat.EndStoerechospeicher / 100;
								else if (es.GetItemData(9) != null && DtmLibrary.DtmMethodsBase.DoubleParse(es.GetItemData(9).ToString()) > 0)
								{
									dStoersignalausblendEnde = (float)DtmLibrary.DtmMethodsBase.DoubleParse(es.GetItemData(9).ToString());
								}
								if (dStoersignalausblendEnde > 0)
								{
									// The x position is not clamped. A line outside the panel
									// simply falls outside the bitmap.
									int iStoer = (int)((dStoersignalausblendEnde - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
									Pen nPen = new Pen(Color.Blue, 2);

									nPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
									// GDI+ scales dash lengths by the pen width, so with width 2
									// this gives 10-pixel dashes and 10-pixel gaps.
									nPen.DashPattern = new float[] { 5, 5 };
									gBitmap.DrawLine(nPen, iStoer, 0, iStoer, panelBitmap.Height);
								}
							}
						
					
							// The grid goes on after the shading and focus fills, so its lines
							// stay visible over them. It uses the same dx and dy as the curve
							// image, which keeps the two aligned.
							gBitmap.DrawImage(imgGrid, dx, dy);
					
							float dBehaelterhoehe = 0;
							float dEnde = 0;
							float dEndeUW = 0;
							// es is non-null inside this block, because info and infoFlex are only
							// assigned from es.
							if (info != null || infoFlex != null)
							{
								string strBehaelterhoehe = "";
								string strBehaelterhoehe2 = "";
								
								if (info != null)
								{
									dBehaelterhoehe = (float)info.VesselHeight;
									dEnde = (float)(info.VesselHeight + info.AddRange);
									strBehaelterhoehe = dictionary.Text("dev_a_sId_229");
									strBehaelterhoehe2 = dictionary.Text("dev_b_sId_379");
								} 
								if (infoFlex != null)
								{	
									// When infoFlex is present, its probe values replace the info
									// values, and dEndeUW is taken only from infoFlex.
									dBehaelterhoehe = (float)infoFlex.SondenLaenge;
									dEnde = (float)(infoFlex.SicherheitAmSondenende + infoFlex.SondenLaenge);
									strBehaelterhoehe = dictionary.Text("4702");
									strBehaelterhoehe2 = dictionary.Text("dev_c_sId_120412_082139");
									dEndeUW = (float)infoFlex.EndeWirksameStoersignalausblendung;
								}

								// dEnde is capped at item 8. That item must unbox as double;
								// anything else throws, and the outer catch then abandons the rest
								// of the frame.
								if (dEnde > (double)es.GetItemData(8)) dEnde = (float)(double)es.GetItemData(8);
						
								StringFormat format = new StringFormat();
								format.FormatFlags = StringFormatFlags.DirectionVertical;

								format.Alignment = StringAlignment.Center;
						
								Pen gray = new Pen(Color.CadetBlue);
								gray.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

								Pen blue = new Pen(Color.Blue);
								blue.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

								// This is the vertical anchor for the rotated labels: the middle
								// of the panel with centred text when labelY shows "dB", otherwise
								// the bottom row with far alignment.
								int iDeviceFrom = 0;
								if (labelY.Text == "dB") 
								{
									iDeviceFrom = panelBitmap.ClientSize.Height / 2;
									format.Alignment = StringAlignment.Center;
								}
								else
								{
									iDeviceFrom = panelBitmap.ClientSize.Height - 1;
									format.Alignment = StringAlignment.Far;
								}
								// The dEndeUW line is drawn for the two service user levels or for
								// a sensor where IsFlexP3 is true. It only appears when dEndeUW is
								// positive, which requires infoFlex.
								if (es != null && (context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 || context.DtmUser == DtmContext.DtmUsers.ServiceEbene2 || ecv.SensorInfo.IsFlexP3()))
								{
									int iEndeUW = 0;
									if (dEndeUW > 0)
									{
										iEndeUW = (int)((dEndeUW - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
										if (iEndeUW > 0)
										{
											// The line and label are drawn only when the pixel
											// lies strictly inside the panel, from 1 to width - 2.
											if (iEndeUW < panelBitmap.ClientSize.Width - 1)
											{							
												// A copy is made so that setting far alignment here
												// does not change format, which the vessel height
												// labels use next.
												StringFormat format2 = new StringFormat(format);
												format2.Alignment = StringAlignment.Far;

												string strdWNEnde = dictionary.Text("178");
												// With more than a font height of room from the left
												// edge, the text is passed with Far line alignment
												// three pixels before the line. Closer to the edge,
												// it is passed with Near alignment at the line
												// itself. Example: fnt.Height 13 switches to Near
												// for lines at pixel 14 or lower.
												if (iEndeUW > fnt.Height + 1)
												{
													format2.LineAlignment = StringAlignment.Far;
													DrawVerticalText(gBitmap, strdWNEnde, fnt, Brushes.Blue, iEndeUW - 3, iDeviceFrom, format2);
												}
												else
												{
													format2.LineAlignment = StringAlignment.Near;
													DrawVerticalText(gBitmap, strdWNEnde, fnt, Brushes.Blue, iEndeUW, iDeviceFrom, format2);
												}
												gBitmap.DrawLine(blue, iEndeUW, 0, iEndeUW, panelBitmap.ClientSize.Height);
											}
										}
									}
								}

								// The vessel height markers appear only for the two service user
								// levels.
								if (es != null && (context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 || context.DtmUser == DtmContext.DtmUsers.ServiceEbene2))
								{
									int iBehaelterhoehe = 0;
									if (dBehaelterhoehe > 0)
									{
										iBehaelterhoehe = (int)((dBehaelterhoehe - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
										if (iBehaelterhoehe > 0)
										{
											if (iBehaelterhoehe < panelBitmap.ClientSize.Width - 1)
											{
												// Same placement rule as the dEndeUW label: far
												// alignment three pixels before the line when there
												// is room from the left edge, near alignment at the
												// line otherwise.
												if (iBehaelterhoehe > fnt.Height + 1)
												{
													format.LineAlignment = StringAlignment.Far;
													DrawVerticalText(gBitmap, strBehaelterhoehe, fnt, Brushes.CadetBlue, iBehaelterhoehe - 3, iDeviceFrom, format);
												}
												else
												{
													format.LineAlignment = StringAlignment.Near;
													DrawVerticalText(gBitmap, strBehaelterhoehe, fnt, Brushes.CadetBlue, iBehaelterhoehe, iDeviceFrom, format);
												}
												gBitmap.DrawLine(gray, iBehaelterhoehe, 0, iBehaelterhoehe, panelBitmap.ClientSize.Height);
											}
										}
									}
									// The second line marks dEnde, the height plus the added
									// range, after the cap from item 8. It is drawn only when a
									// positive dBehaelterhoehe is known and the sensor reports a
									// valid added range.
									if (ecv.SensorInfo.HasValidVesselHeightAddRange)
									{
										if (dEnde >= 0 && dBehaelterhoehe > 0)
										{
											int iEnde = (int)((dEnde - fStartXShow) / (fEndXShow - fStartXShow) * panelBitmap.ClientSize.Width);
											if (iEnde > 0)
											{
												// Accepts pixels from 1 up to the client width
												// inclusive.
												if (!(iEnde > panelBitmap.ClientSize.Width))
												{
													if (info != null)
													{
														// The label is drawn only for info. The far
														// placement needs room from the left edge and from
														// the first marker's label: with fnt.Height 13 and
														// iBehaelterhoehe 200, iEnde must exceed 216.
														if (iEnde > fnt.Height + 1 && iEnde > iBehaelterhoehe + fnt.Height + 3)
														{
													
															format.LineAlignment = StringAlignment.Far;
															DrawVerticalText(gBitmap, strBehaelterhoehe2, fnt, Brushes.CadetBlue, iEnde - 3, iDeviceFrom, format);
														}
														else
														{
															format.LineAlignment = StringAlignment.Near;
															DrawVerticalText(gBitmap, strBehaelterhoehe2, fnt, Brushes.CadetBlue, iEnde, iDeviceFrom, format);
														}
													}
													gBitmap.DrawLine(gray, iEnde, 0, iEnde, panelBitmap.ClientSize.Height);
												}
											}
										}
									}
								}
							}
					
							// The legend is drawn in the top right corner when the option is
							// checked. txt is built only to measure the text: the names are joined
							// by line breaks, so MeasureString returns the width of the longest
							// name. Every row therefore starts at the same x, width - dBreite.
							if (miOptionsLegende.Checked)
							{
								string txt = "";
								if (bEchoCurveActive) txt = txt + "\n" + sEchoCurveName;
								if (bDetectionCurveActive) txt = txt + "\n" + sDetektionCurveName;
								if (bErrorCurveActive) txt = txt + "\n" + sFalseSignalCurveName;
								if (bEchoCurveLogActive) txt = txt + "\n" + sLogEchoCurveName;
								if (bRawCurveActive) txt = txt + "\n" + sRawCurveName;
								if (bEchoCurveComparisonActive) txt = txt + "\n" + sEchoCurveComparisonName;
								if (bOverfillActive) txt = txt + "\n" + sOverfillName;
								if (bRawCurveVoltActive) txt = txt + "\n" + sEchoCurveName;
								if (bBaselineCurveActive) txt = txt + "\n" + sBaselineCurve;
								if (bDifferenceBaselineCurveActive) txt = txt + "\n" + sDifferenceBaselineCurve;
								if (bDetectionCurveVoltActive) txt = txt + "\n" + sDetectionTresholdCurve;
								if (cbHold.Checked)
								{
									if ((iSavedCurvesShows & 0x4000) > 0) txt = txt + "\n" + sEchoCurveNameHold;
									if ((iSavedCurvesShows & 0x2000) > 0) txt = txt + "\n" + sDetektionCurveNameHold;
									if ((iSavedCurvesShows & 0x8000) > 0) txt = txt + "\n" + sFalseSignalCurveNameHold;
									if ((iSavedCurvesShows & 0x1000) > 0) txt = txt + "\n" + sRawCurveNameHold;
									if ((iSavedCurvesShows & 0x0400) > 0) txt = txt + "\n" + sEchoCurveNameHold;
									if ((iSavedCurvesShows & 0x0100) > 0) txt = txt + "\n" + sDetektionCurveNameHold;
									if ((iSavedCurvesShows & 0x0200) > 0) txt = txt + "\n" + sFalseSignalCurveNameHold;
									if ((iSavedCurvesShows & 0x0800) > 0) txt = txt + "\n" + sLogEchoCurveNameHold;
									if ((iSavedCurvesShows & 0x00020000) > 0) txt = txt + "\n" + sOverfillNameHold;
									if ((iSavedCurvesShows & 0x00100000) > 0) txt = txt + "\n" + sEchoCurveNameHold;
									if ((iSavedCurvesShows & 0x00200000) > 0) txt = txt + "\n" + sBaselineCurveHold;
									if ((iSavedCurvesShows & 0x00400000) > 0) txt = txt + "\n" + sDifferenceBaselineCurveHold;
									if ((iSavedCurvesShows & 0x00800000) > 0) txt = txt + "\n" + sDetectionTresholdCurveHold;
								}
								// Removes the leading line break from the first entry. If txt is
								// empty, nothing is removed and the measured width is that of an
								// empty string.
								if (txt.Length > 0) txt = txt.Remove(0, 1);
								float dBreite = gBitmap.MeasureString(txt, labelX.Font).Width;
								// dHoehe is the height of a single line and serves as the row
								// step. Rows start 5 pixels from the top.
								float dHoehe = gBitmap.MeasureString("X", labelX.Font).Height;
								float dy2 = 5;

								string strText;
								if (bEchoCurveActive)
								{
									strText = sEchoCurveName;
									// Each row draws its name in the curve's colour, plus a short
									// sample stroke from 20 to 5 pixels left of the text at
									// mid-row height, then moves dy2 down one row.
									gBitmap.DrawString(strText, labelX.Font, Brushes.Red, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Red, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if (bDetectionCurveActive)
								{
									strText = sDetektionCurveName;
                                    // The detection curve row is green for sensors where IsFlex is
                                    // true and black otherwise.
                                    if (ecv.SensorInfo.IsFlex())
                                    {
                                        gBitmap.DrawString(strText, labelX.Font, Brushes.Green, panelBitmap.Width - dBreite, dy2);
                                        gBitmap.DrawLine(Pens.Green, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
                                    }
                                    else
                                    {
                                        gBitmap.DrawString(strText, labelX.Font, Brushes.Black, panelBitmap.Width - dBreite, dy2);
                                        gBitmap.DrawLine(Pens.Black, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
                                    }
                                    dy2 += dHoehe;
								}
								if (bErrorCurveActive)
								{
									strText = sFalseSignalCurveName;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Blue, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Blue, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if (bEchoCurveLogActive)
								{
									strText = sLogEchoCurveName;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Black, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Black, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if (bRawCurveActive)
								{
									strText = sRawCurveName;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Green, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Green, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if (bEchoCurveComparisonActive)
								{
									strText = sEchoCurveComparisonName;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Coral, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Coral, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if (bOverfillActive)
								{
									strText = sOverfillName;
									gBitmap.DrawString(strText, labelX.Font, Brushes.DarkViolet, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.DarkViolet, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									// The overfill row adds a second, 5-pixel-wide stroke 3 pixels
									// lower. In the default unchecked arithmetic, the addition
									// wraps Violet's alpha byte from 0xFF to 0x77, so this stroke
									// is partly transparent.
									gBitmap.DrawLine(new Pen(Color.FromArgb(Color.Violet.ToArgb()+0x78000000),5), panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2 + 3, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2 + 3);
									dy2 += dHoehe;
								}
                                if (bRawCurveVoltActive)
                                {
                                    strText = sEchoCurveName;
                                    gBitmap.DrawString(strText, labelX.Font, Brushes.Red, panelBitmap.Width - dBreite, dy2);
                                    gBitmap.DrawLine(Pens.Red, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
                                    dy2 += dHoehe;
                                }								
								if (bBaselineCurveActive)
								{
									strText = sBaselineCurve;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Blue, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Blue, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if (bDifferenceBaselineCurveActive)
								{
									strText = sDifferenceBaselineCurve;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Black, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Black, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if (bDetectionCurveVoltActive)
								{
									strText = sDetectionTresholdCurve;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Brown, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Brown, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}


								// The saved-curve rows follow the live rows. Each row tests its
								// bit or bits in iSavedCurvesShows directly, and two bits that
								// share a name produce only one row.
								if ((iSavedCurvesShows & 0x0400) > 0 || (iSavedCurvesShows & 0x4000) > 0)
								{
									strText = sEchoCurveNameHold;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Orange, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Orange, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if ((iSavedCurvesShows & 0x0100) > 0 || (iSavedCurvesShows & 0x2000) > 0)
								{
									strText = sDetektionCurveNameHold;
                                    if (ecv.SensorInfo.IsFlex())
                                    {
                                        gBitmap.DrawString(strText, labelX.Font, Brushes.DarkSeaGreen, panelBitmap.Width - dBreite, dy2);
                                        gBitmap.DrawLine(Pens.DarkSeaGreen, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
                                    }
                                    else
                                    {
                                        gBitmap.DrawString(strText, labelX.Font, Brushes.Gray, panelBitmap.Width - dBreite, dy2);
                                        gBitmap.DrawLine(Pens.Gray, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
                                    }
                                    dy2 += dHoehe;
								}
								if ((iSavedCurvesShows & 0x0200) > 0 || (iSavedCurvesShows & 0x8000) > 0)
								{
									strText = sFalseSignalCurveNameHold;
									gBitmap.DrawString(strText, labelX.Font, Brushes.DodgerBlue, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.DodgerBlue, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if ((iSavedCurvesShows & 0x0800) > 0)
								{
									strText = sLogEchoCurveNameHold;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Gray, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Gray, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}	
								if ((iSavedCurvesShows & 0x1000) > 0)
								{
									strText = sRawCurveNameHold;
									gBitmap.DrawString(strText, labelX.Font, Brushes.DarkSeaGreen, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.DarkSeaGreen, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}		
								if ((iSavedCurvesShows & 0x00020000) > 0)
								{
									strText = sOverfillNameHold;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Violet, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Violet, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}

								if ((iSavedCurvesShows & 0x00100000) > 0)
								{
									strText = sEchoCurveNameHold;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Orange, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Orange, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if ((iSavedCurvesShows & 0x00200000) > 0)
								{
									strText = sBaselineCurveHold;
									gBitmap.DrawString(strText, labelX.Font, Brushes.DodgerBlue, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.DodgerBlue, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if ((iSavedCurvesShows & 0x00400000) > 0)
								{
									strText = sDifferenceBaselineCurveHold;
									gBitmap.DrawString(strText, labelX.Font, Brushes.Gray, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.Gray, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
								if ((iSavedCurvesShows & 0x00800000) > 0)
								{
									strText = sDetectionTresholdCurveHold;
									gBitmap.DrawString(strText, labelX.Font, Brushes.RosyBrown, panelBitmap.Width - dBreite, dy2);
									gBitmap.DrawLine(Pens.RosyBrown, panelBitmap.Width - dBreite - 20, dy2 + dHoehe / 2, panelBitmap.Width - dBreite - 5, dy2 + dHoehe / 2);
									dy2 += dHoehe;
								}
							}

							// The curve images are drawn only when es is set: saved images first,
							// then the live img on top, then img2 (same dx, vertical offset 0),
							// then the overlay from DrawInfoOfPoint at the origin.
							if (es != null)
							{
								if (esSaved != null && imgSaved != null)
								{
									gBitmap.DrawImage(imgSaved, dx, dy);
									if (imgSaved2 != null) gBitmap.DrawImage(imgSaved2, dx, dy);
								}
								gBitmap.DrawImage(img, dx, dy);
								gBitmap.Flush();
								if (img2 != null) gBitmap.DrawImage(img2, dx, 0);
								gBitmap.DrawImage(DrawInfoOfPoint(), 0, 0);
							}
							// The one-pixel black border is drawn whether or not es is set.
							gBitmap.DrawRectangle(new Pen(Color.Black), 0, 0, panelBitmap.Width - 1, panelBitmap.Height - 1);
					

							// The data counts as usable when es.Items holds at least one non-null
							// item.
							bool isValid = false;
							if (es != null)
							{
								foreach (EchoShotItem item in es.Items)
								{
									if (item != null)
									{
										isValid = true;
										break;
									}
								}
							}
							// The gray message appears when es is null, es reports Error, or es
							// has no non-null item. The dictionary key chosen depends only on
							// whether es is null, and a null dictionary gives an empty text.
							if ((es == null || (es != null && es.Error)) || !isValid)
							{
								StringFormat format = new StringFormat();
								format.Alignment = StringAlignment.Center;
								format.LineAlignment = StringAlignment.Center;
                                int iPointsFitted, iLinesFilled;
								int iSize = 25;
								string text;
								if (es == null) text = dictionary != null ? dictionary.Text("dev_b_sId_16") : ""; else text = dictionary != null ? dictionary.Text("dev_b_sId_17") : "";

								SizeF size = gBitmap.MeasureString(text, new Font("Arial", iSize),
                                    new SizeF (imgBitmap.Width, imgBitmap.Height), format, out iPointsFitted, out iLinesFilled);
								// The font starts at 25 points and drops by 5 until the text fits
								// the bitmap with every character placed. 5 points is the floor:
								// the sizes tried are 25, 20, 15, 10, 5, and at 5 the text is
								// drawn even if it still does not fit.
								while ((size.Width >= imgBitmap.Width || size.Height >= imgBitmap.Height || iPointsFitted < text.Length) && iSize > 5)
								{
									iSize -= 5;
									size = gBitmap.MeasureString(text, new Font("Arial", iSize),
                                        new SizeF (imgBitmap.Width, imgBitmap.Height), format, out iPointsFitted, out iLinesFilled);
								}
								gBitmap.DrawString(text, new Font("Arial", iSize), Brushes.LightGray, new
									Rectangle(0, 0, imgBitmap.Width, imgBitmap.Height), format);
							}
								
							// The triangles are drawn last so that curves and the message cannot
							// cover them. Each is 15 pixels high on the bottom edge: the left
							// line's triangle extends 7 pixels to the right, the right line's 7
							// pixels to the left.
							if (bAbgleichEnde)
							{
								Point p = new Point(iLineEnde, panelBitmap.Height);
								Point[] points = new Point[3] { p, new Point(p.X, p.Y - 15), new Point(p.X + 7, p.Y) };
								gBitmap.FillPolygon(Brushes.Black, points);
							}
							if (bAbgleichAnfang)
							{
								Point p = new Point(iLineAnfang, panelBitmap.Height);
								Point[] points = new Point[3] { p, new Point(p.X, p.Y - 15), new Point(p.X - 7, p.Y) };
								gBitmap.FillPolygon(Brushes.Black, points);
							}
							
							gBitmap.Flush();

							// Maximum is set before Value so that the clamped value is always
							// within range; ScrollBar.Value throws outside Minimum..Maximum. Value
							// is the start of the visible range within the Pic range, in pixels,
							// and LargeChange is the visible share. Example: Pic 0..100, Show
							// 20..70, width 400 give Value 80, LargeChange 200 and SmallChange 20.
							hScrollBar1.Minimum = 0;
							hScrollBar1.Maximum = panelBitmap.Width;
							int i = (int)(((fStartXShow - fStartXPic) / (fEndXPic - fStartXPic) * panelBitmap.Width));
							if (i < hScrollBar1.Minimum) i = hScrollBar1.Minimum;
							if (i > hScrollBar1.Maximum) i = hScrollBar1.Maximum;
							hScrollBar1.Value = i;
							int j = (int)(((fEndXShow - fStartXShow) / (fEndXPic - fStartXPic) * panelBitmap.Width));
							if (j < hScrollBar1.Minimum) j = hScrollBar1.Minimum;
							if (j > hScrollBar1.Maximum) j = hScrollBar1.Maximum;
							hScrollBar1.LargeChange = j;
							hScrollBar1.SmallChange = hScrollBar1.LargeChange / 10;
							// The bar is needed when the visible share is smaller than the whole
							// track. Its visibility is only changed while the control itself is
							// visible.
							if (hScrollBar1.LargeChange < hScrollBar1.Maximum - hScrollBar1.Minimum - 1)
							{
								if (!hScrollBar1.Visible && Visible)
								{
									// bNoPaintNow is set so that calls made during the visibility
									// change return early, and the final step below runs one more
									// full pass. bPosChanged is set alongside for other code.
									hScrollBar1.Visible = true;
									bNoPaintNow = true;
									bPosChanged = true;
								}
							}
							else
							{
								if (hScrollBar1.Visible && Visible)
								{
									hScrollBar1.Visible = false;
									bNoPaintNow = true;
									bPosChanged = true;
								}
							}

							vScrollBar1.Minimum = 0;
							vScrollBar1.Maximum = panelBitmap.Height;
							// Y counts from the top, which is fEndYPic. Example: fStartYPic 0,
							// fEndYPic 100, Show 30..80, height 300 give Value (80 - 100) / (0 -
							// 100) * 300 = 60 and LargeChange (30 - 80) / (0 - 100) * 300 = 150.
							i = (int)(((fEndYShow - fEndYPic) / (fStartYPic - fEndYPic) * panelBitmap.Height));
							if (i < vScrollBar1.Minimum) i = vScrollBar1.Minimum;
							if (i > vScrollBar1.Maximum) i = vScrollBar1.Maximum;
							vScrollBar1.Value = i;
							j = (int)(((fStartYShow - fEndYShow) / (fStartYPic - fEndYPic) * panelBitmap.Height));
							if (j < vScrollBar1.Minimum) j = vScrollBar1.Minimum;
							if (j > vScrollBar1.Maximum) j = vScrollBar1.Maximum;
							vScrollBar1.LargeChange = j;
							vScrollBar1.SmallChange = vScrollBar1.LargeChange / 10;
							if (vScrollBar1.LargeChange < vScrollBar1.Maximum - vScrollBar1.Minimum - 1)
							{
								if (!vScrollBar1.Visible && Visible)
								{
									bNoPaintNow = true;
									vScrollBar1.Visible = true;
									bPosChanged = true;
								}
							}
							else
							{
								if (vScrollBar1.Visible && Visible)
								{
									bNoPaintNow = true;
									vScrollBar1.Visible = false;
									bPosChanged = true;
								}
							}
							// ecv renders the axis images for the range set by Zoom, so Zoom must
							// come first. Each old image is disposed before its replacement, and
							// its panel is refreshed.
							ecv.Zoom(fStartXShow, fEndXShow, fStartYShow, fEndYShow);
							if (imgX != null) imgX.Dispose();
							imgX = ecv.GetBitmap(new Size(panelX.Width, panelX.Height), new Rectangle(10, 6,
								panelBitmap.Width, panelX.Height - 6), ref epi, 4, 1, 1);
							panelX.Refresh();

							if (imgY != null) imgY.Dispose();
							imgY = ecv.GetBitmap(new Size(panelY.Width, panelY.Height), new Rectangle(0, 5, panelY.Width,
								panelBitmap.Height), ref epi, 8, 1, 1);
							panelY.Refresh();

							if (panelY2.Visible)
							{
								// This call replaces the Y range with 0..MaxDb, so when panelY2 is
								// visible, the imgDist render below also uses this range.
								ecv.Zoom(fStartXShow, fEndXShow, 0, ecv.SensorInfo.MaxDb);
								if (imgY2 != null) imgY2.Dispose();
								imgY2 = ecv.GetBitmap(new Size(panelY.Width, panelY.Height), new Rectangle(0, 5, panelY.Width,
									panelBitmap.Height), ref epi, 64, 1, 1);
								panelY2.Refresh();
							}

							if (imgDist != null) imgDist.Dispose();
							// The distance strip is shifted left by iOffPanelDistLeft and made 30
							// pixels taller than its panel.
							imgDist = ecv.GetBitmap(new Size(panelDist.Width, panelDist.Height + 30), new Rectangle(-iOffPanelDistLeft, 0,
							panelBitmap.Width, panelDist.Height + 30), ref epi, 16, 1, 1);
							panelDist.Refresh();
							// When a scroll bar changed visibility in this pass, the flag is
							// cleared and the whole image is rebuilt once more. Otherwise the
							// panel is refreshed to show the finished frame.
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
			catch (Exception ex)
			{
				// Any exception ends the pass, with the rest of the frame undrawn. The message and
				// each inner exception's message are written, each inner one indented one level
				// deeper, and the indent level is restored afterwards.
				Trace.WriteLine("panelBitmapPaint Error: " + ex.Message, "CurveView");
				if (ex.InnerException != null)
				{
					int i = Trace.IndentLevel;
					while (ex.InnerException != null)
					{
						Trace.Indent();
						ex = ex.InnerException;
						Trace.WriteLine(ex.Message, "CurveView");
					}
					Trace.IndentLevel = i;
				}
			}
			finally
			{
				// Released here on every path, including early exits and exceptions.
				if (gBitmap != null) gBitmap.Dispose();
			}
		}
	}
}
