/*
 * Shows a linearization curve as a seven-column table in a grid control: the first two columns
 * hold the percent points, and the other five are computed from the curve. Initialize builds the
 * table, column styles and captions, then fillTab copies the curve's PercentTable points into
 * rows. Grid events lead to RefreshData, which runs CheckDataGridToErrors and, only when every
 * check passes, rewrites PercentTable from the grid rows and raises OnChanged. The bNoRefresh and
 * bChangingRow flags keep the handlers from acting while rows are bulk-loaded or derived cells are
 * written. Units, Application, ColumnSelection, the number formats and MaxValues are read by
 * Initialize, and Context is read by the help, save, load and clear handlers, so they are set
 * before those run.
 */
using System;
using System.Diagnostics;

using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.GUI;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank {

	public class LinTabEditorBar80 : System.Windows.Forms.UserControl {
		/// <summary>
		/// Column indexes into the DataTable built in Initialize. They must match the order of its
		/// Columns.Add calls, because fillTab, dtDataTable_RowChanged and the style setup address
		/// cells by these numbers.
		/// </summary>
		private const int colVsX = 0;
		private const int colVsY = 1;
		private const int colDist = 2;
		private const int colFh = 3;
		private const int colAbglPc = 4;
		private const int colLinPc = 5;
		private const int colScaled = 6;

		protected   string  sCaptionCol1;
		protected   string  sCaptionCol2;
		protected   string  sCaptionCol3;


		// Delegate definieren
		public delegate void OnCurrentRowChangedEvent(int row);


		// OnChanged-Ereignis
		public event TankEditBase.OnChangedEventHandler				OnChanged;
		// OnCurrentRowChangedEvent-Ereignis
		public event LinTabEditorBar80.OnCurrentRowChangedEvent		OnCurrentRowChanged;


		/// <summary>
		/// Curve being edited. Initialize replaces the placeholder made by the constructor, and
		/// RefreshData rewrites its PercentTable points from the grid after each fully valid check.
		/// </summary>
		private GUI.LinTabManagerBar				curve;
		private DtmContext							context;
		private System.Windows.Forms.DataGridTableStyle m_dgts;
		private float m_fOldValueX, m_fOldValueY;
		/// <summary>
		/// Last row index reported through OnCurrentRowChanged; the event fires only when the
		/// grid's current row differs from it.
		/// </summary>
		private	int			currentRow = 0;
		/// <summary>
		/// When false, clearing the whole table first asks for confirmation with
		/// m_sChangingEnabledMessage.
		/// </summary>
		protected	bool	m_bChangingEnabled;
		protected	string	m_sChangingEnabledMessage;
		/// <summary>
		/// Allowed ranges of X (column 0) and Y (column 1). The X bounds also mark the locked end
		/// rows, and a cleared table is reseeded with the points (min1, min2) and (max1, max2).
		/// </summary>
		protected	double	dMinValCol1  = 0;
		protected	double	dMaxValCol1  = 100;
		protected	double	dMinValCol2  = 0;
		protected	double	dMaxValCol2  = 100;
		/// <summary>
		/// Row limit. Initialize hands it to the grid as MaxRowsAllowed, and CheckDataGridToErrors
		/// reports a table with more rows.
		/// </summary>
		protected	int		iMaxValues   = 33;
		/// <summary>
		/// Device limits for X, checked in addition to the column 0 range; with these defaults no
		/// finite value triggers them.
		/// </summary>
		protected	double	dMinInputVal = double.MinValue;
		protected	double	dMaxInputVal = double.MaxValue;
		/// <summary>
		/// When true, the maximum X may appear in several rows, and the last row is locked instead
		/// of the row holding the maximum.
		/// </summary>
		protected   bool bShowAllValues=false;
		/// <summary>
		/// When true, no X cell is locked at the end points.
		/// </summary>
		protected   bool bAllValuesEditable=false;
		private		Color	selectionBackColor;
		protected	string 	sFormat = "0.000";
		protected	string 	sFormatDecive = "0.000";
		protected	string 	sFormatScaled = "0.000";
		/// <summary>
		/// Set while rows are bulk-loaded or reseeded, so that CurrentCellChanged and RefreshData
		/// do nothing until the table is complete.
		/// </summary>
		protected	bool	bNoRefresh=false;
		/// <summary>
		/// Parallel arrays: entry i of both gives the row and column of one error found by
		/// CheckDataGridToErrors; they are passed to the grid for the error icon.
		/// </summary>
		private		int[]	iaErrorListRow, iaErrorListCol;
		/// <summary>
		/// Result of the last CheckDataGridToErrors run, exposed through CorrectData.
		/// </summary>
		protected	bool	bCorrectData=true;
		/// <summary>
		/// Its validity flag below is recomputed by the DynamicPercentValue setter.
		/// </summary>
		protected	string 	sDynamicPercentValue = "50";
		protected	bool	bDynamicPercentValueValid;
				   

		private		string picturePath			= null;
		protected	string sDeviceUnit			= "m";
		protected	string sScaledUnit			= "%";
		protected	string sFlowUnit			= "m³/h";
		/// <summary>
		/// When false and the application is not Flow, Initialize hides the FillHeight column.
		/// </summary>
		protected	bool   sDeviceUnitDistance	= false;

		protected DtmLibrary.P3BarFunctions.Application sApplication;

		private ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary;
		private bool maximizeTable = false;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar dataGrid1;
		/// <summary>
		/// Answer given to the grid's CurrentLineDeleting event.
		/// </summary>
		private bool bDeletingAllowed		= true;
		/// <summary>
		/// Re-entry guard: writing derived cells inside dtDataTable_RowChanged raises RowChanged
		/// again, and this flag makes that nested call return at once.
		/// </summary>
		private bool bChangingRow			= false;

		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemDeleteLine;
		private System.Windows.Forms.MenuItem menuItemDeleteList;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.RichTextBox rtMessages;
		private System.Windows.Forms.MenuItem menuItemLoad;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemSeparator2;
		private System.Windows.Forms.MenuItem menuItemSeparator3;
		private System.Windows.Forms.MenuItem menuItemGetValue;
		private System.Windows.Forms.MenuItem menuItemSeparator4;


				
		/// <summary>
		/// EDIT shows X, Y and Distance, with X and Y editable and a context menu; VIEW shows only
		/// the three percent and scaled columns, all read-only.
		/// </summary>
		private LinTabEditorBar80.UseTableAs columnSelection;

		// Methoden

		public enum UseTableAs:int {
			EDIT=0,
			VIEW=1
		}



		/// <summary>
		/// Gives curve an object before Initialize replaces it; the selection color is a pale
		/// yellow that Initialize passes to the grid.
		/// </summary>
		public LinTabEditorBar80() {
			// Dieser Aufruf ist für den Designer erforderlich.
			InitializeComponent();

			curve = new LinTabManagerBar();

			m_bChangingEnabled  = true;
			bNoRefresh			= false;

			bDynamicPercentValueValid = false;

			selectionBackColor = Color.FromArgb(0xff,0xff,0xc0);
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			this.dataGrid1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItemDeleteLine = new System.Windows.Forms.MenuItem();
			this.menuItemDeleteList = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator3 = new System.Windows.Forms.MenuItem();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemLoad = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator4 = new System.Windows.Forms.MenuItem();
			this.menuItemGetValue = new System.Windows.Forms.MenuItem();
			this.rtMessages = new System.Windows.Forms.RichTextBox();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGrid1
			// 
			this.dataGrid1.AllowSorting = false;
			this.dataGrid1.AllRowsCanBeEmpty = false;
			this.dataGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.dataGrid1.CaptionBackColor = System.Drawing.SystemColors.Control;
			this.dataGrid1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dataGrid1.CaptionForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.CaptionText = "Linearisierungstabelle";
			this.dataGrid1.CaptionVisible = false;
			this.dataGrid1.DataMember = "";
			this.dataGrid1.ErrorIcon = null;
			this.dataGrid1.ErrorListCol = new int[0];
			this.dataGrid1.ErrorListRow = new int[0];
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Location = new System.Drawing.Point(0, 0);
			this.dataGrid1.MaxRowsAllowed = -1;
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.NotDeletableValueMax = 100;
			this.dataGrid1.NotDeletableValueMin = 0;
			this.dataGrid1.RowHeaderColNr = -1;
			this.dataGrid1.Size = new System.Drawing.Size(264, 328);
			this.dataGrid1.TabIndex = 0;
			this.dataGrid1.CurrentLineDeleting += new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar.CurrentLineDeletingEvent(this.dataGrid1_CurrentLineDeleting);
			this.dataGrid1.DataTableCleared += new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar.DataTableClearedEvent(this.dataGrid1_DataTableCleared);
			this.dataGrid1.ShowContextMenu += new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar.ShowContextMenuEvent(this.dataGrid1_ShowContextMenu);
			this.dataGrid1.Click += new System.EventHandler(this.dataGrid1_Click);
			this.dataGrid1.CurrentLineDeleted += new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar.CurrentLineDeletedEvent(this.dataGrid1_CurrentLineDeleted);
			this.dataGrid1.VerifyAndRefreshData += new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar.VerifyAndRefreshDataEvent(this.dataGrid1_VerifyAndRefreshData);
			this.dataGrid1.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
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
			// menuItemDeleteLine
			// 
			this.menuItemDeleteLine.Index = 0;
			this.menuItemDeleteLine.Text = "Zeile Löschen";
			this.menuItemDeleteLine.Click += new System.EventHandler(this.menuItemDeleteLine_Click);
			// 
			// menuItemDeleteList
			// 
			this.menuItemDeleteList.Index = 1;
			this.menuItemDeleteList.Text = "Tabelle Löschen";
			this.menuItemDeleteList.Click += new System.EventHandler(this.menuItemDeleteList_Click);
			// 
			// menuItemSeparator2
			// 
			this.menuItemSeparator2.Index = 2;
			this.menuItemSeparator2.Text = "-";
			// 
			// menuItemNew
			// 
			this.menuItemNew.Index = 3;
			this.menuItemNew.Text = "Neu";
			this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
			// 
			// menuItemSeparator3
			// 
			this.menuItemSeparator3.Index = 4;
			this.menuItemSeparator3.Text = "-";
			// 
			// menuItemSave
			// 
			this.menuItemSave.Index = 5;
			this.menuItemSave.Text = "Tabelle Speichern";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			// 
			// menuItemLoad
			// 
			this.menuItemLoad.Index = 6;
			this.menuItemLoad.Text = "Tabelle Laden";
			this.menuItemLoad.Click += new System.EventHandler(this.menuItemLoad_Click);
			// 
			// menuItemSeparator4
			// 
			this.menuItemSeparator4.Index = 7;
			this.menuItemSeparator4.Text = "-";
			this.menuItemSeparator4.Visible = false;
			// 
			// menuItemGetValue
			// 
			this.menuItemGetValue.Enabled = false;
			this.menuItemGetValue.Index = 8;
			this.menuItemGetValue.Text = "Wert übernehmen";
			this.menuItemGetValue.Visible = false;
			this.menuItemGetValue.Click += new System.EventHandler(this.menuItemGetValue_Click);
			// 
			// rtMessages
			// 
			this.rtMessages.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.rtMessages.BackColor = System.Drawing.Color.LightCoral;
			this.rtMessages.Location = new System.Drawing.Point(272, 120);
			this.rtMessages.Name = "rtMessages";
			this.rtMessages.ReadOnly = true;
			this.rtMessages.Size = new System.Drawing.Size(120, 128);
			this.rtMessages.TabIndex = 2;
			this.rtMessages.Text = "rtMessages";
			this.rtMessages.Visible = false;
			// 
			// LinTabEditorFlex80
			// 
			this.Controls.Add(this.rtMessages);
			this.Controls.Add(this.dataGrid1);
			this.Name = "LinTabEditorFlex80";
			this.Size = new System.Drawing.Size(400, 328);
			this.Click += new System.EventHandler(this.LinTabEditor_Click);
			this.Resize += new System.EventHandler(this.LinTabEditor_Resize);
			this.Load += new System.EventHandler(this.LinTabEditor_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Rueckgabe der aktuellen Werte
		/// </summary>
		public LinTabManagerBar GetData() {
			// Returns the curve whose PercentTable RefreshData updates after each valid check.
			return curve;
		}




		/// <summary>
		/// Ausfüllen der Tabelle
		/// </summary>
		public void Initialize(LinTabManagerBar curve, AssiStep step, string picturePath, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary) {
			// The step argument is not used; this overload forwards to the three-argument version.
			Initialize(curve, picturePath, dictionary);
		}

		/// <summary>
		/// Builds the table, styles and captions, binds them to the grid, then fills the rows from
		/// the curve. The handlers read dataGrid1.DataTableSource, m_dgts and dictionary, so this
		/// runs before any grid interaction.
		/// </summary>
		public void Initialize(LinTabManagerBar curve, string picturePath, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary) {
			this.curve = curve;
			this.dictionary = dictionary;
			this.picturePath = picturePath;
			// Clears any message left from a previous table.
			rtMessages.Text = "";

			DataTable dt = new DataTable("LinTank");
			dt.Columns.Add("X", typeof(double));
			dt.Columns.Add("Y", typeof(double));
			dt.Columns.Add("Distance", typeof(double));
			dt.Columns.Add("FillHeight", typeof(double));
			dt.Columns.Add("AdjPercent", typeof(double));
			dt.Columns.Add("AdjLinPercent", typeof(double));
			dt.Columns.Add("Scaled", typeof(double));

			// Each caption joins two dictionary texts with a line break, then the unit in
			// brackets.
			dt.Columns["X"].Caption        = dictionary.Text("devA_sId_121114_160359") + "\n" + dictionary.Text("78") + " [%]";
			dt.Columns["Y"].Caption        = dictionary.Text("devA_sId_121114_160359") + "\n" + dictionary.Text("2610") + " [%]";

			// The device unit's number in the level unit list decides between two Distance
			// captions, depending on whether it is a pressure unit.
			DtmLibrary.UnitList	unitList = new DtmLibrary.UnitList(DtmLibrary.UnitList.Table.LEVEL);
			int unitNo = unitList.UnitNo(sDeviceUnit);

			if ( DtmLibrary.UnitConversionTable.IsPressureUnit(unitNo) )
				dt.Columns["Distance"].Caption = dictionary.Text("devA_sId_121114_160359") + "\n" + dictionary.Text("10144") + " [" + sDeviceUnit + "]";
			else
				dt.Columns["Distance"].Caption = dictionary.Text("devA_sId_121114_160359") + "\n" + dictionary.Text("2003") + " [" + sDeviceUnit + "]";

			// In the Flow application the FillHeight column is labeled with the flow unit,
			// otherwise with the device unit.
			if (sApplication == DtmLibrary.P3BarFunctions.Application.Flow)
				dt.Columns["FillHeight"].Caption = dictionary.Text("devB_sId_130326_110816") + " \n" + dictionary.Text("57") + " [" + sFlowUnit + "]";
			else
				dt.Columns["FillHeight"].Caption = dictionary.Text("devB_sId_130326_110816") + " \n" + dictionary.Text("2003") + " [" + sDeviceUnit + "]";

			
			dt.Columns["AdjPercent"].Caption = dictionary.Text("devB_sId_130326_110816") + " \n" + dictionary.Text("9") + " [%]";
			dt.Columns["AdjLinPercent"].Caption = dictionary.Text("devB_sId_130326_110816") + " \n" + dictionary.Text("11") + " [%]";
			dt.Columns["Scaled"].Caption = dictionary.Text("devB_sId_130326_110816") + " \n" + dictionary.Text("10") + " [" + sScaledUnit + "]";

			// All columns accept DBNull so new, half-filled rows can exist; CheckDataGridToErrors
			// reports empty X or Y cells instead.
			dt.Columns["X"].AllowDBNull =
			dt.Columns["Y"].AllowDBNull =
			dt.Columns["Distance"].AllowDBNull =
			dt.Columns["FillHeight"].AllowDBNull =
			dt.Columns["AdjPercent"].AllowDBNull =
			dt.Columns["AdjLinPercent"].AllowDBNull =
			dt.Columns["Scaled"].AllowDBNull =				true;

			// The view is sorted by X, so grid rows appear in ascending X. The neighbor-based
			// duplicate check in CheckDataGridToErrors depends on this order.
			dt.DefaultView.Sort = "X";
			dt.RowChanged += new System.Data.DataRowChangeEventHandler(this.dtDataTable_RowChanged);

			m_dgts = new System.Windows.Forms.DataGridTableStyle(); 
			// The style applies to the table by its name "LinTank", set above.
			m_dgts.MappingName = "LinTank";    
			
			int iColCount = dt.Columns.Count;
			dataGrid1.SelectionBackColor = selectionBackColor;

			DataGridColoredTextBoxColumn textCol;
			// Each column gets this delegate so it can ask the grid for a cell's color by row and
			// column.
			delegateGetColorRowCol delGetColor = new delegateGetColorRowCol(dataGrid1.MyGetColorRowCol);

			// Half of the width left after the row header and a 22-pixel margin, capped at 100.
			// For example, a width of 264 with a 35-pixel header gives (264-35-22)/2 = 103, which
			// is cut to 100.
			int iColWidth= (dataGrid1.Width-dataGrid1.RowHeaderWidth-22)/2;
			// maximale Spaltenbreite begrenzen
			if (iColWidth>100)
				iColWidth=100;	
		   
			for(int i=0; i<iColCount; i++) {
				// Only EDIT columns get the context menu.
				if ( columnSelection == UseTableAs.VIEW )
					textCol = new DataGridColoredTextBoxColumn(delGetColor,i);
				else
					textCol = new DataGridColoredTextBoxColumn(delGetColor,i, contextMenu1);

				textCol.MappingName = dt.Columns[i].ColumnName;     
				textCol.NullText    = "";
				textCol.Width       = iColWidth;
				textCol.Alignment	= System.Windows.Forms.HorizontalAlignment.Right;

				switch ( i ) {
					case colVsX:
					case colVsY:
					case colAbglPc:
					case colLinPc:
					 textCol.Format = sFormat;
						break;
					case colDist:
					case colFh:
						textCol.Format = sFormatDecive;
						break;
					case colScaled:
						textCol.Format = sFormatScaled;
						break;
				}
			 
				m_dgts.GridColumnStyles.Add(textCol);	  
			}

			// The data source is bound first and the style added after it; the ReadOnly and Width
			// settings below go through the styles now owned by the grid.
			dataGrid1.DataSource = dt;	  		   

			dataGrid1.TableStyles.Add(m_dgts);

			// Derived columns are never editable; only X and Y in EDIT mode accept input.
			m_dgts.GridColumnStyles[colDist].ReadOnly = true;
			m_dgts.GridColumnStyles[colFh].ReadOnly = true;
			m_dgts.GridColumnStyles[colAbglPc].ReadOnly = true;
			m_dgts.GridColumnStyles[colLinPc].ReadOnly = true;
			m_dgts.GridColumnStyles[colScaled].ReadOnly = true;

			if (columnSelection == UseTableAs.EDIT) {
				m_dgts.GridColumnStyles[colVsX].ReadOnly = false;
				m_dgts.GridColumnStyles[colVsY].ReadOnly = false;
				// A width of 0 hides a column.
				m_dgts.GridColumnStyles[colFh].Width = 0;
				m_dgts.GridColumnStyles[colAbglPc].Width = 0;
				m_dgts.GridColumnStyles[colLinPc].Width = 0;
				m_dgts.GridColumnStyles[colScaled].Width = 0;
			}
			if (columnSelection == UseTableAs.VIEW) {
				m_dgts.GridColumnStyles[colVsX].ReadOnly = true;
				m_dgts.GridColumnStyles[colVsY].ReadOnly = true;
				m_dgts.GridColumnStyles[colFh].Width = 0;
				m_dgts.GridColumnStyles[colVsX].Width = 0;
				m_dgts.GridColumnStyles[colVsY].Width = 0;
				m_dgts.GridColumnStyles[colDist].Width = 0;
			}
			// FillHeight stays visible only for a device distance unit or the Flow application.
			if (!sDeviceUnitDistance && sApplication != DtmLibrary.P3BarFunctions.Application.Flow)
				m_dgts.GridColumnStyles[colFh].Width = 0;

			if (maximizeTable)
				dataGrid1.Width = this.Width;

			// Empty error lists, so the first CurrentCellChanged finds no errors to unlock.
			iaErrorListRow = new int[0];
			iaErrorListCol = new int[0];

			// OK or Warning Picture
			Icon icon = new Icon(System.IO.Path.Combine(picturePath, "invalide value.ico"));
			// The error icon is read from picturePath and scaled to 16x16; Initialize cannot
			// complete unless the file exists there.
			icon = new Icon(icon,16,16);
			dataGrid1.ErrorIcon = icon;


			// fillTab ends by calling dataGrid1_CurrentCellChanged, so the table is validated once
			// right after loading.
			fillTab();
			menuItemDeleteLine.Text = dictionary.Text("devA_sId_2");
			menuItemDeleteList.Text = dictionary.Text("devA_sId_7");
			menuItemNew.Text		= dictionary.Text("112");
			menuItemSave.Text       = dictionary.Text("5332");
			menuItemLoad.Text       = dictionary.Text("5331");
			menuItemGetValue.Text	= dictionary.Text("devA_sId_344");
			dataGrid1.CaptionText    = dictionary.Text("4204");
			
			// Set last, from the iMaxValues value at this point.
			dataGrid1.MaxRowsAllowed = iMaxValues;
		}

		/// <summary>
		/// Switches the two delete entries to another text pair and hides "new" and its separator
		/// when true; false restores the texts Initialize set. Needs the dictionary from
		/// Initialize.
		/// </summary>
		public void SetFalseSignalText(bool bFalseSignal) {
			if(bFalseSignal) {
				menuItemDeleteLine.Text = dictionary.Text("devA_sId_125");
				menuItemDeleteList.Text = dictionary.Text("devA_sId_126");
				menuItemNew.Visible = false;
				menuItemSeparator3.Visible = false;
			}
			else {
				menuItemDeleteLine.Text = dictionary.Text("devA_sId_2");
				menuItemDeleteList.Text = dictionary.Text("devA_sId_7");
				menuItemNew.Visible = true;
				menuItemSeparator3.Visible = true;
			}
		}

		/// <summary>
		/// Bauen eines Bitmaps (Dummy-Methode zwecks WaitWindowFDT)
		/// </summary>
		public Bitmap GetBitmap() {
			// Returns a blank 10x10 bitmap; nothing of the table is drawn.
			return new Bitmap(10, 10);
		}

		/// <summary>
		/// Blank bitmap of the requested size.
		/// </summary>
		public Bitmap GetBitmap(int width, int height) {
			return new Bitmap(width, height);
		}

		/// <summary>
		/// Highlight and Label always return empty strings.
		/// </summary>
		public string Highlight {
			get { return ""; } 
		}
		public string Label {
			get { return ""; } 
		}



		/// <summary>
		/// Die 'Changed'-Routine des Editors wird aufgerufen
		/// </summary>
		private void SendOnChanged() {
			// Called only from RefreshData, after a valid table has been written back to the
			// curve.
			if (OnChanged != null)
				OnChanged(this);
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Hilfe-Eigenschaften in der Oberfläche setzen.
		/// </summary>
		public void SetHelp(HelpProvider hp, string link) {
			// Context must already be set; help is shown only when private dialogs are enabled.
			hp.SetHelpNavigator(dataGrid1,	 HelpNavigator.Topic);
			hp.SetHelpKeyword(dataGrid1,	link);
			hp.SetShowHelp(dataGrid1,	 context.PrivateDialogEnabled);
		}




		/// <summary>
		/// Ausfüllen der Tabelle
		/// </summary>
		private void fillTab() {
			// Rebuilds every row from curve.PercentTable: X and Y come from the points, and the
			// five other columns are computed by the curve from X. bNoRefresh and NoOnPaintRefresh
			// keep validation and repaints off during the load.
			DataTable dt = dataGrid1.DataTableSource;
			if (curve != null && dt != null) {
				bNoRefresh = true;
				dataGrid1.NoOnPaintRefresh = true;

				dt.Clear();
				if (curve != null) {

					int numberOfPoints = curve.PercentTable.Pts.Count;


					// BeginLoadData and EndLoadData bracket the bulk add.
					dt.BeginLoadData();
					for (int i=0; i < numberOfPoints; i++) {
						DataRow dr;
						dr = dt.NewRow();
						// X and Y are stored from their sFormat text, so the table holds them
						// rounded to that format; with "0.000", 12.34567 is stored as 12.346.
						dr[0] = curve.PercentTable.Pts[i].X.ToString(sFormat);
						dr[1] = curve.PercentTable.Pts[i].Y.ToString(sFormat);
						float stuetz = curve.PercentTable.Pts[i].X;
						// Distance is X percent of the vessel height minus the socket height; for
						// VesselH 10, X 50 and SocketH 0.5 it is 10*50/100 - 0.5 = 4.5.
						dr[colDist] = curve.VesselH*stuetz/100d - curve.SocketH;
						dr[colFh] = curve.GetDisplayedHeight(stuetz);
						dr[colAbglPc] = curve.GetDisplayedPercent(stuetz);
						dr[colLinPc] = curve.GetDisplayedLinPercent(stuetz);
						dr[colScaled] = curve.GetDisplayedScaled(stuetz);
						dt.Rows.Add(dr);
					}
					dt.EndLoadData();
				}
				// Painting and refresh are turned back on before the direct call below, so that
				// call validates the full table.
				dataGrid1.NoOnPaintRefresh = false;
				dataGrid1.ResizeColumns();
				bNoRefresh = false;

				dataGrid1_CurrentCellChanged(this, null);
			}
		}




		#region Events
		/// <summary>
		/// Wenn neuer Wert angezeigt wird
		/// </summary>
		private void dataGrid1_CurrentCellChanged(object sender, EventArgs e) {
			// Each cell move revalidates the table through RefreshData and then decides whether
			// the newly current cell may be edited.
			if (bNoRefresh==false) {
				this.RefreshData();

				// Editable by default; only X cells at the curve's end points are locked again
				// below.
				m_dgts.ReadOnly = false;

				// With the default bounds 0 and 100, an X cell holding 0 is locked, together with
				// either the cell holding 100 or, under bShowAllValues, the last row, so the curve
				// keeps its end points.
				if (dataGrid1.CurrentCell.ColumnNumber==0) {
					// An empty cell (DBNull) gives an empty string and skips the double casts.
					if (dataGrid1[dataGrid1.CurrentCell.RowNumber, 0].ToString()!="") {
						if(bAllValuesEditable==false) {
							if(bShowAllValues) {
								if ( ((double)dataGrid1[dataGrid1.CurrentCell.RowNumber, 0] == dMinValCol1) ||
									(dataGrid1.CurrentCell.RowNumber == curve.PercentTable.Pts.Count - 1) )
									m_dgts.ReadOnly = true;
							}
							else {
								if ( ((double)dataGrid1[dataGrid1.CurrentCell.RowNumber, 0] == dMinValCol1) ||
									((double)dataGrid1[dataGrid1.CurrentCell.RowNumber, 0] == dMaxValCol1) )
									m_dgts.ReadOnly = true;
							}
						}
					}

					// Wenn Fehler dann soll das erste Element des Fehlers bearbeitbar sein
					for (int i=0; i<iaErrorListRow.Length; i++)
						if ( iaErrorListCol.Length > i)
							if ( iaErrorListRow[i]==dataGrid1.CurrentCell.RowNumber
								&& iaErrorListCol[i]==dataGrid1.CurrentCell.ColumnNumber )
								m_dgts.ReadOnly = false;
				} // END

				// OnCurrentRowChanged-Ereignis
				if ( !(currentRow == dataGrid1.CurrentRowIndex) ) {
					// The new row is stored before the event is raised, so a nested change with
					// the same row does not report it again.
					currentRow = dataGrid1.CurrentRowIndex;
					if (OnCurrentRowChanged != null) OnCurrentRowChanged(currentRow);
				}
			}
		}

		/// <summary>
		/// Recomputes the five derived cells of a row after it changes, using the same formulas as
		/// fillTab.
		/// </summary>
		private void dtDataTable_RowChanged(object sender, DataRowChangeEventArgs e) {
			if (!bChangingRow) {
				bChangingRow = true;
				// bisher ändert sich nur der Distanchwert und dass auch nur im ScreenStyle
				// bei User Style kann sich der Distanzwert nicht ändern
				// somit muss für alle anderen Spalten eine Routine aufgerufen werden die den Linearisierungs-
				// typ mit berücksichtigt

				float x,y;
				DataRow dr = e.Row;

				// X and Y are read back as text and parsed to float.
				x = DtmLibrary.DtmMethodsBase.FloatParse(dr[0].ToString()); // in Prozent
				y = DtmLibrary.DtmMethodsBase.FloatParse(dr[1].ToString()); // in Prozent

				// Verschiebung der Columns *mit* Faktor 100 umzusetzen kostet zu viel Performance
				// STATT einfach zu hohe umso jeder row-changed Event die übrigen Spalten neu berechnen zu lassen
				// eine Routine aufgerufen die nur valide werte ausfüllt

				if(x!=m_fOldValueY) {
					// temp. old values speichern
					m_fOldValueX = x;
					// The row's X and Y are kept in m_fOldValueX and m_fOldValueY.
					m_fOldValueY = y;
				
					float stuetz = x;
					// Each of these writes raises RowChanged again, which the bChangingRow guard
					// turns away.
					dr[colDist] = curve.VesselH*x/100d - curve.SocketH;
					dr[colFh] = curve.GetDisplayedHeight(stuetz);
					dr[colAbglPc] = curve.GetDisplayedPercent(stuetz);
					dr[colLinPc] = curve.GetDisplayedLinPercent(stuetz);
					dr[colScaled] = curve.GetDisplayedScaled(stuetz);
				}
				
				// Released only after all derived cells are written.
				bChangingRow = false;
			}
		}

		/// <summary>
		/// Wenn Zeile gelöscht werden soll
		/// </summary>
		private void menuItemDeleteLine_Click(object sender, EventArgs e) {
			// The grid carries out the deletion; dataGrid1_CurrentLineDeleting answers its
			// CurrentLineDeleting event with bDeletingAllowed.
			dataGrid1.DeleteCurrentLine();
		}

		/// <summary>
		/// Wenn Tabelle gelöscht werden soll
		/// </summary>
		private void menuItemDeleteList_Click(object sender, EventArgs e) {
			// wenn Messung gestartet wurde soll Bestätigung der Löschung erfolgen
			if (!m_bChangingEnabled) {
				// When changes are disabled the user must confirm. OK also sets
				// m_bChangingEnabled, so later clears do not ask again; Cancel returns focus and
				// leaves the table as it is.
				if (context.SpecificFunctionContext.FdtQuestionBox(
					m_sChangingEnabledMessage,
					MessageBoxButtons.OKCancel)==DialogResult.OK)
					m_bChangingEnabled = true;
				else {
					this.Focus();
					return;
				}

			}
			// The grid's DataTableCleared event is handled by dataGrid1_DataTableCleared, which
			// reseeds the two end points.
			dataGrid1.ClearData();
		}

		/// <summary>
		/// Generelle Überprüfung der dataGrid1-Werte
		/// </summary>
		protected bool CheckDataGridToErrors() {
			// Checks every row. Each cell problem adds a row and column entry and a message at the
			// same index, so entry i of the error arrays matches scWarnings[i]. The row-count
			// warning is appended last, so that alignment holds for every cell error.
			bool bAllCheckOK = true;

			try
			{
				DataTable dt = dataGrid1.DataTableSource;

				System.Collections.Specialized.StringCollection scWarnings = new System.Collections.Specialized.StringCollection();
				string sMessage = "";

				// Iteration über dataGrid1
				int rows = dataGrid1.DataTableSource.Rows.Count;
				ArrayList alErrorListRow = new ArrayList();
				ArrayList alErrorListCol = new ArrayList();
				for (int row=0; row<rows; row++) {
					// Wenn irgendein Wert nicht korrekt ist
					if (dataGrid1[row, 0]==System.DBNull.Value ||
						dataGrid1[row, 1]==System.DBNull.Value) {
						// An empty X or Y gets a blank message: the cell is marked, but no text is
						// shown for it. Any empty cell skips the value checks for that row.
						if (dataGrid1[row, 0]==System.DBNull.Value) {
							alErrorListRow.Add(row);
							alErrorListCol.Add(0);
							scWarnings.Add(" ");
						}
						if (dataGrid1[row, 1]==System.DBNull.Value) {
							alErrorListRow.Add(row);
							alErrorListCol.Add(1);
							scWarnings.Add(" ");
						}
						bAllCheckOK = false;
					}
					else {
						// temps speichern
						double dTankMM = System.Math.Round((double)dataGrid1[row, 0],8);
						double dVessel = System.Math.Round((double)dataGrid1[row, 1],8);

						// STUETZ MUSS EINDEUTIG SEIN
						if (row < rows-1) { // Hinteres Element
							// Rows are sorted by X, so a duplicate sits next to its twin. Each row
							// of a pair is flagged once: the first here by the next-row check, the
							// second by the previous-row check. For X values 10, 20, 20, 30, rows
							// 1 and 2 are flagged. With bShowAllValues a repeated maximum X is
							// allowed.
							if ( dataGrid1[row+1, 0]!=System.DBNull.Value ) {
								if( dTankMM == System.Math.Round((double)dataGrid1[row+1, 0],8) ) {
									if(bShowAllValues && dTankMM == dMaxValCol1) {}
									else {
										alErrorListRow.Add(row);
										alErrorListCol.Add(0);
										// The message uses row+1 as a one-based row number.
										sMessage = dictionary.Text("devA_sId_4", ((double)dataGrid1[row, 0]).ToString(sFormat), (row+1).ToString());
										bAllCheckOK = false;
										scWarnings.Add(sMessage);
									}
								}
							}
						}

						// PREVIOUS
						if (row > 0) {   // vorderes Element
							if(bShowAllValues && dTankMM == dMaxValCol1) // in diesem Fall kann nur MaxValue mehrmals vorkommen
								{}
							else {
								if ( dataGrid1[row-1, 0]!=System.DBNull.Value ) {
									if( dTankMM == System.Math.Round((double)dataGrid1[row-1, 0],8) ) {
										alErrorListRow.Add(row);
										alErrorListCol.Add(0);
										sMessage = dictionary.Text("devA_sId_4", ((double)dataGrid1[row, 0]).ToString(sFormat), (row+1).ToString());
										bAllCheckOK = false;
										scWarnings.Add(sMessage);
									}
								}
							}
						}

						// MIN/MAX beachten
						if ( dTankMM  > dMaxValCol1 || dTankMM  < dMinValCol1 ) {
							// X outside dMinValCol1..dMaxValCol1; the message appends both bounds
							// with the column caption. The Y check below uses the column 2 bounds
							// the same way.
							alErrorListRow.Add(row);
							alErrorListCol.Add(0);
							sMessage = dictionary.Text("devA_sId_3", dTankMM.ToString(sFormat), (row+1).ToString());
							sMessage+= "\n" + dictionary.Text("8231") + " " + dMinValCol1.ToString(sFormat) + " " + dt.Columns[0].Caption;
							sMessage+= "\n" + dictionary.Text("8232") + " " + dMaxValCol1.ToString(sFormat) + " " + dt.Columns[0].Caption;
							bAllCheckOK = false;
							scWarnings.Add(sMessage);
						}
						if ( dVessel  > dMaxValCol2 || dVessel  < dMinValCol2 ) {
							alErrorListRow.Add(row);
							alErrorListCol.Add(1);
							sMessage = dictionary.Text("devA_sId_3", dVessel.ToString(sFormat), (row+1).ToString());
							sMessage+= "\n" + dictionary.Text("8231") + " " + dMinValCol2.ToString(sFormat) + " " + dt.Columns[1].Caption;
							sMessage+= "\n" + dictionary.Text("8232") + " " + dMaxValCol2.ToString(sFormat) + " " + dt.Columns[1].Caption;
							bAllCheckOK = false;
							scWarnings.Add(sMessage);
						}

						// MIN/MAX der Device beachten
						if ( !(dTankMM == dMaxValCol1) && dTankMM  > dMaxInputVal ||
							dTankMM != dMinValCol1 && dTankMM  < dMinInputVal ) {
							// The device range does not apply to an X equal to a column bound.
							// With bounds 0..100 and device limits 0..80, X 90 is flagged but X
							// 100 is not.
							alErrorListRow.Add(row);
							alErrorListCol.Add(0);
							sMessage = dictionary.Text("devA_sId_3", dTankMM.ToString(sFormat), (row+1).ToString());
							sMessage+= "\n" + dictionary.Text("8231") + " " + dMinInputVal.ToString(sFormat) + " " + dt.Columns[0].Caption;
							sMessage+= "\n" + dictionary.Text("8232") + " " + dMaxInputVal.ToString(sFormat) + " " + dt.Columns[0].Caption;
							bAllCheckOK = false;
							scWarnings.Add(sMessage);
						}
					}
				}

				// ANZAHL DER EINGABEN
				if (rows>iMaxValues) {
					// This warning has no cell entry, so no error icon goes with it.
					sMessage = dictionary.Text("devA_sId_5", iMaxValues.ToString());
					bAllCheckOK = false;
					scWarnings.Add(sMessage);
				}

				// In Icon Klasse verwendbare Arrays
				iaErrorListRow = (int[])alErrorListRow.ToArray(typeof(int));
				iaErrorListCol = (int[])alErrorListCol.ToArray(typeof(int));

				//*********** Aktuelle Meldung im RTF-Steuerelement in die 1. Zeile schreiben
				bool bFoundAtCurrPos = false;
				// Picks the message for the current row; when the row has several, the last one
				// wins. If the row has none, the first warning is shown.
				for (int i=0; i<iaErrorListRow.Length; i++)
					if ( dataGrid1.CurrentCell.RowNumber == iaErrorListRow[i] ) {
						sMessage = scWarnings[i];
						bFoundAtCurrPos = true;
                    }

				// wenn kein Fehler an der aktuellen Position, dann wird erster gefundner gezeigt.
				if ( bFoundAtCurrPos == false)
					if ( scWarnings.Count>0 ) 
						sMessage = scWarnings[0];
                                       

				if ( rtMessages.Text.Equals(sMessage) == false )
					rtMessages.Text = sMessage;

				// The box is shown only for non-blank text, so an empty-cell message hides it.
				rtMessages.Visible = sMessage.Trim() != "";
			}
			catch(System.Exception)
			{
				// Any exception during the checks counts as invalid data.
				bAllCheckOK = false;
			}

			// Stored for the CorrectData property.
			bCorrectData = bAllCheckOK;
			return(bAllCheckOK);
		}




		/// <summary>
		/// Update Routine
		/// </summary>
		protected void RefreshData() {
			// Same as RefreshData(false): the grid is repainted afterwards.
			RefreshData(false);
		}



		/// <summary>
		/// Update Routine
		/// </summary>
		protected void RefreshData(bool bCalledFromEvent) {
			// Validates and passes the error cells to the grid. Only when every check passes are
			// all PercentTable points replaced by the grid rows, in grid order, followed by
			// OnChanged; an invalid table leaves the curve's points unchanged.
			if (bNoRefresh==false) {
				try {
					bool allChecksOK;
					//Update curve with dataGrid1
					int row;
					GUI.LinTable table = new LinTable();
					// Cleared so CheckDataGridToErrors sets the message from scratch.
					rtMessages.Text = "";
					// ************* CHECK THE INPUT *********************
					allChecksOK = CheckDataGridToErrors();
					dataGrid1.ErrorListRow = iaErrorListRow;
					dataGrid1.ErrorListCol = iaErrorListCol;
					// ************ END CHECK ***************************


					if (allChecksOK) {
						//tabelle aktualisieren
						curve.PercentTable.Pts.Clear();
						// The casts unbox each cell's double and narrow it to float; passing all
						// checks means no X or Y cell is DBNull here.
						for (row=0; row<dataGrid1.DataTableSource.Rows.Count; row++) {
							ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable.LinPoint point = new LinTable.LinPoint((float)(double)dataGrid1[row, 0], (float)(double)dataGrid1[row, 1]);
							curve.PercentTable.Pts.Add(point);
						}

						SendOnChanged();
					}
					// The repaint is skipped when the call comes from
					// dataGrid1_VerifyAndRefreshData.
					if (bCalledFromEvent==false)
						dataGrid1.Refresh();
				}
				catch
				{
				}
			}
		}

		#endregion Events



		private void LinTabEditor_Load(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// Initialize reads it when building styles; dataGrid1_ShowContextMenu reads it on each
		/// request.
		/// </summary>
		public UseTableAs ColumnSelection {
			get {
				return columnSelection;
			}
			set {
				columnSelection = value;
			}
		}

		/// <summary>
		/// Speichern
		/// </summary>
		private void menuItemSave_Click(object sender, System.EventArgs e) {
			// Writes only when private dialogs are enabled. Each line holds X padded to 13
			// characters, a space, then Y, both in sFormat. Writing stops before an X lower than
			// the previous one, and after a point with X of 100 or more: for X values 0, 50, 100,
			// 100 it writes three lines.
			if (!context.PrivateDialogEnabled)
				context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
			else {
				SaveFileDialog	saveFileDialog=new SaveFileDialog();
				saveFileDialog.CheckPathExists = true;
				saveFileDialog.ValidateNames = true;
				// No overwrite prompt; FileInfo.Create below replaces an existing file.
				saveFileDialog.OverwritePrompt = false;
				saveFileDialog.Filter = "Table (*.txt) | *.txt";
				saveFileDialog.AddExtension = true;
				saveFileDialog.DefaultExt = ".txt";
				saveFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog_FileOk);
				if (saveFileDialog.ShowDialog()==DialogResult.OK) {
					System.IO.FileInfo dtmFileInfo=new System.IO.FileInfo(saveFileDialog.FileName);
					System.IO.FileStream tablefileStream=dtmFileInfo.Create();
					System.IO.StreamWriter tablestreamWriter=new System.IO.StreamWriter(tablefileStream);
					double savedX = double.MinValue;

					for (int i=0; i < curve.PercentTable.Pts.Count; i++) { 
						if ( (curve.PercentTable.Pts[i].X < savedX) || (savedX >= 100) )
							i = curve.PercentTable.Pts.Count;
						else {
							string s = curve.PercentTable.Pts[i].X.ToString(sFormat).PadRight(13,' ') + " " +
									   curve.PercentTable.Pts[i].Y.ToString(sFormat);
							s.Replace(",",".");
							tablestreamWriter.WriteLine(s);
							savedX = curve.PercentTable.Pts[i].X;
						}

					}

					tablestreamWriter.Flush();
					tablestreamWriter.Close();
				}
			}
		}

		/// <summary>
		/// Reads the file into a temporary list first, so the curve changes only when every line is
		/// valid. A valid file replaces all points, refills the table and revalidates it.
		/// </summary>
		private void menuItemLoad_Click(object sender, System.EventArgs e) {

			if (!context.PrivateDialogEnabled)
				context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
			else {

				bool bCorrectFile = true;
				OpenFileDialog openFileDialog=new OpenFileDialog();
				openFileDialog.CheckPathExists = true;
				openFileDialog.ValidateNames = true;
				openFileDialog.Filter = "Table (*.txt) | *.txt";
				openFileDialog.AddExtension = true;
				openFileDialog.DefaultExt = ".txt";
				if (openFileDialog.ShowDialog()==DialogResult.OK)
					try {
						System.IO.FileInfo dtmFileInfo=new System.IO.FileInfo(openFileDialog.FileName);
						System.IO.FileStream tablefileStream=dtmFileInfo.OpenRead();
						System.IO.StreamReader tablestreamReader=new System.IO.StreamReader(tablefileStream);
						string[] theValues;

						ArrayList al = new ArrayList();
						string readLine = tablestreamReader.ReadLine();
						while (readLine != null) {
							// Semicolons and tabs become spaces. The loop below collapses runs of
							// spaces, so "10;\t20" becomes "10 20".
							readLine = readLine.Replace(";", " ");
							readLine = readLine.Replace("\t", " ");
							string newLine = readLine.Replace("  "," ");
							while(readLine != newLine) {
								readLine = newLine;
								newLine = readLine.Replace("  "," ");
							}

							readLine = newLine;
							readLine = readLine.Trim();
							// Blank lines and lines starting with "*" are skipped.
							if (readLine != "") {
								if (readLine.StartsWith("*")) {
								}
								else {
									theValues = readLine.Split(' ');
									// Any other line must hold exactly two values; the first bad
									// line stops reading and shows a message.
									if (theValues.Length != 2) {
										rtMessages.Text = dictionary.Text("3337");
										rtMessages.Visible = true;
										bCorrectFile = false;
										break;
									}
									else {
										LinTable.LinPoint curvePoint = 
											new LinTable.LinPoint((float)DtmLibrary.DtmMethodsBase.DoubleParse(theValues[0]), (float)DtmLibrary.DtmMethodsBase.DoubleParse(theValues[1]));
										al.Add(curvePoint);
									}
								}
							}

							readLine = tablestreamReader.ReadLine();														
						}

						tablestreamReader.Close();
						
						if ( bCorrectFile ) {
							curve.PercentTable.Pts.Clear();
							foreach(LinTable.LinPoint point in al) {
								curve.PercentTable.Pts.Add(point);
							}
					
							fillTab();
		
							// Validates the loaded table and writes it back to the curve when it
							// passes.
							RefreshData();
						}
					} catch {
						if ( context != null )
							context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("3341"));
					}
			}
		}

		/// <summary>
		/// Größen change der .Net-Gui ändert die Höhe des DataGrids
		/// Das DataGrid arbeitet aber mit Resync-Objekten und folglich
		/// müssen Höhen als Vielfache einer Zeilenhöhe eingestellt werden
		/// Rowheight != TextHeigth
		/// </summary>
		private void LinTabEditor_Resize(object sender, System.EventArgs e) {
			// The grid height is snapped so that it minus 8 is a multiple of 17. For a control
			// height of 330 with the grid at the top, nh is 325, (325-8)%17 is 11, and the grid
			// gets 314.
			int nh=this.Height-dataGrid1.Top-5;
			nh-=(nh-8)%17;
			if (dataGrid1.Height!=nh)
				dataGrid1.Height = nh;
		}

		private void menuItemNew_Click(object sender, System.EventArgs e) {
			// A row index equal to the row count is one past the last data row, where the DataGrid
			// shows its row for new entries.
			dataGrid1.CurrentCell = new DataGridCell(dataGrid1.DataTableSource.Rows.Count,0);	
		}


		/// <summary>
		/// Used by SetHelp, the save and load handlers, and the clear confirmation.
		/// </summary>
		public ZALVAREN.EddDtmSuite.Runtime.DtmContext Context {
			set { context = value; }
		}


		
		/// <summary>
		/// Gibt an, in welchem Format im Emditor die Werte dargestellt werden sollen
		/// </summary>
		public string NumberFormat	{
			// Format for the X, Y and two percent columns, for the X and Y values fillTab writes,
			// for messages and for saved files; column formats take it at Initialize.
			get { return sFormat; }
			set { sFormat = value; }
		}

		/// <summary>
		/// Gibt an, in welchem Format im Editor die Device Werte dargestellt werden sollen
		/// </summary>
		public string NumberFormatDevice {
			get { return sFormatDecive; }
			set { sFormatDecive = value; }
		}

		public string NumberFormatScaled {
			get { return sFormatScaled; }
			set { sFormatScaled = value; }
		}
		private void saveFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e) {
		}

		/// <summary>
		/// Kontexmenü anzeigen
		/// </summary>
		private void dataGrid1_ShowContextMenu(object sender, System.Drawing.Point pCurrentPosition) {
			// The menu appears only in EDIT mode.
			if (columnSelection == UseTableAs.EDIT)
				contextMenu1.Show(this, pCurrentPosition);
		}

		private void dataGrid1_VerifyAndRefreshData(object sender) {
			// Passes true, so RefreshData leaves the repaint to the grid.
			RefreshData(true);
		}

		/// <summary>
		/// Sends the same row notification as dataGrid1_CurrentCellChanged when deletion moved the
		/// current row.
		/// </summary>
		private void dataGrid1_CurrentLineDeleted(object sender, bool bDeleted) {

			// OnCurrentRowChanged-Ereignis
			if ( !(currentRow == dataGrid1.CurrentRowIndex) ) {
				currentRow = dataGrid1.CurrentRowIndex;
				if (OnCurrentRowChanged != null) OnCurrentRowChanged(currentRow);
			}
		}

		private bool dataGrid1_CurrentLineDeleting(object sender) {
			bool			bResult = bDeletingAllowed;
			return(bResult);
		}

		/// <summary>
		/// Reseeds the curve and the table with the two end points; with the defaults these are (0,
		/// 0) and (100, 100). bNoRefresh stays set while rows are added, so validation does not run
		/// on a half-built table.
		/// </summary>
		private void dataGrid1_DataTableCleared(object sender) {
			bNoRefresh = true;
			curve.PercentTable.Pts.Clear();
			curve.PercentTable.Pts.Add(new LinTable.LinPoint((float)dMinValCol1, (float)dMinValCol2));
			curve.PercentTable.Pts.Add(new LinTable.LinPoint((float)dMaxValCol1, (float)dMaxValCol2));
			// Runs after the two points are set and before the Get calls below read the curve.
			curve.CalculateToScaledTank();

			// DataSource
			DataTable dt = dataGrid1.DataTableSource;

			DataRow drNew1 = dt.NewRow();
			drNew1[0] = dMinValCol1;
			drNew1[1] = dMinValCol2;

			float stuetz = (float)dMinValCol1;
			drNew1[colDist] = curve.VesselH*stuetz/100d - curve.SocketH;
			drNew1[colFh] = curve.GetDisplayedHeight(stuetz);
			drNew1[colAbglPc] = curve.GetDisplayedPercent(stuetz);
			drNew1[colLinPc] = curve.GetDisplayedLinPercent(stuetz);
			drNew1[colScaled] = curve.GetDisplayedScaled(stuetz);

			dt.Rows.Add(drNew1);
			
			DataRow drNew2 = dt.NewRow();
			drNew2[0] = dMaxValCol1;
			drNew2[1] = dMaxValCol2;

			stuetz = (float)dMaxValCol1;
			drNew2[colDist] = curve.VesselH*stuetz/100d - curve.SocketH;
			drNew2[colFh] = curve.GetDisplayedHeight(stuetz);
			drNew2[colAbglPc] = curve.GetDisplayedPercent(stuetz);
			drNew2[colLinPc] = curve.GetDisplayedLinPercent(stuetz);
			drNew2[colScaled] = curve.GetDisplayedScaled(stuetz);

			dt.Rows.Add(drNew2);
			bNoRefresh = false;
		}

		private void dataGrid1_Click(object sender, EventArgs e) {
		}

		private void LinTabEditor_Click(object sender, EventArgs e) {
		}

		private void menuItemGetValue_Click(object sender, EventArgs e) {
			//should not be visible
		}
		#region Properties
		public bool CellSelected {
			// Taken from the grid at each read.
			get { return dataGrid1.CellSelected; }
		}

		/// <summary>
		/// Wird true gesetzt, wenn Änderung eingegeben werden kann
		/// </summary>
		public bool ChangingEnabled  {
			get { return(m_bChangingEnabled); }
			set { m_bChangingEnabled = value; }
		}

		/// <summary>
		/// Beschreibung im Falle der Emergency
		/// </summary>
		public string  ChangingEnabledMessage {
			get { return(m_sChangingEnabledMessage);	}
			set	{ m_sChangingEnabledMessage = value;	}
		}


		public bool CorrectData {
			// Result of the last validation; true until the first check runs.
			get { return(bCorrectData); }
		}
		#endregion


		#region Settings
		/// <summary>
		/// Minimalwert für Spalte1
		/// </summary>
		public double MinValCol1 {
			get { return(dMinValCol1); }
			// Also tells the grid which minimum X row it must not delete.
			set { dMinValCol1 = value;	dataGrid1.NotDeletableValueMin =  value; }
		}

		/// <summary>
		/// Minimalwert für Spalte2
		/// </summary>
		public double MinValCol2 {
			get { return(dMinValCol2); }
			set { dMinValCol2=value; }
		}
		/// <summary>
		/// Maximalwert für Spalte1
		/// </summary>
		public double MaxValCol1 {
			get { return(dMaxValCol1); }
			// Also tells the grid which maximum X row it must not delete.
			set { dMaxValCol1=value; dataGrid1.NotDeletableValueMax = value; }
		}

		/// <summary>
		/// Maximalwert für Spalte2
		/// </summary>
		public double MaxValCol2 {
			get { return(dMaxValCol2); }
			set { dMaxValCol2=value; }
		}

		/// <summary>
		/// Maximalanzahl der Werte
		/// </summary>
		public int MaxValues {
			get { return(iMaxValues); }
			// Checks read it on every validation, but the grid's row limit is set from it only by
			// Initialize.
			set { iMaxValues=value; }
		}

		/// <summary>
		/// Minimaler Eingabewert der Spalte1
		/// </summary>
		public double MinInputVal {
			get { return(dMinInputVal); }
			set { dMinInputVal=value; }
		}

		/// <summary>
		/// Maximaler Eingabewert der Spalte1
		/// </summary>
		public double MaxInputVal {
			get { return(dMaxInputVal); }
			set { dMaxInputVal=value; }
		}


		
		/// <summary>
		/// Überschrift in der Spalte 1
		/// </summary>
		public string  CaptionCol1 {
			get { return(sCaptionCol1);	 }
			set { sCaptionCol1 = value;	 }
		}
		
		/// <summary>
		/// Überschrift in der Spalte 2
		/// </summary>
		public string  CaptionCol2 {
			get { return(sCaptionCol2);	}
			set { sCaptionCol2 = value;	}
		}

		/// <summary>
		/// Überschrift in der Spalte 3
		/// </summary>
		public string  CaptionCol3 {
			get { return(sCaptionCol3);	}
			set { sCaptionCol3 = value;	}
		}

		/// <summary>
		/// Anzeige als Tank Mit Zwei Tiefenwerten
		/// </summary>
		public bool ShowAllValues {
			get { return(bShowAllValues); }
			set { bShowAllValues=value; }
		}

		/// <summary>
		/// Alle Werte Editierbar
		/// </summary>
		public bool AllValuesEditable {
			get { return(bAllValuesEditable); }
			set { bAllValuesEditable=value; }
		}

		public string DynamicPercentValue {
			get { return(sDynamicPercentValue);	}
			set	{ 
				sDynamicPercentValue=value;	
				// Valid when the value is non-empty and does not start with "--"; "50" is valid,
				// "--" is not.
				if ( (sDynamicPercentValue != null) && (sDynamicPercentValue != "") &&  !(sDynamicPercentValue.StartsWith("--")) )
					bDynamicPercentValueValid = true;
				else
					bDynamicPercentValueValid = false;
           }
		}

		/// <summary>
		/// Selection Backcolor
		/// </summary>
		public Color SelectionBackColor {
			get {
				return selectionBackColor;
			}
			set {
				selectionBackColor = value;
			}
		}



		/// <summary>
		/// Gibt den Index der gewählten DataRow an 
		/// </summary>
		public int SelectedIndex {
			get {
				// Returns -1 if the grid throws while giving its current cell.
				try {
					DataGridCell dgc = dataGrid1.CurrentCell;
					return dgc.RowNumber;
				}
				catch {
					return -1;
				}

			}
			set {
				// The handler is detached while the row is moved, so a programmatic selection runs
				// no validation and raises no OnCurrentRowChanged; currentRow keeps its old value.
				dataGrid1.CurrentCellChanged -= new System.EventHandler(this.dataGrid1_CurrentCellChanged);
				try {
					dataGrid1.CurrentRowIndex = value;
				}
				catch(Exception e)
				{
					Debug.WriteLine("SelectedIndex Error: " + e.Message, "LinTabEditorFlex80");
                }
				dataGrid1.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
			}
		}

		/// <summary>
		/// Geräteseitige Einheit
		/// </summary>
		public string DeviceUnit {
			// Read by Initialize for the captions and the pressure-unit check.
			set { sDeviceUnit = value; }
		}

		public string ScaledUnit {
			set { sScaledUnit = value; }
		}

		public string FlowUnit {
			set { sFlowUnit = value; }
		}

		/// <summary>
		/// Wenn true: Tabelle wird auf Maximalbreite des UserControls gesetzt
		/// </summary>
		public bool MaximizeTable {
			// Initialize widens the grid to the control's width when set.
			set { maximizeTable = value; }
		}
		#endregion



		/// <summary>
		/// Aufrufen nach Verlassen von DialogItem
		/// </summary>
		public void RebuildData() {
			// Refills the table from the curve, e.g. after the curve was changed outside the grid.
			fillTab();
		}

		/// <summary>
		/// Kann eine Zeile gelöscht werden
		/// </summary>
		public bool LineDeletingAllowed {
			get { return(bDeletingAllowed); }
			set { bDeletingAllowed=value; }
		}



		public bool DeviceUnitDistance {
			// Initialize reads this flag together with Application to decide whether FillHeight is
			// shown.
			set { sDeviceUnitDistance = value; }
		}

		public DtmLibrary.P3BarFunctions.Application Application {			
			// Flow changes the FillHeight caption and keeps that column visible.
			set { sApplication = value; }
		}
	} // END CLASS
} // END NAMESPACE
