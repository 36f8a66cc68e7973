/*
 * Holds eight indexed pairs of value and unit selections, EbValueSel_0 to _7 and EbUnitSel_0 to
 * _7, in one collection. It does not derive from BlockDefEB, so it has none of the EbType,
 * EbValueSel, change-counter or state entries that the other input blocks get.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    /// <summary>
    /// Blockparameter für den Eingang als Primärgröße eines Radarsensors
    /// </summary>
    public class BlockDefEbHartPMobile2
    {
        /// <summary>
        /// Filled once in the constructor. GetBlockParameter hands out this instance itself, so
        /// changes made through it stay in this definition.
        /// </summary>
        protected BlockParameterCollection Items;

        public BlockDefEbHartPMobile2()
        {
            Items = new BlockParameterCollection();

            // Every value selection starts at "255", while every unit selection starts at "0".
            Items.Add(new BlockParameter("EbValueSel_0", "255"));
            Items.Add(new BlockParameter("EbValueSel_1", "255"));
            Items.Add(new BlockParameter("EbValueSel_2", "255"));
            Items.Add(new BlockParameter("EbValueSel_3", "255"));
            Items.Add(new BlockParameter("EbValueSel_4", "255"));
            Items.Add(new BlockParameter("EbValueSel_5", "255"));
            Items.Add(new BlockParameter("EbValueSel_6", "255"));
            Items.Add(new BlockParameter("EbValueSel_7", "255"));

            Items.Add(new BlockParameter("EbUnitSel_0", "0"));
            Items.Add(new BlockParameter("EbUnitSel_1", "0"));
            Items.Add(new BlockParameter("EbUnitSel_2", "0"));
            Items.Add(new BlockParameter("EbUnitSel_3", "0"));
            Items.Add(new BlockParameter("EbUnitSel_4", "0"));
            Items.Add(new BlockParameter("EbUnitSel_5", "0"));
            Items.Add(new BlockParameter("EbUnitSel_6", "0"));
            Items.Add(new BlockParameter("EbUnitSel_7", "0"));
        }

        public BlockParameterCollection GetBlockParameter()
        {
            return Items;
        }
    }

    
}
