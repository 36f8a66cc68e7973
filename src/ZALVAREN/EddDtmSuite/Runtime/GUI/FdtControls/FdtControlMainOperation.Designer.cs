namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    partial class FdtControlMainOperation
    {
        private enum States { ready, identifySlave, changeAddress, error };
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Drawing.Point pStart;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Panel panelWartung;
        private System.Windows.Forms.Panel panelSetup;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.Button buttonQuickSetup;
        private System.Windows.Forms.Button buttonEnhancedOp;
        private System.Windows.Forms.Button buttonMaintenance;
        private sgControls.sgLabel sgLabelHeader;
        private sgControls.sgNote sgNoteQuickSetup;
        private sgControls.sgNote sgNoteEnhancedOp;
        private sgControls.sgNote sgNoteMaintenance;
        private System.Windows.Forms.Button buttonAddress;
        private System.Windows.Forms.Button buttonSwUpdate;
        private System.Windows.Forms.Button buttonHwChange;
        private System.Windows.Forms.Button buttonService;
        private System.Windows.Forms.Button buttonDiagnose;
        private System.Windows.Forms.PictureBox pictureBoxService;
        private System.Windows.Forms.PictureBox pictureBoxSetup;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FdtControlMainOperation));
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.buttonBack = new System.Windows.Forms.Button();
            this.pictureBoxService = new System.Windows.Forms.PictureBox();
            this.panelWartung = new System.Windows.Forms.Panel();
            this.buttonDiagnose = new System.Windows.Forms.Button();
            this.buttonService = new System.Windows.Forms.Button();
            this.buttonSwUpdate = new System.Windows.Forms.Button();
            this.buttonAddress = new System.Windows.Forms.Button();
            this.buttonHwChange = new System.Windows.Forms.Button();
            this.panelSetup = new System.Windows.Forms.Panel();
            this.sgNoteMaintenance = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgNoteEnhancedOp = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgNoteQuickSetup = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.pictureBoxSetup = new System.Windows.Forms.PictureBox();
            this.buttonMaintenance = new System.Windows.Forms.Button();
            this.buttonEnhancedOp = new System.Windows.Forms.Button();
            this.buttonQuickSetup = new System.Windows.Forms.Button();
            this.panelAction.SuspendLayout();
            this.panelParameter.SuspendLayout();
            this.panelWartung.SuspendLayout();
            this.panelSetup.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAction
            // 
            this.panelAction.Controls.Add(this.buttonBack);
            this.panelAction.Location = new System.Drawing.Point(0, 600);
            this.panelAction.Name = "panelAction";
            this.panelAction.Size = new System.Drawing.Size(808, 40);
            this.panelAction.Controls.SetChildIndex(this.buttonBack, 0);
            this.panelAction.Controls.SetChildIndex(this.buttonClose, 0);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(978, 8);
            this.buttonClose.Name = "buttonClose";
            // 
            // panelParameter
            // 
            this.panelParameter.BackColor = System.Drawing.Color.White;
            this.panelParameter.Controls.Add(this.panelWartung);
            this.panelParameter.Controls.Add(this.panelSetup);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(787, 528);
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 640);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Size = new System.Drawing.Size(808, 24);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2,
            this.menuItem3,
            this.menuItem5,
            this.menuItem4});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "Elektroniktausch";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "Softwareupdate";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "Adresse im Gerät ändern";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 3;
            this.menuItem5.Text = "Diagnose";
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 4;
            this.menuItem4.Text = "Info über";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // buttonBack
            // 
            this.buttonBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBack.Location = new System.Drawing.Point(776, 8);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(104, 24);
            this.buttonBack.TabIndex = 1;
            this.buttonBack.Text = "Zurück";
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // pictureBoxService
            // 
            this.pictureBoxService.BackColor = System.Drawing.Color.White;
            this.pictureBoxService.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxService.Image")));
            this.pictureBoxService.Location = new System.Drawing.Point(40, -24);
            this.pictureBoxService.Name = "pictureBoxService";
            this.pictureBoxService.Size = new System.Drawing.Size(300, 400);
            this.pictureBoxService.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxService.TabIndex = 6;
            this.pictureBoxService.TabStop = false;
            // 
            // panelWartung
            // 
            this.panelWartung.BackColor = System.Drawing.Color.White;
            this.panelWartung.Controls.Add(this.buttonDiagnose);
            this.panelWartung.Controls.Add(this.buttonService);
            this.panelWartung.Controls.Add(this.buttonSwUpdate);
            this.panelWartung.Controls.Add(this.buttonAddress);
            this.panelWartung.Controls.Add(this.buttonHwChange);
            this.panelWartung.Controls.Add(this.pictureBoxService);
            this.panelWartung.Location = new System.Drawing.Point(8, 0);
            this.panelWartung.Name = "panelWartung";
            this.panelWartung.Size = new System.Drawing.Size(768, 472);
            this.panelWartung.TabIndex = 6;
            // 
            // buttonDiagnose
            // 
            this.buttonDiagnose.BackColor = System.Drawing.Color.White;
            this.buttonDiagnose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonDiagnose.Location = new System.Drawing.Point(376, 48);
            this.buttonDiagnose.Name = "buttonDiagnose";
            this.buttonDiagnose.Size = new System.Drawing.Size(176, 24);
            this.buttonDiagnose.TabIndex = 14;
            this.buttonDiagnose.Text = "Diagnose";
            this.buttonDiagnose.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // buttonService
            // 
            this.buttonService.BackColor = System.Drawing.Color.White;
            this.buttonService.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonService.Location = new System.Drawing.Point(376, 104);
            this.buttonService.Name = "buttonService";
            this.buttonService.Size = new System.Drawing.Size(176, 24);
            this.buttonService.TabIndex = 13;
            this.buttonService.Text = "Serviceaufzeichnungen";
            this.buttonService.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // buttonSwUpdate
            // 
            this.buttonSwUpdate.BackColor = System.Drawing.Color.White;
            this.buttonSwUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSwUpdate.Location = new System.Drawing.Point(376, 216);
            this.buttonSwUpdate.Name = "buttonSwUpdate";
            this.buttonSwUpdate.Size = new System.Drawing.Size(176, 24);
            this.buttonSwUpdate.TabIndex = 12;
            this.buttonSwUpdate.Tag = "";
            this.buttonSwUpdate.Text = "Softwareupdate";
            this.buttonSwUpdate.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // buttonAddress
            // 
            this.buttonAddress.BackColor = System.Drawing.Color.White;
            this.buttonAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonAddress.Location = new System.Drawing.Point(376, 272);
            this.buttonAddress.Name = "buttonAddress";
            this.buttonAddress.Size = new System.Drawing.Size(176, 24);
            this.buttonAddress.TabIndex = 11;
            this.buttonAddress.Text = "Adresse im Gerät ändern";
            this.buttonAddress.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // buttonHwChange
            // 
            this.buttonHwChange.BackColor = System.Drawing.Color.White;
            this.buttonHwChange.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonHwChange.Location = new System.Drawing.Point(376, 160);
            this.buttonHwChange.Name = "buttonHwChange";
            this.buttonHwChange.Size = new System.Drawing.Size(176, 24);
            this.buttonHwChange.TabIndex = 8;
            this.buttonHwChange.Text = "Elektroniktausch";
            this.buttonHwChange.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // panelSetup
            // 
            this.panelSetup.Controls.Add(this.sgNoteMaintenance);
            this.panelSetup.Controls.Add(this.sgNoteEnhancedOp);
            this.panelSetup.Controls.Add(this.sgNoteQuickSetup);
            this.panelSetup.Controls.Add(this.sgLabelHeader);
            this.panelSetup.Controls.Add(this.pictureBoxSetup);
            this.panelSetup.Controls.Add(this.buttonMaintenance);
            this.panelSetup.Controls.Add(this.buttonEnhancedOp);
            this.panelSetup.Controls.Add(this.buttonQuickSetup);
            this.panelSetup.Location = new System.Drawing.Point(8, 0);
            this.panelSetup.Name = "panelSetup";
            this.panelSetup.Size = new System.Drawing.Size(768, 472);
            this.panelSetup.TabIndex = 7;
            // 
            // sgNoteMaintenance
            // 
            this.sgNoteMaintenance.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteMaintenance.HelpLink = null;
            this.sgNoteMaintenance.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.No;
            this.sgNoteMaintenance.Label = null;
            this.sgNoteMaintenance.Location = new System.Drawing.Point(376, 360);
            this.sgNoteMaintenance.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgNoteMaintenance.MeasValueStatusSymbolInfo = "";
            this.sgNoteMaintenance.Name = "sgNoteMaintenance";
            this.sgNoteMaintenance.Size = new System.Drawing.Size(400, 88);
            this.sgNoteMaintenance.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteMaintenance.TabIndex = 30;
            this.sgNoteMaintenance.ToolTip = null;
            this.sgNoteMaintenance.ToolTipStatus = null;
            // 
            // sgNoteEnhancedOp
            // 
            this.sgNoteEnhancedOp.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteEnhancedOp.HelpLink = null;
            this.sgNoteEnhancedOp.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.No;
            this.sgNoteEnhancedOp.Label = null;
            this.sgNoteEnhancedOp.Location = new System.Drawing.Point(376, 224);
            this.sgNoteEnhancedOp.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgNoteEnhancedOp.MeasValueStatusSymbolInfo = "";
            this.sgNoteEnhancedOp.Name = "sgNoteEnhancedOp";
            this.sgNoteEnhancedOp.Size = new System.Drawing.Size(400, 88);
            this.sgNoteEnhancedOp.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteEnhancedOp.TabIndex = 29;
            this.sgNoteEnhancedOp.ToolTip = null;
            this.sgNoteEnhancedOp.ToolTipStatus = null;
            // 
            // sgNoteQuickSetup
            // 
            this.sgNoteQuickSetup.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteQuickSetup.HelpLink = null;
            this.sgNoteQuickSetup.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.No;
            this.sgNoteQuickSetup.Label = null;
            this.sgNoteQuickSetup.Location = new System.Drawing.Point(376, 88);
            this.sgNoteQuickSetup.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgNoteQuickSetup.MeasValueStatusSymbolInfo = "";
            this.sgNoteQuickSetup.Name = "sgNoteQuickSetup";
            this.sgNoteQuickSetup.Size = new System.Drawing.Size(400, 88);
            this.sgNoteQuickSetup.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteQuickSetup.TabIndex = 28;
            this.sgNoteQuickSetup.ToolTip = null;
            this.sgNoteQuickSetup.ToolTipStatus = null;
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHeader.HelpLink = null;
            this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Yes;
            this.sgLabelHeader.Label = "Inbetriebnahme und Wartung";
            this.sgLabelHeader.Location = new System.Drawing.Point(0, 16);
            this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(616, 24);
            this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelHeader.TabIndex = 27;
            this.sgLabelHeader.ToolTip = null;
            this.sgLabelHeader.ToolTipStatus = null;
            // 
            // pictureBoxSetup
            // 
            this.pictureBoxSetup.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSetup.Image")));
            this.pictureBoxSetup.Location = new System.Drawing.Point(32, 48);
            this.pictureBoxSetup.Name = "pictureBoxSetup";
            this.pictureBoxSetup.Size = new System.Drawing.Size(300, 400);
            this.pictureBoxSetup.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxSetup.TabIndex = 6;
            this.pictureBoxSetup.TabStop = false;
            // 
            // buttonMaintenance
            // 
            this.buttonMaintenance.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonMaintenance.Location = new System.Drawing.Point(376, 320);
            this.buttonMaintenance.Name = "buttonMaintenance";
            this.buttonMaintenance.Size = new System.Drawing.Size(208, 24);
            this.buttonMaintenance.TabIndex = 10;
            this.buttonMaintenance.Text = "Wartung";
            this.buttonMaintenance.Click += new System.EventHandler(this.button4_Click);
            this.buttonMaintenance.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button4_MouseDown);
            // 
            // buttonEnhancedOp
            // 
            this.buttonEnhancedOp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonEnhancedOp.Location = new System.Drawing.Point(376, 184);
            this.buttonEnhancedOp.Name = "buttonEnhancedOp";
            this.buttonEnhancedOp.Size = new System.Drawing.Size(208, 24);
            this.buttonEnhancedOp.TabIndex = 8;
            this.buttonEnhancedOp.Text = "Manuelle Bedienung";
            this.buttonEnhancedOp.Click += new System.EventHandler(this.button2_Click);
            // 
            // buttonQuickSetup
            // 
            this.buttonQuickSetup.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonQuickSetup.Location = new System.Drawing.Point(376, 48);
            this.buttonQuickSetup.Name = "buttonQuickSetup";
            this.buttonQuickSetup.Size = new System.Drawing.Size(208, 24);
            this.buttonQuickSetup.TabIndex = 7;
            this.buttonQuickSetup.Text = "Quick Setup";
            this.buttonQuickSetup.Click += new System.EventHandler(this.button1_Click);
            // 
            // FdtControlMainOperation
            // 
            this.Name = "FdtControlMainOperation";
            this.Size = new System.Drawing.Size(808, 664);
            this.panelAction.ResumeLayout(false);
            this.panelParameter.ResumeLayout(false);
            this.panelWartung.ResumeLayout(false);
            this.panelSetup.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
