/*
 * Writes a device trend to a semicolon-separated text file and reads it back as curves. The file
 * has three sections: [BASICS] holds the device and trend header, [COLUMNS] has one line per
 * recorded value, and [VALUES] has one line per point. SetValue writes the file from parallel
 * arrays. ReadFile parses it line by line, tracks the current section, and builds a
 * DeviceTrendP3FileData. GetValue hands out the object that the last ReadFile, SetValue or NewFile
 * left in trendData. The file comes from the inherited fileInfo, and errors are reported through
 * lastError.
 */
using System;
using System.Drawing;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Trend logging for P3 and ProTrac devices: like DeviceTrendV1, but with a column
    /// description per recorded value, a value status per column and three status columns per
    /// point.
    /// </summary>
    public class DeviceTrendP3 : DeviceTrendV1
    {
        /// <summary>
        /// Set to a new, empty object by SetValue, NewFile and ReadFile; only ReadFile fills it, so
        /// GetValue returns real data only after a successful read.
        /// </summary>
        private DeviceTrendP3FileData trendData;

        public DeviceTrendP3() : base() { }

        /// <summary>
        /// Writes the trend to the file given by OpenFile. Each [VALUES] line holds the time stamp
        /// (seconds), the three point status columns, then value;status per column.
        /// </summary>
        public bool SetValue(UInt64[] xVal, float[,] yVal, int[,] valueStat, int[] stat1, int[] stat2, int[] stat3,
            DeviceTrendP3ColumnInfo[] columns, DeviceTrendInfo deviceTrendInfo, TrendSensorInfo trendSensorInfo)
        {
            // Replaced by an empty object, so GetValue after a write returns an empty trend, not
            // the values just written.
            trendData = new DeviceTrendP3FileData();
            try
            {
                // CreateText replaces any existing content. Any exception, including an index past
                // the end of a short array, ends the write with false and the message in
                // lastError.
                using (StreamWriter tex = fileInfo.CreateText())
                {
                    tex.Write("[BASICS]\r\n");
                    tex.Write("VERSION; " + deviceTrendInfo.Version + "\r\n");
                    tex.Write("DEVICE_TYPE_ID; " + trendSensorInfo.DeviceTypeNo + "\r\n");
                    tex.Write("DEVICE_NAME; " + trendSensorInfo.DeviceName + "\r\n");
                    tex.Write("SNR; " + trendSensorInfo.SerialNumber + "\r\n");
                    tex.Write("TAG; " + trendSensorInfo.Tag + "\r\n");
                    tex.Write("DTM_VERSION; " + deviceTrendInfo.DtmVersion + "\r\n");
                    // Replace turns a comma decimal separator into a point, so "0,5" is written as
                    // "0.5" whatever the current culture.
                    tex.Write("UPDATE_TIMEBASE; " + deviceTrendInfo.TrendMerkmalRaster.ToString().Replace(",", ".") + "\r\n");
                    // ReadFile reads this number back as an OLE Automation date with
                    // DateTime.FromOADate.
                    tex.Write("START_TIME; " + deviceTrendInfo.TrendStartTime.ToString().Replace(",", ".") + "\r\n");
                    tex.Write("NUMBER_PTS; " + deviceTrendInfo.TrendAktAnzahl.ToString() + "\r\n");
                    tex.Write("\r\n[COLUMNS]\r\n");
                    // Each COLUMN line has seven fields (tag, name id, unit, unit string, min,
                    // max, format), which matches the length ReadFile requires for a column.
                    foreach (DeviceTrendP3ColumnInfo col in columns)
                        tex.Write("COLUMN; " + col.NameId + ";" + col.Unit + ";" + col.UnitString + ";" + col.Min.ToString().Replace(",", ".")
                            + ";" + col.Max.ToString().Replace(",", ".") + ";" + col.Format.ToString() + "\r\n");
                    tex.Write("\r\n[VALUES]\r\n");
                    // Writes TrendAktAnzahl points. xVal and the three status arrays need at least
                    // that many entries, and yVal and valueStat need columns.Length rows; with
                    // zero points only the headers are written.
                    for (int i = 0; i <= deviceTrendInfo.TrendAktAnzahl - 1; i++)
                    {
                        // For time 120, statuses 0, 1, 2 and two columns holding 3.5 (status 0)
                        // and 7.25 (status 1), the line is "120;0;1;2;3.5;0;7.25;1".
                        string sLine = xVal[i].ToString() + ";" + stat1[i] + ";" + stat2[i] + ";" + stat3[i];
                        for (int c = 0; c < columns.Length; c++)
                            sLine += ";" + yVal[c, i].ToString().Replace(",", ".") + ";" + valueStat[c, i];
                        tex.Write(sLine + "\r\n");
                    }
                }
            }
            catch (System.Exception et)
            {
                lastError = et.Message;
                return false;
            }
            return true;
        }

        public override void NewFile()
        {
            trendData = new DeviceTrendP3FileData();
        }

        public override string Fileext
        {
            get { return TrendFileBase.DeviceTrendP3Ext; }
        }

        public override bool GetValue(out TrendData devTrendData)
        {
            devTrendData = trendData;
            return trendData != null;
        }

        /// <summary>
        /// Reads the file back: one curve per column; a point lies its time stamp's distance from
        /// the first time stamp after START_TIME. The status columns go to the detailed, Namur and
        /// device status of the point.
        /// </summary>
        public override bool ReadFile()
        {
            // Every read starts from an empty object, so nothing is left over from an earlier
            // file.
            trendData = new DeviceTrendP3FileData();
            string section = "";
            // Replaced when the [VALUES] header is read, from the START_TIME parsed before it;
            // SetValue writes the header in that order.
            DateTime dtStart = DateTime.Now;
            UInt64 firstTime = 0;
            bool first = true;
            try
            {
                using (StreamReader reader = new StreamReader(fileInfo.OpenRead()))
                {
                    for (string sLine = reader.ReadLine(); sLine != null; sLine = reader.ReadLine())
                    {
                        // Any line that begins with "[" switches the section; the trimmed header
                        // is compared exactly.
                        if (sLine.StartsWith("["))
                        {
                            section = sLine.Trim();
                            if (section == "[VALUES]")
                                dtStart = DateTime.FromOADate(trendData.deviceTrendInfo.TrendStartTime).ToLocalTime();
                            continue;
                        }
                        string[] sTemp = sLine.Split(';');
                        // Blank lines and other lines without a ';' are skipped.
                        if (sTemp.Length < 2) continue;
                        if (section == "[BASICS]")
                        {
                            switch (sTemp[0])
                            {
                                // The stored text is everything after the first ';', including the
                                // space SetValue writes after it.
                                case "VERSION": trendData.deviceTrendInfo.Version = sTemp[1]; break;
                                case "DEVICE_TYPE_ID": trendData.trendSensorInfo.DeviceTypeNo = sTemp[1]; break;
                                case "DEVICE_NAME": trendData.trendSensorInfo.DeviceName = sTemp[1]; break;
                                case "SNR": trendData.trendSensorInfo.SerialNumber = sTemp[1]; break;
                                case "TAG": trendData.trendSensorInfo.Tag = sTemp[1]; break;
                                case "DTM_VERSION": trendData.deviceTrendInfo.DtmVersion = sTemp[1]; break;
                                case "UPDATE_TIMEBASE": trendData.deviceTrendInfo.TrendMerkmalRaster = DtmMethodsBase.DoubleParse(sTemp[1]); break;
                                case "START_TIME": trendData.deviceTrendInfo.TrendStartTime = DtmMethodsBase.DoubleParse(sTemp[1]); break;
                                case "NUMBER_PTS": trendData.deviceTrendInfo.TrendAktAnzahl = DtmMethodsBase.IntParse(sTemp[1]); break;
                            }
                        }
                        else if (section == "[COLUMNS]" && sTemp[0] == "COLUMN" && sTemp.Length >= 7)
                        {
                            trendData.alValueName.Add(sTemp[1].Trim());
                            // The value-number and parent-name lists get empty entries so that
                            // every per-column list stays at the same index as alValueName.
                            trendData.alValueNameNr.Add("");
                            trendData.alParentName.Add("");
                            trendData.alParentNameNr.Add("");
                            trendData.alValueUnits.Add(sTemp[2]);
                            trendData.alValueUnitStrings.Add(sTemp[3]);
                            trendData.alMinValue.Add(DtmMethodsBase.DoubleParse(sTemp[4]));
                            trendData.alMaxValue.Add(DtmMethodsBase.DoubleParse(sTemp[5]));
                            trendData.alFormat.Add(DtmMethodsBase.IntParse(sTemp[6]));
                        }
                        else if (section == "[VALUES]" && sTemp.Length >= 4)
                        {
                            // For a line with 8 fields there are (8 - 4) / 2 = 2 columns; an odd
                            // trailing field is ignored.
                            int cols = (sTemp.Length - 4) / 2;
                            double[] daY = new double[cols];
                            int[] iaStatus = new int[cols];
                            for (int c = 0; c < cols; c++)
                            {
                                daY[c] = DtmMethodsBase.DoubleParse(sTemp[4 + 2 * c]);
                                iaStatus[c] = DtmMethodsBase.IntParse(sTemp[5 + 2 * c]);
                            }
                            // A time stamp that is not a number throws, and that makes the whole
                            // read fail.
                            UInt64 time = UInt64.Parse(sTemp[0]);
                            // The first point's time stamp is the zero of the time axis: times 100
                            // and 160 give points at dtStart and dtStart plus 60 seconds.
                            if (first) { firstTime = time; first = false; }
                            // The three status fields are passed in reverse file order, the third
                            // status column first.
                            trendData.AddData(dtStart.AddSeconds(time - firstTime), daY, iaStatus, sTemp[3], sTemp[2], sTemp[1]);
                        }
                    }
                }
                // Runs once after all points are in, so it sees every value.
                trendData.setMinMaxValue();
            }
            catch (System.Exception et)
            {
                lastError = et.Message;
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Trend data with a fixed palette of six curve colours.
    /// </summary>
    public class DeviceTrendP3FileData : TrendData
    {
        public DeviceTrendP3FileData()
        {
            curveColor = new Color[] { Color.Red, Color.Blue, Color.Green, Color.Orange, Color.Magenta, Color.Brown };
        }

        /// <summary>A point with one status for all its values.</summary>
        public override void AddData(DateTime dtX, double[] daY, Int32 iStatus)
        {
            // Repeats the single status for every value, so three values with status 2 get {2, 2,
            // 2}.
            Int32[] iaStatus = new Int32[daY.Length];
            for (int i = 0; i < daY.Length; i++) iaStatus[i] = iStatus;
            base.AddData(dtX, daY, iaStatus);
        }
    }
}
