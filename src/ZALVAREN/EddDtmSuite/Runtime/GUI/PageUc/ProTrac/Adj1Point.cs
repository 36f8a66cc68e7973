/*
 * Runs a settings page for application types 3 and 8 that edits two count rates, an adjustment
 * mode, a percentage margin, and shows a sample count, all stored as variables in devData.
 * AddInitialisation picks which variables the two count-rate fields edit and stores the names in
 * parNameMin and parNameMax. It loads the values, then sets visibility, layout, status colours and
 * the picture, in that order. Field and dropdown handlers write edits back to devData, mark them
 * changed offline and refresh the page. The two measure buttons send a DataCollect XML request
 * through DoActions, and ServiceCallback writes the returned count into the matching field and
 * variable. Because the handlers, updateStatus and ServiceCallback all read parNameMin and
 * parNameMax, they depend on AddInitialisation having run first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
    /// <summary>
    /// A picture-header page built on specialPagePict, which supplies panelParameter, pnlHd,
    /// panelPict, pictureHeader, devData, dictionary, context and pg.
    /// </summary>
    public class Adj1Point : specialPagePict
    {
        /// <summary>
        /// Each count-rate field is paired with a measure button, min with cmdGetMinCounts and max
        /// with cmdGetMaxCounts.
        /// </summary>
        private sgTextBox sgCountsMin;
        private Button cmdGetMinCounts;
        private Button cmdGetMaxCounts;
        private sgTextBox sgCountsMax;
        private sgTextBox sgPLDeltaI;
        private sgTextBox sgPLNumSamples;
        /// <summary>
        /// The dropdown holds the adjustment mode, and its CurrentValueId is the NumValue of the
        /// chosen item.
        /// </summary>
        private sgDropdownList sgTypeList;

        /// <summary>
        /// These hold devData variable names and are set only for application types 3 and 8. Until
        /// then they are empty, and every lookup through them uses an empty name.
        /// </summary>
        private string parNameMin = "";
        private string parNameMax = "";

        /// <summary>
        /// Only builds the controls here; device values and texts are loaded later in
        /// AddInitialisation.
        /// </summary>
        public Adj1Point()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Designer-style setup in which the positions and "std val" labels are placeholders.
        /// FormatPageElements moves the rows, and AddInitialisation replaces the labels. Layout is
        /// suspended while controls are added, and sgPLNumSamples gets no ValueChanged handler
        /// because it only displays a value.
        /// </summary>
        private void InitializeComponent()
        {
            this.sgCountsMin = new sgControls.sgTextBox();
            this.cmdGetMinCounts = new System.Windows.Forms.Button();
            this.cmdGetMaxCounts = new System.Windows.Forms.Button();
            this.sgCountsMax = new sgControls.sgTextBox();
            this.sgPLDeltaI = new sgControls.sgTextBox();
            this.sgPLNumSamples = new sgControls.sgTextBox();
            this.sgTypeList = new sgControls.sgDropdownList();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            //
            // panelParameter
            //
            this.panelParameter.Controls.Add(this.sgTypeList);
            this.panelParameter.Controls.Add(this.sgPLNumSamples);
            this.panelParameter.Controls.Add(this.sgPLDeltaI);
            this.panelParameter.Controls.Add(this.cmdGetMaxCounts);
            this.panelParameter.Controls.Add(this.sgCountsMax);
            this.panelParameter.Controls.Add(this.cmdGetMinCounts);
            this.panelParameter.Controls.Add(this.sgCountsMin);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(540, 202);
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
            // sgCountsMin
            //
            this.sgCountsMin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgCountsMin.CurrentUnit = "";
            this.sgCountsMin.CurrentValue = null;
            this.sgCountsMin.EditSize = sgControls.EditSize.Normal;
            this.sgCountsMin.Format = sgControls.Format.Decimal;
            this.sgCountsMin.FormatInfo = 0;
            this.sgCountsMin.HelpLink = null;
            this.sgCountsMin.Indent = sgControls.Indent.Level2;
            this.sgCountsMin.Label = "std val";
            this.sgCountsMin.Location = new System.Drawing.Point(6, 84);
            this.sgCountsMin.Name = "sgCountsMin";
            this.sgCountsMin.Readonly = false;
            this.sgCountsMin.Size = new System.Drawing.Size(408, 24);
            this.sgCountsMin.State = sgControls.State.Normal;
            this.sgCountsMin.TabIndex = 2;
            this.sgCountsMin.ToolTip = null;
            this.sgCountsMin.ToolTipStatus = null;
            this.sgCountsMin.ValueChanged += new System.EventHandler(this.sgCountsMin_ValueChanged);
            //
            // cmdGetMinCounts
            //
            this.cmdGetMinCounts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdGetMinCounts.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdGetMinCounts.Location = new System.Drawing.Point(306, 84);
            this.cmdGetMinCounts.Name = "cmdGetMinCounts";
            this.cmdGetMinCounts.Size = new System.Drawing.Size(132, 24);
            this.cmdGetMinCounts.TabIndex = 5;
            this.cmdGetMinCounts.Text = "Determine pulse rate";
            this.cmdGetMinCounts.Click += new System.EventHandler(this.cmdGetMinCounts_Click);
            //
            // cmdGetMaxCounts
            //
            this.cmdGetMaxCounts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdGetMaxCounts.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdGetMaxCounts.Location = new System.Drawing.Point(306, 54);
            this.cmdGetMaxCounts.Name = "cmdGetMaxCounts";
            this.cmdGetMaxCounts.Size = new System.Drawing.Size(132, 24);
            this.cmdGetMaxCounts.TabIndex = 7;
            this.cmdGetMaxCounts.Text = "Determine pulse rate";
            this.cmdGetMaxCounts.Click += new System.EventHandler(this.cmdGetMaxCounts_Click);
            //
            // sgCountsMax
            //
            this.sgCountsMax.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgCountsMax.CurrentUnit = "";
            this.sgCountsMax.CurrentValue = null;
            this.sgCountsMax.EditSize = sgControls.EditSize.Normal;
            this.sgCountsMax.Format = sgControls.Format.Decimal;
            this.sgCountsMax.FormatInfo = 0;
            this.sgCountsMax.HelpLink = null;
            this.sgCountsMax.Indent = sgControls.Indent.Level2;
            this.sgCountsMax.Label = "std val";
            this.sgCountsMax.Location = new System.Drawing.Point(6, 54);
            this.sgCountsMax.Name = "sgCountsMax";
            this.sgCountsMax.Readonly = false;
            this.sgCountsMax.Size = new System.Drawing.Size(408, 24);
            this.sgCountsMax.State = sgControls.State.Normal;
            this.sgCountsMax.TabIndex = 6;
            this.sgCountsMax.ToolTip = null;
            this.sgCountsMax.ToolTipStatus = null;
            this.sgCountsMax.ValueChanged += new System.EventHandler(this.sgCountsMax_ValueChanged);
            //
            // sgPLDeltaI
            //
            this.sgPLDeltaI.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgPLDeltaI.CurrentUnit = "";
            this.sgPLDeltaI.CurrentValue = null;
            this.sgPLDeltaI.EditSize = sgControls.EditSize.Normal;
            this.sgPLDeltaI.Format = sgControls.Format.NumericIntFormat;
            this.sgPLDeltaI.FormatInfo = 0;
            this.sgPLDeltaI.HelpLink = null;
            this.sgPLDeltaI.Indent = sgControls.Indent.Level2;
            this.sgPLDeltaI.Label = "std val";
            this.sgPLDeltaI.Location = new System.Drawing.Point(6, 114);
            this.sgPLDeltaI.Name = "sgPLDeltaI";
            this.sgPLDeltaI.Readonly = false;
            this.sgPLDeltaI.Size = new System.Drawing.Size(408, 24);
            this.sgPLDeltaI.State = sgControls.State.Normal;
            this.sgPLDeltaI.TabIndex = 9;
            this.sgPLDeltaI.ToolTip = null;
            this.sgPLDeltaI.ToolTipStatus = null;
            this.sgPLDeltaI.ValueChanged += new System.EventHandler(this.sgPLDeltaI_ValueChanged);
            //
            // sgPLNumSamples
            //
            this.sgPLNumSamples.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgPLNumSamples.CurrentUnit = "";
            this.sgPLNumSamples.CurrentValue = null;
            this.sgPLNumSamples.EditSize = sgControls.EditSize.Normal;
            this.sgPLNumSamples.Format = sgControls.Format.NumericIntFormat;
            this.sgPLNumSamples.FormatInfo = 0;
            this.sgPLNumSamples.HelpLink = null;
            this.sgPLNumSamples.Indent = sgControls.Indent.Level2;
            this.sgPLNumSamples.Label = "std val";
            this.sgPLNumSamples.Location = new System.Drawing.Point(6, 144);
            this.sgPLNumSamples.Name = "sgPLNumSamples";
            this.sgPLNumSamples.Readonly = false;
            this.sgPLNumSamples.Size = new System.Drawing.Size(408, 24);
            this.sgPLNumSamples.State = sgControls.State.Normal;
            this.sgPLNumSamples.TabIndex = 10;
            this.sgPLNumSamples.ToolTip = null;
            this.sgPLNumSamples.ToolTipStatus = null;
            //
            // sgTypeList
            //
            this.sgTypeList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTypeList.CurrentValue = null;
            this.sgTypeList.CurrentValueId = -1;
            this.sgTypeList.EditSize = sgControls.EditSize.Large;
            this.sgTypeList.HelpLink = null;
            this.sgTypeList.Indent = sgControls.Indent.Level2;
            this.sgTypeList.Label = "Typ";
            this.sgTypeList.Location = new System.Drawing.Point(6, 24);
            this.sgTypeList.Name = "sgTypeList";
            this.sgTypeList.Size = new System.Drawing.Size(408, 24);
            this.sgTypeList.State = sgControls.State.Normal;
            this.sgTypeList.TabIndex = 11;
            this.sgTypeList.ToolTip = null;
            this.sgTypeList.ToolTipStatus = null;
            this.sgTypeList.ValueChanged += new System.EventHandler(this.sgTypeList_ValueChanged);
            //
            // Adj1Point
            //
            this.Name = "Adj1Point";
            this.Size = new System.Drawing.Size(540, 426);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Loads the page from devData and always returns true. The final four calls must stay
        /// after the switch, because they read the variable names and labels that the switch sets.
        /// </summary>
        protected override bool AddInitialisation()
        {
            // Bundles devData, context and dictionary so that ProTracFunctions.TypeList and
            // IsOnline can read the device variables.
            DtmMethodArgument methodArgSet = new DtmMethodArgument(devData, context, dictionary);
            ProTracFunctions functions = new ProTracFunctions();

            // Header and info texts come from the dictionary by the page's text ids, with the
            // block number passed as a parameter.
            base.SetHeader(dictionary.Text(pg.HeaderId, blockNo.ToString()), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
            base.initPicture(pg);
            base.showPicture();
            base.setHelpId(base.Controls);

            // These three controls start hidden; VisiblePageElements shows them only for the
            // application types that use them.
            sgPLDeltaI.Visible = false;
            sgPLNumSamples.Visible = false;
            sgTypeList.Visible = false;

            // Each list item's NumValue becomes its dropdown id, which is the same number later
            // written to and read from PointLevelAdjustMode.
            SelectionList tempList = functions.TypeList(methodArgSet);
            foreach (SelctionListItem sli in tempList.Items)
            {
                sgTypeList.Add(sli.NumValue, sli.Label);
            }

            // Only application types 3 and 8 set parNameMin and parNameMax. For any other type
            // both stay empty, and the GetVariable calls below are made with an empty name.
            switch (methodArgSet.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3:
                case 8:
                    sgCountsMax.Label = dictionary.Text("7623");
                    // For application types 3 and 8 the names are crossed on purpose: the upper
                    // field (sgCountsMax, shown first) edits PointLevelCountRateMin, and the lower
                    // field (sgCountsMin) edits PointLevelCountRateMax. Any code that pairs a
                    // field with a variable has to keep this swap.
                    parNameMax = "PointLevelCountRateMin";
                    sgCountsMin.Label = dictionary.Text("e23");
                    parNameMin = "PointLevelCountRateMax";

                    // Selects the stored mode in the dropdown before VisiblePageElements reads the
                    // same variable to pick the layout.
                    sgTypeList.CurrentValueId = devData.GetVariable("PointLevelAdjustMode").ValueInt;
                    sgPLDeltaI.Label = dictionary.Text("7700");
                    sgPLDeltaI.CurrentValue = devData.GetVariable("PointLevelPercentDeltai").ValueStr;
                    // UnitString returns the unit text for the given code pair; the codes are
                    // passed as they stand.
                    sgPLDeltaI.CurrentUnit = DtmMethodsBase.UnitString("57", "VVO2");
                    sgPLNumSamples.Label = dictionary.Text("dev_sId_443");
                    // Disabled because the sample count is read-only on this page, and only the
                    // code sets its text.
                    sgPLNumSamples.Enabled = false;
                    // The sample count is shown only when both count rates have left their default
                    // status; otherwise "---" marks it as not yet known.
                    if (devData.GetVariable(parNameMin).Status == InstanceDataStatusTypes.defaultData ||
                        devData.GetVariable(parNameMax).Status == InstanceDataStatusTypes.defaultData)
                        sgPLNumSamples.CurrentValue = "---";
                    else
                        sgPLNumSamples.CurrentValue = devData.GetVariable("PointLevelNumSamples").ValueStr;
                    sgPLNumSamples.CurrentUnit = DtmMethodsBase.UnitString("51", "VVO2");

                    // Mode 1 replaces the label set above. VisiblePageElements later sets this
                    // label again from the mode, so the final text follows that method.
                    if (devData.GetVariable("PointLevelAdjustMode").ValueInt == 1)
                        sgCountsMax.Label = dictionary.Text("e24");
                    break;
            }

            // Reads the stored rates only after the switch has chosen the variable names, so each
            // field shows the variable it will later write.
            sgCountsMin.CurrentValue = devData.GetVariable(parNameMin).ValueStr;
            sgCountsMax.CurrentValue = devData.GetVariable(parNameMax).ValueStr;

            // Both count-rate fields share one unit string.
            string unit = DtmMethodsBase.UnitString("240", "VVO2");
            sgCountsMin.CurrentUnit = unit;
            sgCountsMax.CurrentUnit = unit;

            //Buttons
            cmdGetMinCounts.Text = dictionary.Text("dev_sId_297");
            cmdGetMaxCounts.Text = dictionary.Text("dev_sId_297");

            sgTypeList.Label = dictionary.Text("dev_sId_440");
            // Resolves the plugin's function set from the context's namespace, and that set
            // decides whether the device is online.
            DtmMethodsBase pluginFct = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // Live measuring needs a device connection, so both measure buttons are enabled only
            // online.
            if (pluginFct.IsOnline(methodArgSet) == true)
            {
                cmdGetMinCounts.Enabled = true;
                cmdGetMaxCounts.Enabled = true;
            }
            else
            {
                cmdGetMinCounts.Enabled = false;
                cmdGetMaxCounts.Enabled = false;
            }

            // Visibility is set before layout so that FormatPageElements places the rows that are
            // actually shown.
            VisiblePageElements();
            FormatPageElements();
            updateStatus();
            showInfo();
            return true;
        }

        /// <summary>
        /// Stores an edited min rate. DoubleParse turns the text into the stored double, and
        /// SetOfflineChanged marks the variable as changed offline.
        /// </summary>
        private void sgCountsMin_ValueChanged(object sender, EventArgs e)
        {
            // An empty text is ignored, so clearing the field leaves the last stored rate in
            // place.
            if (sgCountsMin.CurrentValue != "")
            {
                devData.GetVariable(parNameMin).ValueDbl =
                                    DtmMethodsBase.DoubleParse(sgCountsMin.CurrentValue);
                devData.GetVariable(parNameMin).SetOfflineChanged();
                sgCountsMin.State = sgControls.State.Edited;
                // Any change to a count rate makes the stored sample count stale, so the display
                // falls back to "---" until it is read again.
                sgPLNumSamples.CurrentValue = "---";
                // Reports the change through the base page overload with false, then leaves the
                // status refresh to the overrides below.
                OnParameterChanged(false);
            }
        }

        /// <summary>
        /// Mirrors the min handler for the variable named in parNameMax, including the reset of the
        /// sample count display.
        /// </summary>
        private void sgCountsMax_ValueChanged(object sender, EventArgs e)
        {
            if (sgCountsMax.CurrentValue != "")
            {
                devData.GetVariable(parNameMax).ValueDbl =
                                    DtmMethodsBase.DoubleParse(sgCountsMax.CurrentValue);
                devData.GetVariable(parNameMax).SetOfflineChanged();
                sgCountsMax.State = sgControls.State.Edited;
                sgPLNumSamples.CurrentValue = "---";
                OnParameterChanged(false);
            }
        }

        /// <summary>
        /// Unlike the two count-rate handlers, this one leaves the sample count display unchanged.
        /// </summary>
        private void sgPLDeltaI_ValueChanged(object sender, EventArgs e)
        {
            int margin;
            if (int.TryParse(sgPLDeltaI.CurrentValue, out margin))
            {
                // The margin is a whole percentage; an empty or non-integer text is ignored, so
                // the last stored margin stays in place.
                devData.GetVariable("PointLevelPercentDeltai").ValueInt = margin;
                devData.GetVariable("PointLevelPercentDeltai").SetOfflineChanged();
                sgPLDeltaI.State = sgControls.State.Edited;
                OnParameterChanged(false);
            }
        }

        /// <summary>
        /// Stores the new mode and, in mode 0, derives the second rate from the first rate and the
        /// margin. It then rebuilds visibility, layout and picture so that the rows match the new
        /// mode.
        /// </summary>
        private void sgTypeList_ValueChanged(object sender, EventArgs e)
        {

            switch (devData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3:
                case 8:
                    devData.GetVariable("PointLevelAdjustMode").ValueInt = sgTypeList.CurrentValueId;
                    devData.GetVariable("PointLevelAdjustMode").SetOfflineChanged();
                    if (devData.GetVariable("PointLevelAdjustMode").ValueInt == 0)
                    {
                        // Worked example: max 1000 and margin 20 give 1000 * (1 - 20/100.0) = 800.
                        // The mode value is written before the test, so the test reads the new
                        // selection. Both values are the stored ones, which the fields' handlers
                        // keep when a field is left empty.
                        double val = devData.GetVariable(parNameMax).ValueDbl * (1 - (devData.GetVariable("PointLevelPercentDeltai").ValueInt / 100.0));
                        // The value goes through its text form and is parsed back, so the stored
                        // rate equals what the field shows.
                        sgCountsMin.CurrentValue = Convert.ToString(val);
                        devData.GetVariable(parNameMin).ValueDbl =
                                            DtmMethodsBase.DoubleParse(sgCountsMin.CurrentValue);
                        devData.GetVariable(parNameMin).SetOfflineChanged();
                    }
                    break;
            }

            // Runs for every application type, so outside types 3 and 8 the dropdown is still
            // marked Edited and the page is refreshed even though no variable was written.
            sgTypeList.State = sgControls.State.Edited;
            OnParameterChanged(false);
            VisiblePageElements();
            FormatPageElements();
            showInfo();
        }

        /// <summary>
        /// Stacks the visible rows 30 pixels apart starting at 24, so the rows fall at 24, 54, 84
        /// and 114. Hidden controls keep their old position.
        /// </summary>
        private void FormatPageElements()
        {
            // For application types other than 3 and 8 nothing moves, and the controls keep their
            // designer positions.
            int top = 24;
            switch (devData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3:
                case 8:
                    // The row order is the mode dropdown, then the upper count rate, then either
                    // the margin or the lower count rate, then the sample count.
                    sgTypeList.Top = top;
                    top += 30;

                    sgCountsMax.Top = top;
                    cmdGetMaxCounts.Top = top;
                    top += 30;

                    // Mode 0 is the margin mode, which puts the percentage field in the second
                    // row; every other mode puts the second count rate there. The same test in
                    // VisiblePageElements must agree with this one, or a hidden control keeps the
                    // row.
                    if (devData.GetVariable("PointLevelAdjustMode").ValueInt == 0)
                    {
                        sgPLDeltaI.Top = top;
                        top += 30;
                    }
                    else
                    {
                        sgCountsMin.Top = top;
                        cmdGetMinCounts.Top = top;
                        top += 30;
                    }
                    sgPLNumSamples.Top = top;
                    top += 30;
                    break;
            }
        }

        /// <summary>
        /// Shows the controls that the current application type and mode need. For other
        /// application types nothing changes, so the hidden state set in AddInitialisation stays.
        /// </summary>
        private void VisiblePageElements()
        {
            switch (devData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3:
                case 8:
                    // Both min controls are hidden first; the mode branch below then shows them
                    // again only outside margin mode.
                    sgCountsMin.Visible = false;
                    cmdGetMinCounts.Visible = false;
                    // The dropdown and sample count appear in both modes, so they are shown before
                    // the mode test.
                    sgTypeList.Visible = true;
                    sgPLNumSamples.Visible = true;
                    if (devData.GetVariable("PointLevelAdjustMode").ValueInt == 0)
                    {
                        sgPLDeltaI.Visible = true;
                        sgCountsMin.Visible = false;
                        cmdGetMinCounts.Visible = false;
                        // The label of the upper field depends on the mode, so it is set again on
                        // every mode change and not only during initialisation.
                        sgCountsMax.Label = dictionary.Text("7623");
                    }
                    else
                    {
                        sgPLDeltaI.Visible = false;
                        sgCountsMin.Visible = true;
                        cmdGetMinCounts.Visible = true;
                        sgCountsMax.Label = dictionary.Text("e24");
                    }
                    break;
            }
        }
        /// <summary>
        /// Starts a live count measurement for the upper field by sending a DataCollect element
        /// with Selection "max" to the GetCounts action.
        /// </summary>
        private void cmdGetMaxCounts_Click(object sender, EventArgs e)
        {
            // The request carries the page name and "max", and the reply carries them back, so the
            // callback can tell its own result from results for other pages.
            string pageName = pg.Name.ToString();
            XmlDocument doc = new XmlDocument();
            // The request is built as a single empty element whose attributes carry the page name
            // and the selection, and it is sent as its XML text.
            doc.LoadXml("<DataCollect/>");
            XmlElement root = (XmlElement)doc.SelectSingleNode("DataCollect");
            root.SetAttribute("PageName", pageName);
            root.SetAttribute("Selection", "max");
            string params1 = doc.InnerXml.ToString();
            // Both buttons stay disabled until ServiceCallback handles the reply for this page, so
            // only one acquisition runs at a time.
            cmdGetMaxCounts.Enabled = false;
            cmdGetMinCounts.Enabled = false;
            DoActions("GetCounts", params1);
        }

        /// <summary>
        /// Same request as the max button with Selection "min", so ServiceCallback writes the
        /// result into the lower field.
        /// </summary>
        private void cmdGetMinCounts_Click(object sender, EventArgs e)
        {
            string pageName = pg.Name.ToString();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<DataCollect/>");
            XmlElement root = (XmlElement)doc.SelectSingleNode("DataCollect");
            root.SetAttribute("PageName", pageName);
            root.SetAttribute("Selection", "min");
            string params1 = doc.InnerXml.ToString();
            // Both buttons are disabled here as in the max handler, and ServiceCallback enables
            // them again.
            cmdGetMaxCounts.Enabled = false;
            cmdGetMinCounts.Enabled = false;
            DoActions("GetCounts", params1);
        }

        /// <summary>
        /// Parameter changes elsewhere only refresh the status colours, because the field values
        /// are not reloaded here.
        /// </summary>
        public override void OnParameterChanged()
        {
            updateStatus();
        }

        /// <summary>
        /// A status change without a value change is handled the same way, by recomputing the
        /// control states.
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            updateStatus();
        }

        /// <summary>
        /// Maps the status of each backing variable to its control's state, in the order min rate,
        /// max rate, margin, then mode. A status matching none of the tests leaves that control's
        /// state unchanged.
        /// </summary>
        private void updateStatus()
        {
            InstanceDataStatusTypes status;

            status = devData.GetVariable(parNameMin).Status;
            // Changed values, offline or online, show as Normal and default values as Edited. Any
            // other status leaves the control's state as it was.
            if (status == InstanceDataStatusTypes.validModified || status == InstanceDataStatusTypes.validModified)
                sgCountsMin.State = sgControls.State.Normal;
            else if (status == InstanceDataStatusTypes.invalidModified)
                sgCountsMin.State = sgControls.State.Invalid;
            else if (status == InstanceDataStatusTypes.defaultData)
                sgCountsMin.State = sgControls.State.Edited;

            status = devData.GetVariable(parNameMax).Status;
            if (status == InstanceDataStatusTypes.validModified || status == InstanceDataStatusTypes.validModified)
                sgCountsMax.State = sgControls.State.Normal;
            else if (status == InstanceDataStatusTypes.invalidModified)
                sgCountsMax.State = sgControls.State.Invalid;
            else if (status == InstanceDataStatusTypes.defaultData)
                sgCountsMax.State = sgControls.State.Edited;

            // The margin variable is looked up by its fixed name, so its state is refreshed for
            // every application type.
            status = devData.GetVariable("PointLevelPercentDeltai").Status;
            if (status == InstanceDataStatusTypes.validModified || status == InstanceDataStatusTypes.validModified)
                sgPLDeltaI.State = sgControls.State.Normal;
            else if (status == InstanceDataStatusTypes.invalidModified)
                sgPLDeltaI.State = sgControls.State.Invalid;
            else if (status == InstanceDataStatusTypes.defaultData)
                sgPLDeltaI.State = sgControls.State.Edited;

            // Outside types 3 and 8 parname stays empty, and the status lookup below runs with an
            // empty name.
            string parname = "";
            // Only types 3 and 8 give the dropdown a backing variable.
            switch (devData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3:
                case 8:
                    parname = "PointLevelAdjustMode";
                    break;
            }
            status = devData.GetVariable(parname).Status;
            if (status == InstanceDataStatusTypes.validModified || status == InstanceDataStatusTypes.validModified)
                sgTypeList.State = sgControls.State.Normal;
            else if (status == InstanceDataStatusTypes.invalidModified)
                sgTypeList.State = sgControls.State.Invalid;
            else if (status == InstanceDataStatusTypes.defaultData)
                sgTypeList.State = sgControls.State.Edited;
        }

        /// <summary>
        /// Handles replies to this page's GetCounts requests. Messages are filtered in order by job
        /// type, then by page name, and only then is a field written.
        /// </summary>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // Every path returns "1", whether the message is handled or not.
            if (messageData.JobType != CommJob.JobTypes.dataCollect.ToString()) return "1";

            CommServiceResult o = messageData;
            if (o == null) return "1";

            XmlDocument doc = new XmlDocument();
            // Reads the same DataCollect element built by the button handlers. A reply for another
            // page is left alone and does not re-enable this page's buttons.
            doc.LoadXml(messageData.SpecificData as string);
            // Takes the root element by name; the test below reads the same element through
            // DocumentElement.
            XmlElement root = (XmlElement)doc.SelectSingleNode("DataCollect");
            string pageName = root.GetAttribute("PageName");
            if (pageName != pg.Name.ToString()) return "1";

            // With no collected value, neither field is changed, but the buttons are still enabled
            // again below so that the user can retry.
            if (doc.DocumentElement.GetAttribute("CollectedCounts") != "") 
            {
                // Any selection other than "max" is treated as the min request.
                if (root.GetAttribute("Selection") == "max")
                {
                    // Shows the measured count first and then parses the field text into the
                    // variable, so the stored value matches the display.
                    sgCountsMax.CurrentValue = root.GetAttribute("CollectedCounts");
                    devData.GetVariable(parNameMax).ValueDbl =
                                            DtmMethodsBase.DoubleParse(sgCountsMax.CurrentValue);
                    devData.GetVariable(parNameMax).SetOfflineChanged();
                    sgCountsMax.State = sgControls.State.Edited;
                }
                else
                {
                    // Writes to the variable named in parNameMin, which for types 3 and 8 holds
                    // the crossed name set in AddInitialisation.
                    sgCountsMin.CurrentValue = root.GetAttribute("CollectedCounts");
                    devData.GetVariable(parNameMin).ValueDbl =
                                             DtmMethodsBase.DoubleParse(sgCountsMin.CurrentValue);
                    devData.GetVariable(parNameMin).SetOfflineChanged();
                    sgCountsMin.State = sgControls.State.Edited;
                }
            } 
            // Runs for any reply addressed to this page, even an empty one. The buttons are
            // enabled again without checking IsOnline.
            OnParameterChanged(false);
            cmdGetMinCounts.Enabled = true;
            cmdGetMaxCounts.Enabled = true;
            return "1";
        }

        /// <summary>
        /// Rebuilds the header picture from the current device data.
        /// </summary>
        private void showInfo()
        {
            // The picture is built again on every mode change, keyed by the application type, so
            // the illustration tracks the page setup.
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProTracAdjPoint");
            // Bitmaps are loaded from the Bitmaps folder under the DTM path, and the generator
            // receives devData, so the picture can reflect current values.
            pictGen.Initialize(context.DtmPath + "\\Bitmaps\\", viewSettings, devData, 0, dictionary, context);
            // The picture is chosen by the application type's text value passed to GetPicture.
            pictureHeader.Image = pictGen.GetPicture(devData.GetVariable("ApplicationTypeSel").ValueStr);
        }
    }
}
