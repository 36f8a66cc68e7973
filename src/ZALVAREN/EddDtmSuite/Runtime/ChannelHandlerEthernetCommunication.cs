/*
 * Carries the FDT frame's communication calls to an Ethernet adapter and sends the adapter's
 * answers back to the frame as FDT XML. Each request arrives as an XML frame, is checked against
 * the DTM state, parsed, and turned into an adapter request object; the adapter answers later
 * through events. A pending connect is kept under its device address, then moved under the
 * communication reference, which later results use to find the frame's callback. The adapter works
 * only after SetCommunication and while DoCyclicJobs is called. PSK requests go to a dialog whose
 * answer returns through SetAutentificationPsk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommunicationComponentInterface.Data;
using CommunicationComponentInterface.Enumerations;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Communication channel of a network device: the frame's connect, transaction and disconnect
    /// requests go through the Ethernet adapter, and a pre-shared key it asks for is taken from
    /// the PSK dialog.
    /// </summary>
    public class ChannelHandlerEthernetCommunication : ChannelHandlerCommunication
    {
        /// <summary>
        /// The adapter is created with the channel and lives as long as it does. Every request
        /// below goes to it, and every result comes back through the events hooked in the
        /// constructor.
        /// </summary>
        private readonly ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter _adapter = new ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter();
        /// <summary>
        /// Holds the frame callbacks of established connections, keyed by the adapter's
        /// communication reference. An entry is added when a connect result arrives and removed on
        /// the disconnect result.
        /// </summary>
        private Dictionary<Guid, Jigfdt.Fdt100.IFdtCommunicationEvents> CallBacks = new Dictionary<Guid, Jigfdt.Fdt100.IFdtCommunicationEvents>();
        /// <summary>
        /// Holds the frame callbacks of connects still pending, keyed by the device address sent in
        /// the connect request. The connect result is matched back through its WorkAddress.
        /// </summary>
        private Dictionary<string, Jigfdt.Fdt100.IFdtCommunicationEvents> InitializingCallBacks = new Dictionary<string, Jigfdt.Fdt100.IFdtCommunicationEvents>();
        /// <summary>
        /// True while a PSK request waits at the dialog, and further adapter requests are ignored
        /// meanwhile. It is cleared by a key or cancel answer, by a successful authentication, or
        /// by any disconnect result.
        /// </summary>
        public bool PskDialogIsShown { get; set; } = false;
        private string debugDtmName = "";

        /// <summary>
        /// Raised to open the PSK dialog. The success value the handler reports is not used.
        /// </summary>
        public delegate void ShowPskDialogEventDelegate(object sender, out bool success);
        public event ShowPskDialogEventDelegate OnShowPskDialog;

        /// <summary>
        /// Raised on a separate thread with the serialized PSK request, after the dialog has been
        /// asked to open.
        /// </summary>
        public delegate void SendDataToPskDialogEventDelegate(object sender, string pskResult);
        public event SendDataToPskDialogEventDelegate OnSendDataToPskDialog;

        public ChannelHandlerEthernetCommunication(VvoDeviceTypeInfo typeInfo, DtmContext context, InstanceVariables devData, TextProvider dictionary, Parameters parameterList)
            : base(typeInfo, context, devData, dictionary, parameterList)
        {
            // This channel talks through its own adapter, so the base class's communication server
            // and scan request stay unset.
            commServer = null;
            activeScanRequest = null;
            debugDtmName = "Ethernet Comm " + context.DtmSystemTag;
            // The adapter answers only through these events, so each request method returns once
            // the adapter has taken the request, and the answer to the frame is built in the
            // matching handler.
            _adapter.OnConnectResult += EthernetAdapter_OnConnectResult;
            _adapter.OnTransactionResult += EthernetAdapter_OnTransactionResult;
            _adapter.OnDisconnectResult += EthernetAdapter_OnDisconnectResult;
            _adapter.OnAuthenticationDataRequest += EthernetAdapter_OnAuthenticationDataRequest;
            _adapter.OnAuthenticationSuccess += EthernetAdapter_OnAuthenticationSuccess;
            _adapter.OnPreparedToRelease += EthernetAdapter_OnPreparedToRelease;
        }

        public void DoCyclicJobs()
        {
            // The channel has no timer of its own, so the adapter's pending work is done only as
            // often as the owner calls this.
            _adapter.DoJobs();
        }

        #region general DTM functions
        /// <summary>
        /// Initializes the adapter with the DTM's XML folder, a debug name, the settings and the
        /// key storage. It must run before any request, and a failure is shown to the user when the
        /// adapter gives an error text.
        /// </summary>
        public bool SetCommunication()
        {
            Dictionary<string, string> adapterSettings = new Dictionary<string, string>();
            adapterSettings.Add("DtmVendorShortName", context.DtmVendor.ShortName);
            // the addresses (';'-separated) around which the scan asks for devices, beside the broadcasts
            InstanceVariable routerIpAddress = deviceData.GetVariable("RouterIPAddress");
            // An empty RouterIPAddress is left out entirely, so the adapter sees no setting at all
            // rather than an empty one.
            if (routerIpAddress != null && routerIpAddress.ValueStr != "")
                adapterSettings.Add("RouterIPAddress", routerIpAddress.ValueStr);
            KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
            string sErrorInfo;
            bool bRet = _adapter.Initialize(Path.Combine(context.DtmPath, "XML"), debugDtmName, adapterSettings, dictionary, keyStorage, out sErrorInfo);
            // A failure with null error info shows nothing, but the false result still reaches the
            // caller.
            if (!bRet && sErrorInfo != null)
            {
                context.SpecificFunctionContext.FdtMessageBox(sErrorInfo, dictionary.Text("UserA_sId_190502_145412"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            return bRet;
        }

        /// <summary>
        /// Only starts the release. The adapter reports completion through OnPreparedToRelease,
        /// which passes it on to the frame's DTM events.
        /// </summary>
        public bool PrepareToReleaseCommunication()
        {
            _adapter.PrepareToRelease();
            return true;
        }

        /// <summary>
        /// Always reports success; the release work itself is started in
        /// PrepareToReleaseCommunication.
        /// </summary>
        public bool ReleaseCommunication()
        {
            return true;
        }
        #endregion general DTM functions

        #region IChannelHandler interface functions
        /// <summary>
        /// Accepts only address-selected connects. The device address is stored with the callback
        /// before the adapter is asked, and the frame gets its answer later in
        /// EthernetAdapter_OnConnectResult.
        /// </summary>
        protected override void channel_OnConnectRequest(string channelId, Jigfdt.Fdt100.IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldBusFrame, ref bool success)
        {
            // Set first so that every early return reports a refused request.
            success = false;
            if (!FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.ConnectRequest, context.DtmState))
                return;
            FdtXmlDocument requestDoc = new FdtXmlDocument(fieldBusFrame);
            if (requestDoc.ParseError != "")
                return;
            FdtXmlElement request = requestDoc.SelectSingleElement("/x:FDT/x:ConnectRequest");
            // A request with any other selector, or with none, is refused.
            if (request.GetAttribute("selector") != "address")
                return;
            string sAddress = request.GetAttribute("address");
            // Stored before the adapter call, so the callback is in place whenever the connect
            // result arrives. Add throws on a second pending connect to the same address.
            InitializingCallBacks.Add(sAddress, callBack);
            success = _adapter.ConnectRequest(new ConnectRequestParameter(sAddress, _adapter.LogFileName) { InvokeId = invokeId });
            // On refusal the pending entry is dropped, so a later connect to that address can be
            // added.
            if (!success)
                InitializingCallBacks.Remove(sAddress);
        }

        /// <summary>
        /// Disconnects only a connection the adapter still holds. The frame's response is sent in
        /// EthernetAdapter_OnDisconnectResult, which also removes the callback.
        /// </summary>
        protected override void channel_OnDisconnectRequest(string channelId, string invokeId, string fieldbusFrame, ref bool success)
        {
            if (!FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.DisconnectRequest, context.DtmState))
                return;
            FdtXmlDocument requestDoc = new FdtXmlDocument(fieldbusFrame);
            if (requestDoc.ParseError != "")
                return;
            // The reference is the GUID text sent in the connect response. A malformed value makes
            // the Guid constructor throw.
            Guid communicationReference = new Guid(requestDoc.SelectSingleElement("/x:FDT/x:DisconnectRequest").GetAttribute("communicationReference"));
            if (!_adapter.Connections.ContainsKey(communicationReference))
                return;
            DisconnectRequestParameter request = new DisconnectRequestParameter(communicationReference);
            request.InvokeId = invokeId;
            _adapter.DisconnectRequest(request);
            success = true;
        }

        /// <summary>
        /// An abort carries no invoke id and returns nothing to the caller. A known connection is
        /// disconnected just as for a disconnect request.
        /// </summary>
        protected override void channel_OnAbort(string channelId, string fieldbusFrame)
        {
            if (!FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.Abort, context.DtmState))
                return;
            FdtXmlDocument requestDoc = new FdtXmlDocument(fieldbusFrame);
            if (requestDoc.ParseError != "")
                return;
            Guid communicationReference = new Guid(requestDoc.SelectSingleElement("/x:FDT/x:Abort").GetAttribute("communicationReference"));
            if (_adapter.Connections.ContainsKey(communicationReference))
                _adapter.DisconnectRequest(new DisconnectRequestParameter(communicationReference));
        }

        /// <summary>
        /// The frame's scan of the channel: the adapter asks the network for devices; those it found are
        /// reported to the frame as the scan response (scan identifications).
        /// </summary>
        protected override void channel_OnScanRequest(string channelId, string invokeId, string request, ref bool success)
        {
            success = false;
            if (!FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.ConnectRequest, context.DtmState))
                return;
            DeviceScanRequestParameter scan = new DeviceScanRequestParameter();
            scan.InvokeId = invokeId;
            // The response is sent when the adapter completes the scan, not from this method.
            // Success here only says that the adapter took the request.
            scan.OnCompleted = found => sendScanResponse(invokeId, found);
            success = _adapter.DeviceScanRequest(scan);
        }

        private void sendScanResponse(string invokeId, DeviceScanList found)
        {
            // A frame whose container does not implement IDtmScanEvents gets no scan response.
            Jigfdt.Fdt100.IDtmScanEvents scanEvents = context.SpecificFunctionContext.FdtContainer as Jigfdt.Fdt100.IDtmScanEvents;
            if (scanEvents != null)
                scanEvents.OnScanResponse(invokeId, scanIdentifications(typeInfo.CommChannels[0].supportedProtocols[0], found.DeviceList, false));
        }

        /// <summary>
        /// Turns the frame's data exchange request into an adapter transaction: the hex payload
        /// becomes bytes, plus the command number, an optional transaction id and the sub-address.
        /// The reply is built in EthernetAdapter_OnTransactionResult.
        /// </summary>
        protected override void channel_OnTransactionRequest(string channelId, string invokeId, string fieldbusFrame, ref bool success)
        {
            if (!FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.TransactionRequest, context.DtmState))
                return;
            FdtXmlDocument requestDoc = new FdtXmlDocument(fieldbusFrame);
            if (requestDoc.ParseError != "")
                return;
            FdtXmlElement dataExchangeElem = requestDoc.SelectSingleElement("/x:FDT/x:DataExchangeRequest");
            Guid communicationReference = new Guid(dataExchangeElem.GetAttribute("communicationReference"));
            if (!_adapter.Connections.ContainsKey(communicationReference))
                return;

            string sByteArray = dataExchangeElem.SelectSingleElement("fdt:CommunicationData").GetAttribute("byteArray");
            // Two hex digits make one byte; for example, "0A1F" gives the bytes 0x0A and 0x1F.
            byte[] byteArray = new byte[sByteArray.Length / 2];
            for (int i = 0; i < sByteArray.Length / 2; i++)
            {
                byteArray[i] = byte.Parse(sByteArray.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
            // commandNumber must be a decimal integer, or int.Parse throws.
            CommonPipeData.Enumerations.VvoCmd cmd = (CommonPipeData.Enumerations.VvoCmd)int.Parse(dataExchangeElem.GetAttribute("commandNumber"));
            TransactionRequestParameter trp = new TransactionRequestParameter(communicationReference, cmd, byteArray);
            trp.InvokeId = invokeId;
            ushort TID;
            // transactionId is optional: a missing or non-numeric value leaves the parameter's own
            // default.
            if (ushort.TryParse(dataExchangeElem.GetAttribute("transactionId"), out TID))
            {
                trp.TransactionId = TID;
            }
            // The address attribute becomes the sub-address, and the response writes it back
            // comma-separated.
            trp.SubAddress = TransactionRequestParameter.CreateSubaddress(dataExchangeElem.GetAttribute("address"));
            success = _adapter.TransactionRequest(trp);
        }
        #endregion IChannelHandler interface functions

        #region adapter events
        /// <summary>
        /// A result for an address with no pending connect is ignored. Otherwise the callback moves
        /// under the new reference before the answer is sent, so it is stored even when the connect
        /// failed.
        /// </summary>
        private void EthernetAdapter_OnConnectResult(string invokeId, Guid communicationReference, VvoConnectionState state, ConnectResponseData connectionInfo)
        {
            Jigfdt.Fdt100.IFdtCommunicationEvents callBack;
            if (!InitializingCallBacks.TryGetValue(connectionInfo.WorkAddress, out callBack))
                return;
            InitializingCallBacks.Remove(connectionInfo.WorkAddress);
            CallBacks[communicationReference] = callBack;

            FdtXmlDocument responseDoc;
            FdtXmlElement responseElem;
            if (connectionInfo.Success)
            {
                responseDoc = new FdtXmlDocument(
                    "<?xml version=\"1.0\"?>\r\n" +
                    "<FDT xmlns=\"x-schema:FDTVVOCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n" +
                    "  <ConnectResponse/>\r\n" +
                    "</FDT>\r\n");
                responseElem = responseDoc.SelectSingleElement("x:FDT/x:ConnectResponse");
                // The GUID is written as uppercase text; requests parse it back with the Guid
                // constructor, which accepts either case.
                responseElem.SetAttribute("communicationReference", communicationReference.ToString().ToUpper());
                responseElem.SetAttribute("DataRequestLen", connectionInfo.DataRequestLen.ToString());
                responseElem.SetAttribute("DataResponseLen", connectionInfo.DataResponseLen.ToString());
                // Long-frame limits are sent only when both are non-zero; if either is zero, both
                // attributes are left out.
                if (connectionInfo.MaxLongFrameDataRequestLen != 0 && connectionInfo.MaxLongFrameDataResponseLen != 0)
                {
                    responseElem.SetAttribute("maxLongFrameDataRequestLen", connectionInfo.MaxLongFrameDataRequestLen.ToString());
                    responseElem.SetAttribute("maxLongFrameDataResponseLen", connectionInfo.MaxLongFrameDataResponseLen.ToString());
                }
                responseElem.SetAttribute("WorkAddress", connectionInfo.WorkAddress);
                responseElem.SetAttribute("ResponseTimeout", connectionInfo.ResponseTimeout.ToString());
                responseElem.SetAttribute("busType", connectionInfo.BusType);
            }
            else
            {
                // A failed connect is answered with a noConnection communication error that
                // carries the adapter's message.
                responseDoc = communicationError(connectionInfo.ErrorMessage);
            }
            callBack.OnConnectResponse(invokeId, responseDoc.Document.OuterXml);
        }

        /// <summary>
        /// Encodes each response byte as two uppercase hex digits, so 0x0A, 0xFF gives "0AFF". The
        /// frame is answered with the command, transaction id, sub-address and reference. A failed
        /// transaction is answered with a communication error and a dictionary text.
        /// </summary>
        private void EthernetAdapter_OnTransactionResult(string invokeId, Guid communicationReference, VvoConnectionState communicationStatus, TransactionResponseData data)
        {
            FdtXmlDocument responseDoc;
            if (data.Success)
            {
                string sHexDataString = "";
                foreach (byte val in data.Data)
                {
                    sHexDataString += val.ToString("X2");
                }
                responseDoc = new FdtXmlDocument(
                    "<?xml version=\"1.0\"?>\r\n" +
                    "<FDT xmlns=\"x-schema:FDTVVOCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n" +
                    "  <DataExchangeResponse>\r\n" +
                    "    <fdt:CommunicationData/>\r\n" +
                    "  </DataExchangeResponse>\r\n" +
                    "</FDT>\r\n");
                FdtXmlElement responseElem = responseDoc.SelectSingleElement("x:FDT/x:DataExchangeResponse");
                responseElem.SetAttribute("commandNumber", ((int)data.Cmd).ToString());
                responseElem.SetAttribute("transactionId", data.TransactionId.ToString());
                responseElem.SetAttribute("address", string.Join(",", data.SubAddress));
                responseElem.SetAttribute("communicationReference", communicationReference.ToString().ToUpper());
                // Status 0 is written on every successful response.
                responseElem.SetAttribute("communicationStatus", "0");
                responseDoc.SelectSingleElement("x:FDT/x:DataExchangeResponse/fdt:CommunicationData").SetAttribute("byteArray", sHexDataString);
            }
            else
            {
                responseDoc = communicationError(dictionary.Text("UserB_sId_160509_135222"));
            }
            Jigfdt.Fdt100.IFdtCommunicationEvents callBack;
            // A result for a reference with no stored callback, such as one already disconnected,
            // is dropped.
            if (CallBacks.TryGetValue(communicationReference, out callBack))
                callBack.OnTransactionResponse(invokeId, responseDoc.Document.OuterXml);
        }

        private void EthernetAdapter_OnDisconnectResult(string invokeId, Guid communicationReference)
        {
            FdtXmlDocument responseDoc = new FdtXmlDocument(
                "<?xml version=\"1.0\"?>\r\n" +
                "<FDT xmlns=\"x-schema:FDTVVOCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n" +
                "  <DisconnectResponse/>\r\n" +
                "</FDT>\r\n");
            responseDoc.SelectSingleElement("x:FDT/x:DisconnectResponse").SetAttribute("communicationReference", communicationReference.ToString().ToUpper());
            Jigfdt.Fdt100.IFdtCommunicationEvents callBack;
            // The callback is removed before it is called, so a transaction result that arrives
            // afterwards for this reference finds no receiver.
            if (CallBacks.TryGetValue(communicationReference, out callBack))
            {
                CallBacks.Remove(communicationReference);
                callBack.OnDisconnectResponse(invokeId, responseDoc.Document.OuterXml);
            }
            // Cleared on every disconnect, even one whose callback is unknown, so a new connection
            // can open the PSK dialog again.
            PskDialogIsShown = false;
        }

        /// <summary>
        /// The adapter asks for the device's key: the request is stored for the dialog, the
        /// dialog is opened, and the request is passed to it once it runs.
        /// </summary>
        private void EthernetAdapter_OnAuthenticationDataRequest(string serialNumber, AuthenticationMethod method, int attemptsCount, string queryText, string defaultValue, int timeToNextAuthentication)
        {
            if (PskDialogIsShown)
                return;
            // Set before the dialog is shown, so requests the adapter raises while it is open are
            // ignored.
            PskDialogIsShown = true;

            CsrPasswordPsk pskData = new CsrPasswordPsk();
            pskData.Serialnumber = serialNumber;
            // The dialog is always asked for a PSK, whatever method the adapter named.
            pskData.Method = CsrPasswordPsk.AutentificateionMethod.PSK;
            pskData.MessageText = queryText;
            pskData.DefaultValue = defaultValue;
            pskData.WaitTime = timeToNextAuthentication;
            InstanceVariable dialogMessage = deviceData.GetVariable("PasswordPskDialogMessage");
            // The serialized request is also stored in this device variable when the variable
            // exists.
            if (dialogMessage != null) dialogMessage.ValueStr = pskData.Serialize();

            CommServiceResult serviceResult = new CommServiceResult();
            serviceResult.JobType = CommJob.JobTypes.passwordPsk.ToString();
            serviceResult.SpecificData = pskData.Serialize();
            // The request is sent two seconds later from a separate thread while this thread goes
            // on to open the dialog, so that handler runs off the thread that raised the request.
            new Thread(() =>
            {
                Thread.Sleep(TimeSpan.FromSeconds(2));
                if (OnSendDataToPskDialog != null) OnSendDataToPskDialog(this, serviceResult.Serialize());
            }).Start();

            bool success;
            if (OnShowPskDialog != null) OnShowPskDialog(this, out success);
        }

        private void EthernetAdapter_OnAuthenticationSuccess(string serialNumber, AuthenticationMethod method, string successfulPassword)
        {
            // Any successful authentication ends the PSK wait.
            PskDialogIsShown = false;
        }

        private void EthernetAdapter_OnPreparedToRelease()
        {
            // Exceptions from the frame's event are only written to debug output and never reach
            // the adapter.
            try
            {
                context.SpecificFunctionContext.DtmEvents.OnPreparedToReleaseCommunication(this.context.DtmSystemTag);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("OnPreparedToReleaseCommunication Error:" + ex.Message, this.GetType().Name);
            }
        }
        #endregion adapter events

        /// <summary>
        /// Builds the communication error reply shared by failed connects and transactions. It is
        /// always noConnection, with the given text and this DTM's system tag.
        /// </summary>
        private FdtXmlDocument communicationError(string descriptor)
        {
            FdtXmlDocument responseDoc = new FdtXmlDocument(
                "<?xml version=\"1.0\"?>\r\n" +
                "<FDT xmlns=\"x-schema:FDTVVOCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n" +
                "  <fdt:CommunicationError/>\r\n" +
                "</FDT>\r\n");
            FdtXmlElement responseElem = responseDoc.SelectSingleElement("x:FDT/fdt:CommunicationError");
            responseElem.SetAttribute("communicationError", "noConnection");
            responseElem.SetAttribute("descriptor", descriptor);
            responseElem.SetAttribute("tag", context.DtmSystemTag);
            return responseDoc;
        }

        /// <summary>
        /// Answer of the PSK dialog: "serial;method;key" hands the key to the adapter,
        /// "serial;Canceled_..." or "serial;Closed_..." cancels a request still open, and
        /// "serial;Received" only confirms that the dialog got the request.
        /// </summary>
        public void SetAutentificationPsk(string message)
        {
            string[] data = message.Split(';');
            // Example: "1234;PSK;abc" has three parts and hands key abc for serial 1234 to the
            // adapter. The middle part is not read, and the method is passed as None.
            if (data.Length == 3)
            {
                PskDialogIsShown = false;
                _adapter.AuthenticationDataResponse(data[0], AuthenticationMethod.None, data[2], false, false);
            }
            else if (data.Length == 2 && (data[1].StartsWith("Canceled_") || data[1].StartsWith("Closed_")) && PskDialogIsShown)
            {
                // Example: "1234;Canceled_x" sends an empty key with the fourth flag set, but only
                // while a request is open. "1234;Received" matches neither branch and changes
                // nothing.
                PskDialogIsShown = false;
                _adapter.AuthenticationDataResponse(data[0], AuthenticationMethod.None, "", true, false);
            }
        }
    }
}
