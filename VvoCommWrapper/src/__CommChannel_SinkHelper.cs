/*
 * Implements the __CommChannel callback interface as a relay, so that calls arriving through it
 * reach managed handlers. Each callback checks its matching public delegate field and, if one is
 * assigned, invokes it with the same arguments, passing ref parameters through by reference.
 * Handlers are attached by assigning the delegate fields directly, and nothing else is shared
 * between callbacks.
 */
namespace VvoCommWrapper
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated, so COM callers see only the
    /// implemented __CommChannel interface. FHidden marks the type as hidden in the type library.
    /// </summary>
    [
    ClassInterface(ClassInterfaceType.None), 
    TypeLibType(TypeLibTypeFlags.FHidden)
    ]
    public sealed class __CommChannel_SinkHelper : __CommChannel
    {
        /// <summary>
        /// Each delegate field backs exactly one callback below. Null means the callback does
        /// nothing. A multicast delegate calls every handler in turn, and each one sees ref values
        /// already changed by the previous handler.
        /// </summary>
        public __CommChannel_OnGetChannelParametersEventHandler m_OnGetChannelParametersDelegate;

        public __CommChannel_OnSetChannelParametersEventHandler m_OnSetChannelParametersDelegate;

        public __CommChannel_OnGetChannelPathEventHandler m_OnGetChannelPathDelegate;

        public __CommChannel_OnConnectRequestEventHandler m_OnConnectRequestDelegate;

        public __CommChannel_OnDisconnectRequestEventHandler m_OnDisconnectRequestDelegate;

        public __CommChannel_OnAbortEventHandler m_OnAbortDelegate;

        public __CommChannel_OnGetSupportedProtocolsEventHandler m_OnGetSupportedProtocolsDelegate;

        public __CommChannel_OnTransactionRequestEventHandler m_OnTransactionRequestDelegate;

        public __CommChannel_OnAddChildEventHandler m_OnAddChildDelegate;

        public __CommChannel_OnRemoveChildEventHandler m_OnRemoveChildDelegate;

        public __CommChannel_OnScanRequestEventHandler m_OnScanRequestDelegate;

        public __CommChannel_OnScanCancelEventHandler m_OnScanCancelDelegate;

        public __CommChannel_OnValidateAddChildEventHandler m_OnValidateAddChildDelegate;

        public __CommChannel_OnValidateRemoveChildEventHandler m_OnValidateRemoveChildDelegate;

        public __CommChannel_OnSetChildresAddressesEventHandler m_OnSetChildresAddressesDelegate;

        /// <summary>
        /// Starts at 0 in the constructor and is public so other code can read or set it. Nothing
        /// in this class reads it.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// The caller receives the final value of d. If no handler is assigned, d comes back
        /// exactly as it was passed in.
        /// </summary>
        public void OnGetChannelParameters(string a, string b, string c, ref string d)
        {
            if (m_OnGetChannelParametersDelegate != null)
                m_OnGetChannelParametersDelegate(a, b, c, ref d);
        }

        /// <summary>
        /// The ref bool e is the only value returned. With no handler it stays at whatever the
        /// caller supplied, for example false remains false.
        /// </summary>
        public void OnSetChannelParameters(string a, string b, string c, string d, ref bool e)
        {
            if (m_OnSetChannelParametersDelegate != null)
                m_OnSetChannelParametersDelegate(a, b, c, d, ref e);
        }

        public void OnGetChannelPath(string a, ref string b)
        {
            if (m_OnGetChannelPathDelegate != null)
                m_OnGetChannelPathDelegate(a, ref b);
        }

        /// <summary>
        /// The IFdtCommunicationEvents argument b is handed to the handler unchanged, so the
        /// handler can keep it and call back on it.
        /// </summary>
        public void OnConnectRequest(string a, Jigfdt.Fdt100.IFdtCommunicationEvents b, string c, string d, string e, ref bool f)
        {
            if (m_OnConnectRequestDelegate != null)
                m_OnConnectRequestDelegate(a, b, c, d, e, ref f);
        }

        public void OnDisconnectRequest(string a, string b, string c, ref bool d)
        {
            if (m_OnDisconnectRequestDelegate != null)
                m_OnDisconnectRequestDelegate(a, b, c, ref d);
        }

        /// <summary>
        /// There is no ref parameter here, so this callback returns nothing to its caller, whether
        /// or not a handler is assigned.
        /// </summary>
        public void OnAbort(string a, string b)
        {
            if (m_OnAbortDelegate != null)
                m_OnAbortDelegate(a, b);
        }

        public void OnGetSupportedProtocols(string a, ref string b)
        {
            if (m_OnGetSupportedProtocolsDelegate != null)
                m_OnGetSupportedProtocolsDelegate(a, ref b);
        }

        public void OnTransactionRequest(string a, string b, string c, ref bool d)
        {
            if (m_OnTransactionRequestDelegate != null)
                m_OnTransactionRequestDelegate(a, b, c, ref d);
        }

        public void OnAddChild(string a, string b)
        {
            if (m_OnAddChildDelegate != null)
                m_OnAddChildDelegate(a, b);
        }

        public void OnRemoveChild(string a, string b)
        {
            if (m_OnRemoveChildDelegate != null)
                m_OnRemoveChildDelegate(a, b);
        }

        public void OnScanRequest(string a, string b, string c, ref bool d)
        {
            if (m_OnScanRequestDelegate != null)
                m_OnScanRequestDelegate(a, b, c, ref d);
        }

        public void OnScanCancel(string a, string b, ref bool c)
        {
            if (m_OnScanCancelDelegate != null)
                m_OnScanCancelDelegate(a, b, ref c);
        }

        /// <summary>
        /// Whatever the handler leaves in c is the validation answer returned to the caller.
        /// Without a handler, the caller's own value of c is returned.
        /// </summary>
        public void OnValidateAddChild(string a, string b, ref bool c)
        {
            if (m_OnValidateAddChildDelegate != null)
                m_OnValidateAddChildDelegate(a, b, ref c);
        }

        public void OnValidateRemoveChild(string a, string b, ref bool c)
        {
            if (m_OnValidateRemoveChildDelegate != null)
                m_OnValidateRemoveChildDelegate(a, b, ref c);
        }

        /// <summary>
        /// The handler writes its result into c. When no delegate is assigned, c keeps the caller's
        /// original string.
        /// </summary>
        public void OnSetChildresAddresses(string a, string b, ref string c)
        {
            if (m_OnSetChildresAddressesDelegate != null)
                m_OnSetChildresAddressesDelegate(a, b, ref c);
        }

        /// <summary>
        /// Being internal, the constructor lets only code in this assembly create the helper. All
        /// delegates start as null, so every callback does nothing until a handler is assigned.
        /// </summary>
        internal __CommChannel_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnGetChannelParametersDelegate = null;
            this.m_OnSetChannelParametersDelegate = null;
            this.m_OnGetChannelPathDelegate = null;
            this.m_OnConnectRequestDelegate = null;
            this.m_OnDisconnectRequestDelegate = null;
            this.m_OnAbortDelegate = null;
            this.m_OnGetSupportedProtocolsDelegate = null;
            this.m_OnTransactionRequestDelegate = null;
            this.m_OnAddChildDelegate = null;
            this.m_OnRemoveChildDelegate = null;
            this.m_OnScanRequestDelegate = null;
            this.m_OnScanCancelDelegate = null;
            this.m_OnValidateAddChildDelegate = null;
            this.m_OnValidateRemoveChildDelegate = null;
            this.m_OnSetChildresAddressesDelegate = null;
        }
    }
}
