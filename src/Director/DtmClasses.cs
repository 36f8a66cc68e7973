/*
 * Builds two XML-serializable lists of DTM wrapper entries, one for enabled wrappers and one for
 * wrappers to remove, and tracks whether any wrapper was enabled. InitStandardValues walks
 * Register.DtmWrapper and sends each wrapper to AddDtm or AddDtmToRemove, depending on whether its
 * upper-cased name is in the caller's list. Those methods build a DtmClass and pass it to
 * DtmClassCollection.Add, which drops any name already in that same collection. DtmClassCollection
 * is a CollectionBase with typed index and name access, and DtmClass holds the per-wrapper strings
 * and flag as XML attributes.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Diagnostics;
using VendorSpecifics;

namespace Director
{
    [Serializable]
    public class DtmClasses
    {
        #region private

        /// <summary>
        /// Exposed through DtmRootPath as an XML attribute and starts empty; nothing in this class
        /// reads it.
        /// </summary>
        protected string dtmRootPath;
        /// <summary>
        /// Backs ContaionsDnNames; InitStandardValues turns it on once any enabled wrapper is
        /// found.
        /// </summary>
        protected bool bWithDnNames;

        #endregion

        /// <summary>
        /// Both collections are created here so later Clear and Add calls need no null checks.
        /// XmlSerializer also needs this public parameterless constructor.
        /// </summary>
        public DtmClasses()
        {
            dtmClassCollection = new DtmClassCollection();
            dtmClassCollectionUnused = new DtmClassCollection();

            dtmRootPath = "";
            bWithDnNames = false;
        }

        [XmlAttribute]
        public string DtmRootPath
        {
            get { return dtmRootPath; }
            set { dtmRootPath = value; }
        }
        [XmlAttribute]
        public bool ContaionsDnNames
        {
            get { return bWithDnNames; }
            set { bWithDnNames = value; }
        }

        // to generic for xml serialisation....
        [XmlArrayItem(typeof(DtmClass))]
        public DtmClassCollection dtmClassCollection;
        /// <summary>
        /// The two collections are checked for duplicates separately, so the same name can sit in
        /// both if added through both methods directly.
        /// </summary>
        [XmlArrayItem(typeof(DtmClass))]
        public DtmClassCollection dtmClassCollectionUnused;


        /// <summary>
        /// Rebuilds both lists from the register. For example, a wrapper named "abc" with "ABC" in
        /// enabledProgIds goes to dtmClassCollection, with File set to its FileNameVb and NewFile
        /// set to its FileNameDn.
        /// </summary>
        public void InitStandardValues(List<string> enabledProgIds)
        {
            Trace.Indent();
            Trace.WriteLine("+ InitStandardValues", "DtmDirector DtmClasses");
            try
            {
                // Both lists are cleared first, so each wrapper ends up in exactly one of them.
                dtmClassCollection.Clear();
                dtmClassCollectionUnused.Clear();

                // List order follows register order, and a later wrapper whose name repeats an
                // earlier one is dropped by Add.
                for (int i = 0; i < Register.DtmWrapper.Length; i++)
                {
                    Register.Wrapper wrapper = Register.DtmWrapper[i];

                    // The lookup uses the upper-case name, so enabledProgIds must hold upper-case
                    // entries to match.
                    if (!enabledProgIds.Contains(wrapper.Name.ToUpperInvariant()))
                    {
                        AddDtmToRemove(wrapper.Name, wrapper.ClassId, wrapper.FileNameVb, wrapper.FileNameDn, wrapper.IsVbWrapper);
                    }
                    else
                    {
                        AddDtm(wrapper.Name, wrapper.ClassId, wrapper.FileNameVb, wrapper.FileNameDn, wrapper.IsVbWrapper);
                        // Set once any wrapper is enabled and never reset to false in this method.
                        bWithDnNames = true;
                    }
                }
            }
            catch (LoadXmlException ex)
            {
                // Entries added before the exception stay in the lists, and the closing trace and
                // unindent still run.
                Trace.WriteLine("InitStandardValues Error: "+ex.Message, "DtmDirector DtmClasses");
            }
            Trace.WriteLine("- InitStandardValues", "DtmDirector DtmClasses");
            Trace.Unindent();
        }

        /// <summary>
        /// NewFile keeps the empty default from the DtmClass constructor.
        /// </summary>
        public int AddDtm(string sName, string sClassId, string sFileName, bool isVbWrapper)
        {
            DtmClass dtmClass = new DtmClass();

            dtmClass.Name = sName;
            dtmClass.ClassId = sClassId;
            dtmClass.File = sFileName;
            dtmClass.IsVBWrapper = isVbWrapper;

            // A name already in the list is not added and 0 is returned, the same as a real insert
            // at index 0.
            return (dtmClassCollection.Add(dtmClass));
        }

        /// <summary>
        /// Returns the new index, or 0 when the name is already present.
        /// </summary>
        public int AddDtm(string sName, string sClassId, string sFileName, string sNewFileName, bool isVbWrapper)
        {
            DtmClass dtmClass = new DtmClass();

            dtmClass.Name = sName;
            dtmClass.ClassId = sClassId;
            dtmClass.File = sFileName;
            dtmClass.NewFile = sNewFileName;
            dtmClass.IsVBWrapper = isVbWrapper;

            return (dtmClassCollection.Add(dtmClass));
        }

        /// <summary>
        /// This overload always marks the entry as not a VB wrapper and leaves NewFile empty.
        /// </summary>
        public int AddDtmToRemove(string sName, string sClassId, string sFileName)
        {
            DtmClass dtmClass = new DtmClass();

            dtmClass.Name = sName;
            dtmClass.ClassId = sClassId;
            dtmClass.File = sFileName;
            dtmClass.IsVBWrapper = false;

            return (dtmClassCollectionUnused.Add(dtmClass));
        }

        /// <summary>
        /// Mirrors the five-argument AddDtm but targets dtmClassCollectionUnused.
        /// </summary>
        public int AddDtmToRemove(string sName, string sClassId, string sFileName, string sNewFileName, bool vbWrapper)
        {
            DtmClass dtmClass = new DtmClass();

            dtmClass.Name = sName;
            dtmClass.ClassId = sClassId;
            dtmClass.File = sFileName;
            dtmClass.NewFile = sNewFileName;
            dtmClass.IsVBWrapper = vbWrapper;

            return (dtmClassCollectionUnused.Add(dtmClass));
        }
    }

    /// <summary>
    /// Wraps CollectionBase's inner List and casts items to DtmClass on read.
    /// </summary>
    [Serializable]
    public class DtmClassCollection : CollectionBase
    {
        /// <summary>
        /// The setter replaces the entry at that position without checking for a duplicate name.
        /// </summary>
        public DtmClass this[int index]
        {
            get
            {
                return ((DtmClass)List[index]);
            }
            set
            {
                List[index] = value;
            }
        }

        //Dies ist eine Überladung für die nächste Primary
        public DtmClass this[string name]
        {
            // Returns null when no entry has that exact name.
            get { return GetItemByName(name); }
            // Replaces the first entry whose Name matches, or appends the value. The value's own
            // Name is not checked, so setting ["A"] to an item named "B" leaves an entry named "B"
            // where "A" was.
            set
            {
                for (int s = 0; s < List.Count; s++)
                {
                    if (((DtmClass)List[s]).Name == name)
                    {
                        List[s] = value; return;
                    }
                }
                List.Add(value);
            }
        }

        /// <summary>
        /// Names are compared by exact, case-sensitive match.
        /// </summary>
        public int Add(DtmClass value)
        {
            // The duplicate check is a linear scan. On success it returns the index that List.Add
            // reports.
            if (GetItemByName(value.Name) == null)
            {
                return (List.Add(value));
            }
            return 0;
        }

        /// <summary>
        /// IndexOf, Remove and Contains compare object references, not names.
        /// </summary>
        public int IndexOf(DtmClass value)
        {
            return (List.IndexOf(value));
        }

        /// <summary>
        /// Insert skips the name check, so duplicates can enter this way.
        /// </summary>
        public void Insert(int index, DtmClass value)
        {
            List.Insert(index, value);
        }

        public void Remove(DtmClass value)
        {
            List.Remove(value);
        }

        public bool Contains(DtmClass value)
        {
            return (List.Contains(value));
        }

        /// <summary>
        /// Scans from the start and returns the first match, so with duplicates the earliest entry
        /// wins.
        /// </summary>
        public DtmClass GetItemByName(string name)
        {
            for (int i = 0; i < List.Count; i++)
            {
                if (((DtmClass)List[i]).Name == name)
                {
                    return ((DtmClass)List[i]);
                }
            }
            return null;
        }
    }

    /// <summary>
    /// One wrapper entry. Every field is written as an XML attribute, so it serializes as a single
    /// element.
    /// </summary>
    [Serializable]
    public class DtmClass
    {
        private string name;
        private string id;
        private string file;
        private string fileNew;
        private bool isVBWrapper;

        /// <summary>
        /// All strings start empty rather than null, so serialized attributes and name comparisons
        /// do not see null.
        /// </summary>
        public DtmClass()
        {
            name = "";
            id = "";
            file = "";
            fileNew = "";
            isVBWrapper = false;
        }

        /// <summary>
        /// The setters accept null, which replaces the empty default set by the constructor.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        [XmlAttribute]
        public string ClassId
        {
            get { return id; }
            set { id = value; }
        }
        [XmlAttribute]
        public string File
        {
            get { return file; }
            set { file = value; }
        }
        [XmlAttribute]
        public string NewFile
        {
            get { return fileNew; }
            set { fileNew = value; }
        }
        [XmlAttribute]
        public bool IsVBWrapper
        {
            get { return isVBWrapper; }
            set { isVBWrapper = value; }
        }
    }
}
