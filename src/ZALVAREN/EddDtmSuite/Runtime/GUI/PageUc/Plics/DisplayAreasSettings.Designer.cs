namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics {

	partial class DisplayAreasSettings {

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			this.sgNumberOfAreas = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgLabel1 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgLabel2 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgLabel3 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgLabel4 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgColor1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgColor2 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgColor3 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgColor4 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgBorder1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgBorder2 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgBorder3 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgBorder4 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.colorPicker1 = new ColorPicker();
			this.colorPicker2 = new ColorPicker();
			this.colorPicker3 = new ColorPicker();
			this.colorPicker4 = new ColorPicker();
			this.pictureBoxColor1 = new System.Windows.Forms.PictureBox();
			this.pictureBoxColor2 = new System.Windows.Forms.PictureBox();
			this.pictureBoxColor3 = new System.Windows.Forms.PictureBox();
			this.pictureBoxColor4 = new System.Windows.Forms.PictureBox();
			this.sgLabel5 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgBorder5 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgColor5 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.pictureBoxColor5 = new System.Windows.Forms.PictureBox();
			this.colorPicker5 = new ColorPicker();
			this.sgBlink1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
			this.sgBlink2 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
			this.sgBlink3 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
			this.sgBlink4 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
			this.sgBlink5 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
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
			this.panelParameter.Controls.Add(this.sgBlink5);
			this.panelParameter.Controls.Add(this.sgBlink4);
			this.panelParameter.Controls.Add(this.sgBlink3);
			this.panelParameter.Controls.Add(this.sgBlink2);
			this.panelParameter.Controls.Add(this.sgBlink1);
			this.panelParameter.Controls.Add(this.colorPicker5);
			this.panelParameter.Controls.Add(this.pictureBoxColor5);
			this.panelParameter.Controls.Add(this.sgColor5);
			this.panelParameter.Controls.Add(this.sgBorder5);
			this.panelParameter.Controls.Add(this.sgLabel5);
			this.panelParameter.Controls.Add(this.pictureBoxColor1);
			this.panelParameter.Controls.Add(this.pictureBoxColor2);
			this.panelParameter.Controls.Add(this.pictureBoxColor3);
			this.panelParameter.Controls.Add(this.pictureBoxColor4);
			this.panelParameter.Controls.Add(this.colorPicker4);
			this.panelParameter.Controls.Add(this.sgColor4);
			this.panelParameter.Controls.Add(this.sgBorder4);
			this.panelParameter.Controls.Add(this.sgLabel4);
			this.panelParameter.Controls.Add(this.colorPicker3);
			this.panelParameter.Controls.Add(this.sgColor3);
			this.panelParameter.Controls.Add(this.sgBorder3);
			this.panelParameter.Controls.Add(this.sgLabel3);
			this.panelParameter.Controls.Add(this.colorPicker2);
			this.panelParameter.Controls.Add(this.sgColor2);
			this.panelParameter.Controls.Add(this.sgBorder2);
			this.panelParameter.Controls.Add(this.sgLabel2);
			this.panelParameter.Controls.Add(this.colorPicker1);
			this.panelParameter.Controls.Add(this.sgColor1);
			this.panelParameter.Controls.Add(this.sgBorder1);
			this.panelParameter.Controls.Add(this.sgLabel1);
			this.panelParameter.Controls.Add(this.sgNumberOfAreas);
			this.panelParameter.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
			this.panelParameter.Size = new System.Drawing.Size(512, 669);
			// 
			// sgNumberOfAreas
			// 
			this.sgNumberOfAreas.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgNumberOfAreas.BlockNo = null;
			this.sgNumberOfAreas.CurrentValue = null;
			this.sgNumberOfAreas.CurrentValueId = -1;
			this.sgNumberOfAreas.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgNumberOfAreas.HelpLink = null;
			this.sgNumberOfAreas.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Label;
			this.sgNumberOfAreas.IsVisible = true;
			this.sgNumberOfAreas.Label = "Anzahl";
			this.sgNumberOfAreas.Location = new System.Drawing.Point(0, 46);
			this.sgNumberOfAreas.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgNumberOfAreas.MeasValueStatusSymbolInfo = "";
			this.sgNumberOfAreas.Name = "sgNumberOfAreas";
			this.sgNumberOfAreas.Size = new System.Drawing.Size(512, 24);
			this.sgNumberOfAreas.Sorted = false;
			this.sgNumberOfAreas.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgNumberOfAreas.TabIndex = 0;
			this.sgNumberOfAreas.ToolTip = null;
			this.sgNumberOfAreas.ToolTipStatus = null;
			this.sgNumberOfAreas.ValueChanged += new System.EventHandler(this.sgNumberOfAreas_ValueChanged);
			// 
			// sgLabel1
			// 
			this.sgLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgLabel1.BlockNo = null;
			this.sgLabel1.HelpLink = null;
			this.sgLabel1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Label;
			this.sgLabel1.Label = "Betriebszustand 1";
			this.sgLabel1.Location = new System.Drawing.Point(0, 91);
			this.sgLabel1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabel1.MeasValueStatusSymbolInfo = "";
			this.sgLabel1.Name = "sgLabel1";
			this.sgLabel1.Size = new System.Drawing.Size(512, 24);
			this.sgLabel1.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgLabel1.TabIndex = 1;
			this.sgLabel1.ToolTip = null;
			this.sgLabel1.ToolTipStatus = null;
			// 
			// sgLabel2
			// 
			this.sgLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgLabel2.BlockNo = null;
			this.sgLabel2.HelpLink = null;
			this.sgLabel2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Label;
			this.sgLabel2.Label = "Betriebszustand 2";
			this.sgLabel2.Location = new System.Drawing.Point(0, 191);
			this.sgLabel2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabel2.MeasValueStatusSymbolInfo = "";
			this.sgLabel2.Name = "sgLabel2";
			this.sgLabel2.Size = new System.Drawing.Size(512, 24);
			this.sgLabel2.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgLabel2.TabIndex = 1;
			this.sgLabel2.ToolTip = null;
			this.sgLabel2.ToolTipStatus = null;
			// 
			// sgLabel3
			// 
			this.sgLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgLabel3.BlockNo = null;
			this.sgLabel3.HelpLink = null;
			this.sgLabel3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Label;
			this.sgLabel3.Label = "Betriebszustand 3";
			this.sgLabel3.Location = new System.Drawing.Point(0, 291);
			this.sgLabel3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabel3.MeasValueStatusSymbolInfo = "";
			this.sgLabel3.Name = "sgLabel3";
			this.sgLabel3.Size = new System.Drawing.Size(512, 24);
			this.sgLabel3.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgLabel3.TabIndex = 1;
			this.sgLabel3.ToolTip = null;
			this.sgLabel3.ToolTipStatus = null;
			// 
			// sgLabel4
			// 
			this.sgLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgLabel4.BlockNo = null;
			this.sgLabel4.HelpLink = null;
			this.sgLabel4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Label;
			this.sgLabel4.Label = "Betriebszustand 4";
			this.sgLabel4.Location = new System.Drawing.Point(0, 391);
			this.sgLabel4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabel4.MeasValueStatusSymbolInfo = "";
			this.sgLabel4.Name = "sgLabel4";
			this.sgLabel4.Size = new System.Drawing.Size(512, 24);
			this.sgLabel4.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgLabel4.TabIndex = 1;
			this.sgLabel4.ToolTip = null;
			this.sgLabel4.ToolTipStatus = null;
			// 
			// sgColor1
			// 
			this.sgColor1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgColor1.BlockNo = null;
			this.sgColor1.CurrentValue = null;
			this.sgColor1.CurrentValueId = -1;
			this.sgColor1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgColor1.HelpLink = null;
			this.sgColor1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgColor1.IsVisible = true;
			this.sgColor1.Label = "Farbauswahl";
			this.sgColor1.Location = new System.Drawing.Point(0, 153);
			this.sgColor1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgColor1.MeasValueStatusSymbolInfo = "";
			this.sgColor1.Name = "sgColor1";
			this.sgColor1.Size = new System.Drawing.Size(512, 24);
			this.sgColor1.Sorted = false;
			this.sgColor1.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgColor1.TabIndex = 2;
			this.sgColor1.ToolTip = null;
			this.sgColor1.ToolTipStatus = null;
			// 
			// sgColor2
			// 
			this.sgColor2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgColor2.BlockNo = null;
			this.sgColor2.CurrentValue = null;
			this.sgColor2.CurrentValueId = -1;
			this.sgColor2.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgColor2.HelpLink = null;
			this.sgColor2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgColor2.IsVisible = true;
			this.sgColor2.Label = "Farbauswahl";
			this.sgColor2.Location = new System.Drawing.Point(0, 253);
			this.sgColor2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgColor2.MeasValueStatusSymbolInfo = "";
			this.sgColor2.Name = "sgColor2";
			this.sgColor2.Size = new System.Drawing.Size(512, 24);
			this.sgColor2.Sorted = false;
			this.sgColor2.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgColor2.TabIndex = 2;
			this.sgColor2.ToolTip = null;
			this.sgColor2.ToolTipStatus = null;
			// 
			// sgColor3
			// 
			this.sgColor3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgColor3.BlockNo = null;
			this.sgColor3.CurrentValue = null;
			this.sgColor3.CurrentValueId = -1;
			this.sgColor3.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgColor3.HelpLink = null;
			this.sgColor3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgColor3.IsVisible = true;
			this.sgColor3.Label = "Farbauswahl";
			this.sgColor3.Location = new System.Drawing.Point(0, 353);
			this.sgColor3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgColor3.MeasValueStatusSymbolInfo = "";
			this.sgColor3.Name = "sgColor3";
			this.sgColor3.Size = new System.Drawing.Size(512, 24);
			this.sgColor3.Sorted = false;
			this.sgColor3.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgColor3.TabIndex = 2;
			this.sgColor3.ToolTip = null;
			this.sgColor3.ToolTipStatus = null;
			// 
			// sgColor4
			// 
			this.sgColor4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgColor4.BlockNo = null;
			this.sgColor4.CurrentValue = null;
			this.sgColor4.CurrentValueId = -1;
			this.sgColor4.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgColor4.HelpLink = null;
			this.sgColor4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgColor4.IsVisible = true;
			this.sgColor4.Label = "Farbauswahl";
			this.sgColor4.Location = new System.Drawing.Point(0, 453);
			this.sgColor4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgColor4.MeasValueStatusSymbolInfo = "";
			this.sgColor4.Name = "sgColor4";
			this.sgColor4.Size = new System.Drawing.Size(512, 24);
			this.sgColor4.Sorted = false;
			this.sgColor4.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgColor4.TabIndex = 2;
			this.sgColor4.ToolTip = null;
			this.sgColor4.ToolTipStatus = null;
			// 
			// sgBorder1
			// 
			this.sgBorder1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgBorder1.BlockNo = null;
			this.sgBorder1.CurrentUnit = null;
			this.sgBorder1.CurrentValue = null;
			this.sgBorder1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgBorder1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.decimal_;
			this.sgBorder1.FormatInfo = 0;
			this.sgBorder1.HelpLink = null;
			this.sgBorder1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgBorder1.Label = "Obere Grenze";
			this.sgBorder1.Location = new System.Drawing.Point(0, 122);
			this.sgBorder1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgBorder1.MeasValueStatusSymbolInfo = "";
			this.sgBorder1.Name = "sgBorder1";
			this.sgBorder1.Readonly = false;
			this.sgBorder1.Size = new System.Drawing.Size(512, 24);
			this.sgBorder1.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgBorder1.TabIndex = 3;
			this.sgBorder1.ToolTip = null;
			this.sgBorder1.ToolTipStatus = null;
			this.sgBorder1.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgBorder1.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgBorder2
			// 
			this.sgBorder2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgBorder2.BlockNo = null;
			this.sgBorder2.CurrentUnit = null;
			this.sgBorder2.CurrentValue = null;
			this.sgBorder2.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgBorder2.Format = ZALVAREN.EddDtmSuite.sgControls.Format.decimal_;
			this.sgBorder2.FormatInfo = 0;
			this.sgBorder2.HelpLink = null;
			this.sgBorder2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgBorder2.Label = "Obere Grenze";
			this.sgBorder2.Location = new System.Drawing.Point(0, 222);
			this.sgBorder2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgBorder2.MeasValueStatusSymbolInfo = "";
			this.sgBorder2.Name = "sgBorder2";
			this.sgBorder2.Readonly = false;
			this.sgBorder2.Size = new System.Drawing.Size(512, 24);
			this.sgBorder2.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgBorder2.TabIndex = 3;
			this.sgBorder2.ToolTip = null;
			this.sgBorder2.ToolTipStatus = null;
			this.sgBorder2.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgBorder2.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgBorder3
			// 
			this.sgBorder3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgBorder3.BlockNo = null;
			this.sgBorder3.CurrentUnit = null;
			this.sgBorder3.CurrentValue = null;
			this.sgBorder3.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgBorder3.Format = ZALVAREN.EddDtmSuite.sgControls.Format.decimal_;
			this.sgBorder3.FormatInfo = 0;
			this.sgBorder3.HelpLink = null;
			this.sgBorder3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgBorder3.Label = "Obere Grenze";
			this.sgBorder3.Location = new System.Drawing.Point(0, 322);
			this.sgBorder3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgBorder3.MeasValueStatusSymbolInfo = "";
			this.sgBorder3.Name = "sgBorder3";
			this.sgBorder3.Readonly = false;
			this.sgBorder3.Size = new System.Drawing.Size(512, 24);
			this.sgBorder3.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgBorder3.TabIndex = 3;
			this.sgBorder3.ToolTip = null;
			this.sgBorder3.ToolTipStatus = null;
			this.sgBorder3.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgBorder3.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgBorder4
			// 
			this.sgBorder4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgBorder4.BlockNo = null;
			this.sgBorder4.CurrentUnit = null;
			this.sgBorder4.CurrentValue = null;
			this.sgBorder4.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgBorder4.Format = ZALVAREN.EddDtmSuite.sgControls.Format.decimal_;
			this.sgBorder4.FormatInfo = 0;
			this.sgBorder4.HelpLink = null;
			this.sgBorder4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgBorder4.Label = "Obere Grenze";
			this.sgBorder4.Location = new System.Drawing.Point(0, 422);
			this.sgBorder4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgBorder4.MeasValueStatusSymbolInfo = "";
			this.sgBorder4.Name = "sgBorder4";
			this.sgBorder4.Readonly = false;
			this.sgBorder4.Size = new System.Drawing.Size(512, 24);
			this.sgBorder4.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgBorder4.TabIndex = 3;
			this.sgBorder4.ToolTip = null;
			this.sgBorder4.ToolTipStatus = null;
			this.sgBorder4.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgBorder4.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// colorPicker1
			// 
			this.colorPicker1.BackColor = System.Drawing.Color.Transparent;
			this.colorPicker1.ColorMapIndex = 0;
			this.colorPicker1.Location = new System.Drawing.Point(-3, 631);
			this.colorPicker1.Name = "colorPicker1";
			this.colorPicker1.SelectedColor = System.Drawing.Color.Transparent;
			this.colorPicker1.Size = new System.Drawing.Size(591, 72);
			this.colorPicker1.TabIndex = 6;
			// 
			// colorPicker2
			// 
			this.colorPicker2.BackColor = System.Drawing.Color.Transparent;
			this.colorPicker2.ColorMapIndex = 0;
			this.colorPicker2.Location = new System.Drawing.Point(-3, 644);
			this.colorPicker2.Name = "colorPicker2";
			this.colorPicker2.SelectedColor = System.Drawing.Color.Transparent;
			this.colorPicker2.Size = new System.Drawing.Size(591, 72);
			this.colorPicker2.TabIndex = 5;
			// 
			// colorPicker3
			// 
			this.colorPicker3.BackColor = System.Drawing.Color.Transparent;
			this.colorPicker3.ColorMapIndex = 0;
			this.colorPicker3.Location = new System.Drawing.Point(-16, 644);
			this.colorPicker3.Name = "colorPicker3";
			this.colorPicker3.SelectedColor = System.Drawing.Color.Transparent;
			this.colorPicker3.Size = new System.Drawing.Size(591, 72);
			this.colorPicker3.TabIndex = 4;
			// 
			// colorPicker4
			// 
			this.colorPicker4.BackColor = System.Drawing.Color.Transparent;
			this.colorPicker4.ColorMapIndex = 0;
			this.colorPicker4.Location = new System.Drawing.Point(-16, 644);
			this.colorPicker4.Name = "colorPicker4";
			this.colorPicker4.SelectedColor = System.Drawing.Color.Transparent;
			this.colorPicker4.Size = new System.Drawing.Size(591, 72);
			this.colorPicker4.TabIndex = 0;
			// 
			// pictureBoxColor1
			// 
			this.pictureBoxColor1.Location = new System.Drawing.Point(427, 119);
			this.pictureBoxColor1.Name = "pictureBoxColor1";
			this.pictureBoxColor1.Size = new System.Drawing.Size(26, 26);
			this.pictureBoxColor1.TabIndex = 8;
			this.pictureBoxColor1.TabStop = false;
			// 
			// pictureBoxColor2
			// 
			this.pictureBoxColor2.Location = new System.Drawing.Point(427, 219);
			this.pictureBoxColor2.Name = "pictureBoxColor2";
			this.pictureBoxColor2.Size = new System.Drawing.Size(26, 26);
			this.pictureBoxColor2.TabIndex = 8;
			this.pictureBoxColor2.TabStop = false;
			// 
			// pictureBoxColor3
			// 
			this.pictureBoxColor3.Location = new System.Drawing.Point(427, 319);
			this.pictureBoxColor3.Name = "pictureBoxColor3";
			this.pictureBoxColor3.Size = new System.Drawing.Size(26, 26);
			this.pictureBoxColor3.TabIndex = 8;
			this.pictureBoxColor3.TabStop = false;
			// 
			// pictureBoxColor4
			// 
			this.pictureBoxColor4.Location = new System.Drawing.Point(427, 419);
			this.pictureBoxColor4.Name = "pictureBoxColor4";
			this.pictureBoxColor4.Size = new System.Drawing.Size(26, 26);
			this.pictureBoxColor4.TabIndex = 8;
			this.pictureBoxColor4.TabStop = false;
			// 
			// sgLabel5
			// 
			this.sgLabel5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgLabel5.BlockNo = null;
			this.sgLabel5.HelpLink = null;
			this.sgLabel5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Label;
			this.sgLabel5.Label = "Betriebszustand 4";
			this.sgLabel5.Location = new System.Drawing.Point(0, 492);
			this.sgLabel5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabel5.MeasValueStatusSymbolInfo = "";
			this.sgLabel5.Name = "sgLabel5";
			this.sgLabel5.Size = new System.Drawing.Size(512, 24);
			this.sgLabel5.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgLabel5.TabIndex = 9;
			this.sgLabel5.ToolTip = null;
			this.sgLabel5.ToolTipStatus = null;
			// 
			// sgBorder5
			// 
			this.sgBorder5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgBorder5.BlockNo = null;
			this.sgBorder5.CurrentUnit = null;
			this.sgBorder5.CurrentValue = null;
			this.sgBorder5.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgBorder5.Format = ZALVAREN.EddDtmSuite.sgControls.Format.decimal_;
			this.sgBorder5.FormatInfo = 0;
			this.sgBorder5.HelpLink = null;
			this.sgBorder5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgBorder5.Label = "Obere Grenze";
			this.sgBorder5.Location = new System.Drawing.Point(-3, 522);
			this.sgBorder5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgBorder5.MeasValueStatusSymbolInfo = "";
			this.sgBorder5.Name = "sgBorder5";
			this.sgBorder5.Readonly = false;
			this.sgBorder5.Size = new System.Drawing.Size(512, 24);
			this.sgBorder5.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgBorder5.TabIndex = 10;
			this.sgBorder5.ToolTip = null;
			this.sgBorder5.ToolTipStatus = null;
			this.sgBorder5.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgBorder5.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgColor5
			// 
			this.sgColor5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgColor5.BlockNo = null;
			this.sgColor5.CurrentValue = null;
			this.sgColor5.CurrentValueId = -1;
			this.sgColor5.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
			this.sgColor5.HelpLink = null;
			this.sgColor5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgColor5.IsVisible = true;
			this.sgColor5.Label = "Farbauswahl";
			this.sgColor5.Location = new System.Drawing.Point(-3, 552);
			this.sgColor5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgColor5.MeasValueStatusSymbolInfo = "";
			this.sgColor5.Name = "sgColor5";
			this.sgColor5.Size = new System.Drawing.Size(512, 24);
			this.sgColor5.Sorted = false;
			this.sgColor5.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgColor5.TabIndex = 11;
			this.sgColor5.ToolTip = null;
			this.sgColor5.ToolTipStatus = null;
			// 
			// pictureBoxColor5
			// 
			this.pictureBoxColor5.Location = new System.Drawing.Point(427, 550);
			this.pictureBoxColor5.Name = "pictureBoxColor5";
			this.pictureBoxColor5.Size = new System.Drawing.Size(26, 26);
			this.pictureBoxColor5.TabIndex = 12;
			this.pictureBoxColor5.TabStop = false;
			// 
			// colorPicker5
			// 
			this.colorPicker5.BackColor = System.Drawing.Color.Transparent;
			this.colorPicker5.ColorMapIndex = 0;
			this.colorPicker5.Location = new System.Drawing.Point(-3, 631);
			this.colorPicker5.Name = "colorPicker5";
			this.colorPicker5.SelectedColor = System.Drawing.Color.Transparent;
			this.colorPicker5.Size = new System.Drawing.Size(591, 72);
			this.colorPicker5.TabIndex = 13;
			// 
			// sgBlink1
			// 
			this.sgBlink1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgBlink1.BlockNo = null;
			this.sgBlink1.HelpLink = null;
			this.sgBlink1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgBlink1.Label = "Blinken";
			this.sgBlink1.Location = new System.Drawing.Point(3, 582);
			this.sgBlink1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgBlink1.MeasValueStatusSymbolInfo = "";
			this.sgBlink1.Name = "sgBlink1";
			this.sgBlink1.Size = new System.Drawing.Size(512, 24);
			this.sgBlink1.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgBlink1.TabIndex = 14;
			this.sgBlink1.ToolTip = null;
			this.sgBlink1.ToolTipStatus = null;
			// 
			// sgBlink2
			// 
			this.sgBlink2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgBlink2.BlockNo = null;
			this.sgBlink2.HelpLink = null;
			this.sgBlink2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgBlink2.Label = "Blinken";
			this.sgBlink2.Location = new System.Drawing.Point(0, 582);
			this.sgBlink2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgBlink2.MeasValueStatusSymbolInfo = "";
			this.sgBlink2.Name = "sgBlink2";
			this.sgBlink2.Size = new System.Drawing.Size(512, 24);
			this.sgBlink2.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgBlink2.TabIndex = 15;
			this.sgBlink2.ToolTip = null;
			this.sgBlink2.ToolTipStatus = null;
			// 
			// sgBlink3
			// 
			this.sgBlink3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgBlink3.BlockNo = null;
			this.sgBlink3.HelpLink = null;
			this.sgBlink3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgBlink3.Label = "Blinken";
			this.sgBlink3.Location = new System.Drawing.Point(0, 582);
			this.sgBlink3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgBlink3.MeasValueStatusSymbolInfo = "";
			this.sgBlink3.Name = "sgBlink3";
			this.sgBlink3.Size = new System.Drawing.Size(512, 24);
			this.sgBlink3.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgBlink3.TabIndex = 16;
			this.sgBlink3.ToolTip = null;
			this.sgBlink3.ToolTipStatus = null;
			// 
			// sgBlink4
			// 
			this.sgBlink4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgBlink4.BlockNo = null;
			this.sgBlink4.HelpLink = null;
			this.sgBlink4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgBlink4.Label = "Blinken";
			this.sgBlink4.Location = new System.Drawing.Point(-3, 582);
			this.sgBlink4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgBlink4.MeasValueStatusSymbolInfo = "";
			this.sgBlink4.Name = "sgBlink4";
			this.sgBlink4.Size = new System.Drawing.Size(512, 24);
			this.sgBlink4.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgBlink4.TabIndex = 17;
			this.sgBlink4.ToolTip = null;
			this.sgBlink4.ToolTipStatus = null;
			// 
			// sgBlink5
			// 
			this.sgBlink5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgBlink5.BlockNo = null;
			this.sgBlink5.HelpLink = null;
			this.sgBlink5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ValueUnit;
			this.sgBlink5.Label = "Blinken";
			this.sgBlink5.Location = new System.Drawing.Point(-3, 582);
			this.sgBlink5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgBlink5.MeasValueStatusSymbolInfo = "";
			this.sgBlink5.Name = "sgBlink5";
			this.sgBlink5.Size = new System.Drawing.Size(512, 24);
			this.sgBlink5.State = ZALVAREN.EddDtmSuite.sgControls.State.Offline;
			this.sgBlink5.TabIndex = 18;
			this.sgBlink5.ToolTip = null;
			this.sgBlink5.ToolTipStatus = null;
			// 
			// DisplayAreasSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DisplayAreasSettings";
			this.Size = new System.Drawing.Size(512, 893);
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

		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgNumberOfAreas;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgBorder1;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgBorder2;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgBorder3;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgBorder4;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgColor1;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgColor2;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgColor3;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgColor4;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel1;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel2;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel3;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel4;
		private ColorPicker colorPicker1;
		private ColorPicker colorPicker2;
		private ColorPicker colorPicker3;
		private ColorPicker colorPicker4;
		private System.Windows.Forms.PictureBox pictureBoxColor1;
		private System.Windows.Forms.PictureBox pictureBoxColor2;
		private System.Windows.Forms.PictureBox pictureBoxColor3;
		private System.Windows.Forms.PictureBox pictureBoxColor4;
		private ColorPicker colorPicker5;
		private System.Windows.Forms.PictureBox pictureBoxColor5;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgColor5;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgBorder5;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel5;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent sgBlink1;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent sgBlink5;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent sgBlink4;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent sgBlink3;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent sgBlink2;
	}
}
