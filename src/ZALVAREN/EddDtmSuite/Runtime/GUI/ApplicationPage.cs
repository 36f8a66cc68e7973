/*
 * Drives one step of a setup wizard in which the user edits medium type, application, medium
 * properties and the related dielectric, distance and pipe values, each control bound to a named
 * instance variable. initPage sets up help, localised labels and a stacked layout, binds the
 * controls, and, when the device is reachable and ParameterListForPage leaves something to read,
 * starts a non-synchronous upload with navigation blocked. CallbackMessage handles the job
 * results: it refreshes the controls after the upload, may chain an Er calculation request after
 * the download, and releases navigation again. Every edit writes its variable and sets the shared
 * downloadRequired flag. On Next, ValidatePage may rewrite output mappings for the bus type, and
 * StartAsynchronousAction then sends a download with DownloadAll turned off.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime;
using InstanceDataStatusTypes = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Zusammenfassung für ApplicationPage.
	/// </summary>
	public class ApplicationPage : AssistentPageBase
	{
		#region Declarations

		/// <summary>
		/// Shared flag between the value handlers, ValidatePage and StartAsynchronousAction. Any
		/// edit or mapping correction sets it, and StartAsynchronousAction sends a download only
		/// while it is true. No member of this class sets it back to false, so it stays true for
		/// the rest of the page's lifetime.
		/// </summary>
		private bool downloadRequired = false;
		/// <summary>
		/// Created in initPage. doHelp reads its HelpNamespace and navigator, so help requests
		/// depend on initPage having run first.
		/// </summary>
		protected System.Windows.Forms.HelpProvider hp;
		internal static int marginLeft = 30;
		/// <summary>
		/// Bound to MediumType. Its CurrentValueId of 0 selects the liquid branch in UpdateListType
		/// and is one of the three conditions for the Er calculation request in CallbackMessage.
		/// </summary>
		private sgDropdownListAssistent sgDropdownListType;
        private sgDropdownListAssistent sgDropdownListInterfaceGas;
        /// <summary>
        /// Bound to ERCharacteristics. Index 1 is the second condition for chaining the Er
        /// calculation, and a failed Er measurement resets it to index 0.
        /// </summary>
        private sgDropdownListAssistent sgDropdownListOberesMedium;
        private sgTextBoxAssistent sgTextBoxDiValue;
        /// <summary>
        /// Bound to ERDistanceValue. The text of that variable becomes the distance attribute of
        /// the Er calculation request.
        /// </summary>
        private sgTextBoxAssistent sgTextBoxDistTrennschicht;
		private System.Windows.Forms.PictureBox pictureBoxApp;
		private sgLabel sgLabelHeader;
		/// <summary>
		/// Created in initPage and used afterwards for the interface-application test, the
		/// second-current-output test, Er text box visibility and the ERCharacteristics pre-edit
		/// step. Calls to UpdateControls or ValidatePage before initPage would find it null.
		/// </summary>
		private P3PulsFlexFunctions func;
		/// <summary>
		/// Replaced by a newly fetched generator on each showInfo call, so it always holds the
		/// generator from the last refresh.
		/// </summary>
		PictureGenerator pictGen;
		private sgNote sgNoteApp;
		private sgNote sgNoteGasPhase;
		private sgDropdownListAssistent sgDropdownListAppLiquids;
        private sgDropdownListAssistent sgDropdownListAppSolids;
        private sgDropdownListAssistent sgDropdownListMediumLiquids;
        private sgDropdownListAssistent sgDropdownListMediumSolids;
        private sgTextBoxAssistent sgTextBoxErMedium;
		#endregion
        /// <summary>
        /// Bound to PipeDiameter. initPage stacks it under the dielectric box, and UpdateListType
        /// moves it again for liquids depending on the application index.
        /// </summary>
        private sgTextBoxAssistent sgTextPipeDiameter;
        /// <summary>
        /// Shown only while ApplicationLocked is non-zero. When the application is unlocked,
        /// initPage moves the medium type dropdown up into its place.
        /// </summary>
        private sgNote sgNoteLocked;
		
		#region Initialization
		/// <summary>
		/// The designer builds and places every control first. The minimum size is set afterwards,
		/// and that order matters because InitializeComponent does not touch minimumSize.
		/// </summary>
		public ApplicationPage()
		{
			#endregion
			InitializeComponent();

		    // Set minimum size for this setup step
		    minimumSize = new Size(720, 300);
		}

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ApplicationPage));
            this.sgDropdownListType = new sgDropdownListAssistent();
            this.sgDropdownListOberesMedium = new sgDropdownListAssistent();
            this.sgDropdownListMediumLiquids = new sgDropdownListAssistent();
            this.sgTextBoxDiValue = new sgTextBoxAssistent();
            this.sgDropdownListInterfaceGas = new sgDropdownListAssistent();
            this.sgTextBoxDistTrennschicht = new sgTextBoxAssistent();
            this.sgDropdownListAppLiquids = new sgDropdownListAssistent();
            this.pictureBoxApp = new System.Windows.Forms.PictureBox();
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgNoteApp = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgNoteGasPhase = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgDropdownListAppSolids = new sgDropdownListAssistent();
            this.sgDropdownListMediumSolids = new sgDropdownListAssistent();
            this.sgTextBoxErMedium = new sgTextBoxAssistent();
            this.sgTextPipeDiameter = new sgTextBoxAssistent();
            this.sgNoteLocked = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelPicture.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.sgNoteLocked);
            this.panelPicture.Controls.Add(this.sgTextPipeDiameter);
            this.panelPicture.Controls.Add(this.sgNoteGasPhase);
            this.panelPicture.Controls.Add(this.sgNoteApp);
            this.panelPicture.Controls.Add(this.sgLabelHeader);
            this.panelPicture.Controls.Add(this.pictureBoxApp);
            this.panelPicture.Controls.Add(this.sgDropdownListAppLiquids);
            this.panelPicture.Controls.Add(this.sgTextBoxDistTrennschicht);
            this.panelPicture.Controls.Add(this.sgTextBoxDiValue);
            this.panelPicture.Controls.Add(this.sgDropdownListMediumLiquids);
            this.panelPicture.Controls.Add(this.sgDropdownListOberesMedium);
            this.panelPicture.Controls.Add(this.sgDropdownListType);
            this.panelPicture.Controls.Add(this.sgDropdownListAppSolids);
            this.panelPicture.Controls.Add(this.sgDropdownListMediumSolids);
            this.panelPicture.Controls.Add(this.sgDropdownListInterfaceGas);
            this.panelPicture.Controls.Add(this.sgTextBoxErMedium);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(872, 576);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxErMedium, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListInterfaceGas, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListMediumSolids, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListAppSolids, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListType, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListOberesMedium, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListMediumLiquids, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDiValue, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDistTrennschicht, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListAppLiquids, 0);
            this.panelPicture.Controls.SetChildIndex(this.pictureBoxApp, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteApp, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteGasPhase, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextPipeDiameter, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteLocked, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 608);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(872, 16);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(872, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(872, 36);
            // 
            // sgDropdownListType
            // 
            this.sgDropdownListType.CurrentValue = null;
            this.sgDropdownListType.CurrentValueId = -1;
            this.sgDropdownListType.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.HalfWidth;
            this.sgDropdownListType.HelpLink = null;
            this.sgDropdownListType.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgDropdownListType.Label = "Mediumtyp";
            this.sgDropdownListType.Location = new System.Drawing.Point(8, 160);
            this.sgDropdownListType.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListType.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListType.Name = "sgDropdownListType";
            this.sgDropdownListType.Size = new System.Drawing.Size(616, 24);
            this.sgDropdownListType.Sorted = false;
            this.sgDropdownListType.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgDropdownListType.TabIndex = 3;
            this.sgDropdownListType.ToolTip = null;
            this.sgDropdownListType.ToolTipStatus = null;
            this.sgDropdownListType.ValueChanged += new System.EventHandler(this.sgDropdownListType_ValueChanged);
            // 
            // sgDropdownListOberesMedium
            // 
            this.sgDropdownListOberesMedium.CurrentValue = null;
            this.sgDropdownListOberesMedium.CurrentValueId = -1;
            this.sgDropdownListOberesMedium.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.HalfWidth;
            this.sgDropdownListOberesMedium.HelpLink = null;
            this.sgDropdownListOberesMedium.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgDropdownListOberesMedium.Label = "Eigenschaften oberes Medium";
            this.sgDropdownListOberesMedium.Location = new System.Drawing.Point(8, 448);
            this.sgDropdownListOberesMedium.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListOberesMedium.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListOberesMedium.Name = "sgDropdownListOberesMedium";
            this.sgDropdownListOberesMedium.Size = new System.Drawing.Size(616, 24);
            this.sgDropdownListOberesMedium.Sorted = false;
            this.sgDropdownListOberesMedium.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgDropdownListOberesMedium.TabIndex = 5;
            this.sgDropdownListOberesMedium.ToolTip = null;
            this.sgDropdownListOberesMedium.ToolTipStatus = null;
            this.sgDropdownListOberesMedium.ValueChanged += new System.EventHandler(this.sgDropdownListOberesMedium_ValueChanged);
            // 
            // sgDropdownListMediumLiquids
            // 
            this.sgDropdownListMediumLiquids.CurrentValue = null;
            this.sgDropdownListMediumLiquids.CurrentValueId = -1;
            this.sgDropdownListMediumLiquids.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.HalfWidth;
            this.sgDropdownListMediumLiquids.HelpLink = null;
            this.sgDropdownListMediumLiquids.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgDropdownListMediumLiquids.Label = "Mediumeigenschaften";
            this.sgDropdownListMediumLiquids.Location = new System.Drawing.Point(8, 328);
            this.sgDropdownListMediumLiquids.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListMediumLiquids.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListMediumLiquids.Name = "sgDropdownListMediumLiquids";
            this.sgDropdownListMediumLiquids.Size = new System.Drawing.Size(616, 24);
            this.sgDropdownListMediumLiquids.Sorted = false;
            this.sgDropdownListMediumLiquids.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgDropdownListMediumLiquids.TabIndex = 8;
            this.sgDropdownListMediumLiquids.ToolTip = null;
            this.sgDropdownListMediumLiquids.ToolTipStatus = null;
            this.sgDropdownListMediumLiquids.ValueChanged += new System.EventHandler(this.sgDropdownListMediumLiquids_ValueChanged);
            // 
            // sgTextBoxDiValue
            // 
            this.sgTextBoxDiValue.CurrentUnit = "";
            this.sgTextBoxDiValue.CurrentValue = null;
            this.sgTextBoxDiValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.QuarterWidth;
            this.sgTextBoxDiValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Decimal;
            this.sgTextBoxDiValue.FormatInfo = 0;
            this.sgTextBoxDiValue.HelpLink = "ch03s11.html";
            this.sgTextBoxDiValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
            this.sgTextBoxDiValue.Label = "Dielektrizitätszahl oberes Medium";
            this.sgTextBoxDiValue.Location = new System.Drawing.Point(8, 480);
            this.sgTextBoxDiValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxDiValue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDiValue.Name = "sgTextBoxDiValue";
            this.sgTextBoxDiValue.Readonly = false;
            this.sgTextBoxDiValue.Size = new System.Drawing.Size(616, 24);
            this.sgTextBoxDiValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxDiValue.TabIndex = 12;
            this.sgTextBoxDiValue.ToolTip = null;
            this.sgTextBoxDiValue.ToolTipStatus = null;
            this.sgTextBoxDiValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxDiValue.ValueChanged += new System.EventHandler(this.sgTextBoxDiValue_ValueChanged);
            // 
            // sgDropdownListInterfaceGas
            // 
            this.sgDropdownListInterfaceGas.CurrentValue = null;
            this.sgDropdownListInterfaceGas.CurrentValueId = -1;
            this.sgDropdownListInterfaceGas.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.HalfWidth;
            this.sgDropdownListInterfaceGas.HelpLink = null;
            this.sgDropdownListInterfaceGas.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgDropdownListInterfaceGas.Label = "Überlagerte Gasphase";
            this.sgDropdownListInterfaceGas.Location = new System.Drawing.Point(8, 360);
            this.sgDropdownListInterfaceGas.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListInterfaceGas.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListInterfaceGas.Name = "sgDropdownListInterfaceGas";
            this.sgDropdownListInterfaceGas.Size = new System.Drawing.Size(616, 24);
            this.sgDropdownListInterfaceGas.Sorted = false;
            this.sgDropdownListInterfaceGas.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgDropdownListInterfaceGas.TabIndex = 13;
            this.sgDropdownListInterfaceGas.ToolTip = null;
            this.sgDropdownListInterfaceGas.ToolTipStatus = null;
            this.sgDropdownListInterfaceGas.ValueChanged += new System.EventHandler(this.sgDropdownListInterfaceGas_ValueChanged);
            // 
            // sgTextBoxDistTrennschicht
            // 
            this.sgTextBoxDistTrennschicht.CurrentUnit = "m";
            this.sgTextBoxDistTrennschicht.CurrentValue = "";
            this.sgTextBoxDistTrennschicht.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.QuarterWidth;
            this.sgTextBoxDistTrennschicht.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Decimal;
            this.sgTextBoxDistTrennschicht.FormatInfo = 0;
            this.sgTextBoxDistTrennschicht.HelpLink = null;
            this.sgTextBoxDistTrennschicht.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
            this.sgTextBoxDistTrennschicht.Label = "Distanz zur Trennschicht";
            this.sgTextBoxDistTrennschicht.Location = new System.Drawing.Point(8, 512);
            this.sgTextBoxDistTrennschicht.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxDistTrennschicht.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDistTrennschicht.Name = "sgTextBoxDistTrennschicht";
            this.sgTextBoxDistTrennschicht.Readonly = false;
            this.sgTextBoxDistTrennschicht.Size = new System.Drawing.Size(616, 24);
            this.sgTextBoxDistTrennschicht.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxDistTrennschicht.TabIndex = 14;
            this.sgTextBoxDistTrennschicht.ToolTip = null;
            this.sgTextBoxDistTrennschicht.ToolTipStatus = null;
            this.sgTextBoxDistTrennschicht.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxDistTrennschicht.ValueChanged += new System.EventHandler(this.sgTextBoxDistTrennschicht_ValueChanged);
            // 
            // sgDropdownListAppLiquids
            // 
            this.sgDropdownListAppLiquids.CurrentValue = null;
            this.sgDropdownListAppLiquids.CurrentValueId = -1;
            this.sgDropdownListAppLiquids.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.HalfWidth;
            this.sgDropdownListAppLiquids.HelpLink = null;
            this.sgDropdownListAppLiquids.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgDropdownListAppLiquids.Label = "Anwendung";
            this.sgDropdownListAppLiquids.Location = new System.Drawing.Point(8, 192);
            this.sgDropdownListAppLiquids.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListAppLiquids.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListAppLiquids.Name = "sgDropdownListAppLiquids";
            this.sgDropdownListAppLiquids.Size = new System.Drawing.Size(616, 24);
            this.sgDropdownListAppLiquids.Sorted = false;
            this.sgDropdownListAppLiquids.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgDropdownListAppLiquids.TabIndex = 15;
            this.sgDropdownListAppLiquids.ToolTip = null;
            this.sgDropdownListAppLiquids.ToolTipStatus = null;
            this.sgDropdownListAppLiquids.ValueChanged += new System.EventHandler(this.sgDropdownListAppLiquids_ValueChanged);
            // 
            // pictureBoxApp
            // 
            this.pictureBoxApp.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxApp.Image")));
            this.pictureBoxApp.Location = new System.Drawing.Point(608, 104);
            this.pictureBoxApp.Name = "pictureBoxApp";
            this.pictureBoxApp.Size = new System.Drawing.Size(232, 192);
            this.pictureBoxApp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxApp.TabIndex = 16;
            this.pictureBoxApp.TabStop = false;
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHeader.HelpLink = null;
            this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.empty;
            this.sgLabelHeader.Label = "Anwendung";
            this.sgLabelHeader.Location = new System.Drawing.Point(8, 56);
            this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(552, 24);
            this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgLabelHeader.TabIndex = 29;
            this.sgLabelHeader.ToolTip = null;
            this.sgLabelHeader.ToolTipStatus = null;
            // 
            // sgNoteApp
            // 
            this.sgNoteApp.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteApp.HelpLink = null;
            this.sgNoteApp.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
            this.sgNoteApp.Label = "Die Flüssigkeitsmessung bezieht sich auf die Flüssigkeitsoberfläche,....";
            this.sgNoteApp.Location = new System.Drawing.Point(8, 224);
            this.sgNoteApp.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteApp.MeasValueStatusSymbolInfo = "";
            this.sgNoteApp.Name = "sgNoteApp";
            this.sgNoteApp.Size = new System.Drawing.Size(624, 96);
            this.sgNoteApp.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgNoteApp.TabIndex = 34;
            this.sgNoteApp.ToolTip = null;
            this.sgNoteApp.ToolTipStatus = null;
            // 
            // sgNoteGasPhase
            // 
            this.sgNoteGasPhase.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteGasPhase.HelpLink = null;
            this.sgNoteGasPhase.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
            this.sgNoteGasPhase.Label = "Steht die obere Flüssigkeit am Prozessanschluss des Gerätes stetig an,";
            this.sgNoteGasPhase.Location = new System.Drawing.Point(8, 392);
            this.sgNoteGasPhase.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteGasPhase.MeasValueStatusSymbolInfo = "";
            this.sgNoteGasPhase.Name = "sgNoteGasPhase";
            this.sgNoteGasPhase.Size = new System.Drawing.Size(616, 48);
            this.sgNoteGasPhase.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgNoteGasPhase.TabIndex = 35;
            this.sgNoteGasPhase.ToolTip = null;
            this.sgNoteGasPhase.ToolTipStatus = null;
            // 
            // sgDropdownListAppSolids
            // 
            this.sgDropdownListAppSolids.CurrentValue = null;
            this.sgDropdownListAppSolids.CurrentValueId = -1;
            this.sgDropdownListAppSolids.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.HalfWidth;
            this.sgDropdownListAppSolids.HelpLink = null;
            this.sgDropdownListAppSolids.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgDropdownListAppSolids.Label = "Anwendung";
            this.sgDropdownListAppSolids.Location = new System.Drawing.Point(8, 192);
            this.sgDropdownListAppSolids.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListAppSolids.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListAppSolids.Name = "sgDropdownListAppSolids";
            this.sgDropdownListAppSolids.Size = new System.Drawing.Size(616, 24);
            this.sgDropdownListAppSolids.Sorted = false;
            this.sgDropdownListAppSolids.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgDropdownListAppSolids.TabIndex = 36;
            this.sgDropdownListAppSolids.ToolTip = null;
            this.sgDropdownListAppSolids.ToolTipStatus = null;
            this.sgDropdownListAppSolids.ValueChanged += new System.EventHandler(this.sgDropdownListAppSolids_ValueChanged);
            // 
            // sgDropdownListMediumSolids
            // 
            this.sgDropdownListMediumSolids.CurrentValue = null;
            this.sgDropdownListMediumSolids.CurrentValueId = -1;
            this.sgDropdownListMediumSolids.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.HalfWidth;
            this.sgDropdownListMediumSolids.HelpLink = null;
            this.sgDropdownListMediumSolids.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgDropdownListMediumSolids.Label = "Mediumeigenschaften";
            this.sgDropdownListMediumSolids.Location = new System.Drawing.Point(8, 328);
            this.sgDropdownListMediumSolids.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListMediumSolids.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListMediumSolids.Name = "sgDropdownListMediumSolids";
            this.sgDropdownListMediumSolids.Size = new System.Drawing.Size(616, 24);
            this.sgDropdownListMediumSolids.Sorted = false;
            this.sgDropdownListMediumSolids.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgDropdownListMediumSolids.TabIndex = 37;
            this.sgDropdownListMediumSolids.ToolTip = null;
            this.sgDropdownListMediumSolids.ToolTipStatus = null;
            this.sgDropdownListMediumSolids.ValueChanged += new System.EventHandler(this.sgDropdownListMediumSolids_ValueChanged);
            // 
            // sgTextBoxErMedium
            // 
            this.sgTextBoxErMedium.CurrentUnit = "";
            this.sgTextBoxErMedium.CurrentValue = null;
            this.sgTextBoxErMedium.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.QuarterWidth;
            this.sgTextBoxErMedium.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Decimal;
            this.sgTextBoxErMedium.FormatInfo = 0;
            this.sgTextBoxErMedium.HelpLink = "ch03s11.html";
            this.sgTextBoxErMedium.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgTextBoxErMedium.Label = "Dielektrizitätszahl oberes Medium";
            this.sgTextBoxErMedium.Location = new System.Drawing.Point(8, 360);
            this.sgTextBoxErMedium.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxErMedium.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxErMedium.Name = "sgTextBoxErMedium";
            this.sgTextBoxErMedium.Readonly = false;
            this.sgTextBoxErMedium.Size = new System.Drawing.Size(616, 24);
            this.sgTextBoxErMedium.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxErMedium.TabIndex = 38;
            this.sgTextBoxErMedium.ToolTip = null;
            this.sgTextBoxErMedium.ToolTipStatus = null;
            this.sgTextBoxErMedium.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxErMedium.ValueChanged += new System.EventHandler(this.sgTextBoxErMedium_ValueChanged);
            // 
            // sgTextPipeDiameter
            // 
            this.sgTextPipeDiameter.CurrentUnit = "m";
            this.sgTextPipeDiameter.CurrentValue = "";
            this.sgTextPipeDiameter.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.QuarterWidth;
            this.sgTextPipeDiameter.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Decimal;
            this.sgTextPipeDiameter.FormatInfo = 0;
            this.sgTextPipeDiameter.HelpLink = null;
            this.sgTextPipeDiameter.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgTextPipeDiameter.Label = "Rohrinnendurchmesser";
            this.sgTextPipeDiameter.Location = new System.Drawing.Point(8, 544);
            this.sgTextPipeDiameter.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextPipeDiameter.MeasValueStatusSymbolInfo = "";
            this.sgTextPipeDiameter.Name = "sgTextPipeDiameter";
            this.sgTextPipeDiameter.Readonly = false;
            this.sgTextPipeDiameter.Size = new System.Drawing.Size(616, 24);
            this.sgTextPipeDiameter.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextPipeDiameter.TabIndex = 39;
            this.sgTextPipeDiameter.ToolTip = null;
            this.sgTextPipeDiameter.ToolTipStatus = null;
            this.sgTextPipeDiameter.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextPipeDiameter.ValueChanged += new System.EventHandler(this.sgTextPipeDiameter_ValueChanged);
            // 
            // sgNoteLocked
            // 
            this.sgNoteLocked.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteLocked.HelpLink = null;
            this.sgNoteLocked.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
            this.sgNoteLocked.Label = "Es wurden Einstellungen in den Spezialparametern vorgenommen. ... ";
            this.sgNoteLocked.Location = new System.Drawing.Point(8, 96);
            this.sgNoteLocked.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteLocked.MeasValueStatusSymbolInfo = "";
            this.sgNoteLocked.Name = "sgNoteLocked";
            this.sgNoteLocked.Size = new System.Drawing.Size(624, 56);
            this.sgNoteLocked.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgNoteLocked.TabIndex = 40;
            this.sgNoteLocked.ToolTip = null;
            this.sgNoteLocked.ToolTipStatus = null;
            // 
            // ApplicationPage
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "ApplicationPage";
            this.Size = new System.Drawing.Size(872, 624);
            this.Resize += new System.EventHandler(this.ApplicationPage_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}

        /// <summary>
        ///  called if the user clicks on the next button
        /// </summary>
        public override bool ValidatePage()
        {
            // The bus type comes from the device type id of the current context. It selects which
            // set of output-mapping variables is rewritten below.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // The bus type picks one of four mapping rules. Each rule has the same two-level
            // shape: a full rewrite when any of the three selection variables changed, and
            // otherwise a targeted correction of values that clash with the current application
            // kind.
            switch (zalvarenSubDeviceId.BusType)
            {
                // The PA rule works on the channel numbers of function blocks FB1 to FB3. Only the
                // full rewrite also resets the FB1 and FB2 scale ranges.
                case ZalvarenSubDeviceId.BusTypes.pb:
                    // The allDataLoaded status on all three variables means the application and medium
                    // type were not changed since they were read. If any of them was changed, the
                    // mappings are fully rewritten. If none was, only values that clash with the
                    // current application are corrected.
                    if (arg.Variables.GetVariable("ApplicationTypeLiquids").Status != InstanceDataStatusTypes.allDataLoaded || arg.Variables.GetVariable("ApplicationTypeSolids").Status != InstanceDataStatusTypes.allDataLoaded
                        || arg.Variables.GetVariable("MediumType").Status != InstanceDataStatusTypes.allDataLoaded)
                    {
                        // Interface and non-interface applications get different channel pairs for
                        // FB1 and FB2. FB3 is left alone on this path and is only corrected in the
                        // branch for unchanged values.
                        if (func.IsInterfaceApp(arg))
                        {
                            // In the interface case FB1 gets 520 and FB2 gets 264. In the
                            // non-interface case below, FB1 gets 264 and FB2 gets 314, so 264
                            // moves from FB2 to FB1.
                            arg.Variables.GetVariable("PA_FB1_Channel_Data").ValueInt = 520;
                            arg.Variables.GetVariable("PA_FB2_Channel_Data").ValueInt = 264;
                        }
                        else
                        {
                            arg.Variables.GetVariable("PA_FB1_Channel_Data").ValueInt = 264;
                            arg.Variables.GetVariable("PA_FB2_Channel_Data").ValueInt = 314;
                        }
                        // Setting the status to validModified marks these values as user-changed, so
                        // the later selective download includes them.
                        arg.Variables.GetVariable("PA_FB1_Channel_Data").Status = InstanceDataStatusTypes.validModified;
                        // Both channel variables are marked, whether or not their new value
                        // matches the old one. A value that was already 264 is therefore
                        // downloaded again as well.
                        arg.Variables.GetVariable("PA_FB2_Channel_Data").Status = InstanceDataStatusTypes.validModified;

                        // Both function blocks are rescaled to a fixed 0..100 range. This is
                        // independent of which channel was chosen.
                        arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").ValueInt = 100;
                        // The scale limits are written as integers through ValueInt, so the range
                        // is exactly 0 and 100 with no fractional part.
                        arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").ValueInt = 0;
                        arg.Variables.GetVariable("PA_FB2_PVscale_HiScale").ValueInt = 100;
                        arg.Variables.GetVariable("PA_FB2_PVscale_LoScale").ValueInt = 0;

                        arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").Status = InstanceDataStatusTypes.validModified;
                        arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").Status = InstanceDataStatusTypes.validModified;
                        arg.Variables.GetVariable("PA_FB2_PVscale_HiScale").Status = InstanceDataStatusTypes.validModified;
                        arg.Variables.GetVariable("PA_FB2_PVscale_LoScale").Status = InstanceDataStatusTypes.validModified;
                        // downloadRequired makes StartAsynchronousAction send the download.
                        // Without it, the remapped channels would stay only in the instance data.
                        downloadRequired = true;
                    }
                    else
                    {
                        // This branch is reached only when all three selection variables still
                        // report allDataLoaded. Only values that do not fit the current
                        // application kind are changed, and a variable that is left alone keeps
                        // its status.
                        if (!func.IsInterfaceApp(arg))
                        {
                            // For a non-interface application, any channel in 500..574 inclusive
                            // is replaced by the block's default. Both ends count, so 500 and 574
                            // are remapped and 575 is not.
                            if (arg.Variables.GetVariable("PA_FB1_Channel_Data").ValueInt >= 500 && arg.Variables.GetVariable("PA_FB1_Channel_Data").ValueInt <= 574)
                            {
                                // Worked example: FB1 = 510 becomes 264, FB2 = 600 stays 600
                                // because it is above 574, and FB3 = 574 becomes 272.
                                // downloadRequired is set only if at least one block changed.
                                arg.Variables.GetVariable("PA_FB1_Channel_Data").ValueInt = 264;
                                arg.Variables.GetVariable("PA_FB1_Channel_Data").Status = InstanceDataStatusTypes.validModified;
                                downloadRequired = true;
                            }
                            if (arg.Variables.GetVariable("PA_FB2_Channel_Data").ValueInt >= 500 && arg.Variables.GetVariable("PA_FB2_Channel_Data").ValueInt <= 574)
                            {
                                // FB2 is checked independently of FB1, so any combination of the
                                // three blocks can be remapped in one pass.
                                arg.Variables.GetVariable("PA_FB2_Channel_Data").ValueInt = 314;
                                arg.Variables.GetVariable("PA_FB2_Channel_Data").Status = InstanceDataStatusTypes.validModified;
                                downloadRequired = true;
                            }
                            if (arg.Variables.GetVariable("PA_FB3_Channel_Data").ValueInt >= 500 && arg.Variables.GetVariable("PA_FB3_Channel_Data").ValueInt <= 574)
                            {
                                // FB3 is corrected only on this path and in the interface branch
                                // below. The full rewrite above never changes it.
                                arg.Variables.GetVariable("PA_FB3_Channel_Data").ValueInt = 272;
                                arg.Variables.GetVariable("PA_FB3_Channel_Data").Status = InstanceDataStatusTypes.validModified;
                                downloadRequired = true;
                            }
                        }
                        else
                        {
                            // For an interface application, only the exact value 312 is replaced.
                            // Each block gets the same default used in the full rewrite above, and
                            // 272 for FB3.
                            if (arg.Variables.GetVariable("PA_FB1_Channel_Data").ValueInt == 312)
                            {
                                // Any other value, including ones inside 500..574, is left
                                // unchanged for interface applications. Example: FB1 = 312 becomes
                                // 520, while FB1 = 264 stays.
                                arg.Variables.GetVariable("PA_FB1_Channel_Data").ValueInt = 520;
                                arg.Variables.GetVariable("PA_FB1_Channel_Data").Status = InstanceDataStatusTypes.validModified;
                                downloadRequired = true;
                            }
                            if (arg.Variables.GetVariable("PA_FB2_Channel_Data").ValueInt == 312)
                            {
                                arg.Variables.GetVariable("PA_FB2_Channel_Data").ValueInt = 264;
                                arg.Variables.GetVariable("PA_FB2_Channel_Data").Status = InstanceDataStatusTypes.validModified;
                                downloadRequired = true;
                            }
                            // FB3 gets 272 here as well, the same replacement value as in the
                            // non-interface branch.
                            if (arg.Variables.GetVariable("PA_FB3_Channel_Data").ValueInt == 312)
                            {
                                arg.Variables.GetVariable("PA_FB3_Channel_Data").ValueInt = 272;
                                arg.Variables.GetVariable("PA_FB3_Channel_Data").Status = InstanceDataStatusTypes.validModified;
                                downloadRequired = true;
                            }
                        }
                    }
                    // This break ends the PA rule. The shared code after the switch still runs and
                    // releases forward navigation.
                    break;
                // No mapping changes are made for this bus type.
                case ZalvarenSubDeviceId.BusTypes.ff:
                    break;
                case ZalvarenSubDeviceId.BusTypes.modbus:
                    // This follows the same rule as the PA case, but for the Modbus PV/SV codes.
                    // There are no scale ranges to reset here.
                    if (arg.Variables.GetVariable("ApplicationTypeLiquids").Status != InstanceDataStatusTypes.allDataLoaded || arg.Variables.GetVariable("ApplicationTypeSolids").Status != InstanceDataStatusTypes.allDataLoaded
                        || arg.Variables.GetVariable("MediumType").Status != InstanceDataStatusTypes.allDataLoaded)
                    {
                        // Unlike the PA rule, this full rewrite sets downloadRequired inside each
                        // branch rather than once after them. The result is the same, because both
                        // branches end by setting it.
                        if (func.IsInterfaceApp(arg))
                        {
                            // Interface applications get PV code 8 and SV code 2. Non-interface
                            // applications get PV 2 and SV 0 below.
                            arg.Variables.GetVariable("Modbus_DeviceVariableCodeForPV").ValueInt = 8;
                            arg.Variables.GetVariable("Modbus_DeviceVariableCodeForPV").Status= InstanceDataStatusTypes.validModified;
                            arg.Variables.GetVariable("Modbus_DeviceVariableCodeForSV").ValueInt = 2;
                            arg.Variables.GetVariable("Modbus_DeviceVariableCodeForSV").Status = InstanceDataStatusTypes.validModified;
                            downloadRequired = true;
                        }
                        else
                        {
                            arg.Variables.GetVariable("Modbus_DeviceVariableCodeForPV").ValueInt = 2;
                            arg.Variables.GetVariable("Modbus_DeviceVariableCodeForPV").Status = InstanceDataStatusTypes.validModified;
                            arg.Variables.GetVariable("Modbus_DeviceVariableCodeForSV").ValueInt = 0;
                            arg.Variables.GetVariable("Modbus_DeviceVariableCodeForSV").Status = InstanceDataStatusTypes.validModified;
                            downloadRequired = true;
                        }
                    }
                    else
                    {
                        // The targeted correction for Modbus changes only the PV code, never the
                        // SV code, in both application kinds.
                        if (!func.IsInterfaceApp(arg))
                        {
                            // For a non-interface application, PV codes 6 through 12 are reset to
                            // 2. All other codes are kept.
                            switch (arg.Variables.GetVariable("Modbus_DeviceVariableCodeForPV").ValueInt)
                            {
                                // The seven cases share one body. Example: PV 9 becomes 2, PV 13
                                // stays 13, and PV 2 is left as it is without a status change.
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                    arg.Variables.GetVariable("Modbus_DeviceVariableCodeForPV").ValueInt = 2;
                                    arg.Variables.GetVariable("Modbus_DeviceVariableCodeForPV").Status = InstanceDataStatusTypes.validModified;
                                    downloadRequired = true;
                                    break;
								// Codes outside 6..12 fall through here unchanged, so the status
								// and downloadRequired stay as they were.
								default:
									break;
                            }
                        }
                        else
                        {
                            // For an interface application, only PV code 13 is replaced, with 8.
                            // The SV code is left unchanged on this path.
                            if (arg.Variables.GetVariable("Modbus_DeviceVariableCodeForPV").ValueInt == 13)
                            {
                                // Example: PV 13 becomes 8, while PV 8 or 12 stays unchanged, so
                                // an interface application keeps codes inside 6..12.
                                arg.Variables.GetVariable("Modbus_DeviceVariableCodeForPV").ValueInt = 8;
                                arg.Variables.GetVariable("Modbus_DeviceVariableCodeForPV").Status = InstanceDataStatusTypes.validModified;
                                downloadRequired = true;
                            }
                        }
                    }
                    break;
                // The default rule uses the non-prefixed DeviceVariableCodeForPV and SV variables.
                // Unlike the other bus rules, it also rewrites analog channel ranges and checks
                // whether the second current output is shown.
                default:
                // This default case covers every bus type not listed above. It also adjusts the
                // analog channel ranges, and it touches channel 2 only when func reports the
                // second current output as visible.
                if (arg.Variables.GetVariable("ApplicationTypeLiquids").Status != InstanceDataStatusTypes.allDataLoaded || arg.Variables.GetVariable("ApplicationTypeSolids").Status != InstanceDataStatusTypes.allDataLoaded
                        || arg.Variables.GetVariable("MediumType").Status != InstanceDataStatusTypes.allDataLoaded)
                    {
                        // In the full rewrite the PV and SV codes and the channel 1 range are
                        // written in both application kinds. Only the channel 2 values differ
                        // between them.
                        if (func.IsInterfaceApp(arg))
                        {
                            // The same code pair as the Modbus interface case: PV 8 and SV 2.
                            arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueInt = 8;
                            arg.Variables.GetVariable("DeviceVariableCodeForPV").Status = InstanceDataStatusTypes.validModified;

                            arg.Variables.GetVariable("DeviceVariableCodeForSV").ValueInt = 2;
                            arg.Variables.GetVariable("DeviceVariableCodeForSV").Status = InstanceDataStatusTypes.validModified;

                            // Channel 1 is always set to a 0..100 range, whether the application
                            // is interface or not.
                            arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").ValueInt = 0;
                            arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").Status = InstanceDataStatusTypes.validModified;
                            arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").ValueInt = 100;
                            arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").Status = InstanceDataStatusTypes.validModified;

                            // Channel 2 is touched only when func reports the second current
                            // output as visible. Otherwise its range keeps its old value and
                            // status.
                            if (func.CurrentOutput2Visible(arg))
                            {
                                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MinRange").ValueInt = 0;
                                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MinRange").Status = InstanceDataStatusTypes.validModified;
                                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MaxRange").ValueInt = 100;
                                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MaxRange").Status = InstanceDataStatusTypes.validModified;
                            }

                            // Set whether or not channel 2 was included, so the codes and channel
                            // 1 range are always downloaded after a full rewrite.
                            downloadRequired = true;
                        }
                        else
                        {
                            // Same pair as Modbus non-interface: PV 2 and SV 0.
                            arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueInt = 2;
                            arg.Variables.GetVariable("DeviceVariableCodeForPV").Status = InstanceDataStatusTypes.validModified;

                            arg.Variables.GetVariable("DeviceVariableCodeForSV").ValueInt = 0;
                            arg.Variables.GetVariable("DeviceVariableCodeForSV").Status = InstanceDataStatusTypes.validModified;

                            arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").ValueInt = 0;
                            arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").Status = InstanceDataStatusTypes.validModified;
                            arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").ValueInt = 100;
                            arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").Status = InstanceDataStatusTypes.validModified;

                            // Here channel 2 copies the level adjustment limits through ValueDbl,
                            // while the interface branch above writes integer 0 and 100 through
                            // ValueInt.
                            if (func.CurrentOutput2Visible(arg))
                            {
                                // In the non-interface case, channel 2 copies the level
                                // adjustment's min/max physical values instead of 0..100. ValueDbl
                                // keeps fractional limits, for example 0.25 and 12.5.
                                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MinRange").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
                                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MinRange").Status = InstanceDataStatusTypes.validModified;
                                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MaxRange").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
                                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MaxRange").Status = InstanceDataStatusTypes.validModified;
                            }

                            // Set once for this branch, covering the codes, channel 1 and the
                            // optional channel 2 writes.
                            downloadRequired = true;
                        }
                    }
                    else
                    {
                        // Non-interface correction. PV and SV are checked one after the other, and
                        // each can remap its own code and channel range independently.
                        if (!func.IsInterfaceApp(arg))
                        {
                            // PV codes 6 through 12 are moved back to 2, and channel 1 is reset to
                            // 0..100 along with them, so range and code stay consistent.
                            switch (arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueInt)
                            {
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                    // Example: PV 7 becomes 2 and channel 1 becomes 0..100. PV 3
                                    // leaves both the code and the channel 1 range untouched.
                                    arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueInt = 2;
                                    arg.Variables.GetVariable("DeviceVariableCodeForPV").Status = InstanceDataStatusTypes.validModified;

                                    arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").ValueInt = 0;
                                    arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").Status = InstanceDataStatusTypes.validModified;
                                    arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").ValueInt = 100;
                                    arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").Status = InstanceDataStatusTypes.validModified;

                                    downloadRequired = true;
                                    break;
                                default:
                                    break;
                            }

                            // The SV check runs even when the PV switch above changed nothing, but
                            // only if the second current output is visible.
                            if (func.CurrentOutput2Visible(arg))
                            {
                                // The SV codes 6 through 12 are replaced by 0. Channel 2 then
                                // takes the level adjustment's physical range, matching the
                                // full-rewrite branch above.
                                switch (arg.Variables.GetVariable("DeviceVariableCodeForSV").ValueInt)
                                {
                                    case 6:
                                    case 7:
                                    case 8:
                                    case 9:
                                    case 10:
                                    case 11:
                                    case 12:
                                        // Example: SV 10 becomes 0, and channel 2 then takes the
                                        // level adjustment minimum and maximum, such as 0.25 and
                                        // 12.5.
                                        arg.Variables.GetVariable("DeviceVariableCodeForSV").ValueInt = 0;
                                        arg.Variables.GetVariable("DeviceVariableCodeForSV").Status = InstanceDataStatusTypes.validModified;

                                        arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MinRange").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
                                        arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MinRange").Status = InstanceDataStatusTypes.validModified;
                                        arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MaxRange").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
                                        arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MaxRange").Status = InstanceDataStatusTypes.validModified;

                                        downloadRequired = true;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Interface correction. PV 13 becomes 8 together with a channel 1
                            // reset. Any other PV value goes on to the SV check below.
                            if (arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueInt == 13)
                            {
                                arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueInt = 8;
                                arg.Variables.GetVariable("DeviceVariableCodeForPV").Status = InstanceDataStatusTypes.validModified;

                                arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").ValueInt = 0;
                                arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").Status = InstanceDataStatusTypes.validModified;
                                arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").ValueInt = 100;
                                arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").Status = InstanceDataStatusTypes.validModified;


                                downloadRequired = true;
                                // This break leaves the whole bus-type switch, so when the PV code
                                // was remapped from 13, the SV check for the second current output
                                // below is skipped in the same pass.
                                break;
                            }

                            // Reached only when PV was not 13 in this pass, because the break
                            // above skips it.
                            if (func.CurrentOutput2Visible(arg))
                            {
                                // The SV code 13 is replaced by 2, together with the channel 2
                                // range taken from the level adjustment values.
                                if (arg.Variables.GetVariable("DeviceVariableCodeForSV").ValueInt == 13)
                                {
                                    // SV 13 becomes 2. As in the non-interface branch, channel 2
                                    // takes the physical limits of the level adjustment rather
                                    // than 0..100.
                                    arg.Variables.GetVariable("DeviceVariableCodeForSV").ValueInt = 2;
                                    arg.Variables.GetVariable("DeviceVariableCodeForSV").Status = InstanceDataStatusTypes.validModified;

                                    arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MinRange").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
                                    arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MinRange").Status = InstanceDataStatusTypes.validModified;
                                    arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MaxRange").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
                                    arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MaxRange").Status = InstanceDataStatusTypes.validModified;

                                    downloadRequired = true;
                                }
                            }
                        }
                    }
                    // Ends the default rule. Control continues with the common exit below.
                    break;
            }
            // Forward navigation is always released and the method always returns true. Validation
            // here only rewrites mappings and never rejects the page.
            navigator.BlockStepForward = false;
            // The page is never rejected here. Whether the device is actually written is decided
            // later by StartAsynchronousAction through downloadRequired.
            return true;
        }
		/// <summary>
		/// Initializes this page. This called when setting up the left instruction panel.
		/// </summary>
		protected override bool initPage()
		{
            // set help topic
            hp = new HelpProvider();
            // The help file is chosen by the current dictionary language, so each language can
            // point to its own file.
            hp.HelpNamespace = arg.Context.GetHelpFile(arg.Dictionary.CurrentLanguage.ToString());
            hp.SetHelpNavigator(this, HelpNavigator.Topic);
            hp.SetHelpKeyword(this, "Anwendung.html");
            // F1 help on the page is shown only when the context's PrivateDialogEnabled is true.
            hp.SetShowHelp(this, arg.Context.PrivateDialogEnabled);
            // Only the dielectric value box is wired to doHelp. The other controls raise no help
            // event into this page.
            sgTextBoxDiValue.HelpEvent += new sgBaseControl.HelpEventDelegate(doHelp);

            // A fixed header text that is not run through the dictionary, unlike the control
            // labels below.
            labelHeader.Text = "Quick Setup VEGAFLEX 80 (Anwendungskonfiguration)";

			panelHeader.Visible = true;
			panelHeader.BackColor = SystemColors.Control;
            // The edit panel is hidden and set to zero height below, so the picture panel fills
            // the whole page.
            panelEdit.Visible = false;

			// full size page
            panelPicture.Dock = DockStyle.Fill;
			panelPicture.BackColor = Color.White;
			panelEdit.Height = 0;

			// func must exist before UpdateControls runs further down, because UpdateControls
			// calls its visibility test.
			func = new P3PulsFlexFunctions();
			// Set before the controls are bound and refreshed, so the shared argument object is in
			// assistant mode from this point on.
			arg.AssistantMode = true;

            // The labels are replaced by dictionary texts in the current language, and these
            // replace the German designer labels.
            sgNoteLocked.Label = arg.Dictionary.Text("authorA_sId_428");
            sgLabelHeader.Label = arg.Dictionary.Text("2224"); // Anwendung
            sgDropdownListType.Label = arg.Dictionary.Text("4502"); // Mediumtyp
            sgDropdownListAppLiquids.Label = arg.Dictionary.Text("2224");
            sgDropdownListAppSolids.Label = arg.Dictionary.Text("2224");
            sgDropdownListMediumLiquids.Label = arg.Dictionary.Text("authorA_sId_120104_144059");
            sgDropdownListMediumSolids.Label = arg.Dictionary.Text("authorA_sId_120104_144059");
            sgDropdownListInterfaceGas.Label = arg.Dictionary.Text("authorA_sId_120104_163206");
            sgDropdownListOberesMedium.Label = arg.Dictionary.Text("authorA_sId_120104_163316");
            sgTextBoxDiValue.Label = arg.Dictionary.Text("authorA_sId_120104_163400");
            sgTextBoxDistTrennschicht.Label = arg.Dictionary.Text("authorA_sId_120104_163446");
            sgTextBoxErMedium.Label = arg.Dictionary.Text("authorA_sId_120524_154659");
            sgTextPipeDiameter.Label = arg.Dictionary.Text("4505"); // Rohrinnendurchmesser
            sgNoteGasPhase.Label = arg.Dictionary.Text("authorA_sId_120112_144713");
            // The navigator is cast to SetupAssiNavigator, so this page expects that navigator
            // type. Any other type would raise an InvalidCastException here.
            base.InitProgressInfo(((SetupAssiNavigator)navigator).MaxStep, ((SetupAssiNavigator)navigator).CurrentStep, ((SetupAssiNavigator)navigator).CurrentPageInfo);
            base.showProgressStep();

            // When the application is not locked, the Mediumtyp dropdown moves up into the slot of
            // the lock note, which UpdateListType hides. Each following control is then stacked 8
            // pixels below the one above it.
            int top = sgNoteLocked.Top;
            // Worked example with the designer sizes: unlocked, the type dropdown moves from 160
            // to 96. The following controls then land at 128, 160, 264, 296, 328, 384, 416 and
            // 448. Locked, the chain starts at 160 and gives 192, 224, 328, 360, 392, 448, 480 and
            // 512.
            if (arg.Variables.GetVariable("ApplicationLocked").ValueInt == 0)
                sgDropdownListType.Top = top;

            // Each row below is placed 8 pixels under the previous one. The liquids and solids
            // variants share a row because only one of each pair is meant to be in use.
            top = sgDropdownListType.Top + sgDropdownListType.Height + 8;
            sgDropdownListAppLiquids.Top = top;
            sgDropdownListAppSolids.Top = top;

            top = sgDropdownListAppLiquids.Top + sgDropdownListAppLiquids.Height + 8;
            sgNoteApp.Top = top;

            top = sgNoteApp.Top + sgNoteApp.Height + 8;
            sgDropdownListMediumLiquids.Top = top;
            sgDropdownListMediumSolids.Top = top;

            // The gas-phase dropdown sits below the medium dropdowns.
            top = sgDropdownListMediumLiquids.Top + sgDropdownListMediumLiquids.Height + 8;
            // The gas-phase dropdown and the Er text box below end up on the same row, 296 when
            // unlocked, because both are measured from the medium dropdowns.
            sgDropdownListInterfaceGas.Top = top;
            
            top = sgDropdownListInterfaceGas.Top + sgDropdownListInterfaceGas.Height + 8;
            sgNoteGasPhase.Top = top;
            
            top = sgNoteGasPhase.Top + sgNoteGasPhase.Height + 8;
            sgDropdownListOberesMedium.Top = top;

            top = sgDropdownListOberesMedium.Top + sgDropdownListOberesMedium.Height + 8;
            sgTextBoxDiValue.Top = top;
            // The dielectric value box and the distance box share one row.
            sgTextBoxDistTrennschicht.Top = top;

            top = sgTextBoxDiValue.Top + sgTextBoxDiValue.Height + 8;
            // This is only the starting position. UpdateListType sets the pipe box again for
            // liquids, based on the application choice.
            sgTextPipeDiameter.Top = top;
            
            // The Er text box is positioned from the solids medium dropdown, so it is placed
            // independently of the liquids chain above.
            top = sgDropdownListMediumSolids.Top + sgDropdownListMediumSolids.Height + 8;
            // Er box placement example: medium solids at 264 with height 24 gives 264 + 24 + 8 =
            // 296, the same row as the gas-phase dropdown.
            sgTextBoxErMedium.Top = top;

            // Each control is bound to its device variable by name. The names must match the
            // instance variables exactly.
            this.sgDropdownListType.Initialize("MediumType", this.arg);
            this.sgDropdownListAppLiquids.Initialize("ApplicationTypeLiquids", this.arg);
            this.sgDropdownListAppSolids.Initialize("ApplicationTypeSolids", this.arg);
            this.sgDropdownListMediumLiquids.Initialize("MediumLiquids", this.arg);
            this.sgDropdownListMediumSolids.Initialize("MediumSolids", this.arg);
            this.sgDropdownListInterfaceGas.Initialize("OverlappedGasPhase", this.arg);
            this.sgDropdownListOberesMedium.Initialize("ERCharacteristics", this.arg);
            this.sgTextBoxDiValue.Initialize("ERValue", this.arg);
            this.sgTextBoxDistTrennschicht.Initialize("ERDistanceValue", this.arg);
            this.sgTextBoxErMedium.Initialize("EndOfProbeErConfig_Er", this.arg);
            this.sgTextPipeDiameter.Initialize("PipeDiameter", this.arg);

            // This runs before UpdateControls, so the controls show the state func prepares for
            // ERCharacteristics. The same order is repeated after a successful upload in
            // CallbackMessage.
            func.PreEditActionERCharacteristics(arg);
            UpdateControls();

            // Without a device connection no upload is started. The page stays usable with the
            // instance data as it is, and navigation is not blocked.
            if (arg.Context.CommunicationPossible)
            {
                // The device-specific function set is looked up by the context's namespace and
                // cast to P3Functions.
                P3Functions func3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                string result = "";
                // These parameters are read from the device before the page is usable.
                // ParameterListForPage reduces the list, and an empty result means nothing needs
                // uploading.
                string s = "DeviceUnit,MediumType,ERValue,ApplicationTypeLiquids,ApplicationTypeSolids,OverlappedGasPhase,DeviceConfig_AdditionalElectronicsType";
                // ParameterListForPage may shorten the comma-separated list. An empty string skips
                // the upload entirely.
                s = func3.ParameterListForPage(s, arg.Variables, arg.ParameterList, true);
                if (s != "")
                {
                    // upload now
                    navigator.BlockStepForward = true; 
                    navigator.BlockStepBack = true;
                    base.onDataChanged();
                    // The result string is not checked here. Completion is handled only through
                    // CallbackMessage.
                    base.onAction("UploadNonSync", s, ref result);
                }
            }

			// initPage always returns true, even when the upload is only started and has not
			// finished yet.
			return true;
		}

        /// <summary>
        /// will be called if an action (synchonized or asynchonized) was done
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="messageData"></param>
        /// <returns></returns>
        public override String CallbackMessage(String messageType, object messageData)
        {
            // upload result?
            if (messageData is CommServiceResult)
            {
                // The data is tested with is just above, so this as-cast yields a non-null
                // CommServiceResult.
                CommServiceResult jobResult = messageData as CommServiceResult;
                // Upload jobs of type UserExpanded or UserExpanded1 end the initial upload started
                // in initPage. On success the controls are refreshed and navigation is released.
                if (jobResult.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString() || jobResult.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
                {
                    // Success is compared with 1. Any other value is treated as a failure and
                    // shown as an exclamation box.
                    if (jobResult.Success == 1)
                    {
                        // After the upload the variables may hold new device values, so the
                        // ERCharacteristics pre-edit step and the control refresh are repeated in
                        // the same order as in initPage.
                        func.PreEditActionERCharacteristics(arg);
                        UpdateControls();

                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false; 
                        onDataChanged();
                    }
                    else
                    {
                        // Even on failure both directions are released, so the user is not stuck
                        // on the page after a failed upload.
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorB_sId_248"));
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        onDataChanged();
                    }
                }
                // A UserExpanded2 result may chain a second action. For liquid medium type 0 with
                // ERCharacteristics index 1 in an interface application, an Er calculation
                // download is sent. Otherwise the asynchronous step is finished.
                if (jobResult.JobType == CommJob.JobTypes.downloadGui.ToString())
                {
                    // This branch handles the result of the download started in
                    // StartAsynchronousAction.
                    if (jobResult.Success == 1)
                    {
                        // All three conditions must hold: MediumType index 0, ERCharacteristics
                        // index 1 and an interface application. Only then does the asynchronous
                        // step stay open for the Er calculation.
                        if (sgDropdownListType.CurrentValueId == 0 &&
                            sgDropdownListOberesMedium.CurrentValueId == 1 && func.IsInterfaceApp(arg))
                        {
                            string result = "";
                            // The step is finished later in the assistantDownload branch, which
                            // calls onAsyncActionFinished with the outcome of the calculation.
                            onAction("assistantDownload", getErCalculateRequestData(), ref result);
                        }
                        else
                            onAsyncActionFinished(true);
                    }
                    else
                    {
                        // On a failed download only BlockStepBack is released here.
                        // BlockStepForward is left as it is.
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorB_sId_248"));
                        navigator.BlockStepBack = false;
                        onDataChanged();
                        onAsyncActionFinished(false);
                    }
                }
                // The UserUpload result reports the Er measurement. On failure, ERCharacteristics
                // is set back to index 0 and pushed to the variable through OnValueChanged before
                // the controls are refreshed.
                if (jobResult.JobType == CommJob.JobTypes.assistantDownload.ToString())
                {
                    // A successful Er measurement finishes the asynchronous step without
                    // refreshing the controls.
                    if (jobResult.Success == 1)
                    {
                        onAsyncActionFinished(true);
                    }
                    else
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("AuthorB_sId_141223_113418")); // error during eR measurement
                        // Setting the index alone does not reach the variable. OnValueChanged
                        // writes it through before UpdateControls reloads every control from the
                        // variables.
                        sgDropdownListOberesMedium.CurrentValueId = 0;
                        sgDropdownListOberesMedium.OnValueChanged();
                        UpdateControls();

                        // Both navigation directions are released here and the asynchronous step
                        // ends unsuccessfully.
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        onDataChanged();
                        onAsyncActionFinished(false);
                    }
                }
            }

            // The same "1" is returned for every message type and result, including messages whose
            // data is not a CommServiceResult.
            return "1";
        }
        /// <summary>
        /// Genreates the String for the Calculation Request
        /// </summary>
        private String getErCalculateRequestData()
        {
            // <AssiDn assiMode='ERCalculate' ermode='calculate' distance='1.0' />
            XmlDocument requestDataDoc = new XmlDocument(); 
            // This builds a single element such as <AssiDn assiMode='ERCalculate'
            // ermode='calculate' distance='1.0'/>. The distance is the ValueStr of
            // ERDistanceValue, taken as it is without parsing.
            requestDataDoc.LoadXml("<AssiDn/>");
            // SelectSingleNode with the bare name is evaluated against the document node, so it
            // returns the root AssiDn element just loaded.
            XmlElement bodyElement = (XmlElement)requestDataDoc.SelectSingleNode("AssiDn"); 
            bodyElement.SetAttribute("assiMode", "ERCalculate");
            bodyElement.SetAttribute("ermode", "calculate");
            // SetAttribute stores the text as given, and XmlDocument escapes characters such as
            // quotes when it writes the markup.
            bodyElement.SetAttribute("distance", arg.Variables.GetVariable("ERDistanceValue").ValueStr);

            // Because the loaded XML had no declaration, InnerXml is just the single element with
            // its three attributes.
            return requestDataDoc.InnerXml.ToString();
        }

        /// <summary>
        /// Handles the help request of the assistent
        /// </summary>
        private void doHelp(object sender, string topic)
        {
            // The help file and navigator come from hp as set in initPage. The topic is supplied
            // by the control that raised the help event.
            Help.ShowHelp(this, this.hp.HelpNamespace, hp.GetHelpNavigator(this), topic); 

        }

        /// <summary>
        /// This sends the changed variables to the device after the page is validated. It returns
        /// true only when a download was started.
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            // The result stays empty when no download is sent, so the return expression below
            // gives false in that case.
            String result = "";


            // The download runs only if something was changed, either by a control or by
            // ValidatePage, and the device is reachable. Otherwise result stays empty and the
            // method returns false.
            if (downloadRequired && arg.Context.CommunicationPossible)
            {
                // Only back navigation is blocked here. CallbackMessage releases it again when the
                // download result arrives.
                navigator.BlockStepBack = true;
                onDataChanged();

                // info which data have to be downloaded
                DownloadRequestInfo info = new DownloadRequestInfo();
                // The complete instance data is serialised. The download request itself then
                // restricts what is sent through DownloadAll.
                info.InstanceDataXml = arg.Variables.Serialize();
                // DownloadAll false limits the download to the changed variables, which is why the
                // edits above set their status to validModified.
                info.DownloadAll = false;
                // The download runs non-synchronously, and its completion comes back as a
                // downloadGui result in CallbackMessage.
                info.SynchronizedMode = false;
                // onAction fills result. Its value decides whether the wizard waits for the
                // asynchronous action to finish.
                onAction("Download", info.Serialize(), ref result);
            }
            // Only a result of "1" counts as a started asynchronous action.
            return result == "1";
        }        

		#region UI Updates

        /// <summary>
        /// This reloads every control from its variable and then reapplies visibility and layout
        /// rules.
        /// </summary>
        private void UpdateControls()
        {
            // The values are reloaded before any visibility or layout decisions, because
            // UpdateListType reads the CurrentValueId of the type and application dropdowns.
            sgDropdownListType.UpdateValue();
            sgDropdownListAppLiquids.UpdateValue();
            sgDropdownListAppSolids.UpdateValue();
            sgDropdownListMediumLiquids.UpdateValue();
            sgDropdownListMediumSolids.UpdateValue();
            sgDropdownListInterfaceGas.UpdateValue();
            sgDropdownListOberesMedium.UpdateValue();
            sgTextBoxDiValue.UpdateValue();
            sgTextBoxDistTrennschicht.UpdateValue();
            sgTextBoxErMedium.UpdateValue();
            sgTextPipeDiameter.UpdateValue();
            
            // The Er text box visibility is decided by func from the current variables, so it has
            // to be recomputed after every value refresh.
            sgTextBoxErMedium.Visible = func.EndOfProbeErConfig_ErVisible(arg);
            // Runs last so that the notes, the pipe box position and the picture match the values
            // just loaded.
            UpdateListType();
        }

		/// <summary>
		/// Applies the rules that depend on the current selection: the text of the application
		/// note, the pipe box position for liquids, the lock state and the picture. It ends by
		/// redrawing the picture through showInfo.
		/// </summary>
		private void UpdateListType()
		{
			// Stays 0 for solids, where the pipe box position is not changed.
			int p = 0;

            // The gas-phase note follows the visibility of its dropdown.
            sgNoteGasPhase.Visible = sgDropdownListInterfaceGas.Visible;
            
            // Index 0 is handled as the liquid case, and every other index as solids.
            if (sgDropdownListType.CurrentValueId == 0)
            {
                sgNoteApp.Label = arg.Dictionary.Text("authorA_sId_120109_082743"); // Fluessigkeit
                // For liquids, the pipe diameter box moves directly below the medium dropdown when
                // the application index is 1. Otherwise it sits below the dielectric value box.
                if (sgDropdownListAppLiquids.CurrentValueId == 1)
                    p = sgDropdownListMediumLiquids.Top + sgDropdownListMediumLiquids.Height + 8;
                else
                    p = sgTextBoxDiValue.Top + sgTextBoxDiValue.Height + 8;
                // Worked example, unlocked layout: application index 1 puts the pipe box at 264 +
                // 24 + 8 = 296, below the medium dropdown. Any other index puts it at 416 + 24 + 8
                // = 448, below the dielectric box.
                sgTextPipeDiameter.Top = p;
            }
            else
            {
                // For solids the pipe box keeps whatever Top it had before, either from initPage
                // or from an earlier liquid pass.
                sgNoteApp.Label = arg.Dictionary.Text("authorA_sId_120112_134644"); // feste Stoffe
            }

            // An ApplicationLocked value of 0 means unlocked. Any other value disables the
            // application note and shows the lock note.
            if (arg.Variables.GetVariable("ApplicationLocked").ValueInt == 0)
            {
                // Unlocked: the application note is active and the lock note is hidden. The lock
                // note's former slot is taken by the type dropdown, as arranged in initPage.
                sgNoteApp.Enabled = true;
                sgNoteLocked.Visible = false;
            }
            else
            {
                sgNoteApp.Enabled = false;
                sgNoteLocked.Visible = true;
            }

            // The picture is rebuilt on every UpdateListType call, and so after every
            // UpdateControls.
            showInfo();
		}
		#endregion
		#region UI Event Handling

		private void sgDropdownListType_ValueChanged(object sender, System.EventArgs e)
		{
            // OnValueChanged is called before UpdateControls. Otherwise the refresh would reload
            // the old variable value into the dropdown.
            sgDropdownListType.OnValueChanged();
			// Every value change marks the page for download. Handlers that change visibility or
			// layout also call UpdateControls.
			downloadRequired = true;
            // A medium type change switches between the liquid and solid rules, so visibility,
            // labels and the pipe box position are recomputed.
            UpdateControls();
        }

		/// <summary>
		/// Wired to the page's Resize event in InitializeComponent.
		/// </summary>
		private void ApplicationPage_Resize(object sender, System.EventArgs e)
		{
			// The progress display is redrawn on resize so that it fits the new width.
			base.showProgressStep();
		}

        private void sgDropdownListInterfaceGas_ValueChanged(object sender, System.EventArgs e)
        {
            // The gas-phase choice also drives the visibility of its note in UpdateListType, so
            // the full refresh follows.
            sgDropdownListInterfaceGas.OnValueChanged();
            downloadRequired = true;
            UpdateControls();
        }
		#endregion

        /// <summary>
        /// Builds the illustration from the current variable values, using the Bitmaps folder under
        /// the DTM path and the page's view settings.
        /// </summary>
        private void showInfo()
        {
            // A new picture generator is fetched and initialised on every refresh, so the image
            // always reflects the current variable values.
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorApplicPlicsAssistant");
            // The generator gets the variables, dictionary and context on each call, so the
            // picture reflects the values current at this moment.
            pictGen.Initialize(arg.Context.DtmPath + @"\Bitmaps\", this.viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);

            // The picture is requested with an empty argument and replaces the image the designer
            // loaded from resources.
            pictureBoxApp.Image = pictGen.GetPicture("");
        }

        private void sgTextBoxDiValue_ValueChanged(object sender, EventArgs e)
        {
            // A text value change only writes the variable and marks the download. It does not
            // refresh the layout or the picture.
            this.sgTextBoxDiValue.OnValueChanged();
            this.downloadRequired = true;
        }

        private void sgDropdownListAppSolids_ValueChanged(object sender, EventArgs e)
        {
            // The solids application choice can change visibility and the picture, so
            // UpdateControls follows the write.
            this.sgDropdownListAppSolids.OnValueChanged();
            this.downloadRequired = true;
            this.UpdateControls();
        }

        private void sgDropdownListAppLiquids_ValueChanged(object sender, EventArgs e)
        {
            // A liquid application change can move the pipe box in UpdateListType, which needs the
            // refresh.
            this.sgDropdownListAppLiquids.OnValueChanged();
            this.downloadRequired = true;
            this.UpdateControls();
        }

        private void sgDropdownListMediumSolids_ValueChanged(object sender, EventArgs e)
        {
            // The Er text box visibility is recomputed by func during the refresh that follows.
            this.sgDropdownListMediumSolids.OnValueChanged();
            this.downloadRequired = true;
            this.UpdateControls();
        }

        /// <summary>
        /// Unlike the solids variant, this handler does not refresh the controls.
        /// </summary>
        private void sgDropdownListMediumLiquids_ValueChanged(object sender, EventArgs e)
        {
            // Only the variable and the download flag are updated. The picture and Er box
            // visibility wait for the next full refresh.
            this.sgDropdownListMediumLiquids.OnValueChanged();
            this.downloadRequired = true;
        }

        private void sgDropdownListOberesMedium_ValueChanged(object sender, EventArgs e)
        {
            // After the write, UpdateControls recomputes the Er box visibility. The new index also
            // decides whether a download chains the Er calculation in CallbackMessage.
            this.sgDropdownListOberesMedium.OnValueChanged();
            this.downloadRequired = true;
            this.UpdateControls();
        }

        private void sgTextBoxDistTrennschicht_ValueChanged(object sender, EventArgs e)
        {
            // The value written here is the distance that getErCalculateRequestData later puts
            // into the request.
            this.sgTextBoxDistTrennschicht.OnValueChanged();
            this.downloadRequired = true;
        }

        private void sgTextBoxErMedium_ValueChanged(object sender, EventArgs e)
        {
            // Writes EndOfProbeErConfig_Er and marks the page for download. No layout change
            // follows.
            this.sgTextBoxErMedium.OnValueChanged();
            this.downloadRequired = true;
        }

        private void sgTextPipeDiameter_ValueChanged(object sender, EventArgs e)
        {
            // Writes PipeDiameter and marks the page for download. The box position depends only
            // on other controls, so no refresh is needed.
            this.sgTextPipeDiameter.OnValueChanged();
            this.downloadRequired = true;
        }
	}
}
