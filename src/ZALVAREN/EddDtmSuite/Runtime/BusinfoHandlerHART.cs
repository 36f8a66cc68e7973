/*
 * Carries a HART slave address between the TargetAddress variable and the SlaveAddress element of
 * the FDT bus information. The template starts it at "0". GetParameters copies the variable out,
 * and SetParameters copies the attribute back when it differs, setting addressChanged.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class BusinfoHandlerHART : BusinfoHandler
	{
		#region Constructor

		public BusinfoHandlerHART(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo typeInfo, DtmContext context)
			: base(typeInfo, context)
		{
		}

		#endregion
		
		#region Implementation of abstract functions of baseclass

		public override string GetXmlTemplate()
		{
			DtmLibrary.SXmlElement busInformationElement = new DtmLibrary.SXmlElement("BusInformation");
			// This default address of 0 stays until GetParameters overwrites it.
			busInformationElement.AddElement("<SlaveAddress slaveAddress=\"0\"/>");
			return busInformationElement.XML;
		}

		public override void GetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData)
		{
			ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlElement slaveAddress = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:SlaveAddress");
			// The variable's text is written as stored; no range check is made here.
			slaveAddress.SetAttribute("slaveAddress", deviceData.GetVariable("TargetAddress").ValueStr);
		}

		public override bool SetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData, ref string result, ref bool addressChanged)
		{
			bool newValuesFound = true;

			string newTargetAddress = deviceData.GetVariable("TargetAddress").ValueStr;

			ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlElement slaveAddress = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:SlaveAddress");
			string newAddress = slaveAddress.GetAttribute("slaveAddress");

			// The comparison is by string, so "01" and "1" count as different, and the document's
			// text then replaces the variable.
			if (newTargetAddress != newAddress)
			{
				deviceData.GetVariable("TargetAddress").ValueStr = newAddress;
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
