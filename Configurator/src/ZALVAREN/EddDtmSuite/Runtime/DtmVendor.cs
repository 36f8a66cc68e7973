using System;
using System.Reflection;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Internal helper for setting the vendor.
    /// <para>
    /// The attribute can be set in your DTM DLL.
    /// </para>
    /// </summary>
    public class DtmVendor : Attribute
    {
        private String id;

        public DtmVendor(String id)
        {
            this.id = id;
        }

        public String GetId()
        {
            return id;
        }

        /// <summary>
        /// **Vendor**: the vendor of the executing assembly.
        /// <para>
        /// By default, this is "ZALVAREN", but it can also be set in 
        /// DTM DLL with an attribute.
        /// </para>
        /// </summary>
        public static String Id
        {
            get
            {
                string defaultValue = "ZALVAREN";
                // GetExecutingAssembly is the assembly this code is compiled into, not the calling
                // one, so the attribute only counts when it is applied at assembly level in that
                // same assembly.
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (DtmVendor), false);
                if (attributes.Length > 0)
                {
                    // Only the first attribute found is used.
                    DtmVendor id = attributes[0] as DtmVendor;
                    if (id != null)
                    {
                        // A null passed to the constructor replaces the default, so Id can return
                        // null.
                        defaultValue = id.GetId();
                    }
                }
                return defaultValue;
            }
        }
    }
}
