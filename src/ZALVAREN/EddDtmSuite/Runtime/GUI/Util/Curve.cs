using System;
using System.Drawing;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Resamples one curve into maxMp points spread evenly over xax Min..Max. Each point has a y
	/// value, a drawable flag, and a colour mark where 1 means inside a detected echo.
	/// </summary>
	public class Curve
	{
		EchoKurveData cdata;
		EchodatenType edata;
		CurveDataP3 cdataP3;
		EchosDataP3 edataP3;
		DetectionCurveDataFlexP3 detDataP3;
		Axis xax;
		Axis yax;
		Rectangle graphArea;

		double[] aktkurvedB;
		int[] aktkurveCol;
		bool[] aktkurvedBStatus;

		bool valid;
		/// <summary>
		/// The grid size fixes the length of all three per-point arrays and the horizontal
		/// resolution of DrawCurve.
		/// </summary>
		int maxMp = 1000;
		double xOffset = 0;
		
		int endeStoerechospeicher = 0;
		public bool HoldCurve = false;
		public static double StoerechoSteigungAnfang;
		public static double StoerechoSteigungEnde;
		bool bDrawVolt;

		public Curve(EchoKurveData cdata, EchodatenType edata, Axis xax, Axis yax, Rectangle graphArea, int endeStoerechospeicher)
		{
			cdataP3 = null;
			edataP3 = null;
			detDataP3 = null;

			this.cdata = cdata;
			this.edata = edata;

			this.xax = xax;
			this.yax = yax;
			this.graphArea = graphArea;
			valid = false;

			//---------------------------------------Initialisierungen
			aktkurvedB = new double[maxMp];
			aktkurveCol = new int[maxMp];
			aktkurvedBStatus = new bool[maxMp];

			// Sample spacing times 1000. Grid x values are also scaled by 1000, so x / spanne
			// gives the sample index. Example: axis 0..2 gives schritt 2 per grid point.
			double spanne = cdata.AbtastrateGesamt * 1000;
			double schritt = (xax.Max - xax.Min) * 1000 / maxMp;
			double aktstart = xax.Min * 1000;
			// Sorgt dafür, dass eine leere oder doppelte Messkurve ignoriert wird um eine Exception zu verhindern
			if (spanne == 0)
				return;

			double ypos;
			short[] workarray = cdata.CurveData;			


			//echte oder logarithmische Echokurve in ppm konvertieren, aufteilen und anzeigen
			switch (cdata.CurveType)
			{
				case EchoKurveData.CurveTypes.echokurve:
					break;
				case EchoKurveData.CurveTypes.logechokurve:
					break;
				case EchoKurveData.CurveTypes.rohwerte:
					// Nothing to do to curve values. We just need to insert Echoes
					insertEchos();
					break;
				case EchoKurveData.CurveTypes.stoerecho:
					// Writes the echo envelope into aktkurvedB before sampling. The max rule in
					// the loop below keeps the envelope wherever it is higher than the curve.
					insertStEchos();
					//Wenn Störechokurve vorhanden, arbeitsarray darauf setzen
					if (cdata.CurveDataWide != null)
						if (cdata.CurveDataWide.Length != 0)
						{
							workarray = cdata.CurveDataWide;
						}
					break;
			}


			for (int j = 0; j < maxMp; j++)
			{
				if (cdata.CurveData != null)
				{
					if (curveYval((double)(j * schritt + aktstart), workarray, spanne, out ypos))
					{
						if (aktkurvedB[j] < ypos)
						{
							aktkurvedB[j] = ypos;
						}
						aktkurvedBStatus[j] = true;
					}
					else
					{
						// For this curve type, grid points outside the sample range stay drawable
						// and show the envelope value or 0.
						if (cdata.CurveType == EchoKurveData.CurveTypes.stoerecho)
						{
							aktkurvedBStatus[j] = true;
						}
						else
						{
							aktkurvedBStatus[j] = false;
						}
					}
				}
				else
				{
					if (cdata.CurveType == EchoKurveData.CurveTypes.stoerecho)
					{
						aktkurvedBStatus[j] = true;
					}
				}
			}
			valid = true;

		}


		public Curve(CurveDataP3 cdataP3, EchosDataP3 edataP3, Axis xax, Axis yax, Rectangle graphArea, int endeStoerechospeicher)
		{
			cdata = null;
			edata = null;
			detDataP3 = null;

			this.cdataP3 = cdataP3;
			this.edataP3 = edataP3;

			this.xax = xax;
			this.yax = yax;
			this.graphArea = graphArea;
			this.endeStoerechospeicher = endeStoerechospeicher;

			valid = false;

			//---------------------------------------Initialisierungen
			aktkurvedB = new double[maxMp];
			aktkurveCol = new int[maxMp];
			aktkurvedBStatus = new bool[maxMp];

			double spanne = cdataP3.XScale * 1000;
			double schritt = (xax.Max - xax.Min) * 1000 / maxMp;
			double aktstart = xax.Min * 1000;

			// Sorgt dafür, dass eine leere oder doppelte Messkurve ignoriert wird um eine Exception zu verhindern
			if (spanne == 0)
				return;

			switch (cdataP3.CurveType)
			{
				case CurveDataP3.CurveTypesP3.rohwert:
					break;
				case CurveDataP3.CurveTypesP3.detektion:
					break;
				case CurveDataP3.CurveTypesP3.comparisonEcho:
					break;
				case CurveDataP3.CurveTypesP3.baseline:
					break;
				case CurveDataP3.CurveTypesP3.falseSignal:
					break;
				case CurveDataP3.CurveTypesP3.echo:
					insertEchos();
					break;
				case CurveDataP3.CurveTypesP3.silFunctionTestCurve:
					break;
				case CurveDataP3.CurveTypesP3.differenceBaseline:
					insertEchos();
					break;
			}

			// Shifts every sample position by the curve's own x offset, in the same ×1000 scale.
			xOffset = cdataP3.XOffset*1000;
			double yvalue = 0;
			short[] workarray = cdataP3.CurveData ?? new short[0];
			double[] doublearray = new double[workarray.Length];
			for (int h = 0; h < workarray.Length; h++)
			{
				switch (cdataP3.Version)
				{
					// Only version "3" data is scaled and offset; any other version is used as raw
					// counts.
					case "3":
						doublearray[h] = (workarray[h] * cdataP3.YScale) + cdataP3.YOffset;
						break;
					default:
						doublearray[h] = (workarray[h]);
						break;
				}
			}

			for (int j = 0; j < maxMp; j++)
			{
				if (cdataP3.CurveData != null)
				{
					if (curveYval((double)(j * schritt + aktstart + xOffset), doublearray, spanne, out yvalue))
					{
						// On a volt axis the value always overwrites, so negative voltages are not
						// lost to the starting 0.
						if (aktkurvedB[j] < yvalue || yax is YVoltAxis)
						{
							aktkurvedB[j] = yvalue;
						}
						aktkurvedBStatus[j] = true;
					}
				}
			}
			valid = true;
		}

		public Curve(DetectionCurveDataFlexP3 detDataP3, Axis xax, Axis yax, Rectangle graphArea, bool bNeg)
		{
			cdata = null;
			edata = null;
			cdataP3 = null;
			edataP3 = null;
			this.detDataP3 = detDataP3;
			this.xax = xax;
			this.yax = yax;
			this.graphArea = graphArea;
			valid = false;

			//---------------------------------------Initialisierungen
			aktkurvedB = new double[maxMp];
			aktkurveCol = new int[maxMp];
			aktkurvedBStatus = new bool[maxMp];

			xOffset = 0;


			double yvalue = 0;
			double schritt =(xax.Max - xax.Min) * 1000 / maxMp;
			double aktstart = xax.Min * 1000;

			// Piecewise linear interpolation between threshold points. Grid points before the
			// first point or after the last stay undrawable.
			float[] arrXTime = detDataP3.SchwellwertX_positiv;
			float[] arrYFF = detDataP3.SchwellwertY_positiv;
			if (bNeg)
			{
				arrXTime = detDataP3.SchwellwertX_negativ;
				arrYFF = detDataP3.SchwellwertY_negativ;
			}

			int alt = 0;
			int k = 1;
			if (detDataP3.AnzahlWerte > 0)
			{
				for (int j = 0; j < maxMp; j++)
				{
					double aktX = j * schritt + aktstart + xOffset;
					if (k < arrXTime.Length)
					{
						// k only moves forward because aktX grows with j, so the whole scan is
						// linear in the number of points.
						while (arrXTime[k] * 1000 < aktX)
						{
							k++;
							if (k == arrXTime.Length)
							{
								break;
							}
						}
					}
					alt = k - 1;
					if ((arrXTime[0]*1000 <= aktX) && (k < arrXTime.Length))
					{
						yvalue =arrYFF[alt] + (arrYFF[k] - arrYFF[alt]) * (aktX - arrXTime[alt]*1000d) / ((arrXTime[k]*1000d) - (arrXTime[alt]*1000d));
						aktkurvedB[j] = yvalue;
						aktkurvedBStatus[j] = true;
					}
				}
			}
			valid = true;
		}

		/// <summary>
		/// Constructor for SIL2 function test curve on P3
		/// </summary>
		public Curve(CurveDataP3 functionTestCurve, SilFunctionTestDataPart functionTestData, Axis xax, Axis yax, Rectangle graphArea)
		{
			cdata = null;
			edata = null;
			detDataP3 = null;
			edataP3 = null;

			cdataP3 = functionTestCurve;

			this.xax = xax;
			this.yax = yax;
			this.graphArea = graphArea;

			valid = false;

			//---------------------------------------Initialisierungen
			aktkurvedB = new double[maxMp];
			aktkurveCol = new int[maxMp];
			aktkurvedBStatus = new bool[maxMp];

			double spanne = cdataP3.XScale * 1000;
			double schritt = (xax.Max - xax.Min) * 1000 / maxMp;
			double aktstart = xax.Min * 1000;

			// Sorgt dafür, dass eine leere oder doppelte Messkurve ignoriert wird um eine Exception zu verhindern
			if (spanne == 0)
				return;

			xOffset = functionTestData.XOffset * 1000;
			double yvalue = 0;
			short[] workarray = cdataP3.CurveData ?? new short[0];
			double[] doublearray = new double[workarray.Length];
			for (int h = 0; h < workarray.Length; h++)
			{
				doublearray[h] = (workarray[h] * cdataP3.YScale) + functionTestData.YOffset;
			}

			for (int j = 0; j < maxMp; j++)
			{
				if (cdataP3.CurveData != null)
				{
					if (curveYval((double)(j * schritt + aktstart + xOffset), doublearray, spanne, out yvalue))
					{
						if (aktkurvedB[j] < yvalue || yax is YVoltAxis)
						{
							aktkurvedB[j] = yvalue;
						}
						aktkurvedBStatus[j] = true;
					}
					else
					{
						// Grid points before time zero hold the first sample, so the curve starts
						// at the left edge.
						if (j*schritt + aktstart + xOffset < 0)
						{
							aktkurvedB[j] = doublearray[0];
							aktkurvedBStatus[j] = true; 
						}
					}
				}
			}
			valid = true;

		}


		public void Draw(Graphics gr)
		{
			//Burnin-Schutz:
			//wenn die Kurve 0 ist, die Y-Achse dunkler machen

			bool state = false;
			// Walks back from the end and hides the trailing run of zero values. Everything from
			// the last non-zero point backwards keeps its flag.
			for (int i = aktkurvedB.Length - 1; i >= 0; i--)
			{
				if (state == false)
				{
					if (aktkurvedB[i] == 0)
						aktkurvedBStatus[i] &= state;
					else
						state = true;
				}
				else //state==true -> Y-Achsen wieder zeichnen
					aktkurvedBStatus[i] &= state;
			}

			DrawCurve(gr);
		}

		protected void DrawCurve(Graphics gr)
		{
			if (!valid)
				return;

			bool bDrawHoriz = true;
			bool bDrawVert = true;

			double yskale = yax.Max - yax.Min;
			double xskale = xax.Max - xax.Min;

			int x2, y1, y2, yRaw;
			int drawaltX, drawaltY;
			drawaltX = 0;
			// Pixel height above the bottom edge; it can be negative or exceed the area height.
			drawaltY = (int)((aktkurvedB[0] - yax.Min) * graphArea.Height / yskale);
			bool lastValueStatus;
			lastValueStatus = aktkurvedBStatus[0];

			Pen mypen = new Pen(Color.Red);
			Pen mypenMP = new Pen(Color.Green, 2);
			if (HoldCurve)
			{
				mypen = new Pen(Color.Orange);
				mypenMP = new Pen(Color.DarkSeaGreen, 2);
			}

			int frametype = 0;
			if (cdata != null)
				frametype = (int)cdata.CurveType;
			if (cdataP3 != null)
				frametype = (int)cdataP3.CurveType;
			if (detDataP3 != null)
			{
				// Detection curves have no type field; this value lies outside the other case
				// labels and selects the brown pen.
				frametype = 268435456;
			}

			switch (frametype)
			{
				case 1:	//class_1_FT
				case 18:	//voltage
					if (bDrawVolt)
					{
						mypen = new Pen(Color.Green);
						if (HoldCurve)
							mypen = new Pen(Color.DarkSeaGreen);
					}
					else
					{
						mypen = new Pen(Color.Black);
						if (HoldCurve)
							mypen = new Pen(Color.Gray);
					}
					break;


				case 3:	//class_3_FT
				case 22:	//speed
					mypen = new Pen(Color.Black);
					if (HoldCurve)
						mypen = new Pen(Color.Gray);
					break;

				case 0:	//class_0_FT
				case 17:	//reference_echo
					mypen = new Pen(Color.Red);
					if (HoldCurve)
						mypen = new Pen(Color.Orange);
					break;

				case 2:	//class_2_FT
				case 19:	//flex_level
				case 21:	//void_level(blue pen)
					mypen = new Pen(Color.Blue);
					if (HoldCurve)
						mypen = new Pen(Color.DodgerBlue);
					break;

				case 16:	//interferance_echo
					mypen = new Pen(Color.Green);
					if (HoldCurve)
						mypen = new Pen(Color.DarkSeaGreen);
					break;
					
				case 20: //pressure
					mypen = new Pen(Color.Coral);
					break;

				case 23: //temperature
					mypen = new Pen(Color.Goldenrod);
					break;

				case 268435456: //Flex-Kurve
					mypen = new Pen(Color.Brown);
					if (HoldCurve)
						mypen = new Pen(Color.RosyBrown);
					break;
			}

			bool somewhereMiddle = false;
			bool firstValue = true;

			// Starts at 1 because point 0 only seeds the previous position.
			for (int i = 1; i < maxMp; i++)
			{
				bool drawBox = false;
				if (aktkurvedBStatus[i])
				{
					bDrawHoriz = true;
					bDrawVert = true;

					x2 = graphArea.Width * i / maxMp;
					yRaw = (int)((aktkurvedB[i] - yax.Min) * graphArea.Height / yskale);	//yRaw kann Neg. sein
					y2 = yRaw;

					y1 = drawaltY;

					// Clamps the previous point to the area; a clamped start also suppresses the
					// marker.
					if (drawaltY < 0)	//Hier wird overscan (unter Minimum der Y-Achse) nach 0 geswitched
					{
						y1 = 0;
						bDrawHoriz = false;
					}
					if (drawaltY > graphArea.Height)	//Hier wird overscan (Über Maximum der Y-Achse) nach 0 geswitched
					{
						y1 = graphArea.Height;
						bDrawHoriz = false;
					}

					if (y2 < 0)	//Bei über und unterscan wird nur bis zur Achse gezeichnet
					{
						y2 = 0;
						bDrawVert = false;
					}
					if (y2 > graphArea.Height)	//Hier wird overscan (Über Maximum der Y-Achse) nach 0 geswitched
					{
						y2 = graphArea.Height;
						bDrawVert = false;
					}

					Pen curPen = mypen;
					if (bDrawVert || bDrawHoriz)
						switch (aktkurveCol[i])
						{
							// On entering an echo region, a marker goes at the region start,
							// unless that point was clipped or is the first one.
							case 1:
								if (somewhereMiddle == false)
								{
									somewhereMiddle = true;
									if (bDrawHoriz == false || i == 1)
									{
										drawBox = false;
									}
									else
									{
										drawBox = true;
									}
								}
								curPen = mypenMP;
								break;
							case 2:
								break;
							default:
								// On leaving an echo region, a marker goes at its last point.
								if (somewhereMiddle == true)
								{
									if (bDrawHoriz == false)
									{
										drawBox = false;
									}
									else
									{
										drawBox = true;
									}
									somewhereMiddle = false;
								}
								break;
						}

					// Only point 0's flag is read here. After the first drawable point, each
					// segment joins the previous drawable point, bridging undrawable gaps.
					if (lastValueStatus || firstValue == false)
					{
						if (drawaltX != x2 || drawaltY != yRaw)
						{
							Point diagramposHoriz = new Point(graphArea.Left, graphArea.Bottom);
							diagramposHoriz.Offset(drawaltX, -y1);
							Point diagramposHorizLast = new Point(graphArea.Left, graphArea.Bottom);
							diagramposHorizLast.Offset(x2, -y2);
							gr.DrawLine(curPen, diagramposHoriz, diagramposHorizLast);
						}

						if (drawBox)
						{
							// The marker is centred on the previous point, a 4x4 px red dot.
							gr.DrawEllipse(new Pen(Color.Red), new Rectangle(graphArea.Left + drawaltX - 2, graphArea.Bottom - y1 - 2, 4, 4));
							gr.FillEllipse(new SolidBrush(Color.Red), new Rectangle(graphArea.Left + drawaltX - 2, graphArea.Bottom - y1 - 2, 4, 4));
							drawBox = false;
						}
					}

					drawaltX = x2;
					drawaltY = yRaw;
					firstValue = false;
				}

			}
		}

		private bool curveYval(double xVal, short[] aktarrayInt, double spanne, out double ypos)
		{
			//macht die aktuelle Kurve auf, teilt sie in einzelne Schritte auf deren Länge vom Divisor abhängt
			//gibt für den angegebenen X-Wert den entsprechenden Y-Wert (interpoliert) für die im Parameter
			//angegebene Kurve zurück.

			double divis = spanne;

			int erstesElement = 0;
			int zweitesElement = 0;

			// Index of the sample at or before xVal. Example: spanne 2 and x 5 give index 2,
			// halfway to index 3. A negative x down to -spanne truncates to 0 and is still
			// accepted.
			erstesElement = (int)(xVal / divis);
			if (erstesElement >= aktarrayInt.Length - 1 || erstesElement < 0)
			//wenn Echoober- Echountergrenze mit der Kurve nichts zu tun hat. Speicher ist komplett leer
			{
				ypos = 0;
				return false;
			}
			//Momentane Werte für X1 und X2
			zweitesElement = erstesElement + 1;
			ypos = aktarrayInt[erstesElement] + ((aktarrayInt[zweitesElement] - aktarrayInt[erstesElement]) * (xVal - (erstesElement * divis)) / ((zweitesElement * divis) - (erstesElement * divis)));
			return true;

		}

		private bool curveYval(double xVal, double[] aktarray, double spanne, out double ypos)
		{
			//macht die aktuelle Kurve auf, teilt sie in einzelne Schritte auf deren Länge vom Divisor abhängt
			//gibt für den angegebenen X-Wert den entsprechenden Y-Wert (interpoliert) für die im Parameter
			//angegebene Kurve zurück.

			double divis = spanne;

			int first = 0;
			int second = 0;

			first = (int)(xVal / divis);
			if (first >= aktarray.Length - 1 || first < 0)
			//wenn Echoober- Echountergrenze mit der Kurve nichts zu tun hat. Speicher ist komplett leer
			{
				ypos = 0;
				return false;
			}
			//Momentane Werte für X1 und X2
			second = first + 1;
			ypos = aktarray[first] + (aktarray[second] - aktarray[first]) * (xVal - (first * divis)) / ((second * divis) - (first * divis));
			return true;
		}


		private void insertEchos()
		{
			if (edata == null && edataP3 == null)
				return;
			
			int echoarraylen = 0;
			bool useEK = false;
			bool useP3 = false;

			if (edata != null)
			{
				if (edata.EchoDatenEK == null)
					return;
				echoarraylen = edata.EchoDatenEK.Length;
				useEK = true;
			}

			if (edataP3 != null)
			{
				if (edataP3.EchoDatenP3 == null)
					return;
				echoarraylen = edataP3.EchoDatenP3.Length;
				useP3 = true;
			}

			double zeitstart = xax.Min * 1000;

			for (int i = 0; i < echoarraylen; i++)
			{
				double echoStart = 0;
				double echoEnd = 0;
				double schritt = (xax.Max - xax.Min) * 1000 / maxMp;
				if (useEK)
				{
					if (edata.EchoDatenEK[i] == null)
						continue;
					// These positions are scaled by 10, while P3 data below is scaled by 1000.
					echoStart = edata.EchoDatenEK[i].Anfang * 10;
					echoEnd = (edata.EchoDatenEK[i].Anfang + edata.EchoDatenEK[i].Laenge) * 10;
				}
				else if (useP3)
				{
					if (edataP3.EchoDatenP3[i] == null)
						continue;

					// On a volt axis, difference-baseline echoes without positive amplitude are
					// not marked.
					if (yax is YVoltAxis && edataP3.EchoDatenP3[i].Amplitude <= 0 && cdataP3.CurveType == CurveDataP3.CurveTypesP3.differenceBaseline)
							continue;
					echoStart = edataP3.EchoDatenP3[i].Anfang * 1000;
					echoEnd = (edataP3.EchoDatenP3[i].Anfang + edataP3.EchoDatenP3[i].Laenge) * 1000;
				}

				// Converts echo times into grid indices relative to the axis start.
				int start = (int)((echoStart - zeitstart) / schritt);
				int end = (int)((echoEnd - zeitstart) / schritt);

				if (start < 0)
					start = 0;
				// An end before the axis start makes the marking loop empty.
				if (end < 0)
					end = -1;

				for (int j = start; j <= end; j++)
				{
					if (j >= maxMp)
						break;
					aktkurveCol[j] = 1;
				}

				// Both region boundaries are reset to 0. The marked run then lies strictly inside,
				// which gives DrawCurve its entry and exit transitions.
				if (end < maxMp && start < maxMp)
				{
					if (start < 1)
						aktkurveCol[0] = 0;
					else
						aktkurveCol[start] = 0;
					
					if (end <= 0)
						aktkurveCol[0] = 0;
					else
					{
						aktkurveCol[end] = 0;
					}
				}

			}
		}



		public void DrawVolt(Graphics gr, double spgOffset)
		{
			bDrawVolt = true;
			//Burnin-Schutz:
			//wenn die Kurve 0 ist, die Y-Achse dunkler machen
			bool state = false;
			for (int i = aktkurvedB.Length - 1; i >= 0; i--)
			{
				if (state == false)
				{
					if (aktkurvedB[i] != 0)
						state = true;
					aktkurvedBStatus[i] &= state;
				}
				else //state==true -> Y-Achsen wieder zeichnen
					aktkurvedBStatus[i] &= state;
				//Wert 12 bit/+-2.048 V
				//4096 -> 0-4095
				//Opamp Output(2) = Input - Offset
				aktkurvedB[i] = aktkurvedB[i] / 4096 * 2 - spgOffset;
			}
			DrawCurve(gr);
		}

		/// <summary>
		/// Calculates and draws voltage curve for 5x Flex LPR.
		/// </summary>
		public void DrawVoltFlex5x(Graphics gr)
		{
			this.bDrawVolt = true;
			//Burnin-Schutz:
			//wenn die Kurve 0 ist, die Y-Achse dunkler machen
			bool state = false;
			for (int i = aktkurvedB.Length - 1; i >= 0; i--)
			{
				if (state == false)
				{
					if (aktkurvedB[i] != 0)
						state = true;
					aktkurvedBStatus[i] &= state;
				}
				else //state==true -> Y-Achsen wieder zeichnen
					aktkurvedBStatus[i] &= state;
				//For Flex values as an adc value is passed from the device.
				//this is VDD_BoardREF - V_DAC(Output_Stage_1)
				//VDD_BoardREF = VDD_Analog_F30x / 2
				//VDD_Analog_F30x = 3.0 V
				//V_DAC(Output_Stage_1) = 12-Bit decoded value / 4095 * 3.0 V
				//so for the output curve the equation is:
				//((3.0 V / 2) - ((12-Bit decoded value / 4095) * 3.0 V)) = adcValue all in V
				//or with 12-Bit decoded value = 4096:
				// = ((3.0 V / 2) - (1.0 V)) = adcValue all in V
				//with optional addition of (0.25 V * 2) because of level shifter amplifyer
				// = ((3.0 V / 2) - ((12-Bit decoded value / 4096) * 3.0 V) + ((0.25 V * 2))) = adcValue all in V
				// = ((3.0 V / 2) - ((12-Bit decoded value / 4096) * 3.0 V) + (0.5 V)) = adcValue all in V sum of majority terms = factor 2 - 1
				aktkurvedB[i] = aktkurvedB[i] / 4096 * 3 - 1;
			}
			DrawCurve(gr);
		}

		public void DrawLogEk(Graphics gr)
		{
			//Burnin-Schutz:
			//wenn die Kurve 0 ist, die Y-Achse dunkler machen
			bool state = false;
			for (int i = aktkurvedB.Length - 1; i >= 0; i--)
			{
				if (state == false)
				{
					if (aktkurvedB[i] != 0)
						state = true;
					aktkurvedBStatus[i] &= state;
				}
				else //state==true -> Y-Achsen wieder zeichnen
					aktkurvedBStatus[i] &= state;
				//Wert8bit 120dbV
				//256 -> 0-255
				aktkurvedB[i] = aktkurvedB[i] * 120 / 256;
			}
			DrawCurve(gr);
		}

		private void insertStEchos()
		{
			if (edata == null)
				return;

			double zeitstart = xax.Min * 1000;
			for (int i = 0; i < edata.EchoDatenSE.Length; i++)
			{
				double ypos = 0;
				double echoamp = edata.EchoDatenSE[i].Amp;
				double schritt = (xax.Max - xax.Min) * 1000 / maxMp;
				double echoStart = edata.EchoDatenSE[i].Anfang * 10;
				double echoEnd = edata.EchoDatenSE[i].Ende * 10;

				int start = (int)((echoStart - zeitstart) / schritt);
				int end = (int)((echoEnd - zeitstart) / schritt);

				// Slopes are divided by 1000 to match the ×1000 time scale.
				double steigungA = StoerechoSteigungAnfang / 1000;
				double steigungE = StoerechoSteigungEnde / 1000;

				if (echoStart <= echoEnd)
				{
					int yposA = 0;
					int yposE = 0;

					// Length of the rising and falling ramps in grid points. Example: amp 40,
					// slope 0.02 and schritt 2 give 1000 points. A zero slope means no ramp.
					if (steigungA != 0)
						yposA = (int)(echoamp / steigungA / schritt);
					if (steigungE != 0)
						yposE = (int)(echoamp / steigungE / schritt);

					//Für die Beschreibung des Imitationsechos werden die maximalen Ausdehnungen um 
					//vorwärts und rückwärts ausgerechnet. Das Maximum ist bei Ende Beginn+Amplitude/Startsteigung
					//für den Startverlauf und Ende + Amplitude/Endsteigung für den Endverlauf.
					for (int j = start - yposA; j < end + yposE; j++)
					{
						if (j >= maxMp)
							break;
						if (j < 0)
							continue;
						//Aktuellen Y Wert für den Echovorlauf berechnen
						if (j < start)
							ypos = (j - (start - yposA)) * steigungA * schritt;
						else if (j > end)
							ypos = (end + yposE - j) * steigungE * schritt;
						else
							ypos = edata.EchoDatenSE[i].Amp;
						// Keeps the larger value, so overlapping echoes show their combined
						// envelope.
						if (ypos > aktkurvedB[j])
							aktkurvedB[j] = ypos;
					}
				}
			}
		}

	}
}
