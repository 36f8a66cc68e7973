namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>LinarizationCurve_CurveType: 128 and up is the user-defined table.</summary>
    public enum ZalvarenLinCurvetype { Table = 128 }

    /// <summary>Action byte of S_LIN_ACTION_REQUEST (as EBO_DTM_ACTION: 1 write, 2 read).</summary>
    public enum ZalvarenLinAction { ActionWrite = 1, ActionRead = 2 }

    /// <summary>Status byte of S_LIN_STATUS_REQUEST (as the EBO status: 0 busy, 1/2 go on, 3 error).</summary>
    public enum ZalvarenLinRequestIndication { RequestIsProcessed = 0, DataTransmissionPending = 1, DataTransmissionCompleted = 2, ErrorOccured = 3 }
}
