/*
 * Answers device identification questions with XPath queries against VEGAdevices.xml.
 * clsVEGAidentifier loads that file once from the assembly folder into a single XmlDocument that
 * every method shares. Lookups use manufacturer id 98 or 5654347, the device type id and the sub
 * device type id. When nothing matches, most of them return an empty string, null or the input
 * value. The same document also creates the FDT request nodes that GetVvoSteps puts together into
 * a connect, transaction and disconnect sequence. RS232_Manager lists COM ports, probing each one
 * with the Win32 CreateFile call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;

namespace ZALVAREN.ProjectWizzardPW6
{
    //
    // data structures and helper classes
    //

    public class clsVEGAidentifier
    {
        /// <summary>
        /// Unknown adds no communication-specific attributes in the request builders below.
        /// </summary>
        public enum Communication { Unknown, HART, Profibus}; 

        /// <summary>
        /// The HART and Profibus GUIDs are written as the guidCommunication attribute of the
        /// Connect element in GetVvoSteps.
        /// </summary>
        public static string uuidHART = "036D1498-387B-11D4-86E1-00E0987270B9";
        public static string uuidProfibus = "036D1499-387B-11D4-86E1-00E0987270B9";
        public static string uuidFF = "036D1691-387B-11D4-86E1-00E0987270B9";


        /// <summary>
        /// Loaded once in the constructor and never reloaded. Nodes created by the vvo builders
        /// belong to this document, so they can be appended into its trees without importing.
        /// </summary>
        private XmlDocument xmlZalvarenDevices;

        public clsVEGAidentifier()
        {
            xmlZalvarenDevices = new XmlDocument();
            // Load throws when VEGAdevices.xml is not in the folder of the executing assembly, so
            // construction fails instead of giving an empty lookup.
            string executablePath = System.IO.Path.GetDirectoryName(GetType().Assembly.Location);
            xmlZalvarenDevices.Load(executablePath + @"\VEGAdevices.xml");
        }

        ~clsVEGAidentifier()
        {
        }


        /// <summary>
        /// Get the Node from our local XML
        /// </summary>
        /// <param name="SubDeviceType"></param>
        /// <returns></returns>
        private XmlNode GetDevice(string SubDeviceType)
        {
            // first search with ZALVAREN manufacturer id (98)
            string xPath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType/subDeviceList/subType[@SubDeviceTypeId = '" + SubDeviceType + "']";
            // SelectSingleNode returns the first match in document order, so a repeated
            // SubDeviceTypeId under manufacturer 98 is hidden by the earlier entry.
            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xPath);
            if (node != null)
                return node;
            else
            {
                // then search with OEM manufacturer id (5654347)
                xPath = @"/VEGAdevices/deviceIdentList[@manufacturerId='5654347']/deviceType/subDeviceList/subType[@SubDeviceTypeId = '" + SubDeviceType + "']";
                // Null here means neither manufacturer list knows the sub type, and callers treat
                // that as not found.
                XmlNode nodeOEM = xmlZalvarenDevices.SelectSingleNode(xPath);
                return nodeOEM;
            }
        }

        public string GetDeviceName(string SubDeviceType)
        {
            XmlNode node = GetDevice(SubDeviceType);
            // Returns null when nothing matches. A matching subType without a DeviceName attribute
            // throws NullReferenceException.
            if (node != null)
                return node.Attributes["DeviceName"].Value;
            else
                return null;
        }


        public string GetCommunicationString(string SubDeviceType)
        {
            XmlNode node = GetDevice(SubDeviceType);
            if (node == null)
            {
                // Falls back to the genericDevices section, keyed by the same sub type id, so
                // generic devices can still report a communication type.
                node = GetGenericDevice(SubDeviceType);
            }

            if (node != null)
            {
                XmlAttribute attr = node.Attributes["Communication"];
                if (attr != null)
                    return attr.Value;
            }
            // The empty string covers both cases: no node, and a node without a Communication
            // attribute.
            return string.Empty;
        }

        public string GetCatTypeId(string SubDeviceType)
        {
            // The input is also the default, so an unknown sub type, or one without
            // CatalogueTypeId, comes back unchanged.
            string catId = SubDeviceType;
            XmlNode node = GetDevice(SubDeviceType);
            if (node != null)
            {
                XmlAttribute attr = node.Attributes["CatalogueTypeId"];
                if (attr != null)
                    catId = attr.Value;
            }
            return catId;
        }

        public string GetVEGAdeviceId(string deviceTypeId, string subDeviceType)
        {
            // Unlike GetDevice, this searches only manufacturer 98 and the device type must also
            // match. Otherwise deviceTypeId is returned as given.
            string zalvarenDeviceId = deviceTypeId;

            string xPath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" + deviceTypeId + "']/subDeviceList/subType[@SubDeviceTypeId='" + subDeviceType + "']";

            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xPath);
            if (node != null)
            {
                XmlAttribute attr = node.Attributes["VEGAdeviceID"];
                if (attr != null)
                    zalvarenDeviceId = attr.Value;
            }

            return zalvarenDeviceId;
        }

        public string GetOEMmanufacturerId(string deviceTypeId, string readResponse)
        {
            // Returned when no subType's ReadResponse text occurs in readResponse.
            string oemMId = "98";

            string xPath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" + deviceTypeId + "']/subDeviceList/subType";
            // Any exception ends the scan and returns whatever oemMId held at that point. Examples
            // are a subType without ReadResponse or a null readResponse.
            try
            {
                XmlNodeList nodeList = xmlZalvarenDevices.SelectNodes(xPath);
                foreach (XmlNode node in nodeList)
                {
                    string searchString = node.Attributes["ReadResponse"].Value;
                    // Each matching subType overwrites oemMId, so when several match, the last one
                    // in document order wins.
                    if (readResponse.IndexOf(searchString) >= 0)
                    {
                        XmlAttribute attr = node.Attributes["OEMmanufacturerId"];
                        if (attr != null)
                            oemMId = attr.Value;
                    }
                }
            }
            catch (System.Exception )
            { }

            return oemMId;
        }





        public string GetDeviceTypeIdP3(string manufacturerId, string deviceTypeId, string subDeviceType)
        {
            // All three keys must match. Returns an empty string when the subType or its
            // DeviceTypeIdP3 attribute is missing.
            string xPath = string.Format("/VEGAdevices/deviceIdentList[@manufacturerId='{0}']/deviceType[@DeviceTypeId='{1}']/subDeviceList/subType[@SubDeviceTypeId='{2}']", manufacturerId, deviceTypeId, subDeviceType);

            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xPath);
            if (node != null)
            {
                XmlAttribute attr = node.Attributes["DeviceTypeIdP3"];
                if (attr != null)
                {
                    return attr.Value;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Firmware G      232 to 239
        /// Old firmware    1906
        /// </summary>
        /// <param name="manufacturerId"></param>
        /// <param name="subDeviceType"></param>
        /// <returns></returns>
        public string GetSubDeviceTypeIdP3(string manufacturerId, string subDeviceType)
        {
            // Stays 0 for sub types outside the three ranges, and the XPath then looks for
            // DeviceTypeId '0'.
            int deviceTypeId = 0;

            // Convert.ToInt32 throws FormatException for non-numeric text and turns null into 0.
            int subDevTypId = Convert.ToInt32(subDeviceType);
            // Example: "11063" falls in 11061 to 11068 and selects 232, while "12165" selects
            // 1906. The ranges do not overlap, so at most one assignment applies.
            if (subDevTypId >= 11061 && subDevTypId <= 11068)
                deviceTypeId = 232;

            if (subDevTypId >= 14061 && subDevTypId <= 14068)
                deviceTypeId = 1906;

            if (subDevTypId >= 12161 && subDevTypId <= 12168)
                deviceTypeId = 1906;


            // The device type here comes from the range check, so the lookup depends only on
            // manufacturerId and subDeviceType.
            string xPath = string.Format("/VEGAdevices/deviceIdentList[@manufacturerId='{0}']/deviceType[@DeviceTypeId='{1}']/subDeviceList/subType[@SubDeviceTypeId='{2}']", manufacturerId, deviceTypeId, subDeviceType);

            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xPath);
            if (node != null)
            {
                XmlAttribute attr = node.Attributes["SubDeviceTypeIdP3"];
                if (attr != null)
                {
                    return attr.Value;
                }
            }
            return string.Empty;
        }

        public string GetCloneId(string manufacturerId, string deviceTypeId)
        {
            // Searches the clonedDevices section, whose attribute is written ManufacturerId,
            // unlike manufacturerId in deviceIdentList.
            string xPath = string.Format("/VEGAdevices/clonedDevices/device[@ManufacturerId='{0}' and @DeviceTypeId='{1}']",
                manufacturerId, deviceTypeId);
            try
            {
                XmlNode node = xmlZalvarenDevices.SelectSingleNode(xPath);
                if (node != null)
                {
                    XmlAttribute attr = node.Attributes["CatDeviceTypeId"];
                    if (attr != null)
                    {
                        return attr.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors only go to the console, and the caller gets the same empty string as for
                // no match.
                Console.WriteLine(ex.Message);
            }
            return string.Empty;
        }

        public string GetSubDeviceTypeIdP2(string manufacturerId, string deviceTypeId, string subDeviceType)
        {
            // Works the other way round from GetSubDeviceTypeIdP3. It finds the subType whose
            // SubDeviceTypeIdP3 equals the given value and returns its SubDeviceTypeId.
            string xPath = string.Format("/VEGAdevices/deviceIdentList[@manufacturerId='{0}']/deviceType[@DeviceTypeId='{1}']/subDeviceList/subType[@SubDeviceTypeIdP3='{2}']", manufacturerId, deviceTypeId, subDeviceType);

            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xPath);
            if (node != null)
            {
                XmlAttribute attr = node.Attributes["SubDeviceTypeId"];
                if (attr != null)
                {
                    return attr.Value;
                }
            }
            return string.Empty;
        }

        public bool IsZalvarenDevice(string manufacturerId)
        {
            // A null id is treated as not a Zalvaren device, but non-numeric text makes int.Parse
            // throw. "098" parses to 98 and counts.
            if (manufacturerId == null)
                return false;
            else
                return (int.Parse(manufacturerId) == 98) || (int.Parse(manufacturerId) == 5654347);
        }

        public bool IsGenericDevice(string manufacturerId, string deviceTypeId)
        {
            // Only deviceTypeId goes into the query, compared against the SubDeviceTypeId
            // attribute of the generic devices.
            string xPath = string.Format("/VEGAdevices/genericDevices/device[@SubDeviceTypeId='{1}']", manufacturerId, deviceTypeId);
            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xPath);

            if (node != null)
                return true;
            else
                return false;
        }

        public bool IsP2Device(string manufacturerId, string deviceTypeId)
        {
            string xPath;
            // A null manufacturerId widens the search to every deviceIdentList entry.
            if (manufacturerId == null)
                xPath = string.Format("/VEGAdevices/deviceIdentList/deviceType[@DeviceTypeId='{0}']", deviceTypeId);
            else
                xPath = string.Format("/VEGAdevices/deviceIdentList[@manufacturerId='{0}']/deviceType[@DeviceTypeId='{1}']", manufacturerId, deviceTypeId);

            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xPath);

            if (node != null)
                return true;
            else
                return false;
        }

        public bool IsP3Device(string manufacturerId, string deviceTypeId, string subDeviceType)
        {
            string xPath;
            // The two branches test different attributes. With no manufacturer, deviceTypeId is
            // compared with DeviceTypeIdP3. Otherwise subDeviceType is compared with
            // SubDeviceTypeIdP3, and deviceTypeId does not enter the query.
            if (manufacturerId == null)
                xPath = string.Format("/VEGAdevices/deviceIdentList/deviceType/subDeviceList/subType[@DeviceTypeIdP3='{0}']", deviceTypeId);
            else
                xPath = string.Format("/VEGAdevices/deviceIdentList[@manufacturerId='{0}']/deviceType/subDeviceList/subType[@SubDeviceTypeIdP3='{2}']", manufacturerId, deviceTypeId, subDeviceType);

            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xPath);

            if (node != null)
                return true;
            else
                return false;
        }

        public string GetSubDeviceId(string deviceTypeId, string transactionResponse)
        {
            // Stays null when no subType matches, and null is then what the caller receives.
            string searchString = null;

            string xPath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" + deviceTypeId + @"']/subDeviceList";
            XmlNode subDeviceListNode = xmlZalvarenDevices.SelectSingleNode(xPath);
            if (subDeviceListNode != null)
            {
                XmlAttribute answerLength = subDeviceListNode.Attributes["answerLength"];
                if (answerLength != null)
                {
                    // Cuts the response down to its first answerLength characters before both
                    // matches below. Substring throws ArgumentOutOfRangeException when the
                    // response is shorter than that.
                    transactionResponse = transactionResponse.Substring(0, int.Parse(answerLength.Value));
                }
            }

            // First tries an exact match of the whole response, possibly shortened, against a
            // byteArray under Evaluate/DataExchangeResponse/CommunicationData.
            xPath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" + deviceTypeId + 
                @"']/subDeviceList/subType[Evaluate/DataExchangeResponse/CommunicationData/@byteArray='" + transactionResponse + @"']";

            XmlNode node = xmlZalvarenDevices.SelectSingleNode(xPath);
            if (node != null)
            {
                searchString = node.Attributes["SubDeviceTypeId"].Value;
            }

            // The fallback checks whether each ReadResponse occurs in the response, and the last
            // matching subType in document order wins. A subType without ReadResponse throws here.
            if (searchString == null)
            {
                xPath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" + deviceTypeId + @"']/subDeviceList/subType";

                XmlNodeList nodeList = xmlZalvarenDevices.SelectNodes(xPath);
                foreach (XmlNode n in nodeList)
                {
                    string SubString = n.Attributes["ReadResponse"].Value;
                    if (transactionResponse.IndexOf(SubString) >= 0)
                        searchString = n.Attributes["SubDeviceTypeId"].Value;
                }
            }



            return searchString;
        }


        public XmlNode GetDtmParameterPatch(string SubDeviceType)
        {
            // Returns the DtmParameterPatch child of the sub type node, or null when either the
            // sub type or that child is missing.
            XmlNode node = GetDevice(SubDeviceType);
            if (node != null)
                return node.SelectSingleNode("DtmParameterPatch");
            else
                return null;
        }

        /// <summary>
        /// Get the generic Node from our local XML
        /// </summary>
        /// <param name="SubDeviceType"></param>
        /// <returns></returns>
        private XmlNode GetGenericDevice(string SubDeviceType)
        {
            string xPath = @"/VEGAdevices/genericDevices/device[@SubDeviceTypeId = '" + SubDeviceType + "']";
            return xmlZalvarenDevices.SelectSingleNode(xPath);
        }
        /// <summary>
        /// Get the generic Node from our local XML
        /// </summary>
        /// <param name="Communication"></param>
        /// <returns></returns>
        private XmlNode GetGenericDevice4Communication(string Communication)
        {
            string xPath = @"/VEGAdevices/genericDevices/device[@Communication = '" + Communication + "']";
            return xmlZalvarenDevices.SelectSingleNode(xPath);
        }

        public string GetGenericTypeId(string SubDeviceType, string Communication)
        {
            // Lookup order: first a generic entry for this exact sub type, then the first generic
            // entry for the communication. A found node without CatDeviceTypeId throws.
            XmlNode node = GetGenericDevice(SubDeviceType);
            if (node == null)
                node = GetGenericDevice4Communication(Communication);

            if (node != null)
                return node.Attributes["CatDeviceTypeId"].Value;
            else
                return null;
        }

        public string GetGenericManufacturerId(string SubDeviceType, string Communication)
        {
            // Uses the same lookup order as GetGenericTypeId, so both calls reach the same generic
            // device and give a matching type and manufacturer pair.
            XmlNode node = GetGenericDevice(SubDeviceType);
            if (node == null)
                node = GetGenericDevice4Communication(Communication);

            if (node != null)
                return node.Attributes["ManufacturerId"].Value;
            else
                return null;
        }


        //
        // definitions for vvo-generation
        //

        private void AddAttribute(XmlNode node, string name, string val)
        {
            // Creating the attribute through the shared document makes that document its owner,
            // which Append needs for the document's own nodes.
            XmlAttribute attr = xmlZalvarenDevices.CreateAttribute(name);
            attr.Value = val;
            node.Attributes.Append(attr);
        }

        private void AddAttribute(XmlNode node, string prefix, string name, string val, string namespaceURI)
        {
            // Namespace-qualified variant, used for the fdt:tag attribute of the HART connect
            // request.
            XmlAttribute attr = xmlZalvarenDevices.CreateAttribute(prefix, name, namespaceURI);
            attr.Value = val;
            node.Attributes.Append(attr);
        }

        private XmlNode FDT(Communication com)
        {
            // Each call returns a new FDT element, because a node can have only one parent, and
            // every request body needs its own wrapper.
            XmlNode fdt = xmlZalvarenDevices.CreateElement("FDT");
            // The default xmlns selects the HART or the Profibus DPV1 communication schema.
            // Unknown gets none, but the fdt prefix declaration is always added.
            if (Communication.HART == com)
                AddAttribute(fdt, "xmlns", "x-schema:FDTHARTCommunicationSchema.xml");
            else if (Communication.Profibus == com)
                AddAttribute(fdt, "xmlns", "x-schema:FDTProfibusDPV1CommunicationSchema.xml");
            AddAttribute(fdt, "xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

            return fdt;
        }

        private XmlNode VvoConnect(string tag, string address, Communication com)
        {
            XmlNode fdt = FDT(com);

            XmlNode connectRequest = xmlZalvarenDevices.CreateElement("ConnectRequest");

            XmlNode shortAddress = null;

            // HART identifies the device by a tag attribute plus a ShortAddress child. Profibus
            // puts busAddress and api="0" on the request itself. Unknown leaves an empty
            // ConnectRequest.
            switch (com)
            {
                case Communication.HART:
                    AddAttribute(connectRequest, "fdt", "tag", tag, "x-schema:FDTDataTypesSchema.xml");
                    shortAddress = xmlZalvarenDevices.CreateElement("ShortAddress");
                    AddAttribute(shortAddress, "shortAddress", address);
                    break;

                case Communication.Profibus:
                    AddAttribute(connectRequest, "busAddress", address);
                    AddAttribute(connectRequest, "api", "0");
                    break;

            }
            if (shortAddress != null)
                connectRequest.AppendChild(shortAddress);

            fdt.AppendChild(connectRequest);

            return fdt;
        }

        private XmlNode VvoDisconnect(string address, Communication com)
        {
            XmlNode fdt = FDT(com);

            XmlNode disconnectRequest = xmlZalvarenDevices.CreateElement("DisconnectRequest");
            // The literal $COMMREF is written as the communication reference. Only Profibus needs
            // more attributes on the disconnect request.
            AddAttribute(disconnectRequest, "communicationReference", "$COMMREF");

            switch (com)
            {
                case Communication.HART:
                    break;

                case Communication.Profibus:
                    AddAttribute(disconnectRequest, "busAddress", address);
                    AddAttribute(disconnectRequest, "api", "0");
                    break;

            }

            fdt.AppendChild(disconnectRequest);

            return fdt;
        }

        public XmlNode GetVvoSteps(string deviceTypeId, string tag, string address, Communication com)
        {
            XmlNode todo = xmlZalvarenDevices.CreateElement("ToDo");

            XmlNode connect = xmlZalvarenDevices.CreateElement("Connect");
            todo.AppendChild(connect);

            switch (com)
            {
                case Communication.HART:
                    AddAttribute(connect, "guidCommunication", uuidHART);
                    break;

                case Communication.Profibus:
                    AddAttribute(connect, "guidCommunication", uuidProfibus);
                    break;
            }

            connect.AppendChild(VvoConnect(tag, address, com));


            string xPath = @"/VEGAdevices/deviceIdentList[@manufacturerId='98']/deviceType[@DeviceTypeId='" + deviceTypeId + @"']/Todo";
            XmlNodeList nodeList = xmlZalvarenDevices.SelectNodes(xPath);
            foreach (XmlNode nodeTodo in nodeList)
            {
                XmlNode trans = xmlZalvarenDevices.CreateElement("Transaction");
                todo.AppendChild(trans);

                AddAttribute(trans, "todo", "yes");
                XmlNode fdt = FDT(com);
                // The command attribute gives the element its name. Every other attribute is
                // copied onto it and every child is deep-cloned, so the source XML stays
                // unchanged.
                XmlNode dcmd = xmlZalvarenDevices.CreateElement(nodeTodo.Attributes["command"].Value);
                foreach (XmlAttribute attrTodo in nodeTodo.Attributes)
                {
                    if (attrTodo.Name == "command")
                        continue;

                    AddAttribute(dcmd, attrTodo.Name, attrTodo.Value);
                }
                foreach (XmlNode childTodo in nodeTodo.ChildNodes)
                {
                    dcmd.AppendChild(childTodo.CloneNode(true));
                }
                // Added after the copied attributes, so every transaction carries the $COMMREF
                // reference, like the disconnect request.
                AddAttribute(dcmd, "communicationReference", "$COMMREF");

                fdt.AppendChild(dcmd);
                trans.AppendChild(fdt);
            }

            XmlNode disconnect = xmlZalvarenDevices.CreateElement("Disconnect");
            disconnect.AppendChild(VvoDisconnect(address, com));

            todo.AppendChild(disconnect);

            return (nodeList.Count > 0) ? todo : null;
        }

    }

    //
    // Lists of available ports
    //

    public static class RS232_Manager
    {
        /// <summary>
        /// Win32 CreateFile. The handle comes back as an int, so IsPortAvailable compares it with
        /// -1.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int CreateFile(
              string lpFileName,
              uint dwDesiredAccess,
              uint dwShareMode,
              uint lpSecurityAttributes,
              uint dwCreationDisposition,
              uint dwFlagsAndAttributes,
              uint hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern uint CloseHandle(int hObject);


        [DllImport("kernel32.dll")]
        internal static extern int GetLastError();


        public static List<string> GetListOfAvailablePorts()
        {
            List<string> serialPorts = new List<string>();

            // The settings are kept under HKEY_CURRENT_USER, and the key is created on first use
            // so later runs find it.
            Microsoft.Win32.RegistryKey pathKey =
                  Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\ZALVAREN\ProjectWizzard\HWconfig");

            if (pathKey == null)
                pathKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ZALVAREN\ProjectWizzard\HWconfig");

            // When the values are absent, the defaults are ports 1 to 16 with auto detection on. A
            // value stored with a non-integer type makes the cast throw.
            int maxPort = (int)pathKey.GetValue("maxRS232", 16);
            bool autoDetect = ((int)pathKey.GetValue("autoDetect", 1)) != 0;

            for (int i = 1; i <= maxPort; i++)
            {
                // With autoDetect off, every port from 1 to maxPort is listed without probing.
                // Names come out as "COM 3", with a space.
                if (!autoDetect || IsPortAvailable(i))
                    serialPorts.Add("COM " + i.ToString());
            }

            return serialPorts;
        }

        private static bool IsPortAvailable(int com)
        {
            bool retVal = true;

            int ComHandle = -1;
            // Opens the device path \\.\COMn for read and write, with no sharing and only if it
            // already exists, so a port that does not exist fails to open.
            ComHandle = CreateFile("\\\\.\\COM" + com.ToString(),
              0xc0000000,
              0,
              0,
              3,
              0,
              0);
            if (-1 == ComHandle)
            {
                int err = GetLastError();
                // Access denied means the port exists but another process holds it, so it still
                // counts as available. Any other error marks the port as absent, and a successful
                // open is closed again at once.
                if (5 != err)   // ERROR_ACCESS_DENIED
                    retVal = false;
            }
            else
                CloseHandle(ComHandle);

            return retVal;
        }
    }
}
