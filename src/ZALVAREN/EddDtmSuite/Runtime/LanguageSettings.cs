/*
 * Keeps a per-user language id in a shared XML file whose Settings root can also hold other
 * sections, such as DtmUserSettings. LoadSettings returns an instance bound to the file path.
 * SaveSettings writes back only the LanguageSettings child, replacing its content and leaving
 * sibling sections untouched.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime {
	/// <summary>
	/// LanguageSettings stored per user.
	/// </summary>
	[Serializable]
	public class LanguageSettings {

		#region Properties
		// Do not serialize, for access only
		private string sFilePath;
		/// <summary>
		/// Excluded from the XML so the absolute path never lands in the file; DeSerialize sets it
		/// from the path it read.
		/// </summary>
		[XmlIgnore]
		public string FilePath {
			get { return sFilePath; }
			set { sFilePath = value; }
		}

		private string sLanguageId;
		[XmlElement]
		public string LanguageId {
			get { return sLanguageId; }
			set { sLanguageId = value; }
		}
		#endregion

		public LanguageSettings() {
			sFilePath = "";
			sLanguageId = "";
		}

		public LanguageSettings(string filePath) {
			sFilePath = filePath;
			sLanguageId = "";
		}

		public void SaveSettings() {
			Serialize(sFilePath);
		}

		public static LanguageSettings LoadSettings(string sFilePath) {
				return DeSerialize(sFilePath);
		}

		protected void Serialize(string filename) {
			try {
				XmlDocument doc = new XmlDocument();
				// Stays true when the file is missing or cannot be parsed. In that case the old
				// content is replaced with an empty Settings root, so nothing from an unreadable
				// file survives the save.
				bool bCreateNew = true;
				XmlElement e;
				XmlNode n;
				StringWriter sw;
				XmlSerializer xs;
				XmlDocument docInner;
				String sInnerXml;

				if (File.Exists(filename)) {
					XmlReader xr = new XmlTextReader(filename) { XmlResolver = null };
					try {
						doc.Load(xr);
						bCreateNew = false;
					} catch {
					}
					xr.Close();
				}
				if (bCreateNew) {
					doc.LoadXml("<Settings/>");

					// Make sure the parent folder exists
					string sDir = Path.GetDirectoryName(filename);
					if (!Directory.Exists(sDir)) Directory.CreateDirectory(sDir);
				}
				// If the loaded root is not named Settings, e is null, the exception is caught
				// below, and nothing is written.
				e = (XmlElement)doc.SelectSingleNode("Settings");
				n = e.SelectSingleNode("LanguageSettings");
				if (n == null) {
					n = doc.CreateElement("LanguageSettings");
					e.AppendChild(n);
				}

				// OUTER XML
				// Extract settings only of type LanguageSettings and exclude the SettingsElement for the FilePath
				sw = new StringWriter();
				xs = new XmlSerializer(typeof(LanguageSettings));
				xs.Serialize(sw, this);
				sw.Close();

				docInner = new XmlDocument();
				docInner.LoadXml(sw.ToString());

				// XmlSerializer names its root element after the class, so this lookup finds it.
				// Only its children are kept, for example a LanguageId element holding "de".
				sInnerXml = docInner.SelectSingleNode("LanguageSettings").InnerXml;

				// INNER XML
				n.InnerXml = sInnerXml;
				doc.Save(filename);
			} catch (Exception ex) {
				string s = ex.Message;
			}
		}

		protected static LanguageSettings DeSerialize(string filename) {
			LanguageSettings sOut = null;
			XmlReader xr = null;

			try {
				if (File.Exists(filename)) {
					XmlDocument doc = new XmlDocument();
					xr = new XmlTextReader(filename) { XmlResolver = null };
					doc.Load(xr);
					xr.Close();

					XmlElement e = (XmlElement)doc.SelectSingleNode("Settings");
					XmlNode n = e.SelectSingleNode("LanguageSettings");
					if (n != null) {
						// deserialize
						String sXML = n.OuterXml;
						StringReader sr = new StringReader(sXML);
						XmlSerializer xs = new XmlSerializer(typeof(LanguageSettings));
						sOut = (LanguageSettings)xs.Deserialize(sr);
						sr.Close();
					} else {
						sOut = new LanguageSettings();
					}
				} else {
					sOut = new LanguageSettings();
				}
			} catch (Exception ex) {
				if (xr != null) {
					xr.Close();
				}

				string s = ex.Message;
				sOut = new LanguageSettings();
			}
			// Every outcome gets the path set here, including a missing file, a missing section or
			// a failed parse. The instance, holding defaults or loaded values, then saves back to
			// the same file.
			sOut.FilePath = filename;
			return sOut;
		}
	}
}
