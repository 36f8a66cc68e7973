namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Modbus
{
    partial class RegisterTable
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container ();
            this.sgRegisterRange = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList ();
            this.listRegister = new System.Windows.Forms.ListView ();
            this.timerDelayedJobStart = new System.Windows.Forms.Timer (this.components);
            this.sgButtonRefresh = new ZALVAREN.EddDtmSuite.sgControls.sgButton ();
            this.panelParameter.SuspendLayout ();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add (this.sgButtonRefresh);
            this.panelParameter.Controls.Add (this.listRegister);
            this.panelParameter.Controls.Add (this.sgRegisterRange);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size (648, 160);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.pnlHd.Size = new System.Drawing.Size (648, 24);
            this.lblHdInfo.Name = "lblHdInfo";
            this.lblHd.Name = "lblHd";
            // 
            // panelPict
            // 
            this.panelPict.Name = "panelPict";
            this.panelPict.Size = new System.Drawing.Size (648, 200);
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size (648, 200);
            // 
            // sgRegisterRange
            // 
            this.sgRegisterRange.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.sgRegisterRange.CurrentValue = null;
            this.sgRegisterRange.CurrentValueId = -1;
            this.sgRegisterRange.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.sgAutoSize;
            this.sgRegisterRange.HelpLink = null;
            this.sgRegisterRange.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.sgOneIndent;
            this.sgRegisterRange.Label = "Registerbereich";
            this.sgRegisterRange.Location = new System.Drawing.Point (-8, 16);
            this.sgRegisterRange.Name = "sgRegisterRange";
            this.sgRegisterRange.Size = new System.Drawing.Size (655, 24);
            this.sgRegisterRange.Sorted = false;
            this.sgRegisterRange.State = ZALVAREN.EddDtmSuite.sgControls.State.sgNone;
            this.sgRegisterRange.TabIndex = 2;
            this.sgRegisterRange.ToolTip = null;
            this.sgRegisterRange.ToolTipStatus = null;
            this.sgRegisterRange.ValueChanged += new System.EventHandler (this.sgRegisterRange_ValueChanged);
            // 
            // listRegister
            // 
            this.listRegister.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listRegister.FullRowSelect = true;
            this.listRegister.GridLines = true;
            this.listRegister.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listRegister.Location = new System.Drawing.Point (24, 80);
            this.listRegister.Name = "listRegister";
            this.listRegister.Size = new System.Drawing.Size (600, 64);
            this.listRegister.TabIndex = 8;
            this.listRegister.View = System.Windows.Forms.View.Details;
            this.listRegister.Resize += new System.EventHandler (this.listRegister_Resize);
            // 
            // timerDelayedJobStart
            // 
            this.timerDelayedJobStart.Interval = 500;
            this.timerDelayedJobStart.Tick += new System.EventHandler (this.timerDelayedJobStart_Tick);
            // 
            // sgButtonRefresh
            // 
            this.sgButtonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgButtonRefresh.ButtonText = "Register lesen";
            this.sgButtonRefresh.HelpLink = null;
            this.sgButtonRefresh.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.sgNone;
            this.sgButtonRefresh.Label = "";
            this.sgButtonRefresh.Location = new System.Drawing.Point (0, 48);
            this.sgButtonRefresh.Name = "sgButtonRefresh";
            this.sgButtonRefresh.Size = new System.Drawing.Size (640, 24);
            this.sgButtonRefresh.State = ZALVAREN.EddDtmSuite.sgControls.State.sgNone;
            this.sgButtonRefresh.TabIndex = 9;
            this.sgButtonRefresh.ToolTip = null;
            this.sgButtonRefresh.ToolTipStatus = null;
            this.sgButtonRefresh.Click += new System.EventHandler (this.buttonRefresh_Click);
            // 
            // RegisterTable
            // 
            this.Name = "RegisterTable";
            this.Size = new System.Drawing.Size (648, 384);
            this.panelParameter.ResumeLayout (false);
        }
        #endregion
        private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgRegisterRange;
        private System.Windows.Forms.ListView listRegister;
        private System.Windows.Forms.Timer timerDelayedJobStart;
        private System.Xml.XmlDocument domRegisters;
        private ZALVAREN.EddDtmSuite.sgControls.sgButton sgButtonRefresh;
    }
}
