/*
 * Drives a wizard page that asks for the SIM card PIN and, once the PIN attempts are used up, also
 * asks for the PUK. initPage builds the PIN layout and starts a simCard job that reads the
 * remaining PIN attempts. StartAsynchronousAction later sends the entered PIN or PUK as a login
 * job. Every job reply comes back through CallbackMessage, which updates the attempt counter, the
 * card and PIN-activation notes, the error label and the navigator's BlockStepForward flag. The
 * fields tryRemaining, readPuk and simPinActive carry the page's state between these calls, and
 * the navigator's LastActionResult carries the last login result.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;    
    using System.Xml;

    using ZALVAREN.EddDtmSuite.sgControls;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

    /// <summary>
    /// The base page's navigator must be a PmSimCardAssi, because LastActionResult and CurrentStep
    /// are read and written through that cast.
    /// </summary>
    public class PmSimCardPinPM2 : AssistentPageBase
	{
        // Fields ==================================================================
        #region Fields

        private int tryRemaining = -1;

        // PIN-aktiviert
        private bool simPinActive = true;
        // PUK einlesen
        private bool readPuk = false;
        //==========================================================================
        private sgTextBox sgTextBoxPin;
        private sgLabel sgLabel1;
        private sgLabel sgLabel2;
        /// <summary>
        /// Shows the remaining-attempt counter. ValidatePage displays its current text when it
        /// refuses, and the callbacks set it to "" or "---" when no count is known.
        /// </summary>
        private sgLabel sgLabel3;
        private PictureBox pictureArea;
        /// <summary>
        /// pictureError and labelError are always shown and hidden together: checkValidInput hides
        /// both, while a failed login or a stored LastActionResult of 2 or more shows both.
        /// </summary>
        private PictureBox pictureError;
        private Label labelError;
        // SIM-Karte nicht gefunden
        private sgNote sgNoteNoSim;
        // SIM-Pin-Aktivierung nicht unterstützt
        private sgNote sgNoteSimPinActive;
        /// <summary>
        /// Visible only in the PUK step: initStepSimCardPin hides it and initStepSimCardPuk shows
        /// it.
        /// </summary>
        private sgTextBox sgTextBoxPuk;
        private System.ComponentModel.Container components = null;

        #endregion Fields

        // Constructors ============================================================
        #region Constructors

        public PmSimCardPinPM2()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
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
        #endregion Constructors

        #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PmSimCardPinPM2));
            this.sgTextBoxPin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgLabel1 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgLabel2 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgLabel3 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.pictureError = new System.Windows.Forms.PictureBox();
            this.labelError = new System.Windows.Forms.Label();
            this.sgNoteNoSim = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgNoteSimPinActive = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgTextBoxPuk = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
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
            this.panelEdit.Controls.Add(this.sgTextBoxPuk);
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
            this.panelEdit.Size = new System.Drawing.Size(592, 248);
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
            this.sgTextBoxPin.CurrentValue = "";
            this.sgTextBoxPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgTextBoxPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Password;
            this.sgTextBoxPin.FormatInfo = ((byte)(0));
            this.sgTextBoxPin.HelpLink = null;
            this.sgTextBoxPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
            this.sgTextBoxPin.Label = "Aktuelle PIN";
            this.sgTextBoxPin.Location = new System.Drawing.Point(24, 88);
            this.sgTextBoxPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
            this.sgTextBoxPin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPin.Name = "sgTextBoxPin";
            this.sgTextBoxPin.Readonly = false;
            this.sgTextBoxPin.Size = new System.Drawing.Size(312, 24);
            this.sgTextBoxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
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
            this.sgLabel1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
            this.sgLabel1.Label = "Achtung: Bei mehrmaliger Falscheingabe wird die SIM-Karte gesperrt.";
            this.sgLabel1.Location = new System.Drawing.Point(24, 120);
            this.sgLabel1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
            this.sgLabel1.MeasValueStatusSymbolInfo = "";
            this.sgLabel1.Name = "sgLabel1";
            this.sgLabel1.Size = new System.Drawing.Size(560, 24);
            this.sgLabel1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabel1.TabIndex = 2;
            this.sgLabel1.ToolTip = null;
            this.sgLabel1.ToolTipStatus = null;
            // 
            // sgLabel2
            // 
            this.sgLabel2.HelpLink = null;
            this.sgLabel2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
            this.sgLabel2.Label = "Bitte geben Sie die aktuelle PIN der SIM Karte ein";
            this.sgLabel2.Location = new System.Drawing.Point(24, 24);
            this.sgLabel2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
            this.sgLabel2.MeasValueStatusSymbolInfo = "";
            this.sgLabel2.Name = "sgLabel2";
            this.sgLabel2.Size = new System.Drawing.Size(560, 24);
            this.sgLabel2.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabel2.TabIndex = 3;
            this.sgLabel2.ToolTip = null;
            this.sgLabel2.ToolTipStatus = null;
            // 
            // sgLabel3
            // 
            this.sgLabel3.HelpLink = null;
            this.sgLabel3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
            this.sgLabel3.Label = "Sie haben noch 3 Eingabeversuche";
            this.sgLabel3.Location = new System.Drawing.Point(24, 144);
            this.sgLabel3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
            this.sgLabel3.MeasValueStatusSymbolInfo = "";
            this.sgLabel3.Name = "sgLabel3";
            this.sgLabel3.Size = new System.Drawing.Size(560, 24);
            this.sgLabel3.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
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
            this.pictureError.Location = new System.Drawing.Point(328, 88);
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
            this.labelError.Location = new System.Drawing.Point(352, 88);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(240, 16);
            this.labelError.TabIndex = 7;
            this.labelError.Text = "label1";
            this.labelError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelError.Visible = false;
            // 
            // sgNoteNoSim
            // 
            this.sgNoteNoSim.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Error;
            this.sgNoteNoSim.HelpLink = null;
            this.sgNoteNoSim.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
            this.sgNoteNoSim.Label = "SIM-Karte nicht eingelegt";
            this.sgNoteNoSim.Location = new System.Drawing.Point(24, 176);
            this.sgNoteNoSim.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
            this.sgNoteNoSim.MeasValueStatusSymbolInfo = "";
            this.sgNoteNoSim.Name = "sgNoteNoSim";
            this.sgNoteNoSim.Size = new System.Drawing.Size(560, 16);
            this.sgNoteNoSim.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteNoSim.TabIndex = 8;
            this.sgNoteNoSim.ToolTip = null;
            this.sgNoteNoSim.ToolTipStatus = null;
            // 
            // sgNoteSimPinActive
            // 
            this.sgNoteSimPinActive.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Error;
            this.sgNoteSimPinActive.HelpLink = null;
            this.sgNoteSimPinActive.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
            this.sgNoteSimPinActive.Label = "SIM-Karte nicht eingelegt";
            this.sgNoteSimPinActive.Location = new System.Drawing.Point(24, 200);
            this.sgNoteSimPinActive.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
            this.sgNoteSimPinActive.MeasValueStatusSymbolInfo = "";
            this.sgNoteSimPinActive.Name = "sgNoteSimPinActive";
            this.sgNoteSimPinActive.Size = new System.Drawing.Size(560, 16);
            this.sgNoteSimPinActive.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteSimPinActive.TabIndex = 9;
            this.sgNoteSimPinActive.ToolTip = null;
            this.sgNoteSimPinActive.ToolTipStatus = null;
            // 
            // sgTextBoxPuk
            // 
            this.sgTextBoxPuk.CurrentUnit = "";
            this.sgTextBoxPuk.CurrentValue = "";
            this.sgTextBoxPuk.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgTextBoxPuk.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Password;
            this.sgTextBoxPuk.FormatInfo = ((byte)(0));
            this.sgTextBoxPuk.HelpLink = null;
            this.sgTextBoxPuk.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
            this.sgTextBoxPuk.Label = "aktuelle puk";
            this.sgTextBoxPuk.Location = new System.Drawing.Point(24, 56);
            this.sgTextBoxPuk.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Off;
            this.sgTextBoxPuk.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPuk.Name = "sgTextBoxPuk";
            this.sgTextBoxPuk.Readonly = false;
            this.sgTextBoxPuk.Size = new System.Drawing.Size(312, 24);
            this.sgTextBoxPuk.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxPuk.TabIndex = 10;
            this.sgTextBoxPuk.ToolTip = null;
            this.sgTextBoxPuk.ToolTipStatus = null;
            this.sgTextBoxPuk.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxPuk.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxPuk.ValueChanged += new System.EventHandler(this.sgTextBoxPuk_ValueChanged);
            // 
            // PmSimCardPinPM2
            // 
            this.Name = "PmSimCardPinPM2";
            this.Size = new System.Drawing.Size(592, 480);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);

        }
		#endregion

        // OverrideMethods =========================================================
        #region OverrideMethodsBase
        // Called to validate the page. Normally overwritten - make sure that the
        // BlockStepForward Property of the BasePage is set to false if the
        // validation succeeds. Returns false if the validation fails. See also
        // the functions OnStepForward and OnStepBackward. They are always called
        // before ValidatePage if the user wants to switch the page.
        public override bool ValidatePage()
        {
            // Moving forward requires at least one attempt left. With 0, or the unread -1, the
            // message box shows sgLabel3's current text, which may be the counter, "---" or empty.
            if (tryRemaining > 0)
            {
                return true;
            }
            arg.Context.SpecificFunctionContext.FdtExclamationBox(sgLabel3.Label);
            return false;
        }

        // Inits the page (called before the page is going to be displayed). The
        // context information which come from navigator are set to the controls.
        // Returns false if the initialisation fails which means that the
        // processing of the page is stopped. It is possible to provide minimum and
        // maximum sizes of the dialog window here (see base._minimumSize and
        // _maximumSize).
        protected override bool initPage()
        {
            minimumSize = new Size(600, 360);
            // Both notes are placed over the same 504 by 168 area at 24,24 and start hidden,
            // replacing the designer positions and the shared designer label. The callbacks decide
            // which one to show.
            sgNoteNoSim.Label = arg.Dictionary.Text("devA_sId_501");
            sgNoteNoSim.Left = 24;
            sgNoteNoSim.Top = 24;
            sgNoteNoSim.Width = 504;
            sgNoteNoSim.Height = 168;
            sgNoteNoSim.Visible = false;
            
            sgNoteSimPinActive.Label = arg.Dictionary.Text("devB_sId_120413_090115");
            sgNoteSimPinActive.Left = 24;
            sgNoteSimPinActive.Top = 24;
            sgNoteSimPinActive.Width = 504;
            sgNoteSimPinActive.Height = 168;
            sgNoteSimPinActive.Visible = false;

            // Every entry to the page starts in PIN mode, even if a previous visit had switched to
            // PUK.
            readPuk = false;
            initStepSimCardPin();

            // Starts the asynchronous read of the remaining PIN attempts. Until its reply reaches
            // CallbackMessage, tryRemaining keeps its value (-1 on a new page), so ValidatePage
            // and StartAsynchronousAction refuse to proceed.
            readRemaining(CsrSimCard.Modes.readTryPin);
            base.showCommunication(arg.Dictionary.Text("103"));

            pictureArea.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgPMOBILE2_SIM.png");
            return true;
        }

        #endregion

        #region PrivateMethods

        private void initStepSimCardPin()
        {
            sgLabel2.Label = arg.Dictionary.Text("devB_sId_366");
            sgTextBoxPin.Label = arg.Dictionary.Text("devB_sId_367");
            sgTextBoxPin.Format = Format.Password;
            sgLabel1.Label = arg.Dictionary.Text("devB_sId_368");
            labelError.Text = arg.Dictionary.Text("devA_sId_500");
            sgTextBoxPuk.Label = arg.Dictionary.Text("DevB_sId_160929_071956");
            sgTextBoxPuk.Format = Format.Double;
            sgTextBoxPuk.Visible = false;
            // Refreshes the counter text from the current tryRemaining without changing the count.
            setTryRemaining(tryRemaining);
            setLastActionResult();

            checkValidInput();
            pictureArea.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgPMOBILE2_SIM.png");
        }

        /// <summary>
        /// Same layout as initStepSimCardPin, but with a different heading and PIN box label and
        /// the PUK box made visible. Called when the PIN attempts reach 0 after readPuk has been
        /// set.
        /// </summary>
        private void initStepSimCardPuk()
        {
            sgLabel2.Label = arg.Dictionary.Text("DevB_sId_160929_071934");
            sgTextBoxPin.Label = arg.Dictionary.Text("devB_sId_372");
            sgLabel1.Label = arg.Dictionary.Text("devB_sId_368");
            labelError.Text = arg.Dictionary.Text("devA_sId_500");
            sgTextBoxPuk.Label = arg.Dictionary.Text("DevB_sId_160929_071956");
            sgTextBoxPuk.Format = Format.Double;
            sgTextBoxPuk.Visible = true;
            setTryRemaining(tryRemaining);
            setLastActionResult();

            checkValidInput();
            pictureArea.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgPMOBILE2_SIM.png");
        }

        public override bool StartAsynchronousAction()
        {
            // No login job is sent without a known positive attempt count, so both -1 before the
            // first read and 0 return false.
            if (tryRemaining <= 0) return false;
            string resStr = "";
            JobRequestData jobData = new JobRequestData();
            jobData.JobType = CommJob.JobTypes.simCard;
            jobData.BlockingGui = false;
            jobData.SendFdtOnProgress = false;

            CsrSimCard csrSimCard = new CsrSimCard();
            // In PUK mode the job carries both the PUK and the value of the PIN box; in PIN mode
            // it carries only the PIN. Each value is converted to int by DtmMethodsBase.IntParse.
            if (readPuk)
            {
                csrSimCard = new CsrSimCard(CsrSimCard.Modes.loginPuk);
                csrSimCard.Puk = DtmMethodsBase.IntParse(sgTextBoxPuk.CurrentValue);
                csrSimCard.Pin = DtmMethodsBase.IntParse(sgTextBoxPin.CurrentValue);
            }
            else
            {
                csrSimCard = new CsrSimCard(CsrSimCard.Modes.loginPin);
                csrSimCard.Pin = DtmMethodsBase.IntParse(sgTextBoxPin.CurrentValue);
            }

            jobData.SpecificData = csrSimCard.Serialize();
            // The base call fills resStr, and only "1" means the job was started. Its outcome
            // arrives later in CallbackMessage as a loginPin or loginPuk reply.
            base.onStartCommJob(jobData, ref resStr);
            if (resStr != "1")
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
                return false;
            }
            base.showCommunication(arg.Dictionary.Text("103"));
            return true;
        }

        public override string CallbackMessage(string messageType, object messageData)
        {
            // Progress messages are acknowledged without changing the page.
            if (messageData is ProgressInfo)
            {
                // Progress
                return "1";
            }

            if (messageData is CommServiceResult)
            {
                CommServiceResult csr = (messageData as CommServiceResult);

                // Dynamic values report only whether a card is present. Forward is unblocked only
                // while the PIN is active and no failed attempt is shown, so a missing card, an
                // inactive PIN or a rejected PIN keeps the page blocked.
                if (csr.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {
                    XmlElement dynElements = (csr.SpecificData as CsrDynValues).GetDynValues();
                    // CARD_AVAILABLE == 1 => Card available!
                    XmlElement element = (XmlElement)dynElements.SelectSingleNode("SB_001/CARD_AVAILABLE");
                    // A reply without CARD_AVAILABLE leaves the notes and the forward block
                    // unchanged.
                    if (element != null)
                    {
                        if (element.GetAttribute("valueStr") == "1")
                        {
                            sgNoteNoSim.Visible = false;
                            if (simPinActive && !labelError.Visible) navigator.BlockStepForward = false;
                            onDataChanged();
                        }
                        else
                        {
                            sgNoteNoSim.Visible = true;
                            // Clears the counter text while no card is present.
                            sgLabel3.Label = "";
                            // disable Ok-Button if PM2SimCardPin is present and Simcard is not found
                            navigator.BlockStepForward = true; // if Block is true -> disable Ok-Button
                            onDataChanged();                            
                        }
                    }
                    return "1";
                }
                
                if (csr.JobType == CommJob.JobTypes.simCard.ToString())
                {
                    // Hide the communication dialog now.
                    base.hideCommunication();
                    // A Success of 0 marks failed communication: the counter shows "---" and the
                    // method returns "" instead of "1".
                    if (csr.Success == 0)
                    {
                        // Communication failed
                        sgLabel3.Label = "---";
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devA_sId_248"));
                        return "";
                    }

                    CsrSimCard cde = (csr.SpecificData as CsrSimCard);
                    // Reply to readRemaining for PIN attempts; it records whether PIN checking is
                    // active on the card.
                    if (cde.Mode == CsrSimCard.Modes.readTryPin)
                    {
                        simPinActive = cde.SimPinActive;
                        if (simPinActive)
                        {
                            sgNoteSimPinActive.Visible = false;
                            setTryRemaining(cde.TryRemaining);
                            checkValidInput();
                            // PIN attempts exhausted: switches to PUK mode, marks the current
                            // wizard step as the last one, rebuilds the layout and starts reading
                            // the PUK attempts, whose reply comes back as readTryPuk.
                            if(cde.Mode == CsrSimCard.Modes.readTryPin && tryRemaining == 0)
                            {
                                readPuk = true;
                                (navigator as PmSimCardAssi).CurrentStep.LastStep = true;
                                initStepSimCardPuk();
                                readRemaining(CsrSimCard.Modes.readTryPuk);
                                base.showCommunication(arg.Dictionary.Text("103"));
                            }
                        }
                        else
                        {
                            sgLabel3.Label = "";
                            sgNoteSimPinActive.Visible = true;
                            // disable Ok-Button if the SIM PIN is not active
                            navigator.BlockStepForward = true; // if Block is true -> disable Ok-Button
                            onDataChanged();
                        }                        
                    }
                    // Reply to the PUK attempt read. The counter now holds PUK attempts, and
                    // because readPuk is set, checkValidInput also requires the PUK box to be
                    // filled.
                    if (cde.Mode == CsrSimCard.Modes.readTryPuk)
                    {
                        sgNoteSimPinActive.Visible = false;
                        setTryRemaining(cde.TryRemaining);
                        checkValidInput();
                    }
                    // Login reply: the result code is stored on the navigator, where
                    // setLastActionResult reads it to choose the error text.
                    if (cde.Mode == CsrSimCard.Modes.loginPin || cde.Mode == CsrSimCard.Modes.loginPuk)
                    {
                        (navigator as PmSimCardAssi).LastActionResult = cde.ActionResult;
                        if (cde.WriteSuccess)
                        {
                            // A successful login ends the asynchronous action with success.
                            onAsyncActionFinished(true);
                        }
                        else
                        {
                            // A rejected PIN that leaves 0 attempts triggers the same switch to
                            // PUK mode as the readTryPin reply.
                            if (cde.Mode == CsrSimCard.Modes.loginPin && cde.TryRemaining == 0)
                            {
                                readPuk = true;
                                (navigator as PmSimCardAssi).CurrentStep.LastStep = true;
                                initStepSimCardPuk();
                                readRemaining(CsrSimCard.Modes.readTryPuk);
                                base.showCommunication(arg.Dictionary.Text("103"));
                            }
                            // tryRemaining takes the count from the login reply. After a switch to
                            // PUK mode it is 0 here, and the readTryPuk reply replaces it when it
                            // arrives.
                            setTryRemaining(cde.TryRemaining);
                            // Any failed login blocks forward and shows the error label and icon
                            // until checkValidInput hides them on the next edit.
                            navigator.BlockStepForward = true;
                            labelError.Visible = true;
                            pictureError.Visible = true;
                            onAsyncActionFinished(false);
                        }
                    }
                }
            }
            // Replies of any other job type are acknowledged with "1".
            return "1";
        }

        /// <summary>
        /// Stores the attempt count and renders it. A count of 1 gets its own message in red; any
        /// other value is passed into the devB_sId_369 text, with -1 shown as "---". For example, 3
        /// gives that text with "3" in the normal colour, and 0 gives it with "0".
        /// </summary>
        private void setTryRemaining(int tryRemain)
        {
            tryRemaining = tryRemain;
            if (tryRemaining == 1)
                sgLabel3.Label = arg.Dictionary.Text("devB_sId_120529_104349");
            else
                sgLabel3.Label = arg.Dictionary.Text("devB_sId_369", tryRemaining == -1 ? "---" : tryRemaining.ToString());

            if (tryRemaining == 1)
                sgLabel3.ForeColor = Color.Red;
            else
                sgLabel3.ForeColor = System.Drawing.SystemColors.ControlText;
        }

        /// <summary>
        /// Sends a simCard job carrying only the read mode. A failure to start is reported only by
        /// a message box, and the reply arrives in CallbackMessage as readTryPin or readTryPuk.
        /// </summary>
        private void readRemaining(CsrSimCard.Modes mode)
        {
            string resStr = "";
            JobRequestData jobData = new JobRequestData();
            jobData.JobType = CommJob.JobTypes.simCard;
            jobData.BlockingGui = false;
            jobData.SendFdtOnProgress = false;

            CsrSimCard cde = new CsrSimCard(mode);
            jobData.SpecificData = cde.Serialize();
            base.onStartCommJob(jobData, ref resStr);
            if (resStr != "1")
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
            }
        }

        private void setLastActionResult()
        {
            // Only codes of 2 or more are shown as errors. Codes 2, 3 and 4 have their own texts,
            // and any higher code falls back to devA_sId_248, the same text used for failed
            // communication.
            if ((navigator as PmSimCardAssi).LastActionResult >= 2)
            {
                switch ((navigator as PmSimCardAssi).LastActionResult)
                {
                    case 2:
                        labelError.Text = arg.Dictionary.Text("devA_sId_500");
                        break;
                    case 3:
                        labelError.Text = arg.Dictionary.Text("devA_sId_501");
                        break;
                    case 4:
                        labelError.Text = arg.Dictionary.Text("DevB_sId_170427_111421");
                        break;
                    default:
                        labelError.Text = arg.Dictionary.Text("devA_sId_248");
                        break;
                }

                labelError.Visible = true;
                pictureError.Visible = true;
            }
        }

        /// <summary>
        /// Runs on every edit of either box and in both step setups. It resets the navigator's
        /// LastActionResult to 0, hides the error, and blocks forward while the PIN box is empty
        /// or, in PUK mode, while the PUK box is empty.
        /// </summary>
        private void checkValidInput()
        {
            (navigator as PmSimCardAssi).LastActionResult = 0;
            labelError.Visible = false;
            pictureError.Visible = false;
            // For example, in PUK mode with a PIN entered but an empty PUK box, the first operand
            // is true and forward is blocked; in PIN mode the PUK box is ignored.
            if ((readPuk && sgTextBoxPuk.CurrentValue == "") || (sgTextBoxPin.CurrentValue == ""))
                navigator.BlockStepForward = true;
            else
                navigator.BlockStepForward = false;

            onDataChanged();
        }

        #endregion


        /// <summary>
        /// Both text boxes re-run the input check on each value change, so any edit clears a shown
        /// login error.
        /// </summary>
        private void sgTextBoxPin_ValueChanged(object sender, System.EventArgs e)
        {
            checkValidInput();
        }

        private void sgTextBoxPuk_ValueChanged(object sender, System.EventArgs e)
        {
            checkValidInput();
        }
    }
}
