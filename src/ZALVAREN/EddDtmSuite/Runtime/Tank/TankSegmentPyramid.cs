/*
 * A pyramid segment is a rectangular frustum with separate X and Y widths at its top and bottom.
 * TankDefinitionSegment.Calculate interpolates both widths linearly with height to get the volume
 * at each sample. Neighbouring segments read its top and bottom sizes separately when a segment is
 * inserted between them.
 */
using System;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public class TankSegmentPyramid : TankSegment
    {
        private double xWidthTop;
        private double yWidthTop;
        private double xWidthBottom;
        private double yWidthBottom;

        public TankSegmentPyramid()
        {
            Shape = TankSegmentType.pyramid;
        }

        /// <summary>
        /// Takes the height first, then the top widths and then the bottom widths, in that order.
        /// </summary>
        public TankSegmentPyramid(double h, double xTop, double yTop, double xBottom, double yBottom)
        {
            Height = h;
            xWidthTop = xTop;
            yWidthTop = yTop;
            xWidthBottom = xBottom;
            yWidthBottom = yBottom;
            Shape = TankSegmentType.pyramid;
        }

        [XmlAttribute]
        public double XWidthTop
        {
            get { return xWidthTop; }
            set { xWidthTop = value; }
        }

        [XmlAttribute]
        public double YWidthTop
        {
            get { return yWidthTop; }
            set { yWidthTop = value; }
        }

        [XmlAttribute]
        public double XWidthBottom
        {
            get { return xWidthBottom; }
            set { xWidthBottom = value; }
        }

        [XmlAttribute]
        public double YWidthBottom
        {
            get { return yWidthBottom; }
            set { yWidthBottom = value; }
        }

        public override bool Validate()
        {
            bool bValid = true;
            // Height and all four widths must be strictly positive, so a top that narrows to a
            // point fails validation.
            if (Height <= 0)
                bValid = false;

            if (xWidthBottom <= 0 || yWidthBottom <= 0)
                bValid = false;

            if (xWidthTop <= 0 || yWidthTop <= 0)
                bValid = false;

            return bValid;

        }

        public override void GetTopDimensions(ref double x, ref double y)
        {
            x = xWidthTop;
            y = yWidthTop; 
        }

        public override void GetBottomDimensions(ref double x, ref double y)
        {
            x = xWidthBottom; 
            y = yWidthBottom;
        }

        public override bool SetProperty(Properties p, string propVal)
        {
            double dVal;
            try
            {
                // A string that DoubleParse rejects returns false and changes nothing.
                dVal = DtmMethodsBase.DoubleParse(propVal);
            }
            catch
            {
                return false;
            }

            // Each key maps to exactly one field; a key that no case handles still returns true.
            switch (p)
            {
                case Properties.h:
                    Height = dVal;
                    break;
                case Properties.xB:
                    xWidthBottom = dVal;
                    break;
                case Properties.yB:
                    yWidthBottom = dVal;
                    break;
                case Properties.xT:
                    xWidthTop = dVal;
                    break;
                case Properties.yT:
                    yWidthTop = dVal;
                    break;
                default:
                    break;
            }
            return true;
        }

        public override double MaxWidth()
        {
            // Returns the largest of the four widths, whichever end or axis it belongs to.
            return Math.Max(Math.Max(xWidthTop, yWidthTop), Math.Max(xWidthBottom, yWidthBottom));
        }

        public override void ChangeSegmentSpecificValues(double dFactor)
        {
            // Only the widths are scaled here; the base ChangeValues has already scaled the height
            // and the analysis offsets.
            xWidthTop *= dFactor;
            yWidthTop *= dFactor;
            xWidthBottom *= dFactor;
            yWidthBottom *= dFactor;
        }
    }
}
