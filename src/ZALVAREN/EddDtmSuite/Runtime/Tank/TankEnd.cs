/*
 * Defines the end caps of a tank as interchangeable geometry objects. A caller sets InnerDia,
 * calls Initialize to derive the shape and height, then queries GetRadius by depth to integrate
 * volumes. Validate appends messages to a shared list, and Store appends a fixed-size byte record
 * through StoreEnd. TankEndRounded holds the dished-end math with a straight flange h1, a knuckle
 * radius r2 and a crown radius r1, and its subclasses only choose r1 and r2 as fractions of the
 * outer diameter. Spheric and flat ends have their own simple rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public abstract class TankEnd
    {
        /// <summary>
        /// StoreEnd writes the numeric value as a byte and the tank reader takes it back as an
        /// integer, so reordering or inserting members changes stored records.
        /// </summary>
        public enum CapType { Dkloepper, Dkorb, D6608, D6618, Dkugel, Dflach, DSchraeg, Dkegel };

        protected double innerDia;
        protected double height;
        protected CapType bodentyp;

        abstract public void Initialize();
        /// <summary>
        /// In the ends shown, hx is the depth from the end's rim toward its apex and the result is
        /// the inner radius there.
        /// </summary>
        abstract public double GetRadius(double hx);

        abstract public double GetArea(double r, double hx);

        abstract public bool Validate(ArrayList validationResult);

        abstract public void Store(List<byte> bytes);

        public TankEnd()
        {
            bodentyp = CapType.Dkloepper;
        }

        public CapType Bodentyp
        {
            get { return bodentyp; }
        }

        [XmlAttribute]
        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        [XmlAttribute]
        public double InnerDia
        {
            get { return innerDia; }
            set { innerDia = value; }
        }

        /// <summary>
        /// Scales the lengths of this end by a factor, as the tank does when its unit changes.
        /// </summary>
        public virtual void ChangeValues(double dFactor)
        {
            innerDia *= dFactor;
            height *= dFactor;
        }

        /// <summary>
        /// Record layout: one cap-type byte, then four floats in the order height, flange height,
        /// wall thickness, cone diameter.
        /// </summary>
        protected void StoreEnd(double height, double h1, double wallThk, double coneDia, List<byte> bytes)
        {
            bytes.Add((byte)bodentyp);
            ByteArray.FloatToBytesVVO3((float)height, bytes);
            ByteArray.FloatToBytesVVO3((float)h1, bytes);
            ByteArray.FloatToBytesVVO3((float)wallThk, bytes);
            ByteArray.FloatToBytesVVO3((float)coneDia, bytes);
        }
    }

    public abstract class TankEndRounded : TankEnd
    {
        /// <summary>
        /// r1 is the crown radius, r2 the knuckle radius, h1 the straight flange; initialize sets
        /// bh1 and bh2 (dished and knuckle heights) and the helper distances and angles m1, m2,
        /// al1, al2.
        /// </summary>
        protected double r1, r2, h1, bh1, bh2, m1, m2, al1, al2;
        protected double wallThk;      //wall thickness

        public TankEndRounded()
        { }

        [XmlAttribute]
        public double H1
        {
            get { return h1; }
            set { h1 = value; }
        }
        [XmlAttribute]
        public double WallThk
        {
            get { return wallThk; }
            set { wallThk = value; }
        }

        public override void ChangeValues(double dFactor)
        {
            base.ChangeValues(dFactor);
            h1 *= dFactor;
            wallThk *= dFactor;
        }

        /// <summary>
        /// Needs r1 and r2 from the subclass's Initialize. m2 is the knuckle centre's distance from
        /// the axis, and m1 the vertical distance between crown and knuckle centres. Example,
        /// Kloepper, innerDia 1000, wallThk 0: r1 1000, r2 100, m2 400, m1 ≈ 806.2, bh1 ≈ 193.8,
        /// bh2 ≈ 89.6, height ≈ 193.8 + h1.
        /// </summary>
        protected void initialize()
        {
            double d = innerDia;
            m2 = d / 2.0 - r2;
            m1 = Math.Sqrt((r1 - r2) * (r1 - r2) - m2 * m2);
            al1 = Math.Atan(m2 / m1);
            al2 = Math.PI / 2.0 - al1;
            bh1 = r1 - m1;
            bh2 = r2 * Math.Sin(al2);
            height = bh1 + h1;
        }

        /// <summary>
        /// Height goes out as 0 because Initialize recomputes it from h1 and the diameter.
        /// </summary>
        public override void Store(List<byte> bytes)
        {
            StoreEnd(0, H1, WallThk, 0, bytes);
        }


        /// <summary>
        /// Depths inside the flange give the full inner radius; within bh2 below it the point lies
        /// on the knuckle circle; deeper points lie on the crown sphere, where the local m2
        /// (shadowing the field) is the distance from the crown centre and reaches r1, radius 0, at
        /// the apex.
        /// </summary>
        protected double getRadius(double hx)
        {
            if (hx < 0.0)
                hx = 0.0;
            double hl = hx - h1;
            double m2;
            double r = 0.0;
            if (hx < h1)
                r = innerDia / 2.0;
            else
            {
                if (hl < bh2)
                    r = (innerDia / 2.0) - r2 + Math.Sqrt(r2 * r2
                       - hl * hl);
                else
                {
                    m2 = r1 - (height - h1 - hl);
                    if (Math.Abs(m2) < Math.Abs(r1))
                    {
                        r = Math.Sqrt(r1 * r1 - m2 * m2);
                    }
                    else
                        r = 0.0;
                }
            }
            return r;
        }
        public override bool Validate(ArrayList validationResult)
        {
            bool res = true;
            // Wall thickness must lie between 0 and a tenth of the inner diameter.
            if (wallThk < 0.0 || wallThk > innerDia / 10.0)
            {
                res = false;
                validationResult.Add(new ErrorMessage("WallThk", nameof(ResourceTexts.Root.Roland_sId_151013_110824)));
            }

            if (h1 < 0.0)
            {
                res = false;
                validationResult.Add(new ErrorMessage("H1", nameof(ResourceTexts.Root.Roland_sId_151013_110844)));
            }
            return res;
        }
    }



    public class TankEndKloepper : TankEndRounded
    {
        public TankEndKloepper()
        {
            bodentyp = CapType.Dkloepper;
        }

        public override void Initialize()
        {
            // The radii follow the outer diameter, while initialize places the knuckle against the
            // inner diameter.
            double d = innerDia + 2.0 * wallThk;
            r1 = d;
            r2 = d * 0.1;              // curvature radius small

            initialize();
        }

        public override double GetRadius(double hx)
        {
            return getRadius(hx);
        }

        public override double GetArea(double r, double hx)
        {
            return TankDefinitionBase.GetCircleArea(r, hx);
        }
    }

    public class TankEndKorbbogen : TankEndRounded
    {
        public TankEndKorbbogen()
        {
            bodentyp = CapType.Dkorb;
        }

        public override void Initialize()
        {
            double d = innerDia + 2.0 * wallThk;
            r1 = d * 0.8;              // large circumference
            r2 = d * 0.154;            // small circumference
            initialize();
        }

        public override double GetRadius(double hx)
        {
            return getRadius(hx);
        }

        public override double GetArea(double r, double hx)
        {
            return TankDefinitionBase.GetCircleArea(r, hx);
        }
    }

    public class TankEndDin6608 : TankEndRounded
    {
        public TankEndDin6608()
        {
            bodentyp = CapType.D6608;
        }

        public override void Initialize()
        {
            double d = innerDia + 2.0 * wallThk;
            r1 = d;
            r2 = d * 0.0333;

            initialize();
        }

        public override double GetRadius(double hx)
        {
            return getRadius(hx);
        }

        public override double GetArea(double r, double hx)
        {
            return TankDefinitionBase.GetCircleArea(r, hx);
        }
    }


    public class TankEndSpheric : TankEnd
    {
        protected double r;         // radius

        public TankEndSpheric()
        {
            height = 500.0;
            bodentyp = CapType.Dkugel;
        }

        public override void Initialize()
        {
            // Sphere radius from the chord innerDia and the cap height; e.g. innerDia 1000, height
            // 500 gives 250 + 250 = 500, a hemisphere.
            r = innerDia * innerDia / (8.0 * height) + height / 2.0;
        }

        public double R
        {
            get
            {
                return r;
            }
        }

        public override double GetRadius(double hx)
        {
            if (hx < 0.0)
                hx = 0.0;
            double r3;
            // m is the distance from the sphere centre to the plane at depth hx; at the apex m
            // equals r and the radius is 0.
            double m = r - (height - hx);
            if (Math.Abs(m) >= Math.Abs(r))
                r3 = 0.0;
            else
                r3 = Math.Sqrt(r * r - m * m);
            return r3;
        }

        public override double GetArea(double r, double hx)
        {
            return TankDefinitionBase.GetCircleArea(r, hx);
        }

        public override bool Validate(ArrayList validationResult)
        {
            bool res = true;
            // Height must be positive and at most a hemisphere.
            if (height > innerDia / 2.0 || height <= 0.0)
            {
                validationResult.Add(new ErrorMessage("Height", nameof(ResourceTexts.Root.Roland_sId_151013_111712)));
                res = false;
            }
            return res;
        }

        public override void Store(List<byte> bytes)
        {
            StoreEnd(height, 0.0, 0.0, 0.0, bytes);
        }
    }

    public class TankEndFlat : TankEnd
    {
        public TankEndFlat()
        {
            bodentyp = CapType.Dflach;
            // Zero height and zero area make this end add nothing to volumes; TankDefinitionSt
            // also skips it by its Dflach type.
            height = 0.0;
        }

        public override void Initialize()
        {
        }


        public override double GetRadius(double hx)
        {
            double r2 = 0.0;
            return r2;
        }

        public override double GetArea(double r, double hx)
        {
            return 0.0;
        }
        public override bool Validate(ArrayList validationResult)
        {
            bool res = true;
            return res;
        }

        public override void Store(List<byte> bytes)
        {
            StoreEnd(0, 0.0, 0.0, 0.0, bytes);
        }
    }
}
