namespace ZALVAREN.EddDtmSuite.Runtime {
    /// <summary>
    /// Is used to create a unique ID that shows the nr. of enums
    /// </summary>
    enum eNrOfMethods {
        /// <summary>
        /// This must equal eResponce.next, which is currently 84. If any enum in the chain gains or
        /// loses a member, update it by hand.
        /// </summary>
        nrOfMethods = 84,
    }
}
