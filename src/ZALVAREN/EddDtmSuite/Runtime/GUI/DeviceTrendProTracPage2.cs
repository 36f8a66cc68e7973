/*
 * Wizard page that edits a device's trend recording settings: the time raster, the
 * value-difference criterion, the triggered measured value with its unit, start and stop triggers,
 * and stop-on-memory-full. initPage reads the named device variables through arg, fills the
 * dropdowns from ProTracFunctions lists and sets the checkboxes. Those checkboxes' CheckedChanged
 * handlers cascade into one another and into setEnabled. Changing the triggered value writes it
 * and its unit code to the variables at once, then reformats the shown values through updateUnits.
 * ValidatePage writes every control back into the variables, encodes the record mode as 0, 1 or 2,
 * and returns false when no recording basis is selected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Derives from AssistentPageBase, which supplies arg (variables, context, dictionary,
    /// parameter list), the header, picture and edit panels, labelHeader and minimumSize used
    /// below; none of these are declared in this class.
    /// </summary>
    public class DeviceTrendProTracPage2 : AssistentPageBase
        {
   
        /// <summary>
        /// Each string is the key of a device variable looked up with arg.Variables.GetVariable;
        /// initPage reads and ValidatePage writes through the same keys, so each field governs both
        /// directions for one variable.
        /// </summary>
        private string _sampleTime          = "TrendBaseRecordSettings_SampleTime_ms";
        private string _valueDifference     = "TrendBaseRecordSettings_ValueDifference";
        private string _recordMode          = "TrendBaseRecordSettings_RecordMode";
        private string _triggeredValue      = "TrendBaseRecordSettings_TriggeredValue";
        private string _startTriggerValue   = "TrendExtendedRecordSettings_StartTriggerValue";
        private string _stopTriggerValue    = "TrendExtendedRecordSettings_StopTriggerValue";
        private string _startTriggerCondition = "TrendExtendedRecordSettings_StartTriggerCondition";
        private string _stopTriggerCondition  = "TrendExtendedRecordSettings_StopTriggerCondition";
        private string _stopMemoryFull      = "TrendBaseRecordSettings_StopMemoryFull";
        private string _stopTrigger         = "TrendExtendedRecordSettings_StopTrigger";
        private string _startTrigger        = "TrendExtendedRecordSettings_StartTrigger";
        /// <summary>
        /// The trigger unit is never edited by a control: it is recomputed with
        /// TrendTriggerUnitCode whenever the triggered value changes, in initPage,
        /// sgTrigger_ValueChanged and ValidatePage, and it drives both the unit text and the number
        /// format.
        /// </summary>
        private string _triggerUnit         = "TrendTriggerUnit";

        internal static int marginLeft = 30;
        private System.Windows.Forms.CheckBox checkDifference;
        private System.Windows.Forms.CheckBox checkRaster;
        private sgTextBox sgDifference;
        private sgDropdownList sgRaster;
        private sgDropdownList sgTrigger;
        private System.Windows.Forms.Label unitStop;
        private System.Windows.Forms.Label unitStart;
        private System.Windows.Forms.TextBox textStop;
        private System.Windows.Forms.TextBox textStart;
        private ComboBoxEx comboStop;
        private ComboBoxEx comboStart;
        private CheckBox checkStopFull;
        private CheckBox checkStop;
        private CheckBox checkStart;
        private CheckBox checkTrigger;
        private Label labelInfo;
        /// <summary>
        /// panelMvTrigger holds the difference and start/stop controls and is made visible by
        /// setEnabled; panelEvTrigger holds the failure and maintenance boxes and is kept hidden
        /// both by the designer and by setEnabled.
        /// </summary>
        private Panel panelMvTrigger;
        private Panel panelEvTrigger;
        private CheckBox checkFailure;
        private CheckBox checkMaintenance;
        private PictureBox pictureArea;

        /// <summary>
        /// Only builds the controls; no device value is read here, because that needs arg and
        /// happens in initPage.
        /// </summary>
        public DeviceTrendProTracPage2()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// InitializeComponent never assigns components, so it stays null and only base.Dispose
        /// does work; the child controls sit in this page's control tree and are disposed through
        /// it.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

  
        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            checkDifference = new System.Windows.Forms.CheckBox();
            checkRaster = new System.Windows.Forms.CheckBox();
            sgDifference = new sgControls.sgTextBox();
            sgRaster = new sgControls.sgDropdownList();
            sgTrigger = new sgControls.sgDropdownList();
            unitStop = new System.Windows.Forms.Label();
            unitStart = new System.Windows.Forms.Label();
            textStop = new System.Windows.Forms.TextBox();
            textStart = new System.Windows.Forms.TextBox();
            comboStop = new ZALVAREN.EddDtmSuite.Runtime.GUI.ComboBoxEx();
            comboStart = new ZALVAREN.EddDtmSuite.Runtime.GUI.ComboBoxEx();
            checkStopFull = new System.Windows.Forms.CheckBox();
            checkStop = new System.Windows.Forms.CheckBox();
            checkStart = new System.Windows.Forms.CheckBox();
            pictureArea = new System.Windows.Forms.PictureBox();
            checkTrigger = new System.Windows.Forms.CheckBox();
            labelInfo = new System.Windows.Forms.Label();
            panelMvTrigger = new System.Windows.Forms.Panel();
            panelEvTrigger = new System.Windows.Forms.Panel();
            checkMaintenance = new System.Windows.Forms.CheckBox();
            checkFailure = new System.Windows.Forms.CheckBox();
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
            this.labelHeader.Name = "labelHeader";
            this.lblHdInfo.Name = "lblHdInfo";
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // checkDifference
            // 
            this.checkDifference.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkDifference.Location = new System.Drawing.Point(6, 0);
            this.checkDifference.Name = "checkDifference";
            this.checkDifference.Size = new System.Drawing.Size(138, 24);
            this.checkDifference.TabIndex = 6;
            this.checkDifference.Text = "Bei Messwertdifferenz";
            this.checkDifference.CheckedChanged += new System.EventHandler(this.checkDifference_CheckedChanged);
            // 
            // checkRaster
            // 
            this.checkRaster.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkRaster.Location = new System.Drawing.Point(24, 12);
            this.checkRaster.Name = "checkRaster";
            this.checkRaster.Size = new System.Drawing.Size(156, 24);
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
            this.sgDifference.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Decimal;
            this.sgDifference.FormatInfo = 0;
            this.sgDifference.HelpLink = null;
            this.sgDifference.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgDifference.Label = "";
            this.sgDifference.Location = new System.Drawing.Point(90, 0);
            this.sgDifference.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDifference.MeasValueStatusSymbolInfo = "";
            this.sgDifference.Name = "sgDifference";
            this.sgDifference.Readonly = false;
            this.sgDifference.Size = new System.Drawing.Size(336, 24);
            this.sgDifference.State = ZALVAREN.EddDtmSuite.sgControls.State.UserUnchanged;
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
            this.sgRaster.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgRaster.Label = "";
            this.sgRaster.Location = new System.Drawing.Point(168, 12);
            this.sgRaster.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgRaster.MeasValueStatusSymbolInfo = "";
            this.sgRaster.Name = "sgRaster";
            this.sgRaster.Size = new System.Drawing.Size(276, 24);
            this.sgRaster.Sorted = false;
            this.sgRaster.State = ZALVAREN.EddDtmSuite.sgControls.State.UserUnchanged;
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
            this.sgTrigger.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTrigger.Label = "";
            this.sgTrigger.Location = new System.Drawing.Point(72, 42);
            this.sgTrigger.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTrigger.MeasValueStatusSymbolInfo = "";
            this.sgTrigger.Name = "sgTrigger";
            this.sgTrigger.Size = new System.Drawing.Size(468, 24);
            this.sgTrigger.Sorted = false;
            this.sgTrigger.State = ZALVAREN.EddDtmSuite.sgControls.State.UserUnchanged;
            this.sgTrigger.TabIndex = 14;
            this.sgTrigger.ToolTip = null;
            this.sgTrigger.ToolTipStatus = null;
            this.sgTrigger.ValueChanged += new System.EventHandler(this.sgTrigger_ValueChanged);
            // 
            // unitStop
            // 
            this.unitStop.Location = new System.Drawing.Point(390, 54);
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
            this.textStop.Location = new System.Drawing.Point(306, 54);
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
            this.comboStop.Location = new System.Drawing.Point(258, 54);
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
            this.checkStopFull.Location = new System.Drawing.Point(24, 150);
            this.checkStopFull.Name = "checkStopFull";
            this.checkStopFull.Size = new System.Drawing.Size(522, 18);
            this.checkStopFull.TabIndex = 20;
            this.checkStopFull.Text = "Aufzeichnung stoppen wenn Speicher voll";
            // 
            // checkStop
            // 
            this.checkStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkStop.Location = new System.Drawing.Point(6, 54);
            this.checkStop.Name = "checkStop";
            this.checkStop.Size = new System.Drawing.Size(234, 18);
            this.checkStop.TabIndex = 19;
            this.checkStop.Text = "Stop";
            this.checkStop.CheckedChanged += new System.EventHandler(this.checkStop_CheckedChanged);
            // 
            // checkStart
            // 
            this.checkStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkStart.Location = new System.Drawing.Point(6, 30);
            this.checkStart.Name = "checkStart";
            this.checkStart.Size = new System.Drawing.Size(234, 18);
            this.checkStart.TabIndex = 18;
            this.checkStart.Text = "Start";
            this.checkStart.CheckedChanged += new System.EventHandler(this.checkStart_CheckedChanged);
            // 
            // pictureArea
            // 
            this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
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
            this.checkTrigger.Size = new System.Drawing.Size(156, 24);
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
            this.panelMvTrigger.Size = new System.Drawing.Size(462, 78);
            this.panelMvTrigger.TabIndex = 28;
            // 
            // panelEvTrigger
            // 
            this.panelEvTrigger.Controls.Add(this.checkMaintenance);
            this.panelEvTrigger.Controls.Add(this.checkFailure);
            this.panelEvTrigger.Location = new System.Drawing.Point(162, 102);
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

      
        /// <summary>
        /// All variable writes happen before the decision at the end, so a false result still
        /// leaves the device variables holding the current state of the controls.
        /// </summary>
        public override bool ValidatePage()
        {
            bool recordMod = false;
            int spWork              = 0;
            ProTracFunctions fn = new ProTracFunctions();

            // The shift uses the previously stored trigger index, so it must be read before the
            // next line overwrites that variable with the new selection.
            uint oldCode    = (uint)1 << arg.Variables.GetVariable(_triggeredValue).ValueInt;
            arg.Variables.GetVariable(_triggeredValue).ValueInt      = sgTrigger.CurrentValueId;
            // The unit code depends on the triggered value just written above, so these two
            // assignments must stay in this order.
            arg.Variables.GetVariable(_triggerUnit).ValueInt         = fn.TrendTriggerUnitCode(arg);

            // Record mode encoding built here: 0 = time raster only, 1 = value difference only, 2
            // = both. Difference counts only while the trigger section is checked, because
            // unchecking it clears checkDifference anyway.
            if (checkTrigger.Checked && checkDifference.Checked)
            {
                spWork      = 1;
                recordMod   = true;
            }

            if (checkRaster.Checked == true)
            {
                // Raster combined with difference raises mode 1 to 2; raster alone yields 0. If
                // neither box is checked, spWork stays 0 but recordMod stays false, so the page is
                // rejected below.
                if (spWork == 1)    spWork = 2;
                else                spWork = 0;
                
                recordMod = true;
            }

            // Worked example: trigger, difference and raster all checked gives spWork 1 in the
            // first block, then 2 in the raster block, so mode 2 is stored; difference alone
            // stores 1; raster alone stores 0.
            arg.Variables.GetVariable(_recordMode).ValueInt          = spWork;
            // The sample time is stored as the raster dropdown's list id even while checkRaster is
            // off and the dropdown disabled; it is the id initPage placed there, 2000 if the
            // stored value was not in the list.
            arg.Variables.GetVariable(_sampleTime).ValueInt          = sgRaster.CurrentValueId;

            // The difference is written as the raw text of the edit control, not parsed here, so
            // it reaches the device variable exactly as the user typed or as updateUnits
            // reformatted it.
            arg.Variables.GetVariable(_valueDifference).ValueStr     = sgDifference.CurrentValue;
            // Booleans are stored as 1 or 0, matching the == 1 tests that initPage uses to restore
            // the boxes.
            arg.Variables.GetVariable(_stopMemoryFull).ValueInt      = (checkStopFull.Checked ? 1 : 0);
            
            // These flags are written whatever checkTrigger shows; they are 0 when the section is
            // off because checkTrigger_CheckedChanged clears both boxes.
            arg.Variables.GetVariable(_stopTrigger).ValueInt         = (checkStop.Checked ? 1 : 0);
            arg.Variables.GetVariable(_startTrigger).ValueInt        = (checkStart.Checked ? 1 : 0);

            // A separate write-cause argument is built for ChangeVariable so the start/stop values
            // go through its write path rather than being assigned directly like the other
            // variables.
            DtmMethodArgument dtmMethodArgumet = new DtmMethodArgument(
                  arg.Variables
                , arg.Context
                , arg.Dictionary
                , 0
                , arg.ParameterList
                );
            // The new argument shares the variables, context, dictionary and parameter list of
            // arg; only the cause differs, and the same instance serves both the start and the
            // stop write.
            dtmMethodArgumet.Cause      = DtmMethodArgument.MethodCause.Write;

            // Condition and value of a trigger are stored only when its box is checked; an
            // unchecked trigger keeps its previous condition and value in the device variables.
            if (checkStart.Checked)
            {
                // ListEx returns the code that initPage attached to the selected entry with
                // AddItemEx, so ">" stores 1 and "<" stores 0.
                arg.Variables.GetVariable(_startTriggerCondition).ValueInt = comboStart.ListEx();
                // The trigger value is passed as the text box string, so turning the text into the
                // variable's value is left to ChangeVariable.
                fn.ChangeVariable(_startTriggerValue, textStart.Text, dtmMethodArgumet, arg.ParameterList);
            }

            if (checkStop.Checked)
            {
                arg.Variables.GetVariable(_stopTriggerCondition).ValueInt = comboStop.ListEx();
                fn.ChangeVariable(_stopTriggerValue, textStop.Text, dtmMethodArgumet, arg.ParameterList);
            }

            // Both trigger values are marked user-changed with Modified reset on every pass, even
            // for a trigger that is unchecked and was not written above.
            arg.Variables.GetVariable(_startTriggerValue).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            arg.Variables.GetVariable(_startTriggerValue).Modified = 0;
            arg.Variables.GetVariable(_stopTriggerValue).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            arg.Variables.GetVariable(_stopTriggerValue).Modified = 0;

            // Warnings are shown only when no recording basis is active. With the trigger section
            // off the message asks for any basis; with it on but difference off, the other message
            // applies.
            if (!recordMod)
            {
                if (checkRaster.Checked == false)
                {
                    if (checkTrigger.Checked == false)
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorB_sId_421"));

                    if (checkTrigger.Checked == true && checkDifference.Checked == false)
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorB_sId_422"));
                }
            }

            // Returning false keeps the wizard on this page.
            return recordMod;
        }

        /// <summary>
        /// Returns true on every path. Order matters: the triggered value must be corrected before
        /// its unit code is computed, and the unit code before the unit text and format info are
        /// derived from it.
        /// </summary>
        protected override bool initPage()
        {
            int spWork;
            // The measuring type taken from the device type id only chooses the picture:
            // Selfdiagnostic gets the grey variant, every other type the normal one.
            ZalvarenSubDeviceId zalvarenSubDeviceId     = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ProTracFunctions fn                 = new ProTracFunctions();

            minimumSize.Height = 404;
            switch (zalvarenSubDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.Selfdiagnostic:
                    pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, @"Pages\PgXX_TrendStartStop_Grau.png");
                    break;
                default:
                    pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, @"Pages\PgXX_TrendStartStop.png");
                    break;
            }
        
            // Header, info and checkbox captions come from the dictionary by key and replace the
            // placeholder texts set by the designer.
            labelHeader.Text        = arg.Dictionary.Text("authorA_sId_451") ;
            panelHeader.Visible     = true;
            labelInfo.Text          = arg.Dictionary.Text("authorA_sId_452");

            checkRaster.Text        = arg.Dictionary.Text("3855") ;
            checkTrigger.Text       = arg.Dictionary.Text("authorA_sId_450");
            checkDifference.Text    = arg.Dictionary.Text("3856") ;

            // Trigger selection : --------------------------------------------------
            SelectionList selectionList = fn.TrendTriggeredValueList(arg);

            // Each entry's NumValue becomes the dropdown id and Label its text, so the stored
            // variable below is matched against the list by number.
            foreach(SelctionListItem selectionListItem in selectionList.Items)
            {
                sgTrigger.Add(selectionListItem.NumValue, selectionListItem.Label);
            }
            // A stored value that is not in the trigger list leaves CurrentValueId at -1, which
            // the next block replaces with the first list entry. An empty list would throw at
            // Items[0].
            sgTrigger.CurrentValueId = arg.Variables.GetVariable(_triggeredValue).ValueInt;
            // Falscher oder nicht vorhandener MW wird auf den ersten bereitgestellt...
            if (sgTrigger.CurrentValueId == -1)
            {
                sgTrigger.CurrentValueId = (selectionList.Items[0]).NumValue;
                arg.Variables.GetVariable(_triggeredValue).ValueInt = sgTrigger.CurrentValueId;
            }

            // The trigger unit is recomputed from the possibly corrected triggered value before
            // the unit text is looked up below.
            arg.Variables.GetVariable(_triggerUnit).ValueInt        = fn.TrendTriggerUnitCode(arg);

            // Raster selection : ---------------------------------------------------
            selectionList = fn.TrendSampleTimeList(arg);

            // Same pattern for the raster list: ids are the NumValue entries from
            // TrendSampleTimeList, matched against the stored sample time.
            foreach(SelctionListItem selectionListItem in selectionList.Items)
            {
                sgRaster.Add(selectionListItem.NumValue, selectionListItem.Label);
            }

            // Unlike the trigger fallback, the raster fallback is not written back to the variable
            // here; it reaches the device only through ValidatePage.
            sgRaster.CurrentValueId = arg.Variables.GetVariable(_sampleTime).ValueInt;
            if (sgRaster.CurrentValueId == -1)
            {
                // Raster falls back to the list id 2000 when the stored sample time is not among
                // the offered entries.
                sgRaster.CurrentValueId = 2000;
            }
            
            // Trigger-Unit : -------------------------------------------------------
            UnitList unitList   = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // The unit text comes from the device's unit table selection, indexed by the trigger
            // unit code computed above.
            string unit         = unitList.Unit(arg.Variables.GetVariable(_triggerUnit).ValueInt);

            uint mask = (uint)1 << arg.Variables.GetVariable(_triggeredValue).ValueInt;
            // formatInfo depends only on the unit code and sets how the difference and the start
            // and stop values are rendered as text.
            int formatInfo  = fn.FormatInfo(
                  arg.Variables.GetVariable(_triggerUnit).ValueInt
                );

            // MW : ------------------------------------------------------------------
            string diffMw   = fn.GetFormatedValue(
                  arg.Variables.GetVariable(_valueDifference).ValueDbl
                , formatInfo
                );
            // The stored difference is a double shown as formatted text; ValidatePage later writes
            // that text back, not a parsed number.
            sgDifference.CurrentValue = diffMw;
            sgDifference.CurrentUnit = unit;

            // Modusbedingtes Trigger : -----------------------------------------------
            checkTrigger.Checked = false;
            // This switch mirrors the record mode encoding in ValidatePage. In mode 0 the trigger
            // section is shown only if a start or stop trigger is already active. Any unknown mode
            // falls back to raster only.
            switch (arg.Variables.GetVariable(_recordMode).ValueInt)
            {
                case 0:
                    // Setting Checked raises checkRaster_CheckedChanged, which enables sgRaster;
                    // the designer starts it disabled.
                    checkRaster.Checked         = true;

                    if (arg.Variables.GetVariable(_stopTrigger).ValueInt == 1 ||
                        arg.Variables.GetVariable(_startTrigger).ValueInt == 1)
                    {
                        // Checking the section here runs its handler, which sets checkDifference
                        // true; mode 0 has no difference criterion, so the line after this if
                        // clears it again.
                        checkTrigger.Checked    = true;
                    }
                    else
                    {
                        checkTrigger.Checked    = false;
                    }
                    
                    checkDifference.Checked     = false;
                    break;
                // Mode 1 is difference without raster; checkRaster is off, so sgRaster stays
                // disabled.
                case 1:
                    checkRaster.Checked         = false;
                    
                    // checkTrigger is set before checkDifference because its handler forces
                    // checkDifference to true. Setting the boxes in the other order would
                    // overwrite the stored state.
                    checkTrigger.Checked        = true;
                    checkDifference.Checked     = true;
                    break;
                // Mode 2 sets all three; the order is harmless here because checkTrigger's handler
                // also sets checkDifference to true.
                case 2:
                    checkRaster.Checked         = true;
                    checkDifference.Checked     = true;
                    checkTrigger.Checked        = true;
                    break;
                default:
                    checkRaster.Checked         = true;
                    checkTrigger.Checked        = false;
                    checkDifference.Checked     = false;
                    break;
            }

            // Trend MV/Extended Settings : -------------------------------------------
            string mvName                   = 
                DocumentationUtil.FormattedVariableValue(_triggeredValue, arg);
            // Start and stop captions embed the formatted triggered value, read from the variable
            // as possibly corrected above.
            checkStart.Text                 = arg.Dictionary.Text("authorA_sId_261", mvName);
            checkStop.Text                  = arg.Dictionary.Text("authorA_sId_262", mvName);
            checkStopFull.Text              = arg.Dictionary.Text("3860");
            
            // The second argument is the condition code stored in the device variable: 1 for ">"
            // and 0 for "<".
            comboStart.AddItemEx(">", 1);
            comboStart.AddItemEx("<", 0);
            comboStop.AddItemEx(">", 1);
            comboStop.AddItemEx("<", 0);
            unitStart.Text                  = unit;
            unitStop.Text                   = unit;

            string textStartValue           = fn.GetFormatedValue(
                  arg.Variables.GetVariable(_startTriggerValue).ValueDbl
                , formatInfo
                );
            string textStopValue            = fn.GetFormatedValue(
                  arg.Variables.GetVariable(_stopTriggerValue).ValueDbl
                , formatInfo
                );
            // Start and stop values use the same formatInfo as the difference, so all three follow
            // the trigger unit.
            textStart.Text      = textStartValue;
            textStop.Text       = textStopValue;

            // SetListEx selects the entry whose attached code equals the stored condition.
            comboStart.SetListEx(arg.Variables.GetVariable(_startTriggerCondition).ValueInt);
            // A stored condition code not found in the combo leaves no selection, so the first
            // entry (">") is used as the default.
            if (comboStart.SelectedIndex == -1)      comboStart.SelectedIndex = 0;
            
            comboStop.SetListEx(arg.Variables.GetVariable(_stopTriggerCondition).ValueInt);
            if (comboStop.SelectedIndex == -1)      comboStop.SelectedIndex  = 0;

            // checkStopFull has no handler, so this assignment changes only its own tick.
            checkStopFull.Checked    = (arg.Variables.GetVariable(_stopMemoryFull).ValueInt == 1);
            // These are set after checkTrigger has been restored, because unchecking checkTrigger
            // clears checkStart and checkStop.
            checkStop.Checked        = (arg.Variables.GetVariable(_stopTrigger).ValueInt == 1);
            // In modes 0 to 2 the section is open whenever either flag is 1, so in those modes
            // these boxes are checked only while visible.
            checkStart.Checked       = (arg.Variables.GetVariable(_startTrigger).ValueInt == 1);

            // Visibility is applied once at the end, because not every checkbox assignment above
            // raises a handler that calls setEnabled.
            setEnabled();
            // No path in this method returns false.
            return true;
        }

        /// <summary>
        /// Trigger-related controls are shown only while checkTrigger is checked. Start and stop
        /// inputs are enabled only when their own box is checked. The event-trigger panel is always
        /// hidden here.
        /// </summary>
        private void setEnabled()
        {
            comboStart.Visible          = checkTrigger.Checked;
            textStart.Visible           = checkTrigger.Checked;
            unitStart.Visible           = checkTrigger.Checked;
            textStop.Visible            = checkTrigger.Checked;
            unitStop.Visible            = checkTrigger.Checked;
            
            comboStop.Visible           = checkTrigger.Checked;
            checkDifference.Visible     = checkTrigger.Checked;
            sgDifference.Visible        = checkTrigger.Checked;

            checkStart.Visible          = checkTrigger.Checked;
            checkStop.Visible           = checkTrigger.Checked;
            // sgTrigger stays visible but is disabled while the section is off, so the triggered
            // value cannot be changed then.
            sgTrigger.Enabled           = checkTrigger.Checked;

            // Enabled follows each start or stop box even while the section is hidden, so the
            // right state is already in place when checkTrigger is turned on again.
            comboStart.Enabled          = checkStart.Checked;
            textStart.Enabled           = checkStart.Checked;
            unitStart.Enabled           = checkStart.Checked;
            
            comboStop.Enabled           = checkStop.Checked;
            textStop.Enabled            = checkStop.Checked;
            unitStop.Enabled            = checkStop.Checked;

            panelMvTrigger.Visible      = true;
            panelEvTrigger.Visible      = false;
        }

        /// <summary>
        /// Refreshes unit labels, start/stop captions and the displayed values after the triggered
        /// value changes. Start and stop values are reloaded from the device variables, so unsaved
        /// edits in those text boxes are discarded.
        /// </summary>
        private void updateUnits()
        {
            ProTracFunctions fn = new ProTracFunctions();
            UnitList unitList   = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // The unit code must already be current; sgTrigger_ValueChanged recomputes it before
            // calling this method.
            string unit         = unitList.Unit(arg.Variables.GetVariable(_triggerUnit).ValueInt);
            sgDifference.CurrentUnit = unit;
            
            unitStart.Text                  = unit;
            unitStop.Text                   = unit;

            string mvName                   = 
                DocumentationUtil.FormattedVariableValue(_triggeredValue, arg);
            // Captions are rebuilt because they contain the newly selected value.
            checkStart.Text                 = arg.Dictionary.Text("authorA_sId_261", mvName);
            checkStop.Text                  = arg.Dictionary.Text("authorA_sId_262", mvName);

            uint mask = (uint)1 << arg.Variables.GetVariable(_triggeredValue).ValueInt;
            int formatInfo  = fn.FormatInfo(
                  arg.Variables.GetVariable(_triggerUnit).ValueInt
                );

            // The typed difference is reformatted with the new unit's format info rather than
            // reloaded, so the user's entry survives a change of the recorded value.
            sgDifference.CurrentValue = fn.GetFormatedValueDbl(sgDifference.CurrentValue, formatInfo);

            // Unlike the difference, start and stop are re-read from the variables, which keep
            // their earlier values until ValidatePage writes the text boxes back.
            string textStartValue           = fn.GetFormatedValue(
                  arg.Variables.GetVariable(_startTriggerValue).ValueDbl
                , formatInfo
                );
            string textStopValue            = fn.GetFormatedValue(
                  arg.Variables.GetVariable(_stopTriggerValue).ValueDbl
                , formatInfo
                );
            textStart.Text      = textStartValue;
            textStop.Text       = textStopValue;
        }

        /// <summary>
        /// Only toggles the dropdown; ValidatePage still writes the raster id when this box is off,
        /// while the record mode then leaves the raster out.
        /// </summary>
        private void checkRaster_CheckedChanged(object sender, System.EventArgs e)
        {
            sgRaster.Enabled = checkRaster.Checked;
        }

        /// <summary>
        /// Only toggles the edit; its text is still written to the difference variable when the box
        /// is off.
        /// </summary>
        private void checkDifference_CheckedChanged(object sender, System.EventArgs e)
        {
            sgDifference.Enabled = checkDifference.Checked;
        }

        private void sgTrigger_ValueChanged(object sender, System.EventArgs e)
        {
            // The selection is stored right away so that TrendTriggerUnitCode and the captions in
            // updateUnits see the new value before the page is validated.
            arg.Variables.GetVariable(_triggeredValue).ValueInt = sgTrigger.CurrentValueId;
            ProTracFunctions fn = new ProTracFunctions();
            arg.Variables.GetVariable(_triggerUnit).ValueInt    = fn.TrendTriggerUnitCode(arg);

            updateUnits();
            setEnabled();
        }

        /// <summary>
        /// Re-applies setEnabled, which reads every checkbox, so the start combo, text and unit
        /// switch together.
        /// </summary>
        private void checkStart_CheckedChanged(object sender, System.EventArgs e)
        {
            setEnabled();
        }

        /// <summary>
        /// Same as the start handler, for the stop combo, text and unit.
        /// </summary>
        private void checkStop_CheckedChanged(object sender, System.EventArgs e)
        {
            setEnabled();
        }

        private void checkTrigger_CheckedChanged(object sender, EventArgs e)
        {
            // Turning the trigger section off clears difference, start and stop, so none of them
            // can be written as active while hidden. Turning it on always preselects the
            // difference criterion.
            if (checkTrigger.Checked == false)
            {
                checkDifference.Checked     = false;
                checkStart.Checked          = false;
                checkStop.Checked           = false;
            }
            else
            {
                checkDifference.Checked     = true;
            }
            // The nested handlers run only when a box actually changes, so this call also covers
            // difference, start and stop already being in the target state.
            setEnabled();
        }
    }

}
