/*
 * Stores a device trend as a semicolon-separated text file with [BASICS], [SCALE_VALUE] and
 * [VALUES] sections, and loads such a file back into a DeviceTrendData for display. OpenFile must
 * run first, because it builds the FileInfo that SetValue, ReadFile and SaveFileAs use. SetValue
 * replaces the shared trendData and writes the header, which fills the scale limits through
 * SetScaleValue. It then writes one value line per point. ReadFile walks the file line by line,
 * switching state on the section headers, and parses value lines in a layout chosen from the
 * TEMPERATURE and TIME_MODE settings read earlier, so [BASICS] must come before [VALUES]. Each
 * parsed point goes through DeviceTrendData.AddData, which turns its eight-digit status into a
 * diagnostic code.
 */
using System;
 using System.Collections;
 using System.Drawing;
 using System.Xml;
 using System.Windows.Forms;
 using System.IO;
 using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Trend logging for Device DTM
    /// </summary>
    public class DeviceTrendV1:TrendFileBase
    {
        /// <summary>
        /// Writer for the file SetValue produces, kept as a field so CloseFile can close it when
        /// writing fails partway through.
        /// </summary>
        private StreamWriter Tex;
        /// <summary>
        /// Target file set by OpenFile and moved by SaveFileAs; SetValue and ReadFile dereference
        /// it, so SetValue returns false and ReadFile throws until OpenFile has succeeded.
        /// </summary>
        protected FileInfo fileInfo;
        /// <summary>
        /// Data shared by writing and reading: null until SetValue, NewFile or ReadFile creates it,
        /// and replaced by each of them, so GetValue returns whatever the last of these produced.
        /// </summary>
        private DeviceTrendData trendData;

        /// <summary>
        /// constructor
        /// </summary>
        public DeviceTrendV1() : base() { }

        /// <summary>
        /// Sets values to open file
        /// </summary>
        /// <param name="xVal"></param>
        /// <param name="yVal"></param>
        /// <param name="status"></param>
        /// <param name="deviceTrendInfo"></param>
        /// <param name="trendSensorInfo"></param>
        /// <returns></returns>
        public bool SetValue( Int32[] xVal, float[,] yVal, 
            string[] status, DeviceTrendInfo deviceTrendInfo, TrendSensorInfo trendSensorInfo)
        {
            //Create new trend data object
            trendData = new DeviceTrendData();

            // trendData has just been replaced because Basics stores the scale limits in it. The
            // header goes out before the values through one writer, and CreateText truncates any
            // existing file, so a failure here can leave a partly written file behind.
            try
            {
                //Create file and writer
                Tex = fileInfo.CreateText();

                //Basics
                Tex.Write(Basics(deviceTrendInfo, trendSensorInfo));
                //values
                Tex.Write(Values(xVal, yVal, status, deviceTrendInfo, trendSensorInfo));

                //Close file
                Tex.Close();
            }
            catch (System.Exception et)
            {
                // The message is kept in lastError for the caller, and the writer is closed so the
                // file is not left open.
                lastError = et.Message;
                CloseFile();
                return false;
            }
            // True only when the header and values were both written and the writer was closed
            // without an exception.
            return true;

        }

        /// <summary>
        /// allows to save file
        /// </summary>
        /// <returns></returns>
        public override Boolean AllowSaving()
        {
            // Device trends can be saved at any time; no state is checked.
            return true;
        }
        //---------------------------------

        /// <summary>
        /// Closes file
        /// </summary>
        /// <returns></returns>
        public override bool CloseFile()
        {
            // Guarded because Tex is null until SetValue has created a writer; closing an already
            // closed StreamWriter has no further effect, so this is harmless after a successful
            // SetValue as well.
            if (Tex != null) Tex.Close();
            return true;
        }
        //---------------------------------

        /// <summary>
        /// Opens trend file
        /// </summary>
        /// <param name="fPath"></param>
        /// <param name="fName"></param>
        /// <returns> True </returns>
        public override bool OpenFile(string fPath, string fName)
        {
            // Path and name are stored even if building the FileInfo below fails.
            Filepath = fPath;
            Filename = fName;

            // Path, name and extension are joined by plain concatenation, so fPath must end with a
            // directory separator: dir\ with name pump1 gives dir\pump1 followed by Fileext, while
            // dir without the separator gives dirpump1. Only the FileInfo construction can fail
            // here, for example on invalid characters; the file is neither created nor checked for
            // existence.
            try
            {
                //Vorberitung für die Trendaufzeichnung
                fileInfo = new FileInfo(Filepath + Filename + this.Fileext);

            }
            catch (System.Exception et)
            {
                // fileInfo keeps its previous value when construction fails.
                lastError = et.Message;
                return false;
            }

            return true;
        }

        //--------------------------------


        /// <summary>
        /// Saves file under tha new path and name
        /// </summary>
        /// <returns>True</returns>
        public override bool SaveFileAs(string newFilepath, string newFilename)
        {
            //set new path
            string newFilePath = Path.Combine(newFilepath, newFilename + this.Fileext);

            // Unlike OpenFile, the target is built with Path.Combine, so newFilepath needs no
            // trailing separator.
            try
            {
                // Compared as plain strings, so only an identical full path skips the copy. The
                // copy overwrites an existing target, and the object switches to the new file only
                // after the copy succeeded.
                if (fileInfo.FullName != newFilePath)
                {
                    //copy the file to new path
                    System.IO.File.Copy(fileInfo.FullName, newFilePath, true);

                    //set the new file object
                    fileInfo = new FileInfo(newFilePath);

                    //set path and name
                    Filepath = newFilepath;
                    Filename = newFilename;
                }
            }
            catch (System.Exception ex)
            {
                // When the copy fails, the old file, path and name stay current and the message is
                // kept in lastError.
                lastError = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does anything like set variables
        /// </summary>
        public override void NewFile()
        {
            //create a new data object to be erased for the correct view afterwards
            trendData = new DeviceTrendData();
        }
        //-------------------------------

        /// <summary>
        /// Gets the filetype extension
        /// </summary>
        public override string Fileext
        {
            get
            {
                // OpenFile and SaveFileAs both append this shared extension to the file name.
                return TrendFileBase.DeviceTrendExt;
            }
        }


        /// <summary>
        /// Gets the types of columns
        /// </summary>
        /// <returns></returns>
        public override XmlDocument GetColInfo()
        {
            // Device trends provide no column description, so callers receive null.
            return null;
        }

        /// <summary>
        /// Gets the trend data
        /// </summary>
        /// <param name="devTrendData"></param>
        /// <returns></returns>
        public override bool GetValue(out TrendData devTrendData)
        {
            // The out value is assigned before the check, so before any SetValue, NewFile or
            // ReadFile the caller gets null together with false.
            devTrendData = trendData;
            
            if (trendData == null) return false;

            return true;
        }

        //------------------------------

        /// <summary>
        /// Create section basics
        /// </summary>
        /// <param name="deviceTrendInfo"></param>
        /// <param name="trendSensorInfo"></param>
        /// <returns></returns>
        private string Basics(DeviceTrendInfo deviceTrendInfo, TrendSensorInfo trendSensorInfo)
        {
            // Builds the header as one string. Each line is a key, a semicolon and a space, then
            // the value, ended by CRLF. ReadBasics and ReadScaleValues split these lines on ';'
            // and match the key exactly.
            string sText = "";

            //Section Basic
            sText = "[BASICS]" + "\r\n";
            sText += "VERSION; " + deviceTrendInfo.Version + "\r\n";
            sText += "DEVICE_TYPE_ID; " + trendSensorInfo.DeviceTypeNo + "\r\n";
            sText += "DEVICE_NAME; " + trendSensorInfo.DeviceName + "\r\n";
            sText += "SNR; " + trendSensorInfo.SerialNumber + "\r\n";
            sText += "TAG; " + trendSensorInfo.Tag + "\r\n";
            sText += "DTM_VERSION; " + deviceTrendInfo.DtmVersion + "\r\n";
            // Three numbers on one line; ReadBasics accepts them only when the line splits into
            // exactly four parts.
            sText += "MEASURED_VALUE; " + deviceTrendInfo.TrendMesswertAuswahl.ToString() + ";" + deviceTrendInfo.TrendMesswertNr.ToString() + ";" + deviceTrendInfo.TrendMesswertSelect.ToString() + "\r\n";
            sText += "UNIT; " + deviceTrendInfo.TrendMerkmalMeh.ToString() + "\r\n";
            sText += "TIME_MODE; " + deviceTrendInfo.TrendOptionModus.ToString() + "\r\n";
            sText += "UPDATE_TIMEBASE; " + deviceTrendInfo.TrendMerkmalRaster.ToString() + "\r\n";
            // Commas become dots so the decimal separator does not depend on the current culture;
            // for example 1,5 is written as 1.5.
            sText += "DIFFERENCE; " + deviceTrendInfo.TrendMerkmalDifferenz.ToString().Replace(",", ".") + "\r\n";
            sText += "TEMPERATURE; " + deviceTrendInfo.TrendOptionTemp.ToString() + "\r\n";
            sText += "START; " + deviceTrendInfo.TrendOptionStart.ToString() + ";" + deviceTrendInfo.TrendMerkmalStart.ToString() + ";" + deviceTrendInfo.TrendMerkmalStartVal.ToString() + "\r\n";
            sText += "STOP; " + deviceTrendInfo.TrendOptionStop.ToString() + ";" + deviceTrendInfo.TrendMerkmalStop.ToString() + ";" + deviceTrendInfo.TrendMerkmalStopVal.ToString() + "\r\n";
            sText += "STOP_AUTO; " + deviceTrendInfo.TrendOptionStopAuto.ToString() + "\r\n";
            // START_TIME holds the start as an OLE Automation date number, which ReadBasics reads
            // back with FromOADate.
            sText += "START_TIME; " + deviceTrendInfo.TrendStartTime.ToString().Replace(",", ".") + "\r\n";
            // DENSITY is written only when non-zero, so a file without the line leaves Density as
            // the reader's object holds it.
            if (deviceTrendInfo.Density != 0) sText += "DENSITY; " + deviceTrendInfo.Density.ToString() + "\r\n";

            // Values loops exactly TrendAktAnzahl times, so NUMBER_PTS equals the number of value
            // lines that follow.
            sText += "NUMBER_PTS; " + deviceTrendInfo.TrendAktAnzahl.ToString() + "\r\n";
            sText += "\r\n";

            //Section scale value
            sText += "[SCALE_VALUE]" + "\r\n";
            // Must run before MIN and MAX are appended, because it is what stores the limits in
            // trendData.
            SetScaleValue(deviceTrendInfo);
            sText += "MIN; " + trendData.minScaleVal + "\r\n";
            sText += "MAX; " + trendData.maxScaleVal + "\r\n";
            // The temperature limits are fixed at 0.0 to 100.0 whatever the inputs; ReadFile
            // parses them for the temperature curve.
            sText += "MIN_TEMP; 0.0" + "\r\n";
            sText += "MAX_TEMP; 100.0" + "\r\n";
            sText += "MEASURED_VALUE_TEXT_ID; " + deviceTrendInfo.TrendValueTextId + "\r\n";
            sText += "TEMPERATURE_TEXT_ID; " + deviceTrendInfo.TrendTempTextId + "\r\n";
            sText += "FORMAT; " + deviceTrendInfo.TrendValueFormat.ToString() + "\r\n";
            sText += "FORMAT_TEMP; " + deviceTrendInfo.TrendTempFormat.ToString() + "\r\n";

            sText += "\r\n";

            return sText;
        }

        /// <summary>
        /// Writes the same header as the other overload, with two differences. The three
        /// MEASURED_VALUE fields come from iLoop, iTemp and iCurveNo instead of deviceTrendInfo. No
        /// FORMAT_TEMP line is written, so reading such a file never sets TrendTempFormat from it.
        /// </summary>
        private string Basics(DeviceTrendInfo deviceTrendInfo, TrendSensorInfo trendSensorInfo, Int32 iLoop, Int32 iTemp, Int32 iCurveNo)
        {
            string sText = "";

            //Section Basic
            sText = "[BASICS]" + "\r\n";
            sText += "VERSION; " + deviceTrendInfo.Version + "\r\n";
            sText += "DEVICE_TYPE_ID; " + trendSensorInfo.DeviceTypeNo + "\r\n";
            sText += "DEVICE_NAME; " + trendSensorInfo.DeviceName + "\r\n";
            sText += "SNR; " + trendSensorInfo.SerialNumber + "\r\n";
            sText += "TAG; " + trendSensorInfo.Tag + "\r\n";
            sText += "DTM_VERSION; " + deviceTrendInfo.DtmVersion + "\r\n";
            sText += "MEASURED_VALUE; " + iLoop.ToString() + ";" + iTemp.ToString() + ";" + iCurveNo.ToString() + "\r\n";
            sText += "UNIT; " + deviceTrendInfo.TrendMerkmalMeh.ToString() + "\r\n";
            sText += "TIME_MODE; " + deviceTrendInfo.TrendOptionModus.ToString() + "\r\n";
            sText += "UPDATE_TIMEBASE; " + deviceTrendInfo.TrendMerkmalRaster.ToString() + "\r\n";
            sText += "DIFFERENCE; " + deviceTrendInfo.TrendMerkmalDifferenz.ToString().Replace(",", ".") + "\r\n";
            sText += "TEMPERATURE; " + deviceTrendInfo.TrendOptionTemp.ToString() + "\r\n";
            sText += "START; " + deviceTrendInfo.TrendOptionStart.ToString() + ";" + deviceTrendInfo.TrendMerkmalStart.ToString() + ";" + deviceTrendInfo.TrendMerkmalStartVal.ToString() + "\r\n";
            sText += "STOP; " + deviceTrendInfo.TrendOptionStop.ToString() + ";" + deviceTrendInfo.TrendMerkmalStop.ToString() + ";" + deviceTrendInfo.TrendMerkmalStopVal.ToString() + "\r\n";
            sText += "STOP_AUTO; " + deviceTrendInfo.TrendOptionStopAuto.ToString() + "\r\n";
            sText += "START_TIME; " + deviceTrendInfo.TrendStartTime.ToString().Replace(",", ".") + "\r\n";
            if (deviceTrendInfo.Density != 0) sText += "DENSITY; " + deviceTrendInfo.Density.ToString() + "\r\n";
            
            sText += "NUMBER_PTS; " + deviceTrendInfo.TrendAktAnzahl.ToString() + "\r\n";
            sText += "\r\n";

            //Section scale value
            sText += "[SCALE_VALUE]" + "\r\n";
            // As in the other overload, this overwrites the scale limits in trendData as a side
            // effect.
            SetScaleValue(deviceTrendInfo);
            sText += "MIN; " + trendData.minScaleVal + "\r\n";
            sText += "MAX; " + trendData.maxScaleVal + "\r\n";
            sText += "MIN_TEMP; 0.0" + "\r\n";
            sText += "MAX_TEMP; 100.0" + "\r\n";
            sText += "MEASURED_VALUE_TEXT_ID; " + deviceTrendInfo.TrendValueTextId + "\r\n";
            sText += "TEMPERATURE_TEXT_ID; " + deviceTrendInfo.TrendTempTextId + "\r\n";
            sText += "FORMAT; " + deviceTrendInfo.TrendValueFormat.ToString() + "\r\n";
            sText += "\r\n";

            return sText;
        }
        //------------------------------

        /// <summary>
        /// Create section values
        /// </summary>
        /// <param name="xVal"></param>
        /// <param name="yVal"></param>
        /// <param name="status"></param>
        /// <param name="deviceTrendInfo"></param>
        /// <param name="trendSensorInfo"></param>
        /// <returns></returns>
        private string Values(Int32[] xVal, float[,] yVal, 
            string[] status, DeviceTrendInfo deviceTrendInfo,
            TrendSensorInfo trendSensorInfo)
        {
            // iTyp selects the line layout: 1 is time base without temperature, 2 is difference
            // mode without temperature, 3 is time base with temperature and 4 is difference mode
            // with temperature. Any TrendOptionTemp other than 1 counts as off. ReadFile derives
            // dataFileTyp the same way, so the two decisions must stay in step.
            Int32 iTyp;  
            //Section values

            //Header
            if (deviceTrendInfo.TrendOptionTemp == 1)
            {
                if (deviceTrendInfo.TrendOptionModus == 0) iTyp = 3;
                else iTyp = 4;
            }
            else
            {
                if (deviceTrendInfo.TrendOptionModus == 0) iTyp = 1;
                else iTyp = 2;
            }

            string sText = "";

            sText = "[VALUES]" + "\r\n";

            // Runs TrendAktAnzahl times, so xVal, status and each used row of yVal need at least
            // that many entries; a count of zero writes only the [VALUES] header. The whole
            // section is concatenated in memory before SetValue writes it.
            for (int i = 0; i <= deviceTrendInfo.TrendAktAnzahl - 1; i++)
            {
                // iTyp is always 1 to 4 here, so every point matches one case.
                switch (iTyp)
                {
                    case 1:
                        // Commas are replaced so the file always uses "." as its decimal
                        // separator, whatever the current culture. A MET sensor's line also
                        // carries its time (seconds since 1970), which ReadValues reads for it.
                        sText += yVal[0, i].ToString().Replace(",", ".") + ";" + status[i] + (trendSensorInfo.IsMet() ? ";" + xVal[i].ToString("0") : "") + "\r\n";
                        break;
                    case 2:
                        // Difference mode writes the x value as a whole number in the third field;
                        // for sensors other than MET, ReadValues adds that many seconds to the
                        // previous point's time.
                        sText += yVal[0, i].ToString().Replace(",", ".") + ";" + status[i] + ";" + xVal[i].ToString("0") + "\r\n";
                        break;
                    case 3:
                        // The temperature is row 1 of yVal, written with one decimal, so 21.46
                        // becomes 21.5. No time field is written, so reading relies on the
                        // UPDATE_TIMEBASE step.
                        sText += yVal[0, i].ToString().Replace(",", ".") + ";" + status[i] + ";" + yVal[1, i].ToString("0.0").Replace(",", ".") + "\r\n";
                        break;
                    case 4:
                        // The field order value, status, x, temperature matches the sTemp[2] and
                        // sTemp[3] reads in ReadValues case 4.
                        sText += yVal[0, i].ToString().Replace(",", ".") + ";" + status[i] + ";" + xVal[i].ToString("0") + ";" + yVal[1, i].ToString("0.0").Replace(",", ".") + "\r\n";
                        break;

                }

            }

            return sText;
        }

        //---------------------------



        /// <summary>
        /// Sets min max value for diagram
        /// </summary>
        /// <param name="deviceTrendInfo"></param>
        /// <returns></returns>
        private bool SetScaleValue(DeviceTrendInfo deviceTrendInfo)
        {
            // Picks fixed axis limits as strings from the three measured-value selectors; the
            // strings go verbatim into the MIN and MAX lines. For example, messwertAuswahl 0 with
            // messwertNr 2 and messwertSelect 3 gives 4 to 25, while messwertAuswahl 0 with any
            // other pair gives 0.000 to 1.000.
            int messwertAuswahl = deviceTrendInfo.TrendMesswertAuswahl;
            int messwertNr = deviceTrendInfo.TrendMesswertNr;
            int messwertSelect = deviceTrendInfo.TrendMesswertSelect;

            // A messwertAuswahl outside 0 to 4 matches no case and leaves the limits as they were
            // in trendData; the method returns true in every case.
            switch (messwertAuswahl)
            {
                case 0:
                    if (messwertNr == 2 && messwertSelect == 3)
                    {
                        trendData.minScaleVal = "4";
                        trendData.maxScaleVal = "25";
                    }
                    else
                    {
                        trendData.minScaleVal = "0.000";
                        trendData.maxScaleVal = "1.000";
                    }
                    break;
                case 4:
                    trendData.minScaleVal = "0.000";
                    trendData.maxScaleVal = "1.000";
                    break;
                case 1:
                case 2:
                    //Percent 0 - 100
                    trendData.minScaleVal = "0.00";
                    trendData.maxScaleVal = "100.00";
                    break;
                case 3:
                    //Hz
                    trendData.minScaleVal = "0.000";
                    trendData.maxScaleVal = "1.000";
                    break;
            }
            return true;
        }
        //-------------------

        /// <summary>
        /// Reads the trend file
        /// </summary>
        /// <returns></returns>
        public override bool ReadFile()
        {
            // Earlier data is replaced at once, so after a failed read GetValue returns the partly
            // filled new object.
            trendData = new DeviceTrendData();
            // A placeholder until the [VALUES] header sets the start from TrendStartTime;
            // ReadValues then moves it forward line by line.
            DateTime dtStart = new DateTime(1970, 1, 1);
            // Counts the value lines with at least two fields, including those whose parsing
            // failed.
            Int32 iActPosition = 0;
            // Text ids taken from [SCALE_VALUE]; an empty string means the file gave none, and
            // defaults are used when [VALUES] starts.
            string sValueTextId = "";
            string sTempTextId = "";


            //Open file
            FileStream filest = fileInfo.OpenRead();
            // The file is opened before the try block, so a missing file or an unset fileInfo
            // throws out of ReadFile instead of returning false.
            StreamReader reader = new StreamReader(filest);

            //Set Section
            Section dateiAbschnitt = Section.NONE;

            //String temp array fuer zeile
            string sLine = null;

            //Datafile format definition
            int dataFileTyp = 0;

            try
            {
                // Header lines only switch the section, and every other line goes to the parser
                // for the current section. Lines before the first header are ignored because the
                // section is still NONE.
                sLine = reader.ReadLine();

                while (sLine != null)
                {
                    if (sLine.StartsWith("[BASICS]"))
                    {
                        dateiAbschnitt = Section.BASICS;
                    }
                    else if (sLine.StartsWith("[SCALE_VALUE]"))
                    {
                        dateiAbschnitt = Section.SCALE_VALUE;
                    }
                    else if (sLine.StartsWith("[VALUES]"))
                    {
                        dateiAbschnitt = Section.VALUES;

                        // The layout is fixed when the [VALUES] header is met, using TEMPERATURE
                        // and TIME_MODE already read from [BASICS]; the mapping must match the one
                        // in Values.
                        if (trendData.deviceTrendInfo.TrendOptionTemp == 1)     //Temperature on 
                        {
                            if (trendData.deviceTrendInfo.TrendOptionModus == 0)    //Mode Time base
                                dataFileTyp = 3;
                            else
                                dataFileTyp = 4;
                        }
                        else                                                    //Temperature off
                        {
                            if (trendData.deviceTrendInfo.TrendOptionModus == 0) //Mode Time base
                                dataFileTyp = 1;
                            else
                                dataFileTyp = 2;
                        }

                        //Load the lists
                        trendData.alValueName = new ArrayList();
                        // The lists are created fresh at each [VALUES] header. Index 0 of each
                        // list describes the measured value, and index 1, added only when
                        // temperature is on, describes the temperature, in line with the red and
                        // blue colours set in DeviceTrendData.
                        trendData.alValueNameNr = new ArrayList();
                        trendData.alParentName = new ArrayList();
                        trendData.alParentNameNr = new ArrayList();
                        trendData.alValueUnits = new ArrayList();
                        trendData.alMinValue = new ArrayList();
                        trendData.alMaxValue = new ArrayList();

                        // The device type comes from the DEVICE_TYPE_ID line read earlier and
                        // decides the platform checked below.
                        ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(trendData.trendSensorInfo.DeviceTypeNo);

                        // A text id from the file wins. Otherwise a curve name is derived from the
                        // device type, except on the P3 platform, where no name is added and
                        // alValueName ends up one entry shorter than the other lists.
                        if (sValueTextId != "")
                            trendData.alValueName.Add(sValueTextId);
                        else if (subDeviceId.Plattform != "P3")
                            trendData.alValueName.Add(trendData.deviceTrendInfo.GetCurveName(trendData.trendSensorInfo.DeviceTypeNo));

                        trendData.alValueNameNr.Add("");
                        trendData.alParentName.Add("");
                        trendData.alParentNameNr.Add("");
                        trendData.alValueUnits.Add(trendData.deviceTrendInfo.GetUnit());
                        // The MIN and MAX strings read from [SCALE_VALUE] are parsed to numbers
                        // here, so that section must come before [VALUES] for them to apply.
                        trendData.alMinValue.Add(DtmMethodsBase.DoubleParse(trendData.minScaleVal));
                        trendData.alMaxValue.Add(DtmMethodsBase.DoubleParse(trendData.maxScaleVal));

                        DtmMethodsBase dtmFunctions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        trendData.alFormat.Add(trendData.deviceTrendInfo.TrendValueFormat);


                        if (trendData.deviceTrendInfo.TrendOptionTemp == 1)
                        {
                            // Without a text id from the file, the temperature curve uses the
                            // fixed id 19. It always gets unit code 32, the code ReadValues
                            // converts temperatures into.
                            if (sTempTextId != "")
                                trendData.alValueName.Add(sTempTextId);
                            else
                                trendData.alValueName.Add("19");

                            trendData.alValueNameNr.Add("");
                            trendData.alParentName.Add("");
                            trendData.alParentNameNr.Add("");
                            trendData.alValueUnits.Add("32");
                            trendData.alMinValue.Add(DtmMethodsBase.DoubleParse(trendData.minTempVal));
                            trendData.alMaxValue.Add(DtmMethodsBase.DoubleParse(trendData.maxTempVal));
                            trendData.alFormat.Add(trendData.deviceTrendInfo.TrendTempFormat);
                        }

                        // Value times are counted from the stored start time; ReadValues adds to
                        // this running value for each line that carries no absolute time.
                        dtStart = DateTime.FromOADate(trendData.deviceTrendInfo.TrendStartTime);
                    }
                    else
                    {
                        // Lines inside a section go to that section's parser; the parsers ignore
                        // lines with fewer than two fields, such as the blank separator lines.
                        switch (dateiAbschnitt)
                        {
                            //Section Basics
                            case Section.BASICS:
                                {
                                    ReadBasics(sLine);
                                    break;
                                }
                            //Section skalierung
                            case Section.SCALE_VALUE:
                                {
                                    ReadScaleValues(sLine, ref sValueTextId, ref sTempTextId);
                                    break;
                                }
                            //Abschnitt Values
                            case Section.VALUES:
                                {
                                    ReadValues(sLine, dataFileTyp, ref iActPosition, ref dtStart);
                                    break;
                                }
                        }

                    }
                    sLine = reader.ReadLine();
                }

                //set min max for calc
                trendData.setMinMaxValue();
            }
            catch (System.Exception et)
            {
                // Any exception ends the read with false; the message goes only into a local and
                // is not copied to lastError.
                string sText = et.Message;
                return false;
            }

            reader.Close();

            return true;
        }

        /// <summary>
        /// Reads the Basics section from trend file
        /// </summary>
        /// <param name="sLine"></param>
        /// <returns></returns>
        private bool ReadBasics(string sLine)
        {
            // Splits on ';' only, so each value keeps the space written after the semicolon.
            // Numeric fields go through the DtmMethodsBase parsers and text fields are stored as
            // they stand; unknown keys are ignored.
            string[] sTemp = sLine.Split(';');

            if (sTemp.Length >= 2)
            {
                switch (sTemp[0])
                {
                    case "VERSION":
                        trendData.deviceTrendInfo.Version = sTemp[1];
                        break;
                    case "DEVICE_TYPE_ID":
                        trendData.trendSensorInfo.DeviceTypeNo = sTemp[1];
                        break;
                    case "DEVICE_NAME":
                        trendData.trendSensorInfo.DeviceName = sTemp[1];
                        break;
                    case "SNR":
                        trendData.trendSensorInfo.SerialNumber = sTemp[1];
                        break;
                    // SNRASCII, MEAS_LOOP and CURVE_NR are understood here although Basics never
                    // writes them.
                    case "SNRASCII":
                        trendData.trendSensorInfo.SerialNumberAscii = sTemp[1];
                        break;
                    case "TAG":
                        trendData.trendSensorInfo.Tag = sTemp[1];
                        break;
                    case "DTM_VERSION":
                        trendData.deviceTrendInfo.DtmVersion = sTemp[1];
                        break;
                    case "MEASURED_VALUE":
                        // Accepted only with exactly three values; a line with more or fewer
                        // leaves the selectors unchanged.
                        if (sTemp.Length == 4)
                        {
                            trendData.deviceTrendInfo.TrendMesswertAuswahl = DtmMethodsBase.IntParse(sTemp[1]);
                            trendData.deviceTrendInfo.TrendMesswertNr = DtmMethodsBase.IntParse(sTemp[2]);
                            trendData.deviceTrendInfo.TrendMesswertSelect = DtmMethodsBase.IntParse(sTemp[3]);
                        }
                        break;
                    case "UNIT":
                        trendData.deviceTrendInfo.TrendMerkmalMeh = DtmMethodsBase.IntParse(sTemp[1]);
                        break;
                    case "TIME_MODE":
                        trendData.deviceTrendInfo.TrendOptionModus = DtmMethodsBase.IntParse(sTemp[1]);
                        break;
                    case "UPDATE_TIMEBASE":
                        trendData.deviceTrendInfo.TrendMerkmalRaster = DtmMethodsBase.DoubleParse(sTemp[1]);
                        break;
                    case "DIFFERENCE":
                        trendData.deviceTrendInfo.TrendMerkmalDifferenz = DtmMethodsBase.DoubleParse(sTemp[1]);
                        break;
                    case "TEMPERATURE":
                        trendData.deviceTrendInfo.TrendOptionTemp = DtmMethodsBase.IntParse(sTemp[1]);
                        break;
                    case "START":
                        if (sTemp.Length == 4)
                        {
                            trendData.deviceTrendInfo.TrendOptionStart = DtmMethodsBase.IntParse(sTemp[1]);
                            trendData.deviceTrendInfo.TrendMerkmalStart = DtmMethodsBase.IntParse(sTemp[2]);
                            trendData.deviceTrendInfo.TrendMerkmalStartVal = DtmMethodsBase.DoubleParse(sTemp[3]);
                        }
                        break;
                    case "STOP":
                        if (sTemp.Length == 4)
                        {
                            trendData.deviceTrendInfo.TrendOptionStop = DtmMethodsBase.IntParse(sTemp[1]);
                            trendData.deviceTrendInfo.TrendMerkmalStop = DtmMethodsBase.IntParse(sTemp[2]);
                            trendData.deviceTrendInfo.TrendMerkmalStopVal = DtmMethodsBase.DoubleParse(sTemp[3]);
                        }
                        break;
                    case "STOP_AUTO":
                        trendData.deviceTrendInfo.TrendOptionStopAuto = DtmMethodsBase.IntParse(sTemp[1]);
                        break;
                    case "START_TIME":
                        // FromOADate yields a DateTime of unspecified kind, which ToLocalTime
                        // treats as UTC. The start is therefore shifted by the local offset before
                        // it is stored back as a number.
                        DateTime time = DateTime.FromOADate(DtmMethodsBase.DoubleParse(sTemp[1]));
                        trendData.deviceTrendInfo.TrendStartTime = time.ToLocalTime().ToOADate();
                        break;
                    case "DENSITY":
                        trendData.deviceTrendInfo.Density = DtmMethodsBase.DoubleParse(sTemp[1]);
                        break;
                    case "NUMBER_PTS":
                        trendData.deviceTrendInfo.TrendAktAnzahl = DtmMethodsBase.IntParse(sTemp[1]);
                        break;
                    case "MEAS_LOOP":
                        // Two fields carry only the tag; three fields carry the curve number
                        // followed by the tag.
                        if (sTemp.Length == 2)       //alt
                            trendData.deviceTrendInfo.TrendMesswertTag = sTemp[1];
                        else if (sTemp.Length == 3)  //neu
                        {
                            trendData.deviceTrendInfo.TrendCurveNr = DtmMethodsBase.IntParse(sTemp[1]);
                            trendData.deviceTrendInfo.TrendMesswertTag = sTemp[2];
                        }
                        break;
                    case "CURVE_NR":
                        trendData.deviceTrendInfo.TrendCurveNr = DtmMethodsBase.IntParse(sTemp[1]);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// reads the SCALE_VALUE section from trend file
        /// </summary>
        /// <param name="sLine"></param>
        /// <param name="sValueTextId"></param>
        /// <param name="sTempTextId"></param>
        /// <returns></returns>
        private bool ReadScaleValues(string sLine, ref string sValueTextId, ref string sTempTextId)
        {
            // MIN, MAX and the temperature limits stay strings until [VALUES] starts. The text ids
            // are trimmed so that an empty value written as "; " becomes "" and the default name
            // is used.
            string[] sTemp = sLine.Split(';');

            if (sTemp.Length >= 2)
            {
                switch (sTemp[0])
                {
                    case "MIN":
                        trendData.minScaleVal = sTemp[1];
                        break;
                    case "MAX":
                        trendData.maxScaleVal = sTemp[1];
                        break;
                    case "MIN_TEMP":
                        trendData.minTempVal = sTemp[1];
                        break;
                    case "MAX_TEMP":
                        trendData.maxTempVal = sTemp[1];
                        break;
                    case "MEASURED_VALUE_TEXT_ID":
                        sValueTextId = sTemp[1].Trim();
                        break;
                    case "TEMPERATURE_TEXT_ID":
                        sTempTextId = sTemp[1].Trim();
                        break;
                    case "FORMAT":
                        trendData.deviceTrendInfo.TrendValueFormat = DtmMethodsBase.IntParse(sTemp[1]);
                        break;
                    case "FORMAT_TEMP":
                        trendData.deviceTrendInfo.TrendTempFormat = DtmMethodsBase.IntParse(sTemp[1]);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Parses one value line in the layout typ that ReadFile chose and passes it to AddData.
        /// dtTime is shared with ReadFile by reference, so each line's time builds on the previous
        /// one.
        /// </summary>
        private bool ReadValues(string sLine, Int32 typ, ref Int32 iActPosition, ref DateTime dtTime)
        {
            //Split na zeile
            string[] sTemp = sLine.Split(';');
            double[] daValue;
            Int32 iStatus = 0;

            // Layouts 1 and 2 carry one value; 3 and 4 carry the value and a temperature.
            if (typ == 1 || typ == 2) daValue = new double[1];
            else                      daValue = new double[2];

            // Lines with fewer than two fields, such as blank lines, are skipped without being
            // counted.
            if (sTemp.Length >= 2)
            {
                // A malformed line is dropped without notice, yet iActPosition is still
                // incremented. A time already moved before the failure stays moved for the next
                // line.
                try
                {
                    switch (typ)
                    {
                        case 1:  //Format Mode = Time base , no Temperatur 
                            daValue[0] = DtmMethodsBase.DoubleParse(sTemp[0]);

                            // An empty status field becomes 10000000, which AddData turns into
                            // diagnostic code 0 because its digits 2 to 4 are zero.
                            if (sTemp[1] == "") iStatus = 10000000; else iStatus = DtmMethodsBase.IntParse(sTemp[1]);

                            // MET sensors store absolute times as seconds since 1970, taken as UTC
                            // and converted to local time. Other sensors step the running time by
                            // UPDATE_TIMEBASE seconds, so a start of 10:00:00 with a 5 s base
                            // gives 10:00:05 for the first line.
                            if (trendData.trendSensorInfo.IsMet())
                            {
                                dtTime = new DateTime(1970, 1, 1).AddSeconds(DtmMethodsBase.IntParse(sTemp[2]));
                                dtTime = dtTime.ToLocalTime();
                            }
                            else
                            {
                                dtTime = dtTime.AddSeconds(trendData.deviceTrendInfo.TrendMerkmalRaster); //auf Zeitraster gehen
                            }

                            trendData.AddData(dtTime, daValue, iStatus);
                            break;

                        case 2:  //Format Mode = Difference , no Temperatur 
                            daValue[0] = DtmMethodsBase.DoubleParse(sTemp[0]);

                            if (sTemp[1] == "") iStatus = 10000000; else iStatus = DtmMethodsBase.IntParse(sTemp[1]);

                            if (trendData.trendSensorInfo.IsMet())
                            {
                                dtTime = new DateTime(1970, 1, 1).AddSeconds(DtmMethodsBase.IntParse(sTemp[2]));
                                dtTime = dtTime.ToLocalTime();
                            }
                            else
                            {
                                // Difference lines for non-MET sensors hold a seconds increment
                                // added to the previous point's time, so 30 after a point at
                                // 10:00:00 gives 10:00:30.
                                dtTime = dtTime.AddSeconds(DtmMethodsBase.IntParse(sTemp[2]));
                            }

                            trendData.AddData(dtTime, daValue, iStatus);
                            break;

                        case 3:  //Format Mode = Time base , Temperatur 
                            daValue[0] = DtmMethodsBase.DoubleParse(sTemp[0]);

                            if (sTemp[1] == "")
                                iStatus = 10000000;
                            else
                                iStatus = DtmMethodsBase.IntParse(sTemp[1]);

                            // The temperature is converted between unit codes 35 and 32, the
                            // latter matching the unit ReadFile gives the temperature curve.
                            // Unlike layouts 1, 2 and 4, this layout uses the time base step even
                            // for MET sensors.
                            daValue[1] = UnitConversionTable.ConvertUnit(DtmMethodsBase.DoubleParse(sTemp[2]), 35, 32, null);
                            dtTime = dtTime.AddSeconds(trendData.deviceTrendInfo.TrendMerkmalRaster); //auf Zeitraster gehen

                            trendData.AddData(dtTime, daValue, iStatus);
                            break;

                        case 4:  //Format Mode = Difference , Temperatur 
                            daValue[0] = DtmMethodsBase.DoubleParse(sTemp[0]);

                            if (sTemp[1] == "")
                                iStatus = 10000000;
                            else
                                iStatus = DtmMethodsBase.IntParse(sTemp[1]);

                            if (trendData.trendSensorInfo.IsMet())
                            {
                                dtTime = new DateTime(1970, 1, 1).AddSeconds(DtmMethodsBase.IntParse(sTemp[2]));
                                dtTime = dtTime.ToLocalTime();
                            }
                            else
                            {
                                dtTime = dtTime.AddSeconds(DtmMethodsBase.IntParse(sTemp[2]));
                            }

                            daValue[1] = UnitConversionTable.ConvertUnit(DtmMethodsBase.DoubleParse(sTemp[3]), 35, 32, null);

                            trendData.AddData(dtTime, daValue, iStatus);
                            break;
                    }
                }

                catch (System.Exception et)
                {
                    string sText = et.Message;
                }

                iActPosition++;
            }
            return true;
        }

        //--------------
        //--------------

        private enum Section { NONE, BASICS, SCALE_VALUE, VALUES };

    }


    /// <summary>
    /// Trend data for a device trend, with the measured value drawn red and the optional
    /// temperature drawn blue; incoming status numbers are translated into diagnostic codes.
    /// </summary>
    public class DeviceTrendData : TrendData
    {
        public DeviceTrendData()
        {
            curveColor = new Color[] { Color.Red, Color.Blue };
        }

      /// <summary>
      /// Turns the eight-digit status into a diagnostic code for each value before storing the
      /// point. All zeros gives 1000. Otherwise only digits 2, 3 and 4, counted from 0, matter:
      /// digit 2 gives 8192, digit 3 adds 4096 and digit 4 adds 16384, and when all three are 0 the
      /// code is 0. Example: status 101000 pads to 00101000, so a non-MET value gets 8192 | 16384 =
      /// 24576.
      /// </summary>
      public override void AddData(DateTime dtX, double[] daY, Int32 iStatus)
        {
            Int32 iDiagStatus = 0;
            
            Int32[] iaStatus= new Int32[daY.Length];

            // Zero-padding to eight digits lets the digits be tested by position; for example,
            // 1000 becomes 00001000, whose digit 4 is set.
            string sStatus= iStatus.ToString("00000000");

            for (int i = 0; i < daY.Length; i++)
            {
                if (sStatus == "00000000")
                {
                 iDiagStatus=1000;   
                }
                else if (sStatus.Substring(2, 3) != "000")
                {
                    if (sStatus.Substring(2, 1) == "1")
                    {                      
                        if(trendSensorInfo.IsMet())
                        {
                            // For MET sensors a set digit 2 moves the value into the code instead.
                            // A value of 2.5 becomes 2500 and the value itself is set to 0; a
                            // value of 0 or below gives 8192. This changes the caller's array.
                            if (daY[i] > 0) iDiagStatus = (int)(daY[i] * 1000);
                            else iDiagStatus = 8192;
                            daY[i] = 0;
                        }
                        else 
                        {
                             iDiagStatus = 8192;
                        }
                        
                    }
                    // Digits 3 and 4 are ORed in, so they combine with whatever digit 2 produced.
                    if (sStatus.Substring(3, 1) == "1")
                    {
                        iDiagStatus = iDiagStatus | 4096;
                    }
                    if (sStatus.Substring(4, 1) == "1")
                    {
                        iDiagStatus = iDiagStatus | 16384;
                    }
                }
                else
                {
                    iDiagStatus = 0;
                }

                iaStatus[i] = iDiagStatus;
            }
            // The per-value codes go to the base class together with the values, which may have
            // been zeroed above.
            base.AddData(dtX, daY, iaStatus);
            // The point count grows by one per added point, on top of any NUMBER_PTS value already
            // loaded from the file.
            deviceTrendInfo.TrendAktAnzahl++;   //Anzahl scrollen, damit die alte SW die Werte ebenfalls anzeigt
        }
    }
    
}
