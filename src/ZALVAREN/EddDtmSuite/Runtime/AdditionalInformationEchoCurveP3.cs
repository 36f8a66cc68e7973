/*
 * Holds measurement and curve data and turns it into semicolon-separated text and back. Each class
 * pairs a Serialize method with either a static DeSerialize or a constructor that takes a string,
 * and both sides must use the same field order, because values are matched only by their position.
 * Numbers are written with the invariant culture, so a decimal point is always '.', and are read
 * back through the DtmMethodsBase parse helpers. Serialize ends every field with ';', so splitting
 * N written fields on ';' gives N+1 elements, the last one empty. Later optional fields are
 * detected by checking how many split elements there are.
 */
using System;
using System.Globalization;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Twelve echo-curve values with a fixed position in the text form: eleven required fields and
	/// a twelfth, AddRange, that may be missing.
	/// </summary>
	[Serializable]
	public class AdditionalInformationEchoCurveP3
	{
        public double Referenceposition;
        public double ReferenceMaxPosition;
        public double MinAdjustment;
        public double MaxAdjustment;
        public double VesselHeight;
        public int    LevelEchoId;
        public int    LevelEchoStatus;
        public double FocusRangeStart;
        public double FocusRangeEnd;
        public double Distance;
        public int    DistanceStatus;
        public double AddRange;

        /// <summary>
        /// Builds the text by appending each field and a ';' in declaration order. Doubles use
        /// "0.###", so they are rounded to at most three decimals and trailing zeros are dropped:
        /// 1.23456 becomes "1.235" and 2.0 becomes "2". Integers use "0". The result has twelve
        /// fields, so splitting it gives thirteen elements.
        /// </summary>
        public string Serialize()
        {
            string sRet = "";

            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Referenceposition) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", ReferenceMaxPosition) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", MinAdjustment) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", MaxAdjustment) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", VesselHeight) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0}", LevelEchoId) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0}", LevelEchoStatus) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", FocusRangeStart) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", FocusRangeEnd) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", Distance) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0}", DistanceStatus) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", AddRange) + ";";
            return sRet;
        }

        /// <summary>
        /// Reads the fields in the same order Serialize writes them, using Idx as a running cursor.
        /// Returns null instead of a partly filled object when fewer than eleven elements are
        /// present.
        /// </summary>
        public static AdditionalInformationEchoCurveP3 DeSerialize(string data)
        {
            AdditionalInformationEchoCurveP3 infodata = new AdditionalInformationEchoCurveP3();
            int Idx = 0;
            string[] splitdata = data.Split(new char[] { ';' });
            // Eleven elements is the least that covers every field up to DistanceStatus. An
            // eleven-field string with no trailing ';' passes this check.
            if (splitdata.Length < 11) return null;
            infodata.Referenceposition  = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.ReferenceMaxPosition  = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.MinAdjustment  = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.MaxAdjustment  = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.VesselHeight  = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.LevelEchoId  = DtmMethodsBase.IntParse(splitdata[Idx++]);
            infodata.LevelEchoStatus  = DtmMethodsBase.IntParse(splitdata[Idx++]);
            infodata.FocusRangeStart  = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.FocusRangeEnd  = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.Distance  = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.DistanceStatus = DtmMethodsBase.IntParse(splitdata[Idx++]);
            // The twelfth element is optional. When it is present it supplies AddRange; otherwise
            // AddRange defaults to 1.0, not to the field's zero default.
            if (splitdata.Length >= 12)
            {
                infodata.AddRange = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            }
            else
            {
                infodata.AddRange = 1.0;
            }
            return infodata;
        }
	}

    /// <summary>
    /// The twenty values are grouped as total-level values, interface-layer values and probe or
    /// masking settings. The boolean is stored as 1 or 0, and the last field may be missing.
    /// </summary>
    [Serializable]
    public class AdditionalInformationEchoCurveP3Flex
    {
        public double AbgleichMinGesamtfuellstand;
        public double AbgleichMaxGesamtfuellstand;
        public int EchoStatusGesamtfuellstand;
        public int EchoIDGesamtfuellstand;
        public double MesswertGesamtfuellstand;
        public int MesswertstatusGesamtfuellstand;
        public double FokussierbereichAnfang;
        public double FokussierbereichEnde;

        public double AbgleichMinTrennschicht;
        public double AbgleichMaxTrennschicht;
        public int EchoStatusTrennschicht;
        public int EchoIDTrennschicht;
        public double MesswertTrennschicht;
        public int MesswertstatusTrennschicht;
        public double FokussierbereichTrennschichtAnfang;
        public double FokussierbereichTrennschichtEnde;

        public double SicherheitAmSondenende;
        public double SondenLaenge;
        public bool TrennschichtAktiv;
        public double EndeWirksameStoersignalausblendung;

        /// <summary>
        /// Same layout rules as the other class: doubles rounded to three decimals with "0.###",
        /// integers with "0", each followed by ';'. The groups must stay in this order because
        /// DeSerialize reads purely by position.
        /// </summary>
        public string Serialize()
        {
            string sRet = "";

            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", AbgleichMinGesamtfuellstand) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", AbgleichMaxGesamtfuellstand) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0}", EchoStatusGesamtfuellstand) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0}", EchoIDGesamtfuellstand) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", MesswertGesamtfuellstand) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0}", MesswertstatusGesamtfuellstand) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", FokussierbereichAnfang) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", FokussierbereichEnde) + ";";

            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", AbgleichMinTrennschicht) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", AbgleichMaxTrennschicht) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0}", EchoStatusTrennschicht) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0}", EchoIDTrennschicht) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", MesswertTrennschicht) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0}", MesswertstatusTrennschicht) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", FokussierbereichTrennschichtAnfang) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", FokussierbereichTrennschichtEnde) + ";";

            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", SicherheitAmSondenende) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", SondenLaenge) + ";";
            // The flag is written as the integer 1 or 0 so it fits the numeric field format.
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0}", TrennschichtAktiv ? 1: 0) + ";";
            sRet += string.Format(CultureInfo.InvariantCulture, "{0:0.###}", EndeWirksameStoersignalausblendung) + ";";

            return sRet;
        }

        /// <summary>
        /// Needs at least nineteen elements, enough for every field through TrennschichtAktiv, and
        /// returns null below that. Values are assigned in exactly the order Serialize writes them.
        /// </summary>
        public static AdditionalInformationEchoCurveP3Flex DeSerialize(string data)
        {
            AdditionalInformationEchoCurveP3Flex infodata = new AdditionalInformationEchoCurveP3Flex();
            int Idx = 0;
            string[] splitdata = data.Split(new char[] { ';' });
            if (splitdata.Length < 19) return null;
            infodata.AbgleichMinGesamtfuellstand = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.AbgleichMaxGesamtfuellstand = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.EchoStatusGesamtfuellstand = DtmMethodsBase.IntParse(splitdata[Idx++]);
            infodata.EchoIDGesamtfuellstand = DtmMethodsBase.IntParse(splitdata[Idx++]);
            infodata.MesswertGesamtfuellstand = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.MesswertstatusGesamtfuellstand = DtmMethodsBase.IntParse(splitdata[Idx++]);
            infodata.FokussierbereichAnfang = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.FokussierbereichEnde = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.AbgleichMinTrennschicht = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.AbgleichMaxTrennschicht = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.EchoStatusTrennschicht = DtmMethodsBase.IntParse(splitdata[Idx++]);
            infodata.EchoIDTrennschicht = DtmMethodsBase.IntParse(splitdata[Idx++]);
            infodata.MesswertTrennschicht = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.MesswertstatusTrennschicht = DtmMethodsBase.IntParse(splitdata[Idx++]);
            infodata.FokussierbereichTrennschichtAnfang = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.FokussierbereichTrennschichtEnde = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.SicherheitAmSondenende = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            infodata.SondenLaenge = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            // Only a parsed value of exactly 1 gives true, so "2" reads as false. The overfill
            // class below treats any nonzero value as true.
            infodata.TrennschichtAktiv = DtmMethodsBase.IntParse(splitdata[Idx++]) == 1;
            // When the twentieth element is absent, EndeWirksameStoersignalausblendung keeps the
            // 0.0 it got when the object was created.
            if (splitdata.Length >= 20) 
            {
                infodata.EndeWirksameStoersignalausblendung = DtmMethodsBase.DoubleParse(splitdata[Idx++]);
            }
            return infodata;
        }
    }


        /// <summary>
        /// class for reading and writing of the overfilling detection curve data into a string list for p3
        /// </summary>
    [Serializable]
	public class OverfillingDetectionDataP3
	{
		#region Members

			/// <summary>
			///  Version
			/// </summary>
		private string version;

			/// <summary>
			/// Type of detection curve
			/// </summary>
		private DetectionDataP3Type curveType;

			/// <summary>
			/// Overfilling detection curve status
			/// </summary>
		private CurveDataP3.CurveStates status;

			/// <summary>
			/// Overfilling limit
			/// </summary>
		private double overfillLimit;

			/// <summary>
			/// Overfilled
			/// </summary>
		private bool overfilled;

			/// <summary>
			/// Detection curve X-Scale
			/// </summary>
		private double xScale;

			/// <summary>
			/// Detection curve X-Offset
			/// </summary>
		private double xOffset;

			/// <summary>
			/// Detection curve Y-Scale
			/// </summary>
		private double yScale;

            /// <summary>
            /// Last actualized point
            /// </summary>
        private int lastActualizedPoint;

			/// <summary>
			/// Number of values
			/// </summary>
		private int anzahlWerte;

			/// <summary>
			/// Detection curve values
			/// </summary>
		private short[] curveData;

		#endregion

		#region Constructor

			/// <summary>
			/// Constructor
			/// </summary>
		public OverfillingDetectionDataP3()
		{
			// Starting state: version "1", the overfill curve type, status empty, every number
			// zero and an empty curve array instead of null.
			version = "1";
			curveType = OverfillingDetectionDataP3.DetectionDataP3Type.overfill;

			status = CurveDataP3.CurveStates.empty;
			overfillLimit = 0.0;
			overfilled = false;

			xScale = 0.0;
			xOffset = 0.0;
			yScale = 0.0;

            lastActualizedPoint = 0;
			anzahlWerte = 0;
			curveData = new short[0];
		}

			/// <summary>
			/// Constructor
			/// </summary>
		public OverfillingDetectionDataP3(DetectionDataP3Type type)
		{
			// Same starting state as the parameterless constructor, except the caller chooses the
			// curve type.
			version = "1";
			curveType = type;

			status = CurveDataP3.CurveStates.empty;
			overfillLimit = 0.0;
			overfilled = false;

			xScale = 0.0;
			xOffset = 0.0;
			yScale = 0.0;

            lastActualizedPoint = 0;
			anzahlWerte = 0;
			curveData = new short[0];
		}

			/// <summary>
			/// Constructor
			/// </summary>
		public OverfillingDetectionDataP3(string data)
		{
			// The text holds eleven positional fields as written by Serialize: version, type,
			// status, limit, flag, the three scale values, last point, count and the hex-encoded
			// curve.
			string[] splitdata = data.Split(new char[] {';'});

			// More than ten elements means fields 0 through 10 are all there. Shorter input does
			// not throw; it falls back to the default state.
			if (splitdata.Length > 10)
			{
				version = splitdata[0];
				// This uses int.Parse directly rather than the DtmMethodsBase helper, so text that
				// is not an integer throws FormatException. The number is cast to the enum without
				// checking that it is a defined member.
				curveType = (OverfillingDetectionDataP3.DetectionDataP3Type)int.Parse(splitdata[1]);
				status = (CurveDataP3.CurveStates)DtmMethodsBase.IntParse(splitdata[2]);
				overfillLimit = DtmMethodsBase.DoubleParse(splitdata[3]);
				// Any nonzero integer counts as overfilled; Serialize writes only "1" or "0".
				overfilled = (DtmMethodsBase.IntParse(splitdata[4]) != 0);

				xScale = DtmMethodsBase.DoubleParse(splitdata[5]);
				xOffset = DtmMethodsBase.DoubleParse(splitdata[6]);
				yScale = DtmMethodsBase.DoubleParse(splitdata[7]);
                lastActualizedPoint = DtmMethodsBase.IntParse(splitdata[8]);

				// The count is stored as given and is not compared with the length of the array
				// decoded on the next line.
				anzahlWerte = DtmMethodsBase.IntParse(splitdata[9]);
				// Decodes the hex text produced by ShortArray.ShortToHex in Serialize back into
				// the curve values.
				curveData = ShortArray.HexToShort(splitdata[10]);
			}
			else
			{
				// Fallback for short input: the same defaults the parameterless constructor sets.
				version = "1";
				curveType = OverfillingDetectionDataP3.DetectionDataP3Type.overfill;

				status = CurveDataP3.CurveStates.empty;
				overfillLimit = 0.0;
				overfilled = false;

				xScale = 0.0;
				xOffset = 0.0;
				yScale = 0.0;

                lastActualizedPoint = 0;
				anzahlWerte = 0;
				curveData = new short[0];
			}
		}

		#endregion

		#region Properties

			/// <summary>
			/// Version
			/// </summary>
		public string Version
		{
			get
			{
				return(version);
			}
			set
			{
				version = value;
			}
		}

			/// <summary>
			/// type of detection curve
			/// </summary>
		public DetectionDataP3Type CurveType
		{
			get
			{
				return (curveType);
			}
			set
			{
				curveType = value;
			}
		}

			/// <summary>
			/// Overfilling detection curve status
			/// </summary>
		public CurveDataP3.CurveStates Status
		{
			get
			{
				return(status);
			}
			set
			{
				status = value;
			}
		}

			/// <summary>
			/// Detection curve X-Scale
			/// </summary>
		public double XScale
		{
			get
			{
				return(xScale);
			}
			set
			{
				xScale = value;
			}
		}

			/// <summary>
			/// Detection curve X-Offset
			/// </summary>
		public double XOffset
		{
			get
			{
				return(xOffset);
			}
			set
			{
				xOffset = value;
			}
		}

			/// <summary>
			/// Detection curve Y-Scale
			/// </summary>
		public double YScale
		{
			get
			{
				return(yScale);
			}
			set
			{
				yScale = value;
			}
		}

			/// <summary>
			/// Number of values
			/// </summary>
		public int AnzahlWerte
		{
			get
			{
				return(anzahlWerte);
			}
			set
			{
				anzahlWerte = value;
			}
		}

			/// <summary>
			/// Detection curve values (Hex)
			/// </summary>
		public short[] CurveData
		{
			get
			{
				return(curveData);
			}
			set
			{
				curveData = value;
			}
		}

			/// <summary>
			/// Overfilled
			/// </summary>
		public bool Overfilled
		{
			get
			{
				return(overfilled);
			}
			set
			{
				overfilled = value;
			}
		}

			/// <summary>
			/// Value at overfilling limit
			/// </summary>
		public double OverfillLimit
		{
			get
			{
				return(overfillLimit);
			}
			set
			{
				overfillLimit = value;
			}
		}

            /// <summary>
            /// Last actualized point
            /// </summary>
        public int LastActualizedPoint
        {
            get
            {
                return (lastActualizedPoint);
            }
            set
            {
                lastActualizedPoint = value;
            }
        }
		#endregion

		#region Methodes

			/// <summary>
			/// serializes the devicedata to a string
			/// </summary>
			/// <returns>string with devicedata</returns>
		public string Serialize()
		{
			string sOutData;
            // Writes the eleven fields in the order the string constructor reads them. The doubles
            // use plain invariant ToString, so they are not rounded to three decimals as in the
            // echo-curve classes.
            sOutData =  version + ";";
			sOutData += ((int)curveType).ToString(CultureInfo.InvariantCulture) + ";";

			sOutData += ((int)status).ToString(CultureInfo.InvariantCulture) + ";";
			sOutData += overfillLimit.ToString(CultureInfo.InvariantCulture) + ";";
			// The flag becomes "1" or "0"; the reader accepts any nonzero value as true.
			sOutData += ((overfilled) ? "1" : "0") + ";";

			sOutData += xScale.ToString(CultureInfo.InvariantCulture) + ";";
			sOutData += xOffset.ToString(CultureInfo.InvariantCulture) + ";";
			sOutData += yScale.ToString(CultureInfo.InvariantCulture) + ";";
            sOutData += lastActualizedPoint.ToString(CultureInfo.InvariantCulture) + ";";

			sOutData += anzahlWerte.ToString(CultureInfo.InvariantCulture) + ";";
			// The curve array is written as a single hex field, so its values never clash with the
			// ';' separators.
			sOutData += ShortArray.ShortToHex(this.curveData) + ";";

			return(sOutData);
		}

			/// <summary>
			/// serialize the data with the given Version
			/// </summary>
		public string Serialize(string sToVersion)
		{
			// Produces the text with a different version in the first field while the instance
			// keeps its own. It saves version, sets the requested one, calls Serialize, then puts
			// the saved values back. No other field is changed, so all fields except the first
			// match Serialize().
			string sOutData;
			string myVersion = version;
			short[] curveData1 = this.curveData;

			version = sToVersion;

			sOutData = Serialize();

			version = myVersion;
			// Assigns back the same array reference that was saved before the call.
			curveData = curveData1;

			return(sOutData);
		}

		#endregion

		#region Enums

			/// <summary>
			/// Type of detection curve
			/// </summary>
		public enum DetectionDataP3Type
		{
				/// <summary>
				/// Overfill detection curve
				/// </summary>
			overfill = 32,
		}

		#endregion
	}

    /// <summary>
    /// Threshold curves stored as paired X and Y float arrays for a positive and a negative signal.
    /// The minimum and maximum of each Y array are worked out while parsing. In text form the four
    /// arrays are separate ';' fields, and the values inside each field are joined with '|'.
    /// </summary>
    [Serializable]
    public class DetectionCurveDataFlexP3
    {
        private string version;
        /// <summary>
        /// Number of values
        /// </summary>
        private int anzahlWerte;

        /// <summary>
        /// Detection curve values (positiv signal, X Werte)
        /// </summary>
        private float[] faSchwellwertX_positiv;
        /// <summary>
        /// Detection curve values (positiv signal, Y Werte)
        /// </summary>
        private float[] faSchwellwertY_positiv;
        /// <summary>
        /// Detection curve values (negativ signal, X Werte)
        /// </summary>
        private float[] faSchwellwertX_negativ;
        /// <summary>
        /// Detection curve values (negativ signal, Y Werte)
        /// </summary>
        private float[] faSchwellwertY_negativ;

        /// <summary>
        /// The minimum and maximum are set only by the string constructor. The parameterless
        /// constructor leaves them at 0, and replacing an array through its property setter does
        /// not update them.
        /// </summary>
        private float minValue_pos;
        private float maxValue_pos;

        private float minValue_neg;
        private float maxValue_neg;

        /// <summary>
        /// Constructor
        /// </summary>
        public DetectionCurveDataFlexP3()
        {
            // Starts with version "1", a count of 0 and four empty arrays, so the index getters
            // and Serialize can run without null checks.
            version = "1";
            faSchwellwertX_positiv = new float[0];
            faSchwellwertY_positiv = new float[0];
            faSchwellwertX_negativ = new float[0];
            faSchwellwertY_negativ = new float[0];
            anzahlWerte = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DetectionCurveDataFlexP3(string data)
        {
            // Starting at zero makes an empty or unparsable curve report 0 as both minimum and
            // maximum.
            minValue_pos = 0.0f;
            maxValue_pos = 0.0f;

            minValue_neg = 0.0f;
            maxValue_neg = 0.0f;

            string[] splitdata = data.Split(new char[] { ';' });
            // Six elements are needed: version, count and the four array fields.
            if (splitdata.Length >= 6)
            {
                version = splitdata[0];
                anzahlWerte = DtmMethodsBase.IntParse(splitdata[1]);
                // With at least one value, the minimum starts at float.MaxValue and the maximum at
                // float.MinValue, so the first Y value replaces both. For Y values 3, -1, 5 the
                // result is a minimum of -1 and a maximum of 5.
                if (anzahlWerte > 0)
                {
                    minValue_pos = float.MaxValue;
                    maxValue_pos = float.MinValue;
                    minValue_neg = float.MaxValue;
                    maxValue_neg = float.MinValue;
                }

                // Serialize puts '|' after every value, so "1.5|2|" splits into "1.5", "2" and an
                // empty string. The loop reads only the first anzahlWerte items, so the empty
                // trailing one is never parsed.
                string[] splitdata1 = splitdata[2].Split(new char[] { '|' });

                // Each array is sized from the count field, not from how many items the field
                // holds. An array field with fewer items than the count makes the indexing throw
                // IndexOutOfRangeException.
                faSchwellwertX_positiv = new float[anzahlWerte];
                for (int i = 0; i < anzahlWerte; i++)
                {
                    faSchwellwertX_positiv[i] = (float)DtmMethodsBase.DoubleParse(splitdata1[i]);
                }

                splitdata1 = splitdata[3].Split(new char[] { '|' });

                faSchwellwertY_positiv = new float[anzahlWerte];
                for (int i = 0; i < anzahlWerte; i++)
                {
                    faSchwellwertY_positiv[i] = (float)DtmMethodsBase.DoubleParse(splitdata1[i]);
                    // Only the Y values feed the minimum and maximum; the X values are not
                    // tracked.
                    if (minValue_pos > faSchwellwertY_positiv[i]) minValue_pos = faSchwellwertY_positiv[i];
                    if (maxValue_pos < faSchwellwertY_positiv[i]) maxValue_pos = faSchwellwertY_positiv[i];
                }

                splitdata1 = splitdata[4].Split(new char[] { '|' });

                faSchwellwertX_negativ = new float[anzahlWerte];
                for (int i = 0; i < anzahlWerte; i++)
                {
                    faSchwellwertX_negativ[i] = (float)DtmMethodsBase.DoubleParse(splitdata1[i]);
                }

                splitdata1 = splitdata[5].Split(new char[] { '|' });

                faSchwellwertY_negativ = new float[anzahlWerte];
                for (int i = 0; i < anzahlWerte; i++)
                {
                    faSchwellwertY_negativ[i] = (float)DtmMethodsBase.DoubleParse(splitdata1[i]);
                    if (minValue_neg > faSchwellwertY_negativ[i]) minValue_neg = faSchwellwertY_negativ[i];
                    if (maxValue_neg < faSchwellwertY_negativ[i]) maxValue_neg = faSchwellwertY_negativ[i];
                }
            }
            else
            {
                // Short input falls back to empty arrays with a count of 0, and the minimum and
                // maximum stay 0 from above.
                version = "1";

                anzahlWerte = 0;
                faSchwellwertX_positiv = new float[0];
                faSchwellwertY_positiv = new float[0];
                faSchwellwertX_negativ = new float[0];
                faSchwellwertY_negativ = new float[0];
            }
        }

        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                return (version);
            }
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// Number of values
        /// </summary>
        public int AnzahlWerte
        {
            get
            {
                return (anzahlWerte);
            }
            set
            {
                anzahlWerte = value;
            }
        }

        /// <summary>
        /// Detection curve values (positiv signal, X Werte)
        /// </summary>
        public float[] SchwellwertX_positiv
        {
            get
            {
                return (faSchwellwertX_positiv);
            }
            set
            {
                faSchwellwertX_positiv = value;
            }
        }

        /// <summary>
        /// Detection curve values (positiv signal, Y Werte)
        /// </summary>
        public float[] SchwellwertY_positiv
        {
            get
            {
                return (faSchwellwertY_positiv);
            }
            set
            {
                faSchwellwertY_positiv = value;
            }
        }

        /// <summary>
        /// Detection curve values (negativ signal, X Werte)
        /// </summary>
        public float[] SchwellwertX_negativ
        {
            get
            {
                return (faSchwellwertX_negativ);
            }
            set
            {
                faSchwellwertX_negativ = value;
            }
        }

        /// <summary>
        /// Detection curve values (negativ signal, Y Werte)
        /// </summary>
        public float[] SchwellwertY_negativ
        {
            get
            {
                return (faSchwellwertY_negativ);
            }
            set
            {
                faSchwellwertY_negativ = value;
            }
        }

        /// <summary>
        /// An index at or past the end of the array returns 0.0f instead of throwing; the other
        /// three getters below do the same for their arrays.
        /// </summary>
        public float GetSchwellwertX_positiv(int iIndex)
        {
            if (iIndex < faSchwellwertX_positiv.Length) return faSchwellwertX_positiv[iIndex]; else return 0.0f;
        }

        public float GetSchwellwertY_positiv(int iIndex)
        {
            if (iIndex < faSchwellwertY_positiv.Length) return faSchwellwertY_positiv[iIndex]; else return 0.0f;
        }

        public float GetSchwellwertX_negativ(int iIndex)
        {
            if(iIndex < faSchwellwertX_negativ.Length) return faSchwellwertX_negativ[iIndex]; else return 0.0f;
        }

        public float GetSchwellwertY_negativ(int iIndex)
        {
            if (iIndex < faSchwellwertY_negativ.Length) return faSchwellwertY_negativ[iIndex]; else return 0.0f;
        }

        /// <summary>
        /// Read-only. The four minimum and maximum values come only from the string constructor and
        /// are never set anywhere else.
        /// </summary>
        public float MaxValue_positiv
        {
            get
            {
                return (maxValue_pos);
            }
        }

        public float MinValue_positiv
        {
            get
            {
                return (minValue_pos);
            }
        }

        public float MaxValue_negativ
        {
            get
            {
                return (maxValue_neg);
            }
        }

        public float MinValue_negativ
        {
            get
            {
                return (minValue_neg);
            }
        }

        /// <summary>
        /// serializes the devicedata to a string
        /// </summary>
        /// <returns>string with devicedata</returns>
        public string Serialize()
        {
            // The count field is written as stored, while each loop uses the real array length, so
            // the two can differ. The constructor needs the count to be no larger than each array.
            // A float is written with invariant ToString and followed by '|'. For example, version
            // "1" with X values {1.5, 2} and Y values {3, 4} begins "1;2;1.5|2|;3|4|;".
            string sOutData;
            sOutData = version + ";";
            sOutData += anzahlWerte.ToString(CultureInfo.InvariantCulture) + ";";
            for (int i = 0; i < this.faSchwellwertX_positiv.Length; i++)
            {
                sOutData += faSchwellwertX_positiv[i].ToString(CultureInfo.InvariantCulture) + "|";
            }
            sOutData += ";";
            for (int i = 0; i < this.faSchwellwertY_positiv.Length; i++)
            {
                sOutData += faSchwellwertY_positiv[i].ToString(CultureInfo.InvariantCulture) + "|";
            }
            sOutData += ";";
            for (int i = 0; i < this.faSchwellwertX_negativ.Length; i++)
            {
                sOutData += faSchwellwertX_negativ[i].ToString(CultureInfo.InvariantCulture) + "|";
            }
            sOutData += ";";
            for (int i = 0; i < this.faSchwellwertY_negativ.Length; i++)
            {
                sOutData += faSchwellwertY_negativ[i].ToString(CultureInfo.InvariantCulture) + "|";
            }
            sOutData += ";";

            return (sOutData);
        }
    }

    /// <summary>
    /// Holds a version and two SilFunctionTestDataPart sections, one with medium and one without,
    /// written one after the other into a single ';' string.
    /// </summary>
    [Serializable]
    public class SilFunctionTestData
    {
        private string version;
        /// <summary>
        /// Both parts are created when they are declared, so they exist before any constructor body
        /// runs and are never null, including after the string constructor.
        /// </summary>
        public SilFunctionTestDataPart SilFunctionTestDataWithMedium { get; private set; } = new SilFunctionTestDataPart();
        public SilFunctionTestDataPart SilFunctionTestDataWithoutMedium { get; private set; } = new SilFunctionTestDataPart();

        public SilFunctionTestData()
        {
            version = "1";
        }

        /// <summary>
        /// Element 0 is where Serialize puts the version, so reading starts at index 1.
        /// </summary>
        public SilFunctionTestData(string data)
        {
            string[] splitdata = data.Split(new char[] { ';' });

            int idx = 1;
            // Each part's DeSerialize returns the index it stops at, and the next part starts
            // there. The with-medium part must therefore be read first, matching the order
            // Serialize writes them.
            idx = SilFunctionTestDataWithMedium.DeSerialize(splitdata, idx);
            idx = SilFunctionTestDataWithoutMedium.DeSerialize(splitdata, idx);
        }

        public string Version
        {
            get
            {
                return (version);
            }
            set
            {
                version = value;
            }
        }

        public string Serialize()
        {
            // The version is written first, then the with-medium part, then the without-medium
            // part. The string constructor relies on this order.
            string sOutData = version + ";";
            sOutData += SilFunctionTestDataWithMedium.Serialize();
            sOutData += SilFunctionTestDataWithoutMedium.Serialize();
            return sOutData;
        }
    }
}
