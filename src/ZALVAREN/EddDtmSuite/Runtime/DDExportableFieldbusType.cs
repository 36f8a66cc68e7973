using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Tells for which fieldbus an exportable list of a DTM function holds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DDExportableFieldbusType : Attribute
    {
        /// <summary>
        /// Fieldbus types; spellings that name the same bus share one value.
        /// </summary>
        [Flags]
        public enum Types
        {
            HART = 1,
            Profibus = 2,
            PROFIBUS = Profibus,
            ProfibusType = Profibus,
            PA = Profibus,
            Pa = Profibus,
            PpPa = Profibus,
            ProfibusPaType = Profibus,
            Foundation = 4,
            FF = Foundation,
            FOUNDATION_FIELDBUS = Foundation,
            FoundationFieldbusType = Foundation,
            Modbus = 8,
            ProfibusFoundationModbus = Profibus | Foundation | Modbus,
            SdiBus = 16,
            Sdi12 = SdiBus,
            ZALVARENConnect = 32,
            DD = 64
        }

        private readonly Types type;

        public DDExportableFieldbusType(Types type)
        {
            this.type = type;
        }

        public Types Type
        {
            get { return type; }
        }
    }
}
