namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
    partial class LinearizationPageBar80
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerBar ltm;

        private System.Windows.Forms.PictureBox pictureBox1;
        private ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorBar80 linTabEditor2;
        private System.Windows.Forms.Label labelEffectiveVol;
        private ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorBar80 linTabEditor1;
        private int iNumberFormatInfo = 3;
        private string lengthUnit = "";
        private string lengthFmt = "0.00";
        private string volumeUnit = "";
        private string flowUnit = "";

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.linTabEditor2 = new ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorBar80();
            this.labelEffectiveVol = new System.Windows.Forms.Label();
            this.linTabEditor1 = new ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorBar80();

          this.panelParameter.SuspendLayout();

            this.panelParameter.Controls.Add(this.labelEffectiveVol);
            this.panelParameter.Controls.Add(this.linTabEditor2);
            this.panelParameter.Controls.Add(this.pictureBox1);
            this.panelParameter.Controls.Add(this.linTabEditor1);
            this.panelParameter.Name = "panelParameter";
            
            this.pnlHd.Name = "pnlHd";
            
            this.lblHdInfo.Name = "lblHdInfo";
            
            this.lblHd.Name = "lblHd";
            
            this.panelPict.Name = "panelPict";
            
            this.pictureHeader.Name = "pictureHeader";
            
            this.pictureBox1.Location = new System.Drawing.Point(6, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 24);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            
            this.linTabEditor2.AllValuesEditable = false;
            this.linTabEditor2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
            this.linTabEditor2.CaptionCol1 = null;
            this.linTabEditor2.CaptionCol2 = null;
            this.linTabEditor2.CaptionCol3 = null;
            this.linTabEditor2.ChangingEnabled = true;
            this.linTabEditor2.ChangingEnabledMessage = null;
            this.linTabEditor2.ColumnSelection = ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorBar80.UseTableAs.VIEW;
            this.linTabEditor2.DynamicPercentValue = "50";
            this.linTabEditor2.LineDeletingAllowed = true;
            this.linTabEditor2.Location = new System.Drawing.Point(424, 8);
            this.linTabEditor2.MaxInputVal = double.MaxValue;
            this.linTabEditor2.MaxValCol1 = 100;
            this.linTabEditor2.MaxValCol2 = 100;
            this.linTabEditor2.MaxValues = 33;
            this.linTabEditor2.MinInputVal = double.MinValue;
            this.linTabEditor2.MinValCol1 = 0;
            this.linTabEditor2.MinValCol2 = 0;
            this.linTabEditor2.Name = "linTabEditor2";
            this.linTabEditor2.NumberFormat = "0.000";
            this.linTabEditor2.NumberFormatDevice = "0.000";
            this.linTabEditor2.NumberFormatScaled = "0.000";
            this.linTabEditor2.SelectedIndex = 0;
            this.linTabEditor2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.linTabEditor2.ShowAllValues = false;
            this.linTabEditor2.Size = new System.Drawing.Size(80, 150);
            this.linTabEditor2.TabIndex = 3;
            this.linTabEditor2.OnCurrentRowChanged += new ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorBar80.OnCurrentRowChangedEvent(this.linTabEditor2_OnCurrentRowChanged);
            
            this.labelEffectiveVol.Location = new System.Drawing.Point(296, 8);
            this.labelEffectiveVol.Name = "labelEffectiveVol";
            this.labelEffectiveVol.Size = new System.Drawing.Size(112, 112);
            this.labelEffectiveVol.TabIndex = 0;
            this.labelEffectiveVol.Text = "Nutzinhalt...";
            this.labelEffectiveVol.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            
            this.linTabEditor1.AllValuesEditable = false;
            this.linTabEditor1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top;
            this.linTabEditor1.CaptionCol1 = null;
            this.linTabEditor1.CaptionCol2 = null;
            this.linTabEditor1.CaptionCol3 = null;
            this.linTabEditor1.ChangingEnabled = true;
            this.linTabEditor1.ChangingEnabledMessage = null;
            this.linTabEditor1.ColumnSelection = ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorBar80.UseTableAs.EDIT;
            this.linTabEditor1.DynamicPercentValue = "50";
            this.linTabEditor1.LineDeletingAllowed = true;
            this.linTabEditor1.Location = new System.Drawing.Point(32, 8);
            this.linTabEditor1.MaxInputVal = double.MaxValue;
            this.linTabEditor1.MaxValCol1 = 100;
            this.linTabEditor1.MaxValCol2 = 100;
            this.linTabEditor1.MaxValues = 33;
            this.linTabEditor1.MinInputVal = double.MinValue;
            this.linTabEditor1.MinValCol1 = 0;
            this.linTabEditor1.MinValCol2 = 0;
            this.linTabEditor1.Name = "linTabEditor1";
            this.linTabEditor1.NumberFormat = "0.000";
            this.linTabEditor1.NumberFormatDevice = "0.000";
            this.linTabEditor1.NumberFormatScaled = "0.000";
            this.linTabEditor1.SelectedIndex = 0;
            this.linTabEditor1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.linTabEditor1.ShowAllValues = false;
            this.linTabEditor1.Size = new System.Drawing.Size(392, 150);
            this.linTabEditor1.TabIndex = 4;
            this.linTabEditor1.OnChanged += new ZALVAREN.EddDtmSuite.Runtime.Tank.TankEditBase.OnChangedEventHandler(this.linTabEditor1_OnChanged);
            this.linTabEditor1.OnCurrentRowChanged += new ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorBar80.OnCurrentRowChangedEvent(this.linTabEditor1_OnCurrentRowChanged);
           
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(512, 342);
            this.Name = "LinearizationPageBar80";
            this.panelParameter.ResumeLayout(false);
          
        }
      #endregion

    }
}
