/*
 * An assistant page where the user picks how to continue: internet, file, manual entry or expert
 * mode. initPage sets the texts and hides options for certain sub-types and for one vendor,
 * preselects internet and blocks stepping back. ValidatePage refuses to go on while any other
 * listed GUI is running or no communication is possible. Otherwise it stores the chosen option as
 * the HwExNavigator mode and lifts the step-back block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// 
  /// </summary>
  public class SelectionPage : AssistentPageBase
  {
    #region Fields
    //offset left
    internal static int marginLeft = 30;

    /// <summary>
    /// Each option maps to one HwExNavigator mode in ValidatePage.
    /// </summary>
    private System.Windows.Forms.RadioButton rbInet;
    private System.Windows.Forms.RadioButton rbFile;
    private System.Windows.Forms.RadioButton rbManual;
    private System.Windows.Forms.RadioButton rbExpert;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label3;
    private Container components = null;

    #endregion

    #region Constructor
    /// <summary>
    /// 
    /// </summary>
    public SelectionPage()
    {
      InitializeComponent();
      // Smallest size the page asks for from its host.
      this.minimumSize = new System.Drawing.Size(500, 400);
      
    }
    #endregion

    #region Methods
    /// <summary>
    /// 
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      // Frees the designer container only on explicit dispose.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region InitializeComponent
    /// <summary>
    /// InitializeComponent
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.rbInet = new System.Windows.Forms.RadioButton();
      this.rbFile = new System.Windows.Forms.RadioButton();
      this.rbManual = new System.Windows.Forms.RadioButton();
      this.label2 = new System.Windows.Forms.Label();
      this.rbExpert = new System.Windows.Forms.RadioButton();
      this.label3 = new System.Windows.Forms.Label();
      this.panelPicture.SuspendLayout();
      this.panelHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelPicture
      // 
      this.panelPicture.Controls.Add(this.label3);
      this.panelPicture.Controls.Add(this.rbExpert);
      this.panelPicture.Controls.Add(this.label2);
      this.panelPicture.Controls.Add(this.rbManual);
      this.panelPicture.Controls.Add(this.rbFile);
      this.panelPicture.Controls.Add(this.rbInet);
      this.panelPicture.Controls.Add(this.label1);
      this.panelPicture.Name = "panelPicture";
      this.panelPicture.Size = new System.Drawing.Size(592, 344);
      // 
      // panelEdit
      // 
      this.panelEdit.Location = new System.Drawing.Point(0, 376);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(592, 32);
      // 
      // panelHeader
      // 
      this.panelHeader.Name = "panelHeader";
      // 
      // labelHeader
      // 
      this.labelHeader.Name = "labelHeader";
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(32, 16);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(520, 80);
      this.label1.TabIndex = 4;
      this.label1.Text = "Für die korrekte Funktion des Gerätes muss eine Initialisierung der Ersatzelektron" +
          "ik durchgeführt werden.";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // rbInet
      // 
      this.rbInet.FlatStyle = System.Windows.Forms.FlatStyle.System;

      this.rbInet.Location = new System.Drawing.Point(64, 96);
      this.rbInet.Name = "rbInet";
      this.rbInet.Size = new System.Drawing.Size(456, 16);
      this.rbInet.TabIndex = 5;
      this.rbInet.Text = "radioButton1";
      // 
      // rbFile
      // 
      this.rbFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbFile.Location = new System.Drawing.Point(64, 120);
      this.rbFile.Name = "rbFile";
      this.rbFile.Size = new System.Drawing.Size(456, 16);
      this.rbFile.TabIndex = 6; 
      this.rbFile.Text = "radioButton1";
      // 
      // rbManual
      // 
      this.rbManual.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbManual.Location = new System.Drawing.Point(64, 216);
      this.rbManual.Name = "rbManual";
      this.rbManual.Size = new System.Drawing.Size(456, 16);
      this.rbManual.TabIndex = 7;
      this.rbManual.Text = "radioButton1";
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(32, 160);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(520, 56);
      this.label2.TabIndex = 8;
      this.label2.Text = "Für die korrekte Funktion des Gerätes muss eine Initialisierung der Ersatzelektron" +
          "ik durchgeführt werden.";
      this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // rbExpert
      // 
      this.rbExpert.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbExpert.Location = new System.Drawing.Point(64, 304);
      this.rbExpert.Name = "rbExpert";
      this.rbExpert.Size = new System.Drawing.Size(456, 16);
      this.rbExpert.TabIndex = 9;
      this.rbExpert.Text = "expertenmodus";
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(32, 264);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(520, 40);
      this.label3.TabIndex = 10;
      this.label3.Text = "label3";
      this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // SelectionPage
      // 
      this.Name = "SelectionPage";
      this.Size = new System.Drawing.Size(592, 408);
      this.panelPicture.ResumeLayout(false);
      this.panelHeader.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    #region ValidatePage
    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public override bool ValidatePage()
    {
      // The running GUI list is a comma-separated string of ids; any id other than 23 or 15 blocks
      // the step.
      string gui = "";
      // onAction fills the string through the ref parameter.
      base.onAction("GetRunningGuiList", "", ref gui);
      string[] idArr = gui.Split(new char[] { ',' });

      // The last element is skipped, so a list like "23,15," with a trailing comma does not fail
      // on the empty last part.
      for (int i = 0; i < idArr.Length - 1; i++)
      {
        // Compares text, so only the exact ids "23" and "15" pass: "23,15," passes, while "23,7,"
        // stops on "7".
        if ((idArr[i] != 23.ToString()) && !(idArr[i] == 15.ToString()))
        {
          // Shows the message and keeps the user on the page.
          arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jonas_sId_348"));
          return false;
        }
      }


      // The mode is stored only when communication is possible; otherwise the page shows a message
      // and refuses the step.
      if (arg.Context.CommunicationPossible)
      {
        // These checks are independent; only the checked option sets Mode, and the radio buttons
        // in one panel allow at most one to be checked.
        if (rbInet.Checked)
          (navigator as HwExNavigator).Mode = HwExNavigator.Modes.internet;
        if (rbFile.Checked)
          (navigator as HwExNavigator).Mode = HwExNavigator.Modes.file;
        if (rbManual.Checked)
          (navigator as HwExNavigator).Mode = HwExNavigator.Modes.manual;
        if (rbExpert.Checked)
          (navigator as HwExNavigator).Mode = HwExNavigator.Modes.expert;
        // Leaving this page clears the step-back block that initPage sets.
        navigator.BlockStepBack = false;
        return true;
      }
      else
      {
        // Tells the user that no communication is possible, and the page stays.
        arg.Context.SpecificFunctionContext.FdtExclamationBox(
          arg.Dictionary.Text("8031"));
        return false;
      }
    }
    #endregion

    #region initPage
    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    protected override bool initPage()
    {
      // The edit panel is hidden and given no height, so the option panel fills the page.
      panelHeader.Visible = true;
      panelHeader.BackColor = System.Drawing.SystemColors.Control;

      panelEdit.Visible = false;
      panelPicture.Dock = DockStyle.Fill;

      panelPicture.BackColor = System.Drawing.SystemColors.Control;

      panelEdit.Height = 0;

      // When the device label is visible, a second set of dictionary texts is used for all labels
      // and options.
      if ((navigator as HwExNavigator).IsDeviceLabelVisible()) 
      {
        // This set of texts is used when the device label is visible; otherwise the second set
        // below is used.
        labelHeader.Text = arg.Dictionary.Text("martin_sId_140428_093210");
        label1.Text = arg.Dictionary.Text("martin_sId_140428_093316");
        label2.Text = arg.Dictionary.Text("martin_sId_140428_093510");
        label3.Text = arg.Dictionary.Text("martin_sId_140428_093609");
        rbInet.Text = arg.Dictionary.Text("martin_sId_140428_093759");
        rbFile.Text = arg.Dictionary.Text("martin_sId_140428_093850");
        rbManual.Text = arg.Dictionary.Text("martin_sId_140428_093929");
        rbExpert.Text = arg.Dictionary.Text("martin_sId_140428_094031");
      }
      else
      {
        labelHeader.Text = arg.Dictionary.Text("jonas_sId_364");
        label1.Text = arg.Dictionary.Text("jonas_sId_365");
        label2.Text = arg.Dictionary.Text("jonas_sId_366");
        label3.Text = arg.Dictionary.Text("jonas_sId_368");
        rbInet.Text = arg.Dictionary.Text("jonas_sId_301");
        rbFile.Text = arg.Dictionary.Text("jonas_sId_303");
        rbManual.Text = arg.Dictionary.Text("jonas_sId_302");
        rbExpert.Text = arg.Dictionary.Text("jonas_sId_367");
      }
     
      // Internet is the default choice.
      rbInet.Checked = true;
      
      // hide manual entries for puls
      ZalvarenSubDeviceId subDevType = new ZalvarenSubDeviceId((navigator as HwExNavigator).DeviceSubDevTypeId);
      // Limit switches and Puls4x sub-types get only the internet and file options.
      if (subDevType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.point || P3Functions.IsPuls4x(subDevType.SubId))
      {
        // Each label sits above its option, so the label is hidden together with it.
        rbManual.Visible = false;
        rbExpert.Visible = false;
        label2.Visible = false;
        label3.Visible = false;
      }
      // For this sub-type id the expert option is also hidden, while manual entry stays visible.
      if (subDevType.SubId == "160763")  //Puls40
      {
        // The visibility checks run one after another, so a device matching more than one ends up
        // with all the matching items hidden.
        rbExpert.Visible = false;
        label3.Visible = false;

      }
      //sil: no expert-mode and no manuell input
      if (arg.Context.DtmVendor.ShortName == "SIEMENS")
      {
        // Leaves only internet and file for this vendor short name.
        rbManual.Visible = false;
        rbExpert.Visible = false;
        label2.Visible = false;
        label3.Visible = false;
      }
      // Going back is blocked while this page is shown; ValidatePage lifts the block on success.
      navigator.BlockStepBack = true;
      // The block stays until ValidatePage succeeds.
      return true;
    }
    

    #endregion
  }
}
