/*
 * Wizard page that measures a new pulse rate and lets the user save it. When the page opens,
 * initPage builds a DataCollect XML request and starts a "GetCounts" action, then shows a picture.
 * The device's reply comes back through CallbackMessage, which fills the old rate, the new rate
 * and the tare difference, stores the new rate in the PulseRateLocal variable, and unlocks the
 * counts field. If the user edits the counts, the value is checked with checkDataCollect before
 * PulseRateLocal is updated. StartAsynchronousAction then sends all instance variables with a
 * "Download" action, and the matching callback ends the step.
 */
using System;
using System.Runtime;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI {

    /// <summary>
    /// Page built on AssistentPageBase, whose members arg, navigator, onAction and
    /// onAsyncActionFinished it uses; navigator must also implement ICalibrationNavigator, because
    /// the callback casts it without a check.
    /// </summary>
    public class CalibrationPulseInfo : AssistentPageBase {

        private PictureBox pictureArea;
        /// <summary>
        /// Set each time showInfo runs; it draws the picture from the current variables.
        /// </summary>
        private PictureGenerator pictGen;

        /// <summary>
        /// The only editable field; initPage disables it, and it is enabled only after a
        /// dataCollect callback succeeds.
        /// </summary>
        private sgTextBox sgTextBoxCounts;
        private sgTextBox sgTextBoxProzess;
        private sgTextBox sgTextBoxOldCounts;


        /// <summary>
        /// Holds designer components; disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public CalibrationPulseInfo() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generiert
        /// <summary> 
        /// Erforderliche Methode für die Designer-Unterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgTextBoxOldCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxProzess = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgTextBoxProzess);
            this.panelEdit.Controls.Add(this.sgTextBoxCounts);
            this.panelEdit.Controls.Add(this.sgTextBoxOldCounts);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Size = new System.Drawing.Size(592, 248);
            // 
            // pictureArea
            // 
            this.pictureArea.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.pictureArea.Location = new System.Drawing.Point(16, 16);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(570, 174);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 2;
            this.pictureArea.TabStop = false;
            // 
            // sgTextBoxOldCounts
            // 
            this.sgTextBoxOldCounts.BlockNo = null;
            this.sgTextBoxOldCounts.CurrentUnit = "ct/s";
            this.sgTextBoxOldCounts.CurrentValue = null;
            this.sgTextBoxOldCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxOldCounts.Enabled = false;
            this.sgTextBoxOldCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.None;
            this.sgTextBoxOldCounts.FormatInfo = 0;
            this.sgTextBoxOldCounts.HelpLink = null;
            this.sgTextBoxOldCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.sgTextBoxOldCounts.Label = "Bisherige Pulsrate";
            this.sgTextBoxOldCounts.Location = new System.Drawing.Point(0, 37);
            this.sgTextBoxOldCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.DefaultSatus;
            this.sgTextBoxOldCounts.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxOldCounts.Name = "sgTextBoxOldCounts";
            this.sgTextBoxOldCounts.Readonly = true;
            this.sgTextBoxOldCounts.Size = new System.Drawing.Size(600, 32);
            this.sgTextBoxOldCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.LocalValue;
            this.sgTextBoxOldCounts.TabIndex = 7;
            this.sgTextBoxOldCounts.ToolTip = null;
            this.sgTextBoxOldCounts.ToolTipStatus = null;
            this.sgTextBoxOldCounts.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxOldCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxCounts
            // 
            this.sgTextBoxCounts.BlockNo = null;
            this.sgTextBoxCounts.CurrentUnit = "ct/s";
            this.sgTextBoxCounts.CurrentValue = null;
            this.sgTextBoxCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
            this.sgTextBoxCounts.FormatInfo = 0;
            this.sgTextBoxCounts.HelpLink = null;
            this.sgTextBoxCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.sgTextBoxCounts.Label = "Aktuelle Pulsrate";
            this.sgTextBoxCounts.Location = new System.Drawing.Point(0, 77);
            this.sgTextBoxCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.DefaultSatus;
            this.sgTextBoxCounts.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxCounts.Name = "sgTextBoxCounts";
            this.sgTextBoxCounts.Readonly = false;
            this.sgTextBoxCounts.Size = new System.Drawing.Size(600, 32);
            this.sgTextBoxCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.LocalValue;
            this.sgTextBoxCounts.TabIndex = 8;
            this.sgTextBoxCounts.ToolTip = null;
            this.sgTextBoxCounts.ToolTipStatus = null;
            this.sgTextBoxCounts.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxCounts.ValueChanged += new System.EventHandler(this.sgTextBoxCounts_ValueChanged);
            // 
            // sgTextBoxProzess
            // 
            this.sgTextBoxProzess.BlockNo = null;
            this.sgTextBoxProzess.CurrentUnit = "";
            this.sgTextBoxProzess.CurrentValue = null;
            this.sgTextBoxProzess.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxProzess.Enabled = false;
            this.sgTextBoxProzess.Format = ZALVAREN.EddDtmSuite.sgControls.Format.None;
            this.sgTextBoxProzess.FormatInfo = 0;
            this.sgTextBoxProzess.HelpLink = null;
            this.sgTextBoxProzess.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.sgTextBoxProzess.Label = "Taradifferenz des Prozesswerts";
            this.sgTextBoxProzess.Location = new System.Drawing.Point(0, 117);
            this.sgTextBoxProzess.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.DefaultSatus;
            this.sgTextBoxProzess.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxProzess.Name = "sgTextBoxProzess";
            this.sgTextBoxProzess.Readonly = true;
            this.sgTextBoxProzess.Size = new System.Drawing.Size(600, 32);
            this.sgTextBoxProzess.State = ZALVAREN.EddDtmSuite.sgControls.State.LocalValue;
            this.sgTextBoxProzess.TabIndex = 9;
            this.sgTextBoxProzess.ToolTip = null;
            this.sgTextBoxProzess.ToolTipStatus = null;
            this.sgTextBoxProzess.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxProzess.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // CalibrationPulseInfo
            // 
            this.Name = "CalibrationPulseInfo";
            this.Size = new System.Drawing.Size(592, 480);
            this.Resize += new EventHandler(this.CalibrationPulseGetCounts_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Ist die Seite gültig, also korrekt ausgefüllt?
        /// </summary>
        /// <returns>True wenn die Seite gültig ist, sonst False.</returns>
        public override bool ValidatePage() {
            // Only an empty counts string blocks the page; any other text, including "0", passes
            // here and is handled in StartAsynchronousAction.
            if (sgTextBoxCounts.CurrentValue == "") {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("22"));
                return false;
            }

            else return true;
           
        }

        /// <summary>
        /// Initialisierung der Seite. (Abruf von Werten aus dem GeraeteDTM zum Befuellen der GUI)
        /// </summary>
        /// <returns>True wenn die Initialisierung Erfolgreich, sonst False.</returns>
        protected override bool initPage() {
            // Besides the labels and units, this starts the first measurement; returning false
            // after a failed start keeps the page from counting as initialised.
            minimumSize = new Size(350, 460);
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            ProTracFunctions proTrac = new ProTracFunctions();
            UnitList unitLst = new UnitList(UnitList.Table.NetDtm);

            this.labelHeader.Text = arg.Dictionary.Text("editor1_sId_733");
            sgTextBoxOldCounts.Label = arg.Dictionary.Text("editor2_sId_200529_150011");
            sgTextBoxOldCounts.CurrentUnit = unitLst.Unit(240);
            sgTextBoxCounts.Label = arg.Dictionary.Text("editor1_sId_836");
            sgTextBoxCounts.CurrentUnit = unitLst.Unit(240);
            sgTextBoxProzess.Label = arg.Dictionary.Text("editor1_sId_798");
            // The process field takes its unit from the PvUnit variable, so it follows the
            // device's configured process unit, unlike the two rate fields.
            sgTextBoxProzess.CurrentUnit = unitLst.Unit(arg.Variables.GetVariable("PvUnit").ValueInt);
            // Kept disabled so the user cannot enter a rate before the measured average arrives in
            // CallbackMessage.
            sgTextBoxCounts.Enabled = false;

            string res = "";
            string blck = "RealValueCorrectionWeighScale";
            //method abrufen get dataCollect via XML vom DeviceFunction aufbauen.
            //DataCollect erstellen.
            System.Xml.XmlDocument docRequest = new System.Xml.XmlDocument();
            docRequest.LoadXml("<DataCollect/>");
            System.Xml.XmlElement root = (System.Xml.XmlElement)docRequest.SelectSingleNode("DataCollect");
            root.SetAttribute("PageName", blck);
            // The measuring period is copied as a string from WeighCalibrationNullRateDuration;
            // the reply arrives later through CallbackMessage, not in res.
            root.SetAttribute("Period", arg.Variables.GetVariable("WeighCalibrationNullRateDuration").ValueStr);

            string xmlData = docRequest.InnerXml.ToString();

            // DataCollect des Tara.
            base.onAction("GetCounts", xmlData, ref res); // Methodenaufruf absetzen RealValueCorrectionWeighScale
            // res reports only whether the action was accepted, with "1" meaning success; the
            // measured values themselves come in the later dataCollect callback.
            if (res != "1") {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
                return false;
            }

            // The picture is drawn only after the request was accepted, since the early return
            // skips it.
            showInfo();
            return true;
        }

        public override bool StartAsynchronousAction() {
            string res = "";
            // A download is sent only for a non-empty rate other than "0". For example "350"
            // triggers a download, while "0" or "" do not.
            if (sgTextBoxCounts.CurrentValue != "" && sgTextBoxCounts.CurrentValue != "0")//single value wird geschrieben.
            {
                DownloadRequestInfo downloadRequest = new DownloadRequestInfo();

                // The serialized variables include PulseRateLocal as set by the callback or by a
                // user edit, so this is how the new rate reaches the device.
                downloadRequest.InstanceDataXml = arg.Variables.Serialize();

                //Pulsrate schreiben.
                base.onAction("Download", downloadRequest.Serialize(), ref res);
                return res == "1";
            }
            else {
                // No action was issued, so res is still empty and this comparison yields false.
                return res == "0";
            }
        }

        public override string CallbackMessage(string messageType, Object messageData) {
            //Datacollect beim Geraet auslösen.
            if (messageData is CommServiceResult) {
                CommServiceResult result = messageData as CommServiceResult;
                // Reply to the measurement started in initPage or after a value change; the
                // attributes are read from the root element of SpecificData.
                if ((result.JobType == CommJob.JobTypes.dataCollect.ToString())) {
                    //Start Pulsmessung.
                    if (result.Success == 1) {
                        //TaraResult auswerten.
                        System.Xml.XmlDocument docResult = new System.Xml.XmlDocument();
                        docResult.LoadXml(result.SpecificData as string);

                        (navigator as ICalibrationNavigator).TaraDifference = docResult.DocumentElement.GetAttribute("TaraDifference");
                        (navigator as ICalibrationNavigator).CountAverage = docResult.DocumentElement.GetAttribute("CollectedCounts");
                        // The old rate is read here, before SetOnlineValue below overwrites
                        // PulseRateLocal; reversing these lines would show the new rate twice.
                        sgTextBoxOldCounts.CurrentValue = arg.Variables.GetVariable("PulseRateLocal").ValueStr;
                        sgTextBoxCounts.CurrentValue = (navigator as ICalibrationNavigator).CountAverage;
                        sgTextBoxProzess.CurrentValue = (navigator as ICalibrationNavigator).TaraDifference;
                        arg.Variables.GetVariable("PulseRateLocal").SetOnlineValue(DtmMethodsBase.DoubleParse(sgTextBoxCounts.CurrentValue));
                        // Going back is allowed again and the async step is marked finished before
                        // the counts field is enabled for edits.
                        navigator.BlockStepBack = false;
                        base.onAsyncActionFinished(true);
                        sgTextBoxCounts.Enabled = true;
                    }
                    else {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editor3_sId_248"));
                    }

                }
                // Reply to the Download sent in StartAsynchronousAction; only success finishes the
                // async action, and a failure leaves it open after the message.
                if ((result.JobType == CommJob.JobTypes.downloadFdt.ToString())) {
                    if (result.Success == 1) {
                        base.onAsyncActionFinished(true);
                    }
                    else {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editor3_sId_248"));
                    }

                }
            }
            // "1" is returned for every message type and result, including failures and
            // non-CommServiceResult data.
            return "1";
        }

        /// <summary>
        /// Zeigt notwendige Informationen auf der aktuellen Seite an.
        /// </summary>
        private void showInfo() {
            // Bild anzeigen
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProTracNullRate");
            // Bitmaps are loaded from the Bitmaps folder under the DTM path; the generator name
            // picks which picture is drawn.
            pictGen.Initialize(arg.Context.DtmPath + @"\Bitmaps\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            pictureArea.Image = pictGen.GetPicture("");
        }

        private void CalibrationPulseGetCounts_Resize(object sender, EventArgs e) {
            // All three fields share the left margin and width, which are recomputed from the page
            // width on each resize.
            int editWidth = SpecialPage.EmbeddedControlWidth(Width);
            int positionToolTip = EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(editWidth, 24)[1] + SpecialPage.FieldsMarginLeft;
            sgTextBoxOldCounts.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxCounts.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxProzess.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxOldCounts.Width = editWidth;
            sgTextBoxCounts.Width = editWidth;
            sgTextBoxProzess.Width = editWidth;
        }

        private void sgTextBoxCounts_ValueChanged(object sender, EventArgs e) {
            string blck = "RealValueCorrectionWeighScale";
            // The typed rate is parsed once and written into the request as the CollectedCounts
            // attribute, which the initPage request does not have.
            double collectedCounts = DtmMethodsBase.DoubleParse(sgTextBoxCounts.CurrentValue);
            //method abrufen get dataCollect via XML vom DeviceFunction aufbauen.
            //DataCollect erstellen.
            System.Xml.XmlDocument docRequest = new System.Xml.XmlDocument();
            docRequest.LoadXml("<DataCollect/>");
            System.Xml.XmlElement root = (System.Xml.XmlElement)docRequest.SelectSingleNode("DataCollect");
            root.SetAttribute("PageName", blck);
            root.SetAttribute("Period", arg.Variables.GetVariable("WeighCalibrationNullRateDuration").ValueStr);
            root.SetAttribute("CollectedCounts", collectedCounts.ToString());

            string xmlData = docRequest.InnerXml.ToString();

            // DataCollect des Tara.
            ProTracFunctions proTrac = new ProTracFunctions();
            // Only when checkDataCollect accepts the request is the typed rate stored in
            // PulseRateLocal, marked validModified so it is included in the download, and shown as
            // Valid; otherwise the variable keeps its previous value.
            if (proTrac.checkDataCollect(arg, xmlData)) {
                arg.Variables.GetVariable("PulseRateLocal").ValueDbl = DtmMethodsBase.DoubleParse(sgTextBoxCounts.CurrentValue);
                arg.Variables.GetVariable("PulseRateLocal").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                sgTextBoxCounts.State = State.Valid;
            }        


        }
    }
}
