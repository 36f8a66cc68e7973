/*
 * A labelled push button built on sgBaseControl. The base constructor calls the overridden
 * CreateAdditionalControls and RecalcLayout before this constructor body runs, so the inner button
 * already exists and is placed. Layout sizes the button between tab positions chosen by EditSize
 * and truncates its text. Clicks on the button are re-raised as this control's Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    public class sgButton : sgBaseControl, IControlSize
    {
        #region privVars

        private EditSize editSize;

        // Controls and stuff
        private Button button;

        // Current values
        private string sbttnText = null;

        #endregion privVars

        #region constructor

        public sgButton()
        {
            // The new size of 136 by 24 raises Resize, whose base handler runs RecalcLayout again.
            InitializeComponent();

            // The setter only stores the value, so the button keeps its width until the next
            // RecalcLayout.
            this.EditSize = EditSize.Normal;
        }

        #endregion constructor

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

        //Value set-get
        public string ButtonText
        {
            get
            {
                return sbttnText;
            }
            set
            {
                sbttnText = value;
                // Text wider than the button is cut and ends in "...".
                TruncateLabel(button, sbttnText);
            }
        }

        public EditSize EditSize
        {
            get { return editSize; }
            set
            {
                editSize = value;
            }
        }

        public Int32 RequiredHeight
        {
            // requiredLabelHeight is the label text height wrapped at the label width, updated on
            // each TruncateLabel of the label; 26.4 gives 26 + 12 = 38.
            get { return (int)requiredLabelHeight + 12; }
        }

        public bool UseAutoLabelHeight
        {
            get { return this.useAutoLabelHeight; }
            set { this.useAutoLabelHeight = value; }
        }

        // Events
        public event EventHandler Click;

        #endregion properties

        #region braindead stuff

        private void InitializeComponent()
        {
            this.Name = "sgButton";
            this.Size = new System.Drawing.Size(136, 24);
        }

        protected override void CreateAdditionalControls()
        {
            // Create standard controls
            base.CreateAdditionalControls();

            // Create additional controls

            //
            // button
            //
            this.button = new System.Windows.Forms.Button();
            this.button.Location = new System.Drawing.Point(0, 3);
            this.button.FlatStyle = FlatStyle.System;
            this.button.Click += new System.EventHandler(this.button_Click);
            this.Controls.Add(this.button);
            //
            // sgButton
            //
            this.Name = "sgButton";
        }

        public override void RecalcLayout()
        {
            // Do standard layouting
            base.RecalcLayout();

            // Do layouting of additonal controls
            switch (this.EditSize)
            {
                // At 136 by 24 the button starts at x 68 and ends at 85, 110 or 112, so its width
                // is 17, 42 or 44.
                case EditSize.Small:
                    SetControlPosition(button, 5, 10);
                    break;
                case EditSize.Normal:
                    SetControlPosition(button, 5, 11);
                    break;
                case EditSize.Large:
                    SetControlPosition(button, 5, 12);
                    break;
            }

            // The button text is truncated again because the button width may have changed.
            TruncateLabel(button, sbttnText);
            this.Refresh();
        }

        private void button_Click(object sender, EventArgs e)
        {
            // This Click event hides the inherited Control.Click. Handlers added through an
            // sgButton reference see inner button clicks, with this control as sender.
            if (Click != null) Click(this, e);
        }

        #endregion braindead stuff
    }
}
