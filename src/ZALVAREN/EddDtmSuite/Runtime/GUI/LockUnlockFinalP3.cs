/*
 * Shows the closing page of the lock and unlock wizard and sends its device request. initPage
 * picks the two summary texts and the note by step name: "stepUnlockInfo" gets the unlock texts,
 * and any other step gets the lock texts. When the wizard moves on, StartAsynchronousAction sends
 * a "LockUnlock" request. For the unlock step it is built from the LockUnlockP3Navigator's action,
 * PIN and mode; otherwise it is a plain lockNotSil request. Locking job results arrive in
 * CallbackMessage, which on success stores the protection state offline and reports the outcome
 * through onAsyncActionFinished. Cancelling from a lock step sends an unlock request.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// The navigator creates this page for both "stepUnlockInfo" and "stepVerifyFinal", so every
	/// branch below keys on step.Name.
	/// </summary>
	public class LockUnlockFinalP3 : AssistentPageBase
	{
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label labelSummery2;
        private System.Windows.Forms.Label labelSummery1;
        /// <summary>
        /// Hidden on the unlock step and when the function namespace is "protrac"; otherwise it
        /// shows an extra note under the summaries.
        /// </summary>
        private sgControls.sgNote sgLabelInfo;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The controls start with placeholder texts; initPage replaces them once the step is
        /// known.
        /// </summary>
        public LockUnlockFinalP3()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();            
        }
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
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
            this.labelSummery1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.labelSummery1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelSummery1.Location = new System.Drawing.Point(80, 24);
            this.labelSummery1.Name = "labelSummery1";
            this.labelSummery1.Size = new System.Drawing.Size(468, 40);
            this.labelSummery1.TabIndex = 13;
            this.labelSummery1.Text = "label1";
            // 
            // labelSummery2
            // 
            this.labelSummery2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.labelSummery2.Location = new System.Drawing.Point(80, 80);
            this.labelSummery2.Name = "labelSummery2";
            this.labelSummery2.Size = new System.Drawing.Size(468, 40);
            this.labelSummery2.TabIndex = 15;
            this.labelSummery2.Text = "label1";
            // 
            // sgLabelInfo
            // 
            this.sgLabelInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.STATE_NORMAL;
            this.sgLabelInfo.HelpLink = null;
            this.sgLabelInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LEVEL0;
            this.sgLabelInfo.Label = "Label";
            this.sgLabelInfo.Location = new System.Drawing.Point(56, 192);
            this.sgLabelInfo.Name = "sgLabelInfo";
            this.sgLabelInfo.Size = new System.Drawing.Size(468, 64);
            this.sgLabelInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.ENABLED;
            this.sgLabelInfo.TabIndex = 17;
            this.sgLabelInfo.ToolTip = null;
            this.sgLabelInfo.ToolTipStatus = null;
            // 
            // LockUnlockFinal
            // 
            this.Name = "LockUnlockFinal";
            this.Size = new System.Drawing.Size(592, 472);
            this.Resize += new System.EventHandler(this.LockUnlockFinal_Resize);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
		

		/// <summary>
		/// The page has no user input, so it can always be left.
		/// </summary>
		public override bool ValidatePage()
		{
			return true;
		}


		protected override bool initPage()
		{
            this.minimumSize = new Size(350,350);
            panelPicture.Height = 30;
            // Any step name other than "stepUnlockInfo" falls to the lock texts, including
            // "stepVerifyFinal".
            switch(step.Name)
            {
                case "stepUnlockInfo":
                    this.labelSummery1.Text  = arg.Dictionary.Text("roland_sId_583");
                    this.labelSummery2.Text  = arg.Dictionary.Text("roland_sId_584");
                    this.sgLabelInfo.Visible = false;
                    break;
                default:
                    this.labelSummery1.Text  = arg.Dictionary.Text("roland_sId_571");
                    this.labelSummery2.Text  = arg.Dictionary.Text("roland_sId_572");

                    if (this.arg.Context.FunctionNameSpace == "protrac")
                    {
                        this.sgLabelInfo.Visible = false;
                    }
                    else
                    {
                        this.sgLabelInfo.Visible = true;
                        this.sgLabelInfo.Label   = arg.Dictionary.Text("roland_sId_573");
                    }
                    break;
            }
           
			return true;
		}


        public override string CallbackMessage(string messageType, Object messageData)
        {
            // Messages whose data is not a CommServiceResult, and results of other job types, are
            // ignored but still answered with "1".
            if (messageData is CommServiceResult)
            {
                CommServiceResult result = messageData as CommServiceResult;
                
                if  (result.JobType == CommJob.JobTypes.lockingP3.ToString()  ||
                     result.JobType == CommJob.JobTypes.lockingP3V2.ToString()  ||
                     result.JobType == CommJob.JobTypes.lockingP3.ToString()     ||
                     result.JobType == CommJob.JobTypes.lockingP3V2.ToString()
                    )
                {
                    // Success == 1 means the job itself ran; lockResult.Success then says whether
                    // the device carried out the lock action.
                    if ( result.Success == 1)
                    {

                        CsrLocking  lockResult  = result.SpecificData as CsrLocking;

                        if (lockResult.Success)
                        {
                            // Write additional informations offline
                            KeyStorage ks = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                            // set ProtectionState
                            int ParamProtect = 0;
                            // Example: a lockNotSil action stores protection state 1, and any
                            // other action, such as lockAndVerify, stores 3.
                            if( lockResult.Action == SilFunctions.Actions.lockNotSil) ParamProtect = 1;
                                else ParamProtect = 3;


                            string valueStringOptions = "";
                            // With serial number 12345 and state 1, the options read
                            // "/WriteAddInfo 12345 /ParameterProtectionState 1 " including the
                            // trailing space.
                            valueStringOptions += string.Format("/WriteAddInfo {0} ",  arg.Variables.GetVariable("Serialnumber").ValueStr);
                            valueStringOptions += string.Format("/ParameterProtectionState {0} ",  ParamProtect);
                            
                            ks.WriteProtectionState(valueStringOptions);


                            // Passing true lets the wizard treat the asynchronous step as
                            // completed.
                            onAsyncActionFinished(true);
                        } else {
                            // On the unlock step the device's own error message is preferred; lock
                            // steps always show the same dictionary text.
                            switch(step.Name)
                            {
                                case "stepUnlockInfo":
                                    if(result.ErrInfo != null)
                                        arg.Context.SpecificFunctionContext.FdtExclamationBox(result.ErrInfo.Message);
                                    else
                                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("Roland_sId_170315_153817"));
                                    break;
                                default:
                                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("104"));
                                    break;
                            }
                           
                            // Passing false reports to the wizard that the lock action was
                            // refused.
                            onAsyncActionFinished(false);
                        }

                    }else
                    {
                        // When the job itself failed, the wizard is told the action did not
                        // succeed, like the refused-action branch above.
                        switch(step.Name)
                        {
                            case "stepUnlockInfo":
                                if(result.ErrInfo != null)
                                    arg.Context.SpecificFunctionContext.FdtExclamationBox(result.ErrInfo.Message);
                                else
                                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("roland_sId_270"));
                                break;
                            default:
                                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("104"));
                                break;
                        }

                        onAsyncActionFinished(false);
                    }
                }
            }
            
            // The reply is "1" in every case, whatever the job outcome.
            return "1";
        }
        
        /// <summary>
		/// startAsynchronousAction will be called whenever the assistent will change the page to the next.
		/// To avoid an action simply return false.
		/// </summary>
		public override bool StartAsynchronousAction()
        {
            // onAction fills recStr, and only "1" counts as the request having been accepted.
            string recStr = "";
        
            switch(step.Name)
            {
                case "stepUnlockInfo":
                    // The navigator is cast to LockUnlockP3Navigator, so this page works only
                    // inside that wizard; SilAction may have been switched to unlock by the
                    // navigator just before this page.
                    onAction("LockUnlock", SilFunctions.GetLockActionXmlV2(((LockUnlockP3Navigator)navigator).SilAction , ((LockUnlockP3Navigator)navigator).InputPin, ((LockUnlockP3Navigator)navigator).Mode) , ref recStr);
                    if ( recStr != "1")
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("roland_sId_270"));
                        // Returning false stops the page change and keeps the user on this page.
                        return false;
                    }
                    break;
                default:
                    // Lock steps always send lockNotSil with "0", whatever action the navigator
                    // holds.
                    onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.lockNotSil, "0") , ref recStr);
                    if ( recStr != "1")
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
                        return false;
                    }
                    break;
            }

			// Returning true lets the page change go ahead; the job outcome is handled later in
			// CallbackMessage.
			return true;
        }

        private void LockUnlockFinal_Resize(object sender, System.EventArgs e)
        {
            int controlWidth = SpecialPage.EmbeddedControlWidth(this.Width);
            // The labels line up with the second tab stop of the embedded control width, shifted
            // by the page's left field margin.
            int posX         = sgBaseControl.GetTabPositions(controlWidth, 24)[1] + SpecialPage.FieldsMarginLeft;

            this.sgLabelInfo.Left  = SpecialPage.FieldsMarginLeft;
            this.sgLabelInfo.Width = controlWidth;

            this.labelSummery1.Left  = posX;
            this.labelSummery2.Left  = posX;
        }

        /// <summary>
        /// Only "cancel" triggers anything, and the method returns false for every input.
        /// </summary>
        public override bool StartAsynchronousAction(string info)
        {
            string recStr = "";
            if (info == "cancel")
            {
                switch(step.Name)
                {
                    case "stepUnlockInfo":
                        return false;
                    default:
                        // On a lock step, cancelling sends an unlock request with "0". recStr is
                        // not checked, so a refused request goes unreported.
                        onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.unlock, "0" ) , ref recStr);
                        return false;
                }
            }
            return false;
        }
	}
}
