/*
 * Draws echo curves of level sensors into a GDI+ bitmap. SetSensorInfo and SetData load the sensor
 * limits and one shot's curves, echo lists, distances and adjustment bounds into fields, and
 * GetBitmap turns that state into a picture. SetData reads each item from EchoShot.GetItemData by
 * numeric slot and clears every curve field first. It then rebuilds actualRange from the shot's
 * measuring start and range end, while a range stored by Zoom takes its place at draw time.
 * GetBitmap reads a bit mask to choose layers, lays out graphArea, sets up the X axis and either
 * the dB or the volt axis, and paints background shading, markers, curves, distance ticks and
 * legend in that order, so later layers cover earlier ones.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Grafische Darstellung von <see cref="ZALVAREN.EddDtmSuite.Runtime.GUI.Util.EchoShot "/>
	/// </summary>
	public class EchoCurveViewer
	{
		/// <summary>
		/// Pixel margins around the plot when the background is drawn. The DrawingArea setter
		/// subtracts them from the bitmap size, and the distance ticks and unit labels are placed
		/// relative to marginTop.
		/// </summary>
		private int marginTop = 50;
		private int marginLeft = 30;
		private int marginRight = 30;
		private int marginBottom = 40;

		/// <summary>
		/// Full bitmap size. GetBitmap assigns it directly, or through DrawingArea when the margins
		/// must be applied.
		/// </summary>
		private Size drawingArea = new Size (100, 100);

		#region Graph Area
		/// <summary>
		/// Plot rectangle in bitmap pixels. Background markers map a distance v to graphArea.X + (v
		/// - Xstart) * graphArea.Width / (Xend - Xstart), so this must be laid out before any
		/// mapping in GetBitmap.
		/// </summary>
		private Rectangle graphArea;
		#endregion

		#region Converted Axis
		/// <summary>
		/// Distance axis. It is re-initialised from actualRange on each GetBitmap and serves both
		/// the curves and PixelPos for the distance ticks.
		/// </summary>
		private XAxis xax = new XAxis ();

		/// <summary>
		/// dB axis. For flex sensors outside platform P3 it is set up as a second axis fixed to
		/// 0..maxDb; otherwise it is the main Y axis.
		/// </summary>
		private YAxis yax = new YAxis ();
		#endregion

		#region Converted Actual, New Range
		/// <summary>
		/// Range used by the next GetBitmap. SetSensorInfo and SetData rebuild it. For non-flex
		/// sensors GetBitmap writes yax.Min and yax.Max back into it, so its Y limits can change
		/// during drawing.
		/// </summary>
		public ViewRange actualRange;
		/// <summary>
		/// Stays null until Zoom is called; from then on GetBitmap copies it into actualRange on
		/// every call, ahead of any range built by SetData or SetSensorInfo.
		/// </summary>
		private ViewRange newRange = null;
		#endregion

		#region Converted es
		private EchoShot es;
		#endregion

		#region Converted RangeEnd,Raster,EchoCurveEk,EchoCurveRw,EchoCurveSe,  EchoCurveLk,echos,stoerEchos
		/// <summary>
		/// Upper dB limit of the scale. SetSensorInfo and SetData overwrite it from
		/// SensorInfo.MaxDb.
		/// </summary>
		private double maxDb = 120.0;

		/// <summary>
		/// SetData only replaces these when the shot supplies a value, so a shot without them keeps
		/// the previous shot's range end and raster.
		/// </summary>
		private double rangeEnd = 1.0;
		private double raster = 1.0;

		/// <summary>
		/// Curves of the older data layout. A null field hides both the curve and its legend entry.
		/// </summary>
		private EchoKurveData echoCurveEk = null;
		private EchoKurveData echoCurveRw = null;
		private EchoKurveData echoCurveSe = null;
		private EchoKurveData echoCurveLk = null;

		/// <summary>
		/// Echo lists handed to the curve drawers. stoerEchos goes with the Se curve and echos with
		/// the other curves.
		/// </summary>
		private EchodatenType echos = null;
		private EchodatenType stoerEchos = null;
		#endregion

		#region P3
		/// <summary>
		/// Marker state: dist_Status 0 draws the distance tick and any other value hides it.
		/// echosVermessen 1 gives a solid tick and any other value a hollow one with a white core.
		/// </summary>
		private int echosVermessen = 0;
		private int dist_Status = 1;
		private double distanz = 0;

		/// <summary>
		/// Used for the label only while bUsePercentValue is set. Otherwise the percentage is
		/// computed from the adjustment bounds.
		/// </summary>
		private double percentValue = 0;

		/// <summary>
		/// Left edge of the X range, taken from es.MB_Start by SetData.
		/// </summary>
		private double rangeStart = 0;
		private YVoltAxis yvoltax = new YVoltAxis ();
		/// <summary>
		/// Passed to Curve.DrawVolt. SetSensorInfo and SetData replace it with the parsed
		/// SensorInfo.Spg_offset.
		/// </summary>
		private double spgOffset = 0.6666666666666666;//2 / 3

		/// <summary>
		/// Curves of the P3 layout. Each is drawn only when it is present and its mask bit is set.
		/// </summary>
		private CurveDataP3 echoCurveP3 = null;
		private CurveDataP3 detectionCurveP3 = null;
		private CurveDataP3 rawCurveP3 = null;
		private CurveDataP3 falseSignalCurveP3 = null;
		private EchosDataP3 echosP3 = null;
		private CurveDataP3 echoCurveComparisonP3 = null;
		private OverfillingDetectionDataP3 overfillingDetectionDataP3 = null;

		/// <summary>
		/// Adjustment bounds in distance units. Several sources in SetData write them in turn, and
		/// the last one present wins.
		/// </summary>
		private double dMin_Abgleich;
		private double dMax_Abgleich;

		private AdditionalInformationEchoCurveP3 addInfoP3 = null;
		/// <summary>
		/// Set when the flex P3 total-level echo status is 3. It adds a horizontal foot to the
		/// first distance tick.
		/// </summary>
		private bool echoOverLength = false;
		#endregion

		#region P3 Flex
		/// <summary>
		/// Volt curves of flex P3 sensors, drawn against yvoltax.
		/// </summary>
		private CurveDataP3 rawCurveP3Volt = null;
		private CurveDataP3 baselineCurveP3Volt = null;
		private CurveDataP3 differenceBaselineCurveP3Volt = null;

		private DetectionCurveDataFlexP3 detectionCurveDataFlexP3 = null;

		/// <summary>
		/// Second distance marker for the interface layer. It follows the same status rules as the
		/// first marker.
		/// </summary>
		private int echosVermessen_2 = 0;
		private int dist_Status_2 = 1;
		private double distanz_2 = 0.0;

		private AdditionalInformationEchoCurveP3Flex addInfoP3Flex = null;
		/// <summary>
		/// Copied into static fields of Curve just before the non-flex Se curve is drawn.
		/// </summary>
		private double SteigungSeAnfang;
		private double SteigungSeEnde;
		/// <summary>
		/// Enables the second marker for multiphase devices whose type starts with "18".
		/// </summary>
		private bool trennschichtAktiv = false;
		#endregion

		#region Converted SilFunctionTestCurve,SilFunctionTestData
		private CurveDataP3 silFunctionTestCurve = null;
		private SilFunctionTestData silFunctionTestData = null;
		#endregion

		#region bool Converted bClear,bExtended,bFlexSensor,bDrawBackground,bDrawGraph,bDrawXAxie,bDrawYAxie,bDrawY2Axie,bDrawGrid,bDrawDistance
		/// <summary>
		/// Layer switches. GetBitmap recomputes them from iGraphParts on every call, so they carry
		/// nothing between calls.
		/// </summary>
		protected bool bClear = true;
		private bool bUsePercentValue = false;
		private bool bExtended = false;
		/// <summary>
		/// Compared with "P3" and "P2" to choose the volt range, the second axis and the extra dB
		/// unit label.
		/// </summary>
		private string sPlattform = "";
		private bool bFlexSensor;
		private bool bDrawBackground;
		private bool bDrawGraph;
		private bool bDrawXAxie;
		private bool bDrawYAxie;
		private bool bDrawY2Axie;
		private bool bDrawGrid;
		private bool bDrawDistance;
		private bool bDrawCurveEk;
		private bool bDrawCurveRw;
		private bool bDrawCurveSe;
		private bool bDrawCurveLk;
		private bool bHoldCurve;
		private bool bDrawEchoCurveP3;
		private bool bDrawDetectionCurveP3;
		private bool bDrawRawCurveP3;
		private bool bDrawFalseSignalCurveP3;
		private bool bDrawEchoCurveComparisonP3;
		private bool bDrawOverfillDetectionDataP3;
		private bool bFillOverfillDetectionDataP3;
		private bool bDrawFocusRangeP3;

		private bool bRawCurveP3Volt;
		private bool bBaselineCurveP3Volt;
		private bool bDifferenceBaselineCurveP3Volt;

		private bool bDetectionCurveDataFlexP3Pos;
		private bool bDetectionCurveDataFlexP3Neg;

		private bool bSilFunctionTestWithMedium;
		private bool bSilFunctionTestWithoutMedium;
		#endregion
		private bool bDrawEchoData;

		public EchoShot Shot;
		/// <summary>
		/// Must not be null when GetBitmap runs, or it returns null. The class's own methods always
		/// store an instance here.
		/// </summary>
		public EchoSensorInfo SensorInfo;
		/// <summary>
		/// Unit code for the distance labels. Stored distances are converted from unit 45 into this
		/// unit before they are printed.
		/// </summary>
		private int showUnit = 45;

		/// <summary>
		/// Label texts with German defaults, replaced through the write-only properties and
		/// SetCurvesName.
		/// </summary>
		private string sDistanzString = "Distanz";
		private string sDistanzTrennschichtString = "Dist. Trennschicht";
		private string sDistanzFuellstandString = "Dist. Füllhöhe";
		private string sDistanzProzentString = "Prozentwert";

		private string sEchoCurve = "Echokurve";
		private string sDetectionCurve = "Detektionskurve";
		private string sStoerSignalCurve = "Störsignalausblendung";
		private string sLogEchoCurve = "log. Echokurve";

		private string sSilFunctionTestWithMedium = "Funktionstest mit Medium";
		private string sSilFunctionTestWithoutMedium = "Funktionstest ohne Medium";

		private string sSondenLaengeText = "Ende";
		private string sStoersignalAusblendungText = "Störsignal";
		private string sFunctionTestMaxAdjustText = "Maximal möglicher Abgleichpunkt";

		private bool bShowCalculatedPercentValues = false;

		/// <summary>
		/// Shared by the main Graphics and the rotated-text bitmaps, so all text renders alike.
		/// </summary>
		private TextRenderingHint textRenderingHint;

		public EchoCurveViewer ()
		{
			drawingArea = new Size (100, 100);
            xax = new XAxis();
            yax = new YAxis();

			// Default view: 0..20 on X and 0..maxDb on Y, until sensor info or data arrives.
			actualRange = new ViewRange (0.0, 20.0, 0.0, maxDb);
			newRange = null;

			es = null;

			raster = 1.0;
			rangeEnd = 1.0;
			echoCurveEk = null;
			echoCurveRw = null;
			echoCurveSe = null;
			echoCurveLk = null;
			echos = null;
			stoerEchos = null;

			echosVermessen = 0;
			distanz = 0.0;
			dist_Status = 1;

			echosVermessen_2 = 0;
			distanz_2 = 0.0;
			dist_Status_2 = 1;

			echoOverLength = false;

			rangeStart = 0.0;
			yvoltax = new YVoltAxis ();
			spgOffset = 2.0 / 3.0;
			// A default sensor info keeps GetBitmap from returning null before SetSensorInfo is
			// called.
			SensorInfo = new EchoSensorInfo ();

			echoCurveP3 = null;
			detectionCurveP3 = null;
			falseSignalCurveP3 = null;
			rawCurveP3 = null;
			echosP3 = null;
			echoCurveComparisonP3 = null;
			overfillingDetectionDataP3 = null;

			rawCurveP3Volt = null;
			baselineCurveP3Volt = null;
			differenceBaselineCurveP3Volt = null;

			detectionCurveDataFlexP3 = null;

			trennschichtAktiv = false;

			silFunctionTestCurve = null;
			silFunctionTestData = null;

			bClear = true;

			bExtended = false;
			sPlattform = "";

			graphArea = new Rectangle ();

			System.OperatingSystem osInfo = System.Environment.OSVersion;

			//Vista and newer
			if (osInfo.Version.Major >= 6)
				textRenderingHint = TextRenderingHint.AntiAliasGridFit;
			else
				textRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
		}

		/// <summary>
		/// Zugriff auf den Beschriftungstext der Distanzlinie ( <see cref="System.String"/>)
		/// </summary>
		public string DistanzString
		{
			set
			{
				sDistanzString = value;
			}
		}

		public string DistanzTrennschicht
		{
			set
			{
				sDistanzTrennschichtString = value;
			}
		}

		public string DistanzFuellstand
		{
			set
			{
				sDistanzFuellstandString = value;
			}
		}

		public string DistanzProzentString
		{
			set
			{
				sDistanzProzentString = value;
			}
		}

		/// <summary>
		/// Sets the legend texts. Calling it with four arguments sets the two function-test names
		/// to empty strings.
		/// </summary>
		public void SetCurvesName (string sEchoCurve, string sDetectionCurve, string sStoerSignalCurve, string sLogEchoCurve, string sSilFunctionTestWithMedium  = "", string sSilFunctionTestWithoutMedium  = "")
		{
			this.sEchoCurve = sEchoCurve;
			this.sDetectionCurve = sDetectionCurve;
			this.sStoerSignalCurve = sStoerSignalCurve;
			this.sLogEchoCurve = sLogEchoCurve;
			this.sSilFunctionTestWithMedium = sSilFunctionTestWithMedium;
			this.sSilFunctionTestWithoutMedium = sSilFunctionTestWithoutMedium;
		}

		/// <summary>
		/// Zoom in X-Richtung
		/// </summary>
		/// <param name="xStart">Wert am linken Rand des Diagramms</param>
		/// <param name="xEnd">Wert am rechten Rand des Diagramms</param>
		public void Zoom (double xStart, double xEnd)
		{
			// newRange refers to the same ViewRange object as actualRange, so these assignments
			// also change actualRange immediately; the Y limits stay as they were.
			newRange = actualRange;
			newRange.Xstart = xStart;
			newRange.Xend = xEnd;
		}

		/// <summary>
		/// Zoom in X- und Y-Richtung
		/// </summary>
		/// <param name="xStart">Wert am linken Rand des Diagramms</param>
		/// <param name="xEnd">Wert am rechten Rand des Diagramms</param>
		/// <param name="yStart">Wert am unteren Rand</param>
		/// <param name="yEnd">Wert am oberen Rand</param>
		public void Zoom (double xStart, double xEnd, double yStart, double yEnd)
		{
			// Same shared-object behaviour as the X-only overload, but all four limits are
			// replaced.
			newRange = actualRange;
			newRange.Xstart = xStart;
			newRange.Xend = xEnd;
			newRange.Ystart = yStart;
			newRange.Yend = yEnd;
		}

		/// <summary>
		/// positive dx nach rechts
		/// positive dy nach oben
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void Shift (double x, double y)
		{
		}

		/// <summary>
		/// Wird vom Control beim Events Resize gesetzt
		/// </summary>
		public Size DrawingArea
		{
			get
			{
				return drawingArea;
			}
			// Applies the margins. For example, 400x300 gives graphArea X=30, Y=50, Width=340 and
			// Height=210; a size smaller than the margins gives a negative width or height.
			set
			{
				drawingArea = value;
				graphArea.X = marginLeft;
				graphArea.Y = marginTop;
				graphArea.Height = drawingArea.Height - marginBottom - marginTop;
				graphArea.Width = drawingArea.Width - marginRight - marginLeft;
			}
		}

		/// <summary>
		/// Spezifische Daten des gerade angezeigten Sensors
		/// </summary>
		/// <param name="esi"></param>
		public void SetSensorInfo (EchoSensorInfo esi)
		{
			// A null argument only installs a default sensor info and leaves maxDb, spgOffset and
			// actualRange untouched.
			if (esi != null)
			{
				SensorInfo = esi;
				maxDb = SensorInfo.MaxDb;
				// The offset arrives as a string and is parsed through DtmMethodsBase.DoubleParse.
				spgOffset = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DoubleParse (SensorInfo.Spg_offset);

				ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId subDevice = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId (SensorInfo.DeviceTypeNo);

				// The device type number decides between the volt scale (flex) and the dB scale.
				bool bFlexSensor = (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex);
				if (bFlexSensor)
				{
					// Outside P3 flex sensors get a fixed -0.8..1.6 volt range; P3 uses the
					// sensor's MinVolt and MaxVolt. A later SetData rebuilds the range with
					// -0.8..1.6 regardless of platform.
					if (sPlattform != "P3")
						actualRange = new ViewRange (rangeStart, rangeEnd, -0.8, 1.6);
					else
						actualRange = new ViewRange (rangeStart, rangeEnd, esi.MinVolt, esi.MaxVolt);
				}
				else
					actualRange = new ViewRange (rangeStart, rangeEnd, 0.0, maxDb);
			}
			else
				SensorInfo = new EchoSensorInfo ();
		}

		/// <summary>
		/// Alle zu zeichnenden Daten löschen
		/// </summary>
		public void ClearData ()
		{
			echoCurveEk = null;
			echoCurveRw = null;
			echoCurveSe = null;
			echoCurveLk = null;
			echos = null;
			stoerEchos = null;

			echosVermessen = 0;
			distanz = 0.0;
			dist_Status = 1;

			echosVermessen_2 = 0;
			distanz_2 = 0.0;
			dist_Status_2 = 1;

			echoOverLength = false;

			echoCurveP3 = null;
			detectionCurveP3 = null;
			rawCurveP3 = null;
			echosP3 = null;
			falseSignalCurveP3 = null;
			echoCurveComparisonP3 = null;
			overfillingDetectionDataP3 = null;

			rawCurveP3Volt = null;
			baselineCurveP3Volt = null;
			differenceBaselineCurveP3Volt = null;

			detectionCurveDataFlexP3 = null;

			silFunctionTestCurve = null;
			silFunctionTestData = null;

			es = null;
		}

		/// <summary>
		/// Daten eines Echofolgebildes dem <see cref="ZALVAREN.EddDtmSuite.Runtime.GUI.Util.EchoCurveViewer "/> übergeben
		/// </summary>
		/// <param name="es"></param>
		public void SetData (EchoShot es)
		{
			// es must not be null, since its members are read at once. Every slot value is unboxed
			// with a cast, so a slot holding another type throws InvalidCastException.
			this.es = es;

			rangeStart = es.MB_Start;

			// A range end within 0.01 of 1.0 is ignored. For example 1.005 keeps the previous
			// rangeEnd, while 15.0 replaces it.
			object o = es.GetItemData (8);
			if (o != null)
			{
				double dblRange = (double) o;
				if (Math.Abs (dblRange - 1.0) > 0.01)
				{
					rangeEnd = dblRange;
				}
			}

			o = es.GetItemData (15);
			if (o != null)
				raster = (double) o;

			// Every curve, echo list and marker value is reset before loading, so nothing from the
			// previous shot survives unless this shot supplies it again.
			echoCurveEk = null;
			echoCurveRw = null;
			echoCurveSe = null;
			echoCurveLk = null;
			echos = null;
			stoerEchos = null;

			echosVermessen = 0;
			distanz = 0.0;
			dist_Status = 1;

			echosVermessen_2 = 0;
			distanz_2 = 0.0;
			dist_Status_2 = 1;

			echoOverLength = false;

			echoCurveP3 = null;
			detectionCurveP3 = null;
			rawCurveP3 = null;
			echosP3 = null;
			falseSignalCurveP3 = null;
			echoCurveComparisonP3 = null;
			overfillingDetectionDataP3 = null;

			rawCurveP3Volt = null;
			baselineCurveP3Volt = null;
			differenceBaselineCurveP3Volt = null;

			detectionCurveDataFlexP3 = null;

			// Each P3 slot is optional; an absent slot leaves its field null, which skips both the
			// curve and its legend line.
			if ((o = es.GetItemData (21)) != null)
				echoCurveP3 = (CurveDataP3) o;

			if ((o = es.GetItemData (20)) != null)
				detectionCurveP3 = (CurveDataP3) o;

			if ((o = es.GetItemData (24)) != null)
				falseSignalCurveP3 = (CurveDataP3) o;

			if ((o = es.GetItemData (22)) != null)
				rawCurveP3 = (CurveDataP3) o;

			if ((o = es.GetItemData (23)) != null)
				echosP3 = (EchosDataP3) o;

			if ((o = es.GetItemData (28)) != null)
				echoCurveComparisonP3 = (CurveDataP3) o;

			if ((o = es.GetItemData (29)) != null)
				overfillingDetectionDataP3 = (OverfillingDetectionDataP3) o;

			if ((o = es.GetItemData (32)) != null)
				rawCurveP3Volt = (CurveDataP3) o;

			if ((o = es.GetItemData (33)) != null)
				baselineCurveP3Volt = (CurveDataP3) o;

			if ((o = es.GetItemData (34)) != null)
				differenceBaselineCurveP3Volt = (CurveDataP3) o;

			if ((o = es.GetItemData (35)) != null)
				detectionCurveDataFlexP3 = (DetectionCurveDataFlexP3) o;

			if ((o = es.GetItemData (0)) != null)
				echoCurveEk = (EchoKurveData) o;

			if ((o = es.GetItemData (2)) != null)
				echoCurveRw = (EchoKurveData) o;

			if ((o = es.GetItemData (3)) != null)
				echoCurveSe = (EchoKurveData) o;

			// Slot 14 is read after slot 3 and writes the same field, so it wins when both are
			// present.
			if ((o = es.GetItemData (14)) != null)
				echoCurveSe = (EchoKurveData) o;

			if ((o = es.GetItemData (12)) != null)
				echoCurveLk = (EchoKurveData) o;

			if ((o = es.GetItemData (1)) != null)
				echos = (EchodatenType) o;

			// The Se slopes are read only when slot 4 supplies interference echoes. Otherwise they
			// keep the values from an earlier shot.
			if ((o = es.GetItemData (4)) != null)
			{
				stoerEchos = (EchodatenType) o;

				if ((o = es.GetItemData (10)) != null)
					SteigungSeAnfang = (double) o;

				if ((o = es.GetItemData (11)) != null)
					SteigungSeEnde = (double) o;
			}

			// Plain marker values from the older layout. The P3 information blocks below overwrite
			// them.
			if ((o = es.GetItemData (7)) != null)
				echosVermessen = (int) o;

			if ((o = es.GetItemData (5)) != null)
				distanz = (double) o;

			if ((o = es.GetItemData (6)) != null)
				dist_Status = (int) o;

			if ((o = es.GetItemData (18)) != null)
				echosVermessen_2 = (int) o;

			if ((o = es.GetItemData (16)) != null)
				distanz_2 = (double) o;

			if ((o = es.GetItemData (17)) != null)
				dist_Status_2 = (int) o;

			// The shot's bounds are used only when non-null; otherwise the previous bounds remain.
			if ((o = es.Min_Abgleich) != null)
				dMin_Abgleich = (double) o;

			if ((o = es.Max_Abgleich) != null)
				dMax_Abgleich = (double) o;

			// P3 summary block. It overrides the distance, marker status and adjustment bounds
			// read above.
			if ((o = es.GetItemData (27)) != null)
			{
				AdditionalInformationEchoCurveP3 addInfo = (AdditionalInformationEchoCurveP3) o;

				distanz = addInfo.Distance;
				// Status 2 maps to 1, which hides the tick; every other status shows it.
				dist_Status = addInfo.DistanceStatus == 2 ? 1 : 0;

				// A level echo status of 0 gives echosVermessen 1 (solid tick); any other value
				// gives 0 (hollow tick).
				echosVermessen = addInfo.LevelEchoStatus != 0 ? 0 : 1;

				dMin_Abgleich = addInfo.MinAdjustment;
				dMax_Abgleich = addInfo.MaxAdjustment;

				addInfoP3 = addInfo;
			}

			// Flex P3 block. It feeds both markers: total level into the first, interface layer
			// into the second. It overrides the P3 block when both are present.
			if ((o = es.GetItemData (36)) != null)
			{
				AdditionalInformationEchoCurveP3Flex addInfoFlex = (AdditionalInformationEchoCurveP3Flex) o;
				distanz = addInfoFlex.MesswertGesamtfuellstand;
				dist_Status = addInfoFlex.MesswertstatusGesamtfuellstand == 2 ? 1 : 0;

				distanz_2 = addInfoFlex.MesswertTrennschicht;
				dist_Status_2 = addInfoFlex.MesswertstatusTrennschicht == 2 ? 1 : 0;

				echosVermessen = addInfoFlex.EchoStatusGesamtfuellstand != 0 ? 0 : 1;
				echosVermessen_2 = addInfoFlex.EchoStatusTrennschicht != 0 ? 0 : 1;

				trennschichtAktiv = addInfoFlex.TrennschichtAktiv;

				// The bounds pass through float, so they keep only single precision.
				dMin_Abgleich = (float) addInfoFlex.AbgleichMinGesamtfuellstand;
				dMax_Abgleich = (float) addInfoFlex.AbgleichMaxGesamtfuellstand;

				// Status 3 forces a solid tick and turns on the overlength foot.
				echoOverLength = (addInfoFlex.EchoStatusGesamtfuellstand == 3);
				if (echoOverLength)
					echosVermessen = 1;

				addInfoP3Flex = addInfoFlex;
			}

			// The percentage from slot 30 is ignored for Aura, Puls42 and AirG2 sensors and when
			// it is NaN. In those cases the label falls back to the computed value.
			bUsePercentValue = false;
			if ((o = es.GetItemData (30)) != null)
			{
				if (!SensorInfo.IsAura () && !SensorInfo.IsPuls42 () && !SensorInfo.IsAirG2 ())
				{
					percentValue = (double) o;
					if (!Double.IsNaN (percentValue))
					{
						bUsePercentValue = true;
					}
				}
			}

			Debug.WriteLine (string.Format ("bUsePercentValue {0}", bUsePercentValue));

			// Read last, so these bounds override all earlier sources.
			if ((o = es.GetItemData (31)) != null)
			{
				AbgleichInformationen abgleichInfo = (AbgleichInformationen) o;
				dMin_Abgleich = abgleichInfo.MinAbgleich;
				dMax_Abgleich = abgleichInfo.MaxAbgleich;
			}

			if ((o = es.GetItemData (38)) != null)
				silFunctionTestCurve = (CurveDataP3) o;

			if ((o = es.GetItemData (37)) != null)
				silFunctionTestData = (SilFunctionTestData) o;

			// Rebuilds the view from the current sensor: flex gets -0.8..1.6 and others 0..maxDb.
			// A stored zoom range still replaces it at draw time.
			if (SensorInfo != null)
			{
				maxDb = SensorInfo.MaxDb;
				spgOffset = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DoubleParse (SensorInfo.Spg_offset);
				ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId subDevice = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId (SensorInfo.DeviceTypeNo);

				bool bFlexSensor = (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex);
				if (bFlexSensor)
					actualRange = new ViewRange (rangeStart, rangeEnd, -0.8, 1.6);
				else
					actualRange = new ViewRange (rangeStart, rangeEnd, 0.0, maxDb);
			}
			else
				actualRange = new ViewRange (rangeStart, rangeEnd, 0.0, 120.0);
		}

		/// <summary>
		/// Zeichenroutine
		/// Attribut muss beim Zeichnen bzw beim Anzeigen vorhanden sein
		/// </summary>
		public Bitmap GetBitmap (Size size, ref EchoPictureInfo infos)
		{
			// Mask 0x210EFFF sets background, graph, both axes, second axis, grid, distance, the
			// Ek, Se, Rw and Lk curves, the P3 echo, detection and false-signal curves, the raw
			// volt curve and echo data. It leaves out hold, comparison, overfill, baseline, flex
			// detection and function-test layers.
			return GetBitmap (size, ref infos, 0x210EFFF, 1.0, 1.0);
		}

		/// <summary>
		/// Zeichenroutine
		/// Attribut muss beim Zeichnen bzw beim Anzeigen vorhanden sein
		/// </summary>
		public Bitmap GetBitmap (Size size, ref EchoPictureInfo infos, int iGraphParts, double zoomX, double zoomY)
		{
			// Uses the whole bitmap as the client rectangle.
			return GetBitmap (size, new Rectangle (new Point (0, 0), size), ref infos, iGraphParts, zoomX, zoomY);
		}

		/// <summary>
		/// Zeichenroutine
		/// Attribut muss beim Zeichnen bzw beim Anzeigen vorhanden sein
		/// </summary>
		public Bitmap GetBitmap (Size size, Rectangle client, ref EchoPictureInfo infos, int iGraphParts, double zoomX, double zoomY)
		{
			// Without sensor info nothing can be scaled, so the caller receives null instead of a
			// bitmap.
			if (SensorInfo == null)
			{
				Debug.WriteLine ("Error: Missing SensorInfo", "EchoCurveViewer");
				return null;
			}

			ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId (SensorInfo.DeviceTypeNo);

			UnitList Units = new UnitList (2);
			string szUnitDist = Units.Unit (showUnit);

			// Unit 49 keeps its own code for the distance text, but the axis is labelled and
			// scaled with unit 45.
			int yAxisForShowUnit = showUnit;
			if (yAxisForShowUnit == 49)
			{
				yAxisForShowUnit = 45;
			}
			string szUnit = Units.Unit (yAxisForShowUnit);

			int showUnitOffsetType = 0;

			bFlexSensor = (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex);

			// Each bit of iGraphParts switches one layer; bits outside those tested here have no
			// effect.
			bDrawBackground = (iGraphParts &	0x1) != 0;
			bDrawGraph = (iGraphParts & 0x2) != 0;
			bDrawXAxie = (iGraphParts & 0x4) != 0;
			bDrawYAxie = (iGraphParts & 0x8) != 0;
			bDrawY2Axie = (iGraphParts & 0x40) != 0;
			bDrawGrid = (iGraphParts & 0x20) != 0;
			bDrawDistance = (iGraphParts & 0x10) != 0;
			bDrawCurveEk = (iGraphParts & 0x100) != 0;
			bDrawCurveRw = (iGraphParts & 0x400) != 0;
			bDrawCurveSe = (iGraphParts & 0x200) != 0;
			bDrawCurveLk = (iGraphParts & 0x800) != 0;
			bHoldCurve = (iGraphParts & 0x40000000) != 0;
			bDrawDetectionCurveP3 = (iGraphParts & 0x2000) != 0;
			bDrawEchoCurveP3 = (iGraphParts & 0x4000) != 0;
			bDrawRawCurveP3 = (iGraphParts & 0x1000) != 0;
			bDrawFalseSignalCurveP3 = (iGraphParts & 0x8000) != 0;
			bDrawEchoCurveComparisonP3 = (iGraphParts & 0x10000) != 0;
			bDrawOverfillDetectionDataP3 = (iGraphParts & 0x20000) != 0;
			bFillOverfillDetectionDataP3 = (iGraphParts & 0x40000) != 0;

			bRawCurveP3Volt = (iGraphParts & 0x100000) != 0;
			bBaselineCurveP3Volt = (iGraphParts & 0x200000) != 0;
			bDifferenceBaselineCurveP3Volt = (iGraphParts & 0x400000) != 0;

			bDetectionCurveDataFlexP3Pos = (iGraphParts & 0x800000) != 0;
			bDetectionCurveDataFlexP3Neg = (iGraphParts & 0x1000000) != 0;

			bSilFunctionTestWithMedium = (iGraphParts & 0x4000000) != 0;
			bSilFunctionTestWithoutMedium = (iGraphParts & 0x8000000) != 0;

			bDrawFocusRangeP3 = (iGraphParts & 0x0080000) != 0;
			bDrawEchoData = (iGraphParts & 0x2000000) != 0;

			// With background the margins are applied, and the X-axis text and unit label move
			// down 10 px to leave room for the adjustment labels.
			if (bDrawBackground)
			{
				DrawingArea = size;
				showUnitOffsetType = 10;
			}
			else
			{
				// drawingArea is set directly here so the margins are not re-applied.
				drawingArea = size;
				if (bDrawGraph)
				{
					graphArea.Width = size.Width;
					graphArea.Height = size.Height;
					graphArea.X = 0;
					graphArea.Y = 0;
				}
				else
				{
					// Distance-only drawing uses the client rectangle as the plot, so the ticks
					// line up with a graph drawn separately.
					if (bDrawDistance)
					{
						graphArea.Width = client.Width;
						graphArea.Height = client.Height;
						graphArea.X = client.X;
						graphArea.Y = client.Y;
					}
					else
					{
						// Axis-only strips get a zero height or width. Any other axis combination
						// keeps graphArea from the previous call.
						if ((bDrawXAxie) && (!bDrawYAxie) && (!bDrawY2Axie))
						{
							graphArea.Width = client.Width;
							graphArea.Height = 0;
							graphArea.X = client.X;
							graphArea.Y = 0;
						}
						if ((!bDrawXAxie) && (bDrawYAxie) && (!bDrawY2Axie))
						{
							graphArea.Width = 0;
							graphArea.Height = client.Height;
							graphArea.X = client.Width;
							graphArea.Y = client.Y;
						}
						if ((!bDrawXAxie) && (!bDrawYAxie) && (bDrawY2Axie))
						{
							graphArea.Width = 0;
							graphArea.Height = client.Height;
							graphArea.X = 0;
							graphArea.Y = client.Y;
						}
					}
				}
			}

			// A 1x1 bitmap is returned when the drawing area is empty, and also when drawing fails
			// before the full bitmap exists.
			Bitmap bm = new Bitmap (1, 1);
			try
			{
				if (drawingArea.Width > 0 && drawingArea.Height > 0)
				{
					bm = new Bitmap (drawingArea.Width, drawingArea.Height);
					Graphics gr = Graphics.FromImage (bm);
					gr.TextRenderingHint = textRenderingHint;

					Pen penBlack = new Pen (Color.Black);
					Font font = new Font ("Arial", 10);
					Brush brush = new SolidBrush (Color.Black);

					if (es != null)
					{
						string dateString = es.DateStr;
						if (bDrawBackground)
							gr.DrawString (dateString, font, brush, 5, 3);
					}

					// A stored zoom range replaces the range set by SetData or SetSensorInfo.
					if (newRange != null)
					{
						actualRange = newRange;
					}

					// Axes must be initialised before any drawing, because the background markers,
					// curves and ticks all map values through them.
					xax.Initialize (actualRange.Xstart, actualRange.Xend, graphArea, zoomX, yAxisForShowUnit);
					if (bFlexSensor)
					{
						yvoltax.Initialize (actualRange.Ystart, actualRange.Yend, graphArea, zoomY);
						if (sPlattform != "P3")
						{
							yax.Initialize (0.0, maxDb, graphArea, 1.0);
							yax.Is2ndAxie = true;
						}
					}
					else
					{
						yax.Initialize (actualRange.Ystart, actualRange.Yend, graphArea, zoomY);
						yax.Is2ndAxie = false;
						// Copies the axis limits back, for example rounded limits if YAxis adjusts
						// them, so the next call starts from what was drawn.
						actualRange.Ystart = yax.Min;
						actualRange.Yend = yax.Max;
					}
					// Shades the area outside the adjustment bounds. This is skipped for Aura and
					// AirG2 sensors and when no shot is loaded.
					if ((bDrawBackground) && (es != null) && (!SensorInfo.IsAura ()) && (!SensorInfo.IsAirG2 ()))
					{
						// Pixel offset of each bound from the plot's left edge. For example, X
						// 0..20, width 340, min 2 and max 18 give 34 and 306.
						double abgleichMin = (dMin_Abgleich - actualRange.Xstart) * graphArea.Width / (actualRange.Xend - actualRange.Xstart);
						double abgleichMax = (dMax_Abgleich - actualRange.Xstart) * graphArea.Width / (actualRange.Xend - actualRange.Xstart);
						// Skipped when both offsets round to zero, for example when both bounds
						// equal Xstart.
						if (Math.Abs (abgleichMin) > 0.0001 || Math.Abs (abgleichMax) > 0.0001)
						{
							// Outside P3 the pixel offsets are passed through a unit conversion
							// from showUnit to unit 45. On P3 they are just truncated.
							int abgleichMinPos = (int) ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit (abgleichMin, showUnit, 45, null);
							int abgleichMaxPos = (int) ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit (abgleichMax, showUnit, 45, null);
							if (sPlattform == "P3")
							{
								abgleichMinPos = (int) (abgleichMin);
								abgleichMaxPos = (int) (abgleichMax);
							}

							// After the swap abgleichMaxPos is the left position and
							// abgleichMinPos the right one. The labels follow along, so the min
							// bound always reads "0 %" and the max bound "100 %": min 2 and max 18
							// give "0 %" at 34 and "100 %" at 306.
							string max_Text = "0 %";
							string min_Text = "100 %";
							if (abgleichMaxPos > abgleichMinPos)
							{
								int tempPos = abgleichMinPos;
								abgleichMinPos = abgleichMaxPos;
								abgleichMaxPos = tempPos;

								string tempStr = max_Text;
								max_Text = min_Text;
								min_Text = tempStr;
							}

							SolidBrush dgBrush = new SolidBrush (System.Drawing.Color.FromArgb (240, 240, 240));

							// The left strip and its right-pointing triangle are drawn when the
							// left position is at or right of the plot edge.
							if (abgleichMaxPos >= 0)
							{
								gr.FillRectangle (dgBrush, graphArea.X, graphArea.Y, abgleichMaxPos, graphArea.Height);

								Point pa = new Point (graphArea.X + abgleichMaxPos, graphArea.Y + graphArea.Height);
								Point[] point_arr2 = new Point[3] {pa, new Point (pa.X, pa.Y - 15), new Point (pa.X + 7, pa.Y)};
								gr.FillPolygon (Brushes.Black, point_arr2);

								SizeF sz = gr.MeasureString (min_Text, font);

								gr.DrawString (min_Text, font, Brushes.Black, pa.X - sz.Width / 2, pa.Y + 2);
							}

							// The right strip runs from its position to the plot's right edge,
							// with a left-pointing triangle.
							if (abgleichMinPos > 0)
							{
								gr.FillRectangle (dgBrush, graphArea.X + abgleichMinPos, graphArea.Y, graphArea.Width - abgleichMinPos, graphArea.Height);

								Point pa = new Point (graphArea.X + abgleichMinPos, graphArea.Y + graphArea.Height);
								Point[] point_arr2 = new Point[3] {pa, new Point (pa.X, pa.Y - 15), new Point (pa.X - 7, pa.Y)};
								gr.FillPolygon (Brushes.Black, point_arr2);

								SizeF sz = gr.MeasureString (max_Text, font);

								gr.DrawString (max_Text, font, Brushes.Black, pa.X - sz.Width / 2, pa.Y + 2);
							}

							// The axis text moves down only when the adjustment labels were drawn.
							xax.TextOffset = showUnitOffsetType;
						}
					}

					xax.Draw (gr, bDrawGrid, bDrawXAxie);
					if (bFlexSensor)
					{
						yvoltax.Draw (gr, bDrawGrid, bDrawYAxie);
						if (sPlattform != "P3")
						{
							yax.Draw (gr, bDrawGrid, bDrawY2Axie);
						}
					}
					else
					{
						yax.Draw (gr, bDrawGrid, bDrawYAxie);
					}

					if (bDrawBackground)
					{
						//Beginn Störechoerfassung
						if (echoCurveSe != null)
						{
							// The stored end is divided by 100 before mapping. For example 450
							// becomes 4.5, which with X 0..20 and width 340 gives 76 px.
							int stoerechoEnde = (int) (((echoCurveSe.EndStoerechospeicher / 100.0) - actualRange.Xstart) * (graphArea.Width)
													   / (actualRange.Xend - actualRange.Xstart));

							Pen senPen = new Pen (Color.Blue);
							senPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
							senPen.DashPattern = new float[] {5, 5};

							gr.DrawLine (senPen, graphArea.X + stoerechoEnde, graphArea.Y, graphArea.X + stoerechoEnde, graphArea.Y + graphArea.Height);
						}

						// Probe-end and interference-suppression end lines with vertical labels,
						// drawn only for flex P3 sensors that supplied the flex block.
						if (SensorInfo.IsFlexP3 ())
						{
							if (addInfoP3Flex != null)
							{
								int sondenlaengeEnde;
								Pen pen;

								StringFormat sf = new StringFormat ();
								sf.FormatFlags = StringFormatFlags.DirectionVertical;
								// Anchors each label 16 px above the plot's bottom edge; the Far
								// alignment places the text above that point.
								int offsetY = graphArea.Height - 16;
								sf.Alignment = StringAlignment.Far;

								sondenlaengeEnde = (int) (((addInfoP3Flex.SondenLaenge) - actualRange.Xstart) * (graphArea.Width)
														  / (actualRange.Xend - actualRange.Xstart));

								pen = new Pen (Color.CadetBlue);
								pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
								pen.DashPattern = new float[] {5, 3};

								gr.DrawLine (pen, graphArea.X + sondenlaengeEnde, graphArea.Y, graphArea.X + sondenlaengeEnde, graphArea.Y + graphArea.Height);
								// A line far enough from the left edge gets its label on its left,
								// 3 px away. Otherwise the label goes to the right so it stays
								// inside the plot.
								if (sondenlaengeEnde > font.Height + 1)
								{
									sf.LineAlignment = StringAlignment.Far;
									DrawVerticalText (gr, sSondenLaengeText, font, Brushes.CadetBlue, graphArea.X + sondenlaengeEnde - 3, graphArea.Y + offsetY, sf);
								}
								else
								{
									sf.LineAlignment = StringAlignment.Near;
									DrawVerticalText (gr, sSondenLaengeText, font, Brushes.CadetBlue, graphArea.X + sondenlaengeEnde, graphArea.Y + offsetY, sf);
								}

								int stoersignalausblendungEnde = (int) (((addInfoP3Flex.EndeWirksameStoersignalausblendung) - actualRange.Xstart) * (graphArea.Width)
																		/ (actualRange.Xend - actualRange.Xstart));

								pen = new Pen (Color.Blue);
								pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
								pen.DashPattern = new float[] {5, 3};

								gr.DrawLine (pen, graphArea.X + stoersignalausblendungEnde, graphArea.Y,
											 graphArea.X + stoersignalausblendungEnde, graphArea.Y + graphArea.Height);
								if (stoersignalausblendungEnde > font.Height + 1)
								{
									sf.LineAlignment = StringAlignment.Far;
									DrawVerticalText (gr, sStoersignalAusblendungText, font, Brushes.Blue,
													  graphArea.X + stoersignalausblendungEnde - 3, graphArea.Y + offsetY, sf);
								}
								else
								{
									sf.LineAlignment = StringAlignment.Near;
									DrawVerticalText (gr, sStoersignalAusblendungText, font, Brushes.Blue,
													  graphArea.X + stoersignalausblendungEnde, graphArea.Y + offsetY, sf);
								}
							}
						}
					}

					if (bDrawBackground)
					{
						// Only one function-test region is shaded: "with medium" takes precedence
						// when both bits are set.
						SilFunctionTestDataPart silFunctionTestDataPart = null;
						if (bSilFunctionTestWithMedium)
							silFunctionTestDataPart = silFunctionTestData?.SilFunctionTestDataWithMedium;
						else if (bSilFunctionTestWithoutMedium)
							silFunctionTestDataPart = silFunctionTestData?.SilFunctionTestDataWithoutMedium;

						if (silFunctionTestDataPart != null)
						{
							Pen pen = new Pen (Color.Goldenrod);
							// An alpha of 32 lets the grid and curves show through the fill.
							Color color = Color.FromArgb (32, Color.Goldenrod.R, Color.Goldenrod.G, Color.Goldenrod.B);
							Brush fillBrush = new SolidBrush (color);

							// Same value-to-pixel mapping as the other background markers. A range
							// end left of its begin gives a negative width.
							int rangeBegin =
								(int) ((silFunctionTestDataPart.CompareRegionBegin - actualRange.Xstart) * (graphArea.Width) / (actualRange.Xend - actualRange.Xstart));
							int rangeEnd =
								(int) ((silFunctionTestDataPart.CompareRegionEnd - actualRange.Xstart) * (graphArea.Width) / (actualRange.Xend - actualRange.Xstart));
							int rangeAdjustPoint =
								(int) ((silFunctionTestDataPart.MaxAdjustmentPoint - actualRange.Xstart) * (graphArea.Width) / (actualRange.Xend - actualRange.Xstart));

							gr.FillRectangle (fillBrush, graphArea.X + rangeBegin, graphArea.Y, rangeEnd - rangeBegin, graphArea.Height);
							gr.DrawLine (pen, graphArea.X + rangeBegin, graphArea.Y, graphArea.X + rangeBegin, graphArea.Y + graphArea.Height);
							gr.DrawLine (pen, graphArea.X + rangeEnd, graphArea.Y, graphArea.X + rangeEnd, graphArea.Y + graphArea.Height);

							pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
							pen.DashPattern = new float[] {10, 10};
							gr.DrawLine (pen, graphArea.X + rangeAdjustPoint, graphArea.Y, graphArea.X + rangeAdjustPoint, graphArea.Y + graphArea.Height);

							StringFormat sf = new StringFormat ();
							sf.FormatFlags = StringFormatFlags.DirectionVertical;
							int offsetY = graphArea.Height - 16;
							sf.Alignment = StringAlignment.Far;
							if (rangeAdjustPoint > font.Height + 1)
							{
								sf.LineAlignment = StringAlignment.Far;
								// Both branches anchor at graphArea.Y plus an offset.
								DrawVerticalText (gr, sFunctionTestMaxAdjustText, font, Brushes.Goldenrod, graphArea.X + rangeAdjustPoint - 3, graphArea.Y + offsetY,
												  sf);
							}
							else
							{
								sf.LineAlignment = StringAlignment.Near;
								DrawVerticalText (gr, sFunctionTestMaxAdjustText, font, Brushes.Goldenrod, graphArea.X + rangeAdjustPoint, graphArea.Y + offsetY,
												  sf);
							}
						}
					}

					if (bDrawGraph)
					{
						// Clearing the echo-data bit hands null echo lists to the curves that take
						// them.
						EchodatenType echodata = echos;
						EchosDataP3 echosDataP3 = echosP3;
						if (!bDrawEchoData)
						{
							echodata = null;
							echosDataP3 = null;
						}

						// Draw order decides overlap: the log curve lies lowest and the later P3
						// and volt curves on top.
						if ((echoCurveLk != null) && (bDrawCurveLk))
						{
							Curve curve = new Curve (echoCurveLk, echodata, xax, yax, graphArea, 0);
							curve.HoldCurve = bHoldCurve;
							curve.DrawLogEk (gr);
						}
						if ((echoCurveSe != null) && (bDrawCurveSe))
						{
							if (bFlexSensor)
							{
								Curve curve = new Curve (echoCurveSe, stoerEchos, xax, yvoltax, graphArea, 0);
								curve.HoldCurve = bHoldCurve;
								// Flex devices whose type number starts with "5" use the Flex5x
								// volt drawing; others use spgOffset.
								if (subDevice.DeviceTypeNo.StartsWith ("5"))
									curve.DrawVoltFlex5x (gr);
								else
									curve.DrawVolt (gr, spgOffset);
							}
							else
							{
								// These static fields are shared by all Curve instances, so they
								// must be set before this curve is built and drawn.
								Curve.StoerechoSteigungAnfang = SteigungSeAnfang;
								Curve.StoerechoSteigungEnde = SteigungSeEnde;
								Curve curve = new Curve (echoCurveSe, stoerEchos, xax, yax, graphArea, 0);
								curve.HoldCurve = bHoldCurve;
								curve.Draw (gr);
							}
						}

						if ((echoCurveEk != null) && (bDrawCurveEk))
						{
							if (bFlexSensor)
							{
								Curve curve = new Curve (echoCurveEk, echodata, xax, yvoltax, graphArea, 0);
								curve.HoldCurve = bHoldCurve;
								if (subDevice.DeviceTypeNo.StartsWith ("5"))
									curve.DrawVoltFlex5x (gr);
								else
									curve.DrawVolt (gr, spgOffset);
							}
							else
							{
								Curve curve = new Curve (echoCurveEk, echodata, xax, yax, graphArea, 0);
								curve.HoldCurve = bHoldCurve;
								curve.Draw (gr);
							}
						}
						if ((echoCurveRw != null) && (bDrawCurveRw))
						{
							if (bFlexSensor)
							{
								Curve curve = new Curve (echoCurveRw, echodata, xax, yvoltax, graphArea, 0);
								curve.HoldCurve = bHoldCurve;
								if (subDevice.DeviceTypeNo.StartsWith ("5"))
									curve.DrawVoltFlex5x (gr);
								else
									curve.DrawVolt (gr, spgOffset);
							}
							else
							{
								Curve curve = new Curve (echoCurveRw, echodata, xax, yax, graphArea, 0);
								curve.HoldCurve = bHoldCurve;
								curve.Draw (gr);
							}
						}

						// Overfill data is scaled on the dB axis even for flex sensors.
						if ((overfillingDetectionDataP3 != null) && (bDrawOverfillDetectionDataP3))
						{
							OverfillingDetectionCurve curve = new OverfillingDetectionCurve (overfillingDetectionDataP3, xax, yax, graphArea);
							curve.HoldCurve = bHoldCurve;
							curve.Draw (gr, bFillOverfillDetectionDataP3);
						}

						if (echoCurveComparisonP3 != null && (bDrawEchoCurveComparisonP3))
						{
							// The comparison curve is left out while the hold bit is set.
							if (!bHoldCurve)
							{
								if (bFlexSensor)
								{
									Curve curve = new Curve (echoCurveComparisonP3, echosDataP3, xax, yvoltax, graphArea, 0);
									curve.HoldCurve = bHoldCurve;
									curve.Draw (gr);
								}
								else
								{
									Curve curve = new Curve (echoCurveComparisonP3, echosDataP3, xax, yax, graphArea, 0);
									curve.HoldCurve = bHoldCurve;
									curve.Draw (gr);
								}
							}
						}

						if (rawCurveP3 != null && (bDrawRawCurveP3))
						{
							Curve curve = new Curve (rawCurveP3, echosDataP3, xax, yax, graphArea, 0);
							curve.HoldCurve = bHoldCurve;
							curve.Draw (gr);
						}
						if (falseSignalCurveP3 != null && (bDrawFalseSignalCurveP3))
						{
							Curve curve = new Curve (falseSignalCurveP3, echosDataP3, xax, yax, graphArea, 0);
							curve.HoldCurve = bHoldCurve;
							curve.Draw (gr);
						}
						if (detectionCurveP3 != null && (bDrawDetectionCurveP3))
						{
							Curve curve = new Curve (detectionCurveP3, echosDataP3, xax, yax, graphArea, 0);
							curve.HoldCurve = bHoldCurve;
							curve.Draw (gr);
						}
						if (echoCurveP3 != null && (bDrawEchoCurveP3))
						{
							Curve curve = new Curve (echoCurveP3, echosDataP3, xax, yax, graphArea, 0);
							curve.HoldCurve = bHoldCurve;
							curve.Draw (gr);
						}
						if (rawCurveP3Volt != null && (bRawCurveP3Volt))
						{
							Curve curve = new Curve (rawCurveP3Volt, echosDataP3, xax, yvoltax, graphArea, 0);
							curve.HoldCurve = bHoldCurve;
							curve.Draw (gr);
						}
						if (baselineCurveP3Volt != null && (bBaselineCurveP3Volt))
						{
							Curve curve = new Curve (baselineCurveP3Volt, echosDataP3, xax, yvoltax, graphArea, 0);
							curve.HoldCurve = bHoldCurve;
							curve.Draw (gr);
						}
						if (differenceBaselineCurveP3Volt != null && (bDifferenceBaselineCurveP3Volt))
						{
							Curve curve = new Curve (differenceBaselineCurveP3Volt, echosDataP3, xax, yvoltax, graphArea, 0);
							curve.HoldCurve = bHoldCurve;
							curve.Draw (gr);
						}

						// The same flex detection data is drawn once per enabled bit; the last
						// argument selects the negative variant.
						if (detectionCurveDataFlexP3 != null && (bDetectionCurveDataFlexP3Pos))
						{
							Curve curve = new Curve (detectionCurveDataFlexP3, xax, yvoltax, graphArea, false);
							curve.HoldCurve = bHoldCurve;
							curve.Draw (gr);
						}
						if (detectionCurveDataFlexP3 != null && (bDetectionCurveDataFlexP3Neg))
						{
							Curve curve = new Curve (detectionCurveDataFlexP3, xax, yvoltax, graphArea, true);
							curve.HoldCurve = bHoldCurve;
							curve.Draw (gr);
						}

						// Function-test curves are left out while holding. Unlike the background
						// shading, both variants can be drawn together.
						if (!bHoldCurve)
						{
							if (silFunctionTestCurve != null && silFunctionTestData != null)
							{
								if (bSilFunctionTestWithMedium)
								{
									Curve curve = new Curve (silFunctionTestCurve, silFunctionTestData.SilFunctionTestDataWithMedium, xax, yax, graphArea);
									curve.HoldCurve = bHoldCurve;
									curve.Draw (gr);
								}
								if (bSilFunctionTestWithoutMedium)
								{
									Curve curve = new Curve (silFunctionTestCurve, silFunctionTestData.SilFunctionTestDataWithoutMedium, xax, yax, graphArea);
									curve.HoldCurve = bHoldCurve;
									curve.Draw (gr);
								}
							}
						}
					}

					if (bDrawDistance)
					{

						// The thick black stroke with the thinner white stroke on top forms a
						// hollow tick; the black one alone is solid.
						Pen penBlackTick = new Pen (Color.Black);
						Pen penWhiteTick = new Pen (Color.White);

						penBlackTick.SetLineCap
						(
							System.Drawing.Drawing2D.LineCap.Flat,
							System.Drawing.Drawing2D.LineCap.ArrowAnchor,
							System.Drawing.Drawing2D.DashCap.Triangle
						);
						penBlackTick.Width = 5;
						penWhiteTick.SetLineCap
						(
							System.Drawing.Drawing2D.LineCap.Flat,
							System.Drawing.Drawing2D.LineCap.ArrowAnchor,
							System.Drawing.Drawing2D.DashCap.Triangle
						);
						penWhiteTick.Width = 3;

						int yAchsePos1 = 0;
						int yAchsePos2 = 0;

						// Ticks sit in the top margin: from y 30 to y 49 with marginTop 50. With
						// two markers they are stacked at 36..49 and 21..34.
						int yAchsePosTop1 = marginTop - 1;
						int yAchsePosBottom1 = marginTop - 20;

						int yAchsePosTop2 = marginTop - 1;
						int yAchsePosBottom2 = marginTop - 20;

						string sDistanzStringStatus = sDistanzString;

						bool bTrennschicht = false;
						bool bMultiPhase = false;

						if (SensorInfo.IsFlex ())
						{
							// Device type "67" always shows two markers, and the first is labelled
							// with the interface-layer text.
							if (SensorInfo.DeviceType () == "67")
							{
								bTrennschicht = true;

								yAchsePosTop1 = marginTop - 1;
								yAchsePosBottom1 = marginTop - 14;

								yAchsePosTop2 = marginTop - 16;
								yAchsePosBottom2 = marginTop - 29;

								sDistanzStringStatus = sDistanzTrennschichtString;
							}

							// Device types starting with "18" stack two markers only while the
							// interface layer is active. A type string shorter than two characters
							// throws; the outer catch then returns what was drawn so far.
							if (SensorInfo.DeviceType ().Substring (0, 2) == "18")
							{
								bMultiPhase = true;

								if (trennschichtAktiv)
								{
									yAchsePosTop1 = marginTop - 1;
									yAchsePosBottom1 = marginTop - 14;

									yAchsePosTop2 = marginTop - 16;
									yAchsePosBottom2 = marginTop - 29;
								}
							}
						}

						// The sensor's bounds are strings. An empty string falls back to the
						// bounds loaded by SetData.
						double db_Max = DtmMethodsBase.DoubleParse (SensorInfo.Max_abgleich);
						double db_Min = DtmMethodsBase.DoubleParse (SensorInfo.Min_abgleich);

						if (SensorInfo.Max_abgleich == "")
							db_Max = dMax_Abgleich;
						if (SensorInfo.Min_abgleich == "")
							db_Min = dMin_Abgleich;

						if (dist_Status == 0)
						{
							yAchsePos1 = xax.PixelPos (distanz);
							// Ticks outside the plot are skipped together with their label.
							if (yAchsePos1 >= graphArea.Left && yAchsePos1 < (graphArea.Right - 1))
							{
								int p = (int) (penBlackTick.Width / 2);
								gr.DrawLine (penBlackTick, yAchsePos1, yAchsePosBottom1, yAchsePos1, yAchsePosTop1);
								// Draws the short horizontal foot to the right of the tick's lower
								// end. The white stroke below repeats it, so a hollow tick also
								// gets a hollow foot.
								if (echoOverLength)
								{
									gr.DrawLine (new Pen (penBlackTick.Brush, penBlackTick.Width), yAchsePos1 + p, yAchsePosBottom1 + p, yAchsePos1 + p + 5,
												 yAchsePosBottom1 + p);
								}

								if (echosVermessen != 1)
								{
									gr.DrawLine (penWhiteTick, yAchsePos1, yAchsePosBottom1 + 1, yAchsePos1, yAchsePosTop1 - 2);
									if (echoOverLength)
									{
										gr.DrawLine (new Pen (penWhiteTick.Brush, penWhiteTick.Width), yAchsePos1, yAchsePosBottom1 + p, yAchsePos1 + p + 4, yAchsePosBottom1 + p);
									}
								}

								// The distance is stored in unit 45 and converted to showUnit for
								// display. Unit 49 prints no decimals, 47 prints two and all
								// others three.
								double user_distanz = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit (distanz, 45, showUnit, null);
								string str = user_distanz.ToString ("0.000");
								if (showUnit == 49)
								{
									str = user_distanz.ToString ("0");
								}
								if (showUnit == 47)
								{
									str = user_distanz.ToString ("0.00");
								}

								double prozent = 0.0;
								if (bUsePercentValue)
								{
									prozent = percentValue;
								}
								else
								{
									// For example, bounds 0.5..10.5 and distance 3.0 give 25.00 %,
									// while 12.0 gives 115 and is clamped to 110. Equal bounds
									// give an infinity that the clamp turns into 110 or -10.
									prozent = (user_distanz - db_Min) / (db_Max - db_Min) * 100.0;
									if (prozent > 110.0)
									{
										prozent = 110.0;
									}
									if (prozent < -10.0)
									{
										prozent = -10.0;
									}
								}
								string str_Prozent = prozent.ToString ("0.00") + " %";

								// Three label lengths: full text, text without the percent
								// caption, and the bare number with unit. The first two differ
								// only once the percentage is appended.
								string str_Log = sDistanzStringStatus + ": " + str + " " + szUnitDist;
								string str_Log2 = sDistanzStringStatus + ": " + str + " " + szUnitDist;
								string str_Log3 = str + " " + szUnitDist;

								// Multiphase devices never show the percentage next to the first
								// marker.
								if ((bUsePercentValue || bShowCalculatedPercentValues) && !bMultiPhase)
								{
									str_Log = str_Log + "\r\n" + sDistanzProzentString + ": " + str_Prozent;
									str_Log2 = str_Log2 + "\r\n" + str_Prozent;
									str_Log3 = str_Log3 + "\r\n" + str_Prozent;
								}
								// The interface-layer label puts the percentage on the same line,
								// separated by "; ", rather than on a new line.
								if (bTrennschicht)
								{
									str_Log = sDistanzStringStatus + ": " + str + " " + szUnitDist;
									str_Log2 = sDistanzStringStatus + ": " + str + " " + szUnitDist;
									str_Log3 = str + " " + szUnitDist;
									if (bUsePercentValue || bShowCalculatedPercentValues)
									{
										str_Log = str_Log + "; " + sDistanzProzentString + ": " + str_Prozent;
										str_Log2 = str_Log2 + "; " + str_Prozent;
										str_Log3 = str_Log3 + "; " + str_Prozent;
									}
								}

								// Placement tries the long, medium and short label, each first to
								// the right of the tick and then to its left. The short one is
								// finally forced to the left even if it runs past the axis start.
								SizeF size1 = gr.MeasureString (str_Log, font);

								SizeF size2 = gr.MeasureString (str_Log2, font);

								SizeF size3 = gr.MeasureString (str_Log3, font);

								int left = yAchsePos1 + 7;
								int right = yAchsePos1 - 7;

								int maxX = xax.PixelPos (xax.Max);
								int minX = xax.PixelPos (xax.Min);

								if ((left + size1.Width) <= maxX)
								{
									// Text ends at y 50 (marginTop), so it sits on the plot's top
									// edge; two-line text grows upward.
									gr.DrawString (str_Log, font, brush, left, yAchsePosTop1 + 1 - (int) size1.Height);
								}
								else if ((right - size1.Width) >= minX)
								{
									gr.DrawString (str_Log, font, brush, (right - size1.Width), yAchsePosTop1 + 1 - (int) size1.Height);
								}
								else if ((left + size2.Width) <= maxX)
								{
									gr.DrawString (str_Log2, font, brush, left, yAchsePosTop1 + 1 - (int) size2.Height);
								}
								else if ((right - size2.Width) >= minX)
								{
									gr.DrawString (str_Log2, font, brush, (right - (int) size2.Width), yAchsePosTop1 + 1 - (int) size2.Height);
								}
								else if ((left + size3.Width) <= maxX)
								{
									gr.DrawString (str_Log3, font, brush, left, yAchsePosTop1 + 1 - (int) size3.Height);
								}
								else
								{
									gr.DrawString (str_Log3, font, brush, (right - size3.Width), yAchsePosTop1 + 1 - (int) size3.Height);
								}
							}

						}

						// && binds tighter than ||: the second marker shows for type "67", or for
						// multiphase with the interface layer active.
						if (bTrennschicht || bMultiPhase && trennschichtAktiv)
						{
							if (dist_Status_2 == 0)
							{
								yAchsePos2 = xax.PixelPos (distanz_2);
								if (yAchsePos2 >= graphArea.Left && yAchsePos2 < (graphArea.Right - 1))
								{

									gr.DrawLine (penBlackTick, yAchsePos2, yAchsePosBottom2, yAchsePos2, yAchsePosTop2);

									if (echosVermessen_2 != 1)
									{
										gr.DrawLine (penWhiteTick, yAchsePos2, yAchsePosBottom2 + 1, yAchsePos2, yAchsePosTop2 - 2);
									}

									double user_distanz = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit (distanz_2, 45, showUnit, null);
									string str = user_distanz.ToString ("0.000");
									if (showUnit == 49)
									{
										str = user_distanz.ToString ("0");
									}
									if (showUnit == 47)
									{
										str = user_distanz.ToString ("0.00");
									}

									double prozent = 0.0;
									// The second marker always uses the bounds from SensorInfo or
									// SetData, never the percentage stored from the shot.
									prozent = (user_distanz - db_Min) / (db_Max - db_Min) * 100.0;
									if (prozent > 110.0)
									{
										prozent = 110.0;
									}
									if (prozent < -10.0)
									{
										prozent = -10.0;
									}

									string str_Prozent = prozent.ToString ("0.00") + " %";

									string str_Log = sDistanzFuellstandString + ": " + str + " " + szUnitDist;
									string str_Log2 = sDistanzFuellstandString + ": " + str + " " + szUnitDist;
									string str_Log3 = str + " " + szUnitDist;

									if (bShowCalculatedPercentValues)
									{
										str_Log = str_Log + "; " + sDistanzProzentString + ": " + str_Prozent;
										str_Log2 = str_Log2 + "; " + str_Prozent;
										str_Log3 = str_Log3 + "; " + str_Prozent;
									}

									// For multiphase the second marker takes the interface-layer
									// caption, and the percentage is dropped.
									if (bMultiPhase && trennschichtAktiv)
									{
										str_Log = sDistanzTrennschichtString + ": " + str + " " + szUnitDist;
										str_Log2 = sDistanzStringStatus + ": " + str + " " + szUnitDist;
										str_Log3 = str + " " + szUnitDist;
									}

									SizeF size1 = gr.MeasureString (str_Log, font);

									SizeF size2 = gr.MeasureString (str_Log2, font);

									SizeF size3 = gr.MeasureString (str_Log3, font);

									int left = yAchsePos2 + 7;
									int right = yAchsePos2 - 7;

									int maxX = xax.PixelPos (xax.Max);
									int minX = xax.PixelPos (xax.Min);

									if ((left + size1.Width) <= maxX)
									{
										// Second labels hang down from the top of their tick
										// instead of resting on the plot edge.
										gr.DrawString (str_Log, font, brush, left, yAchsePosBottom2);
									}
									else if ((right - size1.Width) >= minX)
									{
										gr.DrawString (str_Log, font, brush, (right - size1.Width), yAchsePosBottom2);
									}
									else if ((left + size2.Width) <= maxX)
									{
										gr.DrawString (str_Log2, font, brush, left, yAchsePosBottom2);
									}
									else if ((right - size2.Width) >= minX)
									{
										gr.DrawString (str_Log2, font, brush, (right - size2.Width), yAchsePosBottom2);
									}
									else if ((left + size3.Width) <= maxX)
									{
										gr.DrawString (str_Log3, font, brush, left, yAchsePosBottom2);
									}
									else
									{
										gr.DrawString (str_Log3, font, brush, (right - size3.Width), yAchsePosBottom2);
									}
								}

							}
						}

					}

					if (bDrawBackground)
					{
						// The Y unit reads "V" for flex sensors and "dB" otherwise. P2 flex
						// sensors get a second "dB" label on the right for the second axis.
						string str_Unit1 = "dB";
						string str_Unit3 = "dB";
						if (bFlexSensor)
							str_Unit1 = "V";
						gr.DrawString (str_Unit1, font, brush, 5, marginTop - 20);
						gr.DrawString (szUnit, font, brush, graphArea.Right + 6, graphArea.Bottom + 4 + showUnitOffsetType);
						if (bFlexSensor && sPlattform == "P2")
							gr.DrawString (str_Unit3, font, brush, graphArea.Right + 6, marginTop - 20);

						gr.DrawRectangle (penBlack, graphArea);

						// Legend entries stack down from the top right corner, each right-aligned
						// 5 px inside the plot. They depend only on which data is present, not on
						// the curve bits.
						float legendenTop = graphArea.Top + 5;

						string szLog;
						SizeF textSize;
						if (echoCurveRw != null)
						{
							szLog = "—  " + sEchoCurve;
							textSize = gr.MeasureString (szLog, font);
							gr.DrawString (szLog, font, Brushes.Red, graphArea.Right - textSize.Width - 5, legendenTop);
							legendenTop += textSize.Height;
						}
						if (echoCurveEk != null)
						{
							szLog = "—  " + sDetectionCurve;
							textSize = gr.MeasureString (szLog, font);
							if (bFlexSensor)
								gr.DrawString (szLog, font, Brushes.Green, graphArea.Right - textSize.Width - 5, legendenTop);
							else
								gr.DrawString (szLog, font, Brushes.Black, graphArea.Right - textSize.Width - 5, legendenTop);
							legendenTop += textSize.Height;
						}
						if (echoCurveSe != null)
						{
							szLog = "—  " + sStoerSignalCurve;
							textSize = gr.MeasureString (szLog, font);

							gr.DrawString (szLog, font, Brushes.Blue, graphArea.Right - textSize.Width - 5, legendenTop);
							legendenTop += textSize.Height;
						}

						if (echoCurveLk != null)
						{
							szLog = "—  " + sLogEchoCurve;
							textSize = gr.MeasureString (szLog, font);

							gr.DrawString (szLog, font, Brushes.Black, graphArea.Right - textSize.Width - 5, legendenTop);
							legendenTop += textSize.Height;
						}
						if (echoCurveP3 != null)
						{
							szLog = "—  " + sEchoCurve;
							textSize = gr.MeasureString (szLog, font);

							gr.DrawString (szLog, font, Brushes.Red, graphArea.Right - textSize.Width - 5, legendenTop);
							legendenTop += textSize.Height;
						}

						if (detectionCurveP3 != null)
						{
							szLog = "—  " + sDetectionCurve;
							textSize = gr.MeasureString (szLog, font);

							gr.DrawString (szLog, font, Brushes.Black, graphArea.Right - textSize.Width - 5, legendenTop);
							legendenTop += textSize.Height;
						}
						if (falseSignalCurveP3 != null)
						{
							szLog = "—  " + sStoerSignalCurve;
							textSize = gr.MeasureString (szLog, font);

							gr.DrawString (szLog, font, Brushes.Blue, graphArea.Right - textSize.Width - 5, legendenTop);
							legendenTop += textSize.Height;
						}
						if (rawCurveP3 != null)
						{
							szLog = "—  " + sLogEchoCurve;
							textSize = gr.MeasureString (szLog, font);

							gr.DrawString (szLog, font, Brushes.DarkSeaGreen, graphArea.Right - textSize.Width - 5, legendenTop);
							legendenTop += textSize.Height;
						}

						if (rawCurveP3Volt != null)
						{
							szLog = "—  " + sEchoCurve;
							textSize = gr.MeasureString (szLog, font);

							gr.DrawString (szLog, font, Brushes.Red, graphArea.Right - textSize.Width - 5, legendenTop);
							legendenTop += textSize.Height;
						}
						if (baselineCurveP3Volt != null)
						{
							szLog = "—  " + sDetectionCurve;
							textSize = gr.MeasureString (szLog, font);

							gr.DrawString (szLog, font, Brushes.Blue, graphArea.Right - textSize.Width - 5, legendenTop);
							legendenTop += textSize.Height;
						}
					}

					gr.Flush ();
				}
			}
			catch (Exception exc)
			{
				Debug.WriteLine ("GetBitmap Error: " + exc.Message, "EchoCurveViewer");
			}
			bClear = true;

			try
			{
				// White pixels, such as the core of hollow ticks, become transparent so the
				// caller's background shows through. A failure here is only logged.
				bm.MakeTransparent (Color.White);
			}
			catch (Exception exc)
			{
				Debug.WriteLine ("GetBitmap Error: " + exc.Message, "EchoCurveViewer");
			}
			return bm;
		}

		/// <summary>
		/// Setzen von den Maximalwert der Darstellung
		/// </summary>
		public double MaxDb
		{
			get
			{
				return maxDb;
			}
			// A new value takes effect only when SetSensorInfo or SetData is not called
			// afterwards, since both reload it from SensorInfo.
			set
			{
				maxDb = value;
			}
		}

		/// <summary>
		/// Setzen der mb des Messbeginns am Rand der Achse
		/// also des linken Drittels !!
		/// </summary>
		public double RangeStart
		{
			// Read only when SetSensorInfo builds a range; SetData replaces it with the shot's
			// MB_Start.
			set
			{
				rangeStart = value;
			}
			get
			{
				return rangeStart;
			}
		}

		/// <summary>
		/// Wird in <see cref="ZALVAREN.EddDtmSuite.Runtime.GUI.Util.EchoCurveViewer.GetBitmap(Size size, Rectangle client, ref EchoPictureInfo infos, int iGraphParts, double zoomX, double zoomY)" /> verwendet.
		/// </summary>
		public int ShowUnit
		{
			get
			{
				return showUnit;
			}
			// Read on each GetBitmap for the distance text, its number format and the axis unit.
			set
			{
				showUnit = value;
			}
		}

		public bool Extended
		{
			get
			{
				return bExtended;
			}
			set
			{
				bExtended = value;
			}
		}

		public string Plattform
		{
			get
			{
				return sPlattform;
			}
			set
			{
				sPlattform = value;
			}
		}

		public string SondenLaengeText
		{
			set
			{
				sSondenLaengeText = value;
			}
		}

		public string StoersignalAusblendungText
		{
			set
			{
				sStoersignalAusblendungText = value;
			}
		}

		public string FunctionTestMaxAdjustText
		{
			set
			{
				sFunctionTestMaxAdjustText = value;
			}
		}

		/// <summary>
		/// Renders text rotated to read bottom to top and places it relative to the anchor. The
		/// Alignment of sf shifts it vertically (Far puts it above the point) and the LineAlignment
		/// shifts it horizontally (Far puts it to the left).
		/// </summary>
		private void DrawVerticalText (Graphics gr, string sText, Font font, Brush textColor, int iPosX, int iPosY, StringFormat sf)
		{
			SizeF size = gr.MeasureString (sText, font);

			// Width and height are swapped, so the rotated text fills the temporary bitmap.
			Bitmap bitmap = new Bitmap ((int) (size.Height + 1), (int) (size.Width + 1));
			Graphics graph = Graphics.FromImage (bitmap);
			graph.TextRenderingHint = textRenderingHint;

			// With the rotation applied first and then the shift by bitmap.Width, text point (x,
			// y) lands at (y, bitmap.Width - x). Drawing at x = Width - Height makes the text
			// start at the bitmap's bottom edge and run upward.
			graph.TranslateTransform (0, bitmap.Width);
			graph.RotateTransform (-90);
			graph.DrawString (sText, font, textColor, bitmap.Width - bitmap.Height, 0);

			graph.ResetTransform ();
			graph.Flush ();

			int g_offset_pos_left = 0;
			int g_offset_pos_top = 0;

			// Center moves the bitmap up by half its height and Far by its full height, so Far
			// ends the text at the anchor.
			if ((sf.Alignment & StringAlignment.Center) == StringAlignment.Center)
			{
				g_offset_pos_top = -bitmap.Height / 2;
			}
			else
			{
				if ((sf.Alignment & StringAlignment.Far) == StringAlignment.Far)
				{
					g_offset_pos_top = -bitmap.Height;
				}
			}

			if ((sf.LineAlignment & StringAlignment.Center) == StringAlignment.Center)
			{
				g_offset_pos_left = -bitmap.Width / 2;
			}
			else
			{
				if ((sf.LineAlignment & StringAlignment.Far) == StringAlignment.Far)
				{
					g_offset_pos_left = -bitmap.Width;
				}
			}

			// The rotated bitmap is copied onto the main Graphics at the anchor plus the offsets.
			gr.DrawImage (bitmap, iPosX + g_offset_pos_left, iPosY + g_offset_pos_top);
		}
	}
}
