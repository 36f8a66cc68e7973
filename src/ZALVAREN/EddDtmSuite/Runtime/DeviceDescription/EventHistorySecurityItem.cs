/*
 * Holds one security event from a device history and turns its bus id, event type and event state
 * codes into localized texts for display. ReadFromByteArray parses one fixed 12-byte binary record
 * at a shared cursor and advances the cursor past it. Serialize and Deserialize convert the event
 * to and from five semicolon-separated fields. The device date is either kept as a raw number or
 * shifted to UTC seconds by SetToUtcPcTime, depending on the flag passed to the reader.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{

    /// <summary>
    /// Definition/Models for returned data from IOLD.
    /// </summary>
    public class EventHistorySecurityItem : EventHistoryItem
    {
        /// <summary>
        /// Read as a single byte from the binary record or parsed from the third text field;
        /// EventItemChangedBy maps it to a text.
        /// </summary>
        public byte BusId;
        public ushort Index;
        public byte SubIndex;
        public byte TypeId;
        public ushort UnitCode;
        public string Value;
        public string UserName = "";
        public string OldValue = "";
        public byte AdditionalFlag;
        public int StartParamLength_L;
        public byte ParamLength_L;
        public int NrIndices;
        public string Vvo2Index = ""; // added only for 2nd prj version.


        #region EventHistoryParameterItem

        public EventHistorySecurityItem()
        { }

        public EventHistorySecurityItem(string data) =>
            this.Deserialize(data);

        /// <summary>
        /// The version argument does not change parsing: every version is read with the five-field
        /// text form.
        /// </summary>
        public EventHistorySecurityItem(string data, int version)
        {
            this.Deserialize(data);
        }
        #endregion
        #region Serialize/Deserialize
        /// <summary>
        /// Writes id, date, bus id, event type and event state separated by ';', for example
        /// "5;1000;2;1;0". Deserialize reads the fields back in the same order, and EventType and
        /// EventState are inherited from EventHistoryItem.
        /// </summary>
        public override string Serialize()
        {
            string s = "";
            s += EventId.ToString();
            s += ";" + EventDate.ToString();
            s += ";" + BusId.ToString();
            s += ";" + EventType.ToString();
            s += ";" + EventState.ToString();

            return s;
        }

        /// <summary>
        /// Needs at least five fields and ignores any after the fifth. A non-numeric or
        /// out-of-range field makes Parse throw rather than return false. EventType and EventState
        /// accept any ushort here, while the binary reader fills them from single bytes, so only
        /// text can carry values above 255.
        /// </summary>
        public override bool Deserialize(string data)
        {
            string[] items = data.Split(';');

            if (items.Length < 5)
                return false;

            int i = 0;
            EventId = uint.Parse(items[i++]);
            EventDate = uint.Parse(items[i++]);
            BusId = byte.Parse(items[i++]);
            EventType = ushort.Parse(items[i++]);
            EventState = ushort.Parse(items[i++]);

            return true;
        }
        public override bool DeserializeV2(string data)
        {
            return true;
        }

        /// <summary>
        /// Reads one record: id 4 bytes, device date 4, bus id 1, event type 1 and event state 1,
        /// then skips one byte, so idx moves 12 bytes in total. The id and date use BytesToLongVVO2
        /// with a width of 4.
        /// </summary>
        public override bool ReadFromByteArray(byte[] b, ref int idx, bool interpreteDateAsNumber = false)
        {
            // Passes only when at least 12 bytes remain from idx: with idx 0, a 12-byte buffer is
            // read and an 11-byte one returns false. This check exactly covers the 12 bytes the
            // method consumes.
            if (idx + 11 >= b.Length)
                return false;

            EventId = (uint)ByteArray.BytesToLongVVO2(b, idx, 4);
            idx += 4;

            EventDateDevice = (uint)ByteArray.BytesToLongVVO2(b, idx, 4);
            // With interpreteDateAsNumber, the raw device seconds are kept unchanged; otherwise
            // SetToUtcPcTime adds the device offset and applies the local-to-UTC shift.
            // EventDateDevice always keeps the raw value either way.
            EventDate = interpreteDateAsNumber == true ? EventDateDevice : SetToUtcPcTime(EventDateDevice);
            InterpreteEventDateAsNumber = interpreteDateAsNumber;
            idx += 4;

            BusId = b[idx];
            idx += 1;

            EventType = b[idx];
            idx += 1;

            EventState = b[idx];
            idx += 1;

            // The twelfth byte is stepped over without being read, so idx lands on the start of
            // the next record.
            idx += 1;

            return true;
        }

        public override bool ReadFromByteArrayP2(byte[] b, ref int idx)
        {
            return true;
        }

        public override bool ReadFromByteArrayPlicsMobile2(byte[] banswer, ref int idx)
        {
            return true;
        }

        /// <summary>
        /// Maps EventType 0, 1 and 2 to localized texts through arg.Dictionary.Text; any other
        /// value returns an empty string.
        /// </summary>
        public string GetEventType(DtmMethodArgument arg)
        {
            var valueToReturn = "";

            switch (EventType)
            {
                case 0:
                    valueToReturn = arg.Dictionary.Text("alex_sId_236");
                    break;
                case 1:
                    valueToReturn = arg.Dictionary.Text("alex_sId_4");
                    break;
                case 2:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_220112_160535");
                    break;
            }

            return valueToReturn;
        }

        /// <summary>
        /// Only an EventState of exactly 1 counts as critical, and GetEventState gives that state
        /// its own text.
        /// </summary>
        public bool IsCriticalSecurityEvent(DtmMethodArgument arg)
        {
            return EventState == 1;
        }

        /// <summary>
        /// State 0 and state 1 each have their own text; every other value, such as 2 or 255,
        /// shares a third one.
        /// </summary>
        public string GetEventState(DtmMethodArgument arg)
        {
            if (EventState == 0)
                return arg.Dictionary.Text("Alex_sId_510");
            else if (EventState == 1)
                return arg.Dictionary.Text("KellyJ_sId_180926_111456");
            else
                return arg.Dictionary.Text("KellyJ_sId_220112_160659");
        }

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

        private string GetEventValue(byte TypeId, byte[] b, int idx, int valueLen_X)
        {
            string Value = "";
            switch (TypeId)
            {
                case (byte)EventHistoryDataTypes.VS8:
                    Value = ByteArray.ByteToSByte(b[idx]).ToString();
                    idx += 1;
                    break;
                case (byte)EventHistoryDataTypes.VU8:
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
        /// Performs the same BusId lookup as the parameter event for ids 1 to 18, but uses
        /// different keys for 19 and 20. Every other id, including 0 and anything above 20, returns
        /// an empty string instead of a default text.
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
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_221213_151831");
                    break;
                case 20:
                    valueToReturn = arg.Dictionary.Text("KellyJ_sId_230222_145842");
                    break;
                default:
                    valueToReturn = "";
                    break;
            }
            return valueToReturn;
        }

        /// <summary>
        /// Convert byte0-3 to 1970 utc format and setting it to desired storage formats (follows the document to start the seconds count in the format of 2000-01-01:00-00-00)
        /// </summary>
        private uint SetToUtcPcTime(uint totalSeconds)
        {
            // Uses the same conversion as the parameter event: the offset is added, the sum is
            // read as local seconds since the 1970 epoch, shifted to UTC and returned as seconds.
            // Example: in a zone two hours behind UTC with an offset of 0, an input of 3600
            // returns 10800.
            uint TotalSecondsService = totalSeconds + actualTimeDifference;
            System.DateTime d2 = new System.DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(TotalSecondsService);//v3 project
            d2 = d2.ToUniversalTime();
            TimeSpan t2 = d2.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0));
            return (uint)t2.TotalSeconds;
        }

    }
}
