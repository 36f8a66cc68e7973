using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace MultiView
{
	/// <summary>
	/// Settings of the MultiViewer, kept as the section "MultiviewerSettings" of the shared
	/// settings file DTM.xml (the other sections of that file stay as they are).
	/// </summary>
	[Serializable]
	public class MultiviewerSettings
	{
		private string sFilePath = "";
		/// <summary>
		/// The file the settings are saved to; not stored in the XML.
		/// </summary>
		[XmlIgnore]
		public string FilePath
		{
			get { return sFilePath; }
			set { sFilePath = value; }
		}

		private int iEchoUnitShowCode = 45;
		/// <summary>
		/// Unit code the echo curve and table are shown in (45 m, 44 ft).
		/// </summary>
		[XmlElement]
		public int EchoUnitShowCode
		{
			get { return iEchoUnitShowCode; }
			set { iEchoUnitShowCode = value; }
		}

		public void SaveSettings()
		{
			XmlDocument doc = new XmlDocument();
			if (File.Exists(sFilePath))
			{
				using (XmlReader xr = new XmlTextReader(sFilePath) { XmlResolver = null })
					doc.Load(xr);
			}
			else
			{
				doc.LoadXml("<Settings/>");
			}
			XmlElement e = (XmlElement)doc.SelectSingleNode("Settings");
			XmlNode n = e.SelectSingleNode("MultiviewerSettings");
			if (n == null)
			{
				n = doc.CreateElement("MultiviewerSettings");
				e.AppendChild(n);
			}
			StringWriter sw = new StringWriter();
			new XmlSerializer(typeof(MultiviewerSettings)).Serialize(sw, this);
			XmlDocument docInner = new XmlDocument();
			docInner.LoadXml(sw.ToString());
			n.InnerXml = docInner.SelectSingleNode("MultiviewerSettings").InnerXml;
			doc.Save(sFilePath);
		}

		/// <summary>
		/// Reads the section from the file; without the section the defaults are taken.
		/// </summary>
		public static MultiviewerSettings DeSerialize(string filename)
		{
			MultiviewerSettings settings = new MultiviewerSettings();
			XmlDocument doc = new XmlDocument();
			using (XmlReader xr = new XmlTextReader(filename) { XmlResolver = null })
				doc.Load(xr);
			XmlNode n = doc.SelectSingleNode("Settings/MultiviewerSettings");
			if (n != null)
			{
				settings = (MultiviewerSettings)new XmlSerializer(typeof(MultiviewerSettings)).Deserialize(new StringReader(n.OuterXml));
			}
			settings.FilePath = filename;
			return settings;
		}
	}
}
