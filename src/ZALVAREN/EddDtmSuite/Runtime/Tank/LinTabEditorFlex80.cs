/*
 * Shows the point table held by a LinTabManager in a seven-column grid and lets the user edit its
 * X/Y pairs. Initialize builds the DataTable and column styles, and fillTab then copies the
 * PercentTable points into rows, adding five derived columns that the manager computes from each
 * X. On every cell change or grid verify event, RefreshData runs CheckDataGridToErrors and pushes
 * the error cells to the grid. Only when every row passes does it rebuild PercentTable from the
 * grid and raise OnChanged. The shared bNoRefresh flag suppresses that write-back while the
 * control rewrites rows itself. Context must be set before the save, load, help and locked
 * delete-table paths run, because they read it without a check.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Data;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Windows.Forms;
	using System.ComponentModel;

	using ZALVAREN.EddDtmSuite.Runtime;
	using ZALVAREN.EddDtmSuite.Runtime.GUI;
	using ZALVAREN.EddDtmSuite.Runtime.Text;
	using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
	using LinPoint = ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable.LinPoint;

	public class LinTabEditorFlex80: UserControl
	{
		/// <summary>
		/// Indices into both the DataTable built in Initialize and its grid column styles. They
		/// must match the order in which the columns are added there, because cells and styles are
		/// addressed by these numbers.
		/// </summary>
		private const int colVsX = 0;
		private const int colVsY = 1;
		private const int colDist = 2;
		private const int colFh = 3;
		private const int colAbglPc = 4;
		private const int colLinPc = 5;
		private const int colScaled = 6;

	    ///////////////////////////////////////////////////////////
		LinTabManager	curve;
		/// <summary>
		/// Set only through the Context property.
		/// </summary>
		DtmContext		context;
		/// <summary>
		/// Last row index reported through OnCurrentRowChanged. It is compared with the grid's
		/// CurrentRowIndex so the event fires only when the row really changes.
		/// </summary>
		int				currentRow = 0;
		#region Custom data

		/// <summary>
		/// End points of the X and Y columns. A cleared table is reseeded with (dMinValCol1,
		/// dMinValCol2) and (dMaxValCol1, dMaxValCol2), and CheckDataGridToErrors flags values
		/// outside these ranges.
		/// </summary>
		protected double dMinValCol1 = 0;
		protected double dMaxValCol1 = 100;
		protected double dMinValCol2 = 0;
		protected double dMaxValCol2 = 100;
		/// <summary>
		/// Row limit, passed to the grid as MaxRowsAllowed at the end of Initialize and checked
		/// again in CheckDataGridToErrors.
		/// </summary>
		protected int iMaxValues = 33;
		/// <summary>
		/// A narrower X range for entered points; rows whose X equals dMinValCol1 or dMaxValCol1
		/// are exempt from it. With these defaults no value can fall outside.
		/// </summary>
		protected double dMinInputVal = Double.MinValue;
		protected double dMaxInputVal = Double.MaxValue;

		protected string sCaptionCol1;
		protected string sCaptionCol2;
		protected string sCaptionCol3;

		/// <summary>
		/// bShowAllValues allows repeated X at dMaxValCol1 and moves the end-row lock to the last
		/// point. bAllValuesEditable lifts the end-row lock entirely.
		/// </summary>
		protected bool bShowAllValues	 = false;
		protected bool bAllValuesEditable = false;
		protected bool m_bChangingEnabled;					// protection from changings
		protected string m_sChangingEnabledMessage;			// message from FdtQuestionBox if not m_bChangingEnabled

		protected string sFormat			= "0.000"; // P-Format is for %-Dates!
		/// <summary>
		/// Formats for the distance/height columns and the scaled column. Column formats are
		/// applied only in Initialize, so set these first.
		/// </summary>
		protected string sFormatDecive		= "0.000";
		protected string sFormatScaled		= "0.000";

		/// <summary>
		/// While true, the cell-change handler and RefreshData do nothing. This keeps rows written
		/// by fillTab or the clear handler from being validated and copied back into the curve
		/// half-finished.
		/// </summary>
		protected bool bNoRefresh			= false;
		/// <summary>
		/// Result of the last CheckDataGridToErrors run, exposed through CorrectData.
		/// </summary>
		protected bool bCorrectData			= true;
		protected bool bDynamicPercentValueValid;

		protected string sDynamicPercentValue = "50";
		protected string sDeviceUnit = "m";
		protected string sScaledUnit = "%";

		/// <summary>
		/// When set before Initialize, the grid is widened to the control's width.
		/// </summary>
		private bool maximizeTable = false;
		#endregion Custom data

		/////////////////////////////////////////////////////////
		private DataGridTableStyle m_dgts;
		/// <summary>
		/// Source of every caption, menu text and message. It is set in Initialize, so the menu
		/// handlers and SetFalseSignalText need Initialize to have run.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary;

		///////////////////////////////////////////////////////////
		private float m_fOldValueX;
		/// <summary>
		/// Last X and Y parsed in dtDataTable_RowChanged.
		/// </summary>
		private float m_fOldValueY;
		/// <summary>
		/// Parallel arrays: entry i gives the row and column of the i-th detected error.
		/// CheckDataGridToErrors rebuilds them, and RefreshData hands them to the grid.
		/// </summary>
		int[] iaErrorListRow;
		int[] iaErrorListCol;
		string picturePath;
		/// <summary>
		/// Read only in Initialize, so changing SelectionBackColor afterwards does not reach the
		/// grid.
		/// </summary>
		Color selectionBackColor;
		/// <summary>
		/// EDIT or VIEW. Initialize reads it to choose column visibility and context menus, and the
		/// context-menu handler reads it again, so set ColumnSelection before Initialize.
		/// </summary>
		private UseTableAs columnSelection;
		#region Designer data
		private ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar dataGrid1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemDeleteLine;
		private System.Windows.Forms.MenuItem menuItemDeleteList;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemLoad;
		#endregion Designer data
		private System.Windows.Forms.RichTextBox rtMessages;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemSeparator2;
		private System.Windows.Forms.MenuItem menuItemSeparator3;
		private System.Windows.Forms.MenuItem menuItemGetValue;
		private System.Windows.Forms.MenuItem menuItemSeparator4;
		/// <summary>
		/// Returned to the grid from its CurrentLineDeleting event.
		/// </summary>
		private bool bDeletingAllowed = true;
		/// <summary>
		/// Reentrancy guard: writing the derived cells raises RowChanged again, and without this
		/// flag the handler would call itself recursively.
		/// </summary>
		private bool bChangingRow = false;

		/// <summary>
		/// Constructor.
		/// </summary>
		public LinTabEditorFlex80()
		{
			// Needed for form designer.
			InitializeComponent();

			// Default manager so curve is never null before Initialize replaces it with the
			// caller's instance.
			curve = new LinTabManager();

			m_bChangingEnabled = true;
			bNoRefresh		= false;

			bDynamicPercentValueValid = false;
			// Pale yellow default selection color for the grid.
			selectionBackColor = Color.FromArgb(255,255,192);
		}
		/// <summary>
		/// Designer layout. The grid events wired here (cell change, verify, delete, clear, context
		/// menu) drive all of the control's data flow.
		/// </summary>
		private void InitializeComponent()
		{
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
			this.dataGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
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
			this.rtMessages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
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
		/// <summary>
		/// Returns the same manager instance, so the caller sees the PercentTable changes that
		/// RefreshData makes.
		/// </summary>
		public LinTabManager GetData()
		{
			return curve;
		}
		/// <summary>
		/// Initialize Wizard-Step non-reference mode
		/// </summary>
		/// <param name="curve">TankObject</param>
		/// <param name="step">AssiStep</param>
		/// <param name="picturePath">Path to Picture directory</param>
		/// <param name="dictionary">TextProvider</param>
		public void Initialize(LinTabManager curve,ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep step,string picturePath, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
		{
			// Forwards to the reference-mode overload with the same curve, path and dictionary.
			this.Initialize(curve,picturePath,dictionary);
		}
		/// <summary>
		/// Initialize TankModel reference mode
		/// </summary>
		/// <param name="curve">TankObject</param>
		/// <param name="picturePath">Path to Picture directory</param>
		/// <param name="dictionary">TextProvider</param>
		public void Initialize(LinTabManager curve,string picturePath, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
		{
			// The caller's manager is kept by reference, so valid grid edits go straight into its
			// PercentTable.
			this.curve = curve;
			this.dictionary = dictionary;

			this.picturePath = picturePath;



			this.rtMessages.Text = "";

			// The table name must equal the table style's MappingName below, or the grid does not
			// apply the style.
			System.Data.DataTable dtDataTable = new DataTable("LinTank");
			dtDataTable.Columns.Add("X",typeof(double));
			dtDataTable.Columns.Add("Y",typeof(double));
			dtDataTable.Columns.Add("Distance",typeof(double));
			dtDataTable.Columns.Add("FillHeight",typeof(double));
			dtDataTable.Columns.Add("AdjPercent",typeof(double));
			dtDataTable.Columns.Add("AdjLinPercent",typeof(double));
			dtDataTable.Columns.Add("Scaled",typeof(double));

			dtDataTable.Columns["X"].Caption = dictionary.Text("devA_sId_121114_160359") + "\n" + dictionary.Text("78") + " [%]";
			dtDataTable.Columns["Y"].Caption = dictionary.Text("devA_sId_121114_160359") + "\n" + dictionary.Text("2610") + " [%]";

			// Unit captions use sDeviceUnit and sScaledUnit as they are now, so DeviceUnit and
			// ScaledUnit must be set before this call.
			dtDataTable.Columns["Distance"].Caption = dictionary.Text("devA_sId_121114_160359") + "\n" + dictionary.Text("8") + " [" + this.sDeviceUnit + "]";
			dtDataTable.Columns["FillHeight"].Caption = dictionary.Text("devB_sId_130326_110816") + " \n" + dictionary.Text("2003") + " [" + this.sDeviceUnit + "]";
			dtDataTable.Columns["AdjPercent"].Caption = dictionary.Text("devB_sId_130326_110816") + " \n" + dictionary.Text("9")  + " [%]";
			dtDataTable.Columns["AdjLinPercent"].Caption = dictionary.Text("devB_sId_130326_110816") + " \n" + dictionary.Text("11")  + " [%]";
			dtDataTable.Columns["Scaled"].Caption = dictionary.Text("devB_sId_130326_110816") + " \n" + dictionary.Text("10") + " [" + this.sScaledUnit + "]"; 

			// Every column accepts DBNull, so a freshly added row can exist while empty;
			// CheckDataGridToErrors reports empty X or Y cells instead.
			dtDataTable.Columns["X"].AllowDBNull = true;
			dtDataTable.Columns["Y"].AllowDBNull = true;
			dtDataTable.Columns["Distance"].AllowDBNull = true;
			dtDataTable.Columns["FillHeight"].AllowDBNull = true;
			dtDataTable.Columns["AdjPercent"].AllowDBNull = true;
			dtDataTable.Columns["AdjLinPercent"].AllowDBNull = true;
			dtDataTable.Columns["Scaled"].AllowDBNull = true;
			// The default view is sorted by X, so grid row i holds the i-th smallest X. The
			// neighbour duplicate check and the order in which RefreshData rebuilds PercentTable
			// both rely on this.
			dtDataTable.DefaultView.Sort="X";
			
			// Recomputes a row's derived cells whenever that row changes.
			dtDataTable.RowChanged+=new DataRowChangeEventHandler(dtDataTable_RowChanged);

			#region Custom Data

			this.m_dgts = new DataGridTableStyle();
			m_dgts.MappingName = "LinTank";



			int colCount = dtDataTable.Columns.Count;
			dataGrid1.SelectionBackColor = selectionBackColor;

			// Columns Einstellungen
			DataGridColoredTextBoxColumn textCol;
			delegateGetColorRowCol colorDelegate = new delegateGetColorRowCol(dataGrid1.MyGetColorRowCol);

			// Width is half of what remains after the row header and a 22 pixel margin, capped at
			// 100. For example, a 264-wide grid with a 35-pixel header gives (264-35-22)/2 = 103,
			// which is cut to 100.
			int iColumnWidth = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 22) / 2;
			if (iColumnWidth>100) iColumnWidth=100;

			for (int i = 0; i < colCount; i++)
			{
				// In VIEW mode the columns get no context menu; in EDIT mode they carry
				// contextMenu1.
				if (this.columnSelection == UseTableAs.VIEW)
				{
					textCol = new DataGridColoredTextBoxColumn(colorDelegate,i);
				}
				else
				{
					textCol = new DataGridColoredTextBoxColumn(colorDelegate,i,this.contextMenu1);
				}

				textCol.MappingName = dtDataTable.Columns[i].ColumnName;
				textCol.NullText = "";
				textCol.Width = iColumnWidth;
				textCol.Alignment = HorizontalAlignment.Right;

				// Percent-type columns use sFormat, distance and height use sFormatDecive, and the
				// scaled column uses sFormatScaled.
				switch (i)
				{
					case colVsX:
					case colVsY:
					case colAbglPc:
					case colLinPc:
                        textCol.Format = this.sFormat;
						break;

					case colDist:
					case colFh:
						textCol.Format = this.sFormatDecive;
						break;

					case colScaled:
						textCol.Format = this.sFormatScaled;
						break;
				}

				m_dgts.GridColumnStyles.Add(textCol);
			}
			dataGrid1.DataSource = dtDataTable;
			dataGrid1.TableStyles.Add(m_dgts);

			// The five derived columns are always read-only. The mode blocks below only decide
			// editability of X/Y and which columns are visible.
			m_dgts.GridColumnStyles[colDist].ReadOnly = true;
			m_dgts.GridColumnStyles[colFh].ReadOnly = true;
			m_dgts.GridColumnStyles[colAbglPc].ReadOnly = true;
			m_dgts.GridColumnStyles[colLinPc].ReadOnly = true;
			m_dgts.GridColumnStyles[colScaled].ReadOnly = true;

			// EDIT shows editable X and Y plus the read-only distance; a width of zero hides the
			// other four columns.
			if (this.columnSelection == UseTableAs.EDIT)
			{
				m_dgts.GridColumnStyles[colVsX].ReadOnly = false;
				m_dgts.GridColumnStyles[colVsY].ReadOnly = false;
				m_dgts.GridColumnStyles[colFh].Width = 0;
				m_dgts.GridColumnStyles[colAbglPc].Width = 0;
				m_dgts.GridColumnStyles[colLinPc].Width = 0;
				m_dgts.GridColumnStyles[colScaled].Width = 0;
			}
			// VIEW hides X, Y and distance and leaves only the four computed columns visible.
			if	(this.columnSelection == UseTableAs.VIEW)
			{
				m_dgts.GridColumnStyles[colVsX].ReadOnly = true;
				m_dgts.GridColumnStyles[colVsY].ReadOnly = true;
				m_dgts.GridColumnStyles[colVsX].Width = 0;
				m_dgts.GridColumnStyles[colVsY].Width = 0;
				m_dgts.GridColumnStyles[colDist].Width = 0;
			}

			if (this.maximizeTable)
				this.dataGrid1.Width = this.Width;

			iaErrorListRow = new int[0];
			iaErrorListCol = new int[0];
			// The icon file must exist in picturePath. Otherwise the Icon constructor throws, and
			// Initialize stops before fillTab and the menu texts.
			Icon ico = new Icon(Path.Combine(picturePath, "invalide value.ico"));
			// ICO-File sollte schon die richtige Größe haben!
			ico = new Icon(ico,16,16);
			dataGrid1.ErrorIcon = ico;
			#endregion Custom Data
		
			// Runs after the table style and error icon are in place, so the first fill is already
			// formatted.
			this.fillTab();
			#region Context menu

			this.menuItemDeleteLine.Text = this.dictionary.Text("devA_sId_2");
			this.menuItemDeleteList.Text = this.dictionary.Text("devA_sId_7");
			this.menuItemNew.Text = this.dictionary.Text("112");
			this.menuItemSave.Text = this.dictionary.Text("5332");
			this.menuItemLoad.Text = this.dictionary.Text("5331");
			this.menuItemGetValue.Text = this.dictionary.Text("devA_sId_344");

			#endregion Context menu
			this.dataGrid1.CaptionText = this.dictionary.Text("4204");

			// Grid row limit follows iMaxValues as it is at this point; later MaxValues changes
			// affect only the check.
			this.dataGrid1.MaxRowsAllowed = this.iMaxValues;
		}

		/// <summary>
		/// True swaps in the alternative delete texts and hides the New item and its separator;
		/// false restores the texts Initialize sets. This needs dictionary, so call it only after
		/// Initialize.
		/// </summary>
		public void SetFalseSignalText(bool bFalseSignal)
		{
			if (bFalseSignal)
			{
				this.menuItemDeleteLine.Text = this.dictionary.Text("devA_sId_125");
				this.menuItemDeleteList.Text = this.dictionary.Text("devA_sId_126");
				this.menuItemNew.Visible = false;
				this.menuItemSeparator3.Visible = false;
			}
			else
			{
				this.menuItemDeleteLine.Text = this.dictionary.Text("devA_sId_2");
				this.menuItemDeleteList.Text = this.dictionary.Text("devA_sId_7");
				this.menuItemNew.Visible = true;
				this.menuItemSeparator3.Visible = true;
			}
		}

		/// <summary>
		/// GUI-Method for the rare case something needs a processing of this Bitmap
		/// </summary>
		public Bitmap GetBitmap()
		{
			// Always returns a blank 10 by 10 bitmap; the control draws nothing into it.
			return new Bitmap(10,10); 
		}

		/// <summary>
		/// Returns an empty bitmap of size (width, height). This is a GUI-Method. width and height
		/// may be changed by the user
		/// </summary>
		/// <param name="width">Width of the empty bitmap</param>
		/// <param name="height">Height of the empty bitmap</param>
		public Bitmap GetBitmap(int width, int height)
		{
			return new Bitmap(width, height); 
		}

		public string Highlight
		{
			get
			{
				// Name des Übergagbewertes für Highlighting in der Pluginparticipants
				return "";
			}
		}
		public string Label
		{
			get
			{
				// Name des zu verändernen Labels für Highlighting in der Pluginparticipants
				return "";
			}
		}
		/// <summary>
		/// Raised only from RefreshData, after a fully valid table has replaced PercentTable.
		/// </summary>
		private void SendOnChanged()
		{
			if (OnChanged != null)
			{
				OnChanged(this); 
			}
		}
		/// <summary>
		/// Needs context. Help is enabled according to PrivateDialogEnabled at the time of the call
		/// only.
		/// </summary>
		public void SetHelp(HelpProvider hp, string link)
		{
			hp.SetHelpNavigator(dataGrid1,HelpNavigator.Topic);
			hp.SetHelpKeyword(dataGrid1,link);
			hp.SetShowHelp(dataGrid1,context.PrivateDialogEnabled);
		}
		//==============================================================
		// Liste mit den eingegebenen Punkten füllen
		//==============================================================

		private void fillTab()
		{
			// DataTableSource stays null until Initialize has set DataSource, and in that case
			// nothing happens.
			System.Data.DataTable dtDataTable = dataGrid1.DataTableSource;

			if (curve != null && dtDataTable!=null)
			{
				// Rows are cleared and re-added under bNoRefresh and NoOnPaintRefresh, so neither
				// the cell-change handler nor painting sees a half-filled table.
				bNoRefresh = true;
				dataGrid1.NoOnPaintRefresh = true;
				dtDataTable.Clear();
				if (curve != null)
				{
					DataRow dr;

					int count = curve.PercentTable.Pts.Count;

					dtDataTable.BeginLoadData();
					for (int i = 0; i < count; i++)
					{
						dr = dtDataTable.NewRow();
						// X and Y go in as strings formatted with sFormat and are converted back
						// to double by the column. Each value is therefore rounded, e.g. 12.34567
						// with "0.000" becomes 12.346.
						dr[colVsX] = curve.PercentTable.Pts[i].X.ToString(this.sFormat);
						dr[colVsY] = curve.PercentTable.Pts[i].Y.ToString(this.sFormat);
						// The derived cells are computed from the unrounded X of the stored point.
						float x = curve.PercentTable.Pts[i].X;
                        
						dr[colDist] = curve.GetDisplayedDistance(x);
						dr[colFh] = curve.GetDisplayedHeight(x);
						dr[colAbglPc] = curve.GetDisplayedPercent(x);
						dr[colLinPc] = curve.GetDisplayedLinPercent(x);
						dr[colScaled] = curve.GetDisplayedScaled(x);

						dtDataTable.Rows.Add(dr);
					}
					dtDataTable.EndLoadData();
				}
				dataGrid1.NoOnPaintRefresh = false;
				dataGrid1.ResizeColumns();

				bNoRefresh = false;
				// Called directly once the table is complete, so validation and write-back run a
				// single time on the new rows.
				dataGrid1_CurrentCellChanged(this,null);
			}
		}
		/// <summary>
		/// überprüft current cell
		/// </summary>
		private void dataGrid1_CurrentCellChanged(object sender, EventArgs e)
		{
			// Every cell move first validates the grid and, if valid, writes it back into the
			// curve. Afterwards the table style is locked while the current cell is the X cell of
			// an end-point row.
			if (!bNoRefresh)
			{
				// Veränderungen müssen immer auf die Datentabelle gehen
				this.RefreshData();

				// machen nicht veränderbare Zellen: readonly 
				// alle ausser y-Spalte in der ersten und letzten Zeile nicht veränderbar
				m_dgts.ReadOnly = false;
				// Only X cells are locked. The lock is applied to the whole table style, but only
				// while such a cell is current.
				if(dataGrid1.CurrentCell.ColumnNumber == colVsX)
				{
					// An empty X cell belongs to a new row and is never locked.
					if(dataGrid1[dataGrid1.CurrentCell.RowNumber,colVsX].ToString()!="")
					{
						if(!bAllValuesEditable)
						{
							if(bShowAllValues)
							{
								// Here the locked rows are the one whose X equals dMinValCol1 and
								// the row at index Pts.Count-1, which follows the curve's point
								// count rather than the grid's row count.
								if((double)dataGrid1[dataGrid1.CurrentCell.RowNumber,colVsX]==dMinValCol1 || dataGrid1.CurrentCell.RowNumber==curve.PercentTable.Pts.Count-1)
								{
									m_dgts.ReadOnly = true;
								}
							}
							else
							{
								// Otherwise the rows whose X equals dMinValCol1 or dMaxValCol1 are
								// locked, e.g. 0 and 100 with the defaults.
								if((double)dataGrid1[dataGrid1.CurrentCell.RowNumber,colVsX]==dMinValCol1 || (double)dataGrid1[dataGrid1.CurrentCell.RowNumber,colVsX]==dMaxValCol1)
								{
									m_dgts.ReadOnly = true;
								}
							}
						}
                    }
                    
					// An X cell listed as an error stays editable even on an end row, so the value
					// can be corrected. The Length test keeps the column array from being
					// over-read.
					for (int i = 0; i < this.iaErrorListRow.Length; i++)
						if (this.iaErrorListCol.Length > i)
							if (this.iaErrorListRow[i] == dataGrid1.CurrentCell.RowNumber && this.iaErrorListCol[i] == dataGrid1.CurrentCell.ColumnNumber)
								m_dgts.ReadOnly = false;
				}

				// Notifies listeners only when the row index differs from the last one reported.
				if (currentRow != dataGrid1.CurrentRowIndex)
				{
					currentRow = dataGrid1.CurrentRowIndex;
					if (this.OnCurrentRowChanged != null)
						this.OnCurrentRowChanged(this.currentRow);
				}
			}
		}
		private void dtDataTable_RowChanged(object sender,DataRowChangeEventArgs e)
		{
			if(!bChangingRow)
			{
				bChangingRow=true;
				float x,y;

				// Parses X and Y back from the row's text and writes the five derived cells, which
				// the manager computes from X. bChangingRow prevents those writes from re-entering
				// this handler.
				DataRow row = e.Row;

                x = DtmMethodsBase.FloatParse(row[colVsX].ToString());
                y = DtmMethodsBase.FloatParse(row[colVsY].ToString());
                if(x != m_fOldValueY)
                {
                    this.m_fOldValueX = x;
                    this.m_fOldValueY = y;

					float tbl_x = x;

					row[colDist]	= curve.GetDisplayedDistance(tbl_x);
					row[colFh]		= curve.GetDisplayedHeight(tbl_x);
					row[colAbglPc]	= curve.GetDisplayedPercent(tbl_x);
					row[colLinPc]	= curve.GetDisplayedLinPercent(tbl_x);
					row[colScaled]	= curve.GetDisplayedScaled(tbl_x);
                }

				bChangingRow = false;
			}
		}
		private void menuItemDeleteLine_Click(object sender, System.EventArgs e)
		{
			// Delegates to the grid. The deleting and deleted events come back through the
			// handlers below, and the curve is rebuilt only at the next RefreshData.
			this.dataGrid1.DeleteCurrentLine();
		}

		private void menuItemDeleteList_Click(object sender, System.EventArgs e)
		{
			// When changes are locked, the user must confirm with OK. Confirming unlocks changes
			// from then on; Cancel returns focus and keeps the table. Needs context.
			if (!m_bChangingEnabled)										// protection from changings
			{
				if (context.SpecificFunctionContext.FdtQuestionBox(m_sChangingEnabledMessage,MessageBoxButtons.OKCancel)  == DialogResult.OK)
				{
					m_bChangingEnabled = true;
				}
				else
				{
					this.Focus();
					return;  // NOK
				}
			}
			this.dataGrid1.ClearData();
		}

		/// <summary>
		/// Scans all rows, collects each bad cell into parallel row/column lists with one message
		/// per entry, and stores the overall result in bCorrectData. The checks are: X and Y
		/// present, X distinct from its neighbours, X and Y inside the column ranges, X inside the
		/// input range, and the row count no greater than iMaxValues.
		/// </summary>
		protected bool CheckDataGridToErrors ()
		{
			bool bReturn=true;
			try
			{
				System.Data.DataTable dtDataTable = dataGrid1.DataTableSource;

				StringCollection scMessage = new StringCollection();

				string sMessage = "";
				int i;
				int iRowCount = dataGrid1.DataTableSource.Rows.Count;
				ArrayList alListRow = new ArrayList();
				ArrayList alListCol = new ArrayList();

				#region in Tabelle
				for (i = 0; i < iRowCount; i++)
				{
					// Each empty X or Y cell adds its own error with a blank message, so the cell
					// is marked but no text appears.
					if(dataGrid1[i,colVsX]==System.DBNull.Value || dataGrid1[i,colVsY]==System.DBNull.Value)
					{
                        if(dataGrid1[i,colVsX]==System.DBNull.Value)
                        {
							alListRow.Add(i);
							alListCol.Add(colVsX);
							scMessage.Add(" ");
                        }
                        if(dataGrid1[i,colVsY]==System.DBNull.Value)
                        {
							alListRow.Add(i);
							alListCol.Add(colVsY);
							scMessage.Add(" ");
                        }
						bReturn = false;
					}
					else 
					{
						// Rounding to 8 decimals makes nearly equal values compare equal, e.g.
						// 50.000000001 and 50 count as the same X.
						double dX = Math.Round((double)dataGrid1[i,colVsX],8);
						double dY = Math.Round((double)dataGrid1[i,colVsY],8);

						// Because the view is sorted by X, duplicates are adjacent. Comparing each
						// row with the next and the previous row reports both members of a pair:
						// rows 3 and 4, both with X 40, add row 3 from the forward test and row 4
						// from the backward test.
						if(i<iRowCount-1)
						{
							if(dataGrid1[i+1,colVsX] != System.DBNull.Value)
							{
								if(dX == Math.Round((double)dataGrid1[i+1,colVsX],8))
								{
									// With bShowAllValues, repeats of dMaxValCol1 are allowed.
									if(bShowAllValues && dX == dMaxValCol1)
									{}
									else
									{
										alListRow.Add(i);
										alListCol.Add(colVsX);
										sMessage = dictionary.Text("devA_sId_4",((double)dataGrid1[i,colVsX]).ToString(this.sFormat),(i + 1).ToString());
										bReturn = false;
										scMessage.Add(sMessage);
									}
								}
						
							}
					
						}
						if(i>0)
						{
							if(bShowAllValues && dX == dMaxValCol1)
							{}
							else
							{
								if(dataGrid1[i-1,colVsX]!=System.DBNull.Value)
								{
									if(dX == Math.Round((double)dataGrid1[i-1,colVsX],8))
									{
										alListRow.Add(i);
										alListCol.Add(colVsX);
										sMessage = dictionary.Text("devA_sId_4",((double)dataGrid1[i,colVsX]).ToString(this.sFormat),(i + 1).ToString());
										bReturn = false;
										scMessage.Add(sMessage);
									}
								}
						
							}
					
						}
						if( dX > dMaxValCol1 || dX < dMinValCol1) 
						{
							alListRow.Add(i);
							alListCol.Add(colVsX);
							sMessage = dictionary.Text("devA_sId_3",dX.ToString(this.sFormat),(i + 1).ToString());
							// Range messages give the value and the 1-based row number, followed
							// by the lower and upper limits with the column caption.
							sMessage = sMessage +"\n"+ dictionary.Text("8231")+" "+dMinValCol1.ToString(this.sFormat)+" "+dtDataTable.Columns[colVsX].Caption;
							sMessage = sMessage +"\n"+ dictionary.Text("8232")+" "+dMaxValCol1.ToString(this.sFormat)+" "+dtDataTable.Columns[colVsX].Caption;
							bReturn = false;
							scMessage.Add(sMessage);														
						}
						if( dY > dMaxValCol2 || dY < dMinValCol2) 
						{
							alListRow.Add(i);
							alListCol.Add(colVsY);
							sMessage = dictionary.Text("devA_sId_3",dY.ToString(this.sFormat),(i + 1).ToString());
							sMessage = sMessage +"\n"+ dictionary.Text("8231")+" "+ dMinValCol2.ToString(this.sFormat)+" "+dtDataTable.Columns[colVsY].Caption;
							sMessage = sMessage +"\n"+ dictionary.Text("8232")+" "+ dMaxValCol2.ToString(this.sFormat)+" "+dtDataTable.Columns[colVsY].Caption;
							bReturn = false;
							scMessage.Add(sMessage);
						}
                        // End points are exempt here. With an input range of 10..90 and a column
                        // range of 0..100, X = 0 and X = 100 pass, but X = 5 fails.
                        if ( (dX != dMaxValCol1 && dX > dMaxInputVal) || (dX != dMinValCol1 && dX < dMinInputVal) )
                        {
                            alListRow.Add(i);
                            alListCol.Add(colVsX);
                            sMessage = dictionary.Text("devA_sId_3", dX.ToString(this.sFormat), (i + 1).ToString());
                            sMessage = sMessage + "\n" + dictionary.Text("8231") + " " + dMinInputVal.ToString(this.sFormat) + " " + dtDataTable.Columns[colVsX].Caption;
                            sMessage = sMessage + "\n" + dictionary.Text("8232") + " " + dMaxInputVal.ToString(this.sFormat) + " " + dtDataTable.Columns[colVsX].Caption;
                            bReturn = false;
                            scMessage.Add(sMessage);
                        }
                    }
				}
				#endregion in Tabelle

				// Too many rows is a table-wide error with no cell attached. Its message is
				// appended after all cell errors, so it never shifts the index pairing used below.
				if (iRowCount > this.iMaxValues)
				{
					sMessage = dictionary.Text("devA_sId_5",this.iMaxValues.ToString());
					bReturn = false;
					scMessage.Add(sMessage);
				}

				iaErrorListRow = (int[])alListRow.ToArray(typeof(int));
				iaErrorListCol = (int[])alListCol.ToArray(typeof(int));

				bool bErrorRowFound = false;
				// scMessage[i] belongs to error entry i, so the text shown is that of the last
				// error in the current row. If the current row has no error, the first message
				// overall is shown.
				for (i = 0; i < iaErrorListRow.Length; i++)
				{
					if (dataGrid1.CurrentCell.RowNumber == iaErrorListRow[i])
					{
						sMessage = scMessage[i];
						bErrorRowFound = true;
					} 
				}

				if (!bErrorRowFound)
				{
					if (scMessage.Count>0) sMessage = scMessage[0];
				}
				

				if (!rtMessages.Text.Equals(sMessage)) rtMessages.Text = sMessage;
				// The box appears only for non-blank text, so the blank messages of empty cells
				// leave it hidden.
				rtMessages.Visible = (sMessage.Trim() != ""); 
			}
			catch (Exception e)
			{
				// Any exception during the scan marks the data as invalid.
				bReturn = false;
				String sMessage = e.Message;
			}
			bCorrectData = bReturn;
			return bReturn;
		}

		protected void RefreshData ()
		{
			// This form also repaints the grid afterwards.
			RefreshData (false);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bCalledFromEvent"></param>
		protected void RefreshData (bool bCalledFromEvent)
		{
			if(!bNoRefresh )
			{
				try
				{
					bool bDataOK;
					int i;
					LinTable tL = new LinTable();

					rtMessages.Text = "";

					// The grid's error lists are replaced even when the data is valid; empty
					// arrays then remove the earlier marks.
					bDataOK = CheckDataGridToErrors();
					dataGrid1.ErrorListRow = iaErrorListRow;
					dataGrid1.ErrorListCol = iaErrorListCol;

					// Only a fully valid table replaces PercentTable, so the curve never holds a
					// partial set. Points are taken in grid row order, which is ascending X.
					if (bDataOK)				// passen alle Daten ?
					{
						// YES, alles OK => Tabelle löschen und aus der DataGrid mit
						// aktuellen Daten wieder erstellen
						curve.PercentTable.Pts.Clear();
						for (i = 0; i < dataGrid1.DataTableSource.Rows.Count; i++)
						{
							// Columns 0 and 1 hold doubles, which are narrowed to float for
							// LinPoint.
							LinPoint lpPunkt = new LinPoint((float)(double)dataGrid1[i,0],(float)(double)dataGrid1[i,1]);
							// in Tabelle hinzufügen
							curve.PercentTable.Pts.Add(lpPunkt);
						}
						SendOnChanged();
					}
					// When called from the grid's own verify event, no repaint is requested here.
					if(!bCalledFromEvent)
						dataGrid1.Refresh();
				}
				catch{}
			}
		}
		private void LinTabEditor_Load(object sender, System.EventArgs e)
		{
		}
        /// <summary>
        /// Gets or sets the ColumnSelection
        /// </summary>
        /// <value>
        /// The column selection.
        /// </value>
		public UseTableAs ColumnSelection
		{
			get{return columnSelection;}
			set {columnSelection = value;}
		}
		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			// dynamische Änderungen des Programmes dürfen nicht erlaubt sein
			if (!context.PrivateDialogEnabled)
			{
				this.context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
				return;
			}


			// With OverwritePrompt off and file.Create truncating, an existing file is replaced
			// without asking.
			SaveFileDialog sfdPADialog = new SaveFileDialog();
			sfdPADialog.CheckPathExists=true;
			sfdPADialog.ValidateNames=true;
			sfdPADialog.OverwritePrompt=false;
			sfdPADialog.Filter="Table (*.txt) | *.txt";
			sfdPADialog.AddExtension=true;
			sfdPADialog.DefaultExt=".txt";
			sfdPADialog.FileOk +=new System.ComponentModel.CancelEventHandler(this.saveFileDialog_FileOk);

			if (sfdPADialog.ShowDialog()==DialogResult.OK)
			{
				FileInfo file = new FileInfo(sfdPADialog.FileName);
				FileStream stream = file.Create();
				StreamWriter sw = new StreamWriter(stream);

				// Points are written only while X does not decrease. Writing stops at the first X
				// below the previous one, or after a point with X of 100 or more; e.g. X 0, 50,
				// 100, 120 writes three lines.
				double dLast = Double.MinValue;

                for (int i = 0; i < curve.PercentTable.Pts.Count; i++)
                {
                    if (curve.PercentTable.Pts[i].X < dLast || dLast >= 100)
                    {
                        i = curve.PercentTable.Pts.Count;
                    }
                    else
                    {
						// Each line is X padded to 13 characters, a space, then Y, both in
						// sFormat. This is a two-field layout that the load handler accepts.
						string saveString= curve.PercentTable.Pts[i].X.ToString(this.sFormat).PadRight(  13,' ') +" "+ curve.PercentTable.Pts[i].Y.ToString(this.sFormat);
						saveString.Replace(",",".");   // wg Komma im Zahl
                        sw.WriteLine(saveString);
                        dLast = curve.PercentTable.Pts[i].X;

                    }
                }
				sw.Flush();
				sw.Close();
			}
		}

		private void menuItemLoad_Click(object sender, System.EventArgs e)
		{
			// dynamische Änderungen des Programmes dürfen nicht erlaubt sein
			if (!context.PrivateDialogEnabled)
			{
				this.context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
				return;
			}

			bool bOK=true; 
			OpenFileDialog ofdPADialog = new OpenFileDialog();
			ofdPADialog.CheckPathExists=true;
			ofdPADialog.ValidateNames=true;
			ofdPADialog.Filter="Table (*.txt) | *.txt";
			ofdPADialog.AddExtension=true;
			ofdPADialog.DefaultExt=".txt";
			if (ofdPADialog.ShowDialog()==DialogResult.OK)
			{
				try
				{
					// read file content to curve
					FileInfo file = new FileInfo(ofdPADialog.FileName);
					FileStream stream = file.OpenRead();
					StreamReader sr = new StreamReader(stream);
					string [] saValue;
					
					// temporäre Variable weil eingelesene Pl-Datei auf Fehler in Zeile überprüft wird
					ArrayList alTempPAList = new ArrayList();

					string strLine = sr.ReadLine();
					while (strLine != null)
					{
						// Semicolons and tabs become spaces, and runs of spaces collapse to one,
						// so "10;\t20" and "10   20" both split into two fields.
						strLine = strLine.Replace(";"," ");
						strLine = strLine.Replace("\t"," ");
						string strTemp = strLine.Replace("  "," ");
						while (strTemp != strLine)
						{
							strLine = strTemp;
							strTemp = strLine.Replace("  "," ");
						}
						
						strLine = strTemp.Trim();
						if (strLine!="")
						{
							// Blank lines and lines starting with "*" are skipped.
							if (!strLine.StartsWith("*"))
							{
								saValue=strLine.Split(new char[]{' '});
								// Any line that does not give exactly two fields aborts the load
								// with a message. Points are staged in alTempPAList, so the curve
								// stays untouched.
								if (saValue.Length==2)
								{
									// A field that fails to parse throws into the catch below,
									// which shows an info box and also leaves the curve unchanged.
									LinPoint lpPoint = new LinPoint((float)DtmMethodsBase.DoubleParse(saValue[0]),(float)DtmMethodsBase.DoubleParse(saValue[1]));
									alTempPAList.Add(lpPoint);
								}
								else
								{
									rtMessages.Text = dictionary.Text("3337");
									rtMessages.Visible=true;
									bOK=false;
									break;
								}
							}
						}
						strLine = sr.ReadLine();
					}
					sr.Close();
					// das stimmt also! Datei komplett einlesen
					if (bOK)
					{
						// fillTab shows the loaded points. RefreshData then validates them and, if
						// they are valid, writes them back and raises OnChanged.
						curve.PercentTable.Pts.Clear();
						foreach (LinPoint lpPoint in alTempPAList)
						{
							curve.PercentTable.Pts.Add(lpPoint);
						}

						fillTab();
						this.RefreshData();
					}
				}
				catch
				{
					if (context != null)
						context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("3341"));
				}
			}
		}
		private void LinTabEditor_Resize(object sender, System.EventArgs e)
		{
			// Keeps (height - 8) a multiple of 17. For example, a control 328 high with the grid
			// at top 0 gives 323; (323-8) % 17 = 9, so the grid becomes 314.
			int DGheight = this.Height-dataGrid1.Top-5;
			// Grid darf nur ein Vielfaches seiner header und Row-Höhe haben 
			DGheight = DGheight - (DGheight-8) % 17;
			if (dataGrid1.Height != DGheight)
				dataGrid1.Height = DGheight;
		}
		private void menuItemNew_Click(object sender, System.EventArgs e)
		{
			// Row index Rows.Count is the grid's append row, so this puts the cursor where a new
			// point can be typed.
			dataGrid1.CurrentCell = new DataGridCell(dataGrid1.DataTableSource.Rows.Count, 0);
		}
		public DtmContext Context
		{
			set 	{	context = value;	}
		}
		#region public GUI-Methods: Displaying formated floats; Disabling

		/// <summary>
		/// Set the by the used number format
		/// </summary>
		public string NumberFormat
		{
			// sFormat also rounds X and Y in fillTab and formats the messages and saved lines.
			// Column formats follow it only at Initialize.
			get	{	return sFormat;}
			set	{	this.sFormat = value;}
		}
		public string NumberFormatDevice
		{
			get	{	return sFormatDecive;}
			set	{	this.sFormatDecive = value;}
		}

		public string NumberFormatScaled
		{
			get	{	return sFormatScaled;}
			set	{	this.sFormatScaled = value;}
		}
		#endregion

		private void saveFileDialog_FileOk(object sender,System.ComponentModel.CancelEventArgs e)
		{	
        }
		private void dataGrid1_ShowContextMenu(object sender, System.Drawing.Point pCurrentPosition)
		{
			// The context menu opens only in EDIT mode.
			if (this.columnSelection==UseTableAs.EDIT)
                this.contextMenu1.Show(this, pCurrentPosition);
		}

		#region Delegates from DataGridWithVertScrollBar
		private void dataGrid1_VerifyAndRefreshData(object sender)
		{
			// Validates and writes back without repainting.
			RefreshData(true);
		}

		private void dataGrid1_CurrentLineDeleted(object sender, bool bDeleted)
		{
			// Reports the new row after a deletion. The removed point reaches PercentTable only at
			// the next RefreshData.
			if (currentRow != dataGrid1.CurrentRowIndex)
			{
				currentRow = dataGrid1.CurrentRowIndex;
				if (this.OnCurrentRowChanged != null)
					OnCurrentRowChanged(currentRow);
			}
		}

		private bool dataGrid1_CurrentLineDeleting(object sender)
		{
			bool bReturn = bDeletingAllowed;
			return bReturn;
		}

		private void dataGrid1_DataTableCleared(object sender)
		{
			// Reseeds both the curve and the grid with the two end points under bNoRefresh; the
			// defaults give rows (0,0) and (100,100).
			bNoRefresh = true;
			curve.PercentTable.Pts.Clear();
			curve.PercentTable.Pts.Add(new LinPoint((float)dMinValCol1, (float)dMinValCol2));
			curve.PercentTable.Pts.Add(new LinPoint((float)dMaxValCol1, (float)dMaxValCol2));
			// Recalculated after the new points are in and before the derived cells are read, so
			// those cells match the two points.
			this.curve.CalculateToScaledTank();

			System.Data.DataTable dtDataTable = dataGrid1.DataTableSource;
			DataRow dr = dtDataTable.NewRow();
			dr[colVsX] = dMinValCol1;
			dr[colVsY] = dMinValCol2;
			float tbl_x = (float)dMinValCol1;
			dr[colDist] = curve.GetDisplayedDistance(tbl_x);
			dr[colFh] = curve.GetDisplayedHeight(tbl_x);
			dr[colAbglPc] = curve.GetDisplayedPercent(tbl_x);
			dr[colLinPc] = curve.GetDisplayedLinPercent(tbl_x);
			dr[colScaled] = curve.GetDisplayedScaled(tbl_x);
			dtDataTable.Rows.Add(dr);
	
			dr = dtDataTable.NewRow();
			dr[colVsX] = dMaxValCol1;
			dr[colVsY] = dMaxValCol2;
			tbl_x = (float)dMaxValCol1;
			dr[colDist] = curve.GetDisplayedDistance(tbl_x);
			dr[colFh] = curve.GetDisplayedHeight(tbl_x);
			dr[colAbglPc] = curve.GetDisplayedPercent(tbl_x);
			dr[colLinPc] = curve.GetDisplayedLinPercent(tbl_x);
			dr[colScaled] = curve.GetDisplayedScaled(tbl_x);
			dtDataTable.Rows.Add(dr);
			bNoRefresh = false;
		}
		#endregion  Delegates from DataGridWithVertScrollBar

		private void dataGrid1_Click(object sender, EventArgs e)
		{
		}

		private void LinTabEditor_Click(object sender, EventArgs e)
		{
		}

		private void menuItemGetValue_Click(object sender, System.EventArgs e)
		{
		}
		#region Custom properties

		/// <summary>
		/// OnChanged fires after each valid write-back; OnCurrentRowChanged carries the new row
		/// index.
		/// </summary>
		public event TankEditBase.OnChangedEventHandler OnChanged;
        public event OnCurrentRowChangedEvent OnCurrentRowChanged;

        public bool CellSelected
        {
            get
            {
                return dataGrid1.CellSelected;
            }
        }

		/// <summary>
		/// When false, clearing the table first asks with ChangingEnabledMessage.
		/// </summary>
		public bool ChangingEnabled
		{
			get {return this.m_bChangingEnabled;}
			set 
			{
				this.m_bChangingEnabled = value;
			}
		}
		public string ChangingEnabledMessage
		{
			get {return this.m_sChangingEnabledMessage;}
			set 
			{
				this.m_sChangingEnabledMessage = value;
			}
		}
		public bool CorrectData
		{
			get 
			{ 
				return this.bCorrectData; 
			}
		}
		public double MinValCol1
		{
			get { return this.dMinValCol1;}
			set 
			{ 
				this.dMinValCol1 = value;
				// The grid also receives this as NotDeletableValueMin; MaxValCol1 does the same
				// for the maximum.
				this.dataGrid1.NotDeletableValueMin = value;
			}
		}
		public double MinValCol2
		{
			get { return this.dMinValCol2;}
			set { this.dMinValCol2 = value;}
		}
		public double MaxValCol1
		{
			get { return this.dMaxValCol1;}
			set 
			{ 
				this.dMaxValCol1 = value;
				this.dataGrid1.NotDeletableValueMax = value;
			}
		}
		public double MaxValCol2
		{
			get { return this.dMaxValCol2;}
			set { this.dMaxValCol2 = value;}
		}

		/// <summary>
		/// The grid limit is copied only in Initialize. CheckDataGridToErrors always uses the
		/// current value.
		/// </summary>
		public int MaxValues
		{
			get { return this.iMaxValues;}
			set { this.iMaxValues = value;}
		}

		public double MinInputVal
		{
			get { return  this.dMinInputVal ;}
			set { dMinInputVal = value ;}
		}

		public double MaxInputVal
		{
			get { return  this.dMaxInputVal ;}
			set { dMaxInputVal = value ;}
		}

		public string CaptionCol1
		{
			get	{ return this.sCaptionCol1;}
			set { this.sCaptionCol1 = value;}
		}
		public string CaptionCol2
		{
			get	{ return this.sCaptionCol2;}
			set { this.sCaptionCol2 = value;}
		}
		public string CaptionCol3
		{
			get	{ return this.sCaptionCol3;}
			set { this.sCaptionCol3 = value;}
		}
		
		public bool ShowAllValues
		{
			get { return this.bShowAllValues;}
			set { this.bShowAllValues = value;}
		}
		public bool AllValuesEditable
		{
			get { return this.bAllValuesEditable;}
			set { this.bAllValuesEditable = value;}
		}
		public string DynamicPercentValue
		{
			get { return this.sDynamicPercentValue;}
			set 
			{ 
				this.sDynamicPercentValue = value;
				// Null, empty and "--"-prefixed values mark the value as invalid.
				if (this.sDynamicPercentValue == null || this.sDynamicPercentValue == "" || this.sDynamicPercentValue.StartsWith("--"))
					this.bDynamicPercentValueValid = false;
				else
					this.bDynamicPercentValueValid = true;
			}
		}
		public Color SelectionBackColor
		{
			get {return this.selectionBackColor;}
			set { this.selectionBackColor = value;}
		}

        public int SelectedIndex
        {
            get
            {
                try
                {
                    // Returns -1 if reading the current cell throws.
                    DataGridCell gridCell = this.dataGrid1.CurrentCell;
                    return gridCell.RowNumber;
                }
                catch { return -1; }
            }
            set
            {
                // The cell-change handler is detached so a programmatic selection triggers no
                // validation, write-back or OnCurrentRowChanged. It is reattached even if setting
                // the row fails, but currentRow is not updated.
                this.dataGrid1.CurrentCellChanged -= new System.EventHandler(this.dataGrid1_CurrentCellChanged);
                try
                {
                    this.dataGrid1.CurrentRowIndex = value;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("SelectedIndex Error: " + ex.Message, "LinTabEditorFlex80");
                }
                this.dataGrid1.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
            }
        }
		public string DeviceUnit
		{
			set { this.sDeviceUnit = value;}
		}
		public string ScaledUnit
		{
			set { this.sScaledUnit = value;}
		}
		public bool MaximizeTable
		{
			set { this.maximizeTable = value;}
		}

        public void RebuildData()
        {
           // Reloads all rows from the curve, e.g. after the caller has changed PercentTable or
           // NumberFormat.
           this.fillTab();
        }

        public bool LineDeletingAllowed
        {
            // The value the grid receives from CurrentLineDeleting when asked about deleting a
            // row.
            get { return this.bDeletingAllowed; }
            set { this.bDeletingAllowed = value; }
        }
		#endregion Custom properties

		public delegate void OnCurrentRowChangedEvent(int row);

		/// <summary>
		/// EDIT shows editable X/Y with a context menu; VIEW shows only the computed columns.
		/// </summary>
		public enum UseTableAs
		{
			EDIT = 0,
			VIEW = 1,
		}
	}
}
