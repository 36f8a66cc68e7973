/*
 * Draws a horizontal progress bar with optional centered text. A bordered panel serves only as the
 * frame; the control paints the fill itself in OnPaintBackground. CurrentValue holds a percentage
 * as text. ValueToControl parses it, clamps it to 0..100 and stores the fraction that the paint
 * step multiplies by the frame width. RecalcLayout places the frame according to EditSize and
 * applies the value again.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    public class sgProgress : sgBaseControl
    {
        Panel borderPanel = null;
        /// <summary>
        /// Fraction from 0.0 to 1.0 of the frame width that the bar fills.
        /// </summary>
        double relativeWidth;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created once from ForeColor when the controls are built, so later ForeColor changes do
        /// not alter the text color.
        /// </summary>
        Brush textBrush;
        
        string currentValue;
        EditSize editSize;
        Color barColor;
        string progressText;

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

        public Color BarColor
        {
            get { return barColor; }
            // Only stored; the new color shows at the next repaint.
            set { barColor = value; }
        }

        public string ProgressText
        {
            get { return progressText; }
            // Refresh invalidates and repaints at once, so new text is drawn immediately.
            set { progressText = value; this.Refresh(); }
        }

        public sgProgress()
        {
            InitializeComponent();
        }

        protected override void CreateAdditionalControls()
        {
            base.CreateAdditionalControls();

            barColor = Color.Green;

            borderPanel = new Panel();
            borderPanel.BorderStyle = BorderStyle.FixedSingle;
            // With a transparent panel, the bar painted on this control's background shows through
            // inside the border.
            borderPanel.BackColor = Color.Transparent;
            borderPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            textBrush = new SolidBrush(ForeColor);
            Controls.Add(borderPanel);

            label.AutoSize = false;
            Name = "sgProgress";
        }

        //Layout the edit field depending on the size
        public override void RecalcLayout()
        {
            base.RecalcLayout();

            switch (EditSize)
            {
                case EditSize.Small: SetControlPosition(borderPanel, 5, 10); break;
                case EditSize.Normal:
                // CompactWithExtendedUnit shares the Normal placement.
                case EditSize.CompactWithExtendedUnit:
                    SetControlPosition(borderPanel, 5, 11); break;
                case EditSize.Large: SetControlPosition(borderPanel, 5, 12); break;
            }
            ValueToControl();
            TruncateLabel(label, slabel);
            this.Refresh();
        }

        private void ValueToControl()
        {
            int newValue = 0;
            // Text that does not parse, or null, leaves 0. Examples: "150" clamps to 100, "-5" to
            // 0, "42.5" fails to parse and gives 0, and "42" gives 0.42.
            int.TryParse(currentValue, out newValue);
            if (newValue<0) newValue = 0;
            if (newValue>100) newValue = 100;
            relativeWidth = newValue / 100.0;
            this.Refresh();
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;

            int x = borderPanel.Left;
            int y = borderPanel.Top;
            // Example: a frame 201 pixels wide at 0.5 gives 200*0.5 = 100 pixels of fill.
            int width = (int)((borderPanel.Width-1) * relativeWidth);
            int height = borderPanel.Height - 2;

            Brush backBrush = new SolidBrush(barColor);

            // clear everything
            g.Clear(this.BackColor);

            // draw the progress bar
            g.FillRectangle(backBrush, x, y, width, height);

            // draw the text
            if (!string.IsNullOrEmpty(progressText))
            {
                // Centers the text on the frame by subtracting half its measured size from the
                // frame's midpoint.
                SizeF size = g.MeasureString(progressText, this.Font);
                g.DrawString(progressText, this.Font, textBrush, new PointF(x + borderPanel.Width/2 - size.Width/2, y + height/2 - size.Height/2));
            }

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
    }
}
