/*
 * A cylinder segment is described by one diameter, which it reports as both axes at its top and
 * bottom. Neighbouring segments and TankDefinitionSegment.Calculate therefore treat it as a circle
 * of constant size.
 */
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public class TankSegmentCylinder : TankSegment
    {
        private double diameter;

        public TankSegmentCylinder()
        {
            Shape = TankSegmentType.cylinder;
        }

        public TankSegmentCylinder(double h, double dia)
        {
            Height = h;
            diameter = dia;
            Shape = TankSegmentType.cylinder;
        }

        public override bool Validate()
        {
            // Unlike the box and pyramid, a zero diameter passes here; only the height must be
            // strictly positive.
            return (diameter >= 0) && (Height > 0);
        }

        [XmlAttribute]
        public double Diameter
        {
            get { return diameter; }
            set { diameter = value; }
        }

        public override void GetTopDimensions(ref double x, ref double y)
        {
            x = diameter;
            y = diameter;
        }

        public override void GetBottomDimensions(ref double x, ref double y)
        {
            x = diameter;
            y = diameter;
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

            // Every width key sets the single diameter. The method returns true for any key once
            // the value has parsed.
            switch (p)
            {
                case Properties.h:
                    Height = dVal;
                    break;
                case Properties.xB:
                    diameter = dVal;
                    break;
                case Properties.yB:
                    diameter = dVal;
                    break;
                case Properties.xT:
                    diameter = dVal;
                    break;
                case Properties.yT:
                    diameter = dVal;
                    break;
                default:
                    break;
            }
            return true;
        }

        public override double MaxWidth()
        {
            // The diameter is the segment's only width, so it is also its largest.
            return diameter;
        }

        public override void ChangeSegmentSpecificValues(double dFactor)
        {
            diameter *= dFactor;
        }
    }
}
