/*
 * Offers only internet and file as ways to continue. It uses the same running-GUI check and
 * communication check as the full selection page. initPage uses one fixed set of texts, preselects
 * internet and blocks stepping back. ValidatePage writes the chosen mode and lifts that block only
 * when both checks pass.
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
  public class SelectionPageSil : AssistentPageBase
  {
    #region Fields
    //offset left
    internal static int marginLeft = 30;

    private System.Windows.Forms.RadioButton rbInet;
    private System.Windows.Forms.RadioButton rbFile;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.Windows.Forms.Label label1;
    /// <summary>
    /// Designer container; it is freed in Dispose.
    /// </summary>
    private Container components = null;

    #endregion

    #region Constructor
    /// <summary>
    /// 
    /// </summary>
    public SelectionPageSil()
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
      // The container is freed only on explicit dispose.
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
      this.panelPicture.SuspendLayout();
      // 
      // panelPicture
      // 
      this.panelPicture.Controls.Add(this.rbFile);
      this.panelPicture.Controls.Add(this.rbInet);
      this.panelPicture.Controls.Add(this.label1);
      this.panelPicture.Name = "panelPicture";
      this.panelPicture.Size = new System.Drawing.Size(592, 344);
      this.panelPicture.Controls.SetChildIndex(this.label1, 0);
      this.panelPicture.Controls.SetChildIndex(this.rbInet, 0);
      this.panelPicture.Controls.SetChildIndex(this.rbFile, 0);
      this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
      // 
      // panelEdit
      // 
      this.panelEdit.Location = new System.Drawing.Point(0, 376);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(592, 8);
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
      // SelectionPage
      // 
      this.Name = "SelectionPage";
      this.Size = new System.Drawing.Size(592, 408);
      this.panelPicture.ResumeLayout(false);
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
      string gui = "";
      // onAction fills the comma-separated id list through the ref parameter.
      base.onAction("GetRunningGuiList", "", ref gui);
      string[] idArr = gui.Split(new char[] { ',' });

      // As on the full selection page, the last element is skipped, so the empty part after a
      // trailing comma is ignored.
      for (int i = 0; i < idArr.Length - 1; i++)
      {
        // Only the exact texts "23" and "15" pass, so "23,7," stops on "7".
        if ((idArr[i] != 23.ToString()) && !(idArr[i] == 15.ToString()))
        {
          // Shows the message and keeps the page.
          arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jonas_sId_348"));
          return false;
        }
      }
      

      // Only internet and file can be chosen here; the mode is written only when communication is
      // possible.
      if (arg.Context.CommunicationPossible)
      {
        // Exactly one of the two is checked, because internet starts checked and the two radio
        // buttons share a panel.
        if (rbInet.Checked)
          (navigator as HwExNavigator).Mode = HwExNavigator.Modes.internet;
        if (rbFile.Checked)
          (navigator as HwExNavigator).Mode = HwExNavigator.Modes.file;
        // Lifts the step-back block that initPage set.
        navigator.BlockStepBack = false;
        return true;
      }
      else
      {
        // Without communication the page shows this message and refuses the step.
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


      // Always the same text set; this page has no device-label variant.
      labelHeader.Text = arg.Dictionary.Text("jonas_sId_364");
      label1.Text = arg.Dictionary.Text("jonas_sId_365");
      
      rbInet.Text = arg.Dictionary.Text("jonas_sId_301");
      rbFile.Text = arg.Dictionary.Text("jonas_sId_303");
      
      // Internet is preselected, so a mode is always set when validation passes.
      rbInet.Checked = true;


      // Step back stays blocked until ValidatePage succeeds.
      navigator.BlockStepBack = true;
      return true;
    }
    

    #endregion
  }
}
