/*
 * Assistant page that collects a device PIN for a lock or unlock step and drives the device
 * exchange. initPage picks the PIN length, labels and input format from the platform and the
 * device lock state, and preloads the PIN last stored for the device serial number.
 * StartAsynchronousAction either hands the PIN to the LockUnlockP3Navigator or sends it to the
 * device. The reply comes back through CallbackMessage, which stores the PIN and records the
 * protection state, or starts a one-second countdown while the device imposes a wait time.
 * ShowWaitTime and ShowPinInput both toggle the navigator's BlockStepForward flag, so the forward
 * step follows whichever of them ran last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class LockUnlockPinP3 : AssistentPageBase
    {
        private sgControls.sgLabel sgLabelPin;
        private sgControls.sgNote sgNotePin;
        private Label labelWaitTime;
        private Label labelPinState;
        /// <summary>
        /// SIL action taken from the LockUnlockP3Navigator in initPage. It selects the header text
        /// and is reused for every LockUnlock request this page sends.
        /// </summary>
        private SilFunctions.Actions action;
        private sgControls.sgTextBox sgTextBoxPin;
        private sgControls.sgNote sgNoteWarning;
        private PictureBox pictureArea;
        private Timer timer1;
        /// <summary>
        /// Seconds left of the device-imposed wait. timer1_Tick counts it down and sets it back to
        /// 0 when it runs out.
        /// </summary>
        private int waitTimeLeft;
        private  PictureGenerator pictGen;
        private System.ComponentModel.Container components = null;

        public LockUnlockPinP3()
        {
            InitializeComponent();

            // Register 'Tick' event handler
            timer1 = new Timer();
            // Created here rather than in components. It ticks every 1000 ms and is only started
            // by CallbackMessage when a V2 locking reply carries a wait time.
            timer1.Tick += new EventHandler(timer1_Tick);
            timer1.Interval = 1000;
            waitTimeLeft = 0;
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

        #region Vom Komponentendesigner generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
			this.sgTextBoxPin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.sgLabelPin = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgNotePin = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgNoteWarning = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.labelWaitTime = new System.Windows.Forms.Label();
			this.labelPinState = new System.Windows.Forms.Label();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.labelWaitTime);
			this.panelEdit.Controls.Add(this.labelPinState);
			this.panelEdit.Controls.Add(this.sgNoteWarning);
			this.panelEdit.Controls.Add(this.sgNotePin);
			this.panelEdit.Controls.Add(this.sgLabelPin);
			this.panelEdit.Controls.Add(this.sgTextBoxPin);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 272);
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
			// sgTextBoxPin
			// 
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgTextBoxPin)).BlockNo = null;
			this.sgTextBoxPin.CurrentUnit = "";
			this.sgTextBoxPin.CurrentValue = "0000";
			this.sgTextBoxPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.MIDDLE;
			this.sgTextBoxPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.PASSWORD;
			this.sgTextBoxPin.FormatInfo = 4;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgTextBoxPin)).HelpLink = null;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgTextBoxPin)).Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LEVEL2;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgTextBoxPin)).Label = "PIN";
			this.sgTextBoxPin.Location = new System.Drawing.Point(0, 104);
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgTextBoxPin)).MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NO;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgTextBoxPin)).MeasValueStatusSymbolInfo = "";
			this.sgTextBoxPin.Name = "sgTextBoxPin";
			this.sgTextBoxPin.Readonly = false;
			this.sgTextBoxPin.Size = new System.Drawing.Size(584, 24);
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgTextBoxPin)).State = ZALVAREN.EddDtmSuite.sgControls.State.NONE;
			this.sgTextBoxPin.TabIndex = 0;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgTextBoxPin)).ToolTip = null;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgTextBoxPin)).ToolTipStatus = null;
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
			this.pictureArea.Size = new System.Drawing.Size(570, 174);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 2;
			this.pictureArea.TabStop = false;
			// 
			// sgLabelPin
			// 
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgLabelPin)).BlockNo = null;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgLabelPin)).HelpLink = null;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgLabelPin)).Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LEVEL1;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgLabelPin)).Label = null;
			this.sgLabelPin.Location = new System.Drawing.Point(0, 16);
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgLabelPin)).MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NO;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgLabelPin)).MeasValueStatusSymbolInfo = "";
			this.sgLabelPin.Name = "sgLabelPin";
			this.sgLabelPin.Size = new System.Drawing.Size(584, 72);
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgLabelPin)).State = ZALVAREN.EddDtmSuite.sgControls.State.NONE;
			this.sgLabelPin.TabIndex = 3;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgLabelPin)).ToolTip = null;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgLabelPin)).ToolTipStatus = null;
			// 
			// sgNotePin
			// 
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNotePin)).BlockNo = null;
			this.sgNotePin.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNotePin)).HelpLink = null;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNotePin)).Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LEVEL2;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNotePin)).Label = null;
			this.sgNotePin.Location = new System.Drawing.Point(8, 216);
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNotePin)).MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NO;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNotePin)).MeasValueStatusSymbolInfo = "";
			this.sgNotePin.Name = "sgNotePin";
			this.sgNotePin.Size = new System.Drawing.Size(584, 40);
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNotePin)).State = ZALVAREN.EddDtmSuite.sgControls.State.NONE;
			this.sgNotePin.TabIndex = 4;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNotePin)).ToolTip = null;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNotePin)).ToolTipStatus = null;
			// 
			// sgNoteWarning
			// 
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNoteWarning)).BlockNo = null;
			this.sgNoteWarning.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNoteWarning)).HelpLink = null;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNoteWarning)).Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LEVEL2;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNoteWarning)).Label = null;
			this.sgNoteWarning.Location = new System.Drawing.Point(8, 184);
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNoteWarning)).MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NO;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNoteWarning)).MeasValueStatusSymbolInfo = "";
			this.sgNoteWarning.Name = "sgNoteWarning";
			this.sgNoteWarning.Size = new System.Drawing.Size(584, 24);
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNoteWarning)).State = ZALVAREN.EddDtmSuite.sgControls.State.NONE;
			this.sgNoteWarning.TabIndex = 5;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNoteWarning)).ToolTip = null;
			((ZALVAREN.EddDtmSuite.sgControls.sgBaseControl)(this.sgNoteWarning)).ToolTipStatus = null;
			// 
			// labelWaitTime
			// 
			this.labelWaitTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelWaitTime.ForeColor = System.Drawing.Color.Red;
			this.labelWaitTime.Location = new System.Drawing.Point(88, 160);
			this.labelWaitTime.Name = "labelWaitTime";
			this.labelWaitTime.Size = new System.Drawing.Size(512, 16);
			this.labelWaitTime.TabIndex = 7;
			this.labelWaitTime.Text = "wartezeit bis zum nächsten Versuch:";
			this.labelWaitTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelPinState
			// 
			this.labelPinState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelPinState.ForeColor = System.Drawing.Color.Red;
			this.labelPinState.Location = new System.Drawing.Point(96, 136);
			this.labelPinState.Name = "labelPinState";
			this.labelPinState.Size = new System.Drawing.Size(464, 16);
			this.labelPinState.TabIndex = 6;
			this.labelPinState.Text = "falsche pin";
			this.labelPinState.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// LockUnlockPin
			// 
			this.Name = "LockUnlockPin";
			this.Size = new System.Drawing.Size(592, 504);
			this.Resize += new System.EventHandler(this.LockUnlockPin_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion
        public override bool ValidatePage()
        {
            // A hidden PIN box needs no input, so the page passes. This happens in
            // parameterizationSIL outside verification.
            if (sgTextBoxPin.Visible)
            {
                // An empty value is rejected here regardless of what the format check returns.
                if (sgTextBoxPin.ValidateInputFormat() && sgTextBoxPin.CurrentValue != "")
                    return true;
                else
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jonas_sId_29"));
                    return false;
                }
            }
            else
                return true;
        }

        protected override bool initPage()
        {
            DtmMethodsBase m = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // The cast assumes the page is hosted by a LockUnlockP3Navigator.
            action = (navigator as LockUnlockP3Navigator).SilAction;
            labelHeader.Text = arg.Dictionary.Text(m.LockHeaderTextIdAction(arg, action));

            //text set
            sgTextBoxPin.Label = arg.Dictionary.Text("4337");  
            sgNoteWarning.Label = arg.Dictionary.Text("MuellerK_sId_171130_075526");   // 0000 soll nicht verwendet werden...
            
            labelPinState.Text = arg.Dictionary.Text("peter_sId_270");
            labelWaitTime.Text = arg.Dictionary.Text("Peter_sId_160113_111048");


            // FormatInfo is 6 on P3 with access protection V2 and 4 otherwise. It must be set
            // before bluetoothNoteVisible runs below, because that method only shows the warning
            // for 4.
            if (arg.Context.Plattform == "P3")
            {
                P3Functions fsP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                if (fsP3.IsAccesProtectionV2())
                    sgTextBoxPin.FormatInfo = 6;
                else
                    sgTextBoxPin.FormatInfo = 4;
            }
            else
            {
                sgTextBoxPin.FormatInfo = 4;
            }


            // Hidden by default; only the two parameterization states show it. Lock states not
            // listed in the switch keep the labels set above.
            sgNotePin.Visible = false;

            switch (arg.Context.OnlineInfo.LockState)
            {
                case DeviceLockStates.safeOperatingModeSIL:
                    sgLabelPin.Label = arg.Dictionary.Text("peter_sId_621");
                    sgTextBoxPin.Format = sgControls.Format.PASSWORD;
                    break;

                case DeviceLockStates.lockedNotSIL:
                    sgLabelPin.Label = arg.Dictionary.Text("peter_sId_140211_144819");
                    sgTextBoxPin.Label = arg.Dictionary.Text("peter_sId_367");
                    sgTextBoxPin.Format = sgControls.Format.NONE_CHARS_WITHOUT_CONTROL;
                    break;

                case DeviceLockStates.verifySIL:
                    sgLabelPin.Label = arg.Dictionary.Text("peter_sId_621");
                    sgTextBoxPin.Format = sgControls.Format.PASSWORD;
                    break;

                case DeviceLockStates.parameterizationNotSIL:
                    sgLabelPin.Label = arg.Dictionary.Text("peter_sId_140410_075736");
                    sgNotePin.Visible = true;
                    sgNotePin.Label = arg.Dictionary.Text("peter_sId_580");
                    sgTextBoxPin.Label = arg.Dictionary.Text("peter_sId_367");
                    sgTextBoxPin.Format = sgControls.Format.NONE_CHARS_WITHOUT_CONTROL;
                    break;

                // During verification the PIN is still entered. For other actions the box and its
                // label are hidden, so ValidatePage passes without input.
                case DeviceLockStates.parameterizationSIL:
                    sgNotePin.Visible = true;
                    if (action == SilFunctions.Actions.verification)
                    {
                        sgLabelPin.Label = arg.Dictionary.Text("peter_sId_580");
                        sgNotePin.Label = arg.Dictionary.Text("peter_sId_580");
                    }
                    else
                    {
                        sgTextBoxPin.Visible = false;
                        sgLabelPin.Visible = false;
                        sgLabelPin.Label = arg.Dictionary.Text("peter_sId_621");
                        sgNotePin.Label = arg.Dictionary.Text("peter_sId_582"); 
                    }
                    sgTextBoxPin.Format = sgControls.Format.NONE_CHARS_WITHOUT_CONTROL;
                    break;
            }

          

            // Preloads the PIN that CallbackMessage last wrote for this serial number. A null or
            // empty result leaves the box empty, replacing the designer default of 0000.
            KeyStorage keySt = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath );
            string pin = keySt.ReadDefaultUserPin(arg.Context.OnlineInfo.SerialNumber);
            
            if (pin != null && pin != "")
                sgTextBoxPin.CurrentValue = pin;
            else
                sgTextBoxPin.CurrentValue = "";

            bluetoothNoteVisible(sgTextBoxPin.CurrentValue);

            // Resets to the normal input state: wait label hidden, wrong-PIN label hidden, forward
            // step allowed.
            ShowPinInput(false);

            if (arg.Context.Plattform == "P3")
            {
                P3Functions fsP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                if (fsP3.IsAccesProtectionV2())
			    {
                    // In safeOperatingModeSIL, a LockUnlock request with an empty PIN is sent as
                    // soon as the page opens. Its result string is not checked.
                    if (arg.Context.OnlineInfo.LockState == DeviceLockStates.safeOperatingModeSIL)
				    {
				        string dtmResult="";
                        base.onAction("LockUnlock", SilFunctions.GetLockActionXml(action, ""), ref dtmResult );
                    }
                }
            }
            
            showInfo();

            return true;
        } 


        public override bool StartAsynchronousAction()
        {
            string dtmResult = ""; 

            // These two states need no device exchange: the PIN only goes to the navigator, and
            // returning false means no callback is awaited.
            if (arg.Context.OnlineInfo.LockState == DeviceLockStates.parameterizationSIL ||
                arg.Context.OnlineInfo.LockState == DeviceLockStates.verifySIL ) 
            {
                // braucht keine Kommunikation
                (navigator as LockUnlockP3Navigator).InputPin = sgTextBoxPin.CurrentValue;
                return false;
            }
            else
            {
                // echte Kommunikation : auf Callback warten
                base.onAction("LockUnlock", SilFunctions.GetLockActionXml(action, sgTextBoxPin.CurrentValue), ref dtmResult); 
                // Any result other than "1" means the request was not accepted. The method then
                // returns false, so no callback is awaited.
                if (dtmResult != "1")
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218")); //lock/unlock temporär nicht möglich
                    return false;
                }
                else
                    return true; //auf callback warten               
            }
        }

        /// <summary>
        /// Only the info string "cancel" returns false; any other value returns true.
        /// </summary>
        public override bool StartAsynchronousAction(string info)
        {
            if (info == "cancel")
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageData is CommServiceResult)
            {
                CommServiceResult jobResult = messageData as CommServiceResult;
                // Only locking job types are handled. Any other job type, and any data that is not
                // a CommServiceResult, falls through to the final return.
                if (jobResult.JobType == CommJob.JobTypes.lockingP3.ToString() ||
                    jobResult.JobType == CommJob.JobTypes.lockingP3V2.ToString() ||
                    jobResult.JobType == CommJob.JobTypes.lockingP3.ToString() ||
                    jobResult.JobType == CommJob.JobTypes.lockingP3V2.ToString())
                {
                    if (jobResult.Success == 1)
                    {
                        // jobResult.Success covers the job itself. csr.Success then chooses
                        // between the store path and the rejection path below.
                        CsrLocking csr = jobResult.SpecificData as CsrLocking;
                        if (csr.Success)
                        {
                            // Only V2 replies drive the countdown. Stop before Start restarts the
                            // one-second interval; e.g. WaitTime 90 shows 0:01:30 and counting
                            // continues from 90.
                            if (jobResult.JobType == CommJob.JobTypes.lockingP3V2.ToString()) 
                            {
                                if (csr.WaitTime > 0)
                                {
                                    ShowWaitTime(csr.WaitTime);
                                    waitTimeLeft = csr.WaitTime;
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


                            // Only a zero wait time completes the action. With a positive wait
                            // time the callback ends without onAsyncActionFinished, and the
                            // countdown runs instead.
                            if (csr.WaitTime == 0)
                            {
                                // Verification results are kept in the navigator's verifyData, and
                                // simulation on the comm job is stopped.
                                if (csr.Action == SilFunctions.Actions.verification || csr.Action == SilFunctions.Actions.verification)
                                {
                                    (navigator as LockUnlockP3Navigator).verifyData = csr;
                                    string dtmResult = "";
                                    base.onAction("SetCommJobData", "<SimulationStop/>", ref dtmResult); // SimulationOff
                                }

                                // pin speichern
                                KeyStorage keySt = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                                keySt.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, sgTextBoxPin.CurrentValue);
                                if (jobResult.JobType == CommJob.JobTypes.lockingP3.ToString() || jobResult.JobType == CommJob.JobTypes.lockingP3V2.ToString())
                                    keySt.WriteBluetoothPin(arg.Context.OnlineInfo.SerialNumber, sgTextBoxPin.CurrentValue);

                                // Non-V2 jobs also record a protection state: 1 for lockNotSil, 3
                                // for unlockSil or an action value of 1000, and nothing otherwise.
                                // E.g. serial 12345 with unlockSil gives "/WriteAddInfo 12345
                                // /ParameterProtectionState 3 ".
                                if (jobResult.JobType != CommJob.JobTypes.lockingP3V2.ToString())
                                {
                                    int protState=0;

                                    if (csr.Action == SilFunctions.Actions.lockNotSil || csr.Action == SilFunctions.Actions.lockNotSil)
                                        protState = 1;
                                    if (csr.Action == SilFunctions.Actions.unlockSil || (int)csr.Action == 1000)
                                        protState = 3;
                                    if (protState != 0)
                                    {
                                        string command = "";
                                        command += String.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
                                        command += String.Format("/ParameterProtectionState {0} ", protState);
                                        keySt.WriteProtectionState(command);
                                    }
                                }
                                base.onAsyncActionFinished(true);
                            }
                        }
                        else
                        {
                            // Rejected PIN: the action ends unsuccessfully and a message box is
                            // shown.
                            base.onAsyncActionFinished(false);
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("peter_sId_270"));

                            if (arg.Context.Plattform == "P3")
                            {
                                DtmMethodsBase m = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                                P3Functions fsP3 = (P3Functions)m;
                                if (fsP3.IsAccesProtectionV2())
                                {
                                    // Sends the same empty-PIN LockUnlock request as initPage,
                                    // under the same P3, V2 and safeOperatingModeSIL conditions.
                                    if (arg.Context.OnlineInfo.LockState == DeviceLockStates.safeOperatingModeSIL)
                                    {
                                        // falsche Pin eingegeben : Sicherung aufheben
                                        string dtmResult = "";
                                        base.onAction("LockUnlock", SilFunctions.GetLockActionXml(action, ""), ref dtmResult);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The job itself failed, so the action ends unsuccessfully with a separate
                        // message.
                        base.onAsyncActionFinished(false);
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jonas_sId_248"));
                    }
                }
            }

            // Every message returns "1", whether it was handled or not.
            return "1";
        }

        private void ShowWaitTime(int waitTime)
        {
            // Seconds are shown as h:mm:ss after the dictionary prefix; e.g. 3725 becomes 1:02:05.
            // The box stays disabled and the forward step blocked until ShowPinInput runs.
            this.labelWaitTime.Text = String.Format(arg.Dictionary.Text("Peter_sId_160113_111048") + " {0:h\\:mm\\:ss}", new TimeSpan(0, 0, waitTime));
            sgTextBoxPin.Enabled = false;
            sgTextBoxPin.State = sgControls.State.NONE;
            this.labelWaitTime.Visible = true;
            this.labelPinState.Visible = true;
            navigator.BlockStepForward = true;
        }

     

        /// <summary>
        /// failedPairing true shows the wrong-PIN label and blocks the forward step; false hides
        /// the label and unblocks it. Either way the box is re-enabled, the wait label is cleared
        /// and hidden, and onDataChanged is raised.
        /// </summary>
        private void ShowPinInput(bool failedPairing)
        {
            labelWaitTime.Text = "";
            sgTextBoxPin.Enabled = true; 
            labelWaitTime.Visible = false;    
            if (failedPairing)  // falsche Pin eingegeben, aber noch Versuche frei
            {
                labelPinState.Visible = true;
                navigator.BlockStepForward = true;
            }
            else
            {
                labelPinState.Visible = false;
                navigator.BlockStepForward = false;
            }
          
            onDataChanged();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Decrements before showing. A wait of 3 displays 0:00:02, 0:00:01 and 0:00:00 on
            // three ticks, and the third tick restores the input.
            waitTimeLeft--;

            ShowWaitTime(waitTimeLeft);
            
            // Using <= also stops a count that started at or below zero. waitTimeLeft is then set
            // back to 0.
            if (waitTimeLeft <= 0)
            {
                timer1.Stop();
                waitTimeLeft = 0;
                ShowPinInput(false);
            }  
        }
        private void showInfo()
        {

            // Builds the picture from the Bitmaps folder under the DTM path. GetPicture is called
            // with an empty string.
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorLockUnlock");
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0 , arg.Dictionary, arg.Context );
            pictureArea.Image = pictGen.GetPicture("");
        }

        private void bluetoothNoteVisible(string pin)
        {            
            bool visible=false;
            // The warning shows only for FormatInfo 4, outside parameterizationSIL and verifySIL,
            // and only when the PIN is exactly "0000". E.g. "0000" with FormatInfo 6 shows
            // nothing.
            if (sgTextBoxPin.FormatInfo == 4)
            {
                if (arg.Context.OnlineInfo.LockState == DeviceLockStates.parameterizationSIL ||  // nicht bei Sonderverriegelungen
                    arg.Context.OnlineInfo.LockState == DeviceLockStates.verifySIL)
                {
                    visible = false;
                }
                else
                {
                    if (pin == "0000")
                        visible = true;
                }
            }
            sgNoteWarning.Visible = visible;
        }
        

        private void LockUnlockPin_Resize(object sender, EventArgs e)
        {
            sgLabelPin.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxPin.Left = SpecialPage.FieldsMarginLeft;
            // The PIN label and box share the width derived from the page width. The two status
            // labels are made 100 pixels wider than the box.
            int width = SpecialPage.EmbeddedControlWidth(this.Width);
            sgLabelPin.Width = width;
            sgTextBoxPin.Width = width;

            labelPinState.Left = SpecialPage.FieldsMarginLeft;
            labelWaitTime.Left = SpecialPage.FieldsMarginLeft;
            labelPinState.Width = sgTextBoxPin.Width + 100;
            labelWaitTime.Width = sgTextBoxPin.Width + 100;

        }


        private void sgTextBoxPin_ValueChanged(object sender, EventArgs e)
        {
            // Invalid input marks the box FALSE with a tooltip; valid input marks it TRUE. The
            // warning is re-evaluated on every edit, and the wrong-PIN label hides once the user
            // types.
            if (!sgTextBoxPin.ValidateInputFormat())
            {
                sgTextBoxPin.State = sgControls.State.FALSE;
                sgTextBoxPin.ToolTipStatus = arg.Dictionary.Text("jonas_sId_29");
            }
            else
                sgTextBoxPin.State = sgControls.State.TRUE;

            bluetoothNoteVisible(sgTextBoxPin.CurrentValue);
            labelPinState.Visible = false;
        }



    }
}
