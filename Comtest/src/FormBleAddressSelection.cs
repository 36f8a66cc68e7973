/*
 * Shows a dialog that lists Bluetooth LE devices from scan-response XML and lets the user pick
 * one. The caller passes each scan result to ShowDevices as a <devices> element holding <device>
 * elements. getDeviceInfosFromXML decodes each device element into a DeviceProperties object.
 * ShowDevices then merges the results into list rows keyed by MAC address, and each row keeps a
 * device object in its Tag that counts missed scans and records when the device was last seen. A
 * row is greyed out and cannot be chosen once the device has disappeared, is not connectable or is
 * not VVO capable. Choosing a row with the Select button, Enter or a double-click fills
 * selectedMacAddress and selectedShortName and closes the dialog with OK. Column clicks re-sort
 * the list through EntryComparer, and hovering over a row shows a label as a tooltip, which a
 * timer hides again.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace ZALVAREN.Comtest
{
    public class FormBleAddressSelection : Form
	{
		/// <summary>
		/// Set only by acceptSelectedAddress, from the chosen row's device.MACAddress; it stays ""
		/// when the dialog is cancelled.
		/// </summary>
		public string selectedMacAddress = ""; //Has format "XX:XX:XX:XX:XX:XX", where XX are hex values
		/// <summary>
		/// Despite the listed choices, acceptSelectedAddress copies the text of column 2, the
		/// serial number column, so the value is "-" when the device reported no serial number.
		/// </summary>
		public string selectedShortName = "";  //Device name, tag or serial number


		/// <summary>
		/// Result of parsing one &lt;device&gt; element. Every string starts as "", and the
		/// completeness checks treat "" as missing. Numeric IDs are stored as uint.ToString output,
		/// so they are decimal with no leading zeros.
		/// </summary>
		private class DeviceProperties
		{
			public bool bPlicsCom = false;  //Is PLICSCOM present? (device can connect with PLICSCOM as SubDTM to this device)
			public bool bVvoEncryptionSupported = false;

			public string MACAddress = "";

			/// <summary>
			/// Copied verbatim from the rssi attribute; EntryComparer parses it as an int when
			/// sorting the RSSI column.
			/// </summary>
			public string sRssi = "";

			public string sDtmID = ""; //For PLICSCOM or normal VVO device (!!! attention: string type !!!), without leading 0s
			public string sManufacturerID = ""; //For PLICSCOM or normal VVO device (!!! attention: string type !!!), without leading 0s
			public string sFieldbusDeviceTypeNumber = ""; //For PLICSCOM or normal VVO device (!!! attention: string type !!!), without leading 0s
			public string sDeviceName = ""; //For PLICSCOM or normal VVO device
			public string sTag = ""; //For PLICSCOM or normal VVO device
			public string sSerialNumber = ""; //For PLICSCOM or normal VVO device
			public string sSerialNumberNumeric = ""; //For PLICSCOM or normal VVO device

			public string sSwRev = ""; //For PLICSCOM

			public string sAttachedSensorDtmID = ""; //SubDevice: Attached sensor
			public string sAttachedSensorManufacturerID = ""; //SubDevice: Attached sensor
			public string sAttachedSensorFieldbusDeviceTypeNumber = ""; //SubDevice: Attached sensor
			public string sAttachedSensorDeviceName = ""; //SubDevice: Attached sensor
			public string sAttachedSensorTag = ""; //SubDevice: Attached sensor
			public string sAttachedSensorSerialNumber = ""; //SubDevice: Attached sensor
			public string sAttachedSensorSerialNumberNumeric = ""; //SubDevice: Attached sensor

			/// <summary>
			/// Both flags default to true, and the parser clears them only when the matching
			/// attribute is exactly "0", so a missing attribute leaves the device connectable and
			/// VVO capable.
			/// </summary>
			public bool bConnectable = true;
			public bool bVvoCapable = true;
		}


		/// <summary>
		/// One instance per list row, stored in ListViewItem.Tag. ShowDevices finds rows by
		/// MACAddress and updates the live-sign fields, while setButtonEnabled and
		/// acceptSelectedAddress read bSelectable.
		/// </summary>
		private class device //internal helper class for tracking devices on real-time lists (e.g. Bluetooth BLE scan)
		{
			public string MACAddress;           //in the format "00:07:80:FF:FF:37"
			/// <summary>
			/// Set to the single tick value of the last ShowDevices call whose scan contained this
			/// device.
			/// </summary>
			public int lastLiveSignTime;        //Environment.TickCount
			/// <summary>
			/// Reset to 0 whenever the device appears in a scan, and incremented once for each scan
			/// it is absent from.
			/// </summary>
			public int nScanCyclesLost;         //is incremented and compared to noLiveSignScanCyclesUntilDisappearance
			public string deviceInfoXML;        //last received device info XML
			public bool bDisappeared = false;
			public bool bConnectable = true;
			public bool bVvoCapable = true;
			public bool bSelectable = true;
		}

		/// <summary>
		/// Used when the ini file has no ConnectTimeout value; the constructor doubles it to get
		/// the disappearance duration.
		/// </summary>
		private const int connectTimeoutDefault = 11000; //ms


		private const int noLiveSignScanCyclesUntilDisappearanceDefault = 10; //default for ini setting NumScanCyclesBeforeDisappearance
		/// <summary>
		/// Number of consecutive scans a device may be missing before it can be marked disappeared;
		/// the time limit below must also be reached.
		/// </summary>
		private int noLiveSignScanCyclesUntilDisappearance;


		/// <summary>
		/// In milliseconds, twice the connect timeout; with the default of 11000 this is 22000 ms.
		/// </summary>
		private int noLiveSignDurationUntilDisappearance;



		/// <summary>
		/// With all bits set, the AND leaves the tick difference unchanged. In the default
		/// unchecked context the int subtraction wraps, so the difference is still the elapsed
		/// milliseconds when Environment.TickCount rolls over.
		/// </summary>
		private const int tickCountBitMask = -1; //mask applied to tick count differences




		/// <summary>
		/// Last mouse X position within the list, updated by MouseMove and used to place the
		/// tooltip label horizontally.
		/// </summary>
		private int listViewDevicesLastXPos;


		private int listViewDevicesLastYPos;


		private IContainer components;


		
		private Button buttonSelect;
		private ListView listViewDevices;
		private Button buttonCancel;
		private ColumnHeader columnHeaderDevName;
		private ColumnHeader columnHeaderDevTag;
		private ColumnHeader columnHeaderSerNum;
		private ColumnHeader columnHeaderSerNumSubDev;
		private ColumnHeader columnHeaderAddress;
		private ColumnHeader columnHeaderRssi;
		/// <summary>
		/// Interval of 5000 ms. Each Tick stops the timer and hides the label, so the label stays
		/// visible for 5 s after the last hover.
		/// </summary>
		private Timer timerTooltip;
		/// <summary>
		/// Hidden label that ItemMouseHover fills with the row's ToolTipText and places near the
		/// mouse.
		/// </summary>
		private Label lblTooltip;

		/// <summary>
		/// Holds the sort column and direction shared by ColumnClick and ShowDevices; ShowDevices
		/// detaches it while rows change and reattaches it afterwards.
		/// </summary>
		private EntryComparer entryComparer = new EntryComparer();

        /// <summary>
        /// Reads two BluetoothLE settings from the ini file at FormMain.IniFilePath, passing the
        /// constants as defaults.
        /// </summary>
        public FormBleAddressSelection()
		{
			InitializeComponent();

			IniFile iniFile = new IniFile(FormMain.IniFilePath);
			int connectTimeout = iniFile.GetIniValue("BluetoothLE", "ConnectTimeout", connectTimeoutDefault);
			// For example, ConnectTimeout=15000 gives 30000 ms before a device that is not seen
			// can count as disappeared.
			noLiveSignDurationUntilDisappearance = 2 * connectTimeout;
			noLiveSignScanCyclesUntilDisappearance = iniFile.GetIniValue("BluetoothLE", "NumScanCyclesBeforeDisappearance", noLiveSignScanCyclesUntilDisappearanceDefault);
		}


		//
		// Removes carriage returns before quotes and replaces control characters (below 0x0A) by blanks
		//
		private static string cleanXMLString(string s)
		{
			if (s == null)
				return null;
			if (s == "")
				return "";

			// The character references for CR directly before a quote are removed before parsing.
			// The remaining text then goes through Encoding.Default, and byte values 0 to 9 become
			// 32 (space), so a tab (9) becomes a space while LF (10) and CR (13) are kept.
			s = s.Replace("&#13;\"", "\"").Replace("&#xD;\"", "\"");
			byte[] bytes = Encoding.Default.GetBytes(s);
			for (int i = 0; i < bytes.Length; i++)
			{
				if (bytes[i] < 10)
					bytes[i] = 32;
			}
			return Encoding.Default.GetString(bytes);
		}

		//
		// Returns the byte at byte position idx of a hex string, or 0 if idx is out of range
		//
		private static byte byteValOfHexStr(string sHexStr, int idx)
		{
			byte val;
			// idx counts bytes of two hex characters each, and Length/2 rounds down, so a trailing
			// odd character is ignored: "0A1B2" holds 2 bytes and idx 2 returns 0. byte.Parse
			// throws on characters that are not hex.
			if (idx < sHexStr.Length / 2 && idx >= 0)
				val = byte.Parse(sHexStr.Substring(idx * 2, 2), NumberStyles.AllowHexSpecifier);
			else
				val = 0;
			return val;
		}

		//
		// Returns the little endian 32 bit value starting at byte position idx of a hex string
		//
		private static uint uint32ValOfHexStr(string sHexStr, int idx)
		{
			// Byte idx is the lowest byte: "78563412" read at idx 0 gives 0x12345678. Bytes past
			// the end read as 0, so a short buffer gives a truncated value and no exception.
			uint val = 0;
			for (int i = 0; i < 4; i++)
			{
				val |= (uint)byteValOfHexStr(sHexStr, idx + i) << (i * 8);
			}
			return val;
		}

		//
		// Returns the zero terminated ASCII text starting at byte position idx of a hex string, at most maxLen characters
		//
		private static string asciiValOfHexStr(string sHexStr, int idx, int maxLen)
		{
			string val = "";
			// Stops at a zero byte, at the end of the string or after maxLen characters. Each byte
			// is cast straight to char, so 0x41 becomes 'A' and bytes above 0x7F become the
			// Unicode code points U+0080 to U+00FF.
			for (int i = idx; i < sHexStr.Length / 2 && i < idx + maxLen; i++)
			{
				byte b = byteValOfHexStr(sHexStr, i);
				if (b == 0)
					break;
				val += ((char)b).ToString();
			}
			return val;
		}


		// Converts deviceInfo XML data of a device incl. cleaning of control characters;
		// returns true if the device is VVO capable and its data is final and complete, else false
        private static bool getDeviceInfosFromXML(string deviceInfoXML, out DeviceProperties deviceProperties, out bool bValuesSufficientForScanResponse)
        {
            // Works in two stages. It first decodes the hex-string attributes manufSpecAdvert0 to
            // manufSpecAdvert20 according to a profile version. If that leaves data missing, or
            // the device uses long numbers, it fills in or overrides fields from the plain
            // attributes hwRev, serialNumber, modelNumber, manufacturerName,
            // vvoServiceSerialNumber and deviceName. The return value and
            // bValuesSufficientForScanResponse report two different levels of completeness.
            string attribVal;
            XmlElement xmlElm;
            int indexUnderline;
            bool rightFormat = false;
            // Both out values are assigned before the first return, so every early exit yields a
            // default DeviceProperties and bValuesSufficientForScanResponse = false.
            bValuesSufficientForScanResponse = false;

            bool bPreliminary = false;
            bool bDeviceUsesLongNumbersThough = false;

            deviceProperties = new DeviceProperties();

            if (deviceInfoXML == "")
                return false;

            // parse needed device info attributes
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources referenced by the XML are not loaded.
            xmlDoc.XmlResolver = null;

            try
            {
                xmlDoc.LoadXml(cleanXMLString(deviceInfoXML));
            }
            catch (Exception)
            {
                // Malformed XML returns false and leaves the out values at their defaults.
                return false;
            }
            if (xmlDoc.InnerXml == "")
                return false;


            // The root must be <device>; ShowDevices passes each node's OuterXml, so the element
            // arrives as its own document.
            xmlElm = (XmlElement)xmlDoc.SelectSingleNode("/device");

            // XmlElement.GetAttribute returns "" for a missing attribute, so every "" test below
            // means the attribute was absent or empty.
            deviceProperties.MACAddress = xmlElm.GetAttribute("address");
            deviceProperties.sRssi = xmlElm.GetAttribute("rssi");
            deviceProperties.sSwRev = xmlElm.GetAttribute("swRev");

            attribVal = xmlElm.GetAttribute("connectable");
            // Only the value "0" marks the device as not connectable; a missing attribute or any
            // other value leaves it connectable.
            deviceProperties.bConnectable = attribVal != "0";

            attribVal = xmlElm.GetAttribute("preliminary"); //used to tell whether this is only preliminary (e.g. before GATT connect) data (preliminary = "1") or final data (preliminary = "" )
            bPreliminary = attribVal == "1";

            attribVal = xmlElm.GetAttribute("vvoEncryptionSupported");
            deviceProperties.bVvoEncryptionSupported = attribVal == "1";

            attribVal = xmlElm.GetAttribute("vvoCapable");
            deviceProperties.bVvoCapable = attribVal != "0";

            // Devices that are not VVO capable skip all decoding and take four attributes verbatim
            // in the else branch.
            if (deviceProperties.bVvoCapable)
            {
                string[] manufSpecAdvertBuf = new string[21];
                ushort cc;
                bool useShortSerNumber = false;

                for (cc = 0; cc <= 20; cc++)
                {
                    // The strings go into slots 0 to 20. If any slot is non-empty,
                    // useShortSerNumber is set and the advertising data is decoded.
                    attribVal = xmlElm.GetAttribute("manufSpecAdvert" + cc.ToString());
                    if (attribVal == null)
                        attribVal = "";
                    manufSpecAdvertBuf[cc] = attribVal;
                    if (attribVal != "")
                        useShortSerNumber = true;
                }

                // When no manufSpecAdvert attribute is present, rightFormat stays false, so only
                // the fallback block below fills the properties.
                if (useShortSerNumber)
                {
                    bool manufSpecAdvertFormat = true;
                    int profileVersion = -1;


                    // The first match wins. Byte 3 of slot 1 is tried first, then byte 3 of slot
                    // 6; a length of 8 hex characters guarantees that byte 3 exists. Failing both,
                    // the presence of slot 13, 14 or 15 selects the fixed versions 0x10D, 0x10E or
                    // 0x10F. For example, slot 1 empty and slot 6 = "0A0B0C03" gives version 3. If
                    // nothing matches, the version stays -1.
                    if (manufSpecAdvertBuf[1].Length >= 8) // not quite right but user error is not handled here...
                        profileVersion = byteValOfHexStr(manufSpecAdvertBuf[1], 3);
                    else if (manufSpecAdvertBuf[6].Length >= 8)
                        profileVersion = byteValOfHexStr(manufSpecAdvertBuf[6], 3);
                    else if (manufSpecAdvertBuf[13].Length >= 6)
                        profileVersion = 0x10D;
                    else if (manufSpecAdvertBuf[14].Length >= 6)
                        profileVersion = 0x10E;
                    else if (manufSpecAdvertBuf[15].Length >= 6)
                        profileVersion = 0x10F;

                    // This is tested independently of the chosen version and makes the fallback
                    // block run even when the decoded data is complete.
                    if (manufSpecAdvertBuf[13] != "" || manufSpecAdvertBuf[14] != "" || manufSpecAdvertBuf[15] != "")
                        bDeviceUsesLongNumbersThough = true; //e.g. due to non-BLE transport devices use long numbers (e.g. HART) despite being a BLE device

                    // Versions 1 to 4 and 0x10D to 0x10F are accepted; any other value, including
                    // -1, clears the format flag. No version-specific decoding runs for such
                    // values, but the deviceName switch below still does.
                    if ((profileVersion < 0x0001 || profileVersion > 0x0004) && (profileVersion < 0x10D || profileVersion > 0x10F)) //unsupported profile version
                        manufSpecAdvertFormat = false;

                    // The meaning of the deviceName attribute depends on the version: 0x10E gives
                    // the device name, 0x10F gives the tag, and every other version gives the
                    // serial number. A numeric value is normalized and also stored as the numeric
                    // serial, so "000123" becomes "123". A non-numeric value is kept trimmed, and
                    // the numeric serial stays "".
                    switch (profileVersion)
                    {
                        case 0x10E:
                            attribVal = xmlElm.GetAttribute("deviceName");
                            if (attribVal != "")
                                deviceProperties.sDeviceName = attribVal.Trim();
                            break;
                        case 0x10F:
                            attribVal = xmlElm.GetAttribute("deviceName");
                            if (attribVal != "")
                                deviceProperties.sTag = attribVal.Trim();
                            break;
                        default:
                            attribVal = xmlElm.GetAttribute("deviceName");
                            if (attribVal != "")
                            {
                                uint tmp;
                                if (uint.TryParse(attribVal, out tmp))
                                {
                                    deviceProperties.sSerialNumber = tmp.ToString();
                                    deviceProperties.sSerialNumberNumeric = deviceProperties.sSerialNumber;
                                }
                                else
                                    deviceProperties.sSerialNumber = attribVal.Trim();
                            }
                            break;
                    }

                    // Versions 1 and 2 need at least 16 bytes in slot 1. Manufacturer ID, DTM ID
                    // and fieldbus type number are little-endian uint32 values at byte offsets 4,
                    // 8 and 12. Every block below clears manufSpecAdvertFormat when its slot is
                    // too short.
                    switch (profileVersion)
                    {
                        case 0x0001:
                        case 0x0002:

                            if (manufSpecAdvertBuf[1].Length / 2 >= 16)
                            {
                                deviceProperties.sManufacturerID = uint32ValOfHexStr(manufSpecAdvertBuf[1], 4).ToString();
                                deviceProperties.sDtmID = uint32ValOfHexStr(manufSpecAdvertBuf[1], 8).ToString();
                                deviceProperties.sFieldbusDeviceTypeNumber = uint32ValOfHexStr(manufSpecAdvertBuf[1], 12).ToString();
                            }
                            else
                                manufSpecAdvertFormat = false;

                            break;

                        // Version 3 reads the same three IDs from slot 7 at offsets 3, 7 and 11,
                        // which needs 15 bytes.
                        case 0x0003:

                            if (manufSpecAdvertBuf[7].Length / 2 >= 15)
                            {
                                deviceProperties.sManufacturerID = uint32ValOfHexStr(manufSpecAdvertBuf[7], 3).ToString();
                                deviceProperties.sDtmID = uint32ValOfHexStr(manufSpecAdvertBuf[7], 7).ToString();
                                deviceProperties.sFieldbusDeviceTypeNumber = uint32ValOfHexStr(manufSpecAdvertBuf[7], 11).ToString();
                            }
                            else
                                manufSpecAdvertFormat = false;

                            break;
                    }

                    // Versions 1 to 3 read the tag as ASCII text from slot 2 at offset 4 and the
                    // device name from slot 3 at offset 3, each at most 19 characters. A slot just
                    // long enough to pass the check yields "", which the completeness check then
                    // counts as missing.
                    switch (profileVersion)
                    {
                        case 0x0001:
                        case 0x0002:
                        case 0x0003:

                            if (manufSpecAdvertBuf[2].Length / 2 >= 4)
                                deviceProperties.sTag = asciiValOfHexStr(manufSpecAdvertBuf[2], 4, 19);
                            else
                                manufSpecAdvertFormat = false;

                            if (manufSpecAdvertBuf[3].Length / 2 >= 3)
                                deviceProperties.sDeviceName = asciiValOfHexStr(manufSpecAdvertBuf[3], 3, 19);
                            else
                                manufSpecAdvertFormat = false;

                            break;
                    }

                    // Version 2 adds the attached sensor's IDs from slot 4: manufacturer at offset
                    // 3, DTM at 7, numeric serial at 11 and fieldbus type at 15. The sensor's
                    // serial number string is the same as its numeric form.
                    switch (profileVersion)
                    {
                        case 0x0002:

                            if (manufSpecAdvertBuf[4].Length / 2 >= 19)
                            {
                                deviceProperties.sAttachedSensorManufacturerID = uint32ValOfHexStr(manufSpecAdvertBuf[4], 3).ToString();
                                deviceProperties.sAttachedSensorDtmID = uint32ValOfHexStr(manufSpecAdvertBuf[4], 7).ToString();
                                deviceProperties.sAttachedSensorFieldbusDeviceTypeNumber = uint32ValOfHexStr(manufSpecAdvertBuf[4], 15).ToString();
                                deviceProperties.sAttachedSensorSerialNumberNumeric = uint32ValOfHexStr(manufSpecAdvertBuf[4], 11).ToString();
                                deviceProperties.sAttachedSensorSerialNumber = deviceProperties.sAttachedSensorSerialNumberNumeric;
                            }
                            else
                                manufSpecAdvertFormat = false;

                            break;
                    }

                    // Versions 3 and 4 take the numeric serial from slot 6 at offset 4, right
                    // after the version byte at offset 3.
                    switch (profileVersion)
                    {
                        case 0x0003:
                        case 0x0004:

                            if (manufSpecAdvertBuf[6].Length / 2 >= 8)
                                deviceProperties.sSerialNumberNumeric = uint32ValOfHexStr(manufSpecAdvertBuf[6], 4).ToString();
                            else
                                manufSpecAdvertFormat = false;
                            break;
                    }

                    switch (profileVersion)
                    {
                        // Version 4 spreads its data over slots 9 to 12: name and sensor serial in
                        // slot 9, five IDs in slot 10 at offsets 4 to 20, the sensor serial text
                        // in slot 11 and the tag and sensor fieldbus type in slot 12.
                        case 0x0004:

                            if (manufSpecAdvertBuf[9].Length / 2 >= 26)
                            {
                                deviceProperties.sDeviceName = asciiValOfHexStr(manufSpecAdvertBuf[9], 3, 19);
                                deviceProperties.sAttachedSensorSerialNumberNumeric = uint32ValOfHexStr(manufSpecAdvertBuf[9], 22).ToString();
                            }
                            else
                                manufSpecAdvertFormat = false;

                            if (manufSpecAdvertBuf[10].Length / 2 >= 24)
                            {
                                deviceProperties.sManufacturerID = uint32ValOfHexStr(manufSpecAdvertBuf[10], 4).ToString();
                                deviceProperties.sDtmID = uint32ValOfHexStr(manufSpecAdvertBuf[10], 8).ToString();
                                deviceProperties.sFieldbusDeviceTypeNumber = uint32ValOfHexStr(manufSpecAdvertBuf[10], 20).ToString();
                                deviceProperties.sAttachedSensorManufacturerID = uint32ValOfHexStr(manufSpecAdvertBuf[10], 12).ToString();
                                deviceProperties.sAttachedSensorDtmID = uint32ValOfHexStr(manufSpecAdvertBuf[10], 16).ToString();
                            }
                            else
                                manufSpecAdvertFormat = false;

                            if (manufSpecAdvertBuf[11].Length / 2 >= 3)
                                deviceProperties.sAttachedSensorSerialNumber = asciiValOfHexStr(manufSpecAdvertBuf[11], 3, 16);
                            else
                                manufSpecAdvertFormat = false;

                            if (manufSpecAdvertBuf[12].Length / 2 >= 26)
                            {
                                deviceProperties.sTag = asciiValOfHexStr(manufSpecAdvertBuf[12], 3, 19);
                                deviceProperties.sAttachedSensorFieldbusDeviceTypeNumber = uint32ValOfHexStr(manufSpecAdvertBuf[12], 22).ToString();
                            }
                            else
                                manufSpecAdvertFormat = false;

                            break;
                    }

                    switch (profileVersion) //in fact no long format, but short format for HART-like settings
                    {
                        // Versions 0x10D, 0x10E and 0x10F share one layout in slots 13, 14 and 15:
                        // the manufacturer ID is a single byte at offset 3, the DTM ID is a uint32
                        // at offset 4, and the fieldbus type is fixed at "0". Each needs 8 bytes.
                        case 0x010D: // Bluetooth, IR, RS232, NFC-IAD

                            if (manufSpecAdvertBuf[13].Length / 2 >= 8)
                            {
                                deviceProperties.sManufacturerID = byteValOfHexStr(manufSpecAdvertBuf[13], 3).ToString();
                                deviceProperties.sDtmID = uint32ValOfHexStr(manufSpecAdvertBuf[13], 4).ToString();
                                deviceProperties.sFieldbusDeviceTypeNumber = "0";
                            }
                            else
                                manufSpecAdvertFormat = false;
                            break;
                    }

                    switch (profileVersion) //in fact no long format, but short format for USB settings
                    {
                        case 0x010E: // USBWiFi2
                            if (manufSpecAdvertBuf[14].Length / 2 >= 8)
                            {
                                deviceProperties.sManufacturerID = byteValOfHexStr(manufSpecAdvertBuf[14], 3).ToString();
                                deviceProperties.sDtmID = uint32ValOfHexStr(manufSpecAdvertBuf[14], 4).ToString();
                                deviceProperties.sFieldbusDeviceTypeNumber = "0";
                            }
                            else
                                manufSpecAdvertFormat = false;
                            break;
                    }

                    switch (profileVersion) //in fact no long format, but short format for RFID settings
                    {
                        case 0x010F: // PLICSBT, PLICSNFC
                            if (manufSpecAdvertBuf[15].Length / 2 >= 8)
                            {
                                deviceProperties.sManufacturerID = byteValOfHexStr(manufSpecAdvertBuf[15], 3).ToString();
                                deviceProperties.sDtmID = uint32ValOfHexStr(manufSpecAdvertBuf[15], 4).ToString();
                                deviceProperties.sFieldbusDeviceTypeNumber = "0";
                            }
                            else
                                manufSpecAdvertFormat = false;
                            break;
                    }


                    string dtmID = deviceProperties.sDtmID;


                    // These two DTM IDs set bPlicsCom; any other value, including "", clears it.
                    switch (dtmID)
                    {
                        case "160765":
                        case "160766":
                            deviceProperties.bPlicsCom = true;
                            break;
                        default:
                            deviceProperties.bPlicsCom = false;
                            break;
                    }


                    // Complete means decoding succeeded and all seven main fields are non-empty.
                    // With bPlicsCom the five attached-sensor ID and serial fields must also be
                    // set; the sensor's name and tag are only filled later.
                    rightFormat = manufSpecAdvertFormat && deviceProperties.sSerialNumber != "" && deviceProperties.sSerialNumberNumeric != "" && deviceProperties.sDeviceName != "" && deviceProperties.sTag != "" && deviceProperties.sManufacturerID != "" && deviceProperties.sFieldbusDeviceTypeNumber != "" && deviceProperties.sDtmID != "";
                    if (deviceProperties.bPlicsCom)
                        rightFormat = rightFormat && deviceProperties.sAttachedSensorSerialNumber != "" && deviceProperties.sAttachedSensorSerialNumberNumeric != "" && deviceProperties.sAttachedSensorManufacturerID != "" && deviceProperties.sAttachedSensorFieldbusDeviceTypeNumber != "" && deviceProperties.sAttachedSensorDtmID != "";
                }

                // Values of the form "a_b" below are split at the first underscore, and each part
                // is used only if uint.TryParse accepts it.
                if (!rightFormat || bDeviceUsesLongNumbersThough) //correction data ONLY if as yet incoplete, OR if device uses long numbers though (f.e. due to non BLE-transport configuration)
                {
                    // hwRev "DTM_serial": the part before '_' replaces sDtmID, so "42_1001" gives
                    // DTM "42" and numeric serial "1001". bPlicsCom is then re-evaluated from the
                    // new ID. For the two IDs that set it, the manufacturer ID defaults to "98"
                    // when still empty, and the fieldbus type becomes "0".
                    attribVal = xmlElm.GetAttribute("hwRev");
                    indexUnderline = attribVal.IndexOf("_");
                    if (indexUnderline >= 0)
                    {
                        attribVal = attribVal.Substring(0, indexUnderline);
                        uint tmp;
                        if (uint.TryParse(attribVal, out tmp))
                        {
                            deviceProperties.sDtmID = tmp.ToString();


                            string dtmID = deviceProperties.sDtmID;


                            switch (dtmID)
                            {
                                case "160765":
                                case "160766":
                                    deviceProperties.bPlicsCom = true;
                                    if (deviceProperties.sManufacturerID == "")       //we have to suppose a default manufacturer ID for the PLICSxxx if the device did set the other two properties correctly (enough error tolerance)
                                        deviceProperties.sManufacturerID = "98"; //default ZALVAREN (untested)
                                    deviceProperties.sFieldbusDeviceTypeNumber = "0";
                                    break;
                                default:
                                    deviceProperties.bPlicsCom = false;
                                    break;
                            }
                        }
                    }

                    attribVal = xmlElm.GetAttribute("hwRev");
                    indexUnderline = attribVal.IndexOf("_");
                    if (indexUnderline >= 0)
                    {
                        // Takes everything after the first '_'; a second underscore makes TryParse
                        // fail and keeps the earlier numeric serial.
                        attribVal = attribVal.Substring(indexUnderline + 1);
                        uint tmp;
                        if (uint.TryParse(attribVal, out tmp))
                        {
                            deviceProperties.sSerialNumberNumeric = tmp.ToString();
                        }
                    }

                    attribVal = xmlElm.GetAttribute("vvoServiceSerialNumber");
                    // A non-empty vvoServiceSerialNumber sets the long-numbers flag. This stops
                    // deviceName from overriding sSerialNumber further down and relaxes the
                    // minimum check at the end.
                    if (attribVal != "")
                    {
                        bDeviceUsesLongNumbersThough = true;
                        deviceProperties.sSerialNumber = attribVal.Trim();
                    }

                    // serialNumber "DTM_serial" is used only when bPlicsCom is set, and it then
                    // fills the attached sensor's DTM ID and serial number.
                    attribVal = xmlElm.GetAttribute("serialNumber");
                    indexUnderline = attribVal.IndexOf("_");
                    if (indexUnderline >= 0)
                    {
                        attribVal = attribVal.Substring(0, indexUnderline);
                        uint tmp;
                        if (uint.TryParse(attribVal, out tmp))
                        {
                            if (deviceProperties.bPlicsCom)
                                deviceProperties.sAttachedSensorDtmID = tmp.ToString(); // typical for PLICSCONNECT (PLICSCOM)
                        }
                    }

                    attribVal = xmlElm.GetAttribute("serialNumber");
                    indexUnderline = attribVal.IndexOf("_");
                    if (indexUnderline >= 0)
                    {
                        attribVal = attribVal.Substring(indexUnderline + 1);
                        uint tmp;
                        if (uint.TryParse(attribVal, out tmp))
                        {
                            if (deviceProperties.bPlicsCom)
                            {
                                deviceProperties.sAttachedSensorSerialNumberNumeric = tmp.ToString();
                                deviceProperties.sAttachedSensorSerialNumber = deviceProperties.sAttachedSensorSerialNumberNumeric;
                            }
                        }
                    }

                    // modelNumber of the form "Name (Tag)": the text before '(' becomes the device
                    // name, so "Sensor X (Tank 1)" gives name "Sensor X". Without '(' the whole
                    // text becomes the name.
                    attribVal = xmlElm.GetAttribute("modelNumber").Trim();
                    if (attribVal != "")
                    {
                        indexUnderline = attribVal.IndexOf("(");
                        if (indexUnderline >= 0)
                        {
                            attribVal = attribVal.Substring(0, indexUnderline);
                        }
                        deviceProperties.sDeviceName = attribVal.Trim();
                    }

                    // The tag is the text between the first '(' and the last ')', here "Tank 1".
                    // Without '(' the whole text becomes the tag, but only if no tag was decoded
                    // earlier.
                    attribVal = xmlElm.GetAttribute("modelNumber").Trim();
                    if (attribVal != "")
                    {
                        indexUnderline = attribVal.IndexOf("(");
                        if (indexUnderline >= 0)
                        {
                            attribVal = attribVal.Substring(indexUnderline + 1);
                            indexUnderline = attribVal.LastIndexOf(")");
                            if (indexUnderline >= 0)
                            {
                                attribVal = attribVal.Substring(0, indexUnderline);
                            }
                            deviceProperties.sTag = attribVal.Trim();
                        }
                        else if (deviceProperties.sTag == "")
                            deviceProperties.sTag = attribVal.Trim();
                    }

                    // manufacturerName "mID_fID": with bPlicsCom both numbers go to the
                    // attached-sensor fields, otherwise to the device's own manufacturer and
                    // fieldbus type fields.
                    attribVal = xmlElm.GetAttribute("manufacturerName");
                    indexUnderline = attribVal.IndexOf("_");
                    if (indexUnderline >= 0)
                    {
                        attribVal = attribVal.Substring(0, indexUnderline);
                        uint tmp;
                        if (uint.TryParse(attribVal, out tmp))
                        {
                            if (deviceProperties.bPlicsCom)
                                deviceProperties.sAttachedSensorManufacturerID = tmp.ToString();
                            else
                                deviceProperties.sManufacturerID = tmp.ToString();
                        }
                    }

                    attribVal = xmlElm.GetAttribute("manufacturerName");
                    indexUnderline = attribVal.IndexOf("_");
                    if (indexUnderline >= 0)
                    {
                        attribVal = attribVal.Substring(indexUnderline + 1);
                        uint tmp;
                        if (uint.TryParse(attribVal, out tmp))
                        {
                            if (deviceProperties.bPlicsCom)
                                deviceProperties.sAttachedSensorFieldbusDeviceTypeNumber = tmp.ToString();
                            else
                                deviceProperties.sFieldbusDeviceTypeNumber = tmp.ToString();
                        }
                    }

                    // deviceName counts as the serial number here only when no long numbers are in
                    // use, so it cannot override a vvoServiceSerialNumber.
                    if (!bDeviceUsesLongNumbersThough)
                    {
                        attribVal = xmlElm.GetAttribute("deviceName");
                        if (attribVal != "")
                        {
                            uint tmp;
                            if (uint.TryParse(attribVal, out tmp))
                            {
                                deviceProperties.sSerialNumber = tmp.ToString();
                                deviceProperties.sSerialNumberNumeric = deviceProperties.sSerialNumber;
                            }
                            else
                                deviceProperties.sSerialNumber = attribVal.Trim();
                        }
                    }

                    // Recomputed without manufSpecAdvertFormat, so the fallback attributes alone
                    // can make the data complete even when decoding failed.
                    rightFormat = deviceProperties.sSerialNumber != "" && deviceProperties.sSerialNumberNumeric != "" && deviceProperties.sDeviceName != "" && deviceProperties.sTag != "" && deviceProperties.sManufacturerID != "" && deviceProperties.sFieldbusDeviceTypeNumber != "" && deviceProperties.sDtmID != "";
                    if (deviceProperties.bPlicsCom)
                        rightFormat = rightFormat && deviceProperties.sAttachedSensorSerialNumber != "" && deviceProperties.sAttachedSensorSerialNumberNumeric != "" && deviceProperties.sAttachedSensorManufacturerID != "" && deviceProperties.sAttachedSensorFieldbusDeviceTypeNumber != "" && deviceProperties.sAttachedSensorDtmID != "";
                }

                // For bPlicsCom, the name and tag collected so far become the attached sensor's.
                // The device's tag becomes "Name (Tag)", so name "Sensor X" and tag "T1" give
                // "Sensor X (T1)". The device name is replaced by fixed text chosen by the DTM ID
                // and, for the first ID, by whether the manufacturer ID is "98".
                if (deviceProperties.bPlicsCom) //correct the properties if we are dealing with a PLICSxxx, as the actual device properties have been read (namely original modelNumber, tag [option], manufacturerName and serialNumber, hwRev [!!!])
                {
                    deviceProperties.sAttachedSensorDeviceName = deviceProperties.sDeviceName;
                    deviceProperties.sAttachedSensorTag = deviceProperties.sTag;




                    deviceProperties.sTag = deviceProperties.sAttachedSensorDeviceName + " (" + deviceProperties.sTag + ")";



                    switch (deviceProperties.sDtmID)
                    {
                        case "160765":
                            if (deviceProperties.sManufacturerID == "98") //correct the PLICSCOM IDs overriden by connected sensor ones
                                deviceProperties.sDeviceName = "PLICSCOM";
                            else
                                deviceProperties.sDeviceName = "Bluetooth Communicator";
                            break;
                        case "160766":
                            deviceProperties.sDeviceName = "Bluetooth Module";
                            break;
                    }
                }
            }
            else
            {
                // rightFormat stays false here, so a device that is not VVO capable always returns
                // false.
                deviceProperties.sTag = xmlElm.GetAttribute("deviceName").Trim();
                deviceProperties.sDeviceName = xmlElm.GetAttribute("modelNumber").Trim();
                deviceProperties.sManufacturerID = xmlElm.GetAttribute("manufacturerName").Trim();
                deviceProperties.sSerialNumber = xmlElm.GetAttribute("serialNumber").Trim();
            }

            // Starts as true and is cleared for preliminary data or a device that is not VVO
            // capable. When the data is incomplete, at least the three IDs (and the sensor's three
            // IDs for bPlicsCom) must exist. With long numbers, any one of serial, name or tag is
            // then enough; without them, all four name and serial fields are needed.
            bValuesSufficientForScanResponse = true;

            if (bPreliminary || !deviceProperties.bVvoCapable)
                bValuesSufficientForScanResponse = false;

            if (!rightFormat) //if data is incomplete, still maybe it is possible to select device: we need at least dtmId., mID, fID to be able to scan for devices with selectable names
            {
                if (deviceProperties.sDtmID == "" || deviceProperties.sManufacturerID == "" || deviceProperties.sFieldbusDeviceTypeNumber == "")
                    bValuesSufficientForScanResponse = false;

                if (deviceProperties.bPlicsCom)
                {
                    if (deviceProperties.sAttachedSensorDtmID == "" || deviceProperties.sAttachedSensorManufacturerID == "" || deviceProperties.sAttachedSensorFieldbusDeviceTypeNumber == "")
                        bValuesSufficientForScanResponse = false;
                }

                if (bDeviceUsesLongNumbersThough)
                {
                    if (deviceProperties.sSerialNumber == "" && deviceProperties.sDeviceName == "" && deviceProperties.sTag == "")
                        bValuesSufficientForScanResponse = false;
                }
                else
                {
                    if (deviceProperties.sSerialNumber == "" || deviceProperties.sSerialNumberNumeric == "" || deviceProperties.sDeviceName == "" || deviceProperties.sTag == "")
                        bValuesSufficientForScanResponse = false;

                    if (deviceProperties.bPlicsCom)
                    {
                        if (deviceProperties.sAttachedSensorSerialNumber == "" || deviceProperties.sAttachedSensorSerialNumberNumeric == "" || deviceProperties.sAttachedSensorDeviceName == "" || deviceProperties.sAttachedSensorTag == "")
                            bValuesSufficientForScanResponse = false;
                    }
                }
            }

            // True only for final, complete data from a VVO-capable device. ShowDevices ignores
            // both this value and bValuesSufficientForScanResponse, so incomplete devices are
            // still listed.
            return deviceProperties.bVvoCapable && !bPreliminary && rightFormat;
        }


		// Displays found devices on the list
		// 
		// sScanRespXml	XML string containing the tags <devices> and <device>

		public void ShowDevices(string sScanRespXml)
		{
			// While a sorter is set, the ListView sorts as rows are added, so it is detached
			// during the update and reattached with a single Sort at the end.
			listViewDevices.ListViewItemSorter = null;

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			// Malformed scan XML makes LoadXml throw, and the exception is not caught here.
			xmlDoc.LoadXml(sScanRespXml);


			XmlNodeList nodeList = xmlDoc.SelectNodes("/devices/device");
			if (nodeList != null)
			{
				// One tick value is shared by every device in this call, both for stamping live
				// signs and for the disappearance test.
				int tick = Environment.TickCount; //bit 32 is sign, differences are taken with tickCountBitMask

				foreach (XmlNode node in nodeList)
				{
					string deviceInfoXML = node.OuterXml;

					DeviceProperties deviceProperties;
					bool bValuesSufficientForScanResponse;
					getDeviceInfosFromXML(deviceInfoXML, out deviceProperties, out bValuesSufficientForScanResponse);

					// For bPlicsCom rows the Name and Tag columns show the attached sensor's
					// values, and the sensor's serial goes into the fourth column. Empty values
					// are shown as "-".
					string sName = deviceProperties.bPlicsCom ? deviceProperties.sAttachedSensorDeviceName : deviceProperties.sDeviceName;
					sName = sName == "" ? "-" : sName;

					string sTag = deviceProperties.bPlicsCom ? deviceProperties.sAttachedSensorTag : deviceProperties.sTag;
					sTag = sTag == "" ? "-" : sTag;

					string sSernum = deviceProperties.sSerialNumber == "" ? "-" : deviceProperties.sSerialNumber;
					string sSernumSubDev = deviceProperties.sAttachedSensorSerialNumber == "" ? "-" : deviceProperties.sAttachedSensorSerialNumber;

					string sAddress = deviceProperties.MACAddress;

					string sRssi = deviceProperties.sRssi == "" ? "-" : deviceProperties.sRssi;

					device dev1;
					ListViewItem foundEntry = null;
					// Rows are found by a linear search on MAC address. A device already listed is
					// updated in place, and a second element with the same MAC in one response
					// updates the row the first element created.
					foreach (ListViewItem lviDevice in listViewDevices.Items)
					{
						if (((device)lviDevice.Tag).MACAddress == deviceProperties.MACAddress)
						{
							foundEntry = lviDevice;
							break;
						}
					}



					if (foundEntry == null)
					{
						// add new entry

						ListViewItem entry = listViewDevices.Items.Add(sName);
						entry.SubItems.Add(sTag);
						entry.SubItems.Add(sSernum);
						entry.SubItems.Add(sSernumSubDev);
						entry.SubItems.Add(sAddress);
						entry.SubItems.Add(sRssi);


						// A new device starts with bDisappeared false and bSelectable true; the
						// second loop sets the real values.
						dev1 = new device();
						dev1.MACAddress = deviceProperties.MACAddress;
						entry.Tag = dev1;
					}
					else
					{
						// update existing entry

						foundEntry.SubItems[0].Text = sName;
						foundEntry.SubItems[1].Text = sTag;
						foundEntry.SubItems[2].Text = sSernum;
						foundEntry.SubItems[3].Text = sSernumSubDev;
						foundEntry.SubItems[4].Text = sAddress;
						foundEntry.SubItems[5].Text = sRssi;

						dev1 = (device)foundEntry.Tag; //links and update entry data with real-time tag data
					}

					dev1.bConnectable = deviceProperties.bConnectable; //store connectable property for displaying and not displaying not-connectable device
					dev1.bVvoCapable = deviceProperties.bVvoCapable; //store vvo shortNameCapable property for displaying and not displaying devices of other protocol types



					// Marks the device as seen in this scan, which restarts both disappearance
					// conditions.
					dev1.lastLiveSignTime = tick;
					dev1.nScanCyclesLost = 0;
					dev1.deviceInfoXML = deviceInfoXML;
				}

				// Visits every row, including rows not in this scan. Rows are never removed, and a
				// disappeared device becomes selectable again as soon as it is reported again.
				foreach (ListViewItem entry in listViewDevices.Items) //check the data present in display, and for each update the disappearance values and device appearance
				{
					device dev1 = (device)entry.Tag;
					// Finds a row's device in this response by its address attribute; rows found
					// here were already reset in the first loop.
					XmlNode node = xmlDoc.SelectSingleNode("/devices/device[@address=\"" + dev1.MACAddress + "\"]");
					if (node == null) //if data for an existing entry is not there == increment count of missed scan cycles
						dev1.nScanCyclesLost++;

					// Both limits must be met. With the defaults, a device missed in 10 scans but
					// last seen 15 s ago stays listed as present until 22 s have passed.
					dev1.bDisappeared = dev1.nScanCyclesLost >= noLiveSignScanCyclesUntilDisappearance && (((tick - dev1.lastLiveSignTime) & tickCountBitMask) >= noLiveSignDurationUntilDisappearance); //disappeared only if both cycles AND time wrap-around-safe conditions have been met

					dev1.bSelectable = dev1.bConnectable && dev1.bVvoCapable && !dev1.bDisappeared;


					// Rows that cannot be selected are drawn in the inactive caption color.
					entry.ForeColor = dev1.bSelectable ? SystemColors.WindowText : SystemColors.InactiveCaptionText; //darken color if device is not selectable

					// Only one reason is shown, in this order: disappeared, then not connectable,
					// then not VVO capable.
					if (dev1.bDisappeared)
						entry.ToolTipText = "Device has disappeared";
					else if (!dev1.bConnectable)
						entry.ToolTipText = "Device is not connectable";
					else if (!dev1.bVvoCapable)
						entry.ToolTipText = "Device is not VVO capable";
					else
						entry.ToolTipText = "";
				}


				// The selected row may have just become selectable or unselectable, so the Select
				// button is re-evaluated.
				setButtonEnabled();
			}

			listViewDevices.ListViewItemSorter = entryComparer;
			listViewDevices.Sort();
		}

		

		/// <summary>
		/// The button is enabled only when a row is selected and its device is selectable.
		/// MultiSelect is off, so index 0 is the only selected row.
		/// </summary>
		private void setButtonEnabled()
		{
			bool bEnabled = false;
			if (listViewDevices.SelectedItems.Count > 0)
			{
				if (((device)listViewDevices.SelectedItems[0].Tag).bSelectable)
				{
					bEnabled = true;
				}
			}
			buttonSelect.Enabled = bEnabled;
		}

		private void listViewDevices_SelectedIndexChanged(object sender, EventArgs e)
		{
			setButtonEnabled();
		}

		/// <summary>
		/// Repeats the selectability check, so a double-click on a greyed row does nothing and the
		/// dialog stays open.
		/// </summary>
		private void acceptSelectedAddress()
		{
			if (listViewDevices.SelectedItems.Count > 0)
			{
				if (((device)listViewDevices.SelectedItems[0].Tag).bSelectable)
				{
					selectedMacAddress = ((device)listViewDevices.SelectedItems[0].Tag).MACAddress;
					// Column 2 holds the serial number text, which may be "-".
					selectedShortName = listViewDevices.SelectedItems[0].SubItems[2].Text;
					DialogResult = DialogResult.OK;
					Close();
				}
			}
		}

		/// <summary>
		/// The Select button, Enter (the button is the AcceptButton) and a double-click all end in
		/// acceptSelectedAddress.
		/// </summary>
		private void buttonSelect_Click(object sender, EventArgs e)
		{
			acceptSelectedAddress();
		}

		private void listViewDevices_DoubleClick(object sender, EventArgs e)
		{
			acceptSelectedAddress();
		}

		/// <summary>
		/// buttonCancel is also the CancelButton, so Escape closes the dialog with Cancel as well.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Clicking the current sort column reverses the order; clicking another column sorts it
		/// ascending. The initial sort is on the MAC address column, ascending.
		/// </summary>
		private void listViewDevices_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Determine whether the column is the same as the last column clicked.
			if (entryComparer.Col == e.Column)
			{
				// Reverse the current sort direction for this column.
				entryComparer.bAscending = !entryComparer.bAscending;
			}
			else
			{
				// Set the column number that is to be sorted; default to ascending.
				entryComparer.Col = e.Column;
				entryComparer.bAscending = true;
			}

			// Perform the sort with these new sort options.
			listViewDevices.Sort();
		}

		/// <summary>
		/// The label is placed 19 px below the row's top and 17 px right of the last mouse X. The
		/// list sits at (0,0), so list and form coordinates match. The label is clamped inside the
		/// client area: if it would extend past the bottom, it is moved up until its bottom edge
		/// meets the client bottom.
		/// </summary>
		private void listViewDevices_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
		{
			string sTooltip = e.Item.ToolTipText;

			if (sTooltip != "")
			{
				lblTooltip.Text = sTooltip;

				int y = e.Item.Position.Y + 19;
				if (y + lblTooltip.Height > ClientRectangle.Top + ClientRectangle.Height)
				{
					y = ClientRectangle.Top + ClientRectangle.Height - lblTooltip.Height;
				}
				if (y < 0)
				{
					y = 0;
				}
				lblTooltip.Top = y;


				int x = listViewDevicesLastXPos + 17;
				if (x + lblTooltip.Width > ClientRectangle.Left + ClientRectangle.Width)
				{
					x = ClientRectangle.Left + ClientRectangle.Width - lblTooltip.Width;
				}
				if (x < 0)
				{
					x = 0;
				}
				lblTooltip.Left = x;


				lblTooltip.Visible = true;

				// Stop followed by Start restarts the 5 s interval on every hover.
				timerTooltip.Stop();
				timerTooltip.Start();
			}
			else
			{
				timerTooltip.Stop();
				lblTooltip.Visible = false;
			}
		}

		private void listViewDevices_MouseMove(object sender, MouseEventArgs e)
		{
			listViewDevicesLastXPos = e.X;
			listViewDevicesLastYPos = e.Y;
		}

		/// <summary>
		/// Hides the label at once when the mouse leaves the list, rather than waiting for the
		/// timer.
		/// </summary>
		private void listViewDevices_MouseLeave(object sender, EventArgs e)
		{
			timerTooltip.Stop();
			lblTooltip.Visible = false;
		}

		/// <summary>
		/// Runs only once per hover, because it stops the timer it was raised by.
		/// </summary>
		private void timerTooltip_Tick(object sender, EventArgs e)
		{
			timerTooltip.Stop();
			lblTooltip.Visible = false;
		}

		/// <summary>
		/// Sorts list rows by the column in Col, which ColumnClick changes.
		/// </summary>
		private class EntryComparer : IComparer
		{
			public int Col = 4; //4 = MAC address column
			public bool bAscending = true;

			/// <summary>
			/// The RSSI column compares numerically. A value TryParse rejects, such as "-", counts
			/// as 0, so "-60" versus "-75" gives 1 and an ascending sort puts -75 first. Columns 0
			/// to 4 use the culture-sensitive String.Compare, unknown columns compare as equal, and
			/// descending order negates the result.
			/// </summary>
			public int Compare(object x, object y)
			{
				int result;
				ListViewItem lvix = x as ListViewItem;
				ListViewItem lviy = y as ListViewItem;

				switch (Col)
				{
					case 5: //5 = RSSI column
						int rssix;
						int.TryParse(lvix.SubItems[Col].Text, out rssix);
						int rssiy;
						int.TryParse(lviy.SubItems[Col].Text, out rssiy);
						if (rssix > rssiy)
						{
							result = 1;
						}
						else if (rssix < rssiy)
						{
							result = -1;
						}
						else
						{
							result = 0;
						}
						break;

					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
						result = String.Compare(lvix.SubItems[Col].Text, lviy.SubItems[Col].Text);
						break;

					default:
						result = 0;
						break;
				}

				if (!bAscending)
				{
					return -result;
				}

				return result;
			}
		}


		/// <summary>
		/// Disposing the components container also disposes timerTooltip, which was created inside
		/// it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The column order here defines SubItems indexes 0 to 5, which ShowDevices,
		/// acceptSelectedAddress and EntryComparer rely on. The Select button starts disabled until
		/// setButtonEnabled enables it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBleAddressSelection));
			this.buttonSelect = new System.Windows.Forms.Button();
			this.listViewDevices = new System.Windows.Forms.ListView();
			this.columnHeaderDevName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDevTag = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSerNum = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSerNumSubDev = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderAddress = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderRssi = new System.Windows.Forms.ColumnHeader();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.timerTooltip = new System.Windows.Forms.Timer(this.components);
			this.lblTooltip = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonSelect
			// 
			this.buttonSelect.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.buttonSelect.Enabled = false;
			this.buttonSelect.Location = new System.Drawing.Point(294, 357);
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.Size = new System.Drawing.Size(75, 23);
			this.buttonSelect.TabIndex = 1;
			this.buttonSelect.Text = "Select";
			this.buttonSelect.UseVisualStyleBackColor = true;
			this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
			// 
			// listViewDevices
			// 
			this.listViewDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
							| System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderDevName,
            this.columnHeaderDevTag,
            this.columnHeaderSerNum,
            this.columnHeaderSerNumSubDev,
            this.columnHeaderAddress,
            this.columnHeaderRssi});
			this.listViewDevices.FullRowSelect = true;
			this.listViewDevices.HideSelection = false;
			this.listViewDevices.Location = new System.Drawing.Point(0, 0);
			this.listViewDevices.MultiSelect = false;
			this.listViewDevices.Name = "listViewDevices";
			this.listViewDevices.ShowGroups = false;
			this.listViewDevices.Size = new System.Drawing.Size(659, 351);
			this.listViewDevices.TabIndex = 0;
			this.listViewDevices.UseCompatibleStateImageBehavior = false;
			this.listViewDevices.View = System.Windows.Forms.View.Details;
			this.listViewDevices.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewDevices_ColumnClick);
			this.listViewDevices.ItemMouseHover += new System.Windows.Forms.ListViewItemMouseHoverEventHandler(this.listViewDevices_ItemMouseHover);
			this.listViewDevices.SelectedIndexChanged += new System.EventHandler(this.listViewDevices_SelectedIndexChanged);
			this.listViewDevices.DoubleClick += new System.EventHandler(this.listViewDevices_DoubleClick);
			this.listViewDevices.MouseLeave += new System.EventHandler(this.listViewDevices_MouseLeave);
			this.listViewDevices.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listViewDevices_MouseMove);
			// 
			// columnHeaderDevName
			// 
			this.columnHeaderDevName.Text = "Device name";
			this.columnHeaderDevName.Width = 122;
			// 
			// columnHeaderDevTag
			// 
			this.columnHeaderDevTag.Text = "Tag";
			this.columnHeaderDevTag.Width = 120;
			// 
			// columnHeaderSerNum
			// 
			this.columnHeaderSerNum.Text = "Serial number";
			this.columnHeaderSerNum.Width = 118;
			// 
			// columnHeaderSerNumSubDev
			// 
			this.columnHeaderSerNumSubDev.Text = "S/N sub device";
			this.columnHeaderSerNumSubDev.Width = 87;
			// 
			// columnHeaderAddress
			// 
			this.columnHeaderAddress.Text = "MAC address";
			this.columnHeaderAddress.Width = 153;
			// 
			// columnHeaderRssi
			// 
			this.columnHeaderRssi.Text = "RSSI";
			this.columnHeaderRssi.Width = 38;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(572, 357);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.TabStop = false;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// timerTooltip
			// 
			this.timerTooltip.Interval = 5000;
			this.timerTooltip.Tick += new System.EventHandler(this.timerTooltip_Tick);
			// 
			// lblTooltip
			// 
			this.lblTooltip.AutoSize = true;
			this.lblTooltip.BackColor = System.Drawing.SystemColors.Info;
			this.lblTooltip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTooltip.ForeColor = System.Drawing.SystemColors.InfoText;
			this.lblTooltip.Location = new System.Drawing.Point(12, 32);
			this.lblTooltip.Name = "lblTooltip";
			this.lblTooltip.Size = new System.Drawing.Size(41, 15);
			this.lblTooltip.TabIndex = 5;
			this.lblTooltip.Text = "Tooltip";
			this.lblTooltip.Visible = false;
			// 
			// FormBleAddressSelection
			// 
			this.AcceptButton = this.buttonSelect;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(659, 386);
			this.Controls.Add(this.lblTooltip);
			this.Controls.Add(this.listViewDevices);
			this.Controls.Add(this.buttonSelect);
			this.Controls.Add(this.buttonCancel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormBleAddressSelection";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Bluetooth LE device";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
