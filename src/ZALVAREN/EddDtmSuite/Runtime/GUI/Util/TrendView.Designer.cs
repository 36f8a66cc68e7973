using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	public partial class TrendView : UserControl
	{
		/// <summary>
		/// Builds the layout and wires handlers; several overlay panels share location (70,65) and
		/// start hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TrendView));
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.labelY2 = new System.Windows.Forms.Label();
			this.labelY = new System.Windows.Forms.Label();
			this.panelX = new PanelDb();
			this.panelRecordStop = new System.Windows.Forms.Panel();
			this.btRecord = new System.Windows.Forms.Button();
			this.btStop = new System.Windows.Forms.Button();
			this.panelStd = new System.Windows.Forms.Panel();
			this.btZoomIn = new System.Windows.Forms.Button();
			this.btZoomOut = new System.Windows.Forms.Button();
			this.bt100Percent = new System.Windows.Forms.Button();
			this.btZoomModus = new System.Windows.Forms.Button();
			this.btShiftModus = new System.Windows.Forms.Button();
			this.panelY2 = new PanelDb();
			this.panelY = new PanelDb();
			this.panelBitmap = new PanelDb();
			this.panelZoomsettings = new System.Windows.Forms.Panel();
			this.lblZoomsettingsAmplitudeTo = new System.Windows.Forms.Label();
			this.lblZoomsettingsAmplitudeFrom = new System.Windows.Forms.Label();
			this.gbZoomsettingsCurve2 = new System.Windows.Forms.GroupBox();
			this.lblZoomsettingsCurve2ToUnit = new System.Windows.Forms.Label();
			this.lblZoomsettingsCurve2FromUnit = new System.Windows.Forms.Label();
			this.tbZoomsettingsCurve2From = new System.Windows.Forms.TextBox();
			this.tbZoomsettingsCurve2To = new System.Windows.Forms.TextBox();
			this.gbZoomsettingsTime = new System.Windows.Forms.GroupBox();
			this.dtpZoomsettingsTimeFrom = new System.Windows.Forms.DateTimePicker();
			this.dtpZoomsettingsTimeTo = new System.Windows.Forms.DateTimePicker();
			this.dtpZoomsettingsDateFrom = new System.Windows.Forms.DateTimePicker();
			this.lblZoomsettingsTime = new System.Windows.Forms.Label();
			this.lblZoomsettingsDate = new System.Windows.Forms.Label();
			this.dtpZoomsettingsDateTo = new System.Windows.Forms.DateTimePicker();
			this.gbZoomsettingsCurve1 = new System.Windows.Forms.GroupBox();
			this.lblZoomsettingsCurve1ToUnit = new System.Windows.Forms.Label();
			this.lblZoomsettingsCurve1FromUnit = new System.Windows.Forms.Label();
			this.tbZoomsettingsCurve1From = new System.Windows.Forms.TextBox();
			this.tbZoomsettingsCurve1To = new System.Windows.Forms.TextBox();
			this.btZoomsettingsCancel = new System.Windows.Forms.Button();
			this.btZoomsettingsOK = new System.Windows.Forms.Button();
			this.lblZoomsettings = new System.Windows.Forms.Label();
			this.lblZoomsettingsAmplitudeFrom2 = new System.Windows.Forms.Label();
			this.lblZoomsettingsAmplitudeTo2 = new System.Windows.Forms.Label();
			this.panelLoadFromDevice = new System.Windows.Forms.Panel();
			this.cbLoadCurveSelect = new System.Windows.Forms.ComboBox();
			this.gbLoadBereich = new System.Windows.Forms.GroupBox();
			this.lblLoadTimeStart = new System.Windows.Forms.Label();
			this.lblLoadDateStart = new System.Windows.Forms.Label();
			this.dtpLoadTimeStart = new System.Windows.Forms.DateTimePicker();
			this.dtpLoadTimeEnd = new System.Windows.Forms.DateTimePicker();
			this.dtpLoadDateStart = new System.Windows.Forms.DateTimePicker();
			this.lblLoadTime2 = new System.Windows.Forms.Label();
			this.lblLoadTime1 = new System.Windows.Forms.Label();
			this.lblLoadDatum2 = new System.Windows.Forms.Label();
			this.lblLoadEnd1 = new System.Windows.Forms.Label();
			this.lblLoadDatum1 = new System.Windows.Forms.Label();
			this.lblLoadStart1 = new System.Windows.Forms.Label();
			this.dtpLoadDateEnd = new System.Windows.Forms.DateTimePicker();
			this.lblLoadDateEnd = new System.Windows.Forms.Label();
			this.lblLoadTimeEnd = new System.Windows.Forms.Label();
			this.lblLoadVerfBereich = new System.Windows.Forms.Label();
			this.lblLoadNoData2 = new System.Windows.Forms.Label();
			this.lblLoadCurveSelect = new System.Windows.Forms.Label();
			this.btLoadOK = new System.Windows.Forms.Button();
			this.lblLoadHeadline = new System.Windows.Forms.Label();
			this.btLoadCancel = new System.Windows.Forms.Button();
			this.lblLoadNoData = new System.Windows.Forms.Label();
			this.panelNote = new System.Windows.Forms.Panel();
			this.lblInfoDevTag = new System.Windows.Forms.Label();
			this.lblInfoDevTagVal = new System.Windows.Forms.Label();
			this.lblInfoDevName = new System.Windows.Forms.Label();
			this.lblInfoDevNameVal = new System.Windows.Forms.Label();
			this.lblInfoDevSnVal = new System.Windows.Forms.Label();
			this.lblInfoDevSn = new System.Windows.Forms.Label();
			this.btInfoOK = new System.Windows.Forms.Button();
			this.lblInfoName7 = new System.Windows.Forms.Label();
			this.lblInfoValue7 = new System.Windows.Forms.Label();
			this.lblInfoName6 = new System.Windows.Forms.Label();
			this.lblInfoValue6 = new System.Windows.Forms.Label();
			this.lblInfoValue8 = new System.Windows.Forms.Label();
			this.lblInfoName8 = new System.Windows.Forms.Label();
			this.lblInfoName9 = new System.Windows.Forms.Label();
			this.lblInfoValue9 = new System.Windows.Forms.Label();
			this.lblInfoValue10 = new System.Windows.Forms.Label();
			this.lblInfoName10 = new System.Windows.Forms.Label();
			this.lblInfoName2 = new System.Windows.Forms.Label();
			this.lblInfoValue2 = new System.Windows.Forms.Label();
			this.lblInfoName1 = new System.Windows.Forms.Label();
			this.lblNote = new System.Windows.Forms.Label();
			this.lblInfoValue1 = new System.Windows.Forms.Label();
			this.lblInfoValue3 = new System.Windows.Forms.Label();
			this.lblInfoName3 = new System.Windows.Forms.Label();
			this.lblInfoName4 = new System.Windows.Forms.Label();
			this.lblInfoValue4 = new System.Windows.Forms.Label();
			this.lblInfoValue5 = new System.Windows.Forms.Label();
			this.lblInfoName5 = new System.Windows.Forms.Label();
			this.lblRecordEnd = new System.Windows.Forms.Label();
			this.lblRecordEndVal = new System.Windows.Forms.Label();
			this.lblRecordBegin = new System.Windows.Forms.Label();
			this.lblRecordBeginVal = new System.Windows.Forms.Label();
			this.lblInfoValueAll = new System.Windows.Forms.Label();
			this.lblInfoNameAll = new System.Windows.Forms.Label();
			this.lblDatum = new System.Windows.Forms.Label();
			this.lblFile = new System.Windows.Forms.Label();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.vScrollBar2 = new System.Windows.Forms.VScrollBar();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.miZoomSettings = new System.Windows.Forms.MenuItem();
			this.miZoomIn = new System.Windows.Forms.MenuItem();
			this.miZoomOut = new System.Windows.Forms.MenuItem();
			this.miUnzoom = new System.Windows.Forms.MenuItem();
			this.miSeparatorZoom = new System.Windows.Forms.MenuItem();
			this.miFile = new System.Windows.Forms.MenuItem();
			this.miFileNew = new System.Windows.Forms.MenuItem();
			this.miFileLoad = new System.Windows.Forms.MenuItem();
			this.miFileSave = new System.Windows.Forms.MenuItem();
			this.miLoadFromDevice = new System.Windows.Forms.MenuItem();
			this.miSeparatorFile = new System.Windows.Forms.MenuItem();
			this.miCurve1 = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.menuItem15 = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.menuItem17 = new System.Windows.Forms.MenuItem();
			this.menuItem18 = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.miCurve2 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.miSeparatorCurve = new System.Windows.Forms.MenuItem();
			this.miCenterCurve1 = new System.Windows.Forms.MenuItem();
			this.miCenterCurve2 = new System.Windows.Forms.MenuItem();
			this.miSeparatorCenter = new System.Windows.Forms.MenuItem();
			this.miPrint = new System.Windows.Forms.MenuItem();
			this.miInfo = new System.Windows.Forms.MenuItem();
			this.timerShowContextMenu = new System.Windows.Forms.Timer(this.components);
			this.lblSelDate = new System.Windows.Forms.Label();
			this.lblSelYVal = new System.Windows.Forms.Label();
			this.lblSelY2Val = new System.Windows.Forms.Label();
			this.lblSelTime = new System.Windows.Forms.Label();
			this.timerNoDblClick = new System.Windows.Forms.Timer(this.components);
			this.panelProgress = new System.Windows.Forms.Panel();
			this.timerScrollWoData = new System.Windows.Forms.Timer(this.components);
			this.labelYMst = new System.Windows.Forms.Label();
			this.labelY2Mst = new System.Windows.Forms.Label();
			this.hp = new System.Windows.Forms.HelpProvider();
			this.lblToolTip = new System.Windows.Forms.Label();
			this.timerToolTip = new System.Windows.Forms.Timer(this.components);
			this.pictureNamurStatus = new System.Windows.Forms.PictureBox();
			this.lblNamurStatus = new System.Windows.Forms.Label();
			this.buttonKeyControls = new System.Windows.Forms.Button();
			this.panelBtLoad = new System.Windows.Forms.Panel();
			this.btLoadFromDevice = new System.Windows.Forms.Button();
			this.panelLoadFromDeviceNoData = new System.Windows.Forms.Panel();
			this.lblLoadNoDataNoData = new System.Windows.Forms.Label();
			this.btLoadOKNoData = new System.Windows.Forms.Button();
			this.lblLoadHeadlineNoData = new System.Windows.Forms.Label();
			this.btLoadCancelNoData = new System.Windows.Forms.Button();
			this.labelHideCurveVal = new System.Windows.Forms.Label();
			this.dynValuesStatusInfo1 = new UserContols.DynValuesStatusInfo();
			this.dockedDialogCurve1SelectAnchor = new ZALVAREN.EddDtmSuite.Runtime.GUI.DockedDialog();
			this.panelCurve1Select = new System.Windows.Forms.Panel();
			this.panelCurve2Select = new System.Windows.Forms.Panel();
			this.rb2HideCurve = new System.Windows.Forms.RadioButton();
			this.dockedDialogCurve2SelectAnchor = new ZALVAREN.EddDtmSuite.Runtime.GUI.DockedDialog();
			this.panelUnZoom = new System.Windows.Forms.Panel();
			this.bt100Percent2 = new System.Windows.Forms.Button();
			this.panelCenterCurves = new System.Windows.Forms.Panel();
			this.buttonCenterCurve2 = new System.Windows.Forms.Button();
			this.buttonCenterCurve1 = new System.Windows.Forms.Button();
			this.panelRecordStop.SuspendLayout();
			this.panelStd.SuspendLayout();
			this.panelZoomsettings.SuspendLayout();
			this.gbZoomsettingsCurve2.SuspendLayout();
			this.gbZoomsettingsTime.SuspendLayout();
			this.gbZoomsettingsCurve1.SuspendLayout();
			this.panelLoadFromDevice.SuspendLayout();
			this.gbLoadBereich.SuspendLayout();
			this.panelNote.SuspendLayout();
			this.panelBtLoad.SuspendLayout();
			this.panelLoadFromDeviceNoData.SuspendLayout();
			this.panelCurve2Select.SuspendLayout();
			this.panelUnZoom.SuspendLayout();
			this.panelCenterCurves.SuspendLayout();
			this.SuspendLayout();
			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right;
			this.hScrollBar1.Cursor = Cursors.NoMoveHoriz;
			this.hScrollBar1.Location = new Point(55, 490);
			this.hScrollBar1.Maximum = 50;
			this.hScrollBar1.Minimum = 1;
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Size = new Size(620, 15);
			this.hScrollBar1.SmallChange = 0;
			this.hScrollBar1.TabIndex = 54;
			this.hScrollBar1.Value = 41;
			this.hScrollBar1.MouseEnter += new EventHandler(this.scrollBars_MouseEnter);
			this.hScrollBar1.KeyUp += new KeyEventHandler(this.controlsPanelBitmap_KeyUp);
			this.hScrollBar1.KeyDown += new KeyEventHandler(this.controlsPanelBitmap_KeyDown);
			this.hScrollBar1.MouseLeave += new EventHandler(this.scrollBars_MouseLeave);
			this.hScrollBar1.Scroll += new ScrollEventHandler(this.hScrollBar1_Scroll);
			// 
			// labelY2
			// 
			this.labelY2.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.labelY2.BackColor = Color.Transparent;
			this.labelY2.Location = new Point(560, 50);
			this.labelY2.Name = "labelY2";
			this.labelY2.Size = new Size(140, 15);
			this.labelY2.TabIndex = 61;
			this.labelY2.Text = "dB";
			this.labelY2.TextAlign = ContentAlignment.MiddleRight;
			this.labelY2.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// labelY
			// 
			this.labelY.BackColor = Color.Transparent;
			this.labelY.Location = new Point(25, 50);
			this.labelY.Name = "labelY";
			this.labelY.Size = new Size(140, 15);
			this.labelY.TabIndex = 60;
			this.labelY.Text = "dB";
			this.labelY.TextAlign = ContentAlignment.MiddleLeft;
			this.labelY.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// panelX
			// 
			this.panelX.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right;
			this.panelX.BackColor = Color.White;
			this.panelX.Location = new Point(25, 470);
			this.panelX.Name = "panelX";
			this.panelX.Size = new Size(675, 20);
			this.panelX.TabIndex = 55;
			this.panelX.Resize += new EventHandler(this.panelX_Resize);
			this.panelX.Paint += new PaintEventHandler(this.panelX_Paint);
			this.panelX.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// panelRecordStop
			// 
			this.panelRecordStop.BackgroundImage = (Image)(resources.GetObject("panelRecordStop.BackgroundImage"));
			this.panelRecordStop.Controls.Add(this.btRecord);
			this.panelRecordStop.Controls.Add(this.btStop);
			this.panelRecordStop.Location = new Point(224, 10);
			this.panelRecordStop.Name = "panelRecordStop";
			this.panelRecordStop.Size = new Size(41, 21);
			this.panelRecordStop.TabIndex = 59;
			this.panelRecordStop.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// btRecord
			// 
			this.btRecord.BackColor = Color.Transparent;
			this.btRecord.FlatStyle = FlatStyle.Flat;
			this.btRecord.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.btRecord.ForeColor = Color.Transparent;
			this.btRecord.Image = (Image)(resources.GetObject("btRecord.Image"));
			this.btRecord.Location = new Point(1, 1);
			this.btRecord.Name = "btRecord";
			this.btRecord.Size = new Size(18, 18);
			this.btRecord.TabIndex = 15;
			this.btRecord.Click += new EventHandler(this.btRecord_Click);
			this.btRecord.MouseHover += new EventHandler(this.bt_MouseHover);
			this.btRecord.MouseMove += new MouseEventHandler(this.bt_MouseMove);
			this.btRecord.MouseLeave += new EventHandler(this.bt_MouseLeave);
			// 
			// btStop
			// 
			this.btStop.BackColor = Color.Transparent;
			this.btStop.FlatStyle = FlatStyle.Flat;
			this.btStop.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.btStop.ForeColor = Color.Transparent;
			this.btStop.Image = (Image)(resources.GetObject("btStop.Image"));
			this.btStop.Location = new Point(21, 1);
			this.btStop.Name = "btStop";
			this.btStop.Size = new Size(18, 18);
			this.btStop.TabIndex = 13;
			this.btStop.Click += new EventHandler(this.btStop_Click);
			this.btStop.MouseHover += new EventHandler(this.bt_MouseHover);
			this.btStop.MouseMove += new MouseEventHandler(this.bt_MouseMove);
			this.btStop.MouseLeave += new EventHandler(this.bt_MouseLeave);
			// 
			// panelStd
			// 
			this.panelStd.BackgroundImage = (Image)(resources.GetObject("panelStd.BackgroundImage"));
			this.panelStd.Controls.Add(this.btZoomIn);
			this.panelStd.Controls.Add(this.btZoomOut);
			this.panelStd.Controls.Add(this.bt100Percent);
			this.panelStd.Controls.Add(this.btZoomModus);
			this.panelStd.Controls.Add(this.btShiftModus);
			this.panelStd.Location = new Point(104, 10);
			this.panelStd.Name = "panelStd";
			this.panelStd.Size = new Size(101, 21);
			this.panelStd.TabIndex = 58;
			this.panelStd.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// btZoomIn
			// 
			this.btZoomIn.BackColor = Color.Transparent;
			this.btZoomIn.FlatStyle = FlatStyle.Flat;
			this.btZoomIn.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.btZoomIn.ForeColor = Color.Transparent;
			this.btZoomIn.Image = (Image)(resources.GetObject("btZoomIn.Image"));
			this.btZoomIn.Location = new Point(1, 1);
			this.btZoomIn.Name = "btZoomIn";
			this.btZoomIn.Size = new Size(18, 18);
			this.btZoomIn.TabIndex = 1;
			this.btZoomIn.Click += new EventHandler(this.btZoomIn_Click);
			this.btZoomIn.MouseHover += new EventHandler(this.bt_MouseHover);
			this.btZoomIn.MouseMove += new MouseEventHandler(this.bt_MouseMove);
			this.btZoomIn.MouseLeave += new EventHandler(this.bt_MouseLeave);
			// 
			// btZoomOut
			// 
			this.btZoomOut.BackColor = Color.Transparent;
			this.btZoomOut.FlatStyle = FlatStyle.Flat;
			this.btZoomOut.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.btZoomOut.ForeColor = Color.Transparent;
			this.btZoomOut.Image = (Image)(resources.GetObject("btZoomOut.Image"));
			this.btZoomOut.Location = new Point(21, 1);
			this.btZoomOut.Name = "btZoomOut";
			this.btZoomOut.Size = new Size(18, 18);
			this.btZoomOut.TabIndex = 2;
			this.btZoomOut.Click += new EventHandler(this.btZoomOut_Click);
			this.btZoomOut.MouseHover += new EventHandler(this.bt_MouseHover);
			this.btZoomOut.MouseMove += new MouseEventHandler(this.bt_MouseMove);
			this.btZoomOut.MouseLeave += new EventHandler(this.bt_MouseLeave);
			// 
			// bt100Percent
			// 
			this.bt100Percent.BackColor = Color.Transparent;
			this.bt100Percent.FlatStyle = FlatStyle.Flat;
			this.bt100Percent.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.bt100Percent.ForeColor = Color.Transparent;
			this.bt100Percent.Image = (Image)(resources.GetObject("bt100Percent.Image"));
			this.bt100Percent.Location = new Point(41, 1);
			this.bt100Percent.Name = "bt100Percent";
			this.bt100Percent.Size = new Size(18, 18);
			this.bt100Percent.TabIndex = 3;
			this.bt100Percent.Click += new EventHandler(this.bt100Percent_Click);
			this.bt100Percent.MouseHover += new EventHandler(this.bt_MouseHover);
			this.bt100Percent.MouseMove += new MouseEventHandler(this.bt_MouseMove);
			this.bt100Percent.MouseLeave += new EventHandler(this.bt_MouseLeave);
			// 
			// btZoomModus
			// 
			this.btZoomModus.BackColor = Color.Transparent;
			this.btZoomModus.FlatStyle = FlatStyle.Flat;
			this.btZoomModus.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.btZoomModus.ForeColor = Color.Transparent;
			this.btZoomModus.Image = (Image)(resources.GetObject("btZoomModus.Image"));
			this.btZoomModus.Location = new Point(61, 1);
			this.btZoomModus.Name = "btZoomModus";
			this.btZoomModus.Size = new Size(18, 18);
			this.btZoomModus.TabIndex = 4;
			this.btZoomModus.Click += new EventHandler(this.btZoomModus_Click);
			this.btZoomModus.MouseHover += new EventHandler(this.bt_MouseHover);
			this.btZoomModus.MouseMove += new MouseEventHandler(this.bt_MouseMove);
			this.btZoomModus.MouseLeave += new EventHandler(this.bt_MouseLeave);
			// 
			// btShiftModus
			// 
			this.btShiftModus.BackColor = Color.Transparent;
			this.btShiftModus.FlatStyle = FlatStyle.Flat;
			this.btShiftModus.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.btShiftModus.ForeColor = Color.Transparent;
			this.btShiftModus.Image = (Image)(resources.GetObject("btShiftModus.Image"));
			this.btShiftModus.Location = new Point(81, 1);
			this.btShiftModus.Name = "btShiftModus";
			this.btShiftModus.Size = new Size(18, 18);
			this.btShiftModus.TabIndex = 14;
			this.btShiftModus.Click += new EventHandler(this.btShiftModus_Click);
			this.btShiftModus.MouseHover += new EventHandler(this.bt_MouseHover);
			this.btShiftModus.MouseMove += new MouseEventHandler(this.bt_MouseMove);
			this.btShiftModus.MouseLeave += new EventHandler(this.bt_MouseLeave);
			// 
			// panelY2
			// 
			this.panelY2.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right;
			this.panelY2.BackColor = Color.White;
			this.panelY2.Location = new Point(655, 65);
			this.panelY2.Name = "panelY2";
			this.panelY2.Size = new Size(50, 405);
			this.panelY2.TabIndex = 57;
			this.panelY2.Resize += new EventHandler(this.panelY2_Resize);
			this.panelY2.Paint += new PaintEventHandler(this.panelY2_Paint);
			this.panelY2.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// panelY
			// 
			this.panelY.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left;
			this.panelY.BackColor = Color.White;
			this.panelY.Location = new Point(20, 65);
			this.panelY.Name = "panelY";
			this.panelY.Size = new Size(50, 405);
			this.panelY.TabIndex = 56;
			this.panelY.Resize += new EventHandler(this.panelY_Resize);
			this.panelY.Paint += new PaintEventHandler(this.panelY_Paint);
			this.panelY.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// panelBitmap
			// 
			this.panelBitmap.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
			this.panelBitmap.BackColor = Color.White;
			this.panelBitmap.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.panelBitmap.Location = new Point(70, 70);
			this.panelBitmap.Name = "panelBitmap";
			this.panelBitmap.Size = new Size(585, 395);
			this.panelBitmap.TabIndex = 52;
			this.panelBitmap.Click += new EventHandler(this.panelBitmap_Click);
			this.panelBitmap.Resize += new EventHandler(this.panelBitmap_Resize);
			this.panelBitmap.MouseUp += new MouseEventHandler(this.panelBitmap_MouseUp);
			this.panelBitmap.Paint += new PaintEventHandler(this.panelBitmap_Paint);
			this.panelBitmap.DoubleClick += new EventHandler(this.panelBitmap_DoubleClick);
			this.panelBitmap.MouseMove += new MouseEventHandler(this.panelBitmap_MouseMove);
			this.panelBitmap.MouseDown += new MouseEventHandler(this.panelBitmap_MouseDown);
			// 
			// panelZoomsettings
			// 
			this.panelZoomsettings.BackColor = SystemColors.Control;
			this.panelZoomsettings.BorderStyle = BorderStyle.FixedSingle;
			this.panelZoomsettings.Controls.Add(this.lblZoomsettingsAmplitudeTo);
			this.panelZoomsettings.Controls.Add(this.lblZoomsettingsAmplitudeFrom);
			this.panelZoomsettings.Controls.Add(this.gbZoomsettingsCurve2);
			this.panelZoomsettings.Controls.Add(this.gbZoomsettingsTime);
			this.panelZoomsettings.Controls.Add(this.gbZoomsettingsCurve1);
			this.panelZoomsettings.Controls.Add(this.btZoomsettingsCancel);
			this.panelZoomsettings.Controls.Add(this.btZoomsettingsOK);
			this.panelZoomsettings.Controls.Add(this.lblZoomsettings);
			this.panelZoomsettings.Controls.Add(this.lblZoomsettingsAmplitudeFrom2);
			this.panelZoomsettings.Controls.Add(this.lblZoomsettingsAmplitudeTo2);
			this.panelZoomsettings.Location = new Point(70, 65);
			this.panelZoomsettings.Name = "panelZoomsettings";
			this.panelZoomsettings.Size = new Size(300, 230);
			this.panelZoomsettings.TabIndex = 77;
			this.panelZoomsettings.Visible = false;
			// 
			// lblZoomsettingsAmplitudeTo
			// 
			this.lblZoomsettingsAmplitudeTo.FlatStyle = FlatStyle.Flat;
			this.lblZoomsettingsAmplitudeTo.Location = new Point(8, 88);
			this.lblZoomsettingsAmplitudeTo.Name = "lblZoomsettingsAmplitudeTo";
			this.lblZoomsettingsAmplitudeTo.Size = new Size(48, 24);
			this.lblZoomsettingsAmplitudeTo.TabIndex = 8;
			this.lblZoomsettingsAmplitudeTo.Text = "To";
			this.lblZoomsettingsAmplitudeTo.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblZoomsettingsAmplitudeFrom
			// 
			this.lblZoomsettingsAmplitudeFrom.FlatStyle = FlatStyle.Flat;
			this.lblZoomsettingsAmplitudeFrom.Location = new Point(8, 64);
			this.lblZoomsettingsAmplitudeFrom.Name = "lblZoomsettingsAmplitudeFrom";
			this.lblZoomsettingsAmplitudeFrom.Size = new Size(48, 24);
			this.lblZoomsettingsAmplitudeFrom.TabIndex = 7;
			this.lblZoomsettingsAmplitudeFrom.Text = "From";
			this.lblZoomsettingsAmplitudeFrom.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// gbZoomsettingsCurve2
			// 
			this.gbZoomsettingsCurve2.Controls.Add(this.lblZoomsettingsCurve2ToUnit);
			this.gbZoomsettingsCurve2.Controls.Add(this.lblZoomsettingsCurve2FromUnit);
			this.gbZoomsettingsCurve2.Controls.Add(this.tbZoomsettingsCurve2From);
			this.gbZoomsettingsCurve2.Controls.Add(this.tbZoomsettingsCurve2To);
			this.gbZoomsettingsCurve2.FlatStyle = FlatStyle.Flat;
			this.gbZoomsettingsCurve2.Location = new Point(178, 120);
			this.gbZoomsettingsCurve2.Name = "gbZoomsettingsCurve2";
			this.gbZoomsettingsCurve2.Size = new Size(114, 72);
			this.gbZoomsettingsCurve2.TabIndex = 2;
			this.gbZoomsettingsCurve2.TabStop = false;
			this.gbZoomsettingsCurve2.Text = "Kurve 2";
			// 
			// lblZoomsettingsCurve2ToUnit
			// 
			this.lblZoomsettingsCurve2ToUnit.BackColor = SystemColors.Control;
			this.lblZoomsettingsCurve2ToUnit.FlatStyle = FlatStyle.Flat;
			this.lblZoomsettingsCurve2ToUnit.Location = new Point(64, 38);
			this.lblZoomsettingsCurve2ToUnit.Name = "lblZoomsettingsCurve2ToUnit";
			this.lblZoomsettingsCurve2ToUnit.Size = new Size(47, 24);
			this.lblZoomsettingsCurve2ToUnit.TabIndex = 6;
			this.lblZoomsettingsCurve2ToUnit.Text = "m";
			this.lblZoomsettingsCurve2ToUnit.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// lblZoomsettingsCurve2FromUnit
			// 
			this.lblZoomsettingsCurve2FromUnit.BackColor = SystemColors.Control;
			this.lblZoomsettingsCurve2FromUnit.FlatStyle = FlatStyle.Flat;
			this.lblZoomsettingsCurve2FromUnit.Location = new Point(64, 14);
			this.lblZoomsettingsCurve2FromUnit.Name = "lblZoomsettingsCurve2FromUnit";
			this.lblZoomsettingsCurve2FromUnit.Size = new Size(47, 24);
			this.lblZoomsettingsCurve2FromUnit.TabIndex = 5;
			this.lblZoomsettingsCurve2FromUnit.Text = "m";
			this.lblZoomsettingsCurve2FromUnit.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// tbZoomsettingsCurve2From
			// 
			this.tbZoomsettingsCurve2From.Location = new Point(8, 16);
			this.tbZoomsettingsCurve2From.Name = "tbZoomsettingsCurve2From";
			this.tbZoomsettingsCurve2From.Size = new Size(56, 20);
			this.tbZoomsettingsCurve2From.TabIndex = 0;
			this.tbZoomsettingsCurve2From.Text = "From";
			this.tbZoomsettingsCurve2From.KeyPress += new KeyPressEventHandler(this.tbZoomsettingsCurveLength_KeyPress);
			this.tbZoomsettingsCurve2From.TextChanged += new EventHandler(this.tbZoomsettingsCurve2From_TextChanged);
			// 
			// tbZoomsettingsCurve2To
			// 
			this.tbZoomsettingsCurve2To.Location = new Point(8, 40);
			this.tbZoomsettingsCurve2To.Name = "tbZoomsettingsCurve2To";
			this.tbZoomsettingsCurve2To.Size = new Size(56, 20);
			this.tbZoomsettingsCurve2To.TabIndex = 1;
			this.tbZoomsettingsCurve2To.Text = "To";
			this.tbZoomsettingsCurve2To.KeyPress += new KeyPressEventHandler(this.tbZoomsettingsCurveLength_KeyPress);
			this.tbZoomsettingsCurve2To.TextChanged += new EventHandler(this.tbZoomsettingsCurve2To_TextChanged);
			// 
			// gbZoomsettingsTime
			// 
			this.gbZoomsettingsTime.Controls.Add(this.dtpZoomsettingsTimeFrom);
			this.gbZoomsettingsTime.Controls.Add(this.dtpZoomsettingsTimeTo);
			this.gbZoomsettingsTime.Controls.Add(this.dtpZoomsettingsDateFrom);
			this.gbZoomsettingsTime.Controls.Add(this.lblZoomsettingsTime);
			this.gbZoomsettingsTime.Controls.Add(this.lblZoomsettingsDate);
			this.gbZoomsettingsTime.Controls.Add(this.dtpZoomsettingsDateTo);
			this.gbZoomsettingsTime.FlatStyle = FlatStyle.Flat;
			this.gbZoomsettingsTime.Location = new Point(56, 24);
			this.gbZoomsettingsTime.Name = "gbZoomsettingsTime";
			this.gbZoomsettingsTime.Size = new Size(236, 96);
			this.gbZoomsettingsTime.TabIndex = 0;
			this.gbZoomsettingsTime.TabStop = false;
			this.gbZoomsettingsTime.Text = "Datum/Zeit";
			// 
			// dtpZoomsettingsTimeFrom
			// 
			this.dtpZoomsettingsTimeFrom.Format = DateTimePickerFormat.Time;
			this.dtpZoomsettingsTimeFrom.Location = new Point(119, 40);
			this.dtpZoomsettingsTimeFrom.Name = "dtpZoomsettingsTimeFrom";
			this.dtpZoomsettingsTimeFrom.ShowUpDown = true;
			this.dtpZoomsettingsTimeFrom.Size = new Size(106, 20);
			this.dtpZoomsettingsTimeFrom.TabIndex = 1;
			this.dtpZoomsettingsTimeFrom.ValueChanged += new EventHandler(this.dtpZoomsettingsTimeFrom_ValueChanged);
			// 
			// dtpZoomsettingsTimeTo
			// 
			this.dtpZoomsettingsTimeTo.Format = DateTimePickerFormat.Time;
			this.dtpZoomsettingsTimeTo.Location = new Point(119, 64);
			this.dtpZoomsettingsTimeTo.Name = "dtpZoomsettingsTimeTo";
			this.dtpZoomsettingsTimeTo.ShowUpDown = true;
			this.dtpZoomsettingsTimeTo.Size = new Size(106, 20);
			this.dtpZoomsettingsTimeTo.TabIndex = 3;
			this.dtpZoomsettingsTimeTo.ValueChanged += new EventHandler(this.dtpZoomsettingsTimeTo_ValueChanged);
			// 
			// dtpZoomsettingsDateFrom
			// 
			this.dtpZoomsettingsDateFrom.Format = DateTimePickerFormat.Short;
			this.dtpZoomsettingsDateFrom.Location = new Point(8, 40);
			this.dtpZoomsettingsDateFrom.Name = "dtpZoomsettingsDateFrom";
			this.dtpZoomsettingsDateFrom.Size = new Size(103, 20);
			this.dtpZoomsettingsDateFrom.TabIndex = 0;
			this.dtpZoomsettingsDateFrom.ValueChanged += new EventHandler(this.dtpZoomsettingsDateFrom_ValueChanged);
			// 
			// lblZoomsettingsTime
			// 
			this.lblZoomsettingsTime.BackColor = SystemColors.Control;
			this.lblZoomsettingsTime.Location = new Point(119, 16);
			this.lblZoomsettingsTime.Name = "lblZoomsettingsTime";
			this.lblZoomsettingsTime.Size = new Size(106, 16);
			this.lblZoomsettingsTime.TabIndex = 17;
			this.lblZoomsettingsTime.Text = "Uhrzeit";
			this.lblZoomsettingsTime.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblZoomsettingsDate
			// 
			this.lblZoomsettingsDate.BackColor = SystemColors.Control;
			this.lblZoomsettingsDate.Location = new Point(8, 16);
			this.lblZoomsettingsDate.Name = "lblZoomsettingsDate";
			this.lblZoomsettingsDate.Size = new Size(103, 16);
			this.lblZoomsettingsDate.TabIndex = 16;
			this.lblZoomsettingsDate.Text = "Datum";
			this.lblZoomsettingsDate.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// dtpZoomsettingsDateTo
			// 
			this.dtpZoomsettingsDateTo.Format = DateTimePickerFormat.Short;
			this.dtpZoomsettingsDateTo.Location = new Point(8, 64);
			this.dtpZoomsettingsDateTo.Name = "dtpZoomsettingsDateTo";
			this.dtpZoomsettingsDateTo.Size = new Size(103, 20);
			this.dtpZoomsettingsDateTo.TabIndex = 2;
			this.dtpZoomsettingsDateTo.ValueChanged += new EventHandler(this.dtpZoomsettingsDateTo_ValueChanged);
			// 
			// gbZoomsettingsCurve1
			// 
			this.gbZoomsettingsCurve1.Controls.Add(this.lblZoomsettingsCurve1ToUnit);
			this.gbZoomsettingsCurve1.Controls.Add(this.lblZoomsettingsCurve1FromUnit);
			this.gbZoomsettingsCurve1.Controls.Add(this.tbZoomsettingsCurve1From);
			this.gbZoomsettingsCurve1.Controls.Add(this.tbZoomsettingsCurve1To);
			this.gbZoomsettingsCurve1.FlatStyle = FlatStyle.Flat;
			this.gbZoomsettingsCurve1.Location = new Point(56, 120);
			this.gbZoomsettingsCurve1.Name = "gbZoomsettingsCurve1";
			this.gbZoomsettingsCurve1.Size = new Size(114, 72);
			this.gbZoomsettingsCurve1.TabIndex = 1;
			this.gbZoomsettingsCurve1.TabStop = false;
			this.gbZoomsettingsCurve1.Text = "Kurve 1";
			// 
			// lblZoomsettingsCurve1ToUnit
			// 
			this.lblZoomsettingsCurve1ToUnit.BackColor = SystemColors.Control;
			this.lblZoomsettingsCurve1ToUnit.FlatStyle = FlatStyle.Flat;
			this.lblZoomsettingsCurve1ToUnit.Location = new Point(64, 38);
			this.lblZoomsettingsCurve1ToUnit.Name = "lblZoomsettingsCurve1ToUnit";
			this.lblZoomsettingsCurve1ToUnit.Size = new Size(47, 24);
			this.lblZoomsettingsCurve1ToUnit.TabIndex = 6;
			this.lblZoomsettingsCurve1ToUnit.Text = "m";
			this.lblZoomsettingsCurve1ToUnit.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// lblZoomsettingsCurve1FromUnit
			// 
			this.lblZoomsettingsCurve1FromUnit.FlatStyle = FlatStyle.Flat;
			this.lblZoomsettingsCurve1FromUnit.Location = new Point(64, 14);
			this.lblZoomsettingsCurve1FromUnit.Name = "lblZoomsettingsCurve1FromUnit";
			this.lblZoomsettingsCurve1FromUnit.Size = new Size(47, 24);
			this.lblZoomsettingsCurve1FromUnit.TabIndex = 5;
			this.lblZoomsettingsCurve1FromUnit.Text = "m";
			this.lblZoomsettingsCurve1FromUnit.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// tbZoomsettingsCurve1From
			// 
			this.tbZoomsettingsCurve1From.Location = new Point(8, 16);
			this.tbZoomsettingsCurve1From.Name = "tbZoomsettingsCurve1From";
			this.tbZoomsettingsCurve1From.Size = new Size(56, 20);
			this.tbZoomsettingsCurve1From.TabIndex = 0;
			this.tbZoomsettingsCurve1From.Text = "From";
			this.tbZoomsettingsCurve1From.KeyPress += new KeyPressEventHandler(this.tbZoomsettingsCurveLength_KeyPress);
			this.tbZoomsettingsCurve1From.TextChanged += new EventHandler(this.tbZoomsettingsCurve1From_TextChanged);
			// 
			// tbZoomsettingsCurve1To
			// 
			this.tbZoomsettingsCurve1To.Location = new Point(8, 40);
			this.tbZoomsettingsCurve1To.Name = "tbZoomsettingsCurve1To";
			this.tbZoomsettingsCurve1To.Size = new Size(56, 20);
			this.tbZoomsettingsCurve1To.TabIndex = 1;
			this.tbZoomsettingsCurve1To.Text = "To";
			this.tbZoomsettingsCurve1To.KeyPress += new KeyPressEventHandler(this.tbZoomsettingsCurveLength_KeyPress);
			this.tbZoomsettingsCurve1To.TextChanged += new EventHandler(this.tbZoomsettingsCurve1To_TextChanged);
			// 
			// btZoomsettingsCancel
			// 
			this.btZoomsettingsCancel.FlatStyle = FlatStyle.System;
			this.btZoomsettingsCancel.Location = new Point(192, 200);
			this.btZoomsettingsCancel.Name = "btZoomsettingsCancel";
			this.btZoomsettingsCancel.Size = new Size(75, 20);
			this.btZoomsettingsCancel.TabIndex = 4;
			this.btZoomsettingsCancel.Text = "Abbruch";
			this.btZoomsettingsCancel.Click += new EventHandler(this.btZoomsettingsCancel_Click);
			// 
			// btZoomsettingsOK
			// 
			this.btZoomsettingsOK.FlatStyle = FlatStyle.System;
			this.btZoomsettingsOK.Location = new Point(104, 200);
			this.btZoomsettingsOK.Name = "btZoomsettingsOK";
			this.btZoomsettingsOK.Size = new Size(75, 20);
			this.btZoomsettingsOK.TabIndex = 3;
			this.btZoomsettingsOK.Text = "OK";
			this.btZoomsettingsOK.Click += new EventHandler(this.btZoomsettingsOK_Click);
			// 
			// lblZoomsettings
			// 
			this.lblZoomsettings.BackColor = SystemColors.ActiveCaption;
			this.lblZoomsettings.Dock = DockStyle.Top;
			this.lblZoomsettings.FlatStyle = FlatStyle.Flat;
			this.lblZoomsettings.ForeColor = SystemColors.ActiveCaptionText;
			this.lblZoomsettings.Location = new Point(0, 0);
			this.lblZoomsettings.Name = "lblZoomsettings";
			this.lblZoomsettings.Size = new Size(298, 16);
			this.lblZoomsettings.TabIndex = 5;
			this.lblZoomsettings.Text = "ZoomSettings";
			// 
			// lblZoomsettingsAmplitudeFrom2
			// 
			this.lblZoomsettingsAmplitudeFrom2.FlatStyle = FlatStyle.Flat;
			this.lblZoomsettingsAmplitudeFrom2.Location = new Point(8, 136);
			this.lblZoomsettingsAmplitudeFrom2.Name = "lblZoomsettingsAmplitudeFrom2";
			this.lblZoomsettingsAmplitudeFrom2.Size = new Size(48, 24);
			this.lblZoomsettingsAmplitudeFrom2.TabIndex = 7;
			this.lblZoomsettingsAmplitudeFrom2.Text = "From";
			this.lblZoomsettingsAmplitudeFrom2.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblZoomsettingsAmplitudeTo2
			// 
			this.lblZoomsettingsAmplitudeTo2.FlatStyle = FlatStyle.Flat;
			this.lblZoomsettingsAmplitudeTo2.Location = new Point(8, 160);
			this.lblZoomsettingsAmplitudeTo2.Name = "lblZoomsettingsAmplitudeTo2";
			this.lblZoomsettingsAmplitudeTo2.Size = new Size(48, 24);
			this.lblZoomsettingsAmplitudeTo2.TabIndex = 8;
			this.lblZoomsettingsAmplitudeTo2.Text = "To";
			this.lblZoomsettingsAmplitudeTo2.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// panelLoadFromDevice
			// 
			this.panelLoadFromDevice.BackColor = SystemColors.Control;
			this.panelLoadFromDevice.BorderStyle = BorderStyle.FixedSingle;
			this.panelLoadFromDevice.Controls.Add(this.cbLoadCurveSelect);
			this.panelLoadFromDevice.Controls.Add(this.gbLoadBereich);
			this.panelLoadFromDevice.Controls.Add(this.lblLoadCurveSelect);
			this.panelLoadFromDevice.Controls.Add(this.btLoadOK);
			this.panelLoadFromDevice.Controls.Add(this.lblLoadHeadline);
			this.panelLoadFromDevice.Controls.Add(this.btLoadCancel);
			this.panelLoadFromDevice.Controls.Add(this.lblLoadNoData);
			this.panelLoadFromDevice.Location = new Point(70, 65);
			this.panelLoadFromDevice.Name = "panelLoadFromDevice";
			this.panelLoadFromDevice.Size = new Size(440, 224);
			this.panelLoadFromDevice.TabIndex = 67;
			this.panelLoadFromDevice.Visible = false;
			// 
			// cbLoadCurveSelect
			// 
			this.cbLoadCurveSelect.Location = new Point(16, 48);
			this.cbLoadCurveSelect.Name = "cbLoadCurveSelect";
			this.cbLoadCurveSelect.Size = new Size(144, 21);
			this.cbLoadCurveSelect.TabIndex = 0;
			this.cbLoadCurveSelect.Text = "Kurve 1";
			this.cbLoadCurveSelect.SelectedIndexChanged += new EventHandler(this.cbLoadCurveSelect_SelectedIndexChanged);
			// 
			// gbLoadBereich
			// 
			this.gbLoadBereich.Controls.Add(this.lblLoadTimeStart);
			this.gbLoadBereich.Controls.Add(this.lblLoadDateStart);
			this.gbLoadBereich.Controls.Add(this.dtpLoadTimeStart);
			this.gbLoadBereich.Controls.Add(this.dtpLoadTimeEnd);
			this.gbLoadBereich.Controls.Add(this.dtpLoadDateStart);
			this.gbLoadBereich.Controls.Add(this.lblLoadTime2);
			this.gbLoadBereich.Controls.Add(this.lblLoadTime1);
			this.gbLoadBereich.Controls.Add(this.lblLoadDatum2);
			this.gbLoadBereich.Controls.Add(this.lblLoadEnd1);
			this.gbLoadBereich.Controls.Add(this.lblLoadDatum1);
			this.gbLoadBereich.Controls.Add(this.lblLoadStart1);
			this.gbLoadBereich.Controls.Add(this.dtpLoadDateEnd);
			this.gbLoadBereich.Controls.Add(this.lblLoadDateEnd);
			this.gbLoadBereich.Controls.Add(this.lblLoadTimeEnd);
			this.gbLoadBereich.Controls.Add(this.lblLoadVerfBereich);
			this.gbLoadBereich.Controls.Add(this.lblLoadNoData2);
			this.gbLoadBereich.Location = new Point(8, 80);
			this.gbLoadBereich.Name = "gbLoadBereich";
			this.gbLoadBereich.Size = new Size(424, 112);
			this.gbLoadBereich.TabIndex = 1;
			this.gbLoadBereich.TabStop = false;
			this.gbLoadBereich.Text = "Bereich";
			// 
			// lblLoadTimeStart
			// 
			this.lblLoadTimeStart.BackColor = SystemColors.Control;
			this.lblLoadTimeStart.Location = new Point(344, 64);
			this.lblLoadTimeStart.Name = "lblLoadTimeStart";
			this.lblLoadTimeStart.Size = new Size(72, 16);
			this.lblLoadTimeStart.TabIndex = 17;
			this.lblLoadTimeStart.Text = "10:00:00";
			this.lblLoadTimeStart.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblLoadDateStart
			// 
			this.lblLoadDateStart.BackColor = SystemColors.Control;
			this.lblLoadDateStart.Location = new Point(272, 64);
			this.lblLoadDateStart.Name = "lblLoadDateStart";
			this.lblLoadDateStart.Size = new Size(64, 16);
			this.lblLoadDateStart.TabIndex = 16;
			this.lblLoadDateStart.Text = "19.12.2008";
			this.lblLoadDateStart.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// dtpLoadTimeStart
			// 
			this.dtpLoadTimeStart.Format = DateTimePickerFormat.Time;
			this.dtpLoadTimeStart.Location = new Point(160, 64);
			this.dtpLoadTimeStart.Name = "dtpLoadTimeStart";
			this.dtpLoadTimeStart.ShowUpDown = true;
			this.dtpLoadTimeStart.Size = new Size(96, 20);
			this.dtpLoadTimeStart.TabIndex = 1;
			// 
			// dtpLoadTimeEnd
			// 
			this.dtpLoadTimeEnd.Format = DateTimePickerFormat.Time;
			this.dtpLoadTimeEnd.Location = new Point(160, 88);
			this.dtpLoadTimeEnd.Name = "dtpLoadTimeEnd";
			this.dtpLoadTimeEnd.ShowUpDown = true;
			this.dtpLoadTimeEnd.Size = new Size(96, 20);
			this.dtpLoadTimeEnd.TabIndex = 3;
			// 
			// dtpLoadDateStart
			// 
			this.dtpLoadDateStart.Format = DateTimePickerFormat.Short;
			this.dtpLoadDateStart.Location = new Point(64, 64);
			this.dtpLoadDateStart.Name = "dtpLoadDateStart";
			this.dtpLoadDateStart.Size = new Size(88, 20);
			this.dtpLoadDateStart.TabIndex = 0;
			// 
			// lblLoadTime2
			// 
			this.lblLoadTime2.BackColor = SystemColors.Control;
			this.lblLoadTime2.Location = new Point(344, 40);
			this.lblLoadTime2.Name = "lblLoadTime2";
			this.lblLoadTime2.Size = new Size(56, 16);
			this.lblLoadTime2.TabIndex = 10;
			this.lblLoadTime2.Text = "Uhrzeit";
			this.lblLoadTime2.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblLoadTime1
			// 
			this.lblLoadTime1.BackColor = SystemColors.Control;
			this.lblLoadTime1.Location = new Point(160, 40);
			this.lblLoadTime1.Name = "lblLoadTime1";
			this.lblLoadTime1.Size = new Size(96, 16);
			this.lblLoadTime1.TabIndex = 9;
			this.lblLoadTime1.Text = "Uhrzeit";
			this.lblLoadTime1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblLoadDatum2
			// 
			this.lblLoadDatum2.BackColor = SystemColors.Control;
			this.lblLoadDatum2.Location = new Point(272, 40);
			this.lblLoadDatum2.Name = "lblLoadDatum2";
			this.lblLoadDatum2.Size = new Size(64, 16);
			this.lblLoadDatum2.TabIndex = 8;
			this.lblLoadDatum2.Text = "Datum";
			this.lblLoadDatum2.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblLoadEnd1
			// 
			this.lblLoadEnd1.BackColor = SystemColors.Control;
			this.lblLoadEnd1.Location = new Point(8, 88);
			this.lblLoadEnd1.Name = "lblLoadEnd1";
			this.lblLoadEnd1.Size = new Size(48, 16);
			this.lblLoadEnd1.TabIndex = 7;
			this.lblLoadEnd1.Text = "Ende";
			this.lblLoadEnd1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblLoadDatum1
			// 
			this.lblLoadDatum1.BackColor = SystemColors.Control;
			this.lblLoadDatum1.Location = new Point(64, 40);
			this.lblLoadDatum1.Name = "lblLoadDatum1";
			this.lblLoadDatum1.Size = new Size(88, 16);
			this.lblLoadDatum1.TabIndex = 8;
			this.lblLoadDatum1.Text = "Datum";
			this.lblLoadDatum1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblLoadStart1
			// 
			this.lblLoadStart1.BackColor = SystemColors.Control;
			this.lblLoadStart1.Location = new Point(8, 64);
			this.lblLoadStart1.Name = "lblLoadStart1";
			this.lblLoadStart1.Size = new Size(48, 16);
			this.lblLoadStart1.TabIndex = 7;
			this.lblLoadStart1.Text = "Anfang";
			this.lblLoadStart1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// dtpLoadDateEnd
			// 
			this.dtpLoadDateEnd.Format = DateTimePickerFormat.Short;
			this.dtpLoadDateEnd.Location = new Point(64, 88);
			this.dtpLoadDateEnd.Name = "dtpLoadDateEnd";
			this.dtpLoadDateEnd.Size = new Size(88, 20);
			this.dtpLoadDateEnd.TabIndex = 2;
			// 
			// lblLoadDateEnd
			// 
			this.lblLoadDateEnd.BackColor = SystemColors.Control;
			this.lblLoadDateEnd.Location = new Point(272, 88);
			this.lblLoadDateEnd.Name = "lblLoadDateEnd";
			this.lblLoadDateEnd.Size = new Size(64, 16);
			this.lblLoadDateEnd.TabIndex = 16;
			this.lblLoadDateEnd.Text = "19.12.2008";
			this.lblLoadDateEnd.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblLoadTimeEnd
			// 
			this.lblLoadTimeEnd.BackColor = SystemColors.Control;
			this.lblLoadTimeEnd.Location = new Point(344, 88);
			this.lblLoadTimeEnd.Name = "lblLoadTimeEnd";
			this.lblLoadTimeEnd.Size = new Size(72, 16);
			this.lblLoadTimeEnd.TabIndex = 17;
			this.lblLoadTimeEnd.Text = "11:59:59 AM";
			this.lblLoadTimeEnd.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblLoadVerfBereich
			// 
			this.lblLoadVerfBereich.BackColor = SystemColors.Control;
			this.lblLoadVerfBereich.Location = new Point(272, 16);
			this.lblLoadVerfBereich.Name = "lblLoadVerfBereich";
			this.lblLoadVerfBereich.Size = new Size(128, 16);
			this.lblLoadVerfBereich.TabIndex = 7;
			this.lblLoadVerfBereich.Text = "Verfügbarer Bereich";
			this.lblLoadVerfBereich.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblLoadNoData2
			// 
			this.lblLoadNoData2.Location = new Point(8, 16);
			this.lblLoadNoData2.Name = "lblLoadNoData2";
			this.lblLoadNoData2.Size = new Size(256, 21);
			this.lblLoadNoData2.TabIndex = 18;
			this.lblLoadNoData2.Text = "keine Daten vorhanden";
			this.lblLoadNoData2.TextAlign = ContentAlignment.MiddleLeft;
			this.lblLoadNoData2.Visible = false;
			// 
			// lblLoadCurveSelect
			// 
			this.lblLoadCurveSelect.BackColor = SystemColors.Control;
			this.lblLoadCurveSelect.Location = new Point(16, 24);
			this.lblLoadCurveSelect.Name = "lblLoadCurveSelect";
			this.lblLoadCurveSelect.Size = new Size(144, 16);
			this.lblLoadCurveSelect.TabIndex = 6;
			this.lblLoadCurveSelect.Text = "Kurvenauswahl";
			this.lblLoadCurveSelect.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// btLoadOK
			// 
			this.btLoadOK.FlatStyle = FlatStyle.System;
			this.btLoadOK.Location = new Point(264, 200);
			this.btLoadOK.Name = "btLoadOK";
			this.btLoadOK.Size = new Size(75, 20);
			this.btLoadOK.TabIndex = 2;
			this.btLoadOK.Text = "OK";
			this.btLoadOK.Click += new EventHandler(this.btLoadOK_Click);
			// 
			// lblLoadHeadline
			// 
			this.lblLoadHeadline.BackColor = SystemColors.ActiveCaption;
			this.lblLoadHeadline.Dock = DockStyle.Top;
			this.lblLoadHeadline.ForeColor = SystemColors.ActiveCaptionText;
			this.lblLoadHeadline.Location = new Point(0, 0);
			this.lblLoadHeadline.Name = "lblLoadHeadline";
			this.lblLoadHeadline.Size = new Size(438, 16);
			this.lblLoadHeadline.TabIndex = 3;
			this.lblLoadHeadline.Text = "Aufzeichnung aus dem Gerät laden";
			// 
			// btLoadCancel
			// 
			this.btLoadCancel.FlatStyle = FlatStyle.System;
			this.btLoadCancel.Location = new Point(352, 200);
			this.btLoadCancel.Name = "btLoadCancel";
			this.btLoadCancel.Size = new Size(75, 20);
			this.btLoadCancel.TabIndex = 3;
			this.btLoadCancel.Text = "Abbruch";
			this.btLoadCancel.Click += new EventHandler(this.btLoadCancel_Click);
			// 
			// lblLoadNoData
			// 
			this.lblLoadNoData.Location = new Point(168, 48);
			this.lblLoadNoData.Name = "lblLoadNoData";
			this.lblLoadNoData.Size = new Size(256, 21);
			this.lblLoadNoData.TabIndex = 18;
			this.lblLoadNoData.Text = "keine Daten vorhanden";
			this.lblLoadNoData.TextAlign = ContentAlignment.MiddleLeft;
			this.lblLoadNoData.Visible = false;
			// 
			// panelNote
			// 
			this.panelNote.BackColor = SystemColors.Control;
			this.panelNote.BorderStyle = BorderStyle.FixedSingle;
			this.panelNote.Controls.Add(this.lblInfoDevTag);
			this.panelNote.Controls.Add(this.lblInfoDevTagVal);
			this.panelNote.Controls.Add(this.lblInfoDevName);
			this.panelNote.Controls.Add(this.lblInfoDevNameVal);
			this.panelNote.Controls.Add(this.lblInfoDevSnVal);
			this.panelNote.Controls.Add(this.lblInfoDevSn);
			this.panelNote.Controls.Add(this.btInfoOK);
			this.panelNote.Controls.Add(this.lblInfoName7);
			this.panelNote.Controls.Add(this.lblInfoValue7);
			this.panelNote.Controls.Add(this.lblInfoName6);
			this.panelNote.Controls.Add(this.lblInfoValue6);
			this.panelNote.Controls.Add(this.lblInfoValue8);
			this.panelNote.Controls.Add(this.lblInfoName8);
			this.panelNote.Controls.Add(this.lblInfoName9);
			this.panelNote.Controls.Add(this.lblInfoValue9);
			this.panelNote.Controls.Add(this.lblInfoValue10);
			this.panelNote.Controls.Add(this.lblInfoName10);
			this.panelNote.Controls.Add(this.lblInfoName2);
			this.panelNote.Controls.Add(this.lblInfoValue2);
			this.panelNote.Controls.Add(this.lblInfoName1);
			this.panelNote.Controls.Add(this.lblNote);
			this.panelNote.Controls.Add(this.lblInfoValue1);
			this.panelNote.Controls.Add(this.lblInfoValue3);
			this.panelNote.Controls.Add(this.lblInfoName3);
			this.panelNote.Controls.Add(this.lblInfoName4);
			this.panelNote.Controls.Add(this.lblInfoValue4);
			this.panelNote.Controls.Add(this.lblInfoValue5);
			this.panelNote.Controls.Add(this.lblInfoName5);
			this.panelNote.Controls.Add(this.lblRecordEnd);
			this.panelNote.Controls.Add(this.lblRecordEndVal);
			this.panelNote.Controls.Add(this.lblRecordBegin);
			this.panelNote.Controls.Add(this.lblRecordBeginVal);
			this.panelNote.Controls.Add(this.lblInfoValueAll);
			this.panelNote.Controls.Add(this.lblInfoNameAll);
			this.panelNote.Location = new Point(70, 65);
			this.panelNote.Name = "panelNote";
			this.panelNote.Size = new Size(385, 312);
			this.panelNote.TabIndex = 66;
			this.panelNote.Visible = false;
			// 
			// lblInfoDevTag
			// 
			this.lblInfoDevTag.BackColor = SystemColors.Control;
			this.lblInfoDevTag.Location = new Point(8, 56);
			this.lblInfoDevTag.Name = "lblInfoDevTag";
			this.lblInfoDevTag.Size = new Size(184, 16);
			this.lblInfoDevTag.TabIndex = 24;
			// 
			// lblInfoDevTagVal
			// 
			this.lblInfoDevTagVal.BackColor = SystemColors.Control;
			this.lblInfoDevTagVal.Location = new Point(192, 56);
			this.lblInfoDevTagVal.Name = "lblInfoDevTagVal";
			this.lblInfoDevTagVal.Size = new Size(192, 16);
			this.lblInfoDevTagVal.TabIndex = 22;
			// 
			// lblInfoDevName
			// 
			this.lblInfoDevName.BackColor = SystemColors.Control;
			this.lblInfoDevName.Location = new Point(8, 40);
			this.lblInfoDevName.Name = "lblInfoDevName";
			this.lblInfoDevName.Size = new Size(184, 16);
			this.lblInfoDevName.TabIndex = 19;
			// 
			// lblInfoDevNameVal
			// 
			this.lblInfoDevNameVal.BackColor = SystemColors.Control;
			this.lblInfoDevNameVal.Location = new Point(192, 40);
			this.lblInfoDevNameVal.Name = "lblInfoDevNameVal";
			this.lblInfoDevNameVal.Size = new Size(192, 16);
			this.lblInfoDevNameVal.TabIndex = 20;
			// 
			// lblInfoDevSnVal
			// 
			this.lblInfoDevSnVal.BackColor = SystemColors.Control;
			this.lblInfoDevSnVal.Location = new Point(192, 24);
			this.lblInfoDevSnVal.Name = "lblInfoDevSnVal";
			this.lblInfoDevSnVal.Size = new Size(192, 16);
			this.lblInfoDevSnVal.TabIndex = 21;
			// 
			// lblInfoDevSn
			// 
			this.lblInfoDevSn.BackColor = SystemColors.Control;
			this.lblInfoDevSn.Location = new Point(8, 24);
			this.lblInfoDevSn.Name = "lblInfoDevSn";
			this.lblInfoDevSn.Size = new Size(184, 16);
			this.lblInfoDevSn.TabIndex = 23;
			// 
			// btInfoOK
			// 
			this.btInfoOK.FlatStyle = FlatStyle.System;
			this.btInfoOK.Location = new Point(296, 288);
			this.btInfoOK.Name = "btInfoOK";
			this.btInfoOK.Size = new Size(75, 20);
			this.btInfoOK.TabIndex = 4;
			this.btInfoOK.Text = "OK";
			this.btInfoOK.Click += new EventHandler(this.btInfoOK_Click);
			// 
			// lblInfoName7
			// 
			this.lblInfoName7.BackColor = SystemColors.Control;
			this.lblInfoName7.Location = new Point(8, 216);
			this.lblInfoName7.Name = "lblInfoName7";
			this.lblInfoName7.Size = new Size(184, 16);
			this.lblInfoName7.TabIndex = 15;
			// 
			// lblInfoValue7
			// 
			this.lblInfoValue7.BackColor = SystemColors.Control;
			this.lblInfoValue7.Location = new Point(192, 216);
			this.lblInfoValue7.Name = "lblInfoValue7";
			this.lblInfoValue7.Size = new Size(192, 16);
			this.lblInfoValue7.TabIndex = 14;
			// 
			// lblInfoName6
			// 
			this.lblInfoName6.BackColor = SystemColors.Control;
			this.lblInfoName6.Location = new Point(8, 200);
			this.lblInfoName6.Name = "lblInfoName6";
			this.lblInfoName6.Size = new Size(184, 16);
			this.lblInfoName6.TabIndex = 9;
			// 
			// lblInfoValue6
			// 
			this.lblInfoValue6.BackColor = SystemColors.Control;
			this.lblInfoValue6.Location = new Point(192, 200);
			this.lblInfoValue6.Name = "lblInfoValue6";
			this.lblInfoValue6.Size = new Size(192, 16);
			this.lblInfoValue6.TabIndex = 10;
			// 
			// lblInfoValue8
			// 
			this.lblInfoValue8.BackColor = SystemColors.Control;
			this.lblInfoValue8.Location = new Point(192, 232);
			this.lblInfoValue8.Name = "lblInfoValue8";
			this.lblInfoValue8.Size = new Size(192, 16);
			this.lblInfoValue8.TabIndex = 13;
			// 
			// lblInfoName8
			// 
			this.lblInfoName8.BackColor = SystemColors.Control;
			this.lblInfoName8.Location = new Point(8, 232);
			this.lblInfoName8.Name = "lblInfoName8";
			this.lblInfoName8.Size = new Size(184, 16);
			this.lblInfoName8.TabIndex = 18;
			// 
			// lblInfoName9
			// 
			this.lblInfoName9.BackColor = SystemColors.Control;
			this.lblInfoName9.Location = new Point(8, 248);
			this.lblInfoName9.Name = "lblInfoName9";
			this.lblInfoName9.Size = new Size(184, 16);
			this.lblInfoName9.TabIndex = 17;
			// 
			// lblInfoValue9
			// 
			this.lblInfoValue9.BackColor = SystemColors.Control;
			this.lblInfoValue9.Location = new Point(192, 248);
			this.lblInfoValue9.Name = "lblInfoValue9";
			this.lblInfoValue9.Size = new Size(192, 16);
			this.lblInfoValue9.TabIndex = 12;
			// 
			// lblInfoValue10
			// 
			this.lblInfoValue10.BackColor = SystemColors.Control;
			this.lblInfoValue10.Location = new Point(192, 264);
			this.lblInfoValue10.Name = "lblInfoValue10";
			this.lblInfoValue10.Size = new Size(192, 16);
			this.lblInfoValue10.TabIndex = 11;
			// 
			// lblInfoName10
			// 
			this.lblInfoName10.BackColor = SystemColors.Control;
			this.lblInfoName10.Location = new Point(8, 264);
			this.lblInfoName10.Name = "lblInfoName10";
			this.lblInfoName10.Size = new Size(184, 16);
			this.lblInfoName10.TabIndex = 16;
			// 
			// lblInfoName2
			// 
			this.lblInfoName2.BackColor = SystemColors.Control;
			this.lblInfoName2.Location = new Point(8, 136);
			this.lblInfoName2.Name = "lblInfoName2";
			this.lblInfoName2.Size = new Size(184, 16);
			this.lblInfoName2.TabIndex = 8;
			// 
			// lblInfoValue2
			// 
			this.lblInfoValue2.BackColor = SystemColors.Control;
			this.lblInfoValue2.Location = new Point(192, 136);
			this.lblInfoValue2.Name = "lblInfoValue2";
			this.lblInfoValue2.Size = new Size(192, 16);
			this.lblInfoValue2.TabIndex = 7;
			// 
			// lblInfoName1
			// 
			this.lblInfoName1.BackColor = SystemColors.Control;
			this.lblInfoName1.Location = new Point(8, 120);
			this.lblInfoName1.Name = "lblInfoName1";
			this.lblInfoName1.Size = new Size(184, 16);
			this.lblInfoName1.TabIndex = 6;
			// 
			// lblNote
			// 
			this.lblNote.BackColor = SystemColors.ActiveCaption;
			this.lblNote.Dock = DockStyle.Top;
			this.lblNote.ForeColor = SystemColors.ActiveCaptionText;
			this.lblNote.Location = new Point(0, 0);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new Size(383, 16);
			this.lblNote.TabIndex = 3;
			this.lblNote.Text = "Info";
			// 
			// lblInfoValue1
			// 
			this.lblInfoValue1.BackColor = SystemColors.Control;
			this.lblInfoValue1.Location = new Point(192, 120);
			this.lblInfoValue1.Name = "lblInfoValue1";
			this.lblInfoValue1.Size = new Size(192, 16);
			this.lblInfoValue1.TabIndex = 6;
			// 
			// lblInfoValue3
			// 
			this.lblInfoValue3.BackColor = SystemColors.Control;
			this.lblInfoValue3.Location = new Point(192, 152);
			this.lblInfoValue3.Name = "lblInfoValue3";
			this.lblInfoValue3.Size = new Size(192, 16);
			this.lblInfoValue3.TabIndex = 7;
			// 
			// lblInfoName3
			// 
			this.lblInfoName3.BackColor = SystemColors.Control;
			this.lblInfoName3.Location = new Point(8, 152);
			this.lblInfoName3.Name = "lblInfoName3";
			this.lblInfoName3.Size = new Size(184, 16);
			this.lblInfoName3.TabIndex = 8;
			// 
			// lblInfoName4
			// 
			this.lblInfoName4.BackColor = SystemColors.Control;
			this.lblInfoName4.Location = new Point(8, 168);
			this.lblInfoName4.Name = "lblInfoName4";
			this.lblInfoName4.Size = new Size(184, 16);
			this.lblInfoName4.TabIndex = 8;
			// 
			// lblInfoValue4
			// 
			this.lblInfoValue4.BackColor = SystemColors.Control;
			this.lblInfoValue4.Location = new Point(192, 168);
			this.lblInfoValue4.Name = "lblInfoValue4";
			this.lblInfoValue4.Size = new Size(192, 16);
			this.lblInfoValue4.TabIndex = 7;
			// 
			// lblInfoValue5
			// 
			this.lblInfoValue5.BackColor = SystemColors.Control;
			this.lblInfoValue5.Location = new Point(192, 184);
			this.lblInfoValue5.Name = "lblInfoValue5";
			this.lblInfoValue5.Size = new Size(192, 16);
			this.lblInfoValue5.TabIndex = 7;
			// 
			// lblInfoName5
			// 
			this.lblInfoName5.BackColor = SystemColors.Control;
			this.lblInfoName5.Location = new Point(8, 184);
			this.lblInfoName5.Name = "lblInfoName5";
			this.lblInfoName5.Size = new Size(184, 16);
			this.lblInfoName5.TabIndex = 8;
			// 
			// lblRecordEnd
			// 
			this.lblRecordEnd.BackColor = SystemColors.Control;
			this.lblRecordEnd.Location = new Point(8, 88);
			this.lblRecordEnd.Name = "lblRecordEnd";
			this.lblRecordEnd.Size = new Size(184, 16);
			this.lblRecordEnd.TabIndex = 24;
			// 
			// lblRecordEndVal
			// 
			this.lblRecordEndVal.BackColor = SystemColors.Control;
			this.lblRecordEndVal.Location = new Point(192, 88);
			this.lblRecordEndVal.Name = "lblRecordEndVal";
			this.lblRecordEndVal.Size = new Size(192, 16);
			this.lblRecordEndVal.TabIndex = 22;
			// 
			// lblRecordBegin
			// 
			this.lblRecordBegin.BackColor = SystemColors.Control;
			this.lblRecordBegin.Location = new Point(8, 72);
			this.lblRecordBegin.Name = "lblRecordBegin";
			this.lblRecordBegin.Size = new Size(184, 16);
			this.lblRecordBegin.TabIndex = 19;
			// 
			// lblRecordBeginVal
			// 
			this.lblRecordBeginVal.BackColor = SystemColors.Control;
			this.lblRecordBeginVal.Location = new Point(192, 72);
			this.lblRecordBeginVal.Name = "lblRecordBeginVal";
			this.lblRecordBeginVal.Size = new Size(192, 16);
			this.lblRecordBeginVal.TabIndex = 20;
			// 
			// lblInfoValueAll
			// 
			this.lblInfoValueAll.BackColor = SystemColors.Control;
			this.lblInfoValueAll.Location = new Point(192, 24);
			this.lblInfoValueAll.Name = "lblInfoValueAll";
			this.lblInfoValueAll.Size = new Size(192, 184);
			this.lblInfoValueAll.TabIndex = 26;
			this.lblInfoValueAll.Visible = false;
			// 
			// lblInfoNameAll
			// 
			this.lblInfoNameAll.BackColor = SystemColors.Control;
			this.lblInfoNameAll.Location = new Point(8, 24);
			this.lblInfoNameAll.Name = "lblInfoNameAll";
			this.lblInfoNameAll.Size = new Size(184, 184);
			this.lblInfoNameAll.TabIndex = 25;
			this.lblInfoNameAll.Visible = false;
			// 
			// lblDatum
			// 
			this.lblDatum.BackColor = Color.White;
			this.lblDatum.Location = new Point(8, 10);
			this.lblDatum.Name = "lblDatum";
			this.lblDatum.Size = new Size(85, 25);
			this.lblDatum.TabIndex = 62;
			this.lblDatum.Text = "lblDatum";
			this.lblDatum.TextAlign = ContentAlignment.MiddleCenter;
			this.lblDatum.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// lblFile
			// 
			this.lblFile.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right;
			this.lblFile.BackColor = Color.White;
			this.lblFile.Location = new Point(5, 535);
			this.lblFile.Name = "lblFile";
			this.lblFile.Size = new Size(705, 15);
			this.lblFile.TabIndex = 63;
			this.lblFile.Text = "lblFile";
			this.lblFile.TextAlign = ContentAlignment.MiddleLeft;
			this.lblFile.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left;
			this.vScrollBar1.Cursor = Cursors.NoMoveVert;
			this.vScrollBar1.Location = new Point(5, 55);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new Size(15, 425);
			this.vScrollBar1.TabIndex = 53;
			this.vScrollBar1.MouseEnter += new EventHandler(this.scrollBars_MouseEnter);
			this.vScrollBar1.KeyUp += new KeyEventHandler(this.controlsPanelBitmap_KeyUp);
			this.vScrollBar1.KeyDown += new KeyEventHandler(this.controlsPanelBitmap_KeyDown);
			this.vScrollBar1.MouseLeave += new EventHandler(this.scrollBars_MouseLeave);
			this.vScrollBar1.Scroll += new ScrollEventHandler(this.vScrollBar1_Scroll);
			// 
			// vScrollBar2
			// 
			this.vScrollBar2.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right;
			this.vScrollBar2.Cursor = Cursors.NoMoveVert;
			this.vScrollBar2.Location = new Point(705, 55);
			this.vScrollBar2.Name = "vScrollBar2";
			this.vScrollBar2.Size = new Size(15, 425);
			this.vScrollBar2.TabIndex = 65;
			this.vScrollBar2.MouseEnter += new EventHandler(this.scrollBars_MouseEnter);
			this.vScrollBar2.KeyUp += new KeyEventHandler(this.controlsPanelBitmap_KeyUp);
			this.vScrollBar2.KeyDown += new KeyEventHandler(this.controlsPanelBitmap_KeyDown);
			this.vScrollBar2.MouseLeave += new EventHandler(this.scrollBars_MouseLeave);
			this.vScrollBar2.Scroll += new ScrollEventHandler(this.vScrollBar2_Scroll);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new MenuItem[] {
																	this.miZoomSettings,
																	this.miZoomIn,
																	this.miZoomOut,
																	this.miUnzoom,
																	this.miSeparatorZoom,
																	this.miFile,
																	this.miLoadFromDevice,
																	this.miSeparatorFile,
																	this.miCurve1,
																	this.miCurve2,
																	this.miSeparatorCurve,
																	this.miCenterCurve1,
																	this.miCenterCurve2,
																	this.miSeparatorCenter,
																	this.miPrint,
																	this.miInfo});
			// 
			// miZoomSettings
			// 
			this.miZoomSettings.Index = 0;
			this.miZoomSettings.Text = "Zoomeinstellungen";
			this.miZoomSettings.Click += new EventHandler(this.miZoomSettings_Click);
			// 
			// miZoomIn
			// 
			this.miZoomIn.Index = 1;
			this.miZoomIn.Text = "Zoom +";
			this.miZoomIn.Click += new EventHandler(this.btZoomIn_Click);
			// 
			// miZoomOut
			// 
			this.miZoomOut.Index = 2;
			this.miZoomOut.Text = "Zoom -";
			this.miZoomOut.Click += new EventHandler(this.btZoomOut_Click);
			// 
			// miUnzoom
			// 
			this.miUnzoom.Index = 3;
			this.miUnzoom.Text = "Unzoom";
			this.miUnzoom.Click += new EventHandler(this.bt100Percent_Click);
			// 
			// miSeparatorZoom
			// 
			this.miSeparatorZoom.Index = 4;
			this.miSeparatorZoom.Text = "-";
			// 
			// miFile
			// 
			this.miFile.Index = 5;
			this.miFile.MenuItems.AddRange(new MenuItem[] {
															  this.miFileNew,
															  this.miFileLoad,
															  this.miFileSave});
			this.miFile.Text = "Datei";
			// 
			// miFileNew
			// 
			this.miFileNew.Index = 0;
			this.miFileNew.Text = "Neu";
			this.miFileNew.Click += new EventHandler(this.miFileNew_Click);
			// 
			// miFileLoad
			// 
			this.miFileLoad.Index = 1;
			this.miFileLoad.Text = "Laden";
			this.miFileLoad.Click += new EventHandler(this.miFileLoad_Click);
			// 
			// miFileSave
			// 
			this.miFileSave.Index = 2;
			this.miFileSave.Text = "Speichern unter";
			this.miFileSave.Click += new EventHandler(this.miFileSave_Click);
			// 
			// miLoadFromDevice
			// 
			this.miLoadFromDevice.Enabled = false;
			this.miLoadFromDevice.Index = 6;
			this.miLoadFromDevice.Text = "Aus dem Gerät laden";
			this.miLoadFromDevice.Click += new EventHandler(this.miLoadFromDevice_Click);
			// 
			// miSeparatorFile
			// 
			this.miSeparatorFile.Index = 7;
			this.miSeparatorFile.Text = "-";
			// 
			// miCurve1
			// 
			this.miCurve1.Index = 8;
			this.miCurve1.MenuItems.AddRange(new MenuItem[] {
																this.menuItem14,
																this.menuItem15,
																this.menuItem16,
																this.menuItem17,
																this.menuItem18,
																this.menuItem1});
			this.miCurve1.Text = "1. Kurve";
			this.miCurve1.Click += new EventHandler(this.miCurve1_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.Checked = true;
			this.menuItem14.Index = 0;
			this.menuItem14.Text = "Sensorwert";
			// 
			// menuItem15
			// 
			this.menuItem15.Index = 1;
			this.menuItem15.Text = "Prozent";
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 2;
			this.menuItem16.Text = "Lin-Prozent";
			// 
			// menuItem17
			// 
			this.menuItem17.Index = 3;
			this.menuItem17.Text = "Skaliert";
			// 
			// menuItem18
			// 
			this.menuItem18.Index = 4;
			this.menuItem18.Text = "Stromausgang";
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 5;
			this.menuItem1.Text = "Relais 99";
			// 
			// miCurve2
			// 
			this.miCurve2.Index = 9;
			this.miCurve2.MenuItems.AddRange(new MenuItem[] {
																this.menuItem9,
																this.menuItem10,
																this.menuItem11,
																this.menuItem12,
																this.menuItem13,
																this.menuItem2});
			this.miCurve2.Text = "2. Kurve";
			this.miCurve2.Visible = false;
			this.miCurve2.Click += new EventHandler(this.miCurve2_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 0;
			this.menuItem9.Text = "Sensorwert";
			// 
			// menuItem10
			// 
			this.menuItem10.Checked = true;
			this.menuItem10.Index = 1;
			this.menuItem10.Text = "Prozent";
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 2;
			this.menuItem11.Text = "Lin-Prozent";
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 3;
			this.menuItem12.Text = "Skaliert";
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 4;
			this.menuItem13.Text = "Stromausgang";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 5;
			this.menuItem2.Text = "Relais 80";
			// 
			// miSeparatorCurve
			// 
			this.miSeparatorCurve.Index = 10;
			this.miSeparatorCurve.Text = "-";
			// 
			// miCenterCurve1
			// 
			this.miCenterCurve1.Index = 11;
			this.miCenterCurve1.Text = "Zentrieren 1. Kurve";
			this.miCenterCurve1.Click += new EventHandler(this.miCenterCurve1_Click);
			// 
			// miCenterCurve2
			// 
			this.miCenterCurve2.Index = 12;
			this.miCenterCurve2.Text = "Zentrieren 2. Kurve";
			this.miCenterCurve2.Visible = false;
			this.miCenterCurve2.Click += new EventHandler(this.miCenterCurve2_Click);
			// 
			// miSeparatorCenter
			// 
			this.miSeparatorCenter.Index = 13;
			this.miSeparatorCenter.Text = "-";
			// 
			// miPrint
			// 
			this.miPrint.Index = 14;
			this.miPrint.Text = "Ansicht drucken";
			this.miPrint.Click += new EventHandler(this.miPrint_Click);
			// 
			// miInfo
			// 
			this.miInfo.Index = 15;
			this.miInfo.Text = "Info";
			this.miInfo.Click += new EventHandler(this.miInfo_Click);
			// 
			// timerShowContextMenu
			// 
			this.timerShowContextMenu.Interval = 250;
			this.timerShowContextMenu.Tick += new EventHandler(this.timerShowContextMenu_Tick);
			// 
			// lblSelDate
			// 
			this.lblSelDate.BackColor = Color.Transparent;
			this.lblSelDate.Location = new Point(220, 35);
			this.lblSelDate.Name = "lblSelDate";
			this.lblSelDate.Size = new Size(95, 15);
			this.lblSelDate.TabIndex = 66;
			this.lblSelDate.Text = "Datum";
			this.lblSelDate.TextAlign = ContentAlignment.MiddleCenter;
			this.lblSelDate.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// lblSelYVal
			// 
			this.lblSelYVal.BackColor = Color.Transparent;
			this.lblSelYVal.Location = new Point(315, 35);
			this.lblSelYVal.Name = "lblSelYVal";
			this.lblSelYVal.Size = new Size(165, 15);
			this.lblSelYVal.TabIndex = 66;
			this.lblSelYVal.Text = "Wert Kurve 1";
			this.lblSelYVal.TextAlign = ContentAlignment.MiddleLeft;
			this.lblSelYVal.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// lblSelY2Val
			// 
			this.lblSelY2Val.BackColor = Color.Transparent;
			this.lblSelY2Val.Location = new Point(315, 50);
			this.lblSelY2Val.Name = "lblSelY2Val";
			this.lblSelY2Val.Size = new Size(165, 15);
			this.lblSelY2Val.TabIndex = 66;
			this.lblSelY2Val.Text = "Wert Kurve 2";
			this.lblSelY2Val.TextAlign = ContentAlignment.MiddleLeft;
			this.lblSelY2Val.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// lblSelTime
			// 
			this.lblSelTime.BackColor = Color.Transparent;
			this.lblSelTime.Location = new Point(220, 50);
			this.lblSelTime.Name = "lblSelTime";
			this.lblSelTime.Size = new Size(95, 15);
			this.lblSelTime.TabIndex = 67;
			this.lblSelTime.Text = "Uhrzeit";
			this.lblSelTime.TextAlign = ContentAlignment.MiddleCenter;
			this.lblSelTime.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// timerNoDblClick
			// 
			this.timerNoDblClick.Interval = 250;
			this.timerNoDblClick.Tick += new EventHandler(this.timerNoDblClick_Tick);
			// 
			// panelProgress
			// 
			this.panelProgress.BackColor = Color.White;
			this.panelProgress.BackgroundImage = (Image)(resources.GetObject("panelProgress.BackgroundImage"));
			this.panelProgress.Location = new Point(264, 10);
			this.panelProgress.Name = "panelProgress";
			this.panelProgress.Size = new Size(221, 21);
			this.panelProgress.TabIndex = 68;
			this.panelProgress.Paint += new PaintEventHandler(this.panelProgress_Paint);
			this.panelProgress.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// timerScrollWoData
			// 
			this.timerScrollWoData.Interval = 5000;
			this.timerScrollWoData.Tick += new EventHandler(this.timerScrollWoData_Tick);
			// 
			// labelYMst
			// 
			this.labelYMst.BackColor = Color.Transparent;
			this.labelYMst.Location = new Point(25, 35);
			this.labelYMst.Name = "labelYMst";
			this.labelYMst.Size = new Size(140, 15);
			this.labelYMst.TabIndex = 70;
			this.labelYMst.TextAlign = ContentAlignment.MiddleLeft;
			this.labelYMst.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// labelY2Mst
			// 
			this.labelY2Mst.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.labelY2Mst.BackColor = Color.Transparent;
			this.labelY2Mst.Location = new Point(560, 35);
			this.labelY2Mst.Name = "labelY2Mst";
			this.labelY2Mst.Size = new Size(140, 15);
			this.labelY2Mst.TabIndex = 71;
			this.labelY2Mst.TextAlign = ContentAlignment.MiddleRight;
			this.labelY2Mst.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// lblToolTip
			// 
			this.lblToolTip.AutoSize = true;
			this.lblToolTip.BackColor = SystemColors.Control;
			this.lblToolTip.BorderStyle = BorderStyle.FixedSingle;
			this.lblToolTip.FlatStyle = FlatStyle.Flat;
			this.lblToolTip.Location = new System.Drawing.Point(665, 5);
			this.lblToolTip.Name = "lblToolTip";
			this.lblToolTip.Size = new Size(56, 19);
			this.lblToolTip.TabIndex = 74;
			this.lblToolTip.Text = "lblToolTip";
			this.lblToolTip.TextAlign = ContentAlignment.MiddleCenter;
			this.lblToolTip.Visible = false;
			// 
			// timerToolTip
			// 
			this.timerToolTip.Tick += new EventHandler(this.timerToolTip_Tick);
			// 
			// pictureNamurStatus
			// 
			this.pictureNamurStatus.BackColor = Color.Transparent;
			this.pictureNamurStatus.Location = new Point(165, 40);
			this.pictureNamurStatus.Name = "pictureNamurStatus";
			this.pictureNamurStatus.Size = new Size(16, 16);
			this.pictureNamurStatus.TabIndex = 75;
			this.pictureNamurStatus.TabStop = false;
			this.pictureNamurStatus.Visible = false;
			this.pictureNamurStatus.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// lblNamurStatus
			// 
			this.lblNamurStatus.BackColor = Color.Transparent;
			this.lblNamurStatus.Location = new Point(181, 40);
			this.lblNamurStatus.Name = "lblNamurStatus";
			this.lblNamurStatus.Size = new Size(39, 16);
			this.lblNamurStatus.TabIndex = 76;
			this.lblNamurStatus.Text = "W 999";
			this.lblNamurStatus.TextAlign = ContentAlignment.MiddleLeft;
			this.lblNamurStatus.Visible = false;
			this.lblNamurStatus.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// buttonKeyControls
			// 
			this.buttonKeyControls.BackColor = SystemColors.Highlight;
			this.buttonKeyControls.Location = new Point(75, 75);
			this.buttonKeyControls.Name = "buttonKeyControls";
			this.buttonKeyControls.Size = new Size(35, 10);
			this.buttonKeyControls.TabIndex = 78;
			this.buttonKeyControls.Text = "button1";
			this.buttonKeyControls.KeyUp += new KeyEventHandler(this.controlsPanelBitmap_KeyUp);
			this.buttonKeyControls.KeyDown += new KeyEventHandler(this.controlsPanelBitmap_KeyDown);
			// 
			// panelBtLoad
			// 
			this.panelBtLoad.BackgroundImage = (Image)(resources.GetObject("panelBtLoad.BackgroundImage"));
			this.panelBtLoad.Controls.Add(this.btLoadFromDevice);
			this.panelBtLoad.Location = new Point(224, 10);
			this.panelBtLoad.Name = "panelBtLoad";
			this.panelBtLoad.Size = new Size(21, 21);
			this.panelBtLoad.TabIndex = 79;
			this.panelBtLoad.Visible = false;
			this.panelBtLoad.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// btLoadFromDevice
			// 
			this.btLoadFromDevice.BackColor = Color.Transparent;
			this.btLoadFromDevice.FlatStyle = FlatStyle.Flat;
			this.btLoadFromDevice.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.btLoadFromDevice.ForeColor = Color.Transparent;
			this.btLoadFromDevice.Image = (Image)(resources.GetObject("btLoadFromDevice.Image"));
			this.btLoadFromDevice.Location = new Point(1, 1);
			this.btLoadFromDevice.Name = "btLoadFromDevice";
			this.btLoadFromDevice.Size = new Size(18, 18);
			this.btLoadFromDevice.TabIndex = 80;
			this.btLoadFromDevice.Click += new EventHandler(this.miLoadFromDevice_Click);
			this.btLoadFromDevice.MouseHover += new EventHandler(this.bt_MouseHover);
			this.btLoadFromDevice.MouseMove += new MouseEventHandler(this.bt_MouseMove);
			this.btLoadFromDevice.MouseLeave += new EventHandler(this.bt_MouseLeave);
			// 
			// panelLoadFromDeviceNoData
			// 
			this.panelLoadFromDeviceNoData.BackColor = SystemColors.Control;
			this.panelLoadFromDeviceNoData.BorderStyle = BorderStyle.FixedSingle;
			this.panelLoadFromDeviceNoData.Controls.Add(this.lblLoadNoDataNoData);
			this.panelLoadFromDeviceNoData.Controls.Add(this.btLoadOKNoData);
			this.panelLoadFromDeviceNoData.Controls.Add(this.lblLoadHeadlineNoData);
			this.panelLoadFromDeviceNoData.Controls.Add(this.btLoadCancelNoData);
			this.panelLoadFromDeviceNoData.Location = new Point(70, 65);
			this.panelLoadFromDeviceNoData.Name = "panelLoadFromDeviceNoData";
			this.panelLoadFromDeviceNoData.Size = new Size(440, 72);
			this.panelLoadFromDeviceNoData.TabIndex = 68;
			this.panelLoadFromDeviceNoData.Visible = false;
			// 
			// lblLoadNoDataNoData
			// 
			this.lblLoadNoDataNoData.Location = new Point(16, 24);
			this.lblLoadNoDataNoData.Name = "lblLoadNoDataNoData";
			this.lblLoadNoDataNoData.Size = new Size(408, 21);
			this.lblLoadNoDataNoData.TabIndex = 19;
			this.lblLoadNoDataNoData.Text = "keine Daten vorhanden";
			this.lblLoadNoDataNoData.TextAlign = ContentAlignment.MiddleLeft;
			this.lblLoadNoDataNoData.Visible = false;
			// 
			// btLoadOKNoData
			// 
			this.btLoadOKNoData.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btLoadOKNoData.Enabled = false;
			this.btLoadOKNoData.FlatStyle = FlatStyle.System;
			this.btLoadOKNoData.Location = new Point(264, 48);
			this.btLoadOKNoData.Name = "btLoadOKNoData";
			this.btLoadOKNoData.Size = new Size(75, 20);
			this.btLoadOKNoData.TabIndex = 2;
			this.btLoadOKNoData.Text = "OK";
			// 
			// lblLoadHeadlineNoData
			// 
			this.lblLoadHeadlineNoData.BackColor = SystemColors.ActiveCaption;
			this.lblLoadHeadlineNoData.Dock = DockStyle.Top;
			this.lblLoadHeadlineNoData.ForeColor = SystemColors.ActiveCaptionText;
			this.lblLoadHeadlineNoData.Location = new Point(0, 0);
			this.lblLoadHeadlineNoData.Name = "lblLoadHeadlineNoData";
			this.lblLoadHeadlineNoData.Size = new Size(438, 16);
			this.lblLoadHeadlineNoData.TabIndex = 3;
			this.lblLoadHeadlineNoData.Text = "Aufzeichnung aus dem Gerät laden";
			// 
			// btLoadCancelNoData
			// 
			this.btLoadCancelNoData.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btLoadCancelNoData.FlatStyle = FlatStyle.System;
			this.btLoadCancelNoData.Location = new Point(352, 48);
			this.btLoadCancelNoData.Name = "btLoadCancelNoData";
			this.btLoadCancelNoData.Size = new Size(75, 20);
			this.btLoadCancelNoData.TabIndex = 3;
			this.btLoadCancelNoData.Text = "Abbruch";
			this.btLoadCancelNoData.Click += new EventHandler(this.btLoadCancelNoData_Click);
			// 
			// labelHideCurveVal
			// 
			this.labelHideCurveVal.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.labelHideCurveVal.BackColor = Color.Transparent;
			this.labelHideCurveVal.Location = new Point(695, 35);
			this.labelHideCurveVal.Name = "labelHideCurveVal";
			this.labelHideCurveVal.Size = new Size(40, 30);
			this.labelHideCurveVal.TabIndex = 81;
			this.labelHideCurveVal.TextAlign = ContentAlignment.MiddleRight;
			this.labelHideCurveVal.MouseDown += new MouseEventHandler(this.panels_MouseDown);
			// 
			// dynValuesStatusInfo1
			// 
			this.dynValuesStatusInfo1.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
			this.dynValuesStatusInfo1.Location = new Point(20, 507);
			this.dynValuesStatusInfo1.Name = "dynValuesStatusInfo1";
			this.dynValuesStatusInfo1.Size = new Size(680, 24);
			this.dynValuesStatusInfo1.TabIndex = 82;
			this.dynValuesStatusInfo1.ManualActualize += new EventHandler(this.dynValuesStatusInfo1_ManualActualize);
			// 
			// dockedDialogCurve1SelectAnchor
			// 
			this.dockedDialogCurve1SelectAnchor.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.dockedDialogCurve1SelectAnchor.Location = new Point(705, 65);
			this.dockedDialogCurve1SelectAnchor.Name = "dockedDialogCurve1SelectAnchor";
			this.dockedDialogCurve1SelectAnchor.Size = new Size(20, 150);
			this.dockedDialogCurve1SelectAnchor.TabIndex = 86;
			this.dockedDialogCurve1SelectAnchor.Visible = false;
			this.dockedDialogCurve1SelectAnchor.Click += new EventHandler(this.dockedDialogCurve1SelectAnchor_MouseHover);
			this.dockedDialogCurve1SelectAnchor.MouseHover += new EventHandler(this.dockedDialogCurve1SelectAnchor_MouseHover);
			// 
			// panelCurve1Select
			// 
			this.panelCurve1Select.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.panelCurve1Select.BorderStyle = BorderStyle.FixedSingle;
			this.panelCurve1Select.Location = new Point(490, 35);
			this.panelCurve1Select.Name = "panelCurve1Select";
			this.panelCurve1Select.Size = new Size(25, 50);
			this.panelCurve1Select.TabIndex = 89;
			this.panelCurve1Select.Visible = false;
			// 
			// panelCurve2Select
			// 
			this.panelCurve2Select.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.panelCurve2Select.BorderStyle = BorderStyle.FixedSingle;
			this.panelCurve2Select.Controls.Add(this.rb2HideCurve);
			this.panelCurve2Select.Location = new Point(520, 35);
			this.panelCurve2Select.Name = "panelCurve2Select";
			this.panelCurve2Select.Size = new Size(115, 50);
			this.panelCurve2Select.TabIndex = 90;
			this.panelCurve2Select.Visible = false;
			// 
			// rb2HideCurve
			// 
			this.rb2HideCurve.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.rb2HideCurve.Location = new Point(6, 20);
			this.rb2HideCurve.Name = "rb2HideCurve";
			this.rb2HideCurve.TabIndex = 0;
			this.rb2HideCurve.Text = "rb2HideCurve";
			this.rb2HideCurve.CheckedChanged += new EventHandler(this.rb2HideCurve_CheckedChanged);
			// 
			// dockedDialogCurve2SelectAnchor
			// 
			this.dockedDialogCurve2SelectAnchor.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.dockedDialogCurve2SelectAnchor.Location = new Point(705, 225);
			this.dockedDialogCurve2SelectAnchor.Name = "dockedDialogCurve2SelectAnchor";
			this.dockedDialogCurve2SelectAnchor.Size = new Size(20, 150);
			this.dockedDialogCurve2SelectAnchor.TabIndex = 91;
			this.dockedDialogCurve2SelectAnchor.Visible = false;
			this.dockedDialogCurve2SelectAnchor.Click += new EventHandler(this.dockedDialogCurve2SelectAnchor_MouseHover);
			this.dockedDialogCurve2SelectAnchor.MouseHover += new EventHandler(this.dockedDialogCurve2SelectAnchor_MouseHover);
			// 
			// panelUnZoom
			// 
			this.panelUnZoom.BackgroundImage = (Image)(resources.GetObject("panelUnZoom.BackgroundImage"));
			this.panelUnZoom.Controls.Add(this.bt100Percent2);
			this.panelUnZoom.Location = new Point(104, 10);
			this.panelUnZoom.Name = "panelUnZoom";
			this.panelUnZoom.Size = new Size(21, 21);
			this.panelUnZoom.TabIndex = 92;
			this.panelUnZoom.Visible = false;
			// 
			// bt100Percent2
			// 
			this.bt100Percent2.BackColor = Color.Transparent;
			this.bt100Percent2.FlatStyle = FlatStyle.Flat;
			this.bt100Percent2.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.bt100Percent2.ForeColor = Color.Transparent;
			this.bt100Percent2.Image = (Image)(resources.GetObject("bt100Percent2.Image"));
			this.bt100Percent2.Location = new Point(1, 1);
			this.bt100Percent2.Name = "bt100Percent2";
			this.bt100Percent2.Size = new Size(18, 18);
			this.bt100Percent2.TabIndex = 93;
			this.bt100Percent2.Click += new EventHandler(this.bt100Percent_Click);
			this.bt100Percent2.MouseHover += new EventHandler(this.bt_MouseHover);
			this.bt100Percent2.MouseMove += new MouseEventHandler(this.bt_MouseMove);
			this.bt100Percent2.MouseLeave += new EventHandler(this.bt_MouseLeave);
			// 
			// panelCenterCurves
			// 
			this.panelCenterCurves.BackgroundImage = (Image)(resources.GetObject("panelCenterCurves.BackgroundImage"));
			this.panelCenterCurves.Controls.Add(this.buttonCenterCurve2);
			this.panelCenterCurves.Controls.Add(this.buttonCenterCurve1);
			this.panelCenterCurves.Location = new Point(144, 10);
			this.panelCenterCurves.Name = "panelCenterCurves";
			this.panelCenterCurves.Size = new Size(41, 21);
			this.panelCenterCurves.TabIndex = 93;
			this.panelCenterCurves.Visible = false;
			// 
			// buttonCenterCurve2
			// 
			this.buttonCenterCurve2.BackColor = Color.Transparent;
			this.buttonCenterCurve2.FlatStyle = FlatStyle.Flat;
			this.buttonCenterCurve2.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.buttonCenterCurve2.ForeColor = Color.Transparent;
			this.buttonCenterCurve2.Image = (Image)(resources.GetObject("buttonCenterCurve2.Image"));
			this.buttonCenterCurve2.Location = new Point(21, 1);
			this.buttonCenterCurve2.Name = "buttonCenterCurve2";
			this.buttonCenterCurve2.Size = new Size(18, 18);
			this.buttonCenterCurve2.TabIndex = 95;
			this.buttonCenterCurve2.Click += new EventHandler(this.miCenterCurve2_Click);
			this.buttonCenterCurve2.MouseHover += new EventHandler(this.bt_MouseHover);
			this.buttonCenterCurve2.MouseMove += new MouseEventHandler(this.bt_MouseMove);
			this.buttonCenterCurve2.MouseLeave += new EventHandler(this.bt_MouseLeave);
			// 
			// buttonCenterCurve1
			// 
			this.buttonCenterCurve1.BackColor = Color.Transparent;
			this.buttonCenterCurve1.FlatStyle = FlatStyle.Flat;
			this.buttonCenterCurve1.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.buttonCenterCurve1.ForeColor = Color.Transparent;
			this.buttonCenterCurve1.Image = (Image)(resources.GetObject("buttonCenterCurve1.Image"));
			this.buttonCenterCurve1.Location = new Point(1, 1);
			this.buttonCenterCurve1.Name = "buttonCenterCurve1";
			this.buttonCenterCurve1.Size = new Size(18, 18);
			this.buttonCenterCurve1.TabIndex = 94;
			this.buttonCenterCurve1.Click += new EventHandler(this.miCenterCurve1_Click);
			this.buttonCenterCurve1.MouseHover += new EventHandler(this.bt_MouseHover);
			this.buttonCenterCurve1.MouseMove += new MouseEventHandler(this.bt_MouseMove);
			this.buttonCenterCurve1.MouseLeave += new EventHandler(this.bt_MouseLeave);
			// 
			// TrendView
			// 
			this.BackColor = Color.White;
			this.Controls.Add(this.panelCenterCurves);
			this.Controls.Add(this.panelUnZoom);
			this.Controls.Add(this.dockedDialogCurve2SelectAnchor);
			this.Controls.Add(this.panelCurve2Select);
			this.Controls.Add(this.panelCurve1Select);
			this.Controls.Add(this.dynValuesStatusInfo1);
			this.Controls.Add(this.dockedDialogCurve1SelectAnchor);
			this.Controls.Add(this.panelZoomsettings);
			this.Controls.Add(this.panelLoadFromDeviceNoData);
			this.Controls.Add(this.panelLoadFromDevice);
			this.Controls.Add(this.panelBtLoad);
			this.Controls.Add(this.panelNote);
			this.Controls.Add(this.lblToolTip);
			this.Controls.Add(this.lblSelTime);
			this.Controls.Add(this.lblSelDate);
			this.Controls.Add(this.labelYMst);
			this.Controls.Add(this.vScrollBar2);
			this.Controls.Add(this.hScrollBar1);
			this.Controls.Add(this.labelY);
			this.Controls.Add(this.panelRecordStop);
			this.Controls.Add(this.panelStd);
			this.Controls.Add(this.panelY2);
			this.Controls.Add(this.panelY);
			this.Controls.Add(this.panelBitmap);
			this.Controls.Add(this.vScrollBar1);
			this.Controls.Add(this.lblDatum);
			this.Controls.Add(this.lblFile);
			this.Controls.Add(this.panelX);
			this.Controls.Add(this.panelProgress);
			this.Controls.Add(this.labelY2Mst);
			this.Controls.Add(this.labelY2);
			this.Controls.Add(this.labelHideCurveVal);
			this.Controls.Add(this.lblSelYVal);
			this.Controls.Add(this.lblSelY2Val);
			this.Controls.Add(this.lblNamurStatus);
			this.Controls.Add(this.pictureNamurStatus);
			this.Controls.Add(this.buttonKeyControls);
			this.Name = "TrendView";
			this.Size = new Size(725, 550);
			this.Click += new EventHandler(this.TrendView_Click);
			this.Resize += new EventHandler(this.TrendView_Resize);
			this.Paint += new PaintEventHandler(this.TrendView_Paint);
			this.MouseEnter += new EventHandler(this.TrendView_MouseEnter);
			this.panelRecordStop.ResumeLayout(false);
			this.panelStd.ResumeLayout(false);
			this.panelZoomsettings.ResumeLayout(false);
			this.gbZoomsettingsCurve2.ResumeLayout(false);
			this.gbZoomsettingsTime.ResumeLayout(false);
			this.gbZoomsettingsCurve1.ResumeLayout(false);
			this.panelLoadFromDevice.ResumeLayout(false);
			this.gbLoadBereich.ResumeLayout(false);
			this.panelNote.ResumeLayout(false);
			this.panelBtLoad.ResumeLayout(false);
			this.panelLoadFromDeviceNoData.ResumeLayout(false);
			this.panelCurve2Select.ResumeLayout(false);
			this.panelUnZoom.ResumeLayout(false);
			this.panelCenterCurves.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
