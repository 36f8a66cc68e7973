/*
 * Builds the second page of the device-trend wizard, which sets when trend points are recorded: on
 * a fixed time raster, when the value changes by a set difference, or both. initPage fills the
 * raster combo and the difference field from stored variables. It shows the difference in the unit
 * that DeviceTrendPage1.ValidatePage wrote to TrendValueUnit. ValidatePage writes the choices back
 * and sums them into TrendModeSel (0 raster, 1 difference, 2 both). setEnabled keeps at least one
 * of the two check boxes checked. initFlag keeps the CheckedChanged handlers from running while
 * initPage sets up the boxes.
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
  public class DeviceTrendPage2 : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase {

    /// <summary>
    /// Set to true in the constructor and cleared at the end of initPage, so the check-box handlers
    /// do nothing until the page has loaded.
    /// </summary>
    private bool initFlag;

    private System.Windows.Forms.CheckBox checkRaster;
    private System.Windows.Forms.CheckBox checkDifference;
    private ComboBoxEx comboRaster;
    private System.Windows.Forms.TextBox textDifference;
    private System.Windows.Forms.Label unit;

    private System.Windows.Forms.Label labelInfo;
    private System.Windows.Forms.PictureBox pictureArea;

    private System.ComponentModel.Container components = null;

    public DeviceTrendPage2() {

      InitializeComponent();
      initFlag=true;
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
    private void InitializeComponent() {
      this.checkRaster = new System.Windows.Forms.CheckBox();
      this.checkDifference = new System.Windows.Forms.CheckBox();
      this.comboRaster = new ComboBoxEx();
      this.textDifference = new System.Windows.Forms.TextBox();
      this.unit = new System.Windows.Forms.Label();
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
      this.panelEdit.Controls.Add(this.unit);
      this.panelEdit.Controls.Add(this.textDifference);
      this.panelEdit.Controls.Add(this.comboRaster);
      this.panelEdit.Controls.Add(this.checkDifference);
      this.panelEdit.Controls.Add(this.checkRaster);
      this.panelEdit.Name = "panelEdit";
      // 
      // panelHeader
      // 
      this.panelHeader.Name = "panelHeader";
      // 
      // labelHeader
      // 
      this.labelHeader.Name = "labelHeader";
      // 
      // checkRaster
      // 
      this.checkRaster.Location = new System.Drawing.Point(30, 18);
      this.checkRaster.Name = "checkRaster";
      this.checkRaster.Size = new System.Drawing.Size(210, 18);
      this.checkRaster.TabIndex = 0;
      this.checkRaster.Text = "Raster";
      this.checkRaster.CheckedChanged += new System.EventHandler(this.checkRaster_CheckedChanged);
      // 
      // checkDifference
      // 
      this.checkDifference.Location = new System.Drawing.Point(30, 54);
      this.checkDifference.Name = "checkDifference";
      this.checkDifference.Size = new System.Drawing.Size(210, 18);
      this.checkDifference.TabIndex = 1;
      this.checkDifference.Text = "Differenz";
      this.checkDifference.CheckedChanged += new System.EventHandler(this.checkDifference_CheckedChanged);
      // 
      // comboRaster
      // 
      this.comboRaster.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboRaster.Location = new System.Drawing.Point(246, 18);
      this.comboRaster.Name = "comboRaster";
      this.comboRaster.Size = new System.Drawing.Size(180, 21);
      this.comboRaster.TabIndex = 2;
      this.comboRaster.SelectedIndexChanged += new System.EventHandler(this.comboRaster_SelectedIndexChanged);
      // 
      // textDifference
      // 
      this.textDifference.Location = new System.Drawing.Point(246, 54);
      this.textDifference.Name = "textDifference";
      this.textDifference.Size = new System.Drawing.Size(114, 20);
      this.textDifference.TabIndex = 3;
      this.textDifference.Text = "textBox1";
      // 
      // unit
      // 
      this.unit.Location = new System.Drawing.Point(366, 54);
      this.unit.Name = "unit";
      this.unit.Size = new System.Drawing.Size(120, 18);
      this.unit.TabIndex = 4;
      this.unit.Text = "m";
      this.unit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // labelInfo
      // 
      this.labelInfo.Location = new System.Drawing.Point(24, 6);
      this.labelInfo.Name = "labelInfo";
      this.labelInfo.Size = new System.Drawing.Size(558, 54);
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
      this.pictureArea.TabIndex = 1;
      this.pictureArea.TabStop = false;
      // 
      // DeviceTrendPage2
      // 
      this.Name = "DeviceTrendPage2";
      this.panelPicture.ResumeLayout(false);
      this.panelEdit.ResumeLayout(false);
      this.panelHeader.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    public override bool ValidatePage() {
      // Stays true when difference is off, so the page then always validates. Otherwise it carries
      // the result of ChangeVariable.
      bool check = true;
      int mode=0;
      if( checkDifference.Checked) {
        DtmMethodsBase fcts=new DtmMethodsBase();
        DtmMethodArgument dtmMethodArg = new DtmMethodArgument(arg.Variables,arg.Context,arg.Dictionary,0,arg.ParameterList);
        dtmMethodArg.Cause=DtmMethodArgument.MethodCause.Normal;
        // The typed text goes through ChangeVariable, not a direct assignment, and its result
        // decides whether the page validates.
        check = fcts.ChangeVariable("TrendTriggerDifferenceShow",this.textDifference.Text,dtmMethodArg,arg.ParameterList);

        arg.Variables.GetVariable("TrendTriggerDifferenceShow").Status=InstanceVariables.InstanceDataStatusTypes.validModified;
        arg.Variables.GetVariable("TrendTriggerDifferenceShow").Modified=0;
        mode = 1;
      }
      if( checkRaster.Checked) {
        arg.Variables.GetVariable("TrendSamplerateSel").ValueInt = comboRaster.ListEx();
        // Difference alone gives 1, raster alone 0, and both 2.
        if( mode==1) mode=2;
      }

      arg.Variables.GetVariable("TrendModeSel").ValueInt = mode;
      return check;
    }
    protected override bool initPage() {
      labelInfo.Text = arg.Dictionary.Text("alex_sId_78");
      pictureArea.Image=PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath,"Pages\\PgXX_TrendStartStop.png");
      checkRaster.Left = DeviceTrendPage1.marginLeft;
      checkDifference.Left = DeviceTrendPage1.marginLeft;
      checkRaster.Text = arg.Dictionary.Text("3855");
      checkDifference.Text = arg.Dictionary.Text("3856");

      comboRaster.Items.Clear();
      PlicsMethods plicsMethods = (PlicsMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
      SelectionList list = plicsMethods.GTrendZeitrasterAuswahl(arg.Variables);
      foreach( SelctionListItem item in list.Items) {
        comboRaster.AddItemEx(item.Label,item.NumValue);
      }
      comboRaster.SetListEx(arg.Variables.GetVariable("TrendSamplerateSel").ValueInt);
      // Precision index that controls how the stored difference is formatted in the text box.
      int idx = plicsMethods.TrendValueFormat(arg);

      string val = plicsMethods.GetFormatedValue(arg.Variables.GetVariable("TrendTriggerDifferenceShow").ValueDbl, idx);
      textDifference.Text = val;
      unit.Text = DtmMethodsBase.UnitString(arg.Variables.GetVariable("TrendValueUnit").ValueInt, "VVO2");

      int mode = arg.Variables.GetVariable("TrendModeSel").ValueInt;
      // Stored mode 0 checks only raster, 1 only difference, and 2 both. Any other value, such as
      // 3, checks neither, and setEnabled then turns raster on.
      checkRaster.Checked = mode == 0 || mode==2;
      checkDifference.Checked = mode == 1 || mode==2;
      setEnabled();
      initFlag=false;
      return true;
    }

    private void setEnabled() {
      comboRaster.Enabled=checkRaster.Checked;
      textDifference.Enabled = checkDifference.Checked;
      unit.Enabled = checkDifference.Checked;

      // The difference test runs first, so when both boxes end up cleared, raster is the one
      // re-checked. Clearing raster while difference is off just checks it again.
      if( checkDifference.Checked==false ) {
        // Once initFlag is cleared, this fires checkRaster_CheckedChanged, which calls setEnabled
        // again. That call makes no further change, so the recursion stops after one level.
        checkRaster.Checked=true;
      }
      if( checkRaster.Checked==false) {
        checkDifference.Checked=true;
      }

    }

    private void comboRaster_SelectedIndexChanged(object sender, System.EventArgs e) {

    }

    private void checkRaster_CheckedChanged(object sender, System.EventArgs e) {
      if( initFlag) return;
      setEnabled();
    }

    private void checkDifference_CheckedChanged(object sender, System.EventArgs e) {
      if( initFlag) return;
      setEnabled();
    }
  }
}
