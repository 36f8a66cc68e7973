/*
 * Describes a sloped tank bottom whose cross-section at depth hx is a circular segment of the full
 * inner diameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    //---------------------------------------------------------------------------------------
    // SCHRÄGER TANKBODEN
    public class TankEndSlope : TankEnd
    {
        public TankEndSlope()
            : base()
        {
            height = 1000;
            bodentyp = CapType.DSchraeg;
        }
        public override void Initialize()
        {
        }
        //---------------------------------
        // Radius an der Stelle hx
        public override double GetRadius(double hx)
        {
            // Always 0; GetArea computes the area without a radius.
            double r = 0;
            return r;
        }
        //---------------------------------
        // Bereich an der Stelle hx
        public override double GetArea(double dummy, double hx)
        {
            double radius = innerDia / 2;

            // The segment's depth grows linearly with hx and spans the whole diameter at full
            // height.
            double y = innerDia * hx / Height;
            if (y <= 0) return 0;
            if (y == radius)
                return 0.5 * Math.PI * radius * radius;
            if (y >= innerDia)
                return Math.PI * radius * radius;
            // alpha is the segment's central angle. Past half depth radius − y is negative and
            // atan gives a negative angle, which the next step moves above π. Example: innerDia
            // 1000, height 1000, hx 250: y 250, alpha 2π/3, area about 153,500.
            double alpha = 2 * Math.Atan(Math.Sqrt(radius * radius - (radius - y) * (radius - y)) / (radius - y));
            if (alpha < 0)
            {
                alpha = alpha + 2 * Math.PI;
            }
            return 0.5 * radius * radius * (alpha - Math.Sin(alpha));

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

            return r;
        }
        //---------------------------------
        public override void Store(List<byte> bytes)
        {
            StoreEnd(height, 0, 0, 0, bytes);
        }
    }
}
