/*
 * Keeps a list of property definitions that can be loaded from and saved to XML. Each
 * GetPropertiesFor* method asks which definitions apply in one context. It answers by scanning
 * Items once, in stored order, and copying into a new KnownPropertyCollection the items whose
 * matching flag is set. The results hold the same KnownProperty instances as Items. Editing a
 * returned item therefore changes the master list, while adding to or removing from a returned
 * collection does not. KnownPropertyCollection adds lookup by exact name on top of List.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Editor
{
    /// <summary>
    /// Root object for XML serialization; its only state is the Items list, and every query method
    /// reads that list without changing it.
    /// </summary>
    public class KnownProperties
    {
        
        /// <summary>
        /// Makes XmlSerializer write and read each entry of the array as a KnownProperty element.
        /// </summary>
        [XmlArrayItem(typeof(KnownProperty))]
        public KnownPropertyCollection Items;

        /// <summary>
        /// Items starts as an empty collection, so a fresh instance or one deserialized from XML
        /// without items gives empty results from every filter rather than throwing.
        /// </summary>
        public KnownProperties()
        {
            Items = new KnownPropertyCollection();
        }

        /// <summary>
        /// Filters on UsableInParameter. A KnownProperty built with the default constructor has
        /// this flag set, so it is included unless the XML turns it off.
        /// </summary>
        public KnownPropertyCollection GetPropertiesForParameter()
        {
            KnownPropertyCollection outCol = new KnownPropertyCollection();
            foreach (KnownProperty item in Items)
            {
                if (item.UsableInParameter)
                    outCol.Add(item);
            }
            return outCol;
        }

        /// <summary>
        /// Filters on UsableInTransaction, which is false by default, so only definitions that set
        /// it explicitly come back.
        /// </summary>
        public KnownPropertyCollection GetPropertiesForTransaction()
        {
            KnownPropertyCollection outCol = new KnownPropertyCollection();
            foreach (KnownProperty item in Items)
            {
                if (item.UsableInTransaction)
                    outCol.Add(item);
            }
            return outCol;
        }

        /// <summary>
        /// Filters on UsableInPage, which defaults to true.
        /// </summary>
        public KnownPropertyCollection GetPropertiesForPages()
        {
            KnownPropertyCollection outCol = new KnownPropertyCollection();
            foreach (KnownProperty item in Items)
            {
                if (item.UsableInPage)
                    outCol.Add(item);
            }
            return outCol;
        }

        /// <summary>
        /// Page elements are selected by the UsableInEditField flag; there is no separate
        /// page-element flag.
        /// </summary>
        public KnownPropertyCollection GetPropertiesForPageElements()
        {
            KnownPropertyCollection outCol = new KnownPropertyCollection();
            foreach (KnownProperty item in Items)
            {
                if (item.UsableInEditField)
                    outCol.Add(item);
            }
            return outCol;
        }

        /// <summary>
        /// Filters on UsableInTreeNode, which defaults to true.
        /// </summary>
        public KnownPropertyCollection GetPropertiesForTreeNode()
        {
            KnownPropertyCollection outCol = new KnownPropertyCollection();
            foreach (KnownProperty item in Items)
            {
                if (item.UsableInTreeNode)
                    outCol.Add(item);
            }
            return outCol;
        }

        /// <summary>
        /// Filters on UsableInEnumeration, which is off by default.
        /// </summary>
        public KnownPropertyCollection GetPropertiesForEnumeration()
        {
            KnownPropertyCollection outCol = new KnownPropertyCollection();
            foreach (KnownProperty item in Items)
            {
                if (item.UsableInEnumeration)
                    outCol.Add(item);
            }
            return outCol;
        }

        /// <summary>
        /// Device exceptions are selected by the UsableForParameterExceptions flag.
        /// </summary>
        public KnownPropertyCollection GetPropertiesForDeviceExceptions()
        {
            KnownPropertyCollection outCol = new KnownPropertyCollection();
            foreach (KnownProperty item in Items)
            {
                if (item.UsableForParameterExceptions)
                    outCol.Add(item);
            }
            return outCol;
        }

        /// <summary>
        /// Filters on UsableInEnumerationCondition, which is off by default.
        /// </summary>
        public KnownPropertyCollection GetPropertiesForEnumerationConditions()
        {
            KnownPropertyCollection outCol = new KnownPropertyCollection();
            foreach (KnownProperty item in Items)
            {
                if (item.UsableInEnumerationCondition)
                    outCol.Add(item);
            }
            return outCol;
        }

        /// <summary>
        /// The only filter not driven by a flag; it selects by name pattern, so a new property
        /// joins this set just by being named accordingly.
        /// </summary>
        public KnownPropertyCollection GetPropertiesForDeviceSupport()
        {
            KnownPropertyCollection outCol = new KnownPropertyCollection();
            foreach (KnownProperty item in Items)
            {
                // Both tests are case-insensitive, and `&` evaluates both sides; Name must be
                // non-null. Example: "SensorDeviceSupport" is included, "DeviceSupport" is
                // excluded because it also starts with the suffix, and "DeviceSupportMode" is
                // excluded because it does not end with it.
                if (item.Name.ToLower().EndsWith("devicesupport") & !item.Name.ToLower().StartsWith("devicesupport"))
                    outCol.Add(item);
            }
            return outCol;
        }

        /// <summary>
        /// Filters on UsableInWizard, which is off by default.
        /// </summary>
        public KnownPropertyCollection GetPropertiesForWizard()
        {
            KnownPropertyCollection outCol = new KnownPropertyCollection();
            foreach (KnownProperty item in Items)
            {
                if (item.UsableInWizard)
                    outCol.Add(item);
            }
            return outCol;
        }

        /// <summary>
        /// Filters on UsableInTable, which is off by default.
        /// </summary>
        public KnownPropertyCollection GetPropertiesForUsableInTable()
        {
            KnownPropertyCollection outCol = new KnownPropertyCollection();
            foreach (KnownProperty item in Items)
            {
                if (item.UsableInTable)
                    outCol.Add(item);
            }
            return outCol;
        }

    }

    #region KnownProperty

    /// <summary>
    /// One property definition: its name, description, default value, return type, the contexts it
    /// may be used in, and a set of target flags.
    /// </summary>
    public class KnownProperty
    {
        /// <summary>
        /// Declared value type of the property; the constructor picks tString. XmlSerializer writes
        /// it by member name, such as "tInt".
        /// </summary>
        public enum AttributeReturnTypes
        {
            tUndefined,
            tInt,
            tDouble,
            tString,
            tBool
        }

        private string name;
        private string description;
        private bool mustBeFunction;
        private bool usableInParameter;
        private bool usableInTransaction;
        private bool usableInPage;
        private bool usableInEditField;
        private bool usableInTreeNode;
        private bool usableForParameterExceptions;
        private bool usableInEnumeration;
        private bool usableInEnumerationCondition;
        private bool usableInWizard;
        private bool usableInTable;
        private bool mandatory;

        private string defaultValue;
        private AttributeReturnTypes returnType;

        private bool general_Target;
        private bool dtm_Target;
        private bool edd_Target;
        private bool onlinehelp_Target;
        private bool ksp_Target;
        private bool suite_Target;
        private bool iolink_Target;

        /// <summary>
        /// Sets the defaults that remain for any attribute missing from the XML, because
        /// XmlSerializer runs this constructor before it applies attributes. By default a property
        /// is usable in parameter, page, edit-field and tree-node contexts, returns a string, and
        /// targets only General.
        /// </summary>
        public KnownProperty()
        {
            name = "";
            description = "";
            mustBeFunction = false;
            usableInParameter = true;
            usableInTransaction = false;
            usableInPage = true;
            usableInEditField = true;
            usableInTreeNode = true;
            usableForParameterExceptions = false;
            usableInEnumeration = false;
            usableInEnumerationCondition = false;
            usableInWizard = false;
            usableInTable = false;
            mandatory = false;

            defaultValue = "";
            returnType = AttributeReturnTypes.tString;

            general_Target = true;
            suite_Target = false;
            onlinehelp_Target = false;
            edd_Target = false;
            dtm_Target = false;
            ksp_Target = false;
            iolink_Target = false;
        }

        /// <summary>
        /// Key for KnownPropertyCollection lookups, where matching is exact and case-sensitive;
        /// GetPropertiesForDeviceSupport instead matches it case-insensitively.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlAttribute]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Item have to be refered via a function
        /// </summary>
        [XmlAttribute]
        public bool MustBeFunction
        {
            get { return mustBeFunction; }
            set { mustBeFunction = value; }
        }

        [XmlAttribute]
        public bool UsableInParameter
        {
            get { return usableInParameter; }
            set { usableInParameter = value; }
        }

        [XmlAttribute]
        public bool UsableInTransaction
        {
            get { return usableInTransaction; }
            set { usableInTransaction = value; }
        }

        [XmlAttribute]
        public bool UsableForParameterExceptions
        {
            get { return usableForParameterExceptions; }
            set { usableForParameterExceptions = value; }
        }

        [XmlAttribute]
        public bool UsableInPage
        {
            get { return usableInPage; }
            set { usableInPage = value; }
        }

        [XmlAttribute]
        public bool UsableInEditField
        {
            get { return usableInEditField; }
            set { usableInEditField = value; }
        }

        [XmlAttribute]
        public bool UsableInTreeNode
        {
            get { return usableInTreeNode; }
            set { usableInTreeNode = value; }
        }

        [XmlAttribute]
        public bool UsableInEnumeration
        {
            get { return usableInEnumeration; }
            set { usableInEnumeration = value; }
        }

        [XmlAttribute]
        public bool UsableInEnumerationCondition
        {
            get { return usableInEnumerationCondition; }
            set { usableInEnumerationCondition = value; }
        }

        [XmlAttribute]
        public bool UsableInWizard
        {
            get { return usableInWizard; }
            set { usableInWizard = value; }
        }

        [XmlAttribute]
        public bool UsableInTable
        {
            get { return usableInTable; }
            set { usableInTable = value; }
        }

        [XmlAttribute]
        public AttributeReturnTypes ReturnType
        {
            get { return returnType; }
            set { returnType = value; }
        }

        /// <summary>
        /// Stored as text whatever ReturnType says; nothing in this file parses it against that
        /// type.
        /// </summary>
        [XmlAttribute]
        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        [XmlAttribute]
        public bool Mandatory
        {
            get { return mandatory; }
            set { mandatory = value; }
        }

        /// <summary>
        /// The target flags are independent booleans, not an exclusive choice. A property can have
        /// several set, or none once General_Target is cleared.
        /// </summary>
        [XmlAttribute]
        public bool General_Target
        {
            get { return general_Target; }
            set { general_Target = value; }
        }

        [XmlAttribute]
        public bool EDD_Target
        {
            get { return edd_Target; }
            set { edd_Target = value; }
        }

        [XmlAttribute]
        public bool DTM_Target
        {
            get { return dtm_Target; }
            set { dtm_Target = value; }
        }

        [XmlAttribute]
        public bool Onlinehelp_Target
        {
            get { return onlinehelp_Target; }
            set { onlinehelp_Target = value; }
        }

        [XmlAttribute]
        public bool KSP_Target
        {
            get { return ksp_Target; }
            set { ksp_Target = value; }
        }

        [XmlAttribute]
        public bool Suite_Target
        {
            get { return suite_Target; }
            set { suite_Target = value; }
        }

        [XmlAttribute]
        public bool IOLink_Target
        {
            get { return iolink_Target; }
            set { iolink_Target = value; }
        }

    }

    /// <summary>
    /// List of property definitions that can also be addressed by Name; entries with the same name
    /// are allowed, but name lookups only ever reach the first one.
    /// </summary>
    public class KnownPropertyCollection : List<KnownProperty>
    {
        /// <summary>
        /// Reading by name returns the first match or null. Writing replaces the first match in
        /// place, keeping its position, or appends when no entry has that name, so assigning never
        /// creates a second entry for an existing name.
        /// </summary>
        public KnownProperty this[string name]
        {
            get { return GetItemByName(name); }
            set
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Name == name)
                    {
                        this[i] = value;
                        return;
                    }
                }
                this.Add(value);
            }
        }

        /// <summary>
        /// Linear scan with ordinal, case-sensitive string equality; returns null when nothing
        /// matches.
        /// </summary>
        public KnownProperty GetItemByName(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                {
                    return this[i];
                }
            }
            return null;
        }
    }

    #endregion
}
