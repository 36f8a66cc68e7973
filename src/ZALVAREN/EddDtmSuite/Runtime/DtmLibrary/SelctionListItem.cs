/*
 * Models selection lists: named enumerations whose items have a numeric or string key, a label, an
 * optional text ID, a picture and a visibility state. Labels for a value come from GetLabelById,
 * which either looks up one item by its decimal key or, for bit enumerations, joins the labels of
 * every item whose bits overlap the value. Text IDs are resolved through a TextProvider when one
 * is given. Visibility can be computed when an item is added, through a BoolFunction delegate in
 * AddExt. FilterVisibleItems later uses that result to build a reduced list. Items are serialized
 * through XML and JSON attributes, while runtime-only state (Enabled, Visible) is excluded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using Newtonsoft.Json;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Visibility predicate evaluated by AddExt against a method argument; its method name is also
    /// stored on the item.
    /// </summary>
    public delegate bool BoolFunction(DtmMethodArgument arg);

    #region ---SelectionList---

    public class SelectionList : ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.INamedItem
    {
        private string name;
        private string description;
        private bool bitEnum;
        private bool isUnitList;
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned or deserialized.
        /// </summary>
        private string size;

        [XmlArrayItem(typeof(DtmLibrary.SelctionListItem))]
        public DtmLibrary.SelectionListItemCollection Items;

        public SelectionList()
        {
            name = "";
            description = "";
            Items = new SelectionListItemCollection();

            bitEnum = false;
            isUnitList = false;
        }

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

        [XmlAttribute]
        public bool BitEnum
        {
            get { return bitEnum; }
            set { bitEnum = value; }
        }

        [XmlAttribute]
        public bool IsUnitList
        {
            get { return isUnitList; }
            set { isUnitList = value; }
        }

        [XmlAttribute]
        public string Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Returns a new array snapshot, so callers can loop over it while Items is modified. It is
        /// excluded from JSON output.
        /// </summary>
        [JsonIgnore]
        public SelctionListItem[] GetItemArray
        {
            get { return Items.ToArray(); }
        }

        /// <summary>
        /// For bit enumerations only; otherwise returns "". Every item's Name must parse as an
        /// integer. Example: items 1="A", 2="B", 4="C" with iId 5 give "A; C". An item with value 0
        /// never matches, and a multi-bit item such as 3 matches if any one of its bits is set.
        /// </summary>
        public string GetBitEnumLabelsById(int iId)
        {
            string strOut = "";
            if (bitEnum)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if ((Items[i].NumValue & iId) != 0)
                    {
                        if (strOut != "")
                            strOut += "; ";
                        strOut += Items[i].Label;
                    }
                }
            }
            return strOut;
        }

        /// <summary>
        /// Same bit matching as the overload above, but an item with a LabelId gets its text from
        /// the provider; texte must be non-null.
        /// </summary>
        public string GetBitEnumLabelsById(int iId, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider texte)
        {
            string strOut = "";
            if (bitEnum)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if ((Items[i].NumValue & iId) != 0)
                    {
                        if (strOut != "")
                            strOut += "; ";
                        if (Items[i].LabelId != "")
                            strOut += texte.Text(Items[i].LabelId);
                        else
                            strOut += Items[i].Label;
                    }
                }
            }
            return strOut;
        }
        
        /// <summary>
        /// Single entry point for labels. It picks the bit-enumeration path when BitEnum is set;
        /// otherwise it matches one item whose Name is the decimal form of iId. Returns "" when
        /// nothing matches.
        /// </summary>
        public string GetLabelById(int iId, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider texte)
        {
            string strOut = "";
            if (BitEnum)
            {
                if (texte != null)
                    strOut = GetBitEnumLabelsById(iId, texte);
                else
                    strOut = GetBitEnumLabelsById(iId);
            }
            else
            {
                SelctionListItem na;
                na = Items.GetItemByName(iId.ToString());
                if (na != null)
                {
                    // LabelId wins only when a provider is present; otherwise Label is used. When
                    // both are empty the result stays "".
                    if (na.LabelId != "" && texte != null)
                        strOut = texte.Text(na.LabelId);
                    else if (na.Label != "")
                        strOut = na.Label;
                }
            }
            return strOut;
        }

        /// <summary>
        /// Keeps Size and BitEnum but not Name, Description or IsUnitList. With generateMaxList
        /// true every item is kept regardless of Visible. The new list holds the same item
        /// instances, not copies.
        /// </summary>
        public SelectionList FilterVisibleItems(bool generateMaxList)
        {
            SelectionList outSel = new SelectionList();
            outSel.Size = size;
            outSel.BitEnum = bitEnum;

            foreach (SelctionListItem na in this.GetItemArray)
            {
                if (na.Visible | generateMaxList)
                    outSel.Items.Add(na);
            }
            return outSel;
        }

        /// <summary>
        /// Field-by-field equality; obj must be non-null. Items are compared by position, so the
        /// same items in a different order count as different. Positions where either side is null
        /// are skipped.
        /// </summary>
        public bool CompareTo(SelectionList obj)
        {
            if (name != obj.Name) return false;
            else if (description != obj.Description) return false;
            else if (bitEnum.ToString() != obj.BitEnum.ToString()) return false;
            else if (isUnitList.ToString() != obj.IsUnitList.ToString()) return false;
            else if (size != obj.Size) return false;
            else if (!(Items.Count == obj.Items.Count)) return false;
            else
            {
                for (int x = 0; x < Items.Count; x++)
                {
                    if (Items[x] != null && obj.Items[x] != null)
                    {
                        if (!Items[x].CompareTo(obj.Items[x])) return false;
                    }
                }
                return true;
            }
        }
    }

    #endregion

    #region ---SelctionListItem---

    /// <summary>
    /// One entry of a selection list. Name is the key, and for numeric lists it is the decimal
    /// value read through NumValue.
    /// </summary>
    public class SelctionListItem : ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.INamedItem
    {
        private string name;
        private string label;
        private string labelId;
        private string pictureId;
        private int groupId;

        /// <summary>
        /// Null unless assigned; CompareTo only compares it when both sides have one.
        /// </summary>
        private CountryUnit countryUnit;

        private bool enabled;
        private bool visible;
        private string visibleFunction;

        /// <summary>
        /// All constructors start visible and enabled with an empty visibility function name; the
        /// int-name overloads store the number as its decimal string.
        /// </summary>
        public SelctionListItem()
        {
            name = "";
            label = "";
            pictureId = "";
            labelId = "";
            groupId = 0;

            visible = true;

            countryUnit = null;

            enabled = true;
            visibleFunction = "";
        }

        public SelctionListItem(string name, string label)
        {
            this.name = name;
            this.label = label;
            this.pictureId = "";
            this.labelId = "";
            this.groupId = 0;

            visible = true;

            countryUnit = null;
            enabled = true;
            visibleFunction = "";
        }

        public SelctionListItem(string name, string label, bool enabled)
        {
            this.name = name;
            this.label = label;
            this.pictureId = "";
            this.labelId = "";
            this.groupId = 0;

            visible = true;

            countryUnit = null;
            this.enabled = enabled;
            visibleFunction = "";
        }

        public SelctionListItem(int name, string label)
        {
            this.name = name.ToString();
            this.label = label;
            this.pictureId = "";
            this.labelId = "";
            this.groupId = 0;

            visible = true;

            countryUnit = null;
            enabled = true;
            visibleFunction = "";
        }

        public SelctionListItem(int name, string label, bool enabled)
        {
            this.name = name.ToString();
            this.label = label;
            this.pictureId = "";
            this.labelId = "";
            this.groupId = 0;

            visible = true;

            countryUnit = null;
            this.enabled = enabled;
            visibleFunction = "";
        }

        public SelctionListItem(string name, string label, string pictureId)
        {
            this.name = name;
            this.label = label;
            this.pictureId = pictureId;
            this.labelId = "";
            this.groupId = 0;

            visible = true;

            countryUnit = null;
            enabled = true;
            visibleFunction = "";
        }

        /// <summary>
        /// The label is resolved once here, and labelId is kept so GetLabelById can resolve it
        /// again later with another provider; dictionary must be non-null.
        /// </summary>
        public SelctionListItem(string name, string labelId, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
        {
            this.name = name;
            this.label = dictionary.Text(labelId);
            this.labelId = labelId;
            this.pictureId = "";
            this.groupId = 0;

            visible = true;

            countryUnit = null;
            enabled = true;
            visibleFunction = "";
        }

        public SelctionListItem(int name, string label, int groupId)
        {
            this.name = name.ToString();
            this.label = label;
            this.labelId = "";
            this.pictureId = "";
            this.groupId = groupId;
            this.countryUnit = null;

            visible = true;

            enabled = true;
            visibleFunction = "";
        }

        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Parses Name on every read and throws FormatException when Name is not an integer.
        /// Example: Name "12" gives 12, and setting 5 stores "5".
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public int NumValue
        {
            get { return Int32.Parse(name); }
            set { name = value.ToString(); }
        }

        [XmlAttribute]
        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        [XmlAttribute]
        public string LabelId
        {
            get { return labelId; }
            set { labelId = value; }
        }

        [XmlAttribute]
        public string PictureId
        {
            get { return pictureId; }
            set { pictureId = value; }
        }

        /// <summary>
        /// Has no XmlAttribute, so XmlSerializer writes it as a child element, and only when it is
        /// non-null.
        /// </summary>
        public CountryUnit CountryUnit
        {
            get { return countryUnit; }
            set { countryUnit = value; }
        }

        [XmlAttribute]
        public int GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }

        /// <summary>
        /// Runtime-only: not written to XML or JSON, so after deserialization it is back at the
        /// constructor's true.
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Runtime-only like Enabled. A visibility result computed by AddExt is lost on
        /// serialization; only VisibleFunctionName is kept.
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        [XmlAttribute]
        public string VisibleFunctionName
        {
            get { return visibleFunction; }
            set { visibleFunction = value; }
        }

        /// <summary>
        /// Returns the label rather than the key, so anything displaying the item via ToString
        /// shows Label.
        /// </summary>
        public override string ToString()
        {
            return label;
        }

        /// <summary>
        /// obj must be non-null. A CountryUnit on only one side does not make the items unequal;
        /// only two present units with different BitCoding do.
        /// </summary>
        public bool CompareTo(SelctionListItem obj)
        {
            if (name != obj.Name) return false;
            else if (label != obj.Label) return false;
            else if (labelId != obj.LabelId) return false;
            else if (pictureId != obj.PictureId) return false;
            else if (!(groupId == obj.GroupId)) return false;
            else
            {
                if (countryUnit != null && obj.CountryUnit != null)
                {
                    if (countryUnit.BitCoding.ToString() != obj.CountryUnit.BitCoding.ToString()) return false;
                }
                if (!(enabled == obj.Enabled)) return false;
                else if (!(visible == obj.Visible)) return false;
                else if (VisibleFunctionName != obj.VisibleFunctionName) return false;
                else return true;
            }
        }


    }

    #endregion

    /// <summary>
    /// Country marker for an item, stored as an int bit field; a new instance is NotSpecific (1).
    /// </summary>
    public class CountryUnit
    {
        private int bitCoding;

        public CountryUnit()
        {
            bitCoding = (int)CountryBitCodings.NotSpecific;
        }

        [XmlAttribute]
        public int BitCoding
        {
            get { return bitCoding; }
            set { bitCoding = value; }
        }

        /// <summary>
        /// Each value is a single bit, so BitCoding can hold combinations such as 3 for both.
        /// </summary>
        public enum CountryBitCodings
        {
            NotSpecific = 0x0001,
            Japan = 0x0002
        }
    }

    /// <summary>
    /// Item list with first-match lookup by Name; duplicate names are allowed and GetItemsByName
    /// returns all of them.
    /// </summary>
    public class SelectionListItemCollection : List<SelctionListItem>
    {
        /// <summary>
        /// Reading by name returns the first match or null. Writing replaces the first match in
        /// place or appends when none exists.
        /// </summary>
        public SelctionListItem this[string name]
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
        /// The item is appended first. Visible is computed only when a predicate and an argument
        /// are given and arg.GenerateMaxEnumList is false, so with the max list requested every
        /// item stays visible. The predicate's method name is recorded whenever a predicate is
        /// given, even without an argument.
        /// </summary>
        public void AddExt(SelctionListItem value, BoolFunction visible = null, DtmMethodArgument arg = null)
        {
            this.Add(value);
            if (arg != null && !arg.GenerateMaxEnumList && (visible != null)) value.Visible = visible(arg);
            if (visible != null) value.VisibleFunctionName = visible.Method.Name;
        }

        /// <summary>
        /// Linear, case-sensitive scan; returns null when nothing matches.
        /// </summary>
        public SelctionListItem GetItemByName(string name)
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

        /// <summary>
        /// Two passes: the first counts matches to size the array exactly, the second fills it in
        /// list order. An empty array, never null, is returned when nothing matches.
        /// </summary>
        public SelctionListItem[] GetItemsByName(string name)
        {
            int n = 0;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                {
                    n++;
                }
            }

            SelctionListItem[] items = new SelctionListItem[n];
            n = 0;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                {
                    items[n] = this[i];
                    n++;
                }
            }
            return items;
        }

    }

    /// <summary>
    /// Adds nothing of its own; all behaviour comes from NamedItemList, with SelectionList
    /// supplying Name through INamedItem.
    /// </summary>
    public class SelectionListCollection : ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.NamedItemList<SelectionList>
    {
        
    }
}
