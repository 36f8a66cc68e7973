/*
 * An attribute that holds a vendor id string, and a static property that returns the id from this
 * attribute on the assembly containing this code, or a built-in default when the assembly has
 * none.
 */
using System;
using System.Reflection;

namespace SilPrinter
{
    public class DtmVendor : Attribute
    {
        readonly string id;

        public DtmVendor(string id)
        {
            this.id = id;
        }

        public string GetId()
        {
            return id;
        }
        public static string Id
        {
            get
            {
                string vendorId = "ZALVAREN";

                // Only assembly-level attributes are checked, so the attribute on a class does not
                // change the result.
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(DtmVendor), false);
                if (attributes.Length > 0)
                {
                    // If the attribute appears more than once, only the first is used.
                    DtmVendor vendor = attributes[0] as DtmVendor;
                    if (vendor != null)
                    {
                        vendorId = vendor.GetId();
                    }
                }

                return vendorId;
            }
        }
    }
}
