/*
 * Wizard page that gets a zero count rate. It shows the previous rate, the current rate and the
 * tare difference of the process value, and stores the rate and a UTC timestamp in the instance
 * variables. For a compatible device, initPage asks for a data collection through onAction, and
 * CallbackMessage later fills the fields from the returned XML through the CalibrationNavigator.
 * Otherwise the fields are filled at once from values already held by the navigator. Editing the
 * current rate rewrites the variable and the timestamp, and StartAsynchronousAction downloads the
 * serialized variables.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for CalibrationNullInfo.
	/// </summary>
  public class CalibrationNullInfo : AssistentPageBase
  {
    private PictureBox pictureArea;
    /// <summary>
    /// Set by showInfo on every initPage that gets past the data-collection request.
    /// </summary>
    private PictureGenerator pictGen;
    private sgControls.sgNote sgNote1;
    /// <summary>
    /// The only editable field. Its ValueChanged handler copies the value into the
    /// WeighCalibrationNullRate variable.
    /// </summary>
    private sgControls.sgTextBox sgTextBoxCounts;
    private sgControls.sgTextBox sgTextBoxProzess;

    private System.ComponentModel.Container components = null;
    private sgControls.sgTextBox sgTextBoxOldCounts;

    public CalibrationNullInfo()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

		#region Windows Form Designer generated code
		/// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.pictureArea = new System.Windows.Forms.PictureBox();
      this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
      this.sgTextBoxOldCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
      this.sgTextBoxCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
      this.sgTextBoxProzess = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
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
      this.panelEdit.Controls.Add(this.sgTextBoxProzess);
      this.panelEdit.Controls.Add(this.sgTextBoxCounts);
      this.panelEdit.Controls.Add(this.sgTextBoxOldCounts);
      this.panelEdit.Controls.Add(this.sgNote1);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(592, 248);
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
      this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureArea.Location = new System.Drawing.Point(16, 16);
      this.pictureArea.Name = "pictureArea";
      this.pictureArea.Size = new System.Drawing.Size(570, 174);
      this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pictureArea.TabIndex = 2;
      this.pictureArea.TabStop = false;
      // 
      // sgNote1
      // 
      this.sgNote1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.sgNote1.ErrorTypes = ((ZALVAREN.EddDtmSuite.sgControls.ErrorType)(0));
      this.sgNote1.HelpLink = null;
      this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
      this.sgNote1.Label = null;
      this.sgNote1.Location = new System.Drawing.Point(0, 16);
      this.sgNote1.Name = "sgNote1";
      this.sgNote1.Size = new System.Drawing.Size(592, 40);
      this.sgNote1.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
      this.sgNote1.TabIndex = 4;
      this.sgNote1.ToolTip = null;
      this.sgNote1.ToolTipStatus = null;
      // 
      // sgTextBoxOldCounts
      // 
      this.sgTextBoxOldCounts.CurrentUnit = "ct/s";
      this.sgTextBoxOldCounts.CurrentValue = null;
      this.sgTextBoxOldCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Glb;
      this.sgTextBoxOldCounts.Enabled = false;
      this.sgTextBoxOldCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
      this.sgTextBoxOldCounts.FormatInfo = 0;
      this.sgTextBoxOldCounts.HelpLink = null;
      this.sgTextBoxOldCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Single;
      this.sgTextBoxOldCounts.Label = "Bisherige Nullrate";
      this.sgTextBoxOldCounts.Location = new System.Drawing.Point(0, 64);
      this.sgTextBoxOldCounts.Name = "sgTextBoxOldCounts";
      this.sgTextBoxOldCounts.Readonly = true;
      this.sgTextBoxOldCounts.Size = new System.Drawing.Size(600, 32);
      this.sgTextBoxOldCounts.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
      this.sgTextBoxOldCounts.TabIndex = 7;
      this.sgTextBoxOldCounts.ToolTip = null;
      this.sgTextBoxOldCounts.ToolTipStatus = null;
      // 
      // sgTextBoxCounts
      // 
      this.sgTextBoxCounts.CurrentUnit = "ct/s";
      this.sgTextBoxCounts.CurrentValue = null;
      this.sgTextBoxCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Glb;
      this.sgTextBoxCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Double;
      this.sgTextBoxCounts.FormatInfo = 0;
      this.sgTextBoxCounts.HelpLink = null;
      this.sgTextBoxCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Single;
      this.sgTextBoxCounts.Label = "Aktuelle Nullrate";
      this.sgTextBoxCounts.Location = new System.Drawing.Point(0, 104);
      this.sgTextBoxCounts.Name = "sgTextBoxCounts";
      this.sgTextBoxCounts.Readonly = false;
      this.sgTextBoxCounts.Size = new System.Drawing.Size(600, 32);
      this.sgTextBoxCounts.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
      this.sgTextBoxCounts.TabIndex = 8;
      this.sgTextBoxCounts.ToolTip = null;
      this.sgTextBoxCounts.ToolTipStatus = null;
      this.sgTextBoxCounts.ValueChanged += new System.EventHandler(this.sgTextBoxCounts_ValueChanged);
      // 
      // sgTextBoxProzess
      // 
      this.sgTextBoxProzess.CurrentUnit = "";
      this.sgTextBoxProzess.CurrentValue = null;
      this.sgTextBoxProzess.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Glb;
      this.sgTextBoxProzess.Enabled = false;
      this.sgTextBoxProzess.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
      this.sgTextBoxProzess.FormatInfo = 0;
      this.sgTextBoxProzess.HelpLink = null;
      this.sgTextBoxProzess.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Single;
      this.sgTextBoxProzess.Label = "Taradifferenz des Prozesswerts";
      this.sgTextBoxProzess.Location = new System.Drawing.Point(0, 144);
      this.sgTextBoxProzess.Name = "sgTextBoxProzess";
      this.sgTextBoxProzess.Readonly = true;
      this.sgTextBoxProzess.Size = new System.Drawing.Size(600, 32);
      this.sgTextBoxProzess.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
      this.sgTextBoxProzess.TabIndex = 9;
      this.sgTextBoxProzess.ToolTip = null;
      this.sgTextBoxProzess.ToolTipStatus = null;
      // 
      // CalibrationNullInfo
      // 
      this.Name = "CalibrationNullInfo";
      this.Size = new System.Drawing.Size(592, 480);
      this.Resize += new System.EventHandler(this.CalibrationNullGetCounts_Resize);
      this.panelPicture.ResumeLayout(false);
      this.panelEdit.ResumeLayout(false);
      this.panelHeader.ResumeLayout(false);
      this.ResumeLayout(false);
    }
		#endregion

		#region wizard callbacks

		/// <summary>
		/// Keeps the wizard from moving on while the current-rate field holds an empty string, and
		/// shows dictionary text "22" instead.
		/// </summary>
		public override bool ValidatePage()
		{
      if (sgTextBoxCounts.CurrentValue == "")
      {
        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("22"));
        return false;
      }
      else
		    return true;
		}

		/// <summary>
		/// Page initialization. Pages create overriding this method.
		/// Executed after all pages are loaded
		/// </summary>
		/// <returns></returns>
		protected override bool initPage()
		{
			// Minimum size the page asks for, applied by the base class.
			minimumSize = new Size(350, 460);
			ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ProTracFunctions	ptf = new ProTracFunctions();
			UnitList unitListProzess = new UnitList(UnitList.Table.EggPvUnits_g);

			labelHeader.Text = arg.Dictionary.Text("roland_sId_733");

      sgNote1.Label = arg.Dictionary.Text("roland_sId_833");
      sgTextBoxOldCounts.Label = arg.Dictionary.Text("roland_sId_832");
      sgTextBoxOldCounts.CurrentUnit = unitListProzess.Unit(240); // ct/s
      sgTextBoxCounts.Label = arg.Dictionary.Text("roland_sId_797");
      sgTextBoxCounts.CurrentUnit = unitListProzess.Unit(240); // ct/s
      sgTextBoxProzess.Label = arg.Dictionary.Text("roland_sId_798");
      sgTextBoxProzess.CurrentUnit = unitListProzess.Unit(arg.Variables.GetVariable("PvUnit").ValueInt);

      // Chooses between collecting counts from the device now and using counts the navigator
      // already holds.
      if (ptf.IsCompatibleVersion("J", arg.Variables))
      {
        // Stays disabled until CallbackMessage gets a successful dataCollect result and turns it
        // back on.
        sgTextBoxCounts.Enabled = false;
        string pars = "";
        string pageName = "Nullrate";
        // Builds a single element of the form <DataCollect PageName="Nullrate" Period="..."/>,
        // with Period taken from the configured duration variable.
        XmlDocument dataCollectRequestDoc = new XmlDocument();
        dataCollectRequestDoc.LoadXml("<DataCollect/>");
        XmlElement dataCollectElement = (XmlElement)dataCollectRequestDoc.SelectSingleNode("DataCollect");
        dataCollectElement.SetAttribute("PageName", pageName);
        dataCollectElement.SetAttribute("Period", arg.Variables.GetVariable("WeighCalibrationNullRateDuration").ValueStr);
        string dataCollectRequest = dataCollectRequestDoc.InnerXml.ToString();
        onAction("GetCounts", dataCollectRequest, ref pars);
        // onAction reports through pars whether the request was accepted. Any value other than "1"
        // shows an error and makes initialization fail.
        if (pars != "1")
        {
          arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
          return false;
        }
      }
      else
      {
        // Same field and variable updates as the success path in CallbackMessage, without the
        // ChangeCounterSum handling.
        sgTextBoxOldCounts.CurrentValue = arg.Variables.GetVariable("WeighCalibrationNullRate").ValueStr;
        sgTextBoxCounts.CurrentValue = ((CalibrationNavigator)navigator).CountAverage;
        sgTextBoxProzess.CurrentValue = ((CalibrationNavigator)navigator).TaraDifference;
        // Marked offline-changed so the new rate goes out with the next download of the variables.
        arg.Variables.GetVariable("WeighCalibrationNullRate").ValueDbl = DtmMethodsBase.DoubleParse(sgTextBoxCounts.CurrentValue);
        arg.Variables.GetVariable("WeighCalibrationNullRate").SetOfflineChanged();
        SetNewDate();
        sgTextBoxCounts.Enabled = true;
      }

      // Reached on both branches, so the picture is drawn even while collection is still pending.
      showInfo();
      return true;
		}

    /// <summary>
    /// Downloads all instance variables only when a current rate is present, and succeeds only if
    /// onAction sets pars to "1". With an empty rate, pars is still "" and the method returns
    /// false.
    /// </summary>
    public override bool StartAsynchronousAction()
    {
      string pars = "";
      if (sgTextBoxCounts.CurrentValue != "")
      {
        DownloadRequestInfo dri = new DownloadRequestInfo();
        dri.InstanceDataXml = arg.Variables.Serialize();
        onAction("Download", dri.Serialize(), ref pars);
        return pars == "1";
      }
      else
        return pars == "0";
    }

    /// <summary>
    /// Handles results for the dataCollect and downloadFdt jobs and ignores other message data. It
    /// returns "1" in every case.
    /// </summary>
    public override string CallbackMessage(string messageType, object messageData)
    {
      if (messageData is CommServiceResult)
      {
        CommServiceResult cServiceResult = messageData as CommServiceResult;
        if (cServiceResult.JobType == CommJob.JobTypes.dataCollect.ToString())
        {
          if(cServiceResult.Success == 1)
          {
            XmlDocument doc = new XmlDocument();
            // The job's specific data is parsed as XML, and the needed values are read from
            // attributes of its root element.
            doc.LoadXml(cServiceResult.SpecificData as string);
            ((CalibrationNavigator)navigator).TaraDifference = doc.DocumentElement.GetAttribute("TaraDifference");   
            ((CalibrationNavigator)navigator).CountAverage = doc.DocumentElement.GetAttribute("CollectedCounts");

            sgTextBoxOldCounts.CurrentValue = arg.Variables.GetVariable("WeighCalibrationNullRate").ValueStr;
            sgTextBoxCounts.CurrentValue = ((CalibrationNavigator)navigator).CountAverage;
            sgTextBoxProzess.CurrentValue = ((CalibrationNavigator)navigator).TaraDifference;
            arg.Variables.GetVariable("WeighCalibrationNullRate").ValueDbl = DtmMethodsBase.DoubleParse(sgTextBoxCounts.CurrentValue);
            arg.Variables.GetVariable("WeighCalibrationNullRate").SetOfflineChanged();
            // GetAttribute returns an empty string when the attribute is absent, so
            // ChangeCounterSum changes only when the device sent one.
            if (doc.DocumentElement.GetAttribute("ChangeCounterSum") != "")
              arg.Variables.GetVariable("ChangeCounterSum").ValueLong = DtmMethodsBase.LongParse(doc.DocumentElement.GetAttribute("ChangeCounterSum"));
            // Lets the user step back again and tells the wizard the asynchronous action finished
            // successfully.
            navigator.BlockStepBack = false;
            onAsyncActionFinished(true);
            SetNewDate();
            sgTextBoxCounts.Enabled = true;
          }
          else
          {
            // On failure the async action is never reported finished and the rate field stays
            // disabled.
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("stefan_sId_248"));
          }
        }
        if (cServiceResult.JobType == CommJob.JobTypes.downloadFdt.ToString())
        {
          if(cServiceResult.Success == 1)
          {
            onAsyncActionFinished(true);
          }
          else
          {
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("stefan_sId_248"));
          }
        }
      }
      return "1";
    }

    /// <summary>
    /// Gets the picture generator by name, points it at the Bitmaps folder under the DTM path, and
    /// shows the image it produces for an empty key.
    /// </summary>
    private void showInfo()
    {
      // PictureArea initialisieren und setzen
      pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProTracNullRate");
      pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables,0,arg.Dictionary,arg.Context);
      pictureArea.Image = pictGen.GetPicture("");
    }

    #endregion

    /// <summary>
    /// Gives all four edit controls the shared left margin and the embedded width derived from the
    /// page width, so they stay aligned when the page is resized.
    /// </summary>
    private void CalibrationNullGetCounts_Resize(object sender, System.EventArgs e)
    {
      int controlWidth = SpecialPage.EmbeddedControlWidth(Width);
      int leftMargin = sgControls.sgBaseControl.GetTabPositions(controlWidth, 24)[1] + SpecialPage.FieldsMarginLeft;

      sgNote1.Left = SpecialPage.FieldsMarginLeft;
      sgTextBoxOldCounts.Left = SpecialPage.FieldsMarginLeft;
      sgTextBoxCounts.Left = SpecialPage.FieldsMarginLeft;
      sgTextBoxProzess.Left = SpecialPage.FieldsMarginLeft;

      sgNote1.Width = controlWidth;
      sgTextBoxOldCounts.Width = controlWidth;
      sgTextBoxCounts.Width = controlWidth;
      sgTextBoxProzess.Width = controlWidth;
    }

    /// <summary>
    /// Each user edit updates the stored rate, flags it for download and refreshes the calibration
    /// timestamp.
    /// </summary>
    private void sgTextBoxCounts_ValueChanged(object sender, System.EventArgs e)
    {
      arg.Variables.GetVariable("WeighCalibrationNullRate").ValueDbl = DtmMethodsBase.DoubleParse(sgTextBoxCounts.CurrentValue);
      arg.Variables.GetVariable("WeighCalibrationNullRate").SetOfflineChanged();
      SetNewDate();
    }

    /// <summary>
    /// Stamps the calibration in UTC as six bytes: year minus 2000 so it fits in a byte, then
    /// month, day, hour, minute and second. These are stored as a hex string.
    /// </summary>
    private void SetNewDate()
    {
      DateTime now = DateTime.Now.ToUniversalTime();
      byte[] bNow = new byte[6];
      bNow[0] = (byte)(now.Year - 2000);
      bNow[1] = (byte)now.Month;
      bNow[2] = (byte)now.Day;
      bNow[3] = (byte)now.Hour;
      bNow[4] = (byte)now.Minute;
      bNow[5] = (byte)now.Second;
      arg.Variables.GetVariable("WeighCalibrationNullRateDate").ValueStr = ByteArray.BytesToHex(bNow);
      arg.Variables.GetVariable("WeighCalibrationNullRateDate").SetOfflineChanged();
      // The same moment is also kept as an OLE Automation date in a second variable.
      arg.Variables.GetVariable("WeighCalibrationNullRateDateStr").ValueDbl = now.ToOADate();
    }
  }
}
