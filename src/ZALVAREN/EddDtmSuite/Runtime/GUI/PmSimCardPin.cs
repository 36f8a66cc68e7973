/*
 * A wizard page that asks for the SIM card's current PIN and sends it to the device through
 * communication jobs. On first entry initPage starts a readTryPin job, and CallbackMessage takes
 * the reply, recording whether PIN protection is active and how many attempts remain.
 * StartAsynchronousAction sends the entered PIN as a writePin job. Its reply in CallbackMessage
 * either finishes the action or shows the error marks and the new count. Dynamic-value messages
 * report whether a card is present and switch the no-card note and the forward block. The methods
 * share tryRemaining, simPinActive, the navigator's BlockStepForward and the LastActionResult kept
 * on the PmSimCardAssi navigator, which outlives each build of the page.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    #region Class Definitions

    /// <summary>
    /// Uses panelPicture, panelEdit, navigator, arg and the communication helpers inherited from
    /// AssistentPageBase, and overrides its page hooks. Several methods reach LastActionResult by
    /// casting the navigator to PmSimCardAssi.
    /// </summary>
    public class PmSimCardPin : AssistentPageBase
    {
        #region Fields

        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxPin;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel1;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel2;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabel3;
        private PictureBox pictureArea;
        private PictureBox pictureError;
        private Label labelError;
        private sgNote sgNoteNoSim;
        private sgNote sgNoteSimPinActive;

        /// <summary>
        /// The value -1 means no count is known yet. initPage queries the card only while this is
        /// negative, and both ValidatePage and StartAsynchronousAction require it above 0.
        /// </summary>
        private int tryRemaining = -1;
        /// <summary>
        /// Starts true, so a card-present report can unblock forward navigation before the GetInfo
        /// reply arrives. It is replaced by the card's reported state.
        /// </summary>
        private bool simPinActive = true;

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion

        #region Constructor

        public PmSimCardPin()
        {
            InitializeComponent();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then lets the base control
        /// release the page and its child controls.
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
        #endregion

        #region InitializeComponent

        /// <summary>
        /// Designer layout of the page. Most texts set here are overwritten from arg.Dictionary in
        /// initPage and initStepSimCardPin, and both notes are moved and resized in initPage. The
        /// error picture and error label start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PmSimCardPin));
            this.sgTextBoxPin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgLabel1 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgLabel2 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgLabel3 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.pictureError = new System.Windows.Forms.PictureBox();
            this.labelError = new System.Windows.Forms.Label();
            this.sgNoteNoSim = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgNoteSimPinActive = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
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
            this.panelEdit.Controls.Add(this.sgNoteSimPinActive);
            this.panelEdit.Controls.Add(this.sgNoteNoSim);
            this.panelEdit.Controls.Add(this.labelError);
            this.panelEdit.Controls.Add(this.pictureError);
            this.panelEdit.Controls.Add(this.sgLabel3);
            this.panelEdit.Controls.Add(this.sgLabel2);
            this.panelEdit.Controls.Add(this.sgLabel1);
            this.panelEdit.Controls.Add(this.sgTextBoxPin);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 216);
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
            // sgTextBoxPin
            // 
            this.sgTextBoxPin.CurrentUnit = "";
            this.sgTextBoxPin.CurrentValue = "0000";
            this.sgTextBoxPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.PIN4;
            this.sgTextBoxPin.FormatInfo = 0;
            this.sgTextBoxPin.HelpLink = null;
            this.sgTextBoxPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.L0;
            this.sgTextBoxPin.Label = "Aktuelle PIN";
            this.sgTextBoxPin.Location = new System.Drawing.Point(24, 56);
            this.sgTextBoxPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxPin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPin.Name = "sgTextBoxPin";
            this.sgTextBoxPin.Readonly = false;
            this.sgTextBoxPin.Size = new System.Drawing.Size(312, 24);
            this.sgTextBoxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgTextBoxPin.TabIndex = 0;
            this.sgTextBoxPin.ToolTip = null;
            this.sgTextBoxPin.ToolTipStatus = null;
            this.sgTextBoxPin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxPin.ValueChanged += new System.EventHandler(this.sgTextBoxPin_ValueChanged);
            // 
            // sgLabel1
            // 
            this.sgLabel1.HelpLink = null;
            this.sgLabel1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.L0;
            this.sgLabel1.Label = "Achtung: Bei mehrmaliger Falscheingabe wird die SIM-Karte gesperrt.";
            this.sgLabel1.Location = new System.Drawing.Point(24, 88);
            this.sgLabel1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabel1.MeasValueStatusSymbolInfo = "";
            this.sgLabel1.Name = "sgLabel1";
            this.sgLabel1.Size = new System.Drawing.Size(472, 24);
            this.sgLabel1.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgLabel1.TabIndex = 2;
            this.sgLabel1.ToolTip = null;
            this.sgLabel1.ToolTipStatus = null;
            // 
            // sgLabel2
            // 
            this.sgLabel2.HelpLink = null;
            this.sgLabel2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.L0;
            this.sgLabel2.Label = "Bitte geben Sie die aktuelle PIN der SIM Karte ein";
            this.sgLabel2.Location = new System.Drawing.Point(24, 24);
            this.sgLabel2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabel2.MeasValueStatusSymbolInfo = "";
            this.sgLabel2.Name = "sgLabel2";
            this.sgLabel2.Size = new System.Drawing.Size(328, 24);
            this.sgLabel2.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgLabel2.TabIndex = 3;
            this.sgLabel2.ToolTip = null;
            this.sgLabel2.ToolTipStatus = null;
            // 
            // sgLabel3
            // 
            this.sgLabel3.HelpLink = null;
            this.sgLabel3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.L0;
            this.sgLabel3.Label = "Sie haben noch 3 Eingabeversuche";
            this.sgLabel3.Location = new System.Drawing.Point(24, 112);
            this.sgLabel3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabel3.MeasValueStatusSymbolInfo = "";
            this.sgLabel3.Name = "sgLabel3";
            this.sgLabel3.Size = new System.Drawing.Size(472, 24);
            this.sgLabel3.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgLabel3.TabIndex = 4;
            this.sgLabel3.ToolTip = null;
            this.sgLabel3.ToolTipStatus = null;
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
            // pictureError
            // 
            this.pictureError.Image = ((System.Drawing.Image)(resources.GetObject("pictureError.Image")));
            this.pictureError.Location = new System.Drawing.Point(328, 56);
            this.pictureError.Name = "pictureError";
            this.pictureError.Size = new System.Drawing.Size(16, 16);
            this.pictureError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureError.TabIndex = 6;
            this.pictureError.TabStop = false;
            this.pictureError.Visible = false;
            // 
            // labelError
            // 
            this.labelError.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Location = new System.Drawing.Point(352, 56);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(240, 16);
            this.labelError.TabIndex = 7;
            this.labelError.Text = "label1";
            this.labelError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelError.Visible = false;
            // 
            // sgNoteNoSim
            // 
            this.sgNoteNoSim.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Fdt;
            this.sgNoteNoSim.HelpLink = null;
            this.sgNoteNoSim.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.L0;
            this.sgNoteNoSim.Label = "SIM-Karte nicht eingelegt";
            this.sgNoteNoSim.Location = new System.Drawing.Point(24, 144);
            this.sgNoteNoSim.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteNoSim.MeasValueStatusSymbolInfo = "";
            this.sgNoteNoSim.Name = "sgNoteNoSim";
            this.sgNoteNoSim.Size = new System.Drawing.Size(504, 16);
            this.sgNoteNoSim.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgNoteNoSim.TabIndex = 8;
            this.sgNoteNoSim.ToolTip = null;
            this.sgNoteNoSim.ToolTipStatus = null;
            // 
            // sgNoteSimPinActive
            // 
            this.sgNoteSimPinActive.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Fdt;
            this.sgNoteSimPinActive.HelpLink = null;
            this.sgNoteSimPinActive.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.L0;
            this.sgNoteSimPinActive.Label = "SIM-Karte nicht eingelegt";
            this.sgNoteSimPinActive.Location = new System.Drawing.Point(24, 168);
            this.sgNoteSimPinActive.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteSimPinActive.MeasValueStatusSymbolInfo = "";
            this.sgNoteSimPinActive.Name = "sgNoteSimPinActive";
            this.sgNoteSimPinActive.Size = new System.Drawing.Size(504, 16);
            this.sgNoteSimPinActive.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgNoteSimPinActive.TabIndex = 9;
            this.sgNoteSimPinActive.ToolTip = null;
            this.sgNoteSimPinActive.ToolTipStatus = null;
            // 
            // PmSimCardPin
            // 
            this.Name = "PmSimCardPin";
            this.Size = new System.Drawing.Size(592, 448);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Forward navigation is allowed only with a known, positive attempt count. Both the
        /// unknown value -1 and 0 show the attempt text in a box and keep the wizard on this page.
        /// </summary>
        public override bool ValidatePage()
        {
            if (tryRemaining > 0)
            {
                return true;
            }
            else
            {
                // The box repeats sgLabel3's current text. That is the count message, "---" after
                // a failed job, or an empty text after a no-card or PIN-off report cleared the
                // label.
                arg.Context.SpecificFunctionContext.FdtExclamationBox(sgLabel3.Label);
                return false;
            }
        }

        #region Page specific methods

        protected override bool initPage()
        {
            minimumSize = new System.Drawing.Size(600, 360);

            // Both notes take the same spot at Top 24 with height 136, overlaying the entry
            // controls. When either one is visible it hides the PIN form.
            sgNoteNoSim.Label      = arg.Dictionary.Text("anna_sId_501");
            sgNoteNoSim.Left       = 24;
            sgNoteNoSim.Top        = 24;
            sgNoteNoSim.Width      = 504;
            sgNoteNoSim.Height     = 136;
            sgNoteNoSim.Visible    = false;
            sgNoteSimPinActive.Label = arg.Dictionary.Text("bernd_sId_120413_090115");
            sgNoteSimPinActive.Left = 24;
            sgNoteSimPinActive.Top = 24;
            sgNoteSimPinActive.Width = 504;
            sgNoteSimPinActive.Height = 136;
            sgNoteSimPinActive.Visible = false;


            // Runs on every entry, so texts, the stored count and any stored error are shown again
            // before a query is started.
            initStepSimCardPin();
            // tryRemaining stays -1 until a GetInfo reply arrives. Only the first entry to the
            // page queries the card, and later re-entries reuse the stored count. The reply is
            // handled asynchronously in CallbackMessage.
            if (tryRemaining < 0)
            {
                string result = "";
                JobRequestData jobRequestData = new JobRequestData();
                jobRequestData.JobType = CommJob.JobTypes.simCard;
                jobRequestData.BlockingGui = false;
                jobRequestData.SendFdtOnProgress = false;
                // The mode set here returns on the reply's data and selects the readTryPin branch
                // in CallbackMessage.
                CsrSimCard data = new CsrSimCard(CsrSimCard.Modes.readTryPin);
                jobRequestData.SpecificData = data.Serialize();
                onStartCommJob(jobRequestData, ref result);
                // A result other than "1" means the job was never started. The page then refuses
                // to open, and no communication indicator is left showing.
                if (result != "1")
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
                    return false;
                }
                // The indicator stays until the simCard reply reaches CallbackMessage, which calls
                // hideCommunication first on success and on failure alike.
                showCommunication(arg.Dictionary.Text("103"));
            }
            // A re-entry with a known count returns true without contacting the device.
            return true;
        }

        private void initStepSimCardPin()
        {
            sgLabel2.Label = arg.Dictionary.Text("bernd_sId_366");
            sgTextBoxPin.Label = arg.Dictionary.Text("bernd_sId_367");
            sgLabel1.Label = arg.Dictionary.Text("bernd_sId_368");
            labelError.Text = arg.Dictionary.Text("anna_sId_500");

            // This runs before any reply, so on first entry it shows "---" for the unknown count.
            setTryRemaining(tryRemaining);
            // The last write outcome is kept on the wizard, so its error text returns when the
            // page is built again.
            setLastActionResult();

            // The page picture is loaded again on each entry, from a path relative to
            // arg.Context.DtmPath.
            pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgPMOBILE_SIM.png");
        }

        /// <summary>
        /// Returning true only means the writePin job was started. The outcome arrives later in
        /// CallbackMessage, which reports it through onAsyncActionFinished.
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            // Sending a PIN with no attempts left, or with an unknown count, is refused locally
            // and the device is not contacted.
            if (tryRemaining <= 0)
                return false;
            string result = "";
            JobRequestData jobRequestData = new JobRequestData();
            jobRequestData.JobType = CommJob.JobTypes.simCard;
            jobRequestData.BlockingGui = false;
            jobRequestData.SendFdtOnProgress = false;
            CsrSimCard data = new CsrSimCard(CsrSimCard.Modes.writePin);
            // The PIN is sent as an integer, so leading zeros are not kept. For example, "0042"
            // goes out as 42.
            data.Pin = DtmLibrary.DtmMethodsBase.IntParse(sgTextBoxPin.CurrentValue);
            jobRequestData.SpecificData = data.Serialize();
            onStartCommJob(jobRequestData, ref result);
            // On a start failure, the same message as in initPage is shown. tryRemaining and the
            // error marks stay as they were.
            if (result != "1")
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
                return false;
            }
            showCommunication(arg.Dictionary.Text("103"));
            return true;
        }

        /// <summary>
        /// Handles progress messages (ignored), dynamic-value messages (card presence) and simCard
        /// replies (GetInfo or WritePin). Every path returns "1" except a failed simCard job, which
        /// returns an empty string.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageData is ProgressInfo)
            {
                    // no progress info in this step
            }
            else if (messageData is CommServiceResult)
            {
                CommServiceResult commResult = messageData as CommServiceResult;
                // JobType arrives as a string and is compared with the enum name.
                if (commResult.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {
                    XmlElement dynValuesElement = (commResult.SpecificData as CsrDynValues).GetDynValues();
                    // Card presence is read from the valueStr attribute of SB_001/CARD_AVAILABLE.
                    // If that node is missing, nothing on the page changes.
                    XmlElement cardAvailable = (XmlElement)dynValuesElement.SelectSingleNode("SB_001/CARD_AVAILABLE");
                    if (cardAvailable != null)
                    {
                        // A card being present unblocks forward navigation only while PIN
                        // protection is active and no failed attempt is shown. Otherwise the
                        // existing block stays.
                        if (cardAvailable.GetAttribute("valueStr") == "1")
                        {
                            sgNoteNoSim.Visible = false;
                            // A visible error label keeps the block in place, so after a wrong PIN
                            // only an edit of the PIN field unblocks the page.
                            if(simPinActive && !labelError.Visible)
                                navigator.BlockStepForward = false;
                            // Each presence branch ends with onDataChanged, so the changed note
                            // and block state are passed on.
                            onDataChanged();
                        }
                        else
                        {
                            sgNoteNoSim.Visible = true;
                            // With no card, the attempt count is blanked and forward navigation
                            // stays blocked until a later report shows a card.
                            sgLabel3.Label = "";
                            navigator.BlockStepForward = true;
                            onDataChanged();
                        }
                    }
                    // Dynamic-value messages are consumed here and do not reach the safety command
                    // handling below.
                    return "1";
                }
                else if (commResult.JobType == CommJob.JobTypes.simCard.ToString())
                {
                    hideCommunication();
                    // When the job fails, the count becomes "---" but tryRemaining keeps its
                    // value.
                    if (commResult.Success == 0)
                    {
                        sgLabel3.Label = "---";
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("anna_sId_248"));
                        return "";
                    }
                    CsrSimCard data = commResult.SpecificData as CsrSimCard;
                    // GetInfo and WritePin replies share this job type and are told apart by the
                    // mode of the returned data.
                    if (data.Mode == CsrSimCard.Modes.readTryPin)
                    {
                        // The card-present branch also reads this flag, so this reply decides
                        // whether a later card report may unblock the page.
                        simPinActive = data.SimPinActive;
                        if (simPinActive)
                        {
                            sgNoteSimPinActive.Visible = false;
                            // Stores the device's count, which ValidatePage and
                            // StartAsynchronousAction then check. For example, a reply of 3
                            // enables both, and a reply of 0 makes both refuse.
                            setTryRemaining(data.TryRemaining);
                        }
                        else
                        {
                            sgLabel3.Label = "";
                            sgNoteSimPinActive.Visible = true;
                            // With PIN protection off, there is nothing to enter, so the page
                            // stays blocked and shows the note instead.
                            navigator.BlockStepForward = true;
                            onDataChanged();
                        }
                    }
                    // The device's ActionResult is recorded on the wizard before success is
                    // checked, so setLastActionResult can show the error again when the page is
                    // rebuilt. For example, code 3 brings back the same text as the no-card note.
                    if (data.Mode == CsrSimCard.Modes.writePin)
                    {
                        (navigator as PmSimCardAssi).LastActionResult = data.ActionResult;

                        // A correct PIN ends the asynchronous action successfully. A wrong one
                        // updates the count from the device, which may now be 0, and keeps forward
                        // navigation blocked.
                        if (data.WriteSuccess)
                        {
                            onAsyncActionFinished(true);
                        }
                        else
                        {
                            setTryRemaining(data.TryRemaining);
                            navigator.BlockStepForward = true;  // 'Weiter' bleibt gesperrt
                            // The label keeps the text already set in initStepSimCardPin or
                            // setLastActionResult. This branch does not derive a text from the new
                            // ActionResult.
                            labelError.Visible = true;
                            pictureError.Visible = true;
                            onAsyncActionFinished(false);
                        }
                    }
                }
            }
            return "1";
        }


        /// <summary>
        /// Stores the count and rewrites sgLabel3 from it. It is called on each page build with the
        /// stored value, and from the readTryPin and failed writePin replies with the device's
        /// count.
        /// </summary>
        private void setTryRemaining(int tryRemain)
        {
            tryRemaining = tryRemain;
            // The value 1 gets its own warning text, and every other value uses the text with the
            // count inserted. For example, 2 shows "2" and -1 shows "---".
            if (tryRemaining == 1)
                sgLabel3.Label = arg.Dictionary.Text("bernd_sId_120529_104349");
            else
                sgLabel3.Label = arg.Dictionary.Text("bernd_sId_369", tryRemaining == -1 ? "---" : tryRemaining.ToString());
            if (tryRemaining == 1)
            {
                // Only the value 1 sets a colour here. Other values leave the label's current
                // colour as it is.
                sgLabel3.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Called from initStepSimCardPin on each build. It reads the code kept on the
        /// PmSimCardAssi, so an error from an earlier visit shows again. For example, code 4 sets
        /// its own text and shows both error marks, and code 7 falls to the generic failure text.
        /// </summary>
        private void setLastActionResult()
        {
            // Only codes 2 and higher are errors, and 0 or 1 leaves the error display untouched.
            // Codes 2 to 4 have their own texts, and anything above uses the generic failure text.
            if ((navigator as PmSimCardAssi).LastActionResult>=2)
            {
                switch ((navigator as PmSimCardAssi).LastActionResult)
                {
                    case 2: labelError.Text = arg.Dictionary.Text("anna_sId_500"); break;
                    case 3: labelError.Text = arg.Dictionary.Text("anna_sId_501"); break;
                    case 4: labelError.Text = arg.Dictionary.Text("Bernd_sId_170427_111421"); break;
                    default: labelError.Text = arg.Dictionary.Text("anna_sId_248"); break;
                }
                labelError.Visible = true;
                pictureError.Visible = true;
            }
        }
        #endregion
        #endregion

        #region Event Handlers

        private void sgTextBoxPin_ValueChanged(object sender, EventArgs e)
        {
            // After a failed attempt, editing the PIN clears the stored result and the error marks
            // and allows the next attempt. Edits made while forward navigation is not blocked
            // change nothing here.
            if (navigator.BlockStepForward)
            {
                (navigator as PmSimCardAssi).LastActionResult = 0;
                // With the stored code reset to 0, a later rebuild of the page shows no error
                // marks, and hiding the label lets card-present reports unblock the page again.
                navigator.BlockStepForward = false;
                labelError.Visible = false;
                pictureError.Visible = false;
                onDataChanged();
            }
        }
        #endregion
    }
    #endregion
}
