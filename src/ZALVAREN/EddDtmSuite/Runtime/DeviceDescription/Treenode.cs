/*
 * Models one page of a device description page tree: its child pages in Items, label, filter and
 * user attributes, an optional ArrayDef and a list of typed properties, all mapped to XML
 * attributes and elements. The UsedByEdd and UsedByDtm flags are not fields; they are read from
 * and written to boolean constant entries in PropertyList, and an entry is created the first time
 * a flag is set. FindSubPage walks the subtree depth first. CompareTo checks a node's own
 * attributes, ArrayDef and properties without descending into children. Clone builds a flat copy
 * with fresh property objects.
 */
using System;
using System.Xml.Serialization;
using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;
using Newtonsoft.Json;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{

    /// <summary>
    /// Page tree node; Items holds the child pages recursively.
    /// </summary>
    public class Treenode : INamedItem
    {
        /// <summary>
        /// Serialized through the Name property below; the constructor leaves it null, so an
        /// unnamed node matches only a FindSubPage search for null.
        /// </summary>
        [XmlAttribute]
        private string					name;

        /// <summary>
        /// Child pages, written as an Items array of Treenode elements; FindSubPage recurses
        /// through this list, while CompareTo and Clone ignore it.
        /// </summary>
        [XmlArray("Items")]
        [XmlArrayItem(typeof(Treenode))]
        public TreenodeCollection		Items;

        private string					label;
        private string					labelId;
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned; CompareTo therefore treats
        /// null and "" as different page names.
        /// </summary>
        private string pageName;
        
        private string deviceTypes;
        private string deviceTypesForOnlinehelp;
        private bool partOfEddTable;

        /// <summary>
        /// Both flags default to false because the constructor does not assign them.
        /// </summary>
        private bool					usedOnline;
        private bool					usedOffline;

        private string					dtmUser;
        private string					fdtUser;
        private string					note;
        
        /// <summary>
        /// Listing each concrete property kind lets XmlSerializer record and restore the subtype of
        /// every entry; this list also holds the UsedByEdd and UsedByDtm flags.
        /// </summary>
        [XmlArray("PropertyList")]
        [XmlArrayItem(typeof(ElementProperty)),
        XmlArrayItem(typeof(ElementPropertyConst)),
        XmlArrayItem(typeof(ElementPropertyMethod)),
        XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties	PropertyList;

        /// <summary>
        /// Null unless assigned; XmlSerializer writes no ArrayDef element for a null value, and
        /// Clone never copies it.
        /// </summary>
        [XmlElement(typeof(BlockArrayDef),ElementName = "ArrayDef")]
        public BlockArrayDef		ArrayDef;


        public Treenode()
        {
            // Most strings start as "" rather than null, so a fresh node and one whose Label was
            // explicitly set to "" compare equal.
            label = "";
            labelId ="";
            Items=new TreenodeCollection();
            PropertyList=new ElementProperties();
            dtmUser="";
            fdtUser="";
            // "*" is the default for both device type filters.
            deviceTypes="*";
            deviceTypesForOnlinehelp = "*";
            ArrayDef= null;
            note="";
            partOfEddTable = false;
        }

        [XmlAttribute("Label")]
        public string Label
        {
            get { return label; }
            set { label=value; }
        }

        [XmlAttribute("LabelId")]
        public string LabelId
        {
            get { return labelId; }
            set { labelId=value; }
        }

        [XmlAttribute("DtmUser")]
        public string DtmUser
        {
            get { return dtmUser; }
            set { dtmUser=value; }
        }


        [XmlAttribute("FdtUser")]
        public string FdtUser
        {
            get { return fdtUser; }
            set { fdtUser=value; }
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return name; }
            set { name=value; }
        }


        [XmlIgnore]
        [JsonIgnore]
        public bool UsedByEdd
        {
            get
            {
                // A missing entry, or one of another property kind, reads as false without adding
                // anything; Convert.ToBoolean accepts "True" or "False" in any case, so other text
                // throws FormatException.
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByEdd") as ElementPropertyConst;
                if(prop != null)
                {
                    return Convert.ToBoolean(prop.ConstValue);
                }
                else
                    return false;

            }
            set 
            {
                // bool.ToString gives "True" or "False", which the getter parses back. The first
                // set adds an entry, raising PropertyList.Count by one, so CompareTo then fails
                // against a copy taken before.
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByEdd") as ElementPropertyConst;
                if(prop != null)
                {
                    prop.ConstValue = value.ToString();
                }
                else
                {
                    prop = new ElementPropertyConst();
                    prop.Name = "UsedByEdd";
                    prop.ReturnType = AttributeReturnTypes.tBool;
                    prop.ConstValue = value.ToString();
                    PropertyList.Add(prop);
                }
            }
        }

        [XmlAttribute("PartOfEddTable")]
        public bool PartOfEddTable
        {
            get { return partOfEddTable; }
            set { partOfEddTable = value; }
        }


        [XmlIgnore]
        [JsonIgnore]
        public bool UsedByDtm
        {
            get
            {
                // Same lookup and fallback as UsedByEdd, but on its own UsedByDtm entry.
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByDtm") as ElementPropertyConst;
                if(prop != null)
                {
                    return Convert.ToBoolean(prop.ConstValue);
                }
                else
                    return false;

            }
            set 
            {
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByDtm") as ElementPropertyConst;
                if(prop != null)
                {
                    prop.ConstValue = value.ToString();
                }
                else
                {
                    prop = new ElementPropertyConst();
                    prop.Name = "UsedByDtm";
                    prop.ReturnType = AttributeReturnTypes.tBool;
                    prop.ConstValue = value.ToString();
                    PropertyList.Add(prop);
                }
            }
        }

        [XmlAttribute("UsedOnline")]
        public bool UsedOnline
        {
            get { return usedOnline; }
            set { usedOnline=value; }
        }

        [XmlAttribute("UsedOffline")]
        public bool UsedOffline
        {
            get { return usedOffline; }
            set { usedOffline=value; }
        }

        [XmlAttribute("PageName")]
        public string PageName
        {
            get { return pageName; }
            set { pageName=value; }
        }

        [XmlAttribute("DeviceTypes")]
        public string DeviceTypes
        {
            get { return deviceTypes; }
            set { deviceTypes=value; }
        }

        [XmlAttribute("DeviceTypesForOnlineHelp")]
        public string DeviceTypesForOnlineHelp
        {
            get { return deviceTypesForOnlinehelp; }
            set { deviceTypesForOnlinehelp=value; }
        }

        [XmlAttribute("Note")]
        public string Note
        {
            get { return note; }
            set { note=value; }
        }

        /// <summary>
        /// Depth-first search through all child levels, returning the first node with the given
        /// name; null children are skipped.
        /// </summary>
        public Treenode FindSubPage(string subPage)
        {
            // The search visits child i and its whole subtree before child i+1. For children A
            // (whose child is X) and X, it returns the X under A.
            Treenode node=null;

            for(int i=0; i<Items.Count; i++)
            {
                if(Items[i] != null)
                {
                    if(Items[i].Name == subPage)
                    {
                        node=Items[i];
                        break;
                    }
                    else
                    {
                        // Recursion runs only into children that have children of their own; the
                        // node the search starts from is never matched itself.
                        if(Items[i].Items.Count > 0)
                        {    
                            node=Items[i].FindSubPage(subPage);
                            if(node != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return node;
        }

        public bool CompareTo(Treenode  obj)
        {
            // obj must not be null, or the first access throws. String fields use value equality,
            // so null equals only null.
            if(this.name != obj.Name)
                return false;

            if(this.label != obj.Label)
                return false;	

            if(this.labelId != obj.LabelId)
                return false;
            
            if(this.dtmUser != obj.DtmUser)
                return false;
            
            if(this.fdtUser != obj.FdtUser)
                return false;

            if(this.pageName != obj.PageName)
                return false;		
            
            if(this.deviceTypes != obj.DeviceTypes)
                return false;	
            
            if(this.deviceTypesForOnlinehelp != obj.deviceTypesForOnlinehelp)
                return false;	

            // Comparing the ToString forms gives the same result as comparing the booleans
            // directly.
            if(this.usedOnline.ToString() != obj.usedOnline.ToString())
                return false;

            if(this.usedOffline.ToString() != obj.usedOffline.ToString())
                return false;

            if(this.partOfEddTable.ToString() != obj.partOfEddTable.ToString())
                return false;

            // ArrayDef counts as equal only when both are null or the four listed fields match.
            if(this.ArrayDef == null && obj.ArrayDef != null)
                return false;
            if(this.ArrayDef != null && obj.ArrayDef == null)
                return false;

            if(this.ArrayDef != null && obj.ArrayDef != null)
            {
                if(this.ArrayDef.BlockType!= obj.ArrayDef.BlockType)
                    return false;
				
                if(this.ArrayDef.MaxBlockCountRefVariable!= obj.ArrayDef.MaxBlockCountRefVariable)
                    return false;

                if(this.ArrayDef.MaxCountFunction!= obj.ArrayDef.MaxCountFunction)
                    return false;

                if(this.ArrayDef.BlockPhys != obj.ArrayDef.BlockPhys)
                    return false;
            }

            if(this.note != obj.note)
                return false;

            // Properties are matched by name, so order does not matter here, unlike in
            // Transaction.
            if(this.PropertyList.Count != obj.PropertyList.Count)
                return false;

            // Every property on this side must find a counterpart by name; together with the equal
            // counts this catches most added or removed entries.
            for(int i=0; i < this.PropertyList.Count;i++)
            {
                // With duplicate names, all of them are compared against the first match on the
                // other side.
                ElementProperty el2 = obj.PropertyList.GetItemByName(this.PropertyList[i].Name);

                if(el2 == null) 
                    return false;

                ElementPropertyConst const2 = el2 as ElementPropertyConst;
                ElementPropertyConst const1 = this.PropertyList[i] as ElementPropertyConst;

                // Kinds are tried in the order constant, method, reference, and both sides must be
                // the same kind. For example, a constant against a reference falls through to a
                // null ref1 and returns false.
                if( (const1 == null) || (const2 == null))
                {
                    ElementPropertyMethod meth2 = el2 as ElementPropertyMethod;
                    ElementPropertyMethod meth1 = this.PropertyList[i] as ElementPropertyMethod;
                    if( (meth1 == null) || (meth2 == null))
                    {
                        ElementPropertyReference ref2 = el2 as ElementPropertyReference;
                        ElementPropertyReference ref1 = this.PropertyList[i] as ElementPropertyReference;

                        if( (ref1 == null) || (ref2 == null))
                            return false;

                        if(ref1.Name != ref2.Name)
                            return false;
                
                        if(ref1.ReturnType != ref2.ReturnType)
                            return false;	

                        if(ref1.VariableReference != ref2.VariableReference)
                            return false;
                    }
                    else
                    {
                        if(meth1.Name != meth2.Name)
                            return false;
                
                        if(meth1.ReturnType != meth2.ReturnType)
                            return false;	

                        if(meth1.Function != meth2.Function)
                            return false;
                    }
                }
                else
                {
                    if(const1.Name != const2.Name)
                        return false;
                
                    if(const1.ReturnType != const2.ReturnType)
                        return false;	

                    if(const1.ConstValue != const2.ConstValue)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Child nodes and ArrayDef are not copied; the copy starts with an empty Items list and a
        /// null ArrayDef.
        /// </summary>
        public Treenode Clone()
        {
            // Starts from constructor defaults, then copies every scalar field.
            // CompareTo(original) returns true only if the original has no ArrayDef and holds only
            // the three copied property kinds, since children are never compared.
            Treenode copy = new Treenode();

            copy.Name =	this.name;
            copy.Label = this.label;
            copy.LabelId = this.labelId;
            copy.PageName = this.pageName;
            copy.DeviceTypes = this.deviceTypes;
            copy.DeviceTypesForOnlineHelp = this.deviceTypesForOnlinehelp;
            copy.PartOfEddTable = this.partOfEddTable;
            copy.UsedOnline = this.usedOnline;
            copy.UsedOffline = this.usedOffline;
            copy.DtmUser = this.dtmUser;
            copy.FdtUser = this.fdtUser;
            copy.Note = this.note;
            // A new empty list, so the copy shares no children with the original.
            copy.Items = new TreenodeCollection();

            copy.PropertyList = new ElementProperties();
            // Only the three known property kinds are copied, each as a new object; any other kind
            // is dropped.
            foreach(ElementProperty property in this.PropertyList)
            {
                // Each property is checked against all three kinds independently rather than with
                // else, and each match adds a new object, so the copy shares no property instances
                // with the original.
                ElementPropertyConst constVal = property as ElementPropertyConst;
                if(constVal != null)
                {
                    ElementPropertyConst copyProp = new ElementPropertyConst();
                    copyProp.Name = constVal.Name;
                    copyProp.ReturnType = constVal.ReturnType;
                    copyProp.ConstValue = constVal.ConstValue;
                    copy.PropertyList.Add(copyProp);
                }

                ElementPropertyMethod methVal = property as ElementPropertyMethod;
                if(methVal != null)
                {
                    ElementPropertyMethod copyProp = new ElementPropertyMethod();
                    copyProp.Name = methVal.Name;
                    copyProp.ReturnType = methVal.ReturnType;
                    copyProp.Function = methVal.Function;
                    copy.PropertyList.Add(copyProp);
                }

                ElementPropertyReference referenceVal = property as ElementPropertyReference;
                if(referenceVal != null)
                {
                    ElementPropertyReference copyProp = new ElementPropertyReference();
                    copyProp.Name = referenceVal.Name;
                    copyProp.ReturnType = referenceVal.ReturnType;
                    copyProp.VariableReference = referenceVal.VariableReference;
                    copy.PropertyList.Add(copyProp);
                }
            }

            return copy;
        }
    }
}
