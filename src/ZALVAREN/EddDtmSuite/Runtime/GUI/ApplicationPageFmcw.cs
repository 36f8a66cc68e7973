/*
 * Drives one wizard page for application settings: two sets of dropdowns, one for solids and one
 * for liquids, plus a measuring-end text box, each bound by name to a device variable. initPage
 * sets up help, labels, the progress bar and control positions. If the device can be reached, it
 * then uploads the variables that are not yet synchronized while navigation is blocked.
 * CallbackMessage refreshes the controls and lifts the block when that upload ends. Any edit sets
 * downloadRequired, which StartAsynchronousAction uses to send the instance data. CallbackMessage
 * then reports the download result to the navigator through onAsyncActionFinished.
 */
#region Using Directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// This page allows the user to configure the application (medium, application type, vessel)...
  /// </summary>
  public class ApplicationPageFmcw : AssistentPageBase
  {
    #region Variables concerning the design

    internal static int marginLeft = 30;

    #endregion

    /// <summary>
    /// Set to true by every value-change handler below; StartAsynchronousAction downloads only
    /// while this is true and communication is possible.
    /// </summary>
    private bool downloadRequired = false;  
    private System.Windows.Forms.PictureBox pictureBoxApp;
    private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelHeader;
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgDropdownListAppSolids;
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgDropdownListMediumSolids;
    private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteLocked;
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgDropdownListVesselBottomSolids;
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxMeasureEnd;
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgDropdownListVesselBottomLiquids;
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgDropdownListAppLiquids;
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgDropdownListMediumLiquids;
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgDropdownListVesselTopLiquids;
    /// <summary>
    /// Created in initPage and read by doHelp, so help cannot be shown before the page has been
    /// initialized.
    /// </summary>
    protected HelpProvider hp;

    /// <summary>
    /// The base constructor runs first, then the designer controls are built, then minimumSize is
    /// set to 720 by 300.
    /// </summary>
    public ApplicationPageFmcw() : base()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      //
      // minimum size for error message header
      //
      minimumSize = new Size(720, 300);
    }

    #region Designer generated code (Windows Form Designer)

    /// <summary>
    /// Required method for designer support - do not modify.
    /// The contents of this method must not be changed by the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ApplicationPageFmcw));
      this.pictureBoxApp = new System.Windows.Forms.PictureBox();
      this.sgLabelHeader = new sgLabel();
      this.sgDropdownListAppSolids = new sgDropdownListAssistent();
      this.sgDropdownListMediumSolids = new sgDropdownListAssistent();
      this.sgNoteLocked = new sgNote();
      this.sgDropdownListVesselBottomSolids = new sgDropdownListAssistent();
      this.sgTextBoxMeasureEnd = new sgTextBoxAssistent();
      this.sgDropdownListVesselBottomLiquids = new sgDropdownListAssistent();
      this.sgDropdownListAppLiquids = new sgDropdownListAssistent();
      this.sgDropdownListMediumLiquids = new sgDropdownListAssistent();
      this.sgDropdownListVesselTopLiquids = new sgDropdownListAssistent();
      this.panelPicture.SuspendLayout();
      this.panelPicture.Controls.Add(this.pictureBoxApp);
      this.panelPicture.Controls.Add(this.sgDropdownListVesselTopLiquids);
      this.panelPicture.Controls.Add(this.sgDropdownListVesselBottomLiquids);
      this.panelPicture.Controls.Add(this.sgDropdownListAppLiquids);
      this.panelPicture.Controls.Add(this.sgDropdownListMediumLiquids);
      this.panelPicture.Controls.Add(this.sgTextBoxMeasureEnd);
      this.panelPicture.Controls.Add(this.sgDropdownListVesselBottomSolids);
      this.panelPicture.Controls.Add(this.sgNoteLocked);
      this.panelPicture.Controls.Add(this.sgLabelHeader);
      this.panelPicture.Controls.Add(this.sgDropdownListAppSolids);
      this.panelPicture.Controls.Add(this.sgDropdownListMediumSolids);
      this.panelPicture.Name = "panelPicture";
      this.panelPicture.Size = new System.Drawing.Size(872, 576);
      this.panelPicture.Controls.SetChildIndex(this.sgDropdownListMediumSolids, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgDropdownListAppSolids, 0);
      this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgNoteLocked, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgDropdownListVesselBottomSolids, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgTextBoxMeasureEnd, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgDropdownListMediumLiquids, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgDropdownListAppLiquids, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgDropdownListVesselBottomLiquids, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgDropdownListVesselTopLiquids, 0);
      this.panelPicture.Controls.SetChildIndex(this.pictureBoxApp, 0);
      this.panelEdit.Location = new System.Drawing.Point(0, 608);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(872, 16);
      this.panelHeader.Name = "panelHeader";
      this.panelHeader.Size = new System.Drawing.Size(872, 32);
      this.labelHeader.Name = "labelHeader";
      this.lblHdInfo.Name = "lblHdInfo";
      this.vvoProgressBar1.Name = "vvoProgressBar1";
      this.vvoProgressBar1.Size = new System.Drawing.Size(872, 36);
      // 
      // pictureBoxApp
      // 
      this.pictureBoxApp.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxApp.Image")));
      this.pictureBoxApp.Location = new System.Drawing.Point(624, 104);
      this.pictureBoxApp.Name = "pictureBoxApp";
      this.pictureBoxApp.Size = new System.Drawing.Size(232, 192);
      this.pictureBoxApp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pictureBoxApp.TabIndex = 16;
      this.pictureBoxApp.TabStop = false;
      // 
      // sgLabelHeader
      // 
      this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.sgLabelHeader.HelpLink = null;
      this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
      this.sgLabelHeader.Label = "Anwendung";
      this.sgLabelHeader.Location = new System.Drawing.Point(8, 56);
      this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
      this.sgLabelHeader.Name = "sgLabelHeader";
      this.sgLabelHeader.Size = new System.Drawing.Size(552, 24);
      this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.visible;
      this.sgLabelHeader.TabIndex = 29;
      this.sgLabelHeader.ToolTip = null;
      this.sgLabelHeader.ToolTipStatus = null;
      // 
      // sgDropdownListAppSolids
      // 
      this.sgDropdownListAppSolids.CurrentValue = null;
      this.sgDropdownListAppSolids.CurrentValueId = -1;
      this.sgDropdownListAppSolids.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.medium;
      this.sgDropdownListAppSolids.HelpLink = null;
      this.sgDropdownListAppSolids.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
      this.sgDropdownListAppSolids.Label = "Anwendung";
      this.sgDropdownListAppSolids.Location = new System.Drawing.Point(8, 184);
      this.sgDropdownListAppSolids.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgDropdownListAppSolids.MeasValueStatusSymbolInfo = "";
      this.sgDropdownListAppSolids.Name = "sgDropdownListAppSolids";
      this.sgDropdownListAppSolids.Size = new System.Drawing.Size(616, 24);
      this.sgDropdownListAppSolids.Sorted = false;
      this.sgDropdownListAppSolids.State = ZALVAREN.EddDtmSuite.sgControls.State.visible;
      this.sgDropdownListAppSolids.TabIndex = 36;
      this.sgDropdownListAppSolids.ToolTip = null;
      this.sgDropdownListAppSolids.ToolTipStatus = null;
      this.sgDropdownListAppSolids.ValueChanged += new System.EventHandler(this.sgDropdownListAppSolids_ValueChanged);
      // 
      // sgDropdownListMediumSolids
      // 
      this.sgDropdownListMediumSolids.CurrentValue = null;
      this.sgDropdownListMediumSolids.CurrentValueId = -1;
      this.sgDropdownListMediumSolids.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.medium;
      this.sgDropdownListMediumSolids.HelpLink = null;
      this.sgDropdownListMediumSolids.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
      this.sgDropdownListMediumSolids.Label = "Mediumeigenschaften";
      this.sgDropdownListMediumSolids.Location = new System.Drawing.Point(8, 152);
      this.sgDropdownListMediumSolids.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgDropdownListMediumSolids.MeasValueStatusSymbolInfo = "";
      this.sgDropdownListMediumSolids.Name = "sgDropdownListMediumSolids";
      this.sgDropdownListMediumSolids.Size = new System.Drawing.Size(616, 24);
      this.sgDropdownListMediumSolids.Sorted = false;
      this.sgDropdownListMediumSolids.State = ZALVAREN.EddDtmSuite.sgControls.State.visible;
      this.sgDropdownListMediumSolids.TabIndex = 37;
      this.sgDropdownListMediumSolids.ToolTip = null;
      this.sgDropdownListMediumSolids.ToolTipStatus = null;
      this.sgDropdownListMediumSolids.ValueChanged += new System.EventHandler(this.sgDropdownListMediumSolids_ValueChanged);
      // 
      // sgNoteLocked
      // 
      this.sgNoteLocked.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.none;
      this.sgNoteLocked.HelpLink = null;
      this.sgNoteLocked.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent3;
      this.sgNoteLocked.Label = "Es wurden Einstellungen in den Spezialparametern vorgenommen. ... ";
      this.sgNoteLocked.Location = new System.Drawing.Point(8, 96);
      this.sgNoteLocked.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgNoteLocked.MeasValueStatusSymbolInfo = "";
      this.sgNoteLocked.Name = "sgNoteLocked";
      this.sgNoteLocked.Size = new System.Drawing.Size(624, 56);
      this.sgNoteLocked.State = ZALVAREN.EddDtmSuite.sgControls.State.visible;
      this.sgNoteLocked.TabIndex = 40;
      this.sgNoteLocked.ToolTip = null;
      this.sgNoteLocked.ToolTipStatus = null;
      // 
      // sgDropdownListVesselBottomSolids
      // 
      this.sgDropdownListVesselBottomSolids.CurrentValue = null;
      this.sgDropdownListVesselBottomSolids.CurrentValueId = -1;
      this.sgDropdownListVesselBottomSolids.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.medium;
      this.sgDropdownListVesselBottomSolids.HelpLink = null;
      this.sgDropdownListVesselBottomSolids.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
      this.sgDropdownListVesselBottomSolids.Label = "Behälterboden (Schüttgut)";
      this.sgDropdownListVesselBottomSolids.Location = new System.Drawing.Point(8, 216);
      this.sgDropdownListVesselBottomSolids.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgDropdownListVesselBottomSolids.MeasValueStatusSymbolInfo = "";
      this.sgDropdownListVesselBottomSolids.Name = "sgDropdownListVesselBottomSolids";
      this.sgDropdownListVesselBottomSolids.Size = new System.Drawing.Size(616, 24);
      this.sgDropdownListVesselBottomSolids.Sorted = false;
      this.sgDropdownListVesselBottomSolids.State = ZALVAREN.EddDtmSuite.sgControls.State.visible;
      this.sgDropdownListVesselBottomSolids.TabIndex = 43;
      this.sgDropdownListVesselBottomSolids.ToolTip = null;
      this.sgDropdownListVesselBottomSolids.ToolTipStatus = null;
      this.sgDropdownListVesselBottomSolids.ValueChanged += new System.EventHandler(this.sgDropdownListVesselBottomSolids_ValueChanged);
      // 
      // sgTextBoxMeasureEnd
      // 
      this.sgTextBoxMeasureEnd.CurrentUnit = "";
      this.sgTextBoxMeasureEnd.CurrentValue = null;
      this.sgTextBoxMeasureEnd.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.small;
      this.sgTextBoxMeasureEnd.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Dec5dec;
      this.sgTextBoxMeasureEnd.FormatInfo = 0;
      this.sgTextBoxMeasureEnd.HelpLink = null;
      this.sgTextBoxMeasureEnd.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
      this.sgTextBoxMeasureEnd.Label = "Behälterhöhe/Messbereich";
      this.sgTextBoxMeasureEnd.Location = new System.Drawing.Point(8, 248);
      this.sgTextBoxMeasureEnd.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgTextBoxMeasureEnd.MeasValueStatusSymbolInfo = "";
      this.sgTextBoxMeasureEnd.Name = "sgTextBoxMeasureEnd";
      this.sgTextBoxMeasureEnd.Readonly = false;
      this.sgTextBoxMeasureEnd.Size = new System.Drawing.Size(616, 24);
      this.sgTextBoxMeasureEnd.State = ZALVAREN.EddDtmSuite.sgControls.State.visible;
      this.sgTextBoxMeasureEnd.TabIndex = 45;
      this.sgTextBoxMeasureEnd.ToolTip = null;
      this.sgTextBoxMeasureEnd.ToolTipStatus = null;
      this.sgTextBoxMeasureEnd.ValueBackColor = System.Drawing.SystemColors.Window;
      this.sgTextBoxMeasureEnd.ValueForeColor = System.Drawing.SystemColors.ControlText;
      this.sgTextBoxMeasureEnd.ValueChanged += new System.EventHandler(this.sgTextBoxMeasureEnd_ValueChanged);
      // 
      // sgDropdownListVesselBottomLiquids
      // 
      this.sgDropdownListVesselBottomLiquids.CurrentValue = null;
      this.sgDropdownListVesselBottomLiquids.CurrentValueId = -1;
      this.sgDropdownListVesselBottomLiquids.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.medium;
      this.sgDropdownListVesselBottomLiquids.HelpLink = null;
      this.sgDropdownListVesselBottomLiquids.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
      this.sgDropdownListVesselBottomLiquids.Label = "behälterboden";
      this.sgDropdownListVesselBottomLiquids.Location = new System.Drawing.Point(8, 408);
      this.sgDropdownListVesselBottomLiquids.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgDropdownListVesselBottomLiquids.MeasValueStatusSymbolInfo = "";
      this.sgDropdownListVesselBottomLiquids.Name = "sgDropdownListVesselBottomLiquids";
      this.sgDropdownListVesselBottomLiquids.Size = new System.Drawing.Size(616, 24);
      this.sgDropdownListVesselBottomLiquids.Sorted = false;
      this.sgDropdownListVesselBottomLiquids.State = ZALVAREN.EddDtmSuite.sgControls.State.visible;
      this.sgDropdownListVesselBottomLiquids.TabIndex = 48;
      this.sgDropdownListVesselBottomLiquids.ToolTip = null;
      this.sgDropdownListVesselBottomLiquids.ToolTipStatus = null;
      this.sgDropdownListVesselBottomLiquids.ValueChanged += new System.EventHandler(this.sgDropdownListVesselBottomLiquids_ValueChanged);
      // 
      // sgDropdownListAppLiquids
      // 
      this.sgDropdownListAppLiquids.CurrentValue = null;
      this.sgDropdownListAppLiquids.CurrentValueId = -1;
      this.sgDropdownListAppLiquids.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.medium;
      this.sgDropdownListAppLiquids.HelpLink = null;
      this.sgDropdownListAppLiquids.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
      this.sgDropdownListAppLiquids.Label = "Anwendung";
      this.sgDropdownListAppLiquids.Location = new System.Drawing.Point(8, 344);
      this.sgDropdownListAppLiquids.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgDropdownListAppLiquids.MeasValueStatusSymbolInfo = "";
      this.sgDropdownListAppLiquids.Name = "sgDropdownListAppLiquids";
      this.sgDropdownListAppLiquids.Size = new System.Drawing.Size(616, 24);
      this.sgDropdownListAppLiquids.Sorted = false;
      this.sgDropdownListAppLiquids.State = ZALVAREN.EddDtmSuite.sgControls.State.visible;
      this.sgDropdownListAppLiquids.TabIndex = 46;
      this.sgDropdownListAppLiquids.ToolTip = null;
      this.sgDropdownListAppLiquids.ToolTipStatus = null;
      this.sgDropdownListAppLiquids.ValueChanged += new System.EventHandler(this.sgDropdownListAppLiquids_ValueChanged);
      // 
      // sgDropdownListMediumLiquids
      // 
      this.sgDropdownListMediumLiquids.CurrentValue = null;
      this.sgDropdownListMediumLiquids.CurrentValueId = -1;
      this.sgDropdownListMediumLiquids.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.medium;
      this.sgDropdownListMediumLiquids.HelpLink = null;
      this.sgDropdownListMediumLiquids.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
      this.sgDropdownListMediumLiquids.Label = "Mediumeigenschaften";
      this.sgDropdownListMediumLiquids.Location = new System.Drawing.Point(8, 312);
      this.sgDropdownListMediumLiquids.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgDropdownListMediumLiquids.MeasValueStatusSymbolInfo = "";
      this.sgDropdownListMediumLiquids.Name = "sgDropdownListMediumLiquids";
      this.sgDropdownListMediumLiquids.Size = new System.Drawing.Size(616, 24);
      this.sgDropdownListMediumLiquids.Sorted = false;
      this.sgDropdownListMediumLiquids.State = ZALVAREN.EddDtmSuite.sgControls.State.visible;
      this.sgDropdownListMediumLiquids.TabIndex = 47;
      this.sgDropdownListMediumLiquids.ToolTip = null;
      this.sgDropdownListMediumLiquids.ToolTipStatus = null;
      this.sgDropdownListMediumLiquids.ValueChanged += new System.EventHandler(this.sgDropdownListMediumLiquids_ValueChanged);
      // 
      // sgDropdownListVesselTopLiquids
      // 
      this.sgDropdownListVesselTopLiquids.CurrentValue = null;
      this.sgDropdownListVesselTopLiquids.CurrentValueId = -1;
      this.sgDropdownListVesselTopLiquids.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.medium;
      this.sgDropdownListVesselTopLiquids.HelpLink = null;
      this.sgDropdownListVesselTopLiquids.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
      this.sgDropdownListVesselTopLiquids.Label = "behälterdecke";
      this.sgDropdownListVesselTopLiquids.Location = new System.Drawing.Point(8, 376);
      this.sgDropdownListVesselTopLiquids.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgDropdownListVesselTopLiquids.MeasValueStatusSymbolInfo = "";
      this.sgDropdownListVesselTopLiquids.Name = "sgDropdownListVesselTopLiquids";
      this.sgDropdownListVesselTopLiquids.Size = new System.Drawing.Size(616, 24);
      this.sgDropdownListVesselTopLiquids.Sorted = false;
      this.sgDropdownListVesselTopLiquids.State = ZALVAREN.EddDtmSuite.sgControls.State.visible;
      this.sgDropdownListVesselTopLiquids.TabIndex = 49;
      this.sgDropdownListVesselTopLiquids.ToolTip = null;
      this.sgDropdownListVesselTopLiquids.ToolTipStatus = null;
      this.sgDropdownListVesselTopLiquids.ValueChanged += new System.EventHandler(this.sgDropdownListVesselTopLiquids_ValueChanged);
      // 
      // ApplicationPageFmcw
      // 
      this.BackColor = System.Drawing.Color.White;
      this.Name = "ApplicationPageFmcw";
      this.Size = new System.Drawing.Size(872, 624);
      this.Resize += new System.EventHandler(this.ApplicationPage_Resize);
      this.panelPicture.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Check entry in this page, is called from AssistentNavigator.
    /// </summary>
    /// <returns>true if plausibility is alright</returns>
    public override bool ValidatePage()
    {
      // This page has no plausibility checks, so it always clears the forward block and accepts.
      this.navigator.BlockStepForward = false;
      return true;
    }

    /// <summary>
    /// Initializes values in controls.
    /// </summary>
    protected override bool initPage()
    {
      // The help file is chosen by the current dictionary language. The F1 topic is bound to the
      // whole page, and help is shown only when PrivateDialogEnabled is set.
      this.hp = new HelpProvider();
      this.hp.HelpNamespace = arg.Context.GetHelpFile(arg.Dictionary.CurrentLanguage.ToString());
      this.hp.SetHelpNavigator(this, HelpNavigator.Topic);
      this.hp.SetHelpKeyword(this, "Anwendung.html");
      this.hp.SetShowHelp(this, arg.Context.PrivateDialogEnabled);

      this.labelHeader.Text = "Quick Setup VEGAPULS (Anwendungskonfiguration)";
      this.panelHeader.Visible = true;
      this.panelHeader.BackColor = System.Drawing.SystemColors.Control;
      // The edit panel is hidden and given zero height, so the picture panel, docked to fill,
      // takes the whole area under the header.
      this.panelEdit.Visible = false;
      this.panelPicture.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelPicture.BackColor = System.Drawing.Color.White;
      this.panelEdit.Height = 0;

      // labels
      this.sgNoteLocked.Label = this.arg.Dictionary.Text("dev1_sId_428");
      // The design-time labels are replaced by dictionary texts; the application header and both
      // application dropdowns share one text id.
      this.sgLabelHeader.Label = this.arg.Dictionary.Text("2224");
      this.sgDropdownListMediumSolids.Label = this.arg.Dictionary.Text("4503");
      this.sgDropdownListAppSolids.Label = this.arg.Dictionary.Text("2224");
      this.sgDropdownListVesselBottomSolids.Label = this.arg.Dictionary.Text("dev2_sId_229");
      this.sgDropdownListMediumLiquids.Label = this.arg.Dictionary.Text("4503");
      this.sgDropdownListAppLiquids.Label = this.arg.Dictionary.Text("2224");
      this.sgDropdownListVesselTopLiquids.Label = this.arg.Dictionary.Text("dev2_sId_231");
      this.sgDropdownListVesselBottomLiquids.Label = this.arg.Dictionary.Text("dev2_sId_229");
      this.sgTextBoxMeasureEnd.Label = this.arg.Dictionary.Text("dev2_sId_230");

      // init Progress Info
      this.InitProgressInfo(((SetupAssiNavigatorFmcw)this.navigator).MaxStep, ((SetupAssiNavigatorFmcw)this.navigator).CurrentStep, ((SetupAssiNavigatorFmcw)this.navigator).CurrentPageInfo);
      // Draws the progress bar from the step values just passed in; the Resize handler redraws it
      // again.
      this.showProgressStep();

      // initialize controls
      this.sgDropdownListAppSolids.Initialize("Application_ApplicationTypeSolids", this.arg);
      // The string passed to Initialize names the variable that each control shows and edits; the
      // same names reappear in the upload list below.
      this.sgDropdownListMediumSolids.Initialize("Application_MediumSolids", this.arg);
      this.sgDropdownListVesselBottomSolids.Initialize("Application_VesselBottomSolids", this.arg);
      this.sgDropdownListAppLiquids.Initialize("Application_ApplicationTypeLiquids", this.arg);
      this.sgDropdownListMediumLiquids.Initialize("Application_MediumLiquids", this.arg);
      this.sgDropdownListVesselTopLiquids.Initialize("Application_VesselTopLiquids", this.arg);
      this.sgDropdownListVesselBottomLiquids.Initialize("Application_VesselBottomLiquids", this.arg);
      this.sgTextBoxMeasureEnd.Initialize("Application_VesselHeight_MeasureEnd", this.arg);

      // The liquid controls are moved onto the rows of the solid controls, so both sets use the
      // same area. With the designer tops, the liquid medium goes to 152, the liquid application
      // to 184, the liquid top to 216 and the liquid bottom to 216 + 32 = 248.
      sgDropdownListMediumLiquids.Top = sgDropdownListMediumSolids.Top;
      sgDropdownListAppLiquids.Top = sgDropdownListAppSolids.Top;
      sgDropdownListVesselTopLiquids.Top = sgDropdownListVesselBottomSolids.Top;
      sgDropdownListVesselBottomLiquids.Top = sgDropdownListVesselBottomSolids.Top + 32;
      // Only for this device type is the text box pushed one row lower, to 248 + 32 = 280;
      // otherwise it keeps its designer top of 248.
      if (P3Functions.IsPuls64(arg.Context.DeviceTypeId)) sgTextBoxMeasureEnd.Top = sgDropdownListVesselBottomLiquids.Top + 32;

      // Fills the controls from the current variable values before any upload, so the page shows
      // the stored values right away.
      this.UpdateControls();
      this.showInfo();

      // upload not synchronized variables
      if (arg.Context.CommunicationPossible)
      {
        P3Functions fkt = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
        string result = "";
        // The comma-separated list adds the unit variable to the variables of this page.
        string varNames = "DeviceUnits_PhysicalValueUnit,Application_VesselHeight_MeasureEnd,";
        varNames += "Application_ApplicationTypeSolids,Application_MediumSolids,Application_VesselBottomSolids,";
        varNames += "Application_ApplicationTypeLiquids,Application_MediumLiquids,Application_VesselTopLiquids,Application_VesselBottomLiquids";
        // The list is filtered for this page; the upload starts only when something is left in it.
        varNames = fkt.ParameterListForPage(varNames, this.arg.Variables, this.arg.ParameterList, true);
        if (varNames != "")
        {
          // Block navigation in both directions while the upload runs. The upload callback
          // clears both flags again, so the user cannot leave the page while it runs.
          this.navigator.BlockStepForward = true;
          this.navigator.BlockStepBack = true;
          // Tells listeners that the block flags changed. The upload result arrives later through
          // CallbackMessage, and the string written back by onAction is not read here.
          this.onDataChanged();
          this.onAction("UploadNonSync", varNames, ref result);
        }
      }
      return true;
    }

    /// <summary>
    /// Callback message after end of action list
    /// </summary>
    /// <param name="messageType"></param>
    /// <param name="messageData"></param>
    /// <returns> dummy for derived classes</returns>
    public override string CallbackMessage(string messageType, object messageData)
    {
      // Only communication results are handled; any other message is ignored, and "1" is returned
      // in every case.
      if (messageData is CommServiceResult)
      {
        CommServiceResult csr = messageData as CommServiceResult;

        // Both upload job types are handled the same way.
        if (csr.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString()
          || csr.JobType == CommJob.JobTypes.uploadGui.ToString())
        {
          // Only a Success value of exactly 1 counts as success; any other value takes the failure
          // branch.
          if (csr.Success == 1)
          {
            this.UpdateControls();
            this.showInfo();
            this.navigator.BlockStepForward = false;
            this.navigator.BlockStepBack = false;
            this.onDataChanged();
          }
          else    // Upload failed!
          {
            // On failure the message box is shown, but both navigation blocks are still cleared,
            // so the page does not stay locked.
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_248"));
            this.navigator.BlockStepForward = false;
            this.navigator.BlockStepBack = false;
            this.onDataChanged();
          }
        }

        // After a download, the navigator is told the asynchronous step has finished.
        // On failure it is told so with a negative result.
        if (csr.JobType == CommJob.JobTypes.downloadGui.ToString())
        {
          // A download reports back to the navigator, which waits for the asynchronous step
          // started in StartAsynchronousAction.
          if (csr.Success == 1)
          {
            this.onAsyncActionFinished(true);
          }
          else    // Download failed!
          {
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_248"));
            this.onAsyncActionFinished(false);
          }
        }
      }
      return "1";
    }

    /// <summary>
    /// Startet download for changed settings.
    /// </summary>
    /// <returns>true if something is downloaded.</returns>
    public override bool StartAsynchronousAction()
    {
      // result stays empty when no download is started, so the method then returns false.
      string result = "";
      if (downloadRequired && arg.Context.CommunicationPossible)
      {
        // Only backward navigation is blocked here; forward movement is governed by the
        // navigator's own asynchronous handling.
        this.navigator.BlockStepBack = true;
        this.onDataChanged();

        DownloadRequestInfo dri = new DownloadRequestInfo();
        // The whole variable set is serialized into the request; DownloadAll and SynchronizedMode
        // are both switched off.
        dri.InstanceDataXml = arg.Variables.Serialize();
        dri.DownloadAll = false;
        dri.SynchronizedMode = false;

        this.onAction("Download", dri.Serialize(), ref result);
      }
      // Returns true only when onAction wrote "1" into result.
      return (result == "1");
    }

    #region Update local controls

    /// <summary>
    /// Pulls the current variable values into all eight controls, then shows or hides the lock note
    /// and regenerates the picture.
    /// </summary>
    private void UpdateControls()
    {
      this.sgDropdownListAppSolids.UpdateValue();
      this.sgDropdownListMediumSolids.UpdateValue();
      this.sgDropdownListVesselBottomSolids.UpdateValue();
      this.sgDropdownListAppLiquids.UpdateValue();
      this.sgDropdownListMediumLiquids.UpdateValue();
      this.sgDropdownListVesselTopLiquids.UpdateValue();
      this.sgDropdownListVesselBottomLiquids.UpdateValue();
      this.sgTextBoxMeasureEnd.UpdateValue();

      // A value of 0 hides the note; any other value shows it.
      if (arg.Variables.GetVariable("ApplicationLocked").ValueInt == 0)
      {
        this.sgNoteLocked.Visible = false;
      }
      else
      {
        this.sgNoteLocked.Visible = true;
      }
      this.showInfo();
    }

    #endregion

    #region Helper methods

    /// <summary>
    /// The progress display depends on the page size, so it is redrawn after every resize.
    /// </summary>
    private void ApplicationPage_Resize(object sender, EventArgs e)
    {
      this.showProgressStep();
    }

    /// <summary>
    /// Opens the given topic in the help file and with the help navigator that initPage set on hp.
    /// </summary>
    private void doHelp(object sender, string topic)
    {
      Help.ShowHelp(this, this.hp.HelpNamespace, this.hp.GetHelpNavigator(this), topic);
    }

    /// <summary>
    /// Shows picture depending on application settings
    /// </summary>
    private void showInfo()
    {
      // A new generator is fetched and initialized on every call, so the picture always reflects
      // the current variable values.
      this.pictGen = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.GetPictureGenerator("PictureGeneratorApplicFmcwAssistant");
      pictGen.Initialize(arg.Context.DtmPath + @"\Bitmaps\", this.viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
      pictureBoxApp.Image = pictGen.GetPicture("");
    }

    #endregion

    #region event handler for controls

    private void sgDropdownListAppSolids_ValueChanged(object sender, EventArgs e)
    {
      // OnValueChanged is called first so the new selection is stored before UpdateControls reads
      // the variables again.
      this.sgDropdownListAppSolids.OnValueChanged();
      this.downloadRequired = true;
      // Only the two application handlers and the solids medium handler call UpdateControls; the
      // other handlers only set the download flag, so the picture is not redrawn for those edits.
      this.UpdateControls();
    }

    private void sgDropdownListMediumSolids_ValueChanged(object sender, EventArgs e)
    {
      this.sgDropdownListMediumSolids.OnValueChanged();
      this.downloadRequired = true;
      UpdateControls();
    }

    private void sgTextBoxMeasureEnd_ValueChanged(object sender, EventArgs e)
    {
      this.sgTextBoxMeasureEnd.OnValueChanged();
      // A text box edit marks the page for download but does not refresh the other controls or the
      // picture.
      this.downloadRequired = true;
    }

    private void sgDropdownListVesselBottomSolids_ValueChanged(object sender, EventArgs e)
    {
      this.sgDropdownListVesselBottomSolids.OnValueChanged();
      this.downloadRequired = true;
    }

    private void sgDropdownListMediumLiquids_ValueChanged(object sender, EventArgs e)
    {
      this.sgDropdownListMediumLiquids.OnValueChanged();
      this.downloadRequired = true;
    }

    private void sgDropdownListAppLiquids_ValueChanged(object sender, EventArgs e)
    {
      this.sgDropdownListAppLiquids.OnValueChanged();
      this.downloadRequired = true;
      this.UpdateControls();
    }

    private void sgDropdownListVesselTopLiquids_ValueChanged(object sender, EventArgs e)
    {
      this.sgDropdownListVesselTopLiquids.OnValueChanged();
      this.downloadRequired = true;
    }

    private void sgDropdownListVesselBottomLiquids_ValueChanged(object sender, EventArgs e)
    {
      this.sgDropdownListVesselBottomLiquids.OnValueChanged();
      this.downloadRequired = true;
    }
    #endregion
  }
}
