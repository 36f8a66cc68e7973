using System;
using System.Collections;
using System.Drawing;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// This class provides in- and output enties for the entire trend file instance
    /// </summary>
    public abstract class TrendData
    {
        /// <summary>
        /// These are bit flags that are tested with a mask. SIMULATION (0x1D) and PAUSE (0x3E8)
        /// span several bits, so code compares them against the whole value, never against a single
        /// bit.
        /// </summary>
        public enum Status
        {
            OK = 0x0000,
            SIMULATION = 0x001D,
            PAUSE = 0x03E8,
            KOMMUNIKATIONSFEHLER = 0x0080,
            //P2
            SPG_UNTERBRECHUNG = 0x1000,
            MESSFEHLER = 0x2000,
            TIME_MARKER = 0x4000,
            MESSWERTFEHLER = 0x8000,
            //P3
            KOMMUNIKATIONSFEHLERP3 = 0x80000,
        }

        public enum StatusP3Bits
        {
            /// <summary>
            /// The P3 status bits, from bit 0 to bit 5.
            /// </summary>
            InvalidValue = 1,  // Bit 0
            UpperBoundedValue = 2, // Bit 1
            LowerBoundedValue = 4, // Bit 2
            SimulatedValue = 8,    // Bit 3
            ErrorValue = 16, // Bit 4
            FixedValue = 32,// Bit 5
        }
        /// <summary>
        /// Created in the constructor, so it is never null after construction.
        /// </summary>
        public TrendSensorInfo trendSensorInfo;
        public DeviceTrendInfo deviceTrendInfo;

        //needed only for P3
        public string minScaleVal;
        public string maxScaleVal;
        public string minTempVal;
        public string maxTempVal;

        /// <summary>
        /// alXVal, alYVal, alStatus and the three status-string lists are parallel; each sample
        /// index must exist in all of them. The AddData overloads keep that rule by always adding
        /// to all six.
        /// </summary>
        public ArrayList alXVal;
        /// <summary>
        /// Each element is a double[] with one value per curve.
        /// </summary>
        public ArrayList alYVal;
        /// <summary>
        /// Each element is an int[] with one status per curve.
        /// </summary>
        public ArrayList alStatus;
        public ArrayList alDeviceStatus;
        public ArrayList alNamurStatus;
        public ArrayList alDetailedStatus;

        /// <summary>
        /// These hold one entry per curve and are filled in curve order by setMinMaxValue.
        /// </summary>
        public ArrayList alMinValue;
        public ArrayList alMaxValue;
        public ArrayList alValueName;
        public ArrayList alParentName;
        /// <summary>
        /// Indexed like alValueName, because GetUnit checks its index against the name count.
        /// </summary>
        public ArrayList alValueUnits;
        public ArrayList alValueUnitStrings;
        public ArrayList alValueNameNr;
        public ArrayList alParentNameNr;
        public ArrayList alUserVisibility;
        public ArrayList alFormat;

        /// <summary>class constructor</summary>
        public TrendData()
        {
            trendSensorInfo = new TrendSensorInfo();
            deviceTrendInfo = new DeviceTrendInfo();

            alXVal = new ArrayList();
            alYVal = new ArrayList();
            alStatus = new ArrayList();
            alDeviceStatus = new ArrayList();
            alNamurStatus = new ArrayList();
            alDetailedStatus = new ArrayList();

            alMinValue = new ArrayList();
            alMaxValue = new ArrayList();
            alValueUnits = new ArrayList();
            alValueUnitStrings = new ArrayList();
            alValueName = new ArrayList();
            alParentName = new ArrayList();
            alValueNameNr = new ArrayList();
            alParentNameNr = new ArrayList();
            alUserVisibility = new ArrayList();
            alFormat = new ArrayList();

            minScaleVal = String.Empty;
            maxScaleVal = String.Empty;
            minTempVal = String.Empty;
            maxTempVal = String.Empty;

            // Marks how many samples have already been folded into the min/max lists; 0 means
            // none.
            iLastCheckedMinMaxCount = 0;
        }

        /// <summary>write the values into the trend file, using one status for all values</summary>
        /// <param name="dtX">date and time</param>
        /// <param name="daY">values</param>
        /// <param name="iStatus">status</param>
        public abstract void AddData(DateTime dtX, double[] daY, int iStatus);

        /// <summary>Method for generating colors of curves e.g. in remote devices or P2/P3 device trend file tracking</summary>
        /// <param name="iIndex">index of curves</param>
        /// <returns>new differring curve colors as Color</returns>
        public Color GetCurveColor(int iIndex)
        {
            // A negative index gives Transparent, an empty palette gives Black, and any other
            // index wraps around the palette.
            if (iIndex < 0) return Color.Transparent;
            else if (curveColor.Length != 0) return curveColor[iIndex % curveColor.Length];
            else return Color.Black;
        }

        protected Color[] curveColor = new Color[] { Color.Black };

        /// <summary>does return the DateTime structure of the xth legend based on underlying arraylist</summary>
        /// <param name="iIndex">index with respect to the arrays lower and upper bounds</param>
        /// <returns>requested X Value</returns>
        public virtual DateTime GetXVal(int iIndex)
        {
            // An out-of-range index, including -1 on an empty list, returns the OLE base date.
            // AddData relies on this, so the first sample is accepted when it is later than that
            // date plus 10 ms.
            if (iIndex < 0 || iIndex >= alXVal.Count) return DateTime.FromOADate(0);
            else return (DateTime)alXVal[iIndex];
        }

        /// <summary>does set the X values to underlying arraylist components</summary>
        /// <param name="dt">new DateTime structure to be written</param>
        /// <param name="iIndex">array location</param>
        public void SetXVal(DateTime dt, int iIndex)
        {
            // Throws if iIndex is not an existing sample; this setter does not add new entries.
            alXVal[iIndex] = dt;
        }

        /// <summary>does set the X values to underlying arraylist components</summary>
        /// <param name="dt">Date time to be called with</param>
        protected void AddXVal(DateTime dt)
        {
            alXVal.Add(dt);
        }

        /// <summary>does return all Y values of one index location</summary>
        /// <param name="iIndex">array location in the array list</param>
        /// <returns>all Y Values of the given index</returns>
        public virtual double[] GetYVal(int iIndex)
        {
            // An out-of-range index returns an empty array, not null.
            if (iIndex < 0 || iIndex >= alYVal.Count) return new double[0];
            else return (double[])alYVal[iIndex];
        }

        /// <summary>does store all Y values to underlying arraylist components</summary>
        /// <param name="da">double array of size curves</param>
        /// <param name="iIndex">array location within the arraylist</param>
        public void SetYVal(double[] da, int iIndex)
        {
            alYVal[iIndex] = da;
        }

        /// <summary>does add an entry to the YVal array list</summary>
        /// <param name="da"></param>
        protected void AddYVal(double[] da)
        {
            alYVal.Add(da);
        }

        /// <summary>Returns the Y value of a curve</summary>
        /// <param name="iCurveNr">variable index among curves</param>
        /// <param name="iIndex">index of arrays to be addressed</param>
        /// <returns>requested y value</returns>
        public virtual double GetCurveVal(int iCurveNr, int iIndex)
        {
            // The index is checked against the status count, so alStatus and alYVal must have the
            // same length.
            if (iIndex < 0 || iIndex >= alStatus.Count) return 0.0;

            double[] da = (double[])alYVal[iIndex];
            // A curve number outside this sample's array reads as 0.0, which can pull a stored
            // minimum down to 0.
            if (iCurveNr < 0 || iCurveNr >= da.Length) return 0.0;
            return da[iCurveNr];
        }

        /// <summary>set a single curve point to a value</summary>
        /// <param name="d">double to be set</param>
        /// <param name="iIndex">location within the arraylist</param>
        /// <param name="iCurveNr">container location with the underlaying container</param>
        public void SetCurveVal(double d, int iIndex, int iCurveNr)
        {
            // The double[] is changed in place, so every holder of that array sees the new value.
            double[] da = (double[])alYVal[iIndex];
            da[iCurveNr] = d;
            alYVal[iIndex] = da;
        }

        /// <summary>Returns the status array stored at the given index</summary>
        /// <param name="iIndex">array location within the array list</param>
        /// <returns>an integer array as requested</returns>
        public virtual int[] GetStatus(int iIndex)
        {
            // An out-of-range index returns a new one-element array whose status is 0. Changing
            // that array changes no stored sample.
            if (iIndex < 0 || iIndex >= alStatus.Count) return new int[1];
            return (int[])alStatus[iIndex];
        }

        /// <summary>stores an int array into the underlying arraylist</summary>
        /// <param name="ia">int array to be stored</param>
        /// <param name="iIndex">array location within the arraylist</param>
        public void SetStatus(int[] ia, int iIndex)
        {
            alStatus[iIndex] = ia;
        }

        /// <summary>store an integer array into the underlying arraylist</summary>
        /// <param name="ia">int array to be stored</param>
        protected void AddStatus(int[] ia)
        {
            alStatus.Add(ia);
        }

        /// <summary>Return a string representation of the status with index iIndex</summary>
        /// <param name="iIndex">index into the underlaying arraylist</param>
        /// <returns>string as requested</returns>
        public virtual string GetDeviceStatus(int iIndex)
        {
            // A missing entry reads as "", the same value AddData stores when it has no device
            // status.
            if (iIndex < 0 || iIndex >= alDeviceStatus.Count) return "";
            return (string)alDeviceStatus[iIndex];
        }

        /// <summary>writes an integer as string into the underlying arraylist</summary>
        /// <param name="i">int representing a status</param>
        /// <param name="iIndex">array location witin the arraylist</param>
        public void SetDeviceStatus(int i, int iIndex)
        {
            // Numeric statuses are stored as decimal strings, so 0 is stored as "0".
            alDeviceStatus[iIndex] = i.ToString();
        }

        /// <summary>store a string representing a status into the underlying arraylist</summary>
        /// <param name="s">string representation of the status</param>
        /// <param name="iIndex">array location within the arraylist</param>
        public void SetDeviceStatus(string s, int iIndex)
        {
            alDeviceStatus[iIndex] = s;
        }

        /// <summary>add an integer representing a status into the underlying arraylist</summary>
        /// <param name="i">int representing a status</param>
        protected void AddDeviceStatus(int i)
        {
            alDeviceStatus.Add(i.ToString());
        }

        /// <summary>add a string representing a status into the underlying arraylist</summary>
        /// <param name="s">string representing a status</param>
        protected void AddDeviceStatus(string s)
        {
            alDeviceStatus.Add(s);
        }

        /// <summary>does return a 'detailed' device status as string</summary>
        /// <param name="iIndex">index into the underlaying arraylist</param>
        /// <returns>string as requested</returns>
        public virtual string GetDetailedStatus(int iIndex)
        {
            if (iIndex < 0 || iIndex >= alDetailedStatus.Count) return "";
            return (string)alDetailedStatus[iIndex];
        }

        /// <summary>does store a detailed device status into the underlaying arraylist</summary>
        /// <param name="i">integer representation of the 'detailed' device status</param>
        /// <param name="iIndex">index into the underlaying arraylist</param>
        public void SetDetailedStatus(int i, int iIndex)
        {
            alDetailedStatus[iIndex] = i.ToString();
        }

        /// <summary>does store a string representing the 'detailed' device status into the underlaying arraylist</summary>
        /// <param name="s">string represcenting the device status</param>
        /// <param name="iIndex">array location within the underlaying arraylist</param>
        public void SetDetailedStatus(string s, int iIndex)
        {
            alDetailedStatus[iIndex] = s;
        }

        /// <summary>add a string representing a 'detailed' device status into the underlying arraylist</summary>
        /// <param name="i">int representing a 'detailed' device status</param>
        protected void AddDetailedStatus(int i)
        {
            alDetailedStatus.Add(i.ToString());
        }

        /// <summary>add a string representing a 'detailed' device status into the underlying arraylist</summary>
        /// <param name="s">string representing a 'detailed' device status</param>
        protected void AddDetailedStatus(string s)
        {
            alDetailedStatus.Add(s);
        }

        /// <summary>Return a string representation of the status with index iIndex</summary>
        /// <param name="iIndex">index into the underlaying arraylist</param>
        /// <returns>string as requested</returns>
        public virtual string GetNamurStatus(int iIndex)
        {
            if (iIndex < 0 || iIndex >= alNamurStatus.Count) return "";
            return (string)alNamurStatus[iIndex];
        }

        /// <summary>does store a Namur Color as integer into the underlying arraylist</summary>
        /// <param name="i">integer representing a Namur Color</param>
        /// <param name="iIndex">index of arraylist to be addressed</param>
        public void SetNamurStatus(int i, int iIndex)
        {
            alNamurStatus[iIndex] = i.ToString();
        }

        /// <summary>does store the Namur Color in the underlying arraylist</summary>
        /// <param name="s">color representation as string</param>
        /// <param name="iIndex">index of arraylist</param>
        public void SetNamurStatus(string s, int iIndex)
        {
            alNamurStatus[iIndex] = s;
        }

        /// <summary>store a Namur Color representation as integer to underlying arraylist</summary>
        /// <param name="i">int to be stored</param>
        protected void AddNamurStatus(int i)
        {
            alNamurStatus.Add(i.ToString());
        }

        /// <summary>store a Namur Color representation as string to underlying arraylist</summary>
        /// <param name="s">string representing a Namur Color</param>
        protected void AddNamurStatus(string s)
        {
            alNamurStatus.Add(s);
        }

        /// <summary>does return the status of a curve</summary>
        /// <param name="iCurveNr">specific variable</param>
        /// <param name="iIndex">arraylist index</param>
        /// <returns>status as requested</returns>
        public virtual int GetCurveStatus(int iCurveNr, int iIndex)
        {
            // A missing sample or curve reads as status 0, which is the same as OK.
            if (iIndex < 0 || iIndex >= alStatus.Count) return 0;

            int[] ia = (int[])alStatus[iIndex];
            if (iCurveNr < 0 || iCurveNr >= ia.Length) return 0;
            return ia[iCurveNr];
        }

        /// <summary>Setting of the status of a curve and write back to underlying arraylist</summary>
        /// <param name="i">status to be writen</param>
        /// <param name="iIndex">array index of the arraylist</param>
        /// <param name="iCurveNr">position within the underlaying arraylist</param>
        public void SetCurveStatus(int i, int iIndex, int iCurveNr)
        {
            // Changes the stored array in place, as SetCurveVal does.
            int[] ia = (int[])alStatus[iIndex];
            ia[iCurveNr] = i;
            alStatus[iIndex] = ia;
        }

        /// <summary>write the values into the trend file</summary>
        /// <param name="dtX">date and time</param>
        /// <param name="daY">values</param>
        /// <param name="iaStatus">status</param>
        public virtual void AddData(DateTime dtX, double[] daY, int[] iaStatus)
        {
            // Check if value already exists
            if (dtX > GetXVal(GetLength() - 1) + TimeSpan.FromMilliseconds(10))
            {
                // A new sample is added to all six parallel lists together, so their lengths stay
                // equal.
                AddXVal(dtX);
                AddYVal(daY);
                AddStatus(iaStatus);
                // The empty strings keep the status lists aligned with the samples.
                AddDeviceStatus("");
                AddNamurStatus("");
                AddDetailedStatus("");
            }
            else
            {
                // Transfer spg_unterbrechung into previous block
                if ((iaStatus[0] & (int)TrendData.Status.SPG_UNTERBRECHUNG) == (int)TrendData.Status.SPG_UNTERBRECHUNG)
                {
                    // A sample that comes within 10 ms of the last one is dropped, but if its
                    // first status has SPG_UNTERBRECHUNG set, that flag is added to every curve of
                    // the last stored sample.
                    int index = GetLength() - 1;
                    int[] ia = GetStatus(index);
                    for (int i = 0; i < ia.Length; i++)
                    {
                        ia[i] |= (int)TrendData.Status.SPG_UNTERBRECHUNG;
                    }
                    SetStatus(ia, index);
                }
            }
        }

        /// <summary>write the values into the trend file</summary>
        /// <param name="dtX">date and time</param>
        /// <param name="daY">values</param>
        /// <param name="iaStatus">status</param>
        /// <param name="sDeviceStatus">device status</param>
        /// <param name="sNamurStatus">Namur status</param>
        public virtual void AddData(DateTime dtX, double[] daY, int[] iaStatus, string sDeviceStatus, string sNamurStatus)
        {
            // Samples are added only if they are more than 10 ms after the last one. A time that
            // is equal, earlier or very close counts as a duplicate.
            if (dtX > GetXVal(GetLength() - 1) + TimeSpan.FromMilliseconds(10))
            {
                // Check if value already exists
                AddXVal(dtX);
                AddYVal(daY);
                AddStatus(iaStatus);
                AddDeviceStatus(sDeviceStatus);
                AddNamurStatus(sNamurStatus);
                AddDetailedStatus("");
            }
            else
            {
                // A duplicate can still carry a status. A value other than "" or "0" overwrites
                // the last sample's device and Namur status, but only when one of them differs.
                if ((sDeviceStatus != "0" && sDeviceStatus != "") || (sNamurStatus != "0" && sNamurStatus != ""))
                {
                    if ((sDeviceStatus != GetDeviceStatus(GetLength() - 1)) || (sNamurStatus != GetNamurStatus(GetLength() - 1)))
                    {
                        // The device and Namur statuses are both replaced together, even when only
                        // one of them changed.
                        int index = GetLength() - 1;
                        SetDeviceStatus(sDeviceStatus, index);
                        SetNamurStatus(sNamurStatus, index);
                    }
                }
                // Transfer spg_unterbrechung into previous block
                if ((iaStatus[0] & (int)TrendData.Status.SPG_UNTERBRECHUNG) == (int)TrendData.Status.SPG_UNTERBRECHUNG)
                {
                    int index = GetLength() - 1;
                    int[] ia = GetStatus(index);
                    for (int i = 0; i < ia.Length; i++)
                    {
                        ia[i] |= (int)TrendData.Status.SPG_UNTERBRECHUNG;
                    }
                    SetStatus(ia, index);
                }
            }
        }

        /// <summary>write the values into the trend file</summary>
        /// <param name="dtX">date and time</param>
        /// <param name="daY">values</param>
        /// <param name="iaStatus">status</param>
        /// <param name="sDeviceStatus">device status</param>
        /// <param name="sNamurStatus">Namur status</param>
        /// <param name="sDetailedStatus">detailed status</param>
        public virtual void AddData(DateTime dtX, double[] daY, int[] iaStatus, string sDeviceStatus, string sNamurStatus, string sDetailedStatus)
        {
            // The same rule applies as in the five-argument overload, plus the detailed status.
            if (dtX > GetXVal(GetLength() - 1) + TimeSpan.FromMilliseconds(10))
            {
                // Check if value already exists
                AddXVal(dtX);
                AddYVal(daY);
                AddStatus(iaStatus);
                AddDeviceStatus(sDeviceStatus);
                AddNamurStatus(sNamurStatus);
                AddDetailedStatus(sDetailedStatus);
            }
            else
            {
                // For a duplicate, any detailed, device or Namur status other than "" or "0" can
                // overwrite all three statuses of the last sample.
                if (((sDeviceStatus != "0" && sDeviceStatus != "") || (sNamurStatus != "0" && sNamurStatus != "")) || (sDetailedStatus != "0" && sDetailedStatus != ""))
                {
                    if ((sDeviceStatus != GetDeviceStatus(GetLength() - 1)) || (sNamurStatus != GetNamurStatus(GetLength() - 1)) || (sDetailedStatus != GetDetailedStatus(GetLength() - 1)))
                    {
                        int index = GetLength() - 1;
                        SetDeviceStatus(sDeviceStatus, index);
                        SetNamurStatus(sNamurStatus, index);
                        SetDetailedStatus(sDetailedStatus, index);
                    }
                }
                // Transfer spg_unterbrechung into previous block
                if ((iaStatus[0] & (int)TrendData.Status.SPG_UNTERBRECHUNG) == (int)TrendData.Status.SPG_UNTERBRECHUNG)
                {
                    int index = GetLength() - 1;
                    int[] ia = GetStatus(index);
                    for (int i = 0; i < ia.Length; i++)
                    {
                        ia[i] |= (int)TrendData.Status.SPG_UNTERBRECHUNG;
                    }
                    SetStatus(ia, index);
                }
            }
        }

        /// <summary>returns the length of the x values arraylist</summary>
        /// <returns>length of the underlying arraylist</returns>
        public virtual int GetLength()
        {
            // The sample count is the count of the X list; the other sample lists must keep the
            // same count.
            return alXVal.Count;
        }

        /// <summary>returns the number of curves (of the selected curves only)</summary>
        /// <returns>number of curves</returns>
        public virtual int GetCurveCount()
        {
            // The curve count comes from the value names, not from the length of the value arrays.
            return alValueName.Count;
        }

        private int iLastCheckedMinMaxCount = 0;

        /// <summary>evaluate minimum and maximum values</summary>
        public virtual void setMinMaxValue()
        {
            // This is incremental and only scans samples from the last checked index. Values
            // changed with SetCurveVal below that index are not checked again.
            for (int i = 0; i < alValueName.Count; i++)
            {
                // The inner loop never runs when no samples exist, so the lists stay empty.
                for (int j = iLastCheckedMinMaxCount; j < GetLength(); j++)
                {
                    double s = GetCurveVal(i, j);

                    // The first value seen for curve i starts its min and max. This works only
                    // because curves are filled in order, so Count equals i exactly then.
                    if (alMinValue.Count == i)
                        alMinValue.Add(s);
                    else if ((double)alMinValue[i] > s)
                        alMinValue[i] = s;

                    if (alMaxValue.Count == i)
                        alMaxValue.Add(s);
                    else if ((double)alMaxValue[i] < s)
                        alMaxValue[i] = s;
                }
            }
            // Later calls start from here. Example: with 10 samples already checked, the next call
            // scans only indices 10 and up.
            iLastCheckedMinMaxCount = GetLength();
        }

        /// <summary>add the last value to the min max values</summary>
        public virtual void addLastValueToMinMaxValue()
        {
            for (int i = 0; i < alValueName.Count; i++)
            {
                // Only the newest sample is folded in. On an empty list, GetCurveVal(-1) gives
                // 0.0, which becomes the min and max.
                double s = GetCurveVal(i, GetLength() - 1);

                if (alMinValue.Count == i)
                    alMinValue.Add(s);
                else if ((double)alMinValue[i] > s)
                    alMinValue[i] = s;

                if (alMaxValue.Count == i)
                    alMaxValue.Add(s);
                else if ((double)alMaxValue[i] < s)
                    alMaxValue[i] = s;
            }

            // The cursor moves forward only if everything before the newest sample was already
            // checked. Otherwise the gap stays for setMinMaxValue to scan.
            if (iLastCheckedMinMaxCount == GetLength() - 1)
                iLastCheckedMinMaxCount = GetLength();
        }

        #region P3 
        /// <summary>returns a value name for the first iIndex parameter</summary>
        /// <param name="iIndex">array index</param>
        /// <returns>value name as string</returns>
        public virtual string GetName(int iIndex)
        {
            if (iIndex < 0 || iIndex >= alValueName.Count) return "";
            return (string)alValueName[iIndex];
        }

        /// <summary>write a charater string representing curve names</summary>
        /// <param name="name">name to be written</param>
        /// <param name="iIndex">position within the arraylist</param>
        public void SetName(string name, int iIndex)
        {
            alValueName[iIndex] = name;
        }

        /// <summary>store a curves name inside arraylist</summary>
        /// <param name="name">variable to be stored</param>
        protected void AddName(string name)
        {
            alValueName.Add(name);
            // Adds an empty entry so that alValueNameNr stays parallel to alValueName.
            alValueNameNr.Add("");
        }

        /// <summary>returns the value unit</summary>
        /// <param name="iIndex">array location</param>
        /// <returns>requested value unit</returns>
        public virtual string GetUnit(int iIndex)
        {
            // The bounds check uses the name count, so every name needs a unit.
            if (iIndex < 0 || iIndex >= alValueName.Count) return "";
            return (string)alValueUnits[iIndex];
        }

        /// <summary>charater representing the curve unit</summary>
        /// <param name="unit"></param>
        /// <param name="iIndex"></param>
        public void SetUnit(string unit, int iIndex)
        {
            alValueUnits[iIndex] = unit;
        }

        /// <summary>add the value unit to the underlying arraylist</summary>
        /// <param name="unit">charactered value unit to be written</param>
        protected void AddUnit(string unit)
        {
            alValueUnits.Add(unit);
        }

        /// <summary>returns the value unit string</summary>
        /// <param name="iIndex">array location</param>
        /// <returns>requested value unit</returns>
        public virtual string GetUnitString(int iIndex)
        {
            if (iIndex < 0 || iIndex >= alValueUnitStrings.Count) return "";
            return (string)alValueUnitStrings[iIndex];
        }

        /// <summary>charater representing the curve unit</summary>
        /// <param name="unit"></param>
        /// <param name="iIndex"></param>
        public void SetUnitString(string unit, int iIndex)
        {
            alValueUnitStrings[iIndex] = unit;
        }

        /// <summary>add the value unit to the underlying arraylist</summary>
        /// <param name="unit">charactered value unit to be written</param>
        protected void AddUnitString(string unit)
        {
            alValueUnitStrings.Add(unit);
        }

        /// <summary>returns the minimum value</summary>
        /// <param name="iIndex">array index</param>
        /// <returns>minimum value</returns>
        public double GetMin(int iIndex)
        {
            // A curve with no min yet reads as 0.
            if (iIndex < 0 || iIndex >= alMinValue.Count) return 0;
            return (double)alMinValue[iIndex];
        }

        /// <summary>write the minimum value to the underlying arraylist</summary>
        /// <param name="min">value</param>
        /// <param name="iIndex">array index</param>
        public void SetMin(double min, int iIndex)
        {
            alMinValue[iIndex] = min;
        }

        /// <summary>add the minimum value to the underlying arraylist</summary>
        /// <param name="min">value to be added</param>
        protected void AddMin(double min)
        {
            alMinValue.Add(min);
        }

        /// <summary>returns the maximum value</summary>
        /// <param name="iIndex">array index</param>
        /// <returns>maximum value</returns>
        public double GetMax(int iIndex)
        {
            if (iIndex < 0 || iIndex >= alMaxValue.Count) return 0;
            return (double)alMaxValue[iIndex];
        }

        /// <summary>write the maximum value to the underlying arraylist</summary>
        /// <param name="max">value</param>
        /// <param name="iIndex">array index</param>
        public void SetMax(double max, int iIndex)
        {
            alMaxValue[iIndex] = max;
        }

        /// <summary>add the maximum value to the underlying arraylist</summary>
        /// <param name="max">value to be added</param>
        protected void AddMax(double max)
        {
            alMaxValue.Add(max);
        }

        /// <summary>returns the decimal point format</summary>
        /// <param name="iIndex">array index</param>
        /// <returns>decimal point format</returns>
        public virtual int GetFormat(int iIndex)
        {
            // A column with no stored format defaults to 3.
            if (iIndex < 0 || iIndex >= alFormat.Count) return 3;
            return (int)alFormat[iIndex];
        }

        /// <summary>write the format to the underlying arraylist</summary>
        /// <param name="fmt">the format</param>
        /// <param name="iIndex">array index</param>
        public void SetFormat(int fmt, int iIndex)
        {
            // Replaces an existing entry or appends at exactly the next index. Any index further
            // out is ignored without an error.
            if (alFormat.Count > iIndex)
                alFormat[iIndex] = fmt;
            else if (alFormat.Count == iIndex)
                alFormat.Add(fmt);
        }

        /// <summary>add the format to the underlying arraylist</summary>
        /// <param name="fmt">format</param>
        protected void AddFormat(int fmt)
        {
            alFormat.Add(fmt);
        }

        /// <summary>returns the user visibility</summary>
        /// <param name="iIndex">array index</param>
        /// <returns>user visibility</returns>
        public virtual bool GetUserVisibility(int iIndex)
        {
            // A column with no stored entry counts as visible.
            if (iIndex < 0 || iIndex >= alUserVisibility.Count) return true;
            return (bool)alUserVisibility[iIndex];
        }

        /// <summary>write the visibility to the underlying arraylist</summary>
        /// <param name="vis">visible</param>
        /// <param name="iIndex">array index</param>
        public void SetUserVisibility(bool vis, int iIndex)
        {
            alUserVisibility[iIndex] = vis;
        }

        /// <summary>add the visiblilty to the underlying arraylist</summary>
        /// <param name="vis">visible</param>
        protected void AddUserVisibility(bool vis)
        {
            alUserVisibility.Add(vis);
        }
        #endregion
    }
}
