/*
 * Lets the user edit the linearisation bearing table as a grid of distance/level (X) and volume or
 * flow (Y) pairs, and shows a chart of it as percentages. initPage reads the units and decimal
 * places from the device variables and builds the DataTable and grid styles. ShowTable then fills
 * the grid from a semicolon-separated variable. Edits raise RowChanged, which starts a short
 * timer. The timer's tick calls GetTabVolume to write the table back to that variable, then
 * redraws the chart. ValidatePage requires a zero/zero row, writes the table back and records the
 * unit.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  ///  Page of the linearisation assistant for the bearing table
  /// </summary>
  public class LinAssistBearingTable : AssistentPageBase
  {
    // Volume text column
    private int colVsX = 0;
    // Scale text column
    private int colVsY = 1;

    /// <summary>
    /// Column styles for the "LinTank" table, built in initPage; ShowTable hides the Id column
    /// through it.
    /// </summary>
    private DataGridTableStyle m_dgts;
    /// <summary>
    /// While true, dtDataTable_RowChanged ignores changes, so rows added or removed by code are not
    /// treated as user edits.
    /// </summary>
    private bool bNoRefresh;

    /// <summary>
    /// Decimal places for Y values; used in volumeFmt and when rounding in ValidatePage.
    /// </summary>
    private int scalingFormat;
    /// <summary>
    /// Decimal places for X values; used in lengthFmt and when rounding in ValidatePage.
    /// </summary>
    private int lengthFormat;

    private string lengthUnit = "";
    private string lengthFmt = "0.00";
    private string volumeUnit = "";
    private string volumeFmt = "0.000";
    /// <summary>
    /// Set when LinAssist_LinSelection is 4; switches the Y caption and the info text.
    /// </summary>
    private bool flowTable = false;

    /// <summary>
    /// When user update the data successively, too many update events fired.
    /// In order to recognize the last one, I use the timer and check the time expired.
    /// Only if the timeout has expired, I'll read the data from grid
    /// </summary>
    private Timer timer1;

    /// <summary>
    /// Device-specific helper resolved from the context namespace in initPage; every later Met8xx
    /// check goes through it, so initPage must run first.
    /// </summary>
    private DtmMethodsBase func;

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
    private System.Windows.Forms.Label labelInfo;

    /// <summary>
    /// Constructor
    /// </summary>
    public LinAssistBearingTable()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    /// <summary> 
    /// initializes the layout of the page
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
      this.panelEdit.Controls.Add(this.labelInfo);
      this.panelEdit.Controls.Add(this.dataGrid1);
      this.panelEdit.Location = new System.Drawing.Point(0, 232);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(696, 384);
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
      this.dataGrid1.AllRowsCanBeEmpty = true;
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
      this.dataGrid1.Location = new System.Drawing.Point(120, 80);
      this.dataGrid1.MaxRowsAllowed = -1;
      this.dataGrid1.Name = "dataGrid1";
      this.dataGrid1.NotDeletableValueMax = 0D;
      this.dataGrid1.NotDeletableValueMin = 0D;
      this.dataGrid1.RowHeaderColNr = -1;
      this.dataGrid1.Size = new System.Drawing.Size(312, 266);
      this.dataGrid1.TabIndex = 1;
      this.dataGrid1.ShowContextMenu += new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar.ShowContextMenuEvent(this.dataGrid1_ShowContextMenu);
      this.dataGrid1.Click += new System.EventHandler(this.dataGrid1_Click);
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
      this.menuItemDeleteList.Click += new System.EventHandler(this.menuItemDeleteList_Click);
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
      this.labelInfo.Location = new System.Drawing.Point(8, 16);
      this.labelInfo.Name = "labelInfo";
      this.labelInfo.Size = new System.Drawing.Size(672, 48);
      this.labelInfo.TabIndex = 10;
      this.labelInfo.Text = "label1";
      // 
      // LinAssistBearingTable
      // 
      this.Name = "LinAssistBearingTable";
      this.Size = new System.Drawing.Size(696, 616);
      this.Resize += new System.EventHandler(this.LinearizationAssistentTankTablePage2_Resize);
      this.panelPicture.ResumeLayout(false);
      this.panelEdit.ResumeLayout(false);
      this.panelHeader.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
      this.ResumeLayout(false);

    }
    
    /// <summary>
    /// overridden initialization routine
    /// </summary>
    protected override bool initPage()
    {      
      // The properties all must be set before the page is shown
      minimumSize = new Size(730, 616);
      // Cleared here; UpdateForwardEnabled sets the real value once the table is loaded.
      navigator.BlockStepForward = false;

      UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
			
			func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
		  // Met8xx devices read units and formats from FB block variables of arg.BlockNo; other
		  // devices use device-wide variables.
		  if (func.IsMet8xx(arg))
      {
        lengthUnit = unitList.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
				// Copies the block's unit selection into the assistant's adjust unit so later
				// steps use the same unit.
				arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;

				arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
        volumeUnit = unitList.Unit(arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt);

        scalingFormat = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;

				double vergl = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl - arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl;
				// Decimal places come from the adjustment span. Min 0 and max 10 give |−10| = 10:
				// 4 − log10(10) = 3, so 3 places. A span of 200 gives floor(1.70) = 1, a span of
				// 0.5 gives 4. The result is never below 1, and an empty span gives 3.
				lengthFormat = vergl != 0 ? (int)Math.Max(Math.Floor(4 - Math.Log10(Math.Abs(vergl))), 1) : 3 ;
				
				// Only HART and PROFINET sensors are marked as not measuring distance; every other
				// sensor type is marked as distance measurement.
				switch (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt)
				{
					case (int)BlockDefFB.SensorTypes.HART:
					case (int)BlockDefFB.SensorTypes.PROFINET:
						arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = 0;
						break;
					default:
						arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = 1;
						break;
				}	
      }
      else
			{
				// Puls4x and other devices use different helper classes, but both expose
				// FormatInfoDeviceUnitExtended for the length decimals.
				if (P3Functions.IsPuls4x(arg.Context.DeviceTypeId))
				{
					PulsP4Functions pulsFunc = (PulsP4Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
					lengthFormat = pulsFunc.FormatInfoDeviceUnitExtended(arg);
				}
				else 
				{
					P3Puls2xFunctions pulsFunc = (P3Puls2xFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);				
					lengthFormat = pulsFunc.FormatInfoDeviceUnitExtended(arg);
				}

        lengthUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			 
				// HART and Profinet/Ethernet devices take scaling unit and decimals from the
				// Level_Scaling variables; the rest use the PA function block 1 out-scale.
				if (func.IsHart(arg) || func.IsProfinetOrEthernet(arg))
				{
					volumeUnit = unitList.Unit(arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt);
					scalingFormat = arg.Variables.GetVariable("Level_Scaling_DecimalPlacesDisplay").ValueInt;
				}
				else
				{
					volumeUnit = unitList.Unit(arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt);
					scalingFormat = arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt;
				}

				// For non-Met8xx devices the table is always treated as distance measurement.
				arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = 1;
      }

			if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 4)
				flowTable = true;

			// The decimal count becomes a display format, e.g. lengthFormat 2 gives "0.00".
			lengthFmt = "0." + new string('0', lengthFormat);
      volumeFmt = "0." + new string('0', scalingFormat);

      // GUI: Texts setzen
      menuItemScaled.Text = arg.Dictionary.Text("10");
      menuItemDeleteLine.Text = arg.Dictionary.Text("userA_sId_2");
      menuItemDeleteList.Text = arg.Dictionary.Text("userA_sId_7");
      menuItemNew.Text = arg.Dictionary.Text("112");
      menuItemSave.Text = arg.Dictionary.Text("5332");
      menuItemLoad.Text = arg.Dictionary.Text("5331");
      menuItemGetValue.Text = arg.Dictionary.Text("userB_sId_130322_150337");
			
			if (flowTable)
				labelInfo.Text = arg.Dictionary.Text("userC_sId_200519_141155");
			else
				labelInfo.Text = arg.Dictionary.Text("userB_sId_130318_153721");

      // Daten
      DataTable dt = new DataTable("LinTank");
      // X and Y are doubles, so the strings from ShowTable are converted on assignment. Id is set
      // only for rows loaded from the stored variable.
      dt.Columns.Add("X", typeof(double));
      dt.Columns.Add("Y", typeof(double));
      dt.Columns.Add("Id", typeof(int));

      // Column captions
      dt.Columns["X"].Caption = arg.Dictionary.Text("78") + " [" + lengthUnit + "]";
			// A flow table labels Y with text 57, a volume table with text 2610; both append the
			// unit in brackets.
			if (flowTable)
				dt.Columns["Y"].Caption = arg.Dictionary.Text("57") + " [" + volumeUnit + "]";
			else
				dt.Columns["Y"].Caption = arg.Dictionary.Text("2610") + " [" + volumeUnit + "]";

			dt.Columns["Id"].Caption = "ID";

      dt.Columns["X"].AllowDBNull = true;
      dt.Columns["Y"].AllowDBNull = true;
      dt.Columns["Id"].AllowDBNull = true;

      //Sort
      dt.DefaultView.Sort = "X DESC";

      // Delegates needed to find out if user clicked "New" or deleted list
      dt.RowChanged += new DataRowChangeEventHandler(dtDataTable_RowChanged);
      // The RowDeleting handler is empty, so deletions alone do not start the write-back timer.
      dt.RowDeleting += new DataRowChangeEventHandler(dtDataTable_RowDeleting);

      // Style of Table
      m_dgts = new System.Windows.Forms.DataGridTableStyle();
      // Must equal the DataTable name so the grid applies this style to it.
      m_dgts.MappingName = "LinTank";

      // create columns

      int nCol = dt.Columns.Count;
      
      dataGrid1.SelectionBackColor = viewSettings.TableSelectionBackColor;
      
      // Each column gets this delegate plus its own index, so the grid can colour single cells,
      // for example error cells.
      delegateGetColorRowCol colorDelegate = new delegateGetColorRowCol(dataGrid1.MyGetColorRowCol);
	    
      // calculate width of columns
      int colWidth = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 50) / 7;
      // Width is a seventh of the usable grid width, capped at 100. For example, a 312-pixel grid
      // with a 35-pixel row header gives (312 − 35 − 50) / 7 = 32.
      if (colWidth > 100)
      {
        colWidth = 100;
      }

      System.Int32 i;
      for (i = 0; i < nCol; i++)
      {
        System.Windows.Forms.DataGridTextBoxColumn dgTextCol;
        dgTextCol = new DataGridColoredTextBoxColumn(colorDelegate, i);
        dgTextCol.MappingName = dt.Columns[i].ColumnName;
        dgTextCol.NullText = "";
        dgTextCol.Width = colWidth;
        dgTextCol.Alignment = System.Windows.Forms.HorizontalAlignment.Right;

        // Only the X and Y columns get number formats; Id keeps the default.
        if (i == colVsX)
          dgTextCol.Format = lengthFmt;
        if (i == colVsY)
          dgTextCol.Format = volumeFmt;
 
        m_dgts.GridColumnStyles.Add(dgTextCol);				
      }

			// only for setting the Error flags
			dataGrid1.DataSource = dt;

			// fill the table with data - after dataSource because of the error rows
      dataGrid1.TableStyles.Add(m_dgts);

      // Make all columns editable
      m_dgts.GridColumnStyles[colVsX].ReadOnly = false;
      m_dgts.GridColumnStyles[colVsY].ReadOnly = false;
      // Id is internal and only marks loaded rows, so it cannot be edited.
      m_dgts.GridColumnStyles["Id"].ReadOnly = true;
      
      timer1 = new Timer();
      timer1.Tick+=new EventHandler(timer1_Tick);
      // The timer ticks 100 ms after Start. Each tick writes the table back and redraws, then
      // stops the timer.
      timer1.Interval = 100;

      // Must come after the table style and func are set, since ShowTable uses both.
      ShowTable();            

      dataGrid1.Refresh();
      
      // bugfix. because of a resize of the grid
      dataGrid1.CurrentRowIndex = 0;

      // Sets the forward button from the row count just loaded.
      UpdateForwardEnabled();

      return true;
    }

    /// <summary>
    /// Entered values are checked here.
    /// In case of errors, this page will be redisplayed.
    /// </summary>
    public override bool ValidatePage()
    {
      // Check if Table has values
      System.Int32 rowCount = ((DataTable)dataGrid1.DataSource).Rows.Count;			
      // An empty table is refused with the same message as a table that has no zero row.
      if (rowCount == 0)
      {
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userD_sId_211103_161427"));
        return false;
      }

      // Die Tabelle muss eine Zeile enthalten, in der beide Werte 0 sind

      DataTable dt = dataGrid1.DataTableSource;
      bool flagCheck = false;

      for(int i = 0; i < rowCount; ++i)
      {
        DataRow thisRow = dt.Rows[i];

        // Rows with an empty X or Y cell are skipped.
        if (thisRow[ colVsX ] != null && thisRow[ colVsX ].ToString() != "" && 
            thisRow[ colVsY ] != null && thisRow[ colVsY ].ToString() != "")
        {
          // ItemArray positions 0 and 1 are the X and Y columns (colVsX, colVsY).
          double valX = (double)thisRow.ItemArray[0];
          double valY = (double)thisRow.ItemArray[1];

					// Values are rounded to their display decimals first. With lengthFormat 2, an
					// X of 0.004 counts as 0.
					if (Math.Round(valX, lengthFormat) == 0 && Math.Round(valY, scalingFormat) == 0)
          {
            flagCheck = true;
            break;
          }
        }
      }

      if (!flagCheck)
      {
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userD_sId_211103_161427"));
        return false;
      }

      // Writes the grid to the variable before the page is left, in case the timer has not ticked
      // yet.
      GetTabVolume();

			if (func.IsMet8xx(arg))
			{
				// Records the unit the table was entered in, taken from the same source as
				// lengthUnit.
				arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
			}
			else
				arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

 
      return true;
    }

    public override string CallbackMessage(string messageType, object messageData)
    {
      // Returns "1" for every message type and data.
      return "1";
    }
    
    /// <summary>
    /// Die Tabelle mit Werten aus den Variablen füllen
    /// </summary>
    private void ShowTable()
    {
      // The previous flag is saved so that a nested call does not clear a suppression its caller
      // still needs.
      bool bNoRefreshOld = bNoRefresh;
      bNoRefresh = true;

      DataTable dt = dataGrid1.DataTableSource;
      // Clearing and refilling happen under bNoRefresh, so the reload neither starts the timer nor
      // checks the row limit.
      dt.Clear();
      DataRow row;

			string vol;
			// Met8xx keeps one table per block, e.g. BlockNo 3 reads "LinAssist_TabVolume_03";
			// other devices use _01.
			if (func.IsMet8xx(arg))
				vol = arg.Variables.GetVariable("LinAssist_TabVolume_" + arg.BlockNo.ToString("00")).ValueStr;
			else
        vol = arg.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr;

      if (vol != "")
      {
        string[] tab = vol.Split(';');

        // Values come in X;Y pairs. "0;0;1.5;20" gives two rows, (0,0) with Id 0 and (1.5,20) with
        // Id 1. An odd trailing value is dropped by the integer division.
        int lin_cnt = tab.Length / 2;
        if (tab.Length >= 2)
        {
          for (int i = 0; i < lin_cnt; i++)
          {
            row = dt.NewRow();
            row[colVsX] = DtmMethodsBase.FloatParse(tab[i * 2]).ToString();
            row[colVsY] = DtmMethodsBase.FloatParse(tab[i * 2 + 1]).ToString();
            row["Id"] = i;

            dt.Rows.Add(row);
          }
        }
      }

      // Width 0 hides the Id column from the user.
      m_dgts.GridColumnStyles["Id"].Width = 0;

      dataGrid1.ResizeColumns();
      dataGrid1.Refresh();

      ShowPicture();

      if (!bNoRefreshOld)
      {
        bNoRefresh = false;
      }
    }

    /// <summary>
    /// Vorwärts-Button aktivieren/deaktivieren.
    /// Navigation nur möglich, wenn die Tabelle mindestens zwei Zeilen hat.
    /// </summary>
    private void UpdateForwardEnabled()
    {
      DataTable dt = dataGrid1.DataTableSource;
      // Forward navigation needs at least two rows. Rows with empty cells still count here.
      navigator.BlockStepForward = dt.Rows.Count < 2;
      onUpdateAssistantView();
    }
    
    /// <summary>
    /// Reagiert auf Änderungen einer Zeile.
    /// </summary>
    private void dtDataTable_RowChanged(object sender, DataRowChangeEventArgs e)
    {
      System.Diagnostics.Debug.WriteLine("dtDataTable_RowChanged " + bNoRefresh.ToString());
      // Only user edits get this far; code paths set bNoRefresh first.
      if (!bNoRefresh)
      {
        DataRow row = e.Row;
        DataTable dt = sender as DataTable;

        float height = (float)DtmMethodsBase.FloatParse(row[colVsX].ToString());
        float volume = (float)DtmMethodsBase.FloatParse(row[colVsY].ToString());

        // A DBNull Id means the row was added in the grid, not loaded by ShowTable, so only such
        // rows are checked against the 33-row limit.
        if (row["Id"] == System.DBNull.Value)
        {
          if (dt.Rows.Count >= 33)
          {
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userA_sId_5", "33"));
            // The refused row is taken out after the event has finished.
            this.BeginInvoke(new MethodInvoker(delegate
            {
              // The row may already be gone by the time the queued call runs.
              if (row.RowState == DataRowState.Detached || row.RowState == DataRowState.Deleted)
                return;
              // Suppression is held around Delete so that any change event it raises is ignored
              // here.
              bool bNoRefreshPrev = bNoRefresh;
              bNoRefresh = true;
              row.Delete();
              bNoRefresh = bNoRefreshPrev;
              dataGrid1.Refresh();
              UpdateForwardEnabled();
            }));
            return;
          }
        }

        dataGrid1.Update();
        // Moves the selection back to the first row after each accepted edit.
        dataGrid1.CurrentRowIndex = 0;

				// Write-back and redraw are deferred to timer1_Tick rather than run on each change
				// event.
				timer1.Start();

        UpdateForwardEnabled();
      }
    }

    /// <summary>
    /// dtDataTable_RowDeleting is called when a row is deleted
    /// </summary>
    private void dtDataTable_RowDeleting(object sender, DataRowChangeEventArgs e)
    {

    }

    /// <summary>
    /// Draws the chart from at most 33 points, read as percentage tables through
    /// LinPeiltabelleDataStorageV2, with a fixed 0–100 axis range.
    /// </summary>
    private void ShowPicture()
    {
      double[] tab_x = new double[33];
      double[] tab_y = new double[33];

      // Tabelle aus den Formularwerten anzeigen und nicht aus den Rückgabewerten der Einlesefunktion, da diese erst mit dem Verlassen der Seite gesetzt werden
      LinPeiltabelleDataStorageV2.GetVolPercentLinTable(arg, tab_x, tab_y);
      
      try
      {
        float minVol = 0;
        float maxVol = 100;

        string strNameX = "V %";
        string strNameY = "H %";

        if (arg.Dictionary != null)
        {
          // Axis labels use the first letter of the dictionary texts. An empty text makes
          // Substring throw, and the catch then leaves the picture empty.
          strNameY = arg.Dictionary.Text("78").Substring(0, 1) + " %";
          strNameX = arg.Dictionary.Text("2610").Substring(0, 1) + " %";
        }

        pictureBoxLtb.Image = LintabGraphFlex80.GetBitmap(tab_x, tab_y, pictureBoxLtb.Width, pictureBoxLtb.Height, Color.White, false, minVol, maxVol, strNameY, strNameX);
      }
      catch (Exception)
      {
        pictureBoxLtb.Image = null;
      }
    }
    
    private void LinearizationAssistentTankTablePage2_Resize(object sender, EventArgs e)
    {
      // Fills the edit panel below the grid's top with a 12-pixel margin. For example, a 384-pixel
      // panel with the grid at 80 gives 292.
      this.dataGrid1.Height = this.panelEdit.Height - this.dataGrid1.Top - 12;
    }

    private void menuItemDeleteList_Click(object sender, EventArgs e)
    {
      // After clearing, the forward button is updated, which blocks it since no rows remain.
      this.dataGrid1.ClearData();

      UpdateForwardEnabled();
    }

    private void dataGrid1_Click(object sender, EventArgs e)
    {
      int nOld = dataGrid1.CurrentRowIndex;
      int nNew = dataGrid1.CurrentCell.RowNumber;
      
      // Moves the current row to the clicked cell's row so row actions such as Delete Line act on
      // it.
      if (nOld != nNew)
      {
        dataGrid1.CurrentRowIndex = nNew;
      }
    }

    private void menuItemDeleteLine_Click(object sender, EventArgs e)
    {
      // Deletes the current row, then rechecks the two-row rule.
      this.dataGrid1.DeleteCurrentLine();

      UpdateForwardEnabled();
    }

    /// <summary>
    /// Handles the ShowContextMenu event
    /// </summary>
    private void dataGrid1_ShowContextMenu(object sender, Point pCurrentPosition)
    {
      // Shows the menu at the position the grid reports; most items are hidden and only Delete
      // Line and Delete Table are visible.
      this.contextMenu1.Show(dataGrid1, pCurrentPosition);
    }

    private void timer1_Tick(object sender, EventArgs e)
    {
      GetTabVolume();

      ShowPicture();

      // Stopping the timer here makes each Start produce one tick.
      timer1.Stop();
    }
	
    /// <summary>
    /// Builds the stored string from every row with both cells filled and writes it to the same
    /// variable ShowTable reads.
    /// </summary>
    private void GetTabVolume()
    {
      string tab_temp = "";

      DataTable dt = dataGrid1.DataTableSource;

      ArrayList arlX = new ArrayList();
      ArrayList arlY = new ArrayList();

      for (int i = 0; i <= dt.Rows.Count - 1; ++i)
      {
        DataRow thisRow = dt.Rows[i];
        if (thisRow[colVsX] != null && thisRow[colVsX].ToString() != "" &&
            thisRow[colVsY] != null && thisRow[colVsY].ToString() != "")
        {
          arlX.Add(DtmMethodsBase.FloatParse(thisRow[colVsX].ToString()));
          arlY.Add(DtmMethodsBase.FloatParse(thisRow[colVsY].ToString()));
        }
      }

      // X values and Y values are each sorted ascending, then joined as X;Y pairs in that order.
      arlX.Sort();
      arlY.Sort();

      for (int i = 0; i < arlX.Count; i++)
      {
        // A separator goes only between pairs. Two pairs give "x0;y0;x1;y1", and no rows give an
        // empty string.
        if (tab_temp == "")
          tab_temp = tab_temp + arlX[i].ToString() + ";" + arlY[i].ToString();
        else
          tab_temp = tab_temp + ";" + arlX[i].ToString() + ";" + arlY[i].ToString();
      }

			// Same block-specific naming as ShowTable, so a reload reads back what was written.
			if (func.IsMet8xx(arg))
        arg.Variables.GetVariable("LinAssist_TabVolume_" + arg.BlockNo.ToString("00")).ValueStr = tab_temp;
			else
        arg.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr = tab_temp;

      // The empty distance is raised to the largest X. For example, 5 with a largest X of 7.5
      // becomes 7.5; it is never lowered.
      if (arlX.Count > 0)
      {
        //Wenn Leerdistanz kleiner als größter Wert der Tabelle ist
        if (arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl < (float)arlX[arlX.Count - 1])
        {
          arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = (float)arlX[arlX.Count - 1];
        }
      }
    }
  }
}
