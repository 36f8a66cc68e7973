using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    #region Pages

    /// <summary>
    /// A page is the content of one device tab.
    /// </summary>
    [DebuggerDisplay("Pages, Name={Name}, GenericPage={GenericPage}")]
    public class Page : INamedItem
    {
        #region PROPERTIES
        /// <summary>
        /// Name of page
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Reference to a picture id in the textstorage.
        /// </summary>
        [XmlAttribute]
        public string PictureId
        {
            get { return pictureId; }
            set { pictureId = value; }
        }

        /// <summary>
        /// If the picture object cannot be saved as a resource on the device, this function inserted instead.
        /// </summary>
        [XmlAttribute]
        public string PictureGenerator
        {
            get { return pictureGenerator; }
            set { pictureGenerator = value; }
        }

        /// <summary>
        /// Header description
        /// </summary>
        [XmlAttribute]
        public string Header
        {
            get { return header; }
            set { header = value; }
        }

        /// <summary>
        /// Additional Header info
        /// </summary>
        [XmlAttribute]
        public string HeaderInfo
        {
            get { return headerInfo; }
            set { headerInfo = value; }
        }

        /// <summary>
        /// Is this page of a DTM (generic device) or an EDD (specific to one device)
        /// </summary>
        [XmlAttribute]
        public bool GenericPage
        {
            get { return genericPage; }
            set { genericPage = value; }
        }

        [XmlAttribute]
        public string HeaderId
        {
            get { return headerId; }
            set { headerId = value; }
        }

        [XmlAttribute]
        public string HeaderInfoId
        {
            get { return headerInfoId; }
            set { headerInfoId = value; }
        }

        [XmlAttribute]
        public bool UseGlobalHelp
        {
            get { return useGlobalHelp; }
            set { useGlobalHelp = value; }
        }

        [XmlAttribute]
        public HelpMode OnlineHelpMode
        {
            get { return onlineHelpMode; }
            set { onlineHelpMode = value; }
        }

        [XmlAttribute]
        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        #endregion

        #region MEMBERS
        /// <summary>
        /// Picture id
        /// </summary>
        private string pictureId;

        /// <summary>
        /// Picture generator function in case the picture cannot be loaded
        /// </summary>
        private	string pictureGenerator;

        private string name;
        private string header;
        private string headerInfo;
        private string headerId;
        private string headerInfoId;
        private bool genericPage;
        private bool useGlobalHelp;
        private HelpMode onlineHelpMode;
        private string note;

        /// <summary>
        /// A list with all page elements assigned to this page
        /// </summary>
        [XmlArrayItem(typeof(PageElement))]
        [XmlArrayItem(typeof(PageElementTable))]
        public PageElementCollection PageElements;

        /// <summary>
        /// A list of generic properties of this page
        /// </summary>
        [XmlArrayItem(typeof(ElementProperty))]
        [XmlArrayItem(typeof(ElementPropertyConst))]
        [XmlArrayItem(typeof(ElementPropertyMethod))]
        [XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList;

        /// <summary>
        /// Used Variables on page level
        /// </summary>
        [XmlArrayItem(typeof(UsedVariable))]
        public UsedVariableCollection UsedVariables;

        /// <summary>
        /// Search text list on page level
        /// </summary>
        [XmlArrayItem(typeof(SearchText))]
        public SearchTextCollection SearchTextList;
        #endregion

        #region ENUMS
        /// <summary>
        /// Type of help mode
        /// Standard: help will be requested by click on help button
        /// GlobalHelp: help will be called either by right click menu in GUI or by pressing F1 key 
        ///             this will be request the device help file, controlled by the host application
        /// NoHelp: no help 
        /// AdditionalHelp: additional help will be requested by click on help button and
        ///             this Additional help file will be appended to right click menu in GUI or by pressing ALT+F1 key
        ///             this will be request the device help file, controlled by the host application                     
        /// </summary>
        public enum HelpMode
        {
            /// <summary>
            /// Stored in XML by member name, so renaming a member breaks existing page files. The
            /// explicit numbers keep casts stable.
            /// </summary>
            Standard = 0,
            GlobalHelp = 1,
            NoHelp = 2,
			AdditionalHelp = 3
        }

        #endregion

        #region METHODS
        /// <summary>
        /// Creation
        /// </summary>
        public Page()
        {
            name = "";
            PageElements = new PageElementCollection();
            header = "";
            headerInfo = "";
            pictureGenerator = "";
            pictureId = "";
            headerId = "";
            headerInfoId = "";
            // A new page counts as generic and has no help until it is set otherwise.
            genericPage = true;
            useGlobalHelp = false;
            onlineHelpMode = HelpMode.NoHelp;
            note = "";
            PropertyList = new ElementProperties();
            UsedVariables = new UsedVariableCollection();
            SearchTextList = new SearchTextCollection();
        }

        public PageElement getFieldByName(string Name)
        {
            int n;
            for (n = 0; n < PageElements.Count; n++)
            {
                if (PageElements[n].Label == Name)
                {
                    return (PageElements[n]);
                }
            }
            return (null);
        }

        public PageElement getFieldById(string Id, string BlockNo)
        {
            int n;

			// With a block number, an element matches when its ID matches and its NodeBlockNo
			// constant equals BlockNo. An element with no NodeBlockNo constant matches on ID
			// alone. The first match in list order wins, so an element without a block number
			// ahead of block-specific ones with the same ID hides them. With a null BlockNo the
			// block number is ignored.
			if (BlockNo != null)
			{
                for (n = 0; n < PageElements.Count; n++)
				{
                    // Only a constant NodeBlockNo property carries a block number. An element with
                    // a NodeBlockNo of another kind, or with none, matches on ID alone.
                    ElementPropertyConst ep = PageElements[n].PropertyList.GetItemByName("NodeBlockNo") as ElementPropertyConst;
                    if (ep != null)
					{
                        if (PageElements[n].ID == Id && ep.ConstValue == BlockNo)
						{
                            return (PageElements[n]);
						}
					}
					else
					{
                        if (PageElements[n].ID == Id)
							return (PageElements[n]);
					}
				}
			}
			else
			{
                for (n = 0; n < PageElements.Count; n++)
				{
					if (PageElements[n].ID == Id)
						return (PageElements[n]);
				}
			}
            return (null);
        }

        /// <summary>
        /// Evaluates the property against live device data. defaultReturn is used only when no
        /// property with this name exists, not when evaluation yields null.
        /// </summary>
        public object GetPropertyValue(string name, DtmContext context, InstanceVariables deviceData, TextProvider dictionary, string blockType, int blockNo, object defaultReturn)
        {
            ElementProperty elemProp = PropertyList.GetItemByName(name);

            if (elemProp == null)
                return defaultReturn;
                
            return elemProp.GetValue(context, deviceData, dictionary, blockType, blockNo, null);
        }

        public object GetPropertyValue(string name, object defaultReturn)
        {
            ElementProperty elemProp = PropertyList.GetItemByName(name);

            if (elemProp == null)
                return defaultReturn;

            // A constant is evaluated with no context, device data or dictionary, so only values
            // that need none of these come back right. Method properties return their function
            // text, not the result of running it. Reference properties return the reference
            // string, not the variable value. Any other property type falls back to defaultReturn.
            if (elemProp is ElementPropertyConst)
            {
                return (elemProp as ElementPropertyConst).GetValue(null, null, null, "", 0, null);
            }
            else if (elemProp is ElementPropertyMethod)
            {
                return ((elemProp as ElementPropertyMethod).Function);
            }
            else if (elemProp is ElementPropertyReference)
            {
                return ((elemProp as ElementPropertyReference).VariableReference);
            }
            return defaultReturn;
        }

        /// <summary>
        /// Order-sensitive equality, not IComparable ordering. Lists holding the same entries in a
        /// different order compare unequal. Only Name, HeaderId, GenericPage, OnlineHelpMode,
        /// HeaderInfoId, Note and the lists below are compared. Header, HeaderInfo, PictureId,
        /// PictureGenerator and UseGlobalHelp are not. obj must not be null.
        /// </summary>
        public bool CompareTo(Page obj)
        {
            if (name != obj.Name)
                return false;

            if (headerId != obj.HeaderId)
				return false;

            if (genericPage.ToString() != obj.GenericPage.ToString())
				return false;

            if (onlineHelpMode.ToString() != obj.onlineHelpMode.ToString())
				return false;

            if (headerInfoId != obj.HeaderInfoId)
				return false;

            if (note != obj.note)
				return false;

            // PropertyList
            if (PropertyList.Count != obj.PropertyList.Count)
                return false;

            // Entries at the same index must be of the same kind: both constant, both method or
            // both reference. A plain ElementProperty, or entries of different kinds, makes the
            // pages unequal.
            for (int n = 0; n < PropertyList.Count; n++)
            {
                // const
                ElementPropertyConst oposet = obj.PropertyList[n] as ElementPropertyConst ;
                ElementPropertyConst mypset = PropertyList[n] as ElementPropertyConst;
                if ((mypset == null) || (oposet == null))
                {
                    // method
                    ElementPropertyMethod oposem = obj.PropertyList[n] as ElementPropertyMethod;
                    ElementPropertyMethod mypsem = PropertyList[n] as ElementPropertyMethod;
                    if ((mypsem == null) || (oposem == null))
                    {
                        // reference
                        ElementPropertyReference oposer = obj.PropertyList[n] as ElementPropertyReference;
                        ElementPropertyReference mypsrt = PropertyList[n] as ElementPropertyReference;
                        if ((mypsrt == null) || (oposer == null)) 
                        {
                            return false;
                        }

                        if (mypsrt.Name != oposer.Name)
                            return false;

                        if (mypsrt.ReturnType != oposer.ReturnType)
                            return false;

                        if (mypsrt.VariableReference != oposer.VariableReference)
                            return false;
                    }
                    else
                    {
                        if (mypsem.Name != oposem.Name)
                            return false;

                        if (mypsem.ReturnType != oposem.ReturnType)
                            return false;

                        if (mypsem.Function != oposem.Function)
                            return false;
                    }
                }
                else
                {
                    if (mypset.Name != oposet.Name)
                        return false;

                    if (mypset.ReturnType != oposet.ReturnType)
                        return false;

                    if (mypset.ConstValue != oposet.ConstValue)
                        return false;
                }
            }


            // PageElements
            if (PageElements.Count != obj.PageElements.Count)
                return false;

            for (int n = 0; n < PageElements.Count; n++)
            {
                if (!PageElements[n].CompareTo(obj.PageElements[n]))
                    return false;
            }
            // The non-short-circuit & still evaluates both null tests. If either list is null, the
            // check is skipped and counts as equal.
            if ((UsedVariables != null) & (obj.UsedVariables != null))
            {
                if (!UsedVariables.CompareTo(obj.UsedVariables))
                    return false;
            }
            if ((SearchTextList != null) & (obj.SearchTextList != null))
            {
                if (!SearchTextList.CompareTo(obj.SearchTextList))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Deep copy: property entries, page elements, used variables and search texts are new
        /// objects, so editing the clone leaves this page alone. Only the three known property
        /// subtypes are copied. A plain ElementProperty entry is left out of the clone.
        /// </summary>
        public Page Clone()
        {
            Page page = new Page();

            page.Name = name;
            page.GenericPage = genericPage;
            page.Header = header;
            page.HeaderId = headerId;
            page.HeaderInfo = headerInfo;
            page.HeaderInfoId = headerInfoId;
            page.Note = note;
            page.OnlineHelpMode = onlineHelpMode;
            page.PictureGenerator = pictureGenerator;
            page.PictureId = pictureId;
            page.UseGlobalHelp = useGlobalHelp;

            // PropertyList
            foreach (ElementProperty property in this.PropertyList)
            {
                ElementPropertyConst pc = property as ElementPropertyConst;
                if (pc != null)
                {
                    ElementPropertyConst tmppc = new ElementPropertyConst();
                    tmppc.Name = pc.Name;
                    tmppc.ReturnType = pc.ReturnType;
                    tmppc.ConstValue = pc.ConstValue;
                    page.PropertyList.Add(tmppc);
                }
                ElementPropertyMethod pm = property as ElementPropertyMethod;
                if (pm != null)
                {
                    ElementPropertyMethod tmppm = new ElementPropertyMethod();
                    tmppm.Name = pm.Name;
                    tmppm.ReturnType = pm.ReturnType;
                    tmppm.Function = pm.Function;
                    page.PropertyList.Add(tmppm);
                }
                ElementPropertyReference pr = property as ElementPropertyReference;
                if (pr != null)
                {
                    ElementPropertyReference tmppr = new ElementPropertyReference();
                    tmppr.Name = pr.Name;
                    tmppr.ReturnType = pr.ReturnType;
                    tmppr.VariableReference = pr.VariableReference;
                    page.PropertyList.Add(tmppr);
                }
            }

            // PageElements
            foreach (PageElement field in this.PageElements)
            {
                page.PageElements.Add(field.Clone());
            }

            // UsedVariables
            foreach (UsedVariable fieldUsedVariables in this.UsedVariables)
            {
                UsedVariable tmppr = new UsedVariable();
                tmppr.Name = fieldUsedVariables.Name;
                tmppr.CreationType = fieldUsedVariables.CreationType;
                page.UsedVariables.Add(tmppr);
            }

            //SearchTextList
            foreach (SearchText searchText in this.SearchTextList)
            {
                SearchText tmppc = new SearchText();
                tmppc.TextId = searchText.TextId;
                tmppc.VisibleFunction = searchText.VisibleFunction;
                page.SearchTextList.Add(tmppc);
            }
            return page;
        }
        #endregion
    }

    /// <summary>
    /// A page element is one UI element on a page (e.g. checkbox, listbox, textbox, ...)
    /// </summary>
    public class PageElement
    {
        #region PROPERTIES
        /// <summary>
        /// Optional: unique ID of this element ("unique" means a hint, it can also be a duplicate).
        /// </summary>
        [XmlAttribute]
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// if the ID contains a reference to a variable, this SubId
        /// contains the translated ID value.
        /// It's intended to use with tables, where the id contains the block
        /// number. In this case we can find element of block #2 by search for id = 33.2 (or 33b2)
        /// </summary>
        [XmlAttribute]
        public string SubID
        {
            get { return subId; }
            set { subId = value; }
        }

        [XmlAttribute]
        public int Indent
        {
            get { return indent; }
            set { indent = value; }
        }

        [XmlAttribute]
        public int EditSize
        {
            get { return editSize; }
            set { editSize = value; }
        }

        [XmlAttribute]
        public int RepresentationSize
        {
            get { return representationSize; }
            set { representationSize = value; }
        }

        [XmlAttribute]
        public int Format
        {
            get { return format; }
            set { format = value; }
        }

        [XmlAttribute]
        public int FormatInfo
        {
            get { return formatInfo; }
            set { formatInfo = value; }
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
        public string TooltipId
        {
            get { return tooltipId; }
            set { tooltipId = value; }
        }

        [XmlAttribute]
        public string Function
        {
            get { return function; }
            set { function = value; }
        }

        [XmlAttribute]
        public InputFieldType Type
        {
            get { return type; }
            set { type = value; }
        }

        [XmlAttribute]
        public string HelpLink
        {
            get { return helpLink; }
            set { helpLink = value; }
        }

        /// <summary>
        /// Is element editable or only for viewing (=false) in wpf made
        /// </summary>
        [XmlAttribute]
        public bool Editable
        {
            get { return editable; }
            set { editable = value; }
        }

        [XmlAttribute]
        public int ErrorType
        {
            get { return errorType; }
            set { errorType = value; }
        }

        [XmlAttribute]
        public int NumberOfLines
        {
            get { return numLines; }
            set { numLines = value; }
        }

        [XmlAttribute]
        public bool Sorted
        {
            get { return sorted; }
            set { sorted = value; }
        }

        [XmlAttribute]
        public string Note
        {
            get { return note; }
            set { note = value; }
        }
        #endregion

        #region MEMBERS
        private string label;
        private string labelId;
        private string tooltipId;
        private string function;
        private InputFieldType type;
        private string helpLink;
        private bool editable;
        private int errorType;

        /// <summary>
        /// ID
        /// </summary>
        private string id;

        /// <summary>
        /// the SubId is used for internal use to distinguish the same element within a
        /// block array for QuickNavigator
        /// </summary>
        private string subId;

        /// <summary>
        /// e.g. offset for hierarchy display or tabbed pages
        /// </summary>
        private int indent;

        /// <summary>
        /// minimal size / contraints of edit box in WPF.
        /// </summary>
        private int editSize;

        /// <summary>
        /// Represents the displayed footprint in MoveWeb application. 
        /// Only for internal use! Instead of setting use RepresentationSize!
        /// </summary>
        private int representationSize;

        /// <summary>
        /// TextFormat as defined in DllObject.
        /// These should be Which Text and how to read. 
        /// E.g. if a function is defined in the description it can be Native,
        ///      if a constant is defined within, it will be Dictionary.
        /// Values are definde in the lib_4x.h file.
        /// </summary>
        private int format;

        /// <summary>
        /// This value is for Info, e.g. engineering unit where it shows
        /// limits of lower and upper sensor limit.
        /// </summary>
        private int formatInfo;

        /// <summary>
        /// number of lines in a textbox/label
        /// </summary>
        private int numLines;
        private bool sorted;
        private string note;

        /// <summary>
        /// A list of generic properties of this page element
        /// </summary>
        [XmlArrayItem(typeof(ElementProperty))]
        [XmlArrayItem(typeof(ElementPropertyConst))]
        [XmlArrayItem(typeof(ElementPropertyMethod))]
        [XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList;
        #endregion

        #region METHODS
        /// <summary>
        /// Creation
        /// </summary>
        public PageElement()
        {
            label = "";
            labelId = "";
            tooltipId = "";
            function = "";
            helpLink = "";
            // -1 is passed on as the help parameter and is kept as a valid value, not treated as
            // unset.
            errorType = -1; // means: call help with -1 as parameter (according ESDM/EDD specification)
            id = "";
            subId = "";
            editable = true;
            type = InputFieldType.TextBox;
            indent = 1;
            editSize = 1;
            representationSize = 0;
            numLines = 0;
            format = 4;
            formatInfo = 3;
            // A list of generic properties of this page element
            PropertyList =  new ElementProperties();
            sorted = false;
            note = "";
        }

        /// <summary>
        /// Order-sensitive equality over the listed fields and the property list. TooltipId is not
        /// part of the comparison. obj must not be null.
        /// </summary>
        public bool CompareTo(PageElement obj)
        {
            if (id != obj.ID)
                return false;

            if (subId != obj.subId)
                return false;

            if (indent != obj.Indent)
                return false;

            if (editSize != obj.EditSize)
                return false;

            if (representationSize != obj.RepresentationSize)
                return false;

            if (format != obj.Format)
				return false;

            if (formatInfo != obj.FormatInfo)
				return false;

            if (label != obj.Label)
                return false;

            if (labelId != obj.LabelId)
                return false;

            if (function != obj.function)
				return false;

            if (type != obj.Type)
				return false;

            if (helpLink != obj.HelpLink)
				return false;

            if (editable.ToString() != obj.Editable.ToString())
				return false;

            if (errorType != obj.errorType)
				return false;

            if (numLines != obj.numLines)
				return false;

            if (sorted != obj.sorted)
				return false;

            if (note != obj.note)
				return false;


            // PropertyList
            if (PropertyList.Count != obj.PropertyList.Count)
                return false;

            // Same kind-by-index rule as in Page.CompareTo. Any mismatch in kind or a plain
            // ElementProperty makes the elements unequal.
            for (int n = 0; n < PropertyList.Count; n++)
            {
                // const
                ElementPropertyConst mypc = PropertyList[n] as ElementPropertyConst;
                ElementPropertyConst oppc = obj.PropertyList[n] as ElementPropertyConst;
                if ((mypc == null) ||(oppc == null))
                {
                    // method
                    ElementPropertyMethod mypm = PropertyList[n] as ElementPropertyMethod;
                    ElementPropertyMethod oppm = obj.PropertyList[n] as ElementPropertyMethod;
                    if ((mypm == null) || (oppm == null))
                    {
                        // reference
                        ElementPropertyReference mypr = PropertyList[n] as ElementPropertyReference;
                        ElementPropertyReference oppr = obj.PropertyList[n] as ElementPropertyReference;
                        if ((mypr == null) || (oppr == null))
                            return false;
                        if (mypr.Name != oppr.Name)
                            return false;

                        if (mypr.ReturnType != oppr.ReturnType)
                            return false;

                        if (mypr.VariableReference != oppr.VariableReference)
                            return false;
                    }
                    else
                    {
                        if (mypm.Name != oppm.Name)
                            return false;

                        if (mypm.ReturnType != oppm.ReturnType)
                            return false;

                        if (mypm.Function != oppm.Function)
                            return false;
                    }
                }
                else
                {
                    if (mypc.Name != oppc.Name)
                        return false;

                    if (mypc.ReturnType != oppc.ReturnType)
                        return false;

                    if (mypc.ConstValue != oppc.ConstValue)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies every serialized field and rebuilds the property list with new objects. As in
        /// Page.Clone, a plain ElementProperty entry is dropped.
        /// </summary>
        public PageElement Clone()
        {
            PageElement field = new PageElement();
            field.Editable = editable;
            field.EditSize = editSize;
            field.RepresentationSize = representationSize;
            field.ErrorType = errorType;
            field.Format = format;
            field.FormatInfo = formatInfo;
            field.Function = Function;
            field.HelpLink = helpLink;
            field.ID = id;
            field.Indent = indent;
            field.Label = label;
            field.LabelId = labelId;
            field.Note = note;
            field.NumberOfLines = numLines;
            field.Sorted = sorted;
            field.SubID = subId;
            field.TooltipId = tooltipId;
            field.Type = type;

            // PropertyList
            foreach (ElementProperty property in this.PropertyList)
            {
                ElementPropertyConst pc = property as ElementPropertyConst;
                if (pc != null)
                {
                    ElementPropertyConst tmppc = new ElementPropertyConst();
                    tmppc.Name = pc.Name;
                    tmppc.ReturnType = pc.ReturnType;
                    tmppc.ConstValue = pc.ConstValue;
                    field.PropertyList.Add(tmppc);
                }
                ElementPropertyMethod pm = property as ElementPropertyMethod;
                if (pm != null)
                {
                    ElementPropertyMethod tmppm = new ElementPropertyMethod();
                    tmppm.Name = pm.Name;
                    tmppm.ReturnType = pm.ReturnType;
                    tmppm.Function = pm.Function;
                    field.PropertyList.Add(tmppm);
                }
                ElementPropertyReference pr = property as ElementPropertyReference;
                if (pr != null)
                {
                    ElementPropertyReference tmppr = new ElementPropertyReference();
                    tmppr.Name = pr.Name;
                    tmppr.ReturnType = pr.ReturnType;
                    tmppr.VariableReference = pr.VariableReference;
                    field.PropertyList.Add(tmppr);
                }
            }
            return field;
        }
        #endregion

        #region ENUMS

        public enum enRepresentationSize
        {
            None = 0,
            Xs = 1,
            Sm = 2,
            Md = 3,
            Lg = 4,
            Fullsize = 5
        }

        /// <summary>
        /// Type of input field
        /// </summary>
        public enum InputFieldType
        {
            /// <summary>
            /// Textbox
            /// </summary>
            TextBox,

            /// <summary>
            /// Listbox 
            /// </summary>
            ListBox,

            /// <summary>
            /// Checkbox for selection of one or more entries
            /// </summary>
            CheckBox,

            /// <summary>
            /// For static or dynamic help
            /// </summary>
            Button,

            /// <summary>
            /// Static text or changing value (e.g. value or time stamp)
            /// </summary>
            Label,

            /// <summary>
            /// Note 
            /// </summary>
            Note,

            /// <summary>
            /// Bargraph monitor
            /// </summary>
            Bargraph,

            /// <summary>
            /// A group element (only for wpf controls)
            /// </summary>
            Gruppe,

            /// <summary>
            /// Measured value monitor (e.g. for detector image)
            /// </summary>
            Messwertanzeige,

            /// <summary>
            /// As ListBox, but with a week days specification 
            /// </summary>
            Wochentage,

            /// <summary>
            /// A menu item
            /// </summary>
            MenuItem,

            /// <summary>
            /// Selects one value of a bit field (also called radio button)
            /// </summary>
            RadioButton,

            /// <summary>
            /// A picture box used as value representation
            /// </summary>
            PictureBox,

            /// <summary>
            /// Text box with multiple lines available
            /// </summary>
            TextBoxMultiline,

            /// <summary>
            /// A date selector
            /// </summary>
            DatePicker,

            /// <summary>
            /// A time selector
            /// </summary>
            TimePicker,

            /// <summary>
            /// A detail expander like sensor detail as item content
            /// </summary>
            DetailExpanderText,

            /// <summary>
            /// A table description
            /// </summary>
            Table,

            /// <summary>
            /// Members have implicit values in declaration order. XML stores the names, but any int
            /// cast depends on this order, so new members belong at the end.
            /// </summary>
            Progress
        }

        #endregion
    }

    /// <summary>
    /// A collection of pages
    /// </summary>
    public class Pages
    {
        #region PROPERTIES
        /// <summary>
        /// Version of EDD
        /// </summary>
        [XmlAttribute]
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
        #endregion

        #region MEMBERS
        /// <summary>
        /// Version of EDD
        /// </summary>
        private string version;

        /// <summary>
        /// Contains all the page elements
        /// </summary>
        [XmlArrayItem(typeof(Page))]
        public PageCollection Items;
        #endregion

        #region METHODS
        /// <summary>
        /// Creation
        /// </summary>
        public Pages()
        {
            Items = new PageCollection();
            // Version starts at "0.0.0" when no version attribute is read.
            version = "0.0.0";
        }

        /// <summary>
        /// Returns a page with a given name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Page getPageByName(string name)
        {
            return Items.GetItemByName(name);
        }

        /// <summary>
        /// Returns a list with only the name of all pages
        /// </summary>
        /// <returns></returns>
        public string[] GetPageNames()
        {
            // Names come back in Items order. An empty collection gives an empty array, never
            // null.
            string[] sl = new string[Items.Count];
            for (int i = 0; i < Items.Count; i++)
            {
                sl[i] = Items[i].Name;
            }

            return sl;
        }

        /// <summary>
        /// The returned collection is new, but it holds the same Page instances, so changes to them
        /// show up in Items.
        /// </summary>
        public PageCollection GetPagesWithAdditionalHelpProperty()
        {
			PageCollection pages =  new PageCollection();
			for (int i = 0; i < Items.Count; i++)
			{
                if (Items[i].OnlineHelpMode == Page.HelpMode.AdditionalHelp)
				{
					pages.Add(Items[i]);
				}
			}

            return pages;
        }

        #endregion
    }

    #endregion

    #region Treenode                                                        
    /// <summary>
    /// This class represents a collection of Page elements (grouped and ordered in a tree view).
    /// 
    /// Some examples of use:
    /// <seealso cref="Treenodes.FindNode(string)"/>
    /// <see cref="Treenodes.Items"/>
    /// <see cref="Treenode.Name"/>
    /// <see cref="Treenode.Items"/>
    /// <see cref="Treenode.PageName"/>
    /// </summary>
    public class Treenodes
    {
        #region PROPERTIES
        /// <summary>
        /// Version of tree nodes description
        /// </summary>
        [XmlAttribute]
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Link to a page with some default tree nodes
        /// </summary>
        [XmlAttribute]
        public string PageLink
        {
            get { return pageLink; }
            set { pageLink = value; }
        }
        #endregion

        #region MEMBERS
        /// <summary>
        /// Used for recursiv running.
        /// </summary>
        private NodeSearch nodeSearch;

        /// <summary>
        /// Version of tree nodes description
        /// </summary>
        private string version;

        /// <summary>
        /// Link to a page with some default tree nodes
        /// </summary>
        private	string pageLink;

        /// <summary>
        /// A list of Treenodes
        /// </summary>
        [XmlArrayItem(typeof(Treenode))]
        public TreenodeCollection Items;
        #endregion

        #region METHODS
        /// <summary>
        /// Creation
        /// </summary>
        public Treenodes()
        {
            // Items and nodeSearch are never null after construction. XML that has no node list
            // still leaves Items empty.
            version = "0.0.0";
            pageLink = string.Empty;
            Items = new TreenodeCollection();
            nodeSearch = new NodeSearch();
        }

        /// <summary>
        /// Find node entry with defined name
        /// </summary>
        /// <param name="name">name of tree node entry (nodes within the hierarchy will be searched too)</param>
        /// <returns></returns>
        public Treenode FindNode(string name)
        {
            // start search
            foreach (Treenode node in Items)
            {
                Treenode fn = findNode(node, name);

                if (fn != null)
                    return fn;
            }

            return null;
        }

        /// <summary>
        /// Pre-order, depth-first search: a node is tested before its children, and the first match
        /// wins. Every visited node writes a debug line, which costs time on large trees in debug
        /// builds.
        /// </summary>
        private Treenode findNode(Treenode tn, string name)
        {
            System.Diagnostics.Debug.WriteLine("findNode " + tn.Name + "  " + tn.PageName);
            if (tn.Name == name)
            {
                return tn;
            }
            else
            {
                // test child tree entries
                foreach (Treenode child in tn.Items)
                {
                    Treenode fn = findNode(child, name);

                    if (fn != null)
                        return fn;
                }
                return null;				
            }
        }

        /// <summary>
        /// Finds the node recursive in branch.
        /// </summary>
        /// <param name="nodeName">Name of the node.</param>
        /// <param name="rootNode">The root node.</param>
        /// <returns>Found node. If node was not fount, the return value ist null</returns>
        public Treenode DeepFindNodeByName(string nodeName, TreenodeCollection rootNode)
        {
            // A fresh NodeSearch per call resets Level to 0 and FoundState to false. Without it, a
            // level left over from an earlier search would keep the outer call from ever returning
            // its hit.
            nodeSearch = new NodeSearch();

            return RecursivFindNodeByName(nodeName, rootNode);
        }

        /// <summary>
        /// Finds the node recursive in branch.
        /// </summary>
        /// <param name="nodeName">Name of the node.</param>
        /// <param name="rootNode">The root node.</param>
        /// <returns>Found node. If node was not fount, the return value ist null</returns>
        private Treenode RecursivFindNodeByName(string nodeName, TreenodeCollection rootNode)
        {
            // The whole branch is walked even after a hit, and each hit overwrites FoundNode. The
            // result is therefore the last matching node in depth-first order, not the first.
            TreenodeCollection children = rootNode;
            IEnumerator myEnumerator = children.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                if (((Treenode)myEnumerator.Current).Name == nodeName)
                {
                    nodeSearch.FoundNode = ((Treenode)myEnumerator.Current);
                    nodeSearch.FoundState = true;
                }
                if (((Treenode)myEnumerator.Current).Items.Count != 0)
                {
                    // Level counts the recursion depth and must go back to 0 after the loop, or
                    // the outermost call would also return null.
                    nodeSearch.Level++;
                    RecursivFindNodeByName(nodeName, ((Treenode)myEnumerator.Current).Items);
                    nodeSearch.Level--;
                }                
            }
            // reset status and return node
            if (nodeSearch.Level == 0)
            {
                if (nodeSearch.FoundState)
                {
                    nodeSearch.FoundState = false;
                    return nodeSearch.FoundNode;
                }
                else
                    return null;
            }
            else
                return null;
        }

        #endregion
    }
    #endregion

    /// <summary>
    /// Used in is class for searching for subelements in dte, dcs or dd files.
    /// </summary>
    public class NodeSearch
    {
        /// <summary>
        /// Found state flag. True if item was found, false if not.
        /// </summary>
        private bool foundState;

        /// <summary>
        /// Pointer to found node.
        /// </summary>
        private Treenode foundNode;

        /// <summary>
        /// Parent node.
        /// </summary>
        private string parentName;

        /// <summary>
        /// Current recursion level of the search.
        /// </summary>
        private int level = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeSearch"/> class.
        /// </summary>
        public NodeSearch()
        {
            foundState = false;
            foundNode = null;
            parentName = string.Empty;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [found state].
        /// </summary>
        /// <value><c>true</c> if [found state]; otherwise, <c>false</c>.</value>
        public bool FoundState
        {
            get { return foundState; }
            set { foundState = value; }
        }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>The level.</value>
        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// Gets or sets the found node.
        /// </summary>
        /// <value>The found node.</value>
        public Treenode FoundNode
        {
            get { return foundNode; }
            set { foundNode = value; }
        }

        /// <summary>
        /// Gets or sets the name of the parent node.
        /// </summary>
        /// <value>The name of the parent node.</value>
        public string ParentName
        {
            get { return parentName; }
            set { parentName = value; }
        }
    }

    #region Collections
    /// <summary>
    /// PagesCollection is a typed collection for Page Instances
    /// </summary>
    public class PageCollection : NamedItemList<Page>
    {
    }

    /// <summary>
    /// PageElementCollection is a typed collection for PageElement Instances
    /// </summary>
    public class PageElementCollection : List<PageElement>
    {
        /// <summary>
        /// Lookup and replacement match on either ID or SubID, so a SubID such as a block-specific
        /// id also finds the element. Assigning replaces the first match in place. If there is
        /// none, the value is appended, so assigning to an unknown id grows the list.
        /// </summary>
        public PageElement this[string id]
        {
            get { return GetItemByName(id); }
            set
            {
                for (int i = 0; i < Count; i++)
                {
                    // The non-short-circuit | compares both ID and SubID, and either one matching
                    // counts as a hit.
                    if (this[i].ID == id | this[i].SubID == id)
                    {
                        this[i] = value;
                        return;
                    }
                }
                Add(value);
            }
        }

        /// <summary>
        /// Returns the first element whose ID or SubID equals id, or null. An element whose SubID
        /// equals another element's ID can therefore shadow it.
        /// </summary>
        public PageElement GetItemByName(string id)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ID == id | this[i].SubID == id)
                {
                    return (this[i]);
                }
            }
            return (null);
        }

        /// <summary>
        /// Unlike the indexer, this matches ID only and ignores SubID. An unknown id gives an empty
        /// collection, not null.
        /// </summary>
        public PageElementCollection GetItemsByName(string id)
        {
            PageElementCollection c = new PageElementCollection();

            for (int i = 0; i < Count; i++)
            {
                if (this[i].ID == id)
                {
                    c.Add(this[i]);
                }
            }
            return (c);
        }

        /// <summary>
        /// Counts by ID only, the same rule as GetItemsByName, so the two always agree.
        /// </summary>
        public int NumberOfItemsWithSameId(string id)
        {
            int n = 0;
          
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ID == id)
                {
                    n++;
                }
            }
            return (n);
        }
    }

    /// <summary>
    /// TreenodeCollection is a typed collection for Treenode Instances
    /// </summary>
    public class TreenodeCollection : NamedItemList<Treenode>
    {
        /// <summary>
        /// Returns the LabelId of the first node whose PageName matches, or null. Only this level
        /// is searched, not child nodes.
        /// </summary>
        public string GetItemByPage(string page)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].PageName == page)
                {
                    return this[i].LabelId;
                }
            }
            return (null);
        }
    }

    /// <summary>
    /// Description for array of blocks beginning with begin array #response# end array
    /// Default are all blocks found in #response# with RespCode Ok
    /// </summary>
    public class BlockArrayDef
    {
        private string blockType;
        private string maxBlockCountRefVariable;
        private string maxCountFunction;
        private string blockPhys;

        public BlockArrayDef()
        {
            blockType = "";
            maxBlockCountRefVariable = "";
            blockPhys = "";
            maxCountFunction = "";
        }

        [XmlAttribute]
        public string BlockType
        {
            get { return blockType; }
            set { blockType = value; }
        }

        [XmlAttribute]
        public string MaxBlockCountRefVariable
        {
            get { return maxBlockCountRefVariable; }
            set { maxBlockCountRefVariable = value; }
        }

        [XmlAttribute]
        public string MaxCountFunction
        {
            get { return maxCountFunction; }
            set { maxCountFunction = value; }
        }

        [XmlAttribute]
        public string BlockPhys
        {
            get { return blockPhys; }
            set { blockPhys = value; }
        }
    }

    public class UsedVariable : INamedItem
    {
        #region PROPERTIES

        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlAttribute]
        public enCreationType CreationType
        {
            get { return creationType; }
            set { creationType = value; }
        }

        #endregion

        #region MEMBERS

        private string name;
        private enCreationType creationType;

        #endregion

        #region METHODS

        public UsedVariable()
        {
            name = string.Empty;
            // Without arguments, a variable counts as entered manually.
            creationType = enCreationType.manual;
        }

        /// <summary>
        /// Creates an item of use variable.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="creationType">Must be entered as "manual" or "automatic". 
        /// This means if the parametername is entered directly (the property "Name" in reference class contains an Id)
        /// or if it is automatically translated (the property "Name" in reference class contains a function).</param>
        public UsedVariable(string parameterName, enCreationType creationType)
        {
            name = parameterName;
            this.creationType = creationType;
        }

        #endregion

        #region ENUMS
        
        public enum enCreationType
        {
            manual = 0,
            automatic = 1
        }

        #endregion
    }
    #endregion

    public class UsedVariableCollection : NamedItemList<UsedVariable>
    {
        /// <summary>
        /// Returns new collections that share the UsedVariable instances. Comparing the names of
        /// the enum values equals comparing the values, since each member has a distinct name.
        /// </summary>
        public UsedVariableCollection GetItemsCreatedManually()
        {
            UsedVariableCollection refs = new UsedVariableCollection();

            for (int i = 0; i < Count; i++)
            {
                if (this[i].CreationType.ToString() == UsedVariable.enCreationType.manual.ToString())
                {
                    refs.Add(this[i]);
                }
            }

            return (refs);
        }

        public UsedVariableCollection GetItemsCreatedAutomatically()
        {
            UsedVariableCollection refs = new UsedVariableCollection();

            for (int i = 0; i < Count; i++)
            {
                if (this[i].CreationType.ToString() == UsedVariable.enCreationType.automatic.ToString())
                {
                    refs.Add(this[i]);
                }
            }

            return (refs);
        }

        /// <summary>
        /// Order-sensitive: the same variables in a different order compare unequal. obj must not
        /// be null.
        /// </summary>
        public bool CompareTo(UsedVariableCollection obj)
        {
            if (Count != obj.Count)
                return false;

            for (int n = 0; n < Count; n++)
            {
                if (this[n].Name != obj[n].Name)
                    return false;

                if (this[n].CreationType.ToString() != obj[n].CreationType.ToString())
                    return false;
            }
            return true;
        }

    }

    #region Real Time Clock (RTC)

    /// <summary>
    /// A class for storing the values of the RTC.
    /// </summary>
    [Serializable]
    public class RealTimeClock
    {
        #region PROPERTIES

        #region Protocols
        [XmlAttribute]
        public int ProtocolsDhcp { get; set; }

        [XmlAttribute]
        public int ProtocolsSnmp { get; set; }

        [XmlAttribute]
        public int ProtocolsSntp { get; set; }

        [XmlAttribute]
        public int ProtocolsModbusTcp { get; set; }

        [XmlAttribute]
        public int ProtocolsHttp { get; set; }

        [XmlAttribute]
        public int ProtocolsFtp { get; set; }

        [XmlAttribute]
        public int ProtocolsProfinet { get; set; }

        [XmlAttribute]
        public int ProtocolsOpcua { get; set; }

        [XmlAttribute]
        public int ProtocolsWhoIsZalvaren { get; set; }

        [XmlAttribute]
        public int ProtocolsVvoTcp { get; set; }

        [XmlAttribute]
        public int ProtocolsEthernetIp { get; set; }

        [XmlAttribute]
        public int ProtocolsLldp { get; set; }

        [XmlAttribute]
        public int ProtocolsIcmp { get; set; }

        [XmlAttribute]
        public int ProtocolsVvoWebsocket { get; set; }

        #endregion
        #region SntpServer

        [XmlAttribute]
        public string SntpServer1Name { get; set; }

        [XmlAttribute]
        public string SntpServer2Name { get; set; }

        [XmlAttribute]
        public double ActualTimeDifference { get; set; }

        [XmlAttribute]
        public bool ActualTimeChangedFlag { get; set; }

        #endregion

        #region Time and Date

        [XmlAttribute]
        public int TimeFormat { get; set; }

        [XmlAttribute]
        public int WeekDay { get; set; }

        [XmlAttribute]
        public int TimeZone { get; set; }

        [XmlAttribute]
        public int TimeZoneOffset { get; set; }

        [XmlAttribute]
        public int DaylightSavingEnabled { get; set; }

        [XmlAttribute]
        public int DaylightSavingOffset { get; set; }

        [XmlAttribute]
        public int DaylightSavingStartMonth { get; set; }

        [XmlAttribute]
        public int DaylightSavingStartWeekDayInMonth { get; set; }

        [XmlAttribute]
        public int DaylightSavingStartWeekDay { get; set; }

        [XmlAttribute]
        public int DaylightSavingStartTimeHour { get; set; }

        [XmlAttribute]
        public int DaylightSavingStartTimeMinute { get; set; }

        [XmlAttribute]
        public int DaylightSavingEndMonth { get; set; }

        [XmlAttribute]
        public int DaylightSavingEndWeekDayInMonth { get; set; }

        [XmlAttribute]
        public int DaylightSavingEndWeekDay { get; set; }

        [XmlAttribute]
        public int DaylightSavingEndTimeHour { get; set; }

        [XmlAttribute]
        public int DaylightSavingEndTimeMinute { get; set; }

        #endregion

        #endregion

        #region METHODS

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns>The serialized string.</returns>
		public string Serialize()
		{
			// Every public property is written as an attribute of one RealTimeClock element.
			// Renaming a property changes the stored format and breaks reading older content.
			var xmlser = new XmlSerializer(typeof(RealTimeClock));
            var stringWriter = new System.IO.StringWriter();

			xmlser.Serialize(stringWriter, this);

			return stringWriter.ToString();
		}

        /// <summary>
        /// Deserializes the specified content.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns>The deserialized instance.</returns>
        public static RealTimeClock DeSerialize(string content)
		{
			// Invalid XML or a root element other than RealTimeClock throws an
			// InvalidOperationException from the serializer. Attributes that are missing keep
			// their default values: 0, false or null.
			var xmlser = new XmlSerializer(typeof(RealTimeClock));

			var stringReader = new System.IO.StringReader(content);
            // DTDs are prohibited and no resolver is set, so the input cannot pull in external
            // entities or files. Content with a DOCTYPE throws an XmlException instead of loading.
            var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            var xmlReader = XmlReader.Create(stringReader, readerSettings);

			var result = (RealTimeClock)xmlser.Deserialize(xmlReader);

			return result;
		}

        #endregion
    }

    #endregion
}
