/*
 * Keeps a percent linearization table of up to 33 points, with both height and value in percent,
 * and moves it between memory and the device's LinTabX and LinTabY instance variable arrays.
 * ReadLintabArray or SetPercentTablePoints builds the table, padding every slot from the first X
 * of 100 or more onward with the point 100/100. The get, set, add and delete members then edit it,
 * and WriteLintabArray copies it back, writing 100/100 for slots the table no longer has. Apart
 * from LastValidPoint, the members use percentTable without a null check, so a table must be read
 * or set before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class LintabManagerPlicsLightPercentTable
    {
        /// <summary>
        /// Replaced as a whole by each read and by SetPercentTablePoints; protected, so derived
        /// types work on the same table.
        /// </summary>
        protected LinTable percentTable;           
        /// <summary>
        /// Fixed slot count used by reads, writes and index checks, while percentTable.Pts.Count
        /// may differ from it after points are added or removed.
        /// </summary>
        private int npts = 33;

        public bool ReadLintabArray(DtmMethodArgument arg)
        {
            // The table number comes from the block number plus a fixed offset, the same rule the
            // one-argument WriteLintabArray uses.
            return ReadLintabArray(arg, arg.BlockNo + 127);            
        }
        
        public bool ReadLintabArray(DtmMethodArgument arg, int ltNo)
        {
            percentTable = new LinTable( npts);
            InstanceVariableArray xvar;
            InstanceVariableArray yvar;

            DtmMethodsBase dmb = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // MET-type devices keep one LinTabX/LinTabY pair per table number under the LT group;
            // other devices have a single pair found by name alone.
            if (dmb.IsMet8xx(arg) || dmb.IsMET(arg))
            {
                xvar = arg.Variables.GetVariable("LinTabX", "LT", ltNo) as InstanceVariableArray;
                yvar = arg.Variables.GetVariable("LinTabY", "LT", ltNo) as InstanceVariableArray;                
            }
            else
            {
                xvar = arg.Variables.GetVariable("LinTabX") as InstanceVariableArray;
                yvar = arg.Variables.GetVariable("LinTabY") as InstanceVariableArray;                
            }

            // If either array is missing, percentTable is left as a fresh 33-point table and the
            // read reports failure.
            if ((xvar == null) || (yvar == null)) return false;

            // Once set, this stays set: the first point with X at or above 100 and every later
            // slot are stored as 100/100, whatever the device holds. Example: X values 0, 50, 100,
            // 80 are stored as 0, 50, 100, 100, with Y 100 for the last two.
            bool beyondRealMax = false;
            for (int pt = 0; pt < npts; pt++)
            {                
                // Each element is looked up by an item ID built from the array ID and the point
                // index.
                InstanceVariable xValue = xvar.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(xvar.ID, pt));
                InstanceVariable yInPercentValue = yvar.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(yvar.ID, pt));

                if (xValue != null && yInPercentValue != null)
                {                    
                    if (xValue.ValueDbl >= 100.0 && !beyondRealMax)
                    {
                        beyondRealMax = true;
                    }                    
                    // The appropriate Unit conversion based on base units is done internal the Instance
                    if (!beyondRealMax)
                    {
                        percentTable.Pts[pt].X = (float)xValue.ValueDbl;
                        percentTable.Pts[pt].Y = (float)yInPercentValue.ValueDbl;
                    }
                    else
                    {
                        percentTable.Pts[pt].X = 100f;
                        percentTable.Pts[pt].Y = 100f;
                    }
                }
                else // Do not get any value => Update tank memory with the default values.
                {
                    percentTable.Pts[pt].X = 100f;
                    percentTable.Pts[pt].Y = 100f;
                }
            }
            
            // Forces the first height to 0 so the table starts at height 0 whatever the device
            // sent; its Y is kept.
            if (percentTable.Pts[0].X != 0)
                percentTable.Pts[0].X = 0;
            return true;
        }

        public bool WriteLintabArray(DtmMethodArgument arg, bool setModified = false)
        {
            // Same table number rule as the one-argument ReadLintabArray.
            return WriteLintabArray(arg, arg.BlockNo + 127, setModified);         
        }

        public bool WriteLintabArray(DtmMethodArgument arg, int ltNo, bool setModified = false)
        {            
            InstanceVariableArray xvar;
            InstanceVariableArray yvar;
            DtmMethodsBase dmb = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (dmb.IsMet8xx(arg) || dmb.IsMET(arg))
            {
                xvar = arg.Variables.GetVariable("LinTabX", "LT", ltNo) as InstanceVariableArray;
                yvar = arg.Variables.GetVariable("LinTabY", "LT", ltNo) as InstanceVariableArray;
            }
            else
            {
                xvar = arg.Variables.GetVariable("LinTabX") as InstanceVariableArray;
                yvar = arg.Variables.GetVariable("LinTabY") as InstanceVariableArray;
            }
            if ((xvar == null) || (yvar == null)) return false;
            
            for (int pt = 0; pt < npts; pt++)
            {                
                InstanceVariable xValue = xvar.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(xvar.ID, pt));
                InstanceVariable yInPercentValue = yvar.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(yvar.ID, pt));

                // Items that are not found are skipped; points past the end of a shortened table
                // are written as 100/100.
                if (xValue != null && yInPercentValue != null)
                {
                    // The appropriate Unit conversion based on base units is done internal the Instance
                    if (pt < percentTable.Pts.Count)
                    {
                        xValue.ValueDbl = percentTable.Pts[pt].X;
                        yInPercentValue.ValueDbl = percentTable.Pts[pt].Y;
                    }
                    else
                    {
                        xValue.ValueDbl = 100.0;
                        yInPercentValue.ValueDbl = 100.0;
                    }
                    // With setModified false, the values are written without being flagged as
                    // modified or changed offline.
                    if (setModified)
                    {
                        xValue.Modified = 1;
                        yInPercentValue.Modified = 1;
                    }
                }
            }
            // The arrays are marked valid even when some items were not found and so not written; changed by the user, they
            // are marked changed offline, so a download writes them.
            xvar.Status = InstanceDataStatusTypes.allDataLoaded;
            yvar.Status = InstanceDataStatusTypes.allDataLoaded;
            
            if (setModified)
            {
                xvar.SetOfflineChanged();
                yvar.SetOfflineChanged();
            }
            return true;
        }        

        public double GetXPercent(int idx)
        {
            // Out-of-range indexes yield 100, matching the 100/100 padding used for unused slots.
            if ((idx >= npts) || (idx >= percentTable.Pts.Count) || (idx < 0))
                return 100d;
            return percentTable.Pts[idx].X;
        }

        public double GetYPercent(int idx)
        {
            if ((idx >= npts) || (idx >= percentTable.Pts.Count) || (idx < 0))
                return 100d;
            return percentTable.Pts[idx].Y;
        }
        
        public int MaxPointsNumber
        {
            get { return npts; }
        }

        public int LastValidPoint
        {
            get
            {         
                // The result is the index of the first point whose X is 100 or more; if there is
                // no such point, or no table, the result is 0.
                int lastValidPoint = 0;                       
                if (percentTable == null)
                {                    
                    return 0;
                }
                for (int pt = 0; pt < MaxPointsNumber && pt < percentTable.Pts.Count; pt++)
                {
                    if (percentTable.Pts[pt].X >= 100)
                    {
                        lastValidPoint = pt;
                        break;
                    }
                }
                return lastValidPoint;
            }
        }

        public bool AddPercentTablePoint(float x, float y)
        {
            if ( LastValidPoint >= MaxPointsNumber)
                return false;           

            return percentTable.Add( new LinTable.LinPoint(x, y) );
        }
      
        public bool SetXPercent(int idx, float fValueX)
        {
            // Index 0 is the fixed origin and cannot be moved; indexes at or past 33 are rejected.
            if ((idx <= 0) || (idx >= MaxPointsNumber))
                return false;

            int pos;
            // A belowTable or aboveTable result refuses the new X; exactMatch changes nothing but
            // still returns true; intermediate removes the point at idx and adds one at the new X
            // with the old Y.
            switch (percentTable.FindXPt(fValueX, out pos))
            {
                case LinTable.Matching.belowTable:
                    return false;
                case LinTable.Matching.aboveTable:
                    return false;
                case LinTable.Matching.intermediate:
                    float yVal = percentTable.Pts[idx].Y;

                    percentTable.Remove(idx);
                    percentTable.Add(new LinTable.LinPoint(fValueX, yVal));
                    break;
                case LinTable.Matching.exactMatch:
                    return true;
            }     
            
            return true;
        }

        public bool SetYPercent(int idx, float fValueY)
        {
            // Only Y changes, so the order of X values is unaffected; index 0 keeps its value.
            if ((idx <= 0) || (idx >= MaxPointsNumber))
                return false;
            
            percentTable.Pts[idx].Y = fValueY;
           
            return true;
        }
        
        public bool DeletePoint(int idx)
        {
            // Index 0 cannot be deleted, for the same reason it cannot be moved.
            if ((idx <= 0) || (idx >= MaxPointsNumber))
                return false;

            return percentTable.Remove(idx);             
        }

        public bool SetPercentTablePoints(float[] x, float[] y)
        {
            // The table is reset before the argument checks, so a rejected call still leaves a
            // fresh 33-point table in place.
            percentTable = new LinTable(npts);

            if (x == null || y == null)
                return false;
            if (x.Length < 2)
                return false;

            bool beyondRealMax = false;
            // This writes 0 into the caller's x array as well as into the table.
            if (x[0] != 0)
                x[0] = 0;
            // Same padding rule as ReadLintabArray: slots past either array's length, and every
            // slot from the first X of 100 or more, become 100/100. Example: x = {5, 40, 120}
            // gives 0, 40, then 100/100 for slots 2 to 32.
            for (int pt = 0; pt < npts; pt++)
            {
                if (pt < x.Length && pt < y.Length)
                {
                    if (x[pt] >= 100)
                    {
                        beyondRealMax = true;
                    }

                    if (!beyondRealMax)
                    {
                        percentTable.Pts[pt].X = x[pt];
                        percentTable.Pts[pt].Y = y[pt];
                    }
                    else
                    {
                        percentTable.Pts[pt].X = 100f;
                        percentTable.Pts[pt].Y = 100f;
                    }
                }
                else // Do not get any value => Update tank memory with the default values.
                {
                    percentTable.Pts[pt].X = 100f;
                    percentTable.Pts[pt].Y = 100f;
                }
            }
            return true;
        }
    }
}
