/*
 * Shows one row of a sensor-status list: a name, an error code, an optional message and a status
 * icon with a tooltip. The designer code builds and places the child controls, and the public
 * properties then write straight into them. Each label's Click is forwarded to the row's own
 * OnClick. Symbol picks the icon from embedded resources and, for the device states 1 to 5, also
 * sets the colour of the error label; the getter returns the stored integer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;


namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List
{
	/// <summary>
	/// Summary description for DiagListItemSensorStatus.
	/// </summary>
	public class DiagListItemSensorStatus : ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List.ExListItemBase
	{
        /// <summary>
        /// Error code label. ErrorText shows it only for non-empty text, and Symbol switches its
        /// fore colour between black and red.
        /// </summary>
        private System.Windows.Forms.Label labelError;

        /// <summary>
        /// Last value assigned through Symbol. It is kept even when the value matches no case, so
        /// the getter can report a number that changed nothing on screen.
        /// </summary>
        private int symbol;
        private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel labelName;

        private System.Windows.Forms.PictureBox statusIcon;
        private System.Windows.Forms.Label labelMessage;
        /// <summary>
        /// Created on the components container, so disposing that container also disposes the
        /// tooltip.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTipForIcon;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitializeComponent must run first because every property below writes into controls it
        /// creates.
        /// </summary>
        public DiagListItemSensorStatus()
        {
            // Diese Anforderung ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
            // Assigning the field skips the Symbol setter, so the icon keeps its designer image
            // and stays visible until Symbol is set.
            symbol = 0;
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// Disposes the container that owns the tooltip before the base control releases
				// its own children.
				if (components != null) 
				{
					components.Dispose();
				}
			}
            base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DiagListItemSensorStatus));
            this.labelName = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel();
            this.statusIcon = new System.Windows.Forms.PictureBox();
            this.labelError = new System.Windows.Forms.Label();
            this.labelMessage = new System.Windows.Forms.Label();
            this.toolTipForIcon = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelName.BackColor = System.Drawing.Color.Transparent;
            this.labelName.Location = new System.Drawing.Point(12, 7);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(330, 16);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "name";
            this.labelName.Click += new System.EventHandler(this.labelName_Click);
            // 
            // statusIcon
            // 
            this.statusIcon.BackColor = System.Drawing.Color.Transparent;
            this.statusIcon.Image = ((System.Drawing.Image)(resources.GetObject("statusIcon.Image")));
            this.statusIcon.Location = new System.Drawing.Point(144, 6);
            this.statusIcon.Name = "statusIcon";
            this.statusIcon.Size = new System.Drawing.Size(18, 18);
            this.statusIcon.TabIndex = 1;
            this.statusIcon.TabStop = false;
            // 
            // labelError
            // 
            this.labelError.AutoSize = true;
            this.labelError.BackColor = System.Drawing.Color.Transparent;
            this.labelError.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelError.Location = new System.Drawing.Point(168, 7);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(37, 16);
            this.labelError.TabIndex = 2;
            this.labelError.Text = "E1398";
            this.labelError.Click += new System.EventHandler(this.labelError_Click);
            // 
            // labelMessage
            // 
            this.labelMessage.AutoSize = true;
            this.labelMessage.BackColor = System.Drawing.Color.Transparent;
            this.labelMessage.Location = new System.Drawing.Point(264, 6);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(71, 16);
            this.labelMessage.TabIndex = 3;
            this.labelMessage.Text = "message text";
            this.labelMessage.Visible = false;
            this.labelMessage.Click += new System.EventHandler(this.labelMessage_Click);
            // 
            // DiagListItemSensorStatus
            // 
            this.Controls.Add(this.statusIcon);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.labelName);
            this.Name = "DiagListItemSensorStatus";
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.labelError, 0);
            this.Controls.SetChildIndex(this.labelMessage, 0);
            this.Controls.SetChildIndex(this.statusIcon, 0);
            this.ResumeLayout(false);

        }
		#endregion

        private void labelName_Click(object sender, System.EventArgs e)
        {
            // Treats a click on the name label as a click on the row itself by calling the base
            // class's OnClick; the status icon has no such handler, so clicks on it are not
            // forwarded.
            base.OnClick( e );
        }

        private void labelError_Click(object sender, System.EventArgs e)
        {
            // Same forwarding for the error code label.
            base.OnClick( e );
        }

        private void labelMessage_Click(object sender, System.EventArgs e)
        {
            // Same forwarding for the message label.
            base.OnClick( e );
        }
        #region public Properties
        /// <summary>
        /// Passes straight through to the name label; reading returns whatever that label currently
        /// shows.
        /// </summary>
        public string LabelText
        {
            set
            {
                labelName.Text = value;
            }

            get
            {
                return this.labelName.Text;
            }
        }

        public string ErrorText
        {
            set
            {
                labelError.Text = value;
                // Only the exact empty string hides the label; null does not equal "" and leaves
                // it visible.
                if (value == "")
                {
                    labelError.Visible = false;
                }
                else
                {
                    labelError.Visible = true;
                }
            }
            get
            {
                return this.labelError.Text;
            }
        }

        /// <summary>
        /// Values 0 to 5 are device states and 10 to 15 are signal-strength steps. Any other value
        /// only updates the stored field and leaves the icon and colour as they were.
        /// </summary>
        public int Symbol
        {
            set
            {
                symbol = value;
                switch (symbol)
                {
                    case 0:
                        // State 0 hides the icon and resets the error colour to black.
                        labelError.ForeColor = Color.Black;
                        statusIcon.Visible = false;
                        break;
                    case 1:
                        labelError.ForeColor = Color.Black;
                        // Each set loads a fresh image from the named resource embedded in this
                        // assembly. The name must match the manifest resource name exactly, or no
                        // stream is found.
                        statusIcon.Image =
                            System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly( ).
                                                             GetManifestResourceStream( "ExListControl.deviceStat_1.gif" ) );
                        statusIcon.Visible = true;
                        break;
                    case 2:
                        labelError.ForeColor = Color.Black;
                        statusIcon.Image =
                            System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly( ).
                                                             GetManifestResourceStream( "ExListControl.deviceStat_2.gif" ) );
                        statusIcon.Visible = true;
                        break;
                    case 3:
                        // States 3 to 5 paint the error code red, while states 1 and 2 paint it
                        // black.
                        labelError.ForeColor = Color.Red;
                        statusIcon.Image =
                            System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly( ).
                                                             GetManifestResourceStream( "ExListControl.deviceStat_3.gif" ) );
                        statusIcon.Visible = true;
                        break;
                    case 4:
                        labelError.ForeColor = Color.Red;
                        statusIcon.Image =
                            System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly( ).
                                                             GetManifestResourceStream( "ExListControl.deviceStat_4.gif" ) );
                        statusIcon.Visible = true;
                        break;
                    case 5:
                        labelError.ForeColor = Color.Red;
                        statusIcon.Image =
                            System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly( ).
                                                             GetManifestResourceStream( "ExListControl.deviceStat_5.gif" ) );
                        statusIcon.Visible = true;
                        break;
                    #region Symbol Kommunikatonsstärke
                    case 10:
                        // Signal-strength cases only swap the icon. The error label keeps whatever
                        // colour an earlier device state gave it, for example red after Symbol = 4
                        // followed by Symbol = 12.
                        statusIcon.Image =
                            System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly( ).
                                                             GetManifestResourceStream( "ExListControl.signal-0.png" ) );
                        statusIcon.Visible = true;
                        break;
                    case 11:
                        statusIcon.Image =
                            System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly( ).
                                                             GetManifestResourceStream( "ExListControl.signal-1.png" ) );
                        statusIcon.Visible = true;
                        break;
                    case 12:
                        statusIcon.Image =
                            System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly( ).
                                                             GetManifestResourceStream( "ExListControl.signal-2.png" ) );
                        statusIcon.Visible = true;
                        break;
                    case 13:
                        statusIcon.Image =
                            System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly( ).
                                                             GetManifestResourceStream( "ExListControl.signal-3.png" ) );
                        statusIcon.Visible = true;
                        break;
                    case 14:
                        statusIcon.Image =
                            System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly( ).
                                                             GetManifestResourceStream( "ExListControl.signal-4.png" ) );
                        statusIcon.Visible = true;
                        break;
                    case 15:
                        statusIcon.Image =
                            System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly( ).
                                                             GetManifestResourceStream( "ExListControl.signal-5.png" ) );
                        statusIcon.Visible = true;
                        break;
                    #endregion
                }
            }
            get
            {
                return symbol;
            }
        }

        /// <summary>
        /// Only replaces the text. The label starts hidden and this setter never makes it visible.
        /// </summary>
        public string MessageText
        {
            set
            {
                labelMessage.Text = value;
            }

            get
            {
                return this.labelMessage.Text;
            }
        }

		/// <summary>
		/// The text is registered against the status icon, so it pops up when hovering the icon;
		/// reading returns the text currently registered for it.
		/// </summary>
		public string SymbolTooltip
		{
			set
			{
				this.toolTipForIcon.SetToolTip(this.statusIcon, value);
			}

			get
			{
				return this.toolTipForIcon.GetToolTip(this.statusIcon);
			}
		}
        #endregion
    }
}
