/*
 * Maps a Bluetooth device's bus address and serial number between the device variables and a
 * VVODevice element in the FDT parameter document. GetXmlTemplate supplies that element together
 * with two inline XDR schemas. The schema names match the x-schema references returned by
 * GetAdditionalSchemaDeclarations, so the fdtvvo and fdtvvodevice prefixes resolve. GetParameters
 * writes TargetAddress and a serial number into the element. SetParameters reads them back and
 * reports a change only when the address differs.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class BusinfoHandlerBluetooth : BusinfoHandler
	{
		#region Constructor

		public BusinfoHandlerBluetooth(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo typeInfo, DtmContext context)
			: base(typeInfo, context)
		{
		}

		#endregion

		#region Implementation of abstract functions of baseclass
		/// <summary>
		/// These prefix declarations must go with the template, since its element and attributes
		/// use the fdtvvo, fdtvvodevice, xdr and dt prefixes.
		/// </summary>
		public override string GetAdditionalSchemaDeclarations()
		{
			return "xmlns:fdtvvo=\"x-schema:#InlineFDTVVOCommunicationSchema.xml\" \r\n" +
				"xmlns:fdtvvodevice=\"x-schema:#InlineDTMVVODeviceSchema.xml\" \r\n" +
				"xmlns:xdr=\"urn:schemas-microsoft-com:xml-data\"\r\n" +
				"xmlns:dt=\"urn:schemas-microsoft-com:datatypes\"";
		}

		/// <summary>
		/// The trailing VVODevice carries placeholder values: an all-zero random address and serial
		/// "0", which SetParameters skips as a serial.
		/// </summary>
		public override string GetXmlTemplate()
		{
			string fdtvvoSchema = 
	 				"<BusInformation>\r\n"+
	                "                <UserDefinedBus>\r\n"+	//x-schema:FDTVVOCommunicationSchema.xml -> device manager not able to parse
	                "\t                <xdr:Schema name=\"InlineFDTVVOCommunicationSchema.xml\">\r\n"+
	                "\t                <!--Definition of Attributes-->\r\n"+
	                "\t                <xdr:AttributeType name=\"selector\" dt:type=\"enumeration\" dt:values=\"address serialnumber tag\"/>\r\n"+
	                "\t                <xdr:AttributeType name=\"address\" dt:type=\"string\"/>\r\n"+
	                "\t                <xdr:AttributeType name=\"serialnumber\" dt:type=\"string\"/>\r\n"+
	                "\t                </xdr:Schema>\r\n"+

	                "\t                <xdr:Schema name=\"InlineDTMVVODeviceSchema.xml\">\r\n"+
	                "\t                <!--Definition of Attributes-->\r\n"+
	                "\t                <xdr:AttributeType name=\"interfaceHardware\" dt:type=\"ui4\"/> \r\n"+
	                "\t                <!--Definition of Elements-->\r\n"+
	                "\t                <xdr:ElementType name=\"VVODevice\" content=\"empty\" model=\"open\">\r\n"+
	                "\t\t                <xdr:attribute type=\"fdt:nodeId\" required=\"no\"/>\r\n"+
	                "\t\t                <xdr:attribute type=\"fdtvvo:selector\" required=\"yes\"/>\r\n"+
	                "\t\t                <xdr:attribute type=\"fdtvvo:address\" required=\"yes\"/>\r\n"+
	                "\t\t                <xdr:attribute type=\"fdtvvo:serialnumber\" required=\"no\"/>\r\n"+
	                "\t\t                <xdr:attribute type=\"interfaceHardware\" required=\"no\"/>\r\n"+
	                "\t                </xdr:ElementType>\r\n"+
	                "\t                </xdr:Schema>\r\n"+
	
	                "\t                <fdtvvodevice:VVODevice fdtvvo:selector=\"address\" fdtvvo:address=\"Random:00-00-00-00-00-00\" fdtvvo:serialnumber=\"0\"/>\r\n"+
                "                </UserDefinedBus>\r\n"+
                "                </BusInformation>";
			return fdtvvoSchema;
		}

		public override void GetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData)
		{
			ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlElement VVODevice = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus/fdtvvodevice:VVODevice");
			
			// TargetAddress must exist; its string is copied unchanged into fdtvvo:address.
			string myTargetAddress = deviceData.GetVariable("TargetAddress").ValueStr;
			VVODevice.SetAttribute("fdtvvo:address", myTargetAddress);
			
			string SerialNumber;
			// The ASCII serial variable is preferred; only when the device type lacks it is the
			// "Serialnumber" variable used.
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable serialnumber = deviceData.GetVariable("SerialNumberAscii_SerialNumberAscii");
			if (serialnumber != null)
				SerialNumber = serialnumber.ValueStr;
			else
				SerialNumber = deviceData.GetVariable("Serialnumber").ValueStr;
			
			VVODevice.SetAttribute("fdtvvo:serialnumber", SerialNumber);
		}

		public override bool SetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData, ref string result, ref bool addressChanged)
		{
			bool newValuesFound = true;

			string newTargetAddress = deviceData.GetVariable("TargetAddress").ValueStr;
			
			ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlElement VVODevice = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus/fdtvvodevice:VVODevice");
			string newAddress = VVODevice.GetAttribute("fdtvvo:address");

			// Only this address comparison sets the return value; the serial number updates below
			// never change it.
			if (newTargetAddress != newAddress)
			{
				// The document wins: its address replaces the variable, and addressChanged tells
				// the caller.
				deviceData.GetVariable("TargetAddress").ValueStr = newAddress;
				addressChanged = true;
				newValuesFound = true;
			}
			else newValuesFound = false;

			if (VVODevice.GetAttribute("fdtvvo:serialnumber") != null)
			{
				string tmpSerailnumber = VVODevice.GetAttribute("fdtvvo:serialnumber");
				// An empty serial or the template's placeholder "0" leaves the stored serial
				// numbers untouched.
				if ((tmpSerailnumber != "") && (tmpSerailnumber != "0"))
				{
					string oldSerial = deviceData.GetVariable("Serialnumber").ValueStr;
					if (oldSerial != tmpSerailnumber)
					{
						int test;
						// The numeric variable is only updated when the text parses as an integer
						// under the current culture, e.g. "12345" is written but "AB12" is
						// skipped.
						if (int.TryParse(tmpSerailnumber, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out test))
						{
							deviceData.GetVariable("Serialnumber").SetOnlineValue(tmpSerailnumber);
						}
					}

					// The ASCII variable, when present, takes the text as given, whether or not it
					// parsed.
					Variables.InstanceVariable serial = deviceData.GetVariable("SerialNumberAscii_SerialNumberAscii");
					if (serial != null)
					{
						oldSerial = serial.ValueStr;
						if (oldSerial != tmpSerailnumber)
						{
							serial.SetOnlineValue(tmpSerailnumber);
						}
					}
				}
			}

			return newValuesFound;
		}
		#endregion

	}
}
