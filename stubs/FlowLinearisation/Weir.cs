// Stand-in for the flow linearisation library (namespace FlowLinearisation.Weir): thin-plate weirs
// after ISO 1438 (Kindsvater-Carter) and the rectangular broad-crested weir. Lengths in m, the
// notch angle in degrees, discharge in m³/s.
using System;

namespace FlowLinearisation.Weir
{
    /// <summary>V-notch: Q = Ce·8/15·sqrt(2g)·tan(θ/2)·(h + kh)^2.5, Ce and kh from the notch angle.</summary>
    public class TriangularNotchThinPlateWeir : FlowLinearisationInterface
    {
        private readonly double notchAngle;
        private double ce;
        private double kh;
        private double factor;

        public TriangularNotchThinPlateWeir(double notchAngle, double minHeight, double maxHeight)
            : base(minHeight, maxHeight)
        {
            this.notchAngle = notchAngle;
        }

        protected override void InitDimensions()
        {
            double a = notchAngle;
            ce = 0.607165052 - 0.000874466963 * a + 6.10393334e-6 * a * a;
            // kh fitted in feet over the angle, converted to metres.
            kh = (0.0144902648 - 0.00033955535 * a + 3.29819003e-6 * a * a - 1.06215442e-8 * a * a * a) * 0.3048;
            factor = ce * 8.0 / 15.0 * Math.Sqrt(2 * G) * Math.Tan(a * Math.PI / 360.0);
        }

        protected override DimensionErrorCode CheckDimensions()
        {
            if (!AllFinite(notchAngle))
                return DimensionErrorCode.InvalidInput;
            if (notchAngle < 20 || notchAngle > 100)
                return DimensionErrorCode.NotchAngleOutOfRange;
            if (MaxHeight < 0.05 || MaxHeight > 0.6)
                return DimensionErrorCode.NotchHeadOutOfRange;
            return DimensionErrorCode.Ok;
        }

        protected override double Discharge(double head)
        {
            return factor * Math.Pow(head + kh, 2.5);
        }
    }

    /// <summary>
    /// Rectangular notch (Kindsvater-Carter): Q = Ce·2/3·sqrt(2g)·(b + kb)·(h + 0.001)^1.5 with
    /// Ce = a + c·h/p, a, c and kb depending on the ratio of crest width b to approach width B.
    /// </summary>
    public class RectangularThinPlateWeir : FlowLinearisationInterface
    {
        private static readonly double[] Ratios = { 0, 0.1, 0.2, 0.3, 0.4, 0.5, 0.6, 0.7, 0.8, 0.9, 1.0 };
        private static readonly double[] CeBase = { 0.587, 0.588, 0.589, 0.590, 0.591, 0.592, 0.593, 0.594, 0.596, 0.598, 0.602 };
        private static readonly double[] CeSlope = { -0.0023, -0.0021, -0.0018, 0.0020, 0.0058, 0.011, 0.018, 0.030, 0.045, 0.064, 0.075 };
        private static readonly double[] WidthCorrection = { 0.0024, 0.0024, 0.0024, 0.0025, 0.0027, 0.0030, 0.0036, 0.0041, 0.0042, 0.0030, -0.0009 };
        private const double HeadCorrection = 0.001;

        private readonly double approachWidth;
        private readonly double crestWidth;
        private readonly double crestHeight;
        private double ceBase;
        private double ceSlope;
        private double effectiveWidth;

        public RectangularThinPlateWeir(double approachWidth, double crestWidth, double crestHeight,
            double minHeight, double maxHeight) : base(minHeight, maxHeight)
        {
            this.approachWidth = approachWidth;
            this.crestWidth = crestWidth;
            this.crestHeight = crestHeight;
        }

        protected override void InitDimensions()
        {
            double ratio = approachWidth > 0 ? crestWidth / approachWidth : double.NaN;
            ceBase = Interpolate(Ratios, CeBase, ratio);
            ceSlope = Interpolate(Ratios, CeSlope, ratio);
            effectiveWidth = crestWidth + Interpolate(Ratios, WidthCorrection, ratio);
        }

        protected override DimensionErrorCode CheckDimensions()
        {
            if (!AllFinite(approachWidth, crestWidth, crestHeight))
                return DimensionErrorCode.InvalidInput;
            if (crestWidth < 0.15)
                return DimensionErrorCode.CrestWidthTooSmall;
            if (crestHeight < 0.1)
                return DimensionErrorCode.CrestHeightTooSmall;
            if (crestWidth > approachWidth)
                return DimensionErrorCode.CrestRatioOutOfRange;
            if (MaxHeight < 0.03)
                return DimensionErrorCode.MaxHeightOutOfRange;
            if (MaxHeight / crestHeight > 2.5)
                return DimensionErrorCode.CrestHeadRatioOutOfRange;
            return DimensionErrorCode.Ok;
        }

        protected override double Discharge(double head)
        {
            double ce = ceBase + ceSlope * head / crestHeight;
            return ce * 2.0 / 3.0 * Math.Sqrt(2 * G) * effectiveWidth * Math.Pow(head + HeadCorrection, 1.5);
        }
    }

    /// <summary>
    /// Rectangular broad-crested weir across the channel: Q = Cd·2/3·sqrt(2g/3)·b·H^1.5 with the
    /// total head H (approach velocity included) and Cd = 0.93 + 0.10·H/L.
    /// </summary>
    public class RectangularBroadCrestedWeir : FlowLinearisationInterface
    {
        private readonly double crestHeight;
        private readonly double crestLength;
        private readonly double crestWidth;
        private double factor;

        public RectangularBroadCrestedWeir(double crestHeight, double crestLength, double crestWidth,
            double minHeight, double maxHeight) : base(minHeight, maxHeight)
        {
            this.crestHeight = crestHeight;
            this.crestLength = crestLength;
            this.crestWidth = crestWidth;
        }

        protected override void InitDimensions()
        {
            factor = 2.0 / 3.0 * Math.Sqrt(2 * G / 3) * crestWidth;
        }

        protected override DimensionErrorCode CheckDimensions()
        {
            if (!AllFinite(crestHeight, crestLength, crestWidth))
                return DimensionErrorCode.InvalidInput;
            if (crestWidth < 0.15)
                return DimensionErrorCode.CrestWidthTooSmall;
            if (crestHeight < 0.1)
                return DimensionErrorCode.CrestHeightTooSmall;
            if (crestLength < 0.2)
                return DimensionErrorCode.CrestLengthTooSmall;
            if (MaxHeight < 0.06)
                return DimensionErrorCode.MaxHeightOutOfRange;
            if (MaxHeight / crestLength > 0.85)
                return DimensionErrorCode.CrestLengthRatioOutOfRange;
            if (MaxHeight / crestHeight > 1.5)
                return DimensionErrorCode.CrestHeadRatioOutOfRange;
            return DimensionErrorCode.Ok;
        }

        protected override double Discharge(double head)
        {
            return WithApproachVelocity(head, crestWidth * (head + crestHeight),
                h => (0.93 + 0.10 * h / crestLength) * factor * Math.Pow(h, 1.5));
        }
    }
}
