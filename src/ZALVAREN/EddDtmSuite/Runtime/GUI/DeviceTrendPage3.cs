/*
 * Edits the trend recording's start and stop threshold conditions and the stop-when-full flag, all
 * held in arg.Variables. initPage reads the variables into the controls, using PlicsMethods to
 * format both thresholds the same way. ValidatePage writes the controls back and hands each
 * checked threshold's text to PlicsMethods.ChangeVariable. setEnabled ties each condition's combo,
 * text box and unit label to its checkbox, and both the checkbox handlers and initPage call it.
 * initPage must add the combo items before it selects the stored entries.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
  /// <summary>
  /// Third wizard page. It sets optional start and stop threshold conditions and whether recording
  /// stops when memory is full.
  /// </summary>
  public class DeviceTrendPage3 : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase {

    /// <summary>
    /// checkStart and checkStop each switch one row of combo, text box and unit label;
    /// checkStopFull has no row of its own.
    /// </summary>
    private System.Windows.Forms.CheckBox checkStart;
    private System.Windows.Forms.CheckBox checkStop;
    private System.Windows.Forms.CheckBox checkStopFull;

    private System.Windows.Forms.Label labelInfo;
    private System.Windows.Forms.PictureBox pictureArea;
    private System.Windows.Forms.Label unitStop;
    private System.Windows.Forms.Label unitStart;
    private System.Windows.Forms.TextBox textStop;
    private System.Windows.Forms.TextBox textStart;
    /// <summary>
    /// ComboBoxEx items carry an int value; ValidatePage reads the selected one with ListEx into
    /// the Sel variables, and initPage selects by value with SetListEx.
    /// </summary>
    private ComboBoxEx comboStop;
    private ComboBoxEx comboStart;

    /// <summary>
    /// Stays null because the layout below creates no components, so Dispose only passes on to the
    /// base class.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public DeviceTrendPage3() {
      InitializeComponent();
    }
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if( components != null ) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Vom Designer generierter Code
    /// <summary>
    /// panelPicture, panelEdit, panelHeader and labelHeader belong to AssistentPageBase; texts set
    /// here such as "Start", "textBox1" and "m" are replaced in initPage.
    /// </summary>
    private void InitializeComponent() {
      this.checkStart = new System.Windows.Forms.CheckBox();
      this.checkStop = new System.Windows.Forms.CheckBox();
      this.checkStopFull = new System.Windows.Forms.CheckBox();
      this.comboStart = new ComboBoxEx();
      this.comboStop = new ComboBoxEx();
      this.textStart = new System.Windows.Forms.TextBox();
      this.textStop = new System.Windows.Forms.TextBox();
      this.unitStart = new System.Windows.Forms.Label();
      this.unitStop = new System.Windows.Forms.Label();
      this.labelInfo = new System.Windows.Forms.Label();
      this.pictureArea = new System.Windows.Forms.PictureBox();
      this.panelPicture.SuspendLayout();
      this.panelEdit.SuspendLayout();
      this.panelHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelPicture
      // 
      this.panelPicture.Controls.Add(this.pictureArea);
      this.panelPicture.Controls.Add(this.labelInfo);
      this.panelPicture.Name = "panelPicture";
      // 
      // panelEdit
      // 
      this.panelEdit.Controls.Add(this.unitStop);
      this.panelEdit.Controls.Add(this.unitStart);
      this.panelEdit.Controls.Add(this.textStop);
      this.panelEdit.Controls.Add(this.textStart);
      this.panelEdit.Controls.Add(this.comboStop);
      this.panelEdit.Controls.Add(this.comboStart);
      this.panelEdit.Controls.Add(this.checkStopFull);
      this.panelEdit.Controls.Add(this.checkStop);
      this.panelEdit.Controls.Add(this.checkStart);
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
      // checkStart
      // 
      this.checkStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.checkStart.Location = new System.Drawing.Point(24, 18);
      this.checkStart.Name = "checkStart";
      this.checkStart.Size = new System.Drawing.Size(234, 18);
      this.checkStart.TabIndex = 0;
      this.checkStart.Text = "Start";
      this.checkStart.CheckedChanged += new System.EventHandler(this.checkStart_CheckedChanged);
      // 
      // checkStop
      // 
      this.checkStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.checkStop.Location = new System.Drawing.Point(24, 48);
      this.checkStop.Name = "checkStop";
      this.checkStop.Size = new System.Drawing.Size(234, 18);
      this.checkStop.TabIndex = 1;
      this.checkStop.Text = "Stop";
      this.checkStop.CheckedChanged += new System.EventHandler(this.checkStop_CheckedChanged);
      // 
      // checkStopFull
      // 
      this.checkStopFull.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.checkStopFull.Location = new System.Drawing.Point(24, 78);
      this.checkStopFull.Name = "checkStopFull";
      this.checkStopFull.Size = new System.Drawing.Size(522, 18);
      this.checkStopFull.TabIndex = 2;
      this.checkStopFull.Text = "Aufzeichnung stoppen wenn Speicher voll";
      // 
      // comboStart
      // 
      this.comboStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboStart.Location = new System.Drawing.Point(258, 18);
      this.comboStart.Name = "comboStart";
      this.comboStart.Size = new System.Drawing.Size(72, 21);
      this.comboStart.TabIndex = 3;
      // 
      // comboStop
      // 
      this.comboStop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboStop.Location = new System.Drawing.Point(258, 48);
      this.comboStop.Name = "comboStop";
      this.comboStop.Size = new System.Drawing.Size(72, 21);
      this.comboStop.TabIndex = 4;
      // 
      // textStart
      // 
      this.textStart.Location = new System.Drawing.Point(354, 18);
      this.textStart.Name = "textStart";
      this.textStart.Size = new System.Drawing.Size(78, 20);
      this.textStart.TabIndex = 5;
      this.textStart.Text = "textBox1";
      // 
      // textStop
      // 
      this.textStop.Location = new System.Drawing.Point(354, 48);
      this.textStop.Name = "textStop";
      this.textStop.Size = new System.Drawing.Size(78, 20);
      this.textStop.TabIndex = 6;
      this.textStop.Text = "textBox1";
      // 
      // unitStart
      // 
      this.unitStart.Location = new System.Drawing.Point(444, 18);
      this.unitStart.Name = "unitStart";
      this.unitStart.Size = new System.Drawing.Size(84, 18);
      this.unitStart.TabIndex = 7;
      this.unitStart.Text = "m";
      this.unitStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // unitStop
      // 
      this.unitStop.Location = new System.Drawing.Point(444, 48);
      this.unitStop.Name = "unitStop";
      this.unitStop.Size = new System.Drawing.Size(84, 18);
      this.unitStop.TabIndex = 8;
      this.unitStop.Text = "m";
      this.unitStop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // labelInfo
      // 
      this.labelInfo.Location = new System.Drawing.Point(24, 6);
      this.labelInfo.Name = "labelInfo";
      this.labelInfo.Size = new System.Drawing.Size(558, 42);
      this.labelInfo.TabIndex = 0;
      this.labelInfo.Text = "label1";
      // 
      // pictureArea
      // 
      this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureArea.Location = new System.Drawing.Point(12, 30);
      this.pictureArea.Name = "pictureArea";
      this.pictureArea.Size = new System.Drawing.Size(576, 168);
      this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pictureArea.TabIndex = 2;
      this.pictureArea.TabStop = false;
      // 
      // DeviceTrendPage3
      // 
      this.Name = "DeviceTrendPage3";
      this.Size = new System.Drawing.Size(592, 414);
      this.panelPicture.ResumeLayout(false);
      this.panelEdit.ResumeLayout(false);
      this.panelHeader.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Returns false when ChangeVariable rejects a checked threshold text; for example, start
    /// unchecked and a rejected stop text gives true &amp;= false, which is false.
    /// </summary>
    public override bool ValidatePage() {
      bool check = true;

      // The enable flags are saved before the threshold values, so an unchecked condition is still
      // stored as disabled.
      arg.Variables.GetVariable("TrendStopIfFull").ValueInt = this.checkStopFull.Checked?1:0;
      arg.Variables.GetVariable("TrendStopConditionEnabled").ValueInt = this.checkStop.Checked?1:0;
      arg.Variables.GetVariable("TrendStartConditionEnabled").ValueInt = this.checkStart.Checked?1:0;
    
      // A direct cast, so it throws InvalidCastException if the namespace's function object is not
      // a PlicsMethods.
      PlicsMethods plicsMethods = (PlicsMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
      // One argument object serves both ChangeVariable calls below.
      DtmMethodArgument dtmMethodArg = new DtmMethodArgument(arg.Variables,arg.Context,arg.Dictionary,0,arg.ParameterList);
      dtmMethodArg.Cause = DtmMethodArgument.MethodCause.Normal;

      if( checkStart.Checked) {
        // The comparison is written only for a checked condition, so an unchecked one keeps its
        // earlier Sel value.
        arg.Variables.GetVariable("TrendStartConditionSel").ValueInt = comboStart.ListEx();
        // This result is overwritten here and combined with &= for the stop threshold. The page
        // returns the combined result, so a rejected value keeps the user on this page.
        check = plicsMethods.ChangeVariable("TrendStartConditionThresholdShow",this.textStart.Text,dtmMethodArg,arg.ParameterList);
      }
      if(  checkStop.Checked) {
        arg.Variables.GetVariable("TrendStopConditionSel").ValueInt = comboStop.ListEx();
        check &= plicsMethods.ChangeVariable("TrendStopConditionThresholdShow",this.textStop.Text,dtmMethodArg,arg.ParameterList);
      }
      // Both thresholds are marked for sending to the device even if their condition is unchecked,
      // so stored values are sent unchanged.
      arg.Variables.GetVariable("TrendStartConditionThresholdShow").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
      arg.Variables.GetVariable("TrendStartConditionThresholdShow").Modified = 0;

      arg.Variables.GetVariable("TrendStopConditionThresholdShow").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
      arg.Variables.GetVariable("TrendStopConditionThresholdShow").Modified = 0;
      return check;
    }
    /// <summary>
    /// All visible texts come from arg.Dictionary by id, so the page follows the dictionary's
    /// language.
    /// </summary>
    protected override bool initPage() {

      labelInfo.Text = arg.Dictionary.Text("alex_sId_79");
      pictureArea.Image=PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath,"Pages\\PgXX_TrendStartStop.png");
      checkStart.Text = arg.Dictionary.Text("3858");
      checkStop.Text = arg.Dictionary.Text("3859");
      checkStopFull.Text = arg.Dictionary.Text("3860");
      // The combo values are 0 for ">" and 1 for "<". These match what TrendStartConditionSel and
      // TrendStopConditionSel hold.
      comboStart.AddItemEx(">",0);
      comboStart.AddItemEx("<",1);
      comboStop.AddItemEx(">",0);
      comboStop.AddItemEx("<",1);

      PlicsMethods plicsMethods = (PlicsMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
      // Both thresholds use one format index so they show the same precision.
      int idx = plicsMethods.TrendValueFormat(arg);
      string startVal = plicsMethods.GetFormatedValue(arg.Variables.GetVariable("TrendStartConditionThresholdShow").ValueDbl, idx);
      string stopVal = plicsMethods.GetFormatedValue(arg.Variables.GetVariable("TrendStopConditionThresholdShow").ValueDbl, idx);
      textStart.Text = startVal;
      textStop.Text=stopVal;

      // Both rows show the same unit, taken from TrendValueUnit.
      int unitNr = arg.Variables.GetVariable("TrendValueUnit").ValueInt;
      unitStart.Text = DtmMethodsBase.UnitString(unitNr, "VVO2");
      unitStop.Text = DtmMethodsBase.UnitString(unitNr, "VVO2");

      // SetListEx is called after the items are added, because a stored value can only be matched
      // against entries that already exist.
      comboStart.SetListEx(arg.Variables.GetVariable("TrendStartConditionSel").ValueInt);
      comboStop.SetListEx(arg.Variables.GetVariable("TrendStopConditionSel").ValueInt);

      // Only the stored value 1 checks a box; every other value leaves it unchecked.
      this.checkStopFull.Checked = arg.Variables.GetVariable("TrendStopIfFull").ValueInt==1;
      this.checkStop.Checked = arg.Variables.GetVariable("TrendStopConditionEnabled").ValueInt==1;
      this.checkStart.Checked = arg.Variables.GetVariable("TrendStartConditionEnabled").ValueInt==1;
      // The checkbox handlers already call setEnabled. This explicit call covers boxes that keep
      // their designer state, since no CheckedChanged fires for them.
      setEnabled();
      return true;
    }

    /// <summary>
    /// The unit label is switched as well so the whole row greys out together.
    /// </summary>
    private void setEnabled() {

      comboStart.Enabled=checkStart.Checked;
      textStart.Enabled=checkStart.Checked;
      unitStart.Enabled=checkStart.Checked;

      comboStop.Enabled=checkStop.Checked;
      textStop.Enabled=checkStop.Checked;
      unitStop.Enabled=checkStop.Checked;
    }

    /// <summary>
    /// Both handlers refresh both rows, since setEnabled has no per-row variant.
    /// </summary>
    private void checkStart_CheckedChanged(object sender, System.EventArgs e) {
      setEnabled();
    }

    private void checkStop_CheckedChanged(object sender, System.EventArgs e) {
      setEnabled();
    }
  }
}
