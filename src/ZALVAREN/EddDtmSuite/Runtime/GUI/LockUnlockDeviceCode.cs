/*
 * Wizard page that takes a device code (a PIN, or a PUK once the forgotten-code link is clicked)
 * and sends it to lock or unlock the device. initPage takes the action from the
 * LockUnlockP3Navigator and prefills the code saved for the device serial number. In the verifySIL
 * and safeOperatingModeSIL states it also sends the lock command with an empty code and
 * getWaitTime set, so the reply only updates the wait-time display. StartAsynchronousAction either
 * hands the code and mode to the navigator or sends the command itself. The reply comes back
 * through CallbackMessage, which either starts a one-second countdown that blocks forward
 * navigation, or finishes the step and saves an accepted PIN. The mode field picks the texts, the
 * input format and the rejection message.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Uses the panels, header label, progress bar, navigator, arg, minimumSize and the onAction,
    /// onAsyncActionFinished and onDataChanged hooks inherited from AssistentPageBase; the designer
    /// code below adds its controls to panelPicture and panelEdit.
    /// </summary>
    public class LockUnlockDeviceCode : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase
    {
        #region private Felder
        /// <summary>
        /// Haupt-Aktion
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SilFunctions.Actions action;
        /// <summary>
        /// Pin is the normal device code; Puk is entered after the link click and changes the field
        /// format, texts, rejection message and whether the accepted code is saved.
        /// </summary>
        private enum Mode { Pin, Puk };
        System.Windows.Forms.PictureBox pictureArea;
        private Util.PictureGenerator pictGen;
        private sgLabel sgLabelPin;
        private System.Windows.Forms.Label labelWaitTime;
        private System.Windows.Forms.Label labelPinState;
        #endregion

        #region private Felder
        sgTextBox sgTextBoxPin;
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Seconds left in the current lockout; timer1_Tick counts it down and resets it to 0 when
        /// it runs out.
        /// </summary>
        private int waitTimeLeft;
        private Mode mode;
        /// <summary>
        /// Set before a command with an empty code is sent, so that its successful reply with no
        /// wait time neither finishes the step nor saves the PIN; cleared after each successfully
        /// transferred reply.
        /// </summary>
        private bool getWaitTime;

        #endregion
        
        #region Construction und Destruction
        private System.Windows.Forms.LinkLabel linkPuk;
        private System.ComponentModel.Container components = null;

        public LockUnlockDeviceCode()
        {
            InitializeComponent();

            // The timer is only started once a reply reports a wait time; each tick stands for one
            // second of the countdown.
            timer1 = new System.Windows.Forms.Timer();
            timer1.Tick += new System.EventHandler(this.timer1_Tick);
            timer1.Interval = 1000;
            waitTimeLeft = 0;
            // A page starts in Pin mode; only the link click switches to Puk, and no shown code
            // switches back.
            mode = Mode.Pin;
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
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
        #endregion
 
        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.sgTextBoxPin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgLabelPin = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.labelWaitTime = new System.Windows.Forms.Label();
            this.labelPinState = new System.Windows.Forms.Label();
            this.linkPuk = new System.Windows.Forms.LinkLabel();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Size = new System.Drawing.Size(688, 200);
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.linkPuk);
            this.panelEdit.Controls.Add(this.labelWaitTime);
            this.panelEdit.Controls.Add(this.labelPinState);
            this.panelEdit.Controls.Add(this.sgLabelPin);
            this.panelEdit.Controls.Add(this.sgTextBoxPin);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Size = new System.Drawing.Size(688, 272);
            // 
            // panelHeader
            // 
            this.panelHeader.Size = new System.Drawing.Size(688, 32);
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Size = new System.Drawing.Size(688, 36);
            // 
            // sgTextBoxPin
            // 
            this.sgTextBoxPin.BlockNo = null;
            this.sgTextBoxPin.CurrentUnit = "";
            this.sgTextBoxPin.CurrentValue = "0000";
            this.sgTextBoxPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.PIN;
            this.sgTextBoxPin.FormatInfo = ((byte)(6));
            this.sgTextBoxPin.HelpLink = null;
            this.sgTextBoxPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent3;
            this.sgTextBoxPin.Label = "PIN";
            this.sgTextBoxPin.Location = new System.Drawing.Point(8, 104);
            this.sgTextBoxPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Symbol_Normal;
            this.sgTextBoxPin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPin.Name = "sgTextBoxPin";
            this.sgTextBoxPin.Readonly = false;
            this.sgTextBoxPin.Size = new System.Drawing.Size(584, 24);
            this.sgTextBoxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadOnly;
            this.sgTextBoxPin.TabIndex = 0;
            this.sgTextBoxPin.ToolTip = null;
            this.sgTextBoxPin.ToolTipStatus = null;
            this.sgTextBoxPin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxPin.ValueChanged += new System.EventHandler(this.sgTextBoxPin_ValueChanged);
            // 
            // pictureArea
            // 
            this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureArea.Location = new System.Drawing.Point(16, 16);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(666, 174);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 2;
            this.pictureArea.TabStop = false;
            // 
            // sgLabelPin
            // 
            this.sgLabelPin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabelPin.BlockNo = null;
            this.sgLabelPin.HelpLink = null;
            this.sgLabelPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgLabelPin.Label = null;
            this.sgLabelPin.LeadingIconName = null;
            this.sgLabelPin.Location = new System.Drawing.Point(8, 16);
            this.sgLabelPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Symbol_Normal;
            this.sgLabelPin.MeasValueStatusSymbolInfo = "";
            this.sgLabelPin.Name = "sgLabelPin";
            this.sgLabelPin.Size = new System.Drawing.Size(664, 72);
            this.sgLabelPin.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadOnly;
            this.sgLabelPin.TabIndex = 3;
            this.sgLabelPin.ToolTip = null;
            this.sgLabelPin.ToolTipStatus = null;
            this.sgLabelPin.UseAutoLabelHeight = false;
            // 
            // labelWaitTime
            // 
            this.labelWaitTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWaitTime.ForeColor = System.Drawing.Color.Red;
            this.labelWaitTime.Location = new System.Drawing.Point(32, 160);
            this.labelWaitTime.Name = "labelWaitTime";
            this.labelWaitTime.Size = new System.Drawing.Size(608, 16);
            this.labelWaitTime.TabIndex = 7;
            this.labelWaitTime.Text = "wartezeit bis zum nächsten Versuch:";
            this.labelWaitTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelPinState
            // 
            this.labelPinState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPinState.ForeColor = System.Drawing.Color.Red;
            this.labelPinState.Location = new System.Drawing.Point(56, 136);
            this.labelPinState.Name = "labelPinState";
            this.labelPinState.Size = new System.Drawing.Size(560, 16);
            this.labelPinState.TabIndex = 6;
            this.labelPinState.Text = "falsche pin";
            this.labelPinState.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // linkPuk
            // 
            this.linkPuk.AutoSize = true;
            this.linkPuk.Location = new System.Drawing.Point(56, 204);
            this.linkPuk.Name = "linkPuk";
            this.linkPuk.Size = new System.Drawing.Size(119, 13);
            this.linkPuk.TabIndex = 17;
            this.linkPuk.TabStop = true;
            this.linkPuk.Text = "gerätecode vergessen?";
            this.linkPuk.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkPuk_LinkClicked);
            // 
            // LockUnlockDeviceCode
            // 
            this.Name = "LockUnlockDeviceCode";
            this.Size = new System.Drawing.Size(688, 504);
            this.Resize += new System.EventHandler(this.LockUnlockPin_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelEdit.PerformLayout();
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Override von AssistentPageBase
        /// <summary>
        /// vom Wizard aufgerufen wenn der NEXT Button gedrückt werden soll
        /// </summary>
        public override bool ValidatePage()
        {           
            // The check applies only while the code field is visible; otherwise the page validates
            // without looking at the value.
            if (sgTextBoxPin.Visible) 
            {
                if (sgTextBoxPin.ValidateInputFormat())
                {
                    // An empty value can pass the format check but is still rejected, so Next
                    // needs a non-empty, correctly formatted code.
                    if (sgTextBoxPin.CurrentValue != "")
                        return true;
                }

                this.arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("Editor3_sId_29"));
                return false;
            }

            return true;
        }

        protected override bool initPage()
        {
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // The navigator is expected to be a LockUnlockP3Navigator; its SilAction decides both
            // the header text and every command this page builds.
            LockUnlockP3Navigator navi = this.navigator as LockUnlockP3Navigator;

            this.action = navi.SilAction;
            labelHeader.Text = arg.Dictionary.Text(functions.LockHeaderTextIdAction(arg, action));
            SetTexte();
            
            // A code saved after an earlier accepted PIN entry for this serial number is
            // prefilled; null or empty leaves the field blank.
            KeyStorage keyStor = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
            string defaultPin = keyStor.ReadDefaultUserPin(arg.Context.OnlineInfo.SerialNumber);
            
            if (defaultPin != null && defaultPin != "")
                sgTextBoxPin.CurrentValue = defaultPin;
            else
                sgTextBoxPin.CurrentValue = "";
            
            // Starts with the field enabled, both status labels hidden and forward navigation
            // allowed.
            ShowPinInput(false);

            // The empty-code command sent here has its errortext ignored; only its reply in
            // CallbackMessage matters.
            if (arg.Context.OnlineInfo.LockState == ZALVAREN.EddDtmSuite.Runtime.DtmContext.DeviceLockStates.verifySIL ||
               arg.Context.OnlineInfo.LockState == ZALVAREN.EddDtmSuite.Runtime.DtmContext.DeviceLockStates.safeOperatingModeSIL)
            {
                getWaitTime = true;
                string errortext = "";
                onAction("LockUnlock", SilFunctions.GetLockActionXmlV2(action, "", mode.ToString()), ref errortext);
            }

            showInfo();
            // Same as the 688 by 504 size set in InitializeComponent.
            minimumSize.Height = 504;
            minimumSize.Width = 688;

            return true;
        }

        

        /// <summary>
        /// Returns true only when this page sent the command and onAction reported errortext "1";
        /// the device's answer then arrives through CallbackMessage.
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            string errortext = "";
            // For safeOperatingModeSIL and lockedNotSIL states the code and mode are only handed to the navigator
            // and false is returned, so this page sends no command itself.
            if (arg.Context.OnlineInfo.LockState == ZALVAREN.EddDtmSuite.Runtime.DtmContext.DeviceLockStates.safeOperatingModeSIL ||
                arg.Context.OnlineInfo.LockState == ZALVAREN.EddDtmSuite.Runtime.DtmContext.DeviceLockStates.lockedNotSIL)
            {
                (this.navigator as LockUnlockP3Navigator).InputPin = this.sgTextBoxPin.CurrentValue;
                (this.navigator as LockUnlockP3Navigator).Mode = mode.ToString();
                // Returning false here means this page sends nothing and awaits no reply.
                return false;
            }
            else
            {

                (this.navigator as LockUnlockP3Navigator).InputPin = this.sgTextBoxPin.CurrentValue;

                // The entered code and the mode name ("Pin" or "Puk") go into the command XML.
                onAction("LockUnlock", SilFunctions.GetLockActionXmlV2(action, sgTextBoxPin.CurrentValue, mode.ToString()), ref errortext);

                // Any errortext other than "1" counts as a failed send, shows a message and ends
                // without waiting for a reply.
                if (errortext != "1")
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
                    return false;
                }

                return true;
            }
        }

        public override bool StartAsynchronousAction(string info)
        {
            // Only the info "cancel" returns false; any other string, empty included, returns
            // true.
            if (info == "cancel")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rückruf für den Datenaustausch.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // Only CommServiceResult replies for the lockingP3V2 job are handled; every message,
            // handled or not, returns "1".
            if (messageData is CommServiceResult)
            {
                CommServiceResult csr = messageData as CommServiceResult;
                if (csr.JobType == CommJob.JobTypes.lockingP3V2.ToString())
                {
                    // csr.Success reports the transfer, while data.Success below reports whether
                    // the device accepted the code.
                    if (csr.Success == 1)
                    {
                        CsrLocking data = csr.SpecificData as CsrLocking;
   
                        if (data.Success)
                        {
                            if (csr.JobType == CommJob.JobTypes.lockingP3V2.ToString())
                            {
                                // A positive wait time, e.g. 90, shows 0:01:30 and restarts the
                                // countdown from 90; ShowPinInput(true) then keeps the wrong-code
                                // label up and forward navigation blocked, hiding the wait label
                                // until the first tick redraws it.
                                if (data.WaitTime > 0)
                                {
                                    ShowWaitTime(data.WaitTime);
                                    waitTimeLeft = data.WaitTime;
                                    // Stopping before starting restarts the tick interval when a
                                    // new wait time arrives during a running countdown.
                                    timer1.Stop();
                                    timer1.Start();
                                    ShowPinInput(true);
                                }
                                else
                                {
                                    timer1.Stop();
                                    ShowPinInput(false);
                                }
                            }

                            // Only a reply to a real code entry with no lockout finishes the step;
                            // a reply to an empty-code command skips this and just clears
                            // getWaitTime.
                            if(data.WaitTime == 0 && !getWaitTime)
                            {
                                // For lockNotSil and verification the reply data is kept on the
                                // navigator as verifyData and a SimulationStop is sent to the comm
                                // job.
                                if (data.Action == SilFunctions.Actions.lockNotSil || data.Action == SilFunctions.Actions.verification)
                                {
                                    (this.navigator as LockUnlockP3Navigator).verifyData = data;

                                    string errortext = "";
                                    onAction("SetCommJobData", "<SimulationStop/>", ref errortext);
                                }

                                KeyStorage keyStor = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);                             
                                // Only an accepted PIN is saved as default for this serial number;
                                // a PUK is never saved.
                                if(mode == Mode.Pin)
                                    keyStor.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, sgTextBoxPin.CurrentValue);
                                    
                                onAsyncActionFinished(true);   
                            }

                            getWaitTime = false;
                        }
                        else
                        {
                            // On rejection the step ends as failed and the message depends on
                            // mode; in the verifySIL state, for Met8xx devices or P3 devices with
                            // access protection V2, another empty-code command with getWaitTime
                            // set follows so a new lockout can be shown.
                            onAsyncActionFinished(false);
                            if (mode == Mode.Pin)
                                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("Editor1_sId_170315_153817"));
                            else
                                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("Editor2_sId_181023_072510"));

                            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                            if (functions.IsMet8xx(arg))
                            {
                                if (arg.Context.OnlineInfo.LockState == ZALVAREN.EddDtmSuite.Runtime.DtmContext.DeviceLockStates.verifySIL)
                                {
                                    getWaitTime = true;
                                    string errortext = "";
                                    onAction("LockUnlock", SilFunctions.GetLockActionXmlV2(action, "", ""), ref errortext);
                                }
                            }
                            else
                            {
                                P3Functions functionsP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                                if (functionsP3.IsAccesProtectionV2())
                                {
                                    if (arg.Context.OnlineInfo.LockState == ZALVAREN.EddDtmSuite.Runtime.DtmContext.DeviceLockStates.verifySIL)
                                    {
                                        getWaitTime = true;
                                        string errortext = "";
                                        onAction("LockUnlock", SilFunctions.GetLockActionXmlV2(action, "", ""), ref errortext);
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        // A failed transfer ends the step as failed and clears getWaitTime, so the
                        // next reply is treated as a real entry.
                        getWaitTime = false;
                        onAsyncActionFinished(false);                        
                        this.arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("Editor3_sId_248"));                        
                    }
                }
            }

            return "1";
        }
        #endregion Override von AssistentPageBase

        # region private Methods

        /// <summary>
        /// The link starts hidden and is shown only in Pin mode for the lockedNotSIL, verifySIL and
        /// safeOperatingModeSIL states; in Pin mode with any other lock state the field keeps its
        /// current format and sgLabelPin its current text.
        /// </summary>
        private void SetTexte()
        {
            linkPuk.Visible = false;
            switch (mode)
            {
                case Mode.Pin:
                    sgTextBoxPin.Label = arg.Dictionary.Text("Editor1_sId_170125_103048");
                    labelPinState.Text = arg.Dictionary.Text("Editor1_sId_170315_153817"); //falsche pin
                    labelWaitTime.Text = arg.Dictionary.Text("Editor1_sId_160113_111048"); //wartezeit bis zum nächsten Versuch
                    linkPuk.Text = arg.Dictionary.Text("Editor2_sId_181022_160228"); //gerätecode vergessen

                    switch (arg.Context.OnlineInfo.LockState)
                    {
                        case DeviceLockStates.lockedNotSIL:
                        case DeviceLockStates.verifySIL:
                        case DeviceLockStates.safeOperatingModeSIL:
                            sgLabelPin.Label = arg.Dictionary.Text("Editor1_sId_170315_160926");
                            sgTextBoxPin.Format = Format.PIN;
                            linkPuk.Visible = true;
                            break;
                        // This state expects an upper-case alphanumeric code with its own label
                        // texts instead of PIN format.
                        case DeviceLockStates.parameterizationNotSIL:
                            sgLabelPin.Label = arg.Dictionary.Text("Editor2_sId_181022_155527");
                            sgTextBoxPin.Label = arg.Dictionary.Text("Editor2_sId_181022_155555");
                            sgTextBoxPin.Format = Format.AlphaNumericUpper;
                            break;
                    }
                    break;

                // The link stays hidden in Puk mode, so it cannot be clicked again.
                case Mode.Puk:
                    sgLabelPin.Label = arg.Dictionary.Text("Editor2_sId_181023_073134");
                    sgTextBoxPin.Label = arg.Dictionary.Text("Editor2_sId_181023_072448");
                    labelPinState.Text = arg.Dictionary.Text("Editor2_sId_181023_072510");
                    labelWaitTime.Text = arg.Dictionary.Text("Editor1_sId_160113_111048"); //wartezeit bis zum nächsten Versuch
                    sgTextBoxPin.Format = Format.PIN;
                    break;
            }
        }

        private void ShowWaitTime(int waitTime)
        {
            // Appends the seconds as h:mm:ss, e.g. 3725 gives 1:02:05; h is the hours component,
            // so whole days are dropped.
            labelWaitTime.Text = String.Format(arg.Dictionary.Text("Editor1_sId_160113_111048") + " {0:h\\:mm\\:ss}", new TimeSpan(0, 0, waitTime));

            // While the time is shown the field is disabled and forward navigation blocked.
            sgTextBoxPin.Enabled = false;
            sgTextBoxPin.State = State.ReadOnly;

            labelWaitTime.Visible = true;
            labelPinState.Visible = true;

            this.navigator.BlockStepForward = true;
        }

        /// <summary>
        /// failedPairing true keeps the wrong-code label visible and forward navigation blocked,
        /// false hides it and allows it; either way the wait label is cleared and hidden, the field
        /// enabled, and onDataChanged is called.
        /// </summary>
        private void ShowPinInput(bool failedPairing)
        {
            labelWaitTime.Text = "";
            sgTextBoxPin.Enabled = true;

            labelWaitTime.Visible = false;
            if (failedPairing)
            {
                labelPinState.Visible = true;
                this.navigator.BlockStepForward = true;
            }
            else
            {
                this.labelPinState.Visible = false;
                this.navigator.BlockStepForward = false;
            }

            onDataChanged();
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // From 2 the ticks show 0:00:01, then 0:00:00, at which point the timer stops and the
            // field is reopened with navigation allowed; the test also catches values below zero.
            waitTimeLeft--;
            ShowWaitTime(waitTimeLeft);

            if (!(waitTimeLeft > 0))
            {
                timer1.Stop();
                waitTimeLeft = 0;
                ShowPinInput(false);
            }
        }

        private void showInfo()
        {
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string deviceId = arg.Context.DeviceTypeId;
            // Met8xx and these device families get the access-protection overlay picture, all
            // others the lock/unlock picture; both read from the Bitmaps folder under DtmPath and
            // ask for an empty picture key.
            if (functions.IsMet8xx(arg) || P3Functions.IsBar1x(deviceId) || P3Functions.IsPoint2x(deviceId) ||
                P3Functions.IsPuls2x(deviceId) || P3Functions.IsAura(deviceId) || P3Functions.IsSwing(deviceId) || P3Functions.IsAirG2(deviceId))
            {
                pictGen = PictureGenerator.GetPictureGenerator("PictureOverlay_AccessProtection");
                pictGen.Initialize(arg.Context.DtmPath + @"\Bitmaps\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
                pictureArea.Image = pictGen.GetPicture("");
            }
            else
            {
                pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorLockUnlock");
                pictGen.Initialize(arg.Context.DtmPath + @"\Bitmaps\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
                pictureArea.Image = pictGen.GetPicture("");
            }
        }

        private void LockUnlockPin_Resize(object sender, System.EventArgs e)
        {
            sgLabelPin.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxPin.Left = SpecialPage.FieldsMarginLeft;
            // Label and field share one width derived from the page width; the two status labels
            // are 100 pixels wider than the field.
            int w = SpecialPage.EmbeddedControlWidth(this.Width);
            sgLabelPin.Width = w;
            sgTextBoxPin.Width = w;

            labelPinState.Left = SpecialPage.FieldsMarginLeft;
            labelWaitTime.Left = SpecialPage.FieldsMarginLeft;

            labelPinState.Width = sgTextBoxPin.Width + 100;
            labelWaitTime.Width = sgTextBoxPin.Width + 100;

            // The link is placed at the third entry of the tab positions for the field width,
            // shifted by the left margin.
            int pp = sgBaseControl.GetTabPositions(w, 24)[2] + SpecialPage.FieldsMarginLeft;
            linkPuk.Left = pp;
        }

        private void sgTextBoxPin_ValueChanged(object sender, System.EventArgs e)
        {
            // An invalid format marks the field as an error with the same text ValidatePage shows;
            // any edit hides the wrong-code label.
            if (sgTextBoxPin.ValidateInputFormat() == false)
            {
                this.sgTextBoxPin.State = State.Error;
                this.sgTextBoxPin.ToolTipStatus = this.arg.Dictionary.Text("Editor3_sId_29");
            }
            else
            {
                this.sgTextBoxPin.State = State.UserInput;
            }

            this.labelPinState.Visible = false;
        }

        private void linkPuk_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Switching to Puk clears the entered code, sets FormatInfo to 10 in place of the
            // designer's 6, hides the link and reloads the texts for Puk mode.
            sgTextBoxPin.CurrentValue = "";
            mode = Mode.Puk;
            sgTextBoxPin.FormatInfo = 10;
            linkPuk.Visible = false;
            SetTexte();
        }
        #endregion
    }
}
