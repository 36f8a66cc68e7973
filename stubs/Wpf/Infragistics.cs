// Stand-in for the Infragistics WPF controls (Infragistics.Windows.*: XamRibbonWindow and its tools, XamDockManager,
// XamDataGrid), which can't be had: only the members VDS (002) calls, built on the plain WPF controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Infragistics.Windows
{
    public static class Utilities
    {
        /// <summary>First element of the given type below start in the visual tree (start itself included), or null.</summary>
        public static DependencyObject GetDescendantFromType(DependencyObject start, Type type, bool includeStart)
        {
            if (start == null) return null;
            if (includeStart && type.IsInstanceOfType(start)) return start;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(start); i++)
            {
                DependencyObject found = GetDescendantFromType(VisualTreeHelper.GetChild(start, i), type, true);
                if (found != null) return found;
            }
            return null;
        }
    }
}

namespace Infragistics.Windows.Controls
{
    [Flags]
    public enum ComparisonOperatorFlags
    {
        None = 0, Equals = 1, NotEquals = 2, LessThan = 4, LessThanOrEqualsTo = 8, GreaterThan = 16, GreaterThanOrEqualsTo = 32,
        Contains = 64, DoesNotContain = 128, Like = 256, NotLike = 512, Match = 1024, DoesNotMatch = 2048,
        StartsWith = 4096, DoesNotStartWith = 8192, EndsWith = 16384, DoesNotEndWith = 32768
    }

    public enum SortStatus { NotSorted, Ascending, Descending }
}

namespace Infragistics.Windows.Ribbon
{
    /// <summary>
    /// A plain Window in this stub, with no ribbon area, unlike the Infragistics XamRibbonWindow.
    /// </summary>
    public class XamRibbonWindow : Window { }

    public class ButtonTool : Button
    {
        public string Caption { get => Content as string; set => Content = value; }
    }

    public class MenuTool : MenuItem { }

    public class CheckBoxTool : CheckBox { }
}

namespace Infragistics.Windows.DockManager
{
    /// <summary>
    /// A plain content host in this stub, which neither docks, floats nor tabs the panes inside it,
    /// unlike the Infragistics XamDockManager.
    /// </summary>
    public class XamDockManager : ContentControl { }

    public class ContentPane : HeaderedContentControl { }

    public class PaneTabItem : TabItem { }
}

namespace Infragistics.Windows.DataPresenter
{
    using Infragistics.Windows.Controls;

    public struct FieldLength
    {
        public FieldLength(double value) { Value = value; }
        /// <summary>As wide as the contents.</summary>
        public static FieldLength Auto => new FieldLength(double.NaN);
        public double Value { get; }
    }

    public struct FieldPosition
    {
        public FieldPosition(int column, int row, int columnSpan, int rowSpan) { Column = column; Row = row; ColumnSpan = columnSpan; RowSpan = rowSpan; }
        public int Column { get; }
        public int Row { get; }
        public int ColumnSpan { get; }
        public int RowSpan { get; }
    }

    /// <summary>One column of the grid.</summary>
    public class Field
    {
        internal Field(string name, DataGridColumn column) { Name = name; Column = column; }
        internal DataGridColumn Column { get; }
        public string Name { get; }
        public FieldLength Width { get => new FieldLength(Column.Width.DisplayValue); set => Column.Width = double.IsNaN(value.Value) ? DataGridLength.Auto : new DataGridLength(value.Value); }
        /// <summary>The sort symbol in the column header.</summary>
        public SortStatus SortStatus
        {
            get => Column.SortDirection == null ? SortStatus.NotSorted : Column.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? SortStatus.Ascending : SortStatus.Descending;
            set => Column.SortDirection = value == SortStatus.NotSorted ? (System.ComponentModel.ListSortDirection?)null : value == SortStatus.Ascending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending;
        }
        public Visibility Visibility { get => Column.Visibility; set => Column.Visibility = value; }
        public FieldPosition ActualPosition { get; set; }
    }

    public class FieldCollection : IEnumerable<Field>
    {
        private readonly DataGrid grid;
        internal readonly List<Field> Items = new List<Field>();
        private int updates;
        internal FieldCollection(DataGrid grid) { this.grid = grid; }
        public int Count => Items.Count;
        public void BeginUpdate() => updates++;

        /// <summary>Ends an update: the columns take the order of their fields' positions.</summary>
        public void EndUpdate()
        {
            if (--updates > 0) return;
            int index = 0;
            foreach (Field field in Items.OrderBy(f => f.ActualPosition.Column).ToList())
            {
                field.Column.DisplayIndex = index++;
            }
        }

        public IEnumerator<Field> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }

    public class FieldLayout
    {
        internal FieldLayout(DataGrid grid) { Fields = new FieldCollection(grid); }
        public FieldCollection Fields { get; }
    }

    public class FieldSettings
    {
        /// <summary>
        /// Only stored in this stub, whose grid has no filter row; in Infragistics it picks the
        /// operators offered in the filter operator drop-down.
        /// </summary>
        public ComparisonOperatorFlags FilterOperatorDropDownItems { get; set; }
    }

    public class SelectedItemsHolder
    {
        internal SelectedItemsHolder(IList records) { Records = records; }
        public IList Records { get; }
    }

    public class LabelPresenter : ContentControl { }

    /// <summary>The data grid: one field per column of the bound table, cells shown as text or, for element values, as themselves.</summary>
    public class XamDataGrid : DataGrid
    {
        private object dataSource;

        public XamDataGrid()
        {
            AutoGenerateColumns = false;
            IsReadOnly = true;
            FieldLayouts.Add(new FieldLayout(this));
            // A column the user drags elsewhere keeps its new place as its field's position.
            ColumnReordered += (sender, e) =>
            {
                foreach (Field field in FieldLayouts[0].Fields)
                {
                    field.ActualPosition = new FieldPosition(field.Column.DisplayIndex, 0, 1, 1);
                }
            };
        }

        public List<FieldLayout> FieldLayouts { get; } = new List<FieldLayout>();

        public FieldSettings FieldSettings { get; } = new FieldSettings();

        /// <summary>
        /// Records here holds the bound row items themselves, such as DataRowView, while
        /// Infragistics fills it with DataRecord objects that carry the item in DataItem; cell and
        /// field selections are left out.
        /// </summary>
        public new SelectedItemsHolder SelectedItems => new SelectedItemsHolder(base.SelectedItems);

        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                Columns.Clear();
                FieldCollection fields = FieldLayouts[0].Fields;
                fields.Items.Clear();
                // Fields are only made for a DataView; any other IEnumerable shows rows without
                // columns here, while the Infragistics grid generates fields from the items'
                // properties.
                if (value is DataView view)
                {
                    foreach (DataColumn dataColumn in view.Table.Columns)
                    {
                        DataGridColumn column = CreateColumn(dataColumn);
                        Columns.Add(column);
                        fields.Items.Add(new Field(dataColumn.ColumnName, column) { ActualPosition = new FieldPosition(fields.Count, 0, 1, 1) });
                    }
                }
                ItemsSource = value as IEnumerable;
            }
        }

        private static DataGridColumn CreateColumn(DataColumn dataColumn)
        {
            Binding binding = new Binding("[" + dataColumn.ColumnName + "]");
            string header = string.IsNullOrEmpty(dataColumn.Caption) ? dataColumn.ColumnName : dataColumn.Caption;
            if (typeof(UIElement).IsAssignableFrom(dataColumn.DataType))
            {
                FrameworkElementFactory presenter = new FrameworkElementFactory(typeof(ContentPresenter));
                presenter.SetBinding(ContentPresenter.ContentProperty, binding);
                return new DataGridTemplateColumn { Header = header, CellTemplate = new DataTemplate { VisualTree = presenter } };
            }
            return new DataGridTextColumn { Header = header, Binding = binding };
        }
    }
}
