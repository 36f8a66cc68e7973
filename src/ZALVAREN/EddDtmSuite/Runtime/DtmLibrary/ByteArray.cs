using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Byte conversions of the runtime. VVO2 values are sent with the lowest byte first, VVO3 and
    /// HART values with the highest byte first. Hex text is two upper-case digits a byte, with no
    /// separator. An instance is a bit field over a byte array: bit 0 is the lowest bit of the
    /// first byte.
    /// </summary>
    public class ByteArray
    {
        /// <summary>
        /// A signed byte and its raw byte at the same place.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct ConvertUnion
        {
            [FieldOffset(0)]
            public byte Byte0;
            [FieldOffset(0)]
            public sbyte CompositeSByte;
        }

        private byte[] bytes;

        /// <summary>
        /// Works on the given array itself, so set bits show in it.
        /// </summary>
        public ByteArray(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public ByteArray(string hex)
        {
            bytes = HexToBytes(hex);
        }

        public ByteArray(byte[] data, int offset, int length)
        {
            bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
        }

        /// <summary>
        /// The bytes as hex text.
        /// </summary>
        public string StringValue
        {
            get { return BytesToHex(bytes); }
            set { bytes = HexToBytes(value); }
        }

        /// <summary>
        /// The bytes as a dotted address, e.g. C0 A8 00 01 gives "192.168.0.1".
        /// </summary>
        public string IpAddressString
        {
            get { return string.Join(".", Array.ConvertAll(bytes, b => b.ToString())); }
        }

        /// <summary>
        /// A bit beyond the bytes reads as not set.
        /// </summary>
        public bool GetBit(int bitNo)
        {
            if (bitNo / 8 >= bytes.Length)
            {
                return false;
            }
            return (bytes[bitNo / 8] & (1 << (bitNo % 8))) != 0;
        }

        /// <summary>
        /// A bit beyond the bytes lengthens the field.
        /// </summary>
        public void SetBit(int bitNo, bool value)
        {
            if (bitNo / 8 >= bytes.Length)
            {
                Array.Resize(ref bytes, bitNo / 8 + 1);
            }
            if (value)
            {
                bytes[bitNo / 8] |= (byte)(1 << (bitNo % 8));
            }
            else
            {
                bytes[bitNo / 8] &= (byte)~(1 << (bitNo % 8));
            }
        }

        /// <summary>
        /// Hex text to bytes; an odd number of digits is read as if led by a 0.
        /// </summary>
        public static byte[] HexToBytes(string hex)
        {
            if (hex == null)
            {
                return new byte[0];
            }
            if (hex.Length % 2 != 0)
            {
                hex = "0" + hex;
            }

            byte[] result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            }
            return result;
        }

        public static string BytesToHex(byte[] data)
        {
            return BytesToHex(data, data.Length);
        }

        /// <summary>
        /// Hex text of the first count bytes.
        /// </summary>
        public static string BytesToHex(byte[] data, int count)
        {
            StringBuilder sb = new StringBuilder(count * 2);
            for (int i = 0; i < count; i++)
            {
                sb.Append(data[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// One byte a character.
        /// </summary>
        public static byte[] AsciiToByteArray(string text)
        {
            byte[] result = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                result[i] = (byte)text[i];
            }
            return result;
        }

        /// <summary>
        /// One character a byte, up to the first 0 byte.
        /// </summary>
        public static string ByteArrayToAscii(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length);
            foreach (byte b in data)
            {
                if (b == 0)
                {
                    break;
                }
                sb.Append((char)b);
            }
            return sb.ToString();
        }

        public static sbyte ByteToSByte(byte value)
        {
            return unchecked((sbyte)value);
        }

        public static byte SByteToByte(sbyte value)
        {
            return unchecked((byte)value);
        }

        public static string ReverseString(string text)
        {
            char[] chars = text.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        /// <summary>
        /// "192.168.0.1" gives "C0A80001".
        /// </summary>
        public static string IpStringToHex(string ip)
        {
            string[] parts = ip.Split('.');
            byte[] result = new byte[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                result[i] = byte.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            }
            return BytesToHex(result);
        }

        /// <summary>
        /// "C0A80001" gives "192.168.0.1".
        /// </summary>
        public static string HexToIpString(string hex)
        {
            return new ByteArray(HexToBytes(hex)).IpAddressString;
        }

        /// <summary>
        /// Unsigned VVO2 value of the whole array.
        /// </summary>
        public static long BytesToLongVVO2(byte[] data)
        {
            return BytesToLongVVO2(data, 0, data.Length, false);
        }

        public static long BytesToLongVVO2(byte[] data, int start, int length)
        {
            return BytesToLongVVO2(data, start, length, false);
        }

        /// <summary>
        /// VVO2 value of length bytes, lowest byte first; 0 if the data end before.
        /// </summary>
        public static long BytesToLongVVO2(byte[] data, int start, int length, bool signed)
        {
            if (start < 0 || start + length > data.Length)
            {
                return 0;
            }

            ulong value = 0;
            for (int i = length - 1; i >= 0; i--)
            {
                value = (value << 8) | data[start + i];
            }
            return ToLong(value, length, signed);
        }

        /// <summary>
        /// VVO3 value of length bytes, highest byte first; 0 if the data end before.
        /// </summary>
        public static long BytesToLongVVO3(byte[] data, int start, int length)
        {
            return BytesToLongVVO3(data, start, length, false);
        }

        public static long BytesToLongVVO3(byte[] data, int start, int length, bool signed)
        {
            if (start < 0 || start + length > data.Length)
            {
                return 0;
            }

            ulong value = 0;
            for (int i = 0; i < length; i++)
            {
                value = (value << 8) | data[start + i];
            }
            return ToLong(value, length, signed);
        }

        public static ushort BytesToUInt16VVO3(byte[] data, int start)
        {
            return (ushort)BytesToLongVVO3(data, start, 2, false);
        }

        /// <summary>
        /// Six-byte VVO2 value, lowest byte first.
        /// </summary>
        public static ulong BytesToULong48VVO2(byte[] data, int start)
        {
            return (ulong)BytesToLongVVO2(data, start, 6, false);
        }

        /// <summary>
        /// Four bytes, lowest first, to their unsigned value.
        /// </summary>
        public static long MergeBytesToLongVVO2(byte b0, byte b1, byte b2, byte b3)
        {
            return BytesToLongVVO2(new byte[] { b0, b1, b2, b3 });
        }

        /// <summary>
        /// The number in the text as four VVO2 bytes, lowest byte first.
        /// </summary>
        public static byte[] LongToBytesVVO2(string value)
        {
            long v = long.Parse(value, CultureInfo.InvariantCulture);
            return new byte[] { (byte)v, (byte)(v >> 8), (byte)(v >> 16), (byte)(v >> 24) };
        }

        public static float BytesToFloatVVO2(byte[] data)
        {
            return BytesToFloatVVO2(data, 0);
        }

        /// <summary>
        /// IEEE float from four VVO2 bytes, lowest byte first; 0 if the data end before.
        /// </summary>
        public static float BytesToFloatVVO2(byte[] data, int start)
        {
            return BitsToFloat(BytesToLongVVO2(data, start, 4, true));
        }

        public static float BytesToFloatVVO3(byte[] data)
        {
            return BytesToFloatVVO3(data, 0);
        }

        /// <summary>
        /// IEEE float from four VVO3 bytes, highest byte first; 0 if the data end before.
        /// </summary>
        public static float BytesToFloatVVO3(byte[] data, int start)
        {
            return BitsToFloat(BytesToLongVVO3(data, start, 4, true));
        }

        /// <summary>
        /// Appends the four VVO3 bytes of an IEEE float, highest byte first.
        /// </summary>
        public static void FloatToBytesVVO3(float value, List<byte> list)
        {
            Int32ToBytesVVO3(BitConverter.ToInt32(BitConverter.GetBytes(value), 0), list);
        }

        /// <summary>
        /// Appends the low two bytes of the value, highest byte first.
        /// </summary>
        public static void Int16ToBytesVVO3(long value, List<byte> list)
        {
            list.Add((byte)(value >> 8));
            list.Add((byte)value);
        }

        /// <summary>
        /// Appends the low four bytes of the value, highest byte first.
        /// </summary>
        public static void Int32ToBytesVVO3(long value, List<byte> list)
        {
            list.Add((byte)(value >> 24));
            list.Add((byte)(value >> 16));
            list.Add((byte)(value >> 8));
            list.Add((byte)value);
        }

        private static long ToLong(ulong value, int length, bool signed)
        {
            if (signed && length < 8 && (value & (1UL << (length * 8 - 1))) != 0)
            {
                value |= ulong.MaxValue << (length * 8);
            }
            return unchecked((long)value);
        }

        private static float BitsToFloat(long bits)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes((int)bits), 0);
        }
    }
}
