/*
 * Runs a device test or proof test through a wizard page and turns its result into a PDF test
 * record. initPage seeds the navigator's AssistData with an empty DeviceTestInfo element and asks
 * the base class to start the "metrologyTest" action. CallbackMessage receives the device's answer
 * as XML, writes a readable summary into rtBoxInfo and builds xmlPrintDoc. addTestDetails then
 * adds Failure entries to xmlPrintDoc. ValidatePage copies the user's comment into xmlPrintDoc and
 * calls Print, so it needs a successful test callback to have run first; dynamic-value callbacks
 * only keep devStateAscii current for the proof-test record.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using ZALVAREN.EddDtmSuite.Runtime.PictureGeneration;
using System.IO;


using ZALVAREN.Documentation.Contracts.Enums;

using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;
using System.Xml.Serialization;
#endregion


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using Documentation = ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation;
    /// <summary>
    /// Wizard page whose header, picture, edit and progress panels come from AssistentPageBase;
    /// InitializeComponent only resizes them and adds panel1 with the result box, comment box and
    /// print note.
    /// </summary>
    public class MetrologyAssistentOnlineDiagnostic : AssistentPageBase
    {
        /// <summary>
        /// Bordered container inside panelEdit, anchored on all sides so it grows with the page.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Note that shows the service record path; it stays hidden until a standard device test
		/// reports success.
		/// </summary>
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNotePrint;
		/// <summary>
		/// Test record passed to the documentation generator; null until a successful test callback
		/// builds it, and ValidatePage, addTestDetails and Print all depend on it.
		/// </summary>
		private System.Xml.XmlDocument xmlPrintDoc;
		/// <summary>
		/// Read-only result area, filled section by section and redrawn with RefreshText.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox rtBoxInfo;
		/// <summary>
		/// Free-text comment for the record, limited to 250 characters by the designer and to 7
		/// lines by rtBoxComment_TextChanged.
		/// </summary>
		private System.Windows.Forms.RichTextBox rtBoxComment;
		private System.Windows.Forms.Label lblComment;
		/// <summary>
		/// Last DeviceStatusAscii_DeviceStatusAscii text seen in a dynamicValues callback; stays
		/// null until one arrives.
		/// </summary>
		private string devStateAscii;
        /// <summary>
        /// Set once in initPage when the navigator's assistant type is
        /// "StartSilMetrologyAssistent"; it selects the SIL texts, the "SIL" action parameter and
        /// the SIL document.
        /// </summary>
        private bool silTest = false;
        /// <summary>
        /// Last comment text that was within the line limit; rtBoxComment_TextChanged restores it
        /// when an edit exceeds the limit.
        /// </summary>
        private string oldComment = "";
        // Required Designer Variables

        private System.ComponentModel.Container components = null;


        #region Class Constructor, Destructor

        /// <summary>
        /// Builds the controls; the page does no device work until the wizard calls initPage.
        /// </summary>
        public MetrologyAssistentOnlineDiagnostic()
        {
            // This call is required by the Win Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose releases the component container; finalizer calls go
            // straight to the base class.
            if (disposing)
            {
                if (components != null)
                {
                    // Releases components registered in the designer container, if one was
                    // created.
                    components.Dispose();
                }
            }
            // The base class is disposed in both cases so its own panels are released.
            base.Dispose(disposing);
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblComment = new System.Windows.Forms.Label();
            this.rtBoxComment = new System.Windows.Forms.RichTextBox();
            this.rtBoxInfo = new ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox();
            this.sgNotePrint = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Size = new System.Drawing.Size(632, 48);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.panel1);
            this.panelEdit.Location = new System.Drawing.Point(0, 80);
            this.panelEdit.Size = new System.Drawing.Size(632, 405);
            this.panelEdit.Resize += new System.EventHandler(this.panelEdit_Resize);
            // 
            // panelHeader
            // 
            this.panelHeader.Size = new System.Drawing.Size(632, 32);
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Size = new System.Drawing.Size(632, 36);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblComment);
            this.panel1.Controls.Add(this.rtBoxComment);
            this.panel1.Controls.Add(this.rtBoxInfo);
            this.panel1.Controls.Add(this.sgNotePrint);
            this.panel1.Location = new System.Drawing.Point(40, 32);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(552, 354);
            this.panel1.TabIndex = 4;
            // 
            // lblComment
            // 
            this.lblComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblComment.AutoSize = true;
            this.lblComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblComment.Location = new System.Drawing.Point(64, 164);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(205, 16);
            this.lblComment.TabIndex = 8;
            this.lblComment.Text = "kommentar für die dokumentation";
            // 
            // rtBoxComment
            // 
            this.rtBoxComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rtBoxComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtBoxComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtBoxComment.Location = new System.Drawing.Point(82, 195);
            this.rtBoxComment.MaxLength = 250;
            this.rtBoxComment.Name = "rtBoxComment";
            this.rtBoxComment.Size = new System.Drawing.Size(506, 91);
            this.rtBoxComment.TabIndex = 7;
            this.rtBoxComment.Text = "";
            this.rtBoxComment.TextChanged += new System.EventHandler(this.rtBoxComment_TextChanged);
            // 
            // rtBoxInfo
            // 
            this.rtBoxInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rtBoxInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtBoxInfo.Location = new System.Drawing.Point(24, 16);
            this.rtBoxInfo.MinimumSize = new System.Drawing.Size(512, 256);
            this.rtBoxInfo.Name = "rtBoxInfo";
            this.rtBoxInfo.Size = new System.Drawing.Size(512, 256);
            this.rtBoxInfo.TabIndex = 6;
            // 
            // sgNotePrint
            // 
            this.sgNotePrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sgNotePrint.BlockNo = null;
            this.sgNotePrint.ErrorTypes = ((ZALVAREN.EddDtmSuite.sgControls.ErrorType)(0));
            this.sgNotePrint.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgNotePrint.HelpLink = null;
            this.sgNotePrint.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(0));
            this.sgNotePrint.Label = null;
            this.sgNotePrint.Location = new System.Drawing.Point(56, 301);
            this.sgNotePrint.MeasValueStatus = ((ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol)(0));
            this.sgNotePrint.MeasValueStatusSymbolInfo = "";
            this.sgNotePrint.Name = "sgNotePrint";
            this.sgNotePrint.Size = new System.Drawing.Size(535, 48);
            this.sgNotePrint.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
            this.sgNotePrint.TabIndex = 5;
            this.sgNotePrint.ToolTip = null;
            this.sgNotePrint.ToolTipStatus = null;
            // 
            // MetrologyAssistentOnlineDiagnostic
            // 
            this.Name = "MetrologyAssistentOnlineDiagnostic";
            this.Size = new System.Drawing.Size(632, 485);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Class public Methodes

        /// <summary>
        /// Prepares the page and starts the test; the result comes back later through
        /// CallbackMessage, so this method only sets up the waiting state and returns true.
        /// </summary>
        protected override bool initPage()
        {
            // Enlarges the minimum size and collapses the picture panel so the result box gets the
            // space.
            this.minimumSize = new Size(700, 490);
			this.panelPicture.Height = 0;
			
			// CallbackMessage later reads orderCode and comment back from this element in
			// AssistData, so both attributes are created here, even though they are empty.
			XmlDocument xmlDeviceTestInfo = new XmlDocument();
			xmlDeviceTestInfo.LoadXml("<DeviceTestInfo/>");
			XmlElement xeTestInfo = (XmlElement)xmlDeviceTestInfo.SelectSingleNode("DeviceTestInfo");
			
			xeTestInfo.SetAttribute("orderCode", "");
			xeTestInfo.SetAttribute("comment", "");
			navigator.AssistData =xmlDeviceTestInfo.InnerXml.ToString();
			

			// This is the only place silTest is set, so a page reused under another assistant type
			// keeps its earlier value.
			if(navigator.AssistentType == "StartSilMetrologyAssistent")
				silTest = true;
			
			
			string sSpace = "\t";

			// The box is cleared and given the control background so it looks read-only while the
			// test runs.
			this.rtBoxInfo.Clear();
			this.rtBoxInfo.BackColor = SystemColors.Control;
			this.rtBoxInfo.AutoScroll = true;
			
			RtSection rtSect;

			// For a SIL test a larger heading (font size 12) is shown while waiting; other devices
			// get no waiting text.
			if(silTest)
			{
				
				rtSect = this.rtBoxInfo.Add(sSpace + this.arg.Dictionary.Text("DevA_sId_190318_163540"), "3000");

				rtSect.FontSize = 12f;
			}
			else
			{
				if(P3Functions.IsPoint2x(this.arg.Context.DeviceTypeId))
				{
				}
				else
				{
				}
			}
		

			// The label includes the folder where Print will save the PDF; the note is hidden
			// until results are shown.
			string sPathServiceRecord = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
			this.sgNotePrint.Label = this.arg.Dictionary.Text("DevA_sId_210331_110253", sPathServiceRecord);
			this.sgNotePrint.Visible = false;


			// Draws the sections added so far; the comment controls stay hidden until a successful
			// result arrives.
			this.rtBoxInfo.RefreshText();
			lblComment.Text = this.arg.Dictionary.Text("DevA_sId_210326_125917");
			lblComment.Visible = false;
			rtBoxComment.Clear();
			rtBoxComment.Visible = false;
			
			// Except on Point2x devices, forward and back are blocked until the result has been
			// shown, so the user cannot leave during the test; the success branches of
			// CallbackMessage and getProoftestInfo release them.
			if(!P3Functions.IsPoint2x(this.arg.Context.DeviceTypeId))
			{
				navigator.BlockStepForward = true;
				navigator.BlockStepBack = true;
			}
			
			// The action parameter is "SIL" for a SIL test and empty otherwise.
			string silParam = "";
			if(silTest)
				silParam = "SIL";

			string address = "";
			// address is only a ref placeholder required by onAction; its value is not used
			// afterwards.
			base.onAction("metrologyTest", silParam, ref address);
           
			return true;
        }
        
        /// <summary>
        /// Runs when the user leaves the page forward; it adds the comment and prints, and returns
        /// true even if printing fails.
        /// </summary>
        public override bool ValidatePage()
        {
			
			// An empty comment leaves the existing attribute alone: the empty value copied from
			// AssistData on standard devices, or no attribute at all on Point2x devices.
			if(rtBoxComment.Text != "")
			{
				XmlElement xeDeviceTest = (XmlElement)xmlPrintDoc.SelectSingleNode("DeviceTest");
				xeDeviceTest.SetAttribute("comment", rtBoxComment.Text);
			}
			// Print shows its own message boxes on failure, so errors never stop the page from
			// being validated.
			Print();
            return true;
        }

  
        /// <summary>
        /// Callback Routine
        /// </summary>
      
		// callback
		public override string CallbackMessage(string messageType, object messageData)
		{
		
			// Only CommServiceResult messages are handled; every other message type falls through
			// to the "1" reply.
			if (messageData is CommServiceResult)
			{
				CommServiceResult commServiceResult = messageData as CommServiceResult;
				// Both test job types are handled the same way; the device type decides which
				// summary is produced.
				if (commServiceResult.JobType == CommJob.JobTypes.metrologyTestProTrac.ToString()  || commServiceResult.JobType == CommJob.JobTypes.metrologyTestP3.ToString() )
				{
					// Font size shared by every result section below.
					int nLine = 10;
					RtSection rtSect;
					string sSpace = "\t";
					string sLf = "\n";
					XmlDocument xmlResult = new XmlDocument();
					// SpecificData must be an XML string with a DeviceTest root that has a numeric
					// result attribute; a missing attribute makes Int32.Parse throw.
					xmlResult.LoadXml(commServiceResult.SpecificData as string);
					// Only Success == 1 produces a summary and a print document; any other value
					// shows a message box, leaves navigation as it is and leaves xmlPrintDoc
					// unchanged.
					if(commServiceResult.Success == 1)
					{
						string sStateOk = arg.Dictionary.Text("DevA_sId_180927_072529");
						string sStateFailed = arg.Dictionary.Text("DevA_sId_180927_072631");
						string sState = sStateOk;
						this.rtBoxInfo.Clear();

						if(silTest)
							rtSect = this.rtBoxInfo.Add(sSpace + this.arg.Dictionary.Text("DevA_sId_190311_160424") + sLf, "600");
						else
							rtSect = this.rtBoxInfo.Add(sSpace + this.arg.Dictionary.Text("DevA_sId_181127_140734") + sLf, "600");
						
						// Both headings share this font size; the heading text is chosen by
						// silTest.
						rtSect.FontSize = nLine;


						string sTestResult = "";
						XmlElement xeDeviceTest = (XmlElement) xmlResult.SelectSingleNode("DeviceTest");
						int nResult = Int32.Parse(xeDeviceTest.GetAttribute("result"));
			
						// Point2x devices get the proof-test summary, which also builds
						// xmlPrintDoc and releases navigation; the lines below cover other
						// devices.
						if(P3Functions.IsPoint2x(this.arg.Context.DeviceTypeId))
						{
							getProoftestInfo(nResult, xeDeviceTest);
						}
						else
						{
						

							// A DeviceTest result of 1 means passed; any other number gives the
							// failed text.
							if (nResult == 1)
								sTestResult = this.arg.Dictionary.Text("DevB_sId_510");
							else
								sTestResult = this.arg.Dictionary.Text("DevA_sId_180926_111456");

							rtSect = this.rtBoxInfo.Add(sLf + sSpace + sTestResult + sLf, "900");
							rtSect.FontSize = nLine;

							rtSect = this.rtBoxInfo.Add(sLf + sLf + sSpace + this.arg.Dictionary.Text("DevA_sId_180927_065655"), "600");
							rtSect.FontSize = nLine;

							xeDeviceTest = (XmlElement)xmlResult.SelectSingleNode("DeviceTest/FunctionTests");

							// Each child of FunctionTests is one sub-test: result 0 is not listed,
							// 1 is listed as OK and any other value as failed (for example 2 gives
							// the failed text followed by the child's label).
							foreach (XmlElement xe in xeDeviceTest.ChildNodes)
							{
								nResult = Int32.Parse(xe.GetAttribute("result"));
								if (nResult != 0)
								{
									sState = (nResult == 1) ? sStateOk : sStateFailed;
									rtSect = this.rtBoxInfo.Add(sLf + sLf + sSpace + sState + " " + xe.GetAttribute("label"), "900");
									rtSect.FontSize = nLine;
								}
							}

							// The note is shown and navigation released only after the full
							// summary is written.
							this.rtBoxInfo.RefreshText();
							this.sgNotePrint.Visible = true;
							this.navigator.BlockStepForward = false;
							this.navigator.BlockStepBack = false;
							base.onDataChanged();

							// Copies orderCode and comment from AssistData onto the device's
							// DeviceTest element, so the record carries them even before the user
							// types a comment.
							string sComment = "";
							string sOrderCode = "";
							XmlDocument xmlTestInfo = new XmlDocument();
							xmlTestInfo.LoadXml(navigator.AssistData);
							if (xmlTestInfo != null)
							{
								XmlElement xeInfo = (XmlElement)xmlTestInfo.SelectSingleNode("DeviceTestInfo");
								sOrderCode = xeInfo.GetAttribute("orderCode");
								sComment = xeInfo.GetAttribute("comment");

							}

							XmlElement xe2 = (XmlElement)xmlResult.SelectSingleNode("DeviceTest");
							xe2.SetAttribute("orderCode", sOrderCode);
							xe2.SetAttribute("comment", sComment);
							// xmlPrintDoc is a new document parsed from the result's XML text, so
							// later changes to it leave xmlResult untouched.
							xmlPrintDoc = new XmlDocument();
							xmlPrintDoc.LoadXml(xmlResult.InnerXml);
						}
						
						// Reached for both device kinds; addTestDetails reads
						// FunctionTests/stateSignal from xmlPrintDoc, so the element must be there
						// in either form.
						lblComment.Visible = true;
						rtBoxComment.Visible = true;
						addTestDetails();
					}
					else
					{
						this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("DevA_sId_180926_102907"));
					}
				
				}
				// Checked independently of the test branch, so a dynamicValues result is handled
				// whatever job ran before it.
				if (commServiceResult.JobType == CommJob.JobTypes.dynamicValues.ToString())
				{
					//take the device status reading
					if(commServiceResult.Success == 1)
					{
						//get the CsrDynValues from the CommServiceResult SpecificData
						CsrDynValues cDynVals = (commServiceResult.SpecificData as CsrDynValues);
						XmlElement xeDynvalues = cDynVals.GetDynValues();
						
						// Picks the single DynVal whose name attribute is
						// DeviceStatusAscii_DeviceStatusAscii; if it is missing, devStateAscii
						// keeps its previous value.
						XmlElement xeDevState = (XmlElement)xeDynvalues.SelectSingleNode("DynVal[@name=\"DeviceStatusAscii_DeviceStatusAscii\"]");
						if(xeDevState != null)
						{
							// Uses the formatted text in valueStrFm rather than a raw value.
							string newDevStateAscii = xeDevState.GetAttribute("valueStrFm");
							
							if(devStateAscii != newDevStateAscii)
							{
								devStateAscii = newDevStateAscii;
								
							}
						}
					}
				}
			}

            // The reply is "1" for every message, whether or not it was handled.
            return "1";
        }

		/// <summary>
		/// Writes the Point2x proof-test summary and builds xmlPrintDoc from it; it clears
		/// rtBoxInfo first, so it replaces anything the caller wrote.
		/// </summary>
		private void getProoftestInfo(int deviceTestResult, XmlElement xeChild)
		{
			RtSection rtSect;
			string sSpace = "\t";
			string sLf = "\n";
			int nLine = 10;

			string sStateOk = arg.Dictionary.Text("DevA_sId_180927_072529");
			string sStateFailed = arg.Dictionary.Text("DevA_sId_180927_072631");
			string sState = sStateOk;
			this.rtBoxInfo.Clear();
			
			rtSect = this.rtBoxInfo.Add(sSpace + this.arg.Dictionary.Text("DevA_sId_200709_084428") + sLf, "600");
			rtSect.FontSize = nLine;
			
			// Passing needs all four checks: simulated state, output 1, output 2 and the device's
			// own result of 1. Each simulation variable counts as OK only when its integer value
			// is 1.
			bool isOutput1ok = true;
			bool isOutput2ok = true;
			bool isStateok = true;
			isStateok = (arg.Variables.GetVariable("SimulationProoftestState").ValueInt == 1) ? true : false;
			isOutput1ok = (arg.Variables.GetVariable("SimulationProoftestOutput1").ValueInt == 1) ? true : false;
			P3PointFunctions p3Point = new P3PointFunctions();
			// Output 2 is judged only when the device shows switching output 2; otherwise
			// isOutput2ok stays true and neither the result nor the list depends on it.
			if(p3Point.SwitchingOutput2AllVisible(arg))
				isOutput2ok = (arg.Variables.GetVariable("SimulationProoftestOutput2").ValueInt == 1) ? true : false;

			string sTestResult = "";
			if (isOutput1ok && isOutput2ok && isStateok && deviceTestResult == 1)
				sTestResult = this.arg.Dictionary.Text("DevB_sId_510");
			else
				sTestResult = this.arg.Dictionary.Text("DevA_sId_180926_111456");

			rtSect = this.rtBoxInfo.Add(sLf + sSpace + sTestResult + sLf, "900");
			rtSect.FontSize = nLine;

			rtSect = this.rtBoxInfo.Add(sLf + sLf + sSpace + this.arg.Dictionary.Text("DevA_sId_180927_065655"), "600");
			rtSect.FontSize = nLine;

			// Lists the four checks in order: output 1, output 2 if shown, device test, simulated
			// state.
			sState = (isOutput1ok) ? sStateOk : sStateFailed;
			rtSect = this.rtBoxInfo.Add(sLf + sLf + sSpace + sState + " " + this.arg.Dictionary.Text("DevA_sId_181108_151454"), "900");
			rtSect.FontSize = nLine;
			if(p3Point.SwitchingOutput2AllVisible(arg))
			{
				sState = (isOutput2ok) ? sStateOk : sStateFailed;
				rtSect = this.rtBoxInfo.Add(sLf + sLf + sSpace + sState + " " + this.arg.Dictionary.Text("DevA_sId_181108_151418"), "900");
				rtSect.FontSize = nLine;
			}

			sState = (deviceTestResult == 1) ? sStateOk : sStateFailed;
			rtSect = this.rtBoxInfo.Add(sLf + sLf + sSpace + sState + " " + this.arg.Dictionary.Text("DevA_sId_180926_072131"), "900");
			rtSect.FontSize = nLine;
			
			sState = (isStateok) ? sStateOk : sStateFailed;
			rtSect = this.rtBoxInfo.Add(sLf + sLf + sSpace + sState + " " + this.arg.Dictionary.Text("DevA_sId_200703_135825"), "900");
			rtSect.FontSize = nLine;
			
			// Navigation is released here for Point2x devices, which initPage never blocked.
			this.rtBoxInfo.RefreshText();
			this.navigator.BlockStepForward = false;
			this.navigator.BlockStepBack = false;
			base.onDataChanged();

			// When no dynamicValues result has delivered a device state yet, an empty string goes
			// into the record.
			xmlPrintDoc = setProofTestXml(isOutput1ok, isOutput2ok, isStateok, ((deviceTestResult == 1) ? true : false), devStateAscii??"", xeChild);
		}
		
		/// <summary>
		/// Adds the device's status details to xmlPrintDoc: one Failure element per failure text,
		/// DetailedState entries for matching metrology items, and an addFailure list of the status
		/// numbers that no item claimed.
		/// </summary>
		private void addTestDetails()
		{
			DtmMethodsBase dtmMethodsBase = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

			// Requires xmlPrintDoc to have a DeviceTest/FunctionTests/stateSignal element whose
			// deviceState and namurState attributes hold integers; detailedState is a
			// semicolon-separated list.
			XmlElement xmlStateSignal = (XmlElement) xmlPrintDoc.SelectSingleNode("DeviceTest/FunctionTests/stateSignal");
			int deviceState = Int32.Parse(xmlStateSignal.GetAttribute("deviceState"));
			int namurState = Int32.Parse(xmlStateSignal.GetAttribute("namurState"));
			string[] detailedState = xmlStateSignal.GetAttribute("detailedState").Split(';');

			
			string[] allFailureTextIds;
			string curFailureValue = "";
			string curFailureStateNo = "";
			
			XmlElement xeNew;

			MetrologieList metrologieList = new MetrologieList();
			MetrologieList.MetroItem[] metroItemsAllowedComb;

			// On P3 and other platforms the item list and the failure texts come from different
			// loaders and ID tables; the table order sets the order of the Failure elements.
			if(this.arg.Context.Plattform == "P3")
			{

				metroItemsAllowedComb = metrologieList.LoadListP3(this.arg.Context, true);
				allFailureTextIds = new string[] {
													 "ZZ_Generator_sId_20190305_132804_2",
													 "ZZ_Generator_sId_20190305_132804_4",
													 "ZZ_Generator_sId_20190305_132804_0",
													 "ZZ_Generator_sId_20190305_132804_12",
													 "3502",
													 "ZZ_Generator_sId_20190305_132804_21",
													 "ZZ_Generator_sId_20190305_132804_24",
													 "ZZ_Generator_sId_20190305_132804_3",
													 "ZZ_Generator_sId_20190305_132804_30",
													 "ZZ_Generator_sId_20190312_120405_0",
													 "ZZ_Generator_sId_20190305_132804_53",
													 "ZZ_Generator_sId_20190305_132804_55",
													 "DevC_sId_160824_090733",
                                                     "ZZ_Generator_sId_20190305_132804_64",
													 "ZZ_Generator_sId_20190305_132804_82",
													 "devB_sId_241",
													 "DevC_sId_160113_101752",
													 "ZZ_Generator_sId_20190305_132804_7"
												 };
			}
			else
			{
				metroItemsAllowedComb = metrologieList.LoadListPT(this.arg.Context);
				allFailureTextIds = new string[] {
													 "ZZ_Generator_sId_20190305_132804_0",
													 "ZZ_Generator_sId_20190305_132804_4",
													 "ZZ_Generator_sId_20190305_132804_3",
													 "ZZ_Generator_sId_20190312_113715_0",
													 "3502",
													 "3580",
													 "ZZ_Generator_sId_20190312_113715_16"
												 };
			}


			foreach(string failureId in allFailureTextIds)
			{
				// Every failure text gets a Failure element, even when no metrology item matches
				// it.
				XmlElement xeBaseFailure = xmlPrintDoc.CreateElement("Failure");
				xeBaseFailure.SetAttribute("TextId", failureId);
				
				xmlPrintDoc.SelectSingleNode("DeviceTest").AppendChild(xeBaseFailure);
				
				
				foreach(MetrologieList.MetroItem metroItem in metroItemsAllowedComb)
				{
					// Only valid items whose InfoText equals the current failure text, and whose
					// DetailedState the device functions accept, are written.
					if(failureId == metroItem.InfoText && metroItem.IsValid == true)
					{
						if(dtmMethodsBase.IsValidMetrologieStateNo(this.arg, metroItem.DetailedState))
						{
							
							// Value starts at "1". It changes only when namurState is 4 or 2: it
							// becomes "2" on P3, and "0" if a reported state number matches the
							// item.
							curFailureValue = "1";
							curFailureStateNo = "";
							List<string> allDescriptions = new List<string>();


							if(namurState == 4 || namurState == 2)
							{
								if (this.arg.Context.Plattform == "P3")
									curFailureValue = "2";
								
								string namurStateDescription = dtmMethodsBase.GetStatusId(this.arg, deviceState, namurState);
								
								// The item's DetailedState is either a range such as "100-120" or
								// a single number such as "16011".
								string[] rangeValues = metroItem.DetailedState.Split('-');
								
								for(int i = 0; i < detailedState.Length; ++i)
								{
									
									// Entries already set to null by an earlier item, and empty
									// entries, are skipped.
									if(detailedState[i] != null && detailedState[i] != "")
									{
										int currentCompareValue = Int32.Parse(detailedState[i]);
										
										if(rangeValues.Length > 1)
										{
											// Range match: with "100-120" and the device reporting
											// "16011;105", 16011 is outside and 105 is inside, so
											// Value becomes "0" and StateNo holds the NAMUR status
											// text.
											if(currentCompareValue >= Int32.Parse(rangeValues[0]) && currentCompareValue <= Int32.Parse(rangeValues[1]))
											{
												curFailureValue = "0";
												curFailureStateNo = namurStateDescription;
												
												// Clearing the entry stops a later item from
												// matching the same number and keeps it out of
												// addFailure.
												detailedState[i] = null;
											}
										}
										else
										{
											// A single number must match exactly; StateNo then
											// adds the number in brackets, for example "<status
											// text> (16011)".
											if(currentCompareValue == Int32.Parse(rangeValues[0]))
											{
												DeviceErrorCodes deviceErrorCodes = VariableHandling.LoadDeviceErrorCodes(arg.Context);
												DeviceErrorCode errCdItem = deviceErrorCodes.Items.GetItemByErrorCode(DtmMethodsBase.IntParse(detailedState[i]));

												curFailureValue = "0";
												curFailureStateNo = String.Format("{0} ({1})", namurStateDescription, detailedState[i]);
												
												detailedState[i] = null;
											}
										}
									}
									
								}
								
							}

							// The state numbers ("16011", "100-120") are no XML names: the element
							// carries its state in the DetailedState attribute.
							xeNew = xmlPrintDoc.CreateElement("DetailedState");
							xeNew.SetAttribute("DetailedState", metroItem.DetailedState.ToString());
							xeNew.SetAttribute("InfoText", metroItem.InfoText);
							xeNew.SetAttribute("TextId", metroItem.TextId); 
							xeNew.SetAttribute("Value", curFailureValue);	
							xeNew.SetAttribute("StateNo", curFailureStateNo);
							xeNew.SetAttribute("StateDescription", string.Join("\n", allDescriptions.ToArray()));	
							
							xmlPrintDoc.SelectSingleNode("DeviceTest/Failure").AppendChild(xeNew);
						}
					}
				}
			}

			XmlElement xeDevTest = (XmlElement)xmlPrintDoc.SelectSingleNode("DeviceTest");
			xeDevTest.SetAttribute("addFailure", "0");

			string failureDesc = "0";
			// Joins the state numbers that no item claimed: with "16011;105" and 105 matched,
			// addFailure is "16011"; if every entry was matched it stays "0". An empty
			// detailedState gives one empty entry, which is not null, so addFailure becomes an
			// empty string.
			for(int i = 0; i < detailedState.Length; ++i)
			{
				if(detailedState[i] != null)
				{
					if(failureDesc == "0")
						failureDesc = detailedState[i];
					else
						failureDesc = failureDesc + ";" + detailedState[i];
				}
			}

			xeDevTest.SetAttribute("addFailure", failureDesc);
		}
		
		

        /// <summary>
        /// Creates the PDF from xmlPrintDoc in the service record folder and hands it to the
        /// viewer.
        /// </summary>
        private void Print()
        {
			DtmMethodsBase dtmMethodsBase = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			
			// Without access to the service record folder it shows a message and returns before
			// any document work.
			if (!arg.Context.SpecificFunctionContext.CheckServiceRecordPathAccess())
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("DevD_sId_160223_095805"));
				return;
			}

			// The file name uses the plain Serialnumber variable, even when setProofTestXml wrote
			// the ASCII serial number into the record.
			string serialnumber = arg.Variables.GetVariable("Serialnumber").ValueStr;

			string docTitle = "Devicetest";
			Documentation.DocumentType docType = Documentation.DocumentType.DeviceTest;
			// The title and type are decided by silTest first and Point2x second; the generator
			// below checks Point2x first, so a SIL test on a Point2x device uses the WHG generator
			// with the SilProofTest type.
			if (silTest)
			{
				docTitle = "SIL-Prooftest";
				docType = Documentation.DocumentType.SilProofTest;
			}
			else if(P3Functions.IsPoint2x(this.arg.Context.DeviceTypeId))
			{
				docTitle = "WHG-Prooftest";
				docType = Documentation.DocumentType.WhgProofTest;
			}

			string nowString = string.Format("{0:yyyy-MM-dd_HH-mm-ss}", DateTime.Now);
			// File names follow "<serial>_<title>_yyyy-MM-dd_HH-mm-ss.pdf" in local time, so
			// prints made in different seconds do not overwrite each other.
			string fileName = string.Format("{0}_{1}_{2}.pdf", serialnumber, docTitle, nowString);

			string path = Path.Combine(arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath, fileName);
			Documentation documentation = new Documentation();

			// Loads the device's transactions, event labels, enums, pages and tree nodes that the
			// documentation environment needs.
			Transactions transList = VariableHandling.LoadTransactionData(arg.Context.DeviceTypeId, arg.Context);
			EventListLabels eventlistLabels = VariableHandling.LoadEventListLabels(arg.Context);
			SelectionLists enumLabels = VariableHandling.LoadEventListEnums(arg.Context);
			Pages pages = VariableHandling.LoadNavigationPages(arg.Context.DeviceTypeId, arg.Context);
			Treenodes tree_nodes = VariableHandling.LoadNavigationNodesTree(arg.Context.DeviceTypeId, arg.Context);

			// The static picture path is set before the environment is set up, so picture
			// generation uses this device's folder.
			SensorDocumentation.DtmPicturePath = arg.Context.DtmPicturePath;

			documentation.SetEnvironmentDeviceDocumentation(arg.Variables, arg.ParameterList, transList, arg.Context,
				this.arg.Dictionary, pages, tree_nodes, eventlistLabels, enumLabels,
				false, SensorDocumentation.PictureGenerator);

			if(P3Functions.IsPoint2x(this.arg.Context.DeviceTypeId))
			{
				documentation.GenerateWhgProofTestDocumentation(xmlPrintDoc, docType);
			}
			else if(silTest)
			{ 
				documentation.GenerateSilProofTestDocumentation(xmlPrintDoc);
			}
			else
			{
				// Standard device tests go to the metrology generator; here silTest is always
				// false.
				documentation.GenerateMetrologieDocumentation(xmlPrintDoc, silTest, docType);
			}
			
			// The stream is disposed when the viewer call returns; a false result only shows a
			// fixed English info box.
			using (Stream outputStream = documentation.WriteDocumenationToStream())
			{
				string importPath = arg.Context.ToolsDataViewerImportPath;
				bool result = RunViewAndPrint.StartViewerAndSaveDocument(outputStream, arg.Context.ViewerPath, path, importPath);
				if(!result)
				{
					arg.Context.SpecificFunctionContext.FdtInfoBox("Printing DTM failed");
				}
			}
        }

		/// <summary>
		/// Redraws the result box when the edit panel changes size, so its sections fit the new
		/// size.
		/// </summary>
		private void panelEdit_Resize(object sender, EventArgs e)
		{
			this.rtBoxInfo.Refresh();
		}

		/// <summary>
		/// Builds a new DeviceTest record for a Point2x proof test from the simulation results,
		/// device variables and the device's own result element. addTestDetails later reads its
		/// stateSignal element.
		/// </summary>
		private XmlDocument setProofTestXml(bool simuOutput1Result, bool simuOutput2Result, bool simuStateResult, bool deviceTestResult, string simuStateNumber, XmlElement xeChildDeviceTest)
		{
			// Each result text is the OK or failed word, two tabs, and a second dictionary text.
			string okString    = this.arg.Dictionary.Text("DevA_sId_180927_072529") + "\t\t" + this.arg.Dictionary.Text("1");
			string failedString = this.arg.Dictionary.Text("DevA_sId_180927_072631") + "\t\t" + this.arg.Dictionary.Text("2");
			string testCompleteOkString = this.arg.Dictionary.Text("DevA_sId_180927_072529")+ "\t\t" + this.arg.Dictionary.Text("DevB_sId_510");
			string testCompleteFailedString = this.arg.Dictionary.Text("DevA_sId_180927_072631")+ "\t\t" + this.arg.Dictionary.Text("DevA_sId_180926_111456");

			DtmMethodsBase dtmMethod = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

			XmlDocument xmlDevice = new XmlDocument();
			xmlDevice.LoadXml("<DeviceTest/>");
			XmlElement xeDevTest = (XmlElement)xmlDevice.SelectSingleNode("DeviceTest");

			// Overall result "1" needs all four checks to pass, and "0" otherwise.
			xeDevTest.SetAttribute("result", (simuOutput1Result && simuOutput2Result && simuStateResult && deviceTestResult) ? "1" : "0");
	        xeDevTest.SetAttribute("deviceName", arg.Variables.GetVariable("DeviceName").ValueStr);
			xeDevTest.SetAttribute("deviceTag", arg.Variables.GetVariable("DeviceTag").ValueStr);
			// The test date uses the general "G" format of the current culture.
			xeDevTest.SetAttribute("testdate", DateTime.Now.ToString("G"));
			
			string serialnumber = arg.Variables.GetVariable("Serialnumber").ValueStr;
			// Uses the ASCII serial number when the device functions report it as available.
			if (dtmMethod.SerialnumberAsciiAvailable())
				serialnumber = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;

			xeDevTest.SetAttribute("serialnumber", serialnumber);


			// FMCW, Puls2x and Point2x devices read firmware from a different variable than other
			// devices.
			if (P3Functions.IsFmcw(arg.Context.DeviceTypeId) || P3Functions.IsPuls2x(arg.Context.DeviceTypeId) || P3Functions.IsPoint2x(arg.Context.DeviceTypeId))
				xeDevTest.SetAttribute("firmwareVersionAscii", arg.Variables.GetVariable("DeviceSoftwareVersionAscii_VersionInfoAscii").ValueStr);
			else
				xeDevTest.SetAttribute("firmwareVersionAscii", arg.Variables.GetVariable("FirmwareVersionAscii").ValueStr);


			XmlElement xeFT = xmlDevice.CreateElement("FunctionTests");
			xmlDevice.SelectSingleNode("DeviceTest").AppendChild(xeFT);

			
			// Each check becomes a FunctionTests child with a label and one result child.
			// Appending a node that is already in place only moves it, so each check appears once.
			XmlElement xeNew = xmlDevice.CreateElement("simuComplete" );
			xeNew.SetAttribute("label", arg.Dictionary.Text("DevA_sId_181005_071156"));
			xmlDevice.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeNew);

			XmlElement xeNew2 = xmlDevice.CreateElement("simuCompleteResult" );
			xeNew2.SetAttribute("label", arg.Dictionary.Text("DevA_sId_200709_084428"));
			// The simulation summary leaves out the device's own result, so it can say OK while
			// the overall result is "0".
			xeNew2.SetAttribute("resultText", (simuOutput1Result && simuOutput2Result && simuStateResult) ? testCompleteOkString : testCompleteFailedString);
			xeNew.AppendChild(xeNew2);
			

			xeDevTest.SelectSingleNode("FunctionTests").AppendChild(xeNew);

			xeNew = xmlDevice.CreateElement("simuOutput1" );
			xeNew.SetAttribute("label", arg.Dictionary.Text("DevA_sId_181108_151454"));
			xmlDevice.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeNew);

			xeNew2 = xmlDevice.CreateElement("simuOutput1Result" );
			xeNew2.SetAttribute("label", arg.Dictionary.Text("DevD_sId_200721_130038"));
			xeNew2.SetAttribute("resultText", (simuOutput1Result) ? okString : failedString);
			xeNew.AppendChild(xeNew2);

			xmlDevice.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeNew);

			// Output 2 is added only when the device functions are P3PointFunctions and show
			// switching output 2; for any other type the null result means it is skipped.
			if(((dtmMethod as P3PointFunctions)?.SwitchingOutput2AllVisible(arg)) == true)
			{
				xeNew = xmlDevice.CreateElement("simuOutput2");
				xeNew.SetAttribute("label", arg.Dictionary.Text("DevA_sId_181108_151418"));
				xmlDevice.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeNew);

				xeNew2 = xmlDevice.CreateElement("simuOutput2Result");
				xeNew2.SetAttribute("label", arg.Dictionary.Text("DevD_sId_200721_130038"));
				xeNew2.SetAttribute("resultText", (simuOutput2Result) ? okString : failedString);
				xeNew.AppendChild(xeNew2);

				xmlDevice.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeNew);
			}

			xeNew = xmlDevice.CreateElement("simuState" );
			xeNew.SetAttribute("label", arg.Dictionary.Text("DevA_sId_200703_135825"));
			xmlDevice.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeNew);

			xeNew2 = xmlDevice.CreateElement("simuStateResult" );
			xeNew2.SetAttribute("label", arg.Dictionary.Text("DevD_sId_200721_125534"));
			xeNew2.SetAttribute("resultText", simuStateResult ? okString : failedString);
			
			// When the simulated state failed, the result child is replaced by simuStateResult2
			// carrying the device state text, so only that child is appended.
			if (!simuStateResult)
			{
				xeNew2 = xmlDevice.CreateElement("simuStateResult2");
				xeNew2.SetAttribute("label", arg.Dictionary.Text("DevD_sId_200721_130003"));
				xeNew2.SetAttribute("resultText", simuStateNumber);
			}
			xeNew.AppendChild(xeNew2);
			xmlDevice.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeNew);

			// Copies the min/max labels and values from the device's electronicTemp element; the
			// result attribute is always "1".
			XmlElement xeChild = (XmlElement)xeChildDeviceTest.SelectSingleNode("FunctionTests/electronicTemp");
			xeNew = xmlDevice.CreateElement("electronicTemp" );
			xeNew.SetAttribute("label", arg.Dictionary.Text("DevA_sId_180927_071301"));
			xmlDevice.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeNew);
		
			xeNew2 = xmlDevice.CreateElement("electronicTempResult");
			xeNew2.SetAttribute("result", "1");
			xeNew2.SetAttribute("maxValueLabel", xeChild.GetAttribute("maxValueLabel"));
			xeNew2.SetAttribute("minValueLabel", xeChild.GetAttribute("minValueLabel"));
			xeNew2.SetAttribute("maxValue", xeChild.GetAttribute("maxValue"));
			xeNew2.SetAttribute("minValue", xeChild.GetAttribute("minValue"));
			xmlDevice.SelectSingleNode("DeviceTest/FunctionTests/electronicTemp").AppendChild(xeNew2);
			
			// Front-end temperature is added for every device type except "1000024"; other types
			// need a FunctionTests/frontEndTemp element in the device result.
			if (arg.Context.DeviceTypeId != "1000024")
			{
				xeChild = (XmlElement)xeChildDeviceTest.SelectSingleNode("FunctionTests/frontEndTemp");
				xeNew = xmlDevice.CreateElement("frontEndTemp");
				xeNew.SetAttribute("label", arg.Dictionary.Text("DevA_sId_201221_085345"));
				xmlDevice.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeNew);

				xeNew2 = xmlDevice.CreateElement("frontEndTempResult");
				xeNew2.SetAttribute("result", "1");
				xeNew2.SetAttribute("maxValueLabel", xeChild.GetAttribute("maxValueLabel"));
				xeNew2.SetAttribute("minValueLabel", xeChild.GetAttribute("minValueLabel"));
				xeNew2.SetAttribute("maxValue", xeChild.GetAttribute("maxValue"));
				xeNew2.SetAttribute("minValue", xeChild.GetAttribute("minValue"));
				xmlDevice.SelectSingleNode("DeviceTest/FunctionTests/frontEndTemp").AppendChild(xeNew2);
			}

			// The stateSignal attributes are copied unchanged and its result is fixed at "2";
			// addTestDetails later parses deviceState, namurState and detailedState from this
			// element.
			xeChild = (XmlElement)xeChildDeviceTest.SelectSingleNode("FunctionTests/stateSignal");
			xeNew = xmlDevice.CreateElement("stateSignal" );

			xeNew.SetAttribute("result", "2");
			xeNew.SetAttribute("deviceState", xeChild.GetAttribute("deviceState"));
			xeNew.SetAttribute("namurState", xeChild.GetAttribute("namurState"));
			xeNew.SetAttribute("detailedState", xeChild.GetAttribute("detailedState"));
			xmlDevice.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeNew);
			
			
			return xmlDevice;
		}

		/// <summary>
		/// Keeps the comment to at most 7 lines; the 250-character limit comes from MaxLength.
		/// </summary>
		private void rtBoxComment_TextChanged(object sender, EventArgs e)
		{
			// An eighth line restores the last accepted text and shows a message. Setting Text
			// raises this event again, but the restored text passes the check and just stores
			// itself again.
			if(rtBoxComment.Lines.Length > 7)
			{
				rtBoxComment.Text = oldComment;
				this.arg.Context.SpecificFunctionContext.FdtInfoBox(this.arg.Dictionary.Text("DevA_sId_210325_083753"));
			}
			else
				oldComment = rtBoxComment.Text;
		}

        #endregion


        #region Private Enums

        /// <summary>
        /// Private enum of page states with fixed values 0 to 4.
        /// </summary>
        private enum States
        {
            /// <summary>Uninitialized</summary>
            uninitialized = 0,
            /// <summary>connecting</summary>
            connecting = 1,
            /// <summary>Download</summary>
            download = 2,
            /// <summary>Ready</summary>
            ready = 3,
            /// <summary>Error</summary>
            error = 4,
        }
        #endregion

       
    }


}
