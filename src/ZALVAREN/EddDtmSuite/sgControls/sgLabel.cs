/*
 * Shows a non-selectable text label and reports the height it needs through IControlSize. The
 * label can be preceded by an icon loaded from a file path. Setting LeadingIconName loads the file
 * into the leading picture box and lays the control out again. When an icon name is set,
 * RecalcLayout shifts the label to the right and places the icon just left of it. It then puts the
 * state picture after the measured label text and truncates the label.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    public class sgLabel : sgBaseControl, IControlSize
    {
        /// <summary>
        /// Width and height in pixels of the leading icon; also the distance the icon is placed to
        /// the left of the label.
        /// </summary>
        const int imageSize = 20;
        PictureBox leadingPicture = null;
        string leadingIconName = null;

        public sgLabel()
        {
            InitializeComponent();
            // Turning off Selectable keeps focus from landing on a plain label.
            SetStyle(ControlStyles.Selectable, false);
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

        public string LeadingIconName
        {
            get 
            { 
                return leadingIconName; 
            }
            set 
            { 
                // An unchanged value skips the file access and the new layout.
                if (leadingIconName != value)
                {
                    leadingIconName = value;
                    if (!string.IsNullOrEmpty(leadingIconName))
                    {
                        // If the file does not exist, the picture box's visibility is left as it
                        // was, but the name is still stored, so RecalcLayout uses the shifted
                        // layout.
                        FileInfo fi = new FileInfo(leadingIconName);
	                    if (fi.Exists)
	                    {
                            try
                            {
                                // A load failure is ignored, and the box is still shown, possibly
                                // with its previous image.
                                leadingPicture.Load(leadingIconName);
                            }
                            catch (Exception)
                            {}
                            leadingPicture.Visible = true;
	                    }
                    }
                    else
                    {
                        // A null or empty name hides the icon.
                        leadingPicture.Visible = false;
                    }
                    RecalcLayout();
                }
            }
        }

        public int RequiredHeight
        {
            get
            {
                // Adds a fixed 12 pixels to the label height measured by the base class. Example:
                // a measured 15.6 truncates to 15 and gives 27.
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
                Name = "sgLabel";
                Size = new Size(192, 24);
        }
        
        protected override void CreateAdditionalControls()
        {
            base.CreateAdditionalControls();

            statePicture = new System.Windows.Forms.PictureBox();
            statePicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            Controls.Add(statePicture);

            leadingPicture = new System.Windows.Forms.PictureBox();
            leadingPicture.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            leadingPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            leadingPicture.Cursor = System.Windows.Forms.Cursors.Default;
            leadingPicture.Width = imageSize;
            leadingPicture.Height = imageSize;
            leadingPicture.BackColor = Color.Transparent;
            Controls.Add(leadingPicture);            

            Name = "sgLabel";
        }

        //Layout the edit field depending on the size
        public override void RecalcLayout()
        {
            base.RecalcLayout();

            // Only null counts as having no icon. When an icon is set, the start column moves
            // right by one for Left, one for Normal and three for Right.
            if (leadingIconName == null)
            {
                switch (Indent)
                {
                    case Indent.Left: SetControlPosition(label, 0, 13); break;
                    case Indent.Normal: SetControlPosition(label, 1, 13); break;
                    case Indent.Right: SetControlPosition(label, 2, 13); break;
                }
            }
            else
            {
                switch (Indent)
                {
                    case Indent.Left: SetControlPosition(label, 1, 13); break;
                    case Indent.Normal: SetControlPosition(label, 2, 13); break;
                    case Indent.Right: SetControlPosition(label, 5, 13); break;
                }

                // Puts the icon directly before the label, filling the imageSize pixels to its
                // left.
                leadingPicture.Left = label.Left - imageSize;
                leadingPicture.BringToFront();
            }

            Font font = label.Font;
            Graphics g = this.CreateGraphics();

            // The state picture starts after the measured text width, plus the control's height as
            // a gap. Example: text 80 px wide, height 24 and label at 10 give 114.
            statePicture.Left = (int)g.MeasureString(Label, font).Width + Height + label.Left;

            if(statePicture.Image != null)
                statePicture.BringToFront();

            // Runs after positioning, so truncation works with the label's final width.
            TruncateLabel(label, slabel);
            this.Refresh();
        }
    }
}
