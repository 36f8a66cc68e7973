// Stand-in for the flow linearisation library (namespace FlowLinearisation.Flume): long-throated
// critical-depth flumes after ISO 4359 (rectangular, trapezoidal and U-shaped throat) in a
// rectangular approach channel. Lengths in m, discharge in m³/s.
using System;

namespace FlowLinearisation.Flume
{
    /// <summary>
    /// Common part of the flumes: Q = Cd · Q_critical(H), Q_critical from the critical depth in
    /// the throat for the total head H (measured head plus approach velocity head), and
    /// Cd = (1 - 0.006·L/b)·(1 - 0.003·L/h)^1.5 for the boundary layer along the throat.
    /// </summary>
    public abstract class CriticalDepthFlume : FlowLinearisationInterface
    {
        protected readonly double approachWidth;
        protected readonly double throatWidth;
        protected readonly double humpHeight;
        protected readonly double throatLength;
        private double widthTerm;

        protected CriticalDepthFlume(double approachWidth, double throatWidth, double humpHeight, double throatLength,
            double minHeight, double maxHeight) : base(minHeight, maxHeight)
        {
            this.approachWidth = approachWidth;
            this.throatWidth = throatWidth;
            this.humpHeight = humpHeight;
            this.throatLength = throatLength;
        }

        protected override void InitDimensions()
        {
            widthTerm = throatWidth > 0 ? 1 - 0.006 * throatLength / throatWidth : double.NaN;
        }

        protected override DimensionErrorCode CheckDimensions()
        {
            if (!AllFinite(approachWidth, throatWidth, humpHeight, throatLength))
                return DimensionErrorCode.InvalidInput;
            if (approachWidth <= 0)
                return DimensionErrorCode.ApproachWidthTooSmall;
            if (throatWidth < 0.1)
                return DimensionErrorCode.ThroatWidthTooSmall;
            if (throatWidth >= approachWidth)
                return DimensionErrorCode.ThroatWidthTooLarge;
            if (throatLength < 1.0)
                return DimensionErrorCode.ThroatLengthTooSmall;
            if (humpHeight < 0)
                return DimensionErrorCode.HumpHeightTooSmall;
            // A hump, where there is one, must be at least 0.1 m high.
            if (humpHeight > 0 && humpHeight < 0.1)
                return DimensionErrorCode.HumpHeightTooLow;
            if (MaxHeight < 0.05)
                return DimensionErrorCode.MaxHeightOutOfRange;
            if (MaxHeight / throatWidth > 3)
                return DimensionErrorCode.ThroatRatioOutOfRange;
            if (MaxHeight / throatLength > 0.5)
                return DimensionErrorCode.HeadRatioOutOfRange;
            return DimensionErrorCode.Ok;
        }

        protected override double Discharge(double head)
        {
            double cd = widthTerm * Math.Pow(Math.Max(0, 1 - 0.003 * throatLength / head), 1.5);
            return WithApproachVelocity(head, approachWidth * (head + humpHeight), h => cd * CriticalFlow(h));
        }

        /// <summary>Flow through the throat at critical depth for the total head h.</summary>
        protected virtual double CriticalFlow(double h)
        {
            // h = y + A/(2T) grows with the depth y: find y by bisection.
            double low = 0, high = h;
            for (int i = 0; i < 80; i++)
            {
                double y = (low + high) / 2;
                if (y + Area(y) / (2 * TopWidth(y)) > h) high = y; else low = y;
            }
            double depth = (low + high) / 2;
            double area = Area(depth);
            return area * Math.Sqrt(G * area / TopWidth(depth));
        }

        /// <summary>Wetted area of the throat at depth y.</summary>
        protected abstract double Area(double y);

        /// <summary>Water surface width of the throat at depth y.</summary>
        protected abstract double TopWidth(double y);
    }

    public class RectangularFlume : CriticalDepthFlume
    {
        public RectangularFlume(double approachWidth, double throatWidth, double humpHeight, double throatLength,
            double minHeight, double maxHeight)
            : base(approachWidth, throatWidth, humpHeight, throatLength, minHeight, maxHeight)
        {
        }

        protected override double CriticalFlow(double h)
        {
            // Critical depth 2/3·h in a rectangle: Q = b·sqrt(g)·(2/3·h)^1.5.
            return throatWidth * Math.Sqrt(G) * Math.Pow(2.0 / 3.0 * h, 1.5);
        }

        protected override double Area(double y) { return throatWidth * y; }

        protected override double TopWidth(double y) { return throatWidth; }
    }

    public class TrapezoidalFlume : CriticalDepthFlume
    {
        private readonly double slope;

        /// <param name="slope">Side slope of the throat, horizontal per vertical.</param>
        public TrapezoidalFlume(double slope, double approachWidth, double throatWidth, double humpHeight,
            double throatLength, double minHeight, double maxHeight)
            : base(approachWidth, throatWidth, humpHeight, throatLength, minHeight, maxHeight)
        {
            this.slope = slope;
        }

        protected override DimensionErrorCode CheckDimensions()
        {
            if (!AllFinite(slope))
                return DimensionErrorCode.InvalidInput;
            if (slope <= 0 || slope > 3)
                return DimensionErrorCode.SlopeOutOfRange;
            return base.CheckDimensions();
        }

        protected override double Area(double y) { return (throatWidth + slope * y) * y; }

        protected override double TopWidth(double y) { return throatWidth + 2 * slope * y; }
    }

    /// <summary>U-shaped throat: a half circle with the throat width as diameter, vertical sides above.</summary>
    public class UShapedFlume : CriticalDepthFlume
    {
        public UShapedFlume(double approachWidth, double throatWidth, double humpHeight, double throatLength,
            double minHeight, double maxHeight)
            : base(approachWidth, throatWidth, humpHeight, throatLength, minHeight, maxHeight)
        {
        }

        protected override double Area(double y)
        {
            double r = throatWidth / 2;
            if (y >= r)
                return Math.PI * r * r / 2 + throatWidth * (y - r);
            double angle = 2 * Math.Acos((r - y) / r);
            return r * r * (angle - Math.Sin(angle)) / 2;
        }

        protected override double TopWidth(double y)
        {
            double r = throatWidth / 2;
            return y >= r ? throatWidth : 2 * Math.Sqrt(y * (2 * r - y));
        }
    }
}
