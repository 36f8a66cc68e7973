/*
 * Runs a vapor correction calculation on a device and lets the user edit the resulting correction
 * factor. AddInitialisation fills the labels from the dictionary, sets units from the PvUnit
 * variable, loads the stored factor and calls EnableCalculate to decide which inputs can be used.
 * The button builds a VaporCalc XML request from the reference counts, the entered actual value
 * and its unit number, and hands it to DoActions. ServiceCallback handles two kinds of result:
 * vaporCalculate results, which write the returned factor into the box and the device data, and
 * dynamic values, which show the live process value. Editing the factor by hand writes it straight
 * to the device data and marks it as changed offline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
  #region VaporPage

  /// <summary>
  /// Page dialog for vapor correction
  /// </summary>
  public class VaporCompCorrectionPage : specialPagePict
  {
    #region Content

    /// <summary>
    /// Read-only display of the live process value, filled by dynamic-value callbacks;
    /// AddInitialisation disables it.
    /// </summary>
    private sgTextBox sgDynProcessValue;
    /// <summary>
    /// The user's actual value: its text and unit go into the calculation request, and every change
    /// re-runs EnableCalculate.
    /// </summary>
    private sgTextBox sgActualValue;
    private sgButton sgButtonCalculate;
    /// <summary>
    /// Written from three places: device data at startup, a successful calculation result, and
    /// direct user edits.
    /// </summary>
    private sgTextBox sgTextBoxCalcFactor;
    private sgLabel sgLabelHd;
    private sgNote sgNoteInfo;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    #endregion

    #region Construction/Destruction

    /// <summary>
    /// Creates a new instance of this dialog page.
    /// </summary>
    public VaporCompCorrectionPage()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if (disposing)
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #endregion

    #region Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.sgActualValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
      this.sgDynProcessValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
      this.sgLabelHd = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
      this.sgButtonCalculate = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
      this.sgTextBoxCalcFactor = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
      this.sgNoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
      this.panelParameter.SuspendLayout();
      this.pnlHd.SuspendLayout();
      this.panelPict.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelParameter
      // 
      this.panelParameter.Controls.Add(this.sgNoteInfo);
      this.panelParameter.Controls.Add(this.sgTextBoxCalcFactor);
      this.panelParameter.Controls.Add(this.sgButtonCalculate);
      this.panelParameter.Controls.Add(this.sgLabelHd);
      this.panelParameter.Controls.Add(this.sgDynProcessValue);
      this.panelParameter.Controls.Add(this.sgActualValue);
      this.panelParameter.Name = "panelParameter";
      this.panelParameter.Size = new System.Drawing.Size(540, 310);
      // 
      // pnlHd
      // 
      this.pnlHd.Name = "pnlHd";
      this.pnlHd.Size = new System.Drawing.Size(540, 24);
      // 
      // lblHdInfo
      // 
      this.lblHdInfo.Name = "lblHdInfo";
      // 
      // lblHd
      // 
      this.lblHd.Name = "lblHd";
      // 
      // panelPict
      // 
      this.panelPict.Name = "panelPict";
      this.panelPict.Size = new System.Drawing.Size(540, 200);
      // 
      // pictureHeader
      // 
      this.pictureHeader.Name = "pictureHeader";
      this.pictureHeader.Size = new System.Drawing.Size(540, 200);
      // 
      // sgActualValue
      // 
      this.sgActualValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.sgActualValue.CurrentUnit = "";
      this.sgActualValue.CurrentValue = null;
      this.sgActualValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.m;
      this.sgActualValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FixedPt;
      this.sgActualValue.FormatInfo = 2;
      this.sgActualValue.HelpLink = null;
      this.sgActualValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
      this.sgActualValue.Label = "Tatsächlicher Prozesswert";
      this.sgActualValue.Location = new System.Drawing.Point(6, 198);
      this.sgActualValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.noValue;
      this.sgActualValue.MeasValueStatusSymbolInfo = "";
      this.sgActualValue.Name = "sgActualValue";
      this.sgActualValue.Readonly = false;
      this.sgActualValue.Size = new System.Drawing.Size(528, 24);
      this.sgActualValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgActualValue.TabIndex = 2;
      this.sgActualValue.ToolTip = null;
      this.sgActualValue.ToolTipStatus = null;
      this.sgActualValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
      this.sgActualValue.ValueChanged += new System.EventHandler(this.sgActualValue_ValueChanged);
      // 
      // sgDynProcessValue
      // 
      this.sgDynProcessValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.sgDynProcessValue.CurrentUnit = "";
      this.sgDynProcessValue.CurrentValue = null;
      this.sgDynProcessValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.m;
      this.sgDynProcessValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FixedPt;
      this.sgDynProcessValue.FormatInfo = 0;
      this.sgDynProcessValue.HelpLink = null;
      this.sgDynProcessValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
      this.sgDynProcessValue.Label = "Prozesswert";
      this.sgDynProcessValue.Location = new System.Drawing.Point(6, 168);
      this.sgDynProcessValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.noValue;
      this.sgDynProcessValue.MeasValueStatusSymbolInfo = "";
      this.sgDynProcessValue.Name = "sgDynProcessValue";
      this.sgDynProcessValue.Readonly = false;
      this.sgDynProcessValue.Size = new System.Drawing.Size(528, 24);
      this.sgDynProcessValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgDynProcessValue.TabIndex = 14;
      this.sgDynProcessValue.ToolTip = null;
      this.sgDynProcessValue.ToolTipStatus = null;
      this.sgDynProcessValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
      // 
      // sgLabelHd
      // 
      this.sgLabelHd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.sgLabelHd.HelpLink = null;
      this.sgLabelHd.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
      this.sgLabelHd.Label = "Schritt 1: ...";
      this.sgLabelHd.Location = new System.Drawing.Point(6, 6);
      this.sgLabelHd.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.noValue;
      this.sgLabelHd.MeasValueStatusSymbolInfo = "";
      this.sgLabelHd.Name = "sgLabelHd";
      this.sgLabelHd.Size = new System.Drawing.Size(528, 24);
      this.sgLabelHd.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgLabelHd.TabIndex = 16;
      this.sgLabelHd.ToolTip = null;
      this.sgLabelHd.ToolTipStatus = null;
      // 
      // sgButtonCalculate
      // 
      this.sgButtonCalculate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.sgButtonCalculate.ButtonText = "Korrektur ausführen";
      this.sgButtonCalculate.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.l;
      this.sgButtonCalculate.HelpLink = null;
      this.sgButtonCalculate.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
      this.sgButtonCalculate.Label = "";
      this.sgButtonCalculate.Location = new System.Drawing.Point(6, 228);
      this.sgButtonCalculate.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.noValue;
      this.sgButtonCalculate.MeasValueStatusSymbolInfo = "";
      this.sgButtonCalculate.Name = "sgButtonCalculate";
      this.sgButtonCalculate.Size = new System.Drawing.Size(528, 24);
      this.sgButtonCalculate.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgButtonCalculate.TabIndex = 19;
      this.sgButtonCalculate.ToolTip = null;
      this.sgButtonCalculate.ToolTipStatus = null;
      this.sgButtonCalculate.Click += new System.EventHandler(this.sgButtonCalculate_Click);
      // 
      // sgTextBoxCalcFactor
      // 
      this.sgTextBoxCalcFactor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.sgTextBoxCalcFactor.CurrentUnit = "";
      this.sgTextBoxCalcFactor.CurrentValue = null;
      this.sgTextBoxCalcFactor.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.m;
      this.sgTextBoxCalcFactor.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FixedPt;
      this.sgTextBoxCalcFactor.FormatInfo = 0;
      this.sgTextBoxCalcFactor.HelpLink = null;
      this.sgTextBoxCalcFactor.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
      this.sgTextBoxCalcFactor.Label = "Faktor für Dampfdichtekompensation";
      this.sgTextBoxCalcFactor.Location = new System.Drawing.Point(6, 258);
      this.sgTextBoxCalcFactor.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.noValue;
      this.sgTextBoxCalcFactor.MeasValueStatusSymbolInfo = "";
      this.sgTextBoxCalcFactor.Name = "sgTextBoxCalcFactor";
      this.sgTextBoxCalcFactor.Readonly = false;
      this.sgTextBoxCalcFactor.Size = new System.Drawing.Size(528, 24);
      this.sgTextBoxCalcFactor.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgTextBoxCalcFactor.TabIndex = 20;
      this.sgTextBoxCalcFactor.ToolTip = null;
      this.sgTextBoxCalcFactor.ToolTipStatus = null;
      this.sgTextBoxCalcFactor.ValueForeColor = System.Drawing.SystemColors.ControlText;
      this.sgTextBoxCalcFactor.ValueChanged += new System.EventHandler(this.sgTextBoxCalcFactor_ValueChanged);
      // 
      // sgNoteInfo
      // 
      this.sgNoteInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.sgNoteInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Info;
      this.sgNoteInfo.HelpLink = null;
      this.sgNoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
      this.sgNoteInfo.Label = "Dieser Schritt wird benötigt...";
      this.sgNoteInfo.Location = new System.Drawing.Point(6, 36);
      this.sgNoteInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.noValue;
      this.sgNoteInfo.MeasValueStatusSymbolInfo = "";
      this.sgNoteInfo.Name = "sgNoteInfo";
      this.sgNoteInfo.Size = new System.Drawing.Size(528, 126);
      this.sgNoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
      this.sgNoteInfo.TabIndex = 21;
      this.sgNoteInfo.ToolTip = null;
      this.sgNoteInfo.ToolTipStatus = null;
      // 
      // VaporCompCorrectionPage
      // 
      this.Name = "VaporCompCorrectionPage";
      this.Size = new System.Drawing.Size(540, 534);
      this.panelParameter.ResumeLayout(false);
      this.pnlHd.ResumeLayout(false);
      this.panelPict.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Add control and init values  after method initialisation
    /// </summary>
    /// <returns></returns>
    protected override bool AddInitialisation()
    {
      minimalSize = new System.Drawing.Size(450, 540);

      DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
      ProTracFunctions cvdd = new ProTracFunctions();

      SetHeader(dictionary.Text(pg.HeaderId, blockNo.ToString()), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
      initPicture(pg);
      showPicture();
      this.setHelpId(this.Controls);

      UnitList unitList = new UnitList(2);
      string unitCat = unitList.Unit(240);

      sgLabelHd.Label = dictionary.Text("welsalio_sId_121206_111918"); // Schritt 1: ...
      sgNoteInfo.Label = dictionary.Text("welsalio_sId_121206_112311"); // Dieser Schritt wird benötigt...

      sgDynProcessValue.Label = dictionary.Text("7688"); // Prozesswert
      // Both boxes start with the unit from PvUnit's integer code; dynamic-value callbacks later
      // replace it with the unit string the device reports.
      sgDynProcessValue.CurrentUnit = unitList.Unit(devData.GetVariable("PvUnit").ValueInt);
      sgActualValue.Label = dictionary.Text("welsalio_sId_110824_094305"); // Tatsächlicher Prozesswert
      sgActualValue.CurrentUnit = unitList.Unit(devData.GetVariable("PvUnit").ValueInt);

      sgButtonCalculate.ButtonText = dictionary.Text("welsalio_sId_110824_093830");
      sgTextBoxCalcFactor.Label = dictionary.Text("welsalio_sId_110824_161648"); // Faktor für Dampfdichtekompensation
      sgTextBoxCalcFactor.CurrentValue = devData.GetVariable("VaporCorrectionFactor").ValueStr;

      // ####### Init

      sgDynProcessValue.Enabled = false;

      // The designer leaves sgActualValue.CurrentValue null, so the button always starts disabled
      // here, even when the device is online.
      EnableCalculate();

      InstanceDataStatusTypes UsedInStateVaporCoef = devData.GetVariable("InpVaporRefCounts").Status;

      sgDynProcessValue.State = State.Normal;
      sgActualValue.State = State.Normal;

      return true;
    }

    #region DeviceService-Callback

    /// <summary>
    /// Dispatches on JobType and returns "1" whatever happens; other job types are ignored.
    /// </summary>
    public override string ServiceCallback(string messageType, CommServiceResult messageData)
    {
      if (messageData.JobType == CommJob.JobTypes.vaporCalculate.ToString())
      {
        CommServiceResult result = messageData;

        if (result != null)
        {
          // On success the result XML must have a VaporCalc root carrying a VaporCorrectionFactor
          // attribute. The factor is stored as a double, the InpVaporRefCounts status goes back to
          // defaultData with its modified flag cleared, and the page reports a parameter change.
          if (result.Success == 1)
          {
            context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("welsalio_sId_110826_110241"));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(messageData.SpecificData as string);
            XmlElement resultData = (XmlElement)doc.SelectSingleNode("VaporCalc");

            sgTextBoxCalcFactor.CurrentValue = resultData.GetAttribute("VaporCorrectionFactor");
            devData.GetVariable("VaporCorrectionFactor").ValueDbl = DtmMethodsBase.DoubleParse(sgTextBoxCalcFactor.CurrentValue);
            devData.GetVariable("InpVaporRefCounts").Status = InstanceDataStatusTypes.defaultData;
            devData.GetVariable("InpVaporRefCounts").ResetModified();

            OnParameterChanged(false);
          }
          else
          {
            context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("welsalio_sId_110826_110156"));
          }
        }
      }
      else if (messageData.JobType == CommJob.JobTypes.dynamicValues.ToString())
      {
        XmlElement xmlDynValues = (messageData.SpecificData as CsrDynValues).GetDynValues();

        // These defaults take effect when no DynVal named ProcessValue arrives: the box then shows
        // "---" with an empty unit.
        double procVal = 0;
        string procValStr = "---";
        string unitStr = "";

        XmlElement procValEle = (XmlElement)xmlDynValues.SelectSingleNode("DynVal[@name=\"ProcessValue\"]");
        if (procValEle != null)
        {
          procVal = DtmMethodsBase.DoubleParse(procValEle.GetAttribute("valueStr"));
          procValStr = procValEle.GetAttribute("valueStrFm");
          unitStr = procValEle.GetAttribute("unitStr");
        }

        sgDynProcessValue.CurrentUnit = unitStr;
        sgDynProcessValue.CurrentValue = procValStr;
        // Only the unit follows the device here; the value the user typed into sgActualValue stays
        // as it is.
        sgActualValue.CurrentUnit = unitStr;
      }

      return "1";
    }

    #endregion

    #region Class functions

    /// <summary>
    /// Inputs are enabled only when the device is online and InpVaporRefCounts is neither empty nor
    /// "0". The button also needs a non-null, non-empty actual value. Example: online, counts
    /// "1520", actual value "" gives enabled inputs but a disabled button; typing "12.5" raises
    /// ValueChanged and enables the button.
    /// </summary>
    void EnableCalculate()
    {
      bool onlineAvailable = false;
      bool calculateAvailable = false;

      DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);

      if (DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).IsOnline(arg))
      {
        if (devData.GetVariable("InpVaporRefCounts").ValueStr != "" && devData.GetVariable("InpVaporRefCounts").ValueStr != "0")
        {
          onlineAvailable = true;
          if (sgActualValue.CurrentValue != null)
          {
            if (sgActualValue.CurrentValue != "") calculateAvailable = true;
          }
        }
      }

      sgActualValue.Enabled = onlineAvailable;
      sgTextBoxCalcFactor.Enabled = onlineAvailable;
      sgButtonCalculate.Enabled = calculateAvailable;
    }

    #endregion

    #region Process values

    #region sgActualValueValue

    private void sgActualValue_ValueChanged(object sender, EventArgs e)
    {
      EnableCalculate();
    }

    #endregion

    #region sgTextBoxCalcFactor

    /// <summary>
    /// Each edit parses the text into the device variable, flags it as changed offline, signals the
    /// change and marks the box with State.Changed.
    /// </summary>
    private void sgTextBoxCalcFactor_ValueChanged(object sender, EventArgs e)
    {
      devData.GetVariable("VaporCorrectionFactor").ValueDbl = DtmMethodsBase.DoubleParse(sgTextBoxCalcFactor.CurrentValue);
      devData.GetVariable("VaporCorrectionFactor").SetOfflineChanged();
      OnParameterChanged(false);
      sgTextBoxCalcFactor.State = State.Changed;
    }

    #endregion

    #endregion

    #region Button functions

    /// <summary>
    /// Calulate-Button
    /// </summary>    
    private void sgButtonCalculate_Click(object sender, System.EventArgs e)
    {
      // Only null is checked here; an empty value is kept out by EnableCalculate, which disables
      // the button.
      if (sgActualValue.CurrentValue != null)
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<VaporCalc/>");
        XmlElement xmlCalcData = (XmlElement)doc.SelectSingleNode("VaporCalc");

        xmlCalcData.SetAttribute("InpRefCounts", devData.GetVariable("InpVaporRefCounts").ValueStr);
        xmlCalcData.SetAttribute("InpLevel", sgActualValue.CurrentValue.ToString());
        UnitList unitList = new UnitList(2);
        // Converts the displayed unit string back to a unit number. After dynamic values arrive,
        // this string is the one the device reported.
        int unitNo = unitList.UnitNo(sgActualValue.CurrentUnit);

        xmlCalcData.SetAttribute("InpUnit", unitNo.ToString());
        // Example request: <VaporCalc InpRefCounts="1520" InpLevel="12.5" InpUnit="n"/>, where n
        // is the looked-up unit number.
        string actionArguments = doc.InnerXml.ToString();
        base.DoActions("VaporCalculate", actionArguments);
      }
    }

    #endregion

  }
  #endregion
}
