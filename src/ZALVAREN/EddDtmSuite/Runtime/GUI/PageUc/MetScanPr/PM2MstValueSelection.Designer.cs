using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
    partial class PM2MstValueSelection
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;
        private System.ComponentModel.IContainer components;
        private ZALVAREN.EddDtmSuite.sgControls.sgCheckbox sgCheckboxSensVal7;
        private ZALVAREN.EddDtmSuite.sgControls.sgCheckbox sgCheckboxSensVal6;
        private ZALVAREN.EddDtmSuite.sgControls.sgCheckbox sgCheckboxSensVal5;
        private ZALVAREN.EddDtmSuite.sgControls.sgCheckbox sgCheckboxSensVal4;
        private ZALVAREN.EddDtmSuite.sgControls.sgCheckbox sgCheckboxSensVal0;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelMsgVal;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgMstInfo;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxMstTag;
       

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            ResourceManager resources = new ResourceManager(typeof(PM2MstValueSelection));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.sgCheckboxSensVal7 = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.sgCheckboxSensVal6 = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.sgCheckboxSensVal5 = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.sgCheckboxSensVal4 = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.sgCheckboxSensVal0 = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.sgLabelMsgVal = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgMstInfo = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgTextBoxMstTag = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelParameter.SuspendLayout();

            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgCheckboxSensVal7);
            this.panelParameter.Controls.Add(this.sgCheckboxSensVal6);
            this.panelParameter.Controls.Add(this.sgCheckboxSensVal5);
            this.panelParameter.Controls.Add(this.sgCheckboxSensVal4);
            this.panelParameter.Controls.Add(this.sgCheckboxSensVal0);
            this.panelParameter.Controls.Add(this.sgLabelMsgVal);
            this.panelParameter.Controls.Add(this.sgMstInfo);
            this.panelParameter.Controls.Add(this.sgTextBoxMstTag);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(768, 320);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.pnlHd.Size = new System.Drawing.Size(768, 24);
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
            this.panelPict.Size = new System.Drawing.Size(768, 200);
            //
            // pictureHeader
            //
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size(768, 200);
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // sgCheckboxSensVal7
            // 
            this.sgCheckboxSensVal7.CurrentValue = false;
            this.sgCheckboxSensVal7.HelpLink = null;
            this.sgCheckboxSensVal7.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgCheckboxSensVal7.Label = "quarternary variable (qv)"; 
            this.sgCheckboxSensVal7.Location = new System.Drawing.Point(64, 248);
            this.sgCheckboxSensVal7.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgCheckboxSensVal7.MeasValueStatusSymbolInfo = "";
            this.sgCheckboxSensVal7.Name = "sgCheckboxSensVal7";
            this.sgCheckboxSensVal7.Size = new System.Drawing.Size(718, 24);
            this.sgCheckboxSensVal7.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgCheckboxSensVal7.TabIndex = 23;
            this.sgCheckboxSensVal7.ToolTip = null;
            this.sgCheckboxSensVal7.ToolTipStatus = null;
            this.sgCheckboxSensVal7.ValueChanged += new System.EventHandler(this.sgCheckboxSensVal7_ValueChanged);
            // 
            // sgCheckboxSensVal6
            // 
            this.sgCheckboxSensVal6.CurrentValue = false;
            this.sgCheckboxSensVal6.HelpLink = null;
            this.sgCheckboxSensVal6.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgCheckboxSensVal6.Label = "third variable (tv)";
            this.sgCheckboxSensVal6.Location = new System.Drawing.Point(64, 216);
            this.sgCheckboxSensVal6.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgCheckboxSensVal6.MeasValueStatusSymbolInfo = "";
            this.sgCheckboxSensVal6.Name = "sgCheckboxSensVal6";
            this.sgCheckboxSensVal6.Size = new System.Drawing.Size(718, 24);
            this.sgCheckboxSensVal6.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgCheckboxSensVal6.TabIndex = 22;
            this.sgCheckboxSensVal6.ToolTip = null;
            this.sgCheckboxSensVal6.ToolTipStatus = null;
            this.sgCheckboxSensVal6.ValueChanged += new System.EventHandler(this.sgCheckboxSensVal6_ValueChanged);
            // 
            // sgCheckboxSensVal5
            // 
            this.sgCheckboxSensVal5.CurrentValue = false;
            this.sgCheckboxSensVal5.HelpLink = null;
            this.sgCheckboxSensVal5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgCheckboxSensVal5.Label = "secondaryvariable (sv)"; 
            this.sgCheckboxSensVal5.Location = new System.Drawing.Point(64, 184);
            this.sgCheckboxSensVal5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgCheckboxSensVal5.MeasValueStatusSymbolInfo = "";
            this.sgCheckboxSensVal5.Name = "sgCheckboxSensVal5";
            this.sgCheckboxSensVal5.Size = new System.Drawing.Size(718, 24);
            this.sgCheckboxSensVal5.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgCheckboxSensVal5.TabIndex = 21;
            this.sgCheckboxSensVal5.ToolTip = null;
            this.sgCheckboxSensVal5.ToolTipStatus = null;
            this.sgCheckboxSensVal5.ValueChanged += new System.EventHandler(this.sgCheckboxSensVal5_ValueChanged);
            // 
            // sgCheckboxSensVal4
            // 
            this.sgCheckboxSensVal4.CurrentValue = false;
            this.sgCheckboxSensVal4.HelpLink = null;
            this.sgCheckboxSensVal4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgCheckboxSensVal4.Label = "primaryvariable (pv)"; 
            this.sgCheckboxSensVal4.Location = new System.Drawing.Point(64, 152);
            this.sgCheckboxSensVal4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgCheckboxSensVal4.MeasValueStatusSymbolInfo = "";
            this.sgCheckboxSensVal4.Name = "sgCheckboxSensVal4";
            this.sgCheckboxSensVal4.Size = new System.Drawing.Size(718, 24);
            this.sgCheckboxSensVal4.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgCheckboxSensVal4.TabIndex = 20;
            this.sgCheckboxSensVal4.ToolTip = null;
            this.sgCheckboxSensVal4.ToolTipStatus = null;
            this.sgCheckboxSensVal4.ValueChanged += new System.EventHandler(this.sgCheckboxSensVal4_ValueChanged);
            // 
            // sgCheckboxSensVal0
            // 
            this.sgCheckboxSensVal0.CurrentValue = false;
            this.sgCheckboxSensVal0.HelpLink = null;
            this.sgCheckboxSensVal0.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgCheckboxSensVal0.Label = "sensorwert"; 
            this.sgCheckboxSensVal0.Location = new System.Drawing.Point(64, 120);
            this.sgCheckboxSensVal0.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgCheckboxSensVal0.MeasValueStatusSymbolInfo = "";
            this.sgCheckboxSensVal0.Name = "sgCheckboxSensVal0";
            this.sgCheckboxSensVal0.Size = new System.Drawing.Size(718, 24);
            this.sgCheckboxSensVal0.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgCheckboxSensVal0.TabIndex = 16;
            this.sgCheckboxSensVal0.ToolTip = null;
            this.sgCheckboxSensVal0.ToolTipStatus = null;
            this.sgCheckboxSensVal0.ValueChanged += new System.EventHandler(this.sgCheckboxSensVal0_ValueChanged);
            // 
            // sgLabelMsgVal
            // 
            this.sgLabelMsgVal.HelpLink = null;
            this.sgLabelMsgVal.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgLabelMsgVal.Label = "messgröße";
            this.sgLabelMsgVal.Location = new System.Drawing.Point(24, 88);
            this.sgLabelMsgVal.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelMsgVal.MeasValueStatusSymbolInfo = "";
            this.sgLabelMsgVal.Name = "sgLabelMsgVal";
            this.sgLabelMsgVal.Size = new System.Drawing.Size(438, 24);
            this.sgLabelMsgVal.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgLabelMsgVal.TabIndex = 15;
            this.sgLabelMsgVal.ToolTip = null;
            this.sgLabelMsgVal.ToolTipStatus = null;
            // 
            // sgMstInfo
            // 
            this.sgMstInfo.HelpLink = null;
            this.sgMstInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgMstInfo.Label = "messstelle 1";
            this.sgMstInfo.Location = new System.Drawing.Point(24, 16);
            this.sgMstInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgMstInfo.MeasValueStatusSymbolInfo = "";
            this.sgMstInfo.Name = "sgMstInfo";
            this.sgMstInfo.Size = new System.Drawing.Size(486, 24);
            this.sgMstInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgMstInfo.TabIndex = 14;
            this.sgMstInfo.ToolTip = null;
            this.sgMstInfo.ToolTipStatus = null;
            // 
            // sgTextBoxMstTag
            // 
            this.sgTextBoxMstTag.CurrentUnit = null;
            this.sgTextBoxMstTag.CurrentValue = null;
            this.sgTextBoxMstTag.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size2;
            this.sgTextBoxMstTag.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxMstTag.FormatInfo = 16;
            this.sgTextBoxMstTag.HelpLink = null;
            this.sgTextBoxMstTag.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxMstTag.Label = "messstellenname";
            this.sgTextBoxMstTag.Location = new System.Drawing.Point(24, 48);
            this.sgTextBoxMstTag.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxMstTag.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxMstTag.Name = "sgTextBoxMstTag";
            this.sgTextBoxMstTag.Readonly = false;
            this.sgTextBoxMstTag.Size = new System.Drawing.Size(438, 24);
            this.sgTextBoxMstTag.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxMstTag.TabIndex = 13;
            this.sgTextBoxMstTag.ToolTip = null;
            this.sgTextBoxMstTag.ToolTipStatus = null;
            this.sgTextBoxMstTag.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxMstTag.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxMstTag.ValueChanged += new System.EventHandler(this.sgTextBoxMstTag_ValueChanged);
            //
            // PM2MstValueSelection
            // 
            this.Name = "PM2MstValueSelection";
            this.Size = new System.Drawing.Size(768, 544);
            this.panelParameter.ResumeLayout(false);

        }

        #endregion
    }
}
