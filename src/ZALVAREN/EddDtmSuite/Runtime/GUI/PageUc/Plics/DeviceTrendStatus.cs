/*
 * Shows the status of a device trend recording: its state, how full it is (as a progress bar and
 * as text), the recording period, a start/stop button and a rich-text summary of the trend
 * settings. AddInitialisation picks the mode from the device type and chooses the XML prefix for
 * dynamic values. It also fills the summary and leaves every status control disabled.
 * ServiceCallback then refreshes the controls from each dynamicValues result and enables them only
 * while the device is online-checked. A button click sends a start or stop request, disables the
 * controls and clears changeWaitFlag, which later callbacks set again before the controls come
 * back.
 */
using System;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Controls;
using System.Xml;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    public class DeviceTrendStatus : specialPagePict
    {
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ProgressBar progressBar;
        private sgButton sgBtnAction;
        private sgTextBox sgTxtPeriod;
        private sgTextBox sgTxtUsage;
        private sgTextBox sgTxtState;
        private RTBox rtBox1;
        /// <summary>
        /// Last trend state read from the device: 0 is not running, 1 is started and 2 is paused;
        /// sgBtnAction_Click uses it to choose between start and stop.
        /// </summary>
        private int trendAction = 0;
        /// <summary>
        /// XPath prefix for dynamic-value elements, for example "TB_003/DynVar" for block 3 when
        /// per-block TB variables exist, otherwise "DynVal".
        /// </summary>
        private string DynAddStr = "";
        /// <summary>
        /// Divisor of the usage percentage and multiplier of the period; refreshed on every
        /// dynamicValues callback.
        /// </summary>
        private double trendConditionMaxCount = 0;
        /// <summary>
        /// Multiplied by trendConditionMaxCount, and the product is read as seconds for the period
        /// text.
        /// </summary>
        private int trendSamplerateSel = 0;

        public DeviceTrendStatus()
        {
            InitializeComponent();
            // Stays false until AddInitialisation has seen the device type.
            metMode = false;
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

        /// <summary>
        /// Designer layout: the state, usage and period boxes and the button stack in
        /// panelParameter, the progress bar sits between the usage and period rows, and rtBox1 is
        /// brought in front of pictureHeader.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.sgBtnAction = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.sgTxtPeriod = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTxtUsage = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTxtState = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.rtBox1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgTxtState);
            this.panelParameter.Controls.Add(this.sgTxtUsage);
            this.panelParameter.Controls.Add(this.sgTxtPeriod);
            this.panelParameter.Controls.Add(this.sgBtnAction);
            this.panelParameter.Controls.Add(this.progressBar);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(544, 232);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.pnlHd.Size = new System.Drawing.Size(544, 24);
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
            this.panelPict.Controls.Add(this.rtBox1);
            this.panelPict.Name = "panelPict";
            this.panelPict.Size = new System.Drawing.Size(544, 200);
            this.panelPict.Controls.SetChildIndex(this.pictureHeader, 0);
            this.panelPict.Controls.SetChildIndex(this.rtBox1, 0);
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size(480, 200);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(272, 80);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(240, 16);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 1;
            this.progressBar.Value = 33;
            // 
            // sgBtnAction
            // 
            this.sgBtnAction.ButtonText = "";
            this.sgBtnAction.HelpLink = null;
            this.sgBtnAction.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(0));
            this.sgBtnAction.Label = null;
            this.sgBtnAction.Location = new System.Drawing.Point(0, 136);
            this.sgBtnAction.Name = "sgBtnAction";
            this.sgBtnAction.Size = new System.Drawing.Size(544, 24);
            this.sgBtnAction.State = ZALVAREN.EddDtmSuite.sgControls.State.CLEAR;
            this.sgBtnAction.TabIndex = 9;
            this.sgBtnAction.ToolTip = null;
            this.sgBtnAction.ToolTipStatus = null;
            this.sgBtnAction.Click += new System.EventHandler(this.sgBtnAction_Click);
            // 
            // sgTxtPeriod
            // 
            this.sgTxtPeriod.CurrentUnit = "";
            this.sgTxtPeriod.CurrentValue = "";
            this.sgTxtPeriod.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.HALF_SIZE;
            this.sgTxtPeriod.Enabled = false;
            this.sgTxtPeriod.Format = ZALVAREN.EddDtmSuite.sgControls.Format.ButtonField;
            this.sgTxtPeriod.FormatInfo = 0;
            this.sgTxtPeriod.HelpLink = null;
            this.sgTxtPeriod.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(1));
            this.sgTxtPeriod.Label = "";
            this.sgTxtPeriod.Location = new System.Drawing.Point(0, 104);
            this.sgTxtPeriod.Name = "sgTxtPeriod";
            this.sgTxtPeriod.Readonly = true;
            this.sgTxtPeriod.Size = new System.Drawing.Size(544, 24);
            this.sgTxtPeriod.State = ZALVAREN.EddDtmSuite.sgControls.State.CLEAR;
            this.sgTxtPeriod.TabIndex = 13;
            this.sgTxtPeriod.ToolTip = null;
            this.sgTxtPeriod.ToolTipStatus = null;
            // 
            // sgTxtUsage
            // 
            this.sgTxtUsage.CurrentUnit = "";
            this.sgTxtUsage.CurrentValue = "";
            this.sgTxtUsage.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.HALF_SIZE;
            this.sgTxtUsage.Format = ZALVAREN.EddDtmSuite.sgControls.Format.ButtonField;
            this.sgTxtUsage.FormatInfo = 0;
            this.sgTxtUsage.HelpLink = null;
            this.sgTxtUsage.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(1));
            this.sgTxtUsage.Label = null;
            this.sgTxtUsage.Location = new System.Drawing.Point(0, 48);
            this.sgTxtUsage.Name = "sgTxtUsage";
            this.sgTxtUsage.Readonly = true;
            this.sgTxtUsage.Size = new System.Drawing.Size(544, 24);
            this.sgTxtUsage.State = ZALVAREN.EddDtmSuite.sgControls.State.CLEAR;
            this.sgTxtUsage.TabIndex = 14;
            this.sgTxtUsage.ToolTip = null;
            this.sgTxtUsage.ToolTipStatus = null;
            // 
            // sgTxtState
            // 
            this.sgTxtState.CurrentUnit = "";
            this.sgTxtState.CurrentValue = null;
            this.sgTxtState.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.HALF_SIZE;
            this.sgTxtState.Format = ZALVAREN.EddDtmSuite.sgControls.Format.ButtonField;
            this.sgTxtState.FormatInfo = 0;
            this.sgTxtState.HelpLink = null;
            this.sgTxtState.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(1));
            this.sgTxtState.Label = null;
            this.sgTxtState.Location = new System.Drawing.Point(0, 16);
            this.sgTxtState.Name = "sgTxtState";
            this.sgTxtState.Readonly = true;
            this.sgTxtState.Size = new System.Drawing.Size(544, 24);
            this.sgTxtState.State = ZALVAREN.EddDtmSuite.sgControls.State.CLEAR;
            this.sgTxtState.TabIndex = 15;
            this.sgTxtState.ToolTip = null;
            this.sgTxtState.ToolTipStatus = null;
            // 
            // rtBox1
            // 
            this.rtBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rtBox1.Location = new System.Drawing.Point(8, 4);
            this.rtBox1.Name = "rtBox1";
            this.rtBox1.Size = new System.Drawing.Size(448, 192);
            this.rtBox1.TabIndex = 3;
            this.rtBox1.Enter += new System.EventHandler(this.rtBox1_Enter);
            // 
            // DeviceTrendStatus
            // 
            this.Name = "DeviceTrendStatus";
            this.Size = new System.Drawing.Size(544, 456);
            this.Resize += new System.EventHandler(this.DeviceTrendStatus_Resize);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        protected  override bool AddInitialisation()
        {
            // Same size as the designer size of the page.
            minimalSize = new System.Drawing.Size(544, 456);
            this.setHelpId(Controls);
            metMode = false;
            // metMode is set only for the Met6xx and Prad6x measuring types.
            ZalvarenSubDeviceId zalvarenDev = new ZalvarenSubDeviceId(context.DeviceTypeId);
            if (zalvarenDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx ||
                zalvarenDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Prad6x)
                metMode = true;    //new mode for mps400/410 devices
            sgTxtUsage.Label = dictionary.Text("3861");
            sgTxtPeriod.Label = dictionary.Text("3862");
            sgTxtState.Label = dictionary.Text("3854");
            // The idle button text depends on the mode; ServiceCallback restores the same pair
            // whenever the trend state returns to 0.
            if (metMode)
                sgBtnAction.ButtonText = dictionary.Text("2131");
            else
                sgBtnAction.ButtonText = dictionary.Text("alex_sId_45");

            // Placeholders shown until the first online callback brings values.
            sgTxtState.CurrentValue = "---";
            sgTxtUsage.CurrentValue = "---";
            sgTxtPeriod.CurrentValue = "---";

            this.SetHeader(dictionary.Text(pg.HeaderId, (blockNo + 1).ToString()), dictionary.Text(pg.HeaderInfoId));
            // A block-specific TrendActive variable selects per-block addressing for the prefix
            // and the variables; otherwise the device-wide variables are used.
            if (devData.GetVariable("TrendActive", "TB", blockNo) != null)
            {
                DynAddStr = "TB_" + blockNo.ToString("000") + "/DynVar";
                trendConditionMaxCount = devData.GetVariable("TrendConditionMaxCount", "TB", blockNo).ValueDbl;
                trendSamplerateSel = devData.GetVariable("TrendSamplerateSel", "TB", blockNo).ValueInt;
            }
            else
            {
                DynAddStr = "DynVal";
                trendConditionMaxCount = devData.GetVariable("TrendConditionMaxCount").ValueDbl;
                trendSamplerateSel = devData.GetVariable("TrendSamplerateSel").ValueInt;
            }

            if (metMode)
            {
                // The metMode path passes the page's block number, while the other path below
                // always passes block 0.
                DtmMethodArgument dtmMethodArgument = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(dtmMethodArgument.Context.FunctionNameSpace);
                // Devices that pass IsMet8xx get their summary built here item by item; other
                // metMode devices have it written by MetFinal.
                if (functions.IsMet8xx(dtmMethodArgument))
                {

                    MetV2Functions met8xxfuncs = DtmMethodsBase.GetFunctionsByNamespace(dtmMethodArgument.Context.FunctionNameSpace) as MetV2Functions;
                    AssistantSummaryItem[] summaryTrend = met8xxfuncs.WizzardSummaryDeviceTrend(dtmMethodArgument);

                    RtSection rts;

                    string divider = "\t";
                    string eol = "\n";

                    // Captions and text items are written the same way, as bold 9-point lines;
                    // every other item becomes a tab, label, tab, value row with the "600;4000"
                    // setting.
                    foreach (AssistantSummaryItem ti in summaryTrend)
                    {
                        if (ti.ItemType == AssistantSummaryItem.SummaryType.Caption)
                        {
                            rts = rtBox1.Add(ti.Label + eol, "4000");
                            rts.FontSize = 9;
                            rts.Bold = true;
                        }
                        else if (ti.ItemType == AssistantSummaryItem.SummaryType.Text)
                        {
                            rts = rtBox1.Add(ti.Label + eol, "4000");
                            rts.FontSize = 9;
                            rts.Bold = true;
                        }
                        else
                        {
                            rts = rtBox1.Add(divider + ti.Label + divider + ti.Value + eol, "600;4000");
                        }
                    }
                    // Renders the text once, after all sections have been added.
                    rtBox1.RefreshText();
                }
                else
                    MetFinal.ShowTrendSettings(rtBox1, dtmMethodArgument);
            }
            else
            {
                DtmMethodArgument dtmMethodArgument = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
                DeviceTrendPageFinal.showTrendSettingsPlics(rtBox1, dtmMethodArgument);
            }
            // Repeats the designer settings and leaves all status controls disabled and the bar
            // hidden until ServiceCallback sees an online device.
            sgTxtUsage.Readonly = true;
            sgTxtPeriod.Readonly = true;
            sgTxtState.Readonly = true;
            sgTxtUsage.Format = Format.ButtonField;
            sgTxtPeriod.Format = Format.ButtonField;
            sgTxtState.Format = Format.ButtonField;
            sgTxtUsage.EditSize = EditSize.HALF_SIZE;
            sgTxtPeriod.EditSize = EditSize.HALF_SIZE;
            sgTxtState.EditSize = EditSize.HALF_SIZE;
            sgTxtUsage.Enabled = false;
            sgTxtPeriod.Enabled = false;
            sgTxtState.Enabled = false;
            sgBtnAction.Enabled = false;
            progressBar.Visible = false;
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            // Starts true so the first online dynamicValues callback may enable the controls.
            changeWaitFlag = true;
            return true; //succ
        }


        /// <summary>
        /// Handles communication results and returns "1" for every job type; only dynamicValues
        /// results update the page.
        /// </summary>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // The result of the deviceTrend job sent by the button re-arms changeWaitFlag so the
            // controls can be enabled again.
            if (messageData.JobType == CommJob.JobTypes.deviceTrend.ToString())
            {
                changeWaitFlag = true;
            }

            if (messageData.JobType != CommJob.JobTypes.dynamicValues.ToString())
            {
                return "1"; //success
            }
            // Assumes a dynamicValues job carries CsrDynValues as its specific data.
            XmlElement dynDoc = (messageData.SpecificData as CsrDynValues).GetDynValues();
            int usage = 0;
            // Shown up front; both reset branches below hide it again.
            progressBar.Visible = true;
            XmlElement el;

            // For example "TB_003/DynVar[@name=\"TrendAction\"]" relative to dynDoc; without that
            // element the page is reset at the bottom.
            el = (XmlElement)dynDoc.SelectSingleNode(DynAddStr + "[@name=\"TrendAction\"]");
            if (el != null)
            {
                trendAction = DtmMethodsBase.IntParse(el.GetAttribute("valueStr"));
                // Any other value leaves the state text and button unchanged but is still stored
                // in trendAction.
                switch (trendAction)
                {
                    case 1:
                        sgTxtState.CurrentValue = dictionary.Text("2838") + " " + dictionary.Text("3878"); //started
                        sgBtnAction.ButtonText = dictionary.Text("6380"); //stop
                        break;
                    case 2: //pause
                        sgTxtState.CurrentValue = dictionary.Text("2838"); // stopped
                        sgBtnAction.ButtonText = dictionary.Text("6380"); //stop
                        break;
                    case 0: //notRunning
                        sgTxtState.CurrentValue = dictionary.Text("sId_63"); // notRunning
                        if (metMode)
                            sgBtnAction.ButtonText = dictionary.Text("2131");
                        else
                            sgBtnAction.ButtonText = dictionary.Text("alex_sId_45");

                        break;
                }
                // Read again on every callback so a changed sample rate shows up in the period.
                if (devData.GetVariable("TrendActive", "TB", blockNo) != null)
                {
                    trendSamplerateSel = devData.GetVariable("TrendSamplerateSel", "TB", blockNo).ValueInt;
                }
                else
                {
                    trendSamplerateSel = devData.GetVariable("TrendSamplerateSel").ValueInt;
                }
                el = (XmlElement)dynDoc.SelectSingleNode(DynAddStr + "[@name=\"TrendCount\"]");
                double mwco = DtmMethodsBase.DoubleParse(el.GetAttribute("valueStr"));

                // metMode takes the maximum count from the MW_COUNTMAX dynamic element, the other
                // mode from the device variable.
                if (metMode)
                {
                    el = (XmlElement)dynDoc.SelectSingleNode(DynAddStr + "[@name=\"MW_COUNTMAX\"]");
                    trendConditionMaxCount = DtmMethodsBase.DoubleParse(el.GetAttribute("valueStr"));
                }
                else
                {
                    trendConditionMaxCount = devData.GetVariable("TrendConditionMaxCount").ValueInt;
                }
                bool devSupportsTrend = true;

                if (metMode)
                {
                    // el still holds the MW_COUNTMAX element here; its enabled attribute must be
                    // "1", while outside metMode trend support is assumed.
                    devSupportsTrend = el.GetAttribute("enabled") == "1";
                }
                if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked && devSupportsTrend)
                {
                    // After a click the flag is false, so this callback leaves the controls
                    // disabled; if the page is visible it sets the flag, and the following
                    // callback enables them.
                    if (changeWaitFlag)
                    {
                        sgTxtUsage.Enabled = true;
                        sgTxtPeriod.Enabled = true;
                        sgTxtState.Enabled = true;
                        sgBtnAction.Enabled = true;
                    }
                    if ((!changeWaitFlag) && base.Visible)
                        changeWaitFlag = true;
                    // For example mwco 1 and maximum 3 give 33.3, rounded up to 34; 250 of 1000
                    // gives 25. A maximum of 0 leaves usage at 0, and the clamp keeps it within
                    // the bar's range of 0 to 100.
                    if (trendConditionMaxCount > 0)
                        usage = (int)Math.Ceiling((double)mwco / trendConditionMaxCount * 100.0);
                    if (usage > 100)
                        usage = 100;
                    if (usage < 0)
                        usage = 0;
                    progressBar.Value = usage;
                    sgTxtUsage.CurrentValue = mwco.ToString() + " / " + trendConditionMaxCount.ToString();

                    // For example 60 * 1500 = 90000 seconds gives days 1 and seconds 3600, shown
                    // as "1d 1h 0min 0sec ". Splitting off whole days keeps the seconds passed to
                    // TimeSpan under one day.
                    long duration = trendSamplerateSel * (long)trendConditionMaxCount;
                    if (duration != 0)
                    {
                        int days = (int)(duration / (60 * 60 * 24));
                        int seconds = (int)(duration % (60 * 60 * 24));
                        TimeSpan tspan = new TimeSpan(days, 0, 0, seconds);
                        sgTxtPeriod.CurrentValue = tspan.Days.ToString() + "d " + tspan.Hours.ToString() + "h " + tspan.Minutes.ToString() + "min " + tspan.Seconds.ToString() + "sec ";
                    }
                    else
                    {
                        // A zero sample rate or count leaves the period empty.
                        sgTxtPeriod.CurrentValue = "";
                    }

                }
                else
                {
                    // Offline, or trend not enabled in metMode: blank the values and disable
                    // everything.
                    progressBar.Value = 0;
                    sgTxtState.CurrentValue = "---";
                    sgTxtUsage.CurrentValue = "---";
                    sgTxtPeriod.CurrentValue = "---";
                    progressBar.Visible = false;
                    sgTxtUsage.Enabled = false;
                    sgTxtPeriod.Enabled = false;
                    sgTxtState.Enabled = false;
                    sgBtnAction.Enabled = false;


                }
            }
            else
            {
                // No TrendAction element: the same reset as the offline case.
                progressBar.Value = 0;
                sgTxtState.CurrentValue = "---";
                sgTxtUsage.CurrentValue = "---";
                sgTxtPeriod.CurrentValue = "---";
                progressBar.Visible = false;
                sgTxtUsage.Enabled = false;
                sgTxtPeriod.Enabled = false;
                sgTxtState.Enabled = false;
                sgBtnAction.Enabled = false;

            }
            return "1"; //Suc
        }

        /// <summary>
        /// Chooses start or stop from the trendAction stored by the last callback.
        /// </summary>
        private void sgBtnAction_Click(object sender, EventArgs e)
        {
            XmlElement el, el2;
            // This local hides the metMode field and, as the field, is true for MPS400 and MPS410,
            // whose button starts the recording when it is not running.
            bool metMode = false;
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            switch (zalvarenSubDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.Met6xx:
                case ZalvarenSubDeviceId.MeasuringTypes.Prad6x:
                    metMode = true;
                    break;
                default:
                    break;
            }

            // A start request for block 3 looks like <TBAction><TB_003 enabled="1"><STATUS
            // enabled="1" valueStr="1" valueStrFm="" status=""/></TB_003></TBAction>.
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml("<TBAction/>");
            switch (trendAction)
            {
                case 0: //notRunning
                    if (metMode)
                    {
                        el = xDoc.CreateElement("TB_0" + blockNo.ToString("00"));
                        el.SetAttribute("enabled", "1");
                        xDoc.DocumentElement.AppendChild(el);
                        // Looks up the element just appended, by its path, to attach STATUS under
                        // it.
                        el2 = (XmlElement)xDoc.SelectSingleNode("TBAction/TB_0" + blockNo.ToString("00"));
                        el = xDoc.CreateElement("STATUS");
                        el.SetAttribute("enabled", "1");
                        el.SetAttribute("valueStr", "1");
                        el.SetAttribute("valueStrFm", "");
                        el.SetAttribute("status", "");
                        el2.AppendChild(el);
                        DoActions("DeviceTrend", xDoc.OuterXml, blockNo);
                    }
                    else
                    {
                        // Outside metMode the idle button opens the device trend assistant instead
                        // of sending a request.
                        DoActions("StartAssistent", "StartDeviceTrendAssistent", 0);
                    }
                    break;

                // Both running and paused send STATUS valueStr "0", which stops the recording.
                case 1: //run
                case 2: //pause
                    el = xDoc.CreateElement("TB_0" + blockNo.ToString("00"));
                    el.SetAttribute("enabled", "1");
                    xDoc.DocumentElement.AppendChild(el);
                    el2 = (XmlElement)xDoc.SelectSingleNode("TBAction/TB_0" + blockNo.ToString("00"));
                    el = xDoc.CreateElement("STATUS");
                    el.SetAttribute("enabled", "1");
                    el.SetAttribute("valueStr", "0");
                    el.SetAttribute("valueStrFm", "");
                    el.SetAttribute("status", "");
                    el2.AppendChild(el);
                    DoActions("DeviceTrend", xDoc.OuterXml, blockNo);
                    break;
            }

            // Runs for every trendAction, including values outside 0 to 2 for which nothing is
            // sent; the controls stay disabled until changeWaitFlag is set again.
            progressBar.Visible = false;
            sgTxtUsage.Enabled = false;
            sgTxtPeriod.Enabled = false;
            sgTxtState.Enabled = false;
            sgBtnAction.Enabled = false;
            changeWaitFlag = false;
        }

        private bool metMode;
        /// <summary>
        /// False from a button click until a deviceTrend result or a visible dynamicValues callback
        /// sets it; ServiceCallback enables controls only while it is true.
        /// </summary>
        private bool changeWaitFlag;


        /// <summary>
        /// Outside metMode the settings text is redrawn from the current parameters; metMode pages
        /// keep the text built in AddInitialisation.
        /// </summary>
        public override void OnParameterChanged()
        {
            base.OnParameterChanged();
            DtmMethodArgument dtmArgument = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
            if (!metMode)
            {
                DeviceTrendPageFinal.showTrendSettingsPlics(rtBox1, dtmArgument);
            }
        }

        /// <summary>
        /// Widens the status controls to their parent, then spans the progress bar from tab
        /// position 5 to tab position 12 of the state box, offset by the box's Left.
        /// </summary>
        private void DeviceTrendStatus_Resize(object sender, EventArgs e)
        {
            base.ResizeEmbeddedControl(sgBtnAction, sgBtnAction.Parent.Width);
            base.ResizeEmbeddedControl(sgTxtPeriod, sgTxtPeriod.Parent.Width);
            base.ResizeEmbeddedControl(sgTxtUsage, sgTxtUsage.Parent.Width);
            base.ResizeEmbeddedControl(sgTxtState, sgTxtState.Parent.Width);
            int tabPos5 = sgBaseControl.GetTabPositions(sgTxtState.Width, 24)[5];
            progressBar.Left = tabPos5 + sgTxtState.Left;
            progressBar.Width = sgBaseControl.GetTabPositions(sgTxtState.Width, 24)[12] - tabPos5;

        }
        /// <summary>
        /// Passes focus on to panelParameter whenever rtBox1 would receive it.
        /// </summary>
        private void rtBox1_Enter(object sender, EventArgs e)
        {
            panelParameter.Focus();
        }


    }
}
