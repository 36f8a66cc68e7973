/*
 * Shows the lock/unlock wizard's result page for a failed verification step, or a notice when the
 * function check is deferred. initPage chooses the failure label, its styling and the note from
 * the dictionary by the current step name. Leaving the page forward or by cancel sends an unlock
 * action with the PIN held by LockUnlockP3Navigator, while going back only resets the navigator's
 * action. The resize handler lays out the label and note for the current width.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Error and notice page shown when a verification step fails, or when function verification is
	/// deferred.
	/// </summary>
	public class LockUnlockInfoP3 : AssistentPageBase
	{
        /// <summary>
        /// Starts hidden; nothing in this class makes it visible.
        /// </summary>
        private Runtime.Controls.RTBox rtBox1;
        private System.Windows.Forms.PictureBox pictureInfoVerString;
        private sgControls.sgNote sgLabelFailure;
        private System.Windows.Forms.Label lblNote;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public LockUnlockInfoP3()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
		
		/// <summary> 
		/// Clean up any resources being used.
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

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rtBox1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox();
            this.pictureInfoVerString = new System.Windows.Forms.PictureBox();
            this.sgLabelFailure = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.lblNote = new System.Windows.Forms.Label();
            this.panelPicture.SuspendLayout();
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
            this.panelEdit.Controls.Add(this.lblNote);
            this.panelEdit.Controls.Add(this.sgLabelFailure);
            this.panelEdit.Controls.Add(this.pictureInfoVerString);
            this.panelEdit.Controls.Add(this.rtBox1);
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
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // rtBox1
            // 
            this.rtBox1.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rtBox1.Location = new System.Drawing.Point(16, 8);
            this.rtBox1.Name = "rtBox1";
            this.rtBox1.Size = new System.Drawing.Size(560, 384);
            this.rtBox1.TabIndex = 1;
            this.rtBox1.Visible = false;
            // 
            // pictureInfoVerString
            // 
            this.pictureInfoVerString.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureInfoVerString.Location = new System.Drawing.Point(0, 0);
            this.pictureInfoVerString.Name = "pictureInfoVerString";
            this.pictureInfoVerString.Size = new System.Drawing.Size(568, 392);
            this.pictureInfoVerString.TabIndex = 7;
            this.pictureInfoVerString.TabStop = false;
            // 
            // sgLabelFailure
            // 
            this.sgLabelFailure.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.STATE_ERROR;
            this.sgLabelFailure.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.sgLabelFailure.HelpLink = null;
            this.sgLabelFailure.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LEVEL0;
            this.sgLabelFailure.Label = "Failure";
            this.sgLabelFailure.Location = new System.Drawing.Point(64, 16);
            this.sgLabelFailure.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.STATE_NONE;
            this.sgLabelFailure.MeasValueStatusSymbolInfo = "";
            this.sgLabelFailure.Name = "sgLabelFailure";
            this.sgLabelFailure.Size = new System.Drawing.Size(512, 88);
            this.sgLabelFailure.State = ZALVAREN.EddDtmSuite.sgControls.State.ENABLED;
            this.sgLabelFailure.TabIndex = 14;
            this.sgLabelFailure.ToolTip = null;
            this.sgLabelFailure.ToolTipStatus = null;
            // 
            // lblNote
            // 
            this.lblNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblNote.Location = new System.Drawing.Point(88, 144);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(496, 80);
            this.lblNote.TabIndex = 15;
            this.lblNote.Text = "label1";
            // 
            // LockUnlockInfo
            // 
            this.Name = "LockUnlockInfo";
            this.Size = new System.Drawing.Size(592, 472);
            this.Resize += new System.EventHandler(this.LockUnlockInfo_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

		/// <summary>
		/// Always accepts, so this page never blocks navigation.
		/// </summary>
		public override bool ValidatePage()
		{
			return true;
		}


		/// <summary>
		/// Runs on each display of the page; it sets the minimum size and a taller picture panel
		/// before filling the texts.
		/// </summary>
		protected override bool initPage()
		{
            this.minimumSize = new Size(350,350);
            panelPicture.Height = 60;
            // Error styling is reset on every init because "stepVerifyFunctionLater" switches it
            // to normal and the page object may show other steps.
            this.sgLabelFailure.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.STATE_ERROR;
            // Common note for every step; only the deferred case replaces it.
            this.lblNote.Text = arg.Dictionary.Text("roland_sId_570");
            // A step name not listed keeps the label from the previous init, or the designer
            // default.
            switch(step.Name)
            {
                case "stepVerifyStringError":
                    this.sgLabelFailure.Label = arg.Dictionary.Text("roland_sId_569");
                    break;
                case "stepVerifySnrError":
                    this.sgLabelFailure.Label = arg.Dictionary.Text("roland_sId_121127_093640");
                    break;
                case "stepVerifyFunctionError":
                    this.sgLabelFailure.Label = arg.Dictionary.Text("roland_sId_121127_085921");
                    break;
                // A deferred function check is a notice, not a failure, so it gets normal styling
                // and its own note text.
                case "stepVerifyFunctionLater":
                    this.sgLabelFailure.Label = arg.Dictionary.Text("roland_sId_121127_091045");
                    this.sgLabelFailure.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.STATE_NORMAL;
                    this.lblNote.Text = arg.Dictionary.Text("roland_sId_121127_091449");
                    break;
               case "stepVerifyError":
                    this.sgLabelFailure.Label = arg.Dictionary.Text("roland_sId_574");
                    break;
            }
			
			return true;
		}
		
		
		
		/// <summary>
		/// startAsynchronousAction will be called whenever the assistent will change the page to the next.
		/// </summary>
		public override bool StartAsynchronousAction()
        {
			string recStr = "";
            // Leaving any error page unlocks the device again with the entered PIN; the
            // deferred-check page leaves the device as it is.
            if (step.Name != "stepVerifyFunctionLater")
			    onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.unlock, ((LockUnlockP3Navigator)navigator).InputPin) ,ref recStr);
			// Always returns false, so the wizard does not wait for the unlock result.
			return false;
		}

        /// <summary>
        /// The failure label spans the embedded control width from the left margin; the note is
        /// indented to the second tab stop that GetTabPositions returns for that width.
        /// </summary>
        private void LockUnlockInfo_Resize(object sender, System.EventArgs e)
        {
            int controlWidth = SpecialPage.EmbeddedControlWidth(this.Width);
            int posX         = sgBaseControl.GetTabPositions(controlWidth, 24)[1] + SpecialPage.FieldsMarginLeft;

            this.sgLabelFailure.Left  = SpecialPage.FieldsMarginLeft;
            this.sgLabelFailure.Width = controlWidth;

            this.lblNote.Left = posX;
        }

        /// <summary>
        /// "cancel" unlocks with the entered PIN on every step, unlike the forward path, which
        /// skips the deferred step; every path returns false.
        /// </summary>
        public override bool StartAsynchronousAction(string info)
        {
            string recStr = "";

            if (info == "cancel")
            {
                onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.unlock, ((LockUnlockP3Navigator)navigator).InputPin ) , ref recStr);
                return false;
            }

            // Going back resets the navigator's action to SilUnlock so earlier steps run again as
            // an unlock instead of branching straight to error pages.
            if (info == "back")
            {
                ((LockUnlockP3Navigator)navigator).SilAction = SilFunctions.Actions.unlockSil;
                return false;
            }

            // Any other info value changes nothing.
            return false;
        }

    }
}
