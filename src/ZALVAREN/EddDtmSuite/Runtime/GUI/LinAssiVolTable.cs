/*
 * Assistant page that builds a linearization table by filling a vessel in steps and recording
 * height against volume. initPage loads adjustment, scaling, vessel and table data into a
 * LinTabManager and builds a DataTable in which only height and volume are editable, filled by
 * ShowTable. Points come from the import button, which downloads when communication is possible,
 * or from grid edits handled by RowChanged and RowDeleting. bNoRefresh keeps those handlers from
 * reacting to the page's own writes, every change redraws the curve in ShowPicture, and
 * ValidatePage stores the table.
 */
#define DEBUG
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class LinAssiVolTable : AssistentPageBase
    {
        /// <summary>
        /// Grid style whose column order matches the DataTable built in initPage; column widths and
        /// read-only flags are set through it.
        /// </summary>
        DataGridTableStyle m_dgts;
        /// <summary>
        /// Holds the percent and scaled tables plus the adjustment, scaling and vessel data; every
        /// edit goes through it, and the grid is a view of it.
        /// </summary>
        LinTabManager ltm;
        /// <summary>
        /// True while the page itself writes into the table, so RowChanged ignores those writes.
        /// </summary>
        bool bNoRefresh;
        /// <summary>
        /// Read from the device only for FMCW and Flex types; otherwise it stays 0.
        /// </summary>
        int linearizationMode;
        DataGridWithVertScrollBar dataGrid1;
        private System.Windows.Forms.PictureBox pictureBoxLtb;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItemScaled;
        private System.Windows.Forms.MenuItem menuItemSeparator;
        private System.Windows.Forms.MenuItem menuItemDeleteLine;
        private System.Windows.Forms.MenuItem menuItemDeleteList;
        private System.Windows.Forms.MenuItem menuItemSeparator2;
        private System.Windows.Forms.MenuItem menuItemNew;
        private System.Windows.Forms.MenuItem menuItemSeparator3;
        private System.Windows.Forms.MenuItem menuItemSave;
        private System.Windows.Forms.MenuItem menuItemLoad;
        private System.Windows.Forms.MenuItem menuItemSeparator4;
        private System.Windows.Forms.MenuItem menuItemGetValue;
        private System.Windows.Forms.Button buttonImport;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelhdr;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelNo1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelNo2Info2;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxNewVolume;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextActualHeight;
        private System.Windows.Forms.Label LabelNo2;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxManualHeight;
        private System.Windows.Forms.RadioButton radioButtonActualValue;
        private System.Windows.Forms.RadioButton radioButtonManualValue;

        /// <summary>
        /// Device type flags set in initPage; FMCW and Flex decide whether the table is loaded from
        /// and saved to the device variables.
        /// </summary>
        bool _isFmcw;
        bool _isFlexP3;
        bool _isBar80;
        P3Functions func;

        /// <summary>
        /// Column indices into both the DataTable and the grid style; they must follow the order in
        /// which initPage adds the columns.
        /// </summary>
        int colVsX = 0;
        int colVsY = 1;
        int colDist = 2;
        int colFh = 3;
        int colAbglPc = 4;
        int colLinPc = 5;
        int colScaled = 6;

        /// <summary>
        /// Units and formats are replaced in initPage from the device settings; only scaleFmt keeps
        /// its initial value.
        /// </summary>
        string lengthUnit = "";
        string lengthFmt = "0.00";
        string scaleFmt = "0.000";
        string volumeUnit = "";
        string volumeFmt = "0.000";

        private System.ComponentModel.Container components = null;

#region Initialisierung

        /// <summary>
        /// Only builds the controls; data is loaded later in initPage.
        /// </summary>
        public LinAssiVolTable()
        {
            InitializeComponent();
        }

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

        #region Component Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGrid1 = new DataGridWithVertScrollBar();
            this.pictureBoxLtb = new System.Windows.Forms.PictureBox();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItemScaled = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteLine = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteList = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
            this.menuItemNew = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator3 = new System.Windows.Forms.MenuItem();
            this.menuItemSave = new System.Windows.Forms.MenuItem();
            this.menuItemLoad = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator4 = new System.Windows.Forms.MenuItem();
            this.menuItemGetValue = new System.Windows.Forms.MenuItem();
            this.buttonImport = new System.Windows.Forms.Button();
            this.sgLabelhdr = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgLabelNo1 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelNo2Info2 = new System.Windows.Forms.Label();
            this.sgTextActualHeight = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxNewVolume = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.LabelNo2 = new System.Windows.Forms.Label();
            this.sgTextBoxManualHeight = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.radioButtonActualValue = new System.Windows.Forms.RadioButton();
            this.radioButtonManualValue = new System.Windows.Forms.RadioButton();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureBoxLtb);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(696, 200);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.pictureBoxLtb, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.radioButtonActualValue);
            this.panelEdit.Controls.Add(this.radioButtonManualValue);
            this.panelEdit.Controls.Add(this.LabelNo2);
            this.panelEdit.Controls.Add(this.labelNo2Info2);
            this.panelEdit.Controls.Add(this.groupBox1);
            this.panelEdit.Controls.Add(this.sgLabelNo1);
            this.panelEdit.Controls.Add(this.sgLabelhdr);
            this.panelEdit.Controls.Add(this.buttonImport);
            this.panelEdit.Controls.Add(this.dataGrid1);
            this.panelEdit.Controls.Add(this.sgTextBoxNewVolume);
            this.panelEdit.Controls.Add(this.sgTextActualHeight);
            this.panelEdit.Controls.Add(this.sgTextBoxManualHeight);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(696, 384);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(696, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(696, 36);
            // 
            // dataGrid1
            // 
            this.dataGrid1.AllowSorting = false;
            this.dataGrid1.AllRowsCanBeEmpty = false;
            this.dataGrid1.CaptionBackColor = System.Drawing.SystemColors.Control;
            this.dataGrid1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.dataGrid1.CaptionForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.CaptionText = "Linearisierungstabelle";
            this.dataGrid1.CaptionVisible = false;
            this.dataGrid1.DataMember = "";
            this.dataGrid1.ErrorIcon = null;
            this.dataGrid1.ErrorListCol = new int[0];
            this.dataGrid1.ErrorListRow = new int[0];
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(352, 80);
            this.dataGrid1.MaxRowsAllowed = -1;
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.NotDeletableValueMax = 0;
            this.dataGrid1.NotDeletableValueMin = 0;
            this.dataGrid1.RowHeaderColNr = -1;
            this.dataGrid1.Size = new System.Drawing.Size(312, 266);
            this.dataGrid1.TabIndex = 1;
            this.dataGrid1.ShowContextMenu += new DataGridWithVertScrollBar.ShowContextMenuEvent(this.dataGrid1_ShowContextMenu);
            // 
            // pictureBoxLtb
            // 
            this.pictureBoxLtb.Location = new System.Drawing.Point(390, 8);
            this.pictureBoxLtb.Name = "pictureBoxLtb";
            this.pictureBoxLtb.Size = new System.Drawing.Size(232, 184);
            this.pictureBoxLtb.TabIndex = 3;
            this.pictureBoxLtb.TabStop = false;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemScaled,
            this.menuItemSeparator,
            this.menuItemDeleteLine,
            this.menuItemDeleteList,
            this.menuItemSeparator2,
            this.menuItemNew,
            this.menuItemSeparator3,
            this.menuItemSave,
            this.menuItemLoad,
            this.menuItemSeparator4,
            this.menuItemGetValue});
            // 
            // menuItemScaled
            // 
            this.menuItemScaled.Index = 0;
            this.menuItemScaled.Text = "Skaliert";
            this.menuItemScaled.Visible = false;
            // 
            // menuItemSeparator
            // 
            this.menuItemSeparator.Index = 1;
            this.menuItemSeparator.Text = "-";
            this.menuItemSeparator.Visible = false;
            // 
            // menuItemDeleteLine
            // 
            this.menuItemDeleteLine.Index = 2;
            this.menuItemDeleteLine.Text = "Zeile Löschen";
            this.menuItemDeleteLine.Click += new System.EventHandler(this.menuItemDeleteLine_Click);
            // 
            // menuItemDeleteList
            // 
            this.menuItemDeleteList.Index = 3;
            this.menuItemDeleteList.Text = "Tabelle Löschen";
            this.menuItemDeleteList.Click += new System.EventHandler(this.menuItemDeleteList_Click_1);
            // 
            // menuItemSeparator2
            // 
            this.menuItemSeparator2.Index = 4;
            this.menuItemSeparator2.Text = "-";
            this.menuItemSeparator2.Visible = false;
            // 
            // menuItemNew
            // 
            this.menuItemNew.Index = 5;
            this.menuItemNew.Text = "Neu";
            this.menuItemNew.Visible = false;
            // 
            // menuItemSeparator3
            // 
            this.menuItemSeparator3.Index = 6;
            this.menuItemSeparator3.Text = "-";
            this.menuItemSeparator3.Visible = false;
            // 
            // menuItemSave
            // 
            this.menuItemSave.Index = 7;
            this.menuItemSave.Text = "Tabelle Speichern";
            this.menuItemSave.Visible = false;
            // 
            // menuItemLoad
            // 
            this.menuItemLoad.Index = 8;
            this.menuItemLoad.Text = "Tabelle Laden";
            this.menuItemLoad.Visible = false;
            // 
            // menuItemSeparator4
            // 
            this.menuItemSeparator4.Index = 9;
            this.menuItemSeparator4.Text = "-";
            this.menuItemSeparator4.Visible = false;
            // 
            // menuItemGetValue
            // 
            this.menuItemGetValue.Enabled = false;
            this.menuItemGetValue.Index = 10;
            this.menuItemGetValue.Text = "Wert übernehmen";
            this.menuItemGetValue.Visible = false;
            // 
            // buttonImport
            // 
            this.buttonImport.Enabled = false;
            this.buttonImport.Location = new System.Drawing.Point(24, 256);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(272, 24);
            this.buttonImport.TabIndex = 10;
            this.buttonImport.Text = "Stützwert übernehmen";
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // sgLabelhdr
            // 
            this.sgLabelhdr.HelpLink = null;
            this.sgLabelhdr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indZER;
            this.sgLabelhdr.Label = "Durchführung des Ausliterns:";
            this.sgLabelhdr.Location = new System.Drawing.Point(8, 16);
            this.sgLabelhdr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MVS_no_status;
            this.sgLabelhdr.MeasValueStatusSymbolInfo = "";
            this.sgLabelhdr.Name = "sgLabelhdr";
            this.sgLabelhdr.Size = new System.Drawing.Size(680, 24);
            this.sgLabelhdr.State = ZALVAREN.EddDtmSuite.sgControls.State.stNONE;
            this.sgLabelhdr.TabIndex = 12;
            this.sgLabelhdr.ToolTip = null;
            this.sgLabelhdr.ToolTipStatus = null;
            // 
            // sgLabelNo1
            // 
            this.sgLabelNo1.HelpLink = null;
            this.sgLabelNo1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indZER;
            this.sgLabelNo1.Label = "1. Behälter komplett entleeren";
            this.sgLabelNo1.Location = new System.Drawing.Point(8, 40);
            this.sgLabelNo1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MVS_no_status;
            this.sgLabelNo1.MeasValueStatusSymbolInfo = "";
            this.sgLabelNo1.Name = "sgLabelNo1";
            this.sgLabelNo1.Size = new System.Drawing.Size(680, 24);
            this.sgLabelNo1.State = ZALVAREN.EddDtmSuite.sgControls.State.stNONE;
            this.sgLabelNo1.TabIndex = 13;
            this.sgLabelNo1.ToolTip = null;
            this.sgLabelNo1.ToolTipStatus = null;
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(8, 64);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(680, 8);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            // 
            // labelNo2Info2
            // 
            this.labelNo2Info2.Location = new System.Drawing.Point(24, 288);
            this.labelNo2Info2.Name = "labelNo2Info2";
            this.labelNo2Info2.Size = new System.Drawing.Size(304, 64);
            this.labelNo2Info2.TabIndex = 17;
            this.labelNo2Info2.Text = "Mit \"Stützwert übernehmen\" erfolgt die Speicherung im Gerät. Max.-Abgleich, Skalie" +
                "rung und Behälterhöhe werden angepasst.";
            // 
            // sgTextActualHeight
            // 
            this.sgTextActualHeight.CurrentUnit = "";
            this.sgTextActualHeight.CurrentValue = null;
            this.sgTextActualHeight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSize_6;
            this.sgTextActualHeight.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FV_Auto;
            this.sgTextActualHeight.FormatInfo = 0;
            this.sgTextActualHeight.HelpLink = null;
            this.sgTextActualHeight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indZER;
            this.sgTextActualHeight.Label = "messwert";
            this.sgTextActualHeight.Location = new System.Drawing.Point(24, 184);
            this.sgTextActualHeight.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MVS_no_status;
            this.sgTextActualHeight.MeasValueStatusSymbolInfo = "";
            this.sgTextActualHeight.Name = "sgTextActualHeight";
            this.sgTextActualHeight.Readonly = true;
            this.sgTextActualHeight.Size = new System.Drawing.Size(320, 24);
            this.sgTextActualHeight.State = ZALVAREN.EddDtmSuite.sgControls.State.stNONE;
            this.sgTextActualHeight.TabIndex = 18;
            this.sgTextActualHeight.ToolTip = null;
            this.sgTextActualHeight.ToolTipStatus = null;
            this.sgTextActualHeight.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxNewVolume
            // 
            this.sgTextBoxNewVolume.CurrentUnit = "";
            this.sgTextBoxNewVolume.CurrentValue = null;
            this.sgTextBoxNewVolume.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSize_6;
            this.sgTextBoxNewVolume.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FV_best_accuracy;
            this.sgTextBoxNewVolume.FormatInfo = 0;
            this.sgTextBoxNewVolume.HelpLink = null;
            this.sgTextBoxNewVolume.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indZER;
            this.sgTextBoxNewVolume.Label = "Volumen";
            this.sgTextBoxNewVolume.Location = new System.Drawing.Point(24, 216);
            this.sgTextBoxNewVolume.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MVS_no_status;
            this.sgTextBoxNewVolume.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxNewVolume.Name = "sgTextBoxNewVolume";
            this.sgTextBoxNewVolume.Readonly = false;
            this.sgTextBoxNewVolume.Size = new System.Drawing.Size(320, 24);
            this.sgTextBoxNewVolume.State = ZALVAREN.EddDtmSuite.sgControls.State.stNONE;
            this.sgTextBoxNewVolume.TabIndex = 19;
            this.sgTextBoxNewVolume.ToolTip = null;
            this.sgTextBoxNewVolume.ToolTipStatus = null;
            this.sgTextBoxNewVolume.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxNewVolume.ValueChanged += new System.EventHandler(this.sgTextBoxNewVolume_ValueChanged);
            // 
            // LabelNo2
            // 
            this.LabelNo2.Location = new System.Drawing.Point(8, 80);
            this.LabelNo2.Name = "LabelNo2";
            this.LabelNo2.Size = new System.Drawing.Size(336, 40);
            this.LabelNo2.TabIndex = 20;
            this.LabelNo2.Text = "2. Stufenweises einfüllen einer bekannten Produktmenge";
            // 
            // sgTextBoxManualHeight
            // 
            this.sgTextBoxManualHeight.CurrentUnit = "";
            this.sgTextBoxManualHeight.CurrentValue = null;
            this.sgTextBoxManualHeight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSize_6;
            this.sgTextBoxManualHeight.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FV_best_accuracy;
            this.sgTextBoxManualHeight.FormatInfo = 0;
            this.sgTextBoxManualHeight.HelpLink = null;
            this.sgTextBoxManualHeight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indZER;
            this.sgTextBoxManualHeight.Label = "manuell";
            this.sgTextBoxManualHeight.Location = new System.Drawing.Point(24, 184);
            this.sgTextBoxManualHeight.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MVS_no_status;
            this.sgTextBoxManualHeight.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxManualHeight.Name = "sgTextBoxManualHeight";
            this.sgTextBoxManualHeight.Readonly = false;
            this.sgTextBoxManualHeight.Size = new System.Drawing.Size(320, 24);
            this.sgTextBoxManualHeight.State = ZALVAREN.EddDtmSuite.sgControls.State.stNONE;
            this.sgTextBoxManualHeight.TabIndex = 18;
            this.sgTextBoxManualHeight.ToolTip = null;
            this.sgTextBoxManualHeight.ToolTipStatus = null;
            this.sgTextBoxManualHeight.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxManualHeight.ValueChanged += new System.EventHandler(this.sgTextBoxManualHeight_ValueChanged);
            // 
            // radioButtonActualValue
            // 
            this.radioButtonActualValue.Checked = true;
            this.radioButtonActualValue.Location = new System.Drawing.Point(32, 120);
            this.radioButtonActualValue.Name = "radioButtonActualValue";
            this.radioButtonActualValue.Size = new System.Drawing.Size(296, 24);
            this.radioButtonActualValue.TabIndex = 22;
            this.radioButtonActualValue.TabStop = true;
            this.radioButtonActualValue.Text = "gemessen";
            this.radioButtonActualValue.CheckedChanged += new System.EventHandler(this.radioButtonActualValue_CheckedChanged);
            // 
            // radioButtonManualValue
            // 
            this.radioButtonManualValue.Location = new System.Drawing.Point(32, 144);
            this.radioButtonManualValue.Name = "radioButtonManualValue";
            this.radioButtonManualValue.Size = new System.Drawing.Size(296, 24);
            this.radioButtonManualValue.TabIndex = 22;
            this.radioButtonManualValue.Text = "manuelle Eingabe";
            this.radioButtonManualValue.CheckedChanged += new System.EventHandler(this.radioButtonManualValue_CheckedChanged);
            // 
            // LinAssiVolTable
            // 
            this.Name = "LinAssiVolTable";
            this.Size = new System.Drawing.Size(696, 616);
            this.Resize += new System.EventHandler(this.LinearizationAssistentTankTablePage2_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();

        }

        #endregion

        #endregion

        protected override bool initPage()
        {
            // Sets the smallest size the page needs; stepping forward is allowed from the start.
            minimumSize = new System.Drawing.Size(730, 616);
            navigator.BlockStepForward = false;

            // The function set of the device's namespace supplies the parameter names and formats
            // used throughout the page.
            func = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace) as P3Functions;
            _isFmcw = P3Functions.IsFmcw(this.arg.Context.DeviceTypeId);
            _isFlexP3 = P3Functions.IsFlex(this.arg.Context.DeviceTypeId);
            _isBar80 = P3Functions.IsBar80(this.arg.Context.DeviceTypeId);

            // The manager is filled from the device only for FMCW and Flex devices; other devices
            // get it in its default state, as the steps after this block use it for every device.
            if (_isFmcw || _isFlexP3)
            {
                ltm = new LinTabManager();
                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables instVars = arg.Variables;

                double cMinPh = 0.0;
                double cMaxPh = 100.0;

                // Read here only; ShowTable uses it to hide a placeholder point in mode 3.
                linearizationMode = instVars.GetVariable("LinAssistentMode").ValueInt;

                // The stored min/max adjustment may be at any percent pair; it is converted to the
                // distances for 0 % and 100 %, which is what the manager works with.
                DtmMethodsBase.NormalizePhysAdjTo100Percent(
                    instVars.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                    instVars.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                    instVars.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl,
                    instVars.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl,
                    ref cMinPh,
                    ref cMaxPh);

                // The manager keeps the 0 % and 100 % adjustment as distances, narrowed to float.
                ltm.AdjDist0 = (float)cMinPh;
                ltm.AdjDist100 = (float)cMaxPh;

                ltm.Scale0 = (float)(instVars.GetVariable(func.GetParNameMinScale(this.arg)).ValueDbl);
                ltm.Scale100 = (float)(instVars.GetVariable(func.GetParNameMaxScale(this.arg)).ValueDbl);

                ltm.SocketH = (float)instVars.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                ltm.VesselH = (float)instVars.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

                ltm.ScalingUnit = instVars.GetVariable(func.GetParNameScalingUnit(this.arg)).ValueInt;
                ltm.ScalingFormat = instVars.GetVariable(func.GetParNameScalingFormat(this.arg)).ValueInt;

                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray ax = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)(instVars.GetVariable("LinTabX"));
                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray ay = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)(instVars.GetVariable("LinTabY"));
                // Each X/Y pair goes to the manager with its index, in the order the arrays hold
                // them.
                float lastX = 0.0f;
                for (int i = 0; i < ax.Variables.Count; i++)
                {
                    float x = (float)(ax.Variables[i].ValueDbl);
                    float y = (float)(ay.Variables[i].ValueDbl);

                    ltm.InitPercentTablePoint(x, y, i);
                    lastX = x;
                    // The device can report an X table that runs past 100 %, so reading stops at
                    // the first point at or above 100 and later entries are ignored.
                    if (lastX >= 100.0f) break; //Tabelle kann durch Geräte-Bug mehr als 100% sein
                }
            }
            else
            {
                // Other device types start with an empty manager of default values.
                ltm = new LinTabManager();
            }

            // Runs for both branches before the grid is filled, since ShowTable reads the
            // manager's scaled table.
            ltm.CalculateToScaledTank();

            UnitList vUnit = new UnitList(this.arg.Context.TypeData.UnitTableSelection);

            // Units are looked up from the device's unit codes in the unit table of the device
            // type.
            lengthUnit = vUnit.Unit(arg.Variables.GetVariable(func.GetParNameDeviceUnit()).ValueInt);
            volumeUnit = vUnit.Unit(arg.Variables.GetVariable(func.GetParNameScalingUnit((this.arg))).ValueInt);

            // Set again outside the FMCW/Flex branch, so a default manager also carries the
            // current scaling unit and format.
            ltm.ScalingUnit = arg.Variables.GetVariable(func.GetParNameScalingUnit((this.arg))).ValueInt;
            ltm.ScalingFormat = arg.Variables.GetVariable(func.GetParNameScalingFormat((this.arg))).ValueInt;

            // Example: a device unit format of 3 gives the length format 0.000.
            lengthFmt = "0." + new string('0', func.FormatInfoDeviceUnit(this.arg));
            sgTextActualHeight.CurrentUnit = lengthUnit;
            sgTextBoxManualHeight.CurrentUnit = lengthUnit;

            sgTextBoxNewVolume.CurrentUnit = volumeUnit;

            menuItemScaled.Text = arg.Dictionary.Text("10");
            menuItemDeleteLine.Text = arg.Dictionary.Text("userA_sId_2");
            menuItemDeleteList.Text = arg.Dictionary.Text("userA_sId_7");
            menuItemNew.Text = arg.Dictionary.Text("112");
            menuItemSave.Text = arg.Dictionary.Text("5332");
            menuItemLoad.Text = arg.Dictionary.Text("5331");
            menuItemGetValue.Text = arg.Dictionary.Text("userB_sId_130322_150337");
            buttonImport.Text = arg.Dictionary.Text("userB_sId_130322_150337");

            sgTextActualHeight.Label = arg.Dictionary.Text("2003");
            sgTextBoxManualHeight.Label = arg.Dictionary.Text("2003");
            sgTextBoxNewVolume.Label = arg.Dictionary.Text("2610");
            radioButtonManualValue.Text = arg.Dictionary.Text("userC_sId_140904_143153");
            radioButtonActualValue.Text = arg.Dictionary.Text("userC_sId_140904_141316");

            // Measured or manual height can only be chosen with communication; offline, manual
            // entry is forced and its box is shown.
            radioButtonManualValue.Visible = this.arg.Context.CommunicationPossible;
            radioButtonActualValue.Visible = this.arg.Context.CommunicationPossible;

            if (this.arg.Context.CommunicationPossible)
            {
                sgTextBoxManualHeight.Visible = false;
                sgTextActualHeight.Visible = true;
            }
            else
            {
                sgTextBoxManualHeight.Visible = true;
                sgTextActualHeight.Visible = false;
                radioButtonManualValue.Checked = true;
            }

            // Gauge mode 0 is a fill from empty: the steps are numbered and step 1 is shown; in
            // other modes step 1 is hidden and step 2 loses its number.
            bool fillEmpty = true;
            fillEmpty = this.arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 0;
            if (fillEmpty)
            {
                LabelNo2.Text = "2. " + arg.Dictionary.Text("userC_sId_140904_141606");
                sgLabelhdr.Label = arg.Dictionary.Text("userC_sId_130328_120101");
                sgLabelNo1.Label = arg.Dictionary.Text("userB_sId_130322_145101");
            }
            else
            {
                LabelNo2.Text = arg.Dictionary.Text("userC_sId_140904_141606");
                sgLabelhdr.Label = arg.Dictionary.Text("userC_sId_130328_131624");
                sgLabelNo1.Visible = false;
            }
            buttonImport.Text = arg.Dictionary.Text("userB_sId_130322_150337");
            if (this.arg.Context.CommunicationPossible)
            {
                labelNo2Info2.Text = arg.Dictionary.Text("userB_sId_130322_150802");
            }
            else
            {
                labelNo2Info2.Text = arg.Dictionary.Text("userC_sId_141219_145655");
            }

            // Example: a scaling format of 2 gives the volume format 0.00.
            volumeFmt = "0." + new string('0', this.arg.Variables.GetVariable(func.GetParNameScalingFormat((this.arg))).ValueInt);

            // The order of these columns fixes the col... indices; Id comes last at index 7 and is
            // not among the seven counted for the width.
            System.Data.DataTable dt = new System.Data.DataTable("LinTank");
            dt.Columns.Add("X", typeof(double));
            dt.Columns.Add("Y", typeof(double));
            dt.Columns.Add("Distance", typeof(double));
            dt.Columns.Add("FillHeight", typeof(double));
            dt.Columns.Add("AdjPercent", typeof(double));
            dt.Columns.Add("AdjLinPercent", typeof(double));
            dt.Columns.Add("Scaled", typeof(double));
            dt.Columns.Add("Id", typeof(int));

            dt.Columns["X"].Caption = arg.Dictionary.Text("78") + " [" + lengthUnit + "]";
            dt.Columns["Y"].Caption = arg.Dictionary.Text("2610") + " [" + volumeUnit + "]";
            dt.Columns["Distance"].Caption = arg.Dictionary.Text("8") + " [" + lengthUnit + "]";
            dt.Columns["FillHeight"].Caption = arg.Dictionary.Text("2003") + " [" + lengthUnit + "]";
            dt.Columns["AdjPercent"].Caption = arg.Dictionary.Text("9") + " [%]";
            dt.Columns["AdjLinPercent"].Caption = arg.Dictionary.Text("11") + " [%]";
            dt.Columns["Scaled"].Caption = arg.Dictionary.Text("10") + " [" + volumeUnit + "]";
            dt.Columns["Id"].Caption = "ID";

            // Only height and volume are required; the derived columns may be null, so a row typed
            // into the grid can be committed before they are computed.
            dt.Columns["X"].AllowDBNull = false;
            dt.Columns["Y"].AllowDBNull = false;
            dt.Columns["Distance"].AllowDBNull = true;
            dt.Columns["FillHeight"].AllowDBNull = true;
            dt.Columns["AdjPercent"].AllowDBNull = true;
            dt.Columns["AdjLinPercent"].AllowDBNull = true;
            dt.Columns["Scaled"].AllowDBNull = true;
            dt.Columns["Id"].AllowDBNull = true;

            // The view lists rows by descending height, so the highest point is shown first.
            dt.DefaultView.Sort = "X DESC";

            // RowChanged turns grid edits into manager changes and RowDeleting removes points;
            // RowChanged checks bNoRefresh, and RowDeleting raises it while it rewrites Ids.
            dt.RowChanged += new System.Data.DataRowChangeEventHandler(this.dtDataTable_RowChanged);
            dt.RowDeleting += new System.Data.DataRowChangeEventHandler(this.dtDataTable_RowDeleting);

            m_dgts = new System.Windows.Forms.DataGridTableStyle();
            m_dgts.MappingName = "LinTank";

            int colCount = dt.Columns.Count;

            //   Custom Colors
            dataGrid1.SelectionBackColor = viewSettings.TableSelectionBackColor;

            // Every column draws through the grid's color callback and passes its own column
            // index.
            delegateGetColorRowCol del = new delegateGetColorRowCol(dataGrid1.MyGetColorRowCol);

            // The width available after the row header and a 50-pixel margin is split between the
            // seven visible data columns, with each column capped at 100 pixels.
            int colWidth = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 50) / 7;
            // Example: a 312-pixel grid with a 40-pixel row header gives (312 − 40 − 50) / 7 = 31
            // pixels per column.
            if (colWidth > 100) colWidth = 100;

            DataGridColoredTextBoxColumn textCol;
            for (int i = 0; i < colCount; i++)
            {
                textCol = new DataGridColoredTextBoxColumn(del, i);
                textCol.MappingName = dt.Columns[i].ColumnName;
                textCol.NullText = "";
                textCol.Width = colWidth;
                textCol.Alignment = HorizontalAlignment.Right;
                // Height and derived lengths use the device length format, volume the volume
                // format, scaled values 0.000 and both percentages 0.00; Id gets no format.
                if (i == colVsY) textCol.Format = volumeFmt;
                else if (i == colScaled) textCol.Format = scaleFmt;
                else if (i == colVsX || i == colDist || i == colFh) textCol.Format = lengthFmt;
                else if (i == colAbglPc || i == colLinPc) textCol.Format = "0.00";

                m_dgts.GridColumnStyles.Add(textCol);
            }

            // The style is added after the data source is set, and its read-only flags are set
            // afterwards; only X and Y can be typed into.
            dataGrid1.DataSource = dt;
            dataGrid1.TableStyles.Add(m_dgts);
            m_dgts.GridColumnStyles[colVsX].ReadOnly = false;
            m_dgts.GridColumnStyles[colVsY].ReadOnly = false;

            m_dgts.GridColumnStyles[colDist].ReadOnly = true;
            m_dgts.GridColumnStyles[colFh].ReadOnly = true;
            m_dgts.GridColumnStyles[colAbglPc].ReadOnly = true;
            m_dgts.GridColumnStyles[colLinPc].ReadOnly = true;

            m_dgts.GridColumnStyles[colScaled].ReadOnly = true;
            m_dgts.GridColumnStyles["Id"].ReadOnly = true;

            ShowTable();

            // Offline the actual height box is made editable, which also makes CallbackMessage
            // ignore incoming measured values.
            if (!arg.Context.CommunicationPossible) sgTextActualHeight.Readonly = false;

            dataGrid1.Refresh();
            // Row 0 of the view, sorted by descending height, is the highest point.
            dataGrid1.CurrentRowIndex = 0;

            return true;
        }

        public override bool ValidatePage()
        {
            if (_isFmcw || _isFlexP3)
            {
                // The edited table is saved through the device functions only for FMCW and Flex
                // devices, the same types for which the table is loaded.
                func.SaveLinTabManager(this.arg, ltm);
            }
            // Always reports the page as valid; for other device types nothing is written here.
            return true;
        }

        public override string CallbackMessage(string messageType, object messageData)
        {
            // Only comm results are handled; any other message is answered with 1.
            if (messageData is CommServiceResult)
            {
                CommServiceResult rslt = messageData as CommServiceResult;
                // Job types are compared by their enum names as strings.
                if (rslt.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {
                    // An editable actual-height box means the height is typed in by hand, so
                    // incoming measured values must not overwrite it; "0" is returned in that
                    // case.
                    if (sgTextActualHeight.Readonly == false) { return "0"; }

                    if (rslt.Success == 1)
                    {
                        // For a dynamic-values result, SpecificData is expected to be a
                        // CsrDynValues whose XML lists the values by name.
                        XmlElement dynValues = ((rslt.SpecificData) as CsrDynValues).GetDynValues();
                        XmlElement fillH = (XmlElement)dynValues.SelectSingleNode("DynVal[@name=\"Level_PhysicalDistanceAndHeightValues_Value1\"]");

                        if (fillH != null)
                        {
                            P3Functions func = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace) as P3Functions;
                            // The distance is parsed from the valueStrFm attribute of the named
                            // dynamic value.
                            float distance = DtmLibrary.DtmMethodsBase.FloatParse(fillH.GetAttribute("valueStrFm"));
                            int fdsMode = func.FormatInfoDeviceUnit(this.arg);

                            // The device reports a distance, and the fill height shown is
                            // MaxDistance minus that distance. Example: MaxDistance 10.00 and a
                            // reported distance 3.25 give a fill height of 6.75.
                            sgTextActualHeight.CurrentValue = (ltm.MaxDistance - distance).ToString(lengthFmt);
                            // The unit shown is the one the device reports with the value,
                            // replacing the page's length unit.
                            sgTextActualHeight.CurrentUnit = fillH.GetAttribute("unitStr");
                        }
                        else
                        {
                            // A missing value and a failed job both show --- instead of a number.
                            sgTextActualHeight.CurrentValue = "---";
                        }
                    }
                    else
                    {
                        sgTextActualHeight.CurrentValue = "---";
                    }
                }

                // After a download finishes, the communication indicator opened by StartDownload
                // is hidden here.
                if (rslt.JobType == CommJob.JobTypes.linearizationAssiDownload.ToString())
                {
                    this.hideCommunication();
                }
            }
            // The answer is 1 in every case except the manual-height case above.
            return "1";
        }

        private void StartDownload()
        {
            // The download set is built from clones of the page's variables and then overwritten
            // with the manager's values.
            P3Functions func_ = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace) as P3Functions;

            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables instUpd = new ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables(true);
            instUpd.Variables.Add(arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").Clone());
            instUpd.Variables.Add(arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").Clone());
            instUpd.Variables.Add(arg.Variables.GetVariable(func_.GetParNameMaxScale(this.arg)).Clone());                 
            instUpd.Variables.Add(arg.Variables.GetVariable(func_.GetParNameMinScale(this.arg)).Clone());            
            instUpd.Variables.Add(arg.Variables.GetVariable(func_.GetParNameScalingUnit(this.arg)).Clone());           
            instUpd.Variables.Add(arg.Variables.GetVariable(func_.GetParNameScalingFormat(this.arg)).Clone());           
            instUpd.Variables.Add(arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").Clone());
            instUpd.Variables.Add(arg.Variables.GetVariable("LinarizationCurve_VesselHeight").Clone());
            
            // Only FMCW devices get the intermediate height sent along; other device types do not
            // receive it.
            if (P3Functions.IsFmcw(this.arg.Context.DeviceTypeId))
                instUpd.Variables.Add(arg.Variables.GetVariable("LinarizationCurve_IntermediateHeight").Clone());

            // ax and ay are the page's own arrays, so the loop below also changes arg.Variables,
            // not only the download set.
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray ax = arg.Variables.GetVariable("LinTabX") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray ay = arg.Variables.GetVariable("LinTabY") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;

            for (int i = 0; i < ax.Variables.Count; i++)
            {
                // Items are looked up by their generated item name rather than by position, so the
                // name built by GetLinTableItemName must match the array's item IDs.
                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable axi = ax.Variables.GetItemByID(DtmLibrary.DtmMethodsBase.GetLinTableItemName(ax.ID, i));
                // The first point is forced to 0/0 and the last slot, plus every slot past the
                // manager's point count, is filled with 100/100, so the device always gets a table
                // that starts at 0 % and ends at 100 %. Example: 4 points in a 32-slot array give
                // slot 0 = 0, slots 1 and 2 from the table, slots 3 to 31 = 100.
                if (i < ltm.PercentTable.Pts.Count - 1) axi.ValueDbl = (i == 0) ? 0.0 : ltm.PercentTable.Pts[i].X;
                else axi.ValueDbl = 100.0;
                // Each item is marked validModified so the download treats it as changed.
                axi.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;

                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable ayi = ay.Variables.GetItemByID(DtmLibrary.DtmMethodsBase.GetLinTableItemName(ay.ID, i));
                if (i < ltm.PercentTable.Pts.Count - 1) ayi.ValueDbl = (i == 0) ? 0.0 : ltm.PercentTable.Pts[i].Y;
                else ayi.ValueDbl = 100.0;
                ayi.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
            }

            // The arrays are cloned only after their items are updated and marked Modified, so the
            // clones carry the new values and status into the download.
            instUpd.Variables.Add(ax.Clone());
            instUpd.Variables.Add(ay.Clone());

            // The download set starts as clones of the current variables and is then overwritten
            // with the manager's values, so a variable must be added above before it can be set
            // here.
            instUpd.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl = ltm.AdjDist100;
            instUpd.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl = ltm.AdjDist0;
            instUpd.GetVariable(func_.GetParNameMaxScale(this.arg)).ValueDbl = ltm.Scale100;
            instUpd.GetVariable(func_.GetParNameMinScale(this.arg)).ValueDbl = ltm.Scale0;
            // Unit and format codes are integers in the manager and are stored through ValueDbl.
            instUpd.GetVariable(func_.GetParNameScalingUnit(this.arg)).ValueDbl = ltm.ScalingUnit;
            instUpd.GetVariable(func_.GetParNameScalingFormat(this.arg)).ValueDbl = ltm.ScalingFormat;
            instUpd.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl = ltm.SocketH;
            instUpd.GetVariable("LinarizationCurve_VesselHeight").ValueDbl = ltm.VesselH;

            LinearizationAssiDownloadData lin = new LinearizationAssiDownloadData();
            lin.Variables = instUpd;
            string result = "";
            // The assistant's download action is started through the base page with the serialized
            // set.
            base.onAction("LinearizationAssiDownload", lin.Serialize(), ref result);
            // The indicator stays visible until CallbackMessage sees the linearizationAssiDownload
            // result.
            base.showCommunication(this.arg.Dictionary.Text("userB_sId_120206_104351"));

        }

        void ShowTable()
        {
            // The previous flag is saved and restored, so a nested call from RowChanged does not
            // clear the suppression its caller still relies on; without it, filling the table
            // would fire RowChanged for every added row.
            bool ref2 = bNoRefresh;
            bNoRefresh = true;


            // cnt can be lowered below the manager's point count, so only the first cnt points
            // become rows.
            int cnt = ltm.PercentTable.Pts.Count;
            // In mode 3 a two-point table whose second point has volume 0 is treated as having no
            // real data point yet, so only the first row is shown.
            if (cnt == 2 && linearizationMode == 3)
            {
                if (ltm.ScaledTable.Pts[1].Y == 0.0f)
                {
                    cnt = 1;
                }
            }

            // The same table is emptied and refilled, so the grid always matches the current
            // manager state.
            System.Data.DataTable dt = dataGrid1.DataTableSource;

            dt.Clear();
            System.Data.DataRow r;
            for (int i = 0; i < cnt; i++)
            {
                r = dt.NewRow();
                // Height and volume come from the scaled table, while the derived columns use the
                // percent table's X at the same index, so both tables must keep their points in
                // the same order.
                r[colVsX] = ltm.ScaledTable.Pts[i].X;
                r[colVsY] = ltm.ScaledTable.Pts[i].Y;
                float h = ltm.PercentTable.Pts[i].X;
                r[colDist] = ltm.GetDisplayedDistance(h);
                r[colFh] = ltm.GetDisplayedHeight(h);
                r[colAbglPc] = ltm.GetDisplayedPercent(h);
                r[colLinPc] = ltm.GetDisplayedLinPercent(h);
                r[colScaled] = ltm.GetDisplayedScaled(h);
                // Id records the point's index in the manager, which RowChanged uses to find the
                // point again.
                r["Id"] = i;

                dt.Rows.Add(r);
            }

            // Only the height and volume columns stay visible; the derived columns are kept in the
            // table but hidden with width 0.
            m_dgts.GridColumnStyles["Id"].Width = 0;
            m_dgts.GridColumnStyles[colDist].Width = 0;
            m_dgts.GridColumnStyles[colFh].Width = 0;
            m_dgts.GridColumnStyles[colAbglPc].Width = 0;
            m_dgts.GridColumnStyles[colLinPc].Width = 0;
            m_dgts.GridColumnStyles[colScaled].Width = 0;

            // Columns are resized after the hidden ones are set to width 0.
            dataGrid1.ResizeColumns();
            ShowPicture();

            if (!ref2)
            {
                bNoRefresh = false;
            }
        }

        void dtDataTable_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
        {
            // Writes the flag to the debug output on every change, the suppressed ones included.
            System.Diagnostics.Debug.WriteLine("dtDataTable_RowChanged " + bNoRefresh);
            if (!bNoRefresh)
            {
                float x;  // Vs
                float y;  // Percent
                System.Data.DataRow rLinTab = e.Row;
                System.Data.DataTable dt = sender as System.Data.DataTable;
                // Height and volume are read back as text and parsed with the page's float parser.
                x = DtmLibrary.DtmMethodsBase.FloatParse(rLinTab[colVsX].ToString());
                y = DtmLibrary.DtmMethodsBase.FloatParse(rLinTab[colVsY].ToString());

                int row = 0;
                bool bChanged = false;

                // A row without an Id was typed into the grid's new-row line; rows that came from
                // the table always carry their index.
                if (rLinTab["Id"] == System.DBNull.Value)
                {
                    // The table holds at most 33 points; the grid is rebuilt so the rejected new
                    // row disappears.
                    if (!(ltm.ScaledTable.Pts.Count < 33))
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userA_sId_5", "33"));
                        ShowTable();
                        return;
                    }

                    // AddScaledTablePoint reports whether the manager's table changed; that
                    // decides whether the rows are refreshed.
                    bool bChange = ltm.AddScaledTablePoint(x, y);

                    // When the new or changed point is the highest one, the vessel height follows
                    // it so the table never goes past the vessel top.
                    if (ltm.ScaledTable.Pts[ltm.ScaledTable.Pts.Count - 1].X == x)
                    {
                        // The 100 % height moves to x while MaxDistance and the 0 % height stay as
                        // they are.
                        ltm.ChangeHeight(ltm.MaxDistance, ltm.Adj0Height, x);
                    }
                    bChanged |= bChange;
                }
                else
                {
                    // Id gives the point's index in the manager's scaled table.
                    row = (int)rLinTab["Id"];

                    // The volume is applied before the height, because the height change can
                    // re-sort the points and move the point away from this index.
                    if( ltm.ScaledTable.Pts[row].Y != y )
                    {
                        ltm.ChangeScaledTablePointVolume(y, row);
                        bChanged = true;
                    }

                    if( ltm.ScaledTable.Pts[row].X != x )
                    {
                        ltm.ChangeScaledTablePointHeight(x, row);

                        if (ltm.ScaledTable.Pts[ltm.ScaledTable.Pts.Count - 1].X == x)
                        {
                            ltm.ChangeHeight(ltm.MaxDistance, ltm.Adj0Height, x);
                        }
                        bChanged = true;
                    }
                }

                if (bChanged)
                {
                    bool ref2 = bNoRefresh;
                    // Suppressed while the derived columns are written back, since each write
                    // would raise RowChanged again.
                    bNoRefresh = true;

                    row = 0;
                    // The edited row is located again by its height, because adding or moving a
                    // point can change its index in the sorted table.
                    ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable.Matching m = ltm.ScaledTable.FindXPt(x, out row);
                    // Only an exact match updates the row; a height the manager did not keep
                    // exactly leaves the row's derived values as they were.
                    if (m == ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable.Matching.exactMatch)
                    {
                        float h = ltm.PercentTable.Pts[row].X;
                        rLinTab[colDist] = ltm.GetDisplayedDistance(h);
                        rLinTab[colFh] = ltm.GetDisplayedHeight(h);
                        rLinTab[colAbglPc] = ltm.GetDisplayedPercent(h);
                        rLinTab[colLinPc] = ltm.GetDisplayedLinPercent(h);
                        rLinTab[colScaled] = ltm.GetDisplayedScaled(h);

                        ltm.ScaledTable.FindXPt(x, out row);
                        rLinTab["Id"] = row;
                    }
                    // Inserting or moving one point shifts the indices and derived values of the
                    // others, so every row's Id and derived columns are refreshed.
                    foreach (System.Data.DataRow r in dt.Rows)
                    {
                        // Example: inserting a point at index 1 moves the old point 1 to index 2,
                        // so that row's Id changes from 1 to 2 here.
                        row = 0;
                        x = DtmLibrary.DtmMethodsBase.FloatParse(r[colVsX].ToString());
                        m = ltm.ScaledTable.FindXPt(x, out row);
                        if (m == ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable.Matching.exactMatch)
                        {
                            float h = ltm.PercentTable.Pts[row].X;
                            r[colDist] = ltm.GetDisplayedDistance(h);
                            r[colFh] = ltm.GetDisplayedHeight(h);
                            r[colAbglPc] = ltm.GetDisplayedPercent(h);
                            r[colLinPc] = ltm.GetDisplayedLinPercent(h);
                            r[colScaled] = ltm.GetDisplayedScaled(h);

                            ltm.ScaledTable.FindXPt(x, out row);
                            r["Id"] = row;
                        }
                    }

                    if (!ref2)
                    {
                        bNoRefresh = false;
                    }
                }

                // The curve is redrawn after any edit, even one that changed nothing.
                ShowPicture();
            }
        }

        void dtDataTable_RowDeleting(object sender, System.Data.DataRowChangeEventArgs e)
        {
            int row = 0;
            // The point is found by the deleted row's height, not by its Id.
            float x = DtmLibrary.DtmMethodsBase.FloatParse(e.Row[colVsX].ToString());

            ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable.Matching m = ltm.ScaledTable.FindXPt(x, out row);
            if (m == ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable.Matching.exactMatch)
            {
                ltm.DeleteTablePoint(row);
                // If the top point removed leaves the 100 % adjustment height above the vessel
                // height, the adjustment is pulled back to the vessel height.
                if (ltm.VesselH - ltm.Adj100Height < 0.0f) ltm.ChangeHeight(ltm.MaxDistance, ltm.Adj0Height, ltm.VesselH);
                // The rows after the deleted point move up one place in the table.
                bool bOldNoRefresh = bNoRefresh;
                // Raised so the Id rewrites below do not run RowChanged.
                bNoRefresh = true;
                // Example: deleting the point with Id 2 turns Ids 3 and 4 into 2 and 3; the
                // deleted row, rows already deleted and rows without an Id are skipped.
                foreach (System.Data.DataRow r in ((System.Data.DataTable)sender).Rows)
                    if (r != e.Row && r.RowState != System.Data.DataRowState.Deleted && r["Id"] != System.DBNull.Value && (int)r["Id"] > row)
                        r["Id"] = (int)r["Id"] - 1;
                bNoRefresh = bOldNoRefresh;
            }

            // Redrawn even when no matching point was found.
            ShowPicture();
        }

        void ShowPicture()
        {
            // The graph gets the percent table as two parallel arrays: height percent in pc and
            // volume percent in sc.
            double[] pc = new double[ltm.PercentTable.Pts.Count];
            double[] sc = new double[ltm.PercentTable.Pts.Count];

            for (int i = 0; i < ltm.PercentTable.Pts.Count; i++)
            {
                pc[i] = ltm.PercentTable.Pts[i].X;
                sc[i] = ltm.PercentTable.Pts[i].Y;
            }

            try
            {
                // The zero and span marks are drawn as percentages of the vessel height, measured
                // from MaxDistance. Example: MaxDistance 10, AdjDist0 10, AdjDist100 2, VesselH 8
                // give zero 0 % and span 100 %.
                float zeroPc = (ltm.MaxDistance - ltm.AdjDist0) / ltm.VesselH * 100.0f;
                float spanPc = (ltm.MaxDistance - ltm.AdjDist100) / ltm.VesselH * 100.0f;

                string volUnit = "V %";
                string phUnit = "H %";
                // Without a dictionary the axis labels stay H % and V %.
                if (this.arg.Dictionary != null)
                {
                    // Only the first letter of each dictionary text is used; an empty text makes
                    // Substring throw, which the catch turns into an empty picture.
                    phUnit = arg.Dictionary.Text("78").Substring(0, 1) + " %";
                    volUnit = arg.Dictionary.Text("2610").Substring(0, 1) + " %";
                }
                // The bitmap is sized to the picture box on every redraw.
                pictureBoxLtb.Image = LintabGraphFlex80.GetBitmap(pc, sc, pictureBoxLtb.Width, pictureBoxLtb.Height,
                       Color.White, false, zeroPc, spanPc, phUnit, volUnit);
            }
            catch (System.Exception)
            {
                // Any failure in computing or drawing leaves the box without an image instead of
                // leaving the handler with an exception.
                pictureBoxLtb.Image = null;
            }
        }

        private void buttonImport_Click(object sender, System.EventArgs e)
        {
            // The measured height is parsed first and replaced when manual entry is selected.
            float actHeight = DtmLibrary.DtmMethodsBase.FloatParse(sgTextActualHeight.CurrentValue);
            if (radioButtonManualValue.Checked)
            {
                actHeight = DtmLibrary.DtmMethodsBase.FloatParse(sgTextBoxManualHeight.CurrentValue);
            }
            float actVolume = DtmLibrary.DtmMethodsBase.FloatParse(sgTextBoxNewVolume.CurrentValue);

            // The limits are checked before the table changes: a height above the current 100 %
            // point, or a scale maximum of 0, moves the full adjustment to the new point.
            bool bSetLevelAdjLimits = (actHeight > ltm.Adj100Height) || (ltm.Scale100 == 0.0f);
			int row;
            // An existing point at the same height only has its volume replaced, so the 33-point
            // limit applies only when a new point is added.
            if (ltm.ScaledTable.FindXPt(actHeight, out row) == ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable.Matching.exactMatch)
            {
                // Replacing a volume never moves the adjustment, even when the limit flag is set.
                ltm.ChangeScaledTablePointVolume(actVolume, row);
            }
            else
            {
                if (!(ltm.ScaledTable.Pts.Count < 33))
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userA_sId_5", "33"));
                    return;
                }
                 
                // Example: with the 100 % height at 4.0 and a point imported at 5.2, the flag
                // computed before adding is true, so ChangeHeight moves the 100 % height to 5.2.
                if ( ltm.AddScaledTablePoint(actHeight, actVolume ) && bSetLevelAdjLimits )
                {
                    // The new point becomes the 100 % adjustment height, with 0 as the 0 % height.
                    ltm.ChangeHeight(ltm.MaxDistance, 0.0f, actHeight);
                }
            }

            // The grid is rebuilt from the manager before the download.
            ShowTable();

            // Without a connection the edited table is only kept locally and is saved when the
            // page is validated.
            if (this.arg.Context.CommunicationPossible)
            {
                StartDownload();
            }

            // Stepping forward is allowed after an import, and the base page is told the data
            // changed.
            navigator.BlockStepForward = false;
            base.onDataChanged();
        }

        /// <summary>
        /// Example: a panel 384 high and a grid top of 80 give a grid height of 292.
        /// </summary>
        private void LinearizationAssistentTankTablePage2_Resize(object sender, System.EventArgs e)
        {
            // The grid grows with the panel and keeps a 12-pixel margin at the bottom.
            dataGrid1.Height = panelEdit.Height - dataGrid1.Top - 12;
        }

        private void menuItemDeleteList_Click_1(object sender, System.EventArgs e)
        {
            // Nothing changes unless the user answers Yes.
            if (arg.Context.SpecificFunctionContext.FdtMessageBox(arg.Dictionary.Text("userC_sId_121128_120222"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
            {
                // Clearing the table starts a new one for the current maximum distance, and the
                // scaled view is then recomputed from it.
                ltm.CreateNewTable(ltm.MaxDistance);
                ltm.CalculateToScaledTank();
                ShowTable();
            }
        }

        private void dataGrid1_Click(object sender, System.EventArgs e)
        {
            int curentRow = dataGrid1.CurrentRowIndex;
            int rowNr = dataGrid1.CurrentCell.RowNumber;
            if (curentRow != rowNr) dataGrid1.CurrentRowIndex = rowNr;
        }

        private void menuItemDeleteLine_Click(object sender, System.EventArgs e)
        {
            dataGrid1.DeleteCurrentLine();
        }

        private void dataGrid1_ShowContextMenu(object sender, System.Drawing.Point pCurrentPosition)
        {
            // The grid raises this event with the position for the menu, relative to the grid.
            this.contextMenu1.Show(dataGrid1, pCurrentPosition);
        }

        private void radioButtonActualValue_CheckedChanged(object sender, System.EventArgs e)
        {
            sgTextBoxManualHeight.Visible = false;
            sgTextActualHeight.Visible = true;
        }

        private void radioButtonManualValue_CheckedChanged(object sender, System.EventArgs e)
        {
            sgTextBoxManualHeight.Visible = true;
            sgTextActualHeight.Visible = false;
        }

        private void sgTextBoxNewVolume_ValueChanged(object sender, System.EventArgs e)
        {
            // Import needs a volume and, when manual entry is selected, a typed-in height as well;
            // the measured height is not checked here.
            if (sgTextBoxNewVolume.CurrentValue=="" || (sgTextBoxManualHeight.CurrentValue=="" && radioButtonManualValue.Checked))
            {
                buttonImport.Enabled = false;
            }
            else
            {
                buttonImport.Enabled = true;
            }
        }

        /// <summary>
        /// This uses the same rule as the volume box, so that editing either field updates the
        /// import button.
        /// </summary>
        private void sgTextBoxManualHeight_ValueChanged(object sender, EventArgs e)
        {
            if (sgTextBoxNewVolume.CurrentValue == "" || 
                (sgTextBoxManualHeight.CurrentValue == "" && radioButtonManualValue.Checked))
            {
                buttonImport.Enabled = false;
            }
            else
            {
                buttonImport.Enabled = true;
            }
        }
    }
}
