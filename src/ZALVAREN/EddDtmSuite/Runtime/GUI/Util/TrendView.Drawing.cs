/*
 * Part of the trend control that resets it for a new file, keeps the three scroll bars in step
 * with the visible data ranges, and renders the curves and axes into cached bitmaps. Each axis
 * uses three ranges: the *Pic range spans all the data, the *Back range is what has been rendered
 * into bmpCurves, and the *Show range is what the panel displays. Scroll events move the Show and
 * Back ranges, then call getBitmap to rebuild the curve bitmap and getAxies to redraw the axis
 * bitmaps. The Paint handlers only copy those cached bitmaps to the screen. getAxies draws into
 * bmpX, bmpY and bmpY2 and uses rectX, rectY and rectY2, and all of these are first created by the
 * panel Resize handlers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using System.Drawing.Imaging;
using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	// Begin Class
	/// <summary>
	/// Diese Klasse stellt aus den Trendfiles lesen und anzeigen zur Verfuegung
	/// </summary>
	public partial class TrendView : System.Windows.Forms.UserControl
	{
		#region Methoden

		/// <summary>
		/// Asks trendManager for a file name; an empty string stops the method and it returns false
		/// with the control's state left as it was. On success it clears the selection labels,
		/// resets the scroll bars and the recording buttons, pushes the settings to the manager,
		/// and returns true.
		/// </summary>
		protected bool NewFile()
		{
			string filename = "";

			if ((filename = trendManager.NewFile()) != "")
			{
				SetFocus();
                bNewData = true;
				lblFile.Text  = "";
				// -100 is below zero, so checks such as iCurve2Nr >= 0 in getBitmap treat both
				// curves as unassigned until new ones are chosen.
				iCurve1Nr = -100;
				iCurve2Nr = -100;
				
                this.Filename = filename;
				miFileSave.Enabled = trendManager.AllowSaving();

                // The event is raised only when a handler is attached, and only after Filename has
                // been set, so handlers see the new name.
                if (NewFileLoaded != null)
                    NewFileLoaded(this.Filename);

			}
			else
			{
				return false;
			}

			ShowContextMenuWithData(false);

			lblDatum.Text			= "";
			lblFile.Text			= "";
			lblSelDate.Text			= "";
			lblSelTime.Text			= "";
			lblSelY2Val.Text		= "";
			lblSelYVal.Text			= "";
			labelY.Text				= "";
			labelY2.Text			= "";
			labelY2Mst.Text			= "";
			labelYMst.Text			= "";

			// 10 pixels is also the width ShowValuesOfPoint gives these labels when no point is
			// selected.
			lblSelYVal.Width  = 10;
			lblSelY2Val.Width = 10;

			lblNamurStatus.Visible = false;
			pictureNamurStatus.Visible = false;

			btRecord.Enabled	= true;
			btStop.Enabled		= false;

			// The bars are recomputed from whatever Show and Pic ranges are current, so they match
			// the view that is left after the reset.
			hScollBar1SetValue();
			vScollBar1SetValue();
			vScollBar2SetValue();
            bTrenWithData   = false;

            SetSettingsToManager();

			return true;
		}

		/// <summary>
		/// Acts only on EndScroll, so the costly rebuild runs once per drag rather than on every
		/// thumb movement. The bar runs from 0 to panel width × 1000. NewValue / 1000 gives a pixel
		/// position, which is then scaled to data units. Example: width 500, Pic 0..100, NewValue
		/// 250000 gives 250 px, then 250 × 100 / 500 + 0 = 50 as the new start.
		/// </summary>
		private void hScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if (e.Type == ScrollEventType.EndScroll)
			{
				double shiftedPos = e.NewValue / 1000.0 * (dEndXPic - dStartXPic) / panelBitmap.Width + dStartXPic;
				// This must run before the next line, because it reads the old dStartXShow to keep
				// the window width. Setting Back equal to Show makes getBitmap render with factor
				// 1.
				dEndXShow	= dEndXBack = shiftedPos + (dEndXShow - dStartXShow);
				dStartXShow	= dStartXBack = shiftedPos;
				getBitmap();
				getAxies();
			}
		}

		/// <summary>
		/// The vertical bar counts downward from dEndYPic, the top of the data. shiftedPos
		/// therefore becomes the new dEndYShow, and the old span is subtracted from it to get the
		/// bottom. Example: height 400, Pic 0..100, NewValue 100000 gives 100 px, then 100 × (0 −
		/// 100) / 400 + 100 = 75 as the new top.
		/// </summary>
		private void vScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if (e.Type == ScrollEventType.EndScroll)
			{
                double shiftedPos = e.NewValue / 1000.0 * (dStartYPic - dEndYPic) / panelBitmap.Height + dEndYPic;
				dStartYShow	= dStartYBack = shiftedPos + (dStartYShow - dEndYShow);
				dEndYShow	= dEndYBack = shiftedPos;
				getBitmap();
				getAxies();
			}
		}

		/// <summary>
		/// Same mapping as vScrollBar1_Scroll, applied to the second Y axis ranges.
		/// </summary>
		private void vScrollBar2_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if (e.Type == ScrollEventType.EndScroll)
			{
                double shiftedPos = e.NewValue / 1000.0 * (dStartY2Pic - dEndY2Pic) / panelBitmap.Height + dEndY2Pic;
				dStartY2Show= dStartY2Back = shiftedPos + (dStartY2Show - dEndY2Show);
				dEndY2Show	= dEndY2Back = shiftedPos;
				getBitmap();
				getAxies();
			}
		}

		/// <summary>
		/// Estimates where the thumb is so the cursor can show the direction a track click would
		/// page. The guard avoids dividing by zero when Maximum equals Minimum. Example: bar width
		/// 234 leaves a 200 px scaled track; Value 500000 of 1000000 puts posStart at 17 + 100 =
		/// 117.
		/// </summary>
		private void hScrollBar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (hScrollBar1.Maximum > hScrollBar1.Minimum)
			{
				// 17 px are skipped at each end, 34 in total, before the remaining width is scaled
				// by the value's share of the range.
				int posStart = 17 + (hScrollBar1.Width - 34) * (hScrollBar1.Value - hScrollBar1.Minimum) / (hScrollBar1.Maximum - hScrollBar1.Minimum);
				int posWidth = (hScrollBar1.Width - 34) * (hScrollBar1.LargeChange - 1) / (hScrollBar1.Maximum - hScrollBar1.Minimum);

				if (e.X < posStart)
					hScrollBar1.Cursor = Cursors.PanWest;
				else if (e.X > posStart + posWidth)
					hScrollBar1.Cursor = Cursors.PanEast;
				else
					hScrollBar1.Cursor = Cursors.NoMoveHoriz;
			}
		}

		/// <summary>
		/// Vertical form of the horizontal cursor logic, using Height and e.Y.
		/// </summary>
		private void vScrollBar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (vScrollBar1.Maximum > vScrollBar1.Minimum)
			{
				int posStart = 17 + (vScrollBar1.Height - 34) * (vScrollBar1.Value - vScrollBar1.Minimum) / (vScrollBar1.Maximum - vScrollBar1.Minimum);
				int posWidth = (vScrollBar1.Height - 34) * (vScrollBar1.LargeChange - 1) / (vScrollBar1.Maximum - vScrollBar1.Minimum);

				if (e.Y < posStart)
					vScrollBar1.Cursor = Cursors.PanNorth;
				else if (e.Y > posStart + posWidth)
					vScrollBar1.Cursor = Cursors.PanSouth;
				else
					vScrollBar1.Cursor = Cursors.NoMoveVert;
			}
		}

		/// <summary>
		/// Same calculation as for vScrollBar1, applied to vScrollBar2.
		/// </summary>
		private void vScrollBar2_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (vScrollBar2.Maximum > vScrollBar2.Minimum)
			{
				int posStart = 17 + (vScrollBar2.Height - 34) * (vScrollBar2.Value - vScrollBar2.Minimum) / (vScrollBar2.Maximum - vScrollBar2.Minimum);
				int posWidth = (vScrollBar2.Height - 34) * (vScrollBar2.LargeChange - 1) / (vScrollBar2.Maximum - vScrollBar2.Minimum);

				if (e.Y < posStart)
					vScrollBar2.Cursor = Cursors.PanNorth;
				else if (e.Y > posStart + posWidth)
					vScrollBar2.Cursor = Cursors.PanSouth;
				else
					vScrollBar2.Cursor = Cursors.NoMoveVert;
			}
		}

		private void scrollBars_MouseEnter(object sender, System.EventArgs e)
		{
		}

		private void scrollBars_MouseLeave(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The bar works in units of panel width × 1000 for sub-pixel precision. Value is where the
		/// visible start lies within the full range, and LargeChange is the visible share. Both are
		/// clamped because the WinForms ScrollBar throws when Value falls outside Minimum..Maximum.
		/// Example: width 500, Pic 0..100, Show 25..75 gives Maximum 500000, Value 125000,
		/// LargeChange 250000 and SmallChange 25000.
		/// </summary>
		private void hScollBar1SetValue()
		{
			hScrollBar1.Maximum = panelBitmap.Width * 1000;
			hScrollBar1.Minimum = 0;
			int value = (int)((dStartXShow - dStartXPic) / (dEndXPic - dStartXPic) * panelBitmap.Width * 1000.0);
			if (value < hScrollBar1.Minimum)
				value = hScrollBar1.Minimum;
			if (value > hScrollBar1.Maximum)
				value = hScrollBar1.Maximum;
			hScrollBar1.Value = value;
			int largeChange = (int)((dEndXShow - dStartXShow) / (dEndXPic - dStartXPic) * panelBitmap.Width * 1000.0);
			if (largeChange < 1) 
				largeChange = 1;
			if (largeChange > hScrollBar1.Maximum - hScrollBar1.Minimum)
				largeChange = hScrollBar1.Maximum - hScrollBar1.Minimum;
			hScrollBar1.LargeChange = largeChange;
			hScrollBar1.SmallChange = hScrollBar1.LargeChange / 10;
		}

		/// <summary>
		/// Measured from the top, dEndYPic. In the usual order both numerator and denominator are
		/// negative, so the quotient is a positive fraction.
		/// </summary>
		private void vScollBar1SetValue()
		{
			vScrollBar1.Maximum = panelBitmap.Height * 1000;
			vScrollBar1.Minimum = 0;
			int value = (int)((dEndYShow- dEndYPic) / (dStartYPic - dEndYPic) * panelBitmap.Height * 1000.0);
			if (value < vScrollBar1.Minimum)
				value = vScrollBar1.Minimum;
			if (value > vScrollBar1.Maximum)
				value = vScrollBar1.Maximum;
			vScrollBar1.Value = value;
			int largeChange = (int)((dStartYShow - dEndYShow) / (dStartYPic -dEndYPic) * panelBitmap.Height * 1000.0);
			if (largeChange < 1) 
				largeChange = 1;
			if (largeChange > vScrollBar1.Maximum - vScrollBar1.Minimum)
				largeChange = vScrollBar1.Maximum - vScrollBar1.Minimum;
			vScrollBar1.LargeChange = largeChange;
			vScrollBar1.SmallChange = vScrollBar1.LargeChange / 10;
		}

		/// <summary>
		/// When no curve is on Y2, vScrollBar2 keeps its previous settings; ScrollBarsShow hides
		/// the bar in that case.
		/// </summary>
		private void vScollBar2SetValue()
		{
			if (bCurveOnY2)
			{
				vScrollBar2.Maximum = panelBitmap.Height * 1000;
				vScrollBar2.Minimum = 0;
				int value = (int)((dEndY2Show - dEndY2Pic) / (dStartY2Pic - dEndY2Pic) * panelBitmap.Height * 1000.0);
				if (value < vScrollBar2.Minimum)
					value = vScrollBar2.Minimum;
				if (value > vScrollBar2.Maximum)
					value = vScrollBar2.Maximum;
				vScrollBar2.Value = value;
				int largeChange = (int)((dStartY2Show - dEndY2Show) / (dStartY2Pic -dEndY2Pic) * panelBitmap.Height * 1000.0);
				if (largeChange < 1) 
					largeChange = 1;
				if (largeChange > vScrollBar2.Maximum - vScrollBar2.Minimum)
					largeChange = vScrollBar2.Maximum - vScrollBar2.Minimum;
				vScrollBar2.LargeChange = largeChange;
				vScrollBar2.SmallChange = vScrollBar2.LargeChange / 10;
			}
		}

		/// <summary>
		/// A bar is shown only when the visible window is more than one unit smaller than the full
		/// range. The vertical bars are also hidden for relais curves, and the Y2 bar needs a curve
		/// on Y2. Because this is called from panelBitmap_Paint, visibility is re-evaluated on
		/// every repaint.
		/// </summary>
		private void ScrollBarsShow()
		{
			hScrollBar1.Visible = hScrollBar1.LargeChange < hScrollBar1.Maximum - hScrollBar1.Minimum - 1;
			vScrollBar1.Visible = vScrollBar1.LargeChange < vScrollBar1.Maximum - vScrollBar1.Minimum - 1 && !curveViewer.IsRelaisCurve1();
			vScrollBar2.Visible = vScrollBar2.LargeChange < vScrollBar2.Maximum - vScrollBar2.Minimum - 1 && bCurveOnY2 && !curveViewer.IsRelaisCurve2();
		}

		/// <summary>
		/// Composes the frame in the off-screen bmp, which is reallocated whenever the panel size
		/// changes, then copies it to the screen in one call. While a shift is active, bmpXConst is
		/// offset only horizontally and bmpYConst only vertically. Each overlay therefore follows
		/// the drag on one axis only.
		/// </summary>
		private void panelBitmap_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (bmp == null || bmp.Width != panelBitmap.Width || bmp.Height != panelBitmap.Height)
			{
				if (bmp != null) bmp.Dispose();
				bmp = new Bitmap(panelBitmap.Width, panelBitmap.Height);
			}
			Graphics gBmp = Graphics.FromImage(bmp);
			gBmp.Clear(Color.White);
			gBmp.DrawRectangle(Pens.Black, 0, 0, panelBitmap.Width - 1, panelBitmap.Height - 1);
			if (bmpCurves != null)
			{
				// The offsets come from getBitmap; they are negative when bmpCurves is larger than
				// the panel and the visible window starts inside it.
				gBmp.DrawImage(bmpCurves, iXPxOffset, iYPxOffset);
				if (bShiftCurveActive)
				{
					gBmp.DrawImage(bmpXConst, iXPxOffset, 0);
					gBmp.DrawImage(bmpYConst, 0, iYPxOffset);
				}
			}
			gBmp.Flush();
			gBmp.Dispose();

			e.Graphics.DrawImage(bmp, 0, 0);
			ScrollBarsShow();
		}

		/// <summary>
		/// Copies the X-axis bitmap built by panelX_Resize or getAxies; until one exists nothing is
		/// drawn.
		/// </summary>
		private void panelX_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (bmpX != null)
				e.Graphics.DrawImage(bmpX, 0, 0);
		}

		private void panelY_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (bmpY != null)
				e.Graphics.DrawImage(bmpY, 0, 0);
		}

		private void panelY2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (bmpY2 != null)
				e.Graphics.DrawImage(bmpY2, 0, 0);
		}

		/// <summary>
		/// The bar width is proportional to progress in percent. Example: a clip width of 202 at 50
		/// % fills 100 px, inset 1 px from the border. The remaining time is added only when
		/// positive, with whole minutes and two-digit seconds, so 125 s reads "2 min 05 s".
		/// </summary>
		private void panelProgress_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (progress > 0)
			{
				Rectangle rect = new Rectangle(1, 1, (int)((e.ClipRectangle.Size.Width - 2) * (double)progress / 100.0), e.ClipRectangle.Size.Height - 2);
				Brush brush = new SolidBrush(barCol);
				e.Graphics.FillRectangle(brush, rect);
			}
			string text = progress.ToString() + " %";
			if (tsRestTime.TotalSeconds > 0)
				text += " (" + dictionary.Text("7780") + ": " + ((int)tsRestTime.TotalMinutes).ToString() + " min " + tsRestTime.Seconds.ToString("00") + " s)";
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
			stringFormat.LineAlignment = StringAlignment.Center;
			if (text != "")
			{
				Brush brush = new SolidBrush(textCol);
				e.Graphics.DrawString(text, fnt, brush, e.ClipRectangle, stringFormat);
			}
		}

		/// <summary>
		/// Rebuilds bmpCurves at exactly the panel size from the Show ranges with factor 1, so no
		/// margin outside the visible area is rendered here. Error markings are printed after the
		/// curves, the reverse of getBitmap, so they end up on top. Exceptions are written to Trace
		/// and not rethrown.
		/// </summary>
		private void panelBitmap_Resize(object sender, System.EventArgs e)
		{
			try
			{
				if (panelBitmap.Width > 0 && panelBitmap.Height > 0)
				{
					// Assigns the field rectCurve. getBitmap declares a local of the same name, so
					// only this handler updates the field.
					rectCurve = new Rectangle(0, 0, panelBitmap.Width, panelBitmap.Height);

					if (bmpCurves != null) bmpCurves.Dispose();
					bmpCurves = new Bitmap(panelBitmap.Width, panelBitmap.Height);
					Graphics gBmp = Graphics.FromImage(bmpCurves);
					gBmp.TextRenderingHint = textRenderingHint;

					curveViewer.InitXAxies(rectCurve, 1.0, dStartXShow, dEndXShow);
					curveViewer.InitYAxies(rectCurve, 1.0, dStartYShow, dEndYShow, iCurve1Nr);
					curveViewer.InitY2Axies(rectCurve, 1.0, dStartY2Show, dEndY2Show, iCurve2Nr);

					curveViewer.InitCurve1(rectCurve, iCurve1Nr);
					curveViewer.InitCurve2(rectCurve, iCurve2Nr);

					curveViewer.PrintXAxieGrid(gBmp);
					curveViewer.PrintYAxieGrid(gBmp);
					curveViewer.PrintY2AxieGrid(gBmp);
					curveViewer.PrintCurve1(gBmp);
					curveViewer.PrintCurve2(gBmp);
					curveViewer.PrintSpgErrors(gBmp);

					int iPos = curveViewer.PositionOfTime(dDateOfShowPoint);
					// The dashed marker is drawn only strictly inside the border pixels, and only
					// when the panel is taller than 4 px.
					if (iPos > 0 && iPos < panelBitmap.Width - 1 && panelBitmap.Height > 4)
					{
						Pen pen = new Pen(Color.Gray);
						pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
						pen.DashPattern = new float[] { 5, 5 };
						gBmp.DrawLine(pen, iPos, 1, iPos, panelBitmap.Height - 2);
					}
					gBmp.Flush();
					gBmp.Dispose();

					hScollBar1SetValue();
					vScollBar1SetValue();
					vScollBar2SetValue();
				}
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine("Exception: " + ex.Message + " : " + ex.StackTrace, "TrendView:panelBitmap_Resize");
			}
		}

		/// <summary>
		/// rectX leaves 45 px on each side, 90 in total, and has zero height. The bmpX created here
		/// is what getAxies later draws into.
		/// </summary>
		private void panelX_Resize(object sender, System.EventArgs e)
		{
			try
			{
				if (panelX.Width > 0 && panelX.Height > 0)
				{
					rectX = new Rectangle(45, 0, panelX.Width - 90, 0);

					curveViewer.InitXAxies(rectX, 1.0, dStartXShow, dEndXShow);

					if (bmpX != null) bmpX.Dispose();
					bmpX = new Bitmap(panelX.Width, panelX.Height);
					Graphics gBmp = Graphics.FromImage(bmpX);
					gBmp.TextRenderingHint = textRenderingHint;
					gBmp.Clear(Color.White);
					curveViewer.PrintXAxie(gBmp);
					gBmp.Flush();
					gBmp.Dispose();

					panelX.Refresh();
				}
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine("Exception: " + ex.Message + " : " + ex.StackTrace, "TrendView:panelX_Resize");
			}
		}

		/// <summary>
		/// rectY starts at the panel's right edge with zero width and leaves 5 px at the top and
		/// the bottom.
		/// </summary>
		private void panelY_Resize(object sender, System.EventArgs e)
		{
			try
			{
				if (panelY.Width > 0 && panelY.Height > 0)
				{
					rectY = new Rectangle(panelY.Width, 5, 0, panelY.Height - 10);

					curveViewer.InitYAxies(rectY, 1.0, dStartYShow, dEndYShow, iCurve1Nr);

					if (bmpY != null) bmpY.Dispose();
					bmpY = new Bitmap(panelY.Width, panelY.Height);
					Graphics gBmp = Graphics.FromImage(bmpY);
					gBmp.TextRenderingHint = textRenderingHint;
					gBmp.Clear(Color.White);
					curveViewer.PrintYAxie(gBmp);
					gBmp.Flush();
					gBmp.Dispose();
				}
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine("Exception: " + ex.Message + " : " + ex.StackTrace, "TrendView:panelY_Resize");
			}
		}

		/// <summary>
		/// rectY2 mirrors rectY but sits at the left edge, x = 0.
		/// </summary>
		private void panelY2_Resize(object sender, System.EventArgs e)
		{
			try
			{
				if (panelY2.Width > 0 && panelY2.Height > 0)
				{
					rectY2 = new Rectangle(0, 5, 0, panelY2.Height - 10);

					curveViewer.InitY2Axies(rectY2, 1.0, dStartY2Show, dEndY2Show, iCurve2Nr);

					if (bmpY2 != null) bmpY2.Dispose();
					bmpY2 = new Bitmap(panelY2.Width, panelY2.Height);
					Graphics gBmp = Graphics.FromImage(bmpY2);
					gBmp.TextRenderingHint = textRenderingHint;
					gBmp.Clear(Color.White);
					curveViewer.PrintY2Axie(gBmp);
					gBmp.Flush();
					gBmp.Dispose();
				}
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine("Exception: " + ex.Message + " : " + ex.StackTrace, "TrendView:panelY2_Resize");
			}
		}

		/// <summary>
		/// The Back range may extend past the Show range, and the bitmap is enlarged by the same
		/// factor. Example: Show 10..20 and Back 5..25 give factorX 2, so a 500 px panel gets a
		/// 1000 px bitmap. Without a shift, every call redraws everything. During a shift, only the
		/// first call after bFirst is set rebuilds; later calls only recompute the offsets, which
		/// keeps dragging cheap.
		/// </summary>
		private void getBitmap()
		{
			try
			{
				if (panelBitmap.Width > 0 && panelBitmap.Height > 0)
				{
					// Berechnung des Zuwachses des Sprungfensters einer Seite
					double factorX = 1;
					double factorY = 1;
					bool bRecalc = false;
					// Both Show spans must be positive and both Back spans non-zero; otherwise the
					// factors stay at 1 and no margin is rendered.
					if (dEndXShow > dStartXShow && dEndYShow > dStartYShow 
                        && dEndXBack != dStartXBack && dEndYBack != dStartYBack)
					{
						factorX = (dEndXBack - dStartXBack) / (dEndXShow - dStartXShow);
						factorY = (dEndYBack - dStartYBack) / (dEndYShow - dStartYShow);
					}
					// die Kurve muss zusaetzlich auf der Rand-Breite gezeichnet werden
					Rectangle rectCurve = new Rectangle(0, 0, (int)(panelBitmap.Width * factorX), (int)(panelBitmap.Height * factorY));
					if (!bShiftCurveActive)
					{

						if (bmpCurves != null) bmpCurves.Dispose();
						bmpCurves = new Bitmap(rectCurve.Width, rectCurve.Height);
						Graphics gBmp = Graphics.FromImage(bmpCurves);
						gBmp.TextRenderingHint = textRenderingHint;

						curveViewer.InitXAxies(rectCurve, factorX, dStartXBack, dEndXBack);
						curveViewer.InitYAxies(rectCurve, factorY, dStartYBack, dEndYBack, iCurve1Nr);
						curveViewer.InitY2Axies(rectCurve, factorY, dStartY2Back, dEndY2Back, iCurve2Nr);

						curveViewer.InitCurve1(rectCurve, iCurve1Nr);
						curveViewer.InitCurve2(rectCurve, iCurve2Nr);

						curveViewer.PrintXAxieGrid(gBmp);
						curveViewer.PrintYAxieGrid(gBmp);
						curveViewer.PrintY2AxieGrid(gBmp);
						curveViewer.PrintSpgErrors(gBmp);
						curveViewer.PrintCurve1(gBmp);
						curveViewer.PrintCurve2(gBmp);
						gBmp.Flush();
						gBmp.Dispose();
						bRecalc = true;
						// Setting bFirst here makes the first getBitmap call of the next shift
						// rebuild all shift bitmaps.
						bFirst = true;
					}
					else
					{
						if (bFirst)
						{
							if (bmpCurves != null) bmpCurves.Dispose();
							bmpCurves = new Bitmap(rectCurve.Width, rectCurve.Height);
							Graphics gBmp = Graphics.FromImage(bmpCurves);
							gBmp.TextRenderingHint = textRenderingHint;

							curveViewer.InitXAxies(rectCurve, factorX, dStartXBack, dEndXBack);
							curveViewer.InitYAxies(rectCurve, factorY, dStartYBack, dEndYBack, iCurve1Nr);
							curveViewer.InitY2Axies(rectCurve, factorY, dStartY2Back, dEndY2Back, iCurve2Nr);

							curveViewer.InitCurve1(rectCurve, iCurve1Nr);
							curveViewer.InitCurve2(rectCurve, iCurve2Nr);

							// die nicht-relative Kurve im Berich [Start dEndYBack] [End dStartYBack] wird komplett gezeichnet
							if (!curveViewer.IsRelaisCurve1()) curveViewer.PrintCurve1(gBmp);
							if (!curveViewer.IsRelaisCurve2()) curveViewer.PrintCurve2(gBmp);
							gBmp.Flush();
							gBmp.Dispose();
							bRecalc = true;
						}
					}
					// Uses the non-short-circuit & on two bools, which gives the same result as
					// &&. The marker is drawn only after a rebuild in this call, because an
					// unchanged bmpCurves already contains it.
					if (bShowValuesOfPoint & bRecalc)
					{
						int iPos = curveViewer.PositionOfTime(dDateOfShowPoint);
						// The bound uses the scaled width because PositionOfTime refers to the
						// enlarged bitmap set up by InitXAxies above.
						if (iPos <= 0 || iPos >= (int)(panelBitmap.Width * factorX) - 1)
						{
							if (!bShiftCurveActive)
							{
								lblSelDate.Visible	= false;
								lblSelTime.Visible	= false;
								lblSelYVal.Visible	= false;
								lblSelY2Val.Visible	= false;
								lblNamurStatus.Visible = false;
								pictureNamurStatus.Visible = false;
							}
						}
						else
						{
							if (!bShiftCurveActive)
							{
								lblSelDate.Visible	= true;
								lblSelTime.Visible	= true;
								lblSelYVal.Visible	= true;
								lblSelY2Val.Visible	= true;
								lblNamurStatus.Visible = bNamurStatusVisible;
								pictureNamurStatus.Visible = bNamurStatusVisible;
							}
							Pen pen = new Pen(Color.Gray);
							pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
							pen.DashPattern = new float[] { 5, 5 };
							Graphics gBmp = Graphics.FromImage(bmpCurves);
							gBmp.TextRenderingHint = textRenderingHint;
							gBmp.DrawLine(pen, iPos, 1, iPos, (int)(panelBitmap.Height * factorY) - 2);
							gBmp.Flush();
							gBmp.Dispose();
						}
					}
					if (bShiftCurveActive && bFirst)
					{
						// bmpXConst takes the wide X range from Back but the Y range from Show
						// with factor 1, so its height is just the panel's. It holds the X grid,
						// the error markings and the relais curves.
						Rectangle rectXConst = new Rectangle(0, 0, (int)(panelBitmap.Width * factorX), panelBitmap.Height);
						if (bmpXConst != null) bmpXConst.Dispose();
						bmpXConst = new Bitmap(rectXConst.Width, rectXConst.Height);
						Graphics gBmp = Graphics.FromImage(bmpXConst);
						gBmp.TextRenderingHint = textRenderingHint;

						curveViewer.InitXAxies(rectXConst, factorX, dStartXBack, dEndXBack);
						curveViewer.InitYAxies(rectXConst, 1.0, dStartYShow, dEndYShow, iCurve1Nr);
						curveViewer.InitY2Axies(rectXConst, 1.0, dStartY2Show, dEndY2Show, iCurve2Nr);

						curveViewer.InitCurve1(rectXConst, iCurve1Nr);
						curveViewer.InitCurve2(rectXConst, iCurve2Nr);

						curveViewer.PrintXAxieGrid(gBmp);
						curveViewer.PrintSpgErrors(gBmp);
						if (curveViewer.IsRelaisCurve1())
						{
							curveViewer.PrintCurve1(gBmp);
						}
						if (curveViewer.IsRelaisCurve2())
						{
							curveViewer.PrintCurve2(gBmp);
						}
						gBmp.Flush();

						// bmpYConst has the panel width and the tall Back Y range. The Y2 grid is
						// added only when a second curve is assigned, meaning iCurve2Nr is not
						// negative.
						Rectangle rectYConst = new Rectangle(0, 0, panelBitmap.Width, (int)(panelBitmap.Height * factorY));
						if (bmpYConst != null) bmpYConst.Dispose();
						bmpYConst = new Bitmap(rectYConst.Width, rectYConst.Height);
						gBmp = Graphics.FromImage(bmpYConst);
						gBmp.TextRenderingHint = textRenderingHint;
						curveViewer.InitYAxies(rectYConst, factorY, dStartYBack, dEndYBack, iCurve1Nr);
						curveViewer.InitY2Axies(rectYConst, factorY, dStartY2Back, dEndY2Back, iCurve2Nr);
						curveViewer.PrintYAxieGrid(gBmp);
						if (iCurve2Nr >= 0)
							curveViewer.PrintY2AxieGrid(gBmp);
						gBmp.Flush();

						bFirst = false;
					}
					iXPxOffset = 0;
					iYPxOffset = 0;
					// The offset is the pixel distance from the Back start to the Show start,
					// negated. Example: Back 5..25, Show 10..20 and width 1000 give −round(5 ×
					// 1000 / 20) = −250, so the bitmap is drawn 250 px to the left.
					if (dEndXBack != dStartXBack) iXPxOffset = -1 * (int)Math.Round((dStartXShow - dStartXBack) * bmpCurves.Width / (dEndXBack - dStartXBack));
					// The top of the bitmap is dEndYBack. Example: Back 0..100, Show 25..75 and
					// height 800 give (75 − 100) × 800 / 100 = −200, which moves the bitmap up 200
					// px.
					if (dEndYBack != dStartYBack) iYPxOffset = (int)Math.Round((dEndYShow - dEndYBack) * bmpCurves.Height / (dEndYBack - dStartYBack));

                    hScollBar1SetValue();
                    vScollBar1SetValue();
                    vScollBar2SetValue();
					// Refresh triggers panelBitmap_Paint, which composes the offset bitmaps and
					// updates the scroll bar visibility.
					panelBitmap.Refresh();
				}
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine("Exception: " + ex.Message + " : " + ex.StackTrace, "TrendView:getBitmap");
			}
		}

		/// <summary>
		/// Redraws the three axis bitmaps from the Show ranges with factor 1, reusing the
		/// rectangles and bitmaps made by the Resize handlers. It runs only when all three panels
		/// have a non-zero size. Each Print call follows its own Init call, because the same
		/// curveViewer is re-initialised with different rectangles throughout this file.
		/// </summary>
		private void getAxies()
		{
			try
			{
				if (panelX.Width > 0 && panelX.Height > 0 && panelY.Width > 0 && panelY.Height > 0
					&& panelY2.Width > 0 && panelY2.Height > 0
					)
				{
					curveViewer.InitXAxies(rectX, 1.0, dStartXShow, dEndXShow);
					Graphics gBmp = Graphics.FromImage(bmpX);
					gBmp.TextRenderingHint = textRenderingHint;
					gBmp.Clear(Color.White);
					curveViewer.PrintXAxie(gBmp);
					gBmp.Flush();
					panelX.Refresh();

					curveViewer.InitYAxies(rectY, 1.0, dStartYShow, dEndYShow, iCurve1Nr);
					gBmp = Graphics.FromImage(bmpY);
					gBmp.TextRenderingHint = textRenderingHint;
					gBmp.Clear(Color.White);
					curveViewer.PrintYAxie(gBmp);
					gBmp.Flush();
					panelY.Refresh();

					curveViewer.InitY2Axies(rectY2, 1.0, dStartY2Show, dEndY2Show, iCurve2Nr);
					gBmp = Graphics.FromImage(bmpY2);
					gBmp.TextRenderingHint = textRenderingHint;
					gBmp.Clear(Color.White);
					curveViewer.PrintY2Axie(gBmp);
					gBmp.Flush();
					panelY2.Refresh();
				}
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine("Exception: " + ex.Message + " : " + ex.StackTrace, "TrendView:getAxies");
			}
		}

		/// <summary>
		/// Looks up the values at pixel iPosX; the position is passed by ref, so curveViewer may
		/// adjust it. Labels are updated only when no mouse button is held and there is a Y value
		/// or symbol. The status symbol is refreshed on every valid lookup, and the method returns
		/// true in all cases.
		/// </summary>
		private bool ShowValuesOfPoint(int iPosX, int iPosY)
		{
			DateTime dTime;
			string strValY;
			string strSymbolY;
			string strValY2;
			string strSymbolY2;
			bool bIsValid = curveViewer.YValuesOfPosition(ref iPosX, out dTime, out strValY, out strValY2, out strSymbolY, out strSymbolY2);
			
			if (bIsValid)
			{
				if (holdButton == MouseButtons.None && (strValY != "" || strSymbolY != ""))
				{
					// Stored as an OLE date because getBitmap and panelBitmap_Resize pass
					// dDateOfShowPoint to PositionOfTime to place the dashed marker.
					dDateOfShowPoint = dTime.ToOADate();
					int iPosStart = labelY.Text.LastIndexOf("[");
					int iPosEnd = labelY.Text.LastIndexOf("]");
					string strPhy1Unit = "";
					// Takes the text between the last "[" and "]" of the axis label, and needs at
					// least one character between them. Example: "Temp [K]" has "[" at 5 and "]"
					// at 7, so Substring(6, 1) gives "K". A label with neither bracket yields an
					// empty unit.
					if (iPosEnd >= iPosStart + 2) strPhy1Unit = labelY.Text.Substring(iPosStart + 1, iPosEnd - iPosStart - 1);
					iPosStart = labelY2.Text.LastIndexOf("[");
					iPosEnd = labelY2.Text.LastIndexOf("]");
					string strPhy2Unit = "";
					if (iPosEnd >= iPosStart + 2) strPhy2Unit = labelY2.Text.Substring(iPosStart + 1, iPosEnd - iPosStart - 1);
                    // Times before 1970 leave the previous selection labels unchanged.
                    if (dTime >= new DateTime(1970, 1, 1))
                    {
                        lblSelDate.Text = dTime.ToShortDateString();
                        lblSelTime.Text = dTime.ToLongTimeString() ;
                        if (strValY != "")
                            lblSelYVal.Text = (strValY + " " + strPhy1Unit + " " + strSymbolY).Trim();	
                        else
                            lblSelYVal.Text = strSymbolY.Trim();
                        if (bCurveOnY2)
                            if (strValY2 != "")
                                lblSelY2Val.Text = (strValY2 + " " + strPhy2Unit + " " + strSymbolY2).Trim();
                            else
                                lblSelY2Val.Text = strSymbolY2.Trim();
                        else
                            lblSelY2Val.Text = "";
                        // Both texts are measured with the same rendering hint, and both labels
                        // get the wider width plus 10 px so the two value columns line up.
                        System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(lblSelYVal.Handle);
                        g.TextRenderingHint = textRenderingHint;
                        SizeF sizeF1 = g.MeasureString(lblSelYVal.Text, lblSelYVal.Font);
                        g.Dispose();
                        g = System.Drawing.Graphics.FromHwnd(lblSelY2Val.Handle);
                        g.TextRenderingHint = textRenderingHint;
                        SizeF sizeF2 = g.MeasureString(lblSelY2Val.Text, lblSelY2Val.Font);
                        g.Dispose();

                        int iWidth = (sizeF1.Width > sizeF2.Width ? (int)sizeF1.Width : (int)sizeF2.Width) + 10;
                        lblSelYVal.Width = iWidth;
                        lblSelY2Val.Width = iWidth;
                    }
				}
				// status symbol
				bShowValuesOfPoint = true;

				string status = curveViewer.GetNamurStatus();
				string devicestatus = curveViewer.GetDeviceStatus();
				SetStatusSymbolText(devicestatus, status);
			}
			else 
			{
				// An invalid position clears the selection and resets the label widths to the same
				// 10 px used by NewFile.
				lblSelDate.Text		= "";
				lblSelTime.Text		= "";
				lblSelYVal.Text		= "";
				lblSelY2Val.Text	= "";
				lblSelYVal.Width	= 10;
				lblSelY2Val.Width	= 10;
				bShowValuesOfPoint	= false;
			}
			return true;
		}
        #endregion
    }
    // End Class
}
