/*
 * Maps page label IDs to icon names in a DictionaryBase and serializes the map as a sequence of
 * ProposalNodeIcon elements. Each element carries the key in a PageLabelID attribute and the icon
 * name as its text, and ReadXml rebuilds the same pairs from that shape.
 */
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class ProposalNodeIcons : DictionaryBase, IXmlSerializable
    {
        public ProposalNodeIcons() {}

        // IXmlSerializable
        public XmlSchema GetSchema()
        {
            // Returning null is the usual answer for IXmlSerializable, whose schema is not used by
            // XmlSerializer.
            return null;
        }

        // IXmlSerializable
        public void WriteXml(XmlWriter writer)
        {
            // Writes one element per entry in hashtable key order, so the order of written
            // elements is not guaranteed to match insertion order.
            foreach (string key in Dictionary.Keys) {
                writer.WriteStartElement("ProposalNodeIcon");
                writer.WriteStartAttribute("PageLabelID", string.Empty);
                writer.WriteString(key);
                writer.WriteEndAttribute();
                writer.WriteString(Dictionary[key] as string);
                writer.WriteEndElement();
            }
        }

        // IXmlSerializable
        public void ReadXml(XmlReader reader)
        {
            // Reads up to and past this map's own end element; nodes without a PageLabelID attribute are skipped, so
            // only ProposalNodeIcon entries land in the map.
            reader.MoveToContent();
            // The empty flag must be taken before Read, because Read moves past the start tag; an
            // empty element has no end tag to consume later.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (isEmpty) return;
            // Stopping on None keeps the loop from spinning when the stream ends before a closing
            // tag.
            while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None) {
                string pageLabelId = reader.NodeType == XmlNodeType.Element ? reader.GetAttribute("PageLabelID", string.Empty) : null;
                if (pageLabelId != null) Dictionary.Add(pageLabelId, reader.ReadElementContentAsString());
                else reader.Skip();
            }
            if (reader.NodeType == XmlNodeType.EndElement) reader.ReadEndElement();
        }

        public void Add(string pageLabelId, string iconName)
        {
            // Like the ReadXml path, this throws ArgumentException if the page label ID is already
            // a key.
            Dictionary.Add(pageLabelId, iconName);
        }
        
        public string GetIconName(string pageLabelId)
        {
            // A missing key gives null rather than an exception, since the underlying Hashtable
            // indexer returns null for unknown keys.
            return (string)Dictionary[pageLabelId];
        }
        
        public bool Contains(string pageLabelId)
        {
            return Dictionary.Contains(pageLabelId);
        }
    }
}
