/*
 * Provides a settings dialog that reads, edits and saves shared DTM options. Most values are
 * stored as integer ids in a dtm.ini file under common application data, and the two HART telegram
 * lengths are stored in a registry key under HKLM. Catalog, channel-name and Prog-ID choices are
 * also applied through the DevicesXml, ChangeProgId and ChangeChannelName calls. The constructor
 * builds the controls; AddInit then localizes them, restricts admin-only dropdowns, creates the
 * shared IniFile and fills the controls through ReadIni and ReadRegistry. On OK, the controls are
 * first compared with the still unchanged ini to find interop changes, then WriteIni and
 * WriteRegistry save, and CompareIni rereads the file to confirm the save. Validation handlers
 * share one list of controls that keep OK disabled, and bDataChanged decides whether closing asks
 * for confirmation.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.AccessControl;
using System.Security.Principal;

using ZALVAREN.EddDtmSuite.sgControls;
using sgControls = ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using VendorSpecifics;
using DtmDevicesAdditional;

namespace Configurator
{
    /// <summary>
    /// Zusammenfassung für ZalvarenDtmConfigurator
    /// </summary>
    public class ZalvarenDtmConfigurator : System.Windows.Forms.Form
    {
        #region Konstanten zur Darstellung

        /// <summary>
        /// Ini section names. The values below are key names, and the string, not the field name,
        /// is what is stored in the file.
        /// </summary>
        public readonly string Selection        = "StartOptions";
        /// <summary>
        /// Section for the catalog, channel-name and Prog-ID keys only. Every other key, including
        /// the type descriptor, modal dialog and export keys, is stored under Selection.
        /// </summary>
        public readonly string InteropSelection = "Interoperability";

        /// <summary>
        /// Each key below holds a dropdown id written as decimal text, for example "0" or "1".
        /// ReadIni turns it back into CurrentValueId with int.Parse.
        /// </summary>
        public readonly string TrendAutostart     = "TrendAutostart";
        public readonly string HighResolution     = "HighResolution";
        /// <summary>
        /// Separate from EchoDataTable, which holds the echo-data dropdown. ReadIni and CompareIni
        /// never read this key back.
        /// </summary>
        public readonly string Echodata           = "Echodata";
        public readonly string ExtendedDisplayRange = "ExtendedDisplayRange";
        public readonly string LoadallCurves      = "LoadallCurves";

        // Service-Mode
        public readonly string AuditTrail         = "AuditTrail";
        /// <summary>
        /// ReadIni uses this key twice: once to choose the layout through SetServiceMode and once
        /// as the service-mode dropdown value, so both start from the same stored number.
        /// </summary>
        public readonly string ServiceLogin       = "ServiceLogin";
        public readonly string IdentificateionArea= "IdentificationArea";

        /// <summary>
        /// Holds the echo-data dropdown id. A missing key reads as 0.
        /// </summary>
        public readonly string EchoDataTable      = "EchoDataTable";
        /// <summary>
        /// Holds the echo-curve-on-connect dropdown, which is forced to 0 whenever the
        /// synchronized-mode dropdown becomes 0.
        /// </summary>
        public readonly string AutoEchoUpload     = "AutoEchoUpload";

        // Interoperability
        public readonly string ServiceRecordPath = "ServiceRecordPath";

        // Synchronisierung
        public readonly string SynchronizedMode = "SynchronizedMode";
        /// <summary>
        /// Saved under Selection like the synchronized mode. A missing key reads as 0, the first of
        /// the interval ids.
        /// </summary>
        public readonly string CyclicParameterRefreshTime = "CyclicParameterRefreshTime";

        // Kommunikation
        public readonly string ComtestAvailable = "ComtestAvailable";

        /// <summary>
        /// The stored key is "CatalogSeparateV4". Renaming the string would orphan existing
        /// settings.
        /// </summary>
        public readonly string Catalog              = "CatalogSeparateV4";
        /// <summary>
        /// One key per channel dropdown. buttonOK_Click treats a stored 1 as the PV_ choice and any
        /// other id as the AI_ choice.
        /// </summary>
        public readonly string ProfibusChannelPuls  = "ProfibusChannelNamePuls";
        public readonly string ProfibusChannelBar   = "ProfibusChannelNameBar";
        public readonly string ProfibusChannelSon   = "ProfibusChannelNameSon";
        public readonly string ProfibusChannelFlex  = "ProfibusChannelNameFlex";
        public readonly string ProfibusChannelCal   = "ProfibusChannelNameCal";
        /// <summary>
        /// Holds the Prog-ID dropdown id: 0 is the "&gt;= 1.60.0" entry and 1 the "&lt;= 1.55.0"
        /// entry, which buttonOK_Click maps to /DNDTM and /VBDTM.
        /// </summary>
        public readonly string Projects             = "OldProjects";
        /// <summary>
        /// Read and written under Selection, not InteropSelection, although its dropdown sits on
        /// the interop tab.
        /// </summary>
        public readonly string TypeDescriptorText   = "UseDtmInfoTypeDescriptorText";
        /// <summary>
        /// A missing key reads as 1, so modal dialogs count as allowed until the file says
        /// otherwise.
        /// </summary>
        public readonly string AllowModalDialog     = "AllowModalDialogs";
        /// <summary>
        /// A missing key reads as 1. The matching dropdown is visible only in service mode.
        /// </summary>
        public readonly string ExportRecordsToDataViewer = "ExportRecordsToDataViewer";

        #endregion

        #region Daten für das Dialog-Handling

        // Directory Enthält die ini und die DTM.ini
        private string sSelectorPath = "";

        // Directory für die DTM-Assemblys
        private string sDtmAssemblyPath = "";

        /// <summary>
        /// File name part of sSelectorPath. AddInit sets both together, either from the found file
        /// or from the fixed fallback name.
        /// </summary>
        private string sSelectorFileName = "";

        /// <summary>
        /// Set when a save could not be verified. It makes closing ask for confirmation.
        /// </summary>
        private bool bDataChanged = false;
        /// <summary>
        /// Caption of every help InfoBox. The German default stays when no language files load.
        /// </summary>
        string sHelpText = "Hilfe";
        /// <summary>
        /// Replaced in AddInit by the dtm.ini path under common application data before the IniFile
        /// is created. The start value only holds until then.
        /// </summary>
        string sDtmIniPath = @"C:\";
        /// <summary>
        /// Install directory taken from Installation.InstallPath. The language, Bitmaps, xml and
        /// DtmSelector folders are resolved beneath it.
        /// </summary>
        string sDtmPath = @"C:\";
        /// <summary>
        /// Starts true. AddInit clears it only on systems with UAC when the user is not an
        /// administrator.
        /// </summary>
        bool bRunWithAdminRights = true;

        /// <summary>
        /// Set together with the disabled dropdowns for non-admin users and cleared the first time
        /// the hint is shown, so the hint appears at most once per dialog.
        /// </summary>
        bool showAdminRequiredMessageOnInteropTab = false;

        /// <summary>
        /// When true, buttonOK applies every catalog and channel setting even if it is unchanged.
        /// </summary>
        public readonly bool bWriteRegistryWithoutChanging = false;

        /// <summary>
        /// Null until AddInit builds it, and it stays null if the language files cannot be loaded.
        /// The text lookups below test it first and fall back to German literals, while
        /// ServiceLogin.SetDictionary receives it as it is.
        /// </summary>
        private TextProvider dictionary = null;
        /// <summary>
        /// Set by a HART length handler only for an in-range value. Read only by WriteRegistry.
        /// </summary>
        private bool hartLengthChanged = false;
        #endregion

        #region Daten für die Verwaltung der Parameter von Seitenbereich Basiseinstellungen

        /// <summary>
        /// Created in AddInit before ReadIni. Each method that reads sets DefaultReturn first,
        /// because otherwise the value left by the previous reader would decide what a missing key
        /// returns.
        /// </summary>
        IniFile ini = null;
        /// <summary>
        /// Starts true so that the first SetServiceMode(false) changes the layout.
        /// </summary>
        private bool bServiceMode = true;
        /// <summary>
        /// Controls that currently block OK. OK is enabled only while this list is empty.
        /// </summary>
        private List<object> buttonOkDisabledObjects = new List<object>();

        #endregion

        #region Datenelemente und Konstruktoren

        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private ImageList imageList1;
        /// <summary>
        /// Its Enabled state is managed by SetButtonOkDisabled and SetButtonOkEnabled through
        /// buttonOkDisabledObjects. Setting it directly elsewhere would bypass that list.
        /// </summary>
        private Button buttonOK;
        private Button buttonCancel;
        private Label label1;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        /// <summary>
        /// Visible only while service mode is off. SetServiceMode hides it once the login has
        /// succeeded.
        /// </summary>
        private Button buttonServiceLogin;
        private TabControl tabControl1;
        private TabPage tabPageStandard;
        /// <summary>
        /// AddInit removes this page from tabControl1 when no selector executable exists. The field
        /// still refers to it, so SelectedTab comparisons then never match.
        /// </summary>
        private TabPage tabPageInterop;
        /// <summary>
        /// SetServiceMode moves this box up or down. Its OK/Error state is set by the value
        /// handler, the load check and the save check.
        /// </summary>
        private sgTextBox sgTextBoxServiceRecordPath;
        private sgDropdownList sgDropdownListLoadCuveByConnection;
        private sgDropdownList sgDropdownListAuditTrail;
        private sgDropdownList sgDropdownListIdentArea;
        private sgDropdownList sgDropdownListService;
        private sgDropdownList sgDropdownListResolution;
        private sgDropdownList sgDropdownListDeviceTrend;
        private sgDropdownList sgDropdownListViewArea;
        private sgDropdownList sgDropdownListCurves;
        private sgDropdownList sgDropdownListEchoData;
        private sgDropdownList sgDropdownListCatalog;
        private sgDropdownList sgDropdownListProjects;
        private sgDropdownList sgDropdownListProfibusChannelPuls;
        private sgDropdownList sgDropdownListProfibusChannelCal;
        private sgDropdownList sgDropdownListProfibusChannelFlex;
        private sgDropdownList sgDropdownListProfibusChannelSon;
        private sgDropdownList sgDropdownListProfibusChannelBar;
        private TabPage tabPageSpecial;
        private sgDropdownList sgDropdownListCyclicParameterRefreshTime;
        private sgDropdownList sgDropdownListSynchronizedMode;
        private sgDropdownList sgDropdownListUseDtmInfoTypeDescriptorText;
        /// <summary>
        /// Starts hidden. AddInit places it at the Prog-ID dropdown's location, and ReadIni copies
        /// that dropdown's shown text into it.
        /// </summary>
        private sgTextBox sgTextBoxProjectsAdmin;
        /// <summary>
        /// The designer value 27 matches the default ReadRegistry restores before it reads the
        /// registry.
        /// </summary>
        private sgTextBox sgTextBoxHartLengthResponce;
        /// <summary>
        /// The designer value 31 matches the default ReadRegistry restores before it reads the
        /// registry.
        /// </summary>
        private sgTextBox sgTextBoxHartLengthRequest;
        private TabPage tabPageCommunication;
        private sgDropdownList sgDropdownListAllowModalDialog;
        private sgDropdownList sgDropdownListExportRecordsToDataViewer;
        private sgDropdownList sgDropdownListComtestAvailable;

        /// <summary>
        /// InitializeComponent must run before AddInit, because AddInit localizes, fills and may
        /// remove controls that only exist afterwards.
        /// </summary>
        public ZalvarenDtmConfigurator(string[] args)
        {
            // Set again before AddInit, which clears it only for a non-admin user on a system with
            // UAC.
            bRunWithAdminRights = true;
            this.InitializeComponent();
            AddInit();
        }


        #endregion
        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        ///     Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The base Form disposes its child
            // controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        ///     Erforderliche Methode für die Designerunterstützung.
        /// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "generated by Form Designer")]
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZalvarenDtmConfigurator));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.buttonServiceLogin = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageStandard = new System.Windows.Forms.TabPage();
            this.sgDropdownListComtestAvailable = new sgControls.sgDropdownList();
            this.sgTextBoxServiceRecordPath = new sgControls.sgTextBox();
            this.sgDropdownListLoadCuveByConnection = new sgControls.sgDropdownList();
            this.sgDropdownListAuditTrail = new sgControls.sgDropdownList();
            this.sgDropdownListIdentArea = new sgControls.sgDropdownList();
            this.sgDropdownListService = new sgControls.sgDropdownList();
            this.sgDropdownListResolution = new sgControls.sgDropdownList();
            this.sgDropdownListDeviceTrend = new sgControls.sgDropdownList();
            this.sgDropdownListViewArea = new sgControls.sgDropdownList();
            this.sgDropdownListCurves = new sgControls.sgDropdownList();
            this.sgDropdownListEchoData = new sgControls.sgDropdownList();
            this.sgDropdownListExportRecordsToDataViewer = new sgControls.sgDropdownList();
            this.tabPageCommunication = new System.Windows.Forms.TabPage();
            this.sgTextBoxHartLengthResponce = new sgControls.sgTextBox();
            this.sgTextBoxHartLengthRequest = new sgControls.sgTextBox();
            this.tabPageSpecial = new System.Windows.Forms.TabPage();
            this.sgDropdownListCyclicParameterRefreshTime = new sgControls.sgDropdownList();
            this.sgDropdownListSynchronizedMode = new sgControls.sgDropdownList();
            this.tabPageInterop = new System.Windows.Forms.TabPage();
            this.sgDropdownListAllowModalDialog = new sgControls.sgDropdownList();
            this.sgTextBoxProjectsAdmin = new sgControls.sgTextBox();
            this.sgDropdownListUseDtmInfoTypeDescriptorText = new sgControls.sgDropdownList();
            this.sgDropdownListProfibusChannelCal = new sgControls.sgDropdownList();
            this.sgDropdownListProfibusChannelFlex = new sgControls.sgDropdownList();
            this.sgDropdownListProfibusChannelSon = new sgControls.sgDropdownList();
            this.sgDropdownListProfibusChannelBar = new sgControls.sgDropdownList();
            this.sgDropdownListCatalog = new sgControls.sgDropdownList();
            this.sgDropdownListProjects = new sgControls.sgDropdownList();
            this.sgDropdownListProfibusChannelPuls = new sgControls.sgDropdownList();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPageStandard.SuspendLayout();
            this.tabPageCommunication.SuspendLayout();
            this.tabPageSpecial.SuspendLayout();
            this.tabPageInterop.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOK.Location = new System.Drawing.Point(662, 508);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(128, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCancel.Location = new System.Drawing.Point(798, 508);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(128, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Abbruch";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label1.Location = new System.Drawing.Point(8, 64);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(910, 32);
            this.label1.TabIndex = 6;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(-982, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(1920, 58);
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(8, 120);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(168, 304);
            this.pictureBox2.TabIndex = 8;
            this.pictureBox2.TabStop = false;
            // 
            // buttonServiceLogin
            // 
            this.buttonServiceLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonServiceLogin.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonServiceLogin.Location = new System.Drawing.Point(8, 508);
            this.buttonServiceLogin.Name = "buttonServiceLogin";
            this.buttonServiceLogin.Size = new System.Drawing.Size(128, 23);
            this.buttonServiceLogin.TabIndex = 4;
            this.buttonServiceLogin.Text = "Service Login";
            this.buttonServiceLogin.Click += new System.EventHandler(this.buttonServiceLogin_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPageStandard);
            this.tabControl1.Controls.Add(this.tabPageCommunication);
            this.tabControl1.Controls.Add(this.tabPageSpecial);
            this.tabControl1.Controls.Add(this.tabPageInterop);
            this.tabControl1.Location = new System.Drawing.Point(182, 99);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(744, 392);
            this.tabControl1.TabIndex = 15;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageStandard
            // 
            this.tabPageStandard.AutoScroll = true;
            this.tabPageStandard.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(220)))));
            this.tabPageStandard.Controls.Add(this.sgDropdownListComtestAvailable);
            this.tabPageStandard.Controls.Add(this.sgTextBoxServiceRecordPath);
            this.tabPageStandard.Controls.Add(this.sgDropdownListLoadCuveByConnection);
            this.tabPageStandard.Controls.Add(this.sgDropdownListAuditTrail);
            this.tabPageStandard.Controls.Add(this.sgDropdownListIdentArea);
            this.tabPageStandard.Controls.Add(this.sgDropdownListService);
            this.tabPageStandard.Controls.Add(this.sgDropdownListResolution);
            this.tabPageStandard.Controls.Add(this.sgDropdownListDeviceTrend);
            this.tabPageStandard.Controls.Add(this.sgDropdownListViewArea);
            this.tabPageStandard.Controls.Add(this.sgDropdownListCurves);
            this.tabPageStandard.Controls.Add(this.sgDropdownListEchoData);
            this.tabPageStandard.Controls.Add(this.sgDropdownListExportRecordsToDataViewer);
            this.tabPageStandard.Location = new System.Drawing.Point(4, 22);
            this.tabPageStandard.Name = "tabPageStandard";
            this.tabPageStandard.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageStandard.Size = new System.Drawing.Size(736, 366);
            this.tabPageStandard.TabIndex = 0;
            this.tabPageStandard.Text = "Grundeinstellungen";
            this.tabPageStandard.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tabPageStandard_MouseDown);
            // 
            // sgDropdownListComtestAvailable
            // 
            this.sgDropdownListComtestAvailable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListComtestAvailable.BlockNo = null;
            this.sgDropdownListComtestAvailable.CurrentValue = null;
            this.sgDropdownListComtestAvailable.CurrentValueId = -1;
            this.sgDropdownListComtestAvailable.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListComtestAvailable.HelpLink = "Help";
            this.sgDropdownListComtestAvailable.Indent = sgControls.Indent.None;
            this.sgDropdownListComtestAvailable.Label = "Laborparameter anzeigen";
            this.sgDropdownListComtestAvailable.Location = new System.Drawing.Point(6, 335);
            this.sgDropdownListComtestAvailable.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListComtestAvailable.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListComtestAvailable.Name = "sgDropdownListComtestAvailable";
            this.sgDropdownListComtestAvailable.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListComtestAvailable.Sorted = false;
            this.sgDropdownListComtestAvailable.State = sgControls.State.OK;
            this.sgDropdownListComtestAvailable.TabIndex = 31;
            this.sgDropdownListComtestAvailable.ToolTip = null;
            this.sgDropdownListComtestAvailable.ToolTipStatus = null;
            this.sgDropdownListComtestAvailable.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListComtestAvailable.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgTextBoxServiceRecordPath
            // 
            this.sgTextBoxServiceRecordPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxServiceRecordPath.BlockNo = null;
            this.sgTextBoxServiceRecordPath.CurrentUnit = "";
            this.sgTextBoxServiceRecordPath.CurrentValue = null;
            this.sgTextBoxServiceRecordPath.EditSize = sgControls.EditSize.Double;
            this.sgTextBoxServiceRecordPath.Format = sgControls.Format.Default;
            this.sgTextBoxServiceRecordPath.FormatInfo = 0;
            this.sgTextBoxServiceRecordPath.HelpLink = "Help";
            this.sgTextBoxServiceRecordPath.Indent = sgControls.Indent.None;
            this.sgTextBoxServiceRecordPath.Label = "Pfad für \"Service-Aufzeichnung\"";
            this.sgTextBoxServiceRecordPath.Location = new System.Drawing.Point(6, 276);
            this.sgTextBoxServiceRecordPath.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgTextBoxServiceRecordPath.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxServiceRecordPath.Name = "sgTextBoxServiceRecordPath";
            this.sgTextBoxServiceRecordPath.Readonly = false;
            this.sgTextBoxServiceRecordPath.Size = new System.Drawing.Size(724, 24);
            this.sgTextBoxServiceRecordPath.State = sgControls.State.OK;
            this.sgTextBoxServiceRecordPath.TabIndex = 25;
            this.sgTextBoxServiceRecordPath.ToolTip = null;
            this.sgTextBoxServiceRecordPath.ToolTipStatus = null;
            this.sgTextBoxServiceRecordPath.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxServiceRecordPath.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxServiceRecordPath.ValueChanged += new System.EventHandler(this.sgTextBoxServiceRecordPath_ValueChanged);
            this.sgTextBoxServiceRecordPath.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgTextBoxServiceRecordPath.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            this.sgTextBoxServiceRecordPath.Leave += new System.EventHandler(this.sgTextBoxServiceRecordPath_Leave);
            // 
            // sgDropdownListLoadCuveByConnection
            // 
            this.sgDropdownListLoadCuveByConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListLoadCuveByConnection.BlockNo = null;
            this.sgDropdownListLoadCuveByConnection.CurrentValue = null;
            this.sgDropdownListLoadCuveByConnection.CurrentValueId = -1;
            this.sgDropdownListLoadCuveByConnection.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListLoadCuveByConnection.HelpLink = "Help";
            this.sgDropdownListLoadCuveByConnection.Indent = sgControls.Indent.None;
            this.sgDropdownListLoadCuveByConnection.Label = "Echokurve beim Verbindungsaufbau laden";
            this.sgDropdownListLoadCuveByConnection.Location = new System.Drawing.Point(6, 186);
            this.sgDropdownListLoadCuveByConnection.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListLoadCuveByConnection.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListLoadCuveByConnection.Name = "sgDropdownListLoadCuveByConnection";
            this.sgDropdownListLoadCuveByConnection.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListLoadCuveByConnection.Sorted = false;
            this.sgDropdownListLoadCuveByConnection.State = sgControls.State.OK;
            this.sgDropdownListLoadCuveByConnection.TabIndex = 24;
            this.sgDropdownListLoadCuveByConnection.ToolTip = null;
            this.sgDropdownListLoadCuveByConnection.ToolTipStatus = null;
            this.sgDropdownListLoadCuveByConnection.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListLoadCuveByConnection.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListAuditTrail
            // 
            this.sgDropdownListAuditTrail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListAuditTrail.BlockNo = null;
            this.sgDropdownListAuditTrail.CurrentValue = null;
            this.sgDropdownListAuditTrail.CurrentValueId = -1;
            this.sgDropdownListAuditTrail.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListAuditTrail.HelpLink = "Help";
            this.sgDropdownListAuditTrail.Indent = sgControls.Indent.None;
            this.sgDropdownListAuditTrail.Label = "AuditTrail";
            this.sgDropdownListAuditTrail.Location = new System.Drawing.Point(6, 245);
            this.sgDropdownListAuditTrail.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListAuditTrail.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListAuditTrail.Name = "sgDropdownListAuditTrail";
            this.sgDropdownListAuditTrail.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListAuditTrail.Sorted = false;
            this.sgDropdownListAuditTrail.State = sgControls.State.OK;
            this.sgDropdownListAuditTrail.TabIndex = 21;
            this.sgDropdownListAuditTrail.ToolTip = null;
            this.sgDropdownListAuditTrail.ToolTipStatus = null;
            this.sgDropdownListAuditTrail.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListAuditTrail.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListIdentArea
            // 
            this.sgDropdownListIdentArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListIdentArea.BlockNo = null;
            this.sgDropdownListIdentArea.CurrentValue = null;
            this.sgDropdownListIdentArea.CurrentValueId = -1;
            this.sgDropdownListIdentArea.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListIdentArea.HelpLink = "Help";
            this.sgDropdownListIdentArea.Indent = sgControls.Indent.None;
            this.sgDropdownListIdentArea.Label = "DTM Identifikationsbereich";
            this.sgDropdownListIdentArea.Location = new System.Drawing.Point(6, 6);
            this.sgDropdownListIdentArea.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListIdentArea.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListIdentArea.Name = "sgDropdownListIdentArea";
            this.sgDropdownListIdentArea.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListIdentArea.Sorted = false;
            this.sgDropdownListIdentArea.State = sgControls.State.OK;
            this.sgDropdownListIdentArea.TabIndex = 16;
            this.sgDropdownListIdentArea.ToolTip = null;
            this.sgDropdownListIdentArea.ToolTipStatus = null;
            this.sgDropdownListIdentArea.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListIdentArea.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListService
            // 
            this.sgDropdownListService.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListService.BlockNo = null;
            this.sgDropdownListService.CurrentValue = null;
            this.sgDropdownListService.CurrentValueId = -1;
            this.sgDropdownListService.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListService.HelpLink = "Help";
            this.sgDropdownListService.Indent = sgControls.Indent.None;
            this.sgDropdownListService.Label = "Service-Mode";
            this.sgDropdownListService.Location = new System.Drawing.Point(6, 216);
            this.sgDropdownListService.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListService.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListService.Name = "sgDropdownListService";
            this.sgDropdownListService.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListService.Sorted = false;
            this.sgDropdownListService.State = sgControls.State.OK;
            this.sgDropdownListService.TabIndex = 23;
            this.sgDropdownListService.ToolTip = null;
            this.sgDropdownListService.ToolTipStatus = null;
            this.sgDropdownListService.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListService.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListResolution
            // 
            this.sgDropdownListResolution.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListResolution.BlockNo = null;
            this.sgDropdownListResolution.CurrentValue = null;
            this.sgDropdownListResolution.CurrentValueId = -1;
            this.sgDropdownListResolution.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListResolution.HelpLink = "Help";
            this.sgDropdownListResolution.Indent = sgControls.Indent.None;
            this.sgDropdownListResolution.Label = "Auflösung (Echokurve)";
            this.sgDropdownListResolution.Location = new System.Drawing.Point(6, 96);
            this.sgDropdownListResolution.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListResolution.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListResolution.Name = "sgDropdownListResolution";
            this.sgDropdownListResolution.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListResolution.Sorted = false;
            this.sgDropdownListResolution.State = sgControls.State.OK;
            this.sgDropdownListResolution.TabIndex = 17;
            this.sgDropdownListResolution.ToolTip = null;
            this.sgDropdownListResolution.ToolTipStatus = null;
            this.sgDropdownListResolution.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListResolution.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListDeviceTrend
            // 
            this.sgDropdownListDeviceTrend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListDeviceTrend.BlockNo = null;
            this.sgDropdownListDeviceTrend.CurrentValue = null;
            this.sgDropdownListDeviceTrend.CurrentValueId = -1;
            this.sgDropdownListDeviceTrend.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListDeviceTrend.HelpLink = "Help";
            this.sgDropdownListDeviceTrend.Indent = sgControls.Indent.None;
            this.sgDropdownListDeviceTrend.Label = "Messwertspeicher bzw. Gerätetrend";
            this.sgDropdownListDeviceTrend.Location = new System.Drawing.Point(6, 66);
            this.sgDropdownListDeviceTrend.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListDeviceTrend.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListDeviceTrend.Name = "sgDropdownListDeviceTrend";
            this.sgDropdownListDeviceTrend.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListDeviceTrend.Sorted = false;
            this.sgDropdownListDeviceTrend.State = sgControls.State.OK;
            this.sgDropdownListDeviceTrend.TabIndex = 15;
            this.sgDropdownListDeviceTrend.ToolTip = null;
            this.sgDropdownListDeviceTrend.ToolTipStatus = null;
            this.sgDropdownListDeviceTrend.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListDeviceTrend.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListViewArea
            // 
            this.sgDropdownListViewArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListViewArea.BlockNo = null;
            this.sgDropdownListViewArea.CurrentValue = null;
            this.sgDropdownListViewArea.CurrentValueId = -1;
            this.sgDropdownListViewArea.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListViewArea.HelpLink = "Help";
            this.sgDropdownListViewArea.Indent = sgControls.Indent.None;
            this.sgDropdownListViewArea.Label = "Darstellungsbereich";
            this.sgDropdownListViewArea.Location = new System.Drawing.Point(6, 126);
            this.sgDropdownListViewArea.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListViewArea.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListViewArea.Name = "sgDropdownListViewArea";
            this.sgDropdownListViewArea.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListViewArea.Sorted = false;
            this.sgDropdownListViewArea.State = sgControls.State.OK;
            this.sgDropdownListViewArea.TabIndex = 19;
            this.sgDropdownListViewArea.ToolTip = null;
            this.sgDropdownListViewArea.ToolTipStatus = null;
            this.sgDropdownListViewArea.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListViewArea.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListCurves
            // 
            this.sgDropdownListCurves.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListCurves.BlockNo = null;
            this.sgDropdownListCurves.CurrentValue = null;
            this.sgDropdownListCurves.CurrentValueId = -1;
            this.sgDropdownListCurves.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListCurves.HelpLink = "Help";
            this.sgDropdownListCurves.Indent = sgControls.Indent.None;
            this.sgDropdownListCurves.Label = "Kurvenauswahl";
            this.sgDropdownListCurves.Location = new System.Drawing.Point(6, 156);
            this.sgDropdownListCurves.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListCurves.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListCurves.Name = "sgDropdownListCurves";
            this.sgDropdownListCurves.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListCurves.Sorted = false;
            this.sgDropdownListCurves.State = sgControls.State.OK;
            this.sgDropdownListCurves.TabIndex = 20;
            this.sgDropdownListCurves.ToolTip = null;
            this.sgDropdownListCurves.ToolTipStatus = null;
            this.sgDropdownListCurves.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListCurves.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListEchoData
            // 
            this.sgDropdownListEchoData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListEchoData.BlockNo = null;
            this.sgDropdownListEchoData.CurrentValue = null;
            this.sgDropdownListEchoData.CurrentValueId = -1;
            this.sgDropdownListEchoData.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListEchoData.HelpLink = "Help";
            this.sgDropdownListEchoData.Indent = sgControls.Indent.None;
            this.sgDropdownListEchoData.Label = "Echodaten anzeigen";
            this.sgDropdownListEchoData.Location = new System.Drawing.Point(6, 36);
            this.sgDropdownListEchoData.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListEchoData.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListEchoData.Name = "sgDropdownListEchoData";
            this.sgDropdownListEchoData.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListEchoData.Sorted = false;
            this.sgDropdownListEchoData.State = sgControls.State.OK;
            this.sgDropdownListEchoData.TabIndex = 18;
            this.sgDropdownListEchoData.ToolTip = null;
            this.sgDropdownListEchoData.ToolTipStatus = null;
            this.sgDropdownListEchoData.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListEchoData.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListExportRecordsToDataViewer
            // 
            this.sgDropdownListExportRecordsToDataViewer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListExportRecordsToDataViewer.BlockNo = null;
            this.sgDropdownListExportRecordsToDataViewer.CurrentValue = null;
            this.sgDropdownListExportRecordsToDataViewer.CurrentValueId = -1;
            this.sgDropdownListExportRecordsToDataViewer.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListExportRecordsToDataViewer.HelpLink = "Help";
            this.sgDropdownListExportRecordsToDataViewer.Indent = sgControls.Indent.None;
            this.sgDropdownListExportRecordsToDataViewer.Label = "Gerätedaten in Datenbank transferieren";
            this.sgDropdownListExportRecordsToDataViewer.Location = new System.Drawing.Point(6, 305);
            this.sgDropdownListExportRecordsToDataViewer.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListExportRecordsToDataViewer.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListExportRecordsToDataViewer.Name = "sgDropdownListExportRecordsToDataViewer";
            this.sgDropdownListExportRecordsToDataViewer.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListExportRecordsToDataViewer.Sorted = false;
            this.sgDropdownListExportRecordsToDataViewer.State = sgControls.State.OK;
            this.sgDropdownListExportRecordsToDataViewer.TabIndex = 30;
            this.sgDropdownListExportRecordsToDataViewer.ToolTip = null;
            this.sgDropdownListExportRecordsToDataViewer.ToolTipStatus = null;
            this.sgDropdownListExportRecordsToDataViewer.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListExportRecordsToDataViewer.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // tabPageCommunication
            // 
            this.tabPageCommunication.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(220)))));
            this.tabPageCommunication.Controls.Add(this.sgTextBoxHartLengthResponce);
            this.tabPageCommunication.Controls.Add(this.sgTextBoxHartLengthRequest);
            this.tabPageCommunication.Location = new System.Drawing.Point(4, 22);
            this.tabPageCommunication.Name = "tabPageCommunication";
            this.tabPageCommunication.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCommunication.Size = new System.Drawing.Size(736, 366);
            this.tabPageCommunication.TabIndex = 3;
            this.tabPageCommunication.Text = "Kommunikation";
            // 
            // sgTextBoxHartLengthResponce
            // 
            this.sgTextBoxHartLengthResponce.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxHartLengthResponce.BlockNo = null;
            this.sgTextBoxHartLengthResponce.CurrentUnit = "byte";
            this.sgTextBoxHartLengthResponce.CurrentValue = "27";
            this.sgTextBoxHartLengthResponce.EditSize = sgControls.EditSize.Single;
            this.sgTextBoxHartLengthResponce.Format = sgControls.Format.Integer;
            this.sgTextBoxHartLengthResponce.FormatInfo = 0;
            this.sgTextBoxHartLengthResponce.HelpLink = "Help";
            this.sgTextBoxHartLengthResponce.Indent = sgControls.Indent.None;
            this.sgTextBoxHartLengthResponce.Label = "Maximale Telegrammlänge HART (Antwort)";
            this.sgTextBoxHartLengthResponce.Location = new System.Drawing.Point(6, 36);
            this.sgTextBoxHartLengthResponce.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgTextBoxHartLengthResponce.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxHartLengthResponce.Name = "sgTextBoxHartLengthResponce";
            this.sgTextBoxHartLengthResponce.Readonly = false;
            this.sgTextBoxHartLengthResponce.Size = new System.Drawing.Size(724, 24);
            this.sgTextBoxHartLengthResponce.State = sgControls.State.OK;
            this.sgTextBoxHartLengthResponce.TabIndex = 33;
            this.sgTextBoxHartLengthResponce.ToolTip = null;
            this.sgTextBoxHartLengthResponce.ToolTipStatus = null;
            this.sgTextBoxHartLengthResponce.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxHartLengthResponce.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxHartLengthResponce.ValueChanged += new System.EventHandler(this.sgTextBoxHartLengthResponce_ValueChanged);
            this.sgTextBoxHartLengthResponce.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgTextBoxHartLengthResponce.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgTextBoxHartLengthRequest
            // 
            this.sgTextBoxHartLengthRequest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxHartLengthRequest.BlockNo = null;
            this.sgTextBoxHartLengthRequest.CurrentUnit = "byte";
            this.sgTextBoxHartLengthRequest.CurrentValue = "31";
            this.sgTextBoxHartLengthRequest.EditSize = sgControls.EditSize.Single;
            this.sgTextBoxHartLengthRequest.Format = sgControls.Format.Integer;
            this.sgTextBoxHartLengthRequest.FormatInfo = 0;
            this.sgTextBoxHartLengthRequest.HelpLink = "Help";
            this.sgTextBoxHartLengthRequest.Indent = sgControls.Indent.None;
            this.sgTextBoxHartLengthRequest.Label = "Maximale Telegrammlänge HART (Anfrage)";
            this.sgTextBoxHartLengthRequest.Location = new System.Drawing.Point(6, 6);
            this.sgTextBoxHartLengthRequest.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgTextBoxHartLengthRequest.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxHartLengthRequest.Name = "sgTextBoxHartLengthRequest";
            this.sgTextBoxHartLengthRequest.Readonly = false;
            this.sgTextBoxHartLengthRequest.Size = new System.Drawing.Size(724, 24);
            this.sgTextBoxHartLengthRequest.State = sgControls.State.OK;
            this.sgTextBoxHartLengthRequest.TabIndex = 32;
            this.sgTextBoxHartLengthRequest.ToolTip = null;
            this.sgTextBoxHartLengthRequest.ToolTipStatus = null;
            this.sgTextBoxHartLengthRequest.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxHartLengthRequest.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxHartLengthRequest.ValueChanged += new System.EventHandler(this.sgTextBoxHartLengthRequest_ValueChanged);
            this.sgTextBoxHartLengthRequest.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgTextBoxHartLengthRequest.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // tabPageSpecial
            // 
            this.tabPageSpecial.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(220)))));
            this.tabPageSpecial.Controls.Add(this.sgDropdownListCyclicParameterRefreshTime);
            this.tabPageSpecial.Controls.Add(this.sgDropdownListSynchronizedMode);
            this.tabPageSpecial.Location = new System.Drawing.Point(4, 22);
            this.tabPageSpecial.Name = "tabPageSpecial";
            this.tabPageSpecial.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSpecial.Size = new System.Drawing.Size(736, 366);
            this.tabPageSpecial.TabIndex = 2;
            this.tabPageSpecial.Text = "Synchronisierung";
            // 
            // sgDropdownListCyclicParameterRefreshTime
            // 
            this.sgDropdownListCyclicParameterRefreshTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListCyclicParameterRefreshTime.BlockNo = null;
            this.sgDropdownListCyclicParameterRefreshTime.CurrentValue = null;
            this.sgDropdownListCyclicParameterRefreshTime.CurrentValueId = -1;
            this.sgDropdownListCyclicParameterRefreshTime.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListCyclicParameterRefreshTime.HelpLink = "Help";
            this.sgDropdownListCyclicParameterRefreshTime.Indent = sgControls.Indent.None;
            this.sgDropdownListCyclicParameterRefreshTime.Label = "Aktualisierungsintervall für Messwerte und Diagnose";
            this.sgDropdownListCyclicParameterRefreshTime.Location = new System.Drawing.Point(6, 36);
            this.sgDropdownListCyclicParameterRefreshTime.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListCyclicParameterRefreshTime.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListCyclicParameterRefreshTime.Name = "sgDropdownListCyclicParameterRefreshTime";
            this.sgDropdownListCyclicParameterRefreshTime.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListCyclicParameterRefreshTime.Sorted = false;
            this.sgDropdownListCyclicParameterRefreshTime.State = sgControls.State.OK;
            this.sgDropdownListCyclicParameterRefreshTime.TabIndex = 29;
            this.sgDropdownListCyclicParameterRefreshTime.ToolTip = null;
            this.sgDropdownListCyclicParameterRefreshTime.ToolTipStatus = null;
            this.sgDropdownListCyclicParameterRefreshTime.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListCyclicParameterRefreshTime.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListSynchronizedMode
            // 
            this.sgDropdownListSynchronizedMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListSynchronizedMode.BlockNo = null;
            this.sgDropdownListSynchronizedMode.CurrentValue = null;
            this.sgDropdownListSynchronizedMode.CurrentValueId = -1;
            this.sgDropdownListSynchronizedMode.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListSynchronizedMode.HelpLink = "Help";
            this.sgDropdownListSynchronizedMode.Indent = sgControls.Indent.None;
            this.sgDropdownListSynchronizedMode.Label = "Behandlung von Gerätedaten und DTM Instanzdaten";
            this.sgDropdownListSynchronizedMode.Location = new System.Drawing.Point(6, 6);
            this.sgDropdownListSynchronizedMode.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListSynchronizedMode.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListSynchronizedMode.Name = "sgDropdownListSynchronizedMode";
            this.sgDropdownListSynchronizedMode.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListSynchronizedMode.Sorted = false;
            this.sgDropdownListSynchronizedMode.State = sgControls.State.OK;
            this.sgDropdownListSynchronizedMode.TabIndex = 28;
            this.sgDropdownListSynchronizedMode.ToolTip = null;
            this.sgDropdownListSynchronizedMode.ToolTipStatus = null;
            this.sgDropdownListSynchronizedMode.ValueChanged += new System.EventHandler(this.sgDropdownListSynchronizedMode_ValueChanged);
            this.sgDropdownListSynchronizedMode.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListSynchronizedMode.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // tabPageInterop
            // 
            this.tabPageInterop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(220)))));
            this.tabPageInterop.Controls.Add(this.sgDropdownListAllowModalDialog);
            this.tabPageInterop.Controls.Add(this.sgTextBoxProjectsAdmin);
            this.tabPageInterop.Controls.Add(this.sgDropdownListUseDtmInfoTypeDescriptorText);
            this.tabPageInterop.Controls.Add(this.sgDropdownListProfibusChannelCal);
            this.tabPageInterop.Controls.Add(this.sgDropdownListProfibusChannelFlex);
            this.tabPageInterop.Controls.Add(this.sgDropdownListProfibusChannelSon);
            this.tabPageInterop.Controls.Add(this.sgDropdownListProfibusChannelBar);
            this.tabPageInterop.Controls.Add(this.sgDropdownListCatalog);
            this.tabPageInterop.Controls.Add(this.sgDropdownListProjects);
            this.tabPageInterop.Controls.Add(this.sgDropdownListProfibusChannelPuls);
            this.tabPageInterop.Location = new System.Drawing.Point(4, 22);
            this.tabPageInterop.Name = "tabPageInterop";
            this.tabPageInterop.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageInterop.Size = new System.Drawing.Size(736, 366);
            this.tabPageInterop.TabIndex = 1;
            this.tabPageInterop.Text = "Interoperabilität";
            // 
            // sgDropdownListAllowModalDialog
            // 
            this.sgDropdownListAllowModalDialog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListAllowModalDialog.BlockNo = null;
            this.sgDropdownListAllowModalDialog.CurrentValue = null;
            this.sgDropdownListAllowModalDialog.CurrentValueId = -1;
            this.sgDropdownListAllowModalDialog.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListAllowModalDialog.HelpLink = "Help";
            this.sgDropdownListAllowModalDialog.Indent = sgControls.Indent.None;
            this.sgDropdownListAllowModalDialog.Label = "Modale Dialoge erlauben";
            this.sgDropdownListAllowModalDialog.Location = new System.Drawing.Point(6, 246);
            this.sgDropdownListAllowModalDialog.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListAllowModalDialog.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListAllowModalDialog.Name = "sgDropdownListAllowModalDialog";
            this.sgDropdownListAllowModalDialog.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListAllowModalDialog.Sorted = false;
            this.sgDropdownListAllowModalDialog.State = sgControls.State.OK;
            this.sgDropdownListAllowModalDialog.TabIndex = 30;
            this.sgDropdownListAllowModalDialog.ToolTip = null;
            this.sgDropdownListAllowModalDialog.ToolTipStatus = null;
            // 
            // sgTextBoxProjectsAdmin
            // 
            this.sgTextBoxProjectsAdmin.AccessibleDescription = "";
            this.sgTextBoxProjectsAdmin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxProjectsAdmin.BlockNo = null;
            this.sgTextBoxProjectsAdmin.CurrentUnit = "";
            this.sgTextBoxProjectsAdmin.CurrentValue = "Es werden Admin-Rechte benötigt";
            this.sgTextBoxProjectsAdmin.EditSize = sgControls.EditSize.Double;
            this.sgTextBoxProjectsAdmin.Format = sgControls.Format.Static;
            this.sgTextBoxProjectsAdmin.FormatInfo = 0;
            this.sgTextBoxProjectsAdmin.HelpLink = "Help";
            this.sgTextBoxProjectsAdmin.Indent = sgControls.Indent.None;
            this.sgTextBoxProjectsAdmin.Label = "Identifikation von DTMs (wird im Moment nicht benötigt)";
            this.sgTextBoxProjectsAdmin.Location = new System.Drawing.Point(6, 200);
            this.sgTextBoxProjectsAdmin.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgTextBoxProjectsAdmin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxProjectsAdmin.Name = "sgTextBoxProjectsAdmin";
            this.sgTextBoxProjectsAdmin.Readonly = true;
            this.sgTextBoxProjectsAdmin.Size = new System.Drawing.Size(724, 24);
            this.sgTextBoxProjectsAdmin.State = sgControls.State.OK;
            this.sgTextBoxProjectsAdmin.TabIndex = 29;
            this.sgTextBoxProjectsAdmin.ToolTip = null;
            this.sgTextBoxProjectsAdmin.ToolTipStatus = null;
            this.sgTextBoxProjectsAdmin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxProjectsAdmin.ValueForeColor = System.Drawing.Color.Black;
            this.sgTextBoxProjectsAdmin.Visible = false;
            this.sgTextBoxProjectsAdmin.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgTextBoxProjectsAdmin.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListUseDtmInfoTypeDescriptorText
            // 
            this.sgDropdownListUseDtmInfoTypeDescriptorText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListUseDtmInfoTypeDescriptorText.BlockNo = null;
            this.sgDropdownListUseDtmInfoTypeDescriptorText.CurrentValue = null;
            this.sgDropdownListUseDtmInfoTypeDescriptorText.CurrentValueId = -1;
            this.sgDropdownListUseDtmInfoTypeDescriptorText.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListUseDtmInfoTypeDescriptorText.HelpLink = "Help";
            this.sgDropdownListUseDtmInfoTypeDescriptorText.Indent = sgControls.Indent.None;
            this.sgDropdownListUseDtmInfoTypeDescriptorText.Label = "Kurzbezeichnungen für DTM-Typen verwenden";
            this.sgDropdownListUseDtmInfoTypeDescriptorText.Location = new System.Drawing.Point(6, 216);
            this.sgDropdownListUseDtmInfoTypeDescriptorText.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListUseDtmInfoTypeDescriptorText.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListUseDtmInfoTypeDescriptorText.Name = "sgDropdownListUseDtmInfoTypeDescriptorText";
            this.sgDropdownListUseDtmInfoTypeDescriptorText.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListUseDtmInfoTypeDescriptorText.Sorted = false;
            this.sgDropdownListUseDtmInfoTypeDescriptorText.State = sgControls.State.OK;
            this.sgDropdownListUseDtmInfoTypeDescriptorText.TabIndex = 27;
            this.sgDropdownListUseDtmInfoTypeDescriptorText.ToolTip = null;
            this.sgDropdownListUseDtmInfoTypeDescriptorText.ToolTipStatus = null;
            this.sgDropdownListUseDtmInfoTypeDescriptorText.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListUseDtmInfoTypeDescriptorText.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListProfibusChannelCal
            // 
            this.sgDropdownListProfibusChannelCal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListProfibusChannelCal.BlockNo = null;
            this.sgDropdownListProfibusChannelCal.CurrentValue = null;
            this.sgDropdownListProfibusChannelCal.CurrentValueId = -1;
            this.sgDropdownListProfibusChannelCal.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListProfibusChannelCal.HelpLink = "Help";
            this.sgDropdownListProfibusChannelCal.Indent = sgControls.Indent.None;
            this.sgDropdownListProfibusChannelCal.Label = "Bezeichnung der Profibus-Kanäle für VEGACAL";
            this.sgDropdownListProfibusChannelCal.Location = new System.Drawing.Point(6, 156);
            this.sgDropdownListProfibusChannelCal.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListProfibusChannelCal.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListProfibusChannelCal.Name = "sgDropdownListProfibusChannelCal";
            this.sgDropdownListProfibusChannelCal.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListProfibusChannelCal.Sorted = false;
            this.sgDropdownListProfibusChannelCal.State = sgControls.State.OK;
            this.sgDropdownListProfibusChannelCal.TabIndex = 25;
            this.sgDropdownListProfibusChannelCal.ToolTip = null;
            this.sgDropdownListProfibusChannelCal.ToolTipStatus = null;
            this.sgDropdownListProfibusChannelCal.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListProfibusChannelCal.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListProfibusChannelFlex
            // 
            this.sgDropdownListProfibusChannelFlex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListProfibusChannelFlex.BlockNo = null;
            this.sgDropdownListProfibusChannelFlex.CurrentValue = null;
            this.sgDropdownListProfibusChannelFlex.CurrentValueId = -1;
            this.sgDropdownListProfibusChannelFlex.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListProfibusChannelFlex.HelpLink = "Help";
            this.sgDropdownListProfibusChannelFlex.Indent = sgControls.Indent.None;
            this.sgDropdownListProfibusChannelFlex.Label = "Bezeichnung der Profibus-Kanäle für VEGAFLEX";
            this.sgDropdownListProfibusChannelFlex.Location = new System.Drawing.Point(6, 126);
            this.sgDropdownListProfibusChannelFlex.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListProfibusChannelFlex.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListProfibusChannelFlex.Name = "sgDropdownListProfibusChannelFlex";
            this.sgDropdownListProfibusChannelFlex.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListProfibusChannelFlex.Sorted = false;
            this.sgDropdownListProfibusChannelFlex.State = sgControls.State.OK;
            this.sgDropdownListProfibusChannelFlex.TabIndex = 24;
            this.sgDropdownListProfibusChannelFlex.ToolTip = null;
            this.sgDropdownListProfibusChannelFlex.ToolTipStatus = null;
            this.sgDropdownListProfibusChannelFlex.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListProfibusChannelFlex.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListProfibusChannelSon
            // 
            this.sgDropdownListProfibusChannelSon.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListProfibusChannelSon.BlockNo = null;
            this.sgDropdownListProfibusChannelSon.CurrentValue = null;
            this.sgDropdownListProfibusChannelSon.CurrentValueId = -1;
            this.sgDropdownListProfibusChannelSon.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListProfibusChannelSon.HelpLink = "Help";
            this.sgDropdownListProfibusChannelSon.Indent = sgControls.Indent.None;
            this.sgDropdownListProfibusChannelSon.Label = "Bezeichnung der Profibus-Kanäle für VEGASON";
            this.sgDropdownListProfibusChannelSon.Location = new System.Drawing.Point(6, 96);
            this.sgDropdownListProfibusChannelSon.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListProfibusChannelSon.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListProfibusChannelSon.Name = "sgDropdownListProfibusChannelSon";
            this.sgDropdownListProfibusChannelSon.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListProfibusChannelSon.Sorted = false;
            this.sgDropdownListProfibusChannelSon.State = sgControls.State.OK;
            this.sgDropdownListProfibusChannelSon.TabIndex = 23;
            this.sgDropdownListProfibusChannelSon.ToolTip = null;
            this.sgDropdownListProfibusChannelSon.ToolTipStatus = null;
            this.sgDropdownListProfibusChannelSon.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListProfibusChannelSon.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListProfibusChannelBar
            // 
            this.sgDropdownListProfibusChannelBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListProfibusChannelBar.BlockNo = null;
            this.sgDropdownListProfibusChannelBar.CurrentValue = null;
            this.sgDropdownListProfibusChannelBar.CurrentValueId = -1;
            this.sgDropdownListProfibusChannelBar.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListProfibusChannelBar.HelpLink = "Help";
            this.sgDropdownListProfibusChannelBar.Indent = sgControls.Indent.None;
            this.sgDropdownListProfibusChannelBar.Label = "Bezeichnung der Profibus-Kanäle für VEGABAR";
            this.sgDropdownListProfibusChannelBar.Location = new System.Drawing.Point(6, 66);
            this.sgDropdownListProfibusChannelBar.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListProfibusChannelBar.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListProfibusChannelBar.Name = "sgDropdownListProfibusChannelBar";
            this.sgDropdownListProfibusChannelBar.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListProfibusChannelBar.Sorted = false;
            this.sgDropdownListProfibusChannelBar.State = sgControls.State.OK;
            this.sgDropdownListProfibusChannelBar.TabIndex = 22;
            this.sgDropdownListProfibusChannelBar.ToolTip = null;
            this.sgDropdownListProfibusChannelBar.ToolTipStatus = null;
            this.sgDropdownListProfibusChannelBar.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListProfibusChannelBar.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListCatalog
            // 
            this.sgDropdownListCatalog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListCatalog.BlockNo = null;
            this.sgDropdownListCatalog.CurrentValue = null;
            this.sgDropdownListCatalog.CurrentValueId = -1;
            this.sgDropdownListCatalog.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListCatalog.HelpLink = "Help";
            this.sgDropdownListCatalog.Indent = sgControls.Indent.None;
            this.sgDropdownListCatalog.Label = "Darstellung der VEGAPULS-DTMs im Gerätekatalog";
            this.sgDropdownListCatalog.Location = new System.Drawing.Point(6, 6);
            this.sgDropdownListCatalog.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListCatalog.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListCatalog.Name = "sgDropdownListCatalog";
            this.sgDropdownListCatalog.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListCatalog.Sorted = false;
            this.sgDropdownListCatalog.State = sgControls.State.OK;
            this.sgDropdownListCatalog.TabIndex = 20;
            this.sgDropdownListCatalog.ToolTip = null;
            this.sgDropdownListCatalog.ToolTipStatus = null;
            this.sgDropdownListCatalog.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListCatalog.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListProjects
            // 
            this.sgDropdownListProjects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListProjects.BlockNo = null;
            this.sgDropdownListProjects.CurrentValue = null;
            this.sgDropdownListProjects.CurrentValueId = -1;
            this.sgDropdownListProjects.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListProjects.HelpLink = "Help";
            this.sgDropdownListProjects.Indent = sgControls.Indent.None;
            this.sgDropdownListProjects.Label = "Identifikation von DTMs aus älteren Projekten (Prog-ID)";
            this.sgDropdownListProjects.Location = new System.Drawing.Point(6, 186);
            this.sgDropdownListProjects.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListProjects.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListProjects.Name = "sgDropdownListProjects";
            this.sgDropdownListProjects.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListProjects.Sorted = false;
            this.sgDropdownListProjects.State = sgControls.State.OK;
            this.sgDropdownListProjects.TabIndex = 19;
            this.sgDropdownListProjects.ToolTip = null;
            this.sgDropdownListProjects.ToolTipStatus = null;
            this.sgDropdownListProjects.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListProjects.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // sgDropdownListProfibusChannelPuls
            // 
            this.sgDropdownListProfibusChannelPuls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListProfibusChannelPuls.BlockNo = null;
            this.sgDropdownListProfibusChannelPuls.CurrentValue = null;
            this.sgDropdownListProfibusChannelPuls.CurrentValueId = -1;
            this.sgDropdownListProfibusChannelPuls.EditSize = sgControls.EditSize.Double;
            this.sgDropdownListProfibusChannelPuls.HelpLink = "Help";
            this.sgDropdownListProfibusChannelPuls.Indent = sgControls.Indent.None;
            this.sgDropdownListProfibusChannelPuls.Label = "Bezeichnung der Profibus-Kanäle für VEGAPULS";
            this.sgDropdownListProfibusChannelPuls.Location = new System.Drawing.Point(6, 36);
            this.sgDropdownListProfibusChannelPuls.MeasValueStatus = sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgDropdownListProfibusChannelPuls.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListProfibusChannelPuls.Name = "sgDropdownListProfibusChannelPuls";
            this.sgDropdownListProfibusChannelPuls.Size = new System.Drawing.Size(724, 24);
            this.sgDropdownListProfibusChannelPuls.Sorted = false;
            this.sgDropdownListProfibusChannelPuls.State = sgControls.State.OK;
            this.sgDropdownListProfibusChannelPuls.TabIndex = 21;
            this.sgDropdownListProfibusChannelPuls.ToolTip = null;
            this.sgDropdownListProfibusChannelPuls.ToolTipStatus = null;
            this.sgDropdownListProfibusChannelPuls.HelpEvent += new sgControls.sgBaseControl.HelpEventDelegate(this.sgDropdownList_HelpEvent);
            this.sgDropdownListProfibusChannelPuls.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.sgDropdownList_HelpRequested);
            // 
            // ZalvarenDtmConfigurator
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(220)))));
            this.ClientSize = new System.Drawing.Size(934, 538);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonServiceLogin);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1920, 1456);
            this.MinimumSize = new System.Drawing.Size(544, 495);
            this.Name = "ZalvarenDtmConfigurator";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DTM Configurator";
            this.TopMost = true;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DeviceSelect_Closing);
            this.Load += new System.EventHandler(this.ZalvarenDtmConfigurator_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPageStandard.ResumeLayout(false);
            this.tabPageCommunication.ResumeLayout(false);
            this.tabPageSpecial.ResumeLayout(false);
            this.tabPageInterop.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        ///     Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Windows Forms needs the single-threaded apartment set by STAThread on Main.
            Application.Run(new ZalvarenDtmConfigurator(args));
        }

        /// <summary>
        /// Runs once from the constructor, and the order matters. Captions and dropdown items come
        /// first, then the admin restrictions, images, the IniFile with ReadIni and ReadRegistry,
        /// and last the selector lookup, which may remove the interop tab. Dropdown items are added
        /// only inside the dictionary branch, so with no language files the lists receive no
        /// entries.
        /// </summary>
        private void AddInit()               
        {
            // Only this exact vendor id changes the title. Any other id keeps the designer title
            // "DTM Configurator".
            if (DtmVendor.Id == "ZALVAREN")
            {
                this.Text = "ZALVAREN-DTM Configurator";
            }

            // Reset so that a failed TextProvider construction below leaves it null.
            dictionary = null;

            // The field starts true, so this call really switches: the service rows are hidden and
            // the path box moves up. ReadIni may switch back later.
            SetServiceMode(false);

            // The shared settings file sits in CommonApplicationData under the vendor id, e.g.
            // "<ProgramData>\ZALVAREN\dtm.ini".
            sDtmIniPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DtmVendor.Id), "dtm.ini");
            // Register.DtmWrapper[0] is indexed directly, so at least one wrapper entry must
            // exist. Installation is given that entry's name and the folder of the running
            // assembly.
            Installation TempInstallation = new Installation(Register.DtmWrapper[0].Name, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            sDtmPath = TempInstallation.InstallPath;

            // If the stored language id is missing or not a number, it stays 0 and is cast to the
            // enum as is.
            int LanguageID = 0;
            // Returns the last language id stored for this vendor as text, which is parsed below.
            string sLanguageID = EnvironmentSpecificContext.ReadLastLanguageId(DtmVendor.Id);
            try
            {
                LanguageID = int.Parse(sLanguageID);
            }
            catch (Exception)
            {
            }

            // If the text provider cannot be built, dictionary stays null and every caption keeps
            // the designer's German text.
            try
            {
                TextProvider.LanguageID InitLanguage = TextProvider.LanguageID.DE;
                // The DE start value is replaced at once. An id outside the enum is cast without a
                // check and handed to ChangeLanguage as its int.
                InitLanguage = (TextProvider.LanguageID)LanguageID;

                // Language files are read from the "language" subfolder of the install path.
                dictionary = new TextProvider(sDtmPath + "\\language");
                dictionary.ChangeLanguage((int)InitLanguage);
            }
            catch (Exception)
            {
            }
            if (dictionary != null)
            {
                // Used as the caption for every InfoBox shown by the two help handlers.
                sHelpText = dictionary.Text("3320");

                buttonOK.Text = dictionary.Text("5");
                buttonCancel.Text = dictionary.Text("12");
                buttonServiceLogin.Text = dictionary.Text("3395");
                label1.Text = dictionary.Text("devA_sId_346");

                // Tab captions. The designer texts stay when the dictionary is missing.
                tabPageStandard.Text = dictionary.Text("4550");
                tabPageCommunication.Text = dictionary.Text("DevB_sId_140904_083328");
                tabPageSpecial.Text = dictionary.Text("devA_sId_120509_150911");
                tabPageInterop.Text = dictionary.Text("devA_sId_120305_123338");

                // Label and HelpLink are set for each control. HelpLink holds the localized help
                // text that the help handlers pass to InfoBox.Show.
                sgDropdownListIdentArea.Label = dictionary.Text("devA_sId_347");
                sgDropdownListIdentArea.HelpLink = dictionary.Text("devA_sId_358");
                // The first argument is the id stored in the ini. Adding order is only the display
                // order, so ids and order may differ.
                sgDropdownListIdentArea.Add(1, dictionary.Text("devB_sId_121204_155406"));
                sgDropdownListIdentArea.Add(0, dictionary.Text("devA_sId_338"));

                sgDropdownListEchoData.Label = dictionary.Text("devA_sId_348");
                sgDropdownListEchoData.HelpLink = dictionary.Text("devA_sId_359");
                // Several lists share the text ids "1" for id 1 and "2" for id 0, so the stored
                // number is always the id, never the shown text.
                sgDropdownListEchoData.Add(1, dictionary.Text("1"));
                sgDropdownListEchoData.Add(0, dictionary.Text("2"));

                sgDropdownListDeviceTrend.Label = dictionary.Text("devA_sId_349");
                sgDropdownListDeviceTrend.HelpLink = dictionary.Text("devA_sId_360");
                // Here id 0 is listed first, unlike EchoData, which lists id 1 first. ReadIni
                // selects by id, not by position, so the display order has no effect on stored
                // values.
                sgDropdownListDeviceTrend.Add(0, dictionary.Text("devB_sId_339"));
                sgDropdownListDeviceTrend.Add(1, dictionary.Text("1543"));

                sgDropdownListResolution.Label = dictionary.Text("devA_sId_350");
                sgDropdownListResolution.HelpLink = dictionary.Text("devA_sId_361");
                sgDropdownListResolution.Add(0, dictionary.Text("1559"));
                sgDropdownListResolution.Add(1, dictionary.Text("3420"));

                sgDropdownListViewArea.Label = dictionary.Text("devA_sId_352");
                sgDropdownListViewArea.HelpLink = dictionary.Text("devA_sId_363");
                sgDropdownListViewArea.Add(0, dictionary.Text("devA_sId_356"));
                sgDropdownListViewArea.Add(1, dictionary.Text("devA_sId_357"));

                sgDropdownListCurves.Label = dictionary.Text("devA_sId_353");
                sgDropdownListCurves.HelpLink = dictionary.Text("devA_sId_364");
                sgDropdownListCurves.Add(0, dictionary.Text("1559"));
                sgDropdownListCurves.Add(1, dictionary.Text("6433"));

                sgDropdownListService.Label = dictionary.Text("devA_sId_354");
                sgDropdownListService.HelpLink = dictionary.Text("devA_sId_365");
                sgDropdownListService.Add(0, dictionary.Text("30041"));
                sgDropdownListService.Add(1, dictionary.Text("5253"));

                sgDropdownListAuditTrail.Label = dictionary.Text("devA_sId_355");
                sgDropdownListAuditTrail.HelpLink = dictionary.Text("devA_sId_366");
                // AuditTrail lists its two texts in the reverse order of the service-mode
                // dropdown, but each text keeps the same id in both lists.
                sgDropdownListAuditTrail.Add(1, dictionary.Text("5253"));
                sgDropdownListAuditTrail.Add(0, dictionary.Text("30041"));

                sgDropdownListLoadCuveByConnection.Label = dictionary.Text("devA_sId_380");
                sgDropdownListLoadCuveByConnection.HelpLink = dictionary.Text("devA_sId_140813_134124");
                sgDropdownListLoadCuveByConnection.Add(1, dictionary.Text("1"));
                sgDropdownListLoadCuveByConnection.Add(0, dictionary.Text("2"));

                sgTextBoxServiceRecordPath.Label = dictionary.Text("devA_sId_387");
                sgTextBoxServiceRecordPath.HelpLink = dictionary.Text("devA_sId_391");
                // The path argument is empty here, so the quoted empty pair left in the formatted
                // text is collapsed to a single space.
                sgTextBoxServiceRecordPath.ToolTipStatus = dictionary.Text("devB_sId_120308_153708", "").Replace(" \"\" "," ");

                sgDropdownListCatalog.Label = dictionary.Text("devA_sId_110916_192304");
                sgDropdownListCatalog.HelpLink = dictionary.Text("devA_sId_110916_192706");
                // Id 1 is the value ReadIni derives from a device name ending in V4.X. In
                // buttonOK_Click a change to 1 adds the suffix and a change to 0 removes it.
                sgDropdownListCatalog.Add(0, dictionary.Text("devA_sId_110916_170449"));
                sgDropdownListCatalog.Add(1, dictionary.Text("devA_sId_110916_170508"));

                sgDropdownListProfibusChannelPuls.Label = dictionary.Text("devA_sId_111102_135954");
                sgDropdownListProfibusChannelPuls.HelpLink = dictionary.Text("devA_sId_110916_192808");
                // In every channel dropdown, id 1 leads to the PV_ flag and id 0 to the AI_ flag
                // in buttonOK_Click. The five lists share the same texts and help; only the label
                // differs.
                sgDropdownListProfibusChannelPuls.Add(0, dictionary.Text("devA_sId_110916_170524"));
                sgDropdownListProfibusChannelPuls.Add(1, dictionary.Text("devA_sId_110916_170519"));

                sgDropdownListProfibusChannelBar.Label = dictionary.Text("devA_sId_111102_135735");
                sgDropdownListProfibusChannelBar.HelpLink = dictionary.Text("devA_sId_110916_192808");
                sgDropdownListProfibusChannelBar.Add(0, dictionary.Text("devA_sId_110916_170524"));
                sgDropdownListProfibusChannelBar.Add(1, dictionary.Text("devA_sId_110916_170519"));

                sgDropdownListProfibusChannelSon.Label = dictionary.Text("devA_sId_111102_140240");
                sgDropdownListProfibusChannelSon.HelpLink = dictionary.Text("devA_sId_110916_192808");
                sgDropdownListProfibusChannelSon.Add(0, dictionary.Text("devA_sId_110916_170524"));
                sgDropdownListProfibusChannelSon.Add(1, dictionary.Text("devA_sId_110916_170519"));

                sgDropdownListProfibusChannelFlex.Label = dictionary.Text("devA_sId_111102_135750");
                sgDropdownListProfibusChannelFlex.HelpLink = dictionary.Text("devA_sId_110916_192808");
                sgDropdownListProfibusChannelFlex.Add(0, dictionary.Text("devA_sId_110916_170524"));
                sgDropdownListProfibusChannelFlex.Add(1, dictionary.Text("devA_sId_110916_170519"));

                sgDropdownListProfibusChannelCal.Label = dictionary.Text("devA_sId_111102_140300");
                sgDropdownListProfibusChannelCal.HelpLink = dictionary.Text("devA_sId_110916_192808");
                sgDropdownListProfibusChannelCal.Add(0, dictionary.Text("devA_sId_110916_170524"));
                sgDropdownListProfibusChannelCal.Add(1, dictionary.Text("devA_sId_110916_170519"));

                sgDropdownListProjects.Label = dictionary.Text("devA_sId_110916_192417");
                sgDropdownListProjects.HelpLink = dictionary.Text("devA_sId_111102_135233");
                // These two version strings are literal and are not translated.
                sgDropdownListProjects.Add(0, ">= 1.60.0");
                sgDropdownListProjects.Add(1, "<= 1.55.0");

                sgDropdownListSynchronizedMode.Label = dictionary.Text("devA_sId_120321_113321");
                sgDropdownListSynchronizedMode.HelpLink = dictionary.Text("devA_sId_120321_113431");
                // Choosing id 0 here forces the echo-on-connect dropdown to 0 through
                // sgDropdownListSynchronizedMode_ValueChanged.
                sgDropdownListSynchronizedMode.Add(1, dictionary.Text("devA_sId_120321_113515"));
                sgDropdownListSynchronizedMode.Add(0, dictionary.Text("devA_sId_120321_113526"));

                sgDropdownListCyclicParameterRefreshTime.Label = dictionary.Text("devA_sId_120321_113539");
                sgDropdownListCyclicParameterRefreshTime.HelpLink = dictionary.Text("devA_sId_120321_113552");
                // Id 0 is also the value ReadIni selects when the key is missing.
                sgDropdownListCyclicParameterRefreshTime.Add(0, dictionary.Text("devA_sId_120321_113616"));
                // The ids are the stored numbers, not list positions. For example, choosing the
                // third entry stores 600, not 2.
                sgDropdownListCyclicParameterRefreshTime.Add(60, dictionary.Text("devA_sId_120321_113631"));
                sgDropdownListCyclicParameterRefreshTime.Add(600, dictionary.Text("devA_sId_120321_113656"));
                // Ids 0, 60, 600 and int.MaxValue go to the ini unchanged, and ReadIni must parse
                // back one of these.
                sgDropdownListCyclicParameterRefreshTime.Add(int.MaxValue, dictionary.Text("devA_sId_120321_113713"));

                sgDropdownListUseDtmInfoTypeDescriptorText.Label = dictionary.Text("devA_sId_121123_131946");
                sgDropdownListUseDtmInfoTypeDescriptorText.HelpLink = dictionary.Text("devA_sId_121128_130706");
                // Id 0 is listed first here, unlike most yes/no lists in this method. ReadIni
                // still selects by id.
                sgDropdownListUseDtmInfoTypeDescriptorText.Add(0, dictionary.Text("2"));
                sgDropdownListUseDtmInfoTypeDescriptorText.Add(1, dictionary.Text("1"));

                sgDropdownListAllowModalDialog.Label = dictionary.Text("devA_sId_160616_100016");
                sgDropdownListAllowModalDialog.HelpLink = dictionary.Text("devA_sId_160617_154130");
                sgDropdownListAllowModalDialog.Add(1, dictionary.Text("1"));
                sgDropdownListAllowModalDialog.Add(0, dictionary.Text("2"));

                sgDropdownListExportRecordsToDataViewer.Label = dictionary.Text("DevC_sId_180222_134728");
                sgDropdownListExportRecordsToDataViewer.HelpLink = dictionary.Text("DevC_sId_180222_134833");
                sgDropdownListExportRecordsToDataViewer.Add(1, dictionary.Text("1"));
                sgDropdownListExportRecordsToDataViewer.Add(0, dictionary.Text("2"));

                // The read-only admin box takes the position and help of the Prog-ID dropdown, so
                // it can stand in the same place.
                sgTextBoxProjectsAdmin.Text = sgDropdownListProjects.Text;
                sgTextBoxProjectsAdmin.Location = sgDropdownListProjects.Location;
                // The help text starts with the admin-rights hint and then repeats the Prog-ID
                // dropdown's help after a blank line.
                sgTextBoxProjectsAdmin.HelpLink = dictionary.Text("devA_sId_133") + ".\n\n" + sgDropdownListProjects.HelpLink;
                // This text is replaced during ReadIni, which copies the Prog-ID dropdown's
                // current text into the same property.
                sgTextBoxProjectsAdmin.CurrentValue = dictionary.Text("devA_sId_133");
                sgTextBoxProjectsAdmin.ToolTip = dictionary.Text("devA_sId_133");

                // Both HART boxes share one localized label and get an English suffix to tell them
                // apart.
                sgTextBoxHartLengthRequest.Label = dictionary.Text("devA_sId_111102_135359") + " (request)";
                // The 16 ... 128 byte range in the help text matches the check in the ValueChanged
                // handlers.
                sgTextBoxHartLengthRequest.HelpLink = dictionary.Text("devA_sId_111102_135359") + "\n" + "16 ... 128 bytes";
                // The range text is passed as the format argument of the localized status text.
                sgTextBoxHartLengthRequest.ToolTipStatus = dictionary.Text("devD_sId_31", "16 ... 128 bytes");

                sgTextBoxHartLengthResponce.Label = dictionary.Text("devA_sId_111102_135359") + " (response)";
                sgTextBoxHartLengthResponce.HelpLink = dictionary.Text("devA_sId_111102_135359") + "\n" + "16 ... 128 bytes";
                sgTextBoxHartLengthResponce.ToolTipStatus = dictionary.Text("devD_sId_31", "16 ... 128 bytes");

                // Like the export, service-mode and AuditTrail dropdowns, this one is visible only
                // in service mode.
                sgDropdownListComtestAvailable.Label = dictionary.Text("devA_sId_190527_100329");
                sgDropdownListComtestAvailable.HelpLink = dictionary.Text("devA_sId_190527_101736");
                sgDropdownListComtestAvailable.Add(1, dictionary.Text("1"));
                sgDropdownListComtestAvailable.Add(0, dictionary.Text("2"));
            }

            // Major version 6 and above have UAC. On older systems bRunWithAdminRights keeps its
            // constructor value true and nothing is disabled.
            if ((Environment.OSVersion.Version.Major >= 6))
            {
                // Under UAC, an unelevated process of an administrator also fails the
                // Administrator role check below, so it gets the restricted dialog too.
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    // Without admin rights the catalog, channel, Prog-ID and compatibility
                    // dropdowns are disabled. Their ini values are still written unchanged on OK.
                    bRunWithAdminRights = false;
                    showAdminRequiredMessageOnInteropTab = true;
                    // Only Enabled changes. The controls still show the values that ReadIni loads
                    // later.
                    sgDropdownListCatalog.Enabled = false;
                    sgDropdownListProfibusChannelPuls.Enabled = false;
                    sgDropdownListProfibusChannelBar.Enabled = false;
                    sgDropdownListProfibusChannelSon.Enabled = false;
                    sgDropdownListProfibusChannelFlex.Enabled = false;
                    sgDropdownListProfibusChannelCal.Enabled = false;
                    sgDropdownListProjects.Enabled = false;
                    sgDropdownListUseDtmInfoTypeDescriptorText.Enabled = false;
                    // With this one, every dropdown on the interop tab is disabled. The other tabs
                    // stay editable.
                    sgDropdownListAllowModalDialog.Enabled = false;
                }
            }

            // Logo, picture and background colour are optional. If a file or the view settings
            // cannot be loaded, the designer images and colour stay.
            try
            {
                // Both bitmaps load in one try, so if the logo fails, the setup picture and the
                // colour are skipped as well.
                string sBitmaps = sDtmPath + "\\Bitmaps\\misc";
                pictureBox1.Image = System.Drawing.Image.FromFile(Path.Combine(sBitmaps, "LOGO_1920.bmp"));
                pictureBox2.Image = System.Drawing.Image.FromFile(Path.Combine(sBitmaps, "setup.bmp"));

                string sViewSettingsPath = sDtmPath + "\\xml\\ViewSettings.xml";
                // If only the view settings fail, the new images stay and the background keeps the
                // designer colour.
                ViewSettings viewSettings = ViewSettings.LoadFromFile(sViewSettingsPath);

                // The form background is replaced. The tab pages keep their designer colour.
                this.BackColor = viewSettings.AddInfoAreaColor;
            }
            catch (Exception)
            {
            }

            // ReadIni must run before ReadRegistry only in that both fill controls. The ini object
            // must exist first, because ReadIni and all later saves use it.
            ini = new IniFile(sDtmIniPath);
            ReadIni();
            ReadRegistry();

            // The install's own DtmSelector folder is tried first.
            sDtmAssemblyPath = Path.Combine(sDtmPath, "DtmSelector");
            // If neither folder exists, files stays empty, and File.Exists then fails for the
            // fallback name below.
            if (!Directory.Exists(sDtmAssemblyPath))
            {
                // Fallback when the install has no DtmSelector folder.
                sDtmAssemblyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "ZALVAREN\\ZalvarenRuntimeDTM\\DtmSelector");
            }
            // The file pattern is built from the vendor id in lower case, e.g.
            // "zalvaren*selector.exe". If several files match, the first one is taken.
            string[] files = Directory.Exists(sDtmAssemblyPath) ? Directory.GetFiles(sDtmAssemblyPath, (DtmVendor.Id).ToLowerInvariant() + "*selector.exe") : new string[0];
            // Directory.GetFiles does not promise an order, so with several matches the chosen
            // file may vary.
            if (files.Length > 0)
            {
                sSelectorPath = files[0];
                sSelectorFileName = Path.GetFileName(sSelectorPath);
            }
            else
            {
                // A fixed name is tried in the same folder. File.Exists below decides whether that
                // file is really there.
                sSelectorFileName = "ZALVAREN DTM Selector.exe";
                sSelectorPath = Path.Combine(sDtmAssemblyPath, sSelectorFileName);
            }

            // Without a selector executable the interop tab is removed, and the empty path makes
            // buttonOK skip all catalog changes.
            if (File.Exists(sSelectorPath) == false)
            {
                sSelectorPath = "";
                // Once the page is gone it cannot be selected, so the admin hint in
                // tabControl1_SelectedIndexChanged is never shown.
                tabControl1.TabPages.Remove(tabPageInterop);
                // Returning here skips only the trace line; all settings have already been read.
                return;
            }
            Trace.WriteLine("DtmSelector found at \"" + sSelectorPath + "\"", "DtmConfigurator");
        }

        /// <summary>
        /// Fills the two HART length boxes from the registry. It runs after ReadIni in AddInit and
        /// only reads; WriteRegistry writes the same two value names back on OK.
        /// </summary>
        private void ReadRegistry()
        {
            // These defaults match the designer values and stay in effect when
            // HKLM\Software\ZALVAREN\VEGADTM or either value is missing.
            sgTextBoxHartLengthRequest.CurrentValue = "31";
            sgTextBoxHartLengthResponce.CurrentValue = "27";

            // The chain is opened read-only. Each level may be null, and then the defaults above
            // remain.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software");
            if (key != null)
            {
                // Every OpenSubKey in this method is read-only, which is enough for GetValue.
                key = key.OpenSubKey("ZALVAREN");
                if (key != null)
                {
                    key = key.OpenSubKey("VEGADTM");
                    if (key != null)
                    {
                        // A value of any registry type is accepted and shown through ToString, so
                        // a DWORD 64 appears as "64".
                        object objReq = key.GetValue("MaxReqLenHART");
                        if (objReq != null)
                        {
                            sgTextBoxHartLengthRequest.CurrentValue = objReq.ToString();
                        }
                        object objResp = key.GetValue("MaxRespLenHART");
                        if (objResp != null)
                        {
                            sgTextBoxHartLengthResponce.CurrentValue = objResp.ToString();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills every settings control from dtm.ini. Dropdowns get the stored text parsed with
        /// int.Parse as CurrentValueId; the path box gets the raw text. Afterwards the catalog
        /// value may be replaced from the device XML, and the service folder is checked. Apart from
        /// that catalog key, the file is not changed before OK, where buttonOK_Click compares the
        /// controls against it.
        /// </summary>
        protected void ReadIni()
        {
            // DefaultReturn is the value GetIniValue returns for a missing key, so each group sets
            // it before reading. Per key: IdentificationArea, AuditTrail, SynchronizedMode,
            // AllowModalDialogs and ExportRecordsToDataViewer default to 1, path to empty, all
            // others to 0.
            ini.DefaultReturn = "0";

            // The local variable shadows the field. SetServiceMode stores the ini value in the
            // field.
            bool bServiceMode = ini.GetIniValue(Selection, ServiceLogin) == "1" ? true : false;
            // Called before the dropdowns are filled, so the layout already matches the stored
            // mode.
            SetServiceMode(bServiceMode);

            ini.DefaultReturn = "1";
            // The stored text is parsed, and the dropdown then selects the entry with that id.
            sgDropdownListIdentArea.CurrentValueId = int.Parse(ini.GetIniValue(Selection, IdentificateionArea));

            
            ini.DefaultReturn = "0";
            sgDropdownListEchoData.CurrentValueId = int.Parse(ini.GetIniValue(Selection, EchoDataTable));
            sgDropdownListDeviceTrend.CurrentValueId = int.Parse(ini.GetIniValue(Selection, TrendAutostart));
            sgDropdownListResolution.CurrentValueId = int.Parse(ini.GetIniValue(Selection, HighResolution));

            ini.DefaultReturn = "0";
            sgDropdownListViewArea.CurrentValueId = int.Parse(ini.GetIniValue(Selection, ExtendedDisplayRange));
            sgDropdownListCurves.CurrentValueId = int.Parse(ini.GetIniValue(Selection, LoadallCurves));
            // The same key as the service-mode flag read above, now shown as the dropdown value.
            sgDropdownListService.CurrentValueId = int.Parse(ini.GetIniValue(Selection, ServiceLogin));
            ini.DefaultReturn = "1";
            sgDropdownListAuditTrail.CurrentValueId = int.Parse(ini.GetIniValue(Selection, AuditTrail));
            ini.DefaultReturn = "0";
            sgDropdownListLoadCuveByConnection.CurrentValueId = int.Parse(ini.GetIniValue(Selection, AutoEchoUpload));
            ini.DefaultReturn = "";
            // The stored path keeps the trailing backslash WriteIni added, for example "D:\Data\".
            sgTextBoxServiceRecordPath.CurrentValue = ini.GetIniValue(Selection, ServiceRecordPath);

            ini.DefaultReturn = "1";
            sgDropdownListSynchronizedMode.CurrentValueId = int.Parse(ini.GetIniValue(Selection, SynchronizedMode));
            ini.DefaultReturn = "0";
            sgDropdownListCyclicParameterRefreshTime.CurrentValueId = int.Parse(ini.GetIniValue(Selection, CyclicParameterRefreshTime));

            ini.DefaultReturn = "0";
            // These interop ids are also what buttonOK_Click compares the dropdowns against.
            sgDropdownListCatalog.CurrentValueId            = int.Parse(ini.GetIniValue(InteropSelection, Catalog));
            sgDropdownListProfibusChannelPuls.CurrentValueId= int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelPuls));
            sgDropdownListProfibusChannelBar.CurrentValueId = int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelBar));
            sgDropdownListProfibusChannelSon.CurrentValueId = int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelSon));
            sgDropdownListProfibusChannelFlex.CurrentValueId= int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelFlex));
            sgDropdownListProfibusChannelCal.CurrentValueId = int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelCal));
            sgDropdownListProjects.CurrentValueId           = int.Parse(ini.GetIniValue(InteropSelection, Projects));
            // Copies the Prog-ID dropdown's shown text, not its id, into the read-only box placed
            // at the same spot.
            sgTextBoxProjectsAdmin.CurrentValue = sgDropdownListProjects.CurrentValue;

            ini.DefaultReturn = "0";
            sgDropdownListUseDtmInfoTypeDescriptorText.CurrentValueId = int.Parse(ini.GetIniValue(Selection, TypeDescriptorText));
            ini.DefaultReturn = "1";
            sgDropdownListAllowModalDialog.CurrentValueId = int.Parse(ini.GetIniValue(Selection, AllowModalDialog));
            ini.DefaultReturn = "1";
            sgDropdownListExportRecordsToDataViewer.CurrentValueId = int.Parse(ini.GetIniValue(Selection, ExportRecordsToDataViewer));

            ini.DefaultReturn = "0";
            sgDropdownListComtestAvailable.CurrentValueId = int.Parse(ini.GetIniValue(Selection, ComtestAvailable));

            // The catalog choice is taken from the device XML, not only from the ini. A device
            // name ending in "V4.X" means 1, otherwise 0. The result is written back at once, so
            // buttonOK compares against what the catalog really shows. If the file or node is
            // missing, the ini value stays.
            try
            {
                // The XML file is expected in the xml folder below the install path.
                string sPath = System.IO.Path.Combine(System.IO.Path.Combine(this.sDtmPath, "xml"), "TypeInfo_PULSG23.xml");
                if (System.IO.File.Exists(sPath))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // A malformed file throws here and the ini value stays, just as for a missing
                    // file.
                    xmlDoc.Load(sPath);
                    // Only the entry with SubDeviceType 11161 decides the catalog state.
                    XmlNode devicNode = xmlDoc.SelectSingleNode("/DeviceTypeInfos/Items/DeviceTypeInfo[@SubDeviceType=\"11161\"]");
                    // The type check guards the cast. A node of another kind leaves the ini value
                    // as it is.
                    if (devicNode != null && devicNode is XmlElement)
                    {
                        XmlElement devicElement = devicNode as XmlElement;
                        // Trimmed and upper-cased so "Name v4.x " also matches the "V4.X" suffix
                        // test.
                        string deviceName = devicElement.GetAttribute("Name").Trim().ToUpperInvariant();

                        // Example: a name "SENSOR V4.X" gives true and id 1; "SENSOR V4" gives
                        // false and id 0.
                        bool bHasV4Extention = deviceName.EndsWith("V4.X");

                        this.sgDropdownListCatalog.CurrentValueId = bHasV4Extention ? 1 : 0;
                        // The ini is written at load time, so the file follows the XML even if the
                        // dialog is later cancelled.
                        ini.WriteIniValue(InteropSelection, Catalog, this.sgDropdownListCatalog.CurrentValueId.ToString());
                    }
                }
            }
            catch (Exception)
            {
            }

            // Runs at load so a missing default service folder is created and the path box starts
            // in the right OK/Error state.
            CheckOrCreateServicePath();
        }
         
        /// <summary>
        /// Saves both HART lengths as DWORD values. The key chain is only opened, never created, so
        /// if any level is missing nothing is written and no message appears.
        /// </summary>
        private void WriteRegistry()
        {
            try
            {
                // Both values are parsed before the key is opened. Non-numeric text throws here,
                // and nothing is written to the registry.
                int reqLenght = int.Parse(sgTextBoxHartLengthRequest.CurrentValue);
                int respLenght = int.Parse(sgTextBoxHartLengthResponce.CurrentValue);

                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software");
                if (key != null)
                {
                    key = key.OpenSubKey("ZALVAREN");

                    if (key != null)
                    {
                        // Only this last key is opened writable. Writing under LocalMachine needs
                        // the matching rights, and a failure lands in the catch below.
                        key = key.OpenSubKey("VEGADTM", true);

                        if (key != null)
                        {
                            // The parsed int is stored as a DWORD, so the text "64" becomes the
                            // number 64.
                            key.SetValue("MaxReqLenHART", reqLenght, Microsoft.Win32.RegistryValueKind.DWord);
                            key.SetValue("MaxRespLenHART", respLenght, Microsoft.Win32.RegistryValueKind.DWord);

                            // The flag is set only after a valid length was entered in this
                            // session. This method sets LenHARTChanged to 1 and never clears it.
                            if (hartLengthChanged)
                            {
                                key.SetValue("LenHARTChanged", 1, Microsoft.Win32.RegistryValueKind.DWord);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // After the assertion and trace the exception is not passed on. buttonOK_Click
                // continues with CompareIni, which checks only the ini.
                Trace.Assert(false, e.Message);
                Trace.WriteLine("WriteRegistry Error: " + e.Message, "DtmConfigurator");
            }
        }

        /// <summary>
        /// Writes every dropdown id as decimal text, plus the normalized path, under the same
        /// section and key pairs that ReadIni and CompareIni use. All three must stay in step for
        /// the save check in buttonOK_Click to work.
        /// </summary>
        protected void WriteIni()
        {
            try
            {
                // Each id is written through ToString, for example id 1 as "1" and int.MaxValue as
                // "2147483647".
                ini.WriteIniValue(Selection, IdentificateionArea, sgDropdownListIdentArea.CurrentValueId.ToString());
                ini.WriteIniValue(Selection, EchoDataTable, sgDropdownListEchoData.CurrentValueId.ToString());
                ini.WriteIniValue(Selection, TrendAutostart, sgDropdownListDeviceTrend.CurrentValueId.ToString());
                ini.WriteIniValue(Selection, HighResolution, sgDropdownListResolution.CurrentValueId.ToString());
                // This key is always written as 1. No dropdown controls it.
                ini.WriteIniValue(Selection, Echodata, "1");
                ini.WriteIniValue(Selection, ExtendedDisplayRange, sgDropdownListViewArea.CurrentValueId.ToString());
                ini.WriteIniValue(Selection, LoadallCurves, sgDropdownListCurves.CurrentValueId.ToString());
                ini.WriteIniValue(Selection, ServiceLogin, sgDropdownListService.CurrentValueId.ToString());
                ini.WriteIniValue(Selection, AuditTrail, sgDropdownListAuditTrail.CurrentValueId.ToString());
                ini.WriteIniValue(Selection, AutoEchoUpload, sgDropdownListLoadCuveByConnection.CurrentValueId.ToString());
                // A trailing backslash is added to non-empty paths, e.g. "D:\Data" is stored as
                // "D:\Data\". An empty path stays empty. CompareIni applies the same rule and must
                // stay in step with this.
                string sServiceRecordPath = sgTextBoxServiceRecordPath.CurrentValue.Trim();
                if (sServiceRecordPath != String.Empty && !sServiceRecordPath.EndsWith("\\"))
                {
                    sServiceRecordPath += "\\";
                }
                // Example: "  D:\Data " is trimmed and stored as "D:\Data\".
                ini.WriteIniValue(Selection, ServiceRecordPath, sServiceRecordPath);
                ini.WriteIniValue(Selection, SynchronizedMode, sgDropdownListSynchronizedMode.CurrentValueId.ToString());
                ini.WriteIniValue(Selection, CyclicParameterRefreshTime, sgDropdownListCyclicParameterRefreshTime.CurrentValueId.ToString());

                // buttonOK_Click has already compared these keys with the old file contents, so
                // overwriting them here no longer affects change detection.
                ini.WriteIniValue(InteropSelection, Catalog, sgDropdownListCatalog.CurrentValueId.ToString());
                ini.WriteIniValue(InteropSelection, ProfibusChannelPuls, sgDropdownListProfibusChannelPuls.CurrentValueId.ToString());
                ini.WriteIniValue(InteropSelection, ProfibusChannelBar, sgDropdownListProfibusChannelBar.CurrentValueId.ToString());
                ini.WriteIniValue(InteropSelection, ProfibusChannelSon, sgDropdownListProfibusChannelSon.CurrentValueId.ToString());
                ini.WriteIniValue(InteropSelection, ProfibusChannelFlex, sgDropdownListProfibusChannelFlex.CurrentValueId.ToString());
                ini.WriteIniValue(InteropSelection, ProfibusChannelCal, sgDropdownListProfibusChannelCal.CurrentValueId.ToString());
                ini.WriteIniValue(InteropSelection, Projects, sgDropdownListProjects.CurrentValueId.ToString());

                ini.WriteIniValue(Selection, TypeDescriptorText, sgDropdownListUseDtmInfoTypeDescriptorText.CurrentValueId.ToString());
                ini.WriteIniValue(Selection, AllowModalDialog, sgDropdownListAllowModalDialog.CurrentValueId.ToString());
                ini.WriteIniValue(Selection, ExportRecordsToDataViewer, sgDropdownListExportRecordsToDataViewer.CurrentValueId.ToString());

                ini.WriteIniValue(Selection, ComtestAvailable, sgDropdownListComtestAvailable.CurrentValueId.ToString());

                // Cleared only when every write succeeded. If a write throws, the flag keeps its
                // value and the error is only traced.
                bDataChanged = false;
            }
            catch (Exception e)
            {
                // A failure stops the writes that follow. CompareIni then detects any key whose
                // stored value differs from its control.
                Trace.WriteLine("WriteIni Error: " + e.Message, "DtmConfigurator");
            }
        }

        /// <summary>
        /// Rereads each key that WriteIni writes, except the constant Echodata, and ANDs the
        /// results, so a single mismatch makes the result false. Because &amp;= does not
        /// short-circuit, every key is still read. The HART registry values are not part of this
        /// check.
        /// </summary>
        protected bool CompareIni()
        {
            // true when no changes done in dtm.ini file and fakts in memory
            bool bRet = true;

            // A missing key reads as -1. No dropdown uses -1 as an id (they use 0, 1, 60, 600 and
            // int.MaxValue), so a key that was not written counts as a mismatch.
            ini.DefaultReturn = "-1";

            // Example: a dropdown at id 1 and a file holding "1" keep bRet true; a missing key
            // reads "-1" and makes it false.
            bRet &= (sgDropdownListIdentArea.CurrentValueId == int.Parse(ini.GetIniValue(Selection, IdentificateionArea)));

            bRet &= (sgDropdownListEchoData.CurrentValueId == int.Parse(ini.GetIniValue(Selection, EchoDataTable)));
            bRet &= (sgDropdownListDeviceTrend.CurrentValueId == int.Parse(ini.GetIniValue(Selection, TrendAutostart)));
            bRet &= (sgDropdownListResolution.CurrentValueId == int.Parse(ini.GetIniValue(Selection, HighResolution)));

            bRet &= (sgDropdownListViewArea.CurrentValueId == int.Parse(ini.GetIniValue(Selection, ExtendedDisplayRange)));
            bRet &= (sgDropdownListCurves.CurrentValueId == int.Parse(ini.GetIniValue(Selection, LoadallCurves)));
            bRet &= (sgDropdownListService.CurrentValueId == int.Parse(ini.GetIniValue(Selection, ServiceLogin)));
            bRet &= (sgDropdownListAuditTrail.CurrentValueId == int.Parse(ini.GetIniValue(Selection, AuditTrail)));
            bRet &= (sgDropdownListLoadCuveByConnection.CurrentValueId == int.Parse(ini.GetIniValue(Selection, AutoEchoUpload)));

            bRet &= (sgDropdownListCatalog.CurrentValueId == int.Parse(ini.GetIniValue(InteropSelection, Catalog)));
            bRet &= (sgDropdownListProfibusChannelPuls.CurrentValueId == int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelPuls)));
            bRet &= (sgDropdownListProfibusChannelBar.CurrentValueId == int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelBar)));
            bRet &= (sgDropdownListProfibusChannelSon.CurrentValueId == int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelSon)));
            bRet &= (sgDropdownListProfibusChannelFlex.CurrentValueId == int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelFlex)));
            bRet &= (sgDropdownListProfibusChannelCal.CurrentValueId == int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelCal)));
            bRet &= (sgDropdownListProjects.CurrentValueId == int.Parse(ini.GetIniValue(InteropSelection, Projects)));

            bRet &= (sgDropdownListSynchronizedMode.CurrentValueId == int.Parse(ini.GetIniValue(Selection, SynchronizedMode)));
            bRet &= (sgDropdownListCyclicParameterRefreshTime.CurrentValueId == int.Parse(ini.GetIniValue(Selection, CyclicParameterRefreshTime)));

            bRet &= (sgDropdownListUseDtmInfoTypeDescriptorText.CurrentValueId == int.Parse(ini.GetIniValue(Selection, TypeDescriptorText)));
            bRet &= (sgDropdownListAllowModalDialog.CurrentValueId == int.Parse(ini.GetIniValue(Selection, AllowModalDialog)));
            bRet &= (sgDropdownListExportRecordsToDataViewer.CurrentValueId == int.Parse(ini.GetIniValue(Selection, ExportRecordsToDataViewer)));

            bRet &= (sgDropdownListComtestAvailable.CurrentValueId == int.Parse(ini.GetIniValue(Selection, ComtestAvailable)));

            // With an empty default, a missing path key matches an empty box.
            ini.DefaultReturn = "";
            // Same normalisation as WriteIni, so a saved "D:\Data\" compares equal to the entered
            // "D:\Data".
            string sServiceRecordPath = sgTextBoxServiceRecordPath.CurrentValue.Trim();
            if (sServiceRecordPath != String.Empty && !sServiceRecordPath.EndsWith("\\"))
            {
                sServiceRecordPath += "\\";
            }

            // The stored value is trimmed too, so spaces around it in the file do not cause a
            // mismatch.
            bRet &= (sServiceRecordPath == ini.GetIniValue(Selection, ServiceRecordPath).Trim());

            return bRet;
        }

        /// <summary>
        /// Adds an allow rule with FullControl for the world SID to dtm.ini. Any failure is
        /// ignored.
        /// </summary>
        private void SetFileAccessRightsToAllEveryone()
        {
            try
            {
                // The whole ACL is read, extended and written back. A missing file, or no right to
                // change permissions, throws and is swallowed by the catch.
                FileSecurity accessControl = File.GetAccessControl(sDtmIniPath);
                // WorldSid names the group of all users. The null domain SID is needed only for
                // domain-relative SIDs.
                SecurityIdentifier everyoneId = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                accessControl.AddAccessRule(new FileSystemAccessRule(everyoneId, FileSystemRights.FullControl, AccessControlType.Allow));
                File.SetAccessControl(sDtmIniPath, accessControl);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Detects changed interop settings by comparing the controls with dtm.ini as it still is,
        /// applies those changes, then saves the ini and registry and checks the ini. The dialog
        /// closes only when CompareIni confirms the save; otherwise an error is shown and it stays
        /// open.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // Missing interop keys compare as 0 here, the same default ReadIni used to fill the
            // dropdowns.
            ini.DefaultReturn = "0";

            // Three states: 0 means no change, 1 adds the V4 suffix, -1 removes it.
            int UseV4Extention = 0;     // keine Aenderung
            // Stays at 0 unless the Prog-ID dropdown changed and admin rights are present. It is
            // compared with NONE before ChangeDtmProgId is called.
            ChangeProgId.ProgIdCompatibility DtmProgIdCompatibility = 0; // keine Aenderung
            // Flags from each changed channel are OR-ed together, so one ChangeProfibusChannelName
            // call covers all of them.
            ChangeChannelName.PbChannelName PbChannel = 0;  // keine Aenderung
            // The DevicesXml, ChangeProgId and ChangeChannelName calls are made only when at least
            // one block below sets this.
            bool bRunSelector = false;  // bei Aenderung true setzen!

            // Every ini comparison below must run before WriteIni. WriteIni overwrites the stored
            // values, and after that no change would be detected. If no selector was found,
            // AddInit cleared sSelectorPath, so this whole block is skipped.
            if (File.Exists(sSelectorPath))
            {
                // Collects one switch per change, each preceded by a space, for example "
                // /PBCHPV_PULS /NOV4".
                StringBuilder sCmdLine = new StringBuilder();

                // Profibus Channel: Puls
                if ((bWriteRegistryWithoutChanging) ||
                    (sgDropdownListProfibusChannelPuls.CurrentValueId != int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelPuls))))
                {
                    sCmdLine.Append(" ");
                    // Id 1 picks the PV_ switch and flag; any other id picks the AI_ one.
                    sCmdLine.Append(sgDropdownListProfibusChannelPuls.CurrentValueId == 1 ? "/PBCHPV_PULS" : "/PBCHAI_PULS");
                    // Example: if Puls changed to 1 and Bar changed to 0, PbChannel becomes
                    // PV_PULS | AI_BAR.
                    PbChannel |= (sgDropdownListProfibusChannelPuls.CurrentValueId == 1 ? ChangeChannelName.PbChannelName.PV_PULS : ChangeChannelName.PbChannelName.AI_PULS);
                    bRunSelector = true;
                }

                // Profibus Channel: Bar
                if ((bWriteRegistryWithoutChanging) ||
                    (sgDropdownListProfibusChannelBar.CurrentValueId != int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelBar))))
                {
                    sCmdLine.Append(" ");
                    sCmdLine.Append(sgDropdownListProfibusChannelBar.CurrentValueId == 1 ? "/PBCHPV_BAR" : "/PBCHAI_BAR");
                    PbChannel |= (sgDropdownListProfibusChannelBar.CurrentValueId == 1 ? ChangeChannelName.PbChannelName.PV_BAR : ChangeChannelName.PbChannelName.AI_BAR);
                    bRunSelector = true;
                }

                // Profibus Channel: Son
                if ((bWriteRegistryWithoutChanging) ||
                    (sgDropdownListProfibusChannelSon.CurrentValueId != int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelSon))))
                {
                    sCmdLine.Append(" ");
                    sCmdLine.Append(sgDropdownListProfibusChannelSon.CurrentValueId == 1 ? "/PBCHPV_SON" : "/PBCHAI_SON");
                    PbChannel |= (sgDropdownListProfibusChannelSon.CurrentValueId == 1 ? ChangeChannelName.PbChannelName.PV_SON : ChangeChannelName.PbChannelName.AI_SON);
                    bRunSelector = true;
                }

                // Profibus Channel: Flex
                if ((bWriteRegistryWithoutChanging) ||
                    (sgDropdownListProfibusChannelFlex.CurrentValueId != int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelFlex))))
                {
                    sCmdLine.Append(" ");
                    sCmdLine.Append(sgDropdownListProfibusChannelFlex.CurrentValueId == 1 ? "/PBCHPV_FLEX" : "/PBCHAI_FLEX");
                    PbChannel |= (sgDropdownListProfibusChannelFlex.CurrentValueId == 1 ? ChangeChannelName.PbChannelName.PV_FLEX : ChangeChannelName.PbChannelName.AI_FLEX);
                    bRunSelector = true;
                }

                // Profibus Channel: Cal
                if ((bWriteRegistryWithoutChanging) ||
                    (sgDropdownListProfibusChannelCal.CurrentValueId != int.Parse(ini.GetIniValue(InteropSelection, ProfibusChannelCal))))
                {
                    sCmdLine.Append(" ");
                    sCmdLine.Append(sgDropdownListProfibusChannelCal.CurrentValueId == 1 ? "/PBCHPV_CAL" : "/PBCHAI_CAL");
                    PbChannel |= (sgDropdownListProfibusChannelCal.CurrentValueId == 1 ? ChangeChannelName.PbChannelName.PV_CAL : ChangeChannelName.PbChannelName.AI_CAL);
                    bRunSelector = true;
                }

                // V4 Extention
                if ((bWriteRegistryWithoutChanging) ||
                    (sgDropdownListCatalog.CurrentValueId != int.Parse(ini.GetIniValue(InteropSelection, Catalog))))
                {
                    sCmdLine.Append(" ");
                    sCmdLine.Append(sgDropdownListCatalog.CurrentValueId == 1 ? "/V4" : "/NOV4");
                    // 1 asks AddRemoveV4Extention to add the suffix and -1 to remove it. 0 leaves
                    // the catalog alone.
                    UseV4Extention = sgDropdownListCatalog.CurrentValueId == 1 ? 1 : -1;
                    bRunSelector = true;
                }

                // Prog-ID
                if ((bWriteRegistryWithoutChanging) ||
                    (sgDropdownListProjects.CurrentValueId != int.Parse(ini.GetIniValue(InteropSelection, Projects))))
                {
                    // The Prog-ID change is applied only with admin rights. Without them, a
                    // changed dropdown is still written to the ini by WriteIni but has no catalog
                    // effect.
                    if (bRunWithAdminRights)
                    {
                        sCmdLine.Append(" ");
                        sCmdLine.Append(sgDropdownListProjects.CurrentValueId == 1 ? "/VBDTM" : "/DNDTM");
                        // Id 1 selects VB compatibility; any other id selects dotNET.
                        DtmProgIdCompatibility = sgDropdownListProjects.CurrentValueId == 1 ? ChangeProgId.ProgIdCompatibility.VB : ChangeProgId.ProgIdCompatibility.dotNET;
                        bRunSelector = true;
                    }
                }

                // Without any change these calls are skipped entirely, and only the ini and
                // registry are saved.
                if (bRunSelector)
                {
                    try
                    {
                        // The catalog, Prog-ID and channel changes all sit in one try. An
                        // exception in an earlier step skips the later ones and is only traced.
                        if (UseV4Extention != 0)
                        {
                            // UseV4Extention is 1 or -1 here, so the comparison turns it into add
                            // (true) or remove (false).
                            DtmDevicesAdditional.DevicesXml.AddRemoveV4Extention(DtmVendor.Id, UseV4Extention == 1 ? true : false, sDtmPath);
                        }
                        if (DtmProgIdCompatibility != ChangeProgId.ProgIdCompatibility.NONE)
                        {
                            ChangeProgId.ChangeDtmProgId(DtmProgIdCompatibility);
                        }
                        if (PbChannel != ChangeChannelName.PbChannelName.NONE)
                        {
                            // One call covers every changed channel through the OR-ed flags.
                            ChangeChannelName.ChangeProfibusChannelName(PbChannel, DtmVendor.Id, sDtmPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        // After a failure here the method still saves the ini and registry, so the
                        // ini records the new choice even if applying it failed.
                        Trace.WriteLine("DtmSelector call Error: " + ex.Message, "DtmConfigurator");
                    }
                }
            }

            // Runs before WriteIni so a path that cannot be created is flagged in the UI. It does
            // not stop the save below.
            CreateServicePath();

            // WriteIni also stores the interop ids compared above, so the next OK only detects
            // later changes.
            WriteIni();
            // The registry write follows the ini write. CompareIni does not check its outcome, so
            // only ini problems keep the dialog open.
            WriteRegistry();
            // CompareIni reads the file again after WriteIni. If a value did not reach dtm.ini,
            // the dialog stays open and bDataChanged is set again, so closing asks for
            // confirmation.
            if (CompareIni() == false)
            {
                if (dictionary != null)
                {
                    // The ini path is passed as the format argument of the localized message.
                    MessageBox.Show(dictionary.Text("118", sDtmIniPath), dictionary.Text("8028"));
                }
                else
                {
                    MessageBox.Show("Fehler beim Speichern der Datei " + sDtmIniPath, "Fehler");
                }
                bDataChanged = true;
            }
            else
            {
                // WriteIni cleared bDataChanged after a complete write, so DeviceSelect_Closing
                // lets the form close without asking.
                Close();
            }
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // Nothing is saved. DeviceSelect_Closing still asks when an earlier OK could not
            // verify its save.
            Close();
        }

        /// <summary>
        /// Asks only when bDataChanged is set. The default button is No, and No cancels the close.
        /// </summary>
        private void DeviceSelect_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (bDataChanged)
            {
                DialogResult res = DialogResult.No;
                if (dictionary != null)
                {
                    res = MessageBox.Show(dictionary.Text("devA_sId_385"), dictionary.Text("13"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                }
                else
                {
                    res = MessageBox.Show("Beenden ohne zu speichern?", "Beenden", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                }
                // Yes lets the form close without saving.
                if (res == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Service mode turns on only when the dialog returns OK and the password was accepted. It
        /// is never turned off again here; ReadIni sets it from the ini.
        /// </summary>
        private void buttonServiceLogin_Click(object sender, System.EventArgs e)
        {
            // A new dialog is created on each click.
            ServiceLogin listBox = new ServiceLogin();
			listBox.SetDictionary(dictionary);
			listBox.StartPosition = FormStartPosition.CenterParent;
            // ShowDialog(this) makes this form the owner, so the login is modal and centred over
            // it.
            DialogResult result = listBox.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                // OK alone is not enough; PasswordAccepted must also return true.
                if (listBox.PasswordAccepted())
                {
                    // Turning service mode on shows the service rows, moves the path box down and
                    // hides this button, so the login cannot be repeated while active.
                    SetServiceMode(true);
                }
            }
        }

        /// <summary>
        /// Marks unsaved changes, which makes DeviceSelect_Closing ask before the form closes.
        /// </summary>
        private void sgDropdownList_ValueChanged(object sender, System.EventArgs e)
        {
            bDataChanged = true;
        }

        /// <summary>
        /// Layout only changes when the mode actually flips, so repeated calls never move the path
        /// box twice. The field starts as true, so the first call from AddInit with false does run:
        /// it hides the service rows and pulls the path box up.
        /// </summary>
        private void SetServiceMode(bool bActive)
        {
            // When the mode does not change, only the field assignment at the end runs.
            if (bServiceMode != bActive)
            {
                // move inact service-path ui-elements
                int deltaTop = sgDropdownListEchoData.Top - sgDropdownListIdentArea.Top;
                if (bActive == false)
                {
                    deltaTop = -deltaTop;
                }
                // Example: with the designer tops 6 for IdentArea and 36 for EchoData, deltaTop is
                // 30, so the box moves by 60, for instance from 276 to 216 when switching off. The
                // Service-Mode and AuditTrail rows at 216 and 245 are the two hidden rows above
                // it; the export and comtest rows sit below it.
                this.sgTextBoxServiceRecordPath.Top += (2 * deltaTop);

                // set wisible or not visible inact service ui-elements
                this.sgDropdownListExportRecordsToDataViewer.Visible = bActive;
                this.sgDropdownListService.Visible = bActive;
                this.sgDropdownListAuditTrail.Visible = bActive;
                this.sgDropdownListComtestAvailable.Visible = bActive;
                buttonServiceLogin.Visible = !bActive;
            }
            // Stored even when unchanged, so the field always equals the last requested mode.
            this.bServiceMode = bActive;
        }

        /// <summary>
        /// Handles F1: only sgDropdownList senders get an InfoBox here. For any other sender the
        /// event is left unhandled.
        /// </summary>
        private void sgDropdownList_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            if (sender is sgDropdownList)
            {
                // HelpLink holds the localized help text set in AddInit, and it is passed to
                // InfoBox.Show together with sHelpText.
                string sTopic = (sender as sgDropdownList).HelpLink;
                InfoBox.Show(this, sTopic, sHelpText);
                // Marking the event handled stops the help request from being passed on.
                hlpevent.Handled = true;
            }
        }

        /// <summary>
        /// The control's own help event supplies the topic, so no sender type check is needed.
        /// </summary>
        private void sgDropdownList_HelpEvent(object sender, string topic)
        {
            string sTopic = topic;
            InfoBox.Show(this, sTopic, sHelpText);
        }

        /// <summary>
        /// An empty path is checked as the default folder
        /// "&lt;Personal&gt;\&lt;vendor&gt;-Service". A path that does not exist is checked at its
        /// nearest existing ancestor, because CreateDirectory would create the rest there. For
        /// example, with only "D:\A" present, "D:\A\B\C" is judged by write access to "D:\A". A
        /// root with no parent that does not exist gives false.
        /// </summary>
        private bool IsValidPath(string sPath)
        {
            // The recursion ends, because the default path is never empty.
            if (string.IsNullOrEmpty(sPath))
            {
                // default -> "Eigene Dateien" -> "ZALVAREN-Service"
                return this.IsValidPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DtmVendor.Id + "-Service"));
            }
            else
            {
                try
                {
                    string path = sPath;
                    // GetDirectoryName gives null for a root such as "D:\", which ends the climb
                    // at the root.
                    string parentPath = Path.GetDirectoryName(path);
                    if (Directory.Exists(path))
                    {
                        return UserHasDirectoryAccessRights(path, FileSystemRights.Write);
                    }
                    else if (!string.IsNullOrEmpty(parentPath))
                    {
                        // Climbs one level per call, for example from D:\A\B\C to D:\A\B to D:\A.
                        return this.IsValidPath(parentPath);
                    }
                    else
                    {
                        // Reached only for a missing path that has no parent, such as a drive root
                        // that does not exist.
                        return false;
                    }
                }
                catch (Exception)
                {
                    // Any exception, including one from the rights check that is not
                    // UnauthorizedAccessException, counts as invalid.
                    return false;
                }
            }
        }

        /// <summary>
        /// Explicit and inherited NTAccount rules are read. A deny rule for any role of the current
        /// user that touches the asked rights returns false at once. Otherwise the result is true
        /// only if at least one such allow rule matched. With no matching rule, the result is
        /// false.
        /// </summary>
        public static bool UserHasDirectoryAccessRights(string path, FileSystemRights accessRights)
        {
            bool isInRoleWithAccess = false;

            try
            {
                DirectoryInfo Info = new DirectoryInfo(path);

                // Get the collection of authorization rules that apply to the given directory           
                AuthorizationRuleCollection Rules = Info.GetAccessControl().GetAccessRules(true, true, typeof(NTAccount));

                // The role checks below use the identity of the current process, as in AddInit.
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                if (identity != null)
                {
                    WindowsPrincipal principal = new WindowsPrincipal(identity);
                    foreach (AuthorizationRule Rule in Rules)
                    {
                        FileSystemAccessRule FSAccessRule = Rule as FileSystemAccessRule;
                        if (FSAccessRule != null &&
                            (FSAccessRule.FileSystemRights & accessRights) > 0)         // check only the required access rights
                        {
                            IdentityReference IdentityRef = Rule.IdentityReference as NTAccount;
                            if (IdentityRef != null) // check only NTAccount rules
                            {
                                // Only rules for accounts or groups that IsInRole reports for the
                                // current user are considered.
                                if (principal.IsInRole(IdentityRef.Value))
                                {
                                    // A matching deny rule ends the loop at once, whatever rules
                                    // follow it.
                                    if (FSAccessRule.AccessControlType == AccessControlType.Deny)
                                    {
                                        // The current process is explicitly denied access to the directory             
                                        return false;
                                    }
                                    else
                                    {
                                        // The current process is granted access (if not explicitly denied)              
                                        isInRoleWithAccess = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Only UnauthorizedAccessException is caught here. Other exceptions reach the
                // caller.
                return false;
            }
            catch (PlatformNotSupportedException)
            {
                // No access rules where the platform has none (Mono): the directory's read-only
                // attribute, taken from its file mode, tells whether it can be written.
                return (new DirectoryInfo(path).Attributes & FileAttributes.ReadOnly) == 0;
            }

            return isInRoleWithAccess;
        }

        /// <summary>
        /// Creates the entered path, or the default "&lt;Personal&gt;\&lt;vendor&gt;-Service" when
        /// the box is empty. On a creation failure the box turns to Error, OK is blocked and a
        /// message is shown.
        /// </summary>
        private void CreateServicePath()
        {
            bool succesfull = true;

            // Stays empty when no error is found.
            string customErrorMessage = "";
            string errorText = "Fehler";
            if (dictionary != null)
            {
                errorText = dictionary.Text("8028");
            }

            // Trimmed, so a box holding only spaces counts as empty.
            string path = this.sgTextBoxServiceRecordPath.CurrentValue.Trim();

            if (path != string.Empty)
            {
                // Path.GetPathRoot returns, for example, "D:\" for "D:\Data\Log".
                string root = Path.GetPathRoot(path);
                if (root != null && !Directory.Exists(root))
                {
                    if (dictionary != null)
                    {
                        customErrorMessage = dictionary.Text("devA_sId_392", root);
                    }
                    else
                    {
                        customErrorMessage = "Das Laufwerk " + root + " wurde nicht gefunden";
                    }
                }
                else if (!Directory.Exists(path))
                {
                    try
                    {
                        // CreateDirectory also creates every missing parent folder.
                        Directory.CreateDirectory(path);
                    }
                    catch
                    {
                        // The localized text takes the failing path as its argument. It is the
                        // same text id that AddInit uses for the path box's status tooltip.
                        customErrorMessage = dictionary != null ? dictionary.Text("devB_sId_120308_153708", path) : "Das Verzeichnis " + path + " konnte nicht erstellt werden";
                        succesfull = false;
                    }
                }
            }
            else
            {
                // default winXP -> "Eigene Dateien" -> "ZALVAREN-Service"
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DtmVendor.Id + "-Service");
                // The default folder is created in the user's Personal folder when it is missing.
                if (!Directory.Exists(path))
                {
                    try
                    {
                        Directory.CreateDirectory(path);
                    }
                    catch
                    {
                        customErrorMessage = dictionary != null ? dictionary.Text("devB_sId_120308_153708", path) : "Das Verzeichnis " + path + " konnte nicht erstellt werden";
                        succesfull = false;
                    }
                }
            }

            if (succesfull)
            {
                // Success releases this box's hold on OK, which matters if an earlier check
                // blocked it.
                this.sgTextBoxServiceRecordPath.State = State.OK;
                SetButtonOkEnabled(this.sgTextBoxServiceRecordPath);
            }
            else
            {
                this.sgTextBoxServiceRecordPath.State = State.Error;
                SetButtonOkDisabled(this.sgTextBoxServiceRecordPath);
                // The message box comes after the state change, so the box already shows Error
                // while the message is open.
                MessageBox.Show(customErrorMessage, errorText);
            }
        }

        /// <summary>
        /// Load-time version of CreateServicePath. It sets the same OK/Error state but shows no
        /// message box.
        /// </summary>
        private void CheckOrCreateServicePath()
        {
            // Uses the same default folder as CreateServicePath and IsValidPath when the box is
            // empty.
            string path = this.sgTextBoxServiceRecordPath.CurrentValue.Trim();
            if (path == string.Empty)
            {
                // default winXP -> "Eigene Dateien" -> "ZALVAREN-Service"
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DtmVendor.Id + "-Service");
            }

            bool successfull = true;

            // Because this runs at load, just opening the dialog can create the folder.
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch
                {
                    successfull = false;
                }
            }

            if (successfull)
            {
                this.sgTextBoxServiceRecordPath.State = State.OK;
                // As in CreateServicePath, success releases this box from the OK blocking list.
                SetButtonOkEnabled(this.sgTextBoxServiceRecordPath);
            }
            else
            {
                this.sgTextBoxServiceRecordPath.State = State.Error;
                SetButtonOkDisabled(this.sgTextBoxServiceRecordPath);
            }
        }

        /// <summary>
        /// SynchronizedMode 0 forces "load echo curve on connect" to 0. The reverse direction is
        /// not enforced.
        /// </summary>
        private void sgDropdownListSynchronizedMode_ValueChanged(object sender, EventArgs e)
        {
            if (this.sgDropdownListSynchronizedMode.CurrentValueId == 0)
            {
                this.sgDropdownListLoadCuveByConnection.CurrentValueId = 0;
            }
        }

        private void sgTextBoxServiceRecordPath_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The admin-rights hint shows only once per dialog, on the first switch to the interop
        /// tab.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both conditions are needed: the flag limits the hint to non-admin users and to one
            // showing.
            if (tabControl1.SelectedTab == tabPageInterop && this.showAdminRequiredMessageOnInteropTab)
            {
                // Cleared before the message box, so the hint is not shown again.
                this.showAdminRequiredMessageOnInteropTab = false;
                if (dictionary != null)
                {
                    // The interop tab caption is inserted into the localized hint as its format
                    // argument.
                    System.Windows.Forms.MessageBox.Show(dictionary.Text("devA_sId_131128_161155", dictionary.Text("devA_sId_120305_123338")));
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Es werden Admin-Rechte benötigt");
                }
            }
        }

        private void sgTextBoxHartLengthRequest_ValueChanged(object sender, EventArgs e)
        {
            // The text is parsed with int.Parse; the box uses the Integer format.
            int val = int.Parse(sgTextBoxHartLengthRequest.CurrentValue);
            // Valid range is 16 to 128 inclusive, as shown in the help text: 15 or 129 block OK,
            // 16 and 128 pass.
            if (val > 128 || val < 16)
            {
                // Example: entering 129 sets Error and blocks OK; entering 128 afterwards releases
                // it.
                this.sgTextBoxHartLengthRequest.State = State.Error;
                SetButtonOkDisabled(this.sgTextBoxHartLengthRequest);
            }
            else
            {
                this.sgTextBoxHartLengthRequest.State = State.OK;
                SetButtonOkEnabled(this.sgTextBoxHartLengthRequest);
                // Set only on valid input, so an out-of-range entry by itself never sets the
                // registry flag in WriteRegistry.
                this.hartLengthChanged = true;
            }
        }

        private void sgTextBoxHartLengthResponce_ValueChanged(object sender, EventArgs e)
        {
            int val = int.Parse(sgTextBoxHartLengthResponce.CurrentValue);
            // Same 16 to 128 inclusive rule as for the request length.
            if (val > 128 || val < 16)
            {
                this.sgTextBoxHartLengthResponce.State = State.Error;
                SetButtonOkDisabled(this.sgTextBoxHartLengthResponce);
            }
            else
            {
                this.sgTextBoxHartLengthResponce.State = State.OK;
                SetButtonOkEnabled(this.sgTextBoxHartLengthResponce);
                this.hartLengthChanged = true;
            }
        }

        /// <summary>
        /// OK stays disabled while any control is registered here. Each control is listed at most
        /// once, so one SetButtonOkEnabled from it is enough to release it.
        /// </summary>
        private void SetButtonOkDisabled(Object disableObject)
        {
            // The Contains check keeps each control in the list at most once.
            if (!this.buttonOkDisabledObjects.Contains(disableObject))
            {
                this.buttonOkDisabledObjects.Add(disableObject);
            }
            // OK is disabled even if the control was already listed.
            this.buttonOK.Enabled = false;
        }

        /// <summary>
        /// Removing a control that was not listed does nothing. OK is re-enabled only when no other
        /// control still blocks it.
        /// </summary>
        private void SetButtonOkEnabled(Object enableObject)
        {
            // Example: the path box and the request box both block OK. Fixing the path leaves one
            // entry, so OK stays off until the request box is valid too.
            this.buttonOkDisabledObjects.Remove(enableObject);
            // A count of 0 means no control blocks OK any more.
            this.buttonOK.Enabled = (buttonOkDisabledObjects.Count == 0);
        }

        /// <summary>
        /// A click on the page background takes focus away from the path box, so it leaves edit
        /// mode.
        /// </summary>
        private void tabPageStandard_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.sgTextBoxServiceRecordPath.ContainsFocus)
            {
                // Focusing the page moves focus out of the path box.
                this.tabPageStandard.Focus();
            }
        }

        /// <summary>
        /// Validation runs on each value change. The result goes into the shared OK blocking list,
        /// keyed by the path box.
        /// </summary>
        private void sgTextBoxServiceRecordPath_ValueChanged(object sender, EventArgs e)
        {
            // An empty value is checked against the default service folder, as IsValidPath does.
            bool bIsPathValid = IsValidPath(sgTextBoxServiceRecordPath.CurrentValue);

            if (bIsPathValid)
            {
                this.sgTextBoxServiceRecordPath.State = State.OK;
                SetButtonOkEnabled(this.sgTextBoxServiceRecordPath);
            }
            else
            {
                this.sgTextBoxServiceRecordPath.State = State.Error;
                SetButtonOkDisabled(this.sgTextBoxServiceRecordPath);
            }
        }

        private void ZalvarenDtmConfigurator_Load(object sender, EventArgs e)
        {
            // Forces the normal window state when the form first loads.
            WindowState = FormWindowState.Normal;
        }
    }
}
