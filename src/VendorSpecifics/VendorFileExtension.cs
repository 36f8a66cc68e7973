/*
 * Pairs a vendor name, serialized as an XML attribute, with that vendor's FileExtensions set,
 * serialized as a child element. The parameterless constructor lets XmlSerializer build it while
 * reading.
 */
using System;
using System.Xml.Serialization;

namespace VendorSpecifics{
    [Serializable]
    public class VendorFileExtension {
        public VendorFileExtension() {}
        public VendorFileExtension(string vendorName, FileExtensions fileExtensions) {
            FileExtensions = fileExtensions;
            VendorName = vendorName;
        }
        private string vendorName;
        private FileExtensions fileExtensions;

        [XmlAttributeAttribute()]public string VendorName{get{return vendorName;} set{vendorName = value;}}
        [XmlElement()]public FileExtensions FileExtensions {get {return fileExtensions;} set{fileExtensions = value;}}

}
}
