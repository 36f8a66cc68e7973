/*
 * Provides a wizard page for editing a tank linearization table as pairs of a length value X and a
 * volume value Y in a grid, with a chart of the percent curve beside it. initPage fills a
 * LinTabManager from device variables (for Fmcw or Flex device types), builds a DataTable of seven
 * double columns plus an Id, styles the grid so that only X and Y can be edited, and fills it
 * through ShowTable. Grid edits and deletions reach the manager through the DataTable events, and
 * the hidden columns and the chart are then derived again. The bNoRefresh flag is shared state
 * that stops those handlers from reacting to rows the page writes itself. ValidatePage writes the
 * manager back for the same device types, and the context menu clears, saves or loads the table as
 * a text file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for LinAssiTankTable.
	/// </summary>
	public class LinAssiTankTable : AssistentPageBase
	{
		#region ATTRIBUTE
		/// <summary>
		/// Column styles for the "LinTank" table; both initPage and the format handler rebuild it,
		/// and ShowTable resets its column widths.
		/// </summary>
		private DataGridTableStyle m_dgts;

		/// <summary>
		/// Holds the percent and scaled point tables and the adjustment values; the grid rows are a
		/// view of ScaledTable, and every edit is pushed back into it.
		/// </summary>
		LinTabManager ltm;
		/// <summary>
		/// While true, dtDataTable_RowChanged and dataGrid1_CurrentCellChanged do nothing, so rows
		/// written by the page are not handled as user input. Writers save the old value and
		/// restore it, so nested writers leave it set.
		/// </summary>
		bool bNoRefresh = false;
		/// <summary>
		/// These indices must match the order in which initPage adds the DataTable columns (X, Y,
		/// Distance, FillHeight, AdjPercent, AdjLinPercent, Scaled), because rows and styles are
		/// addressed by position.
		/// </summary>
		private int colVsX = 0;
		private int colVsY = 1;
		private int colDist = 2;
		private int colFh = 3;
		private int colAbglPc = 4;
		private int colLinPc = 5;
		private int colScaled = 6;

		/// <summary>
		/// Read from the device only for Fmcw or Flex types and left at 0 otherwise; ShowTable
		/// checks it for the value 3.
		/// </summary>
		private int linearizationMode;
		private string lengthUnit = "";
		/// <summary>
		/// Built as "0." followed by one zero per decimal place, so a precision of 3 gives "0.000".
		/// </summary>
		private string lengthFmt = "0.00"; //das Format für die Entfernung / Füllhöhe / Füllweg wird unten dynamisch zugewiesen.
		private string volumeUnit = "";
		private string volumeFmt = "0.000"; //das Format für Volumen wird unten dynamisch zugewiesen.  

		/// <summary>
		/// Device-specific helper that supplies parameter names, unit and format lists, and saving
		/// of the table manager.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions func;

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
		private sgDropdownList sgScalingUnit;
		private sgDropdownList sgScalingfmt;
		private System.Windows.Forms.Label labelInfo;
		private System.ComponentModel.Container components = null;

		#endregion Attribute

		#region BUY_DEVICE_SPECIFIC         
		/// <summary>
		/// Set once in initPage from the device type id; Fmcw and Flex decide whether the table is
		/// read from and written back to the device variables.
		/// </summary>
		private Boolean _isFmcw;
		private Boolean _isFlexP3;
		private Boolean _isBar80;
		#endregion

		#region Constructor / Destructor / Dispose

		/// <summary>
		/// The page only builds its controls here; every value that depends on the device is loaded
		/// later in initPage.
		/// </summary>
		public LinAssiTankTable() { InitializeComponent(); }

		/// <summary>
		/// Only components is disposed here; the controls added to the panels are released by the
		/// base class Dispose.
		/// </summary>
		protected override void Dispose (bool disposing) {
			if (disposing) { if (components != null) { components.Dispose();}}
			base.Dispose (disposing);
		}
		#endregion 

		#region Component Designer generated code
		/// <summary>
		/// Wires the grid's context menu and cell-change events, the two dropdown ValueChanged
		/// events and Resize to their handlers; the menu items made invisible here stay hidden on
		/// this page.
		/// </summary>
		private void InitializeComponent() {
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
			this.sgScalingUnit = new sgDropdownList();
			this.sgScalingfmt = new sgDropdownList();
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
			this.panelEdit.Controls.Add(this.sgScalingfmt);
			this.panelEdit.Controls.Add(this.sgScalingUnit);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(696, 200);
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
			this.dataGrid1.NotDeletableValueMax = 0D;
			this.dataGrid1.NotDeletableValueMin = 0D;
			this.dataGrid1.RowHeaderColNr = -1;
			this.dataGrid1.Size = new System.Drawing.Size(368, 140);
			this.dataGrid1.TabIndex = 1;
			this.dataGrid1.ShowContextMenu += new DataGridWithVertScrollBar.ShowContextMenuEvent(this.dataGrid1_ShowContextMenu);
			this.dataGrid1.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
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
			this.menuItemDeleteList.Click += new System.EventHandler(this.menuItemDeleteList_Click_1);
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
			// 
			// menuItemSave
			// 
			this.menuItemSave.Index = 7;
			this.menuItemSave.Text = "Tabelle Speichern";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			// 
			// menuItemLoad
			// 
			this.menuItemLoad.Index = 8;
			this.menuItemLoad.Text = "Tabelle Laden";
			this.menuItemLoad.Click += new System.EventHandler(this.menuItemLoad_Click);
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
			// sgScalingUnit
			// 
			this.sgScalingUnit.CurrentValue = null;
			this.sgScalingUnit.CurrentValueId = -1;
			this.sgScalingUnit.EditSize = EditSize.Medium;
			this.sgScalingUnit.HelpLink = null;
			this.sgScalingUnit.Indent = Indent.One;
			this.sgScalingUnit.Label = "Skalierungseinheit";
			this.sgScalingUnit.Location = new System.Drawing.Point(24, 96);
			this.sgScalingUnit.MeasValueStatus = MeasValueStatusSymbol.None;
			this.sgScalingUnit.MeasValueStatusSymbolInfo = "";
			this.sgScalingUnit.Name = "sgScalingUnit";
			this.sgScalingUnit.Size = new System.Drawing.Size(320, 24);
			this.sgScalingUnit.Sorted = false;
			this.sgScalingUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgScalingUnit.TabIndex = 7;
			this.sgScalingUnit.ToolTip = null;
			this.sgScalingUnit.ToolTipStatus = null;
			this.sgScalingUnit.ValueChanged += new System.EventHandler(this.sgScalingUnit_ValueChanged);
			// 
			// sgScalingfmt
			// 
			this.sgScalingfmt.CurrentValue = null;
			this.sgScalingfmt.CurrentValueId = -1;
			this.sgScalingfmt.EditSize = EditSize.Medium;
			this.sgScalingfmt.HelpLink = null;
			this.sgScalingfmt.Indent = Indent.One;
			this.sgScalingfmt.Label = "Skalierungsformat";
			this.sgScalingfmt.Location = new System.Drawing.Point(24, 136);
			this.sgScalingfmt.MeasValueStatus = MeasValueStatusSymbol.None;
			this.sgScalingfmt.MeasValueStatusSymbolInfo = "";
			this.sgScalingfmt.Name = "sgScalingfmt";
			this.sgScalingfmt.Size = new System.Drawing.Size(320, 24);
			this.sgScalingfmt.Sorted = false;
			this.sgScalingfmt.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgScalingfmt.TabIndex = 8;
			this.sgScalingfmt.ToolTip = null;
			this.sgScalingfmt.ToolTipStatus = null;
			this.sgScalingfmt.ValueChanged += new System.EventHandler(this.sgScalingfmt_ValueChanged);
			// 
			// labelInfo
			// 
			this.labelInfo.Location = new System.Drawing.Point(16, 16);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(672, 48);
			this.labelInfo.TabIndex = 9;
			this.labelInfo.Text = "label1";
			// 
			// LinAssiTankTable
			// 
			this.Name = "LinAssiTankTable";
			this.Size = new System.Drawing.Size(696, 432);
			this.Resize += new System.EventHandler(this.LinearizationAssistentTankTablePage2_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The table manager is filled from the device only for Fmcw and Flex devices. For other
		/// devices ltm is created with its default state.
		/// </summary>
		protected override bool initPage( ) {
			// Minimum size the page reports to its host; it is larger than the designed size of
			// 696 by 432.
			minimumSize = new Size( 730, 430 );

			// The cast assumes that the functions registered for this context's namespace are
			// P3Functions; any other type throws here.
			func = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions) ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			
			#region BUY_DEVICE_SPECIFIC
			_isFmcw = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsFmcw(arg.Context.DeviceTypeId);
			_isFlexP3 = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsFlex(arg.Context.DeviceTypeId);
			_isBar80 = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsBar80(arg.Context.DeviceTypeId);
			#endregion

			// For Fmcw or Flex types the manager is filled from device variables; for other types
			// it keeps its default values, and later steps rely on those defaults.
			if (_isFmcw || _isFlexP3)
			{
				ltm = new LinTabManager();

				// #2  
				double minAdjValue = 0.0;
				// The 0 and 100 defaults are passed by ref and replaced with the normalized
				// positions of the minimum and maximum adjustment.
				double maxAdjValue = 100.0;
				linearizationMode = arg.Variables.GetVariable("LinAssistentMode").ValueInt;
				DtmMethodsBase.NormalizePhysAdjTo100Percent ( arg.Variables.GetVariable(func.GetParNameMinPhysicalValue(arg)).ValueDbl, 
															arg.Variables.GetVariable(func.GetParNameMaxPhysicalValue(arg)).ValueDbl, 
															arg.Variables.GetVariable(func.GetParNameMinPercentValue()).ValueDbl, 
															arg.Variables.GetVariable(func.GetParNameMaxPercentValue()).ValueDbl, 
															ref minAdjValue, 
															ref maxAdjValue);
				ltm.AdjDist0 = (float)minAdjValue;
				ltm.AdjDist100 = (float) maxAdjValue;
				ltm.Scale0 = (float)arg.Variables.GetVariable(func.GetParNameMinScale(arg)).ValueDbl;
				ltm.Scale100 = (float)arg.Variables.GetVariable(func.GetParNameMaxScale(arg)).ValueDbl;
				ltm.SocketH = (float)arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
				ltm.VesselH = (float)arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
				ltm.ScalingUnit = arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
				ltm.ScalingFormat = arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;

				InstanceVariableArray iwX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
				InstanceVariableArray iwY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

				// Copies point pairs by index until an X of 100 or more has been copied, so X
				// values 0, 40, 100, 0 load three points. LinTabY must have at least as many
				// entries as the points copied.
				for (int i = 0; i < iwX.Variables.Count;i++ )
				{
					float x = (float)iwX.Variables[i].ValueDbl;
					float y = (float)iwY.Variables[i].ValueDbl;
					ltm.InitPercentTablePoint( x , y , i);
					if (x >= 100.0f ) break;
				}
			}
			else
			{
				ltm = new LinTabManager();
			}

			// Daten TabellenX-Achse Entfernung/Füllhöhe/Füllweg in der eingestellten Einheit anzeigen 
			UnitList list = new UnitList( arg.Context.TypeData.UnitTableSelection );
			// The device length unit labels the X, Distance and FillHeight columns, and the
			// scaling unit labels Y and Scaled.
			lengthUnit = list.Unit( arg.Variables.GetVariable(func.GetParNameDeviceUnit()).ValueInt );
			volumeUnit = list.Unit( arg.Variables.GetVariable( func.GetParNameScalingUnit(arg)).ValueInt  );
			// The scaling unit and format are set again outside the device branch, so every device
			// type gets them before the scaled table is derived.
			ltm.ScalingUnit = arg.Variables.GetVariable( func.GetParNameScalingUnit(arg)).ValueInt;
			ltm.ScalingFormat = arg.Variables.GetVariable( func.GetParNameScalingFormat(arg)).ValueInt ;

			// #3, #5
			lengthFmt =  "0." + new string('0',func.FormatInfoDeviceUnit(arg));
			// ShowTable reads ScaledTable, so this conversion has to run after the scaling fields
			// above are set and before the grid is filled.
			ltm.CalculateToScaledTank();
			
			#region Page Context
			menuItemScaled.Text = arg.Dictionary.Text( "10" );
			menuItemDeleteLine.Text = arg.Dictionary.Text( "axel_sId_2" );
			menuItemDeleteList.Text = arg.Dictionary.Text( "axel_sId_7" );
			menuItemNew.Text = arg.Dictionary.Text( "112" );
			menuItemSave.Text = arg.Dictionary.Text( "5332" );
			menuItemLoad.Text = arg.Dictionary.Text( "5331" );
			menuItemGetValue.Text = arg.Dictionary.Text( "roland_sId_130322_150337" );
			labelInfo.Text = arg.Dictionary.Text( "roland_sId_130318_153721" );
			sgScalingUnit.Label = arg.Dictionary.Text( "stefan_sId_259" );
			sgScalingfmt.Label = arg.Dictionary.Text( "stefan_sId_260" );
			#endregion

			// The volume format uses the stored scaling format, for example 3 gives "0.000";
			// sgScalingfmt_ValueChanged rebuilds it when the user picks another precision.
			volumeFmt =  "0." + new string('0',arg.Variables.GetVariable( func.GetParNameScalingFormat(arg)).ValueInt );
			// The table name must equal the MappingName of m_dgts, or the grid ignores the column
			// styles.
			DataTable dt = new DataTable("LinTank");
			
			#region Datatable fill
			dt.Columns.Add("X", typeof(double));
			dt.Columns.Add("Y", typeof(double));
			dt.Columns.Add("Distance", typeof(double));
			dt.Columns.Add("FillHeight", typeof(double));
			dt.Columns.Add("AdjPercent", typeof(double));
			dt.Columns.Add("AdjLinPercent", typeof(double));
			dt.Columns.Add("Scaled", typeof(double));
			dt.Columns.Add("Id", typeof(Int32));
			dt.Columns["X"].Caption = arg.Dictionary.Text( "axel_sId_121114_160359" ) + "\n" + arg.Dictionary.Text( "78" ) + " [" + lengthUnit + "]";
			dt.Columns["Y"].Caption = arg.Dictionary.Text( "axel_sId_121114_160359" ) + "\n" + arg.Dictionary.Text( "2610" ) + " [" + volumeUnit + "]";
			dt.Columns["Distance"].Caption = arg.Dictionary.Text( "8" ) + " [" + lengthUnit + "]";
			dt.Columns["FillHeight"].Caption = arg.Dictionary.Text( "2003" ) + " [" + lengthUnit + "]";
			dt.Columns["AdjPercent"].Caption = arg.Dictionary.Text( "9" ) + " [%]";
			dt.Columns["AdjLinPercent"].Caption = arg.Dictionary.Text( "11" ) + " [%]";
			dt.Columns["Scaled"].Caption = arg.Dictionary.Text( "10" ) + " [" + volumeUnit + "]";
			dt.Columns["Id"].Caption = "ID";
			dt.Columns["X"].AllowDBNull = true;
			dt.Columns["Y"].AllowDBNull = true;
			dt.Columns["Distance"].AllowDBNull = true;
			dt.Columns["FillHeight"].AllowDBNull = true;
			dt.Columns["AdjPercent"].AllowDBNull = true;
			dt.Columns["AdjLinPercent"].AllowDBNull = true;
			dt.Columns["Scaled"].AllowDBNull = true;
			dt.Columns["Id"].AllowDBNull = true;
			// The grid shows the view sorted by X in descending order, so row positions in the
			// grid differ from positions in Rows and from point indices; the Id column keeps each
			// row's point index.
			dt.DefaultView.Sort = "X DESC";
			// Hooked up before ShowTable fills the table; ShowTable sets bNoRefresh, so its own
			// rows are not sent back into the manager.
			dt.RowChanged += new DataRowChangeEventHandler(dtDataTable_RowChanged);
			dt.RowDeleting += new DataRowChangeEventHandler(dtDataTable_RowDeleting);
			#endregion

			#region Datagrid style
			#region Code
			m_dgts = new DataGridTableStyle();
			m_dgts.MappingName = "LinTank"; 
			
			int iNrColumn = dt.Columns.Count;
			dataGrid1.SelectionBackColor = viewSettings.TableSelectionBackColor;
			delegateGetColorRowCol cp = new delegateGetColorRowCol(dataGrid1.MyGetColorRowCol); 


			// The width left after the row header and 50 pixels is split into seven parts and
			// capped at 100. For example 280 pixels gives 40 each, and 840 gives 100.
			int iDyn_ColWidthMax = 100;
			int iDyn_ColWidthMin = 50;
			int iDyn_ColWith = (dataGrid1.Width) - dataGrid1.RowHeaderWidth - iDyn_ColWidthMin;
			if (iDyn_ColWith / 7 < iDyn_ColWidthMax)
				iDyn_ColWith = iDyn_ColWith / 7;
			else iDyn_ColWith = iDyn_ColWidthMax;
			for (int i = 0; i < iNrColumn; i++)
			{
				// Each column gets the grid's color callback together with its own index, so cells
				// can be colored per row and column.
				DataGridColoredTextBoxColumn tbc = new DataGridColoredTextBoxColumn(cp, i);
				tbc.MappingName = dt.Columns[i].ColumnName;
				tbc.NullText = "";
				tbc.Width = iDyn_ColWith;
				tbc.Alignment = HorizontalAlignment.Right;
				// Y and Scaled use the volume format, X, Distance and FillHeight the length
				// format, and the two percent columns two decimals; Id keeps the default format.
				if (i == colVsY )tbc.Format = volumeFmt;
				else if (i == colScaled) tbc.Format = volumeFmt;
				else if ( (i == colVsX) || (i == colDist) || (i == colFh ) ) tbc.Format = lengthFmt;
				else if ((i == colAbglPc) || (i == colLinPc) ) tbc.Format = "0.00";
				m_dgts.GridColumnStyles.Add(tbc);
			}

			// The data source is set before the style is added; both initPage and the format
			// handler use this order.
			dataGrid1.DataSource = dt;

			dataGrid1.TableStyles.Add( m_dgts );
			#endregion

			// Only X and Y can be edited; every other column is derived from the manager and is
			// rewritten whenever a row changes.
			m_dgts.GridColumnStyles[colVsX].ReadOnly = false;
			m_dgts.GridColumnStyles[colVsY].ReadOnly = false;
			m_dgts.GridColumnStyles[colDist].ReadOnly = true;
			m_dgts.GridColumnStyles[colFh].ReadOnly = true;
			m_dgts.GridColumnStyles[colAbglPc].ReadOnly = true;
			m_dgts.GridColumnStyles[colLinPc].ReadOnly = true;
			m_dgts.GridColumnStyles[colScaled].ReadOnly = true;
			m_dgts.GridColumnStyles["Id"].ReadOnly = true;

			//Bug 6081-07 - Ausgeblendete Spalten beim Öffnen auf 0 setzen
			m_dgts.GridColumnStyles[colDist].Width = 0;
			m_dgts.GridColumnStyles[colFh].Width = 0;
			m_dgts.GridColumnStyles[colAbglPc].Width = 0;
			m_dgts.GridColumnStyles[colLinPc].Width = 0;
			m_dgts.GridColumnStyles[colScaled].Width = 0;
			#endregion

			#region Skalierung Tauschtabelle füllen
			// jetzt sgScalingUnit füllen
			SelectionList sl = func.ScalingUnitsList(arg, 2);
			
			// The unit list holds the ids that are written to the scaling unit variable when the
			// selection changes.
			foreach (SelctionListItem sli in sl.Items )
			{
				sgScalingUnit.Add( sli.NumValue, sli.Label );
			}
			// The unit is selected by its label text, while the format is selected by id on the
			// next lines.
			sgScalingUnit.CurrentValue = volumeUnit;

			// jetzt sgScalingfmt füllen
			SelectionList sl2 = func.SkalierungFormat(arg);
			foreach (SelctionListItem sli in sl2.Items )
			{
				sgScalingfmt.Add( sli.NumValue, sli.Label );
			}
			sgScalingfmt.CurrentValueId = ltm.ScalingFormat;
			#endregion
			
			// Fills the grid with bNoRefresh raised and draws the first chart before the first row
			// is selected.
			ShowTable(null);
			dataGrid1.Refresh();
			dataGrid1.CurrentRowIndex = 0;
			return true;
		}

		/// <summary>
		/// Only Fmcw or Flex types write the edited table back; the page always reports itself as
		/// valid.
		/// </summary>
		public override bool ValidatePage() { // #4 VAR
			if ( _isFmcw || _isFlexP3 )
            {
				func.SaveLinTabManager(arg, ltm) ;
			}
			return true; 
		}

		/// <summary>
		/// Rebuilds every grid row from the manager: X and Y come from ScaledTable, and the hidden
		/// columns are derived from the percent X at the same index. bNoRefresh is raised for the
		/// whole fill and is cleared afterwards only if it was false on entry.
		/// </summary>
		private void ShowTable( object eventSender) {
			bool bNoRefreshOrg = bNoRefresh;

			bNoRefresh=true;
			int iNrLines = ltm.PercentTable.Pts.Count;
			// In mode 3, a table of two points whose second scaled Y is 0 is shown as a single
			// row, although both points stay in the manager.
			if (iNrLines == 2 && linearizationMode == 3) {
				if( ltm.ScaledTable.Pts[1].Y == 0) {
					iNrLines = 1; }
			}

			DataTable dtLinTank = dataGrid1.DataTableSource;
			dtLinTank.Clear();

			// Widths are set to 0 again on every fill so that only X and Y stay visible after the
			// column resize below.
			m_dgts.GridColumnStyles["Id"].Width=0;
			m_dgts.GridColumnStyles[colDist].Width = 0;
			m_dgts.GridColumnStyles[colFh].Width = 0;
			m_dgts.GridColumnStyles[colAbglPc].Width = 0;
			m_dgts.GridColumnStyles[colLinPc].Width = 0;
			m_dgts.GridColumnStyles[colScaled].Width = 0;
			((DataGridColoredTextBoxColumn)m_dgts.GridColumnStyles[colScaled]).Format = volumeFmt;

			for ( int i=0; i<iNrLines; i++) {
				DataRow row = dtLinTank.NewRow();
				row[colVsX] = ltm.ScaledTable.Pts[i].X;
				row[colVsY] = ltm.ScaledTable.Pts[i].Y;
				float pctVal = ltm.PercentTable.Pts[i].X;
				row[colDist] = ltm.GetDisplayedDistance( pctVal );
				row[colFh] = ltm.GetDisplayedHeight( pctVal );
				row[colAbglPc] = ltm.GetDisplayedPercent( pctVal );
				row[colLinPc] = ltm.GetDisplayedLinPercent( pctVal );
				row[colScaled] = ltm.GetDisplayedScaled( pctVal );
				// Id records the point's index in the manager's tables; the row handlers use it to
				// match a row to its point.
				row["Id"] = i;
				dtLinTank.Rows.Add(row);
			}

			dataGrid1.ResizeColumns();
			ShowPicture();
			if (bNoRefreshOrg == false ) bNoRefresh=false;
		}
		
		/// <summary>
		/// Moves a user edit into the manager and then derives the hidden columns again for every
		/// row, because moving the last point can shift the percent values of all points.
		/// </summary>
		private void dtDataTable_RowChanged(object sender, System.Data.DataRowChangeEventArgs e) { //#4 VAR
			Debug.WriteLine("dtDataTable_RowChanged " + bNoRefresh.ToString() );
			if (bNoRefresh == false) {
				DataTable dtLinTank = sender as DataTable;
				DataRow r = e.Row;
				float X=0;
				float Y=0; 
                X = DtmMethodsBase.FloatParse(r[colVsX].ToString()); // for scaling
                Y = DtmMethodsBase.FloatParse(r[colVsY].ToString()); // for scaling
				Int32 idx; // liefert als out param die Id des Eintrags im scaled array zurück
				bool bMustShowPic = false;
				// A null Id marks a row the user has just added; a row with an Id is an existing
				// point, and its X and Y are compared with the stored values to find what changed.
				if ( r["Id"] is System.DBNull ) {
					bool bRedo = ltm.AddScaledTablePoint(X,Y);
					// If the new point became the last point of the scaled table, the adjustment
					// is moved to its height, with a negative SocketH raised to 0 first. For
					// example X 5 and SocketH 0.2 give ChangeHeight(5.2, Adj0Height, 5).
					if (ltm.ScaledTable.Pts[ltm.ScaledTable.Pts.Count-1].X == X) { 
						// der letzte wert, adjust wert fuer den solange tauschen
						if (ltm.SocketH < 0)
							ltm.SocketH = 0;
						ltm.ChangeHeight(X + ltm.SocketH, ltm.Adj0Height, X); 
					}
					bMustShowPic |= bRedo;
				} else {
					idx = (Int32)r["Id"];
					// The volume is updated before the height, because the height change can
					// reorder the points and change which index belongs to the row.
					if ( ltm.ScaledTable.Pts[idx].Y != Y) {
						ltm.ChangeScaledTablePointVolume(Y, idx); // v oder f goes here
						bMustShowPic = true;
					}
					if ( ltm.ScaledTable.Pts[idx].X != X) {
						ltm.ChangeScaledTablePointHeight(X, idx); // d oder fh goes here
						if (ltm.ScaledTable.Pts[ltm.ScaledTable.Pts.Count-1].X == X) { 
							// der letzte wert, adjust wert fuer den solange tauschen
							if (ltm.SocketH < 0)
								ltm.SocketH = 0;
							ltm.ChangeHeight(X + ltm.SocketH, ltm.Adj0Height, X); 
						}
						bMustShowPic = true;
					}
				}
				if (bMustShowPic ) { 
					// the changes before ( tank type value ) cause modification in the percent array !
					// index in percent array equal to index in scaled array !
					bool bNoRefreshOrg = bNoRefresh;
					bNoRefresh = true;
					r.BeginEdit();
					idx = 0;
					// The point is found again by X because the edit can have moved it; when no
					// exact match is found, the row's hidden columns and Id are left as they are.
					LinTable.Matching m =  ltm.ScaledTable.FindXPt(X,out idx);
					if ( m == LinTable.Matching.exactMatch) {
						float pctVal = ltm.PercentTable.Pts[idx].X;
						r[colDist] = ltm.GetDisplayedDistance( pctVal );
						r[colFh] = ltm.GetDisplayedHeight( pctVal );
						r[colAbglPc] = ltm.GetDisplayedPercent( pctVal );
						r[colLinPc] = ltm.GetDisplayedLinPercent( pctVal );
						r[colScaled] = ltm.GetDisplayedScaled( pctVal );
						ltm.ScaledTable.FindXPt(X,out idx);
						r["Id"] = idx;
					}
					r.EndEdit();
					// all the percentage changes may also maked other changes on scaled value by the adjust 0 % and 100 % changes
					// so we have to recalculate all
					foreach( DataRow dr in dtLinTank.Rows ) {
						dr.BeginEdit();
						idx = 0;
						X = DtmMethodsBase.FloatParse(dr[colVsX].ToString());
						m =  ltm.ScaledTable.FindXPt(X,out idx);
						if ( m == LinTable.Matching.exactMatch) {
							float pctVal = ltm.PercentTable.Pts[idx].X;
							dr[colDist] = ltm.GetDisplayedDistance( pctVal );
							dr[colFh] = ltm.GetDisplayedHeight( pctVal );
							dr[colAbglPc] = ltm.GetDisplayedPercent( pctVal );
							dr[colLinPc] = ltm.GetDisplayedLinPercent( pctVal );
							dr[colScaled] = ltm.GetDisplayedScaled( pctVal );
							ltm.ScaledTable.FindXPt(X,out idx);
							dr["Id"] = idx;
						} 
						dr.EndEdit();
					}
					if( bNoRefreshOrg == false) bNoRefresh = false;
				}
				ShowPicture();
			}
		}

		/// <summary>
		/// Runs before the row is removed, matching the point by X. If the manager then finds that
		/// the vessel height is below the upper adjustment height, it moves the adjustment back to
		/// the maximum distance and the vessel height.
		/// </summary>
		private void dtDataTable_RowDeleting(object sender, DataRowChangeEventArgs e) { //#4 VAR
			Int32 idx = 0;
			float X = DtmMethodsBase.FloatParse(e.Row[colVsX].ToString()); 
			LinTable.Matching m =  ltm.ScaledTable.FindXPt(X,out idx); 
			if ( m == LinTable.Matching.exactMatch) { 
				ltm.DeleteTablePoint( idx );
				if (ltm.VesselH - ltm.Adj100Height < 0)
					ltm.ChangeHeight(ltm.MaxDistance, ltm.Adj0Height, ltm.VesselH);
				// The rows after the deleted point move up one place in the table.
				bool bNoRefreshOrg = bNoRefresh;
				bNoRefresh = true;
				foreach (DataRow r in ((DataTable)sender).Rows)
					if (r != e.Row && r.RowState != DataRowState.Deleted && !(r["Id"] is System.DBNull) && (Int32)r["Id"] > idx)
						r["Id"] = (Int32)r["Id"] - 1;
				bNoRefresh = bNoRefreshOrg;
			}
			ShowPicture(); // this is a row changing !
			
		}
		/// <summary>
		/// Charts the percent table with the two adjustment positions marked. For example,
		/// MaxDistance 10, AdjDist0 9 and VesselH 8 give a lower mark at 12.5 percent.
		/// </summary>
		private void ShowPicture() {
            double[] x = new double[ltm.PercentTable.Pts.Count];
            double[] y = new double[ltm.PercentTable.Pts.Count];

            for ( int i=0; i<ltm.PercentTable.Pts.Count; i++)
            {
                x[i] = ltm.PercentTable.Pts[i].X;
                y[i] = ltm.PercentTable.Pts[i].Y;
            }
            try
            {
                // #1
                float adjLowerPct = (ltm.MaxDistance - ltm.AdjDist0) / ltm.VesselH * 100.0f;
                float adjUpperPct = (ltm.MaxDistance - ltm.AdjDist100) / ltm.VesselH * 100.0f;

                string ueberschriftV = "V %";
                string ueberschriftH = "H %";

                // The axis labels take the first letter of the dictionary texts; without a
                // dictionary, "H %" and "V %" are used.
                if(arg.Dictionary!=null)
                {
                    ueberschriftH = arg.Dictionary.Text("78").Substring(0, 1) + " %";
                    ueberschriftV = arg.Dictionary.Text("2610").Substring(0, 1) + " %";
                }

                pictureBoxLtb.Image = LintabGraphFlex80.GetBitmap(x, y, pictureBoxLtb.Width, pictureBoxLtb.Height,
                                      Color.White, false, (double)adjLowerPct,
                                      (double)adjUpperPct, nameX: ueberschriftH, nameY: ueberschriftV);
            }
            catch( Exception ){ pictureBoxLtb.Image = null; }
		}

		/// <summary>
		/// Stores the chosen precision in the manager and the device variable, and marks that
		/// variable as changed offline. It then rebuilds every column style so that Y and Scaled
		/// use the new format.
		/// </summary>
		private void sgScalingfmt_ValueChanged(object sender, System.EventArgs e) { // #4 VAR
			volumeFmt = "0." + new string('0', sgScalingfmt.CurrentValueId);
			ltm.ScalingFormat = sgScalingfmt.CurrentValueId;
			arg.Variables.GetVariable( func.GetParNameScalingFormat(arg) ).ValueInt = sgScalingfmt.CurrentValueId;
			arg.Variables.GetVariable( func.GetParNameScalingFormat(arg) ).SetOfflineChanged();

			// Änderungen der Präzision für Skalierung übernehmen
			DataTable dtLinTank = dataGrid1.DataTableSource;
			delegateGetColorRowCol cp = new delegateGetColorRowCol(dataGrid1.MyGetColorRowCol); 
			int iNrColumn = dtLinTank.Columns.Count;
			m_dgts.GridColumnStyles.Clear();
			for (int i=0;i<iNrColumn;i++)
			{
				DataGridColoredTextBoxColumn tbc = new DataGridColoredTextBoxColumn(cp, i);
				tbc.MappingName = dtLinTank.Columns[i].ColumnName;
				tbc.NullText = "";
				// Here the columns get a fixed width of 100 instead of the split width used in
				// initPage.
				tbc.Width = 100;
				tbc.Alignment = HorizontalAlignment.Right;
				if (i == colVsY) tbc.Format = volumeFmt;
				else if (i == colScaled) tbc.Format = volumeFmt;
				else if ( (i == colVsX) || (i == colDist) || (i == colFh) ) tbc.Format = lengthFmt;
				else if ( (i == colAbglPc) || (i == colLinPc) ) tbc.Format = "0.00";
				m_dgts.GridColumnStyles.Add(tbc);
			}
			m_dgts.GridColumnStyles[colDist].Width = 0;
			m_dgts.GridColumnStyles[colFh].Width = 0;
			m_dgts.GridColumnStyles[colAbglPc].Width = 0;
			m_dgts.GridColumnStyles[colLinPc].Width = 0;
			m_dgts.GridColumnStyles[colScaled].Width = 0;

			dataGrid1.DataSource = dtLinTank;
			dataGrid1.TableStyles.Add( m_dgts );
			ShowTable(null);
		}

		/// <summary>
		/// Stretches the grid down to 12 pixels above the bottom of the edit panel; its top and
		/// width do not change.
		/// </summary>
		private void LinearizationAssistentTankTablePage2_Resize(object sender, EventArgs e) {
			dataGrid1.Height = panelEdit.Height - dataGrid1.Top - 12;
		}

		/// <summary>
		/// Stores the new scaling unit in the manager and the device variable, then updates the
		/// unit shown in the Y and Scaled captions before refilling the grid.
		/// </summary>
		private void sgScalingUnit_ValueChanged(object sender, EventArgs e) { //#4 VAR
			ltm.ScalingUnit = sgScalingUnit.CurrentValueId;
			arg.Variables.GetVariable( func.GetParNameScalingUnit(arg) ).ValueInt = sgScalingUnit.CurrentValueId;
			arg.Variables.GetVariable( func.GetParNameScalingUnit(arg) ).SetOfflineChanged();

			// HART and Modbus devices also get the unit group selection updated to match the new
			// unit.
			if (func.IsHart(arg) || func.IsModbus(arg) )
				func.SetScalingUnitGroupSel_Level(arg);

			UnitList list = new UnitList( arg.Context.TypeData.UnitTableSelection );
			volumeUnit = list.Unit( arg.Variables.GetVariable( func.GetParNameScalingUnit(arg) ).ValueInt  );
			DataTable dtLinTank = (DataTable)dataGrid1.DataSource;
			dtLinTank.Columns["Y"].Caption = arg.Dictionary.Text("2610") + " [" + volumeUnit + "]";
			dtLinTank.Columns["Scaled"].Caption = arg.Dictionary.Text("10") + " [" + volumeUnit + "]";

			ShowTable( null );
		}
		
		/// <summary>
		/// After the user confirms, a new table is created for the current maximum distance and the
		/// scaled table is derived again before it is shown.
		/// </summary>
		private void menuItemDeleteList_Click_1(object sender, System.EventArgs e) { //#4 VAR
			if( arg.Context.SpecificFunctionContext.FdtMessageBox(arg.Dictionary.Text("Stefan_sId_121128_120222"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == DialogResult.Yes ) {
				ltm.CreateNewTable( ltm.MaxDistance );
				ltm.CalculateToScaledTank();
				ShowTable( null );
			}
		}

		/// <summary>
		/// Makes the grid's current row follow the row of the current cell when the two differ.
		/// </summary>
		private void dataGrid1_Click(object sender, System.EventArgs e) {
			int DataGridWithScrollRowNr = dataGrid1.CurrentRowIndex;
			int CellRowNr = dataGrid1.CurrentCell.RowNumber;
			if (DataGridWithScrollRowNr != CellRowNr) {
				dataGrid1.CurrentRowIndex = CellRowNr;
			} 
		}

		/// <summary>
		/// The grid removes the row, which raises dtDataTable_RowDeleting, and that handler updates
		/// the manager.
		/// </summary>
		private void menuItemDeleteLine_Click(object sender, System.EventArgs e) {
			dataGrid1.DeleteCurrentLine(); 
		}

		private void dataGrid1_ShowContextMenu(object sender, System.Drawing.Point pCurrentPosition ) {
			contextMenu1.Show(dataGrid1, pCurrentPosition);
		}

		/// <summary>
		/// Saving needs private dialogs to be enabled; otherwise only a warning is shown.
		/// </summary>
		private void menuItemSave_Click(object sender, System.EventArgs e) {
			if (arg.Context.PrivateDialogEnabled == false) {
				arg.Context.SpecificFunctionContext.FdtExclamationBox( arg.Dictionary.Text("26") );
				return;
			}

			SaveFileDialog saveFileDialog = new SaveFileDialog(); // Instanz der  Windows-Klasse SaveFileDialog erzeugen 
			saveFileDialog.CheckPathExists = true; //fehlermeldung falls Pfad nicht existiert
			saveFileDialog.ValidateNames = true;  // Ueberpruefung auf Dateinamen 
			saveFileDialog.OverwritePrompt = true; // Warnung, falls Datei schon vorhanden ist 
			saveFileDialog.Filter = "Table (*.txt) | *.txt"; // Filter fuer die anzuzeigenden Dateien
			saveFileDialog.AddExtension = true; //Anfuegen der Extension wenn Name ohne "txt" angegeben wird
			saveFileDialog.DefaultExt = ".txt"; //default Extension ".txt" ist "txt"
				
			if (saveFileDialog.ShowDialog() == DialogResult.OK)	{
				FileInfo fil = new FileInfo(saveFileDialog.FileName);
				FileStream fileStream = fil.Create();
				StreamWriter writer = new StreamWriter( fileStream );
				// Writes one scaled point per line, with X in the length format padded to 13
				// characters and then Y in the volume format. For example, 1.5 and 12 with "0.00"
				// and "0.000" give "1.50" followed by ten spaces and "12.000". menuItemLoad reads
				// this layout back.
				for (int i = 0; i < ltm.ScaledTable.Pts.Count; i++)	{
					string sLine = ltm.ScaledTable.Pts[i].X.ToString( lengthFmt ).PadRight(13,' ') + " " + ltm.ScaledTable.Pts[i].Y.ToString( volumeFmt );
					writer.WriteLine( sLine );
				}
				writer.Flush();
				writer.Close();
			}
		}
	       
		/// <summary>
		/// Reads whitespace- or semicolon-separated X Y pairs, one per line, and replaces the table
		/// only if at least one point has a positive X. A line starting with "*" or with other than
		/// two fields stops the read and leaves the table unchanged.
		/// </summary>
		private void menuItemLoad_Click(object sender, EventArgs e) { //#4 VAR
			if (arg.Context.PrivateDialogEnabled == false) {
				arg.Context.SpecificFunctionContext.FdtExclamationBox( arg.Dictionary.Text("26") );
				return;
			}
            bool tableLaden = false; 
			OpenFileDialog openFileDialog = new OpenFileDialog(); // Instanz der  Windows-Klasse OpenFileDialog erzeugen
			openFileDialog.CheckPathExists = true; //fehlermeldung falls Pfad nicht existiert
			openFileDialog.ValidateNames = true;  // Ueberpruefung auf Dateinamen 
			openFileDialog.Filter = "Table (*.txt) | *.txt"; // Filter fuer die anzuzeigenden Dateien
			openFileDialog.AddExtension = true; //Anfuegen der Extension wenn Name ohne "txt" angegeben wird
			openFileDialog.DefaultExt = ".txt"; //default Extension ".txt" ist "txt"
			
			if (openFileDialog.ShowDialog() == DialogResult.OK) {
				try {
					FileInfo fil = new FileInfo(openFileDialog.FileName);
					FileStream fileStream = fil.OpenRead();
					StreamReader reader = new StreamReader( fileStream );
					string[] parts;
					ArrayList lines = new ArrayList();
					float maxH = 0;
					string line = reader.ReadLine();
					while(line!=null) {
						// Semicolons and tabs become spaces and runs of spaces are reduced to one,
						// so "1.50;;12.000" becomes "1.50 12.000" and splits into two fields.
						line = line.Replace(";", " " );
						line = line.Replace("\t", " " );
						string newline = line.Replace("  ", " ");
						while (line != newline) {
							line = newline;
							newline = line.Replace("  ", " ");
						}
						line = newline.Trim();
						if (line != "") {
							if (line.StartsWith("*") == true) {
								arg.Context.SpecificFunctionContext.FdtInfoBox( arg.Dictionary.Text("3337") );
								tableLaden = false; //Bug 6081-01 1/1 Variable neu auf false gesetzt, falls Fehler beim Laden einer TXT-Datei
								break;
							}
							parts = line.Split(' ');
							if (parts.Length != 2) {
								arg.Context.SpecificFunctionContext.FdtInfoBox( arg.Dictionary.Text("3337") );
								tableLaden = false; //Bug 6081-01 2/3 Variable neu auf false gesetzt, falls Fehler beim Laden einer TXT-Datei
								break;
							}
                            LinTable.LinPoint newPt = new LinTable.LinPoint((float)DtmMethodsBase.DoubleParse(parts[0]), (float)DtmMethodsBase.DoubleParse(parts[1]));
							lines.Add(newPt);
							// tableLaden turns true only when a point's X exceeds the largest X
							// read so far, which starts at 0, so a file holding only X values of 0
							// or below loads nothing.
							if (newPt.X > maxH) {
								maxH = newPt.X;
                                tableLaden = true; //Bug 6881-01 3/3 Variable auf 'true' gesetzt, wenn die zu Beginn eingelesene Linkcurve auch eingelesen wird. Falls False ->true Abbruch der Tabellenfunktion
							}
						}
						line = reader.ReadLine();
					}

					reader.Close();
					if (tableLaden == true) {
                        
						// The new table is sized by the largest X read, and points with an X of 0
						// or below are skipped when it is filled.
						ltm.CreateNewTable( maxH );
						foreach (LinTable.LinPoint lp in lines) {
							if (lp.X > 0.0f) { // Bereich prüfen
								ltm.AddScaledTablePoint(lp.X, lp.Y);
							}
						}
						ShowTable( null );
					}
				} catch {
					arg.Context.SpecificFunctionContext.FdtInfoBox( arg.Dictionary.Text("3341") );
				}
			}
		
		}

		/// <summary>
		/// Unlocks the grid style whenever the current cell changes, then locks it again if the
		/// current row is the last row and its X rounds to 0. For example 0.4 rounds to 0 and is
		/// locked, while 0.6 rounds to 1 and stays editable.
		/// </summary>
		private void dataGrid1_CurrentCellChanged(object sender, EventArgs e) {
			Debug.WriteLine("dataGrid1_CurrentCellChanged " + bNoRefresh.ToString() );
			if (bNoRefresh == false) {
				m_dgts.ReadOnly = false;
				int tblNrOfRows = dataGrid1.DataTableSource.Rows.Count;
				int colNr = dataGrid1.CurrentCell.ColumnNumber;
				int rowNr = dataGrid1.CurrentCell.RowNumber;

				if (rowNr == tblNrOfRows - 1) {  // es wird eine Zeile markiert, dies ist  die letzte Tabelleneingabezeile
					// check abfrage für letzte Zeile, wenn wert nicht "" und wert null ist ( |x-0| < 1e-6) dann darf nix geändert werden. dann m_dgts.ReadOnly = true
					if ( dataGrid1[dataGrid1.CurrentCell.RowNumber, 0].ToString() != "" ) { 				
						if (Math.Abs(Math.Round( (double)dataGrid1[dataGrid1.CurrentCell.RowNumber, 0])) < 1e-6) {
							m_dgts.ReadOnly = true;  
						}
					}
				}
			}
		}
	}
}
