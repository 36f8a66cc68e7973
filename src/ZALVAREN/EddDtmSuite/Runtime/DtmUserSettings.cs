using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime {
	/// <summary>
	/// DTM runtime user settings.
	/// </summary>
	[Serializable]
	public class DtmUserSettings {

		#region Properties
		private int iSplitterPositionPercent;
		/// <summary>
		/// The last used percentual size of the top display area of the SplitterContainer.<br/>
		/// Only used if iSplitterPositionPercent is zero.<br/>
		/// Defaults to zero.<br/>
		/// </summary>
		[XmlElement]
		public int SplitterPositionPercent {
			get { return iSplitterPositionPercent; }
			set { iSplitterPositionPercent = value; }
		}

		private int iSplitterPositionBottomPx;
		/// <summary>
		/// The last used ABSOLUTE size in pixel for the footer area of the SplitterContainer.<br/>
		/// Defaults to zero and will be ignored if <see cref="DtmUserSettings.SplitterPositionPercent">SplitterPositionPercent</see> is none NULL.<br/>
		/// </summary>
		[XmlElement]
		public int SplitterPositionBottomPx {
			get { return iSplitterPositionBottomPx; }
			set { iSplitterPositionBottomPx = value; }
		}

		private int iSplitterPositionPageBottomPx;
		/// <summary>
		/// The last used ABSOLUTE size in pixel for the footer area of the Page SplitterContainer.<br/>
		/// Defaults to zero and will be ignored if <see cref="SplitterPositionBottomPx">SplitterPositionBottomPx</see> or <see cref="DtmUserSettings.SplitterPositionPercent">SplitterPositionPercent</see> is none NULL.<br/>
		/// </summary>
		[XmlElement]
		public int SplitterPositionPageBottomPx {
			get { return iSplitterPositionPageBottomPx; }
			set { iSplitterPositionPageBottomPx = value; }
		}

		// Do not serialize, for access only
		private string sFilePath;
		[XmlElement]
		public string FilePath {
			get { return sFilePath; }
			set { sFilePath = value; }
		}
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public DtmUserSettings() {
			// A fresh instance gives the top area 50 percent and no fixed footer sizes.
			iSplitterPositionPercent = 50;
			iSplitterPositionBottomPx = 0;
			iSplitterPositionPageBottomPx = 0;
			sFilePath = "";
		}

		public void SaveSettings() {
			Serialize(sFilePath);
		}

		public static DtmUserSettings LoadSettings(string sFilePath) {
			return DeSerialize(sFilePath);
		}

		protected void Serialize(string filename) {
			try {
				XmlDocument doc = new XmlDocument();
				XmlElement e;
				XmlNode n;
				StringWriter sw;
				XmlSerializer xs;
				XmlDocument docInner;
				XmlNode nInner;
				string sInnerXml;

				if (File.Exists(filename)) {
					// XmlResolver is null so the reader does not fetch external DTDs or entities.
					XmlReader xr = new XmlTextReader(filename) { XmlResolver = null };
					doc.Load(xr);
					xr.Close();
				} else {
					doc.LoadXml("<Settings/>");

					// Make sure the parent folder exists
					string sDir = Path.GetDirectoryName(filename);
					// An existing file that fails to load throws before this point. The catch then
					// skips the save and leaves the file as it was.
					if (!Directory.Exists(sDir)) Directory.CreateDirectory(sDir);
				}
				// The file holds a shared <Settings> root; only the DtmUserSettings child is
				// replaced, and sibling sections are kept.
				e = (XmlElement)doc.SelectSingleNode("Settings");
				n = e.SelectSingleNode("DtmUserSettings");
				if (n == null) {
					n = doc.CreateElement("DtmUserSettings");
					e.AppendChild(n);
				}

				// OUTER XML
				// Extract settings only of type DtmUserSettings and exclude the SettingsElement for the FilePath
				sw = new StringWriter();
				xs = new XmlSerializer(typeof(DtmUserSettings));
				xs.Serialize(sw, this);
				sw.Close();

				docInner = new XmlDocument();
				docInner.LoadXml(sw.ToString());
				nInner = docInner.SelectSingleNode("DtmUserSettings");
				// FilePath is an XmlElement, so it is serialized and must be stripped here.
				// Otherwise the absolute path would be stored, while DeSerialize sets it from the
				// actual file name.
				if (nInner != null) { // "FilePath" contains the absolute file path, thus do not serialize... read the path in the LoadSettings func itself!
					XmlNode nFilePath = nInner.SelectSingleNode("FilePath");
					if (nFilePath != null) nInner.RemoveChild(nFilePath);
				}
				sInnerXml = docInner.SelectSingleNode("DtmUserSettings").InnerXml;

				// INNER XML
				n.InnerXml = sInnerXml;
				// Saving rewrites the whole file, including the untouched sibling sections.
				doc.Save(filename);
			} catch (Exception ex) {
				// Any error is swallowed; the caller gets no sign that the save failed.
				string s = ex.Message;
			}
		}

		protected static DtmUserSettings DeSerialize(string filename) {
			DtmUserSettings sOut = null;
			XmlReader xr = null;

			try {
				if (File.Exists(filename)) {
					XmlDocument doc = new XmlDocument();
					xr = new XmlTextReader(filename) { XmlResolver = null };
					doc.Load(xr);
					xr.Close();

					XmlElement e = (XmlElement)doc.SelectSingleNode("Settings");
					// A file without a <Settings> root makes e null; the resulting exception leads
					// to defaults.
					XmlNode n = e.SelectSingleNode("DtmUserSettings");
					if (n != null) {
						// deserialize
						string sXML = n.OuterXml;
						StringReader sr = new StringReader(sXML);
						XmlSerializer xs = new XmlSerializer(typeof(DtmUserSettings));
						sOut = (DtmUserSettings)xs.Deserialize(sr);
						sr.Close();
					} else {
						sOut = new DtmUserSettings();
					}
				} else {
					sOut = new DtmUserSettings();
				}
			} catch (Exception ex) {
				if (xr != null) {
					xr.Close();
				}

				string s = ex.Message;
				sOut = new DtmUserSettings();
			}
			// FilePath is always set from the loaded name, so SaveSettings writes back to the same
			// file even when defaults were used.
			sOut.FilePath = filename;
			return sOut;
		}
	}
}
