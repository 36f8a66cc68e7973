/*
 * Shows and changes the network access code of a connected device on one assistant page. initPage
 * asks the authentificationPM2 job for the current values, and CallbackMessage loads the returned
 * PwPsk into the pskInput control. Each edit frees or blocks the step forward according to
 * pskInput.IsValid and marks a download as needed. StartAsynchronousAction sends the new code with
 * the same job type. The state field is set before each request and decides whether a result is
 * the initial read or the download confirmation; a successful download stores the code locally
 * under the device serial number.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{   
    public class AuthentificationPskPM2 : Runtime.GUI.AssistentPageBase
    {
        /// <summary>
        /// Set by every edit of pskInput. Without it StartAsynchronousAction sends nothing and
        /// returns false.
        /// </summary>
        bool downloadRequired;
        MetScanPrMethods func = new MetScanPrMethods();

        protected Runtime.GUI.Util.PictureGenerator pictGen;
        private System.Windows.Forms.PictureBox pictureArea;
        private System.Windows.Forms.Label lblPicInfo;

        
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNotePskInfo;
        /// <summary>
        /// Decides how CallbackMessage handles each job result. Connecting loads the value,
        /// download stores it and ends the action, error hides communication, and the other states
        /// do nothing.
        /// </summary>
        enum States: int
        {
            uninitialized = 0,
            connecting,
            download,
            ready,
            error
        }

        States state = States.uninitialized;
    
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgPskLabel;

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private ZALVAREN.EddDtmSuite.PskInput pskInput;

        public AuthentificationPskPM2()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
        }

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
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

        #region Vom Komponenten-Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.lblPicInfo = new System.Windows.Forms.Label();
            this.sgNotePskInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgPskLabel = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.pskInput = new ZALVAREN.EddDtmSuite.PskInput();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.lblPicInfo);
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.pskInput);
            this.panelEdit.Controls.Add(this.sgPskLabel);
            this.panelEdit.Controls.Add(this.sgNotePskInfo);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 280);
            this.panelEdit.Tag = "";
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
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Location = new System.Drawing.Point(0, 0);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(592, 200);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 1;
            this.pictureArea.TabStop = false;
            // 
            // lblPicInfo
            // 
            this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
            this.lblPicInfo.Name = "lblPicInfo";
            this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
            this.lblPicInfo.TabIndex = 6;
            this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sgNotePskInfo
            // 
            this.sgNotePskInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.ModeCheckError;
            this.sgNotePskInfo.HelpLink = null;
            this.sgNotePskInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgNotePskInfo.Label = "der zugangscode für die netzwerkverbindung...";
            this.sgNotePskInfo.Location = new System.Drawing.Point(24, 96);
            this.sgNotePskInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNotePskInfo.MeasValueStatusSymbolInfo = "";
            this.sgNotePskInfo.Name = "sgNotePskInfo";
            this.sgNotePskInfo.Size = new System.Drawing.Size(536, 56);
            this.sgNotePskInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Editable;
            this.sgNotePskInfo.TabIndex = 4;
            this.sgNotePskInfo.ToolTip = null;
            this.sgNotePskInfo.ToolTipStatus = null;
            // 
            // sgPskLabel
            // 
            this.sgPskLabel.HelpLink = null;
            this.sgPskLabel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgPskLabel.Label = "netzwerk-zugangscode";
            this.sgPskLabel.Location = new System.Drawing.Point(32, 40);
            this.sgPskLabel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgPskLabel.MeasValueStatusSymbolInfo = "";
            this.sgPskLabel.Name = "sgPskLabel";
            this.sgPskLabel.Size = new System.Drawing.Size(176, 24);
            this.sgPskLabel.State = ZALVAREN.EddDtmSuite.sgControls.State.Editable;
            this.sgPskLabel.TabIndex = 7;
            this.sgPskLabel.ToolTip = null;
            this.sgPskLabel.ToolTipStatus = null;
            // 
            // pskInput
            // 
            this.pskInput.Location = new System.Drawing.Point(216, 40);
            this.pskInput.Name = "pskInput";
            this.pskInput.Size = new System.Drawing.Size(360, 24);
            this.pskInput.TabIndex = 8;
            this.pskInput.Value = "----";
            this.pskInput.ValueChanged += new System.EventHandler(this.pskInput_ValueChanged);
            // 
            // AuthentificationPskPM2
            // 
            this.Name = "AuthentificationPskPM2";
            this.Size = new System.Drawing.Size(592, 512);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Keeps the user on the page while pskInput is invalid, showing a message box with the
        /// dictionary text before returning false.
        /// </summary>
        public override bool ValidatePage()
        {
            if (this.pskInput.IsValid == true)
                return true;
            else
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("mattis_sId_29"));
                return false;
            }
        }

        protected override bool initPage()
        {
            this.minimumSize = new Size(600, 488);
            this.panelHeader.Visible = false;
            this.panelPicture.Visible = false;


            this.labelHeader.Text = this.arg.Dictionary.Text("Henrik_sId_160830_134202");
            this.sgPskLabel.Label = arg.Dictionary.Text("Henrik_sId_170125_131106");
            this.sgNotePskInfo.Label = arg.Dictionary.Text("Henrik_sId_160830_134443");

            // Set before the request so that its result is taken as the initial value.
            this.state = States.connecting;

            string XMLData = "<req mode=\"uploadPsk\"/>";
            string result = "";

            base.onAction("authentificationPM2", XMLData, ref result);

            return true;
        }

        /// <summary>
        /// Sends the new code only after an edit and only while pskInput.IsValid holds. Returns
        /// true only when onAction reports "1".
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            if (downloadRequired == true)
            {
                if (this.pskInput.IsValid == true)
                {
                    JobRequestData data = new JobRequestData();
                    XmlDocument xml = new XmlDocument();
                    xml.LoadXml("<req mode=\"downloadPsk\"/>");
                    // Set before onAction so that the completion callback takes the download
                    // branch and finishes the asynchronous action.
                    this.state = States.download;
                    // SetAttribute escapes the value, so special characters in the code cannot
                    // break the request XML.
                    xml.DocumentElement.SetAttribute("newPskPw", this.pskInput.Value );
                    data.SpecificData = xml.InnerXml;
                    
                    string result = "";
                    base.onAction("authentificationPM2", data.SpecificData, ref result);

                    return (result == "1");
                }
            }
            return false;
        }

        /// <summary>
        /// Matches on the type of messageData alone, whatever messageType says, and handles only
        /// authentificationPM2 results. Every call returns "1".
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageData is Runtime.CommServiceResult)
            {

                ZALVAREN.EddDtmSuite.Runtime.CommServiceResult csr = messageData as ZALVAREN.EddDtmSuite.Runtime.CommServiceResult;
                if (csr.JobType == Runtime.CommJob.JobTypes.authentificationPM2.ToString())
                {
                    // A failed job switches to error before the switch, so a failed download never
                    // writes the key store and ends the action as failed.
                    if (csr.Success == 0)
                    {
                        if (csr.ErrInfo != null)
                            arg.Context.OnError(csr.ErrInfo.Message);
                        if (this.state == States.download)
                            base.onAsyncActionFinished(false);
                        this.state = States.error;
                    }

                    switch (state)
                    {
                        case States.uninitialized:
                            break;
                        case States.connecting:
                            // The returned data is read only for the initial value. The download
                            // branch uses the value still held in pskInput.
                            ZALVAREN.EddDtmSuite.Runtime.CsrAuthentification data = csr.SpecificData as ZALVAREN.EddDtmSuite.Runtime.CsrAuthentification;
                            this.pskInput.Value = data.PwPsk;
                            break;
                        case States.download:
                            ZALVAREN.EddDtmSuite.Runtime.KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                            // Stores the value from pskInput, keyed by the serial number of the
                            // online device, and reports success only after that write.
                            keyStorage.WriteTcpIpPsk(arg.Context.OnlineInfo.SerialNumber, this.pskInput.Value);

                            base.onAsyncActionFinished(true);
                            break;
                        case States.ready:
                            break;
                        case States.error:
                            hideCommunication();
                            break;
                    }
                }
            }
            return "1";
        }

        private void sgTextBoxPsk_ValueChanged(object sender, System.EventArgs e)
        {
            checkStepForward();
            downloadRequired = true;
        }

        /// <summary>
        /// Blocks the step forward whenever pskInput reports an invalid value, then reports the
        /// change.
        /// </summary>
        private void checkStepForward()
        {
            if (this.pskInput.IsValid == true )
                navigator.BlockStepForward = false;
            else
                navigator.BlockStepForward = true;
            onDataChanged();
        }

        /// <summary>
        /// Every edit rechecks navigation and marks a download as needed, even for an invalid
        /// value, because StartAsynchronousAction checks IsValid again before sending.
        /// </summary>
        private void pskInput_ValueChanged(object sender, System.EventArgs e)
        {
            checkStepForward();
            downloadRequired = true;
        }
    }
}
