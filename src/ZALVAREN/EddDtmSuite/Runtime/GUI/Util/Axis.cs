using System;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Achsenklasse für Datenvisualisierung
	/// </summary>
	/// <remarks>
	/// Die Achsenbeschriftung wird immer parallel zur Achse aufgetragen, 
	/// die Möglichkeit schräger Achsen wird nicht unterstützt. 
	/// Das graphische Aufbereiten der Daten (zeitspeicher) erfordert, dass Wertepaar (xval,yval) auf Kartesischen Pixel(x,y) umgerechnet werden muss.
	/// Durch die Klasse Axis wird die grafische Darstellung der Achse von der inneren Funktion getrennt.
	/// </remarks>
	public abstract class Axis
	{
		/// <summary>
		/// Scale start in axis units; PixelPos and each step position are measured from this value.
		/// </summary>
		protected double min;							//berechneter minimalWert für die Skala entsprechend der Zeitpunkte
		protected double max;							//Wie Minimalwert aber Maximalwert der Skala
		protected int startPos;							//Pixelposition der Skala
		protected AxisStep[] steps;						//Array von AxisSteps, z.B. Hauptstriche,AchsenBeschriftung
		/// <summary>
		/// Selects the branch in Draw: 1 lays ticks upward from the bottom edge, anything else lays
		/// them rightward from the left edge.
		/// </summary>
		protected int orientation;						//1 = vertikale Y Achse 0 = horizontale X Achse
		protected Rectangle graphArea;					//Bereich für die Grafik
		protected double pixelPerUnit;					//Anzahl der Pixel die einem Wert entsprechen
		protected bool b2ndAxie;						//Grid,Text f. rechte Y Achse ausblenden
		protected int textOffset;						//verschiebt Text zzgl. Offset

		/// <summary>
		/// Funktion für die Initialisierung der Fensterskalierung für Graphen
		/// </summary>
		/// <param name="min"> Beginn der Anzeige in ms</param>
		/// <param name="max"> Ende der Anzeige in ms</param>
		/// <param name="graphArea"> Größe des Graphikbereiches</param>
		/// <param name="zoomfactor"> Skalierungsfaktor der Graphik</param>
		/// <param name="showUnit">gewünschte Wertedarstellung der jweilig anderen Achie</param>
		public abstract void Initialize(Double min, Double max, Rectangle graphArea, Double zoomfactor, int showUnit);
		/// <summary>
		/// Default-Konstruktor
		/// </summary>
		public Axis()
		{
			// An empty step array makes Draw a no-op until Initialize has run.
			steps = new AxisStep[0];
			min = 0;
			max = 0;
			startPos = 0;
			pixelPerUnit = 0;
			orientation = 0;
			// A 1x1 area keeps pixel arithmetic finite before Initialize supplies the real area.
			graphArea = new Rectangle(0, 0, 1, 1);
			b2ndAxie = false;
			textOffset = 0;

		}

		public double Min { get {return min;} set {min = value;} }
		public double Max { get { return max; } set { max = value; } }
		public int TextOffset { get { return textOffset; } set { textOffset=value; } }

		/// <summary>
		/// Funktion setzt Verhältnis Darstellungsbereich und fragt umzurechnenden Wert.
		/// </summary>
		public virtual void Initialize(Double min, Double max, Rectangle graphArea) {
			// A zoom factor of 1 means the scale width equals max minus min.
			Initialize(min, max, graphArea, 1);
		}

		/// <summary>
		/// Funktion für die Initialisierung der Fensterskalierung für Graphen
		/// </summary>
		/// <param name="min"> Beginn der Anzeige in ms</param>
		/// <param name="max"> Ende der Anzeige in ms</param>
		/// <param name="graphArea"> Größe des Graphikbereiches</param>
		/// <param name="zoomfactor"> Skalierungsfaktor der Graphik</param>
		public virtual void Initialize(Double min, Double max, Rectangle graphArea, Double zoomfactor) { 
			// Unit code 45 is the base unit that the X axis converts from and back to.
			Initialize(min, max, graphArea, zoomfactor, 45); }

		/// <summary>
		/// Funktion die die Achse zeichnet
		/// </summary>
		public void Draw(Graphics gr)
		{
			Draw(gr, true, true);
		}


		/// <summary>
		/// Funktion die die Achse zeichnet
		/// </summary>
		/// <param name="gr">Draw-Object in welches gezeichnet werden soll</param>
		/// <param name="bDrawGrid">Grid soll eingezeichnet werden</param>
		/// <param name="bDrawAxiesText">Achsenbeschriftung soll angezeigt werden</param>
		public void Draw(Graphics gr, Boolean bDrawGrid, Boolean bDrawAxiesText)
		{
			Pen gridpen = new Pen(Color.LightGray);
			Font textfont = new Font("Arial", 8);
			Brush textbrush = new SolidBrush(Color.Black);
			string sampleString = "X";
			SizeF textsize = gr.MeasureString(sampleString, textfont);
			// Half the text height, used to centre each label vertically on its grid line.
			int gesamtbreite = (int)(textsize.Height / 2); //um den Text zu zentrieren

			//Schleife durch die Achsensteps und zeichnet Teilstriche, Gitter und Beschriftung
			for (int j = 0; j < steps.Length; j++)
			{
				if (orientation == 1) //Vertikale Achse (Hoch und Runter)
				{

					// Vertical steps count upward from the bottom edge, so the offset is negated
					// into screen coordinates.
					Point pos = new Point(graphArea.Left, graphArea.Bottom);
					Point posNext = new Point(graphArea.Right, graphArea.Bottom);

					pos.Offset(0, -steps[j].pos);
					posNext.Offset(0, -steps[j].pos);

					// A second axis only adds labels on the right, so its grid lines are left out
					// and the first axis's lines are not drawn twice.
					if (bDrawGrid && !b2ndAxie)
						gr.DrawLine(gridpen, pos, posNext);

					sampleString = steps[j].text;
					textsize = gr.MeasureString(sampleString, textfont);

					if(bDrawAxiesText){
						// Second-axis labels sit 5 px right of the area; normal labels end 5 px
						// left of it.
						if (b2ndAxie)
							gr.DrawString(sampleString, textfont, textbrush, posNext.X + 5 + textOffset, pos.Y - gesamtbreite - 1);
						else
							gr.DrawString(sampleString, textfont, textbrush, pos.X - textsize.Width - 5 + textOffset, pos.Y - gesamtbreite - 1);
					}
				}
				else //Horizontale Achse (Links und Rechts)
				{
					Point pos = new Point(graphArea.Left, graphArea.Bottom);
					Point posNext = new Point(graphArea.Left, graphArea.Top);

					pos.Offset(steps[j].pos, 0);
					posNext.Offset(steps[j].pos, 0);

					if (bDrawGrid)
						gr.DrawLine(gridpen, pos, posNext);

					sampleString = steps[j].text;
					textsize = gr.MeasureString(sampleString, textfont);
					// Labels are centred horizontally under their tick, 4 px below the bottom
					// edge.
					if (bDrawAxiesText)
						gr.DrawString(sampleString, textfont, textbrush, pos.X - textsize.Width / 2, pos.Y + 4 + textOffset);

				}

			}
		}

		/// <summary>
		/// Rechnet zu der Wert in der Achseneinheit den Pixelwert der Skala aus
		/// </summary>
		/// <param name="val">gegebener Wert</param>
		/// <returns>Pixelposition</returns>
		public int PixelPos(Double val)
		{
			// Linear map over the area width with Left as origin. Example: min 0, max 100, Left
			// 10, Width 500 gives val 20 at pixel 110.
			return (int) ((val - min) / (max - min) * graphArea.Width) + graphArea.Left;
		}

		public bool Is2ndAxie { get { return b2ndAxie; } set { b2ndAxie = value; } }
	}



	public class XAxis : Axis
	{
		public XAxis()
		{
			orientation = 0; // horizontal. Links - oben ist 0;
		}

		public override void Initialize(Double min, Double max, Rectangle graphArea, Double zoomfactor, int showUnit)
		{
			this.graphArea = graphArea;
			this.min = min;
			this.max = max;
			//Ausrechnen der Schritte für die Skala in ms
			if (zoomfactor <= 0.0001)
				zoomfactor = 1;
			// The width is converted from unit 45 into showUnit so that the step size fits the
			// numbers shown in the labels.
			double skalenbreite = DtmLibrary.UnitConversionTable.ConvertUnit((max - min) / zoomfactor, 45, showUnit, null);
			// Widths up to 0.1 are widened to 0.1. This raises only the local max; this.max keeps
			// the caller's value.
			if (skalenbreite <= 0.1)
			{
				max = min + 0.1;
				skalenbreite = max - min;
			}
			// Each later test overrides the earlier ones, so the smallest threshold the width
			// still meets wins. Example: width 300 passes 500 but not 250, giving a step of 50
			// with no decimals.
			double minstepDivisor = 1000;
			string valformat = "0";
			if (skalenbreite <= 5000) { minstepDivisor = 500; }
			if (skalenbreite <= 2500) { minstepDivisor = 200; }
			if (skalenbreite <= 1000) { minstepDivisor = 100; }
			if (skalenbreite <= 500) { minstepDivisor = 50; }
			if (skalenbreite <= 250) { minstepDivisor = 20; }
			if (skalenbreite <= 100) { minstepDivisor = 10; }
			if (skalenbreite <= 50) { minstepDivisor = 5; }
			if (skalenbreite <= 25) { minstepDivisor = 2; }
			if (skalenbreite <= 10) { minstepDivisor = 1; }
			if (skalenbreite <= 5) { minstepDivisor = 0.5; valformat="0.0"; }
			if (skalenbreite <= 2.5) { minstepDivisor = 0.2; valformat="0.0"; }
			if (skalenbreite <= 1) { minstepDivisor = 0.1; valformat="0.0"; }
			if (skalenbreite <= 0.5) { minstepDivisor = 0.05; valformat="0.00"; }
			if (skalenbreite <= 0.25) { minstepDivisor = 0.02; valformat="0.00"; }
			if (skalenbreite <= 0.1) { minstepDivisor = 0.01; valformat="0.00"; }
			// Rounds up to the first whole step at or above min. Example: min 12 and step 5 give
			// 2.4, which becomes index 3 and label 15. For a negative value the cast truncates
			// toward zero, which also rounds up.
			double startVal = DtmLibrary.UnitConversionTable.ConvertUnit(min / minstepDivisor, 45, showUnit, null);
			int startIndex = (int)startVal;

			if (startIndex < startVal) {
				startIndex++;
			}
			double endVal = DtmLibrary.UnitConversionTable.ConvertUnit(max / minstepDivisor, 45, showUnit, null);
			// One past the last step at or below max, so stepcount covers both ends.
			int endIndex = ((int)endVal) + 1;
			int stepcount = endIndex - startIndex;
			int multiplicator = 1;
			// Halves the tick count and doubles the spacing until each gap is at least 25 px.
			// Example: width 300 with 20 steps gives 15 px, then 10 steps at 30 px with
			// multiplicator 2.
			if (graphArea.Width > 0 && stepcount > 1) {
				while (graphArea.Width / stepcount < 25) {
					stepcount /= 2;
					multiplicator *= 2;
					if (stepcount == 1)
						break;
				}
			}

			steps = new AxisStep[stepcount];
			skalenbreite = max - min;
			// Pixels per base unit, using the possibly widened local max.
			pixelPerUnit = graphArea.Width / skalenbreite;
	
			for (int i = 0; i < stepcount; i++) {
				AxisStep step = new AxisStep();
				steps[i] = step;

				// The value is converted back to unit 45 for positioning, while the label text
				// stays in showUnit.
				step.val = DtmLibrary.UnitConversionTable.ConvertUnit(((i * multiplicator) + startIndex) * minstepDivisor, showUnit, 45, null);

				step.text = (((i * multiplicator) + startIndex) * minstepDivisor).ToString(valformat);

				// Pixel offset from the area's left edge; Draw adds graphArea.Left.
				step.pos = (int)(pixelPerUnit * (step.val - this.min));
			}
		}
	}

	public class YAxis : Axis
	{
		public YAxis()
		{
			orientation = 1; // vertikal. Links - unten ist 0;
		}

		public override void Initialize(Double min, Double max, Rectangle graphArea, Double zoomfactor, int showUnit)
		{
			this.graphArea = graphArea;
			this.min = min;
			this.max = max;

			//Ausrechnen der Schritte für die Skala
			if (zoomfactor <= 0.0001)
				zoomfactor = 1;

			// There is no unit conversion here, so showUnit is ignored and labels are in the
			// caller's units.
			double skalenbreite = (max - min) / zoomfactor;
            if (skalenbreite <= 0.1)
            {
                max = min + 0.1;
                skalenbreite = max - min;
            }

			// The same override ladder as XAxis, but with coarser thresholds for amplitude ranges.
			double minstepDivisor = 20;
			string valformat="0";

			if (skalenbreite <= 150) { minstepDivisor = 10; }
			if (skalenbreite <= 70) { minstepDivisor = 5; }
			if (skalenbreite <= 30) { minstepDivisor = 2; }
			if (skalenbreite <= 10) { minstepDivisor = 1; }
			if (skalenbreite <= 5) { minstepDivisor = 0.5; valformat = "0.0"; }
			if (skalenbreite <= 2) { minstepDivisor = 0.2; valformat = "0.0"; }
			if (skalenbreite <= 1) { minstepDivisor = 0.1; valformat = "0.0"; }
			if (skalenbreite <= 0.5) { minstepDivisor = 0.05; valformat = "0.00"; }
			if (skalenbreite <= 0.25) { minstepDivisor = 0.02; valformat = "0.00"; }
			if (skalenbreite <= 0.1) { minstepDivisor = 0.01; valformat = "0.00"; }

			int startIndex = (int)(min / minstepDivisor);
			if (startIndex * minstepDivisor < min) {
				startIndex++;
			}

			int endIndex = ((int)(max / minstepDivisor)) + 1;
			int stepcount = endIndex - startIndex;
			int multiplicator = 1;
			if (graphArea.Height > 0 && stepcount > 1) {
				// Vertical labels need less room than horizontal ones, so the minimum gap is 15
				// px.
				while (graphArea.Height / stepcount < 15) {
					stepcount /= 2;
					multiplicator *= 2;
					if (stepcount == 1)
						break;
				}
			}

			steps = new AxisStep[stepcount];
			skalenbreite = max - min;
			pixelPerUnit = graphArea.Height / skalenbreite;

			for (int i = 0; i < stepcount; i++)
			{
				AxisStep step = new AxisStep();
				steps[i] = step;

				step.val = ((i * multiplicator) + startIndex) * minstepDivisor;
				step.text = step.val.ToString(valformat);

				// Offset upward from the bottom edge; Draw negates it.
				step.pos = (int)(pixelPerUnit * (step.val - this.min)) ;
			}
			
		}
	}
	public class YVoltAxis : Axis
	{
		public YVoltAxis()
		{
			orientation = 1; // vertikal. Links - unten ist 0;
		}

		public override void Initialize(Double min, Double max, Rectangle graphArea, Double zoomfactor, int showUnit)
		{
			this.graphArea = graphArea;
			this.min = min;
			this.max = max;

			//Ausrechnen der Schritte für die Skala
			double skalenbreite = (max - min) / zoomfactor;
			if (zoomfactor <= 0.0001)
				zoomfactor = 1;
			// Volt ranges can be much narrower, so the floor is 0.01 and the ladder goes down to
			// 0.001 with three decimals.
			if (skalenbreite <= 0.01)
			{
				max = min + 0.01;
				skalenbreite = 0.01 / zoomfactor;
			}

			double minstepDivisor = 20;
			string valformat = "0";

			if (skalenbreite <= 100) { minstepDivisor = 10; }
			if (skalenbreite <= 50) { minstepDivisor = 5; }
			if (skalenbreite <= 20) { minstepDivisor = 2; }
			if (skalenbreite <= 10) { minstepDivisor = 1; }
			if (skalenbreite <= 5) { minstepDivisor = 0.5; valformat = "0.0"; }
			if (skalenbreite <= 2) { minstepDivisor = 0.2; valformat = "0.0"; }
			if (skalenbreite <= 1) { minstepDivisor = 0.1; valformat = "0.0"; }
			if (skalenbreite <= 0.5) { minstepDivisor = 0.05; valformat = "0.00"; }
			if (skalenbreite <= 0.2) { minstepDivisor = 0.02; valformat = "0.00"; }
			if (skalenbreite <= 0.1) { minstepDivisor = 0.01; valformat = "0.00"; }
			if (skalenbreite <= 0.05) { minstepDivisor = 0.005; valformat = "0.000"; }
			if (skalenbreite <= 0.02) { minstepDivisor = 0.002; valformat = "0.000"; }
			if (skalenbreite <= 0.01) { minstepDivisor = 0.001; valformat = "0.000"; }

			int startIndex = (int)(min / minstepDivisor);
			if (startIndex * minstepDivisor < min)
			{
				startIndex++;
			}

			int endIndex = ((int)(max / minstepDivisor)) + 1;
			int stepcount = endIndex - startIndex;
			int multiplicator = 1;

			if (graphArea.Height > 0 && stepcount > 1) {
				while (graphArea.Height / stepcount < 15) {
					stepcount /= 2;
					multiplicator *= 2;
					if (stepcount == 1)
						break;
				}
			}

			steps = new AxisStep[stepcount];
			skalenbreite = max - min;
			pixelPerUnit = graphArea.Height / skalenbreite;

			for (int i = 0; i < stepcount; i++)
			{
				AxisStep step = new AxisStep();
				steps[i] = step;

				step.val = ((i * multiplicator) + startIndex) * minstepDivisor;
				step.text = step.val.ToString(valformat);

				step.pos = (int)(pixelPerUnit * (step.val - this.min));
			}

		}
	}



	/// <summary>
	/// One tick: label text, value in axis units, and pixel offset from the left or bottom edge.
	/// </summary>
	public class AxisStep
	{
		public string text;
		public Double val;
		public int pos;
		public AxisStep() { }

	}


}
