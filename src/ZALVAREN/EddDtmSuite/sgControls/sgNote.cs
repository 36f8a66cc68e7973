/*
 * Non-selectable message line that shows a note, warning or error icon beside wrapped label text.
 * Assigning ErrorTypes loads the matching icon from an embedded resource and lays the control out
 * again. RecalcLayout positions the label and the icon according to Indent, then calls the
 * overridden TruncateLabel. That override sets the full text without shortening it and records the
 * wrapped height that RequiredHeight reports.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
namespace ZALVAREN.EddDtmSuite.sgControls
{
    public class sgNote : sgBaseControl, IControlSize
    {
        ErrorType errortype;
        /// <summary>
        /// Created in CreateAdditionalControls; ErrorTypes changes the image only once the box
        /// exists.
        /// </summary>
        protected PictureBox notePicture = null;

        public sgNote()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.Selectable, false);
        }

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

        protected override void TruncateLabel(Control ctrl, string label)
        {
            // The text is set as given, without truncation; only its height is measured.
            ctrl.Text = label;

            Font font = ctrl.Font;
            Graphics g = ctrl.CreateGraphics();

            if (ctrl == this.label)
            {
                // Measures the full label wrapped at the label's width. RequiredHeight adds 12
                // pixels to this value.
                requiredLabelHeight = g.MeasureString(fullLabel, font, this.label.Width).Height;
            }
        }

        public int RequiredHeight
        {
            get
            {
                return (int)requiredLabelHeight + 12;
            }
        }

        public bool UseAutoLabelHeight
        {
            get
            {
                return useAutoLabelHeight;
            }
            set
            {
                useAutoLabelHeight = value;
            }
        }

        private void InitializeComponent()
        {
            this.Name = "sgNote";
            this.Size = new System.Drawing.Size(192, 24);
        }

        protected override void CreateAdditionalControls()
        {
            base.CreateAdditionalControls();

            notePicture = new System.Windows.Forms.PictureBox();
            notePicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            Controls.Add(notePicture);
            // With AutoSize off, the label keeps the width set by the layout and wraps its text.
            label.AutoSize = false;
            this.Name = "sgLabel";
        }

        //Layout the edit field depending on the size
        public override void RecalcLayout()
        {
            base.RecalcLayout();

            // Left and Normal produce the same layout. Right moves both the icon and the text one
            // column to the right.
            switch (Indent)
            {
                case Indent.Left:
                    SetControlPosition(label, 1, 14);
                    SetControlPosition(notePicture, 0, 1);
                    break;
                case Indent.Normal:
                    SetControlPosition(label, 1, 14);
                    SetControlPosition(notePicture, 0, 1);
                    break;
                case Indent.Right:
                    SetControlPosition(label, 2, 14);
                    SetControlPosition(notePicture, 1, 2);
                    break;
            }

            notePicture.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            if (notePicture.Image != null)
                notePicture.BringToFront();

            // Passes slabel as the text, and the override sets it on the label as is.
            TruncateLabel(label, slabel);
            this.Refresh();
        }
        public ErrorType ErrorTypes
        {
            get
            {
                return errortype;
            }
            set
            {
                errortype = value;
                if (notePicture != null)
                {
                    switch (errortype)
                    {
                        case ErrorType.Note:
                            // Each of the three types loads its icon from an embedded resource of
                            // this assembly; any other value clears the image.
                            notePicture.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("sgControls.info.ico"));
                            break;
                        case ErrorType.Warning:
                            notePicture.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("sgControls.warning.ico"));
                            break;
                        case ErrorType.Error:
                            notePicture.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("sgControls.error.ico"));
                            break;
                        default:
                            notePicture.Image = null;
                            break;
                    }
                    // The box is made visible even when the image has been cleared.
                    notePicture.Visible = true;

                    // Lays out first, which brings a set image to the front, then repaints the
                    // icon.
                    RecalcLayout();
                    notePicture.Refresh();
                }
            }
        }
    }
}
