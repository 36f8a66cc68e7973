/*
 * Defines the settings object tree that is saved to and restored from one XML file, with
 * System.Xml.Serialization attributes deciding which members become attributes and which become
 * child elements. ComtestSettings is the root and creates one ComtestSettingsRs232, one
 * ComtestSettingsCommunication (which in turn creates its ComtestSettingsModbus) and one
 * MaxPacketSizeSettings, so every branch exists before any file is read. LoadSettings passes the
 * file to GenericSerialization.ReadObjectFromXml and substitutes a default object when that
 * returns null. SaveSettings first tries to create the target folder and clear a read-only flag,
 * then hands the object to GenericSerialization.SaveObjectAsXml. Every property is a plain get/set
 * over a private field with no checks, so whatever text or number the file holds is kept
 * unchanged.
 */
using System;
using System.IO;

namespace ZALVAREN.Comtest
{
    /// <summary>
    /// This class contains the properties of the Comtest settings. Settings are saved as single xml files.
    /// </summary>
    [Serializable]
    public class ComtestSettings
    {
        /// <summary>
        /// The XmlAttribute markings make these members attributes of the settings element when
        /// written by XmlSerializer.
        /// </summary>
        private string addresses;
        /// <summary>
        /// These public fields are serialized the same way as the properties below. Their ""
        /// initializers run before the constructor body, so an absent attribute leaves an empty
        /// string rather than null.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string SelectedParameterTabFolder = "";
        [System.Xml.Serialization.XmlAttribute]
        public string SelectedVVO1ParameterFilter = "";
        [System.Xml.Serialization.XmlAttribute]
        public string SelectedP3DeviceNodeName = "";
        [System.Xml.Serialization.XmlAttribute]
        public string SelectedP3DeviceType = "";
        [System.Xml.Serialization.XmlAttribute]
        public string SelectedP3DeviceRev = "";
        /// <summary>
        /// Backing fields for TransactionFile and DeviceFile. By default they hold only a file name
        /// with no folder part.
        /// </summary>
        private string transactionFile;
        private string deviceFile;

        /// <summary>
        /// Public fields without XmlAttribute are written as nested child elements.
        /// </summary>
        public ComtestSettingsRs232 Rs232Settings;
        public ComtestSettingsCommunication CommunicationSettings;
        /// <summary>
        /// The field has the same name as its type, which C# allows. Inside this class the name
        /// refers to the field or to the type depending on context.
        /// </summary>
        public MaxPacketSizeSettings MaxPacketSizeSettings;

        /// <summary>
        /// Backing fields for the three bool attributes below. The b prefix is only on the private
        /// names, because the XML attribute names come from the properties.
        /// </summary>
        private bool bVBUSModeEnabled;
        private bool bLivelistEnabled;
        private bool bHARTViaFSKModemVisible;

        /// <summary>
        /// XML deserialization needs a public parameterless constructor. Values set here stay in
        /// force for anything missing from the file, because the serializer only overwrites what it
        /// finds.
        /// </summary>
        public ComtestSettings()
        {
            // Starts empty rather than null, so Addresses returns a string even when no file has
            // been loaded.
            addresses = "";
            // A loaded file's TransactionFile and DeviceFile attributes replace these bare default
            // names.
            transactionFile = "Vvo3Parameter.xml";
            deviceFile = "P3Devices.xml";
            bVBUSModeEnabled = false;
            bLivelistEnabled = false;
            bHARTViaFSKModemVisible = false;

            // Created here so a file without these child elements still yields usable defaults.
            Rs232Settings = new ComtestSettingsRs232();
            // Each nested object sets its own defaults in its constructor or field initializers.
            // These three calls therefore also establish every Rs232, communication, Modbus and
            // packet-size default.
            CommunicationSettings = new ComtestSettingsCommunication();
            MaxPacketSizeSettings = new MaxPacketSizeSettings();
        }

        /// <summary>
        /// The text is stored exactly as given, and its format is not checked here.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string Addresses
        {
            get
            {
                return addresses;
            }
            set
            {
                addresses = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string TransactionFile
        {
            get
            {
                return transactionFile;
            }
            set
            {
                transactionFile = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string DeviceFile
        {
            get
            {
                return deviceFile;
            }
            set
            {
                deviceFile = value;
            }
        }

        /// <summary>
        /// Bool attributes are stored as "true" or "false", and other text makes reading the file
        /// fail.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool VBUSModeEnabled
        {
            get
            {
                return bVBUSModeEnabled;
            }
            set
            {
                bVBUSModeEnabled = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool LivelistEnabled
        {
            get
            {
                return bLivelistEnabled;
            }
            set
            {
                bLivelistEnabled = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool HARTViaFSKModemVisible
        {
            get
            {
                return bHARTViaFSKModemVisible;
            }
            set
            {
                bHARTViaFSKModemVisible = value;
            }
        }

        /// <summary>
        /// Falls back to all defaults when reading yields null, so callers always get an object.
        /// </summary>
        public static ComtestSettings LoadSettings(String file)
        {
            // The explicit cast throws InvalidCastException if ReadObjectFromXml returns a
            // non-null object of another type. Only null is handled below.
            ComtestSettings comtestSettings = (ComtestSettings)GenericSerialization.ReadObjectFromXml(file, typeof(ComtestSettings));
            if (comtestSettings == null)
            {
                // A null result, whatever its cause inside ReadObjectFromXml, gives the same
                // defaults as the constructor. The file itself is not touched and is replaced only
                // if the caller later saves.
                comtestSettings = new ComtestSettings();
            }
            return comtestSettings;
        }

        /// <summary>
        /// Returns the result of SaveObjectAsXml. Failures while preparing the folder or the
        /// read-only flag do not by themselves change the return value.
        /// </summary>
        public bool SaveSettings(String file)
        {
            // GetDirectoryName gives "" for a bare file name and null for a root path.
            // CreateDirectory then throws, and that exception is swallowed like any other creation
            // failure.
            String dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
            {
                try
                {
                    // CreateDirectory creates every missing level of the path, so a nested folder
                    // needs only this one call.
                    Directory.CreateDirectory(dir);
                }
                catch
                {
                }
            }

            // Clears a read-only flag so the file can be overwritten. If clearing fails, the
            // outcome is left to SaveObjectAsXml, whose result is returned.
            if (File.Exists(file))
            {
                FileAttributes er;
                er = File.GetAttributes(file);
                // Tests only the ReadOnly bit. For example, ReadOnly | Archive passes the test,
                // and after the next line only Archive remains, so the other flags are kept.
                if ((er & FileAttributes.ReadOnly) != 0)
                {
                    er &= ~FileAttributes.ReadOnly;
                    try
                    {
                        // A failure here, for example from missing access rights, is swallowed.
                        File.SetAttributes(file, er);
                    }
                    catch
                    {
                    }
                }
            }
            return GenericSerialization.SaveObjectAsXml(this, file);
        }
    }

    /// <summary>
    /// serialize class ComtestSettingsRs232
    /// </summary>
    [Serializable]
    public class ComtestSettingsRs232
    {
        /// <summary>
        /// Port, timeout and baud rate are signed ints with no range check, so zero or negative
        /// values from the file are accepted as they are.
        /// </summary>
        private int comPort;
        private int timeout_mSec;
        private int baudrate;
        private string parity;
        private uint serialNumber;

        /// <summary>
        /// Defaults are port 1, a 5000 ms (5 s) timeout, 9600 baud and parity "n". SerialNumber is
        /// unsigned here but signed in ComtestSettingsCommunication.
        /// </summary>
        public ComtestSettingsRs232()
        {
            comPort = 1;
            timeout_mSec = 5000;
            baudrate = 9600;
            // Parity is free text rather than an enum. "n" is kept as written, and any other text
            // is accepted too.
            parity = "n";
            serialNumber = 0;
        }

        [System.Xml.Serialization.XmlAttribute]
        public int ComPort
        {
            get
            {
                return comPort;
            }
            set
            {
                comPort = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int Timeout_mSec
        {
            get
            {
                return timeout_mSec;
            }
            set
            {
                timeout_mSec = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int Baudrate
        {
            get
            {
                return baudrate;
            }
            set
            {
                baudrate = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Parity
        {
            get
            {
                return parity;
            }
            set
            {
                parity = value;
            }
        }

        /// <summary>
        /// Because the type is uint, the attribute text must be a non-negative whole number, and a
        /// negative value cannot be read into it.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public uint SerialNumber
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
    }

    /// <summary>
    /// serialize class ComtestSettingsCommunication
    /// </summary>
    [Serializable]
    public class ComtestSettingsCommunication
    {
        /// <summary>
        /// Without XmlAttribute, this public field becomes a child element of the communication
        /// element, giving three levels of nesting under the root.
        /// </summary>
        public ComtestSettingsModbus ModbusSettings;

        /// <summary>
        /// Backing fields for the communication attributes. The constructor sets every one of them,
        /// including the two IO-Link fields assigned at its end.
        /// </summary>
        private string connectType;
        private bool bConnect2021;
        private int serialNumber;
        private int comPort;
        private string ipAddr;
        private string ioLinkIPAddr;
        private bool bIOLinkViaEthernet;
        private int hartMasterAddress;
        private string i2CMode;
        private bool bForceVVOTunnel;
        private int respPollInterval;
        private bool bHARTViaFSKModem;
        private int fskModemComPort;

        public ComtestSettingsCommunication()
        {
            // ConnectType is plain text. "USB" is the default, and nothing here restricts the
            // other values.
            connectType = "USB";
            bConnect2021 = false;
            serialNumber = 0;
            comPort = 1;
            // Both IP address fields are stored as strings and never parsed here, so malformed
            // addresses pass through loading and saving unchanged.
            ipAddr = "192.168.1.1";
            hartMasterAddress = 0;
            i2CMode = "I2C";
            bForceVVOTunnel = false;
            // The default poll interval is 100, and this class fixes no unit for it.
            respPollInterval = 100;
            bHARTViaFSKModem = false;
            fskModemComPort = 1;

            // Created here so a file without a ModbusSettings element still yields usable
            // defaults.
            ModbusSettings = new ComtestSettingsModbus();

            // Assigned after ModbusSettings. The order is free, because none of these assignments
            // reads another field.
            bIOLinkViaEthernet = false;
            ioLinkIPAddr = "192.168.1.1";
        }

        [System.Xml.Serialization.XmlAttribute]
        public string ConnectType
        {
            get
            {
                return connectType;
            }
            set
            {
                connectType = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool Connect2021
        {
            get
            {
                return bConnect2021;
            }
            set
            {
                bConnect2021 = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int SerialNumber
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

        [System.Xml.Serialization.XmlAttribute]
        public int ComPort
        {
            get
            {
                return comPort;
            }
            set
            {
                comPort = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string IPAddr
        {
            get
            {
                return ipAddr;
            }
            set
            {
                ipAddr = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string IOLinkIPAddr
        {
            get
            {
                return ioLinkIPAddr;
            }
            set
            {
                ioLinkIPAddr = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool IOLinkViaEthernet
        {
            get
            {
                return bIOLinkViaEthernet;
            }
            set
            {
                bIOLinkViaEthernet = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int HartMasterAddress
        {
            get
            {
                return hartMasterAddress;
            }
            set
            {
                hartMasterAddress = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string I2CMode
        {
            get
            {
                return i2CMode;
            }
            set
            {
                i2CMode = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool ForceVVOTunnel
        {
            get
            {
                return bForceVVOTunnel;
            }
            set
            {
                bForceVVOTunnel = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int RespPollInterval
        {
            get
            {
                return respPollInterval;
            }
            set
            {
                respPollInterval = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool HARTViaFSKModem
        {
            get
            {
                return bHARTViaFSKModem;
            }
            set
            {
                bHARTViaFSKModem = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int FSKModemComPort
        {
            get
            {
                return fskModemComPort;
            }
            set
            {
                fskModemComPort = value;
            }
        }
    }

    /// <summary>
    /// serialize class ComtestSettingsModbus
    /// </summary>
    [Serializable]
    public class ComtestSettingsModbus
    {
        /// <summary>
        /// Modbus serial line fields. Like the Rs232 ones, they accept any int or text without
        /// checks.
        /// </summary>
        private int comPort;
        private int baudrate;
        private string parity;
        private int numDatabits;
        private int numStopbits;

        /// <summary>
        /// Defaults are 9600 baud, 8 data bits, no parity ("n") and 1 stop bit.
        /// </summary>
        public ComtestSettingsModbus()
        {
            comPort = 1;
            baudrate = 9600;
            // Assigned in a different order from the declarations, and nothing depends on that
            // order.
            numStopbits = 1;
            parity = "n";
            numDatabits = 8;
        }

        [System.Xml.Serialization.XmlAttribute]
        public int ComPort
        {
            get
            {
                return comPort;
            }
            set
            {
                comPort = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int Baudrate
        {
            get
            {
                return baudrate;
            }
            set
            {
                baudrate = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Parity
        {
            get
            {
                return parity;
            }
            set
            {
                parity = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int NumDatabits
        {
            get
            {
                return numDatabits;
            }
            set
            {
                numDatabits = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int NumStopbits
        {
            get
            {
                return numStopbits;
            }
            set
            {
                numStopbits = value;
            }
        }
    }

    /// <summary>
    /// serialize class MaxPacketSizeSettings: VVO frame sizes given by the user instead of those the
    /// device reports (UserDefined).
    /// </summary>
    [Serializable]
    public class MaxPacketSizeSettings
    {
        /// <summary>
        /// Public fields serialized as attributes of the MaxPacketSizeSettings element. Each
        /// initializer is the value kept when its attribute is absent from the file.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool UserDefined = false;
        [System.Xml.Serialization.XmlAttribute]
        public uint ShortFrameRequest = 255;
        /// <summary>
        /// Short-frame sizes default to 255 and long-frame sizes to 2028, for requests and
        /// responses alike. Because these are uint, negative values cannot be stored.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public uint ShortFrameResponse = 255;
        [System.Xml.Serialization.XmlAttribute]
        public uint LongFrameRequest = 2028;
        [System.Xml.Serialization.XmlAttribute]
        public uint LongFrameResponse = 2028;
    }
}
