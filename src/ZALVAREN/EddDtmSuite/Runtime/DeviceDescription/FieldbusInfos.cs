/*
 * Describes a device's fieldbus interfaces as read from XML. A container holds a collection of
 * FieldbusInfo entries, and subclasses add bus-specific process channels. The PB subclass also
 * adds modules and a bus master configuration string. The base class's three structure methods
 * return empty text, and no subclass here overrides them. The PB subclass can build its
 * configuration string from device identifiers and the ConfigurationData of its modules.
 */
using System;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Summary description for FieldbusInfos.
    /// </summary>
    public class FieldbusInfos
    {
        /// <summary>
        /// Listing each subclass lets the XML serializer read and write derived entries in this one
        /// collection, each under its own element name.
        /// </summary>
        [XmlArrayItem(typeof(FieldbusInfo))]
        [XmlArrayItem(typeof(FieldbusInfoPB))]
        [XmlArrayItem(typeof(FieldbusInfoHART))]
        [XmlArrayItem(typeof(FieldbusInfoModbus))]
        public FieldbusInfoCollection Items;

        public FieldbusInfos()
        {
            Items = new FieldbusInfoCollection();
        }
    }

    /// <summary>
    /// FieldbusInfo class for datastructure of details of individual fieldbuses
    /// </summary>
    public class FieldbusInfo : INamedItem
    {
        private string name;

        public virtual string BusInformationXmlStructure()
        {
            return "";
        }

        public virtual string InternalTopologyXmlStructure()
        {
            return "";
        }

        public virtual string ExportedVariablesXmlStructure()
        {
            return "";
        }

        [XmlAttribute]
        public string Name
        {
            set { name = value; }
            get { return name; }
        }
    }

    public class FieldbusInfoCollection : NamedItemList<FieldbusInfo>
    {
        public FieldbusInfoCollection()
        {
        }
    }

    public class FieldbusInfoPB : FieldbusInfo
    {
        private string busMasterConfigurationPart;

        [XmlArrayItem(typeof(PbProcessChannel))]
        public PbProcessChannel[] channels;

        [XmlArrayItem(typeof(PbModule))]
        public PbModule[] modules;

        /// <summary>
        /// The arrays start empty rather than null, so the loop over modules in
        /// BuildInitialBusMasterConfigurationPart runs without a null check when no modules are
        /// configured.
        /// </summary>
        public FieldbusInfoPB()
        {
            channels = new PbProcessChannel[0];
            modules = new PbModule[0];
            BusMasterConfigurationPart = "";
        }

        [XmlAttribute]
        public string BusMasterConfigurationPart
        {
            set { busMasterConfigurationPart = value; }
            get { return busMasterConfigurationPart; }
        }

        /// <summary>
        /// deviceTypeId and subDeviceType must be decimal integer text, or Parse throws. Generation
        /// is only consulted outside the sub device range 72000 to 72999. In that case it must be
        /// "P2" or "P3", otherwise an empty string is returned before anything is assembled.
        /// </summary>
        public string BuildInitialBusMasterConfigurationPart(string deviceTypeId, string subDeviceType, string generation)
        {
            uint subDeviceTypeInt = uint.Parse(subDeviceType);
            string initalConfiguration, classSpecificPart;
            if (subDeviceTypeInt >= 72000 && subDeviceTypeInt <= 72999)
            {
                initalConfiguration = "08640A0B$$$$000000080541000001";
                classSpecificPart = "140E14030000000000000000";
            }
            else
            {
                switch (generation)
                {
                    case "P2":
                        initalConfiguration = "08640A0B$$$$00000000";
                        classSpecificPart = "0E0840030000000000000000";
                        break;
                    case "P3":
                        initalConfiguration = "08640A0B$$$$000000080541000001";
                        // Within P3, sub device types 12161 to 12168 and 12171 to 12172 select the
                        // first class-specific part, and all others select the second.
                        if ((subDeviceTypeInt >= 12161 && subDeviceTypeInt <= 12168) || (subDeviceTypeInt >= 12171 && subDeviceTypeInt <= 12172))
                        {
                            classSpecificPart = "140E14030000000000000000";
                        }
                        else
                        {
                            classSpecificPart = "1A1414030000000000000000";
                        }
                        break;
                    default:
                        return "";
                }
            }
            string configurationPrefix = "8C";
            string deviceTypeFlag = "00";
            string configurationData = "";
            string vendorDefinableIdentification = "";
            string informationTypes = "";
            // Module data is joined in array order. An empty module array leaves this block with
            // only its length field.
            foreach (PbModule module in modules)
            {
                configurationData += module.ConfigurationData;
            }
            int deviceType = int.Parse(deviceTypeId);
            // The device type is written as four uppercase hex digits in place of the placeholder,
            // so "255" becomes "00FF".
            string paddedInitialConfiguration = initalConfiguration.Replace("$$$$", string.Format("{0:X4}", deviceType));
            string bmcp = configurationPrefix + deviceTypeFlag + classSpecificPart;
            // Each block is prefixed with its length as four hex digits. The length counts the
            // content bytes, two hex characters each, plus the two bytes of the length field
            // itself, so an empty block gets "0002". The vendor and information blocks are always
            // empty here.
            bmcp += string.Format("{0:X4}", (paddedInitialConfiguration.Length / 2 + 2)) + paddedInitialConfiguration;
            bmcp += string.Format("{0:X4}", (configurationData.Length / 2 + 2)) + configurationData;
            bmcp += string.Format("{0:X4}", (vendorDefinableIdentification.Length / 2 + 2)) +
                    vendorDefinableIdentification;
            bmcp += string.Format("{0:X4}", (informationTypes.Length / 2 + 2)) + informationTypes;
            // The outer length covers everything assembled so far plus its own two bytes, so it
            // has to be computed after all blocks are appended.
            bmcp = string.Format("{0:X4}", (bmcp.Length / 2 + 2)) + bmcp;
            return bmcp;
        }
    }

    public class FieldbusInfoHART : FieldbusInfo
    {
        [XmlArrayItem(typeof(HARTProcessChannel))]
        public HARTProcessChannel[] channels;

        /// <summary>
        /// Unlike the PB subclass, channels here stays null until the serializer or a caller sets
        /// it.
        /// </summary>
        public FieldbusInfoHART()
        {
        }
    }

    public class FieldbusInfoModbus : FieldbusInfo
    {
        [XmlArrayItem(typeof(ModbusProcessChannel))]
        public ModbusProcessChannel[] channels;

        public FieldbusInfoModbus()
        {
        }
    }

    /// <summary>
    /// Base for the bus-specific channel types. Its four text attributes stay null until set.
    /// </summary>
    public class ProcessChannel
    {
        private string channelReference;
        private string statusChannel;
        private string dataType;
        private string signalType;

        public ProcessChannel()
        {
        }

        [XmlAttribute]
        public string ChannelReference
        {
            set { channelReference = value; }
            get { return channelReference; }
        }

        [XmlAttribute]
        public string StatusChannel
        {
            set { statusChannel = value; }
            get { return statusChannel; }
        }

        [XmlAttribute]
        public string DataType
        {
            set { dataType = value; }
            get { return dataType; }
        }

        [XmlAttribute]
        public string SignalType
        {
            set { signalType = value; }
            get { return signalType; }
        }
    }
}
