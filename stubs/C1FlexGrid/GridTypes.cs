// Stand-in for the ComponentOne grid C1.Win.C1FlexGrid (outside code that can't be had here):
// the enums, styles, rows, columns, ranges and event types that the suite's grid callers name.
// The grid itself is C1FlexGrid.cs beside this file.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace C1.Win.C1FlexGrid.Util.BaseControls
{
    public enum BorderStyleEnum { FixedSingle, Inset }
}

namespace C1.Win.C1FlexGrid
{
    public enum AllowDraggingEnum { None }

    public enum AllowSortingEnum { None, SingleColumn }

    public enum CheckEnum { None, Checked, Unchecked }

    public enum DrawModeEnum { Normal, OwnerDraw }

    public enum FocusRectEnum { None }

    public enum HitTestTypeEnum { None, Cell, Checkbox }

    /// <summary>What Enter or Tab does: None keeps the usual action, MoveAcross goes to the next cell to the right.</summary>
    public enum KeyActionEnum { None, MoveAcross }

    [Flags]
    public enum ScrollFlags { None = 0, AlwaysVisible = 1 }

    /// <summary>Default selects cells, Row one whole row, ListBox whole rows (several).</summary>
    public enum SelectionModeEnum { Default, Row, ListBox }

    public enum SortFlags { None, Ascending, Descending }

    /// <summary>General aligns numbers right and everything else left.</summary>
    public enum TextAlignEnum { GeneralCenter, LeftCenter, CenterCenter, RightCenter }

    public delegate void RowColEventHandler(object sender, RowColEventArgs e);

    public delegate void ValidateEditEventHandler(object sender, ValidateEditEventArgs e);

    public delegate void OwnerDrawCellEventHandler(object sender, OwnerDrawCellEventArgs e);

    public class RowColEventArgs : EventArgs
    {
        public RowColEventArgs(int row, int col)
        {
            Row = row;
            Col = col;
        }

        public int Row { get; }

        public int Col { get; }

        public bool Cancel { get; set; }
    }

    public class ValidateEditEventArgs : RowColEventArgs
    {
        public ValidateEditEventArgs(int row, int col, CheckEnum checkbox) : base(row, col)
        {
            Checkbox = checkbox;
        }

        /// <summary>The state a check box cell is about to take.</summary>
        public CheckEnum Checkbox { get; }
    }

    public class OwnerDrawCellEventArgs : EventArgs
    {
        public OwnerDrawCellEventArgs(int row, int col)
        {
            Row = row;
            Col = col;
        }

        public int Row { get; }

        public int Col { get; }

        /// <summary>An image the handler sets is drawn at the right of the cell.</summary>
        public Image Image { get; set; }
    }

    public class HitTestInfo
    {
        internal HitTestInfo(int row, int column, HitTestTypeEnum type)
        {
            Row = row;
            Column = column;
            Type = type;
        }

        public int Row { get; }

        public int Column { get; }

        public HitTestTypeEnum Type { get; }
    }

    /// <summary>
    /// Display settings for cells. A setting left unset falls back to the grid's Normal style; a
    /// cell shows the first setting found on its own style, its row's, its column's, then the
    /// Fixed (header) or Normal style.
    /// </summary>
    public class CellStyle
    {
        private readonly C1FlexGrid grid;
        internal Color? backColor;
        internal Color? foreColor;
        internal Font font;
        internal TextAlignEnum? textAlign;
        internal Type dataType;
        internal string comboList;

        internal CellStyle(C1FlexGrid grid, CellStyle basedOn)
        {
            this.grid = grid;
            if (basedOn != null)
            {
                backColor = basedOn.backColor;
                foreColor = basedOn.foreColor;
                font = basedOn.font;
                textAlign = basedOn.textAlign;
                dataType = basedOn.dataType;
                comboList = basedOn.comboList;
            }
        }

        private CellStyle Parent
        {
            get { return grid.Styles == null || grid.Styles.Normal == this ? null : grid.Styles.Normal; }
        }

        public Color BackColor
        {
            get { return backColor ?? (Parent != null ? Parent.BackColor : SystemColors.Window); }
            set { backColor = value; grid.OnStyleChanged(false); }
        }

        public Color ForeColor
        {
            get { return foreColor ?? (Parent != null ? Parent.ForeColor : SystemColors.WindowText); }
            set { foreColor = value; grid.OnStyleChanged(false); }
        }

        public Font Font
        {
            get { return font ?? (Parent != null ? Parent.Font : grid.Font); }
            set { font = value; grid.OnStyleChanged(false); }
        }

        public TextAlignEnum TextAlign
        {
            get { return textAlign ?? (Parent != null ? Parent.TextAlign : TextAlignEnum.GeneralCenter); }
            set { textAlign = value; grid.OnStyleChanged(false); }
        }

        /// <summary>Type of the cell values; bool makes check boxes.</summary>
        public Type DataType
        {
            get { return dataType ?? (Parent != null ? Parent.DataType : null); }
            set { dataType = value; grid.OnStyleChanged(true); }
        }

        /// <summary>Choices of a drop-down editor, separated by '|'.</summary>
        public string ComboList
        {
            get { return comboList ?? (Parent != null ? Parent.ComboList : ""); }
            set { comboList = value; grid.OnStyleChanged(true); }
        }
    }

    public class CellStyleCollection
    {
        private readonly C1FlexGrid grid;
        private readonly Dictionary<string, CellStyle> styles = new Dictionary<string, CellStyle>();

        internal CellStyleCollection(C1FlexGrid grid)
        {
            this.grid = grid;
            Normal = Add("Normal");
            Normal.backColor = SystemColors.Window;
            Normal.foreColor = SystemColors.WindowText;
            Fixed = Add("Fixed");
            Fixed.backColor = SystemColors.Control;
            Fixed.foreColor = SystemColors.ControlText;
        }

        public CellStyle Normal { get; }

        internal CellStyle Fixed { get; }

        public int Count
        {
            get { return styles.Count; }
        }

        public CellStyle this[string name]
        {
            get
            {
                CellStyle style;
                return styles.TryGetValue(name, out style) ? style : null;
            }
        }

        public CellStyle Add(string name)
        {
            return Add(name, null);
        }

        /// <summary>Adds a style named name with the settings of basedOn; an existing name gives that style.</summary>
        public CellStyle Add(string name, CellStyle basedOn)
        {
            CellStyle style;
            if (!styles.TryGetValue(name, out style))
            {
                style = new CellStyle(grid, basedOn);
                styles.Add(name, style);
            }
            return style;
        }
    }

    public class Column
    {
        private readonly C1FlexGrid grid;
        private int width = -1;
        private bool visible = true;
        private bool allowEditing = true;
        private bool allowResizing = true;
        private Type dataType;
        private CellStyle style;
        internal DataColumn dataColumn;
        internal string name;

        internal Column(C1FlexGrid grid)
        {
            this.grid = grid;
            AllowSorting = true;
            AllowDragging = true;
            Format = "";
        }

        internal string Name
        {
            get { return dataColumn != null ? dataColumn.ColumnName : name; }
        }

        internal CellStyle OwnStyle
        {
            get { return style; }
        }

        public int Width
        {
            get { return width < 0 ? grid.defaultColWidth : width; }
            set { width = value; grid.ApplyColumns(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; grid.ApplyColumns(); }
        }

        public bool AllowEditing
        {
            get { return allowEditing; }
            set { allowEditing = value; grid.ApplyColumns(); }
        }

        public bool AllowResizing
        {
            get { return allowResizing; }
            set { allowResizing = value; grid.ApplyColumns(); }
        }

        /// <summary>Whether a click on the header row sorts the bound rows by this column.</summary>
        public bool AllowSorting { get; set; }

        public bool AllowDragging { get; set; }

        /// <summary>Direction of the next sort by this column.</summary>
        public SortFlags Sort { get; set; }

        /// <summary>Format string for the values shown (e.g. "0.00").</summary>
        public string Format
        {
            get { return format; }
            set { format = value ?? ""; grid.Invalidate(); }
        }
        private string format;

        /// <summary>Type of the values: the bound column's type, or the one set.</summary>
        public Type DataType
        {
            get { return dataColumn != null ? dataColumn.DataType : dataType; }
            set { dataType = value; grid.ApplyColumns(); grid.ApplyCellKinds(); }
        }

        public CellStyle Style
        {
            get { return style ?? (style = new CellStyle(grid, null)); }
        }

        public TextAlignEnum TextAlign
        {
            get { return Style.TextAlign; }
            set { Style.TextAlign = value; }
        }
    }

    public class Row
    {
        private readonly C1FlexGrid grid;
        private CellStyle style;
        internal DataRow dataRow;
        internal readonly Dictionary<Column, CellStyle> cellStyles = new Dictionary<Column, CellStyle>();

        internal Row(C1FlexGrid grid, DataRow dataRow)
        {
            this.grid = grid;
            this.dataRow = dataRow;
        }

        private int Index
        {
            get { return grid.rows.IndexOf(this); }
        }

        public CellStyle Style
        {
            get { return style; }
            set { style = value; grid.ApplyCellKinds(Index); grid.Invalidate(); }
        }

        /// <summary>A copy of the style the row is shown with, to change and set as Style.</summary>
        public CellStyle StyleDisplay
        {
            get { return new CellStyle(grid, style ?? (Index < grid.fixedRows ? grid.Styles.Fixed : grid.Styles.Normal)); }
        }

        public object this[int col]
        {
            get { return grid[Index, col]; }
            set { grid[Index, col] = value; }
        }

        /// <summary>Index of the bound data row, -1 for header, unbound and new rows.</summary>
        public int DataIndex
        {
            get { return dataRow == null || grid.dataTable == null ? -1 : grid.dataTable.Rows.IndexOf(dataRow); }
        }
    }

    public class RowCollection
    {
        private readonly C1FlexGrid grid;

        internal RowCollection(C1FlexGrid grid)
        {
            this.grid = grid;
        }

        public int Count
        {
            get { return grid.rows.Count; }
            set { grid.SetRowCount(value); }
        }

        /// <summary>Row height in pixels.</summary>
        public int DefaultSize
        {
            get { return grid.RowTemplate.Height; }
            set { grid.SetRowHeight(value); }
        }

        public Row this[int index]
        {
            get { return grid.rows[index]; }
        }

        public void Remove(int index)
        {
            grid.RemoveRow(index);
        }
    }

    public class ColumnCollection
    {
        private readonly C1FlexGrid grid;
        private int fixedCount = 1;

        internal ColumnCollection(C1FlexGrid grid)
        {
            this.grid = grid;
        }

        public int Count
        {
            get { return grid.cols.Count; }
            set { grid.SetColCount(value); }
        }

        /// <summary>Number of header columns at the left.</summary>
        public int Fixed
        {
            get { return fixedCount; }
            set { fixedCount = value; grid.ApplyColumns(); grid.ApplyCellKinds(); }
        }

        public Column this[int index]
        {
            get { return grid.cols[index]; }
        }
    }

    /// <summary>Block of cells from (r1, c1) to (r2, c2), in either order.</summary>
    public struct CellRange
    {
        private readonly C1FlexGrid grid;
        public int r1;
        public int c1;
        public int r2;
        public int c2;

        internal CellRange(C1FlexGrid grid, int r1, int c1, int r2, int c2)
        {
            this.grid = grid;
            this.r1 = r1;
            this.c1 = c1;
            this.r2 = r2;
            this.c2 = c2;
        }

        public int BottomRow
        {
            get { return Math.Max(r1, r2); }
        }

        /// <summary>Style of the first cell; setting it gives every cell of the range that style.</summary>
        public CellStyle Style
        {
            get { return grid.GetCellStyle(r1, c1); }
            set
            {
                for (int r = Math.Min(r1, r2); r <= Math.Max(r1, r2); r++)
                    for (int c = Math.Min(c1, c2); c <= Math.Max(c1, c2); c++)
                        grid.SetCellStyle(r, c, value);
            }
        }
    }
}
