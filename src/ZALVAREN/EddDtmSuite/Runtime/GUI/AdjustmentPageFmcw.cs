namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
#if processingMode
    using FDT_2_0;
#else
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
    using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
#endif
    using System.Windows.Forms;
    using ZALVAREN.EddDtmSuite.sgControls;
    using System.Xml;

    public class AdjustmentPageFmcw : AssistentPageBase
    {
        internal static int marginLeft = 30;
        private bool downloadRequired;
        private sgLabel sgLabelHeader;
        private sgLabel sgLabelLevel;
        private PictureBox pictureBoxAdjLevel;
        private System.ComponentModel.IContainer components;
        private sgTextBoxAssistent sgTextBoxLevelCorMax;
        private sgTextBoxAssistent sgTextBoxLevelCorMin;
        private sgTextBoxAssistent sgTextBoxLevelMin;
        private sgTextBoxAssistent sgTextBoxLevelMax;
        #region sg Variablen
        private sgLabel sgLabelCurrentOutput;
        private sgDropdownListAssistent sgDropdownListFalse;
        private sgTextBoxAssistent sgTextBoxCurrentMax;
        private sgTextBoxAssistent sgTextBoxCurrentMin;
        private sgTextBoxAssistent sgTextBoxPhysicalValue;
        #endregion
        private PictureGenerator pictGen;
        string parNameMW, parNameMWUnit;
        private bool isHART = false;

        public AdjustmentPageFmcw()
        {
            InitializeComponent();
            this.minimumSize = new Size(750, 300);
        }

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AdjustmentPageFmcw));
            this.pictureBoxAdjLevel = new System.Windows.Forms.PictureBox();
            this.sgLabelLevel = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgNoteAbgleich = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgTextBoxLevelMax = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxLevelCorMax = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxLevelCorMin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxLevelMin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgLabelCurrentOutput = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgDropdownListFalse = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgTextBoxCurrentMax = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxCurrentMin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxPhysicalValue = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panelPicture.SuspendLayout();
            this.panelPicture.Controls.Add(this.sgTextBoxPhysicalValue);
            this.panelPicture.Controls.Add(this.sgTextBoxCurrentMin);
            this.panelPicture.Controls.Add(this.sgTextBoxCurrentMax);
            this.panelPicture.Controls.Add(this.sgLabelCurrentOutput);
            this.panelPicture.Controls.Add(this.sgDropdownListFalse);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelCorMin);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelMin);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelCorMax);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelMax);
            this.panelPicture.Controls.Add(this.sgNoteAbgleich);
            this.panelPicture.Controls.Add(this.sgLabelHeader);
            this.panelPicture.Controls.Add(this.sgLabelLevel);
            this.panelPicture.Controls.Add(this.pictureBoxAdjLevel);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(824, 576);
            this.panelPicture.Controls.SetChildIndex(this.pictureBoxAdjLevel, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelLevel, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteAbgleich, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelMax, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelCorMax, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelMin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelCorMin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListFalse, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelCurrentOutput, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxCurrentMax, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxCurrentMin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxPhysicalValue, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 608);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(824, 8);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(824, 32);
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            this.vvoProgressBar1.Size = new System.Drawing.Size(824, 36);
            // 
            // pictureBoxAdjLevel
            // 
            this.pictureBoxAdjLevel.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxAdjLevel.Image")));
            this.pictureBoxAdjLevel.Location = new System.Drawing.Point(408, 176);
            this.pictureBoxAdjLevel.Name = "pictureBoxAdjLevel";
            this.pictureBoxAdjLevel.Size = new System.Drawing.Size(320, 190);
            this.pictureBoxAdjLevel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxAdjLevel.TabIndex = 43;
            this.pictureBoxAdjLevel.TabStop = false;
            // 
            // sgLabelLevel
            // 
            this.sgLabelLevel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelLevel.HelpLink = null;
            this.sgLabelLevel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
            this.sgLabelLevel.Label = "Abgleich für die Füllstandmessung:";
            this.sgLabelLevel.Location = new System.Drawing.Point(8, 136);
            this.sgLabelLevel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgLabelLevel.MeasValueStatusSymbolInfo = "";
            this.sgLabelLevel.Name = "sgLabelLevel";
            this.sgLabelLevel.Size = new System.Drawing.Size(544, 24);
            this.sgLabelLevel.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelLevel.TabIndex = 51;
            this.sgLabelLevel.ToolTip = null;
            this.sgLabelLevel.ToolTipStatus = null;
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHeader.HelpLink = null;
            this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgLabelHeader.Label = "Abgleich";
            this.sgLabelHeader.Location = new System.Drawing.Point(8, 56);
            this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(808, 24);
            this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelHeader.TabIndex = 55;
            this.sgLabelHeader.ToolTip = null;
            this.sgLabelHeader.ToolTipStatus = null;
            // 
            // sgNoteAbgleich
            // 
            this.sgNoteAbgleich.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Unknown;
            this.sgNoteAbgleich.HelpLink = null;
            this.sgNoteAbgleich.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgNoteAbgleich.Label = "Der angegebene Wert bezieht sich auf die Distanz";
            this.sgNoteAbgleich.Location = new System.Drawing.Point(8, 88);
            this.sgNoteAbgleich.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgNoteAbgleich.MeasValueStatusSymbolInfo = "";
            this.sgNoteAbgleich.Name = "sgNoteAbgleich";
            this.sgNoteAbgleich.Size = new System.Drawing.Size(808, 40);
            this.sgNoteAbgleich.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteAbgleich.TabIndex = 62;
            this.sgNoteAbgleich.ToolTip = null;
            this.sgNoteAbgleich.ToolTipStatus = null;
            // 
            // sgTextBoxLevelMax
            // 
            this.sgTextBoxLevelMax.CurrentUnit = "";
            this.sgTextBoxLevelMax.CurrentValue = null;
            this.sgTextBoxLevelMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Unknown;
            this.sgTextBoxLevelMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxLevelMax.FormatInfo = 0;
            this.sgTextBoxLevelMax.HelpLink = null;
            this.sgTextBoxLevelMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxLevelMax.Label = "Max.-Abgleich";
            this.sgTextBoxLevelMax.Location = new System.Drawing.Point(48, 208);
            this.sgTextBoxLevelMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgTextBoxLevelMax.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelMax.Name = "sgTextBoxLevelMax";
            this.sgTextBoxLevelMax.Readonly = false;
            this.sgTextBoxLevelMax.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxLevelMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxLevelMax.TabIndex = 63;
            this.sgTextBoxLevelMax.ToolTip = null;
            this.sgTextBoxLevelMax.ToolTipStatus = null;
            this.sgTextBoxLevelMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelMax.ValueChanged += new System.EventHandler(this.sgTextBoxLevelMax_ValueChanged);
            // 
            // sgTextBoxLevelCorMax
            // 
            this.sgTextBoxLevelCorMax.CurrentUnit = "";
            this.sgTextBoxLevelCorMax.CurrentValue = null;
            this.sgTextBoxLevelCorMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Unknown;
            this.sgTextBoxLevelCorMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxLevelCorMax.FormatInfo = 0;
            this.sgTextBoxLevelCorMax.HelpLink = null;
            this.sgTextBoxLevelCorMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxLevelCorMax.Label = "entspricht";
            this.sgTextBoxLevelCorMax.Location = new System.Drawing.Point(48, 232);
            this.sgTextBoxLevelCorMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgTextBoxLevelCorMax.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelCorMax.Name = "sgTextBoxLevelCorMax";
            this.sgTextBoxLevelCorMax.Readonly = false;
            this.sgTextBoxLevelCorMax.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxLevelCorMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxLevelCorMax.TabIndex = 64;
            this.sgTextBoxLevelCorMax.ToolTip = null;
            this.sgTextBoxLevelCorMax.ToolTipStatus = null;
            this.sgTextBoxLevelCorMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelCorMax.ValueChanged += new System.EventHandler(this.sgTextBoxLevelCorMax_ValueChanged);
            // 
            // sgTextBoxLevelCorMin
            // 
            this.sgTextBoxLevelCorMin.CurrentUnit = "";
            this.sgTextBoxLevelCorMin.CurrentValue = null;
            this.sgTextBoxLevelCorMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Unknown;
            this.sgTextBoxLevelCorMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxLevelCorMin.FormatInfo = 0;
            this.sgTextBoxLevelCorMin.HelpLink = null;
            this.sgTextBoxLevelCorMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxLevelCorMin.Label = "entspricht";
            this.sgTextBoxLevelCorMin.Location = new System.Drawing.Point(48, 328);
            this.sgTextBoxLevelCorMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgTextBoxLevelCorMin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelCorMin.Name = "sgTextBoxLevelCorMin";
            this.sgTextBoxLevelCorMin.Readonly = false;
            this.sgTextBoxLevelCorMin.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxLevelCorMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxLevelCorMin.TabIndex = 66;
            this.sgTextBoxLevelCorMin.ToolTip = null;
            this.sgTextBoxLevelCorMin.ToolTipStatus = null;
            this.sgTextBoxLevelCorMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelCorMin.ValueChanged += new System.EventHandler(this.sgTextBoxLevelCorMin_ValueChanged);
            // 
            // sgTextBoxLevelMin
            // 
            this.sgTextBoxLevelMin.CurrentUnit = "";
            this.sgTextBoxLevelMin.CurrentValue = null;
            this.sgTextBoxLevelMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Unknown;
            this.sgTextBoxLevelMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxLevelMin.FormatInfo = 0;
            this.sgTextBoxLevelMin.HelpLink = null;
            this.sgTextBoxLevelMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxLevelMin.Label = "Max.-Abgleich";
            this.sgTextBoxLevelMin.Location = new System.Drawing.Point(48, 304);
            this.sgTextBoxLevelMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgTextBoxLevelMin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelMin.Name = "sgTextBoxLevelMin";
            this.sgTextBoxLevelMin.Readonly = false;
            this.sgTextBoxLevelMin.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxLevelMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxLevelMin.TabIndex = 65;
            this.sgTextBoxLevelMin.ToolTip = null;
            this.sgTextBoxLevelMin.ToolTipStatus = null;
            this.sgTextBoxLevelMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelMin.ValueChanged += new System.EventHandler(this.sgTextBoxLevelMin_ValueChanged);
            // 
            // sgLabelCurrentOutput
            // 
            this.sgLabelCurrentOutput.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelCurrentOutput.HelpLink = null;
            this.sgLabelCurrentOutput.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
            this.sgLabelCurrentOutput.Label = "Stromausgang";
            this.sgLabelCurrentOutput.Location = new System.Drawing.Point(8, 400);
            this.sgLabelCurrentOutput.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgLabelCurrentOutput.MeasValueStatusSymbolInfo = "";
            this.sgLabelCurrentOutput.Name = "sgLabelCurrentOutput";
            this.sgLabelCurrentOutput.Size = new System.Drawing.Size(520, 24);
            this.sgLabelCurrentOutput.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelCurrentOutput.TabIndex = 69;
            this.sgLabelCurrentOutput.ToolTip = null;
            this.sgLabelCurrentOutput.ToolTipStatus = null;
            // 
            // sgDropdownListFalse
            // 
            this.sgDropdownListFalse.CurrentValue = null;
            this.sgDropdownListFalse.CurrentValueId = -1;
            this.sgDropdownListFalse.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Long;
            this.sgDropdownListFalse.HelpLink = null;
            this.sgDropdownListFalse.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgDropdownListFalse.Label = "Verhalten bei Störung";
            this.sgDropdownListFalse.Location = new System.Drawing.Point(48, 432);
            this.sgDropdownListFalse.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgDropdownListFalse.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListFalse.Name = "sgDropdownListFalse";
            this.sgDropdownListFalse.Size = new System.Drawing.Size(376, 24);
            this.sgDropdownListFalse.Sorted = false;
            this.sgDropdownListFalse.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgDropdownListFalse.TabIndex = 68;
            this.sgDropdownListFalse.ToolTip = null;
            this.sgDropdownListFalse.ToolTipStatus = null;
            this.sgDropdownListFalse.ValueChanged += new System.EventHandler(this.sgDropdownListFalse_ValueChanged);
            // 
            // sgTextBoxCurrentMax
            // 
            this.sgTextBoxCurrentMax.CurrentUnit = "mA";
            this.sgTextBoxCurrentMax.CurrentValue = null;
            this.sgTextBoxCurrentMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Unknown;
            this.sgTextBoxCurrentMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxCurrentMax.FormatInfo = 0;
            this.sgTextBoxCurrentMax.HelpLink = null;
            this.sgTextBoxCurrentMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxCurrentMax.Label = "100% entspricht";
            this.sgTextBoxCurrentMax.Location = new System.Drawing.Point(48, 256);
            this.sgTextBoxCurrentMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgTextBoxCurrentMax.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxCurrentMax.Name = "sgTextBoxCurrentMax";
            this.sgTextBoxCurrentMax.Readonly = true;
            this.sgTextBoxCurrentMax.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxCurrentMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxCurrentMax.TabIndex = 70;
            this.sgTextBoxCurrentMax.ToolTip = null;
            this.sgTextBoxCurrentMax.ToolTipStatus = null;
            this.sgTextBoxCurrentMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxCurrentMin
            // 
            this.sgTextBoxCurrentMin.CurrentUnit = "mA";
            this.sgTextBoxCurrentMin.CurrentValue = "";
            this.sgTextBoxCurrentMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Unknown;
            this.sgTextBoxCurrentMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxCurrentMin.FormatInfo = 0;
            this.sgTextBoxCurrentMin.HelpLink = null;
            this.sgTextBoxCurrentMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxCurrentMin.Label = "0% entspricht";
            this.sgTextBoxCurrentMin.Location = new System.Drawing.Point(48, 352);
            this.sgTextBoxCurrentMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgTextBoxCurrentMin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxCurrentMin.Name = "sgTextBoxCurrentMin";
            this.sgTextBoxCurrentMin.Readonly = true;
            this.sgTextBoxCurrentMin.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxCurrentMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxCurrentMin.TabIndex = 71;
            this.sgTextBoxCurrentMin.ToolTip = null;
            this.sgTextBoxCurrentMin.ToolTipStatus = null;
            this.sgTextBoxCurrentMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxPhysicalValue
            // 
            this.sgTextBoxPhysicalValue.CurrentUnit = "";
            this.sgTextBoxPhysicalValue.CurrentValue = "";
            this.sgTextBoxPhysicalValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Unknown;
            this.sgTextBoxPhysicalValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxPhysicalValue.FormatInfo = 0;
            this.sgTextBoxPhysicalValue.HelpLink = null;
            this.sgTextBoxPhysicalValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxPhysicalValue.Label = "Aktueller Messwert";
            this.sgTextBoxPhysicalValue.Location = new System.Drawing.Point(48, 168);
            this.sgTextBoxPhysicalValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
            this.sgTextBoxPhysicalValue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPhysicalValue.Name = "sgTextBoxPhysicalValue";
            this.sgTextBoxPhysicalValue.Readonly = false;
            this.sgTextBoxPhysicalValue.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxPhysicalValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxPhysicalValue.TabIndex = 76;
            this.sgTextBoxPhysicalValue.ToolTip = null;
            this.sgTextBoxPhysicalValue.ToolTipStatus = null;
            this.sgTextBoxPhysicalValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // AdjustmentPageFmcw
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "AdjustmentPageFmcw";
            this.Size = new System.Drawing.Size(824, 616);
            this.Resize += new System.EventHandler(this.AdjustmentInterfacePage_Resize);
            this.panelPicture.ResumeLayout(false);

        }

        public override bool ValidatePage()
        {
            navigator.BlockStepForward = false;
            navigator.BlockStepBack = false;
            return true;
        }

        protected override bool initPage()
        {
            labelHeader.Text = "Quick Setup VEGAPULS (Abgleich)";
            panelHeader.Visible = true;
            panelHeader.BackColor = System.Drawing.SystemColors.Control;
            panelEdit.Visible = false;
            panelPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            panelPicture.BackColor = System.Drawing.Color.White;
            panelEdit.Height = 0; //hide panelEdit

            this.InitProgressInfo(
                ((SetupAssiNavigatorFmcw)navigator).MaxStep,
                ((SetupAssiNavigatorFmcw)navigator).CurrentStep,
                ((SetupAssiNavigatorFmcw)navigator).CurrentPageInfo);
            showProgressStep();

            #region HART
            P3Functions PFunc = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            this.isHART = PFunc.IsHart(arg);
            #endregion
            #region Labels

            sgLabelHeader.Label = 
                arg.Dictionary.Text("3501");
            sgLabelLevel.Label =arg.Dictionary.Text("authorA_sId_111021_160859");
            sgLabelHeader.Label = arg.Dictionary.Text("authorA_sId_120105_151609");
            sgNoteAbgleich.Label = arg.Dictionary.Text("authorA_sId_120112_145453");

            sgTextBoxLevelMax.Initialize("Level_AdjustmentData_MaxPercentValue", arg); 
            sgTextBoxLevelMin.Initialize("Level_AdjustmentData_MinPercentValue", arg);
            sgTextBoxLevelCorMax.Initialize("Level_AdjustmentData_MaxPhysicalValue", arg);
            sgTextBoxLevelCorMin.Initialize("Level_AdjustmentData_MinPhysicalValue", arg);
            sgTextBoxPhysicalValue.Label = arg.Dictionary.Text("authorA_sId_776");
            sgTextBoxLevelMax.Label = arg.Dictionary.Text("e24");
            sgTextBoxLevelMin.Label = arg.Dictionary.Text("e23");
            sgTextBoxLevelCorMax.Label = arg.Dictionary.Text("6098");
            sgTextBoxLevelCorMin.Label = arg.Dictionary.Text("6098");

            

            #region HART

            if (this.isHART)
            {
                #region CurrentOutput
                sgDropdownListFalse.Initialize("MainCurrentOutput_Configuration_ErrorCurrentType", arg);
                sgLabelCurrentOutput.Label =  arg.Dictionary.Text("3502") + ":";
                sgDropdownListFalse.Label = arg.Dictionary.Text("3562");
                sgTextBoxCurrentMax.Label = arg.Dictionary.Text("e14");
                sgTextBoxCurrentMin.Label = arg.Dictionary.Text("e15");
                this.showCurrentMinMax();
                #endregion

            }
            else
            {
                sgDropdownListFalse.Visible = false;
                sgLabelCurrentOutput.Visible = false;
                sgTextBoxCurrentMax.Visible = false;
                sgTextBoxCurrentMin.Visible = false;

            }
            this.parNameMW = "Level_PhysicalDistanceAndHeightValues_Value1";
            this.parNameMWUnit = "Level_PhysicalDistanceAndHeightValues_Unit1";
            this.parNameMWStatus = "Level_PhysicalDistanceAndHeightValues_Status1";
            #endregion

            #endregion

            this.showInfo();

            if (arg.Context.CommunicationPossible)
            {
                //Variablen aus Pxd einlesen
                string returnValue = "";
                string parNameListXml = "DeviceUnits_PhysicalValueUnit,Level_AdjustmentData_MaxPercentValue,Level_AdjustmentData_MinPercentValue,";
                parNameListXml += "Level_AdjustmentData_MaxPhysicalValue,Level_AdjustmentData_MinPhysicalValue";
                if (this.isHART)
                {
                    parNameListXml += ",HartDynamicVariableChannel_DeviceVariableCodeForPV,AnalogChannel1_AdjustmentConfig_MinRange,AnalogChannel1_AdjustmentConfig_MaxRange,";
                    parNameListXml += "MainCurrentOutput_Configuration_ErrorCurrentType,LoopCurrentMode";
                }

                parNameListXml = PFunc.ParameterListForPage(parNameListXml, arg.Variables, arg.ParameterList, true);

                navigator.BlockStepForward = true;
                navigator.BlockStepBack = true;
                this.onDataChanged();
                onAction("UploadNonSync", parNameListXml, ref returnValue);
                
            }


            return true;
        }

        public override string CallbackMessage(string messageType, object messageData)
        {
            

            #region CommServiceResult

            if (messageData is CommServiceResult)
            {
                CommServiceResult csr = messageData as CommServiceResult;
                

                // Live-Update Status-Meldungen
                if (csr.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {
                    CsrDynValues csrDynValues = csr.SpecificData as CsrDynValues;

                    System.Xml.XmlElement xmlDynValuesFilled = csrDynValues.GetDynValues();
                    if (xmlDynValuesFilled != null)
                    {
                        System.Xml.XmlElement xmlElem = (System.Xml.XmlElement)xmlDynValuesFilled.SelectSingleNode("DynVal[@name=\"" + this.parNameMW + "\"]");
                        if (xmlElem != null)
                            this.sgTextBoxPhysicalValue.CurrentValue = xmlElem.GetAttribute("valueStrFm");
                        else
                            this.sgTextBoxPhysicalValue.CurrentValue = "---";

                        UnitList unitTable = new UnitList(arg.Context.TypeData.UnitTableSelection);

                        if (xmlElem != null)
                        {
                            string unit = xmlElem.GetAttribute("unitStr");
                            this.sgTextBoxPhysicalValue.CurrentUnit = unit;
                        }
                    }
                }
                #region Upload (10)
                if (csr.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
                {
                    if (csr.Success == 1)
                    {
                        this.updateControls();
                        this.showInfo();
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        this.onDataChanged();
                    }
                    else
                    {
                        
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(
                            arg.Dictionary.Text("authorB_sId_248"));
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        this.onDataChanged();
                        
                    }
                }
                #endregion

                if (csr.JobType == CommJob.JobTypes.downloadGui.ToString())
                {
                    if (csr.Success == 1)
                    {
                        this.updateControls();
                        this.showInfo();
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        this.onDataChanged();
                        
                    		//damit parameter auf dem gerät einschwingen
						this.timer1.Interval = 1000;
                        this.timer1.Enabled = true;
                            
                        
                    }
                    else
                    {
                        
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(
                            arg.Dictionary.Text("authorB_sId_248"));
                        
                    }
                }


                if (csr.JobType == CommJob.JobTypes.downloadGui.ToString())
                {
                    if (csr.Success == 1)
                    {
                        onAsyncActionFinished(true);

                        string tmpReturn = "";
                        XmlDocument docECS = new System.Xml.XmlDocument();
                        docECS.LoadXml("<EchoCurveStorage/>");
                        docECS.DocumentElement.SetAttribute("selection", "StoreComparisonCurve");
                        onAction("EchoCurveStorage", docECS.OuterXml, ref tmpReturn);
                    }
                    else
                    {
                        
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(
                            arg.Dictionary.Text("authorB_sId_248"));
                        
                    }
                }

                else if (csr.JobType == CommJob.JobTypes.echoCurveStorage.ToString())
                {
                    navigator.BlockStepForward = false;
                    navigator.BlockStepBack = false;
                    this.onDataChanged();
                    if (csr.Success == 1)
                    {
                        
                        onAsyncActionFinished(true);
                        
                    }
                    else
                    {
                       
                        onAsyncActionFinished(true);
                        
                    }
                }
            }

            #endregion

            return "1";
        }

        public override bool StartAsynchronousAction()
        {

            this.navigator.BlockStepBack = true;
            this.onDataChanged();

            string returnValue = "";
            if (arg.Context.CommunicationPossible)
            {

                this.navigator.BlockStepBack = true;
                this.onDataChanged();

                //auf das Gerät schreiben
                if (downloadRequired)
                {
                    DownloadRequestInfo reqInfo = new DownloadRequestInfo();
                    reqInfo.InstanceDataXml = arg.Variables.Serialize();
                    reqInfo.DownloadAll = false;
                    reqInfo.SynchronizedMode = false;
                    onAction("Download", reqInfo.Serialize(), ref returnValue);
                }
                else //wenn keine Änderungen vorgenommen worden sind, nur die Vergleichskurve speichern
                {
                    XmlDocument docECS = new System.Xml.XmlDocument();
                    docECS.LoadXml("<EchoCurveStorage/>");
                    docECS.DocumentElement.SetAttribute("selection", "StoreComparisonCurve");
                    onAction("EchoCurveStorage", docECS.OuterXml, ref returnValue);
                }



            }

            return returnValue == "1";
        }


        private void updateControls()
        {
            this.sgTextBoxLevelMax.UpdateValue();
            this.sgTextBoxLevelMin.UpdateValue();
            this.sgTextBoxLevelCorMax.UpdateValue();
            this.sgTextBoxLevelCorMin.UpdateValue();
            if(this.isHART)
            this.sgDropdownListFalse.UpdateValue();

            this.sgTextBoxPhysicalValue.Readonly = true;

            this.showCurrentMinMax();


        }
        void AdjustmentInterfacePage_Resize(object sender, System.EventArgs e)
        {
            //bei grossem schriftarten und Auflösung
            showProgressStep();
        }
        void sgDropdownListInterface_ValueChanged(object sender, System.EventArgs e)
        {
            downloadRequired = true;
            this.showInfo();
        }

        private void showInfo()
        {

            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAdjFmcwAssistant");
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);

            pictureBoxAdjLevel.Image = pictGen.GetPicture("");
        }

        private void showCurrentMinMax()
        {
            #region HART

            if (this.isHART)
            {
                P3Functions PFunc = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

                bool currentMinMaxVisible = PFunc.CurrentMinMaxAdjVisible(arg) ;
                
                this.sgLabelCurrentOutput.Visible = currentMinMaxVisible;
                this.sgTextBoxCurrentMax.Visible = currentMinMaxVisible;
                this.sgTextBoxCurrentMin.Visible = currentMinMaxVisible;
                if (arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt == 0)
                {
                    this.sgTextBoxCurrentMax.CurrentValue = "20";
                    this.sgTextBoxCurrentMin.CurrentValue = "4";
                }
                else
                {
                    this.sgTextBoxCurrentMax.CurrentValue = "4";
                    this.sgTextBoxCurrentMin.CurrentValue = "20";
                }

            }
            #endregion
        }

        private void sgTextBoxLevelMax_ValueChanged(object sender, EventArgs e)
        {
            sgTextBoxLevelMax.OnValueChanged();
            this.downloadRequired = true;
        }

        private void sgTextBoxLevelCorMax_ValueChanged(object sender, EventArgs e)
        {
            sgTextBoxLevelCorMax.OnValueChanged();
            this.downloadRequired = true;
        }

        private void sgTextBoxLevelMin_ValueChanged(object sender, EventArgs e)
        {
            sgTextBoxLevelMin.OnValueChanged();
            this.downloadRequired = true;
        }

        private void sgTextBoxLevelCorMin_ValueChanged(object sender, EventArgs e)
        {
            sgTextBoxLevelCorMin.OnValueChanged();
            this.downloadRequired = true;
        }

        private void sgDropdownListFalse_ValueChanged(object sender, EventArgs e)
        {
            sgDropdownListFalse.OnValueChanged();
            this.downloadRequired = true;
        }

        string parNameMWStatus;
        private Timer timer1;
        private sgNote sgNoteAbgleich;

        private void timer1_Tick(object sender, EventArgs e)
        {
            string returnValue = "";
            onAction("UpdateDynValues", parNameMW+","+parNameMWUnit+","+parNameMWStatus, ref returnValue);
            timer1.Enabled = false;
        }

    }
}
