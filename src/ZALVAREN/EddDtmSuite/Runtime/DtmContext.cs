/*
 * Holds one DTM instance's runtime settings, user rights, paths and live device data, and saves
 * and restores them as XML, with most values written as attributes. DtmContext sends error reports
 * and message-box requests on to its EnvironmentSpecificContext, and mirrors three of its settings
 * into it. It owns an OnlineDeviceTypeInfo with the live device state and a DeviceTypeRelatedData
 * with per-type data, and both are written as child elements. DtmUtil adds loose conversions of
 * boxed values and text encoders for XML and HTML output.
 */
using System;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using Newtonsoft.Json;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Settings bag for one DTM instance. It has no logic of its own beyond path building,
	/// user-level checks and the service-record file-name suffix, and otherwise hands work to
	/// EnvironmentSpecificContext.
	/// </summary>
	public class DtmContext
	{

		/// <summary>
		/// CheckUserLevel relies on these numeric values: a higher number grants every lower level.
		/// </summary>
		public enum DtmUsers    { Kunde=0, ServiceEbene1=1, ServiceEbene2=2}
        public enum ServiceRecordStates    { offline=0, online=1, goingOnline=2, goingOffline=3}
	public enum ConnectionStates	{ noCommSet =0, commSet=1, onlineCommError=2, onlineNotChecked = 3, onlineChecked = 4}
		public enum FieldbusProtocols { unknown = 0, HART = 1, PB=2, FF=3, MODBUS=4}
		public enum DeviceLockStates { parameterizationNotSIL = 0, lockedNotSIL = 1, parameterizationSIL = 2, verifySIL = 3, safeOperatingModeSIL = 4,
			// While another connection (connection state 1) is active, the two unlocked states show as these busy variants.
			temporaryLockedUnlocked = 5, silJumperLockedUnlocked = 6, LockStateUnknown = 7 };

		private string languageId ;
		private FdtTypes.FdtUsers  fdtUser;
		private bool fdtAdminFlag ;
		private DtmUsers dtmUser ;
		private string dtmSystemTag ;
		private string systemGuiLabel ;
		private string dtmPath ;
		private string viewerPath ;
		private int dtmLicence ;
		private string toolsDataViewerImportPath ;
		private string toolsMyZalvarenClientPath ;
		private string silPrinterPath ;
		private string assemblyPath ;
		private FdtTypes.FdtStates dtmState ;
		private DeviceTypeRelatedData typeData ;
		private string deviceTypeDescriptionTextId;
		private string functionNameSpace;
		private string deviceTypeId ;
		private OnlineDeviceTypeInfo onlineInfo;
		private string plattform;
		private bool privateDialogEnabled ;
		private bool fdtLock ;
        private string dtmProgId;
		private bool fdtLockPossible ;
		private ConnectionStates connectionState ;
		private string dtmVersion ;
		private string dtmCollection;
		private string dtmDate ;
		private bool fdt121Frame;
		private string helpFile;
		private string exportFileExtension;
		private VendorInfo dtmVendor;
		private string dtmFamily;
		private bool myZalvarenLoggedIn ;
		private string frameName ; 
		private string busTypeParent ;
		private string parentDtmId ;
	    private ServiceRecordStates serviceRecordState ;
        private string serviceRecordFileName ;
	    /// <summary>
	    /// Zero means the service-record file name carries no "(n)" suffix;
	    /// NextServiceRecordFileNamePart raises it by one per call.
	    /// </summary>
	    private int serviceRecordFilePart;

		private FieldbusProtocols connectedViaFieldbus ;
        private bool pactwareDirectMode;

		private IFunctionCall iFunc;
		private EnvironmentSpecificContext specificFunctionContext;
		private bool isApp;

		private IDataResourceProvider pictureInfos ;
		private IDataResourceProvider deviceErrorCodes ;
		private IDataResourceProvider allPictureLabelInfos ;
		private IDataResourceProvider metApplications ; 
		private IDataResourceProvider iscoParshalFlumes;
		private IDataResourceProvider eventListLabels ;
		private IDataResourceProvider eventListEnums ;
		private IDataResourceProvider transactionsList ;
		private IDataResourceProvider modbusRegister;

		/// <summary>
		/// Defaults are an Observer FDT user, the lowest DTM user, the zombie state and no
		/// communication set. The nested info objects and the environment context are created here
		/// so they start out non-null. dtmPath, helpFile, the tool paths and the version fields
		/// stay null until set.
		/// </summary>
		public DtmContext()
		{
			languageId = "1033";
			fdtUser = FdtTypes.FdtUsers.Observer;
			dtmUser = DtmUsers.Kunde;
			fdtAdminFlag = false;
			dtmSystemTag = "";
			systemGuiLabel = "" ; 
			dtmState = FdtTypes.FdtStates.zombie;
			typeData = new DeviceTypeRelatedData();
			deviceTypeId = "";
			functionNameSpace = "";
			onlineInfo = new OnlineDeviceTypeInfo();
			plattform = "" ; 
            dtmProgId = "";
			connectionState = ConnectionStates.noCommSet ;
			fdt121Frame = false;
			deviceTypeDescriptionTextId = "";
			exportFileExtension = "";
			privateDialogEnabled = true ; 
			dtmVendor = new VendorInfo();
			myZalvarenLoggedIn = false;
			dtmCollection="";
			frameName = "";
			dtmFamily = "";
			busTypeParent = "";
			parentDtmId = "";
			serviceRecordState = ServiceRecordStates.offline;
			serviceRecordFileName = "";
			serviceRecordFilePart = 0;
			connectedViaFieldbus = FieldbusProtocols.unknown;
            pactwareDirectMode = false;
 
			iFunc = null;
			specificFunctionContext = new EnvironmentSpecificContext();
			allPictureLabelInfos = null;
			metApplications = null;
			isApp = false;
            pictureInfos = null;
            iscoParshalFlumes = null;
			WebUiApplication = "";
		}


		/// <summary>
		/// Assigning a new context does not copy the tag, GUI label or private-dialog flag into it;
		/// those are pushed into the context only when their own setters run.
		/// </summary>
		public EnvironmentSpecificContext  SpecificFunctionContext
		{
			get{return specificFunctionContext;}
			set{specificFunctionContext = value;}
		}

		/// <summary>
		/// The function-call link and the resource providers below are marked XmlIgnore, so
		/// Serialize leaves them out. Only this one and a few other members are also marked
		/// JsonIgnore.
		/// </summary>
		[XmlIgnore]
		[JsonIgnore]
		public IFunctionCall FunctionCall 
		{
			get {return iFunc;}
			set {iFunc = value;}
		}
		[XmlIgnore]
		public IDataResourceProvider AllPictureLabelInfos
		{
			get{return allPictureLabelInfos;}
			set {allPictureLabelInfos = value;}
		}
		[XmlIgnore]
		public IDataResourceProvider MetApplications
		{
			get {return metApplications;}
			set {metApplications = value;}
		}
		[XmlIgnore]
		public IDataResourceProvider PictureInfos
		{
			get {return pictureInfos;}
			set {pictureInfos = value;}
		}


		[XmlIgnore]
		public IDataResourceProvider DeviceErrorCodes
		{
			get {return deviceErrorCodes;}
			set {deviceErrorCodes = value;}
		}

		[XmlIgnore]
		public IDataResourceProvider IscoParshalFlumes
		{
			get {return iscoParshalFlumes;}
			set {iscoParshalFlumes = value;}
		}

		[XmlIgnore]
		public IDataResourceProvider EventListLabels
		{
			get {return eventListLabels;}
			set {eventListLabels = value;}
		}
		[XmlIgnore]
		public IDataResourceProvider EventListEnums
		{
			get {return eventListEnums;}
			set {eventListEnums = value;}
		}


		[XmlIgnore]
		public IDataResourceProvider TransactionsList 
		{
			get {return transactionsList;}
			set {transactionsList = value;}
		}

		[XmlIgnore]
		public IDataResourceProvider ModbusRegister 
		{
			get {return modbusRegister;}
			set {modbusRegister = value;}
		}

		public DeviceTypeRelatedData TypeData
		{
			get { return typeData; }
			set { typeData = value; } 
		}

		public OnlineDeviceTypeInfo OnlineInfo
		{
			get { return onlineInfo; }
			set { onlineInfo = value; }
		}


		public VendorInfo DtmVendor
		{
			get { return dtmVendor; }
			set { dtmVendor = value; }
		}


	[XmlAttribute]
	public FdtTypes.FdtStates DtmState 
	{
		get {return dtmState;}
		set {dtmState = value;}
	}

	/// <summary>
	/// True when the state is online, communication_set, going_online or going_offline, and false
	/// for any other state such as zombie. The negated group in the code gives the first three
	/// cases and the trailing OR adds going_offline.
	/// </summary>
	[XmlIgnore]
	[JsonIgnore]
	public bool CommunicationPossible
	{
		get { if (!(dtmState != FdtTypes.FdtStates.online
			&& dtmState != FdtTypes.FdtStates.communication_set
			&& dtmState != FdtTypes.FdtStates.going_online)
			|| dtmState == FdtTypes.FdtStates.going_offline) { return true; } else return false; }
	}

	[XmlAttribute]
	public ConnectionStates ConnectionState 
	{
		get {return connectionState;}
		set {connectionState = value;}
	}

	[XmlAttribute]
	public string BusTypeParent 
	{
		get {return busTypeParent;}
		set {busTypeParent = value;}
	}

	[XmlAttribute]
	public string ParentDtmId 
	{
		get {return parentDtmId;}
		set {parentDtmId = value;}
	}

	[XmlAttribute]
	public string LanguageId 
	{
		get {return languageId;}
		set {languageId = value;}
	}

	[XmlAttribute]
	public FdtTypes.FdtUsers  FdtUser 
	{
		get {return fdtUser;}
		set {fdtUser = value;}
	}
  

	public  bool FdtAdminFlag 
	{
		get {return fdtAdminFlag;}
		set {fdtAdminFlag = value;}
	}


	[XmlAttribute]
	public DtmUsers DtmUser 
	{
		get {return dtmUser;}
		set {dtmUser = value;}
	}

	/// <summary>
	/// Writes the value both here and into SpecificFunctionContext, so the environment side sees
	/// the same tag. If the context has been set to null, this setter throws, and so do the
	/// SystemGuiLabel and PrivateDialogEnabled setters.
	/// </summary>
	[XmlAttribute]
	public string DtmSystemTag 
	{
		get {return dtmSystemTag;}
		set
            {
		    dtmSystemTag = value;
		    SpecificFunctionContext.DtmSystemTag = value; 
		    }
	}

	[XmlAttribute]
	public string SystemGuiLabel 
	{
		get {return systemGuiLabel;}
		set
            {
		    systemGuiLabel = value;
		    specificFunctionContext.SystemGuiLabel = value; 
		    }
	}

	[XmlAttribute]
	public string DtmPath 
	{
		get {return dtmPath;}
		set {dtmPath = value;}
	}


	[XmlAttribute]
	public string SilPrinterPath
	{
		get {return silPrinterPath;}
		set {silPrinterPath = value;}
	}

 
	/// <summary>1 while a valid licence was found at start, else 0.</summary>
	[XmlAttribute]
	public int DtmLicence 
	{
		get {return dtmLicence;}
		set {dtmLicence = value;}
	}

	[XmlAttribute]
	public string ViewerPath 
	{
		get {return viewerPath;}
		set {viewerPath = value;}
	}
 
	[XmlAttribute]
	public string ToolsDataViewerImportPath 
	{
		get {return toolsDataViewerImportPath;}
		set {toolsDataViewerImportPath = value;}
	}

	[XmlAttribute]
	public string ToolsMyZalvarenClientPath 
	{
		get {return toolsMyZalvarenClientPath;}
		set {toolsMyZalvarenClientPath = value;}
	}

	[XmlAttribute]
	public string AssemblyPath 
	{
		get {return assemblyPath;}
		set {assemblyPath = value;}
	}

	[XmlAttribute]
	public string  DtmFamily 
	{
		get {return dtmFamily;}
		set {dtmFamily = value;}
	}

	[XmlAttribute]
	public string WebUiApplication
	{
	    get;
	    set;
	}

		/// <summary>
		/// Built on every read from DtmPath plus "Bitmaps". DtmPath starts out null, and
		/// Path.Combine throws on null, so DtmPath must be set before this is read.
		/// </summary>
		[XmlAttribute]
		public string DtmPicturePath
		{
			get { return Path.Combine(dtmPath, "Bitmaps"); }
		}
	[XmlAttribute]
	public string HelpFile 
	{
		get {return helpFile;}
		set {helpFile = value;}
	}

	[XmlAttribute]
	public bool MyZalvarenLoggedIn 
	{
		get {return myZalvarenLoggedIn;}
		set {myZalvarenLoggedIn = value;}
	}

	[XmlAttribute]
	public string DtmCollection 
	{
		get {return dtmCollection;}
		set {dtmCollection = value;}
	}

	[XmlAttribute]
	public string FunctionNameSpace 
	{
		get {return functionNameSpace;}
		set {functionNameSpace = value;}
	}

	[XmlAttribute]
	public string DeviceTypeId 
	{
		get {return deviceTypeId;}
		set {deviceTypeId = value;}
	}

	[XmlAttribute]
	public string Plattform 
	{
		get {return plattform;}
		set {plattform = value;}
	}

	[XmlAttribute]
	public bool PrivateDialogEnabled 
	{
        get
            {return privateDialogEnabled;}
        set
            {
		    privateDialogEnabled = value;
		    specificFunctionContext.PrivateDialogEnabled = value;
		    }
	}

	[XmlAttribute]
	public bool FdtLock 
	{
		get {return fdtLock;}
		set {fdtLock = value;}
	}

	[XmlAttribute]
	public bool FdtLockPossible 
	{
		get {return fdtLockPossible;}
		set {fdtLockPossible = value;}
	}

	[XmlAttribute]
	public bool Fdt121Frame 
	{
		get {return fdt121Frame;}
		set {fdt121Frame = value;}
	}

	[XmlAttribute]
	public string DeviceTypeDescriptionTextId 
	{
		get {return deviceTypeDescriptionTextId;}
		set {deviceTypeDescriptionTextId = value;}
	}

	[XmlAttribute]
	public string ExportFileExtension 
	{
		get {return exportFileExtension;}
		set {exportFileExtension = value;}
	}

    public string DtmProgId 
	{
		get {return dtmProgId;}
		set {dtmProgId = value;}
	}

	public string DtmVersion 
	{
		get {return dtmVersion;}
		set {dtmVersion = value;}
	}

	public string DtmDate 
	{
		get {return dtmDate;}
		set {dtmDate = value;}
	}

	[XmlAttribute]
	public string FrameName 
	{
		get {return frameName;}
		set {frameName = value;}
	}

	[XmlAttribute]
	public ServiceRecordStates ServiceRecordState 
	{
		get {return serviceRecordState;}
		set {serviceRecordState = value;}
	}

	/// <summary>
	/// Gives the base name with the current part number in brackets once the part is above zero.
	/// For example, base "rec" after two calls to NextServiceRecordFileNamePart gives "rec(2)".
	/// Setting a new name resets the part to 0. For XML the value is kept in the two properties
	/// ServiceRecordFileNameBase and ServiceRecordFilePart.
	/// </summary>
	[XmlIgnore]
	[JsonIgnore]
	public string ServiceRecordFileName 
	{
		get 
		{
			if (ServiceRecordFilePart>0) { return serviceRecordFileName+"("+ServiceRecordFilePart.ToString()+")";}
			else return serviceRecordFileName;
		}
		set 
		{
			serviceRecordFileName = value;
			serviceRecordFilePart = 0;
		}
	}
  
	/// <summary>
	/// Raises the part counter first and then returns it, so the first call on a fresh name returns
	/// 1.
	/// </summary>
	public int NextServiceRecordFileNamePart()
	{
		serviceRecordFilePart ++;
		return serviceRecordFilePart;
	}

	/// <summary>
	/// Unlike the ServiceRecordFileName setter, this one leaves the part counter as it is, so
	/// restoring base and part from XML in either order keeps both values.
	/// </summary>
	[XmlAttribute]
	public string ServiceRecordFileNameBase 
	{
		get {return serviceRecordFileName;}
		set {serviceRecordFileName = value;}
	}

	[XmlAttribute]
	public int ServiceRecordFilePart 
	{
		get {return serviceRecordFilePart;}
		set {serviceRecordFilePart = value;}
	}


    [XmlAttribute]
	public bool PactwareDirectMode 
		{
			get {return pactwareDirectMode;}
			set {pactwareDirectMode = value;}
		}
	[XmlAttribute]
	public FieldbusProtocols ConnectedViaFieldbus 
		{
			get {return connectedViaFieldbus;}
			set {connectedViaFieldbus = value;}
		}
 
	[XmlAttribute]
	public bool IsApp 
	{
		get {return isApp;}
		set {isApp = value;}
	}


    [XmlAttribute]
	public bool IsFdt3 
	{
		get {return isApp;}
		set {isApp = value;}
	}

    /// <summary>
    /// Returns "" when private dialogs are off. Otherwise it looks in DtmPath\Help for the file for
    /// the given language, then for the _EN file. If neither exists, it returns the _DE path
    /// without checking it. For example, helpFile "Dev" and language "FR" try Dev_FR.chm, then
    /// Dev_EN.chm, and then give back Dev_DE.chm.
    /// </summary>
    public string GetHelpFile(string zalvarenLanguageId)
    {
        if (!privateDialogEnabled) { return ""; }
        else
        {
		string searchPath ;
			searchPath = Path.Combine(DtmPath, Path.Combine("Help", helpFile+"_"+zalvarenLanguageId+".chm")) ;
			
			if (File.Exists(searchPath)) 
			{
				return searchPath;
			}
			else
			{ 
				searchPath = Path.Combine(DtmPath, Path.Combine("Help", helpFile+"_EN.chm")) ;
				if (File.Exists(searchPath)) 
				{
					return searchPath;
				}
				else
				{ 
					searchPath = Path.Combine(DtmPath, Path.Combine("Help", helpFile+"_DE.chm")) ;
					return searchPath;
				}
			}

		}
	}


	/// <summary>
	/// Compares the string with the enum names, case-sensitive, and grants access when the current
	/// user's number is at least the level's number. For example, user ServiceEbene1 asking for
	/// "ServiceEbene2" gives 1 &gt;= 2, which is false. A string that matches no level name returns
	/// true.
	/// </summary>
	public bool CheckUserLevel(string level) 
	{
		if (level == DtmUsers.Kunde.ToString())  
		{
			return ((int)dtmUser>=(int)DtmUsers.Kunde); 
		}
		if (level == DtmUsers.ServiceEbene1.ToString())
		{
			return ((int)dtmUser>=(int)DtmUsers.ServiceEbene1);
		}
		if (level == DtmUsers.ServiceEbene2.ToString())
		{
			return ((int)dtmUser>=(int)DtmUsers.ServiceEbene2);
		}
		return true;
	}

	/// <summary>
	/// The debug line carries the system tag as a prefix. Debug.WriteLine is compiled in only for
	/// debug builds.
	/// </summary>
	public void OnError(string message )
	{
		if (specificFunctionContext != null)
		{	specificFunctionContext.OnError(message);}

		System.Diagnostics.Debug.WriteLine(DtmSystemTag+":"+message, "OnError");

	}

	/// <summary>
	/// Only the two parameterization states count as unlocked. The busy variants 5 and 6, every
	/// locked or SIL-verify state and LockStateUnknown all read as locked.
	/// </summary>
	public bool DeviceUnLocked
	{
		get
		{ 
			return (onlineInfo.LockState == DeviceLockStates.parameterizationNotSIL || onlineInfo.LockState == DeviceLockStates.parameterizationSIL);
		}
	}

	/// <summary>
	/// For the five listed function namespaces, which must match exactly, the environment's start
	/// option decides. Any other namespace, including the empty default, always reports true.
	/// </summary>
	public bool SynchronizedModeActive
	{
		get
		{
			if (functionNameSpace == "P3" || functionNameSpace == "P3Bar" || functionNameSpace == "P3FMCW" || functionNameSpace == "PulsP4" || functionNameSpace == "Puls2x")
			{
				return specificFunctionContext.StartOptions.SynchronizedMode;
			}
			return true;
		}
	}

	/// <summary>
	/// The enum arguments are cast to int for the environment's message box, and its int reply is
	/// mapped back to a VvoDialogResult.
	/// </summary>
	public VvoMessageBox.VvoDialogResult VvoFdtMessageBox(string text, string caption,  
        VvoMessageBox.VvoMessageBoxButtons buttons, VvoMessageBox.VvoMessageBoxIcon icon,  
        VvoMessageBox.VvoMessageBoxDefaultButton defaultButton ) 
	{	
		return VvoMessageBox.GetVvoDialogResult(specificFunctionContext.SystemSpecificMessageBox(text, caption,  
			(int)buttons, (int)icon, (int)defaultButton));
	}


	/// <summary>
	/// Overloads that take no caption use SystemGuiLabel. The question variants fix the Question
	/// icon, the shortest one also fixes Button1 as default, and the info and exclamation boxes
	/// show only OK and drop the result.
	/// </summary>
	public VvoMessageBox.VvoDialogResult VvoFdtMessageBox(string text, VvoMessageBox.VvoMessageBoxButtons buttons,  	
		VvoMessageBox.VvoMessageBoxIcon icon, VvoMessageBox.VvoMessageBoxDefaultButton defaultButton ) 
	{	
		return VvoFdtMessageBox(text, SystemGuiLabel, buttons, icon, defaultButton);
	}

	public VvoMessageBox.VvoDialogResult VvoFdtQuestionBox(string text, VvoMessageBox.VvoMessageBoxButtons buttons, 		
		VvoMessageBox.VvoMessageBoxDefaultButton defaultButton ) 
	{	return VvoFdtMessageBox(text, SystemGuiLabel, buttons, VvoMessageBox.VvoMessageBoxIcon.Question, defaultButton);
	}

	public VvoMessageBox.VvoDialogResult VvoFdtQuestionBox(string text,  VvoMessageBox.VvoMessageBoxButtons buttons) 
	{	
		return VvoFdtMessageBox(text, SystemGuiLabel, buttons, VvoMessageBox.VvoMessageBoxIcon.Question, VvoMessageBox.VvoMessageBoxDefaultButton.Button1);
	}

	public void VvoFdtInfoBox(string  text)  
	{	VvoFdtMessageBox(text, SystemGuiLabel, VvoMessageBox.VvoMessageBoxButtons.OK, VvoMessageBox.VvoMessageBoxIcon.Information, VvoMessageBox.VvoMessageBoxDefaultButton.Button1);
	}

	public void VvoFdtExclamationBox(string  text)  
	{	VvoFdtMessageBox(text, SystemGuiLabel, VvoMessageBox.VvoMessageBoxButtons.OK, VvoMessageBox.VvoMessageBoxIcon.Exclamation, VvoMessageBox.VvoMessageBoxDefaultButton.Button1);
	}


        /// <summary>
        /// XmlSerializer writes only public read-write members that are not marked XmlIgnore.
        /// Computed getters such as DtmPicturePath and CommunicationPossible are therefore not
        /// written.
        /// </summary>
        public string Serialize()
        {
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(DtmContext));
            StringWriter sw = new StringWriter();
            xmlSerializer.Serialize(sw, this);
            return sw.ToString();
        }

        /// <summary>
        /// Malformed or mismatched XML makes XmlSerializer throw, and the exception reaches the
        /// caller.
        /// </summary>
        public static DtmContext DeSerialize(string content)
        {

            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(DtmContext));
            StringReader textReader = new StringReader(content);
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // With DTD processing prohibited and no resolver set, the reader fails on a DOCTYPE
            // and does not fetch external resources.
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;
            XmlReader xmlReader = XmlReader.Create(textReader, readerSettings);
            DtmContext context = (DtmContext)xmlSerializer.Deserialize(xmlReader);
            return context;
        }

	}

	/// <summary>
	/// Per-device-type flags. The unit table starts as "HART", and the remaining fields stay at
	/// their defaults until set.
	/// </summary>
	public class DeviceTypeRelatedData
	{
		private string unitTableSelection ;
		private string dtmTypeName ;
		private bool plattformSupport;
		private bool approvalSil ;
		private bool approvalWhg ;

		public DeviceTypeRelatedData()
		{
			unitTableSelection = "HART";
			plattformSupport = false;
		}

		[XmlAttribute]
		public string UnitTableSelection
		{
			get {return unitTableSelection;}
			set { unitTableSelection = value;}
		}
		[XmlAttribute]
		public string DtmTypeName
		{
			get {return  dtmTypeName;}
			set { dtmTypeName = value;}
		}

		[XmlAttribute]
		public bool PlattformSupport
		{
			get {return  plattformSupport;}
			set { plattformSupport = value;}
		}

	[XmlAttribute]
	public bool ApprovalSil
		{
			get {return  approvalSil;}
			set { approvalSil = value;}
		}
		[XmlAttribute]
		public bool ApprovalWhg
		{
			get {return  approvalWhg;}
			set { approvalWhg = value;}
		}

	}

	/// <summary>
	/// Live data read from the connected device. DtmContext.DeviceUnLocked reads LockState from
	/// here.
	/// </summary>
	public class OnlineDeviceTypeInfo
	{
	public enum TypeCheckInfo { typeUnknown = 0, checkedOk = 1, checkedWrong = 2};
	private TypeCheckInfo typeCheckState ;
		private string fieldbusDeviceId ;
		private string fieldbusMfrId ; 
		private string subDeviceType;
		private string deviceName ;
		private string plattform;
		private string serialNumber;
		private int firmwareVersion;
		private int firmwareVersionBoot;
		private int vvo3ParameterVersion;
		private int fieldBusAddress;
		private int whgDevice;
		private int silDevice;
		private bool isSpareElectronics;
		private bool isRunningBootPart;
		private bool isDeviceConnected;
		private bool isSimulationLocked;
		private int measurementPrinciple ;
		private int deviceRev;
		private int busTypeId;
		/// <summary>
		/// Starting in parameterizationNotSIL makes a fresh object read as unlocked through
		/// DtmContext.DeviceUnLocked.
		/// </summary>
		private DtmContext.DeviceLockStates lockState = DtmContext.DeviceLockStates.parameterizationNotSIL;

		public OnlineDeviceTypeInfo()
		{
			typeCheckState = TypeCheckInfo.typeUnknown;
			fieldbusDeviceId = "";
			fieldbusMfrId = "";
			subDeviceType = "";
			deviceName = "";
			plattform = "";
			firmwareVersion = 0;
			firmwareVersionBoot = 0;
			fieldBusAddress = 0;
			whgDevice = 0;
			lockState = DtmContext.DeviceLockStates.parameterizationNotSIL ;
			vvo3ParameterVersion = 1;
			serialNumber = "";
			isRunningBootPart = false;
			isDeviceConnected = false;
			isSimulationLocked = false;
		}

		[XmlAttribute]
		public TypeCheckInfo TypeCheckState
		{
			get {return typeCheckState;}
			set { typeCheckState = value;}
		}
	
		[XmlAttribute]
		public string FieldbusDeviceId
		{
			get {return fieldbusDeviceId;}
			set { fieldbusDeviceId = value;}
		}
		[XmlAttribute]
		public string FieldbusMfrId
		{
			get {return fieldbusMfrId;}
			set { fieldbusMfrId = value;}
		}
		[XmlAttribute]
		public string SubDeviceType
		{
			get {return subDeviceType;}
			set { subDeviceType = value;}
		}
		[XmlAttribute]
		public string DeviceName
		{
			get {return  deviceName;}
			set { deviceName = value;}
		}


		[XmlAttribute]
		public int FirmwareVersion
		{
			get {return firmwareVersion;}
			set { firmwareVersion = value;}
		}
    

		[XmlAttribute]
		public int FirmwareVersionBoot
		{
			get {return firmwareVersionBoot;}
			set { firmwareVersionBoot = value;}
		}


		[XmlAttribute]
		public int Vvo3ParameterVersion
		{
			get {return vvo3ParameterVersion;}
			set { vvo3ParameterVersion = value;}
		}

		[XmlAttribute]
		public int FieldBusAddress
		{
			get {return fieldBusAddress;}
			set { fieldBusAddress = value;}
		}

		[XmlAttribute]
		public int WhgDevice
		{
			get {return whgDevice;}
			set { whgDevice = value;}
		}
		[XmlAttribute]
		public int SilDevice
		{
			get {return silDevice;}
			set { silDevice = value;}
		}
		[XmlAttribute]
		public string Plattform
		{
			get {return plattform;}
			set { plattform = value;}
		}

		[XmlAttribute]
		public DtmContext.DeviceLockStates LockState
		{
			get {return lockState;}
			set {lockState = value;}
		}
        [XmlAttribute]
		public bool IsSpareElectronics
		{
			get {return isSpareElectronics;}
			set {isSpareElectronics = value;}
		}

		[XmlAttribute]
		public bool IsRunningBootPart
		{
			get {return isRunningBootPart;}
			set {isRunningBootPart = value;}
		}

		[XmlAttribute]
		public bool IsDeviceConnected
		{
			get {return isDeviceConnected;}
			set {isDeviceConnected = value;}
		}

		[XmlAttribute]
		public bool IsSimulationLocked
		{
			get {return isSimulationLocked;}
			set {isSimulationLocked = value;}
		}
  
		[XmlAttribute]
		public string SerialNumber
		{
			get {return serialNumber;}
			set {serialNumber = value;}
		}
   
		[XmlAttribute]
		public int P3MeasurementPrinciple
		{
			get {return measurementPrinciple;}
			set {measurementPrinciple = value;}
		}

		[XmlAttribute]
		public int P3DeviceRev
		{
			get {return deviceRev;}
			set {deviceRev = value;}
		}

		[XmlAttribute]
		public int P3BusTypeId
		{
			get {return busTypeId;}
			set {busTypeId = value;}
		}
        [XmlAttribute]
        public string BlePinCache { get; set; }

		/// <summary>
		/// Two objects are equal when the type-check state, fieldbus device and manufacturer IDs,
		/// sub type, device name, firmware and boot firmware versions and parameter version all
		/// match. Platform, serial number, lock state, bus address and the flags are not compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			OnlineDeviceTypeInfo  info = obj as OnlineDeviceTypeInfo;
			if (info == null)  return false;
			if (typeCheckState == info.typeCheckState &&
				fieldbusDeviceId == info.fieldbusDeviceId &&
				fieldbusMfrId == info.fieldbusMfrId &&
				subDeviceType == info.subDeviceType &&
				deviceName == info.deviceName &&
				firmwareVersion == info.firmwareVersion &&
				vvo3ParameterVersion == info.vvo3ParameterVersion && 
				firmwareVersionBoot == info.firmwareVersionBoot)
				{ return true ;} 
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

	}
    
    /// <summary>
    /// Helper methods that need no state. Only the two text encoders are instance methods.
    /// </summary>
    public class DtmUtil
    {
        public DtmUtil()
        {
        }

        /// <summary>
        /// Null gives "". Otherwise HtmlEncode replaces markup characters such as &lt; and &amp;
        /// with entities.
        /// </summary>
        public string FormatTextForXML(string text)
        {
            if (text == null) return "";
            return HttpUtility.HtmlEncode(text);

        }
        /// <summary>
        /// German umlauts and ß get named entities first, and every other character above 127 is
        /// then turned into a numeric entity. For example, "é" becomes "&amp;#233;". The array is
        /// taken after the named replacements, so those letters are already gone from it.
        /// </summary>
        public string FormatTextForHTML(string text)
        {
            text = text.Replace("ä", "&auml;");
            text = text.Replace("ö", "&ouml;");
            text = text.Replace("ü", "&uuml;");
            text = text.Replace("Ä", "&Auml;");
            text = text.Replace("Ö", "&Ouml;");
            text = text.Replace("Ü", "&Uuml;");
            text = text.Replace("ß", "&szlig;");
            char[] carray = text.ToCharArray();

            for (int i = 0; i < carray.Length; i++)
            {
                if (carray[i] > 127)
                {
                    // Replace changes every occurrence at once, so a character that appears again
                    // later in the array finds nothing left to replace.
                    text = text.Replace(carray[i].ToString(), "&#" + ((int)carray[i]).ToString() + ";");
                }
            }
            return text;
        }

        /// <summary>
        /// Numbers are true when non-zero. Strings accept "true" or "false" in any case, or else an
        /// integer where non-zero is true, so "TRUE" and "5" give true. A string that fails to
        /// parse, null and any unlisted type such as decimal or byte give false.
        /// </summary>
        public static bool ToBool(object data)
        {
            if (data is int || data is short || data is int || data is Int64 || data is double || data is float)
            {
                return (Convert.ToDouble(data) != 0);
            }
            else if (data is System.String)
            {
                try
                {
                    if (((string)data).ToLower() == "true") return true;
                    if (((string)data).ToLower() == "false") return false;
                    int i = int.Parse((string)data);
                    return (i != 0);

                }
                catch
                {
                    return false;
                }
            }
            else if (data is bool)
            {
                return (bool)data;
            }
            return false;
        }

        /// <summary>
        /// Doubles and floats are rounded to the nearest integer, with halves going to the even
        /// neighbour, so 2.5 becomes 2. Values outside the int range make Convert throw. A string
        /// that is not a plain integer, such as "2.5", gives 0. true gives 1, and null or any
        /// unlisted type gives 0.
        /// </summary>
        public static int ToInt(object data)
        {
            if (data is int || data is short || data is int || data is Int64 || data is double || data is float)
            {
                return Convert.ToInt32(data);
            }
            else if (data is System.String)
            {
                try
                {
                    int i = int.Parse((string)data);
                    return i;

                }
                catch
                {
                    return 0;
                }
            }
            else if (data is bool)
            {
                if ((bool)data) return 1; else return 0;
            }
            return 0;
        }


        /// <summary>
        /// Numbers use their own ToString, which follows the current culture for the decimal
        /// separator. Booleans become "1" or "0" rather than "True" or "False", and null or any
        /// unlisted type gives "".
        /// </summary>
        public static string ToString(object data)
        {
            if (data is int || data is short || data is int || data is Int64 || data is double || data is float)
            {
                return data.ToString();
            }
            else if (data is System.String)
            {
                return (string)data;
            }
            else if (data is bool)
            {
                if ((bool)data) return "1"; else return "0";
            }
            return "";
        }


        /// <summary>
        /// Unlike ToInt and ToBool, a string that cannot be parsed makes double.Parse throw to the
        /// caller. Parsing follows the current culture, and null gives 0.0.
        /// </summary>
        public static double ToDouble(object data)
        {
            if (data is int || data is short || data is int || data is Int64 || data is double || data is float)
            {
                return Convert.ToDouble(data);
            }
            else if (data is System.String)
            {
                return double.Parse((string)data);
            }
            else if (data is bool)
            {
                if ((bool)data) return 1.0; else return 0.0;
            }
            return 0.0;
        }

        /// <summary>
        /// With shell execute turned on, the operating system opens the given URL or path with its
        /// default handler. Any exception from Start is swallowed, so the caller is not told when
        /// this fails.
        /// </summary>
        public static void ShowUrl(string url)
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.UseShellExecute = true;
            proc.StartInfo.FileName = url;
            try
            {
                proc.Start();
            }
            catch
            {

            }
        }
    }

}
