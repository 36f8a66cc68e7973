namespace ZALVAREN.EddDtmSuite.Runtime.Communication
{
    /// <summary>
    /// Members are listed in lifecycle order, from unset through shutdown to released, so their
    /// numeric values rise as the link moves toward release; reordering them changes those values.
    /// </summary>
    public enum dtmCommStates
    {
        uninitialized,
        commPtrSet,                             // RCD only - the commPtr has been set.

        /// <summary>
        /// The RCD passes through the two dongle states before reaching
        /// prepareToReleaseRequestPending.
        /// </summary>
        prepareToReleaseRequestPendingClosingDongle,        // RCD only - prepareToReleaseComm() request received.
                                                            //   Moving to prepareToReleaseRequestPending will occur after
                                                            //   the dongle's communication port is closed and the VCI Id is removed
        prepareToReleaseRequestPendingDongleClosed,         // RCD only - dongle port closed and either waiting for SCI prepareToRelease 
                                                            //  request or have received the request and forwarded it to the DTM.

        prepareToReleaseRequestPending,         // DTM - prepareToReleaseComm() request received.
                                                //  --or --
                                                // RCD - Since comm pointers are removed during a refresh, moved to this
                                                //  state when BPDM processing connections and windows are cleaned up after
                                                //  comm pointers are removed but before the SCI has made the actual prepareToRelease
                                                //  request.
        preparedToRelease,
        /// <summary>
        /// Last stage, reached after preparedToRelease once the link is fully released.
        /// </summary>
        released,
    }
}
