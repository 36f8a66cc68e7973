namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Values of LinAssist_LinSelection: the way the linearisation assistant builds the table
    /// (the codes the IsLinAssist* device functions test).
    /// </summary>
    public enum LinAssistSelection
    {
        TABELLE = 0,        // calculation from the vessel geometry
        PEILTABELLE = 1,    // bearing table
        ONLINE = 2,         // gauging litres online
        IMPORT = 3,
        DURCHFLUSS = 4      // flow curve
    }

    /// <summary>
    /// Values of LinAssist_Gauge_Mode: 0 enters the table offline (leads to the scaling page),
    /// 1 gauges online (leads to the gauge table).
    /// </summary>
    public enum LinAssistGaugeVisitMode
    {
        OfflineTableEntry = 0,
        OnlineTableEntry = 1
    }
}
