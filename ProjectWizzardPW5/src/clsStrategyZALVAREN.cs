/*
 * Matches devices from a bus scan response to catalogue nodes and records each one in a shared
 * result document. Each device becomes a FoundDevice element holding its IDs, a status and
 * DtmParameterPatch parameter writes. IdentifyDevices rebuilds that document by running the VVO,
 * HART, Modbus and Profibus readers in turn until one of them finds entries; each reader searches
 * the catalogue and calls AddDevice for a match. Devices that still lack data stay unknown and are
 * completed one at a time through GetCurrentJob, AddInformation, JobFinished and
 * JobSetCommunicationReference. Callers then read identified devices by index or address and may
 * mark some as ignored. IdentifyDevices or FromString must run before the other methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using ZALVAREN.ProjectWizzard.OEM;
using ZALVAREN.ProjectWizzardPW5;
using ZALVAREN.EddDtmSuite;
using PWID.Interfaces;

namespace ZALVAREN.ProjectWizzardPW5
{
    /// <summary>
    /// Implements IDeviceIdentifier. An instance keeps the state of one identification run between
    /// calls, because every public method reads or changes the same result document.
    /// </summary>
    public class clsStrategyZALVAREN : IDeviceIdentifier
    {
        /// <summary>
        /// Result document with one root element and a FoundDevice child for each scan entry that
        /// was recorded. It stays null until IdentifyDevices or FromString runs.
        /// </summary>
        private XmlDocument xmlInformationDoc;
        /// <summary>
        /// Prefix map for the result document; only IdentifyDevices sets it.
        /// </summary>
        private XmlNamespaceManager nsmgrInformationDoc;

        /// <summary>
        /// Lookup object that supplies everything the catalogue does not hold: communication
        /// strings, generic and clone type IDs, P3 mappings, device names, step blocks and extra
        /// parameter patches.
        /// </summary>
        private clsVEGAidentifier identifier;

        /// <summary>
        /// Generic bus family: empty, FF, Profibus or HART. It is the last fallback for the
        /// communication string in AddDevice. It is also passed to the generic type and
        /// manufacturer lookups whenever the catalogue gives no unique match.
        /// </summary>
        private String m_genType;

        /// <summary>
        /// Host add-in. Only JobFinished reads it, to reach the catalogue collection, because the
        /// job methods receive no catalogue argument.
        /// </summary>
        private Addin m_Addin;

        /// <summary>
        /// Vendor and product table loaded in the constructor. Only IdentifyModbusDevices uses it,
        /// to turn a vendor name and product code into manufacturer, device type and subdevice type
        /// IDs, and that method accepts it being null.
        /// </summary>
        private ModbusIdentify modbusIdentifyDevices;

        /// <summary>
        /// Each of these three setters overwrites m_genType. The value in place when an identify or
        /// job call runs decides which generic variant the fallback lookups ask for, so set it
        /// before IdentifyDevices.
        /// </summary>
        public void SetGenericTypeFF()
        {
            m_genType = "FF";
        }

        public void SetGenericTypeDPV1()
        {
            m_genType = "Profibus";
        }

        public void SetGenericTypeHART()
        {
            m_genType = "HART";
        }

        /// <summary>
        /// Picks the bus family from the thousands digit of a numeric subdevice type: the value is
        /// divided by 1000 and the remainder modulo 10 is taken. For 12345, 12345/1000 is 12 and 12
        /// mod 10 is 2, so Profibus is set. Digit 1 gives HART and 4 gives FF; 3 or any other digit
        /// leaves m_genType unchanged. Int32.Parse throws on null or non-numeric input.
        /// </summary>
        private void SetGenericTypeBasedOnSubdeviceType(String subDeviceType)
        {
            int subDevice = Int32.Parse(subDeviceType);
            subDevice = subDevice/1000;
            // A negative input gives a negative remainder, which falls through to default and
            // changes nothing.
            switch(subDevice%10)
            {
                case 3:
                     break;
                case 4:
                     SetGenericTypeFF();
                     break;
                case 1:
                     SetGenericTypeHART();
                     break;
                case 2:
                     SetGenericTypeDPV1();
                     break;
                default:
                     break;
            }
        }

        /// <summary>
        /// Starts with no generic bus family and loads the Modbus table from ModbusDevices.xml in
        /// the directory of the assembly that holds this class, so that file must sit beside it.
        /// The result document is not created here.
        /// </summary>
        public clsStrategyZALVAREN( Addin addin)
        {
            m_Addin = addin;

            m_genType = String.Empty;

            identifier = new clsVEGAidentifier();

            String addinPath = Path.GetDirectoryName(this.GetType().Assembly.Location);

            modbusIdentifyDevices = (ModbusIdentify)GenericSerialization.ReadObjectFromXml(Path.Combine(addinPath, "ModbusDevices.xml"), typeof(ModbusIdentify));
        }

        /// <summary>
        /// Loads a serialized result document and replaces any content already held, so a run saved
        /// by LogInfoToFile or LogIdentifiedDevices can be restored. Malformed text makes LoadXml
        /// throw XmlException, which reaches the caller.
        /// </summary>
        public void FromString(String strategy)
        {
            if (xmlInformationDoc == null)
                xmlInformationDoc = new XmlDocument();
            xmlInformationDoc.LoadXml(strategy);
        }

        /// <summary>
        /// Saves the result document to the given path. When no document exists yet, nothing is
        /// written and no error is raised.
        /// </summary>
        public void LogInfoToFile(String filename)
        {
            if (xmlInformationDoc != null)
                xmlInformationDoc.Save(filename);
        }

        /// <summary>
        /// Compares two decimal strings by numeric value, so leading zeros and surrounding
        /// whitespace do not matter: "098" and "98" are equal. Two nulls count as equal. A single
        /// null, a non-number or a value outside Int32 makes Parse throw, and the caught exception
        /// becomes false.
        /// </summary>
        private Boolean IntCompare(String wanted, String comparevalue)
        {
            if( wanted == null && comparevalue == null)
            {
                return true;
            }
            try
            {
                int w = Int32.Parse(wanted);
                int c = Int32.Parse(comparevalue);
                if (w == c) return true;
            }
            catch (ArgumentNullException) { }
            catch (OverflowException) { }
            catch (FormatException) { }

            return false;
        }


        /// <summary>
        /// Short form used by the first catalogue pass; it accepts the P3 mapping as a match.
        /// </summary>
        private bool IsCatalogueItemFoundDevice(IPACTwareCatalogueNode node, String ManufacturerId, String DeviceTypeId, String SubDeviceType)
        {
            return IsCatalogueItemFoundDevice(node, ManufacturerId, DeviceTypeId, SubDeviceType, true); //Added to have accept P3 subdevice of P2 device as well as in search for TAG of P2 gateway device
        }
        /// <summary>
        /// Decides whether a catalogue node describes the device. The node's DeviceTypeId property
        /// holds an XML fragment listing fdt:DtmDeviceType elements. The node matches if any
        /// element with the right manufacturer passes one of these tests, in order: exact subdevice
        /// type string, numeric device type, P3 device type when acceptP3forP2 is true, or clone
        /// type ID. Malformed fragment XML throws out of this method, and SearchCatalogue catches
        /// it.
        /// </summary>
        private bool IsCatalogueItemFoundDevice(IPACTwareCatalogueNode node, String ManufacturerId, String DeviceTypeId, String SubDeviceType, bool acceptP3forP2)
        {
            XmlDocument xmlSupportCheck = new XmlDocument();
            xmlSupportCheck.LoadXml(node.DeviceTypeId);
            XmlNodeList devtypes = xmlSupportCheck.GetElementsByTagName("fdt:DtmDeviceType");
            for (int i = 0; i < devtypes.Count; i++)
            {
                XmlNode devtype = devtypes[i];
                // A null ManufacturerId matches every manufacturer. The Profibus pass relies on
                // this because its scan entries have no manufacturer ID.
                if (ManufacturerId == null ||  
                    IntCompare(ManufacturerId, GetSafeAttribute(devtype, "manufacturerId")))
                {
                    String strDevTypeId = GetSafeAttribute(devtype, "deviceTypeId");
                    if (SubDeviceType != null)
                    {
                        String strSubDevType = GetSafeAttribute(devtype, "subDeviceType");
                        // The subdevice type is compared as an ordinal string, unlike the device
                        // type, so "0123" and "123" differ here. An element that fails this test
                        // can still match by device type just below.
                        if ( SubDeviceType == strSubDevType )
                        {
                            return true;
                        }

                        if(IntCompare(DeviceTypeId, strDevTypeId))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (IntCompare(DeviceTypeId, strDevTypeId))
                        {
                            return true;
                        }
                    }

                    // Look for P3 solution if acceptP3forP2 is true.
                    if (acceptP3forP2)
                    {
                        // The P3 mapping is tried only when acceptP3forP2 is true. The stricter
                        // second pass in SearchCatalogue sets it to false, so that pass keeps only
                        // direct or clone matches.
                        String DeviceTypeIdP3 = identifier.GetDeviceTypeIdP3(ManufacturerId, DeviceTypeId, SubDeviceType);

                        if (IntCompare(DeviceTypeIdP3, strDevTypeId))
                        {
                            return true;
                        }
                    }

                    // Clone IDs are checked in both passes, so a clone match survives the stricter
                    // filter.
                    String CloneTypeId = identifier.GetCloneId(ManufacturerId, DeviceTypeId);
                    if (IntCompare(CloneTypeId, strDevTypeId))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the list of catalogue nodes that match the device. Nodes with an empty
        /// DeviceTypeId fragment are never checked, and a node whose check throws is skipped. When
        /// busType is non-null, a match is added once for each required protocol whose Id holds
        /// busType at an index above zero, so one node can appear more than once.
        /// </summary>
        private ArrayList SearchCatalogue(String ManufacturerId, String DeviceTypeId, String SubDeviceType, String busType, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            ArrayList result = new ArrayList();

            for (int j = catalogue.Count, i = 0; i < j; i++)
            {
                IPACTwareCatalogueNode item = catalogue[i];
                if (item.DeviceTypeId.Length > 0)
                {
                    try
                    {
                        if (IsCatalogueItemFoundDevice(item, ManufacturerId, DeviceTypeId, SubDeviceType))
                        {
                            if(busType != null)
                            {
                                // RequiredProtocols is indexed here from 1 up to and including
                                // Count.
                                for (int k = 1; k <= item.RequiredProtocols.Count; k++)
                                {
                                    if (item.RequiredProtocols[k].Id.IndexOf(busType) > 0)
                                    {
                                        result.Add(item);
                                    }
                                }
                            }
                            else
                            {
                                result.Add(item);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }

            //If we found more than one solution, we try to search for a more exactly match
            if (result.Count > 1)
            {
                // Stricter pass without the P3 mapping. Example: entries A (direct match) and B
                // (P3 match only) both pass the first check, and only A is kept. If none of
                // several first-pass matches survive, the list comes back empty instead of keeping
                // them.
                ArrayList newResult = new ArrayList();
                foreach (IPACTwareCatalogueNode item in result)
                {
                    if (IsCatalogueItemFoundDevice(item, ManufacturerId, DeviceTypeId, SubDeviceType, false))
                    {
                        newResult.Add(item);
                    }
                }
                result = newResult;
            }

            return result;
        }

        /// <summary>
        /// Returns the Id of the first catalogue node with a device type entry for the manufacturer
        /// that matches SubDeviceType, or null. An entry with a subDeviceType attribute must equal
        /// it as a string. An entry without that attribute is compared with the device type ID that
        /// IdentDevices_PL maps from manufacturer and subdevice type; for manufacturer "98" such
        /// entries never match.
        /// </summary>
        private String SearchForCatalogueID(String ManufacturerId, String SubDeviceType, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            for (int j = catalogue.Count, i = 0; i < j; i++)
            {
                IPACTwareCatalogueNode item = catalogue[i];
                if (item.DeviceTypeId.Length > 0)
                {
                    try
                    {
                        XmlDocument xmlSupportCheck = new XmlDocument();
                        xmlSupportCheck.LoadXml(item.DeviceTypeId);
                        XmlNodeList devtypes = xmlSupportCheck.GetElementsByTagName("fdt:DtmDeviceType");
                        for (int k = 0; k < devtypes.Count; k++)
                        {
                            XmlNode devtype = devtypes[k];
                            if (ManufacturerId == null ||
                                IntCompare(ManufacturerId, GetSafeAttribute(devtype, "manufacturerId")))
                            {
                                String strSubDevType = GetSafeAttribute(devtype, "subDeviceType");
                                if (strSubDevType != null)
                                {
                                    if (SubDeviceType == strSubDevType)
                                    {
                                        return item.Id;
                                    }
                                }
                                else if (ManufacturerId != "98")
                                {
                                    string strDevTypeId = GetSafeAttribute(devtype, "deviceTypeId");
                                    string strSDT = IdentDevices_PL.GetDeviceTypeIdForPlDevice(ManufacturerId, SubDeviceType);
                                    if (strDevTypeId == strSDT)
                                    {
                                        return item.Id;
                                    }
                                }
                                continue;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A failure in one node, such as a malformed fragment, moves on to the
                        // next node instead of ending the search.
                        continue;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the device address from a scan entry. Scan identification nodes hold it in an
        /// IdAddress child. Other nodes are tried in a fixed order: fdtvvo:address, then
        /// fdthart:shortAddress, then busAddress, then slaveAddress on an mb:ModbusSerial child.
        /// Empty attributes count as missing, and null comes back when no source has a value.
        /// </summary>
        private String GetAddress(XmlNode node)
        {
            String address = null;

            if (node.Name == "DevScanId:ScanIdentification")
            {
                // Building this map reads the name table of xmlInformationDoc, so calling this
                // reader before a result document exists throws.
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlInformationDoc.NameTable);
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                nsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
                nsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");

                XmlNode idAddress = node.SelectSingleNode("DevScanId:IdAddress", nsmgr);
                // A ScanIdentification without IdAddress, or without its address attribute, throws
                // here. The exception propagates to the identify call, which swallows it.
                address = idAddress.Attributes.GetNamedItem("vvoident:address").Value;
            }
            else
            {
                XmlAttribute attrAddress;

                attrAddress = node.Attributes["fdtvvo:address"];
                if (attrAddress != null)
                {
                    if (attrAddress.Value.Length > 0)
                        address = attrAddress.Value;
                }
                if (address == null)
                {
                    attrAddress = node.Attributes["fdthart:shortAddress"];
                    if (attrAddress != null)
                    {
                        if (attrAddress.Value.Length > 0)
                            address = attrAddress.Value;
                    }
                }
                if (address == null)
                {
                    attrAddress = node.Attributes["busAddress"];
                    if ( attrAddress != null)
                    {
                       if (attrAddress.Value.Length > 0)
                           address = attrAddress.Value;
                    }
		        }
                if( address == null)
                {
                    // Every ModbusSerial child is inspected, so when several carry a non-empty
                    // slaveAddress the last one wins.
                    for( int i = 0; i < node.ChildNodes.Count; i++)
                    {
                        if (node.ChildNodes[i].Name == "mb:ModbusSerial")
                        {
                            attrAddress = node.ChildNodes[i].Attributes["slaveAddress"];
                            if (attrAddress != null)
                            {
                                if (attrAddress.Value.Length > 0)
                                    address = attrAddress.Value;
                            }

                        }
                    }
                }
            }
            return address;
        }

        /// <summary>
        /// Reads the serial number the same way: from the IdSerialNumber child of a scan
        /// identification node, otherwise from a non-empty fdtvvo:serialnumber attribute. It
        /// returns null when absent, which makes AddDtmSerialNumberPatch add nothing.
        /// </summary>
        private String GetSerialnumber(XmlNode node)
        {
            String serialnumber = null;

            if (node.Name == "DevScanId:ScanIdentification")
            {
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlInformationDoc.NameTable);
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                nsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
                nsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");

                XmlNode idAddress = node.SelectSingleNode("DevScanId:IdSerialNumber", nsmgr);
                serialnumber = idAddress.Attributes.GetNamedItem("vvoident:serialNumber").Value;
            }
            else
            {
                XmlAttribute attrAddress;
                attrAddress = node.Attributes["fdtvvo:serialnumber"];
                if (attrAddress != null)
                {
                    if (attrAddress.Value.Length > 0)
                        serialnumber = attrAddress.Value;
                }
            }
            return serialnumber;
        }
                        
         /// <summary>
         /// Reads the tag from the IdTag child of a scan identification node, or from the fdt:tag
         /// attribute of any other node. Unlike the address and serial readers, it returns an empty
         /// tag attribute as it is rather than as null, so an empty tag still produces tag patches.
         /// </summary>
         private String GetTag(XmlNode node)
        {
            String tag = null;
            if (node.Name == "DevScanId:ScanIdentification")
            {
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlInformationDoc.NameTable);
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                nsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
                nsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");

                XmlNode idTag = node.SelectSingleNode("DevScanId:IdTag", nsmgr);
                tag = idTag.Attributes.GetNamedItem("vvoident:tag").Value;
            }
            else
            {
                tag = GetSafeAttribute(node, "fdt:tag");
            }
            return tag;
        }

        /// <summary>
        /// Returns null when the node has no interfaceHardware attribute, which makes the interface
        /// patch add nothing.
        /// </summary>
        private String GetInterfaceHardware(XmlNode node)
        {
            return GetSafeAttribute(node, "interfaceHardware");
        }

        /// <summary>
        /// Reads the DeviceType attribute. AddDevice calls it on the FoundDevice element, not on
        /// the scan node, so it sees the value IdentifyVvoDevices set for multi-channel types.
        /// </summary>
        private String GetDeviceType(XmlNode node)
        {
            String devtype = null;
            XmlNode attrDevtype = node.Attributes.GetNamedItem("DeviceType");
            if (attrDevtype != null)
                return attrDevtype.Value;
            return devtype;
        }

        /// <summary>
        /// Null-tolerant attribute read: a null node or a missing attribute both give null, which
        /// the Add helpers then treat as nothing to write. The solution accessors pass this
        /// possibly null result straight through.
        /// </summary>
        private String GetSafeAttribute(XmlNode node, String attr)
        {
            XmlAttribute a = node == null ? null : node.Attributes[attr];
            if (a == null)
                return null;
            return a.Value;
        }

        /// <summary>
        /// Writes name=val on the node only when val is non-null, so missing scan values simply
        /// leave the attribute out. Appending an attribute whose name already exists replaces the
        /// old one. This is how status moves from unknown to identified and how IgnoreSolution
        /// overwrites it.
        /// </summary>
        private void AddAttribute(XmlDocument doc, XmlNode node, String name, String val)
        {
            if (val != null)
            {
                XmlAttribute a = doc.CreateAttribute(name);
                a.Value = val;
                node.Attributes.Append(a);
            }
        }
        /// <summary>
        /// Shorthand that creates the attribute in the result document, so the node must belong to
        /// that document.
        /// </summary>
        private void AddAttribute(XmlNode node, String name, String val)
        {
            AddAttribute(xmlInformationDoc, node, name, val);
        }

        /// <summary>
        /// Adds one "Parameter" element to the patch. node is an XPath into the driver's parameter
        /// document, attr is the attribute to set there, and the inner text is the value. usePI
        /// selects the "ZALVAREN" interface instead of "FDT". A null innerText still adds the
        /// element.
        /// </summary>
        private XmlNode AddDtmParameterPatch(XmlNode dpp, String nodeValue, String attrValue, String innerText, Boolean usePI)
        {
            // The Parameter element is created in the result document, so dpp must belong to that
            // document as well.
            XmlNode param = xmlInformationDoc.CreateNode(XmlNodeType.Element, "Parameter", null);

            XmlAttribute nodeName = xmlInformationDoc.CreateAttribute("node");
            nodeName.Value = nodeValue;
            XmlAttribute attrName = xmlInformationDoc.CreateAttribute("attr");
            attrName.Value = attrValue;
            param.Attributes.Append(nodeName);
            param.Attributes.Append(attrName);

            param.InnerText = innerText;

            XmlAttribute intf = xmlInformationDoc.CreateAttribute("interface");
            if (usePI)
            {
                intf.Value = "ZALVAREN";
            }
            else
            {
                intf.Value = "FDT";
            }
            param.Attributes.Append(intf);

            dpp.AppendChild(param);

            // Returns the container that was passed in, not the new Parameter element; the callers
            // here ignore the value.
            return dpp;
        }

        /// <summary>
        /// Accepts either a scan node, whose tag is read with GetTag, or a tag string that is
        /// already extracted. Any other object, or a null tag, adds nothing. AddDevice passes a
        /// string so that the parenthesised tag of subdevice type 160766 can be cut out first.
        /// </summary>
        private void AddDtmTagPatch(XmlNode dpp, Object info)
        {
            String tag = null;
            if (info is XmlNode)
            {
                tag = GetTag((XmlNode)info);
            }
            if (info is String)
            {
                tag = info as String;
            }
            if (tag != null)
            {
                // One tag produces three parameters: its value and status "3" through the ZALVAREN
                // interface, and the fdt:tag attribute of the DtmDevice element through FDT.
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='tag']", "value", tag, true);
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='tag']", "status", "3", true);

                AddDtmParameterPatch(dpp, "//dns:DtmDevice", "fdt:tag", tag, false);
            }
        }

        /// <summary>
        /// Accepts only nodes. The patch is skipped when the DeviceType attribute is absent or
        /// empty; FoundDevice elements built here have that attribute only if the multi-channel
        /// rule in IdentifyVvoDevices set it.
        /// </summary>
        private void AddDtmDeviceTypePatch(XmlNode dpp, Object info)
        {
            String deviceType = null;
            if (info is XmlNode)
            {
                deviceType = GetDeviceType((XmlNode)info);
            }
            if (!String.IsNullOrEmpty(deviceType))
            {
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='DeviceType']", "value", deviceType, true);
            }
        }

        /// <summary>
        /// Like the tag patch, takes either a node or a ready string, and a null value writes
        /// nothing. Only the ZALVAREN-side comm_hw value and its status are set.
        /// </summary>
        private void AddDtmInterfaceHardwarePatch(XmlNode dpp, Object info)
        {
            String intf = null;
            if (info is XmlNode)
            {
                intf = GetInterfaceHardware((XmlNode)info);
            }
            if (info is String)
            {
                intf = info as String;
            }
            if (intf != null)
            {
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='comm_hw']", "value", intf, true);
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='comm_hw']", "status", "3", true);
            }
        }

        /// <summary>
        /// Writes the serial number twice: to the seriennummer exported variable through ZALVAREN,
        /// and to the serialnumber and serialnumber_status display values through FDT. A string
        /// argument is used as it is; every call in this class passes a node.
        /// </summary>
        private void AddDtmSerialNumberPatch(XmlNode dpp, Object info)
        {
            String serialnumber = null;
            if (info is XmlNode)
            {
                serialnumber = GetSerialnumber((XmlNode)info);
            }
            if (info is String)
            {
                serialnumber = info as String;
            }
            if (serialnumber != null)
            {
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='seriennummer']", "value", serialnumber, true);
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='seriennummer']", "status", "3", true);

                AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:ExportedVariables/fdt:DtmVariables/fdt:DtmVariable[@name='serialnumber']/fdt:Value/fdt:Display", "string", serialnumber, false);
                AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:ExportedVariables/fdt:DtmVariables/fdt:DtmVariable[@name='serialnumber_status']/fdt:Value/fdt:Display", "string", "3", false);
            }
        }

        /// <summary>
        /// Writes address parameters chosen by the communication string, which is compared
        /// case-insensitively and treated as empty when null. A node argument supplies both address
        /// and serial number; a string supplies only the address, so the vbus and bluetooth serial
        /// branches need a node. After the switch, the device_address value, its status and its
        /// display string are added for every bus, even when the value is null.
        /// </summary>
        private void AddDtmAddressPatch(XmlNode dpp, Object info, String communication)
        {
            String addr = null;
            String serialnumber = null;
            if (communication == null)
                communication = String.Empty;
            if (info is XmlNode)
            {
                addr = GetAddress((XmlNode)info);
                serialnumber = GetSerialnumber((XmlNode)info);
            }
            if (info is String)
            {
                addr = (String)info;
            }

            // Example: communication "HART" with a node whose fdthart:shortAddress is 3 writes
            // slaveAddress 3 into the BusInformation SlaveAddress element. An unknown string such
            // as "FF" falls to default, so only the common parameters below are written.
            switch (communication.ToLower())
            {
                case "vbus":
                    if (serialnumber != null)
                    {
                        AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:SlaveAddress", "slaveAddress", serialnumber, false);
                    }
                    break;
                case "hart":
                    if (addr != null)
                    {
                        AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:SlaveAddress", "slaveAddress", addr, false);
                    }
                    break;
                case "profibus":
                    if (addr != null)
                    {
                        AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:MasterSlaveBus", "busAddress", addr, false);
                    }
                    break;
                case "tcpip":
                    if (addr != null)
                    {
                        AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='device_address']", "value", addr, true);
                    }
                    break;
                case "logbus":
                     if (addr != null)
                    {
                        AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:SlaveAddress", "slaveAddress", addr, false);
                    }
                    break;
                case "bluetooth":
                    if (addr != null)
                    {
                        AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:UserDefinedBus/fdtvvodevice:VVODevice", "fdtvvo:address", addr, false);
                    }
                    if(serialnumber != null )
                    {
                        AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:BusInformation/dns:UserDefinedBus/fdtvvodevice:VVODevice", "fdtvvo:serialnumber", serialnumber, false);
                    }
                    break;
                default:
                    break;
            }
          
            // For vbus the serial number stands in as the device address, matching the
            // slaveAddress written in the switch. The display string below still uses the address.
            if(communication.ToLower() == "vbus")
            {
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='device_address']", "value", serialnumber, true);
            }
            else
            { 
                AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='device_address']", "value", addr, true);
            }
            AddDtmParameterPatch(dpp, "//ExportedVariables/ExportedVariable[@name='device_address']", "status", "3", true);


            AddDtmParameterPatch(dpp, "//dns:DtmDevice/dns:ExportedVariables/fdt:DtmVariables/fdt:DtmVariable[@name='device_address']/fdt:Value/fdt:Display", "string", addr, false);
        }

        /// <summary>
        /// Marks a FoundDevice as identified against one catalogue node and appends its
        /// DtmParameterPatch. The communication string comes from identifier, first by subdevice
        /// type, then by device type, and last from m_genType. isGateway is yes when the node
        /// supports any protocol. Any DeviceType attribute must already be on fd, because the last
        /// patch step reads it from fd.
        /// </summary>
        private void AddDevice(XmlNode fd, XmlNode foundDevice, IPACTwareCatalogueNode item, String manufacturerId, String deviceTypeId, String subDeviceType)
        {
            string communication = identifier.GetCommunicationString(subDeviceType);
            if (communication == null || communication.Length == 0)
                communication = identifier.GetCommunicationString(deviceTypeId);

            if ( communication == null || communication.Length == 0)
                communication = m_genType;

            AddAttribute(fd, "status", "identified");
            AddAttribute(fd, "isGateway", item.SupportedProtocols.Count > 0 ? "yes" : "no");
            AddAttribute(fd, "catalogueId", item.Id);

            // P3device is set either by the explicit P3 mapping, or for a manufacturer that
            // IsZalvarenDevice accepts when the device is neither a P2 nor a generic type.
            // Otherwise the attribute is left out rather than written as false.
            if (identifier.IsP3Device(manufacturerId, deviceTypeId, subDeviceType))
            {
                AddAttribute(fd, "P3device", "true");
            }
            else if(identifier.IsZalvarenDevice(manufacturerId) && !identifier.IsP2Device(manufacturerId, deviceTypeId) && !identifier.IsGenericDevice(manufacturerId, deviceTypeId))
            {
                AddAttribute(fd, "P3device", "true");
            }

            XmlNode dpp = xmlInformationDoc.CreateNode(XmlNodeType.Element, "DtmParameterPatch", null);

            AddDtmAddressPatch(dpp, foundDevice, communication);
            AddDtmInterfaceHardwarePatch(dpp, foundDevice);
            // The tag is read before patching so that for subdevice type 160766 it can be cut to
            // the text inside the outer parentheses. For "Tank (T-01)" the patch gets "T-01".
            String tag = GetTag(foundDevice);
            if (subDeviceType == "160766")
            {
                tag = ExtractTAGFromOldMixedAdvertisingInformation(tag);
            }
            AddDtmTagPatch(dpp, tag);
            AddDtmSerialNumberPatch(dpp, foundDevice);
            AddDtmDeviceTypePatch(dpp, fd);

            fd.AppendChild(dpp);
         }

        /// <summary>
        /// Searches with no bus filter. When anything matches, it records how many entries matched
        /// and identifies fd with the first one in catalogue order. With no match, fd is left as it
        /// was.
        /// </summary>
        private void SearchAndAddDevices(XmlNode fd, XmlNode foundDevice, String manufacturerId, String deviceTypeId, String subDeviceType, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            ArrayList result = SearchCatalogue(manufacturerId, deviceTypeId, subDeviceType, null, catalogue);
            if (result.Count > 0)
            {
                AddAttribute(fd, "NumberCatalogueEntries", result.Count.ToString());

                IPACTwareCatalogueNode item = (IPACTwareCatalogueNode)result[0];
                AddDevice(fd, foundDevice, item, manufacturerId, deviceTypeId, subDeviceType);
            }
        }

        /// <summary>
        /// Handles two scan formats. The first is fdtvvodevice:VVODevice elements that carry
        /// attributes. When there are none, it reads the children of the first
        /// DevScanId:ScanIdentifications element, which carry Id child nodes. The result is true as
        /// soon as any entry is seen, even if none matches the catalogue, and that stops the later
        /// protocol passes.
        /// </summary>
        private bool IdentifyVvoDevices(XmlDocument xmlScanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            bool solutionFound = false;
            XmlNodeList vvoDevices = xmlScanResponse.GetElementsByTagName("fdtvvodevice:VVODevice");
            if (vvoDevices != null && vvoDevices.Count > 0)
            {
                foreach (XmlNode vvoDevice in vvoDevices)
                {
                    solutionFound = true;
                    String manufacturerId = GetSafeAttribute(vvoDevice, "fdt:manufacturerId");
                    String deviceName = GetSafeAttribute(vvoDevice, "deviceName");
                    String deviceTypeId = GetSafeAttribute(vvoDevice, "fdt:deviceTypeId");
                    String subDeviceType = GetSafeAttribute(vvoDevice, "fdt:subDeviceType");
                    String tag = GetSafeAttribute(vvoDevice, "fdt:tag");
                    String serialnumber = GetSafeAttribute(vvoDevice, "fdtvvo:serialnumber");
                    String plicscomSubdevice = String.Empty;
                    // An attribute of the form "type_serial" replaces the serial number with its
                    // second part, so "ABC_4711" gives 4711. Values without exactly one underscore
                    // are ignored.
                    String attrPlicscomSubdevice = GetSafeAttribute(vvoDevice, "PlicscomSubdevice");

                    if (!String.IsNullOrEmpty(attrPlicscomSubdevice))
                    {
                        String[] arrSubdevice = attrPlicscomSubdevice.Split('_');
                        if (arrSubdevice.Length == 2)
                        {
                            plicscomSubdevice = arrSubdevice[1];
                        }
                    }

                    XmlNode fd = xmlInformationDoc.CreateElement("FoundDevice");

                    xmlInformationDoc.DocumentElement.AppendChild(fd);
                    AddAttribute(fd, "ManufacturerId", manufacturerId);
                    AddAttribute(fd, "Address", GetAddress(vvoDevice));
                    AddAttribute(fd, "DeviceTypeId", deviceTypeId);
                    AddAttribute(fd, "SubDeviceType", subDeviceType);

                    // The display name comes from identifier by device type. The scan's deviceName
                    // is used only when that lookup gives null or empty.
                    String deviceNameByTypeId = identifier.GetDeviceName(deviceTypeId);
                    if (String.IsNullOrEmpty(deviceNameByTypeId))
                        deviceNameByTypeId = deviceName;

                    AddAttribute(fd, "DeviceName", deviceNameByTypeId);

                    if (String.IsNullOrEmpty(plicscomSubdevice))
                    {
                        AddAttribute(fd, "Serialnumber", serialnumber);
                    }
                    else
                    {
                        AddAttribute(fd, "Serialnumber", plicscomSubdevice);
                    }
                    AddAttribute(fd, "Tag", tag);

                    ArrayList result = SearchCatalogue(manufacturerId, deviceTypeId, subDeviceType, null, catalogue);

                    // if there is no unique result, we try to identify the generic variant
                    if (result.Count != 1)
                    {
                        // Generic fallback for zero or several matches. Both the generic type ID
                        // and the generic manufacturer ID must be found, otherwise the first
                        // search result stands. This search gets no subdevice type, but the
                        // original subdevice type still goes to AddDevice.
                        String newDeviceTypeId = identifier.GetGenericTypeId(deviceTypeId, m_genType);
                        String newManufacturerId = identifier.GetGenericManufacturerId(deviceTypeId, m_genType);
                        if (newDeviceTypeId != null && newManufacturerId != null)
                        {
                            manufacturerId = newManufacturerId;
                            result = SearchCatalogue(manufacturerId, newDeviceTypeId, null, null, catalogue);
                            deviceTypeId = newDeviceTypeId;
                        }
                    }
                    // With several matches, catalogue order decides and the first is taken. The
                    // extra parameter patch from identifier is appended as a separate child after
                    // the one AddDevice built. A FoundDevice with no match is removed again, so
                    // only matched entries remain in the document.
                    if (result.Count > 0)
                    {
                        AddDevice(fd, vvoDevice, result[0] as IPACTwareCatalogueNode, manufacturerId, deviceTypeId, subDeviceType);
                        XmlNode dpp = identifier.GetDtmParameterPatch(deviceTypeId);
                        if (dpp != null)
                        {
                            fd.AppendChild(xmlInformationDoc.ImportNode(dpp, true));
                        }
                    }
                    else
                    {
                        xmlInformationDoc.DocumentElement.RemoveChild(fd);
                    }
                }
            }
            else
            {
                XmlNamespaceManager vvoNsmgr = new XmlNamespaceManager(xmlScanResponse.NameTable);
                vvoNsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                vvoNsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
                vvoNsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");

                XmlNodeList vvoScanIdentifications = xmlScanResponse.GetElementsByTagName("DevScanId:ScanIdentifications");
                if (vvoScanIdentifications != null && vvoScanIdentifications.Count > 0)
                {
                    // Only the first ScanIdentifications element is read, and each of its children
                    // is one device. Every child must hold the IdManufacturer, IdDeviceName,
                    // IdTypeID, IdDtmTypeID, IdTag, IdSerialNumber and IdAddress children with
                    // their attributes. Otherwise a NullReferenceException propagates and ends the
                    // whole identify call.
                    foreach (XmlNode vvoScanIdentification in vvoScanIdentifications[0].ChildNodes)
                    {
                        if (vvoScanIdentification != null)
                        {
                            solutionFound = true;
                            // Get information about device.
                            XmlNode idManufacturer = vvoScanIdentification.SelectSingleNode("DevScanId:IdManufacturer", vvoNsmgr);
                            String manufacturerId = idManufacturer.Attributes.GetNamedItem("vvoident:manufacturerIdentificationCode").Value;

                            XmlNode idDeviceName = vvoScanIdentification.SelectSingleNode("DevScanId:IdDeviceName", vvoNsmgr);
                            String deviceName = idDeviceName.Attributes.GetNamedItem("vvoident:deviceName").Value;

                            XmlNode idTypeId = vvoScanIdentification.SelectSingleNode("DevScanId:IdTypeID", vvoNsmgr);
                            String deviceTypeId = idTypeId.Attributes.GetNamedItem("vvoident:deviceTypeID").Value;

                            XmlNode idDtmType = vvoScanIdentification.SelectSingleNode("DevScanId:IdDtmTypeID", vvoNsmgr);
                            String subDeviceType = idDtmType.Attributes.GetNamedItem("vvoident:dtmTypeID").Value;
                            // Subdevice type 1000024 is mapped to 1000020 for both the subdevice
                            // and device type IDs before any lookup, so the catalogue is searched
                            // with 1000020.
                            if (subDeviceType == "1000024")
                            {
                                subDeviceType = "1000020";
                                deviceTypeId = "1000020";
                            }

                            XmlNode tag = vvoScanIdentification.SelectSingleNode("DevScanId:IdTag", vvoNsmgr);
                            String tagName = tag.Attributes.GetNamedItem("vvoident:tag").Value;

                            XmlNode serialnumber = vvoScanIdentification.SelectSingleNode("DevScanId:IdSerialNumber", vvoNsmgr);
                            String serialnumberValue = serialnumber.Attributes.GetNamedItem("vvoident:serialNumber").Value;

                            XmlNode address = vvoScanIdentification.SelectSingleNode("DevScanId:IdAddress", vvoNsmgr);
                            String addressValue = address.Attributes.GetNamedItem("vvoident:address").Value;

                            String realSerialnumber = String.Empty;
                            String deviceType = String.Empty;
                            String generalDeviceType = String.Empty;


                            // The optional IdPlicscomSubDevice child has the form "type_serial".
                            // Its first part becomes the subdevice's device type and its second
                            // part replaces the serial number: "ABC_12345" gives type ABC and
                            // serial 12345.
                            XmlNode idPlicscomSubDevice = vvoScanIdentification.SelectSingleNode("DevScanId:IdPlicscomSubDevice", vvoNsmgr);
                            if (idPlicscomSubDevice != null)
                            {
                                deviceType = idPlicscomSubDevice.Attributes.GetNamedItem("vvoident:plicscomSubDevice").Value;
                            }

                            if (!String.IsNullOrEmpty(deviceType))
                            {
                                String[] arrSubDevice = deviceType.Split('_');
                                if (arrSubDevice.Length == 2)
                                {
                                    generalDeviceType = arrSubDevice[0];
                                    realSerialnumber = arrSubDevice[1];
                                }
                            }
                            XmlNode fd = xmlInformationDoc.CreateElement("FoundDevice");

                            xmlInformationDoc.DocumentElement.AppendChild(fd);
                            AddAttribute(fd, "ManufacturerId", manufacturerId);
                            AddAttribute(fd, "Address", addressValue);
                            AddAttribute(fd, "DeviceTypeId", deviceTypeId);
                            AddAttribute(fd, "SubDeviceType", subDeviceType);
                            AddAttribute(fd, "DeviceName", deviceName);

                            if (String.IsNullOrEmpty(realSerialnumber))
                            {
                                AddAttribute(fd, "Serialnumber", serialnumberValue);
                            }
                            else
                            {
                                AddAttribute(fd, "Serialnumber", realSerialnumber);
                            }

                            AddAttribute(fd, "Tag", tagName);

                            // For a subdevice, its catalogue ID is looked up by type, and a P3
                            // flag is set if the mapping knows the type. Its tag is reduced to the
                            // text between the first '(' and the last ')'.
                            if (!String.IsNullOrEmpty(generalDeviceType))
                            {
                                AddAttribute(fd, "DeviceTypeIdPlicscomSubdevice", generalDeviceType);
                                String plicscomCatalogueID = SearchForCatalogueID(manufacturerId, generalDeviceType, catalogue);
                                if (!String.IsNullOrEmpty(plicscomCatalogueID))
                                {
                                    AddAttribute(fd, "CatalogIdPlicscomSubdevice", plicscomCatalogueID);
                                }
                                if (identifier.IsP3Device(manufacturerId, null, generalDeviceType))
                                    {
                                    AddAttribute(fd, "P3Subdevice", "true");
                                     }
                                String newTagValue = ExtractTAGFromOldMixedAdvertisingInformation(tagName);
                                AddAttribute(fd, "TagSubdevice", newTagValue);
                                AddAttribute(fd, "SerialnumberSubdevice", realSerialnumber);
                            }

                            // For the listed device types, a device name that ends in "2" gets a
                            // DeviceType of "2" followed by its last word: "Sensor 12" gives
                            // "212". A name with no space after its first character gets none.
                            // AddDevice later turns this attribute into a DeviceType parameter
                            // patch.
                            List<String> DevTypesMultiChannel = new List<String>() { "162140", "162160", "162340", "162360", "162840", "162860" };
                            if (DevTypesMultiChannel.Contains(deviceTypeId) && deviceName.EndsWith("2"))
                            {
                                string newDeviceType = "2";
                                int pos = deviceName.LastIndexOf(' ');
                                if(pos > 0)
                                {
                                    newDeviceType += deviceName.Substring(pos + 1, deviceName.Length - (pos + 1));
                                    AddAttribute(fd, "DeviceType", newDeviceType);
                                }                              
                            }

                            // Get information about the catalog entry, which fits to the device.
                            ArrayList result = SearchCatalogue(manufacturerId, deviceTypeId, subDeviceType, null, catalogue);

                            // if there is no unique result, we try to identify the generic variant
                            if (result.Count != 1)
                            {
                                String newDeviceTypeId = identifier.GetGenericTypeId(deviceTypeId, m_genType);
                                String newManufacturerId = identifier.GetGenericManufacturerId(deviceTypeId, m_genType);
                                if (newDeviceTypeId != null && newManufacturerId != null)
                                {
                                    manufacturerId = newManufacturerId;
                                    result = SearchCatalogue(manufacturerId, newDeviceTypeId, null, null, catalogue);
                                    deviceTypeId = newDeviceTypeId;
                                }
                            }
                            // Same ending as the VVODevice branch: the first match identifies the
                            // device, identifier's patch is appended, and an unmatched FoundDevice
                            // is removed.
                            if (result.Count > 0)
                            {
                                AddDevice(fd, vvoScanIdentification, result[0] as IPACTwareCatalogueNode, manufacturerId, deviceTypeId, subDeviceType);
                                XmlNode dpp = identifier.GetDtmParameterPatch(deviceTypeId);
                                if (dpp != null)
                                {
                                    fd.AppendChild(xmlInformationDoc.ImportNode(dpp, true));
                                }
                            }
                            else
                            {
                                xmlInformationDoc.DocumentElement.RemoveChild(fd);
                            }
                        }
                    }
                }
            }
            return solutionFound;
        }

        /// <summary>
        /// Returns the text between the first '(' and the last ')'. For "Level (LT-01)", pos1 is 6
        /// and pos2 is 12, giving Substring(7, 5), which is "LT-01". Nested parentheses are kept:
        /// "A (B (C))" gives "B (C)".
        /// </summary>
        private String ExtractTAGFromOldMixedAdvertisingInformation(String TAG)
        {
            int pos1 = TAG.IndexOf('(');
            int pos2 = TAG.LastIndexOf(')');
                            
            return TAG.Substring(pos1 + 1, pos2 - pos1 -1);
        }

        /// <summary>
        /// Creates a FoundDevice with status unknown for each fdthartdevice:HARTDevice element, and
        /// returns true if there was any. A catalogue match turns the status to identified through
        /// AddDevice; otherwise it stays unknown and the device becomes a job for GetCurrentJob.
        /// The manufacturer ID must parse as an integer: a missing or non-numeric ID throws and
        /// ends the identify call.
        /// </summary>
        private bool IdentifyHartDevices(XmlDocument xmlScanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            bool solutionFound = false;
            XmlNodeList HartDevices = xmlScanResponse.GetElementsByTagName("fdthartdevice:HARTDevice");
            foreach (XmlNode hartDevice in HartDevices)
            {
                solutionFound = true;
                String manufacturerId = GetSafeAttribute(hartDevice, "fdthart:manufacturerId");
                String deviceTypeId = GetSafeAttribute(hartDevice, "fdthart:deviceTypeId");
                String subDeviceType = GetSafeAttribute(hartDevice, "fdthart:subDeviceType");
                String addr = GetAddress(hartDevice);
                String tag = GetTag(hartDevice);

                XmlNode fd = xmlInformationDoc.CreateElement("FoundDevice");
   
                xmlInformationDoc.DocumentElement.AppendChild(fd);
                AddAttribute(fd, "status", "unknown");
                AddAttribute(fd, "ManufacturerId", manufacturerId);
                AddAttribute(fd, "Address", addr);
                AddAttribute(fd, "DeviceTypeId", deviceTypeId);
                AddAttribute(fd, "SubDeviceType", subDeviceType);
                AddAttribute(fd, "Tag", tag);

                // Manufacturer 98 first asks identifier for step instructions. When they exist,
                // they are imported and the device stays unknown until AddInformation and
                // JobFinished complete it. Either way, such a device gets its own patch with HART
                // address, tag and serial number.
                if (Int32.Parse(manufacturerId) == 98)
                {
                    XmlNode steps = identifier.GetVvoSteps(deviceTypeId, tag, addr, clsVEGAidentifier.Communication.HART);
                    if (steps != null)
                    {
                        fd.AppendChild(xmlInformationDoc.ImportNode(steps, true));
                    }
                    else
                    {
                        SearchAndAddDevices(fd, hartDevice, manufacturerId, deviceTypeId, subDeviceType, catalogue);
                        // The second search packs manufacturer and device type into one number,
                        // with the manufacturer shifted left by eight bits: manufacturer 17 and
                        // type 3 give 17*256 | 3 = 4355. Both searches run, and a match from
                        // either one sets the status to identified.
                        String deviceType = ((Int32.Parse(manufacturerId) << 8) | Int32.Parse(deviceTypeId)).ToString();
                        SearchAndAddDevices(fd, hartDevice, manufacturerId, deviceType, subDeviceType, catalogue);
                    }
                    XmlNode dpp = xmlInformationDoc.CreateNode(XmlNodeType.Element, "DtmParameterPatch", null);
                    AddDtmAddressPatch(dpp, hartDevice, "HART");
                    AddDtmTagPatch(dpp, hartDevice);
                    AddDtmSerialNumberPatch(dpp, hartDevice);

                    fd.AppendChild(dpp);
                }
                else
                {
                    // Other manufacturers get no step lookup and no patch beyond what AddDevice
                    // builds; the same two searches decide their status.
                    SearchAndAddDevices(fd, hartDevice, manufacturerId, deviceTypeId, subDeviceType, catalogue);
                    String deviceType = ((Int32.Parse(manufacturerId) << 8) | Int32.Parse(deviceTypeId)).ToString();
                    SearchAndAddDevices(fd, hartDevice, manufacturerId, deviceType, subDeviceType, catalogue);
                }
            }
            return solutionFound;
        }

        /// <summary>
        /// Profibus scan entries carry no manufacturer, so the first search uses null, which
        /// matches any manufacturer, and filters by clsVEGAidentifier.uuidProfibus through the
        /// busType test. Exactly one match identifies the device. Otherwise step instructions from
        /// identifier turn it into an unknown job with its own patch. Without steps, the generic
        /// type and manufacturer for m_genType are tried.
        /// </summary>
        private bool IdentifyProfibusDevices(XmlDocument xmlScanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            bool solutionFound = false;
            XmlNodeList DPV1Devices = xmlScanResponse.GetElementsByTagName("fdtprofidevice:ProfibusDevice");
            foreach (XmlNode dpv1Device in DPV1Devices)
            {
                solutionFound = true;
                String deviceTypeId = GetSafeAttribute(dpv1Device, "fdt:deviceTypeId");
                String subDeviceType = GetSafeAttribute(dpv1Device, "fdt:subDeviceType");
                String manufacturerId = null;
                String addr = GetAddress(dpv1Device);

                XmlNode fd = xmlInformationDoc.CreateElement("FoundDevice");

                xmlInformationDoc.DocumentElement.AppendChild(fd);
                AddAttribute(fd, "status", "unknown");
                AddAttribute(fd, "Address", addr);
                AddAttribute(fd, "DeviceTypeId", deviceTypeId);
                AddAttribute(fd, "SubDeviceType", subDeviceType);

                ArrayList result = SearchCatalogue(manufacturerId, deviceTypeId, subDeviceType, clsVEGAidentifier.uuidProfibus, catalogue);
                if (result.Count == 1)
                {
                    AddDevice(fd, dpv1Device, result[0] as IPACTwareCatalogueNode, manufacturerId, deviceTypeId, subDeviceType);
                }
                else
                {

                    XmlNode steps = identifier.GetVvoSteps(deviceTypeId, null, addr, clsVEGAidentifier.Communication.Profibus);
                    if (steps != null)
                    {
                        fd.AppendChild(xmlInformationDoc.ImportNode(steps, true));
                        XmlNode dpp = xmlInformationDoc.CreateNode(XmlNodeType.Element, "DtmParameterPatch", null);
                        AddDtmAddressPatch(dpp, dpv1Device, "Profibus");
                        AddDtmTagPatch(dpp, dpv1Device);
                        AddDtmSerialNumberPatch(dpp, dpv1Device);

                        fd.AppendChild(dpp);
                    }
                    else
                    {
                        // The generic path needs both the type and the manufacturer.
                        // SearchAndAddDevices then identifies the device with its first match and
                        // passes no subdevice type. If either lookup fails, or nothing matches,
                        // the device stays unknown.
                        String newDeviceTypeId = identifier.GetGenericTypeId(deviceTypeId, m_genType);
                        manufacturerId = identifier.GetGenericManufacturerId(deviceTypeId, m_genType);
                        if (newDeviceTypeId != null && manufacturerId != null)
                        {
                            result = SearchCatalogue(manufacturerId, newDeviceTypeId, null, null, catalogue);
                            deviceTypeId = newDeviceTypeId;
                            SearchAndAddDevices(fd, dpv1Device, manufacturerId, deviceTypeId, null, catalogue);
                        }
                    }
                }
            }
            return solutionFound;
        }

        /// <summary>
        /// Returns the attribute of the child found by the XPath, or an empty string when the child
        /// or the attribute is missing. Because of the empty string, the vendor check can call
        /// ToUpper without a null test.
        /// </summary>
        private String GetModbusDeviceInfo(XmlNode device, XmlNamespaceManager nsmgr, String childNode, String attribute)
        {
            XmlNode node = device.SelectSingleNode(childNode, nsmgr);
            if (node == null)
                return String.Empty;
            XmlAttribute attrAddress = node.Attributes[attribute];
            if (attrAddress == null)
                return String.Empty;

            return attrAddress.Value;
        }

        /// <summary>
        /// Reads fdtmodbusdevice:ModbusDevice entries and returns true if any exist. Unlike the VVO
        /// path, an unmatched FoundDevice stays in the document without a status, so SolutionCount
        /// and GetCurrentJob both pass over it.
        /// </summary>
        private bool IdentifyModbusDevices(XmlDocument xmlScanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            bool solutionFound = false;
             
            XmlNamespaceManager modbusNsmgr = new XmlNamespaceManager(xmlScanResponse.NameTable);
            modbusNsmgr.AddNamespace("fdtmodbusdevice", "x-schema:DTMModbusDeviceSchema.xml");
            modbusNsmgr.AddNamespace("mb", "x-schema:FDTModbusAddressSchema.xml");

            XmlNodeList DPV1Devices = xmlScanResponse.GetElementsByTagName("fdtmodbusdevice:ModbusDevice");
            foreach (XmlNode dpv1Device in DPV1Devices)
            {
                solutionFound = true;
                String vendorName = GetModbusDeviceInfo(dpv1Device, modbusNsmgr, "fdtmodbusdevice:IdManufacturer", "vendorName");
                String productCode = GetModbusDeviceInfo(dpv1Device, modbusNsmgr, "fdtmodbusdevice:IdTypeID", "productCode");

                // Only vendors whose names start with "ZALVAREN", ignoring case, are recorded.
                // Other Modbus devices are still counted toward solutionFound.
                if (vendorName.ToUpper().StartsWith("ZALVAREN"))
                {
                    // Without a table entry, the device is recorded with manufacturer "98" and
                    // empty type IDs.
                    String manufacturerId = "98";
                    String deviceTypeId = "";
                    String subDeviceType="";
                    if (modbusIdentifyDevices != null)
                    {
                        // The table is keyed by vendor name and then by product code. A known
                        // vendor with an unknown product still replaces the default manufacturer
                        // ID while the type IDs stay empty.
                        Manufacturer manufacturer = modbusIdentifyDevices.GetManufacturer(vendorName);
                        if (manufacturer != null)
                        {
                            manufacturerId = manufacturer.ManufacturerId;
                            ModbusDevice modbusDevice = manufacturer.DeviceList.GetItemByProductName(productCode);
                            if (modbusDevice != null)
                            {
                                deviceTypeId = modbusDevice.DeviceTypeId;
                                subDeviceType = modbusDevice.SubdeviceTypeId;
                            }
                        }
                    }

                    // The slave address is empty rather than null when missing, so an Address
                    // attribute is always written.
                    String addr = GetModbusDeviceInfo(dpv1Device, modbusNsmgr, "mb:ModbusSerial", "slaveAddress");

                    XmlNode fd = xmlInformationDoc.CreateElement("FoundDevice");

                    xmlInformationDoc.DocumentElement.AppendChild(fd);
                    AddAttribute(fd, "ManufacturerId", manufacturerId);
                    AddAttribute(fd, "DeviceTypeId", deviceTypeId);
                    AddAttribute(fd, "SubDeviceType", subDeviceType);
                    AddAttribute(fd, "Address", addr);

                    ArrayList result = SearchCatalogue(manufacturerId, deviceTypeId, subDeviceType, null, catalogue);
                    if (result.Count > 0)
                    {
                        AddDevice(fd, dpv1Device, result[0] as IPACTwareCatalogueNode, manufacturerId, deviceTypeId, subDeviceType);
                        XmlNode dpp = identifier.GetDtmParameterPatch(deviceTypeId);
                        if (dpp != null)
                        {
                            fd.AppendChild(xmlInformationDoc.ImportNode(dpp, true));
                        }
                    }
                }
            }
            return solutionFound;
        }

        /// <summary>
        /// Starts a fresh result document, dropping earlier results, and fills it from the scan
        /// response. Any exception is swallowed. Malformed scan XML fails before the old document
        /// is replaced, so the previous results survive. A later failure keeps whatever was built
        /// up to that point, along with the prefix map from the last completed run.
        /// </summary>
        public void IdentifyDevices(String scanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            try
            {
                XmlDocument xmlScanResponse = new XmlDocument();
                xmlScanResponse.LoadXml(scanResponse);

                xmlInformationDoc = new XmlDocument();
                xmlInformationDoc.CreateNode(XmlNodeType.Document, "VEGAidentify", null);

                // Every XPath in the solution and job methods starts from this root element name.
                XmlNode root = xmlInformationDoc.CreateNode(XmlNodeType.Element, "VEGAidentify", null);
                xmlInformationDoc.AppendChild(root);

                bool solutionFound = false;
                bool solutionFoundProfibus = false;

                // VVO devices:
                solutionFound = IdentifyVvoDevices(xmlScanResponse, catalogue);

                // Each later pass runs only when no earlier pass saw any entry. A scan that holds
                // both VVO and HART entries therefore yields only the VVO devices.
                if (!solutionFound)
                {
                    // HART devices:
                    solutionFound = IdentifyHartDevices(xmlScanResponse, catalogue);
                }
                
                // MODBUS:
                if (!solutionFound)
                {
                    solutionFound = IdentifyModbusDevices(xmlScanResponse, catalogue);
                }

                if (!solutionFound)
                {
                    // dpv1 devices
                    solutionFoundProfibus = IdentifyProfibusDevices(xmlScanResponse, catalogue);
                }

                // Only a Profibus hit switches dns to the DPV1 schema; every other outcome,
                // including no devices at all, selects the HART schema.
                nsmgrInformationDoc = new XmlNamespaceManager(xmlInformationDoc.NameTable);

                nsmgrInformationDoc.AddNamespace("dns", solutionFoundProfibus ? "x-schema:FDTProfibusDPV1CommunicationSchema.xml" : "x-schema:FDTHARTCommunicationSchema.xml");
                nsmgrInformationDoc.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            }
            catch (XmlException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Appends to the existing result document, so IdentifyDevices must have run first to
        /// create the root. Each protocol runs only while the earlier ones found nothing, so the
        /// first protocol that finds device entries ends the chain.
        /// </summary>
        public void IdentifyNewDevices(XmlDocument scanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue)
        {
            // Unlike IdentifyDevices, Profibus is tried before Modbus here. Neither the document
            // nor its prefix map is reset, so new FoundDevice elements follow the existing ones
            // and existing solution indices keep their meaning.
            try
            {
                bool solutionFound = false;

                // VVO devices:
                solutionFound = IdentifyVvoDevices(scanResponse, catalogue);

                if(!solutionFound)
                {
                    solutionFound = IdentifyHartDevices(scanResponse, catalogue);
                }

                if (!solutionFound)
                {
                    solutionFound = IdentifyProfibusDevices(scanResponse, catalogue);
                }

                if (!solutionFound)
                {
                    solutionFound = IdentifyModbusDevices(scanResponse, catalogue);
                }
            }
            catch (XmlException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Feeds one communication response into the current job. The response is searched first as
        /// a HART DataExchangeResponse and then as a Profibus ReadResponse. With no
        /// CommunicationData, no current job or no DeviceTypeId, the method returns without change.
        /// Identifier maps the byteArray attribute to a subdevice type. When that succeeds, the IDs
        /// and the P3 flag are rewritten; the pending transaction is marked done either way.
        /// Malformed response XML throws out of this method.
        /// </summary>
        public void AddInformation(String response)
        {
            XmlDocument xmlInformation = new XmlDocument();
            xmlInformation.LoadXml(response);
            XmlNode commdata;

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlInformation.NameTable);
            nsmgr.AddNamespace("dns", "x-schema:FDTHARTCommunicationSchema.xml");
            nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

            String xpath = "/dns:FDT/dns:DataExchangeResponse/fdt:CommunicationData";
            commdata = xmlInformation.SelectSingleNode(xpath, nsmgr);

            if (commdata == null)
            {
                XmlNamespaceManager nsmgrDPV1 = new XmlNamespaceManager(xmlInformation.NameTable);
                nsmgrDPV1.AddNamespace("dns", "x-schema:FDTProfibusDPV1CommunicationSchema.xml");
                nsmgrDPV1.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

                String xpathDPV1 = "/dns:FDT/dns:ReadResponse/fdt:CommunicationData";
                commdata = xmlInformation.SelectSingleNode(xpathDPV1, nsmgrDPV1);
            }
            if (commdata == null)
                return;

            // First, provide the information to our xmlInformationDoc
            XmlNode device = GetCurrentJob();
            if (device == null)
                return;

            XmlNode transaction = device.SelectSingleNode("ToDo/Transaction[@todo='yes']");

            String deviceTypeId = GetSafeAttribute(device, "DeviceTypeId");
            if (deviceTypeId == null)
                return;

            String commresult = GetSafeAttribute(commdata, "byteArray");
            String subDevicetype = identifier.GetSubDeviceId(deviceTypeId, commresult);
            if (subDevicetype != null)
            {
                String _deviceTypeId = identifier.GetVEGAdeviceId(deviceTypeId, subDevicetype);
                String _manufacturerId = identifier.GetOEMmanufacturerId(deviceTypeId, commresult);
                // Each attribute replaces its earlier value. A null from a lookup leaves the old
                // value in place, because AddAttribute skips nulls.
                AddAttribute(xmlInformationDoc, device, "DeviceTypeId", _deviceTypeId);
                if (identifier.IsP3Device(_manufacturerId, _deviceTypeId, subDevicetype))
                {
                    AddAttribute(xmlInformationDoc, device, "P3device", "true");
                }
                AddAttribute(xmlInformationDoc, device, "SubDeviceType", subDevicetype);
                AddAttribute(xmlInformationDoc, device, "ManufacturerId", _manufacturerId);
            }
            transaction.Attributes["todo"].Value = "done.";
        }

        /// <summary>
        /// The current job is the first FoundDevice in document order whose status is unknown. Once
        /// JobFinished sets identified or unresolved, the next call returns the following unknown
        /// device, or null when none is left.
        /// </summary>
        public XmlNode GetCurrentJob()
        {
            if (xmlInformationDoc == null)
                return null;

            XmlNode device = xmlInformationDoc.SelectSingleNode("/VEGAidentify/FoundDevice[@status='unknown']");

            return device;
        }


        // This method is part of the process:
        // AddInformation -> JobFinished -> JobSetCommunicationReference
        // 
        // set the status of current Job to "identified" or "unresolved" to pass on to next Job.
        public void JobFinished()
        {
            XmlNode device = GetCurrentJob();
            if (device != null)
            {
                String deviceTypeId = GetSafeAttribute(device, "DeviceTypeId");
                String subDeviceType = GetSafeAttribute(device, "SubDeviceType");
                String manufacturerId = GetSafeAttribute(device, "ManufacturerId");

                ArrayList foundCatalogItems = SearchCatalogue(manufacturerId, deviceTypeId, subDeviceType, null, m_Addin.PWBO.Catalogue.Collection);
                if (foundCatalogItems.Count == 1)
                {
                    AddAttribute(device, "catalogueId", (foundCatalogItems[0] as IPACTwareCatalogueNode).Id);
                    AddAttribute(device, "DeviceName", identifier.GetDeviceName(subDeviceType));

                    XmlNode todo = device.SelectSingleNode("ToDo");
                    device.RemoveChild(todo);
                    device.Attributes["status"].Value = "identified";
                }
                else
                {
                    String genericDeviceTypeId = identifier.GetGenericTypeId(deviceTypeId, m_genType);
                    String genericManufacturerId = identifier.GetGenericManufacturerId(deviceTypeId, m_genType);

                    // Either generic lookup may return null; a null manufacturer then matches any
                    // manufacturer in this search.
                    foundCatalogItems = SearchCatalogue(genericManufacturerId, genericDeviceTypeId, null, null, m_Addin.PWBO.Catalogue.Collection);
                    if (foundCatalogItems.Count == 1)
                    {
                        AddAttribute(device, "catalogueId", (foundCatalogItems[0] as IPACTwareCatalogueNode).Id);
                        AddAttribute(device, "DeviceName", identifier.GetDeviceName(subDeviceType));

                        XmlNode todo = device.SelectSingleNode("ToDo");
                        device.RemoveChild(todo);
                        device.Attributes["status"].Value = "identified";
                    }
                    else { 
                        device.Attributes["status"].Value = "unresolved";
                    }
                }
            }
        }

        // Find the description block in xmlInformationDoc that has this item as a parent,
        // and set the communicationReference to the right value.

        // At the end, this is a VERY dumb function to replace one string with the other. It's
        // our way to reference the HART command in the DTM creation parameter file to the actual
        // HART command within this VEGAidentify.xml file.
        public void JobSetCommunicationReference(String refid)
        {
            // Replaces every communicationReference attribute still set to $COMMREF under
            // FoundDevice elements that have the current job's address. The XPath starts with //,
            // so although it is evaluated from the job node it scans the whole document.
            // Placeholders of other devices with the same address are rewritten too. Call it only
            // while a job is current and has an Address attribute.
            XmlNode device = GetCurrentJob();
            String selectedDescriptions = "//FoundDevice[@Address='";
            selectedDescriptions +=  device.Attributes["Address"].Value;
            selectedDescriptions += "']//*[@communicationReference='$COMMREF']";

            XmlNodeList commandsList = device.SelectNodes(selectedDescriptions);

            foreach (XmlNode command in commandsList)
            {
                command.Attributes["communicationReference"].Value = refid;
            }
        }

        /// <summary>
        /// Counts FoundDevice elements whose status is exactly identified. Ignored, unknown,
        /// unresolved and status-less entries are left out, and the count is 0 before any document
        /// exists.
        /// </summary>
        public int SolutionCount
        {
            get
            {
                if (xmlInformationDoc != null)
                    return xmlInformationDoc.SelectNodes("/VEGAidentify/FoundDevice[@status='identified']").Count;
                return 0;
            }
        }

        /// <summary>
        /// Indexes the identified devices in document order; an index at or beyond the count gives
        /// null. Ignoring a device changes its status, so indices shift: after IgnoreSolution(0),
        /// the former solution 1 becomes solution 0.
        /// </summary>
        public XmlNode Solution(int i)
        {
            if (xmlInformationDoc != null)
            {
                XmlNodeList solutions = xmlInformationDoc.SelectNodes("/VEGAidentify/FoundDevice[@status='identified']");
                if (solutions.Count > i)
                    return solutions.Item(i);
            }
            return null;
        }
        public XmlNode Solution(String address)
        {
            if (xmlInformationDoc != null)
            {
               foreach( XmlNode solution in xmlInformationDoc.SelectNodes("/VEGAidentify/FoundDevice[@status='identified']"))
               {
                   // substring search:
                   if( solution.Attributes.GetNamedItem("Address").Value.ToLower().EndsWith(address.ToLower()))
                   {
                         return solution;
                   }
               }
            }
            return null;
        }

        /// <summary>
        /// Gives null when the index is out of range, because GetSafeAttribute accepts a null node.
        /// </summary>
        public String SolutionSerialnumber(int i)
        {
            XmlNode solution = Solution(i);
            return GetSafeAttribute(solution, "Serialnumber");
        }


        /// <summary>
        /// Packs one solution into four values: false, the address wrapped in clsIPaddress, the
        /// device name and the tag. An out-of-range index gives null, not an empty array.
        /// </summary>
        public object[] SolutionDescription(int i)
        {
            object[] result = null;

            XmlNode solution = Solution(i);
            if (solution != null)
            {
                String address = GetSafeAttribute(solution, "Address");
                String deviceName = GetSafeAttribute(solution, "DeviceName");
                String tag = GetSafeAttribute(solution, "Tag");

                result = new object[4];
                result[0] = false;
                result[1] = new clsIPaddress(address);
                result[2] = deviceName;
                result[3] = tag;
            }
            return result;
        }


        /// <summary>
        /// Five-value form that adds the serial number. A tag of the form "Name (inner)" is cut to
        /// the part after " (" without the closing parenthesis, so "Probe (LT-01)" gives "LT-01".
        /// Device types 160765 and 160766 keep their tag whole, as does any tag with no separator
        /// or with several.
        /// </summary>
        public object[] BluetoothSolutionDescription(int i)
        {
            object[] result = null;

            XmlNode solution = Solution(i);
            if (solution != null)
            {
                String address = GetSafeAttribute(solution, "Address");
                String deviceName = GetSafeAttribute(solution, "DeviceName");
                String tag = GetSafeAttribute(solution, "Tag");
                String deviceTypeId = GetSafeAttribute(solution, "DeviceTypeId");
                if (tag != null && deviceTypeId != "160765" && deviceTypeId != "160766")
                {
                    String[] arrtag = tag.TrimEnd(')').Split(new string[] { " (" }, StringSplitOptions.None);
                    if (arrtag.Length == 2)
                        tag = arrtag[1];
                }
                String serialnumber = GetSafeAttribute(solution, "Serialnumber");

                result = new object[5];
                result[0] = false;
                result[1] = new clsIPaddress(address);
                result[2] = deviceName;
                result[3] = tag;
                result[4] = serialnumber;
            }
            return result;
        }

        /// <summary>
        /// Saves only when a file name is given and its directory already exists; no directory is
        /// created.
        /// </summary>
        public void LogIdentifiedDevices(String fn)
        {
            if (!String.IsNullOrEmpty(fn) && Directory.Exists(Path.GetDirectoryName(fn)))
            {
                xmlInformationDoc.Save(fn);
            }
        }

        /// <summary>
        /// The attribute is set to report an error, so any caller that refers to this method fails
        /// to build.
        /// </summary>
        [Obsolete("Who needs such a function?", true)]
        public XmlNodeList Solutions(String status)
        {
            if (xmlInformationDoc != null)
            {
                return xmlInformationDoc.SelectNodes("/VEGAidentify/FoundDevice[@status='" + status + "']");
            }
            return null;
        }

        /// <summary>
        /// Overwrites the status with 'identified but ignored', which removes the device from
        /// SolutionCount and from all later Solution indices.
        /// </summary>
        public void IgnoreSolution(int i)
        {
            XmlNode solution = Solution(i);
            if (solution != null)
            {
                AddAttribute(xmlInformationDoc, solution, "status", "identified but ignored");
            }
        }

        /// <summary>
        /// Finds the device by address suffix, as Solution(String) does, and marks the first match
        /// as ignored. Other devices whose addresses end in the same text stay identified.
        /// </summary>
        public void IgnoreSolution(String adress)
        {
            XmlNode solution = Solution(adress);
            if (solution != null)
            {
                AddAttribute(xmlInformationDoc, solution, "status", "identified but ignored");
            }
        }

          /// <summary>
          /// Marks as ignored every FoundDevice whose address is not in the list, whatever its
          /// status, including unknown or unresolved devices. The text "Random:" is removed before
          /// comparing, so "Random:AA:BB" matches "AA:BB". The comparison is exact and
          /// case-sensitive, and a device without an address is compared as an empty string.
          /// </summary>
          public void IgnoreSolutions(List<String> selectedBluetoothMacs)
        {
            XmlNodeList solutions = xmlInformationDoc.SelectNodes("/VEGAidentify/FoundDevice");
            foreach (XmlNode solution in solutions)
            {
                String address = (GetSafeAttribute(solution, "Address") ?? String.Empty).Replace("Random:","");
                if (!selectedBluetoothMacs.Contains(address))
                {
                    XmlAttribute newAttr = xmlInformationDoc.CreateAttribute("status");
                    newAttr.Value = "identified but ignored";
                    solution.Attributes.Append(newAttr);
                }
           }
        }
    }
}
