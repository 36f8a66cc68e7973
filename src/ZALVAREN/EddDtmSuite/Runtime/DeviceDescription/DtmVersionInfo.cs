using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Version, date and collection of the installed DTMs, read from xml\DtmVersionInfo.xml in the
    /// DTM folder. Each property is an XML attribute.
    /// </summary>
    public class DtmVersionInfo
    {
        [XmlAttribute]
        public string DtmVersion { get; set; }

        [XmlAttribute]
        public string DtmDate { get; set; }

        [XmlAttribute]
        public string DtmCollection { get; set; }

        /// <summary>
        /// A missing or unreadable file throws; the callers then use their own placeholder values.
        /// </summary>
        public static DtmVersionInfo Deserialize(string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return (DtmVersionInfo)new XmlSerializer(typeof(DtmVersionInfo)).Deserialize(stream);
            }
        }
    }
}
