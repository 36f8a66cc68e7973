/*
 * A wizard page asking for the PIN that unlocks the device. It preloads the PIN stored for the
 * serial number and rechecks the input on every change, blocking the next step while the PIN is
 * Disabled or empty. StartAsynchronousAction sends an "authorizationUnlock" request holding the
 * PIN through onAction. CallbackMessage handles the lockingPM2 result: it stores the PIN and
 * finishes successfully only when both the job and its locking result succeed; otherwise it
 * finishes as failed and shows a message.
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
	public class AuthorizationUnlockPM2 : AssistentPageBase
	{

        protected new Util.PictureGenerator pictGen;
		private PictureBox pictureArea;
		private Label lblPicInfo;


		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private Container components = null;

        #region Designer Data

        sgLabel sgLabelPin;
        sgTextBox sgPin;
        #endregion

        #region Class Data
        /// <summary>
        /// Supplies the header text id for the unlock action in initPage.
        /// </summary>
        private MetScanPrMethods func = new MetScanPrMethods();
        #endregion

		public AuthorizationUnlockPM2()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
        }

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
            this.sgLabelPin = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgPin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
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
            this.sgLabelPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelPin.MeasValueStatusSymbolInfo = "";
            this.sgLabelPin.Name = "sgLabelPin";
            this.sgLabelPin.Size = new System.Drawing.Size(584, 72);
            this.sgLabelPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelPin.TabIndex = 8;
            this.sgLabelPin.ToolTip = null;
            this.sgLabelPin.ToolTipStatus = null;
            // 
            // sgPin
            // 
            this.sgPin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgPin.CurrentUnit = "";
            this.sgPin.CurrentValue = "0000";
            this.sgPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.numPin;
            this.sgPin.FormatInfo = 4;
            this.sgPin.HelpLink = null;
            this.sgPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgPin.Label = "PIN";
            this.sgPin.Location = new System.Drawing.Point(8, 104);
            this.sgPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgPin.MeasValueStatusSymbolInfo = "";
            this.sgPin.Name = "sgPin";
            this.sgPin.Readonly = false;
            this.sgPin.Size = new System.Drawing.Size(584, 24);
            this.sgPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgPin.TabIndex = 7;
            this.sgPin.ToolTip = null;
            this.sgPin.ToolTipStatus = null;
            this.sgPin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgPin.ValueChanged += new System.EventHandler(this.sgPin_ValueChanged);
            // 
            // AuthorizationUnlockPM2
            // 
            this.Name = "AuthorizationUnlockPM2";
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
            // Input is checked on each change in sgPin_ValueChanged, so nothing more is checked
            // here.
            return true;
        }
        
        protected override bool initPage()
        {
            minimumSize = new Size(600, 488);

            panelHeader.Visible = false;
            panelPicture.Visible = false;

            SilFunctions.Actions action = SilFunctions.Actions.unlock;

            // The header id is looked up through func from the action rather than being a fixed
            // key.
            labelHeader.Text = arg.Dictionary.Text(func.LockHeaderTextIdAction(arg, action));

            sgPin.Label = arg.Dictionary.Text("Morgan_sId_170125_103048"); //pin
            sgLabelPin.Label = arg.Dictionary.Text("Morgan_sId_170315_160926"); //Der PIN Code wurde anders im Gerät gesetzt..

            sgPin.Format = Format.numPin;

            // load password from file
            KeyStorage keyStorage1 = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
            string pin = keyStorage1.ReadDefaultUserPin(arg.Context.OnlineInfo.SerialNumber);
            // A null stored PIN becomes "", which replaces the designer default "0000" and makes
            // checkStepForward block the next step.
            if (pin != null) sgPin.CurrentValue = pin; else sgPin.CurrentValue = "";
            // Here the state is still the designer's Normal, so only an empty value blocks the
            // next step.
            checkStepForward();
            return true;
        }

        public override bool StartAsynchronousAction()
        {
            // The designer's Normal state is neither Enabled nor Disabled, so the format check
            // lets an unedited but valid PIN be sent.
            if (sgPin.State == State.Enabled || sgPin.ValidateInputFormat())
            {
                JobRequestData jr = new JobRequestData();
                XmlDocument xd = new XmlDocument(); xd.LoadXml("<req mode=\"authorizationUnlock\"/>");
                xd.DocumentElement.SetAttribute("newPinPw", sgPin.CurrentValue);
                jr.SpecificData = xd.InnerXml;

                string s = "";
                // Only "1" returned in s counts as a started action.
                onAction("LockUnlock", jr.SpecificData, ref s);
                return s == "1";
            }
            else return false;
        }

        public override String CallbackMessage(String messageType, Object messageData)
        {
            if (messageType == "ServiceCallback")
            {
                CommServiceResult csr = messageData as CommServiceResult;
                // Only lockingPM2 results are handled; every other message just gets "1" back.
                if (csr.JobType == CommJob.JobTypes.lockingPM2.ToString())
                {
                    // Success 1 only means the job ran; the result's own Success flag decides the
                    // outcome.
                    if (csr.Success == 1)
                    {
                        CsrLocking csrLocking = csr.SpecificData as CsrLocking;
                        if (csrLocking.Success)
                        {
                            KeyStorage keyStorage1 = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                            // The PIN is stored only on success, so a rejected PIN never
                            // overwrites the stored one.
                            keyStorage1.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, sgPin.CurrentValue);
                            onAsyncActionFinished(true);
                        }
                        else
                        {
                            onAsyncActionFinished(false);
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("Morgan_sId_170315_153817"));
                        }
                    }
                    else
                    {
                        onAsyncActionFinished(false);
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jordan_sId_248"));
                    }
                }
            }
            // Returns "1" for every message.
            return "1";
        }
        #endregion
        #region Helpers

        private void checkStepForward()
        {
            // Example: an empty value in Normal state still blocks the next step.
            if (sgPin.State == State.Disabled || sgPin.CurrentValue == "") navigator.BlockStepForward = true; else navigator.BlockStepForward = false;
            onDataChanged();
        }

        /// <summary>
        /// Enabled only for a non-empty value that passes the format check.
        /// </summary>
        private void checkPin()
        {
            if (sgPin.ValidateInputFormat() && sgPin.CurrentValue != "") sgPin.State = State.Enabled; else sgPin.State = State.Disabled;
        }
        #endregion

        private void sgPin_ValueChanged(object sender, System.EventArgs e)
        {
            // Unlike checkPin, an empty value that passes the format check becomes Enabled here;
            // checkStepForward still blocks it because it is empty.
            if (!sgPin.ValidateInputFormat())
            {
                sgPin.State = State.Disabled;
                sgPin.ToolTipStatus = arg.Dictionary.Text("jordan_sId_29");
            }
            else
            {
                sgPin.State = State.Enabled;
            }
            checkStepForward();
        }
    };
}
