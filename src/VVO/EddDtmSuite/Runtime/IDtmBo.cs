namespace VVO.EddDtmSuite.Runtime
{
    /// <summary>
    /// The private interface of the DTM business object: the proxy the frame creates hands the
    /// ProgId to Init, and the screens exchange messages and register through it.
    /// </summary>
    public interface IDtmBo
    {
        void Init(string fdtRegisteredProgId);
        void CallbackMessageVoid(string messageType, string messageData);
        string CallbackMessageString(string messageType, string messageData);
        bool CallbackRegisterGui(string invokeId, string applicationId, IDtmGui control);
        bool CallbackUnRegisterGui(string invokeId);
        /// <summary>The frame's container the DTM got with its environment: a screen asks the frame through it to open a function.</summary>
        Jigfdt.Fdt100.IFdtContainer FdtContainer { get; }
    }

    /// <summary>
    /// A registered screen: the DTM business object sends it its messages.
    /// </summary>
    public interface IDtmGui
    {
        void CallbackMessageVoid(string messageType, string messageData);
        string CallbackMessageString(string messageType, string messageData);
    }

    /// <summary>
    /// The DTM object a frame hands to a control's Init: private messages reach its business
    /// object.
    /// </summary>
    public interface IDtmCore
    {
        string SendPrivateMessage(string messageType, string messageData);
    }
}
