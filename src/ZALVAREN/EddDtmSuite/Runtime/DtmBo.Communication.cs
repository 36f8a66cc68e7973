using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using FDTFUNCTIONSLib;
using VVOInterfaceLib;

using Jigfdt.Fdt100;
using Jigfdt.COMInterop;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Business Object of COM DTM. This is the entry point for FDT.
    /// Some functions of Dtm-Interface will be extended in a Child-Class
    /// </summary>
    public partial class DtmBo : IDtm, IDtmInformation, IFdtEvents, IDtmParameter,
        IDtmActiveXInformation, IDtmOnlineParameter, IDtmChannel, UCOMIPersist,
        UCOMIPersistPropertyBag, UCOMIPersistStreamInit, VVO.EddDtmSuite.Runtime.IDtmBo, IDtmOnlineDiagnosis, IDtmDocumentation, IDtmSingleDeviceDataAccess, IDtmSingleInstanceDataAccess, Jigfdt.Fdt100.IDtm2, IDtmInformation2, IDtmDiagnosis, IDtmHardwareIdentification
    {
        /// <summary>
        /// Die Methode PrepareToRelease gibt alle im DTM belegten Ressourcen wieder frei.
        /// </summary>
        public bool PrepareToRelease()
        {
            // Every FDT entry point first checks the call against the current DTM state and
            // returns the interface's failure value when it is not allowed. Reading
            // context.DtmState here means context must be set before any of these methods is
            // called.
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtm.PrepareToRelease,
                context.DtmState);
            if (!isAllowed)
                return false;

            Debug.WriteLine("+DtmBo IDtm::PrepareToRelease");
            if (context != null)
            {
                if (context.DtmSystemTag != null)
                    Debug.WriteLine(context.DtmSystemTag);
            }

            // for ComTestRuntime
            if (comtest != null)
                comtest.Release();

                // for Channels
            if (fdtDtmParameters != null)
            {
                // General
                if (fdtDtmParameters.CommChannel != null)
                    fdtDtmParameters.CommChannel.Release();

                //Connections
                if (fdtDtmParameters.ChannelInfo != null)
                    fdtDtmParameters.ChannelInfo.ReleaseChannels(channels);
                // Each channel is released one by one and the list is cleared, so a second
                // PrepareToRelease finds no channels to release again.
                if (channels != null)
                {
                    foreach (FdtChannel channel in channels)
                    {
                        channel.Release();
                    }
                    channels.Clear();
                }
            }

            // for Commserver
            if (commServer != null)
                commServer.Release();

            // for the communication DTM channel
            if (communicationDtmChannel != null)
            {
                communicationDtmChannel.Release();
            }

            // only do all of the following if indeed previously initialized in SetCommunication
            if (context != null)
            {
                // Unsaved changes lead to a save request to the frame. It can throw when the frame
                // has already collected the changes, and that exception is ignored so the release
                // still completes.
                if (devData.Persistent == 0)
                {
                    try
                    {
                        // Observer may not upload, so he may not ask for saving
                        FdtSaveRequest();
                    }
                    catch
                    {
                        // sind die Änderungen für FDT schon abgeholt, ist hier keine Abfrage möglich
                    }
                }

                // GUI Client Handling
                bool allCloseDone = true;
                // The loop works on a copy because the close requests can remove entries from
                // uiClientList while it runs.
                UiClients uiClientListCopy = uiClientList.Clone();

                try
                {
                    // Transfer the closing of User Interfaces to FDT Monitor
                    for (int count = 0; count < uiClientListCopy.Count; count++)
                    {
                        string frameId = uiClientListCopy[count].ID;

                        // &= keeps going through all frames even after one refuses, so every frame
                        // still receives its close request. A refusal is only logged.
                        allCloseDone &= (context.SpecificFunctionContext.FdtContainer as IFdtActiveX).CloseActiveXControlRequest(frameId);
                    }
                    if (!allCloseDone)
                    {
                        Debug.WriteLine("+(context.SpecificFunctionContext.FdtContainer as IFdtActiveX).CloseActiveXControlRequest: one or more frames are not closed");
                    }
                }
                catch (System.Exception ex1)
                {
                    Debug.WriteLine("+DtmBo ->IFdtActiveX.CloseActiveXControlRequest Error:" + ex1.Message);
                }

                Debug.WriteLine("+DtmBo ->DtmEvents.OnPreparedToRelease");
                try
                {
                    // The cyclic timer is stopped and disposed only when no user interface was
                    // open at the start of release; otherwise it keeps running. Unhooking Tick
                    // before Dispose stops any further callback into this object.
                    if (uiClientListCopy.Count == 0)
                    {
                        timerCyclicJobs.Tick -= new System.EventHandler(this.timerCyclicJobs_Tick);
                        timerCyclicJobs.Dispose();
                        timerCyclicJobs = null;
                    }
                }
                catch (System.Exception ex1)
                {
                    Debug.WriteLine("+DtmBo ->timerCyclicJobs.Dispose Error:" + ex1.Message);
                }

                try
                {
                    // OnPreparedToRelease goes to the frame last, after channels, servers and user
                    // interfaces have been handled, and a failure here is only logged, so the
                    // method still returns true.
                    context.SpecificFunctionContext.DtmEvents.OnPreparedToRelease(context.DtmSystemTag);
                }
                catch (System.Exception ex1)
                {
                    Debug.WriteLine("+DtmBo ->DtmEvents.OnPreparedToRelease Error:" + ex1.Message);
                }
                Debug.WriteLine("-DtmBo ->DtmEvents.OnPreparedToRelease");
            }
            Debug.WriteLine("-DtmBo IDtm::PrepareToRelease");
            return true;
        }

        /// <summary>
        /// This Method is called before the communication will be disconnected
        /// Das aufrufende Programm entfernt alle Kommunikationsobjekte (z.B. IFdtChannel,IFdtCommunication usw.)
        /// Danach wird ReleaseCommunication() vom aufrufenden Programm aufgerufen
        /// </summary>
        public bool PrepareToReleaseCommunication()
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtm.PrepareToReleaseCommunication,
                context.DtmState);
            if (!isAllowed)
                return false;

            // The connection kind is taken from the type of communicationDtmChannel, in this
            // order: Bluetooth, then Ethernet, then the communication server. Every connect and
            // disconnect method below uses the same order.
            ChannelHandlerBleCommunicationNew channel = communicationDtmChannel as ChannelHandlerBleCommunicationNew;
            if (channel != null)
            {
                channel.PrepareToReleaseCommunication();
            }
            else {
                ChannelHandlerEthernetCommunication EIPChannel = communicationDtmChannel as ChannelHandlerEthernetCommunication;
                if( EIPChannel != null) {
                    EIPChannel.PrepareToReleaseCommunication();
                }
                else
                {
                    // For the communication server the request is refused while any job reports
                    // that it cannot be stopped yet; releaseCommState is then left unchanged and
                    // the timer is not started.
                    foreach (CommJob Job in jobs.Items)
                    {
                        if (!Job.CheckPrepareToReleaseAllowed())
                            return false;
                    }
                }
            }
            // The timer drives the later handling of the release request through releaseCommState.
            releaseCommState = PrepareToReleaseCommunicationStates.requestRecieved;
            startTimer();
            return true;
        }

        /// <summary>Check Private Dialog enabled as preparation to call a FDT Private Dialog</summary>
        public bool PrivateDialogEnabled(bool enabled)
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtm.PrivateDialogEnabled,
            context.DtmState);
            if (!isAllowed)
            {
                return false;
            }
            // Contexts listening for changes are told about the new dialog state right away.
            context.PrivateDialogEnabled = enabled;
            sendContextChanged();
            return true;
        }

        /// <summary>COM Dtm Interface, forwarded to Bluetooth Dtm</summary>
        public bool ReleaseCommunication()
        {
            // Check Arguments
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtm.ReleaseCommunication,
                context.DtmState);
            if (!isAllowed)
                return false;

            ChannelHandlerBleCommunicationNew channel = communicationDtmChannel as ChannelHandlerBleCommunicationNew;
            if (channel != null)
            {
                // State changes to Initialized and Offline only when the channel release succeeds;
                // on failure the DTM keeps reporting itself as connected.
                if (channel.ReleaseCommunication())
                {
                    context.DtmState = FdtTypes.FdtStates.configured;
                    context.ConnectionState = DtmContext.ConnectionStates.noCommSet;
                    context.ConnectedViaFieldbus = DtmContext.FieldbusProtocols.unknown;
                    // send event for ParentTagetModeChange
                    sendGeneralMessage("ConnectionStateChanged", "");
                    functions.SendOnFunctionsChanged();

                    // Dtm ist nun im Zustand offline
                    sendContextChanged();
                    return true;
                }
                else
                    return false;
            }
            else
            {
                ChannelHandlerEthernetCommunication EIPChannel = communicationDtmChannel as ChannelHandlerEthernetCommunication;
                if (EIPChannel != null) {
                    if(EIPChannel.ReleaseCommunication()) {
                        context.DtmState = FdtTypes.FdtStates.configured;
                        context.ConnectionState = DtmContext.ConnectionStates.noCommSet;
                        context.ConnectedViaFieldbus = DtmContext.FieldbusProtocols.unknown;
                        // send event for ParentTagetModeChange
                        sendGeneralMessage("ConnectionStateChanged", "");
                        functions.SendOnFunctionsChanged();

                        // Dtm ist nun im Zustand offline
                        sendContextChanged();
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    // Unlike the Bluetooth and Ethernet branches, this branch does not send
                    // ConnectionStateChanged. commServer must be non-null here.
                    if (commServer.ReleaseCommunication())
                    {
                        context.DtmState = FdtTypes.FdtStates.configured;
                        context.ConnectionState = DtmContext.ConnectionStates.noCommSet;
                        context.ConnectedViaFieldbus = DtmContext.FieldbusProtocols.unknown;

                        functions.SendOnFunctionsChanged();

                        // Dtm ist nun im Zustand offline
                        sendContextChanged();
                        return true;
                    }
                    else
                        return false;
                }
            }
        }

        private void autoSelectUsbDevice()
        {
            // DeviceTypeId must parse as an unsigned integer; a non-numeric or empty id throws
            // here and aborts SetCommunication. Ids from 200000 up to 999999 skip USB selection
            // entirely.
            if (UInt32.Parse(context.DeviceTypeId) >= 200000
                && UInt32.Parse(context.DeviceTypeId) < 1000000)
                return;     // 200000 DTMs do not support USB devices and 1000000 DTMs are not DTMs but FDT Monitor operations

            uint ParentDeviceTypeId;
            uint ParentDeviceVariantId;
            string ParentFunctionNamespace;
            string ParentDtmSystemTag = ParentDtm.GetParentDtmSystemTag(context);
            try
            {
                ParentDtm.GetParentDtmDeviceTypeId(context, ParentDtmSystemTag, out ParentDeviceTypeId, out ParentDeviceVariantId, out ParentFunctionNamespace);
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("Error in GetParentDtmDeviceTypeId(): " + ex.Message + " in " + ex.Source);
                ParentDeviceTypeId = 0;
                ParentDeviceVariantId = 0;
                ParentFunctionNamespace = "";
            }
            // Only a parent reported with variant 240000 and an empty function namespace is
            // treated as an unknown master; every other parent result, including the 0/0/""
            // fallback after an exception, skips USB selection.
            if (ParentDeviceVariantId == 240000 && ParentFunctionNamespace == "")
            {   // the master is unknown
                // we don't know whether this is a USB device or a DART device! First check whether the wrapper for the darm device is a USB gateway device

                // For ZALVAREN, the gateway device types are all between 150000 and 169999 
                // For OEM, USB wrappers are assumible in the OEM.xml (but not nessesary)
                //   and for DART wrappers the DART DTM has this information

                string TargetAddress = devData.GetVariable("TargetAddress").ValueStr;
                // A non-empty TargetAddress means a device was already chosen in this session, so
                // the user is not asked again.
                if (TargetAddress == "")
                {
                    // The parent DTM obtained here must be handed back through
                    // ReleaseDtmForSystemTag; the finally block below does that on every path,
                    // including when the parent is not a wrapper.
                    IDtm parentDtm = context.SpecificFunctionContext.FdtTopology.GetDtmForSystemTag(ParentDtmSystemTag);
                    if (parentDtm != null)
                    {
                        IVVOParent Wrapper;
                        try
                        {
                            Wrapper = parentDtm as IVVOParent;
                            if (Wrapper != null)
                            { // it is indeed a VVO Wrapper!
                                object[] Dummy = new object[0];
                                object usbDeviceListResult = Wrapper.VVOFunction("get_usbdevice_list", ref Dummy);
                                string usbDeviceList = usbDeviceListResult == null ? "" : usbDeviceListResult.ToString();
                                // A null or empty list from the wrapper means no device
                                // information, and the method ends without a message.
                                if (usbDeviceList != "")
                                {
                                    // The return value has the following shape: 
                                    // <connects>
                                    //     <connect snr="2255-0103" devicetype="usb" />
                                    // </connects>

                                    string UsbFilter = "";
                                    // For the own vendor the USB vendor and product ids come from
                                    // a fixed table keyed by device type id; an unlisted id
                                    // asserts in debug builds and leaves the filter empty, so
                                    // every listed device matches.
                                    if (context.DtmVendor.ShortName == "ZALVAREN") {
                                        // we know for sure by the device type id that is a USB gateway device
                                        switch (UInt32.Parse(context.DeviceTypeId)) {
                                        case 150804: UsbFilter = "[@vendorId=6874 and @productId=1]"; break;
                                        case 160391: case 161391: UsbFilter = "[@vendorId=6874 and @productId=2]"; break;
                                        case 160761: case 160762: UsbFilter = "[@vendorId=6874 and @productId=3]"; break;
                                        case 160770: UsbFilter = "[@vendorId=6874 and @productId=4]"; break;
                                        default:
                                            Debug.Assert(false, "Missing code for USB gateway/device DTM");
                                            break;
                                        }
                                    } else {    
                                        // For OEM, we must read the OEM.xml and search for a usbVendortId/productId
                                        string PathOEMxml = Path.Combine(context.DtmPath, "XML\\OEM.xml");
                                        if (File.Exists(PathOEMxml)) {
                                            FdtXmlDocument oemXmlDoc = new FdtXmlDocument();
                                            if (oemXmlDoc.Load(PathOEMxml)) {
                                                if (oemXmlDoc.ParseError == "") {
                                                    // The device type id is inserted unquoted into the
                                                    // XPath predicate, so it is compared as a number
                                                    // against the deviceTypeId attribute.
                                                    FdtXmlElement oemDeviceType = oemXmlDoc.SelectSingleElement("/oem/dtms/device/type[@deviceTypeId=" + context.DeviceTypeId + "]");
                                                    if (oemDeviceType != null) {
                                                        string idAttribute = oemDeviceType.GetAttribute("usbVendorId");
                                                        string pidAttribute = oemDeviceType.GetAttribute("usbProductId");
                                                        if (idAttribute != "" && pidAttribute != "") {
                                                            UsbFilter = "[@vendorId=" + idAttribute + " and @productId=" + pidAttribute + "]";
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }

                                    // apply the filter to the list of found devices and ask the user
                                    FdtXmlDocument usbXmlList = new FdtXmlDocument(usbDeviceList);
                                    // With UsbFilter "[@vendorId=6874 and @productId=2]" the
                                    // expression becomes "connect[@vendorId=6874 and
                                    // @productId=2]"; with an empty filter it is plain "connect".
                                    // A list without a connects root makes SelectSingleElement
                                    // return null and this line throw.
                                    FdtXmlElementList connectList = usbXmlList.SelectSingleElement("/connects").SelectElements("connect" + UsbFilter);
                                    switch (connectList.List.Count) {
                                    // No match only informs the user; TargetAddress stays empty,
                                    // so the search runs again at the next connect.
                                    case 0: context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("10119"/*No connected USB device found*/)); break;
                                    case 1: 
                                        // take the one and only suitable device
                                        TargetAddress = connectList.List.Item(0).Attributes.GetNamedItem("snr").Value;
                                        devData.GetVariable("TargetAddress").ValueStr = TargetAddress;
                                        sendInstanceDataChanged();
                                        break;
                                    // Several matches open the selection control of the parent DTM
                                    // for the AutoSelectUsbDevice function and tell the user to
                                    // pick one. TargetAddress is not set here, so this connect
                                    // goes on with an empty address.
                                    default: // bring the USB selection frame and ask the user to select one
                                        IFdtActiveX activeXsource = (IFdtActiveX)context.SpecificFunctionContext.FdtContainer;
                                        string functionCall = "<?xml version=\"1.0\"?>" +
                                            "<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\" " +
                                            "xmlns:func=\"x-schema:DTMFunctionsSchema.xml\" " +
                                            "xmlns:appId=\"x-schema:FDTApplicationIdSchema.xml\" " +
                                            "xmlns:ops=\"x-schema:FDTOperationPhaseSchema.xml\">" +
                                            "    <FDTFunctionCall func:functionId=\"" + ((int)DtmFunctions.FunctionID.zalvarenChildAddress).ToString() + "\"/></FDT>";
                                        activeXsource.OpenActiveXControlRequest(ParentDtmSystemTag, functionCall);
                                        context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("dev1_sId_410" /*Please select a USB device to connect*/));
                                        break;
                                    }
                                }
                            }
                        }
                        finally { context.SpecificFunctionContext.FdtTopology.ReleaseDtmForSystemTag(ParentDtmSystemTag); }
                    }
                    else { } // no parent, nothing to do
                }
                else { } // we already have a target address, so don't ask again in this session
            }
        }
        /// <summary>
        /// Fills TargetAddress from the device's Modbus address parameter, only for device types
        /// 160770 and 35180 and only while TargetAddress is still empty.
        /// </summary>
        private void selectModbusAddress() {
            if (context.DeviceTypeId == "160770" || context.DeviceTypeId == "35180") {
                if (devData.GetVariable("TargetAddress").ValueStr == "") {
                    // the user has not yet explicitly selected another address than the factory default
                    uint ParentDeviceTypeId;
                    uint ParentDeviceVariantId;
                    string ParentFunctionNamespace;
                    string ParentDtmSystemTag = ParentDtm.GetParentDtmSystemTag(context);
                    try {
                        ParentDtm.GetParentDtmDeviceTypeId(context, ParentDtmSystemTag, out ParentDeviceTypeId, out ParentDeviceVariantId, out ParentFunctionNamespace);
                    } catch (System.Exception ex) {
                        Debug.WriteLine("Error in GetParentDtmDeviceTypeId(): " + ex.Message + " in " + ex.Source);
                        ParentDeviceTypeId = 0;
                        ParentDeviceVariantId = 0;
                        ParentFunctionNamespace = "";
                    }
                    // With an unknown master nothing is copied, so TargetAddress stays empty.
                    if (ParentDeviceVariantId == 240000 && ParentFunctionNamespace == "") {   // the master is unknown
                    }
                    else {
                        // Type 35180 takes the effective Modbus address parameter and 160770 takes
                        // the configured one; the parameter names come from the methods object
                        // picked by the function namespace.
                        DtmMethodsBase dtmMethods = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        // this is a serial device or a Modbus device connected via USB; we need the Modbus address of it
                        if (context.DeviceTypeId == "35180")
                            devData.GetVariable("TargetAddress").ValueStr = devData.GetVariable(dtmMethods.GetParNameEffectiveModbusAddress()).ValueStr;
                        else
                            devData.GetVariable("TargetAddress").ValueStr = devData.GetVariable(dtmMethods.GetParNameModbusAddress()).ValueStr;
                    }
                }
                else { } // we already have a target address, so don't ask again in this session
            }
        }

        /// <summary>
        /// This method is called after all necessary communication objects are created (IFdtChannel)
        /// </summary>
        public bool SetCommunication(IFdtCommunication communication)
        {
            Debug.WriteLine("+DtmBo IDtm::SetCommunication");
            // Check Arguments
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtm.SetCommunication,
                context.DtmState);
            if (!isAllowed)
                return false;

            ChannelHandlerBleCommunicationNew channel = communicationDtmChannel as ChannelHandlerBleCommunicationNew;
            if (channel != null)
            {
                // es handelt sich um eine Bluetooth-Verbindung
                bool result = channel.SetCommunication();
                // The DTM becomes Connected and Online only when the channel connects. The timer
                // starts only after the change events have gone out.
                if (result)
                {
                    context.DtmState = FdtTypes.FdtStates.communication_set;
                    context.ConnectionState = DtmContext.ConnectionStates.commSet;
                    context.ConnectedViaFieldbus = DtmContext.FieldbusProtocols.unknown;

                    // send event for ParentTagetModeChange
                    sendGeneralMessage("ConnectionStateChanged", "");
                    // Dtm ist nun im Zustand online
                    sendContextChanged();
                    functions.SendOnFunctionsChanged();
                    Debug.WriteLine("-DtmBo IDtm::SetCommunication TRUE");
                    startTimer();
                }
                return result;
            }
            else
            {
                ChannelHandlerEthernetCommunication EIPChannel = communicationDtmChannel as ChannelHandlerEthernetCommunication;
                if (EIPChannel != null)
                {
                    bool result = EIPChannel.SetCommunication();
                    if (result)
                    {
                        context.DtmState = FdtTypes.FdtStates.communication_set;
                        context.ConnectionState = DtmContext.ConnectionStates.commSet;
                        context.ConnectedViaFieldbus = DtmContext.FieldbusProtocols.unknown;

                        // send event for ParentTagetModeChange
                        sendGeneralMessage("ConnectionStateChanged", "");
                        // Dtm ist nun im Zustand online
                        sendContextChanged();
                        functions.SendOnFunctionsChanged();
                        Debug.WriteLine("-DtmBo IDtm::SetCommunication TRUE");
                        startTimer();
                    }
                    return result;
                }
                else
                {
                    // es handelt sich um eine ueber den Kommunikationsserver vermittelte Verbindung
                    if (communication != null)
                    {
                        // A new connection resets the release handshake before any job can run.
                        releaseCommState = PrepareToReleaseCommunicationStates.waitingForRequest;

                        // The order matters. USB selection and the Modbus address fill
                        // TargetAddress first, the parent check may clear it, and only then does
                        // SetAddress build the reply filter from it.
                        autoSelectUsbDevice();

                        selectModbusAddress();

                        // Ids below 200000 or from 1000000 up are checked against the parent; the
                        // 200000 to 999999 range keeps its TargetAddress.
                        if (UInt32.Parse(context.DeviceTypeId) < 200000
                            || UInt32.Parse(context.DeviceTypeId) >= 1000000) {
                            // 200000 DTMs do not support USB devices but DART devices can be connected via both USB and serial connection
                            // 1000000 DTMs are not DTMs but FDT Monitor operations
                            uint ParentDeviceTypeId;
                            uint ParentDeviceVariantId;
                            string ParentFunctionNamespace;
                            string ParentDtmSystemTag = ParentDtm.GetParentDtmSystemTag(context);
                            try {
                                ParentDtm.GetParentDtmDeviceTypeId(context, ParentDtmSystemTag, out ParentDeviceTypeId, out ParentDeviceVariantId, out ParentFunctionNamespace);
                            } catch (System.Exception ex) {
                                Debug.WriteLine("Error in GetParentDtmDeviceTypeId(): " + ex.Message + " in " + ex.Source);
                                ParentDeviceTypeId = 0;
                                ParentDeviceVariantId = 0;
                                ParentFunctionNamespace = "";
                            }
                            // A parent with variant 200000 and no namespace means the device has
                            // left its known parent. Its TargetAddress, which is its serial
                            // number, is cleared so that the server does not filter replies on a
                            // serial number that no longer applies. Type 110571 is excluded.
                            if (ParentDeviceVariantId == 200000 && ParentFunctionNamespace == "") {
                                // comm server will use the serial number = the TargetAddress as address to connect to this device.
                                // only this would accept the connection request as a reply from the device. Hence, if the device has
                                // moved from its parent, we need to make sure that TargetAdress is not used.
                                if (context.DeviceTypeId != "110571") {
                                    // in this case, do not clear devData.GetVariable("TargetAddress").ValueStr = "",
                                    // since the name of this variable does not fortell this name often and the first device (DART 2.2)
                                    // does not allow a USB connection anyway 
                                    devData.GetVariable("TargetAddress").ValueStr = "";
                                }
                            } else { } // no parent, nothing to do, other DTMs take care of the TargetAddress
                        }

                        // set the reply filter for this instance
                        commServer.SetAddress(devData);

                        // A failed server connection returns false and leaves the state unchanged.
                        if (!commServer.SetCommunication(communication))
                        {
                            Debug.WriteLine("-DtmBo IDtm::SetCommunication FALSE");
                            return false;
                        }

                        context.DtmState = FdtTypes.FdtStates.communication_set;
                        context.ConnectionState = DtmContext.ConnectionStates.commSet;
                        context.ConnectedViaFieldbus = DtmContext.FieldbusProtocols.unknown;

                        // send event for ParentTagetModeChange
                        sendGeneralMessage("ConnectionStateChanged", "");
                        // Dtm ist nun im Zustand online
                        sendContextChanged();
                        functions.SendOnFunctionsChanged();
                        Debug.WriteLine("-DtmBo IDtm::SetCommunication TRUE");
                        return true;
                    }
                    else
                    {//communication == null
                        // A null communication object is still reported to the frame as Connected
                        // and Online, but no server address or connection is set up.
                        context.DtmState = FdtTypes.FdtStates.communication_set;
                        context.ConnectionState = DtmContext.ConnectionStates.commSet;
                        context.ConnectedViaFieldbus = DtmContext.FieldbusProtocols.unknown;
                        // send event for ParentTagetModeChange
                        sendGeneralMessage("ConnectionStateChanged", "");
                        // Dtm ist nun im Zustand online
                        sendContextChanged();
                        functions.SendOnFunctionsChanged();

                        Debug.WriteLine("-DtmBo IDtm::SetCommunication \"TRUE\" (communication == null) ");
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Set the language to show messages in
        /// This call specifies which language is to be used
        /// in return messages from a DTM or DTM library
        /// </summary>
        public bool SetLanguage(int languageId)
        {
            bool retVal = true;
            Debug.WriteLine("SetLanguage()=" + languageId.ToString(), "DTM BO");
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtm.SetLanguage,
                context.DtmState);
            if (!isAllowed)
                return false;

            // A base language id of 0 falls back to English for both the base and the full
            // language id.
            int baseLanguageId = dictionary.BaseLanguageId(languageId);
            if (baseLanguageId == 0)
            {	// en_US = fallback
                baseLanguageId = Culture.englishCulture;
                languageId = Culture.englishCulture;
            }

            // Appending ";" to both sides makes this a whole-entry match. With "1031;1033", base
            // 1031 matches "1031;1033;", while 103 does not match "103;". An unsupported language
            // returns false and changes nothing.
            if ((deviceInfos.SupportedLanguages + ";").IndexOf(baseLanguageId + ";") >= 0)
            {
                context.LanguageId = languageId.ToString();
                // The chosen language is stored per vendor short name, and every owned component
                // is switched over before the function list is resent.
                EnvironmentSpecificContext.WriteLastLanguageId(context.LanguageId, context.DtmVendor.ShortName);
                dictionary.ChangeLanguage(languageId);

                sendContextChanged();
                if (fdtDtmParameters != null)
                {
                    fdtDtmParameters.ChangeLanguage(dictionary);
                }
                if (singleDeviceParameterHandler != null)
                {
                    singleDeviceParameterHandler.ChangeLanguage(dictionary);
                }
                if (commServer != null)
                {
                    commServer.SetLanguage(dictionary.CurrentLanguage.ToString());
                }
                functions.SendOnFunctionsChanged();
                // in case this call is executed before GetAuditTrailInformation it
                // makes sure the language specified has an influence on this
                auditTrailManager.Dictionary = dictionary;
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }

        #region IDtmInformation

        /// <summary>
        /// Hersteller-Information, Aufruf in Bausteinbibliothek
        /// </summary>
        public string GetInformation()
        {
            Debug.WriteLine("DtmBo IdtmInformation::GetInformation " + context.DtmSystemTag);
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtmInformation.GetInformation,
                context.DtmState);
            if (!isAllowed)
                return "";

            // Failing the schema check gives an empty string, not an error. A parse error is
            // reported, but the unfinished XML is still returned.
            string tmp = VvoDeviceTypeInfoFunctions.GetXmlStructure(deviceInfos, context.DtmPath, context.DtmVersion, context.DtmDate, context.Fdt121Frame, context.DtmProgId);

            FdtXmlDocument doc = new FdtXmlDocument(tmp);
            isAllowed = XmlSchemaCheck.CheckXmlInformationSchema(doc);
            if (!isAllowed)
            {
                return "";
            }

            if (doc.ParseError != "")
                context.OnError(doc.ParseError);
            else
                CompleteInformationXmlDocument(deviceInfos, doc, dictionary, context.DtmPath, context.SpecificFunctionContext.StartOptions.UseDtmInfoTypeDescriptorText);

            Debug.WriteLine(doc.Document.OuterXml);
            return doc.Document.OuterXml;
        }

        public void CompleteInformationXmlDocument(
            VvoDeviceTypeInfos deviceInfos,
            FdtXmlDocument deviceTypeList,
            TextProvider text,
            string dtmPath,
            bool useDtmInfoTypeDescriptorText)
        {
            try
            {
                // Every listed device type must have a VersionInformation name known to
                // deviceInfos. Any failure ends the loop silently, which leaves the remaining
                // entries incomplete.
                foreach (XmlNode Item in deviceTypeList.Document.SelectNodes("x:FDT/x:DtmInfo/x:DtmDeviceTypes/fdt:DtmDeviceType", deviceTypeList.NamespaceManager))
                {
                    XmlElement xeContainerEle = (XmlElement)Item;
                    XmlElement xeVersionEle = (XmlElement)xeContainerEle.SelectSingleNode("fdt:VersionInformation", deviceTypeList.NamespaceManager);
                    VvoDeviceTypeInfo info = deviceInfos.Items.GetItemByName( xeVersionEle.Attributes.GetNamedItem("name").Value);
                    VvoDeviceTypeInfoFunctions.CompleteXmlDocument(info, xeContainerEle, deviceTypeList.NamespaceManager, text, dtmPath, useDtmInfoTypeDescriptorText);
                }
            }
            catch
            {
            }
        }

        #endregion

        #region IFdtEvents

        /// <summary>COM Dtm Interface</summary>
        public void OnChildParameterChanged(string systemTag)
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIFdtEvents.OnChildParameterChanged,
                context.DtmState);
            if (!isAllowed)
            {
                return;
            }
        }

        /// <summary>Locked by another DTM. User logs in</summary>
        public void OnLockDataSet(string systemTag, string userName)
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIFdtEvents.OnLockDataSet,
                context.DtmState);
            if (!isAllowed)
            {
                return;
            }

            fdtLock.OnLockDataSet(systemTag, userName);
        }

        public void OnParameterChanged(string systemTag, string parameter)
        {
            Debug.WriteLine("DtmBo IDtm::OnParameterChanged " + systemTag);
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIFdtEvents.OnParameterChanged,
                context.DtmState);
            if (!isAllowed)
            {
                return;
            }

            InstanceVariables data;
            try
            {
                // Parameters that do not deserialize, or that deserialize to null, are ignored
                // without reporting.
                data = InstanceVariables.DeSerialize(parameter);
            }
            catch
            {
                return;
            }


            if (data == null)
                return;

            // Only data whose SubDeviceType equals this DTM's device type replaces the instance
            // data; data for other types is dropped.
            if (data.GetVariable("SubDeviceType").ValueStr == context.DeviceTypeId)
            {
                Debug.WriteLine("DtmBo IDtm::OnParameterChanged -> new Data");
                // new, unsaved data containing Sensor-Information to use
                devData = data;
                sendInstanceDataChanged();
            }
        }

        /// <summary>Login verloren</summary>
        public bool OnUnlockDataSet(string systemTag, string userName)
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIFdtEvents.OnUnlockDataSet,
                context.DtmState);
            if (!isAllowed)
            {
                return false;
            }

            // Check if the call is for this DTM and not for the underlying device
            if (systemTag != context.DtmSystemTag)
            {
                try
                {
                    Debug.WriteLine(string.Format("OnUnlockDataSet returns false: other system tag as DTM [{0} | {1}]",
                        systemTag, context.DtmSystemTag), "DtmBo");
                }
                catch
                {
                }
                return false;
            }

            bool result = fdtLock.OnUnLockData();
            if (!result)
                context.SpecificFunctionContext.DtmEvents.OnErrorMessage(systemTag, "OnUnlockDataSet");
            return result;
        }

        #endregion

        #region IDtmParameter

        /// <summary>
        /// This function is called by the FDT Container to 
        /// ask for parameters
        /// 
        /// The parameterPath relates to the parameter nodes as 
        /// specified in complete device description as provided
        /// at SetCommunication
        ///
        /// Another implementation may use this functions to deliver
        /// the parameterchild nodes.
        /// </summary>
        public string GetParameters(string parameterPath)
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtmParameter.GetParameters,
                context.DtmState);
            if (!isAllowed)
            {
                return "";
            }

            string tmp = fdtDtmParameters.GetParameters();
            // The parameter string is still returned even if completing it fails. An empty string
            // throws in the constructor or leaves node null, and the raw string is then returned
            // unchanged.
            try     // especially in case of an empty return string...
            {
                FdtXmlDocument doc = new FdtXmlDocument(tmp);
                FdtXmlElement node = doc.SelectSingleElement("x:FDT/fdt:DtmDeviceType");

                VvoDeviceTypeInfoFunctions.CompleteXmlDocument(thisDeviceInfo, node.Element, doc.NamespaceManager, dictionary, context.DtmPath, context.SpecificFunctionContext.StartOptions.UseDtmInfoTypeDescriptorText);
                tmp = doc.Document.OuterXml;
            } catch {}
            return tmp;
        }


        /// <summary>
        /// This function is called by the FDT Container to 
        /// send parameters
        /// 
        /// The parameterPath relates to the parameter nodes as 
        /// specified in complete device description as provided
        /// at SetCommunication
        ///
        /// Another implementation may use this functions to deliver
        /// the parameterchild nodes.
        /// 
        /// If overwritten, remember to call parent class implementation
        /// first and check for success.
        /// </summary>
        public bool SetParameters(string parameterPath, string FdtXmlDocument)
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtmParameter.SetParameters,
                context.DtmState);
            if (!isAllowed)
            {
                return false;
            }

            isAllowed = XmlSchemaCheck.CheckXmlParameterSchema(FdtXmlDocument);
            if (!isAllowed)
            {
                Debug.WriteLine("SetParameters: falsches XML Schema");
                return false;
            }

            // Observers may not change parameters. This is checked after the schema, so a bad
            // document is reported as a schema failure.
            if (context.FdtUser == FdtTypes.FdtUsers.Observer)
            {
                Debug.WriteLine("SetParameters: Observer darf keine Parameter ändern");
                return false;
            }
            string errorMessage = "";
            bool applyTarget = false;
            fdtDtmParameters.SetParameters(FdtXmlDocument, ref errorMessage, ref applyTarget);

            // A non-empty error message counts as failure, whatever applyTarget says.
            if (errorMessage != "")
            {
                // Klartextfehlermeldung an FDT-Frame
                try
                {
                    context.SpecificFunctionContext.DtmEvents.OnErrorMessage(context.DtmSystemTag, errorMessage);
                }
                catch (System.Exception ex1)
                {
                    Debug.WriteLine("+DtmBo ->DtmEvents.OnErrorMessage Error:" + ex1.Message);
                }
                return false;
            }

            // A changed target address rebuilds the reply filter and reconnects, so later traffic
            // uses the new address.
            if (applyTarget && commServer != null)
            {
                commServer.SetAddress(devData);
                commServer.Reconnect();
            }

            return true;
        }

        #endregion

        #region IDtmOnlineParameter

        /// <summary>
        /// Das aufrufende Programm ruft Parameterdownload am DTM
        /// Falls die Funktion TriggerAction verwendet wird, soll der Fortschritt
        /// über die Callback-Funktion OnProgressChanged(modul, percent) gemeldet werden.
        /// </summary>
        public bool DownloadRequest(string invokeId, string parameterPath)
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtmOnlineParameter.DownloadRequest,
                context.DtmState);

            if (!isAllowed)
            {
                context.OnError("False State for Download");
                return false;
            }
            // The lock is taken before the Observer check. An Observer that is refused may
            // therefore already hold the download lock.
            if (!fdtLock.GetLock(FdtLock.LockSrc.lockedByDownload))
            {
                context.OnError(dictionary.Text("104"));
                return false;
            }
            if (context.FdtUser == FdtTypes.FdtUsers.Observer)
            {
                context.OnError("Download is forbidden for Observer");
                return false;
            }

            // Prüfen, ob sich noch ein verwaiste Bedienfenster auf dem Bildshirm befindet
            foreach (uiClient Ui in uiClientList)
            {
                // An open DeviceView or EasyView with unsaved edits cancels the download while the
                // DTM is Active. The frame is told through OnDownloadFinished(false), and the
                // method still returns true because that result has already been delivered.
                if ((Ui.AppId == ((int)(DtmFunctions.FunctionID.fdtOnlineParameterize)).ToString()
                    || Ui.AppId == ((int)(DtmFunctions.FunctionID.fdtMainOperation)).ToString()
                    ) && context.DtmState == FdtTypes.FdtStates.online)
                {

                    // Get GuiDataModified Status
                    if (Ui.Ui.CallbackMessageString("GuiDataModified", "") == "1")
                    {
                        context.SpecificFunctionContext.FdtQuestionBox(
                            // Es bestehen nicht gespeicherte Parameteränderungen in der Bedienoberfläche {0}.\r\n\r\n Die Übertragung wird so abgebrochen.
                            dictionary.Text("dev2_sId_152", context.SystemGuiLabel),
                           MessageBoxButtons.OK);

                        try
                        {
                            context.SpecificFunctionContext.DtmEvents.OnDownloadFinished(invokeId, false);
                        }
                        catch (System.Exception ex1)
                        {
                            Debug.WriteLine("+DtmBo ->DtmEvents.OnDownloadFinished Error:" + ex1.Message);
                        }
                        return true;
                    }
                }
            }

            JobRequestData jobRequestData = new JobRequestData();
            jobRequestData.FdtInvokeId = invokeId;
            jobRequestData.JobType = CommJob.JobTypes.downloadFdt;
            // The frame's download writes the whole data set; the download jobs read this request.
            jobRequestData.SpecificData = new DtmLibrary.DownloadRequestInfo { DownloadAll = true }.Serialize();
            // The job finishes asynchronously; true only means it was queued. The request data
            // carries the FDT invoke id that is used for the finish events and CancelAction.
            if (newCommJob(jobRequestData))
                return true;

            context.OnError(dictionary.Text("8031"));
            return false;
        }

        /// <summary>
        /// Das aufrufende Programm ruft Parameterupload am DTM
        /// Falls die Funktion TriggerAction verwendet wird, soll der Fortschritt
        /// über die Callback-Funktion OnProgressChanged(modul, percent) gemeldet werden.
        /// </summary>
        public bool UploadRequest(string invokeId, string parameterPath)
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtmOnlineParameter.UploadRequest,
                context.DtmState);

            if (!isAllowed)
            {
                context.OnError("False State for Upload");
                return false;
            }

            if (!fdtLock.GetLock(FdtLock.LockSrc.lockedByUpload))
            {
                context.OnError(dictionary.Text("104"));
                return false;
            }

            JobRequestData jobRequestData = new JobRequestData();
            jobRequestData.FdtInvokeId = invokeId;
            jobRequestData.JobType = CommJob.JobTypes.uploadFdt;
            if (newCommJob(jobRequestData))
                return true;

            context.OnError(dictionary.Text("8031"));
            return false;
        }

        /// <summary>
        /// As a result of FDT user interaction, the operation should be canceled.
        /// If the DTM is running the operation in another thread, the DTM 
        /// should from this moment not call any method on the FdtChannel anymore; 
        /// eventually aborting the ongoing operation as fast as it is possible. 
        /// </summary>
        public bool CancelAction(string invokeId)
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtmOnlineParameter.CancelAction,
                context.DtmState);
            if (!isAllowed)
            {
                return false;
            }
            if (jobs != null)
            {
                // Cancelling is passed to the job list by invoke id; with no job list the cancel
                // fails.
                return jobs.FdtAbort(invokeId);
            }
            return false;
        }

        #endregion

        #region IDtmActiveXInformation

        public string GetActiveXGuid(string functionCall)
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtmActiveXInformation.GetActiveXGuid,
                context.DtmState);
            if (!isAllowed)
                return "";

            isAllowed = XmlSchemaCheck.CheckXmlFunctionCallSchema(functionCall);
            if (!isAllowed)
            {
                Debug.WriteLine("GetActiveXGuid: falsches XML Schema");
                return "";
            }

            int functionId = DtmFunctions.GetFunctionIdFromXML(functionCall);
            // Only positive function ids are looked up; otherwise an empty string is returned. An
            // id the function list does not know leaves function null here.
            if (functionId > 0)
            {
                DtmFunction function = functions.GetFunctionForId(functionId);
                return function.ClassId;
            }
            return "";
        }

        public string GetActiveXProgId(string functionCall)
        {
            bool isAllowed = FdtMethodCallCheck.CheckFdtState((int)eIDtmActiveXInformation.GetActiveXProgId,
                context.DtmState);
            if (!isAllowed)
                return "";

            isAllowed = XmlSchemaCheck.CheckXmlFunctionCallSchema(functionCall);
            if (!isAllowed)
            {
                Debug.WriteLine("GetActiveXProgId: falsches XML Schema");
                return "";
            }

            int functionId = DtmFunctions.GetFunctionIdFromXML(functionCall);
            if (functionId > 0)
            {
                DtmFunction function = functions.GetFunctionForId(functionId);
                return function.ProgId;
            }
            return "";
        }

        #endregion
    }
}
