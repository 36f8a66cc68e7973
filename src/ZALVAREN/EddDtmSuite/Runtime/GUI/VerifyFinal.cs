/*
 * A summary page of the assistant that shows a header and two text blocks in its edit panel. The
 * designer builds the layout, initPage fills the texts from the dictionary, ValidatePage lets the
 * page finish, and Dispose releases the designer container before the base class.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// 
  /// </summary>
  public class VerifyFinal : AssistentPageBase
  {
    #region Fields
    /// <summary>
    /// First summary block, anchored to stretch with the page width above the second block.
    /// </summary>
    private System.Windows.Forms.Label labelSummery1;

    private System.Windows.Forms.Label labelSummery2;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    #endregion

    #region Constructor
    /// <summary>
    /// 
    /// </summary>
    public VerifyFinal() 
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }
    #endregion

    #region Methods
    /// <summary>
    /// 
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      // The container is released only when disposing is true, while the base class is disposed in
      // both cases.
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
      this.labelSummery1 = new System.Windows.Forms.Label();
      this.labelSummery2 = new System.Windows.Forms.Label();
      this.panelEdit.SuspendLayout();
      // 
      // panelPicture
      // 
      this.panelPicture.Name = "panelPicture";
      this.panelPicture.Size = new System.Drawing.Size(592, 32);
      // 
      // panelEdit
      // 
      this.panelEdit.BackColor = System.Drawing.Color.White;
      this.panelEdit.Controls.Add(this.labelSummery2);
      this.panelEdit.Controls.Add(this.labelSummery1);
      this.panelEdit.Location = new System.Drawing.Point(0, 64);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(592, 408);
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
      // labelSummery1
      // 
      this.labelSummery1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.labelSummery1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelSummery1.Location = new System.Drawing.Point(40, 24);
      this.labelSummery1.Name = "labelSummery1";
      this.labelSummery1.Size = new System.Drawing.Size(468, 40);
      this.labelSummery1.TabIndex = 13;
      this.labelSummery1.Text = "label1";
      // 
      // labelSummery2
      // 
      this.labelSummery2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.labelSummery2.Location = new System.Drawing.Point(40, 88);
      this.labelSummery2.Name = "labelSummery2";
      this.labelSummery2.Size = new System.Drawing.Size(468, 96);
      this.labelSummery2.TabIndex = 16;
      this.labelSummery2.Text = "label1";
      // 
      // VerifyFinal
      // 
      this.Name = "VerifyFinal";
      this.Size = new System.Drawing.Size(592, 472);
      this.panelEdit.ResumeLayout(false);
    }
    #endregion

    #region ValidatePage
    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public override bool ValidatePage()
    {
      // The summary page has nothing to check, so finishing is always allowed.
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
      // The minimum size is set here, not in the constructor, and is smaller than on the other
      // pages.
      minimumSize = new System.Drawing.Size(350, 350);
      // Replaces the height of 32 set in InitializeComponent.
      panelPicture.Height = 30;
      // The header joins two dictionary texts with a space; the second lookup passes "4" as an
      // extra argument.
      labelHeader.Text = arg.Dictionary.Text("martin_sId_120223_083302") + " " + arg.Dictionary.Text("6185", "4");
      // Both summary labels get their texts from the dictionary on each initPage, replacing the
      // designer placeholder "label1".
      labelSummery1.Text = arg.Dictionary.Text("Martin_sId_150326_085818");
      labelSummery2.Text = arg.Dictionary.Text("Martin_sId_150327_133023");
      // Returns true unconditionally, so initialisation never reports failure.
      return true;
    }
    #endregion
  }
}
