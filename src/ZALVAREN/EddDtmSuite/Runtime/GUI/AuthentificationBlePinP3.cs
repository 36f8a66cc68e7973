/*
 * Wizard page that reads the device's Bluetooth access code, lets the user edit it and writes a
 * new six-character code back. initPage sets state to connecting and sends an upload request
 * through onAction. The reply arrives in CallbackMessage, which uses state to tell the upload
 * reply from the download reply. Editing the field validates it and sets downloadRequired, after
 * which StartAsynchronousAction sends a downloadBlePin request. A successful download reply
 * updates the change counter, stores the code under the device's serial number and finishes the
 * asynchronous action. A failed reply of either kind moves state to error and hides the work area.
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
    public class AuthentificationBlePinP3 : AssistentPageBase
    {
        // === Ab hier kann die Klasse um eigene Definitionen erweitert werden ===

        protected PictureGenerator pictGen;
        //zum Testen ob der PIN geändert werden muss
        private bool downloadRequired;
        //State: Aktueller Stand des Methodenablaufes
        private States state;
        private System.Windows.Forms.PictureBox pictureArea;
        private System.Windows.Forms.Label lblPicInfo;
        private sgTextBoxAssistent sgTextBoxBlePin;
        private sgNote sgNoteBlePinInfo;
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
        public AuthentificationBlePinP3()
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
            this.sgTextBoxBlePin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgNoteBlePinInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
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
            this.panelEdit.Controls.Add(this.sgNoteBlePinInfo);
            this.panelEdit.Controls.Add(this.sgTextBoxBlePin);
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
            // sgTextBoxBlePin
            //
            this.sgTextBoxBlePin.CurrentUnit = "";
            this.sgTextBoxBlePin.CurrentValue = null;
            this.sgTextBoxBlePin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.L;
            this.sgTextBoxBlePin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxBlePin.FormatInfo = 6;
            this.sgTextBoxBlePin.HelpLink = null;
            this.sgTextBoxBlePin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxBlePin.Label = "Bluetooth-Zugangscode";
            this.sgTextBoxBlePin.Location = new System.Drawing.Point(24, 56);
            this.sgTextBoxBlePin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxBlePin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxBlePin.Name = "sgTextBoxBlePin";
            this.sgTextBoxBlePin.Readonly = false;
            this.sgTextBoxBlePin.Size = new System.Drawing.Size(536, 24);
            this.sgTextBoxBlePin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxBlePin.TabIndex = 3;
            this.sgTextBoxBlePin.ToolTip = null;
            this.sgTextBoxBlePin.ToolTipStatus = null;
            this.sgTextBoxBlePin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxBlePin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxBlePin.ValueChanged += new System.EventHandler(this.sgTextBoxBlePin_ValueChanged);
            //
            // sgNoteBlePinInfo
            //
            this.sgNoteBlePinInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.none;
            this.sgNoteBlePinInfo.HelpLink = null;
            this.sgNoteBlePinInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgNoteBlePinInfo.Label = "Der Bluetooth-Zugangscode...";
            this.sgNoteBlePinInfo.Location = new System.Drawing.Point(24, 96);
            this.sgNoteBlePinInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteBlePinInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteBlePinInfo.Name = "sgNoteBlePinInfo";
            this.sgNoteBlePinInfo.Size = new System.Drawing.Size(536, 56);
            this.sgNoteBlePinInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteBlePinInfo.TabIndex = 4;
            this.sgNoteBlePinInfo.ToolTip = null;
            this.sgNoteBlePinInfo.ToolTipStatus = null;
            //
            // AuthentificationBlePinPM2
            //
            this.Name = "AuthentificationBlePinPM2";
            this.Size = new System.Drawing.Size(592, 512);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// The page is always accepted here; the six-character rule is enforced through State.Error
        /// and BlockStepForward instead.
        /// </summary>
        public override bool ValidatePage()
        {
            return true;
        }

        protected override bool initPage()
        {
            //MinimumSize und Visible dürfen nur hier gesetzt werden, sonst gibt es Fehler im Layout
            minimumSize = new Size(600, 488);
            panelHeader.Visible = false;
            panelPicture.Visible = false;
            //Überschrift
            labelHeader.Text = arg.Dictionary.Text("Jonas_sId_170125_113124");
            sgTextBoxBlePin.Label = arg.Dictionary.Text("Jonas_sId_160830_133948");
            sgNoteBlePinInfo.Label = arg.Dictionary.Text("Jonas_sId_160830_134240");
            sgTextBoxBlePin.Format = Format.String;

            // Update BLE-PIN
            state = States.connecting;
            //Anfangswert aus Gerät
            String argumentIn = "<req mode=\"upload\"/>";
            // The device's current code comes back through CallbackMessage rather than
            // argumentOut; because state is connecting at that point, the callback copies PwBle
            // into the text box.
            String argumentOut = "";
            base.onAction("authentificationP3", argumentIn, ref argumentOut);
            return true;
        }

        public override bool StartAsynchronousAction()
        {
            // Both checks must pass: an edit happened since the page opened, and the last edit
            // passed validation (State.Changed). Otherwise nothing is sent and false is returned,
            // e.g. after typing five characters.
            if (downloadRequired)
            {
                if (sgTextBoxBlePin.State == State.Changed)
                {
                    JobRequestData jobData = new JobRequestData();
                    XmlDocument document = new XmlDocument();
                    document.LoadXml("<req mode=\"downloadBlePin\"/>");

                    // state must become download before onAction so the reply is routed to the
                    // download branch of CallbackMessage.
                    state = States.download;
                    // This yields one req element carrying both the mode and the new code as
                    // attributes; XmlDocument escapes the attribute value when it is serialized.
                    document.DocumentElement.SetAttribute("newBlePin", sgTextBoxBlePin.CurrentValue);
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
            //Kommunikation wurde zu ende ausgeführt
            if (messageType == @"ServiceCallback")
            {
                // The as cast yields null for any other payload type.
                CommServiceResult data = messageData as CommServiceResult;
                //Service wurde ausgeführt
                if (data.JobType == CommJob.JobTypes.authentificationP3.ToString())
                {
                    // Success 0 marks a failure. The error text goes to the context, and a pending
                    // download is closed with false before state is overwritten. The switch below
                    // then takes the error branch. This order matters because testing for download
                    // after setting error would never finish the action.
                    if (data.Success == 0)
                    {
                        if (data.ErrInfo != null)
                            //Fehlermeldung, wenn ein Fehler auftritt
                            arg.Context.OnError(data.ErrInfo.Message);
                        if (state == States.download)
                            base.onAsyncActionFinished(false);
                        state = States.error;
                    }
                    // The payload is read only in the connecting and download branches.
                    CsrAuthentification authData = data.SpecificData as CsrAuthentification;
                    switch(state)
                    {
                        case States.uninitialized:
                        {
                            break;
                        }
                        case States.connecting:
                        {
                            sgTextBoxBlePin.CurrentValue = authData.PwBle;
                            break;
                        }
                        //Download des neuen Passwortes
                        case States.download:
                        {
                            // An empty ChangeCounterSb means the reply brings no new counter, so
                            // the stored variable is left unchanged.
                            if (authData.ChangeCounterSb != "")
                            {
                                //Der ChangeCounter muss aktualisiert werden wenn das Passwort geändert wurde
                                //Auf der Oberfläche wird dieser Wert wieder auf 0 gesetzt
                                arg.Variables.GetVariable("ChangeCounterSb").ValueStr = authData.ChangeCounterSb;
                                base.onDataChanged(); //ChangeCounter wird gespeichert
                            }
                            // The code that was sent, not a value from the reply, is written to
                            // the key store under the device's serial number.
                            KeyStorage ks = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                            ks.WriteBluetoothPin(arg.Context.OnlineInfo.SerialNumber, sgTextBoxBlePin.CurrentValue);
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

        //Mit dieser Funktion wird überprüft, ob das aktuelle VWS ausgefüllt ist und
        //somit die StepForward Funktion freigeschalten wird werden soll
        private void checkStepForward()
        {
            // Only State.Error blocks stepping forward; onDataChanged then lets the base control
            // react to each edit.
            if (sgTextBoxBlePin.State == State.Error)
                navigator.BlockStepForward = true;
            else
                navigator.BlockStepForward = false;
            base.onDataChanged();
        }

        //EventHandler
        private void sgTextBoxBlePin_ValueChanged(object sender, System.EventArgs e)
        {
            bool validationOK = true;
            // Example: "12345" has length 5, so the state becomes Error and forward is blocked.
            // "123456" becomes Changed. An empty string already fails the length test.
            if (!(sgTextBoxBlePin.CurrentValue.Length == 6))
                validationOK = false;
            if (validationOK && sgTextBoxBlePin.CurrentValue != "")
                sgTextBoxBlePin.State = State.Changed;
            else
                sgTextBoxBlePin.State = State.Error;
            checkStepForward();
            // This flag is set even after an invalid entry; the State.Changed check in
            // StartAsynchronousAction keeps such a code from being sent.
            downloadRequired = true;
        }
    }
}
