using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.Text
{
	///<summary>
	///Dictionary containing all strings for EDD-DTM and DLLs
	///</summary>
	public class TextCollection : Dictionary<string, string>, IXmlSerializable
	{
		#region Constructors
		///<summary>
		///Default constructor
		///</summary>
		public TextCollection()
			: base()
		{
		}
		#endregion Constructors


		#region IXmlSerializable
		public XmlSchema GetSchema()
		{
			return null;
		}
		/// <summary>
		/// WriteXml ist durch .NET Framework 2.0 als Voraussetzung zur XML-Serialisierung der Klasse nötig
		/// </summary>
		/// <param name="writer">XMlWriter-Objekt, in welches der XML-Inhalt geschrieben wird</param>
		/// <remarks>XmlSerializable.WriteXml</remarks>
		public void WriteXml(XmlWriter writer)
		{
			foreach (string s in this.Keys)
			{
				// Each entry becomes <Text Id="key">value</Text>; ReadXml relies on this shape.
				writer.WriteStartElement("Text");
				writer.WriteStartAttribute("Id", string.Empty);
				writer.WriteString(s.ToString());
				writer.WriteEndAttribute();
				writer.WriteString(this[s]);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// ReadXml ist durch .NET Framework 2.0 als Voraussetzung zur XML-Serialisierung der Klasse nötig
		/// </summary>
		/// <param name="reader">XMlReader-Objekt, welches den XML-Inhalt beinhaltet</param>
		/// <remarks>XmlSerializable.ReadXml</remarks>
		public void ReadXml(XmlReader reader)
		{
			// Reads every node to the end of the input; only nodes carrying an Id attribute become
			// entries.
			while (reader.Read())
			{
				string key = reader.GetAttribute("Id", string.Empty);
				string val = reader.ReadString();
				// Add throws on a duplicate Id, which aborts deserialization of the whole table.
				if (key != null)
					Add(key, val);
			}
		}
		#endregion IXmlSerializable

		public string GetId(string text)
		{
			string id = string.Empty;
			// Scans all entries without stopping, so with repeated texts the last matching key
			// wins; no match gives an empty string.
			foreach (KeyValuePair<string, string> kvp in this)
			{
				if (kvp.Value.ToString() == text)
					id = kvp.Key.ToString();
			}
			return id;
		}

		public string GetNewSuiteId()
		{
			// New ids take the form sId_N with N one above the highest number found, e.g. keys
			// sId_3 and sId_7 give sId_8.
			string stringId = "sId_";
			int lastNumber = 0;
			string[] split;
			int number = 0;
			foreach (KeyValuePair<string, string> kvp in this)
			{
				if (kvp.Key.ToString().StartsWith(stringId))
				{
					split = kvp.Key.ToString().Split(new char[] { '_' });
					try
					{
						// A key with no part after the prefix or a non-numeric part counts as -1
						// and so never raises the maximum.
						number = Convert.ToInt32(split[1]);
					}
					catch
					{
						number = -1;
					}
					if (number > lastNumber)
						lastNumber = number;
				}

			}
			lastNumber++;
			return stringId + lastNumber.ToString();
		}
		public bool ChangeText(string id, string text)
		{
			// Only existing ids are changed; unknown ids are not added and return false.
			if (Keys.Contains(id))
			{
				this[id] = text;
				return true;
			}
			return false;
		}

		///<summary>
		///Returns Text for entered id
		///</summary>
		public string GetText(string id)
		{
			if (ContainsKey(id))
				return this[id];
			return null;
		}
		///<summary>
		///Read item reader
		///</summary>
		///<param name="reader"></param>
		private void ReadItem(XmlReader reader)
		{
			try
			{
				string newId = reader.GetAttribute("Id");

				reader.Read();
				string newText = reader.ReadContentAsString();

				Add(newId, newText);
				reader.ReadEndElement();
			}
			catch
			{
			}
		}

	}
}
