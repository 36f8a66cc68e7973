namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    using System.Windows.Forms;

    public partial class CurveView : UserControl, ICurveViewBase, IMessageFilter
    {
        /// <summary>
        /// Initialisierung der Form.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurveView));
            lblFile = new System.Windows.Forms.Label();
            labelY2 = new System.Windows.Forms.Label();
            labelX = new System.Windows.Forms.Label();
            labelY = new System.Windows.Forms.Label();
            panelPlayStop = new System.Windows.Forms.Panel();
            btStop = new System.Windows.Forms.Button();
            btPlay = new System.Windows.Forms.Button();
            panel2 = new System.Windows.Forms.Panel();
            btLast = new System.Windows.Forms.Button();
            btNext = new System.Windows.Forms.Button();
            btPrev = new System.Windows.Forms.Button();
            btFirst = new System.Windows.Forms.Button();
            tbShotNr = new System.Windows.Forms.TextBox();
            panelProgress = new System.Windows.Forms.Panel();
            panel1 = new System.Windows.Forms.Panel();
            btZoomIn = new System.Windows.Forms.Button();
            btZoomOut = new System.Windows.Forms.Button();
            bt100Percent = new System.Windows.Forms.Button();
            btZoomModus = new System.Windows.Forms.Button();
            btShiftModus = new System.Windows.Forms.Button();
            panelInfo = new System.Windows.Forms.Panel();
            lblInfoDevTag = new System.Windows.Forms.Label();
            lblInfoDevTagVal = new System.Windows.Forms.Label();
            lblInfoDevName = new System.Windows.Forms.Label();
            lblInfoDevNameVal = new System.Windows.Forms.Label();
            lblInfoDevSnVal = new System.Windows.Forms.Label();
            lblInfoDevSn = new System.Windows.Forms.Label();
            btInfoOK = new System.Windows.Forms.Button();
            labelInfo = new System.Windows.Forms.Label();
            lblHerkunft = new System.Windows.Forms.Label();
            panelZoomsettings = new System.Windows.Forms.Panel();
            gbZoomsettingsAmplitude = new System.Windows.Forms.GroupBox();
            lblZoomsettingsAmplitudeToUnit = new System.Windows.Forms.Label();
            lblZoomsettingsAmplitudeFromUnit = new System.Windows.Forms.Label();
            lblZoomsettingsAmplitudeTo = new System.Windows.Forms.Label();
            lblZoomsettingsAmplitudeFrom = new System.Windows.Forms.Label();
            tbZoomsettingsAmplitudeFrom = new System.Windows.Forms.TextBox();
            tbZoomsettingsAmplitudeTo = new System.Windows.Forms.TextBox();
            gbZoomsettingsDistance = new System.Windows.Forms.GroupBox();
            lblZoomsettingsDistanceToUnit = new System.Windows.Forms.Label();
            lblZoomsettingsDistanceFromUnit = new System.Windows.Forms.Label();
            lblZoomsettingsDistanceTo = new System.Windows.Forms.Label();
            lblZoomsettingsDistanceFrom = new System.Windows.Forms.Label();
            tbZoomsettingsDistanceFrom = new System.Windows.Forms.TextBox();
            tbZoomsettingsDistanceTo = new System.Windows.Forms.TextBox();
            btZoomsettingsCancel = new System.Windows.Forms.Button();
            btZoomsettingsOK = new System.Windows.Forms.Button();
            lblZoomsettings = new System.Windows.Forms.Label();
            vScrollBar1 = new System.Windows.Forms.VScrollBar();
            hScrollBar1 = new System.Windows.Forms.HScrollBar();
            cbHold = new System.Windows.Forms.CheckBox();
            lblDatum = new System.Windows.Forms.Label();
            trackBarSelectShotNr = new System.Windows.Forms.TrackBar();
            timerShowContextMenu = new System.Windows.Forms.Timer(components);
            cmPanelBitmap = new System.Windows.Forms.ContextMenu();
            menuItemZoomSettings = new System.Windows.Forms.MenuItem();
            menuItemZoomIn = new System.Windows.Forms.MenuItem();
            menuItemZoomOut = new System.Windows.Forms.MenuItem();
            menuItemUnZoom = new System.Windows.Forms.MenuItem();
            menuItem1 = new System.Windows.Forms.MenuItem();
            miFile = new System.Windows.Forms.MenuItem();
            miFileNew = new System.Windows.Forms.MenuItem();
            miFileOpen = new System.Windows.Forms.MenuItem();
            miFileSaveAs = new System.Windows.Forms.MenuItem();
            miLoadFromDevice = new System.Windows.Forms.MenuItem();
            menuItem2 = new System.Windows.Forms.MenuItem();
            miCurve = new System.Windows.Forms.MenuItem();
            miEchoCurveAct = new System.Windows.Forms.MenuItem();
            miDetectionCurveAct = new System.Windows.Forms.MenuItem();
            miErrorCurveAct = new System.Windows.Forms.MenuItem();
            miEchoCurveLog = new System.Windows.Forms.MenuItem();
            miRawCurveAct = new System.Windows.Forms.MenuItem();
            miOverfill = new System.Windows.Forms.MenuItem();
            miRawCurveVolt = new System.Windows.Forms.MenuItem();
            miBaselineVolt = new System.Windows.Forms.MenuItem();
            miDifferenceBaselineVolt = new System.Windows.Forms.MenuItem();
            miDetectionVolt = new System.Windows.Forms.MenuItem();
            miSeparatorInit = new System.Windows.Forms.MenuItem();
            miEchoCurveComparison = new System.Windows.Forms.MenuItem();
            miSpeed = new System.Windows.Forms.MenuItem();
            miSpeedSlow = new System.Windows.Forms.MenuItem();
            miSpeedMedium = new System.Windows.Forms.MenuItem();
            miSpeedFast = new System.Windows.Forms.MenuItem();
            miOptions = new System.Windows.Forms.MenuItem();
            miOptionsHighres = new System.Windows.Forms.MenuItem();
            miOptionsEchodata = new System.Windows.Forms.MenuItem();
            miOptionsExtended = new System.Windows.Forms.MenuItem();
            miUnit = new System.Windows.Forms.MenuItem();
            miUnitM = new System.Windows.Forms.MenuItem();
            miUnitFt = new System.Windows.Forms.MenuItem();
            miOptionsLegende = new System.Windows.Forms.MenuItem();
            miSplitterFocus = new System.Windows.Forms.MenuItem();
            miFocusArea = new System.Windows.Forms.MenuItem();
            miTimeScroll = new System.Windows.Forms.MenuItem();
            menuItem3 = new System.Windows.Forms.MenuItem();
            miFilePrint = new System.Windows.Forms.MenuItem();
            miInfo = new System.Windows.Forms.MenuItem();
            timerPlay = new System.Windows.Forms.Timer(components);
            panelPlayRecordStop = new System.Windows.Forms.Panel();
            btRecord2 = new System.Windows.Forms.Button();
            btStop2 = new System.Windows.Forms.Button();
            btPlay2 = new System.Windows.Forms.Button();
            timerNoDblClick = new System.Windows.Forms.Timer(components);
            hp = new System.Windows.Forms.HelpProvider();
            lblToolTip = new System.Windows.Forms.Label();
            timerToolTip = new System.Windows.Forms.Timer(components);
            buttonKeyControls = new System.Windows.Forms.Button();
            panelBtLoad = new System.Windows.Forms.Panel();
            btLoadFromDevice = new System.Windows.Forms.Button();
            panelX = new ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb();
            panelDist = new ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb();
            panelY2 = new ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb();
            panelBitmap = new ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb();
            panelY = new ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb();
            panelPlayStop.SuspendLayout();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            panelInfo.SuspendLayout();
            panelZoomsettings.SuspendLayout();
            gbZoomsettingsAmplitude.SuspendLayout();
            gbZoomsettingsDistance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(trackBarSelectShotNr)).BeginInit();
            panelPlayRecordStop.SuspendLayout();
            panelBtLoad.SuspendLayout();
            SuspendLayout();
            //
            // lblFile
            //
            lblFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            lblFile.BackColor = System.Drawing.Color.White;
            lblFile.Location = new System.Drawing.Point(30, 540);
            lblFile.Name = "lblFile";
            lblFile.Size = new System.Drawing.Size(575, 25);
            lblFile.TabIndex = 49;
            lblFile.Text = "lblFile";
            lblFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // labelY2
            //
            labelY2.BackColor = System.Drawing.Color.Transparent;
            labelY2.Location = new System.Drawing.Point(670, 60);
            labelY2.Name = "labelY2";
            labelY2.Size = new System.Drawing.Size(30, 15);
            labelY2.TabIndex = 47;
            labelY2.Text = "dB";
            labelY2.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            labelY2.Visible = false;
            //
            // labelX
            //
            labelX.BackColor = System.Drawing.Color.Transparent;
            labelX.Location = new System.Drawing.Point(675, 504);
            labelX.Name = "labelX";
            labelX.Size = new System.Drawing.Size(25, 15);
            labelX.TabIndex = 46;
            labelX.Text = "m";
            labelX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // labelY
            //
            labelY.BackColor = System.Drawing.Color.Transparent;
            labelY.Location = new System.Drawing.Point(30, 60);
            labelY.Name = "labelY";
            labelY.Size = new System.Drawing.Size(30, 15);
            labelY.TabIndex = 45;
            labelY.Text = "dB";
            labelY.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            //
            // panelPlayStop
            //
            panelPlayStop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelPlayStop.BackgroundImage")));
            panelPlayStop.Controls.Add(btStop);
            panelPlayStop.Controls.Add(btPlay);
            panelPlayStop.Location = new System.Drawing.Point(470, 5);
            panelPlayStop.Name = "panelPlayStop";
            panelPlayStop.Size = new System.Drawing.Size(41, 21);
            panelPlayStop.TabIndex = 37;
            panelPlayStop.Visible = false;
            //
            // btStop
            //
            btStop.BackColor = System.Drawing.Color.Transparent;
            btStop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btStop.ForeColor = System.Drawing.Color.Transparent;
            btStop.Image = ((System.Drawing.Image)(resources.GetObject("btStop.Image")));
            btStop.Location = new System.Drawing.Point(21, 1);
            btStop.Name = "btStop";
            btStop.Size = new System.Drawing.Size(18, 18);
            btStop.TabIndex = 13;
            btStop.UseVisualStyleBackColor = false;
            btStop.Click += new System.EventHandler(btStop_Click);
            btStop.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btStop.MouseHover += new System.EventHandler(bt_MouseHover);
            btStop.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // btPlay
            //
            btPlay.BackColor = System.Drawing.Color.Transparent;
            btPlay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btPlay.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btPlay.ForeColor = System.Drawing.Color.Transparent;
            btPlay.Image = ((System.Drawing.Image)(resources.GetObject("btPlay.Image")));
            btPlay.Location = new System.Drawing.Point(1, 1);
            btPlay.Name = "btPlay";
            btPlay.Size = new System.Drawing.Size(18, 18);
            btPlay.TabIndex = 12;
            btPlay.UseVisualStyleBackColor = false;
            btPlay.Click += new System.EventHandler(btPlay_Click);
            btPlay.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btPlay.MouseHover += new System.EventHandler(bt_MouseHover);
            btPlay.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // panel2
            //
            panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            panel2.Controls.Add(btLast);
            panel2.Controls.Add(btNext);
            panel2.Controls.Add(btPrev);
            panel2.Controls.Add(btFirst);
            panel2.Controls.Add(tbShotNr);
            panel2.Controls.Add(panelProgress);
            panel2.Location = new System.Drawing.Point(215, 5);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(161, 21);
            panel2.TabIndex = 35;
            //
            // btLast
            //
            btLast.BackColor = System.Drawing.Color.Transparent;
            btLast.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btLast.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btLast.ForeColor = System.Drawing.Color.Transparent;
            btLast.Image = ((System.Drawing.Image)(resources.GetObject("btLast.Image")));
            btLast.Location = new System.Drawing.Point(141, 1);
            btLast.Name = "btLast";
            btLast.Size = new System.Drawing.Size(18, 18);
            btLast.TabIndex = 6;
            btLast.UseVisualStyleBackColor = false;
            btLast.Click += new System.EventHandler(btLast_Click);
            btLast.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btLast.MouseHover += new System.EventHandler(bt_MouseHover);
            btLast.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // btNext
            //
            btNext.BackColor = System.Drawing.Color.Transparent;
            btNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btNext.ForeColor = System.Drawing.Color.Transparent;
            btNext.Image = ((System.Drawing.Image)(resources.GetObject("btNext.Image")));
            btNext.Location = new System.Drawing.Point(121, 1);
            btNext.Name = "btNext";
            btNext.Size = new System.Drawing.Size(18, 18);
            btNext.TabIndex = 6;
            btNext.UseVisualStyleBackColor = false;
            btNext.Click += new System.EventHandler(btNext_Click);
            btNext.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btNext.MouseHover += new System.EventHandler(bt_MouseHover);
            btNext.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // btPrev
            //
            btPrev.BackColor = System.Drawing.Color.Transparent;
            btPrev.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btPrev.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btPrev.ForeColor = System.Drawing.Color.Transparent;
            btPrev.Image = ((System.Drawing.Image)(resources.GetObject("btPrev.Image")));
            btPrev.Location = new System.Drawing.Point(21, 1);
            btPrev.Name = "btPrev";
            btPrev.Size = new System.Drawing.Size(18, 18);
            btPrev.TabIndex = 6;
            btPrev.UseVisualStyleBackColor = false;
            btPrev.Click += new System.EventHandler(btPrev_Click);
            btPrev.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btPrev.MouseHover += new System.EventHandler(bt_MouseHover);
            btPrev.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // btFirst
            //
            btFirst.BackColor = System.Drawing.Color.Transparent;
            btFirst.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btFirst.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btFirst.ForeColor = System.Drawing.Color.Transparent;
            btFirst.Image = ((System.Drawing.Image)(resources.GetObject("btFirst.Image")));
            btFirst.Location = new System.Drawing.Point(1, 1);
            btFirst.Name = "btFirst";
            btFirst.Size = new System.Drawing.Size(18, 18);
            btFirst.TabIndex = 7;
            btFirst.UseVisualStyleBackColor = false;
            btFirst.Click += new System.EventHandler(btFirst_Click);
            btFirst.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btFirst.MouseHover += new System.EventHandler(bt_MouseHover);
            btFirst.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // tbShotNr
            //
            tbShotNr.AcceptsReturn = true;
            tbShotNr.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            tbShotNr.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbShotNr.HideSelection = false;
            tbShotNr.Location = new System.Drawing.Point(44, 4);
            tbShotNr.Name = "tbShotNr";
            tbShotNr.Size = new System.Drawing.Size(75, 14);
            tbShotNr.TabIndex = 27;
            tbShotNr.Text = "tbShotNr";
            tbShotNr.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            tbShotNr.DoubleClick += new System.EventHandler(tbShotNr_DoubleClick);
            tbShotNr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(tbShotNr_KeyPress);
            tbShotNr.MouseLeave += new System.EventHandler(bt_MouseLeave);
            tbShotNr.MouseHover += new System.EventHandler(bt_MouseHover);
            tbShotNr.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);

            //
            // panelProgress
            //
            panelProgress.BackColor = System.Drawing.Color.Transparent;
            panelProgress.Location = new System.Drawing.Point(41, 1);
            panelProgress.Name = "panelProgress";
            panelProgress.Size = new System.Drawing.Size(79, 19);
            panelProgress.TabIndex = 52;
            panelProgress.Visible = false;
            panelProgress.Paint += new System.Windows.Forms.PaintEventHandler(panelProgress_Paint);
            panelProgress.MouseLeave += new System.EventHandler(bt_MouseLeave);
            panelProgress.MouseHover += new System.EventHandler(bt_MouseHover);
            panelProgress.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // panel1
            //
            panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            panel1.Controls.Add(btZoomIn);
            panel1.Controls.Add(btZoomOut);
            panel1.Controls.Add(bt100Percent);
            panel1.Controls.Add(btZoomModus);
            panel1.Controls.Add(btShiftModus);
            panel1.Location = new System.Drawing.Point(95, 5);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(101, 21);
            panel1.TabIndex = 34;
            //
            // btZoomIn
            //
            btZoomIn.BackColor = System.Drawing.Color.Transparent;
            btZoomIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btZoomIn.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btZoomIn.ForeColor = System.Drawing.Color.Transparent;
            btZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("btZoomIn.Image")));
            btZoomIn.Location = new System.Drawing.Point(1, 1);
            btZoomIn.Name = "btZoomIn";
            btZoomIn.Size = new System.Drawing.Size(18, 18);
            btZoomIn.TabIndex = 1;
            btZoomIn.UseVisualStyleBackColor = false;
            btZoomIn.Click += new System.EventHandler(btZoomIn_Click);
            btZoomIn.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btZoomIn.MouseHover += new System.EventHandler(bt_MouseHover);
            btZoomIn.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // btZoomOut
            //
            btZoomOut.BackColor = System.Drawing.Color.Transparent;
            btZoomOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btZoomOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btZoomOut.ForeColor = System.Drawing.Color.Transparent;
            btZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("btZoomOut.Image")));
            btZoomOut.Location = new System.Drawing.Point(21, 1);
            btZoomOut.Name = "btZoomOut";
            btZoomOut.Size = new System.Drawing.Size(18, 18);
            btZoomOut.TabIndex = 2;
            btZoomOut.UseVisualStyleBackColor = false;
            btZoomOut.Click += new System.EventHandler(btZoomOut_Click);
            btZoomOut.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btZoomOut.MouseHover += new System.EventHandler(bt_MouseHover);
            btZoomOut.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // bt100Percent
            //
            bt100Percent.BackColor = System.Drawing.Color.Transparent;
            bt100Percent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            bt100Percent.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bt100Percent.ForeColor = System.Drawing.Color.Transparent;
            bt100Percent.Image = ((System.Drawing.Image)(resources.GetObject("bt100Percent.Image")));
            bt100Percent.Location = new System.Drawing.Point(41, 1);
            bt100Percent.Name = "bt100Percent";
            bt100Percent.Size = new System.Drawing.Size(18, 18);
            bt100Percent.TabIndex = 3;
            bt100Percent.UseVisualStyleBackColor = false;
            bt100Percent.Click += new System.EventHandler(bt100Percent_Click);
            bt100Percent.MouseLeave += new System.EventHandler(bt_MouseLeave);
            bt100Percent.MouseHover += new System.EventHandler(bt_MouseHover);
            bt100Percent.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // btZoomModus
            //
            btZoomModus.BackColor = System.Drawing.Color.Transparent;
            btZoomModus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btZoomModus.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btZoomModus.ForeColor = System.Drawing.Color.Transparent;
            btZoomModus.Image = ((System.Drawing.Image)(resources.GetObject("btZoomModus.Image")));
            btZoomModus.Location = new System.Drawing.Point(61, 1);
            btZoomModus.Name = "btZoomModus";
            btZoomModus.Size = new System.Drawing.Size(18, 18);
            btZoomModus.TabIndex = 4;
            btZoomModus.UseVisualStyleBackColor = false;
            btZoomModus.Click += new System.EventHandler(btZoomModus_Click);
            btZoomModus.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btZoomModus.MouseHover += new System.EventHandler(bt_MouseHover);
            btZoomModus.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // btShiftModus
            //
            btShiftModus.BackColor = System.Drawing.Color.Transparent;
            btShiftModus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btShiftModus.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btShiftModus.ForeColor = System.Drawing.Color.Transparent;
            btShiftModus.Image = ((System.Drawing.Image)(resources.GetObject("btShiftModus.Image")));
            btShiftModus.Location = new System.Drawing.Point(81, 1);
            btShiftModus.Name = "btShiftModus";
            btShiftModus.Size = new System.Drawing.Size(18, 18);
            btShiftModus.TabIndex = 14;
            btShiftModus.UseVisualStyleBackColor = false;
            btShiftModus.Click += new System.EventHandler(btShiftModus_Click);
            btShiftModus.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btShiftModus.MouseHover += new System.EventHandler(bt_MouseHover);
            btShiftModus.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // panelInfo
            //
            panelInfo.BackColor = System.Drawing.SystemColors.Control;
            panelInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelInfo.Controls.Add(lblInfoDevTag);
            panelInfo.Controls.Add(lblInfoDevTagVal);
            panelInfo.Controls.Add(lblInfoDevName);
            panelInfo.Controls.Add(lblInfoDevNameVal);
            panelInfo.Controls.Add(lblInfoDevSnVal);
            panelInfo.Controls.Add(lblInfoDevSn);
            panelInfo.Controls.Add(btInfoOK);
            panelInfo.Controls.Add(labelInfo);
            panelInfo.Controls.Add(lblHerkunft);
            panelInfo.Location = new System.Drawing.Point(70, 90);
            panelInfo.Name = "panelInfo";
            panelInfo.Size = new System.Drawing.Size(336, 110);
            panelInfo.TabIndex = 67;
            panelInfo.Visible = false;
            //
            // lblInfoDevTag
            //
            lblInfoDevTag.BackColor = System.Drawing.SystemColors.Control;
            lblInfoDevTag.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblInfoDevTag.Location = new System.Drawing.Point(8, 56);
            lblInfoDevTag.Name = "lblInfoDevTag";
            lblInfoDevTag.Size = new System.Drawing.Size(184, 16);
            lblInfoDevTag.TabIndex = 24;
            //
            // lblInfoDevTagVal
            //
            lblInfoDevTagVal.BackColor = System.Drawing.SystemColors.Control;
            lblInfoDevTagVal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblInfoDevTagVal.Location = new System.Drawing.Point(192, 56);
            lblInfoDevTagVal.Name = "lblInfoDevTagVal";
            lblInfoDevTagVal.Size = new System.Drawing.Size(144, 16);
            lblInfoDevTagVal.TabIndex = 22;
            //
            // lblInfoDevName
            //
            lblInfoDevName.BackColor = System.Drawing.SystemColors.Control;
            lblInfoDevName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblInfoDevName.Location = new System.Drawing.Point(8, 40);
            lblInfoDevName.Name = "lblInfoDevName";
            lblInfoDevName.Size = new System.Drawing.Size(184, 16);
            lblInfoDevName.TabIndex = 19;
            //
            // lblInfoDevNameVal
            //
            lblInfoDevNameVal.BackColor = System.Drawing.SystemColors.Control;
            lblInfoDevNameVal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblInfoDevNameVal.Location = new System.Drawing.Point(192, 40);
            lblInfoDevNameVal.Name = "lblInfoDevNameVal";
            lblInfoDevNameVal.Size = new System.Drawing.Size(144, 16);
            lblInfoDevNameVal.TabIndex = 20;
            //
            // lblInfoDevSnVal
            //
            lblInfoDevSnVal.BackColor = System.Drawing.SystemColors.Control;
            lblInfoDevSnVal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblInfoDevSnVal.Location = new System.Drawing.Point(192, 24);
            lblInfoDevSnVal.Name = "lblInfoDevSnVal";
            lblInfoDevSnVal.Size = new System.Drawing.Size(144, 16);
            lblInfoDevSnVal.TabIndex = 21;
            //
            // lblInfoDevSn
            //
            lblInfoDevSn.BackColor = System.Drawing.SystemColors.Control;
            lblInfoDevSn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblInfoDevSn.Location = new System.Drawing.Point(8, 24);
            lblInfoDevSn.Name = "lblInfoDevSn";
            lblInfoDevSn.Size = new System.Drawing.Size(184, 16);
            lblInfoDevSn.TabIndex = 23;
            //
            // btInfoOK
            //
            btInfoOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            btInfoOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btInfoOK.Location = new System.Drawing.Point(248, 80);
            btInfoOK.Name = "btInfoOK";
            btInfoOK.Size = new System.Drawing.Size(75, 20);
            btInfoOK.TabIndex = 4;
            btInfoOK.Text = "OK";
            btInfoOK.Click += new System.EventHandler(btInfoOK_Click);
            //
            // labelInfo
            //
            labelInfo.BackColor = System.Drawing.SystemColors.ActiveCaption;
            labelInfo.Dock = System.Windows.Forms.DockStyle.Top;
            labelInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            labelInfo.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            labelInfo.Location = new System.Drawing.Point(0, 0);
            labelInfo.Name = "labelInfo";
            labelInfo.Size = new System.Drawing.Size(334, 16);
            labelInfo.TabIndex = 3;
            labelInfo.Text = "Info";
            //
            // lblHerkunft
            //
            lblHerkunft.BackColor = System.Drawing.SystemColors.Control;
            lblHerkunft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblHerkunft.Location = new System.Drawing.Point(8, 72);
            lblHerkunft.Name = "lblHerkunft";
            lblHerkunft.Size = new System.Drawing.Size(328, 16);
            lblHerkunft.TabIndex = 25;
            lblHerkunft.Visible = false;
            //
            // panelZoomsettings
            //
            panelZoomsettings.BackColor = System.Drawing.SystemColors.Control;
            panelZoomsettings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelZoomsettings.Controls.Add(gbZoomsettingsAmplitude);
            panelZoomsettings.Controls.Add(gbZoomsettingsDistance);
            panelZoomsettings.Controls.Add(btZoomsettingsCancel);
            panelZoomsettings.Controls.Add(btZoomsettingsOK);
            panelZoomsettings.Controls.Add(lblZoomsettings);
            panelZoomsettings.Location = new System.Drawing.Point(70, 90);
            panelZoomsettings.Name = "panelZoomsettings";
            panelZoomsettings.Size = new System.Drawing.Size(312, 128);
            panelZoomsettings.TabIndex = 68;
            panelZoomsettings.Visible = false;
            //
            // gbZoomsettingsAmplitude
            //
            gbZoomsettingsAmplitude.Controls.Add(lblZoomsettingsAmplitudeToUnit);
            gbZoomsettingsAmplitude.Controls.Add(lblZoomsettingsAmplitudeFromUnit);
            gbZoomsettingsAmplitude.Controls.Add(lblZoomsettingsAmplitudeTo);
            gbZoomsettingsAmplitude.Controls.Add(lblZoomsettingsAmplitudeFrom);
            gbZoomsettingsAmplitude.Controls.Add(tbZoomsettingsAmplitudeFrom);
            gbZoomsettingsAmplitude.Controls.Add(tbZoomsettingsAmplitudeTo);
            gbZoomsettingsAmplitude.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            gbZoomsettingsAmplitude.Location = new System.Drawing.Point(8, 24);
            gbZoomsettingsAmplitude.Name = "gbZoomsettingsAmplitude";
            gbZoomsettingsAmplitude.Size = new System.Drawing.Size(144, 72);
            gbZoomsettingsAmplitude.TabIndex = 0;
            gbZoomsettingsAmplitude.TabStop = false;
            gbZoomsettingsAmplitude.Text = "Amplitude";
            //
            // lblZoomsettingsAmplitudeToUnit
            //
            lblZoomsettingsAmplitudeToUnit.BackColor = System.Drawing.SystemColors.Control;
            lblZoomsettingsAmplitudeToUnit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblZoomsettingsAmplitudeToUnit.Location = new System.Drawing.Point(112, 38);
            lblZoomsettingsAmplitudeToUnit.Name = "lblZoomsettingsAmplitudeToUnit";
            lblZoomsettingsAmplitudeToUnit.Size = new System.Drawing.Size(24, 24);
            lblZoomsettingsAmplitudeToUnit.TabIndex = 6;
            lblZoomsettingsAmplitudeToUnit.Text = "V";
            lblZoomsettingsAmplitudeToUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // lblZoomsettingsAmplitudeFromUnit
            //
            lblZoomsettingsAmplitudeFromUnit.BackColor = System.Drawing.SystemColors.Control;
            lblZoomsettingsAmplitudeFromUnit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblZoomsettingsAmplitudeFromUnit.Location = new System.Drawing.Point(112, 14);
            lblZoomsettingsAmplitudeFromUnit.Name = "lblZoomsettingsAmplitudeFromUnit";
            lblZoomsettingsAmplitudeFromUnit.Size = new System.Drawing.Size(24, 24);
            lblZoomsettingsAmplitudeFromUnit.TabIndex = 5;
            lblZoomsettingsAmplitudeFromUnit.Text = "V";
            lblZoomsettingsAmplitudeFromUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // lblZoomsettingsAmplitudeTo
            //
            lblZoomsettingsAmplitudeTo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblZoomsettingsAmplitudeTo.Location = new System.Drawing.Point(8, 38);
            lblZoomsettingsAmplitudeTo.Name = "lblZoomsettingsAmplitudeTo";
            lblZoomsettingsAmplitudeTo.Size = new System.Drawing.Size(48, 24);
            lblZoomsettingsAmplitudeTo.TabIndex = 4;
            lblZoomsettingsAmplitudeTo.Text = "To";
            lblZoomsettingsAmplitudeTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lblZoomsettingsAmplitudeFrom
            //
            lblZoomsettingsAmplitudeFrom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblZoomsettingsAmplitudeFrom.Location = new System.Drawing.Point(8, 14);
            lblZoomsettingsAmplitudeFrom.Name = "lblZoomsettingsAmplitudeFrom";
            lblZoomsettingsAmplitudeFrom.Size = new System.Drawing.Size(48, 24);
            lblZoomsettingsAmplitudeFrom.TabIndex = 3;
            lblZoomsettingsAmplitudeFrom.Text = "From";
            lblZoomsettingsAmplitudeFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // tbZoomsettingsAmplitudeFrom
            //
            tbZoomsettingsAmplitudeFrom.Location = new System.Drawing.Point(56, 16);
            tbZoomsettingsAmplitudeFrom.Name = "tbZoomsettingsAmplitudeFrom";
            tbZoomsettingsAmplitudeFrom.Size = new System.Drawing.Size(56, 20);
            tbZoomsettingsAmplitudeFrom.TabIndex = 0;
            tbZoomsettingsAmplitudeFrom.Text = "From";
            //
            // tbZoomsettingsAmplitudeTo
            //
            tbZoomsettingsAmplitudeTo.Location = new System.Drawing.Point(56, 40);
            tbZoomsettingsAmplitudeTo.Name = "tbZoomsettingsAmplitudeTo";
            tbZoomsettingsAmplitudeTo.Size = new System.Drawing.Size(56, 20);
            tbZoomsettingsAmplitudeTo.TabIndex = 1;
            tbZoomsettingsAmplitudeTo.Text = "To";
            //
            // gbZoomsettingsDistance
            //
            gbZoomsettingsDistance.Controls.Add(lblZoomsettingsDistanceToUnit);
            gbZoomsettingsDistance.Controls.Add(lblZoomsettingsDistanceFromUnit);
            gbZoomsettingsDistance.Controls.Add(lblZoomsettingsDistanceTo);
            gbZoomsettingsDistance.Controls.Add(lblZoomsettingsDistanceFrom);
            gbZoomsettingsDistance.Controls.Add(tbZoomsettingsDistanceFrom);
            gbZoomsettingsDistance.Controls.Add(tbZoomsettingsDistanceTo);
            gbZoomsettingsDistance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            gbZoomsettingsDistance.Location = new System.Drawing.Point(160, 24);
            gbZoomsettingsDistance.Name = "gbZoomsettingsDistance";
            gbZoomsettingsDistance.Size = new System.Drawing.Size(144, 72);
            gbZoomsettingsDistance.TabIndex = 1;
            gbZoomsettingsDistance.TabStop = false;
            gbZoomsettingsDistance.Text = "Distance";
            //
            // lblZoomsettingsDistanceToUnit
            //
            lblZoomsettingsDistanceToUnit.BackColor = System.Drawing.SystemColors.Control;
            lblZoomsettingsDistanceToUnit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblZoomsettingsDistanceToUnit.Location = new System.Drawing.Point(112, 38);
            lblZoomsettingsDistanceToUnit.Name = "lblZoomsettingsDistanceToUnit";
            lblZoomsettingsDistanceToUnit.Size = new System.Drawing.Size(24, 24);
            lblZoomsettingsDistanceToUnit.TabIndex = 6;
            lblZoomsettingsDistanceToUnit.Text = "m";
            lblZoomsettingsDistanceToUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // lblZoomsettingsDistanceFromUnit
            //
            lblZoomsettingsDistanceFromUnit.BackColor = System.Drawing.SystemColors.Control;
            lblZoomsettingsDistanceFromUnit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblZoomsettingsDistanceFromUnit.Location = new System.Drawing.Point(112, 14);
            lblZoomsettingsDistanceFromUnit.Name = "lblZoomsettingsDistanceFromUnit";
            lblZoomsettingsDistanceFromUnit.Size = new System.Drawing.Size(24, 24);
            lblZoomsettingsDistanceFromUnit.TabIndex = 5;
            lblZoomsettingsDistanceFromUnit.Text = "m";
            lblZoomsettingsDistanceFromUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // lblZoomsettingsDistanceTo
            //
            lblZoomsettingsDistanceTo.BackColor = System.Drawing.SystemColors.Control;
            lblZoomsettingsDistanceTo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblZoomsettingsDistanceTo.Location = new System.Drawing.Point(8, 38);
            lblZoomsettingsDistanceTo.Name = "lblZoomsettingsDistanceTo";
            lblZoomsettingsDistanceTo.Size = new System.Drawing.Size(48, 24);
            lblZoomsettingsDistanceTo.TabIndex = 2;
            lblZoomsettingsDistanceTo.Text = "To";
            lblZoomsettingsDistanceTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lblZoomsettingsDistanceFrom
            //
            lblZoomsettingsDistanceFrom.BackColor = System.Drawing.SystemColors.Control;
            lblZoomsettingsDistanceFrom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblZoomsettingsDistanceFrom.Location = new System.Drawing.Point(8, 14);
            lblZoomsettingsDistanceFrom.Name = "lblZoomsettingsDistanceFrom";
            lblZoomsettingsDistanceFrom.Size = new System.Drawing.Size(48, 24);
            lblZoomsettingsDistanceFrom.TabIndex = 1;
            lblZoomsettingsDistanceFrom.Text = "From";
            lblZoomsettingsDistanceFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // tbZoomsettingsDistanceFrom
            //
            tbZoomsettingsDistanceFrom.Location = new System.Drawing.Point(56, 16);
            tbZoomsettingsDistanceFrom.Name = "tbZoomsettingsDistanceFrom";
            tbZoomsettingsDistanceFrom.Size = new System.Drawing.Size(56, 20);
            tbZoomsettingsDistanceFrom.TabIndex = 0;
            tbZoomsettingsDistanceFrom.Text = "From";
            //
            // tbZoomsettingsDistanceTo
            //
            tbZoomsettingsDistanceTo.Location = new System.Drawing.Point(56, 40);
            tbZoomsettingsDistanceTo.Name = "tbZoomsettingsDistanceTo";
            tbZoomsettingsDistanceTo.Size = new System.Drawing.Size(56, 20);
            tbZoomsettingsDistanceTo.TabIndex = 1;
            tbZoomsettingsDistanceTo.Text = "To";
            //
            // btZoomsettingsCancel
            //
            btZoomsettingsCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btZoomsettingsCancel.Location = new System.Drawing.Point(232, 104);
            btZoomsettingsCancel.Name = "btZoomsettingsCancel";
            btZoomsettingsCancel.Size = new System.Drawing.Size(75, 20);
            btZoomsettingsCancel.TabIndex = 3;
            btZoomsettingsCancel.Text = "Abbruch";
            btZoomsettingsCancel.Click += new System.EventHandler(btZoomsettingsCancel_Click);
            //
            // btZoomsettingsOK
            //
            btZoomsettingsOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btZoomsettingsOK.Location = new System.Drawing.Point(144, 104);
            btZoomsettingsOK.Name = "btZoomsettingsOK";
            btZoomsettingsOK.Size = new System.Drawing.Size(75, 20);
            btZoomsettingsOK.TabIndex = 2;
            btZoomsettingsOK.Text = "OK";
            btZoomsettingsOK.Click += new System.EventHandler(btZoomsettingsOK_Click);
            //
            // lblZoomsettings
            //
            lblZoomsettings.BackColor = System.Drawing.SystemColors.ActiveCaption;
            lblZoomsettings.Dock = System.Windows.Forms.DockStyle.Top;
            lblZoomsettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblZoomsettings.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            lblZoomsettings.Location = new System.Drawing.Point(0, 0);
            lblZoomsettings.Name = "lblZoomsettings";
            lblZoomsettings.Size = new System.Drawing.Size(310, 16);
            lblZoomsettings.TabIndex = 5;
            lblZoomsettings.Text = "ZoomSettings";
            //
            // vScrollBar1
            //
            vScrollBar1.Cursor = System.Windows.Forms.Cursors.NoMoveVert;
            vScrollBar1.Location = new System.Drawing.Point(10, 75);
            vScrollBar1.Name = "vScrollBar1";
            vScrollBar1.Size = new System.Drawing.Size(15, 435);
            vScrollBar1.TabIndex = 28;
            vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(vScrollBar1_Scroll);
            vScrollBar1.VisibleChanged += new System.EventHandler(scrollBars_VisibleChanged);
            vScrollBar1.KeyDown += new System.Windows.Forms.KeyEventHandler(controlsPanelBitmap_KeyDown);
            vScrollBar1.KeyUp += new System.Windows.Forms.KeyEventHandler(controlsPanelBitmap_KeyUp);
            vScrollBar1.MouseEnter += new System.EventHandler(scrollBars_MouseEnter);
            vScrollBar1.MouseLeave += new System.EventHandler(scrollBars_MouseLeave);
            //
            // hScrollBar1
            //
            hScrollBar1.Cursor = System.Windows.Forms.Cursors.NoMoveHoriz;
            hScrollBar1.Location = new System.Drawing.Point(55, 520);
            hScrollBar1.Maximum = 50;
            hScrollBar1.Minimum = 1;
            hScrollBar1.Name = "hScrollBar1";
            hScrollBar1.Size = new System.Drawing.Size(620, 15);
            hScrollBar1.SmallChange = 0;
            hScrollBar1.TabIndex = 29;
            hScrollBar1.Value = 41;
            hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(hScrollBar1_Scroll);
            hScrollBar1.VisibleChanged += new System.EventHandler(scrollBars_VisibleChanged);
            hScrollBar1.KeyDown += new System.Windows.Forms.KeyEventHandler(controlsPanelBitmap_KeyDown);
            hScrollBar1.KeyUp += new System.Windows.Forms.KeyEventHandler(controlsPanelBitmap_KeyUp);
            hScrollBar1.MouseEnter += new System.EventHandler(scrollBars_MouseEnter);
            hScrollBar1.MouseLeave += new System.EventHandler(scrollBars_MouseLeave);
            //
            // cbHold
            //
            cbHold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            cbHold.BackColor = System.Drawing.Color.White;
            cbHold.Location = new System.Drawing.Point(605, 538);
            cbHold.Name = "cbHold";
            cbHold.Size = new System.Drawing.Size(105, 28);
            cbHold.TabIndex = 38;
            cbHold.Text = "Kurven halten";
            cbHold.UseVisualStyleBackColor = false;
            cbHold.CheckedChanged += new System.EventHandler(cbHold_CheckedChanged);
            cbHold.Click += new System.EventHandler(cbHold_Click);
            cbHold.KeyDown += new System.Windows.Forms.KeyEventHandler(controlsPanelBitmap_KeyDown);
            cbHold.KeyUp += new System.Windows.Forms.KeyEventHandler(controlsPanelBitmap_KeyUp);
            //
            // lblDatum
            //
            lblDatum.BackColor = System.Drawing.Color.White;
            lblDatum.Location = new System.Drawing.Point(5, 5);
            lblDatum.Name = "lblDatum";
            lblDatum.Size = new System.Drawing.Size(85, 25);
            lblDatum.TabIndex = 48;
            lblDatum.Text = "lblDatum";
            lblDatum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // trackBarSelectShotNr
            //
            trackBarSelectShotNr.AutoSize = false;
            trackBarSelectShotNr.LargeChange = 10;
            trackBarSelectShotNr.Location = new System.Drawing.Point(60, 35);
            trackBarSelectShotNr.Minimum = 1;
            trackBarSelectShotNr.Name = "trackBarSelectShotNr";
            trackBarSelectShotNr.Size = new System.Drawing.Size(610, 20);
            trackBarSelectShotNr.TabIndex = 50;
            trackBarSelectShotNr.Value = 1;
            trackBarSelectShotNr.Scroll += new System.EventHandler(trackBarSelectShotNr_Scroll);
            trackBarSelectShotNr.VisibleChanged += new System.EventHandler(scrollBars_VisibleChanged);
            trackBarSelectShotNr.MouseDown += new System.Windows.Forms.MouseEventHandler(trackBarSelectShotNr_MouseDown);
            trackBarSelectShotNr.MouseMove += new System.Windows.Forms.MouseEventHandler(trackBarSelectShotNr_MouseMove);
            trackBarSelectShotNr.MouseUp += new System.Windows.Forms.MouseEventHandler(trackBarSelectShotNr_MouseUp);
            //
            // timerShowContextMenu
            //
            timerShowContextMenu.Interval = 250;
            timerShowContextMenu.Tick += new System.EventHandler(timerShowContextMenu_Tick);
            //
            // cmPanelBitmap
            //
            cmPanelBitmap.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            menuItemZoomSettings,
            menuItemZoomIn,
            menuItemZoomOut,
            menuItemUnZoom,
            menuItem1,
            miFile,
            miLoadFromDevice,
            menuItem2,
            miCurve,
            miSpeed,
            miOptions,
            miTimeScroll,
            menuItem3,
            miFilePrint,
            miInfo});
            //
            // menuItemZoomSettings
            //
            menuItemZoomSettings.Index = 0;
            menuItemZoomSettings.Text = "Zoomeinstellungen";
            menuItemZoomSettings.Click += new System.EventHandler(menuItemZoomSettings_Click);

            //
            // menuItemZoomIn
            //
            menuItemZoomIn.Index = 1;
            menuItemZoomIn.Text = "Zoom +";
            menuItemZoomIn.Click += new System.EventHandler(btZoomIn_Click);
            //
            // menuItemZoomOut
            //
            menuItemZoomOut.Index = 2;
            menuItemZoomOut.Text = "Zoom -";
            menuItemZoomOut.Click += new System.EventHandler(btZoomOut_Click);
            //
            // menuItemUnZoom
            //
            menuItemUnZoom.Index = 3;
            menuItemUnZoom.Text = "Unzoom";
            menuItemUnZoom.Click += new System.EventHandler(bt100Percent_Click);
            //
            // menuItem1
            //
            menuItem1.Index = 4;
            menuItem1.Text = "-";
            //
            // miFile
            //
            miFile.Index = 5;
            miFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            miFileNew,
            miFileOpen,
            miFileSaveAs});
            miFile.Text = "Datei";
            //
            // miFileNew
            //
            miFileNew.Index = 0;
            miFileNew.Text = "Neu";
            miFileNew.Click += new System.EventHandler(miFileNew_Click);
            //
            // miFileOpen
            //
            miFileOpen.Index = 1;
            miFileOpen.Text = "Laden";
            miFileOpen.Click += new System.EventHandler(miFileOpen_Click);
            //
            // miFileSaveAs
            //
            miFileSaveAs.Index = 2;
            miFileSaveAs.Text = "Speichern unter";
            miFileSaveAs.Click += new System.EventHandler(miFileSaveAs_Click);
            //
            // miLoadFromDevice
            //
            miLoadFromDevice.Index = 6;
            miLoadFromDevice.Text = "Aus dem Gerät laden";
            miLoadFromDevice.Visible = false;
            miLoadFromDevice.Click += new System.EventHandler(miLoadFromDevice_Click);
            //
            // menuItem2
            //
            menuItem2.Index = 7;
            menuItem2.Text = "-";
            //
            // miCurve
            //
            miCurve.Index = 8;
            miCurve.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            miEchoCurveAct,
            miDetectionCurveAct,
            miErrorCurveAct,
            miEchoCurveLog,
            miRawCurveAct,
            miOverfill,
            miRawCurveVolt,
            miBaselineVolt,
            miDifferenceBaselineVolt,
            miDetectionVolt,
            miSeparatorInit,
            miEchoCurveComparison});
            miCurve.Text = "Kurvenauswahl";
            //
            // miEchoCurveAct
            //
            miEchoCurveAct.Index = 0;
            miEchoCurveAct.Text = "Echokurve";
            miEchoCurveAct.Click += new System.EventHandler(miEchoCurveAct_Click);
            //
            // miDetectionCurveAct
            //
            miDetectionCurveAct.Index = 1;
            miDetectionCurveAct.Text = "Detektionskurve";
            miDetectionCurveAct.Click += new System.EventHandler(miDetectionCurveAct_Click);
            //
            // miErrorCurveAct
            //
            miErrorCurveAct.Index = 2;
            miErrorCurveAct.Text = "Störsignalausblendung";
            miErrorCurveAct.Click += new System.EventHandler(miErrorCurveAct_Click);
            //
            // miEchoCurveLog
            //
            miEchoCurveLog.Index = 3;
            miEchoCurveLog.Text = "Log. Echokurve";
            miEchoCurveLog.Click += new System.EventHandler(miEchoCurveLog_Click);
            //
            // miRawCurveAct
            //
            miRawCurveAct.Index = 4;
            miRawCurveAct.Text = "Rohwertkurve";
            miRawCurveAct.Click += new System.EventHandler(miRawCurveAct_Click);
            //
            // miOverfill
            //
            miOverfill.Index = 5;
            miOverfill.Text = "Überfüllsicherheit";
            miOverfill.Click += new System.EventHandler(miOverfill_Click);
            //
            // miRawCurveVolt
            //
            miRawCurveVolt.Index = 6;
            miRawCurveVolt.Text = "Echokurve";
            miRawCurveVolt.Click += new System.EventHandler(miRawCurveVolt_Click);
            //
            // miBaselineVolt
            //
            miBaselineVolt.Index = 7;
            miBaselineVolt.Text = "Basislinie";
            miBaselineVolt.Click += new System.EventHandler(miBaseline_Click);
            //
            // miDifferenceBaselineVolt
            //
            miDifferenceBaselineVolt.Index = 8;
            miDifferenceBaselineVolt.Text = "Basislinie (dif)";
            miDifferenceBaselineVolt.Click += new System.EventHandler(miDifferenceBaseline_Click);
            //
            // miDetectionVolt
            //
            miDetectionVolt.Index = 9;
            miDetectionVolt.Text = "Detektionskurve";
            miDetectionVolt.Click += new System.EventHandler(miDetectionVolt_Click);
            //
            // miSeparatorInit
            //
            miSeparatorInit.Index = 10;
            miSeparatorInit.Text = "-";
            miSeparatorInit.Visible = false;
            //
            // miEchoCurveComparison
            //
            miEchoCurveComparison.Index = 11;
            miEchoCurveComparison.Text = "Echokurve der Inbetriebnahme";
            miEchoCurveComparison.Visible = false;
            miEchoCurveComparison.Click += new System.EventHandler(miEchoCurveComparison_Click);
            //
            // miSpeed
            //
            miSpeed.Index = 9;
            miSpeed.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            miSpeedSlow,
            miSpeedMedium,
            miSpeedFast});
            miSpeed.Text = "Abspielgeschwindigkeit";
            //
            // miSpeedSlow
            //
            miSpeedSlow.Index = 0;
            miSpeedSlow.RadioCheck = true;
            miSpeedSlow.Text = "Langsam";
            miSpeedSlow.Click += new System.EventHandler(miSpeedSlow_Click);
            //
            // miSpeedMedium
            //
            miSpeedMedium.Index = 1;
            miSpeedMedium.RadioCheck = true;
            miSpeedMedium.Text = "Mittel";
            miSpeedMedium.Click += new System.EventHandler(miSpeedMedium_Click);
            //
            // miSpeedFast
            //
            miSpeedFast.Checked = true;
            miSpeedFast.Index = 2;
            miSpeedFast.RadioCheck = true;
            miSpeedFast.Text = "Schnell";
            miSpeedFast.Click += new System.EventHandler(miSpeedFast_Click);
            //
            // miOptions
            //
            miOptions.Index = 10;
            miOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            miOptionsHighres,
            miOptionsEchodata,
            miOptionsExtended,
            miUnit,
            miOptionsLegende,
            miSplitterFocus,
            miFocusArea});
            miOptions.Text = "Darsteloptionen";
            //
            // miOptionsHighres
            //
            miOptionsHighres.Index = 0;
            miOptionsHighres.Text = "Hochauflösend";
            miOptionsHighres.Click += new System.EventHandler(miOptionsHighres_Click);
            //
            // miOptionsEchodata
            //
            miOptionsEchodata.Checked = true;
            miOptionsEchodata.Index = 1;
            miOptionsEchodata.Text = "Echodaten";
            miOptionsEchodata.Click += new System.EventHandler(miOptionsEchodata_Click);
            //
            // miOptionsExtended
            //
            miOptionsExtended.Index = 2;
            miOptionsExtended.Text = "Erweitertet Darstellungsberiech";
            miOptionsExtended.Click += new System.EventHandler(miOptionsExtended_Click);
            //
            // miUnit
            //
            miUnit.Index = 3;
            miUnit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            miUnitM,
            miUnitFt});
            miUnit.Text = "Längeneinheit";
            miUnit.Visible = false;
            //
            // miUnitM
            //
            miUnitM.Checked = true;
            miUnitM.Index = 0;
            miUnitM.RadioCheck = true;
            miUnitM.Text = "m";
            miUnitM.Click += new System.EventHandler(miUnitM_Click);
            //
            // miUnitFt
            //
            miUnitFt.Index = 1;
            miUnitFt.RadioCheck = true;
            miUnitFt.Text = "ft";
            miUnitFt.Click += new System.EventHandler(miUnitFt_Click);
            //
            // miOptionsLegende
            //
            miOptionsLegende.Checked = true;
            miOptionsLegende.Index = 4;
            miOptionsLegende.Text = "Legende";
            miOptionsLegende.Click += new System.EventHandler(miOptionsLegende_Click);
            //
            // miSplitterFocus
            //
            miSplitterFocus.Index = 5;
            miSplitterFocus.Text = "-";
            //
            // miFocusArea
            //
            miFocusArea.Index = 6;
            miFocusArea.Text = "Fokusierbereich";
            miFocusArea.Click += new System.EventHandler(miFocusArea_Click);
            //
            // miTimeScroll
            //
            miTimeScroll.Index = 11;
            miTimeScroll.Text = "Scrollfunktion";
            miTimeScroll.Click += new System.EventHandler(miTimeScroll_Click);
            //
            // menuItem3
            //
            menuItem3.Index = 12;
            menuItem3.Text = "-";
            //
            // miFilePrint
            //
            miFilePrint.Index = 13;
            miFilePrint.Text = "Ausschnitt Drucken";
            miFilePrint.Click += new System.EventHandler(miFilePrint_Click);
            //
            // miInfo
            //
            miInfo.Index = 14;
            miInfo.Text = "Info";
            miInfo.Click += new System.EventHandler(miInfo_Click);
            //
            // timerPlay
            //
            timerPlay.Tick += new System.EventHandler(timerPlay_Tick);
            //
            // panelPlayRecordStop
            //
            panelPlayRecordStop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelPlayRecordStop.BackgroundImage")));
            panelPlayRecordStop.Controls.Add(btRecord2);
            panelPlayRecordStop.Controls.Add(btStop2);
            panelPlayRecordStop.Controls.Add(btPlay2);
            panelPlayRecordStop.Location = new System.Drawing.Point(395, 5);
            panelPlayRecordStop.Name = "panelPlayRecordStop";
            panelPlayRecordStop.Size = new System.Drawing.Size(61, 21);
            panelPlayRecordStop.TabIndex = 51;
            //
            // btRecord2
            //
            btRecord2.BackColor = System.Drawing.Color.Transparent;
            btRecord2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btRecord2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btRecord2.ForeColor = System.Drawing.Color.Transparent;
            btRecord2.Image = ((System.Drawing.Image)(resources.GetObject("btRecord2.Image")));
            btRecord2.Location = new System.Drawing.Point(21, 1);
            btRecord2.Name = "btRecord2";
            btRecord2.Size = new System.Drawing.Size(18, 18);
            btRecord2.TabIndex = 14;
            btRecord2.UseVisualStyleBackColor = false;
            btRecord2.Click += new System.EventHandler(btRecord2_Click);
            btRecord2.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btRecord2.MouseHover += new System.EventHandler(bt_MouseHover);
            btRecord2.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // btStop2
            //
            btStop2.BackColor = System.Drawing.Color.Transparent;
            btStop2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btStop2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btStop2.ForeColor = System.Drawing.Color.Transparent;
            btStop2.Image = ((System.Drawing.Image)(resources.GetObject("btStop2.Image")));
            btStop2.Location = new System.Drawing.Point(41, 1);
            btStop2.Name = "btStop2";
            btStop2.Size = new System.Drawing.Size(18, 18);
            btStop2.TabIndex = 13;
            btStop2.UseVisualStyleBackColor = false;
            btStop2.Click += new System.EventHandler(btStop_Click);
            btStop2.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btStop2.MouseHover += new System.EventHandler(bt_MouseHover);
            btStop2.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // btPlay2
            //
            btPlay2.BackColor = System.Drawing.Color.Transparent;
            btPlay2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btPlay2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btPlay2.ForeColor = System.Drawing.Color.Transparent;
            btPlay2.Image = ((System.Drawing.Image)(resources.GetObject("btPlay2.Image")));
            btPlay2.Location = new System.Drawing.Point(1, 1);
            btPlay2.Name = "btPlay2";
            btPlay2.Size = new System.Drawing.Size(18, 18);
            btPlay2.TabIndex = 12;
            btPlay2.UseVisualStyleBackColor = false;
            btPlay2.Click += new System.EventHandler(btPlay_Click);
            btPlay2.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btPlay2.MouseHover += new System.EventHandler(bt_MouseHover);
            btPlay2.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // timerNoDblClick
            //
            timerNoDblClick.Interval = 250;
            timerNoDblClick.Tick += new System.EventHandler(timerNoDblClick_Tick);
            //
            // lblToolTip
            //
            lblToolTip.AutoSize = true;
            lblToolTip.BackColor = System.Drawing.SystemColors.Control;
            lblToolTip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lblToolTip.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblToolTip.Location = new System.Drawing.Point(590, 10);
            lblToolTip.Name = "lblToolTip";
            lblToolTip.Size = new System.Drawing.Size(55, 15);
            lblToolTip.TabIndex = 52;
            lblToolTip.Text = "lblToolTip";
            lblToolTip.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblToolTip.Visible = false;
            //
            // timerToolTip
            //
            timerToolTip.Tick += new System.EventHandler(timerToolTip_Tick);
            //
            // buttonKeyControls
            //
            buttonKeyControls.BackColor = System.Drawing.SystemColors.Highlight;
            buttonKeyControls.Location = new System.Drawing.Point(75, 95);
            buttonKeyControls.Name = "buttonKeyControls";
            buttonKeyControls.Size = new System.Drawing.Size(35, 10);
            buttonKeyControls.TabIndex = 79;
            buttonKeyControls.Text = "button1";
            buttonKeyControls.UseVisualStyleBackColor = false;
            buttonKeyControls.KeyDown += new System.Windows.Forms.KeyEventHandler(controlsPanelBitmap_KeyDown);
            buttonKeyControls.KeyUp += new System.Windows.Forms.KeyEventHandler(controlsPanelBitmap_KeyUp);
            //
            // panelBtLoad
            //
            panelBtLoad.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelBtLoad.BackgroundImage")));
            panelBtLoad.Controls.Add(btLoadFromDevice);
            panelBtLoad.Location = new System.Drawing.Point(520, 5);
            panelBtLoad.Name = "panelBtLoad";
            panelBtLoad.Size = new System.Drawing.Size(21, 21);
            panelBtLoad.TabIndex = 80;
            panelBtLoad.Visible = false;
            //
            // btLoadFromDevice
            //
            btLoadFromDevice.BackColor = System.Drawing.Color.Transparent;
            btLoadFromDevice.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btLoadFromDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btLoadFromDevice.ForeColor = System.Drawing.Color.Transparent;
            btLoadFromDevice.Image = ((System.Drawing.Image)(resources.GetObject("btLoadFromDevice.Image")));
            btLoadFromDevice.Location = new System.Drawing.Point(1, 1);
            btLoadFromDevice.Name = "btLoadFromDevice";
            btLoadFromDevice.Size = new System.Drawing.Size(18, 18);
            btLoadFromDevice.TabIndex = 80;
            btLoadFromDevice.UseVisualStyleBackColor = false;
            btLoadFromDevice.Click += new System.EventHandler(miLoadFromDevice_Click);
            btLoadFromDevice.MouseLeave += new System.EventHandler(bt_MouseLeave);
            btLoadFromDevice.MouseHover += new System.EventHandler(bt_MouseHover);
            btLoadFromDevice.MouseMove += new System.Windows.Forms.MouseEventHandler(bt_MouseMove);
            //
            // panelX
            //
            panelX.BackColor = System.Drawing.Color.White;
            panelX.Location = new System.Drawing.Point(60, 495);
            panelX.Name = "panelX";
            panelX.Size = new System.Drawing.Size(610, 25);
            panelX.TabIndex = 30;
            panelX.Paint += new System.Windows.Forms.PaintEventHandler(panelX_Paint);
            //
            // panelDist
            //
            panelDist.BackColor = System.Drawing.Color.White;
            panelDist.Location = new System.Drawing.Point(65, 55);
            panelDist.Name = "panelDist";
            panelDist.Size = new System.Drawing.Size(600, 30);
            panelDist.TabIndex = 33;
            panelDist.Paint += new System.Windows.Forms.PaintEventHandler(panelDist_Paint);
            //
            // panelY2
            //
            panelY2.BackColor = System.Drawing.Color.White;

            panelY2.Location = new System.Drawing.Point(665, 85);
            panelY2.Name = "panelY2";
            panelY2.Size = new System.Drawing.Size(40, 415);
            panelY2.TabIndex = 32;
            panelY2.Visible = false;
            panelY2.Paint += new System.Windows.Forms.PaintEventHandler(panelY2_Paint);
            //
            // panelBitmap
            //
            panelBitmap.BackColor = System.Drawing.Color.White;
            panelBitmap.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            panelBitmap.Location = new System.Drawing.Point(70, 90);
            panelBitmap.Name = "panelBitmap";
            panelBitmap.Size = new System.Drawing.Size(590, 405);
            panelBitmap.TabIndex = 27;
            panelBitmap.Click += new System.EventHandler(panelBitmap_Click);
            panelBitmap.Paint += new System.Windows.Forms.PaintEventHandler(panelBitmap_Paint);
            panelBitmap.DoubleClick += new System.EventHandler(panelBitmap_DoubleClick);
            panelBitmap.MouseDown += new System.Windows.Forms.MouseEventHandler(panelBitmap_MouseDown);
            panelBitmap.MouseMove += new System.Windows.Forms.MouseEventHandler(panelBitmap_MouseMove);
            panelBitmap.MouseUp += new System.Windows.Forms.MouseEventHandler(panelBitmap_MouseUp);
            panelBitmap.Resize += new System.EventHandler(panelBitmap_Resize);
            //
            // panelY
            //
            panelY.BackColor = System.Drawing.Color.White;
            panelY.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            panelY.Location = new System.Drawing.Point(25, 85);
            panelY.Name = "panelY";
            panelY.Size = new System.Drawing.Size(40, 415);
            panelY.TabIndex = 31;
            panelY.Paint += new System.Windows.Forms.PaintEventHandler(panelY_Paint);
            //
            // CurveView
            //
            BackColor = System.Drawing.Color.White;
            Controls.Add(panelBtLoad);
            Controls.Add(panelZoomsettings);
            Controls.Add(panelInfo);
            Controls.Add(lblToolTip);
            Controls.Add(cbHold);
            Controls.Add(hScrollBar1);
            Controls.Add(trackBarSelectShotNr);
            Controls.Add(labelY2);
            Controls.Add(labelX);
            Controls.Add(labelY);
            Controls.Add(panelX);
            Controls.Add(panelPlayStop);
            Controls.Add(panel2);
            Controls.Add(panel1);
            Controls.Add(panelDist);
            Controls.Add(panelY2);
            Controls.Add(panelBitmap);
            Controls.Add(vScrollBar1);
            Controls.Add(lblDatum);
            Controls.Add(panelPlayRecordStop);
            Controls.Add(lblFile);
            Controls.Add(panelY);
            Controls.Add(buttonKeyControls);
            Name = "CurveView";
            Size = new System.Drawing.Size(710, 570);
            VisibleChanged += new System.EventHandler(CurveView_VisibleChanged);
            KeyDown += new System.Windows.Forms.KeyEventHandler(controlsPanelBitmap_KeyDown);
            KeyUp += new System.Windows.Forms.KeyEventHandler(controlsPanelBitmap_KeyUp);
            Resize += new System.EventHandler(CurveView_Resize);
            panelPlayStop.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panelInfo.ResumeLayout(false);
            panelZoomsettings.ResumeLayout(false);
            gbZoomsettingsAmplitude.ResumeLayout(false);
            gbZoomsettingsAmplitude.PerformLayout();
            gbZoomsettingsDistance.ResumeLayout(false);
            gbZoomsettingsDistance.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(trackBarSelectShotNr)).EndInit();
            panelPlayRecordStop.ResumeLayout(false);
            panelBtLoad.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
