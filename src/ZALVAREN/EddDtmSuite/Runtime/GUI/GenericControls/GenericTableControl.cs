/*
 * Shows a device description table as a sortable multi-column list with a row of action buttons
 * stacked to its right, plus a status icon at its top-left corner. Show takes a TableValues model
 * and builds everything from it: the headers, the rows (through ShowTable), the buttons, the
 * layout (through ResizeTable) and the heights the host can read back. The sort column and
 * direction are kept in fields, so a later Show or a header click redraws the rows in the same
 * order. Selection changes and button clicks are passed out through SelectionChanged and
 * ActionButtonClick, both carrying the row index in the order shown on screen. Init must set the
 * image folder before a table with an image column is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.GenericControls
{
     public class GenericTableControl : ZALVAREN.EddDtmSuite.sgControls.sgBaseControl, ZALVAREN.EddDtmSuite.sgControls.IControlSize
    {
        #region ButtonItem
        /// <summary>
        /// Links one table button model to the WinForms Button made for it, so a click can be
        /// traced back to the model's Id.
        /// </summary>
        private class ButtonItem
        {
            public string Id { get; set; }
            public ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableButton Model { get; set; }
            public Button UiElement { get; set; }
        }        
        #endregion
        #region SettingsPanel
        /// <summary>
        /// The model passed to the last Show call. ShowTable reads its rows and sort flag from it,
        /// and ResizeTable reads its column width strings.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableValues tableValues { get; set; }
        /// <summary>
        /// The buttons now on the control, in model order, which is also their order from top to
        /// bottom. RemoveButtons empties it and Show fills it again.
        /// </summary>
        private List<GenericTableControl.ButtonItem> actions { get; set; }
        #endregion

        #region EditorBase members

        /// <summary>
        /// Chooses how ResizeTable sizes the list: up to a tab position for small or midsize, or a
        /// third of the control width for large.
        /// </summary>
        public ZALVAREN.EddDtmSuite.sgControls.EditSize TableSize { get; set; }
        /// <summary>
        /// Vertical gap added between stacked buttons, on top of each button's own MarginBottom.
        /// </summary>
        private const int buttonMarginTop = 10;      
        /// <summary>
        /// Horizontal gap between the right edge of the list and the buttons. Show also uses it as
        /// the smallest button width.
        /// </summary>
        private const int buttonMarginLeft = 40;    

        ZALVAREN.EddDtmSuite.sgControls.Format format;
        public ZALVAREN.EddDtmSuite.sgControls.Format Format { get { return format; } set { format = value; } }

        ZALVAREN.EddDtmSuite.sgControls.State state;
        /// <summary>
        /// Width every button gets in Show: the widest measured label plus 16, never less than
        /// buttonMarginLeft (40). ResizeTable uses it as the upper bound when space is short.
        /// </summary>
        int requiredButtonWidth;
        /// <summary>
        /// Folder that image-column file names are resolved against. It is set only by Init.
        /// </summary>
        string imagePath { get; set; }

        private System.ComponentModel.IContainer components = null;    
        #endregion
        #region eventdefinition

        /// <summary>
        /// Raised with the new SelectedIndex, or -1 when nothing is selected, after a user
        /// selection in the list. It hides the base class member of the same name.
        /// </summary>
        public new event Action<int> SelectionChanged;   
        /// <summary>
        /// Raised with the clicked button's Id and the current SelectedIndex, which may be -1.
        /// </summary>
        public event Action<string, int> ActionButtonClick;   
        #endregion
        #region constructor

        /// <summary>
        /// Positions the list 20 pixels in from the left and places the three status icons on top
        /// of each other at the top-left corner, all hidden until ParameterState shows one. The
        /// icon list is attached as the list's small images so rows can show icons.
        /// </summary>
        public GenericTableControl()
            : base()
        {
            this.InitializeComponent();
            this.tableView.Top = 1;
            this.tableView.Left = 20;            
            this.changedPicture.Top = 1;
            this.changedPicture.Left = 0;
            this.changedPicture.Visible = false;
            this.changedPicture.BringToFront();
            this.invalidPicture.Top = 1;
            this.invalidPicture.Left = 0;
            this.invalidPicture.Visible = false;
            this.invalidPicture.BringToFront();
            this.unknownPicture.Top = 1;
            this.unknownPicture.Left = 0;
            this.unknownPicture.Visible = false;
            this.unknownPicture.BringToFront();
            tableView.SmallImageList = this.iconImageList;
            SelectedIndex = -1;
            this.tableView.BringToFront();
            actions = new List<GenericTableControl.ButtonItem>();
        }
        #endregion
        #region EditorBase implementations
        protected override void CreateAdditionalControls()
        {
            base.CreateAdditionalControls();                         
            // ResizeTable hides it again on every layout, so the help icon never shows on this
            // control.
            this.helpPicture.Visible = false;            
        }       
        #endregion
        #region eventhandling private
        private void OnSelectionChanged(object sender, EventArgs e)                                                //selection has changed in listview
        {
            // With FullRowSelect and single handling, only the first selected index counts.
            if (this.tableView.SelectedIndices != null && this.tableView.SelectedIndices.Count > 0)
            {
                SelectedIndex = this.tableView.SelectedIndices[0];
            }
            else
            {
                SelectedIndex = -1;
            }
            if (SelectionChanged != null)
            {
                SelectionChanged(SelectedIndex);                
            }
            // Runs after SelectionChanged is raised, so any Visible or Enabled change a handler
            // makes on the button models shows up on the buttons at once.
            UpdateActions();
        }   
       public  int SelectedIndex
        {
            get;
            private set;
        }
       /// <summary>
       /// Selects a row from code without raising SelectionChanged. A negative or out-of-range
       /// index is ignored, and the old selection stays as it was.
       /// </summary>
       public void Select(int idx)                                   // external index-selection-call                      
       {            
            if (idx < 0)
            {                
            }
            else if (idx < this.tableView.Items.Count)
            {
                SelectedIndex = idx;
                // The handler is detached while selections are cleared and set; otherwise every
                // Selected change would call OnSelectionChanged and raise the event back to the
                // caller.
                this.tableView.SelectedIndexChanged -= OnSelectionChanged;                
                for (int i = 0; i < this.tableView.Items.Count; i++)
                { 
                    this.tableView.Items[i].Selected = false;
                }
                this.tableView.Items[SelectedIndex].Selected = true;
                this.tableView.SelectedIndexChanged += OnSelectionChanged;                
            }
        }      
        /// <summary>
        /// Number of rows shown.
        /// </summary>
        public int TableItemsCount
        {
            get { return this.tableView.Items.Count; }
        }
        /// <summary>
        /// Text of the cell in column col of the shown row (in the order on screen).
        /// </summary>
        public string GetTableValue(int col, int row)
        {
            return this.tableView.Items[row].SubItems[col].Text;
        }
        #endregion
        #region IEditor Members
        public int RequiredHeight
        {
            get;
            private set;
        }
        public int RequiredHeightForButtons
        {
            get;
            private set;
        }
        /// <summary>
        /// Shows at most one of the three status icons, all at the same spot. Valid, and any value
        /// not listed, hides all three.
        /// </summary>
        public ZALVAREN.EddDtmSuite.sgControls.State ParameterState            // state (status of the underlying dd-parameter)                        
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                switch (state)
                {
                    case ZALVAREN.EddDtmSuite.sgControls.State.Unknown:
                        this.invalidPicture.Visible = false;
                        this.unknownPicture.Visible = true;                        
                        this.changedPicture.Visible = false;
                        break;
                    case ZALVAREN.EddDtmSuite.sgControls.State.Invalid:
                        this.invalidPicture.Visible = true;
                        this.unknownPicture.Visible = false;                        
                        this.changedPicture.Visible = false;
                        break;
                    case ZALVAREN.EddDtmSuite.sgControls.State.Corrected:
                        this.invalidPicture.Visible = false;
                        this.unknownPicture.Visible = false;                        
                        this.changedPicture.Visible = true;
                        break;
                    case ZALVAREN.EddDtmSuite.sgControls.State.Valid:
                    default:
                        this.invalidPicture.Visible = false;
                        this.unknownPicture.Visible = false;                        
                        this.changedPicture.Visible = false;
                        break;
                }                
            }
        }                  
        /// <summary>
        /// Always true, whatever the table holds.
        /// </summary>
        public bool UseAutoLabelHeight
        {
            get
            {
                return true;
            }
        }       
        #endregion
        #region init values
        public void Init(string imagePath)
        {
            this.imagePath = imagePath;
        }
        #endregion
        #region show
        /// <summary>
        /// Rebuilds the whole control from tableValues. A second call replaces the columns, rows
        /// and buttons, but keeps the sort column (if it still exists) and the selected index (if
        /// it is still within range).
        /// </summary>
        public void Show(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableValues tableValues)                            //use only this for display ! 
        {            
            // The table stays hidden and its layout suspended while columns, rows and buttons are
            // rebuilt; its update ends once it shows again, so the list lays out its column headers
            // while visible (Mono's list loses them when laid out hidden).
            this.tableView.BeginUpdate();
            this.tableView.Visible = false;           
            this.tableView.SuspendLayout();            
            // The handler is detached until the rebuild is done, so clearing the rows and
            // restoring the selection raise no SelectionChanged. It is attached again near the end
            // of Show.
            this.tableView.SelectedIndexChanged -= OnSelectionChanged;
            this.tableValues = tableValues;

            // Headers only react to clicks when sorting is allowed; tableView_ColumnClick checks
            // AllowSort as well.
            tableView.HeaderStyle = tableValues.AllowSort ? System.Windows.Forms.ColumnHeaderStyle.Clickable : System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            tableView.Columns.Clear();            
            foreach (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCol col in tableValues.TableCols)
            {
                System.Windows.Forms.ColumnHeader sgColumn = new ColumnHeader();
                switch (col.ValueAlign)
                {
                    case ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCol.Align.Right:
                        sgColumn.TextAlign = HorizontalAlignment.Right;
                        break;
                    case ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCol.Align.Center:
                        sgColumn.TextAlign = HorizontalAlignment.Center;
                        break;
                    default:
                        sgColumn.TextAlign = HorizontalAlignment.Left;
                        break;
                }
                sgColumn.Text = col.Header;
                tableView.Columns.Add(sgColumn);
            }
            // A sort column left over from a wider table is dropped, because ShowTable would index
            // past the new column arrays.
            if (sortedCol >= tableValues.TableCols.Length)
            {
                sortedCol = -1;
            }
                       
            ShowTable();                
            // The old buttons must be removed and disposed before the new ones are added, or both
            // sets would stay on the control and in actions.
            RemoveButtons();  
            // Multiplies each button's MarginBottom into pixels of extra space below it. For
            // example, a MarginBottom of 2 adds 6 pixels.
            int marginFactor = 3;                
            foreach (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableButton btn in tableValues.Buttons)
            {
                Button button = new Button
                {
                    Text = btn.Label,
                    Enabled = btn.Enabled,
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    AutoSize = false,
                    AutoEllipsis = true,     
                    Visible = btn.Visible,                    
                };
                button.Click += this.BtnCtr_Click;
                this.Controls.Add(button);                
                actions.Add(new ButtonItem
                {
                    Id = btn.Id,
                    Model = btn,
                    UiElement = button
                });
                button.BringToFront();
            }
            // Runs before the buttons are placed, so tableView.Right, which sets their Left,
            // reflects the new width of the list.
            ResizeTable();           
           
            // Restores the previous selection by position in the new rows. An index past the new
            // row count falls back to -1 without raising SelectionChanged.
            if (SelectedIndex >= 0)
            {
                if (SelectedIndex < this.tableView.Items.Count)
                {
                    this.tableView.Items[SelectedIndex].Selected = true;
                    this.tableView.Items[SelectedIndex].EnsureVisible();
                }
                else
                {
                    SelectedIndex = -1;
                }
            }    
            
            // Stacks the buttons downward from the list's top. For example, a 23-pixel-high button
            // with MarginBottom 2 moves the next top down by 10 + 23 + 6 = 39.
            int minBtnWidth = buttonMarginLeft;                             
            int btnTop = tableView.Top;            
            foreach (var item in actions)
            {
                item.UiElement.Top = btnTop;
                item.UiElement.Left = tableView.Right + buttonMarginLeft;  
                minBtnWidth = Math.Max(minBtnWidth, TextRenderer.MeasureText(item.Model.Label, item.UiElement.Font).Width + 16); 
                btnTop += buttonMarginTop + item.UiElement.Height + item.Model.MarginBottom * marginFactor ;
            }            
            // Every button gets the same width, so labels line up. ResizeTable may shrink it later
            // to fit.
            requiredButtonWidth = minBtnWidth;
            foreach (var item in actions)
            {                
                item.UiElement.Width = requiredButtonWidth;                
            }
            // For example, 5 rows give (5 + 2) * 17 = 119 pixels.
            RequiredHeight = (tableView.Items.Count + 2 ) * 17;   //minimum height should be the same as with an editbox
            RequiredHeightForButtons = 0;
            if (actions.Count > 0)
            {
                Button last = actions.Last().UiElement;
                // The bottom of the last button plus 5 pixels, since the buttons are laid out top
                // to bottom in list order.
                RequiredHeightForButtons = last.Top + last.Height + 5;
                RequiredHeight = Math.Max(RequiredHeight, RequiredHeightForButtons);
            }
            this.tableView.SelectedIndexChanged += OnSelectionChanged;
                        
            // This order matches the note at the top of Show: layout resumes and the list is shown
            // before EndUpdate.
            this.tableView.ResumeLayout();
            this.tableView.Visible = true;
            this.tableView.EndUpdate();
        }              
        #endregion
        #region helper private

        /// <summary>
        /// Kept across Show calls. A header click flips it, even when the clicked column differs
        /// from the one sorted before.
        /// </summary>
        private int sortDirection = 1;      //1=ascending, -1=descending
        /// <summary>
        /// -1 means unsorted, and rows keep model order. Show resets it when the column no longer
        /// exists.
        /// </summary>
        private int sortedCol = -1;       //column to be sorted

        /// <summary>
        /// Turns the column-major model (each TableCol holds its own TableRows) into one cell array
        /// per row, sorts those rows if needed, and then fills the list. The row count comes from
        /// the first column, so there must be at least one column, and every column needs at least
        /// that many rows.
        /// </summary>
        private void ShowTable()
        {            
            List<ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell[]> rows = new List<ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell[]>();

            List<string> uniqueValues = new List<string>();
            for (int r = 0; r < tableValues.TableCols[0].TableRows.Length; r++)
            {
                var cellRow = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell[tableValues.TableCols.Length];
                for (int c = 0; c < tableValues.TableCols.Length; c++)
                {   
                    cellRow[c] = tableValues.TableCols[c].TableRows[r];
                    if (sortedCol >= 0 && c == sortedCol)
                    {
                        uniqueValues.Add(cellRow[c].Text);
                    }
                }
                rows.Add(cellRow);
            }
            
            // Sorting applies only while AllowSort is set. A sort column left from earlier is
            // ignored otherwise.
            if (tableValues.AllowSort && sortedCol >= 0)
            {
                var format = tableValues.TableCols[sortedCol].ValueType; 
                // The comparison follows the sort column's ValueType. Reversing the operands gives
                // descending order. Types not listed compare as equal, and since List.Sort is not
                // stable, equal rows may change their relative order.
                rows.Sort((cx,cy) =>  {
                    switch (format)
                    {
                        case ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCol.ValueTypes.Str:
                            string tx = cx[sortedCol].Text;
                            string ty = cy[sortedCol].Text;
                            // string.CompareTo compares by the current culture.
                            return sortDirection > 0 ? tx.CompareTo(ty) : ty.CompareTo(tx);
                        case ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCol.ValueTypes.Num:
                            double vx = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DoubleParse(cx[sortedCol].Text);
                            double vy = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DoubleParse(cy[sortedCol].Text);
                            return sortDirection > 0 ? vx.CompareTo(vy) : vy.CompareTo(vx);
                        case ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCol.ValueTypes.Date:
                            DateTime dx;
                            DateTime dy;
                            // A date that does not parse leaves DateTime's default value, so such
                            // rows come first when ascending.
                            DateTime.TryParse(cx[sortedCol].Text, out dx);
                            DateTime.TryParse(cy[sortedCol].Text, out dy);
                            return sortDirection > 0 ? dx.CompareTo(dy) : dy.CompareTo(dx);

                        default:
                            break;
                    }
                    return 0;
                });
            }           
            var listItems = new List<ListViewItem>();
            // Column 0 creates one ListViewItem per row, and each later column adds one sub-item
            // per row, so the cells of a row end up in column order.
            for (int c = 0; c < tableValues.TableCols.Length; c++)
            {
                if (c == 0)
                {
                    for (int r = 0; r < rows.Count; r++)
                    {
                        // In an image column the cell text is a file name. The file is loaded once
                        // and cached in iconImageList under that name, and the item shows the icon
                        // with no text.
                        if (tableValues.TableCols[c].IsImage)
                        {
                            string image = rows[r][c].Text;
                            if (!string.IsNullOrEmpty(image) && !iconImageList.Images.ContainsKey(image))
                            {
                                // Path.Combine throws on a null path, so Init must have been
                                // called before a table with an image column is shown.
                                string path = System.IO.Path.Combine(this.imagePath, image);
                                if (System.IO.File.Exists(path))
                                {
                                    try
                                    {
                                        // A file that fails to load is only written to debug
                                        // output. It gets no entry, so IndexOfKey returns -1 and
                                        // the row shows no icon.
                                        iconImageList.Images.Add(image, System.Drawing.Image.FromFile(path));
                                    }
                                    catch (Exception exc)
                                    {
                                        System.Diagnostics.Debug.WriteLine(string.Format("GenericTableControl: Image {0} Exception:{1}", image, exc));
                                    }
                                }
                            }
                            listItems.Add(new ListViewItem("", iconImageList.Images.IndexOfKey(image)));
                        }
                        else
                        {
                            // Text rows pass image index 0, so they show the first cached icon, if
                            // there is one.
                            listItems.Add(new ListViewItem(rows[r][c].Text, 0));
                        }
                    }
                }
                else
                {
                    for (int r = 0; r < rows.Count && r < listItems.Count; r++)
                    {
                        listItems[r].SubItems.Add(new ListViewItem.ListViewSubItem(listItems[r], rows[r][c].Text));
                    }
                }
            } 
            // The items are swapped in one AddRange after building, instead of being added one by
            // one to the visible list.
            this.tableView.Items.Clear();
            this.tableView.Items.AddRange(listItems.ToArray());            
            tableView.Scrollable = true;
            tableView.Refresh();
        }

        /// <summary>
        /// Sorts by the clicked column and redraws the rows. Rows are rebuilt, so any selection the
        /// list held is cleared, while SelectedIndex keeps its old value.
        /// </summary>
        private void tableView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (tableValues.AllowSort)
            {
                sortDirection = sortDirection == 1 ? -1 : 1;
                sortedCol = e.Column;
                tableView.SuspendLayout();
                ShowTable();
                tableView.ResumeLayout();
            }
        }
        #endregion
        #region drawing
        /// <summary>
        /// Only the header of the sorted column is drawn by hand: a white background reaching 4
        /// pixels below the bounds, separator lines, centered text, and a 6-pixel gray triangle 3
        /// pixels in from the left edge. All other headers use default drawing.
        /// </summary>
        private void tableView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            if (e.ColumnIndex == sortedCol)
            {
                // Draw the header for this sorted column
                e.Graphics.FillRectangle(new SolidBrush(Color.White), new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height + 4));
                e.Graphics.DrawLine(new Pen(SystemColors.Control), new Point(e.Bounds.X, e.Bounds.Y), new Point(e.Bounds.X, e.Bounds.Y + e.Bounds.Height + 4));
                e.Graphics.DrawLine(new Pen(SystemColors.Control), new Point(e.Bounds.X, e.Bounds.Y + e.Bounds.Height - 1), new Point(e.Bounds.X + e.Bounds.Width, e.Bounds.Y + e.Bounds.Height - 1));
                e.DrawText(TextFormatFlags.VerticalCenter);
                int xAlign = e.Bounds.X + 3;
                int arrowSize = 6;
                int yStart = e.Bounds.Height / 2 - (arrowSize / 2) + e.Bounds.Y;
                if (sortDirection == -1)
                {
                    // Descending: flat side at the top and tip at the bottom, so the triangle
                    // points down.
                    e.Graphics.DrawLine(Pens.Gray, new Point(xAlign, yStart), new Point(xAlign + arrowSize, yStart));
                    e.Graphics.DrawLine(Pens.Gray, new Point(xAlign + arrowSize, yStart), new Point(xAlign + arrowSize / 2, arrowSize + yStart));
                    e.Graphics.DrawLine(Pens.Gray, new Point(xAlign + arrowSize / 2, arrowSize + yStart), new Point(xAlign, yStart));
                }
                else if (sortDirection == 1)
                {
                    // Ascending: flat side at the bottom and tip at the top, so the triangle
                    // points up.
                    e.Graphics.DrawLine(Pens.Gray, new Point(xAlign, arrowSize + yStart), new Point(xAlign + arrowSize, arrowSize + yStart));
                    e.Graphics.DrawLine(Pens.Gray, new Point(xAlign + arrowSize, arrowSize + yStart), new Point(xAlign + arrowSize / 2, yStart));
                    e.Graphics.DrawLine(Pens.Gray, new Point(xAlign + arrowSize / 2, yStart), new Point(xAlign, arrowSize + yStart));
                }
                else
                {
                    return;
                }
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        private void tableView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // OwnerDraw is on for the custom header, so the rows must ask for default drawing
            // here, or they would not be painted.
            e.DrawDefault = true;
        }

        private void tableView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        }
        #endregion
       #region Commands

        /// <summary>
        /// Copies the current Visible and Enabled values from each button model onto its Button.
        /// </summary>
        private void UpdateActions()
        {
            foreach (var btn in actions)
            {
                btn.UiElement.Visible = btn.Model.Visible;
                btn.UiElement.Enabled = btn.Model.Enabled;
            }
        }

        private void BtnCtr_Click(object sender, EventArgs e)
        {
            // The sender is matched by reference to find the button's model Id. A sender not found
            // in actions is ignored.
            ButtonItem button = actions.FirstOrDefault(a => a.UiElement == sender);
            if (button != null)
            { 
                if (ActionButtonClick != null)
                {
                    ActionButtonClick(button.Id, SelectedIndex);
                }
            }

        }

        /// <summary>
        /// Unhooks, removes and disposes every button, then empties actions.
        /// </summary>
        private void RemoveButtons()
        {
            foreach (var btn in actions)
            {
                btn.UiElement.Click -= BtnCtr_Click;
                this.Controls.Remove(btn.UiElement);
                btn.UiElement.Dispose();
            }
            actions.Clear();
        }

        #endregion

       
        #region resize
        /// <summary>
        /// Layout is redone on every resize, so column widths and button positions follow the
        /// control's size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);                         
            ResizeTable();
        }
        public void ResizeTable()                                                             // adapts the position and size of the tableview
        {
            // Returns early if the list view has not been created yet. Before the first Show there
            // are no columns, so the width loops do nothing.
            if (tableView == null)
            {               
                return;
            }
            
            this.helpPicture.Visible = false;
            // The list's Left comes from the tab position matching Indent. Small and midsize sizes
            // end the list at a later tab position.
            int[] tabKeys = sgControls.sgBaseControl.GetTabPositions(this.Width, this.Height);                        
            switch (this.Indent)
            {
                case sgControls.Indent.tab2:
                    tableView.Left = tabKeys[1];
                    break;
                case sgControls.Indent.tab3:
                    tableView.Left = tabKeys[2];
                    break;
                case sgControls.Indent.noindent:
                default:
                    tableView.Left = tabKeys[0];
                    break;
            }
            switch (this.TableSize)
            {
                case sgControls.EditSize.small:
                    tableView.Width = tabKeys[21] - tableView.Left;
                    break;
                case sgControls.EditSize.large:
                    tableView.Width = this.Width / 3;          // only 1/3 of the avail. width used
                    break;
                case sgControls.EditSize.midsize:
                default:
                    tableView.Width = tableView.Width = tabKeys[10] - tableView.Left;
                    break;
            }

            
            // Column widths are strings ending in "px" or "%". Text that does not parse, or has
            // another ending, leaves that column's width unchanged.
            int totalPixels = 0;      // define a fixed width for each column
            int totalRelativeValues = tableView.Width - 20;
            
            int totalPercent = 0;   // define a relative width (in ratio to total available width)  for each column            
            for (int i = 0; i < tableView.Columns.Count; i++)
            {
                ColumnHeader column = tableView.Columns[i];
                string width = tableValues.TableCols[i].Width;
                
                if (width.EndsWith("px"))
                {                 
                    int pixels = 0;
                    if (int.TryParse(width.Replace("px", ""),out pixels ) ) {
                        totalPixels += pixels;
                        column.Width = pixels;
                    }
                }              
                if (width.EndsWith("%"))
                {
                    int percent = 0;
                    if (int.TryParse(width.Replace("%", ""), out percent))
                    {
                        totalPercent += percent;
                    }
                }                
            }

            for (int i = 0; i < tableView.Columns.Count; i++)                          //relative columns take the rest of available width
            {
                ColumnHeader column = tableView.Columns[i];
                string width = tableValues.TableCols[i].Width;
                
                if (width.EndsWith("%"))
                {
                    int percent = 0;
                    if (int.TryParse(width.Replace("%",""), out percent))
                    {
                        // Percent columns share what is left after the fixed columns, in
                        // proportion to their share of the percent total. For example, with a
                        // 420-pixel list: 400 usable pixels, a 100px column and two 50% columns
                        // give each percent column 50 * (400 - 100) / 100 = 150.
                        column.Width = percent * (totalRelativeValues - totalPixels) / totalPercent;
                    }
                }
            }                       
            // The button width is capped by the space right of the list after the margin, but
            // never goes below 20 pixels.
            int buttonWidth = Math.Max(Math.Min(requiredButtonWidth, Width - tableView.Right - buttonMarginLeft), 20); //resize buttons             
            if (actions != null)
            {
                foreach (var button in actions)
                {
                    button.UiElement.Left = tableView.Right + buttonMarginLeft;
                    button.UiElement.Width = buttonWidth;
                }
            }
            // Height is set last, to fill the control minus one pixel, matching the list's Top of
            // 1.
            tableView.Height = this.Height - 1;         
        }       
        #endregion
        #region dispose
        protected override void Dispose(bool disposing)
        {
            // components owns iconImageList, so the cached icons are disposed here too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Creates the list in Details view with OwnerDraw, grid lines and full-row selection, the
        /// 16x16 24-bit icon cache, and the three status icons. It also wires the header-click and
        /// draw handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericTableControl));
            this.tableView = new System.Windows.Forms.ListView();
            this.iconImageList = new System.Windows.Forms.ImageList(this.components);
            this.changedPicture = new System.Windows.Forms.PictureBox();
            this.invalidPicture = new System.Windows.Forms.PictureBox();
            this.unknownPicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.helpPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.changedPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.invalidPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.unknownPicture)).BeginInit();
            this.SuspendLayout();
            this.label.Size = new System.Drawing.Size(12, 401);
            this.helpPicture.Location = new System.Drawing.Point(302, 67);
            this.helpPicture.Size = new System.Drawing.Size(267, 267);

            this.tableView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));                    //enable this control to be resized
            this.tableView.AutoArrange = false;
            this.tableView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tableView.FullRowSelect = true;
            this.tableView.GridLines = true;
            this.tableView.HideSelection = false;
            this.tableView.Location = new System.Drawing.Point(38, 3);
            this.tableView.Name = "tableView";
            this.tableView.OwnerDraw = true;
            this.tableView.Size = new System.Drawing.Size(354, 382);
            this.tableView.TabIndex = 0;
            this.tableView.UseCompatibleStateImageBehavior = false;
            this.tableView.View = System.Windows.Forms.View.Details;
            this.tableView.Visible = false;
            this.tableView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.tableView_ColumnClick);
            this.tableView.DrawColumnHeader+= new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.tableView_DrawColumnHeader);
            this.tableView.DrawItem+= new System.Windows.Forms.DrawListViewItemEventHandler(this.tableView_DrawItem);
            this.tableView.DrawSubItem+= new System.Windows.Forms.DrawListViewSubItemEventHandler(this.tableView_DrawSubItem);
            this.iconImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.iconImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.iconImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.changedPicture.Image = ((System.Drawing.Image)(resources.GetObject("changedPicture.Image")));
            this.changedPicture.Location = new System.Drawing.Point(0, 3);
            this.changedPicture.Name = "changedPicture";
            this.changedPicture.Size = new System.Drawing.Size(16, 16);
            this.changedPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.changedPicture.TabIndex = 1;
            this.changedPicture.TabStop = false;

            this.invalidPicture.Image = ((System.Drawing.Image)(resources.GetObject("invalidPicture.Image")));
            this.invalidPicture.Location = new System.Drawing.Point(0, 47);
            this.invalidPicture.Name = "invalidPicture";
            this.invalidPicture.Size = new System.Drawing.Size(16, 16);
            this.invalidPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.invalidPicture.TabIndex = 2;
            this.invalidPicture.TabStop = false;
            this.invalidPicture.Visible = false;

            this.unknownPicture.Image = ((System.Drawing.Image)(resources.GetObject("unknownPicture.Image")));
            this.unknownPicture.Location = new System.Drawing.Point(0, 93);
            this.unknownPicture.Name = "unknownPicture";
            this.unknownPicture.Size = new System.Drawing.Size(16, 16);
            this.unknownPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.unknownPicture.TabIndex = 3;
            this.unknownPicture.TabStop = false;
            this.unknownPicture.Visible = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.unknownPicture);
            this.Controls.Add(this.invalidPicture);
            this.Controls.Add(this.changedPicture);
            this.Controls.Add(this.tableView);
            this.Name = "GenericTableControl";
            this.Size = new System.Drawing.Size(569, 401);
            this.Controls.SetChildIndex(this.tableView, 0);
            this.Controls.SetChildIndex(this.changedPicture, 0);
            this.Controls.SetChildIndex(this.invalidPicture, 0);
            this.Controls.SetChildIndex(this.unknownPicture, 0);
            this.Controls.SetChildIndex(this.helpPicture, 0);
            this.Controls.SetChildIndex(this.label, 0);
            ((System.ComponentModel.ISupportInitialize)(this.helpPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.changedPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.invalidPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.unknownPicture)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #region designer-controls

        /// <summary>
        /// The list starts hidden; Show makes it visible once it is filled.
        /// </summary>
        private System.Windows.Forms.ListView tableView;
        /// <summary>
        /// Holds the row icons keyed by file name. ShowTable adds to it and never removes from it.
        /// </summary>
        private System.Windows.Forms.ImageList iconImageList;
        private System.Windows.Forms.PictureBox changedPicture;
        private System.Windows.Forms.PictureBox invalidPicture;
        private System.Windows.Forms.PictureBox unknownPicture;

        #endregion
    }
}
