/*
 * Bridges FDT communication calls from device DTMs to a Bluetooth Low Energy radio driven by a
 * BluetoothAdapter. Connect, transaction, disconnect, abort and scan requests arrive as FDT XML
 * frames through the channel_On overrides; they are checked, parsed and turned into adapter
 * request parameters. The adapter answers asynchronously through events, whose handlers build FDT
 * XML responses and hand them to the callback stored for that connection. A callback waits in a
 * map keyed by device address until the connect result arrives, then moves to a map keyed by
 * communication reference. Scan results feed topology responses and, during Scan&Add, the creation
 * of child DTMs, while a shown flag and two events coordinate the PIN dialog.
 */
using Jigfdt.Fdt100;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using CommunicationComponentInterface.Data;
using global::Communication.BaseClasses;
using global::Communication.Data;
using global::Communication.Enumerations;
using Microsoft.Win32;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// The constructor wires the adapter events. SetCommunication opens the radio.
    /// PrepareToReleaseCommunication starts the shutdown, and ReleaseCommunication is expected
    /// after the OnPreparedToRelease event has been passed on to the DTM.
    /// </summary>
    public class ChannelHandlerBleCommunicationNew : ChannelHandlerCommunication
    {
        // var.
        private readonly ZALVAREN.EddDtmSuite.Runtime.Communication.BluetoothAdapter _adapter = new ZALVAREN.EddDtmSuite.Runtime.Communication.BluetoothAdapter();
        /// <summary>
        /// Callbacks for open connections, keyed by the communication reference the adapter
        /// assigned. Transaction and disconnect results are delivered through this map, so an entry
        /// must exist before such a result arrives.
        /// </summary>
        private Dictionary<Guid, Jigfdt.Fdt100.IFdtCommunicationEvents> CallBacks = new Dictionary<Guid, Jigfdt.Fdt100.IFdtCommunicationEvents>();
        /// <summary>
        /// Callbacks whose connect request is still pending, keyed by the exact address string from
        /// the request. BluetoothAdapter_OnConnectResult moves each entry to CallBacks, so only one
        /// pending connect per address fits: Dictionary.Add throws ArgumentException on a duplicate
        /// key.
        /// </summary>
        private Dictionary<string, Jigfdt.Fdt100.IFdtCommunicationEvents> InitializingCallBacks = new Dictionary<string, Jigfdt.Fdt100.IFdtCommunicationEvents>();
        /// <summary>
        /// True from the first authentication data request until a PIN is answered, authentication
        /// succeeds or the connection is disconnected; while true, further authentication requests
        /// do not open another dialog.
        /// </summary>
        public bool PinDialogIsShown { get; set; } = false;
        /// <summary>
        /// Device addresses that already had a child DTM created during Scan&amp;Add. A device is
        /// added only once for as long as this handler lives, because the code shown never clears
        /// the list.
        /// </summary>
        private List<string> deviceScanList1 = new List<string>();
        /// <summary>
        /// Channel id from StartDtmScanAddRequest; addChild uses it to build the parent path
        /// "&lt;DtmSystemTag&gt;/&lt;channelId&gt;" for new children.
        /// </summary>
        private string sScanAddChannelId;
        //
        private string sDongleSwVersion = "";
        /// <summary>
        /// sCOMPort, sDongleManufacturer, sDongleDeviceType, sDongleSwVersion and sDongleAddress
        /// are copied from the adapter by SetCommunication after a successful Initialize.
        /// </summary>
        private string sCOMPort = "";
        private string sDongleManufacturer = "";
        private string sDongleDeviceType = "";
        private string sDongleCapabilities = "";
        private string sDongleDeviceId = "";
        private string sPrefDongleDeviceId = "";
        private string sDongleAddress = "";
        /// <summary>
        /// Set from the DTM vendor in the constructor and again in SetCommunication;
        /// getDebugInfoSetting uses it as the folder name under CommonApplicationData that holds
        /// DTM.ini.
        /// </summary>
        private string sDtmVendorShortName = "";

        // Time Windows variables
        private bool bTimeWindowNecessary = false;

        // Scan variables.
        private string sScanRspDll = "";
        private string sScanRspFdt120 = "";
        private string sScanRspFdt121 = "";
        private string scanRspFdt20 = null;
        /// <summary>
        /// A non-null value marks a scan of that kind as outstanding. channel_OnScanRequest and
        /// StartDtmScanAddRequest refuse a second one, and a final scan result or a matching cancel
        /// sets the value back to null.
        /// </summary>
        private string sScanInvokeIdFdt120 = null;
        private string sScanInvokeIdFdt121 = null;
        private string sScanAddInvokeId = null;
        /// <summary>
        /// When set, it receives each scan progress report as a scanFdt ProgressInfo; while it is
        /// null, progress is only written to the debug output.
        /// </summary>
        private ProgressManager progressScan = null;

        // Debug file variables.
        private string debugDtmName = "";
        /// <summary>
        /// Gate for all debug output: notifyDebugEvent returns at once unless openDebugWindow
        /// created the COM debug object.
        /// </summary>
        private bool bGenerateDebugInfo;
        /// <summary>
        /// Rolling, time-stamped log of request events that is sent whole to the debug window on
        /// every notification, kept to maxLenDebugString characters.
        /// </summary>
        private string sDtmDebugInfo = "";
        private StringBuilder debugText = null;
        /// <summary>
        /// Late-bound COM type and instance of the debug window; both are null whenever
        /// bGenerateDebugInfo is false after an open or close.
        /// </summary>
        private Type vvoDebugInfoType;
        private object vvoDebugInfoInstance;
        /// <summary>
        /// Cap in characters on sDtmDebugInfo; older text is cut away from the front, down to a
        /// whole line.
        /// </summary>
        private const int maxLenDebugString = 2500;
        /// <summary>
        /// Cap in characters on the connection and scan sections of each debug snapshot; longer
        /// text is truncated at the end.
        /// </summary>
        private const ushort maxDebugInfoReadLen = 32000;
        /// <summary>
        /// Lock object that serializes notifyDebugEvent, so that log appends and snapshots from
        /// different adapter threads do not interleave.
        /// </summary>
        private object semaphoreDebugInfo = new object();

        // Event
        public delegate void ShowPinDialogEventDelegate(object sender, out bool success);
        /// <summary>
        /// Raised synchronously by BluetoothAdapter_OnAuthenticationDataRequest. A subscriber must
        /// be present whenever the adapter asks for a PIN, because the handler calls Invoke
        /// directly, and Invoke on an event with no subscribers throws NullReferenceException.
        /// </summary>
        public event ShowPinDialogEventDelegate OnShowPinDialog;

        public delegate void SendDataToPinDialogEventDelegate(object sender, string blePinResult);
        /// <summary>
        /// Receives a serialized CommServiceResult of job type blePin holding the PIN dialog data.
        /// It is raised on a background thread about two seconds after OnShowPinDialog is
        /// requested, so subscribers must not assume they run on the UI thread.
        /// </summary>
        public event SendDataToPinDialogEventDelegate OnSendDataToPinDialog;

        /// <summary>
        /// Reads the debug and log-file settings before the adapter is used, so the log file name
        /// is ready for connect requests, and then subscribes every adapter and base-class event
        /// handler.
        /// </summary>
        public ChannelHandlerBleCommunicationNew(VvoDeviceTypeInfo typeInfo, DtmContext context, InstanceVariables devData, TextProvider dictionary, Parameters parameterList)
            : base(typeInfo, context, devData, dictionary, parameterList)
        {

            // Base-class fields are cleared because this handler talks to the radio through
            // _adapter instead.
            commServer = null;
            activeScanRequest = null;
            debugDtmName = "BLE Comm " + context.DtmSystemTag;
            // Debug output is on when the registry value or the vendor DTM.ini enables it;
            // openDebugWindow then tries to create the COM debug object.
            if (getDebugInfoSetting())
                openDebugWindow();
            KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
            // Sets the adapter's log path and name from the vendor ini and device data;
            // ConnectRequestParameter later reads _adapter.LogFileName.
            GetDtmIniLogFileInfo(deviceData);
            this.dictionary = dictionary;
            sDtmVendorShortName = context.DtmVendor.ShortName;
            // Init adapter        
            _adapter.OnConnectResult += BluetoothAdapter_OnConnectResult;
            // Adapter results come back only through these events; the finalizer detaches the same
            // set.
            _adapter.OnTransactionResult += BluetoothAdapter_OnTransactionResult;
            _adapter.OnDisconnectResult += BluetoothAdapter_OnDisconnectResult;
            _adapter.OnAbort += BluetoothAdapter_OnAbort;
            _adapter.OnAuthenticationDataRequest += BluetoothAdapter_OnAuthenticationDataRequest;
            _adapter.OnAuthenticationSuccess += BluetoothAdapter_OnAuthenticationSuccess;
            _adapter.OnDeviceScanResult += BluetoothAdapter_OnDeviceScanResult;
            _adapter.OnPreparedToRelease += BluetoothAdapter_OnPreparedToRelease;
            _adapter.OnScanProgress += BluetoothAdapter_OnScanProgress;
            // These base-class events are only logged; they trigger no channel action.
            OnEndEdit += BluetoothAdapter_OnEndEdit;
            OnScanEvent += BluetoothAdapter_OnScanEvent;
            OnStartEdit += BluetoothAdapter_OnStartEdit;
            OnTopology += BluetoothAdapter_OnTopology;
        }

        /// <summary>
        /// Runs on the finalizer thread when the handler is collected. It detaches every handler
        /// attached in the constructor and releases the debug window, so the adapter no longer
        /// calls back into a dead instance.
        /// </summary>
        ~ChannelHandlerBleCommunicationNew()
        {
            _adapter.OnConnectResult -= BluetoothAdapter_OnConnectResult;
            _adapter.OnTransactionResult -= BluetoothAdapter_OnTransactionResult;
            _adapter.OnDisconnectResult -= BluetoothAdapter_OnDisconnectResult;
            _adapter.OnAbort -= BluetoothAdapter_OnAbort;
            _adapter.OnAuthenticationDataRequest -= BluetoothAdapter_OnAuthenticationDataRequest;
            _adapter.OnAuthenticationSuccess -= BluetoothAdapter_OnAuthenticationSuccess;
            _adapter.OnDeviceScanResult -= BluetoothAdapter_OnDeviceScanResult;
            _adapter.OnPreparedToRelease -= BluetoothAdapter_OnPreparedToRelease;
            _adapter.OnScanProgress -= BluetoothAdapter_OnScanProgress;
            OnEndEdit -= BluetoothAdapter_OnEndEdit;
            OnScanEvent -= BluetoothAdapter_OnScanEvent;
            OnStartEdit -= BluetoothAdapter_OnStartEdit;
            OnTopology -= BluetoothAdapter_OnTopology;
            closeDebugWindow();
        }

        #region CANopen stuff

        /// <summary>
        /// Passes the caller's periodic tick to the adapter's DoJobs; the adapter's own background
        /// work depends on these calls.
        /// </summary>
        public void DoCyclicJobs()
        {
            _adapter.DoJobs();
        }

        /// <summary>
        /// The radio's current connections for the diagnosis page: the radio's port and software version, one element a
        /// connection with its address as the channel names it ("Random:..."), its state, the device's signal strength and
        /// identity (a device element as the radio reports it) once paired.
        /// </summary>
        public string GetBleConnections()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("BleConnections");
            doc.AppendChild(root);
            root.SetAttribute("comPort", _adapter.ComPort);
            root.SetAttribute("dongleSwVersion", _adapter.DongleSwVersion);
            foreach (BluetoothConnectionData connectionData in _adapter.BluetoothConnections.Values)
            {
                XmlElement connection = doc.CreateElement("BleConnection");
                connection.SetAttribute("macAddress", connectionData.Address);
                // Only the Connected state maps to the open token; every other state is reported
                // as closed.
                connection.SetAttribute("connState", connectionData.ConnectionState == ConnectionStateBluetooth.Connected ? "BLE_PS_OPEN" : "BLE_PS_CLOSED");
                BluetoothLe.BleAdvertisement peer = connectionData.Advertisement;
                // A connection without an advertisement is reported with an invalid signal value
                // and carries no device details.
                connection.SetAttribute("rssiState", peer == null ? "BLE_EC_VALUE_INVALID" : "BLE_EC_VALUE_VALID");
                if (peer != null)
                {
                    global::Communication.WhoIs.WhoIsZalvarenModel identity = new global::Communication.WhoIs.WhoIsZalvarenModel();
                    // Decodes the identity from the advertisement's manufacturer data; missing
                    // data is decoded as an empty string.
                    identity.DecodeWhoIsZalvaren(peer.ManufacturerData ?? "");
                    XmlElement device = doc.CreateElement("device");
                    device.SetAttribute("address", peer.Address);
                    device.SetAttribute("rssi", peer.Rssi.ToString(CultureInfo.InvariantCulture));
                    device.SetAttribute("serialNumber", identity.SerialNo);
                    // An empty decoded device name falls back to the advertised local name.
                    device.SetAttribute("deviceName", identity.DeviceName != "" ? identity.DeviceName : peer.LocalName);
                    // The full device element is stored as escaped XML text in one attribute, and
                    // its serial number, name and signal strength are also copied to flat
                    // attributes for simpler readers.
                    connection.SetAttribute("deviceInfoXML", device.OuterXml);
                    connection.SetAttribute("serialNumber", device.GetAttribute("serialNumber"));
                    connection.SetAttribute("deviceName", device.GetAttribute("deviceName"));
                    connection.SetAttribute("rssi", device.GetAttribute("rssi"));
                }
                root.AppendChild(connection);
            }
            return doc.OuterXml;
        }

        #endregion CANopen stuff

        #region general DTM functions
        /// <summary>
        /// Opens the radio through _adapter.Initialize. On failure it shows the adapter's error
        /// text if there is one; on success it copies the radio's identity into fields and device
        /// variables. The result is the Initialize result.
        /// </summary>
        public bool SetCommunication()
        {
            // The preferred radio address must be set before Initialize so the adapter can choose
            // that radio.
            _adapter.PrefDongleAddress = deviceData.GetVariable("PrefDongleAddress").ValueStr;
            sDtmVendorShortName = context.DtmVendor.ShortName;
            Dictionary<string, string> adapterSettings = new Dictionary<string, string>();
            adapterSettings.Add("DtmVendorShortName", sDtmVendorShortName);

            // The adapter reads its configuration from the XML folder under the DTM installation
            // path.
            string sConfigPath = Path.Combine(context.DtmPath, "XML");
            KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);


            string sErrorInfo;
            // sErrorInfo is only used when Initialize fails; a null value means the failure is
            // silent.
            bool bRet = _adapter.Initialize(sConfigPath, debugDtmName, adapterSettings, dictionary, keyStorage,out sErrorInfo);
            if (!bRet)
            {
                if (sErrorInfo != null)
                {
                    context.SpecificFunctionContext.FdtMessageBox(sErrorInfo, dictionary.Text("UserA_sId_190502_145412"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                // the radio the adapter opened
                sDongleAddress = _adapter.DongleAddress;
                sCOMPort = _adapter.ComPort;
                sDongleManufacturer = _adapter.DongleManufacturer;
                sDongleDeviceType = _adapter.DongleDeviceType;
                sDongleSwVersion = _adapter.DongleSwVersion;
                // Mirrors the radio identity into the device variables so it is kept with the
                // DTM's instance data.
                deviceData.GetVariable("DongleAddress").ValueStr = sDongleAddress;
                deviceData.GetVariable("COMPort").ValueStr = sCOMPort;
                deviceData.GetVariable("DongleManufacturer").ValueStr = sDongleManufacturer;
                deviceData.GetVariable("DongleDeviceType").ValueStr = sDongleDeviceType;
                deviceData.GetVariable("DongleSwVersion").ValueStr = sDongleSwVersion;
            }
            return bRet;
        }

        /// <summary>
        /// Only starts the release: the adapter reports completion later through
        /// BluetoothAdapter_OnPreparedToRelease, which tells the DTM to call ReleaseCommunication.
        /// It returns true without waiting.
        /// </summary>
        public bool PrepareToReleaseCommunication()
        {
            notifyDebugEvent("ChannelHandlerBleCommunicationNew:PrepareToReleaseCommunication()");
            _adapter.PrepareToRelease();
            refreshDebugInfo();
            return true;
        }

        /// <summary>
        /// Does no adapter work of its own; the adapter was already closed down through
        /// PrepareToReleaseCommunication, so this only refreshes the debug view.
        /// </summary>
        public bool ReleaseCommunication()
        {
            notifyDebugEvent("ChannelHandlerBleCommunicationNew:ReleaseCommunication()");
            refreshDebugInfo();
            return true;
        }

        #endregion general DTM functions

        #region IChannelHandler interface functions
        /// <summary>
        /// Checks and parses a ConnectRequest frame, parks the callback under the requested address
        /// and asks the adapter to connect. success is true only if the request reached the
        /// adapter; the response comes later through BluetoothAdapter_OnConnectResult.
        /// </summary>
        protected override void channel_OnConnectRequest(string channelId, Jigfdt.Fdt100.IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldBusFrame, ref bool success)
        {
            // Every early return below leaves success false, which refuses the request toward the
            // caller.
            success = false;
            notifyDebugEvent("", "ConnectRequest (invokeId=" + invokeId + ")\r\n" + fieldBusFrame);

            bool ret;
            // Rejects the call when the DTM's current FDT state does not allow a ConnectRequest.
            ret = FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.ConnectRequest, context.DtmState);
            if (!ret)
                return;
            // Only frames for the BLE protocol id are accepted; ToUpper makes the comparison
            // ignore case, but braces around the id are not stripped here.
            if (protocolId.ToUpper() != "5934D7F1-3C04-4112-AD03-9A33AEBCE082")
                return;
            FdtXmlDocument requestDoc = new FdtXmlDocument(fieldBusFrame);
            // Basic parsing check of the request
            if (requestDoc.ParseError != "")
                return;

            // Extract the address selector from the request - must be there
            string sSelector = requestDoc.SelectSingleElement("/x:FDT/x:ConnectRequest").GetAttribute("selector");
            // Only address-based selection is supported; any other selector refuses the request.
            if (sSelector != "address")
            {
                return;
            }
            
            // Extract the device address from the request - must be there
            string sAddress = requestDoc.SelectSingleElement("/x:FDT/x:ConnectRequest").GetAttribute("address");

            // The callback is keyed by the request's address string, which must match the
            // WorkAddress in the later connect result, because that is the key used to look it up.
            InitializingCallBacks.Add(sAddress, callBack);
            // The invoke id travels with the request so the connect result can be answered with
            // the same id.
            _adapter.ConnectRequest(new ConnectRequestParameter(sAddress, _adapter.LogFileName) { InvokeId = invokeId });
            success = true;
            
        }

        /// <summary>
        /// Moves the callback from the pending map to CallBacks under the new reference, then sends
        /// either a ConnectResponse with the link limits or a noConnection CommunicationError. Even
        /// a failed result moves the callback.
        /// </summary>
        private void BluetoothAdapter_OnConnectResult(string invokeId, Guid communicationReference, CommunicationComponentInterface.Enumerations.VvoConnectionState state,
            ConnectResponseData connectionInfo)
        {
            // The indexer throws KeyNotFoundException when no pending callback was stored under
            // WorkAddress, and Add throws if the reference is already registered.
            CallBacks.Add(communicationReference, InitializingCallBacks[connectionInfo.WorkAddress]);
            InitializingCallBacks.Remove(connectionInfo.WorkAddress);
            notifyDebugEvent(string.Format("BluetoothAdapter_OnConnectResult({0}, {1}, {2}, {3})", invokeId, communicationReference, state, connectionInfo));
            FdtXmlDocument ResponseDoc;
            FdtXmlElement ResponseElem;
            string ResponseStr;
            if (connectionInfo.Success)
            {
                // Generate output
                ResponseStr =
                    "<?xml version=\"1.0\"?>\r\n" +
                    "<FDT xmlns=\"x-schema:FDTVVOCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n" +
                    "  <ConnectResponse/>\r\n" +
                    "</FDT>\r\n";
                ResponseDoc = new FdtXmlDocument(ResponseStr);
                ResponseElem = ResponseDoc.SelectSingleElement("x:FDT/x:ConnectResponse");

                // The reference is written in upper case, matching every other response this
                // handler builds.
                ResponseElem.SetAttribute("communicationReference", communicationReference.ToString().ToUpper());
                ResponseElem.SetAttribute("DataRequestLen", connectionInfo.DataRequestLen.ToString());
                ResponseElem.SetAttribute("DataResponseLen", connectionInfo.DataResponseLen.ToString());
                // Long-frame limits are written only when both are non-zero; for example, 0 and
                // 255 leave both attributes out.
                if (connectionInfo.MaxLongFrameDataRequestLen != 0 && connectionInfo.MaxLongFrameDataResponseLen != 0)
                {
                    ResponseElem.SetAttribute("maxLongFrameDataRequestLen", connectionInfo.MaxLongFrameDataRequestLen.ToString());
                    ResponseElem.SetAttribute("maxLongFrameDataResponseLen", connectionInfo.MaxLongFrameDataResponseLen.ToString());
                }
                ResponseElem.SetAttribute("WorkAddress", connectionInfo.WorkAddress);
                // The response timeout is written as the adapter reports it, with no unit
                // conversion.
                ResponseElem.SetAttribute("ResponseTimeout", (connectionInfo.ResponseTimeout).ToString());
                ResponseElem.SetAttribute("busType", "BLE");
            }
            else
            {
                ResponseStr =
                    "<?xml version=\"1.0\"?>\r\n" +
                    "<FDT xmlns=\"x-schema:FDTVVOCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n" +
                    "  <fdt:CommunicationError/>\r\n" +
                    "</FDT>\r\n";
                ResponseDoc = new FdtXmlDocument(ResponseStr);
                ResponseElem = ResponseDoc.SelectSingleElement("x:FDT/fdt:CommunicationError");

                // The adapter's error message becomes the descriptor, and the tag identifies which
                // DTM failed to connect.
                ResponseElem.SetAttribute("communicationError", "noConnection");
                ResponseElem.SetAttribute("descriptor", connectionInfo.ErrorMessage);
                ResponseElem.SetAttribute("tag", context.DtmSystemTag);
            }
            ResponseStr = ResponseDoc.Document.OuterXml;
            // The response goes out only while the adapter still lists the reference; otherwise it
            // is built and dropped.
            if (_adapter.BluetoothConnections.ContainsKey(communicationReference))
            {
                var connectionData = _adapter.BluetoothConnections[communicationReference];
                CallBacks[communicationReference].OnConnectResponse(invokeId.ToString(), ResponseStr);
            }

        }

        /// <summary>
        /// Topology, start-edit, scan and end-edit events only produce debug lines.
        /// </summary>
        private void BluetoothAdapter_OnTopology(object sender, string channelId, string eventName, string eventData, ref bool success)
        {
            notifyDebugEvent(string.Format("BluetoothAdapter_OnTopology({0}, {1}, {2}, {3}, {4})", sender, channelId, eventName, eventData, success));
        }

        private void BluetoothAdapter_OnStartEdit(object sender, ref bool success, ref string message)
        {
            notifyDebugEvent(string.Format("EthernetAdapter_OnStartEdit({0}, {1}, {2})", sender, success, message));
        }

        /// <summary>
        /// Progress reports are forwarded as scanFdt jobs only while progressScan is set; the true
        /// flag is passed on to NewProgress.
        /// </summary>
        private void BluetoothAdapter_OnScanProgress(string invokeId, string text, int percent, bool isRunning)
        {
            notifyDebugEvent(string.Format("BluetoothAdapter_OnScanProgress({0}, {1}, {2}, {3})", invokeId, text, percent, isRunning));
            if (this.progressScan != null)
            {
                this.progressScan.NewProgress(new ProgressInfo(CommJob.JobTypes.scanFdt, text, percent, isRunning), true);
            }

        }

        private void BluetoothAdapter_OnScanEvent(object sender, string eventName, string eventData)
        {
            notifyDebugEvent(string.Format("BluetoothAdapter_OnScanEvent({0}, {1}, {2})", sender, eventName, eventData));
        }

        /// <summary>
        /// Tells the DTM that the adapter has finished preparing to release, which is the cue for
        /// ReleaseCommunication. Errors from the DTM are logged and not passed back to the adapter.
        /// </summary>
        private void BluetoothAdapter_OnPreparedToRelease()
        {
            notifyDebugEvent("BluetoothAdapter_OnPreparedToRelease()");
            // notify DeviceDTM, that the adapter is now ready the release the communication.
            // DeviceDTM should call ReleaseCommunication
            try
            {
                context.SpecificFunctionContext.DtmEvents.OnPreparedToReleaseCommunication(this.context.DtmSystemTag);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("OnPreparedToReleaseCommunication Error:" + ex.Message, this.GetType().Name);
                notifyDebugEvent("BluetoothAdapter_OnPreparedToRelease Error: " + ex.Message);
            }
        }

        private void BluetoothAdapter_OnEndEdit(object sender, bool variableChanged)
        {
            notifyDebugEvent(string.Format("BluetoothAdapter_OnEndEdit({0}, {1})", sender, variableChanged));
        }

        /// <summary>
        /// Handles every scan result, provisional or final, for all three scan kinds. It normalizes
        /// addresses, sends topology responses, creates children for new devices during
        /// Scan&amp;Add, and on a final result frees the scan invoke ids. A failed result is
        /// ignored completely.
        /// </summary>
        private void BluetoothAdapter_OnDeviceScanResult(string invokeId, DeviceScanList deviceList)
        {
            notifyDebugEvent(string.Format("BluetoothAdapter_OnDeviceScanResult({0}, {1})", invokeId, deviceList));
            if (deviceList.Success)
            { 
                foreach (VvoDeviceScanData device in deviceList.DeviceList)
                {
                    // Addresses already containing "Random" are left alone; for example,
                    // "00:1A:2B" becomes "Random:00-1A-2B". This matches the form that children
                    // and topology entries are given.
                    if (device.Address.Contains("Random"))
                    {

                    }

                    else
                    {
                        device.Address = device.Address.Replace(":", "-");
                        device.Address = "Random:" + device.Address;
                    }

                    
                }
                // Runs before child creation so that topology responses always contain the
                // normalized addresses.
                addTopology(deviceList.DeviceList, deviceList.IsProvisional);
                // add child only if something new
                foreach (var device in deviceList.DeviceList)
                {
                    // Children are created for provisional results too, but each address only once
                    // while a Scan&Add is outstanding.
                    if (sScanAddInvokeId != null && !deviceScanList1.Contains(device.Address))
                    {
                        deviceScanList1.Add(device.Address);
                        addChild(device);
                    }
                }

                
                // Provisional results keep the scan invoke ids alive; only the final result of the
                // Scan&Add request finishes that function and frees its id, and any final result
                // frees the topology scan ids so a new scan can be accepted.
                if (!deviceList.IsProvisional)
                {
                    // Only the final result of the Scan&Add request reports the invoked function
                    // as finished.
                    if (sScanAddInvokeId != null && invokeId == sScanAddInvokeId)
                    {
                        // The Scan&Add invoke id is expected to start with the function prefix;
                        // its length is cut off whatever the text. For example,
                        // "ScanAddByInvokedFunction:42" gives "42". A shorter id makes Substring
                        // throw.
                        string sInvokedFunctionInvokeId = invokeId.Substring("ScanAddByInvokedFunction:".Length);
                        try
                        {
                            context.SpecificFunctionContext.DtmEvents.OnInvokedFunctionFinished(sInvokedFunctionInvokeId, true);
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine("DtmEvents.OnInvokedFunctionFinished Error:" + ex.Message, this.GetType().Name);
                            notifyDebugEvent("BluetoothAdapter_OnDeviceScanResult Error: " + ex.Message);
                        }
                        sScanAddInvokeId = null;
                    }
                    // Any final result ends both topology scans, so a new scan request of either
                    // kind is accepted afterwards.
                    sScanInvokeIdFdt120 = null;
                    sScanInvokeIdFdt121 = null;
                }
             
                
            }
        }

        /// <summary>
        /// Clears the dialog flag so that the next authentication request can show the dialog
        /// again.
        /// </summary>
        private void BluetoothAdapter_OnAuthenticationSuccess(string serialNumber,
            CommunicationComponentInterface.Enumerations.AuthenticationMethod method, string successfulPassword)
        {
            // The password is masked in the debug output.
            notifyDebugEvent(string.Format("BluetoothAdapter_OnAuthenticationSuccess({0}, {1}, {2})", serialNumber, method, "***"));


            if (PinDialogIsShown)
            {
                PinDialogIsShown = false;
            }


        }

        /// <summary>
        /// Opens the PIN dialog for the first authentication request only. A background thread
        /// waits two seconds, then sends the adapter's dialog data for that serial number through
        /// OnSendDataToPinDialog, while this thread raises OnShowPinDialog. Requests that arrive
        /// while the flag is set are only logged.
        /// </summary>
        private void BluetoothAdapter_OnAuthenticationDataRequest(string serialNumber,
            CommunicationComponentInterface.Enumerations.AuthenticationMethod method, int attemptsCount, string queryText,
            string defaultValue,
            int timeToNextAuthentication)
        {
            notifyDebugEvent(string.Format("BluetoothAdapter_OnAuthenticationDataRequest({0}, {1}, {2}, {3}, {4}, {5})", serialNumber, method, attemptsCount, queryText, defaultValue, timeToNextAuthentication));

            // Only if Pin dialog is not open yet
            if (!PinDialogIsShown)
            {
                // The flag is set before the dialog opens, so a request raised again during the
                // dialog does not start another thread.
                PinDialogIsShown = true;
                // new thread that sends the data to the pin Dialog
                new Thread(() => {
                    // The delay gives the dialog time to open before its data arrives, because the
                    // show call below may block this thread.
                    Thread.Sleep(TimeSpan.FromSeconds(2));
                    CommServiceResult serviceResult = new CommServiceResult()
                    {
                        JobType = CommJob.JobTypes.blePin.ToString(),
                        SpecificData = _adapter.GetPinDialogData(serialNumber).Serialize()
                    };

                    notifyDebugEvent(string.Format("BluetoothAdapter_OnAuthenticationDataRequest - Data to send to dialog {0}", serviceResult.SpecificData));


                    // Runs on the background thread; it throws if nobody has subscribed to
                    // OnSendDataToPinDialog.
                    OnSendDataToPinDialog.Invoke(this, serviceResult.Serialize());

                }).Start();

                // open new dialog
                bool success;

                // The success value returned by the dialog handler is not used afterwards.
                OnShowPinDialog.Invoke(this, out success);
            }
        }

        /// <summary>
        /// Aborts reported by the adapter are only logged; no response is sent to the DTM here.
        /// </summary>
        private void BluetoothAdapter_OnAbort(Guid communicationReference, string reason)
        {

            notifyDebugEvent(string.Format("BluetoothAdapter_OnAbort({0}, {1})", communicationReference, reason));
            
        }

        /// <summary>
        /// Sends a DisconnectResponse to the connection's callback while the adapter still lists
        /// the reference, then clears the PIN dialog flag so a later connection can show the
        /// dialog.
        /// </summary>
        private void BluetoothAdapter_OnDisconnectResult(string invokeId, Guid communicationReference)
        {
            notifyDebugEvent(string.Format("BluetoothAdapter_OnDisconnectResult({0}, {1})", invokeId, communicationReference));
            // send disconnect response
            string ResponseStr;
            FdtXmlDocument ResponseDoc;
            FdtXmlElement ResponseElem;


            ResponseStr =
                "<?xml version=\"1.0\"?>\r\n" +
                "<FDT xmlns=\"x-schema:FDTVVOCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n" +
                "  <DisconnectResponse/>\r\n" +
                "</FDT>\r\n";
            ResponseDoc = new FdtXmlDocument(ResponseStr);
            ResponseElem = ResponseDoc.SelectSingleElement("x:FDT/x:DisconnectResponse");

            ResponseElem.SetAttribute("communicationReference", communicationReference.ToString().ToUpper());

            ResponseStr = ResponseDoc.Document.OuterXml;

            if (_adapter.BluetoothConnections.ContainsKey(communicationReference))
            {
                var connectionData = _adapter.BluetoothConnections[communicationReference];
                CallBacks[communicationReference].OnDisconnectResponse(invokeId.ToString(), ResponseStr);

            }


            // Clearing the flag here covers a dialog that was still open when the link dropped.
            if (PinDialogIsShown)
            {
                PinDialogIsShown = false;
            }
        }

        /// <summary>
        /// Turns a transaction result into a DataExchangeResponse with hex data, command number,
        /// transaction id, sub-address and reference, or into a noConnection CommunicationError.
        /// Either one is delivered only while the adapter still lists the reference.
        /// </summary>
        private void BluetoothAdapter_OnTransactionResult(string invokeId, Guid communicationReference,
            CommunicationComponentInterface.Enumerations.VvoConnectionState communicationStatus, TransactionResponseData data)
        {
            notifyDebugEvent(string.Format("BluetoothAdapter_OnTransactionResult({0}, {1}, {2}, {3})", invokeId, communicationReference, communicationStatus, data));
            
            // Generate output
            FdtXmlDocument ResponseDoc;
            FdtXmlElement ResponseElem;
            string ResponseStr;
            if (data.Success)
            {
                // Extract (byte) tarry with read or written data values
                string sHexDataString = "";
                // Each byte becomes two upper-case hex digits; for example, bytes 0x0A and 0xFF
                // give "0AFF". This is the inverse of the parsing in channel_OnTransactionRequest.
                foreach (byte val in data.Data)
                {
                    sHexDataString += val.ToString("X2");
                }

                ResponseStr =
                    "<?xml version=\"1.0\"?>\r\n" +
                    "<FDT xmlns=\"x-schema:FDTVVOCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n" +
                    "  <DataExchangeResponse>\r\n" +
                    "    <fdt:CommunicationData/>\r\n" +
                    "  </DataExchangeResponse>\r\n" +
                    "</FDT>\r\n";
                ResponseDoc = new FdtXmlDocument(ResponseStr);
                ResponseElem = ResponseDoc.SelectSingleElement("x:FDT/x:DataExchangeResponse");
                ResponseElem.SetAttribute("commandNumber", ((int)data.Cmd).ToString());
                ResponseElem.SetAttribute("transactionId", data.TransactionId.ToString());
                // NOTE: ByteType and UintType providing same structure!
                string SubAddressStr = data.SubAddress.FirstOrDefault().ToString();
                // Joins the sub-address elements with commas; for example, elements 3, 7 and 1
                // give "3,7,1".
                for (int i = 1; i < data.SubAddress.Length; i++)
                {
                    SubAddressStr += "," + data.SubAddress[i].ToString();
                }
                ResponseElem.SetAttribute("address", SubAddressStr);
                ResponseElem.SetAttribute("communicationReference", communicationReference.ToString().ToUpper());
                // A successful exchange always reports status "0".
                ResponseElem.SetAttribute("communicationStatus", "0");

                // byte array
                ResponseElem = ResponseDoc.SelectSingleElement("x:FDT/x:DataExchangeResponse/fdt:CommunicationData");
                ResponseElem.SetAttribute("byteArray", sHexDataString);

            }
            else
            {
                ResponseStr =
                    "<?xml version=\"1.0\"?>\r\n" +
                    "<FDT xmlns=\"x-schema:FDTVVOCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n" +
                    "  <fdt:CommunicationError/>\r\n" +
                    "</FDT>\r\n";
                ResponseDoc = new FdtXmlDocument(ResponseStr);
                ResponseElem = ResponseDoc.SelectSingleElement("x:FDT/fdt:CommunicationError");
                ResponseElem.SetAttribute("communicationError", "noConnection");
                // Failed transactions carry no adapter error detail, only a fixed text from the
                // dictionary.
                ResponseElem.SetAttribute("descriptor", dictionary.Text("UserB_sId_160509_135222"));
                ResponseElem.SetAttribute("tag", context.DtmSystemTag);
            }
            ResponseStr = ResponseDoc.Document.OuterXml;
            if (_adapter.BluetoothConnections.ContainsKey(communicationReference))
            {
                var connectionData = _adapter.BluetoothConnections[communicationReference];
                CallBacks[communicationReference].OnTransactionResponse(invokeId.ToString(), ResponseStr);

            }
        }

        /// <summary>
        /// Counts '\n' characters and appends "\r\n" until the count reaches minLines; for example,
        /// 5 newlines with minLines 12 gets 7 more. Text that already has minLines or more comes
        /// back unchanged.
        /// </summary>
        private static string appendStringWithEmptyLines(string text, int minLines)
        {
            int i;
            int cnt = 0;
            for (i = 0; i < text.Length; i++)
            {
                if (text.Substring(i, 1) == "\n")
                    cnt++;
            }
            for (i = cnt; i < minLines; i++)
                text += "\r\n";
            return text;
        }

        #region Debug
        /// <summary>
        /// Reads DebugInfo from HKCU\Software\VVO\Comm. A missing key or value counts as "0", and
        /// any non-zero integer enables debug output.
        /// </summary>
        private bool getRegKeyDebugInfo()
        {
            string sValue = "";
            RegistryKey rootKey = Registry.CurrentUser.OpenSubKey("Software\\" + "VVO\\Comm");
            if (rootKey != null)
            {
                object obj = rootKey.GetValue("DebugInfo");
                if (obj != null)
                    sValue = obj.ToString();
                else
                    sValue = "0";

                rootKey.Close();
            }
            else
            {
                sValue = "0";
            }
            // The value must parse as an integer; int.Parse throws FormatException otherwise.
            return (int.Parse(sValue) != 0);

        }
        /// <summary>
        /// The registry switch wins; otherwise StartOptions/DebugInfo in the vendor's DTM.ini under
        /// CommonApplicationData decides, defaulting to 0 (off).
        /// </summary>
        private bool getDebugInfoSetting()
        {
            if (getRegKeyDebugInfo())
                return true;
            string setupFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), this.sDtmVendorShortName);
            setupFilePath = Path.Combine(setupFilePath, "DTM.ini");
            IniFile iniSetupFile = new IniFile(setupFilePath);
            // A missing entry uses the default 0, so debug output stays off.
            return (iniSetupFile.GetIniValue("StartOptions", "DebugInfo", 0) != 0);
        }


        /// <summary>
        /// Creates the debug window's COM object by ProgID through late binding. bGenerateDebugInfo
        /// becomes true only when an instance exists, and any exception leaves the type, the
        /// instance and the flag cleared.
        /// </summary>
        private void openDebugWindow()
        {
            this.bGenerateDebugInfo = false;
            try
            {
                // Returns null when the ProgID is not registered, and debug output then stays off.
                this.vvoDebugInfoType = Type.GetTypeFromProgID("VVOCommDebug.cCommDebug");
                if (this.vvoDebugInfoType != null)
                {
                    this.vvoDebugInfoInstance = Activator.CreateInstance(this.vvoDebugInfoType);
                    if (this.vvoDebugInfoInstance != null)
                    {
                        this.bGenerateDebugInfo = true;
                        notifyDebugEvent("Created instance");
                    }
                    else
                    {
                        this.vvoDebugInfoType = null;
                    }
                }
            }
            catch(Exception ex)
            {
                Debug.WriteLine("Open debug window failed: " + ex.Message);
                this.bGenerateDebugInfo = false;
                this.vvoDebugInfoInstance = null;
                this.vvoDebugInfoType = null;
            }
        }

        // Close debug window (if open).
        private void closeDebugWindow()
        {
            // Clears the flag first, so a concurrent notifyDebugEvent stops using the instance
            // before it is dropped.
            if (this.bGenerateDebugInfo)
            {
                this.bGenerateDebugInfo = false;
                Debug.Assert(this.vvoDebugInfoInstance != null, "ChannelHandlerBleCommunication.cs Assert#10");
                int generation = 0;
                if (this.vvoDebugInfoInstance != null)
                {
                    generation = GC.GetGeneration(this.vvoDebugInfoInstance);
                }
                this.vvoDebugInfoInstance = null;
                this.vvoDebugInfoType = null;
                // Collecting the instance's generation right away lets the COM object be released
                // now instead of at some later collection.
                GC.Collect(generation);
            }
        }

        // Notify debug enevent "sEvent".
        private void notifyDebugEvent(string sReqEvent, string sChnEvent)
        {
            // Appends request events to the rolling log and time-stamps a channel event. When the
            // instance monitor is free, it also snapshots connections, scan state and radio
            // properties, then sends all six texts to the debug window through OutputDebugInfo.
            // Empty strings for both events, as in refreshDebugInfo, only refresh the snapshot.
            if (!this.bGenerateDebugInfo)
                return;
            lock (semaphoreDebugInfo)
            {
                string sTag = this.debugDtmName;
                string sConnections = "";
                string sCompRef = "";
                string sChnPara = "";
                DateTime tmNow = DateTime.Now;
                // Gives time with milliseconds, for example "14:03:07.125".
                string sTimeNow = String.Format("{0:HH}:{0:mm}:{0:ss}.{0:fff}", tmNow);

                // Updates dtm event list.
                if (sReqEvent != "")
                {
                    // Adds timestamp and appends event.
                    sDtmDebugInfo = sDtmDebugInfo + sTimeNow + " " + sReqEvent;
                    if (!sDtmDebugInfo.EndsWith("\r\n"))
                        sDtmDebugInfo += "\r\n";
                    // Extract the last "maxLenDebugString" characters only.
                    if (sDtmDebugInfo.Length > maxLenDebugString)
                    {
                        // With 3000 characters, the last 2500 are kept, and then everything up to
                        // the first newline is dropped so the log starts at a whole row.
                        sDtmDebugInfo = sDtmDebugInfo.Substring(sDtmDebugInfo.Length - maxLenDebugString, maxLenDebugString);
                        int pos = sDtmDebugInfo.IndexOf("\n");   // Sets the first whole row.
                        if (pos >= 0)
                            sDtmDebugInfo = sDtmDebugInfo.Substring(pos + 1);
                    }
                }
                // Updates chn event "sChnEvent".
                if (sChnEvent != "")
                {
                    // The channel event is not accumulated; each call sends only its own event,
                    // time-stamped and ending in CRLF.
                    if (!sChnEvent.EndsWith("\r\n"))
                        sChnEvent += "\r\n";
                    sChnEvent = sTimeNow + " " + sChnEvent;
                }

                // TryEnter returns at once. If another thread holds this instance's monitor, the
                // snapshot is replaced by placeholder text instead of waiting, so logging cannot
                // block on it.
                if (Monitor.TryEnter(this))
                {

                    // Updates Connection info
                    sConnections = "";
                    foreach (BluetoothConnectionData connectionData in _adapter.BluetoothConnections.Values)
                    {
                        string s4 = ("CommunicationReference: " + connectionData.CommunicationReference.ToString().ToUpper() + "\r\n" +
                                    "MAC address: " + connectionData.MacAddress + "\r\n" +
                                    "ConnectionState: " + connectionData.ConnectionState + "\r\n" +
                                    (connectionData.ConnectRequest != null ? "ConnectRequest:\r\n" + connectionData.ConnectRequest.ToString().Trim() + "\r\n" : "") +
                                    (connectionData.TransactionRequest != null ? "TransactionRequest:\r\n" + connectionData.TransactionRequest.ToString().Trim() + "\r\n" : "") +
                                    (connectionData.DisconnectRequest != null ? "DisconnectRequest:\r\n" + connectionData.DisconnectRequest.ToString().Trim() + "\r\n" : "") +
                                    (connectionData.AbortRequest != null ? "AbortRequest:\r\n" + connectionData.AbortRequest.Trim() + "\r\n" : "")) +
                                    "\r\n";
                        // Each connection block is padded to at least twelve lines so that blocks
                        // line up in the debug window.
                        sConnections += appendStringWithEmptyLines(s4, 12);
                    }
                    // The connection and scan sections are cut to maxDebugInfoReadLen characters;
                    // the channel properties are not limited.
                    if (sConnections.Length > maxDebugInfoReadLen)
                        sConnections = sConnections.Substring(0, maxDebugInfoReadLen);

                    // Scan info
                    sCompRef = "scanState: " + _adapter.ScanState + "\r\n" +
                                 "cancelScan: " + _adapter.CancelScan + "\r\n" +
                                 ((sScanInvokeIdFdt120 != null) ? "InvokeId (Fdt 1.2.0): " + sScanInvokeIdFdt120 + "\r\n" : "") +
                                 ((sScanInvokeIdFdt121 != null) ? "InvokeId (Fdt 1.2.1): " + sScanInvokeIdFdt121 + "\r\n" : "") +
                                 ((sScanAddInvokeId != null) ? "InvokeId (Scan&Add): " + sScanAddInvokeId + "\r\n" : "") +
                                 (sScanRspDll != "" ? sScanRspDll + "\r\n" : "") +
                                 (sScanRspFdt120 != "" ? "\r\n" + sScanRspFdt120 + "\r\n" : "") +
                                 (sScanRspFdt121 != "" ? "\r\n" + sScanRspFdt121 + "\r\n" : "");

                    if (sCompRef.Length > maxDebugInfoReadLen)
                        sCompRef = sCompRef.Substring(0, maxDebugInfoReadLen);

                    // Channel properties                 
                    sChnPara += "DtmCommState:\t" + _adapter.DtmCommState+ "\r\n" +
                                "Time window owner:\t" + (_adapter.TimeWindowOwnerCommunicationReference != Guid.Empty ? _adapter.TimeWindowOwnerCommunicationReference.ToString().ToUpper() : "-") + (_adapter.TimeWindowChangeBlocked ? " (blocked)" : "") + "\r\n" +
                                "numSupportedConnections:\t" + _adapter.NumSupportedConnections + "\r\n" +
                                "DongleSwVersion:\t" + _adapter.DongleSwVersion + "\r\n" +
                                "COMPort:\t" + _adapter.ComPort +  "\r\n" +
                                "DongleManufacturer:\t" + _adapter.DongleManufacturer +  "\r\n" +
                                "DongleDeviceType:\t" + _adapter.DongleDeviceType + "\r\n" +
                                "DongleDeviceId:\t" + _adapter.DongleDeviceId +  "\r\n" +
                                "PrefDongleDeviceId:\t" + _adapter.PrefDongleDeviceId + "\r\n" +
                                "DongleAddress:\t" + _adapter.DongleAddress + "\r\n" +
                                "PrefDongleAddress:\t" + _adapter.PrefDongleAddress + "\r\n" +
                                "DongleCapabilities:\t" + _adapter.DongleCapabilities;
                  
                    // Released only on the path where TryEnter succeeded.
                    Monitor.Exit(this);
                }
                else
                {
                    // These placeholders keep the debug call going with the event texts even when
                    // the snapshot was skipped.
                    sConnections = "currently no info - semaphore not locked";
                    sCompRef = "currently no info - semaphore not locked";
                    sChnPara = "currently no info - semaphore not locked";
                }

                try
                {
                    // The output parameters have to accept binary data! Therefore neither strings with length limitations nor automations could be used!
                    this.vvoDebugInfoType.InvokeMember("OutputDebugInfo",
                        BindingFlags.Public | BindingFlags.InvokeMethod, null,
                        this.vvoDebugInfoInstance, new Object[] {sTag, sDtmDebugInfo, sConnections, sCompRef, sChnPara,
                                                                     sChnEvent});
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("OutputDebugInfo, error occurred: " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Logs a request event with no channel event.
        /// </summary>
        private void notifyDebugEvent(string sReqEvent)
        {
            this.notifyDebugEvent(sReqEvent, "");
        }
        /// <summary>
        /// Sends only a fresh snapshot, with no new events.
        /// </summary>
        private void refreshDebugInfo()
        {
            this.notifyDebugEvent("", "");
        }
        #endregion Debug

        #endregion DTM interface functions

        #region logfile handling

        /// <summary>
        /// Sets the adapter's log path and name when logging is enabled. While the LogFileEnabled
        /// variable still has status invalidModified, LogFiles/BleLogfile in the vendor dtm.ini
        /// decides ("1" enables it); otherwise the variable decides, with 1 enabling it.
        /// </summary>
        private void GetDtmIniLogFileInfo(InstanceVariables devData)
        {
           
            string tmpStr = context.DtmVendor.ShortName;
            string setupFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            setupFilePath = Path.Combine(setupFilePath, tmpStr);
            setupFilePath = Path.Combine(setupFilePath, "dtm.ini");
            IniFile iniSetupFile = new IniFile(setupFilePath);

            // Logging stays off unless one of the two sources enables it, and the adapter's log
            // settings are then left untouched.
            bool enableLogFile = false;
            //the devData value is set only after the GUI has been opened and closed again after DTM installation. So the devData.Status is checked.
            if (devData.GetVariable("LogFileEnabled").Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                enableLogFile = iniSetupFile.GetIniValue("LogFiles", "BleLogfile") == "1";
            else
                enableLogFile = devData.GetVariable("LogFileEnabled").ValueInt == 1;

            if (enableLogFile)
            {
                // The path may be empty; only an empty file name is replaced.
                _adapter.LogFilePath = iniSetupFile.GetIniValue("LogFiles", "BleLogfilePath");
                _adapter.LogFileName = iniSetupFile.GetIniValue("LogFiles", "BleLogfileName");
                // An empty name falls back to "Bluetooth".
                if (_adapter.LogFileName == "")
                    _adapter.LogFileName = "Bluetooth";
            }
        }

        #endregion logfile handling






        #region IChannelScan interface functions

        // start Scan&Add request done by ExecuteFunction(STARTSCANADD)
        // activeScanRequest contains request argument
        public override bool StartDtmScanAddRequest(string channelId, string invokeId, string addressRange, bool fdt121)
        {
            // Starts a Scan&Add device scan whose results create child DTMs on the given channel.
            // It returns false while a Scan&Add is already outstanding; otherwise it returns
            // whether the adapter accepted the scan.
            if ((sScanAddInvokeId != null))
            {
                // only one Scan ist allowed
                return false;
            }
            else
            {
                
               // Clears any earlier cancel, so the new scan is not stopped at once.
               _adapter.CancelScan = false;
                sScanAddInvokeId = invokeId;
                sScanAddChannelId = channelId;
                var devScanPar = new DeviceScanRequestParameter();
                
                devScanPar.InvokeId = invokeId;
                    // Every result of this scan, provisional or final, goes through
                    // BluetoothAdapter_OnDeviceScanResult under this invoke id, which lets that
                    // method recognize the final Scan&Add result.
                    devScanPar.OnCompleted = scanCompleted => BluetoothAdapter_OnDeviceScanResult(devScanPar.InvokeId, scanCompleted);
                if (!string.IsNullOrEmpty(addressRange))
                { 
                    devScanPar.RangeBegin = "";
                    devScanPar.RangeEnd = "";

                }

                // If the adapter refuses the scan, sScanAddInvokeId stays set.
                return _adapter.DeviceScanRequest(devScanPar);
            }
        }

        /// <summary>
        /// Builds and sends topology responses for whichever scans are outstanding: a
        /// DTMTopologyScan document for the FDT 1.2.0 scan and the scanIdentifications result for
        /// the FDT 1.2.1 scan. Nothing is sent when neither invoke id is set.
        /// </summary>
        private void addTopology(List<VvoDeviceScanData> scanData, bool isProvisional)
        {
            if (sScanInvokeIdFdt120 != null)
            {
                StringBuilder topologyData = new StringBuilder();

                topologyData.AppendLine("<?xml version=\"1.0\"?>");
                topologyData.AppendLine("<TopologyScan xmlns=\"x-schema:DTMTopologyScanSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:fdtvvo=\"x-schema:FDTVVOCommunicationSchema.xml\" xmlns:fdtvvodevice=\"x-schema:DTMVVODeviceSchema.xml\">");
                foreach (VvoDeviceScanData data in scanData)
                {
                    // Text attributes go through stringToXml; selector, id codes and connectable
                    // are inserted as they are.
                    topologyData.Append("<fdtvvodevice:VVODevice fdtvvo:selector=\"" + data.Selector + "\" ");
                    topologyData.Append("fdtvvo:address=\"" + stringToXml(data.Address) + "\" ");
                    topologyData.Append("fdtvvo:serialnumber=\"" + stringToXml(data.SerialNumber) + "\" ");
                    topologyData.Append("fdt:manufacturerId=\"" + data.ManufacturerIdentificationCode + "\" ");
                    topologyData.Append("fdt:deviceTypeId=\"" + data.DeviceTypeID + "\" ");
                    topologyData.Append("fdt:subDeviceType=\"" + data.DtmTypeID + "\" ");
                    topologyData.Append("deviceName=\"" + stringToXml(data.DeviceName) + "\" ");
                    topologyData.Append("fdt:tag=\"" + stringToXml(data.Tag) + "\" ");
                    topologyData.Append(" PlicscomSubdevice=\"" + stringToXml(data.PlicscomSubDevice) + "\" ");
                    topologyData.AppendLine("connectable=\"" + data.Connectable+ "\" ");
                    topologyData.AppendLine("/>");
                }
                topologyData.AppendLine("</TopologyScan>");

                // Generate result for scan job
                if (!isProvisional)
                {
                    // The container's scan events receive only the final result for the 1.2.0
                    // scan.
                    IDtmScanEvents dtmScanEvents = context.SpecificFunctionContext.FdtContainer as IDtmScanEvents;
                    if (dtmScanEvents != null)
                        dtmScanEvents.OnScanResponse(sScanInvokeIdFdt120, topologyData.ToString());
                }


                notifyDebugEvent("", "ScanResponse (invokeId=" + sScanInvokeIdFdt120 + ")\r\n" + topologyData.ToString());
                // DtmEvents receives every result, provisional ones included, and exceptions from
                // this call are not caught here.
                context.SpecificFunctionContext.DtmEvents.OnScanResponse(sScanInvokeIdFdt120, topologyData.ToString());
            }
            // The 1.2.1 response goes to the container for every result, provisional or final;
            // container exceptions are logged and do not stop the scan result handling.
            if (sScanInvokeIdFdt121 != null)
            {
                // busCategory is the BLE protocol id also checked in connect and scan requests.
                string topologyData = scanIdentifications("5934D7F1-3C04-4112-AD03-9A33AEBCE082", scanData, isProvisional);

                // Generate result for scan job
                try
                {
                        IDtmScanEvents dtmScanEvents = context.SpecificFunctionContext.FdtContainer as IDtmScanEvents;
                        if (dtmScanEvents != null)
                            dtmScanEvents.OnScanResponse(sScanInvokeIdFdt121, topologyData);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("addTopology IDtmScanEvents.OnScanResponse Error:" + ex.Message, this.GetType().Name);
                    notifyDebugEvent("addTopology IDtmScanEvents.OnScanResponse Error: " + ex.Message);
                }

            }

        }

        // creates a new child DTM with ScanAdd()
        private string addChild(VvoDeviceScanData scanData)
        {
            notifyDebugEvent("", "addChild: " + scanData);
            // Returns an empty string when no Scan&Add is active; any failure below also returns
            // an empty string, while success returns the child's system tag.
            if (sScanAddInvokeId == null)
                return string.Empty;

            // Get DtmInfoList
            string DtmInfoList = context.SpecificFunctionContext.FdtTopology.GetDtmInfoList();

            // Parse dtmInfo list to get matching child dtm description
            FdtXmlDocument DtmInfoDoc = new FdtXmlDocument(DtmInfoList);
            // An unparsable DTM info list is reported to the user as well as to the debug output.
            if (DtmInfoDoc.ParseError != "")
            {
                context.SpecificFunctionContext.FdtMessageBox("could not parse DTM info list\n" + DtmInfoDoc.ParseError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                notifyDebugEvent("", "could not parse DTM info list");
                return "";
            }

            string childDtm = "";
            // The namespaced path is tried first; the path without prefixes is used only when it
            // finds no device types.
            XmlNodeList LDtm = DtmInfoDoc.SelectSingleElement("/x:FDT/x:DtmInfoList").SelectElements("dtmInfo:DtmInfo/dtmInfo:DtmDeviceTypes/fdt:DtmDeviceType").List;
            if (LDtm.Count == 0)
            {
                LDtm = DtmInfoDoc.SelectSingleElement("/x:FDT/x:DtmInfoList").SelectElements("DtmInfo/DtmDeviceTypes/fdt:DtmDeviceType").List;
            }
            foreach (XmlNode dtm in LDtm)
            {
                string sManufacturerId = "";
                if (dtm.Attributes.GetNamedItem("manufacturerId") != null)
                    sManufacturerId = dtm.Attributes.GetNamedItem("manufacturerId").Value;
                string sDeviceTypeId = "";
                if (dtm.Attributes.GetNamedItem("deviceTypeId") != null)
                    sDeviceTypeId = dtm.Attributes.GetNamedItem("deviceTypeId").Value;
                string sSubDeviceType = "";
                if (dtm.Attributes.GetNamedItem("subDeviceType") != null)
                    sSubDeviceType = dtm.Attributes.GetNamedItem("subDeviceType").Value;
                bool bMatch = false;
                // Manufacturer and device type must match exactly. The subtype matches when equal
                // or when either side is empty; for example, a DTM with subDeviceType "" matches
                // any scanned subtype.
                if (sManufacturerId == scanData.ManufacturerIdentificationCode && sDeviceTypeId == scanData.DeviceTypeID)
                {
                    if ((sSubDeviceType == scanData.DtmTypeID || sSubDeviceType == "") || scanData.DtmTypeID == "")
                    {
                        bMatch = true;
                    }
                }
                if (bMatch)
                {
                    // The first matching device type wins, in the order of the info list.
                    childDtm = dtm.OuterXml;
                    break;
                }
            }

            if (childDtm == "")
            {
                notifyDebugEvent("", "could not find matching DTM");
                return "";
            }

            // Create child dtm instance
            string initArguments =
                "<?xml version=\"1.0\"?>" +
                "<FDT xmlns=\"x-schema:DTMInitSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:dtminfo=\"x-schema:DTMInformationSchema.xml\">" +
                childDtm +
                "</FDT>";
            notifyDebugEvent("", "FdtTopology.CreateChild (channel: " + context.DtmSystemTag + "/" + this.sScanAddChannelId + ")\r\n" + initArguments);
            // The child is created under this DTM's tag plus the Scan&Add channel id.
            string childTag = context.SpecificFunctionContext.FdtTopology.CreateChild(initArguments, context.DtmSystemTag + "/" + this.sScanAddChannelId);
            // A null tag is treated like an empty one, so both count as a failed creation.
            if (childTag == null)
                childTag = "";
            if (childTag == "")
            {
                notifyDebugEvent("", "could not create child DTM");
                return "";
            }

            // Configure child DTM instance
            ChildDtm childDevice = new ChildDtm(childTag, context, false, false);
            // Children are configured only when the ChildDtm wrapper gets valid data for the new
            // tag.
            if (!childDevice.DataValid)
            {
                notifyDebugEvent("", "could not get pointer to child DTM");
                return "";
            }
            string validInfo4;
            // Any non-empty error text from a child call stops configuration, leaving the child
            // created but not configured.
            childDevice.ChangeAddress( scanData.Address,out validInfo4);
            if (validInfo4 != "")
            {
                notifyDebugEvent("", "could not set child DTM address, errorInfo: " + validInfo4);
                return "";
            }
            // Serial number and tag come from the scan and are written by the SetParameters call
            // below.
            childDevice.SerialNumber = scanData.SerialNumber;
            childDevice.DeviceTag = scanData.Tag;
            childDevice.SetParameters(out validInfo4);
            if (validInfo4 != "")
            {
                notifyDebugEvent("", "could not set child DTM parameters, errorInfo: " + validInfo4);
                return "";
            }

            notifyDebugEvent("", "created child DTM successfully, systemtag: " + childTag);

            // success
            return childTag;
        }
        #endregion

        /// <summary>
        /// Records the abort frame on the connection and asks the adapter to disconnect. A frame
        /// with the empty Guid or an unknown reference is ignored; no invoke id is passed, so no
        /// disconnect response goes back to a caller.
        /// </summary>
        protected override void channel_OnAbort(string channelId, string fieldbusFrame)
        {
            notifyDebugEvent("", "Abort\r\n" + fieldbusFrame);
            // Check method call
            bool ret;
            ret = FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.Abort, context.DtmState);
            if (!ret)
                return;

            FdtXmlDocument requestDoc = new FdtXmlDocument(fieldbusFrame);
            // Basic parsing check of the request
            if (requestDoc.ParseError != "")
                return;
            // Extract the communication reference from the request - must be there
            Guid communicationReference = new Guid(requestDoc.SelectSingleElement("/x:FDT/x:Abort").GetAttribute("communicationReference"));
            // new Guid throws FormatException on a malformed reference, before this check is
            // reached.
            if (communicationReference == Guid.Empty)
                return;
            // Check if we have this reference 
            if (!_adapter.BluetoothConnections.ContainsKey(communicationReference))
                return;
            var connectionData = _adapter.BluetoothConnections[communicationReference];
            // Storing the frame blocks further transactions on this connection and shows it in the
            // debug view.
            connectionData.AbortRequest = fieldbusFrame;
            _adapter.DisconnectRequest(new DisconnectRequestParameter(communicationReference));
        }

        /// <summary>
        /// Accepts a topology scan: an empty request is an FDT 1.2.0 scan, and a request with a BLE
        /// bus category is an FDT 1.2.1 scan. Only one of each kind may be outstanding, and the
        /// adapter's answer sets success.
        /// </summary>
        protected override void channel_OnScanRequest(string channelId, string invokeId, string request, ref bool success)
        {
            // The mode decides both the parsing below and which invoke id field the scan takes.
            bool bWithMode = request != "";
            System.Diagnostics.Debug.WriteLine("ScanRequest " + request + " channelId:" + channelId, this.GetType().Name);

            success = false;
            // Check the first precondition regarding to the state of the CommCore ...
            switch (_adapter.DtmCommState)
            {
                // These states refuse a scan; commPtrSet and any state not listed here fall out of
                // the switch and go on.
                case dtmCommStates.uninitialized:
                case dtmCommStates.prepareToReleaseRequestPendingClosingDongle:
                case dtmCommStates.prepareToReleaseRequestPendingDongleClosed:
                case dtmCommStates.prepareToReleaseRequestPending:
                case dtmCommStates.preparedToRelease:
                case dtmCommStates.released:
                    return;
                case dtmCommStates.commPtrSet:
                    break;
            }
            
            if (bWithMode)
            {
                string busCategory = "";
                FdtXmlDocument requestDoc = new FdtXmlDocument(request);
                if (requestDoc.ParseError != "")
                    return;
                
                // The bus category is read from ScanMode first and from BusAddressRanges only when
                // ScanMode gave none.
                if (requestDoc.SelectSingleElement("/x:FDT/x:ScanMode") != null)
                    busCategory = requestDoc.SelectSingleElement("/x:FDT/x:ScanMode").GetAttribute("fdt:busCategory");
                if (busCategory == "")
                {
                    if (requestDoc.SelectSingleElement("/x:FDT/x:BusAddressRanges") != null)
                        busCategory = requestDoc.SelectSingleElement("/x:FDT/x:BusAddressRanges").GetAttribute("fdt:busCategory");
                }

                if (busCategory == "")
                    return;
                
                // A braced id such as "{5934D7F1-...}" is stripped to the bare id before the
                // case-insensitive compare.
                if (busCategory.StartsWith("{") && busCategory.EndsWith("}"))
                {
                    busCategory = busCategory.Substring(1, busCategory.Length - 2);
                }
                if (busCategory.ToUpper() != "5934D7F1-3C04-4112-AD03-9A33AEBCE082")
                    return;
            }
            else
            {
            }

            // only if the tags are all ok, the requests can be added
            if (bWithMode)
            {
                // The invoke id is claimed here, before the FDT state check below.
                if (this.sScanInvokeIdFdt121 == null)
                {

                    _adapter.CancelScan = false;
                    
                    this.sScanInvokeIdFdt121 = invokeId;
                    success = true;
                }
            }
            else
            {
                // An FDT 1.2.0 scan is refused while another 1.2.0 scan is outstanding.
                if (this.sScanInvokeIdFdt120 == null)
                {
                    _adapter.CancelScan = false;
                    this.sScanInvokeIdFdt120 = invokeId;
                    success = true;
                }
            }
            
            if (!success)
                return;
            // disable topology scan, if FDT state isn't permadisabled scan|sendready


           


            bool ret;
            // The state check uses the ConnectRequest rule for scans too.
            ret = FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.ConnectRequest, context.DtmState);
            if (!ret)
            {
                success = false;
                return;
            }

            var devScanPar = new DeviceScanRequestParameter();

            // Results of both scan kinds go through BluetoothAdapter_OnDeviceScanResult, which
            // uses the invoke id fields to decide which responses to build.
            devScanPar.InvokeId = invokeId;

            
            // used for Fdt120 and Fdt121
                devScanPar.OnCompleted = scanCompleted => BluetoothAdapter_OnDeviceScanResult(devScanPar.InvokeId, scanCompleted);

            // The adapter's acceptance of the scan becomes the result returned to the caller.
            success = _adapter.DeviceScanRequest(devScanPar);
            
        }

        /// <summary>
        /// Cancels only the FDT 1.2.1 scan, and only when the invoke id matches; any other invoke
        /// id leaves success false.
        /// </summary>
        protected override void channel_OnScanCancel(string channelId, string invokeId, ref bool success)
        {
            success = false;
            if (this.sScanInvokeIdFdt121 != null)
            {
                if (this.sScanInvokeIdFdt121 == invokeId)
                {
                    // The adapter's scan is stopped only when no 1.2.0 or Scan&Add scan still
                    // needs it; otherwise only this request's id is dropped.
                    if (this.sScanInvokeIdFdt120 == null && this.sScanAddInvokeId == null)
                    {
                        _adapter.CancelScan = true;
                    }
                    // only if the tags are all ok, the requests can be deleted
                    this.sScanInvokeIdFdt121 = null;

                    success = true;
                }
            }
        }

        /// <summary>
        /// Checks and parses a DisconnectRequest frame and passes it to the adapter with the invoke
        /// id; the DisconnectResponse is sent later by BluetoothAdapter_OnDisconnectResult.
        /// </summary>
        protected override void channel_OnDisconnectRequest(string channelId, string invokeId, string fieldbusFrame, ref bool success)
        {
            notifyDebugEvent("", "DisconnectRequest (invokeId=" + invokeId + ")\r\n" + fieldbusFrame);

            bool ret;
            // Rejects the call when the DTM's FDT state does not allow a DisconnectRequest.
            ret = FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.DisconnectRequest, context.DtmState);
            if (!ret)
                return;
            // don't know the bus type, so set the instance
            FdtXmlDocument requestDoc = new FdtXmlDocument(fieldbusFrame);
            // Basic parsing check of the request
            if (requestDoc.ParseError != "")
                return;
            // Extract the communication reference from the request - must be there
            Guid communicationReference = new Guid(requestDoc.SelectSingleElement("/x:FDT/x:DisconnectRequest").GetAttribute("communicationReference"));
            // Check if we have this reference 
            if (!_adapter.BluetoothConnections.ContainsKey(communicationReference))
                return;
            
            // Perform disconnect
            _adapter.DisconnectRequest(new DisconnectRequestParameter(communicationReference) { InvokeId = invokeId });
            // true means only that the adapter received the request, not that the link is already
            // down.
            success = true;
        }

        /// <summary>
        /// Parses a DataExchangeRequest and passes it to the adapter as a
        /// TransactionRequestParameter. It is refused for unknown references and for links that are
        /// not connected or that have a disconnect or abort pending; the answer comes through
        /// BluetoothAdapter_OnTransactionResult.
        /// </summary>
        protected override void channel_OnTransactionRequest(string channelId, string invokeId, string fieldbusFrame, ref bool success)
        {
            notifyDebugEvent("", "TransactionRequest (invokeId=" + invokeId + ")\r\n" + fieldbusFrame);

            bool ret;
            ret = FdtMethodCallCheck.CheckFdtState((int)eIFdtCommunication.TransactionRequest, context.DtmState);
            if (!ret)
                return;
            // don't know the bus type, so set the instance
            FdtXmlDocument requestDoc = new FdtXmlDocument(fieldbusFrame);
            // Basic parsing check of the request
            if (requestDoc.ParseError != "")
                return;
            // Extract the communication reference from the request - must be there
            Guid communicationReference = new Guid(requestDoc.SelectSingleElement("/x:FDT/x:DataExchangeRequest").GetAttribute("communicationReference"));
            // Check if we have this reference 
            if (!_adapter.BluetoothConnections.ContainsKey(communicationReference))
                return;
            // Pending disconnect or abort requests block new transactions on this link.
            var connectionData = _adapter.BluetoothConnections[communicationReference];
            // Check for disconnect or abort in progress
            if (connectionData.DisconnectRequest != null || connectionData.AbortRequest != null || (connectionData.ConnectionState != global::Communication.Enumerations.ConnectionStateBluetooth.Connected))
                return;

            var dataExchangeElem = requestDoc.SelectSingleElement("/x:FDT/x:DataExchangeRequest");
            var communicationDataElem = dataExchangeElem.SelectSingleElement("fdt:CommunicationData");
            string sCmd = dataExchangeElem.GetAttribute("commandNumber");
            // commandNumber must be a decimal integer; int.Parse throws otherwise.
            CommonPipeData.Enumerations.VvoCmd readCmd = (CommonPipeData.Enumerations.VvoCmd)int.Parse(sCmd);
            string sPreamble = dataExchangeElem.GetAttribute("preamble");
            string sTransactionId = dataExchangeElem.GetAttribute("transactionId");
            string sAddress = dataExchangeElem.GetAttribute("address");
            string sByteArray = communicationDataElem.GetAttribute("byteArray");
            // Convert strings to byte data
            byte[] byteArray = new byte[sByteArray.Length / 2];
            // Two hex digits make one byte; for example, "0AFF" gives 0x0A and 0xFF. With an odd
            // length the last character is dropped by the integer division.
            for (int i = 0; i < sByteArray.Length / 2; i++)
            {
                byteArray[i] = byte.Parse(sByteArray.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
            TransactionRequestParameter trp;
            trp = new TransactionRequestParameter(communicationReference, readCmd, byteArray);
            trp.InvokeId = invokeId;
            ushort TID;
            // The transaction id is set only when it parses as 0 to 65535; otherwise the parameter
            // keeps its default.
            if (ushort.TryParse(sTransactionId, out TID))
            {
                trp.TransactionId = TID;
            }
            // The comma-separated address text becomes the parameter's sub-address.
            trp.SubAddress = TransactionRequestParameter.CreateSubaddress(sAddress);

            _adapter.TransactionRequest(trp);
            success = true;

        }





        /// <summary>
        /// Expects "serial;type;pin", split on ';'. Exactly three parts send the PIN to the adapter
        /// for that serial number, for example "123;PUK;0000" as a Puk. Two parts do nothing, and
        /// so does any other count, including a message with a trailing ';'.
        /// </summary>
        public void SetBleAutentificationPin(string message)
        {
            var data = message.Split(';');

            switch (data.Length)
            {
                case 3:
                    // sSerialNumber;sPinType;sPin;
                    CommunicationComponentInterface.Enumerations.AuthenticationMethod pinDialogMethod =
                        CommunicationComponentInterface.Enumerations.AuthenticationMethod.None;
                    // An unknown type string leaves the method as None.
                    switch (data[1])
                    {
                        case "PIN_PlicscomPin4Digits":
                            pinDialogMethod = CommunicationComponentInterface.Enumerations.AuthenticationMethod.Pin4;
                            break;
                        case "PIN_PlicscomPin6Digits":
                            pinDialogMethod = CommunicationComponentInterface.Enumerations.AuthenticationMethod.Pin6;
                            break;
                        case "PUK":
                            pinDialogMethod = CommunicationComponentInterface.Enumerations.AuthenticationMethod.Puk;
                            break;
                    }

                    // The flag is cleared before the adapter is answered, so a repeated
                    // authentication request can open the dialog again.
                    PinDialogIsShown = false;
                    
                    _adapter.AuthenticationDataResponse(data[0], pinDialogMethod,
                        data[2], false, false);
                    break;

                // A two-part message is accepted without any action.
                case 2:
                    break;
            }
        }
    }
}
