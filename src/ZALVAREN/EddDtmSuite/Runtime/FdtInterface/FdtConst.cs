namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface
{
    /// <summary>
    /// This class contains the FDT constants.
    /// All the properties consist of constants read from the FDT specification.
    /// </summary>
    public class FdtConst
    {
        /// <summary>
        /// HART Protocol unique category ID as defined in the FDT specification.
        /// </summary>
        public const string CatId_HART = "036D1498-387B-11D4-86E1-00E0987270B9";
        /// <summary>
        /// PROFIBUS Protocol unique category ID as defined in the FDT specification.
        /// </summary>
        public const string CatId_PB_DPV1 = "036D1499-387B-11D4-86E1-00E0987270B9";
        /// <summary>
        /// PROFIBUS Pa Protocol unique category ID as defined in the FDT specification.
        /// </summary>
        public const string CatId_PB_Dpv0 = "036D1497-387B-11D4-86E1-00E0987270B9";
        /// <summary>
        /// FOUNDATION Fieldbus High-Speed Ethernet Protocol unique category ID as defined in the FDT specification.
        /// </summary>
        public const string CatId_FF_HSE = "036D1692-387B-11D4-86E1-00E0987270B9";
        /// <summary>
        /// FOUNDATION Fieldbus H1 Protocol unique category ID as defined in the FDT specification.
        /// </summary>
        public const string CatId_FF_H1 = "036D1691-387B-11D4-86E1-00E0987270B9";
        /// <summary>
        /// VVO Protocol unique category ID as defined in the FDT specification.
        /// </summary>
        public const string CatId_VVO = "41AC4930-B617-11D4-9393-004033A0F806";
        /// <summary>
        /// Wireless communication unique category ID.
        /// </summary>
        public const string CatId_Wireless = "41188A3E-FFBD-4400-BCDA-5DC075C16A97";
        /// <summary>
        /// ProTrac Protocol unique category ID as defined in the FDT specification.
        /// </summary>
        public const string CatId_Rs485 = "41378B71-3397-464E-8F7F-212F26E186A7";
        /// <summary>
        /// USB Protocol unique category ID as defined in the FDT specification.
        /// </summary>
        public const string CatId_USB = "411889E3-0E58-4CDE-8125-DDD9D6F948A9";
        /// <summary>
        /// Modbus Serial Protocol unique category ID as defined in the FDT specification.
        /// </summary>
        public const string CatId_ModbusSerial = "59629A40-285F-11DB-A98B-0800200C9A66";
        /// <summary>
        /// VVO BT Protocol unique category ID as defined in the FDT specification.
        /// </summary>
        public const string CatId_BLE = "5934D7F1-3C04-4112-AD03-9A33AEBCE082";
        /// <summary>
        /// Current input (no communication) unique category ID.
        /// </summary>
        public const string CatId_CurrentInput = "996D1498-387B-11D4-86E1-00E0987270B9";
        /// <summary>
        /// PROFINET IO Protocol unique category ID.
        /// </summary>
        public const string CatId_Profinet = "DFC98364-DAB8-493B-BB92-23B3F92FEBCD";
        /// <summary>
        /// Websocket Protocol unique category ID as defined in the FDT specification.
        /// </summary>
        public const string CatId_Websocket = "414779C7-2A5C-4442-A013-C34726B0CB56";


        /// <summary>
        /// Convert a protocol ID into a protocol name
        /// </summary>
        /// <param name="protocolId">protocol category ID</param>
        /// <returns>protocol name or an empty string</returns>
        public static string ProtocolName(string protocolId)
        {
            // The comparison is ordinal and case-sensitive, so an ID written in lower case or
            // wrapped in braces matches nothing and yields the empty string. A null ID also falls
            // through every branch to the empty string. Each ID is tested separately, so the order
            // of the branches does not change the result; a new category needs both a constant and
            // a branch here, or its name will come out empty.
            if (protocolId == CatId_USB) return "VVO USB Protocol";
            else if (protocolId == CatId_Rs485) return "ProTrac Protocol";
            else if (protocolId == CatId_Wireless) return "wireless communication";
            else if (protocolId == CatId_ModbusSerial) return "Modbus over Serial Line";
            else if (protocolId == CatId_VVO) return "VVO Protocol";
            else if (protocolId == CatId_FF_H1) return "FF H1";
            else if (protocolId == CatId_FF_HSE) return "FF HSE";
            else if (protocolId == CatId_PB_Dpv0) return "PROFIBUS DP/V0";
            else if (protocolId == CatId_PB_DPV1) return "PROFIBUS DP/V1";
            else if (protocolId == CatId_HART) return "HART";
            else if (protocolId == CatId_BLE) return "VVO BT Protocol";
            else if (protocolId == CatId_CurrentInput) return "no Communication";
            else if (protocolId == CatId_Profinet) return "PROFINET IO";
            else if (protocolId == CatId_Websocket) return "VVO Websocket Protocol";
            else return "";
        }
    }
}
