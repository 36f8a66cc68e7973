/*
 * A box segment has one rectangular cross-section, XWidth by YWidth, at every height. Its top and
 * bottom dimensions are therefore the same values, and TankDefinitionSegment.Calculate treats its
 * volume as growing linearly with height.
 */
using System;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public class TankSegmentBox : TankSegment
    {
        private double xWidth;
        private double yWidth;

        public TankSegmentBox()
        {
            Shape = TankSegmentType.box;
        }

        /// <summary>
        /// Sets the fields directly, then tags the shape as box, like the parameterless
        /// constructor.
        /// </summary>
        public TankSegmentBox(double h, double x, double y)
        {
            Height = h;
            xWidth = x;
            yWidth = y;
            Shape = TankSegmentType.box;
        }

        [XmlAttribute]
        public double XWidth
        {
            get { return xWidth; }
            set { xWidth = value; }
        }

        [XmlAttribute]
        public double YWidth
        {
            get { return yWidth; }
            set { yWidth = value; }
        }

        public override bool Validate()
        {
            // Height and both widths must be strictly positive.
            return (yWidth > 0) && (xWidth > 0) && (Height > 0); 
        }

        public override void GetTopDimensions(ref double x, ref double y)
        {
            x = xWidth; 
            y = yWidth;
        }

        public override void GetBottomDimensions(ref double x, ref double y)
        {
            x = xWidth; 
            y = yWidth;
        }

        public override bool SetProperty(Properties p, string propVal)
        {
            double dVal;
            try
            {
                // A string that DoubleParse rejects makes the method return false and leaves every
                // field unchanged.
                dVal = DtmMethodsBase.DoubleParse(propVal);
            }
            catch
            {
                return false;
            }

            // Top and bottom keys set the same width, since a box has only one width per axis. The
            // method returns true even for a key that no case handles.
            switch (p)
            {
                case Properties.h:
                    Height =dVal;
                    break;
                case Properties.xB:
                    xWidth = dVal;
                    break;
                case Properties.yB:
                    yWidth = dVal;
                    break;
                case Properties.xT:
                    xWidth = dVal;
                    break;
                case Properties.yT:
                    yWidth = dVal;
                    break;
                default:
                    break;
            }
            return true;
        }

        public override double MaxWidth()
        {
            // The larger side is what Initialize uses for the tank's overall width.
            return Math.Max(xWidth, yWidth);
        }

        public override void ChangeSegmentSpecificValues(double dFactor)
        {
            xWidth *= dFactor;
            yWidth *= dFactor;
        }
    }
}
