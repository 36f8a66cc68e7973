using System;
using System.Collections;
using System.Drawing;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Trend data of a DTM trend file with column and menu entries.
    /// </summary>
    public class DtmTrendData : TrendData
    {
        /// <summary>
        /// Column entries are kept as parallel lists; an index in one list refers to the same
        /// column in the others.
        /// </summary>
        public DtmTrendColumn ColEntry;
        /// <summary>
        /// Menu entries are parallel lists that share one index per entry.
        /// </summary>
        public DtmTrendMenu MenuEntry;
        /// <summary>
        /// Holds the column names that AddData compares against "current". The index matches the
        /// value index.
        /// </summary>
        public ArrayList alName;

        /// <summary>
        /// Format of columns are determined by the file. However, if this
        /// makes no sense for a special column, the colors can be overwritten.
        /// </summary>
        public DtmTrendData()
            : base()
        {
            // Sixteen colours replace the base default of Color.Black; GetCurveColor cycles
            // through them by index modulo 16, so curve 16 is drawn red again like curve 0.
            curveColor = new Color[] {
                Color.Red
				,Color.Blue
				,Color.Green
				,Color.Purple
				,Color.DarkOliveGreen
				,Color.DarkCyan
				,Color.SaddleBrown
				,Color.Firebrick
				,Color.Olive
				,Color.SlateGray
				,Color.DarkOrange
				,Color.DarkGreen
				,Color.BlueViolet
				,Color.Brown
				,Color.Chocolate
				,Color.DarkGoldenrod
			};

            ColEntry = new DtmTrendColumn();
            MenuEntry = new DtmTrendMenu();
            alName = new ArrayList();
        }

        /// <summary>
        /// Filter status for Remote Display of Current and use tooltip in all cases
        /// </summary>
        /// <param name="dtX">timestamp</param>
        /// <param name="daY">value</param>
        /// <param name="iStatus">status</param>
        public override void AddData(DateTime dtX, double[] daY, int iStatus)
        {
            // Each value gets its own status entry, so the shared status can be filtered per
            // column before it is stored.
            int[] iaStatus = new int[daY.Length];

            // Only a column named "current" (any letter case) is filtered, and only when the
            // status is not exactly PAUSE. A column with no entry in alName keeps the full status.
            for (int i = 0; i < daY.Length; i++)
            {
                //if Value Column is Current
                // and status is not paused
                //mask the status-bits
                if (alName.Count > i && ((string)alName[i]).ToLower() == "current" && iStatus != (int)TrendData.Status.PAUSE)
                {
                    // This clears the lower 12 bits and keeps the higher flags, for example 0x200D
                    // becomes 0x2000. SIMULATION and KOMMUNIKATIONSFEHLER sit inside the cleared
                    // range, so the two checks below put them back.
                    iaStatus[i] = iStatus & (~0x0000fff);	//Mask Lower Bits
                    // SIMULATION spans several bits (0x1D), so it is restored only when all of
                    // those bits are set.
                    if ((iStatus & (int)TrendData.Status.SIMULATION) == (int)TrendData.Status.SIMULATION)
                    {
                        iaStatus[i] |= (int)TrendData.Status.SIMULATION;
                    }
                    if ((iStatus & (int)TrendData.Status.KOMMUNIKATIONSFEHLER) == (int)TrendData.Status.KOMMUNIKATIONSFEHLER)
                    {
                        iaStatus[i] |= (int)TrendData.Status.KOMMUNIKATIONSFEHLER;
                    }
                }
                else
                {
                    // A PAUSE status, and the status of every column other than "current", is
                    // stored unchanged.
                    iaStatus[i] = iStatus;
                }
            }
            // The base overload drops this sample if its timestamp is not more than 10 ms after
            // the last stored one.
            base.AddData(dtX, daY, iaStatus);
        }
    }

    /// <summary>
    /// Menu entries of a DTM trend file.
    /// </summary>
    public class DtmTrendMenu
    {
        /// <summary>
        /// The lists in this class are parallel; entries at one index belong together.
        /// </summary>
        public ArrayList alText;
        public ArrayList alMstNr;
        public ArrayList alTypeNr;
        public ArrayList alTextId;
        public ArrayList alValueId;
        public ArrayList alStatusId;
        public ArrayList alParentPosition;
        public ArrayList alIsParent;
        public ArrayList alIndexOfCol;
        public ArrayList alUserVisibility;

        public DtmTrendMenu()
        {
            alText = new ArrayList();
            alMstNr = new ArrayList();
            alTypeNr = new ArrayList();
            alTextId = new ArrayList();
            alValueId = new ArrayList();
            alStatusId = new ArrayList();
            alParentPosition = new ArrayList();
            alIsParent = new ArrayList();
            alIndexOfCol = new ArrayList();
            alUserVisibility = new ArrayList();
        }
    }

    /// <summary>
    /// Column entries of a DTM trend file.
    /// </summary>
    public class DtmTrendColumn
    {
        /// <summary>
        /// The lists in this class are parallel; entries at one index describe the same column.
        /// </summary>
        public ArrayList alColType;
        public ArrayList alId;
        public ArrayList alFbNr;
        public ArrayList alMmessGr;
        public ArrayList alVisibleUnit;
        public ArrayList alStorageUnit;
        public ArrayList alUnitString;
        public ArrayList alFormatDzp;
        public ArrayList alScaleMin;
        public ArrayList alScaleMax;
        public ArrayList alBlockNr;
        public ArrayList alTypeId;
        public ArrayList alTypeIdNr;

        public DtmTrendColumn()
        {
            alColType = new ArrayList();
            alId = new ArrayList();
            alFbNr = new ArrayList();
            alMmessGr = new ArrayList();
            alVisibleUnit = new ArrayList();
            alStorageUnit = new ArrayList();
            alUnitString = new ArrayList();
            alFormatDzp = new ArrayList();
            alScaleMin = new ArrayList();
            alScaleMax = new ArrayList();
            alBlockNr = new ArrayList();
            alTypeId = new ArrayList();
            alTypeIdNr = new ArrayList();
        }
    }
}
