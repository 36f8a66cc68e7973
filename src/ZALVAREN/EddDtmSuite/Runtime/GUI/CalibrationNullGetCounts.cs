/*
 * Assistant page that measures the null rate over a duration the operator enters in seconds, then
 * hands the device's results to CalibrationNavigator. Stepping forward stays blocked from initPage
 * until the duration box changes. StartAsynchronousAction packs the page name and the period into
 * a small DataCollect XML document and requests a GetCounts action. The result arrives later
 * through CallbackMessage, which copies TaraDifference and CollectedCounts into the navigator and
 * reports the asynchronous action as finished. The page therefore needs a CalibrationNavigator as
 * its navigator.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// The nullrate is measured for the specified time.
	/// </summary>
	public class CalibrationNullGetCounts : Runtime.GUI.AssistentPageBase
	{
		private System.Windows.Forms.PictureBox pictureArea;
		private Runtime.GUI.Util.PictureGenerator pictGen;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;
		/// <summary>
		/// Measurement duration in integer seconds, sent as the Period attribute.
		/// </summary>
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxTime;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The constructor.
		/// </summary>
		public CalibrationNullGetCounts()
		{
			//
			// Required for Windows Form Designer support
			//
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
			this.sgTextBoxTime = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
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
			this.panelEdit.Controls.Add(this.sgTextBoxTime);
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
			this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.pictureArea.Location = new System.Drawing.Point(16, 16);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(570, 174);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 2;
			this.pictureArea.TabStop = false;
			// 
			// sgNote1
			// 
			this.sgNote1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNote1.HelpLink = null;
			this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
			this.sgNote1.Label = null;
			this.sgNote1.Location = new System.Drawing.Point(0, 16);
			this.sgNote1.Name = "sgNote1";
			this.sgNote1.Size = new System.Drawing.Size(592, 72);
			this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Modified;
			this.sgNote1.TabIndex = 4;
			this.sgNote1.ToolTip = null;
			this.sgNote1.ToolTipStatus = null;
			// 
			// sgTextBoxTime
			// 
			this.sgTextBoxTime.CurrentUnit = "s";
			this.sgTextBoxTime.CurrentValue = null;
			this.sgTextBoxTime.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.sgTextBoxTime.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
			this.sgTextBoxTime.FormatInfo = 0;
			this.sgTextBoxTime.HelpLink = null;
			this.sgTextBoxTime.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgTextBoxTime.Label = "Dauer der Messung";
			this.sgTextBoxTime.Location = new System.Drawing.Point(0, 96);
			this.sgTextBoxTime.Name = "sgTextBoxTime";
			this.sgTextBoxTime.Readonly = false;
			this.sgTextBoxTime.Size = new System.Drawing.Size(600, 32);
			this.sgTextBoxTime.State = ZALVAREN.EddDtmSuite.sgControls.State.Modified;
			this.sgTextBoxTime.TabIndex = 7;
			this.sgTextBoxTime.ToolTip = null;
			this.sgTextBoxTime.ToolTipStatus = null;
			this.sgTextBoxTime.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxTime.ValueChanged += new System.EventHandler(this.sgTextBoxTime_ValueChanged);
			// 
			// CalibrationNullGetCounts
			// 
			this.Name = "CalibrationNullGetCounts";
			this.Size = new System.Drawing.Size(592, 480);
			this.Resize += new System.EventHandler(this.CalibrationNullGetCounts_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Method(s) to transfer control values into navigator data

		/// <summary>
		/// Validates this page.
		/// Transfers the control values into the data stored in the navigator.
		/// </summary>
		/// <returns>The method is always successful.</returns>
		public override bool ValidatePage()
		{
			// Nothing to transfer here: the duration goes out with the asynchronous request, and
			// CallbackMessage stores the results.
			return true;
		}

		#endregion

		#region Method(s) to transfer navigator data into the controls

		/// <summary>
		/// Initializes the page.
		/// </summary>
		/// <returns><see langword="true"/> if successful; <see langword="false"/> otherwise.</returns>
		protected override bool initPage()
		{
			this.minimumSize = new Size(350, 460);

			ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			DtmMethodsBase dtmMethod = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			Runtime.DtmLibrary.UnitList units = new Runtime.DtmLibrary.UnitList(Runtime.DtmLibrary.UnitList.Table.Unity);

			this.labelHeader.Text = arg.Dictionary.Text("mira_sId_733");
			// Forward stays blocked until sgTextBoxTime_ValueChanged fires, so a measurement
			// cannot start before the duration has been edited.
			this.navigator.BlockStepForward = true;

			// Three dictionary texts, one per line.
			this.sgNote1.Label = arg.Dictionary.Text("mira_sId_734") + "\r\n";
			this.sgNote1.Label += arg.Dictionary.Text("mira_sId_735") + "\r\n";
			this.sgNote1.Label += arg.Dictionary.Text("mira_sId_736");

			this.sgTextBoxTime.Label = arg.Dictionary.Text("mira_sId_731");

			showInfo();

			return true;
		}

		#endregion

		#region Asynchronous call

		public override bool StartAsynchronousAction()
		{
			string returnCode = "";
			string asyncJob = "Nullrate";

			System.Xml.XmlDocument specificData = new System.Xml.XmlDocument();
			// Example: a duration of 30 gives <DataCollect PageName="Nullrate" Period="30" />,
			// which is passed on as a string.
			specificData.LoadXml("<DataCollect/>");
			System.Xml.XmlElement root = (System.Xml.XmlElement)specificData.SelectSingleNode("DataCollect");
			root.SetAttribute("PageName", asyncJob);
			root.SetAttribute("Period", this.sgTextBoxTime.CurrentValue);

			string asyncJobSpecificData = specificData.InnerXml.ToString();

			onAction("GetCounts", asyncJobSpecificData, ref returnCode);

			// Any return code other than "1", including the initial empty string, shows a message
			// and returns false.
			if(returnCode != "1")
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
				return false;
			}
			return true;
		}

		public override bool StartAsynchronousAction(string info)
		{
			// Only the literal "cancel" is refused; any other text, including null, returns true.
			if (info == "cancel")
			{
				return false;
			}
			return true;
		}

		public override string CallbackMessage(string messageType, object messageData)
		{
			// Ignores every message that is not a CommServiceResult of the dataCollect job type;
			// the return value is "1" in all cases.
			if (messageData is CommServiceResult)
			{
				CommServiceResult result = messageData as CommServiceResult;
				if (result.JobType == Runtime.CommJob.JobTypes.dataCollect.ToString())
				{
					if (result.Success == 1)
					{
						System.Xml.XmlDocument methodResult = new System.Xml.XmlDocument();
						// SpecificData must hold XML, and a missing attribute yields an empty
						// string from GetAttribute; the casts below assume the navigator is a
						// CalibrationNavigator.
						methodResult.LoadXml(result.SpecificData as string);

						(navigator as CalibrationNavigator).TaraDifference = methodResult.DocumentElement.GetAttribute("TaraDifference");
						(navigator as CalibrationNavigator).CountAverage = methodResult.DocumentElement.GetAttribute("CollectedCounts");
						this.navigator.BlockStepBack = false;

						// Reached only on success; on failure a message is shown and the action is
						// not reported as finished.
						onAsyncActionFinished(true);
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("theo_sId_248"));
					}
				}
			}
			return "1";
		}
		#endregion

		#region Generic method(s)

		private void showInfo()
		{
			//Create picture generator and show picture
			pictGen = Runtime.GUI.Util.PictureGenerator.GetPictureGenerator("PictureGeneratorProTracNullRate");
			// Uses the named null rate generator with this assistant's variables and dictionary;
			// no PictureName is set here.
			pictGen.Initialize(arg.Context.DtmPath + @"\Bitmaps\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			pictureArea.Image = pictGen.GetPicture("");
		}

		#endregion

		#region Event handler(s)

		private void sgTextBoxTime_ValueChanged(object sender, System.EventArgs e)
		{
			// Every value change unblocks forward, without checking the entered duration.
			this.navigator.BlockStepForward = false;
			onDataChanged();
		}

		#endregion

		/// <summary>
		/// Keeps the note and the duration box on the left field margin and at the width derived
		/// from the page width.
		/// </summary>
		private void CalibrationNullGetCounts_Resize(object sender, System.EventArgs e)
		{
			int controlWidth = SpecialPage.EmbeddedControlWidth(this.Width);
			int elementWidth = sgBaseControl.GetTabPositions(controlWidth, 24)[1] + SpecialPage.FieldsMarginLeft;

			this.sgNote1.Left = SpecialPage.FieldsMarginLeft;
			this.sgTextBoxTime.Left = SpecialPage.FieldsMarginLeft;

			this.sgNote1.Width = controlWidth;
			this.sgTextBoxTime.Width = controlWidth;
		}
	}
}
