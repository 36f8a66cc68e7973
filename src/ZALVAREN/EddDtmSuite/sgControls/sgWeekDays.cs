using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// Seven check boxes, Monday to Sunday, for a weekday bit mask: Monday is bit 0 (1), Sunday
    /// bit 6 (64).
    /// </summary>
    public class sgWeekDays : sgBaseControl
    {
        #region privVars

        private uint currentValue;

        // Monday first; the index is the bit number.
        private CheckBox[] dayBoxes;

        public event EventHandler ValueChanged;

        #endregion privVars

        #region constructor

        public sgWeekDays()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "sgWeekDays";
            this.Size = new Size(192, 24);
        }

        protected override void CreateAdditionalControls()
        {
            base.CreateAdditionalControls();

            dayBoxes = new CheckBox[7];
            for (int i = 0; i < dayBoxes.Length; i++)
            {
                dayBoxes[i] = new CheckBox();
                dayBoxes[i].FlatStyle = FlatStyle.Standard;
                dayBoxes[i].CheckedChanged += new EventHandler(MyValueChanged);
                this.Controls.Add(dayBoxes[i]);
            }

            this.statePicture = new PictureBox();
            this.statePicture.SizeMode = PictureBoxSizeMode.StretchImage;
            this.statePicture.BackColor = Color.Transparent;
            this.Controls.Add(this.statePicture);

            this.Name = "sgWeekDays";
            Paint += new PaintEventHandler(DrawHorizontalHelpLine);
        }

        #endregion constructor

        #region properties

        /// <summary>
        /// The bit mask of the checked days. Setting it raises no ValueChanged.
        /// </summary>
        public uint CurrentValue
        {
            get { return currentValue; }
            set
            {
                currentValue = value;
                for (int i = 0; i < dayBoxes.Length; i++)
                {
                    dayBoxes[i].CheckedChanged -= new EventHandler(MyValueChanged);
                    dayBoxes[i].Checked = (currentValue & (1u << i)) != 0;
                    dayBoxes[i].CheckedChanged += new EventHandler(MyValueChanged);
                }
            }
        }

        public string LabelMonday { get { return dayBoxes[0].Text; } set { dayBoxes[0].Text = value; } }
        public string LabelTuesday { get { return dayBoxes[1].Text; } set { dayBoxes[1].Text = value; } }
        public string LabelWednesday { get { return dayBoxes[2].Text; } set { dayBoxes[2].Text = value; } }
        public string LabelThursday { get { return dayBoxes[3].Text; } set { dayBoxes[3].Text = value; } }
        public string LabelFriday { get { return dayBoxes[4].Text; } set { dayBoxes[4].Text = value; } }
        public string LabelSaturday { get { return dayBoxes[5].Text; } set { dayBoxes[5].Text = value; } }
        public string LabelSunday { get { return dayBoxes[6].Text; } set { dayBoxes[6].Text = value; } }

        #endregion properties

        #region layout

        /// <summary>
        /// The days share the space from tab 5 to tab 12 in equal parts.
        /// </summary>
        public override void RecalcLayout()
        {
            base.RecalcLayout();
            if (dayBoxes == null) return;

            int left = TabPosition(5);
            int width = (TabPosition(12) - left) / dayBoxes.Length;
            for (int i = 0; i < dayBoxes.Length; i++)
            {
                dayBoxes[i].Bounds = new Rectangle(left + i * width, 0, width, this.Height);
            }
            this.Refresh();
        }

        private void MyValueChanged(object sender, EventArgs e)
        {
            uint value = 0;
            for (int i = 0; i < dayBoxes.Length; i++)
            {
                if (dayBoxes[i].Checked) value |= 1u << i;
            }
            currentValue = value;
            if (ValueChanged != null) ValueChanged(this, e);
        }

        #endregion layout
    }
}
