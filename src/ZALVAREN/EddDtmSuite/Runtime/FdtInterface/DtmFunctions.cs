/*
 * Builds the table of FDT function entries for one DTM instance and turns it into the DTMFunctions
 * XML that the frame requests. The constructor creates one DtmFunction per FunctionID slot and
 * gives each its fixed name, label key, flags and COM ids. GetFunctionsXML chooses a list builder
 * by context.DeviceTypeId. The builders set Enabled flags from the context (user role,
 * communication, DTM state, open UI clients) and write the entries through standardFunctionXml or
 * functionXml. The finished string is parsed so that labels starting with "$" can be replaced by
 * dictionary text. parentDeviceTypeId is shared by two of the builders: it is looked up while it
 * still holds uint.MaxValue and is then kept. GetFunctionIdFromXML reads the functionId from an
 * incoming function-call XML.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Runtime.InteropServices;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Windows.Forms;


namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface
{
/// <summary>
/// Zusammenstellung der Funktionen in der Simulation
/// </summary>
   [ComVisible(false)]
   public class DtmFunctions
   {
	/// <summary>
	/// Hardware codes of a MET function block (variable FbType), as the adjustment pictures tell them apart.
	/// </summary>
	public enum FbHardwareCodes { HC_RSS, HC_RPT, HC_T0, HC_3CHIP, HC_SOLITEL1, HC_OCTAVA10, HC_EFLOW }

	/// <summary>
	/// Sensor ids of a MET function block (variable FbSensorType).
	/// </summary>
	public enum FbSensorIds { SI_AD_GAIN, SI_PIEZO, SI_CL_PLICS_DSP200, SI_UR_200, SI_VR_PHASE, SI_CL_FMCW_52X, SI_VR030U_CONNECTOR, SI_VR130_RAW_PHASE, SI_CL_FMCW_ASTERIX, SI_CP_SOLITEL }

	/// <summary>
	/// The numeric values are written as functionId into the XML and are also the indices into
	/// funcs. none = 36 is both the array length and the "no function" marker, so a new id must be
	/// placed below none and none raised to match.
	/// </summary>
	public enum FunctionID
	{
	   fdtOfflineParameterize = 1,
	   fdtAdjustSetValue = 2,
	   fdtAssetManagement = 3,
	   fdtAuditTrail = 4,
	   fdtConfiguration = 5,
	   fdtDiagnosis = 6,
	   fdtForce = 7,
	   fdtManagement = 8,
	   fdtObserve = 9,
	   fdtOfflineCompare = 10,
	   fdtOnlineCompare = 11,
	   fdtOnlineParameterize = 12,
	   fdtIdentify = 13,
	   fdtCalibration = 14,
	   fdtMainOperation = 15,
	   fdtNetworkManagement = 16,
	   zalvarenDeviceUpdate = 17,    // Firmware
	   zalvarenVvoPassword = 18,     // Paßwort EDD
	   zalvarenAbout = 19,           // Versionsanzeige
	   zalvarenServiceLogin = 20,
	   zalvarenChildAddress = 21,    // Childadresseingabe
	   zalvarenChangeSlaveAddress = 22, // Adressänderung
	   zalvarenHwExchange = 23,      // Hardwaretauschhelfer
	   zalvarenComtest = 24,         // Kommunikatoinstest in Laborparametrierung
	   zalvarenParameterDump = 25,   // ParameterDump
	   zalvarenScanAndAdd = 26,      // ScanAndAdd laut DTS683
	   vetaTestFunc = 27,        // Test
	   zalvarenChangeDeviceAddress = 28, // Short und Long TAG Adressänderung
	   zalvarenCommissioningAssistant = 29, // Staterassistent
	   zalvarenChildAddressNet = 30,  // Childadresseingabe im Netzwerkbetrieb
	   zalvarenBlePin = 31,	// PIN Code für Bluetooth vergeben
	   zalvarenAddNote = 32,	// Notiz hinzufügen
	   zalvarenPasswordLogin = 33,	// Anmeldung Systempasswort
	   zalvarenDeviceUpdateApl = 34, // Firmware -> APL
	   zalvarenPasswordPsk = 35, // OPC-UA PSK

	   none = 36
	}

	/// <summary>
	/// Indexed by (int)FunctionID. Slot 0 is created but no FunctionID maps to it, and
	/// GetFunctionForId never returns it.
	/// </summary>
	private DtmFunction[] funcs;
	private DtmContext context;
	private InstanceVariables devData;

	/// <summary>
	/// uint.MaxValue means "not looked up yet". getDeviceFunctionsXML and
	/// getPlaceholderDtmFunctionsXML fill it, and every later call reuses the stored value.
	/// </summary>
	private uint parentDeviceTypeId = uint.MaxValue;
	public string ParentDeviceTypeId
	{
		get
		{
			// Empty until a builder has stored a parent type. For example, a stored 160765 is
			// returned as "160765".
			if (parentDeviceTypeId == uint.MaxValue) return "";
			else return parentDeviceTypeId.ToString();
		}
	}

	// Kontruktor
	public DtmFunctions(DtmContext context, InstanceVariables devData, string wrapperProgId, string wrapperClassId,
						string wrapperProgIdSmall, string wrapperClassIdSmall) // Wrapper muss im Context eingetragen sein
	{
		this.context = context;
		this.devData = devData;

		if (context != null)
			System.Diagnostics.Debug.WriteLine("Frame = " + context.FrameName, "DtmFunctions");
		else
			System.Diagnostics.Debug.WriteLine("Frame = context=NULL", "DtmFunctions");

		// A length of (int)none = 36 gives slots 0 to 35, one for every FunctionID below none.
		funcs = new DtmFunction[(int)DtmFunctions.FunctionID.none];  // Array zur Aufnahme

		// Erzeugung der Funktionen
		for (int i = 0; i < funcs.Length; i++)
			funcs[i] = new DtmFunction();

		// Every entry first gets the wrapper COM ids. functionXml reports hasGUI="1" whenever
		// ProgId is non-empty, so an entry without its own GUI must reset ProgId to "", as the
		// Comtest, ParameterDump, ScanAndAdd and test entries do below.
		foreach (DtmFunction func in funcs)
		{
			func.ProgId = wrapperProgId;
			func.ClassId = wrapperClassId;
		}

		// Only the properties assigned below differ per entry. Any property that is not assigned
		// keeps the value DtmFunction gives it.
		DtmFunction func1 = funcs[(int)FunctionID.fdtOfflineParameterize];
		func1.Id = FunctionID.fdtOfflineParameterize;
		func1.Visible = true;
		func1.Resizable = true;
		func1.Printable = true;
		func1.Name = "OfflineParameterize";
		func1.LabelId = "deva_sId_209";  // "Offline Bedienung"		

		DtmFunction func12 = funcs[(int)FunctionID.fdtOnlineParameterize];
		func12.Id = FunctionID.fdtOnlineParameterize;
		func12.Visible = true;
		func12.Resizable = true;
		func12.Printable = true;
		func12.Name = "OnlineParameterize";
		func12.LabelId = "11061";  // "Online Bedienung" id="11061"

		DtmFunction func9 = funcs[(int)FunctionID.fdtObserve];
		func9.Id = FunctionID.fdtObserve;
		func9.Visible = true;
		func9.Resizable = true;
		func9.Printable = true;
		func9.Name = "Observe";
		func9.LabelId = "2001";  // "Beobachtung"

		DtmFunction func6 = funcs[(int)FunctionID.fdtDiagnosis];
		func6.Id = FunctionID.fdtDiagnosis;
		func6.Visible = true;
		func6.Resizable = true;
		func6.Printable = true;
		func6.Name = "Diagnosis";
		func6.LabelId = "100";  // "Diagnose"

		DtmFunction func5 = funcs[(int)FunctionID.fdtConfiguration];
		func5.Id = FunctionID.fdtConfiguration;
		func5.Visible = true;
		func5.Resizable = true;
		func5.Printable = false;
		func5.Name = "Configuration";
		func5.LabelId = "5000";			// "Offline Konfiguration"

		DtmFunction func17 = funcs[(int)FunctionID.zalvarenDeviceUpdate];
		func17.Id = FunctionID.zalvarenDeviceUpdate;
		func17.Visible = true;
		func17.Resizable = true;
		func17.Printable = false;
		func17.Name = "FirmwareUpdate";
		func17.LabelId = "2180"; // "Neue Firmware speichern"

		// Has the same Name and LabelId as the DeviceUpdate entry. Every builder picks exactly one
		// of the two through P3Functions.IsApl, so both never appear in the same list.
		DtmFunction func34 = funcs[(int)FunctionID.zalvarenDeviceUpdateApl];
		func34.Id = FunctionID.zalvarenDeviceUpdateApl;
		func34.Visible = true;
		func34.Resizable = true;
		func34.Printable = false;
		func34.Name = "FirmwareUpdate";
		func34.LabelId = "2180"; // "Neue Firmware speichern"

		DtmFunction func15 = funcs[(int)FunctionID.fdtMainOperation];
		func15.Id = FunctionID.fdtMainOperation;
		func15.Visible = true;
		func15.Resizable = true;
		func15.Printable = false;
		func15.Name = "MainOperation";
		func15.LabelId = "devb_sId_120217_150458"; // "Hauptbedienung"

		DtmFunction func21 = funcs[(int)FunctionID.zalvarenChildAddress];
		func21.Id = FunctionID.zalvarenChildAddress;
		func21.Visible = true;
		func21.Resizable = true;
		func21.Printable = false;
		func21.Name = "EditChildDTMAddress";
		func21.LabelId = "deva_sId_210";    // Childidadresseingabe
		// Its own ProgId and ClassId replace the wrapper ids, so this entry's GUI is opened from a
		// separate COM class.
		func21.ProgId = "ZalvarenChildAddress.ChildAddress";
		func21.ClassId = "43E88DC2-0384-4C86-BFB1-FD099847C49C";

		// Keeps the wrapper COM ids. getCommFunctionsXML is the builder that writes it.
		DtmFunction func30 = funcs[(int)FunctionID.zalvarenChildAddressNet];	// Childadresseingabe im Netzwerkbetrieb
		func30.Id = FunctionID.zalvarenChildAddressNet;
		func30.Visible = true;
		func30.Resizable = true;
		func30.Printable = false;
		func30.Name = "EditChildDTMAddress";
		func30.LabelId = "deva_sId_210";    // Childidadresseingabe

		DtmFunction func22 = funcs[(int)FunctionID.zalvarenChangeSlaveAddress];
		func22.Id = FunctionID.zalvarenChangeSlaveAddress;
		func22.Name = "ChangeAddress";
		func22.Resizable = true;
		func22.Printable = false;
		func22.LabelId = "10113";		// "Adresse ändern"

		DtmFunction func28 = funcs[(int)FunctionID.zalvarenChangeDeviceAddress];
		func28.Id = FunctionID.zalvarenChangeDeviceAddress;
		func28.Name = "ChangeDeviceAddress";
		func28.Resizable = true;
		func28.Printable = false;
		// With an empty LabelId, functionXml writes the Label property instead of a "$" key, so no
		// dictionary lookup happens for this entry.
		func28.LabelId = "";				// "Adresse ändern im Netzwerk"


		DtmFunction func19 = funcs[(int)FunctionID.zalvarenAbout];
		func19.Id = FunctionID.zalvarenAbout;
		func19.Name = "About";
		func19.Resizable = true;
		func19.Printable = false;
		func19.LabelId = "191";		// "Versionsanzeige"

		DtmFunction func18 = funcs[(int)FunctionID.zalvarenVvoPassword];  // EDD-Passwort
		func18.Id = FunctionID.zalvarenVvoPassword;
		func18.Name = "AccessProtection";
		func18.Resizable = true;
		func18.LabelId = "30091";    // Zugangsschutz

		DtmFunction func23 = funcs[(int)FunctionID.zalvarenHwExchange];   // Hardwaretauschhelfer
		func23.Id = FunctionID.zalvarenHwExchange;
		func23.Name = "HardwareExchange";
		func23.Resizable = true;
		func23.Printable = false;
		func23.LabelId = "deva_sId_297";		// Hardwaretausch

		DtmFunction func20 = funcs[(int)FunctionID.zalvarenServiceLogin];  // Serviceanmeldung
		func20.Id = FunctionID.zalvarenServiceLogin;
		// Uses the second pair of wrapper ids passed to the constructor in place of the standard
		// wrapper ids.
		func20.ProgId = wrapperProgIdSmall;
		func20.ClassId = wrapperClassIdSmall;

        // These three entries get only an Id here. Name, label and flags are left as DtmFunction
        // initialises them.
        DtmFunction funcBdt = funcs[(int)FunctionID.zalvarenBlePin];
		funcBdt.Id = FunctionID.zalvarenBlePin;   // PIN für Bluetooth vergeben 
        DtmFunction funcPsk = funcs[(int)FunctionID.zalvarenPasswordPsk];
        funcPsk.Id = FunctionID.zalvarenPasswordPsk;   // PSK für OPC-UA vergeben 
        DtmFunction funcPasswd = funcs[(int)FunctionID.zalvarenPasswordLogin];
		funcPasswd.Id = FunctionID.zalvarenPasswordLogin; // System.Password Anmelden

		DtmFunction funcNote = funcs[(int)FunctionID.zalvarenAddNote];  // Notizen aufnehmen
		funcNote.Id = FunctionID.zalvarenAddNote;
		funcNote.Resizable = true;
		funcNote.Printable = false;
		funcNote.Name = "Notes";
		funcNote.LabelId = "devc_sId_151127_121605";


		DtmFunction func29 = funcs[(int)FunctionID.zalvarenCommissioningAssistant]; // Inbetriebnahmeassisten gemäß PROFIBUS PA
		func29.Id = FunctionID.zalvarenCommissioningAssistant;
		func29.Name = "SetupAssistant";
		func29.Resizable = true;
		func29.Printable = false;
		func29.LabelId = "deva_sId_214";		// Inbetriebnahmeassistent

		DtmFunction func24 = funcs[(int)FunctionID.zalvarenComtest];
		func24.Id = FunctionID.zalvarenComtest;
		func24.Name = "Laborparameter";
		// Only Label is set, not LabelId. functionXml therefore writes the literal text, and the
		// "$" translation in GetFunctionsXML leaves it unchanged.
		func24.Label= "Laborparameter";
		// Comtest is a program of its own that InvokeFunctionRequest starts: no ActiveX GUI.
		func24.ProgId = "";
		func24.ClassId = "";

		DtmFunction func25 = funcs[(int)FunctionID.zalvarenParameterDump];
		func25.Id = FunctionID.zalvarenParameterDump;
		func25.Name = "Debug Parameteranzeige";
		func25.Label= "Debug Parameteranzeige";
		func25.ProgId = "";
		func25.ClassId = "";

		DtmFunction func26 = funcs[(int)FunctionID.zalvarenScanAndAdd];
		func26.Id = FunctionID.zalvarenScanAndAdd;
		func26.Name = "ScanAndAdd";
		func26.Label= "Gerätesuche";
		// functionXml prefers a non-empty LabelId, so the written label is "$deva_sId_211", which
		// gets translated. The Label text above is not used for the XML.
		func26.LabelId = "deva_sId_211";	
		func26.ProgId = "";
		func26.ClassId = "";

		DtmFunction func27 = funcs[(int)FunctionID.vetaTestFunc];
		func27.Id = FunctionID.vetaTestFunc;
		func27.Name = "Debug Test";
		// In debug mode, the builders replace this label with "Debug Test " followed by
		// context.Plattform before writing the entry.
		func27.Label= "Debug Test";
		func27.ProgId = "";
		func27.ClassId = "";
	}


	/// <summary>
	/// Returns null for ids outside 1 to 35. For example, 12 yields the OnlineParameterize entry,
	/// while 0 or 36 yields null.
	/// </summary>
	public DtmFunction GetFunctionForId(int id)   // Funktion zu einer ID suchen
	{
	  // Wenn es die Funktion in den vorhandenen Funktionen schon gibt, wird dieser Eintrag genutzt
		if (id > 0 && id < (int)FunctionID.none)
		{
			// An entry whose Id equals none is treated as not present.
			if (funcs[id].Id != FunctionID.none)
			{
				return funcs[id];
			}
		}
		return null;
	}


   // ------ Interface nach aussen --------
   /// <summary>
   /// Bestimmt die FDT-Function-ID im FDT-Function-XML
   /// </summary>
   /// <param name="xmlDoc">FDT-Function-XML</param>
   /// <returns>die FunctionID, im Fehlerfall "0"</returns>
   public static int GetFunctionIdFromXML(string xmlDoc)
   {
	   // xmlDoc-Struktur
	   // <?xml  version="1.0"?>
	   // <x:FDT className = "FDTFunctionCall">
	   // <x:FDTFunctionCall func:functionId = "2">
	   // <func:ApplicationParameter />
	   // </x:FDTFunctionCall>
	   // </x:FDT>
	   int functionId = 0;
	   try
	   {
		   // The schema check runs before any parsing. A document that fails it returns 0 without
		   // being parsed.
		   bool schemaCorrect = XmlSchemaCheck.CheckXmlFunctionCallSchema(xmlDoc);
		   if (!schemaCorrect)
		   {
			   Debug.WriteLine("GetFunctionIdFromXML: falsches XML Schema", "DtmFunctions");
			   return 0;
		   }

		   FdtXmlDocument callXML = new FdtXmlDocument(xmlDoc);

		   if (callXML.Document.DocumentElement != null)
		   { 
			   // Example: func:functionId="2" yields 2. A missing or non-numeric attribute makes
			   // int.Parse throw, and the catch below turns that into 0.
			   functionId = int.Parse(callXML.SelectSingleElement("x:FDT/x:FDTFunctionCall").GetAttribute("func:functionId"));
			}


	   }
	   catch (Exception ex)
	   {
		   // Every failure ends in the same result 0, so callers can only tell "no valid id" apart
		   // from a real id, because FunctionID values start at 1.
		   Debug.WriteLine("GetFunctionIdFromXML Error: " + ex.Message, "DtmFunction");
	   }

	   return functionId;
   }


   // FDT Function Events an das Tool senden
   public void SendOnFunctionsChanged()
   {
	   // No event is sent while the DTM is going offline. Exceptions thrown by the frame's event
	   // call are logged and swallowed, so the caller never sees them.
	   if (context.DtmState != FdtTypes.FdtStates.going_offline)   // Das Problem muss im FdtTool gelöst werden 20.11.2014
	   {
		   try
		   {
			   context.SpecificFunctionContext.DtmEvents.OnFunctionChanged(context.DtmSystemTag);
		   }
		   catch (Exception ex)
		   {
			   Debug.WriteLine("+MainView ->DtmEvents.OnFunctionChanged Error:" + ex.Message);
		   }
	   }
   }


   // Xml-String der Funktionen liefern
   public string GetFunctionsXML(TextProvider dictionary, UiClients uiClientList)
   {
	   // Spare-electronics flag. It only affects the default branch of the defaultFunctionId
	   // choice below.
	   bool ioSync = context.OnlineInfo.IsSpareElectronics;

		// Device function namespace
	   DtmMethodsBase funcClass = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
	   // The dictionary is passed through so that funcClass can evaluate MainOperationVisible with
	   // the texts of this instance.
	   DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
        
      // The document is assembled as a plain string and parsed only once the translation step
      // needs it.
      string xmlDoc = "<?xml version=\"1.0\"?>";   // Document header
	  xmlDoc += "<FDT xmlns=\"x-schema:DTMFunctionsSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:appId=\"x-schema:FDTApplicationIdSchema.xml\"";
      if (context.Fdt121Frame)  // Nur bei FDT 1.2.1 im WP7 sind die Attribute zu defaultFunctionId vorhanden
      {
         // When main operation is visible, the default is MainOperation (15) if no UI client is
         // open or one of the open clients is MainOperation. Otherwise it is 12 when communication
         // is possible, else 1. Example: one open client with AppId 17 and communication possible
         // gives defaultFunctionId="12".
         if (funcClass.MainOperationVisible(arg))
		 {
			bool haveCpUiClient = false;
			foreach (uiClient curUiClient in uiClientList)
			{
				if (int.Parse(curUiClient.AppId) == (int)DtmFunctions.FunctionID.fdtMainOperation)
				{
					haveCpUiClient = true;
					break;
				}
			}

			if (uiClientList.Count == 0 || haveCpUiClient)
		        xmlDoc += string.Format(" defaultFunctionId=\"{0}\"", (int)DtmFunctions.FunctionID.fdtMainOperation);
			else
			{
				if (context.CommunicationPossible)
		           xmlDoc += string.Format(" defaultFunctionId=\"{0}\"", (int)DtmFunctions.FunctionID.fdtOnlineParameterize);
			    else
		           xmlDoc += string.Format(" defaultFunctionId=\"{0}\"", (int)DtmFunctions.FunctionID.fdtOfflineParameterize);
			}
		 }
		else
		 {
			// Without main operation, the device type decides. 210000, 240000 and 260000 get no
			// default at all. 160765 and 160766 get 12 or 1. The 9x000 types get 23 only when
			// communication is possible and no attribute otherwise. All other types get 23 when
			// spare electronics, communication and hardware-exchange support all hold, else 12 or
			// 1.
			switch (context.DeviceTypeId)
		    {
			   case "210000":
			   case "240000":
			   case "260000":
			      break;
			   case "160765":
			   case "160766":
				  if (context.CommunicationPossible)
			         xmlDoc += string.Format(" defaultFunctionId=\"{0}\"", (int)DtmFunctions.FunctionID.fdtOnlineParameterize);
			      else
			         xmlDoc += string.Format(" defaultFunctionId=\"{0}\"", (int)DtmFunctions.FunctionID.fdtOfflineParameterize);
				   break;
			   case "90000":
			   case "91000":
			   case "92000":
			   case "94000":
				   if (context.CommunicationPossible)
			         xmlDoc += string.Format(" defaultFunctionId=\"{0}\"", (int)DtmFunctions.FunctionID.zalvarenHwExchange);
				   break;
			   default:
				   if ((ioSync) && context.CommunicationPossible && funcClass.HardwareExchangeSupported(context))
			         xmlDoc += string.Format(" defaultFunctionId=\"{0}\"", (int)DtmFunctions.FunctionID.zalvarenHwExchange);
				   else
				   {
						if (context.CommunicationPossible)
					    xmlDoc += string.Format(" defaultFunctionId=\"{0}\"", (int)DtmFunctions.FunctionID.fdtOnlineParameterize);
						else
					    xmlDoc += string.Format(" defaultFunctionId=\"{0}\"", (int)DtmFunctions.FunctionID.fdtOfflineParameterize);
				   }
				   break;
			}
		 }
      }
		
       // Closes the FDT start tag. This must happen after the optional defaultFunctionId attribute
       // has been appended.
       xmlDoc += ">";

	   xmlDoc += "<Functions label=\"Functions\" fdt:name=\"functions\" help=\"\">";

		// Uses the same device-type groups as the switch above, so both switches must be changed
		// together when a type moves between groups.
		switch (context.DeviceTypeId)
		{
		   case "210000":
		   case "240000":
		   case "260000":
				xmlDoc += getCommFunctionsXML();
				break;
		   case "90000":
		   case "91000":
		   case "92000":
		   case "94000":
				xmlDoc += getPlaceholderDtmFunctionsXML(uiClientList);
				break;
			case "160765":
			case "160766":
				xmlDoc += getPlicscomDtmFunctionsXML(uiClientList);
				break;
			default:
				xmlDoc  += getDeviceFunctionsXML(uiClientList);
				break;
		}
		xmlDoc += "</Functions>";
		xmlDoc += "</FDT>";


	   // Übersetzung der Functions und der Functions-Namen vornehmen
	   FdtXmlDocument doc = new FdtXmlDocument(xmlDoc);

	   // Übersetzung für Functions
	   foreach (FdtXmlElement funcElement in doc.SelectSingleElement("x:FDT").SelectElements("//x:Function"))
	   {
		   string label = funcElement.GetAttribute("label");

		   // A leading "$" marks a dictionary key, and the text after it is looked up. For
		   // example, "$2180" becomes dictionary.Text("2180"). Labels without "$", such as the
		   // literal debug labels, are kept as they are.
		   if (label.StartsWith("$"))
		   {
			   funcElement.SetAttribute("label", dictionary.Text(label.Substring(1)));
		   }
	   }

	   // Übersetzung zu Functions-Name
	   foreach (FdtXmlElement funcName in doc.SelectSingleElement("x:FDT").SelectElements("//x:Functions"))
	   {
		   string label = funcName.GetAttribute("label");

		   if (label.StartsWith("$"))
		   {
			   funcName.SetAttribute("label", dictionary.Text(label.Substring(1)));
		   }
		}


		// Returns the re-serialised document, so the output contains the translated labels and no
		// longer the raw string built above.
		return doc.Document.OuterXml;
	}


   // Funktionsliste für Kommunikator
   private string getDeviceFunctionsXML(UiClients uiClientList)
   {
		// Device function namespace
		DtmMethodsBase funcClass = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
		bool ioSync = context.OnlineInfo.IsSpareElectronics;

	   // pActive covers only the Observer role. proPerations covers Operator or Observer. service
	   // covers Maintenance. These three flags gate most of the Enabled values below.
	   bool pActive = context.FdtUser == FdtTypes.FdtUsers.Observer;
	   bool proPerations = (context.FdtUser == FdtTypes.FdtUsers.Operator) || (context.FdtUser == FdtTypes.FdtUsers.Observer);
	   bool service = context.FdtUser == FdtTypes.FdtUsers.Maintenance;
	   bool uiRequested = uiClientList.Count > 0;

	   bool firmwareUpdateActivated = false;
	   bool modeChangeOnlineActivated = false;
		bool commAssActivated = false;
		bool haveCpUiClient = false;

	   // The loop stops at the first client whose AppId matches one of the four ids, so at most
	   // one flag is set. For example, open clients [17, 23] set only firmwareUpdateActivated.
	   foreach (uiClient curUiClient in uiClientList)
	   {
		   if (int.Parse(curUiClient.AppId) == (int)DtmFunctions.FunctionID.zalvarenDeviceUpdate)
		   {
			   firmwareUpdateActivated = true;
			   break;
		   }
		   else if (int.Parse(curUiClient.AppId) == (int)DtmFunctions.FunctionID.zalvarenHwExchange)
		   {
			   modeChangeOnlineActivated = true;
			   break;
		   }
		   else if (int.Parse(curUiClient.AppId) == (int)DtmFunctions.FunctionID.zalvarenCommissioningAssistant)
		   {
			   commAssActivated = true;
			   break;
		   }
			else if (int.Parse(curUiClient.AppId) == (int)DtmFunctions.FunctionID.fdtMainOperation)
		   {
			   haveCpUiClient = true;
			   break;
		   }
		}

		// Offline- Onlinebedienung
		if (context.Plattform == "?")   // Fehlerbehebung solange der Wert aus dem Showmodus nicht ausgewertet wird
		{
			funcs[(int)DtmFunctions.FunctionID.fdtOfflineParameterize].Enabled = false;
			funcs[(int)DtmFunctions.FunctionID.fdtOnlineParameterize].Enabled = false;
			funcs[(int)DtmFunctions.FunctionID.fdtObserve].Enabled = false;
			funcs[(int)DtmFunctions.FunctionID.fdtDiagnosis].Enabled = false;
		}
		else
		{
			// Example: communication is possible, synchronized mode is active and no blocking UI
			// is open. Then Offline evaluates to false and Online to true, so only one of the two
			// parameterizations is enabled.
			funcs[(int)DtmFunctions.FunctionID.fdtOfflineParameterize].Enabled = (!context.CommunicationPossible || !context.SynchronizedModeActive) &&
																			!firmwareUpdateActivated && !modeChangeOnlineActivated && !pActive && !commAssActivated;

			funcs[(int)DtmFunctions.FunctionID.fdtOnlineParameterize].Enabled = context.CommunicationPossible && !firmwareUpdateActivated && !modeChangeOnlineActivated &&
																		!pActive && !commAssActivated;
			funcs[(int)DtmFunctions.FunctionID.fdtObserve].Enabled = context.CommunicationPossible && !firmwareUpdateActivated && !modeChangeOnlineActivated;
			funcs[(int)DtmFunctions.FunctionID.fdtDiagnosis].Enabled = context.CommunicationPossible && !firmwareUpdateActivated && !modeChangeOnlineActivated;
		}

	   // Nur bei gültigem Status können die Funktionen angezeigt werden, bei FDT-2 stören diese Funktionen, da der Status derzeit noch falsch gesetzt wird bei sesamen
	   string xmlDoc = "";

	   // Offline is always listed. Online, Diagnosis and Observe are added only in the four
	   // connected or connecting states, and for the three types in the inner switch Observe is
	   // left out.
	   xmlDoc += standardFunctionXml(funcs[(int)DtmFunctions.FunctionID.fdtOfflineParameterize]);
	   FdtTypes.FdtStates state = context.DtmState;
	   switch (state)
	   {
		   case FdtTypes.FdtStates.configured:
		   case FdtTypes.FdtStates.online:
		   case FdtTypes.FdtStates.communication_set:
		   case FdtTypes.FdtStates.going_offline:
               xmlDoc += standardFunctionXml(funcs[(int)DtmFunctions.FunctionID.fdtOnlineParameterize]);
               xmlDoc += standardFunctionXml(funcs[(int)DtmFunctions.FunctionID.fdtDiagnosis]);
				switch (context.DeviceTypeId)
				{
					case "170621":
					case "160761":
					case "160762":
						// Diese DTMs kämen auch mit der Funktion Beobachtung zurecht, sie kann nur nicht aufgerufen
						// werden weil im GUI kein Mehrfachaufruf von Functions möglich ist. 
						// Am PC jedoch weisen einige Added Gui die falsche Größe auf -> Abgleichdialog zu klein
						break;
					default:
						xmlDoc += standardFunctionXml(funcs[(int)DtmFunctions.FunctionID.fdtObserve]);
						break;
				}
				break;
		}

		// Configuration needs a role other than Operator and Observer, and no firmware,
		// hardware-exchange or commissioning UI open.
		bool enabled = !firmwareUpdateActivated && !modeChangeOnlineActivated && !proPerations && !commAssActivated;

	   funcs[(int)DtmFunctions.FunctionID.fdtConfiguration].Enabled = enabled;
	   // Scan and add additionally requires the Maintenance role and an available connection.
	   funcs[(int)DtmFunctions.FunctionID.zalvarenScanAndAdd].Enabled = !firmwareUpdateActivated && !modeChangeOnlineActivated &&
																					  service && context.CommunicationPossible;
	   funcs[(int)DtmFunctions.FunctionID.zalvarenVvoPassword].Enabled = !firmwareUpdateActivated && !modeChangeOnlineActivated &&
																						!proPerations && context.CommunicationPossible;

	   funcs[(int)DtmFunctions.FunctionID.zalvarenChangeSlaveAddress].Enabled = !firmwareUpdateActivated && !modeChangeOnlineActivated &&
																						 !proPerations && context.CommunicationPossible;


	   funcs[(int)DtmFunctions.FunctionID.zalvarenAbout].Enabled = !firmwareUpdateActivated;

		// Configuration's Enabled flag is set in every case, but the entry itself is written only
		// when funcClass reports the config page as visible.
		if (funcClass.ConfigPageVisible(context))
		   xmlDoc += standardFunctionXml(funcs[(int)DtmFunctions.FunctionID.fdtConfiguration]);

		// The update entry is recomputed on every call, so the later code that can only clear the
		// flag starts from a fresh value. The SIL and gateway checks must stay after this
		// assignment.
		if (P3Functions.IsApl(context.DeviceTypeId))
			funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdateApl].Enabled = context.CommunicationPossible && !proPerations && !uiRequested;
		else
			funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdate].Enabled = context.CommunicationPossible && !proPerations && !uiRequested;

		// PA_121 Im DTM für PA_121 für 18.03.2015 kein Firmwareupdate, weil nicht freigegeben
		if ((context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391") && ((int)context.DtmUser < 1))
		{
			// For these two types, and only when DtmUser is below 1, an ApprovalSil value of 1
			// turns the non-APL update off.
			if (devData.GetVariable("ApprovalSil").ValueInt == 1)   // SIL Modus aktiviert wird
				funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdate].Enabled = false;
		}


		// Firmware-Update Deaktivierung bei Childs im Netzwerk
		Debug.WriteLine("GetParentDtmDeviceTypeId " + parentDeviceTypeId.ToString());
		// The lookup runs only while the field holds uint.MaxValue. Whatever parentTypeId comes
		// back is stored, even if it is MaxValue again, in which case the next call repeats the
		// lookup.
		if (parentDeviceTypeId == uint.MaxValue)  // ParentDtmDeviceTypeId nur einmal im Leben ermitteln
		{
			string parentDtmSystemTag = ParentDtm.GetParentDtmSystemTag(context);

			uint gatewayTypeId, parentTypeId;
			string parentInstanceId;

			bool result = ParentDtm.GetParentDtmDeviceTypeId(context, parentDtmSystemTag, out gatewayTypeId, out parentTypeId, out parentInstanceId);
			this.parentDeviceTypeId = parentTypeId;
		}
		// Firmwareupdate auch für PLICSGW deaktivieren 
		if ((parentDeviceTypeId == 160765u) || (parentDeviceTypeId == 160766u))
		{
			// Nur Puls/Plics TRAC/P4x sind in der Lage ein 1-Slave Gateway 
			if ((!P3Functions.IsPuls4x(context.DeviceTypeId)) && (!P3Functions.IsTrac(context.DeviceTypeId)))
			{
				funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdate].Enabled = false;
			}
		}

		// Created without a dictionary. It is used only for the visibility and HART checks below.
		DtmMethodArgument mArg = new DtmMethodArgument(devData, context, null);

		if (P3Functions.IsApl(context.DeviceTypeId))
			xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdateApl]);
		else
			xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdate]);


	   if (funcClass.MainOperationVisible(mArg))
	   {
		   // Main operation stays enabled when no UI client is open, or when the open client is
		   // main operation itself.
		   funcs[(int)DtmFunctions.FunctionID.fdtMainOperation].Enabled = !uiRequested || haveCpUiClient;
           xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.fdtMainOperation]);
	   }

	   // Nur Maß verändernde Geräte habe eine Childadresse
	   funcs[(int)DtmFunctions.FunctionID.zalvarenChildAddress].Enabled = !proPerations && !firmwareUpdateActivated && !modeChangeOnlineActivated;

	   ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(context.DeviceTypeId);

	   // The Met6xx measuring type always gets the child address entry. For other types, the type
	   // must be in the list, and type 160820 gets it only if it communicates via HART.
	   if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)  // Alle Messtypen mit einer Childadresse als Ausnahme
	   {
		   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenChildAddress]);
	   }
	   else
	   {
		   switch (context.DeviceTypeId)
		   {
			   case "160624":
			   case "160625":
			   case "160693":
			   case "160391":
			   case "160763":
			   case "170611":
			   case "170621":
			   case "170620":
			   case "170610":
			   case "162160":
			   case "162360":
			   case "162860":
				   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenChildAddress]);
				   break;
			   case "160820":
				   DisFunctions c = new DisFunctions();
				   if (c.IsDeviceWithHartCommunication(mArg))  // HART überprüfen -> Childadresse verwendet Hart-Befehlen
					   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenChildAddress]);
				   break;
		   }
	   }

		// Normalerweise wird alles über die Zwischenklassen freigegeben, nur für solche, wo die Geräteklassen keine Zwischenklassen benutzen
	   switch (context.DeviceTypeId)
	    {
		    case "160624":
		    case "160625":
		    case "160693":
		    case "160391":
		    case "170620":
		    case "170610":
		    case "160761":
		    case "160762":
		    case "160763":
		    case "160770":
		    case "162160":
		    case "162360":
		    case "162860":
			    xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenChangeSlaveAddress]);
			    break;

		    case "160820":
			    DisFunctions c = new DisFunctions();
			    if (c.IsDeviceWithHartCommunication(mArg))  // HART überprüfen -> Adressänderung verwendet Hart-Befehlen
			        xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenChangeSlaveAddress]);
			    break;
	    }

	   if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
	   {
		   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenScanAndAdd]);
	   }
	   else
	   {
		   switch (context.DeviceTypeId)
		   {
			   case "160624":
			   case "160625":
			   case "160693":
			   case "160391":
			   case "160662":
			   case "170611":
			   case "170621":
			   case "170620":
			   case "170610":
			   case "160761":
			   case "160762":
			   case "160763":
			   case "160770":
			   case "162160":
			   case "162360":
			   case "162860":
				   // Parameterdarstellungen
				   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenScanAndAdd]);
				   break;

			   case "160820":
				   DisFunctions c = new DisFunctions();
				   if (c.IsDeviceWithHartCommunication(mArg))  // HART überprüfen -> ScanAndAdd verwendet Hart-Befehlen
					   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenScanAndAdd]);
				   break;
		   }
	   }


		// Für Gerätedaten iManager aufrufbar
		switch (context.DeviceTypeId)
	   {
		   case "160662":
		   case "160761":
		   case "160762":
			   if (context.CommunicationPossible)
				   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenVvoPassword]);
			   break;
		}

	   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenAbout]);

        // Kein Hardwaretausch bei Benutzung eines Communicators
		if ((parentDeviceTypeId == 160765u) || 
			(parentDeviceTypeId == 160766u) || 
			(parentDeviceTypeId == 160763u))
	   {
		   funcs[(int)DtmFunctions.FunctionID.zalvarenHwExchange].Enabled = false;
	   }
	   else
	   {
		   if (funcClass.HardwareExchangeSupported(context))
		   {
			   funcs[(int)DtmFunctions.FunctionID.zalvarenHwExchange].Enabled = context.CommunicationPossible &&
					   !firmwareUpdateActivated && !uiRequested && !proPerations;

			   // Auf die Aktivierung im lock-Zustand reagieren, Message ist nur in der langen zu lesen
			   funcs[(int)DtmFunctions.FunctionID.zalvarenHwExchange].Enabled = funcs[(int)DtmFunctions.FunctionID.zalvarenHwExchange].Enabled && context.DeviceUnLocked;

			   // Hardwaretausch für Sensoren nur im Onlinemode verfügbar
			   switch (subDev.MeasType)
			   {
				   case ZalvarenSubDeviceId.MeasuringTypes.point:
				   case ZalvarenSubDeviceId.MeasuringTypes.cap:  // für '150' mist es sensor device. 
					   // Point and cap types are skipped only when their DeviceTypeNo is "150".
					   // Every other measuring type gets the entry.
					   if (subDev.DeviceTypeNo != "150")
						   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenHwExchange]);
					   break;
				   default:
					   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenHwExchange]);
					   break;
			   }
		   }
	   }

	   // In debug start mode, a nested Functions group with the key "$30090" is appended. The
	   // group-label loop in GetFunctionsXML translates it.
	   if (context.SpecificFunctionContext.StartOptions.Debug > 0)
	   {
		   DtmFunction func27 = funcs[(int)FunctionID.vetaTestFunc];
		   func27.Label = "Debug Test " + context.Plattform;

		   xmlDoc += "<Functions label=\"$30090\" fdt:name=\"Functions\" help=\"\">";

		   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenParameterDump]);
		   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.vetaTestFunc]);
		   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenComtest]);

		   xmlDoc += "</Functions>";
	   }

	   return xmlDoc;
   }


   // Funktionsliste für Kommunikationsklassen
   private string getCommFunctionsXML()
   {
       string xmlDoc = "";
       // The Offline entry is listed as not printable. The change is stored on the shared entry,
       // so it also holds for later calls.
       funcs[(int)DtmFunctions.FunctionID.fdtOfflineParameterize].Printable = false;
       xmlDoc += standardFunctionXml(funcs[(int)DtmFunctions.FunctionID.fdtOfflineParameterize]);

       // For the 210000, 240000 and 260000 types, only the network child-address entry is listed,
       // not the plain child-address entry.
       xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenChildAddressNet]);
       funcs[(int)DtmFunctions.FunctionID.zalvarenScanAndAdd].Enabled = context.CommunicationPossible;
       xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenScanAndAdd]);
       xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenAbout]); // Ist für imanager-Experten wichtig

       return xmlDoc;
   }


    // Funktionen für Plicscom
	private string getPlicscomDtmFunctionsXML(UiClients uiClientList)
	{
	   string xmlDoc = "";

	   bool proPerations = (context.FdtUser == FdtTypes.FdtUsers.Operator) || (context.FdtUser == FdtTypes.FdtUsers.Observer);
	   bool uiRequested = uiClientList.Count > 0;


	   FdtTypes.FdtStates state = context.DtmState; 
	   // Exactly one parameterization is listed: Online in the connected states and Offline
	   // otherwise. Their Enabled values are not recomputed in this method.
	   switch (state)
	   {
		   case FdtTypes.FdtStates.configured:
		   case FdtTypes.FdtStates.online:
		   case FdtTypes.FdtStates.communication_set:
		   case FdtTypes.FdtStates.going_offline:
               xmlDoc += standardFunctionXml(funcs[(int)DtmFunctions.FunctionID.fdtOnlineParameterize]);
               break;
		   default:
			    xmlDoc += standardFunctionXml(funcs[(int)DtmFunctions.FunctionID.fdtOfflineParameterize]);
				break;
	   }

	   // Scan and add depends only on communication here, with no role check.
	   funcs[(int)DtmFunctions.FunctionID.zalvarenScanAndAdd].Enabled = context.CommunicationPossible;
	   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenScanAndAdd]);
	   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenAbout]);

	   if (P3Functions.IsApl(context.DeviceTypeId))
	   {
		   funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdateApl].Enabled = context.CommunicationPossible && !proPerations && !uiRequested;
		   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdateApl]);
	   }
	   else
	   {
		   funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdate].Enabled = context.CommunicationPossible && !proPerations && !uiRequested;
		   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdate]);
	   }

		return xmlDoc;
	}


   // Funktionen für AhumUsbDtm und AhumNetDtm
   private string getPlaceholderDtmFunctionsXML(UiClients uiClientList)
   {
	   // Device function namespace
	   DtmMethodsBase funcClass = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
	   bool ioSync = context.OnlineInfo.IsSpareElectronics;

	   bool pActive = context.FdtUser == FdtTypes.FdtUsers.Observer;
	   bool proPerations = (context.FdtUser == FdtTypes.FdtUsers.Operator) || (context.FdtUser == FdtTypes.FdtUsers.Observer);
	   bool service = context.FdtUser == FdtTypes.FdtUsers.Maintenance;
	   bool uiRequested = uiClientList.Count > 0;

       Debug.WriteLine("GetParentDtmDeviceTypeId " + parentDeviceTypeId.ToString());
	   // Same cached parent lookup as in getDeviceFunctionsXML. Whichever of the two builders runs
	   // first fills the field.
	   if (parentDeviceTypeId == uint.MaxValue)  // ParentDtmDeviceTypeId nur einmal im Leben ermitteln
	   {
		   string parentDtmSystemTag = ParentDtm.GetParentDtmSystemTag(context);

		   uint gatewayTypeId, parentTypeId;
		   string parentInstanceId;

		   bool result = ParentDtm.GetParentDtmDeviceTypeId(context, parentDtmSystemTag, out gatewayTypeId, out parentTypeId, out parentInstanceId);
		   this.parentDeviceTypeId = parentTypeId;
	   }

		string xmlDoc = "";

       xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenAbout]);


	   if (P3Functions.IsApl(context.DeviceTypeId))
	   {
		   funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdateApl].Enabled = context.CommunicationPossible && !proPerations && !uiRequested;
		   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdateApl]);
	   }
	   else
	   {
		   funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdate].Enabled = context.CommunicationPossible && !proPerations && !uiRequested;
		   // Below these two parent types, the non-APL update is disabled but still written to the
		   // list.
		   if ((parentDeviceTypeId == 160765u) || (parentDeviceTypeId == 160766u))
		   {
			   funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdate].Enabled = false;
		   }
		   xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenDeviceUpdate]);
	   }


		// Hardwaretausch
		if (funcClass.HardwareExchangeSupported(context))
        {
			funcs[(int)DtmFunctions.FunctionID.zalvarenHwExchange].Enabled = context.CommunicationPossible && !uiRequested && !proPerations;
			// Under a gateway parent the flag is cleared after the lock check, yet the entry is
			// still written, unlike in getDeviceFunctionsXML.
			funcs[(int)DtmFunctions.FunctionID.zalvarenHwExchange].Enabled = funcs[(int)DtmFunctions.FunctionID.zalvarenHwExchange].Enabled && context.DeviceUnLocked;
			if ((parentDeviceTypeId == 160765u) || (parentDeviceTypeId == 160766u))
			{
				funcs[(int)DtmFunctions.FunctionID.zalvarenHwExchange].Enabled = false;
			}

			xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenHwExchange]);
        }


		if (context.SpecificFunctionContext.StartOptions.Debug > 0)
		{
			DtmFunction func27 = funcs[(int)FunctionID.vetaTestFunc];
			func27.Label = "Debug Test " + context.Plattform;
	   
			xmlDoc += "<Functions label=\"$30090\" fdt:name=\"Functions\" help=\"\">";

			xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenParameterDump]);
			xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.vetaTestFunc]);
			xmlDoc += functionXml(funcs[(int)DtmFunctions.FunctionID.zalvarenComtest]);

			xmlDoc += "</Functions>";
		}

		return xmlDoc;
   }




   // Standordfunktion
   private string standardFunctionXml(DtmFunction func)
   {
	   // s1 holds resizable, s2 enabled and s3 printable, each as "0" or "1".
	   string s1 = "0";
	   string s2 = "0";
	   string s3 = "0";

	   if (func.Resizable)
		   s1 = "1";

	   if (func.Printable)
		   s3 = "1";

	   if (func.Enabled)
		   s2 = "1";

	   // Standard functions carry no label attribute, so the "$" translation, which only selects
	   // Function and Functions elements, never touches them.
	   string xmlDoc = "<StandardFunction fdt:name=\"" + func.Name + "\" help=\"" + "" + "\" resizableStandardFunction=\"" + s1 + "\" functionId=\"" + ((int)func.Id).ToString() +
					   "\" printableStandardFunction=\"" + s3 + "\">";

		// <Status toggle = "" checked = "" enabled = "" hidden = "" separator = "" />
	   xmlDoc += "<Status toggle=\"0\" checked=\"0\" enabled=\"" + s2 + "\" hidden=\"0\" separator=\"0\"/>";

	   // Enum ToString writes the member name, so applicationId holds the name while functionId
	   // holds the number. For example, Id 12 gives functionId="12" and
	   // applicationId="fdtOnlineParameterize".
	   xmlDoc += "<appId:ApplicationId applicationId=\"" + func.Id.ToString() + "\"/>";

	   xmlDoc += "</StandardFunction>";

	   return xmlDoc;
   }


   private string functionXml(DtmFunction func)
   {
	   string s1 = "0";
	   string s2 = "0";
	   string s3 = "0";
	   string s4 = "0";
	   string label;

	   if (func.Resizable)
		   s1 = "1";

	   if (func.Printable)
		   s3 = "1";

	   // hasGUI is derived only from whether ProgId is empty. ClassId has no effect on it.
	   if (func.ProgId != "")
		   s2 = "1";

	   if (func.Enabled)
		   s4 = "1";

	   // A non-empty LabelId wins over Label. For example, the About entry becomes label="$191",
	   // which GetFunctionsXML later replaces with dictionary text.
	   if (func.LabelId != "")
	   {
		   label = "$" + func.LabelId;
	   }
	   else
	   {
		   label = func.Label;
	   }


	   // <Function label = "" fdt:name = "" help = "" resizable = "" functionId = "" hasGUI = "" printable = "">
	   string xmlDoc = "<Function label=\"" + label + "\" fdt:name=\"" + func.Name + "\" help=\"" + "" + "\" resizable=\"" + s1 + "\""  +
					 " functionId=\"" + ((int)func.Id).ToString() + "\" hasGUI=\"" + s2 + "\" printable=\"" + s3 +  "\">";

	   // <Status toggle = "" checked = "" enabled = "" hidden = "" separator = "" />
	   xmlDoc += "<Status toggle=\"0\" checked=\"0\" enabled=\"" + s4 + "\" hidden=\"0\" separator=\"0\"/>";
	   xmlDoc += "</Function>";

	   return xmlDoc;
   }
}
}
