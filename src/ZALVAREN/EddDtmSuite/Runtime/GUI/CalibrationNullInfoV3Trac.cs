/*
 * Runs one wizard page for zero-rate calibration: the user sets a measuring time, starts a
 * pulse-rate collection on an empty belt, and reads back the collected count rate, a correction
 * value and a live process value. initPage fills labels and units from the dictionary, then loads
 * the stored time and count rate into the edit fields. Edits to those fields write device
 * variables back, and a count edit also stamps a new calibration time. The button sends a
 * collection request through onAction, and CallbackMessage later handles the collection result,
 * download results and dynamic values, updating the variables and the shared
 * CalibrationNavigatorTrac. StartAsynchronousAction downloads the full variable set only when a
 * count rate is present.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// Builds on inherited members arg, navigator, onAction, onAsyncActionFinished and the header,
  /// picture and edit panels. CallbackMessage casts navigator with as to CalibrationNavigatorTrac
  /// and sets properties on the result, so the page must run under that navigator type or those
  /// property writes throw.
  /// </summary>
  public class CalibrationNullInfoV3Trac : AssistentPageBase
  {
    private System.Windows.Forms.PictureBox pictureArea;
    /// <summary>
    /// Assigned anew by every showInfo call; it only produces the image shown in pictureArea.
    /// </summary>
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
    private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteInfo;
    private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxCounts;
    private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxProcessValue;
    private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxTime;
    private ZALVAREN.EddDtmSuite.sgControls.sgButton sgCmdActivate;
    private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxCorrectionValue;
    private System.ComponentModel.Container components;

    public CalibrationNullInfoV3Trac()
    {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Sets the stacked layout and hooks the ValueChanged, Click and Resize handlers. Because the
    /// handlers are hooked here, later value assignments in initPage and CallbackMessage run
    /// through them. The process and correction fields are disabled and read-only, so only time and
    /// count rate are user-editable. The lefts and widths set here last only until the first
    /// Resize, which recomputes them.
    /// </summary>
    private void InitializeComponent()
    {
      pictureArea = new System.Windows.Forms.PictureBox();
      sgNoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
      sgTextBoxCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
      sgTextBoxProcessValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
      sgTextBoxTime = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
      sgCmdActivate = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
      sgTextBoxCorrectionValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
      panelPicture.SuspendLayout();
      panelEdit.SuspendLayout();
      panelHeader.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) pictureArea).BeginInit();
      SuspendLayout();
      panelPicture.Controls.Add(pictureArea);
      panelPicture.Size = new System.Drawing.Size(633, 200);
      panelPicture.Controls.SetChildIndex(pictureArea, 0);
      panelPicture.Controls.SetChildIndex(vvoProgressBar1, 0);
      panelEdit.Controls.Add(sgTextBoxCorrectionValue);
      panelEdit.Controls.Add(sgCmdActivate);
      panelEdit.Controls.Add(sgTextBoxTime);
      panelEdit.Controls.Add(sgTextBoxProcessValue);
      panelEdit.Controls.Add(sgTextBoxCounts);
      panelEdit.Controls.Add(sgNoteInfo);
      panelEdit.Location = new System.Drawing.Point(0, 232);
      panelEdit.Size = new System.Drawing.Size(633, 349);
      panelHeader.Size = new System.Drawing.Size(633, 32);
      vvoProgressBar1.Size = new System.Drawing.Size(633, 36);
      pictureArea.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      pictureArea.Location = new System.Drawing.Point(16, 16);
      pictureArea.Name = "pictureArea";
      pictureArea.Size = new System.Drawing.Size(611, 174);
      pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      pictureArea.TabIndex = 2;
      pictureArea.TabStop = false;
      sgNoteInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      sgNoteInfo.BlockNo = null;
      sgNoteInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.NONE;
      sgNoteInfo.HelpLink = null;
      sgNoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.NONE;
      sgNoteInfo.Label = "";
      sgNoteInfo.Location = new System.Drawing.Point(16, 235);
      sgNoteInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
      sgNoteInfo.MeasValueStatusSymbolInfo = "";
      sgNoteInfo.Name = "sgNoteInfo";
      sgNoteInfo.Size = new System.Drawing.Size(637, 99);
      sgNoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
      sgNoteInfo.TabIndex = 4;
      sgNoteInfo.ToolTip = null;
      sgNoteInfo.ToolTipStatus = null;
      sgTextBoxCounts.BlockNo = null;
      sgTextBoxCounts.CurrentUnit = "ct/s";
      sgTextBoxCounts.CurrentValue = null;
      sgTextBoxCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.NONE;
      sgTextBoxCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.INTEGER;
      sgTextBoxCounts.FormatInfo = 0;
      sgTextBoxCounts.HelpLink = null;
      sgTextBoxCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LEVEL_1;
      sgTextBoxCounts.Label = "Aktuelle Nullrate";
      sgTextBoxCounts.Location = new System.Drawing.Point(0, 68);
      sgTextBoxCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
      sgTextBoxCounts.MeasValueStatusSymbolInfo = "";
      sgTextBoxCounts.Name = "sgTextBoxCounts";
      sgTextBoxCounts.Readonly = false;
      sgTextBoxCounts.Size = new System.Drawing.Size(600, 32);
      sgTextBoxCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
      sgTextBoxCounts.TabIndex = 8;
      sgTextBoxCounts.ToolTip = null;
      sgTextBoxCounts.ToolTipStatus = null;
      sgTextBoxCounts.ValueBackColor = System.Drawing.SystemColors.Window;
      sgTextBoxCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
      sgTextBoxCounts.ValueChanged += new System.EventHandler(sgTextBoxCounts_ValueChanged);
      sgTextBoxProcessValue.BlockNo = null;
      sgTextBoxProcessValue.CurrentUnit = "";
      sgTextBoxProcessValue.CurrentValue = null;
      sgTextBoxProcessValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.NONE;
      sgTextBoxProcessValue.Enabled = false;
      sgTextBoxProcessValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.STRING;
      sgTextBoxProcessValue.FormatInfo = 0;
      sgTextBoxProcessValue.HelpLink = null;
      sgTextBoxProcessValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LEVEL_1;
      sgTextBoxProcessValue.Label = "prozesswert";
      sgTextBoxProcessValue.Location = new System.Drawing.Point(0, 153);
      sgTextBoxProcessValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
      sgTextBoxProcessValue.MeasValueStatusSymbolInfo = "";
      sgTextBoxProcessValue.Name = "sgTextBoxProcessValue";
      sgTextBoxProcessValue.Readonly = true;
      sgTextBoxProcessValue.Size = new System.Drawing.Size(600, 32);
      sgTextBoxProcessValue.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
      sgTextBoxProcessValue.TabIndex = 9;
      sgTextBoxProcessValue.ToolTip = null;
      sgTextBoxProcessValue.ToolTipStatus = null;
      sgTextBoxProcessValue.ValueBackColor = System.Drawing.SystemColors.Window;
      sgTextBoxProcessValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
      sgTextBoxTime.BlockNo = null;
      sgTextBoxTime.CurrentUnit = "s";
      sgTextBoxTime.CurrentValue = null;
      sgTextBoxTime.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.NONE;
      sgTextBoxTime.Format = ZALVAREN.EddDtmSuite.sgControls.Format.STRING;
      sgTextBoxTime.FormatInfo = 0;
      sgTextBoxTime.HelpLink = null;
      sgTextBoxTime.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LEVEL_1;
      sgTextBoxTime.Label = "dauer der Messung";
      sgTextBoxTime.Location = new System.Drawing.Point(0, 26);
      sgTextBoxTime.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
      sgTextBoxTime.MeasValueStatusSymbolInfo = "";
      sgTextBoxTime.Name = "sgTextBoxTime";
      sgTextBoxTime.Readonly = false;
      sgTextBoxTime.Size = new System.Drawing.Size(600, 32);
      sgTextBoxTime.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
      sgTextBoxTime.TabIndex = 10;
      sgTextBoxTime.ToolTip = null;
      sgTextBoxTime.ToolTipStatus = null;
      sgTextBoxTime.ValueBackColor = System.Drawing.SystemColors.Window;
      sgTextBoxTime.ValueForeColor = System.Drawing.SystemColors.ControlText;
      sgTextBoxTime.ValueChanged += new System.EventHandler(sgTextBoxTime_ValueChanged);
      sgCmdActivate.BlockNo = null;
      sgCmdActivate.ButtonText = "pulsrate bei leerem band einlesen";
      sgCmdActivate.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.INTEGER;
      sgCmdActivate.HelpLink = null;
      sgCmdActivate.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.NONE;
      sgCmdActivate.Label = "";
      sgCmdActivate.Location = new System.Drawing.Point(0, 106);
      sgCmdActivate.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
      sgCmdActivate.MeasValueStatusSymbolInfo = "";
      sgCmdActivate.Name = "sgCmdActivate";
      sgCmdActivate.Size = new System.Drawing.Size(600, 24);
      sgCmdActivate.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
      sgCmdActivate.TabIndex = 51;
      sgCmdActivate.Tag = "ändern";
      sgCmdActivate.ToolTip = null;
      sgCmdActivate.ToolTipStatus = null;
      sgCmdActivate.Click += new System.EventHandler(sgCmdActivate_Click);
      sgTextBoxCorrectionValue.BlockNo = null;
      sgTextBoxCorrectionValue.CurrentUnit = "";
      sgTextBoxCorrectionValue.CurrentValue = null;
      sgTextBoxCorrectionValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.NONE;
      sgTextBoxCorrectionValue.Enabled = false;
      sgTextBoxCorrectionValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.REAL;
      sgTextBoxCorrectionValue.FormatInfo = 0;
      sgTextBoxCorrectionValue.HelpLink = null;
      sgTextBoxCorrectionValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LEVEL_1;
      sgTextBoxCorrectionValue.Label = "korrekturwert";
      sgTextBoxCorrectionValue.Location = new System.Drawing.Point(0, 191);
      sgTextBoxCorrectionValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
      sgTextBoxCorrectionValue.MeasValueStatusSymbolInfo = "";
      sgTextBoxCorrectionValue.Name = "sgTextBoxCorrectionValue";
      sgTextBoxCorrectionValue.Readonly = true;
      sgTextBoxCorrectionValue.Size = new System.Drawing.Size(600, 32);
      sgTextBoxCorrectionValue.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
      sgTextBoxCorrectionValue.TabIndex = 52;
      sgTextBoxCorrectionValue.ToolTip = null;
      sgTextBoxCorrectionValue.ToolTipStatus = null;
      sgTextBoxCorrectionValue.ValueBackColor = System.Drawing.SystemColors.Window;
      sgTextBoxCorrectionValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
      Name = "CalibrationNullInfoV3";
      Size = new System.Drawing.Size(633, 581);
      Resize += new System.EventHandler(CalibrationNullGetCounts_Resize);
      panelPicture.ResumeLayout(false);
      panelEdit.ResumeLayout(false);
      panelHeader.ResumeLayout(false);
      panelHeader.PerformLayout();
      ((System.ComponentModel.ISupportInitialize) pictureArea).EndInit();
      ResumeLayout(false);
    }

    public override bool ValidatePage()
    {
      // Only an empty string blocks the page. A null CurrentValue or any non-numeric text passes,
      // because the comparison is against "" exactly.
      if (!(sgTextBoxCounts.CurrentValue == ""))
        return true;
      // The user is warned and the page stays, because false is returned.
      arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("22"));
      return false;
    }

    protected override bool initPage()
    {
      // Keeps the page from being shrunk below a size at which the stacked fields still fit.
      minimumSize = new System.Drawing.Size(350, 540);
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId zalvarenSubDeviceId = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3TracFunctions p3TracFunctions = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3TracFunctions();
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList unitList = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList.Table.TimeSpan1);
      labelHeader.Text = arg.Dictionary.Text("editorA_sId_716");
      sgTextBoxTime.Label = arg.Dictionary.Text("editorA_sId_731");
      // Units come from the TimeSpan1 unit table by index.
      sgTextBoxTime.CurrentUnit = unitList.Unit(51);
      sgTextBoxCounts.Label = arg.Dictionary.Text("EditorB_sId_200710_135308");
      sgTextBoxCounts.CurrentUnit = unitList.Unit(240);
      sgTextBoxProcessValue.Label = arg.Dictionary.Text("7688");
      // The process value and the correction share the device's configured mass-flow unit index,
      // so both always show the same unit.
      sgTextBoxProcessValue.CurrentUnit = unitList.Unit(arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt);
      sgTextBoxProcessValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.REAL;
      // The same FormatInfoWeighScaleAdjust result is used for both REAL fields, so they render
      // with equal precision.
      sgTextBoxProcessValue.FormatInfo = p3TracFunctions.FormatInfoWeighScaleAdjust(arg);
      sgTextBoxCorrectionValue.Label = arg.Dictionary.Text("editorA_sId_454");
      // Shows "0.0" until a successful collection replaces it with the tara difference.
      sgTextBoxCorrectionValue.CurrentValue = "0.0";
      sgTextBoxCorrectionValue.CurrentUnit = unitList.Unit(arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt);
      sgTextBoxCorrectionValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.REAL;
      sgTextBoxCorrectionValue.FormatInfo = p3TracFunctions.FormatInfoWeighScaleAdjust(arg);
      sgCmdActivate.ButtonText = arg.Dictionary.Text("EditorB_sId_200710_135317");
      // The note is the concatenation of two dictionary texts separated by a blank line.
      sgNoteInfo.Label = arg.Dictionary.Text("EditorB_sId_200710_135455") + "\r\n\r\n";
      sgNoteInfo.Label = sgNoteInfo.Label + arg.Dictionary.Text("editorA_sId_768");
      // Existing device values are loaded last so the ValueChanged handlers, which write variables
      // and a new timestamp, see the stored values.
      sgTextBoxTime.CurrentValue = arg.Variables.GetVariable("BeltScale_ZeroAdjust_Time_seconds").ValueStr;
      sgTextBoxCounts.CurrentValue = arg.Variables.GetVariable("BeltScale_ZeroAdjustmentCountrate_Value").ValueStr;
      // Draws the page picture once the variables are loaded, since the generator is given
      // arg.Variables.
      showInfo();
      return true;
    }

    public override bool StartAsynchronousAction()
    {
      string returnString = "";
      if (sgTextBoxCounts.CurrentValue != "")
      {
        // The instance XML holds the whole variable set, including the count rate and timestamps
        // this page wrote offline.
        ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DownloadRequestInfo requestInfo = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DownloadRequestInfo();
        requestInfo.InstanceDataXml = arg.Variables.Serialize();
        onAction("Download", requestInfo.Serialize(), ref returnString);
        // The download counts as started only when the action handler answers exactly "1"; the
        // result itself arrives later through CallbackMessage as a Download job.
        return returnString == "1";
      }
      // This branch is reached only when returnString is still "", so it always returns false:
      // with no count rate nothing is downloaded.
      return returnString == "0";
    }

    public override string CallbackMessage(string messageType, object messageData)
    {
      // Any other message data is ignored, and the method still answers "1".
      if (messageData is ZALVAREN.EddDtmSuite.Runtime.CommServiceResult)
      {
        ZALVAREN.EddDtmSuite.Runtime.CommServiceResult commServiceResult = messageData as ZALVAREN.EddDtmSuite.Runtime.CommServiceResult;
        // Job types are matched by comparing strings against enum names. The three checks are
        // independent, but one job type can match at most one of them.
        if (commServiceResult.JobType == ZALVAREN.EddDtmSuite.Runtime.CommJob.JobTypes.dataCollectP3.ToString())
        {
          if (commServiceResult.Success == 1)
          {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // With the resolver cleared, LoadXml resolves no external DTDs or entities from the
            // device payload.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(commServiceResult.SpecificData as string);
            // The online values are written before the text box is filled, because line 261 reads
            // the count rate back from the variable, not from the XML.
            arg.Variables.GetVariable("BeltScale_TaraDiffProcessValue_Value").SetOnlineValue(xmlDocument.DocumentElement.GetAttribute("TaraDifference"));
            // GetAttribute returns an empty string for an absent attribute, so a reply without
            // TaraDifference or CollectedCounts stores empty online values rather than failing
            // here.
            arg.Variables.GetVariable("DataCollect_CountRateAverage_Value").SetOnlineValue(xmlDocument.DocumentElement.GetAttribute("CollectedCounts"));
            sgTextBoxCounts.CurrentValue = arg.Variables.GetVariable("DataCollect_CountRateAverage_Value").ValueStr;
            (navigator as CalibrationNavigatorTrac).TaraDifference = xmlDocument.DocumentElement.GetAttribute("TaraDifference");
            (navigator as CalibrationNavigatorTrac).CountAverage = xmlDocument.DocumentElement.GetAttribute("CollectedCounts");
            // The correction field shows the raw TaraDifference text exactly as the device sent
            // it, without reformatting.
            sgTextBoxCorrectionValue.CurrentValue = (navigator as CalibrationNavigatorTrac).TaraDifference;
            // Setting CurrentValue may already raise ValueChanged, which stores the same offline
            // value and timestamp; writing it again here keeps the variable right even if it does
            // not.
            arg.Variables.GetVariable("BeltScale_ZeroAdjustmentCountrate_Value").SetOfflineValue(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DoubleParse(sgTextBoxCounts.CurrentValue));
            // An absent or empty ChangeCounterSum attribute leaves the counter untouched instead
            // of parsing "".
            if (xmlDocument.DocumentElement.GetAttribute("ChangeCounterSum") != "")
              arg.Variables.GetVariable("ChangeCounterSum").ValueLong = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.LongParse(xmlDocument.DocumentElement.GetAttribute("ChangeCounterSum"));
            // Back navigation is unblocked only after a successful data collection; a failed one
            // leaves the block as set by the navigator.
            navigator.BlockStepBack = false;
            onAsyncActionFinished(true);
            // The timestamp is set after the async action is reported finished, so it marks the
            // moment the new zero rate was accepted.
            SetNewDate();
            sgTextBoxCounts.Enabled = true;
          }
          else
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editorC_sId_248"));
        }
        // Completes the download started by StartAsynchronousAction. Success only reports the
        // action finished and changes no field.
        if (commServiceResult.JobType == ZALVAREN.EddDtmSuite.Runtime.CommJob.JobTypes.downloadFdt.ToString())
        {
          if (commServiceResult.Success == 1)
            onAsyncActionFinished(true);
          else
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editorC_sId_248"));
        }
        // SpecificData is expected to be a CsrDynValues for this job type.
        if (commServiceResult.JobType == ZALVAREN.EddDtmSuite.Runtime.CommJob.JobTypes.dynamicValues.ToString())
        {
          System.Xml.XmlElement dynValues = (commServiceResult.SpecificData as ZALVAREN.EddDtmSuite.Runtime.CsrDynValues).GetDynValues();
          double processValue = 0.0;
          string processValueText = "---";
          string processValueUnit = "";
          // A missing process value shows "---" with no unit rather than clearing the field;
          // processValue is parsed but not used further.
          System.Xml.XmlElement xmlElement = dynValues.SelectSingleNode("DynVal[@name=\"Measurement_ProcessValue_Value\"]") as System.Xml.XmlElement;
          if (xmlElement != null)
          {
            // The lookup is by the DynVal name attribute. valueStrFm is the display text, and
            // unitStr is the unit shown next to it.
            processValue = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DoubleParse(xmlElement.GetAttribute("valueStr"));
            processValueText = xmlElement.GetAttribute("valueStrFm");
            processValueUnit = xmlElement.GetAttribute("unitStr");
          }
          sgTextBoxProcessValue.CurrentUnit = processValueUnit;
          sgTextBoxProcessValue.CurrentValue = processValueText;
        }
      }
      // "1" is returned for every message type, including failures and unknown jobs, so the caller
      // never sees an error here.
      return "1";
    }

    /// <summary>
    /// The image comes from the named generator, which reads its bitmaps from the Bitmaps folder
    /// under the DTM path. Index 0 and an empty key select the picture.
    /// </summary>
    private void showInfo()
    {
      pictGen = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.GetPictureGenerator("PictureGeneratorProTracNullRate");
      pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
      pictureArea.Image = pictGen.GetPicture("");
    }

    /// <summary>
    /// All six fields get the same left margin and the same width from EmbeddedControlWidth, so
    /// they stay aligned in one column at any page width.
    /// </summary>
    private void CalibrationNullGetCounts_Resize(object sender, System.EventArgs e)
    {
      int wBase = ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.EmbeddedControlWidth(Width);
      // i1 is computed from the second tab position but not applied to any control.
      int i1 = ZALVAREN.EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(wBase, 24)[1] + ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMarginLeft;
      sgNoteInfo.Left = ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMarginLeft;
      sgTextBoxTime.Left = ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMarginLeft;
      sgTextBoxCounts.Left = ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMarginLeft;
      sgTextBoxProcessValue.Left = ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMarginLeft;
      sgTextBoxCorrectionValue.Left = ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMarginLeft;
      sgCmdActivate.Left = ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMarginLeft;
      sgNoteInfo.Width = wBase;
      sgTextBoxTime.Width = wBase;
      sgTextBoxCounts.Width = wBase;
      sgTextBoxProcessValue.Width = wBase;
      sgTextBoxCorrectionValue.Width = wBase;
      sgCmdActivate.Width = wBase;
    }

    private void sgTextBoxCounts_ValueChanged(object sender, System.EventArgs e)
    {
      // Every edit, including a value set by code, overwrites the stored count rate and stamps a
      // new calibration time.
      arg.Variables.GetVariable("BeltScale_ZeroAdjustmentCountrate_Value").SetOfflineValue(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DoubleParse(sgTextBoxCounts.CurrentValue));
      SetNewDate();
    }

    private void SetNewDate()
    {
      // DateTime.Now is converted from the local clock to UTC, so the stored timestamp does not
      // depend on the machine's time zone.
      System.DateTime universalTime = System.DateTime.Now.ToUniversalTime();
      // Seconds since the Unix epoch, UTC. The epoch DateTime has Kind Unspecified, but only Ticks
      // are compared, so the difference is pure UTC seconds; a cast to long truncates any
      // fraction, e.g. 1.5 s becomes 1.
      long totalSeconds = (long) new System.TimeSpan(universalTime.Ticks - new System.DateTime(1970, 1, 1, 0, 0, 0).Ticks).TotalSeconds;
      // For example, an instant exactly one day after the epoch gives 864000000000 ticks, which is
      // 86400 seconds.
      arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestamp_SecondsSince_1_1_1970").SetOfflineValue(totalSeconds);
      // The same instant is also stored as an OLE Automation date, a double counting days since 30
      // Dec 1899 with the time as a fraction, so both timestamp variables always hold one moment.
      arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestampStr").ValueDbl = universalTime.ToOADate();
    }

    /// <summary>
    /// Starts an empty-belt pulse-rate collection. The page is not blocked while waiting, and the
    /// result arrives only through CallbackMessage as a dataCollectP3 job.
    /// </summary>
    private void sgCmdActivate_Click(object sender, System.EventArgs e)
    {
      string response = "";
      string str = "Nullrate";
      // A new helper is created on each click. DataCollect builds the request text from the job
      // name, the tag and arg.
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3TracFunctions p3TracFunctions = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3TracFunctions();
      // The collection starts with duration "0"; the measuring time comes from the device variable
      // set in the time field.
      string dataObject = p3TracFunctions.DataCollect("GetPulseRateEmptyBelt", str, "0", arg);
      onAction("GetCountRateP3", dataObject, ref response);
      // Only a response other than "1" shows the warning; "1" means the collection request was
      // accepted and the result follows as a DataCollect callback.
      if (!(response != "1"))
        return;
      arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
    }

    /// <summary>
    /// Unlike a count-rate edit, changing the time stamps no new calibration time.
    /// </summary>
    private void sgTextBoxTime_ValueChanged(object sender, System.EventArgs e)
    {
      // The measuring time is stored as whole seconds.
      arg.Variables.GetVariable("BeltScale_ZeroAdjust_Time_seconds").SetOfflineValue(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.IntParse(sgTextBoxTime.CurrentValue));
    }
  }
}
