/*
 * Shows a device's trend-recording status: a state text, storage usage as "count / max" with a
 * percentage progress bar, the storage period, and one action button. AddInitialisation sets
 * labels and "---" placeholders, reads the data-set capacity and sample time from devData, renders
 * the trend settings into rtBox1 and leaves the controls disabled. ServiceCallback reacts to each
 * dynamic-values job by reading the activation status and recorded count from the reply XML, then
 * sets the texts, button caption and progress. The button acts on the trendAction stored by the
 * last callback, then disables the controls and clears changeWaitFlag until a later callback
 * enables them again.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using System.Xml;
using System.Xml.XPath;
using System.Resources;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
    /// <summary>
    /// Anzeigeseite der Gerätekurven.
    /// </summary>
    public class DeviceTrendStatusProTrac : specialPagePict
	{
        #region vars
		/// <summary>
		/// Gate for enabling the controls. It is set true after initialisation, after a downloadGui
		/// job, or when a status reply arrives while the page is visible, and the button click sets
		/// it false.
		/// </summary>
		bool changeWaitFlag;

        RTBox rtBox1;
        sgTextBox sgTxtState;
        sgTextBox sgTxtUsage;
        sgTextBox sgTxtPeriod;
        sgButton sgBtnAction;
        ProgressBar progressBar;
        sgTextBox sgDate;

        // Values of TrendStatus_ActivationStatus (1 recording, 0 not, as P3Functions reads it): recording, the button
        // stops it (trend action 0); not recording, the button starts the device trend assistant.
        private enum TrendStatus { ACTIVABLE = 1, RUNNING = 0 }
        /// <summary>
        /// Last activation status parsed in ServiceCallback, which sgBtnAction_Click switches on.
        /// Before any reply it is 0, which selects the start assistant.
        /// </summary>
        private int trendAction = 0;
        /// <summary>
        /// Element name matched by the XPath queries over the dynamic-values reply;
        /// AddInitialisation sets it to "DynVal".
        /// </summary>
        private string DynAddStr = "";
        /// <summary>
        /// Capacity in data sets. It is the divisor for the usage percentage and a factor of the
        /// storage period.
        /// </summary>
        private int trendConditionMaxCount = 0;
        /// <summary>
        /// Sample time that ServiceCallback treats as milliseconds, dividing its product with the
        /// capacity by 1000 to get seconds.
        /// </summary>
        private int trendSamplerateSel = 0;

		#endregion

		#region Standard
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public DeviceTrendStatusProTrac()
        {
          InitializeComponent();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.rtBox1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox();
            this.sgTxtState = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTxtUsage = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTxtPeriod = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgBtnAction = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.sgDate = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgDate);
            this.panelParameter.Controls.Add(this.sgTxtState);
            this.panelParameter.Controls.Add(this.sgTxtUsage);
            this.panelParameter.Controls.Add(this.sgTxtPeriod);
            this.panelParameter.Controls.Add(this.sgBtnAction);
            this.panelParameter.Controls.Add(this.progressBar);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(576, 232);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.pnlHd.Size = new System.Drawing.Size(576, 24);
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
            this.panelPict.Size = new System.Drawing.Size(576, 200);
            this.panelPict.Controls.SetChildIndex(this.pictureHeader, 0);
            this.panelPict.Controls.SetChildIndex(this.rtBox1, 0);
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size(576, 200);
            // 
            // rtBox1
            // 
            this.rtBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rtBox1.Location = new System.Drawing.Point(6, 4);
            this.rtBox1.Name = "rtBox1";
            this.rtBox1.Size = new System.Drawing.Size(556, 192);
            this.rtBox1.TabIndex = 4;
            this.rtBox1.Enter += new System.EventHandler(this.rtBox1_Enter);
            // 
            // sgTxtState
            // 
            this.sgTxtState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTxtState.CurrentUnit = "";
            this.sgTxtState.CurrentValue = null;
            this.sgTxtState.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal190;
            this.sgTxtState.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTxtState.FormatInfo = 0;
            this.sgTxtState.HelpLink = null;
            this.sgTxtState.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal170;
            this.sgTxtState.Label = null;
            this.sgTxtState.Location = new System.Drawing.Point(0, 12);
            this.sgTxtState.Name = "sgTxtState";
            this.sgTxtState.Readonly = true;
            this.sgTxtState.Size = new System.Drawing.Size(570, 24);
            this.sgTxtState.State = ZALVAREN.EddDtmSuite.sgControls.State.UnInitialized;
            this.sgTxtState.TabIndex = 20;
            this.sgTxtState.ToolTip = null;
            this.sgTxtState.ToolTipStatus = null;
            // 
            // sgTxtUsage
            // 
            this.sgTxtUsage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTxtUsage.CurrentUnit = "";
            this.sgTxtUsage.CurrentValue = "";
            this.sgTxtUsage.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal190;
            this.sgTxtUsage.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTxtUsage.FormatInfo = 0;
            this.sgTxtUsage.HelpLink = null;
            this.sgTxtUsage.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal170;
            this.sgTxtUsage.Label = null;
            this.sgTxtUsage.Location = new System.Drawing.Point(0, 42);
            this.sgTxtUsage.Name = "sgTxtUsage";
            this.sgTxtUsage.Readonly = true;
            this.sgTxtUsage.Size = new System.Drawing.Size(570, 24);
            this.sgTxtUsage.State = ZALVAREN.EddDtmSuite.sgControls.State.UnInitialized;
            this.sgTxtUsage.TabIndex = 19;
            this.sgTxtUsage.ToolTip = null;
            this.sgTxtUsage.ToolTipStatus = null;
            // 
            // sgTxtPeriod
            // 
            this.sgTxtPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTxtPeriod.CurrentUnit = "";
            this.sgTxtPeriod.CurrentValue = "";
            this.sgTxtPeriod.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal190;
            this.sgTxtPeriod.Enabled = false;
            this.sgTxtPeriod.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTxtPeriod.FormatInfo = 0;
            this.sgTxtPeriod.HelpLink = null;
            this.sgTxtPeriod.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal170;
            this.sgTxtPeriod.Label = "";
            this.sgTxtPeriod.Location = new System.Drawing.Point(0, 96);
            this.sgTxtPeriod.Name = "sgTxtPeriod";
            this.sgTxtPeriod.Readonly = true;
            this.sgTxtPeriod.Size = new System.Drawing.Size(570, 24);
            this.sgTxtPeriod.State = ZALVAREN.EddDtmSuite.sgControls.State.UnInitialized;
            this.sgTxtPeriod.TabIndex = 18;
            this.sgTxtPeriod.ToolTip = null;
            this.sgTxtPeriod.ToolTipStatus = null;
            // 
            // sgBtnAction
            // 
            this.sgBtnAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgBtnAction.ButtonText = "";
            this.sgBtnAction.HelpLink = null;
            this.sgBtnAction.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal0;
            this.sgBtnAction.Label = null;
            this.sgBtnAction.Location = new System.Drawing.Point(0, 156);
            this.sgBtnAction.Name = "sgBtnAction";
            this.sgBtnAction.Size = new System.Drawing.Size(570, 24);
            this.sgBtnAction.State = ZALVAREN.EddDtmSuite.sgControls.State.UnInitialized;
            this.sgBtnAction.TabIndex = 17;
            this.sgBtnAction.ToolTip = null;
            this.sgBtnAction.ToolTipStatus = null;
            this.sgBtnAction.Click += new System.EventHandler(this.sgBtnAction_Click);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(256, 72);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(304, 16);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 16;
            this.progressBar.Value = 33;
            // 
            // sgDate
            // 
            this.sgDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDate.CurrentUnit = "";
            this.sgDate.CurrentValue = "";
            this.sgDate.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal190;
            this.sgDate.Enabled = false;
            this.sgDate.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgDate.FormatInfo = 0;
            this.sgDate.HelpLink = null;
            this.sgDate.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal170;
            this.sgDate.Label = "Aufzeichnungszeitraum";
            this.sgDate.Location = new System.Drawing.Point(0, 126);
            this.sgDate.Name = "sgDate";
            this.sgDate.Readonly = true;
            this.sgDate.Size = new System.Drawing.Size(570, 24);
            this.sgDate.State = ZALVAREN.EddDtmSuite.sgControls.State.UnInitialized;
            this.sgDate.TabIndex = 21;
            this.sgDate.ToolTip = null;
            this.sgDate.ToolTipStatus = null;
            // 
            // DeviceTrendStatusP3
            // 
            this.Name = "DeviceTrendStatusP3";
            this.Size = new System.Drawing.Size(576, 456);
            this.Resize += new System.EventHandler(this.DeviceTrendStatus_Resize);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region public

        protected override bool AddInitialisation()
        {
            // Matches the designer size of 576×456.
            this.minimalSize = new Size(576, 456);
            // Title
            this.SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId));

            // set help anchors
            this.setHelpId(this.Controls);

            // initialize
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);
            this.sgTxtState.Label = dictionary.Text("3854"); //Zustand
            this.sgTxtUsage.Label = dictionary.Text("3861"); //Speicherplatznutzung
            this.sgTxtPeriod.Label = dictionary.Text("3862");//Speicherperiode

            this.sgBtnAction.ButtonText = dictionary.Text("author1_sId_45"); //Start
            this.sgDate.Label = dictionary.Text("author2_sId_3");          //Aufnahmezeitraum:
            // Initialer Dummy
            this.sgTxtState.CurrentValue = "---";
            this.sgTxtState.CurrentValue = "---";
            this.sgTxtUsage.CurrentValue = "---";
            this.sgTxtPeriod.CurrentValue = "---";

            this.DynAddStr = "DynVal";

            // Both values are read again on every callback that carries a status, so the page
            // follows later changes to the settings.
            trendConditionMaxCount = devData.GetVariable("TrendStatus_MaxNumberRecordedDataSet").ValueInt;
            trendSamplerateSel = devData.GetVariable("TrendBaseRecordSettings_SampleTime_ms").ValueInt;
            // Bundles device data, context, dictionary and parameter list so the settings renderer
            // can fill rtBox1.
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, this.paramList);
            ProTracFunctions func = new ProTracFunctions();
            // Datenaufzeichnung
            DeviceTrendPageFinal.showTrendSettingsProTrac(rtBox1, arg);

            this.sgTxtUsage.Readonly = true;
            this.sgTxtPeriod.Readonly = true;
            this.sgTxtState.Readonly = true;

            this.sgTxtUsage.Format = Format.String;
            this.sgTxtPeriod.Format = Format.String;
            this.sgTxtState.Format = Format.String;

            this.sgTxtUsage.EditSize = EditSize.Normal190;
            this.sgTxtPeriod.EditSize = EditSize.Normal190;
            this.sgTxtState.EditSize = EditSize.Normal190;

            // All inputs start disabled; only an online-checked status reply enables them.
            this.sgTxtUsage.Enabled = false;
            this.sgTxtPeriod.Enabled = false;
            this.sgTxtState.Enabled = false;
            this.sgBtnAction.Enabled = false;

            // Hidden until the first dynamic-values reply. The 0–100 range lets the bar take the
            // percentage directly.
            this.progressBar.Visible = false;
            this.progressBar.Minimum = 0;
            this.progressBar.Maximum = 100;
            // Lets the first online status reply enable the controls without waiting for a
            // download.
            this.changeWaitFlag = true;
            return (true);
        }

		/// <summary>
        /// Auswterung des Dynamischen Antwortpaket
		/// </summary>
        /// <param name="messageType">Nachrichtentyp</param>
		/// <param name="messageData">Inhalt</param>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            bool dynFlag = false;
            // After a downloadGui job the next status reply may enable the controls again.
            if (messageData.JobType == CommJob.JobTypes.downloadGui.ToString())
            {
                // Default Parameter Download hat abgeschlossen, für Aenderung in der Reiter HIDE/SHOW wieder die Anzeige zu anzunehmen;
                // ansonsten wird die Anzeige angehalten.
                this.changeWaitFlag = true;
            }

            // Other job types leave the display untouched; "1" is returned on every path.
            if (messageData.JobType != CommJob.JobTypes.dynamicValues.ToString())
                return ("1");

            XmlElement dynValues = (messageData.SpecificData as CsrDynValues).GetDynValues();

            int progressValue = 0;
            // Shown for each dynamic-values reply; the branches without a status or an online
            // connection hide it again.
            this.progressBar.Visible = true;
            // A missing TrendStatus_ActivationStatus node or an empty valueStr leaves dynFlag
            // false, and the page falls back to placeholders.
            XmlElement dynValue = (XmlElement)dynValues.SelectSingleNode(DynAddStr + "[@name=\"TrendStatus_ActivationStatus\"]");

            if (dynValue != null)
            {
                if (dynValue.GetAttribute("valueStr") != "")
                    dynFlag = true;
            }

            if (dynFlag)
            {
                // TREND ACTION is assigned to the further operation
                this.trendAction = int.Parse(dynValue.GetAttribute("valueStr"));

                // The recorded count is parsed without a check, so it is expected in the same
                // reply as the activation status.
                dynValue = (XmlElement)dynValues.SelectSingleNode(DynAddStr + "[@name=\"TrendStatus_NumberRecordedDataSet\"]");
                int count = int.Parse(dynValue.GetAttribute("valueStr"));

                this.trendConditionMaxCount = devData.GetVariable("TrendStatus_MaxNumberRecordedDataSet").ValueInt;
                this.trendSamplerateSel = devData.GetVariable("TrendBaseRecordSettings_SampleTime_ms").ValueInt;

                switch (this.trendAction)
                {
                    case (int)TrendStatus.ACTIVABLE: // Aufzeichnung läuft
                        // When nothing has been recorded yet and StartTrigger is 1, the state gets
                        // the extra remote-start text.
                        if ((count == 0) && (devData.GetVariable("TrendExtendedRecordSettings_StartTrigger").ValueInt == 1))
                        {
                            this.sgTxtState.CurrentValue = dictionary.Text("2838") + " " + dictionary.Text("3878");  //Initial + Remote Start
                        }
                        else
                        {
                            this.sgTxtState.CurrentValue = dictionary.Text("2838");//Initial
                        }

                        this.sgBtnAction.ButtonText = dictionary.Text("6380"); //Aufzeichnung (Klick stoppt sie)
                        break;
                    case (int)TrendStatus.RUNNING: //nicht aktiv																										
                        this.sgTxtState.CurrentValue = dictionary.Text("sId_63");
                        this.sgBtnAction.ButtonText = dictionary.Text("author1_sId_45");
                        break;
                }
                // Values are shown only for an online-checked connection. Otherwise the
                // placeholders return and everything is disabled, as when no status arrives.
                if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
                {
                    // While the page is visible, a cleared flag is set again, so after a click the
                    // controls come back on the next reply.
                    if (!this.changeWaitFlag && base.Visible)
                        this.changeWaitFlag = true;
                    // in Bereitschaft zu warten bis der Default Parameter komplett downgeladen wurde.
                    if (this.changeWaitFlag)
                    {
                        this.sgTxtUsage.Enabled = true;
                        this.sgTxtPeriod.Enabled = true;
                        this.sgTxtState.Enabled = true;
                        this.sgBtnAction.Enabled = true;
                    }
                    // Rounded up: count 1 of 3 gives 33.3 → 34, and 250 of 1000 gives 25. With a
                    // capacity of 0 it stays 0.
                    if (trendConditionMaxCount > 0)
                        progressValue = (int)Math.Ceiling((System.Convert.ToDouble(count) / System.Convert.ToDouble(trendConditionMaxCount)) * 100);

                    // Clamps a count above capacity (1200 of 1000 → 120 → 100) or a negative
                    // value, because ProgressBar.Value throws outside Minimum–Maximum.
                    if (progressValue > 100) progressValue = 100;
                    if (progressValue < 0) progressValue = 0;

                    this.progressBar.Value = progressValue;

                    this.sgTxtUsage.CurrentValue = count.ToString() + " / " + trendConditionMaxCount.ToString();
                    // The long cast keeps the product from overflowing int, for example 1000 ms ×
                    // 3,000,000 sets. For 1000 ms × 86400 sets the result is 86400 seconds.
                    int deltaSeconds = (int)(trendSamplerateSel * (long)trendConditionMaxCount / 1000);
                    // A product below 1000 gives 0 seconds and an empty period text.
                    if (deltaSeconds != 0)
                    {
                        // TimeSpan carries excess seconds into larger units, so 86400 seconds
                        // shows as "1d 0h 0min 0sec".
                        TimeSpan ts = new TimeSpan(0, 0, 0, deltaSeconds, 0);//day, hr, mn, se, ms
                        this.sgTxtPeriod.CurrentValue = ts.Days + "d " + ts.Hours + "h " + ts.Minutes + "min " + ts.Seconds + "sec ";
                    }
                    else
                    {
                        this.sgTxtPeriod.CurrentValue = "";
                    }
                }
                else
                {
                    this.progressBar.Value = 0;
                    // Dummy
                    this.sgTxtState.CurrentValue = "---";
                    this.sgTxtUsage.CurrentValue = "---";
                    this.sgTxtPeriod.CurrentValue = "---";
                    this.progressBar.Visible = false;
                    this.sgTxtUsage.Enabled = false;
                    this.sgTxtPeriod.Enabled = false;
                    this.sgTxtState.Enabled = false;
                    this.sgBtnAction.Enabled = false;
                }
            }
            else
            {
                this.progressBar.Value = 0;
                // Dummy
                this.sgTxtState.CurrentValue = "---";
                this.sgTxtUsage.CurrentValue = "---";
                this.sgTxtPeriod.CurrentValue = "---";
                this.progressBar.Visible = false;

                this.sgTxtUsage.Enabled = false;
                this.sgTxtPeriod.Enabled = false;
                this.sgTxtState.Enabled = false;
                this.sgBtnAction.Enabled = false;
            }
            return ("1");
        }
        #endregion
        #region private
        private void DeviceTrendStatus_Resize(object sender, System.EventArgs e)
        {
            try
            {
                // The bar spans from tab position 5 to 12 at the current width. An array with
                // fewer than 13 entries throws, and the exception is only logged, leaving the bar
                // in place.
                int[] tabPos = ZALVAREN.EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(this.Width, 24);
                this.progressBar.Left = tabPos[5];
                this.progressBar.Width = tabPos[12] - tabPos[5];
            }
            catch (Exception ex)
            {
                Debug.WriteLine("DeviceTrendStatus_Resize Exception:" + ex.Message, "MainView");
            }
        }

        private void rtBox1_Enter(object sender, System.EventArgs e)
        {
            // Focus moves from the settings box to the parameter panel whenever the box is
            // entered.
            this.panelParameter.Focus();
        }

        private void sgBtnAction_Click(object sender, EventArgs e)
        {
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);
            XmlDocument arg = new XmlDocument();
            arg.LoadXml("<TBAction/>");

            // Value 2 also takes the stop path. Any value other than 0, 1 or 2 sends nothing but
            // still disables the controls.
            switch (this.trendAction)
            {

                case (int)TrendStatus.ACTIVABLE: // Aufzeichnung läuft
                case 2:
                    {
                        // Stoppen
                        XmlElement tbNode = arg.CreateElement("TB_000");
                        tbNode.SetAttribute("enabled", "1");
                        arg.DocumentElement.AppendChild(tbNode);
                        // Re-selects the appended TB_000 so STATUS nests under it, giving
                        // <TBAction><TB_000 enabled="1"><STATUS enabled="1" valueStr="0"
                        // …/></TB_000></TBAction>.
                        XmlElement dynValue = (XmlElement)arg.SelectSingleNode("TBAction/TB_000");
                        tbNode = arg.CreateElement("STATUS");
                        tbNode.SetAttribute("enabled", "1");
                        // Status value 0 is the value the callback shows as not recording.
                        tbNode.SetAttribute("valueStr", "0");
                        tbNode.SetAttribute("valueStrFm", "");
                        tbNode.SetAttribute("status", "");
                        dynValue.AppendChild(tbNode);

                        // The stop action is sent with this page's blockNo, while the assistant
                        // call passes 0.
                        this.DoActions("DeviceTrend", arg.OuterXml, this.blockNo);
                        break;
                    }
                case (int)TrendStatus.RUNNING:   // nicht aktiv: Assistent zum Starten
                    {
                        this.DoActions("StartAssistent", "StartDeviceTrendAssistent", 0);
                        break;
                    }
            }


            // Falls der Benutzer laenger den Anzeigefenster auf Statusseite berechtigt lässt, bis zu weiteren
            // Konfiguration das Fenster verschiedene male aufzumachen, dann erstmal den Dialog verschwinden
            this.progressBar.Visible = false;
            // The controls stay disabled until a reply arrives while the page is visible or a
            // downloadGui job completes.
            this.sgTxtUsage.Enabled = false;
            this.sgTxtPeriod.Enabled = false;
            this.sgTxtState.Enabled = false;
            this.sgBtnAction.Enabled = false;
            this.changeWaitFlag = false;

        }
        #endregion
    }
}
