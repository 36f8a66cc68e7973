/*
 * A wizard page where the user picks one of two authorization modes (ids 0 and 1) and, for mode 1,
 * enters a PIN that is preloaded from storage for the device's serial number. Any change to either
 * control runs updateControls, which shows or hides the PIN box, checks the PIN and sets whether
 * the navigator blocks the next step; it also marks a download as required.
 * StartAsynchronousAction turns the PIN and mode into a "downloadPin" request and passes it to
 * onAction. CallbackMessage then handles the authorizationPM2 result, using the state field to
 * tell whether that request was a download.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;
using sgControls = ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class AuthorizationPinPM2 : AssistentPageBase
	{

        protected new Util.PictureGenerator pictGen;
		private PictureBox pictureArea;
		private Label lblPicInfo;
		/// <summary>
		/// Starts as uninitialized, the enum's first member. It is set to download just before the
		/// request is sent and to error when a job fails, and CallbackMessage switches on it.
		/// </summary>
		private States state;
		private sgDropdownList sgListPinMode;
		private sgTextBoxAssistent sgTextBoxPin;
		private sgNote sgNotePinInfo;


		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private Container components = null;

		public AuthorizationPinPM2()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
        }

        #region Class Data
        private MetScanPrMethods func = new MetScanPrMethods();
        #endregion

		/// <summary> 
		/// Die verwendeten Ressourcen einzeln bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Designer generated code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.lblPicInfo = new System.Windows.Forms.Label();
            this.sgTextBoxPin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgNotePinInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgListPinMode = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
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
            this.panelEdit.Controls.Add(this.sgListPinMode);
            this.panelEdit.Controls.Add(this.sgNotePinInfo);
            this.panelEdit.Controls.Add(this.sgTextBoxPin);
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
            // sgTextBoxPin
            // 
            this.sgTextBoxPin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxPin.CurrentUnit = "";
            this.sgTextBoxPin.CurrentValue = null;
            this.sgTextBoxPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgTextBoxPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.numInt;
            this.sgTextBoxPin.FormatInfo = 0;
            this.sgTextBoxPin.HelpLink = null;
            this.sgTextBoxPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxPin.Label = "pin";
            this.sgTextBoxPin.Location = new System.Drawing.Point(24, 80);
            this.sgTextBoxPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxPin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPin.Name = "sgTextBoxPin";
            this.sgTextBoxPin.Readonly = false;
            this.sgTextBoxPin.Size = new System.Drawing.Size(560, 24);
            this.sgTextBoxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxPin.TabIndex = 3;
            this.sgTextBoxPin.ToolTip = null;
            this.sgTextBoxPin.ToolTipStatus = null;
            this.sgTextBoxPin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxPin.ValueChanged += new System.EventHandler(this.sgTextBoxPin_ValueChanged);
            // 
            // sgNotePinInfo
            // 
            this.sgNotePinInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNotePinInfo.HelpLink = null;
            this.sgNotePinInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgNotePinInfo.Label = "Der Bluetooth-Zugangscode...";
            this.sgNotePinInfo.Location = new System.Drawing.Point(24, 120);
            this.sgNotePinInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNotePinInfo.MeasValueStatusSymbolInfo = "";
            this.sgNotePinInfo.Name = "sgNotePinInfo";
            this.sgNotePinInfo.Size = new System.Drawing.Size(560, 24);
            this.sgNotePinInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNotePinInfo.TabIndex = 4;
            this.sgNotePinInfo.ToolTip = null;
            this.sgNotePinInfo.ToolTipStatus = null;
            // 
            // sgListPinMode
            // 
            this.sgListPinMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgListPinMode.CurrentValue = null;
            this.sgListPinMode.CurrentValueId = -1;
            this.sgListPinMode.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgListPinMode.HelpLink = null;
            this.sgListPinMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgListPinMode.Label = "Modus der Autorisierung";
            this.sgListPinMode.Location = new System.Drawing.Point(24, 40);
            this.sgListPinMode.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgListPinMode.MeasValueStatusSymbolInfo = "";
            this.sgListPinMode.Name = "sgListPinMode";
            this.sgListPinMode.Size = new System.Drawing.Size(560, 24);
            this.sgListPinMode.Sorted = false;
            this.sgListPinMode.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgListPinMode.TabIndex = 5;
            this.sgListPinMode.ToolTip = null;
            this.sgListPinMode.ToolTipStatus = null;
            this.sgListPinMode.ValueChanged += new System.EventHandler(this.sgListPinMode_ValueChanged);
            // 
            // AuthorizationPinPM2
            // 
            this.Name = "AuthorizationPinPM2";
            this.Size = new System.Drawing.Size(592, 512);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region Overrides
        /// <summary>
        /// Validates all inputs of the current page.
        /// </summary>
        /// <returns>true = everything is ok, false = navigation must be blocked</returns>
        public override bool ValidatePage()
        {
            // PIN input is checked as values change, through checkPin and checkStepForward, so
            // nothing more is checked here.
            return true;
        }
        
        protected override bool initPage()
        {
            minimumSize = new Size(600, 488);

            panelHeader.Visible = false;
            panelPicture.Visible = false;

            labelHeader.Text = arg.Dictionary.Text("Morgan_sId_170125_103008"); // Passwort
            sgListPinMode.Label = arg.Dictionary.Text("Morgan_sId_170120_141440"); // Modus der Autorisierung
            sgTextBoxPin.Label = arg.Dictionary.Text("Morgan_sId_170125_103048"); // Pin
            sgNotePinInfo.Label = arg.Dictionary.Text("Morgan_sId_170315_145651"); // Der Bluetooth-Zugangscode...
            // This replaces the designer's numInt before any PIN is loaded, so the later checkPin
            // validates the stored PIN against this format.
            sgTextBoxPin.Format = Format.numBtPin;

            // These ids are the CurrentValueId values tested elsewhere: 0 hides the PIN and drops
            // the PIN requirement, 1 shows it.
            sgListPinMode.Add(0, arg.Dictionary.Text("30041")); // Userpin
            sgListPinMode.Add(1, arg.Dictionary.Text("Morgan_sId_170127_110509"));// Service-Pin

            // Preselects the mode from the device variable's integer value, which has to match one
            // of the ids added above.
            sgListPinMode.CurrentValueId = arg.Variables.GetVariable("LockAdjustEnabled").ValueInt;


            // load password from file
            KeyStorage keyStorage1 = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);

            // A null or empty stored PIN leaves the text box at its designer value of null.
            string pin = keyStorage1.ReadDefaultUserPin(arg.Context.OnlineInfo.SerialNumber);
            if(pin!=null && pin!="")
            {
                sgTextBoxPin.CurrentValue = pin;
            }

            // Runs once explicitly so that visibility and step-forward blocking match the
            // preloaded mode and PIN.
            updateControls();
			return true;
        }

        public override bool StartAsynchronousAction()
        {
            // Unless a change event has set downloadRequired, nothing is sent and the method
            // returns false.
            if (this.downloadRequired)
            {
                // Sends when checkPin passed the PIN (Enabled) or when mode is 0, where no PIN is
                // needed. Example: mode 1 with an empty PIN is Disabled, so the method returns
                // false.
                if ((sgTextBoxPin.State == State.Enabled) || (sgListPinMode.CurrentValueId == 0))
                {                
                    JobRequestData jr = new JobRequestData();
                    XmlDocument xd = new XmlDocument(); xd.LoadXml("<req mode=\"downloadPin\"/>");
                    // Set before sending so that this job's callback takes the download branch.
                    state = States.download;

                    xd.DocumentElement.SetAttribute("newPinPw", sgTextBoxPin.CurrentValue);
                    xd.DocumentElement.SetAttribute("newPinMode", sgListPinMode.CurrentValueId.ToString());
                    jr.SpecificData = xd.InnerXml;

                    string s = "";
                    // onAction fills s, and only "1" counts as a started action.
                    onAction("authorizationPM2", jr.SpecificData, ref s);
                    return s == "1";
                }
            }
            return false;
        }
        public override String CallbackMessage(String messageType, Object messageData)
        {
            if (messageType == "ServiceCallback")
            {
                CommServiceResult csr = messageData as CommServiceResult;
                // Only authorizationPM2 results are handled; every other message just gets "1"
                // back.
                if (csr.JobType == CommJob.JobTypes.authorizationPM2.ToString())
                {
                    // A failed job switches to error before the switch, so the switch then runs
                    // the error branch; a failed download ends the action as failed.
                    if (csr.Success == 0)
                    {
                        if(csr.ErrInfo!=null) arg.Context.OnError(csr.ErrInfo.Message);
                        if (state == States.download)
                            onAsyncActionFinished(false);
                        state = States.error;
                    }
                    switch (state)
                    {
                        case States.uninitialized:
                            break;
                        case States.connecting:
                            CsrAuthorization csrAuthorization = csr.SpecificData as CsrAuthorization;

                            // PwPinMode must be an integer string, otherwise int.Parse throws.
                            sgListPinMode.CurrentValueId = int.Parse(csrAuthorization.PwPinMode);
                            sgTextBoxPin.CurrentValue = csrAuthorization.PwPin;
                            break;

                        case States.download:

                            // This local value is written as ParameterProtectionState: 3 for mode
                            // 0, 1 for any other mode.
                            int state=0;

                            KeyStorage keyStorage1 = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);

                            // The PIN is stored for this serial number even in mode 0, before the
                            // protection state is written.
                            keyStorage1.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, sgTextBoxPin.CurrentValue);

                            if (sgListPinMode.CurrentValueId == 0) state = 3; else state = 1;
                            String ap = "";
                            // Example: serial "A1" in mode 1 gives "/WriteAddInfo A1
                            // /ParameterProtectionState 1 ", with a trailing space.
                            ap += String.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
                            ap += String.Format("/ParameterProtectionState {0} ", state);
                            keyStorage1.WriteProtectionState(ap);

                            // A successful download finishes the action here; a failed one has
                            // finished it above.
                            onAsyncActionFinished(true);
                            break;
                        case States.ready:
                            break;
                        case States.error:
                            // Reached after any failed job, because the failure branch above has
                            // set state to error.
                            hideCommunication();
                            break;
                    }
                }
            }
            // Returns "1" for every message, handled or not.
            return "1";
        }
        #endregion

        #region Class Data
        private enum States { uninitialized, connecting, download, ready, error };
        #endregion

        #region Helpers

        private void checkStepForward()
        {
            // Blocks only when mode is not 0 and the PIN is Disabled. In mode 0 checkPin is
            // skipped, so a stale Disabled state is ignored because of the mode test.
            if (sgTextBoxPin.State == State.Disabled && sgListPinMode.CurrentValueId != 0) navigator.BlockStepForward = true; else navigator.BlockStepForward = false;
            onDataChanged();
        }

        private void checkPin()
        {
            // An empty value is rejected even if its format check passes.
            if (sgTextBoxPin.ValidateInputFormat() && sgTextBoxPin.CurrentValue != "" )
            {
                sgTextBoxPin.State = State.Enabled;
            }
            else
            {
                sgTextBoxPin.State = State.Disabled;
                sgTextBoxPin.ToolTipStatus = arg.Dictionary.Text("jordan_sId_29");
            }
        }

        private void updateControls()
        {
            // Mode 0 skips checkPin, so the PIN box keeps its last state while it is hidden.
            if (sgListPinMode.CurrentValueId == 0)
            {
                sgTextBoxPin.Visible = false;
                sgNotePinInfo.Visible = false;
            }
            else
            {
                sgTextBoxPin.Visible = true;
                sgNotePinInfo.Visible = true;
                checkPin();
            }

            checkStepForward();
            onDataChanged();

        }

        /// <summary>
        /// initPage never sets this, so a page left unchanged sends nothing.
        /// </summary>
        private bool downloadRequired = false;

        #endregion
        private void sgTextBoxPin_ValueChanged(object sender, System.EventArgs e)
        {
            updateControls();
            // Any value change counts, even one back to the loaded value.
            this.downloadRequired = true;
        }

        private void sgListPinMode_ValueChanged(object sender, System.EventArgs e)
        {
            updateControls();
            this.downloadRequired = true;
        }

    }
}
