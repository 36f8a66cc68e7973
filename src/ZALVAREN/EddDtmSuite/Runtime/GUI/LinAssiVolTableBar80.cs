/*
 * Runs one assistant page for building a linearization table point by point: the user enters a
 * height or distance, either measured by the device or typed in, together with a volume, and sees
 * the points in a grid and as a curve. initPage reads the adjustment, scale, vessel and table
 * variables into a LinTabManagerBar (ltm), builds the LinTank DataTable behind dataGrid1 and fills
 * it through ShowTable. From then on ltm holds the data. Grid edits reach it through
 * dtDataTable_RowChanged and dtDataTable_RowDeleting. buttonImport_Click adds or updates a point
 * and, when communication is possible, StartDownload sends it to the device. CallbackMessage
 * receives measured values and the download completion, and ValidatePage saves ltm. The bNoRefresh
 * flag and the hidden Id column, which holds each row's index in ltm's tables, are shared by all
 * of these paths.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// This page is in the assistant for  mode linearization
    /// </summary>
    public class LinAssiVolTableBar80 : AssistentPageBase
    {
        #region const
        /// <summary>
        /// Column positions in the LinTank DataTable. They match the order of the dt.Columns.Add
        /// calls in initPage, so changing either one alone mismatches formats, read-only flags and
        /// row cells. The Id column follows at position 7 and is addressed by name.
        /// </summary>
        private int colVsX = 0;
        /// <summary>
        /// Volume column; editable and formatted with volumeFmt.
        /// </summary>
        private int colVsY = 1;
        /// <summary>
        /// ShowTable never fills this column and hides it with width 0.
        /// </summary>
        private int colDist = 2;
        /// <summary>
        /// Filled from ltm.GetDisplayedHeight and hidden in ShowTable.
        /// </summary>
        private int colFh = 3;
        /// <summary>
        /// Hidden percent column formatted with "0.00"; the same holds for colLinPc.
        /// </summary>
        private int colAbglPc = 4;
        private int colLinPc = 5;
        /// <summary>
        /// Hidden column formatted with scaleFmt.
        /// </summary>
        private int colScaled = 6;
        #endregion

        #region VarControls
        /// <summary>
        /// Unit text looked up from the device unit in initPage. It is used in the captions and in
        /// both height fields.
        /// </summary>
        private string lengthUnit = "";
        /// <summary>
        /// Rebuilt in initPage as "0." followed by one zero per decimal from FormatInfoDeviceUnit;
        /// for example, 3 decimals give "0.000".
        /// </summary>
        private string lengthFmt = "0.00";
        /// <summary>
        /// Format of the Scaled column; initPage leaves it unchanged.
        /// </summary>
        private string scaleFmt = "0.000";
        /// <summary>
        /// Unit text of the scaling unit, used for the volume field and the Y and Scaled captions.
        /// </summary>
        private string volumeUnit = "";
        /// <summary>
        /// Rebuilt in initPage the same way as lengthFmt, from the scaling format variable.
        /// </summary>
        private string volumeFmt = "0.000";
        /// <summary>
        /// Grid style mapped to the table named LinTank. It holds one column style per DataTable
        /// column, indexed like the col fields.
        /// </summary>
        private DataGridTableStyle m_dgts;
        /// <summary>
        /// Holds the point lists and the adjustment, scale and vessel values edited here.
        /// ValidatePage saves it, and StartDownload sends its values.
        /// </summary>
        private LinTabManagerBar ltm;
        /// <summary>
        /// While true, dtDataTable_RowChanged ignores row events. It is set around writes made by
        /// the code, so these are not taken for user edits and do not recurse.
        /// </summary>
        private bool bNoRefresh;
        /// <summary>
        /// Value of LinAssistentMode. ShowTable treats the value 2 specially.
        /// </summary>
        private int LinearizationMode;
        #endregion

        /// <summary> 
        /// Benötigte Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Point grid. ShowTable uses its DataTableSource as the LinTank table.
        /// </summary>
        private DataGridWithVertScrollBar dataGrid1;
        /// <summary>
        /// Shows the bitmap drawn by ShowPicture.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBoxLtb;
        /// <summary>
        /// Opened by dataGrid1_ShowContextMenu. Of its items, only delete line and delete table are
        /// visible and have click handlers.
        /// </summary>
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
        /// <summary>
        /// Device-specific functions, resolved from the context namespace in initPage. They supply
        /// parameter names, unit lists and formats.
        /// </summary>
        private P3BarFunctions func;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelhdr;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelNo1;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Enabled only by the ValueChanged handlers of the volume and manual height fields.
        /// </summary>
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.Label labelNo2Info2;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxNewVolume;
        /// <summary>
        /// Read-only field that CallbackMessage fills with the measured value. initPage makes it
        /// editable when no communication is possible.
        /// </summary>
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextActualHeight;
        private System.Windows.Forms.Label LabelNo2;
        /// <summary>
        /// Typed height or distance. buttonImport_Click reads it when radioButtonManualValue is
        /// checked.
        /// </summary>
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxManualHeight;
        /// <summary>
        /// Checked by default. initPage hides it when no communication is possible.
        /// </summary>
        private RadioButton radioButtonActualValue;
        private RadioButton radioButtonManualValue;

        /// <summary>
        /// Only builds the controls; device data is read later, in initPage.
        /// </summary>
        public LinAssiVolTableBar80()
        {
            //
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            InitializeComponent();
        }

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, before the base class
            // cleans up.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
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
            this.dataGrid1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar();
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
            this.dataGrid1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            this.dataGrid1.ShowContextMenu += new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar.ShowContextMenuEvent(this.dataGrid1_ShowContextMenu);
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
            this.sgLabelhdr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent._0;
            this.sgLabelhdr.Label = "Durchführung des Ausliterns:";
            this.sgLabelhdr.Location = new System.Drawing.Point(8, 16);
            this.sgLabelhdr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelhdr.MeasValueStatusSymbolInfo = "";
            this.sgLabelhdr.Name = "sgLabelhdr";
            this.sgLabelhdr.Size = new System.Drawing.Size(680, 24);
            this.sgLabelhdr.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgLabelhdr.TabIndex = 12;
            this.sgLabelhdr.ToolTip = null;
            this.sgLabelhdr.ToolTipStatus = null;
            // 
            // sgLabelNo1
            // 
            this.sgLabelNo1.HelpLink = null;
            this.sgLabelNo1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent._0;
            this.sgLabelNo1.Label = "1. Behälter komplett entleeren";
            this.sgLabelNo1.Location = new System.Drawing.Point(8, 40);
            this.sgLabelNo1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelNo1.MeasValueStatusSymbolInfo = "";
            this.sgLabelNo1.Name = "sgLabelNo1";
            this.sgLabelNo1.Size = new System.Drawing.Size(680, 24);
            this.sgLabelNo1.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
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
            this.labelNo2Info2.Text = "Mit \"Stützwert übernehmen\" erfolgt die Speicherung im Gerät. Max.-Abgleich, Skali" +
    "erung und Behälterhöhe werden angepasst.";
            // 
            // sgTextActualHeight
            // 
            this.sgTextActualHeight.CurrentUnit = "";
            this.sgTextActualHeight.CurrentValue = null;
            this.sgTextActualHeight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSizeLinearization;
            this.sgTextActualHeight.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FormatStandard;
            this.sgTextActualHeight.FormatInfo = 0;
            this.sgTextActualHeight.HelpLink = null;
            this.sgTextActualHeight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent._0;
            this.sgTextActualHeight.Label = "messwert";
            this.sgTextActualHeight.Location = new System.Drawing.Point(24, 184);
            this.sgTextActualHeight.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextActualHeight.MeasValueStatusSymbolInfo = "";
            this.sgTextActualHeight.Name = "sgTextActualHeight";
            this.sgTextActualHeight.Readonly = true;
            this.sgTextActualHeight.Size = new System.Drawing.Size(320, 24);
            this.sgTextActualHeight.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgTextActualHeight.TabIndex = 18;
            this.sgTextActualHeight.ToolTip = null;
            this.sgTextActualHeight.ToolTipStatus = null;
            this.sgTextActualHeight.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxNewVolume
            // 
            this.sgTextBoxNewVolume.CurrentUnit = "";
            this.sgTextBoxNewVolume.CurrentValue = null;
            this.sgTextBoxNewVolume.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSizeLinearization;
            this.sgTextBoxNewVolume.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Format3;
            this.sgTextBoxNewVolume.FormatInfo = 0;
            this.sgTextBoxNewVolume.HelpLink = null;
            this.sgTextBoxNewVolume.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent._0;
            this.sgTextBoxNewVolume.Label = "Volumen";
            this.sgTextBoxNewVolume.Location = new System.Drawing.Point(24, 216);
            this.sgTextBoxNewVolume.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxNewVolume.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxNewVolume.Name = "sgTextBoxNewVolume";
            this.sgTextBoxNewVolume.Readonly = false;
            this.sgTextBoxNewVolume.Size = new System.Drawing.Size(320, 24);
            this.sgTextBoxNewVolume.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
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
            this.sgTextBoxManualHeight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSizeLinearization;
            this.sgTextBoxManualHeight.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Format3;
            this.sgTextBoxManualHeight.FormatInfo = 0;
            this.sgTextBoxManualHeight.HelpLink = null;
            this.sgTextBoxManualHeight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent._0;
            this.sgTextBoxManualHeight.Label = "manuell";
            this.sgTextBoxManualHeight.Location = new System.Drawing.Point(24, 184);
            this.sgTextBoxManualHeight.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxManualHeight.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxManualHeight.Name = "sgTextBoxManualHeight";
            this.sgTextBoxManualHeight.Readonly = false;
            this.sgTextBoxManualHeight.Size = new System.Drawing.Size(320, 24);
            this.sgTextBoxManualHeight.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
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
            // LinAssiVolTableBar80
            //
            this.Name = "LinAssiVolTableBar80";
            this.Size = new System.Drawing.Size(696, 616);
            this.Resize += new System.EventHandler(this.LinearizationAssistentTankTablePage2_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
        }
        #endregion

        /// <summary>
        /// inits the page
        /// </summary>
        /// <returns>ok</returns>
        protected override bool initPage()
        {


            // Loads the data into a new ltm, sets texts for the unit type, communication state and
            // gauge mode, builds the grid's DataTable and fills it via ShowTable. Always returns
            // true.
            this.minimumSize = new Size(730,616);
            this.navigator.BlockStepForward = false;
            this.func = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(base.arg .Context.FunctionNameSpace);
            this.ltm = new LinTabManagerBar();

            InstanceVariables iv = arg.Variables;
            // Kept for ShowTable, which shows a single row in mode 2 under one condition.
            LinearizationMode = iv.GetVariable("LinAssistentMode").ValueInt;

            // min100 and max100 start at 0 and 100 and are passed by ref.
            // NormalizePhysAdjTo100Percent sets them from the min/max physical and percent
            // adjustment values, and they become ltm's 0 % and 100 % adjustment heights.
            double min100 = 0; double max100 = 100;
            DtmMethodsBase.NormalizePhysAdjTo100Percent(iv.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl, iv.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl,
                iv.GetVariable("AdjustmentData_MinPercentValue").ValueDbl, iv.GetVariable("AdjustmentData_MaxPercentValue").ValueDbl, ref min100, ref max100);
            
            ltm.AdjHeight0 = (float)min100;
            ltm.AdjHeight100 = (float)max100;

            ltm.Scale0 = (float)iv.GetVariable(func.GetParNameMinScale(arg)).ValueDbl;
            ltm.Scale100 = (float)iv.GetVariable(func.GetParNameMaxScale(arg)).ValueDbl;

            // SocketH is subtracted from every X shown in the grid and added back to every X the
            // user enters, so ltm always works with unshifted heights.
            ltm.SocketH = (float)iv.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
            ltm.VesselH = (float)iv.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
            ltm.ScalingUnit = iv.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
            ltm.ScalingFormat = iv.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;

            InstanceVariableArray linTabXId = (InstanceVariableArray)iv.GetVariable("LinTabX");
            InstanceVariableArray linTabYId = (InstanceVariableArray)iv.GetVariable("LinTabY");

            // Copies device points up to and including the first X of 100 or more; for example, X
            // values 0, 40, 100, 0 copy three points.
            for (int i = 0; i < linTabXId.Variables.Count; i++)
            {
                float x = (float)linTabXId.Variables[i].ValueDbl;
                float y = (float)linTabYId.Variables[i].ValueDbl;
                ltm.InitPercentTablePoint(x,y,i);
                if (x >= 100)
                    break;
            }

            // Must run after the percent points and the adjustment, scale and vessel values are
            // set, because ShowTable later reads ScaledTable.
            ltm.CalculateToScaledTank();


            // Device 
            UnitList unitsList = func.GetUnitList(arg);
            lengthUnit = unitsList.Unit(base.arg.Variables.GetVariable(func.GetParNameDeviceUnit()).ValueInt);
            volumeUnit = unitsList.Unit(arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt);

            ltm.ScalingUnit = arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
            ltm.ScalingFormat = arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;


            lengthFmt = "0." + "".PadRight(func.FormatInfoDeviceUnit(arg), '0');

            this.sgTextActualHeight.CurrentUnit = lengthUnit;
            this.sgTextBoxManualHeight.CurrentUnit = lengthUnit;
            this.sgTextBoxNewVolume.CurrentUnit = volumeUnit;

            this.menuItemScaled.Text = arg.Dictionary.Text("10");
            this.menuItemDeleteLine.Text = arg.Dictionary.Text("dev1_sId_2");
            this.menuItemDeleteList.Text = arg.Dictionary.Text("dev1_sId_7");
            this.menuItemNew.Text = arg.Dictionary.Text("112");
            this.menuItemSave.Text = arg.Dictionary.Text("5332");
            this.menuItemLoad.Text = arg.Dictionary.Text("5331");
            this.menuItemGetValue.Text = arg.Dictionary.Text("dev2_sId_130322_150337");
            // Both height fields get the same label, so the measured and typed values read alike.
            if (!func.IsDistanceUnit(arg))
            {
                this.radioButtonManualValue.Text = arg.Dictionary.Text("dev3_sId_140904_143134");   //Höhe/manuell:
                this.radioButtonActualValue.Text = arg.Dictionary.Text("dev3_sId_140904_141228");   //Höhe/gemessen:
                this.sgTextActualHeight.Label = arg.Dictionary.Text("10144");
                this.sgTextBoxManualHeight.Label = arg.Dictionary.Text("10144");
            }
            else
            {
                this.radioButtonManualValue.Text = arg.Dictionary.Text("dev3_sId_140904_143153");   //Abstand/manuell:
                this.radioButtonActualValue.Text = arg.Dictionary.Text("dev3_sId_140904_141316");   //Abstand/gemessen:
                this.sgTextActualHeight.Label = arg.Dictionary.Text("2003");
                this.sgTextBoxManualHeight.Label = arg.Dictionary.Text("2003");
            }
            this.sgTextBoxNewVolume.Label = arg.Dictionary.Text("2610");

            // With no communication there is no measured value. The radio buttons are hidden and
            // the manual field is shown. Checking radioButtonManualValue also makes
            // buttonImport_Click read the manual field.
            this.radioButtonManualValue.Visible = this.arg.Context.CommunicationPossible;
            this.radioButtonActualValue.Visible = this.arg.Context.CommunicationPossible;
                
            if (this.arg.Context.CommunicationPossible)
            {
                this.sgTextBoxManualHeight.Visible = false;
                this.sgTextActualHeight.Visible = true;
            }
            else
            {
                this.sgTextBoxManualHeight.Visible = true;
                this.sgTextActualHeight.Visible = false;
                this.radioButtonManualValue.Checked = true;
            }

            // In gauge mode 0 step 2 is numbered and step 1 is shown. Any other value drops the
            // number and hides step 1.
            if (this.arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 0)
            {
                if (func.IsDistanceUnit(arg))
                {
                    LabelNo2.Text = "2. " + arg.Dictionary.Text("dev3_sId_140904_141606");       //Neue Füllgutoberfläche angeben.                    

                }
                else
                {
                    LabelNo2.Text = "2. " + arg.Dictionary.Text("dev3_sId_140904_113429");        //Neue Füllstandshöhe angeben.
                }
                this.sgLabelhdr.Label = arg.Dictionary.Text("dev3_sId_130328_120101"); // Ablauf Ausliterung
                this.sgLabelNo1.Label = arg.Dictionary.Text("dev2_sId_130322_145101");
            }
            else
            {
                if (func.IsDistanceUnit(arg))
                {
                    LabelNo2.Text = arg.Dictionary.Text("dev3_sId_140904_141606");               //Neue Füllgutoberfläche angeben.
                }
                else
                {
                    LabelNo2.Text = arg.Dictionary.Text("dev3_sId_140904_113429");                //Neue Füllstandshöhe angeben.
                }

                this.sgLabelhdr.Label = arg.Dictionary.Text("dev3_sId_130328_131624"); // Anpassung einzelner Stützpunkte
                this.sgLabelNo1.Visible = false;
            }
            this.buttonImport.Text = arg.Dictionary.Text("dev2_sId_130322_150337");

            // The explanatory text under the button differs between online and offline use.
            if (this.arg.Context.CommunicationPossible)
            {
                this.labelNo2Info2.Text = arg.Dictionary.Text("dev2_sId_130322_150802");
            }
            else
            {
                this.labelNo2Info2.Text = arg.Dictionary.Text("dev3_sId_141219_145655");
            }
            
            volumeFmt = "0." + "".PadRight(this.arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt, '0');

            // The table name must equal m_dgts.MappingName, or the grid ignores the column styles.
            DataTable dt = new DataTable("LinTank");
            dt.Columns.Add("X", Type.GetType("System.Double"));
            dt.Columns.Add("Y", Type.GetType("System.Double"));
            dt.Columns.Add("Distance", Type.GetType("System.Double"));
            dt.Columns.Add("FillHeight", Type.GetType("System.Double"));
            dt.Columns.Add("AdjPercent", Type.GetType("System.Double"));
            dt.Columns.Add("AdjLinPercent", Type.GetType("System.Double"));
            dt.Columns.Add("Scaled", Type.GetType("System.Double"));
            dt.Columns.Add("Id", Type.GetType("System.Int32"));

            // The X caption names a height or a distance, depending on the unit type.
            if (!func.IsDistanceUnit(arg)) dt.Columns["X"].Caption = arg .Dictionary.Text("10144") + " [" + this.lengthUnit + "]";
            else dt.Columns["X"].Caption = arg.Dictionary.Text("78") + " [" + this.lengthUnit + "]";
            
            dt.Columns["Y"].Caption = arg.Dictionary.Text("2610") + " [" + this.volumeUnit + "]"; // Volumen
            dt.Columns["Distance"].Caption = arg.Dictionary.Text("8") + " [" + this.lengthUnit + "]";             // Abstand
            dt.Columns["FillHeight"].Caption = arg.Dictionary.Text("2003") + " [" + this.lengthUnit + "]";             // Füllhöhe
            dt.Columns["AdjPercent"].Caption = arg.Dictionary.Text("9") + " [%]";           // Abgeglichen [%]
            dt.Columns["AdjLinPercent"].Caption = arg.Dictionary.Text("11") + " [%]";   // Interpoliert [%]
            dt.Columns["Scaled"].Caption = arg.Dictionary.Text("10") + " [" + this.volumeUnit + "]";     // Skaliert
            dt.Columns["Id"].Caption = "ID";

            // Only X and Y are required. Distance is never filled, and a row added in the grid
            // starts without an Id, which RowChanged uses to recognize new rows.
            dt.Columns["X"].AllowDBNull = false;
            dt.Columns["Y"].AllowDBNull = false;
            dt.Columns["Distance"].AllowDBNull = true;
            dt.Columns["FillHeight"].AllowDBNull = true;
            dt.Columns["AdjPercent"].AllowDBNull = true;
            dt.Columns["AdjLinPercent"].AllowDBNull = true;
            dt.Columns["Scaled"].AllowDBNull = true;
            dt.Columns["Id"].AllowDBNull = true;

            // The view lists the largest X first.
            dt.DefaultView.Sort = "X DESC";

            // User edits reach ltm only through these two handlers.
            dt.RowChanged += new DataRowChangeEventHandler(dtDataTable_RowChanged);
            dt.RowDeleting += new DataRowChangeEventHandler(dtDataTable_RowDeleting);


            this.m_dgts = new DataGridTableStyle();
            this.m_dgts.MappingName = "LinTank";
            
            // Includes the Id column, so eight styles are created.
            int visColNum = dt.Columns.Count;

            this.dataGrid1.SelectionBackColor = this.viewSettings.TableSelectionBackColor;

            delegateGetColorRowCol d = new delegateGetColorRowCol(this.dataGrid1 .MyGetColorRowCol);
            // The page width less the row header is split into seven parts, minus 50 pixels, and
            // capped at 100. For example, 750 pixels give 750/7 = 107 in integer division, then
            // 57.
            int barWidth = -50 + ((Width-this.dataGrid1 .RowHeaderWidth) / 7);
            if (barWidth > 100)
            {
                barWidth = 100;
            }
            for (int i=0; i< visColNum; i++)
            {
                DataGridColoredTextBoxColumn colStlye1 = new DataGridColoredTextBoxColumn(d, i);

                colStlye1.MappingName = dt.Columns[i].ColumnName;
                colStlye1.NullText = "";
                colStlye1.Width = barWidth;
                colStlye1.Alignment = HorizontalAlignment.Right;

                // The Id column gets no format.
                if (i == colVsY)
                    colStlye1.Format = this.volumeFmt;
                else if (i == colScaled)
                    colStlye1.Format = this.scaleFmt;
                else if (i == colVsX || i == colDist || i == colFh)
                    colStlye1.Format = this.lengthFmt;
                else if (i == colAbglPc || i == colLinPc)
                    colStlye1.Format = "0.00";

                this.m_dgts.GridColumnStyles.Add(colStlye1);
            }

            this.dataGrid1.DataSource = dt;
            this.dataGrid1.TableStyles.Add(this.m_dgts);

            // Only X and Y can be edited; the other columns are computed from ltm.
            this.m_dgts.GridColumnStyles[colVsX].ReadOnly = false;
            this.m_dgts.GridColumnStyles[colVsY].ReadOnly = false;
            this.m_dgts.GridColumnStyles[colDist].ReadOnly = true;
            this.m_dgts.GridColumnStyles[colFh].ReadOnly = true;
            this.m_dgts.GridColumnStyles[colAbglPc].ReadOnly = true;
            this.m_dgts.GridColumnStyles[colLinPc].ReadOnly = true;
            this.m_dgts.GridColumnStyles[colScaled].ReadOnly = true;
            this.m_dgts.GridColumnStyles["Id"].ReadOnly = true;

            this.ShowTable();

            // Offline the measured field becomes editable, and CallbackMessage then no longer
            // writes into it.
            if (!this.arg.Context.CommunicationPossible) sgTextActualHeight.Readonly = false;

            this.dataGrid1.Refresh();
            // Selects the first row after the table is filled.
            this.dataGrid1.CurrentRowIndex = 0;
            return true;
        }
        #region methods
        /// <summary>
        /// validates the input of the user whithin this page
        /// </summary>
        /// <returns>ok</returns>
        public override bool ValidatePage()
        {
            // Stores ltm back through func. The page never rejects input.
            this.func.SaveLinTabManager(this.arg, ltm);

            return true;
        }

        /// <summary>
        /// Method to literate whith this page asynch
        /// </summary>
        /// <param name="messageType">type</param>
        /// <param name="messageData">data</param>
        /// <returns>answer</returns>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // Only communication results are handled; anything else is answered with "1".
            if (!(messageData is CommServiceResult))
                return "1";

            CommServiceResult csr = (CommServiceResult)messageData;

            if (csr.JobType == CommJob.JobTypes.dynamicValues.ToString())
            {
                // The field is editable only offline, and incoming values must not overwrite it.
                // This is the only path that returns "0".
                if (this.sgTextActualHeight.Readonly == false) return "0";

                if (csr.Success == 1)
                {
                    XmlElement dynVal = ((CsrDynValues)csr.SpecificData).GetDynValues();
                    string xp = "";
                    P3BarFunctions func = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                    // Distance mode reads the second dynamic value and height mode the first. The
                    // XPath selects the child DynVal whose name attribute matches.
                    if (func.IsDistanceUnit(arg)) xp = "DynVal[@name=\"PhysicalPressureAndHeightValues_Value2\"]";
                    else xp = "DynVal[@name=\"PhysicalPressureAndHeightValues_Value1\"]";

                    XmlElement e = (XmlElement)dynVal.SelectSingleNode(xp);

                    if (e != null )
                    {
                        // The value is reformatted with lengthFmt, and the unit is taken from the
                        // response rather than from lengthUnit.
                        float fMeasureValue = DtmMethodsBase.FloatParse(e.GetAttribute("valueStrFm"));
                        int iPrecision = func.FormatInfoDeviceUnit(arg);
                        
                        this.sgTextActualHeight.CurrentValue = fMeasureValue.ToString(lengthFmt);    
                        this.sgTextActualHeight.CurrentUnit = e.GetAttribute("unitStr");
                    }
                    else
                    {
                        // "---" marks a value that is missing from the response; the same text is
                        // shown when the job failed.
                        this.sgTextActualHeight.CurrentValue = "---";
                    }
                }
                else
                {
                    this.sgTextActualHeight.CurrentValue = "---";
                }
            }

            // Completion of the job sent by StartDownload hides the progress display that
            // StartDownload showed.
            if (csr.JobType == CommJob.JobTypes.linearizationAssiDownload.ToString())
            {
                this.hideCommunication();
            }

            return "1";
        }
        /// <summary>
        /// starts the download to the device
        /// </summary>
        private void StartDownload()
        {
            // Gathers the adjustment, scaling, vessel and table variables, sets them from ltm and
            // sends them as the LinearizationAssiDownload action. The reply arrives in
            // CallbackMessage.
            P3BarFunctions func = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);           
            
            InstanceVariables ivSource = new InstanceVariables(true);
            ivSource.Variables.Add(arg.Variables.GetVariable(func.GetParNameMaxPhysicalValue(arg)).Clone());
            ivSource.Variables.Add(arg.Variables.GetVariable(func.GetParNameMinPhysicalValue(arg)).Clone());
            ivSource.Variables.Add(arg.Variables.GetVariable(func.GetParNameMaxScale(arg)).Clone());
            ivSource.Variables.Add(arg.Variables.GetVariable(func.GetParNameMinScale(arg)).Clone());
            ivSource.Variables.Add(arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).Clone());  // Nur für Weight von Volumen weg
            ivSource.Variables.Add(arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).Clone()); // Nur für Weight von Volumen weg

            ivSource.Variables.Add(arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").Clone());
            ivSource.Variables.Add(arg.Variables.GetVariable("LinarizationCurve_VesselHeight").Clone());

            InstanceVariableArray linTabXiv = arg.Variables.GetVariable("LinTabX") as InstanceVariableArray;
            InstanceVariableArray linTabYiv = arg.Variables.GetVariable("LinTabY") as InstanceVariableArray;

            // Hinterlegen der zu sendenden Werte
            for (int i=0; i < linTabXiv.Variables.Count; i++)
            {
                // The arrays in arg.Variables are written directly. Entry 0 is forced to 0,
                // entries 1 to Count-2 take the percent points, and every entry from Count-1 up is
                // 100. For example, with 4 points and 33 entries the result is 0, P1, P2, then 100
                // for indices 3 to 32. With one point every entry is 100.
                InstanceVariable vx = linTabXiv.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(linTabXiv.ID, i));
                if (i < this.ltm.PercentTable.Pts.Count - 1)
                    vx.ValueDbl = (i == 0 ? 0 : ltm.PercentTable.Pts[i].X); // 0.0
                else
                    vx.ValueDbl = 100.0;   // 100.0
                vx.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                InstanceVariable vy = linTabYiv.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(linTabYiv.ID, i));
                if (i < this.ltm.PercentTable.Pts.Count - 1)
                    vy.ValueDbl = (i == 0 ? 0 : ltm.PercentTable.Pts[i].Y); // 0.0
                else
                    vy.ValueDbl = 100.0;   // 100.0
                vy.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            // The arrays are added only after they are filled, so the added variables carry the
            // new points.
            ivSource.Variables.Add(linTabXiv.Clone());
            ivSource.Variables.Add(linTabYiv.Clone());
            
            // Sets the added scalar variables to ltm's current values. The unit and format
            // integers are stored through ValueDbl.
            ivSource.GetVariable(func.GetParNameMaxPhysicalValue(arg)).ValueDbl = this.ltm.AdjHeight100;
            ivSource.GetVariable(func.GetParNameMinPhysicalValue(arg)).ValueDbl = this.ltm.AdjHeight0;
            ivSource.GetVariable(func.GetParNameMaxScale(arg)).ValueDbl = this.ltm.Scale100;
            ivSource.GetVariable(func.GetParNameMinScale(arg)).ValueDbl = this.ltm.Scale0;
            ivSource.GetVariable(func.GetParNameScalingUnit(arg)).ValueDbl = this.ltm.ScalingUnit;
            ivSource.GetVariable(func.GetParNameScalingFormat(arg)).ValueDbl = this.ltm.ScalingFormat;
            ivSource.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl = this.ltm.SocketH;
            ivSource.GetVariable("LinarizationCurve_VesselHeight").ValueDbl = this.ltm.VesselH;

            LinearizationAssiDownloadData dlData = new LinearizationAssiDownloadData();
            dlData.Variables = ivSource; 
            string errMsg = "";


            // The action is sent serialized; its completion is handled in CallbackMessage.
            base.onAction("LinearizationAssiDownload", dlData.Serialize(), ref errMsg);

            // The progress display stays until CallbackMessage sees the linearizationAssiDownload
            // job.
            this.showCommunication(this.arg.Dictionary.Text("dev2_sId_120206_104351"));
        }

        #endregion

        #region privat methods

        private void ShowTable()
        {
            // Rebuilds every grid row from ltm. bNoRefresh is set so the added rows do not reach
            // dtDataTable_RowChanged. It is cleared again only if it was false before, so a call
            // from inside a suppressed section leaves it set.
            bool oldState = bNoRefresh;
            bNoRefresh = true;
            int count = ltm.PercentTable.Pts.Count;
            // In mode 2, a two-point table whose second scaled point has volume 0.0 is shown as
            // one row.
            if (count == 2 && LinearizationMode == 2)
            {
                if (ltm.ScaledTable.Pts[1].Y == 0.0)
                {
                    count = 1;
                }
            }
            DataTable dt = this.dataGrid1.DataTableSource;
            dt.Clear();

            for (int i = 0; i < count; ++i)
            {
                DataRow row = dt.NewRow();
                // A row at index i shows the scaled point minus SocketH and its volume. The
                // computed columns come from the percent point at the same index, and Id stores i.
                row[colVsX] = ltm.ScaledTable.Pts[i].X - ltm.SocketH;
                row[colVsY] = ltm.ScaledTable.Pts[i].Y;
                float x = ltm.PercentTable.Pts[i].X;
                row[colFh] = ltm.GetDisplayedHeight(x);
                row[colAbglPc] = ltm.GetDisplayedPercent(x);
                row[colLinPc] = ltm.GetDisplayedLinPercent(x);
                row[colScaled] = ltm.GetDisplayedScaled(x);
                row["Id"] = i;

                dt.Rows.Add(row);
            }
            
            // Only X and Y stay visible; the computed columns and Id are hidden with width 0.
            this.m_dgts.GridColumnStyles["Id"].Width = 0;
            this.m_dgts.GridColumnStyles[colDist ].Width = 0;
            this.m_dgts.GridColumnStyles[colFh].Width = 0;
            this.m_dgts.GridColumnStyles[colAbglPc ].Width = 0;
            this.m_dgts.GridColumnStyles[colLinPc ].Width = 0;
            this.m_dgts.GridColumnStyles[colScaled ].Width = 0;

            this.dataGrid1.ResizeColumns();

            // The curve is redrawn from the same data.
            this.ShowPicture();
            if (!oldState)
            {
                bNoRefresh = false;
            }
            
        }

        private void dtDataTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("dtDataTable_RowChanged " + bNoRefresh.ToString());
            // Handles only user edits. Rows written by ShowTable or by this handler itself are
            // skipped through bNoRefresh.
            if (!bNoRefresh)
            {
                float x;
                float y;
                DataRow row = e.Row;
                DataTable dt = sender as DataTable;
                // SocketH is added back to match ScaledTable; for example, a shown 1.20 with
                // SocketH 0.30 becomes 1.50.
                x = DtmMethodsBase.FloatParse(row[colVsX].ToString()) + ltm.SocketH;
                y = DtmMethodsBase.FloatParse(row[colVsY].ToString());
                int id = 0;
                bool bChanged = false;
                // A row added in the grid has no Id yet, because only ShowTable and this handler
                // set Id.
                if (row["Id"] == DBNull.Value)
                {
                    // At 33 points the new row is refused with a message. ShowTable then rebuilds
                    // the grid from ltm, which drops the row.
                    if (!(ltm.ScaledTable.Pts.Count < 33)) // new
                    {
                        this.arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev1_sId_5", "33"));
                        ShowTable();
                        return;
                    }
                    bool bTmp = ltm.AddScaledTablePoint(x,
                        y);
                    // If the new point ends up last in ScaledTable, ChangeAdjHeight moves the
                    // adjustment height to it.
                    if (ltm.ScaledTable.Pts[ltm.ScaledTable.Pts.Count - 1].X == x)
                    {
                        ltm.ChangeAdjHeight(0, x);
                    }
                    bChanged |= bTmp;
                }
                else
                {
                    id = (int)row["Id"];
                    // For existing rows Id indexes ScaledTable. Volume and height are compared
                    // separately, so only what changed is passed to ltm.
                    if (ltm.ScaledTable.Pts[id].Y != y)
                    {
                        ltm.ChangeScaledTablePointVolume(y, id);
                        bChanged = true;
                    }
                    if (ltm.ScaledTable.Pts[id].X != x)
                    {
                        // A moved point that ends up last in ScaledTable also moves the adjustment
                        // height, as for new points.
                        ltm.ChangeScaledTablePointHeight(x, id);
                        if (ltm.ScaledTable.Pts[ltm.ScaledTable.Pts.Count - 1].X == x)
                        {
                            ltm.ChangeAdjHeight(0, x);
                        }
                        bChanged = true;
                    }
                }

                // recalculate the table
                if (bChanged)
                {
                    // Writing the computed cells raises RowChanged again, and bNoRefresh blocks
                    // that recursion during the update.
                    bool bNoRefreshold = this.bNoRefresh;
                    bNoRefresh = true;
                    
                    id = 0;
                    // The point is found again by X. Its ScaledTable index is used on
                    // PercentTable, so this relies on both lists sharing indexes.
                    LinTable.Matching exact = ltm.ScaledTable.FindXPt(x, out id);
                    if (exact == LinTable.Matching.exactMatch)
                    {
                        float xf = ltm.PercentTable.Pts[id].X;
                        row[colFh] = ltm.GetDisplayedHeight(xf);
                        row[colAbglPc] = ltm.GetDisplayedPercent(xf);
                        row[colLinPc] = ltm.GetDisplayedLinPercent(xf);
                        row[colScaled] = ltm.GetDisplayedScaled(xf);
                        ltm.ScaledTable.FindXPt(x, out id);
                        row["Id"] = id;
                    }

                    // Every row is matched again by X, because inserting a point shifts the
                    // indexes after it. A point at index 2 moves to 3 and its row's Id is
                    // rewritten. Rows without an exact match keep their old cells.
                    foreach (DataRow rowi in dt.Rows)
                    {
                        id = 0;
                        x = DtmMethodsBase.FloatParse(rowi[colVsX].ToString()) + ltm.SocketH;
                        exact = ltm.ScaledTable.FindXPt(x, out id);
                        if (exact == LinTable.Matching.exactMatch)
                        {
                            float xf = ltm.PercentTable.Pts[id].X;
                            rowi[colFh] = ltm.GetDisplayedHeight(xf);
                            rowi[colAbglPc] = ltm.GetDisplayedPercent(xf);
                            rowi[colLinPc] = ltm.GetDisplayedLinPercent(xf);
                            rowi[colScaled] = ltm.GetDisplayedScaled(xf);
                            ltm.ScaledTable.FindXPt(x, out id);
                            rowi["Id"] = id;
                        }

                    }
                    if (!bNoRefreshold)
                    {
                        bNoRefresh = false;
                    }
                }

                // The curve is redrawn after any user edit, even one that changed nothing in ltm.
                ShowPicture();
            
            }
        }

        private void dtDataTable_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            // Removes the point whose X matches the deleted row. If no point matches exactly, ltm
            // stays unchanged.
            int id = 0;
            float x = DtmMethodsBase.FloatParse(e.Row[colVsX].ToString()) + ltm.SocketH;
            LinTable.Matching exact = ltm.ScaledTable.FindXPt(x, out id);
            if (exact == LinTable.Matching.exactMatch)
            {
                ltm.DeleteTablePoint(id);
                // If the 100 % adjustment now lies above the vessel height and more than one point
                // remains, the adjustment height moves to the last remaining point's X.
                if (ltm.VesselH - ltm.Adj100FromVesselBottom < 0 && ltm.ScaledTable.Pts.Count > 1)
                {
                    ltm.ChangeAdjHeight(0, ltm.ScaledTable.Pts[ltm.ScaledTable.Pts.Count - 1].X);
                }
                // The rows after the deleted point move up one place in the table.
                bool bNoRefreshold = this.bNoRefresh;
                // Keeps RowChanged from treating the Id renumbering as user edits. The previous
                // flag value is restored afterwards.
                this.bNoRefresh = true;
                foreach (DataRow row in (sender as DataTable).Rows)
                    if (row != e.Row && row.RowState != DataRowState.Deleted && row["Id"] != DBNull.Value && (int)row["Id"] > id)
                        row["Id"] = (int)row["Id"] - 1;
                this.bNoRefresh = bNoRefreshold;
            }

            // The curve is redrawn whether or not a point was removed.
            ShowPicture();
        }

        
        private void ShowPicture()
        {
            // Draws the percent table with LintabGraphFlex80 at the picture box's current size.
            double[] arrX = new double[ltm.PercentTable.Pts.Count];
            double[] arrY = new double[ltm.PercentTable.Pts.Count];

            for (int i = 0; i < ltm.PercentTable.Pts.Count; ++i)
            {
                arrX[i] = ltm.PercentTable.Pts[i].X;
                arrY[i] = ltm.PercentTable.Pts[i].Y;
            }

            try
            {
                // The adjustment heights are drawn as percent of the vessel height; for example,
                // 3.0 from the bottom of a 4.0 vessel gives 75.
                float Adj0y = (ltm.Adj0FromVesselBottom / ltm.VesselH) * 100f;
                float Adj100y = (ltm.Adj100FromVesselBottom / ltm.VesselH) * 100f;
                string h = "H %";
                string v = "V %";
                if (arg.Dictionary != null)
                {
                    // Axis labels use the first letter of dictionary texts: v comes from text 78
                    // and h from text 2610, which is also the volume caption.
                    v = this.arg.Dictionary.Text("78").Substring(0, 1) + " %";
                    h = this.arg.Dictionary.Text("2610").Substring(0, 1) + " %";
                }
                pictureBoxLtb.Image = LintabGraphFlex80.GetBitmap(arrX, arrY, pictureBoxLtb.Width, pictureBoxLtb.Height, Color.White, false, Adj0y, Adj100y, v, h);
            }
            catch (Exception)
            {
                // Any exception in the label lookup or the drawing leaves the picture empty
                // instead of failing the page.
                pictureBoxLtb.Image = null;
            }
            
        }        
        #endregion

        private void buttonImport_Click(object sender, EventArgs e)
        {            
            // The shown value excludes SocketH, so it is added back, as for grid edits. The manual
            // field replaces it when manual entry is selected.
            float inputDistFromSensor = DtmMethodsBase.FloatParse(this.sgTextActualHeight.CurrentValue) + ltm.SocketH;
            if (radioButtonManualValue.Checked)
            {
                inputDistFromSensor = DtmMethodsBase.FloatParse(this.sgTextBoxManualHeight.CurrentValue) + ltm.SocketH;
            }
            float inputVolume = DtmMethodsBase.FloatParse(this.sgTextBoxNewVolume.CurrentValue);
            // Decided before the table changes. The new point becomes the 100 % adjustment if it
            // lies above the current one or if Scale100 is 0. For example, an adjustment at 2.0
            // and an input of 2.5 give true.
            bool bAdj100 = inputDistFromSensor > ltm.Adj100FromVesselBottom || ltm.Scale100 == 0f;

            int id = 0;
            // For an existing X only the volume is replaced, and the adjustment is left as it is.
            if (ltm.ScaledTable.FindXPt(inputDistFromSensor, out id) == LinTable.Matching.exactMatch)
            {
                ltm.ChangeScaledTablePointVolume(inputVolume, id);
            }
            else
            {
                // At 33 points nothing is added, and no download starts.
                if (!(ltm.ScaledTable.Pts.Count < 33)) // new
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev1_sId_5", "33"));
                    return;
                }
                if (ltm.AddScaledTablePoint(inputDistFromSensor, inputVolume))
                {
                    if (bAdj100)
                    {
                        ltm.ChangeAdjHeight(0, inputDistFromSensor);
                    }
                }
            }
            // When online the change is sent to the device right away. Offline it stays in ltm
            // until ValidatePage saves it.
            this.ShowTable();

            if (this.arg.Context.CommunicationPossible)
            {
                StartDownload();
            }

            this.navigator.BlockStepForward = false;
            // Reports the change to the base page after the forward step is allowed.
            onDataChanged();
        }

        private void LinearizationAssistentTankTablePage2_Resize(object sender, EventArgs e)
        {
            // Stretches the grid down to 12 pixels above the bottom of the edit panel.
            this.dataGrid1.Height = panelEdit.Height - dataGrid1.Top - 12;
        }

        private void menuItemDeleteList_Click_1(object sender, EventArgs e)
        {
            // Only on Yes is the table recreated for the current vessel height. The scaled table
            // is recalculated before ShowTable reads it, and no download starts here.
            if (this.arg.Context.SpecificFunctionContext.FdtMessageBox(arg.Dictionary.Text("dev3_sId_121128_120222") /* Möchten Sie die Tabelle löschen? */, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                ltm.CreateNewTable(ltm.VesselH);
                ltm.CalculateToScaledTank();
                this.ShowTable();
            }
        }

        private void dataGrid1_Click(object sender, EventArgs e)
        {
            int asynchrCurrentRow = dataGrid1.CurrentRowIndex;
            int selectedRowNo = this.dataGrid1.CurrentCell.RowNumber;

            if (asynchrCurrentRow != selectedRowNo)
            {
                this.dataGrid1.CurrentRowIndex = selectedRowNo;
            }
        }

        private void menuItemDeleteLine_Click(object sender, EventArgs e)
        {
            // Only the grid row is removed here. ltm is updated in dtDataTable_RowDeleting, which
            // the DataTable raises when a row is deleted.
            this.dataGrid1.DeleteCurrentLine();
        }

        private void dataGrid1_ShowContextMenu(object sender, System.Drawing.Point pCurrentPosition)
        {
            // Opens the menu at the position the grid reports.
            this.contextMenu1.Show(dataGrid1, pCurrentPosition);
        }

        private void radioButtonActualValue_CheckedChanged(object sender, EventArgs e)
        {
            // Shows the measured field and hides the manual one.
            this.sgTextBoxManualHeight.Visible = false;
            this.sgTextActualHeight.Visible = true;

        }

        private void radioButtonManualValue_CheckedChanged(object sender, EventArgs e)
        {
            // Shows the manual field and hides the measured one.
            this.sgTextBoxManualHeight.Visible = true;
            this.sgTextActualHeight.Visible = false;
        }

        private void sgTextBoxNewVolume_ValueChanged(object sender, EventArgs e)
        {
            // The import needs a volume and, in manual mode, a typed height; in measured mode the
            // height comes from sgTextActualHeight. For example, a volume of 12 with manual mode
            // and an empty height keeps the button disabled.
            if (this.sgTextBoxNewVolume.CurrentValue == "" ||
                (this.sgTextBoxManualHeight.CurrentValue == "" && this.radioButtonManualValue.Checked == true))
            {
                this.buttonImport.Enabled = false;
            }
            else
            {
                this.buttonImport.Enabled = true;
            }
        }

        private void sgTextBoxManualHeight_ValueChanged(object sender, EventArgs e)
        {
            // Applies the same rule as sgTextBoxNewVolume_ValueChanged when the manual height
            // changes.
            if (this.sgTextBoxNewVolume.CurrentValue == "" ||
                (this.sgTextBoxManualHeight.CurrentValue == "" && this.radioButtonManualValue.Checked == true))
            {
                this.buttonImport.Enabled = false;
            }
            else
            {
                this.buttonImport.Enabled = true;
            }
        }
    }
}
