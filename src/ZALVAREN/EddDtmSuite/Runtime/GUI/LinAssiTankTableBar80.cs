/*
 * Lets the user edit a tank linearization table on a wizard page. Each row is a fill height and a
 * volume, and a graph of the curve sits beside the grid. initPage reads device variables into a
 * LinTabManagerBar, works out the scaling end value, builds an eight-column DataTable in which
 * only the height and volume columns are visible and editable, and fills it through ShowTable.
 * Grid edits and deletions reach the manager through the table's RowChanged and RowDeleting
 * handlers, which then refresh derived values and the graph. The bNoRefresh flag is raised
 * whenever the page writes rows itself, so those handlers skip its own writes.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using ZALVAREN.EddDtmSuite.sgControls;

    /// <summary>
    /// initPage must run before any handler fires, because every handler uses ltm, func and m_dgts,
    /// which are created there; arg, viewSettings and the panels come from AssistentPageBase.
    /// </summary>
    public class LinAssiTankTableBar80 : AssistentPageBase
    {
        /// <summary>
        /// Column positions in the DataTable and in m_dgts, together with colVsX and colVsY below.
        /// They must match the order in which initPage adds X, Y, Distance, FillHeight, AdjPercent,
        /// AdjLinPercent, Scaled and Id, or formats, widths and row writes land on the wrong
        /// column.
        /// </summary>
        private int colAbglPc = 4;
        private int colDist = 2;
        private int colFh = 3;
        private int colLinPc = 5;
        private int colScaled = 6;
        private System.ComponentModel.Container components = null;
        private DataGridTableStyle m_dgts;
        private DataGridWithVertScrollBar dataGrid1;
        private MenuItem menuItemDeleteLine;
        private MenuItem menuItemDeleteList;
        private MenuItem menuItemLoad;
        private MenuItem menuItemNew;
        private MenuItem menuItemSave;
        private MenuItem menuItemScaled;
        private MenuItem menuItemSeparator;
        private MenuItem menuItemSeparator2;
        private MenuItem menuItemSeparator3;
        private MenuItem menuItemSeparator4;
        private PictureBox pictureBoxLtb;
        private Label labelInfo;
        private ContextMenu contextMenu1;
        private MenuItem menuItemGetValue;
        /// <summary>
        /// Holds the table in two parallel forms, ScaledTable (height, volume) and PercentTable
        /// (percent of vessel height, percent value). ShowTable and the row handlers use one index
        /// for both, so point i of one belongs to point i of the other.
        /// </summary>
        private LinTabManagerBar ltm;
        /// <summary>
        /// Raised while the page writes to the DataTable itself; dtDataTable_RowChanged and
        /// dataGrid1_CurrentCellChanged do nothing while it is true. Each writer saves the old
        /// value and restores it, so a nested write such as ShowTable inside another guarded block
        /// leaves the flag raised.
        /// </summary>
        private bool bNoRefresh;
        /// <summary>
        /// Read from the LinAssistentMode variable; only the value 3 changes behaviour, in
        /// ShowTable.
        /// </summary>
        private int LinearizationMode;
        private P3BarFunctions func;
        private sgDropdownList sgScalingfmt;
        private sgDropdownList sgScalingUnit;
        private int colVsX = 0;
        private int colVsY = 1;
        /// <summary>
        /// Custom numeric format strings of "0." followed by one zero per decimal place; initPage
        /// and sgScalingfmt_ValueChanged replace these defaults.
        /// </summary>
        private string lengthFmt = "0.00";
        private string lengthUnit = "";
        private string volumeFmt = "0.000";
        private string volumeUnit = "";

        public LinAssiTankTableBar80()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and wires the grid's context-menu and current-cell events, the
        /// Delete Line, Delete Table, Save and Load items, both dropdowns and the page's Resize.
        /// initPage later replaces the texts set here with dictionary texts; the Scaled, New and
        /// Get Value items and most separators stay hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGrid1 = new DataGridWithVertScrollBar();
            this.pictureBoxLtb = new PictureBox();
            this.contextMenu1 = new ContextMenu();
            this.menuItemScaled = new MenuItem();
            this.menuItemSeparator = new MenuItem();
            this.menuItemDeleteLine = new MenuItem();
            this.menuItemDeleteList = new MenuItem();
            this.menuItemSeparator2 = new MenuItem();
            this.menuItemNew = new MenuItem();
            this.menuItemSeparator3 = new MenuItem();
            this.menuItemSave = new MenuItem();
            this.menuItemLoad = new MenuItem();
            this.menuItemSeparator4 = new MenuItem();
            this.menuItemGetValue = new MenuItem();
            this.sgScalingUnit = new sgDropdownList();
            this.sgScalingfmt = new sgDropdownList();
            this.labelInfo = new Label();
            base.panelPicture.SuspendLayout();
            base.panelEdit.SuspendLayout();
            base.panelHeader.SuspendLayout();
            this.dataGrid1.BeginInit();
            base.SuspendLayout();
            base.panelPicture.Controls.Add(this.pictureBoxLtb);
            base.panelPicture.Name = "panelPicture";
            base.panelPicture.Size = new System.Drawing.Size(0x2b0, 200);
            base.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            base.panelPicture.Controls.SetChildIndex(this.pictureBoxLtb, 0);
            base.panelEdit.Controls.Add(this.labelInfo);
            base.panelEdit.Controls.Add(this.dataGrid1);
            base.panelEdit.Controls.Add(this.sgScalingfmt);
            base.panelEdit.Controls.Add(this.sgScalingUnit);
            base.panelEdit.Location = new System.Drawing.Point(0, 0xe8);
            base.panelEdit.Name = "panelEdit";
            base.panelEdit.Size = new System.Drawing.Size(0x2b0, 200);
            base.panelHeader.Name = "panelHeader";
            base.panelHeader.Size = new System.Drawing.Size(0x2b0, 0x20);
            base.labelHeader.Name = "labelHeader";
            this.lblHdInfo.Name = "lblHdInfo";
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            this.vvoProgressBar1.Size = new System.Drawing.Size(0x2b0, 0x24);
            this.dataGrid1.AllowSorting = false;
            this.dataGrid1.AllRowsCanBeEmpty = false;
            this.dataGrid1.CaptionBackColor = System.Drawing.SystemColors.Control;
            this.dataGrid1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.dataGrid1.CaptionForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.CaptionText = "Linearisierungstabelle";
            this.dataGrid1.CaptionVisible = false;
            this.dataGrid1.DataMember = "";
            this.dataGrid1.ErrorIcon = null;
            this.dataGrid1.ErrorListCol = new int[0];
            this.dataGrid1.ErrorListRow = new int[0];
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(320, 0x48);
            this.dataGrid1.MaxRowsAllowed = -1;
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.NotDeletableValueMax = 0.0;
            this.dataGrid1.NotDeletableValueMin = 0.0;
            this.dataGrid1.RowHeaderColNr = -1;
            this.dataGrid1.Size = new System.Drawing.Size(0x170, 140);
            this.dataGrid1.TabIndex = 1;
            this.dataGrid1.ShowContextMenu += new DataGridWithVertScrollBar.ShowContextMenuEvent(this.dataGrid1_ShowContextMenu);
            this.dataGrid1.CurrentCellChanged += new EventHandler(this.dataGrid1_CurrentCellChanged);
            this.pictureBoxLtb.Location = new System.Drawing.Point(390, 8);
            this.pictureBoxLtb.Name = "pictureBoxLtb";
            this.pictureBoxLtb.Size = new System.Drawing.Size(0xe8, 0xb8);
            this.pictureBoxLtb.TabIndex = 3;
            this.pictureBoxLtb.TabStop = false;
            this.contextMenu1.MenuItems.AddRange(new MenuItem[] { this.menuItemScaled, this.menuItemSeparator, this.menuItemDeleteLine, this.menuItemDeleteList, this.menuItemSeparator2, this.menuItemNew, this.menuItemSeparator3, this.menuItemSave, this.menuItemLoad, this.menuItemSeparator4, this.menuItemGetValue });
            this.menuItemScaled.Index = 0;
            this.menuItemScaled.Text = "Skaliert";
            this.menuItemScaled.Visible = false;
            this.menuItemSeparator.Index = 1;
            this.menuItemSeparator.Text = "-";
            this.menuItemSeparator.Visible = false;
            this.menuItemDeleteLine.Index = 2;
            this.menuItemDeleteLine.Text = "Zeile Löschen";
            this.menuItemDeleteLine.Click += new EventHandler(this.menuItemDeleteLine_Click);
            this.menuItemDeleteList.Index = 3;
            this.menuItemDeleteList.Text = "Tabelle Löschen";
            this.menuItemDeleteList.Click += new EventHandler(this.menuItemDeleteList_Click_1);
            this.menuItemSeparator2.Index = 4;
            this.menuItemSeparator2.Text = "-";
            this.menuItemSeparator2.Visible = false;
            this.menuItemNew.Index = 5;
            this.menuItemNew.Text = "Neu";
            this.menuItemNew.Visible = false;
            this.menuItemSeparator3.Index = 6;
            this.menuItemSeparator3.Text = "-";
            this.menuItemSave.Index = 7;
            this.menuItemSave.Text = "Tabelle Speichern";
            this.menuItemSave.Click += new EventHandler(this.menuItemSave_Click);
            this.menuItemLoad.Index = 8;
            this.menuItemLoad.Text = "Tabelle Laden";
            this.menuItemLoad.Click += new EventHandler(this.menuItemLoad_Click);
            this.menuItemSeparator4.Index = 9;
            this.menuItemSeparator4.Text = "-";
            this.menuItemSeparator4.Visible = false;
            this.menuItemGetValue.Enabled = false;
            this.menuItemGetValue.Index = 10;
            this.menuItemGetValue.Text = "Wert übernehmen";
            this.menuItemGetValue.Visible = false;
            this.sgScalingUnit.CurrentValue = null;
            this.sgScalingUnit.CurrentValueId = -1;
            this.sgScalingUnit.EditSize = EditSize.Regular;
            this.sgScalingUnit.HelpLink = null;
            this.sgScalingUnit.Indent = Indent.Small;
            this.sgScalingUnit.Label = "Skalierungseinheit";
            this.sgScalingUnit.Location = new System.Drawing.Point(0x18, 0x60);
            this.sgScalingUnit.MeasValueStatus = MeasValueStatusSymbol.None;
            this.sgScalingUnit.MeasValueStatusSymbolInfo = "";
            this.sgScalingUnit.Name = "sgScalingUnit";
            this.sgScalingUnit.Size = new System.Drawing.Size(320, 0x18);
            this.sgScalingUnit.Sorted = false;
            this.sgScalingUnit.State = State.View;
            this.sgScalingUnit.TabIndex = 7;
            this.sgScalingUnit.ToolTip = null;
            this.sgScalingUnit.ToolTipStatus = null;
            this.sgScalingUnit.ValueChanged += new EventHandler(this.sgScalingUnit_ValueChanged);
            this.sgScalingfmt.CurrentValue = null;
            this.sgScalingfmt.CurrentValueId = -1;
            this.sgScalingfmt.EditSize = EditSize.Regular;
            this.sgScalingfmt.HelpLink = null;
            this.sgScalingfmt.Indent = Indent.Small;
            this.sgScalingfmt.Label = "Skalierungsformat";
            this.sgScalingfmt.Location = new System.Drawing.Point(0x18, 0x88);
            this.sgScalingfmt.MeasValueStatus = MeasValueStatusSymbol.None;
            this.sgScalingfmt.MeasValueStatusSymbolInfo = "";
            this.sgScalingfmt.Name = "sgScalingfmt";
            this.sgScalingfmt.Size = new System.Drawing.Size(320, 0x18);
            this.sgScalingfmt.Sorted = false;
            this.sgScalingfmt.State = State.View;
            this.sgScalingfmt.TabIndex = 8;
            this.sgScalingfmt.ToolTip = null;
            this.sgScalingfmt.ToolTipStatus = null;
            this.sgScalingfmt.ValueChanged += new EventHandler(this.sgScalingfmt_ValueChanged);
            this.labelInfo.Location = new System.Drawing.Point(0x10, 0x10);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(0x2a0, 0x30);
            this.labelInfo.TabIndex = 9;
            this.labelInfo.Text = "label1";
            base.Name = "LinAssiTankTable";
            base.Size = new System.Drawing.Size(0x2b0, 0x1b0);
            this.Resize += new EventHandler(this.LinearizationAssistentTankTablePage2_Resize);
            base.panelPicture.ResumeLayout(false);
            base.panelEdit.ResumeLayout(false);
            base.panelHeader.ResumeLayout(false);
            this.dataGrid1.EndInit();
            base.ResumeLayout(false);
        }

        protected override bool initPage()
        {
            this.minimumSize = new System.Drawing.Size(730, 430);
            // The cast throws unless the function set registered for the context's namespace is a
            // P3BarFunctions.
            this.func = (P3BarFunctions) DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
            this.ltm = new LinTabManagerBar();
            double percentMin = 0.0;
            double percentMax = 100.0;
            InstanceVariables variables = this.arg.Variables;
            this.LinearizationMode = variables.GetVariable("LinAssistentMode").ValueInt;
            // percentMin and percentMax start at 0 and 100 and are overwritten through ref; they
            // become AdjHeight0 and AdjHeight100 below.
            DtmMethodsBase.NormalizePhysAdjTo100Percent(variables.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl, variables.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl, variables.GetVariable("AdjustmentData_MinPercentValue").ValueDbl, variables.GetVariable("AdjustmentData_MaxPercentValue").ValueDbl, ref percentMin, ref percentMax);
            this.ltm.VesselH = variables.GetVariable("LinarizationCurve_VesselHeight").ValueFloat;
            this.ltm.SocketH = variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueFloat;
            this.ltm.AdjHeight0 = (float) percentMin;
            this.ltm.AdjHeight100 = (float) percentMax;
            // The vessel height is a divisor in the percent conversions below. When it is zero or
            // negative, the maximum physical adjustment value is written into the vessel height
            // variable and read back.
            if (this.ltm.VesselH <= 0f)
            {
                variables.GetVariable("LinarizationCurve_VesselHeight").SetOfflineValue(variables.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl);
                this.ltm.VesselH = variables.GetVariable("LinarizationCurve_VesselHeight").ValueFloat;
            }
            // LinTabX and LinTabY are read pairwise by index. The loop stops after the first point
            // whose X reaches 100, so later entries are not loaded: X values 0, 40, 100, 0 load
            // three points.
            InstanceVariableArray linTabX = (InstanceVariableArray) variables.GetVariable("LinTabX");
            InstanceVariableArray linTabY = (InstanceVariableArray) variables.GetVariable("LinTabY");
            for (int i = 0; i < linTabX.Variables.Count; i++)
            {
                float vpc = (float) linTabX.Variables[i].ValueDbl;
                float vsc = (float) linTabY.Variables[i].ValueDbl;
                this.ltm.InitPercentTablePoint(vpc, vsc, i);
                if (vpc >= 100f)
                {
                    break;
                }
            }
            // Each adjustment height becomes percent of vessel height after adding the socket
            // height. For example, vessel 10, socket 1 and height 0 give (0 + 1) / 10 * 100 = 10
            // %, and the table is interpolated there.
            float scaledAt0 = this.ltm.PercentTable.InterpolateY((this.ltm.AdjHeight0 + this.ltm.SocketH) / this.ltm.VesselH * 100f);
            float scaledAt100 = this.ltm.PercentTable.InterpolateY((this.ltm.AdjHeight100 + this.ltm.SocketH) / this.ltm.VesselH * 100f);
            // Stretches the scaling end so that the span between the two interpolated values maps
            // to the device's maximum scale. For example, values 10 and 60 with a maximum scale of
            // 250 give 100 / 50 * 250 = 500.
            float scale100 = (100f / (scaledAt100 - scaledAt0)) * variables.GetVariable(this.func.GetParNameMaxScale(this.arg)).ValueFloat;
            this.ltm.Scale0 = 0f;
            this.ltm.Scale100 = scale100;
            this.ltm.ScalingUnit = variables.GetVariable(this.func.GetParNameScalingUnit(this.arg)).ValueInt;
            this.ltm.ScalingFormat = variables.GetVariable(this.func.GetParNameScalingFormat(this.arg)).ValueInt;
            UnitList unitList = this.func.GetUnitList(this.arg);
            // lengthUnit follows the device unit and volumeUnit follows the scaling unit; both
            // only feed captions.
            this.lengthUnit = unitList.Unit(this.arg.Variables.GetVariable(this.func.GetParNameDeviceUnit()).ValueInt);
            this.volumeUnit = unitList.Unit(this.arg.Variables.GetVariable(this.func.GetParNameScalingUnit(this.arg)).ValueInt);
            this.ltm.ScalingUnit = this.arg.Variables.GetVariable(this.func.GetParNameScalingUnit(this.arg)).ValueInt;
            this.ltm.ScalingFormat = this.arg.Variables.GetVariable(this.func.GetParNameScalingFormat(this.arg)).ValueInt;
            // One zero per decimal place reported for the device unit; 2 gives "0.00".
            this.lengthFmt = "0." + new string('0', this.func.FormatInfoDeviceUnit(this.arg));
            this.ltm.CalculateToScaledTank();
            this.menuItemScaled.Text = this.arg.Dictionary.Text("10");
            this.menuItemDeleteLine.Text = this.arg.Dictionary.Text("userA_sId_2");
            this.menuItemDeleteList.Text = this.arg.Dictionary.Text("userA_sId_7");
            this.menuItemNew.Text = this.arg.Dictionary.Text("112");
            this.menuItemSave.Text = this.arg.Dictionary.Text("5332");
            this.menuItemLoad.Text = this.arg.Dictionary.Text("5331");
            this.menuItemGetValue.Text = this.arg.Dictionary.Text("userB_sId_130322_150337");
            this.labelInfo.Text = this.arg.Dictionary.Text("userB_sId_130318_153721");
            this.sgScalingUnit.Label = this.arg.Dictionary.Text("userC_sId_259");
            this.sgScalingfmt.Label = this.arg.Dictionary.Text("userC_sId_260");
            this.volumeFmt = "0." + new string('0', this.arg.Variables.GetVariable(this.func.GetParNameScalingFormat(this.arg)).ValueInt);
            // The table name must equal m_dgts.MappingName, because the grid applies a table style
            // only to the table whose name it maps.
            DataTable dataTable = new DataTable("LinTank");
            dataTable.Columns.Add("X", typeof(double));
            dataTable.Columns.Add("Y", typeof(double));
            dataTable.Columns.Add("Distance", typeof(double));
            dataTable.Columns.Add("FillHeight", typeof(double));
            dataTable.Columns.Add("AdjPercent", typeof(double));
            dataTable.Columns.Add("AdjLinPercent", typeof(double));
            dataTable.Columns.Add("Scaled", typeof(double));
            dataTable.Columns.Add("Id", typeof(int));
            dataTable.Columns["X"].Caption = this.arg.Dictionary.Text("userA_sId_121114_160359") + "\n" + this.arg.Dictionary.Text("78") + " [" + this.lengthUnit + "]";
            dataTable.Columns["Y"].Caption = this.arg.Dictionary.Text("userA_sId_121114_160359") + "\n" + this.arg.Dictionary.Text("2610") + " [" + this.volumeUnit + "]";
            dataTable.Columns["Distance"].Caption = this.arg.Dictionary.Text("8") + " [" + this.lengthUnit + "]";
            dataTable.Columns["FillHeight"].Caption = this.arg.Dictionary.Text("2003") + " [" + this.lengthUnit + "]";
            dataTable.Columns["AdjPercent"].Caption = this.arg.Dictionary.Text("9") + " [%]";
            dataTable.Columns["AdjLinPercent"].Caption = this.arg.Dictionary.Text("11") + " [%]";
            dataTable.Columns["Scaled"].Caption = this.arg.Dictionary.Text("10") + " [" + this.volumeUnit + "]";
            dataTable.Columns["Id"].Caption = "ID";
            // Every column accepts DBNull so that a new grid line can start empty. A new row's Id
            // stays null, which is how dtDataTable_RowChanged tells a new point from an edited
            // one.
            dataTable.Columns["X"].AllowDBNull = true;
            dataTable.Columns["Y"].AllowDBNull = true;
            dataTable.Columns["Distance"].AllowDBNull = true;
            dataTable.Columns["FillHeight"].AllowDBNull = true;
            dataTable.Columns["AdjPercent"].AllowDBNull = true;
            dataTable.Columns["AdjLinPercent"].AllowDBNull = true;
            dataTable.Columns["Scaled"].AllowDBNull = true;
            dataTable.Columns["Id"].AllowDBNull = true;
            // The descending sort puts the greatest height in the top row and the smallest in the
            // last; dataGrid1_CurrentCellChanged relies on that last row.
            dataTable.DefaultView.Sort = "X DESC";
            dataTable.RowChanged += new DataRowChangeEventHandler(this.dtDataTable_RowChanged);
            dataTable.RowDeleting += new DataRowChangeEventHandler(this.dtDataTable_RowDeleting);
            this.m_dgts = new System.Windows.Forms.DataGridTableStyle();
            this.m_dgts.MappingName = "LinTank";
            int count = dataTable.Columns.Count;
            this.dataGrid1.SelectionBackColor = this.viewSettings.TableSelectionBackColor;
            delegateGetColorRowCol getColor = new delegateGetColorRowCol(this.dataGrid1.MyGetColorRowCol);
            // Splits the grid width, less the row header and 50 pixels, over seven columns and
            // caps each at 100. For example, a width of 368 with a 35-pixel header gives 283 / 7 =
            // 40.
            int columnWidth = (this.dataGrid1.Width - this.dataGrid1.RowHeaderWidth) - 50;
            columnWidth /= 7;
            if (columnWidth > 100)
            {
                columnWidth = 100;
            }
            // Volume columns take volumeFmt, length columns take lengthFmt, the two percent
            // columns show two decimals, and Id has no format.
            for (int j = 0; j < count; j++)
            {
                DataGridColoredTextBoxColumn column = new DataGridColoredTextBoxColumn(getColor, j);
                column.MappingName = dataTable.Columns[j].ColumnName;
                column.NullText = "";
                column.Width = columnWidth;
                column.Alignment = HorizontalAlignment.Right;
                if (j == this.colVsY)
                {
                    column.Format = this.volumeFmt;
                }
                else if (j == this.colScaled)
                {
                    column.Format = this.volumeFmt;
                }
                else if (((j == this.colVsX) || (j == this.colDist)) || (j == this.colFh))
                {
                    column.Format = this.lengthFmt;
                }
                else if ((j == this.colAbglPc) || (j == this.colLinPc))
                {
                    column.Format = "0.00";
                }
                this.m_dgts.GridColumnStyles.Add(column);
            }
            this.dataGrid1.DataSource = dataTable;
            this.dataGrid1.TableStyles.Add(this.m_dgts);
            // Only height and volume can be typed; all other columns are computed from the
            // manager.
            this.m_dgts.GridColumnStyles[this.colVsX].ReadOnly = false;
            this.m_dgts.GridColumnStyles[this.colVsY].ReadOnly = false;
            this.m_dgts.GridColumnStyles[this.colDist].ReadOnly = true;
            this.m_dgts.GridColumnStyles[this.colFh].ReadOnly = true;
            this.m_dgts.GridColumnStyles[this.colAbglPc].ReadOnly = true;
            this.m_dgts.GridColumnStyles[this.colLinPc].ReadOnly = true;
            this.m_dgts.GridColumnStyles[this.colScaled].ReadOnly = true;
            this.m_dgts.GridColumnStyles["Id"].ReadOnly = true;
            // The unit dropdown is filled with id and label pairs and selected by the unit text,
            // whereas the format dropdown below is selected by its id.
            SelectionList unitSelection = this.func.ScalingUnitsList(this.arg, 2);
            foreach (SelctionListItem item in unitSelection.Items)
            {
                this.sgScalingUnit.Add(item.NumValue, item.Label);
            }
            this.sgScalingUnit.CurrentValue = this.volumeUnit;
            SelectionList formatSelection = this.func.SkalierungFormat(this.arg);
            foreach (SelctionListItem formatItem in formatSelection.Items)
            {
                this.sgScalingfmt.Add(formatItem.NumValue, formatItem.Label);
            }
            this.sgScalingfmt.CurrentValueId = this.ltm.ScalingFormat;
            // Fills the rows, then places the cursor on the first row.
            this.ShowTable(null);
            this.dataGrid1.Refresh();
            this.dataGrid1.CurrentRowIndex = 0;
            return true;
        }

        public override bool ValidatePage()
        {
            // Always reports the page as valid; writing the manager back is left to
            // SaveLinTabManager.
            this.func.SaveLinTabManager(this.arg, this.ltm);
            return true;
        }

        /// <summary>
        /// Rebuilds every row from the manager. X and Y come from ScaledTable, the derived columns
        /// from the PercentTable point at the same index, and Id is that index. The guard is held
        /// so that Clear and Add do not feed rows back into the manager.
        /// </summary>
        private void ShowTable(object eventSender)
        {
            bool bNoRefresh = this.bNoRefresh;
            this.bNoRefresh = true;
            int count = this.ltm.PercentTable.Pts.Count;
            // In mode 3, a two-point table whose second scaled volume is 0 is shown as one row.
            if ((count == 2) && (this.LinearizationMode == 3))
            {
                if (this.ltm.ScaledTable.Pts[1].Y == 0f)
                {
                    count = 1;
                }
            }
            System.Data.DataTable dataTableSource = this.dataGrid1.DataTableSource;
            dataTableSource.Clear();
            // Hides every column except height and volume by zero width. This repeats on each
            // rebuild because sgScalingfmt_ValueChanged recreates the styles without hiding Id.
            this.m_dgts.GridColumnStyles["Id"].Width = 0;
            this.m_dgts.GridColumnStyles[this.colDist].Width = 0;
            this.m_dgts.GridColumnStyles[this.colFh].Width = 0;
            this.m_dgts.GridColumnStyles[this.colAbglPc].Width = 0;
            this.m_dgts.GridColumnStyles[this.colLinPc].Width = 0;
            this.m_dgts.GridColumnStyles[this.colScaled].Width = 0;
            ((DataGridColoredTextBoxColumn) this.m_dgts.GridColumnStyles[this.colScaled]).Format = this.volumeFmt;
            for (int i = 0; i < count; i++)
            {
                DataRow row = dataTableSource.NewRow();
                row[this.colVsX] = this.ltm.ScaledTable.Pts[i].X;
                row[this.colVsY] = this.ltm.ScaledTable.Pts[i].Y;
                float vPct = this.ltm.PercentTable.Pts[i].X;
                row[this.colFh] = this.ltm.GetDisplayedHeight(vPct);
                row[this.colAbglPc] = this.ltm.GetDisplayedPercent(vPct);
                row[this.colLinPc] = this.ltm.GetDisplayedLinPercent(vPct);
                row[this.colScaled] = this.ltm.GetDisplayedScaled(vPct);
                row["Id"] = i;
                dataTableSource.Rows.Add(row);
            }
            this.dataGrid1.ResizeColumns();
            this.ShowPicture();
            // Restores the flag only if it was clear on entry, so an outer guarded caller keeps it
            // raised.
            if (!bNoRefresh)
            {
                this.bNoRefresh = false;
            }
        }

        /// <summary>
        /// Runs after a row is committed. A row without Id is a new line and is added to the
        /// manager; otherwise Id indexes the scaled point, and volume and height are each changed
        /// only when they differ from the stored value.
        /// </summary>
        private void dtDataTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            Debug.WriteLine("dtDataTable_RowChanged " + this.bNoRefresh.ToString());
            if (!this.bNoRefresh)
            {
                float vSx;
                float vSy;
                DataRow row = e.Row;
                DataTable table = sender as DataTable;
                vSx = DtmMethodsBase.FloatParse(row[this.colVsX].ToString());
                vSy = DtmMethodsBase.FloatParse(row[this.colVsY].ToString());
                int lid = 0;
                bool bFound = false;
                if (row["Id"] == DBNull.Value)
                {
                    bool bAdded = this.ltm.AddScaledTablePoint(vSx, vSy);
                    bFound |= bAdded;
                }
                else
                {
                    lid = (int) row["Id"];
                    if (this.ltm.ScaledTable.Pts[lid].Y != vSy)
                    {
                        this.ltm.ChangeScaledTablePointVolume(vSy, lid);
                        bFound = true;
                    }
                    if (this.ltm.ScaledTable.Pts[lid].X != vSx)
                    {
                        this.ltm.ChangeScaledTablePointHeight(vSx, lid);
                        bFound = true;
                    }
                }
                // Adding or moving a point can shift indices, so rows are matched to points again
                // by exact height. Matched rows get fresh derived values and their current index
                // as Id; rows without an exact match keep their old values.
                if (bFound)
                {
                    // Writing derived cells raises RowChanged again, so the guard stops these
                    // writes from being read as user edits.
                    bool bNoRefresh = this.bNoRefresh;
                    this.bNoRefresh = true;
                    lid = 0;
                    LinTable.Matching matching = this.ltm.ScaledTable.FindXPt(vSx, out lid);
                    if (matching == LinTable.Matching.exactMatch)
                    {
                        float pct = this.ltm.PercentTable.Pts[lid].X;
                        row[this.colFh] = this.ltm.GetDisplayedHeight(pct);
                        row[this.colAbglPc] = this.ltm.GetDisplayedPercent(pct);
                        row[this.colLinPc] = this.ltm.GetDisplayedLinPercent(pct);
                        row[this.colScaled] = this.ltm.GetDisplayedScaled(pct);
                        this.ltm.ScaledTable.FindXPt(vSx, out lid);
                        row["Id"] = lid;
                    }
                    // Repeats the matching for every row, since other rows' indices may have moved
                    // as well.
                    foreach (DataRow row2 in table.Rows)
                    {
                        lid = 0;
                        vSx = DtmMethodsBase.FloatParse(row2[this.colVsX].ToString());
                        matching = this.ltm.ScaledTable.FindXPt(vSx, out lid);
                        if (matching == LinTable.Matching.exactMatch)
                        {
                            float rowPct = this.ltm.PercentTable.Pts[lid].X;
                            row2[this.colFh] = this.ltm.GetDisplayedHeight(rowPct);
                            row2[this.colAbglPc] = this.ltm.GetDisplayedPercent(rowPct);
                            row2[this.colLinPc] = this.ltm.GetDisplayedLinPercent(rowPct);
                            row2[this.colScaled] = this.ltm.GetDisplayedScaled(rowPct);
                            this.ltm.ScaledTable.FindXPt(vSx, out lid);
                            row2["Id"] = lid;
                        }
                    }
                    if (!bNoRefresh)
                    {
                        this.bNoRefresh = false;
                    }
                }
                // The graph is redrawn after every committed row, even when nothing in the manager
                // changed.
                this.ShowPicture();
            }
        }

        private void dtDataTable_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            // Finds the point by the row's height rather than its Id, and removes it only on an
            // exact match.
            int index = 0;
            float x = DtmMethodsBase.FloatParse(e.Row[this.colVsX].ToString());
            LinTable.Matching matching = this.ltm.ScaledTable.FindXPt(x, out index);
            if (matching == LinTable.Matching.exactMatch)
            {
                this.ltm.DeleteTablePoint(index);
                // The rows after the deleted point move up one place in the table.
                bool bNoRefresh = this.bNoRefresh;
                // The Id writes below raise RowChanged, so the guard keeps them from being treated
                // as edits.
                this.bNoRefresh = true;
                foreach (DataRow row in (sender as DataTable).Rows)
                    if (row != e.Row && row.RowState != DataRowState.Deleted && row["Id"] != DBNull.Value && (int) row["Id"] > index)
                        row["Id"] = (int) row["Id"] - 1;
                this.bNoRefresh = bNoRefresh;
            }
            this.ShowPicture();
        }

        /// <summary>
        /// Plots the PercentTable points and marks the two adjustment heights as percent of vessel
        /// height. For example, Adj0FromVesselBottom 2 with vessel height 10 gives 20 %.
        /// </summary>
        private void ShowPicture()
        {
            double[] xData = new double[this.ltm.PercentTable.Pts.Count];
            double[] yData = new double[this.ltm.PercentTable.Pts.Count];
            for (int i = 0; i < this.ltm.PercentTable.Pts.Count; i++)
            {
                xData[i] = this.ltm.PercentTable.Pts[i].X;
                yData[i] = this.ltm.PercentTable.Pts[i].Y;
            }
            try
            {
                float adj0PercentFromVesselBottom = this.ltm.Adj0FromVesselBottom / this.ltm.VesselH * 100f;
                float adj100PercentFromVesselBottom = this.ltm.Adj100FromVesselBottom / this.ltm.VesselH * 100f;
                string leftText = "H %";
                string rightText = "V %";
                // The axis labels are the first letters of the dictionary texts used in the height
                // and volume captions, followed by " %". An empty text makes Substring throw.
                if (this.arg.Dictionary != null)
                {
                    rightText = this.arg.Dictionary.Text("78").Substring(0, 1) + " %";
                    leftText = this.arg.Dictionary.Text("2610").Substring(0, 1) + " %";
                }
                this.pictureBoxLtb.Image = LintabGraphFlex80.GetBitmap(xData, yData, this.pictureBoxLtb.Width, this.pictureBoxLtb.Height, System.Drawing.Color.White, false, (double) adj0PercentFromVesselBottom, (double) adj100PercentFromVesselBottom, rightText, leftText);
            }
            catch (Exception)
            {
                // Any failure while labelling or drawing, including a zero vessel height, leaves
                // the picture empty instead of propagating.
                this.pictureBoxLtb.Image = null;
            }
        }

        /// <summary>
        /// Applies a new number of decimals to the volume values. For example, id 3 gives "0.000".
        /// The choice is stored in the manager and in the device variable, which is marked as
        /// changed offline.
        /// </summary>
        private void sgScalingfmt_ValueChanged(object sender, EventArgs e)
        {
            this.volumeFmt = "0." + new string('0', this.sgScalingfmt.CurrentValueId);
            this.ltm.ScalingFormat = this.sgScalingfmt.CurrentValueId;
            this.arg.Variables.GetVariable(this.func.GetParNameScalingFormat(this.arg)).ValueInt = this.sgScalingfmt.CurrentValueId;
            this.arg.Variables.GetVariable(this.func.GetParNameScalingFormat(this.arg)).SetOfflineChanged();
            System.Data.DataTable dataTableSource = this.dataGrid1.DataTableSource;
            delegateGetColorRowCol getColor = new delegateGetColorRowCol(this.dataGrid1.MyGetColorRowCol);
            int count = dataTableSource.Columns.Count;
            // The column styles are recreated with the new format at a fixed width of 100. The
            // derived columns are hidden again, and ShowTable then hides Id.
            this.m_dgts.GridColumnStyles.Clear();
            for (int i = 0; i < count; i++)
            {
                DataGridColoredTextBoxColumn column = new DataGridColoredTextBoxColumn(getColor, i);
                column.MappingName = dataTableSource.Columns[i].ColumnName;
                column.NullText = "";
                column.Width = 100;
                column.Alignment = HorizontalAlignment.Right;
                if (i == this.colVsY)
                {
                    column.Format = this.volumeFmt;
                }
                else if (i == this.colScaled)
                {
                    column.Format = this.volumeFmt;
                }
                else if (((i == this.colVsX) || (i == this.colDist)) || (i == this.colFh))
                {
                    column.Format = this.lengthFmt;
                }
                else if ((i == this.colAbglPc) || (i == this.colLinPc))
                {
                    column.Format = "0.00";
                }
                this.m_dgts.GridColumnStyles.Add(column);
            }
            this.m_dgts.GridColumnStyles[this.colDist].Width = 0;
            this.m_dgts.GridColumnStyles[this.colFh].Width = 0;
            this.m_dgts.GridColumnStyles[this.colAbglPc].Width = 0;
            this.m_dgts.GridColumnStyles[this.colLinPc].Width = 0;
            this.m_dgts.GridColumnStyles[this.colScaled].Width = 0;
            this.dataGrid1.DataSource = dataTableSource;
            this.dataGrid1.TableStyles.Add(this.m_dgts);
            this.ShowTable(null);
        }

        private void LinearizationAssistentTankTablePage2_Resize(object sender, EventArgs e)
        {
            // Stretches the grid to the bottom of the edit panel, leaving a 12-pixel margin.
            this.dataGrid1.Height = (base.panelEdit.Height - this.dataGrid1.Top) - 12;
        }

        /// <summary>
        /// Stores the chosen unit in the manager and the device variable. When IsHart reports true,
        /// SetScalingUnitGroupSel is also called. The unit text is then looked up again, so the
        /// volume captions and rows show it.
        /// </summary>
        private void sgScalingUnit_ValueChanged(object sender, EventArgs e)
        {
            this.ltm.ScalingUnit = this.sgScalingUnit.CurrentValueId;
            this.arg.Variables.GetVariable(this.func.GetParNameScalingUnit(this.arg)).ValueInt = this.sgScalingUnit.CurrentValueId;
            this.arg.Variables.GetVariable(this.func.GetParNameScalingUnit(this.arg)).SetOfflineChanged();
            if (this.func.IsHart(this.arg))
            {
                this.func.SetScalingUnitGroupSel(this.arg);
            }
            UnitList unitList = this.func.GetUnitList(this.arg);
            this.volumeUnit = unitList.Unit(this.arg.Variables.GetVariable(this.func.GetParNameScalingUnit(this.arg)).ValueInt);
            System.Data.DataTable dataSource = (System.Data.DataTable) this.dataGrid1.DataSource;
            dataSource.Columns["Y"].Caption = this.arg.Dictionary.Text("2610") + " [" + this.volumeUnit + "]";
            dataSource.Columns["Scaled"].Caption = this.arg.Dictionary.Text("10") + " [" + this.volumeUnit + "]";
            this.ShowTable(null);
        }

        private void menuItemDeleteList_Click_1(object sender, EventArgs e)
        {
            // Only a Yes answer replaces the table. The new table spans the current vessel height
            // and is recalculated before being shown.
            if (this.arg.Context.SpecificFunctionContext.FdtMessageBox(this.arg.Dictionary.Text("UserC_sId_121128_120222"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                this.ltm.CreateNewTable(this.ltm.VesselH);
                this.ltm.CalculateToScaledTank();
                this.ShowTable(null);
            }
        }

        private void dataGrid1_Click(object sender, EventArgs e)
        {
            int currentRowIndex = this.dataGrid1.CurrentRowIndex;
            int rowNumber = this.dataGrid1.CurrentCell.RowNumber;
            if (currentRowIndex != rowNumber)
            {
                this.dataGrid1.CurrentRowIndex = rowNumber;
            }
        }

        private void menuItemDeleteLine_Click(object sender, EventArgs e)
        {
            this.dataGrid1.DeleteCurrentLine();
        }

        private void dataGrid1_ShowContextMenu(object sender, System.Drawing.Point pCurrentPosition)
        {
            this.contextMenu1.Show(this.dataGrid1, pCurrentPosition);
        }

        /// <summary>
        /// Writes a file only when private dialogs are enabled, otherwise shows a message.
        /// </summary>
        private void menuItemSave_Click(object sender, EventArgs e)
        {
            if (!this.arg.Context.PrivateDialogEnabled)
            {
                this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("26"));
            }
            else
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.CheckPathExists = true;
                dialog.ValidateNames = true;
                dialog.OverwritePrompt = true;
                dialog.Filter = "Table (*.txt) | *.txt";
                dialog.AddExtension = true;
                dialog.DefaultExt = ".txt";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    FileInfo info = new FileInfo(dialog.FileName);
                    System.IO.FileStream stream = info.Create();
                    StreamWriter writer = new StreamWriter(stream);
                    for (int i = 0; i < this.ltm.ScaledTable.Pts.Count; i++)
                    {
                        // One line per scaled point: the height in lengthFmt padded to 13
                        // characters, a space, then the volume in volumeFmt. For example, 1.5 and
                        // 12 give "1.50", ten spaces and "12.000"; menuItemLoad_Click accepts this
                        // layout.
                        string text = this.ltm.ScaledTable.Pts[i].X.ToString(this.lengthFmt).PadRight(13, ' ') + " " + this.ltm.ScaledTable.Pts[i].Y.ToString(this.volumeFmt);
                        writer.WriteLine(text);
                    }
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        private void menuItemLoad_Click(object sender, EventArgs e)
        {
            if (!this.arg.Context.PrivateDialogEnabled)
            {
                this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("26"));
            }
            else
            {
                bool bValid = false;
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.CheckPathExists = true;
                dialog.ValidateNames = true;
                dialog.Filter = "Table (*.txt) | *.txt";
                dialog.AddExtension = true;
                dialog.DefaultExt = ".txt";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        FileInfo info = new FileInfo(dialog.FileName);
                        System.IO.FileStream stream = info.OpenRead();
                        StreamReader reader = new StreamReader(stream);
                        string[] strArray;
                        string s = reader.ReadLine();
                        ArrayList list = new ArrayList();
                        float maxX = 0f;
                        while (s != null)
                        {
                            // Semicolons and tabs become spaces, and runs of spaces are collapsed
                            // until none remain. For example, "2.0\t;30" becomes "2.0 30".
                            s = s.Replace(";", " ");
                            s = s.Replace("\t", " ");
                            string collapsed = s.Replace("  ", " ");
                            while (collapsed != s)
                            {
                                s = collapsed;
                                collapsed = s.Replace("  ", " ");
                            }
                            s = collapsed.Trim();
                            if (s != "")
                            {
                                // A line starting with '*' or not holding exactly two fields
                                // rejects the whole file. bValid is cleared, so nothing is
                                // applied.
                                if (s.StartsWith("*"))
                                {
                                    this.arg.Context.SpecificFunctionContext.FdtInfoBox(this.arg.Dictionary.Text("3337"));
                                    bValid = false;
                                    break;
                                }
                                strArray = s.Split(new char[] { ' ' });
                                if (strArray.Length != 2)
                                {
                                    this.arg.Context.SpecificFunctionContext.FdtInfoBox(this.arg.Dictionary.Text("3337"));
                                    bValid = false;
                                    break;
                                }
                                LinTable.LinPoint point = new LinTable.LinPoint((float) DtmMethodsBase.DoubleParse(strArray[0]), (float) DtmMethodsBase.DoubleParse(strArray[1]));
                                list.Add(point);
                                // bValid becomes true only once some height exceeds 0. A file
                                // holding only zero or negative heights is ignored without a
                                // message.
                                if (point.X > maxX)
                                {
                                    maxX = point.X;
                                    bValid = true;
                                }
                            }
                            s = reader.ReadLine();
                        }
                        reader.Close();
                        if (bValid)
                        {
                            // The new table spans the largest height read, and points at height 0
                            // or below are not added.
                            this.ltm.CreateNewTable(maxX);
                            foreach (LinTable.LinPoint point2 in list)
                            {
                                if (point2.X > 0f)
                                {
                                    this.ltm.AddScaledTablePoint(point2.X, point2.Y);
                                }
                            }
                            this.ShowTable(null);
                        }
                    }
                    catch
                    {
                        // Any read or parse exception shows the dictionary's 3341 text.
                        this.arg.Context.SpecificFunctionContext.FdtInfoBox(this.arg.Dictionary.Text("3341"));
                    }
                }
            }
        }

        private void dataGrid1_CurrentCellChanged(object sender, EventArgs e)
        {
            // Makes the grid editable again on each cell change. When the cursor is on the last
            // row, which holds the smallest height, and that height rounds to 0, the whole table
            // style becomes read-only. For example, 0.3 locks the grid and 0.6 does not.
            if (!this.bNoRefresh)
            {
                this.m_dgts.ReadOnly = false;
                int count = this.dataGrid1.DataTableSource.Rows.Count;
                int columnNumber = this.dataGrid1.CurrentCell.ColumnNumber;
                int rowNumber = this.dataGrid1.CurrentCell.RowNumber;
                if (rowNumber == (count - 1))
                {
                    if (Math.Abs(Math.Round((double) this.dataGrid1[this.dataGrid1.CurrentCell.RowNumber, 0])) < 1E-06)
                    {
                        this.m_dgts.ReadOnly = true;
                    }
                }
            }
        }
    }
}
