using System.Collections.Generic;
using System;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Implements a class that manages access to LinTable in a PLICSLight radar.
    /// Linearization table is the extended linearization table of 33 points
    /// Instead of giving the Volume in the TANK_present Y scaled, it gives the Volume in percentage
    /// </summary>
    public class LinTabManagerPlicsLightForDistanceMeasurement :
        LinTabManagerPlicsLightBase
    {
        public float AdjDist0;
        public float AdjDist100;
        private float maxDistance;            // Maxium distance is the height for 100% adjustment.  (Usually the sensor position)

        /// <summary>
        /// Constructor.
        /// </summary>        
        public LinTabManagerPlicsLightForDistanceMeasurement()
        {
            scaledTable = new LinTable();
            percentTable = new LinTable();
            AdjDist0 = 10.0f;
            AdjDist100 = 0.0f;
            Scale100 = 100f;
            Scale0 = 0f;
            VesselH = 10.0f;
            maxDistance = 10.0f;
        }
        
        /// <summary>
        /// Maximum distance is the height for 100% adjustment.  (Usually the sensor position)
        /// </summary>
        public float MaxDistance
        {
            get
            {
                return maxDistance;
            }
        }
       
        /// <summary>
        /// In case of setting the TANK_height parameter
        /// </summary>    
        public void CreateNewTable(float newHeight)
        {
            scaledTable = new LinTable();
            percentTable = new LinTable();
                       
            // With AdjDist0 equal to maxDistance and AdjDist100 at 0, the adjustment spans the
            // whole vessel.
            AdjDist0 = newHeight;
            maxDistance = newHeight;
            AdjDist100 = 0;
            Scale100 = 0;
            Scale0 = 0;

            //similar to AdjHeight100 = 0, we need to adjust the vessel height in order to have the tank empty.            
            VesselH = newHeight;
        }

        /// <summary>
        /// Called from PLICSLight level device functions calibration management portion (not in this class).
        /// Assumes scaled table is in proper ascending order.
        /// </summary>
        public override void CreateNewTable(float newHeight, float[] height, float[] volume)
        {
            scaledTable = new LinTable();
            percentTable = new LinTable();

            scaledTable.Init(height, volume);
            AdjDist0 = newHeight;
            maxDistance = newHeight;
            AdjDist100 = 0;
            Scale100 = 0;
            Scale0 = 0;

            //similar to AdjHeight100 = 0, we need to adjust the vessel height in order to have the tank empty.            
            VesselH = newHeight;

            //calculate the new %tank values
            CalculateFromScaledTank();
        }

        /// <summary>
        /// Returns the absolute volume of material between 0% and 100% adjustment.
        /// Assumes scaled table is in proper ascending order.
        /// </summary>
        /// <returns></returns>
        public override float GetUsedVolume()
        {
            // Distances are measured down from the sensor; subtracting them from maxDistance gives
            // heights above the bottom for the scaled table lookup.
            float newDist0 = maxDistance - AdjDist0;
            float newDist100 = maxDistance - AdjDist100;

           // the new volume is the volume at the  newDist100 - the volume at the newDist0
           float volAtNewDist100 = scaledTable.InterpolateY(newDist100);
           float volAtNewDist0 = scaledTable.InterpolateY(newDist0);

           return (volAtNewDist100 - volAtNewDist0);
        }
   
        /// <summary>
        /// Calculates the displayed height.
        /// </summary>
        /// <param name="percentOfAdjustment">Percent of adjustment.</param>
        /// <returns></returns>
        public override float GetDisplayedHeight(float percentOfAdjustment)
        {
            // Example: 50% with AdjDist0 = 10 and AdjDist100 = 2 gives 4.
            return (percentOfAdjustment / 100) * (AdjDist0 - AdjDist100);
        }

        /// <summary>
        /// This method is important in order to update the percent table, not relevant for the scaled table
        /// Adds key scaled table points, in strict ascending order to both 
        /// scaled[] and percent[] 	This is needed when creating a "new" table from 
        /// scratch such as "VesselH=35;  AdjDist0=40.5, AdjDist100=5; "  
        /// </summary>
        /// <param name="newX">New x.</param>
        /// <param name="newY">New y.</param>
        /// <returns></returns>
        public override bool AddScaledTablePoint(float newX, float newY)
        {
            /* New Table - If this is the start of the table with no points 
            * yet entered,  initialize things so that the table is ready.  */
            if ((scaledTable.Pts.Count == 2) && (scaledTable.Pts[1].Y == 0))
            {
                scaledTable.Pts[1].X = newX;
                scaledTable.Pts[1].Y = newY;
                VesselH = newX;
                AdjDist0 = maxDistance;
                // A new highest point becomes the vessel height, and the 100% distance follows it.
                AdjDist100 = maxDistance - newX;
                CalculateFromScaledTank();
            }
            else
            {
                int newIndex;
                LinTable.Matching Output = scaledTable.FindXPt(newX, out newIndex);
                switch (Output)
                {
                    case LinTable.Matching.belowTable:
                    // Points below the table or with a duplicate height are rejected, so the
                    // scaled table stays strictly ascending.
                    case LinTable.Matching.exactMatch:
                        {
                            return false;
                        }
                    case LinTable.Matching.aboveTable:
                        {
                            // For ABOVE the Table, we need to accommodate the 
                            // gap that will exist between what's currently measured 
                            // and the new point.  Fill in this gap in the scaled tank 
                            // only (not in the percent table).
                            scaledTable.Add(new LinTable.LinPoint(newX, newY));
                            VesselH = newX;
                            AdjDist100 = maxDistance - newX;
                            CalculateFromScaledTank();
                            break;
                        }
                    case LinTable.Matching.intermediate:
                        {
                            // No preliminary work to do.  Add the new x/y to the tank.
                            scaledTable.Add(new LinTable.LinPoint(newX, newY));
                            CalculateFromScaledTank();
                            break;
                        }
                }
            }
            return true;

        }
        /// <summary>
        /// Changes the Scaled Tank point for the height specified by the parameter idx
        /// The idx parameter specifies the linearization point 0,1,2,3.... for the scaled table
        /// CalculateFromScaledTank is called
        /// Returns false if the idx is out of range
        /// </summary>
        /// <param name="newY">The new volume</param>
        /// <param name="idx">Index for the linearization table</param>
        /// <returns>True if the new point could be added, else false</returns>
        public override bool ChangeScaledTablePointVolume(float newY, int idx)
        {
            if ((idx <= 0) || (idx >= scaledTable.Pts.Count))
                return false;

            scaledTable.Pts[idx].Y = newY;

            // Changing the last point changes the full-vessel volume, so Scale100 follows it
            // before recalculation.
            if (idx == scaledTable.Pts.Count - 1)
            {
                Scale100 = newY;
            }

            //triggering recalculation of percentTable
            CalculateFromScaledTank();

            return true;
        }
        
        /// <summary>
        /// This method is important in order to update the percent table, not relevant for the scaled table
        /// Changes the Scaled Tank point for the height specified by the parameter idx
        /// The idx parameter specifies the linearization point 0,1,2,3.... for the scaled table
        /// CalculateFromScaledTank is called
        /// Returns false if the idx is out of range
        /// </summary>
        /// <param name="newX">The new height</param>
        /// <param name="idx">Index for the linearization table</param>
        /// <returns>True if the new point could be added, else false</returns>
        public override bool ChangeScaledTablePointHeight(float newX, int idx)
        {
            // Point 0 is pinned at (0, 0) regardless of newX.
            if (idx == 0)
            {
                /* If the first point requested is "0" then the height value is kept 0 
                * and only the volume is updated. This is done here on basis of 
                * assumption that the user will not mistakenly change the "0" Volume.  */
                scaledTable.Pts[0].X = 0;
                scaledTable.Pts[0].Y = 0;
                return true;                
            }

            if ((idx <= 0) || (idx >= scaledTable.Pts.Count))
                return false;

            float temp = scaledTable.Pts[idx].Y;
            float oldX = scaledTable.Pts[idx].X;

            // If it's the "extended point"  just change VesselH, AdjDist100, and the scaled
            // value.  Otherwise use the ADD function.
            if (scaledTable.Pts.Count > 2)
            {
                // Remove then add, so the moved point is placed back in X order.
                scaledTable.Remove(idx);
                // If the new height is rejected, the point is put back at its old height.
                if (!AddScaledTablePoint(newX, temp))
                {
                    scaledTable.Add(new LinTable.LinPoint(oldX, temp));
                    return false;
                }
            }
            else
            {
                scaledTable.Pts[1].X = newX;
                scaledTable.Pts[1].Y = temp;
                VesselH = newX;
                AdjDist100 = maxDistance - newX;
            }

            CalculateFromScaledTank();                               
            return true;
        }

        /// <summary>
        /// This function updates the percentage table based on the scaled table      
        /// - Typ the user sees the % adjustment relative to specified dist100 or dist0, not 100 or 0% volume
        /// - The volume can not be adjusted to values <0
        /// </summary>
        public override void CalculateFromScaledTank()
        {
            // The last scaled point is taken as the full-vessel volume; an empty vessel (0) gives
            // all percent Y values 0 so there is no division by zero.
            vesselVol = scaledTable.Pts[scaledTable.Pts.Count - 1].Y;            
            percentTable = new LinTable(scaledTable.Pts.Count);

            // Calculate the equivalent in percentage of the Scaled Tank
            for (int pt = 0; pt < percentTable.Pts.Count; pt++)
            {
                // Example: X = 5 in a vessel with VesselH = 10 gives 50%.
                percentTable.Pts[pt].X = scaledTable.Pts[pt].X * 100 / VesselH;

                if (vesselVol > 0)
                    percentTable.Pts[pt].Y = scaledTable.Pts[pt].Y * 100 / vesselVol;
                else
                {                    
                    percentTable.Pts[pt].Y = 0;
                }
            }
            // Calculate the new scale100, scale0 (Volume1, Volume2)
            float newDist0 = (maxDistance - AdjDist0) / VesselH * 100;
            float newDist100 = (maxDistance - AdjDist100) / VesselH * 100;

            float yValueNewDist0 = percentTable.InterpolateY(newDist0);
            float yValueNewDist100 = percentTable.InterpolateY(newDist100);
           
            // Scale100 is the absolute volume between the 0% and 100% adjustment points.
            Scale100 = vesselVol * (yValueNewDist100 - yValueNewDist0) / 100;
            Scale0 = 0;
            // Calculate the percent table from the Scaled Table
            LinTable temp = new LinTable(1);

            int y;
            // If newDist0 falls on or outside a point, the walk starts at the next one; an
            // intermediate result presumably already points past newDist0.
            LinTable.Matching Output = percentTable.FindXPt(newDist0, out y);
            switch (Output)
            {
                case LinTable.Matching.belowTable:
                case LinTable.Matching.exactMatch:
                case LinTable.Matching.aboveTable:
                    y += 1;
                    break;
                case LinTable.Matching.intermediate:
                    break;
            }

            for (int pt = y; pt <= percentTable.Pts.Count; pt++)
            {
                if (pt < percentTable.Pts.Count)
                {
                    // Each vessel point is rescaled into the adjustment window. Example: window
                    // 10%..90%, point at 50% gives 50%.
                    float x = ((percentTable.Pts[pt].X - newDist0) / (newDist100 - newDist0)) * 100;
                    float yValue = ((percentTable.Pts[pt].Y - yValueNewDist0) / (yValueNewDist100 - yValueNewDist0)) * 100;
                    // The first point at or past the 100% end is replaced by (100, 100) and the
                    // walk stops, so the table always ends at (100, 100).
                    if (x < 100)
                    {
                        temp.Add(new LinTable.LinPoint(x, yValue));
                    }
                    else
                    {
                        temp.Add(new LinTable.LinPoint(100, 100));
                        break;
                    }
                }
                else
                {
                    temp.Add(new LinTable.LinPoint(100, 100));
                    break;
                }
            }
            percentTable = temp;
        }
        
        /// <summary>
        /// This function specifies the normal adjustment range in height above and below the calibration surface.
        /// It is typically used limit the HMI interface orientatiion slider to within the minimum and maximum outputs of the device.
        /// The adjustment limits are not transmitted to the radar.  The functions uses the scaled tank tables to calculate the information
        /// for adjusting the % reference lintable.
        /// "bottom" must be set for a lower level than "top" and represents a gap above the "100%"
        /// calibration surface, and "top" must be set below "vesselH", and represents the empty gap 
        /// between vessel height, and upper point of the adjustment range.
        /// </summary>
        /// <param name="top">Previous calibration height would be maxDistance - newTop </param>
        /// <param name="bottom">Previous calibration height would be maxDistance - newBottom </param>
        /// <returns></returns>
        public bool SetBlankOutRange(float top, float bottom)
        {
            // Full top type edge case check is done in calling funtion: MaxExpHgtText_Validating
            // Full bottom type edge case check is done in calling funtion: MinExpHgtText_Validating
            if (top < 0 || bottom < 0)
                return false;

            // bottom is a height above the vessel bottom; top is a gap below the vessel top.
            AdjDist0 = maxDistance - bottom;
            AdjDist100 = (maxDistance - VesselH) + top;

            CalculateFromScaledTank();
            return true;
        }
        /// <summary>
        /// This method is asking for the new value for the sensor position. The method updates the internal
        /// values based in the new sensor position.
        /// </summary>
        /// <param name="maxD">New sensor position</param>
        /// <returns></returns>
        public bool SetMaxDistance(float maxD)
        {
            if (maxD <= 0)
                return false;
            // A sensor move shifts both adjustment distances by the same amount, so the 0% and
            // 100% levels keep their heights.
            float deltaValue = maxD - maxDistance;
            if (Math.Abs(deltaValue) > 0)
            {
                maxDistance = maxD;
                AdjDist0 += deltaValue;
                AdjDist100 += deltaValue;
            }
            return true;
            
        }
        /// <summary>
        /// This method is called from the OnDeviceChange, when the geometric type is neiter bottom or cone
        /// and the measurement type is distance. In this situation it has to be called to recalculate the
        /// linearization table based on the value recovered from the sensor adaptation registers.
        /// It assumes that:
        /// AdjDist0 = the current value of the sensor adaptation register + offset of the current set of adaptation values (measurement type, Medium type, geometry)
        /// AdjDist100 = the current value of the socket with horizontal position register + offset of the current set of adaptation values (measurement type, Medium type, geometry)
        /// 
        /// In this situation there is no need to inform to the sensor about the new values, because it is assumed that 
        /// the sensor is the sender of the new values. 
        /// </summary>
        /// <returns>True if possible to calculate</returns>
        public override bool ChangeHeightHorizontalTankWithInclination(double horizontalSensorPosition, double physicalSocketHeight, double angle, double tankLength)
        {
            // The sensor must lie within the tank length.
            if (tankLength - horizontalSensorPosition < 0)
                return false;

            float virtualSocketHeight = (float)CalculateVirtualSocketHeight(horizontalSensorPosition, physicalSocketHeight, angle);
            // The object shouldn't be adjustable over max. tank height
            if (virtualSocketHeight + VesselH <= 0) return false;

            //maxDistance is calculated as the VirtualSocket + VesselH(Tankheight)
            //(Radar below Bottom= Negative virtualSocketHeight)
            //(Radar above Bottom= Positive virtualSocketHeight)
            float heightTemp0 = virtualSocketHeight;
            maxDistance = heightTemp0 + VesselH;
            // The 0% distance reaches the bottom at the far end of the tank, which is lower by
            // (length - position) * sin(angle).
            AdjDist0 = maxDistance - ((float)((tankLength - horizontalSensorPosition) * Math.Sin(angle * Math.PI / 180)));
            if (heightTemp0 >= 0)
            {
                // A sensor below the virtual top cannot see higher than distance 0, so AdjDist100
                // is clamped at 0.
                AdjDist100 = heightTemp0;
            }
            else
            {
                AdjDist100 = 0;
            }

            CalculateFromScaledTank();
            return true;
        }

        /// <summary>
        /// Calculates a physical socket height from a virtual socket height. 
        /// This function is used in case the sensor does not have the socket position or in case of sensor registers with distance only
        /// </summary>
        /// <param name="virtualSocketHeight">Virtual Socket Height</param>
        /// <returns>Physical socket height</returns>
        public static double CalculatePhysicalSocketHeight(double virtualSocketHeight, double horizontalSensorPosition, double angle)
        {
            // The inverse of CalculateVirtualSocketHeight, which subtracts position * tan(angle).
            return virtualSocketHeight + (horizontalSensorPosition * Math.Tan(angle * Math.PI / 180));
        }
        /// <summary>
        /// Calculates a virtual socket height from a phhysical socket height rea fromt eh sensor. 
        /// </summary>
        /// <param name="physicalSocketHeight">Physical Socket Height</param>
        /// <returns>Virtual socket height</returns>
        private static double CalculateVirtualSocketHeight(double horizontalSensorPosition, double physicalSocketHeight, double angle)
        {
            return physicalSocketHeight - (horizontalSensorPosition * Math.Tan(angle * Math.PI / 180));
        }

    }

    /// <summary>
    /// Implements a class that manages access to LinTable in a PLICSLight radar.
    /// Linearization table is the extended linearization table of 33 points
    /// Instead of giving the Volume in the TANK_present Y scaled, it gives the Volume in percentage
    /// </summary>
    public class LinTabManagerPlicsLightForPressureMeasurement :
        LinTabManagerPlicsLightBase
    {
        public float AdjHeight0;
        public float AdjHeight100;
        private float sensorPosition;      // Sensor position above the vessel bottom

        /// <summary>
        /// Constructor.
        /// </summary>        
        public LinTabManagerPlicsLightForPressureMeasurement()
        {
            scaledTable = new LinTable();
            percentTable = new LinTable();
            // Pressure heights are measured up from the sensor, which starts at the vessel bottom.
            AdjHeight0 = 0.0f;
            AdjHeight100 = 1.0f;
            Scale100 = 100f;
            Scale0 = 0f;
            VesselH = 10.0f;
            sensorPosition = 0f;             
        }

        /// <summary>
        /// Offsets both the displayed results and percent table by the sensor position.
        /// </summary>
        public float Adj0FromVesselBottom
        {
            get
            {
                // AdjHeight0 is relative to the sensor; adding its position gives the height above
                // the vessel bottom.
                return AdjHeight0 + sensorPosition;
            }
        }

        /// <summary>
        /// Offsets both the displayed results and percent table by the sensor position.
        /// </summary>
        public float Adj100FromVesselBottom
        {
            get
            {
                return AdjHeight100 + sensorPosition;
            }
        }

        /// <summary>
        /// Returns the Sensor Position in mm
        /// </summary>
        public float SensorPosition
        {
            get
            {
                return sensorPosition;
            }
        }

        /// <summary>
        /// In case of setting the TANK_height parameter
        /// </summary>        
        public void CreateNewTable(float newHeight)
        {
            scaledTable = new LinTable();
            percentTable = new LinTable();
            AdjHeight0 = 0;
            sensorPosition = 0;
            AdjHeight100 = newHeight;
            Scale100 = 0;
            Scale0 = 0;

            //similar to AdjHeight100 = 0, we need to adjust the vessel height in order to have the tank empty.            
            VesselH = newHeight;            
        }

        /// <summary>
        /// Called from PLICSLight level device functions calibration management portion (not in this class).
        /// Assumes scaled table is in proper ascending order.
        /// </summary>
        public override void CreateNewTable(float newHeight, float[] height, float[] volume)
        {
            scaledTable = new LinTable();
            percentTable = new LinTable();

            scaledTable.Init(height, volume);
            AdjHeight0 = 0;
            sensorPosition = 0;
            AdjHeight100 = newHeight;
            Scale100 = 0;
            Scale0 = 0;

            //similar to AdjHeight100 = 0, we need to adjust the vessel height in order to have the tank empty.            
            VesselH = newHeight;

            //calculate the new %tank values
            CalculateFromScaledTank();
        }

        /// <summary>
        /// Returns the absolute volume of material between 0% and 100% adjustment.
        /// Assumes scaled table is in proper ascending order.
        /// </summary>
        /// <returns></returns>
        public override float GetUsedVolume()
        {
            // GetUsedVolume passes the vessel-bottom heights (sensor-relative heights plus
            // sensorPosition) to the scaled table.
            float volAt0 = Adj0FromVesselBottom;
            float volAt100 = Adj100FromVesselBottom;
            // the new volume is the volume at the  "volAt100" - the volume at the  "volAt0"
            float volAtNewDist100 = scaledTable.InterpolateY(volAt0);
            float volAtNewDist0 = scaledTable.InterpolateY(volAt100);

            return (volAtNewDist0 - volAtNewDist100);            
        }

        /// <summary>
        /// Calculates the displayed height.
        /// </summary>
        /// <param name="percentOfAdjustment">Percent of adjustment.</param>
        /// <returns></returns>
        public override float GetDisplayedHeight(float percentOfAdjustment)
        {
            return (percentOfAdjustment/100) * (AdjHeight100 - AdjHeight0);
        }

        /// <summary>
        /// This method is important in order to update the percent table, not relevant for the scaled table
        /// Adds key scaled table points, in strict ascending order to both 
        /// scaled[] and percent[] 	This is needed when creating a "new" table from 
        /// scratch such as "VesselH=35;  AdjDist0=40.5, AdjDist100=5; "  
        /// </summary>        
        public override bool AddScaledTablePoint(float newX, float newY)
        {
            /* New Table - If this is the start of the table with no points 
            * yet entered,  initialize things so that the table is ready.  */
            if ((scaledTable.Pts.Count == 2) && (scaledTable.Pts[1].Y == 0))
            {
                scaledTable.Pts[1].X = newX;
                scaledTable.Pts[1].Y = newY;
                VesselH = newX;
                // The 100% height is kept relative to the sensor, so the vessel top is offset by
                // its position.
                AdjHeight100 = newX - sensorPosition;
                CalculateFromScaledTank();
            }
            else
            {
                int newIndex;
                LinTable.Matching Output = scaledTable.FindXPt(newX, out newIndex);
                switch (Output)
                {
                    case LinTable.Matching.belowTable:
                    case LinTable.Matching.exactMatch:
                        {
                            return false;
                        }
                    case LinTable.Matching.aboveTable:
                        {
                            // For ABOVE the Table, we need to accommodate the 
                            // gap that will exist between what's currently measured 
                            // and the new point.  Fill in this gap in the scaled tank 
                            // only (not in the percent table).
                            scaledTable.Add(new LinTable.LinPoint(newX, newY));
                            VesselH = newX;
                            AdjHeight100 = newX - sensorPosition;
                            CalculateFromScaledTank();
                            break;
                        }
                    case LinTable.Matching.intermediate:
                        {
                            // No preliminary work to do.  Add the new x/y to the tank.
                            scaledTable.Add(new LinTable.LinPoint(newX, newY));
                            CalculateFromScaledTank();
                            break;
                        }
                }
            }
            return true;

        }

        /// <summary>
        /// This function updates the percentage table based on the scaled table        
        /// - The volume can not be adjusted to values <0
        /// </summary>
        public override void CalculateFromScaledTank()
        {
            vesselVol = scaledTable.Pts[scaledTable.Pts.Count - 1].Y;
            
            percentTable = new LinTable(scaledTable.Pts.Count);

            // Calculate the equivalent in percentage of the Scaled Tank
            for (int pt = 0; pt < percentTable.Pts.Count; pt++)
            {
                percentTable.Pts[pt].X = scaledTable.Pts[pt].X * 100 / VesselH;                

                if (vesselVol > 0)
                    percentTable.Pts[pt].Y = scaledTable.Pts[pt].Y * 100 / vesselVol;
                else
                {
                    percentTable.Pts[pt].Y = 0;
                }

            }
            // Calculate the new scale100, scale0 (Volume1, Volume2)            
            float newDist0 = (AdjHeight0 + sensorPosition) / VesselH * 100;
            float newDist100 = (AdjHeight100 + sensorPosition) / VesselH * 100;

            float yValueNewDist0 = percentTable.InterpolateY(newDist0);
            float yValueNewDist100 = percentTable.InterpolateY(newDist100);

            Scale100 = vesselVol * (yValueNewDist100 - yValueNewDist0) / 100;
            Scale0 = 0;
            // Calculate the percent table from the Scaled Table
            LinTable temp = new LinTable(1);

            int y;
            LinTable.Matching Output = percentTable.FindXPt(newDist0, out y);
            switch (Output)
            {
                case LinTable.Matching.belowTable:
                case LinTable.Matching.exactMatch:
                case LinTable.Matching.aboveTable:
                    y += 1;
                    break;
                case LinTable.Matching.intermediate:
                    break;
            }

            for (int pt = y; pt <= percentTable.Pts.Count; pt++)
            {
                if (pt < percentTable.Pts.Count)
                {
                    float x = ((percentTable.Pts[pt].X - newDist0) / (newDist100 - newDist0)) * 100;
                    float yValue = ((percentTable.Pts[pt].Y - yValueNewDist0) / (yValueNewDist100 - yValueNewDist0)) * 100;
                    if (x < 100)
                    {
                        temp.Add(new LinTable.LinPoint(x, yValue));
                    }
                    else
                    {
                        temp.Add(new LinTable.LinPoint(100, 100));
                        break;
                    }
                }
                else
                {
                    temp.Add(new LinTable.LinPoint(100, 100));
                    break;
                }
            }
            percentTable = temp;
        }

        /// <summary>
        /// This function specifies the normal adjustment range in height above and below the calibration surface.
        /// It is typically used limit the HMI interface orientatiion slider to within the minimum and maximum outputs of the device.
        /// The adjustment limits are not transmitted to the radar.  The functions uses the scaled tank tables to calculate the information
        /// for adjusting the % reference lintable.
        /// "bottom" must be set for a lower level than "top" and represents a gap above the "100%"
        /// calibration surface, and "top" must be set below "vesselH", and represents the empty gap 
        /// between vessel height, and upper point of the adjustment range.
        /// </summary>
        /// <param name="top">Previous calibration height would be Vesselh - AdjHeight100 </param>
        /// <param name="bottom">Previous calibration height would be AdjHeight0</param>
        /// <returns></returns>
        public bool SetBlankOutRange(float top, float bottom)
        {
            // Full top type edge case check is done in calling funtion: MaxExpHgtText_Validating
            // Full bottom type edge case check is done in calling funtion: MinExpHgtText_Validating
            if (top < 0 || bottom < 0)
                return false;

            // bottom and top are vessel-bottom heights; the sensor offset is removed to store them
            // relative to the sensor.
            AdjHeight0 = (-sensorPosition) + bottom;
            AdjHeight100 = (-sensorPosition) + VesselH - top;

            CalculateFromScaledTank();
            return true;
        }

        /// <summary>
        /// This method is asking for the new value for the sensor position. The method updates the internal
        /// values based in the new sensor position.
        /// </summary>
        /// <param name="maxD">New sensor position</param>
        /// <returns></returns>
        public bool SetSensorPosition(float maxD)
        {        
            // A new sensor position moves the sensor-relative heights the opposite way, so the
            // absolute levels stay unchanged.
            float deltaValue = maxD - sensorPosition;
            if (deltaValue != 0)
            {
                sensorPosition = maxD;
                AdjHeight0 -= deltaValue;
                AdjHeight100 -= deltaValue;
            }
            return true;
        }

        /// <summary>
        /// This method is called from the OnDeviceChange, when the geometric type is neiter bottom or cone.
        /// In this situation it has to be called to recalculate the
        /// linearization table based on the value recovered from the sensor adaptation registers.
        /// 
        /// In this situation there is no need to inform to the sensor about the new values, because it is assumed that 
        /// the sensor is the sender of the new values. 
        /// </summary>
        /// <returns>True if possible to calculate</returns>
        public override bool ChangeHeightHorizontalTankWithInclination(double horizontalSensorPosition, double physicalSocketHeight, double angle, double tankLength)
        {
            float virtualSocketHeight = (float)CalculateVirtualSocketHeight(horizontalSensorPosition, physicalSocketHeight, angle);
            sensorPosition = virtualSocketHeight; 
            AdjHeight100 = (-sensorPosition) + VesselH;
            float heightTemp0 = (float)(horizontalSensorPosition * Math.Sin(angle * Math.PI / 180));

            AdjHeight0 = (-sensorPosition) + heightTemp0;
            // The 0% height is clamped so it never lies below the sensor.
            if (AdjHeight0 < 0) AdjHeight0 = 0f;
            CalculateFromScaledTank();
            return true;
        }

        /// <summary>
        /// This method is almost identical to the ChangeScaledTablePointHeight, except that is not checking for duplicated
        /// pressure values
        /// </summary>
        /// <param name="newY">New pressure value</param>
        /// <param name="idx">Index of the scaled table</param>
        /// <returns>True if possible to change the scaled table</returns>
        public override bool ChangeScaledTablePointVolume(float newY, int idx)
        {
            if ((idx <= 0) || (idx >= scaledTable.Pts.Count))
                return false;

            scaledTable.Pts[idx].Y = newY;

            if (idx == scaledTable.Pts.Count - 1)
            {
                Scale100 = newY;
            }

            //triggering recalculation of percentTable
            CalculateFromScaledTank();

            return true;
        }

        /// <summary>
        /// Calculates a physical socket height from a virtual socket height. 
        /// This function is used in case the sensor does not have the socket position or in case of sensor registers with pressure only
        /// </summary>
        /// <param name="virtualSocketHeight">Virtual Socket Height</param>
        /// <returns>Physical socket height</returns>
        public static double CalculatePhysicalSocketHeight(double virtualSocketHeight, double horizontalSensorPosition, double angle)
        {
            // The sign is the reverse of the distance variant because this class's virtual height
            // adds position * tan(angle).
            return virtualSocketHeight - (horizontalSensorPosition * Math.Tan(angle * Math.PI / 180));
        }
        /// <summary>
        /// Calculates a virtual socket height from a phhysical socket height rea fromt eh sensor. 
        /// </summary>
        /// <param name="physicalSocketHeight">Physical Socket Height</param>
        /// <returns>Virtual socket height</returns>
        private static double CalculateVirtualSocketHeight(double horizontalSensorPosition, double physicalSocketHeight, double angle)
        {
            return physicalSocketHeight + (horizontalSensorPosition * Math.Tan(angle * Math.PI / 180));
        }
    }
}
