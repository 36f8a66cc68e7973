/*
 * Decodes a packed curve of 16-bit samples: a header holds the sample count, a width flag and a
 * start value, and a stream of variable-length delta codes follows. Decompress splits the payload
 * into single bits. A small state machine then reads each code's prefix, sign bit and magnitude
 * bits, applies the delta to a running value and records the result.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

    internal class EchoP2Compression
    {
        /// <summary>
        /// Each sample passes through these states in order: first prefix, optional second prefix,
        /// sign, then one of the two magnitude states.
        /// </summary>
        private enum DecompressionStep
        {
            fstPfx = 0,
            scndPfx = 1,
            sign = 2,
            pdiff = 3, 
            ndiff = 4  
        }

        public short[] Decompress(byte[] cCurve)
        {
            // The sample count in bytes 0-1 is used only to trim the result.
            ushort length = (ushort)ByteArray.BytesToLongVVO2(cCurve, 0, sizeof(short), false);
            // Byte 2 equal to 1 selects wide coding, which has a two-byte start value and longer
            // magnitude fields.
            bool cWide = cCurve[2] == 1;
            // The start value is the base for the first delta and is never emitted itself.
            short afValue = cCurve[3];
            if (cWide)
                afValue += (short)(cCurve[4] * 256);
            short toEvalDeviation = 0;
            short offset = 0;

            var retVal = new System.Collections.Generic.List<short>();
            // The bit stream starts right after the header, at byte 4 in narrow mode or byte 5 in
            // wide mode.
            int iOffset = (cWide ? 5 : 4);

            
            // Each payload byte becomes eight flags, most significant bit first.
            bool[] bCurve = new bool[(cCurve.Length - iOffset) * 8];
            byte[] masks = { 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01 };
            bool bVal = false;
            for (int i = 0; i < (cCurve.Length - iOffset); i++)
            {
                byte val = cCurve[i + iOffset];
                for (int j = 0; j < 8; j++)
                {
                    bVal = (val & masks[j]) != 0;
                    bCurve[i * 8 + j] = bVal;
                }
            }
              
            


            DecompressionStep enDecompressionStep = DecompressionStep.fstPfx;
            int actBitCount = 0;
            for (int ind = 0; ind < bCurve.Length; ind++)
            {
                switch (enDecompressionStep)
                {
                    // Prefix 0 selects the shortest field (1 bit narrow, 2 bits wide) with no
                    // offset.
                    case DecompressionStep.fstPfx:
                        toEvalDeviation = 0;
                        if (bCurve[ind])
                        {
                            enDecompressionStep = DecompressionStep.scndPfx;
                        }
                        else
                        {
                            enDecompressionStep = DecompressionStep.sign;
                            actBitCount = cWide ? 2 : 1;
                            offset = 0;
                        }
                        break;
                    case DecompressionStep.scndPfx:
                        // Offsets make each range start where the shorter one ends: in narrow
                        // mode, prefix 10 covers 2..5 and prefix 11 starts at 6.
                        if (bCurve[ind])
                        {
                            actBitCount = cWide ? 11 : 7;
                            offset = (short)(cWide ? 20 : 6);
                        }
                        else
                        {
                            actBitCount = cWide ? 4 : 2;
                            offset = (short)(cWide ? 4 : 2);
                        }
                        enDecompressionStep = DecompressionStep.sign;
                        break;
                    case DecompressionStep.sign:
                        if (bCurve[ind])
                        {
                            enDecompressionStep = DecompressionStep.ndiff;
                        }
                        else
                        {
                            enDecompressionStep = DecompressionStep.pdiff;
                        }
                        break;
                    // Magnitude bits come most significant first, and actBitCount is decremented
                    // before use, so it serves as the bit position.
                    case DecompressionStep.pdiff:
                        actBitCount--;
                        if (bCurve[ind])
                        {
                            toEvalDeviation += (short)(1 << actBitCount);
                        }
                        if (actBitCount <= 0)
                        {
                            enDecompressionStep = DecompressionStep.fstPfx;
                            // In narrow mode, bits 0,0,1 mean prefix 0, plus sign and magnitude 1,
                            // so the value rises by 1.
                            afValue += (short)(toEvalDeviation + offset);
                            retVal.Add(afValue);
                        }
                        break;
                    case DecompressionStep.ndiff:
                        actBitCount--;
                        // Negative magnitudes are stored inverted, and one extra is subtracted so
                        // there is no negative zero: narrow bits 0,1,1 subtract 1 and bits 0,1,0
                        // subtract 2.
                        if (!bCurve[ind])
                        {
                            toEvalDeviation += (short)(1<<actBitCount);
                        }
                        if (actBitCount <= 0)
                        {
                            enDecompressionStep = DecompressionStep.fstPfx;
                            afValue -= (short)(toEvalDeviation + 1 + offset);
                            retVal.Add(afValue);
                        }
                        break;
                }
            }
            short[] ret;
            // Padding bits in the last byte can decode into extra samples, so anything beyond the
            // header count is dropped.
            if (retVal.Count > length)
            {
                ret = new short[length];
                retVal.CopyTo(0, ret, 0, length);
            }
            else
            {
                ret = new short[retVal.Count];
                retVal.CopyTo(ret);
            }
            return ret;
        }
    }
}
