/*
 * Drives one setup-assistant page that shows and edits a device's application selection, unit
 * choices, density values and a user-defined unit, with each control bound to a named entry of the
 * shared variable table in arg. After the constructor builds the layout, initPage labels and binds
 * the controls and fills them from the table. When communication is possible, it also starts an
 * upload of stale parameters, and navigation stays blocked until CallbackMessage gets the result.
 * Edits set downloadRequired, and StartAsynchronousAction then sends the serialized table to the
 * device. UpdateControls reloads values, restacks the controls by visibility and redraws the
 * picture, and several change handlers call it again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.sgControls;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Eine eigene Klasse für eine Erfassungsseite.
	/// Bei Bedarf kann, wie hier im Beispiel das weitere
	/// Erscheinungsbild der Seite selbst beeinflußt werden.
	/// </summary>
	public class ApplicationPageBar80 : AssistentPageBase
	{
		/// <summary>
		/// Any value change sets this flag. StartAsynchronousAction then writes the variable table
		/// to the device.
		/// </summary>
		private bool downloadRequired = false;
		/// <summary>
		/// Shows the image built by showInfo; the resource image set in InitializeComponent is
		/// visible only until the first UpdateControls pass.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBoxApp;
		private sgLabel sgLabelHeader;
		private P3BarFunctions func;
		/// <summary>
		/// Replaced with a freshly looked-up and initialized generator on every showInfo call.
		/// </summary>
		private PictureGenerator pictGen;
		private sgDropdownListAssistent sgDropdownListApp;
		private sgDropdownListAssistent sgDropdownListPhysUnit;
		private sgDropdownListAssistent sgDropdownListDensityUnit;
		private sgTextBoxAssistent sgTextBoxDensity2;
		private sgTextBoxAssistent sgTextBoxDensity1;
		private sgTextBoxAssistent sgTextBoxUnitName;
		private sgDropdownListAssistent sgDropdownListBaseUnit;
		private sgTextBoxAssistent sgTextBoxBaseFactor;
		private sgTextBoxAssistent sgTextBoxDensityLevel;
		private sgDropdownListAssistent sgDropdownListPressureUnit;
		/// <summary>
		/// Stays null until initPage runs, and doHelp needs it set.
		/// </summary>
		protected HelpProvider hp;
		/// <summary>
		/// Die Erfassungsseite.
		/// </summary>
		public ApplicationPageBar80() 
		{	
			// Controls are created and placed here, but they are not bound to variables or
			// labelled from the dictionary until initPage runs.
			InitializeComponent();
			// we need to set the minimum because of the progress bar graphic
			minimumSize = new System.Drawing.Size(720,300);
		}
		/// <summary>
		/// Each control is added to panelPicture and moved to child index 0, so the last one set
		/// ends up in front. Every ValueChanged event is wired to a handler below. initPage
		/// overwrites the labels set here with dictionary texts.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ApplicationPageBar80));
			this.pictureBoxApp = new System.Windows.Forms.PictureBox();
			this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgDropdownListApp = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgDropdownListPhysUnit = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgDropdownListDensityUnit = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgTextBoxDensity1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgTextBoxDensity2 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgTextBoxUnitName = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgDropdownListBaseUnit = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgTextBoxBaseFactor = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgTextBoxDensityLevel = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgDropdownListPressureUnit = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.panelPicture.SuspendLayout();
			this.panelPicture.Controls.Add(this.sgDropdownListPressureUnit);
			this.panelPicture.Controls.Add(this.sgTextBoxDensityLevel);
			this.panelPicture.Controls.Add(this.sgTextBoxBaseFactor);
			this.panelPicture.Controls.Add(this.sgDropdownListBaseUnit);
			this.panelPicture.Controls.Add(this.sgTextBoxUnitName);
			this.panelPicture.Controls.Add(this.pictureBoxApp);
			this.panelPicture.Controls.Add(this.sgTextBoxDensity2);
			this.panelPicture.Controls.Add(this.sgTextBoxDensity1);
			this.panelPicture.Controls.Add(this.sgDropdownListDensityUnit);
			this.panelPicture.Controls.Add(this.sgDropdownListPhysUnit);
			this.panelPicture.Controls.Add(this.sgLabelHeader);
			this.panelPicture.Controls.Add(this.sgDropdownListApp);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(872, 576);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListApp, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListPhysUnit, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListDensityUnit, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDensity1, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDensity2, 0);
			this.panelPicture.Controls.SetChildIndex(this.pictureBoxApp, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxUnitName, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListBaseUnit, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxBaseFactor, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDensityLevel, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListPressureUnit, 0);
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
			// pictureBoxApp
			// 
			this.pictureBoxApp.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxApp.Image")));
			this.pictureBoxApp.Location = new System.Drawing.Point(608, 104);
			this.pictureBoxApp.Name = "pictureBoxApp";
			this.pictureBoxApp.Size = new System.Drawing.Size(320, 192);
			this.pictureBoxApp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxApp.TabIndex = 16;
			this.pictureBoxApp.TabStop = false;
			// 
			// sgLabelHeader
			// 
			this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sgLabelHeader.HelpLink = null;
			this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
			this.sgLabelHeader.Label = "Anwendung";
			this.sgLabelHeader.Location = new System.Drawing.Point(8, 56);
			this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
			this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
			this.sgLabelHeader.Name = "sgLabelHeader";
			this.sgLabelHeader.Size = new System.Drawing.Size(552, 24);
			this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgLabelHeader.TabIndex = 29;
			this.sgLabelHeader.ToolTip = null;
			this.sgLabelHeader.ToolTipStatus = null;
			// 
			// sgDropdownListApp
			// 
			this.sgDropdownListApp.CurrentValue = null;
			this.sgDropdownListApp.CurrentValueId = -1;
			this.sgDropdownListApp.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Half;
			this.sgDropdownListApp.HelpLink = null;
			this.sgDropdownListApp.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ExtraSmall;
			this.sgDropdownListApp.Label = "Anwendung";
			this.sgDropdownListApp.Location = new System.Drawing.Point(8, 104);
			this.sgDropdownListApp.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
			this.sgDropdownListApp.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListApp.Name = "sgDropdownListApp";
			this.sgDropdownListApp.Size = new System.Drawing.Size(616, 24);
			this.sgDropdownListApp.Sorted = false;
			this.sgDropdownListApp.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListApp.TabIndex = 36;
			this.sgDropdownListApp.ToolTip = null;
			this.sgDropdownListApp.ToolTipStatus = null;
			this.sgDropdownListApp.ValueChanged += new System.EventHandler(this.sgDropdownListApp_ValueChanged);
			// 
			// sgDropdownListPhysUnit
			// 
			this.sgDropdownListPhysUnit.CurrentValue = null;
			this.sgDropdownListPhysUnit.CurrentValueId = -1;
			this.sgDropdownListPhysUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Half;
			this.sgDropdownListPhysUnit.HelpLink = null;
			this.sgDropdownListPhysUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ExtraSmall;
			this.sgDropdownListPhysUnit.Label = "Abgleicheinheit des Gerätes";
			this.sgDropdownListPhysUnit.Location = new System.Drawing.Point(8, 152);
			this.sgDropdownListPhysUnit.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
			this.sgDropdownListPhysUnit.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListPhysUnit.Name = "sgDropdownListPhysUnit";
			this.sgDropdownListPhysUnit.Size = new System.Drawing.Size(616, 24);
			this.sgDropdownListPhysUnit.Sorted = false;
			this.sgDropdownListPhysUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListPhysUnit.TabIndex = 38;
			this.sgDropdownListPhysUnit.ToolTip = null;
			this.sgDropdownListPhysUnit.ToolTipStatus = null;
			this.sgDropdownListPhysUnit.ValueChanged += new System.EventHandler(this.sgDropdownListPhysUnit_ValueChanged);
			// 
			// sgDropdownListDensityUnit
			// 
			this.sgDropdownListDensityUnit.CurrentValue = null;
			this.sgDropdownListDensityUnit.CurrentValueId = -1;
			this.sgDropdownListDensityUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Half;
			this.sgDropdownListDensityUnit.HelpLink = null;
			this.sgDropdownListDensityUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ExtraSmall;
			this.sgDropdownListDensityUnit.Label = "Dichteeinheit";
			this.sgDropdownListDensityUnit.Location = new System.Drawing.Point(8, 248);
			this.sgDropdownListDensityUnit.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
			this.sgDropdownListDensityUnit.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListDensityUnit.Name = "sgDropdownListDensityUnit";
			this.sgDropdownListDensityUnit.Size = new System.Drawing.Size(616, 24);
			this.sgDropdownListDensityUnit.Sorted = false;
			this.sgDropdownListDensityUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListDensityUnit.TabIndex = 39;
			this.sgDropdownListDensityUnit.ToolTip = null;
			this.sgDropdownListDensityUnit.ToolTipStatus = null;
			this.sgDropdownListDensityUnit.ValueChanged += new System.EventHandler(this.sgDropdownListDensityUnit_ValueChanged);
			// 
			// sgTextBoxDensity1
			// 
			this.sgTextBoxDensity1.CurrentUnit = "m";
			this.sgTextBoxDensity1.CurrentValue = "";
			this.sgTextBoxDensity1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.sgTextBoxDensity1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
			this.sgTextBoxDensity1.FormatInfo = 0;
			this.sgTextBoxDensity1.HelpLink = null;
			this.sgTextBoxDensity1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ExtraSmall;
			this.sgTextBoxDensity1.Label = "Dichte 1";
			this.sgTextBoxDensity1.Location = new System.Drawing.Point(8, 296);
			this.sgTextBoxDensity1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
			this.sgTextBoxDensity1.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxDensity1.Name = "sgTextBoxDensity1";
			this.sgTextBoxDensity1.Readonly = false;
			this.sgTextBoxDensity1.Size = new System.Drawing.Size(616, 24);
			this.sgTextBoxDensity1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxDensity1.TabIndex = 40;
			this.sgTextBoxDensity1.ToolTip = null;
			this.sgTextBoxDensity1.ToolTipStatus = null;
			this.sgTextBoxDensity1.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxDensity1.ValueChanged += new System.EventHandler(this.sgTextBoxDensity1_ValueChanged);
			// 
			// sgTextBoxDensity2
			// 
			this.sgTextBoxDensity2.CurrentUnit = "m";
			this.sgTextBoxDensity2.CurrentValue = "";
			this.sgTextBoxDensity2.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.sgTextBoxDensity2.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
			this.sgTextBoxDensity2.FormatInfo = 0;
			this.sgTextBoxDensity2.HelpLink = null;
			this.sgTextBoxDensity2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ExtraSmall;
			this.sgTextBoxDensity2.Label = "Dichte 2";
			this.sgTextBoxDensity2.Location = new System.Drawing.Point(8, 336);
			this.sgTextBoxDensity2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
			this.sgTextBoxDensity2.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxDensity2.Name = "sgTextBoxDensity2";
			this.sgTextBoxDensity2.Readonly = false;
			this.sgTextBoxDensity2.Size = new System.Drawing.Size(616, 24);
			this.sgTextBoxDensity2.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxDensity2.TabIndex = 41;
			this.sgTextBoxDensity2.ToolTip = null;
			this.sgTextBoxDensity2.ToolTipStatus = null;
			this.sgTextBoxDensity2.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxDensity2.ValueChanged += new System.EventHandler(this.sgTextBoxDensity2_ValueChanged);
			// 
			// sgTextBoxUnitName
			// 
			this.sgTextBoxUnitName.CurrentUnit = "";
			this.sgTextBoxUnitName.CurrentValue = "";
			this.sgTextBoxUnitName.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.sgTextBoxUnitName.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
			this.sgTextBoxUnitName.FormatInfo = 0;
			this.sgTextBoxUnitName.HelpLink = null;
			this.sgTextBoxUnitName.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ExtraSmall;
			this.sgTextBoxUnitName.Label = "Bezeichnung der Einheit";
			this.sgTextBoxUnitName.Location = new System.Drawing.Point(8, 408);
			this.sgTextBoxUnitName.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
			this.sgTextBoxUnitName.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxUnitName.Name = "sgTextBoxUnitName";
			this.sgTextBoxUnitName.Readonly = false;
			this.sgTextBoxUnitName.Size = new System.Drawing.Size(616, 24);
			this.sgTextBoxUnitName.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxUnitName.TabIndex = 42;
			this.sgTextBoxUnitName.ToolTip = null;
			this.sgTextBoxUnitName.ToolTipStatus = null;
			this.sgTextBoxUnitName.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxUnitName.ValueChanged += new System.EventHandler(this.sgTextBoxUnitName_ValueChanged);
			// 
			// sgDropdownListBaseUnit
			// 
			this.sgDropdownListBaseUnit.CurrentValue = null;
			this.sgDropdownListBaseUnit.CurrentValueId = -1;
			this.sgDropdownListBaseUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Half;
			this.sgDropdownListBaseUnit.HelpLink = null;
			this.sgDropdownListBaseUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ExtraSmall;
			this.sgDropdownListBaseUnit.Label = "Basiseinheit";
			this.sgDropdownListBaseUnit.Location = new System.Drawing.Point(8, 440);
			this.sgDropdownListBaseUnit.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
			this.sgDropdownListBaseUnit.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListBaseUnit.Name = "sgDropdownListBaseUnit";
			this.sgDropdownListBaseUnit.Size = new System.Drawing.Size(616, 24);
			this.sgDropdownListBaseUnit.Sorted = false;
			this.sgDropdownListBaseUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListBaseUnit.TabIndex = 43;
			this.sgDropdownListBaseUnit.ToolTip = null;
			this.sgDropdownListBaseUnit.ToolTipStatus = null;
			this.sgDropdownListBaseUnit.ValueChanged += new System.EventHandler(this.sgDropdownListBaseUnit_ValueChanged);
			// 
			// sgTextBoxBaseFactor
			// 
			this.sgTextBoxBaseFactor.CurrentUnit = "";
			this.sgTextBoxBaseFactor.CurrentValue = "";
			this.sgTextBoxBaseFactor.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.sgTextBoxBaseFactor.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
			this.sgTextBoxBaseFactor.FormatInfo = 0;
			this.sgTextBoxBaseFactor.HelpLink = null;
			this.sgTextBoxBaseFactor.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ExtraSmall;
			this.sgTextBoxBaseFactor.Label = "Faktor";
			this.sgTextBoxBaseFactor.Location = new System.Drawing.Point(8, 472);
			this.sgTextBoxBaseFactor.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
			this.sgTextBoxBaseFactor.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxBaseFactor.Name = "sgTextBoxBaseFactor";
			this.sgTextBoxBaseFactor.Readonly = false;
			this.sgTextBoxBaseFactor.Size = new System.Drawing.Size(616, 24);
			this.sgTextBoxBaseFactor.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxBaseFactor.TabIndex = 44;
			this.sgTextBoxBaseFactor.ToolTip = null;
			this.sgTextBoxBaseFactor.ToolTipStatus = null;
			this.sgTextBoxBaseFactor.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxBaseFactor.ValueChanged += new System.EventHandler(this.sgTextBoxBaseFactor_ValueChanged);
			// 
			// sgTextBoxDensityLevel
			// 
			this.sgTextBoxDensityLevel.CurrentUnit = "m";
			this.sgTextBoxDensityLevel.CurrentValue = "";
			this.sgTextBoxDensityLevel.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.sgTextBoxDensityLevel.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
			this.sgTextBoxDensityLevel.FormatInfo = 0;
			this.sgTextBoxDensityLevel.HelpLink = null;
			this.sgTextBoxDensityLevel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ExtraSmall;
			this.sgTextBoxDensityLevel.Label = "Dichte 1";
			this.sgTextBoxDensityLevel.Location = new System.Drawing.Point(8, 368);
			this.sgTextBoxDensityLevel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
			this.sgTextBoxDensityLevel.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxDensityLevel.Name = "sgTextBoxDensityLevel";
			this.sgTextBoxDensityLevel.Readonly = false;
			this.sgTextBoxDensityLevel.Size = new System.Drawing.Size(616, 24);
			this.sgTextBoxDensityLevel.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxDensityLevel.TabIndex = 45;
			this.sgTextBoxDensityLevel.ToolTip = null;
			this.sgTextBoxDensityLevel.ToolTipStatus = null;
			this.sgTextBoxDensityLevel.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxDensityLevel.ValueChanged += new System.EventHandler(this.sgTextBoxDensityLevel_ValueChanged);
			// 
			// sgDropdownListPressureUnit
			// 
			this.sgDropdownListPressureUnit.CurrentValue = null;
			this.sgDropdownListPressureUnit.CurrentValueId = -1;
			this.sgDropdownListPressureUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Half;
			this.sgDropdownListPressureUnit.HelpLink = null;
			this.sgDropdownListPressureUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ExtraSmall;
			this.sgDropdownListPressureUnit.Label = "Einheit statischer Druck";
			this.sgDropdownListPressureUnit.Location = new System.Drawing.Point(8, 200);
			this.sgDropdownListPressureUnit.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
			this.sgDropdownListPressureUnit.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListPressureUnit.Name = "sgDropdownListPressureUnit";
			this.sgDropdownListPressureUnit.Size = new System.Drawing.Size(616, 24);
			this.sgDropdownListPressureUnit.Sorted = false;
			this.sgDropdownListPressureUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListPressureUnit.TabIndex = 46;
			this.sgDropdownListPressureUnit.ToolTip = null;
			this.sgDropdownListPressureUnit.ToolTipStatus = null;
			this.sgDropdownListPressureUnit.ValueChanged += new System.EventHandler(this.sgDropdownListPressureUnit_ValueChanged);
			// 
			// ApplicationPageBar80
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Name = "ApplicationPageBar80";
			this.Size = new System.Drawing.Size(872, 624);
			this.Resize += new System.EventHandler(this.ApplicationPageBar80_Resize);
			this.panelPicture.ResumeLayout(false);

		}
		/// <summary>
		/// Überschriebene Prüffunktion.
		/// </summary>
		/// <returns>Seite wird akzeptiert</returns>
		public override bool ValidatePage() 
		{
			// The page is always accepted and forward navigation is released, without checking the
			// entered values.
			navigator.BlockStepForward = false;
			return true;
		}
		internal static int marginLeft = 30;
		/// <summary>
		/// Initialisierung der von der Erfassungsseite verwendeten Controls.
		/// </summary>
		/// <returns>Initialisierung fehlerfrei</returns>
		protected override bool initPage() 
		{
			hp = new HelpProvider();
			// Tell the HelpProvider where to find the help file.
			hp.HelpNamespace = arg.Context.GetHelpFile(arg.Dictionary.CurrentLanguage.ToString());
			// F1 on this page opens the topic given below in the help file for the current
			// language.
			hp.SetHelpNavigator(this, HelpNavigator.Topic);
			hp.SetHelpKeyword(this, "Anwendung.html");
			// Help is shown only when the context enables private dialogs.
			hp.SetShowHelp(this, arg.Context.PrivateDialogEnabled);
			
			// Unlike the control labels below, the header text is a fixed string and does not
			// follow the dictionary language.
			labelHeader.Text = "Quick Setup VEGABAR 80 (Anwendungskonfiguration)";
			panelHeader.Visible = true;
			panelHeader.BackColor = SystemColors.Control;
			panelEdit.Visible = false;
			
			// panelPicture takes the whole area, while the edit panel is hidden and given zero
			// height so it takes no space.
			panelPicture.Dock = DockStyle.Fill;
			panelPicture.BackColor = Color.White;
			panelEdit.Height = 0;
			
			func = new P3BarFunctions();
				
			// Labels are looked up by key in the current language; the header label and the
			// application list share one key.
			sgLabelHeader.Label 					= arg.Dictionary.Text("2224"); 	//"Anwendung";
			sgDropdownListApp.Label					= arg.Dictionary.Text("2224"); 	//"Anwendung";
			sgDropdownListPhysUnit.Label			= arg.Dictionary.Text("dev1_sId_130523_074459"); //Physikalische Einheit des Gerätes	
			sgDropdownListDensityUnit.Label			= arg.Dictionary.Text("1104"); 	//"Dichteeinheit";
			sgDropdownListPressureUnit.Label		= arg.Dictionary.Text("dev1_sId_130724_080326"); //Druckeinheit
			sgTextBoxDensityLevel.Label				= arg.Dictionary.Text("dev1_sId_130529_130904"); 	//"Dichte";
			sgTextBoxDensity1.Label					= arg.Dictionary.Text("dev1_sId_131016_102456");
			sgTextBoxDensity2.Label					= arg.Dictionary.Text("dev1_sId_130529_131000"); 	//"Dichte 2";
			sgTextBoxUnitName.Label					= arg.Dictionary.Text("dev1_sId_130628_090739"); 	//"Bezeichnung der Einheit";
			sgDropdownListBaseUnit.Label			= arg.Dictionary.Text("dev1_sId_130628_085708");		//Basiseinheit
			sgTextBoxBaseFactor.Label				= arg.Dictionary.Text("dev1_sId_130628_090340"); 	//"Faktor";


			// Each Initialize call ties a control to the variable named by its string. The same
			// names appear in the upload list below, so a renamed variable must be changed in both
			// places.
			sgDropdownListApp.Initialize("ApplicationConfigPressure_ActiveApplication", arg);
			sgDropdownListPhysUnit.Initialize("DeviceUnits_PhysicalValueUnit", arg);
			sgDropdownListDensityUnit.Initialize("DeviceUnits_DensityUnit", arg);
			sgDropdownListPressureUnit.Initialize("DeviceUnits_PressureUnit", arg);
			sgTextBoxDensityLevel.Initialize("ConfigLevelMeasuring_DensityConfigValue", arg);
			sgTextBoxDensity1.Initialize("ConfigInterfaceMeasuring_DensityUpperMedium", arg);
			sgTextBoxDensity2.Initialize("ConfigInterfaceMeasuring_DensityLowerMedium", arg);
			sgTextBoxUnitName.Initialize("UserDefinedUnitPressure_UnitName", arg);
			sgDropdownListBaseUnit.Initialize("UserDefinedUnitPressure_BaseUnit", arg);
			sgTextBoxBaseFactor.Initialize("UserDefinedUnitPressure_BaseFactor", arg);

			// The navigator must be a SetupAssiNavigatorBar80. With any other navigator, the 'as'
			// cast yields null and this line throws.
			InitProgressInfo((navigator as SetupAssiNavigatorBar80).MaxStep, (navigator as SetupAssiNavigatorBar80).CurrentStep, (navigator as SetupAssiNavigatorBar80).CurrentPageInfo); 
			// The three step values must be handed over before showProgressStep draws them.
			showProgressStep();
			
			
			// This fills the controls from the current variable table first, so the page shows
			// values even when no communication is possible or no upload is needed.
			UpdateControls();
			
			// Without communication no upload starts, and navigation keeps its current state.
			if (arg.Context.CommunicationPossible)
			{
				// The direct cast throws InvalidCastException if the function set for this
				// namespace is not a P3Functions.
				P3Functions dm = (P3Functions) DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
				String errInfo = "";
				// Comma-separated with no spaces; it also names SensorSystemInfoMaster_Type, which
				// no control on this page is bound to.
				String paramList = "DeviceUnits_PhysicalValueUnit,DeviceUnits_DensityUnit,DeviceUnits_PressureUnit,ApplicationConfigPressure_ActiveApplication,"
					+ "ConfigInterfaceMeasuring_DensityUpperMedium,ConfigInterfaceMeasuring_DensityLowerMedium,ConfigLevelMeasuring_DensityConfigValue,"
					+ "UserDefinedUnitPressure_UnitName,UserDefinedUnitPressure_BaseUnit,UserDefinedUnitPressure_BaseFactor,"
					+ "SensorSystemInfoMaster_Type";

				// The helper returns an empty string when none of the listed parameters needs
				// reading from the device. Only then does the page skip the upload and leave
				// navigation free.
				paramList = dm.ParameterListForPage(paramList, arg.Variables, arg.ParameterList, true);
				if (paramList != "")	// Page has variables that should be synchronized
				{
					// Both directions stay blocked until the upload result arrives in
					// CallbackMessage, which releases them whether it succeeded or not.
					navigator.BlockStepForward = true;
					navigator.BlockStepBack = true;
					// This is raised before the job starts, so the host sees the blocked
					// navigation state while the upload runs.
					onDataChanged();
					onAction("UploadNonSync", paramList, ref errInfo);
				}
			}
			return true;
		}
		/// <summary>
		/// Auswertung der Ergebnisse der Kommunikationsaufträge.
		/// </summary>
		/// <returns>Rückgabe erfolgt fehlerfrei</returns>
		public override string CallbackMessage(string messageType, Object messageData) 
		{
			// Only CommServiceResult payloads are evaluated, and messageType is never read.
			if (messageData is CommServiceResult)
			{
				CommServiceResult commServiceResult = messageData as CommServiceResult;
				// JobType is a string, so it is matched against the enum member name produced by
				// ToString().
				if (
					(commServiceResult.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString()) ||
					(commServiceResult.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
					)
				{
					// Success is an integer flag: only 1 takes the success path, and any other
					// value, such as 0, counts as failure.
					if (commServiceResult.Success == 1)
					{
						UpdateControls();
						navigator.BlockStepForward = false;
						navigator.BlockStepBack = false;
						onDataChanged();
					}
					else
					{
						// After a failed upload the controls keep the values loaded from the table
						// in initPage, and navigation is released just as on success.
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_248"));
						navigator.BlockStepForward = false;
						navigator.BlockStepBack = false;
						onDataChanged();
					}
				}
				// These ifs are not chained with else, but a result can match at most one of them
				// because the enum names differ.
				if (commServiceResult.JobType == CommJob.JobTypes.downloadGui.ToString())
				{
					if (commServiceResult.Success == 1)
					{
						// Only a successful download reports completion through
						// onAsyncActionFinished; a failure just shows the message box.
						onAsyncActionFinished(true);
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_248"));
					}
				}
				if (commServiceResult.JobType == CommJob.JobTypes.reset.ToString())
				{
					if (commServiceResult.Success == 1)
					{
						// A successful reset ends the asynchronous action the same way a
						// successful download does.
						onAsyncActionFinished(true);
					}
					else
					{
						// On a failed function job, only back navigation is released, after the
						// controls are refreshed from the variables.
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev1_sId_120618_195826"));	//Fehler bei der Rücksetzung auf Ausgangsseite
						UpdateControls();
						navigator.BlockStepBack = false;
						onDataChanged();
					}
				}
			 }
			// The callback always acknowledges with "1", whatever the job outcome.
			return "1";
		}
		/// <summary>
		/// Variablentabelle Device wird überschrieben
		/// </summary>
		/// <returns>Variablentabelle Device überschrieben</returns>
		public override bool StartAsynchronousAction()
		{
			// onAction fills errInfo through ref, and the result is true only when it comes back
			// as "1".
			String errInfo = "";
			// Nothing is sent unless some control changed a value. In that case errInfo stays
			// empty and the method returns false.
			if (downloadRequired && arg.Context.CommunicationPossible)
			{
				// Back navigation is locked while the download runs. A successful download result
				// releases both directions.
				navigator.BlockStepBack = true;
				onDataChanged();
				// The request object is serialized to a string and passed as the argument of the
				// Download action.
				DownloadRequestInfo downloadRequestInfo = new DownloadRequestInfo();
				// Only instance data is sent, in non-synchronized mode. Its result comes back
				// through CallbackMessage as a DownloadInstanceData job.
				downloadRequestInfo.InstanceDataXml = arg.Variables.Serialize();
				downloadRequestInfo.DownloadAll = false;
				downloadRequestInfo.SynchronizedMode = false;
				onAction("Download", downloadRequestInfo.Serialize(), ref errInfo);
			}
			// Example: with downloadRequired false, errInfo stays empty, so "" == "1" is false and
			// the method returns false.
			return errInfo == "1";
		}

		private void UpdateControls()
		{
			// Values are reloaded before the layout pass, which then reads each control's Visible
			// and Height.
			sgDropdownListApp.UpdateValue();
			sgDropdownListPhysUnit.UpdateValue();
			sgDropdownListDensityUnit.UpdateValue();
			sgDropdownListPressureUnit.UpdateValue();
			sgTextBoxDensityLevel.UpdateValue();
			sgTextBoxDensity1.UpdateValue();
			sgTextBoxDensity2.UpdateValue();
			sgTextBoxUnitName.UpdateValue();
			sgDropdownListBaseUnit.UpdateValue();
			sgTextBoxBaseFactor.UpdateValue();
			
			//Positionierung der Controls, falls manche sichtbar und manche nicht:

			sgTextBoxUnitName.Top  = sgDropdownListPhysUnit.Top + sgDropdownListPhysUnit.Height + 8;
			// Example with the designer height of 24: the physical unit at 152 puts the unit name
			// at 184, the base unit at 216 and the factor at 248. The unit name and base unit are
			// placed whether visible or not; only the factor's visibility decides below.
			sgDropdownListBaseUnit.Top = sgTextBoxUnitName.Top + sgTextBoxUnitName.Height + 8;
			sgTextBoxBaseFactor.Top = sgDropdownListBaseUnit.Top + sgDropdownListBaseUnit.Height + 8;

			// A hidden user-unit block is skipped, so the pressure unit moves up directly under
			// the physical unit.
			if (sgTextBoxBaseFactor.Visible)
				sgDropdownListPressureUnit.Top = sgTextBoxBaseFactor.Top + sgTextBoxBaseFactor.Height + 8;
			else
				sgDropdownListPressureUnit.Top = sgDropdownListPhysUnit.Top + sgDropdownListPhysUnit.Height + 8;

			// A hidden pressure unit lets the density unit move up into its slot, which lies below
			// the user-unit fields when they are visible.
			if (sgDropdownListPressureUnit.Visible)
				sgDropdownListDensityUnit.Top = sgDropdownListPressureUnit.Top + sgDropdownListPressureUnit.Height + 8;
			else
				sgDropdownListDensityUnit.Top = sgDropdownListPressureUnit.Top;

			// Continuing the example with all controls visible: pressure unit 280, density unit
			// 312, density 1 at 344 and density 2 at 376. Control.Visible reads false while a
			// parent is hidden, so a pass run before the page is shown takes both else branches.
			sgTextBoxDensity1.Top = sgDropdownListDensityUnit.Top + sgDropdownListDensityUnit.Height + 8;
			sgTextBoxDensity2.Top = sgTextBoxDensity1.Top + sgTextBoxDensity1.Height + 8;
			// The level density shares the slot of density 1 rather than getting its own row.
			sgTextBoxDensityLevel.Top = sgTextBoxDensity1.Top;

			// The picture is rebuilt after every layout pass, so it follows the current
			// application and unit values.
			UpdateListType();
		}
		/// <summary>
		/// View.
		/// </summary>
		private void UpdateListType() 
		{
			// Only delegates to showInfo, which rebuilds the picture.
			showInfo();
		}
		/// <summary>
		/// Aufruf des Hilfetextes am Seitenende.
		/// </summary>
		private void doHelp(Object sender, String topic)
		{
			// Opens the given topic in the help file set up in initPage, using the navigator
			// registered for this page. hp must exist, so this works only after initPage.
			Help.ShowHelp(this, hp.HelpNamespace, hp.GetHelpNavigator(this), topic);
		}
		
		private void showInfo()
		{
			// The generator is looked up by name on each call and stored in pictGen, replacing the
			// previous one.
			pictGen = PictureGenerator.
				GetPictureGenerator(
					"PictureGeneratorApplicBar80Assistant");
			// The generator reads the variable table on each call, so the image reflects values
			// that have not yet been downloaded.
			pictGen.Initialize(arg.Context.DtmPath+"\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			// GetPicture is called with an empty string, and its result replaces whatever image
			// the box showed before.
			pictureBoxApp.Image = pictGen.GetPicture("");
		}
		
		/// <summary>
		/// Application, physical unit, density unit and unit name changes re-run UpdateControls
		/// because they can alter visibility, layout and the picture. The other handlers only mark
		/// the page for download.
		/// </summary>
		private void sgDropdownListApp_ValueChanged(object sender, System.EventArgs e)
		{
			// The control's own OnValueChanged runs before UpdateControls, so the refresh, layout
			// and picture happen after the control has processed the new value.
			sgDropdownListApp.OnValueChanged();
			downloadRequired = true;

			UpdateControls();
		}

		private void sgDropdownListPhysUnit_ValueChanged(object sender, System.EventArgs e)
		{
			sgDropdownListPhysUnit.OnValueChanged();
			downloadRequired = true;
			
			UpdateControls();
		}
		private void sgDropdownListDensityUnit_ValueChanged(object sender, System.EventArgs e)
		{
			sgDropdownListDensityUnit.OnValueChanged();
			downloadRequired = true;
			
			UpdateControls();
		}


		/// <summary>
		/// The density handlers and the other value-only handlers do not call UpdateControls.
		/// Layout and picture keep their old state until one of the four re-layout handlers or an
		/// upload refresh runs.
		/// </summary>
		private void sgTextBoxDensity1_ValueChanged(object sender, System.EventArgs e)
		{
			sgTextBoxDensity1.OnValueChanged();
			downloadRequired = true;
		}

		private void sgTextBoxDensity2_ValueChanged(object sender, System.EventArgs e)
		{
			sgTextBoxDensity2.OnValueChanged();
			downloadRequired = true;
		}

		private void ApplicationPageBar80_Resize(object sender, System.EventArgs e)
		{
			// The progress graphic is redrawn for the new width. The constructor keeps a minimum
			// size for it.
			showProgressStep();
		}

		private void sgTextBoxUnitName_ValueChanged(object sender, System.EventArgs e)
		{
			sgTextBoxUnitName.OnValueChanged();
			downloadRequired = true;
			UpdateControls();
		}

		private void sgDropdownListBaseUnit_ValueChanged(object sender, System.EventArgs e)
		{
			sgDropdownListBaseUnit.OnValueChanged();
			downloadRequired = true;
		}

		private void sgTextBoxBaseFactor_ValueChanged(object sender, System.EventArgs e)
		{
			sgTextBoxBaseFactor.OnValueChanged();
			downloadRequired = true;
		}

		private void sgTextBoxDensityLevel_ValueChanged(object sender, System.EventArgs e)
		{
			sgTextBoxDensityLevel.OnValueChanged();
			downloadRequired = true;
		}

		private void sgDropdownListPressureUnit_ValueChanged(object sender, System.EventArgs e)
		{
			sgDropdownListPressureUnit.OnValueChanged();
			downloadRequired = true;

		}
	}
}
