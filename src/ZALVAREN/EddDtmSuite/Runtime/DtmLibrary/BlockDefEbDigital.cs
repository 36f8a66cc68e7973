/*
 * Builds the input block for a switching contact: the base entries with type "1", plus one digital
 * input value for the listed device types.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    /// <summary>
    /// Blockparameter für Digitaler Eingang Schaltkontakt
    /// </summary>
    public class BlockDefEbDigital : BlockDefEB
    {
        public BlockDefEbDigital()
            : base("1")
        {
            Items.Add(new BlockParameter("EbMwDigitalInput", "", "140;160;340;360;840;860"));
        }
    }
}
