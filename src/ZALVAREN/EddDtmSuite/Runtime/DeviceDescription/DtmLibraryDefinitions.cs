/*
 * Declares the INamedItem contract and the DtmFunctionIDs enumeration. The enumeration gives each
 * DTM function an explicit integer ID and a readable caption through System.ComponentModel's
 * DescriptionAttribute. The captions can be read by reflection or TypeDescriptor for display,
 * while code works with the enum values.
 */
using System.ComponentModel;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Minimal contract for any item exposing a read-only Name, as SelectionList and
    /// SelctionListItem do.
    /// </summary>
    public interface INamedItem
    {
        string Name { get; }
    }

    /// <summary>
    /// Every member has an explicit value, 1 to 29, so reordering or inserting members does not
    /// renumber existing ones. No member is 0, so default(DtmFunctionIDs) matches no named
    /// function.
    /// </summary>
    public enum DtmFunctionIDs
    {
        [Description("Offline Parameterize (FDT)")]
        FDT_OfflineParameterize = 1,

        [Description("Adjust set value (FDT)")]
        FDT_AdjustSetValue = 2,

        [Description("Asset Management (FDT)")]
        FDT_AssetManagement = 3,

        [Description("Audit Trail (FDT)")]
        FDT_AuditTrail = 4,

        [Description("Configuration (FDT)")]
        FDT_Configuration = 5,

        [Description("Diagnosis (FDT)")]
        FDT_Diagnosis = 6,

        [Description("Force (FDT)")]
        FDT_Force = 7,

        [Description("Management(FDT)")]
        FDT_Management = 8,

        [Description("Observe (FDT)")]
        FDT_Observe = 9,

        [Description("Offline Compare (FDT)")]
        FDT_OfflineCompare = 10,

        [Description("Online Compare (FDT)")]
        FDT_OnlineCompare = 11,

        [Description("Online Parameterize (FDT)")]
        FDT_OnlineParameterize = 12,

        [Description("Identify (FDT)")]
        FDT_Identify = 13,

        [Description("Calibration (FDT)")]
        FDT_Calibration = 14,

        [Description("Main Operation (FDT)")]
        FDT_MainOperation = 15,

        [Description("Network Management (FDT)")]
        FDT_NetworkManagement = 16,

        /// <summary>
        /// From here on, values 17 to 29 carry a different suffix in their captions than the
        /// FDT-labelled 1 to 16.
        /// </summary>
        [Description("Firmware Update (ZALVAREN)")]
        ZALVAREN_DeviceUpdate = 17,

        [Description("VVO Passwort (ZALVAREN)")]
        ZALVAREN_VvoPassword = 18,

        [Description("About (ZALVAREN)")]
        ZALVAREN_About = 19,

        [Description("Service Login (ZALVAREN)")]
        ZALVAREN_ServiceLogin = 20,

        [Description("Child Address (ZALVAREN)")]
        ZALVAREN_ChildAddress = 21,

        [Description("Change Device Address (ZALVAREN)")]
        ZALVAREN_ChangeDeviceAddress = 22,

        [Description("Hardware Exchange (ZALVAREN)")]
        ZALVAREN_HwExchange = 23,

        [Description("Laborparameter - COMTEST (ZALVAREN)")]
        ZALVAREN_Comtest = 24,

        [Description("Debug Parameteranzeige (ZALVAREN)")]
        ZALVAREN_ParameterDump = 25,

        [Description("Scan And Add (ZALVAREN)")]
        ZALVAREN_ScanAndAdd = 26,

        [Description("Debug Test function (ZALVAREN)")]
        ZALVAREN_TestFunc = 27,

        [Description("Active Protocol (ZALVAREN)")]
        ZALVAREN_setActiveProtocol = 28,

        [Description("BLE Access Code (ZALVAREN)")]
        ZALVAREN_BleAccessCode = 29
    }

}
