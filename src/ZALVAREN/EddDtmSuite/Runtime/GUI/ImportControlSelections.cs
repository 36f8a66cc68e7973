/*
 * Implements one page of an import assistant where the user picks how device data are imported,
 * using four radio buttons that stand for restoreBackup, cloneDevice, userDefined and changedData.
 * initPage sets the page's minimum size, loads a picture chosen by the device's measuring type,
 * replaces the designer texts with dictionary texts and checks the button for the mode the
 * navigator already holds. ValidatePage maps the checked button back to an ImportMode and writes
 * it to the navigator's ImportSelection. Both methods cast navigator to ImportAssiNavigator, so
 * the page expects to run inside that navigator.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  public class ImportControlSelections : AssistentPageBase
  {
    private System.Windows.Forms.PictureBox pictureArea;
    /// <summary>
    /// The four radio buttons are added to the same container, panelEdit, so WinForms keeps at most
    /// one of them checked at a time.
    /// </summary>
    private System.Windows.Forms.RadioButton radioButtonSel1;
    private System.Windows.Forms.RadioButton radioButtonSel2;
    private System.Windows.Forms.RadioButton radioButtonSel3;
    private System.Windows.Forms.RadioButton radioButtonSel4;
    private System.Windows.Forms.Label labelhdr;
    private System.Windows.Forms.Label labelInfoDevice;
    private System.Windows.Forms.Label labelInfoOpt;
    /// <summary>
    /// Only disposed when it is not null, because InitializeComponent never creates it.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// The values of this enum are never read in the code shown.
    /// </summary>
    private enum ParameterSelect
    {
      Nothing = -1,
      Kunden = 1,
      Spezial = 2,
      Labor = 3
    }

    public ImportControlSelections()
    {
      InitializeComponent();
    }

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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>

    private void InitializeComponent()
    {
      this.pictureArea = new System.Windows.Forms.PictureBox();
      this.radioButtonSel1 = new System.Windows.Forms.RadioButton();
      this.radioButtonSel2 = new System.Windows.Forms.RadioButton();
      this.radioButtonSel3 = new System.Windows.Forms.RadioButton();
      this.radioButtonSel4 = new System.Windows.Forms.RadioButton();
      this.labelhdr = new System.Windows.Forms.Label();
      this.labelInfoDevice = new System.Windows.Forms.Label();
      this.labelInfoOpt = new System.Windows.Forms.Label();
      this.panelPicture.SuspendLayout();
      this.panelEdit.SuspendLayout();
      this.panelHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelPicture
      // 
      this.panelPicture.Controls.Add(this.pictureArea);
      this.panelPicture.Name = "panelPicture";
      // 
      // panelEdit
      // 
      this.panelEdit.Controls.Add(this.labelInfoOpt);
      this.panelEdit.Controls.Add(this.labelInfoDevice);
      this.panelEdit.Controls.Add(this.labelhdr);
      this.panelEdit.Controls.Add(this.radioButtonSel4);
      this.panelEdit.Controls.Add(this.radioButtonSel3);
      this.panelEdit.Controls.Add(this.radioButtonSel2);
      this.panelEdit.Controls.Add(this.radioButtonSel1);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(592, 218);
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
      // pictureArea
      //
      this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pictureArea.Location = new System.Drawing.Point(0, 0);
      this.pictureArea.Name = "pictureArea";
      this.pictureArea.Size = new System.Drawing.Size(592, 200);
      this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pictureArea.TabIndex = 3;
      this.pictureArea.TabStop = false;
      // 
      // radioButtonSel1
      // 
      this.radioButtonSel1.Location = new System.Drawing.Point(54, 72);
      this.radioButtonSel1.Name = "radioButtonSel1";
      this.radioButtonSel1.Size = new System.Drawing.Size(342, 24);
      this.radioButtonSel1.TabIndex = 0;
      this.radioButtonSel1.Text = "Daten des Geräts wiederherstellen";
      // 
      // radioButtonSel2
      // 
      this.radioButtonSel2.Location = new System.Drawing.Point(54, 138);
      this.radioButtonSel2.Name = "radioButtonSel2";
      this.radioButtonSel2.Size = new System.Drawing.Size(342, 24);
      this.radioButtonSel2.TabIndex = 1;
      this.radioButtonSel2.Text = "Daten eines anderen Geräts übernehmen";
      // 
      // radioButtonSel3
      // 
      this.radioButtonSel3.Location = new System.Drawing.Point(54, 162);
      this.radioButtonSel3.Name = "radioButtonSel3";
      this.radioButtonSel3.Size = new System.Drawing.Size(342, 24);
      this.radioButtonSel3.TabIndex = 2;
      this.radioButtonSel3.Text = "Benutzerdefinierte Übernahme von Daten";
      // 
      // radioButtonSel4
      // 
      this.radioButtonSel4.Location = new System.Drawing.Point(54, 186);
      this.radioButtonSel4.Name = "radioButtonSel4";
      this.radioButtonSel4.Size = new System.Drawing.Size(342, 24);
      this.radioButtonSel4.TabIndex = 3;
      this.radioButtonSel4.Text = "Nur geänderte Daten übernehmen";
      // 
      // labelhdr
      // 
      this.labelhdr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelhdr.Location = new System.Drawing.Point(24, 12);
      this.labelhdr.Name = "labelhdr";
      this.labelhdr.Size = new System.Drawing.Size(486, 18);
      this.labelhdr.TabIndex = 4;
      this.labelhdr.Text = "labelhdr";
      // 
      // labelInfoDevice
      // 
      this.labelInfoDevice.Location = new System.Drawing.Point(24, 36);
      this.labelInfoDevice.Name = "labelInfoDevice";
      this.labelInfoDevice.Size = new System.Drawing.Size(486, 30);
      this.labelInfoDevice.TabIndex = 5;
      this.labelInfoDevice.Text = "label2";
      // 
      // labelInfoOpt
      // 
      this.labelInfoOpt.Location = new System.Drawing.Point(24, 102);
      this.labelInfoOpt.Name = "labelInfoOpt";
      this.labelInfoOpt.Size = new System.Drawing.Size(486, 30);
      this.labelInfoOpt.TabIndex = 6;
      this.labelInfoOpt.Text = "label3";
      // 
      // ImportControlSelections
      // 
      this.Name = "ImportControlSelections";
      this.Size = new System.Drawing.Size(592, 450);
      this.panelPicture.ResumeLayout(false);
      this.panelEdit.ResumeLayout(false);
      this.panelHeader.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion


    /// <summary>
    /// Reads the buttons in order, so a later checked button would win; with one shared container
    /// at most one is checked.
    /// </summary>
    public override bool ValidatePage()
    {

      DtmMethodsBase.ImportMode ImportSel =  DtmMethodsBase.ImportMode.restoreBackup;

      // No branch applies when no button is checked, so the page then stores ImportMode.restoreBackup,
      // the same as the first button.
      if (radioButtonSel1.Checked == true)
        ImportSel = DtmMethodsBase.ImportMode.restoreBackup;

      if (radioButtonSel2.Checked == true)
        ImportSel = DtmMethodsBase.ImportMode.cloneDevice;

      if (radioButtonSel3.Checked == true)
        ImportSel = DtmMethodsBase.ImportMode.userDefined;

      if (radioButtonSel4.Checked == true)
        ImportSel = DtmMethodsBase.ImportMode.changedData;

      ((ImportAssiNavigator)navigator).ImportSelection = ImportSel;

      // Always accepts the page, so this page never blocks moving on.
      return true;
    }

    /// <summary>
    /// Sets the page's minimum size to 592 by 420, smaller than the 592 by 450 designer size.
    /// </summary>
    protected override bool initPage()
    {

      minimumSize = new Size(592, 420);

      // The picture depends only on the measuring type decoded from the device type id; Bluetooth
      // devices get their own image, all others the shared one.
      ZalvarenSubDeviceId typeId= new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

      if (typeId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Ble)
        pictureArea.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgPRO_Softwareupdate.png");
      else
        pictureArea.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgXX_Softwareupdate.png");

      // These dictionary texts replace the designer's placeholder and German texts at runtime, so
      // the designer texts never reach the user.
      labelhdr.Text = arg.Dictionary.Text("kaspar_sId_809");
      labelInfoDevice.Text = arg.Dictionary.Text("kaspar_sId_810");
      labelInfoOpt.Text = arg.Dictionary.Text("kaspar_sId_811");
      radioButtonSel1.Text = arg.Dictionary.Text("kaspar_sId_812");
      radioButtonSel2.Text = arg.Dictionary.Text("kaspar_sId_813");
      radioButtonSel3.Text = arg.Dictionary.Text("kaspar_sId_814");
      radioButtonSel4.Text = arg.Dictionary.Text("kaspar_sId_815");

      // The page reads the choice already held by the navigator, so returning to this page shows
      // the earlier selection instead of resetting it.
      DtmMethodsBase.ImportMode ImportSel = ((ImportAssiNavigator)navigator).ImportSelection;

      // An oldStyle selection in the navigator means no mode is stored yet; the page then checks
      // the first button, so ValidatePage writes restoreBackup back unless the user changes it.
      if (ImportSel == DtmMethodsBase.ImportMode.oldStyle)
        ImportSel = DtmMethodsBase.ImportMode.restoreBackup;

      // A stored mode outside these four, other than oldStyle, checks no button, and ValidatePage
      // would then store restoreBackup.
      if (ImportSel == DtmMethodsBase.ImportMode.restoreBackup)
        radioButtonSel1.Checked = true;

      if (ImportSel== DtmMethodsBase.ImportMode.cloneDevice)
        radioButtonSel2.Checked = true;

      if (ImportSel == DtmMethodsBase.ImportMode.userDefined)
        radioButtonSel3.Checked = true;

      if (ImportSel == DtmMethodsBase.ImportMode.changedData)
        radioButtonSel4.Checked = true;
      
      // Always succeeds, even when no button ends up checked.
      return true;
    }

  }
}
