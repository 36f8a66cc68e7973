/*
 * Lays out vertical axes: TrendYAxis picks a tick interval of 1, 2 or 5 times a power of ten for
 * about ten ticks and a matching number format, while TrendRelaisAxis fixes the axis to two
 * states, labels 0 and 1 with off and on (or open and closed) texts and snaps every value onto one
 * of them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	public class TrendYAxis : TrendAxis
	{
		public TrendYAxis()
		{
			orientation = 1; // vertical
		}

		public override void Initialize(double min, double max, Rectangle graphArea, double zoomfactor)
		{
			this.min = min;
			this.max = max;
			this.graphArea = graphArea;
			string format = "0";

            // A range below 0.001 is widened downwards so step and scale stay finite; only the
            // local min changes, this.min keeps the value passed in.
            if (zoomfactor == 1 || max <= min)
                if(max < min + 0.001)
                    min = max-0.001;


			// Example: range 0 to 0.37 at zoom 1 gives 0.037, power -2 and mantissa 3.7, so the
			// step becomes 0.05 with format "0.00".
			double step = Math.Round((max - min) / 10 / zoomfactor, 6);
			double logValue = Math.Log10(step);
			double logBase = Math.Floor(logValue);
			int reachedMaxLogBase = (int)logBase;
			double realStep = Math.Pow(10, logValue - logBase);

            // Steps below 0.001 are raised to 0.001.
            if (reachedMaxLogBase <= -4)
            {
                reachedMaxLogBase = -3;
                realStep = 1;
            }
            if (realStep <= 1)
				step = Math.Pow(10, reachedMaxLogBase) * 1; // step width := 1.0 * step
			else if (realStep <= 2)
				step = Math.Pow(10, reachedMaxLogBase) * 2; // step width := 2.0 * step
			else if (realStep <= 5)
				step = Math.Pow(10, reachedMaxLogBase) * 5; // step width := 5.0 * step
			else 
				step = Math.Pow(10, reachedMaxLogBase) * 10; // step width := 10.0 * step


			if (reachedMaxLogBase <= 0)
				format = "0." + new String('0', -reachedMaxLogBase); 
			else if (reachedMaxLogBase >= 6)
				format = "0e0"; 
			else
				format = "0";

			// beg is the distance from min up to the first multiple of step. Example: min 3, step
			// 5 gives 2, first tick 5; min -3 gives 3, first tick 0.
			double corrMin = min / step;
			double calcMin = (corrMin - (int)corrMin) * step;
			double beg = 0;
			if (corrMin > 0)
				beg = step - calcMin;
			else
				beg = -calcMin;
			if (beg == step)
				beg = 0;
			this.pixelPerUnit = graphArea.Height / (max - min);
			this.steps.Clear();
			int dummy = 0;
			// Doubles the step, at most 11 times, until ticks are at least 10 pixels apart; beg
			// was computed from the undoubled step.
			while (this.PixelPos(step) - this.PixelPos(0) < 10)
			{
				step = step * 2;
				if (dummy++ >= 10)
					break;
			}
			for (double val = min + beg; val <= max; val += step)
			{
				TrendAxisStep step1 = new TrendAxisStep();
				this.steps.Add(step1);
				step1.val = val;
				step1.text = val.ToString(format);
				step1.pos = this.PixelPos(val);
			}

		}

	}

	public class TrendRelaisAxis : TrendYAxis
	{
		public String OnText {get; private set;}
		public String OffText { get; private set; }

		/// <summary>
		/// UseOpenClosedText selects the open and closed texts and vertical labels instead of on
		/// and off.
		/// </summary>
		public TrendRelaisAxis(bool UseOpenClosedText = false)
		{
			OffText = UseOpenClosedText ? sOpenText : sOffText;
			OnText = UseOpenClosedText ? sClosedText : sOnText;
            bVerticalText = UseOpenClosedText;
		}

		/// <summary>
		/// Always spans -0.1 to 1.1 whatever range is passed, and always turns on vertical text.
		/// </summary>
		public override void Initialize(double min, double max, Rectangle graphArea, double zoomfactor)
		{
			// Initialisiere Achse bis auf ...
			this.min = min = -0.1;
			this.max = max = 1.1;
			this.graphArea = graphArea;
			bVerticalText = true;

			this.pixelPerUnit = graphArea.Height / (max - min);
			this.steps.Clear();
			TrendAxisStep step1;
			step1 = new TrendAxisStep();
			this.steps.Add(step1);
			step1.val = 0;
			step1.text = OffText;
			step1.pos = this.PixelPos(0);
			step1 = new TrendAxisStep();
			this.steps.Add(step1);
			step1.val = 1;
			step1.text = OnText;
			step1.pos = this.PixelPos(1);
		}

		override public int PixelPos(double val)
		{
			// Any value above 0.01 is drawn at the on level, everything else at the off level.
			if (val > 0.01)
				val = 1;
			else
				val = 0;
			return base.PixelPos(val);
		}
	}
}
