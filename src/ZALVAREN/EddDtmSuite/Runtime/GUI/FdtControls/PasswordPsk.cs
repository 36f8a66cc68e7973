/*
 * Runs an authentication panel that asks for a pre-shared key, a network access code or a network
 * emergency code, and reports the outcome to the business object through "SetPasswordPsk"
 * messages. On init it fetches serialized CsrPasswordPsk data with "GetCsrPasswordPskData". Later
 * "ServiceCallback" messages for passwordPsk jobs deliver updated data. Both routes go through
 * setMessageData, which picks the mode and labels and shows either a countdown or the input field.
 * The shared method field decides which rule checkPin applies, and it is embedded in every submit,
 * cancel and close message. While a wait time is pending, a one-second timer counts down and
 * re-enables input at zero.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    #region Using Directives

    #region Using .NET
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.sgControls;
    #endregion

    #endregion

    [System.CLSCompliant(false), System.ComponentModel.ToolboxItem(false)]
    public class PasswordPsk : FdtControlBase
    {
        #region constructors

        public PasswordPsk()
        {
            InitializeComponent();
            // Overrides the 483x304 size set at the end of InitializeComponent, so this call must
            // stay after it.
            this.Size = new System.Drawing.Size(460, 250);
            this.ClientSize = new System.Drawing.Size(460, 250);
        }

        #endregion

        #region private methods

        #region implementation for the base class
        /// <summary>
        /// Dispose of controls used in this customized control.
        /// </summary>
        /// <param name="disposing">True if called from Dispose.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns timer1 and imageListEditState, so disposing it releases the timer
            // and images; this happens only on an explicit Dispose.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// VS Designer Generated method Do Not Modify
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordPsk));
            this.cmdCancel = new System.Windows.Forms.Button();
            this.imageListEditState = new System.Windows.Forms.ImageList(this.components);
            this.sgLabelHd = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgNotePinInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.cmdOk = new System.Windows.Forms.Button();
            this.labelWaitTime = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.linkEmergencyCode = new System.Windows.Forms.LinkLabel();
            this.cmdShowPlainText = new System.Windows.Forms.Button();
            this.sgTextBoxPsk = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdCancel.Location = new System.Drawing.Point(339, 264);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(104, 24);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = "Abbrechen";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // imageListEditState
            // 
            this.imageListEditState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListEditState.ImageStream")));
            this.imageListEditState.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListEditState.Images.SetKeyName(0, "");
            this.imageListEditState.Images.SetKeyName(1, "");
            this.imageListEditState.Images.SetKeyName(2, "");
            this.imageListEditState.Images.SetKeyName(3, "");
            // 
            // sgLabelHd
            // 
            this.sgLabelHd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabelHd.BlockNo = null;
            this.sgLabelHd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHd.HelpLink = null;
            this.sgLabelHd.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.FLAT;
            this.sgLabelHd.Label = "authentifizierung";
            this.sgLabelHd.LeadingIconName = null;
            this.sgLabelHd.Location = new System.Drawing.Point(32, 3);
            this.sgLabelHd.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.VALUE_OK;
            this.sgLabelHd.MeasValueStatusSymbolInfo = "";
            this.sgLabelHd.Name = "sgLabelHd";
            this.sgLabelHd.Size = new System.Drawing.Size(420, 24);
            this.sgLabelHd.State = ZALVAREN.EddDtmSuite.sgControls.State.UNMODIFIED;
            this.sgLabelHd.TabIndex = 10;
            this.sgLabelHd.TabStop = false;
            this.sgLabelHd.ToolTip = null;
            this.sgLabelHd.ToolTipStatus = null;
            this.sgLabelHd.UseAutoLabelHeight = false;
            // 
            // sgNotePinInfo
            // 
            this.sgNotePinInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgNotePinInfo.BlockNo = null;
            this.sgNotePinInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.NOT_AVAILABLE;
            this.sgNotePinInfo.HelpLink = null;
            this.sgNotePinInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.FLAT;
            this.sgNotePinInfo.Label = "geben Sie Ihre 4-stellige PIN ein, die auch für das Sperren bzw. Freigeben der Bedi" +
    "enung des Sensors verwendet wird.";
            this.sgNotePinInfo.Location = new System.Drawing.Point(48, 80);
            this.sgNotePinInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.VALUE_OK;
            this.sgNotePinInfo.MeasValueStatusSymbolInfo = "";
            this.sgNotePinInfo.Name = "sgNotePinInfo";
            this.sgNotePinInfo.Size = new System.Drawing.Size(395, 56);
            this.sgNotePinInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.UNMODIFIED;
            this.sgNotePinInfo.TabIndex = 15;
            this.sgNotePinInfo.TabStop = false;
            this.sgNotePinInfo.ToolTip = null;
            this.sgNotePinInfo.ToolTipStatus = null;
            this.sgNotePinInfo.UseAutoLabelHeight = false;
            // 
            // cmdOk
            // 
            this.cmdOk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOk.Enabled = false;
            this.cmdOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdOk.Location = new System.Drawing.Point(48, 177);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(395, 22);
            this.cmdOk.TabIndex = 16;
            this.cmdOk.Text = "Anmelden";
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            this.cmdOk.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmdOk_KeyPress);
            // 
            // labelWaitTime
            // 
            this.labelWaitTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWaitTime.ForeColor = System.Drawing.Color.Red;
            this.labelWaitTime.Location = new System.Drawing.Point(3, 202);
            this.labelWaitTime.Name = "labelWaitTime";
            this.labelWaitTime.Size = new System.Drawing.Size(480, 16);
            this.labelWaitTime.TabIndex = 18;
            this.labelWaitTime.Text = "wartezeit bis zum nächsten Versuch:";
            this.labelWaitTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // linkEmergencyCode
            // 
            this.linkEmergencyCode.AutoSize = true;
            this.linkEmergencyCode.Location = new System.Drawing.Point(45, 218);
            this.linkEmergencyCode.Name = "linkEmergencyCode";
            this.linkEmergencyCode.Size = new System.Drawing.Size(108, 13);
            this.linkEmergencyCode.TabIndex = 20;
            this.linkEmergencyCode.TabStop = true;
            this.linkEmergencyCode.Text = "Passwort vergessen?";
            this.linkEmergencyCode.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkEmergencyCode_LinkClicked);
            // 
            // cmdShowPlainText
            // 
            this.cmdShowPlainText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdShowPlainText.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdShowPlainText.Location = new System.Drawing.Point(358, 138);
            this.cmdShowPlainText.Name = "cmdShowPlainText";
            this.cmdShowPlainText.Size = new System.Drawing.Size(85, 22);
            this.cmdShowPlainText.TabIndex = 21;
            this.cmdShowPlainText.Text = "Anzeigen";
            this.cmdShowPlainText.Click += new System.EventHandler(this.cmdShowPlainText_Click);
            this.cmdShowPlainText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmdShowPlainText_MouseDown);
            this.cmdShowPlainText.MouseLeave += new System.EventHandler(this.cmdShowPlainText_MouseLeave);
            this.cmdShowPlainText.MouseUp += new System.Windows.Forms.MouseEventHandler(this.cmdShowPlainText_MouseUp);
            // 
            // sgTextBoxPsk
            // 
            this.sgTextBoxPsk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxPsk.BlockNo = null;
            this.sgTextBoxPsk.CurrentUnit = null;
            this.sgTextBoxPsk.CurrentValue = "";
            this.sgTextBoxPsk.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.MEDIUM;
            this.sgTextBoxPsk.Format = ZALVAREN.EddDtmSuite.sgControls.Format.PASSWORD;
            this.sgTextBoxPsk.FormatInfo = 24;
            this.sgTextBoxPsk.HelpLink = null;
            this.sgTextBoxPsk.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.FLAT_ICON;
            this.sgTextBoxPsk.Label = "";
            this.sgTextBoxPsk.Location = new System.Drawing.Point(48, 138);
            this.sgTextBoxPsk.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.VALUE_OK;
            this.sgTextBoxPsk.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPsk.Name = "sgTextBoxPsk";
            this.sgTextBoxPsk.Readonly = false;
            this.sgTextBoxPsk.Size = new System.Drawing.Size(348, 22);
            this.sgTextBoxPsk.State = ZALVAREN.EddDtmSuite.sgControls.State.UNMODIFIED;
            this.sgTextBoxPsk.TabIndex = 11;
            this.sgTextBoxPsk.ToolTip = null;
            this.sgTextBoxPsk.ToolTipStatus = null;
            this.sgTextBoxPsk.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxPsk.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxPsk.ValueChanged += new System.EventHandler(this.sgTextBoxPsk_ValueChanged);
            this.sgTextBoxPsk.KeyPressed += new System.Windows.Forms.KeyPressEventHandler(this.sgTextBoxPsk_KeyPressed);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Location = new System.Drawing.Point(48, 33);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(395, 30);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 22;
            this.pictureBox1.TabStop = false;
            // 
            // PasswordPsk
            // 
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.cmdShowPlainText);
            this.Controls.Add(this.linkEmergencyCode);
            this.Controls.Add(this.labelWaitTime);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.sgNotePinInfo);
            this.Controls.Add(this.sgTextBoxPsk);
            this.Controls.Add(this.sgLabelHd);
            this.Controls.Add(this.cmdCancel);
            this.Name = "PasswordPsk";
            this.Size = new System.Drawing.Size(483, 304);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.PasswordPsk_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// This method is performing things which are necessary right after
        /// the &quot;using&quot; has been called. A possible databinding can be done 
        /// at this moment. Return false, if an error occurred while
        /// initializing, else true.
        /// </summary>
        /// <returns>true on success, else false</returns>
        protected override bool addFdtAxInit()
        {
            // Kept in a field because ShowWaitTime and the emergency link both rebuild
            // labelWaitTime.Text from this base text.
            labelWaitTimeBaseText = dictionary.Text("DevA_sId_160113_111048");
            this.cmdCancel.Text = dictionary.Text("12");
            this.cmdOk.Text = dictionary.Text("DevB_sId_170504_131354");
            this.cmdShowPlainText.Text = dictionary.Text("DevC_sId_151127_122408");
            this.linkEmergencyCode.Text = dictionary.Text("DevD_sId_171220_083229");

            sgLabelHd.Label = dictionary.Text("6250");
            sgTextBoxPsk.Label = dictionary.Text("6250");
            sgTextBoxPsk.State = State.UNMODIFIED;

            this.labelWaitTime.Text = labelWaitTimeBaseText;

            // Synchronous fetch of the current data. If deserialization throws, the labels set
            // above stay and setMessageData is not called, so no "Received" acknowledgement is
            // sent from here.
            string csrData = sendMessageToBoString("GetCsrPasswordPskData","");
            try { CsrPasswordPsk sr = CsrPasswordPsk.DeSerialize(csrData);  setMessageData(sr); }
            catch { }

            // Lets the first Paint event move focus to this control once.
            bFirstTime = true;
            pictureBox1.Image = Util.PictureGenerator.LoadPictureFile(context.DtmPath, @"bitmaps\" + context.DtmVendor.Bitmap);

            return true;
        }

        protected override void serviceCallback(string messageType, string messageData)
        {
            // Progress notifications carry nothing for this panel and are ignored.
            if (messageType == "ServiceCallbackProgress")
                return;
            if (messageType == "ServiceCallback")
            {

                CommServiceResult csr = CommServiceResult.DeSerialize(messageData);
                if (csr != null)
                {
                    // Only passwordPsk job results are applied. SpecificData must be a string
                    // holding a serialized CsrPasswordPsk; other payload types are skipped.
                    if (csr.JobType == CommJob.JobTypes.passwordPsk.ToString())
                    {
                        Debug.WriteLine("PIN serviceCallback " + csr.JobType);
                        if (csr.SpecificData is string)
                        {
                            CsrPasswordPsk sr = CsrPasswordPsk.DeSerialize((string)csr.SpecificData);
                            setMessageData(sr);
                        }

                    }
                }


            }
        }

        private void setMessageData(CsrPasswordPsk sr)
        {
            if (sr != null)
            {
                this.sgTextBoxPsk.CurrentValue = sr.DefaultValue;
                sgNotePinInfo.Label = sr.MessageText;
                // Hidden by default; only the NetworkAccessCode branch shows the "forgotten" link.
                this.linkEmergencyCode.Visible = false;
                // An unmatched method keeps the previous mode and labels. Before any data arrives,
                // method is PSK, the enum's first value.
                switch (sr.Method)
                {
                    case CsrPasswordPsk.AutentificateionMethod.PSK:
                        this.sgLabelHd.Label = dictionary.Text("DevA_sId_161013_132753");
                        this.sgTextBoxPsk.Label = dictionary.Text("6250");
                        method = AutentificateionMethod.PSK;
                        break;
                    case CsrPasswordPsk.AutentificateionMethod.NetworkAccessCode:
                        this.sgLabelHd.Label = dictionary.Text("DevA_sId_151222_113957");
                        this.sgTextBoxPsk.Label = dictionary.Text("DevA_sId_170125_131106");
                        this.sgNotePinInfo.Label = dictionary.Text("DevD_sId_240621_143358"); // IP Access Code
                        method = AutentificateionMethod.NetworkAccessCode;
                        this.linkEmergencyCode.Visible = true;
                        break;
                    case CsrPasswordPsk.AutentificateionMethod.NetworkEmergencyCode:
                        this.sgLabelHd.Label = dictionary.Text("DevA_sId_160922_145806");
                        this.sgTextBoxPsk.Label = dictionary.Text("DevE_sId_180810_114438");
                        this.sgNotePinInfo.Label = dictionary.Text("DevA_sId_160922_145806");
                        method = AutentificateionMethod.NetworkEmergencyCode;
                        break;
                    default:
                        break;
                }
                // WaitTime is in seconds, e.g. 90 shows 0:01:30. Stop before Start restarts the
                // one-second interval, so a new callback resets the countdown instead of adding a
                // second one.
                if (sr.WaitTime > 0)
                {
                    ShowWaitTime(sr.WaitTime);
                    waitTimeLeft = sr.WaitTime;
                    timer1.Stop();
                    timer1.Start();
                }
                else
                {
                    timer1.Stop();
                    // Passing true enables OK right away, before the entry has been validated;
                    // DoOk still checks it.
                    ShowPinInput(true);
                }

            }
            // The acknowledgement is sent even when sr is null.
            sendMessageToBo("SetPasswordPsk", serialNumber + ";Received");
        }

        private void ShowWaitTime(int waitTime)
        {
            // A TimeSpan built from seconds is formatted as h:mm:ss, e.g. 3725 becomes "1:02:05".
            // The text box is locked and reset to UNMODIFIED while waiting.
            this.labelWaitTime.Text = string.Format("{0} {1:h\\:mm\\:ss}", labelWaitTimeBaseText, new TimeSpan(0, 0, waitTime));
            this.sgTextBoxPsk.Enabled = false;
            this.sgTextBoxPsk.State = State.UNMODIFIED;
            this.labelWaitTime.Visible = true;
            cmdOk.Enabled = false;
        }

        /// <summary>
        /// true enables OK and false disables it; every call in this file passes true.
        /// </summary>
        private void ShowPinInput(bool failedPairing)
        {
            labelWaitTime.Text = "";
            sgTextBoxPsk.Enabled = true;
            sgTextBoxPsk.Focus();
            labelWaitTime.Visible = false;
            if (failedPairing)
            {
                cmdOk.Enabled = true;
            }
            else
            {
                cmdOk.Enabled = false;
            }
        }


        /// <summary>
        /// Null or empty input fails, and the rest is trimmed first. PSK needs five groups of four
        /// letters, any case, with optional single dashes, e.g. "abcd-EFGH-ijkl-MNOP-qrst" or
        /// twenty letters in a row. An access code needs 8 to 20 characters, and an emergency code
        /// exactly 20.
        /// </summary>
        private bool checkPin(string sPin)
        {
            if (string.IsNullOrEmpty(sPin))
                return false;
            sPin = sPin.Trim();
            bool b = false;
            switch (method)
            {
                case AutentificateionMethod.PSK:
                    b = Regex.IsMatch(sPin, @"^[A-Z]{4}-?[A-Z]{4}-?[A-Z]{4}-?[A-Z]{4}-?[A-Z]{4}$", RegexOptions.IgnoreCase);
                    break;
                case AutentificateionMethod.NetworkAccessCode:
                    b = sPin.Length >= 8 && (sPin.Length <= 20);
                    break;
                case AutentificateionMethod.NetworkEmergencyCode:
                    b = sPin.Length == 20;
                    break;
                default:
                    break;
            }
            return b;
        }

        private void cmdOk_Click(object sender, System.EventArgs e)
        {
            DoOk();
        }
        /// <summary>
        /// OK is disabled before the check. If the check fails, it stays off until the next
        /// ValueChanged enables it. On success the message is "serial;method;value", with the
        /// method as its enum name and the value trimmed, and then the panel asks to close.
        /// </summary>
        private void DoOk()
        {
            this.cmdOk.Enabled = false;
            if (checkPin(sgTextBoxPsk.CurrentValue))
            {
                sendMessageToBo("SetPasswordPsk", string.Format("{0};{1};{2}", serialNumber, method, sgTextBoxPsk.CurrentValue.Trim()));
                closeUIRequest();
            }
        }

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            // The cancel notice names the current mode, e.g. "Canceled_NetworkAccessCode".
            sendMessageToBo("SetPasswordPsk", serialNumber + ";Canceled_" + method.ToString());
            closeUIRequest();
        }

        private void sgTextBoxPsk_ValueChanged(object sender, EventArgs e)
        {
            // Re-validated on every change: a valid entry gets the QUESTION marker and enables OK,
            // and an invalid one gets ERROR and disables it.
            if (checkPin(sgTextBoxPsk.CurrentValue))
            {
                sgTextBoxPsk.State = State.QUESTION;
                cmdOk.Enabled = true;
            }
            else
            {
                sgTextBoxPsk.State = State.ERROR;
                cmdOk.Enabled = false;
            }
        }

        protected override int addFdtAxPrepareToRelease()
        {
            // Sent on every release, including after an Ok or Cancel message was already sent.
            sendMessageToBo("SetPasswordPsk", serialNumber + ";Closed_" + method.ToString());
            return base.addFdtAxPrepareToRelease();
        }

        private void sgTextBoxPsk_KeyPressed(object sender, KeyPressEventArgs e)
        {
            // Enter in the text box submits through the same checked path as the OK button.
            if (e.KeyChar == '\r')
            {
                DoOk();
            }
        }

        private void cmdOk_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                DoOk();
            }
        }

        private void PasswordPsk_Paint(object sender, PaintEventArgs e)
        {
            // The Focused test and the cleared flag limit this to a single focus grab on the first
            // paint.
            if (!Focused && this.bFirstTime)
            {
                this.bFirstTime = false;
                this.Focus();
            }
        }


        private void timer1_Tick(object sender, EventArgs e)
        {
            // Counts down one second per tick and refreshes the label. At zero it stops the timer,
            // clamps the value and brings the input back.
            waitTimeLeft--;
            ShowWaitTime(waitTimeLeft);
            if (waitTimeLeft <= 0)
            {
                timer1.Stop();
                waitTimeLeft = 0;
                ShowPinInput(true);
            }
        }

        private void linkEmergencyCode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Switches to emergency-code mode locally, with no round trip to the business object.
            // The typed value is kept but is not re-validated until the next edit, which then
            // requires exactly 20 characters.
            this.method = AutentificateionMethod.NetworkEmergencyCode;
            this.sgTextBoxPsk.Label = dictionary.Text("DevE_sId_180810_114438");
            this.sgLabelHd.Label = dictionary.Text("DevA_sId_160922_145806");
            this.labelWaitTime.Text = labelWaitTimeBaseText;
            labelWaitTime.Visible = false;
            this.sgNotePinInfo.Label = dictionary.Text("DevF_sId_241120_105632");
            this.linkEmergencyCode.Visible = false;
        }

        #endregion
        /// <summary>
        /// Mirrors CsrPasswordPsk.AutentificateionMethod, mapped case by case in setMessageData.
        /// Its names also appear in the outgoing messages.
        /// </summary>
        private enum AutentificateionMethod { PSK, NetworkAccessCode, NetworkEmergencyCode };

        private enum imgState_e { unmodified, modified, question, error };

        #endregion

        #region private data

        /// <summary>
        /// Set in addFdtAxInit and cleared by the first Paint that focuses the control.
        /// </summary>
        private bool bFirstTime;

        private string serialNumber;

        /// <summary>
        /// Chooses the checkPin rule and the mode name sent in the messages. It defaults to PSK.
        /// </summary>
        private AutentificateionMethod method;
        private string labelWaitTimeBaseText;
        /// <summary>
        /// Seconds left in the current wait; only timer1_Tick decrements it.
        /// </summary>
        private int waitTimeLeft;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageListEditState;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelHd;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNotePinInfo;
        private System.Windows.Forms.Button cmdOk;
        private System.Windows.Forms.Label labelWaitTime;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.LinkLabel linkEmergencyCode;
        private System.Windows.Forms.Button cmdShowPlainText;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxPsk;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button cmdCancel;

        #endregion

        private void cmdShowPlainText_MouseDown(object sender, MouseEventArgs e)
        {
            // Reveal works only while the button is held. MouseUp and MouseLeave both restore
            // PASSWORD, and RecalcLayout follows each format change so the box redraws.
            sgTextBoxPsk.Format = Format.TEXT;
            sgTextBoxPsk.RecalcLayout();
        }

        private void cmdShowPlainText_MouseUp(object sender, MouseEventArgs e)
        {
            // The guard avoids an extra relayout when the text is already masked.
            if (sgTextBoxPsk.Format != Format.PASSWORD)
            {
                sgTextBoxPsk.Format = Format.PASSWORD;
                sgTextBoxPsk.RecalcLayout();
            }
        }

        private void cmdShowPlainText_MouseLeave(object sender, EventArgs e)
        {
            if (sgTextBoxPsk.Format != Format.PASSWORD)
            {
                sgTextBoxPsk.Format = Format.PASSWORD;
                sgTextBoxPsk.RecalcLayout();
            }
        }

        private void cmdShowPlainText_Click(object sender, EventArgs e)
        {

        }

    }
}
