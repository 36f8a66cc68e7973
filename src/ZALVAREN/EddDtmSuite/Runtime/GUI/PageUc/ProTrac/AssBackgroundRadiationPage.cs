/*
 * Shows the container's background radiation, which the user can type in or measure from the
 * device, and then downloads the parameters. A typed value is checked and written to the
 * BackgroundRadiation variable as it changes. The button sends a GetCounts request tagged with
 * this page's name. The measured counts come back through CallbackMessage as a dataCollect job.
 * StartAsynchronousAction sends the variable set to the device, and the downloadGui callback later
 * refreshes online data and ends the wizard's asynchronous step with success or failure.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	/// <summary>
	/// Wizard page for the background radiation, entered by hand or measured live via GetCounts,
	/// followed by a parameter download.
	/// </summary>
	public class AssBackgroundRadiationPage : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase
	{
		private System.Windows.Forms.PictureBox pictureAppl;
		private ZALVAREN.EddDtmSuite.sgControls.sgButton sgButtonModify;
		/// <summary>
		/// Both shows and edits BackgroundRadiation; it is filled from the variable in initPage, by
		/// user input, and by collected counts in CallbackMessage.
		/// </summary>
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgBackgRadiation;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteInfo;

		private System.ComponentModel.Container components = null;

		public AssBackgroundRadiationPage()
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureAppl = new System.Windows.Forms.PictureBox();
			this.sgButtonModify = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
			this.sgBackgRadiation = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgNoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureAppl);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(594, 200);
			this.panelPicture.Controls.SetChildIndex(this.pictureAppl, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgNoteInfo);
			this.panelEdit.Controls.Add(this.sgButtonModify);
			this.panelEdit.Controls.Add(this.sgBackgRadiation);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(594, 170);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(594, 32);
			this.panelHeader.Visible = true;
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
			this.vvoProgressBar1.Size = new System.Drawing.Size(594, 36);
			// 
			// pictureAppl
			// 
			this.pictureAppl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureAppl.Location = new System.Drawing.Point(0, 0);
			this.pictureAppl.Name = "pictureAppl";
			this.pictureAppl.Size = new System.Drawing.Size(594, 200);
			this.pictureAppl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureAppl.TabIndex = 10;
			this.pictureAppl.TabStop = false;
			// 
			// sgButtonModify
			// 
			this.sgButtonModify.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.sgButtonModify.ButtonText = null;
			this.sgButtonModify.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgButtonModify.HelpLink = null;
			this.sgButtonModify.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Low;
			this.sgButtonModify.Label = null;
			this.sgButtonModify.Location = new System.Drawing.Point(6, 54);
			this.sgButtonModify.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgButtonModify.MeasValueStatusSymbolInfo = "";
			this.sgButtonModify.Name = "sgButtonModify";
			this.sgButtonModify.Size = new System.Drawing.Size(502, 24);
			this.sgButtonModify.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgButtonModify.TabIndex = 7;
			this.sgButtonModify.ToolTip = null;
			this.sgButtonModify.ToolTipStatus = null;
			this.sgButtonModify.Click += new System.EventHandler(this.sgButtonModify_Click);
			// 
			// sgBackgRadiation
			// 
			this.sgBackgRadiation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.sgBackgRadiation.CurrentUnit = "%";
			this.sgBackgRadiation.CurrentValue = null;
			this.sgBackgRadiation.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgBackgRadiation.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FloatingPoint;
			this.sgBackgRadiation.FormatInfo = 0;
			this.sgBackgRadiation.HelpLink = null;
			this.sgBackgRadiation.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgBackgRadiation.Label = "std val";
			this.sgBackgRadiation.Location = new System.Drawing.Point(6, 12);
			this.sgBackgRadiation.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgBackgRadiation.MeasValueStatusSymbolInfo = "";
			this.sgBackgRadiation.Name = "sgBackgRadiation";
			this.sgBackgRadiation.Readonly = false;
			this.sgBackgRadiation.Size = new System.Drawing.Size(502, 24);
			this.sgBackgRadiation.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgBackgRadiation.TabIndex = 5;
			this.sgBackgRadiation.ToolTip = null;
			this.sgBackgRadiation.ToolTipStatus = null;
			this.sgBackgRadiation.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgBackgRadiation.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgBackgRadiation.ValueChanged += new System.EventHandler(this.sgBackgRadiation_ValueChanged);
			// 
			// sgNoteInfo
			// 
			this.sgNoteInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.sgNoteInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Undefined;
			this.sgNoteInfo.HelpLink = null;
			this.sgNoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.High;
			this.sgNoteInfo.Label = "Info";
			this.sgNoteInfo.Location = new System.Drawing.Point(6, 96);
			this.sgNoteInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgNoteInfo.MeasValueStatusSymbolInfo = "";
			this.sgNoteInfo.Name = "sgNoteInfo";
			this.sgNoteInfo.Size = new System.Drawing.Size(582, 72);
			this.sgNoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgNoteInfo.TabIndex = 8;
			this.sgNoteInfo.ToolTip = null;
			this.sgNoteInfo.ToolTipStatus = null;
			// 
			// AssBackgroundRadiationPage
			// 
			this.Name = "AssBackgroundRadiationPage";
			this.Size = new System.Drawing.Size(594, 402);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);

		}
		#endregion

		#region overridables
		/// <summary>
		/// Always passes, because user input and measured counts are written to the variables as
		/// soon as they arrive, so leaving the page has nothing left to commit.
		/// </summary>
		public override bool ValidatePage()
		{
            
   			return true;
		}

		protected override bool initPage()
		{
			this.minimumSize = new System.Drawing.Size(500, 400);
			ProTracFunctions fnc = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

			labelHeader.Text = arg.Dictionary.Text("author1_sId_198");//Hintergr.Strahlung im Behälter speichern

            sgBackgRadiation.Label = arg.Dictionary.Text("author1_sId_198");
            UnitList units = new UnitList(2);
            // The unit is set from the unit list here, overriding the "%" set in the designer.
            sgBackgRadiation.CurrentUnit = units.Unit(240);//cps
            sgButtonModify.ButtonText = arg.Dictionary.Text("author1_sId_283");//Stahlung aktualisieren
            sgNoteInfo.Label = arg.Dictionary.Text("author1_sId_465"); //Info

			// The text is taken from ValueStr, so the box shows the variable's own string form
			// rather than a locally formatted number.
			sgBackgRadiation.CurrentValue = arg.Variables.GetVariable("BackgroundRadiation").ValueStr;
			// A previously modified value is shown as changed again when the page is re-entered.
			if (arg.Variables.GetVariable("BackgroundRadiation").Modified == 1) sgBackgRadiation.State = State.Changed;
			else sgBackgRadiation.State = State.Normal;			
			
			showInfo();
			return true;
		}

		public override bool StartAsynchronousAction()
		{
			string result = "";
			
			DownloadRequestInfo downloadInfo = new DownloadRequestInfo();
			// The request carries the whole current variable set, including any value entered or
			// measured on this page.
			downloadInfo.InstanceDataXml = arg.Variables.Serialize();
			downloadInfo.DownloadAll = false;
			downloadInfo.SynchronizedMode = false;
			this.onAction("Download", downloadInfo.Serialize(), ref result);

			// Only a result of exactly "1" counts as a started download; completion is reported
			// later through CallbackMessage.
			return (result == "1");
		}

		public override string CallbackMessage(string messageType, object messageData)
		{
			// Any other kind of message data is ignored, apart from the "1" returned at the end.
			if (messageData is CommServiceResult)
			{
				CommServiceResult callbackData = messageData as CommServiceResult;
				// Job types are compared as the enum member's name string.
				if (callbackData.JobType == CommJob.JobTypes.downloadGui.ToString())
				{
					if (callbackData.Success == 1)
					{
						string result = "";
						// Online data is refreshed before the wizard is told the action finished,
						// so the next page sees the downloaded values.
						this.updateOnlineDataAction("updateOnlineData", "", ref result);
						this.onAsyncActionFinished(true);
					}
					else
					{
						//Download failed...
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author2_sId_248"));
						// The user sees a message box first, then the wizard is told the step
						// failed.
						this.onAsyncActionFinished(false);
					}
				}
                // Result of the GetCounts request started by sgButtonModify_Click; the page name
                // filters out collections of other pages.
                if (callbackData.JobType == CommJob.JobTypes.dataCollect.ToString())
                {
                    XmlDocument dataCollectRes = new XmlDocument();
                    // SpecificData is read as an XML string whose root element carries the
                    // PageName, CollectedCounts and ChangeCounterSum attributes.
                    dataCollectRes.LoadXml(callbackData.SpecificData as string);
                    string pageName = dataCollectRes.DocumentElement.GetAttribute("PageName");
                    if (pageName == "BackgroundRadiation")
                    {
                        // An empty CollectedCounts leaves the stored value and the text box
                        // unchanged.
                        if (dataCollectRes.DocumentElement.GetAttribute("CollectedCounts") != "")
                        {
                            // For example, CollectedCounts "12.5" is parsed to 12.5 and marked
                            // offline-changed, and the box then shows the variable's ValueStr for
                            // it.
                            arg.Variables.GetVariable("BackgroundRadiation").ValueDbl = DtmMethodsBase.DoubleParse(dataCollectRes.DocumentElement.GetAttribute("CollectedCounts"));
                            arg.Variables.GetVariable("BackgroundRadiation").SetOfflineChanged();
                            sgBackgRadiation.CurrentValue = arg.Variables.GetVariable("BackgroundRadiation").ValueStr;
                            sgBackgRadiation.State = State.Changed;
                        }
                        // ChangeCounterSum is stored as a long when present, but unlike
                        // BackgroundRadiation it is not marked offline-changed and its control
                        // state is not touched.
                        if (dataCollectRes.DocumentElement.GetAttribute("ChangeCounterSum") != "") arg.Variables.GetVariable("ChangeCounterSum").ValueLong = DtmMethodsBase.LongParse(dataCollectRes.DocumentElement.GetAttribute("ChangeCounterSum"));

                        // Re-enables the button disabled when the measurement started; this
                        // happens only for this page's result, so a reply for another page leaves
                        // it disabled.
                        sgButtonModify.Enabled = true;
                    }
                }
			}
			// "1" is returned for every message type, handled or not.
			return "1";
		}
		#endregion

		#region private functions
		private void showInfo()
		{
			// A fixed picture file relative to the DTM picture path, loaded again on each call; it
			// does not depend on any variable value.
			pictureAppl.Image = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, @"Pages\PgPRO_Hintergrundstrahlung_7xxxx.png");
		}		

		private void sgButtonModify_Click(object sender, System.EventArgs e)
		{
			// This page name must match the one checked in CallbackMessage, or the measured counts
			// are never applied and the button stays disabled.
			string pageName = "BackgroundRadiation";
			XmlDocument guiData = new XmlDocument();
			// Builds the request as <DataCollect PageName="BackgroundRadiation"/>.
			guiData.LoadXml("<DataCollect/>");
			XmlElement root = (XmlElement)guiData.SelectSingleNode("DataCollect");
			root.SetAttribute("PageName", pageName);
			string pageData = guiData.InnerXml.ToString();

			// Disabled until the DownloadBuffer callback arrives, preventing overlapping count
			// requests.
			sgButtonModify.Enabled = false;
			string result = "";
			// The returned result is not checked; the counts arrive later as a dataCollect
			// callback.
			this.onAction("GetCounts", pageData, ref result);
		}

		private void sgBackgRadiation_ValueChanged(object sender, System.EventArgs e)
		{
			// Invalid input marks the box as error and leaves the stored variable at its last
			// valid value.
			if (DtmMethodsBase.IsNumeric(sgBackgRadiation.CurrentValue))
			{
				arg.Variables.GetVariable("BackgroundRadiation").ValueDbl = DtmMethodsBase.DoubleParse(sgBackgRadiation.CurrentValue);
				arg.Variables.GetVariable("BackgroundRadiation").SetOfflineChanged();
				// A valid entry is marked Changed, which initPage shows again through the Modified
				// flag when the page is re-entered.
				sgBackgRadiation.State = State.Changed;
			}
			else
			{
				sgBackgRadiation.State = State.Error;
				sgBackgRadiation.ToolTipStatus = arg.Dictionary.Text("author1_sId_528"); //Einheiten und Wert müssen gültig sein
			}
		}
		#endregion
	}
}
