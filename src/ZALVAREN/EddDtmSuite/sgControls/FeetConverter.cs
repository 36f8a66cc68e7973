using System;

namespace ZALVAREN.EddDtmSuite.sgControls
{
	/**++
		Description:

		Tools used for easier conversion from feets represented as a double
		into feet (int), inch (int) and inch/16 (int).
		Remark: The whole feet value would be -1 to indicate a negative feet value
	--*/
	public class FeetConverter
	{
		public FeetConverter()
		{
		}

		/*++
			Description:
				Converts a feet value (int), an inch (int), an inch/16 (int) to
				a double representation in feet.
		--*/
		public static double MergeFeet(int feet, int inch, int inch16)
		{
            // The sign comes from feet; when feet is 0, a negative inch and inch16 carry it.
            // Otherwise inch and inch16 add to the magnitude. For
            // example, (-1, 6, 8) gives -(1 + 6.5/12) = -1.5417.
            double sign = feet < 0 ? -1.0 : 1.0;   
            return ((double)sign * (Math.Abs(feet) + (inch + inch16 / 16.0) / 12.0));
		}

		/*++
			Description:
				Converts a feet value (double) into the representatoin of feet (int), inch (int), inch/16 (int)
		--*/
		public static void SplitFeet(double inFeet, ref int outFeet, ref int outInch, ref int outInch16)
		{
			int sign = inFeet < 0 ? -1 : 1; 
            
            inFeet = Math.Abs(inFeet);
            outFeet = (int)(Math.Floor(inFeet));
			double temp = (inFeet-outFeet)*12;
			outInch = (int)(Math.Floor(temp));
			// Rounds to the nearest sixteenth. Carries follow: 2.999 gives 11.988 in, which makes
			// 16 sixteenths, then 12 inches, ending as 3 ft 0 in 0.
			outInch16 = (int)((temp-outInch)*16+0.5);
			if(outInch16== 16)
			{
				outInch = outInch + 1;
				outInch16 = 0;
			}
			if(outInch == 12)
			{
				outFeet = outFeet + 1;
				outInch = 0;
			}
            outFeet = outFeet * sign;
            if(outFeet == 0 && sign < 0)
            {
                outInch = -outInch;
                outInch16 = -outInch16;
            }
		}
	}
}
