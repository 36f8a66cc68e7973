/*
 * Implements a calibration assistant page that measures the null rate with an empty belt. initPage
 * labels the fields from the dictionary, loads the stored duration and null rate from the
 * variables and draws the illustration. The button sends a DataCollect request, and
 * CallbackMessage takes the returned count average, stores it as the null rate and stamps the
 * calibration date. Editing the duration or count field writes straight back to the variables.
 * StartAsynchronousAction downloads all variables to the device, and a successful downloadFdt
 * result finishes that action.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml;
	using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
	using ZALVAREN.EddDtmSuite.Runtime;
	using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
	using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
	using ZALVAREN.EddDtmSuite.sgControls;

	/// <summary>
	/// Calibration page that reads the null rate with an empty belt.
	/// </summary>
	public class CalibrationNullInfoV3 : AssistentPageBase
		{
		private System.Windows.Forms.PictureBox pictureArea;
		/// <summary>
		/// Created in showInfo from a generator name and given the variables, dictionary and
		/// context it needs to draw the image shown in pictureArea.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteInfo;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxCounts;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxProcessValue;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxTime;
		private ZALVAREN.EddDtmSuite.sgControls.sgButton sgCmdActivate;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxCorrectionValue;
		private System.ComponentModel.Container components = null;	// Required designer variable.


		public CalibrationNullInfoV3()
			{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
			{
			if(disposing)
				{
				if(components != null)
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
			this.sgNoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgTextBoxCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTextBoxProcessValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTextBoxTime = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgCmdActivate = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
			this.sgTextBoxCorrectionValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureArea)).BeginInit();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Size = new System.Drawing.Size(633, 200);
			this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgTextBoxCorrectionValue);
			this.panelEdit.Controls.Add(this.sgCmdActivate);
			this.panelEdit.Controls.Add(this.sgTextBoxTime);
			this.panelEdit.Controls.Add(this.sgTextBoxProcessValue);
			this.panelEdit.Controls.Add(this.sgTextBoxCounts);
			this.panelEdit.Controls.Add(this.sgNoteInfo);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Size = new System.Drawing.Size(633, 349);
			// 
			// panelHeader
			// 
			this.panelHeader.Size = new System.Drawing.Size(633, 32);
			// 
			// vvoProgressBar1
			// 
			this.vvoProgressBar1.Size = new System.Drawing.Size(633, 36);
			// 
			// pictureArea
			// 
			this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureArea.Location = new System.Drawing.Point(16, 16);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(611, 174);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 2;
			this.pictureArea.TabStop = false;
			// 
			// sgNoteInfo
			// 
			this.sgNoteInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sgNoteInfo.BlockNo = null;
			this.sgNoteInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNoteInfo.HelpLink = null;
			this.sgNoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
			this.sgNoteInfo.Label = "";
			this.sgNoteInfo.Location = new System.Drawing.Point(16, 235);
			this.sgNoteInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueStatusOk;
			this.sgNoteInfo.MeasValueStatusSymbolInfo = "";
			this.sgNoteInfo.Name = "sgNoteInfo";
			this.sgNoteInfo.Size = new System.Drawing.Size(637, 99);
			this.sgNoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.valid;
			this.sgNoteInfo.TabIndex = 4;
			this.sgNoteInfo.ToolTip = null;
			this.sgNoteInfo.ToolTipStatus = null;
			// 
			// sgTextBoxCounts
			// 
			this.sgTextBoxCounts.BlockNo = null;
			this.sgTextBoxCounts.CurrentUnit = "ct/s";
			this.sgTextBoxCounts.CurrentValue = null;
			this.sgTextBoxCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.size200px;
			this.sgTextBoxCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Tolerant;
			this.sgTextBoxCounts.FormatInfo = ((ushort)(0));
			this.sgTextBoxCounts.HelpLink = null;
			this.sgTextBoxCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgTextBoxCounts.Label = "Aktuelle Nullrate";
			this.sgTextBoxCounts.Location = new System.Drawing.Point(0, 68);
			this.sgTextBoxCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueStatusOk;
			this.sgTextBoxCounts.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxCounts.Name = "sgTextBoxCounts";
			this.sgTextBoxCounts.Readonly = false;
			this.sgTextBoxCounts.Size = new System.Drawing.Size(600, 32);
			this.sgTextBoxCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.valid;
			this.sgTextBoxCounts.TabIndex = 8;
			this.sgTextBoxCounts.ToolTip = null;
			this.sgTextBoxCounts.ToolTipStatus = null;
			this.sgTextBoxCounts.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxCounts.ValueChanged += new System.EventHandler(this.sgTextBoxCounts_ValueChanged);
			// 
			// sgTextBoxProcessValue
			// 
			this.sgTextBoxProcessValue.BlockNo = null;
			this.sgTextBoxProcessValue.CurrentUnit = "";
			this.sgTextBoxProcessValue.CurrentValue = null;
			this.sgTextBoxProcessValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.size200px;
			this.sgTextBoxProcessValue.Enabled = false;
			this.sgTextBoxProcessValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
			this.sgTextBoxProcessValue.FormatInfo = ((ushort)(0));
			this.sgTextBoxProcessValue.HelpLink = null;
			this.sgTextBoxProcessValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgTextBoxProcessValue.Label = "prozesswert";
			this.sgTextBoxProcessValue.Location = new System.Drawing.Point(0, 153);
			this.sgTextBoxProcessValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueStatusOk;
			this.sgTextBoxProcessValue.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxProcessValue.Name = "sgTextBoxProcessValue";
			this.sgTextBoxProcessValue.Readonly = true;
			this.sgTextBoxProcessValue.Size = new System.Drawing.Size(600, 32);
			this.sgTextBoxProcessValue.State = ZALVAREN.EddDtmSuite.sgControls.State.valid;
			this.sgTextBoxProcessValue.TabIndex = 9;
			this.sgTextBoxProcessValue.ToolTip = null;
			this.sgTextBoxProcessValue.ToolTipStatus = null;
			this.sgTextBoxProcessValue.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxProcessValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgTextBoxTime
			// 
			this.sgTextBoxTime.BlockNo = null;
			this.sgTextBoxTime.CurrentUnit = "s";
			this.sgTextBoxTime.CurrentValue = null;
			this.sgTextBoxTime.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.size200px;
			this.sgTextBoxTime.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
			this.sgTextBoxTime.FormatInfo = ((ushort)(0));
			this.sgTextBoxTime.HelpLink = null;
			this.sgTextBoxTime.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgTextBoxTime.Label = "dauer der Messung";
			this.sgTextBoxTime.Location = new System.Drawing.Point(0, 26);
			this.sgTextBoxTime.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueStatusOk;
			this.sgTextBoxTime.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxTime.Name = "sgTextBoxTime";
			this.sgTextBoxTime.Readonly = false;
			this.sgTextBoxTime.Size = new System.Drawing.Size(600, 32);
			this.sgTextBoxTime.State = ZALVAREN.EddDtmSuite.sgControls.State.valid;
			this.sgTextBoxTime.TabIndex = 10;
			this.sgTextBoxTime.ToolTip = null;
			this.sgTextBoxTime.ToolTipStatus = null;
			this.sgTextBoxTime.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxTime.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxTime.ValueChanged += new System.EventHandler(this.sgTextBoxTime_ValueChanged);
			// 
			// sgCmdActivate
			// 
			this.sgCmdActivate.BlockNo = null;
			this.sgCmdActivate.ButtonText = "pulsrate bei leerem band einlesen";
			this.sgCmdActivate.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.size300px;
			this.sgCmdActivate.HelpLink = null;
			this.sgCmdActivate.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
			this.sgCmdActivate.Label = "";
			this.sgCmdActivate.Location = new System.Drawing.Point(0, 106);
			this.sgCmdActivate.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueStatusOk;
			this.sgCmdActivate.MeasValueStatusSymbolInfo = "";
			this.sgCmdActivate.Name = "sgCmdActivate";
			this.sgCmdActivate.Size = new System.Drawing.Size(600, 24);
			this.sgCmdActivate.State = ZALVAREN.EddDtmSuite.sgControls.State.valid;
			this.sgCmdActivate.TabIndex = 51;
			this.sgCmdActivate.Tag = "ändern";
			this.sgCmdActivate.ToolTip = null;
			this.sgCmdActivate.ToolTipStatus = null;
			this.sgCmdActivate.Click += new System.EventHandler(this.sgCmdActivate_Click);
			// 
			// sgTextBoxCorrectionValue
			// 
			this.sgTextBoxCorrectionValue.BlockNo = null;
			this.sgTextBoxCorrectionValue.CurrentUnit = "";
			this.sgTextBoxCorrectionValue.CurrentValue = null;
			this.sgTextBoxCorrectionValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.size200px;
			this.sgTextBoxCorrectionValue.Enabled = false;
			this.sgTextBoxCorrectionValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
			this.sgTextBoxCorrectionValue.FormatInfo = ((ushort)(0));
			this.sgTextBoxCorrectionValue.HelpLink = null;
			this.sgTextBoxCorrectionValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgTextBoxCorrectionValue.Label = "korrekturwert";
			this.sgTextBoxCorrectionValue.Location = new System.Drawing.Point(0, 191);
			this.sgTextBoxCorrectionValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueStatusOk;
			this.sgTextBoxCorrectionValue.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxCorrectionValue.Name = "sgTextBoxCorrectionValue";
			this.sgTextBoxCorrectionValue.Readonly = true;
			this.sgTextBoxCorrectionValue.Size = new System.Drawing.Size(600, 32);
			this.sgTextBoxCorrectionValue.State = ZALVAREN.EddDtmSuite.sgControls.State.valid;
			this.sgTextBoxCorrectionValue.TabIndex = 52;
			this.sgTextBoxCorrectionValue.ToolTip = null;
			this.sgTextBoxCorrectionValue.ToolTipStatus = null;
			this.sgTextBoxCorrectionValue.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxCorrectionValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// CalibrationNullInfoV3
			// 
			this.Name = "CalibrationNullInfoV3";
			this.Size = new System.Drawing.Size(633, 581);
			this.Resize += new System.EventHandler(this.CalibrationNullGetCounts_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.panelHeader.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureArea)).EndInit();
			this.ResumeLayout(false);

			}
		#endregion
		

		/// <summary>
		/// Only an empty count field blocks leaving the page; any other text passes here unparsed,
		/// and the number conversion happens in the ValueChanged handler through DoubleParse.
		/// </summary>
		public override bool ValidatePage()
			{
			//validation of data inputs
			if(sgTextBoxCounts.CurrentValue == "")
				{
				// check for invalid counts
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("22")); // falsche eingabe
				return false;
				}
			return true;
			}


		protected override bool initPage()
			{
			minimumSize = new Size(350, 540);

			ZalvarenSubDeviceId zalvarenDevT = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ProTracFunctions proFunc = new ProTracFunctions();
			UnitList ulist = new UnitList(UnitList.Table.Gui);

			// init all fields
			labelHeader.Text = arg.Dictionary.Text("userA_sId_716");

			sgTextBoxTime.Label = arg.Dictionary.Text("userA_sId_731"); //Dauer der Messung
			sgTextBoxTime.CurrentUnit = ulist.Unit(51);

			sgTextBoxCounts.Label = arg.Dictionary.Text("userB_sId_200710_135308"); // Aktuelle Nullrate
			sgTextBoxCounts.CurrentUnit = ulist.Unit(240);

			sgTextBoxProcessValue.Label = arg.Dictionary.Text("7688"); // Prozesszelle
			// The process value and the correction value both take their unit from the PvUnit
			// variable, so the two fields show the same unit.
			sgTextBoxProcessValue.CurrentUnit = ulist.Unit(arg.Variables.GetVariable("PvUnit").ValueInt);

			sgTextBoxCorrectionValue.Label = arg.Dictionary.Text("userA_sId_454"); // Korrekturwert
			// The correction value is fixed at zero on this page; nothing here recalculates it.
			sgTextBoxCorrectionValue.CurrentValue = "0.0"; 
			sgTextBoxCorrectionValue.CurrentUnit = ulist.Unit(arg.Variables.GetVariable("PvUnit").ValueInt);

			sgCmdActivate.ButtonText = arg.Dictionary.Text("userB_sId_200710_135317"); // Pulsraten bei leerem Band einlesen
			
			// The note text joins two dictionary entries with a blank line between them.
			sgNoteInfo.Label = arg.Dictionary.Text("userB_sId_200710_135455") + "\r\n\r\n";
			sgNoteInfo.Label += arg.Dictionary.Text("userA_sId_768"); // im 'hinweis'

			// The fields are filled after their units are set. Setting CurrentValue from code raises
			// no ValueChanged, so opening the page neither marks the null rate changed nor restamps
			// the date.
			sgTextBoxTime.CurrentValue = arg.Variables.GetVariable("WeighCalibrationNullRateDuration").ValueStr;
			sgTextBoxCounts.CurrentValue = arg.Variables.GetVariable("WeighCalibrationNullRate").ValueStr;
			showInfo();
			
			return true;
			}


		public override bool StartAsynchronousAction()
			{
			string retVal = "";
			// The download runs only when a count value exists; onAction returning "1" means it
			// started, and the downloadFdt branch of CallbackMessage finishes the action.
			if(sgTextBoxCounts.CurrentValue != "")
				{
				// use downLoad to write the Counts from GUI in Variables
				DownloadRequestInfo downloadRequestInfo = new DownloadRequestInfo();
				// The whole variable set is serialized, so the null rate, duration and date
				// written by the handlers go out together.
				downloadRequestInfo.InstanceDataXml = arg.Variables.Serialize();

				onAction("Download", downloadRequestInfo.Serialize(), ref retVal);
				return(retVal == "1");
				}
			else
				{
				return(retVal == "0");
				}
			
			}

		
		public override string CallbackMessage(string messageType, object messageData)
			{
			// Messages that are not a CommServiceResult are ignored, and every call returns "1"
			// whatever the job type or outcome.
			if(messageData is CommServiceResult)
				{
				// handle results of a forgound Communication
				CommServiceResult res = messageData as CommServiceResult;
				// The result XML carries TaraDifference, CollectedCounts and an optional
				// ChangeCounterSum as attributes of its root element.
				if(res.JobType == CommJob.JobTypes.dataCollect.ToString())
					{
					if(res.Success == 1)
						{
						// the counts search is successful
						XmlDocument xmlRetValues = new XmlDocument();
						xmlRetValues.LoadXml(res.SpecificData as string);

						(navigator as CalibrationNavigator).TaraDifference = xmlRetValues.DocumentElement.GetAttribute("TaraDifference");
						(navigator as CalibrationNavigator).CountAverage = xmlRetValues.DocumentElement.GetAttribute("CollectedCounts");
						sgTextBoxCounts.CurrentValue = (navigator as CalibrationNavigator).CountAverage;
						arg.Variables.GetVariable("WeighCalibrationNullRate").ValueDbl = DtmMethodsBase.DoubleParse(sgTextBoxCounts.CurrentValue);
						arg.Variables.GetVariable("WeighCalibrationNullRate").SetOfflineChanged();
						// ChangeCounterSum is only updated when the device returned a non-empty
						// value, so a missing attribute leaves the previous counter in place.
						if(xmlRetValues.DocumentElement.GetAttribute("ChangeCounterSum") != "")
							arg.Variables.GetVariable("ChangeCounterSum").ValueLong = DtmMethodsBase.LongParse(xmlRetValues.DocumentElement.GetAttribute("ChangeCounterSum"));
						// Re-allowing step back, finishing the async action and restamping the
						// date happen only on success; a failed collect just shows a message and
						// calls none of them.
						navigator.BlockStepBack = false;
						onAsyncActionFinished(true); // get counts was successful, block page and activate forward button
						SetNewDate();

						sgTextBoxCounts.Enabled = true;
						}
					else 
						{
						// warning message, the counts search is unsuccessful
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userC_sId_248")); // pulsraten konnten nicht eingelesen werden
						}
					}

				// A failed download only shows the message, so the asynchronous action started by
				// StartAsynchronousAction is left unfinished.
				if(res.JobType == CommJob.JobTypes.downloadFdt.ToString())
					{
					if(res.Success == 1)
						{
						// address search was successful, after that the calibration can be continued
						onAsyncActionFinished(true);
						} 
					else 
						{
						// warning message, address search was unsuccessful
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userC_sId_248")); // pulsraten konnten nicht eingelesen werden
						}
					}

				// Only the DynVal named ProcessValue is used; if it is missing the field shows
				// "---" with an empty unit.
				if(res.JobType == CommJob.JobTypes.dynamicValues.ToString())
					{
					CsrDynValues y = res.SpecificData as CsrDynValues;
					XmlElement dynValues = y.GetDynValues();
					double valui = 0;
					string strValueFormat = "---"; 
					string strUnit = "";
					XmlElement val =  (XmlElement) dynValues.SelectSingleNode("DynVal[@name=\"ProcessValue\"]");
					if(val != null)
						{
						valui = DtmMethodsBase.DoubleParse(val.GetAttribute("valueStr"));
						strValueFormat = val.GetAttribute("valueStrFm");
						strUnit = val.GetAttribute("unitStr");
						}
					
					this.sgTextBoxProcessValue.CurrentUnit = strUnit;
					this.sgTextBoxProcessValue.CurrentValue = strValueFormat;
					}
				}
            return("1");
			}

		private void showInfo()
			{
			// The generator is looked up by name on each call, and the bitmap folder is the DTM
			// path plus Bitmaps\, so a DtmPath of C:\Dtm gives C:\Dtm\Bitmaps\.
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProTracNullRate");
			pictGen.Initialize(arg.Context.DtmPath + @"\" + @"Bitmaps\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			pictureArea.Image = pictGen.GetPicture("");
			}


		private void CalibrationNullGetCounts_Resize(object sender, System.EventArgs e)
			{			
			// adjust embedded control width
			int availableWidth = SpecialPage.EmbeddedControlWidth(this.Width);
			int labelWidth = sgBaseControl.GetTabPositions(availableWidth, 24)[1] + SpecialPage.FieldsMarginLeft;

			sgNoteInfo.Left = SpecialPage.FieldsMarginLeft;
			sgTextBoxTime.Left = SpecialPage.FieldsMarginLeft;
			sgTextBoxCounts.Left = SpecialPage.FieldsMarginLeft;
			sgTextBoxProcessValue.Left = SpecialPage.FieldsMarginLeft;
			sgTextBoxCorrectionValue.Left = SpecialPage.FieldsMarginLeft;
			sgCmdActivate.Left = SpecialPage.FieldsMarginLeft; // do not optimize: generated width methode depending on left
			
			sgNoteInfo.Width = availableWidth;
			sgTextBoxTime.Width = availableWidth;
			sgTextBoxCounts.Width = availableWidth;
			sgTextBoxProcessValue.Width = availableWidth;
			sgTextBoxCorrectionValue.Width = availableWidth;
			sgCmdActivate.Width = availableWidth;
			}

		private void sgTextBoxCounts_ValueChanged(object sender, System.EventArgs e)
			{
			// A typed count is parsed into the null rate variable, marked offline changed and the
			// date is restamped, so a manual entry is dated like a measured one.
			arg.Variables.GetVariable("WeighCalibrationNullRate").ValueDbl = DtmMethodsBase.DoubleParse(sgTextBoxCounts.CurrentValue);
			arg.Variables.GetVariable("WeighCalibrationNullRate").SetOfflineChanged();
			this.SetNewDate();//set actual date
			}

		private void SetNewDate()
			{
			// The timestamp is taken in UTC and packed as six bytes: year minus 2000, month, day,
			// hour, minute and second, so the year byte fits years 2000 to 2255. BytesToHex turns
			// these bytes into the stored string, and the same instant is also kept as an OLE
			// Automation date in the DateStr variable.
			DateTime date = DateTime.Now.ToUniversalTime();
			byte[] cuDate = {(byte) (date.Year - 2000), (byte) (date.Month), (byte) (date.Day), 
				(byte) date.Hour, (byte) date.Minute, (byte) date.Second};
			arg.Variables.GetVariable("WeighCalibrationNullRateDate").ValueStr = ByteArray.BytesToHex(cuDate);
			arg.Variables.GetVariable("WeighCalibrationNullRateDate").SetOfflineChanged();
			arg.Variables.GetVariable("WeighCalibrationNullRateDateStr").ValueDbl = date.ToOADate();
			}

		private void sgCmdActivate_Click(object sender, System.EventArgs e)
			{
			//start background jobs: "GetCounts"
			string retVal = "";
			// The request becomes a single DataCollect element with PageName set to Nullrate and
			// Period taken from the stored duration string.
			string method = "Nullrate";
			XmlDocument doc = new XmlDocument();

			//create new xmlstring 
			doc.LoadXml("<DataCollect/>");
			XmlElement pageChange = (XmlElement) doc.SelectSingleNode("DataCollect"); 
			pageChange.SetAttribute("PageName", method);
			pageChange.SetAttribute("Period", arg.Variables.GetVariable("WeighCalibrationNullRateDuration").ValueStr);
			
			string p = doc.InnerXml.ToString();
			onAction("GetCounts", p, ref retVal);
			// Only the return value of onAction is checked here; collected counts are read in the
			// dataCollect branch of CallbackMessage.
			if(retVal != "1")
				// warning, no connection was possible
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218")); // Es kann keine Verbindung mit dem Gerät aufgebaut werden!
			}

		private void sgTextBoxTime_ValueChanged(object sender, System.EventArgs e)
			{
			// The typed duration is parsed with IntParse and stored as an integer; the button
			// click reads this variable, not the text box, when it builds the Period.
			arg.Variables.GetVariable("WeighCalibrationNullRateDuration").ValueInt = DtmMethodsBase.IntParse(sgTextBoxTime.CurrentValue);
			arg.Variables.GetVariable("WeighCalibrationNullRateDuration").SetOfflineChanged();

			}
		}
	}
