using System;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Attribute for linking a DTM context to the XML save file
    /// Currently only one attribute at a time is supported
    /// </summary>
    public class DtmVendor : Attribute
    {
        /// <summary>
        /// String vendor identifier
        /// </summary>
        string id;

        #region Constructors
        /// <summary>
        /// A null id is stored as is, and Id then returns it instead of the default.
        /// </summary>
        public DtmVendor(string id)
        {
            this.id = id;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Accessor function for the vendor identifier.
        /// </summary>
        /// <returns>Vendor identifier in string format</returns>
        public string GetId()
        {
            return id;
        }

        /// <summary>
        /// Retrieves the vendor identifier. If the executing assembly does not 
        /// specify a DtmVendor attribute, the function returns
        /// the default "ZALVAREN" identifier.
        /// </summary>
        public static string Id
        {
            // GetExecutingAssembly returns the assembly holding this code, so the attribute is
            // looked up on this library, not on the calling application.
            get
            {
                // default value vendor ID value
                string vendorId = "ZALVAREN";
                // retrieve possible custom attribute of the executing assembly for vendor ID
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(DtmVendor), false);
                // try to access the vendor ID
                if (attributes.Length > 0)
                {
                    // Only the first DtmVendor attribute is used; any others are ignored.
                    DtmVendor vendor = attributes[0] as DtmVendor;
                    if (vendor != null)
                        vendorId = vendor.GetId();
                }

                return vendorId;
            }
        }
        #endregion
    }
}
