/*
 * Holds the data model of a device description that XmlSerializer reads and writes: process
 * channel variants with string attributes, modules, communication channel lists, dialog
 * descriptors, font icon mappings, generic selection lists and generic wizards. Most types are
 * plain property bags whose constructors set their lists to empty collections, so new objects
 * start with empty lists rather than null. The collections extend List or NamedItemList and add
 * linear lookups by a key field, with indexers that replace the first match or append. Selection
 * lists and wizards add structural CompareTo methods. Wizards can also clone themselves and
 * compute their step depth by a recursive walk over next-page links, which shares two instance
 * fields between the entry method and the recursion.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    #region PbProcessChannel
    /// <summary>
    /// Carries the Pb-specific addressing of a process channel as raw string XML attributes;
    /// nothing here parses or checks them, so fields such as bit positions and slot numbers stay
    /// text until a consumer converts them.
    /// </summary>
    public class PbProcessChannel : ProcessChannel
    {
        private String number;
        [XmlAttribute]
        public String Number
        {
            get { return number; }
            set { number = value; }
        }
        private String dpBitPosition;
        [XmlAttribute]
        public String DpBitPosition
        {
            get { return dpBitPosition; }
            set { dpBitPosition = value; }
        }
        private String dpBitLength;
        [XmlAttribute]
        public String DpBitLength
        {
            get { return dpBitLength; }
            set { dpBitLength = value; }
        }
        private String dpv1Api;
        [XmlAttribute]
        public String Dpv1Api
        {
            get { return dpv1Api; }
            set { dpv1Api = value; }
        }
        private String dpv1SlotNumber;
        [XmlAttribute]
        public String Dpv1SlotNumber
        {
            get { return dpv1SlotNumber; }
            set { dpv1SlotNumber = value; }
        }
        private String dpv1Index;
        [XmlAttribute]
        public String Dpv1Index
        {
            get { return dpv1Index; }
            set { dpv1Index = value; }
        }
        private String dpv1BitPosition;
        [XmlAttribute]
        public String Dpv1BitPosition
        {
            get { return dpv1BitPosition; }
            set { dpv1BitPosition = value; }
        }
        private String statusInformationLogic;
        [XmlAttribute]
        public String StatusInformationLogic
        {
            get { return statusInformationLogic; }
            set { statusInformationLogic = value; }
        }
    }
    #endregion

    #region HARTProcessChannel
    /// <summary>
    /// HART variant of ProcessChannel; ByteLength and CommandNumber are kept as unparsed strings in
    /// XML attributes.
    /// </summary>
    public class HARTProcessChannel : ProcessChannel
    {
        private String byteLength;
        [XmlAttribute]
        public String ByteLength
        {
            get { return byteLength; }
            set { byteLength = value; }
        }

        private String commandNumber;
        [XmlAttribute]
        public String CommandNumber
        {
            get { return commandNumber; }
            set { commandNumber = value; }
        }
    }
    #endregion

    #region ModbusProcessChannel
    /// <summary>
    /// Modbus variant of ProcessChannel; data type names, address and quantity are stored verbatim
    /// as string attributes, leaving any numeric reading to callers.
    /// </summary>
    public class ModbusProcessChannel : ProcessChannel
    {
        private String iecDataType;
        [XmlAttribute]
        public String IecDataType
        {
            get { return iecDataType; }
            set { iecDataType = value; }
        }

        private String modbusDataTypes;
        [XmlAttribute]
        public String ModbusDataTypes
        {
            get { return modbusDataTypes; }
            set { modbusDataTypes = value; }
        }

        private String address;
        [XmlAttribute]
        public String Address
        {
            get { return address; }
            set { address = value; }
        }

        private String quantity;
        [XmlAttribute]
        public String Quantity
        {
            get { return quantity; }
            set { quantity = value; }
        }
    }
    #endregion

    #region PbModule
    /// <summary>
    /// Describes one module with string attributes plus a list of channel reference strings; the
    /// links to channels are only these strings, not object references.
    /// </summary>
    public class PbModule
    {
        private String moduleId;
        [XmlAttribute]
        public String ModuleId
        {
            get { return moduleId; }
            set { moduleId = value; }
        }

        private String name;
        [XmlAttribute]
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        private String configurationData;
        [XmlAttribute]
        public String ConfigurationData
        {
            get { return configurationData; }
            set { configurationData = value; }
        }

        private String moduleTypeId;
        [XmlAttribute]
        public String ModuleTypeId
        {
            get { return moduleTypeId; }
            set { moduleTypeId = value; }
        }

        private String slot;
        [XmlAttribute]
        public String Slot
        {
            get { return slot; }
            set { slot = value; }
        }

        /// <summary>
        /// Public field, so XmlSerializer writes it as a child array; the constructor sets it to an
        /// empty array so new modules have no null list.
        /// </summary>
        public String[] channelReferences;

        public PbModule()
        {
            channelReferences = new String[0];
        }
    }
    #endregion

    #region ExportedVariablesTable
    public class ExportedVariablesTable
    {
    }
    #endregion

    #region SingleDeviceParameter
    public class SingleDeviceParameter
    {
    }
    #endregion

    #region CommChannelInfos
    /// <summary>
    /// Names a communication channel, the channel it refers to and the protocols it supports.
    /// </summary>
    public class CommChannelInfo
    {
        private String name;
        [XmlAttribute]
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        private String channelReference;
        [XmlAttribute]
        public String ChannelReference
        {
            get { return channelReference; }
            set { channelReference = value; }
        }

        public String[] supportedProtocols;

        /// <summary>
        /// Runtime-only flag excluded from XML, so every instance starts enabled, including one
        /// created by deserialization through the parameterless constructor.
        /// </summary>
        [XmlIgnore]
        public Boolean IsEnabled;

        public CommChannelInfo()
        {
            supportedProtocols = new String[0];
            IsEnabled = true;
        }
    }

    /// <summary>
    /// Wraps the channel list so XmlSerializer writes it as an Items array; the list starts empty.
    /// </summary>
    public class CommChannelInfos
    {
        [XmlArrayItem(typeof(CommChannelInfo))]
        public CommChannelInfo[] Items;

        public CommChannelInfos()
        {
            Items = new CommChannelInfo[0];
        }

        /// <summary>
        /// Linear, case-insensitive search by name that returns the first match or null; for
        /// example "Ch1" finds an item named "CH1". A null ChannelName, or an item whose Name is
        /// null, throws NullReferenceException in ToLower.
        /// </summary>
        public CommChannelInfo GetItemByName(String ChannelName)
        {
            foreach (CommChannelInfo ChannelInfo in Items)
            {
                if (ChannelInfo.Name.ToLower() == ChannelName.ToLower())
                    return ChannelInfo;
            }

            return null;
        }
    }
    #endregion
    #region FileDialogInfo

    /// <summary>
    /// Base descriptor handed to a dialog: a caption and the accepted extensions, both fixed at
    /// construction by private setters.
    /// </summary>
    public class FileDialogInfo
    {

        /// <summary>
        /// The string that should be shown in the dialog as window of title of folderbrowser
        /// </summary>
        public string CaptionText { get; private set; }

        /// <summary>
        /// The file extensions that should be accepted by the dialog.
        /// Only valid for open or save file dialog.
        /// </summary>
        public string[] FileExtensions { get; private set; }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public FileDialogInfo(string captionText, string[] fileExtensions)
        {
            CaptionText = captionText;
            FileExtensions = fileExtensions;
        }
    }

    /// <summary>
    /// Open-file descriptor that also names the parameter that receives the chosen path.
    /// </summary>
    public class FileOpenDialogInfo : FileDialogInfo
    {
        /// <summary>
        /// The name of the parameter path to which the path selected is written.
        /// </summary>
        public string PathParameterName { get; private set; }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public FileOpenDialogInfo(string pathParameterName, string captionText, string[] fileExtensions) :
            base(captionText, fileExtensions)
        {
            PathParameterName = pathParameterName;
        }
    }

    /// <summary>
    /// Save-file descriptor with nothing beyond the base caption and extensions.
    /// </summary>
    public class FileSaveDialogInfo : FileDialogInfo
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public FileSaveDialogInfo(string captionText, string[] fileExtensions) :
            base(captionText, fileExtensions)
        {

        }


    }

    /// <summary>
    /// Folder descriptor that passes an empty, non-null extensions array to the base and adds the
    /// target parameter name and starting path.
    /// </summary>
    public class FolderBrowserDialogInfo : FileDialogInfo
    {
        /// <summary>
        /// The name of the parameter path to which the path selected is written.
        /// </summary>
        public string PathParameterName { get; private set; }

        /// <summary>
        /// The initial path for the folder browser dialogs. 
        /// </summary>
        public string InitialPath { get; private set; }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public FolderBrowserDialogInfo(string pathParameterName, string captionText, string initialPath) :
            base(captionText, new string[] { })
        {
            PathParameterName = pathParameterName;
            InitialPath = initialPath;
        }
    }

    #endregion FileDialogInfo

    #region FontIconMapping

    /// <summary>
    /// Binds a font file name to a list of icon mappings; Items is created in the constructor, so
    /// it is empty rather than null.
    /// </summary>
    [Serializable()]
    public class FontIconMapping
    {
        private string ttf_Name = "";
        public string FontFileName
        {
            get
            {
                return ttf_Name;
            }
            set
            {
                ttf_Name = value;
            }
        }

        private MapValueCollection items;
        public MapValueCollection Items
        {
            get { return items; }
            set { items = value; }
        }

        public FontIconMapping()
        {
            Items = new MapValueCollection();
        }
    }

    /// <summary>
    /// Maps a node icon image name to a font glyph string and a color.
    /// </summary>
    [Serializable()]
    public class IconMapValue
    {
        private string nodeIconPng;
        [XmlAttribute()]
        public string NodeIconPng
        {
            get { return nodeIconPng; }
            set { nodeIconPng = value; }
        }

        private string fontIconUnicode;
        [XmlAttribute()]
        public string FontIconUnicode
        {
            get { return fontIconUnicode; }
            set { fontIconUnicode = value; }
        }

        private Color fontIconColor;
        [XmlIgnore()]
        public Color FontIconColor
        {
            get { return fontIconColor; }
            set { fontIconColor = value; }
        }
        /// <summary>
        /// Serialization proxy for FontIconColor, which is excluded from XML. Reading goes through
        /// SerializeColor and writing goes through DeserializeColor, so the attribute holds text
        /// such as "NamedColor:Red".
        /// </summary>
        [XmlAttribute("FontIconColor")]
        public string XmlFontIconColor
        {
            get
            {
                return SerializeColor(FontIconColor);
            }
            set
            {
                FontIconColor = DeserializeColor(value);
            }
        }

        public enum ColorFormat
        {
            NamedColor,
            ARGBColor
        }

        /// <summary>
        /// Both strings start empty rather than null; FontIconColor keeps its default, Color.Empty.
        /// </summary>
        public IconMapValue()
        {
            nodeIconPng = "";
            fontIconUnicode = "";
        }

        public IconMapValue(string nodeIconPng, string fontIconUnicode)
        {
            this.nodeIconPng = nodeIconPng;
            this.fontIconUnicode = fontIconUnicode;
        }

        /// <summary>
        /// Writes "&lt;format&gt;:&lt;parts&gt;" with the enum member name as the prefix. A named
        /// color such as Color.Red gives "NamedColor:Red"; Color.FromArgb(128, 10, 20, 30) gives
        /// "ARGBColor:128:10:20:30". Color.Empty is not a named color, so it is written as
        /// "ARGBColor:0:0:0:0" and reads back as transparent black, not as Color.Empty.
        /// </summary>
        public static string SerializeColor(Color color)
        {
            if (color.IsNamedColor)
                return string.Format("{0}:{1}", ColorFormat.NamedColor, color.Name);
            else
                return string.Format("{0}:{1}:{2}:{3}:{4}", ColorFormat.ARGBColor, color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Reverses SerializeColor by splitting on ':' and choosing the case from the first part,
        /// matched ignoring case. A missing part throws IndexOutOfRangeException, an unknown prefix
        /// throws ArgumentException from Enum.Parse, and a component outside 0 to 255 throws
        /// OverflowException from byte.Parse.
        /// </summary>
        public static Color DeserializeColor(string color)
        {
            byte A, R, G, B;
            string[] elements = color.Split(':');
            // Enum.Parse also accepts a numeric string, so a prefix such as "7" yields an
            // undefined value that matches no case and ends at Color.Empty below.
            ColorFormat format = (ColorFormat)Enum.Parse(typeof(ColorFormat), elements[0], true);

            switch (format)
            {
                case ColorFormat.NamedColor:
                    // Color.FromName does not fail on an unknown name; it returns a color carrying
                    // that name with zero ARGB values.
                    return Color.FromName(elements[1]);

                case ColorFormat.ARGBColor:
                    A = byte.Parse(elements[1]);
                    R = byte.Parse(elements[2]);
                    G = byte.Parse(elements[3]);
                    B = byte.Parse(elements[4]);
                    return Color.FromArgb(A, R, G, B);
            }
            return Color.Empty;

        }


    }

    /// <summary>
    /// List of icon mappings with lookups by either key; each lookup is a linear scan that returns
    /// the first match or null.
    /// </summary>
    [Serializable()]
    public class MapValueCollection : List<IconMapValue>
    {

        /// <summary>
        /// Reading returns the first item whose NodeIconPng equals name, or null. Writing replaces
        /// the first such item in place, or appends value when none matches; value's own
        /// NodeIconPng is not compared with name.
        /// </summary>
        public IconMapValue this[String name]
        {
            get { return this.GetItemByNodeIconPng(name); }
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].NodeIconPng == name)
                    {
                        this[i] = value;
                        return;
                    }
                }
                Add(value);
            }
        }

        public IconMapValue GetItemByNodeIconPng(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].NodeIconPng == name)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetItemByNodeIconPng but on FontIconUnicode; with duplicates only the
        /// earliest item is found.
        /// </summary>
        public IconMapValue GetItemByFontIconUnicode(string unicode)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].FontIconUnicode == unicode)
                {
                    return this[i];
                }
            }
            return null;
        }
    }


    #endregion FontIconMapping

    #region GenericSelectionLists

    /// <summary>
    /// Root container of selection lists with a version attribute that defaults to "0.0.0".
    /// </summary>
    public class GenericSelectionLists
    {
        [XmlArrayItem(typeof(GenericSelectionList))]
        GenericSelectionListCollection items;
        public GenericSelectionListCollection Items { get { return items; } set { items = value; } }

        private string version;

        [XmlAttribute]
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public GenericSelectionLists()
        {
            Items = new GenericSelectionListCollection();
            version = "0.0.0";
        }

    }
    /// <summary>
    /// One named enumeration or unit list: descriptive attributes, its items and a list of element
    /// properties. The constructor sets every field except size, which stays null.
    /// </summary>
    public class GenericSelectionList : INamedItem
    {
        private string name;
        [XmlAttribute()]
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        private string description;
        [XmlAttribute()]
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
            }
        }

        private bool bitEnum;
        [XmlAttribute()]
        public bool BitEnum
        {
            get
            {
                return bitEnum;
            }

            set
            {
                bitEnum = value;
            }
        }

        public enum ListTypes
        {
            SelectionList,
            UnitList
        }

        private ListTypes listType;
        [XmlAttribute()]
        public ListTypes ListType
        {
            get
            {
                return listType;
            }

            set
            {
                listType = value;
            }
        }

        private string size;
        [XmlAttribute()]
        public string Size
        {
            get
            {
                return size;
            }

            set
            {
                size = value;
            }
        }

        private string note;
        [XmlAttribute()]
        public string Note
        {
            get
            {
                return note;
            }

            set
            {
                note = value;
            }
        }

        private GenericSelectionListItemCollection items;
        [XmlArrayItem(typeof(GenericSelectionListItem))]
        public GenericSelectionListItemCollection Items
        {
            get { return items; }
            set { items = value; }
        }

        private ElementProperties propertyList;

        [XmlArrayItem(typeof(ElementProperty)), XmlArrayItem(typeof(ElementPropertyConst))
        , XmlArrayItem(typeof(ElementPropertyMethod)), XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList
        {
            get
            {
                return propertyList;
            }
            set
            {
                propertyList = value;
            }
        }


        public GenericSelectionList()
        {
            name = "";
            description = "";
            bitEnum = false;
            listType = ListTypes.SelectionList;
            items = new GenericSelectionListItemCollection();
            note = "";
            propertyList = new ElementProperties();
        }

        /// <summary>
        /// Structural equality, not an ordering: returns true only when the scalar attributes
        /// match, the properties match pairwise by position and the items match pairwise by
        /// position. obj must not be null. Reordering properties or items makes two otherwise equal
        /// lists differ.
        /// </summary>
        public bool CompareTo(GenericSelectionList obj)
        {
            if (name != obj.Name) return false;
            else if (description != obj.Description) return false;
            else if (bitEnum.ToString() != obj.BitEnum.ToString()) return false;
            else if (listType.ToString() != obj.ListType.ToString()) return false;
            else if (size != obj.Size) return false;
            else if (note != obj.Note) return false;
            else if (PropertyList.Count != obj.PropertyList.Count) return false;
            else
            {
                // Each position is tried as a const, then a reference, then a method property.
                // Both sides must be the same one of these three kinds and agree on name, return
                // type text and value, otherwise the lists differ. A pair in which either side is
                // none of these three kinds yields false.
                for (int i = 0; i < PropertyList.Count; i++)
                {
                    ElementPropertyConst p1 = PropertyList[i] as ElementPropertyConst, p2 = obj.PropertyList[i] as ElementPropertyConst;
                    if (p1 != null && p2 != null)
                    {
                        if (p1.Name != p2.Name) return false;
                        if (p1.ReturnType.ToString() != p2.ReturnType.ToString()) return false;
                        if (p1.ConstValue != p2.ConstValue) return false;
                    }
                    else
                    {
                        ElementPropertyReference r1 = PropertyList[i] as ElementPropertyReference, r2 = obj.PropertyList[i] as ElementPropertyReference;
                        if (r1 != null && r2 != null)
                        {
                            if (r1.Name != r2.Name) return false;
                            if (r1.ReturnType.ToString() != r2.ReturnType.ToString()) return false;
                            if (r1.VariableReference != r2.VariableReference) return false;
                        }
                        else
                        {
                            ElementPropertyMethod m1 = PropertyList[i] as ElementPropertyMethod, m2 = obj.PropertyList[i] as ElementPropertyMethod;
                            if (m1 != null && m2 != null)
                            {
                                if (m1.Name != m2.Name) return false;
                                if (m1.ReturnType.ToString() != m2.ReturnType.ToString()) return false;
                                if (m1.Function != m2.Function) return false;
                            }
                            else return false;
                        }
                    }
                }
                // Items are compared position by position; a pair where either side is null is
                // skipped rather than counted as a difference.
                if (items.Count != obj.Items.Count) return false;
                else
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] != null && obj.Items[i] != null)
                        {
                            if (!items[i].CompareTo(obj.Items[i])) return false;
                        }
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Finds the largest number N among IDs of the form "prefix_N" and returns "ID_" followed
        /// by N+1. For IDs "ID_3", "ID_7" and "Start" the maximum is 7, so the result is "ID_8"; an
        /// empty list gives "ID_1". IDs that do not split into exactly two parts are ignored, but a
        /// second part that is not an integer, as in "ID_x", makes Convert.ToInt32 throw
        /// FormatException. The prefix is not checked, so "X_9" also counts.
        /// </summary>
        public string CreateNewSelectionListItemId()
        {
            int m_max_id = 0;
            foreach (GenericSelectionListItem item in items)
            {
                String[] temp = item.ID.Split('_');
                if (temp.Length == 2)
                {
                    Int32 value = System.Convert.ToInt32(temp[1]);
                    if (value > m_max_id) m_max_id = value;
                }
            }

            return "ID_" + (m_max_id + 1);
        }
    }

    /// <summary>
    /// One entry of a selection list: its ID, enumeration value, bus type, label text and label ID,
    /// a version string and its conditions.
    /// </summary>
    public class GenericSelectionListItem
    {
        private string id;

        [XmlAttribute()]
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        private string enumValue;

        [XmlAttribute()]
        public string EnumValue
        {
            get { return enumValue; }
            set { enumValue = value; }
        }

        public enum BusTypes
        {
            undefined,
            HART,
            PB,
            FF,
            PB_FF
        }

        private BusTypes busType;

        [XmlAttribute()]
        public BusTypes BusType
        {
            get { return busType; }
            set { busType = value; }
        }

        private string label;

        [XmlAttribute()]
        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        private string labelId;

        [XmlAttribute()]
        public string LabelId
        {
            get { return labelId; }
            set { labelId = value; }
        }

        /// <summary>
        /// The constructor runs after this initializer and overwrites it with "*", so "*" is the
        /// value a new item actually starts with.
        /// </summary>
        private string fromVersion = "0.0.0";

        [XmlAttribute]
        public string FromVersion
        {
            get { return fromVersion; }
            set { fromVersion = value; }
        }

        private ConditionListCollection conditions;
        public ConditionListCollection Conditions
        {
            get { return conditions; }
            set { conditions = value; }
        }

        /// <summary>
        /// Text fields start empty rather than null, except enumValue, which starts as "0".
        /// </summary>
        public GenericSelectionListItem()
        {
            id = "";
            enumValue = "0";
            busType = BusTypes.undefined;
            label = "";
            labelId = "";
            fromVersion = "*";
            conditions = new ConditionListCollection();
        }

        /// <summary>
        /// Field-by-field equality against obj, with conditions compared by position; a pair where
        /// either condition is null is skipped. obj must not be null.
        /// </summary>
        public bool CompareTo(GenericSelectionListItem obj)
        {
            if (id != obj.ID) return false;
            else if (enumValue != obj.EnumValue) return false;
            else if (busType.ToString() != obj.BusType.ToString()) return false;
            else if (label != obj.Label) return false;
            else if (labelId != obj.LabelId) return false;
            else if (fromVersion != obj.FromVersion) return false;
            else if (conditions.Count != obj.Conditions.Count) return false;
            else
            {
                for (int i = 0; i < conditions.Count; i++)
                {
                    if (conditions[i] != null && obj.Conditions[i] != null)
                    {
                        if (!conditions[i].CompareTo(obj.Conditions[i])) return false;
                    }
                }
                return true;
            }
        }
    }

    /// <summary>
    /// Pairs a property name with an expression string, both starting empty.
    /// </summary>
    public class Condition
    {
        private string propertyName;

        [XmlAttribute()]
        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }
        private string expressionString;

        [XmlAttribute()]
        public string ExpressionString
        {
            get { return expressionString; }
            set { expressionString = value; }
        }

        public Condition()
        {
            propertyName = String.Empty;
            expressionString = String.Empty;
        }

        /// <summary>
        /// True only when both strings match exactly, including case; obj must not be null.
        /// </summary>
        public bool CompareTo(Condition obj)
        {
            if (propertyName != obj.PropertyName) return false;
            else if (expressionString != obj.expressionString) return false;
            else return true;
        }
    }

    /// <summary>
    /// Item list keyed by ID with linear, first-match lookups.
    /// </summary>
    public class GenericSelectionListItemCollection : List<GenericSelectionListItem>
    {
        /// <summary>
        /// Get returns the first item with this ID, or null; set replaces that item in place, or
        /// appends value when the ID is absent.
        /// </summary>
        public GenericSelectionListItem this[String id]
        {
            get { return GetItemByID(id); }
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].ID == id)
                    {
                        this[i] = value;
                        return;
                    }
                }
                Add(value);
            }
        }

        /// <summary>
        /// Removes only the first item with this ID and does nothing if none exists. this[i] uses
        /// the int indexer, so the call binds to List.Remove(T) and not back to this overload.
        /// </summary>
        public void Remove(String id)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].ID == id)
                {
                    Remove(this[i]);
                    return;
                }
            }
        }

        public GenericSelectionListItem GetItemByID(string id)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].ID == id)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every item with the given enumeration value in list order, or an empty array.
        /// The first pass counts matches so the array can be sized exactly, and the second pass
        /// fills it; both passes must use the same test for the counts to agree.
        /// </summary>
        public GenericSelectionListItem[] GetItemsByEnumerationValue(string enumValue)
        {
            int count;

            count = 0;
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].EnumValue == enumValue)
                {
                    count++;
                }
            }
            GenericSelectionListItem[] selectionListItems = new GenericSelectionListItem[count];
            count = 0;
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].EnumValue == enumValue)
                {
                    selectionListItems[count] = this[i];
                    count++;
                }
            }
            return selectionListItems;
        }
    }

    /// <summary>
    /// Typed NamedItemList of selection lists with no members of its own.
    /// </summary>
    public class GenericSelectionListCollection : NamedItemList<GenericSelectionList>
    {

    }

    /// <summary>
    /// Conditions keyed by PropertyName, with the same replace-or-append indexer as the other
    /// collections here; keys are not kept unique, and lookups find only the first match.
    /// </summary>
    public class ConditionListCollection : List<Condition>
    {
        public Condition this[String name]
        {
            get { return this.GetItemByName(name); }
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].PropertyName == name)
                    {
                        this[i] = value;
                        return;
                    }
                }
                Add(value);
            }
        }

        public Condition GetItemByName(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].PropertyName == name)
                {
                    return this[i];
                }
            }
            return null;
        }
    }
    #endregion
    #region GenericWizards

    /// <summary>
    /// Root container for the wizard list; Items is a public field that the constructor creates
    /// empty.
    /// </summary>
    public class GenericWizards
    {
        [XmlArrayItem(typeof(GenericWizard))]
        public GenericWizardCollection Items;

        public GenericWizards()
        {
            Items = new GenericWizardCollection();
        }
    }
    /// <summary>
    /// This is the representation of the configurationprocess that should be started
    /// </summary>
    public class GenericWizard : INamedItem
    {
        private String name;

        [XmlAttribute]
        public String Name
        {
            get { return name; }
            // Trims on every assignment, including XML loading: " Setup " is stored as "Setup",
            // and assigning null throws NullReferenceException.
            set { name = value.Trim(); }
        }

        private String description;

        [XmlAttribute]
        public String Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Runtime object attached to the wizard; it is excluded from both XML and JSON, so it does
        /// not survive a save and load.
        /// </summary>
        private Object configurationContext;

        [XmlIgnore]
        [JsonIgnore]
        public Object ConfigurationContext
        {
            get { return configurationContext; }
            set { configurationContext = value; }
        }

        private int maxWizardSteps;

        [XmlAttribute]
        public int MaxWizardSteps
        {
            get { return maxWizardSteps; }
            set { maxWizardSteps = value; }
        }

        private String note;

        [XmlAttribute]
        public String Note
        {
            get { return note; }
            set { note = value; }
        }

        private GenericWizardPageCollection items;

        [XmlArrayItem(typeof(GenericWizardPage))]
        public GenericWizardPageCollection Items
        {
            get { return items; }
            set { items = value; }
        }

        private ElementProperties propertyList;

        [XmlArrayItem(typeof(ElementProperty)), XmlArrayItem(typeof(ElementPropertyConst))
        , XmlArrayItem(typeof(ElementPropertyMethod)), XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList
        {
            get
            {
                return propertyList;
            }
            set
            {
                propertyList = value;
            }
        }

        /// <summary>
        /// State shared by CalculateMaxWizardSteps and RecursiveFindWizardDeep: the deepest step
        /// count found so far and the cap that stops the search. Because both are instance fields,
        /// overlapping calls on one instance would overwrite each other's values.
        /// </summary>
        private int maxNumberOfSteps;
        private int terminationCriterion;

        /// <summary>
        /// maxNumberOfSteps and terminationCriterion stay at 0 here; only the step calculation and
        /// its recursion set them.
        /// </summary>
        public GenericWizard()
        {
            name = String.Empty;
            description = String.Empty;
            configurationContext = null;
            MaxWizardSteps = 0;
            Note = String.Empty;
            Items = new GenericWizardPageCollection();
            PropertyList = new ElementProperties();
        }

        /// <summary>
        /// Equality with obj. Properties are matched by name through GetItemByName, so their order
        /// does not matter, while pages are compared by position through
        /// GenericWizardPage.CompareTo. A property name missing from obj, or a pair of different
        /// kinds, makes the result false. Unlike the selection list comparison, return types are
        /// compared directly rather than as text.
        /// </summary>
        public bool CompareTo(GenericWizard obj)
        {
            if (name != obj.Name) return false;
            else if (description != obj.Description) return false;
            else if (this.maxWizardSteps != obj.MaxWizardSteps) return false;
            else if (note != obj.Note) return false;
            else if (PropertyList.Count != obj.PropertyList.Count) return false;
            else
            {
                for (int i = 0; i < PropertyList.Count; i++)
                {
                    // Only obj is searched by name; when obj has duplicate names, its first match
                    // is used for every property with that name.
                    ElementProperty prop = obj.PropertyList.GetItemByName(PropertyList[i].Name);
                    if (prop == null) return false;
                    ElementPropertyConst p1 = prop as ElementPropertyConst, p2 = PropertyList[i] as ElementPropertyConst;
                    if (p2 != null && p1 != null)
                    {
                        if (p2.Name != p1.Name) return false;
                        if (p2.ReturnType != p1.ReturnType) return false;
                        if (p2.ConstValue != p1.ConstValue) return false;
                    }
                    else
                    {
                        ElementPropertyMethod m1 = prop as ElementPropertyMethod, m2 = PropertyList[i] as ElementPropertyMethod;

                        if (m2 != null && m1 != null)
                        {
                            if (m2.Name != m1.Name) return false;
                            if (m2.ReturnType != m1.ReturnType) return false;
                            if (m2.Function != m1.Function) return false;
                        }
                        else
                        {
                            ElementPropertyReference r1 = prop as ElementPropertyReference, r2 = PropertyList[i] as ElementPropertyReference;
                            if (r2 != null && r1 != null)
                            {
                                if (r2.Name != r1.Name) return false;
                                if (r2.ReturnType != r1.ReturnType) return false;
                                if (r2.VariableReference != r1.VariableReference) return false;
                            }
                            else return false;
                        }
                    }
                }
                if (items.Count != obj.Items.Count) return false;
                else
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (!items[i].CompareTo(obj.Items[i])) return false;
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Builds a new wizard with the same scalars, newly created copies of each const, method
        /// and reference property, and a Clone of each page. ConfigurationContext is assigned as a
        /// reference, so the clone and the original share that object. A property of any other kind
        /// is not carried over.
        /// </summary>
        public GenericWizard Clone()
        {
            GenericWizard clone = new GenericWizard();

            clone.Name = this.name;
            clone.Description = this.description;
            clone.MaxWizardSteps = this.maxWizardSteps;
            clone.ConfigurationContext = this.configurationContext;
            clone.Note = this.note;

            foreach (ElementProperty prop in this.PropertyList)
            {
                ElementPropertyConst p1 = prop as ElementPropertyConst;
                if (p1 != null)
                {
                    ElementPropertyConst l1 = new ElementPropertyConst();
                    l1.Name = p1.Name;
                    l1.ReturnType = p1.ReturnType;
                    l1.ConstValue = p1.ConstValue;
                    clone.PropertyList.Add(l1);
                }

                ElementPropertyMethod m1 = prop as ElementPropertyMethod;
                if (m1 != null)
                {
                    ElementPropertyMethod l1 = new ElementPropertyMethod();
                    l1.Name = m1.Name;
                    l1.ReturnType = m1.ReturnType;
                    l1.Function = m1.Function;
                    clone.PropertyList.Add(l1);
                }

                ElementPropertyReference r1 = prop as ElementPropertyReference;
                if (r1 != null)
                {
                    ElementPropertyReference l1 = new ElementPropertyReference();
                    l1.Name = r1.Name;
                    l1.ReturnType = r1.ReturnType;
                    l1.VariableReference = r1.VariableReference;
                    clone.PropertyList.Add(l1);
                }
            }

            foreach (GenericWizardPage page in this.items)
            {
                clone.Items.Add(page.Clone());
            }

            return clone;
        }

        /// <summary>
        /// Returns each page's Page value in list order; a wizard without pages gives an empty
        /// array.
        /// </summary>
        public String[] GetWizardPageNames()
        {
            String[] names = new string[Items.Count];

            for (int i = 0; i < Items.Count; i++)
            {
                names[i] = Items[i].Page;
            }

            return names;
        }

        /// <summary>
        /// Calculates the max depth of a wizard by recursively iterating all nextpageg
        /// </summary>
        /// <param name="terminationCriterion">the max depth that will let the iteration be stopped</param>
        /// <returns>the max wizard steps</returns>
        public int CalculateMaxWizardSteps(int terminationCriterion = 16)
        {
            // Stored in a field so the recursion can stop once the cap is reached.
            this.terminationCriterion = terminationCriterion;

            // The start page is named by the constant value of a property called "StartPage". If
            // that property is absent, is not a constant, or names no page, maxNumberOfSteps keeps
            // the value the previous call left (0 on a new wizard), which is then capped and
            // returned.
            ElementPropertyConst StartPage = propertyList.GetItemByName("StartPage") as ElementPropertyConst;
            if (StartPage != null)
            {
                GenericWizardPage page = Items.GetItemByName(StartPage.ConstValue);
                if (page != null)
                {
                    int recursiveDeep = 0;
                    // The start page counts as step 1. Example: StartPage leads to A and A leads
                    // to B, with no loops. A is reached at depth 1 (count 2) and B at depth 2
                    // (count 3), so the result is 3.
                    maxNumberOfSteps = 1;
                    // The chain lists visited names, each followed by '#', and the recursion skips
                    // any next page whose name plus '#' already occurs in it. Here the chain
                    // starts with the StartPage property's name.
                    String pageChain = StartPage.Name + "#";
                    foreach (NextWizardPage nextPage in page.NextWizardPages)
                    {
                        // A link from the start page back to itself is skipped; every other next
                        // page starts its own depth search.
                        if (nextPage.Page != page.Name)
                        {
                            RecursiveFindWizardDeep(nextPage, pageChain, recursiveDeep);
                        }
                        // Stops trying further branches once the cap is reached; the recursion
                        // also checks the cap on entry.
                        if (maxNumberOfSteps >= terminationCriterion) break;
                    }
                }
            }

            // The fixed additions in the recursion can push the count past the cap, so it is
            // clamped here; with the default of 16 the result is at most 16.
            if (maxNumberOfSteps > terminationCriterion) maxNumberOfSteps = terminationCriterion;
            return maxNumberOfSteps;
        }

        /// <summary>
        /// Private recursion method that calculates the max depth of a wizard
        /// </summary>
        /// <param name="nextPage">the start page for the recursion</param>
        /// <param name="pageChain">the chain of all pages during the deep search</param>
        /// <param name="recursiveDeep">the deep of the recursion</param>
        private void RecursiveFindWizardDeep(NextWizardPage nextPage, String pageChain, int recursiveDeep)
        {
            // Each call either returns at the cap or counts one more step. Each call adds one page
            // to the chain and links to pages already on it are not followed, so a branch ends at
            // the cap, at a name with no page, or when every link leads back to a visited page.
            if (maxNumberOfSteps >= terminationCriterion) return;

            // recursiveDeep is passed by value, so this increment and the additions below affect
            // only this call and its children, never the caller or the caller's other branches.
            recursiveDeep++;
            // Depth d means d+1 steps, counting the start page.
            if (recursiveDeep + 1 > maxNumberOfSteps) maxNumberOfSteps = recursiveDeep + 1;

            // Appending before the children are examined lets the checks below treat this page as
            // visited.
            pageChain = pageChain + nextPage.Page + "#";

            // A next-page name with no matching page still counts as a step but ends that branch.
            GenericWizardPage page = Items.GetItemByName(nextPage.Page);
            if (page != null)
            {
                foreach (NextWizardPage nPage in page.NextWizardPages)
                {
                    // For each link back to a page already on the chain, three specific page names
                    // add fixed amounts to the depth, and any other name adds nothing. The added
                    // depth is not recorded here; it takes effect when the children below are
                    // searched, each starting from the raised value. If every link leads back, the
                    // extra depth is never counted.
                    if (pageChain.Contains(nPage.Page + "#"))
                    {
                        switch (nPage.Page)
                        {
                            case "SetupAssist_RangeSelection":
                                recursiveDeep = recursiveDeep + 2;
                                break;
                            case "SetupAssist_SwitchPointSelection":
                                recursiveDeep = recursiveDeep + 8;
                                break;
                            case "ProofAssist_SilRangeSelection":
                                recursiveDeep = recursiveDeep + 4;
                                break;
                        }
                    }
                }

                // Only links to pages not yet on the chain are followed, which keeps cycles from
                // recursing endlessly.
                foreach (NextWizardPage nPage in page.NextWizardPages)
                {
                    if (!pageChain.Contains(nPage.Page + "#"))
                    {
                        RecursiveFindWizardDeep(nPage, pageChain, recursiveDeep);
                    }
                }
            }
        }
    }
    #endregion
}
