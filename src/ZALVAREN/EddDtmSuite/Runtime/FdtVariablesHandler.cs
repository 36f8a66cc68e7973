/*
 * Builds and fills the FDT ExportedVariables XML that exposes selected device-description
 * parameters as DTM variables, and exchanges a fixed set of private parameters with the FDT side.
 * The constructor loads an item list from the DTM's xml folder, and GetXmlTemplate turns that list
 * into a skeleton of DtmVariables/DtmVariable elements with placeholder values. SetLabels swaps
 * descriptor ids for dictionary text, and GetParameters writes current instance-variable values
 * and units into that skeleton inside a parameter document. When no item list is loaded, these
 * instance methods do nothing, and GetXmlTemplate returns an empty string. The static methods
 * translate private parameters between instance variables and ExportedVariable elements, read a
 * platform-change command, and read one string variable.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Methods to handle exported variables
	/// </summary>
	public class FdtVariablesHandler
	{
		/// <summary>
		/// item list defining parameters to be exported as DTM variables
		/// </summary>
		private XmlDocument itemListDoc;
		/// <summary>
		/// xml text holding the parameters to be exported
		/// </summary>
		private string xmlTemplate;
		/// <summary>
		/// device description parameters
		/// </summary>
		private Parameters parameterList;
		/// <summary>
		/// context of current dtm instance
		/// </summary>
		private DtmContext context;
		#region constructor
		/// <summary>
		/// reads exported parameters list
		/// </summary>
		public FdtVariablesHandler(string fileRef, DtmContext context, DeviceDescription.Parameters parameterList, InstanceVariables devData, TextProvider dictionary)
		{
			this.parameterList = parameterList;
			this.context = context;
			// Starts empty so GetXmlTemplate returns "" when no item list gets loaded.
			xmlTemplate = "";
			// An empty fileRef means nothing is exported; a null itemListDoc makes SetLabels and
			// GetParameters return at once.
			if (fileRef == "")
			{
				itemListDoc = null;
			}
			else
			{
				itemListDoc = new XmlDocument();
				try
				{
					// The list is read from an xml subfolder of the DTM path, e.g. fileRef
					// "vars.xml" loads <DtmPath>\xml\vars.xml.
					itemListDoc.Load(Path.Combine(context.DtmPath, "xml\\" + fileRef));
				}
				catch
				{
					// Any load failure, such as a missing file or malformed XML, is swallowed and
					// treated the same as having no list.
					itemListDoc = null;
				}
			}
		}

		/// <summary>
		/// Walks the item list recursively: each parameternode becomes an fdt:DtmVariables group,
		/// with its children built beneath it, and each parameter becomes an fdt:DtmVariable with
		/// placeholder content.
		/// </summary>
		private void buildParameterList(XmlNodeList lst, SXmlElement parent)
		{
			foreach (XmlNode node in lst)
			{
				SXmlElement child = null;
				if (node.Name == "parameternode")
				{
					child = new SXmlElement("fdt:DtmVariables");
					// The name and descrTxtNr attributes are read without a check, so item-list
					// nodes must carry them.
					child.AddAttribute("name", node.Attributes.GetNamedItem("name").Value);
					child.AddAttribute("descriptor", node.Attributes.GetNamedItem("descrTxtNr").Value);
					buildParameterList(node.ChildNodes, child);
				}
				if (node.Name == "parameter")
				{
					child = new SXmlElement("fdt:DtmVariable");
					child.AddAttribute("name", node.Attributes.GetNamedItem("name").Value);
					SXmlElement valueNode = new SXmlElement("fdt:Value");
					valueNode.AddAttribute("writeAccess", "0");
					// Only Int and Real DD data types map to int and float; every other type is
					// exported as ascii.
					string type = "ascii";
					// The devData attribute names the device-description parameter; if none
					// matches, the DtmVariable keeps only its name, with no descriptor or Value.
					Parameter par = parameterList.Items.GetItemByName(node.Attributes.GetNamedItem("devData").Value);
					if (par != null)
					{
						string descrNo = node.Attributes.GetNamedItem("descrTxtNr").Value;
						// The descriptor comes from the parameter's LabelId property, with the
						// item list's descrTxtNr passed along; SetLabels later turns it into text.
						child.AddAttribute("descriptor", (string)par.GetPropertyValue("LabelId", descrNo));
						switch (par.DtmDataType)
						{
							case InstanceVariables.InstanceDataTypes.Int:
								type = "int";
								break;
							case InstanceVariables.InstanceDataTypes.Real:
								type = "float";
								break;
						}
						SXmlElement variantNode = new SXmlElement("fdt:Variant");
						variantNode.AddAttribute("dataType", type);
						// Placeholders only: an empty string for ascii, number "0" for numeric
						// types; GetParameters fills in the real values.
						bool ascii = type == "ascii";
						if (ascii)
						{
							SXmlElement stringNode = new SXmlElement("fdt:StringData");
							stringNode.AddAttribute("string", "");
							variantNode.AddElement(stringNode);
							valueNode.AddElement(variantNode);
						}
						else
						{
							SXmlElement numberNode = new SXmlElement("fdt:NumberData");
							numberNode.AddAttribute("number", "0");
							variantNode.AddElement(numberNode);
							valueNode.AddElement(variantNode);
						}
						child.AddElement(valueNode);
						// A Unit element with index 0 and an empty name is added only when the
						// parameter has a UnitCode property; GetParameters fills it with the
						// actual unit.
						if (par.PropertyList.GetItemByName("UnitCode") != null)
						{
							SXmlElement unitNode = new SXmlElement("fdt:Unit");
							unitNode.AddAttribute("writeAccess", "0");
							SXmlElement enumVarNode = new SXmlElement("fdt:EnumeratorVariable");
							SXmlElement varNode = new SXmlElement("fdt:Variable");
							SXmlElement enEntryNode = new SXmlElement("fdt:EnumeratorEntry");
							enEntryNode.AddAttribute("index", "0");
							enEntryNode.AddAttribute("name", "");
							varNode.AddElement(enEntryNode);
							enumVarNode.AddElement(varNode);
							unitNode.AddElement(enumVarNode);
							child.AddElement(unitNode);
						}
					}
				}
				parent.AddElement(child);
			}
		}
		#endregion
		/// <summary>
		/// xml-text to include in eventDescriptor-response
		/// </summary>
		public string GetXmlTemplate()
		{
			if (itemListDoc != null)
			{
				// Rebuilt from the item list on every call, so the cached xmlTemplate only matters
				// when no list is loaded.
				SXmlElement etPar = new SXmlElement("ExportedVariables");
				buildParameterList(itemListDoc.DocumentElement.ChildNodes, etPar);
				xmlTemplate = etPar.XML;
			}
			return xmlTemplate;
		}
		/// <summary>
		/// sets the labels according to current textProvider
		/// </summary>
		public void SetLabels(FdtXmlDocument parameterDom, TextProvider dictionary)
		{
			if (itemListDoc == null) return;

			// Only the ExportedVariables element is checked for existence; the selections below
			// search from the document root.
			FdtXmlElement ei = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice/x:ExportedVariables");
			if (ei != null)
			{
				// The "//" path selects every DtmVariables element in the whole document, not only
				// those under ei.
				foreach (FdtXmlElement nodeDescript in ei.SelectElements("//fdt:DtmVariables"))
				{
					nodeDescript.SetAttribute("descriptor", dictionary.Text(nodeDescript.GetAttribute("descriptor")));
				}
				foreach (FdtXmlElement nodeDescript in ei.SelectElements("//fdt:DtmVariable"))
				{
					nodeDescript.SetAttribute("descriptor", dictionary.Text(nodeDescript.GetAttribute("descriptor")));
				}
			}
		}
		/// <summary>
		/// provides exported parameters
		/// </summary>
		public void GetParameters(FdtXmlDocument parameterDom, InstanceVariables deviceData, TextProvider dictionary)
		{
			if (itemListDoc == null) return;

			// Fills values into a document that already contains the skeleton from GetXmlTemplate.
			FdtXmlElement ei = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice/x:ExportedVariables");
			if (ei != null)
			{
				foreach (FdtXmlElement node in ei.SelectElements("//fdt:DtmVariable"))
				{
					// Finds the item-list parameter whose name equals the DtmVariable name, to
					// learn which instance variable feeds it.
					XmlElement deviceDataNode = (XmlElement)itemListDoc.SelectSingleNode("ParameterList//parameter[@name=\"#\"]".Replace("#", node.GetAttribute("name")));
					string devDataVarName = deviceDataNode.GetAttribute("devData");
					InstanceVariable devDataVar = deviceData.GetVariable(devDataVarName);
					Parameter ddPar = parameterList.Items.GetItemByName(devDataVarName);
					// Both the instance variable and the DD parameter must exist; otherwise the
					// placeholders stay unchanged.
					if (devDataVar != null && ddPar != null)
					{
						//fill in value
						FdtXmlElement valueNode = node.SelectSingleElement("fdt:Value/fdt:Variant");
						if (valueNode.GetAttribute("dataType") == "int" || valueNode.GetAttribute("dataType") == "float")
						{
							// Commas become dots so the number uses a point as its decimal
							// separator, e.g. "12,5" is written as "12.5".
							valueNode.SelectSingleElement("fdt:NumberData").SetAttribute("number", devDataVar.ValueStr.Replace(",", "."));
							FdtXmlElement enEntryNode = node.SelectSingleElement("fdt:Unit/fdt:EnumeratorVariable/fdt:Variable/fdt:EnumeratorEntry");
							if (enEntryNode != null)
							{
								// The unit code is evaluated in the current context; index gets
								// the numeric code, and name gets the text from the selected unit
								// table.
								int unitCode = (int)ddPar.GetPropertyValue("UnitCode", context, deviceData, dictionary, "",0, 0, parameterList);
								string unitString = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection);
								enEntryNode.SetAttribute("index", unitCode.ToString());
								enEntryNode.SetAttribute("name", unitString);

							}
						}
						if (valueNode.GetAttribute("dataType") == "ascii")
						{
							valueNode.SelectSingleElement("fdt:StringData").SetAttribute("string", devDataVar.ValueStr);
						}
					}
				}
			}
		}
		public static string GetPrivateParameters(InstanceVariables deviceData, DtmContext context)
		{
			// These two arrays are parallel: entry i pairs an instance variable name with its
			// exported name, so both must keep the same length and order. Variables that are
			// missing are skipped.
			string[] devParVars = { "DeviceTag", "TargetAddress", "Serialnumber", "SubDeviceType", "CommunicationHardwareSel", "HartCommunication", "IsSpareElectronics", "HartScanAddrStart", "HartScanAddrEnd"};
			string[] expParNams = { "tag", "device_address", "seriennummer", "device_type_id", "comm_hw", "comm_hw", "IsSpareElectronics", "HartScanAddrStart", "HartScanAddrEnd" };
			DtmUtil utl = new DtmUtil();

			SXmlElement expParElements = new SXmlElement("ExportedVariables");
			for (int index = 0; index < devParVars.Length; index++)
			{
				InstanceVariable var = deviceData.GetVariable(devParVars[index]);
				if (var != null)
				{
					string value, status=((int)var.Status).ToString();
					switch (devParVars[index])
					{
						case "CommunicationHardwareSel":
							// Maps the hardware selection to an exported code: 8→"8", 9→"1",
							// 12→"4", anything else→"8". int.Parse requires an integer ValueStr.
							switch (int.Parse(var.ValueStr))
							{
								case 8: value = "8"; break;
								case 9: value = "1"; break;
								case 12: value = "4"; break;
								default: value = "8"; break;
							}
							break;
						case "HartCommunication":
							// Only 820 is exported as 128; every other value becomes 0.
							switch (int.Parse(var.ValueStr))
							{
								case 820: value = "128"; break;
								default: value = "0"; break;
							}
							break;
						case "TargetAddress":
							value = var.ValueStr;
							// DeviceTypeId is padded to eight digits, e.g. "4000" becomes
							// "00004000". Its third char '0' and fifth char '4' mark a bus whose
							// address is stored as three comma-separated parts.
							string busType = context.DeviceTypeId.PadLeft(8, '0');
							if ((busType.Substring(2, 1) == "0") && (busType.Substring(4, 1) == "4"))
							{
								// For stored "(0,5,0)", the split gives "(0", "5", "0)" and "5" is
								// exported; a value in any other shape exports as "247".
								string[] address = value.Split(',');
								if (address.Length == 3)
								{
									value = address[1];
								}
								else value = "247";
							}
							break;
						case "Serialnumber":
							// The ASCII serial number variable, when present, replaces both the
							// value and the status of Serialnumber.
							InstanceVariable asciiSerial = deviceData.GetVariable("SerialNumberAscii_SerialNumberAscii");
							if (asciiSerial != null)
							{
								value = asciiSerial.ValueStr;
								status = ((int)asciiSerial.Status).ToString();
							}
							else value = var.ValueStr;
							break;
						default: value = var.ValueStr; break;
					}
					SXmlElement expParEl = new SXmlElement("ExportedVariable");
					expParEl.AddAttribute("name", expParNams[index]);
					expParEl.AddAttribute("newName", devParVars[index]);
					// The value passes through FormatTextForXML before becoming an attribute.
					expParEl.AddAttribute("value", utl.FormatTextForXML(value));
					expParEl.AddAttribute("status", status);
					expParElements.AddElement(expParEl);
				}
			}
			return expParElements.XML;
		}
        public static bool SetPrivateParameters(string parameterXML, DtmContext context, InstanceVariables deviceData, ref bool anyParameterChanged, ref bool addressChanged, Parameters parameterList, TextProvider dictionary)
        {
            // Both flags are reset first. The method returns false only when parameterXML fails to
            // parse; unknown or missing variables are skipped silently.
            anyParameterChanged = false;
			addressChanged = false;
			Debug.WriteLine(parameterXML, "SetPrivateParameters");
            XmlDocument parDom = new XmlDocument();
            try
            {
                parDom.LoadXml(parameterXML);
            }
            catch
            {
                return false;
            }
            // Each ExportedVariable is matched by its newName attribute, which
            // GetPrivateParameters fills with the instance variable name.
            foreach (XmlNode node in parDom.DocumentElement.SelectNodes("ExportedVariable"))
            {
                XmlElement par = node as XmlElement;
                string name = par.GetAttribute("newName");
                string value;
                InstanceVariable var = deviceData.GetVariable(name);
                if (var != null)
                {
                    switch (name)
                    {
                        case "CommunicationHardwareSel":
                        InstanceVariables.InstanceDataStatusTypes wfStatusAssignment;
                        // The old value and status are kept so a change is reported only if either
                        // actually differs after the update.
                        int assignmentState = var.ValueInt;
                        wfStatusAssignment = var.Status;
                        // Reverses GetPrivateParameters: bit 1 gives 9, otherwise bit 4 gives 12,
                        // otherwise 8. For example, "5" maps to 9 and "4" maps to 12.
                        if ((int.Parse(par.GetAttribute("value")) & 1) != 0)
                        {
                            var.ValueInt = 9;
                        }
                        else
                        {
                            if ((int.Parse(par.GetAttribute("value")) & 4) != 0)
                            {
                                var.ValueInt = 12;
                            }
                            else
                            {
                                var.ValueInt = 8;
                            }
                        }
                        var.Status = (InstanceVariables.InstanceDataStatusTypes)int.Parse(par.GetAttribute("status"));
                        if (var.ValueInt != assignmentState || var.Status != wfStatusAssignment)
                        {
                            anyParameterChanged = true;
                        }
                        break;
                    case "HartCommunication":
                        InstanceVariables.InstanceDataStatusTypes wfStatusPollAddr;
                        int pollAddrState = var.ValueInt;
                        wfStatusPollAddr = var.Status;
                        // Bit 128 gives 820, anything else 821, so an exported 0 comes back as 821
                        // rather than the original value.
                        if ((int.Parse(par.GetAttribute("value")) & 128) != 0)
                        {
                            var.ValueInt = 820;
                        }
                        else
                        {
                            var.ValueInt = 821;
                        }
                        var.Status = (InstanceVariables.InstanceDataStatusTypes)int.Parse(par.GetAttribute("status"));
                        if (var.ValueInt != pollAddrState || var.Status != wfStatusPollAddr)
                        {
                            anyParameterChanged = true;
                        }
                        break;
                    case "TargetAddress":
                            string poll = var.ValueStr;
                            value = par.GetAttribute("value");
                            // Same bus check as in GetPrivateParameters. The new value replaces
                            // the middle part, e.g. stored "(0,5,0)" with value "7" becomes
                            // "(0,7,0)". If the stored value does not have three parts, the result
                            // is "(0,7,0)".
                            string busType = context.DeviceTypeId.PadLeft(8, '0');
                            if ((busType.Substring(2, 1) == "0") && (busType.Substring(4, 1) == "4"))
                            {
                                string[] address = poll.Split(',');
                                if (address.Length == 3)
                                {
                                    value = address[0] + "," + value + "," + address[2];
                                }
                                else value = "(0," + value + ",0)";
                            }
                            // Only a real change updates the status and raises addressChanged
                            // together with anyParameterChanged.
                            if (poll != value)
                            {
                                var.ValueStr = value;
                                var.Status = (InstanceVariables.InstanceDataStatusTypes)int.Parse(par.GetAttribute("status"));
                                anyParameterChanged = true;
								addressChanged = true;
							}
                            break;
                        case "Serialnumber":
                            value = par.GetAttribute("value");
                            InstanceVariables.InstanceDataStatusTypes status = (InstanceVariables.InstanceDataStatusTypes)int.Parse(par.GetAttribute("status"));
                            InstanceVariable asciiSerial = deviceData.GetVariable("SerialNumberAscii_SerialNumberAscii");
                            // The ASCII serial is rewritten when its value or status differs. Its
                            // new status does not come from the XML: it is invalidModified for
                            // devices with integrated BLE and allDataLoaded otherwise.
                            bool forceChange=true;
                            if (asciiSerial != null)
                            {
                                if (asciiSerial.ValueStr == value && asciiSerial.Status == status)
                                {
                                    forceChange = false;
                                }
                                if (forceChange)
                                {
                                    asciiSerial.ValueStr = value;
                                    if (DtmMethodsBase.IsDeviceWithIntegratedBle(new DtmMethodArgument(deviceData, context, dictionary)))
                                    {
                                        asciiSerial.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                                    }
                                    else
                                    {
                                        asciiSerial.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                    }
                                    anyParameterChanged = true;
                                }
                            }
                            // The numeric serial variable is updated only if the value parses as
                            // an integer. For example, "A123" changes only the ASCII serial.
                            if (var.ValueStr != value)
                            {
                                int testVal;
                                bool conversionOk;
                                try
                                {
                                    testVal = int.Parse(value, NumberStyles.Integer);
                                    conversionOk = true;
                                }
                                catch
                                {
                                    conversionOk = false;
                                }
                                if (conversionOk)
                                {
                                    var.ValueStr = value;
                                    var.Status = status;
                                    anyParameterChanged = true;
                                }
                            }
                            break;
                        case "SubDeviceType":
                            if (var.ValueStr != par.GetAttribute("value"))
                            {
                                var.ValueStr = par.GetAttribute("value");
                                var.Status = (InstanceVariables.InstanceDataStatusTypes)int.Parse(par.GetAttribute("status"));
                                anyParameterChanged = true;
                                // After a change, PostEditConfigurationMet8xx is invoked through
                                // the function set of the context's namespace when the new integer
                                // value is one of these ids.
                                int[] affectedVars = { 2141, 2142, 2161, 2162, 2341, 2342, 2361, 2362, 2841, 2842, 2861, 2862 };
                                foreach (int id in affectedVars)
                                {
                                    if (id == var.ValueInt)
                                    {
                                        DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                        methods.InvokeFunction("PostEditConfigurationMet8xx", new DtmMethodArgument(deviceData, context, dictionary, 0, parameterList), 0);
                                    }
                                }
                            }
                            break;
                        default:
                            // All other variables take the value and status as given, and only
                            // when the string value differs.
                            if (var.ValueStr != par.GetAttribute("value"))
                            {
                                var.ValueStr = par.GetAttribute("value");
                                var.Status = (InstanceVariables.InstanceDataStatusTypes)int.Parse(par.GetAttribute("status"));
                                anyParameterChanged = true;
                            }
                            break;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// checks if the parameterXml contains a command to change the plattform
        /// </summary>
        public static bool IsChangeOfPlattformCommand(string parameterXML, out string targetPlattform)
        {
            // targetPlattform stays "" whenever false is returned.
            targetPlattform = "";
            string value;
            FdtXmlDocument domChild = new FdtXmlDocument(parameterXML);
            try
            {
                // The VvoInformationChannel text is itself an XML document. A missing element or
                // any other failure while reading it returns false.
                value = domChild.SelectSingleElement("x:FDT/x:VvoInformationChannel").Element.InnerText;
            }
            catch
            {
                return false;
            }
            XmlDocument dom = new XmlDocument();
            try
            {
                dom.LoadXml(value);
            }
            catch
            {
                return false;
            }
            // SetPlattform must be the root element of that inner document; its value attribute
            // names the target.
            XmlElement par = dom.SelectSingleNode("SetPlattform") as XmlElement;
            if (par != null)
            {
                targetPlattform = par.GetAttribute("value");
                return true;
            }
            return false;
        }
        /// <summary>
        /// reads exported variable as string
        /// </summary>
        internal static string GetExportedVariable(FdtXmlDocument domChildParameter, string name)
        {
            // Searches only one level deep: a DtmVariable directly inside a DtmVariables directly
            // under ExportedVariables. Returns null when any step is missing or the variable has
            // no StringData.
            FdtXmlElement ei = domChildParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:ExportedVariables");
            if (ei != null)
            {
                ei =  ei.SelectSingleElement("fdt:DtmVariables/fdt:DtmVariable[@name=\"" + name + "\"]");
                if (ei != null)
                {
                    ei = ei.SelectSingleElement("fdt:Value/fdt:Variant/fdt:StringData");
                    if (ei != null)
                    {
                        return ei.GetAttribute("string");
                    }
                }
            }
            return null;
        }
    }
}
