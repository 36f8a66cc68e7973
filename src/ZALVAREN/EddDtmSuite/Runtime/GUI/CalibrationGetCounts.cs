/*
 * Runs the count measurement step of a calibration assistant and passes its result to the
 * calibration navigator. In static mode (calibrationMode 1), each button click sends a data
 * collect request, and each answer adds one row to the list; ValidatePage averages those rows. In
 * dynamic mode, initPage starts the live values, and the button toggles a running measurement
 * whose elapsed time a one-second timer shows. The answer to a dynamic measurement carries counts,
 * speed and period directly. Device answers arrive through CallbackMessage, which also updates the
 * live count rate box and lifts the forward block set in initPage.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class CalibrationGetCounts : AssistentPageBase
	{
		/// <summary>
		/// PictureBox
		/// </summary>
		private System.Windows.Forms.PictureBox pictureArea;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// True between starting and stopping a dynamic measurement; the button toggles it and the
		/// timer reads it.
		/// </summary>
		private bool measurementOn;
		private System.Windows.Forms.ListView listCont;
		/// <summary>
		/// Number of static measurements since initPage; it numbers the list rows and divides their
		/// sum in ValidatePage.
		/// </summary>
		private int MeasNo;
		/// <summary>
		/// Reference time for the elapsed time shown by timerMeas_Elapsed.
		/// </summary>
		private System.DateTime measuringStartTime;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Panel panelCommPage;
		private System.Windows.Forms.Label labelCommPage;
		private ProgressIndictor.ProgressIndicator progressIndicatorCommPage;

		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxCounts;
		private ProgressIndictor.ProgressIndicator progressIndicator1;
		private System.Windows.Forms.Label labelRun;
		/// <summary>
		/// Ticks every 1000 ms; SynchronizingObject set to this control raises Elapsed on the UI
		/// thread, so the handler may touch controls.
		/// </summary>
		private System.Timers.Timer timerMeas;

		public CalibrationGetCounts()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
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
			this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.listCont = new System.Windows.Forms.ListView();
			this.btnStart = new System.Windows.Forms.Button();
			this.panelCommPage = new System.Windows.Forms.Panel();
			this.labelCommPage = new System.Windows.Forms.Label();
			this.progressIndicatorCommPage = new ProgressIndictor.ProgressIndicator();
			this.sgTextBoxCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.progressIndicator1 = new ProgressIndictor.ProgressIndicator();
			this.labelRun = new System.Windows.Forms.Label();
			this.timerMeas = new System.Timers.Timer();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.panelCommPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timerMeas)).BeginInit();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.panelCommPage);
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.labelRun);
			this.panelEdit.Controls.Add(this.progressIndicator1);
			this.panelEdit.Controls.Add(this.sgTextBoxCounts);
			this.panelEdit.Controls.Add(this.btnStart);
			this.panelEdit.Controls.Add(this.listCont);
			this.panelEdit.Controls.Add(this.sgNote1);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 192);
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
			this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNote1.HelpLink = null;
			this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
			this.sgNote1.Label = null;
			this.sgNote1.Location = new System.Drawing.Point(0, 16);
			this.sgNote1.Name = "sgNote1";
			this.sgNote1.Size = new System.Drawing.Size(592, 56);
			this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.None;
			this.sgNote1.TabIndex = 4;
			this.sgNote1.ToolTip = null;
			this.sgNote1.ToolTipStatus = null;
			// 
			// listCont
			// 
			this.listCont.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.listCont.FullRowSelect = true;
			this.listCont.GridLines = true;
			this.listCont.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listCont.Location = new System.Drawing.Point(48, 80);
			this.listCont.Name = "listCont";
			this.listCont.Size = new System.Drawing.Size(280, 96);
			this.listCont.TabIndex = 7;
			this.listCont.View = System.Windows.Forms.View.Details;
			// 
			// btnStart
			// 
			this.btnStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnStart.Location = new System.Drawing.Point(368, 112);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(132, 24);
			this.btnStart.TabIndex = 21;
			this.btnStart.Text = "Get counts";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// panelCommPage
			// 
			this.panelCommPage.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.panelCommPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCommPage.Controls.Add(this.labelCommPage);
			this.panelCommPage.Controls.Add(this.progressIndicatorCommPage);
			this.panelCommPage.Location = new System.Drawing.Point(128, 58);
			this.panelCommPage.Name = "panelCommPage";
			this.panelCommPage.Size = new System.Drawing.Size(336, 84);
			this.panelCommPage.TabIndex = 12;
			this.panelCommPage.Visible = false;
			// 
			// labelCommPage
			// 
			this.labelCommPage.Location = new System.Drawing.Point(88, 32);
			this.labelCommPage.Name = "labelCommPage";
			this.labelCommPage.Size = new System.Drawing.Size(232, 32);
			this.labelCommPage.TabIndex = 2;
			this.labelCommPage.Text = "---";
			// 
			// progressIndicatorCommPage
			// 
			this.progressIndicatorCommPage.CircleColor = System.Drawing.Color.DarkGreen;
			this.progressIndicatorCommPage.Location = new System.Drawing.Point(17, 17);
			this.progressIndicatorCommPage.Name = "progressIndicatorCommPage";
			this.progressIndicatorCommPage.Size = new System.Drawing.Size(48, 48);
			this.progressIndicatorCommPage.TabIndex = 1;
			this.progressIndicatorCommPage.Text = "progressIndicator1";
            // 
            // sgTextBoxCounts
            // 
            this.sgTextBoxCounts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sgTextBoxCounts.CurrentUnit = "";
			this.sgTextBoxCounts.CurrentValue = null;
			this.sgTextBoxCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.None;
			this.sgTextBoxCounts.Enabled = false;
			this.sgTextBoxCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Input;
			this.sgTextBoxCounts.FormatInfo = 0;
			this.sgTextBoxCounts.HelpLink = null;
			this.sgTextBoxCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.HalfIndent;
			this.sgTextBoxCounts.Label = "Aktuelle Pulsrate";
			this.sgTextBoxCounts.Location = new System.Drawing.Point(8, 144);
			this.sgTextBoxCounts.Name = "sgTextBoxCounts";
			this.sgTextBoxCounts.Readonly = true;
			this.sgTextBoxCounts.Size = new System.Drawing.Size(376, 24);
			this.sgTextBoxCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.None;
			this.sgTextBoxCounts.TabIndex = 22;
			this.sgTextBoxCounts.ToolTip = null;
			this.sgTextBoxCounts.ToolTipStatus = null;
			this.sgTextBoxCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// progressIndicator1
			// 
			this.progressIndicator1.CircleColor = System.Drawing.Color.DarkGreen;
			this.progressIndicator1.Location = new System.Drawing.Point(520, 96);
			this.progressIndicator1.Name = "progressIndicator1";
			this.progressIndicator1.Size = new System.Drawing.Size(48, 48);
			this.progressIndicator1.TabIndex = 23;
			this.progressIndicator1.Text = "progressIndicator1";
			// 
			// labelRun
			// 
			this.labelRun.AutoSize = true;
			this.labelRun.Location = new System.Drawing.Point(16, 176);
			this.labelRun.Name = "labelRun";
			this.labelRun.Size = new System.Drawing.Size(75, 16);
			this.labelRun.TabIndex = 24;
			this.labelRun.Text = "Messung läuft";
			// 
			// timerMeas
			// 
			this.timerMeas.Interval = 1000;
			this.timerMeas.SynchronizingObject = this;
			this.timerMeas.Elapsed += new System.Timers.ElapsedEventHandler(this.timerMeas_Elapsed);
			// 
			// CalibrationGetCounts
			// 
			this.Name = "CalibrationGetCounts";
			this.Size = new System.Drawing.Size(592, 424);
			this.Resize += new System.EventHandler(this.CalibrationGetCounts_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.panelCommPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.timerMeas)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>The functions of a ProTrac (045's navigator), null for a P3 Trac.</summary>
		private ProTracFunctions proTrac
		{
			// Looked up anew on every access; each device-family branch in this class tests this
			// for null.
			get { return DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as ProTracFunctions; }
		}

		/// <summary>Calibration mode, 1 static: a P3 Trac keeps it in BeltScale_AdjustmentMode_Mode, a ProTrac in WeighCalibrationMode.</summary>
		private int calibrationMode
		{
			// Any value other than 1 takes the dynamic branch in the button and resize handlers,
			// but initPage starts live values only for 0.
			get { return arg.Variables.GetVariable(proTrac != null ? "WeighCalibrationMode" : "BeltScale_AdjustmentMode_Mode").ValueInt; }
		}

		/// <summary>The data collect request of the count measurement, built by the device family's functions.</summary>
		private string dataCollect(string pageName, string startMeas)
		{
			// The ProTrac request receives the page name twice and no start flag; the P3 Trac
			// request also gets startMeas and arg.
			return proTrac != null ? proTrac.DataCollect(pageName, pageName) : new P3TracFunctions().DataCollect(pageName, pageName, startMeas, arg);
		}

		public override bool ValidatePage()
		{
			// Only static mode computes a result here, and the page is always reported valid.
			if( calibrationMode == 1 )
			{
				double counts = 0.0;
				for(int k=0; k < listCont.Items.Count; k++)
				{
					// Column 1 holds the counts text added by CallbackMessage for each static
					// answer.
					counts += DtmMethodsBase.DoubleParse(listCont.Items[k].SubItems[1].Text);
				}
				// Example: rows 120, 130 and 140 with MeasNo 3 sum to 390, giving 130, which is
				// stored as "130". With one row or none there is no division; an empty list yields
				// "0".
				if( MeasNo > 1 )
					counts = counts / MeasNo;
				(navigator as ICalibrationNavigator).CalibrationCounts = counts.ToString("0");

				(navigator as ICalibrationNavigator).CalibrationSpeed = (proTrac != null ? proTrac.ProcessSpeedMax(arg) : new P3TracFunctions().ProcessSpeedMax(arg)).ToString();
			}

			return (true); 
		}

		/// <summary>
		/// II-InPage-Initialisierung
		/// </summary>
		protected override bool initPage()
		{
			ZalvarenSubDeviceId cZalvarenSubDeviceId = new ZalvarenSubDeviceId( arg.Context.DeviceTypeId );
			DtmMethodsBase fm = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			UnitList units = new UnitList(UnitList.Table.mass);

			labelHeader.Text = "Kalibrierung";
			labelRun.Text = arg.Dictionary.Text("jdoe_sId_839");

			// Static layout: the list is shown and the button is placed beside it at Top 104.
			if( calibrationMode == 1 )
			{
				sgNote1.Label = arg.Dictionary.Text("jdoe_sId_767");
				btnStart.Text = arg.Dictionary.Text("jdoe_sId_297");
				btnStart.Left = 368;
				btnStart.Top = 184 - 80;

				listCont.Visible = true;
				listCont.Columns.Add(arg.Dictionary.Text("jdoe_sId_761"), 100, HorizontalAlignment.Left);
				listCont.Columns.Add(arg.Dictionary.Text("jdoe_sId_647") + " [ct/s]", 176, HorizontalAlignment.Left);

				sgTextBoxCounts.Visible = false;
				MeasNo = 0;
			}
			else
			{
				// Dynamic layout: the indicator sits 100 px left of the button, centred on it: 80
				// + 24/2 - 48/2 = 68.
				btnStart.Text = arg.Dictionary.Text("jdoe_sId_720");
				btnStart.Left = 236;
				btnStart.Top = 80;

				labelRun.Top = btnStart.Top + 4;
				progressIndicator1.Left = btnStart.Left - 100;
				progressIndicator1.Top = btnStart.Top + btnStart.Height/2 - progressIndicator1.Height/2;

				sgNote1.Label = arg.Dictionary.Text("jdoe_sId_721");

				sgTextBoxCounts.Label = arg.Dictionary.Text("jdoe_sId_836");
				sgTextBoxCounts.CurrentUnit = units.Unit(240);

				sgTextBoxCounts.Visible = false;
				listCont.Visible = false;
			}

			labelRun.Visible = false;
			progressIndicator1.Visible = false;

			// Going forward stays blocked until a callback delivers counts.
			measurementOn = false;
			navigator.BlockStepForward = true;

			// Dynamische Kalibrierung
			if( calibrationMode == 0 )
			{
				// Start der dynamischen Messgrößen
				string msgKey = "CalibrationGetCountsDynamic";
				string device = "";

				// Sent with startMeas "0", whereas the button sends "1" to start a measurement.
				string resp = dataCollect(msgKey, "0");

				onAction("GetCountsDynamicP3", resp, ref device);
			}

			showInfo();
			return (true); 
		}


		/// <summary>
		/// II-InPage-Callback
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData)
		{
			// Messages carrying other data are acknowledged with "1" and nothing else.
			if(messageData is CommServiceResult)
			{
				CommServiceResult csr = (CommServiceResult)messageData;
				if( csr.JobType == CommJob.JobTypes.dynamicValues.ToString() )
				{
					CsrDynValues dynValues = (CsrDynValues)csr.SpecificData;
					XmlElement dynValuesElement = dynValues.GetDynValues();

					// Only the count rate updates the live text box (a ProTrac's CountRate, a P3 Trac's filtered count
					// rate), and other dynamic values are ignored.
					XmlElement dynEl = (XmlElement)dynValuesElement.SelectSingleNode( "DynVal[@name=\"" + (proTrac != null ? "CountRate" : "SigProc_CountrateFiltered_Value") + "\"]" );
					// A missing value leaves the text box as it was.
					if( dynEl != null ) 
					{
						double val = DtmMethodsBase.DoubleParse( dynEl.GetAttribute( "valueStr" ) ); 
						sgTextBoxCounts.CurrentValue = val.ToString("0");
					}

					return "1";
				}
				// Jobs other than dynamic values and the two data collect kinds are acknowledged
				// without action.
				if( csr.JobType != CommJob.JobTypes.dataCollect.ToString() && csr.JobType != CommJob.JobTypes.dataCollectP3.ToString() )
					return "1";

				{
					P3TracFunctions pf = new P3TracFunctions();
					// cast to string, check for data collect

					XmlDocument pageXmlDocument = new XmlDocument();
					// The job's data is read as XML whose DataCollect root names the page that
					// made the request.
					pageXmlDocument.LoadXml(csr.SpecificData.ToString());

					XmlElement pageData = pageXmlDocument.SelectSingleNode("DataCollect") as XmlElement;
					string detailPage = pageData.GetAttribute("PageName");
					// Only answers to this page's two requests are handled.
					if( detailPage == "CalibrationGetCountsDynamic" || detailPage == "CalibrationGetCountsStatic" )
					{
						// On a device error the user is told, the button is enabled again for a
						// retry and no counts are used.
						if( pageXmlDocument.DocumentElement.GetAttribute("MgcError") == "true" )
						{
							arg.Context.SpecificFunctionContext.FdtMessageBox( 
								arg.Dictionary.Text("jdoe_sId_120620_112238"), 
								arg.Dictionary.Text("jdoe_sId_283"), 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Information, 
								MessageBoxDefaultButton.Button1);
							btnStart.Enabled = true;
						}
						else
						{
							// An answer without counts only enables the button again.
							if( pageData.GetAttribute("CollectedCounts") != "" )
							{
								string counts = pageData.GetAttribute("CollectedCounts");

								if( detailPage == "CalibrationGetCountsStatic" )
								{
									// The counter is raised before the row is added, so rows are
									// numbered from 1.
									MeasNo ++;
									ListViewItem item = listCont.Items.Add(MeasNo.ToString());
									item.Tag = MeasNo;
									item.SubItems.Add(counts);

									// One static measurement is enough to allow going forward.
									navigator.BlockStepForward = false;
									this.onDataChanged();
									btnStart.Enabled = true;
								}

								// The button stays disabled here; timer ticks enable it while a
								// measurement runs.
								if( detailPage == "CalibrationGetCountsDynamic" )
								{
									// für dyna. Kali:
									(navigator as ICalibrationNavigator).CalibrationCounts = pageData.GetAttribute("CollectedCounts");
									(navigator as ICalibrationNavigator).CalibrationSpeed = pageData.GetAttribute("Speed");
									(navigator as ICalibrationNavigator).CalibrationTime = pageData.GetAttribute("Period");

									navigator.BlockStepForward = false;
									this.onDataChanged();
								}
							}
							else
							{
								btnStart.Enabled = true;
							}
						}
					}
				}
			}

			return "1";
		}


		/// <summary>
		/// Anzeigen des Arbeitsbildes
		/// </summary>
		private void showInfo()
		{
			// The picture is fixed and loaded from the Bitmaps folder under the DTM path.
			pictGen = (ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.GetPictureGenerator(""));
			pictGen.Initialize( this.arg.Context.DtmPath + @"\Bitmaps\", this.viewSettings, this.arg.Variables, 0, this.arg.Dictionary, this.arg.Context);
			pictGen.PictureName = @"Pages\PgPRO_ADJ_WeighScale.png";
			pictureArea.Image = pictGen.GetPicture("");
		}


		private void CalibrationGetCounts_Resize(object sender, System.EventArgs e)
		{
			// col2 and col5 are the second and fifth of 24 tab positions across the embedded
			// width, shifted by the field margin.
			int w = SpecialPage.EmbeddedControlWidth(this.Width);
			int col2 = sgBaseControl.GetTabPositions(w, 24)[1] + ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMarginLeft;
			int col5 = sgBaseControl.GetTabPositions(w, 24)[4] + ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMarginLeft;

			sgNote1.Left = ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMarginLeft;
			sgTextBoxCounts.Left = ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMarginLeft;

			listCont.Left = col2;
			labelRun.Left = col2;

			if( calibrationMode == 1 )
			{
				// Static mode keeps the button 40 px right of the list and vertically centred on
				// it.
				btnStart.Left = listCont.Left + listCont.Width + 40;
				btnStart.Top = listCont.Top + listCont.Height/2 - btnStart.Height/2;
			}
			else
				btnStart.Left = col5 + 5;

			// In both modes the indicator stays 100 px left of the button.
			progressIndicator1.Left = btnStart.Left - 100;

			sgNote1.Width = w;
			sgTextBoxCounts.Width = w;
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			string device = "";
			string msgKey = "";
			string measStart = "false";

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml("<DataCollect/>");				
			XmlElement xmlData = (XmlElement)xmlDoc.SelectSingleNode("DataCollect");				

			if( calibrationMode == 1 )
			{		// statische Kalibrierung

				// Enabled again by CallbackMessage when the answer arrives.
				btnStart.Enabled = false;

				msgKey = "CalibrationGetCountsStatic";

				xmlData.SetAttribute("PageName", msgKey);
				xmlData.SetAttribute("StartAction", measStart);
				string resp = xmlDoc.InnerXml.ToString();
				resp = dataCollect(msgKey, "1");

				// a ProTrac collects its counts by the data collect job of its generation
				onAction(proTrac != null ? "GetCounts" : "GetCountRateP3", resp, ref device);
			}
			else	// dynamische Kalibrierung
			{					
				msgKey = "CalibrationGetCountsDynamic";

				btnStart.Enabled = false;
				// The same button starts and stops the dynamic measurement, switching its text
				// each time.
				if( !measurementOn )
				{		// Starten von Messung
					btnStart.Text = arg.Dictionary.Text("jdoe_sId_722");
					showCommPage(arg.Dictionary.Text("jdoe_sId_297"));
					measurementOn = true;

					// Start der dynamischen Messgrößen
					xmlData.SetAttribute("StartMeasurenment", "1");
					string resp = xmlDoc.InnerXml.ToString();

					resp = dataCollect(msgKey, "1");

					onAction("SetCommJobData", resp, ref device);

					// The start time is set one second ahead, so a tick 5.2 s after the click
					// shows "4 sec ".
					measuringStartTime = System.DateTime.Now;
					measuringStartTime = measuringStartTime.AddSeconds(1.0);
					// The first tick, about a second later, enables the button again, so stopping
					// can't happen before then.
					timerMeas.Enabled = true;

					// A restarted measurement blocks going forward again until its answer arrives.
					navigator.BlockStepForward = true;
					onDataChanged();
				}
				else
				{
					btnStart.Text = arg.Dictionary.Text("jdoe_sId_720");
					measurementOn = false;
					measStart = "false";

					// The stop request is the hand-built DataCollect element with
					// StopMeasurenment, not one made by dataCollect.
					xmlData.SetAttribute("StopMeasurenment", "1");
					string resp = xmlDoc.InnerXml.ToString();
					onAction("SetCommJobData", resp, ref device);
					hideCommPage();

					timerMeas.Enabled = false;
				}
			}
		}

		protected void showCommPage(string label)
		{
			// labelRun is cleared here and filled by the timer's ticks.
			labelRun.Text = "";
			labelRun.Visible = true;
			progressIndicator1.Visible = true;

			progressIndicator1.CircleColor = Color.Green;
			progressIndicator1.Start();
		}

		protected void hideCommPage()
		{
			labelRun.Visible = false;
			progressIndicator1.Visible = false;

			progressIndicator1.Stop();
		}

		private void timerMeas_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Ticks after a stop do nothing.
			if( measurementOn )
			{
				string message="";
				TimeSpan span = (System.DateTime.Now - measuringStartTime);
				int h = span.Hours;
				// Only nonzero parts are added: 1 h 0 min 5 s gives "1 h 5 sec ", and under one
				// second the text after the label is empty.
				if (h > 0) message += h.ToString () + " h ";
				int m = span.Minutes;
				if (m > 0) message += m.ToString () + " min ";
				int s = span.Seconds;
				if (s > 0) message += s.ToString () + " sec ";
				labelRun.Text = arg.Dictionary.Text("jdoe_sId_839") + " " + message;

				// Re-enabled on every tick so the running measurement can be stopped.
				btnStart.Enabled = true;
			}
		}
	}
}
