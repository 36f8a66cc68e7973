namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    /// <summary>
    /// Basisklasse für die Blockparameter von Eingangswerten 
    /// </summary>
    public class BlockDefEB
    {

        /// <summary>
        /// Selects which sensor value an input block uses; the numbers are device codes and are not
        /// consecutive.
        /// </summary>
        public enum SensorValues
        {
            /// <summary>
            /// Undefiniert
            /// </summary>
            Undefined = -1,
            /// <summary>
            /// Messwert physikalisch
            /// </summary>
            Phys = 0,
            /// <summary>
            /// Temperatur-Messwert
            /// </summary>
            Temp = 5,
            /// <summary>
            /// Elektronischer Abstand - Level Messwert (Flex)
            /// </summary>
            DistLevelFlex67 = 9,
            /// <summary>
            /// HART Primärgröße (PV)
            /// </summary>
            Primary = 11,
            /// <summary>
            /// HART Sekundärgröße (SV)
            /// </summary>
            Secondary = 12,
            /// <summary>
            /// HART Drittgröße (TV)
            /// </summary>
            Third = 13,
            /// <summary>
            /// HART Viertgröße (QV)
            /// </summary>
            Forth = 14,
            /// <summary>
            /// Mittelwert-Funktion
            /// </summary>
            Mitte = 15,
            /// <summary>
            /// FB-Wert (links)
            /// </summary>
            Link = 16,
            /// <summary>
            /// EB-Wert (rechts)
            /// </summary>
            Rechts = 17,
            /// <summary>
            /// Mittelwert Dichte
            /// </summary>
            MwDichte = 18
        }

        /// <summary>
        /// Input block types; the number is passed as a string to the base constructor, e.g. "4"
        /// for Hart.
        /// </summary>
        public enum EbTypes
        {
            Undefined = 0,
            Contact = 1,
            Current = 2,
            Voltage = 3,
            Hart = 4,
            Profibus = 5,
            FF = 6,
        }

        /// <summary>
        /// Derived classes add their own parameters to this collection after the base constructor
        /// has put in the common ones.
        /// </summary>
        protected BlockParameterCollection Items;

        /// <summary>
        /// Konstruktor, basisklasse
        /// </summary>
        /// <param name="type"></param>
        public BlockDefEB(string type)
        {
            // Every input block starts with these five common parameters, in this order.
            Items = new BlockParameterCollection();

            Items.Add(new BlockParameter("EbType", type));
            Items.Add(new BlockParameter("EbValueSel", "0"));
            // A change counter of -1 is the starting value of a new block.
            Items.Add(new BlockParameter("EbChangeCounter", "-1"));
            // These two parameters are limited to the device types in this semicolon list;
            // parameters without a list get "*".
            Items.Add(new BlockParameter("EbMwStatistics", "", "140;160;340;360;840;860"));
            Items.Add(new BlockParameter("EbMwState", "", "140;160;340;360;840;860"));
        }

        /// <summary>
        /// Konstruktor, basisklasse
        /// </summary>
        /// <param name="type"></param>
        public BlockDefEB(string type, string valueSel)
        {
            // Same as the constructor above, but the value selection is given by the caller
            // instead of being "0".
            Items = new BlockParameterCollection();

            Items.Add(new BlockParameter("EbType", type));
            Items.Add(new BlockParameter("EbValueSel", valueSel));
            Items.Add(new BlockParameter("EbChangeCounter", "-1"));
            Items.Add(new BlockParameter("EbMwStatistics", "", "140;160;340;360;840;860"));
            Items.Add(new BlockParameter("EbMwState", "", "140;160;340;360;840;860"));
        }

        public BlockParameterCollection GetBlockParameter()
        {
            // Returns the live collection, not a copy, so changes made by the caller reach this
            // block definition.
            return Items;
        }
    }
}
