/*
 * Holds one parameter-change event from a device history and moves it between three binary record
 * layouts and a semicolon-separated text form. ReadFromByteArray, ReadFromByteArrayP2 and
 * ReadFromByteArrayPlicsMobile2 each parse one record starting at the shared cursor idx. Each
 * returns false without reading when too few bytes remain, and otherwise advances idx past what it
 * consumed. The value bytes are decoded according to the TypeId read earlier in the same record,
 * either through GetEventValue or through an inline switch. Serialize writes the text form that
 * Deserialize and DeserializeV2 parse back, with Vvo2Index taking the place of SubIndex when it is
 * set.
 */
using System;
using System.Collections;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Definition/Models for returned data from IOLD.
    /// </summary>
    public class EventHistoryParameterItem : EventHistoryItem
    {
        /// <summary>
        /// Dotted index path such as "#1.2.3", built by GetSubIndex in the P2 and PlicsMobile2
        /// readers. When it is not empty, Serialize writes it in place of SubIndex, and both
        /// deserializers recognise it again by its leading '#'.
        /// </summary>
        public string Vvo2Index = ""; // added only for 2nd prj version.

        /// <summary>
        /// Origin code of the change, read as a single byte. EventItemChangedBy maps it to a
        /// localized label.
        /// </summary>
        public byte BusId;
        public ushort Index;
        public byte SubIndex;
        public byte TypeId;
        public ushort UnitCode;
        /// <summary>
        /// Decoded value as text. Serialize strips semicolons from it so that the field count of
        /// the text form stays fixed.
        /// </summary>
        public string Value;
        public string UserName = "";
        /// <summary>
        /// Previous value, decoded with the same TypeId as Value. It is filled only by PlicsMobile2
        /// records that have flag bit 1 set, or by text that has a tenth field.
        /// </summary>
        public string OldValue = "";
        /// <summary>
        /// Bit 0 means a user name follows the parameter block and bit 1 means an old value
        /// follows; when both are set, they are read in that order.
        /// </summary>
        public byte AdditionalFlag;
        /// <summary>
        /// Buffer position of the TypeId byte, which is where the length-counted parameter block
        /// begins.
        /// </summary>
        public int StartParamLength_L;
        /// <summary>
        /// Byte count of that block, from TypeId through the end of the value. StartParamLength_L
        /// plus this count is the position where the optional user name and old value begin.
        /// </summary>
        public byte ParamLength_L;
        /// <summary>
        /// Number of index bytes that follow Index in the PlicsMobile2 layout; zero leaves
        /// Vvo2Index empty.
        /// </summary>
        public int NrIndices;

        #region EventHistoryParameterItem

        public EventHistoryParameterItem()
        { }

        /// <summary>
        /// Parses the version 1 text form. The false result for fewer than eight fields is
        /// discarded, so the item keeps its default values in that case.
        /// </summary>
        public EventHistoryParameterItem(string data) =>
            this.Deserialize(data);

        /// <summary>
        /// Version 1 reads the layout without the device date; version 2 and later read it too.
        /// Other versions leave every field at its default, since neither deserializer runs.
        /// </summary>
        public EventHistoryParameterItem(string data, int version)
        {
            if (1 == version)
                this.Deserialize(data);
            else if (2 <= version)
                this.DeserializeV2(data);
        }
        #endregion

        #region Serialize/Deserialize
        /// <summary>
        /// Writes eleven fields in the order the deserializers read them: id, date, bus id, index,
        /// sub index or Vvo2Index, type id, unit, value, user name, old value and device date. For
        /// example, a record whose Vvo2Index is "#1.2" gets "#1.2" as its fifth field, which
        /// Deserialize later recognises by the '#' and stores back into Vvo2Index instead of
        /// SubIndex.
        /// </summary>
        public override string Serialize()
        {
            string s = "";
            s += EventId.ToString();
            s += ";" + EventDate.ToString();
            s += ";" + BusId.ToString();
            s += ";" + Index.ToString();

            if (Vvo2Index != "")
            { s += ";" + Vvo2Index; } //V2 project
            else
            { s += ";" + SubIndex.ToString(); } //v3 project

            s += ";" + TypeId.ToString();
            s += ";" + UnitCode.ToString();
            // Semicolons inside Value and OldValue are dropped because ';' separates the fields; a
            // Value of "a;b" is written as "ab". Value has no initializer, so it must have been
            // assigned before this call.
            s += ";" + Value.Replace(";", "");
            s += ";" + UserName;
            s += ";" + OldValue.Replace(";", "");
            // The device date goes last so that Deserialize, which stops after the tenth field,
            // can read text with or without it.
            s += ";" + EventDateDevice.ToString();

            return s;
        }

        /// <summary>
        /// Needs at least eight fields, up to and including Value. The user name and old value are
        /// optional, and any later fields are ignored. Numeric fields go through Parse, so a
        /// non-numeric or out-of-range entry throws instead of returning false.
        /// </summary>
        public override bool Deserialize(string data)
        {
            string[] items = data.Split(';');

            if (items.Length < 8)
                return false;

            int i = 0;
            EventId = uint.Parse(items[i++]);
            EventDate = uint.Parse(items[i++]);
            BusId = byte.Parse(items[i++]);
            Index = ushort.Parse(items[i++]);
            string subIndex = items[i++];
            // The fifth field must not be empty. A '#' prefix marks a Vvo2Index path; anything
            // else must parse as a byte sub index.
            if (subIndex.Substring(0, 1) == "#")
            {
                Vvo2Index = subIndex;
            }
            else
            {
                SubIndex = byte.Parse(subIndex);
            }
            TypeId = byte.Parse(items[i++]);
            UnitCode = ushort.Parse(items[i++]);
            Value = items[i++];
            // The user name is read only if a ninth field exists, and the old value only if a
            // tenth one does.
            if (!(i > items.Length - 1))
                UserName = items[i++];
            if (!(i > items.Length - 1))
                OldValue = items[i++];

            return true;
        }

        /// <summary>
        /// This deserializeV2 function is written for 2 reasons:
        /// 1. Older projects (v2 project) required the EventDate to be stored in the format of Number instead of standard VVO VariableUnsigned32 (VU32), currently projects V3 needs to be in VU32.
        /// 2. On the other hand, to keep it backward compatible the new deserializeV2 function is written with the newly added items to handle properly in the describe_IoHistoryEventParameter variablename: InterpreteEventDateAsNumber and EventDateDevice
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool DeserializeV2(string data)
        {
            string[] items = data.Split(';');

            if (items.Length < 8)
                return false;

            int i = 0;
            EventId = uint.Parse(items[i++]);
            EventDate = uint.Parse(items[i++]);
            BusId = byte.Parse(items[i++]);
            Index = ushort.Parse(items[i++]);
            string subIndex = items[i++];
            if (subIndex.Substring(0, 1) == "#")
            {
                Vvo2Index = subIndex;
            }
            else
            {
                SubIndex = byte.Parse(subIndex);
            }
            TypeId = byte.Parse(items[i++]);
            UnitCode = ushort.Parse(items[i++]);
            Value = items[i++];
            if (!(i > items.Length - 1))
                UserName = items[i++];
            if (!(i > items.Length - 1))
                OldValue = items[i++];
            // Unlike Deserialize, this method requires the eleventh field: with only eight to ten
            // fields, i passes the end of the array and the access throws. Text produced by
            // Serialize supplies this field last.
            EventDateDevice = uint.Parse(items[i++]);

            return true;
        }

        /// <summary>
        /// Parses one record at idx: a 15-byte header (id 4, device date 4, bus id 1, index 2, sub
        /// index 1, type id 1, unit 2) followed by a value whose width depends on TypeId. With
        /// interpreteDateAsNumber, the raw device seconds become EventDate; otherwise they are
        /// shifted by SetToUtcPcTime. The flag itself is kept in InterpreteEventDateAsNumber.
        /// </summary>
        public override bool ReadFromByteArray(byte[] b, ref int idx, bool interpreteDateAsNumber = false)
        {
            // Fails unless at least one byte follows the 15-byte header: with idx 0, a 16-byte
            // buffer passes and a 15-byte one returns false. The check covers only the first value
            // byte.
            if (idx + 15 >= b.Length)
            {
                Debug.WriteLine(string.Format("Error while evaluating parameters: data.Length={0}, idx_now={1}, idx_after={2}!", b.Length, idx, idx + 15));
                return false;
            }

            EventId = (uint)ByteArray.BytesToLongVVO2(b, idx, 4);
            idx += 4;

            EventDateDevice = (uint)ByteArray.BytesToLongVVO2(b, idx, 4);
            EventDate = interpreteDateAsNumber == true ? EventDateDevice : SetToUtcPcTime(EventDateDevice);
            InterpreteEventDateAsNumber = interpreteDateAsNumber;
            idx += 4;

            BusId = b[idx];
            idx += 1;

            Index = (ushort)ByteArray.BytesToLongVVO2(b, idx, 2);
            idx += 2;

            SubIndex = b[idx];
            idx += 1;

            TypeId = b[idx];
            idx += 1;

            UnitCode = (ushort)ByteArray.BytesToLongVVO2(b, idx, 2);
            idx += 2;

            Value = "";
            int length = 0;
            // Unlisted type ids and BYTEARRAYN and PSTRING leave Value empty and do not
            // advance idx, so any following value bytes are read as the start of the next record.
            switch (TypeId)
            {
                // Fixed-width types move idx by their width: 1 for VS8, VU8 and VCHAR, 2 for VS16
                // and VU16, and 4 for VS32, VU32 and VFLT32. The VS types pass true to
                // BytesToLongVVO2, while the VU types omit that argument.
                case (byte)EventHistoryDataTypes.VS8:
                    Value = ByteArray.ByteToSByte(b[idx]).ToString();
                    idx += 1;
                    break;
                case (byte)EventHistoryDataTypes.VU8:
                // VCHAR is read like VU8, so Value holds the byte's decimal number rather than the
                // character.
                case (byte)EventHistoryDataTypes.VCHAR:
                    Value = b[idx].ToString();
                    idx += 1;
                    break;
                case (byte)EventHistoryDataTypes.VS16:
                    Value = ByteArray.BytesToLongVVO2(b, idx, 2, true).ToString();
                    idx += 2;
                    break;
                case (byte)EventHistoryDataTypes.VU16:
                    Value = ByteArray.BytesToLongVVO2(b, idx, 2).ToString();
                    idx += 2;
                    break;
                case (byte)EventHistoryDataTypes.VS32:
                    Value = ByteArray.BytesToLongVVO2(b, idx, 4, true).ToString();
                    idx += 4;
                    break;
                case (byte)EventHistoryDataTypes.VU32:
                    Value = ByteArray.BytesToLongVVO2(b, idx, 4).ToString();
                    idx += 4;
                    break;
                case (byte)EventHistoryDataTypes.VFLT32:
                    Value = ByteArray.BytesToFloatVVO2(b, idx).ToString();
                    idx += 4;
                    break;
                case (byte)EventHistoryDataTypes.VCHARN:
                    {
                        // Reads up to and including the first zero byte, or to the end of the
                        // buffer if that comes first, and moves idx over every byte read. Bytes
                        // 0x01 to 0x1F are overwritten with spaces in b itself, so the caller's
                        // buffer changes. Example: the bytes 'A', 0x09, 'B', 0x00 give "A B" and
                        // advance idx by 4.
                        ArrayList valueByte = new ArrayList();
                        for (int i = idx; i < b.Length; i++)
                        {
                            if (b[i] > 0x00 && b[i] < 0x20)
                                b[i] = 0x20;
                            valueByte.Add((char)b[i]);
                            idx += 1;
                            if (b[i] == 0x00)
                            {
                                break;
                            }
                        }
                        char[] valueArray = new char[valueByte.Count];
                        valueByte.CopyTo(valueArray);
                        // Removes the terminating zero, which was added to the list before the
                        // loop stopped.
                        Value = new string(valueArray).TrimEnd((char)0x00);
                        break;
                    }
                case (byte)EventHistoryDataTypes.TSTAMP:
                    // TSTAMP takes six bytes, which GetEventValue turns into a date number. The
                    // end position idx + 6 is only used by the text types inside that method.
                    Value = GetEventValue(TypeId, b, idx, idx + 6);
                    idx += 6;
                    break;
                case (byte)EventHistoryDataTypes.BYTEARRAYN:
                    break;
                case (byte)EventHistoryDataTypes.PSTRING:
                    break;
            }
            idx += length;
            return true;
        }

        /// <summary>
        /// Parses the P2 layout. It works like ReadFromByteArray, but the date always goes through
        /// SetToUtcPcTime. The single sub index byte is replaced by a 5-byte block of four index
        /// bytes plus a count, giving a 19-byte header before the value. The value switch matches
        /// ReadFromByteArray except for TSTAMP, which is decoded inline.
        /// </summary>
        public override bool ReadFromByteArrayP2(byte[] b, ref int idx)
        {
            // Returns false unless more than 15 bytes remain from idx.
            if (idx + 15 >= b.Length)
                return false;

            EventId = (uint)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 4);
            idx += 4;

            EventDateDevice = (uint)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 4);
            EventDate = SetToUtcPcTime(EventDateDevice);
            idx += 4;

            BusId = b[idx];
            idx += 1;

            Index = (ushort)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 2);
            idx += 2;

            // The count sits after the four index bytes, at idx + 4, and only that many of the
            // index bytes go into the path: a count of 2 with the bytes 3, 7 gives "#3.7". idx
            // then skips all four index bytes and the count.
            Vvo2Index = GetSubIndex(b, idx, b[idx + 4]);
            idx += 4;
            idx += 1;

            TypeId = b[idx];
            idx += 1;

            UnitCode = (ushort)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 2);
            idx += 2;

            Value = "";
            int length = 0;
            switch (TypeId)
            {
                case (byte)EventHistoryDataTypes.VS8:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.ByteToSByte(b[idx]).ToString();
                    idx += 1;
                    break;
                case (byte)EventHistoryDataTypes.VU8:
                case (byte)EventHistoryDataTypes.VCHAR:
                    Value = b[idx].ToString();
                    idx += 1;
                    break;
                case (byte)EventHistoryDataTypes.VS16:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 2, true).ToString();
                    idx += 2;
                    break;
                case (byte)EventHistoryDataTypes.VU16:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 2).ToString();
                    idx += 2;
                    break;
                case (byte)EventHistoryDataTypes.VS32:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 4, true).ToString();
                    idx += 4;
                    break;
                case (byte)EventHistoryDataTypes.VU32:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 4).ToString();
                    idx += 4;
                    break;
                case (byte)EventHistoryDataTypes.VFLT32:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToFloatVVO2(b, idx).ToString();
                    idx += 4;
                    break;
                case (byte)EventHistoryDataTypes.VCHARN:
                    {
                        ArrayList valueByte = new ArrayList();
                        for (int i = idx; i < b.Length; i++)
                        {
                            if (b[i] > 0x00 && b[i] < 0x20)
                                b[i] = 0x20;
                            valueByte.Add((char)b[i]);
                            idx += 1;
                            if (b[i] == 0x00)
                            {
                                break;
                            }
                        }
                        char[] valueArray = new char[valueByte.Count];
                        valueByte.CopyTo(valueArray);
                        Value = new string(valueArray).TrimEnd((char)0x00);
                        break;
                    }
                case (byte)EventHistoryDataTypes.TSTAMP:
                    {
                        System.DateTime service;
                        try
                        {
                            // The six bytes give the year offset from 2000, then month, day, hour,
                            // minute and second. A combination that DateTime rejects, such as
                            // month 0, makes the constructor throw, and the current PC time is
                            // used instead.
                            service = new System.DateTime(2000 + b[idx], b[idx + 1], b[idx + 2], b[idx + 3], b[idx + 4], b[idx + 5]);
                        }
                        catch
                        {
                            // if device sends wrong dates we dont want to break off, just use pc time
                            service = DateTime.Now;
                        }
                        // actualTimeDifference is added in seconds. The result is then treated as
                        // local time, converted to UTC and passed to OsSpecificMethods.ToOADate,
                        // and the returned number is stored as text.
                        service = service.AddSeconds(actualTimeDifference);
                        System.DateTime utcTime = service.ToUniversalTime();
                        Value = OsSpecificMethods.ToOADate(utcTime).ToString();

                        idx += 6;
                        break;
                    }
                case (byte)EventHistoryDataTypes.BYTEARRAYN:
                    break;
                case (byte)EventHistoryDataTypes.PSTRING:
                    break;
            }
            idx += length;
            return true;
        }

        /// <summary>
        /// Parses the length-counted layout: id, device date, bus id, AdditionalFlag and
        /// ParamLength_L come first. They are followed by a block of ParamLength_L bytes holding
        /// the type id, unit, index, index count, index bytes and value. Last come the optional
        /// user name and old value, selected by the flag bits. idx is set from the block length
        /// rather than from what the value decoder consumed, so the optional parts are found for
        /// every TypeId.
        /// </summary>
        public override bool ReadFromByteArrayPlicsMobile2(byte[] banswer, ref int idx)
        {

            // Returns false unless more than 17 bytes remain from idx.
            if (idx + 17 >= banswer.Length)
                return false;

            EventId = (uint)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(banswer, idx, 4);
            idx += 4;
            EventDateDevice = (uint)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(banswer, idx, 4);
            EventDate = SetToUtcPcTime(EventDateDevice);
            idx += 4;

            BusId = banswer[idx];
            idx += 1;

            AdditionalFlag = banswer[idx];
            idx += 1;

            ParamLength_L = banswer[idx];
            idx += 1;

            // Recorded before TypeId is read, because ParamLength_L counts from this position.
            StartParamLength_L = idx;

            TypeId = banswer[idx];
            idx += 1;

            UnitCode = (ushort)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(banswer, idx, 2);
            idx += 2;

            Index = (ushort)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(banswer, idx, 2);
            idx += 2;

            NrIndices = banswer[idx];
            idx += 1;
            if (NrIndices > 0)
            {
                // The index bytes become a dotted path; for example, a count of 3 with the bytes
                // 1, 0, 5 gives "#1.0.5".
                Vvo2Index = GetSubIndex(banswer, idx, NrIndices);
                idx += NrIndices;
            }

            Value = "";
            // Number of block bytes left after the index path. Example: ParamLength_L 10 and
            // NrIndices 1 put idx at start + 7 (type 1, unit 2, index 2, count 1, one index byte),
            // leaving 3 value bytes. The fourth argument passed to GetEventValue is the exclusive
            // end position, not the length.
            int valueLen_X = StartParamLength_L + ParamLength_L - idx; //number of bytes belong the index 
            Value = GetEventValue(TypeId, banswer, idx, idx + valueLen_X);

            // Jumps to the end of the block, whatever number of bytes the value decoder actually
            // read.
            idx = StartParamLength_L + ParamLength_L;
            int eventItemAddLength = 0;


            int mask = 0x01; // bit0 user name flag
            if ((AdditionalFlag & mask) != 0)
            {
                // A length byte comes before the user name; a length of zero leaves UserName at
                // its empty default.
                eventItemAddLength = banswer[idx];
                idx += 1;
                if (eventItemAddLength > 0)
                {
                    // GetAddInfoChar takes an end position, so idx plus the length is passed.
                    UserName = GetAddInfoChar(banswer, idx, idx + eventItemAddLength);
                    //add length of additional info string
                    idx += eventItemAddLength;
                }
            }


            mask = 0x02; // bit1 old value flag
            if ((AdditionalFlag & mask) != 0)
            {

                // The old value also has its own length byte and is decoded with the same TypeId
                // as Value.
                eventItemAddLength = banswer[idx];
                idx += 1;

                OldValue = GetEventValue(TypeId, banswer, idx, idx + eventItemAddLength);
                //add length of additional info string
                idx += eventItemAddLength;
            }
            return true;

        }

        /// <summary>
        /// Builds "#" followed by nrIndices decimal byte values from idx, joined by dots. For
        /// example, the bytes 2 and 15 with nrIndices 2 give "#2.15", and nrIndices 0 gives just
        /// "#".
        /// </summary>
        private string GetSubIndex(byte[] b, int idx, int nrIndices)
        {
            string value = "#";

            for (int i = 0; i < nrIndices; i++)
            {
                if (i == 0)
                    value += b[idx + i].ToString();
                else
                    value += "." + b[idx + i].ToString();
            }

            return value;

        }

        /// <summary>
        /// Reads characters from idx up to the exclusive end position addLength, or through the
        /// first zero byte if that comes first. It overwrites 0x01 to 0x1F with spaces in b and
        /// trims trailing zero characters. If idx is at or past addLength, the result is an empty
        /// string.
        /// </summary>
        private string GetAddInfoChar(byte[] b, int idx, int addLength)
        {
            ArrayList valueByte = new ArrayList();

            for (int i = idx; i < addLength; i++)
            {
                if (b[i] > 0x00 && b[i] < 0x20)
                    b[i] = 0x20;
                valueByte.Add((char)b[i]);

                if (b[i] == 0x00)
                {
                    break;
                }
            }
            String x;
            char[] valueArray = new char[valueByte.Count];
            valueByte.CopyTo(valueArray);
            x = new string(valueArray).TrimEnd((char)0x00);

            return x;
        }

        /// <summary>
        /// Decodes one value of type TypeId starting at idx and returns it as text. Fixed-width
        /// types read their own width and ignore valueLen_X, which only bounds VCHARN and
        /// BYTEARRAYN as an exclusive end position. The idx increments change only this local copy,
        /// so callers advance their own cursor. PSTRING and unlisted ids return an empty string.
        /// </summary>
        private string GetEventValue(byte TypeId, byte[] b, int idx, int valueLen_X)
        {
            string Value = "";
            switch (TypeId)
            {
                case (byte)EventHistoryDataTypes.VS8:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.ByteToSByte(b[idx]).ToString();
                    idx += 1;
                    break;
                case (byte)EventHistoryDataTypes.VU8:
                case (byte)EventHistoryDataTypes.VCHAR:
                    Value = b[idx].ToString();
                    idx += 1;
                    break;
                case (byte)EventHistoryDataTypes.VS16:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 2, true).ToString();
                    idx += 2;
                    break;
                case (byte)EventHistoryDataTypes.VU16:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 2).ToString();
                    idx += 2;
                    break;
                case (byte)EventHistoryDataTypes.VS32:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 4, true).ToString();
                    idx += 4;
                    break;
                case (byte)EventHistoryDataTypes.VU32:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO2(b, idx, 4).ToString();
                    idx += 4;
                    break;
                case (byte)EventHistoryDataTypes.VFLT32:
                    Value = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToFloatVVO2(b, idx).ToString();
                    idx += 4;
                    break;
                case (byte)EventHistoryDataTypes.VCHARN:
                    {
                        ArrayList valueByte = new ArrayList();

                        for (int i = idx; i < valueLen_X; i++)
                        {
                            if (b[i] > 0x00 && b[i] < 0x20)
                                b[i] = 0x20;
                            valueByte.Add((char)b[i]);
                            idx += 1;
                            if (b[i] == 0x00)
                            {
                                break;
                            }
                        }
                        char[] valueArray = new char[valueByte.Count];
                        valueByte.CopyTo(valueArray);
                        Value = new string(valueArray).TrimEnd((char)0x00);
                        break;
                    }
                case (byte)EventHistoryDataTypes.TSTAMP:
                    {
                        System.DateTime service;
                        try
                        {
                            // Uses the same six-byte layout, fallback to PC time and UTC
                            // conversion as the TSTAMP case in ReadFromByteArrayP2.
                            service = new System.DateTime(2000 + b[idx], b[idx + 1], b[idx + 2], b[idx + 3], b[idx + 4], b[idx + 5]);
                        }
                        catch
                        {
                            // if device sends wrong dates we dont want to break off, just use pc time
                            service = DateTime.Now;
                        }
                        service = service.AddSeconds(actualTimeDifference);
                        System.DateTime utcTime = service.ToUniversalTime();
                        Value = OsSpecificMethods.ToOADate(utcTime).ToString();

                        idx += 6;
                        break;
                    }
                case (byte)EventHistoryDataTypes.BYTEARRAYN:
                    {
                        // Byte arrays are turned into text the same way as VCHARN: each byte
                        // becomes a character, control bytes become spaces and a zero byte ends
                        // the value.
                        ArrayList valueByte = new ArrayList();

                        for (int i = idx; i < valueLen_X; i++)
                        {
                            if (b[i] > 0x00 && b[i] < 0x20)
                                b[i] = 0x20;
                            valueByte.Add((char)b[i]);
                            idx += 1;
                            if (b[i] == 0x00)
                            {
                                break;
                            }
                        }
                        char[] valueArray = new char[valueByte.Count];
                        valueByte.CopyTo(valueArray);
                        Value = new string(valueArray).TrimEnd((char)0x00);
                        break;
                    }
            }

            return Value;
        }

        #endregion

        /// <summary>
        /// Type ids as they appear in a record's TypeId byte: VU8 to VFLT32 are 0 to 6, VCHAR is
        /// 0x0A, VCHARN 0x0B, TSTAMP 0x0C, BYTEARRAYN 0x19 and PSTRING 0x1A.
        /// </summary>
        public enum EventHistoryDataTypes
        {
            VU8 = 0x00,
            VS8,
            VU16,
            VS16,
            VU32,
            VS32,
            VFLT32,
            VCHAR = 0x0A,
            VCHARN,
            TSTAMP,
            BYTEARRAYN = 0x19,
            PSTRING
        }

        /// <summary>
        /// Maps BusId to a localized text through arg.Dictionary.Text. Several ids share one key,
        /// and every id outside 1 to 29, including 0, falls back to the default key.
        /// </summary>
        public string EventItemChangedBy(DtmMethodArgument arg)
        {
            var valueToReturn = "";

            switch (BusId)
            {
                case 1:
                case 6:
                case 14:
                    valueToReturn = arg.Dictionary.Text("alex_sId_484");
                    break;
                case 2:
                case 3:
                case 4:
                case 7:
                case 9:
                case 10:
                case 11:
                case 15:
                    valueToReturn = arg.Dictionary.Text("alex_sId_483");
                    break;
                case 5:
                    valueToReturn = arg.Dictionary.Text("alex_sId_485");
                    break;
                case 8:
                    valueToReturn = arg.Dictionary.Text("alex_sId_486");
                    break;
                case 12:
                    valueToReturn = arg.Dictionary.Text("Morgan_sId_160629_081810");
                    break;
                case 13:
                case 16:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_210225_160614");
                    break;
                case 17:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_220321_091504");
                    break;
                case 18:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_220428_120206");
                    break;
                case 19:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_240708_145244");
                    break;
                case 20:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_240708_145311");
                    break;
                case 21:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_240708_145902");
                    break;
                case 22:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_240708_145943");
                    break;
                case 23:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_240708_150030");
                    break;
                case 24:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_240708_150114");
                    break;
                case 25:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_240708_150322");
                    break;
                case 26:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_230222_145842");
                    break;
                case 27:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_240708_150449");
                    break;
                case 28:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_240708_150536");
                    break;
                case 29:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_240708_150646");
                    break;
                default:
                    valueToReturn = arg.Dictionary.Text("4709");
                    break;
            }
            return valueToReturn;
        }

        /// <summary>
        /// Convert byte0-3 to 1970 utc format and setting it to desired storage formats (follows the document to start the seconds count in the format of 2000-01-01:00-00-00)
        /// </summary>
        private uint SetToUtcPcTime(uint totalSeconds)
        {
            // Adds the device offset actualTimeDifference, reads the sum as seconds since the 1970
            // epoch in PC local time, converts that to UTC and returns seconds since the epoch
            // again. The result therefore differs from the input by the local UTC offset at that
            // moment. Example: in a zone one hour ahead of UTC with an offset of 0, an input of
            // 7200 returns 3600.
            uint TotalSecondsService = totalSeconds + actualTimeDifference;
            System.DateTime d2 = new System.DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(TotalSecondsService);//v3 project
            d2 = d2.ToUniversalTime();
            TimeSpan t2 = d2.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0));
            return (uint)t2.TotalSeconds;
        }

    }
}
