/*
 * Builds the VVO data of request telegrams. A parameter object turns its number, indexes and
 * values into one length-prefixed record, and VvoTelegram puts the parameter count in front.
 * VvoParameterG12 encodes values from text per data type, while VvoParameterG3 sends ready bytes
 * through the access parameter 252. The static helpers convert single values and status codes to
 * text.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.Comtest
{
    /// <summary>
    /// One parameter of a VVO telegram as a record [recLen][idxLen][parameter number and indexes][data],
    /// recLen counting the whole record and idxLen the parameter number and index bytes.
    /// </summary>
    public abstract class VvoParameter
    {
        protected abstract byte[] GetAddress();
        protected abstract byte[] GetData();

        public virtual byte[] GetUploadBytes()
        {
            // An upload record carries only the address, so recLen is 2 plus the address length.
            return BuildRecord(GetAddress(), new byte[0]);
        }

        public byte[] GetDownloadBytes()
        {
            return BuildRecord(GetAddress(), GetData());
        }

        protected static byte[] BuildRecord(byte[] address, byte[] data)
        {
            List<byte> record = new List<byte>();
            // Example: address {5, 0} and data {1, 2, 3, 4} give {8, 2, 5, 0, 1, 2, 3, 4}; both
            // lengths are cast to one byte each.
            record.Add((byte)(2 + address.Length + data.Length));
            record.Add((byte)address.Length);
            record.AddRange(address);
            record.AddRange(data);
            return record.ToArray();
        }
    }

    /// <summary>
    /// VVO1/VVO2 parameter: number (escaped ones as 254, low byte, high byte), indexes, and the data
    /// parts in device byte order, one part per data type entry with its multiplier's values
    /// separated by ';'.
    /// </summary>
    public class VvoParameterG12 : VvoParameter
    {
        private bool bEscPara;
        private ushort paraNo;
        private byte[] idxUsed;
        private string[] dataPart;
        private paraDataType[] dataType;

        public VvoParameterG12(bool bEscPara, ushort paraNo, byte[] idxUsed, string[] dataPart, paraDataType[] dataType)
        {
            this.bEscPara = bEscPara;
            this.paraNo = paraNo;
            this.idxUsed = idxUsed;
            this.dataPart = dataPart;
            this.dataType = dataType;
        }

        protected override byte[] GetAddress()
        {
            List<byte> address = new List<byte>();
            if (bEscPara)
            {
                // Example: escaped parameter 300 (0x012C) gives {254, 0x2C, 0x01} before the
                // indexes.
                address.AddRange(new byte[] { 254, (byte)(paraNo & 0xFF), (byte)(paraNo >> 8) });
            }
            else
            {
                // Without the escape only the low byte of paraNo is sent.
                address.Add((byte)paraNo);
            }
            address.AddRange(idxUsed);
            return address.ToArray();
        }

        protected override byte[] GetData()
        {
            List<byte> data = new List<byte>();
            // The loop stops at the shorter of the two arrays, so parts without a data type, or
            // types without a part, add no bytes.
            for (int i = 0; i < dataType.Length && i < dataPart.Length; i++)
            {
                // Each part holds its values separated by ';'. For example, "1; 2" in a VU16 part
                // gives two 2-byte values in that order, and an empty part throws from the parse.
                foreach (string value in dataPart[i].Split(';'))
                {
                    data.AddRange(ToVvoBytes(dataType[i].baseDataType, value.Trim()));
                }
            }
            return data.ToArray();
        }

        private static byte[] ToVvoBytes(Transaction.VVODataTypes type, string value)
        {
            switch (type)
            {
                case Transaction.VVODataTypes.VS8:
                    return new byte[] { (byte)sbyte.Parse(value) };
                case Transaction.VVODataTypes.VS16:
                    return CopyOperations.VvoIntToVvoBytes(short.Parse(value));
                case Transaction.VVODataTypes.VU16:
                    // A ushort above 32767 is cast to the short with the same bits so the 16-bit
                    // conversion also serves the unsigned type; VU32 does the same with int.
                    return CopyOperations.VvoIntToVvoBytes((short)ushort.Parse(value));
                case Transaction.VVODataTypes.VS32:
                    return CopyOperations.VvoLongToVvoBytes(int.Parse(value));
                case Transaction.VVODataTypes.VU32:
                    return CopyOperations.VvoLongToVvoBytes((int)uint.Parse(value));
                case Transaction.VVODataTypes.VFLT32:
                    // Invariant culture, so the decimal point is '.' whatever the PC's language;
                    // FromVvoBytes writes floats the same way.
                    return CopyOperations.FloatToVvoBytes(float.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
                case Transaction.VVODataTypes.VCHAR:
                    // Only the first character is sent, cast to a byte; an empty value throws
                    // IndexOutOfRangeException.
                    return new byte[] { (byte)value[0] };
                default:
                    // Every other type goes out as one unsigned byte, matching SizeOf's default of
                    // 1.
                    return new byte[] { byte.Parse(value) };
            }
        }

        /// <summary>
        /// Size in bytes of one value of the type.
        /// </summary>
        public static int SizeOf(Transaction.VVODataTypes type)
        {
            switch (type)
            {
                case Transaction.VVODataTypes.VS16:
                case Transaction.VVODataTypes.VU16:
                    return 2;
                case Transaction.VVODataTypes.VS32:
                case Transaction.VVODataTypes.VU32:
                case Transaction.VVODataTypes.VFLT32:
                    return 4;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// The value at data[idx], read in device byte order.
        /// </summary>
        public static string FromVvoBytes(Transaction.VVODataTypes type, byte[] data, int idx)
        {
            // data must hold SizeOf(type) bytes from idx, or Array.Copy throws ArgumentException.
            byte[] part = new byte[SizeOf(type)];
            Array.Copy(data, idx, part, 0, part.Length);
            switch (type)
            {
                case Transaction.VVODataTypes.VS8:
                    return ((sbyte)part[0]).ToString();
                case Transaction.VVODataTypes.VS16:
                    return CopyOperations.VvoBytesToVvoInt(part).ToString();
                case Transaction.VVODataTypes.VU16:
                    // The signed 16-bit result is cast back to ushort, so bytes that read as -1
                    // for VS16 read as 65535 here.
                    return ((ushort)CopyOperations.VvoBytesToVvoInt(part)).ToString();
                case Transaction.VVODataTypes.VS32:
                    return CopyOperations.VvoBytesToVvoLong(part).ToString();
                case Transaction.VVODataTypes.VU32:
                    return ((uint)CopyOperations.VvoBytesToVvoLong(part)).ToString();
                case Transaction.VVODataTypes.VFLT32:
                    return CopyOperations.VvoBytesToFloat(part, 0).ToString(System.Globalization.CultureInfo.InvariantCulture);
                case Transaction.VVODataTypes.VCHAR:
                    return ((char)part[0]).ToString();
                default:
                    return part[0].ToString();
            }
        }
    }

    /// <summary>
    /// VVO3 parameter: reached through parameter 252 with the index (high byte first) and, when not 0,
    /// the subindex; the data are the bus-ordered request bytes.
    /// </summary>
    public class VvoParameterG3 : VvoParameter
    {
        private byte[] data;
        private int index;
        private int subIndex;

        public VvoParameterG3(byte[] data, int index, int subIndex)
        {
            // A null data becomes an empty array, so record building never meets null.
            this.data = data ?? new byte[0];
            this.index = index;
            this.subIndex = subIndex;
        }

        protected override byte[] GetAddress()
        {
            if (subIndex != 0)
            {
                // Example: index 0x1234 with subindex 5 gives {252, 0x12, 0x34, 5}. With subindex
                // 0 the last byte is left out, so subindex 0 is never sent explicitly.
                return new byte[] { 252, (byte)(index >> 8), (byte)index, (byte)subIndex };
            }
            return new byte[] { 252, (byte)(index >> 8), (byte)index };
        }

        protected override byte[] GetData()
        {
            return data;
        }

        /// <summary>
        /// An upload carries its upload request data.
        /// </summary>
        public override byte[] GetUploadBytes()
        {
            // Unlike the base class, an upload keeps the data, so a read sends its request bytes
            // and the upload and download records are equal.
            return BuildRecord(GetAddress(), data);
        }
    }

    /// <summary>
    /// The VVO data of a telegram with one parameter: [number of parameters][record].
    /// </summary>
    public class VvoTelegram
    {
        private VvoParameter param;
        private int[] addresses;
        private byte command;

        public VvoTelegram(VvoParameter param, int[] addresses, byte command)
        {
            this.param = param;
            this.addresses = addresses;
            this.command = command;
        }

        public byte[] GetUploadVvoData()
        {
            // The leading 1 is the parameter count, since the telegram always holds one parameter.
            return Prepend(1, param.GetUploadBytes());
        }

        public byte[] GetDownloadVvoData()
        {
            return Prepend(1, param.GetDownloadBytes());
        }

        private static byte[] Prepend(byte first, byte[] rest)
        {
            byte[] result = new byte[rest.Length + 1];
            result[0] = first;
            rest.CopyTo(result, 1);
            return result;
        }

        /// <summary>
        /// Text of a telegram status: 128 and above are a device status (status - 128) or a
        /// failure without one (128).
        /// </summary>
        public static string GetStatusText(string status)
        {
            // Statuses are compared as decimal strings; any value not listed, such as "130", gives
            // "unknown status".
            switch (status)
            {
                case "0":
                    return "OK";
                case "128":
                    return "communication error";
                case "129":
                    return "unknown parameter";
                case "132":
                    return "buffer time out";
                default:
                    return "unknown status";
            }
        }
    }
}
