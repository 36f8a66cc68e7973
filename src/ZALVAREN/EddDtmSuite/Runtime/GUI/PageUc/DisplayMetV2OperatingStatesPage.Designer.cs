namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
    partial class DisplayMetV2OperatingStatesPage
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxColor1 = new System.Windows.Forms.PictureBox();
            this.pictureBoxColor2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxColor3 = new System.Windows.Forms.PictureBox();
            this.pictureBoxColor4 = new System.Windows.Forms.PictureBox();
            this.sgColor4 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgBorder4 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgLabel4 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgColor3 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgBorder3 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgLabel3 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgColor2 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgBorder2 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgLabel2 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgColor1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgBorder1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgLabel1 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgNumberOfAreas = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.colorPicker4 = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker();
            this.colorPicker3 = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker();
            this.colorPicker2 = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker();
            this.colorPicker1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker();
            this.pictureBoxColor5 = new System.Windows.Forms.PictureBox();
            this.sgColor5 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgBorder5 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgLabel5 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.colorPicker5 = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker();
            this.sgColourSelectionBlinkingRange1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
            this.sgColourSelectionBlinkingRange2 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
            this.sgColourSelectionBlinkingRange3 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
            this.sgColourSelectionBlinkingRange4 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
            this.sgColourSelectionBlinkingRange5 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor5)).BeginInit();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgColourSelectionBlinkingRange5);
            this.panelParameter.Controls.Add(this.sgColourSelectionBlinkingRange4);
            this.panelParameter.Controls.Add(this.sgColourSelectionBlinkingRange3);
            this.panelParameter.Controls.Add(this.sgColourSelectionBlinkingRange2);
            this.panelParameter.Controls.Add(this.sgColourSelectionBlinkingRange1);
            this.panelParameter.Controls.Add(this.colorPicker5);
            this.panelParameter.Controls.Add(this.pictureBoxColor5);
            this.panelParameter.Controls.Add(this.sgColor5);
            this.panelParameter.Controls.Add(this.sgBorder5);
            this.panelParameter.Controls.Add(this.sgLabel5);
            this.panelParameter.Controls.Add(this.colorPicker4);
            this.panelParameter.Controls.Add(this.colorPicker3);
            this.panelParameter.Controls.Add(this.colorPicker2);
            this.panelParameter.Controls.Add(this.colorPicker1);
            this.panelParameter.Controls.Add(this.pictureBoxColor1);
            this.panelParameter.Controls.Add(this.pictureBoxColor2);
            this.panelParameter.Controls.Add(this.pictureBoxColor3);
            this.panelParameter.Controls.Add(this.pictureBoxColor4);
            this.panelParameter.Controls.Add(this.sgColor4);
            this.panelParameter.Controls.Add(this.sgBorder4);
            this.panelParameter.Controls.Add(this.sgLabel4);
            this.panelParameter.Controls.Add(this.sgColor3);
            this.panelParameter.Controls.Add(this.sgBorder3);
            this.panelParameter.Controls.Add(this.sgLabel3);
            this.panelParameter.Controls.Add(this.sgColor2);
            this.panelParameter.Controls.Add(this.sgBorder2);
            this.panelParameter.Controls.Add(this.sgLabel2);
            this.panelParameter.Controls.Add(this.sgColor1);
            this.panelParameter.Controls.Add(this.sgBorder1);
            this.panelParameter.Controls.Add(this.sgLabel1);
            this.panelParameter.Controls.Add(this.sgNumberOfAreas);
            this.panelParameter.Size = new System.Drawing.Size(512, 799);
            // 
            // pictureBoxColor1
            // 
            this.pictureBoxColor1.Location = new System.Drawing.Point(427, 94);
            this.pictureBoxColor1.Name = "pictureBoxColor1";
            this.pictureBoxColor1.Size = new System.Drawing.Size(26, 26);
            this.pictureBoxColor1.TabIndex = 25;
            this.pictureBoxColor1.TabStop = false;
            // 
            // pictureBoxColor2
            // 
            this.pictureBoxColor2.Location = new System.Drawing.Point(427, 194);
            this.pictureBoxColor2.Name = "pictureBoxColor2";
            this.pictureBoxColor2.Size = new System.Drawing.Size(26, 26);
            this.pictureBoxColor2.TabIndex = 24;
            this.pictureBoxColor2.TabStop = false;
            // 
            // pictureBoxColor3
            // 
            this.pictureBoxColor3.Location = new System.Drawing.Point(427, 294);
            this.pictureBoxColor3.Name = "pictureBoxColor3";
            this.pictureBoxColor3.Size = new System.Drawing.Size(26, 26);
            this.pictureBoxColor3.TabIndex = 23;
            this.pictureBoxColor3.TabStop = false;
            // 
            // pictureBoxColor4
            // 
            this.pictureBoxColor4.Location = new System.Drawing.Point(427, 394);
            this.pictureBoxColor4.Name = "pictureBoxColor4";
            this.pictureBoxColor4.Size = new System.Drawing.Size(26, 26);
            this.pictureBoxColor4.TabIndex = 22;
            this.pictureBoxColor4.TabStop = false;
            // 
            // sgColor4
            // 
            this.sgColor4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgColor4.BlockNo = null;
            this.sgColor4.CurrentValue = null;
            this.sgColor4.CurrentValueId = -1;
            this.sgColor4.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.OneQuater;
            this.sgColor4.HelpLink = null;
            this.sgColor4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.MostInner;
            this.sgColor4.IsVisible = false;
            this.sgColor4.Label = "Farbauswahl";
            this.sgColor4.Location = new System.Drawing.Point(0, 428);
            this.sgColor4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColor4.MeasValueStatusSymbolInfo = "";
            this.sgColor4.Name = "sgColor4";
            this.sgColor4.Size = new System.Drawing.Size(512, 24);
            this.sgColor4.Sorted = false;
            this.sgColor4.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgColor4.TabIndex = 15;
            this.sgColor4.ToolTip = null;
            this.sgColor4.ToolTipStatus = null;
            // 
            // sgBorder4
            // 
            this.sgBorder4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgBorder4.BlockNo = null;
            this.sgBorder4.CurrentUnit = null;
            this.sgBorder4.CurrentValue = null;
            this.sgBorder4.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.OneQuater;
            this.sgBorder4.Format = ZALVAREN.EddDtmSuite.sgControls.Format.decimals;
            this.sgBorder4.FormatInfo = 0;
            this.sgBorder4.HelpLink = null;
            this.sgBorder4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.MostInner;
            this.sgBorder4.Label = "Obere Grenze";
            this.sgBorder4.Location = new System.Drawing.Point(0, 397);
            this.sgBorder4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgBorder4.MeasValueStatusSymbolInfo = "";
            this.sgBorder4.Name = "sgBorder4";
            this.sgBorder4.Readonly = false;
            this.sgBorder4.Size = new System.Drawing.Size(512, 24);
            this.sgBorder4.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgBorder4.TabIndex = 21;
            this.sgBorder4.ToolTip = null;
            this.sgBorder4.ToolTipStatus = null;
            this.sgBorder4.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgBorder4.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgLabel4
            // 
            this.sgLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabel4.BlockNo = null;
            this.sgLabel4.HelpLink = null;
            this.sgLabel4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Inner;
            this.sgLabel4.Label = "Betriebszustand 4";
            this.sgLabel4.Location = new System.Drawing.Point(0, 366);
            this.sgLabel4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabel4.MeasValueStatusSymbolInfo = "";
            this.sgLabel4.Name = "sgLabel4";
            this.sgLabel4.Size = new System.Drawing.Size(512, 24);
            this.sgLabel4.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgLabel4.TabIndex = 11;
            this.sgLabel4.ToolTip = null;
            this.sgLabel4.ToolTipStatus = null;
            // 
            // sgColor3
            // 
            this.sgColor3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgColor3.BlockNo = null;
            this.sgColor3.CurrentValue = null;
            this.sgColor3.CurrentValueId = -1;
            this.sgColor3.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.OneQuater;
            this.sgColor3.HelpLink = null;
            this.sgColor3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.MostInner;
            this.sgColor3.IsVisible = false;
            this.sgColor3.Label = "Farbauswahl";
            this.sgColor3.Location = new System.Drawing.Point(0, 328);
            this.sgColor3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColor3.MeasValueStatusSymbolInfo = "";
            this.sgColor3.Name = "sgColor3";
            this.sgColor3.Size = new System.Drawing.Size(512, 24);
            this.sgColor3.Sorted = false;
            this.sgColor3.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgColor3.TabIndex = 16;
            this.sgColor3.ToolTip = null;
            this.sgColor3.ToolTipStatus = null;
            // 
            // sgBorder3
            // 
            this.sgBorder3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgBorder3.BlockNo = null;
            this.sgBorder3.CurrentUnit = null;
            this.sgBorder3.CurrentValue = null;
            this.sgBorder3.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.OneQuater;
            this.sgBorder3.Format = ZALVAREN.EddDtmSuite.sgControls.Format.decimals;
            this.sgBorder3.FormatInfo = 0;
            this.sgBorder3.HelpLink = null;
            this.sgBorder3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.MostInner;
            this.sgBorder3.Label = "Obere Grenze";
            this.sgBorder3.Location = new System.Drawing.Point(0, 297);
            this.sgBorder3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgBorder3.MeasValueStatusSymbolInfo = "";
            this.sgBorder3.Name = "sgBorder3";
            this.sgBorder3.Readonly = false;
            this.sgBorder3.Size = new System.Drawing.Size(512, 24);
            this.sgBorder3.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgBorder3.TabIndex = 20;
            this.sgBorder3.ToolTip = null;
            this.sgBorder3.ToolTipStatus = null;
            this.sgBorder3.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgBorder3.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgLabel3
            // 
            this.sgLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabel3.BlockNo = null;
            this.sgLabel3.HelpLink = null;
            this.sgLabel3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Inner;
            this.sgLabel3.Label = "Betriebszustand 3";
            this.sgLabel3.Location = new System.Drawing.Point(0, 266);
            this.sgLabel3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabel3.MeasValueStatusSymbolInfo = "";
            this.sgLabel3.Name = "sgLabel3";
            this.sgLabel3.Size = new System.Drawing.Size(512, 24);
            this.sgLabel3.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgLabel3.TabIndex = 13;
            this.sgLabel3.ToolTip = null;
            this.sgLabel3.ToolTipStatus = null;
            // 
            // sgColor2
            // 
            this.sgColor2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgColor2.BlockNo = null;
            this.sgColor2.CurrentValue = null;
            this.sgColor2.CurrentValueId = -1;
            this.sgColor2.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.OneQuater;
            this.sgColor2.HelpLink = null;
            this.sgColor2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.MostInner;
            this.sgColor2.IsVisible = false;
            this.sgColor2.Label = "Farbauswahl";
            this.sgColor2.Location = new System.Drawing.Point(0, 228);
            this.sgColor2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColor2.MeasValueStatusSymbolInfo = "";
            this.sgColor2.Name = "sgColor2";
            this.sgColor2.Size = new System.Drawing.Size(512, 24);
            this.sgColor2.Sorted = false;
            this.sgColor2.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgColor2.TabIndex = 17;
            this.sgColor2.ToolTip = null;
            this.sgColor2.ToolTipStatus = null;
            // 
            // sgBorder2
            // 
            this.sgBorder2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgBorder2.BlockNo = null;
            this.sgBorder2.CurrentUnit = null;
            this.sgBorder2.CurrentValue = null;
            this.sgBorder2.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.OneQuater;
            this.sgBorder2.Format = ZALVAREN.EddDtmSuite.sgControls.Format.decimals;
            this.sgBorder2.FormatInfo = 0;
            this.sgBorder2.HelpLink = null;
            this.sgBorder2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.MostInner;
            this.sgBorder2.Label = "Obere Grenze";
            this.sgBorder2.Location = new System.Drawing.Point(0, 197);
            this.sgBorder2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgBorder2.MeasValueStatusSymbolInfo = "";
            this.sgBorder2.Name = "sgBorder2";
            this.sgBorder2.Readonly = false;
            this.sgBorder2.Size = new System.Drawing.Size(512, 24);
            this.sgBorder2.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgBorder2.TabIndex = 19;
            this.sgBorder2.ToolTip = null;
            this.sgBorder2.ToolTipStatus = null;
            this.sgBorder2.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgBorder2.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgLabel2
            // 
            this.sgLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabel2.BlockNo = null;
            this.sgLabel2.HelpLink = null;
            this.sgLabel2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Inner;
            this.sgLabel2.Label = "Betriebszustand 2";
            this.sgLabel2.Location = new System.Drawing.Point(0, 166);
            this.sgLabel2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabel2.MeasValueStatusSymbolInfo = "";
            this.sgLabel2.Name = "sgLabel2";
            this.sgLabel2.Size = new System.Drawing.Size(512, 24);
            this.sgLabel2.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgLabel2.TabIndex = 10;
            this.sgLabel2.ToolTip = null;
            this.sgLabel2.ToolTipStatus = null;
            // 
            // sgColor1
            // 
            this.sgColor1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgColor1.BlockNo = null;
            this.sgColor1.CurrentValue = null;
            this.sgColor1.CurrentValueId = -1;
            this.sgColor1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.OneQuater;
            this.sgColor1.HelpLink = null;
            this.sgColor1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.MostInner;
            this.sgColor1.IsVisible = false;
            this.sgColor1.Label = "Farbauswahl";
            this.sgColor1.Location = new System.Drawing.Point(0, 128);
            this.sgColor1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColor1.MeasValueStatusSymbolInfo = "";
            this.sgColor1.Name = "sgColor1";
            this.sgColor1.Size = new System.Drawing.Size(512, 24);
            this.sgColor1.Sorted = false;
            this.sgColor1.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgColor1.TabIndex = 14;
            this.sgColor1.ToolTip = null;
            this.sgColor1.ToolTipStatus = null;
            // 
            // sgBorder1
            // 
            this.sgBorder1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgBorder1.BlockNo = null;
            this.sgBorder1.CurrentUnit = null;
            this.sgBorder1.CurrentValue = null;
            this.sgBorder1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.OneQuater;
            this.sgBorder1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.decimals;
            this.sgBorder1.FormatInfo = 0;
            this.sgBorder1.HelpLink = null;
            this.sgBorder1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.MostInner;
            this.sgBorder1.Label = "Obere Grenze";
            this.sgBorder1.Location = new System.Drawing.Point(0, 97);
            this.sgBorder1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgBorder1.MeasValueStatusSymbolInfo = "";
            this.sgBorder1.Name = "sgBorder1";
            this.sgBorder1.Readonly = false;
            this.sgBorder1.Size = new System.Drawing.Size(512, 24);
            this.sgBorder1.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgBorder1.TabIndex = 18;
            this.sgBorder1.ToolTip = null;
            this.sgBorder1.ToolTipStatus = null;
            this.sgBorder1.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgBorder1.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgLabel1
            // 
            this.sgLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabel1.BlockNo = null;
            this.sgLabel1.HelpLink = null;
            this.sgLabel1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Inner;
            this.sgLabel1.Label = "Betriebszustand 1";
            this.sgLabel1.Location = new System.Drawing.Point(0, 66);
            this.sgLabel1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabel1.MeasValueStatusSymbolInfo = "";
            this.sgLabel1.Name = "sgLabel1";
            this.sgLabel1.Size = new System.Drawing.Size(512, 24);
            this.sgLabel1.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgLabel1.TabIndex = 12;
            this.sgLabel1.ToolTip = null;
            this.sgLabel1.ToolTipStatus = null;
            // 
            // sgNumberOfAreas
            // 
            this.sgNumberOfAreas.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgNumberOfAreas.BlockNo = null;
            this.sgNumberOfAreas.CurrentValue = null;
            this.sgNumberOfAreas.CurrentValueId = -1;
            this.sgNumberOfAreas.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.OneQuater;
            this.sgNumberOfAreas.HelpLink = null;
            this.sgNumberOfAreas.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Inner;
            this.sgNumberOfAreas.IsVisible = false;
            this.sgNumberOfAreas.Label = "Anzahl";
            this.sgNumberOfAreas.Location = new System.Drawing.Point(0, 21);
            this.sgNumberOfAreas.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNumberOfAreas.MeasValueStatusSymbolInfo = "";
            this.sgNumberOfAreas.Name = "sgNumberOfAreas";
            this.sgNumberOfAreas.Size = new System.Drawing.Size(512, 24);
            this.sgNumberOfAreas.Sorted = false;
            this.sgNumberOfAreas.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgNumberOfAreas.TabIndex = 9;
            this.sgNumberOfAreas.ToolTip = null;
            this.sgNumberOfAreas.ToolTipStatus = null;
            this.sgNumberOfAreas.ValueChanged += new System.EventHandler(this.sgNumberOfAreas_ValueChanged);
            // 
            // colorPicker4
            // 
            this.colorPicker4.BackColor = System.Drawing.Color.Transparent;
            this.colorPicker4.ColorMapIndex = 0;
            this.colorPicker4.Location = new System.Drawing.Point(0, 601);
            this.colorPicker4.Name = "colorPicker4";
            this.colorPicker4.SelectedColor = System.Drawing.Color.Transparent;
            this.colorPicker4.Size = new System.Drawing.Size(591, 72);
            this.colorPicker4.TabIndex = 26;
            // 
            // colorPicker3
            // 
            this.colorPicker3.BackColor = System.Drawing.Color.Transparent;
            this.colorPicker3.ColorMapIndex = 0;
            this.colorPicker3.Location = new System.Drawing.Point(-25, 571);
            this.colorPicker3.Name = "colorPicker3";
            this.colorPicker3.SelectedColor = System.Drawing.Color.Transparent;
            this.colorPicker3.Size = new System.Drawing.Size(591, 72);
            this.colorPicker3.TabIndex = 27;
            // 
            // colorPicker2
            // 
            this.colorPicker2.BackColor = System.Drawing.Color.Transparent;
            this.colorPicker2.ColorMapIndex = 0;
            this.colorPicker2.Location = new System.Drawing.Point(-25, 523);
            this.colorPicker2.Name = "colorPicker2";
            this.colorPicker2.SelectedColor = System.Drawing.Color.Transparent;
            this.colorPicker2.Size = new System.Drawing.Size(591, 72);
            this.colorPicker2.TabIndex = 28;
            // 
            // colorPicker1
            // 
            this.colorPicker1.BackColor = System.Drawing.Color.Transparent;
            this.colorPicker1.ColorMapIndex = 0;
            this.colorPicker1.Location = new System.Drawing.Point(-9, 649);
            this.colorPicker1.Name = "colorPicker1";
            this.colorPicker1.SelectedColor = System.Drawing.Color.Transparent;
            this.colorPicker1.Size = new System.Drawing.Size(591, 72);
            this.colorPicker1.TabIndex = 29;
            // 
            // pictureBoxColor5
            // 
            this.pictureBoxColor5.Location = new System.Drawing.Point(427, 496);
            this.pictureBoxColor5.Name = "pictureBoxColor5";
            this.pictureBoxColor5.Size = new System.Drawing.Size(26, 26);
            this.pictureBoxColor5.TabIndex = 33;
            this.pictureBoxColor5.TabStop = false;
            // 
            // sgColor5
            // 
            this.sgColor5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgColor5.BlockNo = null;
            this.sgColor5.CurrentValue = null;
            this.sgColor5.CurrentValueId = -1;
            this.sgColor5.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.OneQuater;
            this.sgColor5.HelpLink = null;
            this.sgColor5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.MostInner;
            this.sgColor5.IsVisible = false;
            this.sgColor5.Label = "Farbauswahl";
            this.sgColor5.Location = new System.Drawing.Point(0, 530);
            this.sgColor5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColor5.MeasValueStatusSymbolInfo = "";
            this.sgColor5.Name = "sgColor5";
            this.sgColor5.Size = new System.Drawing.Size(512, 24);
            this.sgColor5.Sorted = false;
            this.sgColor5.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgColor5.TabIndex = 31;
            this.sgColor5.ToolTip = null;
            this.sgColor5.ToolTipStatus = null;
            this.sgColor5.Visible = false;
            // 
            // sgBorder5
            // 
            this.sgBorder5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgBorder5.BlockNo = null;
            this.sgBorder5.CurrentUnit = null;
            this.sgBorder5.CurrentValue = null;
            this.sgBorder5.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.OneQuater;
            this.sgBorder5.Format = ZALVAREN.EddDtmSuite.sgControls.Format.decimals;
            this.sgBorder5.FormatInfo = 0;
            this.sgBorder5.HelpLink = null;
            this.sgBorder5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.MostInner;
            this.sgBorder5.Label = "Obere Grenze";
            this.sgBorder5.Location = new System.Drawing.Point(0, 499);
            this.sgBorder5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgBorder5.MeasValueStatusSymbolInfo = "";
            this.sgBorder5.Name = "sgBorder5";
            this.sgBorder5.Readonly = false;
            this.sgBorder5.Size = new System.Drawing.Size(512, 24);
            this.sgBorder5.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgBorder5.TabIndex = 32;
            this.sgBorder5.ToolTip = null;
            this.sgBorder5.ToolTipStatus = null;
            this.sgBorder5.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgBorder5.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgBorder5.Visible = false;
            // 
            // sgLabel5
            // 
            this.sgLabel5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabel5.BlockNo = null;
            this.sgLabel5.HelpLink = null;
            this.sgLabel5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Inner;
            this.sgLabel5.Label = "Betriebszustand 5";
            this.sgLabel5.Location = new System.Drawing.Point(0, 468);
            this.sgLabel5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabel5.MeasValueStatusSymbolInfo = "";
            this.sgLabel5.Name = "sgLabel5";
            this.sgLabel5.Size = new System.Drawing.Size(512, 24);
            this.sgLabel5.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgLabel5.TabIndex = 30;
            this.sgLabel5.ToolTip = null;
            this.sgLabel5.ToolTipStatus = null;
            this.sgLabel5.Visible = false;
            // 
            // colorPicker5
            // 
            this.colorPicker5.BackColor = System.Drawing.Color.Transparent;
            this.colorPicker5.ColorMapIndex = 0;
            this.colorPicker5.Location = new System.Drawing.Point(-9, 587);
            this.colorPicker5.Name = "colorPicker5";
            this.colorPicker5.SelectedColor = System.Drawing.Color.Transparent;
            this.colorPicker5.Size = new System.Drawing.Size(591, 72);
            this.colorPicker5.TabIndex = 34;
            this.colorPicker5.Visible = false;
            // 
            // sgColourSelectionBlinkingRange1
            // 
            this.sgColourSelectionBlinkingRange1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgColourSelectionBlinkingRange1.BlockNo = null;
            this.sgColourSelectionBlinkingRange1.HelpLink = null;
            this.sgColourSelectionBlinkingRange1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Inner;
            this.sgColourSelectionBlinkingRange1.Label = "Anzahl";
            this.sgColourSelectionBlinkingRange1.Location = new System.Drawing.Point(0, 741);
            this.sgColourSelectionBlinkingRange1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColourSelectionBlinkingRange1.MeasValueStatusSymbolInfo = "";
            this.sgColourSelectionBlinkingRange1.Name = "sgColourSelectionBlinkingRange1";
            this.sgColourSelectionBlinkingRange1.Size = new System.Drawing.Size(512, 24);
            this.sgColourSelectionBlinkingRange1.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgColourSelectionBlinkingRange1.TabIndex = 35;
            this.sgColourSelectionBlinkingRange1.ToolTip = null;
            this.sgColourSelectionBlinkingRange1.ToolTipStatus = null;
            // 
            // sgColourSelectionBlinkingRange2
            // 
            this.sgColourSelectionBlinkingRange2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgColourSelectionBlinkingRange2.BlockNo = null;
            this.sgColourSelectionBlinkingRange2.HelpLink = null;
            this.sgColourSelectionBlinkingRange2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Inner;
            this.sgColourSelectionBlinkingRange2.Label = "Anzahl";
            this.sgColourSelectionBlinkingRange2.Location = new System.Drawing.Point(0, 741);
            this.sgColourSelectionBlinkingRange2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColourSelectionBlinkingRange2.MeasValueStatusSymbolInfo = "";
            this.sgColourSelectionBlinkingRange2.Name = "sgColourSelectionBlinkingRange2";
            this.sgColourSelectionBlinkingRange2.Size = new System.Drawing.Size(512, 24);
            this.sgColourSelectionBlinkingRange2.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgColourSelectionBlinkingRange2.TabIndex = 35;
            this.sgColourSelectionBlinkingRange2.ToolTip = null;
            this.sgColourSelectionBlinkingRange2.ToolTipStatus = null;
            // 
            // sgColourSelectionBlinkingRange3
            // 
            this.sgColourSelectionBlinkingRange3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgColourSelectionBlinkingRange3.BlockNo = null;
            this.sgColourSelectionBlinkingRange3.HelpLink = null;
            this.sgColourSelectionBlinkingRange3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Inner;
            this.sgColourSelectionBlinkingRange3.Label = "Anzahl";
            this.sgColourSelectionBlinkingRange3.Location = new System.Drawing.Point(0, 741);
            this.sgColourSelectionBlinkingRange3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColourSelectionBlinkingRange3.MeasValueStatusSymbolInfo = "";
            this.sgColourSelectionBlinkingRange3.Name = "sgColourSelectionBlinkingRange3";
            this.sgColourSelectionBlinkingRange3.Size = new System.Drawing.Size(512, 24);
            this.sgColourSelectionBlinkingRange3.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgColourSelectionBlinkingRange3.TabIndex = 35;
            this.sgColourSelectionBlinkingRange3.ToolTip = null;
            this.sgColourSelectionBlinkingRange3.ToolTipStatus = null;
            // 
            // sgColourSelectionBlinkingRange4
            // 
            this.sgColourSelectionBlinkingRange4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgColourSelectionBlinkingRange4.BlockNo = null;
            this.sgColourSelectionBlinkingRange4.HelpLink = null;
            this.sgColourSelectionBlinkingRange4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Inner;
            this.sgColourSelectionBlinkingRange4.Label = "Anzahl";
            this.sgColourSelectionBlinkingRange4.Location = new System.Drawing.Point(0, 741);
            this.sgColourSelectionBlinkingRange4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColourSelectionBlinkingRange4.MeasValueStatusSymbolInfo = "";
            this.sgColourSelectionBlinkingRange4.Name = "sgColourSelectionBlinkingRange4";
            this.sgColourSelectionBlinkingRange4.Size = new System.Drawing.Size(512, 24);
            this.sgColourSelectionBlinkingRange4.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgColourSelectionBlinkingRange4.TabIndex = 35;
            this.sgColourSelectionBlinkingRange4.ToolTip = null;
            this.sgColourSelectionBlinkingRange4.ToolTipStatus = null;
            // 
            // sgColourSelectionBlinkingRange5
            // 
            this.sgColourSelectionBlinkingRange5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgColourSelectionBlinkingRange5.BlockNo = null;
            this.sgColourSelectionBlinkingRange5.HelpLink = null;
            this.sgColourSelectionBlinkingRange5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Inner;
            this.sgColourSelectionBlinkingRange5.Label = "Anzahl";
            this.sgColourSelectionBlinkingRange5.Location = new System.Drawing.Point(0, 741);
            this.sgColourSelectionBlinkingRange5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColourSelectionBlinkingRange5.MeasValueStatusSymbolInfo = "";
            this.sgColourSelectionBlinkingRange5.Name = "sgColourSelectionBlinkingRange5";
            this.sgColourSelectionBlinkingRange5.Size = new System.Drawing.Size(512, 24);
            this.sgColourSelectionBlinkingRange5.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgColourSelectionBlinkingRange5.TabIndex = 35;
            this.sgColourSelectionBlinkingRange5.ToolTip = null;
            this.sgColourSelectionBlinkingRange5.ToolTipStatus = null;
            // 
            // DisplayMetV2OperatingStatesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DisplayMetV2OperatingStatesPage";
            this.Size = new System.Drawing.Size(512, 1023);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.pnlHd.PerformLayout();
            this.panelPict.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor5)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBoxColor1;
        private System.Windows.Forms.PictureBox pictureBoxColor2;
        private System.Windows.Forms.PictureBox pictureBoxColor3;
        private System.Windows.Forms.PictureBox pictureBoxColor4;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgColor4;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgBorder4;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel4;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgColor3;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgBorder3;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel3;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgColor2;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgBorder2;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel2;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgColor1;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgBorder1;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel1;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgNumberOfAreas;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker colorPicker4;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker colorPicker3;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker colorPicker2;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker colorPicker1;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker colorPicker5;
        private System.Windows.Forms.PictureBox pictureBoxColor5;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgColor5;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgBorder5;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel5;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent sgColourSelectionBlinkingRange1;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent sgColourSelectionBlinkingRange2;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent sgColourSelectionBlinkingRange3;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent sgColourSelectionBlinkingRange4;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent sgColourSelectionBlinkingRange5;

        
    }
}
