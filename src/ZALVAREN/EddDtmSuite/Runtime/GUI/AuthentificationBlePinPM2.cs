/*
 * Shows and changes the Bluetooth access code of a connected device on one assistant page.
 * initPage asks the authentificationPM2 job for the current values, and CallbackMessage puts the
 * returned PwBle into the text box. Each edit checks the code length, then blocks or frees the
 * step forward and marks a download as needed. StartAsynchronousAction sends the new code with the
 * same job type. The state field is set before each request and tells CallbackMessage whether a
 * result is the initial read or the download confirmation; a successful download stores the code
 * locally under the device serial number.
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
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class AuthentificationBlePinPM2 : Runtime.GUI.AssistentPageBase
    {
        MetScanPrMethods func = new MetScanPrMethods();

        protected Runtime.GUI.Util.PictureGenerator pictGen;
        private System.Windows.Forms.PictureBox pictureArea;
        private System.Windows.Forms.Label lblPicInfo;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxBlePin;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteBlePinInfo;
        /// <summary>
        /// Set by every edit of the code box. StartAsynchronousAction sends a download only while
        /// this is true, so an untouched page starts no asynchronous action.
        /// </summary>
        bool downloadRequired;

        /// <summary>
        /// Decides how CallbackMessage handles each result of the authentificationPM2 job.
        /// Connecting fills the box, download stores the code and ends the action, error hides
        /// communication, and uninitialized and ready do nothing.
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

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public AuthentificationBlePinPM2()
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
            this.sgTextBoxBlePin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditSizeMedium;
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
            this.sgTextBoxBlePin.State = ZALVAREN.EddDtmSuite.sgControls.State.Editable;
            this.sgTextBoxBlePin.TabIndex = 3;
            this.sgTextBoxBlePin.ToolTip = null;
            this.sgTextBoxBlePin.ToolTipStatus = null;
            this.sgTextBoxBlePin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxBlePin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxBlePin.ValueChanged += new System.EventHandler(this.sgTextBoxBlePin_ValueChanged);
            // 
            // sgNoteBlePinInfo
            // 
            this.sgNoteBlePinInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.ModeCheckError;
            this.sgNoteBlePinInfo.HelpLink = null;
            this.sgNoteBlePinInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgNoteBlePinInfo.Label = "Der Bluetooth-Zugangscode...";
            this.sgNoteBlePinInfo.Location = new System.Drawing.Point(24, 96);
            this.sgNoteBlePinInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteBlePinInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteBlePinInfo.Name = "sgNoteBlePinInfo";
            this.sgNoteBlePinInfo.Size = new System.Drawing.Size(536, 56);
            this.sgNoteBlePinInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Editable;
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
        /// Always accepts the page, because checkStepForward already holds back invalid input
        /// through navigator.BlockStepForward.
        /// </summary>
        public override bool ValidatePage()
        {
            return true;
        }

        protected override bool initPage()
        {
            this.minimumSize = new Size(600, 488);
            this.panelHeader.Visible = false;
            this.panelPicture.Visible = false;

            this.labelHeader.Text = this.arg.Dictionary.Text("Henrik_sId_160830_134141");
            this.sgTextBoxBlePin.Label = arg.Dictionary.Text("Henrik_sId_160830_133948");
            this.sgNoteBlePinInfo.Label = arg.Dictionary.Text("Henrik_sId_160830_134240");

            this.sgTextBoxBlePin.Format = Format.String;

            // Set before the request so that the result coming back through CallbackMessage is
            // loaded into the box as the initial value.
            this.state = States.connecting;

            string XMLData = "<req mode=\"upload\"/>";
            string result = "";

            base.onAction("authentificationPM2", XMLData, ref result);

            return true;
        }

        /// <summary>
        /// Sends the new code only after an edit and only while the box is Modified, a state the
        /// ValueChanged handler grants only to exactly six characters. Returns true only when
        /// onAction reports "1", and false in every other case, including when nothing needed
        /// sending.
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            if (downloadRequired == true)
            {
                if (this.sgTextBoxBlePin.State == State.Modified)
                {
                    JobRequestData data = new JobRequestData();
                    XmlDocument xml = new XmlDocument();
                    xml.LoadXml("<req mode=\"downloadBlePin\"/>");
                    // Must be set before onAction so that the completion callback takes the
                    // download branch and finishes the asynchronous action.
                    this.state = States.download;
                    // SetAttribute escapes the value, so quotes or ampersands in the code cannot
                    // break the request XML.
                    xml.DocumentElement.SetAttribute("newBlePin", sgTextBoxBlePin.CurrentValue);
                    data.SpecificData = xml.InnerXml;
                    
                    string result = "";
                    base.onAction("authentificationPM2", data.SpecificData, ref result);

                    return (result == "1");
                }
            }

            return false;
        }

        /// <summary>
        /// Acts only on ServiceCallback messages for the authentificationPM2 job and returns "1"
        /// for every message.
        /// </summary>
        public override string CallbackMessage( string messageType, object messageData)
        {
            if (messageType == "ServiceCallback")
            {
                ZALVAREN.EddDtmSuite.Runtime.CommServiceResult csr = messageData as ZALVAREN.EddDtmSuite.Runtime.CommServiceResult;
                if (csr.JobType == Runtime.CommJob.JobTypes.authentificationPM2.ToString())
                {
                    // A failed job moves to the error state before the switch, so a failed
                    // download skips the key store write, ends the action as failed and hides
                    // communication.
                    if (csr.Success == 0)
                    {
                        if (csr.ErrInfo != null)
                            arg.Context.OnError(csr.ErrInfo.Message);
                        if (this.state == States.download)
                            base.onAsyncActionFinished(false);
                        this.state = States.error;
                    }

                    ZALVAREN.EddDtmSuite.Runtime.CsrAuthentification data = csr.SpecificData as ZALVAREN.EddDtmSuite.Runtime.CsrAuthentification;

                    switch (state)
                    {
                        case States.uninitialized:
                            break;
                        case States.connecting:
                            this.sgTextBoxBlePin.CurrentValue = data.PwBle;
                            break;
                        case States.download:
                            // An empty counter is left alone. A non-empty counter is copied into
                            // the ChangeCounterSb variable and reported through onDataChanged
                            // before the code is stored.
                            if(data.ChangeCounterSb != "")
                            {
                                arg.Variables.GetVariable("ChangeCounterSb").ValueStr = (data.ChangeCounterSb);
                                onDataChanged();
                            }
                            ZALVAREN.EddDtmSuite.Runtime.KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);

                            // Stores the value from the box, not a value returned by the device,
                            // keyed by the serial number of the online device.
                            keyStorage.WriteBluetoothPin(arg.Context.OnlineInfo.SerialNumber, sgTextBoxBlePin.CurrentValue);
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

        /// <summary>
        /// Blocks the step forward while the box holds a rejected code, frees it otherwise, then
        /// reports the change.
        /// </summary>
        private void checkStepForward()
        {
            if (this.sgTextBoxBlePin.State == State.ModifyFailed )
                navigator.BlockStepForward = true;
            else
                navigator.BlockStepForward = false;

            onDataChanged();
        }

        /// <summary>
        /// Accepts exactly six characters. For example, "123456" becomes Modified, while "12345" or
        /// "1234567" becomes ModifyFailed and blocks the next step.
        /// </summary>
        private void sgTextBoxBlePin_ValueChanged(object sender, System.EventArgs e)
        {
            bool lengthOk = true;
            if (this.sgTextBoxBlePin.CurrentValue.Length != 6)
                lengthOk = false;

            if (lengthOk == true && sgTextBoxBlePin.CurrentValue != "")
                sgTextBoxBlePin.State = State.Modified;
            else
                sgTextBoxBlePin.State = State.ModifyFailed;
            
            checkStepForward();

            // Set even for a rejected code, because StartAsynchronousAction checks the Modified
            // state again before sending.
            downloadRequired = true;
        }
    }
}
