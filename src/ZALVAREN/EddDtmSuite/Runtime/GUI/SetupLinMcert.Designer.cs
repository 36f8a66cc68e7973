namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
    partial class SetupLinMcert {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.sgTextBox1 = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBox2 = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBox3 = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBox4 = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBox5 = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureAppl = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelPicture.Controls.Add(this.pictureAppl);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureAppl, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelEdit.Controls.Add(this.sgTextBox5);
            this.panelEdit.Controls.Add(this.sgTextBox4);
            this.panelEdit.Controls.Add(this.sgTextBox3);
            this.panelEdit.Controls.Add(this.sgTextBox2);
            this.panelEdit.Controls.Add(this.sgTextBox1);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 202);
            this.panelHeader.Name = "panelHeader";
            this.labelHeader.Name = "labelHeader";
            this.lblHdInfo.Name = "lblHdInfo";
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            
            this.sgTextBox1.CurrentUnit = "m";
            this.sgTextBox1.CurrentValue = null;
            this.sgTextBox1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBox1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
            this.sgTextBox1.FormatInfo = 0;
            this.sgTextBox1.HelpLink = null;
            this.sgTextBox1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level2;
            this.sgTextBox1.Label = "label";
            this.sgTextBox1.Location = new System.Drawing.Point(0, 16);
            this.sgTextBox1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBox1.MeasValueStatusSymbolInfo = "";
            this.sgTextBox1.Name = "sgTextBox1";
            this.sgTextBox1.Readonly = false;
            this.sgTextBox1.Size = new System.Drawing.Size(568, 24);
            this.sgTextBox1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBox1.TabIndex = 0;
            this.sgTextBox1.ToolTip = null;
            this.sgTextBox1.ToolTipStatus = null;
            this.sgTextBox1.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBox1.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBox1.ValueChanged += new System.EventHandler(this.sgTextBox1_ValueChanged);
            
            this.sgTextBox2.CurrentUnit = "m";
            this.sgTextBox2.CurrentValue = null;
            this.sgTextBox2.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBox2.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
            this.sgTextBox2.FormatInfo = 0;
            this.sgTextBox2.HelpLink = null;
            this.sgTextBox2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level2;
            this.sgTextBox2.Label = "label";
            this.sgTextBox2.Location = new System.Drawing.Point(0, 48);
            this.sgTextBox2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBox2.MeasValueStatusSymbolInfo = "";
            this.sgTextBox2.Name = "sgTextBox2";
            this.sgTextBox2.Readonly = false;
            this.sgTextBox2.Size = new System.Drawing.Size(568, 24);
            this.sgTextBox2.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBox2.TabIndex = 1;
            this.sgTextBox2.ToolTip = null;
            this.sgTextBox2.ToolTipStatus = null;
            this.sgTextBox2.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBox2.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBox2.ValueChanged += new System.EventHandler(this.sgTextBox1_ValueChanged);
            
            this.sgTextBox3.CurrentUnit = "m";
            this.sgTextBox3.CurrentValue = null;
            this.sgTextBox3.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBox3.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
            this.sgTextBox3.FormatInfo = 0;
            this.sgTextBox3.HelpLink = null;
            this.sgTextBox3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level2;
            this.sgTextBox3.Label = "label";
            this.sgTextBox3.Location = new System.Drawing.Point(0, 80);
            this.sgTextBox3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBox3.MeasValueStatusSymbolInfo = "";
            this.sgTextBox3.Name = "sgTextBox3";
            this.sgTextBox3.Readonly = false;
            this.sgTextBox3.Size = new System.Drawing.Size(568, 24);
            this.sgTextBox3.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBox3.TabIndex = 2;
            this.sgTextBox3.ToolTip = null;
            this.sgTextBox3.ToolTipStatus = null;
            this.sgTextBox3.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBox3.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBox3.ValueChanged += new System.EventHandler(this.sgTextBox1_ValueChanged);
            
            this.sgTextBox4.CurrentUnit = "m";
            this.sgTextBox4.CurrentValue = null;
            this.sgTextBox4.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBox4.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
            this.sgTextBox4.FormatInfo = 0;
            this.sgTextBox4.HelpLink = null;
            this.sgTextBox4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level2;
            this.sgTextBox4.Label = "label";
            this.sgTextBox4.Location = new System.Drawing.Point(0, 112);
            this.sgTextBox4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBox4.MeasValueStatusSymbolInfo = "";
            this.sgTextBox4.Name = "sgTextBox4";
            this.sgTextBox4.Readonly = false;
            this.sgTextBox4.Size = new System.Drawing.Size(568, 24);
            this.sgTextBox4.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBox4.TabIndex = 3;
            this.sgTextBox4.ToolTip = null;
            this.sgTextBox4.ToolTipStatus = null;
            this.sgTextBox4.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBox4.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBox4.ValueChanged += new System.EventHandler(this.sgTextBox1_ValueChanged);
            
            this.sgTextBox5.CurrentUnit = "m";
            this.sgTextBox5.CurrentValue = null;
            this.sgTextBox5.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBox5.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
            this.sgTextBox5.FormatInfo = 0;
            this.sgTextBox5.HelpLink = null;
            this.sgTextBox5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level2;
            this.sgTextBox5.Label = "label";
            this.sgTextBox5.Location = new System.Drawing.Point(0, 144);
            this.sgTextBox5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBox5.MeasValueStatusSymbolInfo = "";
            this.sgTextBox5.Name = "sgTextBox5";
            this.sgTextBox5.Readonly = false;
            this.sgTextBox5.Size = new System.Drawing.Size(568, 24);
            this.sgTextBox5.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBox5.TabIndex = 4;
            this.sgTextBox5.ToolTip = null;
            this.sgTextBox5.ToolTipStatus = null;
            this.sgTextBox5.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBox5.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBox5.ValueChanged += new System.EventHandler(this.sgTextBox1_ValueChanged);
            
            this.pictureAppl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.pictureAppl.Location = new System.Drawing.Point(8, 8);
            this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(576, 184);
            this.pictureAppl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureAppl.TabIndex = 1;
            this.pictureAppl.TabStop = false;
            base.Name = "SetupLinMcert";
            base.Size = new System.Drawing.Size(592, 434);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
        }

        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBox1;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBox2;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBox3;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBox4;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBox5;
        private System.Windows.Forms.PictureBox pictureAppl;
    }
}
