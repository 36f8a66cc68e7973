using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using CommunicationComponentInterface.Data;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using VvoCommWrapper;
using VVO.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Object representing a channel which supports communication.
    /// </summary>
    public class ChannelHandlerCommunication : ChannelHandler
    {
        /// <summary>
        /// Passes TopologyChanged events to the DtmGui.
        /// </summary>
        public event DtmBo.TopologyEventDelegate OnTopology;
        public event DtmBo.ScanEventDelegate OnScanEvent;

        /// <summary>
        /// Contains the channels defined by this class.
        /// </summary>
        protected ChannelCollection channels;

        /// <summary>
        /// Contains information about the currently running scan.
        /// </summary>
        protected ScanRequest activeScanRequest;

        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="typeInfo">Information about the device type: the DdDtmGenerator component furnishes the required information</param>
        /// <param name="context">Interface to the DtmContext object which contains the DTM infrastructure objects</param>
        /// <param name="devData"></param>
        /// <param name="dictionary"></param>
        /// <param name="parameterList"></param>
        public ChannelHandlerCommunication(
            VvoDeviceTypeInfo typeInfo,
            DtmContext context,
            InstanceVariables devData,
            TextProvider dictionary,
            Parameters parameterList )
            : base(typeInfo, context, devData, dictionary, parameterList)
        {
            commServer = null; 
            activeScanRequest = null;

        }


        /// <summary>
        /// Set the CommServer object.
        /// </summary>
        /// <param name="commServer">The NetCommWrapper object which acts as a server to all communication channels.</param>
        public override void SetCommServer(NetCommWrapper commServer)
        {
            this.commServer = commServer;

            // Each communication channel is prepared for scanning on the new server. Channels of
            // other kinds are skipped.
            foreach (FdtChannel ch in channels)
            {
                if (ch is FdtCommunicationChannel)
                {
                    CommChannelClass cc = (ch as FdtCommunicationChannel).channel;
                    commServer.InitScan(cc);
                }
            }
        }

        //-------- Callback IFdtChannel functions ----------------

        /// <summary>
        /// Fill the argument with a piece of XML which declaratively specifies the channels handled
        /// by this ChannelHandlerCommunication object.
        /// </summary>
        /// <param name="channels">The list of FdtChannel objects handled by this ChannelHandlerCommunication object.</param>
        /// <param name="boCallback">The DtmBo object which defines the callback functions required by the FDT FdtChannel object.</param>
        public override void CreateFdtChannels(ChannelCollection channels, IDtmBo boCallback)
		{
           
		}

        /// <summary>
        /// Creates one communication channel for each communication channel of the device type,
        /// adds it to the list and routes the frame's channel calls to this handler.
        /// </summary>
        /// <param name="channels">The list of FdtChannel objects that receives the channels.</param>
        /// <param name="boCallback">The DtmBo object the channels call back.</param>
        public void CreateCommunicationChannels(ChannelCollection channels, IDtmBo boCallback)
        {
            this.channels = channels;
            for (int i = 0; i < typeInfo.CommChannels.Length; i++)
            {
                FdtCommunicationChannel ch = new FdtCommunicationChannel(typeInfo.CommChannels[i].ChannelReference, context.DtmSystemTag, i, boCallback);
                ch.IsEnabled = typeInfo.CommChannels[i].IsEnabled;
                ch.channel = new CommChannelClass();
                ch.channel.Id = typeInfo.CommChannels[i].ChannelReference;
                ch.channel.OnGetChannelParameters += channel_OnGetChannelParameters;
                ch.channel.OnSetChannelParameters += channel_OnSetChannelParameters;
                ch.channel.OnGetChannelPath += channel_OnGetChannelPath;
                ch.channel.OnConnectRequest += channel_OnConnectRequest;
                ch.channel.OnTransactionRequest += channel_OnTransactionRequest;
                ch.channel.OnDisconnectRequest += channel_OnDisconnectRequest;
                ch.channel.OnScanRequest += channel_OnScanRequest;
                if (commServer != null) commServer.InitScan(ch.channel);
                channels.Add(ch);
            }
        }

        /// <summary>
        /// Detaches this handler from the frame-side objects of its communication channels.
        /// </summary>
        public void Release()
        {
            if (channels == null) return;
            foreach (FdtChannel ch in channels)
            {
                CommChannelClass cc = (ch as FdtCommunicationChannel)?.channel;
                if (cc == null) continue;
                cc.OnGetChannelParameters -= channel_OnGetChannelParameters;
                cc.OnSetChannelParameters -= channel_OnSetChannelParameters;
                cc.OnGetChannelPath -= channel_OnGetChannelPath;
                cc.OnConnectRequest -= channel_OnConnectRequest;
                cc.OnTransactionRequest -= channel_OnTransactionRequest;
                cc.OnDisconnectRequest -= channel_OnDisconnectRequest;
                cc.OnScanRequest -= channel_OnScanRequest;
            }
        }


        /// <summary>
        /// Fill the argument with a piece of XML which summarises the collection of channels to the main topology.
        /// </summary>
        /// <param name="el">SXmlElement object which summarises the collection of channels to the main topology.</param>
        public override void AddChannelRefXmlTemplate(SXmlElement el)
        {
            for ( int i=0 ; i<typeInfo.CommChannels.Length ; i++ )
            {
                if ( typeInfo.CommChannels[i].IsEnabled )
                {
                    el.AddElement("<fdt:ChannelReference idref=\"" + typeInfo.CommChannels[i].ChannelReference + "\"/>");
                }
            }
        }

        /// <summary>
        /// Fill the argument with a piece of XML which describes the internal communication topology.
        /// </summary>
        /// <returns>A piece of XML which describes the internal communication topology.</returns>
        public override string GetInternalTopologyXmlTemplate()
        {
            return "";
        }

        /// <summary>
        /// IFdtChannel.OnGetChannelPath callback functio
        /// </summary>
        /// <param name="id">The id of the channel for which this callback function is called.</param>
        /// <param name="chnlPath">Out: A string containing an XPath to the bus interface.</param>

        protected void channel_OnGetChannelPath(string id, ref string chnlPath)
        {
            // If the state check fails, chnlPath is left as the caller passed it.
            bool result = FdtMethodCallCheck.CheckFdtState((int)eIFdtChannel.GetChannelPath, context.DtmState);
            if ( !result )
            {
                return; 			
            }	
            // Path building according to the 'TopologyAbstraction' concept for Exemplary Topology Hosting.
            // FDT 1.2 specification for the content of the channel path parameter  
            // <systemTag>/<channelInstanceName> 
            // "DTM_VendorXY":DTM_DeviceZ/"Device Instance 1" -> 'channelID' (= Gateway channel Device Instance 1) 

            chnlPath = context.DtmSystemTag + "/" + id;
        }


        /// <summary>
        /// IFdtChannel.OnGetChannelParameters callback function.
        /// </summary>
        /// <param name="id">The name of the channel on which the method is called by FDT. E.g. DTM communication channel: VVOGateway_2 </param>
        /// <param name="parameterPath">Parameters path of the specified communication unit.</param>
        /// <param name="protocolId">The protocol for which the channel parameters are desired; empty string indicates protocol-unspecific call.</param>
        /// <param name="xml">The basic channel parameters.</param>
        protected void channel_OnGetChannelParameters(string id, string parameterPath, string protocolId, ref string xml )
        {
            bool result = FdtMethodCallCheck.CheckFdtState((int)eIFdtChannel.GetChannelParameters, context.DtmState);
            if ( !result )
            {
                return; 			
            }	

            string xmlText = "<FDT xmlns=\"x-schema:FDTBasicChannelParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";

            SXmlElement fdtChannelType = new SXmlElement("FDTChannelType");
            for ( int i=0 ; i<typeInfo.CommChannels.Length ; i++ )
            {
                // Only the first protocol of the matching channel is used as the gateway bus
                // category. If no channel matches the id, the attribute is omitted.
                if ( typeInfo.CommChannels[i].ChannelReference==id )
                {
                    fdtChannelType.AddAttribute("gatewayBusCategory", typeInfo.CommChannels[i].supportedProtocols[0]);
                    break;
                }
            }
            fdtChannelType.AddElement(versionInformation);

            SXmlElement fdtBasicChannel = new SXmlElement("FDTBasicChannel");
            // Uses the first element of the ChannelTag instance array as the channel tag.
            fdtBasicChannel.AddAttribute("fdt:tag", (deviceData.GetVariable("ChannelTag") as InstanceVariableArray).Variables[0].ValueStr);
            fdtBasicChannel.AddAttribute("fdt:id",id);

            FdtXmlDocument xmlDoc = new FdtXmlDocument(xmlText + fdtChannelType.XML + fdtBasicChannel.XML + "\n</FDT>");

            xml = xmlDoc.Document.OuterXml;
        }


        /// <summary>
        /// Basic channel set parameters.
        /// </summary>
        /// <param name="id">The id of the channel for which this callback function is called.</param>
        /// <param name="parameterPath">Parameters path of the specified communication section.</param>
        /// <param name="protocolId">Identification of the protocol on which to work.</param>
        /// <param name="xml">The basic channel parameters.</param>
        protected void channel_OnSetChannelParameters(string id, string parameterPath, string protocolId, string xml, ref bool success)
        {
            bool result = FdtMethodCallCheck.CheckFdtState((int)eIFdtChannel.SetChannelParameters, context.DtmState);
            if ( !result )
            {
                return; 			
            }	

            result = XmlSchemaCheck.CheckXmlBasicChannelParameterSchema(xml);
            if ( !result )
            {
                return;
            }	

            // success stays false for every channel id other than "VVOCommunication". Only that id
            // is passed on, as channel index 0.
            success = false;

            if ( id=="VVOCommunication" )
                SetChannelParameter(0, protocolId, xml, ref success);
        }


        /// <summary>
        /// Inform the DtmBo component that a DTM was added to a channel.
        /// </summary>
        /// <param name="id">Id of the channel the method is called on.</param>
        /// <param name="childsystemTag">Unique DTM identifier of the DTM to add.</param>
        protected void channel_OnAddChild( string id, string childsystemTag )
        {
            bool result = FdtMethodCallCheck.CheckFdtState((int)eIFdtChannelSubTopology.OnAddChild, context.DtmState);
            if ( !result )
            {
                return; 			
            }	

            if ( OnTopology!=null )
            {
                // The veto result of OnAddChild and OnRemoveChild is ignored, because these calls
                // only report a change that has already happened.
                bool ok = true;
                OnTopology(this, id, "OnAddChild", childsystemTag, ref ok);
            }
        }

        /// <summary>
        /// Informs the DTM that a DTM was removed from a comm. channel of this DTM.
        /// </summary>
        /// <param name="id">Id of the channel the method is called on.</param>
        /// <param name="childsystemTag">Unique DTM identifier of the DTM to add.</param>
        protected void channel_OnRemoveChild( string id, string childsystemTag )
        {
            bool result = FdtMethodCallCheck.CheckFdtState((int)eIFdtChannelSubTopology.OnRemoveChild, context.DtmState);
            if ( !result )
            {
                return; 			
            }	

            if ( OnTopology!=null )
            {
                bool ok = true;
                OnTopology(this, id, "OnRemoveChild", childsystemTag, ref ok);
            }
        }



        /// <summary>
        /// IFdtChannel2.OnValidateAddChild callback function
        /// </summary>
        /// <param name="id">Id of the channel the method is called on.</param>
        /// <param name="childsystemTag">Unique DTM identifier of the DTM to add.</param>
        /// <param name="success">Default=true, True to add the DTM</param>
        protected void channel_OnValidateAddChild( string id, string childsystemTag, ref bool success )
        {
            bool result = FdtMethodCallCheck.CheckFdtState((int)eIFdtChannelSubTopology.ValidateAddChild, context.DtmState);
            if ( !result )
            {
                // A failed state check rejects the add, while the handlers may still veto through
                // success.
                success = false;
                return; 			
            }	

            if ( OnTopology!=null )
            {
                OnTopology(this, id, "OnValidateAddChild", childsystemTag, ref success);
            }
        }


        /// <summary>
        /// IFdtChannel2.OnValidateRemoveChild callback function
        /// </summary>
        /// <param name="id">Id of the channel the method  is called on.</param>
        /// <param name="childsystemTag">Unique DTM identifier of the DTM to remove.</param>
        /// <param name="success">Default=true, True, if the DTM can be removed</param>
        protected void channel_OnValidateRemoveChild( string id, string childsystemTag, ref bool success )
        {
            bool result = FdtMethodCallCheck.CheckFdtState((int)eIFdtChannelSubTopology.ValidateRemoveChild, context.DtmState);
            if ( !result )
            {
                success = false;
                return; 			
            }	

            if ( OnTopology!=null )
            {
                OnTopology(this, id, "OnValidateRemoveChild", childsystemTag, ref success);
            }
        }


        private class ChildAddressInfo
        {
            public string SystemTag;
            public string Address;
            public bool IsDuplicate;
            public bool IsChanged;
            public ChildDtm Child;

            public ChildAddressInfo(string systemTag, string address, ChildDtm child)
            {
                SystemTag = systemTag;
                Address = address;
                Child = child;
            }
        }


        /// <summary>
        /// IFdtChannel2.OnSetChildrenAddresses callback function
        /// </summary>
        /// <param name="id">DFdtTopology2. Id of the channel the method is called on.</param>
        /// <param name="dtmDeviceList">Addresses of the DTMs.</param>
        /// <param name="result">Address list returned to the caller. Empty string indicates error.</param>
        protected void channel_OnSetChildrenAddresses(string id, string dtmDeviceList, ref string result  )
        {
            // The input is echoed back as the result, so every early return below hands the frame
            // its own list unchanged rather than an empty string.
            result = dtmDeviceList;

            bool check = FdtMethodCallCheck.CheckFdtState((int)eIFdtChannelSubTopology2.SetChildAdresses, context.DtmState);
            if ( !check )
            {
                return; 			
            }	
            FdtXmlDocument xmlDoc = new FdtXmlDocument(dtmDeviceList);
            if ( xmlDoc.ParseError!="" || xmlDoc.Document.DocumentElement==null ) 
            {
                Debug.WriteLine("IFdtChannelSubTopology2:SetChildrenAddresses ParseError:" + xmlDoc.ParseError, context.DtmSystemTag);
                return;
            }
			
            // find the prefix of the Strict FDT Schema
            string prefix = "x";
            // Accepts a root named "FDT" with the default prefix "x", or any "<prefix>:FDT" root.
            // For "fdt:FDT" the prefix becomes "fdt", and all later XPath queries are built with
            // it.
            if (xmlDoc.Document.DocumentElement.Name != "FDT")
            {
                if (xmlDoc.Document.DocumentElement.Name.EndsWith(":FDT") 
                    && xmlDoc.Document.DocumentElement.Name.Length > 4 )
                {
                    prefix = xmlDoc.Document.DocumentElement.Name.Substring(0, xmlDoc.Document.DocumentElement.Name.Length-4);
                }
                else
                {
                    Debug.WriteLine("IFdtChannelSubTopology2:SetChildrenAddresses ParseError:" + xmlDoc.Document.DocumentElement.Name, context.DtmSystemTag);
                    return;
                }
            }

            // Collect the current child list
            ArrayList childAddressInfos = new ArrayList();
            // If the child list cannot be read, the method returns with the unchanged input as the
            // result.
            try
            {
                FdtChildList childList = new FdtChildList(context.DtmSystemTag, id, context);

                foreach (string childTag in childList.ChildList)
                {
                    ChildDtm child = new ChildDtm(childTag, context, false, false);
                    // Only children whose data could be read take part. Devices in the request
                    // without a matching entry are marked "DTM not available".
                    if (child != null)
                        if (child.DataValid)
                            childAddressInfos.Add(new ChildAddressInfo(child.SystemTag, child.Address, child));
                }
            }
            catch
            {
                return;
            }

            ChildAddressInfo[] currentChildList = new ChildAddressInfo[childAddressInfos.Count];
            childAddressInfos.CopyTo(currentChildList);

            bool changeAddressRequest = false;

            // User interface functions
            FdtXmlElement deviceListNode = xmlDoc.SelectSingleElement(prefix + ":FDT/" + prefix + ":DeviceList");
            if (deviceListNode == null)
            {
                Debug.WriteLine("IFdtChannelSubTopology2:SetChildrenAddresses ParseError: DeviceList missing", context.DtmSystemTag);
                return;
            }

            // "openUserInterface" hands address setting to the topology UI and returns the input
            // unchanged. "setNextValidAddress" makes the DTM pick free addresses itself.
            if (deviceListNode.AttributeExists("showUserInterface"))
            {
                if (deviceListNode.GetAttribute("showUserInterface") == "openUserInterface")
                {
                    FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.zalvarenChildAddress, context);
                    return;
                }
                else if (deviceListNode.GetAttribute("showUserInterface") == "setNextValidAddress")
                {
                    changeAddressRequest = true;
                }
            }

            // These defaults apply only when setNextValidAddress is not requested. In that case
            // the addresses come from the incoming BusAddress elements and this range is not used.
            long addressMin = 1;
            long addressMax = 15;

            string busType = getChannelBusType(id, context.DeviceTypeId);

            // random -> calculate address range
            if (changeAddressRequest)
            {
                getChannelAddressRange(busType, out addressMin, out addressMax);
            }


            // Build new device list
            foreach (FdtXmlElement deviceNode in deviceListNode.SelectElements(prefix + ":Device"))
            {
                string systemTag = deviceNode.GetAttribute("fdt:systemTag");
                if (changeAddressRequest)
                {
                    // find the list item
                    foreach (ChildAddressInfo childAddressInfo in currentChildList)
                    {
                        if (childAddressInfo.SystemTag == systemTag)
                        {
                            // find a new address
                            for (long address = addressMin; address <= addressMax; address++)
                            {
                                string newAddressStr;
                                if (busType == "BLE")
                                {
                                    newAddressStr = (((address & 0x1000000000000) != 0) ? "Random:" : "Public:");
                                    newAddressStr = "Random:";
                                    // Formats the address as exactly 16 uppercase hex digits with
                                    // leading zeros, so the fixed offsets in the loop below always
                                    // land on whole byte pairs.
                                    string helpStr = String.Format("{0:X16}", address);
                                    for (int j = 0; j < 6; j++)
                                    {
                                        // Pairs are taken from characters 4 to 15 of the 16-digit
                                        // hex text, so the top four hex digits are dropped and six
                                        // two-digit groups remain. For example, address
                                        // 0x1A2B3C4D5E6F gives "000 01A2B3C4D5E6F" without the
                                        // space, and this loop appends "1A-2B-3C-4D-5E-6F" after
                                        // the prefix.
                                        newAddressStr += helpStr.Substring(4 + 2 * j, 2);
                                        if (j != 5)
                                            newAddressStr += "-";
                                    }
                                }
                                else
                                {
                                    newAddressStr = address.ToString();                                    
                                }

                                bool gotIt = false;
                                for (int i = 0; i < currentChildList.Length; i++)
                                {
                                    // The child's own current address is not counted as taken, so
                                    // it may be given that same address again.
                                    if (currentChildList[i].SystemTag != childAddressInfo.SystemTag)
                                    {
                                        if (currentChildList[i].Address == newAddressStr)
                                        {
                                            gotIt = true;
                                            break;
                                        }
                                    }
                                }
                                if (!gotIt)
                                {
                                    childAddressInfo.IsChanged = true;
                                    childAddressInfo.Address = newAddressStr;                                    
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    FdtXmlElement busAddressNode = deviceNode.SelectSingleElement(prefix + ":BusAddressList/" + prefix + ":BusAddress");
                    if (busAddressNode != null)
                    {
                        string gotNewAddressStr = busAddressNode.GetAttribute("fdt:busAddress");
                        foreach (ChildAddressInfo childAddressInfo in currentChildList)
                        {
                            if (childAddressInfo.SystemTag == systemTag)
                            {
                                if (childAddressInfo.Address != gotNewAddressStr)
                                {
                                    childAddressInfo.IsChanged = true;
                                    childAddressInfo.Address= gotNewAddressStr;
                                }
                                break;
                            }
                        }
                    }
                }
            }

            // check for duplicates
            for (int i = 0; i < currentChildList.Length; i++)
            {
                for (int j = 0; j < currentChildList.Length; j++)
                {
                    if (i != j)
                    {
                        if (currentChildList[i].Address == currentChildList[j].Address)
                        {
                            currentChildList[i].IsDuplicate = true;
                            currentChildList[j].IsDuplicate = true;
                        }
                    }
                }
            }


            // This second pass over the same Device elements must come after duplicate marking,
            // because the duplicate flags depend on every address computed in the first pass.
            foreach (FdtXmlElement deviceNode in deviceListNode.SelectElements(prefix + ":Device"))
            {
                string setResult;
                string errorInfo = "failedToSet";
                string systemTag = deviceNode.GetAttribute("fdt:systemTag");

                ChildAddressInfo currentChild = null;

                FdtXmlElement busAddressNode = deviceNode.SelectSingleElement(prefix + ":BusAddressList/" + prefix + ":BusAddress");


                // find the list item
                foreach (ChildAddressInfo childAddressInfo in currentChildList)
                {
                    if (childAddressInfo.SystemTag == systemTag)
                    {
                        currentChild = childAddressInfo;
                        break;
                    }
                }
                if (currentChild != null)
                {
                    // Only changed, non-duplicate children are written to the device.
                    // ChangeAddress must succeed before SetParameters runs, and either failure
                    // stores its text in errorDescription while errorInfo stays "failedToSet".
                    if (currentChild.IsChanged)
                    {
                        if (!currentChild.IsDuplicate)
                        {
                            if (currentChild.Child.ChangeAddress(currentChild.Address, out setResult))
                            {
                                if (currentChild.Child.SetParameters(out setResult))
                                {
                                    errorInfo = "ok";
                                }
                                else
                                {
                                    //Set corresponding DTM address attribute
                                    deviceNode.SetAttribute("errorDescription", setResult);
                                }
                            }
                            else
                            {
                                //Set corresponding DTM address attribute
                                deviceNode.SetAttribute("errorDescription", setResult);
                            }
                        }
                        else
                        {
                            errorInfo = "failedDuplicateAddress";
                        }
                    }
                    else
                    {
                        // so take over fdt:busAddress, errorInfo=ok, otherwise it isn't updated
                        errorInfo = "ok";
                    }
                    // Writes the address held for the child even when setting it failed or it was
                    // a duplicate, so the returned list shows the address that was computed.
                    if (busAddressNode != null)
                        busAddressNode.SetAttribute("fdt:busAddress", currentChild.Address);
                }
                else
                {
                    //Set corresponding DTM address attribute
                    deviceNode.SetAttribute("errorDescription", "DTM not available");
                }

                deviceNode.SetAttribute("errorInfo", errorInfo);
            }

            result = xmlDoc.Document.OuterXml;
        }

        /// <summary>
        /// Handling of the OnScanRequest method call from the frame application.
        /// </summary>
        /// <param name="channelId">Identification of the channel on which the scan operation is requested.</param>
        /// <param name="invokeId">Unique invoke ID generated by the frame application and passed to the DTM. </param>
        /// <param name="request">Scan request string.</param>
        protected virtual void channel_OnScanRequest(string channelId, string invokeId, string request, ref bool success)
        {
            string addressRange = "";
            string busCategory;
            // A non-empty request string marks an FDT 1.2.1 call. An empty one selects the FDT
            // 1.2.0 path, where the bus category is derived from the channel and device type.
            bool fdt121 = (request != "");

            Debug.WriteLine( request + "  channelId:"+channelId, "ScanRequest" );

            // Cleared first so that every early return reports failure to the frame.
            success = false;

            if (fdt121)	// FDT 1.2.1
            {
                FdtXmlDocument xmlDoc = new FdtXmlDocument(request);
                FdtXmlElement scanModeNode = xmlDoc.SelectSingleElement("x:FDT/x:ScanMode");

                if (scanModeNode != null)
                {
                    busCategory = scanModeNode.GetAttribute("fdt:busCategory").ToUpper(); 
                    // A bus category written with braces is reduced to the bare uppercase GUID so
                    // it can be matched against the constants used below.
                    if (busCategory.StartsWith("{") && busCategory.EndsWith("}"))
                    {
                        busCategory = busCategory.Substring(1, busCategory.Length - 2);
                    }
                    busCategory = busCategory.ToUpper();                    

                    // Only "allAddresses" starts a scan. It leaves addressRange empty, so
                    // startScanRequest asks the device functions for the scan range.
                    switch (scanModeNode.GetAttribute("scanMode"))
                    {
                        case "allAddresses":
                            addressRange = "";
                            break;
                        case "openGUI":
                            return;

                        default:
                            return;
                    }
                }
                else
                {
                    FdtXmlElement busAddressRangesNode = xmlDoc.SelectSingleElement("x:FDT/x:BusAddressRanges");
                    if (busAddressRangesNode != null)
                    {
                        busCategory = busAddressRangesNode.GetAttribute("fdt:busCategory").ToUpper();
                        if (busCategory.StartsWith("{") && busCategory.EndsWith("}"))
                        {
                            busCategory = busCategory.Substring(1, busCategory.Length - 2);
                        }
                        busCategory = busCategory.ToUpper();                    

                        FdtXmlElementList busAddressRangeNodes = busAddressRangesNode.SelectElements("x:BusAddressRange");
                        foreach (FdtXmlElement busAddressRangeNode in busAddressRangeNodes)
                        {
                            string fromAddress = "";
                            string toAddress = "";

                            if (busAddressRangeNode.AttributeExists("busAddressBegin"))
                                fromAddress = busAddressRangeNode.GetAttribute("busAddressBegin");
                            if (busAddressRangeNode.AttributeExists("busAddressEnd"))
                                toAddress = busAddressRangeNode.GetAttribute("busAddressEnd");

                            // When a range has no begin address, a start address is chosen per bus
                            // category. For example, a range given only as busAddressEnd="5" on a
                            // category with start "1" becomes "1;5".
                            if (fromAddress == "")
                            {
                                switch (busCategory)
                                {
                                    case "41188A3E-FFBD-4400-BCDA-5DC075C16A97":
                                        fromAddress = "1";
                                        break;
                                    case "036D1498-387B-11D4-86E1-00E0987270B9":
                                        fromAddress = "0";
                                        break;
                                    case "41AC4930-B617-11D4-9393-004033A0F806":
                                        fromAddress = "0";
                                        break;
                                    case "41378B71-3397-464E-8F7F-212F26E186A7":
                                        fromAddress = "0";
                                        break;
                                    default:
                                        fromAddress = "0";
                                        break;

                                }
                            }

                            // A range given only by its begin address scans that single address.
                            // For example, begin "3" becomes "3;3".
                            if (toAddress == "")
                            {
                                toAddress = fromAddress;
                            }

                            // Ranges are joined as "from;to" pairs separated by commas. For
                            // example, 1..5 and 8..8 give "1;5,8;8".
                            if (addressRange != "")
                                addressRange += ",";
                            addressRange += fromAddress + ";" + toAddress;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else // FDT 1.2.0
            {
                if ((channelId == "VVOCommunication") || (channelId == "I2C"))
                {
                    // Throws if DeviceTypeId is not a non-negative integer that fits in a uint.
                    uint deviceType = UInt32.Parse(typeInfo.DeviceTypeId);
                    switch (deviceType)
                    {
                        case 160661:
                        case 160662:
                            busCategory = "41188A3E-FFBD-4400-BCDA-5DC075C16A97";
                            break;
                        case 170611:
                        case 170621:
                            busCategory = "41188A3E-FFBD-4400-BCDA-5DC075C16A97";
                            break;
                        case 170610:
                        case 170620:
                            busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                            break;

                        case 260000:
                            busCategory = "5934D7F1-3C04-4112-AD03-9A33AEBCE082";
                            break;

                        case 210000:
                            busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                            break;

                        default:
                            uint typeVal = UInt32.Parse(typeInfo.SubDeviceType);
                            if (( typeVal >= 71000 ) && ( typeVal <= 74999 )) 
                            {
                                busCategory = "41378B71-3397-464E-8F7F-212F26E186A7";
                            }
                            else
                            {
                                busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                            }
                            break;
                    }
                }
                else if (channelId == "HART")
                {
                    busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                }
                else if (channelId.StartsWith("Input "))
                {
                    busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                }
                else
                {
                    Debug.Assert(false);
                    busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                    return;
                }
            }
            // The invoke ID is given the prefix "ScanByChannel:". activeScanRequest_OnFinished
            // uses this prefix to tell channel scans apart from ScanAdd requests, which do not
            // chain to the next input.
            success = startScanRequest(channelId, busCategory, "ScanByChannel:" + invokeId, addressRange, fdt121);
        }

        /// <summary>
        /// Cancel ongoing scan operations. 
        /// </summary>
        /// <param name="id">Name of a channel or of a channel group.</param>
        /// <param name="invokeId">Invoke ID of the OnScanRequest method call being cancelled. Empty string signals that all scans of the concerning channel should be cancelled.</param>
        protected virtual void channel_OnScanCancel(string id, string invokeId, ref bool success )
        {
            success = false;
        }

        /// <summary>
        /// Cancel message transaction yet to be transmitted and all pending transactions. 
        /// </summary>
        /// <param name=id>IFdtCommunicationEvents channel on which the method is called.</param>
        /// <param name=fieldbusFrame>XML transaction(s) to be aborted </param>
        protected virtual void channel_OnAbort(string id, string fieldbusFrame )
        {
            bool result = FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.Abort, context.DtmState);
            if ( !result )
            {
                return; 			
            }	
            commServer.Abort (id, fieldbusFrame); 
        }

        /// <summary>
        /// Initiate a connection with a field bus device.
        /// OnConnectResponse is expected to be returned at a later stage.
        /// </summary>
        /// <param name=id>Identifier of the channel/port.</param>
        /// <param name=callBack>Channel behind the id that called callback method. Must be included in every callback.</param>
        /// <param name=invokeId>Unique Invoke ID of this request.Must be included in every callback	</param>
        /// <param name=protocolId>Identification of the protocol to which the following messages are sent.</param>
        /// <param name=fieldbusFrame></param>
        protected virtual void channel_OnConnectRequest(string id, Jigfdt.Fdt100.IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame, ref bool success)
        {
            bool result = FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.ConnectRequest, context.DtmState);
            if ( !result )
            {
                return; 			
            }	
            success = commServer.ConnectRequest (id, callBack, invokeId, protocolId, fieldbusFrame);
        }


        /// <summary>
        /// Initiate disconnection from a field bus device.
        /// OnDisconnectResponse is expected to be returned at a later stage.</summary>
        /// <param name="id">Identifier of the channel / port.</param>
        /// <param name="invokeId">Invoke ID of OnConnectRequest method call being disconnected. Empty string signals that the concerned channel is to be disconnected.</param>
        /// <param name="fieldbusFrame">Empty.</param>
        protected virtual void channel_OnDisconnectRequest(string id, string invokeId, string fieldbusFrame, ref bool success )
        {
            bool result = FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.DisconnectRequest, context.DtmState);
            if ( !result )
            {
                return; 			
            }	
            success =  commServer.DisconnectRequest (id, invokeId, fieldbusFrame);
        }


        /// <summary>
        /// Initiate transaction. OnTransactionResponse is expected at a later stage.
        /// </summary>
        /// <param name=id>Indentifier of the channel/port</param>
        /// <param name=invokeId>Unique Invoke ID of this request. Must be included in every callback.</param>
        /// <param name=fieldbusFrame>Information prepared by the calling application.</param>
        protected virtual void channel_OnTransactionRequest(string id, string invokeId, string fieldbusFrame, ref bool success )
        {
            bool result = FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.TransactionRequest, context.DtmState);
            if ( !result )
            {
                return; 			
            }	
            success =  commServer.TransactionRequest (id, invokeId, fieldbusFrame);
        }


        /// <summary>
        /// IFdtChannel2.OnGetSupportedProtocols callback function.
        /// </summary>
        /// <param name="id">Identification of a communication device. Empty string if all supported field busses are returned. </param>
        /// <param name="xml">Table of field busses supported by this DTM.</param>
        protected void channel_OnGetSupportedProtocols(string id, ref string xml)
        {
            bool check = FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.GetSupportedProtocols, context.DtmState);
            if ( !check )
            {
                return; 			
            }	

            string xmlText = "<FDT xmlns=\"x-schema:DTMProtocolsSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n";
            SXmlElement busCategory = new SXmlElement("fdt:BusCategories");

            for ( int i=0 ; i<typeInfo.CommChannels.Length ; i++ )
            {
                if ( typeInfo.CommChannels[i].ChannelReference==id )
                {
                    for ( int j=0 ; j<typeInfo.CommChannels[i].supportedProtocols.Length ; j++ )
                    {
                        SXmlElement busCategoryEntry = new SXmlElement("fdt:BusCategory");
                        string supportedProtocol = typeInfo.CommChannels[i].supportedProtocols[j];
                        busCategoryEntry.AddAttribute("busCategory", supportedProtocol);
                        busCategoryEntry.AddAttribute("busCategoryName", FdtConst.ProtocolName(supportedProtocol));
                        busCategoryEntry.AddElement("<fdt:CommunicationTypeEntry communicationType=\"supported\"/>");
                        busCategory.AddElement(busCategoryEntry);
                    }

                    // HART channels always also report the HART category, even when it is not in
                    // supportedProtocols.
                    if (typeInfo.CommChannels[i].Name == "HART")
                    {
                        SXmlElement busCategoryEntry = new SXmlElement("fdt:BusCategory");
                        string supportedProtocol = "41AC4930-B617-11D4-9393-004033A0F806";
                        busCategoryEntry.AddAttribute("busCategory", supportedProtocol);
                        busCategoryEntry.AddAttribute("busCategoryName", FdtConst.ProtocolName(supportedProtocol));
                        busCategoryEntry.AddElement("<fdt:CommunicationTypeEntry communicationType=\"supported\"/>");
                        busCategory.AddElement(busCategoryEntry);
                    }
                }
            }

            xml = xmlText + busCategory.XML + "\r\n</FDT>";
        }

        /// <summary>
        /// Called when the currently running scan request has finished.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void activeScanRequest_OnFinished(object sender, EventArgs e)
        {
            bool callResult = true; 

            string channelId;

            string invokeId;
            string addressRange;
            bool fdt121;
            
            // Values are copied out before activeScanRequest is cleared. Clearing it first frees
            // the single scan slot, so the chained startScanRequest below can begin a new scan.
            channelId = activeScanRequest.channelId;
            invokeId = activeScanRequest.invokeId;
            addressRange = activeScanRequest.addressRange;
            fdt121 = activeScanRequest.Fdt121;


            activeScanRequest = null;

            if ( invokeId.StartsWith("ScanAddByInvokedFunction:") ||
                invokeId.StartsWith("ScanAddByUserControl:") )
            {
                if (channelId.StartsWith("Input "))
                {
                    FdtChannel channel;
                    // Moves on to the next numbered input, for example from "Input 2" to "Input
                    // 3". Inputs that are missing from the channel collection are skipped, and so
                    // are disabled or non-communication ones. The loop ends at the first name with
                    // no channel at all.
                    do
                    {
                        int inputNo = Int32.Parse(channelId.Substring("Input ".Length));
                        channelId = "Input " + (inputNo + 1).ToString();
                        channel = channels.GetItemByName(channelId);
                        if (channel != null && (channel is FdtCommunicationChannel) && channel.IsEnabled)
                        {
                            if (startScanRequest(channelId, "41AC4930-B617-11D4-9393-004033A0F806", invokeId, addressRange, fdt121))
                            {
                                // While a chained scan is running, the finished notification is
                                // held back. It is sent once the last input's scan completes.
                                callResult = false;
                            }
                            // Stops after the first usable input whether or not its scan started.
                            // If it did not start, the finished notification is sent now.
                            break;
                        }
                    }
                    while (channel != null);
                }
            }

            if (callResult)
            {
                if (invokeId.StartsWith("ScanAddByInvokedFunction:"))
                {
                    // The part after the prefix is the invoke ID of the invoked function, which
                    // the frame is told has finished.
                    string targetInvokeId = invokeId.Substring("ScanAddByInvokedFunction:".Length);

                    try
                    {
                        context.SpecificFunctionContext.DtmEvents.OnInvokedFunctionFinished(targetInvokeId, true);
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine("+DtmBo ->DtmEvents.OnInvokedFunctionFinished Error:" + ex.Message);
                    }
                }

                // Also raised after a scan that was chained to the next input, once that chain has
                // ended.
                if (OnScanEvent != null)
                {
                    OnScanEvent(sender, "OnScanFinished", "");
                }
            }
        }


        public virtual bool StartDtmScanAddRequest(string channelId, string invokeId, string addressRange, bool fdt121)
        {
            uint deviceType = UInt32.Parse(typeInfo.DeviceTypeId);
            string busCategory;
            if ((channelId == "VVOCommunication") || (channelId == "I2C"))
            {
                switch (deviceType)
                {
                    case 160661:
                    case 160662:
                        busCategory = "41188A3E-FFBD-4400-BCDA-5DC075C16A97";
                        break;
                    case 170611:
                    case 170621:
                        busCategory = "41188A3E-FFBD-4400-BCDA-5DC075C16A97";
                        break;

                    case 170610:
                    case 170620:
                        busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                        break;

                    case 160391:
                    case 160624:
                    case 160625:
                    case 160693:
                    case 160763:
                    case 161391:
                        busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                        break;

                    case 150804:
                    case 230000:
                        busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                        break;

                    case 160761:
                    case 160762:
                        busCategory = "41AC4930-B617-11D4-9393-004033A0F806";    // protocol hart - no standard                        
                        break;

                    case 160770:
                        busCategory = "41AC4930-B617-11D4-9393-004033A0F806";     // protocol hart - no standard                        
                        break;

                    case 160820:
                        busCategory = "41AC4930-B617-11D4-9393-004033A0F806";     
                        break;

                    case 260000:
                        busCategory = "5934D7F1-3C04-4112-AD03-9A33AEBCE082";
                        break;

                    case 160765:
                    case 160766:
                        busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                        break;

                    case 210000:
                        busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                        break;

                    default:
                        uint typeVal = UInt32.Parse(typeInfo.SubDeviceType);
                        if ((typeVal >= 71000) && (typeVal <= 74999))
                        {
                            busCategory = "41378B71-3397-464E-8F7F-212F26E186A7";
                        }
                        else
                        {
                            Debug.Assert(false);
                            busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                        }
                        break;
                }
            }
            else if (channelId == "HART")
            {
                busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
            }
            else if (channelId.StartsWith("Input "))
            {
                switch (deviceType)
                {
                    case 162160:
                    case 162360:
                    case 162860:
                        busCategory = "41AC4930-B617-11D4-9393-004033A0F806";
                        break;

                    default:
                        Debug.Assert(false);
                        busCategory = "41AC4930-B617-11D4-9393-004033A0F806";     // hart
                        break;
                }
            }
            else
            {
                Debug.Assert(false);
                busCategory = "41AC4930-B617-11D4-9393-004033A0F806";    // hart
            }

            return startScanRequest(channelId, busCategory, invokeId, addressRange, fdt121); 
        }


        private bool startScanRequest(string channelId, string busCategory, string invokeId, string addressRange, bool fdt121)
        {
            // A failed state check only blocks the scan when communication is not possible either.
            bool ok = FdtMethodCallCheck.CheckFdtState((int)eIFdtChannelSubTopology.ScanRequest, context.DtmState);
            if (!ok)
            {
                if (!context.CommunicationPossible)
                {
                    return false;
                }
            }

            // An empty range means "all addresses". The range is then taken from the
            // device-specific method namespace.
            if (addressRange == "")
            {
                DtmMethodsBase methods;
                methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                DtmMethodArgument argument = new DtmMethodArgument(deviceData, context, dictionary);
                addressRange = methods.GetScanRange(argument);
            }


            CommChannelClass channel = (channels.GetItemByName(channelId) as FdtCommunicationChannel).channel;
            if (channel != null)
            {
                // Synchronous blocking: only one request allowed
                if (activeScanRequest != null)
                {
                    return false;
                }
                else
                {
                    if (activeScanRequest != null)
                        activeScanRequest = null;

                    activeScanRequest = new ScanRequest(invokeId, commServer, context, channel, dictionary);
                    // The handler is attached before StartScan so that a scan finishing at once
                    // still clears activeScanRequest.
                    activeScanRequest.OnFinished += new EventHandler(activeScanRequest_OnFinished);
                    activeScanRequest.Fdt121 = fdt121;


                    // Finally, start scan operation.
                    activeScanRequest.busCategory = busCategory;
                    // The bus type is looked up from SubDeviceType here.
                    // channel_OnSetChildrenAddresses passes DeviceTypeId to the same lookup.
                    activeScanRequest.busType = getChannelBusType(channelId, typeInfo.SubDeviceType);
                    activeScanRequest.channelId = channelId;
                    activeScanRequest.addressRange = addressRange;
                    channel.StartScan(addressRange);

                    return true;
                }
            }
            else
                return false;
    
        }

        private string getChannelBusType(string channelId, string subDeviceTypeId)
        {
            string busType;
            // Throws if the id is not a non-negative integer that fits in a uint. Unknown ids fall
            // back to "HART".
            uint subDeviceType = UInt32.Parse(subDeviceTypeId);
            if (channelId == "VVOCommunication" || channelId == "I2C")
            {
                switch (subDeviceType)
                {

                    case 160661:
                    case 160662:
                        busType = "WIRELESS_BUS_CR";
                        break;

                    case 170611:
                    case 170621:
                        busType = "WIRELESS_BUS_RT";
                        break;

                    case 170610:
                    case 170620:
                        busType = "HART";
                        break;

                    case 160391:
                    case 160624:
                    case 160625:
                    case 160693:
                    case 161391:
                    case 162160:
                    case 162360:
                    case 162860:
                        busType = "HART";
                        break;

                    case 150804:
                    case 230000:
                        busType = "I2C";
                        break;

                    case 160761:
                    case 160762:
                        busType = "I2C";
                        break;

                    case 160763:
                        busType = "HART";
                        break;

                    case 160770:
                        busType = "I2C";
                        break;

                    case 160820:
                        busType = "HART";
                        break;

                    case 260000:
                        busType = "BLE";
                        break;

                    case 160765:
                    case 160766:
                        busType = "I2C";
                        break;

                    case 210000:
                        busType = "TCPIP";
                        break;

                    default:
                        if ((subDeviceType >= 71000) && (subDeviceType <= 74999))
                        {
                            busType = "PROTRAC_BUS";
                        }
                        else
                        {
                            Debug.Assert(false);
                            busType = "HART";
                        }
                        break;
                }
            }
            else if (channelId == "HART")
            {
                busType = "HART";
            }
            else if (channelId.StartsWith("Input "))
            {
                switch (subDeviceType)
                {
                    case 162160:
                    case 162360:
                    case 162860:
                        busType = "HART";
                        break;

                    default:
                        Debug.Assert(false);
                        busType = "HART";
                        break;
                }
            }
            else
            {
                Debug.Assert(false);
                busType = "HART";
            }

            return busType;
        }

        /// <summary>
        /// Gives the inclusive address range used to pick a next valid address. Bus types not
        /// listed give 0..0, so only address 0 (or "0" for non-BLE buses) is tried.
        /// </summary>
        private void getChannelAddressRange(string busType, out long min, out long max)
        {
            min = 0;
            max = 0;

            switch (busType)
            {
                case "WIRELESS_BUS_CR":
                    min = 15;
                    max = 15;
                    break;
                case "WIRELESS_BUS_RT":
                    min = 1;
                    max = 6;
                    break;
                case "HART":
                    min = 0;
                    max = 15;
                    break;
                case "PB_DPV1":
                    min = 0;
                    max = 125;
                    break;
                case "FF":
                    min = 16;
                    max = 247;
                    break;
                case "I2C":
                    min = 0;
                    max = 255;
                    break;
                case "PROTRAC_BUS":
                    min = 0;
                    max = 99;
                    break;
                case "MODBUS_SL":
                    min = 1;
                    max = 247;
                    break;
                case "BLE":
                    min = 0;
                    // This equals 2^49 - 1, the largest value with at most 49 bits. With the
                    // formatting above, only the low 48 bits appear in the generated address text.
                    max = 562949953421311;
                    break;
            }
        }

        /// <summary>
        /// The FDT 1.2.1 scan response of a channel: the scan identification of each device found.
        /// </summary>
        protected static string scanIdentifications(string busCategory, IEnumerable<VvoDeviceScanData> scanData, bool isProvisional)
        {
            StringBuilder topologyData = new StringBuilder();

            topologyData.AppendLine("<?xml version=\"1.0\"?>");
            topologyData.AppendLine("<DevScanId:FDT xmlns:DevScanId=\"x-schema:FDTVVOScanIdentSchema.xml\" xmlns:vvoident=\"x-schema:FDTVVOIdentSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">");
            // resultState tells the caller whether more results will follow.
            topologyData.AppendLine("   <DevScanId:ScanIdentifications fdt:busCategory=\"" + busCategory + "\" resultState=\"" + (isProvisional?"provisional":"final") + "\">");
            foreach (var data in scanData)
            {
                topologyData.AppendLine("  <DevScanId:ScanIdentification>");
                topologyData.AppendLine("    <DevScanId:IdAddress vvoident:address=\"" + stringToXml(data.Address) + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdBusProtocol vvoident:busProtocol=\"" + stringToXml(data.BusProtocol) + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdBusType vvoident:busType=\"" + stringToXml(data.BusType) + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdManufacturer vvoident:manufacturerIdentificationCode=\"" + data.ManufacturerIdentificationCode + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdTypeID vvoident:deviceTypeID=\"" + data.DeviceTypeID + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdDtmTypeID vvoident:dtmTypeID=\"" + data.DtmTypeID + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdTag vvoident:tag=\"" + stringToXml(data.Tag) + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdDeviceName vvoident:deviceName=\"" + stringToXml(data.DeviceName) + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdSerialNumber vvoident:serialNumber=\"" + stringToXml(data.SerialNumber) + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdSelector vvoident:selector=\"" + stringToXml(data.Selector) + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdPlicscomSubDevice vvoident:plicscomSubDevice=\"" + stringToXml(data.PlicscomSubDevice) + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdConnectable vvoident:connectable=\"" + data.Connectable + "\"/>");
                topologyData.AppendLine("    <DevScanId:IdRssi vvoident:rssi=\"" + data.Rssi + "\"/>");
                topologyData.AppendLine("  </DevScanId:ScanIdentification>");
            }
            topologyData.AppendLine("   </DevScanId:ScanIdentifications>");
            topologyData.AppendLine("</DevScanId:FDT>");
            return topologyData.ToString();
        }

        /// <summary>
        /// Escapes text for use inside a double-quoted XML attribute by letting XmlDocument
        /// serialize it and taking the part between the first pair of quotes; this relies on the
        /// serializer escaping any quote in the value, so the split yields exactly the value as
        /// piece one.
        /// </summary>
        protected static string stringToXml(string sAsciiText)
        {
            XmlDocument doc = new XmlDocument();
            // Create forged XML file with an element containing an enchanceable attribute.
            doc.LoadXml("<node value=\"\"/>");
            // Get that element ...
            (doc.SelectSingleNode("/node") as XmlElement).SetAttribute("value", sAsciiText);// ... and use it to apply the attribute value for escaping.
            string sXmlEscapedAttribVal = doc.OuterXml;     // Serialize as the forged XML file has been changed enabling an enhanced output.
            string[] sXmlParts = sXmlEscapedAttribVal.Split('"');    // Get the escaped attribute builing a array of pieces divided by '"'.
            return sXmlParts[1];                            // Send the attribute value piece only.
        }
    }
}
