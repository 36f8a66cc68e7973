/**
  <summary>ZALVAREN DTM OemClient class library</summary>
  <title>StartOptions for the ZALVAREN DTM</title>
  <version>210805</version>
*/
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime {

	/// <summary>
	/// This class can read settings from the dtm.ini.
	/// It also can create a default dtm.ini.
	/// Key names MUST match the data files.
	/// </summary>
	[Serializable]
	public class DtmStartOptions {

		#region Properties
		private bool trendAutostart;
		/// <summary>
		/// Automatically load Trend.
		/// </summary>
		[XmlAttribute]
		public bool TrendAutostart {
			get { return trendAutostart; }
			set { trendAutostart = value; }
		}

		private bool highResolution;
		/// <summary>
		/// Use high resolution colors.
		/// </summary>
		[XmlAttribute]
		public bool HighResolution {
			get { return highResolution; }
			set { highResolution = value; }
		}
		
		private bool echodata;
		/// <summary>
		/// Enable/Disable the analog diagram.
		/// </summary>
		[XmlAttribute]
		public bool Echodata {
			get { return echodata; }
			set { echodata = value; }
		}
		
		private bool extendedDisplayrange;
		/// <summary>
		/// Larger display range of analog echo diagram , provided by dtm.ini .
		/// </summary>
		[XmlAttribute]
		public bool ExtendedDisplayRange {
			get { return extendedDisplayrange; }
			set { extendedDisplayrange = value; }
		}
		
		private bool loadAllCurves;
		/// <summary>
		/// Allows to load all Echo curves including curves which dont have MEW or TDTD key.
		/// </summary>
		[XmlAttribute]
		public bool LoadallCurves {
			get { return loadAllCurves; }
			set { loadAllCurves = value; }
		}
		
		private bool serviceLogin;
		/// <summary>
		/// Login for ServiceLogin 1/0.
		/// </summary>
		[XmlAttribute]
		public bool ServiceLogin {
			get { return serviceLogin; }
			set { serviceLogin = value; }
		}
		
		private bool auditTrail;
		/// <summary>
		/// Enable/Disable Record Audit Trail in System tab 1/0.
		/// </summary>
		[XmlAttribute]
		public bool AuditTrail {
			get { return auditTrail; }
			set { auditTrail = value; }
		}

		private bool identificationArea;
		/// <summary>
		/// Enable/Disable Identification Area (Label) in Application Window of DTM.
		/// </summary>
		[XmlAttribute]
		public bool IdentificationArea {
			get { return identificationArea; }
			set { identificationArea = value; }
		}
		
		private bool echoDataTable;
		/// <summary>
		/// 0 = Show Echo curve as Graph; 1= Convert Echo curve to Datatable.
		/// </summary>
		[XmlAttribute]
		public bool EchoDataTable {
			get { return echoDataTable; }
			set { echoDataTable = value; }
		}

		
		private int debug;
		/// <summary>
		/// Console window open = 1
		/// No console window = 0
		/// </summary>
		[XmlAttribute]
		public int Debug {
			get { return debug; }
			set { debug = value; }
		}
		
		private int autoEchoUpload;
		/// <summary>
		/// Automatically execute either "With Process Identification" (2) or "With Device Identification" (1) of Echo curve upload.
		/// </summary>
		[XmlAttribute]
		public int AutoEchoUpload {
			get { return autoEchoUpload; }
			set { autoEchoUpload = value; }
		}
		
		private bool optimizedRelease;
		/// <summary>
		/// Destruction of PageFormFactory, PageForm and PageInstanceData part of the cache<br/>
		/// (improved memory management - preventing system from hanging during repeated unloading and loading of the DTM).
		/// </summary>
		[XmlAttribute]
		public bool OptimizedRelease {
			get { return optimizedRelease; }
			set { optimizedRelease = value; }
		}
		
		private bool garbageCollectorOnRelease;
		/// <summary>
		/// Starting garbage collection when releasing a DTM.
		/// </summary>
		[XmlAttribute]
		public bool GarbageCollectorOnRelease {
			get { return garbageCollectorOnRelease; }
			set { garbageCollectorOnRelease = value; }
		}
		
		private string serviceRecordPath;
		/// <summary>
		/// Path where direct Servicerecords can be saved.
		/// </summary>
		[XmlAttribute]
		public string ServiceRecordPath {
			get { return serviceRecordPath; }
			set { serviceRecordPath = value; }
		}
		
		private int maxCommunicationDataLen;
		/// <summary>
		/// Maximum size of single telegram.
		/// </summary>
		[XmlAttribute]
		public int MaxCommunicationDataLen {
			get { return maxCommunicationDataLen; }
			set { maxCommunicationDataLen = value; }
		}
		
		private bool synchronizedMode;
		/// <summary>
		/// True = Default mode, avoid Multithreading issues by communicating only one time at the same point of time.<br/>
		/// False = Allow asynchronous access to all tabs - Multithreading may be used.<br/>
		/// Overrides the default value for synchronized use of the communication layer.
		/// </summary>
		[XmlAttribute]
		public bool SynchronizedMode {
			get { return synchronizedMode; }
			set { synchronizedMode = value; }
		}

		private int cyclicParameterRefreshTime;
		/// <summary>
		/// If set to zero the refresh of current values is initiated by the client/server behind the DTM.
		/// Otherwise the DTM issues the commands on its own in this time interval (ms).
		/// </summary>
		[XmlAttribute]
		public int CyclicParameterRefreshTime {
			get { return cyclicParameterRefreshTime; }
			set { cyclicParameterRefreshTime = value; }
		}

		private bool useDtmInfoTypeDescriptorText;
		/// <summary>
		/// Use <see cref="DTMInfoCollection.TypeDescriptorText"/> instead of
		/// DD provided TypeDescriptor.
		/// </summary>
		[XmlAttribute]
		public bool UseDtmInfoTypeDescriptorText {
			get { return useDtmInfoTypeDescriptorText; }
			set { useDtmInfoTypeDescriptorText = value; }
		}

		private bool allowModalDialogs;
		/// <summary>
		/// Allow DDs to use modal dialogs.<br/>
		/// Defaults to true.<br/>
		/// Note: Modal dialogs may cause severe problems with a hosting system if the failure was caused by these modal dialog(s).
		/// Note: In case of called modal dialogs e.g. for echo curve data transfer the main trace does not show the communication access.
		/// </summary>
		[XmlAttribute]
		public bool AllowModalDialogs {
			get { return allowModalDialogs; }
			set { allowModalDialogs = value; }
		}

		private bool useVvoChannelInfo;
		/// <summary>
		/// Allow DTM to read the channel info from the VVO server.<br/>
		/// Defaults to true.<br/>
		/// </summary>
		[XmlAttribute]
		public bool UseVvoChannelInfo {
			get { return useVvoChannelInfo; }
			set { useVvoChannelInfo = value; }
		}

		private bool exportRecordsToDataViewer;
		/// <summary>
		/// Enables the feature to create a MicrosoftDataViewer readable file for recorded FDDI streams.
		/// This is a "DTM Specific" Parameter and may be different from device to device.<br/>
		/// Defaults to true.<br/>
		/// </summary>
		[XmlAttribute]
		public bool ExportRecordsToDataViewer {
			get { return exportRecordsToDataViewer; }
			set { exportRecordsToDataViewer = value; }
		}

		private int maxFileSizeMeasValues;
		/// <summary>
		/// Maximum filesize in kilobytes for external diagram files.
		/// </summary>
		[XmlAttribute]
		public int MaxFileSizeMeasValues {
			get { return maxFileSizeMeasValues; }
			set { maxFileSizeMeasValues = value; }
		}

		private int maxFileSizeEchos;
		/// <summary>
		/// Maximum filesize in kilobytes for external echo files.
		/// </summary>
		[XmlAttribute]
		public int MaxFileSizeEchos {
			get { return maxFileSizeEchos; }
			set { maxFileSizeEchos = value; }
		}

		private bool comtestAvailable;
		/// <summary>
		/// Enables the comtest device.
		/// </summary>
		[XmlAttribute]
		public bool ComtestAvailable {
			get { return comtestAvailable; }
			set { comtestAvailable = value; }
		}

		private DtmUserSettings dtmUserSettings;
		public DtmUserSettings UserSettings {
			get { return dtmUserSettings; }
			set { dtmUserSettings = value; }
		}
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public DtmStartOptions() {
			// These constructor defaults only apply until Read runs. Some differ from the defaults
			// Read uses, e.g. MaxCommunicationDataLen is 255 here but 32767 after Read when the
			// key is absent.
			trendAutostart = false;
			highResolution = false;
			echodata = true;
			extendedDisplayrange = false;
			loadAllCurves = false;
			serviceLogin = false;
			auditTrail = false;
			identificationArea = true;
			echoDataTable = false;
			garbageCollectorOnRelease = false;
			optimizedRelease = true;
			synchronizedMode = true;
			useDtmInfoTypeDescriptorText = false;
			allowModalDialogs = true;
			debug = 0;
			autoEchoUpload = 1;
			cyclicParameterRefreshTime = 0;
			serviceRecordPath = string.Empty;
			dtmUserSettings = new DtmUserSettings();
			maxCommunicationDataLen = 255;
			useVvoChannelInfo = true;
			exportRecordsToDataViewer = true;
			maxFileSizeMeasValues = 500;
			maxFileSizeEchos = 500;
			comtestAvailable = false;
		}

		/// <summary>
		/// Read DTM data from the common application data directory of the vendor and the dtm.ini file in it.
		/// </summary>
		/// <param name="installPath">Path to the installation directory</param>
		/// <param name="vendorKey">"ZALVAREN"</param>
		public void Read(string installPath, string vendorKey) {

			// setting installPath => All Users
			string p1 = installPath;
			string p2 = installPath;

			// Both paths resolve to the common application data folder plus vendorKey; installPath
			// does not affect the result.
			p1 = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			p1 = Path.Combine(p1, vendorKey);

			p2 = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			p2 = Path.Combine(p2, vendorKey);

			// Read XML user settings
			string sDtmXmlFilePath = Path.Combine(p2, "dtm.xml");
			// The XML settings are loaded from the same folder as dtm.ini. A missing or broken
			// file yields defaults rather than an error.
			dtmUserSettings = DtmUserSettings.LoadSettings(sDtmXmlFilePath);

			string ini = Path.Combine(p1, "dtm.ini");
			// A default dtm.ini is written only when none exists. Keys it does not contain still
			// fall back to the DefaultReturn values below.
			if (!File.Exists(ini)) Create(ini);

			// read the dtm.ini file
			IniFile iniFile = new IniFile(Path.Combine(p1, "dtm.ini"));

			// DefaultReturn is what GetIniValue returns for an absent key. Each group below
			// depends on the value set just before it, so moving a line into another group changes
			// its default.
			iniFile.DefaultReturn = "0";
			trendAutostart = readBool("TrendAutostart", iniFile);
			highResolution = readBool("HighResolution", iniFile);
			extendedDisplayrange = readBool("ExtendedDisplayRange", iniFile);
			loadAllCurves = readBool("LoadallCurves", iniFile);
			serviceLogin = readBool("ServiceLogin", iniFile);
			// The INI key is "DebugMode", not the property name "Debug".
			debug = readInt("DebugMode", iniFile);
			garbageCollectorOnRelease = readBool("GarbageCollectorOnRelease", iniFile);

			iniFile.DefaultReturn = "1";
			echodata = readBool("Echodata", iniFile);
			auditTrail = readBool("AuditTrail", iniFile);
			identificationArea = readBool("IdentificationArea", iniFile);

			iniFile.DefaultReturn = "0";
			echoDataTable = readBool("EchoDataTable", iniFile);

			iniFile.DefaultReturn = "1";
			optimizedRelease = readBool("OptimizedRelease", iniFile);
			// An absent key gives 1 through DefaultReturn. A present but non-numeric value gives 0
			// through readInt.
			autoEchoUpload = readInt("AutoEchoUpload", iniFile);
			synchronizedMode = readBool("SynchronizedMode", iniFile);
			allowModalDialogs = readBool("AllowModalDialogs", iniFile);
			exportRecordsToDataViewer = readBool("ExportRecordsToDataViewer", iniFile);

			iniFile.DefaultReturn = "0";
			useDtmInfoTypeDescriptorText = readBool("UseDtmInfoTypeDescriptorText", iniFile);

			iniFile.DefaultReturn = "500";
			maxFileSizeMeasValues = readInt("MaxFileSizeMeasValues", iniFile);
			maxFileSizeEchos = readInt("MaxFileSizeEchos", iniFile);

			// DefaultReturn is set to "" so an absent ServiceRecordPath triggers the fallback
			// below.
			iniFile.DefaultReturn = "";
			serviceRecordPath = iniFile.GetIniValue("StartOptions", "ServiceRecordPath");
			// An empty setting means the user's Documents folder, e.g. vendorKey "ZALVAREN" gives
			// ...\ZALVAREN-Service\.
			if (serviceRecordPath == "") serviceRecordPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), vendorKey + "-Service\\");
			// A failed directory creation is only traced; the path is kept anyway.
			if (!Directory.Exists(serviceRecordPath)) {
				try {
					Directory.CreateDirectory(serviceRecordPath);
				} catch (Exception ex) {
					Trace.WriteLine("Creation of ServiceRecord Path failed: " + ex.Message, "DtmStartOptions");
				}
			}

			iniFile.DefaultReturn = "32767";
			maxCommunicationDataLen = readInt("MaxCommunicationDataLen", iniFile);
			// Unparsable values arrive here as 0. Anything outside 1..32767 becomes 32767, e.g. 0
			// or 40000 both give 32767.
			if (maxCommunicationDataLen < 1 || maxCommunicationDataLen > 32767) maxCommunicationDataLen = 32767;

			iniFile.DefaultReturn = "0";
			cyclicParameterRefreshTime = readInt("CyclicParameterRefreshTime", iniFile);

			// Only the vendor key "ZALVAREN" defaults this option to on.
			iniFile.DefaultReturn = vendorKey == "ZALVAREN" ? "1" : "0";
			useVvoChannelInfo = readBool("UseVvoChannelInfo", iniFile);

			iniFile.DefaultReturn = "0";
			comtestAvailable = readBool("ComtestAvailable", iniFile);
		}
		/// <summary>
		/// Read special value.
		/// </summary>
		/// <param name="key">Name to look at in the INI file</param>
		/// <param name="ini">INI file to read the setting from</param>
		/// <returns>true or false for the value at the INI, corresponding to 0 = false and all other values to true</returns>
		private bool readBool(string key, IniFile ini) {
			string val = ini.GetIniValue("StartOptions", key);
			// Only the exact text "0" means false. "false", "no" or "00" all read as true.
			if (val == "0") return false;
			return true;
		}
		/// <summary>
		/// Read special value.
		/// </summary>
		/// <param name="key">Name to look at in the INI file</param>
		/// <param name="ini">INI file to read the setting from</param>
		/// <returns>parsed Int of Value from key, or 0 if failure</returns>
		private int readInt(string key, IniFile ini) {
			// An unparsable or empty value gives 0, not the current DefaultReturn.
			string val = ini.GetIniValue("StartOptions", key);
			try {
				return int.Parse(val);
			} catch {
				return 0;
			}
		}
		/// <summary>
		/// Create a default dtm.ini at the given path.
		/// </summary>
		public void Create(string sDtmIniFilePath) {
			// Make sure the directory of the file are existant
			string sDir = Path.GetDirectoryName(sDtmIniFilePath);
			// The common data folder may not exist yet on a fresh machine.
			if (!Directory.Exists(sDir)) Directory.CreateDirectory(sDir);

			// CreateText overwrites any existing file at this path.
			StreamWriter sw = File.CreateText(sDtmIniFilePath);
			sw.WriteLine("[StartOptions]");
			sw.WriteLine("TrendAutostart = 0");
			sw.WriteLine("HighResolution = 0");
			sw.WriteLine("Echodata = 1");
			sw.WriteLine("ExtendedDisplayRange = 0");
			sw.WriteLine("LoadallCurves = 0");
			sw.WriteLine("AuditTrail = 1");
			sw.WriteLine("IdentificationArea = 1");
			sw.WriteLine("AutoEchoUpload = 1");
			sw.WriteLine("SynchronizedMode = 1");
			sw.WriteLine("UseDtmInfoTypeDescriptorText = 0");
			sw.WriteLine("AllowModalDialogs = 1");
			sw.WriteLine("MaxFileSizeMeasValues = 500");
			sw.WriteLine("MaxFileSizeEchos = 500");

			sw.Flush();
			sw.Close();
		}
	}
}
