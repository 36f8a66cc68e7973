/*
 * Wizard page that reads the device's network access code (PSK) into a PskInput control, lets the
 * user edit it and writes it back. It follows the same sequence as the Bluetooth page. initPage
 * sets state to connecting and requests uploadPsk, and CallbackMessage fills the control from the
 * reply. Edits set downloadRequired, and StartAsynchronousAction sends downloadPsk when the input
 * is valid. A successful download reply stores the code under the device's serial number and
 * finishes the action. Validity comes entirely from pskInput.IsValid, which also decides whether
 * the page may be left.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class AuthentificationPskP3 : AssistentPageBase
    {
        // === Die Klasse beinhalten folgende Module ==========================

        private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods func = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods();

        // === Ab hier kann die Klasse um eigene Definitionen erweitert werden ===

        //zum Testen ob der PIN geändert werden muss
        private bool downloadRequired;
        protected PictureGenerator pictGen;
        //State: Aktueller Stand des Methodenablaufes
        private States state;
        private System.Windows.Forms.PictureBox pictureArea;
        private System.Windows.Forms.Label lblPicInfo;
        private sgNote sgNotePskInfo;
        private sgLabel sgPskLabel;
        private PskInput pskInput;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// uninitialized is the field's default value until initPage runs; the callback ignores
        /// replies while in it.
        /// </summary>
        enum States
        {
            uninitialized = 0,
            connecting = 1,
            download = 2,
            ready = 3,
            error = 4
        }

        //Konstruktor
        public AuthentificationPskP3()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
        }

        // Beim Löschen die verwendeten Ressourcen bereinigen Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal; the base class is
            // disposed in both cases.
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
            this.sgNotePskInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.none;
            this.sgNotePskInfo.HelpLink = null;
            this.sgNotePskInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgNotePskInfo.Label = "der zugangscode für die netzwerkverbindung...";
            this.sgNotePskInfo.Location = new System.Drawing.Point(24, 96);
            this.sgNotePskInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNotePskInfo.MeasValueStatusSymbolInfo = "";
            this.sgNotePskInfo.Name = "sgNotePskInfo";
            this.sgNotePskInfo.Size = new System.Drawing.Size(536, 56);
            this.sgNotePskInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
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
            this.sgPskLabel.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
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
            // AuthentificationPskP3
            //
            this.Name = "AuthentificationPskP3";
            this.Size = new System.Drawing.Size(592, 512);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Unlike the Bluetooth page, an invalid code stops leaving the page and shows an
        /// exclamation box with a dictionary text.
        /// </summary>
        public override bool ValidatePage()
        {
            if (!pskInput.IsValid)
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("lukas_sId_29"));
                return false;
            }
            return true;
        }

        protected override bool initPage()
        {
            //MinimumSize und Visible dürfen nur hier gesetzt werden, sonst gibt es Fehler im Layout
            minimumSize = new Size(600, 488);
            panelHeader.Visible = false;
            panelPicture.Visible = false;
            //Überschrift
            labelHeader.Text = arg.Dictionary.Text("Jonas_sId_160830_134202");
            sgPskLabel.Label = arg.Dictionary.Text("Jonas_sId_170125_131106");
            sgNotePskInfo.Label = arg.Dictionary.Text("Jonas_sId_160830_134443");

            state = States.connecting;
            //Anfangswert aus Gerät
            String argumentIn = "<req mode=\"uploadPsk\"/>";
            // The current code arrives later in CallbackMessage; with state set to connecting, the
            // reply's PwPsk is put into pskInput.
            String argumentOut = "";
            base.onAction("authentificationP3", argumentIn, ref argumentOut);
            return true;
        }

        public override bool StartAsynchronousAction()
        {
            // A download happens only after an edit and only while the input is valid; otherwise
            // false is returned.
            if (downloadRequired)
            {
                if (pskInput.IsValid)
                {
                    JobRequestData jobData = new JobRequestData();
                    XmlDocument document = new XmlDocument();
                    document.LoadXml("<req mode=\"downloadPsk\"/>");

                    // state must be download before onAction so the reply reaches the download
                    // branch that stores the code.
                    state = States.download;
                    // The new code travels as the newPskPw attribute on the same req element that
                    // carries the mode.
                    document.DocumentElement.SetAttribute("newPskPw", pskInput.Value);
                    jobData.SpecificData = document.InnerXml;
                    String onActionReturnValue = "";
                    base.onAction("authentificationP3", jobData.SpecificData, ref onActionReturnValue);
                    // True only when onAction wrote "1" into the out string.
                    return onActionReturnValue == @"1";
                }
            }
            return false;
        }

        public override string CallbackMessage(string messageType, object messageData)
        {
            // Messages are filtered by payload type rather than by messageType, so any message
            // carrying a CommServiceResult is examined.
            if (messageData is CommServiceResult)
            {
                CommServiceResult data = messageData as CommServiceResult;
                //Service wurde ausgeführt
                if (data.JobType == CommJob.JobTypes.authentificationP3.ToString())
                {
                    // On failure the error text is reported, and a pending download is closed with
                    // false before state becomes error. The switch then hides the work area, so no
                    // value is read from a failed reply.
                    if (data.Success == 0)
                    {
                        if (data.ErrInfo != null)
                            //Fehlermeldung, wenn ein Fehler auftritt
                            arg.Context.OnError(data.ErrInfo.Message);
                        if (state == States.download)
                            base.onAsyncActionFinished(false);
                        state = States.error;
                    }
                    switch(state)
                    {
                        case States.uninitialized:
                        {
                            break;
                        }
                        case States.connecting:
                        {
                             // Only the upload reply is cast to CsrAuthentification; the download
                             // branch does not look at the payload.
                             CsrAuthentification authData = data.SpecificData as CsrAuthentification;
                             pskInput.Value = authData.PwPsk;
                            break;
                        }
                        //Download des neuen Passwortes
                        case States.download:
                        {
                            // The code from the input control is saved in the key store under the
                            // device's serial number before the action is finished successfully.
                            KeyStorage ks = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                            ks.WriteTcpIpPsk(arg.Context.OnlineInfo.SerialNumber, pskInput.Value);
                            base.onAsyncActionFinished(true);
                            break;
                        }
                        case States.ready:
                        {
                            break;
                        }
                        case States.error:
                        {
                            //Arbeitsbereich wird ausgeblendet, kein Fortschreiben möglich.
                            //FehlerSymbol und Meldung bleiben stehen.
                            base.hideCommunication();
                            break;
                        }
                    }
                }
            }
            // Every message is acknowledged with "1", including ones this page ignores.
            return @"1";
        }

        //EventHandler
        private void sgTextBoxPsk_ValueChanged(object sender, System.EventArgs e)
        {
            checkStepForward();
            downloadRequired = true;
        }

        //Mit dieser Funktion wird überprüft, ob das aktuelle VWS ausgefüllt ist und
        //somit die StepForward Funktion freigeschalten wird werden soll
        private void checkStepForward()
        {
            // The control's own validity decides whether the navigator allows stepping forward;
            // onDataChanged then informs the base control of the edit.
            if (pskInput.IsValid)
                navigator.BlockStepForward = false;
            else
                navigator.BlockStepForward = true;
            base.onDataChanged();
        }
        
        /// <summary>
        /// Wired to pskInput.ValueChanged in InitializeComponent. Each edit re-evaluates the
        /// step-forward block and marks a download as needed, while invalid values are still held
        /// back by the IsValid check in StartAsynchronousAction.
        /// </summary>
        private void pskInput_ValueChanged(object sender, System.EventArgs e)
        {
            checkStepForward();
            downloadRequired = true;
        }
    }
}
