/*
 * Measures zero-rate counts in the calibration assistant. The user enters a measuring period, and
 * forward navigation stays blocked until that value changes. StartAsynchronousAction sends a
 * DataCollect XML request with the page name and the period as a GetCounts action, and shows a
 * warning and returns false if the reply is not "1". When a dataCollect job result arrives with
 * success, CallbackMessage copies TaraDifference and CollectedCounts from the result XML into the
 * CalibrationNavigatorTrac, unblocks the back button and finishes the asynchronous action.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Xml;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using sgTextBox = ZALVAREN.EddDtmSuite.sgControls.sgTextBox;
    using sgDropdownList = ZALVAREN.EddDtmSuite.sgControls.sgDropdownList;
    using sgNote = ZALVAREN.EddDtmSuite.sgControls.sgNote;
    /// <summary>
    /// Page for measuring the zero rate counts.
    /// </summary>
    public class CalibrationNullGetCountsTrac : AssistentPageBase
	{
        private System.Windows.Forms.PictureBox pictureArea;
        private sgNote sgNote1;
        private PictureGenerator pictGen;
        /// <summary>
        /// Period entry in seconds; its text goes unchanged into the request's Period attribute.
        /// </summary>
        private sgTextBox sgTextBoxTime;

        /// <summary>
        /// Never assigned by InitializeComponent, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;

		public CalibrationNullGetCountsTrac()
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
				if (components != null) 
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
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgNote1 = new sgNote();
            this.sgTextBoxTime = new sgTextBox();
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
            this.sgNote1.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(0));
            this.sgNote1.Label = null;
            this.sgNote1.Location = new System.Drawing.Point(0, 16);
            this.sgNote1.Name = "sgNote1";
            this.sgNote1.Size = new System.Drawing.Size(592, 72);
            this.sgNote1.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
            this.sgNote1.TabIndex = 4;
            this.sgNote1.ToolTip = null;
            this.sgNote1.ToolTipStatus = null;
            // 
            // sgTextBoxTime
            // 
            this.sgTextBoxTime.CurrentUnit = "s";
            this.sgTextBoxTime.CurrentValue = null;
            this.sgTextBoxTime.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.short_;
            this.sgTextBoxTime.Format = ((ZALVAREN.EddDtmSuite.sgControls.Format)(1));
            this.sgTextBoxTime.FormatInfo = 0;
            this.sgTextBoxTime.HelpLink = null;
            this.sgTextBoxTime.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.level1;
            this.sgTextBoxTime.Label = "Dauer der Messung";
            this.sgTextBoxTime.Location = new System.Drawing.Point(0, 96);
            this.sgTextBoxTime.Name = "sgTextBoxTime";
            this.sgTextBoxTime.Readonly = false;
            this.sgTextBoxTime.Size = new System.Drawing.Size(600, 32);
            this.sgTextBoxTime.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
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

        /// <summary>
        /// Check, if the page input data is complete and valid.
        /// </summary>
        /// <returns>true, if valid, otherwise false</returns>
        public override bool ValidatePage()
        {           
            // No checks are made here; forward navigation is gated by BlockStepForward instead.
            return true;
        }

        /// <summary>
        /// Initialize page, set navigator button accessibility.
        /// Overwritten from base class.
        /// </summary>
        /// <returns>true, if success, false if error</returns>
        protected override bool initPage()
        {
             this.minimumSize = new System.Drawing.Size(350, 460);

            this.labelHeader.Text = this.arg.Dictionary.Text("userA_sId_733");
            
            // Stays blocked until sgTextBoxTime_ValueChanged clears it, so the user must edit the
            // period before moving forward.
            this.navigator.BlockStepForward = true;

            // The note is three dictionary texts joined by line breaks.
            this.sgNote1.Label = this.arg.Dictionary.Text("userA_sId_734") + "\r\n";
            this.sgNote1.Label += this.arg.Dictionary.Text("userA_sId_735") + "\r\n";
            this.sgNote1.Label += this.arg.Dictionary.Text("userA_sId_736");


            // Replaces the fixed label set in InitializeComponent with the dictionary text.
            this.sgTextBoxTime.Label = this.arg.Dictionary.Text("userA_sId_731");

            

            showInfo();

            return true;
        }


        /// <summary>
        /// Starts the service job.
        /// </summary>
        /// <returns><c>true</c> downloading data started; otherwise, <c>false</c>.</returns>
        public override bool StartAsynchronousAction()
        {
            // Filled by onAction through the ref parameter; only "1" counts as accepted.
            string commRes = "";
            string dataCollectName = "Nullrate";
            XmlDocument dataCollectDesc = new XmlDocument();
   
            dataCollectDesc.LoadXml("<DataCollect/>");

            XmlElement sidElem = (XmlElement)dataCollectDesc.SelectSingleNode("DataCollect");            
            sidElem.SetAttribute("PageName", dataCollectName);
            // The box text is used as entered, with no parsing, so an empty or non-numeric entry
            // is sent as it is.
            sidElem.SetAttribute("Period", this.sgTextBoxTime.CurrentValue);
            // For example, a period of 30 gives <DataCollect PageName="Nullrate" Period="30" />.
            string dataCollectDescStr = dataCollectDesc.InnerXml.ToString();

            onAction("GetCounts", dataCollectDescStr, ref commRes);

            // Any other reply, including the initial empty text if onAction leaves it unchanged,
            // shows a warning and reports that the action did not start.
            if (commRes != "1")
            {
                this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("4218"));
                return false;
            }

            return true;
         }


        /// <summary>
        /// Starts the service job.
        /// </summary>
        /// <returns><c>true</c> downloading data started; otherwise, <c>false</c>.</returns>
        public override bool StartAsynchronousAction(string info)
        {
            // Only the exact text "cancel" is refused; any other value, including null, returns
            // true.
            if (info == "cancel")
            {
                return false;
            }
                
            return true;
        }

        /// <summary>
        /// Provides the data which was send via onAsyncMessage from the user control.
        /// </summary>
        /// <param name="messageType">type of the message</param>
        /// <param name="messageData">message data</param>
        /// <returns>message return</returns>
        public override string CallbackMessage(string messageType, object messageData)
        {
             // Other message types, jobs of another type and failed jobs never finish the action;
             // every call answers "1".
             if (messageData is CommServiceResult)
            {
                CommServiceResult resData = messageData as CommServiceResult;

                if (resData.JobType == CommJob.JobTypes.dataCollect.ToString())
                {
                    if (resData.Success == 1)
                    {
                        XmlDocument resultDoc = new XmlDocument();
                        // With no resolver, no external resources are fetched while the job result
                        // is parsed.
                        resultDoc.XmlResolver = null;
                        // The root's attributes are copied into the navigator next; GetAttribute
                        // returns an empty string for a missing attribute.
                        resultDoc.LoadXml(resData.SpecificData as string);

                        ((this.navigator as CalibrationNavigatorTrac)).TaraDifference = resultDoc.DocumentElement.GetAttribute("TaraDifference");
                        ((this.navigator as CalibrationNavigatorTrac)).CountAverage = resultDoc.DocumentElement.GetAttribute("CollectedCounts");

                        // Back navigation is re-enabled only after a successful measurement.
                        this.navigator.BlockStepBack = false;

                      // Reports successful completion to the base page.
                      base.onAsyncActionFinished(true);
                    }
                    else
                    {
                      // A failed job only shows a warning; the action is not finished, so the page
                      // stays waiting.
                      this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("userB_sId_248"));
                    }

                }
            }
            return "1";
        }
        #region private functions

        /// <summary>
        /// Shows complementary information about the page in the picture area.
        /// </summary>
        private void showInfo()
        {
            // Unlike the mode page, this page asks for a generator by a specific name and sets no
            // picture name.
            this.pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProTracNullRate");

            this.pictGen.Initialize(this.arg.Context.DtmPath + "\\Bitmaps\\", this.viewSettings, this.arg.Variables, 0, this.arg.Dictionary, this.arg.Context);
            this.pictureArea.Image = this.pictGen.GetPicture("");
        }
        #endregion
        #region event handling
        /// <summary>
        /// Any edit to the period unblocks forward navigation and reports the page data as changed.
        /// </summary>
        private void sgTextBoxTime_ValueChanged(object sender, System.EventArgs e)
        {
            this.navigator.BlockStepForward = false; 
            this.onDataChanged();
        }
        #endregion

        #region resize
        /// <summary>
        /// Stretches the note and the period box to the embedded width at the common left margin.
        /// </summary>
        private void CalibrationNullGetCounts_Resize(object sender, System.EventArgs e)
        {
            // get size of embedded controls
            int width = SpecialPage.EmbeddedControlWidth(this.Width);

            int[] tabPositions = ZALVAREN.EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(width, (int)ZALVAREN.EddDtmSuite.sgControls.EditSize.middle);

            // align desired controls           
            this.sgNote1.Left = SpecialPage.FieldsMarginLeft;
            this.sgTextBoxTime.Left = SpecialPage.FieldsMarginLeft;

            // set width of desired controls
            int sgListMode1VACenterPos = tabPositions[1] + SpecialPage.FieldsMarginLeft;
            this.sgNote1.Width = width;
            this.sgTextBoxTime.Width = width;

        }
        #endregion
    }
}
