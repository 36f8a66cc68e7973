using System;
using System.Xml;
using System.Windows.Forms;

namespace ZALVAREN.ProjectWizzardPW5
{
    /// <summary>
    /// Zusammenfassung für VEGAidentifier.
    /// </summary>
    public class clsVEGAidentifier
    {
        /// <summary>
        /// Unknown takes neither branch in FDT, VvoConnect or VvoDisconnect, so it yields elements
        /// without the default namespace or bus attributes.
        /// </summary>
        public enum Communication { Unknown, HART, Profibus };
        /// <summary>
        /// GetVvoSteps writes this value as the guidCommunication attribute of the Connect element
        /// for HART; uuidProfibus plays the same part for Profibus.
        /// </summary>
        public static string uuidHART = "036D1498-387B-11D4-86E1-00E0987270B9";
        public static string uuidProfibus = "036D1499-387B-11D4-86E1-00E0987270B9";
        public static string uuidFF = "036D1691-387B-11D4-86E1-00E0987270B9";

        /// <summary>
        /// Holds the catalogue that every query reads, and it also creates every node that the
        /// builder methods return, because XmlNode.AppendChild only accepts nodes owned by the same
        /// document.
        /// </summary>
        private XmlDocument xmlZalvarenDevices;

        public clsVEGAidentifier()
        {
            xmlZalvarenDevices = new XmlDocument();
            string directory = System.IO.Path.GetDirectoryName(GetType().Assembly.Location);
            // The path is built from the assembly location, not from the working directory. Load
            // throws when the file is missing or is not well-formed XML, so no instance exists
            // without a loaded catalogue.
            xmlZalvarenDevices.Load(directory + @"\VEGAdevices.xml");
        }

        ~clsVEGAidentifier()
        {
        }

        /// <summary>
        /// Finds the subType whose SubDeviceTypeId equals the argument, searching the '98' list
        /// first. The second query runs only when the first finds nothing, so an id present in both
        /// lists resolves to the '98' entry. Returns null when neither list has it.
        /// </summary>
        private XmlNode GetDevice(string SubDeviceType)
        {
            string xpath = "/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType/subDeviceList/subType[@SubDeviceTypeId = '" + SubDeviceType + "']";
            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xpath);
            if (node != null)
                return node;

            xpath = "/VEGAdevices/deviceIdentList[@manufacturerId='5654347']/deviceType/subDeviceList/subType[@SubDeviceTypeId = '" + SubDeviceType + "']";
            return xmlZalvarenDevices.SelectSingleNode(xpath);
        }

        public string GetDeviceName(string SubDeviceType)
        {
            XmlNode node = GetDevice(SubDeviceType);
            if (node != null)
            {
                // The null return below happens only when GetDevice finds no subType in either
                // manufacturer list.
                return node.Attributes["DeviceName"].Value;
            }
            return null;
        }

        /// <summary>
        /// Falls back to the genericDevices entry with the same SubDeviceTypeId. It returns
        /// String.Empty, not null, when neither node exists or the found node has no Communication
        /// attribute.
        /// </summary>
        public string GetCommunicationString(string SubDeviceType)
        {
            XmlNode node = GetDevice(SubDeviceType);
            if (node == null)
                node = GetGenericDevice(SubDeviceType);
            if (node != null)
            {
                XmlAttribute attrb = node.Attributes["Communication"];
                if (attrb != null)
                    return attrb.Value;
            }
            return String.Empty;
        }

        /// <summary>
        /// Maps a sub-device type to its CatalogueTypeId. An unknown type, or an entry without that
        /// attribute, is returned unchanged; for example, an unlisted "1234" gives back "1234".
        /// </summary>
        public string GetCatTypeId(string SubDeviceType)
        {
            string devICE = SubDeviceType;
            XmlNode node = GetDevice(SubDeviceType);
            if (node != null)
            {
                XmlAttribute attrb = node.Attributes["CatalogueTypeId"];
                if (attrb != null)
                    devICE = attrb.Value;
            }
            return devICE;
        }

        /// <summary>
        /// Searches only the '98' list and needs both ids to match. When nothing matches, or the
        /// entry has no VEGAdeviceID attribute, it returns deviceTypeId itself.
        /// </summary>
        public string GetVEGAdeviceId(string deviceTypeId, string subDeviceType)
        {
            string VEGAdeviceId = deviceTypeId;
            string xpath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" + deviceTypeId + "']" +
                      "/subDeviceList/subType[@SubDeviceTypeId='" + subDeviceType + "']";
            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xpath);
            if (node != null)
            {
                XmlAttribute attrb = node.Attributes["VEGAdeviceID"];
                if (attrb != null)
                    VEGAdeviceId = attrb.Value;
            }
            return VEGAdeviceId;
        }

        /// <summary>
        /// Scans every subType of the device type in the '98' list. Each entry whose ReadResponse
        /// occurs anywhere in readResponse and carries OEMmanufacturerId overwrites the result, so
        /// the last matching entry in document order wins. The default is "98". Any exception ends
        /// the scan and returns the value found up to that point.
        /// </summary>
        public string GetOEMmanufacturerId(string deviceTypeId, string readResponse)
        {
            string OEMmanufacturerId = "98";
            string xpath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" + deviceTypeId + "']" +
                      "/subDeviceList/subType";
            try
            {
                foreach (XmlNode node in xmlZalvarenDevices.SelectNodes(xpath))
                {
                    string response = node.Attributes["ReadResponse"].Value;
                    // This is a substring test: a ReadResponse of "0401" matches "78330401ff"
                    // because IndexOf returns 4. An empty ReadResponse matches every readResponse,
                    // because IndexOf of an empty string returns 0.
                    if (readResponse.IndexOf(response) >= 0)
                    {
                        XmlAttribute attrb = node.Attributes["OEMmanufacturerId"];
                        if (attrb != null)
                        {
                            OEMmanufacturerId = attrb.Value; 
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return OEMmanufacturerId;
        }

        /// <summary>
        /// Needs an exact match of manufacturer, device type and SubDeviceTypeId. Returns
        /// String.Empty when there is no such entry or it has no DeviceTypeIdP3 attribute.
        /// </summary>
        public string GetDeviceTypeIdP3(string manufacturerId, string deviceTypeId, string subDeviceType)
        {
            string xpath = string.Format(
                        "/VEGAdevices/deviceIdentList[@manufacturerId='{0}']/deviceType[@DeviceTypeId='{1}']" +
                        "/subDeviceList/subType[@SubDeviceTypeId='{2}']", manufacturerId, deviceTypeId, subDeviceType);
            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xpath);
            if (node != null)
            {
                XmlAttribute attrb = node.Attributes["DeviceTypeIdP3"];
                if (attrb != null)
                    return attrb.Value;
            }
            return String.Empty;
        }

        /// <summary>
        /// Reads the clonedDevices section, not deviceIdentList, and both attributes must match. An
        /// exception from the query is written to the console, and String.Empty is returned as for
        /// a miss.
        /// </summary>
        public string GetCloneId(string manufacturerId, string deviceTypeId)
        {
            string xpath = string.Format(@"/VEGAdevices/clonedDevices/device[@ManufacturerId='{0}' and @DeviceTypeId='{1}']",
                                         manufacturerId, deviceTypeId);
            try
            {
                XmlNode node = xmlZalvarenDevices.SelectSingleNode(xpath);
                if (node != null)
                {
                    XmlAttribute attrb = node.Attributes["CatDeviceTypeId"];
                    if (attrb != null)
                        return attrb.Value;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return String.Empty;
        }

        /// <summary>
        /// Works in the reverse direction of GetDeviceTypeIdP3: it selects the subType by its
        /// SubDeviceTypeIdP3 and returns that entry's SubDeviceTypeId, or String.Empty.
        /// </summary>
        public string GetSubDeviceTypeIdP2(string manufacturerId, string deviceTypeId, string subDeviceType)
        {
            string xpath = string.Format(
                        "/VEGAdevices/deviceIdentList[@manufacturerId='{0}']/deviceType[@DeviceTypeId='{1}']" +
                        "/subDeviceList/subType[@SubDeviceTypeIdP3='{2}']", manufacturerId, deviceTypeId, subDeviceType);
            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xpath);
            if (node != null)
            {
                XmlAttribute attrb = node.Attributes["SubDeviceTypeId"];
                if (attrb != null)
                    return attrb.Value;
            }
            return String.Empty;
        }

        /// <summary>
        /// Compares the two ids as integers, so "098" counts as 98. Text that is not a number makes
        /// int.Parse throw a FormatException, while null returns false before any parsing.
        /// </summary>
        public bool IsZalvarenDevice(string manufacturerId)
        {
            if (manufacturerId == null)
                return false;
            return int.Parse(manufacturerId) == 98 || int.Parse(manufacturerId) == 5654347;
        }

        /// <summary>
        /// Only placeholder {1} appears in the format string, so the result depends on deviceTypeId
        /// alone, compared with the SubDeviceTypeId of genericDevices entries.
        /// </summary>
        public bool IsGenericDevice(string manufacturerId, string deviceTypeId)
        {
            string xpath = string.Format(
                        "/VEGAdevices/genericDevices/device[@SubDeviceTypeId='{1}']", manufacturerId, deviceTypeId);

            return xmlZalvarenDevices.SelectSingleNode(xpath) != null;
        }

        /// <summary>
        /// A null manufacturerId widens the search to the device types of every deviceIdentList.
        /// Otherwise the device type must sit under that manufacturer.
        /// </summary>
        public bool IsP2Device(string manufacturerId, string deviceTypeId)
        {
            string xpath;
            if (manufacturerId == null)
            {
                xpath = string.Format(
                            "/VEGAdevices/deviceIdentList/deviceType[@DeviceTypeId='{0}']", deviceTypeId);
            }
            else
            {
                xpath = string.Format(
                            "/VEGAdevices/deviceIdentList[@manufacturerId='{0}']/deviceType[@DeviceTypeId='{1}']",
                            manufacturerId, deviceTypeId);
            }

            return xmlZalvarenDevices.SelectSingleNode(xpath) != null;
        }

        /// <summary>
        /// With a null manufacturerId, deviceTypeId is compared with DeviceTypeIdP3 across all
        /// lists. Otherwise subDeviceType is compared with SubDeviceTypeIdP3 under that
        /// manufacturer, and only placeholders {0} and {2} are used.
        /// </summary>
        public bool IsP3Device(string manufacturerId, string deviceTypeId, string subDeviceType)
        {
            string xpath;
            if (manufacturerId == null)
            {
                xpath = string.Format(
                            "/VEGAdevices/deviceIdentList/deviceType/subDeviceList/" +
                            "subType[@DeviceTypeIdP3='{0}']", deviceTypeId);
            }
            else
            {
                xpath = string.Format(
                            "/VEGAdevices/deviceIdentList[@manufacturerId='{0}']/deviceType/subDeviceList/" +
                            "subType[@SubDeviceTypeIdP3='{2}']", manufacturerId, deviceTypeId, subDeviceType);
            }

            return xmlZalvarenDevices.SelectSingleNode(xpath) != null;
        }

        /// <summary>
        /// Identifies the sub-device in three steps. First it cuts the response to the
        /// subDeviceList's answerLength. Then it looks for a subType whose byteArray equals the cut
        /// response exactly. If that fails, it scans the ReadResponse substrings. It returns null
        /// when no step finds a match.
        /// </summary>
        public string GetSubDeviceId(string deviceTypeId, string transactionResponse)
        {
            string subDeviceTypeId = null;

            //check answerlenght - HART Revision 6 has changed HART-Protocol
            string xpath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" + deviceTypeId + "']" +
                      "/subDeviceList";
            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xpath);
            if (node != null)
            {
                XmlAttribute attrb = node.Attributes["answerLength"];
                if (attrb != null)
                {
                    // For example, with answerLength 20 a 60-character response keeps its first 20
                    // characters. A response shorter than the given length makes Substring throw
                    // ArgumentOutOfRangeException.
                    int length = int.Parse(attrb.Value);
                    transactionResponse = transactionResponse.Substring(0, length);
                }
            }

            //e.g. 783354400503800401045400000000000000a500000000030100200219
            xpath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" + deviceTypeId + "']" +
                      "/subDeviceList/subType[Evaluate/DataExchangeResponse/CommunicationData/@byteArray='" + transactionResponse + "']";
            XmlNode node2 = xmlZalvarenDevices.SelectSingleNode(xpath);
            if (node2 != null)
            {
                subDeviceTypeId = node2.Attributes["SubDeviceTypeId"].Value;
            }

            if (subDeviceTypeId == null)
            {
                xpath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" +
                            deviceTypeId + "']" + "/subDeviceList/subType";
                // This runs only after the exact byteArray match has failed. Every subType whose
                // ReadResponse occurs in the response overwrites the result, so the last match in
                // document order wins.
                foreach (XmlNode node3 in xmlZalvarenDevices.SelectNodes(xpath))
                {
                    string response = node3.Attributes["ReadResponse"].Value;
                    if (transactionResponse.IndexOf(response) >= 0)
                    {
                        subDeviceTypeId = node3.Attributes["SubDeviceTypeId"].Value;
                    }
                }
            }
            return subDeviceTypeId;
        }

        /// <summary>
        /// Returns the DtmParameterPatch child of the subType found by GetDevice. The result is
        /// null when there is no such subType or the entry has no such child.
        /// </summary>
        public XmlNode GetDtmParameterPatch(string SubDeviceType)
        {
            XmlNode node = GetDevice(SubDeviceType);
            if (node != null)
            {
                return node.SelectSingleNode("DtmParameterPatch");
            }
            return null;
        }

        private XmlNode GetGenericDevice(string SubDeviceType)
        {
             string xpath = "/VEGAdevices/genericDevices/device[@SubDeviceTypeId = '" + SubDeviceType + "']";
             return xmlZalvarenDevices.SelectSingleNode(xpath);
        }

        private XmlNode GetGenericDevice4Communication(string Communication)
        {
             string xpath = "/VEGAdevices/genericDevices/device[@Communication = '" + Communication + "']";
             return xmlZalvarenDevices.SelectSingleNode(xpath);
        }

        /// <summary>
        /// Prefers the generic entry for the sub-device type and otherwise takes the first generic
        /// entry with the given Communication value. Returns null only when both queries miss.
        /// </summary>
        public string GetGenericTypeId(string SubDeviceType, string Communication)
        {
            XmlNode node = GetGenericDevice(SubDeviceType);
            if (node == null)
                node = GetGenericDevice4Communication(Communication);
            if (node != null)
            {
                return node.Attributes["CatDeviceTypeId"].Value;
            }
            return null;
        }

        public string GetGenericManufacturerId(string SubDeviceType, string Communication)
        {
            XmlNode node = GetGenericDevice(SubDeviceType);
            if (node == null)
                node = GetGenericDevice4Communication(Communication);
            if (node != null)
            {
                return node.Attributes["ManufacturerId"].Value;
            }
            return null;
        }

        /// <summary>
        /// The attribute is created by the catalogue document so it can be appended to nodes from
        /// that document. A name such as "xmlns:fdt" is passed as the qualified name.
        /// </summary>
        private void AddAttribute(XmlNode node, string name, string val)
        {
            XmlAttribute attr = xmlZalvarenDevices.CreateAttribute(name);
            attr.Value = val;
            node.Attributes.Append(attr);
        }

        /// <summary>
        /// Namespaced overload; VvoConnect uses it to produce the fdt:tag attribute.
        /// </summary>
        private void AddAttribute(XmlNode node, string prefix, string name, string val, string namespaceURI)
        {
            XmlAttribute attr = xmlZalvarenDevices.CreateAttribute(prefix, name, namespaceURI);
            attr.Value = val;
            node.Attributes.Append(attr);
        }

        /// <summary>
        /// Creates the FDT wrapper element. HART and Profibus each get their own default schema
        /// namespace, and Unknown gets none. The fdt prefix declaration is added for every value.
        /// </summary>
        private XmlNode FDT(Communication com)
        {
            XmlNode node = xmlZalvarenDevices.CreateElement("FDT");
            if (Communication.HART == com)
                AddAttribute(node, "xmlns", "x-schema:FDTHARTCommunicationSchema.xml");
            else if (Communication.Profibus == com)
                AddAttribute(node, "xmlns", "x-schema:FDTProfibusDPV1CommunicationSchema.xml");
            AddAttribute(node, "xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
            return node;
        }

        /// <summary>
        /// Returns an FDT wrapper around a ConnectRequest. HART puts the tag into an fdt:tag
        /// attribute and the address into a ShortAddress child element. Profibus puts the address
        /// into busAddress and sets api to "0". Unknown leaves the request empty.
        /// </summary>
        private XmlNode VvoConnect(string tag, string address, Communication com)
        {
            XmlNode fdt = FDT(com);

            XmlNode node = xmlZalvarenDevices.CreateElement("ConnectRequest");
            XmlNode shortAddress = null;
            switch (com)
            {
                case Communication.HART:
                    AddAttribute(node, "fdt", "tag", tag, "x-schema:FDTDataTypesSchema.xml");
                    shortAddress = xmlZalvarenDevices.CreateElement("ShortAddress");
                    AddAttribute(shortAddress, "shortAddress", address);
                    break;
                case Communication.Profibus:
                    AddAttribute(node, "busAddress", address);
                    AddAttribute(node, "api", "0");
                    break;
            }
            if (shortAddress != null)
                node.AppendChild(shortAddress);
            fdt.AppendChild(node);
            return fdt;
        }

        /// <summary>
        /// The request always carries the literal text $COMMREF, the same value each transaction
        /// gets in GetVvoSteps. Only Profibus adds busAddress and api, and HART adds nothing.
        /// </summary>
        private XmlNode VvoDisconnect(string address, Communication com)
        {
            XmlNode fdt = FDT(com);

            XmlNode node = xmlZalvarenDevices.CreateElement("DisconnectRequest");
            AddAttribute(node, "communicationReference", "$COMMREF");
            switch (com)
            {
                case Communication.HART:
                    break;
                case Communication.Profibus:
                    AddAttribute(node, "busAddress", address);
                    AddAttribute(node, "api", "0");
                    break;
            }
            fdt.AppendChild(node);
            return fdt;
        }

        /// <param name="deviceTypeId">ZALVAREN DeviceTypeId</param>
        public XmlNode GetVvoSteps(string deviceTypeId, string tag, string address, Communication com)
        {
            XmlNode xmlTodo = xmlZalvarenDevices.CreateElement("ToDo");

            XmlNode xmlConnect = xmlZalvarenDevices.CreateElement("Connect");
            xmlTodo.AppendChild(xmlConnect);
            switch (com)
            {
                case Communication.HART:
                    AddAttribute(xmlConnect, "guidCommunication", uuidHART);
                    break;
                case Communication.Profibus:
                    AddAttribute(xmlConnect, "guidCommunication", uuidProfibus);
                    break;
            }
            xmlConnect.AppendChild(VvoConnect(tag, address, com));


            string xpath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" + deviceTypeId + "']/Todo";
            XmlNodeList todoNodeList = xmlZalvarenDevices.SelectNodes(xpath);
            foreach (XmlNode todo in todoNodeList)
            {
                XmlNode xmlTransaction = xmlZalvarenDevices.CreateElement("Transaction");
                xmlTodo.AppendChild(xmlTransaction);
                AddAttribute(xmlTransaction, "todo", "yes");
                XmlNode xmlFDT = FDT(com);

                XmlNode trans = xmlZalvarenDevices.CreateElement(todo.Attributes["command"].Value);
                foreach (XmlAttribute attrb in todo.Attributes)
                {
                    //skip the attribute "command"
                    if (attrb.Name == "command") continue;
                    AddAttribute(trans, attrb.Name, attrb.Value);
                }
                foreach (XmlNode child in todo.ChildNodes)
                    trans.AppendChild(child.CloneNode(true));

                AddAttribute(trans, "communicationReference", "$COMMREF");
                xmlFDT.AppendChild(trans);
                xmlTransaction.AppendChild(xmlFDT);
            }

            XmlNode xmlDisconnect = xmlZalvarenDevices.CreateElement("Disconnect");
            xmlDisconnect.AppendChild(VvoDisconnect(address, com));
            xmlTodo.AppendChild(xmlDisconnect);
            if (todoNodeList.Count <= 0)
                return null;
            return xmlTodo; 
        }
    }
}
