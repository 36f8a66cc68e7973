/*
 * Provides the closing page of the lock/unlock wizard, shown for the "stepUnlockInfo" step and for
 * any other step mapped to it. initPage fills two summary labels and an optional note from
 * dictionary texts, choosing them by step name. StartAsynchronousAction sends a "LockUnlock"
 * action through onAction: the unlock-info step sends the navigator's SilAction and InputPin, and
 * every other step sends lockNotSil with PIN "0". The device answer comes back through
 * CallbackMessage. On success it records the parameter protection state for the device serial
 * number and ends the asynchronous action as passed; otherwise it shows a step-specific message
 * and ends it as failed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.croPrimitives;

using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class LockUnlockFinal : AssistentPageBase
	{
        /// <summary>
        /// Designer picture box that sits behind the labels in panelEdit.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Second summary line, filled in initPage and moved to the shared text offset on resize.
        /// </summary>
        private System.Windows.Forms.Label labelSummery2;
        /// <summary>
        /// First summary line; initPage overwrites its designer text "label1".
        /// </summary>
        private System.Windows.Forms.Label labelSummery1;
        /// <summary>
        /// Note under the summary; initPage hides it for "stepUnlockInfo" and for the "protrac"
        /// namespace, and otherwise sets its text.
        /// </summary>
        private sgNote sgLabelInfo;
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only builds the designer controls; the texts depend on step and arg, so they are set
		/// later in initPage.
		/// </summary>
		public LockUnlockFinal()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not from a finalizer; the
			// base class is disposed in both cases.
			if( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelSummery1 = new System.Windows.Forms.Label();
            this.labelSummery2 = new System.Windows.Forms.Label();
            this.sgLabelInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(592, 32);
            // 
            // panelEdit
            // 
            this.panelEdit.BackColor = System.Drawing.Color.White;
            this.panelEdit.Controls.Add(this.sgLabelInfo);
            this.panelEdit.Controls.Add(this.labelSummery2);
            this.panelEdit.Controls.Add(this.labelSummery1);
            this.panelEdit.Controls.Add(this.pictureBox1);
            this.panelEdit.Location = new System.Drawing.Point(0, 64);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 408);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(0, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(568, 384);
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            // 
            // labelSummery1
            // 
            this.labelSummery1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.labelSummery1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
             this.labelSummery1.Location = new System.Drawing.Point(80, 24);
             this.labelSummery1.Name = "labelSummery1";
            this.labelSummery1.Size = new System.Drawing.Size(468, 40);
            this.labelSummery1.TabIndex = 13;
            this.labelSummery1.Text = "label1";
            // 
            // labelSummery2
            // 
            this.labelSummery2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.labelSummery2.Location = new System.Drawing.Point(80, 80);
            this.labelSummery2.Name = "labelSummery2";
            this.labelSummery2.Size = new System.Drawing.Size(468, 40);
            this.labelSummery2.TabIndex = 15;
            this.labelSummery2.Text = "label1";
            // 
            // sgLabelInfo
            // 
            this.sgLabelInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgLabelInfo.HelpLink = null;
            this.sgLabelInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgLabelInfo.Label = "Label";
            this.sgLabelInfo.Location = new System.Drawing.Point(56, 192);
            this.sgLabelInfo.Name = "sgLabelInfo";
            this.sgLabelInfo.Size = new System.Drawing.Size(468, 64);
            this.sgLabelInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.OutOfService;
            this.sgLabelInfo.TabIndex = 17;
            this.sgLabelInfo.ToolTip = null;
            this.sgLabelInfo.ToolTipStatus = null;
            // 
            // LockUnlockFinal
            // 
            this.Name = "LockUnlockFinal";
            this.Size = new System.Drawing.Size(592, 472);
            this.Resize += new System.EventHandler(LockUnlockFinal_Resize);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// The page has no input fields, so there is nothing to check and leaving it is always
		/// allowed.
		/// </summary>
		public override bool ValidatePage()
		{
			return true;
		}
		
		protected override bool initPage()
		{
            // Keeps the page at least 350 by 350 and fixes the picture strip at 30 pixels,
            // replacing the designer height of 32.
            minimumSize = new Size(350, 350);
			panelPicture.Height = 30;

			// "stepUnlockInfo" gets the unlock texts; every other step, which in the navigator can
			// only be "stepVerifyFinal", gets the lock-exit texts.
			switch(step.Name)
			{
                case "stepUnlockInfo":
                    labelSummery1.Text = arg.Dictionary.Text("jdoe_sId_583");
                    labelSummery2.Text = arg.Dictionary.Text("jdoe_sId_584");
                     sgLabelInfo.Visible = false;
                    break;
                default:
                    // Lock exit info (into lock step 4)
                    labelSummery1.Text = arg.Dictionary.Text("jdoe_sId_571");
                    labelSummery2.Text = arg.Dictionary.Text("jdoe_sId_572");
                    // The note is shown only outside the "protrac" function namespace.
                    if (this.arg.Context.FunctionNameSpace == "protrac")
                     {
                        sgLabelInfo.Visible = false;
                    }
                    else
                    {
                        sgLabelInfo.Visible = true;
                        sgLabelInfo.Label = arg.Dictionary.Text("jdoe_sId_573");
                    }
                    break;
			}

             return true;
		}

		public override string CallbackMessage(string messageType,
				object messageData)
		{
			// Only communication results are handled; any other message falls through and still
			// returns "1".
			if(messageData is CommServiceResult)
			{
				CommServiceResult result = messageData as CommServiceResult;
                // Reacts to the three locking job types only, so results of unrelated jobs do not
                // end this page's asynchronous action.
                if (result.JobType == CommJob.JobTypes.lockingProTrac.ToString()
                    || result.JobType == CommJob.JobTypes.lockingP3.ToString()
                    || result.JobType == CommJob.JobTypes.lockingP3V2.ToString()
                    )
                {
                    // Success == 1 is the job-level outcome; rData.Success below is the outcome of
                    // the locking command itself, and both must pass.
                    if (result.Success == 1)
                    {
                        CsrLocking rData = result.SpecificData as CsrLocking;
                        if (rData.Success)
                        {
                            // Write Device State and Date to instance add-Info
                            KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                            // lockNotSil maps to an inactive protection state, and any other
                            // action, including unlock, maps to a temporary one.
                            int protectionState = 0;
                            if (rData.Action == DtmLibrary.SilFunctions.Actions.lockNotSil)
                                protectionState = (int)RolBase.ParameterProtectionState.Inactive;
                            else
                                protectionState = (int)RolBase.ParameterProtectionState.Temporary;
                            // For serial number "A1" the command line becomes "/WriteAddInfo A1
                            // /ParameterProtectionState " followed by the integer of the chosen
                            // state and a trailing space.
                            string sParam = "";
                            sParam += string.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
                            sParam += string.Format("/ParameterProtectionState {0} ", protectionState);
                            keyStorage.WriteProtectionState(sParam);

                            // The wizard learns that the action passed only after the protection
                            // state has been written.
                            onAsyncActionFinished(true);
                        }
                        else
                       {
                            // The failure text depends on the step, so unlock and lock failures
                            // show different messages.
                            switch (this.step.Name)
                            {
                                case "stepUnlockInfo":
                                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jdoe_sId_270"));
                                    break;
                                default:
                                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("104"));
                                    break;
                            }
                            onAsyncActionFinished(false);
                        }
                    }
                    else
                    {
                        // When the job itself fails, a message is shown and the async action
                        // ends as failed.
                        switch (this.step.Name)
                        {
                            case "stepUnlockInfo":
                                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jdoe_sId_270"));
                                break;
                            default:
                                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("104"));
                                break;
                        }
                        onAsyncActionFinished(false);
                    }
				}
			}

			// The return value is the same whatever the message or its outcome; the result is
			// reported through onAsyncActionFinished instead.
			return "1";
		}

        public override bool StartAsynchronousAction()
        {
            string error = "";
            if (step.Name == "stepUnlockInfo")
            {
                // Reads the action and PIN that earlier pages stored on the navigator, so the
                // navigator must be a LockUnlockNavigator.
                onAction("LockUnlock", SilFunctions.GetLockActionXml(((LockUnlockNavigator)this.navigator).SilAction, ((LockUnlockNavigator)this.navigator).InputPin), ref error);
                // onAction reports success as "1" in error; any other value shows the step's
                // message and refuses to start.
                if (error != "1")
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jdoe_sId_270"));
                    return false;
                }
            }
            else
            {
                // Every step other than unlock-info sends lockNotSil with PIN "0", whatever
                // SilAction holds.
                onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.lockNotSil, "0"), ref error);
                if (error != "1")
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
                    return false;
                }
            }
            return true;
        }

		private void LockUnlockFinal_Resize(object sender, System.EventArgs e)
		{
            int ctrlWidth = SpecialPage.EmbeddedControlWidth(this.Width);          
            // Summary labels start at the second tab position of the embedded control width plus
            // the left margin, while the note starts at the margin itself.
            int offset = sgBaseControl.GetTabPositions(ctrlWidth, 24)[1] + SpecialPage.FieldsMarginLeft;

            sgLabelInfo.Left = SpecialPage.FieldsMarginLeft;     
            sgLabelInfo.Width = ctrlWidth;
            labelSummery1.Left = offset;

            labelSummery2.Left = offset;
		}

        /// <summary>
        /// Handles the cancel request; it always returns false, whatever the info string or step.
        /// </summary>
        public override bool StartAsynchronousAction(string info)
        {
            
            string error = "";

            // Only "cancel" triggers anything; other info strings change nothing.
            if (info == "cancel")
            {
                switch (this.step.Name)
                {
                    case "stepUnlockInfo":
                        return false;
                    default:
                        // At the end of the wizard the wiz-ui is closed with pin 0
                        onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.unlock, "0"), ref error);
                        return false;
                }
            }
            return false;
        }
    }
}
