#pragma warning disable 1591, 0465

namespace DalroNix
{
    /// <summary>
    /// Source interface of the client side: the events the client raises to its subscribers. The
    /// two internal events are taken by the linked server, the others by the program using the
    /// client.
    /// </summary>
    [System.Runtime.InteropServices.Guid("E8539C56-9ABE-499B-BD1A-9AE268BDBBA6")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public interface __ClientConnectionPoint
    {
        /// <summary>
        /// Because dataChanged is passed by reference, a handler can change it, and the raiser
        /// reads the changed value back after the call.
        /// </summary>
        void internalOnApplicationClosed(ref bool dataChanged);

        /// <summary>
        /// The name is spelled this way in the delegate, the .NET event and the provider accessor
        /// as well, so renaming it in one place breaks the link to the others.
        /// </summary>
        void CloseAppllicationRequest();

        void ActivateApplicationRequest();

        /// <summary>
        /// As with the other string events, data is passed by reference, so a handler can replace
        /// the text the raiser gets back.
        /// </summary>
        void internalOnTransactionRequest(ref string data);

        void OnTransactionResponse(ref string data);

        /// <summary>
        /// connected carries the new state; since it is ref, a handler can also overwrite it.
        /// </summary>
        void OnConnectionStateChanged(ref bool connected);
    }

    /// <summary>
    /// Source interface of the server side: the events the server raises to its subscribers.
    /// </summary>
    [System.Runtime.InteropServices.Guid("663BDE37-034F-497A-BFF9-F7E1022B8BCE")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public interface __ServerConnectionPoint
    {
        /// <summary>
        /// Adding a member here also needs a delegate with the same signature, an event in
        /// __ServerConnectionPoint_Event, and an explicit accessor in the provider.
        /// </summary>
        void OnTransactionRequest(ref string data);

        void OnApplicationClosed(ref bool dataChanged);
    }

    /// <summary>
    /// Each delegate copies the signature of its source interface member, including ref, so a
    /// handler is called with exactly the arguments the COM event carries.
    /// </summary>
    public delegate void __ClientConnectionPoint_internalOnApplicationClosedEventHandler(ref bool dataChanged);

    public delegate void __ClientConnectionPoint_CloseAppllicationRequestEventHandler();

    public delegate void __ClientConnectionPoint_ActivateApplicationRequestEventHandler();

    public delegate void __ClientConnectionPoint_internalOnTransactionRequestEventHandler(ref string data);

    public delegate void __ClientConnectionPoint_OnTransactionResponseEventHandler(ref string data);

    public delegate void __ClientConnectionPoint_OnConnectionStateChangedEventHandler(ref bool connected);

    public delegate void __ServerConnectionPoint_OnTransactionRequestEventHandler(ref string data);

    public delegate void __ServerConnectionPoint_OnApplicationClosedEventHandler(ref bool dataChanged);

    /// <summary>
    /// The client's events as .NET events; the event provider does the subscribing.
    /// </summary>
    [System.Runtime.InteropServices.ComEventInterface(typeof(DalroNix.__ClientConnectionPoint), typeof(DalroNix.__ClientConnectionPoint_EventProvider))]
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface __ClientConnectionPoint_Event
    {
        /// <summary>
        /// ComVisible(false) keeps this interface out of COM, so only .NET code subscribes through
        /// it, using the delegate types declared above.
        /// </summary>
        event DalroNix.__ClientConnectionPoint_internalOnApplicationClosedEventHandler internalOnApplicationClosed;

        event DalroNix.__ClientConnectionPoint_CloseAppllicationRequestEventHandler CloseAppllicationRequest;

        event DalroNix.__ClientConnectionPoint_ActivateApplicationRequestEventHandler ActivateApplicationRequest;

        event DalroNix.__ClientConnectionPoint_internalOnTransactionRequestEventHandler internalOnTransactionRequest;

        event DalroNix.__ClientConnectionPoint_OnTransactionResponseEventHandler OnTransactionResponse;

        event DalroNix.__ClientConnectionPoint_OnConnectionStateChangedEventHandler OnConnectionStateChanged;
    }

    /// <summary>
    /// The server's events as .NET events; the event provider does the subscribing.
    /// </summary>
    [System.Runtime.InteropServices.ComEventInterface(typeof(DalroNix.__ServerConnectionPoint), typeof(DalroNix.__ServerConnectionPoint_EventProvider))]
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface __ServerConnectionPoint_Event
    {
        event DalroNix.__ServerConnectionPoint_OnTransactionRequestEventHandler OnTransactionRequest;

        event DalroNix.__ServerConnectionPoint_OnApplicationClosedEventHandler OnApplicationClosed;
    }

    /// <summary>
    /// The client class's interface: its methods and its events.
    /// </summary>
    [System.Runtime.InteropServices.Guid("6735AEE1-A0A0-46C7-A1F1-942F50C30940")]
    public interface ClientConnectionPoint : DalroNix._ClientConnectionPoint, DalroNix.__ClientConnectionPoint_Event
    {
    }

    /// <summary>
    /// The server class's interface: its methods and its events.
    /// </summary>
    [System.Runtime.InteropServices.Guid("AF20ED5E-8F3A-49FF-996E-BCADEAA45B58")]
    public interface ServerConnectionPoint : DalroNix._ServerConnectionPoint, DalroNix.__ServerConnectionPoint_Event
    {
    }

    internal sealed partial class __ClientConnectionPoint_EventProvider
    {
        /// <summary>
        /// Explicit implementation means the event can be reached only through a
        /// __ClientConnectionPoint_Event reference, such as ClientConnectionPoint. Each accessor
        /// only forwards the delegate to the matching add_ or remove_ method.
        /// </summary>
        event DalroNix.__ClientConnectionPoint_internalOnApplicationClosedEventHandler DalroNix.__ClientConnectionPoint_Event.internalOnApplicationClosed
        {
            add { this.add_internalOnApplicationClosed(value); }
            remove { this.remove_internalOnApplicationClosed(value); }
        }

        event DalroNix.__ClientConnectionPoint_CloseAppllicationRequestEventHandler DalroNix.__ClientConnectionPoint_Event.CloseAppllicationRequest
        {
            add { this.add_CloseAppllicationRequest(value); }
            remove { this.remove_CloseAppllicationRequest(value); }
        }

        event DalroNix.__ClientConnectionPoint_ActivateApplicationRequestEventHandler DalroNix.__ClientConnectionPoint_Event.ActivateApplicationRequest
        {
            add { this.add_ActivateApplicationRequest(value); }
            remove { this.remove_ActivateApplicationRequest(value); }
        }

        event DalroNix.__ClientConnectionPoint_internalOnTransactionRequestEventHandler DalroNix.__ClientConnectionPoint_Event.internalOnTransactionRequest
        {
            add { this.add_internalOnTransactionRequest(value); }
            remove { this.remove_internalOnTransactionRequest(value); }
        }

        event DalroNix.__ClientConnectionPoint_OnTransactionResponseEventHandler DalroNix.__ClientConnectionPoint_Event.OnTransactionResponse
        {
            add { this.add_OnTransactionResponse(value); }
            remove { this.remove_OnTransactionResponse(value); }
        }

        event DalroNix.__ClientConnectionPoint_OnConnectionStateChangedEventHandler DalroNix.__ClientConnectionPoint_Event.OnConnectionStateChanged
        {
            add { this.add_OnConnectionStateChanged(value); }
            remove { this.remove_OnConnectionStateChanged(value); }
        }

        /// <summary>
        /// The cleanup Dispose runs: every helper still subscribed is unadvised and the connection
        /// point is dropped.
        /// </summary>
        private void Finalize()
        {
            // The lock keeps two cleanup calls from interleaving. The second call finds
            // m_ConnectionPoint null and does nothing, so running the cleanup again has no effect.
            lock (this)
            {
                if (this.m_ConnectionPoint != null)
                {
                    // m_dwCookie identifies one subscription, and Unadvise with it stops the
                    // connection point from calling that helper. If an Unadvise throws, the loop
                    // stops and the two fields below are not cleared.
                    foreach (DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper in this.m_aEventSinkHelpers)
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    // Setting both fields to null only after every helper has been unadvised is
                    // what turns later calls into no-ops.
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
        }
    }

    internal sealed partial class __ServerConnectionPoint_EventProvider
    {
        event DalroNix.__ServerConnectionPoint_OnTransactionRequestEventHandler DalroNix.__ServerConnectionPoint_Event.OnTransactionRequest
        {
            add { this.add_OnTransactionRequest(value); }
            remove { this.remove_OnTransactionRequest(value); }
        }

        event DalroNix.__ServerConnectionPoint_OnApplicationClosedEventHandler DalroNix.__ServerConnectionPoint_Event.OnApplicationClosed
        {
            add { this.add_OnApplicationClosed(value); }
            remove { this.remove_OnApplicationClosed(value); }
        }

        /// <summary>
        /// The cleanup Dispose runs: every helper still subscribed is unadvised and the connection
        /// point is dropped.
        /// </summary>
        private void Finalize()
        {
            // This is the same cleanup as in the client provider, applied to the server's sink
            // helpers.
            lock (this)
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (DalroNix.__ServerConnectionPoint_SinkHelper sinkHelper in this.m_aEventSinkHelpers)
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
        }
    }
}
