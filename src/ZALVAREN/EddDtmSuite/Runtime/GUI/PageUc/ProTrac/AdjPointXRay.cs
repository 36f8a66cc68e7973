/*
 * Shows and edits the X-ray count-rate adjustment of a device, binding each control to a devData
 * variable and marking each edit with SetOfflineChanged. AddInitialisation loads every value, then
 * recolours the fields, fills the threshold labels and sets which output controls are visible. A
 * background rate comes either from typed entry or from the collect button, whose request returns
 * through ServiceCallback. Either way it lands in XRayAdjustCountRateMin, after which
 * SetCurrentAdjust mirrors it to the 4 mA field and, in mode 0, derives the 20 mA rate. The two
 * sigma coefficients feed SetCoeffInfo, which turns the background rate into the displayed count
 * thresholds.
 */
using System;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
  /// <summary>
  /// Page built on specialPagePict; it reads and writes values through the inherited devData, takes
  /// texts from dictionary and tags collection requests with pg.Name.
  /// </summary>
  public class AdjPointXRay : specialPagePict
  {
    /// <summary>
    /// Starts a count-rate collection; it is enabled at load only when online and is re-enabled by
    /// ServiceCallback after a matching reply.
    /// </summary>
    private Button cmdGetMinCounts;
    /// <summary>
    /// Adjust mode bound to XRayAdjustMode, with ids 0 and 1; id 0 locks the 20 mA field to a
    /// derived value.
    /// </summary>
    private sgControls.sgDropdownList sgTypeList;
    /// <summary>
    /// Editable source of XRayAdjustCountRateMin, the background rate.
    /// </summary>
    private sgControls.sgTextBox sgBackgroundCountsMin;
    private sgControls.sgLabel sgLabelOutput;
    /// <summary>
    /// Coefficient S1, bound to XRaySigmaCoeffMax.
    /// </summary>
    private sgControls.sgTextBox sgXRayCoeffMax;
    /// <summary>
    /// Coefficient S2, bound to XRaySigmaCoeffMin.
    /// </summary>
    private sgControls.sgTextBox sgXRayCoeffMin;
    private sgControls.sgLabel sgXRayCoeffLabel;
    /// <summary>
    /// Display of XRayAdjustCountRateMin as the 4 mA point, refreshed by SetCurrentAdjust.
    /// </summary>
    private sgControls.sgTextBox sgCountsMin;
    /// <summary>
    /// The 20 mA point, bound to XRayAdjustCountRateMax.
    /// </summary>
    private sgControls.sgTextBox sgCountsMax;
    private sgControls.sgLabel sgCountsMinInfo;
    /// <summary>
    /// The two info labels show the thresholds computed in SetCoeffInfo.
    /// </summary>
    private sgControls.sgLabel sgCoeffMaxInfo;
    private sgControls.sgLabel sgCoeffMinInfo;

    /// <summary>
    /// Dispose releases this container only when it is not null.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public AdjPointXRay()
    {
      // Only creates and lays out controls; device values are loaded later in AddInitialisation.
      InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Erstellter Code
    /// <summary>
    /// Adds all controls to panelParameter between SuspendLayout and ResumeLayout and wires their
    /// events. The sigma fields have their own Enter handlers, and every other input shares
    /// sgField_Enter. AddInitialisation or SetCoeffInfo overwrites each label set here.
    /// </summary>
    private void InitializeComponent()
    {
      this.sgBackgroundCountsMin = new sgControls.sgTextBox();
      this.cmdGetMinCounts = new System.Windows.Forms.Button();
      this.sgCountsMin = new sgControls.sgTextBox();
      this.sgXRayCoeffMax = new sgControls.sgTextBox();
      this.sgTypeList = new sgControls.sgDropdownList();
      this.sgLabelOutput = new sgControls.sgLabel();
      this.sgXRayCoeffLabel = new sgControls.sgLabel();
      this.sgXRayCoeffMin = new sgControls.sgTextBox();
      this.sgCountsMax = new sgControls.sgTextBox();
      this.sgCountsMinInfo = new sgControls.sgLabel();
      this.sgCoeffMaxInfo = new sgControls.sgLabel();
      this.sgCoeffMinInfo = new sgControls.sgLabel();
      this.panelParameter.SuspendLayout();
      this.panelParameter.Controls.Add(this.sgCoeffMinInfo);
      this.panelParameter.Controls.Add(this.sgCoeffMaxInfo);
      this.panelParameter.Controls.Add(this.sgCountsMinInfo);
      this.panelParameter.Controls.Add(this.sgCountsMax);
      this.panelParameter.Controls.Add(this.sgXRayCoeffMin);
      this.panelParameter.Controls.Add(this.sgXRayCoeffLabel);
      this.panelParameter.Controls.Add(this.sgLabelOutput);
      this.panelParameter.Controls.Add(this.sgTypeList);
      this.panelParameter.Controls.Add(this.sgXRayCoeffMax);
      this.panelParameter.Controls.Add(this.sgCountsMin);
      this.panelParameter.Controls.Add(this.cmdGetMinCounts);
      this.panelParameter.Controls.Add(this.sgBackgroundCountsMin);
      this.panelParameter.Name = "panelParameter";
      this.pnlHd.Name = "pnlHd";
      this.lblHdInfo.Name = "lblHdInfo";
      this.lblHd.Name = "lblHd";
      this.panelPict.Name = "panelPict";
      this.pictureHeader.Name = "pictureHeader";
      // 
      // sgBackgroundCountsMin
      // 
      this.sgBackgroundCountsMin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
      this.sgBackgroundCountsMin.CurrentUnit = "";
      this.sgBackgroundCountsMin.CurrentValue = null;
      this.sgBackgroundCountsMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ES_small;
      this.sgBackgroundCountsMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.F_2;
      this.sgBackgroundCountsMin.FormatInfo = 0;
      this.sgBackgroundCountsMin.HelpLink = null;
      this.sgBackgroundCountsMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I_1;
      this.sgBackgroundCountsMin.Label = "std val";
      this.sgBackgroundCountsMin.Location = new System.Drawing.Point(6, 18);
      this.sgBackgroundCountsMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgBackgroundCountsMin.MeasValueStatusSymbolInfo = "";
      this.sgBackgroundCountsMin.Name = "sgBackgroundCountsMin";
      this.sgBackgroundCountsMin.Readonly = false;
      this.sgBackgroundCountsMin.Size = new System.Drawing.Size(408, 24);
      this.sgBackgroundCountsMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgBackgroundCountsMin.TabIndex = 2;
      this.sgBackgroundCountsMin.ToolTip = null;
      this.sgBackgroundCountsMin.ToolTipStatus = null;
      this.sgBackgroundCountsMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
      this.sgBackgroundCountsMin.Enter += new System.EventHandler(this.sgField_Enter);
      this.sgBackgroundCountsMin.ValueChanged += new System.EventHandler(this.sgBackgroundCountsMin_ValueChanged);
      // 
      // cmdGetMinCounts
      // 
      this.cmdGetMinCounts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cmdGetMinCounts.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cmdGetMinCounts.Location = new System.Drawing.Point(306, 18);
      this.cmdGetMinCounts.Name = "cmdGetMinCounts";
      this.cmdGetMinCounts.Size = new System.Drawing.Size(168, 24);
      this.cmdGetMinCounts.TabIndex = 5;
      this.cmdGetMinCounts.Text = "Determine pulse rate";
      this.cmdGetMinCounts.Click += new System.EventHandler(this.cmdGetMinCounts_Click);
      // 
      // sgCountsMin
      // 
      this.sgCountsMin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
      this.sgCountsMin.CurrentUnit = "";
      this.sgCountsMin.CurrentValue = null;
      this.sgCountsMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ES_small;
      this.sgCountsMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.F_2;
      this.sgCountsMin.FormatInfo = 0;
      this.sgCountsMin.HelpLink = null;
      this.sgCountsMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I_2;
      this.sgCountsMin.Label = "std val";
      this.sgCountsMin.Location = new System.Drawing.Point(6, 210);
      this.sgCountsMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgCountsMin.MeasValueStatusSymbolInfo = "";
      this.sgCountsMin.Name = "sgCountsMin";
      this.sgCountsMin.Readonly = false;
      this.sgCountsMin.Size = new System.Drawing.Size(408, 24);
      this.sgCountsMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgCountsMin.TabIndex = 6;
      this.sgCountsMin.ToolTip = null;
      this.sgCountsMin.ToolTipStatus = null;
      this.sgCountsMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
      this.sgCountsMin.Enter += new System.EventHandler(this.sgField_Enter);
      this.sgCountsMin.ValueChanged += new System.EventHandler(this.sgCountsMax_ValueChanged);
      // 
      // sgXRayCoeffMax
      // 
      this.sgXRayCoeffMax.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
      this.sgXRayCoeffMax.CurrentUnit = "";
      this.sgXRayCoeffMax.CurrentValue = null;
      this.sgXRayCoeffMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ES_small;
      this.sgXRayCoeffMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.F_2;
      this.sgXRayCoeffMax.FormatInfo = 0;
      this.sgXRayCoeffMax.HelpLink = null;
      this.sgXRayCoeffMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I_2;
      this.sgXRayCoeffMax.Label = "std val";
      this.sgXRayCoeffMax.Location = new System.Drawing.Point(6, 78);
      this.sgXRayCoeffMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgXRayCoeffMax.MeasValueStatusSymbolInfo = "";
      this.sgXRayCoeffMax.Name = "sgXRayCoeffMax";
      this.sgXRayCoeffMax.Readonly = false;
      this.sgXRayCoeffMax.Size = new System.Drawing.Size(408, 24);
      this.sgXRayCoeffMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgXRayCoeffMax.TabIndex = 8;
      this.sgXRayCoeffMax.ToolTip = null;
      this.sgXRayCoeffMax.ToolTipStatus = null;
      this.sgXRayCoeffMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
      this.sgXRayCoeffMax.Enter += new System.EventHandler(this.sgXRayCoeffMax_Enter);
      this.sgXRayCoeffMax.ValueChanged += new System.EventHandler(this.sgXRayCoeffMax_ValueChanged);
      // 
      // sgTypeList
      // 
      this.sgTypeList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
      this.sgTypeList.CurrentValue = null;
      this.sgTypeList.CurrentValueId = -1;
      this.sgTypeList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ES_medium;
      this.sgTypeList.HelpLink = null;
      this.sgTypeList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I_2;
      this.sgTypeList.Label = "Typ";
      this.sgTypeList.Location = new System.Drawing.Point(6, 180);
      this.sgTypeList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgTypeList.MeasValueStatusSymbolInfo = "";
      this.sgTypeList.Name = "sgTypeList";
      this.sgTypeList.Size = new System.Drawing.Size(408, 24);
      this.sgTypeList.Sorted = false;
      this.sgTypeList.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgTypeList.TabIndex = 11;
      this.sgTypeList.ToolTip = null;
      this.sgTypeList.ToolTipStatus = null;
      this.sgTypeList.Enter += new System.EventHandler(this.sgField_Enter);
      this.sgTypeList.ValueChanged += new System.EventHandler(this.sgTypeList_ValueChanged);
      // 
      // sgLabelOutput
      // 
      this.sgLabelOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
      this.sgLabelOutput.HelpLink = null;
      this.sgLabelOutput.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I_1;
      this.sgLabelOutput.Label = "Abgleich für Stromausgang";
      this.sgLabelOutput.Location = new System.Drawing.Point(6, 150);
      this.sgLabelOutput.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgLabelOutput.MeasValueStatusSymbolInfo = "";
      this.sgLabelOutput.Name = "sgLabelOutput";
      this.sgLabelOutput.Size = new System.Drawing.Size(408, 24);
      this.sgLabelOutput.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgLabelOutput.TabIndex = 12;
      this.sgLabelOutput.ToolTip = null;
      this.sgLabelOutput.ToolTipStatus = null;
      // 
      // sgXRayCoeffLabel
      // 
      this.sgXRayCoeffLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
      this.sgXRayCoeffLabel.HelpLink = null;
      this.sgXRayCoeffLabel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I_1;
      this.sgXRayCoeffLabel.Label = "Abgleich für Stromausgang";
      this.sgXRayCoeffLabel.Location = new System.Drawing.Point(6, 48);
      this.sgXRayCoeffLabel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgXRayCoeffLabel.MeasValueStatusSymbolInfo = "";
      this.sgXRayCoeffLabel.Name = "sgXRayCoeffLabel";
      this.sgXRayCoeffLabel.Size = new System.Drawing.Size(408, 24);
      this.sgXRayCoeffLabel.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgXRayCoeffLabel.TabIndex = 13;
      this.sgXRayCoeffLabel.ToolTip = null;
      this.sgXRayCoeffLabel.ToolTipStatus = null;
      // 
      // sgXRayCoeffMin
      // 
      this.sgXRayCoeffMin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
      this.sgXRayCoeffMin.CurrentUnit = "";
      this.sgXRayCoeffMin.CurrentValue = null;
      this.sgXRayCoeffMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ES_small;
      this.sgXRayCoeffMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.F_2;
      this.sgXRayCoeffMin.FormatInfo = 0;
      this.sgXRayCoeffMin.HelpLink = null;
      this.sgXRayCoeffMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I_2;
      this.sgXRayCoeffMin.Label = "std val";
      this.sgXRayCoeffMin.Location = new System.Drawing.Point(6, 108);
      this.sgXRayCoeffMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgXRayCoeffMin.MeasValueStatusSymbolInfo = "";
      this.sgXRayCoeffMin.Name = "sgXRayCoeffMin";
      this.sgXRayCoeffMin.Readonly = false;
      this.sgXRayCoeffMin.Size = new System.Drawing.Size(408, 24);
      this.sgXRayCoeffMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgXRayCoeffMin.TabIndex = 14;
      this.sgXRayCoeffMin.ToolTip = null;
      this.sgXRayCoeffMin.ToolTipStatus = null;
      this.sgXRayCoeffMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
      this.sgXRayCoeffMin.Enter += new System.EventHandler(this.sgXRayCoeffMin_Enter);
      this.sgXRayCoeffMin.ValueChanged += new System.EventHandler(this.sgXRayCoeffMin_ValueChanged);
      // 
      // sgCountsMax
      // 
      this.sgCountsMax.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
      this.sgCountsMax.CurrentUnit = "";
      this.sgCountsMax.CurrentValue = null;
      this.sgCountsMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ES_small;
      this.sgCountsMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.F_2;
      this.sgCountsMax.FormatInfo = 0;
      this.sgCountsMax.HelpLink = null;
      this.sgCountsMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I_2;
      this.sgCountsMax.Label = "std val";
      this.sgCountsMax.Location = new System.Drawing.Point(6, 240);
      this.sgCountsMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgCountsMax.MeasValueStatusSymbolInfo = "";
      this.sgCountsMax.Name = "sgCountsMax";
      this.sgCountsMax.Readonly = false;
      this.sgCountsMax.Size = new System.Drawing.Size(408, 24);
      this.sgCountsMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgCountsMax.TabIndex = 15;
      this.sgCountsMax.ToolTip = null;
      this.sgCountsMax.ToolTipStatus = null;
      this.sgCountsMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
      this.sgCountsMax.Enter += new System.EventHandler(this.sgField_Enter);
      this.sgCountsMax.ValueChanged += new System.EventHandler(this.sgCountsMax_ValueChanged);
      // 
      // sgCountsMinInfo
      // 
      this.sgCountsMinInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.sgCountsMinInfo.HelpLink = null;
      this.sgCountsMinInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I_0;
      this.sgCountsMinInfo.Label = "(entspricht Hintergrundstrahlung)";
      this.sgCountsMinInfo.Location = new System.Drawing.Point(318, 210);
      this.sgCountsMinInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgCountsMinInfo.MeasValueStatusSymbolInfo = "";
      this.sgCountsMinInfo.Name = "sgCountsMinInfo";
      this.sgCountsMinInfo.Size = new System.Drawing.Size(216, 24);
      this.sgCountsMinInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgCountsMinInfo.TabIndex = 16;
      this.sgCountsMinInfo.ToolTip = null;
      this.sgCountsMinInfo.ToolTipStatus = null;
      // 
      // sgCoeffMaxInfo
      // 
      this.sgCoeffMaxInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.sgCoeffMaxInfo.HelpLink = null;
      this.sgCoeffMaxInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I_0;
      this.sgCoeffMaxInfo.Label = "entspricht   xx ct/s";
      this.sgCoeffMaxInfo.Location = new System.Drawing.Point(318, 78);
      this.sgCoeffMaxInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgCoeffMaxInfo.MeasValueStatusSymbolInfo = "";
      this.sgCoeffMaxInfo.Name = "sgCoeffMaxInfo";
      this.sgCoeffMaxInfo.Size = new System.Drawing.Size(162, 24);
      this.sgCoeffMaxInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgCoeffMaxInfo.TabIndex = 17;
      this.sgCoeffMaxInfo.ToolTip = null;
      this.sgCoeffMaxInfo.ToolTipStatus = null;
      // 
      // sgCoeffMinInfo
      // 
      this.sgCoeffMinInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.sgCoeffMinInfo.HelpLink = null;
      this.sgCoeffMinInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I_0;
      this.sgCoeffMinInfo.Label = "entspricht   xx ct/s";
      this.sgCoeffMinInfo.Location = new System.Drawing.Point(318, 108);
      this.sgCoeffMinInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
      this.sgCoeffMinInfo.MeasValueStatusSymbolInfo = "";
      this.sgCoeffMinInfo.Name = "sgCoeffMinInfo";
      this.sgCoeffMinInfo.Size = new System.Drawing.Size(162, 24);
      this.sgCoeffMinInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgCoeffMinInfo.TabIndex = 18;
      this.sgCoeffMinInfo.ToolTip = null;
      this.sgCoeffMinInfo.ToolTipStatus = null;
      // 
      // AdjPointXRay
      // 
      this.Name = "AdjPointXRay";
      this.Size = new System.Drawing.Size(540, 492);
      this.panelParameter.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Always returns true. The order is header and picture, then labels and values, then enable
    /// states, then status colours.
    /// </summary>
    protected override bool AddInitialisation()
    {
      this.minimalSize = new System.Drawing.Size(592, 490);
      // The argument is only passed to the online check further down.
      DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
      ProTracFunctions functions = new ProTracFunctions();

      // Header and info texts are looked up by the page's ids with the block number as a
      // parameter.
      SetHeader(dictionary.Text(pg.HeaderId, blockNo.ToString()), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
      initPicture(pg);
      showPicture();
      setHelpId(base.Controls);

      this.sgTypeList.Label = dictionary.Text("welsalio_sId_440");   // Typ
      // These ids are the mode values tested against 0 in the handlers and in SetCurrentAdjust.
      this.sgTypeList.Add(0, dictionary.Text("7804"));    // Anlage überwacht
      this.sgTypeList.Add(1, dictionary.Text("7805"));    // Prozessereignis

      this.sgBackgroundCountsMin.Label = dictionary.Text("welsalio_sId_198");   // Pulsrate - Hintergrundstrahlung
      // The background field and the 4 mA field both show the same variable,
      // XRayAdjustCountRateMin.
      this.sgBackgroundCountsMin.CurrentValue = devData.GetVariable("XRayAdjustCountRateMin").ValueStr;
      this.sgXRayCoeffLabel.Label = dictionary.Text("welsalio_sId_412");    // Grobempfindlichkeit
      this.sgCountsMax.Label = dictionary.Text("e24");      // Pulsrate Max
      this.sgXRayCoeffMax.Label = dictionary.Text("welsalio_sId_152");   // Sicherheitsabstand 1
      this.sgXRayCoeffMax.CurrentValue = devData.GetVariable("XRaySigmaCoeffMax").ValueStr;
      this.sgXRayCoeffMin.Label = dictionary.Text("welsalio_sId_153");   // Sicherheitsabstand 2
      this.sgXRayCoeffMin.CurrentValue = devData.GetVariable("XRaySigmaCoeffMin").ValueStr;

      this.sgLabelOutput.Label = dictionary.Text("welsalio_sId_507");       // 4 - 20 - mA - Abgleich
      // The mode must be set before the branch below, which reads CurrentValueId to choose how the
      // 20 mA field is filled.
      this.sgTypeList.CurrentValueId = devData.GetVariable("XRayAdjustMode").ValueInt;
      this.sgCountsMinInfo.Label = "(" + dictionary.Text("welsalio_sId_504") + ")";    // Pulsrate - Hintergrundstrahlung
      this.sgCountsMin.Label = dictionary.Text("welsalio_sId_505");     // Pulsrate - 4mA Abgleich
      this.sgCountsMin.CurrentValue = devData.GetVariable("XRayAdjustCountRateMin").ValueStr;
      this.sgCountsMax.Label = dictionary.Text("welsalio_sId_506");     //  Pulsrate - 20 mA Abgleich
      if (sgTypeList.CurrentValueId == 0)
      {
        // In mode 0 the 20 mA field shows the derived value of ten times the background and cannot
        // be edited. It is not written back here, so opening the page does not mark the variable
        // as changed.
        this.sgCountsMax.CurrentValue = (10 * devData.GetVariable("XRayAdjustCountRateMin").ValueInt).ToString();
        sgCountsMax.Enabled = false;
      }
      else
      {
        // Any other mode shows the stored 20 mA rate and lets the user edit it.
        this.sgCountsMax.CurrentValue = devData.GetVariable("XRayAdjustCountRateMax").ValueStr;
        sgCountsMax.Enabled = true;
      }
      // All three count-rate fields share this unit; the sigma fields get the literal "Sigma".
      string unit = DtmMethodsBase.UnitString("240", "VVO2"); //=ct/s
      this.sgBackgroundCountsMin.CurrentUnit = unit;
      this.sgCountsMin.CurrentUnit = unit;
      this.sgCountsMax.CurrentUnit = unit;
      this.sgXRayCoeffMin.CurrentUnit = "Sigma";
      this.sgXRayCoeffMax.CurrentUnit = "Sigma";

      this.cmdGetMinCounts.Text = dictionary.Text("welsalio_sId_297");        // Pulsrate ermitteln
      // Collecting the pulse rate needs a live device connection, so the button is enabled only
      // when the device is online.
      if (DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).IsOnline(arg))
        this.cmdGetMinCounts.Enabled = true;
      else
        this.cmdGetMinCounts.Enabled = false;

      // Only the Special user may edit the two sigma coefficients; everyone else sees them
      // read-only.
      if (context.DtmUser == DtmContext.DtmUsers.ServiceEbene2)
      {
        sgXRayCoeffMin.Enabled = true;
        sgXRayCoeffMax.Enabled = true;
      }
      else
      {
        sgXRayCoeffMin.Enabled = false;
        sgXRayCoeffMax.Enabled = false;
      }
      // The 4 mA rate always equals the background rate, so its field is display-only.
      this.sgCountsMin.Enabled = false;
      this.sgCountsMinInfo.Enabled = false;

      // This runs after every value is loaded, so the status colours and sigma labels reflect the
      // device data.
      updateStatus();
      SetCoeffInfo();
      // This is the only call, so output visibility is decided once per load.
      OutputVisible();

      return true;
    }

    #region OnValueChanged
    private void sgBackgroundCountsMin_ValueChanged(object sender, System.EventArgs e)
    {
      // An empty entry is ignored, so clearing the box neither writes the variable nor flags it as
      // changed.
      if (sgBackgroundCountsMin.CurrentValue != "")
      {
        sgBackgroundCountsMin.State = sgControls.State.Change;
        // The typed text is parsed to a double before it is stored.
        devData.GetVariable("XRayAdjustCountRateMin").ValueDbl = DtmMethodsBase.DoubleParse(sgBackgroundCountsMin.CurrentValue);
        devData.GetVariable("XRayAdjustCountRateMin").SetOfflineChanged();
        // Only the background field writes to XRayAdjustCountRateMin; sgCountsMin just mirrors it.
        // SetCurrentAdjust copies the new rate there and recomputes the derived 20 mA value.
        SetCurrentAdjust();

        // The variable is already written at this point, so SetCurrentAdjust and SetCoeffInfo both
        // read the new rate.
        OnParameterChanged(false);
        SetCoeffInfo();
      }
    }

    /// <summary>
    /// This handler is wired to both sgCountsMin and sgCountsMax, but it always reads and writes
    /// the 20 mA variable. sgCountsMin is kept disabled, so in practice only sgCountsMax raises it.
    /// </summary>
    private void sgCountsMax_ValueChanged(object sender, System.EventArgs e)
    {
      if (sgCountsMax.CurrentValue != "")
      {
        // The manual 20 mA rate is stored as a double, unlike the mode 0 path, which writes it as
        // text.
        devData.GetVariable("XRayAdjustCountRateMax").ValueDbl = DtmMethodsBase.DoubleParse(sgCountsMax.CurrentValue);
        devData.GetVariable("XRayAdjustCountRateMax").SetOfflineChanged();
        sgCountsMax.State = sgControls.State.Change;

        OnParameterChanged(false);
      }
    }

    /// <summary>
    /// Writes the new mode to the device first, then enforces the mode 0 lock.
    /// </summary>
    private void sgTypeList_ValueChanged(object sender, System.EventArgs e)
    {
      devData.GetVariable("XRayAdjustMode").ValueInt = sgTypeList.CurrentValueId;
      devData.GetVariable("XRayAdjustMode").SetOfflineChanged();
      if (sgTypeList.CurrentValueId == 0)
      {
        // In mode 0 the 20 mA point always follows as ten times the background rate, written back
        // to the device and locked. For example, a background of 50 ct/s gives 500 ct/s. ValueInt
        // is used, so a fractional rate is taken as an integer before the multiply.
        int v = 10 * devData.GetVariable("XRayAdjustCountRateMin").ValueInt;
        sgCountsMax.CurrentValue = v.ToString();
        devData.GetVariable("XRayAdjustCountRateMax").ValueStr = v.ToString();
        devData.GetVariable("XRayAdjustCountRateMax").SetOfflineChanged();
        sgCountsMax.Enabled = false;
      }
      else
      {
        sgCountsMax.Enabled = true;
      }
      sgTypeList.State = sgControls.State.Change;
      OnParameterChanged(false);
      // updateStatus recolours every field from the variable statuses, so the Change state set
      // above can be replaced by whatever the mode variable's status maps to.
      updateStatus();
    }
    #endregion

    // Button Pulsrate bestimmen
    private void cmdGetMinCounts_Click(object sender, System.EventArgs e)
    {
      // The page name goes into the request, and the reply carries it back. ServiceCallback uses
      // it to accept only results meant for this page.
      string afct = pg.Name.ToString();
      // The request is a single empty DataCollect element whose PageName attribute is the only
      // payload.
      System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
      xmlDoc.LoadXml("<DataCollect/>");
      System.Xml.XmlElement xmlNode = (System.Xml.XmlElement)xmlDoc.SelectSingleNode("DataCollect");
      xmlNode.SetAttribute("PageName", afct);
      string functionData = xmlDoc.InnerXml.ToString();

      // The button stays disabled until a measured result arrives in ServiceCallback, so that a
      // second collection cannot start while one is running.
      cmdGetMinCounts.Enabled = false;
      DoActions("GetCounts", functionData);
    }

    #region Events
    /// <summary>
    /// External parameter notifications only refresh the status colours.
    /// </summary>
    public override void OnParameterChanged()
    {
      updateStatus();
    }

    /// <summary>
    /// Status notifications are handled the same way.
    /// </summary>
    public override void OnParameterStatusChanged()
    {
      updateStatus();
    }
    #endregion

    #region Helper
    /// <summary>
    /// This maps each variable's status onto its control: defaultData and allDataLoaded show as normal, invalidModified
    /// as error, validModified as changed. Any other status leaves the control's state as it was.
    /// </summary>
    private void updateStatus()
    {
      // Each of the five blocks applies the same mapping to one variable/control pair; a newly
      // bound field needs its own block here.
      InstanceDataStatusTypes p = devData.GetVariable("XRayAdjustCountRateMin").Status;
      if (p == InstanceDataStatusTypes.defaultData || p == InstanceDataStatusTypes.allDataLoaded)
        sgBackgroundCountsMin.State = sgControls.State.Normal;
      else if (p == InstanceDataStatusTypes.invalidModified)
        sgBackgroundCountsMin.State = sgControls.State.Error;
      else if (p == InstanceDataStatusTypes.validModified)
        sgBackgroundCountsMin.State = sgControls.State.Change;

      p = devData.GetVariable("XRayAdjustCountRateMax").Status;
      if (p == InstanceDataStatusTypes.defaultData || p == InstanceDataStatusTypes.allDataLoaded)
        sgCountsMax.State = sgControls.State.Normal;
      else if (p == InstanceDataStatusTypes.invalidModified)
        sgCountsMax.State = sgControls.State.Error;
      else if (p == InstanceDataStatusTypes.validModified)
        sgCountsMax.State = sgControls.State.Change;

      p = devData.GetVariable("XRaySigmaCoeffMax").Status;
      if (p == InstanceDataStatusTypes.defaultData || p == InstanceDataStatusTypes.allDataLoaded)
        sgXRayCoeffMax.State = sgControls.State.Normal;
      else if (p == InstanceDataStatusTypes.invalidModified)
        sgXRayCoeffMax.State = sgControls.State.Error;
      else if (p == InstanceDataStatusTypes.validModified)
        sgXRayCoeffMax.State = sgControls.State.Change;

      p = devData.GetVariable("XRaySigmaCoeffMin").Status;
      if (p == InstanceDataStatusTypes.defaultData || p == InstanceDataStatusTypes.allDataLoaded)
        sgXRayCoeffMin.State = sgControls.State.Normal;
      else if (p == InstanceDataStatusTypes.invalidModified)
        sgXRayCoeffMin.State = sgControls.State.Error;
      else if (p == InstanceDataStatusTypes.validModified)
        sgXRayCoeffMin.State = sgControls.State.Change;

      // The mode dropdown is coloured from XRayAdjustMode like the text fields.
      p = devData.GetVariable("XRayAdjustMode").Status;
      if (p == InstanceDataStatusTypes.defaultData || p == InstanceDataStatusTypes.allDataLoaded)
        sgTypeList.State = sgControls.State.Normal;
      else if (p == InstanceDataStatusTypes.invalidModified)
        sgTypeList.State = sgControls.State.Error;
      else if (p == InstanceDataStatusTypes.validModified)
        sgTypeList.State = sgControls.State.Change;
    }
    #endregion

    #region Interfaces
    /// <summary>
    /// Only variable-access results are handled here; any other job type is acknowledged and
    /// ignored. Every path returns "1".
    /// </summary>
    public override string ServiceCallback(string messageType, CommServiceResult messageData)
    {
      // Die Result wird in der CommAccessGUI abgehandelt es kommen nur noch die Messwerte an.
      if (messageData.JobType != CommJob.JobTypes.dataCollect.ToString())
        return "1";

      if (messageData is CommServiceResult)
      {
        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
        // Setting XmlResolver to null stops the document from resolving external entities while
        // the device reply is loaded.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(messageData.SpecificData as string);
        System.Xml.XmlElement xmlNode = (System.Xml.XmlElement)xmlDoc.SelectSingleNode("DataCollect");
        // GetAttribute returns an empty string when the attribute is absent, so such a reply does
        // not match a page name that has text.
        string pageName = xmlNode.GetAttribute("PageName");
        // A result addressed to another page is ignored.
        if (pageName != pg.Name.ToString())
          return "1";

        // The collected count rate replaces the background value and goes through the same path as
        // a manual entry: it updates the variable, the 4 mA mirror, the derived 20 mA value and
        // the sigma labels.
        sgBackgroundCountsMin.CurrentValue = xmlNode.GetAttribute("CollectedCounts");
        sgBackgroundCountsMin.State = sgControls.State.Change;
        devData.GetVariable("XRayAdjustCountRateMin").ValueDbl = DtmMethodsBase.DoubleParse(sgBackgroundCountsMin.CurrentValue);
        devData.GetVariable("XRayAdjustCountRateMin").SetOfflineChanged();
        SetCurrentAdjust();
        SetCoeffInfo();
        OnParameterChanged(false);
        // The button comes back only on a reply for this page, so a reply for another page leaves
        // it disabled.
        cmdGetMinCounts.Enabled = true;
      }
      return "1";
    }
    #endregion

    #region Helper 2
    /// <summary>
    /// Rebuilds both threshold labels and reloads both sigma fields from the device, so it must run
    /// after any change to the background rate or a coefficient.
    /// </summary>
    private void SetCoeffInfo()
    {
      string unit = DtmMethodsBase.UnitString("240", "VVO2");
      double p = devData.GetVariable("XRayAdjustCountRateMin").ValueDbl;
      // Threshold S1 is the background rate plus S1 standard deviations, taking the counting noise
      // as the square root of the rate. For example, a background of 100 ct/s with S1 = 3 gives
      // 100 + 10 * 3 = 130 ct/s. If the rate is negative, Math.Sqrt returns NaN and the label
      // shows NaN.
      double m = Math.Sqrt(p) * devData.GetVariable("XRaySigmaCoeffMax").ValueDbl + p;
      // ToString("0") rounds to a whole count; for example, 131.62 is shown as 132.
      sgCoeffMaxInfo.Label = dictionary.Text("6098") + "      " + m.ToString("0") + " " + unit;    // entspricht
      // Threshold S2 uses the same formula with the S2 coefficient.
      m = Math.Sqrt(p) * devData.GetVariable("XRaySigmaCoeffMin").ValueDbl + p;
      sgCoeffMinInfo.Label = dictionary.Text("6098") + "      " + m.ToString("0") + " " + unit;    // entspricht
      // The S1 and S2 suffixes are added here, after the plain labels set at load.
      sgXRayCoeffMax.Label = dictionary.Text("welsalio_sId_152") + " (S1)";
      sgXRayCoeffMax.CurrentValue = devData.GetVariable("XRaySigmaCoeffMax").ValueStr;
      sgXRayCoeffMin.Label = dictionary.Text("welsalio_sId_153") + " (S2)";
      sgXRayCoeffMin.CurrentValue = devData.GetVariable("XRaySigmaCoeffMin").ValueStr;
    }

    /// <summary>
    /// Called after XRayAdjustCountRateMin has been written, from the background handler and from
    /// ServiceCallback.
    /// </summary>
    private void SetCurrentAdjust()
    {
      sgCountsMin.CurrentValue = devData.GetVariable("XRayAdjustCountRateMin").ValueStr;
      sgCountsMin.State = sgControls.State.Change;
      if (sgTypeList.CurrentValueId == 0)
      {
        // This keeps the locked 20 mA value in step with a new background rate in mode 0. Without
        // it, the 20 mA value would keep the factor-10 result of the old rate.
        int v = 10 * devData.GetVariable("XRayAdjustCountRateMin").ValueInt;
        sgCountsMax.CurrentValue = v.ToString();
        sgCountsMax.State = sgControls.State.Change;
        // Writes the same text as v, so the device and the field hold identical values.
        devData.GetVariable("XRayAdjustCountRateMax").ValueStr = sgCountsMax.CurrentValue;
        devData.GetVariable("XRayAdjustCountRateMax").SetOfflineChanged();
      }
    }

    /// <summary>
    /// An empty entry is skipped, as in the other value handlers.
    /// </summary>
    private void sgXRayCoeffMax_ValueChanged(object sender, System.EventArgs e)
    {
      if (sgXRayCoeffMax.CurrentValue != "")
      {
        // The coefficient is stored as the entered text. SetCoeffInfo then reads it back as a
        // double to recompute the threshold labels.
        devData.GetVariable("XRaySigmaCoeffMax").ValueStr = sgXRayCoeffMax.CurrentValue;
        devData.GetVariable("XRaySigmaCoeffMax").SetOfflineChanged();
        OnParameterChanged(false);
        sgXRayCoeffMax.State = sgControls.State.Change;
        SetCoeffInfo();
      }
    }

    private void sgXRayCoeffMin_ValueChanged(object sender, System.EventArgs e)
    {
      if (sgXRayCoeffMin.CurrentValue != "")
      {
        // Same path as S1: the text is stored, flagged and then used to recompute the labels.
        devData.GetVariable("XRaySigmaCoeffMin").ValueStr = sgXRayCoeffMin.CurrentValue;
        devData.GetVariable("XRaySigmaCoeffMin").SetOfflineChanged();
        OnParameterChanged(false);
        sgXRayCoeffMin.State = sgControls.State.Change;
        SetCoeffInfo();
      }
    }

    /// <summary>
    /// Any value of XRaySlaveOutput other than 1 hides the current-output controls.
    /// </summary>
    private void OutputVisible()
    {
      bool v = false;
      // The current-output adjustment controls appear only when XRaySlaveOutput is 1.
      if (devData.GetVariable("XRaySlaveOutput").ValueInt == 1)
        v = true;

      sgLabelOutput.Visible = v;
      sgTypeList.Visible = v;
      sgCountsMin.Visible = v;
      sgCountsMax.Visible = v;
      // The background field, the sigma fields and the threshold labels stay visible whatever this
      // flag is.
      sgCountsMinInfo.Visible = v;
    }
    #endregion

    #region Bild-Handling
    private void sgField_Enter(object sender, System.EventArgs e)
    {
      // General fields pass an empty key; only the two sigma fields pass their variable name.
      showPicture("");
    }

    private void sgXRayCoeffMax_Enter(object sender, System.EventArgs e)
    {
      // The key is the variable name of the focused coefficient.
      showPicture("XRaySigmaCoeffMax");
    }

    private void sgXRayCoeffMin_Enter(object sender, System.EventArgs e)
    {
      showPicture("XRaySigmaCoeffMin");
    }
    #endregion
  }
}
