/*
 * Configures when a device records trend values, or when it stores echo curves if the page's
 * navigator is an EchoCurveStorageNavigator. initPage picks the device parameter names for the
 * active mode, fills the trigger and sample-time lists, loads the stored record mode, thresholds
 * and event flags into the controls, and ends by calling setEnabled, which sets visibility and
 * enabled state from the check boxes. The event handlers keep the controls consistent while the
 * user edits. sgTrigger_ValueChanged writes the chosen triggered value back at once, so units and
 * number formatting follow the new selection. ValidatePage writes the controls back into the same
 * variables, encodes the record mode, and shows a message box when no kind of recording is chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Trigger values of the echo curve storage (TrendTriggeredValueListForEchoStorage: 0 the measured value, 2 the event trigger).
    /// </summary>
    public enum EchoTriggeredValue { DTMvalue_1 = 0, Temperature = 2 }

    /// <summary>
    /// DTM P3 : Trending  > Page 2
    /// </summary>
    public class DeviceTrendP3Page2 : AssistentPageBase
    {
        #region member variable

        /// <summary>
        /// true wenn für Echo-Curve Storage
        /// </summary>
        private bool echoStorage;

        /// <summary>
        /// ECHO-CURVE STORAGE: Failure
        /// </summary>
        private CheckBox checkFailure;

        /// <summary>
        /// ECHO-CURVE STORAGE: Maintenance request
        /// </summary>
        private CheckBox checkMaintenance;

        /// <summary>
        /// ECHO-CURVE STORAGE: EventTrigger
        /// </summary>
        private string _eventTrigger = "";

        #endregion

        #region member classes

        /// <summary>
        /// ECHO-CURVE STORAGE: check rising value difference
        /// </summary>
        private CheckBox checkDifference;

        /// <summary>
        /// ECHO-CURVE STORAGE: check raster
        /// </summary>
        private CheckBox checkRaster;

        /// <summary>
        /// ECHO-CURVE STORAGE: trigger difference
        /// </summary>
        private sgTextBox sgDifference;

        /// <summary>
        /// ECHO-CURVE STORAGE: combo raster
        /// </summary>
        private sgDropdownList sgRaster;

        /// <summary>
        /// ECHO-CURVE STORAGE: trigger
        /// </summary>
        private sgDropdownList sgTrigger;
        /// <summary>
        /// Shows the trigger unit next to the stop threshold; updateUnits rewrites it whenever the
        /// triggered value changes.
        /// </summary>
        private Label unitStop;
        private Label unitStart;
        private TextBox textStop;
        private TextBox textStart;
        /// <summary>
        /// Holds the stop comparison as a ConditionCode, filled in initPage with "&gt;" (Higher)
        /// and "&lt;" (Lower).
        /// </summary>
        private ComboBoxEx comboStop;
        private ComboBoxEx comboStart;
        /// <summary>
        /// Mirrors the stop-memory-full variable: checked means the variable is 1.
        /// </summary>
        private CheckBox checkStopFull;
        private CheckBox checkStop;
        private CheckBox checkStart;
        /// <summary>
        /// Main switch for triggered recording: setEnabled shows or hides the difference and
        /// start/stop controls and enables sgTrigger from its state.
        /// </summary>
        private CheckBox checkTrigger;
        private Label labelInfo;
        /// <summary>
        /// Holds the difference and start/stop threshold controls; in echo-storage mode it is
        /// hidden while Temperature is selected.
        /// </summary>
        private Panel panelMvTrigger;
        /// <summary>
        /// Holds the failure and maintenance check boxes; initPage moves it onto panelMvTrigger's
        /// location, so only one of the two panels shows at that spot.
        /// </summary>
        private Panel panelEvTrigger;

        #endregion

        #region member variable

        /// <summary>
        /// variable name of sample time
        /// </summary>
        private string _sampleTime = "Trend_SampleTime_ms";

        /// <summary>
        /// variable name of value difference
        /// </summary>
        private string _valueDifference = "Trend_ValueDifference";

        /// <summary>
        /// variable name of record mode 
        /// </summary>
        private string _recordMode = "Trend_RecordMode";

        /// <summary>
        /// variable name of trend value 
        /// </summary>
        private string _triggeredValue = "Trend_TriggeredValue";

        /// <summary>
        /// variable name start trigger value 
        /// </summary>
        private string _startTriggerValue = "Trend_StartTriggerValue";

        /// <summary>
        /// variable name stop trigger value 
        /// </summary>
        private string _stopTriggerValue = "Trend_StopTriggerValue";

        /// <summary>
        /// variable name start trigger condition 
        /// </summary>
        private string _startTriggerCondition = "Trend_StartTriggerCondition";

        /// <summary>
        /// variable name stop trigger condition 
        /// </summary>
        private string _stopTriggerCondition = "Trend_StopTriggerCondition";

        /// <summary>
        /// variable name stop memory full 
        /// </summary>
        private string _stopMemoryFull = "Trend_StopMemoryFull";

        /// <summary>
        /// variable name stop triggered 
        /// </summary>
        private string _stopTrigger = "Trend_StopTrigger";

        /// <summary>
        /// variable name start triggered 
        /// </summary>
        private string _startTrigger = "Trend_StartTrigger";

        /// <summary>
        /// variable name trend unit
        /// </summary>
        private string _triggerUnit = "TrendTriggerUnit";

        /// <summary>
        /// left margin
        /// </summary>
        internal static int marginLeft = 30;

        #endregion

        #region constructor / destructor

        /// <summary>
        /// initialise
        /// </summary>
        public DeviceTrendP3Page2()
        {
            // Layout has to exist before the minimum size is adjusted and before initPage fills
            // the controls.
            InitializeComponent();
            // Raises the base page's minimum height to 450, above the designer height of 414.
            minimumSize.Height = 450;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes owned components only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base class releases the inherited panels and the window handle.
            base.Dispose(disposing);
        }

        #endregion

        #region component designer variables

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Shows the start/stop picture that initPage loads from the DTM picture path.
        /// </summary>
        private PictureBox pictureArea;

        #endregion

        #region component designer

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkDifference = new System.Windows.Forms.CheckBox();
            this.checkRaster = new System.Windows.Forms.CheckBox();
            this.sgDifference = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgRaster = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgTrigger = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.unitStop = new System.Windows.Forms.Label();
            this.unitStart = new System.Windows.Forms.Label();
            this.textStop = new System.Windows.Forms.TextBox();
            this.textStart = new System.Windows.Forms.TextBox();
            this.comboStop = new ZALVAREN.EddDtmSuite.Runtime.GUI.ComboBoxEx();
            this.comboStart = new ZALVAREN.EddDtmSuite.Runtime.GUI.ComboBoxEx();
            this.checkStopFull = new System.Windows.Forms.CheckBox();
            this.checkStop = new System.Windows.Forms.CheckBox();
            this.checkStart = new System.Windows.Forms.CheckBox();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.checkTrigger = new System.Windows.Forms.CheckBox();
            this.labelInfo = new System.Windows.Forms.Label();
            this.panelMvTrigger = new System.Windows.Forms.Panel();
            this.panelEvTrigger = new System.Windows.Forms.Panel();
            this.checkMaintenance = new System.Windows.Forms.CheckBox();
            this.checkFailure = new System.Windows.Forms.CheckBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.panelMvTrigger.SuspendLayout();
            this.panelEvTrigger.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.labelInfo);
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.labelInfo, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.panelEvTrigger);
            this.panelEdit.Controls.Add(this.panelMvTrigger);
            this.panelEdit.Controls.Add(this.checkTrigger);
            this.panelEdit.Controls.Add(this.checkStopFull);
            this.panelEdit.Controls.Add(this.sgTrigger);
            this.panelEdit.Controls.Add(this.checkRaster);
            this.panelEdit.Controls.Add(this.sgRaster);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 182);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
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
            // 
            // checkDifference
            // 
            this.checkDifference.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkDifference.Location = new System.Drawing.Point(6, 0);
            this.checkDifference.Name = "checkDifference";
            this.checkDifference.Size = new System.Drawing.Size(234, 24);
            this.checkDifference.TabIndex = 6;
            this.checkDifference.Text = "Bei Messwertdifferenz";
            this.checkDifference.CheckedChanged += new System.EventHandler(this.checkDifference_CheckedChanged);
            // 
            // checkRaster
            // 
            this.checkRaster.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkRaster.Location = new System.Drawing.Point(24, 12);
            this.checkRaster.Name = "checkRaster";
            this.checkRaster.Size = new System.Drawing.Size(252, 24);
            this.checkRaster.TabIndex = 5;
            this.checkRaster.Text = "Im Zeitraster";
            this.checkRaster.CheckedChanged += new System.EventHandler(this.checkRaster_CheckedChanged);
            // 
            // sgDifference
            // 
            this.sgDifference.CurrentUnit = "";
            this.sgDifference.CurrentValue = null;
            this.sgDifference.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgDifference.Enabled = false;
            this.sgDifference.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FloatAsFloat;
            this.sgDifference.FormatInfo = 0;
            this.sgDifference.HelpLink = null;
            this.sgDifference.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgDifference.Label = "";
            this.sgDifference.Location = new System.Drawing.Point(90, 0);
            this.sgDifference.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDifference.MeasValueStatusSymbolInfo = "";
            this.sgDifference.Name = "sgDifference";
            this.sgDifference.Readonly = false;
            this.sgDifference.Size = new System.Drawing.Size(336, 24);
            this.sgDifference.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgDifference.TabIndex = 10;
            this.sgDifference.ToolTip = null;
            this.sgDifference.ToolTipStatus = null;
            this.sgDifference.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgRaster
            // 
            this.sgRaster.CurrentValue = null;
            this.sgRaster.CurrentValueId = -1;
            this.sgRaster.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgRaster.Enabled = false;
            this.sgRaster.HelpLink = null;
            this.sgRaster.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgRaster.Label = "";
            this.sgRaster.Location = new System.Drawing.Point(168, 12);
            this.sgRaster.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgRaster.MeasValueStatusSymbolInfo = "";
            this.sgRaster.Name = "sgRaster";
            this.sgRaster.Size = new System.Drawing.Size(276, 24);
            this.sgRaster.Sorted = false;
            this.sgRaster.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgRaster.TabIndex = 11;
            this.sgRaster.ToolTip = null;
            this.sgRaster.ToolTipStatus = null;
            // 
            // sgTrigger
            // 
            this.sgTrigger.CurrentValue = null;
            this.sgTrigger.CurrentValueId = -1;
            this.sgTrigger.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgTrigger.HelpLink = null;
            this.sgTrigger.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgTrigger.Label = "";
            this.sgTrigger.Location = new System.Drawing.Point(72, 42);
            this.sgTrigger.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTrigger.MeasValueStatusSymbolInfo = "";
            this.sgTrigger.Name = "sgTrigger";
            this.sgTrigger.Size = new System.Drawing.Size(468, 24);
            this.sgTrigger.Sorted = false;
            this.sgTrigger.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTrigger.TabIndex = 14;
            this.sgTrigger.ToolTip = null;
            this.sgTrigger.ToolTipStatus = null;
            this.sgTrigger.ValueChanged += new System.EventHandler(this.sgTrigger_ValueChanged);
            // 
            // unitStop
            // 
            this.unitStop.Location = new System.Drawing.Point(390, 60);
            this.unitStop.Name = "unitStop";
            this.unitStop.Size = new System.Drawing.Size(48, 18);
            this.unitStop.TabIndex = 26;
            this.unitStop.Text = "m";
            this.unitStop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // unitStart
            // 
            this.unitStart.Location = new System.Drawing.Point(390, 30);
            this.unitStart.Name = "unitStart";
            this.unitStart.Size = new System.Drawing.Size(48, 18);
            this.unitStart.TabIndex = 25;
            this.unitStart.Text = "m";
            this.unitStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textStop
            // 
            this.textStop.Location = new System.Drawing.Point(306, 60);
            this.textStop.Name = "textStop";
            this.textStop.Size = new System.Drawing.Size(78, 20);
            this.textStop.TabIndex = 24;
            this.textStop.Text = "textBox1";
            // 
            // textStart
            // 
            this.textStart.Location = new System.Drawing.Point(306, 30);
            this.textStart.Name = "textStart";
            this.textStart.Size = new System.Drawing.Size(78, 20);
            this.textStart.TabIndex = 23;
            this.textStart.Text = "textBox1";
            // 
            // comboStop
            // 
            this.comboStop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStop.Location = new System.Drawing.Point(258, 60);
            this.comboStop.Name = "comboStop";
            this.comboStop.Size = new System.Drawing.Size(42, 21);
            this.comboStop.TabIndex = 22;
            // 
            // comboStart
            // 
            this.comboStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStart.Location = new System.Drawing.Point(258, 30);
            this.comboStart.Name = "comboStart";
            this.comboStart.Size = new System.Drawing.Size(42, 21);
            this.comboStart.TabIndex = 21;
            // 
            // checkStopFull
            // 
            this.checkStopFull.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkStopFull.Location = new System.Drawing.Point(24, 162);
            this.checkStopFull.Name = "checkStopFull";
            this.checkStopFull.Size = new System.Drawing.Size(522, 18);
            this.checkStopFull.TabIndex = 20;
            this.checkStopFull.Text = "Aufzeichnung stoppen wenn Speicher voll";
            // 
            // checkStop
            // 
            this.checkStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkStop.Location = new System.Drawing.Point(6, 60);
            this.checkStop.Name = "checkStop";
            this.checkStop.Size = new System.Drawing.Size(234, 24);
            this.checkStop.TabIndex = 19;
            this.checkStop.Text = "Stop";
            this.checkStop.CheckedChanged += new System.EventHandler(this.checkStop_CheckedChanged);
            // 
            // checkStart
            // 
            this.checkStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkStart.Location = new System.Drawing.Point(6, 30);
            this.checkStart.Name = "checkStart";
            this.checkStart.Size = new System.Drawing.Size(234, 24);
            this.checkStart.TabIndex = 18;
            this.checkStart.Text = "Start";
            this.checkStart.CheckedChanged += new System.EventHandler(this.checkStart_CheckedChanged);
            // 
            // pictureArea
            // 
            this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureArea.Location = new System.Drawing.Point(12, 30);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(576, 168);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 0;
            this.pictureArea.TabStop = false;
            // 
            // checkTrigger
            // 
            this.checkTrigger.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkTrigger.Location = new System.Drawing.Point(24, 42);
            this.checkTrigger.Name = "checkTrigger";
            this.checkTrigger.Size = new System.Drawing.Size(252, 24);
            this.checkTrigger.TabIndex = 27;
            this.checkTrigger.Text = "Aufzeichnung basierend auf";
            this.checkTrigger.CheckedChanged += new System.EventHandler(this.checkTrigger_CheckedChanged);
            // 
            // labelInfo
            // 
            this.labelInfo.Location = new System.Drawing.Point(18, 6);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(540, 18);
            this.labelInfo.TabIndex = 1;
            this.labelInfo.Text = "label1ggg";
            // 
            // panelMvTrigger
            // 
            this.panelMvTrigger.Controls.Add(this.checkDifference);
            this.panelMvTrigger.Controls.Add(this.sgDifference);
            this.panelMvTrigger.Controls.Add(this.comboStop);
            this.panelMvTrigger.Controls.Add(this.comboStart);
            this.panelMvTrigger.Controls.Add(this.checkStop);
            this.panelMvTrigger.Controls.Add(this.unitStop);
            this.panelMvTrigger.Controls.Add(this.unitStart);
            this.panelMvTrigger.Controls.Add(this.textStop);
            this.panelMvTrigger.Controls.Add(this.checkStart);
            this.panelMvTrigger.Controls.Add(this.textStart);
            this.panelMvTrigger.Location = new System.Drawing.Point(48, 72);
            this.panelMvTrigger.Name = "panelMvTrigger";
            this.panelMvTrigger.Size = new System.Drawing.Size(462, 84);
            this.panelMvTrigger.TabIndex = 28;
            // 
            // panelEvTrigger
            // 
            this.panelEvTrigger.Controls.Add(this.checkMaintenance);
            this.panelEvTrigger.Controls.Add(this.checkFailure);
            this.panelEvTrigger.Location = new System.Drawing.Point(534, 84);
            this.panelEvTrigger.Name = "panelEvTrigger";
            this.panelEvTrigger.Size = new System.Drawing.Size(420, 60);
            this.panelEvTrigger.TabIndex = 29;
            this.panelEvTrigger.Visible = false;
            // 
            // checkMaintenance
            // 
            this.checkMaintenance.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkMaintenance.Location = new System.Drawing.Point(6, 30);
            this.checkMaintenance.Name = "checkMaintenance";
            this.checkMaintenance.Size = new System.Drawing.Size(354, 18);
            this.checkMaintenance.TabIndex = 1;
            this.checkMaintenance.Text = "Wartungsbedarf";
            // 
            // checkFailure
            // 
            this.checkFailure.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkFailure.Location = new System.Drawing.Point(6, 6);
            this.checkFailure.Name = "checkFailure";
            this.checkFailure.Size = new System.Drawing.Size(354, 18);
            this.checkFailure.TabIndex = 0;
            this.checkFailure.Text = "Fehler";
            // 
            // DeviceTrendP3Page2
            // 
            this.Name = "DeviceTrendP3Page2";
            this.Size = new System.Drawing.Size(592, 414);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelMvTrigger.ResumeLayout(false);
            this.panelEvTrigger.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region AssistentPage implementation

        /// <summary>
        /// evaluate user input
        /// </summary>
        /// <returns></returns>
        public override bool ValidatePage()
        {
            // Set to true only when at least one recording kind (time raster, value difference or
            // event) is chosen; the return value tells the caller whether the page may be left.
            bool success = false;
            // Record mode encoding used throughout: 0 time raster only, 1 trigger only, 2 trigger
            // and raster. If nothing is chosen, 0 is also written.
            int recordMode = 0;

            // The cast throws InvalidCastException if the namespace resolves to functions of
            // another type.
            P3Functions functions = (P3Functions) DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            uint recordValue = (uint) (1 << arg.Variables.GetVariable(_triggeredValue).ValueInt);
            int digits = functions.TrendRecordedValuesFormatInfo(arg, recordValue, arg.Variables.GetVariable(_triggerUnit).ValueInt);
            // Stores the selected triggered value before any check, so it is saved even when the
            // method returns false.
            arg.Variables.GetVariable(_triggeredValue).ValueInt = sgTrigger.CurrentValueId;

            if (echoStorage)
            {
                // Recomputes the unit code from the current variables, which now hold the new
                // triggered value.
                arg.Variables.GetVariable(_triggerUnit).ValueInt = functions.TrendTriggerUnitCodeForEchoStorage(arg);

                // A value-difference trigger counts only for measured values; with Temperature the
                // event check boxes take its place.
                if (checkTrigger.Checked && checkDifference.Checked && (sgTrigger.CurrentValueId != (int)EchoTriggeredValue.Temperature))
                {
                    recordMode = 1;
                    success = true;
                }

                // With Temperature selected, at least one of failure or maintenance must be
                // checked for the trigger to count.
                if (checkTrigger.Checked && (sgTrigger.CurrentValueId == (int)EchoTriggeredValue.Temperature))
                {
                    if (checkFailure.Checked || checkMaintenance.Checked)
                    {
                        recordMode = 1;
                        success = true;
                    }
                }

                // Combines the modes: trigger plus raster gives 1 then 2, raster alone gives 0.
                // Example: trigger and difference checked with raster off leaves 1.
                if (checkRaster.Checked)
                {
                    if (recordMode == 1)
                        recordMode = 2;
                    else
                        recordMode = 0;
                    success = true;
                }

                // These four writes happen even when success is false, so the variables hold the
                // user's input whatever the result.
                arg.Variables.GetVariable(_recordMode).ValueInt = recordMode;
                arg.Variables.GetVariable(_sampleTime).ValueInt = sgRaster.CurrentValueId;
                arg.Variables.GetVariable(_valueDifference).ValueStr = sgDifference.CurrentValue;
                arg.Variables.GetVariable(_stopMemoryFull).ValueInt = checkStopFull.Checked ? 1 : 0;

                // recordMode is reused here as an event-trigger code; the record mode variable was
                // already written above and is not affected.
                if (sgTrigger.CurrentValueId == (int)EchoTriggeredValue.Temperature)
                {
                    // -1 stands for no event chosen; in that case the event trigger variable keeps
                    // its previous value.
                    recordMode = -1;

                    if(checkFailure.Checked == true)
                    {
                        recordMode = (int)EchoEventTrigger.Failure;
                    }

                    if(checkMaintenance.Checked)
                    {
                        // Both boxes checked gives the combined code, which initPage reads back as
                        // case 2.
                        if(recordMode == (int)EchoEventTrigger.Failure)
                            recordMode = (int)EchoEventTrigger.Failure_Maintenance;
                        else
                            recordMode = (int)EchoEventTrigger.Maintenance;
                    }

                    if(recordMode != -1)
                        arg.Variables.GetVariable(_eventTrigger).ValueInt = recordMode;

                    arg.Variables.GetVariable(_valueDifference).ValueStr = sgDifference.CurrentValue;
                    // Event triggering uses no start/stop thresholds, so both flags are cleared.
                    arg.Variables.GetVariable(_stopTrigger).ValueInt = 0;
                    arg.Variables.GetVariable(_startTrigger).ValueInt = 0;
                }
                else
                {
                    // Measured-value triggering stores the start/stop check boxes as 0 or 1.
                    arg.Variables.GetVariable(_stopTrigger).ValueInt = checkStop.Checked ? 1 : 0;
                    arg.Variables.GetVariable(_startTrigger).ValueInt = checkStart.Checked ? 1 : 0;

                    // A separate argument with cause OnPostRead is used for ChangeVariable, so the
                    // caller's argument keeps its own cause.
                    DtmMethodArgument tmpArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 0, arg.ParameterList);
                    tmpArg.Cause = DtmMethodArgument.MethodCause.OnPostRead;

                    if (checkStart.Checked)
                    {
                        // ListEx returns the ConditionCode of the selected comparison; the
                        // threshold text goes through ChangeVariable, not a direct assignment.
                        arg.Variables.GetVariable(_startTriggerCondition).ValueInt = comboStart.ListEx();
                        functions.ChangeVariable(_startTriggerValue, textStart.Text, tmpArg, arg.ParameterList);
                    }
                    if (checkStop.Checked)
                    {
                        arg.Variables.GetVariable(_stopTriggerCondition).ValueInt = comboStop.ListEx();
                        functions.ChangeVariable(_stopTriggerValue, textStop.Text, tmpArg, arg.ParameterList);
                    }

                    // Both threshold variables are marked as loaded and unmodified, even when
                    // their check box is off.
                    arg.Variables.GetVariable(_startTriggerValue).Status = InstanceDataStatusTypes.allDataLoaded;
                    arg.Variables.GetVariable(_startTriggerValue).Modified = 0;

                    arg.Variables.GetVariable(_stopTriggerValue).Status = InstanceDataStatusTypes.allDataLoaded;
                    arg.Variables.GetVariable(_stopTriggerValue).Modified = 0;
                }

                // Warnings are shown only on failure, so a valid page returns without any dialog.
                if (!success)
                {
                    if (!checkRaster.Checked)
                    {
                        if (!checkTrigger.Checked)
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editor1_sId_421")); // bitte min eine Art der Aufzeichnung wählen

                        // Trigger is on, but no difference is checked for a measured value.
                        if (checkTrigger.Checked && (sgTrigger.CurrentValueId != (int)EchoTriggeredValue.Temperature) && !checkDifference.Checked)
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editor1_sId_422")); // rising value difference

                        // Trigger is on with Temperature, but neither event box is checked.
                        if (checkTrigger.Checked && (sgTrigger.CurrentValueId == (int)EchoTriggeredValue.Temperature) && !checkFailure.Checked && !checkMaintenance.Checked)
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editor1_sId_423")); // failure or maintenance
                    }
                }

            }
            else
            {
                // Normal trend mode: no Temperature case and no event flags, so only difference
                // and raster decide the record mode.
                arg.Variables.GetVariable(_triggerUnit).ValueInt = functions.TrendTriggerUnitCode(arg);

                // Same encoding as the echo branch: trigger plus difference gives 1.
                if (checkTrigger.Checked && checkDifference.Checked)
                {
                    recordMode = 1;
                    success = true;
                }

                // Raster turns 1 into 2, or sets 0 when no trigger counted.
                if (checkRaster.Checked)
                {
                    if (recordMode == 1)
                        recordMode = 2;
                    else
                        recordMode = 0;
                    success = true;
                }
                // Written whatever success is, as in the echo branch.
                arg.Variables.GetVariable(_recordMode).ValueInt = recordMode;
                arg.Variables.GetVariable(_sampleTime).ValueInt = sgRaster.CurrentValueId;
                arg.Variables.GetVariable(_valueDifference).ValueStr = sgDifference.CurrentValue;
                arg.Variables.GetVariable(_stopMemoryFull).ValueInt = checkStopFull.Checked ? 1 : 0;
                // In trend mode the start/stop flags are always written from the check boxes.
                arg.Variables.GetVariable(_stopTrigger).ValueInt = checkStop.Checked ? 1 : 0;
                arg.Variables.GetVariable(_startTrigger).ValueInt = checkStart.Checked ? 1 : 0;

                // Thresholds are applied through ChangeVariable with an OnPostRead argument, as in
                // the echo branch.
                DtmMethodArgument tmpArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 0, arg.ParameterList);
                tmpArg.Cause = DtmMethodArgument.MethodCause.OnPostRead;

                if (checkStart.Checked)
                {
                    arg.Variables.GetVariable(_startTriggerCondition).ValueInt = comboStart.ListEx();
                    functions.ChangeVariable(_startTriggerValue, textStart.Text, tmpArg, arg.ParameterList);
                }
                if (checkStop.Checked)
                {
                    arg.Variables.GetVariable(_stopTriggerCondition).ValueInt = comboStop.ListEx();
                    functions.ChangeVariable(_stopTriggerValue, textStop.Text, tmpArg, arg.ParameterList);
                }

                // Marks both thresholds as loaded and unmodified, including one whose check box is
                // off.
                arg.Variables.GetVariable(_startTriggerValue).Status = InstanceDataStatusTypes.allDataLoaded;
                arg.Variables.GetVariable(_startTriggerValue).Modified = 0;

                arg.Variables.GetVariable(_stopTriggerValue).Status = InstanceDataStatusTypes.allDataLoaded;
                arg.Variables.GetVariable(_stopTriggerValue).Modified = 0;

                // Builds the user message only when no recording kind counted.
                if (!success)
                {
                    if (!checkRaster.Checked)
                    {
                        if (!checkTrigger.Checked)
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editor1_sId_421")); // bitte min eine Art der Aufzeichnung wählen

                        if (checkTrigger.Checked && !checkDifference.Checked)
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editor1_sId_422")); // rising value difference
                    }
                }

            }
            // False keeps the assistant on this page; the variables have already been updated.
            return success;
        }

        /// <summary>
        /// page initialisation - called once
        /// </summary>
        /// <returns></returns>
        protected override bool initPage()
        {
            // The picture is loaded from the DTM picture path given in the context.
            pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, "PagesV2\\PgXX_TrendStartStop_Grau.png");

            // Parameter names start as trend names and are replaced below in echo-storage mode, so
            // every later lookup uses the names set here.
            P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            _sampleTime = functions.GetParNameTrendSampleTimeMs();
            _valueDifference = functions.GetParNameTrendValueDifference();
            _recordMode = functions.GetParNameTrendRecordMode();
            _triggeredValue = functions.GetParNameTrendTriggeredValue();
            _startTriggerValue = functions.GetParNameTrendStartTriggerValue();
            _stopTriggerValue = functions.GetParNameTrendStopTriggerValue();
            _startTriggerCondition = functions.GetParNameTrendStartTriggerCondition();
            _stopTriggerCondition = functions.GetParNameTrendStopTriggerCondition();
            _stopMemoryFull = functions.GetParNameTrendStopMemoryFull();
            _stopTrigger = functions.GetParNameTrendStopTrigger();
            _startTrigger = functions.GetParNameTrendStartTrigger();
            // The unit variable name is fixed, not taken from functions; echo storage changes it
            // to its own name.
            _triggerUnit = "TrendTriggerUnit";

            // Every later branch in this class depends on this flag, so it must be set before the
            // lists and check boxes are filled.
            echoStorage = navigator is EchoCurveStorageNavigator;

            if (echoStorage)
            {
                labelHeader.Text = arg.Dictionary.Text("editor2_sId_451");
                panelHeader.Visible = true;
                labelInfo.Text = arg.Dictionary.Text("editor2_sId_452"); // Event trigger conditions
                // Echo storage has its own parameter set, including the event trigger, which
                // exists only in this mode.
                _triggeredValue = functions.GetParNameEchoStorageTriggeredValue();
                _sampleTime = functions.GetParNameEchoStorageSampleTimes();
                _valueDifference = functions.GetParNameEchoStorageValueDifference();
                _recordMode = functions.GetParNameEchoStorageRecordMode();
                _startTriggerValue = functions.GetParNameEchoStorageStartTriggerValue();
                _stopTriggerValue = functions.GetParNameEchoStorageStopTriggerValue();
                _startTriggerCondition = functions.GetParNameEchoStorageStartTriggerCondition();
                _stopTriggerCondition = functions.GetParNameEchoStorageStopTriggerCondition();
                _stopMemoryFull = functions.GetParNameEchoStorageStopMemoryFull();
                _stopTrigger = functions.GetParNameEchoStorageStopTrigger();
                _startTrigger = functions.GetParNameEchoStorageStartTrigger();
                _triggerUnit = "EchoStorage_TriggerUnit";
                _eventTrigger = functions.GetParNameEchoStorageEventTrigger();
            }
            else
            {
                // The same header and info texts as in the echo branch; only the parameter names
                // differ between modes.
                labelHeader.Text = arg.Dictionary.Text("editor2_sId_451");
                panelHeader.Visible = true;
                labelInfo.Text = arg.Dictionary.Text("editor2_sId_452"); // Event trigger conditions
            }


            checkRaster.Text = arg.Dictionary.Text("3855");
            checkTrigger.Text = arg.Dictionary.Text("editor2_sId_450"); // record based on
            checkDifference.Text = arg.Dictionary.Text("3856");

            //trigger selection
            SelectionList selectionList;
            if (echoStorage)
                selectionList = functions.TrendTriggeredValueListForEchoStorage(arg);
            else
                selectionList = functions.TrendTriggeredValueList(arg);
            // Each list item adds its numeric value as the id and its label as the text.
            foreach (SelctionListItem item in selectionList.Items)
            {
                sgTrigger.Add(item.NumValue, item.Label);
            }
            // A stored value of -1 means none; then the first list item is chosen and written back
            // at once, so the formatting below gets a valid index.
            sgTrigger.CurrentValueId = arg.Variables.GetVariable(_triggeredValue).ValueInt;
            if (sgTrigger.CurrentValueId == -1)
            {
                sgTrigger.CurrentValueId = selectionList.Items[0].NumValue;
                arg.Variables.GetVariable(_triggeredValue).ValueInt = sgTrigger.CurrentValueId;
            }

            // The trigger unit is derived from the triggered value just stored, so this must
            // follow the trigger selection.
            if (echoStorage)
                arg.Variables.GetVariable(_triggerUnit).ValueInt = functions.TrendTriggerUnitCodeForEchoStorage(arg);
            else
                arg.Variables.GetVariable(_triggerUnit).ValueInt = functions.TrendTriggerUnitCode(arg);

            // sample time
            if (echoStorage)
                selectionList = functions.TrendSampleTimeListForEchoStorage(arg);
            else
                selectionList = functions.TrendSampleTimeList(arg);
            foreach (SelctionListItem item in selectionList.Items)
            {
                sgRaster.Add(item.NumValue, item.Label);
            }

            // This default is only selected in the control; ValidatePage writes it to the variable
            // later.
            sgRaster.CurrentValueId = arg.Variables.GetVariable(_sampleTime).ValueInt;
            if (sgRaster.CurrentValueId == -1)
            {
                // default here is 1 second ( for normal trend ), but for echo storage is 10ms
                if (echoStorage)
                    sgRaster.CurrentValueId = 10;
                else
                    sgRaster.CurrentValueId = 1000;
            }

            // value difference
            UnitList list = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // Converts the stored unit code to its unit text for the difference box and both
            // threshold labels.
            string unit = list.Unit(arg.Variables.GetVariable(_triggerUnit).ValueInt);
            // Builds a bit mask from the triggered value index: index 2 gives 1 << 2 = 4. The mask
            // and unit decide how many digits values are shown with.
            uint recordValue = (uint)(1 << arg.Variables.GetVariable(_triggeredValue).ValueInt);
            int digits = functions.TrendRecordedValuesFormatInfo(arg, recordValue, arg.Variables.GetVariable(_triggerUnit).ValueInt);
            // The stored difference is shown with the same number of digits as the thresholds
            // below.
            string initValue = functions.GetFormatedValue(arg.Variables.GetVariable(_valueDifference).ValueDbl, digits);
            sgDifference.CurrentValue = initValue;
            sgDifference.CurrentUnit = unit;

            // Assigning Checked fires checkTrigger_CheckedChanged, which changes checkDifference;
            // each case below therefore sets checkDifference after checkTrigger, so the stored
            // mode wins.
            checkTrigger.Checked = false;

            switch (arg.Variables.GetVariable(_recordMode).ValueInt)
            {
                // Raster only; the trigger box is still checked if a start or stop flag is set, so
                // stored thresholds stay visible.
                case 0 :
                    checkRaster.Checked = true;

                    if (arg.Variables.GetVariable(_stopTrigger).ValueInt == 1 || arg.Variables.GetVariable(_startTrigger).ValueInt == 1)
                        checkTrigger.Checked = true;
                    else
                        checkTrigger.Checked = false;
                        
                    checkDifference.Checked = false;
                    break;
                // Trigger only with value difference, the meaning of 1 in ValidatePage.
                case 1 :
                    checkRaster.Checked = false;
                    checkTrigger.Checked = true;
                    checkDifference.Checked = true;
                    break;
                // Both raster and trigger. checkTrigger is set last here, so its handler decides
                // checkDifference: true, except with Temperature in echo storage.
                case 2 :
                    checkRaster.Checked = true;
                    checkDifference.Checked = true;
                    checkTrigger.Checked = true;
                    break;
                // Unknown record modes fall back to raster only with the trigger off.
                default:
                    checkRaster.Checked = true;
                    checkTrigger.Checked = false;
                    checkDifference.Checked = false;
                    break;
            }
            

            // Variable names
            string formatedValueName = DocumentationUtil.FormattedVariableValue(_triggeredValue,arg);
            // The start/stop labels include the formatted name of the triggered value; updateUnits
            // refreshes them when it changes.
            checkStart.Text = arg.Dictionary.Text("editor2_sId_261", formatedValueName);
            checkStop.Text = arg.Dictionary.Text("editor2_sId_262", formatedValueName);
            checkStopFull.Text = arg.Dictionary.Text("3860");
            // Item order decides the fallback below: index 0 is ">" (Higher).
            comboStart.AddItemEx(">", (int)ConditionCode.Higher);
            comboStart.AddItemEx("<", (int)ConditionCode.Lower);
            comboStop.AddItemEx(">", (int)ConditionCode.Higher);
            comboStop.AddItemEx("<", (int)ConditionCode.Lower);

            unitStart.Text = unit;
            unitStop.Text = unit;

            // thresholds
            string initStartTriggerValue = functions.GetFormatedValue(arg.Variables.GetVariable(_startTriggerValue).ValueDbl, digits);
            string initStopTriggerValue = functions.GetFormatedValue(arg.Variables.GetVariable(_stopTriggerValue).ValueDbl, digits);
            // Thresholds are formatted with the same digit count as the value difference.
            textStart.Text = initStartTriggerValue;
            textStop.Text = initStopTriggerValue;
            comboStart.SetListEx(arg.Variables.GetVariable(_startTriggerCondition).ValueInt);

            // If no item matches the stored condition, the first item ">" is selected.
            if (comboStart.SelectedIndex == -1)
                comboStart.SelectedIndex = 0;

            comboStop.SetListEx(arg.Variables.GetVariable(_stopTriggerCondition).ValueInt);

            if (comboStop.SelectedIndex == -1)
                comboStop.SelectedIndex = 0;

            // Each box is checked only when its variable equals 1; its CheckedChanged handler then
            // updates the enabled state.
            checkStopFull.Checked = arg.Variables.GetVariable(_stopMemoryFull).ValueInt == 1;
            checkStop.Checked = arg.Variables.GetVariable(_stopTrigger).ValueInt == 1;
            checkStart.Checked = arg.Variables.GetVariable(_startTrigger).ValueInt == 1;

            if (echoStorage)
            {
                // Puts the event panel where the measured-value panel is, so setEnabled can swap
                // one for the other in place.
                panelEvTrigger.Location = panelMvTrigger.Location;
                checkFailure.Text = arg.Dictionary.Text("editor2_sId_467");
                checkMaintenance.Text = arg.Dictionary.Text("editor2_sId_468");

                // Event code 0 means failure, 1 maintenance, 2 both; any other value clears both
                // boxes.
                switch (arg.Variables.GetVariable(_eventTrigger).ValueInt)
                {
                    case 0:
                        checkFailure.Checked = true;
                        checkMaintenance.Checked = false;
                        break;
                    case 1:
                        checkFailure.Checked = false;
                        checkMaintenance.Checked = true;
                        break;
                    case 2:
                        checkFailure.Checked = true;
                        checkMaintenance.Checked = true;
                        break;
                    default:
                        checkFailure.Checked = false;
                        checkMaintenance.Checked = false;
                        break;
                }
            }

            // Applies the final visibility once every check box has its loaded state.
            setEnabled();

            // Always reports success; lookup failures surface as exceptions, not as false.
            return true;
        }

        /// <summary>
        /// enable GUI components
        /// </summary>
        private void setEnabled()
        {
            // With the trigger off, all difference and start/stop controls are hidden, but their
            // values and check states stay as they are.
            comboStart.Visible = checkTrigger.Checked;
            textStart.Visible = checkTrigger.Checked;
            unitStart.Visible = checkTrigger.Checked;
            textStop.Visible = checkTrigger.Checked;
            unitStop.Visible = checkTrigger.Checked;
            comboStop.Visible = checkTrigger.Checked;
            checkDifference.Visible = checkTrigger.Checked;
            sgDifference.Visible = checkTrigger.Checked;
            checkStart.Visible = checkTrigger.Checked;
            checkStop.Visible = checkTrigger.Checked;

            // The threshold fields are enabled only while their own start or stop box is checked.
            sgTrigger.Enabled = checkTrigger.Checked;
            comboStart.Enabled = checkStart.Checked;
            textStart.Enabled = checkStart.Checked;
            unitStart.Enabled = checkStart.Checked;
            comboStop.Enabled = checkStop.Checked;
            textStop.Enabled = checkStop.Checked;
            unitStop.Enabled = checkStop.Checked;

            // In trend mode the measured-value panel always shows; in echo storage it is replaced
            // by the event panel when Temperature is selected.
            panelMvTrigger.Visible = !echoStorage || (sgTrigger.CurrentValueId != (int)EchoTriggeredValue.Temperature);
            // The event panel also requires the trigger box, so with the trigger off neither
            // trigger control set is shown in Temperature mode.
            panelEvTrigger.Visible = echoStorage && (sgTrigger.CurrentValueId == (int)EchoTriggeredValue.Temperature) && checkTrigger.Checked;
        }

        /// <summary>
        /// udate all units and values
        /// </summary>
        private void updateUnits()
        {
            // Callers must store the new triggered value and unit code before calling this,
            // because everything here is read from the variables.
            P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            UnitList list = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = list.Unit(arg.Variables.GetVariable(_triggerUnit).ValueInt);
            // Unit labels and the difference box follow the newly chosen unit code.
            sgDifference.CurrentUnit = unit;
            unitStart.Text = unit;
            unitStop.Text = unit;

            // Variable names
            string formatedValueName = DocumentationUtil.FormattedVariableValue(_triggeredValue,arg);
            checkStart.Text = arg.Dictionary.Text("editor2_sId_261", formatedValueName);
            checkStop.Text = arg.Dictionary.Text("editor2_sId_262", formatedValueName);

            // The same bit mask as in initPage: index n gives 1 << n, which with the unit sets the
            // digit count.
            uint recordValue = (uint)(1 << arg.Variables.GetVariable(_triggeredValue).ValueInt);
            int digits = functions.TrendRecordedValuesFormatInfo(arg, recordValue, arg.Variables.GetVariable(_triggerUnit).ValueInt);
            // The difference keeps the text the user typed but is reformatted with the new digit
            // count.
            sgDifference.CurrentValue = functions.GetFormatedValueDbl(sgDifference.CurrentValue, digits);

            // thresholds                                                                                                        
            string initStartTriggerValue = functions.GetFormatedValue(arg.Variables.GetVariable(_startTriggerValue).ValueDbl, digits);
            string initStopTriggerValue = functions.GetFormatedValue(arg.Variables.GetVariable(_stopTriggerValue).ValueDbl, digits);
            // The threshold boxes are reloaded from the stored variables, so threshold text typed
            // but not yet validated is replaced.
            textStart.Text = initStartTriggerValue;
            textStop.Text = initStopTriggerValue;
        }

        #endregion

        #region events

        /// <summary>
        /// check raster was changed
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
        private void checkRaster_CheckedChanged(object sender, EventArgs e)
        {
            // The sample time list can be edited only while the time raster is chosen.
            sgRaster.Enabled = checkRaster.Checked;
        }

        /// <summary>
        /// check difference was changed
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
        private void checkDifference_CheckedChanged(object sender, EventArgs e)
        {
            // The difference field can be edited only while its check box is on.
            sgDifference.Enabled = checkDifference.Checked;
        }

        /// <summary>
        /// triggered value was changed
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
        private void sgTrigger_ValueChanged(object sender, EventArgs e)
        {
            // Written at once, so the unit code and formatting computed below use the new
            // selection.
            arg.Variables.GetVariable(_triggeredValue).ValueInt = sgTrigger.CurrentValueId;
            P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            if (echoStorage)
            {
                // uncheck stop/start for event trigger
                if (sgTrigger.CurrentValueId == (int)EchoTriggeredValue.Temperature)
                {
                    // Event triggering has no thresholds; unchecking fires the start/stop
                    // handlers, which refresh the enabled state.
                    checkStop.Checked = false;
                    checkStart.Checked = false;
                }

                // uncheck failure/maintenance for difference trigger
                if (sgTrigger.CurrentValueId == (int)EchoTriggeredValue.DTMvalue_1)
                {
                    // A measured-value trigger does not use the event boxes, so any event choice
                    // is cleared.
                    checkFailure.Checked = false;
                    checkMaintenance.Checked = false;
                }
                // The unit code must be updated before updateUnits reads it.
                arg.Variables.GetVariable(_triggerUnit).ValueInt = functions.TrendTriggerUnitCodeForEchoStorage(arg);
            }
            else
                arg.Variables.GetVariable(_triggerUnit).ValueInt = functions.TrendTriggerUnitCode(arg);

            // updateUnits comes first so labels and formats are current before setEnabled swaps
            // the panels.
            updateUnits();
            setEnabled();
        }

        /// <summary>
        /// start trigger condition was changed
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
        private void checkStart_CheckedChanged(object sender, EventArgs e)
        {
            // Enables or disables the start threshold fields.
            setEnabled();
        }

        /// <summary>
        /// stop trigger condition was changed
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
        private void checkStop_CheckedChanged(object sender, EventArgs e)
        {
            // Enables or disables the stop threshold fields.
            setEnabled();
        }

        /// <summary>
        /// trigger condition was changed
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
        private void checkTrigger_CheckedChanged(object sender, EventArgs e)
        {
            // Turning the trigger off clears the dependent boxes, so ValidatePage cannot count a
            // hidden difference or write hidden start/stop flags.
            if (!checkTrigger.Checked)
            {
                checkDifference.Checked = false;
                checkStart.Checked = false;
                checkStop.Checked = false;
            }
            else
            {
                // Turning it on preselects the value difference, except for the echo-storage
                // Temperature trigger, which uses the event boxes.
                if (sgTrigger.CurrentValueId == (int) EchoTriggeredValue.Temperature  && echoStorage)
                    checkDifference.Checked = false;
                else
                    checkDifference.Checked = true;
            }

            // Refreshes visibility after the dependent boxes have changed.
            setEnabled();
        }

        #endregion
    }

    #region helper classes

    /// <summary>
    /// condition codes for start/stop trigger
    /// </summary>
    public enum ConditionCode { Lower = 0, Higher = 1 }

    #endregion
}
