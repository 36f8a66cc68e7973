/*
 * Defines a table page element and the data structures around it. PageElementTable extends
 * PageElement with an ordered list of TableColumn definitions, a list of ActionButton definitions
 * and a ValueFunction name. Its CompareTableTo and CloneTable first call the base CompareTo and
 * Clone, then walk the columns and buttons, whose own CompareTo and Clone handle the typed
 * property lists. TableValues is separate: it holds cell data as an array of TableCol columns plus
 * TableButton entries, and offers cell lookup, equality, and state flags combined across all
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table
{
    /// <summary>
    /// tableValues
    /// {
    ///     "TableColumns": [[{ "Value": {"FlooeToAdd": 9.959999681}, 
    ///     "Unit": 1140,
    ///     "Button1": ""}],
    ///   [{ "Value": {"FlooeToAdd": 5.559999943}, 
    ///     "Unit": 1140,
    ///     "Button1": ""}]],
    ///   "TableButtons": [],
    /// }
    /// TableColDef
    /// {
    ///   Width:50
    ///   HeaderRows:2
    ///   CellFormat:Text | Icon
    ///   EditParameter:"inch"
    ///   PropertyList:[{},{}]
    /// }
    /// TableButtonDef
    /// {
    ///   ID:1
    ///   Text:""
    ///   Image:""
    ///   PropertyList:[{},{}]
    /// }
    /// </summary>
    public class PageElementTable : PageElement
    {
        /// <summary>
        /// Order matters: CompareTableTo pairs columns and actions by index, so the same items in a
        /// different order compare unequal.
        /// </summary>
        public List<TableColumn> Columns { get; set; }
        public List<ActionButton> Actions { get; set; }

        /// <summary>
        /// Written as an attribute. It is compared with ordinal string equality and copied
        /// unchanged when cloning.
        /// </summary>
        [XmlAttribute]
        public string ValueFunction { get; set; }

        /// <summary>
        /// Starts with empty, non-null lists, so the comparison and clone loops can read Count and
        /// enumerate without null checks.
        /// </summary>
        public PageElementTable()
            : base()
        {
            this.Columns = new List<TableColumn>();
            this.Actions = new List<ActionButton>();
        }

        /// <summary>
        /// Returns true only if the base PageElement comparison passes and ValueFunction, every
        /// column and every action match pairwise. A count check runs before each loop, so indexing
        /// into obj never goes past its end. Example: tables with columns [A, B] and [A, B, C] fail
        /// at the count check without comparing A or B.
        /// </summary>
        public Boolean CompareTableTo(PageElementTable obj)
        {
            if (!this.CompareTo(obj))
                return false;
            if (ValueFunction != obj.ValueFunction)
                return false;

            if (Columns.Count != obj.Columns.Count)
                return false;
            for (int _loopCounter = 0; _loopCounter < Columns.Count; _loopCounter++)
            {
                if (!Columns[_loopCounter].CompareTo(obj.Columns[_loopCounter]))
                    return false;
            }

            if (Actions.Count != obj.Actions.Count)
                return false;
            for (int _loopCounter = 0; _loopCounter < Actions.Count; _loopCounter++)
            {
                if (!Actions[_loopCounter].CompareTo(obj.Actions[_loopCounter]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the base PageElement fields, the columns, actions and ValueFunction into a new
        /// table; the property list is the new one built by Clone().
        /// </summary>
        public PageElementTable CloneTable()
        {
            // MemberwiseClone copies every field shallowly, so the clone would still share
            // PropertyList, Columns and Actions with this table. Each of these is replaced below.
            PageElementTable newElement = (PageElementTable)this.MemberwiseClone();
            newElement.PropertyList = this.Clone().PropertyList;

            // New lists of per-item copies, so adding, removing or editing columns or buttons on
            // the copy leaves the original untouched.
            newElement.Columns = new List<TableColumn>();
            foreach (var element in this.Columns)
            {
                newElement.Columns.Add(element.Clone());
            }

            newElement.Actions = new List<ActionButton>();
            foreach (var element in this.Actions)
            {
                newElement.Actions.Add(element.Clone());
            }
            newElement.ValueFunction = this.ValueFunction;

            return newElement;
        }
    }

    /// <summary>
    /// "TableColDef": {
    ///   "Width": 50,
    ///   "Cells": [[1, ""], [2, ""]],
    ///   "PropertyList": [{"Name": "Value",
    ///                     "ReturnType": "double",
    ///                     "ConstValue": "",
    ///                     "VariableReference": null}
    ///                     {"Name": "Unit",
    ///                     "ReturnType": "EnUnit",
    ///                     "ConstValue": "",
    ///                     "VariableReference": "FlooeToAdd.Unit"}]
    ///                     "HeaderRows": 2,
    ///   "CellFormat": 0,
    ///   "EditParameter": "inch"
    /// },
    /// </summary>
    public class TableColumn
    {
        /// <summary>
        /// Stored as an attribute by member name, Text or Image.
        /// </summary>
        public enum CellFormat
        {
            Text = 0,
            Image = 1
        }

        /// <summary>
        /// A public field rather than a property, which XmlSerializer still writes. The listed
        /// XmlArrayItem types are the property kinds it can read and write in this list.
        /// </summary>
        [XmlArrayItem(typeof(ElementProperty))]
        [XmlArrayItem(typeof(ElementPropertyConst))]
        [XmlArrayItem(typeof(ElementPropertyMethod))]
        [XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList;

        [XmlAttribute]
        public String Id { get; set; }

        /// <summary>
        /// Kept as a string so it can hold * (the constructor default) as well as a number such as
        /// 50.
        /// </summary>
        [XmlAttribute]
        public String Width { get; set; }

        [XmlAttribute]
        public int HeaderRows { get; set; }

        [XmlAttribute]
        public CellFormat Format { get; set; }

        [XmlAttribute]
        public string EditParameter { get; set; }

        /// <summary>
        /// Defaults are width *, one header row, text cells and an empty property list. Id and
        /// EditParameter stay null.
        /// </summary>
        public TableColumn()
        {
            this.Width = "*";
            this.HeaderRows = 1;
            this.Format = CellFormat.Text;
            this.PropertyList = new ElementProperties();
        }

        /// <summary>
        /// Vergleicht zwei Objekte miteinander
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Boolean CompareTo(TableColumn obj)
        {
            // Attributes are checked first, and any difference returns false before the property
            // list is examined.
            if (Id != obj.Id) return false;
            if (Width != obj.Width) return false;
            if (HeaderRows != obj.HeaderRows) return false;
            if (Format != obj.Format) return false;
            if (EditParameter != obj.EditParameter) return false;

            if (PropertyList.Count != obj.PropertyList.Count)
                return false;
            // Properties are paired by index. For each pair, ElementPropertyConst is tried first,
            // then ElementPropertyMethod, then ElementPropertyReference. The first kind that both
            // items cast to decides which third field is compared (ConstValue, Function or
            // VariableReference), along with Name and ReturnType. A pair that casts to none of the
            // three together returns false. Example: two Const properties named Value with
            // ReturnType double are equal if both ConstValue are empty, and unequal if one is 1.
            for (int _loopCounter = 0; _loopCounter < PropertyList.Count; _loopCounter++)
            {
                var prop1 = obj.PropertyList[_loopCounter] as ElementPropertyConst;
                var prop2 = PropertyList[_loopCounter] as ElementPropertyConst;
                if (prop2 == null || prop1 == null)
                {
                    var prop3 = obj.PropertyList[_loopCounter] as ElementPropertyMethod;
                    var prop4 = PropertyList[_loopCounter] as ElementPropertyMethod;
                    if (prop4 == null || prop3 == null)
                    {
                        var prop5 = obj.PropertyList[_loopCounter] as ElementPropertyReference;
                        var prop6 = PropertyList[_loopCounter] as ElementPropertyReference;
                        if (prop6 == null || prop5 == null)
                            return false;
                        else
                        {
                            if (prop6.Name != prop5.Name)
                                return false;
                            if (prop6.ReturnType != prop5.ReturnType)
                                return false;
                            if (prop6.VariableReference != prop5.VariableReference)
                                return false;
                        }
                    }
                    else
                    {
                        if (prop4.Name != prop3.Name)
                            return false;
                        if (prop4.ReturnType != prop3.ReturnType)
                            return false;
                        if (prop4.Function != prop3.Function)
                            return false;
                    }
                }
                else
                {
                    if (prop2.Name != prop1.Name)
                        return false;
                    if (prop2.ReturnType != prop1.ReturnType)
                        return false;
                    if (prop2.ConstValue != prop1.ConstValue)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a new column and copies the attribute values. It then recreates each property as
        /// a new object of the kind it casts to, so the copy's property list shares no property
        /// objects with this one.
        /// </summary>
        public TableColumn Clone()
        {
            TableColumn cloneObj = new TableColumn();

            cloneObj.Id = Id;
            cloneObj.Width = Width;
            cloneObj.HeaderRows = HeaderRows;
            cloneObj.Format = Format;
            cloneObj.EditParameter = EditParameter;
            // An item that casts to none of the three kinds adds nothing, so the copy's list can
            // be shorter than this one.
            foreach (var property in PropertyList)
            {
                var prop1 = property as ElementPropertyConst;
                if (prop1 != null)
                {
                    ElementPropertyConst newProp = new ElementPropertyConst();
                    newProp.Name = prop1.Name;
                    newProp.ReturnType = prop1.ReturnType;
                    newProp.ConstValue = prop1.ConstValue;
                    cloneObj.PropertyList.Add(newProp);
                }

                var prop2 = property as ElementPropertyMethod;
                if (prop2 != null)
                {
                    ElementPropertyMethod newProp = new ElementPropertyMethod();
                    newProp.Name = prop2.Name;
                    newProp.ReturnType = prop2.ReturnType;
                    newProp.Function = prop2.Function;
                    cloneObj.PropertyList.Add(newProp);
                }

                var prop3 = property as ElementPropertyReference;
                if (prop3 != null)
                {
                    ElementPropertyReference newProp = new ElementPropertyReference();
                    newProp.Name = prop3.Name;
                    newProp.ReturnType = prop3.ReturnType;
                    newProp.VariableReference = prop3.VariableReference;
                    cloneObj.PropertyList.Add(newProp);
                }
            }
            return cloneObj;
        }
    }

    /// <summary>
    /// "TableButtonDef": {
    /// "ID": "FlooeToAdd",
    /// "Text": "FlooeToAdd.Value",
    /// "Image": "",
    /// "PropertyList": [{"Name": "Value",
    /// "ReturnType": "double",
    /// "ConstValue": "",
    /// "VariableReference": null}
    /// {"Name": "Unit",
    /// "ReturnType": "EnUnit",
    /// "ConstValue": "",
    /// "VariableReference": "FlooeToAdd.Unit"}]
    /// }
    /// </summary>
    public class ActionButton
    {
        /// <summary>
        /// Same property kinds, and the same comparison and copy rules, as
        /// TableColumn.PropertyList.
        /// </summary>
        [XmlArrayItem(typeof(ElementProperty))]
        [XmlArrayItem(typeof(ElementPropertyConst))]
        [XmlArrayItem(typeof(ElementPropertyMethod))]
        [XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList;

        [XmlAttribute]
        public String Id { get; set; }

        [XmlAttribute]
        public String LabelId { get; set; }

        [XmlAttribute]
        public String Image { get; set; }

        /// <summary>
        /// Only the property list is created. Id, LabelId and Image stay null until they are set.
        /// </summary>
        public ActionButton()
        {
            PropertyList = new ElementProperties();
        }

        /// <summary>
        /// Vergleicht zwei Objekte miteinander
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Boolean CompareTo(ActionButton obj)
        {
            // Compares Id, LabelId and Image before the property list. Properties are then matched
            // pairwise by index, trying Const, Method and Reference in the same order as
            // TableColumn.CompareTo.
            if (Id != obj.Id) return false;
            if (LabelId != obj.LabelId) return false;
            if (Image != obj.Image) return false;

            if (PropertyList.Count != obj.PropertyList.Count)
                return false;
            for (int _loopCounter = 0; _loopCounter < PropertyList.Count; _loopCounter++)
            {
                var prop1 = obj.PropertyList[_loopCounter] as ElementPropertyConst;
                var prop2 = PropertyList[_loopCounter] as ElementPropertyConst;
                if (prop2 == null || prop1 == null)
                {
                    var prop3 = obj.PropertyList[_loopCounter] as ElementPropertyMethod;
                    var prop4 = PropertyList[_loopCounter] as ElementPropertyMethod;
                    if (prop4 == null || prop3 == null)
                    {
                        var prop5 = obj.PropertyList[_loopCounter] as ElementPropertyReference;
                        var prop6 = PropertyList[_loopCounter] as ElementPropertyReference;
                        if (prop6 == null || prop5 == null)
                            return false;
                        else
                        {
                            if (prop6.Name != prop5.Name)
                                return false;
                            if (prop6.ReturnType != prop5.ReturnType)
                                return false;
                            if (prop6.VariableReference != prop5.VariableReference)
                                return false;
                        }
                    }
                    else
                    {
                        if (prop4.Name != prop3.Name)
                            return false;
                        if (prop4.ReturnType != prop3.ReturnType)
                            return false;
                        if (prop4.Function != prop3.Function)
                            return false;
                    }
                }
                else
                {
                    if (prop2.Name != prop1.Name)
                        return false;
                    if (prop2.ReturnType != prop1.ReturnType)
                        return false;
                    if (prop2.ConstValue != prop1.ConstValue)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the three attributes and rebuilds each property as a new object of its kind, as
        /// TableColumn.Clone does.
        /// </summary>
        public ActionButton Clone()
        {
            ActionButton cloneObj = new ActionButton();

            cloneObj.Id = Id;
            cloneObj.LabelId = LabelId;
            cloneObj.Image = Image;
            foreach (var property in PropertyList)
            {
                var prop1 = property as ElementPropertyConst;
                if (prop1 != null)
                {
                    ElementPropertyConst newProp = new ElementPropertyConst();
                    newProp.Name = prop1.Name;
                    newProp.ReturnType = prop1.ReturnType;
                    newProp.ConstValue = prop1.ConstValue;
                    cloneObj.PropertyList.Add(newProp);
                }

                var prop2 = property as ElementPropertyMethod;
                if (prop2 != null)
                {
                    ElementPropertyMethod newProp = new ElementPropertyMethod();
                    newProp.Name = prop2.Name;
                    newProp.ReturnType = prop2.ReturnType;
                    newProp.Function = prop2.Function;
                    cloneObj.PropertyList.Add(newProp);
                }

                var prop3 = property as ElementPropertyReference;
                if (prop3 != null)
                {
                    ElementPropertyReference newProp = new ElementPropertyReference();
                    newProp.Name = prop3.Name;
                    newProp.ReturnType = prop3.ReturnType;
                    newProp.VariableReference = prop3.VariableReference;
                    cloneObj.PropertyList.Add(newProp);
                }
            }
            return cloneObj;
        }
    }

    /// <summary>
    /// Cell data for a table, independent of PageElementTable's column definitions: Cols columns,
    /// each a TableCol, plus an array of TableButton.
    /// </summary>
    public class TableValues : IEquatable<TableValues>
    {
        [XmlAttribute]
        public int Cols { get; set; }

        [XmlAttribute]
        public int Rows { get; set; }

        [XmlAttribute]
        public bool AllowSort { get; set; }

        /// <summary>
        /// Indexed by column. GetCell bounds each column by its own TableRows length, not by Rows.
        /// </summary>
        public TableCol[] TableCols { get; set; }

        public TableButton[] Buttons { get; set; }

        /// <summary>
        /// Kept for serializers, which need a parameterless constructor. It leaves TableCols and
        /// Buttons null and Cols and Rows at 0, and the Obsolete mark makes the compiler warn on
        /// direct calls.
        /// </summary>
        [Obsolete("Use TableValues(int cols, int rows)")]
        public TableValues()
        {
        }

        /// <summary>
        /// Rows is assigned before the loop because the loop passes the property, not the
        /// parameter, to each TableCol. Both arrays end up non-null. Example: (3, 5) gives three
        /// TableCol entries, each built with 5, and zero buttons.
        /// </summary>
        public TableValues(int cols, int rows)
        {
            Cols = cols;
            Rows = rows;
            TableCols = new TableCol[cols];
            for (int col = 0; col < cols; col++)
                TableCols[col] = new TableCol(Rows);
            Buttons = new TableButton[0];
        }

        /// <summary>
        /// Returns the cell, or null when out of range. col is checked against Cols and row against
        /// that column's TableRows length. Example: with Cols 2 and columns of 5 rows, GetCell(1,
        /// 4) returns the last cell of the second column, while GetCell(2, 0) and GetCell(0, 5)
        /// return null.
        /// </summary>
        public TableCell GetCell(int col, int row)
        {
            if ((col >= 0) && (col < this.Cols) && (row >= 0) && (row < this.TableCols[col].TableRows.Length))
            {
                return this.TableCols[col].TableRows[row];
            }
            return null;
        }

        /// <summary>
        /// Equal when both Buttons arrays and both TableCols arrays match element by element in
        /// order, using each element type's own equality. Cols, Rows and AllowSort are not compared
        /// themselves. Returns false for a null other or when either side has null TableCols.
        /// </summary>
        public bool Equals(TableValues other)
        {
            if (other == null || other.TableCols == null || TableCols == null) return false;
            if (!Buttons.SequenceEqual(other.Buttons)) return false;
            return TableCols.SequenceEqual(other.TableCols);
        }

        /// <summary>
        /// Computed, so it is left out of XML and JSON. True only if every column is valid, and
        /// also true when TableCols is empty.
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsValid
        {
            get
            {
                return this.TableCols.All(c => c.IsValid);
            }
        }

        /// <summary>
        /// True as soon as any one column reports a change, and false when there are no columns.
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsChanged
        {
            get
            {
                return this.TableCols.Any(c => c.IsChanged);
            }
        }

        /// <summary>
        /// Uses Any, like IsChanged: one default column is enough to make the whole table report
        /// true, and an empty table reports false.
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsDefault
        {
            get
            {
                return this.TableCols.Any(c => c.IsDefault);
            }
        }
    }
}
