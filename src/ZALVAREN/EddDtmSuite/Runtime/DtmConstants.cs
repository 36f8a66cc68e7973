namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// VVO parameter numbers, reset ids and SIL indication of the plics reset job (CommJobResetPlics).
    /// Reset ids are those of DtmMethodsBase.ResetTypesP2.
    /// </summary>
    public static class DtmConstants
    {
        // reset ids (the "id" attribute of the reset request)
        public const int IND_Reset_1S = 1;
        public const int IND_DeviceReboot = 6;
        public const int IND_ModbusReset = 100;
        public const int IND_Reset_Hart_Flag = 500;
        public const int IND_Reset_T6xAutoConfig_1S = 1000;
        public const int IND_Reset_ScanMemorySensor = 1500;
        public const int IND_Reset_Totalizer_SensorA = 2000;
        public const int IND_Reset_Totalizer_SensorB = 2001;
        public const int IND_Reset_Totalizer_SensorA_Forward_backward = 2002;
        public const int IND_Reset_Totalizer_SensorB_Forward_backward = 2003;
        public const int IND_Reset_Totalizer_SensorA_Net = 2004;
        public const int IND_Reset_Totalizer_SensorB_Net = 2005;

        // DtmContext.OnlineInfo.SilDevice of a device with SIL in effect
        public const int SILIND_SilDeviceEfectivated = 1;

        // VVO parameter numbers
        public const int VN_ResetDevice = 22;
        public const int VN_SerNum = 72;
        public const int VN_SelectCounter = 261;
        public const int VN_T6xAutoConfig = 262;
        public const int VN_ModbusDev_PowerDown = 263;
        public const int VN_SilResetDevice = 264;
        public const int VN_Dummy_NEDO = 265;
        public const int VN_AppCodeRestore = 266;
    }

    /// <summary>
    /// Device type ids (context.DeviceTypeId) the plics reset job tells apart for its reload.
    /// </summary>
    public static class DeviceTypes
    {
        public const string measTypeDevvarioplics = "160761";
        public const string measTypeDevvarioplics_com = "160762";
        public const string measTypeDevmodbusplics = "160770";
        public const string measTypeDevdischargeplics = "160820";
        public const string measTypeDeveasyflo6_rel1860 = "162140";
        public const string measTypeDeveasyflo6_ver1860 = "162160";
        public const string measTypeDeveasyflo6_rel1864 = "162340";
        public const string measTypeDeveasyflo6_ver1864 = "162360";
        public const string measTypeDeveasyflo6_rel18420 = "162840";
        public const string measTypeDeveasyflo6_ver18420 = "162860";
    }
}

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Sub ids of the P3 change counter structure (P3Functions.Vvo3Struct.EBO_CHANGE_COUNTER).
    /// </summary>
    public static class CommFunctionLibrary
    {
        public enum EBO_DIF_CHANGE_COUNTER_ID { EBO_CHANGE_COUNTER_SINGLE_IMAGE = 0 }
    }
}

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Probe description of a P2 radar (VVO parameter 29, index 4) as CommJobOffsetP2 tests it.
    /// </summary>
    public static class DtmDevice
    {
        public enum ProbeDescriptionType { Coaxial_Standpipe = 1 }
    }
}
