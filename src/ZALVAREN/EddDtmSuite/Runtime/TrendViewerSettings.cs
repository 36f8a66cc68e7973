/*
 * Public-field container, with no logic, for trend viewer state: two curve numbers, a shown point
 * with its value strings, three groups of X, Y and Y2 bounds, a file name, a shift flag and
 * progress data.
 */
using System;


namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class TrendViewerSettings
    {

        /// <summary>
        /// Starts false, and nothing in this class ever sets it.
        /// </summary>
        public bool bInitialized = false;
        

        public int iCurve1Nr;
        public int iCurve2Nr;

        /// <summary>
        /// Holds a date as a double, not a DateTime.
        /// </summary>
        public double dDateOfShowPoint;
        public bool bShowValuesOfPoint;

        public double dStartXBack;
        public double dEndXBack;
        public double dStartYBack;
        public double dEndYBack;
        public double dStartY2Back;
        public double dEndY2Back;

        public double dStartXShow;
        public double dEndXShow;
        public double dStartYShow;
        public double dEndYShow;
        public double dStartY2Show;
        public double dEndY2Show;

        public double dStartXPic;
        public double dEndXPic;
        public double dStartYPic;
        public double dEndYPic;
        public double dStartY2Pic;
        public double dEndY2Pic;

        public string sValue1OfShowPoint;
        public string sValue2OfShowPoint;

        public string sFileName;
        public bool bShiftModus;

        public int iProgress;
        /// <summary>
        /// Defaults to DateTime.MinValue until assigned.
        /// </summary>
        public DateTime dtProgressStart;

    }



}
