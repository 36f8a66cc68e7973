/*
 * Describes a tank segment shaped as a cone or truncated cone with separate top and bottom
 * diameters and a round cross-section. Validate checks the diameters. The dimension getters and
 * SetProperty treat x and y as one diameter, and ChangeSegmentSpecificValues scales both diameters
 * by a factor.
 */
using System;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public class TankSegmentCone : TankSegment
    {

        private double diameterTop;
        private double diameterBottom;

        public TankSegmentCone()
        {
            Shape = TankSegmentType.cone;
        }
        public TankSegmentCone(double h, double diaTop, double diaBottom)
        {
            Height = h;
            diameterTop = diaTop;
            diameterBottom = diaBottom;
            Shape = TankSegmentType.cone;
        }

        [XmlAttribute]
        public double DiameterTop
        {
            get { return diameterTop; }
            set { diameterTop = value; }
        }
        [XmlAttribute]
        public double DiameterBottom
        {
            get { return diameterBottom; }
            set { diameterBottom = value; }
        }

        /// <summary>
        /// Accepts a positive bottom with a top of 0 or more, or a positive top with a bottom of 0
        /// or more when Height is positive; e.g. top 0 and bottom 0 fails, top 0 and bottom 500
        /// passes regardless of Height.
        /// </summary>
        public override bool Validate()
        {
            if (diameterTop >= 0.0 && diameterBottom > 0.0)
                return true;
            else if (diameterTop > 0.0 && diameterBottom >= 0.0 && Height > 0.0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// x and y both get the diameter because the cross-section is circular.
        /// </summary>
        public override void GetTopDimensions(ref double x, ref double y)
        {
            x = diameterTop;
            y = diameterTop;
        }
        public override void GetBottomDimensions(ref double x, ref double y)
        {
            x = diameterBottom;
            y = diameterBottom;
        }

        public override bool SetProperty(Properties p, string propVal)
        {
            // Unparsable text returns false and leaves the segment unchanged; a property not
            // listed is ignored but still returns true.
            double iVal;
            try
            {
                iVal = DtmMethodsBase.DoubleParse(propVal);
            }
            catch
            {
                return false;
            }
            switch (p)
            {
                case TankSegment.Properties.h:
                    Height = iVal;
                    break;
                // x and y both address the single bottom diameter, so the last value set wins.
                case TankSegment.Properties.xB:
                    diameterBottom = iVal;
                    break;
                case TankSegment.Properties.yB:
                    diameterBottom = iVal;
                    break;
                case TankSegment.Properties.xT:
                    diameterTop = iVal;
                    break;
                case TankSegment.Properties.yT:
                    diameterTop = iVal;
                    break;
            }
            return true;
        }

        public override double MaxWidth()
        {
            return Math.Max(diameterTop, diameterBottom);
        }

        public override void ChangeSegmentSpecificValues(double dFactor)
        {
            diameterTop *= dFactor;
            diameterBottom *= dFactor;
        }
    }
}
