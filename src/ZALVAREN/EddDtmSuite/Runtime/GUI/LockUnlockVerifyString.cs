/*
 * Wizard page that shows the verification text read from the device in a read-only box, next to a
 * fixed image from the class resources, and asks whether they match. When the shared navigator is
 * LockedForVerify, initPage first sends a LockUnlock action with the current SilAction and a pin,
 * then blocks stepping back and disables the page. CallbackMessage then stores the successful
 * CsrLocking result in navigator.verifyData, shows its VerifySilConstant and re-enables the page;
 * ValidatePage clears the back block again. Without the lock, initPage just shows
 * VerifySilConstant from earlier verifyData. A No answer sets SilAction to verificationFailed, and
 * a back command sends that failed action, returning true only on a reply of "1".
 */
using System.Drawing;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using System;
    using System.Collections.Generic;
    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
    using System.Windows.Forms;
    using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
    using ZALVAREN.EddDtmSuite.sgControls;

    /// <summary>
    /// classe gestione step verifica verify
    /// </summary>
    public class LockUnlockVerifyString : AssistentPageBase
    {
        /// <summary>
        /// costruttore:
        /// </summary>
        public LockUnlockVerifyString()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

        }
        #region controlli
        /// <summary>
        /// Filled with VerifySilConstant, either from the navigator's stored verifyData or from a
        /// fresh callback result.
        /// </summary>
        private TextBox textVerify;
        /// <summary>
        /// The image comes from the class's resource file under the key pictureBox1.Image.
        /// </summary>
        private PictureBox pictureBox1;
        /// <summary>
        /// radioNo starts checked, so an untouched page answers No.
        /// </summary>
        private RadioButton radioNo;
        private RadioButton radioYes;
        private Label lblDeviceString;
        private Label lblCompareString;
        private PictureBox pictureArea;
        private Label labelRadio;
        private System.ComponentModel.Container components = null;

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

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        /// <summary>
        /// Inizializzazione controlli
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LockUnlockVerifyString));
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
            this.pictureArea.SizeMode = PictureBoxSizeMode.CenterImage;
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
            // LockUnlockVerifyString
            // 
            this.Name = "LockUnlockVerifyString";
            this.Size = new System.Drawing.Size(592, 462);
            this.Resize += new System.EventHandler(this.LockUnlockVerifyString_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region AssistentPageBase Members
        /// <summary>
        /// stato aggiornato di chimata estrerna
        /// </summary>
        /// <returns>vero = aggiornato (default), falso = da aggiornare</returns>
        public override bool ValidatePage()
        {
            // Undoes the BlockStepBack that initPage sets in the locked-for-verify path;
            // validation itself always passes.
            navigator.BlockStepBack = false;
            return true;
        }

        /// <summary>
        /// inizializza la pagina
        /// </summary>
        /// <returns>true se la pagina è stata inizializzata correttamente, false in caso di errore</returns>
        protected override bool initPage()
        {
            minimumSize = new Size(600, 435);
            DtmMethodsBase cmh = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, "Pages\\DTM-SIL-Auge.png");
            // The header id comes from the namespace helper for the navigator's current SilAction.
            labelHeader.Text = arg.Dictionary.Text(cmh.LockHeaderTextIdAction(arg, ((LockUnlockNavigator)navigator).SilAction));
            lblDeviceString.Text = arg.Dictionary.Text("welsalio_sId_562");
            lblCompareString.Text = arg.Dictionary.Text("welsalio_sId_563");
            labelRadio.Text = arg.Dictionary.Text("welsalio_sId_564");//"Stimmt...?";
            radioYes.Text = arg.Dictionary.Text("1");//"Ja";
            radioNo.Text = arg.Dictionary.Text("2");//"Nein";

            // ret receives onAction's reply, and only "1" counts as success below.
            string ret="";

            
            if (((LockUnlockNavigator)navigator).LockedForVerify)//the message "lock for verification"
            {
                // A Pin variable wins over the navigator's InputPin. For example, with Pin
                // present, its ToString() is sent and InputPin is ignored.
                if (arg.Variables.GetVariable("Pin") != null)
                    base.onAction("LockUnlock", SilFunctions.GetLockActionXml(((LockUnlockNavigator)navigator).SilAction, arg.Variables.GetVariable("Pin").ToString()), ref ret);
                else
                    base.onAction("LockUnlock", SilFunctions.GetLockActionXml(((LockUnlockNavigator)navigator).SilAction, ((LockUnlockNavigator)navigator).InputPin), ref ret);
                
                // Any reply other than "1" shows the write-failure text and makes initPage return
                // false, before the back block or disabling is applied.
                if (ret != "1")
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("torberio_sId_248")); //scrittura non riuscita
                    return false;
                }
                else
                {
                    // Until the device answers, stepping back is blocked and the page is disabled.
                    // CallbackMessage re-enables it on valid data, and ValidatePage lifts the
                    // block.
                    navigator.BlockStepBack = true;
                    base.Enabled = false;
                    return (true);
                }
            }
            else//simple execution
            {
                // Without the lock, the text comes from verifyData that an earlier callback
                // stored. Null or unsuccessful data leaves the box with its designer text.
                CsrLocking verifyData = ((LockUnlockNavigator)navigator).verifyData;
                if (verifyData != null)
                {
                    if (verifyData.Success)
                    {
                        textVerify.Text = verifyData.VerifySilConstant;
                    }
                }
                return (true);
            }
        }
        #endregion

        #region AssistentPageBase Members

        /// <summary>
        /// Messaggio di ritorno dalle funzioni communicazione
        /// </summary>
        /// <param name="messageType">messaggio di sistema</param>
        /// <param name="messageData">dati dal sistema</param>
        /// <returns>codice di ritorno al sistema</returns>
        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageData is CommServiceResult)
            {
                CommServiceResult cm = messageData as CommServiceResult;
                //letture verify start
                if (cm.JobType == CommJob.JobTypes.lockingP3.ToString() || cm.JobType == CommJob.JobTypes.lockingProTrac.ToString() || cm.JobType == CommJob.JobTypes.lockingP3V2.ToString())
                {
                    // cm.Success == 1 means the job itself succeeded; csrL.Success then decides
                    // whether the device data is usable.
                    if (cm.Success == 1)
                    {
                        CsrLocking csrL = cm.SpecificData as CsrLocking;
                        if (csrL.Success)
                        {
                            // Only the locked path keeps the result on the navigator, which also
                            // makes it readable by LockUnlockVerifySnr's initPage. In simple
                            // execution, the earlier verifyData stays.
                            if (((LockUnlockNavigator)navigator).LockedForVerify)
                            {
                                ((LockUnlockNavigator)navigator).verifyData = csrL;
                                textVerify.Text = csrL.VerifySilConstant;
                                base.Enabled = true;
                            }
                            // Once the data is valid, success is reported for both the locked and
                            // the simple path.
                            base.onAsyncActionFinished(true);
                        }
                        else
                        {
                            // Invalid device data shows the failure text first and then ends the
                            // step as failed.
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("torberio_sId_248")); //letture non riuscita
                            base.onAsyncActionFinished(false);
                        }
                    }
                    else
                    {
                        // As on the serial number page, a failed job shows a message and ends the
                        // async step as failed.
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("104"));//"Werte konnte nicht gelesen werden"
                        base.onAsyncActionFinished(false);
                    }
                }
            }
            // "1" is returned for every payload, whether it was handled or not.
            return "1";
        }

        /// <summary>
        /// Rimanda ad adesso
        /// </summary>
        /// <returns>false</returns>
        public override bool StartAsynchronousAction()
        {
            // Yes leaves SilAction as it was; this page's answer does not touch LockedForVerify.
            if (radioNo.Checked)
                ((LockUnlockNavigator)navigator).SilAction = SilFunctions.Actions.verificationFailed;
            
            return false;
        }
        #endregion
        /// <summary>
        /// Ridimensionamento pagina
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LockUnlockVerifyString_Resize(object sender, System.EventArgs e)
        {
            // Labels and radios go to index 1 and the verify box with its image to index 5 of the
            // 24 tab positions, both offset by the field margin, so the two columns follow the
            // page width.
            int width = SpecialPage.EmbeddedControlWidth(base.Width);
            int left2 = sgControls.sgBaseControl.GetTabPositions(width, 24)[1] + SpecialPage.FieldsMarginLeft;
            lblDeviceString.Left = left2;
            lblCompareString.Left = left2;
            labelRadio.Left = left2;
            radioYes.Left = left2;
            radioNo.Left = left2;

            int left = sgControls.sgBaseControl.GetTabPositions(width, 24)[5] + SpecialPage.FieldsMarginLeft;
            textVerify.Left = left;
            pictureBox1.Left = left;
        }

        #region AssistentPageBase Members

        /// <summary>
        /// All'ordine del comando "cancel"
        /// </summary>
        /// <param name="info">tipo di comando</param>
        /// <returns>falso (nessuna operazione asincrona)</returns>
        public override bool StartAsynchronousAction(string info)
        {
            string ret = "";
            // Cancel uses the same rule as the other verify pages: verificationFailed with pin "0"
            // is sent only when LockedForVerify is false.
            if (info == "cancel")
            {
                if (!((LockUnlockNavigator)navigator).LockedForVerify)
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("welsalio_sId_590"));
                    base.onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.verificationFailed, "0"), ref ret);
                }
                // Cancel returns false without checking the reply.
                return false;
            }

            // Back reports verificationFailed with pin "0" whatever LockedForVerify holds.
            if (info == "back")
            {
                base.onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.verificationFailed, "0"), ref ret);
            }

            // Only the back branch sets ret. For any info other than back or cancel, this check
            // shows the write-failure text and returns false; for back, true needs a reply of "1".
            if (ret != "1")
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218")); //scrittura non riuscita (4218)
                return false;
            }
            else
                return true;
        }

        #endregion
    }
}
