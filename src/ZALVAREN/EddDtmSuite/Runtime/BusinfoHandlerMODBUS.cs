/*
 * Carries the Modbus slave address between a device parameter and the user-defined Modbus element
 * of the FDT bus information. When the parent DTM is detected as Bluetooth, each override instead
 * hands off to a new Bluetooth handler built with the same type info and context. The
 * non-Bluetooth template embeds an inline XDR schema for ModbusTCP and ModbusSerial and starts
 * with a ModbusSerial element at slave address 1. The parameter name comes from the method set
 * registered for the context's function namespace.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class BusinfoHandlerMODBUS : BusinfoHandler
	{
		#region Constructor

		public BusinfoHandlerMODBUS(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo typeInfo, DtmContext context)
			: base(typeInfo, context)
		{
		}

		#endregion
		
		#region Implementation of abstract functions of baseclass

		/// <summary>
		/// The non-Bluetooth branch returns the same four declarations as the Bluetooth handler.
		/// </summary>
		public override string GetAdditionalSchemaDeclarations()
		{
			if (IsBluetoothParent)
			{
				BusinfoHandlerBluetooth businfoBT = new BusinfoHandlerBluetooth(typeInfo, context);
				return businfoBT.GetAdditionalSchemaDeclarations();
			}
			else
				return "xmlns:fdtvvo=\"x-schema:#InlineFDTVVOCommunicationSchema.xml\" \r\n" +
					"xmlns:fdtvvodevice=\"x-schema:#InlineDTMVVODeviceSchema.xml\" \r\n" +
					"xmlns:xdr=\"urn:schemas-microsoft-com:xml-data\"\r\n" +
					"xmlns:dt=\"urn:schemas-microsoft-com:datatypes\"";
		}

		public override string GetXmlTemplate()
		{
			string busInformationElement;

			if (IsBluetoothParent)
			{ // MODBUS not supported with this parent!
				BusinfoHandlerBluetooth businfoBT = new BusinfoHandlerBluetooth(typeInfo, context);
				busInformationElement = businfoBT.GetXmlTemplate();
			}
			else
			{
				// The schema types slaveAddress as ui1, a single byte, and gives tcpPort a default
				// of 502.
				string buxInformationSchema =
					"  <Schema name=\"inlineSchema\" xmlns=\"urn:schemas-microsoft-com:xml-data\"" +
					"         xmlns:dt=\"urn:schemas-microsoft-com:datatypes\"" +
					"         xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">" +
					"    <AttributeType name=\"slaveAddress\" dt:type=\"ui1\"/>" +
					"    <AttributeType name=\"tcpAddress\" dt:type=\"string\"/>" +
					"    <AttributeType name=\"tcpPort\" dt:type=\"ui2\" default=\"502\"/>" +
					"    <ElementType name=\"ModbusTCP\" content=\"mixed\" model=\"closed\">" +
					"        <attribute type=\"fdt:nodeId\" required=\"no\"/>" +
					"        <attribute type=\"tcpAddress\" required=\"yes\"/>" +
					"        <attribute type=\"tcpPort\" required=\"no\"/>" +
					"        <attribute type=\"slaveAddress\" required=\"no\"/>" +
					"    </ElementType>" +
					"    <ElementType name=\"ModbusSerial\" content=\"mixed\" model=\"closed\">" +
					"        <attribute type=\"fdt:nodeId\" required=\"no\"/>" +
					"        <attribute type=\"slaveAddress\" required=\"yes\"/>" +
					"    </ElementType>" +
					"  </Schema>";

				// The mb prefix is bound on the element itself to the inline schema, so the
				// fragment resolves without extra declarations.
				busInformationElement = "<BusInformation xmlns=\"x-schema:DTMParameterSchema.xml\"> <UserDefinedBus>" +
					buxInformationSchema + "  <mb:ModbusSerial slaveAddress=\"1\" xmlns:mb=\"x-schema:#inlineSchema\"/> </UserDefinedBus></BusInformation>";
			}

			return busInformationElement;
		}

		public override void GetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData)
		{
			if (IsBluetoothParent)
			{
				BusinfoHandlerBluetooth businfoBT = new BusinfoHandlerBluetooth(typeInfo, context);
				businfoBT.GetParameters(parameterDom, deviceData);
			}
			else
			{
				// Set default Modbus slave address
				DtmLibrary.DtmMethodsBase methods = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
				string currentModbusAddress = "246";

				// For context.DeviceTypeId "35180" the address comes from TargetAddress; every
				// other type reads the parameter named by GetParNameModbusAddress.
				if (context.DeviceTypeId == "35180")
					currentModbusAddress = deviceData.GetVariable("TargetAddress").ValueStr;
				else
					currentModbusAddress = deviceData.GetVariable(methods.GetParNameModbusAddress()).ValueStr;


				// In XPath 1.0 a comparison on a missing attribute is false, so the Schema sibling
				// is skipped. The first child whose slaveAddress is not "999" is chosen, which in
				// the template is mb:ModbusSerial.
				ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlElement modbus = parameterDom.SelectSingleElement(
					"x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus/*[@slaveAddress != \"999\"]");

				System.Diagnostics.Debug.Assert(modbus != null);
				modbus.SetAttribute("slaveAddress", currentModbusAddress);
			}

		}

		public override bool SetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData, ref string result, ref bool addressChanged)
		{
			if (IsBluetoothParent)
			{
				BusinfoHandlerBluetooth businfoBT = new BusinfoHandlerBluetooth(typeInfo, context);
				return businfoBT.SetParameters(parameterDom, deviceData, ref result, ref addressChanged);
			}

			bool newValuesFound = true;
			DtmLibrary.DtmMethodsBase methods = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
			// This always compares against the GetParNameModbusAddress parameter, including for
			// device type "35180".
			string newModbusAddress = deviceData.GetVariable(methods.GetParNameModbusAddress()).ValueStr;
			
			ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlElement modbus = parameterDom.SelectSingleElement(
					"x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus/*[@slaveAddress != \"999\"]");

			System.Diagnostics.Debug.Assert(modbus != null);
			string currentModbusAddress = modbus.GetAttribute("slaveAddress");

			if (newModbusAddress != currentModbusAddress)
			{
				// The document's address wins and is stored in the Modbus address parameter.
				deviceData.GetVariable(methods.GetParNameModbusAddress()).ValueStr = currentModbusAddress;
				// In case of Bluetooth the slot address must be changed as well
				// This slot address is used by BluetoothScanner
				uint Revision, DeviceTypeId;
				string VendorString;
				string ParentDtmTag = ZALVAREN.EddDtmSuite.Runtime.FdtInterface.ParentDtm.GetParentDtmSystemTag(context);
				try
				{
					ZALVAREN.EddDtmSuite.Runtime.FdtInterface.ParentDtm.GetParentDtmDeviceTypeId(context, ParentDtmTag,
						out Revision, out DeviceTypeId, out VendorString);
				}
				catch (System.Exception exp)
				{
					System.Diagnostics.Debug.WriteLine("Error in GetParentDtmDeviceTypeId(): " + exp.Message + " in " + exp.Source);
					// A failed lookup yields zeros and an empty vendor, which fails the test
					// below, so TargetAddress is then updated as well.
					Revision = 0;
					DeviceTypeId = 0;
					VendorString = "";
				}
				// Only this exact parent (revision 0x62, type id 240000, no vendor string) leaves
				// TargetAddress and addressChanged untouched; the method still returns true.
				if (Revision == 0x62 && DeviceTypeId == 240000 && VendorString == "") // no bluetooth!
				{
					// Modbus Serial isn't allowed to change the slot address!
				}
				else
				{
					deviceData.GetVariable("TargetAddress").ValueStr = currentModbusAddress; // only HART uses the targetAddress 
					addressChanged = true;
				}
				newValuesFound = true;
			}
			else
				newValuesFound = false;

			return newValuesFound;
		}
		#endregion
	}
}
