/*
 * Maps sub-device type names to icon names in a dictionary. It serializes the mapping itself as
 * Device elements, with the key in the SubDeviceType attribute and the icon name as the element
 * text.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
	public class DeviceIconInfos : System.Collections.DictionaryBase, IXmlSerializable
	{
		#region ctor
		public DeviceIconInfos()
		{
		}
		#endregion ctor

		#region IXmlSerializable Member

		/// <summary>
		/// Kein Schema vorhanden.
		/// </summary>
		/// <returns></returns>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Schreibt die Zuordnung Gerätetyp zu Icon in die XML.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			foreach (String key in this.Dictionary.Keys)
			{
				writer.WriteStartElement("Device");
				writer.WriteStartAttribute("SubDeviceType", String.Empty);
					writer.WriteString(key);
				writer.WriteEndAttribute();
				writer.WriteString((string)this.Dictionary[key]);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Liest die Zuordnung Gerätetyp zu Icon aus der XML.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			// Reads children until the depth drops back to the start element's, and skips nodes
			// without a SubDeviceType attribute. The final Read steps past the end tag or the
			// empty element, so the caller resumes after it.
			int depth = reader.Depth;
			bool isEmpty = reader.IsEmptyElement;
			while (!isEmpty && reader.Read() && reader.Depth > depth)
			{
				String subDeviceType = reader.GetAttribute("SubDeviceType", String.Empty);
				String iconName = reader.ReadString();
				if (subDeviceType != null)
					this.Dictionary.Add(subDeviceType, iconName);
			}
			reader.Read();
		}
		#endregion


		#region Methoden
		public void Add(String subDeviceType, String iconName)
		{
			this.Dictionary.Add(subDeviceType, iconName);
		}
		public String GetIconName(String subDeviceType)
		{
			return (String)this.Dictionary[subDeviceType];
		}

		public String GetSubDeviceType(String iconName)
		{
			String subDeviceType = String.Empty;
			// Matches the icon name case-insensitively and does not stop at the first hit, so with
			// several matches the last in enumeration order wins; no match gives an empty string.
			foreach (System.Collections.DictionaryEntry item in this.Dictionary)
			{
				if (item.Value.ToString().ToLower() == iconName.ToLower())
					subDeviceType = item.Key.ToString();
			}

			return subDeviceType;
		}
		#endregion
	}
}
