using ZALVAREN;
using ZALVAREN.EddDtmSuite;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    partial class CurveViewP3
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurveViewP3));
			this.labelX = new System.Windows.Forms.Label();
			this.labelY = new System.Windows.Forms.Label();
			this.panelPlayStop = new System.Windows.Forms.Panel();
			this.btStop = new System.Windows.Forms.Button();
			this.btPlay = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.btLast = new System.Windows.Forms.Button();
			this.btNext = new System.Windows.Forms.Button();
			this.btPrev = new System.Windows.Forms.Button();
			this.btFirst = new System.Windows.Forms.Button();
			this.tbShotNr = new System.Windows.Forms.TextBox();
			this.panelProgress = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btZoomModus = new System.Windows.Forms.Button();
			this.btShiftModus = new System.Windows.Forms.Button();
			this.bt100Percent = new System.Windows.Forms.Button();
			this.btCurveHold = new System.Windows.Forms.Button();
			this.panelCurveSelectComp = new System.Windows.Forms.Panel();
			this.checkBoxCurveSelComp = new System.Windows.Forms.CheckBox();
			this.panelCurveOptions = new System.Windows.Forms.Panel();
			this.checkBoxCurveOpt5 = new System.Windows.Forms.CheckBox();
			this.checkBoxCurveOpt1 = new System.Windows.Forms.CheckBox();
			this.checkBoxCurveOpt2 = new System.Windows.Forms.CheckBox();
			this.checkBoxCurveOpt3 = new System.Windows.Forms.CheckBox();
			this.checkBoxCurveOpt4 = new System.Windows.Forms.CheckBox();
			this.panelInfo = new System.Windows.Forms.Panel();
			this.lblInfoDevTag = new System.Windows.Forms.Label();
			this.lblInfoDevTagVal = new System.Windows.Forms.Label();
			this.lblInfoDevName = new System.Windows.Forms.Label();
			this.lblInfoDevNameVal = new System.Windows.Forms.Label();
			this.lblInfoDevSnVal = new System.Windows.Forms.Label();
			this.lblInfoDevSn = new System.Windows.Forms.Label();
			this.btInfoOK = new System.Windows.Forms.Button();
			this.labelInfo = new System.Windows.Forms.Label();
			this.lblHerkunft = new System.Windows.Forms.Label();
			this.panelZoomsettings = new System.Windows.Forms.Panel();
			this.gbZoomsettingsAmplitude = new System.Windows.Forms.GroupBox();
			this.lblZoomsettingsAmplitudeToUnit = new System.Windows.Forms.Label();
			this.lblZoomsettingsAmplitudeFromUnit = new System.Windows.Forms.Label();
			this.lblZoomsettingsAmplitudeTo = new System.Windows.Forms.Label();
			this.lblZoomsettingsAmplitudeFrom = new System.Windows.Forms.Label();
			this.tbZoomsettingsAmplitudeFrom = new System.Windows.Forms.TextBox();
			this.tbZoomsettingsAmplitudeTo = new System.Windows.Forms.TextBox();
			this.gbZoomsettingsDistance = new System.Windows.Forms.GroupBox();
			this.lblZoomsettingsDistanceToUnit = new System.Windows.Forms.Label();
			this.lblZoomsettingsDistanceFromUnit = new System.Windows.Forms.Label();
			this.lblZoomsettingsDistanceTo = new System.Windows.Forms.Label();
			this.lblZoomsettingsDistanceFrom = new System.Windows.Forms.Label();
			this.tbZoomsettingsDistanceFrom = new System.Windows.Forms.TextBox();
			this.tbZoomsettingsDistanceTo = new System.Windows.Forms.TextBox();
			this.btZoomsettingsCancel = new System.Windows.Forms.Button();
			this.btZoomsettingsOK = new System.Windows.Forms.Button();
			this.lblZoomsettings = new System.Windows.Forms.Label();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.lblDatum = new System.Windows.Forms.Label();
			this.trackBarSelectShotNr = new System.Windows.Forms.TrackBar();
			this.timerShowContextMenu = new System.Windows.Forms.Timer(this.components);
			this.cmPanelBitmap = new System.Windows.Forms.ContextMenu();
			this.menuItemZoomSettings = new System.Windows.Forms.MenuItem();
			this.menuItemUnZoom = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.miFile = new System.Windows.Forms.MenuItem();
			this.miFileOpen = new System.Windows.Forms.MenuItem();
			this.miFileSaveAs = new System.Windows.Forms.MenuItem();
			this.miLoadFromDevice = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.miTimeScroll = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.miFilePrint = new System.Windows.Forms.MenuItem();
			this.miInfo = new System.Windows.Forms.MenuItem();
			this.miUnit = new System.Windows.Forms.MenuItem();
			this.miUnitM = new System.Windows.Forms.MenuItem();
			this.miUnitFt = new System.Windows.Forms.MenuItem();
			this.miSplitterFocus = new System.Windows.Forms.MenuItem();
			this.timerPlay = new System.Windows.Forms.Timer(this.components);
			this.timerNoDblClick = new System.Windows.Forms.Timer(this.components);
			this.hp = new System.Windows.Forms.HelpProvider();
			this.lblToolTip = new System.Windows.Forms.Label();
			this.timerToolTip = new System.Windows.Forms.Timer(this.components);
			this.buttonKeyControls = new System.Windows.Forms.Button();
			this.panelBtLoad = new System.Windows.Forms.Panel();
			this.btLoadFromDevice = new System.Windows.Forms.Button();
			this.panelCurveSelectCurve = new System.Windows.Forms.Panel();
			this.checkBoxCurveSel7 = new System.Windows.Forms.CheckBox();
			this.checkBoxCurveSel6 = new System.Windows.Forms.CheckBox();
			this.checkBoxCurveSel5 = new System.Windows.Forms.CheckBox();
			this.checkBoxCurveSel4 = new System.Windows.Forms.CheckBox();
			this.checkBoxCurveSel3 = new System.Windows.Forms.CheckBox();
			this.checkBoxCurveSel2 = new System.Windows.Forms.CheckBox();
			this.checkBoxCurveSel1 = new System.Windows.Forms.CheckBox();
			this.panelProgress2 = new System.Windows.Forms.Panel();
			this.dockedDialogCurveSelectAnchor = new ZALVAREN.EddDtmSuite.Runtime.GUI.DockedDialog();
			this.dockedDialogCurveOptionsAnchor = new ZALVAREN.EddDtmSuite.Runtime.GUI.DockedDialog();
			this.panelCurveSelectView = new System.Windows.Forms.Panel();
			this.radioButtonViewFree = new System.Windows.Forms.RadioButton();
			this.radioButtonViewError = new System.Windows.Forms.RadioButton();
			this.radioButtonViewNeg = new System.Windows.Forms.RadioButton();
			this.radioButtonViewPos = new System.Windows.Forms.RadioButton();
			this.radioButtonViewBasic = new System.Windows.Forms.RadioButton();
			this.panel3 = new System.Windows.Forms.Panel();
			this.pictureBoxSilFunctionTestResult = new System.Windows.Forms.PictureBox();
			this.panelX = new ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb();
			this.panelDist = new ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb();
			this.panelBitmap = new ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb();
			this.panelY = new ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb();
			this.labelSilFunctionTestResult = new System.Windows.Forms.Label();
			this.panelPlayStop.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panelCurveSelectComp.SuspendLayout();
			this.panelCurveOptions.SuspendLayout();
			this.panelInfo.SuspendLayout();
			this.panelZoomsettings.SuspendLayout();
			this.gbZoomsettingsAmplitude.SuspendLayout();
			this.gbZoomsettingsDistance.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSelectShotNr)).BeginInit();
			this.panelBtLoad.SuspendLayout();
			this.panelCurveSelectCurve.SuspendLayout();
			this.panelCurveSelectView.SuspendLayout();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSilFunctionTestResult)).BeginInit();
			this.SuspendLayout();
			// 
			// labelX
			// 
			this.labelX.BackColor = System.Drawing.Color.Transparent;
			this.labelX.Location = new System.Drawing.Point(690, 539);
			this.labelX.Name = "labelX";
			this.labelX.Size = new System.Drawing.Size(15, 15);
			this.labelX.TabIndex = 46;
			this.labelX.Text = "m";
			this.labelX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelY
			// 
			this.labelY.BackColor = System.Drawing.Color.Transparent;
			this.labelY.Location = new System.Drawing.Point(30, 60);
			this.labelY.Name = "labelY";
			this.labelY.Size = new System.Drawing.Size(30, 15);
			this.labelY.TabIndex = 45;
			this.labelY.Text = "dB";
			this.labelY.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// panelPlayStop
			// 
			this.panelPlayStop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelPlayStop.BackgroundImage")));
			this.panelPlayStop.Controls.Add(this.btStop);
			this.panelPlayStop.Controls.Add(this.btPlay);
			this.panelPlayStop.Location = new System.Drawing.Point(385, 5);
			this.panelPlayStop.Name = "panelPlayStop";
			this.panelPlayStop.Size = new System.Drawing.Size(41, 21);
			this.panelPlayStop.TabIndex = 37;
			this.panelPlayStop.Visible = false;
			// 
			// btStop
			// 
			this.btStop.BackColor = System.Drawing.Color.Transparent;
			this.btStop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btStop.ForeColor = System.Drawing.Color.Transparent;
			this.btStop.Image = ((System.Drawing.Image)(resources.GetObject("btStop.Image")));
			this.btStop.Location = new System.Drawing.Point(21, 1);
			this.btStop.Name = "btStop";
			this.btStop.Size = new System.Drawing.Size(18, 18);
			this.btStop.TabIndex = 13;
			this.btStop.UseVisualStyleBackColor = false;
			this.btStop.Click += new System.EventHandler(this.btStop_Click);
			this.btStop.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.btStop.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.btStop.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// btPlay
			// 
			this.btPlay.BackColor = System.Drawing.Color.Transparent;
			this.btPlay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btPlay.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btPlay.ForeColor = System.Drawing.Color.Transparent;
			this.btPlay.Image = ((System.Drawing.Image)(resources.GetObject("btPlay.Image")));
			this.btPlay.Location = new System.Drawing.Point(1, 1);
			this.btPlay.Name = "btPlay";
			this.btPlay.Size = new System.Drawing.Size(18, 18);
			this.btPlay.TabIndex = 12;
			this.btPlay.UseVisualStyleBackColor = false;
			this.btPlay.Click += new System.EventHandler(this.btPlay_Click);
			this.btPlay.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.btPlay.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.btPlay.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// panel2
			// 
			this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
			this.panel2.Controls.Add(this.btLast);
			this.panel2.Controls.Add(this.btNext);
			this.panel2.Controls.Add(this.btPrev);
			this.panel2.Controls.Add(this.btFirst);
			this.panel2.Controls.Add(this.tbShotNr);
			this.panel2.Controls.Add(this.panelProgress);
			this.panel2.Location = new System.Drawing.Point(215, 5);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(161, 21);
			this.panel2.TabIndex = 35;
			// 
			// btLast
			// 
			this.btLast.BackColor = System.Drawing.Color.Transparent;
			this.btLast.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btLast.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btLast.ForeColor = System.Drawing.Color.Transparent;
			this.btLast.Image = ((System.Drawing.Image)(resources.GetObject("btLast.Image")));
			this.btLast.Location = new System.Drawing.Point(141, 1);
			this.btLast.Name = "btLast";
			this.btLast.Size = new System.Drawing.Size(18, 18);
			this.btLast.TabIndex = 6;
			this.btLast.UseVisualStyleBackColor = false;
			this.btLast.Click += new System.EventHandler(this.btLast_Click);
			this.btLast.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.btLast.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.btLast.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// btNext
			// 
			this.btNext.BackColor = System.Drawing.Color.Transparent;
			this.btNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btNext.ForeColor = System.Drawing.Color.Transparent;
			this.btNext.Image = ((System.Drawing.Image)(resources.GetObject("btNext.Image")));
			this.btNext.Location = new System.Drawing.Point(121, 1);
			this.btNext.Name = "btNext";
			this.btNext.Size = new System.Drawing.Size(18, 18);
			this.btNext.TabIndex = 6;
			this.btNext.UseVisualStyleBackColor = false;
			this.btNext.Click += new System.EventHandler(this.btNext_Click);
			this.btNext.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.btNext.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.btNext.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// btPrev
			// 
			this.btPrev.BackColor = System.Drawing.Color.Transparent;
			this.btPrev.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btPrev.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btPrev.ForeColor = System.Drawing.Color.Transparent;
			this.btPrev.Image = ((System.Drawing.Image)(resources.GetObject("btPrev.Image")));
			this.btPrev.Location = new System.Drawing.Point(21, 1);
			this.btPrev.Name = "btPrev";
			this.btPrev.Size = new System.Drawing.Size(18, 18);
			this.btPrev.TabIndex = 6;
			this.btPrev.UseVisualStyleBackColor = false;
			this.btPrev.Click += new System.EventHandler(this.btPrev_Click);
			this.btPrev.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.btPrev.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.btPrev.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// btFirst
			// 
			this.btFirst.BackColor = System.Drawing.Color.Transparent;
			this.btFirst.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btFirst.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btFirst.ForeColor = System.Drawing.Color.Transparent;
			this.btFirst.Image = ((System.Drawing.Image)(resources.GetObject("btFirst.Image")));
			this.btFirst.Location = new System.Drawing.Point(1, 1);
			this.btFirst.Name = "btFirst";
			this.btFirst.Size = new System.Drawing.Size(18, 18);
			this.btFirst.TabIndex = 7;
			this.btFirst.UseVisualStyleBackColor = false;
			this.btFirst.Click += new System.EventHandler(this.btFirst_Click);
			this.btFirst.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.btFirst.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.btFirst.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// tbShotNr
			// 
			this.tbShotNr.AcceptsReturn = true;
			this.tbShotNr.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.tbShotNr.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbShotNr.HideSelection = false;
			this.tbShotNr.Location = new System.Drawing.Point(44, 4);
			this.tbShotNr.Name = "tbShotNr";
			this.tbShotNr.Size = new System.Drawing.Size(75, 13);
			this.tbShotNr.TabIndex = 27;
			this.tbShotNr.Text = "tbShotNr";
			this.tbShotNr.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.tbShotNr.DoubleClick += new System.EventHandler(this.tbShotNr_DoubleClick);
			this.tbShotNr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbShotNr_KeyPress);
			this.tbShotNr.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.tbShotNr.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.tbShotNr.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// panelProgress
			// 
			this.panelProgress.BackColor = System.Drawing.Color.Transparent;
			this.panelProgress.Location = new System.Drawing.Point(41, 1);
			this.panelProgress.Name = "panelProgress";
			this.panelProgress.Size = new System.Drawing.Size(79, 19);
			this.panelProgress.TabIndex = 52;
			this.panelProgress.Visible = false;
			this.panelProgress.Paint += new System.Windows.Forms.PaintEventHandler(this.panelProgress_Paint);
			this.panelProgress.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.panelProgress.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.panelProgress.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.Add(this.btZoomModus);
			this.panel1.Controls.Add(this.btShiftModus);
			this.panel1.Location = new System.Drawing.Point(95, 5);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(81, 21);
			this.panel1.TabIndex = 34;
			this.panel1.Visible = false;
			// 
			// btZoomModus
			// 
			this.btZoomModus.BackColor = System.Drawing.Color.Transparent;
			this.btZoomModus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btZoomModus.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btZoomModus.ForeColor = System.Drawing.Color.Transparent;
			this.btZoomModus.Image = ((System.Drawing.Image)(resources.GetObject("btZoomModus.Image")));
			this.btZoomModus.Location = new System.Drawing.Point(42, 1);
			this.btZoomModus.Name = "btZoomModus";
			this.btZoomModus.Size = new System.Drawing.Size(18, 18);
			this.btZoomModus.TabIndex = 4;
			this.btZoomModus.UseVisualStyleBackColor = false;
			this.btZoomModus.Click += new System.EventHandler(this.btZoomModus_Click);
			this.btZoomModus.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.btZoomModus.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.btZoomModus.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// btShiftModus
			// 
			this.btShiftModus.BackColor = System.Drawing.Color.Transparent;
			this.btShiftModus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btShiftModus.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btShiftModus.ForeColor = System.Drawing.Color.Transparent;
			this.btShiftModus.Image = ((System.Drawing.Image)(resources.GetObject("btShiftModus.Image")));
			this.btShiftModus.Location = new System.Drawing.Point(60, 1);
			this.btShiftModus.Name = "btShiftModus";
			this.btShiftModus.Size = new System.Drawing.Size(18, 18);
			this.btShiftModus.TabIndex = 14;
			this.btShiftModus.UseVisualStyleBackColor = false;
			this.btShiftModus.Click += new System.EventHandler(this.btShiftModus_Click);
			this.btShiftModus.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.btShiftModus.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.btShiftModus.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// bt100Percent
			// 
			this.bt100Percent.BackColor = System.Drawing.Color.Transparent;
			this.bt100Percent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.bt100Percent.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.bt100Percent.ForeColor = System.Drawing.Color.Transparent;
			this.bt100Percent.Image = ((System.Drawing.Image)(resources.GetObject("bt100Percent.Image")));
			this.bt100Percent.Location = new System.Drawing.Point(21, 1);
			this.bt100Percent.Name = "bt100Percent";
			this.bt100Percent.Size = new System.Drawing.Size(18, 18);
			this.bt100Percent.TabIndex = 3;
			this.bt100Percent.UseVisualStyleBackColor = false;
			this.bt100Percent.Click += new System.EventHandler(this.bt100Percent_Click);
			this.bt100Percent.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.bt100Percent.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.bt100Percent.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// btCurveHold
			// 
			this.btCurveHold.BackColor = System.Drawing.Color.Transparent;
			this.btCurveHold.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btCurveHold.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btCurveHold.ForeColor = System.Drawing.Color.Transparent;
			this.btCurveHold.Image = ((System.Drawing.Image)(resources.GetObject("btCurveHold.Image")));
			this.btCurveHold.Location = new System.Drawing.Point(1, 1);
			this.btCurveHold.Name = "btCurveHold";
			this.btCurveHold.Size = new System.Drawing.Size(18, 18);
			this.btCurveHold.TabIndex = 15;
			this.btCurveHold.UseVisualStyleBackColor = false;
			this.btCurveHold.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.btCurveHold.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.btCurveHold.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// panelCurveSelectComp
			// 
			this.panelCurveSelectComp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.panelCurveSelectComp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCurveSelectComp.Controls.Add(this.checkBoxCurveSelComp);
			this.panelCurveSelectComp.Location = new System.Drawing.Point(410, 480);
			this.panelCurveSelectComp.Name = "panelCurveSelectComp";
			this.panelCurveSelectComp.Size = new System.Drawing.Size(260, 32);
			this.panelCurveSelectComp.TabIndex = 86;
			this.panelCurveSelectComp.Visible = false;
			// 
			// checkBoxCurveSelComp
			// 
			this.checkBoxCurveSelComp.ForeColor = System.Drawing.Color.LightCoral;
			this.checkBoxCurveSelComp.Location = new System.Drawing.Point(8, 4);
			this.checkBoxCurveSelComp.Name = "checkBoxCurveSelComp";
			this.checkBoxCurveSelComp.Size = new System.Drawing.Size(1000, 24);
			this.checkBoxCurveSelComp.TabIndex = 5;
			this.checkBoxCurveSelComp.Tag = "bEchoCurveComparisonActive";
			this.checkBoxCurveSelComp.Text = "Echokurve der Inbetriebnahme";
			this.checkBoxCurveSelComp.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// panelCurveOptions
			// 
			this.panelCurveOptions.BackColor = System.Drawing.Color.White;
			this.panelCurveOptions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCurveOptions.Controls.Add(this.checkBoxCurveOpt5);
			this.panelCurveOptions.Controls.Add(this.checkBoxCurveOpt1);
			this.panelCurveOptions.Controls.Add(this.checkBoxCurveOpt2);
			this.panelCurveOptions.Controls.Add(this.checkBoxCurveOpt3);
			this.panelCurveOptions.Controls.Add(this.checkBoxCurveOpt4);
			this.panelCurveOptions.Location = new System.Drawing.Point(130, 315);
			this.panelCurveOptions.Name = "panelCurveOptions";
			this.panelCurveOptions.Size = new System.Drawing.Size(260, 155);
			this.panelCurveOptions.TabIndex = 83;
			this.panelCurveOptions.Visible = false;
			// 
			// checkBoxCurveOpt5
			// 
			this.checkBoxCurveOpt5.Location = new System.Drawing.Point(8, 100);
			this.checkBoxCurveOpt5.Name = "checkBoxCurveOpt5";
			this.checkBoxCurveOpt5.Size = new System.Drawing.Size(248, 24);
			this.checkBoxCurveOpt5.TabIndex = 0;
			this.checkBoxCurveOpt5.Tag = "bFocusAreaActive";
			this.checkBoxCurveOpt5.Text = "Fokussierbereich";
			this.checkBoxCurveOpt5.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// checkBoxCurveOpt1
			// 
			this.checkBoxCurveOpt1.Location = new System.Drawing.Point(8, 4);
			this.checkBoxCurveOpt1.Name = "checkBoxCurveOpt1";
			this.checkBoxCurveOpt1.Size = new System.Drawing.Size(248, 24);
			this.checkBoxCurveOpt1.TabIndex = 0;
			this.checkBoxCurveOpt1.Tag = "bOptionsHighres";
			this.checkBoxCurveOpt1.Text = "Hochauflösend";
			this.checkBoxCurveOpt1.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// checkBoxCurveOpt2
			// 
			this.checkBoxCurveOpt2.Location = new System.Drawing.Point(8, 28);
			this.checkBoxCurveOpt2.Name = "checkBoxCurveOpt2";
			this.checkBoxCurveOpt2.Size = new System.Drawing.Size(248, 25);
			this.checkBoxCurveOpt2.TabIndex = 0;
			this.checkBoxCurveOpt2.Tag = "EchoDataTable";
			this.checkBoxCurveOpt2.Text = "Echotabelle";
			this.checkBoxCurveOpt2.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// checkBoxCurveOpt3
			// 
			this.checkBoxCurveOpt3.Location = new System.Drawing.Point(8, 52);
			this.checkBoxCurveOpt3.Name = "checkBoxCurveOpt3";
			this.checkBoxCurveOpt3.Size = new System.Drawing.Size(248, 24);
			this.checkBoxCurveOpt3.TabIndex = 0;
			this.checkBoxCurveOpt3.Tag = "bOptionsExtended";
			this.checkBoxCurveOpt3.Text = "Erweiterter Darstellungsbereich";
			this.checkBoxCurveOpt3.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// checkBoxCurveOpt4
			// 
			this.checkBoxCurveOpt4.Location = new System.Drawing.Point(8, 76);
			this.checkBoxCurveOpt4.Name = "checkBoxCurveOpt4";
			this.checkBoxCurveOpt4.Size = new System.Drawing.Size(248, 24);
			this.checkBoxCurveOpt4.TabIndex = 0;
			this.checkBoxCurveOpt4.Tag = "bOptionsLegende";
			this.checkBoxCurveOpt4.Text = "Legende";
			this.checkBoxCurveOpt4.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// panelInfo
			// 
			this.panelInfo.BackColor = System.Drawing.SystemColors.Control;
			this.panelInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelInfo.Controls.Add(this.lblInfoDevTag);
			this.panelInfo.Controls.Add(this.lblInfoDevTagVal);
			this.panelInfo.Controls.Add(this.lblInfoDevName);
			this.panelInfo.Controls.Add(this.lblInfoDevNameVal);
			this.panelInfo.Controls.Add(this.lblInfoDevSnVal);
			this.panelInfo.Controls.Add(this.lblInfoDevSn);
			this.panelInfo.Controls.Add(this.btInfoOK);
			this.panelInfo.Controls.Add(this.labelInfo);
			this.panelInfo.Controls.Add(this.lblHerkunft);
			this.panelInfo.Location = new System.Drawing.Point(70, 90);
			this.panelInfo.Name = "panelInfo";
			this.panelInfo.Size = new System.Drawing.Size(336, 110);
			this.panelInfo.TabIndex = 67;
			this.panelInfo.Visible = false;
			// 
			// lblInfoDevTag
			// 
			this.lblInfoDevTag.BackColor = System.Drawing.SystemColors.Control;
			this.lblInfoDevTag.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblInfoDevTag.Location = new System.Drawing.Point(8, 56);
			this.lblInfoDevTag.Name = "lblInfoDevTag";
			this.lblInfoDevTag.Size = new System.Drawing.Size(184, 16);
			this.lblInfoDevTag.TabIndex = 24;
			// 
			// lblInfoDevTagVal
			// 
			this.lblInfoDevTagVal.BackColor = System.Drawing.SystemColors.Control;
			this.lblInfoDevTagVal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblInfoDevTagVal.Location = new System.Drawing.Point(192, 56);
			this.lblInfoDevTagVal.Name = "lblInfoDevTagVal";
			this.lblInfoDevTagVal.Size = new System.Drawing.Size(144, 16);
			this.lblInfoDevTagVal.TabIndex = 22;
			// 
			// lblInfoDevName
			// 
			this.lblInfoDevName.BackColor = System.Drawing.SystemColors.Control;
			this.lblInfoDevName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblInfoDevName.Location = new System.Drawing.Point(8, 40);
			this.lblInfoDevName.Name = "lblInfoDevName";
			this.lblInfoDevName.Size = new System.Drawing.Size(184, 16);
			this.lblInfoDevName.TabIndex = 19;
			// 
			// lblInfoDevNameVal
			// 
			this.lblInfoDevNameVal.BackColor = System.Drawing.SystemColors.Control;
			this.lblInfoDevNameVal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblInfoDevNameVal.Location = new System.Drawing.Point(192, 40);
			this.lblInfoDevNameVal.Name = "lblInfoDevNameVal";
			this.lblInfoDevNameVal.Size = new System.Drawing.Size(144, 16);
			this.lblInfoDevNameVal.TabIndex = 20;
			// 
			// lblInfoDevSnVal
			// 
			this.lblInfoDevSnVal.BackColor = System.Drawing.SystemColors.Control;
			this.lblInfoDevSnVal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblInfoDevSnVal.Location = new System.Drawing.Point(192, 24);
			this.lblInfoDevSnVal.Name = "lblInfoDevSnVal";
			this.lblInfoDevSnVal.Size = new System.Drawing.Size(144, 16);
			this.lblInfoDevSnVal.TabIndex = 21;
			// 
			// lblInfoDevSn
			// 
			this.lblInfoDevSn.BackColor = System.Drawing.SystemColors.Control;
			this.lblInfoDevSn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblInfoDevSn.Location = new System.Drawing.Point(8, 24);
			this.lblInfoDevSn.Name = "lblInfoDevSn";
			this.lblInfoDevSn.Size = new System.Drawing.Size(184, 16);
			this.lblInfoDevSn.TabIndex = 23;
			// 
			// btInfoOK
			// 
			this.btInfoOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btInfoOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btInfoOK.Location = new System.Drawing.Point(248, 80);
			this.btInfoOK.Name = "btInfoOK";
			this.btInfoOK.Size = new System.Drawing.Size(75, 20);
			this.btInfoOK.TabIndex = 4;
			this.btInfoOK.Text = "OK";
			this.btInfoOK.Click += new System.EventHandler(this.btInfoOK_Click);
			// 
			// labelInfo
			// 
			this.labelInfo.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.labelInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.labelInfo.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelInfo.Location = new System.Drawing.Point(0, 0);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(334, 16);
			this.labelInfo.TabIndex = 3;
			this.labelInfo.Text = "Info";
			// 
			// lblHerkunft
			// 
			this.lblHerkunft.BackColor = System.Drawing.SystemColors.Control;
			this.lblHerkunft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblHerkunft.Location = new System.Drawing.Point(8, 72);
			this.lblHerkunft.Name = "lblHerkunft";
			this.lblHerkunft.Size = new System.Drawing.Size(328, 16);
			this.lblHerkunft.TabIndex = 25;
			this.lblHerkunft.Visible = false;
			// 
			// panelZoomsettings
			// 
			this.panelZoomsettings.BackColor = System.Drawing.SystemColors.Control;
			this.panelZoomsettings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelZoomsettings.Controls.Add(this.gbZoomsettingsAmplitude);
			this.panelZoomsettings.Controls.Add(this.gbZoomsettingsDistance);
			this.panelZoomsettings.Controls.Add(this.btZoomsettingsCancel);
			this.panelZoomsettings.Controls.Add(this.btZoomsettingsOK);
			this.panelZoomsettings.Controls.Add(this.lblZoomsettings);
			this.panelZoomsettings.Location = new System.Drawing.Point(70, 90);
			this.panelZoomsettings.Name = "panelZoomsettings";
			this.panelZoomsettings.Size = new System.Drawing.Size(312, 128);
			this.panelZoomsettings.TabIndex = 68;
			this.panelZoomsettings.Visible = false;
			// 
			// gbZoomsettingsAmplitude
			// 
			this.gbZoomsettingsAmplitude.Controls.Add(this.lblZoomsettingsAmplitudeToUnit);
			this.gbZoomsettingsAmplitude.Controls.Add(this.lblZoomsettingsAmplitudeFromUnit);
			this.gbZoomsettingsAmplitude.Controls.Add(this.lblZoomsettingsAmplitudeTo);
			this.gbZoomsettingsAmplitude.Controls.Add(this.lblZoomsettingsAmplitudeFrom);
			this.gbZoomsettingsAmplitude.Controls.Add(this.tbZoomsettingsAmplitudeFrom);
			this.gbZoomsettingsAmplitude.Controls.Add(this.tbZoomsettingsAmplitudeTo);
			this.gbZoomsettingsAmplitude.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gbZoomsettingsAmplitude.Location = new System.Drawing.Point(8, 24);
			this.gbZoomsettingsAmplitude.Name = "gbZoomsettingsAmplitude";
			this.gbZoomsettingsAmplitude.Size = new System.Drawing.Size(144, 72);
			this.gbZoomsettingsAmplitude.TabIndex = 0;
			this.gbZoomsettingsAmplitude.TabStop = false;
			this.gbZoomsettingsAmplitude.Text = "Amplitude";
			// 
			// lblZoomsettingsAmplitudeToUnit
			// 
			this.lblZoomsettingsAmplitudeToUnit.BackColor = System.Drawing.SystemColors.Control;
			this.lblZoomsettingsAmplitudeToUnit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblZoomsettingsAmplitudeToUnit.Location = new System.Drawing.Point(112, 38);
			this.lblZoomsettingsAmplitudeToUnit.Name = "lblZoomsettingsAmplitudeToUnit";
			this.lblZoomsettingsAmplitudeToUnit.Size = new System.Drawing.Size(24, 24);
			this.lblZoomsettingsAmplitudeToUnit.TabIndex = 6;
			this.lblZoomsettingsAmplitudeToUnit.Text = "V";
			this.lblZoomsettingsAmplitudeToUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblZoomsettingsAmplitudeFromUnit
			// 
			this.lblZoomsettingsAmplitudeFromUnit.BackColor = System.Drawing.SystemColors.Control;
			this.lblZoomsettingsAmplitudeFromUnit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblZoomsettingsAmplitudeFromUnit.Location = new System.Drawing.Point(112, 14);
			this.lblZoomsettingsAmplitudeFromUnit.Name = "lblZoomsettingsAmplitudeFromUnit";
			this.lblZoomsettingsAmplitudeFromUnit.Size = new System.Drawing.Size(24, 24);
			this.lblZoomsettingsAmplitudeFromUnit.TabIndex = 5;
			this.lblZoomsettingsAmplitudeFromUnit.Text = "V";
			this.lblZoomsettingsAmplitudeFromUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblZoomsettingsAmplitudeTo
			// 
			this.lblZoomsettingsAmplitudeTo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblZoomsettingsAmplitudeTo.Location = new System.Drawing.Point(8, 38);
			this.lblZoomsettingsAmplitudeTo.Name = "lblZoomsettingsAmplitudeTo";
			this.lblZoomsettingsAmplitudeTo.Size = new System.Drawing.Size(48, 24);
			this.lblZoomsettingsAmplitudeTo.TabIndex = 4;
			this.lblZoomsettingsAmplitudeTo.Text = "To";
			this.lblZoomsettingsAmplitudeTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblZoomsettingsAmplitudeFrom
			// 
			this.lblZoomsettingsAmplitudeFrom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblZoomsettingsAmplitudeFrom.Location = new System.Drawing.Point(8, 14);
			this.lblZoomsettingsAmplitudeFrom.Name = "lblZoomsettingsAmplitudeFrom";
			this.lblZoomsettingsAmplitudeFrom.Size = new System.Drawing.Size(48, 24);
			this.lblZoomsettingsAmplitudeFrom.TabIndex = 3;
			this.lblZoomsettingsAmplitudeFrom.Text = "From";
			this.lblZoomsettingsAmplitudeFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbZoomsettingsAmplitudeFrom
			// 
			this.tbZoomsettingsAmplitudeFrom.Location = new System.Drawing.Point(56, 16);
			this.tbZoomsettingsAmplitudeFrom.Name = "tbZoomsettingsAmplitudeFrom";
			this.tbZoomsettingsAmplitudeFrom.Size = new System.Drawing.Size(56, 20);
			this.tbZoomsettingsAmplitudeFrom.TabIndex = 0;
			this.tbZoomsettingsAmplitudeFrom.Text = "From";
			// 
			// tbZoomsettingsAmplitudeTo
			// 
			this.tbZoomsettingsAmplitudeTo.Location = new System.Drawing.Point(56, 40);
			this.tbZoomsettingsAmplitudeTo.Name = "tbZoomsettingsAmplitudeTo";
			this.tbZoomsettingsAmplitudeTo.Size = new System.Drawing.Size(56, 20);
			this.tbZoomsettingsAmplitudeTo.TabIndex = 1;
			this.tbZoomsettingsAmplitudeTo.Text = "To";
			// 
			// gbZoomsettingsDistance
			// 
			this.gbZoomsettingsDistance.Controls.Add(this.lblZoomsettingsDistanceToUnit);
			this.gbZoomsettingsDistance.Controls.Add(this.lblZoomsettingsDistanceFromUnit);
			this.gbZoomsettingsDistance.Controls.Add(this.lblZoomsettingsDistanceTo);
			this.gbZoomsettingsDistance.Controls.Add(this.lblZoomsettingsDistanceFrom);
			this.gbZoomsettingsDistance.Controls.Add(this.tbZoomsettingsDistanceFrom);
			this.gbZoomsettingsDistance.Controls.Add(this.tbZoomsettingsDistanceTo);
			this.gbZoomsettingsDistance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gbZoomsettingsDistance.Location = new System.Drawing.Point(160, 24);
			this.gbZoomsettingsDistance.Name = "gbZoomsettingsDistance";
			this.gbZoomsettingsDistance.Size = new System.Drawing.Size(144, 72);
			this.gbZoomsettingsDistance.TabIndex = 1;
			this.gbZoomsettingsDistance.TabStop = false;
			this.gbZoomsettingsDistance.Text = "Distance";
			// 
			// lblZoomsettingsDistanceToUnit
			// 
			this.lblZoomsettingsDistanceToUnit.BackColor = System.Drawing.SystemColors.Control;
			this.lblZoomsettingsDistanceToUnit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblZoomsettingsDistanceToUnit.Location = new System.Drawing.Point(112, 38);
			this.lblZoomsettingsDistanceToUnit.Name = "lblZoomsettingsDistanceToUnit";
			this.lblZoomsettingsDistanceToUnit.Size = new System.Drawing.Size(24, 24);
			this.lblZoomsettingsDistanceToUnit.TabIndex = 6;
			this.lblZoomsettingsDistanceToUnit.Text = "m";
			this.lblZoomsettingsDistanceToUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblZoomsettingsDistanceFromUnit
			// 
			this.lblZoomsettingsDistanceFromUnit.BackColor = System.Drawing.SystemColors.Control;
			this.lblZoomsettingsDistanceFromUnit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblZoomsettingsDistanceFromUnit.Location = new System.Drawing.Point(112, 14);
			this.lblZoomsettingsDistanceFromUnit.Name = "lblZoomsettingsDistanceFromUnit";
			this.lblZoomsettingsDistanceFromUnit.Size = new System.Drawing.Size(24, 24);
			this.lblZoomsettingsDistanceFromUnit.TabIndex = 5;
			this.lblZoomsettingsDistanceFromUnit.Text = "m";
			this.lblZoomsettingsDistanceFromUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblZoomsettingsDistanceTo
			// 
			this.lblZoomsettingsDistanceTo.BackColor = System.Drawing.SystemColors.Control;
			this.lblZoomsettingsDistanceTo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblZoomsettingsDistanceTo.Location = new System.Drawing.Point(8, 38);
			this.lblZoomsettingsDistanceTo.Name = "lblZoomsettingsDistanceTo";
			this.lblZoomsettingsDistanceTo.Size = new System.Drawing.Size(48, 24);
			this.lblZoomsettingsDistanceTo.TabIndex = 2;
			this.lblZoomsettingsDistanceTo.Text = "To";
			this.lblZoomsettingsDistanceTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblZoomsettingsDistanceFrom
			// 
			this.lblZoomsettingsDistanceFrom.BackColor = System.Drawing.SystemColors.Control;
			this.lblZoomsettingsDistanceFrom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblZoomsettingsDistanceFrom.Location = new System.Drawing.Point(8, 14);
			this.lblZoomsettingsDistanceFrom.Name = "lblZoomsettingsDistanceFrom";
			this.lblZoomsettingsDistanceFrom.Size = new System.Drawing.Size(48, 24);
			this.lblZoomsettingsDistanceFrom.TabIndex = 1;
			this.lblZoomsettingsDistanceFrom.Text = "From";
			this.lblZoomsettingsDistanceFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbZoomsettingsDistanceFrom
			// 
			this.tbZoomsettingsDistanceFrom.Location = new System.Drawing.Point(56, 16);
			this.tbZoomsettingsDistanceFrom.Name = "tbZoomsettingsDistanceFrom";
			this.tbZoomsettingsDistanceFrom.Size = new System.Drawing.Size(56, 20);
			this.tbZoomsettingsDistanceFrom.TabIndex = 0;
			this.tbZoomsettingsDistanceFrom.Text = "From";
			// 
			// tbZoomsettingsDistanceTo
			// 
			this.tbZoomsettingsDistanceTo.Location = new System.Drawing.Point(56, 40);
			this.tbZoomsettingsDistanceTo.Name = "tbZoomsettingsDistanceTo";
			this.tbZoomsettingsDistanceTo.Size = new System.Drawing.Size(56, 20);
			this.tbZoomsettingsDistanceTo.TabIndex = 1;
			this.tbZoomsettingsDistanceTo.Text = "To";
			// 
			// btZoomsettingsCancel
			// 
			this.btZoomsettingsCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btZoomsettingsCancel.Location = new System.Drawing.Point(232, 104);
			this.btZoomsettingsCancel.Name = "btZoomsettingsCancel";
			this.btZoomsettingsCancel.Size = new System.Drawing.Size(75, 20);
			this.btZoomsettingsCancel.TabIndex = 3;
			this.btZoomsettingsCancel.Text = "Abbruch";
			this.btZoomsettingsCancel.Click += new System.EventHandler(this.btZoomsettingsCancel_Click);
			// 
			// btZoomsettingsOK
			// 
			this.btZoomsettingsOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btZoomsettingsOK.Location = new System.Drawing.Point(144, 104);
			this.btZoomsettingsOK.Name = "btZoomsettingsOK";
			this.btZoomsettingsOK.Size = new System.Drawing.Size(75, 20);
			this.btZoomsettingsOK.TabIndex = 2;
			this.btZoomsettingsOK.Text = "OK";
			this.btZoomsettingsOK.Click += new System.EventHandler(this.btZoomsettingsOK_Click);
			// 
			// lblZoomsettings
			// 
			this.lblZoomsettings.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.lblZoomsettings.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblZoomsettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblZoomsettings.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblZoomsettings.Location = new System.Drawing.Point(0, 0);
			this.lblZoomsettings.Name = "lblZoomsettings";
			this.lblZoomsettings.Size = new System.Drawing.Size(310, 16);
			this.lblZoomsettings.TabIndex = 5;
			this.lblZoomsettings.Text = "ZoomSettings";
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Cursor = System.Windows.Forms.Cursors.NoMoveVert;
			this.vScrollBar1.Location = new System.Drawing.Point(10, 75);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(15, 455);
			this.vScrollBar1.TabIndex = 28;
			this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
			this.vScrollBar1.VisibleChanged += new System.EventHandler(this.scrollBars_VisibleChanged);
			this.vScrollBar1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.controlsPanelBitmap_KeyDown);
			this.vScrollBar1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.controlsPanelBitmap_KeyUp);
			this.vScrollBar1.MouseEnter += new System.EventHandler(this.scrollBars_MouseEnter);
			this.vScrollBar1.MouseLeave += new System.EventHandler(this.scrollBars_MouseLeave);
			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Cursor = System.Windows.Forms.Cursors.NoMoveHoriz;
			this.hScrollBar1.Location = new System.Drawing.Point(55, 555);
			this.hScrollBar1.Maximum = 50;
			this.hScrollBar1.Minimum = 1;
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Size = new System.Drawing.Size(640, 15);
			this.hScrollBar1.SmallChange = 0;
			this.hScrollBar1.TabIndex = 29;
			this.hScrollBar1.Value = 41;
			this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);
			this.hScrollBar1.VisibleChanged += new System.EventHandler(this.scrollBars_VisibleChanged);
			this.hScrollBar1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.controlsPanelBitmap_KeyDown);
			this.hScrollBar1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.controlsPanelBitmap_KeyUp);
			this.hScrollBar1.MouseEnter += new System.EventHandler(this.scrollBars_MouseEnter);
			this.hScrollBar1.MouseLeave += new System.EventHandler(this.scrollBars_MouseLeave);
			// 
			// lblDatum
			// 
			this.lblDatum.BackColor = System.Drawing.Color.White;
			this.lblDatum.Location = new System.Drawing.Point(5, 5);
			this.lblDatum.Name = "lblDatum";
			this.lblDatum.Size = new System.Drawing.Size(85, 25);
			this.lblDatum.TabIndex = 48;
			this.lblDatum.Text = "lblDatum";
			this.lblDatum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// trackBarSelectShotNr
			// 
			this.trackBarSelectShotNr.AutoSize = false;
			this.trackBarSelectShotNr.LargeChange = 10;
			this.trackBarSelectShotNr.Location = new System.Drawing.Point(60, 35);
			this.trackBarSelectShotNr.Minimum = 1;
			this.trackBarSelectShotNr.Name = "trackBarSelectShotNr";
			this.trackBarSelectShotNr.Size = new System.Drawing.Size(630, 20);
			this.trackBarSelectShotNr.TabIndex = 50;
			this.trackBarSelectShotNr.Value = 1;
			this.trackBarSelectShotNr.Scroll += new System.EventHandler(this.trackBarSelectShotNr_Scroll);
			this.trackBarSelectShotNr.VisibleChanged += new System.EventHandler(this.scrollBars_VisibleChanged);
			this.trackBarSelectShotNr.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trackBarSelectShotNr_MouseDown);
			this.trackBarSelectShotNr.MouseMove += new System.Windows.Forms.MouseEventHandler(this.trackBarSelectShotNr_MouseMove);
			this.trackBarSelectShotNr.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarSelectShotNr_MouseUp);
			// 
			// timerShowContextMenu
			// 
			this.timerShowContextMenu.Interval = 250;
			this.timerShowContextMenu.Tick += new System.EventHandler(this.timerShowContextMenu_Tick);
			// 
			// cmPanelBitmap
			// 
			this.cmPanelBitmap.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemZoomSettings,
            this.menuItemUnZoom,
            this.menuItem1,
            this.miFile,
            this.miLoadFromDevice,
            this.menuItem2,
            this.miTimeScroll,
            this.menuItem3,
            this.miFilePrint,
            this.miInfo});
			// 
			// menuItemZoomSettings
			// 
			this.menuItemZoomSettings.Index = 0;
			this.menuItemZoomSettings.Text = "Zoomeinstellungen";
			this.menuItemZoomSettings.Click += new System.EventHandler(this.menuItemZoomSettings_Click);
			// 
			// menuItemUnZoom
			// 
			this.menuItemUnZoom.Index = 1;
			this.menuItemUnZoom.Text = "Unzoom";
			this.menuItemUnZoom.Click += new System.EventHandler(this.bt100Percent_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// miFile
			// 
			this.miFile.Index = 3;
			this.miFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFileOpen,
            this.miFileSaveAs});
			this.miFile.Text = "Aufzeichnung";
			// 
			// miFileOpen
			// 
			this.miFileOpen.Index = 0;
			this.miFileOpen.Text = "Laden";
			this.miFileOpen.Click += new System.EventHandler(this.miFileOpen_Click);
			// 
			// miFileSaveAs
			// 
			this.miFileSaveAs.Index = 1;
			this.miFileSaveAs.Text = "Speichern unter";
			this.miFileSaveAs.Click += new System.EventHandler(this.miFileSaveAs_Click);
			// 
			// miLoadFromDevice
			// 
			this.miLoadFromDevice.Index = 4;
			this.miLoadFromDevice.Text = "Aus dem Gerät laden";
			this.miLoadFromDevice.Visible = false;
			this.miLoadFromDevice.Click += new System.EventHandler(this.miLoadFromDevice_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 5;
			this.menuItem2.Text = "-";
			// 
			// miTimeScroll
			// 
			this.miTimeScroll.Index = 6;
			this.miTimeScroll.Text = "Scrollfunktion";
			this.miTimeScroll.Click += new System.EventHandler(this.miTimeScroll_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 7;
			this.menuItem3.Text = "-";
			// 
			// miFilePrint
			// 
			this.miFilePrint.Index = 8;
			this.miFilePrint.Text = "Ausschnitt Drucken";
			this.miFilePrint.Click += new System.EventHandler(this.miFilePrint_Click);
			// 
			// miInfo
			// 
			this.miInfo.Index = 9;
			this.miInfo.Text = "Info";
			this.miInfo.Click += new System.EventHandler(this.miInfo_Click);
			// 
			// miUnit
			// 
			this.miUnit.Index = -1;
			this.miUnit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miUnitM,
            this.miUnitFt});
			this.miUnit.Text = "Längeneinheit";
			this.miUnit.Visible = false;
			// 
			// miUnitM
			// 
			this.miUnitM.Checked = true;
			this.miUnitM.Index = 0;
			this.miUnitM.RadioCheck = true;
			this.miUnitM.Text = "m";
			this.miUnitM.Click += new System.EventHandler(this.miUnitM_Click);
			// 
			// miUnitFt
			// 
			this.miUnitFt.Index = 1;
			this.miUnitFt.RadioCheck = true;
			this.miUnitFt.Text = "ft";
			this.miUnitFt.Click += new System.EventHandler(this.miUnitFt_Click);
			// 
			// miSplitterFocus
			// 
			this.miSplitterFocus.Index = -1;
			this.miSplitterFocus.Text = "-";
			// 
			// timerPlay
			// 
			this.timerPlay.Tick += new System.EventHandler(this.timerPlay_Tick);
			// 
			// timerNoDblClick
			// 
			this.timerNoDblClick.Interval = 250;
			this.timerNoDblClick.Tick += new System.EventHandler(this.timerNoDblClick_Tick);
			// 
			// lblToolTip
			// 
			this.lblToolTip.AutoSize = true;
			this.lblToolTip.BackColor = System.Drawing.SystemColors.Control;
			this.lblToolTip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblToolTip.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblToolTip.Location = new System.Drawing.Point(480, 10);
			this.lblToolTip.Name = "lblToolTip";
			this.lblToolTip.Size = new System.Drawing.Size(55, 15);
			this.lblToolTip.TabIndex = 52;
			this.lblToolTip.Text = "lblToolTip";
			this.lblToolTip.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblToolTip.Visible = false;
			// 
			// timerToolTip
			// 
			this.timerToolTip.Tick += new System.EventHandler(this.timerToolTip_Tick);
			// 
			// buttonKeyControls
			// 
			this.buttonKeyControls.BackColor = System.Drawing.SystemColors.Highlight;
			this.buttonKeyControls.Location = new System.Drawing.Point(75, 95);
			this.buttonKeyControls.Name = "buttonKeyControls";
			this.buttonKeyControls.Size = new System.Drawing.Size(35, 10);
			this.buttonKeyControls.TabIndex = 79;
			this.buttonKeyControls.Text = "button1";
			this.buttonKeyControls.UseVisualStyleBackColor = false;
			this.buttonKeyControls.KeyDown += new System.Windows.Forms.KeyEventHandler(this.controlsPanelBitmap_KeyDown);
			this.buttonKeyControls.KeyUp += new System.Windows.Forms.KeyEventHandler(this.controlsPanelBitmap_KeyUp);
			// 
			// panelBtLoad
			// 
			this.panelBtLoad.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelBtLoad.BackgroundImage")));
			this.panelBtLoad.Controls.Add(this.btLoadFromDevice);
			this.panelBtLoad.Location = new System.Drawing.Point(435, 5);
			this.panelBtLoad.Name = "panelBtLoad";
			this.panelBtLoad.Size = new System.Drawing.Size(21, 21);
			this.panelBtLoad.TabIndex = 80;
			this.panelBtLoad.Visible = false;
			// 
			// btLoadFromDevice
			// 
			this.btLoadFromDevice.BackColor = System.Drawing.Color.Transparent;
			this.btLoadFromDevice.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btLoadFromDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btLoadFromDevice.ForeColor = System.Drawing.Color.Transparent;
			this.btLoadFromDevice.Image = ((System.Drawing.Image)(resources.GetObject("btLoadFromDevice.Image")));
			this.btLoadFromDevice.Location = new System.Drawing.Point(1, 1);
			this.btLoadFromDevice.Name = "btLoadFromDevice";
			this.btLoadFromDevice.Size = new System.Drawing.Size(18, 18);
			this.btLoadFromDevice.TabIndex = 80;
			this.btLoadFromDevice.UseVisualStyleBackColor = false;
			this.btLoadFromDevice.Click += new System.EventHandler(this.miLoadFromDevice_Click);
			this.btLoadFromDevice.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.btLoadFromDevice.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.btLoadFromDevice.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// panelCurveSelectCurve
			// 
			this.panelCurveSelectCurve.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.panelCurveSelectCurve.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCurveSelectCurve.Controls.Add(this.checkBoxCurveSel7);
			this.panelCurveSelectCurve.Controls.Add(this.checkBoxCurveSel6);
			this.panelCurveSelectCurve.Controls.Add(this.checkBoxCurveSel5);
			this.panelCurveSelectCurve.Controls.Add(this.checkBoxCurveSel4);
			this.panelCurveSelectCurve.Controls.Add(this.checkBoxCurveSel3);
			this.panelCurveSelectCurve.Controls.Add(this.checkBoxCurveSel2);
			this.panelCurveSelectCurve.Controls.Add(this.checkBoxCurveSel1);
			this.panelCurveSelectCurve.Location = new System.Drawing.Point(410, 295);
			this.panelCurveSelectCurve.Name = "panelCurveSelectCurve";
			this.panelCurveSelectCurve.Size = new System.Drawing.Size(260, 175);
			this.panelCurveSelectCurve.TabIndex = 82;
			this.panelCurveSelectCurve.Visible = false;
			// 
			// checkBoxCurveSel7
			// 
			this.checkBoxCurveSel7.ForeColor = System.Drawing.Color.Goldenrod;
			this.checkBoxCurveSel7.Location = new System.Drawing.Point(8, 148);
			this.checkBoxCurveSel7.Name = "checkBoxCurveSel7";
			this.checkBoxCurveSel7.Size = new System.Drawing.Size(1000, 24);
			this.checkBoxCurveSel7.TabIndex = 6;
			this.checkBoxCurveSel7.Tag = "bSilFunctionTestWithoutMediumActive";
			this.checkBoxCurveSel7.Text = "Funktionstest ohne Medium";
			this.checkBoxCurveSel7.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// checkBoxCurveSel6
			// 
			this.checkBoxCurveSel6.ForeColor = System.Drawing.Color.Goldenrod;
			this.checkBoxCurveSel6.Location = new System.Drawing.Point(8, 124);
			this.checkBoxCurveSel6.Name = "checkBoxCurveSel6";
			this.checkBoxCurveSel6.Size = new System.Drawing.Size(1000, 24);
			this.checkBoxCurveSel6.TabIndex = 5;
			this.checkBoxCurveSel6.Tag = "bSilFunctionTestWithMediumActive";
			this.checkBoxCurveSel6.Text = "Funktionstest mit Medium";
			this.checkBoxCurveSel6.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// checkBoxCurveSel5
			// 
			this.checkBoxCurveSel5.ForeColor = System.Drawing.Color.Purple;
			this.checkBoxCurveSel5.Location = new System.Drawing.Point(8, 100);
			this.checkBoxCurveSel5.Name = "checkBoxCurveSel5";
			this.checkBoxCurveSel5.Size = new System.Drawing.Size(1000, 24);
			this.checkBoxCurveSel5.TabIndex = 4;
			this.checkBoxCurveSel5.Tag = "bOverfillActive";
			this.checkBoxCurveSel5.Text = "Nutzechohistorie";
			this.checkBoxCurveSel5.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// checkBoxCurveSel4
			// 
			this.checkBoxCurveSel4.ForeColor = System.Drawing.Color.Green;
			this.checkBoxCurveSel4.Location = new System.Drawing.Point(8, 76);
			this.checkBoxCurveSel4.Name = "checkBoxCurveSel4";
			this.checkBoxCurveSel4.Size = new System.Drawing.Size(1000, 24);
			this.checkBoxCurveSel4.TabIndex = 3;
			this.checkBoxCurveSel4.Tag = "bRawCurveActive";
			this.checkBoxCurveSel4.Text = "Echokurve (ungefiltert)";
			this.checkBoxCurveSel4.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// checkBoxCurveSel3
			// 
			this.checkBoxCurveSel3.Checked = true;
			this.checkBoxCurveSel3.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxCurveSel3.ForeColor = System.Drawing.Color.Blue;
			this.checkBoxCurveSel3.Location = new System.Drawing.Point(8, 52);
			this.checkBoxCurveSel3.Name = "checkBoxCurveSel3";
			this.checkBoxCurveSel3.Size = new System.Drawing.Size(1000, 24);
			this.checkBoxCurveSel3.TabIndex = 2;
			this.checkBoxCurveSel3.Tag = "bErrorCurveActive";
			this.checkBoxCurveSel3.Text = "Störsignalausblendung";
			this.checkBoxCurveSel3.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// checkBoxCurveSel2
			// 
			this.checkBoxCurveSel2.ForeColor = System.Drawing.Color.Black;
			this.checkBoxCurveSel2.Location = new System.Drawing.Point(8, 28);
			this.checkBoxCurveSel2.Name = "checkBoxCurveSel2";
			this.checkBoxCurveSel2.Size = new System.Drawing.Size(1000, 24);
			this.checkBoxCurveSel2.TabIndex = 1;
			this.checkBoxCurveSel2.Tag = "bDetectionCurveActive";
			this.checkBoxCurveSel2.Text = "Detektionskurve";
			this.checkBoxCurveSel2.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// checkBoxCurveSel1
			// 
			this.checkBoxCurveSel1.Checked = true;
			this.checkBoxCurveSel1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxCurveSel1.ForeColor = System.Drawing.Color.Red;
			this.checkBoxCurveSel1.Location = new System.Drawing.Point(8, 4);
			this.checkBoxCurveSel1.Name = "checkBoxCurveSel1";
			this.checkBoxCurveSel1.Size = new System.Drawing.Size(1000, 24);
			this.checkBoxCurveSel1.TabIndex = 0;
			this.checkBoxCurveSel1.Tag = "bEchoCurveActive";
			this.checkBoxCurveSel1.Text = "Echokurve";
			this.checkBoxCurveSel1.CheckedChanged += new System.EventHandler(this.checkBoxCurveSel1_Click);
			// 
			// panelProgress2
			// 
			this.panelProgress2.BackColor = System.Drawing.Color.LightGray;
			this.panelProgress2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelProgress2.Location = new System.Drawing.Point(245, 5);
			this.panelProgress2.Name = "panelProgress2";
			this.panelProgress2.Size = new System.Drawing.Size(105, 21);
			this.panelProgress2.TabIndex = 84;
			this.panelProgress2.Visible = false;
			this.panelProgress2.Paint += new System.Windows.Forms.PaintEventHandler(this.panelProgress2_Paint);
			// 
			// dockedDialogCurveSelectAnchor
			// 
			this.dockedDialogCurveSelectAnchor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.dockedDialogCurveSelectAnchor.Location = new System.Drawing.Point(685, 15);
			this.dockedDialogCurveSelectAnchor.Name = "dockedDialogCurveSelectAnchor";
			this.dockedDialogCurveSelectAnchor.Size = new System.Drawing.Size(20, 145);
			this.dockedDialogCurveSelectAnchor.TabIndex = 0;
			this.dockedDialogCurveSelectAnchor.MouseHover += new System.EventHandler(this.dockedDialogCurveSelectAnchor_MouseHover);
			// 
			// dockedDialogCurveOptionsAnchor
			// 
			this.dockedDialogCurveOptionsAnchor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.dockedDialogCurveOptionsAnchor.Location = new System.Drawing.Point(685, 190);
			this.dockedDialogCurveOptionsAnchor.Name = "dockedDialogCurveOptionsAnchor";
			this.dockedDialogCurveOptionsAnchor.Size = new System.Drawing.Size(20, 140);
			this.dockedDialogCurveOptionsAnchor.TabIndex = 85;
			this.dockedDialogCurveOptionsAnchor.MouseHover += new System.EventHandler(this.dockedDialogCurveOptionsAnchor_MouseHover);
			// 
			// panelCurveSelectView
			// 
			this.panelCurveSelectView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.panelCurveSelectView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCurveSelectView.Controls.Add(this.radioButtonViewFree);
			this.panelCurveSelectView.Controls.Add(this.radioButtonViewError);
			this.panelCurveSelectView.Controls.Add(this.radioButtonViewNeg);
			this.panelCurveSelectView.Controls.Add(this.radioButtonViewPos);
			this.panelCurveSelectView.Controls.Add(this.radioButtonViewBasic);
			this.panelCurveSelectView.Location = new System.Drawing.Point(410, 160);
			this.panelCurveSelectView.Name = "panelCurveSelectView";
			this.panelCurveSelectView.Size = new System.Drawing.Size(260, 128);
			this.panelCurveSelectView.TabIndex = 83;
			this.panelCurveSelectView.Visible = false;
			// 
			// radioButtonViewFree
			// 
			this.radioButtonViewFree.Location = new System.Drawing.Point(8, 100);
			this.radioButtonViewFree.Name = "radioButtonViewFree";
			this.radioButtonViewFree.Size = new System.Drawing.Size(1000, 24);
			this.radioButtonViewFree.TabIndex = 4;
			this.radioButtonViewFree.Tag = "Free";
			this.radioButtonViewFree.Text = "Ansicht frei wählbar";
			this.radioButtonViewFree.CheckedChanged += new System.EventHandler(this.radioButtonView_CheckedChanged);
			// 
			// radioButtonViewError
			// 
			this.radioButtonViewError.Location = new System.Drawing.Point(8, 76);
			this.radioButtonViewError.Name = "radioButtonViewError";
			this.radioButtonViewError.Size = new System.Drawing.Size(1000, 24);
			this.radioButtonViewError.TabIndex = 3;
			this.radioButtonViewError.Tag = "Error";
			this.radioButtonViewError.Text = "Ansicht Störsignale";
			this.radioButtonViewError.CheckedChanged += new System.EventHandler(this.radioButtonView_CheckedChanged);
			// 
			// radioButtonViewNeg
			// 
			this.radioButtonViewNeg.Location = new System.Drawing.Point(8, 52);
			this.radioButtonViewNeg.Name = "radioButtonViewNeg";
			this.radioButtonViewNeg.Size = new System.Drawing.Size(1000, 24);
			this.radioButtonViewNeg.TabIndex = 2;
			this.radioButtonViewNeg.Tag = "Neg";
			this.radioButtonViewNeg.Text = "Ansicht negatives Sondenende";
			this.radioButtonViewNeg.CheckedChanged += new System.EventHandler(this.radioButtonView_CheckedChanged);
			// 
			// radioButtonViewPos
			// 
			this.radioButtonViewPos.Location = new System.Drawing.Point(8, 28);
			this.radioButtonViewPos.Name = "radioButtonViewPos";
			this.radioButtonViewPos.Size = new System.Drawing.Size(1000, 24);
			this.radioButtonViewPos.TabIndex = 1;
			this.radioButtonViewPos.Tag = "Pos";
			this.radioButtonViewPos.Text = "Ansicht positive Produktechos";
			this.radioButtonViewPos.CheckedChanged += new System.EventHandler(this.radioButtonView_CheckedChanged);
			// 
			// radioButtonViewBasic
			// 
			this.radioButtonViewBasic.Checked = true;
			this.radioButtonViewBasic.Location = new System.Drawing.Point(8, 4);
			this.radioButtonViewBasic.Name = "radioButtonViewBasic";
			this.radioButtonViewBasic.Size = new System.Drawing.Size(1000, 24);
			this.radioButtonViewBasic.TabIndex = 0;
			this.radioButtonViewBasic.TabStop = true;
			this.radioButtonViewBasic.Tag = "Basic";
			this.radioButtonViewBasic.Text = "Ansicht Basis";
			this.radioButtonViewBasic.CheckedChanged += new System.EventHandler(this.radioButtonView_CheckedChanged);
			// 
			// panel3
			// 
			this.panel3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel3.BackgroundImage")));
			this.panel3.Controls.Add(this.btCurveHold);
			this.panel3.Controls.Add(this.bt100Percent);
			this.panel3.Location = new System.Drawing.Point(105, 5);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(41, 21);
			this.panel3.TabIndex = 38;
			// 
			// pictureBoxSilFunctionTestResult
			// 
			this.pictureBoxSilFunctionTestResult.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxSilFunctionTestResult.Location = new System.Drawing.Point(648, 3);
			this.pictureBoxSilFunctionTestResult.Name = "pictureBoxSilFunctionTestResult";
			this.pictureBoxSilFunctionTestResult.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxSilFunctionTestResult.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxSilFunctionTestResult.TabIndex = 88;
			this.pictureBoxSilFunctionTestResult.TabStop = false;
			this.pictureBoxSilFunctionTestResult.MouseLeave += new System.EventHandler(this.bt_MouseLeave);
			this.pictureBoxSilFunctionTestResult.MouseHover += new System.EventHandler(this.bt_MouseHover);
			this.pictureBoxSilFunctionTestResult.MouseMove += new System.Windows.Forms.MouseEventHandler(this.bt_MouseMove);
			// 
			// panelX
			// 
			this.panelX.BackColor = System.Drawing.Color.White;
			this.panelX.Location = new System.Drawing.Point(60, 530);
			this.panelX.Name = "panelX";
			this.panelX.Size = new System.Drawing.Size(630, 25);
			this.panelX.TabIndex = 30;
			this.panelX.Paint += new System.Windows.Forms.PaintEventHandler(this.panelX_Paint);
			this.panelX.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelX_MouseDown);
			// 
			// panelDist
			// 
			this.panelDist.BackColor = System.Drawing.Color.White;
			this.panelDist.Location = new System.Drawing.Point(65, 55);
			this.panelDist.Name = "panelDist";
			this.panelDist.Size = new System.Drawing.Size(620, 30);
			this.panelDist.TabIndex = 33;
			this.panelDist.Paint += new System.Windows.Forms.PaintEventHandler(this.panelDist_Paint);
			this.panelDist.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelDist_MouseDown);
			// 
			// panelBitmap
			// 
			this.panelBitmap.BackColor = System.Drawing.Color.White;
			this.panelBitmap.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.panelBitmap.Location = new System.Drawing.Point(70, 90);
			this.panelBitmap.Name = "panelBitmap";
			this.panelBitmap.Size = new System.Drawing.Size(610, 440);
			this.panelBitmap.TabIndex = 27;
			this.panelBitmap.Click += new System.EventHandler(this.panelBitmap_Click);
			this.panelBitmap.Paint += new System.Windows.Forms.PaintEventHandler(this.panelBitmap_Paint);
			this.panelBitmap.DoubleClick += new System.EventHandler(this.panelBitmap_DoubleClick);
			this.panelBitmap.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelBitmap_MouseDown);
			this.panelBitmap.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelBitmap_MouseMove);
			this.panelBitmap.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelBitmap_MouseUp);
			this.panelBitmap.Resize += new System.EventHandler(this.panelBitmap_Resize);
			// 
			// panelY
			// 
			this.panelY.BackColor = System.Drawing.Color.White;
			this.panelY.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.panelY.Location = new System.Drawing.Point(25, 85);
			this.panelY.Name = "panelY";
			this.panelY.Size = new System.Drawing.Size(40, 465);
			this.panelY.TabIndex = 31;
			this.panelY.Paint += new System.Windows.Forms.PaintEventHandler(this.panelY_Paint);
			this.panelY.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelY_MouseDown);
			// 
			// labelSilFunctionTestResult
			// 
			this.labelSilFunctionTestResult.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelSilFunctionTestResult.AutoSize = true;
			this.labelSilFunctionTestResult.Location = new System.Drawing.Point(561, 13);
			this.labelSilFunctionTestResult.Name = "labelSilFunctionTestResult";
			this.labelSilFunctionTestResult.Size = new System.Drawing.Size(81, 13);
			this.labelSilFunctionTestResult.TabIndex = 89;
			this.labelSilFunctionTestResult.Text = "labelSilFunction";
			// 
			// CurveViewP3
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.labelSilFunctionTestResult);
			this.Controls.Add(this.pictureBoxSilFunctionTestResult);
			this.Controls.Add(this.panelZoomsettings);
			this.Controls.Add(this.panelCurveSelectComp);
			this.Controls.Add(this.panelCurveSelectCurve);
			this.Controls.Add(this.panelCurveSelectView);
			this.Controls.Add(this.dockedDialogCurveOptionsAnchor);
			this.Controls.Add(this.dockedDialogCurveSelectAnchor);
			this.Controls.Add(this.panelCurveOptions);
			this.Controls.Add(this.panelProgress2);
			this.Controls.Add(this.panelBtLoad);
			this.Controls.Add(this.panelInfo);
			this.Controls.Add(this.lblToolTip);
			this.Controls.Add(this.hScrollBar1);
			this.Controls.Add(this.trackBarSelectShotNr);
			this.Controls.Add(this.labelX);
			this.Controls.Add(this.labelY);
			this.Controls.Add(this.panelX);
			this.Controls.Add(this.panelPlayStop);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panelDist);
			this.Controls.Add(this.panelBitmap);
			this.Controls.Add(this.vScrollBar1);
			this.Controls.Add(this.lblDatum);
			this.Controls.Add(this.panelY);
			this.Controls.Add(this.buttonKeyControls);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel1);
			this.Name = "CurveViewP3";
			this.Size = new System.Drawing.Size(710, 570);
			this.VisibleChanged += new System.EventHandler(this.CurveViewP3_VisibleChanged);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.controlsPanelBitmap_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.controlsPanelBitmap_KeyUp);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CurveViewP3_MouseDown);
			this.Resize += new System.EventHandler(this.CurveViewP3_Resize);
			this.panelPlayStop.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panelCurveSelectComp.ResumeLayout(false);
			this.panelCurveOptions.ResumeLayout(false);
			this.panelInfo.ResumeLayout(false);
			this.panelZoomsettings.ResumeLayout(false);
			this.gbZoomsettingsAmplitude.ResumeLayout(false);
			this.gbZoomsettingsAmplitude.PerformLayout();
			this.gbZoomsettingsDistance.ResumeLayout(false);
			this.gbZoomsettingsDistance.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSelectShotNr)).EndInit();
			this.panelBtLoad.ResumeLayout(false);
			this.panelCurveSelectCurve.ResumeLayout(false);
			this.panelCurveSelectView.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSilFunctionTestResult)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
    }
}
