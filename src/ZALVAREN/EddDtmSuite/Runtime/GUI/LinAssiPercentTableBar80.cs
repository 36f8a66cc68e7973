/*
 * Lets the user edit a percent-based linearization table in a grid and keeps a LinTabManagerBar in
 * step with it. initPage reads the stored LinTabX/LinTabY pairs into the manager, builds the bound
 * DataTable and its column styles, and fills the rows through ShowTable. Edits raise RowChanged,
 * which writes the percent values back into the manager's PercentTable, recalculates the scaled
 * table and rebuilds the grid. Deletes, text-file import and RefreshData follow the same path, and
 * ValidatePage range-checks the rows before saving the manager. The shared bNoRefresh flag keeps
 * the row events from reacting to rows this class writes itself, and the #define DEBUG line
 * compiles the Debug.WriteLine traces in.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Percent table for linearization 
	/// </summary>
	public class LinAssiPercentTableBar80 : AssistentPageBase
	{
        /// <summary>
        /// Holds the column styles created in initPage, so ShowTable can later hide columns by
        /// setting their width to zero.
        /// </summary>
        private DataGridTableStyle m_dgts = null;
        /// <summary>
        /// Holds the percent and scaled tables shown in the grid. initPage creates it, and a
        /// successful import replaces it with a new instance.
        /// </summary>
        private LinTabManagerBar ltm;
        /// <summary>
        /// While true, RowChanged and RefreshData ignore row changes. Code that writes rows itself
        /// sets it first and then restores the old value.
        /// </summary>
        private Boolean bNoRefresh;
        /// <summary>
        /// Read from LinAssistentMode. The value 3 selects the two-point display case in ShowTable.
        /// </summary>
        private int LinearizationMode;

        /// <summary>
        /// These indexes must match the order of dt.Columns.Add in initPage. The trailing Id column
        /// has no constant and is reached by name.
        /// </summary>
        private const int colVsX = 0;   // columnVesselSpecific X-value 
        private const int colVsY = 1;   // columnVesselSpecific Y-value 
        private const int colDist = 2;  // column Distance (=Level)
        private const int colFh = 3;    // column Filling height
        private const int colAbglPc = 4; // columnpercent value
        private const int colLinPc = 5;  // columnpercent value
        private const int colScaled = 6; // scaled value
        private DataGridWithVertScrollBar dataGrid1;

        /// <summary>
        /// Units and number formats used for the column captions and column styles. initPage fills
        /// them, except scaleFmt, which keeps three decimals.
        /// </summary>
        string lengthUnit = "";
        string lengthFmt = "0.00";
        string scaleFmt = "0.000";
        string volumeUnit = "";
        string volumeFmt = "0.000";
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
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.Label lblNoteInfo;

        /// <summary>
        /// Set in initPage from the context's function namespace. Every lookup of the scale, unit
        /// and format parameter names goes through it.
        /// </summary>
        P3BarFunctions func = null;

		private System.ComponentModel.Container components = null;

		public LinAssiPercentTableBar80()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Release used resources  
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - don't change
		/// the content of this method with the source code editor  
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
            // 
            // labelHeader
            // 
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

		#region Initialisierung

		/// <summary>
		/// Initialize page.
		/// </summary>
		/// <returns></returns>
		protected override bool initPage()
		{
            // The context menu texts are replaced with dictionary texts, so the German designer
            // texts are shown only if a lookup returns them.
            this.minimumSize = new Size(730, 504);

            this.menuItemDeleteLine.Text = arg.Dictionary.Text("devA_sId_2");    //"Zeile löschen";
            menuItemDeleteList.Text = arg.Dictionary.Text("devA_sId_7");    //"Tabelle löschen";
            menuItemNew.Text = arg.Dictionary.Text("112");    //"Neu";
            menuItemSave.Text = arg.Dictionary.Text("5332"); //"Tabelle Speichern";
            menuItemLoad.Text = arg.Dictionary.Text("5331");  //"Tabelle Laden";
            menuItemScaled.Text = arg.Dictionary.Text("10");  //"Scaled";
            menuItemGetValue.Text = arg.Dictionary.Text("devB_sId_130322_150337"); //"Get Value";

            // Must be resolved before any of the parameter-name lookups below.
            this.func = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            ltm = new LinTabManagerBar();

            // Start values that are passed by ref, so the normalization call can write its results
            // back into them.
            double minAdjPc = 0;
            double maxAdjPc = 100;

            InstanceVariables vars = arg.Variables;
            LinearizationMode = vars.GetVariable("LinAssistentMode").ValueInt;
            //Normalize physical adj values
            DtmMethodsBase.NormalizePhysAdjTo100Percent(
                vars.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl,
                vars.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl,
                vars.GetVariable("AdjustmentData_MinPercentValue").ValueDbl,
                vars.GetVariable("AdjustmentData_MaxPercentValue").ValueDbl,
                ref minAdjPc, ref maxAdjPc);

            ltm.AdjHeight0 = (float)minAdjPc;
            ltm.AdjHeight100 = (float)maxAdjPc;

            ltm.Scale0 = (float)vars.GetVariable(func.GetParNameMinScale(arg)).ValueDbl;
            ltm.Scale100 = (float)vars.GetVariable(func.GetParNameMaxScale(arg)).ValueDbl;

            // SocketH and VesselH are overwritten further down from the adjustment values, before
            // CalculateToScaledTank runs.
            ltm.SocketH = (float)vars.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
            ltm.VesselH = (float)vars.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
            ltm.ScalingUnit = vars.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
            ltm.ScalingFormat = vars.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;

            // load existing table
            InstanceVariableArray xTableArray = (InstanceVariableArray)vars.GetVariable("LinTabX");
            InstanceVariableArray yTableArray = (InstanceVariableArray)vars.GetVariable("LinTabY");
            // Copies the pairs index by index, so LinTabY needs at least as many entries as
            // LinTabX. The loop stops after the first X at or above 100, so stored points after
            // that point are never loaded.
            for (int i = 0; i < xTableArray.Variables.Count; i++)
            {
                float linTabX = (float)xTableArray.Variables[i].ValueDbl;
                float linTabY = (float)yTableArray.Variables[i].ValueDbl;
                ltm.InitPercentTablePoint(linTabX, linTabY, i);
                if (linTabX >= 100f) break;
            }

            // --- apply units to header text ---
            UnitList unitList = func.GetUnitList(arg);
            lengthUnit = unitList.Unit(arg.Variables.GetVariable(func.GetParNameDeviceUnit()).ValueInt);
            volumeUnit = unitList.Unit(arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt);
            // Sets the same scaling unit and format as above, read again from the same variables.
            ltm.ScalingUnit = arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
            ltm.ScalingFormat = arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;

            // --- set format from Device unit ---
            lengthFmt = "0." + new string('0', func.FormatInfoDeviceUnit(arg));

            // set Calculation values with Adjustment as default
            ltm.VesselH = ltm.AdjHeight100 - ltm.AdjHeight0;
            ltm.SocketH = -ltm.AdjHeight0;

            // Builds the scaled table that ShowTable reads by the same indexes as PercentTable.
            ltm.CalculateToScaledTank();

            labelInfo.Text = arg.Dictionary.Text("devB_sId_130321_111407");
            buttonImport.Text = arg.Dictionary.Text("devB_sId_130321_113313");
            lblNoteInfo.Text = arg.Dictionary.Text("devB_sId_130321_113529");

            // --- set format from Scaling unit & format info ---
            volumeFmt = "0." + new string('0', vars.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt);

            // The column order here fixes what the col* constants point to.
            DataTable dt = new DataTable("LinTank");
            dt.Columns.Add("X", typeof(Double));
            dt.Columns.Add("Y", typeof(Double));
            dt.Columns.Add("Distance", typeof(Double));   // columnVesselSpecific distance from top of vessel
            dt.Columns.Add("FillHeight", typeof(Double));  // columnVesselSpecific filling height
            dt.Columns.Add("AdjPercent", typeof(Double));
            dt.Columns.Add("AdjLinPercent", typeof(Double));
            dt.Columns.Add("Scaled", typeof(Double));
            dt.Columns.Add("Id", typeof(int));

            dt.Columns["X"].Caption = arg.Dictionary.Text("78") + " [" + lengthUnit + "]";  // "Höhe"  + " [m]";
            dt.Columns["Y"].Caption = arg.Dictionary.Text("2610") + " [" + volumeUnit + "]";  // "Volume" + " [l]";
            dt.Columns["Distance"].Caption = arg.Dictionary.Text("8") + " [" + lengthUnit + "]";    // ""Distance" + " [m]";
            dt.Columns["FillHeight"].Caption = arg.Dictionary.Text("2003") + " [" + lengthUnit + "]";   // FillingHeight
            dt.Columns["AdjPercent"].Caption = arg.Dictionary.Text("9") + " [%]"; // Percent
            dt.Columns["AdjLinPercent"].Caption = arg.Dictionary.Text("11") + " [%]"; // Aabgleichene Fuellhhoe
            dt.Columns["Scaled"].Caption = arg.Dictionary.Text("10") + " [" + volumeUnit + "]";  // SclaedValue<

            dt.Columns["Id"].Caption = "ID";
            dt.Columns["X"].AllowDBNull = true;
            dt.Columns["Y"].AllowDBNull = true;
            dt.Columns["Distance"].AllowDBNull = true;
            dt.Columns["FillHeight"].AllowDBNull = true;
            dt.Columns["AdjPercent"].AllowDBNull = true;
            dt.Columns["AdjLinPercent"].AllowDBNull = true;
            dt.Columns["Scaled"].AllowDBNull = true;
            dt.Columns["Id"].AllowDBNull = true;
            // The view shows the highest X first. Each row keeps its table index in Id, so the
            // display order does not affect the write-back.
            dt.DefaultView.Sort = "X DESC";
            // The handlers are attached before the table is bound. ShowTable sets bNoRefresh, so
            // its own row adds pass through RowChanged without effect.
            dt.RowChanged += new DataRowChangeEventHandler(dtDataTable_RowChanged);
            dt.RowDeleting += new DataRowChangeEventHandler(dtDataTable_RowDeleting);

            m_dgts = new DataGridTableStyle();
            m_dgts.MappingName = "LinTank";

            int colCount = dt.Columns.Count;
            dataGrid1.SelectionBackColor = viewSettings.TableSelectionBackColor;
            delegateGetColorRowCol myDelegate = new delegateGetColorRowCol(dataGrid1.MyGetColorRowCol);

            // hard max 100
            int width = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 50) / 7;
            if (width > 100) width = 100;

            for (int colCounter = 0; colCounter < colCount; colCounter++)
            {
                // Each column style gets the grid's colour callback and its own column index.
                DataGridColoredTextBoxColumn colStyle = new DataGridColoredTextBoxColumn(myDelegate, colCounter);
                colStyle.MappingName = dt.Columns[colCounter].ColumnName;
                colStyle.NullText = "";
                colStyle.Width = width;
                colStyle.Alignment = HorizontalAlignment.Right;
                // set format
                if (colCounter == colVsY) colStyle.Format = volumeFmt;
                else if (colCounter == colScaled) colStyle.Format = scaleFmt;
                else if (colCounter == colVsX || colCounter == colDist || colCounter == colFh) colStyle.Format = lengthFmt;
                else if (colCounter == colAbglPc || colCounter == colLinPc) colStyle.Format = "0.00";

                m_dgts.GridColumnStyles.Add(colStyle);
            }

            dataGrid1.DataSource = dt;
            dataGrid1.TableStyles.Add(m_dgts);

            // Only the two percent columns can be edited. All other values are derived from the
            // manager.
            m_dgts.GridColumnStyles[colVsX].ReadOnly = true;
            m_dgts.GridColumnStyles[colVsY].ReadOnly = true;
            m_dgts.GridColumnStyles[colDist].ReadOnly = true;
            m_dgts.GridColumnStyles[colFh].ReadOnly = true;
            m_dgts.GridColumnStyles[colAbglPc].ReadOnly = false;
            m_dgts.GridColumnStyles[colLinPc].ReadOnly = false;
            m_dgts.GridColumnStyles[colScaled].ReadOnly = true;
            m_dgts.GridColumnStyles["Id"].ReadOnly = true;

            ShowTable();
            dataGrid1.Refresh();

            // Puts the cursor on the first row of the sorted view.
            dataGrid1.CurrentRowIndex = 0;

            return true;
		}

		#endregion

		#region ValidatePage

		/// <summary>
		/// ValidatePage
		/// </summary>
		/// <returns></returns>
		public override bool ValidatePage()
		{
			// adjust before return parameter saving to device.
			DataTable dt = dataGrid1.DataTableSource;
			// Unboxing as double needs every row to hold a number in both percent cells. The first
			// value outside 0 to 100 inclusive shows the message and blocks the page.
			foreach(DataRow dr in dt.Rows)
			{
                float aa = (float)(double)dr["AdjPercent"];
                float bb = (float)(double)dr["AdjLinPercent"];
                if (aa < 0 || aa > 100)
                {
                    arg.Context.VvoFdtExclamationBox(arg.Dictionary.Text("21"));
                    return false;
                }
                if (bb < 0 || bb > 100)
                {
                    arg.Context.VvoFdtExclamationBox(arg.Dictionary.Text("21"));
                    return false;
                }
			}
            // Reached only when every row passes. Only the manager is saved, not the grid.
            func.SaveLinTabManager(arg, ltm);
			return true;
		}

		#endregion

		#region accessory functions

        /// <summary>
        /// zeigt den internen Table im DataGrid an
        /// </summary>
        private void ShowTable()
        {
            // --- saving block ---
            Boolean bOldNoRefresh = bNoRefresh;
            // The old flag is restored only if it was false. A call made inside a handler that
            // already set the flag therefore leaves it set for that handler.
            bNoRefresh = true;

            int numberOfTablePts = ltm.PercentTable.Pts.Count;
            // With mode 3 and exactly two points, a second scaled point with Y equal to 0 limits
            // the display to the first row. For example, points (0,0) and (100,0) show one row.
            if ((numberOfTablePts == 2) && (LinearizationMode == 3))
            {
                // Special case of scaled mode, where only two entries should be displayed
                if (ltm.ScaledTable.Pts[1].Y == 0)
                {
                    numberOfTablePts = 1;
                }
            }


            DataTable dt = dataGrid1.DataTableSource;
            dt.Clear();
            DataRow row;
            for (int i = 0; i < numberOfTablePts; i++)
            {
                row = dt.NewRow();
                // X and Y come from ScaledTable, while the four derived columns are computed from
                // the PercentTable X at the same index.
                row[colVsX] = ltm.ScaledTable.Pts[i].X;
                row[colVsY] = ltm.ScaledTable.Pts[i].Y;

                float tempH = ltm.PercentTable.Pts[i].X;
                row[colFh] = ltm.GetDisplayedHeight(tempH);
                row[colAbglPc] = ltm.GetDisplayedPercent(tempH);
                row[colLinPc] = ltm.GetDisplayedLinPercent(tempH);
                row[colScaled] = ltm.GetDisplayedScaled(tempH);
                // Id is the shared index into both tables that the row handlers use to find the
                // point.
                row["Id"] = i;
                dt.Rows.Add(row);
            }

            // hide columns
            m_dgts.GridColumnStyles["Id"].Width = 0;
            m_dgts.GridColumnStyles[colDist].Width = 0;
            m_dgts.GridColumnStyles[colFh].Width = 0;
            m_dgts.GridColumnStyles[colVsX].Width = 0;
            m_dgts.GridColumnStyles[colVsY].Width = 0;
            m_dgts.GridColumnStyles[colScaled].Width = 0;
            dataGrid1.ResizeColumns();

            ShowPicture();

            // --- saving block ---
            if (!bOldNoRefresh) bNoRefresh = false;
        }

        private void dtDataTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            Debug.WriteLine("dtDataTable_RowChanged " + bNoRefresh.ToString());
            // Changes written by this class while the flag is set are ignored. Only user edits get
            // past this check.
            if (!bNoRefresh)
            {
                float ph;       // abgleichene füllhöhe
                float volume;   // volume
                DataRow editRow = e.Row;
                DataTable dtEditTable = sender as DataTable;

                // Both percent cells are read as text and parsed. ph becomes the point's X and
                // volume its Y.
                ph = DtmMethodsBase.FloatParse(editRow[colAbglPc].ToString());
                volume = DtmMethodsBase.FloatParse(editRow[colLinPc].ToString());

                int foundId = 0;
                bool bToBeSave = false;

                // An empty Id means the user typed a new row. At 33 points the new row is refused,
                // and ShowTable rebuilds the grid without it.
                if (editRow["Id"] == System.DBNull.Value)
                {
                    if (ltm.PercentTable.Pts.Count >= 33)
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devA_sId_5", "33"));
                        ShowTable();
                        return;
                    }
                    // The return value of Add decides whether the grid refresh block below runs.
                    Boolean bRet = ltm.PercentTable.Add(new LinTable.LinPoint(ph, volume));
                    bToBeSave |= bRet;
                }
                else
                {
                    // For an existing row, each coordinate is written back only when it differs,
                    // so an unchanged commit does not set bToBeSave.
                    foundId = (int)editRow["Id"];


                    if (ltm.PercentTable.Pts[foundId].Y != volume)
                    {
                        ltm.PercentTable.Pts[foundId].Y = volume;
                        bToBeSave = true;
                    }

                    if (ltm.PercentTable.Pts[foundId].X != ph)
                    {
                        ltm.PercentTable.Pts[foundId].X = ph;
                        bToBeSave = true;
                    }
                }

                if (bToBeSave)
                {
                    Boolean bOldNoRefresh2 = bNoRefresh;
                    bNoRefresh = true;

                    foundId = 0;
                    // Both updates below run with bNoRefresh set, so the cell writes do not raise
                    // this handler again.
                    LinTable.Matching ret = ltm.ScaledTable.FindXPt(ph, out foundId);
                    if (ret == LinTable.Matching.exactMatch)
                    {
                        // edited point is in list, set values from PercentTable
                        float tempH = ltm.PercentTable.Pts[foundId].X;
                        editRow[colFh] = ltm.GetDisplayedHeight(tempH);
                        editRow[colAbglPc] = ltm.GetDisplayedPercent(tempH);
                        editRow[colLinPc] = ltm.GetDisplayedLinPercent(tempH);
                        editRow[colScaled] = ltm.GetDisplayedScaled(tempH);
                        // just to update id value
                        ltm.ScaledTable.FindXPt(ph, out foundId);
                        editRow["Id"] = foundId;
                    }

                    // set all other values from PercentTable
                    foreach (DataRow row in dtEditTable.Rows)
                    {
                        foundId = 0;
                        ph = DtmMethodsBase.FloatParse(row[colVsX].ToString());
                        ret = ltm.ScaledTable.FindXPt(ph, out foundId);

                        if (ret == LinTable.Matching.exactMatch)
                        {
                            // edited point is in list, set values from PercentTable
                            float tempH = ltm.PercentTable.Pts[foundId].X;
                            row[colFh] = ltm.GetDisplayedHeight(tempH);
                            row[colAbglPc] = ltm.GetDisplayedPercent(tempH);
                            row[colLinPc] = ltm.GetDisplayedLinPercent(tempH);
                            row[colScaled] = ltm.GetDisplayedScaled(tempH);
                            // just to update id value
                            ltm.ScaledTable.FindXPt(ph, out foundId);
                            row["Id"] = foundId;
                        }
                    }

                    if (!bOldNoRefresh2) bNoRefresh = false;
                }
                // Runs for every edit that passes the flag check, even when nothing changed.
                // ShowTable then rebuilds all rows from the manager.
                ltm.CalculateToScaledTank();
                ShowTable();
            }
        }


        private void dtDataTable_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            int foundId = 0;
            // Finds the point through the row's colVsX value. If there is no exact match, the
            // manager is left alone and only the picture is redrawn.
            float ph = DtmMethodsBase.FloatParse(e.Row[colVsX].ToString());
            LinTable.Matching ret = ltm.ScaledTable.FindXPt(ph, out foundId);

            if (ret == LinTable.Matching.exactMatch)
            {
                ltm.DeleteTablePoint(foundId);
                Boolean bOldNoRefresh4 = bNoRefresh;
                bNoRefresh = true;
                foreach (DataRow row in (sender as DataTable).Rows)
                {
                    // Keeps Ids contiguous after the removal. For example, deleting Id 2 of five
                    // rows turns Ids 3 and 4 into 2 and 3, while the deleted row itself is
                    // skipped.
                    if (row != e.Row && row.RowState != DataRowState.Deleted && row["Id"] != System.DBNull.Value && (int)row["Id"] > foundId)
                    {
                        row["Id"] = (int)row["Id"] - 1;
                    }
                }
                if (!bOldNoRefresh4) bNoRefresh = false;
            }


            ShowPicture();
        }

        /// <summary>
        /// show linearization curve
        /// </summary>
        private void ShowPicture()
        {
            // The first array gets the PercentTable X values and the second the Y values, in table
            // order.
            double[] dLinPoints = new double[ltm.PercentTable.Pts.Count];
            double[] dLinX = new double[ltm.PercentTable.Pts.Count];

            for (int i = 0; i < ltm.PercentTable.Pts.Count; i++)
            {
                dLinPoints[i] = ltm.PercentTable.Pts[i].X;
                dLinX[i] = ltm.PercentTable.Pts[i].Y;
            }

            try
            {
                // calculate percent for graph
                float lp0 = ltm.Adj0FromVesselBottom / ltm.VesselH * 100;
                float lp100 = ltm.Adj100FromVesselBottom / ltm.VesselH * 100;
                string xAxis = "Lin %";
                string yAxis = "%";

                pictureBoxLtb.Image = LintabGraphFlex80.GetBitmap(dLinPoints, dLinX, pictureBoxLtb.Width, pictureBoxLtb.Height, Color.White, false, lp0, lp100, yAxis, xAxis);
            }
            catch (System.Exception)
            {
                // Any failure while drawing leaves the picture empty instead of showing an error.
                pictureBoxLtb.Image = null;
            }
        }

        protected void RefreshData()
        {
            // Passes false so the grid is repainted after the check.
            RefreshData(false);
        }

		#endregion

        private void buttonImport_Click(object sender, EventArgs e)
        {
            // Show warning and return when import to device is not allowed
            if (!arg.Context.PrivateDialogEnabled)
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                return;
            }

            OpenFileDialog oDialog = new OpenFileDialog();
            oDialog.CheckPathExists = true;
            oDialog.ValidateNames = true;
            oDialog.Filter = "Table (*.txt) | *.txt";
            oDialog.AddExtension = true;
            oDialog.DefaultExt = ".txt";
            if (oDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    FileInfo tableFile = new FileInfo(oDialog.FileName);
                    FileStream tablefs = tableFile.OpenRead();

                    StreamReader srTable = new StreamReader(tablefs);

                    int i = 0;
                    // Room for 34 data lines. A longer file runs past the arrays, and the catch
                    // below reports it as unreadable.
                    double[] dHeight = new double[34];
                    double[] dValues = new double[34];
                    string strLine = srTable.ReadLine();
                    while (strLine != null)
                    {
                        // Semicolons and tabs become spaces, and double spaces are collapsed until
                        // nothing changes, then the line is trimmed. For example, "10;;\t20"
                        // becomes "10 20".
                        strLine = strLine.Replace(";", " ");
                        strLine = strLine.Replace("\t", " ");
                        string temp = strLine.Replace("  ", " ");
                        while (temp != strLine)
                        {
                            strLine = temp;
                            temp = strLine.Replace("  ", " ");
                        }
                        strLine = temp.Trim();

                        if (strLine != "")
                        {
                            // Lines beginning with an asterisk are skipped as comments.
                            if (strLine.StartsWith("*"))
                            {
                                strLine = srTable.ReadLine();
                                continue;   // nächste Zeile 
                            }

                            //trenne die Zahlen auf und überprüfe sie
                            string[] strStrings = strLine.Split(' ');

                            if (strStrings.Length != 2)
                            {
                                arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("3337")); // "Es wurden nicht alle 2 zu erwartenden Spalten in der Tabelle gefunden! Import der Datei wird abgebrochen."
                                // A line without exactly two fields ends the import, and the
                                // current table stays as it was.
                                srTable.Close();
                                return;
                            }

                            // Fills both arrays in file order. i counts only the non-empty data
                            // lines.
                            dHeight[i] = DtmMethodsBase.DoubleParse(strStrings[0]);
                            dValues[i] = DtmMethodsBase.DoubleParse(strStrings[1]);
                            i++;
                        }

                        strLine = srTable.ReadLine();
                    } // Ende while
                    srTable.Close();

                    LinTabManagerBar ltmNew = new LinTabManagerBar();

                    // Only the slots filled from file lines are passed in. Copying stops after the
                    // first height at or above 100, so the file should end on a 100 percent point.
                    for (int n = 0; n < i; n++)
                    {
                        float tempValue = (float)dHeight[n];
                        float volume = (float)dValues[n];
                        ltmNew.InitPercentTablePoint(tempValue, volume, n);
                        if (tempValue >= 100f) break;
                    }

                    // Use the settings in the ltm
                    ltmNew.AdjHeight0 = this.ltm.AdjHeight0;
                    ltmNew.AdjHeight100 = this.ltm.AdjHeight100;
                    ltmNew.Scale0 = 0.0f;
                    ltmNew.Scale100 = this.ltm.Scale100;
                    ltmNew.ScalingFormat = this.ltm.ScalingFormat;
                    ltmNew.ScalingUnit = this.ltm.ScalingUnit;

                    ltmNew.SocketH = this.ltm.SocketH;
                    ltmNew.VesselH = this.ltm.VesselH;

                    ltmNew.CalculateToScaledTank();
                    // The current manager is replaced only after the new one has been built and
                    // calculated, so a failed parse leaves the table as it was.
                    ltm = ltmNew;

                    ShowTable();
                    // ShowTable has restored the flag by now, so RefreshData can compare the new
                    // rows with the scaled table.
                    RefreshData();
                }
                catch
                {
                    arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("3341")); // "Die Import-Datei konnte nicht aus gelsen werden. Import der Datei wird abgebrochen."
                    return;
                }
            }

        }

        private void LinearizationAssistentTankTablePage2_Resize(object sender, EventArgs e)
        {
            // Keeps the grid's bottom 12 pixels above the panel's bottom edge when the page is
            // resized.
            dataGrid1.Height = panelEdit.Height - dataGrid1.Top - 12;
        }

        private void dataGrid1_Click(object sender, EventArgs e)
        {
            // The variable named col holds the current cell's row number. If it differs from
            // CurrentRowIndex, the row selection is moved to it.
            int row = dataGrid1.CurrentRowIndex;
            int col = dataGrid1.CurrentCell.RowNumber;
            if (row != col)
            {
                dataGrid1.CurrentRowIndex = col;
            }
        }


        private void menuItemDeleteLine_Click(object sender, System.EventArgs e)
        {
            // Deleting through the grid raises RowDeleting, which removes the point from the
            // manager.
            dataGrid1.DeleteCurrentLine();
        }

        private void dataGrid1_ShowContextMenu(object sender, Point pCurrentPosition)
        {
            contextMenu1.Show(dataGrid1, pCurrentPosition);
        }

        /// <summary>
        /// Pushes X and Y edits in each row into the scaled table through the row's Id. Rows that
        /// changed then get their derived columns recomputed with the flag set. Any exception ends
        /// the pass, and its message is kept only in a local variable. A true argument skips the
        /// final repaint.
        /// </summary>
        protected void RefreshData(bool bCalledFromEvent)
        {
            Debug.WriteLine("RefreshData " + bNoRefresh.ToString());
            if (!bNoRefresh)
            {
                try
                {
                    Boolean bToBeSave = false;
                    DataTable dt = dataGrid1.DataTableSource;

                    foreach (DataRow dr in dt.Rows)
                    {
                        float fHeight = (float)(double)dr["X"];
                        float fValue = (float)(double)dr["Y"];
                        int foundId = (int)dr["Id"];

                        // The volume is compared and updated before the height, each through its
                        // own manager call.
                        if (ltm.ScaledTable.Pts[foundId].Y != fValue)
                        {
                            ltm.ChangeScaledTablePointVolume(fValue, foundId);
                            bToBeSave = true;
                        }
                        if (ltm.ScaledTable.Pts[foundId].X != fHeight)
                        {
                            ltm.ChangeScaledTablePointHeight(fHeight, foundId);
                            bToBeSave = true;
                        }

                        if (bToBeSave)
                        {
                            bToBeSave = false;
                            Boolean bOldNoRefresh3 = bNoRefresh;
                            bNoRefresh = true;

                            // Reads the PercentTable point at the same Id after the change, so the
                            // derived columns follow the updated point.
                            float tempH = ltm.PercentTable.Pts[foundId].X;
                            dr[colFh] = ltm.GetDisplayedHeight(tempH);
                            dr[colAbglPc] = ltm.GetDisplayedPercent(tempH);
                            dr[colLinPc] = ltm.GetDisplayedLinPercent(tempH);
                            dr[colScaled] = ltm.GetDisplayedScaled(tempH);

                            if (!bOldNoRefresh3) bNoRefresh = false;
                        }
                    }
                    if (!bCalledFromEvent) dataGrid1.Refresh();
                }
                catch (Exception exc)
                {
                    string msg = exc.Message;
                }
            }
        }
    }
}
