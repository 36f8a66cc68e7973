/*
 * Lets the user pick an authorization mode and, for mode 1, a six-digit code, then downloads both
 * to the device. initPage fills the mode list from the device variable and pre-fills the code from
 * KeyStorage, keyed by the device serial number. Each edit goes through updateControls, which
 * checks the code, sets the navigator's forward block and marks the page for download.
 * StartAsynchronousAction sends an XML request through onAction, and the later ServiceCallback for
 * authorizationP3V2 stores the result or records the error. The state field links the request to
 * its callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Wizard page that lets the user choose between no access code (mode 0) and a six-digit code
	/// (mode 1), then sends that choice to the device.
	/// </summary>
	public class AuthorizationPinP3 : AssistentPageBase
	{
		private PictureBox pictureArea;
		protected ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;

		/// <summary>
		/// Set to download just before the request is sent, and read in CallbackMessage to choose
		/// between the success branch and the error branch.
		/// </summary>
		private States state;
		/// <summary>
		/// Stays false until the user changes the mode or the code; while it is false,
		/// StartAsynchronousAction sends nothing and returns false.
		/// </summary>
		private bool downloadRequired = false;
		private Label lblPicInfo;
        private sgDropdownList sgListPinMode;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxPin;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNotePinInfo;
        private sgNote sgNoteActivateInfo;


		enum States
		{
			uninitialized,
			connecting,
			download,
			ready,
			error
		}

		public AuthorizationPinP3()
		{
			InitializeComponent();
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

		#region Vom Designer generierter Code
		
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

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
            this.sgNoteActivateInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.lblPicInfo);
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgNoteActivateInfo);
            this.panelEdit.Controls.Add(this.sgListPinMode);
            this.panelEdit.Controls.Add(this.sgNotePinInfo);
            this.panelEdit.Controls.Add(this.sgTextBoxPin);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Size = new System.Drawing.Size(592, 280);
            this.panelEdit.Tag = "";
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
            this.sgTextBoxPin.BlockNo = null;
            this.sgTextBoxPin.CurrentUnit = "";
            this.sgTextBoxPin.CurrentValue = null;
            this.sgTextBoxPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small_65;
            this.sgTextBoxPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Password;
            this.sgTextBoxPin.FormatInfo = 6;
            this.sgTextBoxPin.HelpLink = null;
            this.sgTextBoxPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Ind_1;
            this.sgTextBoxPin.Label = "pin";
            this.sgTextBoxPin.Location = new System.Drawing.Point(24, 80);
            this.sgTextBoxPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxPin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPin.Name = "sgTextBoxPin";
            this.sgTextBoxPin.Readonly = false;
            this.sgTextBoxPin.Size = new System.Drawing.Size(536, 24);
            this.sgTextBoxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Initial;
            this.sgTextBoxPin.TabIndex = 3;
            this.sgTextBoxPin.ToolTip = null;
            this.sgTextBoxPin.ToolTipStatus = null;
            this.sgTextBoxPin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxPin.ValueChanged += new System.EventHandler(this.sgTextBoxPin_ValueChanged);
            // 
            // sgNotePinInfo
            // 
            this.sgNotePinInfo.BlockNo = null;
            this.sgNotePinInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Undefined;
            this.sgNotePinInfo.HelpLink = null;
            this.sgNotePinInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Ind_2;
            this.sgNotePinInfo.Label = "Der Bluetooth-Zugangscode...";
            this.sgNotePinInfo.Location = new System.Drawing.Point(24, 120);
            this.sgNotePinInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNotePinInfo.MeasValueStatusSymbolInfo = "";
            this.sgNotePinInfo.Name = "sgNotePinInfo";
            this.sgNotePinInfo.Size = new System.Drawing.Size(536, 37);
            this.sgNotePinInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Initial;
            this.sgNotePinInfo.TabIndex = 4;
            this.sgNotePinInfo.ToolTip = null;
            this.sgNotePinInfo.ToolTipStatus = null;
            this.sgNotePinInfo.UseAutoLabelHeight = false;
            // 
            // sgListPinMode
            // 
            this.sgListPinMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgListPinMode.BlockNo = null;
            this.sgListPinMode.CurrentValue = null;
            this.sgListPinMode.CurrentValueId = -1;
            this.sgListPinMode.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small_65;
            this.sgListPinMode.HelpLink = null;
            this.sgListPinMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Ind_1;
            this.sgListPinMode.Label = "Modus der Autorisierung";
            this.sgListPinMode.Location = new System.Drawing.Point(24, 40);
            this.sgListPinMode.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgListPinMode.MeasValueStatusSymbolInfo = "";
            this.sgListPinMode.Name = "sgListPinMode";
            this.sgListPinMode.Size = new System.Drawing.Size(536, 24);
            this.sgListPinMode.Sorted = false;
            this.sgListPinMode.State = ZALVAREN.EddDtmSuite.sgControls.State.Initial;
            this.sgListPinMode.TabIndex = 5;
            this.sgListPinMode.ToolTip = null;
            this.sgListPinMode.ToolTipStatus = null;
            this.sgListPinMode.ValueChanged += new System.EventHandler(this.sgListPinMode_ValueChanged);
            // 
            // sgNoteActivateInfo
            // 
            this.sgNoteActivateInfo.BlockNo = null;
            this.sgNoteActivateInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Undefined;
            this.sgNoteActivateInfo.HelpLink = null;
            this.sgNoteActivateInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Ind_2;
            this.sgNoteActivateInfo.Label = "Der Bluetooth-Zugangscode...";
            this.sgNoteActivateInfo.Location = new System.Drawing.Point(24, 163);
            this.sgNoteActivateInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteActivateInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteActivateInfo.Name = "sgNoteActivateInfo";
            this.sgNoteActivateInfo.Size = new System.Drawing.Size(536, 37);
            this.sgNoteActivateInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Initial;
            this.sgNoteActivateInfo.TabIndex = 6;
            this.sgNoteActivateInfo.ToolTip = null;
            this.sgNoteActivateInfo.ToolTipStatus = null;
            this.sgNoteActivateInfo.UseAutoLabelHeight = false;
            // 
            // AuthorizationPinP3
            // 
            this.Name = "AuthorizationPinP3";
            this.Size = new System.Drawing.Size(592, 512);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

        /// <summary>
        /// Mode 0 passes without looking at the code; otherwise the result of checkPin decides,
        /// which also updates the field's state and tooltip as a side effect.
        /// </summary>
        public override bool ValidatePage()
		{
            return this.sgListPinMode.CurrentValueId == 0 || this.checkPin();
		}

		protected override bool initPage()
		{
			// Only panelEdit is used on this page, so the header and picture panels are hidden.
			this.minimumSize = new System.Drawing.Size(600, 488);
			this.panelHeader.Visible = false;
			this.panelPicture.Visible = false;

			this.labelHeader.Text = this.arg.Dictionary.Text("Author1_sId_170125_103008");
            this.sgListPinMode.Label = this.arg.Dictionary.Text("Author1_sId_170120_141440");
            this.sgTextBoxPin.Label = this.arg.Dictionary.Text("Author1_sId_170125_103048");
            this.sgNotePinInfo.Label = this.arg.Dictionary.Text("Author2_sId_180627_090248");
            this.sgNoteActivateInfo.Label = this.arg.Dictionary.Text("Author3_sId_211006_082018");

			this.sgNoteActivateInfo.Visible = false;
            this.sgTextBoxPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Password;
			
            // The ids 0 and 1 must match the values of AccessProtection_ActiveMode_Mode, because
            // CurrentValueId is set straight from that variable.
            this.sgListPinMode.Add(0, this.arg.Dictionary.Text("30041"));
            this.sgListPinMode.Add(1, this.arg.Dictionary.Text("Author1_sId_170127_110509"));
            this.sgListPinMode.CurrentValueId = this.arg.Variables.GetVariable("AccessProtection_ActiveMode_Mode").ValueInt;

			// When ApprovalSil is 1, the mode cannot be changed, and a note tells the user why.
			if (arg.Variables.GetVariable("ApprovalSil").ValueInt == 1)
			{
                this.sgListPinMode.Enabled = false;
				this.sgNoteActivateInfo.Visible = true;
			}

			// The code is looked up for the connected device's serial number only, so each device
			// keeps its own stored code.
			KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
			string defaultPw = keyStorage.ReadDefaultUserPin(arg.Context.OnlineInfo.SerialNumber);
			// The stored code is filled in only when one exists and is not empty.
			if (defaultPw != null && defaultPw != "")
				this.sgTextBoxPin.CurrentValue = defaultPw;

            // Runs last, after the mode and the stored code are loaded, so visibility, validation
            // state and the forward block match the loaded values.
            this.updateControls();
			return true;
		}

		public override bool StartAsynchronousAction()
		{
			if (this.downloadRequired)
			{
                // The download starts only with a valid code, or with mode 0, where no code is
                // needed.
                if (this.sgTextBoxPin.State == State.Valid || this.sgListPinMode.CurrentValueId == 0)
				{  // erst downloaden, wenn alle Eingaben korrekt sind
					// For mode 1 with code "012345", the request becomes <req mode="downloadPin"
					// newPinPw="012345" newPinMode="1"/>; in mode 0 whatever text is in the field
					// is still sent as newPinPw.
					JobRequestData req = new JobRequestData();

                    XmlDocument doc = new XmlDocument();
					doc.LoadXml("<req mode=\"downloadPin\"/>");
					
					// The state is set before onAction so that a callback arriving for this job
					// takes the download branch.
					this.state = States.download;
                    doc.DocumentElement.SetAttribute("newPinPw", this.sgTextBoxPin.CurrentValue);
                    doc.DocumentElement.SetAttribute("newPinMode", this.sgListPinMode.CurrentValueId.ToString());
                    req.SpecificData = doc.InnerXml;
					
					string ret = "";
					this.onAction("authorizationP3V2", req.SpecificData, ref ret);
					// The page counts as started only when the action hands back "1".
					return ret == "1";
				}
			}
			return false;
		}

		public override string CallbackMessage(string messageType, object messageData)
		{
			if (messageType == "ServiceCallback")
			{
				CommServiceResult job = messageData as CommServiceResult;

				// Callbacks for any other job type fall through unhandled but are still
				// acknowledged.
				if (job.JobType == CommJob.JobTypes.authorizationP3V2.ToString())
				{
					// A failed job sets the error state before the switch, so the download branch
					// never stores a code or a protection state; a failed download ends the action
					// as failed.
					if (job.Success == 0)
					{
						if (job.ErrInfo != null)
							this.arg.Context.OnError(job.ErrInfo.Message);
						if (this.state == States.download)
							this.onAsyncActionFinished(false);
						this.state = States.error;
					}

					switch (this.state)
					{
						case States.download:
							// PwPinMode is read as a string: Int32.Parse turns it into the
							// variable value, and it is compared as text below.
							CsrAuthorization csr = job.SpecificData as CsrAuthorization;

							// The mode reported back by the device is written to the variable, not
							// the value from the list.
							this.arg.Variables.GetVariable("AccessProtection_ActiveMode_Mode").SetOnlineValue(Int32.Parse(csr.PwPinMode));

							KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
							// The code is stored under the device serial number, and initPage
							// reads it back from there to fill in the field.
							keyStorage.WriteDefaultUserPin(this.arg.Context.OnlineInfo.SerialNumber, this.sgTextBoxPin.CurrentValue);

							Int32 protectionMode = 0;
							// The device's mode maps to a protection state: "0" gives 3 and "1"
							// gives 1. Any other value leaves 0, and then no state is written.
							if (csr.PwPinMode == "0")
								protectionMode = 3;
							if (csr.PwPinMode == "1")
								protectionMode = 1;

							if (protectionMode != 0)
							{
								string param = "";
								// With serial number S and device mode "1", param becomes
								// "/WriteAddInfo S /ParameterProtectionState 1 ", trailing space
								// included.
								param += String.Format("/WriteAddInfo {0} ", this.arg.Variables.GetVariable("Serialnumber").ValueStr);
								param += String.Format("/ParameterProtectionState {0} ", protectionMode);
								keyStorage.WriteProtectionState(param);
							}

							// Reports success to the base page only after the variable, the stored
							// code and the protection state are written.
							this.onAsyncActionFinished(true);
							break;
						case States.error:
							// After a failed download, onAsyncActionFinished(false) has already
							// run above, and the page then also hides the communication view here.
							this.hideCommunication();
							break;
					}
				}
			}
			// Every message is acknowledged with "1", whether or not it was handled.
			return "1";
		}

        /// <summary>
        /// Sets the navigator's forward block from the field's current state, so checkPin must run
        /// first for the state to be current; onDataChanged then notifies the base page.
        /// </summary>
        private void checkStepForward()
        {
            // Moving forward is blocked only when the field is both invalid and empty.
            if (this.sgTextBoxPin.State == State.Invalid &&
                this.sgTextBoxPin.CurrentValue == "")
            {
                // Both conditions must hold: a null value never blocks, and neither does a
                // non-empty invalid value, which ValidatePage rejects instead.
                this.navigator.BlockStepForward=true;
            }
            else
            {
                this.navigator.BlockStepForward=false;
            }
            
            this.onDataChanged();
        }

        /// <summary>
        /// Returns the result and also writes it into the field: Valid when it passes, or Invalid
        /// with the error tooltip when it fails. A failed length check still lets the parse run,
        /// but the result stays false.
        /// </summary>
        private bool checkPin()
        {
            bool ret = true;
            // A null value skips all checks, so the method returns true.
            if (this.sgTextBoxPin.CurrentValue!=null)
            {
                string txt = this.sgTextBoxPin.CurrentValue;
                // The code must have exactly six characters, and Int32.Parse rejects anything that
                // is not a number. For example, "012345" passes, "12345" fails on length, and
                // "-12345" parses but fails as negative.
                if (txt.Length != 6)
                    ret = false;

                try
                {
                    long n = Int32.Parse(txt);
                    if (n < 0)
                        ret = false;
                    else
                        if (n > 999999)
                            ret = false;
                }
                catch
                {
                    ret = false;
                }

                if (ret == true &&
                    this.sgTextBoxPin.CurrentValue != "")
                {
                    this.sgTextBoxPin.State = State.Valid;
                }
                else
                {
                    this.sgTextBoxPin.State = State.Invalid;
                    this.sgTextBoxPin.ToolTipStatus = arg.Dictionary.Text("author4_sId_29");
                }
            }
            return ret;
        }

        /// <summary>
        /// Called after every change. It runs checkPin even when the field is hidden, so the
        /// field's state always reflects its text, whatever the mode.
        /// </summary>
        private void updateControls()
		{
			// Mode 0 needs no code, so the code field and its note are hidden.
			if (this.sgListPinMode.CurrentValueId == 0)
			{
                this.sgTextBoxPin.Visible = false;
                this.sgNotePinInfo.Visible = false;
			}
			else
			{
                this.sgTextBoxPin.Visible = true;
                this.sgNotePinInfo.Visible = true;
			}
            checkPin();
            checkStepForward();
			this.onDataChanged();
		}

        /// <summary>
        /// The state set here matches what checkPin has already set. updateControls then runs
        /// checkPin and checkStepForward again with the new visibility.
        /// </summary>
        private void sgTextBoxPin_ValueChanged(object sender, EventArgs e)
        {
            if (!checkPin())
            {
                this.sgTextBoxPin.State = State.Invalid;
                this.sgTextBoxPin.ToolTipStatus = arg.Dictionary.Text("author4_sId_29");
            }
            else
            {
                this.sgTextBoxPin.State = State.Valid;
            }
            this.checkStepForward();
            this.updateControls();
			// Any edit marks the page for download, even when the value ends up unchanged.
			this.downloadRequired = true;
        }

		/// <summary>
		/// A mode change shows or hides the code field through updateControls and marks the page so
		/// the new mode is downloaded.
		/// </summary>
		private void sgListPinMode_ValueChanged(object sender, EventArgs e)
		{
			this.updateControls();
			this.downloadRequired = true;
		}
    }
}
