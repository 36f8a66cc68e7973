/*
 * Holds one named set of device capability settings, each stored as an XML attribute that
 * XmlSerializer reads and writes through the public properties. DeviceCapabilitiesCollection
 * groups these items in a NamedItemList of this type.
 */
using System;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class DeviceCapabilities : INamedItem
    {
        /// <summary>
        /// VMDTM
        /// </summary>
        private string name;
        
        /// <summary>
        /// VMDTM
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return this.name; }
            // The name is stored trimmed, so " VMDTM " becomes "VMDTM". A null value throws
            // NullReferenceException, because Trim is called on it directly.
            set { this.name = value.Trim(); }
        }

        /// <summary>
        /// True
        /// </summary>
        private bool bedienhandle;

        /// <summary>
        /// True
        /// </summary>
        [XmlAttribute]
        public bool Bedienhandle
        {
            get { return this.bedienhandle; }
            // When read from XML, this attribute must be an xsd:boolean such as "true", "false",
            // "1" or "0", or deserialization fails.
            set { this.bedienhandle = value; }
        }

        private int vvoProtocolVersion;

        [XmlAttribute]
        public int VvoProtocolVersion
        {
            get { return this.vvoProtocolVersion; }
            // A non-numeric attribute value makes XmlSerializer fail when reading, because the
            // property is an int.
            set { this.vvoProtocolVersion = value; }
        }

        private string deviceClass;

        [XmlAttribute]
        public string DeviceClass
        {
            get { return this.deviceClass; }
            set { this.deviceClass = value; }
        }

        private string echoLoaderType;

        [XmlAttribute]
        public string EchoLoaderType
        {
            get { return this.echoLoaderType; }
            set { this.echoLoaderType = value; }
        }


        /// <summary>
        /// ONLINE
        /// OFFLINE
        /// </summary>
        private string commMethods;

        /// <summary>
        /// ONLINE
        /// OFFLINE
        /// </summary>
        [XmlAttribute]
        public string CommMethods
        {
            get { return this.commMethods; }
            // The value is kept exactly as given and is never parsed, so a list of several modes
            // stays one raw string.
            set { this.commMethods = value; }
        }

    }

    /// <summary>
    /// A list of device capabilities.
    /// </summary>
    public class DeviceCapabilitiesCollection : NamedItemList<DeviceCapabilities>
    {
    }
}
