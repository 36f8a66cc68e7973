/*
 * A wizard page that offers three ways to restore device data: standard, from a file, or none.
 * initPage fills the texts, checks the standard choice and then disables choices when the DTM and
 * device sub-device ids differ or when the navigator holds no backup. StartAsynchronousAction
 * stores the chosen mode in the HwExNavigator. Only the standard choice starts a "Download" of the
 * backed-up instance data. CallbackMessage then ends that wait when a download or upload result
 * comes back, so the outcome of the page depends on that later callback.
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
  public class RestoreDataPage : AssistentPageBase
  {
    #region Fields

    private RadioButton rbStandard;
    private RadioButton rbNone;

    //offset left
    internal static int marginLeft = 30;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.RadioButton rbFile;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Label labelDownload;
    private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote;
    private Container components = null;

    #endregion

    #region Constructor
    /// <summary>
    /// 
    /// </summary>
    public RestoreDataPage()
    {
      InitializeComponent();
      // The minimum size of 500x300 is below the designer size, so the page may shrink.
      this.minimumSize = new System.Drawing.Size(500, 300);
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
      this.rbStandard = new System.Windows.Forms.RadioButton();
      this.rbFile = new System.Windows.Forms.RadioButton();
      this.rbNone = new System.Windows.Forms.RadioButton();
      this.label1 = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Panel();
      this.labelDownload = new System.Windows.Forms.Label();
      this.sgNote = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
      this.panelPicture.SuspendLayout();
      this.panelHeader.SuspendLayout();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelPicture
      // 
      this.panelPicture.Controls.Add(this.sgNote);
      this.panelPicture.Controls.Add(this.panel1);
      this.panelPicture.Controls.Add(this.label1);
      this.panelPicture.Controls.Add(this.rbNone);
      this.panelPicture.Controls.Add(this.rbFile);
      this.panelPicture.Controls.Add(this.rbStandard);
      this.panelPicture.Name = "panelPicture";
      this.panelPicture.Size = new System.Drawing.Size(592, 312);
      // 
      // panelEdit
      // 
      this.panelEdit.Location = new System.Drawing.Point(0, 344);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(592, 40);
      // 
      // panelHeader
      // 
      this.panelHeader.Name = "panelHeader";
      // 
      // labelHeader
      // 
      this.labelHeader.Name = "labelHeader";
      // 
      // rbStandard
      // 
      this.rbStandard.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbStandard.Location = new System.Drawing.Point(56, 80);
      this.rbStandard.Name = "rbStandard";
      this.rbStandard.Size = new System.Drawing.Size(376, 24);
      this.rbStandard.TabIndex = 0;
      this.rbStandard.Text = "Standardparameter";
      // 
      // rbFile
      // 
      this.rbFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbFile.Location = new System.Drawing.Point(56, 104);
      this.rbFile.Name = "rbFile";
      this.rbFile.Size = new System.Drawing.Size(376, 24);
      this.rbFile.TabIndex = 1;
      this.rbFile.Text = "Datei";
      // 
      // rbNone
      // 
      this.rbNone.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbNone.Location = new System.Drawing.Point(56, 128);
      this.rbNone.Name = "rbNone";
      this.rbNone.Size = new System.Drawing.Size(376, 24);
      this.rbNone.TabIndex = 3;
      this.rbNone.Text = "nein";
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(40, 24);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(512, 48);
      this.label1.TabIndex = 4;
      this.label1.Text = "Die DTM-Daten können wahlweise direkt aus dem DTM oder aus einer bereits früher e" +
          "xportierten DTM-Daten-Datei in den angeschlossenen Elektronikeinsatz kopiert wer" +
          "den.";
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.labelDownload);
      this.panel1.Location = new System.Drawing.Point(560, 16);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(528, 280);
      this.panel1.TabIndex = 6;
      this.panel1.Visible = false;
      
      // 
      // labelDownload
      // 
      this.labelDownload.Location = new System.Drawing.Point(24, 24);
      this.labelDownload.Name = "labelDownload";
      this.labelDownload.Size = new System.Drawing.Size(488, 240);
      this.labelDownload.TabIndex = 0;
      this.labelDownload.Text = "label3";
      // 
      // sgNote
      // 
      this.sgNote.ErrorTypes = ((ZALVAREN.EddDtmSuite.sgControls.ErrorType)(0));
      this.sgNote.HelpLink = null;
      this.sgNote.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(0));
      this.sgNote.Label = "Note";
      this.sgNote.Location = new System.Drawing.Point(16, 176);
      this.sgNote.Name = "sgNote";
      this.sgNote.Size = new System.Drawing.Size(536, 128);
      this.sgNote.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
      this.sgNote.TabIndex = 7;
      this.sgNote.ToolTip = null;
      this.sgNote.ToolTipStatus = null;
      // 
      // RestoreDataPage
      // 
      this.Name = "RestoreDataPage";
      this.panelPicture.ResumeLayout(false);
      this.panelHeader.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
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
      labelHeader.Text = (navigator as HwExNavigator).ModeText;

      panelHeader.Visible = true;
      labelHeader.Text = arg.Dictionary.Text("jonas_sId_415");
      panelHeader.BackColor = System.Drawing.SystemColors.Control;

      panelEdit.Visible = false;
      panelPicture.Dock = DockStyle.Fill;

      panelPicture.BackColor = System.Drawing.SystemColors.Control;

      panelEdit.Height = 0;

      label1.Text = arg.Dictionary.Text("jonas_sId_414");

      sgNote.Label = arg.Dictionary.Text("jonas_sId_419");

      labelDownload.Text = arg.Dictionary.Text("jonas_sId_420");

      rbNone.Text = arg.Dictionary.Text("jonas_sId_418");		//nein
      rbStandard.Text = arg.Dictionary.Text("jonas_sId_416"); //Standardparameter
      rbFile.Text = arg.Dictionary.Text("jonas_sId_417");				 //Datei

      // Standard is the default, and the checks below may override it.
      rbStandard.Checked = true;

      // Only the SubId parts of the DTM and device sub-device ids are compared. The measuring type
      // of the context device decides whether a mismatch still leaves the file choice enabled.
      ZalvarenSubDeviceId devType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
      ZalvarenSubDeviceId subDevType =  new ZalvarenSubDeviceId((navigator as HwExNavigator).DtmSubDevTypeId);
      ZalvarenSubDeviceId subDevTypeDev =  new ZalvarenSubDeviceId((navigator as HwExNavigator).DeviceSubDevTypeId);
      if (devType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.point)
      {
        if (subDevTypeDev.SubId != subDevType.SubId)
        {
          // For point devices with a mismatch, only "none" and "file" can be chosen, and "none" is
          // preselected.
          rbNone.Checked = true;
          rbFile.Enabled = true;
          rbStandard.Enabled = false;
          sgNote.Label = arg.Dictionary.Text("jonas_sId_345");
        }
      }
      else
      {
        if (subDevTypeDev.SubId != subDevType.SubId)
        {
          // For other measuring types with a mismatch, only "none" remains.
          rbNone.Checked = true;
          rbFile.Enabled = false;
          rbStandard.Enabled = false;
          sgNote.Label = arg.Dictionary.Text("jonas_sId_345");
        }
      }

      // This runs last, so an empty backup disables file and standard in every case. For example,
      // a point device with a mismatch ends with only "none" usable.
      if ((navigator as HwExNavigator).DevDataBackup == "")
      {
        rbNone.Checked = true;
        rbStandard.Enabled = false;
        rbFile.Enabled = false;
      }

      return true;
    }
    #endregion

    #region StartAsynchronousAction
    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public override bool StartAsynchronousAction()
    {
      // Each branch records the mode first. Only the standard branch can return true, and then
      // only when onAction reports "1".
      if (rbNone.Checked)
      {
        (navigator as HwExNavigator).RestoreMode = HwExNavigator.RestoreModes.none;
        return false;
      }
      else if (rbStandard.Checked)
      {
        string ret = "";
        (navigator as HwExNavigator).RestoreMode = HwExNavigator.RestoreModes.dtm;
        DownloadRequestInfo info = new DownloadRequestInfo();
        // Restores the device data saved in the navigator's backup string, so it can be adjusted
        // and sent back as the download request.
        InstanceVariables devData = InstanceVariables.DeSerialize((navigator as HwExNavigator).DevDataBackup);

        //Check the plattform and set counter to -1
        if (arg.Context.Plattform == "P3")        
          foreach (InstanceVariable var in devData.Variables)
          {
            // On the "P3" platform, every variable whose ID starts with "ChangeCounter" is set to
            // -1 with status allDataLoaded before serializing again. Other platforms send the
            // backup unchanged.
            if (var.ID.StartsWith("ChangeCounter"))
            {
              var.ValueInt = -1;
              var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
          }          
        
        
        info.InstanceDataXml = devData.Serialize();
        info.DownloadAll = true;
        // ret receives the reply of the "Download" action, and any value other than "1" counts as
        // not started.
        base.onAction("Download", info.Serialize(), ref ret);
        // labelDownload sits inside panel1, so these coordinates are relative to panel1.
        labelDownload.Left = 0;
        labelDownload.Top = 0;
        labelDownload.Visible = true;
        return ret == "1";
      }
      else if (rbFile.Checked)
      {
        (navigator as HwExNavigator).RestoreMode = HwExNavigator.RestoreModes.file;
        // The file choice only records the mode; no download is started here.
        return false;

      } 
      // Reached only if no radio button is checked; RestoreMode is then left unchanged.
      return false;
    }
    #endregion

    #region CallbackMessage
    /// <summary>
    /// 
    /// </summary>
    /// <param name="messageType"></param>
    /// <param name="messageData"></param>
    /// <returns></returns>
    public override string CallbackMessage(string messageType, object messageData)
    {
      // Only Download or Receive results end the wait; a failure shows a message and then ends
      // the wait as failed.
      if (messageData is CommServiceResult)
      {
        // Results of other job types and other message data are ignored, and the wait continues.
        CommServiceResult result = messageData as CommServiceResult;
        //Download or Receive has finished.
        if (result.JobType == CommJob.JobTypes.downloadGui.ToString() || result.JobType == CommJob.JobTypes.uploadGui.ToString())
        {
          // Only a Success value of 1 counts as success. Any other value first shows the
          // dictionary text as an exclamation box, then reports failure.
          if (result.Success == 1)
          {
            onAsyncActionFinished(true);
          }
          else
          {
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jonas_sId_248"));
            onAsyncActionFinished(false);
          }
        }
      }
      // The reply is "1" in every case, whether the message was used or ignored.
      return "1";
    }
    #endregion
  }
}
