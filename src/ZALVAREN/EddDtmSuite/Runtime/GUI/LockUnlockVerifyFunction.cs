/*
 * Wizard page in the lock/unlock sequence that asks the user whether the device's function check
 * passed. The answers are Yes, No (preselected) or not yet finished. initPage fills the header,
 * picture and texts from the dictionary, and the navigator's current SilAction picks the header.
 * StartAsynchronousAction records the answer on the shared LockUnlockNavigator: No turns SilAction
 * into verificationFailed, and LockedForVerify is set true only for the not-finished answer. That
 * flag then decides whether a cancel sends a verificationFailed lock action, and CallbackMessage
 * ends the base page's asynchronous step from lockingP3 job results.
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
    /// classe gestione step verifica funzionamento
    /// </summary>
    public class LockUnlockVerifyFunction : AssistentPageBase
    {
        /// <summary>
        /// costruttore:
        /// </summary>
        public LockUnlockVerifyFunction()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

        }
        #region controlli
        /// <summary>
        /// The three radios form one group; radioNo starts checked in the designer, so an untouched
        /// page counts as a No answer.
        /// </summary>
        private RadioButton radioNo;
        private RadioButton radioYes;
        private Label lblDeviceString;
        private PictureBox pictureArea;
        private Label labelRadio;
        private RadioButton radioLater;
        private System.ComponentModel.Container components = null;

        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose (disposing true), not on
            // the finalizer path.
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
            this.lblDeviceString = new System.Windows.Forms.Label();
            this.radioNo = new System.Windows.Forms.RadioButton();
            this.radioYes = new System.Windows.Forms.RadioButton();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.labelRadio = new System.Windows.Forms.Label();
            this.radioLater = new System.Windows.Forms.RadioButton();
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
            this.panelEdit.Controls.Add(this.radioLater);
            this.panelEdit.Controls.Add(this.labelRadio);
            this.panelEdit.Controls.Add(this.radioNo);
            this.panelEdit.Controls.Add(this.radioYes);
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

            this.lblDeviceString.Location = new System.Drawing.Point(18, 30);
            this.lblDeviceString.Name = "lblDeviceString";
            this.lblDeviceString.Size = new System.Drawing.Size(528, 60);
            this.lblDeviceString.TabIndex = 6;
            this.lblDeviceString.Text = "Funktionsprüfung";
            this.lblDeviceString.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radioNo
            // 
            this.radioNo.Checked = true;
            this.radioNo.Location = new System.Drawing.Point(24, 162);
            this.radioNo.Name = "radioNo";
            this.radioNo.Size = new System.Drawing.Size(522, 18);
            this.radioNo.TabIndex = 12;
            this.radioNo.Text = "Nein";
            // 
            // radioYes
            // 
            this.radioYes.Location = new System.Drawing.Point(24, 138);
            this.radioYes.Name = "radioYes";
            this.radioYes.Size = new System.Drawing.Size(522, 18);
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
            // radioLater
            // 
            this.radioLater.Location = new System.Drawing.Point(24, 186);
            this.radioLater.Name = "radioLater";
            this.radioLater.Size = new System.Drawing.Size(522, 18);
            this.radioLater.TabIndex = 14;
            this.radioLater.Text = "Noch nicht beendet";
            // 
            // LockUnlockVerifyFunction
            // 
            this.Name = "LockUnlockVerifyFunction";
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
        /// inizializza la pagina
        /// </summary>
        /// <returns>true se la pagina è stata inizializzata correttamente, false in caso di errore</returns>
        protected override bool initPage()
        {
            minimumSize = new Size(600, 435);
            // The namespace-specific helper's LockHeaderTextIdAction turns the navigator's
            // SilAction into a dictionary id, so the header follows whatever action earlier steps
            // set.
            DtmMethodsBase cmh = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // The picture path is relative to the context's DTM picture folder, and CenterImage
            // shows it centred without scaling.
            pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, "Pages\\DTM-SIL-Auge.png");
            labelHeader.Text = arg.Dictionary.Text(cmh.LockHeaderTextIdAction(arg,((LockUnlockNavigator)navigator).SilAction));
            // Dictionary lookups by id replace the German designer captions.
            lblDeviceString.Text = arg.Dictionary.Text("welsalio_sId_121116_162025");
            labelRadio.Text = arg.Dictionary.Text("welsalio_sId_121116_162827");//"Stimmt...?";
            radioYes.Text = arg.Dictionary.Text("1");//"Ja";
            radioNo.Text = arg.Dictionary.Text("2");//"Nein";
            radioLater.Text = arg.Dictionary.Text("welsalio_sId_121116_162518");//"Noch nicht beendet";

            // There is no failure path here, so init always reports success.
            return (true);
        }

        /// <summary>
        /// stato aggiornato di chimata estrerna
        /// </summary>
        /// <returns>vero = aggiornato (default), falso = da aggiornare</returns>
        public override bool ValidatePage()
        {
            // Every radio state is an accepted answer, so validation always passes.
            return true;
        }
        /// <summary>
        /// Rimanda ad adesso
        /// </summary>
        /// <returns>false</returns>
        public override bool StartAsynchronousAction()
        {
            // Worked cases: No left checked gives SilAction = verificationFailed and
            // LockedForVerify = false; Not yet finished gives only LockedForVerify = true, with
            // SilAction unchanged; Yes gives LockedForVerify = false.
            if (radioNo.Checked)
            {
                ((LockUnlockNavigator)navigator).SilAction = SilFunctions.Actions.verificationFailed;
                ((LockUnlockNavigator)navigator).LockedForVerify = false;
            }
            else if (radioLater.Checked)
                ((LockUnlockNavigator)navigator).LockedForVerify = true;
            else
                ((LockUnlockNavigator)navigator).LockedForVerify = false;
                
            // No asynchronous work is started; the answer is only stored on the navigator.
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
            // Labels and radios line up on index 1 of the 24 tab positions computed across the
            // embedded width, shifted by the common field margin.
            int width = SpecialPage.EmbeddedControlWidth(base.Width);
            int left2 = sgControls.sgBaseControl.GetTabPositions(width, 24)[1] + SpecialPage.FieldsMarginLeft;
            lblDeviceString.Left = left2;
            labelRadio.Left = left2;
            radioYes.Left = left2;
            radioNo.Left = left2;
            radioLater.Left = left2;

            int left = sgControls.sgBaseControl.GetTabPositions(width, 24)[5] + SpecialPage.FieldsMarginLeft;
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
            // Only the cancel command is handled; any other info value does nothing and returns
            // false.
            if (info == "cancel")
            {
                // A failed verification is reported on cancel only when LockedForVerify is false,
                // as after a Yes or No answer; after Not yet finished, no action is sent.
                if (!((LockUnlockNavigator)navigator).LockedForVerify)
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("welsalio_sId_590"));
                    // The action XML carries verificationFailed with "0" as the pin argument.
                    base.onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.verificationFailed, "0"), ref ret);
                }
            }
            return false;
        }

        /// <summary>
        /// Messaggio di ritorno dalle funzioni communicazione
        /// </summary>
        /// <param name="messageType">messaggio di sistema</param>
        /// <param name="messageData">dati dal sistema</param>
        /// <returns>codice di ritorno al sistema</returns>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // Any other payload type is ignored, but "1" is still returned.
            if (messageData is CommServiceResult)
            {
                CommServiceResult cm = messageData as CommServiceResult;
                //lettura verify start
                if (cm.JobType == CommJob.JobTypes.lockingP3.ToString())
                {
                    // Only lockingP3 jobs are handled. Success == 1 ends the async step as
                    // successful; any other value ends it as failed and then shows the
                    // read-failure text.
                    if (cm.Success == 1)
                    {
                        base.onAsyncActionFinished(true);
                    }
                    else
                    {
                        base.onAsyncActionFinished(false);
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("torberio_sId_248")); //letture non riuscita
                    }
                }
            }
            return "1";
        }
        #endregion
    }
}
