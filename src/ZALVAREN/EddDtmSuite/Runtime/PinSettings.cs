/*
 * Stores one flag, SaveUserPinOnLocaMachine, in the same Settings XML file layout used by the
 * other settings classes, under its own PinSettings element. Loading falls back to defaults on any
 * problem and remembers the path. Saving merges this element into the existing file or starts a
 * fresh one.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime {
	/// <summary>
	/// Exchange the standard .NET serialization with a version that
	/// serializes into the XML tree at a defined place.
	/// </summary>
	[Serializable]
	public class PinSettings {

		#region Properties
		// Do not serialize, for access only
		private string sFilePath;
		/// <summary>
		/// Not serialized, so the file never records where it lives; the value comes from the
		/// constructor or from DeSerialize.
		/// </summary>
		[XmlIgnore]
		public string FilePath {
			get { return sFilePath; }
			set { sFilePath = value; }
		}

		// Save userpin on local machine instead of user roaming profile => needed for Win7
		private bool bSaveUserPinOnLocaMachine;
		[XmlElement]
		public bool SaveUserPinOnLocaMachine {
			get { return bSaveUserPinOnLocaMachine; }
			set { bSaveUserPinOnLocaMachine = value; }
		}
		#endregion

		public PinSettings() {
			sFilePath = "";
			// Defaults to false, and DeSerialize also yields false whenever the file or the
			// element is missing or unreadable.
			bSaveUserPinOnLocaMachine = false;
		}

		public PinSettings(string filePath) {
			sFilePath = filePath;
			bSaveUserPinOnLocaMachine = false;
		}

		public void SaveSettings() {
			Serialize(sFilePath);
		}

		public static PinSettings LoadSettings(string sFilePath) {
				return DeSerialize(sFilePath);
		}

		protected void Serialize(string filename) {
			try {
				XmlDocument doc = new XmlDocument();
				bool bCreateNew = true;
				XmlElement e;
				XmlNode n;
				StringWriter sw;
				XmlSerializer xs;
				XmlDocument docInner;
				String sInnerXml;

				if (File.Exists(filename)) {
					XmlReader xr = new XmlTextReader(filename) { XmlResolver = null };
					// A parse failure is ignored here, so a corrupt file is overwritten with a new
					// Settings root instead of stopping the save.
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
				e = (XmlElement)doc.SelectSingleNode("Settings");
				n = e.SelectSingleNode("PinSettings");
				if (n == null) {
					n = doc.CreateElement("PinSettings");
					e.AppendChild(n);
				}

				// OUTER XML
				// Extract settings only of type PinSettings and exclude the SettingsElement for the FilePath
				sw = new StringWriter();
				xs = new XmlSerializer(typeof(PinSettings));
				xs.Serialize(sw, this);
				sw.Close();

				docInner = new XmlDocument();
				docInner.LoadXml(sw.ToString());

				// The serialized root is named PinSettings after the class. Only its inner XML,
				// such as a SaveUserPinOnLocaMachine element with text "true", is copied into the
				// file's element.
				sInnerXml = docInner.SelectSingleNode("PinSettings").InnerXml;

				// INNER XML
				n.InnerXml = sInnerXml;
				doc.Save(filename);
			} catch (Exception ex) {
				// Any failure ends the save without notice, including a missing Settings root or
				// an unwritable directory, and callers get no result.
				string s = ex.Message;
			}
		}

		protected static PinSettings DeSerialize(string filename) {
			PinSettings sOut = null;
			XmlReader xr = null;

			try {
				if (File.Exists(filename)) {
					XmlDocument doc = new XmlDocument();
					xr = new XmlTextReader(filename) { XmlResolver = null };
					// Unlike in Serialize, a parse failure here goes straight to the catch, which
					// closes the reader and returns defaults.
					doc.Load(xr);
					xr.Close();

					XmlElement e = (XmlElement)doc.SelectSingleNode("Settings");
					XmlNode n = e.SelectSingleNode("PinSettings");
					if (n != null) {
						// deserialize
						String sXML = n.OuterXml;
						StringReader sr = new StringReader(sXML);
						XmlSerializer xs = new XmlSerializer(typeof(PinSettings));
						sOut = (PinSettings)xs.Deserialize(sr);
						sr.Close();
					} else {
						sOut = new PinSettings();
					}
				} else {
					sOut = new PinSettings();
				}
			} catch (Exception ex) {
				if (xr != null) {
					xr.Close();
				}

				string s = ex.Message;
				sOut = new PinSettings();
			}
			sOut.FilePath = filename;
			return sOut;
		}
	}
}
