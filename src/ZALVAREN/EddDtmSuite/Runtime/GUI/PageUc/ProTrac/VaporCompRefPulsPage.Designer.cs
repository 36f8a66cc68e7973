namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
   partial class VaporCompRefPulsPage
   {
      /// <summary> 
      /// Erforderliche Designervariable.
      /// </summary>
      private System.ComponentModel.Container components = null;

      #region Designer Controls and Baseclass

      private sgControls.sgTextBox sgRefCounts;
      private sgControls.sgButton sgButtonGetCounts;

      private sgControls.sgLabel sgInfoHd;
      private sgControls.sgLabel sgInfoRefPuls;
      private sgControls.sgNote sgNoteRefPuls;
      private sgControls.sgNote sgNoteInfo;
      #endregion

      #region Component Designer generated code
      /// <summary> 
      /// Erforderliche Methode für die Designerunterstützung. 
      /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
      /// </summary>
      private void InitializeComponent()
      {
         this.sgRefCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
         this.sgInfoRefPuls = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
         this.sgInfoHd = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
         this.sgButtonGetCounts = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
         this.sgNoteRefPuls = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
         this.sgNoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
         this.panelParameter.SuspendLayout();
         this.pnlHd.SuspendLayout();
         this.panelPict.SuspendLayout();
         this.SuspendLayout();
         // 
         // panelParameter
         // 
         this.panelParameter.Controls.Add(this.sgNoteInfo);
         this.panelParameter.Controls.Add(this.sgNoteRefPuls);
         this.panelParameter.Controls.Add(this.sgButtonGetCounts);
         this.panelParameter.Controls.Add(this.sgInfoHd);
         this.panelParameter.Controls.Add(this.sgInfoRefPuls);
         this.panelParameter.Controls.Add(this.sgRefCounts);
         this.panelParameter.Name = "panelParameter";
         this.panelParameter.Size = new System.Drawing.Size(540, 310);
         // 
         // pnlHd
         // 
         this.pnlHd.Name = "pnlHd";
         this.pnlHd.Size = new System.Drawing.Size(540, 24);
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
         this.panelPict.Size = new System.Drawing.Size(540, 200);
         // 
         // pictureHeader
         // 
         this.pictureHeader.Name = "pictureHeader";
         this.pictureHeader.Size = new System.Drawing.Size(540, 200);
         // 
         // sgRefCounts
         // 
         this.sgRefCounts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.sgRefCounts.CurrentUnit = "";
         this.sgRefCounts.CurrentValue = null;
         this.sgRefCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
         this.sgRefCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
         this.sgRefCounts.FormatInfo = 0;
         this.sgRefCounts.HelpLink = null;
         this.sgRefCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent15;
         this.sgRefCounts.Label = "Referenzpulsrate";
         this.sgRefCounts.Location = new System.Drawing.Point(6, 126);
         this.sgRefCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
         this.sgRefCounts.MeasValueStatusSymbolInfo = "";
         this.sgRefCounts.Name = "sgRefCounts";
         this.sgRefCounts.Readonly = false;
         this.sgRefCounts.Size = new System.Drawing.Size(528, 24);
         this.sgRefCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
         this.sgRefCounts.TabIndex = 8;
         this.sgRefCounts.ToolTip = null;
         this.sgRefCounts.ToolTipStatus = null;
         this.sgRefCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
         this.sgRefCounts.ValueChanged += new System.EventHandler(this.sgRefCounts_ValueChanged);
         // 
         // sgInfoRefPuls
         // 
         this.sgInfoRefPuls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.sgInfoRefPuls.HelpLink = null;
         this.sgInfoRefPuls.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent15;
         this.sgInfoRefPuls.Label = "Drücken Sie \"Übernehmen\"";
         this.sgInfoRefPuls.Location = new System.Drawing.Point(6, 168);
         this.sgInfoRefPuls.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
         this.sgInfoRefPuls.MeasValueStatusSymbolInfo = "";
         this.sgInfoRefPuls.Name = "sgInfoRefPuls";
         this.sgInfoRefPuls.Size = new System.Drawing.Size(528, 24);
         this.sgInfoRefPuls.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
         this.sgInfoRefPuls.TabIndex = 12;
         this.sgInfoRefPuls.ToolTip = null;
         this.sgInfoRefPuls.ToolTipStatus = null;
         // 
         // sgInfoHd
         // 
         this.sgInfoHd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.sgInfoHd.HelpLink = null;
         this.sgInfoHd.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
         this.sgInfoHd.Label = "Die Ermittlung der Referenzpulsrate...";
         this.sgInfoHd.Location = new System.Drawing.Point(6, 6);
         this.sgInfoHd.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
         this.sgInfoHd.MeasValueStatusSymbolInfo = "";
         this.sgInfoHd.Name = "sgInfoHd";
         this.sgInfoHd.Size = new System.Drawing.Size(528, 24);
         this.sgInfoHd.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
         this.sgInfoHd.TabIndex = 13;
         this.sgInfoHd.ToolTip = null;
         this.sgInfoHd.ToolTipStatus = null;
         // 
         // sgButtonGetCounts
         // 
         this.sgButtonGetCounts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.sgButtonGetCounts.ButtonText = "Referenzpulsrate ermitteln";
         this.sgButtonGetCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
         this.sgButtonGetCounts.HelpLink = null;
         this.sgButtonGetCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
         this.sgButtonGetCounts.Label = "";
         this.sgButtonGetCounts.Location = new System.Drawing.Point(6, 96);
         this.sgButtonGetCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
         this.sgButtonGetCounts.MeasValueStatusSymbolInfo = "";
         this.sgButtonGetCounts.Name = "sgButtonGetCounts";
         this.sgButtonGetCounts.Size = new System.Drawing.Size(528, 24);
         this.sgButtonGetCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
         this.sgButtonGetCounts.TabIndex = 18;
         this.sgButtonGetCounts.ToolTip = null;
         this.sgButtonGetCounts.ToolTipStatus = null;
         this.sgButtonGetCounts.Click += new System.EventHandler(this.sgButtonGetCounts_Click);
         // 
         // sgNoteRefPuls
         // 
         this.sgNoteRefPuls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.sgNoteRefPuls.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
         this.sgNoteRefPuls.HelpLink = null;
         this.sgNoteRefPuls.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
         this.sgNoteRefPuls.Label = "Nachdem der Behälter...";
         this.sgNoteRefPuls.Location = new System.Drawing.Point(6, 204);
         this.sgNoteRefPuls.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
         this.sgNoteRefPuls.MeasValueStatusSymbolInfo = "";
         this.sgNoteRefPuls.Name = "sgNoteRefPuls";
         this.sgNoteRefPuls.Size = new System.Drawing.Size(522, 72);
         this.sgNoteRefPuls.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
         this.sgNoteRefPuls.TabIndex = 19;
         this.sgNoteRefPuls.ToolTip = null;
         this.sgNoteRefPuls.ToolTipStatus = null;
         // 
         // sgNoteInfo
         // 
         this.sgNoteInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.sgNoteInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
         this.sgNoteInfo.HelpLink = null;
         this.sgNoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
         this.sgNoteInfo.Label = "Dieser Schritt wird benötigt...";
         this.sgNoteInfo.Location = new System.Drawing.Point(6, 36);
         this.sgNoteInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
         this.sgNoteInfo.MeasValueStatusSymbolInfo = "";
         this.sgNoteInfo.Name = "sgNoteInfo";
         this.sgNoteInfo.Size = new System.Drawing.Size(522, 54);
         this.sgNoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
         this.sgNoteInfo.TabIndex = 20;
         this.sgNoteInfo.ToolTip = null;
         this.sgNoteInfo.ToolTipStatus = null;
         // 
         // VaporCompRefPulsPage
         // 
         this.Name = "VaporCompRefPulsPage";
         this.Size = new System.Drawing.Size(540, 534);
         this.panelParameter.ResumeLayout(false);
         this.pnlHd.ResumeLayout(false);
         this.panelPict.ResumeLayout(false);
         this.ResumeLayout(false);

      }
      #endregion

   }
}
