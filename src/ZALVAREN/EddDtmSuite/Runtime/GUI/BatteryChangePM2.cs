/*
 * Builds a two-page battery-change wizard: a page where the user edits the battery capacity in
 * mAh, then a final page. BatteryChangeAssiNavigator produces the steps: getFirstStep yields
 * "batteryChange", getNextStep yields a last "batteryChangeFinal", and getPageControl maps each of
 * these step names to a page control. On the capacity page, initPage takes its header, picture and
 * note texts from the dictionary and context of arg and binds the text box to MaxBatteryCapacity.
 * Each edit is then forwarded through the ValueChanged handler.
 */
using System;
using System.ComponentModel;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// Summary description for BatteryChangePM2.
  /// </summary>
  public class BatteryChangePM2 : AssistentPageBase
  {
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Wizard page for entering the battery capacity, bound to the MaxBatteryCapacity variable.
    /// </summary>
    private sgTextBoxAssistent sgCapacity;
    private sgNote sgNote1;
    private System.Windows.Forms.PictureBox pictureHd;

    public BatteryChangePM2()
    {
      InitializeComponent();
    }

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
      this.sgCapacity = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
      this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
      this.pictureHd = new System.Windows.Forms.PictureBox();
      this.panelPicture.SuspendLayout();
      this.panelEdit.SuspendLayout();
      // 
      // panelPicture
      // 
      this.panelPicture.Controls.Add(this.pictureHd);
      this.panelPicture.Name = "panelPicture";
      this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
      this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
      // 
      // panelEdit
      // 
      this.panelEdit.Controls.Add(this.sgNote1);
      this.panelEdit.Controls.Add(this.sgCapacity);
      this.panelEdit.Location = new System.Drawing.Point(0, 232);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(592, 152);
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
      // vvoProgressBar1
      // 
      this.vvoProgressBar1.Name = "vvoProgressBar1";
      // 
      // sgCapacity
      // 
      this.sgCapacity.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      ((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)(this.sgCapacity)).CurrentUnit = "mAh";
      ((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)(this.sgCapacity)).CurrentValue = null;
      ((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)(this.sgCapacity)).EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
      ((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)(this.sgCapacity)).Format = ZALVAREN.EddDtmSuite.sgControls.Format.Scientific;
      ((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)(this.sgCapacity)).FormatInfo = 0;
      this.sgCapacity.HelpLink = null;
      ((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgCapacity)).Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.L1;
      this.sgCapacity.Label = "Kapazität";
      this.sgCapacity.Location = new System.Drawing.Point(40, 16);
      ((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgCapacity)).MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      ((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgCapacity)).MeasValueStatusSymbolInfo = "";
      this.sgCapacity.Name = "sgCapacity";
      ((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)(this.sgCapacity)).Readonly = false;
      this.sgCapacity.Size = new System.Drawing.Size(504, 24);
      ((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgCapacity)).State = ZALVAREN.EddDtmSuite.sgControls.State.Valid;
      this.sgCapacity.TabIndex = 0;
      this.sgCapacity.ToolTip = null;
      this.sgCapacity.ToolTipStatus = null;
      ((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)(this.sgCapacity)).ValueBackColor = System.Drawing.SystemColors.Window;
      ((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)(this.sgCapacity)).ValueForeColor = System.Drawing.SystemColors.ControlText;
      this.sgCapacity.ValueChanged += new System.EventHandler(this.sgCapacity_ValueChanged);
      // 
      // sgNote1
      // 
      this.sgNote1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.sgNote1.ErrorTypes = ((ZALVAREN.EddDtmSuite.sgControls.ErrorType)(ZALVAREN.EddDtmSuite.sgControls.ErrorType.Message));
      this.sgNote1.HelpLink = null;
      this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.L0;
      this.sgNote1.Label = "uhuhihihioh";
      this.sgNote1.Location = new System.Drawing.Point(40, 48);
      this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgNote1.MeasValueStatusSymbolInfo = "";
      this.sgNote1.Name = "sgNote1";
      this.sgNote1.Size = new System.Drawing.Size(504, 88);
      this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Valid;
      this.sgNote1.TabIndex = 1;
      this.sgNote1.ToolTip = null;
      this.sgNote1.ToolTipStatus = null;
      // 
      // pictureHd
      // 
      this.pictureHd.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pictureHd.Location = new System.Drawing.Point(0, 36);
      this.pictureHd.Name = "pictureHd";
      this.pictureHd.Size = new System.Drawing.Size(592, 164);
      this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pictureHd.TabIndex = 2;
      this.pictureHd.TabStop = false;
      // 
      // BatteryChangePM2
      // 
      this.Name = "BatteryChangePM2";
      this.panelPicture.ResumeLayout(false);
      this.panelEdit.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Accepts the page unconditionally; the capacity entered is not range-checked here.
    /// </summary>
    public override bool  ValidatePage()
    {
      bool result = true;
      return result;
    }

    protected override bool initPage()
    {
       // The wizard window is kept at least 600 by 560 pixels while this page is shown.
       minimumSize = new System.Drawing.Size(600,560);

      // header text
      ShowHeader(arg.Dictionary.Text("176")+ "            (" + arg.Dictionary.Text("Welsalio_sId_160928_134820") + ")");

      // The picture is loaded from a path relative to the DTM installation directory given by the
      // context.
      pictureHd.Image = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgPMOBILE2_PowerManagement.png");
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.Plicsmobile2Functions fkt = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.Plicsmobile2Functions;

      // The binding must be set before UpdateValue, which loads the current value into the box.
      sgCapacity.Initialize("MaxBatteryCapacity", arg);
      sgNote1.Label = arg.Dictionary.Text("Welsalio_sId_160928_135346");

      sgCapacity.UpdateValue();

            // Reapplied after UpdateValue, so the box shows "mAh" once the stored value has been
            // loaded.
            sgCapacity.CurrentUnit = "mAh";

      return true;
    }

    /// <summary>
    /// Wired to the text box's ValueChanged event in InitializeComponent.
    /// </summary>
    private void sgCapacity_ValueChanged(object sender, EventArgs e)
    {
      // Passes edits on to the bound variable.
      sgCapacity.OnValueChanged();
    }

  }

  /// <summary>
  /// Two-step wizard: the capacity page, then the final page.
  /// </summary>
  public class BatteryChangeAssiNavigator : AssiNavigator
  {
    private DtmMethodArgument arg;

    public BatteryChangeAssiNavigator(DtmMethodArgument assiData, string assistentType):base(assiData, assistentType)
    {
      this.arg = assiData;
      this.picturePanelHeight = 200;
    }
    #region >>> BaseDialog functions ------------------------------------------------------
    protected override DeviceDescription.AssiStep getFirstStep(object assiData)
    {
      // Refreshes arg from the data passed in; if that data is not a DtmMethodArgument, the as
      // cast leaves arg null.
      this.arg = assiData as DtmMethodArgument;
      DeviceDescription.AssiStep result = null;
      this.labelId = "Welsalio_sId_160928_134739";
      // The first step has number 1, no page definition, and the navigator's block number as a
      // string.
      result = new DeviceDescription.AssiStep("batteryChange", 1, null, this.blockNo.ToString());
      return result;
    }

    protected override DeviceDescription.AssiStep getNextStep(object assiData)
    {
      // Whatever the current step, the next one is the final page, which ends the wizard.
      DeviceDescription.AssiStep result = new DeviceDescription.AssiStep("batteryChangeFinal", this.CurrentStep.No + 1, null, this.blockNo.ToString());
      result.LastStep = true;
      return result;
    }

    protected override int MaxSteps
    {
      get{ return 1; }
    }

    public override IPageInterface getPageControl()
    {
      // Page controls are chosen only by step name, so a renamed step in getFirstStep or
      // getNextStep must be renamed here too.
      switch(this.CurrentStep.Name)
      {
        case "batteryChange":
          return new BatteryChangePM2();			
        case "batteryChangeFinal":
          return new MetFinal();			
        default:
          // An unknown step name yields no page control.
          return null;
      }
    }
    #endregion -----------------------------------------------------------------------------
  }
}
