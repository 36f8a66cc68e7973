/*
 * Holds an array of color entries, each an id with R, G and B values serialized as XML attributes;
 * ColorList is null until assigned.
 */
using System.Xml.Serialization;
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class LedColorMap
    {
        public LedColor[] ColorList { get; set; }
    }

    public class LedColor
    {
        [XmlAttribute]
        public int Id { get; set; }

        [XmlAttribute]
        public int R { get; set; }
        [XmlAttribute]
        public int G { get; set; }
        [XmlAttribute]
        public int B { get; set; }

        public LedColor Clone()
        {
            // Copies all four values into a new object.
            return new LedColor() { R = this.R, B = this.B, G = this.G, Id = this.Id };
        }
    }
}
