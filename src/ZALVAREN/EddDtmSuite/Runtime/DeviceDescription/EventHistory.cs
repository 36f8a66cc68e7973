/*
 * Holds a device's event list (status, parameter and security records) together with identifying
 * device data, and moves it between three forms: raw device bytes, an XML text or file, and
 * objects. The static Eval methods parse a byte buffer: a 2-byte record count, a 1-byte history
 * type, then fixed 20-byte records, each read by a new item from the shared index. Serialize
 * writes the header as root attributes and each item as a child element named by a type letter
 * plus index. Deserialize reverses this and picks the item class from that letter. Each item keeps
 * a corrected event date and the raw device date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Enthält Liste mit Statusmeldungen
    /// </summary>
    public class EventHistory
    {
        /// <summary>
        /// Slots in list order; a slot can stay null when a byte buffer ended early or an item was
        /// never assigned, so every reader checks for null or uses a type test.
        /// </summary>
        private EventHistoryItem[] items;
        /// <summary>
        /// Set only by Serialize(fileName): emptied at the start and filled with the exception
        /// message when saving fails.
        /// </summary>
        public string LastError = "";

        /// <summary>
        /// Written as the "version" attribute and chooses how Deserialize parses items;
        /// EvalParameter, EvalEvents and EvalSecurityEvents create histories with version 1.
        /// </summary>
        private byte version;
        private string deviceTypeNo;
        private string deviceTag;
        private string deviceName;
        private string serialNumber;
        private string serialNumberAscii;
        private string dtmVersion;
        /// <summary>
        /// Seconds since 1970-01-01; 0 means no time is known, which is also what Deserialize sets
        /// when the attribute is missing.
        /// </summary>
        private long lastUpdate;

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public EventHistory()
        {
            // Version 3 means XML written by Serialize keeps serialnumberAscii; its items use the
            // version 2 layout.
            version = 3;
            items = new EventHistoryItem[0];
            // Set Default Values
            deviceTypeNo = "";
            deviceTag = "";
            deviceName = "";
            serialNumber = "";
            serialNumberAscii = "";
            dtmVersion = "";

            lastUpdate = 0;
        }

        /// <summary>
        /// Creates count empty slots that callers fill through the indexer; Add and the Eval
        /// methods build their results this way.
        /// </summary>
        public EventHistory(int count, byte version, long lastUpdate)
        {
            this.version = version;
            items = new EventHistoryItem[count];

            for (int i = 0; i < count; i++)
                items[i] = null;

            // Set Default Values
            deviceTypeNo = "";
            deviceTag = "";
            deviceName = "";
            serialNumber = "";
            serialNumberAscii = "";
            dtmVersion = "";

            this.lastUpdate = lastUpdate;

        }

        /// <summary>
        /// Counts slots, including null ones.
        /// </summary>
        public int Count
        {
            get
            {
                return items.Length;
            }
        }

        public byte Version
        {
            get
            {
                return version;
            }
        }

        public string DeviceTypeNo
        {
            get
            {
                return deviceTypeNo;
            }
            set
            {
                deviceTypeNo = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                serialNumber = value;
            }
        }

        public string SerialNumberAscii
        {
            get
            {
                return serialNumberAscii;
            }
            set
            {
                serialNumberAscii = value;
            }
        }

        public string DeviceTag
        {
            get
            {
                return deviceTag;
            }
            set
            {
                deviceTag = value;
            }
        }

        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
            }
        }

        public string DtmVersion
        {
            get
            {
                return dtmVersion;
            }
            set
            {
                dtmVersion = value;
            }
        }

        /// <summary>
        /// Date where the event list was read, format in UT//UTC
        /// </summary>
        public long LastUpdate
        {
            get
            {
                return lastUpdate;
            }
            set
            {
                lastUpdate = value;
            }
        }

        /// <summary>
        /// Date where the event list was read, format in hours, minutes and seconds
        /// </summary>
        public string LastUpdateString
        {
            get
            {
                // Example: lastUpdate 86400 gives 1970-01-02 00:00:00, formatted with the current
                // culture and with no time zone conversion.
                DateTime alteZeit1970 = new DateTime(1970,1,1,0,0,0);
                DateTime teit = alteZeit1970.AddSeconds(lastUpdate);
                return teit.ToString();
            }
        }

        /// <summary>
        /// Returns the highest EventId among status items only, so ids 5, 9 and 3 give 9; a list
        /// without status items, or an empty list, gives 0.
        /// </summary>
        public uint GetLastStatusEventId()
        {
            if (items.Length != 0)
            {
                uint id = 0;
                foreach (EventHistoryItem ev in items)
                {
                    EventHistoryStatusItem ev2 = ev as EventHistoryStatusItem;
                    if (ev2 != null)
                    {
                        if (ev2.EventId > id)
                            id = ev2.EventId;
                    }
                }
                return id;
            }
            return 0;
        }

        /// <summary>
        /// Same scan as GetLastStatusEventId, restricted to parameter items.
        /// </summary>
        public uint GetLastParameterEventId()
        {
            if (items.Length != 0)
            {
                uint id = 0;
                foreach (EventHistoryItem ev in items)
                {
                    EventHistoryParameterItem ev2 = ev as EventHistoryParameterItem;
                    if (ev2 != null)
                    {
                        if (ev2.EventId > id)
                            id = ev2.EventId;
                    }
                }
                return id;
            }
            return 0;
        }

        /// <summary>
        /// Same scan as GetLastStatusEventId, restricted to security items.
        /// </summary>
        public uint GetLastSecurityEventId()
        {
            if (items.Length != 0)
            {
                uint id = 0;
                foreach (EventHistoryItem ev in items)
                {
                    EventHistorySecurityItem ev2 = ev as EventHistorySecurityItem;
                    if (ev2 != null)
                    {
                        if (ev2.EventId > id)
                            id = ev2.EventId;
                    }
                }
                return id;
            }
            return 0;
        }

        /// <summary>
        /// index
        /// </summary>
        public EventHistoryItem this[int index]
        {
            get
            {
                // An index past the end reads as null instead of throwing.
                if (index < items.Length)
                    return items[index];
                return null;
            }
            set
            {
                // Writes past the end are dropped silently, so the array size fixed at
                // construction never grows.
                if (index < items.Length)
                    items[index] = value;
            }
        }

        /// <summary>
        /// Returns a new history with this list's items followed by evh's; neither input changes,
        /// and both share the item objects. Example: 2 items here and 3 in evh give 5 slots, with
        /// evh's items at 2 to 4. The result keeps this list's version but takes evh's LastUpdate.
        /// </summary>
        public EventHistory Add(EventHistory evh)
        {
            EventHistory data = new EventHistory(items.Length + evh.Count, version, evh.LastUpdate);

            for (int i = 0; i < items.Length; i++)
                data[i] = items[i];
            for (int i = 0; i < evh.Count; i++)
                data[i + items.Length] = evh[i];

            // A non-empty DeviceTypeNo in evh means evh carries device data, so all six device
            // fields come from it; otherwise all six are kept from this list, never a mix.
            if (evh.DeviceTypeNo != "")
            {
                data.DeviceName = evh.DeviceName;
                data.DeviceTag = evh.DeviceTag;
                data.DeviceTypeNo = evh.DeviceTypeNo;
                data.SerialNumber = evh.SerialNumber;
                data.SerialNumberAscii = evh.SerialNumberAscii;
                data.DtmVersion = evh.DtmVersion;
            }
            else
            {
                data.DeviceName = DeviceName;
                data.DeviceTag = DeviceTag;
                data.DeviceTypeNo = DeviceTypeNo;
                data.SerialNumber = SerialNumber;
                data.SerialNumberAscii = SerialNumberAscii;
                data.DtmVersion = DtmVersion;
            }

            return data;
        }

        /// <summary>
        /// The root holds the header attributes; each non-null item becomes an empty child whose
        /// "d" attribute holds its semicolon text from Serialize.
        /// </summary>
        private XmlDocument serializeToXml()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<EventHistory/>");

            doc.DocumentElement.SetAttribute("version", version.ToString());
            doc.DocumentElement.SetAttribute("serialnumber", serialNumber.ToString());
            doc.DocumentElement.SetAttribute("serialnumberAscii", SerialNumberAscii.ToString());
            doc.DocumentElement.SetAttribute("deviceid", deviceTypeNo.ToString());
            doc.DocumentElement.SetAttribute("devicetag", deviceTag.ToString());
            doc.DocumentElement.SetAttribute("devicename", deviceName.ToString());
            doc.DocumentElement.SetAttribute("dtmversion", dtmVersion.ToString());
            doc.DocumentElement.SetAttribute("lastUpdate", lastUpdate.ToString());

            // The name is a type letter (i status, k parameter, s security) plus the slot index
            // padded to at least three digits: slot 7 of a status item gives "i007", slot 1234
            // gives "i1234". Deserialize only looks at the first letter, and null slots write no
            // element.
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] != null)
                {
                    if (items[i] is EventHistoryStatusItem)
                    {
                        XmlElement xml_i = doc.CreateElement("i" + i.ToString("000"));
                        xml_i.SetAttribute("d", items[i].Serialize());
                        doc.DocumentElement.AppendChild(xml_i);
                    }
                    if (items[i] is EventHistoryParameterItem)
                    {
                        XmlElement xml_i = doc.CreateElement("k" + i.ToString("000"));
                        xml_i.SetAttribute("d", items[i].Serialize());
                        doc.DocumentElement.AppendChild(xml_i);
                    }
                    if (items[i] is EventHistorySecurityItem)
                    {
                        XmlElement xml_i = doc.CreateElement("s" + i.ToString("000"));
                        xml_i.SetAttribute("d", items[i].Serialize());
                        doc.DocumentElement.AppendChild(xml_i);
                    }
                }
            }
            return doc;
        }

        public string Serialize()
        {
            return serializeToXml().OuterXml;
        }

        /// <summary>
        /// Returns false instead of throwing when saving fails; the reason is in LastError.
        /// </summary>
        public bool Serialize(string fileName)
        {
            LastError = "";

            try
            {
                serializeToXml().Save(fileName);
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Derived on every read from the current DeviceTypeNo, so it reflects whichever device
        /// data was set last.
        /// </summary>
        public bool InterpreteEventDateAsOperatingHours
        {
            get
            {
                return P3Functions.IsSwing(DeviceTypeNo);
            }
        }

        /// <summary>
        /// Fills this history from XML made by Serialize. It returns false for empty text, text
        /// that doesn't parse, or a root not named EventHistory; in those cases no field is
        /// changed.
        /// </summary>
        public bool Deserialize(string xml)
        {
            if (xml == "")
                return false;

            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities the text refers
            // to.
            doc.XmlResolver = null;

            try
            {
                doc.LoadXml(xml);
            }
            catch
            {
                return false;
            }

            if(doc.DocumentElement==null)
                return false;

            if (doc.DocumentElement.Name != "EventHistory")
                return false;

            // Version is read before everything else because it decides both the serialnumberAscii
            // handling and the item format.
            version = byte.Parse(doc.DocumentElement.GetAttribute("version"));

            serialNumber = doc.DocumentElement.GetAttribute("serialnumber");
            if (version <= 2)
            {
                // Versions up to 2 wrote no ASCII serial number, so the plain serial number fills
                // that field.
                serialNumberAscii = serialNumber;
            }
            else
            {
                serialNumberAscii = doc.DocumentElement.GetAttribute("serialnumberAscii");
            }

            deviceTypeNo = doc.DocumentElement.GetAttribute("deviceid");
            deviceTag = doc.DocumentElement.GetAttribute("devicetag");
            deviceName = doc.DocumentElement.GetAttribute("devicename");

            dtmVersion = doc.DocumentElement.GetAttribute("dtmversion");

            if (doc.DocumentElement.HasAttribute("lastUpdate"))
            {
                // Files without this attribute load with lastUpdate 0.
                lastUpdate = long.Parse(doc.DocumentElement.GetAttribute("lastUpdate"));
            }
            else
            {
                lastUpdate = 0;
            }

            // Items are rebuilt for the versions written here, 3 or older; for newer versions the
            // existing items array is left as it is.
            if (version <= 3)
            {
                int cnt = doc.DocumentElement.ChildNodes.Count;
                items = new EventHistoryItem[cnt];

                for (int i = 0; i < cnt; i++)
                    items[i] = null;

                // deviceTypeNo has already been read from this XML, so the flag matches the loaded
                // device rather than the previous contents.
                bool r = InterpreteEventDateAsOperatingHours;

                int z = 0;
                foreach (XmlElement i in doc.DocumentElement.ChildNodes)
                {
                    // The version is passed to the item constructor, which parses version 1 text
                    // without the device date and version 2 or later text with it.
                    EventHistoryItem ev = EventHistoryItem.ReadItemFromXmlData(i.Name, i.GetAttribute("d"), version);
                    ev.InterpreteEventDateAsNumber=r;
                    items[z++] = ev;
                }
            }
            return true;
        }

        public static EventHistory EvalParameter(List<byte> eventData, DtmMethodArgument arg, Transactions transactions)
        {
            return EvalParameter(eventData.ToArray(), arg, transactions);
        }

        /// <summary>
        /// Parses a parameter event buffer into a new version-1 history stamped with the current
        /// time, then lets the P3Functions found for the context's function namespace correct the
        /// values.
        /// </summary>
        public static EventHistory EvalParameter(byte[] eventData, DtmMethodArgument arg, Transactions transactions)
        {
            // Seconds from 1970 to the local clock's current time, used as LastUpdate of the new
            // list.
            TimeSpan ts = DateTime.Now.Subtract(new DateTime(1970, 1, 1,0,0,0));

            long currentTime = (long)ts.TotalSeconds;

            uint eventdatetimedeviation = 0;

            // Offset added to every device timestamp; stays 0 when the variable is missing or
            // reading it throws.
            try
            {
                if (arg.Variables.GetVariable("ActualTimeDifference") != null)
                    eventdatetimedeviation = (uint)arg.Variables.GetVariable("ActualTimeDifference").ValueLong;
            }
            catch
            {
                eventdatetimedeviation = 0;
            }

            EventHistory data = null;

            // An empty buffer gives null, not an empty history.
            if (eventData.Length == 0)
                return null;
            
            // Through "as", any other function object yields null, and the value correction below
            // is skipped.
            P3Functions f = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as P3Functions;

            int idx=0;
            // Header: a 2-byte record count read at offset 0 (0 to 65535), then one history type
            // byte, so records start at offset 3.
            int count = (int)ByteArray.BytesToLongVVO2(eventData, idx, 2, false);
            idx += 2;

            byte historyType = eventData[idx];
            idx ++;
            
            // Slots are created for every announced record even when the type byte isn't 1,
            // leaving them all null in that case.
            data = new EventHistory(count, 1, currentTime);
            
            if(historyType==1)
            { 

                for (int i = 0; i < count; i++)
                {
                    EventHistoryParameterItem hi = new EventHistoryParameterItem();
                    // Must be set before ReadFromByteArray, because that method corrects the
                    // device date with this offset while reading.
                    hi.ActualTimeDifference = eventdatetimedeviation;
                    if (!hi.ReadFromByteArray(eventData, ref idx))
                    {
                        // A record that would run past the buffer ends the loop; that slot and the
                        // ones after it stay null. Example: count 3 with only 43 bytes fills 2
                        // slots, since 3 + 2 × 20 = 43.
                        break;
                    }
                    data[i] = hi;
                }
            }
            if (f != null)
            {
            // Gets a new argument built from the caller's variables, context, dictionary and
            // parameter list, with 0 in the fourth position.
            f.EventListParameterValueCorrections(new DtmMethodArgument(arg.Variables,arg.Context,arg.Dictionary,0,arg.ParameterList), data,transactions);
            }

            return data;
        }

        public static EventHistory EvalEvents(List<byte> eventData, DtmMethodArgument arg)
        {
            return EvalEvents(eventData.ToArray(), arg);
        }

        /// <summary>
        /// Same header and record loop as EvalParameter, but builds status items and applies no
        /// value correction afterwards.
        /// </summary>
        public static EventHistory EvalEvents(byte[] eventData, DtmMethodArgument arg)
        {
            TimeSpan ts = DateTime.Now.Subtract(new DateTime(1970, 1, 1,0,0,0));

            long currentTime = (long)ts.TotalSeconds;

            EventHistory data = null;
            uint eventdatetimedeviation = 0;
            try
            {
                if (arg.Variables.GetVariable("ActualTimeDifference") != null)
                    eventdatetimedeviation = (uint)arg.Variables.GetVariable("ActualTimeDifference").ValueLong;
            }
            catch
            {
                eventdatetimedeviation = 0;
            }

            if (eventData.Length == 0)
                return null;

            byte[] sta= eventData;

            int idx = 0;
            int count = (int)ByteArray.BytesToLongVVO2(sta, idx, 2, false);
            idx += 2;

            byte historyType = sta[idx];
            idx ++;

            data = new EventHistory(count, 1, currentTime);

            if (historyType == 1)
            {
                for (int i = 0; i < count; i++)
                {
                    EventHistoryItem hi = new EventHistoryStatusItem();
                    hi.ActualTimeDifference = eventdatetimedeviation;
                    if (!hi.ReadFromByteArray(sta, ref idx))
                    {
                        break;
                    }
                    data[i] = hi;
                }
            }

            return data;
        }

        public static EventHistory EvalSecurityEvents(List<byte> eventData, DtmMethodArgument arg)
        {
            return EvalSecurityEvents(eventData.ToArray(), arg);
        }

        /// <summary>
        /// Same header and record loop as EvalEvents, building security items.
        /// </summary>
        public static EventHistory EvalSecurityEvents(byte[] eventData, DtmMethodArgument arg)
        {
            TimeSpan ts = DateTime.Now.Subtract(new DateTime(1970, 1, 1,0,0,0));

            long currentTime = (long)ts.TotalSeconds;

            EventHistory data = null;
            uint eventdatetimedeviation = 0;
            try
            {
                if (arg.Variables.GetVariable("ActualTimeDifference") != null)
                    eventdatetimedeviation = (uint)arg.Variables.GetVariable("ActualTimeDifference").ValueLong;
            }
            catch
            {
                eventdatetimedeviation = 0;
            }

            if (eventData.Length == 0)
                return null;

            byte[] sta = eventData;

            int idx = 0;
            int count = (int)ByteArray.BytesToLongVVO2(sta, idx, 2, false);
            idx += 2;

            byte historyType = sta[idx];
            idx ++;

            data = new EventHistory(count, 1,currentTime);

            if (historyType == 1)
            {
                for (int i = 0; i < count; i++)
                {
                    EventHistoryItem hi = new EventHistorySecurityItem();
                    hi.ActualTimeDifference = eventdatetimedeviation;
                    if (!hi.ReadFromByteArray(sta, ref idx))
                    {
                        break;
                    }
                    data[i] = hi;
                }
            }

            return data;
        }
    }

    /// <summary>
    /// Abstrakte Basisklasse für eine Statussmeldungen.
    /// Enthält Grundlegende Attribute und Informationen
    /// </summary>
    public abstract class EventHistoryItem : IComparable
    {

        /// <summary>
        /// Serialize writes an item as one semicolon-separated line; Deserialize and DeserializeV2
        /// read the version 1 and version 2 forms of that line; the ReadFromByteArray variants
        /// consume one binary record and advance idx past it.
        /// </summary>
        public abstract string Serialize();
        public abstract bool Deserialize(string data);
        public abstract bool DeserializeV2(string data);
        public abstract bool ReadFromByteArray(byte[] b, ref int idx,bool interpreteDateAsNumber=false);

        public abstract bool ReadFromByteArrayP2(byte[] b, ref int idx);

        public abstract bool ReadFromByteArrayPlicsMobile2(byte[] b, ref int idx);

        public uint EventId { get; set; }
        /// <summary>
        /// Event time in seconds since 1970 after time correction, or the raw value when it is read
        /// as a number.
        /// </summary>
        public uint EventDate { get; set; }

        /// <summary>
        /// The timestamp exactly as the device sent it, before correction.
        /// </summary>
        public uint EventDateDevice { get; set; }

        public uint EventType { get; set; }
        public uint EventState { get; set; }

        public uint actualTimeDifference
        {
            get;
            set;
        }

        /// <summary>
        /// A handler on SetTimeToLocalTime replaces the default ToLocalTime conversion in
        /// EventDateTimeString.
        /// </summary>
        public delegate DateTime ToLocalTimeEvent(DateTime dt);

        public event ToLocalTimeEvent SetTimeToLocalTime;

        /// <summary>
        /// In operating-hours mode, EventDate 1234 shows as "1234h"; otherwise EventDate is read as
        /// UTC seconds since 1970 and shown in local time, through the handler if one is attached.
        /// </summary>
        public string EventDateTimeString
        {
            get
            {
                if(InterpreteEventDateAsNumber)
                {
                    return string.Format("{0}h", EventDate);
                }
                else
                {
                DateTime alteZeit1970 = new DateTime(1970, 1, 1,0,0,0);
                DateTime teit = alteZeit1970.AddSeconds(EventDate);
                    if (SetTimeToLocalTime != null)
                        teit = SetTimeToLocalTime(teit);
                    else
                        teit = teit.ToLocalTime();
                return teit.ToString();
            }
        }
        }


        /// <summary>
        /// No time zone conversion; the DateTime has unspecified kind.
        /// </summary>
        public DateTime EventDateTime
        {
            get
            {
                DateTime alteZeit1970 = new DateTime(1970, 1, 1,0,0,0);
                DateTime teit = alteZeit1970.AddSeconds(EventDate);
                return teit;
            }
        }

        /// <summary>
        /// Formats EventDate converted with ToLocalTime, never through SetTimeToLocalTime.
        /// </summary>
        public string EventDateTimeDeviceString
        {
            get
            {
                DateTime alteZeit1970 = new DateTime(1970, 1, 1,0,0,0);
                DateTime teit = alteZeit1970.AddSeconds(EventDate);
                teit = teit.ToLocalTime();
                return teit.ToString();
            }
        }

        /// <summary>
        /// The raw device seconds as a DateTime, with no correction or zone conversion.
        /// </summary>
        public DateTime EventDateTimeDevice
        {
            get
            {
                DateTime alteZeit1970 = new DateTime(1970, 1, 1,0,0,0);
                DateTime teit = alteZeit1970.AddSeconds(EventDateDevice);
                return teit;
            }
        }

        /// <summary>
        /// Like EventDateTime but converted with ToLocalTime, which treats the unspecified kind as
        /// UTC.
        /// </summary>
        public DateTime EventDateTimeLocal
        {
            get
            {
                DateTime alteZeit1970 = new DateTime(1970, 1, 1,0,0,0);
                DateTime teit = alteZeit1970.AddSeconds(EventDate);
                teit = teit.ToLocalTime();
                return teit;
            }
        }

        public uint ActualTimeDifference
        {
            get
            {
                return actualTimeDifference;
            }
            set
            {
                actualTimeDifference = value;
            }
        }
        

        /// <summary>
        /// Picks the item class from the first letter of the element name, matching the letters
        /// Serialize writes; a name starting with another letter returns null.
        /// </summary>
        public static EventHistoryItem ReadItemFromXmlData(string itemName,string data,int version)
        {
            EventHistoryItem item = null;

            if(itemName.StartsWith("i"))
            {
                item=new EventHistoryStatusItem(data, version);
            }
            if (itemName.StartsWith("k"))
            {
                item = new EventHistoryParameterItem(data, version);
            }
            if (itemName.StartsWith("s"))
            {
                item = new EventHistorySecurityItem(data, version);
            }
            return item;
        }

        /// <summary>
        /// Orders items by EventDate, so sorting a list of items puts them in chronological order.
        /// </summary>
        public int CompareTo(object obj)
        {
            EventHistoryItem item = obj as EventHistoryItem;
            return this.EventDate.CompareTo(item.EventDate);
        }


        /// <summary>
        /// True means EventDate is an hour count, not a timestamp; it changes how
        /// EventDateTimeString formats the date.
        /// </summary>
        public bool InterpreteEventDateAsNumber
        {
            get;
            set;
        } = false;

        protected EventHistoryItem()
        {

        }
    }

    /// <summary>
    /// Status event with NAMUR category, code, service and domain values for the event and the
    /// device.
    /// </summary>
    public class EventHistoryStatusItem : EventHistoryItem
    {
        public uint EventZalvarenService { get; set; }
        public ushort EventZalvarenCode { get; set; }

        public ushort DeviceZalvarenCode { get; set; }
        public byte EventNamur { get; set; }
        public byte EventDomain { get; set; }

        public byte DeviceNamur { get; set; }

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public EventHistoryStatusItem()
        { }

        public EventHistoryStatusItem(string data)
        {
            Deserialize(data);
        }

        public EventHistoryStatusItem(string data, int version)
        {
            // Version 1 has no device date; version 2 and later read it too.
            if(version==1)
            Deserialize(data);
            else if(version>=2)
            DeserializeV2(data);
        }

        /// <summary>
        /// Fields are written in a fixed order that DeserializeV2 reads back; the tenth field,
        /// EventDateDevice, is the one version 1 text doesn't have.
        /// </summary>
        public override string Serialize()
        {
            string str = "";

            str += this.EventId.ToString();
            str += ";" + this.EventType.ToString();
            str += ";" + this.EventDate.ToString();
            str += ";" + this.EventNamur.ToString();
            str += ";" + this.EventZalvarenCode.ToString();
            str += ";" + this.EventZalvarenService.ToString();
            str += ";" + this.EventDomain.ToString();
            str += ";" + this.DeviceNamur.ToString();
            str += ";" + this.DeviceZalvarenCode.ToString();
            str += ";" + this.EventDateDevice.ToString();
            return str;
        }

        /// <summary>
        /// Version 1 text: needs at least 9 fields and leaves EventDateDevice unchanged; a field
        /// that does not parse throws instead of returning false.
        /// </summary>
        public override bool Deserialize(string data)
        {
            string[] strPara = data.Split(new char[] { ';' });
            if (strPara.Length < 9)
                return false;
            int idx = 0;
            this.EventId = uint.Parse(strPara[idx++]);
            this.EventType = byte.Parse(strPara[idx++]);
            this.EventDate = uint.Parse(strPara[idx++]);
            this.EventNamur = byte.Parse(strPara[idx++]);
            this.EventZalvarenCode = ushort.Parse(strPara[idx++]);
            this.EventZalvarenService = uint.Parse(strPara[idx++]);
            this.EventDomain = byte.Parse(strPara[idx++]);
            this.DeviceNamur = byte.Parse(strPara[idx++]);
            this.DeviceZalvarenCode = ushort.Parse(strPara[idx++]);
            return true;
        }

        /// <summary>
        /// Version 2 text: the 9 version 1 fields followed by EventDateDevice.
        /// </summary>
        public override bool DeserializeV2(string data)
        {
            string[] strPara = data.Split(new char[] { ';' });
            if (strPara.Length < 9)
                return false;
            int idx = 0;
            this.EventId = uint.Parse(strPara[idx++]);
            this.EventType = byte.Parse(strPara[idx++]);
            this.EventDate = uint.Parse(strPara[idx++]);
            this.EventNamur = byte.Parse(strPara[idx++]);
            this.EventZalvarenCode = ushort.Parse(strPara[idx++]);
            this.EventZalvarenService = uint.Parse(strPara[idx++]);
            this.EventDomain = byte.Parse(strPara[idx++]);
            this.DeviceNamur = byte.Parse(strPara[idx++]);
            this.DeviceZalvarenCode = ushort.Parse(strPara[idx++]);
            this.EventDateDevice = uint.Parse(strPara[idx++]);
            return true;
        }

        /// <summary>
        /// Record layout in bytes: id 4, type 1, date 4, event NAMUR 1, event code 2, service 4,
        /// domain 1, device NAMUR 1, device code 2, 20 in total. On a short buffer nothing is read
        /// and idx stays where it was.
        /// </summary>
        public override bool ReadFromByteArray(byte[] b, ref int idx,bool interpreteDateAsNumber=false)
        {
            // A record is 20 bytes; it may end exactly at the end of the array.
            if (idx + 20 > b.Length)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("Error while evaluating events: data.Length={0}, idx_now={1}, idx_after={2}!", b.Length, idx, idx + 20));
                return false;
            }

            this.EventId = (uint)ByteArray.BytesToLongVVO2(b, idx, 4, false); idx += 4;
            this.EventType = b[idx]; idx += 1;
            this.EventDateDevice = (uint)ByteArray.BytesToLongVVO2(b, idx, 4, false);
            // In number mode the raw value is kept unchanged; otherwise the offset and zone
            // correction of SetCorrectTime apply.
            this.EventDate = interpreteDateAsNumber ? this.EventDateDevice : SetCorrectTime(this.EventDateDevice); 
            InterpreteEventDateAsNumber = interpreteDateAsNumber;
            idx += 4;
            this.EventNamur = b[idx]; idx += 1;
            this.EventZalvarenCode = (ushort)ByteArray.BytesToLongVVO2(b, idx, 2, false); idx += 2;
            this.EventZalvarenService = (uint)ByteArray.BytesToLongVVO2(b, idx, 4, false); idx += 4;
            this.EventDomain = b[idx]; idx += 1;
            this.DeviceNamur = b[idx]; idx += 1;
            this.DeviceZalvarenCode = (ushort)ByteArray.BytesToLongVVO2(b, idx, 2, false); idx += 2;

            return true;

        }

        /// <summary>
        /// Same 20-byte layout and time correction as ReadFromByteArray, but the number-mode flag
        /// is never set and no debug line is written.
        /// </summary>
        public override bool ReadFromByteArrayP2(byte[] b, ref int idx)
        {
            if (idx + 20 > b.Length)
                return false;

            this.EventId = (uint)ByteArray.BytesToLongVVO2(b, idx, 4, false); idx += 4;
            this.EventType = b[idx]; idx += 1;
            this.EventDateDevice = (uint)ByteArray.BytesToLongVVO2(b, idx, 4, false);
            this.EventDate = SetCorrectTime(this.EventDateDevice); idx += 4;
            this.EventNamur = b[idx]; idx += 1;
            this.EventZalvarenCode = (ushort)ByteArray.BytesToLongVVO2(b, idx, 2, false); idx += 2;
            this.EventZalvarenService = (uint)ByteArray.BytesToLongVVO2(b, idx, 4, false); idx += 4;
            this.EventDomain = b[idx]; idx += 1;
            this.DeviceNamur = b[idx]; idx += 1;
            this.DeviceZalvarenCode = (ushort)ByteArray.BytesToLongVVO2(b, idx, 2, false); idx += 2;

            return true;

        }

        /// <summary>
        /// Identical to ReadFromByteArrayP2.
        /// </summary>
        public override bool ReadFromByteArrayPlicsMobile2(byte[] b, ref int idx)
        {
            if (idx + 20 > b.Length)
                return false;

            this.EventId = (uint)ByteArray.BytesToLongVVO2(b, idx, 4, false); idx += 4;
            this.EventType = b[idx]; idx += 1;
            this.EventDateDevice = (uint)ByteArray.BytesToLongVVO2(b, idx, 4, false);
            this.EventDate = SetCorrectTime(this.EventDateDevice); idx += 4;
            this.EventNamur = b[idx]; idx += 1;
            this.EventZalvarenCode = (ushort)ByteArray.BytesToLongVVO2(b, idx, 2, false); idx += 2;
            this.EventZalvarenService = (uint)ByteArray.BytesToLongVVO2(b, idx, 4, false); idx += 4;
            this.EventDomain = b[idx]; idx += 1;
            this.DeviceNamur = b[idx]; idx += 1;
            this.DeviceZalvarenCode = (ushort)ByteArray.BytesToLongVVO2(b, idx, 2, false); idx += 2;

            return true;

        }

        /// <summary>
        /// Type 1 and type 2 map to two dictionary texts; any other type gives an empty string.
        /// </summary>
        public string EventTypeString(DtmMethodArgument arg)
        {
            string str = "";
            if (this.EventType == 1)
                str = arg.Dictionary.Text("torberio_sId_275");
            if (this.EventType == 2)
                str = arg.Dictionary.Text("torberio_sId_276");
            return str;
        }

        //------------------------------------------------
        // on the fly correction of the transmitted time
        private uint SetCorrectTime(uint totalSeconds)

        {

            // absolute event date, corrected by the time difference

            uint eventdate = totalSeconds + actualTimeDifference;

            // Unspecified kind, so ToUniversalTime below treats this value as local time.
            DateTime alteZeit1970 = new DateTime(1970, 1, 1,0,0,0);

            DateTime teit = alteZeit1970.AddSeconds(eventdate);

            // Converting from assumed local time to UTC removes the local UTC offset. Example: in
            // a zone one hour ahead of UTC, 3600 seconds with offset 0 becomes 1970-01-01 00:00
            // UTC, which gives 0.
            teit = teit.ToUniversalTime();

            TimeSpan ts = teit.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));

            // Back to whole seconds since 1970, the unit EventDate is stored in.
            return (uint)ts.TotalSeconds;

        }

    }
}
