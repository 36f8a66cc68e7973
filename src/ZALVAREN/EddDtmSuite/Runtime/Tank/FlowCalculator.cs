/*
 * Builds a 32-point percent linearization table from a power-law flow curve, flow = k · h^exp, for
 * a channel whose heights run from a suppression height up to height100. The constructor fixes k
 * and exp. CalcLinTable validates its inputs, spaces the heights evenly and scales each flow to
 * the flow at height100.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public class FlowCalculator
    {
        private double k;
        private double exp;
        public enum CalculationResult { Ok, SupresionHeightTooLow, SupresionHeightTooHigh, SpanTooSmall, H100TooSmall, KTooSmall, ExpTooSmall };

        public FlowCalculator(double k, double exp)
        {
            this.k = k;
            this.exp = exp;
        }
                
        public double FlowValue(double h)
        {
            double value = 0;

            value = k * Math.Pow(h, exp);

            return value;
        }

        public CalculationResult CalcLinTable(double height100, double supresionHeight, out double[] heightPercent, out double[] linPercent)
        {
            // The outputs are allocated before validation, so callers get zero-filled arrays even
            // when an error result is returned.
            heightPercent = new double[32];
            linPercent = new double[32];

            if (supresionHeight < 0)
            {
                return CalculationResult.SupresionHeightTooLow;
            }
            if (height100 <= 0)
            {
                return CalculationResult.H100TooSmall;
            }
            if (k <= 0)
            {
                return CalculationResult.KTooSmall;
            }
            if (exp <= 0)
            {
                return CalculationResult.ExpTooSmall;
            }
            if ((supresionHeight / height100) >= 0.999)
            {
                return CalculationResult.SupresionHeightTooHigh;
            }

            heightPercent[0] = 0;
            linPercent[0] = 0;

            double s_hp = supresionHeight  / height100 *  100;
            double span = (100 - s_hp) / (linPercent.Length - 3);
            
            double maxFlow = FlowValue(height100);

            // With suppression, slot 1 sits 0.01 below it with zero flow, and slots 2 to 31 run
            // from the suppression height to 100; without it, all 32 slots span 0 to 100 in steps
            // of 100/31. Example: a suppression of 0.1 × height100 puts slot 1 at 9.99 and slot 2
            // at 10, with steps of 90/29.
            int startIndex = 2;
            if (Math.Round(s_hp, 2) <= 0.01)
            {
                s_hp = 0;
                span = 100.0 / (linPercent.Length - 1);
                startIndex = 0;
            }
            else
            {
                heightPercent[1] = Math.Round(s_hp, 2) - 0.01;
                linPercent[1] = 0;
            }

            for (int i = startIndex; i < linPercent.Length; i++)
            {
                //The calculation will be per points. Using an integer number for the flow ist wrong!                
                heightPercent[i] = Math.Round(s_hp + (i - startIndex) * span, 2);

                double heightValue = heightPercent[i] / 100 * height100;
                // k cancels, so the result is (heightPercent/100)^exp · 100; with exp 1.5, a
                // height of 25% gives 12.5.
                double yValue = FlowValue(heightValue) / maxFlow * 100;
                linPercent[i] = Math.Round(yValue, 2);
            }

            // Rounding to two decimals can make neighbouring heights equal when the span is tiny,
            // and this is reported as SpanTooSmall.
            for (int i = 0; i < heightPercent.Length - 1; i++)
            {
                if (heightPercent[i] == heightPercent[i + 1])
                {
                    return CalculationResult.SpanTooSmall;
                }
            }

            return CalculationResult.Ok;
        }
    }
}
