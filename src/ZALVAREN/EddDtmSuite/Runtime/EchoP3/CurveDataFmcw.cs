/*
 * Decodes FMCW curve blocks: a header with axis scaling, byte counts and a reference echo
 * position, followed by a bit-packed, difference-coded run of sample values. Read fills the
 * inherited fields, copies the compressed bytes that start at the header end, and hands them to
 * UncompressFlex. UncompressFlex rebuilds the samples as 16-bit values and is also used by the
 * overfilling-detection reader. Read leaves the index just past the compressed bytes, ready for
 * the next block type in the response.
 */
using System;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    //Instanzen dieser Klasse speichern die im Datenblock uebermittelten Kurven-Informationen
    public class CurveDataFmcw : CurveDataPuls
    {
        public CurveDataFmcw(EchoDataItem.CurveTypes curveType)
            : base(curveType)
        {
        }

        //im Array data, welches ab Index idx den Block enthaelt, 
        //werden die interessierenden Informationen gelesen.
        //der Index 'idx' zeigt im Anschluss auf die der aufrufenden Routine uebergeordnete Struktur
        //hier muss also der interessierende Block(Puffer) komplett gelesen werden.
        public override bool Read(byte[] data, ref int idx)
        {
            // Asks for more than 22 bytes beyond idx before the header is parsed.
            if (idx + 22 >= data.Length)
            {
                return false;
            }

            Version = data[idx++]; //PosCom15_21Version
            HeaderLength = data[idx++]; //PosCom15_21HeaderLength
            // The header length is counted from the header-length byte itself, so the compressed
            // data begins HeaderLength bytes after that byte; e.g. the header-length byte at 5 and
            // HeaderLength 33 leave idx at 6 and put the data at 38.
            int afterHeader = idx + HeaderLength - 1;
            XScale = ByteArray.BytesToFloatVVO3(data, idx); //PosCom15_21XScale
            idx += 4;
            XOffset = ByteArray.BytesToFloatVVO3(data, idx); //PosCom15_21XOffset
            idx += 4;
            YScale = ByteArray.BytesToFloatVVO3(data, idx); //PosCom15_21YScale
            idx += 4;
            YOffset = ByteArray.BytesToFloatVVO3(data, idx); //PosCom15_21YOffset
            idx += 4;
            CompressedBytesCount = (UInt16)ByteArray.BytesToLongVVO3(data, idx, 2, false); //PosCom15_21CompressedBytesCount
            idx += 2;
            UncompressedBytesCount = (UInt16)ByteArray.BytesToLongVVO3(data, idx, 2, false); //PosCom15_21UncompressedBytesCount
            idx += 2;
            ReferenceEchoPosition = ByteArray.BytesToFloatVVO3(data, idx); //PosCom15_21ReferenceEchoPosition
            idx += 4;

            // Version 2 adds a change counter and a maximum reference position; older blocks
            // report a change counter of 0.
            if (Version >= 2)
            {
                ChangeCounter = (UInt16)ByteArray.BytesToLongVVO3(data, idx, 2, false);   //PosCom15_21ChgCounter
                idx += 2;
                ReferenzechoPositionMax = ByteArray.BytesToFloatVVO3(data, idx);  //PosCom15_21ReferenceEchoPositionMax
                idx += 4;
            }
            else
            {
               ChangeCounter = 0;
            }

            //Block einlesen
            CompressedBytes = new byte[CompressedBytesCount]; //PosCom15_21CompressedValueArray[]

            // Copying starts at afterHeader rather than at idx, so header bytes not parsed above
            // are skipped; a block cut short by the buffer end makes Read fail.
            for (int i = 0; i < CompressedBytesCount; i++)
            {
                if (i + afterHeader >= data.Length)
                {
                    return false;
                }
                CompressedBytes[i] = data[i + afterHeader];
            }

            // The decompressor returns UncompressedBytesCount values. Only the first half is kept
            // below, because the count is in bytes at two per sample.
            short[] unCompFlex = UncompressFlex(CompressedBytes, UncompressedBytesCount);

            //PosCom15_21UncompressStartValue (4 Bytes)
            //assemble Difference coded X coordinates of EddCurve
            int result = UncompressedBytesCount / 2;
            this.Uncompressed = new short[result];
            for (int i = 0; i < result; i++)
            {
                if (i < unCompFlex.Length)
                    this.Uncompressed[i] = unCompFlex[i];
                else
                    this.Uncompressed[i] = 0;
            }

            // The next block starts straight after the compressed bytes.
            idx = afterHeader + CompressedBytesCount;
            return true;
        }


        /// <summary>
        /// Rebuilds samples from a stream whose first two bytes are the start value. The remaining
        /// bits, read most significant first, form codes, each made of a two-bit prefix, a sign bit
        /// and a magnitude field. Prefixes 00, 01, 10 and 11 select 2, 4, 7 or 15 magnitude bits
        /// with base 0, 4, 20 or 148, so the step ranges join up: 0..3, 4..19, 20..147, and 148
        /// upward. Each code adds its step to the running value, and the result is padded with
        /// zeros or cut to uncompressedCount values.
        /// </summary>
        internal static System.Int16[] UncompressFlex(byte[] cCurve, UInt16 uncompressedCount)
        {
            Int32 decompressTerm = (Int32)ByteArray.BytesToLongVVO3(cCurve, 0, 2, true);
            int diff = 0;
            System.Collections.ArrayList unCompCurveData = new System.Collections.ArrayList();

            unCompCurveData.Add(decompressTerm);

            // Unpacks every byte into eight flags, high bit first, so the bit positions can be
            // walked one at a time.
            bool[] b = new bool[cCurve.Length * 8];
            Byte[] bits = new Byte[] { 0x80, 0x40, 0x20, 0x10, 0x8, 0x4, 0x2, 0x1 };
            bool isSet = false;
            for (int i = 0; i < cCurve.Length; i++)
            {
                Byte b1 = cCurve[i];

                for (int j = 0; j < 8; j++)
                {
                    isSet = (b1 & bits[j]) != 0;
                    b[i * 8 + j] = isSet;
                }
            }

            ws currstate = ws.fstPfx;
            int shiftstep = 0;
            byte pfxCount = 0;
            int baseterm = 0;
            // Starts at bit 16 because the first two bytes were taken as the start value; trailing
            // bits that do not finish a code are dropped when the loop ends.
            for (int i = 16; i < b.Length; i++)
            {
                switch (currstate)
                {
                    case ws.fstPfx:
                        diff = 0;
                        pfxCount = 0;
                        // A set first prefix bit counts as 2 and a set second bit adds 1, which
                        // makes the prefix a two-bit number.
                        if (b[i] == true)
                        {
                            pfxCount = 2;
                        }
                        currstate = ws.scndPfx;
                        break;
                    case ws.scndPfx:
                        if (b[i] == true)
                        {
                            pfxCount++;
                        }
                        if (pfxCount == 3)
                        {
                            // shiftstep is the index of the highest magnitude bit, so 14 means 15
                            // bits to read.
                            shiftstep = 14;
                            baseterm = 148;
                        }
                        else if (pfxCount == 2)
                        {
                            shiftstep = 6;
                            baseterm = 20;
                        }
                        else if (pfxCount == 1)
                        {
                            shiftstep = 3;
                            baseterm = 4;
                        }
                        else if (pfxCount == 0)
                        {
                            shiftstep = 1;
                            baseterm = 0;
                        }
                        currstate = ws.sign;
                        break;
                    case ws.sign:
                        // A set sign bit means the step is negative.
                        if (b[i] == true)
                        {
                            currstate = ws.ndiff;
                        }
                        else
                        {
                            currstate = ws.pdiff;
                        }
                        break;
                    case ws.pdiff:
                        if (b[i] == true)
                        {
                            diff += (1 << shiftstep);
                        }
                        if ((--shiftstep) < 0)
                        {
                            currstate = ws.fstPfx;
                            // A positive step adds magnitude plus base to the value; e.g. prefix
                            // 00, sign 0 and magnitude bits 10 add 2.
                            decompressTerm = decompressTerm + diff + baseterm;
                            unCompCurveData.Add(decompressTerm);

                        }
                        break;
                    case ws.ndiff:
                        // Negative magnitude bits are stored inverted, so a clear bit contributes
                        // its weight.
                        if (b[i] == false)
                        {
                            diff += (1 << shiftstep);
                        }
                        if ((--shiftstep) < 0)
                        {
                            currstate = ws.fstPfx;
                            // The extra 1 makes negative steps start at -1; e.g. prefix 01, sign 1
                            // and bits 1110 give diff 1 and subtract 1+1+4 = 6.
                            decompressTerm = decompressTerm - diff - 1 - baseterm;
                            unCompCurveData.Add(decompressTerm);
                        }
                        break;
                }
            }

            short[] unCompCurve = new short[uncompressedCount];
            // Values past uncompressedCount are dropped and missing ones stay 0; each value is
            // clamped to the short range instead of wrapping.
            for (int i = 0; (i < unCompCurve.Length) && (i < unCompCurveData.Count); i++)
            {
                int t = (int)unCompCurveData[i];
                if (t > short.MaxValue)
                    unCompCurve[i] = short.MaxValue;
                else if (t < short.MinValue)
                    unCompCurve[i] = short.MinValue;
                else
                    unCompCurve[i] = (short)t;
            }
            return unCompCurve;
        }

        /// <summary>
        /// States of the code reader: the first and second prefix bits, the sign bit, then the
        /// positive or negative magnitude bits.
        /// </summary>
        enum ws
        {
            fstPfx = 0,
            scndPfx = 1,
            sign = 2,
            pdiff = 3,
            ndiff = 4
        }
    }
}
