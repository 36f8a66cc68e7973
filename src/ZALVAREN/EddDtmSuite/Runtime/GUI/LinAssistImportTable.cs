/*
 * Provides a wizard page where the user views, edits and imports a linearization table of
 * percentage point pairs, shown both as a grid and as a curve image. ltm holds the points:
 * initPage reads them from arg, builds a three-column DataTable bound to dataGrid1, and ShowTable
 * copies ltm into the rows and redraws the picture. Grid edits and deletions flow back into ltm
 * through the DataTable events. The two import buttons replace ltm's points from a text file or
 * from block importMstNo, and ValidatePage writes ltm back to arg. bNoRefresh stops the row events
 * from reacting to rows that ShowTable itself writes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime;

using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// ltm is the source of the points; the grid rows are only a view that ShowTable rebuilds or
    /// refreshes from it after every change.
    /// </summary>
    public class LinAssistImportTable : AssistentPageBase
    {
        #region old [FDT0200 lintabselector] stuff...

        /// <summary>
        /// Column style set for the "LinTank" table, built in initPage and attached to dataGrid1.
        /// </summary>
        private DataGridTableStyle m_dgts;
        
        /// <summary>
        /// Grid column indices for the X value (AdjPercent) and the Y value (AdjLinPercent); they
        /// must match the order of Columns.Add in initPage.
        /// </summary>
        private int colAbglPc = 0;
        private int colLinPc = 1;

        #endregion old [FDT0200 lintabselector] stuff...

        /// <summary>
        /// Point limit: typing a new row is refused once ltm already holds 34 points, and the file
        /// import arrays have this length, so a file with a 35th data line fails inside the try and
        /// ends in the error message.
        /// </summary>
        private const int c_MaxLinPoints = 34;

        /// <summary>
        /// Point store; LastValidPoint + 1 is the number of points used by the grid, the picture
        /// and the row limit.
        /// </summary>
        private LintabManagerPlicsLightPercentTable ltm;

        /// <summary>
        /// True while ShowTable writes rows, so dtDataTable_RowChanged ignores those programmatic
        /// changes instead of feeding them back into ltm.
        /// </summary>
        private bool bNoRefresh;

        /// <summary>
        /// Block to import from; it stays 1 unless this page belongs to block 1, in which case
        /// initPage sets it to 2.
        /// </summary>
        private int importMstNo = 1;

        private DataGridWithVertScrollBar dataGrid1;
        private System.Windows.Forms.PictureBox pictureBoxLtb;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItemScaled;
        private System.Windows.Forms.MenuItem menuItemSeparator;
        private System.Windows.Forms.MenuItem menuItemDeleteLine;
        private System.Windows.Forms.MenuItem menuItemDeleteList;
        private System.Windows.Forms.MenuItem menuItemSeparator2;
        private System.Windows.Forms.MenuItem menuItemNew;
        private System.Windows.Forms.MenuItem menuItemSeparator3;
        private System.Windows.Forms.MenuItem menuItemSave;
        private System.Windows.Forms.MenuItem menuItemLoad;
        private System.Windows.Forms.MenuItem menuItemSeparator4;
        private System.Windows.Forms.MenuItem menuItemGetValue;
        private Label labelInfo;
        private Button buttonImport;
        private Label lblNoteInfo;
        private Label lblImportMst;
        private Button btnImportMst;

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Only builds the controls; data and texts are set later in initPage.
        /// </summary>
        public LinAssistImportTable()
        {
            //
            // Erforderlich für die Unterstützung des Windows Form-Designers
            //
            InitializeComponent();

        }

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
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

        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGrid1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar();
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
            this.btnImportMst = new System.Windows.Forms.Button();
            this.lblImportMst = new System.Windows.Forms.Label();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLtb)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureBoxLtb);
            this.panelPicture.Size = new System.Drawing.Size(696, 200);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.pictureBoxLtb, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.lblImportMst);
            this.panelEdit.Controls.Add(this.btnImportMst);
            this.panelEdit.Controls.Add(this.lblNoteInfo);
            this.panelEdit.Controls.Add(this.buttonImport);
            this.panelEdit.Controls.Add(this.labelInfo);
            this.panelEdit.Controls.Add(this.dataGrid1);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Size = new System.Drawing.Size(696, 320);
            // 
            // panelHeader
            // 
            this.panelHeader.Size = new System.Drawing.Size(696, 32);
            // 
            // vvoProgressBar1
            // 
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
            this.dataGrid1.NotDeletableValueMax = ((double)(0));
            this.dataGrid1.NotDeletableValueMin = ((double)(0));
            this.dataGrid1.RowHeaderColNr = -1;
            this.dataGrid1.Size = new System.Drawing.Size(368, 233);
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
            this.labelInfo.Text = "klicken sie auf die schaltfläche...";
            // 
            // buttonImport
            // 
            this.buttonImport.Location = new System.Drawing.Point(64, 72);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(200, 24);
            this.buttonImport.TabIndex = 10;
            this.buttonImport.Text = "tabelle importieren";
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // lblNoteInfo
            // 
            this.lblNoteInfo.Location = new System.Drawing.Point(16, 255);
            this.lblNoteInfo.Name = "lblNoteInfo";
            this.lblNoteInfo.Size = new System.Drawing.Size(296, 50);
            this.lblNoteInfo.TabIndex = 12;
            this.lblNoteInfo.Text = "label1";
            // 
            // btnImportMst
            // 
            this.btnImportMst.Location = new System.Drawing.Point(64, 197);
            this.btnImportMst.Name = "btnImportMst";
            this.btnImportMst.Size = new System.Drawing.Size(200, 24);
            this.btnImportMst.TabIndex = 13;
            this.btnImportMst.Text = "aus messstelle x importieren";
            this.btnImportMst.Click += new System.EventHandler(this.btnImportMst_Click);
            // 
            // lblImportMst
            // 
            this.lblImportMst.Location = new System.Drawing.Point(14, 137);
            this.lblImportMst.Name = "lblImportMst";
            this.lblImportMst.Size = new System.Drawing.Size(300, 57);
            this.lblImportMst.TabIndex = 14;
            this.lblImportMst.Text = "wenn sie die linearisierung...";
            // 
            // LinAssistImportTable
            // 
            this.Name = "LinAssistImportTable";
            this.Size = new System.Drawing.Size(696, 552);
            this.Resize += new System.EventHandler(this.LinearizationAssistentTankTablePage2_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLtb)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Sets the localized texts, loads ltm, configures the import-from-block controls and
        /// builds the bound table; ltm must be filled before ShowTable runs at the end.
        /// </summary>
        protected override bool initPage()
        {
            minimumSize = new System.Drawing.Size(730, 504);

            menuItemDeleteLine.Text = arg.Dictionary.Text("alpha_sId_2");
            menuItemDeleteList.Text = arg.Dictionary.Text("alpha_sId_7");
            menuItemNew.Text = arg.Dictionary.Text("112");
            menuItemSave.Text = arg.Dictionary.Text("5332");
            menuItemLoad.Text = arg.Dictionary.Text("5331");
            menuItemScaled.Text = arg.Dictionary.Text("10");
            menuItemGetValue.Text = arg.Dictionary.Text("bravo_sId_130322_150337");

            // The manager is created and filled here, so every later handler works on these
            // points.
            ltm = new LintabManagerPlicsLightPercentTable();
            ltm.ReadLintabArray(arg);

            labelInfo.Text = arg.Dictionary.Text("bravo_sId_130321_111407");
            buttonImport.Text = arg.Dictionary.Text("bravo_sId_130321_113313");

            DtmMethodsBase funcs = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // The import-from-block controls stay visible only when IsMet8xx is true and
            // CheckForLinearizationCopyMst accepts arg; in every other case they are hidden and
            // the note label moves up into their place.
            if (funcs.IsMet8xx(arg))
            {
                MetV2Functions mv2f = new MetV2Functions();
                if (mv2f.CheckForLinearizationCopyMst(arg))
                {
                    // For example, block 1 imports from block 2, while block 2 or any other block
                    // keeps the default and imports from block 1.
                    if (arg.BlockNo == 1) importMstNo = 2;
                    lblImportMst.Text = arg.Dictionary.Text("charlie_sId_210506_142044", importMstNo.ToString());
                    btnImportMst.Text = arg.Dictionary.Text("charlie_sId_210506_152905", importMstNo.ToString());
                }
                else
                {
                    lblImportMst.Visible = false;
                    btnImportMst.Visible = false;
                    lblNoteInfo.Top = lblImportMst.Top;
                }
            }
            else
            {
                lblImportMst.Visible = false;
                btnImportMst.Visible = false;
                lblNoteInfo.Top = lblImportMst.Top;
            }
            lblNoteInfo.Text = arg.Dictionary.Text("bravo_sId_130321_113529");

            #region old [FDT0200 lintabselector] stuff...

          	System.Data.DataTable dtDataTable;
            dtDataTable = new System.Data.DataTable("LinTank");

            // Column order fixes the indices 0 and 1 used through colAbglPc and colLinPc.
            dtDataTable.Columns.Add("AdjPercent", typeof(double));
            dtDataTable.Columns.Add("AdjLinPercent", typeof(double));

            // Id holds each row's index into ltm; a row still showing DBNull here was typed by the
            // user and not yet added to ltm.
            dtDataTable.Columns.Add("Id", typeof(int));

            dtDataTable.Columns["AdjPercent"].Caption = arg.Dictionary.Text("9") + " [%]";
            dtDataTable.Columns["AdjLinPercent"].Caption = arg.Dictionary.Text("11") + " [%]";

            dtDataTable.Columns["Id"].Caption = "ID";

            dtDataTable.Columns["AdjPercent"].AllowDBNull = true;
            dtDataTable.Columns["AdjLinPercent"].AllowDBNull = true;

            // These handlers carry grid edits and deletions back into ltm.
            dtDataTable.RowChanged += new DataRowChangeEventHandler(dtDataTable_RowChanged);
            dtDataTable.RowDeleting += new DataRowChangeEventHandler(dtDataTable_RowDeleting);

            dataGrid1.Validated += new System.EventHandler(this.dataGrid1_Validated);


            // Define datagridtable appearance
            m_dgts = new DataGridTableStyle();
            m_dgts.MappingName = "LinTank";

            DataGridColoredTextBoxColumn dgcol;
            int colNumber = dtDataTable.Columns.Count;
            dataGrid1.SelectionBackColor = this.viewSettings.TableSelectionBackColor;

            delegateGetColorRowCol d = new delegateGetColorRowCol(dataGrid1.MyGetColorRowCol);

            // Width is the grid width minus row header and a 50-pixel margin, split into seven and
            // capped at 100; with the designer width 368 and a 35-pixel row header this gives (368
            // - 35 - 50) / 7 = 40.
            int colwidth = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 50) / 7;
            if (colwidth > 100) colwidth = 100;
            for (int i = 0; i < colNumber; i++)
            {
                // Each column gets the grid's colour callback and its own column index, so cells
                // can be coloured per row and column.
                dgcol = new DataGridColoredTextBoxColumn(d, i);
                dgcol.MappingName = dtDataTable.Columns[i].ColumnName;
                dgcol.NullText = "";
                dgcol.Width = colwidth;
                dgcol.Alignment = HorizontalAlignment.Right;
                dgcol.Format = "0.000";
                m_dgts.GridColumnStyles.Add(dgcol);
            }

            dataGrid1.DataSource = dtDataTable;
            dataGrid1.TableStyles.Add(m_dgts);
            m_dgts.GridColumnStyles[colAbglPc].ReadOnly = false;
            m_dgts.GridColumnStyles[colLinPc].ReadOnly = false;
            m_dgts.GridColumnStyles["Id"].ReadOnly = true;
            // Zero width hides the Id column while keeping it in the data table for the event
            // handlers.
            m_dgts.GridColumnStyles["Id"].Width = 0;

            // Full rebuild fills the rows from ltm and draws the curve before the first row is
            // selected.
            ShowTable(true);
            dataGrid1.Refresh();
            dataGrid1.CurrentRowIndex = 0;

            ActiveControl = dataGrid1;

            #endregion old [FDT0200 lintabselector] stuff...

            return true;

        }

        /// <summary>
        /// Copies ltm back into the device variables every time the page is left; the page never
        /// refuses, so it always returns true.
        /// </summary>
        public override bool ValidatePage()
        {
            //writing actual values to variable
            ltm.WriteLintabArray(arg, false);

            //we don't check the last externeval value.
            //that's up to the user
            return true;
        }

        /// <summary>
        /// new shows the table, and the picture
        /// </summary>
        /// <param name="rebuild"></param>
        private void ShowTable(bool rebuild)
        {
            // The previous flag is saved and restored only if it was false, so a nested call, for
            // example from dtDataTable_RowChanged, does not clear the guard of an outer call.
            bool norefresh = bNoRefresh;
            bNoRefresh = true;

            // Row count follows ltm: LastValidPoint 3 gives four rows, Id 0 to 3.
            int helpCount = ltm.LastValidPoint + 1;

            DataRow dr;
            DataTable dt = dataGrid1.DataTableSource;

            if (rebuild)
            {
                // Rebuild discards all rows, including a typed row without an Id, and recreates
                // one row per point.
                dt.Clear();
                for (int i = 0; i < helpCount; i++)
                {
                    dr = dt.NewRow();
                    dr[colAbglPc] = ltm.GetXPercent(i);
                    dr[colLinPc] = ltm.GetYPercent(i);
                    dr["Id"] = i;
                    dt.Rows.Add(dr);
                }
            }
            else
            {
                // In-place refresh requires the table to hold at least helpCount rows; it rewrites
                // only cells that are empty or differ from ltm, and fixes Id values that no longer
                // match their position.
                for (int i = 0; i < helpCount; i++)
                {
                    dr = dt.Rows[i];
                    if ((dr[colAbglPc] == DBNull.Value) || (dr[colLinPc] == DBNull.Value) ||
                        ((double)dr[colAbglPc] != ltm.GetXPercent(i)) || ((double)dr[colLinPc] != ltm.GetYPercent(i)))
                    {
                        dr[colAbglPc] = ltm.GetXPercent(i);
                        dr[colLinPc] = ltm.GetYPercent(i);
                    }
                    if ((int)dr["Id"] != i)
                    {
                        dr["Id"] = i;
                    }
                }
            } //end if else

            // Column widths and the curve picture are refreshed after either path.
            dataGrid1.ResizeColumns();
            ShowPicture();

            if (!norefresh) bNoRefresh = false;
        } //end ShowTable

        #region datagrid handler

        // -> dtDataTable_RowChanged
        // this happens if a value is entered in an empty or in a filled column
        private void dtDataTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("dtDataTable_RowChanged " + bNoRefresh.ToString() + e.Row.ItemArray[0].ToString());

            // Only user edits get past this check; rows written by ShowTable are skipped.
            if (!bNoRefresh)
            {
                int crow = dataGrid1.CurrentRowIndex;

                float zval, gval;

                DataRow dr = e.Row;
                DataTable dt = sender as DataTable;
                // Read all the Colum values ad doubles
                zval = DtmMethodsBase.FloatParse(dr[colAbglPc].ToString());
                
                // read current percent and check if to much
                gval = DtmMethodsBase.FloatParse(dr[colLinPc].ToString());

                int thix = 0;
                bool valueChanged = false;

                // new row
                if (dr["Id"] == DBNull.Value)
                {
                    //normally this is not possible (have to hit "new" prior to entering a value)
                    //but it seems like first symptom is called with blank one, so..
                    if (ltm.LastValidPoint >= c_MaxLinPoints - 1)
                    {
                        //limit number of table points to the max number, MaxValue
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("alpha_sId_5", (c_MaxLinPoints - 1).ToString()));
                        ShowTable(true);
                        return;
                    }
                    // After appending, the full rebuild gives the new row its Id.
                    bool adderCool = ltm.AddPercentTablePoint(zval, gval);
                    valueChanged |= adderCool;
                    ShowTable(true);
                }
                else
                {
                    // value transfered into ltm 
                    thix = (int)dr["Id"];
                    // Id selects the point; each coordinate is written only when it differs from
                    // ltm.
                    if (ltm.GetYPercent(thix) != gval)
                    {
                        ltm.SetYPercent(thix, gval);
                        valueChanged = true;
                    }
                    if (ltm.GetXPercent(thix) != zval)
                    {
                        ltm.SetXPercent(thix, zval);
                        valueChanged = true;
                    }

                    // The in-place refresh reads every point back from ltm, so the grid shows what
                    // ltm holds after the setters.
                    ShowTable(false);
                } //end if
            } //end if !bNoRefresh

        } //end dtDataTable_RowChanged

        /// <summary>
        /// user want's to delete row
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void dtDataTable_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            // The cursor row is clamped to the last point index before deletion; for example, row
            // 5 with LastValidPoint 3 becomes 3.
            int crow = dataGrid1.CurrentRowIndex;
            //validate currentrowindex
            crow = crow > ltm.LastValidPoint ? ltm.LastValidPoint : crow;

            //delete the current row in the grid
            dataGrid1.DeleteCurrentLine();

            // The point is removed from ltm by the deleted row's Id, and the full rebuild then
            // renumbers the remaining rows.
            ltm.DeletePoint((int)e.Row["Id"]);

            ShowTable(true);
            dataGrid1.CurrentRowIndex = crow;
        } //end dtDataTable_RowDeleting		

        #endregion datagrid handler

        #region PictureCreating

        private void ShowPicture()
        {
            // Copies the current points into arrays for LintabGraph, one entry per point.
            int noOfPoints = ltm.LastValidPoint + 1;

            double[] xR = new double[noOfPoints];
            double[] yR = new double[noOfPoints];

            for (int i = 0; i < noOfPoints; i++)
            {
                xR[i] = ltm.GetXPercent(i);
                yR[i] = ltm.GetYPercent(i);
            }
            try
            {
                // The bitmap is drawn to the picture box size; any exception leaves the picture
                // box empty instead of stopping the page.
                pictureBoxLtb.Image = LintabGraph.GetBitmap(xR, yR, pictureBoxLtb.Width, pictureBoxLtb.Height, 0, Color.White);
            }
            catch (Exception)
            {
                pictureBoxLtb.Image = null;
            } // end try catch

        } // end ShowPicture    

        #endregion PictureCreating


        private void buttonImport_Click(object sender, EventArgs e)
        {
            // When private dialogs are disabled, only a message is shown and no file dialog opens.
            if (!arg.Context.PrivateDialogEnabled)
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                return;
            }

            OpenFileDialog dlg = new OpenFileDialog();

            dlg.CheckPathExists = true;
            dlg.ValidateNames = true;
            dlg.Filter = "Table (*.txt) | *.txt";
            dlg.AddExtension = true;
            dlg.DefaultExt = ".txt";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    FileInfo fi = new FileInfo(dlg.FileName);
                    FileStream fs = fi.OpenRead();
                    StreamReader sr = new StreamReader(fs);
                    string line;

                    int ptCount = 0;
                    float[] pXs = new float[c_MaxLinPoints];
                    float[] pYs = new float[c_MaxLinPoints];
                    string[] lineInHalf;
                    bool pointsImported = false;

                    line = sr.ReadLine();
                    while (line != null)
                    {
                        // Semicolons and tabs become spaces and runs of spaces collapse until
                        // nothing changes, so "10;\t20" becomes "10  20" and then "10 20", which
                        // splits into two fields.
                        line = line.Replace(";", " ");
                        line = line.Replace("\t", " ");

                        string newline = line.Replace("  ", " ");
                        while (newline != line)
                        {
                            line = newline;
                            newline = line.Replace("  ", " ");
                        }

                        line = newline.Trim();

                        if (line != "")
                        {
                            // Lines starting with an asterisk are skipped.
                            if (line.StartsWith("*"))
                            {
                            }
                            else
                            {
                                lineInHalf = line.Split(' ');
                                // Any data line without exactly two fields stops reading and
                                // clears pointsImported, so ltm keeps its old points even if
                                // earlier lines were valid.
                                if (lineInHalf.Length != 2)
                                {
                                    arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("3337"));
                                    pointsImported = false;
                                    break; // file import finished        
                                }
                                // ptCount indexes arrays of length 34, which bounds how many data
                                // lines the file may hold.
                                pXs[ptCount] = DtmMethodsBase.FloatParse(lineInHalf[0]);
                                pYs[ptCount] = DtmMethodsBase.FloatParse(lineInHalf[1]);
                                ptCount++;
                                pointsImported = true;
                            }
                        }

                        line = sr.ReadLine();
                    }

                    sr.Close();

                    // Only the ptCount points read are passed on; the table is replaced only if the
                    // file ended after at least one valid line.
                    Array.Resize(ref pXs, ptCount);
                    Array.Resize(ref pYs, ptCount);
                    if (pointsImported) ltm.SetPercentTablePoints(pXs, pYs);

                    // The table is rebuilt whether or not points were imported.
                    ShowTable(true);
                }
                catch
                {
                    // Any exception while opening, reading or filling the arrays ends here with a
                    // message; ltm is left unchanged because its points are set only after the
                    // whole file has been read.
                    arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("3341"));
                } //end try Exception
            } //end if
        }

        private void LinearizationAssistentTankTablePage2_Resize(object sender, System.EventArgs e)
        {
            // Keeps the grid's bottom edge 12 pixels above the bottom of panelEdit.
            dataGrid1.Height = panelEdit.Height - dataGrid1.Top - 12;
        }

        private void menuItemDeleteLine_Click(object sender, EventArgs e)
        {
            // Same action as the only context menu item that the designer leaves visible.
            dataGrid1.DeleteCurrentLine();
        }

        private void dataGrid1_ShowContextMenu(object sender, Point pCurrentPosition)
        {
            // Shown at the position reported by the grid; the designer hides every item except
            // "delete line".
            contextMenu1.Show(dataGrid1, pCurrentPosition);

        }

        private void dataGrid1_Validated(object sender, System.EventArgs e)
        {
            // Only writes a debug trace.
            System.Diagnostics.Debug.WriteLine("dataGrid1_Validated");
        }

       
        private void btnImportMst_Click(object sender, EventArgs e)
        {
            // Builds an argument for block importMstNo so the sibling's lintab is read through the
            // same manager. The points are loaded only after the unit check below, so ltm keeps
            // the current curve when the units differ.
            DtmMethodArgument argH = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, importMstNo, arg.ParameterList);

            // The unit selection of both blocks must match; otherwise nothing is copied and a
            // message names the source block.
            int FbUnitSel = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
            int FbUnitSelMstb = arg.Variables.GetVariable("FbUnitSel", "FB", importMstNo).ValueInt;

            if (FbUnitSel == FbUnitSelMstb)
            {
                // Replaces ltm's points with those of block importMstNo; the following lines copy
                // that block's adjustment and scaling values into this block as offline values.
                ltm.ReadLintabArray(argH);
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", importMstNo).ValueDbl);
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", importMstNo).ValueDbl);
                arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", importMstNo).ValueInt);
                arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitSel", "FB", importMstNo).ValueInt);
                arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("FbScalingMin", "FB", importMstNo).ValueDbl);
                arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("FbScalingMax", "FB", importMstNo).ValueDbl);
                arg.Variables.GetVariable("FbScalingUserDefinedUnit", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("FbScalingUserDefinedUnit", "FB", importMstNo).ValueStr);
                arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("FbScalingFormat", "FB", importMstNo).ValueInt);

                // Same refresh sequence as at the end of initPage: rebuild, redraw, select the
                // first row.
                ShowTable(true);
                dataGrid1.Refresh();
                dataGrid1.CurrentRowIndex = 0;
            }
            else
            {
                arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("charlie_sId_210510_154405", importMstNo.ToString()));
            }
        }

    } //end class LinAssistImportTable
}
