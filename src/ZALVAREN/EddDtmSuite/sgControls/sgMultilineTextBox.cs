/*
 * Multiline text entry with a label above it, a state picture to the left of the edit box and a
 * vertical scroll bar. ValueToControl writes CurrentValue into the inner text box with the change
 * and key handlers detached, so only typing in the box raises ValueChanged. KeyPressed forwards
 * key presses from the inner box. RecalcLayout stacks the label and the edit box vertically, sizes
 * the box from MaxNumberOfLines and stores the total height in RequiredHeight. ValidateInputFormat
 * accepts the text only if it has fewer line breaks than MaxNumberOfLines and no more characters
 * than FormatInfo.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    public class sgMultilineTextBox : sgBaseControl, IControlSize
    {
        #region members

        // parameters
        const int lineHeightSpace = 8;              // vertical space between two rows
        const int imageSize = 16;                   // size of the state image
        /// <summary>
        /// Created in CreateAdditionalControls. Setters that use it directly, such as Format,
        /// ValueForeColor and ValueBackColor, need that to have happened first.
        /// </summary>
        TextBoxAutoSelect valueTextBox = null;
        /// <summary>
        /// Serves both as the line limit for validation and for sizing the edit box at 14 pixels
        /// per line.
        /// </summary>
        int maxNumberOfLines = 1;
        Format format;
	    /// <summary>
	    /// Read only by ValidateInputFormat, as the maximum text length.
	    /// </summary>
	    int formatInfo;
        string currentValue;
        EditSize editSize;
        bool ronly;

        Color valueForeColor = SystemColors.ControlText;
        /// <summary>
        /// Becomes true once ValueForeColor is assigned and is never reset in this class. From then
        /// on, Readonly no longer chooses the default text color.
        /// </summary>
        bool forceValueForeColor = false;
        Color valueBackColor = SystemColors.Window;
        bool forceValueBackColor = false;

        public event EventHandler ValueChanged = null;
        public event KeyPressEventHandler KeyPressed = null;

        public int MaxNumberOfLines
        {
	        get { return maxNumberOfLines; }
            set 
            { 
                maxNumberOfLines = value;
                // Lays the control out again so the edit box height follows the new line count at
                // once.
                RecalcLayout();
            }
        }

        public Format Format
        {
            get { return format; }
            set
            {
                format = value;
                // Resets the casing to normal and writes the current text into the box again.
                valueTextBox.CharacterCasing = CharacterCasing.Normal;
                ValueToControl();
            }
        }

        public int FormatInfo
        {
            get { return formatInfo; }
            set { formatInfo = value; }
        }

        public string CurrentValue
        {
            get { return currentValue; }
            set
            {
                currentValue = value;
                ValueToControl();
            }
        }

        public EditSize EditSize
        {
            get { return editSize; }
            set { editSize = value; }
        }

        public bool Readonly
        {
            get 
            { 
              return ronly; 
            }
            set 
            {
                // The flag is stored even before the text box exists, but the box's colors and
                // ReadOnly state are set only if it does exist.
                ronly = value;
                if (valueTextBox != null)
                {
                    if (forceValueForeColor) 
                        valueTextBox.ForeColor = valueForeColor; 
                    else 
                        valueTextBox.ForeColor = SystemColors.ControlText;

                    if (forceValueBackColor) 
                        valueTextBox.BackColor = valueBackColor; 
                    else
                    { 
	                    // Without a forced back color, a read-only box gets the control gray and
	                    // an editable box gets the window color.
	                    if (ronly) 
	                    {
                            valueTextBox.BackColor = SystemColors.Control;
	                    }
                        else
                        {
                            valueTextBox.BackColor = SystemColors.Window;
                        }
                    }
                    valueTextBox.ReadOnly = ronly;
                }
            }
        }

        public Color ValueForeColor
        {
            get 
            {
                return valueForeColor;
            }
            set
            {
                valueForeColor = value;
                // Marks the color as forced, so later Readonly changes keep it.
                forceValueForeColor = true;
                valueTextBox.ForeColor = valueForeColor;
            }
        }

        public Color ValueBackColor
        {
            get 
            {
                return valueBackColor; 
            }
            set
            {
                valueBackColor = value;
                forceValueBackColor = true;
                valueTextBox.BackColor = valueBackColor;
            }
        }

        public bool IsMaxLinesOk
        {
            get
            {
                return CheckMaxLines();
            }
        }

        public int RequiredHeight
        {
            // Set only by RecalcLayout; it stays 0 until the first layout.
            get;
            private set;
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
        #endregion

        #region component initialization

        private System.ComponentModel.IContainer components = null;

        public sgMultilineTextBox()
        {
            InitializeComponent();
            // Auto label height is on by default for this control.
            useAutoLabelHeight = true;
        }

        protected override void CreateAdditionalControls()
        {
            base.CreateAdditionalControls();

            valueTextBox = new TextBoxAutoSelect();
            valueTextBox.Multiline = true;
            valueTextBox.ScrollBars = ScrollBars.Vertical;
            Controls.Add(valueTextBox);

            statePicture = new System.Windows.Forms.PictureBox();
            statePicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            statePicture.BackColor = Color.Transparent;
            Controls.Add(statePicture);

            Name = "sgTextBox";
            this.Paint += DrawHorizontalHelpLine;
            // Attached once here; ValueToControl detaches the handlers and attaches them again
            // around each write.
            AttachHandler();
        }

        private void ValueToControl()
        {
            DetachHandler();

            // Keeps the caret position across the text replacement so the cursor does not jump to
            // the start. If the new text is shorter, the TextBox places the caret at the end.
            int positionOfCaret = valueTextBox.SelectionStart;

            valueTextBox.Text = currentValue;

            if (positionOfCaret >= 0) valueTextBox.SelectionStart = positionOfCaret;

            AttachHandler();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion

        #region user processessing

        public override void RecalcLayout()
        {
            base.RecalcLayout();

            // label
            int indent = 1;
            // Indent picks the start column: Left uses 0, Normal 1 and Right 2.
            if (Indent == Indent.Left) indent = 0; else if (Indent == Indent.Right) indent = 2;
            // Pixel positions indexed by column; this layout reads columns up to 14.
            int[] tabStops = GetTabPositions(Width, Height);

            label.Left = tabStops[indent];
            label.Top = 0;
            label.Width = tabStops[11] - tabStops[indent];
            // Measures the height for a wrap width 40 pixels narrower than the label, so the label
            // gets the full text's height when wrapped at that width.
            SizeF sze = CreateGraphics().MeasureString(fullLabel, label.Font, label.Width - 40);
            label.Height = (int)sze.Height;
            label.Text = fullLabel;

            // patch in the help info
            helpPicture.Left = tabStops[14];
            helpPicture.Size = new Size(16, 16);
            helpPicture.Top = label.Top;

            // The edit box starts lineHeightSpace (8) pixels below the bottom of the label.
            int y = label.Top + label.Height + lineHeightSpace;
            
            // layout the edit
            int editLineStart = 5;
            // Small, and any size not listed, starts the edit box at column 5. Normal and Large
            // start it at the label's indent column.
            if (editSize == EditSize.Large) editLineStart = indent; else if (editSize == EditSize.Normal) editLineStart = indent;
            int editLineWidth = tabStops[11] - tabStops[editLineStart];
            int actualEditLineStart = tabStops[editLineStart];
            // The state picture sits imageSize plus 3 pixels to the left of the edit box, level
            // with its top.
            if (statePicture != null) { statePicture.Left = actualEditLineStart - imageSize - 3; statePicture.Size = new Size(16, 16); statePicture.Top = y; }
            // Keeps the box at least 20 pixels wide when the columns are close together.
            if (editLineWidth < 20) editLineWidth = 20;
            valueTextBox.Width = editLineWidth;            
            valueTextBox.Left = actualEditLineStart;
            valueTextBox.Top = y;
            // Example: 3 lines give 14*3+16 = 58 pixels.
            valueTextBox.Height = (14 * maxNumberOfLines) + 16;
            // y is now the bottom of the box plus spacing and becomes RequiredHeight. Example: a
            // 20-pixel label with 3 lines gives 20+8+58+8 = 94.
            y += valueTextBox.Height + lineHeightSpace;

            // set the new height requirement
            RequiredHeight = y;

            this.Refresh();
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
            // Copies the text before raising the event, so handlers that read CurrentValue see the
            // new text.
            currentValue = valueTextBox.Text;
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        /// <summary>
        /// Counts '\n' characters, so n line breaks mean n+1 lines. With a limit of 3, two breaks
        /// pass and three fail. A null value counts as empty text.
        /// </summary>
        private bool CheckMaxLines()
        {
            int numberOfLines = 0;

            foreach (char character in currentValue ?? string.Empty) 
	        {
                if (character == '\n')
                {
                    numberOfLines++;
                }        
	        }

            return numberOfLines < maxNumberOfLines;
        }

        public override bool ValidateInputFormat()
        {
            // Compares the length with FormatInfo, so with FormatInfo 0 any non-empty text fails.
            // Null text passes the length check.
            if (!CheckMaxLines() || (currentValue != null && currentValue.Length > formatInfo))
                return false;

            return true;
        }

        #endregion
    }
}
