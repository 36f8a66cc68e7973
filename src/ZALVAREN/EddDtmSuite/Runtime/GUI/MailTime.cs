/*
 * Edits the send trigger of one MB block in the wizard: a fixed time of day, an hourly interval,
 * or an interval inside a daily time window. initPage takes the block number from the step and
 * calls initStepTime, which reads the MB variables, decides which two modes are offered, fills the
 * combo lists and selects the stored values. Choosing another mode in lstTimeBa runs
 * lstTimeBaChanged, which shows one of three panels that share one position and, when the mode
 * really changes, rebuilds the block, restores kept values, writes defaults and calls initStepTime
 * again. The other controls write their values back to the MB variables through their event
 * handlers and flag each write with SetOfflineChanged. Selecting an item in code raises the same
 * handlers, so filling a list can cascade into storing values; for example, the start list feeds
 * the stop list.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Zusammenfassung für MailTime.
	/// </summary>
	public class MailTime : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase
	{
		/// <summary>
		/// Set once in initPage from step.BlockNo. createBlock has a parameter of the same name,
		/// which hides this field inside that method.
		/// </summary>
		private int mbNo;
		/// <summary>
		/// Read from MbType in initStepTime. The value 4 picks another info text and makes
		/// lstTimeBaChanged keep MbCbAssignment and MbMinTimeIntervall across a block rebuild.
		/// </summary>
		private int mbType;
		private System.Windows.Forms.Label lblTime1;
		/// <summary>
		/// Mode list. Each item's numeric value is one of the mode codes mbBaZeit, mbBaIntervall or
		/// mbBaFenster, and listEx reads it back from the selected item.
		/// </summary>
		private System.Windows.Forms.ComboBox lstTimeBa;
		/// <summary>
		/// Time window panel: interval list, whole-day box, start and stop lists and weekday
		/// selection.
		/// </summary>
		private System.Windows.Forms.Panel fraTimeFI;
		private System.Windows.Forms.Label lblDiff11;
		/// <summary>
		/// Interval for the time window. The item values are seconds.
		/// </summary>
		private System.Windows.Forms.ComboBox lstTimeI;
		private System.Windows.Forms.CheckBox chkComplete;
		private System.Windows.Forms.Label lblTime11;
		/// <summary>
		/// Start of the window. This box is editable, so typed text is checked by checkTime on
		/// Enter and on Leave.
		/// </summary>
		private System.Windows.Forms.ComboBox lstTimeVon;
		/// <summary>
		/// End of the window. InitTimeIBis fills it with start plus multiples of the interval.
		/// </summary>
		private System.Windows.Forms.ComboBox lstTimebis;
		private System.Windows.Forms.Label lblTime8;
		/// <summary>
		/// Fixed time panel: a trigger time and a weekday selection.
		/// </summary>
		private System.Windows.Forms.Panel fraTimeA;
		private System.Windows.Forms.Label lblTime2;
		private System.Windows.Forms.Label lblTime5;
		/// <summary>
		/// Trigger time list with half-hour steps. Item values are seconds since midnight, and
		/// typed text is checked by checkTime.
		/// </summary>
		private System.Windows.Forms.ComboBox LstTimeFixed;
		private System.Windows.Forms.Label lblTime7;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.WeekdaySelection weekdaySelectionA;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.WeekdaySelection weekdaySelectionFi;
		/// <summary>
		/// Hourly interval panel, used only outside the web portal branch.
		/// </summary>
		private System.Windows.Forms.Panel fraTimeI;
		private System.Windows.Forms.Label lblTime6;
		/// <summary>
		/// Interval in whole hours. lstTimeIntervall_SelectedIndexChanged multiplies by 3600 before
		/// storing.
		/// </summary>
		private System.Windows.Forms.ComboBox lstTimeIntervall;
		private System.Windows.Forms.Label lblTime4;
		private System.Windows.Forms.Label lblTime3;
		private System.Windows.Forms.PictureBox pictureHd;
		private System.Windows.Forms.Label lblPicInfo;

		/// <summary>
		/// All three flags are filled by MetScanPrMethods.MailFileType through ref parameters in
		/// initStepTime.
		/// </summary>
		private bool	isEmail = false;
		private bool	isSMS = false;
		private bool	isWebVV = false;

		/// <summary>
		/// These are the mode codes stored in MbModeSel. The literal cases 2 and 1 in
		/// lstTimeBaChanged must stay equal to mbBaFenster and mbBaIntervall.
		/// </summary>
		private int	mbBaIntervall = 1;
		/// <summary>
		/// Fixed time mode. In the non-web switch this is handled by the default case, so any
		/// unknown code also shows the fixed time panel.
		/// </summary>
		private int	mbBaZeit = 0;
		private int	mbBaFenster = 2;
		/// <summary>
		/// Passed unchanged as the second argument of every GetMbBaText call and not reassigned on
		/// this page.
		/// </summary>
		private int	mbTime = 1;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The constructor only builds the controls. Variables and texts are filled later in
		/// initPage, once step and arg are available.
		/// </summary>
		public MailTime()
		{
			// Erforderlich für die Windows Form-Designerunterstützung
			InitializeComponent();

		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true only on an explicit Dispose. Only then are the designer components
			// released.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base class is disposed in both cases.
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTime1 = new System.Windows.Forms.Label();
			this.lstTimeBa = new System.Windows.Forms.ComboBox();
			this.fraTimeFI = new System.Windows.Forms.Panel();
			this.weekdaySelectionFi = new ZALVAREN.EddDtmSuite.Runtime.GUI.WeekdaySelection();
			this.lblTime7 = new System.Windows.Forms.Label();
			this.lblTime8 = new System.Windows.Forms.Label();
			this.lstTimebis = new System.Windows.Forms.ComboBox();
			this.lstTimeVon = new System.Windows.Forms.ComboBox();
			this.lblTime11 = new System.Windows.Forms.Label();
			this.chkComplete = new System.Windows.Forms.CheckBox();
			this.lstTimeI = new System.Windows.Forms.ComboBox();
			this.lblDiff11 = new System.Windows.Forms.Label();
			this.fraTimeA = new System.Windows.Forms.Panel();
			this.weekdaySelectionA = new ZALVAREN.EddDtmSuite.Runtime.GUI.WeekdaySelection();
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
			this.panelEdit.Size = new System.Drawing.Size(608, 248);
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
			// 
			// lstTimeVon
			// 
			this.lstTimeVon.Location = new System.Drawing.Point(144, 80);
			this.lstTimeVon.Name = "lstTimeVon";
			this.lstTimeVon.Size = new System.Drawing.Size(80, 21);
			this.lstTimeVon.TabIndex = 5;
			this.lstTimeVon.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstTimeVon_KeyPress);
			this.lstTimeVon.SelectedIndexChanged += new System.EventHandler(this.lstTimeVon_SelectedIndexChanged);
			this.lstTimeVon.Leave += new System.EventHandler(this.lstTimeVon_Leave);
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
			this.fraTimeA.Controls.Add(this.weekdaySelectionA);
			this.fraTimeA.Controls.Add(this.lblTime5);
			this.fraTimeA.Controls.Add(this.LstTimeFixed);
			this.fraTimeA.Controls.Add(this.lblTime2);
			this.fraTimeA.Location = new System.Drawing.Point(16, 296);
			this.fraTimeA.Name = "fraTimeA";
			this.fraTimeA.Size = new System.Drawing.Size(560, 216);
			this.fraTimeA.TabIndex = 4;
			// 
			// weekdaySelectionA
			// 
			this.weekdaySelectionA.Location = new System.Drawing.Point(144, 56);
			this.weekdaySelectionA.Name = "weekdaySelectionA";
			this.weekdaySelectionA.Selection = 0;
			this.weekdaySelectionA.Size = new System.Drawing.Size(200, 64);
			this.weekdaySelectionA.TabIndex = 5;
			this.weekdaySelectionA.OnChanged += new System.EventHandler(this.weekdaySelectionA_OnChanged);
			// 
			// lblTime5
			// 
			this.lblTime5.Location = new System.Drawing.Point(0, 144);
			this.lblTime5.Name = "lblTime5";
			this.lblTime5.Size = new System.Drawing.Size(552, 64);
			this.lblTime5.TabIndex = 4;
			this.lblTime5.Text = "label1";
			// 
			// LstTimeFixed
			// 
			this.LstTimeFixed.Location = new System.Drawing.Point(144, 8);
			this.LstTimeFixed.Name = "LstTimeFixed";
			this.LstTimeFixed.Size = new System.Drawing.Size(80, 21);
			this.LstTimeFixed.TabIndex = 3;
			this.LstTimeFixed.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LstTimeFixed_KeyPress);
			this.LstTimeFixed.SelectedIndexChanged += new System.EventHandler(this.LstTimeFixed_SelectedIndexChanged);
			this.LstTimeFixed.Leave += new System.EventHandler(this.LstTimeFixed_Leave);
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
			// MailTime
			// 
			this.Name = "MailTime";
			this.Size = new System.Drawing.Size(608, 480);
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
		//-----------------------------------------------------------------------

		public override bool ValidatePage()
		{
			// Accepts every state. Typed times are checked earlier, in the KeyPress and Leave
			// handlers through checkTime.
			return true;
		}
		
		//----------------------------------------------------------------------
		protected override bool initPage() 
		{
			// Every MB variable on this page is addressed by this block number, so it must be set
			// before initStepTime runs.
			mbNo = int.Parse(step.BlockNo); 

			// Minimum page size given to the base class.
			minimumSize = new System.Drawing.Size(600,464);

			// Cleared first so no text from an earlier block remains. initStepTime sets the real
			// text.
			lblPicInfo.Text = "";
			
			// All three mode panels share one position. Only visibility, set in lstTimeBaChanged,
			// decides which panel is shown.
			fraTimeI.Location	= new System.Drawing.Point(16,56);
			fraTimeFI.Location	= new System.Drawing.Point(16,56);
			fraTimeA.Location	= new System.Drawing.Point(16,56);
			
			// Fills all lists and selections from the block's stored variables.
			initStepTime();

			return true;
		}
		
		//----------------------------------------------------------------------
		private void initStepTime() 
		{
			int dia;
			// The function set is looked up by the context namespace. It supplies the mode texts
			// and the "G" and "Q" version checks used below.
			MetScanPrMethods instance = (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods);

			// Read again on every call, including the repeat calls after a block rebuild.
			mbType = arg.Variables.GetVariable("MbType", "MB", mbNo).ValueInt;

			// This sets isEmail, isSMS and isWebVV from the file type. Only isWebVV is read on
			// this page.
			MetScanPrMethods.MailFileType(arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt, ref isEmail, ref isSMS, ref isWebVV);

			// Both weekday controls are initialized on every call. The control for the inactive
			// mode is set up too.
			weekdaySelectionFi.Init(arg.Dictionary);
			weekdaySelectionA.Init(arg.Dictionary);
			
			// The info text above the picture depends on the file type and, for the web portal, on
			// mbType.
			if (isWebVV) 
			{
				if(mbType == 4)
					lblPicInfo.Text = arg.Dictionary.Text("editor_sId_747");
				else
					lblPicInfo.Text = arg.Dictionary.Text("6439");
			}
			else 
			{
				lblPicInfo.Text = arg.Dictionary.Text("6287");
			}
			
			// The device type selects which bitmap is loaded from the DTM path. Any unlisted type
			// gets the last file.
			if(arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
				pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath,
                    "Bitmaps\\Pages\\PgMET391_Datenversand.png");
			else if(arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762")
				pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath,
                    "Bitmaps\\Pages\\PgPMobile_Datenversand.png");
			else
				pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath,
                    "Bitmaps\\Pages\\PgMET6xx_Datenversand.png");



			// Label texts come from the dictionary by id and replace the German designer texts.
			lblTime1.Text				= arg.Dictionary.Text("6300");
			lblTime2.Text				= arg.Dictionary.Text("6444");
			lblTime5.Text				= arg.Dictionary.Text("6325");
			lblTime7.Text				= arg.Dictionary.Text("6442");
			chkComplete.Text			= arg.Dictionary.Text("6443");
			lblDiff11.Text				= arg.Dictionary.Text("6440");
			lblTime11.Text				= arg.Dictionary.Text("6302");
			lblTime8.Text				= arg.Dictionary.Text("2073");

			// The web portal and devices that pass the "G" check get fixed time plus time window.
			// Other devices get fixed time plus hourly interval.
			if(isWebVV || instance.IsCompatibleVersion("G", arg.Variables))
			{

				// The interval mode is not offered in this branch. A block stored in interval mode
				// is first turned into a whole-day window, so that setListEx below can find a
				// matching item.
				if (arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt == mbBaIntervall) 
				{
					UpdateMbIntervall();
				}

				// The mode list is rebuilt from scratch on every call, so repeat calls do not add
				// duplicates.
				lstTimeBa.Items.Clear();
				// On this device the fixed time entry is left out while PmContinous is 2. The list
				// then holds only the time window entry.
				if (arg.Context.DeviceTypeId == "160763") // Pocket Master
				{
					if (arg.Variables.GetVariable("PmContinous").ValueInt != 2) // nicht wenn die Continous Funktion aktiv ist
					{
						addItemEx(lstTimeBa, instance.GetMbBaText(mbBaZeit, mbTime, mbNo, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId), mbBaZeit);
					}
				}
				else
				{
					addItemEx(lstTimeBa, instance.GetMbBaText(mbBaZeit, mbTime, mbNo, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId), mbBaZeit);
				}

				// The time window entry is added in every case in this branch.
				addItemEx(lstTimeBa,    instance.GetMbBaText(mbBaFenster, mbTime, mbNo, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId), mbBaFenster);

				// If MbModeSel matches no item, nothing is selected. listEx would then fail on a
				// null SelectedItem.
				setListEx(lstTimeBa, arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt);

				// Rebuilt on every call so the "Q" check decides again which short intervals
				// appear.
				lstTimeI.Items.Clear();

				// Values in lstTimeI are seconds, for example 3 hours = 10800. Values in
				// lstTimeIntervall are whole hours.
				if(instance.IsCompatibleVersion("Q", arg.Variables))
				{
					// Devices that pass the "Q" check also get 15 and 30 minute intervals (900 and
					// 1800 seconds) before the hourly ones.
					addItemEx(lstTimeI, "15 " + arg.Dictionary.Text("30116"), 900);
					addItemEx(lstTimeI, "30 " + arg.Dictionary.Text("30116"), 1800);
				}

				// One hour uses its own text id. The larger hour counts share text 6434.
				addItemEx(lstTimeI, "1 " + arg.Dictionary.Text("editor_sId_606") , 3600);
				addItemEx(lstTimeI, "2 " + arg.Dictionary.Text("6434"), 7200);
				addItemEx(lstTimeI, "3 " + arg.Dictionary.Text("6434"), 10800);
				addItemEx(lstTimeI, "6 " + arg.Dictionary.Text("6434"), 21600);
				addItemEx(lstTimeI, "8 " + arg.Dictionary.Text("6434"), 28800);
			
				// MbModeSel is read again here, after UpdateMbIntervall may have changed it to
				// mbBaFenster.
				if (arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt == mbBaFenster) 
				{
					// MbInterval is stored as a double in seconds. It is rounded so it can match
					// the integer item values exactly.
					setListEx(lstTimeI, (int) Math.Round(arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueDbl,0));

					// Setting Checked raises CheckedChanged only when the value really changes.
					// That handler then rewrites the start and stop times.
					if(CompleteDay()) 
					{
						chkComplete.Checked = true;
					}
					else 
					{
						chkComplete.Checked = false;
					}

					// MbWeekday is a bit mask that is handed to the weekday control unchanged.
					dia = arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt;
					weekdaySelectionFi.Selection	= dia;

					// These are made visible here. Other code on this page does not hide them.
					weekdaySelectionFi.Visible		= true;
					lblTime7.Visible				= true;
				}
				else 
				{
					// Any mode other than time window fills the fixed time list, including a
					// stored mode that matched no item in lstTimeBa.
					InitTimeFixed();
					dia = arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt;
					weekdaySelectionA.Selection		= dia;
				}
			}
			else
			{
				
				// Example text for the hourly interval panel.
				// lstTimeIntervall_SelectedIndexChanged replaces it once an interval is selected.
				lblTime6.Text				= arg.Dictionary.Text("6326");
				
				// The dictionary text has a "#" where the interval list sits. The padding spaces
				// make sure pos > 1 holds for any text that has a "#".
				String TextString			= " " + arg.Dictionary.Text("6288") + " ";

				// For a text "a # b", padded to " a # b ", pos is 3. The left label gets " a" and
				// the right label gets " b ".
				int pos = TextString.IndexOf("#");
				if(pos > 1)
				{
					// Text before the "#" goes to the left label and text after it to the right
					// label. The character just before the "#" is dropped.
					lblTime3.Text = TextString.Substring(0,pos-1);
					lblTime4.Text = TextString.Substring(pos+1);
				}

				// In this branch the modes offered are fixed time and hourly interval, with no
				// time window.
				lstTimeBa.Items.Clear();
		
				addItemEx(lstTimeBa, instance.GetMbBaText(mbBaZeit, mbTime, mbNo, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId), mbBaZeit);
				addItemEx(lstTimeBa, instance.GetMbBaText(mbBaIntervall, mbTime, mbNo, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId), mbBaIntervall);

				setListEx(lstTimeBa, arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt);

				lstTimeIntervall.Items.Clear();

				// Item values are hours. The label and the value are the same number.
				addItemEx(lstTimeIntervall, "1", 1);
				addItemEx(lstTimeIntervall, "2", 2);
				addItemEx(lstTimeIntervall, "3", 3);
				addItemEx(lstTimeIntervall, "6", 6);
				addItemEx(lstTimeIntervall, "8", 8);

				// Only interval mode selects an hour item here. Otherwise the fixed time list is
				// filled.
				if (arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt == mbBaIntervall) 
				{
					// This converts the stored seconds to hours for the list. For example, 7200.0
					// / 3600 gives item 2.
					setListEx(lstTimeIntervall,(int) Math.Round(arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueDbl/3600,0));
				}
				else 
				{
					// Fills the trigger time list and selects the stored MbTriggerTimeH and
					// MbTriggerTimeM.
					InitTimeFixed();
					dia = arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt;
					weekdaySelectionA.Selection		= dia;
				}
			}
		}

		//---------------photo------------------------------------------------
		private void lstTimeBaChanged() 
		{
			// The web portal branch switches only between time window and fixed time. The hourly
			// interval panel stays hidden.
			if(isWebVV)
			{
				// Reads the numeric mode of the selected item, so an item must be selected when
				// this runs.
				int lst = listEx(lstTimeBa);
				// Any selection other than time window shows the fixed time panel.
				if (lst == mbBaFenster) 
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

				// Rebuilding the block resets its variables. Values the user set elsewhere are
				// read here and written back after createBlock.
				int	MbFileType = arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt;
			
				// When initStepTime reselects the stored mode, the values are equal, so only panel
				// visibility changes and nothing is rebuilt.
				if (arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt != lst) 
				{
					// MbModeSel is set before createBlock. createBlock resets it, so it is also
					// set again and flagged below.
					arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt	= lst;

					// aktuelle Einstellungen sichern
					String  mbCbAssignment = "";
					// This default is used only when mbType is not 4, and then it is never written
					// back.
					int		mbMinTimeIntervall = 2;
					// For mbType 4 these two values are read before createBlock, which would
					// otherwise replace them.
					if(mbType == 4)
					{
						mbCbAssignment = arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).ValueStr;
						mbMinTimeIntervall = arg.Variables.GetVariable("MbMinTimeIntervall", "MB", mbNo).ValueInt;
					}

					if (lst == mbBaFenster) 
					{
						createBlock(mbNo, mbType, mbBaFenster);
					}
					else 
					{
						createBlock(mbNo, mbType, lst);
					}
				
					// sichern Einstellungen wieder herstellen
					arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = MbFileType;
					// MbAddress is set to the block number after the rebuild, not restored from an
					// earlier value.
					arg.Variables.GetVariable("MbAddress", "MB", mbNo).ValueInt = mbNo;
				
					// Aenderungsflag setzen 
					arg.Variables.GetVariable("MbModeSel", "MB", mbNo).SetOfflineChanged();
					// Flags are set for every value written above, so they count as changed
					// offline.
					arg.Variables.GetVariable("MbType", "MB", mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbFileType", "MB", mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbAddress", "MB", mbNo).SetOfflineChanged();

					// Restored only for mbType 4, the same condition under which they were read.
					if(mbType == 4)
					{
						arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).ValueStr = mbCbAssignment;
						arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbMinTimeIntervall", "MB", mbNo).ValueInt = mbMinTimeIntervall;
						arg.Variables.GetVariable("MbMinTimeIntervall", "MB", mbNo).SetOfflineChanged();
					}
					
					// The new time window gets start, stop, interval and weekday defaults. The
					// fixed time path sets only trigger time and weekdays.
					if (lst == mbBaFenster) 
					{
						
						// These are the defaults for a new time window: hourly, from 08:00 to
						// 18:00, with all seven weekday bits set (127).
						arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueDbl = 3600.0;
						arg.Variables.GetVariable("MbInterval", "MB", mbNo).SetOfflineChanged();

						arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).ValueInt = 8;
						arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).ValueInt = 0;
						arg.Variables.GetVariable("MbStartTimeS", "MB", mbNo).ValueInt = 0;
						
						arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbStartTimeS", "MB", mbNo).SetOfflineChanged();

						arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).ValueInt = 18;
						arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).ValueInt = 0;
						arg.Variables.GetVariable("MbStopTimeS", "MB", mbNo).ValueInt = 0;

						arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbStopTimeS", "MB", mbNo).SetOfflineChanged();
						
						arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt = 127;
						arg.Variables.GetVariable("MbWeekday", "MB", mbNo).SetOfflineChanged();
						// If the item is found and its index changes,
						// lstTimeI_SelectedIndexChanged runs. It finds MbInterval already at 3600
						// and so only refreshes the start list and example text.
						setListEx(lstTimeI, 3600);
					}
					else 
					{
						// This is the default for a new fixed time: 08:00 with weekday mask 62,
						// which has bits 1 to 5 set and bits 0 and 6 clear.
						arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt = 62;
						arg.Variables.GetVariable("MbWeekday", "MB", mbNo).SetOfflineChanged();

						arg.Variables.GetVariable("MbTriggerTimeH", "MB", mbNo).ValueInt = 8;
						arg.Variables.GetVariable("MbTriggerTimeM", "MB", mbNo).ValueInt = 0;
						arg.Variables.GetVariable("MbTriggerTimeS", "MB", mbNo).ValueInt = 0;

						arg.Variables.GetVariable("MbTriggerTimeH", "MB", mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbTriggerTimeM", "MB", mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbTriggerTimeS", "MB", mbNo).SetOfflineChanged();
					}
					// initStepTime rebuilds the lists for the new mode. It does not loop back,
					// because MbModeSel now equals the selection.
					initStepTime();
				}

			}
			else
			{

				// In this branch all three modes can be shown. The literal case values are the
				// mode codes.
				int lst = listEx(lstTimeBa);
				switch(lst) 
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
					// Mode 0 (fixed time) and any unknown code show the fixed time panel.
					default:
						fraTimeI.Visible = false;
						fraTimeA.Visible = true;
						fraTimeFI.Visible = false;
						break;
				}

				// This branch keeps a different set of values than the web portal branch:
				// separators, assignment and subject.
				String	MbPbAssignment	= arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr;
				int		MbFileType		= arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt;
				String	MbSeparatorDp	= arg.Variables.GetVariable("MbSeparatorDp", "MB", mbNo).ValueStr;
				String	MbSeparatorField= arg.Variables.GetVariable("MbSeparatorField", "MB", mbNo).ValueStr;
			
				// The same guard as in the web branch: a reselection of the stored mode during
				// initStepTime does not rebuild the block.
				if (arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt != lst) 
				{
					arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt	= lst;

					// The block is recreated for the new mode. The values saved above are written
					// back afterwards.
					createBlock(mbNo, mbType, lst);
				
					arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr	= MbPbAssignment;
					arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt		= MbFileType;
					arg.Variables.GetVariable("MbSeparatorDp", "MB", mbNo).ValueStr		= MbSeparatorDp;
					arg.Variables.GetVariable("MbSeparatorField", "MB", mbNo).ValueStr	= MbSeparatorField;
					arg.Variables.GetVariable("MbAddress", "MB", mbNo).ValueInt			= mbNo;
					// MbSubject is set to the block number, like MbAddress, not restored.
					arg.Variables.GetVariable("MbSubject", "MB", mbNo).ValueInt			= mbNo;
				
					arg.Variables.GetVariable("MbModeSel", "MB", mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbType", "MB", mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbFileType", "MB", mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbSeparatorDp", "MB", mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbSeparatorField", "MB", mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbAddress", "MB", mbNo).SetOfflineChanged();
					arg.Variables.GetVariable("MbSubject", "MB", mbNo).SetOfflineChanged();
				
					// Unlike the web branch, start and stop times are not set here. They keep the
					// values that createBlock wrote.
					if (lst == mbBaFenster) 
					{
						arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueDbl	= 3600.0;
						arg.Variables.GetVariable("MbInterval", "MB", mbNo).SetOfflineChanged();

						arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt	= 62;
						arg.Variables.GetVariable("MbWeekday", "MB", mbNo).SetOfflineChanged();
						// The selection goes through lstTimeI_SelectedIndexChanged if the index
						// changes, which also refreshes the example text.
						setListEx(lstTimeI,3600);
					}
					// A new interval block starts at 3600 seconds, shown as item 1 (one hour) in
					// lstTimeIntervall.
					if (lst == mbBaIntervall) 
					{
						arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueDbl	= 3600.0;
						arg.Variables.GetVariable("MbInterval", "MB", mbNo).SetOfflineChanged();

						setListEx(lstTimeIntervall,1);
					}
					// The fixed time default is 08:00 with weekday mask 62.
					if (lst == mbBaZeit) 
					{
						arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt	= 62;
						arg.Variables.GetVariable("MbWeekday", "MB", mbNo).SetOfflineChanged();

						arg.Variables.GetVariable("MbTriggerTimeH", "MB", mbNo).ValueInt	= 8;
						arg.Variables.GetVariable("MbTriggerTimeM", "MB", mbNo).ValueInt	= 0;
						arg.Variables.GetVariable("MbTriggerTimeS", "MB", mbNo).ValueInt	= 0;
						arg.Variables.GetVariable("MbTriggerTimeH", "MB", mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbTriggerTimeM", "MB", mbNo).SetOfflineChanged();
						arg.Variables.GetVariable("MbTriggerTimeS", "MB", mbNo).SetOfflineChanged();
					}
					// The lists are rebuilt for the new mode. MbModeSel now equals the selection,
					// so the reselection does not rebuild again.
					initStepTime();
				}
			}
		}

		//-----------------------------------------------------------------------
		private void InitTimeFixed() 
		{
			// index is the seconds-since-midnight value of each item and grows by 1800 per half
			// hour.
			int	min, index;

			// The stored trigger time as "HH:MM". Seconds are not shown and are not compared.
			String		TimeStr = arg.Variables.GetVariable("MbTriggerTimeH", "MB", mbNo).ValueInt.ToString("00") + ":" 
										+ arg.Variables.GetVariable("MbTriggerTimeM", "MB", mbNo).ValueInt.ToString("00");

			LstTimeFixed.Items.Clear();

			index = 0;
			bool isItem = false;

			for(int j=0; j<= 23; j++)
			{
				for(int v=1;v<=2;v++)
				{
					if(v==1)
						min = 0;
					else 
						min = 30;

					// The comparison is done on text. Both sides must use the same "00:00" format.
					if(j.ToString("00") + ":" + min.ToString("00") == TimeStr)
						isItem = true;

					// 48 items are added, 00:00 to 23:30, with values 0 to 84600.
					addItemEx(LstTimeFixed, j.ToString("00") + ":" + min.ToString("00"), index);

					// After the loop index is 48 × 1800 = 86400, the value given to an extra item
					// below.
					index += 1800;
				}
			}	

			// A stored time that is not on a half hour, for example 08:15, is added at the end
			// with value 86400, so it can still be shown and selected.
			if(!isItem)
			{
				addItemEx(LstTimeFixed, TimeStr, index);
			}

			// Selects by label. The stored time is always in the list by now, either as a
			// half-hour item or as the extra item.
			if(LstTimeFixed.Items.Count > 0) 
			{
				for (int j=0; j < LstTimeFixed.Items.Count ; j++) 
				{
					// Setting SelectedIndex raises LstTimeFixed_SelectedIndexChanged, which stores
					// the same time back and so does not flag anything.
					if(((SelctionListItem)LstTimeFixed.Items[j]).Label == TimeStr)
						LstTimeFixed.SelectedIndex = j;
				}
			}

		}

		//*************************************************************
		private bool CompleteDay() 
		{
			
			// Only 00:00 to 23:59 counts as a whole day. For example, 00:00 to 23:30 returns
			// false. Seconds are not checked.
			if(arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).ValueInt != 0 ||
				arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).ValueInt != 0)
			{
				return false;
			}
			else if(arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).ValueInt  != 23 ||
				arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).ValueInt  != 59 )
			{
				return false;
			}

			return true;
		}

		//*************************************************************
		private void UpdateMbIntervall() {
			// Turns a block stored in hourly interval mode into a whole-day time window. Values
			// are saved, the block is rebuilt, and the values are then restored.
			String	MbPbAssignment	= arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr;
			// File type and interval are carried over as strings here. Other code reads them as
			// int and double.
			String	MbFileType		= arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueStr;
			String	MbSeparatorDp	= arg.Variables.GetVariable("MbSeparatorDp", "MB", mbNo).ValueStr;
			String	MbSeparatorField= arg.Variables.GetVariable("MbSeparatorField", "MB", mbNo).ValueStr;
			String  MbInterval		= arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueStr;

			
			// The builder works on the page's variables and parameter list, so the block variables
			// are replaced in place.
			BlockBuilder bldBlock = new BlockBuilder(arg.Variables,arg.ParameterList);

			// Unlike createBlock, the block definition here is fixed and does not depend on
			// mbType.
			bldBlock.CreateBlock(mbNo, new BlockDefMBTimeIntervall(), InstanceDataStatusTypes.validModified);
			
			arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr	= MbPbAssignment;
			arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueStr		= MbFileType;
			arg.Variables.GetVariable("MbSeparatorDp", "MB", mbNo).ValueStr		= MbSeparatorDp;
			arg.Variables.GetVariable("MbSeparatorField", "MB", mbNo).ValueStr	= MbSeparatorField;
			// Address and subject are set to the block number rather than restored.
			arg.Variables.GetVariable("MbAddress", "MB", mbNo).ValueInt			= mbNo;
			arg.Variables.GetVariable("MbSubject", "MB", mbNo).ValueInt			= mbNo;
			// The mode is forced to time window, so the caller's next read of MbModeSel finds
			// mbBaFenster.
			arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt			= mbBaFenster;
			// The interval is restored after the rebuild, so the hourly value carries over as the
			// window interval.
			arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueStr		= MbInterval;
		
			arg.Variables.GetVariable("MbModeSel", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbType", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbFileType", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbSeparatorDp", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbSeparatorField", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbAddress", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbSubject", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbInterval", "MB", mbNo).SetOfflineChanged();
			
			// Mask 127 sets all seven weekday bits. Together with 00:00 to 23:59 this makes
			// CompleteDay return true.
			arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt		= 127;
			arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).ValueInt	= 0;
			arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).ValueInt	= 0;
			arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).ValueInt	= 23;
			arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).ValueInt	= 59;
			
			arg.Variables.GetVariable("MbWeekday", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).SetOfflineChanged();
			arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).SetOfflineChanged();
		}

		//-----------------------------------------------------------------------
		private void InitTimeIVon() 
		{
			int	min;

			// The interval in whole hours, truncated. For example, 900 seconds gives 0, so the
			// list runs up to 23:30, and 10800 gives 3, so it stops at 20:30.
			int tmp = (int) (arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueDbl/3600);
			// The stored start time as "HH:MM". It is compared by text with each generated entry.
			String TimeStr = arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).ValueInt.ToString("00") + ":" + arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).ValueInt.ToString("00");

			// Both lists are cleared. The stop list is refilled only when lstVonTimeChanged runs,
			// which selecting a start item below triggers.
			lstTimeVon.Items.Clear();
			lstTimebis.Items.Clear();

			int index = 0;
			bool isItem = false;
			
			// This stops at hour 23 minus the interval in whole hours. For example, with 7200
			// seconds the last entry is 21:30.
			for(int j=0; j<= (23-tmp); j++)
			{
				for(int v=1;v<=2;v++)
				{
					if(v==1)
						min = 0;
					else 
						min = 30;

					if(j.ToString("00") + ":" + min.ToString("00") == TimeStr)
						isItem = true;

					addItemEx(lstTimeVon, j.ToString("00") + ":" + min.ToString("00"), index);

					// Item values are seconds since midnight, 1800 apart.
					index += 1800;
				}
			}	
			
			// The stored start is not on the half-hour grid or lies beyond the loop's last hour.
			if(!isItem)
			{
				// 86340 seconds is 23:59, the latest time of day the window can reach.
				int timeSum = arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).ValueInt * 3600 + arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).ValueInt * 60 + arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueInt;

				// For example, 08:15 with 3600 seconds gives 29700 + 3600 = 33300, which is within
				// the day, so "08:15" is added as it stands.
				if(timeSum <= 86340)
				{
					addItemEx(lstTimeVon, TimeStr, index);
				}
				else
				{
					// A start time that would overshoot is pulled back to 23:59 minus the
					// interval. For example, 23:30 with 3600 seconds becomes 82740 = 22:59.
					timeSum = 86340 - arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueInt;
					int hourTemp = timeSum / 3600;
					// For 82740: 82740 / 3600 = 22 and 82740 / 60 = 1379, minus 22 × 60 = 1320,
					// gives 59, so the text is "22:59".
					int minTemp = timeSum / 60 - hourTemp*60;
					TimeStr = hourTemp.ToString("00") + ":" + minTemp.ToString("00");

					// The extra item gets the next grid value, not the seconds of its own time.
					// Handlers read the time from the text, not from this value.
					addItemEx(lstTimeVon, TimeStr, index);
				}
			}

			// Matching uses the item's ToString, while InitTimeFixed compares Label.
			if(lstTimeVon.Items.Count > 0) 
			{
				for (int j=0; j < lstTimeVon.Items.Count ; j++) 
				{
					// A change of selection raises lstTimeVon_SelectedIndexChanged, which stores
					// the start time and rebuilds the stop list.
					if(lstTimeVon.Items[j].ToString() == TimeStr)
						lstTimeVon.SelectedIndex = j;
				}
			}
		}

		//-----------------------------------------------------------------------
		private void InitTimeIBis() 
		{
			int tmp			= arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueInt / 3600;
			int hour		= 0;
			int minute		= 0;
			// The stored stop time as "HH:MM". It is compared by text with each generated end
			// time.
			String TimeStr	= arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).ValueInt.ToString("00") + ":" + arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).ValueInt.ToString("00");

			// The return value is ignored. If the text cannot be split, hour and minute stay 0 and
			// the list starts at midnight plus one interval.
			if(GetTime(lstTimeVon, ref hour, ref minute ))
			{
			}

			// The first possible end is one interval after the start. For example, 08:00 with 3600
			// seconds gives 28800 + 3600 = 32400, which is 09:00.
			int timeSum = hour * 3600 + minute * 60 + arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueInt;

			lstTimebis.Items.Clear();

			bool isItem = false;


			int x = arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueInt;

			// A zero or negative interval would make the loop below never end, so the step is at
			// least one second.
			if(x <= 0)
				x= 1;

			// For example, a start at 08:00 with 7200 seconds gives 10:00, 12:00 and so on up to
			// 22:00. 24:00 (86400) is above 86340 and is left out.
			for(int j=timeSum; j<= 86340; j+=x)
			{
				int hourTemp = j / 3600;
				// Minutes are whole minutes left after the hours. Any seconds in j are dropped
				// from the label.
				int minTemp = j / 60 - hourTemp*60;

				if(hourTemp.ToString("00") + ":" + minTemp.ToString("00") == TimeStr)
					isItem = true;

				// The item value is the end time in seconds since midnight.
				addItemEx(lstTimebis, hourTemp.ToString("00") + ":" + minTemp.ToString("00"), j);
			}

			if(isItem)
			{
				// Selecting the stored stop time raises lstTimebis_SelectedIndexChanged, which
				// finds the same values and writes nothing.
				setListEx(lstTimebis, TimeStr);
			}
			else 
			{
				// If the stored stop time is not one of the reachable end times, the earliest one
				// is chosen. Its SelectedIndexChanged handler then stores that time.
				if(lstTimebis.Items.Count > 0) 
				{
					lstTimebis.SelectedIndex = 0;
				}
			}
		}

		//----------------------------------------------------------------------
		private void createBlock(int mbNo, int MbType, int mbMode) 
		{
			// A new builder is made per call. It works on the page's variables and parameter list.
			BlockBuilder bldBlock = new BlockBuilder(arg.Variables, arg.ParameterList); 
		
			// GetNewMbBlock picks the block layout from the type and mode. The new block is
			// created with offline status.
			bldBlock.CreateBlock(mbNo, MetScanPrMethods.GetNewMbBlock(MbType, mbMode), InstanceDataStatusTypes.validModified);
		}
		
		//--- aenderung fr von (photo) -------- --------------------------------
		
		private void lstVonTimeChanged() 
		{
			// Reads the start from the start list's text, pulls it back if start plus interval
			// passes 23:59, stores it and then rebuilds the stop list.
			int hour = 0;
			int minute = 0;

			InstanceVariable vt = null;

			// If the text cannot be split, hour and minute stay 0 and the start becomes 00:00.
			if(GetTime(lstTimeVon, ref hour, ref minute ))
			{
			}

			// All further work is done only when the MbInterval variable exists for this block.
			if ((vt = arg.Variables.GetVariable("MbInterval", "MB", mbNo)) != null) 
			{

				// The end of the first interval, in seconds since midnight.
				int x = hour * 3600 + minute * 60 + arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueInt;

				// For example, 22:30 with 7200 seconds gives 81000 + 7200 = 88200, which is more
				// than 86340. The start becomes 86340 − 7200 = 79140, that is 21:59.
				if(x>86340)
				{
					x = 86340 - arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueInt;
					hour = x / 3600;
					minute = x / 60 - hour*60;

					String sMvTxt =  hour.ToString("00") + ":" + minute.ToString("00");
					bool found = false;
					// If the item is found and its index changes, this method runs again through
					// the SelectedIndexChanged handler. The clamped time plus the interval is
					// exactly 86340, so it is not clamped again.
					found = setListEx(lstTimeVon,sMvTxt);
					if(!found)
					{
						// A clamped time that is not on a half hour is not in the list. It is
						// written into the text box instead.
						lstTimeVon.Text = sMvTxt;
					}
				}

				// Hour and minute are written only when they differ, so a repeat call does not
				// flag unchanged values.
				if (arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).ValueInt != hour) 
				{
					arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).ValueInt = hour;
					arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).SetOfflineChanged();
				}

				if (arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).ValueInt != minute) 
				{
					arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).ValueInt = minute;
					arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).SetOfflineChanged();
				}

				// The stop list depends on the new start, so it is rebuilt after the start is
				// stored.
				InitTimeIBis();
			}
		}

		//---- ---------------------------
		private bool GetTime(ComboBox lst, ref int hr, ref int min) 
		{
			// Works on the combo box text, not on its selected item, so both typed and selected
			// times are read.
			String TimeStr = lst.Text;

			// Text shorter than two characters returns false, and the caller's hr and min keep
			// their values.
			if ((TimeStr.Length >= 2) )
			{
				int i = TimeStr.IndexOf(":");

				if(i!=0)
				{
					// Text before the first colon is the hour and the rest is the minute. For
					// example, "08:30" gives 8 and 30.
					hr = int.Parse(TimeStr.Substring(0,i));
					min = int.Parse(TimeStr.Substring(i+1));
					return true;
				}
			}
			return false;
		}


		//-- pageutil ---- ---------------------------
		private void addItemEx(ComboBox lst, String label, int val) 
		{
			// Each list item pairs a numeric value with the label shown in the list.
			SelctionListItem newItem = new SelctionListItem(val, label);

			lst.Items.Add(newItem);
		}

		//--- pageutil --- ---------------------------
		private bool setListEx(ComboBox lst, int val ) 
		{
			// The first item with the value is selected. Setting SelectedIndex raises the list's
			// SelectedIndexChanged handler if the index changes.
			for(int i = 0; i < lst.Items.Count ; i++) 
			{
				if (((SelctionListItem)lst.Items[i]).NumValue == val) 
				{
					lst.SelectedIndex = i;
					return true;
				}
			}

			// No match leaves the current selection as it is.
			return false;
		}

		//--- pageutil --- ---------------------------
		private bool setListEx(ComboBox lst, String text){

			// The same as the numeric overload, but it matches the label text exactly, for example
			// "09:00".
			for(int i = 0; i < lst.Items.Count ; i++) 
			{
				if( ((SelctionListItem) lst.Items[i]).Label == text) 
				{
					lst.SelectedIndex = i;
					return true;
				}
			}
			return false;
		}

		//--- pageutil --- ---------------------------
		private int listEx(ComboBox lst) 
		{
			// Returns the numeric value of the selected item. It needs an item to be selected.
			return (((SelctionListItem) lst.SelectedItem).NumValue);
		}
			

		//---- events----------------------------------------------------------
		private void lstTimeBa_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Raised by user choice and by setListEx calls in initStepTime, which lstTimeBaChanged
			// handles through its MbModeSel guard.
			lstTimeBaChanged();
		}

		//------------------------------------------------------------------------
		private void lstTimeI_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The selected interval in seconds, for example 3600 for one hour.
			int setVal = listEx(lstTimeI);

			// MbInterval is written only when it changes, so that reselecting the same item during
			// a rebuild does not mark the variable as changed.
			if(arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueInt != setVal)
			{
				arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueInt = setVal;
				arg.Variables.GetVariable("MbInterval", "MB", mbNo).SetOfflineChanged();
			}
			// An interval of one day forces whole-day mode and hides the checkbox. Any other value
			// shows it again.
			if(setVal == 86400)
			{
				chkComplete.Checked = true;
				chkComplete.Visible = false;
			}
			else
				chkComplete.Visible = true;


			// The start list is rebuilt only for a partial window, because its range depends on
			// the interval. In a whole-day window the start list is hidden.
			if(! CompleteDay())                                        
			{
				// This is skipped while the window is 00:00 to 23:59.
				InitTimeIVon();
			}

			String sEtTxt = "";

			// These cases show example send times for the example text. Values without a case
			// leave the text empty.
			switch(listEx(lstTimeI))
			{
				case 900:
					sEtTxt = "0,0.15,0.30,0.45, ...";
					break;
				case 1800:
					sEtTxt = "0,0.30,1.00,1.30, ...";
					break;
				case 3600:
					sEtTxt = "0,1,2,3,4, ...";
					break;
				case 7200:
					sEtTxt = "0,2,4,6,8, ...";
					break;
				case 10800:
					sEtTxt = "0,3,6,9,12, ...";
					break;
				case 14400:
					sEtTxt = "0,4,8,12, ...";
					break;
				case 21600:
					sEtTxt = "0,6,12,18";
					break;
				case 28800:
					sEtTxt = "0,8,16";
					break;
				case 43200:
					sEtTxt = "0,12";
					break;
			}

			// The example text is given as an argument to dictionary text 6326.
			lblTime6.Text = arg.Dictionary.Text("6326", sEtTxt);
		}

		//------------------------------------------------------------------------
		private void lstTimeVon_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Raised by user choice and by selections made in InitTimeIVon and lstVonTimeChanged.
			lstVonTimeChanged();
		}

		//-- aenderung fr bis --- ---------------------------------------------------------
		private void lstTimebis_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int sT_Tf_Hr = 0;
			int sT_Tf_Mi = 0;

			// If the text cannot be split, 00:00 is stored as the stop time.
			if(GetTime(lstTimebis, ref sT_Tf_Hr, ref sT_Tf_Mi ))
			{
			}

			// Each part is written and flagged only when it differs from the stored value.
			if (arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).ValueInt != sT_Tf_Hr) 
			{
				arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).ValueInt = sT_Tf_Hr;
				arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).SetOfflineChanged();
			}

			if (arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).ValueInt != sT_Tf_Mi) 
			{
				arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).ValueInt = sT_Tf_Mi;
				arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).SetOfflineChanged();
			}

		}

		// ganztaegig
		private void chkComplete_CheckedChanged(object sender, System.EventArgs e)
		{
			// Checking the box forces 00:00 to 23:59, which CompleteDay recognizes. Unchecking
			// restores the 08:00 to 18:00 default, not the earlier user window.
			if (chkComplete.Checked) 
			{
				// The start and stop lists and their labels are hidden, because the window is the
				// whole day.
				lstTimeVon.Visible = false;
				lstTimebis.Visible = false;
				lblTime11.Visible = false;
				lblTime8.Visible = false;

				// These values are written and flagged even if they already match.
				arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).ValueInt = 0;
				arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).ValueInt = 0;
				arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).ValueInt = 23; 
				arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).ValueInt = 59; 

				arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).SetOfflineChanged();
			}
			else 
			{
				// The start and stop lists and their labels are shown again.
				lstTimebis.Visible = true;
				lstTimeVon.Visible = true;
				lblTime11.Visible = true;
				lblTime8.Visible = true;

				arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).ValueInt = 8;
				arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).ValueInt = 0;
				arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).ValueInt = 18; 
				arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).ValueInt = 0; 

				arg.Variables.GetVariable("MbStartTimeH", "MB", mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStartTimeM", "MB", mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStopTimeH", "MB", mbNo).SetOfflineChanged();
				arg.Variables.GetVariable("MbStopTimeM", "MB", mbNo).SetOfflineChanged();

				// Rebuilding the start list selects 08:00 if it is in the list, and that cascades
				// into rebuilding the stop list with 18:00 selected if reachable.
				InitTimeIVon();
			}
			
		}

		//------------------------------------------------------------------------
		private void lstTimeIntervall_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Stays empty when the hour value has no case below.
			String buffer = "";
			// The list holds hours. MbInterval is stored in seconds, for example item 6 gives
			// 21600.
			int setVal = listEx(lstTimeIntervall) * 3600 ;

			if(arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueInt != setVal)
			{
				arg.Variables.GetVariable("MbInterval", "MB", mbNo).ValueInt = setVal;
				arg.Variables.GetVariable("MbInterval", "MB", mbNo).SetOfflineChanged();
			}
			// Hour values 4 and 12 have cases here but are not added to the list in initStepTime.
			switch(listEx(lstTimeIntervall))
			{
				case 1:
					buffer = "0,1,2,3,4, ...";
					break;
				case 2:
					buffer = "0,2,4,6,8, ...";
					break;
				case 3:
					buffer = "0,3,6,9,12, ...";
					break;
				case 4:
					buffer = "0,4,8,12, ...";
					break;
				case 6:
					buffer = "0,6,12,18";
					break;
				case 8:
					buffer = "0,8,16";
					break;
				case 12:
					buffer = "0,12";
					break;
			}

			// Dictionary text 6326 with the example hours as its argument, the same text lstTimeI
			// uses.
			lblTime6.Text = arg.Dictionary.Text("6326", buffer);

		}


		//***********************************************************************
		//************* LstTimeFixed ********************************************
		//***********************************************************************
		//------------------------------------------------------------------------
		private void LstTimeFixed_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Raised by user selection, by InitTimeFixed and by the fallback selection in the
			// KeyPress and Leave handlers.
			LstTimeFixedChanged();
		}

		//------------------------------------------------------------------------
		private void LstTimeFixed_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// 13 is the Enter key. A typed time is checked only on Enter or when the field loses
			// focus. An invalid entry falls back to the first list item.
			if(e.KeyChar == 13)
			{
				// checkTime writes the normalized text into the box first. LstTimeFixedChanged
				// then reads that text.
				if (checkTime(LstTimeFixed.Text, LstTimeFixed)) 
				{
					LstTimeFixedChanged();
				}
				else 
				{
					if(LstTimeFixed.Items.Count > 0) 
					{
						// Falls back to the first item (00:00). Its SelectedIndexChanged handler
						// stores that time if the index changes.
						LstTimeFixed.SelectedIndex = 0;
					}
				}
			}
		}

		//------------------------------------------------------------------------
		private void LstTimeFixed_Leave(object sender, System.EventArgs e)
		{
			// The same check as on Enter, so a typed time is stored or replaced when focus leaves
			// the box.
			if (checkTime(LstTimeFixed.Text, LstTimeFixed)) 
			{
				LstTimeFixedChanged();
			}
			else 
			{
				if(LstTimeFixed.Items.Count > 0) 
				{
					LstTimeFixed.SelectedIndex = 0;
				}
			}
		}

		//------------------------------------------------------------------------
		private void LstTimeFixedChanged() 
		{

			// Stores the trigger hour and minute from the list's text. MbTriggerTimeS is not
			// changed.
			int sT_Tf_Hr = 0;
			int sT_Tf_Mi = 0;

			// If the text cannot be split, 00:00 is stored.
			if(GetTime(LstTimeFixed, ref sT_Tf_Hr, ref sT_Tf_Mi ))
			{
			}

			if (arg.Variables.GetVariable("MbTriggerTimeH", "MB", mbNo).ValueInt != sT_Tf_Hr) 
			{
				arg.Variables.GetVariable("MbTriggerTimeH", "MB", mbNo).ValueInt = sT_Tf_Hr;
				arg.Variables.GetVariable("MbTriggerTimeH", "MB", mbNo).SetOfflineChanged();
			}

			if (arg.Variables.GetVariable("MbTriggerTimeM", "MB", mbNo).ValueInt != sT_Tf_Mi) 
			{
				arg.Variables.GetVariable("MbTriggerTimeM", "MB", mbNo).ValueInt = sT_Tf_Mi;
				arg.Variables.GetVariable("MbTriggerTimeM", "MB", mbNo).SetOfflineChanged();
			}
		}


		//------------------------------------------------------------------------
		private void weekdaySelectionFi_OnChanged(object sender, EventArgs e)
		{
			// Both weekday controls write the same MbWeekday variable. Only the one on the visible
			// panel is meant to be used.
			int setVal = weekdaySelectionFi.Selection;

			if(arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt != setVal)
			{
				arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt = setVal;
				arg.Variables.GetVariable("MbWeekday", "MB", mbNo).SetOfflineChanged();
			}
		}
		//------------------------------------------------------------------------
		private void weekdaySelectionA_OnChanged(object sender, EventArgs e)
		{
			// The fixed time panel's weekday mask, stored only when it changed.
			int setVal = weekdaySelectionA.Selection;

			if(arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt != setVal)
			{
				arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt = setVal;
				arg.Variables.GetVariable("MbWeekday", "MB", mbNo).SetOfflineChanged();
			}
		}

		//**************************************************
		private void lstTimeVon_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter key. The same validation as for the trigger time list.
			if(e.KeyChar == 13)
			{
				// On success the start is stored and the stop list rebuilt. An invalid entry falls
				// back to 00:00 below.
				if (checkTime(lstTimeVon.Text, lstTimeVon)) 
				{
					lstVonTimeChanged();
				}
				else 
				{
					if(lstTimeVon.Items.Count > 0) 
					{
						lstTimeVon.SelectedIndex = 0;
					}
				}
			}
		}

		//------------------------------------------------------------------------
		private void lstTimeVon_Leave(object sender, System.EventArgs e)
		{
			// Validates the typed start when focus leaves the box.
			if (checkTime(lstTimeVon.Text, lstTimeVon)) 
			{
				lstVonTimeChanged();
			}
			else 
			{
				if(lstTimeVon.Items.Count > 0) 
				{
					lstTimeVon.SelectedIndex = 0;
				}
			}
		}

		//------------------------------------------------------------------------
		private bool checkTime(String tstr, ComboBox lst)
		{
			// lh and lm start at −1, so a failed parse also fails the range check below.
			bool ok = true;
			int lh = -1;
			int lm = -1;

			// The text must contain exactly one colon. For example, "8:5" splits into "8" and "5".
			String [] parts = tstr.Split(new Char[] {':'});

			if(parts.Length == 2)
			{
				try 
				{
					// Parse errors, such as letters or an empty part, are caught and mark the time
					// invalid.
					lh = Int32.Parse(parts[0]);
					lm = Int32.Parse(parts[1]);
				}
				catch 
				{
					ok = false;
				}
			
				// The hour must be 0 to 23 and the minute 0 to 59. For example, "24:00" and
				// "12:60" are rejected.
				if(lh<0 || lh>23 || lm<0 || lm>59)
				{
					ok = false;
				}
			}
			else
				ok = false;

			if(ok) 
			{
				// A valid time is written back as "HH:MM". For example, "8:5" becomes "08:05".
				lst.Text = lh.ToString("00") + ":" + lm.ToString("00");
			}
			else 
			{
				// An invalid time shows a message box through the frame application and leaves the
				// text as typed. The caller then resets the selection.
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("21"));
			}
			return ok;
		}

		/// <summary>
		/// The layout is recomputed on each resize from the current page width.
		/// </summary>
		private void MailTime_Resize(object sender, System.EventArgs e)
		{
			// The panels and the trigger list are aligned to the second tab stop of the embedded
			// width, so the layout follows the page width.
			int tab		= SpecialPage.EmbeddedControlWidth(Width);
			// The left edge is the second entry of GetTabPositions plus the page's left field
			// margin.
			int left	= sgControls.sgBaseControl.GetTabPositions(tab,24)[1] + SpecialPage.FieldsMarginLeft;

			fraTimeFI.Left	= left;
			fraTimeI.Left	= left; 
			fraTimeA.Left	= left;

			lblTime1.Left	= left;
			// The mode list sits 144 pixels right of its label, the same column the panels use for
			// their inputs.
			lstTimeBa.Left	= left +144; 

		}
	}
}
