using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// Common properties for all 'sg*' controls
    /// </summary>
    public class sgBaseControl : System.Windows.Forms.UserControl
    {
        // Required designer variable.
        protected System.ComponentModel.IContainer components = null;

        /// <summary>
        /// When true, the label shows its full text without truncation, and callers size the
        /// control from requiredLabelHeight.
        /// </summary>
        protected bool useAutoLabelHeight = false;
        /// <summary>
        /// Height of fullLabel wrapped at the label width, refreshed on every TruncateLabel of the
        /// label.
        /// </summary>
        protected float requiredLabelHeight;
        private float originalFontSize;

        public delegate void HelpEventDelegate(object sender, string topic);
        public event HelpEventDelegate HelpEvent;

        /// <summary>
        /// Initializes the array of tab positions, depending on current size
        /// </summary>
        public static int[] GetTabPositions(int width, int height)
        {
            // Returns 22 stops, indices 0 to 21, using integer division. At 192x24: 0, 9, 19, 75,
            // 91, 96, 111, 114, 126, 132, 120, 156, 168, 176, 192, then the state stops. The list
            // is not ordered: index 10 lies left of 6 to 9.
            return new int[]
				{
					// Label positions
					0,  width/20,    width/10,    width/2-2*height/3-5, width/2-5,    width/2, 
					// Value positions
					width/2+5*width/64,  width/2+6*width/64,width/2+10*width/64,width/2+12*width/64, 5*width/8, 13*width/16,
					width-height,    width-height*2/3,  width, 
					// State position
					0,5*width/8+2, 13*width/16 +2, width - height+2,12 * width / 16, (12 * width / 16) + 2, width - 24
				};
        }

        #region controls

        protected System.Windows.Forms.Label label;
        protected System.Windows.Forms.PictureBox helpPicture = null;
        protected PictureBox statePicture = null;

        #endregion controls

        #region privVar

        //We will display this label text.
        protected string slabel;

        //If an explicit tooltip has been set, we'll show the full label as tooltip.
        protected string fullLabel;

        private Indent indent;

        // Text of the help lick (internal representation)
        private string helpLink = null;

        protected System.Windows.Forms.ToolTip toolTipControl;

        // Tooltip. Full text of label, if necessary.
        private string toolTip = null;

        // Tooltip for the state picture.
        private string toolTipStatus = null;

        // Current state
        private State state = State.Normal;

        // BlockNo
        protected String sBlockNo;

        // Analog value status symbol
        private string measValueStatusSymbolInfo = "";
        private MeasValueStatusSymbol measValueStatus = MeasValueStatusSymbol.NoSymbol;

        private int[] tabPositions;

        #endregion privVar

        #region constructor

        /// <summary>
        /// InitializeComponent must run first, because it creates toolTipControl, which
        /// TruncateLabel uses. Derived CreateAdditionalControls and RecalcLayout overrides run
        /// here, before the derived constructor body.
        /// </summary>
        public sgBaseControl()
        {
            InitializeComponent();
            CreateAdditionalControls();

            RecalcLayout();
        }

        #endregion constructors

        #region methods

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

        protected virtual void CreateAdditionalControls()
        {
            label = new System.Windows.Forms.Label();
            label.Location = new System.Drawing.Point(0, 3);
            label.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(label);

            // Help picture
            helpPicture = new System.Windows.Forms.PictureBox();
            helpPicture.Cursor = Cursors.Default;
            helpPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            helpPicture.Click += new System.EventHandler(helpPicture_Click);
            this.Controls.Add(helpPicture);
        }

        /// <summary>
        /// Recalculate the layout of current button, based on tab positions and indent settings
        /// </summary>
        public virtual void RecalcLayout()
        {
            // Tab stops must be rebuilt before any SetControlPosition call; SetControlPosition
            // throws while tabPositions is null.
            tabPositions = GetTabPositions(this.Width, this.Height);
            switch (this.Indent)
            {
                case Indent.Left:
                    // Left, Normal and Right start the label at tab 0, 1 or 2, all ending at tab
                    // 3. At width 192 this is 0, 9 or 19 px, ending at 75.
                    SetControlPosition(label, 0, 3);
                    break;
                case Indent.Normal:
                    SetControlPosition(label, 1, 3);
                    break;
                case Indent.Right:
                    SetControlPosition(label, 2, 3);
                    break;
            }

            if (helpPicture != null)
            {
                // Help and state pictures are two thirds of the control height and are centred
                // vertically by SetControlPosition.
                SetControlPosition(helpPicture, 13, 14, 2 * this.Height / 3);
            }

            if (statePicture != null)
            {
                SetControlPosition(statePicture, 3, 4, 2 * this.Height / 3);
            }
            TruncateLabel(label, slabel);
        }

        /// <summary>
        /// This method has to check if all necessary information was given AND
        /// if the input has a valid format
        /// </summary>
        public virtual bool ValidateInputFormat()
        {
            return true;
        }

        /// <summary>
        /// This method should check if all necessary information was given AND
        /// if the input has a valid format
        /// </summary>
        protected virtual bool DoInputCheck(Format format, int formatInfo, string testValue)
        {
            return true;
        }

        protected virtual void SetFont(System.Drawing.Font font)
        {
            try
            {
                // A failing font assignment is only written to debug output.
                foreach (System.Windows.Forms.Control ctrl in this.Controls) ctrl.Font = font;
            }
            catch (Exception)
            {
                System.Diagnostics.Debug.WriteLine("SetFont::Exception: Font = " + (font != null ? font.Name : "NULL"));
            }
        }

        protected override void OnSystemColorsChanged(EventArgs e)
        {
            // A system colour change resets every child control to the menu font.
            this.SetFont(System.Windows.Forms.SystemInformation.MenuFont);
            this.Invalidate(true);
            base.OnSystemColorsChanged(e);
        }

        //Label set-get
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Label
        {
            get { return slabel; }
            set
            {
                // fullLabel keeps the untruncated text for requiredLabelHeight; slabel is what
                // truncation and tooltips compare against.
                fullLabel = value;
                slabel = value;
                TruncateLabel(label, slabel);
            }
        }

        /// <summary>
        /// returns (and creates/truncates) from a Label (wich is typically too long)
        /// a truncated version that fits on the screen.
        /// </summary>
        protected virtual void TruncateLabel(Control ctrl, string labelText)
        {
            Font font = ctrl.Font;
            Graphics g = ctrl.CreateGraphics();

            if (ctrl == label)
            {
                // Measured before truncation, so it always reflects the full label text.
                requiredLabelHeight = g.MeasureString(fullLabel, font, label.Width).Height;
            }

            if (ctrl == label && useAutoLabelHeight)
            {
                ctrl.Text = labelText;
            }
            else if (g.MeasureString(labelText, font).Width > ctrl.Width)
            {
                // Drops one character at a time until the text plus "..." fits. If nothing fits,
                // only "..." is shown.
                string subString = labelText.Substring(0, labelText.Length - 1);
                while (subString.Length > 0)
                {
                    if (g.MeasureString(subString + "...", font).Width > ctrl.Width)
                        subString = subString.Substring(0, subString.Length - 1);
                    else
                    {
                        ctrl.Text = subString + "...";
                        break;
                    }
                }
                if (subString.Length == 0) ctrl.Text = "...";
            }
            else
            {
                ctrl.Text = labelText;
            }

            // Now we got ctrl.Text = new truncated text
            // So we should check for a tooltip
            SetTooltips();
        }

        /// <summary>
        /// Repositions label (left, normal, right)
        /// </summary>
        public Indent Indent
        {
            // Setting Indent triggers a full relayout.
            get { return indent; }
            set
            {
                indent = value;
                RecalcLayout();
            }
        }

        /// <summary>
        /// Help link.
        /// </summary>
        public string HelpLink
        {
            get { return helpLink; }
            set
            {
                helpLink = value;

                // HelpLink and MeasValueStatus share helpPicture, so whichever is set last decides
                // the icon.
                if (helpPicture != null)
                {
                    // HelpEvent enabled?
                    if (helpLink != null && helpLink.Length > 0)
                    {
                        // Yes. Activate help picture
                        helpPicture.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("sgControls.helpdoc.ico"));
                        helpPicture.Cursor = Cursors.Help;
                    }
                    else
                    {
                        // No. Deactivate help picture
                        helpPicture.Image = null;
                        helpPicture.Cursor = Cursors.Default;
                    }
                    helpPicture.Refresh();
                }
            }
        }

        //Analog value status symbol
        public MeasValueStatusSymbol MeasValueStatus
        {
            get { return measValueStatus; }
            set
            {
                measValueStatus = value;
                if (helpPicture != null)
                {
                    if (measValueStatus == MeasValueStatusSymbol.Ok)
                    {
                        helpPicture.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("sgControls.device ok.ico"));//device ok
                    }
                    else if (measValueStatus == MeasValueStatusSymbol.Warning)
                    {
                        helpPicture.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("sgControls.warning.ico"));
                    }
                    else
                    {
                        helpPicture.Image = null;
                    }
                    helpPicture.Refresh();
                }
            }
        }

        //Analog Value Status Symbol Additional Info
        public string MeasValueStatusSymbolInfo
        {
            get { return measValueStatusSymbolInfo; }
            set
            {
                measValueStatusSymbolInfo = value;
                // The status info becomes the tooltip of the shared help picture.
                toolTipControl.SetToolTip(helpPicture, measValueStatusSymbolInfo);
            }
        }

        /// <summary>
        /// Checks if the explicit ToolTip has to be shown
        /// and if the truncated label has be shown as ToolTip.
        /// </summary>
        protected virtual void SetTooltips()
        {
            // Do we have an explicit tooltip?
            if (ToolTip == null || ToolTip == String.Empty)
            {
                // No explicit tooltip has been set.
                if (this.label.Text != slabel)
                {
                    // truncation happened.
                    // show full label as tooltip
                    toolTipControl.SetToolTip(label, slabel);
                }
                else
                {
                    // no truncation has happened, but maybe a previous explicit tooltip has been deleted.
                    toolTipControl.SetToolTip(label, null);
                }
            }
            else
            {
                // We have an explicit tooltip. Show it, no matter if the label has been truncated or not.
                toolTipControl.SetToolTip(label, ToolTip);
            }

            // Do the same for the statephoto tooltip
            if (statePicture != null ) toolTipControl.SetToolTip(statePicture, this.ToolTipStatus);
        }

        /// <summary>
        /// Explicit tooltip.
        /// </summary>
        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                toolTip = value;
                SetTooltips();
            }
        }

        /// <summary>
        /// Specifies the tooltip for the state picture.
        /// </summary>
        public string ToolTipStatus
        {
            get { return toolTipStatus; }
            set
            {
                this.toolTipStatus = value;
                SetTooltips();
            }
        }

        /// <summary>
        /// State (normal, modified, protected). Needed for DeviceKit
        /// </summary>
        public State State
        {
            get { return state; }
            set
            {
                // The picture is made visible for every state. Normal shows an empty picture that
                // still takes up layout space.
                state = value;
                if (statePicture != null)
                {
                    switch (state)
                    {
                        case State.ValidModified: statePicture.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("sgControls.valid modified.ico")); break;
                        case State.InvalidModified: statePicture.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("sgControls.invalid modified.ico")); break;
                        case State.Protected: statePicture.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("sgControls.protected.ico")); break;
                        case State.Insecure: statePicture.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("sgControls.insecure value.ico")); break;
                        default: statePicture.Image = null; break;
                    }
                    statePicture.Visible = true;
                    this.RecalcLayout();
                    statePicture.Refresh();
                }
            }
        }

        /// <summary>
        /// Block number. Needed for DeviceKit internal navigation
        /// </summary>
        public string BlockNo
        {
            get { return sBlockNo; }
            set { sBlockNo = value; }
        }

        /// <summary>
        /// Returns x position for tab.\n
        /// This can be used to position child controls.\n
        /// 0 tab is at left border, 21st is at the right border.\n
        /// If tab is out of range, ArgumentOutOfRangeExeption is thrown /n
        /// </summary>
        protected int TabPosition(int tab)
        {
            // Valid tabs are 0 to 21; see GetTabPositions.
            if (tab < 0 || tab >= tabPositions.Length) throw new ArgumentOutOfRangeException("tab");
            return tabPositions[tab];
        }

        /// <summary>
        /// Calculates the difference of tab positions. Used to get width for controls.
        /// </summary>
        protected int WidthBetween(int t0, int t1)
        {
            // No range check is made, so an index outside the array throws
            // IndexOutOfRangeException.
            return tabPositions[t0] - tabPositions[t1];
        }

        /// <summary>
        /// Sets control position and controls size
        /// DOING A MAGIC DWIM PROCESS WITH TAB POSITIONS
        /// </summary>
        /// <param name="control"></param>
        /// <param name="from">Tab from</param>
        /// <param name="to"></param>
        protected void SetControlPosition(System.Windows.Forms.Control control, int from, int to)
        {
            SetControlPosition(control, from, to, this.Height);
        }

        protected void SetControlPosition(System.Windows.Forms.Control control, int from, int to, int heigth)
        {
            if (tabPositions == null) throw new ArgumentNullException("tabPositions", "Call SetControlTabPositions first!");

            control.Visible = true;
            // The width spans from tab "from" to tab "to". Labels sit 4 px down, text boxes 1 px
            // down, and pictures are centred.
            control.Width = TabPosition(to) - TabPosition(from);
            control.Height = heigth;

            if (control is System.Windows.Forms.Label)
            {
                control.Location = new Point(TabPosition(from), 4);
            }
            else if (control is System.Windows.Forms.CheckBox)
            {
                // For check boxes, only the "from" tab matters, because the width is replaced by
                // the height.
                control.Location = new Point(TabPosition(from), 0);
                //checkbox allways has the hight of the button (fixed)
                control.Width = control.Height;
            }
            else if (control is System.Windows.Forms.PictureBox)
            {
                control.Location = new Point(TabPosition(from), (this.Height - control.Height) / 2);
            }
            else if (control is System.Windows.Forms.TextBox)
            {
                control.Location = new System.Drawing.Point(TabPosition(from), 1);
            }
            else
            {
                control.Location = new Point(TabPosition(from), 0);
            }
        }

        /// <summary>
        /// Returns true if this is an edit control, false otherwise
        /// </summary>
        private bool IsEditCtrl(Control ctrl)
        {
            Boolean retVal = false;
            if (ctrl is System.Windows.Forms.TextBox) retVal = true;
            if (ctrl is System.Windows.Forms.ComboBox) retVal = true;
            if (ctrl is System.Windows.Forms.CheckBox) retVal = true;
            if (ctrl is System.Windows.Forms.DateTimePicker) retVal = true;
            return retVal;
        }

        #endregion methods

        #region braindead stuff

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTipControl = new System.Windows.Forms.ToolTip(this.components);
            //
            // VvoControl
            //
            this.Name = "sgBaseControl";
            this.Size = new System.Drawing.Size(192, 24);
            this.Resize += new System.EventHandler(this.sgBaseControl_Resize);
            this.Enter += new System.EventHandler(this.sgBaseControl_Enter);
            this.Leave += new System.EventHandler(this.sgBaseControl_Leave);
        }

        private void sgBaseControl_Resize(object sender, EventArgs e)
        {
            RecalcLayout();
        }

        protected void helpPicture_Click(object sender, EventArgs e)
        {
            // Passes HelpLink as the topic; nothing is raised when there are no subscribers.
            if (HelpEvent != null) HelpEvent(this, HelpLink);
        }

        private void sgBaseControl_Enter(object sender, EventArgs e)
        {
            string strFontName = label.Font.Name;
            // Saves the size so that Leave can restore it.
            originalFontSize = label.Font.SizeInPoints;
            label.Font = new Font(strFontName, originalFontSize, FontStyle.Bold);
            // Bold text is wider, so the label is truncated again; Leave repeats this for regular
            // text.
            TruncateLabel(label, slabel);
        }

        private void sgBaseControl_Leave(object sender, EventArgs e)
        {
            string strFontName = label.Font.Name;
            label.Font = new Font(strFontName, originalFontSize, FontStyle.Regular);
            TruncateLabel(label, slabel);
        }

        private byte ChangeColorChannel(Byte channelValue)
        {
            channelValue = (byte)(channelValue - 20);
            if (channelValue > 255) channelValue = 255;
            if (channelValue < 0) channelValue = 0;
            return channelValue;
        }

        protected void DrawHorizontalHelpLine(object sender, PaintEventArgs e)
        {
            float labelTextWidth = e.Graphics.MeasureString(label.Text, label.Font).Width;

            // A 1 px line from the end of the label text toward the right edge, 2 px above the
            // label bottom.
            var rectGradient = new Rectangle(label.Left + (int)labelTextWidth, label.Height - 2, label.Width + label.Height - (int)labelTextWidth, 1);

            float transparent = 40.0F;
            // The line fades in over the first 40 px and out over the last 40 px. For example, a
            // width of 200 gives 0.2.
            float sampleSize = Math.Min(transparent / rectGradient.Width, 0.5f);

            int brighten = 15;
            Color color2 = this.BackColor;
            // Lightens the background by 15 per channel, capped at 255.
            int new_r = color2.R + brighten;
            int new_g = color2.G + brighten;
            int new_b = color2.B + brighten;

            new_r = (new_r < 256) ? new_r : 255;
            new_g = (new_g < 256) ? new_g : 255;
            new_b = (new_b < 256) ? new_b : 255;

            color2 = Color.FromArgb(new_r, new_g, new_b);

            // Nothing is drawn when the label text already fills the span.
            if (rectGradient.Width > 0)
            {
                var brushGradient = new LinearGradientBrush(rectGradient, Color.Transparent, color2, LinearGradientMode.Horizontal);

                float[] blend_factors = { 0.0f, 1.0f, 1.0f, 0.0f };
                float[] blend_positions = { 0.0f, sampleSize, 1.0f - sampleSize, 1.0f };
                var blend = new Blend();
                blend.Factors = blend_factors;
                blend.Positions = blend_positions;
                brushGradient.Blend = blend;

                e.Graphics.FillRectangle(brushGradient, rectGradient);
            }
        }

        #endregion braindead stuff
    }
}
