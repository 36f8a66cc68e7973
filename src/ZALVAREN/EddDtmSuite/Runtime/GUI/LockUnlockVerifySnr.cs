/*
 * Wizard page that shows the serial number read from the device and asks whether it is correct,
 * with No preselected. initPage sets texts and the picture. It copies DeviceSnr into a read-only
 * text box only when the shared navigator's verifyData holds a successful CsrLocking result, which
 * LockUnlockVerifyString's callback stores. StartAsynchronousAction turns a No answer into a
 * verificationFailed SilAction on the navigator. CallbackMessage ends the base page's asynchronous
 * step from lockingP3, lockingProTrac or lockingP3V2 results, and a cancel sends a
 * verificationFailed lock action unless the navigator is LockedForVerify.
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
    /// classe gestione step verifica snr
    /// </summary>
    public class LockUnlockVerifySnr : AssistentPageBase
    {
        /// <summary>
        /// costruttore:
        /// </summary>
        public LockUnlockVerifySnr()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

        }
        #region controlli
        /// <summary>
        /// radioNo starts checked, so leaving the page untouched answers No.
        /// </summary>
        private RadioButton radioNo;
        private RadioButton radioYes;
        private PictureBox pictureArea;
        private Label labelRadio;
        /// <summary>
        /// A read-only field in Info state; in this class its value is set only by initPage.
        /// </summary>
        private sgTextBox sgTextBoxSnr;
        private System.ComponentModel.Container components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The designer container is disposed only when it was created; the base class
                // still gets its Dispose call either way.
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
            this.radioNo = new System.Windows.Forms.RadioButton();
            this.radioYes = new System.Windows.Forms.RadioButton();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.labelRadio = new System.Windows.Forms.Label();
            this.sgTextBoxSnr = new sgTextBox();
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
            this.panelEdit.Controls.Add(this.sgTextBoxSnr);
            this.panelEdit.Controls.Add(this.labelRadio);
            this.panelEdit.Controls.Add(this.radioNo);
            this.panelEdit.Controls.Add(this.radioYes);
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
            // sgTextBoxSnr
            // 
            this.sgTextBoxSnr.CurrentUnit = "";
            this.sgTextBoxSnr.CurrentValue = null;
            this.sgTextBoxSnr.EditSize = EditSize.Small;
            this.sgTextBoxSnr.Format = Format.String;
            this.sgTextBoxSnr.FormatInfo = 0;
            this.sgTextBoxSnr.HelpLink = null;
            this.sgTextBoxSnr.Indent = Indent.OneTab;
            this.sgTextBoxSnr.Label = "Seriennummer des Gerätes";
            this.sgTextBoxSnr.Location = new System.Drawing.Point(-12, 54);
            this.sgTextBoxSnr.MeasValueStatus = MeasValueStatusSymbol.NotAuthorized;
            this.sgTextBoxSnr.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxSnr.Name = "sgTextBoxSnr";
            this.sgTextBoxSnr.Readonly = true;
            this.sgTextBoxSnr.Size = new System.Drawing.Size(582, 24);
            this.sgTextBoxSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.Info;
            this.sgTextBoxSnr.TabIndex = 16;
            this.sgTextBoxSnr.ToolTip = null;
            this.sgTextBoxSnr.ToolTipStatus = null;
            this.sgTextBoxSnr.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // LockUnlockVerifySnr
            // 
            this.Name = "LockUnlockVerifySnr";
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
            labelHeader.Text = arg.Dictionary.Text(cmh.LockHeaderTextIdAction(arg, ((LockUnlockNavigator)navigator).SilAction));
            // The dictionary label replaces the German designer caption.
            sgTextBoxSnr.Label = arg.Dictionary.Text("welsalio_sId_566");
            labelRadio.Text = arg.Dictionary.Text("welsalio_sId_121116_161749");//"Stimmt...?";
            radioYes.Text = arg.Dictionary.Text("1");//"Ja";
            radioNo.Text = arg.Dictionary.Text("2");//"Nein";

            // Null or unsuccessful verifyData leaves the box at its designer value of null, and
            // the page still opens because initPage returns true.
            CsrLocking verifyData = ((LockUnlockNavigator)navigator).verifyData;
            if (verifyData != null)
            {
                if (verifyData.Success)
                {
                    sgTextBoxSnr.CurrentValue = verifyData.DeviceSnr;
                }
            }
            return (true);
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
            // Three locking job types are accepted here, unlike the function-check page, which
            // takes only lockingP3.
            if (messageData is CommServiceResult)
            {
                CommServiceResult cm = messageData as CommServiceResult;
                //letture verify start
                if (cm.JobType == CommJob.JobTypes.lockingP3.ToString() || cm.JobType == CommJob.JobTypes.lockingProTrac.ToString() || cm.JobType == CommJob.JobTypes.lockingP3V2.ToString())
                {
                    // Success has two levels: cm.Success == 1 means the job ran, and csrL.Success
                    // means the device data is valid. A finished job with invalid data shows the
                    // read-failure text before ending the step as failed.
                    if (cm.Success == 1)
                    {
                        // SpecificData carries the CsrLocking result of the locking job.
                        CsrLocking csrL = cm.SpecificData as CsrLocking;
                        if (csrL.Success)
                        {
                            base.onAsyncActionFinished(true);
                        }
                        else
                        {
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("torberio_sId_248")); //letture non riuscita
                            base.onAsyncActionFinished(false);
                        }
                    }
                    else
                    {
                        // On a communication failure a message is shown and the wizard is told
                        // that the step ended as failed.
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
            // Yes leaves SilAction unchanged, and neither answer touches LockedForVerify on this
            // page.
            if (radioNo.Checked)
                ((LockUnlockNavigator)navigator).SilAction = SilFunctions.Actions.verificationFailed;

            // Returns false for both answers, so no asynchronous step is started.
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
            // The serial box spans the whole embedded width from the plain field margin, while the
            // question and radios sit at index 1 of the 24 tab positions.
            int width = SpecialPage.EmbeddedControlWidth(base.Width);
            int left2 = sgControls.sgBaseControl.GetTabPositions(width, 24)[1] + SpecialPage.FieldsMarginLeft;
            // The text box starts at the bare margin without a tab offset; its own Indent setting
            // handles the inner layout.
            sgTextBoxSnr.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxSnr.Width = width;

            labelRadio.Left = left2;
            radioYes.Left = left2;
            radioNo.Left = left2;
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
            // This is the same cancel rule as on the function-check page: verificationFailed with
            // pin "0" is sent only when LockedForVerify is false, and the method returns false in
            // every case.
            if (info == "cancel")
            {
                if (!((LockUnlockNavigator)navigator).LockedForVerify)
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("welsalio_sId_590"));
                    base.onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.verificationFailed, "0"), ref ret);
                }
            }
            return false;
        }

        #endregion
    }
}
