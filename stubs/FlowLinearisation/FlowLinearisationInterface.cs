// Stand-in for the flow linearisation library (namespace FlowLinearisation): the outside code that
// turns the dimensions of an open channel (flume or weir) into a discharge curve and the 32-point
// height/flow linearisation table. Lengths and heights are in metres (unit code 45), discharge in
// m³/s (unit code 28), the notch angle in degrees, the trapezoid slope as horizontal per vertical.
using System;

namespace FlowLinearisation
{
    /// <summary>
    /// Result of CheckFlumeDimensions. The callers name the same check differently (they show the
    /// same message text for it), so the names at one position share one value.
    /// </summary>
    public enum DimensionErrorCode
    {
        Ok = 0, NoError = 0,
        ThroatLengthTooSmall = 1, ApproachWidthTooBig = 1, ParamFwP1OutRange = 1, Crest = 1,
        ThroatWidthTooSmall = 2, ApproachWidthTooLow = 2, ParamFwP2OutRange = 2, PFlumeHeightMax = 2,
        ThroatWidthTooLarge = 3, ApproachWidthZeroOrNegativ = 3, ParamFwP3OutRange = 3, DifferentFlumeType = 3,
        HumpHeightTooSmall = 4, AreaIsZeroOrNagativ = 4, ParamFwP4OutRange = 4, PFlumeCondition = 4,
        ApproachWidthTooSmall = 5, AreaTooLow = 5, ParamOpengMin3OutRange = 5, FlowValueTooSmall = 5,
        HumpHeightTooLow = 6, ParamOpengMin4OutRange = 6, PFlumeB1Error = 6,
        SlopeOutOfRange = 7, BoundaryDistanceToLowWeirs = 7, ParamOpengMin5OutRange = 7, RectangularNotchOption = 7,
        ThroatRatioOutOfRange = 8, CrestHeightToSmall = 8, ParamOpengMin6OutRange = 8, TrapezNotchOption = 8,
        InvalidInput = 9, FlumeDimensionProblem1 = 9, ParamAngleOutRange = 9, OptionalF1DF2 = 9,
        CalculationFailed = 10, FlumeDimensionProblem2 = 10, ParamAngleOfSlopeOutRange = 10, OptionalF1_F2 = 10,
        // HumpHeightTooLow already names position 6, so this position's other name for it is
        // BoundaryDistanceToLowFlumes (one caller lists the two the other way round).
        HeadRatioOutOfRange = 11, ParamRwuP5OutRange = 11, ITypFlumeCondition = 11, BoundaryDistanceToLowFlumes = 11,
        NotchAngleOutOfRange = 12, HumpHeightTooLow1 = 12, ParamRwuP6OutRange = 12, PIITubeCondition = 12,
        NotchHeadOutOfRange = 13, HumpHeightTooLow2 = 13, ParamRwuP7OutRange = 13, PFlumeH1 = 13,
        CrestRatioOutOfRange = 14, HumpHeightTooLow3 = 14, ParamRwuP8OutRange = 14, PFlumeF = 14,
        CrestHeadRatioOutOfRange = 15, HumpHeightTooLow4 = 15, ParamScreenWidthOutRange = 15, RectCond = 15,
        CrestWidthTooSmall = 16, HumpHeightTooLow5 = 16, ParamCrestHeightOutRange = 16, DistanceCond = 16,
        CrestHeightTooSmall = 17, HumpHeightTooLow6 = 17, ParamNotchSlopeOutRange = 17, PITubeHeightMax = 17,
        CrestLengthTooSmall = 18, HumpHeightTooLow7 = 18, ParamApproachWidthOutRange = 18, MaxWidth = 18,
        CrestLengthRatioOutOfRange = 19, HumpHeightZero = 19, ParamSlopeOutRange = 19, SideNotch450 = 19,
        MaxHeightOutOfRange = 20, ThroatLengthToSmall = 20, ParamRenshawMaxFlowOutRange = 20, H2Max = 20,
    }

    /// <summary>
    /// One flume or weir between minHeight and maxHeight: Init, CheckFlumeDimensions, then the
    /// table (height % of maxHeight against flow % of the flow at maxHeight) and single values.
    /// </summary>
    public abstract class FlowLinearisationInterface
    {
        protected const double G = 9.81;
        private const int TablePoints = 32;

        private readonly double minHeight;
        private readonly double maxHeight;
        private bool initialised;

        protected FlowLinearisationInterface(double minHeight, double maxHeight)
        {
            this.minHeight = minHeight;
            this.maxHeight = maxHeight;
        }

        protected double MaxHeight { get { return maxHeight; } }

        /// <summary>Works out the coefficients that depend on the dimensions only.</summary>
        public void Init()
        {
            InitDimensions();
            initialised = true;
        }

        public DimensionErrorCode CheckFlumeDimensions()
        {
            RequireInit();
            if (!IsFinite(minHeight) || !IsFinite(maxHeight))
                return DimensionErrorCode.InvalidInput;
            if (minHeight < 0 || maxHeight <= minHeight)
                return DimensionErrorCode.MaxHeightOutOfRange;
            DimensionErrorCode result = CheckDimensions();
            if (result != DimensionErrorCode.Ok)
                return result;
            double flow = Discharge(maxHeight);
            return IsFinite(flow) && flow > 0 ? DimensionErrorCode.Ok : DimensionErrorCode.CalculationFailed;
        }

        /// <summary>Discharge in m³/s for a head in m; no flow at or below zero head.</summary>
        public double GetDischargeValueForHeight(double height)
        {
            RequireInit();
            return height > 0 ? Discharge(height) : 0;
        }

        /// <summary>
        /// 32 rows of {height % of maxHeight, flow % of the flow at maxHeight}, evenly spaced from
        /// minHeight to maxHeight. Throws when the flow at maxHeight is no usable number.
        /// </summary>
        public float[,] CalcLinearisationTable()
        {
            RequireInit();
            double maxFlow = GetDischargeValueForHeight(maxHeight);
            if (!IsFinite(maxFlow) || maxFlow <= 0 || maxHeight <= minHeight)
                throw new InvalidOperationException("The flow at the maximum height gives no valid value.");
            float[,] table = new float[TablePoints, 2];
            for (int i = 0; i < TablePoints; i++)
            {
                double height = minHeight + (maxHeight - minHeight) * i / (TablePoints - 1);
                double flow = GetDischargeValueForHeight(height);
                if (!IsFinite(flow))
                    throw new InvalidOperationException("The flow at height " + height + " m gives no valid value.");
                table[i, 0] = (float)(height / maxHeight * 100.0);
                table[i, 1] = (float)(flow / maxFlow * 100.0);
            }
            return table;
        }

        protected abstract void InitDimensions();

        protected abstract DimensionErrorCode CheckDimensions();

        /// <summary>Discharge for a head above zero.</summary>
        protected abstract double Discharge(double head);

        protected static bool IsFinite(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        protected static bool AllFinite(params double[] values)
        {
            foreach (double value in values)
                if (!IsFinite(value)) return false;
            return true;
        }

        /// <summary>
        /// Solves Q = flowForHead(h + v²/2g) with v = Q / approachArea (the velocity head of the
        /// approach channel) by iteration; NaN when it does not settle.
        /// </summary>
        protected static double WithApproachVelocity(double head, double approachArea, Func<double, double> flowForHead)
        {
            double flow = flowForHead(head);
            for (int i = 0; i < 200; i++)
            {
                double velocity = flow / approachArea;
                double next = flowForHead(head + velocity * velocity / (2 * G));
                if (Math.Abs(next - flow) <= 1e-12 + 1e-10 * next)
                    return next;
                flow = next;
            }
            return double.NaN;
        }

        /// <summary>Linear interpolation in a table with ascending xs, clamped at both ends.</summary>
        protected static double Interpolate(double[] xs, double[] ys, double x)
        {
            if (x <= xs[0]) return ys[0];
            for (int i = 1; i < xs.Length; i++)
                if (x <= xs[i])
                    return ys[i - 1] + (ys[i] - ys[i - 1]) * (x - xs[i - 1]) / (xs[i] - xs[i - 1]);
            return ys[ys.Length - 1];
        }

        private void RequireInit()
        {
            if (!initialised)
                throw new InvalidOperationException("Init must be called first.");
        }
    }
}
