using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Timers;
using System.Windows;
using System.Xml;
using PWID.Enumerations;
using PWID.Interfaces;
using ZALVAREN.DtmLib;
using ZALVAREN.ProjectWizzardPW6;
using VVOInterfaceLib;

namespace ZALVAREN.ProjectWizzardPW6
{
    ///<summary>
	/// Some helper functions for dealing with PACTware: avoiding
	/// repeating lengthy namespace references and this.
	///</summary>
    public static class PactwareActions
    {
        /// Return the catalogue ID of the first entry with a given name.
        /// If none can be found, null is returned.
        public static string GetCatalogueId(ReadOnlyCollection<IPACTwareCatalogueNode> catalogue,
            string name)
        {
            // Returns the Id of the first node whose Name matches exactly (case-sensitive); later
            // duplicates are ignored.
            int nSize = catalogue.Count;
            string theName;

            for (int i = 0; i < nSize; i++)
            {
                theName = catalogue[i].Name;

                if (theName == name)
                    return catalogue[i].Id;
            }

            return null;
        }

        
        /// <summary>
        /// Looks a node up by its descriptor Id instead of its display name; returns null when no
        /// entry matches.
        /// </summary>
        public static IPACTwareCatalogueNode GetCatalogueNodeByCatalogueId(ReadOnlyCollection<IPACTwareCatalogueNode> catalogue, string catalogueID)
        {
            int nSize = catalogue.Count;
            string theId;
            for (int i = 0; i < nSize; i++)
            {
                theId = catalogue[i].Id;

                if (theId == catalogueID)
                    return catalogue[i];
            }

            return null;
        }

        /// <summary>
        /// Like GetCatalogueId, but returns the whole node so the caller can read more than the Id.
        /// </summary>
        public static IPACTwareCatalogueNode GetCatalogueNode(ReadOnlyCollection<IPACTwareCatalogueNode> catalogue, string name)
        {
            var nSize = catalogue.Count;
            for (var i = 0; i < nSize; i++)
            {
                var theName = catalogue[i].Name;

                if (theName == name)
                    return (catalogue[i]);
            }

            return null;
        }


        /// <summary>
        /// Only operator and maintainer roles may start a scan; every other role gets false.
        /// </summary>
        public static bool CheckUserRole(Addin addinBase)
        {
            bool havePrivilege = ((addinBase.PWBO.UserRole == PACTwareEnumUserRole.PACT_OPERATOR)
                || (addinBase.PWBO.UserRole == PACTwareEnumUserRole.PACT_MAINTAINER));
            return havePrivilege;
        }


        /// <summary>
        /// Depth-first search that stops at the first DEVICE node, so a large tree with an early
        /// device returns quickly.
        /// </summary>
        public static bool AnyDeviceConnected(IPACTwareProjectNode node)
        {
            // item is a device -> true
            if (node.NodeTyp == PACTwareEnumProjectNodeTyp.DEVICE)
                return true;

            // recursive scanning
            foreach (IPACTwareProjectNode n in node.Children)
            {
                if (AnyDeviceConnected(n))
                    return true;
            }

            // item has no children -> nix connected
            return false;
        }

        /// <summary>
        /// Berechnet einmalig für alle Jobs, ob ein Bluetooth DTM online ist. Ansonsten wäre das bei jedem StepXXX der Fall!
        /// </summary>
        /// <returns>True wenn ein Bluetooth DTM online ist</returns>
        public static bool IsABluetoothDtmOnline()
        {
            bool bluetoothDtmIsOnline = false;
            // Walks the whole project collection rather than stopping at the first hit; the result
            // is true if any instance is connected or connected-and-uploaded.
            foreach (IPACTwareProjectNode projectNode in ctrlUiWpFWizzard.addinBase.PWBO.Project.Collection)
            {
                if (projectNode.DeviceName == "ZALVAREN Bluetooth")
                {
                    if ((projectNode.OnlineState == PACTwareEnumNodeOnlineState.ONLINE_CONNECTED) ||
                        (projectNode.OnlineState == PACTwareEnumNodeOnlineState.ONLINE_CONNECTED_UPLOADED))
                    {
                        bluetoothDtmIsOnline = true;
                    }
                }
            }
            return bluetoothDtmIsOnline;
        }


        /// <summary>
        /// Encapsulates changes of parameters when DTM is being created, including point-to-point connections
        /// </summary>
        /// <param name="m_ActualNode"></param>
        /// <param name="xmlJobInfoDoc"></param>
        public static void StepPatchParameter(IPACTwareProjectNode m_ActualNode, XmlDocument xmlJobInfoDoc)
        {
            XmlDocument doc = new XmlDocument();
            object objectPointer;
            XmlNode xmlPatch = XmlJobInfoDocument_HelperFuntions.JobInfo_XmlDtmInformationPatch(xmlJobInfoDoc);

            // The object pointer is fetched synchronously by pairing Begin with End, and it is
            // released at the end of the method.
            objectPointer = m_ActualNode.EndGetObjectPointer(m_ActualNode.BeginGetObjectPointer(m_ActualNode.Id, null, null));

            IVVOParent vvoParent = objectPointer as IVVOParent;
            // Without the VVO parent interface the DTM is handled through its FDT channel and
            // then, if that fails, through the plain FDT parameter interface.
            bool tryFDT = (vvoParent == null);

            object[] parameters;
            string p2p = "P2";

            // The platform defaults to P2 and becomes P3 only when the job info marks a P3 device;
            // it must be set before the parameters are read.
            if (XmlJobInfoDocument_HelperFuntions.JobInfo_IsP3Device(xmlJobInfoDoc))
            {
                p2p = "P3";
            }

            if (vvoParent != null)
            {
                parameters = new object[] { p2p };
                vvoParent.VVOFunction("set_plattform", ref parameters);
            }

            if (vvoParent != null)
            {
                parameters = new object[] { null };
                string channelXml = (string)vvoParent.VVOFunction("get_parameters", ref parameters);
                if (channelXml != null)
                {
                    doc.LoadXml(channelXml);


                    // VVO parent data uses the ZALVAREN patch entries with no namespace manager.
                    PatchXml(doc, null, xmlPatch, true);

                    parameters[0] = doc.OuterXml;
                    vvoParent.VVOFunction("set_parameters", ref parameters);
                }
            }
            else
            {

                string guid = "41AC4930-B617-11D4-9393-004033A0F806";
                // The channel parameters hold a nested XML document inside the
                // VvoInformationChannel element's text, which is patched on its own and written
                // back.
                var vvoChannel = GetVvoChannel(objectPointer as Jigfdt.Fdt100.IDtm);

                if (vvoChannel != null)
                {
                    var nsmgr = new XmlNamespaceManager(doc.NameTable);
                    nsmgr.AddNamespace("dns", "x-schema:FDTVVOChannelParameterSchema.xml");
                    nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                    // The document is rebuilt on the manager's name table so that the dns and fdt
                    // prefixes resolve in SelectSingleNode.
                    doc = new XmlDocument(nsmgr.NameTable);
                    doc.LoadXml(vvoChannel.GetChannelParameters("FDT", guid));

                    try
                    {
                        var infoNode = doc.DocumentElement.SelectSingleNode("//dns:VvoInformationChannel", nsmgr) as XmlElement;

                        if (infoNode != null)
                        {
                            XmlDocument xmlDoc = new XmlDocument();
                            xmlDoc.LoadXml(infoNode.InnerText);

                            PatchXml(xmlDoc, null, xmlPatch, true);
                            infoNode.InnerText = xmlDoc.OuterXml;

                            vvoChannel.SetChannelParameters("FDT", guid, doc.OuterXml);

                            // Once the channel patch succeeds, the plain FDT path is skipped. Any
                            // exception leaves tryFDT set, so the FDT parameter interface is tried
                            // instead.
                            tryFDT = false;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // This path uses the FDT patch entries and the DTM parameter schema namespaces.
            if (tryFDT)
            {
                Jigfdt.Fdt100.IDtmParameter parameterDtm = objectPointer as Jigfdt.Fdt100.IDtmParameter;
                if (parameterDtm != null)
                {
                    doc.LoadXml(parameterDtm.GetParameters(String.Empty));
                    var nsmgr = new XmlNamespaceManager(doc.NameTable);
                    nsmgr.AddNamespace("dns", "x-schema:DTMParameterSchema.xml");
                    nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                    nsmgr.AddNamespace("fdtvvodevice", "x-schema:#InlineDTMVVODeviceSchema.xml");

                    PatchXml(doc, nsmgr, xmlPatch, false);

                    bool test = parameterDtm.SetParameters(string.Empty, doc.OuterXml);
                }
            }
            m_ActualNode.EndReleaseObjectPointer(m_ActualNode.BeginReleaseObjectPointer(m_ActualNode.Id, null, null));
        }




        /// <summary>
        /// The communication of the node's DTM channel with the given path (the caption of the
        /// channel's project node), or null when the DTM has no such channel.
        /// </summary>
        public static Jigfdt.Fdt100.IFdtCommunication GetFdtCommunication(IPACTwareProjectNode node, string channelPath)
        {
            Jigfdt.Fdt100.IDtmChannel dtm = node.EndGetObjectPointer(node.BeginGetObjectPointer(node.Id, null, null)) as Jigfdt.Fdt100.IDtmChannel;
            if (dtm != null && dtm.GetChannels() != null)
            {
                foreach (Jigfdt.Fdt100.IFdtChannel channel in dtm.GetChannels())
                {
                    if (channel is Jigfdt.Fdt100.IFdtCommunication && channel.GetChannelPath() == channelPath)
                        return (Jigfdt.Fdt100.IFdtCommunication)channel;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the vvo channel of this DTM.
        /// </summary>
        /// <param name="dtmObjectPointer"></param>
        /// <returns></returns>
        public static Jigfdt.Fdt100.IFdtChannel GetVvoChannel(Jigfdt.Fdt100.IDtm dtmObjectPointer)
        {
            // Returns the first channel that is not a communication channel, or null when the DTM
            // has no channels or only communication channels.
            if (dtmObjectPointer == null)
                return null;

            // search channel instance for VVO
            if (dtmObjectPointer is Jigfdt.Fdt100.IDtmChannel)
            {
                Jigfdt.Fdt100.IFdtChannelCollection channels =
                    ((Jigfdt.Fdt100.IDtmChannel)dtmObjectPointer).GetChannels();

                if (channels != null)
                {
                    foreach (Jigfdt.Fdt100.IFdtChannel channel in channels)
                    {
                        if (!(channel is Jigfdt.Fdt100.IFdtCommunication))
                        {
                            return channel;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Helperfunction for StepPatchParameter.
        /// </summary>
        /// <param name="doc">XML document to be edited</param>
        /// <param name="nsmgr">Namespace manager for the node selection</param>
        /// <param name="xmlPatch">XML patch information</param>
        /// <param name="usePI">Use ZALVAREN PI V3 XML data compared to FDT DTM XML data patching</param>
        private static void PatchXml(XmlDocument doc, XmlNamespaceManager nsmgr, XmlNode xmlPatch, bool usePI)
        {
            if (xmlPatch == null)
                return;

            // usePI picks the patch entries by their interface attribute: ZALVAREN for VVO/PI
            // data, FDT for DTM parameter XML.
            XmlNodeList patchList = xmlPatch.SelectNodes(usePI ? "//Parameter[@interface='ZALVAREN']" : "//Parameter[@interface='FDT']");
            foreach (XmlNode parameter in patchList)
            {
                // Every patch entry must carry node and attr attributes; a missing one throws
                // here.
                string node = parameter.Attributes["node"].Value;
                string attr = parameter.Attributes["attr"].Value;
                string value = parameter.InnerXml;
                if (value != null)
                {
                    // InnerXml returns escaped text, so the five standard entities are unescaped
                    // to get the literal value. For example "a&amp;b" becomes "a&b".
                    value = value.Replace("&amp;", "&");
                    value = value.Replace("&lt;", "<");
                    value = value.Replace("&gt;", ">");
                    value = value.Replace("&quot;", "\"");
                    value = value.Replace("&apos;", "'");
                }
                XmlNode targetNode = doc.SelectSingleNode(node, nsmgr);
                if (targetNode != null)
                {
                    //replace existing attribute (maybe empty)
                    XmlAttribute xmlAttr = targetNode.Attributes[attr];
                    // Only an attribute that already exists is overwritten; a missing attribute on
                    // a found node is left alone.
                    if (xmlAttr != null)
                        xmlAttr.Value = value;
                }
                else
                {
                    //a) if ProxyDtm: Options not found -> insert new Option node
                    //b) if PI V3: Options not found -> insert new Option node
                    //c) not possible for FDT and new enumerations
                    string[] parts = node.Split(new String[] { "'" }, StringSplitOptions.None);
                    // A node path with exactly one quoted name splits into 3 parts. For example
                    // "//ExportedVariables/ExportedVariable[@name='tag']" gives parts[1] = "tag",
                    // and a new ExportedVariable with status 1 is appended under the document's
                    // first child.
                    if (parts.Length == 3)
                    {
                        XmlNode newNode = doc.CreateNode(XmlNodeType.Element, "ExportedVariable", "");
                        XmlAttribute xmlAttr;
                        xmlAttr = doc.CreateAttribute("name");
                        xmlAttr.Value = parts[1];
                        newNode.Attributes.Append(xmlAttr);
                        xmlAttr = doc.CreateAttribute("newName");
                        xmlAttr.Value = parts[1];
                        newNode.Attributes.Append(xmlAttr);
                        xmlAttr = doc.CreateAttribute("value");
                        xmlAttr.Value = value;
                        newNode.Attributes.Append(xmlAttr);
                        xmlAttr = doc.CreateAttribute("status");
                        xmlAttr.Value = "1";
                        newNode.Attributes.Append(xmlAttr);
                        doc.FirstChild.AppendChild(newNode);
                    }
                }
            }
        }

        /// <summary>
        /// Patch the serial number and TAG of the subdevice from the device identification XML.
        /// </summary>
        /// <param name="m_ActualNode">The subdevice node</param>
        /// <param name="xmlJobInfoDoc">The device identification (not the full node config)</param>
        public static void StepPatchSubDeviceParameter(IPACTwareProjectNode m_ActualNode, XmlDocument xmlJobInfoDoc)
        {
            XmlDocument doc = new XmlDocument();
            // Unlike StepPatchParameter, this method never falls back to FDT; a DTM without the
            // VVO parent interface is left unpatched.
            object objectPointer = m_ActualNode.EndGetObjectPointer(m_ActualNode.BeginGetObjectPointer(m_ActualNode.Id, null, null));

            IVVOParent vvoParent = objectPointer as IVVOParent;
            bool tryFDT = (vvoParent == null);

            object[] parameters;

            string p2p = "P2";              //Keine P2P Verbindung
            if (XmlJobInfoDocument_HelperFuntions.JobInfo_IsP3Device(xmlJobInfoDoc))
            {
                p2p = "P3";
            }

            if (vvoParent != null)
            {
                parameters = new object[] { p2p };
                vvoParent.VVOFunction("set_plattform", ref parameters);
            }

            if (vvoParent != null)
            {
                parameters = new object[] { null };
                string channelXml = (string)vvoParent.VVOFunction("get_parameters", ref parameters);
                if (channelXml != null)
                {
                    doc.LoadXml(channelXml);

                    //get values to be patched
                    string tagOfDevice = XmlJobInfoDocument_HelperFuntions.GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "TagSubdevice");
                    string serialnumberOfDevice = XmlJobInfoDocument_HelperFuntions.GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "SerialnumberSubdevice");
                    //do patching
                    foreach (XmlNode node in doc.ChildNodes[0].ChildNodes)
                    {
                        if (node.Attributes["name"].Value == "tag")
                        {
                            // An empty or missing tag or serial number from the job info leaves
                            // the existing value and status untouched.
                            if (!string.IsNullOrEmpty(tagOfDevice))
                            {
                                node.Attributes["status"].Value = "3"; //patched
                                node.Attributes["value"].Value = tagOfDevice;
                            }
                        }
                        if (node.Attributes["name"].Value == "seriennummer")
                        {
                            if (!string.IsNullOrEmpty(serialnumberOfDevice))
                            {
                                node.Attributes["status"].Value = "3"; //patched
                                node.Attributes["value"].Value = serialnumberOfDevice;
                            }
                        }
                    }
                    //do the setting of device parameters
                    parameters[0] = doc.OuterXml;
                    vvoParent.VVOFunction("set_parameters", ref parameters);
                }
            }
            m_ActualNode.EndReleaseObjectPointer(m_ActualNode.BeginReleaseObjectPointer(m_ActualNode.Id, null, null));
        }
        

        /// <summary>
        /// True only for a device with no supported protocols whose entire parent chain consists of
        /// allowed gateway or communication DTMs. gateway is set to the topmost PLICSMOBILE or
        /// Modbus Module Serial ancestor found.
        /// </summary>
        public static bool IsPoint2PointConnection(IPACTwareProjectNode node, ref IPACTwareProjectNode gateway)
        {
            // validate node
            if (node == null)
                return false;

            if (node.CatalogueObject == null)
                return false;

            // device side condition
            if (node.CatalogueObject.SupportedProtocols.Count > 0)
                return false;

            do
            {
                // Only the first parent is followed, so for a node with several parents only one
                // path is checked.
                if (node.Parents.Count > 0)
                {
                    IPACTwareProjectNode parent = node.Parents[0];

                    // catalogue object should be existent
                    if (parent != null)
                    {
                        string name = parent.CatalogueObject.Name;

                        // the gateways and communication DTMs of this list are treated valid
                        string[] gatewayEndings = new string[] { "PLICSMOBILE", "Modbus Module Serial", "CONNECT", "ZALVAREN USB", "VVOCommunication","I2C", "PLICSCOM", "ZALVAREN Bluetooth", "Bluetooth Communicator"};

                        // other DLLs are not allowed
                        if (NoneOf(name, gatewayEndings))
                            return false;

                        // Names are matched as substrings, so any name containing one of these
                        // endings counts.
                        if ( (name.IndexOf(gatewayEndings[0]) >= 0 ) || (name.IndexOf(gatewayEndings[1]) >= 0))
                        {
                            gateway = parent;
                        }
                    }

                    node = parent;
                }
                else
                {
                    node = null;
                }
            }
            while (node != null);

            return true;
        }

        /// <summary>
        /// Perform a check if all in an array are not in a string.
        /// </summary>
        /// <param name="candidate">The string to check</param>
        /// <param name="allowed">The strings to look for.</param>
        /// <returns>True if none.</returns>
        private static bool NoneOf(string candidate, string[] allowed)
        {
            // Uses ordinal, case-sensitive substring matching; an empty entry would match every
            // candidate.
            foreach (var check in allowed)
            {
                if (candidate.IndexOf(check) >= 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Counts PLICSCOM and Bluetooth Communicator nodes together against the limit of one.
        /// </summary>
        public static bool ProjectHasMoreThanOnePlicscom(Addin addinBase)
        {
            int plicscomCnt = 0;

            foreach (IPACTwareProjectNode n in addinBase.PWBO.Project.Collection)
            {
                if (n.DeviceName == "PLICSCOM" || n.DeviceName == "Bluetooth Communicator")
                    plicscomCnt++;
            }

            if (plicscomCnt > 1)
                return true;
            else
                return false;
        }
    }
}
