/*
 * Lets the user set when one MB send block fires: at a fixed time of day, or repeatedly inside a
 * daily time window. initPage reads the block number and calls initStepTime, which fills the combo
 * boxes from the MB variables and selects the stored mode. Selecting a mode runs lstTimeBaChanged,
 * which shows one of three stacked panels. When the mode differs from MbModeSel, it also rebuilds
 * the block, restores the fields worth keeping, writes defaults, marks them offline-changed and
 * runs initStepTime again. The remaining handlers write start, stop and trigger times, intervals
 * and weekday masks back into the same variables, usually only when a value differs. Selecting
 * items in code raises the same events as user clicks, so filling one list can cascade into the
 * start list, the end list and the stored values.
 */
using System;

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class MailTimePM2 : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase
	{
		/// <summary>
		/// Block number parsed from step.BlockNo in initPage. It is the index for every MB variable
		/// this page reads or writes.
		/// </summary>
		private int mbNo;
		/// <summary>
		/// MbType of the block, read in initStepTime. In the web branch of lstTimeBaChanged, the
		/// values 4 and 1 decide which assignment fields survive a block rebuild.
		/// </summary>
		private int mbType;
		private Label lblTime1;
		private System.Windows.Forms.ComboBox lstTimeBa;
		private Panel fraTimeFI;
		private Label lblDiff11;
		private System.Windows.Forms.ComboBox lstTimeI;
		private CheckBox chkComplete;
		private Label lblTime11;
		private System.Windows.Forms.ComboBox lstTimeVon;
		private System.Windows.Forms.ComboBox lstTimebis;
		private Label lblTime8;
		private Panel fraTimeA;
		private Label lblTime2;
		private Label lblTime5;
		private System.Windows.Forms.ComboBox LstTimeFixed;
		private Label lblTime7;
		private WeekdaySelection weekdaySelectionA;
		private WeekdaySelection weekdaySelectionFi;
		private Panel fraTimeI;
		private Label lblTime6;
		private System.Windows.Forms.ComboBox lstTimeIntervall;
		private Label lblTime4;
		private Label lblTime3;
		private PictureBox pictureHd;
		private Label lblPicInfo;
		private PictureBox pictureBoxWdWarning;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteStorage;

		/// <summary>
		/// Set by MetScanPrMethods.MailFileType from MbFileType. Only isWebVV is read here: it
		/// picks the header text and the branch taken in lstTimeBaChanged.
		/// </summary>
		private bool isEmail = false;
		private bool isSMS = false;
		private bool isWebVV = false;
		/// <summary>
		/// Mode codes used both as lstTimeBa item values and as stored MbModeSel values: 1
		/// interval, 0 fixed time, 2 window.
		/// </summary>
		private int mbBaIntervall = 1;
		private int mbBaZeit = 0;
		private int mbBaFenster = 2;

		/// <summary>
		/// Passed unchanged to GetMbBaText when the mode items are labelled.
		/// </summary>
		int mbTime = 1;
		/// <summary>
		/// Designer container; Dispose releases it only if it was created.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds the controls only. Everything that needs arg, step or the variables waits for
		/// initPage.
		/// </summary>
		public MailTimePM2()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Owned components are released only on an explicit dispose, while base.Dispose runs
			// in both cases so the base page can clean up its own controls.
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MailTimePM2));
			this.lblTime1 = new System.Windows.Forms.Label();
			this.lstTimeBa = new System.Windows.Forms.ComboBox();
			this.fraTimeFI = new System.Windows.Forms.Panel();
			this.weekdaySelectionFi = new WeekdaySelection();
			this.lblTime7 = new System.Windows.Forms.Label();
			this.lblTime8 = new System.Windows.Forms.Label();
			this.lstTimebis = new System.Windows.Forms.ComboBox();
			this.lstTimeVon = new System.Windows.Forms.ComboBox();
			this.lblTime11 = new System.Windows.Forms.Label();
			this.chkComplete = new System.Windows.Forms.CheckBox();
			this.lstTimeI = new System.Windows.Forms.ComboBox();
			this.lblDiff11 = new System.Windows.Forms.Label();
			this.fraTimeA = new System.Windows.Forms.Panel();
			this.sgNoteStorage = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.pictureBoxWdWarning = new System.Windows.Forms.PictureBox();
			this.weekdaySelectionA = new WeekdaySelection();
			this.lblTime5 = new System.Windows.Forms.Label();
			this.LstTimeFixed = new System.Windows.Forms.ComboBox();
			this.lblTime2 = new System.Windows.Forms.Label();
			this.fraTimeI = new System.Windows.Forms.Panel();
			this.lstTimeIntervall = new System.Windows.Forms.ComboBox();
			this.lblTime4 = new System.Windows.Forms.Label();
			this.lblTime3 = new System.Windows.Forms.Label();
			this.lblTime6 = new System.Windows.Forms.Label();
			this.pictureHd = new System.Windows.Forms.PictureBox();
			this.lblPicInfo = new System.Windows.Forms.Label();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.fraTimeFI.SuspendLayout();
			this.fraTimeA.SuspendLayout();
			this.fraTimeI.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.lblPicInfo);
			this.panelPicture.Controls.Add(this.pictureHd);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(608, 200);
			this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.fraTimeI);
			this.panelEdit.Controls.Add(this.lstTimeBa);
			this.panelEdit.Controls.Add(this.lblTime1);
			this.panelEdit.Controls.Add(this.fraTimeA);
			this.panelEdit.Controls.Add(this.fraTimeFI);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(608, 592);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(608, 32);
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
			this.vvoProgressBar1.Size = new System.Drawing.Size(608, 36);
			// 
			// lblTime1
			// 
			this.lblTime1.Location = new System.Drawing.Point(16, 16);
			this.lblTime1.Name = "lblTime1";
			this.lblTime1.Size = new System.Drawing.Size(110, 24);
			this.lblTime1.TabIndex = 1;
			this.lblTime1.Text = "Auslöser für Versand";
			this.lblTime1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lstTimeBa
			// 
			this.lstTimeBa.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstTimeBa.Location = new System.Drawing.Point(160, 16);
			this.lstTimeBa.Name = "lstTimeBa";
			this.lstTimeBa.Size = new System.Drawing.Size(224, 21);
			this.lstTimeBa.TabIndex = 2;
			this.lstTimeBa.SelectedIndexChanged += new System.EventHandler(this.lstTimeBa_SelectedIndexChanged);
			// 
			// fraTimeFI
			// 
			this.fraTimeFI.Controls.Add(this.weekdaySelectionFi);
			this.fraTimeFI.Controls.Add(this.lblTime7);
			this.fraTimeFI.Controls.Add(this.lblTime8);
			this.fraTimeFI.Controls.Add(this.lstTimebis);
			this.fraTimeFI.Controls.Add(this.lstTimeVon);
			this.fraTimeFI.Controls.Add(this.lblTime11);
			this.fraTimeFI.Controls.Add(this.chkComplete);
			this.fraTimeFI.Controls.Add(this.lstTimeI);
			this.fraTimeFI.Controls.Add(this.lblDiff11);
			this.fraTimeFI.Location = new System.Drawing.Point(16, 56);
			this.fraTimeFI.Name = "fraTimeFI";
			this.fraTimeFI.Size = new System.Drawing.Size(584, 224);
			this.fraTimeFI.TabIndex = 3;
			// 
			// weekdaySelectionFi
			// 
			this.weekdaySelectionFi.Location = new System.Drawing.Point(144, 120);
			this.weekdaySelectionFi.Name = "weekdaySelectionFi";
			this.weekdaySelectionFi.Selection = 0;
			this.weekdaySelectionFi.Size = new System.Drawing.Size(200, 56);
			this.weekdaySelectionFi.TabIndex = 9;
			this.weekdaySelectionFi.OnChanged += new System.EventHandler(this.weekdaySelectionFi_OnChanged);
			// 
			// lblTime7
			// 
			this.lblTime7.Location = new System.Drawing.Point(0, 131);
			this.lblTime7.Name = "lblTime7";
			this.lblTime7.Size = new System.Drawing.Size(136, 40);
			this.lblTime7.TabIndex = 8;
			this.lblTime7.Text = "an den Wochentagen";
			this.lblTime7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTime8
			// 
			this.lblTime8.Location = new System.Drawing.Point(232, 80);
			this.lblTime8.Name = "lblTime8";
			this.lblTime8.Size = new System.Drawing.Size(56, 24);
			this.lblTime8.TabIndex = 7;
			this.lblTime8.Text = "bis";
			this.lblTime8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lstTimebis
			// 
			this.lstTimebis.Location = new System.Drawing.Point(288, 80);
			this.lstTimebis.Name = "lstTimebis";
			this.lstTimebis.Size = new System.Drawing.Size(80, 21);
			this.lstTimebis.TabIndex = 6;
			this.lstTimebis.SelectedIndexChanged += new System.EventHandler(this.lstTimebis_SelectedIndexChanged);
			this.lstTimebis.Leave += new EventHandler(this.lstTimebis_Leave);
			// 
			// lstTimeVon
			// 
			this.lstTimeVon.Location = new System.Drawing.Point(144, 80);
			this.lstTimeVon.Name = "lstTimeVon";
			this.lstTimeVon.Size = new System.Drawing.Size(80, 21);
			this.lstTimeVon.TabIndex = 5;
            this.lstTimeVon.KeyPress += new KeyPressEventHandler(this.lstTimeVon_KeyPress);
			this.lstTimeVon.SelectedIndexChanged += new System.EventHandler(this.lstTimeVon_SelectedIndexChanged);
            this.lstTimeVon.Leave += new EventHandler(this.lstTimeVon_Leave);
		
			// 
			// lblTime11
			// 
			this.lblTime11.Location = new System.Drawing.Point(72, 80);
			this.lblTime11.Name = "lblTime11";
			this.lblTime11.Size = new System.Drawing.Size(56, 24);
			this.lblTime11.TabIndex = 4;
			this.lblTime11.Text = "von";
			this.lblTime11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// chkComplete
			// 
			this.chkComplete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkComplete.Location = new System.Drawing.Point(144, 48);
			this.chkComplete.Name = "chkComplete";
			this.chkComplete.Size = new System.Drawing.Size(336, 16);
			this.chkComplete.TabIndex = 3;
			this.chkComplete.Text = "ganztägig";
			this.chkComplete.CheckedChanged += new System.EventHandler(this.chkComplete_CheckedChanged);
			// 
			// lstTimeI
			// 
			this.lstTimeI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstTimeI.Location = new System.Drawing.Point(144, 8);
			this.lstTimeI.Name = "lstTimeI";
			this.lstTimeI.Size = new System.Drawing.Size(144, 21);
			this.lstTimeI.TabIndex = 1;
			this.lstTimeI.SelectedIndexChanged += new System.EventHandler(this.lstTimeI_SelectedIndexChanged);
			// 
			// lblDiff11
			// 
			this.lblDiff11.Location = new System.Drawing.Point(0, 8);
			this.lblDiff11.Name = "lblDiff11";
			this.lblDiff11.Size = new System.Drawing.Size(136, 24);
			this.lblDiff11.TabIndex = 0;
			this.lblDiff11.Text = "Versand erfolgt alle";
			this.lblDiff11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// fraTimeA
			// 
			this.fraTimeA.Controls.Add(this.sgNoteStorage);
			this.fraTimeA.Controls.Add(this.pictureBoxWdWarning);
			this.fraTimeA.Controls.Add(this.weekdaySelectionA);
			this.fraTimeA.Controls.Add(this.lblTime5);
			this.fraTimeA.Controls.Add(this.LstTimeFixed);
			this.fraTimeA.Controls.Add(this.lblTime2);
			this.fraTimeA.Location = new System.Drawing.Point(16, 296);
			this.fraTimeA.Name = "fraTimeA";
			this.fraTimeA.Size = new System.Drawing.Size(560, 272);
			this.fraTimeA.TabIndex = 4;
			// 
			// sgNoteStorage
			// 
			this.sgNoteStorage.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.WarningSwitch;
			this.sgNoteStorage.HelpLink = null;
			this.sgNoteStorage.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.NoIndent;
			this.sgNoteStorage.Label = null;
			this.sgNoteStorage.Location = new System.Drawing.Point(0, 160);
			this.sgNoteStorage.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoSymbol;
			this.sgNoteStorage.MeasValueStatusSymbolInfo = "";
			this.sgNoteStorage.Name = "sgNoteStorage";
			this.sgNoteStorage.Size = new System.Drawing.Size(552, 40);
			this.sgNoteStorage.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgNoteStorage.TabIndex = 16;
			this.sgNoteStorage.ToolTip = null;
			this.sgNoteStorage.ToolTipStatus = null;
			// 
			// pictureBoxWdWarning
			// 
			this.pictureBoxWdWarning.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxWdWarning.Image")));
			this.pictureBoxWdWarning.Location = new System.Drawing.Point(120, 68);
			this.pictureBoxWdWarning.Name = "pictureBoxWdWarning";
			this.pictureBoxWdWarning.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxWdWarning.TabIndex = 6;
			this.pictureBoxWdWarning.TabStop = false;
			// 
			// weekdaySelectionA
			// 
			this.weekdaySelectionA.Location = new System.Drawing.Point(144, 48);
			this.weekdaySelectionA.Name = "weekdaySelectionA";
			this.weekdaySelectionA.Selection = 0;
			this.weekdaySelectionA.Size = new System.Drawing.Size(200, 48);
			this.weekdaySelectionA.TabIndex = 5;
			this.weekdaySelectionA.OnChanged += new System.EventHandler(this.weekdaySelectionA_OnChanged);
			// 
			// lblTime5
			// 
			this.lblTime5.Location = new System.Drawing.Point(0, 104);
			this.lblTime5.Name = "lblTime5";
			this.lblTime5.Size = new System.Drawing.Size(552, 40);
			this.lblTime5.TabIndex = 4;
			this.lblTime5.Text = "label1";
			// 
			// LstTimeFixed
			// 
			this.LstTimeFixed.Location = new System.Drawing.Point(144, 8);
			this.LstTimeFixed.Name = "LstTimeFixed";
			this.LstTimeFixed.Size = new System.Drawing.Size(96, 21);
			this.LstTimeFixed.TabIndex = 3;
            this.LstTimeFixed.KeyPress += new KeyPressEventHandler(this.LstTimeFixed_KeyPress);
			this.LstTimeFixed.SelectedIndexChanged += new System.EventHandler(this.LstTimeFixed_SelectedIndexChanged);
            this.LstTimeFixed.Leave += new EventHandler(this.LstTimeFixed_Leave);
            
			// 
			// lblTime2
			// 
			this.lblTime2.Location = new System.Drawing.Point(0, 8);
			this.lblTime2.Name = "lblTime2";
			this.lblTime2.Size = new System.Drawing.Size(136, 24);
			this.lblTime2.TabIndex = 0;
			this.lblTime2.Text = "Versand erfolgt um";
			this.lblTime2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// fraTimeI
			// 
			this.fraTimeI.Controls.Add(this.lstTimeIntervall);
			this.fraTimeI.Controls.Add(this.lblTime4);
			this.fraTimeI.Controls.Add(this.lblTime3);
			this.fraTimeI.Controls.Add(this.lblTime6);
			this.fraTimeI.Location = new System.Drawing.Point(552, 296);
			this.fraTimeI.Name = "fraTimeI";
			this.fraTimeI.Size = new System.Drawing.Size(560, 208);
			this.fraTimeI.TabIndex = 6;
			// 
			// lstTimeIntervall
			// 
			this.lstTimeIntervall.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstTimeIntervall.Location = new System.Drawing.Point(144, 24);
			this.lstTimeIntervall.Name = "lstTimeIntervall";
			this.lstTimeIntervall.Size = new System.Drawing.Size(80, 21);
			this.lstTimeIntervall.TabIndex = 3;
			this.lstTimeIntervall.SelectedIndexChanged += new System.EventHandler(this.lstTimeIntervall_SelectedIndexChanged);
			// 
			// lblTime4
			// 
			this.lblTime4.Location = new System.Drawing.Point(240, 24);
			this.lblTime4.Name = "lblTime4";
			this.lblTime4.Size = new System.Drawing.Size(184, 24);
			this.lblTime4.TabIndex = 1;
			this.lblTime4.Text = "Stunden erfolgen";
			this.lblTime4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTime3
			// 
			this.lblTime3.Location = new System.Drawing.Point(0, 24);
			this.lblTime3.Name = "lblTime3";
			this.lblTime3.Size = new System.Drawing.Size(136, 24);
			this.lblTime3.TabIndex = 0;
			this.lblTime3.Text = "Versand soll alle ";
			this.lblTime3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTime6
			// 
			this.lblTime6.Location = new System.Drawing.Point(0, 104);
			this.lblTime6.Name = "lblTime6";
			this.lblTime6.Size = new System.Drawing.Size(544, 96);
			this.lblTime6.TabIndex = 4;
			this.lblTime6.Text = "Auslöser für Versand";
			// 
			// pictureHd
			// 
			this.pictureHd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureHd.Location = new System.Drawing.Point(0, 0);
			this.pictureHd.Name = "pictureHd";
			this.pictureHd.Size = new System.Drawing.Size(608, 200);
			this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureHd.TabIndex = 1;
			this.pictureHd.TabStop = false;
			// 
			// lblPicInfo
			// 
			this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
			this.lblPicInfo.Name = "lblPicInfo";
			this.lblPicInfo.Size = new System.Drawing.Size(608, 32);
			this.lblPicInfo.TabIndex = 5;
			this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MailTimePM2
			// 
			this.Name = "MailTimePM2";
			this.Size = new System.Drawing.Size(608, 824);
			this.Resize += new System.EventHandler(this.MailTime_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.fraTimeFI.ResumeLayout(false);
			this.fraTimeA.ResumeLayout(false);
			this.fraTimeI.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		#region  Methods 
		/// <summary>
		/// Accepts the page unconditionally. The handlers below write each change straight into the
		/// MB variables, so nothing has to be transferred when the page is left.
		/// </summary>
		public override bool ValidatePage()
		{
			return true;
		}

		/// <summary>
		/// Prepares the page for the current block. The order matters because initStepTime needs
		/// mbNo and the panel positions, and checkStorageIntervall needs the data initStepTime may
		/// have rebuilt.
		/// </summary>
		protected override bool initPage()
		{
			// Int32.Parse throws if BlockNo is not an integer string, so the page cannot open
			// without a numeric block number.
			this.mbNo = Int32.Parse(step.BlockNo);
			minimumSize = new Size(600, 464);
			lblPicInfo.Text = "";
			// The designer places the three panels apart. Here they are stacked at one point, and
			// lstTimeBaChanged decides which one is visible.
			fraTimeI.Location = new Point(16, 56);
			fraTimeFI.Location = new Point(16, 56);
			fraTimeA.Location = new Point(16, 56);

			initStepTime();
			// Runs after initStepTime, which can rebuild the block when the stored mode is not
			// offered, so the warning reflects the final state.
			checkStorageIntervall();


			return true;
		}
		/// <summary>
		/// Fills every list from the stored MB variables and selects the stored mode. It is also
		/// called again at the end of lstTimeBaChanged after a block rebuild, so it must cope with
		/// being re-entered from an event handler.
		/// </summary>
		private void initStepTime()
		{
			int wd;
			// Looked up by the context's function namespace. It is used only to build the mode
			// labels below.
			Plicsmobile2Functions m = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;
			
			mbType = arg.Variables.GetVariable("MbType", "MB",mbNo).ValueInt;
			// The three flags are passed by reference and overwritten from the file type; only
			// isWebVV matters further on.
			MetScanPrMethods.MailFileType(arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt, ref isEmail, ref isSMS, ref isWebVV);
			weekdaySelectionFi.Init(arg.Dictionary);
			weekdaySelectionA.Init(arg.Dictionary);
			
			// In web mode, the header text depends on mbType: type 4 gets one text and every other
			// type another.
			if (isWebVV)
			{
				if (mbType == 4)
					lblPicInfo.Text = arg.Dictionary.Text("jdoe_sId_747"); // WebVV E-Mail
				else
					lblPicInfo.Text = arg.Dictionary.Text("6439");// WebVV FTP
			}
			else
			{
				lblPicInfo.Text = arg.Dictionary.Text("6287");// Empfängeradresse
			}

			// The header picture is loaded from the DTM installation path given by the context.
			pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgPMobile_Datenversand.png");
			lblTime1.Text = arg.Dictionary.Text("6300");
			lblTime2.Text = arg.Dictionary.Text("6444");
			lblTime5.Text = arg.Dictionary.Text("6325");
			lblTime7.Text = arg.Dictionary.Text("6442");
			chkComplete.Text = arg.Dictionary.Text("6443");
			lblDiff11.Text = arg.Dictionary.Text("6440");
			lblTime11.Text = arg.Dictionary.Text("6302");
			lblTime8.Text = arg.Dictionary.Text("2073");
			sgNoteStorage.Label = arg.Dictionary.Text("Jdoe_sId_160803_084111");
			// Both warning controls start hidden; checkStorageIntervall shows them together when
			// its condition holds.
			pictureBoxWdWarning.Visible = false;
			sgNoteStorage.Visible = false;

			/////////////////////////////////////////////
			// Startzeit
			/////////////////////////////////////////////
			lstTimeBa.Items.Clear();
			// When PmContinous equals 2, the fixed-time option is left out, so only the window
			// mode can be chosen.
			if (arg.Variables.GetVariable("PmContinous").ValueInt != 2)
				this.addItemEx(this.lstTimeBa, m.GetMbBaText(mbBaZeit, mbTime, mbNo, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId), mbBaZeit);

			// The window mode is always offered. Because item values are mode codes, setListEx
			// below can match MbModeSel directly.
			this.addItemEx(this.lstTimeBa, m.GetMbBaText(mbBaFenster, mbTime, mbNo, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId), mbBaFenster);

			// If the stored mode is not in the list, for example fixed time while PmContinous is
			// 2, the page falls back to the window mode. It then calls lstTimeBaChanged so the
			// block is rebuilt for that mode.
			if (!this.setListEx(this.lstTimeBa, arg.Variables.GetVariable("MbModeSel", "MB",mbNo).ValueInt))
			{
				// After Items.Clear nothing is selected, so selecting an item raises
				// SelectedIndexChanged and lstTimeBaChanged already runs inside setListEx. This
				// explicit call then runs it a second time.
				this.setListEx(this.lstTimeBa, mbBaFenster);
				this.lstTimeBaChanged();
			}

			// Selecting in lstTimeI raises lstTimeI_SelectedIndexChanged. That handler writes
			// MbInterval and can rebuild the start and end lists.
			lstTimeI.Items.Clear();
			// Item values are intervals in seconds, for example 7200 for "2 hours". setListEx
			// matches them against MbInterval after rounding it to whole seconds.
			addItemEx(lstTimeI, "15 " + arg.Dictionary.Text("30116"), 900);
			addItemEx(lstTimeI, "30 " + arg.Dictionary.Text("30116"), 1800);
			addItemEx(lstTimeI, "1 " + arg.Dictionary.Text("jdoe_sId_606"), 3600);
			addItemEx(lstTimeI, "2 " + arg.Dictionary.Text("6434"), 7200);
			addItemEx(lstTimeI, "3 " + arg.Dictionary.Text("6434"), 10800);
			addItemEx(lstTimeI, "6 " + arg.Dictionary.Text("6434"), 21600);
			addItemEx(lstTimeI, "8 " + arg.Dictionary.Text("6434"), 28800);

			if (arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt == mbBaFenster)
			{
				// If the stored interval is not one of these values, setListEx leaves the previous
				// selection unchanged.
				this.setListEx(this.lstTimeI, (int)Math.Round(arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueDbl, 0));
				// Active wenn 00:00:00 - 23:59.59
				if (CompleteDay())
				{
					// CheckedChanged fires only on a real change of Checked. A box already in the
					// matching state therefore leaves the stored start and stop times alone.
					chkComplete.Checked = true;
				}
				else
				{
					chkComplete.Checked = false;
				}
				// The weekday mask goes to the window panel's selector; the fixed-time branch
				// below loads the same variable into the other selector.
				wd = arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt;
				weekdaySelectionFi.Selection = wd;
				// These are made visible explicitly because the panel may already be shown by the
				// earlier mode handling.
				weekdaySelectionFi.Visible = true;
				lblTime7.Visible = true;
			}
			else
			{
				// In fixed-time mode the window lists are not populated; only the trigger-time
				// list and its weekday selector are loaded.
				InitTimeFixed();
				wd = arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt;
				weekdaySelectionA.Selection = wd;
			}
		}

		/// <summary>
		/// Handles a change of the send mode. The page regenerates the whole MB block whenever the
		/// stored MbModeSel differs from the list selection. Fields that must survive the new block
		/// are read before createBlock and written back after it. Every written field is then
		/// marked offline-changed, and the page rebuilds itself through initStepTime.
		/// </summary>
		private void lstTimeBaChanged()
		{
			if(isWebVV)
			{
				int mlist = listEx(lstTimeBa);
				if (mlist == mbBaFenster)
				{
					fraTimeI.Visible = false;
					fraTimeA.Visible = false;
					fraTimeFI.Visible = true;
				}
				else 
				{
					fraTimeI.Visible = false;
					fraTimeFI.Visible = false;
					fraTimeA.Visible = true;				
				}

				// Read before createBlock, because the new block comes with its own MbFileType. It
				// is written back right after the rebuild.
				int MbFileType = arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt;

				if (arg.Variables.GetVariable("MbModeSel", "MB",mbNo).ValueInt != mlist)
				{
					arg.Variables.GetVariable("MbModeSel", "MB",mbNo).ValueInt = mlist;

					string _MbPbAssignment = "";
					string _MbCbAssignment = "";

					int _MbMinTimeIntervall = 2;
					// Type 4 keeps its CB assignment and minimum interval across the rebuild, and
					// type 1 keeps its PB assignment. Other types keep neither field.
					if (mbType == 4)
					{
						_MbCbAssignment = arg.Variables.GetVariable("MbCbAssignment", "MB",mbNo).ValueStr;	
						_MbMinTimeIntervall = arg.Variables.GetVariable("MbMinTimeIntervall", "MB",mbNo).ValueInt;
					}
					if (mbType == 1)
					{
						_MbPbAssignment = arg.Variables.GetVariable("MbPbAssignment", "MB",mbNo).ValueStr;
					}
					if (mlist == mbBaFenster)
					{

						// A window mode always builds block mode 2 here, whatever value
						// mbBaFenster holds. Every other mode passes the list value through
						// unchanged.
						createBlock(mbNo, mbType, 2);
					}
					else
					{

						createBlock(mbNo, mbType, mlist);
					}

					// Rücksetzen, Block änderbar
					arg.Variables.GetVariable("MbFileType", "MB",mbNo).ValueInt = MbFileType;


					// MbAddress is tied to the block's own number after every rebuild.
					arg.Variables.GetVariable("MbAddress", "MB",mbNo).ValueInt = mbNo;

					// OfflineChanged
					arg.Variables.GetVariable("MbModeSel", "MB",mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbType","MB",mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbFileType", "MB",mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbAddress", "MB",mbNo).SetOfflineChanged();

					// The values saved before createBlock are written back and marked, so they
					// count as changed like the rest of the new block.
					if (mbType == 4)
					{
						arg.Variables.GetVariable("MbCbAssignment", "MB",mbNo).ValueStr = _MbCbAssignment;
						arg.Variables.GetVariable("MbCbAssignment", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbMinTimeIntervall", "MB",mbNo).ValueInt = _MbMinTimeIntervall;
						arg.Variables.GetVariable("MbMinTimeIntervall", "MB",mbNo).SetOfflineChanged();
					}
					if (mbType == 1)
					{						
						arg.Variables.GetVariable("MbPbAssignment", "MB",mbNo).ValueStr = _MbPbAssignment;
						arg.Variables.GetVariable("MbPbAssignment", "MB",mbNo).SetOfflineChanged();
					}

					if (mlist == mbBaFenster)
					{
						arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueDbl = 3600;
						arg.Variables.GetVariable("MbInterval", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).ValueInt = 8;
						arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).ValueInt = 0;
						arg.Variables.GetVariable("MbStartTimeS", "MB",mbNo).ValueInt = 0;
						arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbStartTimeS", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).ValueInt = 18;
						arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).ValueInt = 0;
						arg.Variables.GetVariable("MbStopTimeS", "MB",mbNo).ValueInt = 0;
						arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbStopTimeS", "MB",mbNo).SetOfflineChanged();
						// 127 selects all seven weekday bits and 62 selects five of them
						// (0b0111110). The window default is every day from 08:00 to 18:00 with a
						// 3600 s interval.
						arg.Variables.GetVariable("MbWeekday", "MB",mbNo).ValueInt = 127;
						arg.Variables.GetVariable("MbWeekday", "MB",mbNo).SetOfflineChanged();
						// Selecting 3600 in lstTimeI raises its handler. It stores the same
						// interval again and rebuilds the start list, which in turn rebuilds the
						// end list.
						setListEx(lstTimeI, 3600);
					}
					else
					{
						// The fixed-time default is the five-day mask 62 with a trigger at
						// 08:00:00.
						arg.Variables.GetVariable("MbWeekday", "MB",mbNo).ValueInt = 62;
						arg.Variables.GetVariable("MbWeekday", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbTriggerTimeH", "MB",mbNo).ValueInt = 8;
						arg.Variables.GetVariable("MbTriggerTimeM", "MB",mbNo).ValueInt = 0;
						arg.Variables.GetVariable("MbTriggerTimeS", "MB",mbNo).ValueInt = 0;
						arg.Variables.GetVariable("MbTriggerTimeH", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbTriggerTimeM", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbTriggerTimeS", "MB",mbNo).SetOfflineChanged();
					}

					// The recursive initStepTime is bounded because MbModeSel already equals mlist
					// here. The nested lstTimeBaChanged therefore skips this branch and only
					// toggles the panels.
					initStepTime();
				}
			}
			else
			{
				// Without the web portal, three modes are shown: 2 is the window, 1 is the fixed
				// interval and anything else is a fixed time. These are the literal values of
				// mbBaFenster, mbBaIntervall and mbBaZeit.
				int modeSel = listEx(lstTimeBa);

				switch (modeSel)
				{
					case 2:
						fraTimeI.Visible = false;
						fraTimeA.Visible = false;
						fraTimeFI.Visible = true;
						break;
					case 1:
						fraTimeI.Visible = true;
						fraTimeA.Visible = false;
						fraTimeFI.Visible = false;
						break;
					default:
						fraTimeI.Visible = false;
						fraTimeA.Visible = true;
						fraTimeFI.Visible = false;
						break;
				}

				// These values are read on every call, even when the mode is unchanged, because
				// createBlock inside the branch below would replace them.
				string _MbPbAssignment = arg.Variables.GetVariable("MbPbAssignment", "MB",mbNo).ValueStr;
				int _MbFileType = arg.Variables.GetVariable("MbFileType", "MB",mbNo).ValueInt;
				string _MbSeparatorDp = arg.Variables.GetVariable("MbSeparatorDp", "MB",mbNo).ValueStr;
				string _MbSeparatorField = arg.Variables.GetVariable("MbSeparatorField", "MB",mbNo).ValueStr;

				if (arg.Variables.GetVariable("MbModeSel", "MB",mbNo).ValueInt != modeSel)
				{
					arg.Variables.GetVariable("MbModeSel", "MB",mbNo).ValueInt = modeSel;
					createBlock(mbNo, mbType, modeSel);

					arg.Variables.GetVariable("MbPbAssignment", "MB",mbNo).ValueStr = _MbPbAssignment;
					arg.Variables.GetVariable("MbFileType", "MB",mbNo).ValueInt = _MbFileType;
					arg.Variables.GetVariable("MbSeparatorDp", "MB",mbNo).ValueStr = _MbSeparatorDp;
					arg.Variables.GetVariable("MbSeparatorField", "MB",mbNo).ValueStr = _MbSeparatorField;

					// Both address and subject are set to the block number after the rebuild.
					arg.Variables.GetVariable("MbAddress", "MB",mbNo).ValueInt = mbNo;
					arg.Variables.GetVariable("MbSubject", "MB",mbNo).ValueInt = mbNo;

					arg.Variables.GetVariable("MbModeSel", "MB",mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbType","MB",mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbPbAssignment", "MB",mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbFileType", "MB",mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbSeparatorDp", "MB",mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbSeparatorField", "MB",mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbAddress", "MB",mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbSubject", "MB",mbNo).SetOfflineChanged();

					// Unlike the web branch, this window default uses mask 62 and leaves start and
					// stop times as the new block provides them.
					if (modeSel == mbBaFenster)
					{
						arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueDbl = 3600;
						arg.Variables.GetVariable("MbInterval", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbWeekday", "MB",mbNo).ValueInt = 62;
						arg.Variables.GetVariable("MbWeekday", "MB",mbNo).SetOfflineChanged();
						setListEx(lstTimeI, 3600);
					}
					if (modeSel == mbBaIntervall)
					{
						arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueDbl = 3600;
						arg.Variables.GetVariable("MbInterval", "MB",mbNo).SetOfflineChanged();
						// lstTimeIntervall takes hour counts, not seconds. Its handler multiplies
						// by 3600, so 1 here gives the same 3600 s stored just above.
						setListEx(lstTimeIntervall, 1);
					}
					if (modeSel == mbBaZeit)
					{
						arg.Variables.GetVariable("MbWeekday", "MB",mbNo).ValueInt = 62;
						arg.Variables.GetVariable("MbWeekday", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbTriggerTimeH", "MB",mbNo).ValueInt = 8;
						arg.Variables.GetVariable("MbTriggerTimeM", "MB",mbNo).ValueInt = 0;
						arg.Variables.GetVariable("MbTriggerTimeS", "MB",mbNo).ValueInt = 0;
						arg.Variables.GetVariable("MbTriggerTimeH", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbTriggerTimeM", "MB",mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbTriggerTimeS", "MB",mbNo).SetOfflineChanged();
					}

					// Same bounded re-entry as in the web branch: MbModeSel already equals
					// modeSel, so the nested call only toggles panels.
					initStepTime();
				}
			}
		}
		/// <summary>
		/// Attribute Zeitpunkt feste Uhrzeit initalisieren
		/// </summary>
		private void InitTimeFixed()
		{
			// Builds 48 half-hour entries from 00:00 to 23:30, each valued with its seconds since
			// midnight; for example, 08:00 carries 28800. The stored trigger time is compared by
			// its HH:MM text only, so its seconds are ignored.
			int iMin;
			string sTT = arg.Variables.GetVariable("MbTriggerTimeH", "MB", mbNo).ValueInt.ToString("00") + ":" + arg.Variables.GetVariable("MbTriggerTimeM", "MB", mbNo).ValueInt.ToString("00");
			LstTimeFixed.Items.Clear();
			int count = 0;
			bool found = false;
			for (int i = 0; i <= 23; i++)
			{
				for (int j = 1; j <= 2; j++)
				{
					if (j == 1)
						iMin = 0;
					else
						iMin = 30;

					if (i.ToString("00") + ":" + iMin.ToString("00") == sTT)
					{
						found = true;
					}
					addItemEx(LstTimeFixed, i.ToString("00") + ":" + iMin.ToString("00"), count);
					count += 30 * 60;
				}
			}

			// Ungültige Werte sind auch einzustellen
			if (!found)
			{
				// A stored time off the half-hour grid, such as 07:15, is appended last with value
				// 86400 (the count after 48 steps), so the stored value is still shown and
				// selectable.
				addItemEx(LstTimeFixed, sTT, count);
			}

			// vorhanden?
			if (LstTimeFixed.Items.Count > 0)
				for (int i = 0; i < LstTimeFixed.Items.Count; i++)
				{
					// Every matching label is selected in turn, so the last match wins. Selecting
					// raises LstTimeFixedChanged, which writes only parts that differ.
					if ((LstTimeFixed.Items[i] as SelctionListItem).Label == sTT)
					{
						LstTimeFixed.SelectedIndex = i;
					}
				}
		}

		/// <summary>
		/// Only hours and minutes are compared, so 00:00 to 23:59 counts as the whole day whatever
		/// the seconds are.
		/// </summary>
		private bool CompleteDay()
		{
			if ((arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).ValueInt != 0) || (arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).ValueInt != 0))
				return false;
			else
				if ((arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).ValueInt != 23) || (arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).ValueInt != 59))
				return false;
			else
				return true;
		}
		/// <summary>
		/// Übersetzung des Blocks bzw. Aufruf 
		/// </summary>
		private void UpdateMbIntervall()
		{
			// Saves the fields that must survive, rebuilds the block as a time-interval block,
			// then restores them. Numeric fields such as MbFileType and MbInterval are read and
			// written through ValueStr here.
			string _MbPbAssignment = arg.Variables.GetVariable("MbPbAssignment", "MB",mbNo).ValueStr;
			string _MbFileType = arg.Variables.GetVariable("MbFileType", "MB",mbNo).ValueStr;
			string _MbSeparatorDp = arg.Variables.GetVariable("MbSeparatorDp", "MB",mbNo).ValueStr;
			string _MbSeparatorField = arg.Variables.GetVariable("MbSeparatorField", "MB",mbNo).ValueStr;
			string _MbInterval = arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueStr;

			BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
			builder.CreateBlock(this.mbNo, new BlockDefMBTimeIntervall(), InstanceDataStatusTypes.validModified);

			// AttributeDefaultValueMethod DoMbTimeIntervall 
			arg.Variables.GetVariable("MbPbAssignment", "MB",mbNo).ValueStr = _MbPbAssignment;
			arg.Variables.GetVariable("MbFileType", "MB",mbNo).ValueStr = _MbFileType;
			arg.Variables.GetVariable("MbSeparatorDp", "MB",mbNo).ValueStr = _MbSeparatorDp;
			arg.Variables.GetVariable("MbSeparatorField", "MB",mbNo).ValueStr = _MbSeparatorField;

			arg.Variables.GetVariable("MbAddress", "MB",mbNo).ValueInt = mbNo;
			arg.Variables.GetVariable("MbSubject", "MB",mbNo).ValueInt = mbNo;
			// The mode is forced to mbBaFenster, which is 2, whatever the mode was before.
			arg.Variables.GetVariable("MbModeSel", "MB",mbNo).ValueInt = mbBaFenster;
			arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueStr = _MbInterval;


			arg.Variables.GetVariable("MbModeSel", "MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbType","MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbPbAssignment", "MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbFileType", "MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbSeparatorDp", "MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbSeparatorField", "MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbAddress", "MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbSubject", "MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbInterval", "MB",mbNo).SetOfflineChanged();

			// Standard
			arg.Variables.GetVariable("MbWeekday", "MB",mbNo).ValueInt = 127;
			arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).ValueInt = 0;
			arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).ValueInt = 0;
			arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).ValueInt = 23;
			arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).ValueInt = 59;
			arg.Variables.GetVariable("MbWeekday", "MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).SetOfflineChanged();
		}
		/// <summary>
		/// Attribute Zeitpunkt Von initalisieren
		/// </summary>
		private void InitTimeIVon()
		{
			int iMin;
			// The interval is truncated to whole hours, so 900 and 1800 s give 0 and the start
			// list covers the whole day. With 7200 the loop runs for hours 0 to 21, giving 44
			// entries from 00:00 to 21:30.
			int interval = (int)(arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueDbl / 3600);
			string sTT = arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).ValueInt.ToString("00") + ":" + arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).ValueInt.ToString("00");
			lstTimeVon.Items.Clear();
			lstTimebis.Items.Clear();
			int count = 0;
			bool found = false;
			for (int i = 0; i <= 23 - interval; i++)
			{
				for (int j = 1; j <= 2; j++)
				{
					if (j == 1)
						iMin = 0;
					else
						iMin = 30;

					if (i.ToString("00") + ":" + iMin.ToString("00") == sTT)
					{
						found = true;
					}
					addItemEx(lstTimeVon, i.ToString("00") + ":" + iMin.ToString("00"), count);
					count += 30 * 60;
				}
			}

			// Ungültige Werte sind auch einzustellen
			if (!found)
			{
				// A stored start off the raster is kept if start plus interval ends by 23:59.
				// Otherwise it is pulled back to 23:59 minus the interval. For example, with 3600
				// s the start becomes 22:59.
				int tt = arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).ValueInt * 3600 + arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).ValueInt * 60 + arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt;
				if (tt <= 23 * 60 * 60 + 59 * 60)
				{
					addItemEx(lstTimeVon, sTT, count);
				}
				else
				{
					tt = 23 * 3600 + 59 * 60 - arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt;
					int hr = tt / 3600;
					// This gives the minutes within the hour. With a 7200 s interval, tt is 86340
					// - 7200 = 79140, hr is 21 and min is 1319 - 1260 = 59, so the start becomes
					// 21:59.
					int min = tt / 60 - hr * 60;
					sTT = hr.ToString("00") + ":" + min.ToString("00");
					addItemEx(lstTimeVon, sTT, count);
				}
			}

			// vorhanden?
			if (lstTimeVon.Items.Count > 0)
				for (int i = 0; i < lstTimeVon.Items.Count; i++)
				{
					// This compares item.ToString() rather than Label as the other lists do. It
					// only selects a row if SelctionListItem renders as its label.
					if (lstTimeVon.Items[i].ToString() == sTT)
					{
						// Selecting raises lstTimeVon_SelectedIndexChanged, so the start is stored
						// and the end list is rebuilt from it.
						lstTimeVon.SelectedIndex = i;
					}
				}
		}
		/// <summary>
		/// Attribute Zeitpunkt Bis initalisieren
		/// </summary>
		private void InitTimeIBis()
		{
			// Builds the end-time list from the start shown in lstTimeVon. Every entry lies a
			// whole number of intervals after the start and no later than 23:59.
			int interval = arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt / 3600; // Sekunden in Stunden
			int hr = 0;
			int min = 0;

			int stopHr = arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).ValueInt;
			int stopMin = arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).ValueInt;
			int stopTime = (stopHr * 60 + stopMin) * 60;
			string sTT = stopHr.ToString("00") + ":" + stopMin.ToString("00");

			// The start comes from lstTimeVon's text, not from the variables, so the end list
			// follows what the user currently sees, including text typed directly.
			GetTime(lstTimeVon, ref hr, ref min);

			// The earliest end is the start plus one interval. For example, 08:00 with 3600 s
			// gives 32400, so the list starts at 09:00.
			int tt = hr * 3600 + min * 60 + arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt;

			// Liste leeren
			lstTimebis.Items.Clear();

			// Bis-Zeitpunkt hinzufügen.
			bool found = false;

			int warn = arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt;
			// A zero or negative interval would make the loop endless, so the step is at least one
			// second.
			if (warn <= 0) warn = 1;
			// Entries step by the interval up to 86340 (23:59). From 08:00 with 3600 s, that is
			// 09:00 to 23:00, 15 entries; with 900 s, it is 08:15 to 23:45.
			for (int i = tt; i <= (23 * 3600 + 59 * 60); i += warn)
			{
				hr = i / 3600;
				min = i / 60 - hr * 60;

				if ((hr.ToString("00") + ":" + min.ToString("00")) == sTT)
					found = true;
				addItemEx(lstTimebis, hr.ToString("00") + ":" + min.ToString("00"), i);
			}

			if (found)
			{// gültiger Versandzeitpunkt
				// Selecting the stored end raises lstBisTimeChanged, which rewrites it only if it
				// differs.
				setListEx(lstTimebis, sTT);
			}
			else
			{
				// vorhanden nehemen
				if (lstTimebis.Items.Count > 0)
					if (stopTime >= tt)
						lstTimebis.Text = sTT;
					else
						lstTimebis.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// The block definition is chosen by MetScanPrMethods.GetNewMbBlock from type and mode and
		/// built with validModified status. Callers save and restore the fields they want to keep
		/// around this call.
		/// </summary>
		private void createBlock(int mbNo, int MbType, int mbMode)
		{
			BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
			builder.CreateBlock(mbNo, MetScanPrMethods.GetNewMbBlock(MbType,mbMode), InstanceDataStatusTypes.validModified);
		}

		/// <summary>
		/// Writes the chosen start time. If the start plus one interval runs past 23:59, the start
		/// is first moved back so that one send fits, and the text is set directly when that time
		/// is not in the list. Afterwards the end list is rebuilt from the new start.
		/// </summary>
		private void lstVonTimeChanged()
		{
			int hr = 0;
			int min = 0;
			GetTime(lstTimeVon, ref hr, ref min);

			// Without an MbInterval variable, nothing is stored and the end list is not rebuilt.
			if (arg.Variables.GetVariable("MbInterval", "MB",mbNo) != null)
			{
				// Example: a start of 23:30 with 3600 s gives 88200, which is past 86340. It is
				// pulled back to 82740, which is 22:59; that time is off the grid, so it is set as
				// text.
				int tt = hr * 3600 + min * 60 + arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt;
				if (tt > 23 * 3600 + 59 * 60)
				{
					tt = 23 * 3600 + 59 * 60 - arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt;
					hr = tt / 3600;
					min = tt / 60 - hr * 60;
					string sList = hr.ToString("00") + ":" + min.ToString("00");

					bool bFound = false;
					// If the pulled-back time is in the list, selecting it raises this method
					// again. The nested run stores the corrected start before the outer run
					// finishes with the same values.
					bFound = setListEx(lstTimeVon, sList);
					if (!bFound)
					{
						lstTimeVon.Text = sList;
					}
				}
				// StartzeitH, StartzeitM update
				if (arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).ValueInt != hr)
				{
					arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).ValueInt = hr;
					arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).SetOfflineChanged();
				}
				if (arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).ValueInt != min)
				{
					arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).ValueInt = min;
					arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).SetOfflineChanged();
				}
				// The end list is rebuilt on every start change, so end entries stay whole
				// intervals after the new start.
				InitTimeIBis();
			}
		}

		/// <summary>
		/// Sendezeitpunkte
		/// </summary>
		private void lstBisTimeChanged()
		{
			int hr = 0;
			int min = 0;
			if (GetTime(lstTimebis, ref hr, ref min))
			{
			}
			// If the text cannot be parsed, hr and min stay 0 and SelTime is midnight. That is
			// always below startTime, so nothing is stored.
			int SelTime = hr * 3600 + min * 60;

			// Startzeit
			int startHr = arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).ValueInt;
			int startMin = arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).ValueInt;
			// startTime is really the earliest allowed end. With a start of 08:00 and 3600 s it is
			// 32400, so an end of 08:30 (30600) is ignored.
			int startTime = startHr * 3600 + startMin * 60 + arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt;

			// Testen versand nie nach Stopzeit
			if (startTime <= SelTime)
			{
				// StopzeitH, StopzeitM update
				if (arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).ValueInt != hr)
				{
					arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).ValueInt = hr;
					arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).SetOfflineChanged();
				}
				if (arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).ValueInt != min)
				{
					arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).ValueInt = min;
					arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).SetOfflineChanged();
				}
			}
		}
		/// <summary>
		/// Expects "HH:MM". It returns false for text shorter than two characters or starting with
		/// ':'. Text without a colon gives n = -1 and Int32.Parse then throws. Input reaches here
		/// after checkTime or from list items.
		/// </summary>
		private bool GetTime(System.Windows.Forms.ComboBox lst, ref int hr, ref int min)
		{
			string sTT = lst.Text;
			if (sTT.Length >= 2)
			{
				int n = sTT.IndexOf(":");
				if (n != 0)
				{
					hr = Int32.Parse(sTT.Substring(0, n));
					min = Int32.Parse(sTT.Substring(n + 1));
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Shows the storage warning only for VIS file types, when bit 15 of MbList is set. It
		/// checks whether the shortest send interval of this block exceeds the storage interval
		/// held in block 16.
		/// </summary>
		private void checkStorageIntervall()
		{
			bool flag = false;
			if (MetScanPrMethods.MailFileTypeIsVIS(arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt))
			{
				// The global MbList variable, not indexed by block, is read as a bit array.
				ByteArray bArray = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
				if (bArray.GetBit(15))
				{

					Plicsmobile2Functions m = new Plicsmobile2Functions();
					int interval = m.GetMinIntervallTime(arg, mbNo);
					int mbNoStorage = 16;
					// Block 16's interval is rounded to whole seconds before the comparison.
					int intervalStorage = (int)Math.Round(arg.Variables.GetVariable("MbInterval", "MB", mbNoStorage).ValueDbl, 0);
					// The warning appears only when this block's shortest interval is longer. For
					// example, 7200 against 3600 warns; equal intervals do not.
					if (interval <= intervalStorage)
						flag = false;
					else
						flag = true;
				}
			}
			// Both controls are switched together, so they are hidden again whenever the file type
			// is not VIS or bit 15 is clear.
			if (flag)
				{
					pictureBoxWdWarning.Visible = true;
					sgNoteStorage.Visible = true;
				}
				else
				{
					pictureBoxWdWarning.Visible = false;
					sgNoteStorage.Visible = false;
				}
		}

		// Extension to combobox items

		private void addItemEx(System.Windows.Forms.ComboBox lst, string label, int val)
		{
			// Pairs the numeric value used by setListEx and listEx with the label used for text
			// matching.
			SelctionListItem item = new SelctionListItem(val, label);
			lst.Items.Add(item);
		}
		/// <summary>
		/// Selects the first item with this value. It returns false without changing the selection
		/// if none matches.
		/// </summary>
		private bool setListEx(System.Windows.Forms.ComboBox lst, int val)
		{
			for (int i = 0; i < lst.Items.Count; i++)
			{
				if ((lst.Items[i] as SelctionListItem).NumValue == val)
				{
					lst.SelectedIndex = i;
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Matches the label exactly, so "8:00" does not select the "08:00" entry.
		/// </summary>
		private bool setListEx(System.Windows.Forms.ComboBox lst, string text)
		{
			for (int i = 0; i < lst.Items.Count; i++)
			{
				if ((lst.Items[i] as SelctionListItem).Label == text)
				{
					lst.SelectedIndex = i;
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Throws if nothing is selected or the item is not a SelctionListItem.
		/// </summary>
		private int listEx(System.Windows.Forms.ComboBox lst)
		{
			return (lst.SelectedItem as SelctionListItem).NumValue;
		}

		#endregion
		#region  Events 
		/// <summary>
		/// Also fires when initStepTime selects a mode in code, not only on user clicks.
		/// </summary>
		private void lstTimeBa_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			lstTimeBaChanged();
		}

		private void lstTimeI_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// lstTimeI values are seconds. They are written through ValueInt, while initStepTime
			// reads the same variable through ValueDbl.
			int val = listEx(lstTimeI);
			if (arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt != val)
			{
				arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt = val;
				arg.Variables.GetVariable("MbInterval", "MB",mbNo).SetOfflineChanged();
			}
			// 86400 is not in lstTimeI, so this branch is reached only when such an item is added
			// elsewhere. It then forces and hides the whole-day option.
			if (val == 86400)
			{
				// Timezeit immer auf 00:00 - 23:59
				chkComplete.Checked = true;
				chkComplete.Visible = false;
			}
			else
			{
				chkComplete.Visible = true;
			}

			// In whole-day mode the start and end lists are hidden, so they are not rebuilt.
			if (!CompleteDay())
				InitTimeIVon();



			// Texte anpassen
			string st = "";
			// Builds an example pattern passed as a parameter to dictionary text 6326; for
			// example, 7200 gives "0,2,4,6,8, ...". A value with no case leaves the pattern empty.
			switch (listEx(lstTimeI))
			{
				case 900:
					st = "0,0.15,0.30,0.45, ...";
					break;
				case 1800:
					st = "0,0.30,1.00,1.30, ...";
					break;
				case 3600:
					st = "0,1,2,3,4, ...";
					break;
				case 7200:
					st = "0,2,4,6,8, ...";
					break;
				case 10800:
					st = "0,3,6,9,12, ...";
					break;
				case 14400:
					st = "0,4,8,12, ...";
					break;
				case 21600:
					st = "0,6,12,18";
					break;
				case 28800:
					st = "0,8,16";
					break;
				case 43200:
					st = "0,12";
					break;
			}

			lblTime6.Text = arg.Dictionary.Text("6326", st);
		}

		private void lstTimeVon_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			lstVonTimeChanged();
		}

		private void lstTimebis_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			lstBisTimeChanged();
		}

		private void chkComplete_CheckedChanged(object sender, System.EventArgs e)
		{
			// Checking stores the full day from 00:00 to 23:59, and unchecking restores 08:00 to
			// 18:00. Both are written even while initStepTime only mirrors the stored state. If
			// loading unchecks the box, the stored window is reset to these defaults.
			if (chkComplete.Checked)
			{// kompletter Tag
				lstTimeVon.Visible = false;
				lstTimebis.Visible = false;
				lblTime11.Visible = false;
				lblTime8.Visible = false;
				arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).ValueInt = 0;
				arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).ValueInt = 0;
				arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).ValueInt = 23;
				arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).ValueInt = 59;
				arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).SetOfflineChanged();
			}
			else
			{
				lstTimebis.Visible = true;
				lstTimeVon.Visible = true;
				lblTime11.Visible = true;
				lblTime8.Visible = true;
				arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).ValueInt = 8;
				arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).ValueInt = 0;
				arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).ValueInt = 18;
				arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).ValueInt = 0;
				arg.Variables.GetVariable("MbStartTimeH", "MB",mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStartTimeM", "MB",mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStopTimeH", "MB",mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStopTimeM", "MB",mbNo).SetOfflineChanged();
				// Rebuilding the start list selects 08:00, which cascades into the end list
				// through the selection events.
				InitTimeIVon();
			}
		}

		private void lstTimeIntervall_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Texte anpassen
			string st = "";
			// Items of this list hold hour counts, converted to seconds here; for example, 6 gives
			// 21600.
			int val = listEx(lstTimeIntervall) * 3600;

			if (arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt != val)
			{
				arg.Variables.GetVariable("MbInterval", "MB",mbNo).ValueInt = val;
				arg.Variables.GetVariable("MbInterval", "MB",mbNo).SetOfflineChanged();
			}
			switch (listEx(lstTimeIntervall))
			{
				case 1:
					st = "0,1,2,3,4, ...";
					break;
				case 2:
					st = "0,2,4,6,8, ...";
					break;
				case 3:
					st = "0,3,6,9,12, ...";
					break;
				case 4:
					st = "0,4,8,12, ...";
					break;
				case 6:
					st = "0,6,12,18";
					break;
				case 8:
					st = "0,8,16";
					break;
				case 12:
					st = "0,12";
					break;
			}

			lblTime6.Text = arg.Dictionary.Text("6326", st);
		}
		/// <summary>
		/// Attribute Zeitpunkt feste Uhrzeit, Änderung Sendezeit
		/// </summary>
		private void LstTimeFixed_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Runs for selections made in code as well, including the one at the end of
			// InitTimeFixed.
			LstTimeFixedChanged();
		}

        private void LstTimeFixed_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter validates typed text. Invalid input shows a message and falls back to the
            // first item.
            if (e.KeyChar == Convert.ToChar(13))
            {
                if (checkTime(LstTimeFixed.Text) == true)
                {
                    LstTimeFixedChanged();
                }
                else
                {
                    if (LstTimeFixed.Items.Count > 0)
                    {
                        LstTimeFixed.SelectedIndex = 0;
                    }
                }
            }
            
        }

        /// <summary>
        /// Leaving the box runs the same check as Enter, so a typed time is stored without pressing
        /// Enter. A second run with unchanged text writes nothing because only differing parts are
        /// stored.
        /// </summary>
        private void LstTimeFixed_Leave(object sender, EventArgs e)
        {
            if (checkTime(LstTimeFixed.Text) == true)
            {
                LstTimeFixedChanged();
            }
            else
            {
                if (LstTimeFixed.Items.Count > 0)
                {
                    LstTimeFixed.SelectedIndex = 0;
                }
            }
        }

		private void LstTimeFixedChanged()
		{
			// If GetTime returns false, hr and min stay 0 and 00:00 is stored as the trigger time.
			int hr = 0;
			int min = 0;
			if (GetTime(LstTimeFixed, ref hr, ref min))
			{
			}
				
			// Hour and minute are written separately and only when changed; the trigger seconds
			// are never touched here.
			if (arg.Variables.GetVariable("MbTriggerTimeH", "MB",mbNo).ValueInt != hr)
			{
				arg.Variables.GetVariable("MbTriggerTimeH", "MB",mbNo).ValueInt = hr;
				arg.Variables.GetVariable("MbTriggerTimeH", "MB",mbNo).SetOfflineChanged();
			}
			if (arg.Variables.GetVariable("MbTriggerTimeM", "MB",mbNo).ValueInt != min)
			{
				arg.Variables.GetVariable("MbTriggerTimeM", "MB",mbNo).ValueInt = min;
				arg.Variables.GetVariable("MbTriggerTimeM", "MB",mbNo).SetOfflineChanged();
			}
		}

		/// <summary>
		/// Writes the window panel's weekday mask into MbWeekday, the same variable the fixed-time
		/// selector uses.
		/// </summary>
		private void weekdaySelectionFi_OnChanged(object sender, System.EventArgs e)
		{
			int sel = weekdaySelectionFi.Selection;
			if (arg.Variables.GetVariable("MbWeekday","MB",mbNo).ValueInt != sel)
			{
				arg.Variables.GetVariable("MbWeekday", "MB",mbNo).ValueInt = sel;
				arg.Variables.GetVariable("MbWeekday", "MB",mbNo).SetOfflineChanged();
			}
		}
		/// <summary>
		/// Only the fixed-time weekday selection runs the storage check again; the window-mode
		/// selection does not.
		/// </summary>
		private void weekdaySelectionA_OnChanged(object sender, System.EventArgs e)
		{
			int sel = weekdaySelectionA.Selection;
			if (arg.Variables.GetVariable("MbWeekday", "MB",mbNo).ValueInt != sel)
			{
				arg.Variables.GetVariable("MbWeekday", "MB",mbNo).ValueInt = sel;
				arg.Variables.GetVariable("MbWeekday", "MB",mbNo).SetOfflineChanged();
				checkStorageIntervall();
			}
		}
		/// <summary>
		/// Enter with a valid time stores it as the start; invalid text shows the message and falls
		/// back to the first start entry.
		/// </summary>
		private void lstTimeVon_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == Convert.ToChar(13))
			{
				if (checkTime(lstTimeVon.Text) == true)
				{
					this.lstVonTimeChanged();
				}
				else
				{
					if (lstTimeVon.Items.Count > 0)
					{
						lstTimeVon.SelectedIndex = 0;
					}
				}
			}
		}

		/// <summary>
		/// The same check runs when focus leaves, so typed start times take effect without Enter.
		/// </summary>
		private void lstTimeVon_Leave(object sender, System.EventArgs e)
		{
			
				if (checkTime(lstTimeVon.Text) == true)
				{
					this.lstVonTimeChanged();
				}
				else
				{
					if (lstTimeVon.Items.Count > 0)
					{
						lstTimeVon.SelectedIndex = 0;
					}
				}
		}
		/// <summary>
		/// Accepts exactly one colon with hours 0 to 23 and minutes 0 to 59, for example "7:5" or
		/// "07:05". On any failure it shows the dictionary message 21 to the user and returns
		/// false.
		/// </summary>
		private bool checkTime(string tstr)
		{
			bool bValidTime = true;
			int hr = -1;
			int min = -1;
			string[] split = tstr.Split(new Char[] { ':' });

			if (split.Length == 2)
			{
				try
				{
					hr = Int32.Parse(split[0]);
					min = Int32.Parse(split[1]);
				}
				catch { bValidTime = false; }

				// After a parse failure hr or min is still -1, so this range test also fails. For
				// example, "ab:10" keeps hr at -1.
				if (hr < 0 || hr > 23 || min < 0 || min > 59)
				{
					bValidTime = false;
				}
			}
			else
				bValidTime = false;

			if (!bValidTime)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("21"));
			}

			return bValidTime;
		}

		private void MailTime_Resize(object sender, EventArgs e)
		{
			// Lines the panels up on the second of 24 tab stops. lstTimeBa sits 144 px further
			// right, matching the label column width inside the panels.
			int widthx = SpecialPage.EmbeddedControlWidth(this.Width);
			int PosX = ZALVAREN.EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(widthx, 24)[1] + SpecialPage.FieldsMarginLeft;
			fraTimeFI.Left = PosX;
			fraTimeI.Left = PosX;
			fraTimeA.Left = PosX;
			lblTime1.Left = PosX;
			lstTimeBa.Left = PosX+144;

		}

		/// <summary>
		/// Invalid text falls back to the first end entry. That selection raises lstBisTimeChanged,
		/// which stores the entry if it is not before the earliest end.
		/// </summary>
		private void lstTimebis_Leave(object sender, EventArgs e)
		{
			if (checkTime(lstTimebis.Text) == true)
			{
				this.lstBisTimeChanged();
			}
			else
			{
				if (lstTimebis.Items.Count > 0)
				{
					lstTimebis.SelectedIndex = 0;
				}
			}
		}	
		#endregion
	}
}
