using System;
using System.Collections.Generic;
using System.Xml.Serialization;




namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription {
    /// <summary>
    /// Contains meta information of a device type
    /// </summary>
    [XmlType("DeviceTypeInfo")]
    public class VvoDeviceTypeInfo
    {

        /// <summary>
        /// Standard Constructor
        /// </summary>
        public VvoDeviceTypeInfo()
        {
            // XmlSerializer calls this constructor before it applies attributes from the XML.
            // Every value set here is therefore the effective default for any attribute missing
            // from a stored file. Fields not assigned here, such as Name, ProgId and TypeVersion,
            // stay null when their attribute is absent.
            this.vendorToken = "";
            this.enabled = false;
            this.functionNamespace = "";
            this.fieldbusInformation = null;
            // Start with an empty array rather than null, so code that loops over CommChannels
            // works on a new or freshly deserialized instance that has no channel elements.
            this.CommChannels = new CommChannelInfo[0];
            generation = "";
            exportFileExtension = "export";
            
            singleInstanceParameterReference = "";
            singleDeviceParameterReference = "";
            // This is a semicolon-separated list of numeric language identifiers with no spaces,
            // kept as a single string. Consumers must split it themselves. Changing the default
            // changes the list for every stored type that omits the attribute.
            this.supportedLanguages = "1031;1033;1034;1036;1040;1043;1049";
            // This is used when the XML gives no Fdt121DtmDevTypeUuid attribute. Every FDT 1.2
            // type without its own value therefore shares this same UUID.
            fdt121dtmDevTypeUuid = "41AC4930-B617-11D4-9393-004033A0F806";
            vendorPrefix = "";
            helpfile = "";
            overlayID_Sirius = "";
            deviceType_Sirius = "";
            arch_Sirius = "";
            isReleased_WebOnlinehelp = false;
            suiteDeviceName = "";
            additionalPatches = "";
            buildDevice = true;
            unitTable = "HART";
            showSubDeviceType = true;
            devicesCfgEntry = "";
            approvalSIL = false;
            approvalWHG = false;
            dd_Code_PagesPrefix = string.Empty;
            this.infoTypeDescriptorText = "";
            this.note = "";
            gsd_BitmapDevice = "";
            gsd_BitmapDiag = "";
            gsd_BitmapSF = "";
            usedNavigationDefinition = string.Empty;
            usedPageDefinition = string.Empty;
            supportedWebUI = false;
            supportedInApp = true;
            supportedDTM = true;
            supportedDTM_FDT3 = false;
            supportedEDD = true;
            supportedIOTDD = false;
            supportedIOLinkDD = false;
            supportedDisplayTexte = false;
            supportedKSP = false;
            supportedXCOM = false;
            xcom_usedPageDefinition = string.Empty;
            xcom_UsedGenericWizardDefinition = string.Empty;
            swNumberPDM = string.Empty;
            swNumberAMS = string.Empty;
            swNumberFCx75 = string.Empty;
            swNumberFCG = string.Empty;
            swNumberFENVAZA = string.Empty;
            swNumberIOLINK = string.Empty;
            devicenameForFFToolkit = string.Empty;
            betaDevice = false;
            deviceCharacteristic = DeviceCharacteristics.CURRENT;
            eddVendorName = string.Empty;
            eddDeviceName = string.Empty;
            iODDinfo = string.Empty;
            // This flag is stored as the text "false", not as a bool. Code that reads it has to
            // compare strings, and any other spelling in the XML is passed through unchanged.
            uses6DigitPlicscomPin = "false";
            // Create the FDT3 block up front because Clone calls fdt3.Clone() without a null
            // check.
            fdt3 = new DeviceTypeInfo_FDT3();
            deviceListWith6DigitPin = new DeviceListWith6DigitPlicscomPinSupport();

            // These auto-properties have no backing field set elsewhere. Without these assignments
            // they would start as null instead of "".
            FDIattachment_OperatingInstruction = string.Empty;
            FDIattachment_SpecificationSheet = string.Empty;
            FDIattachment_RegistrationCertificate = string.Empty;
            FDIattachment_OfficialFMA = string.Empty;
            FenvazaUuid = string.Empty;
            modbusProductCode = string.Empty;
        }
        
        /// <summary>
        /// VEGAMET.DTM.WIB_01
        /// </summary>
        private string name;
        
        /// <summary>
        /// VEGAMET.DTM.WIB_01
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        
        /// <summary>
        /// false
        /// </summary>
        private bool enabled;
        
        /// <summary>
        /// Enabled
        /// </summary>
        [XmlAttribute]
        public bool Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        /// <summary>
        /// ""
        /// </summary>
        private string progId;
        
        /// <summary>
        /// ProgId
        /// </summary>
        [XmlAttribute]
        public string ProgId
        {
            get { return this.progId; }
            set { this.progId = value; }
        }
        
        /// <summary>
        /// ZALVAREN; ZALVAREN
        /// </summary>
        private string vendorName;
        
        /// <summary>
        /// ZALVAREN; ZALVAREN
        /// </summary>
        [XmlAttribute]
        public string VendorName
        {
            get { return this.vendorName; }
            set { this.vendorName = value; }
        }
        
        /// <summary>
        /// ""
        /// </summary>
        private string vendorToken;
        
        /// <summary>
        /// VendorToken
        /// </summary>
        [XmlAttribute]
        public string VendorToken
        {
            get { return this.vendorToken; }
            set { this.vendorToken = value;}
        }
        
        /// <summary>
        /// 3.2.0
        /// </summary>
        private string typeVersion;
        
        /// <summary>
        /// 3.4.0
        /// </summary>
        [XmlAttribute]
        public string TypeVersion
        {
            get { return this.typeVersion; }
            set { this.typeVersion = value; }
        }
        
        /// <summary>
        /// 17
        /// </summary>
        private string manufacturerId;
        
        /// <summary>
        /// 1001 oder 17+256*132 [WIB01]
        /// </summary>
        [XmlAttribute]
        public string ManufacturerId
        {
            get { return this.manufacturerId; }
            set { this.manufacturerId = value; }
        }

        /// <summary>
        /// 17+132*256=34
        /// </summary>
        private string deviceTypeId;

        /// <summary>
        /// Device type ID (DeviceTypeID
        /// / ControllerType
        /// </summary>
        [XmlAttribute]
        public string DeviceTypeId
        {
            get { return this.deviceTypeId; }
            set { this.deviceTypeId = value; }
        }               

        /// <summary>
        /// Controller_Type_MELSEC_MODBUS=302
        /// </summary>
        private string devicesCfgEntry;

        /// <summary>
        /// Controller_Type_MELSEC_MODBUS=302
        /// </summary>
        [XmlAttribute]
        public string DevicesCfgEntry
        {
            get { return this.devicesCfgEntry; }
            set { this.devicesCfgEntry = value; }
        }

        /// <summary>
        /// Sensor
        /// </summary>
        private string subDeviceType;

        /// <summary>
        /// Sensor
        /// der Name des Teilbaugruppe (Sensor, Converter, Anzeigeeinheit, etc) 
        /// </summary>
        [XmlAttribute]
        public string SubDeviceType
        {
            get { return this.subDeviceType; }
            set { this.subDeviceType = value; }
        }

        /// <summary>
        /// _16 or _
        /// </summary>

        private string deviceDescriptionPostfix;
        /// <summary>
        /// _16 or _
        /// Post fix to device descriptoin like sensor32_3.2 or sensor16_3.2 or sensor_3.4
        /// </summary>        
        [XmlAttribute]
        public string DeviceDescriptionPostfix
        {
            get { return this.deviceDescriptionPostfix; }
            set { this.deviceDescriptionPostfix = value; }
        }

        /// <summary>
        /// To be used as prefix for all device specific functions.
        /// </summary>
        private string functionNamespace;

        /// <summary>
        /// To be used as prefix for all device specific functions.
        /// For example: SensorScope, SensorEval, MeasurementSensor
        /// </summary>
        [XmlAttribute]
        public string FunctionNamespace
        {
            get { return this.functionNamespace; }
            set { this.functionNamespace = value; }
        }

        /// <summary>
        /// VMDTM.TypeDescriptor_021
        /// </summary>
        private string typeDescriptorTextId;

        /// <summary>
        /// VMDTM.TypeDescriptor_021
        /// </summary>
        [XmlAttribute]
        public string TypeDescriptorTextId
        {
            get { return this.typeDescriptorTextId; }
            set { this.typeDescriptorTextId = value; }
        }

        /// <summary>
        /// ZalvarenInfoTypDescriptor
        /// </summary>
        private string infoTypeDescriptorText;

        /// <summary>
        /// ZalvarenInfoTypDescriptor
        /// </summary>
        [XmlAttribute]
        public string DtmInfoTypeDescriptorText
        {
            get { return this.infoTypeDescriptorText; }
            set { this.infoTypeDescriptorText = value; }
        }

        private string fdtClassificationId;

        /// <summary>
        /// The device class of the FDT device. Is used by the function tables inside the dtm. Mandantory for FDT2.0 and later.
        /// </summary>
        [XmlAttribute]
        public string FdtClassificationId
        {
            get { return this.fdtClassificationId; }
            set { this.fdtClassificationId = value; }
        }

        private string yGsdFile;

        [XmlAttribute]
        public string YGsdFile
        {
            get { return this.yGsdFile; }
            set { this.yGsdFile = value; }
        }

        /// <summary>
        /// LBFPA_VEG_0_31_8000003_0_1_1_0_V_....gsd
        /// GSD-Datei, die an Benutzer des ZALVAREN-Feldtyps verschickt wird.
        /// </summary>        
        private string gsdFile;

        /// <summary>
        /// GSD-Datei, die an Benutzer des ZALVAREN-Feldtyps verschickt wird.
        /// LBFPA_VEG_0_31_8000003_0_1_1_0_V_....gsd
        /// </summary>
        [XmlAttribute]
        public string GsdFile
        {
            get { return this.gsdFile; }
            set { this.gsdFile = value; }
        }

        /// <summary>
        /// Profibus
        /// </summary>
        private string fieldbusInterface;

        /// <summary>
        /// Name of the connector (Profibus, Foundation Fieldbus,...)
        /// </summary>
        [XmlAttribute]
        public string FieldbusInterface
        {
            get { return this.fieldbusInterface; }
            set { this.fieldbusInterface = value; }
        }

        /// <summary>
        /// VMDTM.ico
        /// </summary>
        private string iconFile;
        
        /// <summary>
        /// VMDTM.ico
        /// </summary>
        [XmlAttribute]
        public string IconFile
        {
            get { return this.iconFile; }
            set { this.iconFile = value; }
        }

        /// <summary>
        /// VMDTM_Icon_32_24Bit.bmp
        /// </summary>
        private string deviceBitmapFile;

        /// <summary>
        /// VMDTM_Icon_32_24Bit.bmp
        /// </summary>
        [XmlAttribute]
        public string DeviceBitmapFile
        {
            get { return this.deviceBitmapFile; }
            set { this.deviceBitmapFile = value; }
        }

        /// <summary>
        /// ExportedVars1
        /// ParameterInterface = Prozessdaten 
        /// </summary>
        private string exportedVariablesReference;

        /// <summary>
        /// ExportedVars1
        /// ParameterInterface = Prozessdaten 
        /// </summary>
        [XmlAttribute]
        public string ExportedVariablesReference
        {
            get { return this.exportedVariablesReference; }
            set {this.exportedVariablesReference = value;}
        }

        /// <summary>
        /// SingleDeviceParameter (if there is no sub device)
        /// </summary>
        private string singleDeviceParameterReference;

        /// <summary>
        /// SingleDeviceParameter (if there is no sub device)
        /// </summary>
        [XmlAttribute]
        public string SingleDeviceParameterReference
        {
            get { return this.singleDeviceParameterReference; }
            set { this.singleDeviceParameterReference = value; }
        }

        /// <summary>
        /// 1031;1033;1034;1036;1040;1043
        /// Vegator_1 (TIL61A)
        /// Vegatch_1
        /// </summary>
        private string supportedLanguages;

        /// <summary>
        /// 1031;1033;1034;1036;1040;1043
        /// Vegator_1 (TIL61A)
        /// Vegatch_1
        /// </summary>
        [XmlAttribute]
        public string SupportedLanguages
        {
            get { return this.supportedLanguages; }
            set { this.supportedLanguages = value; }
        }

        /// <summary>
        /// em4
        /// em20
        /// em4
        /// </summary>
        private string singleInstanceParameterReference;

        /// <summary>
        /// em4
        /// em20
        /// em4
        /// </summary>
        [XmlAttribute]
        public string SingleInstanceParameterReference
        {
            get { return this.singleInstanceParameterReference; }
            set { this.singleInstanceParameterReference = value; }
        }

        /// <summary>
        /// profibus1
        /// foundationfieldbus_1
        /// </summary>
        private string fieldbusInfoReference;

        /// <summary>
        /// profibus1
        /// foundationfieldbus_1
        /// </summary>
        [XmlAttribute]
        public string FieldbusInfoReference
        {
            get { return this.fieldbusInfoReference; }
            set { this.fieldbusInfoReference = value; }
        }

        /// <summary>
        /// pb_15m
        /// ff_ethernet_portal
        /// </summary>
        private string commChannelInfoReference;

        /// <summary>
        /// pb_15m
        /// ff_ethernet_portal
        /// </summary>
        [XmlAttribute]
        public string CommChannelInfoReference
        {
            get { return this.commChannelInfoReference; }
            set { this.commChannelInfoReference = value; }
        }

        /// <summary>
        /// Req_Protocols_V_2
        /// </summary>
        private string reqProtocolsReference;

        /// <summary>
        /// Req_Protocols_V_2
        /// </summary>
        [XmlAttribute]
        public string ReqProtocolsReference
        {
            get { return this.reqProtocolsReference; }
            set { this.reqProtocolsReference = value;}
        }

        /// <summary>
        /// true
        /// </summary>
        private bool isFdt121;

        /// <summary>
        /// true - The device is FDT 1.x
        /// </summary>
        [XmlAttribute]
        public bool IsFdt121
        {
            get { return this.isFdt121; }
            set { this.isFdt121 = value;}
        }

        /// <summary>
        /// ZALVARENCurrent
        /// </summary>
        private string deviceCapsReference;

        /// <summary>
        /// ZALVARENCurrent
        /// </summary>
        [XmlAttribute]
        public string DeviceCapsReference
        {
            get { return this.deviceCapsReference; }
            set { this.deviceCapsReference = value; }
        }

        private string generation;

        /// <summary>
        /// generation
        /// </summary>
        [XmlAttribute]
        public string Generation
        {
            get { return this.generation; }
            set { this.generation = value; }
        }


        private string helpfile;

        /// <summary>
        /// HelpFile
        /// </summary>
        [XmlAttribute]
        public string Helpfile
        {
            get { return this.helpfile; }
            set { this.helpfile = value; }
        }

        private string overlayID_Sirius;

        /// <summary>
        /// OverlayID
        /// </summary>
        [XmlAttribute]
        public string OverlayID_Sirius
        {
            get { return this.overlayID_Sirius; }
            set { this.overlayID_Sirius = value; }
        }

        private string deviceType_Sirius;

        /// <summary>
        /// DeviceType_Sirius
        /// </summary>
        [XmlAttribute]
        public string DeviceTypeSirius
        {
            get { return this.deviceType_Sirius; }
            set { this.deviceType_Sirius = value; }
        }

        private string arch_Sirius;

        /// <summary>
        /// Arch_Sirius
        /// </summary>
        [XmlAttribute]
        public string ArchSirius
        {
            get { return this.arch_Sirius; }
            set { this.arch_Sirius = value; }
        }

        /// <summary>
        /// false
        /// </summary>
        private bool isReleased_WebOnlinehelp;

        /// <summary>
        /// IsReleased_WebOnlinehelp
        /// </summary>
        [XmlAttribute]
        public bool IsReleased_WebOnlinehelp
        {
            get { return this.isReleased_WebOnlinehelp; }
            set { this.isReleased_WebOnlinehelp = value; }
        }

        /// <summary>
        /// export
        /// </summary>
        private string exportFileExtension;

        /// <summary>
        /// ExportFileExtension
        /// </summary>
        [XmlAttribute]
        public string ExportFileExtension
        {
            get { return this.exportFileExtension; }
            set { this.exportFileExtension = value; }
        }

        /// <summary>
        /// empty or interface name (Profibus,...)
        /// </summary>
        private string deviceIdentificationInformation;

        /// <summary>
        /// empty or interface name (Profibus,...)
        /// </summary>
        [XmlAttribute]
        public string DeviceIdentificationInformation
        {
            get { return this.deviceIdentificationInformation; }
            set { this.deviceIdentificationInformation = value; }
        }

        /// <summary>
        /// Only for FDT 1.2 devices. UUID of the device. If not set the default UUID is used.
        /// </summary>
        private string fdt121dtmDevTypeUuid;

        [XmlAttribute]
        public string Fdt121DtmDevTypeUuid
        {
            get { return this.fdt121dtmDevTypeUuid; }
            set { this.fdt121dtmDevTypeUuid = value; }
        }


        #region PDM_Vendor_Support


        private string pdm_ObjectType;

        /// <summary>
        /// 
        /// Use for PDM to identifiy the right device classes
        /// 
        /// <PDM_ObjectType_1>adis</PDM_ObjectType_1>
        /// <PDM_Class_1>018b</PDM_Class_1>
        /// <PDM_Subclass_1>7100</PDM_Subclass_1>
        /// <PDM_Subclass2_1>4008</PDM_Subclass2_1>
        /// <PDM_ObjectType_2></PDM_ObjectType_2>
        /// <PDM_Class_2></PDM_Class_2>
        /// <PDM_Subclass_2></PDM_Subclass_2>
        /// <PDM_Subclass2_2></PDM_Subclass2_2>
        /// </summary>
        [XmlAttribute]
        public string PDM_ObjectType
        {
            get { return this.pdm_ObjectType; }
            set { this.pdm_ObjectType = value; }
        }

        private string pdm_Class;

        /// <summary>
        /// 
        /// Use for PDM to identifiy the right device classes
        /// 
        /// <PDM_ObjectType_1>adis</PDM_ObjectType_1>
        /// <PDM_Class_1>018b</PDM_Class_1>
        /// <PDM_Subclass_1>7100</PDM_Subclass_1>
        /// <PDM_Subclass2_1>4008</PDM_Subclass2_1>
        /// <PDM_ObjectType_2></PDM_ObjectType_2>
        /// <PDM_Class_2></PDM_Class_2>
        /// <PDM_Subclass_2></PDM_Subclass_2>
        /// <PDM_Subclass2_2></PDM_Subclass2_2>
        /// </summary>
        [XmlAttribute]
        public string PDM_Class
        {
            get { return this.pdm_Class; }
            set { this.pdm_Class = value; }
        }

        private string pdm_Subclass;

        /// <summary>
        /// 
        /// Use for PDM to identifiy the right device classes
        /// 
        /// <PDM_ObjectType_1>adis</PDM_ObjectType_1>
        /// <PDM_Class_1>018b</PDM_Class_1>
        /// <PDM_Subclass_1>7100</PDM_Subclass_1>
        /// <PDM_Subclass2_1>4008</PDM_Subclass2_1>
        /// <PDM_ObjectType_2></PDM_ObjectType_2>
        /// <PDM_Class_2></PDM_Class_2>
        /// <PDM_Subclass_2></PDM_Subclass_2>
        /// <PDM_Subclass2_2></PDM_Subclass2_2>
        /// </summary>
        [XmlAttribute]
        public string PDM_Subclass
        {
            get { return this.pdm_Subclass; }
            set { this.pdm_Subclass = value; }
        }

        private string pdm_Subclass2;

        /// <summary>
        /// 
        /// Use for PDM to identifiy the right device classes
        /// 
        /// <PDM_ObjectType_1>adis</PDM_ObjectType_1>
        /// <PDM_Class_1>018b</PDM_Class_1>
        /// <PDM_Subclass_1>7100</PDM_Subclass_1>
        /// <PDM_Subclass2_1>4008</PDM_Subclass2_1>
        /// <PDM_ObjectType_2></PDM_ObjectType_2>
        /// <PDM_Class_2></PDM_Class_2>
        /// <PDM_Subclass_2></PDM_Subclass_2>
        /// <PDM_Subclass2_2></PDM_Subclass2_2>
        /// </summary>
        [XmlAttribute]
        public string PDM_Subclass2
        {
            get { return this.pdm_Subclass2; }
            set { this.pdm_Subclass2 = value; }
        }

        private string pdm_ObjectType_Second;

        /// <summary>
        /// 
        /// Use for PDM to identifiy the right device classes
        /// 
        /// <PDM_ObjectType_1>adis</PDM_ObjectType_1>
        /// <PDM_Class_1>018b</PDM_Class_1>
        /// <PDM_Subclass_1>7100</PDM_Subclass_1>
        /// <PDM_Subclass2_1>4008</PDM_Subclass2_1>
        /// <PDM_ObjectType_2></PDM_ObjectType_2>
        /// <PDM_Class_2></PDM_Class_2>
        /// <PDM_Subclass_2></PDM_Subclass_2>
        /// <PDM_Subclass2_2></PDM_Subclass2_2>
        /// </summary>
        [XmlAttribute]
        public string PDM_ObjectType_Second
        {
            get { return this.pdm_ObjectType_Second; }
            set { this.pdm_ObjectType_Second = value; }
        }

        private string pdm_Class_Second;

        /// <summary>
        /// 
        /// Use for PDM to identifiy the right device classes
        /// 
        /// <PDM_ObjectType_1>adis</PDM_ObjectType_1>
        /// <PDM_Class_1>018b</PDM_Class_1>
        /// <PDM_Subclass_1>7100</PDM_Subclass_1>
        /// <PDM_Subclass2_1>4008</PDM_Subclass2_1>
        /// <PDM_ObjectType_2></PDM_ObjectType_2>
        /// <PDM_Class_2></PDM_Class_2>
        /// <PDM_Subclass_2></PDM_Subclass_2>
        /// <PDM_Subclass2_2></PDM_Subclass2_2>
        /// </summary>
        [XmlAttribute]
        public string PDM_Class_Second
        {
            get { return this.pdm_Class_Second; }
            set { this.pdm_Class_Second = value; }
        }

        private string pdm_Subclass_Second;

        /// <summary>
        /// 
        /// Use for PDM to identifiy the right device classes
        /// 
        /// <PDM_ObjectType_1>adis</PDM_ObjectType_1>
        /// <PDM_Class_1>018b</PDM_Class_1>
        /// <PDM_Subclass_1>7100</PDM_Subclass_1>
        /// <PDM_Subclass2_1>4008</PDM_Subclass2_1>
        /// <PDM_ObjectType_2></PDM_ObjectType_2>
        /// <PDM_Class_2></PDM_Class_2>
        /// <PDM_Subclass_2></PDM_Subclass_2>
        /// <PDM_Subclass2_2></PDM_Subclass2_2>
        /// </summary>
        [XmlAttribute]
        public string PDM_Subclass_Second
        {
            get { return this.pdm_Subclass_Second; }
            set { this.pdm_Subclass_Second = value; }
        }

        private string pdm_Subclass2_Second;

        /// <summary>
        /// 
        /// Use for PDM to identifiy the right device classes
        /// 
        /// <PDM_ObjectType_1>adis</PDM_ObjectType_1>
        /// <PDM_Class_1>018b</PDM_Class_1>
        /// <PDM_Subclass_1>7100</PDM_Subclass_1>
        /// <PDM_Subclass2_1>4008</PDM_Subclass2_1>
        /// <PDM_ObjectType_2></PDM_ObjectType_2>
        /// <PDM_Class_2></PDM_Class_2>
        /// <PDM_Subclass_2></PDM_Subclass_2>
        /// <PDM_Subclass2_2></PDM_Subclass2_2>
        /// </summary>
        [XmlAttribute]
        public string PDM_Subclass2_Second
        {
            get { return this.pdm_Subclass2_Second; }
            set { this.pdm_Subclass2_Second = value; }
        }
        #endregion

        #region Fenvaza

        [XmlAttribute]
        public string FDIattachment_OperatingInstruction
        {
            get;
            set;
        }

        [XmlAttribute]
        public string FDIattachment_SpecificationSheet
        {
            get;
            set;
        }

        [XmlAttribute]
        public string FDIattachment_RegistrationCertificate
        {
            get;
            set;
        }

        [XmlAttribute]
        public string FDIattachment_OfficialFMA
        {
            get;
            set;
        }

        [XmlAttribute]
        public string FenvazaUuid
        {
            get;
            set;
        }

        #endregion

        

        /// <summary>
        /// 489
        /// </summary>
        private string swNumberPDM;

        /// <summary>
        /// 489
        /// </summary>
        [XmlAttribute]
        public string SwNumberPDM
        {
            get { return this.swNumberPDM; }
            set { this.swNumberPDM = value; }
        }

        /// <summary>
        /// 24
        /// </summary>
        private string swNumberAMS;

        /// <summary>
        /// 143
        /// </summary>
        [XmlAttribute]
        public string SwNumberAMS
        {
            get { return this.swNumberAMS; }
            set { this.swNumberAMS = value; }
        }

        /// <summary>
        /// Modbus: 401 , Profibus: 555 , IO : 2004
        /// </summary>
        private string swNumberFCx75;

        [XmlAttribute]
        public string SwNumberFCx75
        {
            get { return this.swNumberFCx75; }
            set { this.swNumberFCx75 = value; }
        }

        private string swNumberFCG;

        [XmlAttribute]
        public string SwNumberFCG
        {
            get { return this.swNumberFCG; }
            set { this.swNumberFCG = value; }
        }

        /// <summary>
        /// 12
        /// </summary>
        private string swNumberFENVAZA;

        /// <summary>
        /// 12
        /// </summary>
        [XmlAttribute]
        public string SwNumberFENVAZA
        {
            get { return this.swNumberFENVAZA; }
            set { this.swNumberFENVAZA = value; }
        }

        /// <summary>
        /// 154
        /// </summary>
        private string swNumberIOLINK;

        /// <summary>
        /// 154
        /// </summary>
        [XmlAttribute]
        public string SwNumberIOLINK
        {
            get { return this.swNumberIOLINK; }
            set { this.swNumberIOLINK = value; }
        }

        private string devicenameForFFToolkit;

        [XmlAttribute]
        public string DevicenameForFFToolkit
        {
            get { return this.devicenameForFFToolkit; }
            set { this.devicenameForFFToolkit = value; }
        }

        /// <summary>
        /// ZALVAREN
        /// </summary>
        private string vendorPrefix;

        /// <summary>
        /// ZALVAREN
        /// </summary>
        [XmlIgnore]
        public string VendorPrefix
        {
            get { return this.vendorPrefix; }
            set { this.vendorPrefix = value; }
        }

        /// <summary>
        /// laboratory_measurement_euro
        /// </summary>
        private string suiteDeviceName;

        /// <summary>
        /// laboratory_measurement_euro
        /// </summary>
        [XmlAttribute]
        public string SuiteDeviceName
        {
            get { return this.suiteDeviceName; }
            set { this.suiteDeviceName = value; }
        }
        

        private string additionalPatches;
        
        [XmlAttribute]
        public string AdditionalPatches
        {
            get { return this.additionalPatches; }
            set { this.additionalPatches = value; }
        }

        /// <summary>
        /// true
        /// </summary>
        private bool buildDevice;

        /// <summary>
        /// The constructor default is true, so a stored type without this attribute is built.
        /// </summary>
        [XmlAttribute]
        public bool BuildDevice
        {
            get{return this.buildDevice;}
            set{this.buildDevice = value;}
        }

        /// <summary>
        /// HART or SDC160V1 or kz_table_123456_efgh_01_02_03
        /// </summary>
        private string unitTable;

        /// <summary>
        /// HART or SDC160V1 or kz_table_123456_efgh_01_02_03
        /// </summary>
        [XmlAttribute]
        public string UnitTable
        {
            get { return this.unitTable; }
            set { this.unitTable = value; }
        }

        /// <summary>
        /// true
        /// </summary>
        private bool showSubDeviceType;

        
        /// <summary>
        /// The constructor default is true, so the sub device type is shown unless the XML sets
        /// false.
        /// </summary>
        [XmlAttribute]
        public bool ShowSubDeviceType
        {
            get { return this.showSubDeviceType; }
            set { this.showSubDeviceType = value; }
        }        
                
        #region WHG/SIL
        
        private bool approvalWHG;

        [XmlAttribute]
        public bool ApprovalWHG
        {
            get{return this.approvalWHG;}
            set{this.approvalWHG = value;}
        }

        private bool approvalSIL;

        [XmlAttribute]
        public bool ApprovalSIL
        {
            get { return this.approvalSIL; }
            set { this.approvalSIL = value; }
        }

        #endregion
        
        /// <summary>
        /// Präfix für alle Diagnose-Codes dieses Gerätetyp. 
        /// Auf Wert ändern, wenn ein neuer Gerätetyp angelegt wird.
        /// Wird auch in ...\Contents\DTM\ParameterGroups\ParameterGroups (xml+xsd) genutzt.
        /// </summary>
        private string dd_Code_PagesPrefix;
        /// <summary>
        /// Präfix für alle Diagnose-Codes.
        /// </summary>
        [XmlAttribute]
        public string DD_Code_PagesPrefix
        {
            get { return this.dd_Code_PagesPrefix; }
            set { this.dd_Code_PagesPrefix = value; }
        }

        private string note;
        
        /// <summary>
        /// Note
        /// </summary>
        [XmlAttribute]
        public string Note
        {
            get { return this.note; }
            set { this.note = value; }
        }

        #region GSD_Bitmap
        /// <summary>
        /// Neue Device-Icons (Identifier ausblenden)
        /// z.B. GSD_BitmapDevice="21"
        /// </summary>
        private string gsd_BitmapDevice;

        [XmlAttribute]
        public string GSD_BitmapDevice
        {
            get { return this.gsd_BitmapDevice; }
            set { this.gsd_BitmapDevice = value; }
        }

        /// <summary>
        /// GSD_BitmapDiag=SFZD
        /// </summary>
        private string gsd_BitmapDiag;

        /// <summary>
        /// Neue Device-Icons (Identifier ausblenden)
        /// </summary>
        [XmlAttribute]
        public string GSD_BitmapDiag
        {
            get { return this.gsd_BitmapDiag; }
            set { this.gsd_BitmapDiag = value; }
        }

        /// <summary>
        /// GSD_BitmapSF=SF_BD21_J_NEL_10_1_60_06b
        /// </summary>
        private string gsd_BitmapSF;

        [XmlAttribute]
        public string GSD_BitmapSF
        {
            get { return this.gsd_BitmapSF; }
            set { this.gsd_BitmapSF = value; }
        }

        #endregion
                        
        private string usedNavigationDefinition;

        [XmlAttribute]
        public string UsedNavigationDefinition
        {
            get { return this.usedNavigationDefinition; }
            set { this.usedNavigationDefinition = value; }
        }

        /// <summary>
        /// pagedefinitions_PROFINET_IO_TIB231x_01_05_00
        /// </summary>       
        private string usedPageDefinition;

        /// <summary>
        /// pagedefinitions_PROFINET_IO_TIB231x_01_05_00
        /// </summary>
        [XmlAttribute]
        public string UsedPageDefinition
        {
            get { return this.usedPageDefinition; }
            set { this.usedPageDefinition = value; }
        }

        /// <summary>
        /// modbus low/( low / high)
        /// </summary>
        private DeviceCharacteristics deviceCharacteristic;

        /// <summary>
        /// modbus low/( low / high)
        /// </summary>
        [XmlAttribute]
        public DeviceCharacteristics DeviceCharacteristic
        {
            get { return this.deviceCharacteristic; }
            set { this.deviceCharacteristic = value; }
        }

        private string eddVendorName;

        /// <summary>
        /// <UserInterface Path="static" LibraryName="WEB_Profibus"
        /// DeviceName="Vegawell 52 Pa/ Vegabar 82 (32 Bit)"
        /// Version="4.8.4101.6220" LocalizationKey="genericEdd" />
        /// </summary>
        [XmlAttribute]
        public string EddVendorName
        {
            get { return this.eddVendorName; }
            set { this.eddVendorName = value; }
        }

        private string eddDeviceName;

        /// <summary>
        /// <UserInterface Path="static" LibraryName="WEB_Profibus" 
        /// DeviceName="Vegawell 52 Pa/ Vegabar 82 (32 Bit)" 
        /// Version="4.8.4101.6220" LocalizationKey="genericEdd" />
        /// </summary>
        [XmlAttribute]
        public string EddDeviceName
        {
            get { return this.eddDeviceName; }
            set { this.eddDeviceName = value; }
        }

        /// <summary>
        /// Each attribute maps a concrete type to its own element name. This lets XmlSerializer
        /// write and read the derived PB, HART and Modbus variants polymorphically. Assigning an
        /// object of a FieldbusInfo subclass not listed here makes serialization fail. When the
        /// element is absent from the XML, the field stays at the null the constructor set.
        /// </summary>
        [XmlElement(typeof(FieldbusInfo))]
        [XmlElement(typeof(FieldbusInfoPB))]
        [XmlElement(typeof(FieldbusInfoHART))]
        [XmlElement(typeof(FieldbusInfoModbus))]
        public FieldbusInfo fieldbusInformation;

        /// <summary>
        /// In case of no channel info the default device bitmap from the EDD will be used.
        /// </summary>
        [XmlElement(typeof(CommChannelInfo))]
        public CommChannelInfo[] CommChannels;

        /// <summary>
        /// True if patch supports web user interface. Ersetzt den bisherigen Navigatortyp aber ist noch nicht sehr sauber gelöst.
        /// </summary>
        private bool supportedWebUI;

        /// <summary>
        /// True if patch supports web user interface. Ersetzt den bisherigen Navigatortyp aber ist noch nicht sehr sauber gelöst.
        /// </summary>
        [XmlAttribute]
        public bool SupportedWebUI
        {
            get { return this.supportedWebUI; }
            set { this.supportedWebUI = value; }
        }

        /// <summary>
        /// True if patch supports in app html ui.
        /// </summary>
        private bool supportedInApp;

        /// <summary>
        /// True if patch supports in app html ui.
        /// </summary>
        [XmlAttribute]
        public bool SupportedInApp
        {
            get { return this.supportedInApp; }
            set { this.supportedInApp = value; }
        }

        /// <summary>
        /// True if patch supports DTM for universial DTM container.
        /// </summary>
        private bool supportedDTM;

        /// <summary>
        /// True if patch supports DTM for universial DTM container.
        /// </summary>
        [XmlAttribute]
        public bool SupportedDTM
        {
            get { return this.supportedDTM; }
            set { this.supportedDTM = value; }
        }

        /// <summary>
        /// True if patch supports old FDT3 DTM as well.
        /// </summary>
        private bool supportedDTM_FDT3;

        /// <summary>
        /// True if patch supports old FDT3 DTM as well.
        /// </summary>
        [XmlAttribute]
        public bool SupportedDTM_FDT3
        {
            get { return this.supportedDTM_FDT3; }
            set { this.supportedDTM_FDT3 = value; }
        }


        /// <summary>
        /// True if patch supports EddEngineLib
        /// </summary>
        private bool supportedEDD;

        /// <summary>
        /// True if patch supports EddEngineLib
        /// </summary>
        [XmlAttribute]
        public bool SupportedEDD
        {
            get { return this.supportedEDD; }
            set { this.supportedEDD = value; }
        }

        /// <summary>
        /// True if patch supports IOLink DD
        /// </summary>
        private bool supportedIOLinkDD;

        /// <summary>
        /// True if patch supports IOLink DD
        /// </summary>
        [XmlAttribute]
        public bool SupportedIOLinkDD
        {
            get { return this.supportedIOLinkDD; }
            set { this.supportedIOLinkDD = value; }
        }

        /// <summary>
        /// True if patch supports IO-Link.
        /// </summary>
        private bool supportedIOTDD;

        /// <summary>
        /// True if patch supports IO-Link.
        /// </summary>
        [XmlAttribute]
        public bool SupportedIOTDD
        {
            get { return this.supportedIOTDD; }
            set { this.supportedIOTDD = value; }
        }

        /// <summary>
        /// True if patch supports texte from VMDTM_Texte_1_X.xml instead of TypeDescriptorTexteId.
        /// </summary>
        private bool supportedDisplayTexte;

        /// <summary>
        /// True if patch supports texte from VMDTM_Texte_1_X.xml instead of TypeDescriptorTexteId.
        /// </summary>
        [XmlAttribute]
        public bool SupportedDisplayTexte
        {
            get { return this.supportedDisplayTexte; }
            set { this.supportedDisplayTexte = value; }
        }

        /// <summary>
        /// True if device needs support by KSP ksp.dll 
        /// </summary>
        private bool supportedKSP;

        /// <summary>
        /// True if device needs support by KSP ksp.dll 
        /// </summary>
        [XmlAttribute]
        public bool SupportedKSP
        {
            get { return this.supportedKSP; }
            set { this.supportedKSP = value; }
        }

        /// <summary>
        /// True if patch supports XCOM communication
        /// </summary>
        private bool supportedXCOM;

        /// <summary>
        /// True if patch supports XCOM communication
        /// </summary>
        [XmlAttribute]
        public bool SupportedXCOM
        {
            get { return this.supportedXCOM; }
            set { this.supportedXCOM = value; }
        }

        private string xcom_usedPageDefinition;

        [XmlAttribute]
        public string XCOM_UsedPageDefinition
        {
            get { return this.xcom_usedPageDefinition; }
            set { this.xcom_usedPageDefinition = value; }
        }

        private string xcom_UsedGenericWizardDefinition;

        [XmlAttribute]
        public string XCOM_UsedGenericWizardDefinition
        {
            get { return this.xcom_UsedGenericWizardDefinition; }
            set { this.xcom_UsedGenericWizardDefinition = value; }
        }

        private bool betaDevice;

        [XmlAttribute]
        public bool Beta
        {
            get { return this.betaDevice; }
            set { this.betaDevice = value; }
        }

        private DeviceTypeInfo_FDT3 fdt3;

        /// <summary>
        /// This has no XmlAttribute, so XmlSerializer writes the FDT3 settings as a nested child
        /// element named FDT3.
        /// </summary>
        public DeviceTypeInfo_FDT3 FDT3
        {
            get { return this.fdt3; }
            set { this.fdt3 = value; }
        }

        /// <summary>
        /// XmlSerializer stores members of this enum by name. Renaming a member breaks reading
        /// existing files and also breaks the bus type lookup that compares against the lowercased
        /// name. Reordering members changes only the numeric values.
        /// </summary>
        public enum DeviceCharacteristics
        {
            NONE,
            CURRENT,
            HART,
            PROFIBUS,
            FF,
            MODBUS,
            SDI,
            IOLINK,
            PROFINET,
            ETHERNETIP
        }
                       
        /// <summary>
        /// iodd_tabelle für PAA1 Typen und ETHERNETIP
        /// </summary>
        private string iODDinfo;

        /// <summary>
        /// iodd_tabelle für PAA1 Typen und ETHERNETIP
        /// </summary>
        [XmlAttribute]
        public string IODDinfo
        {
            get { return this.iODDinfo; }
            set { this.iODDinfo = value; }
        }

        private string modbusProductCode;
        [XmlAttribute]
        public string ModbusProductCode
        {
            get { return this.modbusProductCode; }
            set { this.modbusProductCode = value; }
        }
        
        /// <summary>
        /// The device supports a 6 digit plics.com pin. 
        /// The pin is not transferred to the plics.com server.
        /// Only needed for devices which supports a plics.com pin
        /// </summary>
        private string uses6DigitPlicscomPin;
        [XmlAttribute]
        public string Uses6DigitPlicscomPin
        {
            get { return this.uses6DigitPlicscomPin; }
            set { this.uses6DigitPlicscomPin = value; }
        }
        
        private DeviceListWith6DigitPlicscomPinSupport deviceListWith6DigitPin;       
        /// <summary>
        /// Serialized as a child element, because it has no XmlAttribute.
        /// </summary>
        public DeviceListWith6DigitPlicscomPinSupport DeviceListWith6DigitPin
        {
            get { return this.deviceListWith6DigitPin; }
            set { this.deviceListWith6DigitPin = value; }
        }

        /// <summary>
        /// Builds a new instance field by field. Strings and enum values are immutable, so copying
        /// them is enough. Reference members are shared unless the line copying them calls Clone. A
        /// member added to the class only reaches the copy if a line is added here.
        /// </summary>
        public VvoDeviceTypeInfo Clone()
        {
            // Create the copy through the public constructor so that every field the assignments
            // below leave out keeps the constructor default instead of the CLR zero value. For
            // example, a field left out here would keep "" or true rather than null or false.
            VvoDeviceTypeInfo d = new VvoDeviceTypeInfo();
            d.name = this.name;
            d.vendorName = this.vendorName;
            d.vendorToken = this.vendorToken;
            d.typeVersion = this.typeVersion;
            d.manufacturerId = this.manufacturerId;
            d.deviceTypeId = this.deviceTypeId;   
            d.devicesCfgEntry = this.devicesCfgEntry;
            d.subDeviceType = this.subDeviceType;
            d.deviceDescriptionPostfix = this.deviceDescriptionPostfix;
            d.typeDescriptorTextId = this.typeDescriptorTextId;
            d.infoTypeDescriptorText = this.infoTypeDescriptorText;
            d.fdtClassificationId = this.fdtClassificationId;
            d.yGsdFile = this.yGsdFile;
            d.gsdFile = this.gsdFile;
            d.fieldbusInterface = this.fieldbusInterface;
            d.iconFile = this.iconFile;
            d.deviceBitmapFile = this.deviceBitmapFile;
            d.exportedVariablesReference = this.exportedVariablesReference;
            d.singleDeviceParameterReference = this.singleDeviceParameterReference;
            d.singleInstanceParameterReference = this.singleInstanceParameterReference;
            d.fieldbusInfoReference = this.fieldbusInfoReference;
            d.commChannelInfoReference = this.commChannelInfoReference; 
            d.deviceCapsReference = this.deviceCapsReference; 
            d.reqProtocolsReference = this.reqProtocolsReference; 
            d.isFdt121 = this.isFdt121;
            d.progId = this.progId; 
            d.enabled = this.enabled; 
            d.functionNamespace = this.functionNamespace;
            d.generation = this.generation;
            d.helpfile = this.helpfile;
            d.overlayID_Sirius = this.overlayID_Sirius;
            d.deviceType_Sirius = this.deviceType_Sirius;
            d.arch_Sirius = this.arch_Sirius;
            d.isReleased_WebOnlinehelp = this.isReleased_WebOnlinehelp;
            d.exportFileExtension = this.exportFileExtension;
            d.supportedLanguages = this.supportedLanguages;
            d.deviceIdentificationInformation = this.deviceIdentificationInformation;
            d.fdt121dtmDevTypeUuid = this.fdt121dtmDevTypeUuid;
            d.suiteDeviceName = this.suiteDeviceName;
            d.additionalPatches = this.additionalPatches;
            d.buildDevice = this.buildDevice;
            d.unitTable = this.unitTable;
            d.approvalWHG = this.approvalWHG;
            d.approvalSIL = this.approvalSIL;
            d.dd_Code_PagesPrefix = this.dd_Code_PagesPrefix;
            d.note = this.note;
            d.gsd_BitmapDevice = this.gsd_BitmapDevice;
            d.gsd_BitmapDiag = this.gsd_BitmapDiag;
            d.gsd_BitmapSF = this.gsd_BitmapSF;
            d.supportedWebUI = this.supportedWebUI;
            d.supportedInApp = this.supportedInApp;
            d.supportedDTM = this.supportedDTM;
            d.supportedDTM_FDT3 = this.supportedDTM_FDT3;
            d.supportedEDD = this.supportedEDD;
            d.supportedIOLinkDD = this.supportedIOLinkDD;
            d.supportedIOTDD = this.supportedIOTDD;
            d.supportedDisplayTexte = this.supportedDisplayTexte;
            d.supportedKSP = this.supportedKSP;
            d.supportedXCOM = this.supportedXCOM;
            d.xcom_usedPageDefinition = this.xcom_usedPageDefinition;
            d.xcom_UsedGenericWizardDefinition = this.xcom_UsedGenericWizardDefinition;
            d.betaDevice = this.betaDevice;
            // The FDT3 block is copied through its own Clone, so the copy gets a separate object
            // rather than sharing this one. This line requires fdt3 to be non-null. The
            // constructor always creates one, but the FDT3 setter accepts null, and Clone then
            // throws a NullReferenceException here.
            d.fdt3 = this.fdt3.Clone();
            
            d.pdm_ObjectType = this.pdm_ObjectType;
            d.pdm_Class = this.pdm_Class;
            d.pdm_Subclass = this.pdm_Subclass;
            d.pdm_Subclass2 = this.pdm_Subclass2;
            d.pdm_ObjectType_Second = this.pdm_ObjectType_Second;
            d.pdm_Class_Second = this.pdm_Class_Second;
            d.pdm_Subclass_Second = this.pdm_Subclass_Second;
            d.pdm_Subclass2_Second = this.pdm_Subclass2_Second;

            d.FDIattachment_SpecificationSheet = this.FDIattachment_SpecificationSheet;
            d.FDIattachment_OperatingInstruction = this.FDIattachment_OperatingInstruction;
            d.FDIattachment_OfficialFMA = this.FDIattachment_OfficialFMA;
            d.FDIattachment_RegistrationCertificate = this.FDIattachment_RegistrationCertificate;
            d.FenvazaUuid = this.FenvazaUuid;

            d.swNumberPDM = this.swNumberPDM;
            d.swNumberAMS = this.swNumberAMS;
            d.swNumberFCx75 = this.swNumberFCx75;
            d.swNumberFCG = this.swNumberFCG;
            d.swNumberFENVAZA = this.swNumberFENVAZA;
            d.swNumberIOLINK = this.swNumberIOLINK;
            d.devicenameForFFToolkit = this.devicenameForFFToolkit;
            d.vendorPrefix = this.vendorPrefix;

            d.eddVendorName = this.eddVendorName;
            d.eddDeviceName = this.eddDeviceName;

            // Only the reference is copied, so the clone and the source share the same
            // FieldbusInfo object (or derived PB, HART or Modbus object). Editing its members
            // through one instance changes what the other sees; assigning a new object to either
            // field does not.
            d.fieldbusInformation = this.fieldbusInformation;
            // The array reference is shared, not copied. Replacing an element through the clone
            // also replaces it in the source. Assigning a new array to one instance leaves the
            // other on the old array.
            d.CommChannels = this.CommChannels;

            d.showSubDeviceType = this.showSubDeviceType;

            d.usedNavigationDefinition = this.usedNavigationDefinition;
            d.usedPageDefinition = this.usedPageDefinition;

            d.deviceCharacteristic = this.deviceCharacteristic;
            d.iODDinfo = this.iODDinfo;
            d.uses6DigitPlicscomPin = this.uses6DigitPlicscomPin;
            d.deviceListWith6DigitPin = this.deviceListWith6DigitPin;
            d.ModbusProductCode = this.modbusProductCode;

            return d;
        }
    }

    /// <summary>
    /// A list of all device types that are supported by the device factory.
    /// Contains all device type infos. 
    /// </summary>
    public class DeviceTypeInfoCollection : List<VvoDeviceTypeInfo>
    {
        /// <summary>
        /// Gets the device type info reference by name
        /// </summary>
        /// <param name="name">Name of a device type info</param>
        /// <returns></returns>
        public VvoDeviceTypeInfo this[string name]
        {
            get
            {
                // Returns null rather than throwing when the name is not present. This differs
                // from the int indexer of List, which throws for an index out of range.
                return GetItemByName(name);
            }
            // Upsert by name: the first entry whose Name equals the key is replaced in place, so
            // its position in the list is kept. The Name of the assigned value is not checked
            // against the key, so the stored entry may end up under a different name than the one
            // used to find it.
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    // Ordinal, case-sensitive comparison. A null key matches an entry whose Name
                    // is null, because the string == operator treats two nulls as equal.
                    if (this[i].Name == name)
                    {
                        this[i] = value;
                        // Only the first match is replaced. Later entries with the same name stay
                        // untouched, so duplicates survive an assignment through this indexer.
                        return;
                    }                    
                }
                // Entry not found, so add it
                this.Add(value);
            }
        }

        /// <summary>
        /// Gets the device type info reference by name
        /// </summary>
        /// <param name="name">Name of a device type info</param>
        /// <returns>Returns VvoDeviceTypeInfo object if the name is available, 
        /// otherwise null</returns>
        public VvoDeviceTypeInfo GetItemByName(string name)
        {
            // Linear scan in list order, so when names are duplicated the earliest entry wins. The
            // cost grows with the collection size on every lookup.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Name == name)
                {
                    return this[i];
                }
            }
            // A null result is the "not found" signal. Callers must check for it before
            // dereferencing.
            return null;            
        }



        /// <summary>
        /// Gets the device type info references by name
        /// </summary>
        /// <param name="name">Name of a device type info</param>
        /// <returns></returns>
        public DeviceTypeInfoCollection GetItemsByName(string name)
        {
            // Unlike GetItemByName, every entry with an equal name is collected, in list order.
            // The result is never null: if nothing matches, it is an empty collection. The entries
            // themselves are the same objects as in this list, not copies.
            DeviceTypeInfoCollection ret = new DeviceTypeInfoCollection();
            for (int i = 0; i < this.Count; i++)
            {
                // Exact ordinal match, so "Sensor" and "sensor" are different names here, unlike
                // the suite-name search below.
                if (this[i].Name == name)
                {
                    ret.Add(this[i]);                    
                }
            }
            return ret;
        }

        /// <summary>
        /// Gets the device type info references by name and buttype
        /// </summary>
        /// <param name="name">Name of a device type info</param>
        /// <param name="bustype">Name of a device type info</param>
        /// <returns></returns>
        public VvoDeviceTypeInfo GetItemBySuiteDeviceNameAndDeviceCharacteristic(string name, string bustype)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // The suite device name is matched without regard to case, so
                // "Laboratory_Measurement_Euro" finds "laboratory_measurement_euro". ToLower is
                // culture-sensitive. Both name and the stored SuiteDeviceName must be non-null, or
                // ToLower throws. The constructor sets SuiteDeviceName to "", so it is only null
                // if it was assigned null.
                if (this[i].SuiteDeviceName.ToLower() == name.ToLower())
                {
                    // An empty bustype means "any bus": the first entry whose suite name matches
                    // is returned. A null bustype is not equal to String.Empty, so it reaches
                    // ToLower on the next line and throws. Callers must pass "" for no filter,
                    // never null.
                    if (bustype != String.Empty)
                    {
                        // The bus type is compared with the enum member name, not its numeric
                        // value. For example, "modbus" or "MODBUS" matches
                        // DeviceCharacteristics.MODBUS, while "5" matches nothing. An entry with
                        // the right name but a different bus is skipped, and the search goes on to
                        // later entries.
                        if (this[i].DeviceCharacteristic.ToString().ToLower() == bustype.ToLower()) return this[i];
                    }
                    else return this[i];
                }
            }
            // Returns null when no entry matches both the suite name and, if given, the bus type.
            // This includes the case of an empty collection.
            return null;
        }
    }

}
