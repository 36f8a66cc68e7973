/*
 * Shows the failure or deferral message for a lock/unlock wizard step and can send an Unlock
 * command with PIN "0" when the step is left. initPage fills the note and its label from the step
 * name. The Resize handler keeps the note and the label aligned to the embedded control width.
 * Both StartAsynchronousAction overloads send any command through onAction and return false.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Shared error and info page for the verify failure steps and the "verify later" step.
    /// </summary>
    public class LockUnlockInfo : AssistentPageBase
    {
        private ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox rtBox1;
        private PictureBox pictureInfoVerString;
        /// <summary>
        /// Carries the step-specific message; initPage rewrites its Label and ErrorTypes each time
        /// the page is initialised.
        /// </summary>
        private sgNote sgLabelFailure;
        /// <summary>
        /// Secondary text under the note; only its left edge follows the width on resize.
        /// </summary>
        private Label lblNote;
        private System.ComponentModel.Container components = null;

        public LockUnlockInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bereinigen, alle verwendeten Ressourcen freigeben.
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
            this.rtBox1.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.rtBox1.Location = new System.Drawing.Point(16, 8);
            this.rtBox1.Name = "rtBox1";
            this.rtBox1.Size = new System.Drawing.Size(560, 384);
            this.rtBox1.TabIndex = 1;
            this.rtBox1.Visible = false;
            // 
            // pictureInfoVerString
            // 
            this.pictureInfoVerString.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.pictureInfoVerString.Location = new System.Drawing.Point(0, 0);
            this.pictureInfoVerString.Name = "pictureInfoVerString";
            this.pictureInfoVerString.Size = new System.Drawing.Size(568, 392);
            this.pictureInfoVerString.TabIndex = 7;
            this.pictureInfoVerString.TabStop = false;
            // 
            // sgLabelFailure
            // 
            this.sgLabelFailure.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Error;
            this.sgLabelFailure.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelFailure.HelpLink = null;
            this.sgLabelFailure.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgLabelFailure.Label = "Failure";
            this.sgLabelFailure.Location = new System.Drawing.Point(64, 16);
            this.sgLabelFailure.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoSymbol;
            this.sgLabelFailure.MeasValueStatusSymbolInfo = "";
            this.sgLabelFailure.Name = "sgLabelFailure";
            this.sgLabelFailure.Size = new System.Drawing.Size(512, 88);
            this.sgLabelFailure.State = ZALVAREN.EddDtmSuite.sgControls.State.OutOfService;
            this.sgLabelFailure.TabIndex = 14;
            this.sgLabelFailure.ToolTip = null;
            this.sgLabelFailure.ToolTipStatus = null;
            // 
            // lblNote
            // 
            this.lblNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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

        public override bool ValidatePage()
        {
            return true;
        }

        protected override bool initPage()
        {
            minimumSize = new Size(350, 350);
            // Replaces the designer height of 32 for the picture panel.
            panelPicture.Height = 60;
            // The error style is reset on each init because "stepVerifyFunctionLater" switches it
            // to None.
            sgLabelFailure.ErrorTypes = ErrorType.Error;
            // Default note text for every step; only "stepVerifyFunctionLater" replaces it below.
            lblNote.Text = arg.Dictionary.Text("jdoe_sId_570");
            // A step name with no case keeps the Label from the previous init, or the designer
            // value "Failure" on first use.
            switch (this.step.Name)
            {
                case "stepVerifyStringError":
                    sgLabelFailure.Label = arg.Dictionary.Text("jdoe_sId_569");
                    break;
                case "stepVerifySnrError":
                    sgLabelFailure.Label = arg.Dictionary.Text("jdoe_sId_121127_093640");
                    break;
                case "stepVerifyFunctionError":
                    sgLabelFailure.Label = arg.Dictionary.Text("jdoe_sId_121127_085921");
                    break;
                case "stepVerifyFunctionLater":
                    sgLabelFailure.Label = arg.Dictionary.Text("jdoe_sId_121127_091045");
                    sgLabelFailure.ErrorTypes = ErrorType.None;
                    lblNote.Text = arg.Dictionary.Text("jdoe_sId_121127_091449");
                    break;
                case "stepVerifyError":
                    sgLabelFailure.Label = arg.Dictionary.Text("jdoe_sId_574");
                    break;
            }


   
            return true;
        }

        public override bool StartAsynchronousAction()
        {
            string error = "";
            // On every step except "verify later" the page sends Unlock with PIN "0" before
            // finishing; the verify-later step skips it because the lock command was already
            // written.
            if (step.Name != "stepVerifyFunctionLater")
                onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.unlock, "0"), ref error);
            // Returns false whether or not the command was sent, and the error string is not
            // inspected.
            return false;
        }

        private void LockUnlockInfo_Resize(object sender, System.EventArgs e)
        {
            int ctrlWidth = SpecialPage.EmbeddedControlWidth(this.Width);
            // Index 1 of the tab positions for the embedded width and 24, plus the left margin,
            // gives the x position shared with the note's text column.
            int offset = sgBaseControl.GetTabPositions(ctrlWidth, 24)[1] + SpecialPage.FieldsMarginLeft;

            sgLabelFailure.Left = SpecialPage.FieldsMarginLeft;
            sgLabelFailure.Width = ctrlWidth;
            // The label's width stays at its designer value of 496, so only its position changes.
            lblNote.Left = offset;
        }

        /// <summary>
        /// "cancel" sends the same Unlock/"0" command; "back" resets the navigator action to
        /// CheckOption so the earlier steps run the check path again.
        /// </summary>
        public override bool StartAsynchronousAction(string info)
        {
            string error = "";

            // The comparison is exact and case-sensitive, so any other info value falls through to
            // the final return false.
            if (info == "cancel")
            {
                onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.unlock, "0"), ref error);
                return false;
            }
            else if (info == "back")
            {
                 ((LockUnlockNavigator)this.navigator).SilAction = SilFunctions.Actions.unlockSil;
                 // The navigator is cast directly, so a navigator of another type throws
                 // InvalidCastException before this return.
                 return false;
            }
            // Every other info value leaves the device and the navigator unchanged.
            return false;
        }
    }
}
