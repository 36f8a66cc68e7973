/*
 * Holds a piecewise linear curve as points kept in ascending X order by Add, with the point at
 * index 0 never removed by Remove. FindXPt places an X against the points and drives both the
 * sorted insert in Add and InterpolateY. InterpolateY interpolates between neighbours and
 * extrapolates beyond either end from the outermost two points.
 */
using System.Collections.Generic;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class LinPoints : List<LinTable.LinPoint> { }

    public class LinTable
    {
        public class LinPoint
        {
            public LinPoint(float x, float y)
            {
                X = x;
                Y = y;
            }
            public float X;
            public float Y;
        }
        public enum Matching
        {
            belowTable = 0,
            exactMatch =1,
            intermediate = 2,
            aboveTable = 3
        }

        private LinPoints pts;
        public LinPoints Pts
        {
            get
            {
                return pts;
            }
        }

        public LinTable()
        {
            pts = new LinPoints();
            Pts.Add(new LinPoint(0, 0));
            Pts.Add(new LinPoint(100, 100));
        }
        /// <summary>
        /// Allocates size points with placeholder values (0,0), (1,1) and so on, which
        /// LinTabManager overwrites; a size below 2 still yields one point.
        /// </summary>
        public LinTable(int size)
        {
            pts = new LinPoints();
            Pts.Add(new LinPoint(0, 0));
            for (int i = 1; i < size; i++)
            {
                Pts.Add(new LinPoint(i, i));
            }
        }
        /// <summary>
        /// Pairs up the two arrays and stops at the end of the shorter one.
        /// </summary>
        internal void Init(float[] x, float[] y)
        {
            pts = new LinPoints();
            for(int i=0; i<x.Length && i<y.Length; i++)
            {
             Pts.Add(new LinPoint(x[i], y[i]));
            }

        }
        // Punkt hinzufügen
        public bool Add(LinPoint p) 
        {
            int idx;
            // Below the first point or at an existing X nothing changes and false is returned; for
            // intermediate, idx is the first higher point, so Insert keeps the order.
            switch(FindXPt(p.X, out idx))
            {
                case Matching.belowTable:
                    return false;
                case Matching.aboveTable:
                    Pts.Add(p);
                    return true;
                case Matching.intermediate:
                    Pts.Insert(idx, p);
                    break;
                case Matching.exactMatch:
                    return false;
            }
                
            return true;
        }
        // Punkt löschen
        public bool Remove(int idx)
        {
            // Index 0 and indices past the end are refused, as is removing the second of only two
            // points, so at least two points remain for interpolation.
            int numPoints = Pts.Count - 1;
            if (idx == 0 || idx > numPoints)
                return false;
            if (idx == 1 && numPoints == 1)
                return false;

            Pts.RemoveAt(idx);
            numPoints--;
            return true;
        }
        // ermittle Y-Wert zum x-Wert der Tabelle
        public float InterpolateY(float x)
        {
            float newY=0;
            int idx;
            int numPoints = Pts.Count - 1;
            switch(FindXPt(x, out idx))
            {
                case Matching.belowTable:
                    // Below the first point, the line through the first two points is extended;
                    // e.g. (0,0), (10,20) and x -5 give -10.
                    newY = Pts[0].Y + (Pts[1].Y - Pts[0].Y)*(x - Pts[0].X)/(Pts[1].X - Pts[0].X);
                    break;
                case Matching.aboveTable:
                    newY = Pts[numPoints-1].Y + (Pts[numPoints].Y - Pts[numPoints-1].Y)* (x - Pts[numPoints-1].X)/(Pts[numPoints].X-Pts[numPoints-1].X);
                    break;
                case Matching.intermediate:
                    // idx is the first point above x; e.g. points (0,0), (50,20), (100,100) and x
                    // 75 give 20 + 80 * 25 / 50 = 60.
                    newY = Pts[idx-1].Y + (Pts[idx].Y - Pts[idx-1].Y)* (x - Pts[idx-1].X)/(Pts[idx].X-Pts[idx-1].X);
                    break;
                case Matching.exactMatch:
                    newY = Pts[idx].Y;
                    break;
            }

            return newY;
        }

        /// <summary>
        /// Checks both ends first, then scans for the first point with X at or above x, so in a
        /// sorted table intermediate always has idx of at least 1 and Pts[idx - 1] is the lower
        /// neighbour; an exact hit on the last point reports idx = numPoints.
        /// </summary>
        public Matching FindXPt(float x, out int idx)
        {
            int numPoints = Pts.Count - 1;
            if(x<Pts[0].X)
            {
                idx=0;
                return Matching.belowTable;
            }
            else if(x==Pts[numPoints].X)
            {
                idx = numPoints;
                return Matching.exactMatch;
            }
            else if(x>Pts[numPoints].X)
            {
                idx = numPoints;
                return Matching.aboveTable;
            }

            for(int i=0; i<numPoints; i++)
            {
                if(Pts[i].X == x)
                {
                    idx = i;
                    return Matching.exactMatch;
                }
                if(Pts[i].X >= x)
                {
                    idx = i;
                    return Matching.intermediate;
                }
            }
            idx=numPoints;
            return Matching.intermediate;
        }
    }
}
