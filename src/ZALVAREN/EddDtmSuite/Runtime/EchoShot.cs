/*
 * Holds one recorded echo measurement as a date, an index and a fixed array of 41 text items, one
 * slot per EchoShotItems value below last. The items travel as one '#'-separated string: the date
 * comes first, then every slot in enum order, so a slot's position in the string is its enum
 * number plus one. That string is either stored in a binary stream record that begins with the
 * offset of the following record, or used directly as text. XmlSerializer offers a third form.
 * GetItemData turns a slot's text back into a typed object and falls back to per-item defaults
 * when the slot is empty.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Diagnostics;
using System.Globalization;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Datensatzklasse mit Datei-I/O-Methoden
    /// </summary>
    [Serializable]
    public class EchoShot
    {
        /// <summary>
        /// The numeric values are slot indices into Items and field positions in the serialized
        /// string. New members may only be added just before last; inserting or reordering would
        /// make stored strings map to the wrong slots. GetItemData and the binary Serialize also
        /// refer to some members by number (15, 28, 38).
        /// </summary>
        public enum EchoShotItems : int
        { 
			Echokurve, 
			Echos, 
			Rohwertkurve,
			Stoerechokurve,
			Stoerechos, 
			Distanz, 
			Dist_Status,
			Echo_vermessen,
			MB_Ende, 
			ST_Ende, 
			St_Steigung_a,
			St_Steigung_e, 
			log_Echokurve,
			Echos_vermessen_id, 
			B_Leerprofil, 
			AufzeichnungsRaster,
			Distanz_2,
			Dist_Status_2,
			Echo_vermessen_2,
			Echos_vermessen_2_id,
			DetectionCurveP3,
			EchoCurveP3,
			RawCurveP3,
			EchosP3,
			FalseSignalCurveP3,
            VesselHeight_MeasureEnd,
			FalseSignalsP3,
			AdditionalInformationEchoCurve,
            EchoCurveComparisonP3,
			OverfillingDetectionDataP3,
			Percent,
            AbgleichInfoP2,
            RawCurveP3Volt,
            BaselineCurveP3Volt,
            DifferenceBaselineCurveP3Volt,
            DetectionCurveDataFlexP3,
            AdditionalInformationEchoCurveFlexP3,
            SilFunctionTestData,
            SilFunctionTestCurve,
            Messbereich,
            Pon_Verz,
            /// <summary>
            /// last counts the members before it (41) and sizes Items and every serialize and
            /// deserialize loop.
            /// </summary>
            last
        }

        // Liste mit Datenelementen
        [XmlArrayItem(typeof(EchoShotItem))]
        public EchoShotItem[] Items;

        public double Min_Abgleich = 0;    // für die Abbildunggrößenberechnung 
        public double Max_Abgleich = 0;     // für die Abbildunggrößenberechnung P3
        public double MB_Start = -1.1;      // für die P2 Fassgrößen. MB_Start ist nicht binär abgelegt, wird bei der P2 aus Serial.4 berechnet. 
        public bool Error = false;         // Fehler falls die Echodatei nicht im korrekten Format vorliegt.
        
        /// <summary>
        /// Holds an OLE Automation date value, which DateStr converts with DateTime.FromOADate.
        /// </summary>
        private double date;
        /// <summary>
        /// Zeitpunkt der Aufzeichnung
        /// </summary>
        [XmlAttribute()]
        public double DateValue
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Zeitpunkt als String weden
        /// </summary>
        [XmlIgnore()]
        public string DateStr
        {
            get 
            {
                string s = "";
                try
                {
                    // Dates up to 1969-01-01 give an empty string, so the unset value 0
                    // (1899-12-30 as an OA date) shows nothing.
                    if (date > new DateTime(1969, 01, 01).ToOADate())
                    {
                        DateTime t = DateTime.FromOADate(date);
                        // FromOADate yields an unspecified kind, which ToLocalTime treats as UTC,
                        // so the stored value is read as UTC time.
                        t = t.ToLocalTime();
                        s = t.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // A conversion error is not rethrown; its message becomes the returned text.
                    s = ex.Message;
                    Debug.WriteLine("EchoShot::DateStr Error " + ex.Message);
                }
                return s; 
            }
        }

        private Int32 index;
        /// <summary>
        /// Datensatz-Nummer
        /// </summary>
        [XmlAttribute()]
        public Int32 Index
        {
            get { return index; }
            set { index = value; }
        }
        /// <summary>
        /// Liefert Nutzdaten von bestimmten Element
        /// </summary>
        /// <param name="ItemNr">Nummer des Elements</param>
        /// <returns>Nutzdaten object</returns>
        public object GetItemData(Int32 ItemNr)
        {
            object data = null;
            // ItemNr must lie in 0..40; any other value throws IndexOutOfRangeException before any
            // default applies.
            EchoShotItem item = Items[ItemNr];
            if (item != null)
            {
                string sData = item.SerializedData;
                int anzSignals = 1;
                // Item 15 is AufzeichnungsRaster; its double value, truncated to int, gives the
                // signal count for the multi-signal curves, e.g. 2.0 gives 2.
                if (ItemNr != 15)
                { //vermeidet rekursive Aufrufe
                    object o = GetItemData(15);
                    if (o != null) anzSignals = (int)(double)o;
                }
                if (!string.IsNullOrEmpty(sData))
                {
                    // Parsing follows the item's own ItemType, while the default switch below
                    // follows ItemNr. Items with no case in either switch, such as Messbereich and
                    // Pon_Verz, return null even when they hold text.
                    switch (item.ItemType)
                    {
                        case EchoShotItems.Stoerechokurve:
                        case EchoShotItems.B_Leerprofil:
                            // Stoerechokurve and B_Leerprofil always parse with one signal, unlike
                            // Echokurve and Rohwertkurve, which use the count from item 15.
                            data = new EchoKurveData(sData, 1);
                            break;
                        case EchoShotItems.Echokurve:
                        case EchoShotItems.Rohwertkurve:
                            data = new EchoKurveData(sData, anzSignals);
                            break;
                        case EchoShotItems.log_Echokurve:
                            data = new EchoKurveData(sData, anzSignals, EchoKurveData.CurveTypes.logechokurve);
                            break;
                        case EchoShotItems.Stoerechos:
                        case EchoShotItems.Echos:
                            data = EchodatenType.DeSerialize(sData);
                            break;
                        case EchoShotItems.Distanz:
                        case EchoShotItems.St_Steigung_a:
                        case EchoShotItems.St_Steigung_e:
                        case EchoShotItems.AufzeichnungsRaster:
                        case EchoShotItems.MB_Ende:
                        case EchoShotItems.ST_Ende:
                        case EchoShotItems.Distanz_2:
                        case EchoShotItems.VesselHeight_MeasureEnd:
                        case EchoShotItems.Percent:
                            {
                                Double d = DtmMethodsBase.DoubleParse(sData);
                                data = d;
                                break;
                            }
                        case EchoShotItems.Echos_vermessen_id:
                        case EchoShotItems.Dist_Status:
                        case EchoShotItems.Echo_vermessen:
                        case EchoShotItems.Echos_vermessen_2_id:
                        case EchoShotItems.Dist_Status_2:
                        case EchoShotItems.Echo_vermessen_2:
                            {
                                if (sData == "")
                                    sData = "0";
                                // The text is parsed as a double and truncated toward zero, so
                                // "3.7" gives 3.
                                int dd = (int)DtmMethodsBase.DoubleParse(sData);
                                data = dd;
                                break;
                            }
                        case EchoShotItems.DetectionCurveP3:
                        case EchoShotItems.EchoCurveP3:
                        case EchoShotItems.RawCurveP3:
                        case EchoShotItems.FalseSignalCurveP3:
                        case EchoShotItems.EchoCurveComparisonP3:
						case EchoShotItems.RawCurveP3Volt:
                        case EchoShotItems.BaselineCurveP3Volt:
                        case EchoShotItems.DifferenceBaselineCurveP3Volt:
							{
								data = new CurveDataP3(sData);
								break;
							}
						case EchoShotItems.EchosP3:
							{
								data = EchosDataP3.DeSerialize(sData);
								break;
							}
						case EchoShotItems.FalseSignalsP3:
							{
								data = FalseSignalsDataP3.DeSerialize(sData);
								break;
							}
						case EchoShotItems.AdditionalInformationEchoCurve:
							{
								data = AdditionalInformationEchoCurveP3.DeSerialize(sData);
								break;
							}
						case EchoShotItems.OverfillingDetectionDataP3:
							{
								data = new OverfillingDetectionDataP3(sData);
								break;
							}
                        case EchoShotItems.DetectionCurveDataFlexP3:
                            {
                                data = new DetectionCurveDataFlexP3(sData);
								break;
							}
                        case EchoShotItems.AdditionalInformationEchoCurveFlexP3:
                            {
                                data = AdditionalInformationEchoCurveP3Flex.DeSerialize(sData);
								break;
							}
                        case EchoShotItems.AbgleichInfoP2:
                            {
                                data = AbgleichInformationen.DeSerialize(sData);
								break;
							}
                        case EchoShotItems.SilFunctionTestCurve:
                            {
								// SilFunctionTestCurve shares the CurveDataP3 text format with the
								// P3 curves above.
								data = new CurveDataP3(sData);
                                break;
                            }
						case EchoShotItems.SilFunctionTestData:
							{
								data = new SilFunctionTestData(sData);
								break;
							}
					}
                }
            }

			// if we have no data, use default value
			if (data == null)
			{
				// Defaults are chosen by the requested slot number. Distance-like numbers give
				// 0.0, Percent gives NaN, ids and measured-echo numbers give 0, both Dist_Status
				// items give 1, and curve and echo items stay null.
				switch ((EchoShotItems)ItemNr)
				{
					case EchoShotItems.Rohwertkurve:
					case EchoShotItems.Stoerechokurve:
					case EchoShotItems.B_Leerprofil:
					case EchoShotItems.Echokurve:
					case EchoShotItems.log_Echokurve:
						data = null;
						break;

					case EchoShotItems.Stoerechos:
					case EchoShotItems.Echos:
						data = null;
						break;

					case EchoShotItems.Distanz:
					case EchoShotItems.MB_Ende:
					case EchoShotItems.ST_Ende:
					case EchoShotItems.St_Steigung_a:
					case EchoShotItems.St_Steigung_e:
					case EchoShotItems.AufzeichnungsRaster:
					case EchoShotItems.Distanz_2:
					case EchoShotItems.VesselHeight_MeasureEnd:
						{
							Double d = 0.0;
							data = d;
							break;
						}
                    case EchoShotItems.Percent:
                        {
                            Double d = Double.NaN;
							data = d;
							break;
						}
					case EchoShotItems.Echo_vermessen:
					case EchoShotItems.Echos_vermessen_id:
					case EchoShotItems.Echo_vermessen_2:
					case EchoShotItems.Echos_vermessen_2_id:
						int dd = 0;
						data = dd;
						break;
					case EchoShotItems.Dist_Status:
					case EchoShotItems.Dist_Status_2:
						int ddd = 1;
						data = ddd;
						break;

					case EchoShotItems.DetectionCurveP3:
					case EchoShotItems.EchoCurveP3:
					case EchoShotItems.RawCurveP3:
					case EchoShotItems.EchosP3:
					case EchoShotItems.FalseSignalCurveP3:
					case EchoShotItems.FalseSignalsP3:
					case EchoShotItems.AdditionalInformationEchoCurve:
                    case EchoShotItems.EchoCurveComparisonP3:
						case EchoShotItems.OverfillingDetectionDataP3:
						case EchoShotItems.RawCurveP3Volt:
						case EchoShotItems.BaselineCurveP3Volt:
						case EchoShotItems.DifferenceBaselineCurveP3Volt:
							data = null;
						break;
                    case EchoShotItems.DetectionCurveDataFlexP3:
                    case EchoShotItems.AdditionalInformationEchoCurveFlexP3:
                        data = null;
                        break;
                    case EchoShotItems.AbgleichInfoP2:
                            data = null;
                        break;
				}
			}
			return data;
        }
        /// <summary>
        /// Serialisierung des Datensatzes in binäre Datei
        /// </summary>
        
        public bool Serialize(Stream stm, ref long nextPosition)
        {
            // The invariant culture keeps '.' as the decimal separator in the date, e.g. 45000.5,
            // whatever the current locale.
            string sShot = date.ToString(CultureInfo.InvariantCulture) + "#";

            for (int i = 0; i < (int)EchoShotItems.last; i++)
            {
                // Slots 28 (EchoCurveComparisonP3) and 38 (SilFunctionTestCurve) are written as
                // empty fields here, unlike in the text Serialize. Every slot still adds one '#',
                // so field positions stay aligned. SerializedData must not contain '#', or all
                // later fields would shift.
                if (Items[i] != null && i != 28 && i != 38)
                {
                    sShot += Items[i].SerializedData + "#";
                }
                else
                    sShot += "#";
            }

            // Position von davorliegendem Datensatz auffrischen (im Header des Datensatzes steht Position des Folgedatensatzes)
            long curPosition = nextPosition;

            // The record layout is an Int64 offset of the following record, an Int32 index, then
            // the shot string with BinaryWriter's 7-bit length prefix. The first Int64 is only a
            // placeholder at this point.
            stm.Seek(nextPosition, SeekOrigin.Begin);
            // The writer is not disposed, so the caller's stream stays open after the method
            // returns.
            BinaryWriter bw = new BinaryWriter(stm);
            bw.Write(nextPosition);
            bw.Write(index);
            bw.Write(sShot);

            // Position f. Folgedaten merken
            nextPosition = stm.Position;

            // Position in Stream an Startposition des Datensatz zurücksetzen und merken
            stm.Seek(curPosition, SeekOrigin.Begin);
            // Overwrites the placeholder with the record's end offset, which is also handed back
            // through nextPosition for the next call. For example, a record at 100 with a 200-byte
            // string (2-byte prefix) ends at 100+8+4+2+200 = 314, so 314 is stored at 100. The
            // stream is then left just after that Int64, not at the record's end.
            bw.Write(nextPosition);

            return true;
        }
        /// <summary>
        /// Deserialisierung des Datensatzes von binärer Datei
        /// </summary>
        public bool DeSerialize(Stream stm, Int64 position, params EchoShotItems[] esiToLoad)
        {
            // An empty esiToLoad means every slot is loaded. Otherwise only the listed slots are
            // replaced, and all other slots keep their current objects.
            ArrayList esiToLoad1 = new ArrayList();
            esiToLoad1.AddRange (esiToLoad);

            if (stm == null) return false;
            if (!stm.CanRead) return false;

            stm.Seek(position, SeekOrigin.Begin);

            BinaryReader br = new BinaryReader(stm);
            // Reading the stored offset moves the reader on to the index; the offset itself is not
            // used here.
            Int64 nextPos = br.ReadInt64();
            index = br.ReadInt32();

            string sShot = br.ReadString();
            // Splitting a full record yields 43 parts: the date, 41 slots and an empty tail after
            // the last '#'. Part i+1 belongs to slot i.
            string[] strParts = sShot.Split('#');
            date = DtmMethodsBase.DoubleParse(strParts[0]);
            for (int i = 0; i < (int)EchoShotItems.last; i++)
            {
                if (esiToLoad1.Count == 0 || esiToLoad1.Contains((EchoShotItems)i))
                {
                    // A string with fewer parts leaves the remaining slots unchanged instead of
                    // failing.
                    if (i + 1 < strParts.Length)
                    {
                        EchoShotItem itm = new EchoShotItem((EchoShotItems)i, strParts[i + 1]);
                        Items[i] = itm;
                    }
                }
            }

            return true;

        }
        /// <summary>
        /// Serialize it to a Xml-String
        /// </summary>
        /// <returns></returns>
        public string SerializeXml()
        {
            // XmlSerializer writes the public fields and the attribute-marked properties. DateStr
            // is skipped because of XmlIgnore, and Items is written as EchoShotItem elements.
            System.Xml.Serialization.XmlSerializer ser = new XmlSerializer(typeof(EchoShot));
            StringWriter sw = new StringWriter();
            ser.Serialize(sw, this);
            return sw.ToString();
        }
        /// <summary>
        /// Object von Xml-String deserialisieren
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static EchoShot DeSerializeXml(string content)
        {
            XmlSerializer ser = new XmlSerializer(typeof(EchoShot));
            StringReader sr = new StringReader(content);

            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are rejected and no resolver is set, so the reader fetches no external
            // resources while parsing.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;

            EchoShot obj;
            using (XmlReader xr = XmlReader.Create(sr, settings))
            {
                // Malformed XML or a root element that does not match EchoShot surfaces as
                // InvalidOperationException from Deserialize.
                obj = (EchoShot)ser.Deserialize(xr);
            }

            return obj;
        }
        /// <summary>
        /// Serialisierung des Datensatzes in Textdarstellung
        /// </summary>
        public string Serialize()
        {
            string sShot = date.ToString(CultureInfo.InvariantCulture) + "#";

            for (int i = 0; i < (int)EchoShotItems.last; i++)
            {
                // Unlike the binary Serialize, slots 28 and 38 keep their content here.
                if (Items[i] != null)
                {
                    sShot += Items[i].SerializedData + "#";
                }
                else
                    sShot += "#";
            }

            return sShot;
        }
        /// <summary>
        /// Deserialisierung des Datensatzes von Textdarstellung
        /// </summary>
        public bool DeSerialize(string sShot, params EchoShotItems[] esiToLoad)
        {
            ArrayList esiToLoad1 = new ArrayList();
            esiToLoad1.AddRange(esiToLoad);

            // Only null and empty text are rejected. Any other string gives true, even one that
            // holds nothing but a date.
            if (sShot == null) return false;
            if (sShot == "") return false;

            // Datenstring parsen
            string[] strParts = sShot.Split('#');
            date = DtmMethodsBase.DoubleParse(strParts[0]);
            for (int i = 0; i < (int)EchoShotItems.last; i++)
            {
                if (esiToLoad1.Count == 0 || esiToLoad1.Contains((EchoShotItems)i))
                {
                    if (i + 1 < strParts.Length)
                    {
                        EchoShotItem itm = new EchoShotItem((EchoShotItems)i, strParts[i + 1]);
                        Items[i] = itm;
                    }
                }
            }

            return true;

        }

		// Konstruktoren
		public EchoShot()
		{
		    // All 41 slots start as null, which GetItemData maps to its defaults and both
		    // Serialize methods write as empty fields.
		    Items = new EchoShotItem[(int)EchoShotItems.last];
		}
    }
}
