#region

using ZALVAREN.EddDtmSuite.sgControls;

#endregion


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
    partial class SimulationMet6xx
    {
        #region Felder

        private bool startFlag = false;
        private bool simuActive = false;

        private sgButton sgCmdChange;
        private sgTextBox sgSimuInput1;
        private sgButton sgCmdActivate;
        private sgDropdownList sgMsgSimuList;
        private sgDropdownList sgMstSelection;
        private sgDropdownList sgRelais;
        private sgDropdownList sgDigital;

        private int current = 10000;
        private int relais = 20000;
        private int digital = 30000;

        #endregion

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöst werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.sgCmdChange = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.sgSimuInput1 = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgCmdActivate = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.sgMsgSimuList = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgMstSelection = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgRelais = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgDigital = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgDigital);
            this.panelParameter.Controls.Add(this.sgRelais);
            this.panelParameter.Controls.Add(this.sgMstSelection);
            this.panelParameter.Controls.Add(this.sgCmdChange);
            this.panelParameter.Controls.Add(this.sgSimuInput1);
            this.panelParameter.Controls.Add(this.sgCmdActivate);
            this.panelParameter.Controls.Add(this.sgMsgSimuList);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(512, 202);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // lblHd
            // 
            this.lblHd.Name = "lblHd";
            // 
            // panelPict
            // 
            this.panelPict.Name = "panelPict";
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            // 
            // sgCmdChange
            // 
            this.sgCmdChange.ButtonText = "";
            this.sgCmdChange.HelpLink = null;
            this.sgCmdChange.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgCmdChange.Label = null;
            this.sgCmdChange.Location = new System.Drawing.Point(0, 162);
            this.sgCmdChange.Name = "sgCmdChange";
            this.sgCmdChange.Size = new System.Drawing.Size(504, 24);
            this.sgCmdChange.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgCmdChange.TabIndex = 12;
            this.sgCmdChange.Tag = "ändern";
            this.sgCmdChange.ToolTip = null;
            this.sgCmdChange.ToolTipStatus = null;
            this.sgCmdChange.Click += new System.EventHandler(this.sgCmdChange_Click);
            // 
            // sgSimuInput1
            // 
            this.sgSimuInput1.CurrentUnit = "";
            this.sgSimuInput1.CurrentValue = null;
            this.sgSimuInput1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSize10;
            this.sgSimuInput1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FloatingPoint;
            this.sgSimuInput1.FormatInfo = 0;
            this.sgSimuInput1.HelpLink = null;
            this.sgSimuInput1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgSimuInput1.Label = "Simulationswert";
            this.sgSimuInput1.Location = new System.Drawing.Point(0, 126);
            this.sgSimuInput1.Name = "sgSimuInput1";
            this.sgSimuInput1.Readonly = false;
            this.sgSimuInput1.Size = new System.Drawing.Size(504, 24);
            this.sgSimuInput1.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgSimuInput1.TabIndex = 11;
            this.sgSimuInput1.ToolTip = null;
            this.sgSimuInput1.ToolTipStatus = null;
            // 
            // sgCmdActivate
            // 
            this.sgCmdActivate.ButtonText = "aktivieren";
            this.sgCmdActivate.HelpLink = null;
            this.sgCmdActivate.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgCmdActivate.Label = null;
            this.sgCmdActivate.Location = new System.Drawing.Point(0, 90);
            this.sgCmdActivate.Name = "sgCmdActivate";
            this.sgCmdActivate.Size = new System.Drawing.Size(504, 24);
            this.sgCmdActivate.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgCmdActivate.TabIndex = 10;
            this.sgCmdActivate.ToolTip = null;
            this.sgCmdActivate.ToolTipStatus = null;
            this.sgCmdActivate.Click += new System.EventHandler(this.sgCmdActivate_Click);
            // 
            // sgMsgSimuList
            // 
            this.sgMsgSimuList.CurrentValue = null;
            this.sgMsgSimuList.CurrentValueId = -1;
            this.sgMsgSimuList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSize10;
            this.sgMsgSimuList.HelpLink = null;
            this.sgMsgSimuList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgMsgSimuList.Label = "Messgröße";
            this.sgMsgSimuList.Location = new System.Drawing.Point(0, 54);
            this.sgMsgSimuList.Name = "sgMsgSimuList";
            this.sgMsgSimuList.Size = new System.Drawing.Size(504, 24);
            this.sgMsgSimuList.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgMsgSimuList.TabIndex = 9;
            this.sgMsgSimuList.ToolTip = null;
            this.sgMsgSimuList.ToolTipStatus = null;
            this.sgMsgSimuList.ValueChanged += new System.EventHandler(this.sgMsgSimuList_ValueChanged);
            // 
            // sgMstSelection
            // 
            this.sgMstSelection.CurrentValue = null;
            this.sgMstSelection.CurrentValueId = -1;
            this.sgMstSelection.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSize10;
            this.sgMstSelection.HelpLink = null;
            this.sgMstSelection.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgMstSelection.Label = "Messstelle";
            this.sgMstSelection.Location = new System.Drawing.Point(0, 18);
            this.sgMstSelection.Name = "sgMstSelection";
            this.sgMstSelection.Size = new System.Drawing.Size(504, 24);
            this.sgMstSelection.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgMstSelection.TabIndex = 13;
            this.sgMstSelection.ToolTip = null;
            this.sgMstSelection.ToolTipStatus = null;
            this.sgMstSelection.ValueChanged += new System.EventHandler(this.sgMstSelection_ValueChanged);
            // 
            // sgRelais
            // 
            this.sgRelais.CurrentValue = null;
            this.sgRelais.CurrentValueId = -1;
            this.sgRelais.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSize10;
            this.sgRelais.HelpLink = null;
            this.sgRelais.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgRelais.Label = "Schaltzustand";
            this.sgRelais.Location = new System.Drawing.Point(0, 126);
            this.sgRelais.Name = "sgRelais";
            this.sgRelais.Size = new System.Drawing.Size(504, 24);
            this.sgRelais.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgRelais.TabIndex = 14;
            this.sgRelais.ToolTip = null;
            this.sgRelais.ToolTipStatus = null;
            this.sgRelais.ValueChanged += new System.EventHandler(this.sgRelais_ValueChanged);
            // 
            // sgDigital
            // 
            this.sgDigital.CurrentValue = null;
            this.sgDigital.CurrentValueId = -1;
            this.sgDigital.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSize10;
            this.sgDigital.HelpLink = null;
            this.sgDigital.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgDigital.Label = "Schaltzustand";
            this.sgDigital.Location = new System.Drawing.Point(0, 126);
            this.sgDigital.Name = "sgDigital";
            this.sgDigital.Size = new System.Drawing.Size(504, 24);
            this.sgDigital.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgDigital.TabIndex = 15;
            this.sgDigital.ToolTip = null;
            this.sgDigital.ToolTipStatus = null;
            this.sgDigital.ValueChanged += new System.EventHandler(this.sgDigital_ValueChanged);
            // 
            // SimulationMet6xx
            // 
            this.Name = "SimulationMet6xx";
            this.Size = new System.Drawing.Size(512, 426);
            this.Resize += new System.EventHandler(this.SimulationMet6xx_Resize);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
