/*
 * Keeps the vendor list as a collection keyed by VendorName, matched case-insensitively by
 * upper-casing both names with the "en" culture. Add rejects a vendor already present, while the
 * string indexer's setter replaces a match or appends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace VendorSpecifics{
    [Serializable]
    public class VendorFileExtensionCollection : System.Collections.CollectionBase {
        CultureInfo invariantCulture = new CultureInfo("en");

        public VendorFileExtension this[int index] {get{return (VendorFileExtension)List[index];} set{List[index] = value;}}
        public VendorFileExtension this[string vendorName] {
            get{return GetItemByVendor(vendorName);}
            set{ for(int i=0; i<List.Count; ++i) { 
                if(((VendorFileExtension)List[i]).VendorName.ToUpper(invariantCulture)==vendorName.ToUpper(invariantCulture)) {
                    List[i] = value; 
                    return;
                }
            }
            List.Add(value);
        }}

        /// <summary>
        /// Returns the new index, or 0 without adding when the vendor already exists; the assert
        /// fires only in debug builds.
        /// </summary>
        public int Add(VendorFileExtension value) {
            if(GetItemByVendor(value.VendorName) == null)            return List.Add(value);
            else{
                Debug.Assert(false,"Item already in Collection","Class:"+GetType().Name+" Item:"+value.VendorName);
                return 0;
}
        }
        /// <summary>
        /// These match by object identity rather than by name, and Insert does not apply the
        /// duplicate check.
        /// </summary>
        public int IndexOf(VendorFileExtension value) {return List.IndexOf(value);}
        public void Insert(int index, VendorFileExtension value) {List.Insert(index, value);}
        public void Remove(VendorFileExtension value) {List.Remove(value);}
        public bool Contains(VendorFileExtension value) {return List.Contains(value);} 
        /// <summary>
        /// Returns the first match in list order, or null. A null vendorName, or an item whose
        /// VendorName is null, throws from ToUpper.
        /// </summary>
        public VendorFileExtension GetItemByVendor(string vendorName) {
            for(int i=0; i<List.Count; ++i) { 
                if(((VendorFileExtension)List[i]).VendorName.ToUpper(invariantCulture)==vendorName.ToUpper(invariantCulture)) {
                    return (VendorFileExtension)List[i];
        }}
        return null;
}

    }
}
