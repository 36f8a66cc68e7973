using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// A labelled single-line value with its unit. The unit is plain text, or a drop-down list once
    /// units have been added with UnitAdd. Format and FormatInfo decide which input is valid.
    /// </summary>
    public class sgTextBox : sgBaseControl
    {
        #region members

        TextBoxAutoSelect valueTextBox = null;
        Label unitLabel = null;
        ComboBox unitList = null;
        // Unit ids in the order of unitList's items.
        List<int> unitIds = new List<int>();
        Format format;
        int formatInfo;
        string currentValue;
        string currentUnit;
        EditSize editSize;
        bool ronly;

        Color valueForeColor = SystemColors.ControlText;
        bool forceValueForeColor = false;
        Color valueBackColor = SystemColors.Window;
        bool forceValueBackColor = false;

        public event EventHandler ValueChanged = null;
        public event KeyPressEventHandler KeyPressed = null;
        public event EventHandler UnitChanged = null;

        #endregion

        #region constructors

        public sgTextBox()
        {
            InitializeComponent();
        }

        public sgTextBox(Format format, int formatInfo) : this()
        {
            Format = format;
            FormatInfo = formatInfo;
        }

        private void InitializeComponent()
        {
            Name = "sgTextBox";
            Size = new Size(192, 24);
        }

        protected override void CreateAdditionalControls()
        {
            base.CreateAdditionalControls();

            valueTextBox = new TextBoxAutoSelect();
            Controls.Add(valueTextBox);

            unitLabel = new Label();
            unitLabel.BackColor = Color.Transparent;
            Controls.Add(unitLabel);

            unitList = new ComboBox();
            unitList.DropDownStyle = ComboBoxStyle.DropDownList;
            unitList.Visible = false;
            unitList.SelectedIndexChanged += OnUnitChanged;
            Controls.Add(unitList);

            statePicture = new PictureBox();
            statePicture.SizeMode = PictureBoxSizeMode.StretchImage;
            statePicture.BackColor = Color.Transparent;
            Controls.Add(statePicture);

            Name = "sgTextBox";
            this.Paint += DrawHorizontalHelpLine;
            AttachHandler();
        }

        #endregion

        #region properties

        public string CurrentValue
        {
            get { return currentValue; }
            set
            {
                currentValue = value;
                ValueToControl();
            }
        }

        /// <summary>
        /// The unit text. With a unit list, the entry of that text is selected; a text the list
        /// does not hold leaves the selection as it is.
        /// </summary>
        public string CurrentUnit
        {
            get { return currentUnit; }
            set
            {
                currentUnit = value;
                unitLabel.Text = value;
                int index = unitList.Items.IndexOf(value ?? "");
                if (index >= 0)
                {
                    unitList.SelectedIndexChanged -= OnUnitChanged;
                    unitList.SelectedIndex = index;
                    unitList.SelectedIndexChanged += OnUnitChanged;
                }
            }
        }

        public Format Format
        {
            get { return format; }
            set
            {
                format = value;
                // Passwords are typed hidden; the upper-case format turns letters to capitals.
                valueTextBox.UseSystemPasswordChar = (format == Format.Password);
                valueTextBox.CharacterCasing = (format == Format.AlphaNumericUpper) ? CharacterCasing.Upper : CharacterCasing.Normal;
            }
        }

        /// <summary>
        /// Maximum length for the text formats, number of digits for Pin.
        /// </summary>
        public int FormatInfo
        {
            get { return formatInfo; }
            set { formatInfo = value; }
        }

        public EditSize EditSize
        {
            get { return editSize; }
            set { editSize = value; }
        }

        public bool Readonly
        {
            get { return ronly; }
            set
            {
                ronly = value;
                // A color set through ValueForeColor or ValueBackColor wins over the read-only
                // defaults.
                valueTextBox.ForeColor = forceValueForeColor ? valueForeColor : SystemColors.ControlText;
                if (forceValueBackColor)
                    valueTextBox.BackColor = valueBackColor;
                else
                    valueTextBox.BackColor = ronly ? SystemColors.Control : SystemColors.Window;
                valueTextBox.ReadOnly = ronly;
            }
        }

        public Color ValueForeColor
        {
            get { return valueForeColor; }
            set
            {
                valueForeColor = value;
                forceValueForeColor = true;
                valueTextBox.ForeColor = valueForeColor;
            }
        }

        public Color ValueBackColor
        {
            get { return valueBackColor; }
            set
            {
                valueBackColor = value;
                forceValueBackColor = true;
                valueTextBox.BackColor = valueBackColor;
            }
        }

        #endregion

        #region units

        public void UnitAdd(int id, string unit)
        {
            unitIds.Add(id);
            unitList.Items.Add(unit);
        }

        public void UnitsClear()
        {
            unitIds.Clear();
            unitList.Items.Clear();
        }

        /// <summary>
        /// Id of the selected unit, -1 without a unit list or selection.
        /// </summary>
        public int CurrentUnitId()
        {
            int index = unitList.SelectedIndex;
            return (index >= 0) ? unitIds[index] : -1;
        }

        private void OnUnitChanged(object sender, EventArgs e)
        {
            currentUnit = unitList.Text;
            unitLabel.Text = currentUnit;
            if (UnitChanged != null)
                UnitChanged(this, e);
        }

        #endregion

        #region layout

        public void SetTextAlign(HorizontalAlignment align)
        {
            valueTextBox.TextAlign = align;
        }

        /// <summary>
        /// The value starts at tab 5. Its end and the unit part depend on EditSize; Large leaves
        /// no room for a unit.
        /// </summary>
        public override void RecalcLayout()
        {
            base.RecalcLayout();
            if (valueTextBox == null) return;

            int valueEnd = 11, unitStart = 17, unitEnd = 12;
            switch (EditSize)
            {
                case EditSize.Small: valueEnd = 10; unitStart = 16; break;
                case EditSize.Large: valueEnd = 12; unitStart = -1; break;
                case EditSize.CompactWithExtendedUnit: valueEnd = 19; unitStart = 20; break;
            }
            SetControlPosition(valueTextBox, 5, valueEnd);

            // With units added the list is shown, otherwise the unit text.
            Control unitControl = (unitIds.Count > 0) ? unitList : unitLabel;
            Control otherControl = (unitControl == unitList) ? unitLabel : unitList;
            if (unitStart >= 0) SetControlPosition(unitControl, unitStart, unitEnd);
            else unitControl.Visible = false;
            otherControl.Visible = false;
            Refresh();
        }

        #endregion

        #region value

        private void ValueToControl()
        {
            DetachHandler();
            // Setting Text moves the caret; it is put back so an update from outside leaves the
            // user's cursor in place, and raises no ValueChanged.
            int positionOfCaret = valueTextBox.SelectionStart;
            valueTextBox.Text = currentValue;
            if (positionOfCaret >= 0) valueTextBox.SelectionStart = positionOfCaret;
            AttachHandler();
        }

        private void AttachHandler()
        {
            valueTextBox.TextChanged += OnValueChanged;
            valueTextBox.KeyPress += OnKeyPressed;
        }

        private void DetachHandler()
        {
            valueTextBox.TextChanged -= OnValueChanged;
            valueTextBox.KeyPress -= OnKeyPressed;
        }

        private void OnKeyPressed(object sender, KeyPressEventArgs e)
        {
            if (KeyPressed != null)
                KeyPressed(this, e);
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            currentValue = valueTextBox.Text;
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        public override bool ValidateInputFormat()
        {
            return DoInputCheck(format, formatInfo, currentValue ?? "");
        }

        /// <summary>
        /// Float and Integer need a number (a comma counts as decimal point), Pin exactly
        /// FormatInfo digits (4 when FormatInfo is 0), String and Password at most FormatInfo
        /// characters, AlphaNumericUpper at most FormatInfo letters or digits.
        /// </summary>
        protected override bool DoInputCheck(Format format, int formatInfo, string testValue)
        {
            double d;
            long l;
            switch (format)
            {
                case Format.Float:
                    return double.TryParse(testValue.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
                case Format.Integer:
                    return long.TryParse(testValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l);
                case Format.Pin:
                    if (testValue.Length != (formatInfo > 0 ? formatInfo : 4)) return false;
                    foreach (char c in testValue) if (c < '0' || c > '9') return false;
                    return true;
                case Format.AlphaNumericUpper:
                    foreach (char c in testValue) if (!char.IsLetterOrDigit(c)) return false;
                    return testValue.Length <= formatInfo;
                case Format.String:
                case Format.Password:
                    return testValue.Length <= formatInfo;
            }
            return true;
        }

        #endregion
    }
}
