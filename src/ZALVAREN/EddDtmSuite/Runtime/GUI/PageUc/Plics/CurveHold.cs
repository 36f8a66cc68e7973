/*
 * Turns a plain Button into a toggle: each click flips the checked state, shades the button dark
 * when checked or transparent when not, then raises CheckedChanged with the button as sender.
 * Setting Checked in code changes the shade but raises no event.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
     class CurveHold
    {
        private Button holdButton;
        public event EventHandler CheckedChanged;
        private bool visible;
        private bool isChecked;
        private string text;

        public CurveHold(Button bt)
        {
            holdButton = bt;
            holdButton.Click += new EventHandler(holdButton_Click);
        }
        public bool Visible
        {
            get { return visible; }
            // Only Enabled follows this flag, so false greys the button out rather than hiding it.
            set { visible = value; holdButton.Enabled = value; }
        }
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (isChecked)
                {
                    holdButton.BackColor = Color.FromKnownColor(KnownColor.ControlDark);
                }
                else
                {
                    holdButton.BackColor = Color.Transparent;
                }
            }
        }
        public string Text
        {
            get { return text; }
            // Held only here; the button's caption is not changed.
            set { text = value; }
        }
        private void holdButton_Click(object sender, EventArgs e)
        {
            if (isChecked)
            {
                isChecked = false;
                holdButton.BackColor = Color.Transparent;
            }
            else
            {
                isChecked = true;
                holdButton.BackColor = Color.FromKnownColor(KnownColor.ControlDark);
            }
            // Raised after the state and colour change, so handlers read the new Checked value.
            if (CheckedChanged != null)
                CheckedChanged(holdButton, e);
        }
    }
}
