/*
 * Takes a snapshot of a child DTM looked up by system tag in the FDT topology. The constructor
 * fetches the child and reads its FDT parameter XML into ChildDtmParameter. From it, the
 * constructor pulls the address, device tag, serial number, type identifiers, name and bus
 * categories, and then releases the child. Callers read these values through properties and edit
 * the held document through the DeviceTag and SerialNumber setters or ChangeAddress. SetParameters
 * then fetches the child again, pushes the whole edited document back and releases it. DataValid
 * gates SetParameters and becomes true only when the constructor runs to its end.
 */
using System;
using System.Xml;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using System.Collections.Generic;


namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface
{
#pragma warning disable 169
#pragma warning disable 414
    /// <summary>
    /// Values are copied once at construction and are not refreshed from the child afterwards.
    /// Edits made here reach the child only through SetParameters.
    /// </summary>
    public class ChildDtm
    {
        /// <summary>
        /// Stays empty when the constructor returns before the child is fetched. DataValid is then
        /// false, so SetParameters never looks up this empty tag.
        /// </summary>
        private readonly string systemTag = "";
        private readonly string name = "";
        private readonly string manuId = "";
        private readonly string subDevId = "";
        private readonly string busDevId = "";
        /// <summary>
        /// These three fields can change after construction: deviceTag and serialNumber through
        /// their setters, address only through a successful ChangeAddress.
        /// </summary>
        private string deviceTag = "";
        private string address = "";
        private string serialNumber = "";
        /// <summary>
        /// Defaults to false. It is set to true only as the constructor's last step and is set
        /// false explicitly when the parameter string fails the schema check.
        /// </summary>
        private readonly bool dataValid;
        /// <summary>
        /// Filled from the busCategory attribute of each BusCategory element, in document order,
        /// and may hold duplicates. RequiresProtocols searches it.
        /// </summary>
        private readonly List<string> requiredProtocols = new List<string>();
        /// <summary>
        /// Null when there is no topology, the child cannot be fetched, the child lacks
        /// IDtmParameter, or the parameter string fails the schema check. The setters skip their
        /// XML update and ChangeAddress needs it loaded.
        /// </summary>
        public FdtXmlDocument ChildDtmParameter = null;
        /// <summary>
        /// Built only when the constructor is asked for it and the parameter document loaded.
        /// </summary>
        public XmlDocument SubChildDtmList = null;
        public string dtmInstanceVariablesXml = "";
        private readonly ZALVAREN.EddDtmSuite.Runtime.DtmContext context;

        public string Name
        {
            get
            {
                return name;
            }
        }
        public string Address
        {
            get
            {
                return address;
            }
        }
        public string DeviceTag
        {
            get
            {
                return deviceTag;
            }
            // The field is updated even without a document. With one, the tag is also written onto
            // DtmDevice, so a later SetParameters carries it to the child.
            set
            {
                deviceTag = value;
                if (ChildDtmParameter != null)
                {
                    FdtXmlElement elem = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice");
                    if (elem != null)
                    {
                        elem.SetAttribute("fdt:tag", deviceTag);

                    }
                }
            }
        }
        public string SystemTag
        {
            get
            {
                return systemTag;
            }
        }
        public string ManuId
        {
            get
            {
                return manuId;
            }
        }
        public string SubDevId
        {
            get
            {
                return subDevId;
            }
        }
        public string DevId
        {
            get
            {
                // For the matching vendor short name, subDevId wins and busDevId is the fallback
                // when subDevId is empty, e.g. subDevId "" and busDevId "7" gives "7". Other
                // vendors derive the id from the name through VendorSpecifics.
                if (context.DtmVendor.ShortName == "ZALVAREN")
                    if (subDevId == "") return busDevId; else return subDevId;
                else
                    return VendorSpecifics.SubDevId.GetSubDeviceId(name);
            }
        }
        public string BusDevId
        {
            get
            {
                return busDevId;
            }
        }

        public bool DataValid
        {
            get
            {
                return dataValid;
            }
        }

        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            // Only an existing serialnumber attribute on the VVODevice element is overwritten,
            // never created. For children whose parameters lack it, only the field changes and
            // SetParameters sends the old value.
            set
            {
                serialNumber = value;
                if (ChildDtmParameter != null)
                {
                    FdtXmlElement elem = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation");
                    if (elem != null)
                    {
                        elem = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus");
                        if (elem != null)
                        {
                            elem = elem.SelectSingleElement("fdtvvodevice:VVODevice");
                            if (elem != null)
                            {
                                if (elem.AttributeExists("fdtvvo:serialnumber"))
                                {
                                    elem.SetAttribute("fdtvvo:serialnumber", serialNumber);
                                }
                            }
                        }
                    }
                }
            }
        }

        public string DtmInstanceVariablesXml
        {
            get
            {
                return dtmInstanceVariablesXml;
            }
        }

        /// <summary>
        /// The two flags make the sensor-list query and the instance-data query optional, since
        /// each is an extra call into the child.
        /// </summary>
        public ChildDtm(string systemTag, ZALVAREN.EddDtmSuite.Runtime.DtmContext context, bool loadSubChildXmlList, bool loadInstanceData)
        {
            this.context = context;
            // Without a topology, every field keeps its default and DataValid stays false.
            if (context.SpecificFunctionContext.FdtTopology == null) return;
            Jigfdt.Fdt100.IDtm childDtmObj = null;
            // Any exception from the lookup is treated like a missing child. Nothing was obtained,
            // so nothing is released.
            try
            {
                Debug.WriteLine("GetDtmForSystemTag (Child):" + systemTag + " This=" + context.DtmSystemTag);
                childDtmObj = context.SpecificFunctionContext.FdtTopology.GetDtmForSystemTag(systemTag);
                if (childDtmObj == null) return;
            }
            catch
            {
                return;
            }
            // Assigned only after a successful fetch, so later properties and SetParameters use a
            // tag that resolved once.
            this.systemTag = systemTag;

            string paramStr = "";
            Jigfdt.Fdt100.IDtmParameter childDtmParameterInst = childDtmObj as Jigfdt.Fdt100.IDtmParameter;
            if (childDtmParameterInst != null)
            {
                try
                {
                    // On an exception paramStr stays empty, and the schema check that follows
                    // decides whether a document is built.
                    paramStr = childDtmParameterInst.GetParameters("FDT");
                }
                catch
                {
                    Debug.Write("Error in GetParameters for " + systemTag, context.DtmSystemTag);
                }
                if (ZALVAREN.EddDtmSuite.Runtime.XmlSchemaCheck.CheckXmlParameterSchema(paramStr))
                {
                    ChildDtmParameter = new FdtXmlDocument(paramStr);
                }
                // The child was fetched, so it is released before this early return. DataValid
                // stays false.
                if (ChildDtmParameter == null)
                {
                    dataValid = false;
                    context.SpecificFunctionContext.FdtTopology.ReleaseDtmForSystemTag(systemTag);
                    return;
                }
                // The child is asked for its sensor list as a message string. If the child is not
                // an IDtmBo or the reply gives no root element, a Sensors root with an offline
                // marker is loaded, so readers find a Sensors root.
                if (loadSubChildXmlList)
                {
                    SubChildDtmList = new XmlDocument();
                    VVO.EddDtmSuite.Runtime.IDtmBo childDtmBo = childDtmObj as VVO.EddDtmSuite.Runtime.IDtmBo;
                    if (childDtmBo != null)
                    {
                        string sensorListXml = childDtmBo.CallbackMessageString("GetSensorList", "");
                        if (!string.IsNullOrEmpty(sensorListXml)) SubChildDtmList.LoadXml(sensorListXml);
                        if (SubChildDtmList.DocumentElement == null)
                        {
                            SubChildDtmList.LoadXml("<Sensors><offline/></Sensors>");
                        }
                    }
                    else
                    {
                        SubChildDtmList.LoadXml("<Sensors><offline/></Sensors>");
                    }
                }
                // Bus addresses are probed in a fixed order and the first hit wins: SlaveAddress,
                // MasterSlaveBus, a direct H1NmaVfd ThisNode, the first H1NmaVfd under
                // ListOfH1NmaVfds, then VVODevice. ChangeAddress uses the same order, so it writes
                // where this code reads.
                FdtXmlElement BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation");
                if (BusInfo != null)
                {
                    // Starts false so the first probe always runs. Each later probe runs only
                    // while nothing has matched.
                    bool adrFound = false;
                    if (!adrFound)
                    {
                        BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:SlaveAddress");
                        if (BusInfo != null)
                        {
                            address = BusInfo.GetAttribute("slaveAddress");
                            adrFound = true;
                        }
                    }
                    if (!adrFound)
                    {
                        BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:MasterSlaveBus");
                        if (BusInfo != null)
                        {
                            address = BusInfo.GetAttribute("busAddress");
                            adrFound = true;
                        }
                    }
                    if (!adrFound)
                    {
                        BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus");
                        if (BusInfo != null)
                        {
                            BusInfo = BusInfo.SelectSingleElement("x:H1NmaVfd");
                            if (BusInfo != null)
                            {
                                BusInfo = BusInfo.SelectSingleElement("x:NMIB/x:DlmeBasic/x:DlmeBasicInfo/x:ThisNode");
                                address = BusInfo.GetAttribute("thisNode");
                                adrFound = true;
                            }
                        }
                    }
                    if (!adrFound)
                    {
                        BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus");
                        if (BusInfo != null)
                        {
                            BusInfo = BusInfo.SelectSingleElement("x:ListOfH1NmaVfds");
                            if (BusInfo != null)
                            {
                                BusInfo = BusInfo.SelectSingleElement("x:H1NmaVfd/x:NMIB/x:DlmeBasic/x:DlmeBasicInfo/x:ThisNode");
                                address = BusInfo.GetAttribute("thisNode");
                                adrFound = true;
                            }
                        }
                    }
                    if (!adrFound)
                    {
                        BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus");
                        if (BusInfo != null)
                        {
                            BusInfo = BusInfo.SelectSingleElement("fdtvvodevice:VVODevice");
                            if (BusInfo != null)
                            {
                                // The VVODevice element can also supply a serial number, taken
                                // only when its attribute is non-empty.
                                address = BusInfo.GetAttribute("fdtvvo:address");
                                adrFound = true;
                                if (BusInfo.GetAttribute("fdtvvo:serialnumber") != "")
                                    serialNumber = BusInfo.GetAttribute("fdtvvo:serialnumber");
                            }
                        }
                    }
                }
                // Exported variables are read after the bus probes and overwrite their result.
                // target_address is read first and device_address second, so with SlaveAddress
                // "5", target_address "10" and device_address "12" the address ends as "12".
                FdtXmlElement DtmDevice = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice");
                if (DtmDevice != null)
                {
                    deviceTag = DtmDevice.GetAttribute("fdt:tag");
                    FdtXmlElement ExpVariables = DtmDevice.SelectSingleElement("x:ExportedVariables");
                    if (ExpVariables != null)
                    {
                        FdtXmlElement tmp = ExpVariables.SelectSingleElement("fdt:DtmVariables/fdt:DtmVariable[@name=\"target_address\"]");
                        if (tmp != null)
                        {
                            FdtXmlElement dataelem = tmp.SelectSingleElement("fdt:Value/fdt:Variant/fdt:StringData");
                            if (dataelem != null)
                            {
                                address = dataelem.GetAttribute("string");
                            }
                        }
                        tmp = ExpVariables.SelectSingleElement("fdt:DtmVariables/fdt:DtmVariable[@name=\"device_address\"]");
                        if (tmp != null)
                        {
                            FdtXmlElement dataelem = tmp.SelectSingleElement("fdt:Value/fdt:Display");
                            if (dataelem != null)
                            {
                                address = dataelem.GetAttribute("string");
                            }
                        }
                        // A serialnumber variable overrides any serial taken from VVODevice above.
                        tmp = ExpVariables.SelectSingleElement("fdt:DtmVariables/fdt:DtmVariable[@name=\"serialnumber\"]");
                        if (tmp != null)
                        {
                            FdtXmlElement dataelem = tmp.SelectSingleElement("fdt:Value/fdt:Variant/fdt:NumberData");
                            if (dataelem != null)
                            {
                                serialNumber = dataelem.GetAttribute("number");
                            }
                        }
                    }
                }
                // Missing attributes are normalised to empty strings so DevId and callers can
                // compare without null checks.
                FdtXmlElement datatypeinfo = ChildDtmParameter.SelectSingleElement("x:FDT/fdt:DtmDeviceType");
                if (datatypeinfo != null)
                {
                    manuId = datatypeinfo.GetAttribute("manufacturerId");
                    if (manuId == null) manuId = "";
                    busDevId = datatypeinfo.GetAttribute("deviceTypeId");
                    if (busDevId == null) busDevId = "";
                    subDevId = datatypeinfo.GetAttribute("subDeviceType");
                    if (subDevId == null) subDevId = "";
                    FdtXmlElement ver = datatypeinfo.SelectSingleElement("fdt:VersionInformation");
                    name = ver.GetAttribute("name");
                    // A name starting with this fixed prefix forces fixed manufacturer and device
                    // type ids. For the matching vendor with an empty subDevId, this also changes
                    // DevId.
                    if (name.StartsWith("VEGADIF 55"))
                    {
                        manuId = "98";
                        busDevId = "224";
                    }
                    // Every BusCategory contributes its busCategory value; elements without that
                    // attribute are skipped.
                    FdtXmlElementList tmparr = datatypeinfo.SelectElements("fdt:BusCategories/fdt:BusCategory");
                    foreach (FdtXmlElement busElem in tmparr)
                    {
                        string protocol = busElem.GetAttribute("busCategory");
                        if (protocol != null)
                        {
                            requiredProtocols.Add(protocol);
                        }
                    }
                }
            }
            // The explicit cast throws when the object lacks IVVOParent, hence the catch. A null
            // parameter instance casts to null and also yields false.
            VVOInterfaceLib.IVVOParent vvoObj = null;
            bool isVvo;
            try
            {
                vvoObj = (VVOInterfaceLib.IVVOParent)childDtmParameterInst;
                isVvo = vvoObj != null;
            }
            catch
            {
                isVvo = false;
            }
            if (isVvo)
            {
                string paramxml;
                object[] param = { };
                // get_parameters is called with an empty argument array. The values it returns are
                // read last, so they override every address and serial found earlier.
                object ret = vvoObj.VVOFunction("get_parameters", ref param);
                if (ret == null) paramxml = ""; else paramxml = ret.ToString();
                if (paramxml != "")
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(paramxml);
                    if (doc.DocumentElement != null)
                    {
                        XmlElement elem = doc.DocumentElement.SelectSingleNode("ExportedVariable[@name=\"device_address\"]") as XmlElement;
                        if (elem != null)
                        {
                            address = elem.GetAttribute("value");
                        }
                        // The serial becomes "---" when the value is empty or its status is "1".
                        // For example, value "1234" with status "1" still gives "---".
                        elem = doc.DocumentElement.SelectSingleNode("ExportedVariable[@name=\"seriennummer\"]") as XmlElement;
                        if (elem != null)
                        {
                            serialNumber = elem.GetAttribute("value");
                            if (serialNumber == "" || elem.GetAttribute("status") == "1") serialNumber = "---";
                        }
                    }
                }
                // Instance data comes from a second VVO call and stays empty unless requested and
                // the child is a VVO parent.
                if (loadInstanceData)
                {
                    ret = vvoObj.VVOFunction("get_instance_data_xml", ref param);
                    if (ret == null) dtmInstanceVariablesXml = ""; else dtmInstanceVariablesXml = ret.ToString();
                }
            }
            // Also reached when the child lacks IDtmParameter, so DataValid can be true while
            // ChildDtmParameter is still null.
            context.SpecificFunctionContext.FdtTopology.ReleaseDtmForSystemTag(systemTag);
            dataValid = true;
        }

        /// <summary>
        /// Edits only the in-memory parameter document, and SetParameters must be called to send
        /// it. ChildDtmParameter must have been loaded. On success the address field follows the
        /// new value.
        /// </summary>
        public bool ChangeAddress(string newAddress, out string errorInfo)
        {
            bool addrChanged = false;
            FdtXmlElement BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation");
            if (BusInfo != null)
            {
                if (!addrChanged)
                {
                    // The same probe order as the constructor. The first existing node receives
                    // the address, so only one bus location is ever written.
                    BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:SlaveAddress");
                    if (BusInfo != null)
                    {
                        BusInfo.SetAttribute("slaveAddress", newAddress);
                        addrChanged = true;
                    }
                }
                if (!addrChanged)
                {
                    BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:MasterSlaveBus");
                    if (BusInfo != null)
                    {
                        BusInfo.SetAttribute("busAddress", newAddress);
                        addrChanged = true;
                    }
                }
                if (!addrChanged)
                {
                    BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus");
                    if (BusInfo != null)
                    {
                        BusInfo = BusInfo.SelectSingleElement("x:H1NmaVfd");
                        if (BusInfo != null)
                        {
                            BusInfo = BusInfo.SelectSingleElement("x:NMIB/x:DlmeBasic/x:DlmeBasicInfo/x:ThisNode");
                            BusInfo.SetAttribute("thisNode", newAddress);
                            addrChanged = true;
                        }
                    }
                }
                if (!addrChanged)
                {
                    BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus");
                    if (BusInfo != null)
                    {
                        BusInfo = BusInfo.SelectSingleElement("x:ListOfH1NmaVfds");
                        if (BusInfo != null)
                        {
                            BusInfo = BusInfo.SelectSingleElement("x:H1NmaVfd/x:NMIB/x:DlmeBasic/x:DlmeBasicInfo/x:ThisNode");
                            BusInfo.SetAttribute("thisNode", newAddress);
                            addrChanged = true;
                        }
                    }
                }
                if (!addrChanged)
                {
                    BusInfo = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus");
                    if (BusInfo != null)
                    {
                        BusInfo = BusInfo.SelectSingleElement("fdtvvodevice:VVODevice");
                        if (BusInfo != null)
                        {
                            BusInfo.SetAttribute("fdtvvo:address", newAddress);
                            addrChanged = true;
                        }
                    }
                }
            }
            // Exported variables are used only when no bus location matched. target_address is
            // updated if present, and configuration_data is set to a fixed number whenever it
            // exists. Then either device_address or set_target_address is written.
            if (!addrChanged)
            {
                FdtXmlElement ExpVariables = ChildDtmParameter.SelectSingleElement("x:FDT/x:DtmDevice/x:ExportedVariables");
                if (ExpVariables != null)
                {
                    FdtXmlElement tmp = ExpVariables.SelectSingleElement("fdt:DtmVariables/fdt:DtmVariable[@name=\"target_address\"]");
                    if (tmp != null)
                    {
                        FdtXmlElement dataelem = tmp.SelectSingleElement("fdt:Value/fdt:Variant/fdt:StringData");
                        if (dataelem != null)
                        {
                            dataelem.SetAttribute("string", newAddress);
                        }
                    }
                    tmp = ExpVariables.SelectSingleElement("fdt:DtmVariables/fdt:DtmVariable[@name=\"configuration_data\"]");
                    if (tmp != null)
                    {
                        FdtXmlElement dataelem = tmp.SelectSingleElement("fdt:Value/fdt:Variant/fdt:NumberData");
                        if (dataelem != null)
                        {
                            dataelem.SetAttribute("number", "12");
                        }
                    }

                    tmp = ExpVariables.SelectSingleElement("fdt:DtmVariables/fdt:DtmVariable[@name=\"device_address\"]");
                    if (tmp != null)
                    {
                        FdtXmlElement dataelem = tmp.SelectSingleElement("fdt:Value/fdt:Display");
                        if (dataelem != null)
                        {
                            dataelem.SetAttribute("string", newAddress);
                        }
                    }
                    else
                    {
                        // With no device_address variable, set_target_address is updated. If that
                        // variable is missing too, a new one holding the address is appended to
                        // DtmVariables.
                        tmp = ExpVariables.SelectSingleElement("fdt:DtmVariables/fdt:DtmVariable[@name=\"set_target_address\"]");
                        if (tmp != null)
                        {
                            FdtXmlElement dataelem = tmp.SelectSingleElement("fdt:Value/fdt:Variant/fdt:StringData");
                            if (dataelem != null)
                            {
                                dataelem.SetAttribute("string", newAddress);
                            }
                        }
                        else
                        {
                            FdtXmlElement elem = ExpVariables.SelectSingleElement("fdt:DtmVariables");
                            string exvar = "<fdt:DtmVariable name=\"set_target_address\" descriptor=\"\">\r\n" +
                                            "<fdt:Value writeAccess =\"0\">\r\n"+
                                            "<fdt:Variant dataType =\"ascii\">\r\n" +
                                            "<fdt:StringData string=\"" + newAddress + "\"/>\r\n" +
                                            "</fdt:Variant>\r\n" +
                                            "</fdt:Value>\r\n" +
                                            "</fdt:DtmVariable>\r\n";
                            // Appending to InnerXml re-parses the existing child content together
                            // with the new fragment.
                            elem.Element.InnerXml +=
                                  exvar;
                        }
                    }
                    // Success is reported whenever ExportedVariables exists, whether or not one of
                    // the named variables was found.
                    addrChanged = true;
                }
            }
            // Fails only when neither a bus location nor ExportedVariables exists. The address
            // field and document are then unchanged.
            if (!addrChanged)
            {
                errorInfo = "No Address Info in Child DTM";
                return false;
            }
            else
            {
                address = newAddress;
                errorInfo = "";
                return true;
            }
        }

        /// <summary>
        /// Returns false with an empty errorInfo when the topology is missing, DataValid is false,
        /// the fetch fails or the call throws. errorInfo is filled only when the child answers
        /// false.
        /// </summary>
        public bool SetParameters(out string errorInfo)
        {
            errorInfo = "";
            bool setParametersSucceeded = false;
            if (context.SpecificFunctionContext.FdtTopology == null) return false;
            Jigfdt.Fdt100.IDtm childDtmObj = null;
            // Checked before fetching, so an invalid snapshot never fetches a child and needs no
            // release.
            if (DataValid == false) return false;
            try
            {
                Debug.WriteLine("GetDtmForSystemTag (SetParameter):" + systemTag);
                childDtmObj = context.SpecificFunctionContext.FdtTopology.GetDtmForSystemTag(systemTag);
                if (childDtmObj == null) return false;
            }
            catch
            {
                return false;
            }
            Jigfdt.Fdt100.IDtmParameter childDtmParameterInst = childDtmObj as Jigfdt.Fdt100.IDtmParameter;
            if (childDtmParameterInst != null)
            {
                try
                {
                    // The whole held document is sent, so edits from the setters and ChangeAddress
                    // all go in one call.
                    if (childDtmParameterInst.SetParameters("FDT", ChildDtmParameter.Document.OuterXml))
                    {
                        setParametersSucceeded = true;
                    }
                    else
                    {
                        errorInfo = "Set Parameters not accepted by Child DTM";
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only logged, and the method reports false with an empty
                    // errorInfo.
                    Debug.Write("Error in SetParameters for " + systemTag + ":" + ex.Message, context.DtmSystemTag);
                }
            }
            // Released after every attempt that fetched the child, including when it lacks
            // IDtmParameter.
            context.SpecificFunctionContext.FdtTopology.ReleaseDtmForSystemTag(systemTag);
            return setParametersSucceeded;
        }

        /// <summary>
        /// Returns true as soon as any argument exactly matches a stored bus category. With no
        /// arguments, or none matching, it returns false.
        /// </summary>
        public bool RequiresProtocols(params string[] protocols)
        {
            bool result = false;
            foreach (string protocol in protocols)
            {
                if (requiredProtocols.Contains(protocol))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
#pragma warning restore 169
#pragma warning restore 414
}
