using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.Text
{
	///<summary>
	///Stores UI element information for selected language
	///</summary>
	public class Language
	{
		private string name;
		private int id;
		private string compatibleId;
		private string key;

		#region properties
		/// <summary>
		/// Language as culture based
		/// </summary>
		[XmlAttribute]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		/// <summary>
		/// Id of Language based on Windows LocaleId used in source files
		/// </summary>
		[XmlAttribute]
		public int LocaleId
		{
			get { return id; }
			set { id = value; }
		}
		/// <summary>
		/// LocaleIds which are compatible with this language
		/// </summary>
		[XmlAttribute]
		public string CompatibleLocaleId
		{
			get { return compatibleId; }
			set { compatibleId = value; }
		}
		/// <summary>
		/// Key based on Windows language 2 digit string, e.g. EN, DE,.....
		/// </summary>
		[XmlAttribute]
		public string ShortName
		{
			get { return key; }
			set { key = value; }
		}
		#endregion properties

		public Language()
		{
					name = "";
					id = 0;
					compatibleId = "";
					key = "";
		}

		/// <summary>
		/// Checks if parameter loacleId is compatible with Id or ComptibleId
		/// </summary>
		/// <param name="localeId">LocaleId from source</param>
		/// <returns>True if searched LCId is compatible with this language</returns>
		public bool IsCompatibleLocaleId(int localeId)
		{
			if (id == localeId)
				return true;
			// An empty list means only LocaleId matches; Split on an empty string would yield one
			// empty entry, which never equals a number's text.
			if (compatibleId != "")
			{ 
				// Entries are compared as exact text, so "1031, 2055" with a space never matches
				// 2055; the list must be comma-separated without blanks.
				string[] idList = compatibleId.Split(new char[] { ',' });
				foreach (string s in idList)
				{
					// Leading zeros or signs in an entry also prevent a match, since the number is
					// turned into plain decimal text.
					if (s == localeId.ToString())
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// to string function returns ShortName
		/// </summary>
		public override string ToString()
		{
			return ShortName;
		}
		/// <summary>
		/// saves the object as XML file at path
		/// </summary>
		/// <param name="path">destination path to save</param>
		/// <returns>=true if xml file was written successfully</returns>
		public bool SaveObjectAsXml(string path)
		{
			XmlSerializer xSer = new XmlSerializer(this.GetType());
			try
			{
				// Overwrites any existing file (append is false) and writes UTF-8, the same
				// encoding ReadObjectFromXml expects.
				TextWriter txtWriter = new StreamWriter(path,false,Encoding.UTF8);
				xSer.Serialize(txtWriter, this);
				txtWriter.Close();
				return true;
			}
			catch (Exception e)
			{
				// All failures, including a bad path or denied access, are reported only to the
				// debug output and turn into false.
				System.Diagnostics.Debug.WriteLine("Serialization error:" + e.Message + "\nPath:" + path + "\n Type:" + this.GetType().ToString(), "Error");
				return false;
			}
		}
		/// <summary>
		/// creates an instance of Language from an Xml file
		/// </summary>
		/// <param name="path">path to Xml file containing the language class definition</param>
		/// <returns>a new instance of Language or null, if the xml file was not found</returns>
		public static Language ReadObjectFromXml(string path)
		{
			XmlSerializer xSer = new XmlSerializer(typeof(Language));
			try
			{
			  // Any failure to open or parse the file, not only a missing file, yields null.
			  TextReader txtReader = new StreamReader(path,Encoding.UTF8);
			  Language l = (Language)xSer.Deserialize(txtReader);
			  txtReader.Close();
			  return l;
			}
			catch (Exception e)
			{
				System.Diagnostics.Debug.WriteLine("Deserialization error:" + e.Message + "\nPath:" + path + "\n Type:Language", "Error");
				return null;
			}
		}
	}
}
