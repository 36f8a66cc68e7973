using System.Collections.Generic;
using VVO.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// A screen registered through CallbackRegisterGui: its invoke id, the function id it was
    /// opened for and the screen itself.
    /// </summary>
    public class uiClient
    {
        public string ID;
        public string AppId;
        public IDtmGui Ui;
    }

    /// <summary>
    /// The registered screens in the order they registered.
    /// </summary>
    public class UiClients : List<uiClient>
    {
        /// <summary>
        /// The screen registered under the invoke id, or null.
        /// </summary>
        public uiClient GetItemByID(string id)
        {
            return Find(item => item.ID == id);
        }

        /// <summary>
        /// A copy of the list holding the same screens, so callers can walk it while screens
        /// register or close.
        /// </summary>
        public UiClients Clone()
        {
            UiClients copy = new UiClients();
            copy.AddRange(this);
            return copy;
        }
    }
}
