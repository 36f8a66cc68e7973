/*
 * Links a client COM object to a server COM object by connection id and turns their COM
 * connection-point callouts into .NET delegate calls. The server's Init stores it in the shared
 * servers map under an id. The client's Init looks that id up and links to the server, and
 * otherwise hands the id to ConnectToOtherProcess. After that, the server's methods raise events
 * on the client's sinks, and the client's own methods raise events on its own sinks. Each event
 * provider attaches a .NET handler by advising a new sink helper on a connection point that it
 * fetches from the container on the first add. The provider drops that connection point when its
 * last helper is removed. Disabling warning 1591 stops the compiler from reporting missing XML
 * comments on the many public members here.
 */
#pragma warning disable 1591

namespace DalroNix
{
    /// <summary>
    /// Sink helper that is handed to the COM connection point as the receiver of
    /// __ClientConnectionPoint calls. Each method forwards to its own stored delegate, or returns
    /// at once while that delegate is null. ClassInterface None stops a class interface from being
    /// generated, so COM sees only the event interface. FHidden keeps the type out of type-library
    /// browsers.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class __ClientConnectionPoint_SinkHelper : DalroNix.__ClientConnectionPoint
    {
        
        /// <summary>
        /// A helper made by the provider's add_ methods has at most one of these six delegates set:
        /// the one for the event whose add_ created it. The other five stay null, so a callout
        /// reaches every advised helper but runs a handler only on the matching one.
        /// </summary>
        public DalroNix.__ClientConnectionPoint_internalOnApplicationClosedEventHandler m_internalOnApplicationClosedDelegate;
        
        public DalroNix.__ClientConnectionPoint_CloseAppllicationRequestEventHandler m_CloseAppllicationRequestDelegate;
        
        public DalroNix.__ClientConnectionPoint_ActivateApplicationRequestEventHandler m_ActivateApplicationRequestDelegate;
        
        public DalroNix.__ClientConnectionPoint_internalOnTransactionRequestEventHandler m_internalOnTransactionRequestDelegate;
        
        public DalroNix.__ClientConnectionPoint_OnTransactionResponseEventHandler m_OnTransactionResponseDelegate;
        
        public DalroNix.__ClientConnectionPoint_OnConnectionStateChangedEventHandler m_OnConnectionStateChangedDelegate;
        
        /// <summary>
        /// Holds the cookie that IConnectionPoint.Advise returned for this helper. The provider
        /// passes it back to Unadvise when the handler is removed. It stays 0 until Advise has run.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// The flag is passed by ref, so a handler may change it and the changed value flows back
        /// to whoever raised the event.
        /// </summary>
        public void internalOnApplicationClosed(ref bool a)
        {
            if ((this.m_internalOnApplicationClosedDelegate != null))
            {
                this.m_internalOnApplicationClosedDelegate(ref a);
            }
        }
        
        public void CloseAppllicationRequest()
        {
            if ((this.m_CloseAppllicationRequestDelegate != null))
            {
                this.m_CloseAppllicationRequestDelegate();
            }
        }
        
        public void ActivateApplicationRequest()
        {
            if ((this.m_ActivateApplicationRequestDelegate != null))
            {
                this.m_ActivateApplicationRequestDelegate();
            }
        }
        
        /// <summary>
        /// The string is passed by ref, so whatever the handler assigns replaces the caller's
        /// string once the call returns.
        /// </summary>
        public void internalOnTransactionRequest(ref string a)
        {
            if ((this.m_internalOnTransactionRequestDelegate != null))
            {
                this.m_internalOnTransactionRequestDelegate(ref a);
            }
        }
        
        public void OnTransactionResponse(ref string a)
        {
            if ((this.m_OnTransactionResponseDelegate != null))
            {
                this.m_OnTransactionResponseDelegate(ref a);
            }
        }
        
        /// <summary>
        /// Like the other ref callouts, a handler's change to the flag is seen by the caller after
        /// the call.
        /// </summary>
        public void OnConnectionStateChanged(ref bool a)
        {
            if ((this.m_OnConnectionStateChangedDelegate != null))
            {
                this.m_OnConnectionStateChangedDelegate(ref a);
            }
        }
        
        /// <summary>
        /// The constructor is internal, so helpers are built only in this assembly, for example by
        /// the add_ methods. Those methods fill in the cookie and one delegate right after Advise.
        /// The explicit zero and null assignments match the field defaults.
        /// </summary>
        internal __ClientConnectionPoint_SinkHelper()
        {
            m_dwCookie = 0;
            m_internalOnApplicationClosedDelegate = null;
            m_CloseAppllicationRequestDelegate = null;
            m_ActivateApplicationRequestDelegate = null;
            m_internalOnTransactionRequestDelegate = null;
            m_OnTransactionResponseDelegate = null;
            m_OnConnectionStateChangedDelegate = null;
        }
    }
    
    internal sealed partial class __ClientConnectionPoint_EventProvider : DalroNix.__ClientConnectionPoint_Event, System.IDisposable
    {
        
        /// <summary>
        /// Cast from the constructor argument and used only in Init, to look up the connection
        /// point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Holds one helper per add_ call across all six events, in the order they were added. It
        /// is null before the first add and again after the last removal.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// A single connection point serves all six events. Null means it has not been looked up
        /// yet, or it was reset after the last removal; the add_ methods test this to decide
        /// whether to call Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Asks the container for the connection point of the interface id built from the 16 bytes
        /// below and starts an empty helper list. It is called only from the add_ methods while
        /// m_ConnectionPoint is null, so it runs on the first add and again after every full
        /// removal.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
            // The Guid(byte[]) constructor requires exactly 16 bytes. Its first eight bytes are
            // read as little-endian fields, so this id's text form does not list the bytes in this
            // order.
            System.Guid g = new System.Guid(new byte[] {
                        86,
                        156,
                        83,
                        232,
                        190,
                        154,
                        155,
                        73,
                        189,
                        26,
                        154,
                        226,
                        104,
                        189,
                        187,
                        166});
            // The ComTypes signature takes the interface id by ref, and the found connection point
            // comes back through tmp.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out tmp);
            this.m_ConnectionPoint = tmp;
            // The list is always null when this runs, because it starts null and is reset together
            // with m_ConnectionPoint, so no advised helpers are lost.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Each add advises a brand-new helper, so every handler gets its own cookie, and the same
        /// handler added twice is called twice per event. The lock on this is shared by every add_
        /// and remove_ method here, so the list and the connection point always change together.
        /// </summary>
        public void add_internalOnApplicationClosed(DalroNix.__ClientConnectionPoint_internalOnApplicationClosedEventHandler h)
        {
            lock(this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = new DalroNix.__ClientConnectionPoint_SinkHelper();
                int cookie = 0;
                // If Advise throws, the exception leaves the method before the helper is added to
                // the list, so nothing is recorded for it. The delegate is set right after Advise,
                // still under the lock.
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_internalOnApplicationClosedDelegate = h;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Scans the helpers in insertion order and removes the first one whose delegate for this
        /// event equals h. Helpers of the other events hold null here and are skipped. With no
        /// list, or with no match, nothing changes.
        /// </summary>
        public void remove_internalOnApplicationClosed(DalroNix.__ClientConnectionPoint_internalOnApplicationClosedEventHandler h)
        {
            lock(this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // The count covers helpers of all six events and is taken before removal. The
                    // loop stops right after RemoveAt, so the old count never indexes past the
                    // shortened list.
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < cnt); index = (index + 1))
                    {
                        DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = ((DalroNix.__ClientConnectionPoint_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_internalOnApplicationClosedDelegate != null) 
                                    && sinkHelper.m_internalOnApplicationClosedDelegate.Equals(h)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Example: with helpers for A (cookie 1) and B (cookie 2), removing B
                            // sees cnt 2, unadvises cookie 2 and keeps the connection point.
                            // Removing A then sees cnt 1 and falls through to the reset below.
                            if ((cnt > 1))
                            {
                                break;
                            }
                            // Removing the very last helper of any event kind drops both the
                            // connection point and the list, so the next add_ runs Init again.
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Follows the same steps as add_internalOnApplicationClosed but stores h as the
        /// CloseAppllicationRequest delegate. Only the first matching helper is removed per call.
        /// </summary>
        public void add_CloseAppllicationRequest(DalroNix.__ClientConnectionPoint_CloseAppllicationRequestEventHandler h)
        {
            lock(this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = new DalroNix.__ClientConnectionPoint_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_CloseAppllicationRequestDelegate = h;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Matches on the CloseAppllicationRequest delegate only. Its reset rule is the same as
        /// every other remove_ here: the list must have held exactly one helper.
        /// </summary>
        public void remove_CloseAppllicationRequest(DalroNix.__ClientConnectionPoint_CloseAppllicationRequestEventHandler h)
        {
            lock(this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < cnt); index = (index + 1))
                    {
                        DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = ((DalroNix.__ClientConnectionPoint_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_CloseAppllicationRequestDelegate != null) 
                                    && sinkHelper.m_CloseAppllicationRequestDelegate.Equals(h)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((cnt > 1))
                            {
                                break;
                            }
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Each call advises its own helper carrying only the ActivateApplicationRequest delegate.
        /// </summary>
        public void add_ActivateApplicationRequest(DalroNix.__ClientConnectionPoint_ActivateApplicationRequestEventHandler h)
        {
            lock(this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = new DalroNix.__ClientConnectionPoint_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ActivateApplicationRequestDelegate = h;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// A handler added n times needs n calls here before it stops being called.
        /// </summary>
        public void remove_ActivateApplicationRequest(DalroNix.__ClientConnectionPoint_ActivateApplicationRequestEventHandler h)
        {
            lock(this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < cnt); index = (index + 1))
                    {
                        DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = ((DalroNix.__ClientConnectionPoint_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_ActivateApplicationRequestDelegate != null) 
                                    && sinkHelper.m_ActivateApplicationRequestDelegate.Equals(h)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((cnt > 1))
                            {
                                break;
                            }
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The helper advised here forwards internalOnTransactionRequest callouts, and their ref
        /// string, to h.
        /// </summary>
        public void add_internalOnTransactionRequest(DalroNix.__ClientConnectionPoint_internalOnTransactionRequestEventHandler h)
        {
            lock(this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = new DalroNix.__ClientConnectionPoint_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_internalOnTransactionRequestDelegate = h;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unadvises the cookie of the first helper whose internalOnTransactionRequest delegate
        /// equals h.
        /// </summary>
        public void remove_internalOnTransactionRequest(DalroNix.__ClientConnectionPoint_internalOnTransactionRequestEventHandler h)
        {
            lock(this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < cnt); index = (index + 1))
                    {
                        DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = ((DalroNix.__ClientConnectionPoint_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_internalOnTransactionRequestDelegate != null) 
                                    && sinkHelper.m_internalOnTransactionRequestDelegate.Equals(h)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((cnt > 1))
                            {
                                break;
                            }
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Registers h for OnTransactionResponse with a new helper and cookie, initializing the
        /// connection point first if needed.
        /// </summary>
        public void add_OnTransactionResponse(DalroNix.__ClientConnectionPoint_OnTransactionResponseEventHandler h)
        {
            lock(this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = new DalroNix.__ClientConnectionPoint_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnTransactionResponseDelegate = h;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Removes the first matching OnTransactionResponse helper, then unadvises it.
        /// </summary>
        public void remove_OnTransactionResponse(DalroNix.__ClientConnectionPoint_OnTransactionResponseEventHandler h)
        {
            lock(this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < cnt); index = (index + 1))
                    {
                        DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = ((DalroNix.__ClientConnectionPoint_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnTransactionResponseDelegate != null) 
                                    && sinkHelper.m_OnTransactionResponseDelegate.Equals(h)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((cnt > 1))
                            {
                                break;
                            }
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Registers h for OnConnectionStateChanged, following the same lazy Init and Advise steps.
        /// </summary>
        public void add_OnConnectionStateChanged(DalroNix.__ClientConnectionPoint_OnConnectionStateChangedEventHandler h)
        {
            lock(this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = new DalroNix.__ClientConnectionPoint_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnConnectionStateChangedDelegate = h;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Removing the only remaining helper here clears the shared connection point for every
        /// event of this provider.
        /// </summary>
        public void remove_OnConnectionStateChanged(DalroNix.__ClientConnectionPoint_OnConnectionStateChangedEventHandler h)
        {
            lock(this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < cnt); index = (index + 1))
                    {
                        DalroNix.__ClientConnectionPoint_SinkHelper sinkHelper = ((DalroNix.__ClientConnectionPoint_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnConnectionStateChangedDelegate != null) 
                                    && sinkHelper.m_OnConnectionStateChangedDelegate.Equals(h)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((cnt > 1))
                            {
                                break;
                            }
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The cast throws InvalidCastException at construction if the container lacks
        /// IConnectionPointContainer. The connection point itself is not looked up until the first
        /// add.
        /// </summary>
        public __ClientConnectionPoint_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// GC.SuppressFinalize(this) keeps the garbage collector from queuing this object's
        /// finalizer after Dispose.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// Sink helper for the __ServerConnectionPoint source interface, following the same forwarding
    /// pattern as the client helper but with two events.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class __ServerConnectionPoint_SinkHelper : DalroNix.__ServerConnectionPoint
    {
        
        /// <summary>
        /// At most one of these two delegates is set on a helper made by the server provider's add_
        /// methods.
        /// </summary>
        public DalroNix.__ServerConnectionPoint_OnTransactionRequestEventHandler m_OnTransactionRequestDelegate;
        
        public DalroNix.__ServerConnectionPoint_OnApplicationClosedEventHandler m_OnApplicationClosedDelegate;
        
        /// <summary>
        /// The Advise cookie for this helper; remove_ passes it to Unadvise.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Because the string is passed by ref, the handler's assignment reaches the caller.
        /// </summary>
        public void OnTransactionRequest(ref string a)
        {
            if ((this.m_OnTransactionRequestDelegate != null))
            {
                this.m_OnTransactionRequestDelegate(ref a);
            }
        }
        
        public void OnApplicationClosed(ref bool a)
        {
            if ((this.m_OnApplicationClosedDelegate != null))
            {
                this.m_OnApplicationClosedDelegate(ref a);
            }
        }
        
        /// <summary>
        /// Starts with cookie 0 and no delegates; the add_ methods fill these in after Advise.
        /// </summary>
        internal __ServerConnectionPoint_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnTransactionRequestDelegate = null;
            m_OnApplicationClosedDelegate = null;
        }
    }
    
    internal sealed partial class __ServerConnectionPoint_EventProvider : DalroNix.__ServerConnectionPoint_Event, System.IDisposable
    {
        
        /// <summary>
        /// Used only by Init to find this provider's connection point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Helpers of both server events, in the order added; null before the first add and after
        /// the last removal.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null means it has not been fetched yet or was dropped with the last helper; the next
        /// add_ calls Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Same lookup as the client provider's Init, with its own 16-byte interface id.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
            System.Guid g = new System.Guid(new byte[] {
                        55,
                        222,
                        59,
                        102,
                        79,
                        3,
                        122,
                        73,
                        191,
                        249,
                        247,
                        225,
                        2,
                        43,
                        139,
                        206});
            // The returned connection point is shared by both server events.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out tmp);
            this.m_ConnectionPoint = tmp;
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Serialized with the other add_ and remove_ methods by lock(this). Each call advises a
        /// new helper and records its cookie.
        /// </summary>
        public void add_OnTransactionRequest(DalroNix.__ServerConnectionPoint_OnTransactionRequestEventHandler h)
        {
            lock(this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                DalroNix.__ServerConnectionPoint_SinkHelper sinkHelper = new DalroNix.__ServerConnectionPoint_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnTransactionRequestDelegate = h;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// With helpers of both kinds counted in cnt, the connection point is reset only when this
        /// was the single remaining helper.
        /// </summary>
        public void remove_OnTransactionRequest(DalroNix.__ServerConnectionPoint_OnTransactionRequestEventHandler h)
        {
            lock(this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < cnt); index = (index + 1))
                    {
                        DalroNix.__ServerConnectionPoint_SinkHelper sinkHelper = ((DalroNix.__ServerConnectionPoint_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnTransactionRequestDelegate != null) 
                                    && sinkHelper.m_OnTransactionRequestDelegate.Equals(h)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((cnt > 1))
                            {
                                break;
                            }
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Advises a helper whose only delegate is OnApplicationClosed.
        /// </summary>
        public void add_OnApplicationClosed(DalroNix.__ServerConnectionPoint_OnApplicationClosedEventHandler h)
        {
            lock(this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                DalroNix.__ServerConnectionPoint_SinkHelper sinkHelper = new DalroNix.__ServerConnectionPoint_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnApplicationClosedDelegate = h;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// The first matching helper is removed and unadvised. A duplicate registration of h stays
        /// active until it is removed separately.
        /// </summary>
        public void remove_OnApplicationClosed(DalroNix.__ServerConnectionPoint_OnApplicationClosedEventHandler h)
        {
            lock(this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < cnt); index = (index + 1))
                    {
                        DalroNix.__ServerConnectionPoint_SinkHelper sinkHelper = ((DalroNix.__ServerConnectionPoint_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnApplicationClosedDelegate != null) 
                                    && sinkHelper.m_OnApplicationClosedDelegate.Equals(h)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((cnt > 1))
                            {
                                break;
                            }
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The container must implement IConnectionPointContainer, or the cast throws here.
        /// </summary>
        public __ServerConnectionPoint_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Suppresses finalization so the garbage collector does not run this object's finalizer
        /// later.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// Class for the client side. The event interface name in ComSourceInterfaces is
    /// double-null-terminated, which is the form that attribute's string overload uses for a list
    /// of names. The dispatch IDs on its members must match _ClientConnectionPoint exactly.
    /// </summary>
    [System.Runtime.InteropServices.Guid("A614622C-5C1F-4098-8A62-1BF81F1093ED")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComSourceInterfaces("DalroNix.__ClientConnectionPoint\0\0")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FAppObject | System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | System.Runtime.InteropServices.TypeLibTypeFlags.FPreDeclId)]
    public partial class ClientConnectionPointClass : DalroNix._ClientConnectionPoint, DalroNix.ClientConnectionPoint, DalroNix.__ClientConnectionPoint_Event
    {
        
        /// <summary>
        /// Its DispId equals the one on _ClientConnectionPoint.Init, so a COM call through that
        /// interface lands here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809346)]
        public virtual bool Init([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref string connId)
        {
            // The server registered under connId is linked to this client; its info XML comes back in
            // connId. An unknown id links nothing.
            ServerConnectionPointClass server = ServerConnectionPointClass.Find(connId);
            // When no server in this process is registered under connId, both the result and any
            // change to connId come from ConnectToOtherProcess.
            if (server == null)
                return this.ConnectToOtherProcess(ref connId);
            // connId is overwritten with what Connect returns, so after a true result the caller's
            // string no longer holds the id it passed in.
            connId = server.Connect(this);
            return true;
        }
        
        /// <summary>
        /// Every sink in connectionPoint.Sinks is called in turn with the same ref variable, so
        /// each sink sees changes made by earlier sinks. Example: the caller passes false, the
        /// first sink sets true, the second sink sees true, and the caller gets true back.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809347)]
        public virtual void ApplicationClosed([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref bool dataChanged)
        {
            foreach (DalroNix.__ClientConnectionPoint sink in this.connectionPoint.Sinks)
                sink.internalOnApplicationClosed(ref dataChanged);
        }
        
        /// <summary>
        /// The data string is shared by ref across the sinks in order. The caller receives the
        /// value as the last sink left it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809350)]
        public virtual void TransactionRequest([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref string data)
        {
            foreach (DalroNix.__ClientConnectionPoint sink in this.connectionPoint.Sinks)
                sink.internalOnTransactionRequest(ref data);
        }
    }
    
    /// <summary>
    /// Class for the server side. Its dispatch IDs must stay equal to those on
    /// _ServerConnectionPoint, or calls through one will reach a different member than calls
    /// through the other.
    /// </summary>
    [System.Runtime.InteropServices.Guid("074F4850-14EA-4FF7-B883-6A6C96F018F3")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComSourceInterfaces("DalroNix.__ServerConnectionPoint\0\0")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FAppObject | System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | System.Runtime.InteropServices.TypeLibTypeFlags.FPreDeclId)]
    public partial class ServerConnectionPointClass : DalroNix._ServerConnectionPoint, DalroNix.ServerConnectionPoint, DalroNix.__ServerConnectionPoint_Event
    {
        
        /// <summary>
        /// Its DispId matches _ServerConnectionPoint.Init.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809345)]
        public virtual void Init([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref string connId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref string ServerInfoXml)
        {
            // An empty id is replaced by a new one, which the caller hands on to the client, in this
            // process or another.
            if (string.IsNullOrEmpty(connId))
                connId = DalroNix.ConnectionPointLink.Listen(ServerConnectionPointClass.LinkOtherProcess) + "/" + System.Guid.NewGuid().ToString();
            // A generated id is the Listen result, a slash, and a new Guid in its default
            // lowercase 36-character hyphenated form. The same key is stored here and used later
            // by CloseApplication.
            this.connId = connId;
            // Kept for this server, apart from the servers map. This string is not changed here,
            // so the caller's ServerInfoXml comes back as it was passed.
            this.serverInfoXml = ServerInfoXml;
            // servers is shared by every server instance, and CloseApplication takes the same lock
            // to remove entries.
            lock (servers)
            {
                // Written by indexer assignment under connId, the key that the client's Init looks
                // up through Find.
                servers[connId] = this;
            }
        }
        
        /// <summary>
        /// The client sinks are asked to close first. Only then is the entry removed from servers
        /// and Disconnect called.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809347)]
        public virtual void CloseApplication()
        {
            // The client is asked to close, and this server is unlinked and no longer found by its id.
            foreach (DalroNix.__ClientConnectionPoint sink in this.ClientSinks)
                sink.CloseAppllicationRequest();
            // Removes the entry under the same lock that Init used to add it.
            lock (servers)
            {
                servers.Remove(this.connId);
            }
            // Runs after the map entry is gone, so Find no longer returns this instance during or
            // after Disconnect.
            this.Disconnect();
        }
        
        /// <summary>
        /// Raises ActivateApplicationRequest on each client sink. That event carries no data and
        /// returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809348)]
        public virtual void ActivateApplication()
        {
            foreach (DalroNix.__ClientConnectionPoint sink in this.ClientSinks)
                sink.ActivateApplicationRequest();
        }
        
        /// <summary>
        /// Forwards data by ref to each client sink's OnTransactionResponse. A sink's change is
        /// seen by the next sink and then by the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809349)]
        public virtual void TransactionResponse([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref string data)
        {
            foreach (DalroNix.__ClientConnectionPoint sink in this.ClientSinks)
                sink.OnTransactionResponse(ref data);
        }
        
        /// <summary>
        /// Passes the flag by ref through each client sink's OnConnectionStateChanged in turn.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809352)]
        public virtual void ConnectionStateChanged([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref bool connected)
        {
            foreach (DalroNix.__ClientConnectionPoint sink in this.ClientSinks)
                sink.OnConnectionStateChanged(ref connected);
        }
    }
    
    /// <summary>
    /// A COM-imported interface. Its InternalCall members have no managed bodies, and calls on them
    /// go through the runtime's COM interop. Each DispId here must equal the one on the matching
    /// ClientConnectionPointClass member.
    /// </summary>
    [System.Runtime.InteropServices.Guid("6735AEE1-A0A0-46C7-A1F1-942F50C30940")]
    [System.Runtime.InteropServices.TypeLibType(4304)]
    [System.Runtime.InteropServices.ComImport()]
    public interface _ClientConnectionPoint
    {
        
        /// <summary>
        /// Paired with ClientConnectionPointClass.Init by DispId. connId goes in and comes back
        /// changed by the callee.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809346)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Init([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref string connId);
        
        /// <summary>
        /// Paired by DispId with ClientConnectionPointClass.ApplicationClosed. dataChanged returns
        /// as the sinks left it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809347)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ApplicationClosed([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref bool dataChanged);
        
        /// <summary>
        /// The data string travels in and out as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809350)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TransactionRequest([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref string data);
    }
    
    /// <summary>
    /// COM-imported server interface. Its DispIds must equal those on ServerConnectionPointClass.
    /// </summary>
    [System.Runtime.InteropServices.Guid("AF20ED5E-8F3A-49FF-996E-BCADEAA45B58")]
    [System.Runtime.InteropServices.TypeLibType(4304)]
    [System.Runtime.InteropServices.ComImport()]
    public interface _ServerConnectionPoint
    {
        
        /// <summary>
        /// Both strings are marshaled as BSTR in both directions, so an id generated by the callee
        /// reaches the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809345)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Init([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref string connId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref string ServerInfoXml);
        
        /// <summary>
        /// Matches ServerConnectionPointClass.CloseApplication by DispId.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809347)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CloseApplication();
        
        /// <summary>
        /// Matches ServerConnectionPointClass.ActivateApplication by DispId.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809348)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ActivateApplication();
        
        /// <summary>
        /// data is marshaled as an in/out BSTR, so sink changes come back to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809349)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TransactionResponse([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref string data);
        
        /// <summary>
        /// The flag is passed in and out, like the other ref parameters here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809352)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ConnectionStateChanged([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref bool connected);
    }
}
