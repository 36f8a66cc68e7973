// Stands in for the native comm server (VvoCommWrapper.cWrapperClass, the COM component behind the DTM's
// NetCommWrapper). Every request of the DTM's comm objects leaves through the IFdtCommunication the frame handed to
// the DTM, in the FDT VVO communication schema: ConnectRequest (selector="address"), then DataExchangeRequest with
// commandNumber, transactionId, address (sub-addresses), communicationReference and fdt:CommunicationData/@byteArray
// (hex); the answer is read from the DataExchangeResponse's byteArray, or from fdt:CommunicationError. A serialNumber
// attribute of the ConnectResponse is announced as the device's serial number.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;
using System.Xml;
using Jigfdt.Fdt100;

namespace VvoCommWrapper
{
    public delegate void __cWrapperClass_OnScanResponseEventHandler(string resultType, string resultXml);
    public delegate void __cWrapperClass_OnlineStateReachedEventHandler();
    public delegate void __cWrapperClass_OfflineStateReachedEventHandler();
    public delegate void __cWrapperClass_OnPasswordChangedEventHandler(bool savePassword, string newPassword);
    public delegate void __cWrapperClass_OnAnnounceSerialnumberEventHandler(string serialNumber);
    public delegate void __cWrapperClass_OnOpenPasswordWindowRequestEventHandler(string passwordInputBoxData, ref bool eventAccepted);

    public class cWrapperClass
    {
        public const string VvoProtocolId = "5934D7F1-3C04-4112-AD03-9A33AEBCE082";
        public const string VvoNs = "x-schema:FDTVVOCommunicationSchema.xml";
        public const string FdtNs = "x-schema:FDTDataTypesSchema.xml";
        public const string ScanNs = "x-schema:FDTVVOScanIdentSchema.xml";
        public const string VvoIdentNs = "x-schema:FDTVVOIdentSchema.xml";

        public event __cWrapperClass_OnScanResponseEventHandler OnScanResponse;
        public event __cWrapperClass_OnlineStateReachedEventHandler OnlineStateReached;
        public event __cWrapperClass_OfflineStateReachedEventHandler OfflineStateReached;
        public event __cWrapperClass_OnPasswordChangedEventHandler OnPasswordChanged;
        public event __cWrapperClass_OnAnnounceSerialnumberEventHandler OnAnnounceSerialnumber;
        public event __cWrapperClass_OnOpenPasswordWindowRequestEventHandler OnOpenPasswordWindowRequest;

        internal readonly object sync = new object();
        private readonly Events events;
        private IFdtCommunication comm;
        private string communicationReference;
        private bool connecting;
        private string connectInvokeId;
        private readonly List<Action<bool>> whenConnected = new List<Action<bool>>();
        private readonly Dictionary<string, Telegram> pending = new Dictionary<string, Telegram>();
        private readonly Dictionary<string, Child> children = new Dictionary<string, Child>();
        private byte transactionId;

        private string dtmPath = "", installationId = "", commChannelInfoReference = "", language = "EN";
        private string address = "";
        private string busType = "";
        private string password = "";
        private string transactionTable = "";
        private short maxDataLenReq = 255, maxDataLenResp = 255;
        private int maxDataLenLFReq, maxDataLenLFResp;
        private bool oneParamPerTel, longFrameSuppression, encryptionSuppression, i2cAsynchronModeInhibition;
        private int pbVvoTunnelRestriction;
        internal int ResponseTimeout = 10000;

        public cWrapperClass()
        {
            events = new Events(this);
        }

        public void Init(string dtmPath, string installationId, string commChannelInfoReference)
        {
            this.dtmPath = dtmPath;
            this.installationId = installationId;
            this.commChannelInfoReference = commChannelInfoReference;
        }

        public void LanguageChanged(string languageId)
        {
            language = languageId;
        }

        public void SetAddress(string address)
        {
            this.address = address;
        }

        /// <summary>Bus of the link to the device, as its ConnectResponse names it (busType).</summary>
        public string GetBusTypeParent()
        {
            return busType;
        }

        /// <summary>The stand-in knows one link only, so the device's own bus is the same.</summary>
        public string GetBusTypeChild()
        {
            return busType;
        }

        public bool SetCommunicationPtr(IFdtCommunication communication)
        {
            lock (sync)
            {
                comm = communication;
                communicationReference = null;
            }
            return communication != null;
        }

        public bool PrepareToReleaseCommunication()
        {
            string reference;
            lock (sync)
            {
                reference = communicationReference;
                communicationReference = null;
            }
            if (reference != null && comm != null)
                comm.DisconnectRequest(Guid.NewGuid().ToString(), Frame("<DisconnectRequest communicationReference=\"" + Esc(reference) + "\"/>"));
            return true;
        }

        public bool ReleaseCommunication()
        {
            PrepareToReleaseCommunication();
            List<Telegram> dropped;
            lock (sync)
            {
                comm = null;
                dropped = new List<Telegram>(pending.Values);
                pending.Clear();
            }
            foreach (Telegram t in dropped)
                t.Fail(VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusUnconnected, "communication released", "");
            OfflineStateReached?.Invoke();
            return true;
        }

        public void reconnect()
        {
            PrepareToReleaseCommunication();
            WhenConnected(ok => { });
        }

        public CommObjWrapper CreateComObject(short command)
        {
            return new CommObjWrapper(this, command);
        }

        public HartCommObjWrapper CreateHartComObject(short command)
        {
            return new HartCommObjWrapper(this, command);
        }

        public ModbusCommObjWrapper CreateModbusComObject(short functionCode, int startRegister, short numRegisters)
        {
            return new ModbusCommObjWrapper(this, functionCode, startRegister, numRegisters);
        }

        #region settings

        public short GetMaxDataLenReq() { return maxDataLenReq; }
        public void SetMaxDataLenReq(ref short value) { maxDataLenReq = value; }
        public short GetMaxDataLenResp() { return maxDataLenResp; }
        public void SetMaxDataLenResp(ref short value) { maxDataLenResp = value; }
        public int GetMaxDataLenLFReq() { return maxDataLenLFReq; }
        public void SetMaxDataLenLFReq(ref int value) { maxDataLenLFReq = value; }
        public int GetMaxDataLenLFResp() { return maxDataLenLFResp; }
        public void SetMaxDataLenLFResp(ref int value) { maxDataLenLFResp = value; }
        public bool GetOneParamPerTel() { return oneParamPerTel; }
        public void SetOneParamPerTel(bool value) { oneParamPerTel = value; }
        public bool GetVVOLongFrameSuppression() { return longFrameSuppression; }
        public void SetVVOLongFrameSuppression(bool value) { longFrameSuppression = value; }
        public int GetPbVvoTunnelRestriction() { return pbVvoTunnelRestriction; }
        public void SetPbVvoTunnelRestriction(int value) { pbVvoTunnelRestriction = value; }
        public bool GetEncryptionSuppression() { return encryptionSuppression; }
        public void SetEncryptionSuppression(bool value) { encryptionSuppression = value; }
        public bool GetI2CAsynchronModeInhibition() { return i2cAsynchronModeInhibition; }
        public void SetI2CAsynchronModeInhibition(bool value) { i2cAsynchronModeInhibition = value; }

        /// <summary>Largest data part of a request telegram: the long frame length unless long frames are suppressed.</summary>
        internal int MaxRequestData
        {
            get { return (!longFrameSuppression && maxDataLenLFReq > 0) ? maxDataLenLFReq : maxDataLenReq; }
        }

        internal bool OneParamPerTel
        {
            get { return oneParamPerTel; }
        }

        #endregion

        /// <summary>
        /// set_vvo3_transaction_table (xml), get_vvo_password_value (password), set_passwort_vvo (password),
        /// set_password_inputbox_data (entered password).
        /// </summary>
        public object VVOFunction(string function, ref object[] parameters)
        {
            switch (function)
            {
                case "set_vvo3_transaction_table":
                    transactionTable = (string)parameters[0];
                    return true;
                case "get_vvo_password_value":
                    // the VVO password is the device's numeric PIN
                    int value;
                    return int.TryParse(((string)parameters[0]).Trim(), out value) ? value : 0;
                case "set_passwort_vvo":
                    password = (string)parameters[0];
                    return true;
                case "set_password_inputbox_data":
                    password = (string)parameters[0];
                    OnPasswordChanged?.Invoke(false, password);
                    return true;
            }
            return null;
        }

        /// <summary>Data type of a VVO parameter, from the transaction table: the DataType of its content (STRUCT if several).</summary>
        public string GetParameterType(bool escapeParameter, short parameterNumber)
        {
            if (transactionTable == "")
                return "";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(transactionTable);
            foreach (XmlElement tra in doc.SelectNodes("//*[@Number='" + parameterNumber + "']"))
            {
                string escape = tra.GetAttribute("Escape");
                if ((escape != "" && escape != "0") != escapeParameter)
                    continue;
                XmlNodeList types = tra.SelectNodes(".//@DataType | .//*[local-name()='DataType']");
                if (types.Count > 1)
                    return "STRUCT";
                if (types.Count == 1)
                    return types[0].InnerText;
            }
            return "";
        }

        #region link to the device

        /// <summary>Runs the action once the link is up (true) or failed (false); connects if needed.</summary>
        private void WhenConnected(Action<bool> action)
        {
            IFdtCommunication c;
            string invokeId;
            bool online;
            lock (sync)
            {
                online = communicationReference != null;
                c = comm;
                if (!online && c != null)
                {
                    whenConnected.Add(action);
                    if (connecting)
                        return;
                    connecting = true;
                }
                invokeId = connectInvokeId = Guid.NewGuid().ToString();
            }
            if (online || c == null)
            {
                action(online);
                return;
            }
            string request = Frame("<ConnectRequest selector=\"address\" address=\"" + Esc(address) + "\"/>");
            if (!c.ConnectRequest(events, invokeId, VvoProtocolId, request))
                Connected(invokeId, null);
        }

        private void Connected(string invokeId, string response)
        {
            List<Action<bool>> actions;
            bool online = false;
            lock (sync)
            {
                if (invokeId != connectInvokeId)
                    return;
                XmlElement answer = response == null ? null : Find(response, "ConnectResponse");
                if (answer != null)
                {
                    communicationReference = answer.GetAttribute("communicationReference");
                    busType = answer.GetAttribute("busType");
                    ReadLength(answer, "DataRequestLen", ref maxDataLenReq);
                    ReadLength(answer, "DataResponseLen", ref maxDataLenResp);
                    int.TryParse(answer.GetAttribute("maxLongFrameDataRequestLen"), out maxDataLenLFReq);
                    int.TryParse(answer.GetAttribute("maxLongFrameDataResponseLen"), out maxDataLenLFResp);
                    int timeout;
                    if (int.TryParse(answer.GetAttribute("ResponseTimeout"), out timeout) && timeout > 0)
                        ResponseTimeout = timeout;
                    online = true;
                }
                connecting = false;
                actions = new List<Action<bool>>(whenConnected);
                whenConnected.Clear();
            }
            if (online)
            {
                OnlineStateReached?.Invoke();
                string serialNumber = Find(response, "ConnectResponse").GetAttribute("serialNumber");
                if (serialNumber != "")
                    OnAnnounceSerialnumber?.Invoke(serialNumber);
            }
            foreach (Action<bool> action in actions)
                action(online);
        }

        private static void ReadLength(XmlElement answer, string name, ref short length)
        {
            short value;
            if (short.TryParse(answer.GetAttribute(name), out value) && value > 0)
                length = value;
        }

        /// <summary>Sends the telegram as a DataExchangeRequest; its answer or failure completes it.</summary>
        internal void Send(Telegram telegram)
        {
            WhenConnected(online =>
            {
                if (!online)
                {
                    telegram.Fail(VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusUnconnected, "no connection to the device", "");
                    return;
                }
                IFdtCommunication c;
                string request;
                lock (sync)
                {
                    c = comm;
                    telegram.InvokeId = Guid.NewGuid().ToString();
                    telegram.SentAt = DateTime.Now;
                    pending[telegram.InvokeId] = telegram;
                    request = Frame("<DataExchangeRequest commandNumber=\"" + telegram.Command + "\" transactionId=\"" + (transactionId++) +
                        "\" address=\"" + Esc(telegram.Address) + "\" communicationReference=\"" + Esc(communicationReference) +
                        "\"><fdt:CommunicationData byteArray=\"" + Hex(telegram.Data) + "\"/></DataExchangeRequest>");
                }
                if (c == null || !c.TransactionRequest(telegram.InvokeId, request))
                {
                    lock (sync) pending.Remove(telegram.InvokeId);
                    telegram.Fail(VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusUnconnected, "transaction request refused", "");
                }
            });
        }

        /// <summary>Sends a telegram again after its response time ran out, or fails it once the retries are used up.</summary>
        internal void CheckTimeout(Telegram telegram)
        {
            lock (sync)
            {
                if (telegram.Done || telegram.InvokeId == null || (DateTime.Now - telegram.SentAt).TotalMilliseconds < telegram.Timeout)
                    return;
                pending.Remove(telegram.InvokeId);
                telegram.InvokeId = null;
            }
            if (telegram.Retries-- > 0)
                Send(telegram);
            else
                telegram.Fail(VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusNoResp, "no response from the device", "");
        }

        internal void Cancel(Telegram telegram)
        {
            lock (sync)
            {
                if (telegram.InvokeId != null)
                    pending.Remove(telegram.InvokeId);
                telegram.Done = true;
            }
        }

        private void TransactionResponse(string invokeId, string response)
        {
            Telegram telegram;
            lock (sync)
            {
                if (!pending.TryGetValue(invokeId, out telegram))
                    return;
                pending.Remove(invokeId);
            }
            XmlElement answer = Find(response, "DataExchangeResponse");
            XmlElement data = Find(response, "CommunicationData");
            XmlElement error = Find(response, "CommunicationError");
            if (answer != null && data != null)
                telegram.Complete(Bytes(data.GetAttribute("byteArray")));
            else if (error != null)
                telegram.Fail(VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusNoResp,
                    error.GetAttribute("communicationError") + " " + error.GetAttribute("descriptor"), error.GetAttribute("tag"));
            else
                telegram.Fail(VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusRespFormat, "response not understood", "");
        }

        private void LinkLost()
        {
            List<Telegram> dropped;
            lock (sync)
            {
                communicationReference = null;
                dropped = new List<Telegram>(pending.Values);
                pending.Clear();
            }
            foreach (Telegram t in dropped)
                t.Fail(VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusUnconnected, "connection aborted", "");
            OfflineStateReached?.Invoke();
        }

        /// <summary>The DTM's side of the link: the frame's answers arrive here.</summary>
        private class Events : IFdtCommunicationEvents
        {
            private readonly cWrapperClass server;

            public Events(cWrapperClass server)
            {
                this.server = server;
            }

            public void OnConnectResponse(string invokeId, string response)
            {
                server.Connected(invokeId, response);
            }

            public void OnTransactionResponse(string invokeId, string response)
            {
                server.TransactionResponse(invokeId, response);
            }

            public void OnDisconnectResponse(string invokeId, string response)
            {
                server.LinkLost();
            }

            public void OnAbort(string communicationReference)
            {
                server.LinkLost();
            }
        }

        #endregion

        #region requests of the DTMs below the DTM's own channels

        private class Child
        {
            public IFdtCommunicationEvents CallBack;
            public string Address;
        }

        /// <summary>A child DTM's connection: its telegrams go over the DTM's link with the child's address in front.</summary>
        public bool ConnectRequest(string channel, IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
        {
            XmlElement request = Find(fieldbusFrame, "ConnectRequest");
            if (request == null)
                return false;
            string childAddress = request.GetAttribute("address");
            WhenConnected(online =>
            {
                if (!online)
                {
                    callBack.OnConnectResponse(invokeId, Frame("<fdt:CommunicationError communicationError=\"noConnection\" descriptor=\"no connection to the device\" tag=\"" + Esc(channel) + "\"/>"));
                    return;
                }
                string reference = Guid.NewGuid().ToString().ToUpper();
                lock (sync) children[reference] = new Child { CallBack = callBack, Address = childAddress };
                callBack.OnConnectResponse(invokeId, Frame("<ConnectResponse communicationReference=\"" + reference + "\" DataRequestLen=\"" + maxDataLenReq +
                    "\" DataResponseLen=\"" + maxDataLenResp + "\" WorkAddress=\"" + Esc(childAddress) + "\" ResponseTimeout=\"" + ResponseTimeout + "\" busType=\"" + Esc(busType) + "\"/>"));
            });
            return true;
        }

        public bool TransactionRequest(string channel, string invokeId, string fieldbusFrame)
        {
            XmlElement request = Find(fieldbusFrame, "DataExchangeRequest");
            XmlElement data = Find(fieldbusFrame, "CommunicationData");
            Child child;
            if (request == null || data == null)
                return false;
            string reference = request.GetAttribute("communicationReference");
            lock (sync)
            {
                if (!children.TryGetValue(reference, out child))
                    return false;
            }
            string subAddress = request.GetAttribute("address");
            Telegram telegram = new Telegram(int.Parse(request.GetAttribute("commandNumber")),
                subAddress == "" ? child.Address : child.Address + "," + subAddress, Bytes(data.GetAttribute("byteArray")), ResponseTimeout, 0);
            telegram.Finished = t =>
            {
                if (t.Status == (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk)
                    child.CallBack.OnTransactionResponse(invokeId, Frame("<DataExchangeResponse commandNumber=\"" + t.Command + "\" transactionId=\"" +
                        Esc(request.GetAttribute("transactionId")) + "\" address=\"" + Esc(subAddress) + "\" communicationReference=\"" + reference +
                        "\" communicationStatus=\"0\"><fdt:CommunicationData byteArray=\"" + Hex(t.Response) + "\"/></DataExchangeResponse>"));
                else
                    child.CallBack.OnTransactionResponse(invokeId, Frame("<fdt:CommunicationError communicationError=\"noConnection\" descriptor=\"" +
                        Esc(t.Error) + "\" tag=\"" + Esc(channel) + "\"/>"));
            };
            Send(telegram);
            return true;
        }

        public bool DisconnectRequest(string channel, string invokeId, string fieldbusFrame)
        {
            XmlElement request = Find(fieldbusFrame, "DisconnectRequest");
            Child child;
            if (request == null)
                return false;
            string reference = request.GetAttribute("communicationReference");
            lock (sync)
            {
                if (!children.TryGetValue(reference, out child))
                    return false;
                children.Remove(reference);
            }
            child.CallBack.OnDisconnectResponse(invokeId, Frame("<DisconnectResponse communicationReference=\"" + reference + "\"/>"));
            return true;
        }

        public void Abort(string channel, string fieldbusFrame)
        {
            XmlElement request = Find(fieldbusFrame, "Abort");
            Child child;
            if (request == null)
                return;
            string reference = request.GetAttribute("communicationReference");
            lock (sync)
            {
                if (!children.TryGetValue(reference, out child))
                    return;
                children.Remove(reference);
            }
            child.CallBack.OnAbort(reference);
        }

        #endregion

        #region scan

        /// <summary>
        /// Tries a connection to each address in turn; the addresses that answered are reported as a scan response
        /// (topics "vvo"/"vvo121", or "hart"/"hart121" on a HART link), with "progress" steps in between.
        /// </summary>
        internal void Scan(List<string> addresses)
        {
            new ScanRun(this, addresses).Next();
        }

        private class ScanRun : IFdtCommunicationEvents
        {
            private readonly cWrapperClass server;
            private readonly List<string> addresses;
            private readonly List<string> found = new List<string>();
            private int index = -1;

            public ScanRun(cWrapperClass server, List<string> addresses)
            {
                this.server = server;
                this.addresses = addresses;
            }

            public void Next()
            {
                index++;
                IFdtCommunication c = server.comm;
                if (index < addresses.Count && c != null)
                {
                    if (index > 0)
                        server.OnScanResponse?.Invoke("progress", (100 / addresses.Count).ToString());
                    string request = Frame("<ConnectRequest selector=\"address\" address=\"" + Esc(addresses[index]) + "\"/>");
                    if (!c.ConnectRequest(this, "scan:" + index, VvoProtocolId, request))
                        Next();
                    return;
                }
                StringBuilder xml = new StringBuilder("<FDT xmlns:fdt=\"" + FdtNs + "\" xmlns:DevScanId=\"" + ScanNs + "\" xmlns:vvoident=\"" + VvoIdentNs + "\"><DevScanId:ScanIdentifications>");
                foreach (string address in found)
                    xml.Append("<DevScanId:ScanIdentification><DevScanId:IdAddress vvoident:address=\"" + Esc(address) + "\"/></DevScanId:ScanIdentification>");
                xml.Append("</DevScanId:ScanIdentifications></FDT>");
                string topic = server.busType.ToUpper() == "HART" ? "hart" : "vvo";
                server.OnScanResponse?.Invoke(topic, xml.ToString());
                server.OnScanResponse?.Invoke(topic + "121", xml.ToString());
            }

            public void OnConnectResponse(string invokeId, string response)
            {
                XmlElement answer = Find(response, "ConnectResponse");
                if (answer != null)
                {
                    found.Add(addresses[index]);
                    server.comm?.DisconnectRequest(invokeId, Frame("<DisconnectRequest communicationReference=\"" + Esc(answer.GetAttribute("communicationReference")) + "\"/>"));
                }
                else
                    Next();
            }

            public void OnDisconnectResponse(string invokeId, string response)
            {
                Next();
            }

            public void OnTransactionResponse(string invokeId, string response)
            {
            }

            public void OnAbort(string communicationReference)
            {
                Next();
            }
        }

        #endregion

        #region xml and hex

        internal static string Frame(string body)
        {
            return "<?xml version=\"1.0\"?><FDT xmlns=\"" + VvoNs + "\" xmlns:fdt=\"" + FdtNs + "\">" + body + "</FDT>";
        }

        internal static XmlElement Find(string xml, string localName)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException)
            {
                return null;
            }
            return doc.SelectSingleNode("//*[local-name()='" + localName + "']") as XmlElement;
        }

        internal static string Esc(string value)
        {
            return SecurityElement.Escape(value ?? "");
        }

        internal static string Hex(byte[] bytes)
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in bytes ?? new byte[0])
                hex.Append(b.ToString("X2"));
            return hex.ToString();
        }

        internal static byte[] Bytes(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            return bytes;
        }

        #endregion
    }

    /// <summary>One request telegram on the link: command, sub-address and data; the device's answer data or the failure.</summary>
    internal class Telegram
    {
        public readonly int Command;
        public readonly string Address;
        public readonly byte[] Data;
        public readonly int Timeout;
        public int Retries;
        public string InvokeId;
        public DateTime SentAt;
        public volatile bool Done;
        public int Status = (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusBusy;
        public byte[] Response;
        public string Error = "";
        public string ErrorTag = "";
        public Action<Telegram> Finished;

        public Telegram(int command, string address, byte[] data, int timeout, int retries)
        {
            Command = command;
            Address = address;
            Data = data;
            Timeout = timeout;
            Retries = retries;
        }

        public void Complete(byte[] response)
        {
            Response = response;
            Status = (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk;
            // the answer is read before the telegram counts as done, so a poll never sees it half read
            Finished?.Invoke(this);
            Done = true;
        }

        public void Fail(VvoCommWrapperDefines.VvoCommCommStatusDefines status, string error, string tag)
        {
            Status = (int)status;
            Error = error;
            ErrorTag = tag;
            Finished?.Invoke(this);
            Done = true;
        }
    }
}
