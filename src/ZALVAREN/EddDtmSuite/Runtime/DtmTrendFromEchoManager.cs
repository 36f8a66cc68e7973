/*
 * Sets up a trend file for echo values read from a device and keeps adding data to it. NewFile
 * closes the current trend file and deletes any leftover temp file of the same name. It then
 * creates a new file and fills its header and column descriptions from device variables. AddData
 * appends samples to that file, and SetUnit later overwrites the unit of every column. All three
 * methods work through the shared trendFile, so AddData and SetUnit act on the data NewFile
 * prepared.
 */
using System;
using System.Collections;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class DtmTrendFromEchoManager : DtmTrendManager
    {
        
        /// <summary>
        /// These per-column arrays are read with the column index in NewFile and hold two entries
        /// each, so more than two columns would index past their end.
        /// </summary>
        protected string[] m_saUnit;
        protected string[] m_saUnitString;
        protected string[] m_saName;
        public DtmTrendFromEchoManager()
            : base()
        {
            m_saUnit = new string[] {"45", "45"};
            m_saUnitString = new string[] {"m", "m"};
            m_saName = new string[]{"8", "8"};
        }
        public override string NewFile()
        {
            bFileSaved = false;
            trendFile.CloseFile();
            // The name comes from the device serial number, and the file lives in the system temp
            // directory, so each device reuses one fixed path.
            string strFilename = devData.GetVariable("Serialnumber").ValueStr + "_EchoTrend";
            string strDir = System.IO.Path.GetTempPath();
            string strFulleName = System.IO.Path.Combine(strDir, strFilename + TrendFileBase.DtmTrendExt);
            try
            {
                // An existing file is removed first. Any failure here is swallowed by the empty
                // catch, and creation goes on regardless.
                if(System.IO.File.Exists(strFulleName))
                    System.IO.File.Delete(strFulleName);
                    
            }
            catch{};
            
            trendFile.NewFile();
            TrendData td;
            trendFile.GetValue(out td);
            // If the value is not a DtmTrendData, tdd is null and the first access below throws.
            // The catch then turns that into an empty return name.
            DtmTrendData tdd = td as DtmTrendData;
            try
            {
                tdd.deviceTrendInfo.DtmVersion = GetFormatedDtmVersion(context.DtmVersion);
                
                tdd.trendSensorInfo.DeviceName = devData.GetVariable("DeviceName").ValueStr;
                tdd.trendSensorInfo.DeviceTypeNo = devData.GetVariable("SubDeviceType").ValueStr;
                tdd.trendSensorInfo.SerialNumber = devData.GetVariable("Serialnumber").ValueStr;
                DtmLibrary.DtmMethodsBase library = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                // The ASCII serial number is read only when the device's function library says it
                // exists; otherwise that field is left as the new file set it.
                if (library.SerialnumberAsciiAvailable())
                    tdd.trendSensorInfo.SerialNumberAscii = devData.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
                tdd.trendSensorInfo.Tag = devData.GetVariable("DeviceTag").ValueStr;

                int j = 0;
                ArrayList l_alValueIdNr = new ArrayList();
                ArrayList l_alTypeId =new ArrayList();
                ArrayList l_alTypeIdNr = new ArrayList();
                ArrayList alPosition = new ArrayList();
                ArrayList alFbNr = new ArrayList();

                alPosition.Add(-1);
                int limit = 1;
                DtmLibrary.ZalvarenSubDeviceId subDeviceId = new DtmLibrary.ZalvarenSubDeviceId (tdd.trendSensorInfo.DeviceTypeNo);
                // Only a flex measuring type with device type number "67" gets two echo columns;
                // every other device gets one.
                if ((subDeviceId.MeasType == DtmLibrary.ZalvarenSubDeviceId.MeasuringTypes.flex) && subDeviceId.DeviceTypeNo == "67")
                {
                    limit = 2;
                }
                for (int i = 0; i < limit; i++ )
                {
                    string strMessGr = "distanz";
                    // The suffix is empty for the first column and "2" for the second (i = 1 gives
                    // "2").
                    string strValueIdNr = i > 0 ? (i + 1).ToString() : "";
                        // Every column starts with a fixed range of 0 to 1.
                        tdd.alMinValue.Add(0);
                        tdd.alMaxValue.Add(1);
                        tdd.alValueName.Add(m_saName[i]);
                        tdd.alValueNameNr.Add(strValueIdNr);
                        tdd.alParentName.Add("");
                        tdd.alParentNameNr.Add("");

                        tdd.alValueUnits.Add(m_saUnit[i]);
                        tdd.alValueUnitStrings.Add(m_saUnitString[i]);
                    tdd.alName.Add("Echo_" + i.ToString());
                    tdd.alUserVisibility.Add(true);
                    // Column ids are 1-based: "1" for i = 0 and "2" for i = 1.
                    tdd.ColEntry.alId.Add((i+1).ToString());
                    tdd.ColEntry.alColType.Add(strMessGr);
                    tdd.ColEntry.alFbNr.Add("1");
                    tdd.ColEntry.alMmessGr.Add("");

                    tdd.ColEntry.alVisibleUnit.Add("");
                    tdd.ColEntry.alStorageUnit.Add("");
                    tdd.ColEntry.alUnitString.Add("");

                    tdd.ColEntry.alFormatDzp.Add("2");
                    // The scale bounds are read back from the entries just added, so they become
                    // the strings "0" and "1".
                    tdd.ColEntry.alScaleMin.Add(tdd.alMinValue[tdd.alMinValue.Count - 1].ToString());
                    tdd.ColEntry.alScaleMax.Add(tdd.alMaxValue[tdd.alMaxValue.Count - 1].ToString());
                    tdd.ColEntry.alBlockNr.Add("");
                    tdd.ColEntry.alTypeId.Add("");
                    tdd.ColEntry.alTypeIdNr.Add("");
                    tdd.MenuEntry.alIsParent.Add(false);
                    tdd.MenuEntry.alParentPosition.Add(-1);
                    tdd.MenuEntry.alValueId.Add((i + 1).ToString());
                    tdd.MenuEntry.alText.Add("");
                    tdd.MenuEntry.alTextId.Add(m_saName[i]);
                    tdd.MenuEntry.alMstNr.Add("");
                    tdd.MenuEntry.alTypeNr.Add("");
                    tdd.MenuEntry.alUserVisibility.Add(true);
                    // j advances once per column, so each menu entry points at the column with the
                    // same position.
                    tdd.MenuEntry.alIndexOfCol.Add(j++);
                }
                // The file name, path and header are set only when every step above succeeded. On
                // an exception they are skipped and an empty name is returned.
                bNewTrend = true;
                trendFile.Filename = strFilename;
                trendFile.Filepath = strDir;
                (trendFile as DtmTrendV1).CreateFileHeader();
            }
            catch (Exception e)
            {
                // The message is discarded; the empty file name is the only sign of failure.
                string s = e.Message;
                strFilename = "";
            }
            // The name is empty only when creation failed; otherwise it gets the extension
            // added.
            if (strFilename != "")
                strFilename += TrendFileBase.DtmTrendExt;
            return strFilename;
            
        }
        /// <summary>
        /// One timestamp with its values and status codes goes into the trend data; only a
        /// DtmTrendV1 file also gets the new data written out.
        /// </summary>
        public void AddData(DateTime dtXVal, double[] daYVal, int[] iaStatus)
        {
            TrendData td;
            trendFile.GetValue(out td);
            td.AddData(dtXVal, daYVal, iaStatus);
            if (trendFile is DtmTrendV1)
                (trendFile as DtmTrendV1).AddNewData();
        }

        /// <summary>
        /// The unit id is turned into its display string through the device's selected unit table.
        /// The id and the string then replace the unit of every column, including the defaults set
        /// in the constructor.
        /// </summary>
        public void SetUnit(string sUnitId)
        {
            TrendData td;
            trendFile.GetValue(out td);
            DtmTrendData tdd = td as DtmTrendData;
            DtmLibrary.UnitList unitList = new DtmLibrary.UnitList(context.TypeData.UnitTableSelection);
            string strUnit = unitList.Unit(DtmLibrary.DtmMethodsBase.IntParse(sUnitId));

            // The loop uses the count of alValueUnits to index the ColEntry lists too. This holds
            // because NewFile adds exactly one entry per column to each list.
            for (int i = 0; i < tdd.alValueUnits.Count; i++)
            {
                tdd.ColEntry.alVisibleUnit[i] = sUnitId;
                tdd.ColEntry.alStorageUnit[i] = sUnitId;
                tdd.alValueUnits[i] = sUnitId;

                tdd.ColEntry.alUnitString[i] = strUnit;
                tdd.alValueUnitStrings[i] = strUnit;
            }
        }
    }
}
