namespace ZALVAREN.EddDtmSuite.Runtime.croPrimitives
{
    /// <summary>
    /// Codes written to the key storage with /ParameterProtectionState (1 protection active,
    /// 3 protection inactive, as written by DtmMethodsBase.GetKeyStorageProtectionStates).
    /// </summary>
    public class RolBase
    {
        public enum ParameterProtectionState { Temporary = 2, Inactive = 3 }
    }
}
