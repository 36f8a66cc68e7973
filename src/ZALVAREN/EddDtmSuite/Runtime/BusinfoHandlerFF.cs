using System;


namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Foundation Fieldbus handler: the bus description comes from xml\BusInfoFF.xml under the DTM
	/// path.
	/// </summary>
	public class BusinfoHandlerFF : BusinfoHandler
	{
		#region Constructor

		public BusinfoHandlerFF(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo typeInfo, DtmContext context)
			: base(typeInfo, context)
		{
		}

		#endregion
		
		#region Implementation of abstract functions of baseclass

		public override string GetXmlTemplate()
		{
			DtmLibrary.SXmlElement busInformationElement = new DtmLibrary.SXmlElement("BusInformation");
			DtmLibrary.SXmlElement uderDefinedBus = new DtmLibrary.SXmlElement("UserDefinedBus");
			// The file is read on every call; a missing file throws from here.
			System.IO.TextReader rdr = new System.IO.StreamReader(System.IO.Path.Combine(context.DtmPath, "xml\\BusInfoFF.xml"));
			string busInfoFF = rdr.ReadToEnd();
			rdr.Close();
			uderDefinedBus.AddElement(busInfoFF);
			busInformationElement.AddElement(uderDefinedBus);
			return busInformationElement.XML;
		}

		public override void GetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData)
		{
			string[] addresses = deviceData.GetVariable("TargetAddress").ValueStr.Split(new char[] { ',' });
			// addresses can be "(0,247,0)" (PRAD3000, PMV6000), "(0,246,-1)" (MS(X)). Device Manager addes quotation marks e.g. "(0,247,0)"
			string ffAddress;
			// Only the middle part of a three-part TargetAddress is used; e.g. "(0,247,0)" gives
			// 247.
			if (addresses.Length == 3)
			{
				// Expert mode activated manual address allocation. The device manager writes the TargetAddress as string
				// e.g. "(0,247,0)"
				ffAddress = addresses[1];
			}
			else
			{
				// Automatic address allocation. There is no TargetAddress available. But the device doesn't support automatic address allocation
				// But who knows the future
				ffAddress = "247";
			}

			ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlElement busInfoFF = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus");

			if (busInfoFF != null)
			{
				System.Xml.XmlNamespaceManager nmgr = parameterDom.NamespaceManager;
				// The inner element's default namespace is bound to prefix "y" so the XPath
				// queries below can address it.
				ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument.RenameDefaultNamespace(busInfoFF.Element.SelectSingleNode("*"), nmgr, "y");
				// Expected busInfoFF.Element.SelectSingleNode("*") -> BusInfoFF
				System.Xml.XmlElement H1NmaVfd = (System.Xml.XmlElement)busInfoFF.Element.SelectSingleNode("*").SelectSingleNode("y:H1NmaVfd", nmgr);
				// Throws a NullReferenceException if the file holds no H1NmaVfd element.
				H1NmaVfd.SetAttribute("fftypes:nodeId", ffAddress);
				// Set this NodeAddress explicit
				// Predefined address of device remains. This value is stored at an attribute of NMIB/DlmeBasic/DlmeBasicInfo/ThisNode
				System.Xml.XmlElement nodeAdress = (System.Xml.XmlElement)H1NmaVfd.SelectSingleNode("y:NMIB/y:DlmeBasic/y:DlmeBasicInfo/y:ThisNode", nmgr);
				if (nodeAdress != null)
				{
					nodeAdress.SetAttribute("thisNode", ffAddress);
				}
				// Set the device tag of the bus as well. Must match the device tag found in the device as parameter
				// If the user modifies the TagName in DTM he will be addressed a not online device. Recommendation is a switch off and on
				// before connecting again.
				// There is no possibility to set the device tag due to the DTM concept.
				string deviceTag = "";
				// DeviceTag and FF_RB_DeviceID_Text are optional; when missing, an empty string is
				// written.
				object hack = deviceData.GetVariable("DeviceTag");
				if (hack != null) deviceTag = deviceData.GetVariable("DeviceTag").ValueStr;
				System.Xml.XmlElement pdTag = (System.Xml.XmlElement)H1NmaVfd.SelectSingleNode("y:SMIB/y:AddressAssignment/fftypes:PdTag", nmgr);
				if (pdTag != null)
				{
					pdTag.SetAttribute("fdt:tag", deviceTag);
				}
				// Set the ResourceBlockDeviceId (parameter is DeviceId) as well. Must match the DeviceID found in the device as parameter
				string deviceId = "";
				hack = deviceData.GetVariable("FF_RB_DeviceID_Text");
				if (hack != null) deviceId = deviceData.GetVariable("FF_RB_DeviceID_Text").ValueStr;
				System.Xml.XmlElement devId = (System.Xml.XmlElement)H1NmaVfd.SelectSingleNode("y:SMIB/y:AddressAssignment/fftypes:DeviceId", nmgr);
				if (devId != null)
				{
					devId.SetAttribute("devID", deviceId);
				}
			}
		}

		public override bool SetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData, ref string result, ref bool addressChanged)
		{
			bool newValuesFound = true;

			string[] addresses = deviceData.GetVariable("TargetAddress").ValueStr.Split(new char[] { ',' });
			// Without a three-part TargetAddress the old address is taken as 247 and the first and
			// last parts fall back to "(0" and "0)".
			string oldAddress = "247";
			string newAddress = "";
			if (addresses.Length == 3)
			{
				// Expert mode activated manual address allocation. The device manager writes the TargetAddress as string
				// e.g. "(0,247,0)"
				oldAddress = addresses[1];
			}
			else
			{
				// Automatic address allocation. There is no TargetAddress available. But the device doesn't support automatic address allocation
				// But who knows the future
				addresses = new string[] { "(0", "247", "0)" };
			}

			ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlElement busInfoFF = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus");

			if (busInfoFF != null)
			{
				System.Xml.XmlNamespaceManager nmgr = parameterDom.NamespaceManager;
				ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument.RenameDefaultNamespace(busInfoFF.Element.SelectSingleNode("*"), nmgr, "y");
				// Expected busInfoFF.Element.SelectSingleNode("*") -> BusInfoFF
				System.Xml.XmlElement H1NmaVfd = (System.Xml.XmlElement)busInfoFF.Element.SelectSingleNode("*").SelectSingleNode("y:H1NmaVfd", nmgr);

				// The address of the device is stored at an attribute of NMIB/DlmeBasic/DlmeBasicInfo/ThisNode
				System.Xml.XmlElement nodeAdress = (System.Xml.XmlElement)H1NmaVfd.SelectSingleNode("y:NMIB/y:DlmeBasic/y:DlmeBasicInfo/y:ThisNode", nmgr);
				if (nodeAdress != null)
				{
					newAddress = nodeAdress.GetAttribute("thisNode");
				}
			}
			// If the document has no ThisNode element, newAddress stays empty and TargetAddress is
			// left as it is.
			if (newAddress != "" && oldAddress != newAddress)
			{
				// Only the middle part is replaced; e.g. "(0,247,0)" with new node 20 becomes
				// "(0,20,0)".
				deviceData.GetVariable("TargetAddress").ValueStr = addresses[0] + "," + newAddress + "," + addresses[2];
				addressChanged = true;
				newValuesFound = true;
			}
			else
				newValuesFound = false;

			return newValuesFound;
		}
		#endregion
	}
}
