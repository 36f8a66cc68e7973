/*
 * Reads a recording stored as an XML index file and a data file that share a base name. Open loads
 * the XML, opens the data file as a stream, builds an array of curve header elements, and takes
 * the first and last time stamps and the sensor and file metadata from the root element. Each
 * header's curvenindex attribute lists one 1-based byte offset per item type, and
 * loadDataFromIndex seeks to those offsets to rebuild an EchoShot. Setting CurrentIndex calls that
 * loader and caches the result in CurrentData. Open sets up the XML document, the header array and
 * the stream, all of which the loader uses, and Close releases the stream. AddShot, Create and
 * SaveAs write nothing and return false.
 */
using System.Collections;
using System.Xml;
using System.IO;
using System.Text;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System;


namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Leserklasse für IfA- und newsil-Echofiles
    /// </summary>
    public class EchoFileV1 : EchoFileBase
    {
        #region constructor
        public EchoFileV1()
            : base()
        {
        }
        #endregion

        #region properties

        /// <summary>
        /// erster Zeitpunkt
        /// </summary>
        public override double CurveTimeFirst
        {
            get
            {
                // Parsed in Open from the datedouble attribute of the first curve header; it stays
                // 0 until Open gets that far.
                return firstDate;
            }
        }

        /// <summary>
        /// letzter Zeitpunkt
        /// </summary>
        public override double CurveTimeLast
        {
            get
            {
                // Parsed in Open from the datedouble attribute of the header at lastIndex.
                return lastDate;
            }
        }

        /// <summary>
        /// Anzahl der Curves im file
        /// </summary>
        public override int Length
        {
            get
            {
                // lastIndex is the root's lastindex attribute minus one, so this returns that
                // attribute's value; for example, lastindex="10" gives lastIndex 9 and Length 10.
                // After a failed Open, lastIndex is 0 and this returns 1.
                return lastIndex+1;
            }
        }


        /// <summary>
        /// index des gerade angezeigten Datensatzes
        /// </summary>
        public override int CurrentIndex
        {
            get
            {
                return currentIndex;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected: with lastIndex 9, setting
                // -3 loads shot 0 and setting 15 loads shot 9.
                if (value < 0) value = 0;
                if (value > lastIndex) value = lastIndex;
                EchoShot esv = loadDataFromIndex(value);
                // A null result means there is no curve header at that slot; the previous index
                // and data then stay as they were.
                if (esv != null)
                {
                    currentData = esv;
                    currentIndex = value;
                }
            }
        }

        /// <summary>
        /// momenatan aktuelle Daten
        /// </summary>
        public override EchoShot CurrentData
        {
            get
            {
                return currentData;
            }
        }



        #endregion

        #region Methods

        /// <summary>
        /// nicht implementiert !
        /// </summary>
        /// <param name="timeVal"></param>
        /// <returns></returns>
        public override long GetIdxForTime(double timeVal)
        {
            // Returns 0 for any time value.
            return 0;
        }

        /// <summary>
        /// öffnen der Datei
        /// </summary>
        /// <returns>false, falls Fehler (bspw nicht gefunden) aufgetreten sind</returns>
        public override bool Open()
        {

            // The index file is looked up next to the data file, under the same base name with an
            // .xml extension.
            string xmlpath = Path.Combine(filepath, filename + ".xml");

            dom = new XmlDocument();
            // A missing index file fails before any parsing, and the localized text goes to
            // lastError.
            if (!File.Exists(xmlpath))
            {
                lastError = dictionary.Text("axel_sId_15", filename + ".xml");
                return false;
            }
            try
            {
                dom.Load(xmlpath);
            }
            catch (Exception ex)
            {
                // The first load failure is only logged. The file is then read again as text with
                // Encoding.Default and parsed from that string, so its bytes are decoded
                // differently from the encoding that XmlDocument.Load detects.
                Debug.WriteLine("(" + ex.Message + ")");
                FileStream fdom = File.OpenRead(xmlpath);
                StreamReader sr = new StreamReader(fdom, Encoding.Default);
                string sdom = sr.ReadToEnd();
                try
                {
                    dom.LoadXml(sdom);
                }
                catch(Exception e)
                {
                    Trace.WriteLine("Error " + e.Message, "EchoFileV1.Open()");
                    lastError = dictionary.Text("axel_sId_15", filename + ".xml");
                    return false;
                }
            }
            try
            {
                string fileExt = EchoCurveExt;
                // The data stream stays open after Open returns. loadDataFromIndex reads from it
                // and Close releases it.
                dataStream = new FileStream(Path.Combine(filepath, filename + fileExt), FileMode.Open, FileAccess.Read);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error " + ex.Message, "EchoFileV1.Open()");
                lastError = dictionary.Text("axel_sId_15", filename + fileext);
                return false;
            }

            // produce new index array
            // speeds up access to an index element :-)

            xeIdx = new XmlElement[dom.DocumentElement.ChildNodes.Count];
            // Slots are filled by child position: a curveheader that is the third child lands in
            // slot 2. A slot whose child has another name stays null, and GetIndexElement then
            // reports it as a missing shot.
            int i = 0;
            foreach (XmlElement elx in dom.DocumentElement.ChildNodes)
            {
                if (elx.Name == "curveheader")
                {
                    xeIdx[i] = elx;
                }
                i++;
            }


            // The first slot must hold a curve header. Otherwise the file counts as empty, Open
            // fails and lastIndex is reset to 0.
            XmlElement xe = GetIndexElement(0);
            if (xe == null)
            {
                Trace.WriteLine("empty file " + filename, "EchoFileV1.Open()");
                lastError = dictionary.Text("axel_sId_15", filename + fileext);
                lastIndex = 0;
                return false;
            }
            firstDate = DtmMethodsBase.DoubleParse(xe.GetAttribute("datedouble"));

            // The curve count comes from the root's lastindex attribute, not from the number of
            // children. The header at that last slot must exist, or Open fails.
            lastIndex = int.Parse(dom.DocumentElement.GetAttribute("lastindex")) - 1;

            xe = GetIndexElement(lastIndex);
            if (xe == null)
            {
                lastError = "invalid file " + filename;
                Trace.WriteLine("invalid file " + filename, "EchoFileV1.Open()");
                lastError = dictionary.Text("axel_sId_15", filename + fileext);
                lastIndex = 0;
                return false;
            }
            lastDate = DtmMethodsBase.DoubleParse(xe.GetAttribute("datedouble"));

            // Preloads shot 0 so that CurrentData can be used right after Open.
            currentData = loadDataFromIndex(0);
            currentIndex = 0;

            SensorInfo.DeviceName = dom.DocumentElement.GetAttribute("geraetename");
            SensorInfo.DeviceTypeNo = dom.DocumentElement.GetAttribute("device_type_id");
            SensorInfo.SerialNumber = dom.DocumentElement.GetAttribute("snr");
            SensorInfo.Tag = dom.DocumentElement.GetAttribute("sensortag");
            SensorInfo.Messgroesse = dom.DocumentElement.GetAttribute("messgroesse");
            UnitList lst = new UnitList("VVO2");
            int mgs = DtmMethodsBase.IntParse(SensorInfo.Messgroesse);

            // Min and max are parsed, printed again in the current culture, and any decimal comma
            // is turned into a point; a value that prints as 0,5 is stored as "0.5".
            SensorInfo.Min_abgleich = DtmMethodsBase.DoubleParse(dom.DocumentElement.GetAttribute("min_abgleich")).ToString().Replace(",", ".");
            SensorInfo.Max_abgleich = DtmMethodsBase.DoubleParse(dom.DocumentElement.GetAttribute("max_abgleich")).ToString().Replace(",", ".");
            SensorInfo.Spg_offset = dom.DocumentElement.GetAttribute("spg_offset");
            // GetAttribute returns an empty string for a missing attribute. In that case the
            // offset defaults to the text of 4/6, formatted in the current culture.
            if (SensorInfo.Spg_offset == "") 
            {
                SensorInfo.Spg_offset = ((double)4 / 6).ToString();
            }

            FileInfo.Comment = dom.DocumentElement.GetAttribute("comment");
            FileInfo.DateStr = dom.DocumentElement.GetAttribute("filedate");

            // Files without device_type_id get a type number built from the geraetetyp,
            // messprinzip and bustyp attributes, with a missing bustyp taken as "0". The
            // constructor receives them in the order geraetetyp, bustyp, messprinzip.
            if(SensorInfo.DeviceTypeNo=="")
            {
                string s1 = dom.DocumentElement.GetAttribute("geraetetyp");
                string s2 = dom.DocumentElement.GetAttribute("messprinzip");
                string s3 = dom.DocumentElement.GetAttribute("bustyp");
                if (s3 == "")
                    s3 = "0";
                ZalvarenSubDeviceId vdi = new ZalvarenSubDeviceId(s1,s3,s2);
                SensorInfo.DeviceTypeNo = vdi.SubId;
            }
            return true;
        }

        /// <summary>
        /// file schließen
        /// </summary>
        public override void Close()
        {

            // Only the data stream is released; the XML document and the header array stay in
            // memory.
            if (dataStream != null)
            {
                dataStream.Close();
            }
        }

        /// <summary>
        /// nicht implementiert
        /// </summary>
        /// <param name="shot"></param>
        /// <returns></returns>
        public override bool AddShot(EchoShot shot)
        {
            // Returns false for every shot; nothing is added.
            return false;
        }

        /// <summary>
        /// nicht implementiert
        /// </summary>
        /// <returns></returns>
        public override bool Create()
        {
            return false;
        }
        #endregion

        #region privat members
        private XmlDocument dom;		//XML - Dokument mit allen Informationen
        private double firstDate;		//Zeitpunkt der ersten Aufzeichnung	
        private double lastDate;		//Zeitpunkt der Letzten Aufzeichnung
        /// <summary>
        /// Holds the zero-based index of the last curve, which is the curve count minus one.
        /// </summary>
        private int lastIndex;				//Anzahl der Kurven in der Datei
        private int currentIndex;
        private FileStream dataStream;
        private EchoShot currentData;
        /// <summary>
        /// Has one slot per child of the root element, filled only for curveheader children. It is
        /// built in Open and read only through GetIndexElement.
        /// </summary>
        private XmlElement[] xeIdx;

        #endregion

        #region private Methods
        /// <summary>
        /// Returns null both for indexes past the array end and for slots whose child was not a
        /// curve header.
        /// </summary>
        private XmlElement GetIndexElement(int index)
        {
            if (index >= xeIdx.Length)
                return null;
            return xeIdx[index];
        }

        /// <summary>
        /// holt Elemente aus der Datei
        /// </summary>
        /// <param name="index">Index des Datenarrays</param>
        /// <param name="esiToLoad">Liste mit den zu lesenden Items; ist die Liste leer, dann werden alle Items ausgelesen</param>
        /// <returns>Array mit den Echodaten (kann null sein ! wenn ein Fehler bei der Konvertierung auftrat)</returns>
        protected override EchoShot loadDataFromIndex(int index, params EchoShot.EchoShotItems[] esiToLoad)
        {

            // Copies the requested item types into a list so that each loop position can be tested
            // with Contains; an empty list means every position matches.
            ArrayList ai = new ArrayList();
            ai.AddRange(esiToLoad);

            EchoShot esi = new EchoShot();
            try
            {
                // Calling Open here rebuilds dom, the header array and the stream before the
                // header lookup.
                if(!IsOpened())
                {
                    Open();
                }
                // The root's version attribute decides whether the curve units below are rescaled.
                string version = dom.DocumentElement.GetAttribute("version");
                XmlElement xe = GetIndexElement(index);
                if (xe == null)
                {
                    return null;
                }
                esi.DateValue = DtmMethodsBase.DoubleParse(xe.GetAttribute("datedouble"));
                esi.Index = index;
                string[] arri;
                // curvenindex holds one semicolon-separated offset per item type, in enum order,
                // so entry i belongs to item type i. Offsets are 1-based, and a value of 0 or less
                // marks an item that is not stored for this shot.
                arri = xe.GetAttribute("curvenindex").Split(';');
                EchoShotItem esitem;
                // Walks item types 0 to 38. Positions past the end of the offset list are skipped,
                // so a shorter list just leaves those items unset.
                for (int i = 0; i < 39; i++)
                {
                    if (ai.Count == 0 || ai.Contains((EchoShot.EchoShotItems)i))
                    {
                        if (i < arri.Length)
                        {
                            int pos = int.Parse(arri[i])-1;
                            if (pos < 0)
                                continue;

                            esitem = new EchoShotItem((EchoShot.EchoShotItems)i);


                            byte[] bytearr = new byte[5];
                            string sss = "";
                            // Each entry starts with five ASCII digits that give its total length,
                            // including those five bytes.
                            dataStream.Seek(pos, SeekOrigin.Begin);
                            dataStream.Read(bytearr, 0, 5); //Lesen der Länge des Dateneintrags
                            for (int k = 0; k < 5; k++)
                            {
                                sss += ((char)bytearr[k]).ToString();
                            }
                            // For example, a prefix of 00012 gives 7 payload bytes. Payloads under
                            // 2 bytes are skipped with a debug message, because the first payload
                            // byte is dropped below and nothing would remain.
                            int GesamtLaenge = DtmMethodsBase.IntParse(sss) - 5;
                            if (GesamtLaenge < 2)
                            {
                                Debug.Write("Fehler am index " + index + ", item " + i);
                                continue;
                            }
                            bytearr = new byte[GesamtLaenge];
                            char[] toc = new char[GesamtLaenge];
                            dataStream.Read(bytearr, 0, GesamtLaenge);

                            StringBuilder sb = new StringBuilder(GesamtLaenge);
                            // Each byte becomes the char with the same code, so bytes above 127
                            // map to Latin-1 characters instead of being decoded.
                            for (int k = 0; k < GesamtLaenge; k++)
                            {
                                toc[k] = (char)bytearr[k];
                            }
                            // The first payload character is left out; with 7 payload bytes, the
                            // item text is the last 6 characters.
                            sb.Append(toc,1, GesamtLaenge-1);
                            esitem.SerializedData = sb.ToString();
                            // The text is parsed as a curve for every item type, so that the curve
                            // cases below can change its fields and serialize it again.
                            EchoKurveData ekx = new EchoKurveData(esitem.SerializedData,1);
                            // set correct units
                            if (version == "0.91")
                            {
                                // For version 0.91, these curves are rescaled: a sampling rate of
                                // 200000 becomes 2 and a range end of 1500 becomes 1.5. The curve
                                // is then serialized again, with points as decimal separators.
                                switch (esitem.ItemType)
                                {
                                    case EchoShot.EchoShotItems.Echokurve:
                                    case EchoShot.EchoShotItems.Rohwertkurve:
                                    case EchoShot.EchoShotItems.Stoerechokurve:
                                    case EchoShot.EchoShotItems.log_Echokurve:
                                    case EchoShot.EchoShotItems.B_Leerprofil:
                                        ekx.Abtastrate = ekx.Abtastrate / 100000.0;
                                        ekx.BereichseingrenzungEnd = ekx.BereichseingrenzungEnd / 1000.0;
                                        esitem.SerializedData = ekx.Serialize().Replace(",", ".");
                                        break;
                                }
                            }
                            // The stored curve type is forced to match the item slot, and
                            // B_Leerprofil is typed as stoerecho. The text is serialized again
                            // only when the type actually changes.
                            switch (esitem.ItemType)
                            {
                                case EchoShot.EchoShotItems.Echokurve:
                                    if (ekx.CurveType != EchoKurveData.CurveTypes.echokurve)
                                    {
                                        ekx.CurveType = EchoKurveData.CurveTypes.echokurve;
                                        esitem.SerializedData = ekx.Serialize().Replace(",", ".");
                                    }
                                    break;
                                case EchoShot.EchoShotItems.Rohwertkurve:
                                    if (ekx.CurveType != EchoKurveData.CurveTypes.rohwerte)
                                    {
                                        ekx.CurveType = EchoKurveData.CurveTypes.rohwerte;
                                        esitem.SerializedData = ekx.Serialize().Replace(",", ".");
                                    }
                                    break;
                                case EchoShot.EchoShotItems.Stoerechokurve:
                                    if (ekx.CurveType != EchoKurveData.CurveTypes.stoerecho)
                                    {
                                        ekx.CurveType = EchoKurveData.CurveTypes.stoerecho;
                                        esitem.SerializedData = ekx.Serialize().Replace(",", ".");
                                    }
                                    break;
                                case EchoShot.EchoShotItems.log_Echokurve:
                                    if (ekx.CurveType != EchoKurveData.CurveTypes.logechokurve)
                                    {
                                        ekx.CurveType = EchoKurveData.CurveTypes.logechokurve;
                                        esitem.SerializedData = ekx.Serialize().Replace(",", ".");
                                    }
                                    break;
                                case EchoShot.EchoShotItems.B_Leerprofil:
                                    if (ekx.CurveType != EchoKurveData.CurveTypes.stoerecho)
                                    {
                                        ekx.CurveType = EchoKurveData.CurveTypes.stoerecho;
                                        esitem.SerializedData = ekx.Serialize().Replace(",", ".");
                                    }
                                    break;
                                case EchoShot.EchoShotItems.Dist_Status:
                                case EchoShot.EchoShotItems.Dist_Status_2:
                                    // A stored status of "3" becomes "0"; every other value,
                                    // including an empty one, becomes "1".
                                    esitem.SerializedData = (esitem.SerializedData == "3") ? "0" : "1";
                                    break;
                                case EchoShot.EchoShotItems.AufzeichnungsRaster:
                                    // The recording raster is set to "1" whatever the file holds.
                                    esitem.SerializedData = "1";
                                    break;
                                // These items keep their text as read.
                                case EchoShot.EchoShotItems.Echos: break;
                                case EchoShot.EchoShotItems.Stoerechos: break;
                                case EchoShot.EchoShotItems.Distanz: break;
                                case EchoShot.EchoShotItems.Echos_vermessen_id: break;
                                case EchoShot.EchoShotItems.Distanz_2: break;

                            }

                            // Each item is stored at its type's position in esi.Items.
                            esi.Items[i] = esitem;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //einige Daten sind evtl. gelesen worden; nichts tun
                string fehler = ex.Message;
            }
            // An exception while reading ends the loop, but the shot is still returned with
            // whatever items were filled before it. Null is returned only when the header slot is
            // missing.
            return esi;
        }
        #endregion

        #region save methods
        /// <summary>
        /// nicht impelmentiert
        /// </summary>
        /// <param name="sFilename"></param>
        /// <returns></returns>
        public override bool SaveAs(string sFilename)
        {
            // Only writes a trace message; no file is written.
            Trace.WriteLine("Dateim im EchoFileV1-Format können nicht gespeichert werden!");
            return false;
        }

        #endregion
        public override bool IsOpened()
        {
            bool erg = false;
            // The stream counts as open if it allows any of read, seek or write. A closed
            // FileStream reports false for all three, so after Close this returns false.
            erg |= dataStream.CanRead;
            erg |= dataStream.CanSeek;
            erg |= dataStream.CanWrite;
            return erg;
        }
   }
}
