/*
 * Holds the results of a SIL function test as two records of the same layout, one with medium and
 * one without. Binary reading takes a version byte and then two fixed 53-byte records back to
 * back, with no header length, so the index ends 107 bytes after the start. The same data can be
 * turned into semicolon-separated text and rebuilt from it. Serialize and Deserialize in both
 * classes must list the fields in the same order, and the with-medium record always comes first.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    /// <summary>
    /// One test record with 17 fields; Read, Serialize and Deserialize all walk them in declaration
    /// order.
    /// </summary>
    public class SilFunctionTestDataRecord
    {
        public float XOffset { get; private set; }
        public float YOffset { get; private set; }
        public bool PreconditionFailed { get; private set; }
        public byte TestResult { get; private set; }
        public float CompareRegionBegin { get; private set; }
        public float CompareRegionEnd { get; private set; }
        public float IntersectionPoint { get; private set; }
        public float MaxAdjustmentPoint { get; private set; }
        public bool PredictionUpperAdjustmentValid { get; private set; }
        public bool UpperAdjustmentValid { get; private set; }
        public byte NumberOfRegions { get; private set; }
        public float Region_1_begin { get; private set; }
        public float Region_1_end { get; private set; }
        public float Region_2_begin { get; private set; }
        public float Region_2_end { get; private set; }
        public float Region_3_begin { get; private set; }
        public float Region_3_end { get; private set; }


        public bool Read(byte[] data, ref int idx)
        {
            // Asks for more than 52 bytes beyond idx, which covers the 53-byte record of twelve
            // floats, three flag bytes and two plain bytes.
            if (idx + 52 >= data.Length)
            {
                return false;
            }

            XOffset = ReadFloat(data, ref idx);
            YOffset = ReadFloat(data, ref idx);
            PreconditionFailed = ReadBool(data, ref idx);
            TestResult = data[idx++];
            CompareRegionBegin = ReadFloat(data, ref idx);
            CompareRegionEnd = ReadFloat(data, ref idx);
            IntersectionPoint = ReadFloat(data, ref idx);
            MaxAdjustmentPoint = ReadFloat(data, ref idx);
            PredictionUpperAdjustmentValid = ReadBool(data, ref idx);
            UpperAdjustmentValid = ReadBool(data, ref idx);
            // NumberOfRegions is stored as read; all three region pairs are read whatever its
            // value.
            NumberOfRegions = data[idx++];
            Region_1_begin = ReadFloat(data, ref idx);
            Region_1_end = ReadFloat(data, ref idx);
            Region_2_begin = ReadFloat(data, ref idx);
            Region_2_end = ReadFloat(data, ref idx);
            Region_3_begin = ReadFloat(data, ref idx);
            Region_3_end = ReadFloat(data, ref idx);

            return true;
        }

        /// <summary>
        /// Reads four bytes as a float and moves the index past them.
        /// </summary>
        private float ReadFloat(byte[] data, ref int idx)
        {
            float res = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            return res;
        }

        /// <summary>
        /// Any non-zero byte counts as true.
        /// </summary>
        private bool ReadBool(byte[] data, ref int idx)
        {
            return (data[idx++] != 0);
        }

        /// <summary>
        /// Appends the 17 values, each followed by a semicolon. Invariant culture keeps the decimal
        /// separator independent of machine settings, and flags are written as 1 or 0.
        /// </summary>
        internal void Serialize(StringBuilder sb)
        {
            sb.Append(XOffset.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(YOffset.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(String.Format("{0};", PreconditionFailed ? 1 : 0));
            sb.Append(TestResult.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(CompareRegionBegin.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(CompareRegionEnd.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(IntersectionPoint.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(MaxAdjustmentPoint.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(String.Format("{0};", PredictionUpperAdjustmentValid ? 1 : 0));
            sb.Append(String.Format("{0};", UpperAdjustmentValid ? 1 : 0));
            sb.Append(NumberOfRegions.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(Region_1_begin.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(Region_1_end.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(Region_2_begin.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(Region_2_end.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(Region_3_begin.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append(Region_3_end.ToString(CultureInfo.InvariantCulture) + ";");           
        }

        /// <summary>
        /// Consumes 17 tokens from idx in the order Serialize wrote them and moves idx past them
        /// for the next record.
        /// </summary>
        internal void Deserialize(string[] s, ref int idx)
        {
            XOffset = DtmMethodsBase.FloatParse(s[idx++]);
            YOffset = DtmMethodsBase.FloatParse(s[idx++]);
            // A flag comes back as true for any non-zero integer.
            PreconditionFailed = DtmMethodsBase.IntParse(s[idx++]) != 0;
            TestResult = (byte)DtmMethodsBase.IntParse(s[idx++]);
            CompareRegionBegin = DtmMethodsBase.FloatParse(s[idx++]);
            CompareRegionEnd = DtmMethodsBase.FloatParse(s[idx++]);
            IntersectionPoint = DtmMethodsBase.FloatParse(s[idx++]);
            MaxAdjustmentPoint = DtmMethodsBase.FloatParse(s[idx++]);
            PredictionUpperAdjustmentValid = DtmMethodsBase.IntParse(s[idx++]) != 0;
            UpperAdjustmentValid = DtmMethodsBase.IntParse(s[idx++]) != 0;
            NumberOfRegions = (byte)DtmMethodsBase.IntParse(s[idx++]);
            Region_1_begin = DtmMethodsBase.FloatParse(s[idx++]);
            Region_1_end = DtmMethodsBase.FloatParse(s[idx++]);
            Region_2_begin = DtmMethodsBase.FloatParse(s[idx++]);
            Region_2_end = DtmMethodsBase.FloatParse(s[idx++]);
            Region_3_begin = DtmMethodsBase.FloatParse(s[idx++]);
            Region_3_end = DtmMethodsBase.FloatParse(s[idx++]);
        }
    }

    public class SilFunctionTestDataFmcw : EchoDataItem
    {
        public SilFunctionTestDataRecord WithMedium { get ; set; }
        public SilFunctionTestDataRecord WithoutMedium { get; set; }

        /// <summary>
        /// Used by Deserialize; the type is fixed to SilFunctionTestData.
        /// </summary>
        public SilFunctionTestDataFmcw()
            : base(CurveTypes.SilFunctionTestData)
        {
            WithMedium = new SilFunctionTestDataRecord();
            WithoutMedium = new SilFunctionTestDataRecord();
        }

        public SilFunctionTestDataFmcw(CurveTypes curveType)
            : base(curveType)
        {
            WithMedium = new SilFunctionTestDataRecord();
            WithoutMedium = new SilFunctionTestDataRecord();
        }

        /// <summary>
        /// Reads the version, then the with-medium record, then the without-medium record; a buffer
        /// too short for either record makes Read fail.
        /// </summary>
        public override bool Read(byte[] data, ref int idx)
        {
            Version = data[idx++];
            
            if (!WithMedium.Read(data, ref idx))
            {
                return false;
            }

            if (!WithoutMedium.Read(data, ref idx))
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Produces the version, then the two records, ending with a semicolon; e.g. version 1
        /// yields "1;" followed by 34 more tokens.
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(String.Format("{0};", Version));
            WithMedium.Serialize(sb);
            WithoutMedium.Serialize(sb);
            return sb.ToString();
        }

        public static SilFunctionTestDataFmcw Deserialize(string parameterString)
        {
            SilFunctionTestDataFmcw res = new SilFunctionTestDataFmcw();
            // The final semicolon makes Split return a trailing empty string after the 35 values,
            // and that string is never read.
            string[] s = parameterString.Split(';');

            res.Version = byte.Parse(s[0]);

            // Record tokens start after the version at index 1, and the first record leaves idx at
            // 18 for the second.
            int idx = 1;

            res.WithMedium.Deserialize(s, ref idx);
            res.WithoutMedium.Deserialize(s, ref idx);

            return res;
        }

    }
}
