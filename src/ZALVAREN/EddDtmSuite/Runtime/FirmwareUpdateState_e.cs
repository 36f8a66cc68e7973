namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Enum that defines the state of a firmware update for Parameter stateF11 (Firmware update state)
    /// </summary>
    public enum FirmwareUpdateState_e
    {
        /// <summary>
        /// Values are fixed because they are stored in the stateF11 parameter; renumbering would
        /// change what existing values mean.
        /// </summary>
        uninitialized = 0,
        preCheck = 1,
        showExportHint = 2,
        readyForUserFileSelection = 3,
        readyForZipContentsSelection = 4,
        fileCheck = 5,
        readyToStartUpdate = 6,
        update = 7,
        parameterReset = 8,
        postCheck = 9,
        done = 10
    }
}
