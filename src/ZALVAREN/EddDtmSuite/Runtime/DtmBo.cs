/*
 * Implements the lifecycle of a device DTM (device type manager) under an FDT frame: it creates
 * the device instance, loads its parameter and instance data, sets the user level, builds the
 * communication wrapper and runs frame-invoked functions. The constructor builds the shared
 * DtmContext in the up state. Environment binds the instance to the frame container and loads
 * vendor, text and type-info files. An instance in the existing_created state then loads its
 * stored data and goes to running; any other state goes to new_enabled, and InitNew later picks
 * the device type from XML and goes to running. Config relies on the dictionary, functions and
 * device type set by those steps. Every interface method first checks the current DtmState through
 * FdtMethodCallCheck and returns false or an empty string when the call is not allowed in that
 * state.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Reflection;

using Jigfdt.COMInterop;
using Jigfdt.Fdt100;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using System.Runtime.InteropServices;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public partial class DtmBo : IDtm, IDtmInformation, IFdtEvents, IDtmParameter, IDtmActiveXInformation, IDtmOnlineParameter, IDtmChannel, UCOMIPersist, UCOMIPersistPropertyBag, UCOMIPersistStreamInit, VVO.EddDtmSuite.Runtime.IDtmBo, IDtmOnlineDiagnosis, IDtmDocumentation, IDtmSingleDeviceDataAccess, IDtmSingleInstanceDataAccess, IDtm2, IDtmInformation2, IDtmDiagnosis, IDtmHardwareIdentification
    #region Attributes

    {
        /// <summary>
        /// Instance data of the device. LoadDevData receives it by ref, so Environment or InitNew
        /// can replace the object. After loading it is merged into onlineData.
        /// </summary>
        private InstanceVariables devData = null;
        /// <summary>
        /// Online copy of the instance data. It is refreshed by merging devData once the data has
        /// been loaded or initialised.
        /// </summary>
        private InstanceVariables onlineData = null;
        /// <summary>
        /// Parameter description for context.DeviceTypeId. It stays null until Environment's load
        /// path or InitNew fills it, and both return false if loading yields null.
        /// </summary>
        private Runtime.DeviceDescription.Parameters parList = null;
        /// <summary>
        /// Transaction table loaded for the SubDeviceType, with its content lengths updated from
        /// parList. Config serializes it into the communication wrapper.
        /// </summary>
        private Transactions transactionsList = null;
        /// <summary>
        /// Type infos of the DTM family, read in Environment. InitNew needs them to resolve the
        /// requested device type.
        /// </summary>
        private VvoDeviceTypeInfos deviceInfos = null;
        /// <summary>
        /// Selected device type. It is set from the SubDeviceType variable in Environment's load
        /// path, or from the init XML in InitNew. Config and the scan-and-add function dereference
        /// it.
        /// </summary>
        private VvoDeviceTypeInfo thisDeviceInfo = null;
        private UiClients uiClientList;
        /// <summary>
        /// Shared state for the whole instance. It is created in the constructor and carries the
        /// FdtStates value that each interface method checks first.
        /// </summary>
        private DtmContext context;
        /// <summary>
        /// Created at the end of Environment. Environment's load path and InitNew each declare a
        /// local variable with the same name, so calls inside them go to a DtmMethodsBase object,
        /// not to this field.
        /// </summary>
        private DtmFunctions functions;
        /// <summary>
        /// Created in Environment. Config reads its CurrentLanguage, so Environment has to run
        /// before Config.
        /// </summary>
        private TextProvider dictionary;
        /// <summary>
        /// Created only in Config, when the device type has a protocols reference and the type id
        /// is not "210000". Otherwise it stays null, and Config checks for null before using it.
        /// </summary>
        private NetCommWrapper commServer = null;
        private JobManager jobs;
        private ProgressManager progress;
        /// <summary>
        /// Created in the constructor. Environment disables it and subscribes timerCyclicJobs_Tick.
        /// The comtest function starts it through startTimer.
        /// </summary>
        private System.Windows.Forms.Timer timerCyclicJobs;
        /// <summary>
        /// Config and the scan-and-add function use its CommChannel.
        /// </summary>
        private DtmParametersHandler fdtDtmParameters = null;
        private FdtSingleDeviceParameter singleDeviceParameterHandler = null;
        private AssiData assiData = null;
        /// <summary>
        /// Created in Environment for the frame container and system tag, with onLockChanged
        /// subscribed to its change event.
        /// </summary>
        private FdtLock fdtLock = null;
        private ChannelCollection channels = null;
        private string parentDtmInfoXml;

        /// <summary>
        /// The four wrapper ids are passed to the DtmFunctions constructor in Environment.
        /// </summary>
        private string wrapperProgId { get; set; }
        private string wrapperClassId { get; set; }
        private string wrapperProgIdSmall { get; set; }
        private string wrapperClassIdSmall { get; set; }

        private string classId = "{EBC7C9CD-96F4-3367-B2AC-E947368FD962}";
        private string passwordInputBoxData = "<PasswordInputBox state=\"uninitialized\"/>";

        private bool pollingFast = false;
        private const int fastTimer = 50;

        /// <summary>
        /// Environment dereferences this at its first line, so it must be set before Environment
        /// runs. Its Id becomes context.DtmProgId, and its FamilyName picks the TypeInfo file to
        /// read.
        /// </summary>
        private VendorSpecifics.ProgId compatibleProgId = null;
        private FdtDtmCompare fdtComparer = null;

        private string schemaPath;

        private ChildDtmList childList;

        /// <summary>
        /// When this is non-null in Environment's load path, the instance data is loaded and then
        /// filled from it through ImportXmlV1.
        /// </summary>
        private ImportInstanceDataV1 oldDeviceData = null;
        /// <summary>
        /// Created in Environment with the audit-trail flag from the start options.
        /// </summary>
        private AuditTrail auditTrailManager = null;

        /// <summary>
        /// Replaced by a new application object on each comtest function call.
        /// </summary>
        private ComtestApplication comtest = null;

        private HardwareScan hwScanAction = null;

        /// <summary>
        /// Starts in waitingForRequest.
        /// </summary>
        private PrepareToReleaseCommunicationStates releaseCommState;
        /// <summary>
        /// Holds a placeholder "dummy" element made from a throwaway document, so the field is
        /// never null after construction.
        /// </summary>
        private System.Xml.XmlElement xeDynamicValues;

        private ChannelHandlerCommunication communicationDtmChannel;

        private OpenApplicationRequest openApplicationRequest;

        private bool showDialog = true;

        private bool bCompareRuns;
        private int iCompareResult;
        private bool bDevStatusRuns;
        private int iDevStatusResult;
        private bool timerFunctionActive;

        #endregion Attributes

        #region Creator

        /// <summary>
        /// Builds the context in the up state with a default function-call object and sets the
        /// frame name. It then creates empty collections and managers, and finally registers the
        /// context with the data resource providers.
        /// </summary>
        public DtmBo(string assemblyPath)
        {
            Assembly Asm = Assembly.GetExecutingAssembly();
            Debug.WriteLine("+DtmBo Init");
            Debug.WriteLine("Assembly: " + Asm.FullName);
            Debug.WriteLine("Path: " + Asm.Location);

            context = new DtmContext();
            context.DtmState = FdtTypes.FdtStates.up;
            context.AssemblyPath = assemblyPath;

            context.FunctionCall = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase();

            // Reading the process name is best effort. A failure is only traced and leaves
            // FrameName at its default, so construction still completes.
            try
            {
                Process proc = Process.GetCurrentProcess();
                if (proc != null)
                {
                    string processName = proc.ProcessName;
                    context.FrameName = processName;
                }
                else
                {
                    Trace.WriteLine("Error: Frame Name proc==null");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error: Frame Name " + ex.Message);
            }


            Trace.WriteLine("Frame Name: " + context.FrameName);

            devData = new InstanceVariables(true);
            onlineData = new InstanceVariables(true);
            uiClientList = new UiClients();
            timerCyclicJobs = new Timer();
            jobs = new JobManager();
            releaseCommState = PrepareToReleaseCommunicationStates.waitingForRequest;
            childList = null;
            oldDeviceData = null;
            auditTrailManager = null;
            channels = new ChannelCollection();
            parentDtmInfoXml = "";
            System.Xml.XmlDocument doc = new XmlDocument();
            // An element needs an owner document, so a temporary document is created only to
            // produce it.
            xeDynamicValues = doc.CreateElement("dummy");
            comtest = null;
            hwScanAction = null;
            Debug.WriteLine("-DtmBo Init");
            this.openApplicationRequest = new OpenApplicationRequest();

            // Runs last so the providers receive a context that already has its state, assembly
            // path and frame name.
            DataResourceProviderBase.InitAll4Dtm(context);
        }

        #endregion Creator

        #region Interface

        #region IDtm
        /// <summary>
        /// Moves the instance to configured after the state and user-information schema checks. It
        /// builds the communication wrapper if the device type needs one, hands it the transaction
        /// table, derives the FDT user level and admin flag from the XML, and restores the GUI
        /// label from DeviceName and DeviceTag.
        /// </summary>
        public bool Config(string userInfo)
        {
            Debug.WriteLine("+DtmBo IDtm::Config " + userInfo);

            // methodcall check -------------------------------------------------
            if (FdtMethodCallCheck.CheckFdtState((int)eIDtm.Config, context.DtmState) == false)
            {
                return false;
            }

            if (XmlSchemaCheck.CheckXmlUserInformationSchema(userInfo) == false)
            {
                return false;
            }
            // On the P3 platform, a PB fieldbus device has its unit table forced to "PB" in both
            // the type info and the context type data.
            if (context.Plattform == "P3")
            {
                if (thisDeviceInfo.FieldbusInterface == "PB")
                {
                    // hack fuer Profibus
                    thisDeviceInfo.UnitTable = "PB";
                    context.TypeData.UnitTableSelection = thisDeviceInfo.UnitTable;
                }
            }

            if (context.DeviceTypeId == "260000")// LB3xxxZ
            {
                // Spbesonder  Fall Einfach-DTM
            }

            // For type id "210000" no wrapper is built here, so commServer stays null and the
            // transaction table step below is skipped.
            if (context.DeviceTypeId == "210000")
            {
                // USB -Wrapper muss erzeugt werden
            }
            else if (thisDeviceInfo.ReqProtocolsReference != "") // Fall Sensor mit Kommunikation - Einfach-DTMs haben keine Kommunikations referenz
            {
                // The wrapper takes the current language name, the instance data and the type's
                // channel-info reference. Its comm, password-changed and password-window events
                // are routed to this object. The comm channel receives the server when the channel
                // exists.
                commServer = new NetCommWrapper(context, dictionary.CurrentLanguage.ToString(), devData, thisDeviceInfo.CommChannelInfoReference, dictionary);
                commServer.OnCommEvent += new Runtime.NetCommWrapper.CommEventsDelegate(commServer_OnCommEvent);
                commServer.OnPasswordChanged += new NetCommWrapper.OnPasswordChangedEventsDelegate(this.commServer_OnPasswordChanged);
                commServer.OnOpenPasswordWindowRequest += new NetCommWrapper.OnOpenPasswordWindowRequestDelegate(commServer_OnOpenPasswordWindowRequest);
                if (fdtDtmParameters.CommChannel != null) fdtDtmParameters.CommChannel.SetCommServer(commServer);

            }

            if (commServer != null)
            {
                // Only a non-null, non-empty serialization is sent. An empty transaction list
                // leaves the wrapper's table untouched.
                string data = GenericSerialization.SerializeObjectToString(transactionsList);
                if (data != null && data != "") commServer.SetVvo3TransactionTable(data);
            }

            #region update Context.SpecificFunctionContext.FdtUser and Context.SpecificFunctionContext.FdtUserName

            // Context.SpecificFunctionContext.FdtUser and Context.SpecificFunctionContext.FdtUserName
            context.DtmState = Runtime.FdtInterface.FdtTypes.FdtStates.configured;
            // Observer is the fallback level. It is kept when the user information element or its
            // userLevel attribute is missing, or when the value is not one of the three recognised
            // strings.
            context.FdtUser = Runtime.FdtInterface.FdtTypes.FdtUsers.Observer;

            Runtime.FdtInterface.XML.FdtXmlDocument userInfoXmlDoc = new Runtime.FdtInterface.XML.FdtXmlDocument(userInfo);
            Runtime.FdtInterface.XML.FdtXmlElement userInformationElements = userInfoXmlDoc.SelectSingleElement("x:FDT/x:FDTUserInformation");

            if (userInformationElements != null)
            {
                XmlAttribute attr = userInformationElements.Element.Attributes.GetNamedItem("userLevel") as XmlAttribute;
                if (attr != null)
                {
                    switch (attr.Value)
                    {
                        // Example: userLevel="operator" gives Operator. A value such as "admin"
                        // falls to default and keeps Observer.
                        case "maintenance":
                            context.FdtUser = FdtTypes.FdtUsers.Maintenance;
                            break;
                        case "operator":
                            context.FdtUser = FdtTypes.FdtUsers.Operator;
                            break;
                        case "planningEngineer":
                            context.FdtUser = FdtTypes.FdtUsers.PlanningEngineer;
                            break;
                        default:
                            break;
                    }
                }

                attr = userInformationElements.Element.Attributes.GetNamedItem("administrator") as XmlAttribute;
                if (attr != null)
                {
                    // Only the exact value "1" sets the admin flag. Nothing here ever clears it.
                    if (attr.Value == "1") context.FdtAdminFlag = true;
                }
            }

            // The service-login start option overrides whatever level the XML gave and also sets
            // the DTM service user.
            if (context.SpecificFunctionContext.StartOptions.ServiceLogin == true)
            {
                context.FdtUser = FdtTypes.FdtUsers.PlanningEngineer;
                context.DtmUser = DtmContext.DtmUsers.ServiceEbene1;
            }
            #endregion update Context.SpecificFunctionContext.FdtUser and Context.SpecificFunctionContext.FdtUserName

            // restore ServiceTag Label
            context.SystemGuiLabel = devData.GetVariable("DeviceName").ValueStr + " - " + devData.GetVariable("DeviceTag").ValueStr; ;

            // Raised after the state and user level have been updated.
            functions.SendOnFunctionsChanged();
            Debug.WriteLine("-DtmBo IDtm::Config ");
            return true;

        }

        /// <summary>
        /// Binds the instance to the frame container and system tag. It resolves the ProgId and
        /// family, and loads texts, vendor info, start options and type infos. It then either loads
        /// the stored instance (existing_created to running) or waits for InitNew (new_enabled).
        /// Any missing file or unknown family returns false.
        /// </summary>
        public bool Environment(string systemTag, Jigfdt.Fdt100.IFdtContainer container)
        {
            Debug.WriteLine("DtmBo IDtm::Environment " + systemTag);
            Debug.WriteLine("DtmBo ProgId " + compatibleProgId.Id);

            // methodcall check -------------------------------------------------
            if (FdtMethodCallCheck.CheckFdtState((int)eIDtm.Environment, context.DtmState) == false)
            {
                return false;
            }

            context.DtmSystemTag = systemTag;
            context.SystemGuiLabel = systemTag;
            context.SpecificFunctionContext.FdtContainer = container;
            context.SpecificFunctionContext.FdtContainer = container;

            schemaPath = container.GetXmlSchemaPath();
            Trace.WriteLine("SchemaPath: " + schemaPath);

            // For the placeholder ProgId, the stored SubDeviceType picks the real ProgId, except
            // for the four listed values. If the ProgId XML fails to load, the old ProgId is kept
            // and a message box names the file.
            if (compatibleProgId.Id.ToUpper() == "VEGADTMPLACEHOLDER.DTMMAIN")
            {
                if (devData != null)
                {
                    InstanceVariable subDeviceType = devData.GetVariable("SubDeviceType");
                    if (subDeviceType != null)
                    {
                        if (subDeviceType.ValueStr != "90000"
                            && subDeviceType.ValueStr != "91000"
                            && subDeviceType.ValueStr != "92000"
                            && subDeviceType.ValueStr != "94000"
                            )
                        {
                            try
                            {
                                compatibleProgId = new VendorSpecifics.ProgId(getProgIdForSubDevId(subDeviceType.ValueStr));
                            }
                            catch (VendorSpecifics.LoadXmlException ex)
                            {
                                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("axel_sId_50", ex.FileName));
                            }
                        }
                    }
                }
            }

            // The lock is tied to this container and system tag, and its changes are reported to
            // onLockChanged.
            fdtLock = new FdtLock(container, systemTag);
            fdtLock.OnChanged += new FdtLock.OnChangedEvent(onLockChanged);

            context.DtmProgId = compatibleProgId.Id;
            string family = compatibleProgId.FamilyName;
            // An unknown family is reported through OnError and returns false, before any state
            // change.
            if (family == "")
            {
                context.OnError("Unknown ProgId:" + compatibleProgId?.ToString());
                return false;
            }
            context.DtmFamily = family;

            // Texts come from the language folder under the DTM path. 1033 is the Windows locale
            // id for English (United States).
            dictionary = new TextProvider(context.DtmPath + "\\language");
            dictionary.LoadTextStorage(1033);

            // The vendor file is read as UTF-8. Its ShortName selects the start options and is
            // checked again in InitNew.
            VendorInfo vendor = (VendorInfo)GenericSerialization.ReadObjectFromXml(Path.Combine(context.DtmPath, @"xml\VendorInfo.xml"), Encoding.UTF8, typeof(VendorInfo));
            context.DtmVendor = vendor;

            // Start options are read before the audit trail is built, because the audit trail
            // takes StartOptions.AuditTrail.
            context.SpecificFunctionContext.StartOptions.Read(context.DtmPath, context.DtmVendor.ShortName);

            progress = new ProgressManager(container, systemTag);

            auditTrailManager = new AuditTrail(context, dictionary, context.SpecificFunctionContext.StartOptions.AuditTrail);

            // The type-info file is named after the family, e.g. family "X" reads
            // xml\TypeInfo_X.xml under the DTM path.
            deviceInfos = readTypeInfoXmlFile(family);

            if (deviceInfos == null)
            {
                context.OnError("File not found or invalid:" + context.DtmPath + "\\xml\\" + "TypeInfo_" + family + ".xml");
                return false;
            }

            // The supported languages of each type are limited to what the text provider offers.
            VvoDeviceTypeInfoFunctions.UpdateSupportedLanguages(deviceInfos, dictionary.GetLanguageList());
            ViewSettings viewsettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\" + "ViewSettings.xml");

            // Only an instance in the existing_created state (loaded from the stream or the property bag) has stored data to load. Any other state
            // moves to new_enabled and waits for InitNew.
            if (context.DtmState == FdtTypes.FdtStates.existing_created)
            {
                // An empty or null DeviceTypeId gives an empty parameter set instead of a load.
                if (context.DeviceTypeId != null && context.DeviceTypeId != "")
                    parList = VariableHandling.LoadParameterData(context.DeviceTypeId, context);
                else
                    parList = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters();

                if (parList == null)
                {
                    Debug.WriteLine("DtmBo IDtm::Environment Parameterdatei nicht gefunden");
                    return false;
                }

                // When old-format data exists, LoadDevData is called with true and the old data is
                // imported over the result. Otherwise it is called with false.
                if (oldDeviceData != null)
                {
                    VariableHandling.LoadDevData(parList, true, context, ref devData, dictionary);
                    oldDeviceData.ImportXmlV1(ref devData, context);
                }
                else
                {
                    VariableHandling.LoadDevData(parList, false, context, ref devData, dictionary);
                }

                // The state becomes running before the device type is resolved. From here on, a
                // failure shows up as an exception, not as a false result.
                context.DtmState = FdtTypes.FdtStates.running;

                // The type is taken from the loaded SubDeviceType variable, so the stored data,
                // not the ProgId, decides which type info is used.
                context.DeviceTypeId = devData.GetVariable("SubDeviceType").ValueStr;
                thisDeviceInfo = deviceInfos.GetDeviceType(context.DeviceTypeId);
                context.FunctionNameSpace = thisDeviceInfo.FunctionNamespace;
                context.FunctionCall = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                context.DeviceTypeDescriptionTextId = thisDeviceInfo.TypeDescriptorTextId;
                context.HelpFile = thisDeviceInfo.Helpfile;
                devData.GetVariable("DeviceBmp").ValueStr = functions.DeviceBitmapFile(thisDeviceInfo, new DtmMethodArgument(devData, context, dictionary, 0, parList));
                setContextTypeData(thisDeviceInfo, deviceInfos);
                // A stored value of 1 marks spare electronics. If the variable is missing, the
                // flag is left unchanged.
                InstanceVariable isSpareElectronicsVar = devData.GetVariable("IsSpareElectronics");
                if (isSpareElectronicsVar != null)
                {
                    context.OnlineInfo.IsSpareElectronics = isSpareElectronicsVar.ValueInt == 1;
                }


                // Only in synchronized mode and for data uploaded earlier. Each ChangeCounter
                // variable is set to -1 with status defaultData. The data set is marked as changed in the
                // device, so the first send does not show the wrong password dialog, since the
                // device has no password yet.
                if (context.SpecificFunctionContext.StartOptions.SynchronizedMode == true && devData.UploadState == 1)
                {
                    // in den Einstellungen wurde der Synchronisierte Modus in PACTware eingestellt
                    // es wurde bereits früher am Geraet eine Suchadresse eingestellt. Damit bleibt diese Adresse beim Ankoppeln gültig.
                    // Um einen Fehlversuch mit dem wrong-password Dialog zu überspringen.
                    // Wird das Passwort von diesem Sensor verwendet/abgefragt wird der Counter zurück gesetzt. Das erste Senden geht so immer ohne wrong-password-dialog an den Kunden.
                    foreach (InstanceVariable var in devData.Variables)
                    {
                        // Example: a variable with ID "ChangeCounter1" gets ValueInt -1 and
                        // defaultData status. Variables whose IDs do not start with that prefix
                        // are untouched.
                        if (var.ID.StartsWith("ChangeCounter"))
                        {
                            var.ValueInt = -1;
                            var.Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
                        }
                    }
                    // sonst gibt es beim ankoppeln einen falschen Warndialog, weil die Passwörter nicht übertragen wurden. 
                    // am Gerät existiert zum Lesezeitpunkt noch kein Passwort.
                    devData.ModifiedInDevice = 1;
                    devData.DataSetState = 2;
                }


                // The merge runs after the ChangeCounter reset, so the online copy also holds the
                // reset values.
                onlineData.Merge(devData);

                // Environment just set the label to the system tag. A non-empty tag is therefore
                // replaced by the device type name, while an empty tag keeps the empty label.
                if (context.SystemGuiLabel != "")
                {
                    context.SystemGuiLabel = thisDeviceInfo.Name;
                }



                // InitNew stores the platform in FirmwareVersionConfig, and it is read back here
                // into context.Plattform.
                InstanceVariable plattformVar = devData.GetVariable("FirmwareVersionConfig");
                if (plattformVar != null) context.Plattform = plattformVar.ValueStr;
                functions.UpdateBlockConfig(context, devData, parList);
                functions.ParameterInitCustomization(context, devData, parList);
                // Transactions are loaded for the SubDeviceType and resized against the parameter
                // list before the parameter handler is built.
                transactionsList = VariableHandling.LoadTransactionData(devData.GetVariable("SubDeviceType").ValueStr, context);
                VariableHandling.UpdateTransactionContentLen(transactionsList, parList);

                // Runs only after parList, devData and the transactions are all in place.
                initParametersHandler();
            }
            else
            {
                context.DtmState = FdtTypes.FdtStates.new_enabled;
            }

            // Built in both paths, so GetFunctions can run in new_enabled as well as in running.
            functions = new DtmFunctions(context, devData, wrapperProgId, wrapperClassId, wrapperProgIdSmall, wrapperClassIdSmall);

            DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            context.MyZalvarenLoggedIn = func.GetMyZalvarenLoginState(new Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary, 0, parList)) ;
            // TimerFunctions
            timerCyclicJobs.Enabled = false;
            // The handler is attached, but the timer stays disabled until startTimer is called.
            timerCyclicJobs.Tick += new EventHandler(timerCyclicJobs_Tick);

            Debug.WriteLine("DtmBo IDtm::Environment =>True");
            return true;

        }

        /// <summary>
        /// Returns an empty string if the state check or the operation-phase schema check fails.
        /// Otherwise it returns the function XML built for the current UI clients, and then copies
        /// the parent device type id learned during that build into the context.
        /// </summary>
        public string GetFunctions(string operationState)
        {
            // methodcall check -------------------------------------------------
            if (FdtMethodCallCheck.CheckFdtState((int)eIDtm.GetFunction, context.DtmState) == false)
            {
                return "";
            }

            if (XmlSchemaCheck.CheckXmlOperationPhaseSchema(operationState) == false)
            {
                return "";
            }


            Debug.WriteLine("DtmBo IDtm::GetFunctions");
            string result = functions.GetFunctionsXML(dictionary, this.uiClientList);

            context.ParentDtmId = functions.ParentDeviceTypeId;

            return result;
        }

        /// <summary>
        /// Creates a new instance for the device type in the XML. Needs the new_enabled state and
        /// the type infos loaded by Environment. Ends in running.
        /// </summary>
        public bool InitNew(string deviceType)
        {
            Debug.WriteLine("+DtmBo IDtm::InitNew " + deviceType);

            // methodcall check -------------------------------------------------
            if (FdtMethodCallCheck.CheckFdtState((int)eIDtm.InitNew, context.DtmState) == false)
            {
                return false;
            }

            // Unreadable XML stops the method through either the schema check or a non-empty
            // ParseError.
            FdtXmlDocument typeDoc = new FdtXmlDocument(deviceType);

            if (XmlSchemaCheck.CheckXmlInitSchema(typeDoc) == false)
            {
                return false;
            }

            if (typeDoc.ParseError != "")
            {
                return false;
            }

            // The type is looked up by manufacturer, device type and sub device type. An unknown
            // combination is reported through OnError and returns false.
            FdtXmlElement eleTypes = typeDoc.SelectSingleElement("x:FDT/fdt:DtmDeviceType");

            // get producer (Manufacturer)
            string deviceTypeId = eleTypes.GetAttribute("deviceTypeId");

            string subDeviceType = eleTypes.GetAttribute("subDeviceType");
            string manufacturerId = eleTypes.GetAttribute("manufacturerId");

            thisDeviceInfo = deviceInfos.GetDeviceType(manufacturerId, deviceTypeId, subDeviceType);
            if (thisDeviceInfo == null)
            {
                context.OnError("Device Type not supported:" + manufacturerId + "," + deviceTypeId + "," + subDeviceType);
                return false;
            }

            // If the type has no generation, the platform is set to empty. Otherwise
            // GetPreferenceType gives the preferred generation: "?" keeps the type's own
            // generation. A different value switches to the same-named type of that generation if
            // one exists. Example: a type with generation "P3" and preference "P4" with a P4
            // variant becomes the P4 type, and Plattform becomes "P4".
            if (thisDeviceInfo.Generation != "")
            {
                string detectedGenString = GetPreferenceType(thisDeviceInfo.ProgId);
                string pref = detectedGenString;
                if (pref == "?")
                {
                    context.Plattform = thisDeviceInfo.Generation;
                }
                else
                {
                    if (pref != thisDeviceInfo.Generation)
                    {
                        VvoDeviceTypeInfo newDeviceInfo = deviceInfos.GetDeviceTypeForGeneration(thisDeviceInfo.Name, pref);
                        if (newDeviceInfo != null) thisDeviceInfo = newDeviceInfo;

                        if (thisDeviceInfo == null)
                        {
                            context.OnError("Device Type not supported:" + manufacturerId + "," + deviceTypeId + "," + subDeviceType + pref);
                            return false;
                        }
                    }
                    context.Plattform = thisDeviceInfo.Generation;
                }
            }
            else
            {
                context.Plattform = "";
            }

            // The description postfix becomes the device type id. It is used for the parameter
            // load below and written into SubDeviceType.
            context.DeviceTypeId = thisDeviceInfo.DeviceDescriptionPostfix;
            context.FunctionNameSpace = thisDeviceInfo.FunctionNamespace;
            context.DeviceTypeDescriptionTextId = thisDeviceInfo.TypeDescriptorTextId;
            context.HelpFile = thisDeviceInfo.Helpfile;
            context.FunctionCall = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            setContextTypeData(thisDeviceInfo, deviceInfos);

            // As in Environment, a non-empty label is replaced by the device type name.
            if (context.SystemGuiLabel != "")
            {
                context.SystemGuiLabel = thisDeviceInfo.Name;
            }

            #region Param listen

            parList = VariableHandling.LoadParameterData(context.DeviceTypeId, context);
            if (parList == null)
            {
                return false;
            }
            #endregion

            // New instances are always created from the parameter description with the true flag,
            // and UploadState 0 marks that nothing has been read from the device yet.
            VariableHandling.LoadDevData(parList, true, context, ref devData, dictionary);
            devData.UploadState = 0; // kein upload

            // Storing the type id here lets a later Environment load resolve the same type info
            // from SubDeviceType.
            devData.GetVariable("SubDeviceType").ValueStr = context.DeviceTypeId;
            devData.GetVariable("DeviceBmp").ValueStr = ((DtmMethodsBase)context.FunctionCall).DeviceBitmapFile(thisDeviceInfo, new DtmMethodArgument(devData, context, dictionary, 0, parList));
            devData.GetVariable("DtmVersionCreation").ValueStr = context.DtmVersion;
            // Only for the vendor short name checked here is DeviceName set to the type name.
            if (context.DtmVendor.ShortName == "ZALVAREN")
            {
                // ensures correct name during export !?
                devData.GetVariable("DeviceName").ValueStr = thisDeviceInfo.Name;
            }

            InstanceVariable var = devData.GetVariable("FirmwareVersionConfig");
            if (var != null)
            {
                var.ValueStr = context.Plattform;
            }

            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // Namespace-specific defaults are applied before the transactions are loaded, so they
            // act on the fresh instance data.
            functions.SetDefaultConfiguration(context, devData, parList, dictionary);
            
            transactionsList = VariableHandling.LoadTransactionData(devData.GetVariable("SubDeviceType").ValueStr, context);
            VariableHandling.UpdateTransactionContentLen(transactionsList, parList);

            initParametersHandler();

           

            // For PB devices the bus master configuration comes from the type's fieldbus
            // information. If that part is empty, an initial one is built from the type id, sub
            // type and generation.
            if (thisDeviceInfo.FieldbusInterface == "PB" && thisDeviceInfo.fieldbusInformation != null)
            {
                devData.GetVariable("PbBusmasterConfiguration").ValueStr = (thisDeviceInfo.fieldbusInformation as FieldbusInfoPB).BusMasterConfigurationPart;
                if (devData.GetVariable("PbBusmasterConfiguration").ValueStr == "") devData.GetVariable("PbBusmasterConfiguration").ValueStr = (thisDeviceInfo.fieldbusInformation as FieldbusInfoPB).BuildInitialBusMasterConfigurationPart(thisDeviceInfo.DeviceTypeId, thisDeviceInfo.SubDeviceType, thisDeviceInfo.Generation);
            }

            // Configure required default values
            var args = new DtmMethodArgument(devData, context, dictionary);
            // Special defaults run last, after the bus configuration and the parameter handler
            // exist.
            functions.SetSpecialDefaultValues(args, thisDeviceInfo);

            onlineData.Merge(devData);

            // Running is set only after all loading has succeeded. Any earlier return false leaves
            // the instance in new_enabled.
            context.DtmState = FdtTypes.FdtStates.running;

            Debug.WriteLine("-DtmBo IDtm::InitNew ");
            return true;
        }

        /// <summary>
        /// Runs the frame-invoked function named in the XML. An unknown function id returns false
        /// without raising a finish event. A handled id returns true, and its actual outcome is
        /// reported through OnInvokedFunctionFinished, unless the function completes
        /// asynchronously.
        /// </summary>
        public bool InvokeFunctionRequest(string invokeId, string functionCall)
        {
            bool releaseEvent = true;
            bool result = true;

            // methodcall check -------------------------------------------------
            if (FdtMethodCallCheck.CheckFdtState((int)eIDtm.InvokeFunctionRequest, context.DtmState) == false)
            {
                return false;
            }

            if (XmlSchemaCheck.CheckXmlFunctionCallSchema(functionCall) == false)
            {
                return false;
            }

            uint functionID = (uint)DtmFunctions.GetFunctionIdFromXML(functionCall);
            switch (functionID)
            {
                case (uint)Runtime.FdtInterface.DtmFunctions.FunctionID.zalvarenParameterDump:
                    {
                        viewParameterAsXml();
                        break;
                    }
                case (uint)Runtime.FdtInterface.DtmFunctions.FunctionID.zalvarenScanAndAdd: // -> async as sensor scan
                    {
                        // Scan-and-add uses the first comm channel of the type and passes the
                        // invoke id in the request tag. If the request starts, the finish event is
                        // left to the asynchronous scan. If it does not start, false is reported
                        // at once.
                        string channelReference = thisDeviceInfo.CommChannels[0].ChannelReference;
                        if (fdtDtmParameters.CommChannel.StartDtmScanAddRequest(channelReference, "ScanAddByInvokedFunction:"+ invokeId, "", false) == true)
                        {
                            releaseEvent = false;
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    }
                case (uint)ZALVAREN.EddDtmSuite.Runtime.FdtInterface.DtmFunctions.FunctionID.zalvarenComtest:
                    {
                        // Each call creates a new comtest application and starts the cyclic timer.
                        comtest = new ComtestApplication(context, thisDeviceInfo);
                        comtest.StartApplication();

                        startTimer();
                        break;
                    }
                // Generates a SIL setup document for a prepared test data set. It seeds the
                // commissioning work-in-progress data and the continue-test flag, sets bit 32 in
                // that data, and lets the setup assistant read it back. It then writes the
                // document to the viewer and saves a backup parameter set as XML.
                case (uint)DtmFunctions.FunctionID.vetaTestFunc:
                    {
                        DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary, 0, parList);

                        
                        // Navigation pages, tree, event labels and event enums are loaded for the
                        // current device type, because the documentation setup needs all of them.
                        Runtime.DeviceDescription.Pages navigationPages = VariableHandling.LoadNavigationPages(argument.Context.DeviceTypeId, argument.Context);
                        Runtime.DeviceDescription.Treenodes navigationStructure = VariableHandling.LoadNavigationNodesTree(argument.Context.DeviceTypeId, argument.Context);
                        Runtime.DeviceDocumentation.Documentation doc = new Runtime.DeviceDocumentation.Documentation();
                        Runtime.DeviceDescription.EventListLabels eventTextList = VariableHandling.LoadEventListLabels(argument.Context);
                        SelectionLists eventListSelectionTable = VariableHandling.LoadEventListEnums(argument.Context);
                        string filename = Path.Combine(argument.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath, "test.pdf");
                        argument.Variables.GetVariable("WorkInProgressCommissioning_Data").ValueStr = "000100000022C3FFFFFFFFFFFFFFFFFFFFFFFFFF";
                        argument.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt = 1;

                        byte[] byteData = ByteArray.HexToBytes(argument.Variables.GetVariable("WorkInProgressCommissioning_Data").ValueStr);
                        ByteArray data = new ByteArray(byteData);
                        data.SetBit(32, true);
                        argument.Variables.GetVariable("WorkInProgressCommissioning_Data").ValueStr = data.StringValue;
                        new PulsP4Functions().SetupAssistReadWorkInProgressData(argument, "");

                        doc.SetEnvironmentDeviceDocumentation(argument.Variables, argument.ParameterList, transactionsList, argument.Context, argument.Dictionary, navigationPages, navigationStructure, eventTextList, eventListSelectionTable, false, PictureGeneration.SensorDocumentation.PictureGenerator, PrintSelection.Default, null, null );
                        doc.GenerateSilSetupDocumentation(argument);
                        // The stream is disposed once the viewer has received it.
                        using (Stream fileContent = doc.WriteDocumenationToStream())
                        {
                            string importPath = argument.Context.ToolsDataViewerImportPath;

                            bool docu = RunViewAndPrint.StartViewerAndSaveDocument(fileContent, argument.Context.ViewerPath, filename,importPath);
                            // A failed viewer start only shows an info box. The backup below still
                            // runs.
                            if (!docu)
                            {
                                argument.Context.SpecificFunctionContext.FdtInfoBox("Printing DTM failed");
                            }
                        }

                        InstanceVariables backupContent = DtmMethodsBase.CreateBackupParameterset(devData, argument);
                        GenericSerialization.SaveObjectAsXml(backupContent, @"c:\test\backup.xml");
                        break;
                    }
                default:
                    {
                        return false;

                    }
            }
            // Functions that finish synchronously report here. Scan-and-add skips this when its
            // request was started.
            if (releaseEvent)
            {
                // do this, because there are problems on some environments
                // when OnInvokedFunctionFinished gets called from another thread
                try
                {
                    // A failure inside the frame's event handler is only logged, so the method
                    // still returns true.
                    context.SpecificFunctionContext.DtmEvents.OnInvokedFunctionFinished(invokeId, result);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("+DtmBo ->DtmEvents.OnInvokedFunctionFinished Error:" + ex.Message);
                }

            }
            return true;
        }

        /// <summary>
        /// After the state check, the instance moves to destroyed, and later calls are judged
        /// against that state.
        /// </summary>
        public bool PrepareToDelete()
        {
            // methodcall check -------------------------------------------------
            if (FdtMethodCallCheck.CheckFdtState((int)eIDtm.PrepareToDelete, context.DtmState) == false)
            {
                return false;
            }

            context.DtmState = Runtime.FdtInterface.FdtTypes.FdtStates.destroyed;
            return true;
        }

        #endregion IDtm

        #endregion Interface
    }

}
