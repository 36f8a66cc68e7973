using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// sgControl that displays a label and a picture (like a company logo)
    /// </summary>
    public partial class sgPictureBox : sgBaseControl, IControlSize
    {
        private EditSize editSize;
        private string pictureFilename;
        private PictureBox additionalPicture;
        private int requiredImageHeight;

        /// <summary>
        /// initialize the control
        /// </summary>
        public sgPictureBox()
        {
            InitializeComponent();
            // set default values
            this.Indent = Indent.Normal;
            this.EditSize = EditSize.Normal;
            // Matches the designer height of 24 and is used until a picture loads.
            requiredImageHeight = 24; // normal picture height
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

        /// <summary>
        /// get or set the displayed size of the edit part of this control
        /// </summary>
        public EditSize EditSize
        {
            get { return editSize; }
            set 
            { 
                editSize = value;
            }
        }

        private void InitializeComponent()
        {
            this.Name = "sgPictureBox";
            this.Size = new System.Drawing.Size(192, 24);
        }

        /// <summary>
        /// get or set the filename of the picture to be displayed. The picture is loaded if possible. If the file does not exist,
        /// the picture box will be invisible.
        /// </summary>
        public string PictureFileName
        {
            get { return pictureFilename; }
            set
            {
                // Assigning the same name again does nothing, so a file changed on disk is not
                // reloaded.
                if (pictureFilename != value)
                {
                    pictureFilename = value;
                    // For an empty name, a missing file or a failed load the box is only hidden.
                    // requiredImageHeight keeps its previous value.
                    if (!string.IsNullOrEmpty(pictureFilename))
                    {
                        FileInfo fileInfo = new FileInfo(pictureFilename);
                        if (fileInfo.Exists)
                        {
                            try
                            {
                                // load the image from the start
                                additionalPicture.Load(pictureFilename);
                                // Shown only after Load succeeds, so a failed load falls through
                                // to the catch and stays hidden.
                                additionalPicture.Visible = true;
                                // The image height drives RequiredHeight.
                                requiredImageHeight = additionalPicture.Image.Height;
                                additionalPicture.Width = additionalPicture.Image.Width;
                            }
                            catch
                            {
                                additionalPicture.Visible = false;
                            }
                        }
                        else
                        {
                            additionalPicture.Visible = false;
                        }
                    }
                    else
                    {
                        additionalPicture.Visible = false;
                    }
                    // Layout is redone after every change of name, including when the picture is
                    // hidden.
                    this.RecalcLayout();
                }
            }
        }

        /// <summary>
        /// return required height, given the width of the control
        /// </summary>
        public int RequiredHeight 
        {
            // The larger height is cast to int before 10 is added. 40.7 and 24 give 50.
            get  { return (int)Math.Max(requiredLabelHeight, requiredImageHeight)+10; }
        }

        public bool UseAutoLabelHeight
        {
            get { return useAutoLabelHeight; }
            set { useAutoLabelHeight = value; }
        }

        /// <summary>
        /// get or set the horizontal position of the image: 1=beside the label, otherwise right-aligned
        /// </summary>
        public int ImagePosition { get; set; }

        protected override void SetTooltips()
        {
            base.SetTooltips();
        }



        /// <summary>
        /// called during creationfor at the end
        /// </summary>
        protected override void CreateAdditionalControls()
        {
            base.CreateAdditionalControls();
            // create picture box; its image is set only on demand
            additionalPicture = new PictureBox();
            additionalPicture.Cursor = System.Windows.Forms.Cursors.Default;
            // AutoSize sizes the box to the loaded image.
            additionalPicture.SizeMode = PictureBoxSizeMode.AutoSize;
            this.Controls.Add(additionalPicture);

            this.Paint += new PaintEventHandler(this.DrawHorizontalHelpLine);
        }

        /// <summary>
        /// recalculates the layout, given the current size - only for full layouts. For data slaves, default RecalcLayout() is called instead 
        /// </summary>
        public override void RecalcLayout()
        {
            base.RecalcLayout();
            // The box exists only once CreateAdditionalControls has run.
            if (additionalPicture != null)
            {
                switch (this.ImagePosition)
                {
                    // Only 1 places the image beside the label. Any other value, including the
                    // default 0, right-aligns it.
                    case 1: // beside label
                        switch (this.Indent)
                        {
                            // Right uses tab 2, Normal uses tab 1, and every other indent uses tab
                            // 0.
                            case Indent.Right: additionalPicture.Left = TabPosition(2); break;
                            case Indent.Normal: additionalPicture.Left = TabPosition(1); break;
                            default: additionalPicture.Left = TabPosition(0); break;
                        }
                        // The label starts 10 pixels right of the image. With the image at 20 and
                        // 64 wide, it starts at 94.
                        label.Left = additionalPicture.Left + additionalPicture.Width + 10;
                        label.Width = TabPosition(11) - label.Left - 10;
                        break;
                    default:  // right-aligned
                        additionalPicture.Left = TabPosition(5);
                        // Only the width changes and the label's Left is kept. With the image at
                        // 200 the label is 150 wide.
                        label.Width = additionalPicture.Left - 50;
                        break;
                }
            }
            this.Refresh();
        }

        /// <summary>
        /// Sets the full text without shortening it. Only this control's own label is measured,
        /// wrapped at its width, to supply requiredLabelHeight.
        /// </summary>
        protected override void TruncateLabel(Control ctrl, string label)
        {
            ctrl.Text = label;
            Font font = ctrl.Font;
            Graphics graphics = ctrl.CreateGraphics();
            if (ctrl == this.label)
            {
                requiredLabelHeight = graphics.MeasureString(fullLabel, font, this.label.Width).Height;
            }
        }
    }
}
