/*
 * A wizard page that shows and edits a percent linearization table, where each point pairs an
 * adjustment percent with a linearized percent. initPage builds a LinTabManager, filling it from
 * device variables only for the FMCW and Flex device types. It then builds a DataTable with seven
 * value columns plus an Id, binds it to the grid through a table style, and calls ShowTable to
 * fill the rows. Grid edits raise RowChanged and RowDeleting, whose handlers update the manager
 * and rebuild the rows, and ShowPicture redraws the curve after each rebuild. A text-file import
 * replaces the manager, and ValidatePage writes it back for the same device types. The bNoRefresh
 * flag is shared across these methods and mutes the row-change handler and RefreshData while the
 * page writes rows itself.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.IO.Ports;
    using System.Windows.Forms;

    public class LinAssiPercentTable : AssistentPageBase
    {
        /// <summary>
        /// Table style mapped to the "LinTank" table; ShowTable sets its column widths, so initPage
        /// must create it before the first ShowTable call.
        /// </summary>
        DataGridTableStyle m_dgts = null;

        /// <summary>
        /// Holds the percent table and the scaled table derived from it; the import replaces this
        /// whole object, so other code must not keep an older reference to it.
        /// </summary>
        LinTabManager ltm;
        /// <summary>
        /// While true, dtDataTable_RowChanged and RefreshData do nothing. Code that writes rows
        /// saves the old value, sets it, and clears it again only if it was false before, so nested
        /// writers do not clear it early.
        /// </summary>
        bool bNoRefresh;
        /// <summary>
        /// Set from "LinAssistentMode" only in the FMCW/Flex branch, otherwise it stays 0;
        /// ShowTable checks it for the value 3.
        /// </summary>
        int linearizationMode;

        DataGridWithVertScrollBar dataGrid1;
        private PictureBox pictureBoxLtb;
        private ContextMenu contextMenu1;
        private MenuItem menuItemScaled;
        private MenuItem menuItemSeparator;
        private MenuItem menuItemDeleteLine;
        private MenuItem menuItemDeleteList;
        private MenuItem menuItemSeparator2;
        private MenuItem menuItemNew;
        private MenuItem menuItemSeparator3;
        private MenuItem menuItemSave;
        private MenuItem menuItemLoad;
        private MenuItem menuItemSeparator4;
        private MenuItem menuItemGetValue;
        private Label labelInfo;
        private Button buttonImport;
        private Label lblNoteInfo;
        
        /// <summary>
        /// These two flags decide whether the table is loaded from the device in initPage and saved
        /// back in ValidatePage.
        /// </summary>
        bool _isFmcw = false;
        bool _isFlexP3 = false;
        bool _isBar80 = false;
        /// <summary>
        /// Supplies the device-specific parameter names for scale, unit and format variables, and
        /// saves the manager.
        /// </summary>
        DtmLibrary.P3Functions func;
        /// <summary>
        /// These indices must match the order in which initPage adds the DataTable columns; the Id
        /// column (index 7) is addressed by name instead.
        /// </summary>
        int colVsX = 0;
        int colVsY = 1;
        int colDist = 2;
        int colFh = 3;
        int colAbglPc = 4;
        int colLinPc = 5;
        int colScaled = 6;
        /// <summary>
        /// Units are filled in initPage. The formats are built as "0." plus one zero per decimal
        /// place, so 3 decimals gives "0.000"; scaleFmt keeps its initial value.
        /// </summary>
        string lengthUnit = "";
        string lengthFmt = "0.00";
        string scaleFmt = "0.000";
        string volumeUnit = "";
        string volumeFmt = "0.000";

        private System.ComponentModel.Container components = null;

        #region Member Functions

        /// <summary>
        /// Only builds the controls; the data and grid setup wait for initPage, which needs the
        /// base class's arg.
        /// </summary>
        public LinAssiPercentTable()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panels, header label and progress bar come from the base class. Of the context menu
        /// entries only "delete line" is visible and wired; the entries' placeholder texts are
        /// replaced from the dictionary in initPage.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGrid1 = new DataGridWithVertScrollBar();
            this.pictureBoxLtb = new System.Windows.Forms.PictureBox();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItemScaled = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteLine = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteList = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
            this.menuItemNew = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator3 = new System.Windows.Forms.MenuItem();
            this.menuItemSave = new System.Windows.Forms.MenuItem();
            this.menuItemLoad = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator4 = new System.Windows.Forms.MenuItem();
            this.menuItemGetValue = new System.Windows.Forms.MenuItem();
            this.labelInfo = new System.Windows.Forms.Label();
            this.buttonImport = new System.Windows.Forms.Button();
            this.lblNoteInfo = new System.Windows.Forms.Label();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureBoxLtb);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(696, 200);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.pictureBoxLtb, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.lblNoteInfo);
            this.panelEdit.Controls.Add(this.buttonImport);
            this.panelEdit.Controls.Add(this.labelInfo);
            this.panelEdit.Controls.Add(this.dataGrid1);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(696, 272);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(696, 32);
            this.labelHeader.Name = "labelHeader";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            this.vvoProgressBar1.Size = new System.Drawing.Size(696, 36);
            // 
            // dataGrid1
            // 
            this.dataGrid1.AllowSorting = false;
            this.dataGrid1.AllRowsCanBeEmpty = false;
            this.dataGrid1.CaptionBackColor = System.Drawing.SystemColors.Control;
            this.dataGrid1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dataGrid1.CaptionForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.CaptionText = "Linearisierungstabelle";
            this.dataGrid1.CaptionVisible = false;
            this.dataGrid1.DataMember = "";
            this.dataGrid1.ErrorIcon = null;
            this.dataGrid1.ErrorListCol = new int[0];
            this.dataGrid1.ErrorListRow = new int[0];
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(320, 72);
            this.dataGrid1.MaxRowsAllowed = -1;
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.NotDeletableValueMax = 0;
            this.dataGrid1.NotDeletableValueMin = 0;
            this.dataGrid1.RowHeaderColNr = -1;
            this.dataGrid1.Size = new System.Drawing.Size(368, 152);
            this.dataGrid1.TabIndex = 1;
            this.dataGrid1.ShowContextMenu += new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar.ShowContextMenuEvent(this.dataGrid1_ShowContextMenu);
            // 
            // pictureBoxLtb
            // 
            this.pictureBoxLtb.Location = new System.Drawing.Point(390, 8);
            this.pictureBoxLtb.Name = "pictureBoxLtb";
            this.pictureBoxLtb.Size = new System.Drawing.Size(232, 184);
            this.pictureBoxLtb.TabIndex = 3;
            this.pictureBoxLtb.TabStop = false;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemScaled,
            this.menuItemSeparator,
            this.menuItemDeleteLine,
            this.menuItemDeleteList,
            this.menuItemSeparator2,
            this.menuItemNew,
            this.menuItemSeparator3,
            this.menuItemSave,
            this.menuItemLoad,
            this.menuItemSeparator4,
            this.menuItemGetValue});
            // 
            // menuItemScaled
            // 
            this.menuItemScaled.Index = 0;
            this.menuItemScaled.Text = "Skaliert";
            this.menuItemScaled.Visible = false;
            // 
            // menuItemSeparator
            // 
            this.menuItemSeparator.Index = 1;
            this.menuItemSeparator.Text = "-";
            this.menuItemSeparator.Visible = false;
            // 
            // menuItemDeleteLine
            // 
            this.menuItemDeleteLine.Index = 2;
            this.menuItemDeleteLine.Text = "Zeile Löschen";
            this.menuItemDeleteLine.Click += new System.EventHandler(this.menuItemDeleteLine_Click);
            // 
            // menuItemDeleteList
            // 
            this.menuItemDeleteList.Index = 3;
            this.menuItemDeleteList.Text = "Tabelle Löschen";
            this.menuItemDeleteList.Visible = false;
            // 
            // menuItemSeparator2
            // 
            this.menuItemSeparator2.Index = 4;
            this.menuItemSeparator2.Text = "-";
            this.menuItemSeparator2.Visible = false;
            // 
            // menuItemNew
            // 
            this.menuItemNew.Index = 5;
            this.menuItemNew.Text = "Neu";
            this.menuItemNew.Visible = false;
            // 
            // menuItemSeparator3
            // 
            this.menuItemSeparator3.Index = 6;
            this.menuItemSeparator3.Text = "-";
            this.menuItemSeparator3.Visible = false;
            // 
            // menuItemSave
            // 
            this.menuItemSave.Index = 7;
            this.menuItemSave.Text = "Tabelle Speichern";
            this.menuItemSave.Visible = false;
            // 
            // menuItemLoad
            // 
            this.menuItemLoad.Index = 8;
            this.menuItemLoad.Text = "Tabelle Laden";
            this.menuItemLoad.Visible = false;
            // 
            // menuItemSeparator4
            // 
            this.menuItemSeparator4.Index = 9;
            this.menuItemSeparator4.Text = "-";
            this.menuItemSeparator4.Visible = false;
            // 
            // menuItemGetValue
            // 
            this.menuItemGetValue.Enabled = false;
            this.menuItemGetValue.Index = 10;
            this.menuItemGetValue.Text = "Wert übernehmen";
            this.menuItemGetValue.Visible = false;
            // 
            // labelInfo
            // 
            this.labelInfo.Location = new System.Drawing.Point(16, 16);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(672, 48);
            this.labelInfo.TabIndex = 9;
            this.labelInfo.Text = "label1";
            // 
            // buttonImport
            // 
            this.buttonImport.Location = new System.Drawing.Point(64, 88);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(200, 24);
            this.buttonImport.TabIndex = 10;
            this.buttonImport.Text = "button1";
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // lblNoteInfo
            // 
            this.lblNoteInfo.Location = new System.Drawing.Point(16, 136);
            this.lblNoteInfo.Name = "lblNoteInfo";
            this.lblNoteInfo.Size = new System.Drawing.Size(296, 88);
            this.lblNoteInfo.TabIndex = 12;
            this.lblNoteInfo.Text = "label1";
            // 
            // LinAssiPercentTable
            // 
            this.Name = "LinAssiPercentTable";
            this.Size = new System.Drawing.Size(696, 504);
            this.Resize += new System.EventHandler(this.LinearizationAssistentTankTablePage2_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs the setup in a fixed order: device flags and function set, manager contents, units
        /// and formats, table columns, column styles, and then ShowTable. Each later step reads
        /// what the earlier ones set. It returns true in all cases.
        /// </summary>
        protected override bool initPage()
        {
            minimumSize = new System.Drawing.Size(730, 504);

            _isFmcw = DtmLibrary.P3Functions.IsFmcw(arg.Context.DeviceTypeId);
            _isFlexP3 = DtmLibrary.P3Functions.IsFlex(arg.Context.DeviceTypeId);
            _isBar80 = DtmLibrary.P3Functions.IsBar80(arg.Context.DeviceTypeId);
            func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // Menu texts come from dictionary keys, which replaces the designer's placeholder
            // texts.
            menuItemDeleteLine.Text = arg.Dictionary.Text("userA_sId_2");
            menuItemDeleteList.Text = arg.Dictionary.Text("userA_sId_7");
            menuItemNew.Text = arg.Dictionary.Text("112");
            menuItemSave.Text = arg.Dictionary.Text("5332");
            menuItemLoad.Text = arg.Dictionary.Text("5331");
            menuItemScaled.Text = arg.Dictionary.Text("10");
            menuItemGetValue.Text = arg.Dictionary.Text("userB_sId_130322_150337");
            #region !Fmcw
            // The table manager is filled from the device only for these device types; other
            // devices get it in its default state, as the part after this block uses ltm.
            if (_isFmcw || _isFlexP3)
            {
                #region Init
                this.ltm = new LinTabManager();

                // These are passed by ref, so the normalization call can replace them. If it
                // leaves them untouched, the manager gets the starting values 0 and 100.
                double dAdjDist0 = 0;
                double dAdjDist100 = 100;
                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables vars = arg.Variables;

                linearizationMode = vars.GetVariable("LinAssistentMode").ValueInt;

                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.NormalizePhysAdjTo100Percent(
                    vars.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                    vars.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                    vars.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl,
                    vars.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl,
                    ref dAdjDist0, ref dAdjDist100);

                ltm.AdjDist0 = (float)dAdjDist0;
                ltm.AdjDist100 = (float)dAdjDist100;
                // Scale bounds, unit and format are read through parameter names from func,
                // because those names depend on the device.
                ltm.Scale0 = (float)vars.GetVariable(func.GetParNameMinScale(arg)).ValueDbl;
                ltm.Scale100 = (float)vars.GetVariable(func.GetParNameMaxScale(arg)).ValueDbl;
                ltm.SocketH = (float)vars.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                ltm.VesselH = (float)vars.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
                ltm.ScalingUnit = vars.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
                ltm.ScalingFormat = vars.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;


                // Points are read pairwise by index, so LinTab Y must have at least as many
                // entries as X. After a point with X at or above 100 is added, the loop stops, so
                // for X = 0, 40, 100, 0, 0 only the first three points are loaded.
                InstanceVariableArray xvars = (InstanceVariableArray)vars.GetVariable("LinTabX");
                InstanceVariableArray yvars = (InstanceVariableArray)vars.GetVariable("LinTabY");

                for (int i = 0; i < xvars.Variables.Count; i++)
                {
                    float fPercent = (float)xvars.Variables[i].ValueDbl;
                    float fLinPercent = (float)yvars.Variables[i].ValueDbl;
                    ltm.InitPercentTablePoint(fPercent, fLinPercent, i);
                    if (fPercent >= 100)    // avoid too large tank tables
                        break;
                }
                #endregion
            }
            else
            {
                // Other device types start from an empty manager and are never loaded or saved
                // here, but the block below still needs ltm.
                this.ltm = new LinTabManager();
            }
            #endregion
            #region All
            {
                // Unit codes read from the device variables are turned into unit texts for the
                // column captions.
                DtmLibrary.UnitList ul = new DtmLibrary.UnitList("P3");
                lengthUnit = ul.Unit(arg.Variables.GetVariable(func.GetParNameDeviceUnit()).ValueInt);
                volumeUnit = ul.Unit(arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt);
                // Unit and format are set again here so that managers from the else branch also
                // carry them.
                ltm.ScalingUnit = arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
                ltm.ScalingFormat = arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;
                // The device's decimal count sets the length format, for example 2 gives "0.00".
                lengthFmt = "0." + new string('0', func.FormatInfoDeviceUnit(arg));

                // For all device types, vessel and socket heights are replaced by values from the
                // adjustment distances, overriding any read earlier. With AdjDist0 = 10 and
                // AdjDist100 = 2, VesselH becomes 8 and SocketH 2. CalculateToScaledTank then
                // derives the scaled table from the percent table.
                ltm.VesselH = ltm.AdjDist0 - ltm.AdjDist100;
                ltm.SocketH = ltm.AdjDist100;
                ltm.CalculateToScaledTank();

                labelInfo.Text = arg.Dictionary.Text("userB_sId_130321_111407");
                buttonImport.Text = arg.Dictionary.Text("userB_sId_130321_113313");
                lblNoteInfo.Text = arg.Dictionary.Text("userB_sId_130321_113529");
                volumeFmt = "0." + new string('0', arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt);
            }
            #endregion
            //------------------------Create table----------------------------------------
            DataTable dtDataTable = new DataTable("LinTank");
            #region Create columns
            // The Id column stores the point's index in the manager's PercentTable. A row whose Id
            // is null is a line the user has just typed in the grid.
            dtDataTable.Columns.Add("X", typeof(double));
            dtDataTable.Columns.Add("Y", typeof(double));
            dtDataTable.Columns.Add("Distance", typeof(double));
            dtDataTable.Columns.Add("FillHeight", typeof(double));
            dtDataTable.Columns.Add("AdjPercent", typeof(double));
            dtDataTable.Columns.Add("AdjLinPercent", typeof(double));
            dtDataTable.Columns.Add("Scaled", typeof(double));
            dtDataTable.Columns.Add("Id", typeof(int));

            dtDataTable.Columns["X"].Caption = arg.Dictionary.Text("78") + " [" + lengthUnit + "]";
            dtDataTable.Columns["Y"].Caption = arg.Dictionary.Text("2610") + " [" + volumeUnit + "]";
            dtDataTable.Columns["Distance"].Caption = arg.Dictionary.Text("8") + " [" + lengthUnit + "]";
            dtDataTable.Columns["FillHeight"].Caption = arg.Dictionary.Text("2003") + " [" + lengthUnit + "]";
            dtDataTable.Columns["AdjPercent"].Caption = arg.Dictionary.Text("9") + " [%]";
            dtDataTable.Columns["AdjLinPercent"].Caption = arg.Dictionary.Text("11") + " [%]";
            dtDataTable.Columns["Scaled"].Caption = arg.Dictionary.Text("10") + " [" + volumeUnit + "]";
            dtDataTable.Columns["Id"].Caption = "ID";

            // Nulls are allowed so a new grid line can be committed before all its cells, and its
            // Id, are filled.
            dtDataTable.Columns["X"].AllowDBNull = true;
            dtDataTable.Columns["Y"].AllowDBNull = true;
            dtDataTable.Columns["Distance"].AllowDBNull = true;
            dtDataTable.Columns["FillHeight"].AllowDBNull = true;
            dtDataTable.Columns["AdjPercent"].AllowDBNull = true;
            dtDataTable.Columns["AdjLinPercent"].AllowDBNull = true;
            dtDataTable.Columns["Scaled"].AllowDBNull = true;
            dtDataTable.Columns["Id"].AllowDBNull = true;

            // The grid shows the table's default view, so rows appear with the largest X first,
            // while Ids still follow the manager's order.
            dtDataTable.DefaultView.Sort = "X DESC";
            // The handlers are attached before ShowTable adds rows; ShowTable sets bNoRefresh so
            // its own adds do not re-enter RowChanged.
            dtDataTable.RowChanged +=
                new DataRowChangeEventHandler(dtDataTable_RowChanged);
            dtDataTable.RowDeleting +=
                new DataRowChangeEventHandler(dtDataTable_RowDeleting);
            #endregion
            //-----------------------------------------------------------------
            #region Create dgts
            m_dgts = new DataGridTableStyle();
            // The style only applies if this name equals the DataTable name given above.
            m_dgts.MappingName = "LinTank";
            int nbr_columns = dtDataTable.Columns.Count;

            //------------------------------------------------------------------
            dataGrid1.SelectionBackColor = viewSettings.TableSelectionBackColor;

            // One colour delegate is shared by all columns, and each column is told its index.
            delegateGetColorRowCol d8 = new delegateGetColorRowCol(dataGrid1.MyGetColorRowCol);

            // Seven value columns share the width left after the row header and a 50 px margin,
            // capped at 100. For a 368 px grid with a 38 px header this gives (368-38-50)/7 = 40.
            int width = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 50) / 7;
            if (width > 100)
                width = 100;

            for( int i = 0; i < nbr_columns; i++)
            {
                DataGridColoredTextBoxColumn col8 = new DataGridColoredTextBoxColumn( d8, i );
                col8.MappingName = dtDataTable.Columns[i].ColumnName;
                col8.NullText = "";
                col8.Width = width;
                col8.Alignment = HorizontalAlignment.Right;
                // Only the Id column (index 7) falls through this chain without a format.
                if (i == colVsY)
                    col8.Format = volumeFmt;
                else
                    if (i == colScaled)
                        col8.Format = scaleFmt;
                    else
                        if (i == colVsX || i == colDist || i == colFh)
                            col8.Format = lengthFmt;
                        else
                            if (i == colAbglPc || i == colLinPc)
                                col8.Format = "0.00";
                m_dgts.GridColumnStyles.Add(col8);
            }

            dataGrid1.DataSource = dtDataTable;

            dataGrid1.TableStyles.Add(m_dgts);

            #region ReadOnly
            // Only the two percent columns can be edited; these are the cells RowChanged parses
            // back into the manager.
            m_dgts.GridColumnStyles[colVsX].ReadOnly = true;
            m_dgts.GridColumnStyles[colVsY].ReadOnly = true;
            m_dgts.GridColumnStyles[colDist].ReadOnly = true;
            m_dgts.GridColumnStyles[colFh].ReadOnly = true;

            m_dgts.GridColumnStyles[colAbglPc].ReadOnly = false;
            m_dgts.GridColumnStyles[colLinPc].ReadOnly = false;
            m_dgts.GridColumnStyles[colScaled].ReadOnly = true;

            m_dgts.GridColumnStyles["Id"].ReadOnly = true;
            #endregion
            #endregion ---Fill Data---

            // ShowTable fills the rows and draws the picture; the first row is then made current.
            this.ShowTable();   // Create datatable and show LtbTable

            dataGrid1.Refresh();

            dataGrid1.CurrentRowIndex = 0;

            return true;
        }

        /// <summary>
        /// Only FMCW and Flex devices have the manager written back. The method always returns
        /// true, so this page never blocks leaving it.
        /// </summary>
        public override bool ValidatePage()
        {
            if (_isFmcw || _isFlexP3)
            {
                func.SaveLinTabManager(arg, ltm);
            }

            return true;
        }

        /// <summary>
        /// Rebuilds every grid row from the manager, so row i always has Id i afterwards. It then
        /// hides all columns except the two percent columns and redraws the picture.
        /// </summary>
        private void ShowTable()
        {
            bool bOldNoRefresh = bNoRefresh;
            bNoRefresh = true;
            // In mode 3, a two-point table whose second scaled point has volume 0 shows only its
            // first row.
            int nbrShowPt = ltm.PercentTable.Pts.Count;

            if (nbrShowPt == 2 && linearizationMode == 3)
            {
                if (ltm.ScaledTable.Pts[1].Y == 0)
                    nbrShowPt = 1;
            }

            DataTable dtDataTable = dataGrid1.DataTableSource;
            // Clear also drops any uncommitted line the user was typing, which is how the 33-point
            // limit discards a rejected line.
            dtDataTable.Clear();

            for (int i = 0; i < nbrShowPt; i++)
            {
                DataRow row = dtDataTable.NewRow();
                // ScaledTable is read with the same index, so it must hold at least as many points
                // as PercentTable.
                row[colVsX] = ltm.ScaledTable.Pts[i].X;
                row[colVsY] = ltm.ScaledTable.Pts[i].Y;
                float x = ltm.PercentTable.Pts[i].X;
                row[colDist] = ltm.GetDisplayedDistance(x);
                row[colFh] = ltm.GetDisplayedHeight(x);
                row[colAbglPc] = ltm.GetDisplayedPercent(x);
                row[colLinPc] = ltm.GetDisplayedLinPercent(x);
                row[colScaled] = ltm.GetDisplayedScaled(x);

                row["Id"] = i;

                dtDataTable.Rows.Add(row);
            }

            // A width of 0 hides the Id, distance, height, scaled-table and scaled columns; they
            // still hold values that the handlers read.
            m_dgts.GridColumnStyles["Id"].Width = 0;
            m_dgts.GridColumnStyles[colDist].Width = 0;
            m_dgts.GridColumnStyles[colFh].Width = 0;
            m_dgts.GridColumnStyles[colVsX].Width = 0;
            m_dgts.GridColumnStyles[colVsY].Width = 0;
            m_dgts.GridColumnStyles[colScaled].Width = 0;
            dataGrid1.ResizeColumns();

            ShowPicture();
            if (!bOldNoRefresh)
                bNoRefresh = false;
        }

        /// <summary>
        /// Reacts to committed grid edits when bNoRefresh is false. It parses both percent cells,
        /// adds a point for a new line or updates the point at the row's Id, and then always
        /// recomputes the scaled table and rebuilds the rows with ShowTable.
        /// </summary>
        void dtDataTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("dtDataTable_RowChanged " + bNoRefresh.ToString());
            if (!bNoRefresh)
            {
                float fPercent, fLinPercent;

                DataRow row = e.Row;
                DataTable dtDataTable = sender as DataTable;

                // Resulting Zahlenformat of Textboxes: "2.3" (DBL:en-US)
                fPercent = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.FloatParse(row[colAbglPc].ToString()));
                fLinPercent = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.FloatParse(row[colLinPc].ToString()));

                int id = 0;
                bool bRedefineTable = false;

                // A new line is refused once the table holds 33 points. The rebuild by ShowTable
                // removes the typed line from the grid.
                if (row["Id"] == DBNull.Value)  // Add a line
                {
                    if (ltm.PercentTable.Pts.Count >= 33)
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userA_sId_5", "33"));
                        ShowTable();
                        return;
                    }
                    // The result of Add decides whether the rows are rewritten; an unchanged table
                    // still goes through the recompute and rebuild at the end.
                    bool b = ltm.PercentTable.Add(new LinTable.LinPoint(fPercent, fLinPercent));
                    bRedefineTable |= b;
                }
                else    // Change a Line
                {
                    // The Id indexes the PercentTable as it was at the last rebuild, which the Id
                    // renumbering in RowDeleting keeps in step.
                    id = (int)row["Id"];    // Index
                    if (ltm.PercentTable.Pts[id].Y != fLinPercent)
                    {
                        ltm.PercentTable.Pts[id].Y = fLinPercent;
                        bRedefineTable = true;
                    }
                    if (ltm.PercentTable.Pts[id].X != fPercent)
                    {
                        ltm.PercentTable.Pts[id].X = fPercent;
                        bRedefineTable = true;
                    }
                }

                // Row writes below would raise RowChanged again, so bNoRefresh is held true during
                // them. The current row is looked up in ScaledTable by its percent value and, on
                // an exact match, its derived cells and Id are rewritten. Every row is then looked
                // up by its X cell in the same way.
                if (bRedefineTable)
                {   // Update values with correct table ----
                    bool bSaved = bNoRefresh;
                    bNoRefresh = true;  // Avoidance of reentrance
                    id = 0;
                    LinTable.Matching bMatched = ltm.ScaledTable.FindXPt(fPercent, out id);
                    if (bMatched == LinTable.Matching.exactMatch)    // then current row
                    {
                        float thisX = ltm.PercentTable.Pts[id].X;
                        row[colDist] = ltm.GetDisplayedDistance(thisX);
                        row[colFh] = ltm.GetDisplayedHeight(thisX);
                        row[colAbglPc] = ltm.GetDisplayedPercent(thisX);
                        row[colLinPc] = ltm.GetDisplayedLinPercent(thisX);
                        row[colScaled] = ltm.GetDisplayedScaled(thisX);
                        ltm.ScaledTable.FindXPt(fPercent, out id);
                        row["Id"] = id;
                    }

                    foreach (DataRow r in dtDataTable.Rows)
                    {
                        id = 0;
                        fPercent = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.FloatParse(r[colVsX].ToString()));
                        bMatched = ltm.ScaledTable.FindXPt(fPercent, out id);
                        if (bMatched == LinTable.Matching.exactMatch)
                        {
                            float thisX = ltm.PercentTable.Pts[id].X;
                            r[colDist] = ltm.GetDisplayedDistance(thisX);
                            r[colFh] = ltm.GetDisplayedHeight(thisX);
                            r[colAbglPc] = ltm.GetDisplayedPercent(thisX);
                            r[colLinPc] = ltm.GetDisplayedLinPercent(thisX);
                            r[colScaled] = ltm.GetDisplayedScaled(thisX);
                            ltm.ScaledTable.FindXPt(fPercent, out id);
                            r["Id"] = id;
                        }
                    }
                    if (!bSaved)
                        bNoRefresh = false;
                }
                // Runs after both the add and the change path, so the grid is rebuilt from the
                // manager in any case, replacing the per-row values written above.
                ltm.CalculateToScaledTank();
                ShowTable();
            }
        }

        /// <summary>
        /// Not gated by bNoRefresh. The row's X cell is looked up in ScaledTable, and only an exact
        /// match removes a point; in all cases the picture is redrawn.
        /// </summary>
        void dtDataTable_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            int id = 0;
            DataRow row = e.Row;

            float fMatchHeight = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.FloatParse(row[colVsX].ToString());
            LinTable.Matching bMatched = ltm.ScaledTable.FindXPt(fMatchHeight, out id);

            if (bMatched == LinTable.Matching.exactMatch)
            {
                // When the vessel height drops below the 100 % height after the delete, the
                // heights are set again from MaxDistance, the 0 % height and VesselH.
                ltm.DeleteTablePoint(id);
                // Fälschlich gelöschte Werte korrigieren
                if (ltm.VesselH - ltm.Adj100Height < 0)
                    ltm.ChangeHeight(ltm.MaxDistance, ltm.Adj0Height, ltm.VesselH);
                // The rows after the deleted point move up one place in the table.
                bool bSaved = bNoRefresh;
                // Writing Ids raises RowChanged, which would otherwise rebuild the table from
                // inside this delete.
                bNoRefresh = true;
                // The deleting row, rows already deleted (whose fields cannot be read) and new
                // rows without an Id are skipped. Deleting Id 2 from Ids 0 to 4 turns 3 into 2 and
                // 4 into 3.
                foreach (DataRow r in (sender as DataTable).Rows)
                    if (r != row && r.RowState != DataRowState.Deleted && r["Id"] != DBNull.Value && (int)r["Id"] > id)
                        r["Id"] = (int)r["Id"] - 1;
                bNoRefresh = bSaved;
            }
            ShowPicture();
        }

        /// <summary>
        /// Copies the percent points into arrays and asks the graph helper for a bitmap the size of
        /// the picture box. The adjustment marks are given as a percent of vessel height, measured
        /// from MaxDistance. With MaxDistance 10, AdjDist0 10, AdjDist100 2 and VesselH 8, the
        /// marks are 0 and 100. A VesselH of 0 does not throw here, because float division yields
        /// infinity or NaN.
        /// </summary>
        private void ShowPicture()
        {
            int miniLbtActual = ltm.PercentTable.Pts.Count;
            double[] lbtTableXmini = new double[miniLbtActual];
            double[] lbtTableYmini = new double[miniLbtActual];

            for (int i = 0; i < miniLbtActual; i++)
            {
                lbtTableXmini[i] = ltm.PercentTable.Pts[i].X;
                lbtTableYmini[i] = ltm.PercentTable.Pts[i].Y;
            }

            try
            {
                float adj0 = (ltm.MaxDistance - ltm.AdjDist0) / (ltm.VesselH) * 100.0f;
                float adj100 = (ltm.MaxDistance - ltm.AdjDist100) / (ltm.VesselH) * 100.0f;
                string unit = "Lin %";
                string station = "%";
                pictureBoxLtb.Image = Util.LintabGraphFlex80.GetBitmap(lbtTableXmini, lbtTableYmini,
                    pictureBoxLtb.Width, pictureBoxLtb.Height, Color.White, false, adj0, adj100, station, unit);
            }
            catch (Exception)
            {
                // Any failure while drawing leaves the picture box empty instead of ending the
                // page.
                pictureBoxLtb.Image = null;
            }
        }

        /// <summary>
        /// Calls the overload with false, so the grid is also redrawn afterwards.
        /// </summary>
        protected void RefreshData()
        {
            RefreshData(false);
        }

        #region Buttons

        /// <summary>
        /// Needs a client that allows private dialogs and otherwise only shows a message. It reads
        /// a text file of value pairs, builds a new manager from them with the current adjustment
        /// and vessel settings, swaps it in and rebuilds the grid.
        /// </summary>
        private void buttonImport_Click(object sender, EventArgs e)
        {
            bool isFdtClient = arg.Context.PrivateDialogEnabled;

            if (!isFdtClient)
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                return;
            }

            OpenFileDialog fd = new OpenFileDialog();
            fd.CheckPathExists = true;
            fd.ValidateNames = true;
            fd.Filter = "Table (*.txt) | *.txt";
            fd.AddExtension = true;
            fd.DefaultExt = ".txt";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    FileInfo fi = new FileInfo(fd.FileName);

                    FileStream aFStream = fi.OpenRead();
                    StreamReader sr = new StreamReader(aFStream);

                    #region Read file
                    int columncount = 0;
                    // Room for 34 pairs. A 35th data line raises an index exception, which the
                    // outer catch reports with message 3341.
                    double[] xVal = new double[34];
                    double[] yVal = new double[34];

                    #region Store file
                    string line = sr.ReadLine();
                    string[] cells;
                    while (line != null)
                    {
                        // Semicolons and tabs become spaces, runs of spaces collapse to one and
                        // the ends are trimmed, so "10;\t20" becomes "10 20". Blank lines are
                        // ignored.
                        line = line.Replace(";", " ");
                        line = line.Replace("\t", " ");

                        string newL = line.Replace("  ", " ");
                        while (newL != line)
                        {
                            line = newL;
                            newL = line.Replace("  ", " ");
                        }
                        line = newL.Trim();
                        if (line != "")
                        {
                            if (line.StartsWith("*"))
                            {
                                // The next line must be read before continue, otherwise the loop
                                // would stay on the same comment line.
                                line = sr.ReadLine();
                                continue;
                            }
                            cells = line.Split(' ');
                            // A line that does not hold exactly two values ends the import, and the
                            // current table stays as it was.
                            if (cells.Length != 2)
                            {
                                arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("3337"));
                                sr.Close();
                                return;
                            }
                            xVal[columncount] = DtmMethodsBase.DoubleParse(cells[0]);
                            yVal[columncount] = DtmMethodsBase.DoubleParse(cells[1]);
                            columncount++;
                        }

                        line = sr.ReadLine(); // neue Zeile wird gelesen
                    }
                    #endregion

                    sr.Close();

                    // -----------------------------------------------------
                    #region Create table from File
                    LinTabManager ltm3 = new LinTabManager();
                    // Only the points read from the file are walked; reading stops at the first
                    // point at or above 100 %.
                    for (int i = 0; i < columncount; i++)
                    {
                        float x = (float)xVal[i];
                        float y = (float)yVal[i];
                        ltm3.InitPercentTablePoint(x, y, i);
                        if (x >= 100) // interrupt by 100% point
                            break;
                    }
                    ltm3.AdjDist0 = ltm.AdjDist0;
                    ltm3.AdjDist100 = ltm.AdjDist100;
                    // Scale0 is set to 0 rather than copied; all other settings come from the
                    // current manager.
                    ltm3.Scale0 = 0;
                    ltm3.Scale100 = ltm.Scale100;
                    ltm3.ScalingFormat = ltm.ScalingFormat;
                    ltm3.ScalingUnit = ltm.ScalingUnit;
                    ltm3.SocketH = ltm.SocketH;
                    ltm3.VesselH = ltm.VesselH;

                    ltm3.CalculateToScaledTank();

                    // Swapped in only after the new table is fully computed, so ShowTable reads a
                    // complete manager.
                    ltm = ltm3;

                    ShowTable();
                    // The rows ShowTable has just built are compared against the new ScaledTable,
                    // and the grid is redrawn.
                    RefreshData();
                    #endregion
                    #endregion
                }
                catch
                {
                    arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("3341"));
                }
            }
        }
        #endregion

        #region Events
        private void LinearizationAssistentTankTablePage2_Resize(object sender, EventArgs e)
        {
            // The grid stretches to the bottom of the edit panel, leaving a 12 px margin.
            dataGrid1.Height = panelEdit.Height - dataGrid1.Top - 12;
        }

        private void dataGrid1_Click(object sender, EventArgs e)
        {
            // Makes the current row follow the row of the current cell, and does nothing when they
            // already match.
            int row1 = dataGrid1.CurrentRowIndex;
            int row2 = dataGrid1.CurrentCell.RowNumber;
            if (row1 == row2)
                return;
            dataGrid1.CurrentRowIndex = row2;
        }

        private void menuItemDeleteLine_Click(object sender, EventArgs e)
        {
            // The grid deletes its current line, which reaches the page through the table's
            // RowDeleting event.
            dataGrid1.DeleteCurrentLine();
        }

        private void dataGrid1_ShowContextMenu(object sender, Point pCurrentPosition)
        {
            // The grid reports where it was clicked, and the menu opens at that point relative to
            // the grid.
            contextMenu1.Show(dataGrid1, pCurrentPosition);
        }
        #endregion

        /// <summary>
        /// Walks the rows when bNoRefresh is false and pushes changed X or Y cells into the
        /// ScaledTable point at the row's Id. For each changed row it rewrites the derived cells
        /// from the PercentTable point, with bNoRefresh held true so RowChanged stays quiet. Rows
        /// with a null cell make the casts throw; any exception is caught and stops the walk
        /// without a message.
        /// </summary>
        protected void RefreshData(bool bCalledFromEvent)
        {
            System.Diagnostics.Debug.WriteLine("RefreshData " + bNoRefresh.ToString());
            if (!bNoRefresh)
            {
                try
                {
                    bool bMod = false;
                    DataTable dtDataTable = dataGrid1.DataTableSource;
                    foreach (DataRow dr in dtDataTable.Rows)
                    {
                        float fVsHeight = (float)(double)dr["X"];
                        float fVsVolume = (float)(double)dr["Y"];
                        int iId = (int)dr["Id"];

                        // Scaled values
                        if (ltm.ScaledTable.Pts[iId].Y != fVsVolume)
                        {
                            ltm.ChangeScaledTablePointVolume(fVsVolume, iId);
                            bMod = true;
                        }
                        if (ltm.ScaledTable.Pts[iId].X != fVsHeight)
                        {
                            ltm.ChangeScaledTablePointHeight(fVsHeight, iId);
                            bMod = true;
                        }

                        if (bMod)
                        {
                            // Percent values
                            bMod = false;
                            bool bSaved = bNoRefresh;
                            bNoRefresh = true;  // Avoidance of reentrance
                            float thisX = ltm.PercentTable.Pts[iId].X;
                            dr[colDist] = ltm.GetDisplayedDistance(thisX);
                            dr[colFh] = ltm.GetDisplayedHeight(thisX);
                            dr[colAbglPc] = ltm.GetDisplayedPercent(thisX);
                            dr[colLinPc] = ltm.GetDisplayedLinPercent(thisX);
                            dr[colScaled] = ltm.GetDisplayedScaled(thisX);
                            if (!bSaved)
                                bNoRefresh = false;
                        }
                    }

                    // Callers that came from a grid event pass true and skip the redraw.
                    if (!bCalledFromEvent)
                        dataGrid1.Refresh();
                }
                catch (Exception ex1)
                {
                    String s = ex1.Message;
                }
            }
        }
        #endregion
    }
}
