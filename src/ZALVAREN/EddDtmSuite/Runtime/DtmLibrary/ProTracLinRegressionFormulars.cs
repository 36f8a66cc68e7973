/*
 * Turns calibration points into curves for plotting and holds the unit conversions that each curve
 * type needs. There are four implementations of GetRegressionCurve: plain points, step, log fit
 * and exponential fit. Each concrete formula uses one of them, reads only active points, widens
 * the shared Min/Max X/Y range fields with them and returns a new LinearizationPoint array. The
 * fitted formulas then sample RegressionPoints x values across the MinXGraphic to MaxXGraphic
 * span, so the range must be widened before those properties are read. The exponential family fits
 * density against the natural log of X, converting Y to density with GetValueInDensity and back
 * with GetValueInUnit, which subclasses override per unit.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Base for all the curve formulas: holds the plotting range, the correlation status and an
    /// identity unit conversion, and draws an empty curve unless GetRegressionCurve is overridden.
    /// </summary>
    public abstract class ProTracLinRegressionFormularBase
    {
        /// <summary>
        /// Range fields start at 0 by default, so unless MinX to MaxY are set first, every curve's
        /// range includes 0 on both axes; GetRegressionCurve only ever moves them outward, and they
        /// persist across calls on the same instance.
        /// </summary>
        protected double MinXValue;
        protected double MaxXValue;
        protected double MinYValue;
        protected double MaxYValue;
        /// <summary>
        /// Stays notset until a fit assigns it; among the formulas here only the exponential fit
        /// and its subclasses do.
        /// </summary>
        public ProTracLinRegressionFormularBase.CorrelationStatusEnum CorrelationStatus
        {
            get
            {
                return CorrelationStatusValue;
            }
        }
        /// <summary>
        /// Identity for formulas whose Y axis already is density; overrides map density to their
        /// unit and must be inverted by GetValueInDensity, because the exponential fit converts Y
        /// to density, fits, and converts each sample back.
        /// </summary>
        public virtual double GetValueInUnit(double valueInDensity)
        {
            return valueInDensity;
        }
        public virtual double GetValueInDensity(double valueInUnit)
        {
            return valueInUnit;
        }
        /// <summary>
        /// Returning an empty array means a formula that doesn't override this draws nothing.
        /// </summary>
        public virtual LinearizationPoint[] GetRegressionCurve(LinearizationPoint[] points)
        {
            return new LinearizationPoint[0];
        }
        /// <summary>
        /// Setting the bounds before GetRegressionCurve fixes a starting range that the points can
        /// only widen, never narrow.
        /// </summary>
        public double MinX
        {
            get
            {
                return MinXValue;
            }
            set
            {
                MinXValue = value;
            }
        }
        public double MaxX
        {
            get
            {
                return MaxXValue;
            }
            set
            {
                MaxXValue = value;
            }
        }
        public double MinY
        {
            get
            {
                return MinYValue;
            }
            set
            {
                MinYValue = value;
            }
        }
        public double MaxY
        {
            get
            {
                return MaxYValue;
            }
            set
            {
                MaxYValue = value;
            }
        }
        /// <summary>
        /// Rounds the lower bound outward by mirroring, -CalcMaxShowVal(-x): MinX = -37 gives -50,
        /// while a zero or positive MinX comes back unchanged because CalcMaxShowVal passes
        /// non-positive input through.
        /// </summary>
        public double MinXGraphic
        {
            get
            {
                return -CalcMaxShowVal(-MinXValue);
            }
        }
        /// <summary>
        /// Rounds MaxX up to the next 1-2-5 step, e.g. 3 gives 5 and 37 gives 50; zero or negative
        /// values are returned unchanged.
        /// </summary>
        public double MaxXGraphic
        {
            get
            {
                return CalcMaxShowVal(MaxXValue);
            }
        }
        public double MinYGraphic
        {
            get
            {
                return -CalcMaxShowVal(-MinYValue);
            }
        }
        public double MaxYGraphic
        {
            get
            {
                return CalcMaxShowVal(MaxYValue);
            }
        }
        /// <summary>
        /// Written directly by subclasses during a fit and exposed read-only through
        /// CorrelationStatus.
        /// </summary>
        protected ProTracLinRegressionFormularBase.CorrelationStatusEnum CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.notset;
        public enum CorrelationStatusEnum
        {
            notset,
            ok,
            warning,
            error,
        }
        protected ProTracLinRegressionFormularBase()
        {
        }
        /// <summary>
        /// This overload always passes false, so the graphic bounds use the 0.001 floor rather than
        /// the 1e-6 one.
        /// </summary>
        protected static double CalcMaxShowVal(double dVal)
        {
            return CalcMaxShowVal(dVal, false);
        }
        /// <summary>
        /// Rounds a positive value up to 1, 2, 5 or 10 times its power of ten: 37 has log10 1.568,
        /// iLog 1, mantissa 3.7, which is at most 4.75, so the result is 5 * 10 = 50. Zero,
        /// negative and NaN inputs fail the test below and come back unchanged.
        /// </summary>
        protected static double CalcMaxShowVal(double dVal, bool isDegApi)
        {
            double dResult = dVal;
            if (dVal > 0)
            {
                double dLog = Math.Log10(dVal);
                double dLogFloor = Math.Floor(dLog);

                int iLog = (int)dLogFloor;
                // Mantissa lies in [1, 10]; rounding to six places lets a mantissa sitting on a
                // boundary such as 4.75 compare as exactly that instead of a few ulps above it.
                double dVal2 = Math.Round(Math.Pow(10, dLog - iLog), 6);
                if (isDegApi)
                {
                    // With isDegApi, anything below 1e-6 (iLog -7 or less) is lifted to mantissa 1
                    // at 1e-6 and so ends as 2e-6.
                    if (iLog <= -7)
                    {
                        iLog = -6;
                        dVal2 = 1;
                    }
                }
                else
                {
                    // Otherwise anything below 0.001 is lifted the same way: 0.0005 has iLog -4,
                    // becomes mantissa 1 at 1e-3, and ends as 0.002.
                    if (iLog <= -4)
                    {
                        iLog = -3;
                        dVal2 = 1;
                    }

                }
                // Mantissa up to 1.9 gives 2, up to 4.75 gives 5, anything larger gives 10; so 9.6
                // becomes 10 and an exact 1.0 becomes 2.
                if (dVal2 <= 0.95)
                    dResult = Math.Pow(10, iLog);
                else if (dVal2 <= 1.9)
                    dResult = Math.Pow(10, iLog) * 2;
                else if (dVal2 <= 4.75)
                    dResult = Math.Pow(10, iLog) * 5;
                else
                    dResult = Math.Pow(10, iLog) * 10;
            }
            return dResult;
        }
        /// <summary>
        /// Samples start at MinXGraphic and step by span / RegressionPoints, so the last one lands
        /// one step short of MaxXGraphic. The field is static and writable, so changing it affects
        /// every instance.
        /// </summary>
        protected static int RegressionPoints = 128;
        /// <summary>
        /// Tolerance used throughout to treat a value as zero before a logarithm or a division.
        /// </summary>
        protected static double compareThreshold = 0.0000001;
    }

    /// <summary>
    /// Draws the active points themselves, with no fitting.
    /// </summary>
    public class ProTracLinRegressionFormularLinear : ProTracLinRegressionFormularBase
    {
        /// <summary>
        /// Returns new point objects for the active points in input order, widening the stored
        /// range with each one; inactive points are dropped.
        /// </summary>
        public override LinearizationPoint[] GetRegressionCurve(LinearizationPoint[] points)
        {
            System.Collections.ArrayList validPoints = new System.Collections.ArrayList();
            foreach (LinearizationPoint P in points)
            {
                if (P.IsActive)
                {
                    validPoints.Add(new LinearizationPoint(P.X, P.Y));
                    if (P.X > MaxXValue)
                        MaxXValue = P.X;
                    if (P.X < MinXValue)
                        MinXValue = P.X;
                    if (P.Y > MaxYValue)
                        MaxYValue = P.Y;
                    if (P.Y < MinYValue)
                        MinYValue = P.Y;
                }
            }
            LinearizationPoint[] returnArray = new LinearizationPoint[validPoints.Count];
            validPoints.CopyTo(returnArray);
            return returnArray;
        }
    }
    /// <summary>
    /// Draws a staircase: each active point's Y holds until the next active point's X, where a
    /// vertical riser jumps to the new Y.
    /// </summary>
    public class ProTracLinRegressionFormularStep : ProTracLinRegressionFormularBase
    {
        /// <summary>
        /// With the range starting at 0, active points (1,10) and (3,20) give (0,10), (3,10),
        /// (3,20), (5,20): the first step starts at MinXGraphic and the last runs out to
        /// MaxXGraphic, which is 3 rounded up to 5.
        /// </summary>
        public override LinearizationPoint[] GetRegressionCurve(LinearizationPoint[] points)
        {
            System.Collections.ArrayList validPoints = new System.Collections.ArrayList();
            // An empty input returns an empty array with no closing segment.
            if (points.Length != 0)
            {
                // Y of the last active point, used as the foot of the next riser and for the
                // closing segment; stays 0 if no point is active.
                double dPrevious = 0;
                foreach (LinearizationPoint P in points)
                {
                    if (P.IsActive)
                    {
                        if (validPoints.Count == 0)
                        {
                            double dNew = P.X;
                            if (dNew < MinXValue)
                                MinXValue = dNew;
                            // MinX is widened by this first X before MinXGraphic is read, so the
                            // first step starts at or left of it; later points never adjust MinX.
                            validPoints.Add(new LinearizationPoint(MinXGraphic, P.Y));
                        }
                        else
                        {
                            // Riser at this X: first at the previous Y, then at this Y.
                            validPoints.Add(new LinearizationPoint(P.X, dPrevious));
                            validPoints.Add(new LinearizationPoint(P.X, P.Y));
                        }
                        {
                            double dNew = P.X;
                            if (dNew > MaxXValue)
                                MaxXValue = dNew;
                        }

                        dPrevious = P.Y;
                        if (P.Y > MaxYValue)
                            MaxYValue = P.Y;
                        if (P.Y < MinYValue)
                            MinYValue = P.Y;

                    }
                }
                // Closing horizontal segment to the rounded-up right edge, read after every active
                // X has widened MaxX. If points is non-empty but none is active, this is the only
                // point returned, at height 0.
                validPoints.Add(new LinearizationPoint(MaxXGraphic, dPrevious));
            }
            LinearizationPoint[] returnArray = new LinearizationPoint[validPoints.Count];
            validPoints.CopyTo(returnArray);
            return returnArray;
        }
    }
    /// <summary>
    /// Adds no members and behaves exactly like the step formula.
    /// </summary>
    public class ProTracLinRegressionFormularStepDegApi : ProTracLinRegressionFormularStep
    {
    }
    /// <summary>
    /// Fits y = a·ln(x) + b to the active points, optionally anchored so the curve crosses y = 0 at
    /// x = WeighCountNullRate.
    /// </summary>
    public class ProTracLinRegressionFormularWeightrac : ProTracLinRegressionFormularBase
    {
        public ProTracLinRegressionFormularWeightrac(double WeighCountNullRate)
        {
            this.WeighCountNullRate = WeighCountNullRate;
        }
        /// <summary>
        /// Zero or near zero disables the anchor; any other value is used through Math.Log and also
        /// widens the X range.
        /// </summary>
        private double WeighCountNullRateValue = 0;
        public double WeighCountNullRate
        {
            get
            {
                return WeighCountNullRateValue;
            }
            set
            {
                WeighCountNullRateValue = value;
            }
        }
        /// <summary>
        /// Collects active X and Y and widens the range, builds least-squares sums over ln(X) and
        /// Y, then samples the fitted curve across the graphic X range.
        /// </summary>
        public override LinearizationPoint[] GetRegressionCurve(LinearizationPoint[] points)
        {
            System.Collections.ArrayList validPoints = new System.Collections.ArrayList();
            System.Collections.ArrayList List1 = new System.Collections.ArrayList();
            System.Collections.ArrayList List2 = new System.Collections.ArrayList();
            foreach (LinearizationPoint P in points)
            {
                if (P.IsActive)
                {
                    List1.Add(P.X);
                    List2.Add(P.Y);
                    if (P.X < MinXValue)
                        MinXValue = P.X;
                    if (P.X > MaxXValue)
                        MaxXValue = P.X;
                    if (P.Y > MaxYValue)
                        MaxYValue = P.Y;
                    if (P.Y < MinYValue)
                        MinYValue = P.Y;
                }
            }

            if (List1.Count > 0)
            {
                // The ArrayLists hold boxed doubles; ToArray with typeof(double) unboxes them into
                // typed arrays.
                double[] Count1 = (double[])List1.ToArray(typeof(double));
                double[] ImpulsRate = (double[])List2.ToArray(typeof(double));

                // The anchor X widens the X range so the sampled curve reaches it.
                if (WeighCountNullRate < MinXValue)
                    MinXValue = WeighCountNullRate;
                if (WeighCountNullRate > MaxXValue)
                    MaxXValue = WeighCountNullRate;

                // n is a double so that 1 / n below is a floating division rather than an integer
                // one.
                int l = Count1.Length;
                double n = l;

                double dSumLogCount1 = 0;
                double dSumImpulsRate = 0;
                // A nonzero WeighCountNullRate acts as an extra data point (ln W, 0): it seeds the
                // sums and raises n by one.
                bool bIncludeWeighograph = Math.Abs(WeighCountNullRate - 0) >= compareThreshold;
                if (bIncludeWeighograph)
                {
                    dSumLogCount1 = Math.Log(WeighCountNullRate);
                    dSumImpulsRate = 0;
                    n++;
                }

                // The Diff0 variables hold Σln(x) and Σy; the dSumLogCount1 and dSumImpulsRate
                // names are reused in the loop as the per-point ln(x) and y.
                double dSumLogCount1Diff0 = dSumLogCount1;
                double dSumImpulsRateDiff0 = dSumImpulsRate;
                double dSumLogCount1ImpulsRate = dSumLogCount1 * dSumImpulsRate;
                double dSumLogCount1Sqare = dSumLogCount1 * dSumLogCount1;
                double dSumImpulsRateSqare = dSumImpulsRate * dSumImpulsRate;

                for (int i = 0; i < l; i++)
                {
                    // Zero X can't be logged, so the point is left out of the sums and n is
                    // reduced so the averages count only summed points.
                    if (Math.Abs(Count1[i] - 0) < compareThreshold)
                    {
                        n--;
                    }
                    else
                    {
                        dSumLogCount1 = Math.Log(Count1[i]);
                        dSumImpulsRate = ImpulsRate[i];

                        dSumLogCount1Diff0 += dSumLogCount1;
                        dSumImpulsRateDiff0 += dSumImpulsRate;

                        dSumLogCount1ImpulsRate += dSumLogCount1 * dSumImpulsRate;
                        dSumLogCount1Sqare += dSumLogCount1 * dSumLogCount1;
                        dSumImpulsRateSqare += dSumImpulsRate * dSumImpulsRate;
                    }
                }

                // Needs at least two active points, or one plus the anchor; with fewer nothing is
                // drawn and an empty array is returned.
                if (Count1.Length >= 2 || (Count1.Length >= 1 && bIncludeWeighograph))
                {
                    double dFactor;
                    {
                        // Slope a = Sxy / Sxx with Sxy = Σxy − ΣxΣy/n and Sxx = Σxx − (Σx)²/n. For
                        // points (1,0) and (e,1), ln gives 0 and 1, so Σx = Σy = Σxy = Σxx = 1
                        // with n = 2, Sxy = Sxx = 0.5 and a = 1.
                        double dSUM_xy_mx = dSumLogCount1ImpulsRate - ((1 / n) * dSumLogCount1Diff0 * dSumImpulsRateDiff0);
                        double dSUM_xx_mx = dSumLogCount1Sqare - ((1 / n) * dSumLogCount1Diff0 * dSumLogCount1Diff0);
                        dFactor = dSUM_xy_mx / dSUM_xx_mx;
                    }
                    double dDiff;
                    // Anchored: b is chosen so that a·ln(W) + b = 0, forcing the curve through (W,
                    // 0) instead of using the least-squares intercept.
                    if (bIncludeWeighograph)
                    {
                        dDiff = -dFactor * Math.Log(WeighCountNullRate);
                    }
                    else
                    {
                        // Unanchored: least-squares intercept b = mean(y) − a·mean(ln x); in the
                        // example above b = 0.5 − 0.5 = 0, giving y = ln x.
                        dDiff = (1 / n) * dSumImpulsRateDiff0 - dFactor * ((1 / n) * dSumLogCount1Diff0);
                    }

                    // Samples RegressionPoints x values from MinXGraphic upward in equal steps.
                    double dSchrittWeite = (MaxXGraphic - MinXGraphic) / RegressionPoints;
                    for (int i = 0; i < RegressionPoints; i++)
                    {
                        double dX = MinXGraphic + i * dSchrittWeite;
                        double dY = dFactor * Math.Log(dX) + dDiff;
                        validPoints.Add(new LinearizationPoint(dX, dY));
                    }
                }
            }


            LinearizationPoint[] returnArray = new LinearizationPoint[validPoints.Count];
            validPoints.CopyTo(returnArray);
            return returnArray;
        }
    }

    /// <summary>
    /// Fits density against ln(X): each Y is converted with GetValueInDensity, the fit is density =
    /// a·ln(x) + b, and each sampled density is converted back with GetValueInUnit, so subclasses
    /// only supply the two conversions. It also reports the correlation coefficient and the status.
    /// </summary>
    public class ProTracLinRegressionFormularExponentiell : ProTracLinRegressionFormularBase
    {
        private double AbsorbtionCoeffValue;
        private double ThicknessValue;
        /// <summary>
        /// NaN until GetRegressionCurve runs with at least one active point.
        /// </summary>
        private double CorrelationCoeffValue = double.NaN;
        public ProTracLinRegressionFormularExponentiell(double Thickness, double AbsorbtionCoeff)
        {
            this.AbsorbtionCoeff = AbsorbtionCoeff;
            this.Thickness = Thickness;
        }
        public double AbsorbtionCoeff
        {
            get
            {
                return AbsorbtionCoeffValue;
            }
            set
            {
                AbsorbtionCoeffValue = value;
            }
        }
        public double Thickness
        {
            get
            {
                return ThicknessValue;
            }
            set
            {
                ThicknessValue = value;
            }
        }
        public double CorrelationCoeff
        {
            get
            {
                return CorrelationCoeffValue;
            }
        }
        /// <summary>
        /// Collects and ranges the active points, computes the correlation, draws a least-squares
        /// curve for more than two points or a two-parameter exponential model for one or two, then
        /// sets the status.
        /// </summary>
        public override LinearizationPoint[] GetRegressionCurve(LinearizationPoint[] points)
        {
            System.Collections.ArrayList validPoints = new System.Collections.ArrayList();
            System.Collections.ArrayList List1 = new System.Collections.ArrayList();
            System.Collections.ArrayList List2 = new System.Collections.ArrayList();
            foreach (LinearizationPoint P in points)
            {
                if (P.IsActive)
                {
                    List1.Add(P.X);
                    List2.Add(P.Y);
                    if (P.X < MinXValue)
                        MinXValue = P.X;
                    if (P.X > MaxXValue)
                        MaxXValue = P.X;
                    if (P.Y > MaxYValue)
                        MaxYValue = P.Y;
                    if (P.Y < MinYValue)
                        MinYValue = P.Y;
                }
            }

            if (List1.Count > 0)
            {
                double[] Count1 = (double[])List1.ToArray(typeof(double));
                double[] ImpulsRate = (double[])List2.ToArray(typeof(double));


                // Correlation used for the status; it stays 1 when it can't be computed, which
                // leaves the status ok.
                double dCof = 1;

                double dI;
                double dReal;
                double dX;
                double dSumI = 0;
                double dSumReal = 0;
                double dSumIReal = 0;
                double dSumISquare = 0;
                double dSumRealSquare = 0;

                int n = Count1.Length;
                // Double so that 1 / regN is a floating division; it counts only points whose X is
                // not near zero, while n counts them all.
                double regN = n;
                for (int i = 0; i < n; i++)
                {
                    if (Math.Abs(Count1[i] - 0) < compareThreshold)
                    {
                        regN--;
                    }
                    else
                    {
                        dI = Math.Log(Count1[i]);
                        dReal = GetValueInDensity(ImpulsRate[i]);


                        dSumI += dI;
                        dSumReal += dReal;
                        dSumIReal += dI * dReal;
                        dSumISquare += dI * dI;
                        dSumRealSquare += dReal * dReal;
                    }
                }


                // |r| = |Sxy| / sqrt(Sxx·Syy) over ln(X) and density, rounded to six places; if no
                // point was summed or either variance is zero, the coefficient is reported as 1.
                CorrelationCoeffValue = 1;
                if (regN > 0)
                {
                    double dSUM_xy_mx = dSumIReal - 1 / regN * dSumI * dSumReal;
                    double dSumEnd = Math.Sqrt((dSumISquare - 1 / regN * dSumI * dSumI) * (dSumRealSquare - 1 / regN * dSumReal * dSumReal));
                    if (dSumEnd != 0)
                    {
                        dCof = Math.Abs(dSUM_xy_mx / dSumEnd);

                        CorrelationCoeffValue = Math.Round(dCof, 6);
                    }
                }


                // More than two active points: least-squares line in (ln x, density), sampled like
                // the log fit.
                if (Count1.Length > 2)
                {
                    double dFactor;
                    double dSUM_xy_mx = dSumIReal - 1 / regN * dSumI * dSumReal;
                    double dSUM_xx_mx = dSumISquare - 1 / regN * dSumI * dSumI;
                    dFactor = dSUM_xy_mx / dSUM_xx_mx;
                    double dDiff = 1 / regN * dSumReal - dFactor * (1 / regN * dSumI);
                    double dSchrittWeite = (MaxXGraphic - MinXGraphic) / RegressionPoints;
                    for (int i = 0; i < RegressionPoints; i++)
                    {
                        // Each sampled x gives a density a·ln(x) + b, which GetValueInUnit maps to
                        // the formula's unit.
                        double dNewX = MinXGraphic + i * dSchrittWeite;
                        double dNewReal = dFactor * Math.Log(dNewX) + dDiff;
                        double dNewY = GetValueInUnit(dNewReal);
                        validPoints.Add(new LinearizationPoint(dNewX, dNewY));
                    }
                }
                else
                    if (Count1.Length == 2 || Count1.Length == 1)
                    {
                        double dCof0;
                        double dRefCount;
                        double dNewX;
                        double dX2Dens;
                        // With one or two points the model count = ref·exp(c·density) is built
                        // directly; one point takes c from the product of absorption coefficient
                        // and thickness times −100.
                        if (Count1.Length == 1)
                        {
                            dCof0 = -(AbsorbtionCoeff * Thickness * 100);
                        }
                        else
                        {
                            // Two points: c is the log of the count ratio over the density
                            // difference; counts 1000 at density 1.0 and 500 at 1.5 give c =
                            // ln(0.5) / 0.5 ≈ −1.386.
                            double dNewY = Math.Log(Count1[1] / Count1[0]);
                            double dDiffCofDens = GetValueInDensity(ImpulsRate[1]) - GetValueInDensity(ImpulsRate[0]);
                            dCof0 = dNewY / dDiffCofDens;
                        }

                        // ref = C0 / exp(c·d0); in the example 1000 / exp(−1.386) ≈ 4000, and an x
                        // of 500 maps back to ln(500/4000) / −1.386 ≈ 1.5.
                        dX = Count1[0];
                        dReal = Math.Exp(dCof0 * GetValueInDensity(ImpulsRate[0]));
                        dRefCount = dX / dReal;

                        // If exp underflows to 0 the reference count is infinite, so a flat line
                        // at the first point's Y across the graphic range is drawn instead.
                        if (Double.IsInfinity(dRefCount))
                        {
                            validPoints.Add(new LinearizationPoint(MinXGraphic, ImpulsRate[0]));
                            validPoints.Add(new LinearizationPoint(MaxXGraphic, ImpulsRate[0]));
                        }
                        else
                        {
                            double dSchrittWeite = (MaxXGraphic - MinXGraphic) / RegressionPoints;
                            for (int i = 0; i < RegressionPoints; i++)
                            {
                                dNewX = MinXGraphic + i * dSchrittWeite;
                                dX2Dens = Math.Log(dNewX / dRefCount) / dCof0;
                                dReal = GetValueInUnit(dX2Dens);
                                validPoints.Add(new LinearizationPoint(dNewX, dReal));
                            }
                        }
                    }


                // Ok unless there are more than two points and |r| is below 0.9 (warning) or below
                // 0.8 (error); one or two points always give ok. With no active point this isn't
                // reached and the previous status remains.
                CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.ok;
                if (dCof < 0.9 && Count1.Length > 2)
                {
                    CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.warning;
                    if (dCof < 0.8)
                    {
                        CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.error;
                    }
                }
            }
            LinearizationPoint[] returnArray = new LinearizationPoint[validPoints.Count];
            validPoints.CopyTo(returnArray);
            return returnArray;
        }
    }
    /// <summary>
    /// Converts with the standard API gravity relation, 141.5 / density − 131.5, so density 1.0
    /// gives 10; the fit is inherited.
    /// </summary>
    public class ProTracLinRegressionFormularApi : ProTracLinRegressionFormularExponentiell
    {
        public ProTracLinRegressionFormularApi(double Thickness, double AbsorbtionCoeff) :
            base(AbsorbtionCoeff, Thickness)
        {
        }
        /// <summary>
        /// A density near zero returns 0 instead of dividing by zero.
        /// </summary>
        public override double GetValueInUnit(double valueInDensity)
        {
            if (Math.Abs(valueInDensity - 0) < compareThreshold)
                return 0;
            return 141.5 / valueInDensity - 131.5;
        }
        /// <summary>
        /// Returns 0 at −131.5, where the denominator would vanish; otherwise inverts
        /// GetValueInUnit.
        /// </summary>
        public override double GetValueInDensity(double valueInUnit)
        {
            if (Math.Abs(valueInUnit + 131.5) < compareThreshold)
                return 0;
            return 141.5 / (valueInUnit + 131.5);
        }
    }
    /// <summary>
    /// Uses 140 / density − 130, so density 1.0 gives 10, and the inverse returns 0 at −130.
    /// </summary>
    public class ProTracLinRegressionFormularDegBaumeLt : ProTracLinRegressionFormularExponentiell
    {
        public ProTracLinRegressionFormularDegBaumeLt(double Thickness, double AbsorbtionCoeff) :
            base(AbsorbtionCoeff, Thickness)
        {
        }
        public override double GetValueInUnit(double valueInDensity)
        {
            if (Math.Abs(valueInDensity - 0) < compareThreshold)
                return 0;
            return 140 / valueInDensity - 130;
        }
        public override double GetValueInDensity(double valueInUnit)
        {
            if (Math.Abs(valueInUnit + 130) < compareThreshold)
                return 0;
            return 140 / (valueInUnit + 130);
        }
    }
    /// <summary>
    /// Uses 145 − 145 / density, so density 1.0 gives 0.
    /// </summary>
    public class ProTracLinRegressionFormularDegBaumeHt : ProTracLinRegressionFormularExponentiell
    {
        public ProTracLinRegressionFormularDegBaumeHt(double Thickness, double AbsorbtionCoeff) :
            base(AbsorbtionCoeff, Thickness)
        {
        }
        public override double GetValueInUnit(double valueInDensity)
        {
            if (Math.Abs(valueInDensity - 0) < compareThreshold)
                return 0;
            return 145 - (145 / valueInDensity);
        }
        public override double GetValueInDensity(double valueInUnit)
        {
            if (Math.Abs(valueInUnit - 145) < compareThreshold)
                return 0;
            // Inverse of GetValueInUnit; it returns 0 at 145, where it would divide by zero.
            return -145 / (valueInUnit - 145);
        }
    }
    /// <summary>
    /// Adds the two reference densities used by the mixture conversions below; they are stored as
    /// given.
    /// </summary>
    public abstract class ProTracLinRegressionFormularExponentiellWithDensity : ProTracLinRegressionFormularExponentiell
    {
        protected double DensityMedium1;
        protected double DensityMedium2;
        public ProTracLinRegressionFormularExponentiellWithDensity(double Thickness, double AbsorbtionCoeff, double DensityMedium1, double DensityMedium2) :
            base(AbsorbtionCoeff, Thickness)
        {
            this.DensityMedium1 = DensityMedium1;
            this.DensityMedium2 = DensityMedium2;
        }
    }
    public class ProTracLinRegressionFormularPercentSolWt : ProTracLinRegressionFormularExponentiellWithDensity
    {
        public ProTracLinRegressionFormularPercentSolWt(double Thickness, double AbsorbtionCoeff, double DensityMedium1, double DensityMedium2) :
            base(AbsorbtionCoeff, Thickness, DensityMedium1, DensityMedium2)
        {
        }
        public override double GetValueInUnit(double valueInDensity)
        {
            if (Math.Abs(valueInDensity - 0) < compareThreshold ||
                Math.Abs(DensityMedium1 - DensityMedium2) < compareThreshold)
                return 0;
            // Returns 1 at density = d1 and 0 at density = d2; with d1 = 2 and d2 = 1 it reduces
            // to 2 − 2/density. Equal reference densities or zero density return 0.
            return DensityMedium1 * DensityMedium2 / (DensityMedium2 - DensityMedium1) / valueInDensity - DensityMedium1 / (DensityMedium2 - DensityMedium1);
        }
        public override double GetValueInDensity(double valueInUnit)
        {
            if (Math.Abs(valueInUnit + DensityMedium1 / (DensityMedium2 - DensityMedium1)) < compareThreshold ||
                Math.Abs(DensityMedium1 - DensityMedium2) < compareThreshold)
                return 0;
            // Inverse of GetValueInUnit, so 1 gives back d1; it returns 0 where a denominator
            // would be near zero.
            return DensityMedium1 * DensityMedium2 / (DensityMedium2 - DensityMedium1) / (valueInUnit + DensityMedium1 / (DensityMedium2 - DensityMedium1));
        }
    }
    public class ProTracLinRegressionFormularPercentSolVol : ProTracLinRegressionFormularExponentiellWithDensity
    {
        public ProTracLinRegressionFormularPercentSolVol(double Thickness, double AbsorbtionCoeff, double DensityMedium1, double DensityMedium2) :
            base(AbsorbtionCoeff, Thickness, DensityMedium1, DensityMedium2)
        {
        }
        public override double GetValueInUnit(double valueInDensity)
        {
            if (Math.Abs(DensityMedium1 - DensityMedium2) < compareThreshold)
                return 0;
            // Linear (density − d2) / (d1 − d2): 1 at d1, 0 at d2 and 0.5 halfway between.
            return 1 / (DensityMedium1 - DensityMedium2) * valueInDensity - DensityMedium2 / (DensityMedium1 - DensityMedium2);
        }
        public override double GetValueInDensity(double valueInUnit)
        {
            if (Math.Abs(DensityMedium1 - DensityMedium2) < compareThreshold)
                return 0;
            // Inverse, u·(d1 − d2) + d2.
            return (valueInUnit + DensityMedium2 / (DensityMedium1 - DensityMedium2)) * (DensityMedium1 - DensityMedium2);
        }
    }
    public abstract class ProTracLinRegressionFormularPpaKga : ProTracLinRegressionFormularExponentiellWithDensity
    {
        public ProTracLinRegressionFormularPpaKga(double Thickness, double AbsorbtionCoeff, double DensityMedium1, double DensityMedium2) :
            base(AbsorbtionCoeff, Thickness, DensityMedium1, DensityMedium2)
        {
        }
        public override double GetValueInUnit(double valueInDensity)
        {
            if (Math.Abs(valueInDensity + DensityMedium2) < compareThreshold)
                return 0;
            // Returns 0 at density = d1; with d1 = 1, d2 = 2.5 and density 1.5 it gives 0.5 / 0.4
            // = 1.25.
            return (valueInDensity - DensityMedium1) / (1 - valueInDensity / DensityMedium2);
        }
        public override double GetValueInDensity(double valueInUnit)
        {
            if (Math.Abs(valueInUnit + DensityMedium2) < compareThreshold)
                return 0;
            // Equals d2·(u + d1) / (u + d2), the inverse: u = 1.25 gives 2.5·2.25 / 3.75 = 1.5.
            return (valueInUnit * DensityMedium2 + DensityMedium1 * DensityMedium2) / (valueInUnit + DensityMedium2);
        }
    }
    /// <summary>
    /// Uses the conversions of its base unchanged and adds no members.
    /// </summary>
    public class ProTracLinRegressionFormularPpa : ProTracLinRegressionFormularPpaKga
    {
        public ProTracLinRegressionFormularPpa(double Thickness, double AbsorbtionCoeff, double DensityMedium1, double DensityMedium2) :
            base(Thickness, AbsorbtionCoeff, DensityMedium1, DensityMedium2)
        {
        }
    }

    /// <summary>
    /// Identical to ProTracLinRegressionFormularPpa apart from its type.
    /// </summary>
    public class ProTracLinRegressionFormularKga : ProTracLinRegressionFormularPpaKga
    {
        public ProTracLinRegressionFormularKga(double Thickness, double AbsorbtionCoeff, double DensityMedium1, double DensityMedium2) :
            base(Thickness, AbsorbtionCoeff, DensityMedium1, DensityMedium2)
        {
        }
    }
    public class ProTracLinRegressionFormularDegBrix : ProTracLinRegressionFormularExponentiell
    {
        public ProTracLinRegressionFormularDegBrix(double Thickness, double AbsorbtionCoeff) :
            base(AbsorbtionCoeff, Thickness)
        {
        }

        public override double GetValueInUnit(double valueInDensity)
        {
            // Cubic in density in Horner form; density 1.5 gives about 95.13.
            return ((((182.4601 * valueInDensity - 775.6821) * valueInDensity + 1262.7794) * valueInDensity -  669.5622));
        }
        public override double GetValueInDensity(double valueInUnit)
        {
            // The cubic is inverted numerically rather than in closed form.
            return ApproximateValue(valueInUnit);
        }

        private double ApproximateValue(double dValue)
        {
            return ApproximateValue(dValue, 1.5, 0);
        }
        /// <summary>
        /// Step search that starts at 1.5 with step 1 and halves the step each turn, returning once
        /// within 1% of the target or after 20 turns. A target of 95 returns 1.5 at once, since
        /// 95.13 is within 0.95; a target of 0 has zero tolerance, so all 20 turns run.
        /// </summary>
        private double ApproximateValue(double dValue, double dDensityToCheck, int iTurns)
        {
            if (iTurns == 20)
                return dDensityToCheck;
            double dDensityToCheckTmp = dDensityToCheck;
            double dProtracValue = GetValueInUnit(dDensityToCheckTmp);
            if (Math.Abs(dProtracValue - dValue) < Math.Abs(dValue / 100))
            {
                return dDensityToCheckTmp;
            }
            // Moves up when the value is below the target and down otherwise, which homes in where
            // the cubic increases with density.
            if (dProtracValue < dValue)
            {
                dDensityToCheck += Math.Pow(2, -iTurns);
            }
            else
            {
                dDensityToCheck -= Math.Pow(2, -iTurns);
            }
            double dPTValue2 = GetValueInUnit(dDensityToCheck);
            // If the moved guess is farther from the target, the old guess is kept and the next
            // turn tries a step of half the size.
            if (Math.Abs(dProtracValue - dValue) < Math.Abs(dPTValue2 - dValue))
            {
                dDensityToCheck = dDensityToCheckTmp;
            }
            return ApproximateValue(dValue, dDensityToCheck, iTurns + 1);
        }
    }
}
