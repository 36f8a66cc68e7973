namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Enum that defines the state of a firmware update
    /// </summary>
    public enum FirmwareUpdateState_Apl
    {
        /// <summary>
        /// No explicit values, so reordering members changes their numbers.
        /// </summary>
        uninitialized,
        preCheck,
        initWebServer,
        update,
        done
    }
}
