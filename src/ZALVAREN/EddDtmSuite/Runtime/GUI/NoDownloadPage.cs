/*
 * A wizard page that only shows a header and one message, with no input from the user. initPage
 * fills both texts from the dictionary, hides the edit panel and lets the picture panel fill the
 * page, and ValidatePage lets the wizard move on unconditionally.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// 
  /// </summary>
  public class NoDownloadPage : AssistentPageBase
  {
    #region Fields
    //offset left
    internal static int marginLeft = 30;

    private System.Windows.Forms.Label label1;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private Container components = null;

    #endregion

    #region Constructor
    /// <summary>
    /// 
    /// </summary>
    public NoDownloadPage()
    {
      InitializeComponent();
      // The minimum size (500x400) is smaller than the designer size of 592x408, so the page can
      // shrink below its layout size.
      this.minimumSize = new Size(500, 400);
    }
    #endregion

    #region Methods
    /// <summary>
    /// 
    /// </summary>
    /// <param name="disposing"></param>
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
    #endregion

    #region InitializeComponent
    /// <summary>
    /// InitializeComponent
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.panelPicture.SuspendLayout();
      this.panelHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelPicture
      // 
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
      this.label1.Size = new System.Drawing.Size(512, 312);
      this.label1.TabIndex = 4;
      this.label1.Text = "Sie haben sich entschlossen, die Wiederherstellung der DTM-Daten zu überspringen" +
          ".";

      // 
      // NoDownloadPage
      // 
      this.Name = "NoDownloadPage";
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
      // The page has no fields to check, so it never blocks leaving the page.
      return true;
    }
    #endregion

    #region initPage
    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    protected override bool initPage()
    {
      labelHeader.Text = arg.Dictionary.Text("jonas_sId_426");


      // Hiding panelEdit and giving it zero height, while panelPicture is docked to Fill, gives
      // the message label the whole area below the header.
      panelHeader.Visible = true;
      panelEdit.Visible = false;
      panelPicture.Dock = DockStyle.Fill;
      panelEdit.Height = 0;

      // Replaces the fixed German designer text with the dictionary text.
      label1.Text = arg.Dictionary.Text("jonas_sId_421");

      return true;
    }
    #endregion
  }
}
