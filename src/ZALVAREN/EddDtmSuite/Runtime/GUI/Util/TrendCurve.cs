/*
 * Turns one curve of a TrendData series into pixel points, draws it as a trend line with
 * sensor-error and error markers, and answers cursor queries for the value and status text near a
 * date. The constructor does all the sampling: it walks the data with an adaptive stride, maps
 * each kept point through the X and Y axes and fills three parallel lists of x pixel, y pixel and
 * status. The drawing methods only read those lists, so new axes or a new area need a new
 * instance. The cursor and status queries share one static selected index across every instance.
 */
using System;
using System.Collections;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	public class TrendCurve
	{
		#region Members
		/// <summary>
		/// Null after construction; set through Dictionary and passed to the status-text lookup for
		/// P3 and proTracG3 devices.
		/// </summary>
		private TextProvider dictionary = null;
		/// <summary>
		/// Null after construction; set through Context, and device error codes are looked up for
		/// fault text only when it is present.
		/// </summary>
		private DtmContext context = null;
		
		private TrendData trendData;
		private TrendXAxis xax;
		private TrendYAxis yax;
		private Rectangle graphArea;
		/// <summary>
		/// Three parallel lists of equal length, filled by the constructor: x pixel, y pixel and
		/// status of each point in drawing order.
		/// </summary>
		private ArrayList alCurveTime;
		private ArrayList alCurveValue;
		private ArrayList alCurveStatus;
		/// <summary>
		/// False when the curve number is out of range; the drawing methods then draw nothing.
		/// </summary>
		bool valid = false;
		private int iCurveNr;
		private Color curveColor;
		/// <summary>
		/// Public and static, so assigning one of these texts changes it for every curve.
		/// </summary>
		public static string sSimulation = "Simulation";
		public static string sStoerung = "Störung";
		public static string sKommunikationsStoerung = "Kommunikationsstörung";
		/// <summary>
		/// Index of the point chosen by the cursor methods; being static, it is shared by every
		/// TrendCurve, so moving the selection on one curve moves it for all.
		/// </summary>
		private static int iSelectedPoint = 0;
		/// <summary>
		/// No code here assigns it, so the adaptive stride in the constructor is always active.
		/// </summary>
		private static bool bChangeSteps = true;
		/// <summary>
		/// Set when a visible point is reached with a stride above one; Draw then never switches to
		/// dot mode.
		/// </summary>
		private bool bStepGreaterOne = false;
		#endregion

		#region Public methodes

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="trendData">data to be shown</param>
		/// <param name="xax">(x-)axis to be shown at</param>
		/// <param name="yax">(y-)axis to be shown at</param>
		/// <param name="graphArea">area to show the curve within</param>
		/// <param name="iCurveNr">curve number to show</param>
		public TrendCurve(TrendData trendData, TrendXAxis xax, TrendYAxis yax, Rectangle graphArea, int iCurveNr)
		{
			this.xax = xax;
			this.yax = yax;
			this.graphArea = graphArea;
			this.trendData = trendData;
			this.iCurveNr = iCurveNr;
			this.dictionary = null;
			this.context = null;

			// lastShown keeps the latest point left of the visible range so it can be emitted just
			// before the first visible point and the line enters from the left edge; the default
			// DateTime means none is pending.
			DateTime lastShown = new DateTime();
			double lastShownYValue = 0;
			int iLastShownStatus = 0;
			DateTime pdate = new DateTime();
			double pvalue = 0;
			double pvalueToShow = 0;
			int pStatus = 0;
			int iStatusToShow = 0;

			alCurveTime = new ArrayList();
			alCurveValue = new ArrayList();
			alCurveStatus = new ArrayList();
			bStepGreaterOne = false;

			ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(trendData.trendSensorInfo.DeviceTypeNo);
			// An out-of-range curve number leaves the lists empty and valid false.
			if (iCurveNr < trendData.GetCurveCount() && iCurveNr >= 0)
			{
				//time has to lie between two points 
				TimeSpan minTime = TimeSpan.FromDays(xax.PixelStep / 5);
				//time has to lie between two points 
				TimeSpan maxTime = TimeSpan.FromDays(xax.PixelStep / 15);

				DateTime prevpdate;

				DateTime xMin = DateTime.FromOADate(xax.Min);
				DateTime xMax = DateTime.FromOADate(xax.Max);
				int step = 1;  // step width
				valid = true;
				// iterate over all available value-sets
				for (int n = 0; n < trendData.GetLength(); n = n + step)
				{
					// prevpdate is the previously sampled point, not necessarily n - 1, because
					// the stride may skip points.
					prevpdate = pdate;
					pdate = trendData.GetXVal(n);
					pvalue = trendData.GetCurveVal(iCurveNr, n); // Messwert oder Fehlerwert
					pStatus = trendData.GetCurveStatus(iCurveNr, n); // Fehler - oder Zahlwert
					iStatusToShow = pStatus;
					pvalueToShow = pvalue;
					int pxPos = xax.PixelPos(pdate.ToOADate());
					
					// if the time is lower than the minimum, round the point
					if (pdate < xMin)
					{
					
						// Before the visible range, scan the points the stride would skip; if one
						// already lies more than one pixel right of this point, rewind so the
						// loop's increment of one lands on it. Example: n = 10, step = 4 and point
						// 12 jumps: n becomes 11, step 1, and the next n is 12.
						for (int m = 0; m < step; m++)
						{ // check whether  step is too big
							if (n + m >= trendData.GetLength()) // after last point break
								break;
							else if (xax.PixelPos(trendData.GetXVal(n + m).ToOADate()) > pxPos + 1)
							{ // if step is too big, reset step:=1 and undo loop -1;
								n = n + m - 1;
								step = 1;
								// Resetting prevpdate makes the gap at the loop end huge, so the
								// stride neither doubles nor halves and the next increment is
								// exactly one.
								prevpdate = new DateTime();
								break;
							}
						}

						// This hidden point is emitted only if a visible point follows.
						lastShown = pdate;
						lastShownYValue = pvalue;
						iLastShownStatus = pStatus;

						bStepGreaterOne = false;
					}
					// this is a value, we want to display	
					else
					{
						// A stride above one hides the points in between, so their status rows are
						// collected (up to the data end) and the shown value and status come from
						// the last of them.
						if (step > 1)
						{
							int[][] alstatus;
							if (n + step < trendData.GetLength())
							{
								alstatus = (int[][])trendData.alStatus.GetRange(n, step).ToArray(typeof(int[]));
								iStatusToShow = trendData.GetCurveStatus(iCurveNr, n + step - 1);
								pvalueToShow = trendData.GetCurveVal(iCurveNr, n + step - 1);
							}
							else
							{
								int iStepRest = trendData.GetLength() - n;
								alstatus = (int[][])trendData.alStatus.GetRange(n, iStepRest).ToArray(typeof(int[]));
								iStatusToShow = trendData.GetCurveStatus(iCurveNr, n + iStepRest - 1);
								pvalueToShow = trendData.GetCurveVal(iCurveNr, n + iStepRest - 1);
							}

							int l = alstatus.GetLength(0);
							bool bSpgError = false;
							bool bOut = false;
							int iErrorCode = 0;
							double dErrorvalue = 0;

							// Scan the skipped block: stop thinning if a point jumps more than one
							// pixel (same rewind as above, showing point n's own value); otherwise
							// gather the sensor-error bit 0x1000, the 0x8000 bit and the first
							// other nonzero status with its value.
							for (int m = 0; m < l; m++)
							{
								if (xax.PixelPos(trendData.GetXVal(n + m).ToOADate()) > pxPos + 1)
								{
									// if step is too big, reset step:=1 and undo loop -1;
									n = n + m - 1;
									step = 1;
									prevpdate = new DateTime();
									iStatusToShow = trendData.GetCurveStatus(iCurveNr, n);
									pvalueToShow = trendData.GetCurveVal(iCurveNr, n);
									break;
								}
								if ((alstatus[m][iCurveNr] & 0x1000) == 0x1000)
								{
									bSpgError = true;
								}
								if ((alstatus[m][iCurveNr] & 0x8000) == 0x8000)
								{
									bOut = true;
								}
								else if (iErrorCode == 0)
								{
									if ((alstatus[m][iCurveNr] & ~0x1000) > 0)
									{
										iErrorCode = alstatus[m][iCurveNr];
										dErrorvalue = trendData.GetYVal(n + m)[iCurveNr];
									}
								}
								// Nothing more can be learned once the sensor-error bit and one of
								// the others are known.
								if (bSpgError && (bOut || iErrorCode != 0))
									break;

							}
							// So no error in the skipped block is lost, two points are added at
							// this x: the raw point, then one with the merged status and, when an
							// error code was found, the value stored with it.
							if (bSpgError || bOut || iErrorCode != 0)
							{
								int iStatus = 0;
								double val = pvalue;
								if (bSpgError)
									iStatus |= 0x1000;
								if (bOut)
									iStatus |= 0x8000;
								if (iErrorCode != 0)
								{
									iStatus |= iErrorCode;
									val = dErrorvalue;
								}
								alCurveTime.Add(xax.PixelPos(pdate.ToOADate()));
								alCurveValue.Add(yax.PixelPos(pvalue));
								alCurveStatus.Add(pStatus);

								alCurveTime.Add(xax.PixelPos(pdate.ToOADate()));
								alCurveValue.Add(yax.PixelPos(val));
								alCurveStatus.Add(iStatus);

							}
						}// if (step > 1)


						// Emit the pending hidden point first so the line starts left of the
						// visible range.
						if (lastShown != new DateTime())
						{
							alCurveTime.Add(xax.PixelPos(lastShown.ToOADate()));
							alCurveValue.Add(yax.PixelPos(lastShownYValue));
							alCurveStatus.Add(iLastShownStatus);
							lastShown = new DateTime();
						}
						
						// x comes from the block's first point while value and status may come
						// from its last.
						alCurveTime.Add(xax.PixelPos(pdate.ToOADate()));
						alCurveValue.Add(yax.PixelPos(pvalueToShow));
						alCurveStatus.Add(iStatusToShow);

						// if we are ready: return
						if (pdate > xMax)
						{
							if (n == 0)
							{
								alCurveTime.Clear();
								alCurveValue.Clear();
								alCurveStatus.Clear();
							}
							break;
						}

					}


					// change existing steps too (thin stepwidth or enlarge it)
					if (bChangeSteps)
					{
						// The gap to the previously sampled point sets the stride: below maxTime
						// it doubles, above minTime it halves down to one. For a positive
						// PixelStep maxTime is the smaller threshold, so gaps between the two keep
						// the stride.
						if (pdate - prevpdate < maxTime)
						{
							step *= 2;
							// Only thinning inside the visible range affects Draw's choice of dot
							// mode.
							if (pdate >= xMin)
								bStepGreaterOne = true;
						}
						if (pdate - prevpdate > minTime)
						{
							if (step > 1)
								step /= 2;
						}
					}

				}
			}
			else
				valid = false;
		}

		/// <summary>
		/// draws the trend curve 
		/// </summary>
		/// <param name="gr1">Graphics Object to draw on</param>
		public void Draw(Graphics gr1)
		{
			if (xax == null || yax == null)
				return;

			if (!valid)
				return;

			// Drawing goes to an off-screen bitmap the size of the graph area, copied to gr1 at
			// the area's location at the end; coordinates are relative to the area, with stored y
			// measured upwards from its bottom row.
			Bitmap bitmap = new Bitmap( this.graphArea.Width, this.graphArea.Height );
			Graphics gr = Graphics.FromImage( bitmap );

			ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(trendData.trendSensorInfo.DeviceTypeNo);

			Pen pen = new Pen(curveColor);
			SolidBrush brush = new SolidBrush(curveColor); ;

			Point zeroPoint = new Point(0, graphArea.Height - 1);
			Point lastPoint = new Point(graphArea.Width - 1, 0);

			// Running min and max y of points sharing one pixel column; reset to the extremes
			// after each column.
			int iMinYvalue = Int32.MaxValue;
			int iMaxYvalue = Int32.MinValue;

			int prevXValue = -1;
			int lastYValue = 0;
			int prevStatus = 0;
			bool newLine = false; // we need a new line;
			bool ignoreValue = false; // we ignore values. (We have only one star symbol, but maybe serveral values)
			bool bCurrentValuesOnly = false; // if only a range of errors will show: no line, only circles
			int iXValue, iYValue, iStatus;
			// Dot mode: without thinning, if points average five or more pixels apart or all share
			// one column, plain points also get a 4-pixel dot. Example: first x 0, last x 100 and
			// 10 points gives 10 >= 5.
			if (alCurveTime.Count > 0)
			{
				int iTimeVal = (int)alCurveTime[0];
				int iLasttimeValue = (int)alCurveTime[alCurveTime.Count - 1];
				if (!bStepGreaterOne)
					if ((iLasttimeValue - iTimeVal) / alCurveTime.Count >= 5 || iTimeVal == iLasttimeValue)
					{// Zeitpunkte sind verstreut
						bCurrentValuesOnly = true;
					}
			}


			for (int i = 0; i < alCurveTime.Count; i++)
			{
				iXValue = (int)alCurveTime[i];
				iYValue = (int)alCurveValue[i];
				iStatus = (int)alCurveStatus[i];
				// An ignored point draws nothing, blocks the line to the next point and leaves the
				// previous point unchanged.
				if (iStatus == PointInfo.iIgnoreValue)
					ignoreValue = true;
				else
				{
					if (iStatus != 0)
					{
						// iVal is the status without the sensor-error bit.
						int iVal = iStatus & ~0x1000;
						if ((iStatus & 0x1000) == 0x1000)
						{// spg error
							if (iVal == 0x0)
							{
								if (bCurrentValuesOnly)
								{
									gr.FillEllipse(brush, zeroPoint.X + iXValue - 2, zeroPoint.Y - iYValue - 2, 4, 4);
								}
								ignoreValue = false;
							}
							// These codes suppress the line to the next point.
							if (iVal == 0x4000 || iVal == PointInfo.iIgnoreValue)
								ignoreValue = true;

							// Close any pending vertical run of same-column points before handling
							// this one.
							if (newLine)
							{
								if (iMinYvalue != iMaxYvalue)
									gr.DrawLine(pen, zeroPoint.X + prevXValue, zeroPoint.Y - iMinYvalue,
										zeroPoint.X + prevXValue, zeroPoint.Y - iMaxYvalue);
								newLine = false;
							}
						}

						
						// Codes handled as a current value: bit 0x2000, codes 1 to 999, exactly
						// 0x8000, or bit 0x80000.
						if (((iVal & 0x2000) == 0x2000 || (iVal > 0 && iVal < 1000) || iVal == 0x8000)
							|| ((iVal & 0x80000) == 0x80000))
						{// Aktuell Value
							bool bExtra = ((iVal & 0x1) == 0x1);
							// A triangle marker and connecting line are drawn for the simulation
							// pattern 0x1|0x4|0x8|0x10, or on P3 and proTracG3 devices when
							// neither 0x1 nor 0x80000 is set; any other such status breaks the
							// line to the next point.
							if ((iVal & (0x1 | 0x4 | 0x8 | 0x10) ) == (0x1 | 0x4 | 0x8 | 0x10) // simulation mode or standard values coming from pro trac
								|| ( (subId.Plattform == "P3" 
								|| subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTracG3 ) 
								&& (iVal & 0x1) != 0x1 
								&& (iVal & 0x80000) != 0x80000))
							{// simulation value
								Point[] ar = new Point[3];
								ar[0] = new Point(zeroPoint.X + iXValue, zeroPoint.Y - iYValue - 4);
								ar[1] = new Point(zeroPoint.X + iXValue - 4, zeroPoint.Y - iYValue + 3);
								ar[2] = new Point(zeroPoint.X + iXValue + 4, zeroPoint.Y - iYValue + 3);
								gr.FillPolygon(brush, ar);
								if (i > 0)
									if (!ignoreValue)
										gr.DrawLine(pen, zeroPoint.X + prevXValue, zeroPoint.Y - lastYValue,
											zeroPoint.X + iXValue, zeroPoint.Y - iYValue);
								ignoreValue = false;
							}
							else
							{
								ignoreValue = true;
							}
							if (newLine)
							{
								if (iMinYvalue != iMaxYvalue)
									gr.DrawLine(pen, zeroPoint.X + prevXValue, zeroPoint.Y - iMinYvalue,
										zeroPoint.X + prevXValue, zeroPoint.Y - iMaxYvalue);
								newLine = false;
							}
						}
					}
					else if (iXValue == prevXValue)
					{ // vor kurzem erfasst
						// Several points in one pixel column collapse into a vertical line from
						// lowest to highest y; the run starts from the previous y only when that
						// point had a zero status.
						if (!newLine)
						{
							if (prevStatus == 0)
								iMinYvalue = iMaxYvalue = lastYValue;
							else
								iMinYvalue = iMaxYvalue = iYValue;
						}
						newLine = true;
						if (iYValue < iMinYvalue)
							iMinYvalue = iYValue;
						if (iYValue > iMaxYvalue)
							iMaxYvalue = iYValue;
						ignoreValue = false;
					}
					else
					{   // is a new value
						// New column: finish the previous column's vertical line, connect to this
						// point unless the previous one blocked it, and start a fresh min and max.
						if (newLine)
							if (iMinYvalue != iMaxYvalue)
								gr.DrawLine(pen, zeroPoint.X + prevXValue, zeroPoint.Y - iMinYvalue,
									zeroPoint.X + prevXValue, zeroPoint.Y - iMaxYvalue);
						if (i > 0)
							if (!ignoreValue)
								gr.DrawLine(pen, zeroPoint.X + prevXValue, zeroPoint.Y - lastYValue,
									zeroPoint.X + iXValue, zeroPoint.Y - iYValue);
						if (bCurrentValuesOnly)
							gr.FillEllipse(brush, zeroPoint.X + iXValue - 2, zeroPoint.Y - iYValue - 2, 4, 4);
						iMinYvalue = Int32.MaxValue;
						iMaxYvalue = Int32.MinValue;
						newLine = false;
						ignoreValue = false;
					}

					// A pending run is dropped without drawing when the column changes in a branch
					// that did not flush it.
					if (iXValue != prevXValue && newLine) newLine = false;
					prevXValue = iXValue;
					lastYValue = iYValue;
					prevStatus = iStatus;
				}
			}

			gr1.DrawImage( bitmap, graphArea.Location);
			gr.Dispose();
			bitmap.Dispose();
		}


		/// <summary>
		/// draws in a special color any sensor errors 
		/// </summary>
		/// <param name="gr">Graphics Object to draw on</param>
		public void DrawSpgErrors(Graphics gr)
		{
			if (!valid)
				return;

			int iXValue, iStatus;
			// Unlike Draw, coordinates are absolute, so gr is the surface the graph area sits on.
			Point zeroPoint = new Point(graphArea.Left, graphArea.Bottom - 1);
			Point lastPoint = new Point(graphArea.Right - 1, graphArea.Top);
			for (int i = 0; i < alCurveTime.Count; i++)
			{
				iXValue = (int)alCurveTime[i];
				iStatus = (int)alCurveStatus[i];
				// if error occured, draw info
				if ((iStatus & 0x1000) == 0x1000)
				{// spg error
					// Each point with the sensor-error bit gets a blue, red-outlined triangle
					// pointing down from the top of the area.
					Point[] ar = new Point[3];
					ar[0] = new Point(zeroPoint.X + iXValue, lastPoint.Y + 10);
					ar[1] = new Point(zeroPoint.X + iXValue - 4, lastPoint.Y + 3);
					ar[2] = new Point(zeroPoint.X + iXValue + 4, lastPoint.Y + 3);
					gr.FillPolygon(Brushes.Blue, ar);
					gr.DrawPolygon(Pens.Red, ar);
				}
			}		 
		}


		/// <summary>
		/// draws in a special color any errors 
		/// </summary>
		/// <param name="gr">Graphics Object to draw on</param>
		public void DrawErrors(Graphics gr)
		{
			if (!valid)
				return;

			ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(trendData.trendSensorInfo.DeviceTypeNo);
			int iXValue, iStatus;
			// Absolute coordinates, as in DrawSpgErrors.
			Point zeroPoint = new Point(graphArea.Left, graphArea.Bottom - 1);
			Point lastPoint = new Point(graphArea.Right - 1, graphArea.Top);
			for (int i = 0; i < alCurveTime.Count; i++)
			{
				iXValue = (int)alCurveTime[i];
				iStatus = (int)alCurveStatus[i];
				int iVal = iStatus & ~0x1000;
				bool bError;
				// P3 and proTracG3 devices flag errors only with codes 0x1 or 0x80000; others use
				// codes below 1000 except the simulation pattern, plus 0x2000 and 0x8000.
				if (subId.Plattform == "P3" 
					|| subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTracG3 )
					bError = (iVal == 0x1 || iVal == 0x80000);
				else
					bError = (iVal > 0 && iVal < 1000 && iVal != (0x1 | 0x4 | 0x8 | 0x10))
						|| iVal == 0x2000
						|| iVal == 0x8000;
				if (bError)
				{// error
					// Error triangles point up from the bottom of the area in the curve colour.
					Point[] ar = new Point[3];
					ar[0] = new Point(zeroPoint.X + iXValue, zeroPoint.Y - 10);
					ar[1] = new Point(zeroPoint.X + iXValue - 4, zeroPoint.Y - 3);
					ar[2] = new Point(zeroPoint.X + iXValue + 4, zeroPoint.Y - 3);
					gr.FillPolygon(new SolidBrush(curveColor), ar);
				}
			}
		}
		#endregion

		#region Formating
		
		/// <summary>
		/// find the next point and format text output
		/// </summary>
		/// <param name="dtDateOfValue">input: minimum bounder, output: nearest next point</param>
		/// <returns>formated text value</returns>
		public string GetValueOfDate(ref DateTime dtDateOfValue)
		{
			// Same search, discarding the error text.
			string sValueError;
			return GetValueOfDate(ref dtDateOfValue, out sValueError);
		}

		

		/// <summary>
		/// Builds the error text for a status, ignoring the sensor-error bit 0x1000; an empty
		/// string means no error.
		/// </summary>
		private string getErrorString(int iStatus)
		{
			string retstring = "";
			int iVal;

			ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(trendData.trendSensorInfo.DeviceTypeNo);
			if (subId.Plattform == "P3" 
				|| subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTracG3 )
			{
				// P3 and proTracG3: bit 0x80000 means a communication fault, any other nonzero
				// code goes to the status-text lookup with the dictionary set through Dictionary.
				iVal = iStatus & ~0x1000;
				if (iVal == 0)
					retstring = "";
                else if ((iVal & 0x80000) == 0x80000) // interface error
                {
                    retstring = sKommunikationsStoerung;
                }
                else
				{
					DtmMethodsBase Dummy = new DtmMethodsBase();
					retstring = Dummy.GetMvalStatusText(new DtmMethodArgument(null, null, this.dictionary), iVal.ToString());
				}
			}
			else
			{// all pt100 und pt101 results
				
				// Order matters: the simulation pattern (29) and 0x80 (128) are below 1000 but get
				// their own texts before the generic fault code.
				iVal = iStatus &~ 0x1000;
				if (iVal == 0)
					retstring = "";
				else if (iVal == (0x1 | 0x4 | 0x8 | 0x10))
					retstring = sSimulation;
				else if (iVal == 0x4000)
					retstring = "---";
				else if (iVal == 0x80)
					retstring = sKommunikationsStoerung;
				else if (iVal < 1000)
				{
					if (subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTracG3)
					{// special PTi20 error
						ProTracFunctions pyt = new ProTracFunctions();
						retstring = sStoerung + " (X " + iVal.ToString("000") + ")";
					}
					else
						retstring = sStoerung + " (E " + iVal.ToString("000") + ")";

					// The default is the fault text with a three-digit code, e.g. 7 gives "Störung
					// (E 007)"; with a context and a categorised device error code it becomes
					// "Label (Category 007)". Any exception keeps the default.
					try
					{
						if (context != null)
						{
							DeviceErrorCodes deviceErrorCodes = VariableHandling.LoadDeviceErrorCodes(context);
							if (deviceErrorCodes != null)
							{
								DeviceErrorCode deviceErrorCode = deviceErrorCodes.Items.GetItemByErrorCode(iVal);
								if ((deviceErrorCode != null) && (deviceErrorCode.CategoryId != null))
									retstring = String.Format("{0} ({1} {2:000})", deviceErrorCode.Label, deviceErrorCode.CategoryId, iVal);
							}
						}
					}
					catch
					{
					}
				}
				else if ( ((iVal & 0x2000) == 0x2000)	|| iVal == 0x8000)
					retstring = sStoerung;
			}
			return retstring;
			
		}

		/// <summary>
		/// Advances the shared selection by one and returns its time, clamped to the last point; if
		/// it lands on a point whose first-curve status is the ignore marker it steps once more,
		/// clamping to the second-to-last point. Example: 5 points, selection 3 goes to 4; if 4 is
		/// ignored, 5 is clamped to 3.
		/// </summary>
		public DateTime GetTimeOfNextValue()
		{
			DateTime retval = trendData.GetXVal(iSelectedPoint);
			iSelectedPoint++;
			if (iSelectedPoint >= trendData.GetLength())
				iSelectedPoint = trendData.GetLength() - 1;
			if (trendData.GetStatus(iSelectedPoint)[0] == PointInfo.iIgnoreValue)
			{
				iSelectedPoint++;
				if (iSelectedPoint >= trendData.GetLength())
					iSelectedPoint = trendData.GetLength() - 2;
			}
			DateTime retval2 = trendData.GetXVal(iSelectedPoint);
			return retval2;
		}

		/// <summary>
		/// Mirror of GetTimeOfNextValue: moves the shared selection back one, skips one ignored
		/// point and clamps at the first point.
		/// </summary>
		public DateTime GetTimeOfPrevValue()
		{
			iSelectedPoint--;
			if (iSelectedPoint < 0)
				iSelectedPoint = 0;
			if (trendData.GetStatus(iSelectedPoint)[0] == PointInfo.iIgnoreValue)
			{
				iSelectedPoint--;
				if (iSelectedPoint < 0)
					iSelectedPoint = 0;
			}
			return trendData.GetXVal(iSelectedPoint);
		}
		
		/// <summary>
		/// GetColor
		/// </summary>
		public Color CurveColor
		{
			get
			{
				return curveColor;
			}
			set
			{
				curveColor = value;
			}
		}

		/// <summary>
		/// Picks the nearer of the first point at or after dtDateOfValue and the last valid point
		/// before it, moves dtDateOfValue and the shared selection there, and returns its formatted
		/// value with the error text in sValueError.
		/// </summary>
		public string GetValueOfDate(ref DateTime dtDateOfValue, out string sValueError)
		{
			sValueError = "";
			int iError = 0;
			DateTime lastval = DateTime.MinValue;
			string retstring = "";
		    ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(trendData.trendSensorInfo.DeviceTypeNo);

			// With no data the date becomes DateTime.MinValue and both texts stay empty.
			if (trendData.GetLength() == 0)
				dtDateOfValue = lastval;
			else if (iCurveNr >= 0)
			{
				int iiSelectedpoint = 0;
				int iLastiiSelectedPoint = trendData.GetLength();
				// If the selection already sits on the requested date only that point is examined;
				// otherwise the whole series is scanned from the start.
				if (trendData.GetXVal(iSelectedPoint) == dtDateOfValue)
				{
					iiSelectedpoint = iSelectedPoint;
					iLastiiSelectedPoint = iSelectedPoint + 1;
				}

				for (int i = iiSelectedpoint; i < iLastiiSelectedPoint; i++)
				{
					iError = trendData.GetCurveStatus(iCurveNr, i);
					if (iError == PointInfo.iIgnoreValue) // invalid value not to be considered
						continue;

					DateTime curdate = trendData.GetXVal(i);
					// Stop at the first point at or after the date, or at the last point even when
					// it lies before it.
					if (curdate >= dtDateOfValue
						|| i == trendData.GetLength() - 1)
					{
						// lastval starts at DateTime.MinValue, so the candidate wins unless a
						// valid earlier point is strictly closer; a last point before the date
						// gives a negative difference and also wins.
						if ((curdate - dtDateOfValue) < ((dtDateOfValue - lastval) ))
						{ // not last but closer
							dtDateOfValue = curdate;
							int iVal = iError & ~0x1000;
							// A number is shown on other devices for the simulation pattern, zero
							// or bit 0x2000, and on P3 and proTracG3 for anything without 0x1 or
							// 0x80000.
							if ((subId.Plattform != "P3"
								&& subId.MeasType != ZalvarenSubDeviceId.MeasuringTypes.proTracG3
								&& (iVal == (0x1 | 0x4 | 0x8 | 0x10)
								|| iVal == 0x0
								|| (iVal & 0x2000) == 0x2000))
								|| ((subId.Plattform == "P3" 
								|| subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTracG3 ) 
								&& iVal != 0x1
								&& (iVal & 0x80000) != 0x80000))
							{
								TrendRelaisAxis trendYAxis = (yax as TrendRelaisAxis);
								if (trendYAxis != null)
									retstring = (trendData.GetCurveVal(iCurveNr, i) > 0.001) ? trendYAxis.OnText : trendYAxis.OffText;
								else
								{
									double pval4YPos = trendData.GetCurveVal(iCurveNr, i);
									int iDecPlaces = trendData.GetFormat(iCurveNr);
									// Fixed decimals from the curve's format below 100000,
									// otherwise scientific, e.g. 123456 gives "1.235 e05".
									if (Math.Abs(pval4YPos) < 100000)
										retstring = pval4YPos.ToString("0." + new String('0', iDecPlaces));
									else
										retstring = pval4YPos.ToString("0.### e00");
								}
							}
							else if (iVal == 0x4000)
							{
								retstring = "";
							}
							else
							{
								// An ignored code after masking moves on to the next point without
								// ending the search.
								if (iVal == PointInfo.iIgnoreValue)
									continue;
								retstring = "";
							}
							sValueError = getErrorString(iError);
							iSelectedPoint = i;
						}
						else
						{ // last was better
							// The earlier point wins; retstring and sValueError still hold its
							// text from the previous pass.
							dtDateOfValue = lastval;
							iSelectedPoint = i - 1;
						}
						break;
					}
					else
					{ // last is not ok, try this one
						// Points before the date are formatted ahead so their text is ready if
						// they turn out closer.
						lastval = curdate;
						int iVal = iError & ~0x1000;
						if ((subId.Plattform != "P3"
							&& (iVal == (0x1 | 0x4 | 0x8 | 0x10)
							|| iVal == 0x0
							|| (iVal & 0x2000) == 0x2000))
							|| ((subId.Plattform == "P3" 
							|| subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTracG3 ) 
							&& iVal != 0x1
							&& (iVal & 0x80000) != 0x80000))
						{
							TrendRelaisAxis trendYAxis = (yax as TrendRelaisAxis);
							if (trendYAxis != null)
								retstring = (trendData.GetCurveVal(iCurveNr, i) > 0.001) ? trendYAxis.OnText : trendYAxis.OffText;
							else
							{
								double pval4YPos = trendData.GetCurveVal(iCurveNr, i);
								int iDecPlaces = trendData.GetFormat(iCurveNr);
								if (Math.Abs(pval4YPos) < 100000)
									retstring = pval4YPos.ToString("0." + new String('0', iDecPlaces));
								else
									retstring = pval4YPos.ToString("0.### e00");
							}
						}
						else
						{
							retstring = "";
						}
						sValueError = getErrorString(iError);
					}
				}

			}
			else
				sValueError = sStoerung;

			// If the last status read was the ignore marker, nothing is shown.
			if (iError == PointInfo.iIgnoreValue)
			{
				retstring = "";
				sValueError = "";
			}
			return retstring;
		}
		#endregion




		/// <summary>
		/// Both status texts come from the shared selected point, so they follow the last selection
		/// call on any curve.
		/// </summary>
		public string GetNamurStatus()
		{
			return trendData.GetNamurStatus(iSelectedPoint);
		}
		public string GetDeviceStatus()
		{
			return trendData.GetDeviceStatus(iSelectedPoint);
		}

		public TextProvider Dictionary
		{
			set
			{
				dictionary = value;
			}
		}

		public DtmContext Context
		{
			set
			{
				context = value;
			}
		}

	}
}
