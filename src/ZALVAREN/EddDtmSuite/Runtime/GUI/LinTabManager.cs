/*
 * Keeps a tank linearization in two linked forms: a percent table (fill height in percent of
 * VesselH against volume in percent of the vessel volume) and a scaled table in user units. It
 * converts level readings between tank height, sensor distance, adjustment-relative percent and
 * the user scale. Point edits go to the scaled table and are pushed to the percent table by
 * CalculateFromScaledTank. Geometry or scale changes rebuild the scaled table through
 * CalculateToScaledTank. Adjustment distances are measured from the sensor, so a height above the
 * tank bottom is maxDistance minus a distance, where maxDistance is VesselH plus SocketH.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class LinTabManager
    {
        /// <summary>
        /// Result of CheckPoint; yTooLow and yTooHigh mean the volume would break the ascending
        /// order against a neighbouring point.
        /// </summary>
        public enum checkResult
        {
            ok = 0,
            xTooLow = 1,
            xTooHigh = 2,
            yTooLow = 3,
            yTooHigh = 4
        }
        LinTable percentTable;              // Alle Angaben der Tabelle in %
        public LinTable PercentTable
        {
            get
            {
                return percentTable;
            }
        }
        /// <summary>
        /// Distances are taken from the sensor, so 0% lies lower in the tank than 100% and AdjDist0
        /// is normally the larger; the matching heights above the bottom are Adj0Height and
        /// Adj100Height.
        /// </summary>
        public float AdjDist0;           // Adjustment für 0%: Abstand vom Sensor
        public float AdjDist100;         // Adjustment für 100%: Abstand vom Sensor

        public float Scale100;           // Messwert bei 100% displayed - User specified
        public float Scale0;             // Messwert bei 0% dislayed - User specified

        /// <summary>
        /// VesselH plus SocketH makes up maxDistance, the distance from the sensor down to the tank
        /// bottom.
        /// </summary>
        public float VesselH;            // Gefäßhöhe - abgeschätzt
        public float SocketH;            // Messgrundfläche - abgeschätzt

        public int ScalingUnit;
        public int ScalingFormat;

        LinTable scaledTable;           // Tabelle in Anwender-Einheiten   

        public LinTable ScaledTable
        {
            get
            {
                return scaledTable;
            }
        }

        /// <summary>
        /// Full vessel volume in user units: either the last Y of the scaled table or derived from
        /// the scale span in CalculateToScaledTank.
        /// </summary>
        float vesselVol;                // Tankvolumen

        public float VesselVol
        {
            get
            {
                return vesselVol;
            }
        }

        /// <summary>
        /// Set by CalculateToScaledTank and the height-change methods; the point-editing methods
        /// keep maxDistance fixed and move SocketH instead.
        /// </summary>
        float maxDistance;
        float adj0Height;
        float adj100Heigth;

        public float MaxDistance
        {
            get
            {
                return maxDistance;
            }
        }

        public float Adj0Height
        {
            get
            {
                return adj0Height;
            }
        }
        public float Adj100Height
        {
            get
            {
                return adj100Heigth;
            }
        }

        /// <summary>
        /// Defaults describe a tank of height 10 without socket, adjusted over its full height to a
        /// 0..100 scale; vesselVol stays 0 until a recalculation runs.
        /// </summary>
        public LinTabManager()
        {
            scaledTable = new LinTable();
            percentTable = new LinTable();

            AdjDist0 = 10;
            AdjDist100 = 0;
            Scale100 = 100;
            Scale0 = 0; ;

            VesselH = 10;
            SocketH = 0;
            adj0Height = 0;
            maxDistance = 10;
            adj100Heigth = 10;
        }

        /// <summary>
        /// Starts a fresh two-point table over newHeight with both scale values at 0, so the
        /// recalculation yields vesselVol 0 and a scaled end point (newHeight, 0); that zero end
        /// volume marks the table as fresh for AddScaledTablePoint and CheckPoint.
        /// </summary>
        public void CreateNewTable(float newHeight)
        {
            scaledTable = new LinTable();
            percentTable = new LinTable();
            AdjDist0 = newHeight;
            AdjDist100 = 0;
            Scale100 = 0;
            Scale0 = 0;

            VesselH = newHeight;
            SocketH = 0;
            CalculateToScaledTank();
        }
        public void CalculateToScaledTank ()
        {
            float e_Adj0, e_Adj100;
            // Converts each adjustment distance to a fill height in percent of VesselH; e.g.
            // VesselH 10, SocketH 0 and AdjDist0 8 give (10 - 8) / 10 * 100 = 20.
            e_Adj0 = (VesselH + SocketH - AdjDist0) / VesselH * 100;
            e_Adj100 = (VesselH + SocketH - AdjDist100) / VesselH * 100;

            float o_Adj0, o_Adj100;
            // The o_ values are the volume percentages read from the percent table at those
            // heights.
            o_Adj0 = percentTable.InterpolateY(e_Adj0);
            o_Adj100 = percentTable.InterpolateY(e_Adj100);
            float deltaVol = o_Adj100 - o_Adj0;
            // The scale span Scale100 - Scale0 covers deltaVol percent of the vessel, so the whole
            // vessel is span / deltaVol * 100; e.g. a span of 200 over 50% gives 400.
            if (deltaVol == 0)
                vesselVol = 0;
            else
                vesselVol = (Scale100 - Scale0) / deltaVol * 100;
            // Rebuilt at the percent table's size; the loop below overwrites its placeholder
            // points.
            scaledTable = new LinTable(percentTable.Pts.Count);
            maxDistance = VesselH + SocketH;
            adj0Height = maxDistance - AdjDist0;
            adj100Heigth = maxDistance - AdjDist100;
            for (int i = 0; i < percentTable.Pts.Count; i++)
            {
                float newX = percentTable.Pts[i].X / 100 * VesselH;
                float newY = percentTable.Pts[i].Y / 100 * vesselVol;
                scaledTable.Pts[i].X = newX;
                scaledTable.Pts[i].Y = newY;
            }
        }
        /// <summary>
        /// Percentage of the vessel volume that lies between the 0% and 100% adjustment heights.
        /// </summary>
        public float GetUsedVolumePercent()
        {
            float e_Adj0, e_Adj100;
            e_Adj0 = (VesselH + SocketH - AdjDist0) / VesselH * 100;
            e_Adj100 = (VesselH + SocketH - AdjDist100) / VesselH * 100;

            float o_Adj0, o_Adj100;
                o_Adj0 = percentTable.InterpolateY(e_Adj0);
                o_Adj100 = percentTable.InterpolateY(e_Adj100);
                // usedVolumePercent calc
                float newY = o_Adj100 - o_Adj0;
                return newY;

            
        }
        /// <summary>
        /// Maps a tank height percent linearly onto the adjustment range; e.g. adjustment heights
        /// at 20% and 80% turn 50 into (50 - 20) / 60 * 100 = 50, and 20 into 0.
        /// </summary>
        public float GetDisplayedPercent(float percentOfTank)
        {
            float e_Adj0, e_Adj100, e_Anwender;

                e_Adj0 = (VesselH + SocketH - AdjDist0) / VesselH * 100;
                e_Adj100 = (VesselH + SocketH - AdjDist100) / VesselH * 100;
                // Calculate in Displayed
                e_Anwender = (percentOfTank - e_Adj0) / (e_Adj100 - e_Adj0) * 100;
                return e_Anwender;

            
        }
        /// <summary>
        /// Volume-based counterpart of GetDisplayedPercent: the table volume at the given height
        /// minus the volume at the 0% point, as a share of the volume between both adjustment
        /// points; returns 0 when that volume is zero.
        /// </summary>
        public float GetDisplayedLinPercent(float percentOfTank)
        {
            float e_Adj0, e_Adj100, o_Adj0, o_Adj100, o_Antrag, o_Anwender;

            e_Adj0 = (VesselH + SocketH - AdjDist0) / VesselH * 100;
            e_Adj100 = (VesselH + SocketH - AdjDist100) / VesselH * 100;
            o_Adj0 = percentTable.InterpolateY(e_Adj0);
            o_Adj100 = percentTable.InterpolateY(e_Adj100);

            float deltaVol = o_Adj100 - o_Adj0;
            if (deltaVol == 0)
                return 0;
            o_Antrag = percentTable.InterpolateY(percentOfTank);
            o_Anwender = (o_Antrag - o_Adj0) / deltaVol * 100;
            // Calculate in Displayed
            return o_Anwender;
        }
        /// <summary>
        /// Maps the volume-based displayed percent onto the user scale; e.g. 50% with Scale0 0 and
        /// Scale100 200 gives 100.
        /// </summary>
        public float GetDisplayedScaled(float percentOfTank)
        {
            float linVol = GetDisplayedLinPercent(percentOfTank)/100*(Scale100-Scale0) + Scale0;
            return linVol;
        }
        /// <summary>
        /// Sensor distance for a tank height percent, using the stored maxDistance; e.g.
        /// maxDistance 12, VesselH 10 and 50% give 7.
        /// </summary>
        public float GetDisplayedDistance(float percentOfTank)
        {
            return maxDistance - percentOfTank / 100 * VesselH;
        }
        /// <summary>
        /// Height above the 0% adjustment point, since AdjDist0 - AdjDist100 is the adjusted span.
        /// </summary>
        public float GetDisplayedHeight(float percentOfTank)
        {
            float displayedPercent = GetDisplayedPercent(percentOfTank);
            return displayedPercent / 100 * (AdjDist0 - AdjDist100);
        }

        /// <summary>
        /// Index 0 is the fixed origin and is rejected along with out-of-range indices; no order
        /// check is made here, because CheckPoint is a separate test.
        /// </summary>
        public bool ChangeScaledTablePointVolume(float newY, int idx)
        {
            if (idx <= 0 || idx >= scaledTable.Pts.Count)
            {
                return false;
            }
            else
            {
                scaledTable.Pts[idx].Y = newY;
                // Re-derives the percent table, vesselVol and Scale100 from the edited scaled
                // table.
                CalculateFromScaledTank();
                return true;
            }
        }
        /// <summary>
        /// Point manipulation
        /// </summary>
        /// <param name="newX"></param>
        /// <param name="idx"></param>
        public bool ChangeScaledTablePointHeight(float newX, int idx)
        {
            if (idx <= 0 || idx >= scaledTable.Pts.Count)
            {
                return false;
            }
            else
            {
                // The point keeps its volume and only moves in height.
                float newY = scaledTable.Pts[idx].Y;
                // With more than two points the move is done as remove and re-add, so the table
                // stays sorted by height; if AddScaledTablePoint refuses the new height (below the
                // origin or equal to an existing point), the old point is put back.
                if (scaledTable.Pts.Count > 2)
                {
                    float oldX = scaledTable.Pts[idx].X;
                    scaledTable.Remove(idx);
                    if (!AddScaledTablePoint(newX, newY))
                    {
                        scaledTable.Add(new LinTable.LinPoint(oldX, newY));
                        return false;
                    }
                }
                else
                {
                    // A two-point table only has its end point to move, and that point also sets
                    // the vessel height; SocketH takes up the difference so maxDistance stays the
                    // same, e.g. maxDistance 12 and new height 10 give SocketH 2.
                    scaledTable.Pts[1].X = newX;
                    scaledTable.Pts[1].Y = newY;
                    VesselH = newX;
                    SocketH = maxDistance - VesselH;
                }
                CalculateFromScaledTank();
                return true;
            }
        }

        public bool AddScaledTablePoint(float newX, float newY)
        {
            // A two-point table whose end volume is 0 is the fresh table from CreateNewTable, so
            // its end point is replaced instead of a point being added.
            if (scaledTable.Pts.Count == 2 && scaledTable.Pts[1].Y == 0)
            {
                scaledTable.Pts[1].X = newX;
                scaledTable.Pts[1].Y = newY;
                VesselH = newX;
                SocketH = maxDistance - VesselH;
                CalculateFromScaledTank();
            }
            else
            {
                int idx;
                // Heights below the origin or equal to an existing point are refused; a point
                // above the last one becomes the new vessel height, with maxDistance kept and
                // SocketH adjusted.
                switch (scaledTable.FindXPt(newX, out idx))
                {

                    case LinTable.Matching.belowTable:
                        return false;
                    case LinTable.Matching.exactMatch:
                        return false;
                    case LinTable.Matching.aboveTable:
                        scaledTable.Add(new LinTable.LinPoint(newX, newY));
                        VesselH = newX;
                        SocketH = maxDistance - VesselH;
                        CalculateFromScaledTank();

                        break;

                    default:
                        scaledTable.Add(new LinTable.LinPoint(newX, newY));
                        CalculateFromScaledTank();
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// Tests a candidate point before it is added or moved: volumes must not decrease with
        /// height, so the new Y may not be below the nearest lower point or above the nearest
        /// higher one, and equal volumes pass. On a fresh table only a positive height and volume
        /// are required.
        /// </summary>
        public checkResult CheckPoint(float newX, float newY)
        {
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
                    // An exact match replaces that point, so the new volume is compared with its
                    // two neighbours rather than with the point itself.
                    case LinTable.Matching.exactMatch:
                        if (idx > 0)
                            testIdx0 = idx - 1;
                        if (idx < scaledTable.Pts.Count - 1)
                            testIdx1 = idx + 1;
                        break;
                    case LinTable.Matching.belowTable:
                        return checkResult.xTooLow;
                    // Above the table only a lower bound is tested, against Pts[idx - 1].
                    case LinTable.Matching.aboveTable:
                        if (idx > 0)
                            testIdx0 = idx - 1;
                        break;
                    
                    // For intermediate, idx is the first higher point and idx - 1 the lower one;
                    // e.g. volumes 0, 50 and 100 at heights 0, 5 and 10 with new height 7 give idx
                    // 2 and allow volumes from 50 to 100.
                    default:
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
        /// <summary>
        /// Fills the percent table by position without recalculating; an index at or past the end
        /// appends, so only ascending indices land at their own position.
        /// </summary>
        public void InitPercentTablePoint (float x, float y, int idx)
        {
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
        /// <summary>
        /// Deleting the top point lowers the vessel height to the next point's height while
        /// maxDistance stays, so SocketH grows; a two-point table is left unchanged, and
        /// LinTable.Remove refuses index 0.
        /// </summary>
        public void DeleteTablePoint(int idx)
        {
            if(idx == scaledTable.Pts.Count-1)
            {
                if (scaledTable.Pts.Count <= 2)
                    return;
                VesselH = scaledTable.Pts[scaledTable.Pts.Count-2].X;
                SocketH = maxDistance - VesselH;
            }
            scaledTable.Remove(idx);
            CalculateFromScaledTank();
        }
        /// <summary>
        /// Inverse of CalculateToScaledTank: the last scaled volume becomes vesselVol, and every
        /// point is turned into percent of VesselH and vesselVol; with vesselVol 0, as in a fresh
        /// table, all volume percents become 0.
        /// </summary>
        public void CalculateFromScaledTank()
        {
            vesselVol = scaledTable.Pts[scaledTable.Pts.Count - 1].Y;
            percentTable = new LinTable(scaledTable.Pts.Count);
            for (int i = 0; i < percentTable.Pts.Count; i++)
            {
                percentTable.Pts[i].X = scaledTable.Pts[i].X * 100 / VesselH;
                if (vesselVol > 0)
                    percentTable.Pts[i].Y = scaledTable.Pts[i].Y * 100 / vesselVol;
                else
                {
                    percentTable.Pts[i].Y = 0.0f;
                }
            }
            float e_Adj0, e_Adj100;
            e_Adj0 = (VesselH + SocketH - AdjDist0) / VesselH * 100;
            e_Adj100 = (VesselH + SocketH - AdjDist100) / VesselH * 100;

            float o_Adj0, o_Adj100;                              
            o_Adj0 = percentTable.InterpolateY(e_Adj0);
            o_Adj100 = percentTable.InterpolateY(e_Adj100);
            // The user scale is reset to run from 0 up to the volume between the adjustment
            // points; e.g. vesselVol 400 with adjustment volumes at 25% and 75% gives Scale100
            // 200.
            Scale100 = vesselVol * (o_Adj100 - o_Adj0) / 100;
            Scale0 = 0;
            
        }
        /// <summary>
        /// Moves the adjustment points and the sensor distance while keeping VesselH, so SocketH
        /// absorbs the new distance; the full height must lie above the empty height, and maxD must
        /// be positive.
        /// </summary>
        public bool ChangeHeight(float maxD, float emptyHeight, float fullHeight)
        {
            if (fullHeight - emptyHeight <= 0) return false;
            if (maxD <= 0) return false;
            maxDistance = maxD;
            SocketH = maxDistance - VesselH;
            AdjDist0 = maxDistance - emptyHeight;
            AdjDist100 = maxDistance - fullHeight;
            float e_Adj0, e_Adj100, o_Adj0, o_Adj100;

            e_Adj0 = (VesselH + SocketH - AdjDist0) / VesselH * 100;
            e_Adj100 = (VesselH + SocketH - AdjDist100) / VesselH * 100;
            o_Adj0 = percentTable.InterpolateY(e_Adj0);
            o_Adj100 = percentTable.InterpolateY(e_Adj100);
            // Scale100 is set from the current vesselVol first, so CalculateToScaledTank derives
            // the same vessel volume back and only rebuilds the scaled table; e.g. 400 * 50 / 100
            // = 200, then 200 / 50 * 100 = 400.
            Scale100 = vesselVol * (o_Adj100 - o_Adj0) / 100;
            Scale0 = 0;
            CalculateToScaledTank();
            return true;
        }

        /// <summary>
        /// Sets the geometry for an inclined horizontal tank, with the angle in degrees. The socket
        /// height is reduced by horizontalSensorPosition * tan(angle) and may turn negative. The 0%
        /// point lies (tankLength - horizontalSensorPosition) * sin(angle) above the bottom, and
        /// 100% is at the socket, or at the sensor itself when the socket is negative. The vessel
        /// volume is kept as in ChangeHeight.
        /// </summary>
        public bool ChangeHeightHorizontalTankWithInclination(double horizontalSensorPosition, double physicalSocketHeight, double angle, double tankLength)
        {
            if (tankLength - horizontalSensorPosition < 0) return false;

            float virtualSocketHeight = (float) CalculateVirtualSocketHeight(horizontalSensorPosition, physicalSocketHeight, angle);
            if (virtualSocketHeight + VesselH <= 0) return false;

            SocketH = virtualSocketHeight;
            maxDistance = SocketH + VesselH;
            AdjDist0 = (float)(maxDistance - (tankLength - horizontalSensorPosition) * Math.Sin(angle * Math.PI / 180));

            if (SocketH >= 0)
            {
                AdjDist100 = SocketH;
            }
            else
            {
                AdjDist100 = 0;
            }

            float e_Adj0 = (VesselH + SocketH - AdjDist0) / VesselH * 100;
            float e_Adj100 = (VesselH + SocketH - AdjDist100) / VesselH * 100;

            float o_Adj0 = percentTable.InterpolateY(e_Adj0);
            float o_Adj100 = percentTable.InterpolateY(e_Adj100);

            Scale100 = vesselVol * (o_Adj100 - o_Adj0) / 100;
            Scale0 = 0;
            CalculateToScaledTank();

            return true;    
        }

        /// <summary>
        /// Inverse of CalculateVirtualSocketHeight; e.g. 45 degrees, position 2 and virtual height
        /// 1 give 1 + 2 * 1 = 3.
        /// </summary>
        public static double CalculatePhysicalSocketHeight(double virtualSocketHeight, double horizontalSensorPosition, double angle)
        {
            return virtualSocketHeight + horizontalSensorPosition * Math.Tan(angle * Math.PI / 180);
        }

        public static double CalculateVirtualSocketHeight(double horizontalSensorPosition, double physicalSocketHeight, double angle)
        {
            return physicalSocketHeight - horizontalSensorPosition * Math.Tan(angle * Math.PI / 180);
        }

        /// <summary>
        /// Volume at an absolute fill height; the percent is clamped to 0..100, so with VesselH 10
        /// a height of 12 returns the full VesselVol.
        /// </summary>
        public float GetVolume(float fillHeight)
        {
            var percent = fillHeight / VesselH * 100;
            if (percent > 100)
                percent = 100;
            if (percent < 0)
                percent = 0;
            var volume = percentTable.InterpolateY(percent) / 100 * VesselVol;
            return volume;
        }
    }
}
