/*
 * Converts a tank's linearization table between percent form (height percent of VesselH to volume
 * percent of the vessel volume) and user units, and maps fill levels to displayed values between
 * two adjustment points that are given as heights above the socket. CalculateToScaledTank rebuilds
 * the scaled table from the percent table and extrapolates the whole vessel volume from Scale0 and
 * Scale100. CalculateFromScaledTank goes the other way and takes the volume from the top scaled
 * point. Point edits work on the scaled table and end with CalculateFromScaledTank, while socket
 * and adjustment changes work on the percent side and end with CalculateToScaledTank. VesselH must
 * be set before either conversion, because every X value is relative to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Same table handling as LinTabManager, but for pressure measurement: adjustment heights are
    /// from the measuring base above the socket, not distances from a sensor.
    /// </summary>
    public class LinTabManagerBar
    {
       /// <summary>
       /// Result of CheckPoint, telling which coordinate of a proposed scaled point breaks the
       /// table's order.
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
        public float AdjHeight0;           // Adjustment für 0%: Abstand vom Tankboden
        public float AdjHeight100;         // Adjustment für 100%: Abstand vom Tankboden

        public float Scale100;           // Messwert bei 100% displayed - User specified
        public float Scale0;             // Messwert bei 0% dislayed - User specified

        public float VesselH;            // Gefäßhöhe - abgeschätzt
        public float SocketH;            // Messgrundfläche - abgeschätzt

        public int ScalingUnit;
        public int ScalingFormat;

        /// <summary>
        /// X is in the height units of VesselH and Y in the volume units of VesselVol; both
        /// conversions replace this table or the percent table as a whole.
        /// </summary>
        LinTable scaledTable;           // Tabelle in Anwender-Einheiten   

        public LinTable ScaledTable
        {
            get
            {
                return scaledTable;
            }
        }

        /// <summary>
        /// Set only by CalculateToScaledTank, which extrapolates it, and by
        /// CalculateFromScaledTank, which takes the top point's volume.
        /// </summary>
        float vesselVol;                // Tankvolumen
        public float VesselVol
        {
            get
            {
                return vesselVol;
            }
        }

        public float Adj0FromVesselBottom
        {
            get
            {
                // AdjHeight0 is measured from the socket, so the socket height is added to give
                // the height above the vessel bottom.
                return AdjHeight0 + SocketH;
            }
        }

        public float Adj100FromVesselBottom
        {
            get
            {
                return AdjHeight100 + SocketH;
            }
        }

        /// <summary>
        /// Defaults put the 0% point 10 above the socket and the 100% point at the socket, with a
        /// 0..100 scale and empty tables.
        /// </summary>
        public LinTabManagerBar()
        {
            scaledTable = new LinTable();
            percentTable = new LinTable();

            AdjHeight0 = 10;
            AdjHeight100 = 0;
            Scale100 = 100;
            Scale0 = 0; ;

            VesselH = 10;
            SocketH = 0;
        }

        /// <summary>
        /// Starts empty tables for a vessel of the given height, with the 100% point at the top,
        /// the 0% point at the socket and both scale ends at 0. With no percent points,
        /// CalculateToScaledTank leaves the scaled table empty and sets the volume to Scale100 -
        /// Scale0, which is 0.
        /// </summary>
        public void CreateNewTable (float newHeight)
        {
            scaledTable = new LinTable();
            percentTable = new LinTable();

            AdjHeight100 = newHeight;
            AdjHeight0 = 0;
            Scale100 = 0;
            Scale0 = 0;

            VesselH = newHeight;
            SocketH = 0;
            CalculateToScaledTank();
        }
        /// <summary>
        /// Here the whole-tank volume is extrapolated from Scale100 - Scale0 over the volume share
        /// between the adjustment points.
        /// </summary>
        public void CalculateToScaledTank()
        {
            // Example: Scale0 0, Scale100 50 and adjustment points enclosing 25% of the volume
            // give a vessel volume of 50 * 100 / 25 = 200.
            float spanVol = Scale100 - Scale0;
            // With fewer than two percent points there is nothing to interpolate, so the scale
            // span itself becomes the vessel volume; a zero or negative share falls back the same
            // way.
            float usedPercent = percentTable.Pts.Count > 1 ? GetUsedVolumePercent() : 0;
            vesselVol = usedPercent > 0 ? spanVol * 100 / usedPercent : spanVol;
            scaledTable = new LinTable(percentTable.Pts.Count);
            for (int i = 0; i < percentTable.Pts.Count; i++)
            {
                float newX = percentTable.Pts[i].X / 100 * VesselH;
                float newY = percentTable.Pts[i].Y / 100 * vesselVol;
                scaledTable.Pts[i].X = newX;
                scaledTable.Pts[i].Y = newY;
            }
        }
        /// <summary>
        /// Returns the share of the vessel volume, in percent, between the 0% and 100% adjustment
        /// points, read from the percent table at their heights above the bottom. Example: VesselH
        /// 10, SocketH 1, AdjHeight0 1 and AdjHeight100 7 give height percents 20 and 80; if the
        /// table maps these to 10 and 70, the result is 60.
        /// </summary>
        public float GetUsedVolumePercent()
        {
            float e_Adj0, e_Adj100;
            e_Adj0 = (AdjHeight0 + SocketH) / VesselH * 100;
            e_Adj100 = (AdjHeight100 + SocketH) / VesselH * 100;

            float o_Adj0, o_Adj100;
            o_Adj0 = percentTable.InterpolateY(e_Adj0);
            o_Adj100 = percentTable.InterpolateY(e_Adj100);
            // usedVolumePercent calc
            float newY = o_Adj100 - o_Adj0;

            return newY;
        }
        /// <summary>
        /// Maps a height percent of the vessel linearly between the adjustment heights, without the
        /// volume table. Example: points at 20% and 80% map 35 to (35 - 20) / 60 * 100 = 25;
        /// heights outside the points give results below 0 or above 100.
        /// </summary>
        public float GetDisplayedPercent(float percentOfTank)
        {
            float e_Adj0, e_Adj100, e_Anwender;

            e_Adj0 = (AdjHeight0 + SocketH) / VesselH * 100;
            e_Adj100 = (AdjHeight100 + SocketH) / VesselH * 100;
            // Calculate in Displayed
            e_Anwender = (percentOfTank - e_Adj0) / (e_Adj100 - e_Adj0) * 100;
            return e_Anwender;

        }
        /// <summary>
        /// Same mapping in the volume domain: the fill height and both adjustment heights are read
        /// through the percent table, and the fill volume is expressed as a percent of the volume
        /// between the points. No volume between them returns 0 instead of dividing by zero.
        /// </summary>
        public float GetDisplayedLinPercent(float percentOfTank)
        {
            float e_Adj0, e_Adj100, o_Adj0, o_Adj100, o_Antrag, o_Anwender;

            e_Adj0 = (AdjHeight0 + SocketH) / VesselH * 100;
            e_Adj100 = (AdjHeight100 + SocketH) / VesselH * 100;
            o_Adj0 = percentTable.InterpolateY(e_Adj0);
            o_Adj100 = percentTable.InterpolateY(e_Adj100);
            float deltaVol = o_Adj100 - o_Adj0;
            if (deltaVol == 0)
                return 0;
            // Adjust for 0, 100
            o_Antrag = percentTable.InterpolateY(percentOfTank);
            o_Anwender = (o_Antrag - o_Adj0) / deltaVol * 100;
            
            return o_Anwender;
        }
        /// <summary>
        /// Spreads the linearized percent over Scale0..Scale100: 25% with Scale0 0 and Scale100 200
        /// gives 50.
        /// </summary>
        public float GetDisplayedScaled(float percentOfTank)
        {
            float linVol = GetDisplayedLinPercent(percentOfTank) / 100 * (Scale100 - Scale0) + Scale0;
            return linVol;
        }
        /// <summary>
        /// The result is a height above the 0% adjustment point: 25% of a span from 2 to 8 gives
        /// 1.5.
        /// </summary>
        public float GetDisplayedHeight(float percentOfTank)
        {
            float displayedPercent = GetDisplayedPercent(percentOfTank);
            return displayedPercent / 100 * (AdjHeight100 - AdjHeight0);
        }

        /// <summary>
        /// Index 0 and indexes past the end return false without changes, so the first point's
        /// volume cannot be edited here. CalculateFromScaledTank then takes the vessel volume from
        /// the top point.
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
                // Editing the top point changes the tank volume, so the scale follows it.
                if (idx == scaledTable.Pts.Count - 1)
                {
                    Scale100 = newY;
                }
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
            // Index 0 and indexes past the end are refused, so the first point keeps its height.
            if (idx <= 0 || idx >= scaledTable.Pts.Count)
            {
                return false;
            }
            else
            {
                float newY = scaledTable.Pts[idx].Y;
                // With more than two points the point is taken out and re-added through
                // AddScaledTablePoint, which refuses a height below the table or already in use;
                // on refusal the point goes back at its old height and false is returned.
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
                    // With only two points the second point is moved in place and its height
                    // becomes the vessel height.
                    scaledTable.Pts[1].X = newX;
                    scaledTable.Pts[1].Y = newY;
                    VesselH = newX;
                }
                // Compares the original index with the last index after the move; when it matches,
                // the new volume becomes Scale100.
                if (idx == scaledTable.Pts.Count - 1)
                {
                    Scale100 = newY;

                }
                CalculateFromScaledTank();
                return true;


            }
        }

        /// <summary>
        /// A table of two points with a top volume of 0 is treated as a placeholder: the new point
        /// replaces the top point and sets VesselH and Scale100. Otherwise a height below the table
        /// or equal to an existing one returns false, a height above the table is appended and
        /// becomes the vessel height, and any other height is added to the table.
        /// </summary>
        public bool AddScaledTablePoint(float newX, float newY)
        {

            if (scaledTable.Pts.Count == 2 && scaledTable.Pts[1].Y == 0)
            {
                scaledTable.Pts[1].X = newX;
                scaledTable.Pts[1].Y = newY;
                VesselH = newX;
                Scale100 = newY;
                CalculateFromScaledTank();
            }
            else
            {
                int idx;
                switch (scaledTable.FindXPt(newX, out idx))
                {

                    case LinTable.Matching.belowTable:
                        return false;
                    case LinTable.Matching.exactMatch:
                        return false;
                    case LinTable.Matching.aboveTable:
                            scaledTable.Add(new LinTable.LinPoint(newX, newY));
                            // VesselH must change before CalculateFromScaledTank, because the
                            // percent heights are divided by it; that call also makes the new top
                            // volume the vessel volume.
                            VesselH = newX;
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
        /// Checks a proposed point without changing the table. Volume must not fall with height:
        /// the new volume may not be below the point before it or above the point after it, while
        /// equal volumes pass. The two-point placeholder only needs a positive height and volume.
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
                    // An exact height match replaces that point, so it is compared with the
                    // neighbours on both sides rather than with itself.
                    case LinTable.Matching.exactMatch:
                        if (idx > 0)
                            testIdx0 = idx - 1;
                        if (idx < scaledTable.Pts.Count-1)
                            testIdx1 = idx + 1;
                        break;
                    case LinTable.Matching.belowTable:
                        return checkResult.xTooLow;
                    // Above the table only the point before idx is checked, so any larger volume
                    // passes.
                    case LinTable.Matching.aboveTable:
                        if (idx > 0)
                            testIdx0 = idx - 1;
                        
                        break;
                    // Between two points, idx is taken as the upper neighbour and idx - 1 as the
                    // lower one.
                    default:
                        if (idx > 0)
                            testIdx0 = idx - 1;  
                        testIdx1 = idx;
                        break;

                }

                if (testIdx0>=0)
                {
                    if (newY < scaledTable.Pts[testIdx0].Y)
                        return checkResult.yTooLow;
                }
                if (testIdx1 >=0)
                {
                    if (newY > scaledTable.Pts[testIdx1].Y)
                        return checkResult.yTooHigh;
                }
            }
            return checkResult.ok;
        }
        /// <summary>
        /// Overwrites percent point idx, or appends when idx is at or past the end; an index
        /// further past the end still lands at the end.
        /// </summary>
        public void InitPercentTablePoint(float x, float y, int idx)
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
        /// Deleting the top point makes the next lower point the top, so its height becomes the
        /// vessel height before the recalculation; a table of two or fewer points keeps its top
        /// point.
        /// </summary>
        public void DeleteTablePoint(int idx)
        {
            if (idx == scaledTable.Pts.Count - 1)
            {
                if (scaledTable.Pts.Count <= 2)
                    return;
                VesselH = scaledTable.Pts[scaledTable.Pts.Count - 2].X;
            }
            scaledTable.Remove(idx);
            CalculateFromScaledTank();
        }
        /// <summary>
        /// Example: VesselH 10 and a top volume of 400 turn the scaled point (5, 100) into (50,
        /// 25). A top volume of 0 sets every volume percent to 0 instead of dividing by zero.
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
        }
        /// <summary>
        /// Keeps the adjustment points at the same height above the vessel bottom while the socket
        /// height changes.
        /// </summary>
        public bool ChangeSocketHeight(float newSocketHeight)
        {
            // The old SocketH is read before it is replaced. Example: AdjHeight0 3 over a socket
            // of 1 becomes 2 over a socket of 2, still 4 above the bottom.
            AdjHeight0 = AdjHeight0 + SocketH - newSocketHeight;
            AdjHeight100 = AdjHeight100 + SocketH - newSocketHeight;
            SocketH = newSocketHeight;
            
            CalculateToScaledTank();
            return true;
        }
        /// <summary>
        /// Takes heights from the vessel bottom and keeps the vessel volume: Scale100 becomes the
        /// volume between the new points, so CalculateToScaledTank extrapolates the same volume
        /// back. Example: a volume of 200 and points at 10% and 60% of it give Scale100 = 100, and
        /// 100 * 100 / 50 = 200.
        /// </summary>
        public bool ChangeAdjHeight(float emptyHeight, float fullHeight)
        {
            // Equal or reversed heights are refused before anything changes.
            if (fullHeight - emptyHeight <= 0) return false;
            // Input heights are from the vessel bottom and are stored relative to the socket.
            AdjHeight0 = emptyHeight - SocketH;
            AdjHeight100 = fullHeight - SocketH;
            float e_Adj0, e_Adj100, o_Adj0, o_Adj100;

            e_Adj0 = (AdjHeight0 + SocketH) / VesselH * 100;
            e_Adj100 = (AdjHeight100 + SocketH) / VesselH * 100;
            o_Adj0 = percentTable.InterpolateY(e_Adj0);
            o_Adj100 = percentTable.InterpolateY(e_Adj100);
            Scale100 = vesselVol * (o_Adj100 - o_Adj0) / 100;
            Scale0 = 0;
            CalculateToScaledTank();
            return true;
        }

        /// <summary>
        /// Sets the socket height to the virtual one, puts the 100% point at the vessel top and the
        /// 0% point at horizontalSensorPosition times the sine of the angle above the bottom.
        /// Scale100 is then recomputed as in ChangeAdjHeight so the vessel volume is kept. Angles
        /// are in degrees.
        /// </summary>
        public bool ChangeHeightHorizontalTankWithInclination(double horizontalSensorPosition, double physicalSocketHeight, double angle, double tankLength)
        {
            float virtualSocketHeight = (float) CalculateVirtualSocketHeight(horizontalSensorPosition, physicalSocketHeight, angle);
            SocketH = virtualSocketHeight;
            AdjHeight100 = -SocketH + VesselH;
            float test = (float)(horizontalSensorPosition* Math.Sin(angle * Math.PI / 180));
            AdjHeight0 = -SocketH + test;
            // An empty point below the measuring base is clamped to 0.
            if (AdjHeight0 < 0) AdjHeight0 = 0;

            float e_Adj0 = (AdjHeight0 + SocketH) / VesselH * 100;
            float e_Adj100 = (AdjHeight100 + SocketH) / VesselH * 100;

            float o_Adj0 = percentTable.InterpolateY(e_Adj0);
            float o_Adj100 = percentTable.InterpolateY(e_Adj100);

            Scale100 = vesselVol * (o_Adj100 - o_Adj0) / 100;
            Scale0 = 0;

            
            CalculateToScaledTank();
            return true;
        }

        /// <summary>
        /// Inverse of CalculateVirtualSocketHeight: removes the rise over the horizontal sensor
        /// position.
        /// </summary>
        public static double CalculatePhysicalSocketHeight(double virtualSocketHeight, double horizontalSensorPosition, double angle)
        {
            return virtualSocketHeight - horizontalSensorPosition * Math.Tan(angle * Math.PI / 180);
        }

        /// <summary>
        /// Example: at 45 degrees the tangent is 1, so a sensor 2 along gives a virtual height 2
        /// above the physical one.
        /// </summary>
        private static double CalculateVirtualSocketHeight(double horizontalSensorPosition, double physicalSocketHeight, double angle)
        {
            return physicalSocketHeight + horizontalSensorPosition * Math.Tan(angle * Math.PI / 180);
        }
        /// <summary>
        /// Turns a fill height above the bottom into a volume: the height percent is clamped to
        /// 0..100, read through the percent table and scaled by the vessel volume. Example: VesselH
        /// 10 and a fill height of 12 give 100%, the full volume.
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
