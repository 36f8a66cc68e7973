/*
 * Converts text to and from packed ASCII, in which each character keeps only its low 6 bits and
 * every four characters fill three bytes. Both directions pass each group through ConvertUnion:
 * bytes are loaded into a 32-bit value, which is shifted 6 bits per character, and the byte fields
 * give access to the bits at fixed positions. The file also declares SimulationItem, a plain
 * holder of a name, a text id and two indexes.
 */
using System;
using System.Collections;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class SimulationItem
	{
        public string Name;
        public string TextId;
        public int Vvo3Index;
        public int RangeVvo3Index;

        /// <summary>
        /// Copies the four arguments into the public fields of the same names.
        /// </summary>
        public SimulationItem(string name, string TextId, int Vvo3Index, int RangeVvo3Index)
        {
            this.Name = name;
            this.TextId = TextId;
            this.Vvo3Index = Vvo3Index;
            this.RangeVvo3Index = RangeVvo3Index;
        }		
	}

    public class PackedAscii
    {
        public PackedAscii()
        {
        }

        /// <summary>
        /// Decodes three bytes into four characters on each pass. A 6-bit value with bit 0x20 clear
        /// gets 0x40 added, so 0x01 becomes 'A' while 0x20 stays a space. Null input or fewer than
        /// three bytes gives an empty string.
        /// </summary>
        public static string PackedAsciiToAscii(Byte[] pck)
        {
            int index = 0;
            if (pck == null) return "";
            if (pck.Length < 3) return "";

            string ascii = "";
            unsafe
            {
                // The loop runs again only while at least three bytes remain, so one or two
                // trailing bytes are ignored.
                do
                {
                    ConvertUnion u = new ConvertUnion();
                    u.Byte3 = pck[index++];
                    u.Byte2 = pck[index++];
                    u.Byte1 = pck[index++];
                    u.Byte0 = 0;
                    // The three bytes fill the top 24 bits of UL. Shifting right by 2 moves the
                    // first 6-bit field into the low 6 bits of Byte3, and each later shift by 6
                    // brings in the next field.
                    u.UL >>= 2;
                    for (byte index2 = 0; index2 < 4; index2++)
                    {
                        byte h = u.Byte3;
                        h &= 0x3f;
                        if ((h & 0x20) == 0)
                            h |= 0x40;
                        ascii = ascii + ((char)h).ToString();
                        u.UL <<= 6;
                    }
                } while (index + 2 < pck.Length);
            }
            return ascii;
        }

        /// <summary>
        /// Truncates or space-pads the text to exactly trimAsciiLen characters. The other overload
        /// then rounds the length up to a multiple of 4, so a length of 5 becomes 8 characters and
        /// 6 bytes.
        /// </summary>
        public static Byte[] AsciiToPackedAscii(string ascii, int trimAsciiLen)
        {
            if (ascii.Length > trimAsciiLen)
                ascii = ascii.Substring(0, trimAsciiLen);
            else if (ascii.Length < trimAsciiLen)
                ascii = ascii.PadRight(trimAsciiLen, ' ');
            return AsciiToPackedAscii(ascii);

        }

        public static Byte[] AsciiToPackedAscii(string ascii)
        {
            // Only the low 6 bits survive, so 'a' (0x61) would become 0x21 and decode as '!'.
            // Upper-casing makes lowercase letters come back as capitals instead.
            ascii = ascii.ToUpper();

            int r = ascii.Length % 4;
            if (r > 0)
                ascii = ascii + new string(' ', 4 - r);

            char[] chars = new char[ascii.Length];
            ascii.CopyTo(0, chars, 0, ascii.Length);
            if (chars.Length == 0)
                return new byte[0];

            ArrayList l = new ArrayList();
            int pos = 0;
            byte[] ret;
            unsafe
            {
                do
                {
                    ConvertUnion u = new ConvertUnion();
                    for (byte index = 0; index < 4; index++)
                    {
                        char c = chars[pos];
                        // A character outside 0x20 to 0x5F loses its upper bits and decodes as a
                        // different character.
                        chars[pos] = (char)(c & 0x3f);
                        u.Byte0 |= (byte)chars[pos++];
                        u.UL <<= 6;
                    }
                    // After four characters the first one sits in bits 29 to 24. This shift moves
                    // the 24 packed bits to the top, so Byte3, Byte2 and Byte1 are the output
                    // bytes in order.
                    u.UL <<= 2;
                    l.Add(u.Byte3);
                    l.Add(u.Byte2);
                    l.Add(u.Byte1);
                } while (pos + 3 < chars.Length);
                ret = new byte[l.Count];
                l.CopyTo(ret);
            }
            return ret;
        }

        #region Union
        /// <summary>
        /// The explicit layout overlays the four bytes on UL. Byte0 is the least significant byte
        /// of UL only on little-endian hardware.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
        private struct ConvertUnion
        {
            // Byte
            [System.Runtime.InteropServices.FieldOffset(0)]
            public byte Byte0;
            [System.Runtime.InteropServices.FieldOffset(1)]
            public byte Byte1;
            [System.Runtime.InteropServices.FieldOffset(2)]
            public byte Byte2;
            [System.Runtime.InteropServices.FieldOffset(3)]
            public byte Byte3;
            [System.Runtime.InteropServices.FieldOffset(0)]
            public uint UL;
        }
        #endregion
    }

}
