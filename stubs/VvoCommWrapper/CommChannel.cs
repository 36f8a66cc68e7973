// Stands in for the native comm server's channel objects (VvoCommWrapper): the FDT channels it hands to the frame,
// their __CommChannel event interface (the sink in VvoCommWrapper/src/__CommChannel_SinkHelper.cs forwards to these
// delegates), and the interfaces the DPV1 comm class of 026 implements.
using System.Collections.Generic;
using System.Xml;
using Jigfdt.Fdt100;

namespace VvoCommWrapper
{
    public delegate void __CommChannel_OnGetChannelParametersEventHandler(string id, string parameterPath, string protocolId, ref string xml);
    public delegate void __CommChannel_OnSetChannelParametersEventHandler(string id, string parameterPath, string protocolId, string xml, ref bool success);
    public delegate void __CommChannel_OnGetChannelPathEventHandler(string id, ref string channelPath);
    public delegate void __CommChannel_OnConnectRequestEventHandler(string id, IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame, ref bool success);
    public delegate void __CommChannel_OnDisconnectRequestEventHandler(string id, string invokeId, string fieldbusFrame, ref bool success);
    public delegate void __CommChannel_OnAbortEventHandler(string id, string fieldbusFrame);
    public delegate void __CommChannel_OnGetSupportedProtocolsEventHandler(string id, ref string xml);
    public delegate void __CommChannel_OnTransactionRequestEventHandler(string id, string invokeId, string fieldbusFrame, ref bool success);
    public delegate void __CommChannel_OnAddChildEventHandler(string id, string childSystemTag);
    public delegate void __CommChannel_OnRemoveChildEventHandler(string id, string childSystemTag);
    public delegate void __CommChannel_OnScanRequestEventHandler(string id, string invokeId, string request, ref bool success);
    public delegate void __CommChannel_OnScanCancelEventHandler(string id, string invokeId, ref bool success);
    public delegate void __CommChannel_OnValidateAddChildEventHandler(string id, string childSystemTag, ref bool success);
    public delegate void __CommChannel_OnValidateRemoveChildEventHandler(string id, string childSystemTag, ref bool success);
    public delegate void __CommChannel_OnSetChildresAddressesEventHandler(string id, string dtmDeviceList, ref string result);

    /// <summary>The source interface of a channel: what it asks its owner when the frame calls it.</summary>
    public interface __CommChannel
    {
        void OnGetChannelParameters(string a, string b, string c, ref string d);
        void OnSetChannelParameters(string a, string b, string c, string d, ref bool e);
        void OnGetChannelPath(string a, ref string b);
        void OnConnectRequest(string a, IFdtCommunicationEvents b, string c, string d, string e, ref bool f);
        void OnDisconnectRequest(string a, string b, string c, ref bool d);
        void OnAbort(string a, string b);
        void OnGetSupportedProtocols(string a, ref string b);
        void OnTransactionRequest(string a, string b, string c, ref bool d);
        void OnAddChild(string a, string b);
        void OnRemoveChild(string a, string b);
        void OnScanRequest(string a, string b, string c, ref bool d);
        void OnScanCancel(string a, string b, ref bool c);
        void OnValidateAddChild(string a, string b, ref bool c);
        void OnValidateRemoveChild(string a, string b, ref bool c);
        void OnSetChildresAddresses(string a, string b, ref string c);
    }

    /// <summary>Raw and API interfaces of the DPV1 comm class; nothing in the suite calls through them.</summary>
    public interface IDpV1CommRaw
    {
    }

    public interface IDpV1CommApi
    {
    }

    /// <summary>
    /// A channel the DTM hands to the frame (IFdtChannel): each call is put to the channel's owner through the
    /// __CommChannel sink, with the channel id in front.
    /// </summary>
    public class ProcessChannelClass : IFdtChannel
    {
        internal readonly __CommChannel_SinkHelper sink = new __CommChannel_SinkHelper();

        public string Id = "";

        public event __CommChannel_OnGetChannelParametersEventHandler OnGetChannelParameters
        {
            add { sink.m_OnGetChannelParametersDelegate += value; }
            remove { sink.m_OnGetChannelParametersDelegate -= value; }
        }

        public event __CommChannel_OnSetChannelParametersEventHandler OnSetChannelParameters
        {
            add { sink.m_OnSetChannelParametersDelegate += value; }
            remove { sink.m_OnSetChannelParametersDelegate -= value; }
        }

        public event __CommChannel_OnGetChannelPathEventHandler OnGetChannelPath
        {
            add { sink.m_OnGetChannelPathDelegate += value; }
            remove { sink.m_OnGetChannelPathDelegate -= value; }
        }

        public string GetChannelParameters(string parameterPath, string protocolId)
        {
            string xml = "";
            sink.OnGetChannelParameters(Id, parameterPath, protocolId, ref xml);
            return xml;
        }

        public bool SetChannelParameters(string parameterPath, string protocolId, string xmlDocument)
        {
            bool success = false;
            sink.OnSetChannelParameters(Id, parameterPath, protocolId, xmlDocument, ref success);
            return success;
        }

        public string GetChannelPath()
        {
            string path = "";
            sink.OnGetChannelPath(Id, ref path);
            return path;
        }
    }

    /// <summary>
    /// A communication channel: the devices below it are scanned through the comm server's link; the frame's
    /// connect, transaction and disconnect calls (those of IFdtCommunication, which the frame hands a child DTM) and
    /// its scan requests (IFdtChannelScan) are put to the channel's owner.
    /// </summary>
    public class CommChannelClass : ProcessChannelClass, IFdtCommunication, IFdtChannelScan
    {
        private cWrapperClass server;

        public event __CommChannel_OnConnectRequestEventHandler OnConnectRequest
        {
            add { sink.m_OnConnectRequestDelegate += value; }
            remove { sink.m_OnConnectRequestDelegate -= value; }
        }

        public event __CommChannel_OnDisconnectRequestEventHandler OnDisconnectRequest
        {
            add { sink.m_OnDisconnectRequestDelegate += value; }
            remove { sink.m_OnDisconnectRequestDelegate -= value; }
        }

        public event __CommChannel_OnTransactionRequestEventHandler OnTransactionRequest
        {
            add { sink.m_OnTransactionRequestDelegate += value; }
            remove { sink.m_OnTransactionRequestDelegate -= value; }
        }

        public bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
        {
            bool success = false;
            sink.OnConnectRequest(Id, callBack, invokeId, protocolId, fieldbusFrame, ref success);
            return success;
        }

        public bool DisconnectRequest(string invokeId, string fieldbusFrame)
        {
            bool success = false;
            sink.OnDisconnectRequest(Id, invokeId, fieldbusFrame, ref success);
            return success;
        }

        public bool TransactionRequest(string invokeId, string fieldbusFrame)
        {
            bool success = false;
            sink.OnTransactionRequest(Id, invokeId, fieldbusFrame, ref success);
            return success;
        }

        public event __CommChannel_OnScanRequestEventHandler OnScanRequest
        {
            add { sink.m_OnScanRequestDelegate += value; }
            remove { sink.m_OnScanRequestDelegate -= value; }
        }

        public bool ScanRequest(string invokeId, string request)
        {
            bool success = false;
            sink.OnScanRequest(Id, invokeId, request, ref success);
            return success;
        }

        public bool CancelAction(string invokeId)
        {
            bool success = false;
            sink.OnScanCancel(Id, invokeId, ref success);
            return success;
        }

        public void Abort(string fieldbusFrame)
        {
            sink.OnAbort(Id, fieldbusFrame);
        }

        public string GetSupportedProtocols()
        {
            string xml = "";
            sink.OnGetSupportedProtocols(Id, ref xml);
            return xml;
        }

        // the channel carries no sequences of transactions
        public bool SequenceBegin(string fieldbusFrame) { return false; }
        public bool SequenceEnd(string fieldbusFrame) { return false; }
        public bool SequenceStart(string fieldbusFrame) { return false; }


        /// <summary>Addresses of the devices taken over from scan responses.</summary>
        public readonly List<string> Children = new List<string>();

        public void initScan(cWrapperClass commServer)
        {
            server = commServer;
        }

        /// <summary>Range as "from-to" or a comma list; the result comes as the server's OnScanResponse.</summary>
        public void StartScan(string addressRange)
        {
            List<string> addresses = new List<string>();
            foreach (string part in addressRange.Split(','))
            {
                string[] fromTo = part.Split('-');
                int from, to;
                if (fromTo.Length == 2 && int.TryParse(fromTo[0], out from) && int.TryParse(fromTo[1], out to))
                {
                    for (int a = from; a <= to; a++)
                        addresses.Add(a.ToString());
                }
                else if (part.Trim() != "")
                    addresses.Add(part.Trim());
            }
            server.Scan(addresses);
        }

        /// <summary>Takes the addresses of a scan response (vvoident:address of each IdAddress) as children.</summary>
        public void EvalScanResponseAddChildren(string scanResponse)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(scanResponse);
            foreach (XmlElement idAddress in doc.SelectNodes("//*[local-name()='IdAddress']"))
            {
                string address = idAddress.GetAttribute("address", cWrapperClass.VvoIdentNs);
                if (!Children.Contains(address))
                    Children.Add(address);
            }
        }
    }
}
