/*
 * Shows echo curve files in a Windows Forms window. An echo manager opens a file and supplies
 * shots, a curve view control draws the current shot, and an echo table below lists that shot's
 * echo data. The curve view requests navigation, file, comment, sensor info and print actions
 * through events, and each handler forwards to the echo manager. Opening a file reads the sensor
 * info and sets the context's platform, which can replace the curve control with a P2 or a P3
 * variant and rewire all its events. The display unit is kept in step across the curve, the table
 * headline, the menu and a settings object that is loaded from an XML file under common
 * application data and saved on close. The window can also build a trend from all shots, open it
 * in the MDI parent, and jump to a shot by number or by date and time.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;

namespace MultiView
{
	/// <summary>
	/// Anzeige von Echokurvendateien.
	/// </summary>
	public class EchoViewer : System.Windows.Forms.Form, IViewerClientWindow
	{
		/// <summary>
		/// Unit codes handed to the curve view, the echo table, UnitList and UnitConversionTable;
		/// the unit menu offers only feet and meter, and the centimeter code is used only as the
		/// alternate unit in the P2 table headline.
		/// </summary>
		private const int UnitFeet = 44;
		private const int UnitMeter = 45;
		private const int UnitCentimeter = 48;
		/// <summary>
		/// Passed to the UnitList constructor when SetTableHeadline looks up unit texts.
		/// </summary>
		private const int UnitListShortText = 2;
		/// <summary>
		/// Trend status written for a shot whose distance status is neither 0 nor 3; those two
		/// statuses write 0 instead.
		/// </summary>
		private const int TrendStatusBad = 8192;

		/// <summary>
		/// Created lazily on the first file open and null until then, which is why most curve event
		/// handlers check it and return a default value.
		/// </summary>
		ZALVAREN.EddDtmSuite.Runtime.EchoManager echoManager;
		/// <summary>
		/// Either a CurveView or a CurveViewP3; ChangeCurvePlattform disposes and replaces it, so
		/// no other reference to the old control should be kept.
		/// </summary>
		ICurveViewBase curve;
		TextProvider dictionary;		
		DtmContext context;
		EchoTable echoTable;
		/// <summary>
		/// While false, shots raised by the echo manager are not passed to the curve; the
		/// goto-by-date handlers clear it for the duration of the search.
		/// </summary>
		bool m_bShowEchocurveEnabled;
		/// <summary>
		/// Trend window built from this file, or null; while it is set, Goto Trend is enabled and
		/// Generate Trend is disabled, and TrendClosed resets all three.
		/// </summary>
		TrendViewer m_tvEchoTrend;
		/// <summary>
		/// Echo id last selected in the curve, reapplied to the table after a unit change redraws
		/// it; -1 until a selection is made.
		/// </summary>
		int m_iSelectedElement;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miSpeed;
		private System.Windows.Forms.MenuItem miSpeedSlow;
		private System.Windows.Forms.MenuItem miSpeedMedium;
		private System.Windows.Forms.MenuItem miSpeedFast;
		private System.Windows.Forms.MenuItem miZoomSettings;
		private System.Windows.Forms.Panel panelCurve;
		private System.Windows.Forms.Panel panelEchoData;
		private System.Windows.Forms.MenuItem miGenerateTrend;
		private System.Windows.Forms.MenuItem miGoto;
		private System.Windows.Forms.MenuItem miGotoTrend;
		private System.Windows.Forms.Panel panelGotoDateTime;
		private System.Windows.Forms.Label labelGotoDate;
		private System.Windows.Forms.Button buttonGotoOk;
		private System.Windows.Forms.DateTimePicker dtpGotoTime;
		private System.Windows.Forms.DateTimePicker dtpGotoDate;
		private System.Windows.Forms.Button buttonGotoCancel;
		private System.Windows.Forms.Button buttonGotoTransfer;
		private System.Windows.Forms.Label labelGotoTime;
		private System.Windows.Forms.NumericUpDown numericUpDownCurve;
		private System.Windows.Forms.MenuItem miGotoDateTime;
		private System.Windows.Forms.MenuItem miGotoCurveNo;
		private System.Windows.Forms.Label labelCurveNo;
		private System.Windows.Forms.MenuItem miView;
		private System.Windows.Forms.MenuItem miOptions;
		private System.Windows.Forms.MenuItem miPrint;
		private System.Windows.Forms.MenuItem miUnit;
		private System.Windows.Forms.MenuItem miUnitM;
		private System.Windows.Forms.MenuItem miUnitFt;
		private System.Windows.Forms.Label labelGotoDateTime;
        private Panel panelGotoCurve;
        private Button buttonCurveOk;
        private Button buttonCurveCancel;
        private Button buttonCurveTransfer;
        private Label labelGotoCurve;
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Designer setup runs first because AddInit places the table and the curve into panels
		/// that InitializeComponent creates.
		/// </summary>
		public EchoViewer()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

			AddInit();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only designer components are disposed here; the curve view and echo table are child
			// controls of the panels and are disposed with the form's controls.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EchoViewer));
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.miSpeed = new System.Windows.Forms.MenuItem();
            this.miSpeedSlow = new System.Windows.Forms.MenuItem();
            this.miSpeedMedium = new System.Windows.Forms.MenuItem();
            this.miSpeedFast = new System.Windows.Forms.MenuItem();
            this.miView = new System.Windows.Forms.MenuItem();
            this.miPrint = new System.Windows.Forms.MenuItem();
            this.miZoomSettings = new System.Windows.Forms.MenuItem();
            this.miUnit = new System.Windows.Forms.MenuItem();
            this.miUnitM = new System.Windows.Forms.MenuItem();
            this.miUnitFt = new System.Windows.Forms.MenuItem();
            this.miGoto = new System.Windows.Forms.MenuItem();
            this.miGotoTrend = new System.Windows.Forms.MenuItem();
            this.miGotoDateTime = new System.Windows.Forms.MenuItem();
            this.miGotoCurveNo = new System.Windows.Forms.MenuItem();
            this.miOptions = new System.Windows.Forms.MenuItem();
            this.miGenerateTrend = new System.Windows.Forms.MenuItem();
            this.panelCurve = new System.Windows.Forms.Panel();
            this.panelGotoCurve = new System.Windows.Forms.Panel();
            this.labelGotoCurve = new System.Windows.Forms.Label();
            this.numericUpDownCurve = new System.Windows.Forms.NumericUpDown();
            this.labelCurveNo = new System.Windows.Forms.Label();
            this.buttonCurveOk = new System.Windows.Forms.Button();
            this.buttonCurveCancel = new System.Windows.Forms.Button();
            this.buttonCurveTransfer = new System.Windows.Forms.Button();
            this.panelGotoDateTime = new System.Windows.Forms.Panel();
            this.labelGotoDateTime = new System.Windows.Forms.Label();
            this.labelGotoDate = new System.Windows.Forms.Label();
            this.buttonGotoOk = new System.Windows.Forms.Button();
            this.dtpGotoTime = new System.Windows.Forms.DateTimePicker();
            this.dtpGotoDate = new System.Windows.Forms.DateTimePicker();
            this.buttonGotoCancel = new System.Windows.Forms.Button();
            this.buttonGotoTransfer = new System.Windows.Forms.Button();
            this.labelGotoTime = new System.Windows.Forms.Label();
            this.panelEchoData = new System.Windows.Forms.Panel();
            this.panelCurve.SuspendLayout();
            this.panelGotoCurve.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCurve)).BeginInit();
            this.panelGotoDateTime.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miSpeed,
            this.miView,
            this.miGoto,
            this.miOptions});
            // 
            // miSpeed
            // 
            this.miSpeed.Index = 0;
            this.miSpeed.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miSpeedSlow,
            this.miSpeedMedium,
            this.miSpeedFast});
            this.miSpeed.Text = "Speed";
            this.miSpeed.Visible = false;
            // 
            // miSpeedSlow
            // 
            this.miSpeedSlow.Index = 0;
            this.miSpeedSlow.RadioCheck = true;
            this.miSpeedSlow.Text = "Slow";
            this.miSpeedSlow.Click += new System.EventHandler(this.miSpeedSlow_Click);
            // 
            // miSpeedMedium
            // 
            this.miSpeedMedium.Index = 1;
            this.miSpeedMedium.RadioCheck = true;
            this.miSpeedMedium.Text = "Medium";
            this.miSpeedMedium.Click += new System.EventHandler(this.miSpeedMedium_Click);
            // 
            // miSpeedFast
            // 
            this.miSpeedFast.Checked = true;
            this.miSpeedFast.Index = 2;
            this.miSpeedFast.RadioCheck = true;
            this.miSpeedFast.Text = "Fast";
            this.miSpeedFast.Click += new System.EventHandler(this.miSpeedFast_Click);
            // 
            // miView
            // 
            this.miView.Index = 1;
            this.miView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miPrint,
            this.miZoomSettings,
            this.miUnit});
            this.miView.Text = "Ansicht";
            // 
            // miPrint
            // 
            this.miPrint.Index = 0;
            this.miPrint.Text = "Drucken";
            this.miPrint.Click += new System.EventHandler(this.miPrint_Click);
            // 
            // miZoomSettings
            // 
            this.miZoomSettings.Index = 1;
            this.miZoomSettings.Text = "Zoomeinstellung";
            this.miZoomSettings.Click += new System.EventHandler(this.miZoomSettings_Click);
            // 
            // miUnit
            // 
            this.miUnit.Index = 2;
            this.miUnit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miUnitM,
            this.miUnitFt});
            this.miUnit.Text = "Anzeigeeinheit";
            // 
            // miUnitM
            // 
            this.miUnitM.Index = 0;
            this.miUnitM.Text = "m";
            this.miUnitM.Click += new System.EventHandler(this.miUnitM_Click);
            // 
            // miUnitFt
            // 
            this.miUnitFt.Index = 1;
            this.miUnitFt.Text = "ft";
            this.miUnitFt.Click += new System.EventHandler(this.miUnitFt_Click);
            // 
            // miGoto
            // 
            this.miGoto.Index = 2;
            this.miGoto.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miGotoTrend,
            this.miGotoDateTime,
            this.miGotoCurveNo});
            this.miGoto.Text = "Goto";
            // 
            // miGotoTrend
            // 
            this.miGotoTrend.Enabled = false;
            this.miGotoTrend.Index = 0;
            this.miGotoTrend.Shortcut = System.Windows.Forms.Shortcut.F2;
            this.miGotoTrend.Text = "Trend";
            this.miGotoTrend.Click += new System.EventHandler(this.miGotoTrend_Click);
            // 
            // miGotoDateTime
            // 
            this.miGotoDateTime.Index = 1;
            this.miGotoDateTime.Text = "Date / Time";
            this.miGotoDateTime.Click += new System.EventHandler(this.miGotoDateTime_Click);
            // 
            // miGotoCurveNo
            // 
            this.miGotoCurveNo.Index = 2;
            this.miGotoCurveNo.Text = "Curve No";
            this.miGotoCurveNo.Click += new System.EventHandler(this.miGotoCurveNo_Click);
            // 
            // miOptions
            // 
            this.miOptions.Index = 3;
            this.miOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miGenerateTrend});
            this.miOptions.MergeOrder = 11;
            this.miOptions.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.miOptions.Text = "Options";
            // 
            // miGenerateTrend
            // 
            this.miGenerateTrend.Index = 0;
            this.miGenerateTrend.MergeOrder = 1;
            this.miGenerateTrend.Text = "Generate Trend";
            this.miGenerateTrend.Click += new System.EventHandler(this.miGenerateTrend_Click);
            // 
            // panelCurve
            // 
            this.panelCurve.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCurve.Controls.Add(this.panelGotoCurve);
            this.panelCurve.Controls.Add(this.panelGotoDateTime);
            this.panelCurve.Location = new System.Drawing.Point(8, 8);
            this.panelCurve.Name = "panelCurve";
            this.panelCurve.Size = new System.Drawing.Size(992, 624);
            this.panelCurve.TabIndex = 3;
            // 
            // panelGotoCurve
            // 
            this.panelGotoCurve.BackColor = System.Drawing.SystemColors.Control;
            this.panelGotoCurve.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelGotoCurve.Controls.Add(this.labelGotoCurve);
            this.panelGotoCurve.Controls.Add(this.numericUpDownCurve);
            this.panelGotoCurve.Controls.Add(this.labelCurveNo);
            this.panelGotoCurve.Controls.Add(this.buttonCurveOk);
            this.panelGotoCurve.Controls.Add(this.buttonCurveCancel);
            this.panelGotoCurve.Controls.Add(this.buttonCurveTransfer);
            this.panelGotoCurve.Location = new System.Drawing.Point(8, 8);
            this.panelGotoCurve.Name = "panelGotoCurve";
            this.panelGotoCurve.Size = new System.Drawing.Size(272, 91);
            this.panelGotoCurve.TabIndex = 6;
            this.panelGotoCurve.Visible = false;
            // 
            // labelGotoCurve
            // 
            this.labelGotoCurve.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.labelGotoCurve.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelGotoCurve.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.labelGotoCurve.Location = new System.Drawing.Point(0, 0);
            this.labelGotoCurve.Name = "labelGotoCurve";
            this.labelGotoCurve.Size = new System.Drawing.Size(270, 16);
            this.labelGotoCurve.TabIndex = 4;
            this.labelGotoCurve.Text = "Kurven-Nr.";
            this.labelGotoCurve.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numericUpDownCurve
            // 
            this.numericUpDownCurve.Location = new System.Drawing.Point(102, 30);
            this.numericUpDownCurve.Name = "numericUpDownCurve";
            this.numericUpDownCurve.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownCurve.TabIndex = 3;
            this.numericUpDownCurve.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownCurve.ValueChanged += new System.EventHandler(this.numericUpDownCurve_ValueChanged);
            // 
            // labelCurveNo
            // 
            this.labelCurveNo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelCurveNo.Location = new System.Drawing.Point(14, 28);
            this.labelCurveNo.Name = "labelCurveNo";
            this.labelCurveNo.Size = new System.Drawing.Size(80, 20);
            this.labelCurveNo.TabIndex = 2;
            this.labelCurveNo.Text = "Kurven-Nr.:";
            this.labelCurveNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonCurveOk
            // 
            this.buttonCurveOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCurveOk.Location = new System.Drawing.Point(8, 62);
            this.buttonCurveOk.Name = "buttonCurveOk";
            this.buttonCurveOk.Size = new System.Drawing.Size(80, 23);
            this.buttonCurveOk.TabIndex = 1;
            this.buttonCurveOk.Text = "OK";
            this.buttonCurveOk.Click += new System.EventHandler(this.buttonCurveOk_Click);
            // 
            // buttonCurveCancel
            // 
            this.buttonCurveCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCurveCancel.Location = new System.Drawing.Point(96, 62);
            this.buttonCurveCancel.Name = "buttonCurveCancel";
            this.buttonCurveCancel.Size = new System.Drawing.Size(80, 23);
            this.buttonCurveCancel.TabIndex = 1;
            this.buttonCurveCancel.Text = "Abbrechen";
            this.buttonCurveCancel.Click += new System.EventHandler(this.buttonCurveCancel_Click);
            // 
            // buttonCurveTransfer
            // 
            this.buttonCurveTransfer.Enabled = false;
            this.buttonCurveTransfer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCurveTransfer.Location = new System.Drawing.Point(184, 62);
            this.buttonCurveTransfer.Name = "buttonCurveTransfer";
            this.buttonCurveTransfer.Size = new System.Drawing.Size(80, 23);
            this.buttonCurveTransfer.TabIndex = 1;
            this.buttonCurveTransfer.Text = "Übernehmen";
            this.buttonCurveTransfer.Click += new System.EventHandler(this.buttonCurveTransfer_Click);
            // 
            // panelGotoDateTime
            // 
            this.panelGotoDateTime.BackColor = System.Drawing.SystemColors.Control;
            this.panelGotoDateTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelGotoDateTime.Controls.Add(this.labelGotoDateTime);
            this.panelGotoDateTime.Controls.Add(this.labelGotoDate);
            this.panelGotoDateTime.Controls.Add(this.buttonGotoOk);
            this.panelGotoDateTime.Controls.Add(this.dtpGotoTime);
            this.panelGotoDateTime.Controls.Add(this.dtpGotoDate);
            this.panelGotoDateTime.Controls.Add(this.buttonGotoCancel);
            this.panelGotoDateTime.Controls.Add(this.buttonGotoTransfer);
            this.panelGotoDateTime.Controls.Add(this.labelGotoTime);
            this.panelGotoDateTime.Location = new System.Drawing.Point(8, 8);
            this.panelGotoDateTime.Name = "panelGotoDateTime";
            this.panelGotoDateTime.Size = new System.Drawing.Size(272, 114);
            this.panelGotoDateTime.TabIndex = 5;
            this.panelGotoDateTime.Visible = false;
            // 
            // labelGotoDateTime
            // 
            this.labelGotoDateTime.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.labelGotoDateTime.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelGotoDateTime.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.labelGotoDateTime.Location = new System.Drawing.Point(0, 0);
            this.labelGotoDateTime.Name = "labelGotoDateTime";
            this.labelGotoDateTime.Size = new System.Drawing.Size(270, 16);
            this.labelGotoDateTime.TabIndex = 3;
            this.labelGotoDateTime.Text = "Datum / Uhrzeit ";
            this.labelGotoDateTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelGotoDate
            // 
            this.labelGotoDate.Location = new System.Drawing.Point(10, 29);
            this.labelGotoDate.Name = "labelGotoDate";
            this.labelGotoDate.Size = new System.Drawing.Size(80, 20);
            this.labelGotoDate.TabIndex = 2;
            this.labelGotoDate.Text = "Datum:";
            this.labelGotoDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonGotoOk
            // 
            this.buttonGotoOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonGotoOk.Location = new System.Drawing.Point(8, 85);
            this.buttonGotoOk.Name = "buttonGotoOk";
            this.buttonGotoOk.Size = new System.Drawing.Size(80, 23);
            this.buttonGotoOk.TabIndex = 1;
            this.buttonGotoOk.Text = "OK";
            this.buttonGotoOk.Click += new System.EventHandler(this.buttonGotoOk_Click);
            // 
            // dtpGotoTime
            // 
            this.dtpGotoTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtpGotoTime.Location = new System.Drawing.Point(96, 53);
            this.dtpGotoTime.Name = "dtpGotoTime";
            this.dtpGotoTime.ShowUpDown = true;
            this.dtpGotoTime.Size = new System.Drawing.Size(96, 20);
            this.dtpGotoTime.TabIndex = 0;
            this.dtpGotoTime.ValueChanged += new System.EventHandler(this.dtpGotoTime_ValueChanged);
            // 
            // dtpGotoDate
            // 
            this.dtpGotoDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpGotoDate.Location = new System.Drawing.Point(96, 29);
            this.dtpGotoDate.Name = "dtpGotoDate";
            this.dtpGotoDate.ShowUpDown = true;
            this.dtpGotoDate.Size = new System.Drawing.Size(96, 20);
            this.dtpGotoDate.TabIndex = 0;
            this.dtpGotoDate.ValueChanged += new System.EventHandler(this.dtpGotoDate_ValueChanged);
            // 
            // buttonGotoCancel
            // 
            this.buttonGotoCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonGotoCancel.Location = new System.Drawing.Point(96, 85);
            this.buttonGotoCancel.Name = "buttonGotoCancel";
            this.buttonGotoCancel.Size = new System.Drawing.Size(80, 23);
            this.buttonGotoCancel.TabIndex = 1;
            this.buttonGotoCancel.Text = "Abbrechen";
            this.buttonGotoCancel.Click += new System.EventHandler(this.buttonGotoCancel_Click);
            // 
            // buttonGotoTransfer
            // 
            this.buttonGotoTransfer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonGotoTransfer.Location = new System.Drawing.Point(184, 85);
            this.buttonGotoTransfer.Name = "buttonGotoTransfer";
            this.buttonGotoTransfer.Size = new System.Drawing.Size(80, 23);
            this.buttonGotoTransfer.TabIndex = 1;
            this.buttonGotoTransfer.Text = "Übernehmen";
            this.buttonGotoTransfer.Click += new System.EventHandler(this.buttonGotoTransfer_Click);
            // 
            // labelGotoTime
            // 
            this.labelGotoTime.Location = new System.Drawing.Point(10, 53);
            this.labelGotoTime.Name = "labelGotoTime";
            this.labelGotoTime.Size = new System.Drawing.Size(80, 20);
            this.labelGotoTime.TabIndex = 2;
            this.labelGotoTime.Text = "Zeit:";
            this.labelGotoTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panelEchoData
            // 
            this.panelEchoData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelEchoData.Location = new System.Drawing.Point(8, 640);
            this.panelEchoData.Name = "panelEchoData";
            this.panelEchoData.Size = new System.Drawing.Size(992, 120);
            this.panelEchoData.TabIndex = 4;
            // 
            // EchoViewer
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(600, 400);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1008, 769);
            this.Controls.Add(this.panelEchoData);
            this.Controls.Add(this.panelCurve);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "EchoViewer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EchoViewer";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.EchoViewer_Closing);
            this.panelCurve.ResumeLayout(false);
            this.panelGotoCurve.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCurve)).EndInit();
            this.panelGotoDateTime.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Any exception during startup or while the form runs is written to trace output, and
			// the process then ends without showing a message.
			try
			{
				// On its own the viewer takes the installation's context and texts, as the MultiViewer hands them on.
				DtmContext context = new DtmContext();
				// The installation of the first registered DTM wrapper supplies both the DTM path
				// and the external viewer path.
				VendorSpecifics.Installation installation = new VendorSpecifics.Installation(VendorSpecifics.Register.DtmWrapper[0].Name);
				context.DtmPath = installation.InstallPath;
				context.ViewerPath = installation.ViewerPath;
				int languageId;
				// If the stored language id is missing or not a number, the undefined language id
				// is used instead.
				if (!int.TryParse(EnvironmentSpecificContext.ReadLastLanguageId(DtmVendor.Id), out languageId))
					languageId = (int)TextProvider.LanguageID.undefined;
				// Texts are loaded from the language folder under the DTM path.
				TextProvider dictionary = new TextProvider(context.DtmPath + "\\language");
				dictionary.ChangeLanguage(languageId);
				// SetEnv has to follow construction, because the curve created in AddInit has no
				// dictionary or context until then.
				EchoViewer echoViewer = new EchoViewer();
				echoViewer.SetEnv(dictionary, context);
				// Application.Run blocks until the window closes.
				Application.Run(echoViewer);
			}
			catch (Exception e)
			{
				string strMsg = e.Message;
				string strStack = e.StackTrace;
				Trace.WriteLine (strMsg + "\n" + strStack);
			}			
		}

		public void AddInit()
		{
			// The echo table fills the lower panel and a P2 CurveView fills the upper one, so
			// every viewer starts as P2 until a file says otherwise.
			echoTable = new EchoTable ();
			echoTable.Dock = DockStyle.Fill;
			panelEchoData.Controls.Add (echoTable);
			CurveView actCurveView;
			actCurveView = new CurveView();
			actCurveView.Dock = DockStyle.Fill;
			panelCurve.Controls.Add(actCurveView);
			curve = actCurveView;
			// Echo mode is set before the events are wired and before the curve's own AddInit.
			curve.Mode(CurveViewEvents.CurveViewMode.CurveViewMode_Echo);
			// The same set of handlers is detached and reattached in ChangeCurvePlattform, so any
			// handler added here has to be added in both places there as well.
			curve.FirstShot += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.FirstShotEvent(curve_FirstShot);
			curve.PreviousShot += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.PreviousShotEvent(curve_PreviousShot);
			curve.NextShot += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.NextShotEvent(curve_NextShot);
			curve.LastShot += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.LastShotEvent(curve_LastShot);
			curve.SetCurrentIndex += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SetCurrentIndexEvent(curve_SetCurrentIndex);
			curve.GetCurrentIndex += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetCurrentIndexEvent(curve_GetCurrentIndex);
			curve.GetNumberOfShots += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetNumberOfShotsEvent(curve_GetNumberOfShots);
			curve.ShowEcho += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.ShowEchoEvent(curve_ShowEcho);
			curve.ShowEchoP3 += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.ShowEchoP3Event(curve_ShowEchoP3);
			curve.OpenFile += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.OpenFileEvent(curve_OpenFile);
			curve.SaveFile += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SaveFileEvent(curve_SaveFile);
			curve.GetSensorInfo += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetSensorInfoEvent(curve_GetSensorInfo);
			curve.SetSettingsToManager += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SetSettingsToManagerEvent(curve_SetSettingsToManager);
			curve.GetCurrentShot += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetCurrentShotEvent(curve_GetCurrentShot);
			curve.GetFileName += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetFileNameEvent(curve_GetFileName);
			curve.NewSpeed += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.NewSpeedEvent(curve_NewSpeed);
			curve.SetComment += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SetCommentEvent(curve_SetComment);
			curve.GetComment += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetCommentEvent(curve_GetComment);
			curve.PrintDocument += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.PrintDocumentEvent(curve_PrintDocument);
			curve.NewFileLoaded += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.NewFileLoadedEvent(curve_NewFileLoaded);
			curve.SelectedEchoDataIdNo += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SelectedEchoDataIdNoEvent(curve_SelectedEchoDataIdNo);
			curve.UnitChanged += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.UnitChangedEvent(curve_UnitChanged);

			// The curve starts with an empty EchoShot so that it has something to draw before any
			// file is opened.
			curve.AddInit();
			curve.SetEchoShot(new EchoShot());
			m_tvEchoTrend = null;
			m_bShowEchocurveEnabled = true;
			m_iSelectedElement = -1;
			
			echoTable.SelectedEchoDataIdNo += new EchoTable.SelectedEchoDataIdNoEvent(echoTable_SelectedEchoDataIdNo);

			string sAppPath = Application.ExecutablePath;
			string ApplicationName = Path.GetFileNameWithoutExtension (sAppPath);

			// The settings file is DTM.xml in a vendor folder under common application data; the
			// path is kept so that the close handler can save to it.
			sAppDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData), DtmVendor.Id);
			sAppDataPath = Path.Combine (sAppDataPath, "DTM.xml");
			// An existing file is deserialized; otherwise defaults are created with FilePath set
			// so that the save on close writes to the same place.
			if (File.Exists (sAppDataPath)) settings = MultiviewerSettings.DeSerialize (sAppDataPath);
			else 
			{
				settings = new MultiviewerSettings();
				settings.FilePath = sAppDataPath;
			}

			// The saved unit code goes to the curve as is; the menu checks change only for feet or
			// meter, so any other stored code leaves both unchecked.
			curve.UnitId = settings.EchoUnitShowCode;

			switch (settings.EchoUnitShowCode)
			{
				case UnitFeet:
					miUnitM.Checked = false;
					miUnitFt.Checked = true;
					break;

				case UnitMeter:
					miUnitM.Checked = true;
					miUnitFt.Checked = false;
					break;

			}

		}

		/// <summary>
		/// Test ob sich die CurveView geaendert hat
		/// </summary>
		/// <param name="sPlattform"> Plattform auf die Umgeschaltet werden soll</param>
		private bool ChangeCurvePlattform (string sPlattform)
		{
			// Any curve that is not a CurveView counts as P3. For example, a P3 file opened while
			// a CurveView is shown gives "P3" != "P2", so the old control is torn down and a
			// CurveViewP3 is created; when the platform matches, the method returns false and
			// touches nothing.
			string sPlattformAct;
			if (curve is CurveView) sPlattformAct = "P2";
			else sPlattformAct = "P3";

			// CurveView Plattformaenderung
			if (sPlattform != sPlattformAct)
			{

				#region Events der alten CurveView Detachen
				// Detaching before disposal stops the old control from calling back into this
				// form; this list must match the one in AddInit.
				curve.FirstShot -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.FirstShotEvent(curve_FirstShot);
				curve.PreviousShot -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.PreviousShotEvent(curve_PreviousShot);
				curve.NextShot -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.NextShotEvent(curve_NextShot);
				curve.LastShot -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.LastShotEvent(curve_LastShot);
				curve.SetCurrentIndex -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SetCurrentIndexEvent(curve_SetCurrentIndex);
				curve.GetCurrentIndex -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetCurrentIndexEvent(curve_GetCurrentIndex);
				curve.GetNumberOfShots -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetNumberOfShotsEvent(curve_GetNumberOfShots);
				curve.ShowEcho -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.ShowEchoEvent(curve_ShowEcho);
				curve.ShowEchoP3 -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.ShowEchoP3Event (curve_ShowEchoP3);
				curve.OpenFile -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.OpenFileEvent(curve_OpenFile);
				curve.SaveFile -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SaveFileEvent(curve_SaveFile);
				curve.GetSensorInfo -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetSensorInfoEvent(curve_GetSensorInfo);
				curve.SetSettingsToManager -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SetSettingsToManagerEvent(curve_SetSettingsToManager);
				curve.GetCurrentShot -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetCurrentShotEvent(curve_GetCurrentShot);
				curve.GetFileName -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetFileNameEvent(curve_GetFileName);
				curve.NewSpeed -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.NewSpeedEvent(curve_NewSpeed);
				curve.SetComment -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SetCommentEvent(curve_SetComment);
				curve.GetComment -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetCommentEvent(curve_GetComment);
				curve.PrintDocument -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.PrintDocumentEvent(curve_PrintDocument);
				curve.NewFileLoaded -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.NewFileLoadedEvent(curve_NewFileLoaded);
				curve.SelectedEchoDataIdNo -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SelectedEchoDataIdNoEvent(curve_SelectedEchoDataIdNo);
				curve.UnitChanged -= new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.UnitChangedEvent(curve_UnitChanged);		
				#endregion

				#region Dispose der alten CurveView
				// The control is removed from the panel before it is disposed.
				if (curve is CurveView)
				{
					panelCurve.Controls.Remove (curve as CurveView);
					 (curve as CurveView).Dispose();
				}
				else if (curve is CurveViewP3)
				{
					panelCurve.Controls.Remove (curve as CurveViewP3);
					 (curve as CurveViewP3).Dispose();
				}
				#endregion

				#region Neue CurveView anlegen
				// Any platform string other than "P3" gets a P2 CurveView.
				if (sPlattform == "P3")
				{
					CurveViewP3 actCurveView;
					actCurveView = new CurveViewP3();
					actCurveView.Dock = DockStyle.Fill;
					panelCurve.Controls.Add(actCurveView);
					curve = actCurveView;
				}
				else			// alle anderen P2
				{
					CurveView actCurveView;
					actCurveView = new CurveView();
					actCurveView.Dock = DockStyle.Fill;
					panelCurve.Controls.Add(actCurveView);
					curve = actCurveView;
				}
				#endregion

				#region Dict und Context in neuer CurveView setzen
				// Dictionary and context are set before AddInit and SetLocalizedText, so the new
				// control is initialized with the current texts and context.
				curve.Dictionary = dictionary;
				curve.Context = context;
				#endregion

				#region Events an neue CurveView attachen
				curve.AddInit();
				curve.Mode(CurveViewEvents.CurveViewMode.CurveViewMode_Echo);
				curve.SetLocalizedText();

				curve.FirstShot += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.FirstShotEvent(curve_FirstShot);
				curve.PreviousShot += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.PreviousShotEvent(curve_PreviousShot);
				curve.NextShot += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.NextShotEvent(curve_NextShot);
				curve.LastShot += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.LastShotEvent(curve_LastShot);
				curve.SetCurrentIndex += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SetCurrentIndexEvent(curve_SetCurrentIndex);
				curve.GetCurrentIndex += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetCurrentIndexEvent(curve_GetCurrentIndex);
				curve.GetNumberOfShots += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetNumberOfShotsEvent(curve_GetNumberOfShots);
				curve.ShowEcho += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.ShowEchoEvent(curve_ShowEcho);
				curve.ShowEchoP3 += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.ShowEchoP3Event (curve_ShowEchoP3);
				curve.OpenFile += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.OpenFileEvent(curve_OpenFile);
				curve.SaveFile += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SaveFileEvent(curve_SaveFile);
				curve.GetSensorInfo += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetSensorInfoEvent(curve_GetSensorInfo);
				curve.SetSettingsToManager += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SetSettingsToManagerEvent(curve_SetSettingsToManager);
				curve.GetCurrentShot += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetCurrentShotEvent(curve_GetCurrentShot);
				curve.GetFileName += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetFileNameEvent(curve_GetFileName);
				curve.NewSpeed += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.NewSpeedEvent(curve_NewSpeed);
				curve.SetComment += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SetCommentEvent(curve_SetComment);
				curve.GetComment += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.GetCommentEvent(curve_GetComment);
				curve.PrintDocument += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.PrintDocumentEvent(curve_PrintDocument);
				curve.NewFileLoaded += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.NewFileLoadedEvent(curve_NewFileLoaded);
				curve.SelectedEchoDataIdNo += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.SelectedEchoDataIdNoEvent(curve_SelectedEchoDataIdNo);
				curve.UnitChanged += new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.CurveViewEvents.UnitChangedEvent(curve_UnitChanged);
				// The new control starts blank; OpenFile then pushes the real sensor info and
				// shot.
				curve.SetEchoShot(new EchoShot());
				#endregion

				#region Einheit auf neue CurveView setzen
				// The new control takes the unit from the saved settings, not from the control it
				// replaces.
				curve.UnitId = settings.EchoUnitShowCode;
				#endregion

				curve.Mode(CurveViewEvents.CurveViewMode.CurveViewMode_Echo);
				
				// True tells OpenFile that the control was replaced.
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Called after construction and again through SetDict when the language changes; it passes
		/// texts and context to the curve and relabels the menus, goto panels and buttons from text
		/// ids.
		/// </summary>
		public void SetEnv (TextProvider Dictionary, DtmContext Context)
		{
			dictionary = Dictionary;
			context = Context;

			curve.Dictionary = dictionary;
			curve.Context = context;
			curve.SetLocalizedText();

			miSpeed.Text = dictionary.Text("2855");
			miSpeedFast.Text = dictionary.Text("2856");
			miSpeedMedium.Text = dictionary.Text("4503");
			miSpeedSlow.Text = dictionary.Text("2858");
			miView.Text = dictionary.Text("3306");
			miZoomSettings.Text = dictionary.Text("29521");
			miPrint.Text = dictionary.Text("29010");

			miGoto.Text = dictionary.Text("devA_sId_99");	
			miGotoDateTime.Text = dictionary.Text("devB_sId_137");
			miGotoCurveNo.Text = dictionary.Text("29540");
			miGotoTrend.Text = dictionary.Text("devA_sId_101");

			// Optionen-Menü
			miOptions.Text = dictionary.Text("3313");
			miGenerateTrend.Text = dictionary.Text("devA_sId_102");

			// Anzeigeeinheit Menü
			miUnit.Text = dictionary.Text("devA_sId_381");	//	Anzeigeeinheit

			labelGotoDateTime.Text = dictionary.Text("devB_sId_137");
			labelGotoDate.Text = dictionary.Text("29036") + ":";
			labelGotoTime.Text = dictionary.Text("6285") + ":";
			buttonGotoCancel.Text = dictionary.Text("12");
			buttonGotoOk.Text = dictionary.Text("5");
			buttonGotoTransfer.Text = dictionary.Text("5323");
			labelGotoCurve.Text = dictionary.Text("29540");
			labelCurveNo.Text = dictionary.Text("29540") + ":";
			buttonCurveCancel.Text = dictionary.Text("12");
			buttonCurveOk.Text = dictionary.Text("5");
			buttonCurveTransfer.Text = dictionary.Text("5323");


			// The highlight color for the echo table is read from ViewSettings.xml under the DTM
			// path.
			ViewSettings vs = ViewSettings.LoadFromFile (context.DtmPath + "\\xml\\ViewSettings.xml");

			// The table unit and headline follow the curve's current unit, which AddInit set from
			// the saved settings.
			int iUnit = curve.UnitId;
			echoTable.Unit = iUnit;
			SetTableHeadline (iUnit);
			echoTable.HighlitColor = vs.TreeColor;
		}
		/// <summary>
		/// Keeps the current context and swaps only the texts.
		/// </summary>
		public void SetDict (TextProvider Dictionary)
		{
			SetEnv (Dictionary, context);
		}


		/// <summary>
		/// Reapplies texts and, when a file is open, rereads the sensor info to reset the platform
		/// and redisplay the current shot; without a file the curve gets an empty shot. Unlike
		/// OpenFile, it does not replace the curve control when the platform differs.
		/// </summary>
		public void Renew()
		{
			curve.SetLocalizedText();
			if (echoManager != null)
			{
                echoManager.SetEnv(null, context, dictionary);
				EchoSensorInfo esi = echoManager.GetSensorInfo();

				// A sensor without a device type number is treated as P2.
				if (esi.DeviceTypeNo != "")
				{
					ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId (esi.DeviceTypeNo);
					context.Plattform = zalvarenSubDeviceId.Plattform;
				}
				else
				{
                    context.Plattform = "P2";
				}

				curve.SetSensorInfo(esi);
				if (curve != null) curve.Context = context;

                EchoShot es = echoManager.GetShot();
				curve.SetEchoShot(es);
			}
			else
			{
				curve.SetEchoShot(new EchoShot());
			}
		}

		/// <summary>
		/// Opens through the manager's parameterless open and then sets the curve's file name and
		/// the window title from the result.
		/// </summary>
		public string OpenFile()
		{
			string sFileName = OpenFile ("");
			
			curve.FileName = sFileName;
			// If nothing was opened, the name is an empty string and the title becomes empty as
			// well.
			this.Text = System.IO.Path.GetFileName (sFileName);

			return sFileName;
		}

		/// <summary>
		/// New shots from the manager go to echoManager_NewEchoData; the state change handler does
		/// nothing.
		/// </summary>
		private void CreateEchoManager()
		{
			echoManager = new EchoManager();
			echoManager.NewEchoData += new ZALVAREN.EddDtmSuite.Runtime.EchoManager.NewEchoDataEvent(echoManager_NewEchoData);

            echoManager.StateChanged += new ZALVAREN.EddDtmSuite.Runtime.EchoManager.StateChangedEvent(echoManager_StateChanged);
            echoManager.SetEnv(null, context, dictionary);
		}

		/// <summary>
		/// Drops shots while a date search runs, so that the curve shows only the final shot that
		/// searchShotForDate picks.
		/// </summary>
		private void echoManager_NewEchoData(object sender, EchoShot newShot)
		{
			if (m_bShowEchocurveEnabled) 
			{
				if (curve != null)
				{
					curve.SetEchoShot(newShot);
				}
			}
		}
		private void echoManager_StateChanged(object sender, EchoManager.States state)
		{

		}

		// Echorecordermethoden
		#region CurveView-Events
		private bool curve_FirstShot()
		{
			
			// Returns false while no file is open, otherwise the manager's result; the previous,
			// next and last handlers follow the same pattern.
			bool bret=false;

			if (echoManager!=null)
			{
				bret= echoManager.FirstShot();
			}

			return bret;
		}

		private bool curve_PreviousShot()
		{

			bool bret=false;

			if (echoManager!=null)
			{
				bret= echoManager.PreviousShot();
			}

			return bret;
		}
		private bool curve_NextShot()
		{

			bool bret=false;

			if (echoManager!=null)
			{
				bret=echoManager.NextShot();
			}

			return bret;
		}

		private bool curve_LastShot()
		{

			bool bret=false;

			if (echoManager!=null)
			{
				bret= echoManager.LastShot();
			}

			return bret;
		}

		private void curve_SetCurrentIndex(int currentIndex)
		{
			if (echoManager != null) echoManager.CurrentIndex = currentIndex;
		}

		private int curve_GetCurrentIndex()
		{
			// -1 tells the curve that no file is open.
			int iret = -1;
			if (echoManager != null) iret = echoManager.CurrentIndex;
			return iret;
		}

		private int curve_GetNumberOfShots()
		{
			// Reports 0 shots while no file is open.
			int iret = 0;

			if (echoManager != null) iret = echoManager.GetNumberOfShots();

			return iret;
		}
		/// <summary>
		/// Two echoes in the table can be marked: each id is read only when its flag item in the
		/// current shot equals 1; otherwise it stays -1.
		/// </summary>
		private void curve_ShowEcho(EchodatenType edt)
		{
			int iMoxedZone = -1;
			int iPlausisoceCheckResult = -1;

			EchoShot es = echoManager.GetShot();
			if ((int)es.GetItemData((int)EchoShot.EchoShotItems.Echo_vermessen) == 1)
			{
				iMoxedZone = (int)es.GetItemData((int)EchoShot.EchoShotItems.Echos_vermessen_id);
			}
			if ((int)es.GetItemData((int)EchoShot.EchoShotItems.Echo_vermessen_2) == 1)
			{
				iPlausisoceCheckResult = (int)es.GetItemData((int)EchoShot.EchoShotItems.Echos_vermessen_2_id);
			}

            echoTable.ShowEchos(edt, iMoxedZone, iPlausisoceCheckResult);
		}

		/// <summary>
		/// Same marker lookup as curve_ShowEcho, but for P3 echo data.
		/// </summary>
		private void curve_ShowEchoP3 (EchosDataP3 edtP3)
		{
			
			int iMoxedZone = -1;
			int iPlausisoceCheckResult = -1;

			EchoShot es = echoManager.GetShot();
			if ((int)es.GetItemData((int)EchoShot.EchoShotItems.Echo_vermessen) == 1)
			{
				iMoxedZone = (int)es.GetItemData((int)EchoShot.EchoShotItems.Echos_vermessen_id);
			}
			if ((int)es.GetItemData((int)EchoShot.EchoShotItems.Echo_vermessen_2) == 1)
			{
				iPlausisoceCheckResult = (int)es.GetItemData((int)EchoShot.EchoShotItems.Echos_vermessen_2_id);
			}

			echoTable.ShowEchos(edtP3, iMoxedZone, iPlausisoceCheckResult);

		}

		/// <summary>
		/// An empty name makes OpenFile use the manager's parameterless open.
		/// </summary>
		private string curve_OpenFile()
		{
			return OpenFile ("");
		}

		#endregion
        /// <summary>
        /// Full path of DTM.xml, set in AddInit and used by the close handler to create the folder.
        /// </summary>
        string sAppDataPath;
        /// <summary>
        /// Holds the display unit code, which is read in AddInit, updated by each unit change, and
        /// saved on close.
        /// </summary>
        MultiviewerSettings settings;

        /// <summary>
        /// Creates the echo manager on first use, opens the given file or, for an empty name, the
        /// manager's own choice, and returns the opened name or an empty string. On success it sets
        /// the context from the sensor's device type, switches the curve control if the platform
        /// changed, and then pushes sensor info, texts, file name, unit headline and the current
        /// shot to the curve and the table. On failure, the manager's last error is shown if it has
        /// one.
        /// </summary>
        public string OpenFile(string sFilename)
		{
			string sret = "";

			if (echoManager == null) CreateEchoManager();
			if (echoManager != null)
			{
				// Set before opening; it is set again after a platform switch, because the
				// replacement control starts without it.
				curve.BNewFile = true;
				
				if (sFilename == "")
				{
					sret = echoManager .OpenFile ();
				}
				else
				{
                    if (echoManager.Open(sFilename))
                    {
                        sret = sFilename;
                    }
				}
			}

			// An empty result means no file was opened.
			if (sret != "")
			{
				EchoSensorInfo esi = echoManager.GetSensorInfo();
				if (esi.DeviceTypeNo != "")
				{
					// The device type number gives the platform and sub id; files that carry a
					// device type also get the HART unit table selection.
					ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId (esi.DeviceTypeNo);
					context.Plattform = zalvarenSubDeviceId.Plattform;
					context.DeviceTypeId = zalvarenSubDeviceId.SubId;
					context.TypeData.UnitTableSelection = "HART";
                }
				else
				{
                    context.Plattform = "P2";
				}

				// This has to run after context.Plattform is set, because it compares against that
				// value.
				if (ChangeCurvePlattform (context.Plattform))
				{
					curve.BNewFile = true;
				}

				// Sensor info and context are pushed after any switch so that they reach the
				// control now shown.
				curve.SetSensorInfo(esi);
				if (curve != null) curve.Context = context;
				
				curve.SetLocalizedText();

				curve.FileName = sret;
				
				int iUnit = curve.UnitId;
				echoTable.Unit = iUnit;
				SetTableHeadline (iUnit);
				
				EchoShot es=echoManager.GetShot();
				curve.SetEchoShot(es);

				// Start options are applied after the first shot has been set.
				curve.SetStartOptions();

				this.Text = System.IO.Path.GetFileName (sret);
			}
			else
			{
				// A message box appears only when the manager reports a non-empty error.
				if ((echoManager.LastError != null) && (echoManager.LastError!="")) 
					MessageBox.Show (echoManager.LastError);
			}
			return sret;
		}

		/// <summary>
		/// Returns the manager's result, or an empty string while no file is open.
		/// </summary>
		private string curve_SaveFile()
		{
			string sret = "";

			if (echoManager!=null)
			{
				sret= echoManager .SaveFile ();
			}

			return sret;
		}

		private EchoSensorInfo curve_GetSensorInfo()
		{
			EchoSensorInfo retesi = null;
			if (echoManager != null) retesi = echoManager.GetSensorInfo();
			return retesi;
		}

		/// <summary>
		/// Viewer settings from the curve reach the manager only while a file is open.
		/// </summary>
		private void curve_SetSettingsToManager(ViewerSettings vs)
		{
			if (echoManager != null)
			{
				echoManager.SettingsOfViewer = vs;
			}
		}

		/// <summary>
		/// Returns an empty EchoShot rather than null when no file is open.
		/// </summary>
		private EchoShot curve_GetCurrentShot()
		{
			EchoShot es = new EchoShot();
			if (echoManager != null)
			{
				es = echoManager.GetShot();
			}
			return es;
		}

		private string curve_GetFileName()
		{
			string sret = "";
			if (echoManager != null)
			{
				sret = echoManager.GetFileName();
			}
			return sret;
		}

		#region MenueEvents
		/// <summary>
		/// The Speed menu is hidden by the designer; its three items act as a radio group and pass
		/// 1, 2 or 3 to the curve.
		/// </summary>
		private void miSpeedSlow_Click(object sender, EventArgs e)
		{
			// im curveview die Geschw Änderung vornehmen
			miSpeedSlow.Checked=true;
			miSpeedMedium.Checked=false;
			miSpeedFast.Checked=false;
			curve.SetPlaySpeed(1);
		}

		private void miSpeedMedium_Click(object sender, EventArgs e)
		{
			// im curveview die Geschw Änderung vornehmen
			miSpeedSlow.Checked=false;
			miSpeedMedium.Checked=true;
			miSpeedFast.Checked=false;
			curve.SetPlaySpeed(2);
		}

		private void miSpeedFast_Click(object sender, EventArgs e)
		{
			// im curveview die Geschw Änderung vornehmen
			miSpeedSlow.Checked=false;
			miSpeedMedium.Checked=false;
			miSpeedFast.Checked=true;
			curve.SetPlaySpeed(3);
		}

		private void miZoomSettings_Click(object sender, EventArgs e)
		{
			// im curveview die Zoom Änderung vornehmen
			curve.ZoomSettings();
		}

		/// <summary>
		/// Keeps the menu checks in step when the curve changes speed itself; a value outside 1 to
		/// 3 clears all three.
		/// </summary>
		private void curve_NewSpeed(int iSpeed)
		{
			miSpeedSlow.Checked = (iSpeed == 1);
			miSpeedMedium.Checked = (iSpeed == 2);
			miSpeedFast.Checked = (iSpeed == 3);
		}

		/// <summary>
		/// Reads the file info, replaces its comment and writes it back; nothing happens without a
		/// file.
		/// </summary>
		private void curve_SetComment(string sComment)
		{
			if (echoManager != null)
			{
				EchoFileInfo efi = echoManager.GetFileInfo();
				efi.Comment = sComment;
				echoManager.SetFileInfo (efi);
			}
		}

		private string curve_GetComment()
		{
			string sComment = "";
			if (echoManager != null)
			{
				sComment = echoManager.GetFileInfo().Comment;
			}
			return sComment;
		}

		/// <summary>
		/// Builds a minimal device data set with the current unit plus the sensor's tag, serial
		/// number, name and device type, leaves the other fields empty but marked as loaded,
		/// renders the echo curve documentation into a stream, and hands it to the viewer at the
		/// context's viewer path. Returns the result of that call.
		/// </summary>
		private bool curve_PrintDocument(System.Drawing.Bitmap img, string date, string filename, string shotNr, string[,] Echodata, string[,] StoerEchodata, string Note, PrintDetails details)
		{
			EchoSensorInfo esi = echoManager.GetSensorInfo();

			Parameters deviceParameters;
			InstanceVariables deviceInstanceVariables;
			SimpleDeviceData.GenerateDeviceData (out deviceParameters, out deviceInstanceVariables);
			deviceInstanceVariables.Variables["DeviceUnit"].ValueInt = curve.UnitId;
			deviceInstanceVariables.Variables["DeviceTag"].ValueStr = esi.Tag;
            deviceInstanceVariables.Variables["DeviceTag"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			deviceInstanceVariables.Variables["Serialnumber"].ValueStr = esi.SerialNumber;
            deviceInstanceVariables.Variables["Serialnumber"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			deviceInstanceVariables.Variables["DeviceName"].ValueStr = esi.DeviceName;
            deviceInstanceVariables.Variables["DeviceName"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			deviceInstanceVariables.Variables["SubDeviceType"].ValueStr = esi.DeviceTypeNo;
            deviceInstanceVariables.Variables["SubDeviceType"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			deviceInstanceVariables.Variables["PowerSupply"].ValueStr = "";
            deviceInstanceVariables.Variables["PowerSupply"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			deviceInstanceVariables.Variables["HartAddress"].ValueStr = "";
            deviceInstanceVariables.Variables["HartAddress"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			deviceInstanceVariables.Variables["FirmwareVersion"].ValueStr = "";
            deviceInstanceVariables.Variables["FirmwareVersion"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			deviceInstanceVariables.Variables["DtmVersionCreation"].ValueStr = "";
            deviceInstanceVariables.Variables["DtmVersionCreation"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			deviceInstanceVariables.Variables["DTMVersionLastSave"].ValueStr = "";
            deviceInstanceVariables.Variables["DTMVersionLastSave"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

			bool bret = false;
		
			ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation doc = new ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation();
			doc.SetEnv (deviceInstanceVariables, deviceParameters, context, dictionary, null, null);
			doc.Echocurve(img, date, filename, shotNr, Echodata, StoerEchodata, Note, details);

			// The stream is disposed as soon as the viewer call returns.
			using (Stream str = doc.WriteDocumenationToStream())
			{
				bret = ZALVAREN.EddDtmSuite.Runtime.RunViewAndPrint.StartViewerAndSaveDocument(str, context.ViewerPath, "");
			
			}
			// Lets pending window messages run before the curve regains control.
			Application.DoEvents();
			return bret;
		}

		private void curve_NewFileLoaded(string sFileName)
		{
			this.Text = System.IO.Path.GetFileName (sFileName);
		}

		/// <summary>
		/// Closes the manager, notifies a linked trend window, and saves the settings, including
		/// the last display unit; a failed save is ignored and does not stop the window from
		/// closing.
		/// </summary>
		private void EchoViewer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (echoManager != null)
			{
				echoManager.Close();
			}

			if (m_tvEchoTrend != null)
				m_tvEchoTrend.EchoViewerClosed();
			
			// Saving of ViewerSettings
			if (sAppDataPath != "")
			{
				// Creates the folder of the settings path if it does not exist yet.
				if (!Directory.Exists (Path.GetDirectoryName(sAppDataPath)))
				{
					Directory.CreateDirectory (Path.GetDirectoryName(sAppDataPath));
				}
				try
				{
					settings.SaveSettings();
				}
				catch {}
			}
		}
	
		/// <summary>
		/// Reads the distance and status of every shot, converts the distance from meter to the
		/// display unit, and appends one trend point per shot to a new trend file; Flex67 sensors
		/// get a second channel from the second distance. The trend file is then opened in the MDI
		/// parent, and the matching TrendViewer is linked to this window in both directions.
		/// </summary>
		private void miGenerateTrend_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			EchoSensorInfo esi = echoManager.GetSensorInfo();
			// One value and one status per point by default, two of each for Flex67.
			double[] dConvertedValue = new double [1];
			int[] iConvertedValue = new int [1];
            bool bFlex = esi.IsFlex67();

            if (bFlex)		// Flex
			{
				dConvertedValue = new double [2];
				iConvertedValue = new int [2];
			}

			// Both fresh objects are replaced by the out parameters of GenerateDeviceData.
			Parameters deviceParameters = new Parameters();
			InstanceVariables deviceInstanceVariables = new InstanceVariables();
			SimpleDeviceData.GenerateDeviceData (out deviceParameters, out deviceInstanceVariables);
			deviceInstanceVariables.Variables["DeviceTag"].ValueStr = esi.Tag;
            deviceInstanceVariables.Variables["DeviceTag"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			deviceInstanceVariables.Variables["Serialnumber"].ValueStr = esi.SerialNumber;
            deviceInstanceVariables.Variables["Serialnumber"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded; ;
			deviceInstanceVariables.Variables["DeviceName"].ValueStr = esi.DeviceName;
            deviceInstanceVariables.Variables["DeviceName"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			deviceInstanceVariables.Variables["SubDeviceType"].ValueStr = esi.DeviceTypeNo;
            deviceInstanceVariables.Variables["SubDeviceType"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            // Unlike printing, the optional fields are filled only if the generated device data
            // contains them.
            if (deviceInstanceVariables.Variables["PowerSupply"] != null)
            {
                deviceInstanceVariables.Variables["PowerSupply"].ValueStr = "";
                deviceInstanceVariables.Variables["PowerSupply"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            if (deviceInstanceVariables.Variables["HartAddress"] != null)
            {
                deviceInstanceVariables.Variables["HartAddress"].ValueStr = "";
                deviceInstanceVariables.Variables["HartAddress"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            if (deviceInstanceVariables.Variables["FirmwareVersion"] != null)
            {
                deviceInstanceVariables.Variables["FirmwareVersion"].ValueStr = "";
                deviceInstanceVariables.Variables["FirmwareVersion"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            if (deviceInstanceVariables.Variables["DtmVersionCreation"] != null)
            {
                deviceInstanceVariables.Variables["DtmVersionCreation"].ValueStr = "";
                deviceInstanceVariables.Variables["DtmVersionCreation"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            if (deviceInstanceVariables.Variables["DTMVersionLastSave"] != null)
            {
                deviceInstanceVariables.Variables["DTMVersionLastSave"].ValueStr = "";
                deviceInstanceVariables.Variables["DTMVersionLastSave"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
			DtmTrendFromEchoManager trend = new DtmTrendFromEchoManager();
			trend.SetEnv (deviceInstanceVariables, deviceParameters, context, dictionary);
			trend.NewFile();


			ZALVAREN.EddDtmSuite.Runtime.TrendData myOutputCurve ;
			trend.GetTrendCurve (out myOutputCurve); // die curve beziehen
			// The trend receives the unit as the numeric code in text form.
			trend.SetUnit(curve.UnitId.ToString());

			// The loop runs between Open(true) and Open(false) on the manager; searchShotForDate
			// uses the same bracket.
			echoManager.Open(true);
			int iShotCount = echoManager.GetNumberOfShots();
			for (int idx = 0; idx < iShotCount; idx++)
			{
				// Only the two distances and their statuses are requested for each shot.
				EchoShot shot = echoManager.GetShotFromIndex(idx, EchoShot.EchoShotItems.Distanz, EchoShot.EchoShotItems.Dist_Status, EchoShot.EchoShotItems.Distanz_2, EchoShot.EchoShotItems.Dist_Status_2);
				// Shot times are stored as OLE Automation dates, in days.
				DateTime dt = DateTime.FromOADate (shot.DateValue);
				int iProbeStatus = 0;
				double dEchoSubj = 0.0d;
				int iFlexStatus = 0;
                double dFlexSubject = 0.0d;

				#region Ausleseten der Sensordaten
				// Missing items leave their default of 0; if one read throws, the remaining fields
				// of that shot also keep 0 and the loop goes on.
				try
				{
					// Sensordaten holen und inr Variable schreiben
					if (shot.Items[(int)EchoShot.EchoShotItems.Dist_Status] != null) iProbeStatus = (int)shot.GetItemData((int)EchoShot.EchoShotItems.Dist_Status);
                    if (shot.Items[(int)EchoShot.EchoShotItems.Distanz] != null) dEchoSubj = (double)shot.GetItemData((int)EchoShot.EchoShotItems.Distanz);
					if (shot.Items[(int)EchoShot.EchoShotItems.Dist_Status_2] != null) iFlexStatus = (int)shot.GetItemData((int)EchoShot.EchoShotItems.Dist_Status_2);
                    if (shot.Items[(int)EchoShot.EchoShotItems.Distanz_2] != null) dFlexSubject = (double)shot.GetItemData((int)EchoShot.EchoShotItems.Distanz_2);
				}
				catch (Exception)
				{
				}
				#endregion

                // Distances are read in meter and converted to the curve's unit, with 3.0 passed
                // as the last ConvertUnit argument.
                dConvertedValue[0] = UnitConversionTable.ConvertUnit(dEchoSubj, UnitMeter, curve.UnitId, 3.0d);
				iConvertedValue[0] = 0;			// default 0 Gut
				// Status 0 or 3 is written as 0; any other is written as TrendStatusBad. For
				// example, status 3 gives 0 and status 5 gives TrendStatusBad.
				switch (iProbeStatus)
				{
					case 0:
						break;

					case 3:
						break;

					default:
						iConvertedValue[0] = TrendStatusBad;	// Bad
						break;
				}

                if (bFlex)
				{
                    dConvertedValue[1] = UnitConversionTable.ConvertUnit(dFlexSubject, UnitMeter, curve.UnitId, 3.0d);
					iConvertedValue[1] = 0;
					switch (iFlexStatus)
					{
						case 0:
							break;

						case 3:
							break;

						default:
                            iConvertedValue[1] = TrendStatusBad;
							break;
					}
				}

				// Wert auf Curve schreiben
				trend.AddData (dt, dConvertedValue, iConvertedValue);
				// Progress is updated every 100 shots using integer math; with 2500 shots, idx
				// 1200 gives 100*1200/2500 = 48. DoEvents keeps the window responsive meanwhile.
				if (idx % 100 == 0)		// nur alle 100 Messung Pos ausgeben
				{
					curve.Progress = (100 * idx) / iShotCount;
					Application.DoEvents();
				}
			}

			// Progress is reset once all shots are written.
			curve.Progress = 0;
			echoManager.Open(false);
			m_tvEchoTrend = null;
			// Linking needs an MDI parent of type Viewer; without one, the trend file is written
			// but not opened.
			if (MdiParent is Viewer)
			{
				Viewer mdi = (Viewer)MdiParent;
				string sTrendFile = trend.GetFilename();
				string sTrendPath = trend.GetFilepath();
				mdi.OpenFiles (new string[] {System.IO.Path.Combine (sTrendPath, sTrendFile)});	// das Trenderfile öffnen
 				foreach (Form frm in mdi.MdiChildren)
				{
					if (frm is TrendViewer)
					{
						TrendViewer actTrend = frm as TrendViewer;
						// The trend window is recognized by a title equal to the trend file name.
						if (actTrend.Text == sTrendFile)
						{
							m_tvEchoTrend = actTrend;
							actTrend.SetEchoViewer(this);
							// Generating is blocked until TrendClosed, so a file has at most one
							// linked trend at a time.
							miGotoTrend.Enabled = true;
							miGenerateTrend.Enabled = false;
						}
					}
				}
			}
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Moves the linked trend to the current shot's time and brings it forward; errors are only
		/// written to trace.
		/// </summary>
		private void miGotoTrend_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_tvEchoTrend != null)
				{
					double dTime = echoManager.GetShot().DateValue;
					m_tvEchoTrend.SetTrendTime (dTime);
					m_tvEchoTrend.BringToFront();
				}
			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.WriteLine ("Error: " + exc.Message, "EchoViewer GotoTrend");
			}
		}

		/// <summary>
		/// Called by the linked trend window when it closes; it clears the link and allows a new
		/// trend to be generated.
		/// </summary>
		public void TrendClosed()
		{
			m_tvEchoTrend = null;
			miGotoTrend.Enabled = false;
			miGenerateTrend.Enabled = true;
		}

		/// <summary>
		/// Takes a zero-based shot index.
		/// </summary>
		public void SetEchoCurveNo (int iCurveNo)
		{
			echoManager.CurrentIndex = iCurveNo;
		}

		/// <summary>
		/// Finds the shot for an OLE date. It first guesses an index by linear interpolation
		/// between the first and last shot times, then corrects that guess with power-of-two steps.
		/// It stops once the current shot lies at or up to one second after the target, or when the
		/// step size reaches zero.
		/// </summary>
		public void SetEchoCurveTime (double dTime)
		{
			int iSteps = 0;

			iSteps=0;
			int iShotCount = echoManager.GetNumberOfShots();
			double dTimeFirst = echoManager.GetShotFromIndex(0, EchoShot.EchoShotItems.Distanz).DateValue;
			double dTimeLast = echoManager.GetShotFromIndex(iShotCount-1, EchoShot.EchoShotItems.Distanz).DateValue;
			// For example, first 0.0, last 10.0, 1000 shots and target 2.5 give (2.5/10)*1000 =
			// 250; results outside the file are clamped to 0 or the last index.
			int iIdx = (dTimeLast > dTimeFirst) ? (int)(((dTime - dTimeFirst) / (dTimeLast - dTimeFirst)) * iShotCount) : 0;
			if (iIdx >= iShotCount) iIdx = iShotCount - 1;
			if (iIdx < 0) iIdx = 0;
			double dAct = echoManager.GetShotFromIndex (iIdx, EchoShot.EchoShotItems.Distanz).DateValue;

			// One second expressed in days, because OLE dates count in days.
			double dMinDiff = TimeSpan.FromSeconds (1).TotalDays;

			// Estimated error of the guess in shots; for example, 0.03 days off over a 10-day
			// range with 1000 shots gives 0.03/10*1000 = 3.
			int iDiff = (int)Math.Abs ((((dAct - dTime) / (dTimeLast - dTimeFirst) * iShotCount)));
			int iStart = 1;

			// iStart becomes the smallest power of two above iDiff: for iDiff 3, 1 to 2 to 4 while
			// iDiff goes 3 to 1 to 0; for iDiff 0, it stays 1.
			while (iDiff>0)
			{
				iStart = iStart<<1;
				iDiff = iDiff>>1;
			}

			// Continues while the target is later than the current shot, or at least one second
			// earlier than it.
			for (int diff = iStart; ((dTime <= dAct - dMinDiff) || (dTime > dAct)) && (diff > 0); diff>>= 1)
			{
				// The target lies after the current shot, so the index steps forward and is
				// clamped to the last shot.
				if (dTime > dAct)	//	Zu klein
				{
					iIdx +=diff;
					if (iIdx>=iShotCount) iIdx = iShotCount - 1;
					
					try
					{
						dAct = echoManager.GetShotFromIndex (iIdx, EchoShot.EchoShotItems.Distanz).DateValue;
					}
					catch (Exception exc)
					{
						System.Diagnostics.Trace.WriteLine ("Error: " + exc.Message, "EchoViewer SetEchoCurveTime");
					}

					// If the first full step still falls short, diff is set to twice iStart. The
					// loop's halving brings it back to iStart, so the search keeps moving by
					// iStart until it passes the target, and only then starts halving.
					// At the last shot there is nothing further to step to, so the steps halve.
					if ((diff == iStart) && (dTime > dAct) && (iIdx < iShotCount - 1)) diff = iStart<<1;
				}
				else		// dTime < dAct Zu hoch
				{
					// The target lies before the current shot, so the index steps back and is
					// clamped to 0.
					iIdx -= diff;

					if (iIdx<0) iIdx = 0;

					dAct = echoManager.GetShotFromIndex (iIdx, EchoShot.EchoShotItems.Distanz).DateValue;

					// Mirrors the forward branch: while a full first step still lands after the
					// target and index 0 has not been reached, the loop keeps stepping by iStart.
					if ((diff == iStart) && ( dTime<dAct) && (iIdx > 0)) diff = iStart<<1;
				}
				iSteps++;
			}

			// Only the index is set here; no shot is pushed to the curve directly.
			echoManager.CurrentIndex = iIdx;
		}

		/// <summary>
		/// Prefills both pickers with the current shot's time, shows the panel, and disables both
		/// goto items until OK or Cancel is chosen.
		/// </summary>
		private void miGotoDateTime_Click(object sender, EventArgs e)
		{
			DateTime dt = DateTime.FromOADate (echoManager.GetShot().DateValue);

			dtpGotoDate.Value = dt;
			dtpGotoTime.Value = dt;

			panelGotoDateTime.Visible = true;
			miGotoCurveNo.Enabled = false;
			miGotoDateTime.Enabled = false;
		}

		/// <summary>
		/// Curve numbers are shown 1-based, so index 0 is curve 1; nothing happens for a file
		/// without shots.
		/// </summary>
		private void miGotoCurveNo_Click(object sender, EventArgs e)
		{
			int iShotCount = echoManager.GetNumberOfShots();
			if (iShotCount > 0)
			{
				numericUpDownCurve.Minimum = 1;
				numericUpDownCurve.Maximum = iShotCount;
				// The current index + 1 is within the range set just above, so setting Value does
				// not exceed Minimum or Maximum.
				numericUpDownCurve.Value = echoManager.CurrentIndex + 1;
				panelGotoCurve.Visible = true;
				miGotoCurveNo.Enabled = false;
				miGotoDateTime.Enabled = false;
			}
		}

		/// <summary>
		/// Transfer is enabled only while the picked date plus time differs from the current shot's
		/// time; the time picker's handler repeats the same check.
		/// </summary>
		private void dtpGotoDate_ValueChanged(object sender, EventArgs e)
		{
			DateTime dtDate = dtpGotoDate.Value.Date;
			TimeSpan tsTime = dtpGotoTime.Value.TimeOfDay;
			dtDate = dtDate.Add (tsTime);
			if (dtDate.ToOADate() != echoManager.GetShot().DateValue) buttonGotoTransfer.Enabled = true;
			else buttonGotoTransfer.Enabled = false;
		}

		/// <summary>
		/// Same check as the date picker, so a change to either picker updates Transfer.
		/// </summary>
		private void dtpGotoTime_ValueChanged(object sender, EventArgs e)
		{
			DateTime dtDate = dtpGotoDate.Value.Date;
			TimeSpan tsTime = dtpGotoTime.Value.TimeOfDay;
			dtDate = dtDate.Add (tsTime);
			if (dtDate.ToOADate() != echoManager.GetShot().DateValue) buttonGotoTransfer.Enabled = true;
			else buttonGotoTransfer.Enabled = false;
		}

		/// <summary>
		/// Searches for the shot, closes the panel and re-enables both goto items.
		/// </summary>
		private void buttonGotoOk_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			// Curve updates are suppressed during the search and re-enabled after it.
			m_bShowEchocurveEnabled = false;
			DateTime dtDate = dtpGotoDate.Value.Date;
			TimeSpan tsTime = dtpGotoTime.Value.TimeOfDay;
			dtDate = dtDate.Add (tsTime);
			searchShotForDate (dtDate);
			buttonGotoTransfer.Enabled = false;
			miGotoCurveNo.Enabled = true;
			miGotoDateTime.Enabled = true;
			m_bShowEchocurveEnabled = true;
			panelGotoDateTime.Visible = false;

			Cursor = Cursors.Default;
		}
		private void buttonGotoCancel_Click(object sender, EventArgs e)
		{
			panelGotoDateTime.Visible = false;
			miGotoCurveNo.Enabled = true;
			miGotoDateTime.Enabled = true;
		}

		/// <summary>
		/// Runs the same search as OK but keeps the panel open for another try.
		/// </summary>
		private void buttonGotoTransfer_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			
			m_bShowEchocurveEnabled = false;
			DateTime dtDate = dtpGotoDate.Value.Date;
			TimeSpan tsTime = dtpGotoTime.Value.TimeOfDay;
			dtDate = dtDate.Add (tsTime);
			searchShotForDate (dtDate);
			m_bShowEchocurveEnabled = true;
			buttonGotoTransfer.Enabled = false;

			Cursor = Cursors.Default;
		}
		
		/// <summary>
		/// Binary search for the shot nearest a date, which assumes shot times rise with the index.
		/// Only the half on the target's side of the current shot is searched, and the manager's
		/// current index moves to each midpoint. When only two adjacent shots remain, the closer
		/// one wins, with ties going to the later one, and it is then shown.
		/// </summary>
		private void searchShotForDate (DateTime dtDate)
		{
			double dTimeStart = echoManager.GetShot().DateValue;
			int iIdxStart = echoManager.CurrentIndex;
			echoManager.Open (true);

			int iIdxStart2Search = 0;
			int iIdxEnd2Search = echoManager.GetNumberOfShots() - 1;

			double dTimeSearch = dtDate.ToOADate ();
			int iLoop = 0;

			// For example, with current index 40 and a later target the range is 40 to last;
			// otherwise it is 0 to 40.
			if (dTimeSearch > dTimeStart) iIdxStart2Search = iIdxStart;
			else iIdxEnd2Search = iIdxStart;

			while (iIdxStart2Search < iIdxEnd2Search)
			{
				// For example, range 40..43 gives 41; range 40..41 gives 40, which equals the
				// start and triggers the two-shot case.
				int iIdx = iIdxStart2Search + ((iIdxEnd2Search - iIdxStart2Search) / 2);

				echoManager.CurrentIndex = iIdx;

				double dTime = echoManager.GetShot().DateValue;
		
				// iIdx equals the start only when the end is exactly one past it.
				if (iIdx == iIdxStart2Search)			// Sonderfall keine Mitte vorhandnen  1 vor 2
				{
					echoManager.CurrentIndex = iIdxEnd2Search;
					double dTime2 = echoManager.GetShot().DateValue;

					// The earlier shot is kept only when it is strictly closer; otherwise the
					// index stays on the later one.
					if (Math.Abs(dTimeSearch - dTime) < Math.Abs (dTimeSearch - dTime2)) 
					{
						// unterstes
						echoManager.CurrentIndex = iIdx;
					}
				
					iIdxStart2Search = iIdxEnd2Search;
				}
				else if (dTimeSearch > dTime)
				{
					iIdxStart2Search = iIdx;
				}
				else
				{
					iIdxEnd2Search = iIdx;
				}

				iLoop++;
			}
			curve.SetEchoShot (echoManager.GetShot());

			// The index is saved before Open(false) and restored after it, so the chosen shot
			// stays current.
			int iCurrent = echoManager.CurrentIndex;

			echoManager.Open (false);
			echoManager.CurrentIndex = iCurrent;
		}

		#endregion

		/// <summary>
		/// Transfer is enabled only when the entered number differs from the current 1-based curve
		/// number.
		/// </summary>
		private void numericUpDownCurve_ValueChanged(object sender, EventArgs e)
		{
			if (numericUpDownCurve.Value != (echoManager.CurrentIndex + 1))
				buttonCurveTransfer.Enabled = true;
			else buttonCurveTransfer.Enabled = false;
		}

		/// <summary>
		/// Converts the number back to a zero-based index, shows that shot, and closes the panel.
		/// </summary>
		private void buttonCurveOk_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			echoManager.CurrentIndex = (int)numericUpDownCurve.Value - 1;
			curve.SetEchoShot (echoManager.GetShot());

			buttonCurveTransfer.Enabled = false;
			miGotoCurveNo.Enabled = true;
			miGotoDateTime.Enabled = true;
			panelGotoCurve.Visible = false;

			Cursor = Cursors.Default;
		}

		private void buttonCurveCancel_Click(object sender, EventArgs e)
		{
			panelGotoCurve.Visible = false;
			buttonCurveTransfer.Enabled = false;
			miGotoCurveNo.Enabled = true;
			miGotoDateTime.Enabled = true;
		}

		/// <summary>
		/// Only moves the manager's index; the panel stays open.
		/// </summary>
		private void buttonCurveTransfer_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			echoManager.CurrentIndex = (int)numericUpDownCurve.Value - 1;

			Cursor = Cursors.Default;
		}

		private void miPrint_Click(object sender, EventArgs e)
		{
			curve.PrintCurrentView ();
		}

		/// <summary>
		/// A selection in the curve is mirrored in the table and remembered so it can be reapplied
		/// after a unit change.
		/// </summary>
		private void curve_SelectedEchoDataIdNo(int iIdNo)
		{
			echoTable.SetSelectedEchoDataIdNo (iIdNo);
			m_iSelectedElement = iIdNo;
		}

		/// <summary>
		/// A selection in the table is mirrored in the curve; the reverse direction is handled in
		/// curve_SelectedEchoDataIdNo.
		/// </summary>
		private void echoTable_SelectedEchoDataIdNo(int iIdNo)
		{
			curve.SetSelectedEchoDataIdNo (iIdNo);
		}

		#region Anzeigeeinheit
		/// <summary>
		/// Handles a unit change made inside the curve: the table, headline, selection and saved
		/// setting follow, and the menu checks follow only for feet or meter.
		/// </summary>
		private void curve_UnitChanged(int iUnitId)
		{
			echoTable.Unit = iUnitId;
			SetTableHeadline (iUnitId);
			echoTable.ShowEchos();
			echoTable.SetSelectedEchoDataIdNo (m_iSelectedElement);

			settings.EchoUnitShowCode = iUnitId;
			switch (settings.EchoUnitShowCode)
			{
				case UnitFeet:
					miUnitM.Checked = false;
					miUnitFt.Checked = true;
					break;

				case UnitMeter:
					miUnitM.Checked = true;
					miUnitFt.Checked = false;
					break;

			}
		}

		/// <summary>
		/// Column headings depend on the platform. P2 uses dB columns and an alternate unit in the
		/// fourth column; P3 uses the display unit in both distance columns, with a mV layout for
		/// Flex devices and an eight-column dB layout otherwise. Nothing is set without a context
		/// or for any other platform.
		/// </summary>
		private void SetTableHeadline (int iUnitId)
		{
			UnitList ul = new UnitList(UnitListShortText);	// alle Units liste beziehen

			string sunit = ul.Unit(iUnitId);			// aktuelle Anzeigeeinheit holen

			// Headline ändern
			if (context != null)
			{
				if (context.Plattform == "P2")
				{
					// The alternate unit is centimeter when meter is shown and feet for any other
					// unit; for example, meter gives cm and feet gives ft.
					string sunitAlt = ul.Unit ((iUnitId == UnitMeter) ? UnitCentimeter : UnitFeet);



					echoTable.SetHeadline (dictionary.Text("2709"),
						dictionary.Text("2802") + " [" + sunit + "]",
						dictionary.Text("2706") + " [dB]",
						dictionary.Text("2804") + " [" + sunitAlt + "]",
						dictionary.Text("devA_sId_367") + " [%]",
						dictionary.Text("2704") + " [dB]", 
						dictionary.Text("2703") + " [dB]");
				}
				else if (context.Plattform == "P3")
				{
					// The Flex check uses the device type id that OpenFile took from the sensor.
					if (P3Functions.IsFlex(context.DeviceTypeId))
                    {
	                    echoTable.SetHeadline(dictionary.Text("2709"),
		                    dictionary.Text("2802") + " [" + sunit + "]",
		                    dictionary.Text("2706") + " [mV]",
		                    dictionary.Text("2804") + " [" + sunit + "]",
		                    dictionary.Text("devA_sId_120426_144043") + " [mV]",
		                    dictionary.Text("devA_sId_94") + " [%]",
		                    dictionary.Text("devC_sId_598") + " [%]");
                    }
                    else
                    {
	                    echoTable.SetHeadline(dictionary.Text("2709"),
		                    dictionary.Text("2802") + " [" + sunit + "]",
		                    dictionary.Text("2706") + " [dB]",
		                    dictionary.Text("2804") + " [" + sunit + "]",
		                    dictionary.Text("devA_sId_368") + " [%]",
		                    dictionary.Text("4654") + " [dB]",
		                    dictionary.Text("devA_sId_94") + " [%]",
		                    dictionary.Text("devC_sId_598") + " [%]");
                    }
				}
			}
		}



		/// <summary>
		/// Meter chosen from the menu: the curve, the table, the headline, the redrawn echoes and
		/// the selection are updated, and the code is stored for saving on close.
		/// </summary>
		private void miUnitM_Click(object sender, EventArgs e)
		{
			int iUnitId = UnitMeter;

			// Menu
			miUnitM.Checked = true;
			miUnitFt.Checked = false;

			curve.UnitId = iUnitId;		//  im CurveView Setzen
			echoTable.Unit = iUnitId;	//	in der Tabelle Setzen
			SetTableHeadline (iUnitId);
			echoTable.ShowEchos();
			echoTable.SetSelectedEchoDataIdNo (m_iSelectedElement);

			settings.EchoUnitShowCode = iUnitId;
		}

		/// <summary>
		/// Same sequence as for meter, with the feet code.
		/// </summary>
		private void miUnitFt_Click(object sender, EventArgs e)
		{
			int iUnitId = UnitFeet;

			miUnitM.Checked = false;
			miUnitFt.Checked = true;

			curve.UnitId = iUnitId;		//  im CurveView Setzen
			echoTable.Unit = iUnitId;	//	in der Tabelle Setzen
			SetTableHeadline (iUnitId);
			echoTable.ShowEchos();
			echoTable.SetSelectedEchoDataIdNo (m_iSelectedElement);

			settings.EchoUnitShowCode = iUnitId;
		}

		#endregion


	}
}
