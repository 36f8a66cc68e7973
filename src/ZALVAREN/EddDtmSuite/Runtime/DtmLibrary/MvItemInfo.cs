namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    /// <summary>
    /// A list of measured values as the device functions hand it to the measured value, diagnosis
    /// and trend views: either a flat list (Items) or blocks (Blocks), each block a list again.
    /// Blocks stays null until the caller sets it.
    /// </summary>
    public class MvItemInfoList : INamedItem
    {
        /// <summary>
        /// How a block is shown. The views name the same kind differently, so the names at one
        /// position share one value.
        /// </summary>
        public enum ViewTypeSelection
        {
            diagPage, PageInfo = diagPage, ViewParameter = diagPage,
            parammeterList, PageTable = parammeterList, ViewPage = parammeterList,
            table, PageGrid = table, ViewTable = table
        }

        public MvItemInfoList()
            : this("", "")
        {
        }

        public MvItemInfoList(string name, string label)
        {
            Name = name;
            Label = label;
            ContentType = "";
            ValueText = "";
            UnitText = "";
            BlockType = "";
            Visible = true;
            Items = new NamedItemList<MvItemInfo>();
        }

        public MvItemInfoList(string name, string label, ViewTypeSelection viewType, GetMvItemData dataFunction)
            : this(name, label)
        {
            ViewType = viewType;
            DataFunction = dataFunction;
        }

        /// <summary>Name of the dynamic value (DynVal) or variable the entry shows.</summary>
        public string Name { get; set; }

        public string Label { get; set; }

        /// <summary>What the entry holds, e.g. "Status", "Variable" or "Const".</summary>
        public string ContentType { get; set; }

        public ViewTypeSelection ViewType { get; set; }

        /// <summary>The shown value and its unit, where the view keeps them here.</summary>
        public string ValueText { get; set; }

        public string UnitText { get; set; }

        /// <summary>Type (FB, EB, ...) and number of the block the value belongs to.</summary>
        public string BlockType { get; set; }

        public int BlockNo { get; set; }

        /// <summary>Number of the measuring loop (or other item) a block stands for.</summary>
        public int ItemNo { get; set; }

        public bool Visible { get; set; }

        /// <summary>The diagnosis page offers the event log files.</summary>
        public bool DiagLogFiles { get; set; }

        /// <summary>The diagnosis page offers the reset of the statistics.</summary>
        public bool DiagStatistics { get; set; }

        /// <summary>Gets the shown data of the entry from the dynamic values; null for none.</summary>
        public GetMvItemData DataFunction { get; set; }

        public NamedItemList<MvItemInfo> Items { get; set; }

        public MvItemInfoListCollection Blocks { get; set; }
    }

    /// <summary>
    /// One measured value entry; as a block it holds its entries in Items.
    /// </summary>
    public class MvItemInfo : MvItemInfoList
    {
        /// <summary>
        /// The control an entry is shown with. The views name the same control differently, so
        /// the names at one position share one value.
        /// </summary>
        public enum ContolTypeSelection
        {
            textBox, text = textBox, TextValue = textBox,
            label, HeaderLabel = label,
            button, bt = button, ReadOnly = button,
            Checkbox, bool_ = Checkbox,
            expander,
            Space
        }

        public MvItemInfo()
        {
        }

        public MvItemInfo(string name, string label)
            : base(name, label)
        {
        }

        /// <summary>
        /// The label is the one of the parameter of the same name: its LabelId looked up in the
        /// dictionary, or its Label where it has no LabelId. An unknown name gives an empty label.
        /// </summary>
        public MvItemInfo(string name, DtmMethodArgument arg)
            : this(name, "")
        {
            try
            {
                Parameter p = arg.ParameterList.Items.GetItemByName(name);
                Debug.Assert(p != null, "Item not found in DeviceFunctions.MvItemInfo()", "Parameterlist[" + name + "]");

                string labelId = (string)p.GetPropertyValue("LabelId", "", "", arg);
                if (labelId == "")
                    Label = (string)p.GetPropertyValue("Label", "", "", arg);
                else
                    Label = arg.Dictionary.Text(labelId);
            }
            catch
            {
            }
        }

        public MvItemInfo(string name, string label, int indent)
            : this(name, label)
        {
            Indent = indent;
        }

        public MvItemInfo(string name, string label, int indent, ContolTypeSelection controlType)
            : this(name, label, indent)
        {
            ControlType = controlType;
        }

        public MvItemInfo(string name, string label, ContolTypeSelection controlType)
            : this(name, label)
        {
            ControlType = controlType;
        }

        /// <summary>valueText is the text shown in the control itself, e.g. a button's caption.</summary>
        public MvItemInfo(string name, string label, string valueText, ContolTypeSelection controlType)
            : this(name, label, controlType)
        {
            ValueText = valueText;
        }

        public MvItemInfo(string name, string label, ContolTypeSelection controlType, GetMvItemData dataFunction)
            : this(name, label, controlType)
        {
            DataFunction = dataFunction;
        }

        public ContolTypeSelection ControlType { get; set; }

        /// <summary>Indent level of the entry in the views.</summary>
        public int Indent { get; set; }
    }

    public class MvItemInfoListCollection : List<MvItemInfoList>
    {
    }

    /// <summary>
    /// A block shown as a grid: one caption and one width a column, the rows from DataFunction
    /// (a DiagnosisItemDataDiagTable).
    /// </summary>
    public class MvTableItemInfo : MvItemInfoList
    {
        public MvTableItemInfo(string name, string label, ViewTypeSelection viewType, string[] caption, int[] width, GetMvItemData dataFunction)
            : base(name, label, viewType, dataFunction)
        {
            Caption = caption;
            Width = width;
        }

        public string[] Caption { get; set; }

        public int[] Width { get; set; }
    }

    /// <summary>
    /// What a GetMvItemData function hands back; the view casts it to the kind it shows.
    /// </summary>
    public class DynamicItemData
    {
    }

    /// <summary>A value with its unit and state for the measured value page.</summary>
    public class DynamicValueParameter : DynamicItemData
    {
        public enum StateIconSelection { NoIcon, Warning, Error }

        public DynamicValueParameter()
        {
            ValueText = "";
            UnitText = "";
            StateInfo = "";
        }

        public string ValueText { get; set; }

        public string UnitText { get; set; }

        public StateIconSelection StateIcon { get; set; }

        /// <summary>Tooltip text of the state icon.</summary>
        public string StateInfo { get; set; }
    }

    /// <summary>The state of a diagnosis page: texts and symbol of its list entry.</summary>
    public class DiagnosisItemDataDiagPage : DynamicItemData
    {
        public DiagnosisItemDataDiagPage()
        {
            ShortMessageText = "";
            ErrorText = "";
            PageMessageText = "";
            SymbolTooltip = "";
        }

        public string ShortMessageText { get; set; }

        public string ErrorText { get; set; }

        public string PageMessageText { get; set; }

        public DtmMethodsBase.StatusIconId Symbol { get; set; }

        public string SymbolTooltip { get; set; }
    }

    /// <summary>The text of one row of a diagnosis table.</summary>
    public class DiagnosisItemDataDiagParameter : DynamicItemData
    {
        public DiagnosisItemDataDiagParameter()
        {
            Text = "";
        }

        public string Text { get; set; }
    }

    /// <summary>The rows of a diagnosis grid, one string a column.</summary>
    public class DiagnosisItemDataDiagTable : DynamicItemData
    {
        private readonly List<string[]> rows = new List<string[]>();

        public void AddRow(string[] row)
        {
            rows.Add(row);
        }

        public int RowCount
        {
            get { return rows.Count; }
        }

        public string[] GetRow(int index)
        {
            return rows[index];
        }
    }
}
