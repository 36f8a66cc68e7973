using System;
using System.Reflection;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Class to read vendor lock ids from assembly
    /// </summary>
    public class DtmVendor : Attribute
    {
        private string id;

        public DtmVendor(string id)
        {
            this.id = id;
        }

        public string GetId()
        {
            return id;
        }

        /// <summary>
        /// Returns VendorId from assembly, use easy attribute definition
        /// </summary>
        public static string Id
        {
            get
            {
                string _id = "ZALVAREN";    //default

                // Looks only in the assembly holding this class, not the calling one, and ignores
                // inherited attributes.
                object[] _attributeArray = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(DtmVendor), false);
                if (_attributeArray.Length > 0)
                {
                    // Only the first attribute counts if several are applied; without one the
                    // default vendor id stays.
                    DtmVendor _dtmVendor = _attributeArray[0] as DtmVendor;
                    if (_dtmVendor != null)
                    {
                        _id = _dtmVendor.GetId();
                    }
                }

                return _id;
            }
        }

    }
}
