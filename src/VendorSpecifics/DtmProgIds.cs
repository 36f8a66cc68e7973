/*
 * Holds DTM ProgId entries in an XML-serializable form. DtmProgIds wraps a DtmProgIdCollection,
 * and each DtmProgId carries its fields as XML attributes. The collection keys items by ProgId,
 * compared case-insensitively by upper-casing both sides, and Add refuses a second item with the
 * same key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Xml.Serialization;

namespace VendorSpecifics{
    [Serializable]
    public class DtmProgIds {
        public DtmProgIds() { }
        private DtmProgIdCollection dtmProgIdCols;

        /// <summary>
        /// Each collection element is written as a ProgId element inside the DtmProgIdCols array
        /// element.
        /// </summary>
        [XmlArrayItem("ProgId")]
        public DtmProgIdCollection DtmProgIdCols { get { return dtmProgIdCols; } set { dtmProgIdCols = value; } }
    }

    [Serializable]
    public class DtmProgIdCollection : System.Collections.CollectionBase {
        /// <summary>
        /// Holds the "en" culture, not CultureInfo.InvariantCulture; every ProgId comparison below
        /// upper-cases with its rules.
        /// </summary>
        CultureInfo invariantCulture = new CultureInfo("en");

        public DtmProgIdCollection() { }
        public DtmProgId this[int index] { get { return (DtmProgId)List[index]; } set { List[index] = value; } }
        /// <summary>
        /// Get returns null when no ProgId matches. Set replaces the first item whose ProgId
        /// matches case-insensitively and otherwise appends, so it never creates a duplicate key. A
        /// null key throws from ToUpper.
        /// </summary>
        public DtmProgId this[string progId] {
            get {return GetItemByProgId(progId);}
            set { for(int i=0; i<List.Count; ++i) {
                    if(((DtmProgId)List[i]).ProgId.ToUpper(invariantCulture)==progId.ToUpper(invariantCulture)) {
                        List[i] = value;
                        return;
                    }
                }
                List.Add(value);
            }
        }

        /// <summary>
        /// Adds only when no item shares the ProgId and returns the new index. On a duplicate it
        /// asserts in debug builds and returns 0 without adding.
        /// </summary>
        public int Add(DtmProgId value) {
            if(GetItemByProgId(value.ProgId) == null) return List.Add(value);
            else{
                Debug.Assert(false,"Item already in Collection","Class:"+GetType().Name+" Item:"+value.ProgId);
                return 0;
}
        }
        /// <summary>
        /// These four use the list's object equality, not ProgId matching; DtmProgId does not
        /// override Equals, so they match by reference. Insert also skips the duplicate check that
        /// Add applies.
        /// </summary>
        public int IndexOf(DtmProgId value) { return List.IndexOf(value); }
        public void Insert(int index, DtmProgId value) { List.Insert(index, value); }
        public void Remove(DtmProgId value) { List.Remove(value); }
        public bool Contains(DtmProgId value) { return List.Contains(value); }

        /// <summary>
        /// Linear scan that returns the first case-insensitive match, or null. A null argument, or
        /// an item whose ProgId is null, throws NullReferenceException.
        /// </summary>
        public DtmProgId GetItemByProgId(string progId) {
            for(int i=0; i<List.Count; ++i) {
                    if(((DtmProgId)List[i]).ProgId.ToUpper(invariantCulture)==progId.ToUpper(invariantCulture)) {
                        return (DtmProgId)List[i];
                    }
            }
            return null;
        }
    }

    [Serializable]
    public class DtmProgId {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create items while reading.
        /// </summary>
        public DtmProgId() { }

        /// <summary>
        /// isVbWrapper is false when omitted.
        /// </summary>
        internal DtmProgId(string progId, string familyName,string classId, string fileNameVb,string fileNameDn,string configFile,bool isVbWrapper = false) {
            ProgId = progId;
            FamilyName = familyName;
            ClassId = classId;
            FileNameVb = fileNameVb;
            FileNameDn = fileNameDn;
            ConfigFile = configFile;
            IsVbWrapper = isVbWrapper;
        }

        private string progId;
        private string familyName;
        private string classId;
        private string fileNameVb;
        private string fileNameDn;
        private bool isVbWrapper;
        private string configFile;

        [XmlAttributeAttribute()]
        public string ProgId { get { return progId; } set { progId = value; } }
        [XmlAttributeAttribute()]
        public string FamilyName { get { return familyName; } set { familyName = value; } }
        [XmlAttributeAttribute()]
        public string ClassId { get { return classId; } set { classId = value; } }
        [XmlAttributeAttribute()]
        public string FileNameVb { get { return fileNameVb; } set { fileNameVb = value; } }
        [XmlAttributeAttribute()]
        public string FileNameDn { get { return fileNameDn; } set { fileNameDn = value; } }
        [XmlAttributeAttribute()]
        public bool IsVbWrapper { get { return isVbWrapper; } set { isVbWrapper = value; } }
        [XmlAttributeAttribute()]
        public string ConfigFile { get { return configFile; } set { configFile = value; } }
    }
}
