using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;

namespace ZALVAREN.EddDtmSuite
{
	/// <summary>
	///To serialize / deserialize an object as Xml, we need an implementing class.
	/// </summary>
	public class GenericSerialization
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public GenericSerialization()
		{
		}


		/// <summary>
		/// Saves an object as an XML file
		/// </summary>
		/// <param name="obj">object to save</param>
		/// <param name="path">path of the destination file</param>
		/// <returns></returns>
		public static bool SaveObjectAsXml(object obj, string path)
		{
            // The system ANSI code page is the default. Files must be read back with the same
            // encoding, which the matching ReadObjectFromXml overload does.
            return SaveObjectAsXml(obj, path, System.Text.Encoding.Default);
		}

		/// <summary>
		/// Saves an object as an XML file
		/// </summary>
		/// <param name="obj">object to save</param>
		/// <param name="path">path of the destination file</param>
		/// <param name="encoding">character encoding to use</param>
		/// <returns></returns>
        public static bool SaveObjectAsXml(object obj, string path, System.Text.Encoding encoding)
		{
			// The serializer is created outside the try, so a type that cannot be serialized, or a
			// null obj, throws to the caller instead of returning false.
			XmlSerializer xmlSrl = new XmlSerializer(obj.GetType());

			try
			{
                TextWriter writer = new StreamWriter(path, false, encoding); 
                
				// If Serialize throws, the writer is not closed and the file may remain locked and
				// partly written; false is returned.
				xmlSrl.Serialize(writer, obj);
				writer.Close();
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}


		/// <summary>
		/// Loads and reads an object from an XML file
		/// </summary>
		/// <param name="path">path of the source file</param>
		/// <param name="t">Type information of the object to load</param>
		/// <returns></returns>
        public static object ReadObjectFromXml(string path, Type t)
		{
			return ReadObjectFromXml(path, System.Text.Encoding.Default, t);
		}

		/// <summary>
		/// Loads and reads an object from an XML file
		/// </summary>
		/// <param name="path">path of the source file</param>
		/// <param name="encoding">character encoding to use</param>
		/// <param name="t">Type information of the object to load</param>
		/// <returns></returns>
        public static object ReadObjectFromXml(string path, System.Text.Encoding encoding, Type t)
		{
			// An unserializable type throws outside the try. Any read or format error returns
			// null, which cannot be told apart from a missing file.
			XmlSerializer xmlSrl = new XmlSerializer(t);
        
			try
			{
                using (TextReader reader = new StreamReader(path, encoding))
				{
					return xmlSrl.Deserialize(reader);
				}
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Writes an object as an XML string, e.g. to keep it in a string variable
		/// </summary>
		/// <param name="obj">object to write</param>
		/// <returns>the XML text, null when the object cannot be written</returns>
		public static string SerializeObjectToString(object obj)
		{
			XmlSerializer xmlSrl = new XmlSerializer(obj.GetType());

			try
			{
				StringWriter writer = new StringWriter();
				xmlSrl.Serialize(writer, obj);
				return writer.ToString();
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Reads an object from an XML string written by SerializeObjectToString
		/// </summary>
		/// <param name="xml">the XML text</param>
		/// <param name="t">Type information of the object to read</param>
		/// <returns>the object, null when the text does not hold an object of type t</returns>
		public static object DeSerializeObjectFromString(string xml, Type t)
		{
			XmlSerializer xmlSrl = new XmlSerializer(t);

			try
			{
				return xmlSrl.Deserialize(new StringReader(xml));
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Loads and reads an object from a JSON file
		/// </summary>
		/// <param name="path">path of the source file</param>
		public static T ReadObjectAsJson<T>(string path)
		{
			return DeserializeJson<T>(File.ReadAllText(path, System.Text.Encoding.UTF8));
		}

		/// <summary>
		/// Reads an object from a JSON text
		/// </summary>
		/// <param name="json">the JSON text</param>
		public static T DeserializeJson<T>(string json)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
		}
	}
}
