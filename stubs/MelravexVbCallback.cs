// Stand-in for MelravexVbCallback (an outside VB COM object): VbGuiCallbackObjectClass takes an IDtmGui
// message and hands it back to its owner through CallbackEvent; the owner's reply is the call's result.
namespace MelravexVbCallback
{
    public delegate void CallbackEventHandler(string messageType, string messageData, ref string result);

    public class VbGuiCallbackObjectClass
    {
        public event CallbackEventHandler CallbackEvent;

        public string IDtmGui_CallbackMessageString(string messageType, string messageData)
        {
            string result = "";
            if (CallbackEvent != null)
                CallbackEvent(messageType, messageData, ref result);
            return result;
        }
    }
}
