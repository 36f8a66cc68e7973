/*
 * Keeps a fill-level-to-volume linearisation in two forms, a percent table and a scaled table in
 * user units, together with the vessel height and volume. A static factory turns percent points
 * into absolute heights and volumes and builds a pressure-based or a distance-based subclass,
 * which then creates its tables and sensor settings. Edits to the scaled table are validated by
 * CheckPoint, applied by the change and delete methods, and then followed by the subclass's
 * CalculateFromScaledTank. Readouts such as displayed percent, scaled value and volume for a fill
 * height all interpolate the percent table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Shared table logic for the flume and tank managers; subclasses decide how heights relate to
    /// the sensor.
    /// </summary>
    public abstract class LinTabManagerPlicsLightBase
    {
        /// <summary>
        /// Result of CheckPoint, naming which coordinate of a proposed point breaks the table's
        /// order.
        /// </summary>
        public enum checkResult
        {
            ok = 0,
            xTooLow = 1,
            xTooHigh = 2,
            yTooLow = 3,
            yTooHigh = 4
        }

        protected LinTable percentTable;              // Alle Angaben der Tabelle in %
        public LinTable PercentTable
        {
            get
            {
                return percentTable;
            }
        }

        /// <summary>
        /// Scale0 and Scale100 are the two ends of the linear mapping used by GetDisplayedScaled.
        /// </summary>
        public float Scale100;           // Messwert bei 100% displayed - User specified
        public float Scale0;             // Messwert bei 0% dislayed - User specified

        /// <summary>
        /// Kept equal to the X of the last scaled point by the change and delete methods, and used
        /// by GetVolume to turn a fill height into a percent.
        /// </summary>
        public float VesselH;            // Gefäßhöhe - abgeschätzt           

        public int ScalingUnit;
        public int ScalingFormat;

        protected LinTable scaledTable;           // Tabelle in Anwender-Einheiten  

        public LinTable ScaledTable
        {
            get
            {
                return scaledTable;
            }
        }

        protected float vesselVol;
        public float VesselVol
        {
            get
            {
                return vesselVol;
            }
        }
        
        /// <summary>
        /// Only points up to the first X of 100% are used; an X above 100 cuts the table before it.
        /// Fewer than two usable points fall back to a straight line.
        /// </summary>
        public static LinTabManagerPlicsLightBase GetManagerFromParameters(double[] xp, double[] yp, double emptyDistanceOrSensorPosition, double tankHeight, double tankVolume, double h1, double h2, bool isBar)
        {
            LinTabManagerPlicsLightBase manager;

            int numberUsedPoints = 0;
            // The loop stops at the first X equal to 100, which is kept, or above 100, which is
            // dropped. For example, X values {0, 50, 100, 120} give 3 points, while {0, 50, 80}
            // never reach 100, leave the count at 0 and take the fallback.
            for (int i = 0; i < xp.Length; i++)
            {
                if (xp[i]==100)
                {
                    numberUsedPoints = i+1;
                    break;
                }
                if (xp[i] > 100)
                {
                    numberUsedPoints = i;
                    break;
                }
            }

            if (numberUsedPoints < 2)
            {
                // The fallback replaces both arrays, so height runs from 0 to tankHeight and
                // volume from 0 to tankVolume.
                xp = new double[] { 0, 100 };
                yp = new double[] { 0, 100 };
                numberUsedPoints = 2;
            }

            float[] height = new float[numberUsedPoints];
            float[] volume = new float[numberUsedPoints];
            for (int i = 0; i < numberUsedPoints; i++)
            {
                // Percent values are turned into absolute heights and volumes for the table.
                height[i] = (float) (xp[i] / 100 * tankHeight);
            }
            // yp must hold at least as many entries as the used X points, because it is indexed up
            // to the same count.
            for (int i = 0; i < volume.Length; i++)
            {
                volume[i] = (float) (yp[i] / 100 * tankVolume);
            }
            // The table is created before the sensor position or distance and the blank-out range
            // are set on the new manager.
            if (isBar)
            {
                manager = new LinTabManagerPlicsLightForPressureMeasurement();
                manager.CreateNewTable((float) tankHeight, height, volume);
                ((LinTabManagerPlicsLightForPressureMeasurement)manager).SetSensorPosition((float) emptyDistanceOrSensorPosition);
                ((LinTabManagerPlicsLightForPressureMeasurement)manager).SetBlankOutRange((float) h1, (float) h2);
            }
            else
            {
                manager = new LinTabManagerPlicsLightForDistanceMeasurement();
                manager.CreateNewTable((float) tankHeight, height, volume);
                ((LinTabManagerPlicsLightForDistanceMeasurement)manager).SetMaxDistance((float) emptyDistanceOrSensorPosition);
                ((LinTabManagerPlicsLightForDistanceMeasurement)manager).SetBlankOutRange((float) h1, (float) h2);
            }

            return manager;
        }

        /// <summary>
        /// Here the percent table is read directly, with no rescaling to adjustment points.
        /// </summary>
        public float GetDisplayedLinPercent(float percentOfAdjustment)
        {    
            return percentTable.InterpolateY(percentOfAdjustment);
        }
        /// <summary>
        /// displayedScaled = encodedLinPercent / 100 * (d_ms - d_zs) + d_zs
        /// </summary>
        /// <param name="percentOfAdjustment"></param>
        /// <returns></returns>
        public float GetDisplayedScaled(float percentOfAdjustment)
        {       
            // Example: Scale0 = 0, Scale100 = 200 and a linearised 25 % give 25 / 100 * 200 + 0 =
            // 50.
            float linVol = GetDisplayedLinPercent(percentOfAdjustment) / 100 * (Scale100 - Scale0) + Scale0;
            return linVol;
        }
        /// <summary>
        /// usedVolumePercent = (interpolatedVolumePercentAtAdjustmentPosition / 100 * V) / V * 100 = interpolatedVolumePercentAtAdjustmentPosition
        /// </summary>
        /// <returns></returns>
        public float GetUsedVolumePercent()
        {
            return GetUsedVolume() / vesselVol * 100;
        }
        public abstract float GetUsedVolume();

        public abstract float GetDisplayedHeight(float percentOfAdjustment);

        /// <summary>
        /// Point 0 is always pinned to the origin, whatever newX is.
        /// </summary>
        public virtual bool ChangeScaledTablePointHeight(float newX, int idx)
        {
            // point 0
            if (idx == 0)
            {
                scaledTable.Pts[0].X = 0;
                scaledTable.Pts[0].Y = 0;
                return true;
            }
            // other points
            else if (idx > 0 && idx < scaledTable.Pts.Count)
            {
                // The point keeps its volume and only its height moves.
                float newY = scaledTable.Pts[idx].Y;
                if (scaledTable.Pts.Count > 2)
                {
                    float oldX = scaledTable.Pts[idx].X;
                    // The point is removed and then added again so that AddScaledTablePoint can
                    // place it at the right position in X order. If the add is rejected, the old X
                    // is put back through LinTable.Add, which inserts it in order again.
                    scaledTable.Remove(idx);
                    if (!AddScaledTablePoint(newX, newY))
                    {
                        scaledTable.Add(new LinTable.LinPoint(oldX, newY));
                        return false;
                    }
                }
                else
                {
                    // With only two points, the end point is moved in place, and since it sets the
                    // vessel height, VesselH follows it.
                    scaledTable.Pts[1].X = newX;
                    scaledTable.Pts[1].Y = newY;
                    VesselH = newX;
                }
                CalculateFromScaledTank();
                return true;
            }
            return false;
        }

        public checkResult CheckPoint(float newX, float newY)
        {
            // A two-point table whose end has a volume of 0 counts as empty, so any point with
            // positive height and volume is accepted.
            if (scaledTable.Pts.Count == 2 && scaledTable.Pts[1].Y == 0)
            {
                if (newX <= 0)
                    return checkResult.xTooLow;
                if (newY <= 0)
                    return checkResult.yTooLow;

            }
            else
            {
                int idx;
                int testIdx0 = -1, testIdx1 = -1;
                switch (scaledTable.FindXPt(newX, out idx))
                {
                    // An exact X match replaces the point at idx, so the new volume is checked
                    // against the points on each side of it.
                    case LinTable.Matching.exactMatch:
                        if (idx > 0)
                            testIdx0 = idx - 1;
                        if (idx < scaledTable.Pts.Count - 1)
                            testIdx1 = idx + 1;
                        break;
                    case LinTable.Matching.belowTable:
                        return checkResult.xTooLow;
                    case LinTable.Matching.aboveTable:
                        // Above the table there is nothing higher to compare with, so only a lower
                        // bound is checked.
                        if (idx > 0)
                            testIdx0 = idx - 1;

                        break;
                    default:
                        // For an intermediate X, idx is the first point with a larger X. Example:
                        // for points (0,0), (10,20), (20,50), X = 15 gives idx 2, so Y must lie
                        // within 20..50, and Y = 60 returns yTooHigh.
                        if (idx > 0)
                            testIdx0 = idx - 1;
                        testIdx1 = idx;
                        break;

                }

                if (testIdx0 >= 0)
                {
                    if (newY < scaledTable.Pts[testIdx0].Y)
                        return checkResult.yTooLow;
                }
                if (testIdx1 >= 0)
                {
                    if (newY > scaledTable.Pts[testIdx1].Y)
                        return checkResult.yTooHigh;
                }
            }
            return checkResult.ok;
        }
        public void InitPercentTablePoint(float x, float y, int idx)
        {
            // Any idx at or past the count appends at the end, so calls must come in ascending idx
            // order to build the table in sequence.
            if (idx >= percentTable.Pts.Count)
            {
                percentTable.Pts.Add(new LinTable.LinPoint(x, y));
            }
            else
            {
                percentTable.Pts[idx].X = x;
                percentTable.Pts[idx].Y = y;
            }
        }
        public void DeleteTablePoint(int idx)
        {
            // Deleting the last point makes the point before it the new top, so VesselH takes that
            // point's X. A table with only two points is left unchanged.
            if (idx == scaledTable.Pts.Count - 1)
            {
                if (scaledTable.Pts.Count <= 2)
                    return;
                VesselH = scaledTable.Pts[scaledTable.Pts.Count - 2].X;
            }
            scaledTable.Remove(idx);
            CalculateFromScaledTank();
        }
        
        public abstract void CreateNewTable(float newHeight, float[] height, float[] volume);
        public abstract bool AddScaledTablePoint(float newX, float newY);
        public abstract void CalculateFromScaledTank();
        
        public abstract bool ChangeHeightHorizontalTankWithInclination(double horizontalSensorPosition, double physicalSocketHeight, double angle, double tankLength);

        public abstract bool ChangeScaledTablePointVolume(float newY, int idx);

        public float GetVolume(float fillHeight)
        {
            // Example: VesselH = 2 and fillHeight = 1 give 50 %, which is clamped to 0..100 and
            // then read from the percent table and scaled by VesselVol / 100.
            var percent = fillHeight / VesselH * 100;
            // A VesselH of 0 can give NaN (0/0), which is read as empty.
            if (double.IsNaN(percent))
                percent = 0;
            if (percent > 100)
                percent = 100;
            if (percent < 0)
                percent = 0;
            var volume = percentTable.InterpolateY(percent) / 100 * VesselVol;
            return volume;
        }
    }
}
