/*
 * Models a recorded echo curve and the echoes found on it, and gives each a flat text form with
 * fields separated by semicolons. EchoKurveData is built either empty with a current UTC timestamp
 * or by parsing the 11-field string that its own Serialize writes, in the same field order. When
 * parsing, it also derives the total sampling value from a recording raster or from the curve
 * span. EchoDataElement writes ten integer fields per echo and reads them back from a shared split
 * array, advancing an index held by the caller so several echoes can be read one after another.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	[Serializable()]
	public class EchoKurveData
	{
		#region interne Definitionen
		private string version;
		private CurveTypes curveType;
		private double date;
		private CurveStates status;
		private int errorStatus;
		/// <summary>
		/// Not part of the serialized string; the parsing constructors recompute it every time from
		/// abtastrate and either the raster argument or the curve span.
		/// </summary>
		private double abtastrateGesamt;
		private double bereichseingrenzungStart;
		private double bereichseingrenzungEnd;
		private double abtastrate;
		private short[] curveData;
		private short[] curveDataWide;
		private double endStoerechospeicher;

		#region Enums

		/// <summary>
		/// These numeric values are what Serialize writes and what the parsing constructors cast
		/// back, so renumbering a member changes the meaning of stored strings; a parsed number
		/// outside these values is still cast and kept as an unnamed enum value.
		/// </summary>
		public enum CurveTypes
		{
			rohwerte = 0,
			echokurve = 1,
			stoerecho = 2,
			logechokurve = 3
		}

		public enum CurveStates
		{
			empty = 0,
			valid = 1,
			error = 2
		}
		#endregion
		#endregion

		/// <summary>
		/// Konstruktor
		/// </summary>
		public EchoKurveData()
		{
			curveType = CurveTypes.echokurve;
			status = CurveStates.empty;
			version = "1";
			try
			{
				// Stored as an OLE Automation date in UTC; if the conversion throws, the fallback
				// value 1 is kept instead.
				date = DateTime.Now.ToUniversalTime().ToOADate();
			}
			catch
			{
				date = 1;
			}
			errorStatus = 0;
			abtastrateGesamt = 0;
			bereichseingrenzungStart = 0;
			bereichseingrenzungEnd = 0;
			abtastrate = 0;
			// Empty arrays rather than null give a fresh object a curve of zero points.
			curveData = new short[0];
			curveDataWide = new short[0];
			endStoerechospeicher = 0;
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="curveType"></param>
		public EchoKurveData(CurveTypes curveType)
		{
			status = CurveStates.empty;
			version = "1";
			try
			{
				// Like the parameterless constructor, this one stores UTC.
				date = DateTime.Now.ToUniversalTime().ToOADate();
			}
			catch
			{
				date = 1;
			}
			errorStatus = 0;
			abtastrateGesamt = 0;
			bereichseingrenzungStart = 0;
			bereichseingrenzungEnd = 0;
			abtastrate = 0;
			curveData = new short[0];
			curveDataWide = new short[0];
			endStoerechospeicher = 0;

			this.curveType = curveType;
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="data"></param>
		public EchoKurveData(string data, int aufzeichnungsraster)
		{
			// Expects the layout written by Serialize at indexes 0 to 10: version, curve type,
			// status, error status, date, abtastrate, range start, range end, curveData as hex,
			// curveDataWide as hex, endStoerechospeicher.
			string[] arrString = data.Split(new[] { ';' });

			// At least 11 fields are required. With fewer, only status is set to empty; version
			// and both curve arrays stay null, unlike the parameterless constructor, which fills
			// them with "1" and empty arrays.
			if (arrString.Length > 10)
			{
				version = arrString[0];
				curveType = (CurveTypes)DtmMethodsBase.IntParse(arrString[1]);
				status = (CurveStates)DtmMethodsBase.IntParse(arrString[2]);
				errorStatus = DtmMethodsBase.IntParse(arrString[3]);
				date = DtmMethodsBase.DoubleParse(arrString[4]);
				abtastrate = DtmMethodsBase.DoubleParse(arrString[5]);
				bereichseingrenzungStart = DtmMethodsBase.DoubleParse(arrString[6]);
				bereichseingrenzungEnd = DtmMethodsBase.DoubleParse(arrString[7]);
				curveData = ShortArray.HexToShort(arrString[8]);
				curveDataWide = ShortArray.HexToShort(arrString[9]);
				endStoerechospeicher = DtmMethodsBase.DoubleParse(arrString[10]);

				// A positive raster gives the total directly, e.g. abtastrate 2.5 and raster 4
				// give 10. Otherwise the point spacing (end - start) / (points - 1) is divided by
				// abtastrate and rounded by adding 0.5 before the int cast. For example, start 0,
				// end 1000, 101 points and abtastrate 2.5 give 10 / 2.5 = 4; 4.5 truncates to 4,
				// so the total is 10.
				if (aufzeichnungsraster > 0)
				{
					abtastrateGesamt = abtastrate * aufzeichnungsraster;
				}
				else
				{
					//ANHAND DER ECHOCURVE BERECHNEN
					abtastrateGesamt = abtastrate * (int)(
																			((bereichseingrenzungEnd - bereichseingrenzungStart) / (curveData.Length - 1) / abtastrate)
																			+ 0.5);
				}
			}
			else
				status = CurveStates.empty;
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="data"></param>
		public EchoKurveData(string data, int aufzeichnungsraster, CurveTypes Type)
		{
			// Parses exactly like the two-argument constructor; only the curve type is handled
			// differently.
			string[] arrString = data.Split(new[] { ';' });

			if (arrString.Length > 10)
			{
				version = arrString[0];
				curveType = (CurveTypes)DtmMethodsBase.IntParse(arrString[1]);
				// After this check curveType always equals Type; the value read from field 1 only
				// decides whether the assignment runs.
				if (Type != curveType)
				{
					curveType = Type;
				}

				status = (CurveStates)DtmMethodsBase.IntParse(arrString[2]);
				errorStatus = DtmMethodsBase.IntParse(arrString[3]);
				date = DtmMethodsBase.DoubleParse(arrString[4]);
				abtastrate = DtmMethodsBase.DoubleParse(arrString[5]);
				bereichseingrenzungStart = DtmMethodsBase.DoubleParse(arrString[6]);
				bereichseingrenzungEnd = DtmMethodsBase.DoubleParse(arrString[7]);
				curveData = ShortArray.HexToShort(arrString[8]);
				curveDataWide = ShortArray.HexToShort(arrString[9]);
				endStoerechospeicher = DtmMethodsBase.DoubleParse(arrString[10]);

				if (aufzeichnungsraster > 0)
				{
					abtastrateGesamt = abtastrate * aufzeichnungsraster;
				}
				else
				{
					//ANHAND DER ECHOCURVE BERECHNEN
					abtastrateGesamt = abtastrate * (int)(
																			((bereichseingrenzungEnd - bereichseingrenzungStart) / (curveData.Length - 1) / abtastrate)
																			+ 0.5);
				}
			}
			else
				status = CurveStates.empty;
		}

		public String Version
		{
			get { return version; }
			set { version = value; }
		}

		public CurveTypes CurveType
		{
			get { return curveType; }
			set { curveType = value; }
		}

		public double Date
		{
			get { return date; }
			set { date = value; }
		}

		public CurveStates Status
		{
			get { return status; }
			set { status = value; }
		}

		public int ErrorStatus
		{
			get { return errorStatus; }
			set { errorStatus = value; }
		}

		public double AbtastrateGesamt
		{
			get { return abtastrateGesamt; }
			set { abtastrateGesamt = value; }
		}

		public double BereichseingrenzungStart
		{
			get { return bereichseingrenzungStart; }
			set { bereichseingrenzungStart = value; }
		}

		public double BereichseingrenzungEnd
		{
			get { return bereichseingrenzungEnd; }
			set { bereichseingrenzungEnd = value; }
		}

		public double Abtastrate
		{
			get { return abtastrate; }
			set { abtastrate = value; }
		}

		public short[] CurveData
		{
			get { return curveData; }
			set { curveData = value; }
		}

		public short[] CurveDataWide
		{
			get { return curveDataWide; }
			set { curveDataWide = value; }
		}

		public double EndStoerechospeicher
		{
			get { return endStoerechospeicher; }
			set { endStoerechospeicher = value; }
		}

		public string Serialize()
		{
			// The output has exactly 11 fields in the order the parsing constructors read them.
			// abtastrateGesamt is left out because parsing recomputes it, and a null version
			// concatenates as an empty first field.
			string strKurve = "";
			try
			{
				strKurve = strKurve + version + ";";
				strKurve = strKurve + ((int)curveType).ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
				strKurve = strKurve + ((int)status).ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
				strKurve = strKurve + errorStatus.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
				// Doubles use invariant culture, so the decimal separator is always '.', which
				// cannot clash with the ';' field separator and reads back the same under any
				// locale.
				strKurve = strKurve + date.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
				strKurve = strKurve + abtastrate.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
				strKurve = strKurve + bereichseingrenzungStart.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
				strKurve = strKurve + bereichseingrenzungEnd.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
				strKurve = strKurve + ShortArray.ShortToHex(curveData) + ";";
				strKurve = strKurve + ShortArray.ShortToHex(curveDataWide) + ";";
				strKurve += endStoerechospeicher.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			catch
			{
				// Any exception yields an empty string rather than a partial one. Passed back to a
				// parsing constructor, that string splits into a single field and produces a curve
				// with empty status.
				strKurve = "";
			}

			return strKurve;
		}

	}

	[Serializable()]
	public class EchoDataElement
	{

		public EchoDataElement()
		{
			idNr = 0;
			ort = 0;
			ortKorr = 0;
			anfang = 0;
			laenge = 0;
			ampNorm = 0;
			ampStc = 0;
			nutz = 0;
			relAmplitude = 0;
			schwellwert = 0;
			stoer = 0;
		}

		#region PublicProperties

		// Properties
		/// <summary>
		/// ID über das ein Echo im Messrohr eindeutig erkannt werden kann.
		/// </summary>
		public int IdNr
		{
			get { return idNr; }
			set { idNr = value; }
		}

		public double Ort
		{
			get { return ort; }
			set { ort = value; }
		}

		/// <summary>
		/// Ortskorrektur des Echos IN Tics relativ zum Ersteintrag in der Liste
		/// Erstechoeinträge haben den Wert 0 alle nachfolgenden Einträge haben Werte > 0
		/// </summary>
		public int OrtKorr
		{
			get { return ortKorr; }
			set { ortKorr = value; }
		}

		/// <summary>
		/// Anfang des Echos in Tics
		/// </summary>
		public int Anfang
		{
			get { return anfang; }
			set { anfang = value; }
		}

		/// <summary>
		/// Länge des Echos in Tics
		/// </summary>
		public int Laenge
		{
			get { return laenge; }
			set { laenge = value; }
		}

		/// <summary>
		/// Maximum des Echos in digit'
		/// </summary>
		public int AmpNorm
		{
			get { return ampNorm; }
			set { ampNorm = value; }
		}

		/// <summary>
		/// Maximum des Echos nach entfernung des STC in 'digit
		/// </summary>
		public int AmpStc
		{
			get { return ampStc; }
			set { ampStc = value; }
		}

		/// <summary>
		/// Maximum des Echos in digit'
		/// </summary>
		public int Nutz
		{
			get { return nutz; }
			set { nutz = value; }
		}

		/// <summary>
		/// Ampliude Rel.
		/// </summary>
		public int RelAmplitude
		{
			get { return relAmplitude; }
			set { relAmplitude = value; }
		}

		/// <summary>
		/// Schwellwert Hüllkurve dieses Echos inerhalb der Störechomaske
		/// </summary>
		public int Schwellwert
		{
			get { return schwellwert; }
			set { schwellwert = value; }
		}

		/// <summary>
		/// Störecho = 1.
		/// </summary>
		public int Stoer
		{
			get { return stoer; }
			set { stoer = value; }
		}

		#endregion PublicProperties

		public string Serialize()
		{
			string strRet = "";

			// Each of the ten fields is followed by ';', including the last, so several echoes can
			// be concatenated and split together. Ort is not written and does not survive a round
			// trip.
			strRet = strRet + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", IdNr) + ";";
			strRet = strRet + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", OrtKorr) + ";";
			strRet = strRet + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", AmpNorm) + ";";
			strRet = strRet + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", AmpStc) + ";";
			strRet = strRet + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", Anfang) + ";";
			strRet = strRet + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", Laenge) + ";";
			strRet = strRet + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", Nutz) + ";";
			strRet = strRet + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", Stoer) + ";";
			strRet = strRet + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", RelAmplitude) + ";";
			strRet = strRet + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", Schwellwert) + ";";

			return strRet;
		}

		/// <summary>
		/// Deserialize
		/// </summary>
		/// <param name="s"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public static EchoDataElement DeSerialize(string[] s, ref int index)
		{
			EchoDataElement echo = new EchoDataElement();

			// Ten fields must be available from index onward. For example, with 25 entries, index
			// 10 reads entries 10 to 19 and leaves index at 20; a further call then returns null
			// because 25 < 30, and on null the index stays unchanged.
			if (s.Length < 10 + index)
				return null;

			// The field order here must match Serialize: IdNr, OrtKorr, AmpNorm, AmpStc, Anfang,
			// Laenge, Nutz, Stoer, RelAmplitude, Schwellwert.
			echo.IdNr = DtmMethodsBase.IntParse(s[index]);
			echo.OrtKorr = DtmMethodsBase.IntParse(s[1 + index]);
			echo.AmpNorm = DtmMethodsBase.IntParse(s[2 + index]);
			echo.AmpStc = DtmMethodsBase.IntParse(s[3 + index]);
			echo.Anfang = DtmMethodsBase.IntParse(s[4 + index]);
			echo.Laenge = DtmMethodsBase.IntParse(s[5 + index]);
			echo.Nutz = DtmMethodsBase.IntParse(s[6 + index]);
			echo.Stoer = DtmMethodsBase.IntParse(s[7 + index]);
			echo.RelAmplitude = DtmMethodsBase.IntParse(s[8 + index]);
			echo.Schwellwert = DtmMethodsBase.IntParse(s[9 + index]);

			// Advancing the caller's index by ref lets the next call start at the first field of
			// the next echo.
			index = index + 10;

			return echo;
		}

		#region internevariablen
		private int idNr;
		/// <summary>
		/// Kept in memory only; neither Serialize nor DeSerialize touches it, so a deserialized
		/// echo has Ort 0.
		/// </summary>
		private double ort;
		private int ortKorr;
		private int anfang;
		private int laenge;
		private int ampNorm;
		private int ampStc;
		private int nutz;
		private int relAmplitude;
		private int schwellwert;
		private int stoer;

		#endregion internevariablen
	}
}
