/*
 * Shows the verification text that the navigator's verifyData read from the device, next to a
 * reference picture, and asks the user to confirm the two match. initPage fills the texts and the
 * value. StartAsynchronousAction writes verificationFailed into the navigator's SilAction when No
 * is left checked. ValidatePage always accepts and clears BlockStepBack. The page must run under
 * an HwExNavigator.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Wizard page that shows the verification text read from the device and asks the user to
    /// confirm it with yes or no.
    /// </summary>
    public class VerifyString : AssistentPageBase
    {
        private System.Windows.Forms.Label lblDeviceString;
        private System.Windows.Forms.TextBox textVerify;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblCompareString;
        private System.Windows.Forms.RadioButton radioNo;
        private System.Windows.Forms.RadioButton radioYes;
        private System.Windows.Forms.PictureBox pictureArea;
        private System.Windows.Forms.Label labelRadio;
        
        /// <summary>
        /// Benoetigte Designer-Variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Konstruktor
        /// Namenskonzept: siehe AssistentPageBase.cs
        /// </summary>
        public VerifyString()
        {
            InitializeComponent();
            // The page asks for at least 600 × 435.
            minimumSize = new System.Drawing.Size(600, 435);
        }

        /// <summary>
        /// Freigeben aller verwendeten Ressourcen.
        /// 
        /// Achtung! Diese Methode muss beibehalten werden.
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(VerifyString));
            this.lblDeviceString = new System.Windows.Forms.Label();
            this.textVerify = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblCompareString = new System.Windows.Forms.Label();
            this.radioNo = new System.Windows.Forms.RadioButton();
            this.radioYes = new System.Windows.Forms.RadioButton();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.labelRadio = new System.Windows.Forms.Label();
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
            this.panelEdit.Controls.Add(this.labelRadio);
            this.panelEdit.Controls.Add(this.radioNo);
            this.panelEdit.Controls.Add(this.radioYes);
            this.panelEdit.Controls.Add(this.lblCompareString);
            this.panelEdit.Controls.Add(this.pictureBox1);
            this.panelEdit.Controls.Add(this.textVerify);
            this.panelEdit.Controls.Add(this.lblDeviceString);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 230);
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
            // lblDeviceString
            // 
            this.lblDeviceString.AutoSize = true;
            this.lblDeviceString.Location = new System.Drawing.Point(18, 30);
            this.lblDeviceString.Name = "lblDeviceString";
            this.lblDeviceString.Size = new System.Drawing.Size(91, 16);
            this.lblDeviceString.TabIndex = 6;
            this.lblDeviceString.Text = "Verifizierungstext";
            this.lblDeviceString.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textVerify
            // 
            this.textVerify.Location = new System.Drawing.Point(234, 30);
            this.textVerify.Name = "textVerify";
            this.textVerify.ReadOnly = true;
            this.textVerify.Size = new System.Drawing.Size(102, 20);
            this.textVerify.TabIndex = 7;
            this.textVerify.Text = "";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(234, 66);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(102, 24);
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            // 
            // lblCompareString
            // 
            this.lblCompareString.AutoSize = true;
            this.lblCompareString.Location = new System.Drawing.Point(18, 66);
            this.lblCompareString.Name = "lblCompareString";
            this.lblCompareString.Size = new System.Drawing.Size(91, 16);
            this.lblCompareString.TabIndex = 10;
            this.lblCompareString.Text = "Verifizierungstext";
            this.lblCompareString.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radioNo
            // 
            this.radioNo.Checked = true;
            this.radioNo.Location = new System.Drawing.Point(24, 162);
            this.radioNo.Name = "radioNo";
            this.radioNo.Size = new System.Drawing.Size(522, 18);
            this.radioNo.TabIndex = 12;
            this.radioNo.TabStop = true;
            this.radioNo.Text = "Nein";
            // 
            // radioYes
            // 
            this.radioYes.Location = new System.Drawing.Point(24, 138);
            this.radioYes.Name = "radioYes";
            this.radioYes.Size = new System.Drawing.Size(516, 18);
            this.radioYes.TabIndex = 11;
            this.radioYes.Text = "Ja";
            // 
            // pictureArea
            // 
            this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureArea.Location = new System.Drawing.Point(11, 13);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(570, 174);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 3;
            this.pictureArea.TabStop = false;
            // 
            // labelRadio
            // 
            this.labelRadio.AutoSize = true;
            this.labelRadio.Location = new System.Drawing.Point(18, 114);
            this.labelRadio.Name = "labelRadio";
            this.labelRadio.Size = new System.Drawing.Size(55, 16);
            this.labelRadio.TabIndex = 13;
            this.labelRadio.Text = "Stimmt...?";
            this.labelRadio.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // VerifyString
            // 
            this.Name = "VerifyString";
            this.Size = new System.Drawing.Size(592, 462);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        /// <summary>
        /// Validate - Prüfung der evtl. Eingabewerte. Wird beim Weiterschalten im 
        /// Assistenten-Dialog aufgerufen.
        /// </summary>
        /// <returns>false, um ungültige Eintraege zu verhindern</returns>
        public override bool ValidatePage()
        {
            // This page has no input to reject, so it only lifts the step-back block. The yes/no
            // choice is evaluated in StartAsynchronousAction.
            navigator.BlockStepBack = false;
            return true;
        }
        protected override bool initPage()
        {
            panelHeader.Visible = true;
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // The picture comes from the Pages folder under the context's picture path.
            pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, 
                @"Pages\DTM-SIL-Auge.png");

            // The header is two dictionary texts joined by a single space.
            labelHeader.Text = arg.Dictionary.Text("user_sId_120223_083302") + " " + arg.Dictionary.Text("6185","1"); // Kontrolle Verifizierungstext
            lblDeviceString.Text = arg.Dictionary.Text("user_sId_562"); //"Verification string: "
            lblCompareString.Text = arg.Dictionary.Text("user_sId_563"); //"Compare string: "
            labelRadio.Text = arg.Dictionary.Text("user_sId_564"); // "Correct ...?"
            radioYes.Text = arg.Dictionary.Text("1");
            radioNo.Text = arg.Dictionary.Text("2");

            // The navigator must be an HwExNavigator. Otherwise the as-cast gives null and reading
            // verifyData throws.
            CsrHwExchangeSil silData = (navigator as HwExNavigator).verifyData;
            // With no data or a failed read, the text box keeps its empty designer text.
            if (silData != null)
            {
                // A failed read also leaves the box empty.
                if (silData.Success)
                {
                    textVerify.Text = silData.VerifySilConstant;
                }
            }
            return true;
        }

        public override bool StartAsynchronousAction()
        {
            // No is checked by default, so the verification exit is chosen unless the user
            // actively picks Yes.
            if(radioNo.Checked)
                (navigator as HwExNavigator).SilAction = SilFunctions.Actions.verificationFailed;
            // Always returns false; with Yes checked, SilAction keeps the value it had before.
            return false;
        }
        public override bool StartAsynchronousAction(string info)
        {
            // Only "cancel" shows a message; any other info is ignored.
            if (info == "cancel")
            {
                // Shows the dictionary text as an exclamation box through the context's function
                // context.
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("User_sId_150326_155358"));
            }
            // Returns false whatever the info was.
            return false;
        }
    }
}
