using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Tells for which platform an exportable list of a DTM function holds; without a type the
    /// list is not bound to a platform.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DDExportablePlattformType : Attribute
    {
        public enum Types
        {
            PDM = 1,
            P2,
            HW_RM8_PNL
        }

        private readonly Types type;

        public DDExportablePlattformType()
        {
        }

        public DDExportablePlattformType(Types type)
        {
            this.type = type;
        }

        public Types Type
        {
            get { return type; }
        }
    }
}
