/*
 * Runs the Bluetooth pairing dialog that asks for a device PIN, or after switching a longer
 * recovery code, and reports each outcome to the backend. addFdtAxInit fetches the starting state
 * with "GetCsrBlePinData", and serviceCallback passes later blePin job results to setMessageData.
 * setMessageData sets the mode and required code length, refreshes the texts through SetTexte,
 * fills the device fields, and starts or ends a lockout countdown driven by a one-second timer.
 * Each edit is checked by length in checkPin, and OK or Enter sends the code through DoOk. Every
 * outgoing "SetBlePin" message is prefixed with the stored serial number.
 */
using System;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
	/// <summary>
	/// Summary description for BlePin.
	/// </summary>
	public class BlePin : FdtControlBase
	{
        /// <summary>
        /// Set true only at the end of addFdtAxInit and cleared by the first paint that follows, so
        /// focus is taken once.
        /// </summary>
        private bool bFirstTime;

        private Button cmdOk;
		private Button cmdCancel;
        private Label labelPinState;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelHd;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxPin;
        private Label labelHdInfo;
        private Label labelWaitTime;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNotePinInfo;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxTag;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxSnr;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxDevName;
		private System.Windows.Forms.Timer timer1;
		/// <summary>
		/// Remaining lockout seconds, loaded from the device's wait time and lowered by one on each
		/// timer tick.
		/// </summary>
		private int waitTimeLeft;
		/// <summary>
		/// Required trimmed length of the entered code: 4, 6 or 10 depending on the mode, as
		/// compared in checkPin.
		/// </summary>
		private int pinLength;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNotePinInfo1;
        /// <summary>
        /// Holds the serial number from the last applied message and prefixes every SetBlePin
        /// message; while null, C# concatenation turns it into an empty prefix.
        /// </summary>
        private string serialNumberNumeric;
        private LinkLabel linkPuk;
        private Mode mode;
        /// <summary>
        /// setMessageData maps incoming mode strings onto these members by their exact names.
        /// </summary>
        private enum Mode { PlicscomPin4Digits = 0, PlicscomPin6Digits = 1, Pin = 2, Puk = 3 }

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Starts in 4-digit mode, so a dialog that never receives usable data checks for 4
		/// characters.
		/// </summary>
		public BlePin()
		{
			InitializeComponent();

			pinLength = 4;
            mode = BlePin.Mode.PlicscomPin4Digits;

			// The timer is created here rather than in InitializeComponent and only runs while a
			// lockout countdown is active.
			this.timer1 = new System.Windows.Forms.Timer();
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			this.timer1.Interval = 1000;
			waitTimeLeft = 0;
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			// Detach from events to avoid cyclic calls
			this.timer1.Tick -= new System.EventHandler(this.timer1_Tick);
			
			// Dispose
			if( disposing )
			{
				if(components != null)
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
            this.cmdOk = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.labelPinState = new System.Windows.Forms.Label();
            this.labelWaitTime = new System.Windows.Forms.Label();
            this.sgLabelHd = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgTextBoxPin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.labelHdInfo = new System.Windows.Forms.Label();
            this.sgNotePinInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgTextBoxTag = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxSnr = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxDevName = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgNotePinInfo1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.linkPuk = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // cmdOk
            // 
            this.cmdOk.Enabled = false;
            this.cmdOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdOk.Location = new System.Drawing.Point(514, 350);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(104, 22);
            this.cmdOk.TabIndex = 2;
            this.cmdOk.Text = "Anmelden";
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            this.cmdOk.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmdOk_KeyPress);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdCancel.Location = new System.Drawing.Point(712, 528);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(104, 24);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = "Abbrechen";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // labelPinState
            // 
            this.labelPinState.ForeColor = System.Drawing.Color.Red;
            this.labelPinState.Location = new System.Drawing.Point(80, 390);
            this.labelPinState.Name = "labelPinState";
            this.labelPinState.Size = new System.Drawing.Size(464, 16);
            this.labelPinState.TabIndex = 4;
            this.labelPinState.Text = "falsche pin";
            this.labelPinState.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelWaitTime
            // 
            this.labelWaitTime.ForeColor = System.Drawing.Color.Red;
            this.labelWaitTime.Location = new System.Drawing.Point(72, 414);
            this.labelWaitTime.Name = "labelWaitTime";
            this.labelWaitTime.Size = new System.Drawing.Size(512, 16);
            this.labelWaitTime.TabIndex = 5;
            this.labelWaitTime.Text = "wartezeit bis zum nächsten Versuch:";
            this.labelWaitTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // sgLabelHd
            // 
            this.sgLabelHd.BlockNo = null;
            this.sgLabelHd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHd.HelpLink = null;
            this.sgLabelHd.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgLabelHd.Label = "authentifizierung";
            this.sgLabelHd.LeadingIconName = null;
            this.sgLabelHd.Location = new System.Drawing.Point(32, 24);
            this.sgLabelHd.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelHd.MeasValueStatusSymbolInfo = "";
            this.sgLabelHd.Name = "sgLabelHd";
            this.sgLabelHd.Size = new System.Drawing.Size(520, 24);
            this.sgLabelHd.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgLabelHd.TabIndex = 9;
            this.sgLabelHd.TabStop = false;
            this.sgLabelHd.ToolTip = null;
            this.sgLabelHd.ToolTipStatus = null;
            // 
            // sgTextBoxPin
            // 
            this.sgTextBoxPin.BlockNo = null;
            this.sgTextBoxPin.CurrentUnit = null;
            this.sgTextBoxPin.CurrentValue = null;
            this.sgTextBoxPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgTextBoxPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxPin.FormatInfo = ((short)(4));
            this.sgTextBoxPin.HelpLink = null;
            this.sgTextBoxPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxPin.Label = "pin";
            this.sgTextBoxPin.Location = new System.Drawing.Point(51, 350);
            this.sgTextBoxPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxPin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPin.Name = "sgTextBoxPin";
            this.sgTextBoxPin.Readonly = false;
            this.sgTextBoxPin.Size = new System.Drawing.Size(557, 24);
            this.sgTextBoxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxPin.TabIndex = 0;
            this.sgTextBoxPin.ToolTip = null;
            this.sgTextBoxPin.ToolTipStatus = null;
            this.sgTextBoxPin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxPin.ValueChanged += new System.EventHandler(this.sgTextBoxPin_ValueChanged);
            this.sgTextBoxPin.KeyPressed += new System.Windows.Forms.KeyPressEventHandler(this.sgTextBoxPin_KeyPressed);
            // 
            // labelHdInfo
            // 
            this.labelHdInfo.Location = new System.Drawing.Point(48, 64);
            this.labelHdInfo.Name = "labelHdInfo";
            this.labelHdInfo.Size = new System.Drawing.Size(672, 64);
            this.labelHdInfo.TabIndex = 13;
            this.labelHdInfo.Text = "zugangscode für bluetooth-Verbindung eingeben.";
            // 
            // sgNotePinInfo
            // 
            this.sgNotePinInfo.BlockNo = null;
            this.sgNotePinInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Undefined;
            this.sgNotePinInfo.HelpLink = null;
            this.sgNotePinInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgNotePinInfo.Label = "geben Sie Ihre 4-stellige PIN ein, die auch für das Sperren bzw. Freigeben der Bed" +
    "ienung des Sensors verwendet wird.";
            this.sgNotePinInfo.Location = new System.Drawing.Point(48, 280);
            this.sgNotePinInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNotePinInfo.MeasValueStatusSymbolInfo = "";
            this.sgNotePinInfo.Name = "sgNotePinInfo";
            this.sgNotePinInfo.Size = new System.Drawing.Size(672, 56);
            this.sgNotePinInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgNotePinInfo.TabIndex = 14;
            this.sgNotePinInfo.TabStop = false;
            this.sgNotePinInfo.ToolTip = null;
            this.sgNotePinInfo.ToolTipStatus = null;
            // 
            // sgTextBoxTag
            // 
            this.sgTextBoxTag.BlockNo = null;
            this.sgTextBoxTag.CurrentUnit = null;
            this.sgTextBoxTag.CurrentValue = null;
            this.sgTextBoxTag.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgTextBoxTag.Enabled = false;
            this.sgTextBoxTag.Format = ZALVAREN.EddDtmSuite.sgControls.Format.UTF8;
            this.sgTextBoxTag.FormatInfo = ((short)(0));
            this.sgTextBoxTag.HelpLink = null;
            this.sgTextBoxTag.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxTag.Label = "geräte-tag";
            this.sgTextBoxTag.Location = new System.Drawing.Point(48, 176);
            this.sgTextBoxTag.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxTag.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxTag.Name = "sgTextBoxTag";
            this.sgTextBoxTag.Readonly = false;
            this.sgTextBoxTag.Size = new System.Drawing.Size(560, 24);
            this.sgTextBoxTag.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxTag.TabIndex = 5;
            this.sgTextBoxTag.TabStop = false;
            this.sgTextBoxTag.ToolTip = null;
            this.sgTextBoxTag.ToolTipStatus = null;
            this.sgTextBoxTag.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxTag.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxSnr
            // 
            this.sgTextBoxSnr.BlockNo = null;
            this.sgTextBoxSnr.CurrentUnit = null;
            this.sgTextBoxSnr.CurrentValue = null;
            this.sgTextBoxSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgTextBoxSnr.Enabled = false;
            this.sgTextBoxSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.UTF8;
            this.sgTextBoxSnr.FormatInfo = ((short)(0));
            this.sgTextBoxSnr.HelpLink = null;
            this.sgTextBoxSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxSnr.Label = "seriennummer";
            this.sgTextBoxSnr.Location = new System.Drawing.Point(48, 216);
            this.sgTextBoxSnr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxSnr.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxSnr.Name = "sgTextBoxSnr";
            this.sgTextBoxSnr.Readonly = false;
            this.sgTextBoxSnr.Size = new System.Drawing.Size(560, 24);
            this.sgTextBoxSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxSnr.TabIndex = 6;
            this.sgTextBoxSnr.TabStop = false;
            this.sgTextBoxSnr.ToolTip = null;
            this.sgTextBoxSnr.ToolTipStatus = null;
            this.sgTextBoxSnr.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxSnr.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxDevName
            // 
            this.sgTextBoxDevName.BlockNo = null;
            this.sgTextBoxDevName.CurrentUnit = null;
            this.sgTextBoxDevName.CurrentValue = null;
            this.sgTextBoxDevName.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgTextBoxDevName.Enabled = false;
            this.sgTextBoxDevName.Format = ZALVAREN.EddDtmSuite.sgControls.Format.UTF8;
            this.sgTextBoxDevName.FormatInfo = ((short)(0));
            this.sgTextBoxDevName.HelpLink = null;
            this.sgTextBoxDevName.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxDevName.Label = "gerätename";
            this.sgTextBoxDevName.Location = new System.Drawing.Point(48, 136);
            this.sgTextBoxDevName.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxDevName.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDevName.Name = "sgTextBoxDevName";
            this.sgTextBoxDevName.Readonly = false;
            this.sgTextBoxDevName.Size = new System.Drawing.Size(560, 24);
            this.sgTextBoxDevName.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxDevName.TabIndex = 4;
            this.sgTextBoxDevName.TabStop = false;
            this.sgTextBoxDevName.ToolTip = null;
            this.sgTextBoxDevName.ToolTipStatus = null;
            this.sgTextBoxDevName.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxDevName.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgNotePinInfo1
            // 
            this.sgNotePinInfo1.BlockNo = null;
            this.sgNotePinInfo1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Undefined;
            this.sgNotePinInfo1.HelpLink = null;
            this.sgNotePinInfo1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgNotePinInfo1.Label = "beachten sie, dass die ab werk voreingestellte PIN \"0000\" zuvor geändert werden " +
    "muss....";
            this.sgNotePinInfo1.Location = new System.Drawing.Point(48, 438);
            this.sgNotePinInfo1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNotePinInfo1.MeasValueStatusSymbolInfo = "";
            this.sgNotePinInfo1.Name = "sgNotePinInfo1";
            this.sgNotePinInfo1.Size = new System.Drawing.Size(624, 56);
            this.sgNotePinInfo1.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgNotePinInfo1.TabIndex = 15;
            this.sgNotePinInfo1.TabStop = false;
            this.sgNotePinInfo1.ToolTip = null;
            this.sgNotePinInfo1.ToolTipStatus = null;
            // 
            // linkPuk
            // 
            this.linkPuk.AutoSize = true;
            this.linkPuk.Location = new System.Drawing.Point(80, 464);
            this.linkPuk.Name = "linkPuk";
            this.linkPuk.Size = new System.Drawing.Size(176, 13);
            this.linkPuk.TabIndex = 16;
            this.linkPuk.TabStop = true;
            this.linkPuk.Text = "bluetooth zugangscode vergessen?";
            this.linkPuk.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkPuk_LinkClicked);
            // 
            // BlePin
            // 
            this.Controls.Add(this.linkPuk);
            this.Controls.Add(this.sgNotePinInfo1);
            this.Controls.Add(this.sgTextBoxDevName);
            this.Controls.Add(this.sgTextBoxSnr);
            this.Controls.Add(this.sgTextBoxTag);
            this.Controls.Add(this.sgNotePinInfo);
            this.Controls.Add(this.labelHdInfo);
            this.Controls.Add(this.sgLabelHd);
            this.Controls.Add(this.labelWaitTime);
            this.Controls.Add(this.labelPinState);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.sgTextBoxPin);
            this.Name = "BlePin";
            this.Size = new System.Drawing.Size(848, 584);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.BlePin_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// SetTexte runs first with the default 4-digit mode, and setMessageData calls it again
		/// once the real mode is known.
		/// </summary>
		protected override bool addFdtAxInit()
		{
            // set text resources
            SetTexte();
            // These texts are the same in every mode, so SetTexte never sets them.
            sgTextBoxDevName.Label = dictionary.Text("28");
            sgTextBoxTag.Label = dictionary.Text("6052");
            sgTextBoxSnr.Label = dictionary.Text("1099");
            cmdCancel.Text = dictionary.Text("12");
            cmdOk.Text = dictionary.Text("Chris_sId_170504_131354");

            sgTextBoxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            // The input starts without a failure notice, and OK stays disabled until a valid
            // length is entered.
            ShowPinInput(false);
			
            // The initial state is fetched from the backend. Data that cannot be deserialised is
            // ignored, and the dialog stays in 4-digit mode with input hidden until a callback
            // arrives.
            string sResult = sendMessageToBoString("GetCsrBlePinData", "");
            try
            {
                CsrBlePin csrResult = CsrBlePin.DeSerialize(sResult);
				setMessageData(csrResult);
            }
            catch (Exception) {}
            // Set last, so the first paint after initialisation moves focus to the control.
            bFirstTime = true;
           
			return true;
		}

		protected override void serviceCallback(string messageType, string messageData)
		{
			// Progress callbacks are ignored. Only BlePin job results with string data update the
			// dialog.
			if (messageType == "ServiceCallbackProgress") return;
			if (messageType == "ServiceCallback")
			{
				// A null result, a job type other than blePin, or specific data that is not a
				// string leaves the dialog unchanged.
				CommServiceResult commServiceResult = CommServiceResult.DeSerialize(messageData);
				if (commServiceResult != null)
				{
					// The job type arrives as text and is compared against the enum member's name.
					if (commServiceResult.JobType == CommJob.JobTypes.blePin.ToString())
					{
                        System.Diagnostics.Debug.WriteLine("PIN serviceCallback " + messageData);
						if (commServiceResult.SpecificData is String)
						{
                            CsrBlePin csrResult = CsrBlePin.DeSerialize((String)commServiceResult.SpecificData);
							setMessageData(csrResult);
						}
					}
				}
			}
		}

        /// <summary>
        /// Picks the heading, input label, failure text and notes for the current mode; the 6-digit
        /// and Pin cases set identical texts.
        /// </summary>
        private void SetTexte()
        {
            switch (mode)
            {
                case Mode.PlicscomPin4Digits:
                    sgLabelHd.Label = dictionary.Text("Alex_sId_151222_113957");
                    labelHdInfo.Text = "";
                    sgTextBoxPin.Label = dictionary.Text("4337");
                    labelPinState.Text = dictionary.Text("alex_sId_270");
                    labelWaitTime.Text = dictionary.Text("Alex_sId_160113_111048");
                    sgNotePinInfo.Label = dictionary.Text("Alex_sId_151223_113626");
                    sgNotePinInfo1.Label = dictionary.Text("MillerA_sId_180222_081435");
                    break;
                case Mode.PlicscomPin6Digits:
                    sgLabelHd.Label = dictionary.Text("Alex_sId_151222_113957");
                    labelHdInfo.Text = "";
                    sgTextBoxPin.Label = dictionary.Text("Alex_sId_160830_133948");
                    labelPinState.Text = dictionary.Text("Chris_sId_160923_082520");
                    labelWaitTime.Text = dictionary.Text("Alex_sId_160113_111048");
                    sgNotePinInfo.Label = dictionary.Text("Alex_sId_160922_145657");
                    linkPuk.Text = dictionary.Text("Alex_sId_160922_145725");
                    // No shown code makes this note visible again, so it stays hidden if a later
                    // message switches back to 4-digit mode.
                    sgNotePinInfo1.Visible = false;
                    break;
                case Mode.Pin:
                    sgLabelHd.Label = dictionary.Text("Alex_sId_151222_113957");
                    labelHdInfo.Text = "";
                    sgTextBoxPin.Label = dictionary.Text("Alex_sId_160830_133948");
                    labelPinState.Text = dictionary.Text("Chris_sId_160923_082520");
                    labelWaitTime.Text = dictionary.Text("Alex_sId_160113_111048");
                    sgNotePinInfo.Label = dictionary.Text("Alex_sId_160922_145657");
                    linkPuk.Text = dictionary.Text("Alex_sId_160922_145725");
                    sgNotePinInfo1.Visible = false;
                    break;
                case Mode.Puk:
                    sgLabelHd.Label = dictionary.Text("Alex_sId_160922_145806");
                    labelHdInfo.Text = dictionary.Text("Alex_sId_160922_145959");
                    sgTextBoxPin.Label = dictionary.Text("Alex_sId_160922_150113");
                    labelPinState.Text = dictionary.Text("Alex_sId_170321_074132");
                    labelWaitTime.Text = dictionary.Text("Alex_sId_160113_111048");
                    sgNotePinInfo.Label = dictionary.Text("Alex_sId_160922_150042");
                    sgNotePinInfo1.Visible = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Called from addFdtAxInit and serviceCallback; a null argument changes nothing.
        /// </summary>
        private void setMessageData(CsrBlePin sr)
		{
			if (sr != null)
			{
                // A mode string that is not recognised keeps the current mode and PIN length. The
                // texts are still refreshed.
                switch (sr.Mode)
                {
                    case "PlicscomPin4Digits":
                        mode = Mode.PlicscomPin4Digits;
                        linkPuk.Visible = false;
                        pinLength = 4;
                        break;
                    case "PlicscomPin6Digits":
                        mode = Mode.PlicscomPin6Digits;
                        linkPuk.Visible = true;
                        pinLength = 6;
                        break;
                    case "Pin":
                        mode = Mode.Pin;
                        linkPuk.Visible = true;
                        pinLength = 6;
                        break;
                    case "Puk":
                        mode = Mode.Puk;
                        linkPuk.Visible = false;
                        // The recovery code has 10 characters, while the PIN has 4 or 6. checkPin
                        // compares the trimmed length against this value.
                        pinLength = 10;
                        break;
                    default:
                        break;
                }
                SetTexte();
                
				if (sgTextBoxSnr != null)
				{
					// Data is applied only while no serial number is stored yet, or when it
					// matches the stored one. Any later message for another device leaves the
					// fields, timer and acknowledgement unchanged.
					if ((serialNumberNumeric == null) || (serialNumberNumeric == "") || (serialNumberNumeric == sr.SerialnumberForDisplay))
					{
						// An empty tag leaves the tag field with its previous value.
						if (sr.DeviceTag.Length > 0)
						{
							int i = sr.DeviceTag.IndexOf("(");
							// j only tests whether the last character is ")"; i is the first "(".
							// For "Level (LT01)" the value between them, "LT01", is shown. If
							// either bracket is missing, the whole tag is shown.
							int j = sr.DeviceTag.Substring(sr.DeviceTag.Length - 1).IndexOf(")");

							// Worked example: for "Level (LT01)" the length is 12 and i is 6, so
							// the substring starts at 7 and takes 12 - 1 - 7 = 4 characters.
							if ( (i >= 0) && (j >= 0) )
								sgTextBoxTag.CurrentValue = sr.DeviceTag.Substring(i + 1, sr.DeviceTag.Length - 1 - (i+1));
							else
								sgTextBoxTag.CurrentValue = sr.DeviceTag;
						}
						sgTextBoxDevName.CurrentValue = sr.DeviceName;
						sgTextBoxSnr.CurrentValue = sr.SerialnumberForDisplay;
						// The stored value is the raw serial number, while the display field gets
						// the display form.
						serialNumberNumeric = sr.Serialnumber;

						if (sr.PairingFailed)
						{
							if (sr.WaitTime > 0)
							{
								ShowWaitTime(sr.WaitTime);
								// The countdown is set from the device's wait time. The timer is
								// then restarted, so each new message begins a full one-second
								// tick instead of adding a second timer.
								waitTimeLeft = sr.WaitTime;
								timer1.Stop();
								timer1.Start();
							}
							else
							{
								// A pairing failure with no wait time stops any running countdown
								// and re-enables input at once. OK is enabled even on empty input,
								// but DoOk still checks the length.
								timer1.Stop();
								ShowPinInput(true);
							}
						}

						// Each applied message is acknowledged with "<serial>;Received". This
						// happens even when no pairing failure was reported.
						sendMessageToBo("SetBlePin", serialNumberNumeric + ";Received");
					}
				}

				// Acceptance is checked outside the serial-number test, so any accepted message
				// closes the dialog. In that case, Closed is sent with whatever serial number is
				// stored.
				if (sr.PairingAccepted)
				{
					sendMessageToBo("SetBlePin", serialNumberNumeric + ";Closed");
					closeUIRequest();
				}
			}
		}

		private void ShowWaitTime(int waitTime)
		{
			// Seconds are formatted as h:mm:ss. For example, 75 becomes "0:01:15".
			labelWaitTime.Text = String.Format(dictionary.Text("Alex_sId_160113_111048") + " {0:h\\:mm\\:ss}", new TimeSpan(0,0,waitTime));
			// Input and OK are blocked for as long as the lockout countdown runs.
			sgTextBoxPin.Enabled = false;
			// Resets any Valid or Error highlight left from earlier input.
			sgTextBoxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			labelWaitTime.Visible = true;
			labelPinState.Visible = true;
			cmdOk.Enabled = false;
		}

		private void ShowPinInput(bool failedPairing)
		{
			labelWaitTime.Text = "";
			sgTextBoxPin.Enabled = true;
			// Focus returns to the input so the user can type immediately after a lockout ends.
			sgTextBoxPin.Focus();
			labelWaitTime.Visible = false;
			if (failedPairing)
			{
				labelPinState.Visible = true;
				cmdOk.Enabled = true;
			}
			else
			{
				labelPinState.Visible = false;
				cmdOk.Enabled = false;
			}
		}

		private bool checkPin(String sPin)
		{
			// An empty or null value is always rejected, so OK stays disabled.
			if (String.IsNullOrEmpty(sPin)) return false;

			bool isNumeric = true;
			// Trimming lets " 4711 " pass in 4-digit mode, and DoOk sends the trimmed value.
			sPin = sPin.Trim();
			// Only the trimmed length is checked, despite the flag's name; the characters
			// themselves are never tested. For example, "12ab" is accepted in 4-digit mode.
			if (sPin.Length != pinLength) isNumeric = false;

			return isNumeric;
		}

		private void cmdOk_Click(object sender, System.EventArgs e)
        {
            DoOk();
        }

        private void DoOk()
        {
            // OK is disabled before validation. A rejected value therefore leaves it disabled
            // until the input changes again.
            cmdOk.Enabled = false;
            // Reached from the OK click and from Enter, whether pressed in the input or on the
            // button.
            if (checkPin(sgTextBoxPin.CurrentValue))
            {
                // Disabling the input stops further edits between sending the code and the close
                // request.
                sgTextBoxPin.Enabled = false;
                // The Puk tag is chosen from the current mode. Clicking the recovery link switches
                // to Puk mode before the value is entered.
                string sData = (mode == Mode.Puk) ? ";Puk" : ";Pin";
                sData += ";";
                // The message has the form "<serial>;Pin;<code>" or "<serial>;Puk;<code>", with
                // the code trimmed. For example, "123;Pin;4711".
                sendMessageToBo("SetBlePin", serialNumberNumeric + sData + sgTextBoxPin.CurrentValue.Trim());
                closeUIRequest();
            }
        }


        private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// If no message has been applied yet, the empty prefix makes this ";Canceled".
			sendMessageToBo("SetBlePin", serialNumberNumeric + ";Canceled");
			closeUIRequest();
		}

		private void sgTextBoxPin_ValueChanged(object sender, EventArgs e)
		{
			if (checkPin(sgTextBoxPin.CurrentValue))
			{
				// Focus moves to OK once the length matches, so a following Enter is handled by
				// cmdOk_KeyPress.
				sgTextBoxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Valid;
                cmdOk.Enabled = true;
                cmdOk.Focus();
			}
			else
			{
				sgTextBoxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Error;
				cmdOk.Enabled = false;
			}
			// The failure notice is hidden as soon as the user edits the input.
			labelPinState.Visible = false;
		}

		protected override int addFdtAxPrepareToRelease()
		{
			// The backend is told the dialog closed whenever it is released, including after
			// Cancel or OK have already sent their own message.
			sendMessageToBo("SetBlePin", serialNumberNumeric + ";Closed");

			return base.addFdtAxPrepareToRelease();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Counts down once per second. At zero, the input is re-enabled with the failure
			// notice still shown.
			waitTimeLeft--;
			// Worked example: with a wait time of 3, the ticks show 0:00:02, 0:00:01 and 0:00:00,
			// and the third tick restores the input.
			ShowWaitTime(waitTimeLeft);
			if (waitTimeLeft <= 0)
			{
			    timer1.Stop();
				waitTimeLeft = 0;
				ShowPinInput(true);
			}
		}

        private void linkPuk_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // In 6-digit mode, the link only shows an info box. In Pin mode, it switches the
            // dialog to recovery-code entry.
            if (mode == Mode.PlicscomPin6Digits)
            {
                context.VvoFdtInfoBox(dictionary.Text("BakerJ_sId_211208_115855"));
            }
            else
            {
                // The input is cleared before the mode changes, because a PIN value would
                // otherwise be checked against the 10-character length.
                sgTextBoxPin.CurrentValue = "";
                // Every mode other than 6-digit reaches this branch, including the initial 4-digit
                // mode when the link is still visible.
                mode = Mode.Puk;
                pinLength = 10;
                linkPuk.Visible = false;
                SetTexte();
            }
        }

        private void sgTextBoxPin_KeyPressed(object sender, KeyPressEventArgs e)
        {
            // Enter in the PIN box submits the value the same way a click on OK does.
            if (e.KeyChar == (char)Keys.Enter)
            {
                DoOk();
            }
        }

        private void BlePin_Paint(object sender, PaintEventArgs e)
        {
            // reached on the first paint
            if (!Focused && bFirstTime)
            {
                // Cleared before Focus is called, so later repaints do not take focus again.
                bFirstTime = false;
                // Set inital Focus
                Focus();
            }
        }

        private void cmdOk_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter on the OK button also runs the full length check in DoOk.
            if (e.KeyChar == (char)Keys.Enter)
            {
                DoOk();
            }
        }
    }
}
