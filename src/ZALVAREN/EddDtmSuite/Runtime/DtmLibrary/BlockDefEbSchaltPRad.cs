namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Blockparameter für den Eingang als Schaltsignal bei Radarsensoren
    /// </summary>
    public class BlockDefEbSchaltPRad : BlockDefEB
    {
        /// <summary>
        /// Type "1" is Contact in EbTypes; EbSensorTypeSel 7 is Switch in SensorTypes.
        /// </summary>
        public BlockDefEbSchaltPRad()
            : base("1")
        {
            Items.Add(new BlockParameter("EbSensorTypeSel", "7"));
            Items.Add(new BlockParameter("EbSensorTypeText", "---"));
        }
    }
}
