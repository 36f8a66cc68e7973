namespace ZALVAREN.Comtest
{
    partial class FormSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZALVAREN.Comtest.FormSettings));
            this.groupBoxConnectType = new System.Windows.Forms.GroupBox();
            this.labelToolTipComportConnect = new System.Windows.Forms.Label();
            this.radioButtonUSBConnect = new System.Windows.Forms.RadioButton();
            this.radioButtonSIOConnect = new System.Windows.Forms.RadioButton();
            this.comboBoxConnectCOMPort = new System.Windows.Forms.ComboBox();
            this.checkBoxConnect2021 = new System.Windows.Forms.CheckBox();
            this.groupBoxSerialNumber = new System.Windows.Forms.GroupBox();
            this.buttonUSBDeviceBrowse = new System.Windows.Forms.Button();
            this.textBoxSerialNumber = new System.Windows.Forms.TextBox();
            this.radioButtonSerialNumberNot0 = new System.Windows.Forms.RadioButton();
            this.radioButtonSerialNumber0 = new System.Windows.Forms.RadioButton();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBoxHARTMasterAddress = new System.Windows.Forms.GroupBox();
            this.radioButtonHartSecondaryMaster = new System.Windows.Forms.RadioButton();
            this.radioButtonHartPrimaryMaster = new System.Windows.Forms.RadioButton();
            this.groupBoxI2CMode = new System.Windows.Forms.GroupBox();
            this.radioButtonI2CAsynchron = new System.Windows.Forms.RadioButton();
            this.radioButtonI2CNormal = new System.Windows.Forms.RadioButton();
            this.groupBoxVVOTunnel = new System.Windows.Forms.GroupBox();
            this.radioButtonForceVVOTunnel = new System.Windows.Forms.RadioButton();
            this.radioButtonAvoidVVOTunnel = new System.Windows.Forms.RadioButton();
            this.groupBoxSpeed = new System.Windows.Forms.GroupBox();
            this.lblResponsePollInterval = new System.Windows.Forms.Label();
            this.comboBoxRespPollInterval = new System.Windows.Forms.ComboBox();
            this.groupBoxSiemensLink = new System.Windows.Forms.GroupBox();
            this.numericUpDownSiemensLinkAddress = new System.Windows.Forms.NumericUpDown();
            this.radioButtonUseSiemensLink = new System.Windows.Forms.RadioButton();
            this.radioButtonNoSiemensLink = new System.Windows.Forms.RadioButton();
            this.groupBoxModbus = new System.Windows.Forms.GroupBox();
            this.labelToolTipComportModbus = new System.Windows.Forms.Label();
            this.lblModbusCOMPortHeadline = new System.Windows.Forms.Label();
            this.comboBoxModbusCOMPort = new System.Windows.Forms.ComboBox();
            this.lblModbusNumStopBitsHeadline = new System.Windows.Forms.Label();
            this.lblModbusParityHeadline = new System.Windows.Forms.Label();
            this.comboBoxModbusNumStopBits = new System.Windows.Forms.ComboBox();
            this.comboBoxModbusParity = new System.Windows.Forms.ComboBox();
            this.lblModbusBaudrateHeadline = new System.Windows.Forms.Label();
            this.comboBoxModbusBaudrate = new System.Windows.Forms.ComboBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxTCPIP = new System.Windows.Forms.GroupBox();
            this.buttonIPBrowse = new System.Windows.Forms.Button();
            this.labelIPAddr = new System.Windows.Forms.Label();
            this.textBoxIPAddr = new System.Windows.Forms.TextBox();
            this.groupBoxRS232 = new System.Windows.Forms.GroupBox();
            this.textBoxRS232SerialNumber = new System.Windows.Forms.TextBox();
            this.lblRS232SerialnumberHeadline = new System.Windows.Forms.Label();
            this.labelToolTipComportRS232 = new System.Windows.Forms.Label();
            this.lblRS232ParityHeadline = new System.Windows.Forms.Label();
            this.comboBoxRS232Parity = new System.Windows.Forms.ComboBox();
            this.lblRS232COMPortHeadline = new System.Windows.Forms.Label();
            this.comboBoxRS232COMPort = new System.Windows.Forms.ComboBox();
            this.lblRS232BaudrateHeadline = new System.Windows.Forms.Label();
            this.comboBoxRS232Baudrate = new System.Windows.Forms.ComboBox();
            this.GroupBoxMaxPacketSize = new System.Windows.Forms.GroupBox();
            this.textBoxLongVVOFrameResponse = new System.Windows.Forms.TextBox();
            this.lblLongVVOFrameResponse = new System.Windows.Forms.Label();
            this.lblLongVVOFrameRequest = new System.Windows.Forms.Label();
            this.textBoxLongVVOFrameRequest = new System.Windows.Forms.TextBox();
            this.textBoxShortVVOFrameResponse = new System.Windows.Forms.TextBox();
            this.lblShortVVOFrameResponse = new System.Windows.Forms.Label();
            this.lblShortVVOFrameRequest = new System.Windows.Forms.Label();
            this.textBoxShortVVOFrameRequest = new System.Windows.Forms.TextBox();
            this.radioButtonPacketSizeUserDefined = new System.Windows.Forms.RadioButton();
            this.radioButtonPacketSizeAccDeviceParameter = new System.Windows.Forms.RadioButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonIOLinkIPBrowse = new System.Windows.Forms.Button();
            this.buttonLDIPBrowse = new System.Windows.Forms.Button();
            this.groupBoxHartFskModem = new System.Windows.Forms.GroupBox();
            this.labelToolTipComportHartFsk = new System.Windows.Forms.Label();
            this.radioButtonUseHartFskModem = new System.Windows.Forms.RadioButton();
            this.radioButtonNoHartFskModem = new System.Windows.Forms.RadioButton();
            this.comboBoxHartFskCOMPort = new System.Windows.Forms.ComboBox();
            this.timerTooltipRefresh = new System.Windows.Forms.Timer(this.components);
            this.groupBoxIOLinkGateway = new System.Windows.Forms.GroupBox();
            this.textBoxIOLinkIPAddr = new System.Windows.Forms.TextBox();
            this.radioButtonIOLinkViaEthernet = new System.Windows.Forms.RadioButton();
            this.radioButtonIOLinkViaUsb = new System.Windows.Forms.RadioButton();
            this.groupBoxFFLinkingDevice = new System.Windows.Forms.GroupBox();
            this.labelIPAddrLD = new System.Windows.Forms.Label();
            this.textBoxIPAddrLD = new System.Windows.Forms.TextBox();
            this.groupBoxConnectType.SuspendLayout();
            this.groupBoxSerialNumber.SuspendLayout();
            this.groupBoxHARTMasterAddress.SuspendLayout();
            this.groupBoxI2CMode.SuspendLayout();
            this.groupBoxVVOTunnel.SuspendLayout();
            this.groupBoxSpeed.SuspendLayout();
            this.groupBoxSiemensLink.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSiemensLinkAddress)).BeginInit();
            this.groupBoxModbus.SuspendLayout();
            this.groupBoxTCPIP.SuspendLayout();
            this.groupBoxRS232.SuspendLayout();
            this.GroupBoxMaxPacketSize.SuspendLayout();
            this.groupBoxHartFskModem.SuspendLayout();
            this.groupBoxIOLinkGateway.SuspendLayout();
            this.groupBoxFFLinkingDevice.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxConnectType
            // 
            this.groupBoxConnectType.Controls.Add(this.labelToolTipComportConnect);
            this.groupBoxConnectType.Controls.Add(this.radioButtonUSBConnect);
            this.groupBoxConnectType.Controls.Add(this.radioButtonSIOConnect);
            this.groupBoxConnectType.Controls.Add(this.comboBoxConnectCOMPort);
            this.groupBoxConnectType.Controls.Add(this.checkBoxConnect2021);
            this.groupBoxConnectType.Location = new System.Drawing.Point(12, 12);
            this.groupBoxConnectType.Name = "groupBoxConnectType";
            this.groupBoxConnectType.Size = new System.Drawing.Size(255, 70);
            this.groupBoxConnectType.TabIndex = 0;
            this.groupBoxConnectType.TabStop = false;
            this.groupBoxConnectType.Text = "CONNECT type";
            // 
            // labelToolTipComportConnect
            // 
            this.labelToolTipComportConnect.AutoSize = true;
            this.labelToolTipComportConnect.BackColor = System.Drawing.SystemColors.Info;
            this.labelToolTipComportConnect.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelToolTipComportConnect.Location = new System.Drawing.Point(91, 9);
            this.labelToolTipComportConnect.Name = "labelToolTipComportConnect";
            this.labelToolTipComportConnect.Size = new System.Drawing.Size(67, 15);
            this.labelToolTipComportConnect.TabIndex = 36;
            this.labelToolTipComportConnect.Text = "labelToolTip";
            this.labelToolTipComportConnect.Visible = false;
            // 
            // radioButtonUSBConnect
            // 
            this.radioButtonUSBConnect.AutoSize = true;
            this.radioButtonUSBConnect.Location = new System.Drawing.Point(7, 42);
            this.radioButtonUSBConnect.Name = "radioButtonUSBConnect";
            this.radioButtonUSBConnect.Size = new System.Drawing.Size(117, 17);
            this.radioButtonUSBConnect.TabIndex = 2;
            this.radioButtonUSBConnect.TabStop = true;
            this.radioButtonUSBConnect.Text = "USB (CONNECT 4)";
            this.radioButtonUSBConnect.UseVisualStyleBackColor = true;
            // 
            // radioButtonSIOConnect
            // 
            this.radioButtonSIOConnect.AutoSize = true;
            this.radioButtonSIOConnect.Location = new System.Drawing.Point(7, 19);
            this.radioButtonSIOConnect.Name = "radioButtonSIOConnect";
            this.radioButtonSIOConnect.Size = new System.Drawing.Size(151, 17);
            this.radioButtonSIOConnect.TabIndex = 0;
            this.radioButtonSIOConnect.TabStop = true;
            this.radioButtonSIOConnect.Text = "COM port (CONNECT 2/3)";
            this.radioButtonSIOConnect.UseVisualStyleBackColor = true;
            this.radioButtonSIOConnect.CheckedChanged += new System.EventHandler(this.radioButtonSIOConnect_CheckedChanged);
            // 
            // comboBoxConnectCOMPort
            // 
            this.comboBoxConnectCOMPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConnectCOMPort.Enabled = false;
            this.comboBoxConnectCOMPort.Location = new System.Drawing.Point(164, 15);
            this.comboBoxConnectCOMPort.Name = "comboBoxConnectCOMPort";
            this.comboBoxConnectCOMPort.Size = new System.Drawing.Size(85, 21);
            this.comboBoxConnectCOMPort.TabIndex = 1;
            this.comboBoxConnectCOMPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxConnectCOMPort_SelectedIndexChanged);
            this.comboBoxConnectCOMPort.MouseEnter += new System.EventHandler(this.comboBoxConnectCOMPort_MouseEnter);
            this.comboBoxConnectCOMPort.MouseLeave += new System.EventHandler(this.comboBoxConnectCOMPort_MouseLeave);
            // 
            // checkBoxConnect2021
            // 
            this.checkBoxConnect2021.Location = new System.Drawing.Point(134, 34);
            this.checkBoxConnect2021.Name = "checkBoxConnect2021";
            this.checkBoxConnect2021.Size = new System.Drawing.Size(119, 34);
            this.checkBoxConnect2021.TabIndex = 3;
            this.checkBoxConnect2021.Text = "CONNECT 4-2021 via COM port";
            this.checkBoxConnect2021.UseVisualStyleBackColor = true;
            this.checkBoxConnect2021.CheckedChanged += new System.EventHandler(this.checkBoxConnect2021_CheckedChanged);
            // 
            // groupBoxSerialNumber
            // 
            this.groupBoxSerialNumber.Controls.Add(this.buttonUSBDeviceBrowse);
            this.groupBoxSerialNumber.Controls.Add(this.textBoxSerialNumber);
            this.groupBoxSerialNumber.Controls.Add(this.radioButtonSerialNumberNot0);
            this.groupBoxSerialNumber.Controls.Add(this.radioButtonSerialNumber0);
            this.groupBoxSerialNumber.Location = new System.Drawing.Point(11, 88);
            this.groupBoxSerialNumber.Name = "groupBoxSerialNumber";
            this.groupBoxSerialNumber.Size = new System.Drawing.Size(256, 70);
            this.groupBoxSerialNumber.TabIndex = 1;
            this.groupBoxSerialNumber.TabStop = false;
            this.groupBoxSerialNumber.Text = "USB device selection";
            // 
            // buttonUSBDeviceBrowse
            // 
            this.buttonUSBDeviceBrowse.Enabled = false;
            this.buttonUSBDeviceBrowse.Location = new System.Drawing.Point(224, 39);
            this.buttonUSBDeviceBrowse.Name = "buttonUSBDeviceBrowse";
            this.buttonUSBDeviceBrowse.Size = new System.Drawing.Size(23, 23);
            this.buttonUSBDeviceBrowse.TabIndex = 7;
            this.buttonUSBDeviceBrowse.Text = "...";
            this.toolTip1.SetToolTip(this.buttonUSBDeviceBrowse, "Browse");
            this.buttonUSBDeviceBrowse.UseVisualStyleBackColor = true;
            this.buttonUSBDeviceBrowse.Click += new System.EventHandler(this.buttonUSBDeviceBrowse_Click);
            // 
            // textBoxSerialNumber
            // 
            this.textBoxSerialNumber.Enabled = false;
            this.textBoxSerialNumber.Location = new System.Drawing.Point(149, 41);
            this.textBoxSerialNumber.MaxLength = 10;
            this.textBoxSerialNumber.Name = "textBoxSerialNumber";
            this.textBoxSerialNumber.Size = new System.Drawing.Size(69, 20);
            this.textBoxSerialNumber.TabIndex = 6;
            this.textBoxSerialNumber.Text = "1234567890";
            this.textBoxSerialNumber.TextChanged += new System.EventHandler(this.textBoxSerialNumber_TextChanged);
            // 
            // radioButtonSerialNumberNot0
            // 
            this.radioButtonSerialNumberNot0.AutoSize = true;
            this.radioButtonSerialNumberNot0.Location = new System.Drawing.Point(6, 42);
            this.radioButtonSerialNumberNot0.Name = "radioButtonSerialNumberNot0";
            this.radioButtonSerialNumberNot0.Size = new System.Drawing.Size(146, 17);
            this.radioButtonSerialNumberNot0.TabIndex = 5;
            this.radioButtonSerialNumberNot0.TabStop = true;
            this.radioButtonSerialNumberNot0.Text = "Selected by serial number";
            this.radioButtonSerialNumberNot0.UseVisualStyleBackColor = true;
            this.radioButtonSerialNumberNot0.CheckedChanged += new System.EventHandler(this.radioButtonSerialNumberNot0_CheckedChanged);
            // 
            // radioButtonSerialNumber0
            // 
            this.radioButtonSerialNumber0.AutoSize = true;
            this.radioButtonSerialNumber0.Location = new System.Drawing.Point(6, 19);
            this.radioButtonSerialNumber0.Name = "radioButtonSerialNumber0";
            this.radioButtonSerialNumber0.Size = new System.Drawing.Size(148, 17);
            this.radioButtonSerialNumber0.TabIndex = 4;
            this.radioButtonSerialNumber0.TabStop = true;
            this.radioButtonSerialNumber0.Text = "Any attached USB device";
            this.radioButtonSerialNumber0.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(442, 597);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(78, 23);
            this.buttonOK.TabIndex = 36;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // groupBoxHARTMasterAddress
            // 
            this.groupBoxHARTMasterAddress.Controls.Add(this.radioButtonHartSecondaryMaster);
            this.groupBoxHARTMasterAddress.Controls.Add(this.radioButtonHartPrimaryMaster);
            this.groupBoxHARTMasterAddress.Location = new System.Drawing.Point(12, 487);
            this.groupBoxHARTMasterAddress.Name = "groupBoxHARTMasterAddress";
            this.groupBoxHARTMasterAddress.Size = new System.Drawing.Size(255, 70);
            this.groupBoxHARTMasterAddress.TabIndex = 5;
            this.groupBoxHARTMasterAddress.TabStop = false;
            this.groupBoxHARTMasterAddress.Text = "HART master address";
            // 
            // radioButtonHartSecondaryMaster
            // 
            this.radioButtonHartSecondaryMaster.AutoSize = true;
            this.radioButtonHartSecondaryMaster.Location = new System.Drawing.Point(6, 42);
            this.radioButtonHartSecondaryMaster.Name = "radioButtonHartSecondaryMaster";
            this.radioButtonHartSecondaryMaster.Size = new System.Drawing.Size(110, 17);
            this.radioButtonHartSecondaryMaster.TabIndex = 21;
            this.radioButtonHartSecondaryMaster.TabStop = true;
            this.radioButtonHartSecondaryMaster.Text = "Secondary master";
            this.radioButtonHartSecondaryMaster.UseVisualStyleBackColor = true;
            // 
            // radioButtonHartPrimaryMaster
            // 
            this.radioButtonHartPrimaryMaster.AutoSize = true;
            this.radioButtonHartPrimaryMaster.Location = new System.Drawing.Point(6, 19);
            this.radioButtonHartPrimaryMaster.Name = "radioButtonHartPrimaryMaster";
            this.radioButtonHartPrimaryMaster.Size = new System.Drawing.Size(93, 17);
            this.radioButtonHartPrimaryMaster.TabIndex = 20;
            this.radioButtonHartPrimaryMaster.TabStop = true;
            this.radioButtonHartPrimaryMaster.Text = "Primary master";
            this.radioButtonHartPrimaryMaster.UseVisualStyleBackColor = true;
            this.radioButtonHartPrimaryMaster.CheckedChanged += new System.EventHandler(this.radioButtonHartPrimaryMaster_CheckedChanged);
            // 
            // groupBoxI2CMode
            // 
            this.groupBoxI2CMode.Controls.Add(this.radioButtonI2CAsynchron);
            this.groupBoxI2CMode.Controls.Add(this.radioButtonI2CNormal);
            this.groupBoxI2CMode.Location = new System.Drawing.Point(12, 164);
            this.groupBoxI2CMode.Name = "groupBoxI2CMode";
            this.groupBoxI2CMode.Size = new System.Drawing.Size(255, 70);
            this.groupBoxI2CMode.TabIndex = 2;
            this.groupBoxI2CMode.TabStop = false;
            this.groupBoxI2CMode.Text = "I²C mode (only with CONNECT 4)";
            // 
            // radioButtonI2CAsynchron
            // 
            this.radioButtonI2CAsynchron.AutoSize = true;
            this.radioButtonI2CAsynchron.Location = new System.Drawing.Point(6, 42);
            this.radioButtonI2CAsynchron.Name = "radioButtonI2CAsynchron";
            this.radioButtonI2CAsynchron.Size = new System.Drawing.Size(75, 17);
            this.radioButtonI2CAsynchron.TabIndex = 8;
            this.radioButtonI2CAsynchron.TabStop = true;
            this.radioButtonI2CAsynchron.Text = "Asynchron";
            this.radioButtonI2CAsynchron.UseVisualStyleBackColor = true;
            // 
            // radioButtonI2CNormal
            // 
            this.radioButtonI2CNormal.AutoSize = true;
            this.radioButtonI2CNormal.Location = new System.Drawing.Point(6, 19);
            this.radioButtonI2CNormal.Name = "radioButtonI2CNormal";
            this.radioButtonI2CNormal.Size = new System.Drawing.Size(38, 17);
            this.radioButtonI2CNormal.TabIndex = 7;
            this.radioButtonI2CNormal.TabStop = true;
            this.radioButtonI2CNormal.Text = "I²C";
            this.radioButtonI2CNormal.UseVisualStyleBackColor = true;
            this.radioButtonI2CNormal.CheckedChanged += new System.EventHandler(this.radioButtonI2CNormal_CheckedChanged);
            // 
            // groupBoxVVOTunnel
            // 
            this.groupBoxVVOTunnel.Controls.Add(this.radioButtonForceVVOTunnel);
            this.groupBoxVVOTunnel.Controls.Add(this.radioButtonAvoidVVOTunnel);
            this.groupBoxVVOTunnel.Location = new System.Drawing.Point(12, 240);
            this.groupBoxVVOTunnel.Name = "groupBoxVVOTunnel";
            this.groupBoxVVOTunnel.Size = new System.Drawing.Size(255, 70);
            this.groupBoxVVOTunnel.TabIndex = 3;
            this.groupBoxVVOTunnel.TabStop = false;
            this.groupBoxVVOTunnel.Text = "VVO tunnel";
            // 
            // radioButtonForceVVOTunnel
            // 
            this.radioButtonForceVVOTunnel.AutoSize = true;
            this.radioButtonForceVVOTunnel.Location = new System.Drawing.Point(6, 42);
            this.radioButtonForceVVOTunnel.Name = "radioButtonForceVVOTunnel";
            this.radioButtonForceVVOTunnel.Size = new System.Drawing.Size(86, 17);
            this.radioButtonForceVVOTunnel.TabIndex = 10;
            this.radioButtonForceVVOTunnel.TabStop = true;
            this.radioButtonForceVVOTunnel.Text = "Always use it";
            this.radioButtonForceVVOTunnel.UseVisualStyleBackColor = true;
            // 
            // radioButtonAvoidVVOTunnel
            // 
            this.radioButtonAvoidVVOTunnel.AutoSize = true;
            this.radioButtonAvoidVVOTunnel.Location = new System.Drawing.Point(6, 19);
            this.radioButtonAvoidVVOTunnel.Name = "radioButtonAvoidVVOTunnel";
            this.radioButtonAvoidVVOTunnel.Size = new System.Drawing.Size(101, 17);
            this.radioButtonAvoidVVOTunnel.TabIndex = 9;
            this.radioButtonAvoidVVOTunnel.TabStop = true;
            this.radioButtonAvoidVVOTunnel.Text = "Avoid if possible";
            this.radioButtonAvoidVVOTunnel.UseVisualStyleBackColor = true;
            this.radioButtonAvoidVVOTunnel.CheckedChanged += new System.EventHandler(this.radioButtonAvoidVVOTunnel_CheckedChanged);
            // 
            // groupBoxSpeed
            // 
            this.groupBoxSpeed.Controls.Add(this.lblResponsePollInterval);
            this.groupBoxSpeed.Controls.Add(this.comboBoxRespPollInterval);
            this.groupBoxSpeed.Location = new System.Drawing.Point(274, 515);
            this.groupBoxSpeed.Name = "groupBoxSpeed";
            this.groupBoxSpeed.Size = new System.Drawing.Size(256, 42);
            this.groupBoxSpeed.TabIndex = 13;
            this.groupBoxSpeed.TabStop = false;
            this.groupBoxSpeed.Text = "Speed";
            // 
            // lblResponsePollInterval
            // 
            this.lblResponsePollInterval.AutoSize = true;
            this.lblResponsePollInterval.Location = new System.Drawing.Point(7, 18);
            this.lblResponsePollInterval.Name = "lblResponsePollInterval";
            this.lblResponsePollInterval.Size = new System.Drawing.Size(111, 13);
            this.lblResponsePollInterval.TabIndex = 13;
            this.lblResponsePollInterval.Text = "Response poll interval";
            // 
            // comboBoxRespPollInterval
            // 
            this.comboBoxRespPollInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRespPollInterval.Location = new System.Drawing.Point(162, 15);
            this.comboBoxRespPollInterval.Name = "comboBoxRespPollInterval";
            this.comboBoxRespPollInterval.Size = new System.Drawing.Size(85, 21);
            this.comboBoxRespPollInterval.TabIndex = 34;
            this.comboBoxRespPollInterval.SelectedIndexChanged += new System.EventHandler(this.comboBoxRespPollInterval_SelectedIndexChanged);
            // 
            // groupBoxSiemensLink
            // 
            this.groupBoxSiemensLink.Controls.Add(this.numericUpDownSiemensLinkAddress);
            this.groupBoxSiemensLink.Controls.Add(this.radioButtonUseSiemensLink);
            this.groupBoxSiemensLink.Controls.Add(this.radioButtonNoSiemensLink);
            this.groupBoxSiemensLink.Location = new System.Drawing.Point(274, 12);
            this.groupBoxSiemensLink.Name = "groupBoxSiemensLink";
            this.groupBoxSiemensLink.Size = new System.Drawing.Size(256, 70);
            this.groupBoxSiemensLink.TabIndex = 7;
            this.groupBoxSiemensLink.TabStop = false;
            this.groupBoxSiemensLink.Text = "PROFIBUS gateway";
            // 
            // numericUpDownSiemensLinkAddress
            // 
            this.numericUpDownSiemensLinkAddress.Enabled = false;
            this.numericUpDownSiemensLinkAddress.Location = new System.Drawing.Point(192, 42);
            this.numericUpDownSiemensLinkAddress.Maximum = new decimal(new int[] {
            126,
            0,
            0,
            0});
            this.numericUpDownSiemensLinkAddress.Name = "numericUpDownSiemensLinkAddress";
            this.numericUpDownSiemensLinkAddress.Size = new System.Drawing.Size(55, 20);
            this.numericUpDownSiemensLinkAddress.TabIndex = 24;
            this.numericUpDownSiemensLinkAddress.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDownSiemensLinkAddress.ValueChanged += new System.EventHandler(this.numericUpDownSiemensLinkAddress_ValueChanged);
            // 
            // radioButtonUseSiemensLink
            // 
            this.radioButtonUseSiemensLink.AutoSize = true;
            this.radioButtonUseSiemensLink.Location = new System.Drawing.Point(6, 42);
            this.radioButtonUseSiemensLink.Name = "radioButtonUseSiemensLink";
            this.radioButtonUseSiemensLink.Size = new System.Drawing.Size(186, 17);
            this.radioButtonUseSiemensLink.TabIndex = 23;
            this.radioButtonUseSiemensLink.TabStop = true;
            this.radioButtonUseSiemensLink.Text = "Siemens Link IM157 with address:";
            this.radioButtonUseSiemensLink.UseVisualStyleBackColor = true;
            this.radioButtonUseSiemensLink.CheckedChanged += new System.EventHandler(this.radioButtonUseSiemensLink_CheckedChanged);
            // 
            // radioButtonNoSiemensLink
            // 
            this.radioButtonNoSiemensLink.AutoSize = true;
            this.radioButtonNoSiemensLink.Location = new System.Drawing.Point(6, 19);
            this.radioButtonNoSiemensLink.Name = "radioButtonNoSiemensLink";
            this.radioButtonNoSiemensLink.Size = new System.Drawing.Size(82, 17);
            this.radioButtonNoSiemensLink.TabIndex = 22;
            this.radioButtonNoSiemensLink.TabStop = true;
            this.radioButtonNoSiemensLink.Text = "No gateway";
            this.radioButtonNoSiemensLink.UseVisualStyleBackColor = true;
            // 
            // groupBoxModbus
            // 
            this.groupBoxModbus.Controls.Add(this.labelToolTipComportModbus);
            this.groupBoxModbus.Controls.Add(this.lblModbusCOMPortHeadline);
            this.groupBoxModbus.Controls.Add(this.comboBoxModbusCOMPort);
            this.groupBoxModbus.Controls.Add(this.lblModbusNumStopBitsHeadline);
            this.groupBoxModbus.Controls.Add(this.lblModbusParityHeadline);
            this.groupBoxModbus.Controls.Add(this.comboBoxModbusNumStopBits);
            this.groupBoxModbus.Controls.Add(this.comboBoxModbusParity);
            this.groupBoxModbus.Controls.Add(this.lblModbusBaudrateHeadline);
            this.groupBoxModbus.Controls.Add(this.comboBoxModbusBaudrate);
            this.groupBoxModbus.Location = new System.Drawing.Point(274, 262);
            this.groupBoxModbus.Name = "groupBoxModbus";
            this.groupBoxModbus.Size = new System.Drawing.Size(256, 123);
            this.groupBoxModbus.TabIndex = 11;
            this.groupBoxModbus.TabStop = false;
            this.groupBoxModbus.Text = "MODBUS";
            // 
            // labelToolTipComportModbus
            // 
            this.labelToolTipComportModbus.AutoSize = true;
            this.labelToolTipComportModbus.BackColor = System.Drawing.SystemColors.Info;
            this.labelToolTipComportModbus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelToolTipComportModbus.Location = new System.Drawing.Point(89, 11);
            this.labelToolTipComportModbus.Name = "labelToolTipComportModbus";
            this.labelToolTipComportModbus.Size = new System.Drawing.Size(67, 15);
            this.labelToolTipComportModbus.TabIndex = 38;
            this.labelToolTipComportModbus.Text = "labelToolTip";
            this.labelToolTipComportModbus.Visible = false;
            // 
            // lblModbusCOMPortHeadline
            // 
            this.lblModbusCOMPortHeadline.AutoSize = true;
            this.lblModbusCOMPortHeadline.Location = new System.Drawing.Point(8, 19);
            this.lblModbusCOMPortHeadline.Name = "lblModbusCOMPortHeadline";
            this.lblModbusCOMPortHeadline.Size = new System.Drawing.Size(52, 13);
            this.lblModbusCOMPortHeadline.TabIndex = 20;
            this.lblModbusCOMPortHeadline.Text = "COM port";
            // 
            // comboBoxModbusCOMPort
            // 
            this.comboBoxModbusCOMPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxModbusCOMPort.Location = new System.Drawing.Point(162, 16);
            this.comboBoxModbusCOMPort.Name = "comboBoxModbusCOMPort";
            this.comboBoxModbusCOMPort.Size = new System.Drawing.Size(85, 21);
            this.comboBoxModbusCOMPort.TabIndex = 25;
            this.comboBoxModbusCOMPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxModbusCOMPort_SelectedIndexChanged);
            this.comboBoxModbusCOMPort.MouseEnter += new System.EventHandler(this.comboBoxModbusCOMPort_MouseEnter);
            this.comboBoxModbusCOMPort.MouseLeave += new System.EventHandler(this.comboBoxModbusCOMPort_MouseLeave);
            // 
            // lblModbusNumStopBitsHeadline
            // 
            this.lblModbusNumStopBitsHeadline.AutoSize = true;
            this.lblModbusNumStopBitsHeadline.Location = new System.Drawing.Point(6, 99);
            this.lblModbusNumStopBitsHeadline.Name = "lblModbusNumStopBitsHeadline";
            this.lblModbusNumStopBitsHeadline.Size = new System.Drawing.Size(98, 13);
            this.lblModbusNumStopBitsHeadline.TabIndex = 11;
            this.lblModbusNumStopBitsHeadline.Text = "Number of stop bits";
            // 
            // lblModbusParityHeadline
            // 
            this.lblModbusParityHeadline.AutoSize = true;
            this.lblModbusParityHeadline.Location = new System.Drawing.Point(6, 72);
            this.lblModbusParityHeadline.Name = "lblModbusParityHeadline";
            this.lblModbusParityHeadline.Size = new System.Drawing.Size(33, 13);
            this.lblModbusParityHeadline.TabIndex = 10;
            this.lblModbusParityHeadline.Text = "Parity";
            // 
            // comboBoxModbusNumStopBits
            // 
            this.comboBoxModbusNumStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxModbusNumStopBits.Location = new System.Drawing.Point(162, 96);
            this.comboBoxModbusNumStopBits.Name = "comboBoxModbusNumStopBits";
            this.comboBoxModbusNumStopBits.Size = new System.Drawing.Size(85, 21);
            this.comboBoxModbusNumStopBits.TabIndex = 28;
            this.comboBoxModbusNumStopBits.SelectedIndexChanged += new System.EventHandler(this.comboBoxModbusNumStopBits_SelectedIndexChanged);
            // 
            // comboBoxModbusParity
            // 
            this.comboBoxModbusParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxModbusParity.Location = new System.Drawing.Point(162, 69);
            this.comboBoxModbusParity.Name = "comboBoxModbusParity";
            this.comboBoxModbusParity.Size = new System.Drawing.Size(85, 21);
            this.comboBoxModbusParity.TabIndex = 27;
            this.comboBoxModbusParity.SelectedIndexChanged += new System.EventHandler(this.comboBoxModbusParity_SelectedIndexChanged);
            // 
            // lblModbusBaudrateHeadline
            // 
            this.lblModbusBaudrateHeadline.AutoSize = true;
            this.lblModbusBaudrateHeadline.Location = new System.Drawing.Point(7, 45);
            this.lblModbusBaudrateHeadline.Name = "lblModbusBaudrateHeadline";
            this.lblModbusBaudrateHeadline.Size = new System.Drawing.Size(53, 13);
            this.lblModbusBaudrateHeadline.TabIndex = 7;
            this.lblModbusBaudrateHeadline.Text = "Baud rate";
            // 
            // comboBoxModbusBaudrate
            // 
            this.comboBoxModbusBaudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxModbusBaudrate.Location = new System.Drawing.Point(162, 42);
            this.comboBoxModbusBaudrate.Name = "comboBoxModbusBaudrate";
            this.comboBoxModbusBaudrate.Size = new System.Drawing.Size(85, 21);
            this.comboBoxModbusBaudrate.TabIndex = 26;
            this.comboBoxModbusBaudrate.SelectedIndexChanged += new System.EventHandler(this.comboBoxModbusBaudrate_SelectedIndexChanged);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(351, 597);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(78, 23);
            this.buttonCancel.TabIndex = 35;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // groupBoxTCPIP
            // 
            this.groupBoxTCPIP.Controls.Add(this.buttonIPBrowse);
            this.groupBoxTCPIP.Controls.Add(this.labelIPAddr);
            this.groupBoxTCPIP.Controls.Add(this.textBoxIPAddr);
            this.groupBoxTCPIP.Location = new System.Drawing.Point(274, 213);
            this.groupBoxTCPIP.Name = "groupBoxTCPIP";
            this.groupBoxTCPIP.Size = new System.Drawing.Size(256, 43);
            this.groupBoxTCPIP.TabIndex = 10;
            this.groupBoxTCPIP.TabStop = false;
            this.groupBoxTCPIP.Text = "TCP/IP device selection";
            // 
            // buttonIPBrowse
            // 
            this.buttonIPBrowse.Location = new System.Drawing.Point(224, 15);
            this.buttonIPBrowse.Name = "buttonIPBrowse";
            this.buttonIPBrowse.Size = new System.Drawing.Size(23, 23);
            this.buttonIPBrowse.TabIndex = 33;
            this.buttonIPBrowse.Text = "...";
            this.toolTip1.SetToolTip(this.buttonIPBrowse, "Browse");
            this.buttonIPBrowse.UseVisualStyleBackColor = true;
            this.buttonIPBrowse.Click += new System.EventHandler(this.buttonIPBrowse_Click);
            // 
            // labelIPAddr
            // 
            this.labelIPAddr.AutoSize = true;
            this.labelIPAddr.Location = new System.Drawing.Point(6, 20);
            this.labelIPAddr.Name = "labelIPAddr";
            this.labelIPAddr.Size = new System.Drawing.Size(57, 13);
            this.labelIPAddr.TabIndex = 1;
            this.labelIPAddr.Text = "IP address";
            // 
            // textBoxIPAddr
            // 
            this.textBoxIPAddr.Location = new System.Drawing.Point(69, 17);
            this.textBoxIPAddr.MaxLength = 15;
            this.textBoxIPAddr.Name = "textBoxIPAddr";
            this.textBoxIPAddr.Size = new System.Drawing.Size(149, 20);
            this.textBoxIPAddr.TabIndex = 32;
            this.textBoxIPAddr.Text = "192.168.XXX,XXX";
            this.textBoxIPAddr.TextChanged += new System.EventHandler(this.textBoxIPAddr_TextChanged);
            // 
            // groupBoxRS232
            // 
            this.groupBoxRS232.Controls.Add(this.textBoxRS232SerialNumber);
            this.groupBoxRS232.Controls.Add(this.lblRS232SerialnumberHeadline);
            this.groupBoxRS232.Controls.Add(this.labelToolTipComportRS232);
            this.groupBoxRS232.Controls.Add(this.lblRS232ParityHeadline);
            this.groupBoxRS232.Controls.Add(this.comboBoxRS232Parity);
            this.groupBoxRS232.Controls.Add(this.lblRS232COMPortHeadline);
            this.groupBoxRS232.Controls.Add(this.comboBoxRS232COMPort);
            this.groupBoxRS232.Controls.Add(this.lblRS232BaudrateHeadline);
            this.groupBoxRS232.Controls.Add(this.comboBoxRS232Baudrate);
            this.groupBoxRS232.Location = new System.Drawing.Point(274, 391);
            this.groupBoxRS232.Name = "groupBoxRS232";
            this.groupBoxRS232.Size = new System.Drawing.Size(256, 118);
            this.groupBoxRS232.TabIndex = 12;
            this.groupBoxRS232.TabStop = false;
            this.groupBoxRS232.Text = "RS232 (direct)";
            // 
            // textBoxRS232SerialNumber
            // 
            this.textBoxRS232SerialNumber.Location = new System.Drawing.Point(162, 93);
            this.textBoxRS232SerialNumber.MaxLength = 10;
            this.textBoxRS232SerialNumber.Name = "textBoxRS232SerialNumber";
            this.textBoxRS232SerialNumber.Size = new System.Drawing.Size(85, 20);
            this.textBoxRS232SerialNumber.TabIndex = 32;
            this.textBoxRS232SerialNumber.Text = "1234567890";
            this.textBoxRS232SerialNumber.TextChanged += new System.EventHandler(this.textBoxRS232SerialNumber_TextChanged);
            // 
            // lblRS232SerialnumberHeadline
            // 
            this.lblRS232SerialnumberHeadline.AutoSize = true;
            this.lblRS232SerialnumberHeadline.Location = new System.Drawing.Point(6, 96);
            this.lblRS232SerialnumberHeadline.Name = "lblRS232SerialnumberHeadline";
            this.lblRS232SerialnumberHeadline.Size = new System.Drawing.Size(71, 13);
            this.lblRS232SerialnumberHeadline.TabIndex = 40;
            this.lblRS232SerialnumberHeadline.Text = "Serial number";
            // 
            // labelToolTipComportRS232
            // 
            this.labelToolTipComportRS232.AutoSize = true;
            this.labelToolTipComportRS232.BackColor = System.Drawing.SystemColors.Info;
            this.labelToolTipComportRS232.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelToolTipComportRS232.Location = new System.Drawing.Point(89, 11);
            this.labelToolTipComportRS232.Name = "labelToolTipComportRS232";
            this.labelToolTipComportRS232.Size = new System.Drawing.Size(67, 15);
            this.labelToolTipComportRS232.TabIndex = 39;
            this.labelToolTipComportRS232.Text = "labelToolTip";
            this.labelToolTipComportRS232.Visible = false;
            // 
            // lblRS232ParityHeadline
            // 
            this.lblRS232ParityHeadline.AutoSize = true;
            this.lblRS232ParityHeadline.Location = new System.Drawing.Point(7, 72);
            this.lblRS232ParityHeadline.Name = "lblRS232ParityHeadline";
            this.lblRS232ParityHeadline.Size = new System.Drawing.Size(33, 13);
            this.lblRS232ParityHeadline.TabIndex = 29;
            this.lblRS232ParityHeadline.Text = "Parity";
            // 
            // comboBoxRS232Parity
            // 
            this.comboBoxRS232Parity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRS232Parity.Location = new System.Drawing.Point(162, 69);
            this.comboBoxRS232Parity.Name = "comboBoxRS232Parity";
            this.comboBoxRS232Parity.Size = new System.Drawing.Size(85, 21);
            this.comboBoxRS232Parity.TabIndex = 31;
            this.comboBoxRS232Parity.SelectedIndexChanged += new System.EventHandler(this.comboBoxRS232Parity_SelectedIndexChanged);
            // 
            // lblRS232COMPortHeadline
            // 
            this.lblRS232COMPortHeadline.AutoSize = true;
            this.lblRS232COMPortHeadline.Location = new System.Drawing.Point(8, 19);
            this.lblRS232COMPortHeadline.Name = "lblRS232COMPortHeadline";
            this.lblRS232COMPortHeadline.Size = new System.Drawing.Size(52, 13);
            this.lblRS232COMPortHeadline.TabIndex = 13;
            this.lblRS232COMPortHeadline.Text = "COM port";
            // 
            // comboBoxRS232COMPort
            // 
            this.comboBoxRS232COMPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRS232COMPort.Location = new System.Drawing.Point(162, 16);
            this.comboBoxRS232COMPort.Name = "comboBoxRS232COMPort";
            this.comboBoxRS232COMPort.Size = new System.Drawing.Size(85, 21);
            this.comboBoxRS232COMPort.TabIndex = 29;
            this.comboBoxRS232COMPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxRS232COMPort_SelectedIndexChanged);
            this.comboBoxRS232COMPort.MouseEnter += new System.EventHandler(this.comboBoxRS232COMPort_MouseEnter);
            this.comboBoxRS232COMPort.MouseLeave += new System.EventHandler(this.comboBoxRS232COMPort_MouseLeave);
            // 
            // lblRS232BaudrateHeadline
            // 
            this.lblRS232BaudrateHeadline.AutoSize = true;
            this.lblRS232BaudrateHeadline.Location = new System.Drawing.Point(7, 45);
            this.lblRS232BaudrateHeadline.Name = "lblRS232BaudrateHeadline";
            this.lblRS232BaudrateHeadline.Size = new System.Drawing.Size(53, 13);
            this.lblRS232BaudrateHeadline.TabIndex = 7;
            this.lblRS232BaudrateHeadline.Text = "Baud rate";
            // 
            // comboBoxRS232Baudrate
            // 
            this.comboBoxRS232Baudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRS232Baudrate.Location = new System.Drawing.Point(162, 42);
            this.comboBoxRS232Baudrate.Name = "comboBoxRS232Baudrate";
            this.comboBoxRS232Baudrate.Size = new System.Drawing.Size(85, 21);
            this.comboBoxRS232Baudrate.TabIndex = 30;
            this.comboBoxRS232Baudrate.SelectedIndexChanged += new System.EventHandler(this.comboBoxRS232Baudrate_SelectedIndexChanged);
            // 
            // GroupBoxMaxPacketSize
            // 
            this.GroupBoxMaxPacketSize.Controls.Add(this.textBoxLongVVOFrameResponse);
            this.GroupBoxMaxPacketSize.Controls.Add(this.lblLongVVOFrameResponse);
            this.GroupBoxMaxPacketSize.Controls.Add(this.lblLongVVOFrameRequest);
            this.GroupBoxMaxPacketSize.Controls.Add(this.textBoxLongVVOFrameRequest);
            this.GroupBoxMaxPacketSize.Controls.Add(this.textBoxShortVVOFrameResponse);
            this.GroupBoxMaxPacketSize.Controls.Add(this.lblShortVVOFrameResponse);
            this.GroupBoxMaxPacketSize.Controls.Add(this.lblShortVVOFrameRequest);
            this.GroupBoxMaxPacketSize.Controls.Add(this.textBoxShortVVOFrameRequest);
            this.GroupBoxMaxPacketSize.Controls.Add(this.radioButtonPacketSizeUserDefined);
            this.GroupBoxMaxPacketSize.Controls.Add(this.radioButtonPacketSizeAccDeviceParameter);
            this.GroupBoxMaxPacketSize.Location = new System.Drawing.Point(12, 316);
            this.GroupBoxMaxPacketSize.Name = "GroupBoxMaxPacketSize";
            this.GroupBoxMaxPacketSize.Size = new System.Drawing.Size(255, 165);
            this.GroupBoxMaxPacketSize.TabIndex = 4;
            this.GroupBoxMaxPacketSize.TabStop = false;
            this.GroupBoxMaxPacketSize.Text = "Max packet size";
            // 
            // textBoxLongVVOFrameResponse
            // 
            this.textBoxLongVVOFrameResponse.Enabled = false;
            this.textBoxLongVVOFrameResponse.Location = new System.Drawing.Point(164, 140);
            this.textBoxLongVVOFrameResponse.MaxLength = 5;
            this.textBoxLongVVOFrameResponse.Name = "textBoxLongVVOFrameResponse";
            this.textBoxLongVVOFrameResponse.Size = new System.Drawing.Size(85, 20);
            this.textBoxLongVVOFrameResponse.TabIndex = 16;
            this.textBoxLongVVOFrameResponse.Text = "2048";
            this.textBoxLongVVOFrameResponse.TextChanged += new System.EventHandler(this.textBoxLongVVOFrameResponse_TextChanged);
            // 
            // lblLongVVOFrameResponse
            // 
            this.lblLongVVOFrameResponse.AutoSize = true;
            this.lblLongVVOFrameResponse.Location = new System.Drawing.Point(28, 143);
            this.lblLongVVOFrameResponse.Name = "lblLongVVOFrameResponse";
            this.lblLongVVOFrameResponse.Size = new System.Drawing.Size(131, 13);
            this.lblLongVVOFrameResponse.TabIndex = 17;
            this.lblLongVVOFrameResponse.Text = "Long VVO frame response";
            // 
            // lblLongVVOFrameRequest
            // 
            this.lblLongVVOFrameRequest.AutoSize = true;
            this.lblLongVVOFrameRequest.Location = new System.Drawing.Point(28, 118);
            this.lblLongVVOFrameRequest.Name = "lblLongVVOFrameRequest";
            this.lblLongVVOFrameRequest.Size = new System.Drawing.Size(123, 13);
            this.lblLongVVOFrameRequest.TabIndex = 16;
            this.lblLongVVOFrameRequest.Text = "Long VVO frame request";
            // 
            // textBoxLongVVOFrameRequest
            // 
            this.textBoxLongVVOFrameRequest.Enabled = false;
            this.textBoxLongVVOFrameRequest.Location = new System.Drawing.Point(164, 115);
            this.textBoxLongVVOFrameRequest.MaxLength = 5;
            this.textBoxLongVVOFrameRequest.Name = "textBoxLongVVOFrameRequest";
            this.textBoxLongVVOFrameRequest.Size = new System.Drawing.Size(85, 20);
            this.textBoxLongVVOFrameRequest.TabIndex = 15;
            this.textBoxLongVVOFrameRequest.Text = "2048";
            this.textBoxLongVVOFrameRequest.TextChanged += new System.EventHandler(this.textBoxLongVVOFrameRequest_TextChanged);
            // 
            // textBoxShortVVOFrameResponse
            // 
            this.textBoxShortVVOFrameResponse.Enabled = false;
            this.textBoxShortVVOFrameResponse.Location = new System.Drawing.Point(164, 89);
            this.textBoxShortVVOFrameResponse.MaxLength = 3;
            this.textBoxShortVVOFrameResponse.Name = "textBoxShortVVOFrameResponse";
            this.textBoxShortVVOFrameResponse.Size = new System.Drawing.Size(85, 20);
            this.textBoxShortVVOFrameResponse.TabIndex = 14;
            this.textBoxShortVVOFrameResponse.Text = "240";
            this.textBoxShortVVOFrameResponse.TextChanged += new System.EventHandler(this.textBoxShortVVOFrameResponse_TextChanged);
            // 
            // lblShortVVOFrameResponse
            // 
            this.lblShortVVOFrameResponse.AutoSize = true;
            this.lblShortVVOFrameResponse.Location = new System.Drawing.Point(28, 92);
            this.lblShortVVOFrameResponse.Name = "lblShortVVOFrameResponse";
            this.lblShortVVOFrameResponse.Size = new System.Drawing.Size(132, 13);
            this.lblShortVVOFrameResponse.TabIndex = 13;
            this.lblShortVVOFrameResponse.Text = "Short VVO frame response";
            // 
            // lblShortVVOFrameRequest
            // 
            this.lblShortVVOFrameRequest.AutoSize = true;
            this.lblShortVVOFrameRequest.Location = new System.Drawing.Point(28, 66);
            this.lblShortVVOFrameRequest.Name = "lblShortVVOFrameRequest";
            this.lblShortVVOFrameRequest.Size = new System.Drawing.Size(124, 13);
            this.lblShortVVOFrameRequest.TabIndex = 12;
            this.lblShortVVOFrameRequest.Text = "Short VVO frame request";
            // 
            // textBoxShortVVOFrameRequest
            // 
            this.textBoxShortVVOFrameRequest.Enabled = false;
            this.textBoxShortVVOFrameRequest.Location = new System.Drawing.Point(164, 63);
            this.textBoxShortVVOFrameRequest.MaxLength = 3;
            this.textBoxShortVVOFrameRequest.Name = "textBoxShortVVOFrameRequest";
            this.textBoxShortVVOFrameRequest.Size = new System.Drawing.Size(85, 20);
            this.textBoxShortVVOFrameRequest.TabIndex = 13;
            this.textBoxShortVVOFrameRequest.Text = "240";
            this.textBoxShortVVOFrameRequest.TextChanged += new System.EventHandler(this.textBoxShortVVOFrameRequest_TextChanged);
            // 
            // radioButtonPacketSizeUserDefined
            // 
            this.radioButtonPacketSizeUserDefined.AutoSize = true;
            this.radioButtonPacketSizeUserDefined.Location = new System.Drawing.Point(7, 42);
            this.radioButtonPacketSizeUserDefined.Name = "radioButtonPacketSizeUserDefined";
            this.radioButtonPacketSizeUserDefined.Size = new System.Drawing.Size(85, 17);
            this.radioButtonPacketSizeUserDefined.TabIndex = 12;
            this.radioButtonPacketSizeUserDefined.TabStop = true;
            this.radioButtonPacketSizeUserDefined.Text = "User defined";
            this.radioButtonPacketSizeUserDefined.UseVisualStyleBackColor = true;
            this.radioButtonPacketSizeUserDefined.CheckedChanged += new System.EventHandler(this.radioButtonPacketSizeUserDefined_CheckedChanged);
            // 
            // radioButtonPacketSizeAccDeviceParameter
            // 
            this.radioButtonPacketSizeAccDeviceParameter.AutoSize = true;
            this.radioButtonPacketSizeAccDeviceParameter.Location = new System.Drawing.Point(6, 19);
            this.radioButtonPacketSizeAccDeviceParameter.Name = "radioButtonPacketSizeAccDeviceParameter";
            this.radioButtonPacketSizeAccDeviceParameter.Size = new System.Drawing.Size(221, 17);
            this.radioButtonPacketSizeAccDeviceParameter.TabIndex = 11;
            this.radioButtonPacketSizeAccDeviceParameter.TabStop = true;
            this.radioButtonPacketSizeAccDeviceParameter.Text = "According to device\'s interface parameter";
            this.radioButtonPacketSizeAccDeviceParameter.UseVisualStyleBackColor = true;
            // 
            // buttonIOLinkIPBrowse
            // 
            this.buttonIOLinkIPBrowse.Enabled = false;
            this.buttonIOLinkIPBrowse.Location = new System.Drawing.Point(224, 39);
            this.buttonIOLinkIPBrowse.Name = "buttonIOLinkIPBrowse";
            this.buttonIOLinkIPBrowse.Size = new System.Drawing.Size(23, 23);
            this.buttonIOLinkIPBrowse.TabIndex = 4;
            this.buttonIOLinkIPBrowse.Text = "...";
            this.toolTip1.SetToolTip(this.buttonIOLinkIPBrowse, "Browse");
            this.buttonIOLinkIPBrowse.UseVisualStyleBackColor = true;
            this.buttonIOLinkIPBrowse.Click += new System.EventHandler(this.buttonIOLinkIPBrowse_Click);
            // 
            // buttonLDIPBrowse
            // 
            this.buttonLDIPBrowse.Location = new System.Drawing.Point(224, 15);
            this.buttonLDIPBrowse.Name = "buttonLDIPBrowse";
            this.buttonLDIPBrowse.Size = new System.Drawing.Size(23, 23);
            this.buttonLDIPBrowse.TabIndex = 39;
            this.buttonLDIPBrowse.Text = "...";
            this.toolTip1.SetToolTip(this.buttonLDIPBrowse, "Browse");
            this.buttonLDIPBrowse.UseVisualStyleBackColor = true;
            this.buttonLDIPBrowse.Click += new System.EventHandler(this.buttonLDIPBrowse_Click);
            // 
            // groupBoxHartFskModem
            // 
            this.groupBoxHartFskModem.Controls.Add(this.labelToolTipComportHartFsk);
            this.groupBoxHartFskModem.Controls.Add(this.radioButtonUseHartFskModem);
            this.groupBoxHartFskModem.Controls.Add(this.radioButtonNoHartFskModem);
            this.groupBoxHartFskModem.Controls.Add(this.comboBoxHartFskCOMPort);
            this.groupBoxHartFskModem.Location = new System.Drawing.Point(11, 562);
            this.groupBoxHartFskModem.Name = "groupBoxHartFskModem";
            this.groupBoxHartFskModem.Size = new System.Drawing.Size(256, 65);
            this.groupBoxHartFskModem.TabIndex = 6;
            this.groupBoxHartFskModem.TabStop = false;
            this.groupBoxHartFskModem.Text = "HART master device";
            // 
            // labelToolTipComportHartFsk
            // 
            this.labelToolTipComportHartFsk.AutoSize = true;
            this.labelToolTipComportHartFsk.BackColor = System.Drawing.SystemColors.Info;
            this.labelToolTipComportHartFsk.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelToolTipComportHartFsk.Location = new System.Drawing.Point(91, 32);
            this.labelToolTipComportHartFsk.Name = "labelToolTipComportHartFsk";
            this.labelToolTipComportHartFsk.Size = new System.Drawing.Size(67, 15);
            this.labelToolTipComportHartFsk.TabIndex = 37;
            this.labelToolTipComportHartFsk.Text = "labelToolTip";
            this.labelToolTipComportHartFsk.Visible = false;
            // 
            // radioButtonUseHartFskModem
            // 
            this.radioButtonUseHartFskModem.AutoSize = true;
            this.radioButtonUseHartFskModem.Location = new System.Drawing.Point(7, 42);
            this.radioButtonUseHartFskModem.Name = "radioButtonUseHartFskModem";
            this.radioButtonUseHartFskModem.Size = new System.Drawing.Size(82, 17);
            this.radioButtonUseHartFskModem.TabIndex = 18;
            this.radioButtonUseHartFskModem.TabStop = true;
            this.radioButtonUseHartFskModem.Text = "FSK modem";
            this.radioButtonUseHartFskModem.UseVisualStyleBackColor = true;
            this.radioButtonUseHartFskModem.CheckedChanged += new System.EventHandler(this.radioButtonUseHartFskModem_CheckedChanged);
            // 
            // radioButtonNoHartFskModem
            // 
            this.radioButtonNoHartFskModem.AutoSize = true;
            this.radioButtonNoHartFskModem.Location = new System.Drawing.Point(7, 19);
            this.radioButtonNoHartFskModem.Name = "radioButtonNoHartFskModem";
            this.radioButtonNoHartFskModem.Size = new System.Drawing.Size(77, 17);
            this.radioButtonNoHartFskModem.TabIndex = 17;
            this.radioButtonNoHartFskModem.TabStop = true;
            this.radioButtonNoHartFskModem.Text = "CONNECT";
            this.radioButtonNoHartFskModem.UseVisualStyleBackColor = true;
            // 
            // comboBoxHartFskCOMPort
            // 
            this.comboBoxHartFskCOMPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHartFskCOMPort.Enabled = false;
            this.comboBoxHartFskCOMPort.Location = new System.Drawing.Point(164, 38);
            this.comboBoxHartFskCOMPort.Name = "comboBoxHartFskCOMPort";
            this.comboBoxHartFskCOMPort.Size = new System.Drawing.Size(85, 21);
            this.comboBoxHartFskCOMPort.TabIndex = 19;
            this.comboBoxHartFskCOMPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxHartFskCOMPort_SelectedIndexChanged);
            this.comboBoxHartFskCOMPort.MouseEnter += new System.EventHandler(this.comboBoxHartFskCOMPort_MouseEnter);
            this.comboBoxHartFskCOMPort.MouseLeave += new System.EventHandler(this.comboBoxHartFskCOMPort_MouseLeave);
            // 
            // timerTooltipRefresh
            // 
            this.timerTooltipRefresh.Interval = 200;
            this.timerTooltipRefresh.Tick += new System.EventHandler(this.timerTooltipRefresh_Tick);
            // 
            // groupBoxIOLinkGateway
            // 
            this.groupBoxIOLinkGateway.Controls.Add(this.buttonIOLinkIPBrowse);
            this.groupBoxIOLinkGateway.Controls.Add(this.textBoxIOLinkIPAddr);
            this.groupBoxIOLinkGateway.Controls.Add(this.radioButtonIOLinkViaEthernet);
            this.groupBoxIOLinkGateway.Controls.Add(this.radioButtonIOLinkViaUsb);
            this.groupBoxIOLinkGateway.Location = new System.Drawing.Point(274, 137);
            this.groupBoxIOLinkGateway.Name = "groupBoxIOLinkGateway";
            this.groupBoxIOLinkGateway.Size = new System.Drawing.Size(256, 70);
            this.groupBoxIOLinkGateway.TabIndex = 9;
            this.groupBoxIOLinkGateway.TabStop = false;
            this.groupBoxIOLinkGateway.Text = "IO Link gateway connection";
            // 
            // textBoxIOLinkIPAddr
            // 
            this.textBoxIOLinkIPAddr.Enabled = false;
            this.textBoxIOLinkIPAddr.Location = new System.Drawing.Point(69, 41);
            this.textBoxIOLinkIPAddr.MaxLength = 15;
            this.textBoxIOLinkIPAddr.Name = "textBoxIOLinkIPAddr";
            this.textBoxIOLinkIPAddr.Size = new System.Drawing.Size(149, 20);
            this.textBoxIOLinkIPAddr.TabIndex = 3;
            this.textBoxIOLinkIPAddr.Text = "192.168.XXX,XXX";
            this.textBoxIOLinkIPAddr.TextChanged += new System.EventHandler(this.textBoxIOLinkIPAddr_TextChanged);
            // 
            // radioButtonIOLinkViaEthernet
            // 
            this.radioButtonIOLinkViaEthernet.AutoSize = true;
            this.radioButtonIOLinkViaEthernet.Location = new System.Drawing.Point(6, 42);
            this.radioButtonIOLinkViaEthernet.Name = "radioButtonIOLinkViaEthernet";
            this.radioButtonIOLinkViaEthernet.Size = new System.Drawing.Size(65, 17);
            this.radioButtonIOLinkViaEthernet.TabIndex = 2;
            this.radioButtonIOLinkViaEthernet.TabStop = true;
            this.radioButtonIOLinkViaEthernet.Text = "Ethernet";
            this.radioButtonIOLinkViaEthernet.UseVisualStyleBackColor = true;
            this.radioButtonIOLinkViaEthernet.CheckedChanged += new System.EventHandler(this.radioButtonIOLinkViaEthernet_CheckedChanged);
            // 
            // radioButtonIOLinkViaUsb
            // 
            this.radioButtonIOLinkViaUsb.AutoSize = true;
            this.radioButtonIOLinkViaUsb.Location = new System.Drawing.Point(6, 19);
            this.radioButtonIOLinkViaUsb.Name = "radioButtonIOLinkViaUsb";
            this.radioButtonIOLinkViaUsb.Size = new System.Drawing.Size(68, 17);
            this.radioButtonIOLinkViaUsb.TabIndex = 1;
            this.radioButtonIOLinkViaUsb.TabStop = true;
            this.radioButtonIOLinkViaUsb.Text = "USB port";
            this.radioButtonIOLinkViaUsb.UseVisualStyleBackColor = true;
            // 
            // groupBoxFFLinkingDevice
            // 
            this.groupBoxFFLinkingDevice.Controls.Add(this.buttonLDIPBrowse);
            this.groupBoxFFLinkingDevice.Controls.Add(this.labelIPAddrLD);
            this.groupBoxFFLinkingDevice.Controls.Add(this.textBoxIPAddrLD);
            this.groupBoxFFLinkingDevice.Location = new System.Drawing.Point(274, 88);
            this.groupBoxFFLinkingDevice.Name = "groupBoxFFLinkingDevice";
            this.groupBoxFFLinkingDevice.Size = new System.Drawing.Size(256, 43);
            this.groupBoxFFLinkingDevice.TabIndex = 8;
            this.groupBoxFFLinkingDevice.TabStop = false;
            this.groupBoxFFLinkingDevice.Text = "FF Linking device selection";
            // 
            // labelIPAddrLD
            // 
            this.labelIPAddrLD.AutoSize = true;
            this.labelIPAddrLD.Location = new System.Drawing.Point(6, 20);
            this.labelIPAddrLD.Name = "labelIPAddrLD";
            this.labelIPAddrLD.Size = new System.Drawing.Size(57, 13);
            this.labelIPAddrLD.TabIndex = 1;
            this.labelIPAddrLD.Text = "IP address";
            // 
            // textBoxIPAddrLD
            // 
            this.textBoxIPAddrLD.Location = new System.Drawing.Point(69, 17);
            this.textBoxIPAddrLD.MaxLength = 15;
            this.textBoxIPAddrLD.Name = "textBoxIPAddrLD";
            this.textBoxIPAddrLD.Size = new System.Drawing.Size(149, 20);
            this.textBoxIPAddrLD.TabIndex = 38;
            this.textBoxIPAddrLD.Text = "192.168.XXX,XXX";
            this.textBoxIPAddrLD.TextChanged += new System.EventHandler(this.textBoxIPAddrLD_TextChanged);
            // 
            // FormSettings
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(543, 632);
            this.Controls.Add(this.groupBoxFFLinkingDevice);
            this.Controls.Add(this.groupBoxIOLinkGateway);
            this.Controls.Add(this.groupBoxSiemensLink);
            this.Controls.Add(this.groupBoxHartFskModem);
            this.Controls.Add(this.GroupBoxMaxPacketSize);
            this.Controls.Add(this.groupBoxRS232);
            this.Controls.Add(this.groupBoxTCPIP);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxModbus);
            this.Controls.Add(this.groupBoxSpeed);
            this.Controls.Add(this.groupBoxVVOTunnel);
            this.Controls.Add(this.groupBoxI2CMode);
            this.Controls.Add(this.groupBoxHARTMasterAddress);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxSerialNumber);
            this.Controls.Add(this.groupBoxConnectType);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormSettings";
            this.ShowInTaskbar = false;
            this.Text = "Settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSettings_FormClosing);
            this.Load += new System.EventHandler(this.FormSettings_Load);
            this.groupBoxConnectType.ResumeLayout(false);
            this.groupBoxConnectType.PerformLayout();
            this.groupBoxSerialNumber.ResumeLayout(false);
            this.groupBoxSerialNumber.PerformLayout();
            this.groupBoxHARTMasterAddress.ResumeLayout(false);
            this.groupBoxHARTMasterAddress.PerformLayout();
            this.groupBoxI2CMode.ResumeLayout(false);
            this.groupBoxI2CMode.PerformLayout();
            this.groupBoxVVOTunnel.ResumeLayout(false);
            this.groupBoxVVOTunnel.PerformLayout();
            this.groupBoxSpeed.ResumeLayout(false);
            this.groupBoxSpeed.PerformLayout();
            this.groupBoxSiemensLink.ResumeLayout(false);
            this.groupBoxSiemensLink.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSiemensLinkAddress)).EndInit();
            this.groupBoxModbus.ResumeLayout(false);
            this.groupBoxModbus.PerformLayout();
            this.groupBoxTCPIP.ResumeLayout(false);
            this.groupBoxTCPIP.PerformLayout();
            this.groupBoxRS232.ResumeLayout(false);
            this.groupBoxRS232.PerformLayout();
            this.GroupBoxMaxPacketSize.ResumeLayout(false);
            this.GroupBoxMaxPacketSize.PerformLayout();
            this.groupBoxHartFskModem.ResumeLayout(false);
            this.groupBoxHartFskModem.PerformLayout();
            this.groupBoxIOLinkGateway.ResumeLayout(false);
            this.groupBoxIOLinkGateway.PerformLayout();
            this.groupBoxFFLinkingDevice.ResumeLayout(false);
            this.groupBoxFFLinkingDevice.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxConnectType;
        private System.Windows.Forms.GroupBox groupBoxSerialNumber;
        private System.Windows.Forms.RadioButton radioButtonSerialNumberNot0;
        private System.Windows.Forms.RadioButton radioButtonSerialNumber0;
        private System.Windows.Forms.ComboBox comboBoxConnectCOMPort;
        private System.Windows.Forms.TextBox textBoxSerialNumber;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.GroupBox groupBoxHARTMasterAddress;
        private System.Windows.Forms.RadioButton radioButtonHartSecondaryMaster;
        private System.Windows.Forms.RadioButton radioButtonHartPrimaryMaster;
        private System.Windows.Forms.GroupBox groupBoxI2CMode;
        private System.Windows.Forms.RadioButton radioButtonI2CAsynchron;
        private System.Windows.Forms.RadioButton radioButtonI2CNormal;
        private System.Windows.Forms.GroupBox groupBoxVVOTunnel;
        private System.Windows.Forms.RadioButton radioButtonForceVVOTunnel;
        private System.Windows.Forms.RadioButton radioButtonAvoidVVOTunnel;
        private System.Windows.Forms.GroupBox groupBoxSpeed;
        private System.Windows.Forms.ComboBox comboBoxRespPollInterval;
        private System.Windows.Forms.Label lblResponsePollInterval;
        private System.Windows.Forms.GroupBox groupBoxSiemensLink;
        private System.Windows.Forms.RadioButton radioButtonUseSiemensLink;
        private System.Windows.Forms.RadioButton radioButtonNoSiemensLink;
        private System.Windows.Forms.GroupBox groupBoxModbus;
        private System.Windows.Forms.ComboBox comboBoxModbusBaudrate;
        private System.Windows.Forms.Label lblModbusBaudrateHeadline;
        private System.Windows.Forms.Label lblModbusNumStopBitsHeadline;
        private System.Windows.Forms.Label lblModbusParityHeadline;
        private System.Windows.Forms.ComboBox comboBoxModbusNumStopBits;
        private System.Windows.Forms.ComboBox comboBoxModbusParity;
        private System.Windows.Forms.Label lblModbusCOMPortHeadline;
        private System.Windows.Forms.ComboBox comboBoxModbusCOMPort;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxTCPIP;
        private System.Windows.Forms.Label labelIPAddr;
        private System.Windows.Forms.TextBox textBoxIPAddr;
        private System.Windows.Forms.GroupBox groupBoxRS232;
        private System.Windows.Forms.Label lblRS232COMPortHeadline;
        private System.Windows.Forms.ComboBox comboBoxRS232COMPort;
        private System.Windows.Forms.Label lblRS232BaudrateHeadline;
        private System.Windows.Forms.ComboBox comboBoxRS232Baudrate;
        private System.Windows.Forms.Button buttonIPBrowse;
        private System.Windows.Forms.GroupBox GroupBoxMaxPacketSize;
        private System.Windows.Forms.Label lblLongVVOFrameRequest;
        private System.Windows.Forms.TextBox textBoxLongVVOFrameRequest;
        private System.Windows.Forms.TextBox textBoxShortVVOFrameResponse;
        private System.Windows.Forms.Label lblShortVVOFrameResponse;
        private System.Windows.Forms.Label lblShortVVOFrameRequest;
        private System.Windows.Forms.TextBox textBoxShortVVOFrameRequest;
        private System.Windows.Forms.RadioButton radioButtonPacketSizeUserDefined;
        private System.Windows.Forms.RadioButton radioButtonPacketSizeAccDeviceParameter;
        private System.Windows.Forms.TextBox textBoxLongVVOFrameResponse;
        private System.Windows.Forms.Label lblLongVVOFrameResponse;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonUSBDeviceBrowse;
        private System.Windows.Forms.Label lblRS232ParityHeadline;
        private System.Windows.Forms.ComboBox comboBoxRS232Parity;
        private System.Windows.Forms.GroupBox groupBoxHartFskModem;
        private System.Windows.Forms.ComboBox comboBoxHartFskCOMPort;
        private System.Windows.Forms.RadioButton radioButtonUseHartFskModem;
        private System.Windows.Forms.RadioButton radioButtonNoHartFskModem;
        private System.Windows.Forms.RadioButton radioButtonUSBConnect;
        private System.Windows.Forms.RadioButton radioButtonSIOConnect;
        private System.Windows.Forms.CheckBox checkBoxConnect2021;
        private System.Windows.Forms.Label labelToolTipComportConnect;
        private System.Windows.Forms.Label labelToolTipComportModbus;
        private System.Windows.Forms.Label labelToolTipComportRS232;
        private System.Windows.Forms.Label labelToolTipComportHartFsk;
        private System.Windows.Forms.Timer timerTooltipRefresh;
        private System.Windows.Forms.GroupBox groupBoxIOLinkGateway;
        private System.Windows.Forms.Button buttonIOLinkIPBrowse;
        private System.Windows.Forms.TextBox textBoxIOLinkIPAddr;
        private System.Windows.Forms.RadioButton radioButtonIOLinkViaEthernet;
        private System.Windows.Forms.RadioButton radioButtonIOLinkViaUsb;
        private System.Windows.Forms.GroupBox groupBoxFFLinkingDevice;
        private System.Windows.Forms.Button buttonLDIPBrowse;
        private System.Windows.Forms.Label labelIPAddrLD;
        private System.Windows.Forms.TextBox textBoxIPAddrLD;
        private System.Windows.Forms.NumericUpDown numericUpDownSiemensLinkAddress;
        private System.Windows.Forms.TextBox textBoxRS232SerialNumber;
        private System.Windows.Forms.Label lblRS232SerialnumberHeadline;
    }
}
