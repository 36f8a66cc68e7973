/*
 * Matches the devices listed in a bus scan response against a device catalogue and records each
 * one as a FoundDevice element in one result document held in xmlInformationDoc. IdentifyDevices
 * starts a session with a fresh document, and IdentifyNewDevices appends to the existing one. Both
 * hand the scan to per-bus methods (VVO, HART, Modbus, Profibus, IO-Link) that read ids from scan
 * nodes and search the catalogue through SearchCatalogue and IsCatalogueItemFoundDevice. AddDevice
 * then marks a match identified and attaches a DtmParameterPatch of Parameter elements. Devices
 * left with status unknown are worked off in order: GetCurrentJob picks the first, AddInformation
 * feeds it a device response, and JobFinished sets it identified or unresolved. The Solution
 * methods then read identified devices, and the Ignore methods hide them by changing their status.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using PWID.Interfaces;
using PWID.Classes;
using System.Collections.ObjectModel;
using System.Linq;
using ZALVAREN.ProjectWizzardPW5;
using ZALVAREN.EddDtmSuite;

namespace ZALVAREN.ProjectWizzardPW6
{

    /// <summary>
    /// Every public member reads or changes xmlInformationDoc, so the methods act as successive
    /// steps on one shared identification session per instance.
    /// </summary>
    public class clsStrategyZALVAREN : IDeviceIdentifier
    {
         
        /// <summary>
        /// Result document whose root element VEGAidentify holds one FoundDevice element per
        /// scanned device; it stays null until IdentifyDevices or FromString runs, and until then
        /// the Solution members return null or 0.
        /// </summary>
        XmlDocument xmlInformationDoc;
        /// <summary>
        /// Namespace manager built for the result document at the end of IdentifyDevices; its dns
        /// prefix depends on the Profibus flag computed there.
        /// </summary>
        XmlNamespaceManager nsmgrInformationDoc;
        /// <summary>
        /// Lookup helper used for device names, generic, P3 and clone ids, communication strings,
        /// job steps and extra parameter patches.
        /// </summary>
        clsVEGAidentifier identifier;
        /// <summary>
        /// Bus name used both as the last fallback communication string in AddDevice and as the key
        /// for the generic id lookups; it is empty until one of the SetGenericType methods runs.
        /// </summary>
        string m_genType;
        /// <summary>
        /// Add-in whose catalogue JobFinished searches, since that method receives no catalogue
        /// parameter.
        /// </summary>
        Addin m_Addin;
        /// <summary>
        /// Vendor and product table read in the constructor from ModbusDevices.xml;
        /// IdentifyModbusDevices checks it for null and keeps its default ids in that case.
        /// </summary>
        ModbusIdentify modbusIdentifyDevices;

        /// <summary>
        /// Selects "FF" as the bus name for generic lookups and the fallback communication string.
        /// </summary>
        public void SetGenericTypeFF()
        {
            m_genType = "FF";
        }

        /// <summary>
        /// Selects "Profibus", which AddDtmAddressPatch also recognises in lower case.
        /// </summary>
        public void SetGenericTypeDPV1()
        {
            m_genType = "Profibus";
        }

        /// <summary>
        /// Selects "HART", which AddDtmAddressPatch also recognises in lower case.
        /// </summary>
        public void SetGenericTypeHART()
        {
            m_genType = "HART";
        }

        /// <summary>
        /// Picks the bus from the thousands digit of a numeric sub device type: 41234 / 1000 is 41,
        /// and 41 % 10 is 1, which selects HART; 23456 gives 3, which matches no case and leaves
        /// m_genType unchanged. A non-numeric value makes int.Parse throw.
        /// </summary>
        private void SetGenericTypeBasedOnSubdeviceType(string subDeviceType)
        {
            int s = int.Parse(subDeviceType);
            s = s / 1000;
            s = s % 10;
            switch (s)
            {
                case 1:
                    SetGenericTypeHART();
                    break;
                case 2:
                    SetGenericTypeDPV1();
                    break;
                case 4:
                    SetGenericTypeFF();
                    break;

            }
        }

        /// <summary>
        /// Returns the live result document rather than a copy, so any change made through it is
        /// seen by every Solution call.
        /// </summary>
        public XmlDocument XmlInformationDoc
        {
            get
            {
                return xmlInformationDoc;
            }
        }

        /// <summary>
        /// m_genType starts empty, so the generic id lookups receive an empty bus name until a
        /// SetGenericType method is called.
        /// </summary>
        public clsStrategyZALVAREN(Addin addin)
        {
            m_Addin = addin;
            m_genType = string.Empty;
            identifier = new clsVEGAidentifier();
            // ModbusDevices.xml is looked up in the directory of the assembly that defines this
            // class, not in the working directory.
            string path = System.IO.Path.GetDirectoryName(this.GetType().Assembly.Location);
            modbusIdentifyDevices = (ModbusIdentify)GenericSerialization.ReadObjectFromXml(System.IO.Path.Combine(path, "ModbusDevices.xml"), typeof(ModbusIdentify));
        }

        /// <summary>
        /// Loads a result document from XML text, such as one written by LogInfoToFile; an existing
        /// XmlDocument object is reused, so references already obtained from XmlInformationDoc see
        /// the new content. Text that is not XML makes LoadXml throw to the caller.
        /// </summary>
        public void FromString(string strategy)
        {
            if (xmlInformationDoc == null) xmlInformationDoc = new XmlDocument();
            xmlInformationDoc.LoadXml(strategy);
        }

        /// <summary>
        /// The path is not checked here; nothing is written while no result document exists.
        /// </summary>
        public void LogInfoToFile(string filename)
        {
            if (xmlInformationDoc != null) xmlInformationDoc.Save(filename);
        }

        /// <summary>
        /// Compares two strings as 32-bit integers, so "007" equals "7". Two nulls count as equal;
        /// a single null, a non-numeric value such as "0x10", or a value beyond Int32 makes Parse
        /// throw, which is caught and yields false.
        /// </summary>
        private bool IntCompare(string wanted, string comparevalue)
        {
            if (wanted == null && comparevalue == null) return true;
            try
            {
                int m = System.Int32.Parse(wanted);
                int t = System.Int32.Parse(comparevalue);
                if (m == t) return true;

            }
            catch (ArgumentNullException)
            {
            }
            catch (OverflowException)
            {
            }
            catch (FormatException)
            {
            }
            return false;
        }

        /// <summary>
        /// Default overload with the P3 alternate id accepted, as used by the first pass of
        /// SearchCatalogue.
        /// </summary>
        private bool IsCatalogueItemFoundDevice(IPACTwareCatalogueNode node, string ManufacturerId, string DeviceTypeId, string SubDeviceType)
        {
            return IsCatalogueItemFoundDevice(node, ManufacturerId, DeviceTypeId, SubDeviceType, true);
        }

        /// <summary>
        /// The catalogue node's DeviceTypeId holds XML, which is parsed, and each fdt:DtmDeviceType
        /// element is tested in turn; the first element that matches returns true. With a sub
        /// device type given, an exact string match wins; without one, the device type ids must be
        /// equal as integers. If these fail, the P3 alternate id (when acceptP3forP2 is set) and
        /// then the clone id are compared with the element's deviceTypeId. XML that cannot be
        /// parsed makes LoadXml throw, which SearchCatalogue's first pass catches.
        /// </summary>
        private bool IsCatalogueItemFoundDevice(IPACTwareCatalogueNode node, string ManufacturerId, string DeviceTypeId, string SubDeviceType, bool acceptP3forP2)
        {
            XmlDocument docJob = new XmlDocument();
            docJob.LoadXml(node.DeviceTypeId);

            System.Xml.XmlNodeList nodesDevType = docJob.GetElementsByTagName("fdt:DtmDeviceType");

            for (int i = 0; i < nodesDevType.Count; i++)
            {
                XmlNode nodeDevType = nodesDevType[i];
                string cmpManufacturerId = GetSafeAttribute(nodeDevType, "manufacturerId");

                // Manufacturer ids are only compared when both sides have one; a mismatch skips
                // every later check for this element.
                if (ManufacturerId != null && cmpManufacturerId != null)
                {
                    {
                        if (!IntCompare(ManufacturerId, cmpManufacturerId)) continue;
                    }
                }

                string cmpDeviceTypeId = GetSafeAttribute(nodeDevType, "deviceTypeId");

                if (SubDeviceType != null)
                {
                    string cmpSubDeviceType = GetSafeAttribute(nodeDevType, "subDeviceType");

                    // Sub device types are compared as plain strings, so "0123" does not equal
                    // "123" here, unlike in the IntCompare checks.
                    if (SubDeviceType == cmpSubDeviceType)
                    {
                        return true;
                    }
                    else
                        // P1+ support CompactCells (which are P3 compliant devices
                        if (cmpManufacturerId == "253")
                        {
                            // For catalogue elements with manufacturerId "253", an integer match
                            // of the device type id also counts even though the sub device types
                            // differ.
                            if (IntCompare(DeviceTypeId, cmpDeviceTypeId))
                            {
                                return true;
                            }
                        }
                }
                else
                    if (!string.IsNullOrEmpty(DeviceTypeId) && !string.IsNullOrEmpty(cmpDeviceTypeId) && IntCompare(DeviceTypeId, cmpDeviceTypeId))
                {
                    return true;
                }

                // When the checks above fail, both branches fall through to here, so a sub device
                // type mismatch can still end in a match through the P3 or clone id.
                if (acceptP3forP2)
                {
                    //2019 11 Der Mischbetrieb einer P2 AI-Zelle mit der Pact "P3-Cell" erzeugt ein Catalogue-Match
                    // weitere MatchRoutinen werden nicht mehr ausgeführt.
                    string softDeviceTypeId = identifier.GetDeviceTypeIdP3(ManufacturerId, DeviceTypeId, SubDeviceType);
                    if (!string.IsNullOrEmpty(softDeviceTypeId) && IntCompare(softDeviceTypeId, cmpDeviceTypeId)) return true;
                }

                // The clone id is tried in both passes of SearchCatalogue, unlike the P3 id, which
                // only the first pass uses.
                string cloneDeviceTypeId = identifier.GetCloneId(ManufacturerId, DeviceTypeId);

                if (!string.IsNullOrEmpty(cloneDeviceTypeId) && IntCompare(cloneDeviceTypeId, cmpDeviceTypeId)) return true;
            }

            return false;

        }

        /// <summary>
        /// Collects the catalogue nodes whose DeviceTypeId XML matches the ids. Nodes with an empty
        /// DeviceTypeId are skipped, and an exception while testing a node only drops that node.
        /// With a busType, a node is added once for each of its required protocols that passes the
        /// busType test, so the same node can be listed more than once.
        /// </summary>
        private ArrayList SearchCatalogue(string ManufacturerId, string DeviceTypeId, string SubDeviceType, string busType, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            ArrayList alResult = new ArrayList();

            int count = catalogue.Count;
            for (int i = 0; i < count; i++)
            {
                IPACTwareCatalogueNode node = catalogue[i];

                if (node.DeviceTypeId.Length == 0) continue;

                try
                {
                    if (IsCatalogueItemFoundDevice(node, ManufacturerId, DeviceTypeId, SubDeviceType))
                    {
                        if (busType != null)
                        {
                            // RequiredProtocols is read with indexes 1 through Count, not 0
                            // through Count - 1.
                            for (int pr = 1; pr <= node.RequiredProtocols.Count; pr++)
                            {
                                PACTwareProtocol protocol = node.RequiredProtocols[pr];
                                if (protocol.Id.IndexOf(busType) > 0) alResult.Add(node);
                            }
                        }
                        else
                        {
                            alResult.Add(node);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // When more than one node matched, a second pass keeps only the nodes that also match
            // without the P3 alternate id. If none of them do, the result is empty rather than the
            // first list. Example: two nodes matched, one of them only through its P3 id, so the
            // second pass returns the other one alone.
            if (alResult.Count > 1)
            {
                ArrayList alResult2 = new ArrayList();
                foreach (IPACTwareCatalogueNode node in alResult)
                {
                    if (IsCatalogueItemFoundDevice(node, ManufacturerId, DeviceTypeId, SubDeviceType, false)) alResult2.Add(node);
                }
                alResult = alResult2;
            }
            return alResult;
        }

        /// <summary>
        /// Returns the Id of the first catalogue node that has an fdt:DtmDeviceType element
        /// matching the sub device type, or null. Elements with a subDeviceType attribute are
        /// compared as strings, first with the given value and then with the P3 alternate sub
        /// device id. Elements without one are compared by deviceTypeId with the IdentDevices_PL
        /// lookup, except for manufacturer "98". Nodes that throw are skipped.
        /// </summary>
        private string SearchForCatalogueID(string ManufacturerId, string SubDeviceType, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            string softDeviceTypeId = identifier.GetSubDeviceTypeIdP3(ManufacturerId, SubDeviceType);

            for (int i = 0; i < catalogue.Count; i++)
            {
                IPACTwareCatalogueNode node = catalogue[i];

                if (node.DeviceTypeId.Length == 0) continue;

                try
                {
                    XmlDocument docJob = new XmlDocument();
                    docJob.LoadXml(node.DeviceTypeId);
                    System.Xml.XmlNodeList nodesDevType = docJob.GetElementsByTagName("fdt:DtmDeviceType");

                    for (int j = 0; j < nodesDevType.Count; j++)
                    {
                        XmlNode nodeDevType = nodesDevType[j];
                        // A null manufacturer id skips this filter; otherwise a missing or
                        // non-numeric catalogue manufacturerId fails IntCompare and the element is
                        // passed over.
                        if (ManufacturerId != null)
                        {
                            string cmpManufacturerId = GetSafeAttribute(nodeDevType, "manufacturerId");
                            if (!IntCompare(ManufacturerId, cmpManufacturerId))
                                continue;
                        }

                        string cmpSubDeviceType = GetSafeAttribute(nodeDevType, "subDeviceType");

                        if (cmpSubDeviceType != null)
                        {
                            if (cmpSubDeviceType == SubDeviceType)
                                return node.Id;
                            else
                            {
                                // stecken die richtigen Ids im XML - File?
                                if (softDeviceTypeId != string.Empty)
                                {
                                    if (cmpSubDeviceType == softDeviceTypeId)
                                        return node.Id;
                                }
                            }
                        }
                        else
                        {
                            // This branch compares the deviceTypeId strings exactly rather than as
                            // integers.
                            if (ManufacturerId != "98")
                            {
                                string deviceTypeId = GetSafeAttribute(nodeDevType, "deviceTypeId");
                                string subDeviceTypeId = ProjectWizzard.OEM.IdentDevices_PL.GetDeviceTypeIdForPlDevice(ManufacturerId, SubDeviceType);
                                if (deviceTypeId == subDeviceTypeId)
                                    return node.Id;
                            }
                        }

                    }

                }
                catch (Exception)
                {
                }
            }
            return null;
        }


        /// <summary>
        /// For a DevScanId:ScanIdentification element the address is the vvoident:address of its
        /// IdAddress child, which must exist or a NullReferenceException follows. For other
        /// elements it is the first non-empty one of fdtvvo:address, fdthart:shortAddress and
        /// busAddress, and after those the slaveAddress of mb:ModbusSerial children, where the last
        /// non-empty one wins. Returns null when none is found.
        /// </summary>
        string GetAddress(XmlNode node)
        {
            string address = null;
            if (node.Name == "DevScanId:ScanIdentification")
            {
                // The XPath only matches when the scan's element names use these namespace URIs;
                // the manager takes its name table from xmlInformationDoc, so that document must
                // already exist.
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlInformationDoc.NameTable);
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                nsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
                nsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");

                XmlNode addressNode = node.SelectSingleNode("DevScanId:IdAddress", nsmgr);
                address = addressNode.Attributes.GetNamedItem("vvoident:address").Value;
            }
            else
            {
                XmlAttribute att = node.Attributes["fdtvvo:address"];
                if (att != null && att.Value.Length > 0) address = att.Value;
                if (address == null)
                {
                    att = node.Attributes["fdthart:shortAddress"];
                    if (att != null && att.Value.Length > 0) address = att.Value;
                }
                if (address == null)
                {
                    att = node.Attributes["busAddress"];
                    if (att != null && att.Value.Length > 0) address = att.Value;
                }
                if (address == null)
                {
                    for (int i = 0; i < node.ChildNodes.Count; i++)
                    {
                        if (node.ChildNodes[i].Name == "mb:ModbusSerial")
                        {
                            att = node.ChildNodes[i].Attributes["slaveAddress"];
                            if (att != null && att.Value.Length > 0) address = att.Value;
                        }
                    }
                }
            }
            return address;
        }

        /// <summary>
        /// Works with the same two formats as GetAddress: the IdSerialNumber child for scan
        /// identifications, otherwise a non-empty fdtvvo:serialnumber attribute, else null.
        /// </summary>
        string GetSerialnumber(XmlNode node)
        {
            string serialnumber = null;
            if (node.Name == "DevScanId:ScanIdentification")
            {
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlInformationDoc.NameTable);
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                nsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
                nsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");

                XmlNode addressNode = node.SelectSingleNode("DevScanId:IdSerialNumber", nsmgr);
                serialnumber = addressNode.Attributes.GetNamedItem("vvoident:serialNumber").Value;
            }
            else
            {
                XmlAttribute att = node.Attributes["fdtvvo:serialnumber"];
                if (att != null && att.Value.Length > 0) serialnumber = att.Value;
            }
            return serialnumber;
        }

        /// <summary>
        /// Reads the IdTag child for scan identifications, otherwise the fdt:tag attribute; unlike
        /// the address and serial readers, an empty attribute comes back as an empty string rather
        /// than null.
        /// </summary>
        string GetTag(XmlNode node)
        {
            string tag = null;
            if (node.Name == "DevScanId:ScanIdentification")
            {
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlInformationDoc.NameTable);
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                nsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
                nsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");

                XmlNode addressNode = node.SelectSingleNode("DevScanId:IdTag", nsmgr);
                tag = addressNode.Attributes.GetNamedItem("vvoident:tag").Value;
            }
            else
            {
                tag = GetSafeAttribute(node, "fdt:tag");
            }
            return tag;
        }

        string GetInterfaceHardware(XmlNode node)
        {
            return GetSafeAttribute(node, "interfaceHardware");
        }

        /// <summary>
        /// Returns the DeviceType attribute that IdentifyVvoDevices may have written, or null.
        /// </summary>
        string GetDeviceType(XmlNode node)
        {
            string devicetype = null;
            XmlNode att = node.Attributes.GetNamedItem("DeviceType");
            if (att != null) return att.Value;
            return devicetype;
        }

        /// <summary>
        /// Null-tolerant attribute read used throughout: a null node or a missing attribute gives
        /// null, and an empty attribute gives an empty string. Attributes is null for non-element
        /// nodes, so node must be an element or null.
        /// </summary>
        string GetSafeAttribute(XmlNode node, string attr)
        {
            XmlAttribute att = node == null ? null : node.Attributes[attr];
            return att == null ? null : att.Value;
        }

        /// <summary>
        /// Null values are skipped, so callers can pass the results of failed lookups directly.
        /// Append replaces an existing attribute of the same name, which is how status changes from
        /// unknown to identified or ignored.
        /// </summary>
        void AddAttribute(XmlDocument doc, XmlNode node, string name, string val)
        {
            if (val != null)
            {
                XmlAttribute att = doc.CreateAttribute(name);
                att.Value = val;
                node.Attributes.Append(att);
            }
        }

        /// <summary>
        /// Creates the attribute with the result document, so node must belong to that document.
        /// </summary>
        void AddAttribute(XmlNode node, string name, string val)
        {
            AddAttribute(xmlInformationDoc, node, name, val);
        }

        /// <summary>
        /// Builds one Parameter element from an XPath target (node), the attribute to set (attr)
        /// and the value as inner text. usePI selects "ZALVAREN" instead of "FDT" as the interface.
        /// The method returns the container, not the new element.
        /// </summary>
        XmlNode AddDtmParameterPatch(XmlNode dpp, string nodeValue, string attrValue, string innerText, bool usePI)
        {
            // The element is created by xmlInformationDoc, so dpp must belong to it. Example
            // result: <Parameter node="//dns:DtmDevice" attr="fdt:tag"
            // interface="FDT">T1</Parameter>.
            XmlNode node = xmlInformationDoc.CreateNode(XmlNodeType.Element, "Parameter", null);

            XmlAttribute att1 = xmlInformationDoc.CreateAttribute("node");
            att1.Value = nodeValue;
            XmlAttribute att2 = xmlInformationDoc.CreateAttribute("attr");
            att2.Value = attrValue;

            node.Attributes.Append(att1);
            node.Attributes.Append(att2);
            node.InnerText = innerText;

            XmlAttribute att3 = xmlInformationDoc.CreateAttribute("interface");
            if (usePI)
            {
                att3.Value = "ZALVAREN";
            }
            else
            {
                att3.Value = "FDT";
            }
            node.Attributes.Append(att3);

            dpp.AppendChild(node);
            return dpp;
        }

        /// <summary>
        /// Accepts either a scan node, which is read through GetTag, or a ready tag string;
        /// anything else, or a null tag, adds nothing. The tag becomes three Parameters: the
        /// exported tag value, its status "3", and fdt:tag on the DTM device.
        /// </summary>
        void AddDtmTagPatch(XmlNode dpp, object info)
        {
            string tag = null;
            if (info is XmlNode)
            {
                tag = GetTag((XmlNode)info);
            }
            if (info is string)
            {
                tag = info as string;
            }
            if (tag != null)
            {
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='tag']", "value", tag, true);
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='tag']", "status", "3", true);
                AddDtmParameterPatch(dpp, "//dns:DtmDevice", "fdt:tag", tag, false);
            }
        }

        /// <summary>
        /// Reads DeviceType from the FoundDevice element, so a Parameter is added only when
        /// IdentifyVvoDevices set that attribute earlier; an empty value is ignored as well.
        /// </summary>
        void AddDtmDeviceTypePatch(XmlNode dpp, object info)
        {
            string devicetype = null;
            if (info is XmlNode)
            {
                XmlNode att = ((XmlNode)info).Attributes.GetNamedItem("DeviceType");
                if (att != null) devicetype = att.Value;
            }
            if (!string.IsNullOrEmpty(devicetype))
            {
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='DeviceType']", "value", devicetype, true);
            }
        }

        /// <summary>
        /// Writes interfaceHardware in the same way as the tag patch, into the comm_hw exported
        /// variable with status "3".
        /// </summary>
        void AddDtmInterfaceHardwarePatch(XmlNode dpp, object info)
        {
            string interfaceHardware = null;
            if (info is XmlNode)
            {
                interfaceHardware = GetInterfaceHardware((XmlNode)info);
            }
            if (info is string)
            {
                interfaceHardware = info as string;
            }
            if (interfaceHardware != null)
            {
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='comm_hw']", "value", interfaceHardware, true);
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='comm_hw']", "status", "3", true);
            }
        }

        /// <summary>
        /// Writes the serial number to the seriennummer exported variable and to the display of the
        /// serialnumber DTM variable, each paired with a status of "3".
        /// </summary>
        void AddDtmSerialNumberPatch(XmlNode dpp, object info)
        {
            string serial = null;
            if (info is XmlNode)
            {
                serial = GetSerialnumber((XmlNode)info);
            }
            if (info is string)
            {
                serial = info as string;
            }
            if (serial != null)
            {
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='seriennummer']", "value", serial, true);
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='seriennummer']", "status", "3", true);
                AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:ExportedVariables/fdt:DtmVariables/fdt:DtmVariable[@name='serialnumber']/fdt:Value/fdt:Display", "string", serial, false);
                AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:ExportedVariables/fdt:DtmVariables/fdt:DtmVariable[@name='serialnumber_status']/fdt:Value/fdt:Display", "string", "3", false);
            }
        }

        /// <summary>
        /// The target is chosen from the communication string compared in lower case, so "HART" and
        /// "hart" act alike; an unknown or empty string writes no bus Parameter. For vbus the
        /// serial number serves as slave address; for bluetooth both the address and the serial
        /// number go to the user-defined bus device.
        /// </summary>
        void AddDtmAddressPatch(XmlNode dpp, object info, string communication)
        {
            string address = null;
            string vvoSerialNumber = null;
            // Null becomes empty so that ToLower cannot throw and the default case applies.
            if (communication == null) communication = string.Empty;
            if (info is XmlNode)
            {
                address = GetAddress((XmlNode)info);
                vvoSerialNumber = GetSerialnumber((XmlNode)info);
            }
            // A string argument supplies only the address; the serial number stays null, so vbus
            // and the bluetooth serial Parameter write nothing for strings.
            if (info is string) address = (string)info;
            switch (communication.ToLower())
            {
                case "vbus":
                    if (vvoSerialNumber != null) AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:SlaveAddress", "slaveAddress", vvoSerialNumber, false);
                    break;
                case "hart":
                    if (address != null) AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:SlaveAddress", "slaveAddress", address, false);
                    break;
                case "profibus":
                    if (address != null) AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:MasterSlaveBus", "busAddress", address, false);
                    break;
                case "tcpip":
                    if (address != null) AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='device_address']", "value", address, true);
                    break;
                case "logbus":
                    if (address != null) AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:SlaveAddress", "slaveAddress", address, false);
                    break;
                case "bluetooth":
                    if (address != null) AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:UserDefinedBus/fdtvvodevice:VVODevice", "fdtvvo:address", address, false);
                    if (vvoSerialNumber != null) AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:UserDefinedBus/fdtvvodevice:VVODevice", "fdtvvo:serialnumber", vvoSerialNumber, false);
                    break;
                default:
                    break;
            }

            // device_address is written only when an address was found, even for vbus, whose value
            // here is the serial number; the DTM display variable receives the address itself in
            // both cases.
            if (address != null)
            {
                if (communication.ToLower() == "vbus")
                    AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='device_address']", "value", vvoSerialNumber, true);
                else
                    AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='device_address']", "value", address, true);
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='device_address']", "status", "3", true);
                AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:ExportedVariables/fdt:DtmVariables/fdt:DtmVariable[@name='device_address']/fdt:Value/fdt:Display", "string", address, false);

            }
        }

        /// <summary>
        /// Marks a FoundDevice as identified from the chosen catalogue node. The communication
        /// string is looked up by sub device type, then by device type id, and falls back to
        /// m_genType. P3device is set when IsP3Device holds, or when IsZalvarenDevice holds and the
        /// device is neither P2 nor generic. Then one DtmParameterPatch is filled with address,
        /// interface hardware, tag, serial number and device type Parameters and appended under fd.
        /// </summary>
        private void AddDevice(XmlNode fd, XmlNode foundDevice, IPACTwareCatalogueNode item, string manufacturerId, string deviceTypeId, string subDeviceType)
        {
            string communication = identifier.GetCommunicationString(subDeviceType);
            if (communication == null || communication.Length == 0) communication = identifier.GetCommunicationString(deviceTypeId);
            if (communication == null || communication.Length == 0) communication = m_genType;

            AddAttribute(fd, "status", "identified");
            // isGateway is "yes" when the catalogue node lists any supported protocol.
            AddAttribute(fd, "isGateway", item.SupportedProtocols.Count > 0 ? "yes" : "no");
            AddAttribute(fd, "catalogueId", item.Id);
            if (identifier.IsP3Device(manufacturerId, deviceTypeId, subDeviceType))
            {
                AddAttribute(fd, "P3device", "true");
            }
            else if (identifier.IsZalvarenDevice(manufacturerId) && !identifier.IsP2Device(manufacturerId, deviceTypeId) && !identifier.IsGenericDevice(manufacturerId, deviceTypeId))
            {
                AddAttribute(fd, "P3device", "true");
            }

            XmlNode dtmParameterPatch = xmlInformationDoc.CreateNode(XmlNodeType.Element, "DtmParameterPatch", null);
            AddDtmAddressPatch(dtmParameterPatch, foundDevice, communication);
            AddDtmInterfaceHardwarePatch(dtmParameterPatch, foundDevice);
            // The tag is read here and passed on as a string so that it can first be reduced for
            // sub device type "160766".
            string TAG = GetTag(foundDevice);

            // For this sub device type only the text between the first '(' and the last ')' is
            // kept; a null tag or one without brackets throws, which ends identification in the
            // caller's catch.
            if (subDeviceType == "160766") TAG =  ExtractTAGFromOldMixedAdvertisingInformation(TAG);

            AddDtmTagPatch(dtmParameterPatch, TAG); // normally, this one is set in the DTM over PI
            AddDtmSerialNumberPatch(dtmParameterPatch, foundDevice); // normally, this one is set in the DTM over PI
            // fd is passed instead of the scan node because DeviceType is stored on the
            // FoundDevice element.
            AddDtmDeviceTypePatch(dtmParameterPatch, fd);

            fd.AppendChild(dtmParameterPatch);
        }

        /// <summary>
        /// Searches without a bus filter; on any match it records the number of matches and hands
        /// the first node to AddDevice. With no match, fd is left unchanged.
        /// </summary>
        private void SearchAndAddDevices(XmlNode fd, XmlNode foundDevice, string manufacturerId, string deviceTypeId, string subDeviceType, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            ArrayList catalogueItems = SearchCatalogue(manufacturerId, deviceTypeId, subDeviceType, null, catalogue);
            if (catalogueItems.Count > 0)
            {
                AddAttribute(fd, "NumberCatalogueEntries", catalogueItems.Count.ToString());
                IPACTwareCatalogueNode item = (IPACTwareCatalogueNode)catalogueItems[0];
                AddDevice(fd, foundDevice, item, manufacturerId, deviceTypeId, subDeviceType);
            }
        }

        /// <summary>
        /// Handles two scan formats: if fdtvvodevice:VVODevice elements exist, each one becomes a
        /// FoundDevice; otherwise the children of the first DevScanId:ScanIdentifications element
        /// are used. Each FoundDevice is appended before the catalogue search and removed again
        /// when no catalogue node matches, so only matched devices remain. Returns true when either
        /// format held at least one device, matched or not.
        /// </summary>
        private bool IdentifyVvoDevices(XmlDocument xmlScanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            bool isVVO = false;

            System.Xml.XmlNodeList nodesVVO = xmlScanResponse.GetElementsByTagName("fdtvvodevice:VVODevice");

            if (nodesVVO != null && nodesVVO.Count > 0)
            {
                foreach (XmlNode node in nodesVVO)
                {
                    isVVO = true;

                    string manufacturerId = GetSafeAttribute(node, "fdt:manufacturerId");
                    string strVvoDeviceName = GetSafeAttribute(node, "deviceName");
                    string deviceTypeId = GetSafeAttribute(node, "fdt:deviceTypeId");
                    string subDeviceType = GetSafeAttribute(node, "fdt:subDeviceType");
                    string tag = GetSafeAttribute(node, "fdt:tag");
                    string serialnumber = GetSafeAttribute(node, "fdtvvo:serialnumber");
                    string subDevSerialnumber = string.Empty;
                    // PlicscomSubdevice holds parts joined by '_'; with exactly two parts the
                    // second one becomes the serial number, so "X_1234" gives 1234.
                    string slavePortDevice = GetSafeAttribute(node, "PlicscomSubdevice");

                    if (!string.IsNullOrEmpty(slavePortDevice))
                    {
                        string[] parts = slavePortDevice.Split(new char[] { '_' });

                        if (parts.Length == 2)
                        {
                            subDevSerialnumber = parts[1];
                        }
                    }
                    XmlNode addNode = xmlInformationDoc.CreateElement("FoundDevice");

                    xmlInformationDoc.DocumentElement.AppendChild(addNode);
                    AddAttribute(addNode, "ManufacturerId", manufacturerId);
                    AddAttribute(addNode, "Address", GetAddress(node));

                    AddAttribute(addNode, "DeviceTypeId", deviceTypeId);
                    AddAttribute(addNode, "SubDeviceType", subDeviceType);

                    string strDevName = identifier.GetDeviceName(deviceTypeId);
                    if (string.IsNullOrEmpty(strDevName)) strDevName = strVvoDeviceName;

                    AddAttribute(addNode, "DeviceName", strVvoDeviceName);
                    if (string.IsNullOrEmpty(subDevSerialnumber)) AddAttribute(addNode, "Serialnumber", serialnumber);
                    else AddAttribute(addNode, "Serialnumber", subDevSerialnumber);
                    AddAttribute(addNode, "Tag", tag);


                    ArrayList catalogueItems = SearchCatalogue(manufacturerId, deviceTypeId, subDeviceType, null, catalogue);
                    // The generic retry runs when the search found no node or several, and only
                    // when both generic ids exist; it searches without a sub device type and
                    // replaces manufacturerId and deviceTypeId for AddDevice and the patch lookup.
                    if (catalogueItems.Count != 1)
                    {
                        string tmpDeviceTypeId = identifier.GetGenericTypeId(deviceTypeId, m_genType);
                        string tmpManufacturerId = identifier.GetGenericManufacturerId(deviceTypeId, m_genType);

                        if (tmpDeviceTypeId != null && tmpManufacturerId != null)
                        {
                            manufacturerId = tmpManufacturerId;
                            catalogueItems = SearchCatalogue(manufacturerId, tmpDeviceTypeId, null, null, catalogue);
                            deviceTypeId = tmpDeviceTypeId;
                        }
                    }
                    if (catalogueItems.Count > 0)
                    {
                        AddDevice(addNode, node, catalogueItems[0] as IPACTwareCatalogueNode, manufacturerId, deviceTypeId, subDeviceType);

                        // The device-specific patch comes from another document, so it is
                        // imported, and it is appended after AddDevice's own DtmParameterPatch.
                        System.Xml.XmlNode devicePatch = identifier.GetDtmParameterPatch(deviceTypeId);

                        if (devicePatch != null)
                            addNode.AppendChild(xmlInformationDoc.ImportNode(devicePatch, true));
                    }
                    else
                    {
                        xmlInformationDoc.DocumentElement.RemoveChild(addNode);
                    }
                }
            }
            else
            {
                //example Radar device (ZALVAREN Serie 60)
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlScanResponse.NameTable);
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                nsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
                nsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");
                // Every child of the first list is taken as one device, and each needs the
                // IdManufacturer, IdDeviceName, IdTypeID, IdDtmTypeID, IdTag, IdSerialNumber and
                // IdAddress children with their attributes; a missing one throws a
                // NullReferenceException, which ends identification in the caller.
                System.Xml.XmlNodeList ScanIdentificationNodes = xmlScanResponse.GetElementsByTagName("DevScanId:ScanIdentifications");

                if (ScanIdentificationNodes != null && ScanIdentificationNodes.Count > 0)
                {
                    foreach (XmlNode siNode in ScanIdentificationNodes[0].ChildNodes)
                    {
                        if (siNode != null)
                        {
                            isVVO = true;

                            XmlNode item = siNode.SelectSingleNode("DevScanId:IdManufacturer", nsmgr);
                            string manufacturerId = item.Attributes.GetNamedItem("vvoident:manufacturerIdentificationCode").Value;
                            item = siNode.SelectSingleNode("DevScanId:IdDeviceName", nsmgr);
                            string IdDeviceName = item.Attributes.GetNamedItem("vvoident:deviceName").Value;
                            item = siNode.SelectSingleNode("DevScanId:IdTypeID", nsmgr);
                            string deviceTypeId = item.Attributes.GetNamedItem("vvoident:deviceTypeID").Value;
                            
                            item = siNode.SelectSingleNode("DevScanId:IdDtmTypeID", nsmgr);
                            string subDeviceType = item.Attributes.GetNamedItem("vvoident:dtmTypeID").Value;
                            if (subDeviceType == "1000024")
                            {
                                //Sensor TOP68 (1000020) and TDR SR68 (1000024)
                                //seem to return the same DeviceTypeId that fits into the FDT XML Schema
                                //but not into the PACTware's one ("DtmDeviceType.xsd").
                                subDeviceType = "1000020";
                                deviceTypeId = "1000020";
                            }

                            item = siNode.SelectSingleNode("DevScanId:IdTag", nsmgr);
                            string tag = item.Attributes.GetNamedItem("vvoident:tag").Value;
                            item = siNode.SelectSingleNode("DevScanId:IdSerialNumber", nsmgr);
                            string serialnumber = item.Attributes.GetNamedItem("vvoident:serialNumber").Value;
                            item = siNode.SelectSingleNode("DevScanId:IdAddress", nsmgr);
                            string address = item.Attributes.GetNamedItem("vvoident:address").Value;
                            string subDevSerialnumber = string.Empty;
                            string subDevTag = string.Empty;
                            string subDevMnf = string.Empty;
                            string subDevType = string.Empty;

                            // The optional sub device string splits at '_' into type, serial
                            // number and manufacturer: "A_99_7" gives type A, serial 99 and
                            // manufacturer 7. With fewer than three parts the whole string stays
                            // the type, while serial and manufacturer stay empty.
                            item = siNode.SelectSingleNode("DevScanId:IdPlicscomSubDevice", nsmgr);
                            if (item != null) subDevType = item.Attributes.GetNamedItem("vvoident:plicscomSubDevice").Value;

                            if (!string.IsNullOrEmpty(subDevType))
                            {
                                string[] parts = subDevType.Split(new char[] { '_' });

                                if (parts.Length >= 3)
                                {
                                    subDevType = parts[0];
                                    subDevSerialnumber = parts[1];
                                    subDevMnf = parts[2];
                                }
                            }

                            XmlNode addNode = xmlInformationDoc.CreateElement("FoundDevice");
                            xmlInformationDoc.DocumentElement.AppendChild(addNode);
                            AddAttribute(addNode, "ManufacturerId", manufacturerId);
                            AddAttribute(addNode, "Address", address);
                            AddAttribute(addNode, "DeviceTypeId", deviceTypeId);
                            AddAttribute(addNode, "SubDeviceType", subDeviceType);

                            AddAttribute(addNode, "DeviceName", IdDeviceName);
                            if (string.IsNullOrEmpty(subDevSerialnumber)) AddAttribute(addNode, "Serialnumber", serialnumber);
                            else AddAttribute(addNode, "Serialnumber", subDevSerialnumber);
                            AddAttribute(addNode, "Tag", tag);

                            // Sub device data is written only when a sub device was reported. Its
                            // catalogue id comes from SearchForCatalogueID and its tag is the
                            // bracketed part of the main tag, so the main tag must contain
                            // brackets here.
                            if (!string.IsNullOrEmpty(subDevType))
                            {
                                AddAttribute(addNode, "DeviceTypeIdPlicscomSubdevice", subDevType);

                                string catId = SearchForCatalogueID(subDevMnf, subDevType, catalogue);
                                if ( !string.IsNullOrEmpty(catId) ) AddAttribute(addNode, "CatalogIdPlicscomSubdevice", catId);


                                if (identifier.IsP3Device(subDevMnf, null, subDevType)) AddAttribute(addNode, "P3Subdevice", "true");

                                string subTag = ExtractTAGFromOldMixedAdvertisingInformation(tag);

                                AddAttribute(addNode, "TagSubdevice", subTag);
                                AddAttribute(addNode, "SerialnumberSubdevice", subDevSerialnumber);
                                AddAttribute(addNode, "ManufacturerSubdevice", subDevMnf);
                            }


                            // For these device type ids, a device name ending in 2 yields
                            // DeviceType "2" followed by the name's last word: in "Unit 32" the
                            // space is at 4, so Substring(5, 2) is "32" and DeviceType becomes
                            // "232". A name whose only space is at position 0, or that has no
                            // space at all, sets nothing.
                            var plicsCommHart = new List<string>() { "162140", "162160", "162340","162360","162840","162860" };
                            if (plicsCommHart.Contains(deviceTypeId) && IdDeviceName.EndsWith("2"))
                            {
                                string devType = "2";
                                var blankPos = IdDeviceName.LastIndexOf(' ');
                                if (blankPos > 0)
                                {
                                    devType += IdDeviceName.Substring(blankPos + 1, IdDeviceName.Length - (blankPos+1));
                                    AddAttribute(addNode, "DeviceType", devType);
                                }
                            }

                            // Same search and generic retry as in the first format, using the ids
                            // that may have been rewritten above.
                            ArrayList catalogueItems = SearchCatalogue(manufacturerId, deviceTypeId, subDeviceType, null, catalogue);

                            //temporary fix of catalogue search for Sensor TOP68.
                            if (catalogueItems.Count != 1)
                            {
                                string tmpDeviceTypeId = identifier.GetGenericTypeId(deviceTypeId, m_genType);
                                string tmpManufacturerId = identifier.GetGenericManufacturerId(deviceTypeId, m_genType);

                                if (tmpDeviceTypeId != null && tmpManufacturerId != null)
                                {
                                    manufacturerId = tmpManufacturerId;
                                    catalogueItems = SearchCatalogue(manufacturerId, tmpDeviceTypeId, null, null, catalogue);
                                    deviceTypeId = tmpDeviceTypeId;
                                }
                            }
                            if (catalogueItems.Count > 0)
                            {
                                AddDevice(addNode, siNode, catalogueItems[0] as IPACTwareCatalogueNode, manufacturerId, deviceTypeId, subDeviceType);

                                System.Xml.XmlNode devicePatch = identifier.GetDtmParameterPatch(deviceTypeId);

                                if (devicePatch != null)
                                    addNode.AppendChild(xmlInformationDoc.ImportNode(devicePatch, true));
                            }
                            else
                            {
                                xmlInformationDoc.DocumentElement.RemoveChild(addNode);
                            }
                        }
                    }
                }
            }
            return isVVO;
        }

        /// <summary>
        /// Returns the text between the first '(' and the last ')': in "Tank 1 (Sub A)" the
        /// brackets are at 7 and 13, so Substring(8, 5) gives "Sub A". Without brackets both
        /// positions are -1 and Substring(0, -1) throws ArgumentOutOfRangeException; a null tag
        /// throws NullReferenceException.
        /// </summary>
        private string ExtractTAGFromOldMixedAdvertisingInformation( string TAG)
        {
            int posOpeningBracket = TAG.IndexOf('(');
            int posClosingBracket = TAG.LastIndexOf(')');
            string subTag = TAG.Substring(posOpeningBracket + 1, posClosingBracket - posOpeningBracket - 1);
            return subTag;
        }

        /// <summary>
        /// Adds a FoundDevice with status unknown for each fdthartdevice:HARTDevice element; a
        /// catalogue match through SearchAndAddDevices turns that into identified. For manufacturer
        /// id 98 the identifier may supply job steps instead, and the device then stays unknown for
        /// the GetCurrentJob loop. manufacturerId and deviceTypeId must be decimal integers, or
        /// int.Parse throws and identification stops.
        /// </summary>
        private bool IdentifyHartDevices(XmlDocument xmlScanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            bool isHART = false;

            System.Xml.XmlNodeList nodesHART = xmlScanResponse.GetElementsByTagName("fdthartdevice:HARTDevice");

            foreach (XmlNode node in nodesHART)
            {
                isHART = true;

                string manufacturerId = GetSafeAttribute(node, "fdthart:manufacturerId");
                string deviceTypeId = GetSafeAttribute(node, "fdthart:deviceTypeId");
                string subDeviceType = GetSafeAttribute(node, "fdthart:subDeviceType");
                string address = GetAddress(node);
                string tag = GetTag(node);
                XmlNode fd = xmlInformationDoc.CreateElement("FoundDevice");
                xmlInformationDoc.DocumentElement.AppendChild(fd);
                AddAttribute(fd, "status", "unknown");
                AddAttribute(fd, "ManufacturerId", manufacturerId);
                AddAttribute(fd, "Address", address);
                AddAttribute(fd, "DeviceTypeId", deviceTypeId);
                AddAttribute(fd, "SubDeviceType", subDeviceType);

                AddAttribute(fd, "Tag", tag);
                if (int.Parse(manufacturerId) == 98)
                {
                    XmlNode job = identifier.GetVvoSteps(deviceTypeId, tag, address, clsVEGAidentifier.Communication.HART);
                    if (job != null)
                    {
                        fd.AppendChild(xmlInformationDoc.ImportNode(job, true));
                    }
                    else
                    {
                        SearchAndAddDevices(fd, node, manufacturerId, deviceTypeId, subDeviceType, catalogue);


                        // device Type-ID has changed with PImax-Lesser Driverset
                        string hart = ((int.Parse(manufacturerId) << 8) | int.Parse(deviceTypeId)).ToString();

                        // The second search puts the manufacturer id into the high byte:
                        // manufacturer 17 and device type 5 give 17 * 256 | 5 = 4357. When both
                        // searches match, the second one's attributes replace the first one's.
                        SearchAndAddDevices(fd, node, manufacturerId, hart, subDeviceType, catalogue);
                    }


                    // For this manufacturer a DtmParameterPatch with HART addressing, tag and
                    // serial number is appended whether or not a job or a catalogue match was
                    // found.
                    XmlNode dtmParameterPatch = xmlInformationDoc.CreateNode(XmlNodeType.Element, "DtmParameterPatch", null);
                    AddDtmAddressPatch(dtmParameterPatch, node, "HART");
                    AddDtmTagPatch(dtmParameterPatch, node);  // normally, this one is set in the DTM over PI
                    AddDtmSerialNumberPatch(dtmParameterPatch, node); // normally, this one is set in the DTM over PI
                    fd.AppendChild(dtmParameterPatch);
                }
                else
                {
                    // Other manufacturers get no job steps and no extra patch, only the two
                    // catalogue searches.
                    SearchAndAddDevices(fd, node, manufacturerId, deviceTypeId, subDeviceType, catalogue);


                    // device Type-ID has changed with PImax-Lesser Driverset
                    string hart = ((int.Parse(manufacturerId) << 8) | int.Parse(deviceTypeId)).ToString();

                    SearchAndAddDevices(fd, node, manufacturerId, hart, subDeviceType, catalogue);
                }
            }
            return isHART;
        }

        /// <summary>
        /// Profibus scan nodes carry no manufacturer id, so the first search ignores manufacturers
        /// and filters on the Profibus protocol id instead. Exactly one match identifies the device
        /// at once; otherwise job steps from the identifier are attached, and failing that a
        /// generic id search is tried. If all of these fail, the FoundDevice stays with status
        /// unknown.
        /// </summary>
        private bool IdentifyProfibusDevices(XmlDocument xmlScanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            bool isPB = false;

            XmlNodeList nodesPB = xmlScanResponse.GetElementsByTagName("fdtprofidevice:ProfibusDevice");


            foreach (XmlNode node in nodesPB)
            {

                isPB = true;

                string deviceTypeId = GetSafeAttribute(node, "fdt:deviceTypeId");
                string subDeviceType = GetSafeAttribute(node, "fdt:subDeviceType");
                string manufacturerId = null;
                string address = GetAddress(node);
                XmlNode fd = xmlInformationDoc.CreateElement("FoundDevice");
                xmlInformationDoc.DocumentElement.AppendChild(fd);
                AddAttribute(fd, "status", "unknown");
                AddAttribute(fd, "Address", address);
                AddAttribute(fd, "DeviceTypeId", deviceTypeId);
                AddAttribute(fd, "SubDeviceType", subDeviceType);
                ArrayList catalogueItems = SearchCatalogue(null, deviceTypeId, subDeviceType, clsVEGAidentifier.uuidProfibus, catalogue);

                if (catalogueItems.Count == 1)
                {
                    AddDevice(fd, node, catalogueItems[0] as IPACTwareCatalogueNode, manufacturerId, deviceTypeId, subDeviceType);
                }
                else
                {
                    //temporary fix for Sensors who use the profibus address as enumeration (like IfiModules do)
                    // but are not able to do enumeration over message helper commands, no searching in RingAttachWars
                    XmlNode job = identifier.GetVvoSteps(deviceTypeId, null, address, clsVEGAidentifier.Communication.Profibus);
                    if (job != null)
                    {
                        fd.AppendChild(xmlInformationDoc.ImportNode(job, true));

                        XmlNode dtmParameterPatch = xmlInformationDoc.CreateNode(XmlNodeType.Element, "DtmParameterPatch", null);
                        AddDtmAddressPatch(dtmParameterPatch, node, "Profibus");
                        AddDtmTagPatch(dtmParameterPatch, node);  // normally, this one is set in the DTM over PI
                        AddDtmSerialNumberPatch(dtmParameterPatch, node); // normally, this one is set in the DTM over PI
                        fd.AppendChild(dtmParameterPatch);
                    }
                    else
                    { //accept ZALVAREN Profibus Devices generic
                        // Both generic ids must exist; the manufacturer id found here is also the
                        // one AddDevice receives through SearchAndAddDevices.
                        string tmpDeviceTypeId = identifier.GetGenericTypeId(deviceTypeId, m_genType);
                        manufacturerId = identifier.GetGenericManufacturerId(deviceTypeId, m_genType);

                        if (tmpDeviceTypeId != null && manufacturerId != null)
                        {
                            catalogueItems = SearchCatalogue(manufacturerId, tmpDeviceTypeId, null, null, catalogue);
                            deviceTypeId = tmpDeviceTypeId;
                            SearchAndAddDevices(fd, node, manufacturerId, deviceTypeId, null, catalogue);
                        }
                    }
                }
            }
            return isPB;
        }

        /// <summary>
        /// Handles fdtmodbusdevice:ModbusDevice elements. Vendor name and product code come from
        /// child elements, and the table from ModbusDevices.xml maps them to manufacturer, device
        /// type and sub device ids, with "98" and empty ids as defaults when no entry exists.
        /// Unlike in the other bus types, a device without a catalogue match stays in the document,
        /// with no status attribute. Returns true once any ModbusDevice element is seen, even if
        /// every one was skipped for its vendor.
        /// </summary>
        private bool IdentifyModbusDevices(XmlDocument xmlScanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            bool managed = false;

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlScanResponse.NameTable);
            nsmgr.AddNamespace("fdtmodbusdevice", "x-schema:DTMModbusDeviceSchema.xml");
            nsmgr.AddNamespace("mb", "x-schema:FDTModbusAddressSchema.xml");

            XmlNodeList nodes = xmlScanResponse.GetElementsByTagName("fdtmodbusdevice:ModbusDevice");

            foreach (XmlNode node in nodes)
            {
                managed = true;
                string issuer = GetModbusDeviceInfo(node, nsmgr, "fdtmodbusdevice:IdManufacturer", "vendorName");
                string productName = GetModbusDeviceInfo(node, nsmgr, "fdtmodbusdevice:IdTypeID", "productCode");


                // Only vendors whose name starts with ZALVAREN, compared without regard to case,
                // are handled. GetModbusDeviceInfo returns an empty string rather than null, so
                // ToUpper cannot throw here.
                if (!issuer.ToUpper().StartsWith("ZALVAREN"))
                {
                    continue;
                }

                string manufacturerId = "98";
                string deviceTypeId = "";
                string subDeviceType = "";

                if (modbusIdentifyDevices != null)
                {
                    Manufacturer manufacturer = modbusIdentifyDevices.GetManufacturer(issuer);
                    if (manufacturer != null)
                    {
                        manufacturerId = manufacturer.ManufacturerId;
                        ModbusDevice device = manufacturer.DeviceList.GetItemByProductName(productName);
                        if (device != null)
                        {
                            deviceTypeId = device.DeviceTypeId;
                            subDeviceType = device.SubdeviceTypeId;
                        }
                    }
                }


                // Slave address from the mb:ModbusSerial child, or an empty string when it is
                // missing.
                string address = GetModbusDeviceInfo(node, nsmgr, "mb:ModbusSerial", "slaveAddress");


                XmlNode fd = xmlInformationDoc.CreateElement("FoundDevice");
                xmlInformationDoc.DocumentElement.AppendChild(fd);
                AddAttribute(fd, "ManufacturerId", manufacturerId);
                AddAttribute(fd, "DeviceTypeId", deviceTypeId);
                AddAttribute(fd, "SubDeviceType", subDeviceType);
                AddAttribute(fd, "Address", address);

                ArrayList catalogueItems = SearchCatalogue(manufacturerId, deviceTypeId, subDeviceType, null, catalogue);
                if (catalogueItems.Count > 0)
                {
                    AddDevice(fd, node, catalogueItems[0] as IPACTwareCatalogueNode, manufacturerId, deviceTypeId, subDeviceType);

                    XmlNode devicePatch = identifier.GetDtmParameterPatch(deviceTypeId);
                    if (devicePatch != null)
                        fd.AppendChild(xmlInformationDoc.ImportNode(devicePatch, true));
                }

            }
            return managed;
        }


        /// <summary>
        /// Reads one attribute of a child found by XPath with the given prefixes; a missing child
        /// or attribute yields an empty string, never null.
        /// </summary>
        private string GetModbusDeviceInfo(XmlNode device, XmlNamespaceManager nsmgr, string childNode, string attribute)
        {
            XmlNode issuerNode = device.SelectSingleNode(childNode, nsmgr);
            if (issuerNode == null) return string.Empty;
            XmlAttribute issuerAtt = issuerNode.Attributes[attribute];
            if (issuerAtt == null) return string.Empty;
            return issuerAtt.Value;
        }

        /// <summary>
        /// Starts a new session: the scan text is parsed, and a fresh result document with root
        /// VEGAidentify replaces the old one. Bus types are tried in the order VVO, HART, Modbus;
        /// only when none of these found a device are Profibus and then IO-Link tried. Exceptions
        /// are swallowed: if the scan is not valid XML the previous result document stays in place,
        /// and a later failure leaves the devices added up to that point.
        /// </summary>
        public void IdentifyDevices(string scanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            try
            {
                XmlDocument xmlScanResponse = new XmlDocument();
                xmlScanResponse.LoadXml(scanResponse);

                xmlInformationDoc = new XmlDocument();
                xmlInformationDoc.CreateNode(XmlNodeType.Document, "VEGAidentify", null);
                xmlInformationDoc.AppendChild(xmlInformationDoc.CreateNode(XmlNodeType.Element, "VEGAidentify", null));

                bool isVVO = false;
                bool isPB = false;

                isVVO = IdentifyVvoDevices(xmlScanResponse, catalogue);
                // isVVO serves as the stop flag, so a device reported by any of the first three
                // bus types skips the rest.
                if (!isVVO) isVVO = IdentifyHartDevices(xmlScanResponse, catalogue);
                if (!isVVO) isVVO = IdentifyModbusDevices(xmlScanResponse, catalogue);
                if (!isVVO) isPB = IdentifyProfibusDevices(xmlScanResponse, catalogue);
                if (!isVVO) isPB = IdentifyIOLINKDevices(xmlScanResponse, catalogue);

                nsmgrInformationDoc = new XmlNamespaceManager(xmlInformationDoc.NameTable);
                // dns maps to the Profibus schema when isPB ended true and to the HART schema
                // otherwise; fdt is shared by both.
                nsmgrInformationDoc.AddNamespace("dns", isPB ? "x-schema:FDTProfibusDPV1CommunicationSchema.xml" : "x-schema:FDTHARTCommunicationSchema.xml");
                nsmgrInformationDoc.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            }
            catch (System.Xml.XmlException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns each ScanIdentification element into a FoundDevice with status unknown, reading
        /// the ids from direct children by their plain names. A missing child leaves the empty
        /// string, which AddAttribute still writes; a child present without the attribute gives
        /// null, which is skipped. Requires a result document with a root element.
        /// </summary>
        public bool IdentifyIOLINKDevices(XmlDocument xmlScanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            bool managed = false;

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlScanResponse.NameTable);
            nsmgr.AddNamespace("iolinkident", "x-schema:FDTIOLinkIdentSchema.xml");
            nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

            // GetElementsByTagName matches the qualified name, so the prefixed
            // DevScanId:ScanIdentification elements of the VVO format are not found here.
            XmlNodeList nodes = xmlScanResponse.GetElementsByTagName("ScanIdentification");

            foreach (XmlNode node in nodes)
            {
                managed = true;

                string revision = "";
                string manufacturerId = "";
                string deviceTypeId = "";
                string productId = "";

                foreach (XmlNode subnode in node.ChildNodes)
                {
                    if (subnode.Name == "IdBusProtocolVersion") revision = GetSafeAttribute(subnode, "iolinkident:iolinkRevision");
                    if (subnode.Name == "IdManufacturer") manufacturerId = GetSafeAttribute(subnode, "fdt:manufacturerId");
                    if (subnode.Name == "IdTypeID") deviceTypeId = GetSafeAttribute(subnode, "fdt:deviceTypeId");
                    if (subnode.Name == "ProductId") productId = GetSafeAttribute(subnode, "iolinkident:productId");
                }


                XmlNode fd = xmlInformationDoc.CreateElement("FoundDevice");
                xmlInformationDoc.DocumentElement.AppendChild(fd);
                AddAttribute(fd, "status", "unknown");
                AddAttribute(fd, "ManufacturerId", manufacturerId);
                AddAttribute(fd, "DeviceTypeId", deviceTypeId);

                SearchAndAddDevices(fd, node, manufacturerId, deviceTypeId, null, catalogue);
            }
            return managed;
        }



        /// <summary>
        /// Every bus type is tried, regardless of what the previous ones found. The devices are
        /// appended to the existing result document.
        /// </summary>
        public void IdentifyNewDevices(XmlDocument scanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            // Needs a result document with a root element from an earlier IdentifyDevices or
            // FromString, because each Identify method appends under DocumentElement. An exception
            // in one bus type is swallowed and also skips every bus type after it.
            try
            {
                bool managed = false;
                managed = IdentifyVvoDevices(scanResponse, catalogue);
                managed |= IdentifyHartDevices(scanResponse, catalogue);
                managed |= IdentifyProfibusDevices(scanResponse, catalogue);
                managed |= IdentifyModbusDevices(scanResponse, catalogue);
                managed |= IdentifyIOLINKDevices(scanResponse, catalogue);
            }
            catch (System.Xml.XmlException)
            {
            }
            catch (Exception)
            {
            }
        }

        public void AddInformation(string response)
        {
            XmlDocument docResponse = new XmlDocument();
            docResponse.LoadXml(response);
            XmlNode rsp;
            XmlNamespaceManager hart_ns = new XmlNamespaceManager(docResponse.NameTable);
            hart_ns.AddNamespace("dns", "x-schema:FDTHARTCommunicationSchema.xml");
            hart_ns.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            String HART_Xpath = "/dns:FDT/dns:DataExchangeResponse/fdt:CommunicationData";
            rsp = docResponse.SelectSingleNode(HART_Xpath, hart_ns);

            if (rsp == null)
            {
                XmlNamespaceManager profibus_ns = new XmlNamespaceManager(docResponse.NameTable);
                profibus_ns.AddNamespace("dns", "x-schema:FDTProfibusDPV1CommunicationSchema.xml");
                profibus_ns.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

                string PROFIBUS_XPATH = "/dns:FDT/dns:ReadResponse/fdt:CommunicationData";

                rsp = docResponse.SelectSingleNode(PROFIBUS_XPATH, profibus_ns);

            }
            if (rsp == null) return;
            XmlNode node = GetCurrentJob();
            if (node == null) return;
            // Looked up before any attribute changes, so the same pending transaction is the one
            // marked as done at the end.
            XmlNode todo = node.SelectSingleNode("ToDo/Transaction[@todo='yes']");
            // The job's DeviceTypeId attribute serves as the first argument to the identifier
            // lookups below.
            string manufacturerId = GetSafeAttribute(node, "DeviceTypeId");
            if (manufacturerId == null) return;
            string response_devicetypeid = GetSafeAttribute(rsp, "byteArray");
            string devicetype = identifier.GetSubDeviceId(manufacturerId, response_devicetypeid);

            if (devicetype != null)
            {
                // first, query new device type
                string zalvarenDeviceTypeId = identifier.GetVEGAdeviceId(manufacturerId, devicetype);
                string oemManufacturerId = identifier.GetOEMmanufacturerId(manufacturerId, response_devicetypeid);
                // Append replaces the existing attributes, so the job keeps a single DeviceTypeId,
                // SubDeviceType and ManufacturerId, now taken from the byteArray mapping.
                AddAttribute(xmlInformationDoc, node, "DeviceTypeId", zalvarenDeviceTypeId);
                if (identifier.IsP3Device(oemManufacturerId, zalvarenDeviceTypeId, devicetype)) AddAttribute(xmlInformationDoc, node, "P3device", "true");
                AddAttribute(xmlInformationDoc, node, "SubDeviceType", devicetype);
                AddAttribute(xmlInformationDoc, node, "ManufacturerId", oemManufacturerId);
            }
            todo.Attributes["todo"].Value = "done.";
        }

        /// <summary>
        /// The current job is the first FoundDevice in document order whose status is unknown; it
        /// moves on only when something changes that status.
        /// </summary>
        public XmlNode GetCurrentJob()
        {
            if (xmlInformationDoc == null) return null;

            return xmlInformationDoc.SelectSingleNode("/VEGAidentify/FoundDevice[@status='unknown']");
        }

        public void JobFinished()
        {
            XmlNode node = GetCurrentJob();
            if (node != null)
            {
                string deviceTypeId = GetSafeAttribute(node, "DeviceTypeId");
                string subDeviceType = GetSafeAttribute(node, "SubDeviceType");
                string manufacturerId = GetSafeAttribute(node, "ManufacturerId");
                ArrayList catalogueItems = SearchCatalogue(manufacturerId, deviceTypeId, subDeviceType, null, m_Addin.PWBO.Catalogue.Collection);
                if (catalogueItems.Count == 1)
                {
                    AddAttribute(node, "catalogueId", ((IPACTwareDescriptor)catalogueItems[0]).Id);
                    // The device name is looked up by sub device type, not by device type id.
                    AddAttribute(node, "DeviceName", identifier.GetDeviceName(subDeviceType));
                    XmlNode todo = node.SelectSingleNode("ToDo");
                    node.RemoveChild(todo);
                    node.Attributes["status"].Value = "identified";
                }
                else
                {
                    string tmpDeviceTypeId = identifier.GetGenericTypeId(deviceTypeId, m_genType);
                    string tmpManufacturerId = identifier.GetGenericManufacturerId(deviceTypeId, m_genType);
                    catalogueItems = SearchCatalogue(tmpManufacturerId, tmpDeviceTypeId, null, null, m_Addin.PWBO.Catalogue.Collection);
                    if (catalogueItems.Count == 1)
                    {
                        AddAttribute(node, "catalogueId", ((IPACTwareDescriptor)catalogueItems[0]).Id);
                        AddAttribute(node, "DeviceName", identifier.GetDeviceName(subDeviceType));
                        XmlNode todo = node.SelectSingleNode("ToDo");
                        node.RemoveChild(todo);
                        node.Attributes["status"].Value = "identified";
                    }
                    else
                    {
                        node.Attributes["status"].Value = "unresolved";
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the $COMMREF placeholder in every communicationReference attribute below
        /// FoundDevice elements that share the current job's Address. The XPath starts with //, so
        /// it searches the whole document and not only the job. Needs a current job that has an
        /// Address attribute.
        /// </summary>
        public void JobSetCommunicationReference(string refid)
        {
            XmlNode node = GetCurrentJob();

            string xpath = "//FoundDevice[@Address='";
            xpath += node.Attributes["Address"].Value;
            xpath += "']//*[@communicationReference='$COMMREF']";

            XmlNodeList refnodes = node.SelectNodes(xpath);

            foreach (XmlNode refnode in refnodes)
            {
                refnode.Attributes["communicationReference"].Value = refid;
            }

        }

        /// <summary>
        /// Counts only identified FoundDevice elements; ignored, unknown and unresolved devices are
        /// excluded, as are devices without a status attribute.
        /// </summary>
        public int SolutionCount
        {
            get
            {
                if (xmlInformationDoc != null)
                {
                    XmlNodeList nodes = xmlInformationDoc.SelectNodes("/VEGAidentify/FoundDevice[@status='identified']");
                    return nodes.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Zero-based index into the identified devices in document order; an index out of range
        /// gives null. IgnoreSolution changes the status, so after ignoring solution 0 the former
        /// solution 1 becomes solution 0.
        /// </summary>
        public XmlNode Solution(int i)
        {
            if (xmlInformationDoc != null)
            {
                XmlNodeList nodes = xmlInformationDoc.SelectNodes("/VEGAidentify/FoundDevice[@status='identified']");
                if (nodes.Count > i)
                {
                    XmlNode node = nodes.Item(i);
                    return node;
                }

            }
            return null;
        }

        /// <summary>
        /// Returns the first identified device whose Address ends with the given text, ignoring
        /// case, so "Random:AB12" matches "ab12". Every identified device needs an Address
        /// attribute, or GetNamedItem returns null and reading Value throws.
        /// </summary>
        public XmlNode Solution(string address)
        {
            if (xmlInformationDoc != null)
            {

                XmlNodeList nodes = xmlInformationDoc.SelectNodes("/VEGAidentify/FoundDevice[@status='identified']");
                foreach (XmlNode node in nodes)
                {
                    string add = node.Attributes.GetNamedItem("Address").Value;
                    if (add.ToLower().EndsWith(address.ToLower())) return node;
                }

            }
            return null;
        }

        /// <summary>
        /// Serial number of solution i, or null when i is out of range or the attribute is missing.
        /// </summary>
        public string SolutionSerialnumber(int i)
        {
            XmlNode node = Solution(i);
            string serial = GetSafeAttribute(node, "Serialnumber");
            return serial;
        }

        /// <summary>
        /// Layout: [0] false, [1] clsIPaddress built from Address, [2] DeviceName, [3] Tag, [4]
        /// catalogueId; returns null when i is out of range.
        /// </summary>
        public object[] SolutionDescription(int i)
        {
            object[] desc = null;
            XmlNode node = Solution(i);
            if (node != null)
            {
                string address = GetSafeAttribute(node, "Address");
                string name = GetSafeAttribute(node, "DeviceName");
                string tag = GetSafeAttribute(node, "Tag");
                string catalogueId = GetSafeAttribute(node, "catalogueId");
                desc = new object[5];
                desc[0] = false;
                desc[1] = new clsIPaddress(address);
                desc[2] = name;
                desc[3] = tag;
                desc[4] = catalogueId;
            }
            return desc;

        }

        /// <summary>
        /// Same layout as SolutionDescription, but with Serialnumber at [4]. Except for the two
        /// listed device type ids, a tag of the form "name (inner)" is reduced to its bracketed
        /// part: "Level (Tank 1)" is trimmed to "Level (Tank 1" and split at " (" into "Level" and
        /// "Tank 1". A tag with no " (", or with more than one, stays as it is; a missing Tag
        /// attribute throws.
        /// </summary>
        public object[] BluetoothSolutionDescription(int i)
        {
            object[] desc = null;
            XmlNode node = Solution(i);
            if (node != null)
            {
                string address = GetSafeAttribute(node, "Address");
                string name = GetSafeAttribute(node, "DeviceName");
                string tag = GetSafeAttribute(node, "Tag");
                string deviceTypeId = GetSafeAttribute(node, "DeviceTypeId");
                if (deviceTypeId != "160765" && deviceTypeId != "160766")
                {
                    string[] tagFragments = tag.TrimEnd(')').Split(new string[] { " (" }, StringSplitOptions.None);
                    if (tagFragments.Length == 2)
                        tag = tagFragments[1];
                }
                string serial = GetSafeAttribute(node, "Serialnumber");
                desc = new object[5];
                desc[0] = false;
                desc[1] = new clsIPaddress(address);
                desc[2] = name;
                desc[3] = tag;
                desc[4] = serial;
            }
            return desc;

        }

        /// <summary>
        /// Saves only when the directory part of fn exists; a bare name such as "out.xml" has an
        /// empty directory part, which Directory.Exists rejects, so nothing is written.
        /// </summary>
        public void LogIdentifiedDevices(string fn)
        {
            if (xmlInformationDoc != null && !string.IsNullOrEmpty(fn) && Directory.Exists(Path.GetDirectoryName(fn))) xmlInformationDoc.Save(fn);
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call to it fails to compile.
        /// </summary>
        [Obsolete("Who needs such a function?", true)]
        public XmlNodeList Solutions(string status)
        {
            if (xmlInformationDoc != null)
            {
                XmlNodeList nodes = xmlInformationDoc.SelectNodes("/VEGAidentify/FoundDevice[@status='" + status + "']");
                return nodes;
            }
            return null;
        }

        /// <summary>
        /// Setting this status drops the device from SolutionCount and shifts the indexes of later
        /// solutions down by one.
        /// </summary>
        public void IgnoreSolution(int i)
        {
            XmlNode node = Solution(i);
            if (node != null)
            {
                AddAttribute(xmlInformationDoc, node, "status", "identified but ignored");
            }
        }

        /// <summary>
        /// Finds the device by the suffix match of Solution(string).
        /// </summary>
        public void IgnoreSolution(string adress)
        {
            XmlNode node = Solution(adress);
            if (node != null)
            {
                AddAttribute(xmlInformationDoc, node, "status", "identified but ignored");
            }
        }

        /// <summary>
        /// Keeps only the devices whose normalized Address is in the list and marks every other
        /// FoundDevice identified but ignored, whatever its current status. A "Random:" marker is
        /// removed wherever it appears; otherwise everything from the first colon on is dropped, so
        /// "1234:5" becomes "1234". Requires a result document.
        /// </summary>
        public void IgnoreSolutions(List<string> selectedBluetoothMacs)
        {
            XmlNodeList nodes = xmlInformationDoc.SelectNodes("/VEGAidentify/FoundDevice");
            foreach (XmlNode node in nodes)
            {
                string add = GetSafeAttribute(node, "Address") ?? string.Empty;
                if (add.Contains("Random:"))
                {
                    add = add.Replace("Random:", "");

                }
                else
                {
                    if (add.Contains(":"))
                    {
                        string[] devicearr = add.Split(':');
                        if (devicearr.Length > 0)
                                add = devicearr[0];
                    }
                }
                if(!selectedBluetoothMacs.Contains(add))
                {
                    // Append replaces any existing status attribute rather than adding a second
                    // one.
                    XmlAttribute attribute = xmlInformationDoc.CreateAttribute("status");
                    attribute.Value = "identified but ignored";
                    node.Attributes.Append(attribute);
                }
            }
        }
    }
}
