using System;
using System.Linq;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table
{
    /// <summary>
    /// One column of TableValues: its head, id, width, format and its cells row by row.
    /// </summary>
    public class TableCol : IEquatable<TableCol>
    {
        /// <summary>
        /// Alignment of the cell values. The callers name the same alignment differently, so the
        /// names at one position share one value.
        /// </summary>
        public enum Align { Left, LEFT = Left, Right, RIGHT = Right, Center }

        /// <summary>
        /// Type of the cell values, used for sorting. The callers name the same type differently,
        /// so the names at one position share one value.
        /// </summary>
        public enum ValueTypes { Str, STRING = Str, Num, NUMERIC = Num, Date, DATETIME = Date }

        /// <summary>
        /// XmlSerializer and Json need this constructor. It leaves TableRows null.
        /// </summary>
        public TableCol()
        {
            Header = "";
            Id = "";
            Width = "*";
        }

        /// <summary>
        /// Every row gets an empty, valid cell up front.
        /// </summary>
        public TableCol(int rows)
            : this()
        {
            TableRows = new TableCell[rows];
            for (int row = 0; row < rows; row++)
                TableRows[row] = new TableCell();
        }

        [XmlAttribute]
        public string Header { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        /// <summary>A number of pixels or "*", as in TableColumn.</summary>
        [XmlAttribute]
        public string Width { get; set; }

        /// <summary>The cells hold image file names, shown as icons.</summary>
        [XmlAttribute]
        public bool IsImage { get; set; }

        [XmlAttribute]
        public Align ValueAlign { get; set; }

        [XmlAttribute]
        public ValueTypes ValueType { get; set; }

        public TableCell[] TableRows { get; set; }

        public bool Equals(TableCol other)
        {
            if (other == null || other.TableRows == null || TableRows == null) return false;
            if (Header != other.Header || Id != other.Id || Width != other.Width || IsImage != other.IsImage
                || ValueAlign != other.ValueAlign || ValueType != other.ValueType) return false;
            return TableRows.SequenceEqual(other.TableRows);
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsValid
        {
            get { return this.TableRows.All(c => c.IsValid); }
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsChanged
        {
            get { return this.TableRows.Any(c => c.IsChanged); }
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsDefault
        {
            get { return this.TableRows.Any(c => c.IsDefault); }
        }
    }

    /// <summary>
    /// One cell: its text and the state of the value it shows.
    /// </summary>
    public class TableCell : IEquatable<TableCell>
    {
        public TableCell()
        {
            Text = "";
            IsValid = true;
        }

        [XmlAttribute]
        public string Text { get; set; }

        [XmlAttribute]
        public bool IsChanged { get; set; }

        [XmlAttribute]
        public bool IsDefault { get; set; }

        [XmlAttribute]
        public bool IsValid { get; set; }

        public bool Equals(TableCell other)
        {
            if (other == null) return false;
            return Text == other.Text && IsChanged == other.IsChanged && IsDefault == other.IsDefault && IsValid == other.IsValid;
        }
    }

    /// <summary>
    /// A button beside the table, built from an ActionButton of the page definition.
    /// </summary>
    public class TableButton : IEquatable<TableButton>
    {
        public TableButton()
        {
            Id = "";
            Label = "";
            Visible = true;
            Enabled = true;
        }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public bool Visible { get; set; }

        [XmlAttribute]
        public bool Enabled { get; set; }

        /// <summary>Extra room below the button, in steps of the button margin.</summary>
        [XmlAttribute]
        public int MarginBottom { get; set; }

        public bool Equals(TableButton other)
        {
            if (other == null) return false;
            return Id == other.Id && Label == other.Label && Visible == other.Visible && Enabled == other.Enabled
                && MarginBottom == other.MarginBottom;
        }
    }
}
