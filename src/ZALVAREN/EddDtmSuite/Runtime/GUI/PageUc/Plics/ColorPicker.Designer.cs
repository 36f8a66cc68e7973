namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    partial class ColorPicker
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
            this.pictureBoxButton = new System.Windows.Forms.PictureBox();
            this.sgTextBoxRedValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxBlueValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxGreenValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureBoxSliderModified = new System.Windows.Forms.PictureBox();
            this.colorSlider = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorSlider();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSliderModified)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxButton
            // 
            this.pictureBoxButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.pictureBoxButton.Image = global::UserContols.Resource.chevron_down48;
            this.pictureBoxButton.InitialImage = null;
            this.pictureBoxButton.Location = new System.Drawing.Point(564, 15);
            this.pictureBoxButton.Name = "pictureBoxButton";
            this.pictureBoxButton.Size = new System.Drawing.Size(24, 24);
            this.pictureBoxButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxButton.TabIndex = 1;
            this.pictureBoxButton.TabStop = false;
            this.pictureBoxButton.Click += new System.EventHandler(this.pictureBoxButton_Click);
            // 
            // sgTextBoxRedValue
            // 
            this.sgTextBoxRedValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxRedValue.BlockNo = null;
            this.sgTextBoxRedValue.CurrentUnit = null;
            this.sgTextBoxRedValue.CurrentValue = null;
            this.sgTextBoxRedValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgTextBoxRedValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
            this.sgTextBoxRedValue.FormatInfo = 0;
            this.sgTextBoxRedValue.HelpLink = null;
            this.sgTextBoxRedValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.OneTab;
            this.sgTextBoxRedValue.Label = "Rot";
            this.sgTextBoxRedValue.Location = new System.Drawing.Point(0, 57);
            this.sgTextBoxRedValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxRedValue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxRedValue.Name = "sgTextBoxRedValue";
            this.sgTextBoxRedValue.Readonly = false;
            this.sgTextBoxRedValue.Size = new System.Drawing.Size(592, 24);
            this.sgTextBoxRedValue.State = ZALVAREN.EddDtmSuite.sgControls.State.unchanged;
            this.sgTextBoxRedValue.TabIndex = 10;
            this.sgTextBoxRedValue.ToolTip = null;
            this.sgTextBoxRedValue.ToolTipStatus = null;
            this.sgTextBoxRedValue.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxRedValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxRedValue.Visible = false;
            this.sgTextBoxRedValue.ValueChanged += new System.EventHandler(this.sgTextBoxValues_ValueChanged);
            // 
            // sgTextBoxBlueValue
            // 
            this.sgTextBoxBlueValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxBlueValue.BlockNo = null;
            this.sgTextBoxBlueValue.CurrentUnit = null;
            this.sgTextBoxBlueValue.CurrentValue = "";
            this.sgTextBoxBlueValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgTextBoxBlueValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
            this.sgTextBoxBlueValue.FormatInfo = 0;
            this.sgTextBoxBlueValue.HelpLink = null;
            this.sgTextBoxBlueValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.OneTab;
            this.sgTextBoxBlueValue.Label = "Blau";
            this.sgTextBoxBlueValue.Location = new System.Drawing.Point(0, 117);
            this.sgTextBoxBlueValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxBlueValue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxBlueValue.Name = "sgTextBoxBlueValue";
            this.sgTextBoxBlueValue.Readonly = false;
            this.sgTextBoxBlueValue.Size = new System.Drawing.Size(592, 24);
            this.sgTextBoxBlueValue.State = ZALVAREN.EddDtmSuite.sgControls.State.unchanged;
            this.sgTextBoxBlueValue.TabIndex = 30;
            this.sgTextBoxBlueValue.ToolTip = null;
            this.sgTextBoxBlueValue.ToolTipStatus = null;
            this.sgTextBoxBlueValue.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxBlueValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxBlueValue.Visible = false;
            this.sgTextBoxBlueValue.ValueChanged += new System.EventHandler(this.sgTextBoxValues_ValueChanged);
            // 
            // sgTextBoxGreenValue
            // 
            this.sgTextBoxGreenValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxGreenValue.BlockNo = null;
            this.sgTextBoxGreenValue.CurrentUnit = null;
            this.sgTextBoxGreenValue.CurrentValue = null;
            this.sgTextBoxGreenValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgTextBoxGreenValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
            this.sgTextBoxGreenValue.FormatInfo = 0;
            this.sgTextBoxGreenValue.HelpLink = null;
            this.sgTextBoxGreenValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.OneTab;
            this.sgTextBoxGreenValue.Label = "Grün";
            this.sgTextBoxGreenValue.Location = new System.Drawing.Point(0, 87);
            this.sgTextBoxGreenValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxGreenValue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxGreenValue.Name = "sgTextBoxGreenValue";
            this.sgTextBoxGreenValue.Readonly = false;
            this.sgTextBoxGreenValue.Size = new System.Drawing.Size(592, 24);
            this.sgTextBoxGreenValue.State = ZALVAREN.EddDtmSuite.sgControls.State.unchanged;
            this.sgTextBoxGreenValue.TabIndex = 20;
            this.sgTextBoxGreenValue.ToolTip = null;
            this.sgTextBoxGreenValue.ToolTipStatus = null;
            this.sgTextBoxGreenValue.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxGreenValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxGreenValue.Visible = false;
            this.sgTextBoxGreenValue.ValueChanged += new System.EventHandler(this.sgTextBoxValues_ValueChanged);
            // 
            // pictureBoxSliderModified
            // 
            this.pictureBoxSliderModified.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxSliderModified.Image = global::UserContols.Resource.valid_modified;
            this.pictureBoxSliderModified.Location = new System.Drawing.Point(3, 15);
            this.pictureBoxSliderModified.Name = "pictureBoxSliderModified";
            this.pictureBoxSliderModified.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxSliderModified.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxSliderModified.TabIndex = 31;
            this.pictureBoxSliderModified.TabStop = false;
            this.pictureBoxSliderModified.Visible = false;
            // 
            // colorSlider
            // 
            this.colorSlider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorSlider.BackColor = System.Drawing.Color.Transparent;
            this.colorSlider.BarInnerColor = System.Drawing.Color.Transparent;
            this.colorSlider.BarPenColorBottom = System.Drawing.Color.Transparent;
            this.colorSlider.BarPenColorTop = System.Drawing.Color.Transparent;
            this.colorSlider.BorderRoundRectSize = new System.Drawing.Size(8, 8);
            this.colorSlider.ColorMap = null;
            this.colorSlider.ColorMapDisplayHeight = 6;
            this.colorSlider.ColorMapIndex = 30;
            this.colorSlider.DrawSemitransparentThumb = false;
            this.colorSlider.ElapsedInnerColor = System.Drawing.Color.Transparent;
            this.colorSlider.ElapsedPenColorBottom = System.Drawing.Color.Transparent;
            this.colorSlider.ElapsedPenColorTop = System.Drawing.Color.Transparent;
            this.colorSlider.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F);
            this.colorSlider.ForeColor = System.Drawing.Color.White;
            this.colorSlider.LargeChange = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.colorSlider.Location = new System.Drawing.Point(29, 3);
            this.colorSlider.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.colorSlider.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.colorSlider.MouseEffects = false;
            this.colorSlider.Name = "colorSlider";
            this.colorSlider.Padding = 1;
            this.colorSlider.ScaleDivisions = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.colorSlider.ScaleSubDivisions = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.colorSlider.ShowDivisionsText = true;
            this.colorSlider.ShowSmallScale = false;
            this.colorSlider.Size = new System.Drawing.Size(529, 48);
            this.colorSlider.SmallChange = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.colorSlider.TabIndex = 0;
            this.colorSlider.Text = "colorSlider1";
            this.colorSlider.ThumbInnerColor = System.Drawing.Color.White;
            this.colorSlider.ThumbPenColor = System.Drawing.Color.White;
            this.colorSlider.ThumbRoundRectSize = new System.Drawing.Size(16, 16);
            this.colorSlider.ThumbSize = new System.Drawing.Size(16, 32);
            this.colorSlider.TickAdd = 0F;
            this.colorSlider.TickColor = System.Drawing.Color.White;
            this.colorSlider.TickDivide = 0F;
            this.colorSlider.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // ColorPicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pictureBoxSliderModified);
            this.Controls.Add(this.sgTextBoxGreenValue);
            this.Controls.Add(this.sgTextBoxBlueValue);
            this.Controls.Add(this.sgTextBoxRedValue);
            this.Controls.Add(this.pictureBoxButton);
            this.Controls.Add(this.colorSlider);
            this.Name = "ColorPicker";
            this.Size = new System.Drawing.Size(591, 156);
            this.Resize += new System.EventHandler(this.ColorPicker_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSliderModified)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private ColorSlider colorSlider;
        private System.Windows.Forms.PictureBox pictureBoxButton;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxRedValue;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxBlueValue;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxGreenValue;
        private System.Windows.Forms.PictureBox pictureBoxSliderModified;
    }
}
