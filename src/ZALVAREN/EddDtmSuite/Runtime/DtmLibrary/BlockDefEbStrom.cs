/*
 * Builds the current input block with type "2", which equals EbTypes.Current. It sets the range
 * EbRangeMin "4" to EbRangeMax "20" and fixed unit and sensor-type selections.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    ///  Blockparameter für Eingangssingaö Strom (optional) - Devicespezifisch
    /// </summary>
    public class BlockDefEbStrom : BlockDefEB
    {
        public BlockDefEbStrom()
            : base("2")
        {
            Items.Add(new BlockParameter("EbUnitSel", "39"));
            Items.Add(new BlockParameter("EbRangeMax", "20"));
            Items.Add(new BlockParameter("EbRangeMin", "4"));
            Items.Add(new BlockParameter("EbSensorTypeSel", "10"));
        }
    }
}
