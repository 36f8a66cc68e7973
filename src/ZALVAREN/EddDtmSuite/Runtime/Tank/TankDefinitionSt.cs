/*
 * Models a cylindrical vessel built from a bottom end, a cylindrical central part and a top end
 * stacked along the height, and produces a level-to-volume linearization table for it. Initialize
 * validates, sizes both TankEnd objects to the shell diameter, and reconciles total and central
 * height according to optionHeight. Calculate runs Initialize, integrates the end volumes
 * numerically and the cylinder volume exactly, and writes percent points into the base class's
 * xp/yp arrays. Validate appends its own and both ends' messages to validationResult. The DTO and
 * linearization-document methods copy the dimensions and hand the end data to the TankEnd objects.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{

    /// <summary>
    /// XmlInclude lets XmlSerializer write and read the concrete TankEnd subclasses held in bottom
    /// and top, which are typed as the abstract base.
    /// </summary>
    [XmlInclude(typeof(TankEndCone))]
    [XmlInclude(typeof(TankEndDin6608))]
    [XmlInclude(typeof(TankEndFlat))]
    [XmlInclude(typeof(TankEndKloepper))]
    [XmlInclude(typeof(TankEndKorbbogen))]
    [XmlInclude(typeof(TankEndRounded))]
    [XmlInclude(typeof(TankEndSlope))]
    [XmlInclude(typeof(TankEndSpheric))]

    public class TankDefinitionSt : TankDefinitionBase
    {
        private double innerDia;
        private double wallThk;
        /// <summary>
        /// 0: totalHeight is the input and centralHeight is derived from it; any other value:
        /// centralHeight is the input and totalHeight is derived.
        /// </summary>
        private int optionHeight;
        private double totalHeight;
        private double centralHeight;
        public TankEnd bottom;
        public TankEnd top;
        /// <summary>
        /// While false, Validate skips the checks that derive centralHeight from totalHeight;
        /// Initialize keeps it false until the ends have been initialized and their heights are
        /// current.
        /// </summary>
        private bool validationTotalHeight = false;

        public TankDefinitionSt()
        {
            innerDia = 1000.0;
            centralHeight = 1000.0;
            tankType = TankTypes.TankCylSt;
            // Both ends default to TankEndKloepper; their heights are only known after Initialize.
            bottom = new TankEndKloepper();
            top = new TankEndKloepper();
            totalHeight = 1100.0;
            optionHeight = 0;
        }

        internal override void GetSpecificDtoValues(TankDefinitionDto dto)
        {
            dto.innerDia = innerDia;
            dto.wallThk = wallThk;
            dto.centralHeight = centralHeight;
            dto.totalHeight = totalHeight;
            dto.optionHeight = optionHeight;
            dto.bottom = GetTankEnd(bottom);
            dto.top = GetTankEnd(top);
        }
        internal override void SetSpecificDtoValues(TankDefinitionDto dto)
        {
            innerDia = dto.innerDia;
            wallThk = dto.wallThk;
            centralHeight = dto.centralHeight;
            totalHeight = dto.totalHeight;
            optionHeight = dto.optionHeight;
            bottom = SetTankEnd(dto.bottom);
            top = SetTankEnd(dto.top);
        }

        [XmlAttribute]
        public double InnerDia
        {
            get { return innerDia; }
            set { innerDia = value; }
        }

        [XmlAttribute]
        public double WallThk
        {
            get { return wallThk; }
            set { wallThk = value; }
        }

        [XmlAttribute]
        public double CentralHeight
        {
            get { return centralHeight; }
            set { centralHeight = value; }
        }

        [XmlAttribute]
        public double TotalHeight
        {
            get { return totalHeight; }
            set { totalHeight = value; }
        }

        [XmlAttribute]
        public int OptionHeight
        {
            get { return optionHeight; }
            set { optionHeight = value; }
        }

        public override void Initialize()
        {
            validationTotalHeight = false;
            // This first Validate runs with validationTotalHeight false, so it checks only inputs
            // that do not depend on the end heights.
            if (Validate())
            {
                valid = true;
                // Each end takes the shell's inner diameter before its Initialize, since rounded
                // ends derive their height from it.
                bottom.InnerDia = innerDia;
                bottom.Initialize();
                top.InnerDia = innerDia;
                top.Initialize();
                if (optionHeight == 0)
                {
                    // Example: totalHeight 1100 with a top of 200 and a bottom of 150 gives
                    // centralHeight 750.
                    hTotal = totalHeight;
                    centralHeight = totalHeight - top.Height - bottom.Height;
                }
                else
                {
                    // Here the total follows from the parts and is written back to totalHeight.
                    hTotal = top.Height + centralHeight + bottom.Height;
                    totalHeight = hTotal;
                }
                wTotal = innerDia;
            }
            else
                valid = false;
            // The second Validate now sees current end heights, checks the derived central height
            // against the fading-out heights and sets valid again, so its result replaces the
            // first.
            validationTotalHeight = true;
            Validate();
        }

        public override bool Calculate()
        {
            int np1, np2;
            double l2 = 0, l3 = 0, l4 = 0;                   // sections bottom1, bottom2, central, top2, top1
            int m4;
            double m1, hx;
            int o = 0;

            // Initialize runs first so the end heights, centralHeight and totalHeight are current.
            Initialize();

            // p o i n t s
            int p1 = 6000;
            // section bottom2
            if (bottom.Bodentyp != TankEnd.CapType.Dflach && bottom.Height > abglHe_0)
            {
                // Each curved end that reaches into the usable range gets 15 table points (np1
                // bottom, np2 top); a flat end, or one lying wholly inside its fading-out height,
                // gets none.
                if (top.Bodentyp != TankEnd.CapType.Dflach && top.Height - abglHe_100 > 0.0)
                {
                    np1 = 15;
                    np2 = 15;
                }
                else
                {
                    np1 = 15;
                    np2 = 0;
                }
            }
            else
            {
                if (top.Bodentyp != TankEnd.CapType.Dflach && top.Height - abglHe_100 > 0.0)
                {
                    np1 = 0;
                    np2 = 15;
                }
                else
                {
                    np1 = 0;
                    np2 = 0;
                }
            }
            // htot is the usable height between the fading-out heights, h0 the full inner height.
            double htot = bottom.Height + centralHeight + top.Height - abglHe_0 - abglHe_100;
            double h0 = bottom.Height + centralHeight + top.Height;

            // Point 0 is the empty state at 0/0; o counts the points written so far.
            xp[0] = 0.0;
            yp[0] = 0.0;
            o++;
            l2 = 0;
            // With no end sections the volume is linear in level, so two points suffice and
            // vol_100 is the cylinder volume over htot; the result reports whether that volume is
            // positive.
            if (np1 == 0 && np2 == 0)
            {
                yp[1] = 100.0;
                xp[1] = 100.0;
                vol_0 = 0.0;
                vol_100 = innerDia * innerDia / 4.0 * Math.PI * htot;
                np = 2;
                return (vol_100 > 0.0);
            }

            if (np1 != 0)
            {
                // The end is integrated in p1 = 6000 slices and a point is kept every m2 = 6000 /
                // 15 = 400 slices, giving 15 points.
                int m2 = p1 / np1;      // point division
                // If the usable range ends inside the bottom end, only htot is integrated.
                if (htot < bottom.Height - abglHe_0)
                    m1 = htot / p1;
                else
                    m1 = (bottom.Height - abglHe_0) / p1;

                // hx is the top of the current slice; the area is taken at its middle, hx − m1/2,
                // so each slice adds area × m1 (midpoint rule).
                hx = abglHe_0 + m1;
                for (int i = 1; i <= p1; i++)
                {
                    double area;
                    // The slope end takes its area straight from GetArea at the current height;
                    // every other end turns the height into a radius first.
                    if (bottom.Bodentyp == TankEnd.CapType.DSchraeg && hx < bottom.Height)
                        area = bottom.GetArea(0.0, hx);
                    else
                    {
                        // GetRadius measures depth from the end's rim toward its apex, so the
                        // height above the tank floor becomes bottom.Height minus that height.
                        double r6 = bottom.GetRadius(bottom.Height - (hx - m1 / 2));
                        area = bottom.GetArea(r6, 2 * r6 + 1);
                    }
                    l2 += area * m1;
                    if ((i % m2) == 0)
                    {
                        // xp holds height above abglHe_0 and yp cumulative volume, both absolute
                        // until the normalization below.
                        xp[o] = hx - abglHe_0;
                        yp[o] = l2;
                        o++;
                    }
                    hx += m1;
                }

            }

            // section central
            if (centralHeight > 0.0 && (h0 - abglHe_100) > bottom.Height && (h0 - abglHe_0) > top.Height)
            {
                // The cylinder counts only if it exists and the usable range reaches past the
                // bottom end and below the top end; one point at its upper limit is enough because
                // volume grows linearly with level there.
                double hc = centralHeight;
                if (np1 == 0)
                {
                    // Without bottom points, the part of abglHe_0 reaching into the cylinder is
                    // cut off; e.g. flat bottom, abglHe_0 50, centralHeight 1000 gives hc 950 and
                    // xp 950.
                    hc -= abglHe_0 - bottom.Height;
                    xp[o] = hc;
                }
                if (np2 == 0)
                {
                    // Without top points, the part of abglHe_100 reaching into the cylinder is cut
                    // off as well, and xp becomes the cylinder's usable top measured from
                    // abglHe_0.
                    hc -= abglHe_100 - top.Height;
                    xp[o] = bottom.Height + hc - abglHe_0;
                }
                // With both end sections present the whole cylinder lies inside the usable range.
                if (np1 > 0 && np2 > 0)
                {
                    hc = centralHeight;
                    xp[o] = bottom.Height + hc - abglHe_0;
                }
                // Cylinder volume is π·d²/4 times the usable cylinder height.
                l3 = innerDia * innerDia / 4.0 * Math.PI * hc;
                yp[o] = l2 + l3;
                o++;
            }
            else
                l3 = 0;

            // section top2
            l4 = 0;
            if (np2 != 0)
            {
                // Same 400-slice spacing as the bottom, so again 15 points.
                m4 = p1 / np2;      // point division
                // If the usable top part is taller than htot, the whole usable range lies in the
                // top end and integration starts at abglHe_0; otherwise it starts where the top
                // end begins.
                if ((top.Height - abglHe_100) > htot)
                {
                    m1 = htot / p1;
                    hx = abglHe_0 + m1;
                }
                else
                {
                    m1 = (top.Height - abglHe_100) / p1;
                    hx = bottom.Height + centralHeight + m1;
                }
                for (int i = 1; i <= p1; i++)
                {
                    double area;
                    // The argument is the slice middle measured from the start of the top end,
                    // which is that end's rim side.
                    double r7 = top.GetRadius((hx - m1 / 2) - (bottom.Height + centralHeight));
                    area = top.GetArea(r7, 2 * r7 + 1);
                    l4 += area * m1;
                    if ((i % m4) == 0)
                    {
                        xp[o] = hx - abglHe_0;
                        // The cumulative volume includes the bottom and cylinder parts already
                        // summed.
                        yp[o] = l4 + l3 + l2;
                        o++;
                    }
                    hx += m1;
                }
            }

            // vol_0 is 0 because every volume here is counted from abglHe_0.
            double vtot = l2 + l3 + l4;   // load solid
            vol_0 = 0.0;
            vol_100 = vtot;
            // Example: two curved ends in range plus a cylinder give 1 + 15 + 1 + 15 = 32 points.
            np = o;
            if (vtot > 0.0)
            {
                // Index 0 is already 0/0; the others become percent of usable volume and usable
                // height, and the last point is forced to 100 to absorb slice rounding.
                for (int i = 1; i <= o - 1; i++)
                {
                    yp[i] = yp[i] / vtot * 100.0;
                    xp[i] = xp[i] / htot * 100.0;
                }
                xp[o - 1] = 100.0;
                yp[o - 1] = 100.0;
            }
            return true;
        }


        public override bool Validate()
        {
            bool res = true; ;
            // Every check runs, so each failing field gets its own message before the method
            // returns.
            validationResult.Clear();
            if (InnerDia <= 0.0)
            {
                res = false;
                validationResult.Add(new ErrorMessage("InnerDia",
                   nameof(ResourceTexts.Root.Roland_sId_151013_103202)));
            }

            if (abglHe_100 < 0.0)
            {
                res = false;
                validationResult.Add(new ErrorMessage("AbglHe_100",
                   nameof(ResourceTexts.Root.Roland_sId_151013_105158)));
            }

            if (abglHe_0 < 0.0)
            {
                res = false;
                validationResult.Add(new ErrorMessage("AbglHe_0",
                   nameof(ResourceTexts.Root.Roland_sId_151013_105158)));
            }

            if (optionHeight == 0)
            {
                if (totalHeight <= 0.0)
                {
                    res = false;
                    validationResult.Add(new ErrorMessage("TotalHeight",
                       nameof(ResourceTexts.Root.Roland_sId_151013_154942)));
                }

                // Only once end heights are current; this also overwrites centralHeight, so
                // Validate changes state in height mode 0.
                if (validationTotalHeight)
                {
                    centralHeight = totalHeight - top.Height - bottom.Height;
                    if (totalHeight - top.Height - bottom.Height <= 0.0)
                    {
                        res = false;
                        validationResult.Add(new ErrorMessage("TotalHeight",
                           nameof(ResourceTexts.Root.Roland_sId_151013_154942)));
                    }

                    // The remaining-height test is reported under both fading-out fields.
                    if (centralHeight - abglHe_100 - abglHe_0 <= 0.0)
                    {
                        res = false;
                        validationResult.Add(new ErrorMessage("AbglHe_100",
                           nameof(ResourceTexts.Root.Roland_sId_151013_105158)));
                    }

                    if (centralHeight - abglHe_100 - abglHe_0 <= 0.0)
                    {
                        res = false;
                        validationResult.Add(new ErrorMessage("AbglHe_0",
                           nameof(ResourceTexts.Root.Roland_sId_151013_105158)));
                    }
                }
            }
            else
            {
                // In central-height mode the central part itself must be positive; its message is
                // filed under TotalHeight.
                if (centralHeight <= 0.0)
                {
                    res = false;
                    validationResult.Add(new ErrorMessage("TotalHeight",
                       nameof(ResourceTexts.Root.DammR_sId_180918_095835)));
                }

                if (centralHeight - abglHe_100 - abglHe_0 <= 0.0)
                {
                    res = false;
                    validationResult.Add(new ErrorMessage("AbglHe_100",
                       nameof(ResourceTexts.Root.Roland_sId_151013_105158)));
                }

                if (centralHeight - abglHe_100 - abglHe_0 <= 0.0)
                {
                    res = false;
                    validationResult.Add(new ErrorMessage("AbglHe_0",
                       nameof(ResourceTexts.Root.Roland_sId_151013_105158)));
                }
            }

            // &= does not short-circuit, so both ends always validate and add their messages even
            // after an earlier failure.
            res &= top.Validate(validationResult);
            res &= bottom.Validate(validationResult);

            valid = res;
            return res;
        }

        /// <summary>
        /// The ends' lengths are scaled with the shell's; Initialize gives them the InnerDia again.
        /// </summary>
        public override void ChangeValues(double dFactor)
        {
            innerDia *= dFactor;
            wallThk *= dFactor;
            centralHeight *= dFactor;
            totalHeight *= dFactor;
            top.ChangeValues(dFactor);
            bottom.ChangeValues(dFactor);
        }

        public override List<byte> GetBytesForLinearizationDocu(DtmMethodArgument arg,
        float fadingOutH1, float fadingOutH2, int unitCode, float sensorPosition)
        {
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // Record layout: vessel type byte, fixed byte, unit code, OptionHeight byte, five
            // floats (diameter, total height, central height, both fading-out heights), the top
            // end's record, the bottom end's record, then the sensor position float;
            // ReadFromLinearizationDocu depends on this order.
            List<byte> bytes = new List<byte>();
            bytes.Add(2);   //vessel type
            bytes.Add(1);   //fixed value
            bytes.Add((byte)unitCode);
            bytes.Add((byte)OptionHeight);
            ByteArray.FloatToBytesVVO3((float)InnerDia, bytes);
            ByteArray.FloatToBytesVVO3((float)TotalHeight, bytes);
            ByteArray.FloatToBytesVVO3((float)CentralHeight, bytes);
            ByteArray.FloatToBytesVVO3((float)fadingOutH1, bytes);
            ByteArray.FloatToBytesVVO3((float)fadingOutH2, bytes);
            // Top is stored before bottom; the reader maps the first end record to the Upper
            // variables.
            top.Store(bytes);
            bottom.Store(bytes);
            ByteArray.FloatToBytesVVO3((float)sensorPosition, bytes);
            return bytes;
        }

        public static void ReadFromLinearizationDocu(DtmMethodArgument arg, byte[] bytes)
        {
            // Index 2 skips the vessel type and fixed bytes.
            int j = 2;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            arg.Variables.GetVariable("LinAssist_VesselType").ValueInt = 1; // Stehender Zylinder
            arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = UnitList.GetUnitCodeFromHart(bytes[j++], arg.Context.TypeData.UnitTableSelection);
            arg.Variables.GetVariable("LinAssist_OptVesselSize").ValueInt = bytes[j++];
            arg.Variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_VesselSizeInnerHeight").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            // Each end record is one CapType byte followed by height, flange height, wall
            // thickness and cone diameter as floats, as written by TankEnd.StoreEnd.
            arg.Variables.GetVariable("LinAssist_UpperEndSeries").ValueInt = bytes[j]; j++;
            arg.Variables.GetVariable("LinAssist_UpperSphereConeL").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_UpperFlangeHeightH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_UpperEndWallThk").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_UpperConeD").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_LowerEndSeries").ValueInt = bytes[j]; j++;
            arg.Variables.GetVariable("LinAssist_LowerSphereConeL").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_LowerFlangeHeightH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_LowerEndWallThk").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_LowerConeD").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            // The trailing float is the sensor position; it becomes the empty distance and is
            // copied to the socket correction.
            arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
        }

    }
}
