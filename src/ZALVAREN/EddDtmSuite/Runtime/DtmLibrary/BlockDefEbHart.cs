/*
 * Builds the input-block definition for a HART sensor: the base entries with type "4", which is
 * the value of EbTypes.Hart. It then adds sensor address, serial number, tag, unit, sensor type
 * and their display texts, with the texts starting at "---".
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    public class BlockDefEbHart : BlockDefEB
    {
        public BlockDefEbHart() : base("4")
        {
            Items.Add(new BlockParameter("EbSensorAddress", "0"));
            Items.Add(new BlockParameter("EbSensorSerialnumber", "0"));
            Items.Add(new BlockParameter("EbSensorTag", ""));
            Items.Add(new BlockParameter("EbUnitSel", "0"));
            Items.Add(new BlockParameter("EbSensorTypeSel", "0"));
            Items.Add(new BlockParameter("EbSensorSerialnumberText", "---"));
            Items.Add(new BlockParameter("EbSensorTypeText", "---"));
            Items.Add(new BlockParameter("EbSensorTypeId", "0"));
        }
    }
}
