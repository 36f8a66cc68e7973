/*
 * Runs a modal PIN dialog: authenticator state updates arrive through OnResult, and an encoded PIN
 * leaves through the OnPin event. Intermediate states show an animated indicator and keep OK
 * disabled. A pin-entry state enables OK, either at once or when a countdown timer runs out. A
 * Finished state shows the outcome, and only Success closes the dialog. When OK is pressed,
 * doButtonOkAction encodes the text using the two format flags stored from the last pin-entry
 * state, so until such a state arrives the flags stay false and numeric encoding is used.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ZALVAREN.Comtest.Properties;
using ZALVAREN.Cryptogrphy;

namespace ZALVAREN.Comtest
{
    public class FormAuthentication : Form
    {
        /// <summary>
        /// Counts intermediate updates; its parity selects which indicator image is shown.
        /// </summary>
        int online;
        /// <summary>
        /// Created on the first non-zero wait and reused for later waits.
        /// </summary>
        Timer delayTimer;
        /// <summary>
        /// Deadline in UTC; null when no wait is pending or the last wait has elapsed.
        /// </summary>
        DateTime? delayTargetTime;
        bool bASCIIFormat;
        bool bPlicscom;

        private System.ComponentModel.IContainer components = null;
        private Button buttonCancel;
        private Label labelInfo;
        private TextBox textBoxPin;
        private Button buttonOk;
        private Label label1;
        private PictureBox pictureBoxOnline;
        private Label labelWaittime;
        private Label labelResult;

        /// <summary>
        /// Raised with either one byte per typed character or four bytes holding a number.
        /// </summary>
        public event Action<byte[]> OnPin;

        public FormAuthentication()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Touches controls directly, so it must run on the form's UI thread.
        /// </summary>
        internal void OnResult(Authenticator.ResultData result)
        {
            switch (result.State)
            {
                case Authenticator.States.WaitingForUserPinEntry:
                    labelInfo.Text = "";
                    bASCIIFormat = result.bASCIIFormat;
                    bPlicscom = result.bPlicscom;
                    // A non-zero wait keeps OK disabled until the timer reaches the deadline.
                    if (result.WaitTime == 0)
                    {
                        buttonOk.Enabled = true;
                    }
                    else
                    {
                        StartDelayTimer(result.WaitTime);
                        buttonOk.Enabled = false;
                    }
                    pictureBoxOnline.Visible = false;
                    break;

                // Failed outcomes leave the dialog open with OK re-enabled so the user can try
                // again.
                case Authenticator.States.Finished:
                    pictureBoxOnline.Visible = false;
                    labelInfo.Text = "";
                    switch (result.Result)
                    {
                        case Authenticator.AuthenticationResult.Success:
                            labelResult.Text = "Success";
                            // Setting DialogResult before Close makes ShowDialog return OK to the
                            // caller.
                            DialogResult = DialogResult.OK;
                            Close();
                            break;

                        case Authenticator.AuthenticationResult.Failed:
                            labelResult.Text = "Wrong PIN";
                            buttonOk.Enabled = true;
                            break;

                        case Authenticator.AuthenticationResult.NoAuthenticationAvailable:
                            labelResult.Text = "No authentication available";
                            buttonOk.Enabled = true;
                            break;

                        case Authenticator.AuthenticationResult.AuthenticationSequenceError:
                            labelResult.Text = "Authentication sequence error";
                            buttonOk.Enabled = true;
                            break;

                        case Authenticator.AuthenticationResult.CommunicationError:
                            labelResult.Text = result.ErrorText;
                            // After a communication error OK stays disabled, and only Cancel is
                            // left.
                            buttonOk.Enabled = false;
                            break;
                    }
                    break;

                // Any state other than the two above counts as communication in progress.
                default:
                    labelInfo.Text = "Communicating ...";
                    pictureBoxOnline.Visible = true;
                    buttonOk.Enabled = false;
                    // Each intermediate state update swaps between two images, which animates the
                    // indicator. After an int wrap the remainder is 0 or -1, so the images still
                    // alternate.
                    online++;
                    if (online % 2 == 0)
                    {
                        pictureBoxOnline.Image = Resources.ps_online;
                    }
                    else
                    {
                        pictureBoxOnline.Image = Resources.ps_online2;
                    }
                    // Refresh repaints at once, so the image swap shows even when updates arrive
                    // in quick succession.
                    pictureBoxOnline.Refresh();
                    break;
            }
        }

        /// <summary>
        /// The delay is in seconds. The first tick comes after one second, so the countdown text
        /// first appears then.
        /// </summary>
        void StartDelayTimer(uint delay)
        {
            if (delayTimer == null)
            {
                delayTimer = new Timer();
                delayTimer.Tick += delayTimer_Tick;
            }
            // The deadline is kept in UTC and the remaining time is recomputed on every tick, so
            // slow ticks do not add up. Calling this again restarts the wait from the new delay.
            delayTargetTime = DateTime.UtcNow.AddSeconds(delay);
            delayTimer.Interval = 1000;
            delayTimer.Enabled = true;
        }
        /// <summary>
        /// Fires about once per second while a wait is pending.
        /// </summary>
        void delayTimer_Tick(Object sender, EventArgs e)
        {
            double? remaining = null;
            if (delayTargetTime != null)
            {
                remaining = ((DateTime)delayTargetTime).Subtract(DateTime.UtcNow).TotalSeconds;
            }

            // A missing deadline counts as an elapsed wait, so the button is re-enabled rather
            // than left locked.
            if ((remaining == null) || (remaining <= 0))
            {
                SetDelayText(0);
                delayTargetTime = null;
                delayTimer.Enabled = false;
                buttonOk.Enabled = true;
            }
            else
            {
                // For example, with a 30 second deadline the first tick sees about 29 seconds left
                // and shows "29 sec".
                SetDelayText((double)remaining);
            }
        }
        /// <summary>
        /// Zero or a negative value clears the label instead of showing "0 sec".
        /// </summary>
        void SetDelayText(double remaining)
        {
            if (remaining <= 0)
            {
                labelWaittime.Text = "";
            }
            else
            {
                // F0 rounds the remaining time, e.g. 4.6 seconds shows as "5 sec".
                labelWaittime.Text = String.Format("Waiting time until the next attempt: {0:F0} sec", remaining);
            }
        }

        /// <summary>
        /// The button's designer DialogResult is Cancel, so ShowDialog returns Cancel.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void textBoxPin_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            doButtonOkAction();
        }

        /// <summary>
        /// Builds the PIN bytes from the text box according to bASCIIFormat and bPlicscom, then
        /// either sends them through OnPin or reports a format error.
        /// </summary>
        private void doButtonOkAction()
        {
            bool isValid = true;
            String pinInput = textBoxPin.Text;
            // Stays empty only on invalid paths, and those paths never send it.
            byte[] pin = new byte[0];

            if (bASCIIFormat == true)
            {
                if (pinInput != "")
                {
                    pin = new byte[pinInput.Length];
                    char[] pinChar = pinInput.ToCharArray();
                    for (int i = 0; i < pin.Length; i++)
                    {
                        // The cast keeps only the low byte of each UTF-16 character, so characters
                        // above U+00FF lose their upper byte.
                        pin[i] = (byte)pinChar[i];
                    }

                    isValid = true;
                }
                else
                {
                    // An empty entry is rejected in text mode.
                    isValid = false;
                }
            }
            else
            {
                // Numeric mode: the text must parse as an unsigned 32-bit value, e.g. "1234" gives
                // 1234.
                uint iPin;
                // Empty text, negative numbers and values above 4294967295 fail here and produce
                // "Bad PIN format".
                isValid = uint.TryParse(pinInput, out iPin);

                if (isValid == true)
                {
                    // Only six-character numeric entries are hashed. The hash covers the
                    // characters as typed, not the parsed number.
                    if ((bPlicscom == true) && (pinInput.Length == 6))
                    {
                        byte[] array = new byte[pinInput.Length];

                        char[] ch = pinInput.ToCharArray();
                        for (int i = 0; i < array.Length; i++)
                        {
                            // uint.TryParse also accepts surrounding spaces and a leading plus
                            // sign, so a six-character entry such as "+12345" is hashed with those
                            // characters included.
                            array[i] = (byte)ch[i];
                        }

                        // Only the first two bytes of the SHA-256 digest are used below.
                        byte[] tmp = ZALVAREN.Cryptogrphy.CryptoTools.CreateSha256Hash(array);

                        // The first two hash bytes form a big-endian 16-bit value in 0..65535,
                        // e.g. 0x12 and 0x34 give 0x1234 = 4660. A zero result is replaced by 890,
                        // so the hashed PIN is never 0.
                        UInt32 timeout = (UInt32)(tmp[0] << 8) | tmp[1];

                        if (timeout == 0)
                        {
                            timeout = 890;
                        }

                        iPin = timeout;
                    }

                    ConvertUnion result = new ConvertUnion();
                    result.CompositeU32 = iPin;
                    // The device receives the union's bytes in Byte0..Byte3 order, whatever the
                    // numeric value was.
                    pin = new byte[4] { result.Byte0, result.Byte1, result.Byte2, result.Byte3 };
                }
            }

            if (isValid == true)
            {
                // With no subscriber nothing is sent, and OK stays enabled.
                if (OnPin != null)
                {
                    // OK stays disabled until the next result arrives, which prevents a second
                    // submission while one is in flight.
                    buttonOk.Enabled = false;
                    labelInfo.Text = "Communicating ...";
                    labelResult.Text = "";
                    OnPin(pin);
                }
            }
            else
            {
                // Nothing is sent in this case, and the OK button keeps its current state.
                labelResult.Text = "Bad PIN format";
            }
        }
        /// <summary>
        /// Replaces the designer placeholder texts "Waittime" and "Result" with empty labels before
        /// the dialog is shown.
        /// </summary>
        private void FormAuthentication_Load(object sender, EventArgs e)
        {
            labelWaittime.Text = "";
            labelResult.Text = "";
        }

        /// <summary>
        /// Disposes the designer container along with the form's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK starts disabled, so no PIN can be sent before the first pin-entry state. Enter
        /// triggers OK as the AcceptButton and Escape triggers Cancel as the CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAuthentication));
            this.buttonCancel = new Button();
            this.labelInfo = new Label();
            this.textBoxPin = new TextBox();
            this.buttonOk = new Button();
            this.label1 = new Label();
            this.pictureBoxOnline = new PictureBox();
            this.labelWaittime = new Label();
            this.labelResult = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOnline)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(233, 102);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(85, 27);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new Point(52, 107);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new Size(91, 13);
            this.labelInfo.TabIndex = 1;
            this.labelInfo.Text = "Communicating ...";
            // 
            // textBoxPin
            // 
            this.textBoxPin.Location = new Point(55, 16);
            this.textBoxPin.Name = "textBoxPin";
            this.textBoxPin.Size = new Size(57, 20);
            this.textBoxPin.TabIndex = 0;
            this.textBoxPin.KeyPress += new KeyPressEventHandler(this.textBoxPin_KeyPress);
            // 
            // buttonOk
            // 
            this.buttonOk.Enabled = false;
            this.buttonOk.Location = new Point(233, 70);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(85, 26);
            this.buttonOk.TabIndex = 3;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 19);
            this.label1.Name = "label1";
            this.label1.Size = new Size(25, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "PIN";
            // 
            // pictureBoxOnline
            // 
            this.pictureBoxOnline.Image = Resources.ps_online;
            this.pictureBoxOnline.Location = new Point(15, 107);
            this.pictureBoxOnline.Name = "pictureBoxOnline";
            this.pictureBoxOnline.Size = new Size(22, 22);
            this.pictureBoxOnline.TabIndex = 5;
            this.pictureBoxOnline.TabStop = false;
            // 
            // labelWaittime
            // 
            this.labelWaittime.AutoSize = true;
            this.labelWaittime.Location = new Point(12, 48);
            this.labelWaittime.Name = "labelWaittime";
            this.labelWaittime.Size = new Size(48, 13);
            this.labelWaittime.TabIndex = 6;
            this.labelWaittime.Text = "Waittime";
            // 
            // labelResult
            // 
            this.labelResult.AutoSize = true;
            this.labelResult.Location = new Point(129, 19);
            this.labelResult.Name = "labelResult";
            this.labelResult.Size = new Size(37, 13);
            this.labelResult.TabIndex = 7;
            this.labelResult.Text = "Result";
            // 
            // FormAuthentication
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(330, 139);
            this.Controls.Add(this.labelResult);
            this.Controls.Add(this.labelWaittime);
            this.Controls.Add(this.pictureBoxOnline);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.textBoxPin);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAuthentication";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Authentication";
            this.Load += new EventHandler(this.FormAuthentication_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOnline)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
