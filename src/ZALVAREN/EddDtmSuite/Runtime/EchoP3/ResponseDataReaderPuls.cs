/*
 * Decodes the Puls variant of the tagged response format and holds the shared element base class
 * with its tag enum. ResponseDataReaderPuls reads a 2-byte tag, then creates the matching element
 * and lets it consume its body from the shared index. The curve and overfilling elements copy a
 * compressed block located through their header length. They expand it with UncompressPuls, a
 * prefix, sign and magnitude delta decoder that differs from the Flex one in its code widths. Echo
 * list and additional-information elements read fixed field sequences.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    public class ResponseDataReaderPuls
    {
        byte[] responseData;

        public CurveDataPuls RawEchoCurve;
        public CurveDataPuls PullUpFilteredCurve;
        public CurveDataPuls DetectionCurve;
        public CurveDataPuls FalseSignalCurve;
        public EchoDataPuls EchoList;
        public AdditionalInformationEchoCurvePuls AddCurveData;
        public OverfillingDetectionData OverfillingDetection;

        public bool Read(byte[] responseData)
        {
            int tmpj = 0;
            return Read(responseData, false, ref tmpj);
        }

        /// <summary>
        /// Works like the Flex reader. It reads a tag, advances two bytes and dispatches. Unknown
        /// tags end the walk, and a failed element returns false while keeping the elements read
        /// earlier.
        /// </summary>
        public bool Read(byte[] responseData, bool readOneElement, ref int idx)
        {
            bool result = true;
            this.responseData = responseData;
            do
            {
                var next = EchoDataItem.ReadNextType(responseData, idx);
                idx += 2;
                switch (next)
                {
                    case EchoDataItem.CurveTypes.DetectionCurve:
                        DetectionCurve = new CurveDataPuls(next);
                        if (!DetectionCurve.Read(responseData, ref idx))
                            return false;
                        break;
                    case EchoDataItem.CurveTypes.EchoList:
                        EchoList = new EchoDataPuls(next);
                        if (!EchoList.Read(responseData, ref idx))
                            return false;
                        break;
                    case EchoDataItem.CurveTypes.PullUpFilteredCurve:
                        PullUpFilteredCurve = new CurveDataPuls(next);
                        if (!PullUpFilteredCurve.Read(responseData, ref idx))
                            return false;
                        break;
                    case EchoDataItem.CurveTypes.RawEchoCurve:
                        RawEchoCurve = new CurveDataPuls(next);
                        if (!RawEchoCurve.Read(responseData, ref idx))
                            return false;
                        break;
                    case EchoDataItem.CurveTypes.FalseSignalCurve:
                        FalseSignalCurve = new CurveDataPuls(next);
                        if (!FalseSignalCurve.Read(responseData, ref idx))
                            return false;
                        break;
                    case EchoDataItem.CurveTypes.AddCurveData:
                        AddCurveData = new AdditionalInformationEchoCurvePuls(next);
                        if (!AddCurveData.Read(responseData, ref idx))
                            return false;
                        break;
                    case EchoDataItem.CurveTypes.OverfillingDetectionData:
                        OverfillingDetection = new OverfillingDetectionData(next);
                        if (!OverfillingDetection.Read(responseData, ref idx))
                            return false;
                        break;
                    // Tags handled only by the Flex reader, such as Baseline, also land here and
                    // stop parsing.
                    default:
                        idx = responseData.Length;
                        break;
                }
            } while (idx < responseData.Length && !readOneElement);

            return result;
        }
    }

    /// <summary>
    /// Base of every element. It keeps the tag the element was created with and the version byte
    /// that Read fills in.
    /// </summary>
    public class EchoDataItem
    {
        private CurveTypes curveType;
        public byte Version;

        /// <summary>
        /// Each value is the 16-bit tag that precedes an element in the buffer. 0x0020 is not
        /// defined.
        /// </summary>
        public enum CurveTypes
        {
            undefined = 0,
            RawEchoCurve = 0x0001,
            PullUpFilteredCurve = 0x0002,
            DetectionCurve = 0x0004,
            EchoList = 0x0008,

            FalseSignalCurve = 0x0010,

            AddCurveData = 0x0040,
            OverfillingDetectionData = 0x0080,
            Baseline = 0x0100,
            DifferenceBaseline = 0x0200,
            DetectionCurveInfo = 0x0400,
            SilFunctionTestCurve = 0x0800,
            SilFunctionTestData = 0x1000,
        }

        public EchoDataItem(CurveTypes curveType)
        {
            this.curveType = curveType;
        }

        public CurveTypes CurveType
        {
            get
            {
                return curveType;
            }
        }

        /// <summary>
        /// The 2-byte value is cast without validation. A value with no named member still becomes
        /// a CurveTypes and falls to the default branch of both readers.
        /// </summary>
        public static CurveTypes ReadNextType(byte[] data, int idx)
        {
            var t = ByteArray.BytesToLongVVO3(data, idx, 2);

            var result = (CurveTypes)t;
            return result;
        }


        /// <summary>
        /// The base version consumes nothing and reports success.
        /// </summary>
        public virtual bool Read(byte[] data, ref int idx)
        {
            return true;
        }
    }

    public class CurveDataPuls : EchoDataItem
    {
        public byte HeaderLength;
        public float XScale;
        public float XOffset;
        public float YScale;
        public float YOffset;
        protected ushort CompressedBytesCount;
        protected ushort UncompressedBytesCount;
        public float ReferenceEchoPosition;
        public ushort ChangeCounter;
        public float ReferenzechoPositionMax;
        protected byte[] CompressedBytes;

        public short[] Uncompressed;

        public CurveDataPuls(CurveTypes curveType)
            : base(curveType)
        {
        }

        /// <summary>
        /// Uses the same layout as the Flex curve plus ReferenceEchoPosition. Version 2 and later
        /// add ChangeCounter and ReferenzechoPositionMax, and compressed data begins HeaderLength
        /// bytes after the header-length byte.
        /// </summary>
        public override bool Read(byte[] data, ref int idx)
        {
            if ((idx + 22) >= data.Length)
                return false;
            Version = data[idx++];
            HeaderLength = data[idx++];
            // The fixed fields after the header-length byte take 24 bytes in version 1 and 30
            // bytes in version 2 and later. HeaderLength 25 or 31 therefore places the compressed
            // data directly after them.
            var idxNextElement = idx + HeaderLength - 1;

            XScale = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            XOffset = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            YScale = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            YOffset = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            CompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
            idx += 2;
            UncompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
            idx += 2;
            ReferenceEchoPosition = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            if (Version >= 2)
            {
                ChangeCounter = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
                idx += 2;
                ReferenzechoPositionMax = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
            }
            else
                ChangeCounter = 0;

            CompressedBytes = new byte[CompressedBytesCount];
            for (int i = 0; i < CompressedBytesCount; i++)
            {
                if ((i + idxNextElement) >= data.Length)
                    return false;
                CompressedBytes[i] = data[i + idxNextElement];
            }

            // UncompressPuls returns at most UncompressedBytesCount samples and may return fewer.
            // Padding to UncompressedBytesCount / 2 with zeros happens in the loop below.
            var uncompressedTmp = UncompressPuls(CompressedBytes, UncompressedBytesCount);
            // Set all values as short
            var curveArrayLength = UncompressedBytesCount / 2;
            Uncompressed = new short[curveArrayLength];
            for (int i = 0; i < curveArrayLength; i++)
            {
                if (i < uncompressedTmp.Length)
                    Uncompressed[i] = uncompressedTmp[i];
                else
                    Uncompressed[i] = 0;
            }

            // The next element starts right after the compressed block.
            idx = idxNextElement + CompressedBytesCount;
            return true;
        }

        /// <summary>
        /// Uses a first 16-bit absolute value and then variable-length delta codes read from bit 16
        /// on, most significant bit first. Unlike the Flex decoder, prefix 0 is a single bit, and
        /// all values are kept as short.
        /// </summary>
        internal static short[] UncompressPuls(byte[] cCurve, ushort uncompressedBytesCount)
        {
            // MESSWERT stays a short, so every boxed list entry matches the short[] target of the
            // CopyTo calls at the end.
            short MESSWERT;
            int BIN;
            short BYTEZAEHLER;
            int WERTEZAEHLER;
            // plus_ausgabe serves first as the bit loop counter and later as the delta offset. The
            // offset is set in fstPfx or scndPfx before every use, so the loop value 8 never leaks
            // into a delta.
            short plus_ausgabe = 0;

            short WERT = 0;
            System.Collections.ArrayList KURVENDATEN_ARRAY = new System.Collections.ArrayList();

            MESSWERT = (short)ByteArray.BytesToLongVVO3(cCurve, 0, 2, true);
            KURVENDATEN_ARRAY.Add(MESSWERT);

            bool[] BINAER = new bool[cCurve.Length * 8];
            byte[] zweierpotenz = new byte[] { 128, 64, 32, 16, 8, 4, 2, 1 };
            bool q;

            // convert bytes to bits
            for (WERTEZAEHLER = 0; WERTEZAEHLER < cCurve.Length; WERTEZAEHLER++)
            {
                var bytes = cCurve[WERTEZAEHLER];
                for (plus_ausgabe = 0; plus_ausgabe < 8; plus_ausgabe++)
                {
                    q = (bytes & zweierpotenz[plus_ausgabe]) != 0;
                    BINAER[WERTEZAEHLER * 8 + plus_ausgabe] = q;
                }
            }

            const byte fstPfx = 0;
            const byte scndPfx = 1;
            const byte sign = 2;
            const byte pdiff = 3;
            const byte ndiff = 4;

            byte CompRefZ = fstPfx;

            BYTEZAEHLER = 0;
            for (BIN = 16; BIN < BINAER.Length; BIN++)
            {
                switch (CompRefZ)
                {
                    // A single 0 bit selects the shortest code and goes straight to the sign bit.
                    // A 1 bit needs a second prefix bit.
                    case fstPfx:
                        WERT = 0;

                        if (BINAER[BIN])
                        {//Praefix = 1
                            CompRefZ = scndPfx;
                        }
                        else
                        {//Praefix = 0
                            CompRefZ = sign;
                            // Two magnitude bits with offset 0 give deltas of 0..3 or -1..-4.
                            BYTEZAEHLER = 1;
                            plus_ausgabe = 0;
                        }

                        break;

                    case scndPfx:

                        // Prefix 11 reads 10 bits plus 20, covering 20..1043. Prefix 10 reads 4
                        // bits plus 4, covering 4..19.
                        if (BINAER[BIN])
                        {//Praefix = 11
                            BYTEZAEHLER = 9;
                            plus_ausgabe = 20;
                        }
                        else
                        {//Praefix = 10
                            BYTEZAEHLER = 3;
                            plus_ausgabe = 4;
                        }
                        CompRefZ = sign;
                        break;

                    case sign:
                        if (BINAER[BIN])
                        {//Vorzeichen -
                            CompRefZ = ndiff;
                        }
                        else
                        {//Vorzeichen +
                            CompRefZ = pdiff;
                        }
                        break;

                    // Bits are weighted from 2^BYTEZAEHLER down to 1, and the sample is stored
                    // after the last bit. For example, prefix 10, sign 0 and bits 0101 give 5 + 4
                    // = +9.
                    case pdiff:
                        if (BINAER[BIN])
                        {
                            WERT += (short)(1 << BYTEZAEHLER);
                        }
                        if ((BYTEZAEHLER--) == 0)
                        {//Berechnung von MESSWERT(Additive)
                            CompRefZ = fstPfx;
                            // Stays in short arithmetic with no clamping, unlike the Flex decoder.
                            MESSWERT += (short)(WERT + plus_ausgabe);
                            KURVENDATEN_ARRAY.Add(MESSWERT);
                        }
                        break;

                    // Zero bits carry the weight, and 1 is subtracted on top. For example, prefix
                    // 10, sign 1 and bits 0000 give WERT 15 and a delta of -(15 + 1 + 4) = -20.
                    case ndiff:
                        if (!BINAER[BIN])
                        {
                            WERT += (short)(1 << BYTEZAEHLER);
                        }
                        if ((BYTEZAEHLER--) == 0)
                        {//Berechnung von MESSWERT(Subtraktive)
                            CompRefZ = fstPfx;
                            MESSWERT -= (short)(WERT + 1 + plus_ausgabe);
                            KURVENDATEN_ARRAY.Add(MESSWERT);
                        }
                        break;
                }
            }

            short[] result;
            // The result is truncated to uncompressedBytesCount entries when the list is longer.
            // It is never padded, so it can be shorter than the caller expects.
            if (KURVENDATEN_ARRAY.Count > uncompressedBytesCount)
            {
                result = new short[uncompressedBytesCount];
                KURVENDATEN_ARRAY.CopyTo(0, result, 0, uncompressedBytesCount);
            }
            else
            {
                result = new short[KURVENDATEN_ARRAY.Count];
                KURVENDATEN_ARRAY.CopyTo(result);
            }
            return result;
        }
    }

    public class OverfillingDetectionData : EchoDataItem
    {
        public byte HeaderLength;
        public float XScale;
        public float XOffset;
        public float YScale;
        public float OverfillLimit;
        public bool Overfilled;
        public ushort LastActualizedPoint;
        protected ushort CompressedBytesCount;
        protected ushort UncompressedBytesCount;
        public ushort ChangeCounter;
        protected byte[] CompressedBytes;
        public short[] Uncompressed;

        public OverfillingDetectionData(CurveTypes curveType)
            : base(curveType)
        {
        }

        /// <summary>
        /// Uses a header order of its own: change counter, limit, overfilled flag, three scale
        /// floats, last point and then the two counts. It decodes with the Puls scheme.
        /// </summary>
        public override bool Read(byte[] data, ref int idx)
        {
            // Needs more than 26 bytes from idx, otherwise it returns false with no field changed.
            if ((idx + 26) >= data.Length)
                return false;
            Version = data[idx++];
            HeaderLength = data[idx++];
            // The fixed fields after the header-length byte take 25 bytes, so HeaderLength 26
            // places the compressed data directly after them.
            var idxNextElement = idx + HeaderLength - 1;
            ChangeCounter = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
            idx += 2;
            OverfillLimit = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            // Any non-zero byte counts as overfilled.
            Overfilled = data[idx++] != 0;
            XScale = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            XOffset = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            YScale = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            LastActualizedPoint = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
            idx += 2;
            CompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
            idx += 2;
            UncompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
            idx += 2;

            CompressedBytes = new byte[CompressedBytesCount];
            for (int i = 0; i < CompressedBytesCount; i++)
            {
                if ((i + idxNextElement) >= data.Length)
                    return false;
                CompressedBytes[i] = data[i + idxNextElement];
            }

            // Shares the Puls decoder. The result is padded with zeros to UncompressedBytesCount /
            // 2 samples below.
            var uncompressedTmp = CurveDataPuls.UncompressPuls(CompressedBytes, UncompressedBytesCount);
            // Set all values as short
            var curveArrayLength = UncompressedBytesCount / 2;
            Uncompressed = new short[curveArrayLength];
            for (int i = 0; i < curveArrayLength; i++)
            {
                if (i < uncompressedTmp.Length)
                    Uncompressed[i] = uncompressedTmp[i];
                else
                    Uncompressed[i] = 0;
            }
            idx = idxNextElement + CompressedBytesCount;
            return true;
        }
    }

    public class EchoDataPuls : EchoDataItem
    {
        public int EchoCount;
        public Echo[] Items;


        public EchoDataPuls(CurveTypes curveType)
            : base(curveType)
        {
            Items = new Echo[0];
        }

        /// <summary>
        /// Has no version check. The version byte is stored, and all echoes use the same 34-byte
        /// layout.
        /// </summary>
        public override bool Read(byte[] data, ref int idx)
        {
            Version = data[idx++];
            EchoCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
            idx += 2;
            // The count comes from 16 bits, so the list holds 0 to 65535 entries.
            Items = new Echo[EchoCount];
            for (int i = 0; i < Items.Length; i++)
            {
                Echo item = new Echo();
                item.Read(data, ref idx);
                Items[i] = item;
            }
            return true;
        }

        public class Echo
        {
            public ushort Id;
            public float Distance;
            public float Start;
            public float Length;
            public float Amplitude;
            public float FalseEchoProb;
            public float SignalReliability;
            public float Mobility;
            public float LevelEchoProbability;

            /// <summary>
            /// A 2-byte id followed by eight floats. The layout does not depend on the version
            /// byte.
            /// </summary>
            internal bool Read(byte[] data, ref int idx)
            {
                if ((idx + 22) >= data.Length)
                    return false;
                Id = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
                idx += 2;
                Distance = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
                Start = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
                Length = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
                Amplitude = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
                FalseEchoProb = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
                SignalReliability = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
                Mobility = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
                LevelEchoProbability = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
                return true;
            }
        }
    }

    public class AdditionalInformationEchoCurvePuls : EchoDataItem
    {
        public float MinAdjustment;
        public float MaxAdjustment;
        public float VesselHeight;
        public int LevelEchoId;
        public int LevelEchoStatus;
        public float FocusRangeStart;
        public float FocusRangeEnd;
        public float Distance;
        public int DistanceStatus;
        public float AddRange;

        public AdditionalInformationEchoCurvePuls(CurveTypes curveType)
            : base(curveType)
        {

        }

        /// <summary>
        /// Reads a fixed field sequence and then jumps to the end of the header. Unlike the curve
        /// records, headerLength here counts only the bytes after the length byte.
        /// </summary>
        public override bool Read(byte[] data, ref int idx)
        {
            if ((idx + 29) >= data.Length)
                return false;
            Version = data[idx++];
            var headerLength = data[idx++];
            // With the length byte at position p, the element ends at p + 1 + headerLength.
            var nextIdx = idx + headerLength;

            MinAdjustment = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            MaxAdjustment = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            VesselHeight = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            // The id is read as an unsigned 16-bit value, so it ranges over 0..65535 even though
            // it is stored as an int.
            LevelEchoId = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
            idx += 2;
            LevelEchoStatus = data[idx];
            idx += 1;
            FocusRangeStart = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            FocusRangeEnd = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            Distance = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            DistanceStatus = data[idx];
            idx += 1;

            // The fixed fields take 28 bytes, so AddRange is read only when headerLength is at
            // least 32. With headerLength 28, AddRange becomes 1.
            if ((idx + 4) <= nextIdx)
            {
                AddRange = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
            }
            else
                AddRange = 1;
            // Skips any header bytes beyond the known fields, so longer headers still leave idx at
            // the next element.
            idx = nextIdx;
            return true;
        }
    }
}
