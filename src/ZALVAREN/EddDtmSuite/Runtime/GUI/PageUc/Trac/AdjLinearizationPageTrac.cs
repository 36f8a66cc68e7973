using System;
using System.Drawing;
using System.IO; 
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Drawing.Printing;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Trac;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Trac
{
    /// <summary>
    /// Summary description for AdjLinearizationPage.
    /// </summary>
    public class AdjLinearizationPageTrac : specialPagePict
    {

        #region Instanzmembervariablen

        /// <summary>
        /// Application kind read once in AddInitialisation. It picks which device arrays fillTab
        /// fetches, which optional columns exist, which buttons show and whether save and load are
        /// offered. Level and weigh scale have their own branches, and every other value falls
        /// through to the density-style default.
        /// </summary>
        private DtmLibrary.P3TracFunctions.Applications m_ApplicationType;
        /// <summary>
        /// AddInitialisation sets this to false before it is used. When true, the active column
        /// would be put on the hidden list and forced checked in CheckDataGridToErrors. Column
        /// widths would also be shared over all visible columns, instead of leaving the fixed
        /// 40-pixel checkbox column out of the division.
        /// </summary>
        private bool bHideCheckboxColumn = false;
        /// <summary>
        /// Number format for Y cells, Y values in fillTab and the Y field of the save file.
        /// AddInitialisation replaces this default with one zero per decimal reported by
        /// FormatInfoAdjust.
        /// </summary>
        private string m_sFormatAdjust = "0.00";
        /// <summary>
        /// Format for Temp, Speed and Weight cells, for the X field of the save file and for
        /// computed flow values written into Y.
        /// </summary>
        private string m_sFormatDouble = "0.00";
        /// <summary>
        /// Integer format for X and Period. ToString("0") rounds, so a stored count rate of 1234.6
        /// appears as 1235.
        /// </summary>
        private string m_sFormatInt = "0";
        /// <summary>
        /// General date/time pattern used for the Date column and for the readable date field of
        /// the save file.
        /// </summary>
        private string m_sFormatDate = "G";

        /// <summary>
        /// Count rate, as grid text, of the row edited last. It is set in c1FlexGrid1_AfterEdit and
        /// parsed in RefreshData to choose which changed row gets a new timestamp. The initial "0"
        /// matches only rows whose count rate is 0.
        /// </summary>
        private string ChangedCountVal = "0";
        /// <summary>
        /// Upper index bound when menuItemLoad_Click zeroes the entries after the loaded points.
        /// For example, 5 loaded points clear indices 5 through 31.
        /// </summary>
        private int m_iMaxCount = 32;
        /// <summary>
        /// Number of points as last read by fillTab or written by RefreshData; it bounds the loop
        /// in menuItemSave_Click.
        /// </summary>
        private int m_iCount = 0;
        /// <summary>
        /// While true, RefreshData returns without reading the grid. AddInitialisation and fillTab
        /// set it around table rebuilds.
        /// </summary>
        private bool bNoRefresh;

        /// <summary>
        /// Spaltennummer für das jeweilige Datum inm das DataTable
        /// </summary>
        private int m_iColDate;
        /// <summary>
        /// DataTable column indices filled in AddInitialisation with Columns.IndexOf. An optional
        /// column that was not added holds -1, and RefreshData tests the optional ones against 0
        /// before use.
        /// </summary>
        private int m_iColDateData;
        private int m_iColActiv;
        private int m_iColX;
        private int m_iColY;
        private int m_iColSpeed;
        private int m_iColTemp;
        private int m_iColWeight;
        private int m_iColPeriod;

        /// <summary>
        /// Last process temperature received through a dynamic-values callback; it stays 0 until
        /// one arrives. It is written into the Temp cell of the next row added from collected
        /// counts and shown in the info box.
        /// </summary>
        private double m_processTemp = 0;
        /// <summary>
        /// True from the context-menu popup until a menu item or a grid click clears it.
        /// </summary>
        private bool m_bContextMenuShowing = false;
        private bool flexGridResizeFlag = false;

        /// <summary>
        /// 
        /// enthält die Nummern der Spalten, welche unsichtbar sein sollen
        /// </summary>
        private System.Collections.ArrayList m_alHiddenColumn;


        /// <summary>
        /// Error-Icon zum markieren falsher Eingaben
        /// </summary>
        private Icon m_icoError;

        /// <summary>
        /// Datentabelle anhand der die FlexGrid erstellt wird
        /// </summary>
        private DataTable m_dtDataTable;

        //Variablen wurden global gesetzt, da sie beim refresh bentutzt werden sollen.
        private InstanceVariableArray ivX = null;
        /// <summary>
        /// Per-point arrays, indexed by point position, that fillTab(false) fetches for the current
        /// application. RefreshData, save, load and the weight/period flow calculation all index
        /// them. ivTemp is fetched for every application except weigh scale, while ivSpeed,
        /// ivWeight and ivPeriod are fetched only for weigh scale.
        /// </summary>
        private InstanceVariableArray ivY = null;
        private InstanceVariableArray ivTemp = null;
        private InstanceVariableArray ivSpeed = null;
        private InstanceVariableArray ivWeight = null;
        private InstanceVariableArray ivPeriod = null;
        private InstanceVariableArray ivActive = null;
        private InstanceVariableArray ivDate = null;
        /// <summary>
        /// Holds how many leading entries of the arrays are valid points. fillTab reads it;
        /// RefreshData and the loader write it.
        /// </summary>
        private InstanceVariable ivCount = null;
        /// <summary>
        /// Number of grid columns hidden through m_alHiddenColumn. It is counted in
        /// AddInitialisation and subtracted from the divisor in c1FlexGrid1_Resize.
        /// </summary>
        private int m_iCountOfHiddenCols;

        private System.Windows.Forms.Button buttonGetCounts;
        /// <summary>
        /// Message strip on the button row. CheckDataGridToErrors shows it only while its message
        /// is not empty, and the loader fills and shows it when a file is rejected.
        /// </summary>
        private System.Windows.Forms.RichTextBox rtMessages;
        /// <summary>
        /// Pending-change icon beside the grid. It is shown after changes to point data or the
        /// comment and hidden again by OnParameterStatusChanged.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItemDeleteLine;
        private System.Windows.Forms.MenuItem menuItemDeleteList;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemSave;
        private System.Windows.Forms.MenuItem menuItemLoad;
        /// <summary>
        /// Entry for Density_ThicknessOfProcessMaterial_Value with a choice of distance units; it
        /// is visible only for density and pointLevel applications.
        /// </summary>
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxInnerDiameter;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;
        private System.Windows.Forms.Button buttonCalibration;
        private System.Windows.Forms.Button buttonNullrate;
        private System.Windows.Forms.Button buttonComment;
        /// <summary>
        /// Read-only display of the zero-adjustment count rate, visible only for weigh scale.
        /// </summary>
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxNullrate;
        /// <summary>
        /// Overlay for editing the linearization comment. buttonComment_Click shows it, its OK and
        /// Cancel buttons hide it, and AdjLinearizationPage_Resize sizes it.
        /// </summary>
        private System.Windows.Forms.Panel panelComment;
        private System.Windows.Forms.RichTextBox rTBoxComment;
        private System.Windows.Forms.Button btCommentCancel;
        private System.Windows.Forms.Button btCommentOK;
        private System.Windows.Forms.Label lblComment;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelDate;
        /// <summary>
        /// Helper created in AddInitialisation and used for formats, column visibility, units, flow
        /// calculation and the comment. It is null before AddInitialisation runs.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3TracFunctions ptFunc;
        private System.Windows.Forms.Label lblCommentInfo;
        /// <summary>
        /// Argument bundle for ptFunc calls. AddInitialisation builds it from device data, context
        /// and dictionary, and buttonGetCounts_Click replaces it with one that also carries the
        /// block number and parameter list.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument arg;

        #endregion

        #region Konstruktoren

        /// <summary>
        /// 
        /// Konstruktor
        /// </summary>
        public AdjLinearizationPageTrac()
        {
            // Designer setup runs first. Grid events it wires can fire before AddInitialisation;
            // RefreshData then returns early because ivX is still null.
            InitializeComponent();
            bNoRefresh = false;
            // Must exist before AddInitialisation, whose column loop looks indices up in it.
            m_alHiddenColumn = new System.Collections.ArrayList();
        }
        #endregion

        /// <summary>
        /// Builds the controls and wires every grid, menu, button and text-box handler. Texts set
        /// here are replaced by dictionary texts in AddInitialisation, and positions of grid and
        /// buttons are recomputed there and in AdjLinearizationPage_Resize. ColumnInfo gives grid
        /// column 0 a width of 20 with editing, sorting and resizing off.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdjLinearizationPageTrac));
            this.buttonGetCounts = new System.Windows.Forms.Button();
            this.rtMessages = new System.Windows.Forms.RichTextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItemDeleteLine = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteList = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemSave = new System.Windows.Forms.MenuItem();
            this.menuItemLoad = new System.Windows.Forms.MenuItem();
            this.sgTextBoxInnerDiameter = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.buttonCalibration = new System.Windows.Forms.Button();
            this.buttonNullrate = new System.Windows.Forms.Button();
            this.buttonComment = new System.Windows.Forms.Button();
            this.sgTextBoxNullrate = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgLabelDate = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.panelComment = new System.Windows.Forms.Panel();
            this.lblCommentInfo = new System.Windows.Forms.Label();
            this.rTBoxComment = new System.Windows.Forms.RichTextBox();
            this.btCommentCancel = new System.Windows.Forms.Button();
            this.btCommentOK = new System.Windows.Forms.Button();
            this.lblComment = new System.Windows.Forms.Label();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
            this.panelComment.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgLabelDate);
            this.panelParameter.Controls.Add(this.sgTextBoxNullrate);
            this.panelParameter.Controls.Add(this.c1FlexGrid1);
            this.panelParameter.Controls.Add(this.sgTextBoxInnerDiameter);
            this.panelParameter.Controls.Add(this.rtMessages);
            this.panelParameter.Controls.Add(this.pictureBox1);
            this.panelParameter.Controls.Add(this.buttonCalibration);
            this.panelParameter.Controls.Add(this.buttonNullrate);
            this.panelParameter.Controls.Add(this.buttonComment);
            this.panelParameter.Controls.Add(this.buttonGetCounts);
            this.panelParameter.Size = new System.Drawing.Size(616, 200);
            // 
            // pnlHd
            // 
            this.pnlHd.Size = new System.Drawing.Size(616, 24);
            // 
            // panelPict
            // 
            this.panelPict.Size = new System.Drawing.Size(616, 200);
            // 
            // pictureHeader
            // 
            this.pictureHeader.Size = new System.Drawing.Size(616, 200);
            // 
            // buttonGetCounts
            // 
            this.buttonGetCounts.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonGetCounts.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonGetCounts.Location = new System.Drawing.Point(542, 208);
            this.buttonGetCounts.Name = "buttonGetCounts";
            this.buttonGetCounts.Size = new System.Drawing.Size(150, 24);
            this.buttonGetCounts.TabIndex = 1;
            this.buttonGetCounts.Text = "Get counts";
            this.buttonGetCounts.Click += new System.EventHandler(this.buttonGetCounts_Click);
            // 
            // rtMessages
            // 
            this.rtMessages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.rtMessages.BackColor = System.Drawing.Color.LightCoral;
            this.rtMessages.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtMessages.ForeColor = System.Drawing.Color.Black;
            this.rtMessages.Location = new System.Drawing.Point(42, 202);
            this.rtMessages.Name = "rtMessages";
            this.rtMessages.Size = new System.Drawing.Size(422, 30);
            this.rtMessages.TabIndex = 11;
            this.rtMessages.Text = "rtMessages";
            this.rtMessages.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(6, 42);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 24);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemDeleteLine,
            this.menuItemDeleteList,
            this.menuItem1,
            this.menuItemSave,
            this.menuItemLoad});
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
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
            // menuItem1
            // 
            this.menuItem1.Index = 2;
            this.menuItem1.Text = "-";
            // 
            // menuItemSave
            // 
            this.menuItemSave.Index = 3;
            this.menuItemSave.Text = "Tabelle Speichern";
            this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
            // 
            // menuItemLoad
            // 
            this.menuItemLoad.Index = 4;
            this.menuItemLoad.Text = "Tabelle Laden";
            this.menuItemLoad.Click += new System.EventHandler(this.menuItemLoad_Click);
            // 
            // sgTextBoxInnerDiameter
            // 
            this.sgTextBoxInnerDiameter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxInnerDiameter.BlockNo = null;
            this.sgTextBoxInnerDiameter.CurrentUnit = "";
            this.sgTextBoxInnerDiameter.CurrentValue = null;
            this.sgTextBoxInnerDiameter.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.normal;
            this.sgTextBoxInnerDiameter.Format = ZALVAREN.EddDtmSuite.sgControls.Format.plausible;
            this.sgTextBoxInnerDiameter.FormatInfo = 0;
            this.sgTextBoxInnerDiameter.HelpLink = null;
            this.sgTextBoxInnerDiameter.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.left;
            this.sgTextBoxInnerDiameter.Label = null;
            this.sgTextBoxInnerDiameter.Location = new System.Drawing.Point(18, 12);
            this.sgTextBoxInnerDiameter.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.normal;
            this.sgTextBoxInnerDiameter.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxInnerDiameter.Name = "sgTextBoxInnerDiameter";
            this.sgTextBoxInnerDiameter.Readonly = false;
            this.sgTextBoxInnerDiameter.Size = new System.Drawing.Size(587, 24);
            this.sgTextBoxInnerDiameter.State = ZALVAREN.EddDtmSuite.sgControls.State.noData;
            this.sgTextBoxInnerDiameter.TabIndex = 16;
            this.sgTextBoxInnerDiameter.ToolTip = null;
            this.sgTextBoxInnerDiameter.ToolTipStatus = null;
            this.sgTextBoxInnerDiameter.ValueChanged += new System.EventHandler(this.sgTextBoxInnerDiameter_ValueChanged);
            this.sgTextBoxInnerDiameter.UnitChanged += new System.EventHandler(this.sgTextBoxInnerDiameter_UnitChanged);
            // 
            // c1FlexGrid1
            // 
            this.c1FlexGrid1.AllowAddNew = true;
            this.c1FlexGrid1.AllowDelete = true;
            this.c1FlexGrid1.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.c1FlexGrid1.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.c1FlexGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.c1FlexGrid1.AutoResize = false;
            this.c1FlexGrid1.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
            this.c1FlexGrid1.ColumnInfo = "1,1,0,0,0,85,Columns:0{Width:20;AllowSorting:False;AllowDragging:False;AllowResizin" +
                "g:False;AllowEditing:False;Style:\"TextAlign:GeneralCenter;ImageAlign:CenterCente" +
                "r;\";}\t";
            this.c1FlexGrid1.ContextMenu = this.contextMenu1;
            this.c1FlexGrid1.ExtendLastCol = true;
            this.c1FlexGrid1.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.c1FlexGrid1.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.c1FlexGrid1.Location = new System.Drawing.Point(42, 42);
            this.c1FlexGrid1.Name = "c1FlexGrid1";
            this.c1FlexGrid1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.c1FlexGrid1.Rows.Count = 1;
            this.c1FlexGrid1.Rows.DefaultSize = 17;
            this.c1FlexGrid1.ScrollOptions = C1.Win.C1FlexGrid.ScrollFlags.AlwaysVisible;
            this.c1FlexGrid1.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.c1FlexGrid1.ShowCellLabels = true;
            this.c1FlexGrid1.ShowSort = false;
            this.c1FlexGrid1.Size = new System.Drawing.Size(662, 154);
            this.c1FlexGrid1.TabIndex = 17;
            this.c1FlexGrid1.LeaveCell += new System.EventHandler(this.c1FlexGrid1_LeaveCell);
            this.c1FlexGrid1.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FlexGrid1_BeforeEdit);
            this.c1FlexGrid1.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FlexGrid1_AfterEdit);
            this.c1FlexGrid1.ValidateEdit += new C1.Win.C1FlexGrid.ValidateEditEventHandler(this.c1FlexGrid1_ValidateEdit);
            this.c1FlexGrid1.AfterDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FlexGrid1_AfterDeleteRow);
            this.c1FlexGrid1.Click += new System.EventHandler(this.c1FlexGrid1_Click);
            this.c1FlexGrid1.Leave += new System.EventHandler(this.c1FlexGrid1_Leave);
            this.c1FlexGrid1.Resize += new System.EventHandler(this.c1FlexGrid1_Resize);
            // 
            // buttonCalibration
            // 
            this.buttonCalibration.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonCalibration.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCalibration.Location = new System.Drawing.Point(542, 208);
            this.buttonCalibration.Name = "buttonCalibration";
            this.buttonCalibration.Size = new System.Drawing.Size(150, 24);
            this.buttonCalibration.TabIndex = 20;
            this.buttonCalibration.Text = "Get counts";
            this.buttonCalibration.Click += new System.EventHandler(this.buttonCalibration_Click);
            // 
            // buttonNullrate
            // 
            this.buttonNullrate.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonNullrate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonNullrate.Location = new System.Drawing.Point(346, 208);
            this.buttonNullrate.Name = "buttonNullrate";
            this.buttonNullrate.Size = new System.Drawing.Size(150, 24);
            this.buttonNullrate.TabIndex = 20;
            this.buttonNullrate.Text = "Get counts";
            this.buttonNullrate.Click += new System.EventHandler(this.buttonNullrate_Click);
            // 
            // buttonComment
            // 
            this.buttonComment.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonComment.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonComment.Location = new System.Drawing.Point(146, 208);
            this.buttonComment.Name = "buttonComment";
            this.buttonComment.Size = new System.Drawing.Size(150, 24);
            this.buttonComment.TabIndex = 20;
            this.buttonComment.Text = "Get counts";
            this.buttonComment.Click += new System.EventHandler(this.buttonComment_Click);
            // 
            // sgTextBoxNullrate
            // 
            this.sgTextBoxNullrate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxNullrate.BlockNo = null;
            this.sgTextBoxNullrate.CurrentUnit = "";
            this.sgTextBoxNullrate.CurrentValue = "";
            this.sgTextBoxNullrate.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.normal;
            this.sgTextBoxNullrate.Format = ZALVAREN.EddDtmSuite.sgControls.Format.numeric;
            this.sgTextBoxNullrate.FormatInfo = 0;
            this.sgTextBoxNullrate.HelpLink = null;
            this.sgTextBoxNullrate.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.left;
            this.sgTextBoxNullrate.Label = "Nullrate";
            this.sgTextBoxNullrate.Location = new System.Drawing.Point(24, 12);
            this.sgTextBoxNullrate.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.normal;
            this.sgTextBoxNullrate.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxNullrate.Name = "sgTextBoxNullrate";
            this.sgTextBoxNullrate.Readonly = true;
            this.sgTextBoxNullrate.Size = new System.Drawing.Size(350, 24);
            this.sgTextBoxNullrate.State = ZALVAREN.EddDtmSuite.sgControls.State.noData;
            this.sgTextBoxNullrate.TabIndex = 21;
            this.sgTextBoxNullrate.ToolTip = null;
            this.sgTextBoxNullrate.ToolTipStatus = null;
            this.sgTextBoxNullrate.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxNullrate.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgLabelDate
            // 
            this.sgLabelDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabelDate.BlockNo = null;
            this.sgLabelDate.Enabled = false;
            this.sgLabelDate.HelpLink = null;
            this.sgLabelDate.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.none;
            this.sgLabelDate.Label = "Zuletzt durchgeführt am: 24.12.1978 16:03";
            this.sgLabelDate.Location = new System.Drawing.Point(434, 12);
            this.sgLabelDate.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.normal;
            this.sgLabelDate.MeasValueStatusSymbolInfo = "";
            this.sgLabelDate.Name = "sgLabelDate";
            this.sgLabelDate.Size = new System.Drawing.Size(288, 24);
            this.sgLabelDate.State = ZALVAREN.EddDtmSuite.sgControls.State.noData;
            this.sgLabelDate.TabIndex = 22;
            this.sgLabelDate.ToolTip = null;
            this.sgLabelDate.ToolTipStatus = null;
            // 
            // panelComment
            // 
            this.panelComment.BackColor = System.Drawing.SystemColors.Control;
            this.panelComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelComment.Controls.Add(this.lblCommentInfo);
            this.panelComment.Controls.Add(this.rTBoxComment);
            this.panelComment.Controls.Add(this.btCommentCancel);
            this.panelComment.Controls.Add(this.btCommentOK);
            this.panelComment.Controls.Add(this.lblComment);
            this.panelComment.Location = new System.Drawing.Point(152, 148);
            this.panelComment.Name = "panelComment";
            this.panelComment.Size = new System.Drawing.Size(312, 128);
            this.panelComment.TabIndex = 69;
            this.panelComment.Visible = false;
            // 
            // lblCommentInfo
            // 
            this.lblCommentInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblCommentInfo.AutoSize = true;
            this.lblCommentInfo.Location = new System.Drawing.Point(13, 95);
            this.lblCommentInfo.Name = "lblCommentInfo";
            this.lblCommentInfo.Size = new System.Drawing.Size(35, 13);
            this.lblCommentInfo.TabIndex = 7;
            this.lblCommentInfo.Text = "label1";
            // 
            // rTBoxComment
            // 
            this.rTBoxComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rTBoxComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rTBoxComment.Location = new System.Drawing.Point(3, 19);
            this.rTBoxComment.MaxLength = 304;
            this.rTBoxComment.Name = "rTBoxComment";
            this.rTBoxComment.Size = new System.Drawing.Size(304, 62);
            this.rTBoxComment.TabIndex = 6;
            this.rTBoxComment.Text = "";
            this.rTBoxComment.TextChanged += new System.EventHandler(this.rTBoxComment_TextChanged);
            // 
            // btCommentCancel
            // 
            this.btCommentCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCommentCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCommentCancel.Location = new System.Drawing.Point(218, 91);
            this.btCommentCancel.Name = "btCommentCancel";
            this.btCommentCancel.Size = new System.Drawing.Size(75, 20);
            this.btCommentCancel.TabIndex = 3;
            this.btCommentCancel.Text = "Abbruch";
            this.btCommentCancel.Click += new System.EventHandler(this.btCommentCancel_Click);
            // 
            // btCommentOK
            // 
            this.btCommentOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCommentOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCommentOK.Location = new System.Drawing.Point(130, 91);
            this.btCommentOK.Name = "btCommentOK";
            this.btCommentOK.Size = new System.Drawing.Size(75, 20);
            this.btCommentOK.TabIndex = 2;
            this.btCommentOK.Text = "OK";
            this.btCommentOK.Click += new System.EventHandler(this.btCommentOK_Click);
            // 
            // lblComment
            // 
            this.lblComment.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblComment.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblComment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblComment.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblComment.Location = new System.Drawing.Point(0, 0);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(310, 16);
            this.lblComment.TabIndex = 5;
            this.lblComment.Text = "kommentar";
            // 
            // AdjLinearizationPageTrac
            // 
            this.Controls.Add(this.panelComment);
            this.Name = "AdjLinearizationPage";
            this.Size = new System.Drawing.Size(616, 424);
            this.Resize += new System.EventHandler(this.AdjLinearizationPage_Resize);
            this.Controls.SetChildIndex(this.pnlHd, 0);
            this.Controls.SetChildIndex(this.panelPict, 0);
            this.Controls.SetChildIndex(this.panelParameter, 0);
            this.Controls.SetChildIndex(this.panelComment, 0);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.pnlHd.PerformLayout();
            this.panelPict.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
            this.panelComment.ResumeLayout(false);
            this.panelComment.PerformLayout();
            this.ResumeLayout(false);

        }

        #region Private Methoden

        /// <summary>
        /// 
        /// enthält Initialisierungen, wird beim Build vom device manager eingefügt
        /// </summary>
        /// <returns></returns>
        protected override bool AddInitialisation()
        {
            // Smallest size the page layout accepts.
            this.minimalSize = new Size(576, 384);
            // Held true through the whole setup, so assigning DataSource and filling rows cannot
            // trigger a write-back. It is cleared just before the explicit RefreshData at the end.
            bNoRefresh = true;

            // Header and info text come from the page definition's dictionary ids; the info text
            // is filled with the block number.
            base.SetHeader(dictionary.Text(this.pg.HeaderId), dictionary.Text(this.pg.HeaderInfoId, this.blockNo.ToString()));
            base.initPicture(pg);
            base.showPicture();

            setHelpId(Controls);
            buttonGetCounts.Enabled = true;
            // Without a communication setup the three device-side buttons are disabled; the
            // comment button and the grid stay usable.
            if (context.ConnectionState == DtmContext.ConnectionStates.noCommSet)
            {
                buttonGetCounts.Enabled = false;
                this.buttonCalibration.Enabled = false;
                this.buttonNullrate.Enabled = false ;
            }

            // Unit table used for the unit labels in column captions, keyed by the device type.
            UnitList ul = new UnitList(UnitList.Table.CommonCommunicationItems, context.DeviceTypeId);

            // The device variable holds the application as an integer, which is cast directly to
            // the Applications enum.
            m_ApplicationType = (P3TracFunctions.Applications)this.devData.GetVariable("Measurement_Application_ApplicationSelect").ValueInt;
            ptFunc = new P3TracFunctions();
            arg = new DtmMethodArgument(devData, context, dictionary);

            int iFormatInfo = ptFunc.FormatInfoAdjust(arg);
            // For example, a format info of 3 gives "0.000"; a value of 0 or less gives "0",
            // showing whole numbers.
            if (iFormatInfo > 0) m_sFormatAdjust = "0." + new string('0', ptFunc.FormatInfoAdjust(arg));
            else m_sFormatAdjust = "0";

            switch (m_ApplicationType)
            {
                case P3TracFunctions.Applications.level:
                    // The pending-change icon is shown when the point array already carries an
                    // offline modification.
                    if (this.devData.GetVariable("LevelCalibrationPointX").Modified > 0) pictureBox1.Visible = true;
                    break;
                case P3TracFunctions.Applications.weighScale:
                    if (this.devData.GetVariable("WeighCalibrationPointCountRate").Modified > 0) pictureBox1.Visible = true;
                    break;
                default:
                    if (this.devData.GetVariable("DensityCalibrationPointX").Modified > 0) pictureBox1.Visible = true;
                    break;
            }
            // Unit label of the adjustment value, used in the Y caption for level and
            // density-style tables.
            string stUnit  = ul.Unit(ptFunc.GetAdjustmentUnit(arg));
            // All visible texts come from the dictionary; the ids are looked up as they stand.
            sgTextBoxInnerDiameter.Label = dictionary.Text("dev4_sId_200724_144158");
            buttonCalibration.Text = dictionary.Text("dev1_sId_759");
            buttonNullrate.Text = dictionary.Text("dev1_sId_714");
            buttonComment.Text = dictionary.Text("25");
            buttonGetCounts.Text = dictionary.Text("dev1_sId_297");

            sgTextBoxNullrate.Label = dictionary.Text("dev1_sId_716");
            btCommentCancel.Text = dictionary.Text("12");
            btCommentOK.Text = dictionary.Text("5");
            lblComment.Text = dictionary.Text("25");

            // Fills the distance-unit choice of the thickness box, then selects the unit currently
            // stored on the device.
            SelectionList sl = ptFunc.DiameterUnitList(arg);
            foreach (SelctionListItem item in sl.Items)
            {
                this.sgTextBoxInnerDiameter.UnitAdd(item.NumValue, item.Label);
            }
            this.sgTextBoxInnerDiameter.CurrentUnit = DtmMethodsBase.UnitString(this.devData.GetVariable("Units_DistanceUnit_Unit").ValueStr, "VVO2");
            // The nullrate box uses the same unit id 240 as the X caption. It is disabled, so it
            // only displays.
            this.sgTextBoxNullrate.CurrentUnit = DtmMethodsBase.UnitString("240", "VVO2");
            this.sgTextBoxNullrate.Enabled = false;

            // Every optional control is hidden first. The switch below then turns on only the
            // controls the current application uses.
            sgTextBoxInnerDiameter.Visible  =false;
            sgTextBoxNullrate.Visible = false ;
            buttonCalibration.Visible = false;
            buttonNullrate.Visible = false ;
            buttonGetCounts.Visible  = false;
            this.sgLabelDate.Visible = false ;

            // Fixed to false here, so the active checkbox column is shown and editable.
            this.bHideCheckboxColumn = false;
            // The default vertical position leaves room for the thickness or nullrate row above
            // the grid. The default branch below moves grid and icon up by 30 pixels, because
            // those applications have no such row.
            this.c1FlexGrid1.Top = 48;
            pictureBox1.Top = 54;
            // Density and pointLevel get count collection and the thickness box. Weigh scale gets
            // the two assistant buttons, the nullrate box and its date label. Every other
            // application, level included, gets count collection only.
            switch (m_ApplicationType)
            {
                case P3TracFunctions.Applications.density:
                case P3TracFunctions.Applications.pointLevel:
                    buttonGetCounts.Visible = true;
                    sgTextBoxInnerDiameter.Visible = true;
                    break;
                case P3TracFunctions.Applications.weighScale:
                    buttonCalibration.Visible = true ;
                    buttonNullrate.Visible = true;
                    this.sgTextBoxNullrate.Visible = true ;
                    this.sgLabelDate.Visible = true ;
                    break;
                default:
                    buttonGetCounts.Visible  = true;
                    this.c1FlexGrid1.Top = 18;
                    pictureBox1.Top = 24;
                    break;
            }
            // The comment button shows for every application.
            this.buttonComment.Visible = true ;
            // The buttons are placed below the grid after its Top has been chosen per application;
            // the page's Resize handler positions them again using a 12-pixel gap.
            buttonCalibration.Top = c1FlexGrid1.Top + c1FlexGrid1.Height + 8;
            buttonNullrate.Top = c1FlexGrid1.Top + c1FlexGrid1.Height + 8;
            this.buttonComment.Top = c1FlexGrid1.Top + c1FlexGrid1.Height + 8;
            buttonGetCounts.Top = c1FlexGrid1.Top + c1FlexGrid1.Height + 8;
            this.rtMessages.Top =  this.buttonGetCounts.Top ;

            // The thickness is shown with the decimals of the distance unit. For example, a
            // FormatInfo of 2 gives the format "f2", and 12.5 appears as "12.50".
            double dTangle = this.devData.GetVariable("Density_ThicknessOfProcessMaterial_Value").ValueDbl;
            int i_FormatInfo = this.ptFunc.FormatInfo(this.devData.GetVariable("Units_DistanceUnit_Unit").ValueInt);
            this.sgTextBoxInnerDiameter.CurrentValue = dTangle.ToString("f" + i_FormatInfo.ToString());
            this.sgTextBoxInnerDiameter.Enabled = true;
            this.sgTextBoxInnerDiameter.Readonly = false;
            this.sgTextBoxInnerDiameter.RecalcLayout();

            // The nullrate text is the device's string value; its unit is set again just below.
            this.sgTextBoxNullrate.CurrentValue = arg.Variables.GetVariable("BeltScale_ZeroAdjustmentCountrate_Value").ValueStr;
            string st = DtmMethodsBase.UnitString("240", "VVO2");
            this.sgTextBoxNullrate.CurrentUnit = st;
            // Date label rule: a zero-adjustment count rate of 0 leaves the label blank. A count
            // rate with no timestamp shows only the prefix text. Otherwise the prefix is followed
            // by the local time of the last zero adjustment.
            if (arg.Variables.GetVariable("BeltScale_ZeroAdjustmentCountrate_Value").ValueDbl != 0)
            {
                if (arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestamp_SecondsSince_1_1_1970").ValueLong != 0)
                {
                    // The device value is seconds since 1970-01-01. Adding them to
                    // DateTime(1970,1,1) gives an unspecified-kind value that ToLocalTime treats
                    // as UTC.
                    DateTime dtlastZeroAdj = new DateTime(1970, 1, 1).AddSeconds(arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestamp_SecondsSince_1_1_1970").ValueLong);
                    sgLabelDate.Label = dictionary.Text("dev1_sId_837") + " "  + dtlastZeroAdj.ToLocalTime().ToString() ;
                }
                else sgLabelDate.Label = dictionary.Text("dev1_sId_837") ;
            }
            else this.sgLabelDate.Label = "" ;

            #region Erstellung des Tabelle

            // Column order here becomes the grid's column order: activ, X, optional Temp,
            // weigh-only Speed, Weight and Period, then Y, DateData and Date. For a density table
            // with temperature this gives activ 0, X 1, Temp 2, Y 3, DateData 4 and Date 5.
            this.m_dtDataTable = new DataTable("Calibration");
            this.m_dtDataTable.Columns.Add("activ", typeof(bool));
            this.m_dtDataTable.Columns.Add("X", typeof(int));
            // Temp exists only when ptFunc.InpTemperatureVisible reports it. The same test is
            // repeated wherever Temp cells or captions are touched.
            if (ptFunc.InpTemperatureVisible(arg))
            {
                this.m_dtDataTable.Columns.Add("Temp", typeof(string));
            }
            if (m_ApplicationType == P3TracFunctions.Applications.weighScale)
            {
                if (ptFunc.ProcessSpeedColVisible(arg)) this.m_dtDataTable.Columns.Add("Speed", typeof(string));
                // One Weight column serves for either a weight or a mass entry; its caption below
                // tells which.
                if (ptFunc.WeightColVisible(arg) || ptFunc.MassColVisible(arg)) this.m_dtDataTable.Columns.Add("Weight", typeof(string));
                if (ptFunc.PeriodColVisible(arg)) this.m_dtDataTable.Columns.Add("Period", typeof(string));
            }
            // X is int, Y double and the optional value columns string. c1FlexGrid1_AfterEdit
            // reformats only string columns, and c1FlexGrid1_ValidateEdit recognises the activ
            // column by its bool type.
            this.m_dtDataTable.Columns.Add("Y", typeof(double));
            this.m_dtDataTable.Columns.Add("DateData", typeof(string));
            this.m_dtDataTable.Columns.Add("Date", typeof(string));

            //Setzt die Spaltenopmmern wie die Spalten im Grid angelegt werden sollen
            m_iColActiv = this.m_dtDataTable.Columns.IndexOf("activ");
            m_iColX = this.m_dtDataTable.Columns.IndexOf("X");
            m_iColY = this.m_dtDataTable.Columns.IndexOf("Y");
            // IndexOf gives -1 for a column that was not added, for example Speed, Weight and
            // Period on a density table.
            m_iColSpeed = this.m_dtDataTable.Columns.IndexOf("Speed");
            m_iColWeight = this.m_dtDataTable.Columns.IndexOf("Weight");
            m_iColPeriod = this.m_dtDataTable.Columns.IndexOf("Period");
            m_iColDateData = this.m_dtDataTable.Columns.IndexOf("DateData");
            m_iColDate = this.m_dtDataTable.Columns.IndexOf("Date");
            m_iColTemp = this.m_dtDataTable.Columns.IndexOf("Temp");

            // Temperature unit label, used in the Temp caption and in the laboratory-temperature
            // text of the Y caption.
            string stTemp = ul.Unit(devData.GetVariable("TemperatureUnit_Unit").ValueInt);

            this.m_dtDataTable.Columns["activ"].Caption = dictionary.Text("6312"); // "Aktiv";
            // Captions are dictionary text followed by the unit in square brackets.
            this.m_dtDataTable.Columns["X"].Caption = dictionary.Text("dev1_sId_452") + " [" + ul.Unit(240) + "]"; //Zählrate

            // The Y caption text and unit depend on the application type.
            switch (m_ApplicationType)
            {
                case (P3TracFunctions.Applications.level):
                    this.m_dtDataTable.Columns["Y"].Caption = dictionary.Text("4331") + " [" + stUnit + "]"; //Abgelesene Füllhöhe 
                    break;
                case (P3TracFunctions.Applications.weighScale):
                    string tst1 = ul.Unit(arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt);
                    // The flow or mass caption is chosen by WeighAdjustUnitMassFlow, and both use
                    // the mass-flow unit. fillTab uses the same test to fetch the flow or the mass
                    // array for Y.
                    if (ptFunc.WeighAdjustUnitMassFlow(arg))
                        this.m_dtDataTable.Columns["Y"].Caption = dictionary.Text("dev1_sId_715") + " [" + tst1 + "]";
                    else
                        this.m_dtDataTable.Columns["Y"].Caption = dictionary.Text("dev1_sId_110927_090726") + " [" + tst1 + "]";

                    if (ptFunc.WeightColVisible(arg)) 
                    {
                        tst1 = ul.Unit(arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt);
                        this.m_dtDataTable.Columns["Weight"].Caption = dictionary.Text("dev1_sId_808") + " [" + tst1 + "]";
                    }
                    // When weight and mass are both visible, this later assignment wins and the
                    // Weight column is captioned in the mass-layer unit.
                    if (ptFunc.MassColVisible(arg)) 
                    {
                        tst1 = ul.Unit(ptFunc.MassLayerUnit(arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt));
                        this.m_dtDataTable.Columns["Weight"].Caption = dictionary.Text("dev1_sId_110927_090726") + " [" + tst1 + "]";
                    }
                    if (ptFunc.PeriodColVisible(arg)) this.m_dtDataTable.Columns["Period"].Caption = dictionary.Text("dev1_sId_731") + " [s]";
                    if (ptFunc.ProcessSpeedColVisible(arg))
                    {
                        string tst2 = ul.Unit(devData.GetVariable("Units_SpeedUnit_Unit").ValueInt);
                        this.m_dtDataTable.Columns["Speed"].Caption = dictionary.Text("7654") + " [" + tst2 + "]";
                    }
                    break;
                default:
                    if (ptFunc.InpTemperatureVisible(arg)) 
                    {
                        this.m_dtDataTable.Columns["Temp"].Caption = dictionary.Text("7689") + " [" + stTemp + "]";
                        // The caption text is filled with the laboratory temperature and its unit
                        // label.
                        this.m_dtDataTable.Columns["Y"].Caption = dictionary.Text("dev1_sId_332", arg.Variables.GetVariable("Density_TemperatureLaboratory_Value").ValueDbl.ToString() + stTemp) + " [" + stUnit + "]"; //Abgelesene Dichte 
                    }
                    else
                    {
                        this.m_dtDataTable.Columns["Y"].Caption = dictionary.Text("2914") + " [" + stUnit + "]"; //Abgelesene Dichte 
                    }
                    break;
            }
            this.m_dtDataTable.Columns["Date"].Caption = dictionary.Text("dev3_sId_137"); //Datum
            // DateData gets an empty caption because it is never shown.
            this.m_dtDataTable.Columns["DateData"].Caption = "";


            // activ rejects DBNull and defaults to false. Every row, including one started in the
            // grid's add-new row, therefore carries a bool that RefreshData and
            // CheckDataGridToErrors can cast.
            this.m_dtDataTable.Columns["activ"].AllowDBNull = false;
            this.m_dtDataTable.Columns["activ"].DefaultValue = false;
            // Value columns accept DBNull. The grid shows it as an empty cell, and RefreshData
            // writes it back as "0".
            this.m_dtDataTable.Columns["X"].AllowDBNull =true;
            if (ptFunc.InpTemperatureVisible(arg))
            {
                this.m_dtDataTable.Columns["Temp"].AllowDBNull = true;
            }
            this.m_dtDataTable.Columns["Y"].AllowDBNull = true;
            this.m_dtDataTable.Columns["Date"].AllowDBNull = true;
            this.m_dtDataTable.Columns["DateData"].AllowDBNull = true;
            if (ptFunc.ProcessSpeedColVisible(arg)) this.m_dtDataTable.Columns["Speed"].AllowDBNull = true ;
            if (ptFunc.WeightColVisible(arg)) this.m_dtDataTable.Columns["Weight"].AllowDBNull = true ;
            if (ptFunc.PeriodColVisible(arg)) this.m_dtDataTable.Columns["Period"].AllowDBNull = true;

            //Laden der versteckten Spalten in die ArrayList
            if (bHideCheckboxColumn)
            {
                this.m_alHiddenColumn.Add(this.m_iColActiv);
            }

            //Tabelle dem Grid als Datasource geben	
            this.c1FlexGrid1.DataSource = this.m_dtDataTable;
            // Sorting is enabled for one column at a time; the loop below decides per column
            // whether it may be sorted.
            this.c1FlexGrid1.AllowSorting = AllowSortingEnum.SingleColumn;

            
            #endregion

            // The loop runs over DataTable columns, and grid column c+1 corresponds to DataTable
            // column c because of the fixed column 0.
            int iCountOfAdjustPoints = this.m_dtDataTable.Columns.Count;
            // Counted afresh by the loop below.
            m_iCountOfHiddenCols = 0;

            // Each column first gets right alignment and editing. The branches then set format,
            // width and editing by column kind.
            for (int c = 0; c < iCountOfAdjustPoints; c++)
            {
                C1.Win.C1FlexGrid.Column myColumn = this.c1FlexGrid1.Cols[c + 1];

                myColumn.AllowEditing = true;
                myColumn.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.RightCenter;
                // Columns on the hidden list are made invisible and counted.
                if (m_alHiddenColumn.IndexOf(c) != -1)
                {
                    myColumn.Visible = false;
                    m_iCountOfHiddenCols++;
                }

                if (c == m_iColActiv)
                {
                    // The checkbox column keeps a fixed 40-pixel width, which c1FlexGrid1_Resize
                    // also leaves alone.
                    myColumn.Width = 40;
                    myColumn.AllowResizing = false;
                    myColumn.AllowSorting = false;
                }
                else if (c == m_iColX)
                {
                    myColumn.Format = this.m_sFormatInt;
                    // Visible data columns share the client width left after column 0 and the
                    // checkbox column. Example: a client width of 660, column 0 at 20 and the
                    // checkbox at 40 on a six-column table give (660 - 20 - 40) / (6 - 1 - 0) =
                    // 120 pixels per column.
                    if (bHideCheckboxColumn) myColumn.Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width) / (iCountOfAdjustPoints - m_alHiddenColumn.Count);
                    else myColumn.Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width- this.c1FlexGrid1.Cols[1].Width) / (iCountOfAdjustPoints -1 - m_alHiddenColumn.Count);
                    // X starts sorted ascending, so points appear in order of count rate.
                    myColumn.Sort = C1.Win.C1FlexGrid.SortFlags.Ascending;
                    myColumn.AllowSorting = true;
                }


                else if (c == m_iColDate)
                {
                    // Date is display-only. It is set by fillTab, by the stamping in RefreshData
                    // and by rows from collected counts.
                    myColumn.Format = this.m_sFormatDate;
                    myColumn.AllowEditing = false;
                    if (bHideCheckboxColumn) myColumn.Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width) / (iCountOfAdjustPoints  - m_alHiddenColumn.Count);
                    else myColumn.Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width - this.c1FlexGrid1.Cols[1].Width) / (iCountOfAdjustPoints -1  - m_alHiddenColumn.Count);
                    myColumn.AllowSorting = true;
                }
                else if (c == m_iColDateData)
                {
                    myColumn.Format = this.m_sFormatDouble; 
                    myColumn.AllowEditing = false;
                    // DateData only carries the raw OA date used for change detection, so it is
                    // kept hidden and zero-width.
                    myColumn.Width = 0;
                    myColumn.Visible = false;
                }
                else if (c == m_iColPeriod)
                {
                    // Period uses the integer format. Being a string column, it is still
                    // reformatted by AfterEdit.
                    myColumn.Format = this.m_sFormatInt;
                    myColumn.AllowEditing = true;
                    if (bHideCheckboxColumn) myColumn.Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width) / (iCountOfAdjustPoints  - m_alHiddenColumn.Count);
                    else myColumn.Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width - this.c1FlexGrid1.Cols[1].Width) / (iCountOfAdjustPoints -1  - m_alHiddenColumn.Count);
                    myColumn.AllowSorting = true;
                }
                
                else if (c == m_iColY)
                {
                    myColumn.Format = this.m_sFormatAdjust;
                    // For weigh tables with a weight or mass column, Y is computed in AfterEdit
                    // from those entries and cannot be typed in directly.
                    if (ptFunc.WeightColVisible(arg) || ptFunc.MassColVisible(arg)) myColumn.AllowEditing = false;
                    else myColumn.AllowEditing = true;
                    if (bHideCheckboxColumn) myColumn.Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width) / (iCountOfAdjustPoints  - m_alHiddenColumn.Count);
                    else myColumn.Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width - this.c1FlexGrid1.Cols[1].Width) / (iCountOfAdjustPoints -1  - m_alHiddenColumn.Count);
                    myColumn.AllowSorting = true;
                }
                else
                {
                    // Remaining columns are Temp, Speed and Weight, shown with two decimals.
                    myColumn.Format = this.m_sFormatDouble;
                    if (bHideCheckboxColumn) myColumn.Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width) / (iCountOfAdjustPoints  - m_alHiddenColumn.Count);
                    else myColumn.Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width - this.c1FlexGrid1.Cols[1].Width) / (iCountOfAdjustPoints -1  - m_alHiddenColumn.Count);
                    myColumn.AllowSorting = true;
                }
            }

            //Damit die Sortierung der Spalten anhand des Typs funktioniert muss die tabelle unten nochmal angegeben werden...
            this.c1FlexGrid1.DataSource = this.m_dtDataTable;

            // The header row is centred through a copy of its display style.
            Row headerRow = this.c1FlexGrid1.Rows[0];
            CellStyle myStyle = headerRow.StyleDisplay;
            myStyle.TextAlign = TextAlignEnum.CenterCenter;
            headerRow.Style = myStyle;
            // The icon is loaded from the Bitmaps folder under the DTM path and then scaled to 16
            // by 16 pixels.
            this.m_icoError = new Icon(System.IO.Path.Combine(context.DtmPath, "Bitmaps\\tankedit\\invalide value.ico"));
            this.m_icoError = new Icon(this.m_icoError, 16, 16);

            // Reads the device arrays into the table; false makes fillTab fetch the arrays for the
            // current application.
            fillTab(false);
            rtMessages.Text = "";

            menuItemDeleteLine.Text = dictionary.Text("dev2_sId_2");
            menuItemDeleteList.Text = dictionary.Text("dev2_sId_7");
            menuItemSave.Text = dictionary.Text("5332");
            menuItemLoad.Text = dictionary.Text("5331");
            // Weigh-scale tables offer no save or load, and the separator is hidden with them.
            if (m_ApplicationType == P3TracFunctions.Applications.weighScale)
            {
                menuItemSave.Visible = false;
                menuItemLoad.Visible = false;
                menuItem1.Visible = false;
            }
            else
            {
                menuItemSave.Visible = true ;
                menuItemLoad.Visible = true ;
                menuItem1.Visible = true ;
            }

            // With the flag cleared, this first refresh validates and colours the grid. Rows whose
            // stored date was 0 get the current time here, which already marks the page as
            // changed.
            bNoRefresh = false;
            this.RefreshData();
            return true;
        }

        /// <summary>
        /// Befüllt das DdataTable mit den Angezeigten Kalibrierwerten
        /// </summary>
        /// <param name="import">soll neue Importiert werden</param>
        private void fillTab(bool import)
        {
            // Blocks RefreshData while rows are cleared and re-added. Without this the clear would
            // be read back as an empty table and written to the device. It is reset at the end,
            // but an exception before that point would leave it set.
            this.bNoRefresh = true;

            //Einträge aus Tabelle entfernen
            this.m_dtDataTable.Rows.Clear();

            //Anzahl
            m_iCount = 0;

            #region Variablenholen

            // When import is true, the iv* references from the last non-import call are reused,
            // because the load routine has already written the file contents into those same
            // arrays.
            if (!import)
            {
                // Each application has its own count variable and arrays, all fetched by name.
                switch (m_ApplicationType)
                {
                    case P3TracFunctions.Applications.level:
                        ivCount = this.devData.GetVariable("LevelCalibrationPoints"); //Anzahl der Kalibrierwerte
                        //Holen der Variablen
                        ivX = this.devData.GetVariable("LevelCalibrationPointX") as InstanceVariableArray;
                        ivY = this.devData.GetVariable("LevelCalibrationPointY") as InstanceVariableArray; //Abgelesene Füllhöhe
                        ivTemp = this.devData.GetVariable("LevelCalibrationProcessTemp") as InstanceVariableArray;
                        ivActive = this.devData.GetVariable("LevelCalibrationPointActive") as InstanceVariableArray;
                        ivDate = this.devData.GetVariable("LevelCalibrationDate") as InstanceVariableArray;
                        break;
                    case P3TracFunctions.Applications.weighScale:
                        ivCount = this.devData.GetVariable("WeighCalibrationPoints"); //Anzahl der Kalibrierwerte
                        //Holen der Variablen
                        ivX = this.devData.GetVariable("WeighCalibrationPointCountRate") as InstanceVariableArray;
                        // Y is the flow array or the mass array depending on
                        // WeighAdjustUnitMassFlow, matching the Y caption chosen in
                        // AddInitialisation.
                        if (ptFunc.WeighAdjustUnitMassFlow(arg)) ivY = this.devData.GetVariable("WeighCalibrationPointFlow") as InstanceVariableArray; //Abgelesene Dichte
                        else ivY = this.devData.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray; //Abgelesene Dichte
                        ivSpeed = this.devData.GetVariable("WeighCalibrationPointSpeed") as InstanceVariableArray;
                        // The Weight column always maps to the mass array. When
                        // WeighAdjustUnitMassFlow is false, ivY and ivWeight are therefore the
                        // same array.
                        ivWeight = this.devData.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
                        ivPeriod = this.devData.GetVariable("WeighCalibrationPointPeriod") as InstanceVariableArray;
                        ivActive = this.devData.GetVariable("WeighCalibrationPointActive") as InstanceVariableArray;
                        ivDate = this.devData.GetVariable("WeighCalibrationPointDate") as InstanceVariableArray;
                        break;
                    default:
                        ivCount = this.devData.GetVariable("DensityCalibrationPoints"); //Anzahl der Kalibrierwerte
                        //Holen der Variablen
                        ivX = this.devData.GetVariable("DensityCalibrationPointX") as InstanceVariableArray;
                        ivY = this.devData.GetVariable("DensityCalibrationPointY") as InstanceVariableArray; //Abgelesene Dichte
                        ivTemp = this.devData.GetVariable("DensityCalibrationProcessTemp") as InstanceVariableArray;
                        ivActive = this.devData.GetVariable("DensityCalibrationPointActive") as InstanceVariableArray;
                        ivDate = this.devData.GetVariable("DensityCalibrationDate") as InstanceVariableArray;
                        break;
                }
            }
            #endregion

            #region Tabelle befüllen

            // The loop reads the first ivCount entries of each array. The per-row try/catch drops
            // any row whose index is out of range or whose array is null, instead of aborting the
            // whole fill.
            m_iCount = ivCount.ValueInt;
            DataRow dr;
            for (int i = 0; i < m_iCount; i++)
            {
                try
                {
                    // NewRow gives activ its default false until it is set below.
                    dr = this.m_dtDataTable.NewRow();
                    // The device stores active as the integer 1; any other value shows as
                    // unchecked.
                    dr["activ"] = ((List<InstanceVariable>)ivActive.Variables)[i].ValueInt == 1;
                    // X is stored as integer text, for example 1234.6 becomes "1235", and the int
                    // column converts it back.
                    dr["X"] = ((List<InstanceVariable>)ivX.Variables)[i].ValueDbl.ToString(this.m_sFormatInt);
                    // A date of 0 or an empty string means "never set" and leaves Date and
                    // DateData as DBNull. RefreshData later stamps such rows with the current
                    // time.
                    if (((List<InstanceVariable>)ivDate.Variables)[i].ValueStr != "" && ((List<InstanceVariable>)ivDate.Variables)[i].ValueDbl != 0)
                    {
                        // The stored number is a UTC OLE Automation date as RefreshData writes it;
                        // it is converted to local time for display only.
                        DateTime dt = DateTime.FromOADate(((List<InstanceVariable>)ivDate.Variables)[i].ValueDbl);
                        dr["Date"] = dt.ToLocalTime().ToString(this.m_sFormatDate);
                        // DateData keeps the raw number, so RefreshData can compare it without
                        // parsing the displayed date.
                        dr["DateData"] = ((List<InstanceVariable>)ivDate.Variables)[i].ValueDbl.ToString();
                    }

                    if (ptFunc.InpTemperatureVisible(arg))
                    {
                        dr["Temp"] = ((List<InstanceVariable>)ivTemp.Variables)[i].ValueDbl.ToString(this.m_sFormatDouble);
                    }
                    if (m_ApplicationType == P3TracFunctions.Applications.weighScale)
                    {
                        if (ptFunc.ProcessSpeedColVisible(arg))
                        {
                            // For weigh tables a stored 0 is shown as an empty cell rather than
                            // "0.00". RefreshData writes an empty cell back as "0", so the round
                            // trip is stable.
                            if (((List<InstanceVariable>)ivSpeed.Variables)[i].ValueDbl != 0) dr["Speed"] = ((List<InstanceVariable>)ivSpeed.Variables)[i].ValueDbl.ToString(this.m_sFormatDouble);
                            else dr["Speed"] = DBNull.Value;
                        }
                        if (ptFunc.WeightColVisible(arg) || ptFunc.MassColVisible(arg))
                        {
                            // Weight and Period test the stored string against "0", while Speed
                            // and Y test the numeric value.
                            if (((List<InstanceVariable>)ivWeight.Variables)[i].ValueStr != "0") dr["Weight"] = ((List<InstanceVariable>)ivWeight.Variables)[i].ValueDbl.ToString(this.m_sFormatDouble);
                            else dr["Weight"] = DBNull.Value;
                        }
                        if (ptFunc.PeriodColVisible(arg))
                        {
                            if (((List<InstanceVariable>)ivPeriod.Variables)[i].ValueStr != "0") dr["Period"] = ((List<InstanceVariable>)ivPeriod.Variables)[i].ValueDbl.ToString(this.m_sFormatInt);
                            else dr["Period"] = DBNull.Value;
                        }
                        // A zero Y shows as empty on weigh tables. CheckDataGridToErrors then
                        // greys that row's active cell and clears its flag.
                        if (((List<InstanceVariable>)ivY.Variables)[i].ValueDbl != 0) dr["Y"] = ((List<InstanceVariable>)ivY.Variables)[i].ValueDbl.ToString(this.m_sFormatAdjust);
                        else dr["Y"] = DBNull.Value;
                    }
                    else dr["Y"] = ((List<InstanceVariable>)ivY.Variables)[i].ValueDbl.ToString(this.m_sFormatAdjust);
                    // Only rows built without an exception are added.
                    this.m_dtDataTable.Rows.Add(dr);
                }
                catch
                {
                }
            }
            #endregion

            bNoRefresh = false;
        }

        private void menuItemDeleteLine_Click(object sender, System.EventArgs e)
        {
                m_bContextMenuShowing = false;

                //Nicht neu hinzufügbare Zeile ist selektiert, kein Löschen möglich
                if (this.c1FlexGrid1.Row == -1)
                {
                }
                else
                {
                    // Removes the current grid row. The next RefreshData finds one row fewer,
                    // writes the shifted entries back index by index and stores the smaller count.
                    this.c1FlexGrid1.Rows.Remove(this.c1FlexGrid1.Row);
                }
        }

        private void menuItemDeleteList_Click(object sender, System.EventArgs e)
        {
            m_bContextMenuShowing = false;

            // Clearing leaves only the header and the add-new row, so RefreshData's copy loop runs
            // 0 times. If points existed, count 0 then differs from ivCount, so a count of 0 is
            // written and the page is marked changed.
            this.m_dtDataTable.Rows.Clear();
            RefreshData();
        }

        private void menuItemSave_Click(object sender, System.EventArgs e)
        {
            // Saving is refused with a notice when private dialogs are disabled in the context;
            // loading has no such check.
            if (!this.context.PrivateDialogEnabled)
            {
                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
                return;
            }

            m_bContextMenuShowing = false;

            // A new dialog is created for each click; the FileOk handler attached below asks
            // before overwriting.
            SaveFileDialog saveDlg = new SaveFileDialog();
            saveDlg.CheckPathExists = true;
            saveDlg.ValidateNames = true;
            // OverwritePrompt is off because saveFileDialog_FileOk asks with the localized box
            // instead, and cancels the dialog on No.
            saveDlg.OverwritePrompt = false;
            saveDlg.Filter = "Table (*.txt) | *.txt";
            saveDlg.AddExtension = true;
            saveDlg.DefaultExt = ".txt";
            saveDlg.FileOk += new System.ComponentModel.CancelEventHandler(saveFileDialog_FileOk);
            if (saveDlg.ShowDialog() == DialogResult.OK)
            {
                // FileInfo.Create creates the file or truncates an existing one; the overwrite
                // question was already answered in saveFileDialog_FileOk.
                FileInfo myFile = new FileInfo(saveDlg.FileName);
                FileStream fs = myFile.Create();
                StreamWriter sw = new StreamWriter(fs);
                // Only the first m_iCount entries are written, taken from the device variables
                // rather than the grid, so edits that RefreshData has not yet accepted are not
                // saved.
                for (int i = 0; i < m_iCount; i++)
                {
                    string stLine = "";
                    // Each line holds X, Y, active flag, raw date, readable date, temperature and
                    // the adjustment unit id, each followed by "; ". A point without date or
                    // temperature gives "1500.00; 0.85; 1; 0; ; 0; ", then the unit id and a final
                    // "; ".
                    stLine = stLine + ((List<InstanceVariable>)this.ivX.Variables)[i].ValueDbl.ToString(this.m_sFormatDouble) + "; ";
                    stLine = stLine + ((List<InstanceVariable>)this.ivY.Variables)[i].ValueDbl.ToString(this.m_sFormatAdjust) + "; ";
                    stLine = stLine + ((List<InstanceVariable>)this.ivActive.Variables)[i].ValueInt.ToString() + "; ";
                    double dv = ((List<InstanceVariable>)ivDate.Variables)[i].ValueDbl;
                    // The raw OLE Automation date as text; 0 marks a point that has no date.
                    stLine = stLine + dv.ToString() + "; ";
                    if (dv > 0)
                    {
                        // Field 4 is only a readable copy of the date; loading reads the raw
                        // number in field 3 and ignores field 4.
                        stLine = stLine + DateTime.FromOADate(dv).ToString(this.m_sFormatDate) + "; ";
                    }
                    else
                    {
                        stLine += "; ";
                    }
                    if (ptFunc.InpTemperatureVisible(arg))
                    {
                        stLine = stLine + ((List<InstanceVariable>)this.ivTemp.Variables)[i].ValueDbl.ToString(this.m_sFormatDouble) + "; ";
                    }
                    else
                    {
                        // Field 5 is written as 0 when there is no temperature column, so every
                        // line keeps seven fields and the loader's tok.Length < 7 check passes.
                        stLine += "0; ";
                    }
                    // The unit id lets menuItemLoad_Click check that the file's values belong to a
                    // unit of the same class.
                    stLine = stLine + ptFunc.GetAdjustmentUnit(arg).ToString() + "; ";

                    // Commas are replaced so the file always uses '.' as the decimal mark whatever
                    // the culture. For the same reason ';' separates the fields.
                    sw.WriteLine(stLine.Replace(",", "."));
                }
                // Flushing before closing writes out all buffered lines.
                sw.Flush();
                sw.Close();
            }
            // This removes a new delegate instance; delegates are compared by target and method,
            // so it detaches the handler added above.
            saveDlg.FileOk -= new System.ComponentModel.CancelEventHandler(this.saveFileDialog_FileOk);
        }

        private void menuItemLoad_Click(object sender, System.EventArgs e)
        {
            m_bContextMenuShowing = false;

            // Dialog for .txt tables; the file contents are checked only after a file is chosen.
            OpenFileDialog openDlg = new OpenFileDialog();
            openDlg.CheckPathExists = true;
            openDlg.ValidateNames = true;
            openDlg.Filter = "Table (*.txt) | *.txt";
            openDlg.AddExtension = true;
            openDlg.DefaultExt = ".txt";
            if (openDlg.ShowDialog() == DialogResult.OK)
            {
                bool bOk = true;
                try
                {
                    FileInfo myFile = new FileInfo(openDlg.FileName);
                    FileStream fs = myFile.OpenRead();
                    StreamReader sr = new StreamReader(fs);

                    ArrayList alX = new ArrayList();
                    ArrayList alY = new ArrayList();
                    ArrayList alSw = new ArrayList();
                    ArrayList alDate = new ArrayList();
                    ArrayList alTemp = new ArrayList();
                    

                    // Target unit for the class check on each line.
                    int iToUnit = ptFunc.GetAdjustmentUnit(arg);
                    double dFaktor = 1;
                    double dFaktor1 = 1;

                    // Lines are read one at a time, and lines that are blank after trimming are
                    // skipped.
                    string line = sr.ReadLine();
                    while (line != null)
                    {
                        line = line.Trim();
                        if (line != "")
                        {
                            // Tabs are accepted as field separators as well as semicolons.
                            string[] tok = line.Split(new char[] { ';', '\t' });
                            // The file must have at least seven fields: X; Y; active; OA date;
                            // text date; temperature; unit id. Split on ';' also yields a trailing
                            // empty field from the final "; ", so a saved line has eight tokens.
                            if (tok.Length < 7)
                            {
                                rtMessages.Text = dictionary.Text("3337"); //Input file has not enough tokens!
                                rtMessages.Visible = true;
                                bOk = false;
                                break;
                            }
                            // Values go into temporary lists first. The readable date in tok[4] is
                            // skipped.
                            alX.Add(DtmMethodsBase.DoubleParse(tok[0]));
                            alY.Add(DtmMethodsBase.DoubleParse(tok[1]) * dFaktor);
                            alSw.Add(DtmMethodsBase.IntParse(tok[2]));
                            alDate.Add(DtmMethodsBase.DoubleParse(tok[3]));
                            // Field 5 is the temperature, which is 0 when the file was saved
                            // without a temperature column.
                            alTemp.Add(DtmMethodsBase.DoubleParse(tok[5]) * dFaktor1);
                            int iFromUnit = DtmMethodsBase.IntParse(tok[6]);
                            // A unit id of 0 skips the check. Otherwise the file's unit must be of
                            // the same class as the current adjustment unit. Values are not
                            // converted (both factors stay 1), so a unit of the same class but a
                            // different scale is taken over unchanged.
                            if (iFromUnit != 0 && UnitConversionTable.IsSameClass(iToUnit, iFromUnit) == false)
                            {
                                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList ul = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList.Table.CommonCommunicationItems);
                                rtMessages.Text = dictionary.Text("dev1_sId_130702_080355", ul.Unit(iToUnit), ul.Unit(iFromUnit));
                                rtMessages.Visible = true;
                                bOk = false;
                                break;
                            }
                        }
                        line = sr.ReadLine();
                    }
                    // Closing the reader also closes the underlying FileStream.
                    sr.Close();

                    // Nothing is written to the device variables until the whole file has parsed,
                    // so a bad line leaves the table unchanged.
                    if (bOk == true)
                    {
                        //Alle Variablen anlegen und mit Werten laden
                        for (int i = 0; i < alX.Count; i++)
                        {
                            ((List<InstanceVariable>)this.ivX.Variables)[i].ValueDbl = (double)alX[i];
                            ((List<InstanceVariable>)this.ivY.Variables)[i].ValueDbl = (double)alY[i];
                            // ivTemp is fetched for every application except weigh scale, so the
                            // check keeps this working when it is null.
                            if (this.ivTemp != null) ((List<InstanceVariable>)this.ivTemp.Variables)[i].ValueDbl = (double)alTemp[i];
                            ((List<InstanceVariable>)this.ivActive.Variables)[i].ValueInt = (int)alSw[i];
                            ((List<InstanceVariable>)this.ivDate.Variables)[i].ValueDbl = (double)alDate[i];
                        }
                        //restliche Einträge löschen
                        for (int i = alX.Count; i < m_iMaxCount; i++)
                        {
                            ((List<InstanceVariable>)this.ivX.Variables)[i].ValueDbl = 0;
                            ((List<InstanceVariable>)this.ivY.Variables)[i].ValueDbl = 0;
                            if (this.ivTemp != null)((List<InstanceVariable>)this.ivTemp.Variables)[i].ValueDbl = 0;
                            ((List<InstanceVariable>)this.ivActive.Variables)[i].ValueInt = 0;
                            ((List<InstanceVariable>)this.ivDate.Variables)[i].ValueDbl = 0;
                        }
                        // The count becomes the number of parsed lines, so exactly those leading
                        // entries count as points.
                        ivCount.ValueInt = alX.Count;
                        // fillTab(true) keeps the iv* references already filled above instead of
                        // fetching them again.
                        fillTab(true);

                        // The loaded arrays are flagged as changed offline and the base page is
                        // notified, as after a grid edit.
                        ivX.SetOfflineChanged();
                        ivY.SetOfflineChanged();
                        ivDate.SetOfflineChanged();
                        ivCount.SetOfflineChanged();
                        base.OnParameterChanged(false);
                        pictureBox1.Visible = true;
                        // Runs the normal validation and write-back. Points whose file date was 0
                        // get the current time here.
                        RefreshData();
                    }
                }
                catch
                {
                    // Any exception during reading or storing ends the load with one general
                    // message; values stored before it stay in the arrays.
                    if (this.context != null) context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("3341"));//Unknown error in input file!
                }
            }
        }

        protected void RefreshData()
        {
            // Overload for callers without event context; it passes false.
            RefreshData(false);
        }

        protected void RefreshData(bool bCalledFromEvent)
        {
            // ivX is set only by fillTab, so grid events that fire during InitializeComponent or
            // before AddInitialisation end here.
            if (this.ivX == null) return;
            // bNoRefresh is held true while fillTab and AddInitialisation rebuild the table.
            // Otherwise the grid events raised by clearing and refilling rows would write a
            // half-filled table back to the device variables.
            if (!bNoRefresh)
            {

                try
                {
                    //alle Testen ob der Benutzer falsche Eingaben gemacht hat
                    //Falls ja Eingaben einfärben und nicht übernehmen

                    bool bDataOk;
                    int iGridCount;
                    bool bChanged = false;
                    // Y is compared at the decimals of the adjustment format. With 2 decimals, a
                    // stored 0.8501 and a grid value of 0.85 both round to 0.85, so nothing is
                    // written.
                    int iTestDecimalStep = ptFunc.FormatInfoAdjust(arg);

                    ArrayList alRows = new ArrayList();
                    ArrayList alCols = new ArrayList();

                    // Messages are cleared before checking, so only the current result is shown.
                    this.rtMessages.Text = "";
                    int[] rowList;
                    int[] colList;
                    // This also colours invalid cells and, when Y is empty, clears the active flag
                    // in the grid. It must run before the copy loop so those corrections are
                    // written back too.
                    bDataOk = CheckDataGridToErrors(out rowList, out colList);

                    // Invalid grid data is not copied at all, so the device keeps its previous
                    // values until every X is filled and the row limit holds. The copy loop runs
                    // to Rows.Count - 2, leaving out the header and the add-new row. For example,
                    // 5 points give Rows.Count 7 and 5 passes, and iGridCount ends at 5 for the
                    // count check below.
                    if (bDataOk)
                    {
                        //Übernehmen der Einträge in die Variablen falls diese sich von den Variablen unterscheiden

                        for (iGridCount = 0; iGridCount < c1FlexGrid1.Rows.Count - 2; iGridCount++)
                        {
                            // Tracks value changes of this row other than the active flag; X is
                            // compared and stored as an integer parsed from the cell text.
                            bool bElementChanged = false;
                            // Grid row r+1 holds table entry r because grid row 0 is the header,
                            // and grid column c+1 holds DataTable column c because grid column 0
                            // is the fixed row-header column; every index into c1FlexGrid1 in this
                            // loop adds 1 for that reason.
                            if (((List<InstanceVariable>)ivX.Variables)[iGridCount].ValueInt != DtmMethodsBase.IntParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColX + 1)].ToString()))
                            {
                                bElementChanged = true;
                                ((List<InstanceVariable>)this.ivX.Variables)[iGridCount].ValueInt = DtmMethodsBase.IntParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColX + 1)].ToString());
                            }
                            // An empty Y cell is stored as the string "0" rather than skipped, so
                            // clearing a cell also clears the device value. The comparison against
                            // "0" avoids marking an unchanged empty cell as modified on every
                            // refresh.
                            if (this.c1FlexGrid1[iGridCount + 1, this.m_iColY + 1] == DBNull.Value && ((List<InstanceVariable>)ivY.Variables)[iGridCount].ValueStr != "0")
                            {
                                bElementChanged = true;
                                ((List<InstanceVariable>)this.ivY.Variables)[iGridCount].ValueStr = "0";
                            }
                            else if (Math.Round(((List<InstanceVariable>)ivY.Variables)[iGridCount].ValueDbl, iTestDecimalStep) != Math.Round(DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColY + 1)].ToString()), iTestDecimalStep))
                            {
                                bElementChanged = true;
                                ((List<InstanceVariable>)this.ivY.Variables)[iGridCount].ValueDbl = DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColY + 1)].ToString());
                            }

                            // A change of the active flag alone sets bChanged but not
                            // bElementChanged, so toggling the checkbox does not restamp the row
                            // date.
                            if (((List<InstanceVariable>)ivActive.Variables)[iGridCount].ValueInt != ((bool)c1FlexGrid1[iGridCount + 1, (m_iColActiv + 1)] == true ? 1 : 0))
                            {
                                bChanged = true;
                                ((List<InstanceVariable>)this.ivActive.Variables)[iGridCount].ValueInt = (bool)this.c1FlexGrid1[iGridCount + 1, (m_iColActiv + 1)] == true ? 1 : 0;
                            }
                            // Temp, Speed, Weight and Period follow the same empty-or-rounded rule
                            // as Y, but are always compared at 2 decimals. Each block runs only
                            // when its column exists.
                            if (m_iColTemp >= 0)
                            {
                                if (this.c1FlexGrid1[iGridCount + 1, this.m_iColTemp + 1] == DBNull.Value && ((List<InstanceVariable>)ivTemp.Variables)[iGridCount].ValueStr != "0")
                                {
                                    bElementChanged = true;
                                    ((List<InstanceVariable>)this.ivTemp.Variables)[iGridCount].ValueStr = "0";
                                }
                                else if (Math.Round(((List<InstanceVariable>)ivTemp.Variables)[iGridCount].ValueDbl, 2) != Math.Round(DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColTemp + 1)].ToString()), 2))
                                {
                                    bElementChanged = true;
                                    ((List<InstanceVariable>)this.ivTemp.Variables)[iGridCount].ValueDbl = DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColTemp + 1)].ToString());
                                }
                            }
                            if (m_iColSpeed >= 0)
                            {
                                if (this.c1FlexGrid1[iGridCount + 1, this.m_iColSpeed + 1] == DBNull.Value && ((List<InstanceVariable>)ivSpeed.Variables)[iGridCount].ValueStr != "0")
                                {
                                    bElementChanged = true;
                                    ((List<InstanceVariable>)this.ivSpeed.Variables)[iGridCount].ValueStr = "0";
                                }
                                else if (Math.Round(((List<InstanceVariable>)ivSpeed.Variables)[iGridCount].ValueDbl, 2) != Math.Round(DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColSpeed + 1)].ToString()), 2))
                                {
                                    bElementChanged = true;
                                    ((List<InstanceVariable>)this.ivSpeed.Variables)[iGridCount].ValueDbl = DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColSpeed + 1)].ToString());
                                }
                            }
                            if (m_iColWeight >= 0)
                            {
                                if (this.c1FlexGrid1[iGridCount + 1, this.m_iColWeight + 1] == DBNull.Value && ((List<InstanceVariable>)ivWeight.Variables)[iGridCount].ValueStr != "0")
                                {
                                    bElementChanged = true;
                                    ((List<InstanceVariable>)this.ivWeight.Variables)[iGridCount].ValueStr = "0";
                                }
                                else if (Math.Round(((List<InstanceVariable>)ivWeight.Variables)[iGridCount].ValueDbl, 2) != Math.Round(DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColWeight + 1)].ToString()), 2))
                                {
                                    bElementChanged = true;
                                    ((List<InstanceVariable>)this.ivWeight.Variables)[iGridCount].ValueDbl = DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColWeight + 1)].ToString());
                                }
                            }
                            if (m_iColPeriod >= 0)
                            {
                                if (this.c1FlexGrid1[iGridCount + 1, this.m_iColPeriod + 1] == DBNull.Value && ((List<InstanceVariable>)ivPeriod.Variables)[iGridCount].ValueStr != "0")
                                {
                                    bElementChanged = true;
                                    ((List<InstanceVariable>)this.ivPeriod.Variables)[iGridCount].ValueStr = "0";
                                }
                                else if (Math.Round(((List<InstanceVariable>)ivPeriod.Variables)[iGridCount].ValueDbl, 2) != Math.Round(DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColPeriod + 1)].ToString()), 2))
                                {
                                    bElementChanged = true;
                                    ((List<InstanceVariable>)this.ivPeriod.Variables)[iGridCount].ValueDbl = DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColPeriod + 1)].ToString());
                                }
                            }

                            // Any value change in the row marks the table as changed, whether or
                            // not the row is restamped.
                            if (bElementChanged)
                            {
                                bChanged = true;
                                // Only the row whose count rate matches the value captured in
                                // AfterEdit gets a new timestamp, so editing one point does not
                                // restamp others. Two rows with the same count rate would both be
                                // restamped.
                                if (((List<InstanceVariable>)ivX.Variables)[iGridCount].ValueInt == DtmMethodsBase.IntParse(this.ChangedCountVal))
                                {
                                    DateTime dt = DateTime.Now;
                                    ((List<InstanceVariable>)this.ivDate.Variables)[iGridCount].ValueDbl = dt.ToUniversalTime().ToOADate();
                                    this.c1FlexGrid1[iGridCount + 1, (this.m_iColDate + 1)] = dt.ToString();
                                    this.c1FlexGrid1[iGridCount + 1, (this.m_iColDateData + 1)] = dt.ToUniversalTime().ToOADate().ToString();
                                }
                            }
                            // A row with an empty Date, such as one typed into the add-new row, is
                            // stamped with the current time in both the grid and the array.
                            if (m_iColDate >= 0)
                            {
                                if (this.c1FlexGrid1[iGridCount + 1, (this.m_iColDate + 1)] == DBNull.Value)
                                {
                                    bChanged = true;
                                    DateTime dt = DateTime.Now;
                                    ((List<InstanceVariable>)this.ivDate.Variables)[iGridCount].ValueDbl = dt.ToUniversalTime().ToOADate();
                                    this.c1FlexGrid1[iGridCount + 1, (this.m_iColDate + 1)] = dt.ToString();
                                    this.c1FlexGrid1[iGridCount + 1, (this.m_iColDateData + 1)] = dt.ToUniversalTime().ToOADate().ToString();
                                }
                                else
                                {
                                    // The raw number from DateData is compared and stored, never
                                    // the displayed Date text.
                                    double dt = DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iGridCount + 1, (this.m_iColDateData + 1)].ToString());
                                    // Compared at 5 decimals of a day, which is roughly one
                                    // second, so formatting round trips through the string column
                                    // do not count as a change.
                                    if (Math.Round(((List<InstanceVariable>)ivDate.Variables)[iGridCount].ValueDbl, 5) != Math.Round(dt, 5))
                                    {
                                        bChanged = true;
                                        ((List<InstanceVariable>)this.ivDate.Variables)[iGridCount].ValueDbl = dt;
                                    }
                                }
                            }
                        }

                        //setzen der anzahl der Einträge
                        if (bChanged || !(this.ivCount.ValueInt == iGridCount))
                        {
                            // Also runs when only the number of rows differs. Example: with 5
                            // stored points and one row deleted, iGridCount is 4, so the shifted
                            // entries already copied above are flagged and the count becomes 4.
                            this.ivX.SetOfflineChanged();
                            this.ivY.SetOfflineChanged();
                            this.ivDate.SetOfflineChanged();
                            this.ivCount.ValueInt = iGridCount ;
                            this.ivCount.SetOfflineChanged();

                            this.m_iCount = iGridCount;

                            // Tells the base page that parameters changed; the pending-change icon
                            // is shown with it.
                            base.OnParameterChanged(false);
                            pictureBox1.Visible = true;
                        }
                        // Called after every validated refresh, whether or not anything changed.
                        base.showPicture();

                        //--------------------------------------------------------------------

                        InstanceVariable ivCorrelCoeff = arg.Variables.GetVariable("DensityCalibrationCorrelationCoefficient");
                        if (ivCorrelCoeff != null)
                        {
                            if (ivCorrelCoeff.ValueDbl < 0.8)
                            {
                            }
                            else if (ivCorrelCoeff.ValueDbl < 0.9)
                            {
                            }
                        }
                    }

                    // Repaints so the cell colours set during validation appear.
                    this.c1FlexGrid1.Refresh();
                }
                catch (Exception ex)
                {
                    // Any exception ends the refresh silently; values copied before it stay in the
                    // variables.
                    string st = ex.Message;
                }
            }
        }

        /// <summary>
        /// 
        /// Prüft die Eingaben im DataGrid auf falsche Eingaben und markiert diese
        /// </summary>
        /// <param name="iaErrorListRow">Fehlerhafte Reihen als int-Array</param>
        /// <param name="iaErrorListCol">Fehlerhafte Spalten als int-Array</param>
        /// <returns>true falls alle Werte gültig sind, ansonsten false</returns>
        protected bool CheckDataGridToErrors(out int[] iaErrorListRow, out int[] iaErrorListCol)
        {
            // Starts out valid. Only an empty X or more than 33 rows make it false; an empty Y
            // only disables the active flag.
            bool bDataOk = true;
            ArrayList alRows = new ArrayList();
            ArrayList alCols = new ArrayList();
            string stMessage = "";

            //Prüfung nur für belegte Kalibrierpunkte
            int iCount = c1FlexGrid1.Rows.Count - 2;
            try
            {
                for (int i = 0; i < iCount; i++)
                {
                    //Active wird bei Linearisierung automatisch gesetzt
                    //bei Laden aus Datenbank auf "1", falls leer
                    if (this.bHideCheckboxColumn)
                    {
                        // In hidden-checkbox mode every row is set active unless its X turns out
                        // empty below.
                        this.c1FlexGrid1[i + 1, m_iColActiv + 1] = true;
                    }

                    // The X cell colour is reset first, so a cell corrected since the last check
                    // loses its red.
                    CellStyle myStyleInner = GetCellStyle(i + 1, (this.m_iColX + 1));
                    ResetBackColor(i + 1, (this.m_iColX + 1), myStyleInner);

                    //X wenn ungültig hinzufügen
                    if (this.c1FlexGrid1[i + 1, (this.m_iColX + 1)] == DBNull.Value || this.c1FlexGrid1[i + 1, (this.m_iColX + 1)].ToString() == "")
                    {
                        // Both DBNull and empty text count as a missing X.
                        alRows.Add(i);
                        alCols.Add(this.m_iColX);

                        myStyleInner.BackColor = Color.LightCoral;
                        this.c1FlexGrid1.SetCellStyle(i + 1, (this.m_iColX + 1), myStyleInner);

                        bDataOk = false;
                        if (this.bHideCheckboxColumn)
                        {
                            this.c1FlexGrid1[i + 1, m_iColActiv + 1] = false;
                        }
                    }
                    else
                    {
                    }


                    // The Y and active cell colours are reset the same way before the empty-Y
                    // test.
                    myStyleInner = GetCellStyle(i + 1, (this.m_iColY + 1));
                    ResetBackColor(i + 1, (this.m_iColY + 1), myStyleInner);
                    CellStyle myStyleInner2 = GetCellStyle(i + 1, (m_iColActiv + 1));
                    ResetBackColor(i + 1, (this.m_iColActiv + 1), myStyleInner2);
                    //Y leer: Aktiv sperren
                    if (this.c1FlexGrid1[i + 1, (this.m_iColY + 1)] == DBNull.Value || this.c1FlexGrid1[i + 1, (this.m_iColY + 1)].ToString() == "")
                    {
                        myStyleInner2.BackColor = Color.LightGray;

                        this.c1FlexGrid1.SetCellStyle(i + 1, (m_iColActiv + 1), myStyleInner2);
                        // Unticks the active flag in the grid; RefreshData then copies 0 into the
                        // active array.
                        if ((bool)this.c1FlexGrid1[i + 1, (m_iColActiv + 1)] == true)
                        {
                            this.c1FlexGrid1[i + 1, (m_iColActiv + 1)] = false;
                        }
                    }
                    else 
                    {
                        myStyleInner = GetCellStyle(i + 1, (this.m_iColActiv + 1));
                        myStyleInner = GetCellStyle(i + 1, (this.m_iColY + 1));
                    }
                }
            }
            catch
            {
            }
            // A table with more than 33 rows is rejected as a whole and nothing is written back to
            // the device variables; the message shows the limit of 33.
            if (iCount > 33)
            {
                // The message comes from the dictionary with "33" as its argument.
                stMessage = dictionary.Text("dev2_sId_5", "33");
                bDataOk = false;
            }

            // Assigned only when different, so unchanged text is not set again on each refresh.
            if (!this.rtMessages.Text.Equals(stMessage))
                this.rtMessages.Text = stMessage;
            // A missing X gives a red cell but no message, so the strip stays hidden in that case.
            this.rtMessages.Visible = (stMessage != "");

            // Rows are 0-based table rows and columns are DataTable column indices, not grid
            // positions.
            iaErrorListRow = (int[])alRows.ToArray(typeof(int));
            iaErrorListCol = (int[])alCols.ToArray(typeof(int));

            return bDataOk;
        }

        /// <summary>
        /// Gibt CellStyle des Eintrags an den angegebenen Koordinaten zurück.
        /// Bei Bedarf wird ein neuer angelegt.
        /// </summary>
        /// <param name="iRow"></param>
        /// <param name="iCol"></param>
        /// <returns></returns>
        private C1.Win.C1FlexGrid.CellStyle GetCellStyle(int iRow, int iCol)
        {
            // The style is named after the current style count, so each new style gets a unique
            // name; it is based on Normal.
            C1.Win.C1FlexGrid.CellStyle icsInner = this.c1FlexGrid1.GetCellStyle(iRow,iCol);
            // Returns the cell's own style if it has one. A newly added style is only returned; it
            // applies to the cell once the caller passes it to SetCellStyle, as ResetBackColor and
            // CheckDataGridToErrors do.
            if (icsInner == null) 
                icsInner = this.c1FlexGrid1.Styles.Add(this.c1FlexGrid1.Styles.Count.ToString(), this.c1FlexGrid1.Styles.Normal);

            return icsInner;
        }

        /// <summary>
        /// Setz die Hintergrundfarbe des gegebenen UcCellStyle nur zurück wenn Farbe vorhanden ist
        /// </summary>
        private void ResetBackColor(int iRow, int iCol, C1.Win.C1FlexGrid.CellStyle style)
        {
            // SetCellStyle is called only when the colour differs, so a refresh does not re-assign
            // styles on every cell.
            if (style.BackColor != this.c1FlexGrid1.BackColor)
            {
                // The grid's own back colour means no marking. c1FlexGrid1_BeforeEdit relies on
                // this to tell a greyed cell from a plain one.
                style.BackColor = this.c1FlexGrid1.BackColor;
                this.c1FlexGrid1.SetCellStyle(iRow, iCol, style);
            }
        }

        /// <summary>
        /// check if the Values have changed
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            // Called by the base page when the parameter status changes; it hides the
            // pending-change icon.
            pictureBox1.Visible = false;
        }

        /// <summary>
        /// Load the current radiation counts for a empty measure container
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonGetCounts_Click(object sender, System.EventArgs e)
        {
            string stPagename = this.pg.Name.ToString();
            // This new argument, which carries the block number and parameter list, replaces the
            // one from AddInitialisation and is kept for later ptFunc calls.
            this.arg = new DtmMethodArgument(this.devData, this.context, this.dictionary, this.blockNo, this.paramList);
            P3TracFunctions tf = new P3TracFunctions();
            // The page name is passed along so ServiceCallback can recognise its own result.
            string st = tf.DataCollect("GetBackGroundRadiation", stPagename, "0", arg);
            // Starts the count collection through the base page; the result arrives later in
            // ServiceCallback.
            base.DoActions("GetCountRateP3", st, blockNo);
        }


        /// <summary>
        /// recive the Informations from the respectiv Service
        /// </summary>
        /// <param name="messageType">typ of the Service</param>
        /// <param name="messageData">the reciving Data</param>
        /// <returns></returns>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // Dynamic values only refresh m_processTemp; it is copied into the Temp cell of the
            // next collected count row.
            if (messageData.JobType == CommJob.JobTypes.dynamicValues.ToString())
            {
                // Dynamic values arrive as XML; only the DynVal element named ProcessTemperature
                // is read.
                CsrDynValues csrDynamicValue = messageData.SpecificData as CsrDynValues;
                System.Xml.XmlElement dval = csrDynamicValue.GetDynValues();
                System.Xml.XmlElement dvalProzxTmp = (System.Xml.XmlElement)dval.SelectSingleNode("DynVal[@name=\"ProcessTemperature\"]");
                if (dvalProzxTmp != null)
                {
                    m_processTemp = DtmMethodsBase.DoubleParse(dvalProzxTmp.GetAttribute("valueStr"));
                }
                // Every path of this method returns "1".
                return "1";
            }

            // Other job types are acknowledged and ignored.
            if (messageData.JobType != CommJob.JobTypes.dataCollectP3.ToString()) return "1";
            CommServiceResult csresult = messageData;
            if (csresult.SpecificData != null)
            {

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

                // The data-collect result is XML whose DataCollect root carries the PageName,
                // MgcError and CollectedCounts attributes.
                doc.LoadXml(csresult.SpecificData.ToString());
                System.Xml.XmlElement elementGetCountRateP3 = doc.SelectSingleNode("DataCollect") as System.Xml.XmlElement;
                string stpageName = elementGetCountRateP3.GetAttribute("PageName");
                // Data-collect results are broadcast, so results meant for another page are
                // ignored by comparing the page name sent in buttonGetCounts_Click.
                if (stpageName != pg.Name.ToString()) return "1";
               
                // When MgcError is "true" a message box is shown and no row is added.
                if (doc.DocumentElement.GetAttribute("MgcError") == "true")
                {
                    this.arg.Context.SpecificFunctionContext.FdtMessageBox(this.arg.Dictionary.Text("dev1_sId_120620_112238"), this.arg.Dictionary.Text("dev1_sId_283"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    // An empty CollectedCounts adds no row.
                    if (elementGetCountRateP3.GetAttribute("CollectedCounts") != "")
                    {
                        string stCountRate = elementGetCountRateP3.GetAttribute("CollectedCounts");
                        int iCountRate = DtmMethodsBase.IntParse(stCountRate);
                        DataRow dr = this.m_dtDataTable.NewRow();
                        // activ 0 is converted to false by the bool column.
                        dr["activ"] = 0;
                        dr["X"] = iCountRate;
                    if (ptFunc.InpTemperatureVisible(arg))
                    {
                        dr["Temp"] = m_processTemp.ToString(this.m_sFormatDouble);
                    }
                    // The new row has no Y, so CheckDataGridToErrors greys the active checkbox and
                    // forces it off until the user enters the reading.
                    dr["Y"] = DBNull.Value;
                        // Date and DateData are set as RefreshData stamps them, so the next
                        // refresh keeps this row's date.
                        dr["Date"] = DateTime.Now.ToString() ;
                        dr["DateData"] = DateTime.Now.ToUniversalTime().ToOADate().ToString() ;
                        this.m_dtDataTable.Rows.Add(dr);

                        this.c1FlexGrid1.Refresh();

                        //Setzt die Selektion des Grid auf die letzte Reihe vom Typ c1FlexGridCell.
                        C1.Win.C1FlexGrid.CellRange selRange = this.c1FlexGrid1.Selection;
                        // Selecting the add-new row and then the row above it moves the current
                        // row onto the new point, which scrolls it into view. The columns are set
                        // from last to first.
                        selRange.c2 = 1;
                        selRange.c1 = this.c1FlexGrid1.Cols.Count - 1;
                        selRange.r1 = this.c1FlexGrid1.Rows.Count - 1;
                        selRange.r2 = this.c1FlexGrid1.Rows.Count - 1;
                        this.c1FlexGrid1.Select(selRange, true);
                        selRange.r1 = this.c1FlexGrid1.Rows.Count - 2;
                        selRange.r2 = this.c1FlexGrid1.Rows.Count - 2;
                        this.c1FlexGrid1.Select(selRange, true);

                        // The info message carries the count rate with its unit, plus the process
                        // and laboratory temperatures when Temp is shown.
                        ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList ul = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList.Table.CommonCommunicationItems);
                        string stCountRateToken = stCountRate + ul.Unit(240);
                        if (ptFunc.InpTemperatureVisible(arg))
                        {
                            string procTemp = m_processTemp.ToString(this.m_sFormatDouble) + ul.Unit(this.devData.GetVariable("TemperatureUnit_Unit").ValueInt);
                            string labTemp = this.devData.GetVariable("Density_TemperatureLaboratory_Value").ValueStr + ul.Unit(this.devData.GetVariable("TemperatureUnit_Unit").ValueInt);
                            context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("dev1_sId_353", stCountRateToken, procTemp, labTemp));
                        }
                        else
                        {
                            // Density and weigh-scale applications use one message text, all other
                            // applications another.
                            if (ptFunc.IsDensityApplication(arg) || ptFunc.IsWeighScaleApplication(arg)) context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("dev1_sId_357", stCountRateToken));
                            else context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("dev1_sId_466", stCountRateToken));
                        }
                    }
                }
                // Re-enabled after every data-collect result for this page, with or without error.
                buttonGetCounts.Enabled = true;
            }
            return "1";
        }

        #region ContextMenu

        /// <summary>
        /// Dialog für speichern der Kakibrierwerte
        /// Falls die Datei schon vorhanden ist Error-Meldung von Windows unterdrückt
        /// und auf der untenstehenden Methode umgeleitet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Attached only to the save dialog in menuItemSave_Click.
            if (sender is SaveFileDialog)
            {
                SaveFileDialog dlg = sender as SaveFileDialog;
                string stSaveFile = dlg.FileName;
                if (stSaveFile == "")
                {
                    // Cancelling FileOk keeps the dialog open, so another name can be chosen.
                    e.Cancel = true;
                    return;
                }
                if (File.Exists(stSaveFile))
                {
                    // Yes lets the dialog close, and menuItemSave_Click then overwrites the file.
                    DialogResult dr = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("dev2_sId_120", stSaveFile), MessageBoxButtons.YesNo);
                    if (dr == DialogResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        private void sgTextBoxInnerDiameter_UnitChanged(object sender, EventArgs e)
        {
            // Unit id now chosen in the box, compared with the one stored on the device.
            int iNewUnit = this.sgTextBoxInnerDiameter.CurrentUnitId();
            int iOldUnit = this.arg.Variables.GetVariable("Units_DistanceUnit_Unit").ValueInt;
            // Re-selecting the stored unit changes nothing.
            if (iNewUnit == iOldUnit)
            {
                return;
            }
            this.devData.GetVariable("Units_DistanceUnit_Unit").SetOfflineValue(iNewUnit);
            // The thickness is converted from the old unit to the new one, so the same length is
            // kept. The old unit id was captured above, before the unit variable was changed.
            this.devData.GetVariable("Density_ThicknessOfProcessMaterial_Value").SetOfflineValue(UnitConversionTable.ConvertUnit(this.devData.GetVariable("Density_ThicknessOfProcessMaterial_Value").ValueDbl, iOldUnit, iNewUnit, null));

            //neuen beim Wechsel der Einheit die Anzahl der Stellen holen falls es sich
            //um Längeneinheiten handelt
            double dTangle = this.devData.GetVariable("Density_ThicknessOfProcessMaterial_Value").ValueDbl;
            // Redisplays the thickness with the decimals of the new unit.
            int i_FormatInfo = this.ptFunc.FormatInfo(this.devData.GetVariable("Units_DistanceUnit_Unit").ValueInt);
            this.sgTextBoxInnerDiameter.CurrentValue = dTangle.ToString("f" + i_FormatInfo.ToString());

            // Shows the box as modified and notifies the base page.
            this.sgTextBoxInnerDiameter.State = ZALVAREN.EddDtmSuite.sgControls.State.modified;
            base.OnParameterChanged(false);
        }

        private void sgTextBoxInnerDiameter_ValueChanged(object sender, EventArgs e)
        {
            // The text is stored as the offline value exactly as typed.
            this.devData.GetVariable("Density_ThicknessOfProcessMaterial_Value").SetOfflineValue(this.sgTextBoxInnerDiameter.CurrentValue);
            this.sgTextBoxInnerDiameter.State = ZALVAREN.EddDtmSuite.sgControls.State.modified;
            base.OnParameterChanged(false);
            base.showPicture();
        }


        private void c1FlexGrid1_ValidateEdit(object sender, C1.Win.C1FlexGrid.ValidateEditEventArgs e)
        {
            // Only the activ column is bool. The checkbox state is written into the cell at once,
            // so RefreshData sees the new state before the edit ends.
            if (this.c1FlexGrid1.Cols[e.Col].DataType == typeof(bool))
            {
                if (e.Checkbox == C1.Win.C1FlexGrid.CheckEnum.Checked)
                {
                    c1FlexGrid1[e.Row, e.Col] = true;
                }
                else
                {
                    c1FlexGrid1[e.Row, e.Col] = false;
                }
                this.c1FlexGrid1.Refresh();
                this.RefreshData();
            }
        }

        /// <summary>
        /// updating Data at leave Cell
        /// </summary>
        /// <param name="sender">parameter not used</param>
        /// <param name="e">parameter not used</param>
        private void c1FlexGrid1_LeaveCell(object sender, System.EventArgs e)
        {
            // Each cell change pushes valid values to the device variables.
            this.RefreshData();
        }

        /// <summary>
        /// Tests Selected Cell before Edit
        /// </summary>
        /// <param name="sender">parameter not used</param>
        /// <param name="e">
        /// Event Arguments containing the index of the selected Cell
        /// </param>
        private void c1FlexGrid1_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            try
            {
                // Only the activ column is guarded here.
                if (e.Col == m_iColActiv + 1)
                {
                    // DataIndex -1 is the add-new row; its checkbox cannot be ticked before a data
                    // row exists.
                    if (c1FlexGrid1.Rows[e.Row].DataIndex == -1)
                    {
                        e.Cancel = true;
                    }
                    // A coloured active cell means Y is empty (grey set in CheckDataGridToErrors),
                    // so checking is blocked.
                    if (GetCellStyle(e.Row, e.Col).BackColor != c1FlexGrid1.BackColor)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception lets the edit go ahead.
                string st = ex.Message;
            }
        }

        /// <summary>
        /// Resize the Colon in the C1FlexGrid
        /// </summary>
        /// <param name="sender">parameter not used</param>
        /// <param name="e">parameter not used</param>
        private void c1FlexGrid1_Resize(object sender, System.EventArgs e)
        {
            // Setting column widths can resize the grid's client area again. The flag stops that
            // from re-entering this handler.
            if (flexGridResizeFlag == true) return;

            // The flag is cleared again at the end.
            flexGridResizeFlag = true;
            if (this.bHideCheckboxColumn) 
            {
                for (int i = 2; i < this.c1FlexGrid1.Cols.Count; i++) // ReSize nur für die Spalten 3,4,5,6
                {                                                      //  Die erste und  zweite Spalte eine feste Breite haben.
                    // Starting at index 2 leaves the fixed column 0 and the checkbox column 1
                    // untouched; the hidden DateData column also receives a width here.
                    this.c1FlexGrid1.Cols[i].Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width) / (this.c1FlexGrid1.Cols.Count - 1 - this.m_iCountOfHiddenCols);
                }
            }
            else
            {
                for (int i = 2; i < this.c1FlexGrid1.Cols.Count; i++) // ReSize nur für die Spalten 3,4,5,6
                {                                                      //  Die erste und  zweite Spalte eine feste Breite haben.

                    // Example: with Cols.Count 7 (column 0 plus six data columns) and a client
                    // width of 660, (660 - 20 - 40) / (7 - 2 - 0) = 120, the same width
                    // AddInitialisation gives.
                    this.c1FlexGrid1.Cols[i].Width = (this.c1FlexGrid1.ClientSize.Width - this.c1FlexGrid1.Cols[0].Width - this.c1FlexGrid1.Cols[1].Width) / (this.c1FlexGrid1.Cols.Count - 2 - this.m_iCountOfHiddenCols);
                }
            }
            flexGridResizeFlag = false;
        }
        /// <summary>
        /// save the Change on a Cell for later reset
        /// formating the Cell after Edit
        /// </summary>
        /// <param name="sender">parameter not used</param>
        /// <param name="e">
        /// Event Arguments containing the index of the edit Cell
        /// </param>
        private void c1FlexGrid1_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            UnitList ul = new UnitList(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList.Table.CommonCommunicationItems);

            // Remembers the count rate of the edited row; RefreshData uses it to find which row to
            // restamp with the current time.
            ChangedCountVal = c1FlexGrid1[e.Row, m_iColX + 1].ToString();

            // String columns are Temp, Speed, Weight, Period, DateData and Date.
            if (this.c1FlexGrid1.Cols[e.Col].DataType == typeof(string))
            {
                if (c1FlexGrid1[e.Row, e.Col].ToString() != "")
                {
                    // Only number-formatted string columns are reformatted; the text date columns
                    // use "G".
                    if (this.c1FlexGrid1.Cols[e.Col].Format.StartsWith("0"))
                    {
                        // For example, "12.5" typed into Temp with the format "0.00" becomes
                        // "12.50".
                        c1FlexGrid1[e.Row, e.Col] = DtmMethodsBase.DoubleParse(c1FlexGrid1[e.Row, e.Col].ToString()).ToString(this.c1FlexGrid1.Cols[e.Col].Format);
                    }
                }
            }

            if (c1FlexGrid1[e.Row, m_iColX + 1].ToString() != "" && c1FlexGrid1[e.Row, m_iColY + 1].ToString() != "")
            {
                // Moving the cursor up and down again after both X and Y of the last real row are
                // filled commits the row so that the grid's add-new row appears.
                if (e.Row == this.c1FlexGrid1.Rows.Count - 2 && e.Row > 1)
                {
                    this.c1FlexGrid1.Row--;
                    this.c1FlexGrid1.Row++;
                }
            }

            // With no Weight column m_iColWeight is -1, so the test compares with grid column 0.
            // That column cannot be edited, so the block is skipped; the Period test works the
            // same way.
            if (e.Col == this.m_iColWeight + 1)
            {
                if (this.c1FlexGrid1[e.Row, e.Col].ToString() != "")
                {
                    //bei Benutzung von Massna wird die MassNetto gelesen
                    double dWeight = 0;
                    double dMass = 0;
                    double dNetto = 0;
                    // In mass mode the entry is passed as mass; otherwise it is passed as weight.
                    if (ptFunc.MassColVisible(arg))
                    {
                        dMass = DtmMethodsBase.DoubleParse(this.c1FlexGrid1[e.Row, (m_iColWeight + 1)].ToString());
                    }
                    else 
                    {
                        dWeight = DtmMethodsBase.DoubleParse(this.c1FlexGrid1[e.Row, (m_iColWeight + 1)].ToString());
                        // Without a mass column the Period column value is passed as the netto
                        // argument of the flow calculation.
                        dNetto = DtmMethodsBase.DoubleParse(this.c1FlexGrid1[e.Row, (this.m_iColPeriod + 1)].ToString());
                    }

                    double dSpeed = 0;
                    double dFlow = 0;
                    // e.Row - 1 maps the grid row to the array index. This reads the device's
                    // stored speed, not the grid cell, so a speed typed but not yet accepted by
                    // RefreshData is not used.
                    if (ptFunc.ProcessSpeedColVisible(arg)) dSpeed = ((List<InstanceVariable>)ivSpeed.Variables)[e.Row - 1].ValueDbl;
                    else dSpeed = ptFunc.ProcessSpeedMax(arg);

                    int iSpeedunit = arg.Variables.GetVariable("Units_SpeedUnit_Unit").ValueInt;
                    int iMassUnit = arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt;

                    // Flow from weight or mass, speed and their units; the two zero arguments are
                    // passed as they stand.
                    dFlow = ptFunc.GetCalcWeighFlowNew(arg, dWeight, iMassUnit, dNetto, dSpeed, iSpeedunit, 0, 0, dMass);

                    this.c1FlexGrid1[e.Row, (this.m_iColY + 1)] = dFlow.ToString(this.m_sFormatDouble);
                    // A zero flow is shown as an empty cell, which keeps the point inactive.
                    if (dFlow != 0) this.c1FlexGrid1[e.Row, (this.m_iColY + 1)] = dFlow.ToString(this.m_sFormatDouble);
                    else this.c1FlexGrid1[e.Row, (this.m_iColY + 1)] = DBNull.Value ;
                }
            }
            // Editing Period recalculates Y from the Weight cell and the new Period.
            if (e.Col == this.m_iColPeriod + 1)
            {
                if (this.c1FlexGrid1[e.Row, e.Col] != DBNull.Value)
                {
                    double dWeight = DtmMethodsBase.DoubleParse(this.c1FlexGrid1[e.Row, (m_iColWeight + 1)].ToString());
                    double dNetto = DtmMethodsBase.DoubleParse(this.c1FlexGrid1[e.Row, (this.m_iColPeriod + 1)].ToString());

                    double dSpeed = 0;
                    double dFlow = 0;
                    if (ptFunc.ProcessSpeedColVisible(arg)) dSpeed = ((List<InstanceVariable>)ivSpeed.Variables)[e.Row - 1].ValueDbl;
                    else dSpeed = ptFunc.ProcessSpeedMax(arg);

                    int iSpeedunit = arg.Variables.GetVariable("Units_SpeedUnit_Unit").ValueInt;
                    int iMassUnit = arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt;

                    // The mass argument is 0 here, so the Weight cell is passed as weight.
                    dFlow = ptFunc.GetCalcWeighFlowNew(arg, dWeight, iMassUnit, dNetto, dSpeed, iSpeedunit, 0, 0, 0);

                    if (dFlow != 0) this.c1FlexGrid1[e.Row, (this.m_iColY + 1)] = dFlow.ToString(this.m_sFormatDouble);
                    else this.c1FlexGrid1[e.Row, (this.m_iColY + 1)] = DBNull.Value ;
                }
            }
        }

        /// <summary>
        /// update all Data and formating the Grid after deleting a Row
        /// </summary>
        /// <param name="sender">parameter not used</param>
        /// <param name="e">parameter not used</param>
        private void c1FlexGrid1_AfterDeleteRow(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // Writes the shortened table back.
            this.RefreshData();
        }

        /// <summary>
        /// update the given Data after leaving the C1FlexGrid if needed
        /// </summary>
        /// <param name="sender">parameter not used</param>
        /// <param name="e">not used parameter</param>
        private void c1FlexGrid1_Leave(object sender, System.EventArgs e)
        {
            // The last pending edit is written when focus leaves the grid.
            this.RefreshData();
        }

        /// <summary>
        /// if the context menue is viseble do Nothing
        /// if the selection is a valid selection do Nothings
        /// and after this case set Variable m_bContextMenuShowing to false
        /// </summary>
        /// <param name="sender">parameter not used</param>
        /// <param name="e">parameter not used</param>
        private void c1FlexGrid1_Click(object sender, System.EventArgs e)
        {
            // Hit test at the current mouse position.
            C1.Win.C1FlexGrid.HitTestInfo hti = this.c1FlexGrid1.HitTest();

            if (!this.m_bContextMenuShowing)
            {
                if (hti.Row > 0 && hti.Column > 1 && hti.Row <= m_dtDataTable.Rows.Count)
                {
                }
            }
            this.m_bContextMenuShowing = false;
        }

        /// <summary>
        /// set the m_bContextMenuShowing to true and if the is a selected value (min Index == 0)
        /// if soo the selected element is removeable
        /// </summary>
        /// <param name="sender">parameter not used</param>
        /// <param name="e">parameter not used</param>
        private void contextMenu1_Popup(object sender, System.EventArgs e)
        {
            // Delete is offered only when the grid has a current row; -1 means none.
            this.menuItemDeleteLine.Enabled = c1FlexGrid1.Row != -1;
            this.m_bContextMenuShowing = true;
        }
        #endregion

        private void buttonCalibration_Click(object sender, EventArgs e)
        {
            // Starts, through the base page, the assistant named in the second argument for this
            // block.
            base.DoActions("StartAssistent", "StartCalibrationAssistentTrac", blockNo);
        }

        private void buttonNullrate_Click(object sender, EventArgs e)
        {
            base.DoActions("StartAssistent", "StartNullCalibrationAssistentTrac", blockNo);
        }

        private void buttonComment_Click(object sender, EventArgs e)
        {
            // Loads the stored comment into the editor and the info text computed from it.
            this.rTBoxComment.Text = this.ptFunc.GetLinearizationComment(this.arg);
            this.lblCommentInfo.Text = this.ptFunc.GetLinCommentInfo(this.rTBoxComment.Text, this.arg);
            this.panelComment.Visible = true;
        }

        /// <summary>
        /// The grid leaves 50 pixels below it for the button row. The comment panel takes the
        /// middle half of the page's width and height.
        /// </summary>
        private void AdjLinearizationPage_Resize(object sender, EventArgs e)
        {
            // Example: with panelParameter at 616 by 200 and the grid at Left 42, Top 48, the grid
            // becomes 200 - 48 - 50 = 102 high and 616 - 84 = 532 wide, and the buttons move to
            // Top 48 + 102 + 12 = 162.
            this.c1FlexGrid1.Height = this.panelParameter.Height - this.c1FlexGrid1.Top - 50;
            this.c1FlexGrid1.Width = this.panelParameter.Width - this.c1FlexGrid1.Left * 2;
            this.buttonCalibration.Top = this.c1FlexGrid1.Top + this.c1FlexGrid1.Height + 12;
            this.buttonNullrate.Top = this.c1FlexGrid1.Top + this.c1FlexGrid1.Height + 12;
            this.buttonComment.Top = this.c1FlexGrid1.Top + this.c1FlexGrid1.Height + 12;
            this.buttonGetCounts.Top = this.c1FlexGrid1.Top + this.c1FlexGrid1.Height + 12;
            this.rtMessages.Top = this.buttonGetCounts.Top;
            // The date label starts 30 pixels before the right edge of the nullrate box.
            this.sgLabelDate.Left = this.sgTextBoxNullrate.Left + this.sgTextBoxNullrate.Width - 30 ;
            this.buttonGetCounts.Left = this.c1FlexGrid1.Left + this.c1FlexGrid1.Width - this.buttonGetCounts.Width;
            this.buttonCalibration.Left = this.c1FlexGrid1.Left + this.c1FlexGrid1.Width - this.buttonCalibration.Width;
            // Buttons line up leftwards from the grid's right edge with 20-pixel gaps. With grid
            // Left 42 and Width 532, GetCounts sits at 424, Nullrate at 424 - 150 - 20 = 254 and
            // Comment at 254 - 150 - 20 = 84.
            this.buttonNullrate.Left = this.buttonGetCounts.Left - this.buttonNullrate.Width - 20;
            this.buttonComment.Left = this.buttonNullrate.Left - this.buttonComment.Width - 20;

            // For a 616 by 424 page the panel gets Left 154, Width 308, Top 70 and Height 212.
            this.panelComment.Left = this.Width / 4;
            this.panelComment.Width = this.Width / 4 * 2;
            this.panelComment.Top = this.Height / 6;
            this.panelComment.Height = this.Height / 4 * 2;
        }
        private void btCommentOK_Click(object sender, EventArgs e)
        {
            // The panel closes before the comment is stored.
            this.panelComment.Visible = false;
            // Only marks the page as changed when the comment was accepted.
            if (this.ptFunc.SetLinearizationComment(this.rTBoxComment.Text, this.arg))
            {
                base.OnParameterChanged(false);
                this.pictureBox1.Visible = true;
            }
        }

        private void btCommentCancel_Click(object sender, EventArgs e)
        {
            // Discards the edit; the next buttonComment_Click reloads the stored comment.
            this.panelComment.Visible = false;
        }

        private void rTBoxComment_TextChanged(object sender, EventArgs e)
        {
            // The info text is recomputed on every change of the comment text.
            lblCommentInfo.Text = this.ptFunc.GetLinCommentInfo(this.rTBoxComment.Text, this.arg);
        }
        #endregion
    }
}
