/*
 * Maps an FDT function id to a newly created screen control, or to null when the function has no
 * screen. Six parameterization, diagnosis and assistant functions share MainView; every other
 * screen has its own control type.
 */
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    /// <summary>
    /// Creates the screen the generic control shows for an FDT function id.
    /// </summary>
    public static class FdtControlFactory
    {
        /// <summary>
        /// Returns a new screen for the function, or null for a function without a screen.
        /// </summary>
        public static Control CreateFdtControl(int functionId)
        {
            // Any int is accepted; a value that matches no listed member falls to default.
            switch ((DtmFunctions.FunctionID)functionId)
            {
                case DtmFunctions.FunctionID.fdtOfflineParameterize:
                case DtmFunctions.FunctionID.fdtOnlineParameterize:
                case DtmFunctions.FunctionID.fdtDiagnosis:
                case DtmFunctions.FunctionID.fdtObserve:
                case DtmFunctions.FunctionID.zalvarenHwExchange:
                case DtmFunctions.FunctionID.zalvarenCommissioningAssistant:
                    // Every call returns a fresh instance, so callers never share a screen.
                    return new MainView();
                case DtmFunctions.FunctionID.fdtMainOperation:
                    return new FdtControlMainOperation();
                case DtmFunctions.FunctionID.zalvarenVvoPassword:
                    return new VvoPassword();
                case DtmFunctions.FunctionID.zalvarenServiceLogin:
                    return new ServiceLogin();
                case DtmFunctions.FunctionID.zalvarenBlePin:
                    return new BlePin();
                case DtmFunctions.FunctionID.zalvarenAddNote:
                    return new AddNote();
                case DtmFunctions.FunctionID.zalvarenPasswordLogin:
                    return new PasswordLogin();
                case DtmFunctions.FunctionID.zalvarenDeviceUpdateApl:
                    return new FdtControlFirmwareUpdateApl();
                case DtmFunctions.FunctionID.zalvarenPasswordPsk:
                    return new PasswordPsk();
                case DtmFunctions.FunctionID.zalvarenAbout:
                    return new FdtControlAbout();
                // Callers must check for null before showing the result.
                default:
                    return null;
            }
        }
    }
}
