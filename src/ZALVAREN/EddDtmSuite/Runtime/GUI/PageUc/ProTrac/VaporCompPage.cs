/*
 * Runs a two-step vapour density compensation page on top of specialPagePict. AddInitialisation
 * fills the labels and the stored device values, sets which controls are enabled, and then hides
 * the step controls until the parameter panel is double-clicked. Each button click builds a small
 * XML request and passes it to DoActions. The results come back through ServiceCallback, sorted by
 * job type, and update both the fields and the device variables InpVaporRefCounts and
 * VaporCorrectionFactor. Edits to the reference counts or the actual value go through
 * EnableCalculate, which decides whether step 2 can be used.
 */
using System;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;
using System.Windows.Forms;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
    /// <summary>
    /// Two-step page for vapour density compensation. Step 1 collects a reference pulse rate from
    /// the online device. Step 2 sends the actual process value so the device returns a correction
    /// factor.
    /// </summary>
    public class VaporCompPage : specialPagePict
    {
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgInfoRefCounts;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgInfoCorrection;
        /// <summary>
        /// Shows and edits the reference counts, and is kept in step with the device variable
        /// InpVaporRefCounts both by user edits and by collect results.
        /// </summary>
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgRefCounts;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgDynProcessValue;
        /// <summary>
        /// The user's value, sent as InpLevel in the calculate request; its unit text is turned
        /// into the InpUnit number.
        /// </summary>
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgActualValue;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelStep1;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelStep2;
        private ZALVAREN.EddDtmSuite.sgControls.sgButton sgButtonGetCounts;
        private ZALVAREN.EddDtmSuite.sgControls.sgButton sgButtonCalculate;
        /// <summary>
        /// Shows the correction factor, first from the stored VaporCorrectionFactor variable and
        /// later from each successful calculate result.
        /// </summary>
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxCalcFactor;
        /// <summary>
        /// InitializeComponent never assigns this field, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;
        

        /// <summary>
        /// Only builds the designer controls; labels, values and enable states are filled in
        /// AddInitialisation.
        /// </summary>
        public VaporCompPage()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            // The base class is disposed whether or not managed resources were released above.
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sgActualValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgRefCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgInfoCorrection = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgInfoRefCounts = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgDynProcessValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgLabelStep1 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgLabelStep2 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgButtonGetCounts = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.sgButtonCalculate = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.sgTextBoxCalcFactor = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgTextBoxCalcFactor);
            this.panelParameter.Controls.Add(this.sgButtonCalculate);
            this.panelParameter.Controls.Add(this.sgButtonGetCounts);
            this.panelParameter.Controls.Add(this.sgLabelStep2);
            this.panelParameter.Controls.Add(this.sgLabelStep1);
            this.panelParameter.Controls.Add(this.sgDynProcessValue);
            this.panelParameter.Controls.Add(this.sgInfoRefCounts);
            this.panelParameter.Controls.Add(this.sgInfoCorrection);
            this.panelParameter.Controls.Add(this.sgRefCounts);
            this.panelParameter.Controls.Add(this.sgActualValue);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(540, 310);
            this.panelParameter.DoubleClick += new System.EventHandler(this.panelParameter_DoubleClick);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.pnlHd.Size = new System.Drawing.Size(540, 24);
            this.lblHdInfo.Name = "lblHdInfo";
            this.lblHd.Name = "lblHd";
            // 
            // panelPict
            // 
            this.panelPict.Name = "panelPict";
            this.panelPict.Size = new System.Drawing.Size(540, 200);
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size(540, 200);
            // 
            // sgActualValue
            // 
            this.sgActualValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgActualValue.CurrentUnit = "";
            this.sgActualValue.CurrentValue = null;
            this.sgActualValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Label;
            this.sgActualValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Double;
            this.sgActualValue.FormatInfo = 2;
            this.sgActualValue.HelpLink = null;
            this.sgActualValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.No;
            this.sgActualValue.Label = "Tatsächlicher Prozesswert";
            this.sgActualValue.Location = new System.Drawing.Point(6, 216);
            this.sgActualValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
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
            // sgRefCounts
            // 
            this.sgRefCounts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgRefCounts.CurrentUnit = "";
            this.sgRefCounts.CurrentValue = null;
            this.sgRefCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Label;
            this.sgRefCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
            this.sgRefCounts.FormatInfo = 0;
            this.sgRefCounts.HelpLink = null;
            this.sgRefCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.No;
            this.sgRefCounts.Label = "Referenzpulsrate";
            this.sgRefCounts.Location = new System.Drawing.Point(6, 90);
            this.sgRefCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
            this.sgRefCounts.MeasValueStatusSymbolInfo = "";
            this.sgRefCounts.Name = "sgRefCounts";
            this.sgRefCounts.Readonly = false;
            this.sgRefCounts.Size = new System.Drawing.Size(528, 24);
            this.sgRefCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgRefCounts.TabIndex = 8;
            this.sgRefCounts.ToolTip = null;
            this.sgRefCounts.ToolTipStatus = null;
            this.sgRefCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgRefCounts.ValueChanged += new System.EventHandler(this.sgRefCounts_ValueChanged);
            // 
            // sgInfoCorrection
            // 
            this.sgInfoCorrection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgInfoCorrection.HelpLink = null;
            this.sgInfoCorrection.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.No;
            this.sgInfoCorrection.Label = "Korrektur der Messung...";
            this.sgInfoCorrection.Location = new System.Drawing.Point(6, 156);
            this.sgInfoCorrection.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
            this.sgInfoCorrection.MeasValueStatusSymbolInfo = "";
            this.sgInfoCorrection.Name = "sgInfoCorrection";
            this.sgInfoCorrection.Size = new System.Drawing.Size(528, 24);
            this.sgInfoCorrection.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgInfoCorrection.TabIndex = 12;
            this.sgInfoCorrection.ToolTip = null;
            this.sgInfoCorrection.ToolTipStatus = null;
            // 
            // sgInfoRefCounts
            // 
            this.sgInfoRefCounts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgInfoRefCounts.HelpLink = null;
            this.sgInfoRefCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.No;
            this.sgInfoRefCounts.Label = "Die Ermittlung der Referenzpulsrate...";
            this.sgInfoRefCounts.Location = new System.Drawing.Point(6, 30);
            this.sgInfoRefCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
            this.sgInfoRefCounts.MeasValueStatusSymbolInfo = "";
            this.sgInfoRefCounts.Name = "sgInfoRefCounts";
            this.sgInfoRefCounts.Size = new System.Drawing.Size(528, 24);
            this.sgInfoRefCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgInfoRefCounts.TabIndex = 13;
            this.sgInfoRefCounts.ToolTip = null;
            this.sgInfoRefCounts.ToolTipStatus = null;
            // 
            // sgDynProcessValue
            // 
            this.sgDynProcessValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDynProcessValue.CurrentUnit = "";
            this.sgDynProcessValue.CurrentValue = null;
            this.sgDynProcessValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Label;
            this.sgDynProcessValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
            this.sgDynProcessValue.FormatInfo = 0;
            this.sgDynProcessValue.HelpLink = null;
            this.sgDynProcessValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.No;
            this.sgDynProcessValue.Label = "Prozesswert";
            this.sgDynProcessValue.Location = new System.Drawing.Point(6, 186);
            this.sgDynProcessValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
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
            // sgLabelStep1
            // 
            this.sgLabelStep1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabelStep1.HelpLink = null;
            this.sgLabelStep1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.SmallIndent;
            this.sgLabelStep1.Label = "Schritt 1: ...";
            this.sgLabelStep1.Location = new System.Drawing.Point(6, 6);
            this.sgLabelStep1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
            this.sgLabelStep1.MeasValueStatusSymbolInfo = "";
            this.sgLabelStep1.Name = "sgLabelStep1";
            this.sgLabelStep1.Size = new System.Drawing.Size(528, 24);
            this.sgLabelStep1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelStep1.TabIndex = 16;
            this.sgLabelStep1.ToolTip = null;
            this.sgLabelStep1.ToolTipStatus = null;
            // 
            // sgLabelStep2
            // 
            this.sgLabelStep2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabelStep2.HelpLink = null;
            this.sgLabelStep2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.SmallIndent;
            this.sgLabelStep2.Label = "Schritt 2: ...";
            this.sgLabelStep2.Location = new System.Drawing.Point(6, 132);
            this.sgLabelStep2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
            this.sgLabelStep2.MeasValueStatusSymbolInfo = "";
            this.sgLabelStep2.Name = "sgLabelStep2";
            this.sgLabelStep2.Size = new System.Drawing.Size(528, 24);
            this.sgLabelStep2.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelStep2.TabIndex = 17;
            this.sgLabelStep2.ToolTip = null;
            this.sgLabelStep2.ToolTipStatus = null;
            // 
            // sgButtonGetCounts
            // 
            this.sgButtonGetCounts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgButtonGetCounts.ButtonText = "Referenzpulsrate ermitteln";
            this.sgButtonGetCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Wide;
            this.sgButtonGetCounts.HelpLink = null;
            this.sgButtonGetCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.SmallIndent;
            this.sgButtonGetCounts.Label = "";
            this.sgButtonGetCounts.Location = new System.Drawing.Point(6, 60);
            this.sgButtonGetCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
            this.sgButtonGetCounts.MeasValueStatusSymbolInfo = "";
            this.sgButtonGetCounts.Name = "sgButtonGetCounts";
            this.sgButtonGetCounts.Size = new System.Drawing.Size(528, 24);
            this.sgButtonGetCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgButtonGetCounts.TabIndex = 18;
            this.sgButtonGetCounts.ToolTip = null;
            this.sgButtonGetCounts.ToolTipStatus = null;
            this.sgButtonGetCounts.Click += new System.EventHandler(this.sgButtonGetCounts_Click);
            // 
            // sgButtonCalculate
            // 
            this.sgButtonCalculate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgButtonCalculate.ButtonText = "Korrektur ausführen";
            this.sgButtonCalculate.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Wide;
            this.sgButtonCalculate.HelpLink = null;
            this.sgButtonCalculate.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.SmallIndent;
            this.sgButtonCalculate.Label = "";
            this.sgButtonCalculate.Location = new System.Drawing.Point(6, 246);
            this.sgButtonCalculate.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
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
            this.sgTextBoxCalcFactor.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Label;
            this.sgTextBoxCalcFactor.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
            this.sgTextBoxCalcFactor.FormatInfo = 0;
            this.sgTextBoxCalcFactor.HelpLink = null;
            this.sgTextBoxCalcFactor.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.No;
            this.sgTextBoxCalcFactor.Label = "Faktor für Dampfdichtekompensation";
            this.sgTextBoxCalcFactor.Location = new System.Drawing.Point(6, 276);
            this.sgTextBoxCalcFactor.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
            this.sgTextBoxCalcFactor.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxCalcFactor.Name = "sgTextBoxCalcFactor";
            this.sgTextBoxCalcFactor.Readonly = false;
            this.sgTextBoxCalcFactor.Size = new System.Drawing.Size(528, 24);
            this.sgTextBoxCalcFactor.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxCalcFactor.TabIndex = 20;
            this.sgTextBoxCalcFactor.ToolTip = null;
            this.sgTextBoxCalcFactor.ToolTipStatus = null;
            this.sgTextBoxCalcFactor.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // VaporCompPage
            // 
            this.Name = "VaporCompPage";
            this.Size = new System.Drawing.Size(540, 534);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        protected override bool AddInitialisation()
        {
            // The minimum size is larger than the designer size of 540 x 534 in height.
            minimalSize = new System.Drawing.Size(450, 540);

            // This argument is used below for the one-time online check that decides the counts
            // button state.
            DtmLibrary.DtmMethodArgument dtmArgument = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);
            DtmLibrary.ProTracFunctions func = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ProTracFunctions();

            // Header and header info texts are looked up by their ids, each with the block number
            // passed as its argument.
            SetHeader(dictionary.Text(pg.HeaderId, blockNo.ToString()), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
            initPicture(pg);
            showPicture();
            setHelpId(Controls);


            // The unit list is built with the same argument here and in the calculate handler, so
            // unit strings and unit numbers are looked up in the same list.
            UnitList units = new UnitList(2);

            // This unit string is used only for the reference counts field.
            string unit = units.Unit(240);
            
            sgLabelStep1.Label = dictionary.Text("welsalio_sId_110916_084830");
            sgInfoRefCounts.Label = dictionary.Text("welsalio_sId_110824_092813");
            sgLabelStep2.Label = dictionary.Text("welsalio_sId_110916_085111");
            sgInfoCorrection.Label = dictionary.Text("welsalio_sId_110824_093808");

            // Dictionary texts replace the placeholder labels set by the designer.
            sgRefCounts.Label = dictionary.Text("7657");
            sgRefCounts.CurrentUnit = unit;
            // Shows the stored reference counts so step 2 can be enabled without collecting again.
            sgRefCounts.CurrentValue = devData.GetVariable("InpVaporRefCounts").ValueStr;

            sgDynProcessValue.Label = dictionary.Text("7688");
            // Both process value units start from the stored PvUnit number; a dynamicValues result
            // later replaces them with the live unit string.
            sgDynProcessValue.CurrentUnit = units.Unit(devData.GetVariable("PvUnit").ValueInt);

            sgActualValue.Label = dictionary.Text("welsalio_sId_110824_094305");
            sgActualValue.CurrentUnit = units.Unit(devData.GetVariable("PvUnit").ValueInt);

            sgButtonGetCounts.ButtonText = dictionary.Text("welsalio_sId_297");//"Referenzpulsrate ermitteln"
            sgButtonCalculate.ButtonText = dictionary.Text("welsalio_sId_110824_093830");//"Korrektur ausführen"
            sgTextBoxCalcFactor.Label = dictionary.Text("welsalio_sId_110824_161648");
            // The stored factor is shown at once, so a factor from an earlier calculation stays
            // visible until a new one arrives.
            sgTextBoxCalcFactor.CurrentValue = devData.GetVariable("VaporCorrectionFactor").ValueStr;

            // The live process value is display only and is filled from ReadDynValues results.
            sgDynProcessValue.Enabled = false;

            // Collecting counts needs an online device. This is checked once here, not again on
            // each click.
            if (DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).IsOnline(dtmArgument))
                sgButtonGetCounts.Enabled = true;
            else sgButtonGetCounts.Enabled = false;

            // Must run after the stored counts are loaded, because it depends on the field values.
            EnableCalculate();


            // Only the status of the stored reference counts is checked; it decides the counts
            // field's initial state.
            Variables.InstanceVariables.InstanceDataStatusTypes status = devData.GetVariable("InpVaporRefCounts").Status;
            // The reference counts show the normal state only when the device data is cached or
            // available.
            if (status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded ||
                status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                sgRefCounts.State = State.Normal;

            // Both process value fields always start in the normal state, whatever the variable
            // status.
            sgDynProcessValue.State = State.Normal;
            sgActualValue.State = State.Normal;

            // Hides all step controls once initialisation is done; a double-click on the
            // parameter panel shows them.
            VisibleAll(false);
            
            return true;
        }

        /// <summary>
        /// Handles three job types: collecting counts, calculating the factor, and reading live
        /// values. Any other job type is ignored. The method returns "1" on every path.
        /// </summary>
        public override string ServiceCallback(string messageType, ZALVAREN.EddDtmSuite.Runtime.CommServiceResult messageData)
        {
            // Job types arrive as strings and are compared with the enum member names.
            if (messageData.JobType == CommJob.JobTypes.dataCollect.ToString())
            {
                CommServiceResult referenceResult = messageData;

                if (referenceResult != null)
                {
                    if (referenceResult.Success == 1)
                    {
                        XmlDocument data = new XmlDocument();
                        // The collect result carries its payload as an XML string in SpecificData.
                        data.LoadXml(referenceResult.SpecificData as string);

                        // Selecting from the document returns the root element only when it is
                        // named DataCollect, so this is the same element as DocumentElement used
                        // below.
                        XmlElement collectElement = (XmlElement)data.SelectSingleNode("DataCollect");
                        string pagename = collectElement.GetAttribute("PageName");
                        // Collect results reach every page that listens. A result requested by
                        // another page is ignored, and the method still returns "1".
                        if (pagename != pg.Name.ToString())
                            return "1";

                        // On an MgcError result the stored reference counts and the field are left
                        // unchanged. OnParameterChanged still runs below.
                        if (data.DocumentElement.GetAttribute("MgcError") == "true")
                        {
                            context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("welsalio_sId_120620_112238"));
                        }
                        else
                        {
                            // The collected counts are shown exactly as the device sent them as
                            // text, before they are parsed.
                            sgRefCounts.CurrentValue = collectElement.GetAttribute("CollectedCounts");
                            // The device variable is parsed from the text just shown, so the field
                            // and the variable hold the same value.
                            devData.GetVariable("InpVaporRefCounts").ValueDbl = DtmMethodsBase.DoubleParse(sgRefCounts.CurrentValue);
                            // Flags the counts as changed offline, so they are treated as pending
                            // until a successful calculation resets them.
                            devData.GetVariable("InpVaporRefCounts").SetOfflineChanged();
                            sgRefCounts.State = State.Modified;
                        }

                        // The base class is told about the change whether the collection succeeded
                        // or reported an error.
                        this.OnParameterChanged(false);
                    }
                    else
                    {
                        // An unsuccessful collect result only shows a message; the field and the
                        // variable keep their old values.
                        context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("welsalio_sId_110902_161110"));
                    }
                    // The counts button is enabled again after any collect result, whether it
                    // succeeded or failed.
                    sgButtonGetCounts.Enabled = true;
                }
            }
            else if (messageData.JobType == CommJob.JobTypes.vaporCalculate.ToString())
            {
                CommServiceResult referenceResult = messageData;

                if (referenceResult != null)
                {
                    if (referenceResult.Success == 1)
                    {
                        // The success message is shown before the result XML is parsed.
                        context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("welsalio_sId_110826_110241"));

                        XmlDocument data = new XmlDocument();
                        data.LoadXml(referenceResult.SpecificData as string);

                        XmlElement collectElement = (XmlElement)data.SelectSingleNode("VaporCalc");
                        // The factor attribute is read from the VaporCalc root element of the
                        // result.
                        sgTextBoxCalcFactor.CurrentValue = collectElement.GetAttribute("VaporCorrectionFactor");
                        // The factor variable gets the parsed value but is not flagged as offline
                        // changed, unlike the reference counts.
                        devData.GetVariable("VaporCorrectionFactor").ValueDbl = DtmMethodsBase.DoubleParse(sgTextBoxCalcFactor.CurrentValue);
                        // A successful calculation consumes the reference counts. They are marked
                        // as valid cached data and not modified, so they no longer show as pending
                        // offline changes.
                        sgRefCounts.State = State.Normal;
                        devData.GetVariable("InpVaporRefCounts").Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        devData.GetVariable("InpVaporRefCounts").ResetModified();
                        this.OnParameterChanged(false);
                    }
                    else
                    {
                        // When the calculation fails, the factor and the reference counts state
                        // stay as they were.
                        context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("welsalio_sId_110826_110156"));
                    }
                }
            }
            else if (messageData.JobType == CommJob.JobTypes.dynamicValues.ToString())
            {
                // If the live values hold no ProcessValue entry, the field shows "---" with an
                // empty unit.
                XmlElement xmlDynVals = (messageData.SpecificData as CsrDynValues).GetDynValues();
                double dtmPvVal = 0;
                string dtmPvStrFm = "---";
                string dtmPvUnitStr = "";

                // Picks the first DynVal child whose name attribute is ProcessValue; any other
                // live values are ignored here.
                XmlElement xmlDynVal = (XmlElement)xmlDynVals.SelectSingleNode("DynVal[@name=\"ProcessValue\"]");
                if (xmlDynVal != null)
                {
                    dtmPvVal = DtmMethodsBase.DoubleParse(xmlDynVal.GetAttribute("valueStr"));
                    // The field shows the device's formatted text rather than the parsed number.
                    dtmPvStrFm = xmlDynVal.GetAttribute("valueStrFm");
                    dtmPvUnitStr = xmlDynVal.GetAttribute("unitStr");
                }

                // The unit is replaced on every dynamic values result, including the empty
                // fallback.
                sgDynProcessValue.CurrentUnit = dtmPvUnitStr;
                sgDynProcessValue.CurrentValue = dtmPvStrFm;
                // The actual value takes the live unit string. The calculate request maps this
                // string back to a unit number, so both fields must keep the same unit.
                sgActualValue.CurrentUnit = dtmPvUnitStr;
            }
            return "1";
        }

        /// <summary>
        /// Runs when the reference counts text changes. For example, typing 1200 writes 1200.0 to
        /// InpVaporRefCounts, flags it as changed offline, marks the field Modified and then
        /// re-checks step 2.
        /// </summary>
        private void sgRefCounts_ValueChanged(object sender, EventArgs e)
        {
            // An empty field does not write to the device variable. Calculate availability is
            // still re-evaluated, so clearing the field disables step 2.
            if (sgRefCounts.CurrentValue != "")
            {
                devData.GetVariable("InpVaporRefCounts").ValueDbl = DtmMethodsBase.DoubleParse(sgRefCounts.CurrentValue);
                devData.GetVariable("InpVaporRefCounts").SetOfflineChanged();

                sgRefCounts.State = State.Modified;
                OnParameterChanged(false);
            }
            EnableCalculate();
        }

        /// <summary>
        /// Enables the step 2 controls only when the device is online and a non-zero reference rate
        /// exists. The calculate button also needs a non-empty actual value. When offline,
        /// everything in step 2 is disabled.
        /// </summary>
        private void EnableCalculate()
        {
            bool refCountsOk = false;
            bool actValueOk = false;

            // A fresh argument is built on each call, so the online state is checked every time,
            // unlike the counts button.
            DtmLibrary.DtmMethodArgument dtmArgument = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);

            if (DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).IsOnline(dtmArgument))
            {
                // A value of "0" counts as not collected, the same as an empty field. Step 2 stays
                // disabled until a non-zero rate exists.
                if (sgRefCounts.CurrentValue != "" && sgRefCounts.CurrentValue != "0")
                {
                    refCountsOk = true;

                    // CurrentValue may be null, as the designer sets it. The cast to object avoids
                    // any overloaded comparison when testing for null.
                    if ((object)sgActualValue.CurrentValue != null)
                    {
                        if (sgActualValue.CurrentValue != "")
                            actValueOk = true;
                    }
                }
            }

            // These step 2 controls follow only the reference counts check.
            sgLabelStep2.Enabled = refCountsOk;
            sgInfoCorrection.Enabled = refCountsOk;
            sgActualValue.Enabled = refCountsOk;
            sgTextBoxCalcFactor.Enabled = refCountsOk;

            // The button needs both checks. For example, with counts of 1200 and an empty actual
            // value, the step 2 fields are enabled but the button stays disabled.
            sgButtonCalculate.Enabled = actValueOk;
        }

        /// <summary>
        /// Each edit re-checks step 2, so the calculate button follows the actual value field.
        /// </summary>
        private void sgActualValue_ValueChanged(object sender, EventArgs e)
        {
            EnableCalculate();
        }        
        
        /// <summary>
        /// Builds a request such as &lt;DataCollect PageName="name" /&gt; and hands it to DoActions
        /// under the action name GetCounts.
        /// </summary>
        private void sgButtonGetCounts_Click(object sender, EventArgs e)
        {
            string pgname = pg.Name.ToString();
            
            XmlDocument xmlAction = new XmlDocument();
            xmlAction.LoadXml("<DataCollect/>");
            XmlElement dataElement = (XmlElement)xmlAction.SelectSingleNode("DataCollect");
            // The page name is sent along with the request so that the result handler can drop
            // results meant for other pages.
            dataElement.SetAttribute("PageName", pgname);
            // InnerXml of the whole document gives the serialized request text that is passed on.
            string actionData = xmlAction.InnerXml.ToString();
            DoActions("GetCounts", actionData);
        }

        /// <summary>
        /// Builds a VaporCalc request with three attributes: InpRefCounts taken from the counts
        /// field, InpLevel taken from the actual value, and InpUnit, the unit number looked up for
        /// the actual value's unit text.
        /// </summary>
        private void sgButtonCalculate_Click(object sender, EventArgs e)
        {
            // Without an actual value no request is built and the click does nothing.
            if ((object)sgActualValue.CurrentValue != null)
            {
                XmlDocument xmlAction = new XmlDocument();
                xmlAction.LoadXml("<VaporCalc/>");
                XmlElement dataElement = (XmlElement)xmlAction.SelectSingleNode("VaporCalc");
                // Reference counts are sent as the field text, not read back from the device
                // variable.
                dataElement.SetAttribute("InpRefCounts", sgRefCounts.CurrentValue.ToString());
                dataElement.SetAttribute("InpLevel", sgActualValue.CurrentValue.ToString());

                // A new list is built on each click with the same argument used in
                // AddInitialisation.
                UnitList units = new UnitList(2);
                // The unit number comes from the same unit list type used to build the unit
                // strings, so the string must match one of its entries.
                int unitNo = units.UnitNo(sgActualValue.CurrentUnit);
                // The unit number is sent as decimal text.
                dataElement.SetAttribute("InpUnit", unitNo.ToString());

                string actionData = xmlAction.InnerXml.ToString();
                // The factor comes back later as a vaporCalculate job in ServiceCallback.
                DoActions("VaporCalculate", actionData);
            }
        }

        /// <summary>
        /// Sets visibility for every step control together. The header and picture panels are not
        /// affected.
        /// </summary>
        private void VisibleAll(bool vis)
        {
            // The same flag is applied to all ten step controls, so the steps are shown or hidden
            // together.
            sgLabelStep1.Visible = vis;
            sgInfoRefCounts.Visible = vis;
            sgButtonGetCounts.Visible = vis;
            sgRefCounts.Visible = vis;
            sgLabelStep2.Visible = vis;
            sgInfoCorrection.Visible = vis;
            sgDynProcessValue.Visible = vis;
            sgActualValue.Visible = vis;
            sgButtonCalculate.Visible = vis;
            sgTextBoxCalcFactor.Visible = vis;
        }

        /// <summary>
        /// Shows every step control. On this page they are hidden only during AddInitialisation.
        /// </summary>
        private void panelParameter_DoubleClick(object sender, EventArgs e)
        {
            VisibleAll(true);
        }
    }
}
