/*
 * Builds the radar primary-value input with type "4". The caller's address and value selection go
 * to EbSensorAddress and EbValueSel. Unlike the plain HART block, it has no unit, type id or range
 * entries.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Blockparameter für den Eingang als Primärgröße eines Radarsensors
    /// </summary>
    public class BlockDefEbHartPRad : BlockDefEB
    {
        public BlockDefEbHartPRad(string addr, string valueSel)
            : base("4", valueSel)
        {
            Items.Add(new BlockParameter("EbSensorAddress", addr));
            Items.Add(new BlockParameter("EbSensorSerialnumber", "0"));
            Items.Add(new BlockParameter("EbSensorTag", ""));
            Items.Add(new BlockParameter("EbSensorTypeSel", "0"));
            Items.Add(new BlockParameter("EbSensorSerialnumberText", "---"));
            Items.Add(new BlockParameter("EbSensorTypeText", "---"));
        }
    }
}
