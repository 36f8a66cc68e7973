/*
 * Lays out the horizontal time axis, whose range arrives as OLE Automation dates: the range is
 * widened to a minimum span, then a tick interval and date/time format are chosen from the zoomed
 * span. Ticks start at the first interval multiple since midnight, and only every 1st, 2nd, 4th...
 * tick is labelled so labels fit at the measured text width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	public class TrendXAxis : TrendAxis
	{
		public TrendXAxis()
		{
			orientation = 0; // horizontal
		}

		public override void Initialize(double min, double max, Rectangle graphArea, double zoomfactor)
		{
			this.min = min;
			this.max = max;
			this.graphArea = graphArea;

			DateTime minDate = DateTime.FromOADate(min);
			DateTime maxDate = DateTime.FromOADate(max);

			TimeSpan diff = maxDate - minDate;
            // Adding one second keeps equal min and max from giving a zero span.
            TimeSpan addTimeForProTracToZero = new TimeSpan(0, 0, 1);
            diff = diff.Add(addTimeForProTracToZero);
			// if the range is less than 10 seconds, extend the range to 10 seconds
			if (diff < new TimeSpan(0, 0, (int)(10 * zoomfactor)))
			{
				minDate = maxDate.AddSeconds(-10 * zoomfactor);
				this.min = minDate.ToOADate();
				diff = maxDate - minDate;
			}
			

			if (zoomfactor != 1)
			{
				// Zooming shrinks the span used to pick ticks, giving finer ticks; the pixel scale
				// below still uses the unzoomed span.
				double secs = diff.TotalSeconds / zoomfactor;
				diff = TimeSpan.FromSeconds(secs);
			}
			
			// Each later, smaller test overrides the earlier ones. Example: a 3-hour span ends at
			// 10-minute ticks with format "t".
			string format = "d";
			TimeSpan step = new TimeSpan(1, 0, 0, 0); // 1 day
			if (diff.TotalDays < 10)
			{
				step = new TimeSpan(0, 12, 0, 0); // 12 hours
				format = "g";
			}
			if (diff.TotalDays < 5)
			{
				step = new TimeSpan(0, 6, 0, 0); // 6 hours
			}
			if (diff.TotalDays < 2)
			{
				step = new TimeSpan(0, 3, 0, 0); // 3 hours
			}
			if (diff.TotalHours < 20)
			{
				step = new TimeSpan(0, 1, 0, 0); // 1 hour
			}
			if (diff.TotalHours < 10)
			{
				step = new TimeSpan(0, 0, 30, 0); // 1/2 hour
				format = "t";
			}
			if (diff.TotalHours < 5)
			{
				step = new TimeSpan(0, 0, 15, 0); // 1/4 hour
			}
			if (diff.TotalMinutes < 200)
			{
				step = new TimeSpan(0, 0, 10, 0); // 10 min
			}
			if (diff.TotalMinutes < 100)
			{
				step = new TimeSpan(0, 0, 5, 0); // 5 min
			}
			if (diff.TotalMinutes < 20)
			{
				step = new TimeSpan(0, 0, 1, 0); // 1 min
			}
			if (diff.TotalMinutes < 10)
			{
				step = new TimeSpan(0, 0, 0, 30); // 30 secs
				format = "T";
			}
			if (diff.TotalMinutes < 5)
			{
				step = new TimeSpan(0, 0, 0, 15); // 15 secs
			}
			if (diff.TotalSeconds < 200)
			{
				step = new TimeSpan(0, 0, 0, 10); // 10 secs
			}
			if (diff.TotalSeconds < 100)
			{
				step = new TimeSpan(0, 0, 0, 5); // 5 secs
			}
			if (diff.TotalSeconds < 20)
			{
				step = new TimeSpan(0, 0, 0, 1); // 1 secs
			}

			// find first "round" time
			TimeSpan time = minDate.TimeOfDay;
			TimeSpan timerest = minDate.TimeOfDay;
			// Subtracts the interval from the time of day until it reaches zero or below; minDate
			// minus that rest is the first interval multiple at or after minDate. Example: 10:07
			// with 10 minutes gives 10:10.
			while (timerest > new TimeSpan(0))
			{
				time = timerest;
				timerest = timerest.Subtract(step);
			}
			DateTime date = minDate.Subtract(timerest);
			// now calculate steps
			this.pixelPerUnit = graphArea.Width / ((maxDate - minDate).TotalSeconds + 1);
			this.steps.Clear();
			Graphics gr = Graphics.FromImage(new Bitmap(1, 1));
			// A sample date formatted like the labels gives the label width that must fit.
			DateTime estDate = new DateTime(8888, 8, 8, 8, 8, 8);
			string estStr = estDate.ToString(format);
			SizeF measureSize = gr.MeasureString(estStr, fnt);
			float textWidth = measureSize.Width + 1.0f;

			// mul doubles until mul intervals are wider than a label, capped at 1024.
			int mul = 1;
			while (textWidth >= step.TotalSeconds*this.pixelPerUnit*mul)
			{
				mul *= 2;
				if (mul >= 1024)
					break;
			}

			// Counting ticks from midnight makes the labelled ones fixed multiples of mul within
			// the day. Example: 10-minute ticks from 10:10 start at 61, so with mul 2 the 10:20
			// tick is the first labelled.
			int stepNr = (int)(date.TimeOfDay.TotalSeconds / step.TotalSeconds + 0.5);
			for (DateTime act = date; act <= maxDate; act += step)
			{
				TrendAxisStep step1 = new TrendAxisStep();
				this.steps.Add(step1);
				step1.val = act.ToOADate();
				if (stepNr % mul==0)
					step1.text = act.ToString(format);
				else
					step1.text = "";
				step1.pos = this.PixelPos(act.ToOADate());
				stepNr++;
			}
		}
	}
}
