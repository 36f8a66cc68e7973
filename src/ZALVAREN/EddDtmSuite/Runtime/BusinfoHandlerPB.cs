using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// PROFIBUS handler: maps busAddress to TargetAddress and busMasterConfigurationPart to
	/// PbBusmasterConfiguration.
	/// </summary>
	public class BusinfoHandlerPB : BusinfoHandler
	{
		#region Constructor

		public BusinfoHandlerPB(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo typeInfo, DtmContext context)
			: base(typeInfo, context)
		{
		}

		#endregion
		
		#region Implementation of abstract functions of baseclass

		public override string GetXmlTemplate()
		{
			DtmLibrary.SXmlElement busInformationElement = new DtmLibrary.SXmlElement("BusInformation");
			busInformationElement.AddElement("<MasterSlaveBus busAddress=\"0\" busMasterConfigurationPart=\"\"/>");
			return busInformationElement.XML;
		}

		public override void GetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData)
		{
			ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlElement masterSlaveBus = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:MasterSlaveBus");
			masterSlaveBus.SetAttribute("busAddress", deviceData.GetVariable("TargetAddress").ValueStr);
			masterSlaveBus.SetAttribute("busMasterConfigurationPart", deviceData.GetVariable("PbBusmasterConfiguration").ValueStr);
		}

		public override bool SetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData, ref string result, ref bool addressChanged)
		{
			bool newValuesFound = true;

			string newTargetAddress = deviceData.GetVariable("TargetAddress").ValueStr;

			ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlElement masterSlaveBus = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:MasterSlaveBus");
			string newAddress = masterSlaveBus.GetAttribute("busAddress");
			string newBMCP = masterSlaveBus.GetAttribute("busMasterConfigurationPart");

			// The address comparison sets newValuesFound first; the configuration check below can
			// only raise it back to true.
			if (newTargetAddress != newAddress)
			{
				deviceData.GetVariable("TargetAddress").ValueStr = newAddress;
				addressChanged = true;
				newValuesFound = true;
			}
			else
				newValuesFound = false;

			// An incoherent configuration leaves the stored value unchanged and reports the reason
			// in result, but the return value still reflects the address check.
			if (deviceData.GetVariable("PbBusmasterConfiguration").ValueStr != newBMCP)
			{
				if (checkBMCP(deviceData, ref newBMCP, ref result))
				{
					deviceData.GetVariable("PbBusmasterConfiguration").ValueStr = newBMCP;
					newValuesFound = true; 
				}
			}

			return newValuesFound;
		}

		#endregion

		#region Additional Helper Functions

		public string GetBMCP()
		{
			// Throws a NullReferenceException if the fieldbus information is not FieldbusInfoPB.
			return ((typeInfo.fieldbusInformation as ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.FieldbusInfoPB).BusMasterConfigurationPart);
		}

		/// <summary>
		/// Checks if the value in newBMCP is coherent in its length fields.
		/// If so, the module part is rebuilt from the configuration data of the modules.
		/// </summary>
		/// <param name="deviceData">data container of the device</param>
		/// <param name="newBMCP">PBMCP of the input field, replaced by the rebuilt value</param>
		/// <param name="result">error text if the value is not coherent</param>
		/// <returns>true if a rebuilt value was assigned to newBMCP</returns>
		private bool checkBMCP(
			Variables.InstanceVariables deviceData, ref string newBMCP, ref string result)
		{
			string PbmcpBits = "";

			// The module bytes are taken from the device type's module definitions, not from the
			// input value.
			foreach (DeviceDescription.PbModule module in (typeInfo.fieldbusInformation as ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.FieldbusInfoPB).modules)
			{
				PbmcpBits += module.ConfigurationData;
			}

			bool createdOk = false;
			string newPbmcp = newBMCP;
			int pbmcpLength = newPbmcp.Length;
			// Shorter than 20 hex characters is rejected before any length field is read.
			if (pbmcpLength < 20)
			{
				result = "busMasterConfigurationPart: incorrect length " + newPbmcp;
				return createdOk;
			}

			// The first 4 hex characters give the total length in bytes, so the string must be
			// exactly twice that; e.g. "0014" means 20 bytes and 40 characters.
			int pbmcpTotalLenght = int.Parse(newPbmcp.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
			if (pbmcpTotalLenght * 2 != pbmcpLength)
			{
				result = "busMasterConfigurationPart: incorrect length " + newPbmcp;
				return createdOk;
			}

			// Throws if the input is shorter than 36 characters or these characters are not hex,
			// since only 20 characters are guaranteed here.
			int paramLength = int.Parse(newPbmcp.Substring(32, 4), System.Globalization.NumberStyles.HexNumber);

			// E.g. paramLength 3 gives firstModuleIndex 32 + 6 = 38.
			int firstModuleIndex = 32 + paramLength * 2; // index in hex. Firstmodule is index 32. Inclusive next 4 bytes defining number of bytes of parameters
			if (pbmcpLength < firstModuleIndex + 4) // at least 4 hex letters containing the length of the parameters of the first module.
			{
				result = "busMasterConfigurationPart: incorrect length " + newPbmcp;
				return createdOk;
			}

			int paramLength2 = int.Parse(newPbmcp.Substring(firstModuleIndex, 4), System.Globalization.NumberStyles.HexNumber); //length of parameter bytes in first module

			// Everything between the total length field and the module block is kept, including
			// the parameter block.
			string first31 = newPbmcp.Substring(4, firstModuleIndex - 4);
			if (pbmcpLength < firstModuleIndex + paramLength2 * 2)
			{
				result = "busMasterConfigurationPart: incorrect length " + newPbmcp;
				return createdOk;
			}
			// The input's own module block is dropped; what follows it is kept as the tail.
			string to31 = newPbmcp.Substring(firstModuleIndex + paramLength2 * 2);

			// Insert length Field for Modulebits and count length of Modulebits
			PbmcpBits = first31 + string.Format("{0:X4}", PbmcpBits.Length / 2 + 2, 4) + PbmcpBits + to31;

			//bild total length
			PbmcpBits = string.Format("{0:X4}", PbmcpBits.Length / 2 + 2) + PbmcpBits;

			pbmcpTotalLenght = int.Parse(PbmcpBits.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
			// Rechecks the rebuilt string against its new total length before handing it back.
			if (pbmcpTotalLenght * 2 != PbmcpBits.Length)
			{
				result = "busMasterConfigurationPart: incorrect length" + newPbmcp;
				return createdOk; // should never happen
			}
			newBMCP = PbmcpBits;
			return true;
		}
		#endregion

	}
}
