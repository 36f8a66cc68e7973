// Stands in for the DalroNix COM server's own classes, which DalroNix/src/Interop.DalroNix.cs imports from that
// server: the server connection point a DTM opens under a connection id (ServerConnectionPointClass) and the client
// connection point of the program it starts (ClientConnectionPointClass), each a connection point container with the
// one connection point of its source interface; the server's table of connection ids and the linking of a client to
// its server, in this process or, through ConnectionPointLink, in another. The members of their COM interfaces are in
// 032's Interop.DalroNix.cs: stubs/Stubs.csproj compiles 032's files with this one, as a class's parts build in one
// assembly.
#pragma warning disable 1591

namespace DalroNix
{
    /// <summary>
    /// The connection point of one source interface: it keeps the advised sinks by cookie, in the
    /// order they were advised.
    /// </summary>
    internal sealed class ConnectionPoint : System.Runtime.InteropServices.ComTypes.IConnectionPoint
    {
        /// <summary>
        /// HRESULT CONNECT_E_NOCONNECTION: the container has no connection point for the interface.
        /// </summary>
        internal const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);

        private readonly System.Guid iid;
        private readonly System.Runtime.InteropServices.ComTypes.IConnectionPointContainer container;
        private readonly System.Collections.Generic.SortedDictionary<int, object> sinks = new System.Collections.Generic.SortedDictionary<int, object>();
        private int lastCookie;

        internal ConnectionPoint(System.Type sourceInterface, System.Runtime.InteropServices.ComTypes.IConnectionPointContainer container)
        {
            this.iid = sourceInterface.GUID;
            this.container = container;
        }

        internal System.Guid Iid
        {
            get { return this.iid; }
        }

        /// <summary>
        /// A copy of the advised sinks, so a handler may advise or unadvise while an event is raised.
        /// </summary>
        internal object[] Sinks
        {
            get
            {
                lock (this.sinks)
                {
                    object[] result = new object[this.sinks.Count];
                    this.sinks.Values.CopyTo(result, 0);
                    return result;
                }
            }
        }

        public void GetConnectionInterface(out System.Guid pIID)
        {
            pIID = this.iid;
        }

        public void GetConnectionPointContainer(out System.Runtime.InteropServices.ComTypes.IConnectionPointContainer ppCPC)
        {
            ppCPC = this.container;
        }

        /// <summary>
        /// Cookies start at 1 and are never reused, so 0 always means not advised.
        /// </summary>
        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (this.sinks)
            {
                pdwCookie = ++this.lastCookie;
                this.sinks.Add(pdwCookie, pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (this.sinks)
            {
                this.sinks.Remove(dwCookie);
            }
        }

        /// <summary>
        /// Enumerating the connections is not offered (E_NOTIMPL, which COM allows here).
        /// </summary>
        public void EnumConnections(out System.Runtime.InteropServices.ComTypes.IEnumConnections ppEnum)
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// A connection point container with the one connection point of its source interface.
    /// </summary>
    public abstract class ConnectionPointContainer : System.Runtime.InteropServices.ComTypes.IConnectionPointContainer
    {
        internal readonly DalroNix.ConnectionPoint connectionPoint;

        internal ConnectionPointContainer(System.Type sourceInterface)
        {
            this.connectionPoint = new DalroNix.ConnectionPoint(sourceInterface, this);
        }

        /// <summary>
        /// Enumerating the connection points is not offered (E_NOTIMPL).
        /// </summary>
        public void EnumConnectionPoints(out System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints ppEnum)
        {
            throw new System.NotImplementedException();
        }

        public void FindConnectionPoint(ref System.Guid riid, out System.Runtime.InteropServices.ComTypes.IConnectionPoint ppCP)
        {
            if (riid != this.connectionPoint.Iid)
                throw new System.Runtime.InteropServices.COMException("No connection point for this interface.", DalroNix.ConnectionPoint.CONNECT_E_NOCONNECTION);
            ppCP = this.connectionPoint;
        }
    }

    public partial class ClientConnectionPointClass : DalroNix.ConnectionPointContainer
    {
        private readonly DalroNix.__ClientConnectionPoint_EventProvider eventProvider;

        /// <summary>
        /// Links to a server connection point of another process: its id starts with the address the
        /// server's process takes links on ("address/id"). Its calls come as messages to this client's
        /// subscribers; the requests and the closing go back to it.
        /// </summary>
        private bool ConnectToOtherProcess(ref string connId)
        {
            int slash = (connId ?? "").IndexOf('/');
            if (slash < 0)
                return false;
            DalroNix.ClientConnectionPointClass client = this;
            string info;
            DalroNix.ConnectionPointLink link = DalroNix.ConnectionPointLink.Connect(connId.Substring(0, slash), connId, (kind, text) => client.Raise(kind, text), out info);
            if (link == null)
                return false;
            int cookie;
            this.connectionPoint.Advise(new DalroNix.LinkedSink(link, false), out cookie);
            connId = info;
            return true;
        }

        /// <summary>
        /// A message from the other process, raised to this client's subscribers.
        /// </summary>
        internal void Raise(string kind, string text)
        {
            bool flag = text == "1";
            foreach (DalroNix.__ClientConnectionPoint sink in this.connectionPoint.Sinks)
            {
                switch (kind)
                {
                    case "request": sink.internalOnTransactionRequest(ref text); break;
                    case "closed": sink.internalOnApplicationClosed(ref flag); break;
                    case "response": sink.OnTransactionResponse(ref text); break;
                    case "state": sink.OnConnectionStateChanged(ref flag); break;
                    case "close": sink.CloseAppllicationRequest(); break;
                    case "activate": sink.ActivateApplicationRequest(); break;
                }
            }
        }

        public ClientConnectionPointClass()
            : base(typeof(DalroNix.__ClientConnectionPoint))
        {
            this.eventProvider = new DalroNix.__ClientConnectionPoint_EventProvider(this);
        }

        public event DalroNix.__ClientConnectionPoint_internalOnApplicationClosedEventHandler internalOnApplicationClosed
        {
            add { this.eventProvider.add_internalOnApplicationClosed(value); }
            remove { this.eventProvider.remove_internalOnApplicationClosed(value); }
        }

        public event DalroNix.__ClientConnectionPoint_CloseAppllicationRequestEventHandler CloseAppllicationRequest
        {
            add { this.eventProvider.add_CloseAppllicationRequest(value); }
            remove { this.eventProvider.remove_CloseAppllicationRequest(value); }
        }

        public event DalroNix.__ClientConnectionPoint_ActivateApplicationRequestEventHandler ActivateApplicationRequest
        {
            add { this.eventProvider.add_ActivateApplicationRequest(value); }
            remove { this.eventProvider.remove_ActivateApplicationRequest(value); }
        }

        public event DalroNix.__ClientConnectionPoint_internalOnTransactionRequestEventHandler internalOnTransactionRequest
        {
            add { this.eventProvider.add_internalOnTransactionRequest(value); }
            remove { this.eventProvider.remove_internalOnTransactionRequest(value); }
        }

        public event DalroNix.__ClientConnectionPoint_OnTransactionResponseEventHandler OnTransactionResponse
        {
            add { this.eventProvider.add_OnTransactionResponse(value); }
            remove { this.eventProvider.remove_OnTransactionResponse(value); }
        }

        public event DalroNix.__ClientConnectionPoint_OnConnectionStateChangedEventHandler OnConnectionStateChanged
        {
            add { this.eventProvider.add_OnConnectionStateChanged(value); }
            remove { this.eventProvider.remove_OnConnectionStateChanged(value); }
        }
    }

    /// <summary>
    /// Servers are found by their connection id within this process.
    /// </summary>
    public partial class ServerConnectionPointClass : DalroNix.ConnectionPointContainer
    {
        private static readonly System.Collections.Generic.Dictionary<string, DalroNix.ServerConnectionPointClass> servers = new System.Collections.Generic.Dictionary<string, DalroNix.ServerConnectionPointClass>();

        private readonly DalroNix.__ServerConnectionPoint_EventProvider eventProvider;
        private string connId = "";
        private string serverInfoXml = "";
        private DalroNix.ClientConnectionPointClass client;

        public ServerConnectionPointClass()
            : base(typeof(DalroNix.__ServerConnectionPoint))
        {
            this.eventProvider = new DalroNix.__ServerConnectionPoint_EventProvider(this);
        }

        public event DalroNix.__ServerConnectionPoint_OnTransactionRequestEventHandler OnTransactionRequest
        {
            add { this.eventProvider.add_OnTransactionRequest(value); }
            remove { this.eventProvider.remove_OnTransactionRequest(value); }
        }

        public event DalroNix.__ServerConnectionPoint_OnApplicationClosedEventHandler OnApplicationClosed
        {
            add { this.eventProvider.add_OnApplicationClosed(value); }
            remove { this.eventProvider.remove_OnApplicationClosed(value); }
        }

        /// <summary>
        /// The sinks of the linked client; none while no client is linked.
        /// </summary>
        private object[] ClientSinks
        {
            get { return this.client == null ? new object[0] : this.client.connectionPoint.Sinks; }
        }

        /// <summary>
        /// A client of another process links to the server of connId: a client here stands for it,
        /// whose sink passes this server's calls on to that process.
        /// </summary>
        private static string LinkOtherProcess(string connId, DalroNix.ConnectionPointLink link)
        {
            DalroNix.ServerConnectionPointClass server = Find(connId);
            if (server == null)
                return null;
            DalroNix.ClientConnectionPointClass client = new DalroNix.ClientConnectionPointClass();
            int cookie;
            client.connectionPoint.Advise(new DalroNix.LinkedSink(link, true), out cookie);
            link.Received += client.Raise;
            return server.Connect(client);
        }

        internal static DalroNix.ServerConnectionPointClass Find(string connId)
        {
            DalroNix.ServerConnectionPointClass server;
            lock (servers)
            {
                servers.TryGetValue(connId ?? "", out server);
            }
            return server;
        }

        /// <summary>
        /// Links the client: its requests and its closing come to this server's subscribers.
        /// Returns the server info XML given to Init.
        /// </summary>
        internal string Connect(DalroNix.ClientConnectionPointClass client)
        {
            this.Disconnect();
            this.client = client;
            client.internalOnTransactionRequest += this.client_internalOnTransactionRequest;
            client.internalOnApplicationClosed += this.client_internalOnApplicationClosed;
            return this.serverInfoXml;
        }

        private void Disconnect()
        {
            if (this.client != null)
            {
                this.client.internalOnTransactionRequest -= this.client_internalOnTransactionRequest;
                this.client.internalOnApplicationClosed -= this.client_internalOnApplicationClosed;
                this.client = null;
            }
        }

        private void client_internalOnTransactionRequest(ref string data)
        {
            foreach (DalroNix.__ServerConnectionPoint sink in this.connectionPoint.Sinks)
                sink.OnTransactionRequest(ref data);
        }

        private void client_internalOnApplicationClosed(ref bool dataChanged)
        {
            foreach (DalroNix.__ServerConnectionPoint sink in this.connectionPoint.Sinks)
                sink.OnApplicationClosed(ref dataChanged);
        }
    }

    /// <summary>
    /// Passes a client's events on to the other process: on the server's side those of the server
    /// (response, connection state, close, activate), on the client's side those of the client
    /// (request, closed).
    /// </summary>
    internal sealed class LinkedSink : DalroNix.__ClientConnectionPoint
    {
        private readonly DalroNix.ConnectionPointLink link;
        private readonly bool serverSide;

        internal LinkedSink(DalroNix.ConnectionPointLink link, bool serverSide)
        {
            this.link = link;
            this.serverSide = serverSide;
        }

        public void internalOnApplicationClosed(ref bool dataChanged)
        {
            if (!this.serverSide) this.link.Send("closed", dataChanged ? "1" : "0");
        }

        public void internalOnTransactionRequest(ref string data)
        {
            if (!this.serverSide) this.link.Send("request", data);
        }

        public void CloseAppllicationRequest()
        {
            if (this.serverSide) this.link.Send("close", "");
        }

        public void ActivateApplicationRequest()
        {
            if (this.serverSide) this.link.Send("activate", "");
        }

        public void OnTransactionResponse(ref string data)
        {
            if (this.serverSide) this.link.Send("response", data);
        }

        public void OnConnectionStateChanged(ref bool connected)
        {
            if (this.serverSide) this.link.Send("state", connected ? "1" : "0");
        }
    }
}
