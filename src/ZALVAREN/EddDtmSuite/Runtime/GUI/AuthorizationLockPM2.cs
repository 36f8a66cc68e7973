/*
 * Provides an assistant page that asks for a PIN, sends it in an authorization lock request and
 * stores it once the service reports success. initPage fills the labels from the dictionary and
 * prefills the PIN from key storage for the device serial number. Each PIN edit marks the field as
 * ERROR or CHANGED, and checkStepForward blocks the Next step while it is ERROR.
 * StartAsynchronousAction sends the PIN. CallbackMessage then handles the service result, writing
 * the PIN back to key storage only on a confirmed lock, and reports the outcome through
 * onAsyncActionFinished.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class AuthorizationLockPM2 : AssistentPageBase
	{
        protected PictureGenerator pictGen;
        private MetScanPrMethods func = new MetScanPrMethods();

        private PictureBox pictureArea;
        private Label lblPicInfo;
        private sgLabel sgLabelPin;
        private sgTextBox sgPin;
        private sgNote sgNotePin;

        private System.ComponentModel.Container components = null;

        public AuthorizationLockPM2()
        {
            InitializeComponent();     
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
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
            this.sgLabelPin = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgPin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgNotePin = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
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
            this.panelEdit.Controls.Add(this.sgNotePin);
            this.panelEdit.Controls.Add(this.sgLabelPin);
            this.panelEdit.Controls.Add(this.sgPin);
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
            // sgLabelPin
            // 
            this.sgLabelPin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabelPin.HelpLink = null;
            this.sgLabelPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgLabelPin.Label = null;
            this.sgLabelPin.Location = new System.Drawing.Point(8, 16);
            this.sgLabelPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoRelevantStatus;
            this.sgLabelPin.MeasValueStatusSymbolInfo = "";
            this.sgLabelPin.Name = "sgLabelPin";
            this.sgLabelPin.Size = new System.Drawing.Size(584, 72);
            this.sgLabelPin.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
            this.sgLabelPin.TabIndex = 6;
            this.sgLabelPin.ToolTip = null;
            this.sgLabelPin.ToolTipStatus = null;
            // 
            // sgPin
            // 
            this.sgPin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgPin.CurrentUnit = "";
            this.sgPin.CurrentValue = "0000";
            this.sgPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal16;
            this.sgPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FormatLatin1Password;
            this.sgPin.FormatInfo = 4;
            this.sgPin.HelpLink = null;
            this.sgPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgPin.Label = "PIN";
            this.sgPin.Location = new System.Drawing.Point(8, 104);
            this.sgPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoRelevantStatus;
            this.sgPin.MeasValueStatusSymbolInfo = "";
            this.sgPin.Name = "sgPin";
            this.sgPin.Readonly = false;
            this.sgPin.Size = new System.Drawing.Size(584, 24);
            this.sgPin.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
            this.sgPin.TabIndex = 5;
            this.sgPin.ToolTip = null;
            this.sgPin.ToolTipStatus = null;
            this.sgPin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgPin.ValueChanged += new System.EventHandler(this.sgPin_ValueChanged);
            // 
            // sgNotePin
            // 
            this.sgNotePin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgNotePin.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.NORMAL;
            this.sgNotePin.HelpLink = null;
            this.sgNotePin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgNotePin.Label = null;
            this.sgNotePin.Location = new System.Drawing.Point(8, 144);
            this.sgNotePin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoRelevantStatus;
            this.sgNotePin.MeasValueStatusSymbolInfo = "";
            this.sgNotePin.Name = "sgNotePin";
            this.sgNotePin.Size = new System.Drawing.Size(584, 40);
            this.sgNotePin.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
            this.sgNotePin.TabIndex = 7;
            this.sgNotePin.ToolTip = null;
            this.sgNotePin.ToolTipStatus = null;
            // 
            // AuthorizationLockPM2
            // 
            this.Name = "AuthorizationLockPM2";
            this.Size = new System.Drawing.Size(592, 512);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public override bool ValidatePage()
        {
            return true;
        }

        /// <summary>
        /// Hides the header and picture panels, so only the PIN edit panel is shown even though
        /// showInfo still loads an image.
        /// </summary>
        protected override bool initPage()
        {
            minimumSize = new System.Drawing.Size(600, 488);

            panelHeader.Visible = false;
            panelPicture.Visible = false;

            sgLabelPin.Label = arg.Dictionary.Text("Jordan_sId_170315_154026");
            sgPin.Label = arg.Dictionary.Text("Jordan_sId_170125_103048");
            sgNotePin.Label = arg.Dictionary.Text("Jordan_sId_160928_111655");
            sgPin.Format = Format.FormatLatin1Password;

            // The stored PIN is looked up by the device serial number, the same key
            // CallbackMessage writes to after a successful lock.
            KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
            string pwFromKeyStorage = keyStorage.ReadDefaultUserPin(arg.Context.OnlineInfo.SerialNumber);
            // A null or empty stored value leaves the field empty, which replaces the designer's
            // "0000" default.
            if (pwFromKeyStorage != null && pwFromKeyStorage != "")
                sgPin.CurrentValue = pwFromKeyStorage;
            else
                sgPin.CurrentValue = "";

            // Runs after the PIN is prefilled, so the Next button state matches the loaded value
            // before the page is shown.
            checkStepForward();
            showInfo();


            return true;
        }

        /// <summary>
        /// Returns false without calling the service when the PIN fails its format check.
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            bool result = sgPin.ValidateInputFormat();
            if( result )
            {
                // map to protocol structure
                JobRequestData jobData = new JobRequestData();
                XmlDocument doc = new XmlDocument();
                // The request is a single element whose mode attribute selects the lock operation,
                // and the PIN is added as the newPinPw attribute.
                doc.LoadXml("<req mode=\"authorizationLock\"/>");
                doc.DocumentElement.SetAttribute("newPinPw", sgPin.CurrentValue);
                jobData.SpecificData = doc.InnerXml;

                // call service
                string resultStr = "";
                base.onAction("LockUnlock", jobData.SpecificData, ref resultStr );
                // Any result string other than exactly "1" counts as failure, including the empty
                // string it starts with.
                return (resultStr == "1");
            } // exit: no valid input there
            else return false;
		}

        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageType == "ServiceCallback")
            {
                CommServiceResult csr = messageData as CommServiceResult;
                // Only results of the lockingPM2 job type are handled here. Other callbacks fall
                // through and still get "1".
                if ( csr.JobType == CommJob.JobTypes.lockingPM2.ToString() )
                {
                    if (csr.Success == 1)
                    {
                        // The PIN is saved only when both the service call (Success == 1) and the
                        // locking itself succeed, so a failed lock keeps the old stored PIN.
                        CsrLocking locking = csr.SpecificData as CsrLocking;
                        if (locking.Success == true)
                        {
                            KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                            keyStorage.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, sgPin.CurrentValue);
                            onAsyncActionFinished(true);
                        }
                        else
                        {
                            // The action is reported as finished before the message box is shown,
                            // and the same order is used in both failure branches.
                            onAsyncActionFinished(false);
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("Jordan_sId_170315_153817"));
                        }
                    }
                    else
                    {
                        onAsyncActionFinished(false);
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("casey_sId_248"));
                    }
                }
            }
            // Returns "1" for every message type and outcome.
            return "1";
        }

       
        private void showInfo()
        {
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorLockUnlock");

            // The bitmap folder path is built from the DTM path with a backslash separator.
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);

            pictureArea.Image = pictGen.GetPicture("");
        }

        // defines whether user can press 'NextButton'
        private void checkStepForward()
        {
            // Only the ERROR state blocks the Next step. CHANGED and NORMAL both leave it open.
            if (sgPin.State == State.ERROR)
                navigator.BlockStepForward = true;
            else
                navigator.BlockStepForward = false;

            onDataChanged();
        }

        private void checkPin()
        {
            if (sgPin.ValidateInputFormat() && sgPin.CurrentValue != "")
                sgPin.State = State.CHANGED;
            else
                sgPin.State = State.ERROR;
        }

        // *************** Event-Handler ****************************
        private void sgPin_ValueChanged(object sender, System.EventArgs e)
        {
            // An empty PIN that passes the format check is set to CHANGED here, so it does not
            // block the Next step.
            if (sgPin.ValidateInputFormat() == false)
            {
                sgPin.State = State.ERROR;
                sgPin.ToolTipStatus = arg.Dictionary.Text("casey_sId_29");
            }
            else
            {
                sgPin.State = State.CHANGED;
            }
            checkStepForward();
        }
	}
}
