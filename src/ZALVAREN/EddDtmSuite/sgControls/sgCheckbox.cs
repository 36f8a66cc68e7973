/*
 * A labelled checkbox built on sgBaseControl, with a state picture so that the base State and
 * ToolTipStatus handling can show an icon. User clicks update CurrentValue and raise ValueChanged,
 * while setting CurrentValue in code changes the box silently.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    public class sgCheckbox : sgBaseControl
    {

        #region privVars

        private bool currentValue;

        // Controls and stuff
        private System.Windows.Forms.CheckBox checkBox;

        #endregion privVars

        #region constructor

        public sgCheckbox()
        {
            // Runs after the base constructor has built and placed the children. The name set here
            // replaces the one set in CreateAdditionalControls, and the size change raises Resize,
            // which lays out again.
            InitializeComponent();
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

        //Value
        public bool CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                currentValue = value;
                // Avoid infinite event recursion
                checkBox.CheckedChanged -= new System.EventHandler(MyValueChanged);
                // With the handler detached, setting Checked keeps currentValue as set above and
                // raises no ValueChanged.
                checkBox.Checked = value;
                checkBox.CheckedChanged += new System.EventHandler(MyValueChanged);
            }
        }

        // Events
        public event EventHandler ValueChanged;

        #endregion properties

        #region braindead stuff

        private void InitializeComponent()
        {
            this.Name = "sgCheckbox";
            this.Size = new System.Drawing.Size(150, 24);
        }

        protected override void CreateAdditionalControls()
        {
            // Create standard controls
            base.CreateAdditionalControls();

            // Create additional controls
            //
            // checkBox
            //
            this.checkBox = new System.Windows.Forms.CheckBox();
            this.checkBox.FlatStyle = FlatStyle.Standard;
            this.checkBox.CheckedChanged += new System.EventHandler(this.MyValueChanged);
            this.Controls.Add(this.checkBox);

            //
            // valueStatePicture
            //
            this.statePicture = new System.Windows.Forms.PictureBox();
            // Base RecalcLayout places this picture between tabs 3 and 4, at two thirds of the
            // control height.
            this.statePicture.SizeMode = PictureBoxSizeMode.StretchImage;
            this.statePicture.BackColor = Color.Transparent;
            this.Controls.Add(this.statePicture);

            //
            // sgButton
            //
            this.Name = "sgButton";
            // Each paint of this control draws the base class's gradient line to the right of the
            // label text.
            Paint += new PaintEventHandler(DrawHorizontalHelpLine);
        }

        /// <summary>
        /// SetControlPosition makes a checkbox square: at 150 by 24 it starts at tab 5, x 75, and
        /// is 24 wide rather than the 46 up to tab 11.
        /// </summary>
        public override void RecalcLayout()
        {
            // Do standard layouting
            base.RecalcLayout();

            // Do layouting of additonal controls
            SetControlPosition(checkBox, 5, 11);
            this.Refresh();
        }

        private bool ValueFromControl()
        {
            return checkBox.Checked;
        }

        private void ValueToControl()
        {
            checkBox.Checked = currentValue;
        }

        private void MyValueChanged(object sender, EventArgs e)
        {
            // The box state is read before ValueChanged is raised, so handlers see the new
            // CurrentValue.
            currentValue = ValueFromControl();
            if (ValueChanged != null) ValueChanged(this, e);
        }

        #endregion braindead stuff
    }
}
