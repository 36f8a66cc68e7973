/*
 * Builds the input block used as the primary value of a radar sensor. It has the same HART entries
 * as the plain HART block plus a measuring range.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Blockparameter für den Eingang als Primärgröße eines Radarsensors
    /// </summary>
    public class BlockDefEbHartPMobile : BlockDefEB
    {
        public BlockDefEbHartPMobile()
            : base("4")
        {
            Items.Add(new BlockParameter("EbSensorAddress", "0"));
            Items.Add(new BlockParameter("EbSensorSerialnumber", "0"));
            Items.Add(new BlockParameter("EbSensorTag", ""));
            Items.Add(new BlockParameter("EbUnitSel", "0"));
            // The range defaults to EbRangeMin "0" through EbRangeMax "1". These come after EbType
            // "4" and the shared entries, because the base constructor runs first.
            Items.Add(new BlockParameter("EbRangeMax", "1"));
            Items.Add(new BlockParameter("EbRangeMin", "0"));
            Items.Add(new BlockParameter("EbSensorTypeSel", "0"));
            Items.Add(new BlockParameter("EbSensorSerialnumberText", "---"));
            Items.Add(new BlockParameter("EbSensorTypeText", "---"));
            Items.Add(new BlockParameter("EbSensorTypeId", "0"));
        }
    }
}
