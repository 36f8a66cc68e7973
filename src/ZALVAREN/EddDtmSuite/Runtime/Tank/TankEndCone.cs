/*
 * Describes a tank bottom shaped as a cone whose diameter narrows linearly from innerDia at the
 * top to endDia at depth height; its cross-sections are circles, and validation requires a
 * positive height and an end diameter smaller than innerDia.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    //---------------------------------------------------------------------------------------
    // KEGELFÖRMIGER TANKBODEN
    public class TankEndCone : TankEnd
    {
        /// <summary>
        /// Diameter at the narrow end, in the same unit as innerDia.
        /// </summary>
        private double endDia=0;
        public TankEndCone()
            : base()
        {
            height = 500;
            innerDia = 1000;
            endDia = 500;
            bodentyp = CapType.Dkegel;
        }
        public override void Initialize()
        {
        }
        //---------------------------------
        //Endendurchmesser
        [System.Xml.Serialization.XmlAttribute]
        public double EndDia
        {
            get
            {
                return endDia;
            }
            set
            {
                endDia = value;
            }
        }

        public override void ChangeValues(double dFactor)
        {
            base.ChangeValues(dFactor);
            // Scaled by the same factor after the base scaling, e.g. factor 0.001 turns 500 into
            // 0.5.
            endDia *= dFactor;
        }
        //---------------------------------
        // Radius an der Stelle hx
        public override double GetRadius(double hx)
        {
            double r=0;
            if (hx < 0) hx = 0;
            // Linear taper: with the defaults 1000, 500 and height 500, hx = 250 gives (1000 −
            // 250) / 2 = 375; a negative hx counts as 0, and past the height the radius keeps
            // shrinking until it is clamped at 0.
            r = (innerDia - hx*(innerDia-endDia)/height)/2;
            if(r<0) r=0;
            return r;
        }
        //---------------------------------
        // Bereich an der Stelle hx
        public override double GetArea(double r, double hx)
        {
            return TankDefinitionBase.GetCircleArea(r, hx);
        }
        //---------------------------------
        public override bool Validate(ArrayList validationResult)
        {
            bool r = true;
            if (height <= 0)
            {
                validationResult.Add(new ErrorMessage("Height", "Welsalio_sId_151013_111742"));
                r = false;
            }
            // An end diameter equal to or larger than innerDia is rejected, so only narrowing
            // cones pass.
            if (endDia >= innerDia)
            {
                validationResult.Add(new ErrorMessage("EndDia", "Welsalio_sId_151013_111834"));
                r = false;
            }
            return r;
        }
        //---------------------------------
        public override void Store(List<byte> bytes)
        {
            StoreEnd(height, 0,0,EndDia,bytes);
        }
    }
}
