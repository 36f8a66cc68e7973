/*
 * Wraps a WinForms DateTimePicker and keeps its own DateTime copy of the value, which can also be
 * read and written as Unix time in seconds. Setting CurrentValue or CurrentValueUnixTime pushes
 * the value into the inner picker through ValueToControl. ValueToControl unhooks the picker's
 * ValueChanged handler while it writes, so a change made from code raises no ValueChanged on this
 * control. User edits come back through OnValueChanged, which updates the stored value and
 * re-raises ValueChanged. Format and FormatInfo choose between a time, short date, long date or
 * custom time layout; a nonzero FormatInfo gives a 12-hour display whose AM or PM suffix is picked
 * from the current hour.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    public class sgDateTimePicker : sgBaseControl
    {
        public event EventHandler ValueChanged = null;
        DateTimePicker dateTimePicker = null;
        /// <summary>
        /// Reference point for CurrentValueUnixTime. DateTime subtraction and AddSeconds ignore
        /// Kind, so the conversion takes currentValue's clock reading as it is, with no time-zone
        /// shift.
        /// </summary>
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        DateTime currentValue = new DateTime();
        EditSize editSize;
	    EditFormat format;
        /// <summary>
        /// Only compared with zero. When Format is CustomTimeFormat, 0 selects a 24-hour layout and
        /// any other value a 12-hour layout.
        /// </summary>
        int formatInfo;

        public enum EditFormat { Time = 0, ShortDate = 1, LongDate = 2, CustomTimeFormat = 3 };

        public sgDateTimePicker()
        {
            Indent = Indent.Normal;
            EditSize = EditSize.Normal;  
            currentValue = DateTime.Now;
            // The field is set rather than the property, so SetFormat does not run here. The
            // picker gets its initial Time format when it is created.
            format = EditFormat.Time;
        }

        public DateTime CurrentValue
        {
            get { return currentValue; }
            set 
            { 
                currentValue = value;
                ValueToControl();
            }
        }

        public double CurrentValueUnixTime
        {
            // Example: a value one day after the epoch gives 86400.0. Fractions of a second are
            // kept because TotalSeconds is a double.
            get { return (currentValue - epoch).TotalSeconds; }
            set 
            { 
                currentValue = epoch.AddSeconds(value); 
                ValueToControl();
            }
        }

        public EditSize EditSize
        {
            get { return editSize; }
            // Only stored; the new size takes effect at the next RecalcLayout.
            set { editSize = value; }
        }

        public EditFormat Format
        {
            get { return format; }
            set
            {
                format = value;
                // SetFormat works on the inner picker, so this setter needs
                // CreateAdditionalControls to have run first.
                SetFormat();
            }
        }

        public int FormatInfo
        {
            get { return formatInfo; }
            set
            {
                formatInfo = value;
                // Reapplies the layout, so a switch between 24-hour and 12-hour display shows at
                // once.
                SetFormat();
            }
        }

        protected override void CreateAdditionalControls()
        {
            base.CreateAdditionalControls();
            
            dateTimePicker = new DateTimePicker();
            // Matches the Time default of the format field, so the picker shows time with up-down
            // buttons before any Format is assigned.
            dateTimePicker.Format = DateTimePickerFormat.Time;
            dateTimePicker.ShowUpDown = true;
            Controls.Add(dateTimePicker);

            statePicture = new System.Windows.Forms.PictureBox();
            statePicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            statePicture.BackColor = Color.Transparent;
            Controls.Add(statePicture);

            // The handler is attached once here. Each later write in ValueToControl removes it and
            // adds it back as a pair.
            AttachHandler();
            this.Paint += DrawHorizontalHelpLine;
        }

        private void AttachHandler()
        {
            dateTimePicker.ValueChanged += OnValueChanged;
        }

        private void DetachHandler()
        {
            dateTimePicker.ValueChanged -= OnValueChanged;
        }

        private void ValueToControl()
        {
            // Detaching first keeps the assignment below from firing OnValueChanged.
            DetachHandler();
            try
            {
            dateTimePicker.Value = currentValue;
            // The 12-hour layout carries a fixed AM or PM literal, so it has to be picked again
            // whenever the hour changes. Example: 14:05 selects the PM layout and shows 2:05:00
            // PM.
            if (format == EditFormat.CustomTimeFormat)
                if (FormatInfo == 0)
                {
                }
                else
                {
                    if (dateTimePicker.Value.Hour >= 12)
                        dateTimePicker.CustomFormat = "h:mm:ss 'PM";
                    else
                        dateTimePicker.CustomFormat = "h:mm:ss 'AM";
                }
            }
            finally
            {
                // Runs even if setting Value throws, for example for a date outside the picker's
                // MinDate to MaxDate range, so the handler is never left detached.
                AttachHandler();
            }
        }

        private DateTime ValueFromControl()
        {
            // Updates the stored value as a side effect and also returns the picker's value.
            currentValue = dateTimePicker.Value;
            return dateTimePicker.Value;
        }

        public override void RecalcLayout()
        {
            base.RecalcLayout();

            switch (EditSize)
            {
                case EditSize.Small: SetControlPosition(dateTimePicker, 5, 10); break;
                // This size uses a wider end column and also hides the help picture.
                case EditSize.CompactWithExtendedUnit: SetControlPosition(dateTimePicker, 5, 19); helpPicture.Visible = false; break;
                case EditSize.Normal: SetControlPosition(dateTimePicker, 5, 11); break;
                case EditSize.Large: SetControlPosition(dateTimePicker, 5, 12); break;
            }

             this.Refresh();
        }

        /// <summary>
        /// Runs only for changes made in the picker itself, because ValueToControl detaches it
        /// during writes from code.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            currentValue = ValueFromControl();
            // Picks the suffix again so that crossing noon with the up-down buttons switches
            // between AM and PM.
            if (format == EditFormat.CustomTimeFormat)
                if (FormatInfo == 0)
                {
                }
                else
                {
                    if (dateTimePicker.Value.Hour >= 12)
                        dateTimePicker.CustomFormat = "h:mm:ss 'PM";
                    else
                        dateTimePicker.CustomFormat = "h:mm:ss 'AM";
                }

            // Passes on the picker's EventArgs, with this control as the sender.
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        private void SetFormat()
        {
            if (format == EditFormat.Time)
            {
                dateTimePicker.Format = DateTimePickerFormat.Time;
                dateTimePicker.ShowUpDown = true;
            }
            else if (format == EditFormat.CustomTimeFormat)
            {
                dateTimePicker.ShowUpDown = true;
                dateTimePicker.Format = DateTimePickerFormat.Custom;
                // FormatInfo 0 gives a 24-hour HH:mm:ss layout. Any other value gives a 12-hour
                // layout whose suffix depends on the picker's current hour; for example, hour 9
                // gives AM.
                if (FormatInfo == 0)
                {
                    dateTimePicker.CustomFormat = "HH:mm:ss";
                }
                else
                {
                    if (dateTimePicker.Value.Hour >= 12)
                        dateTimePicker.CustomFormat = "h:mm:ss 'PM";
                    else
                        dateTimePicker.CustomFormat = "h:mm:ss 'AM";
                }
            }
            else
            {
                // Date layouts use a drop-down calendar instead of up-down buttons. In this branch
                // every format other than ShortDate, that is LongDate, gets the Long layout.
                dateTimePicker.ShowUpDown = false;
                if (format == EditFormat.ShortDate) dateTimePicker.Format = DateTimePickerFormat.Short; else dateTimePicker.Format = DateTimePickerFormat.Long;
            }
        }
    }
}
