/*
 * Draws a horizontal bar whose value is an index into an LED colour map, and lets the user move a
 * thumb over it with the mouse and the keys. Every change goes through the Value setter: Minimum,
 * Maximum, ColorMap, the mouse handlers and OnKeyDown all use it. The setter clamps to
 * minimum..maximum, repaints, and raises ValueChanged only when the value really changes.
 * barRectangle fixes the bar's geometry, and valueToX and xToValue convert between values and
 * pixels over it, so painting, the scale and mouse hits agree. Setting ColorMap resets the range
 * to the colour indexes, which is what ties Value to ColorList.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// A horizontal slider over the colours of an LED colour map: the colours are drawn as a strip
    /// along the bar, the thumb selects one of them (Value and ColorMapIndex are the index in the
    /// map's ColorList). Mouse and arrow keys move the thumb; ValueChanged tells of each move.
    /// </summary>
    public class ColorSlider : Control
    {
        /// <summary>
        /// The range starts at 0..100 with value 30; a non-empty ColorMap replaces this range.
        /// </summary>
        private decimal minimum = 0;
        private decimal maximum = 100;
        private decimal value = 30;
        private LedColorMap colorMap;
        /// <summary>
        /// Set between a left button press on the control and the next mouse up; while it is set,
        /// mouse moves drag the thumb.
        /// </summary>
        private bool mouseDown;

        public event EventHandler ValueChanged;

        public ColorSlider()
        {
            // User painting with double buffering avoids flicker. ResizeRedraw repaints the whole
            // bar on a width change, since every position scales with the width. Selectable lets
            // the control take focus, so the arrow keys reach it.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.Selectable, true);
            // The thumb height also places the bar, which is centred in it, and the scale, which
            // starts below it.
            ThumbSize = new Size(16, 32);
            ColorMapDisplayHeight = 6;
            SmallChange = 1;
            LargeChange = 5;
            ScaleDivisions = 10;
            TickColor = Color.White;
            ThumbInnerColor = Color.White;
            ThumbPenColor = Color.White;
        }

        #region appearance
        public Color BarInnerColor { get; set; }
        public Color BarPenColorTop { get; set; }
        public Color BarPenColorBottom { get; set; }
        public Color ElapsedInnerColor { get; set; }
        public Color ElapsedPenColorTop { get; set; }
        public Color ElapsedPenColorBottom { get; set; }
        public Color ThumbInnerColor { get; set; }
        public Color ThumbPenColor { get; set; }
        public Color TickColor { get; set; }
        public Size BorderRoundRectSize { get; set; }
        public Size ThumbRoundRectSize { get; set; }
        public Size ThumbSize { get; set; }
        /// <summary>A half transparent thumb lets the colour under it show through.</summary>
        public bool DrawSemitransparentThumb { get; set; }
        /// <summary>The thumb is drawn lighter while the mouse is over the control.</summary>
        public bool MouseEffects { get; set; }
        public bool ShowDivisionsText { get; set; }
        public bool ShowSmallScale { get; set; }
        /// <summary>
        /// The number of equal intervals the scale is split into; 0 or less draws no scale.
        /// </summary>
        public decimal ScaleDivisions { get; set; }
        /// <summary>
        /// Short ticks per division interval; they are drawn only with ShowSmallScale and a value
        /// above 0.
        /// </summary>
        public decimal ScaleSubDivisions { get; set; }
        /// <summary>Division texts show value / TickDivide + TickAdd (TickDivide 0: the value).</summary>
        public float TickAdd { get; set; }
        public float TickDivide { get; set; }
        /// <summary>
        /// Height of the bar and colour strip in pixels; values below 1 are drawn 1 high.
        /// </summary>
        public int ColorMapDisplayHeight { get; set; }
        /// <summary>Space in pixels between the control's border and the bar.</summary>
        public new int Padding { get; set; }
        #endregion

        public decimal SmallChange { get; set; }
        public decimal LargeChange { get; set; }

        public decimal Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                // Raising the minimum above the value pulls the value up through the Value setter,
                // which also raises ValueChanged.
                if (this.value < minimum) Value = minimum;
                Invalidate();
            }
        }

        public decimal Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                // Lowering the maximum below the value pulls the value down, also raising
                // ValueChanged.
                if (this.value > maximum) Value = maximum;
                Invalidate();
            }
        }

        public decimal Value
        {
            get { return value; }
            set
            {
                // Clamp example: with range 0..7, a request of 9 gives 7 and a request of -2 gives
                // 0.
                decimal v = Math.Max(minimum, Math.Min(maximum, value));
                // No repaint and no event when the clamped value is unchanged, so repeated key
                // presses at an end stay silent.
                if (v == this.value)
                    return;
                this.value = v;
                Invalidate();
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>The colours shown; the slider then runs over their indexes.</summary>
        public LedColorMap ColorMap
        {
            get { return colorMap; }
            set
            {
                colorMap = value;
                if (colorMap != null && colorMap.ColorList != null && colorMap.ColorList.Length > 0)
                {
                    // The field is set directly, so the Minimum setter's clamp does not run. The
                    // Maximum setter then clamps the value: for example, 8 colours give the range
                    // 0..7 and a value of 30 becomes 7. A null or empty map keeps the old range.
                    minimum = 0;
                    Maximum = colorMap.ColorList.Length - 1;
                }
                Invalidate();
            }
        }

        public int ColorMapIndex
        {
            // The cast drops any fractional part. The mouse always gives whole values; keys give
            // whole values as long as SmallChange and LargeChange are whole.
            get { return (int)value; }
            set { Value = value; }
        }

        private Rectangle barRectangle()
        {
            // Half the thumb width is kept free at each end, so a thumb centred on the first or
            // last value stays inside the control. Example: thumb 16x32, Padding 0 and width 216
            // give a bar starting at x 8, 200 wide, at y 13 and 6 high. Math.Max keeps both sizes
            // at least 1, which also keeps xToValue from dividing by zero.
            int half = ThumbSize.Width / 2;
            return new Rectangle(Padding + half, Padding + (ThumbSize.Height - ColorMapDisplayHeight) / 2,
                Math.Max(1, ClientSize.Width - 2 * (Padding + half)), Math.Max(1, ColorMapDisplayHeight));
        }

        private int valueToX(decimal v)
        {
            Rectangle bar = barRectangle();
            // An empty or inverted range puts the thumb at the bar's left end instead of dividing
            // by zero.
            if (maximum <= minimum)
                return bar.Left;
            // Linear map over the bar. With the bar above and range 0..10, value 3 gives 8 +
            // 3*200/10 = 68, and the maximum lands on bar.Right.
            return bar.Left + (int)((v - minimum) * bar.Width / (maximum - minimum));
        }

        private decimal xToValue(int x)
        {
            Rectangle bar = barRectangle();
            // Inverse of valueToX, rounded to a whole value: x 68 gives 3, and x 75 gives 3.35,
            // which rounds to 3. Points left or right of the bar give values outside the range,
            // which the Value setter clamps.
            decimal v = minimum + (maximum - minimum) * (x - bar.Left) / bar.Width;
            return Math.Round(v);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle bar = barRectangle();
            int xThumb = valueToX(value);
            using (Brush b = new SolidBrush(BarInnerColor))
                g.FillRectangle(b, bar);
            // The elapsed part runs from the bar's left edge to the thumb centre.
            using (Brush b = new SolidBrush(ElapsedInnerColor))
                g.FillRectangle(b, bar.Left, bar.Top, xThumb - bar.Left, bar.Height);
            if (colorMap != null && colorMap.ColorList != null && colorMap.ColorList.Length > 0)
            {
                // Each colour gets an equal share of the bar, e.g. 200 px and 5 colours give 40 px
                // cells. Each cell is drawn one pixel wider, so float positions leave no seam
                // between neighbours. The strip is drawn over the bar and elapsed fills.
                float w = (float)bar.Width / colorMap.ColorList.Length;
                for (int i = 0; i < colorMap.ColorList.Length; i++)
                {
                    LedColor c = colorMap.ColorList[i];
                    using (Brush b = new SolidBrush(Color.FromArgb(c.R, c.G, c.B)))
                        g.FillRectangle(b, bar.Left + i * w, bar.Top, w + 1, bar.Height);
                }
            }
            // The edge lines take the elapsed colours once the thumb is right of the bar's start,
            // that is, once the value is above minimum.
            using (Pen top = new Pen(xThumb > bar.Left ? ElapsedPenColorTop : BarPenColorTop))
                g.DrawLine(top, bar.Left, bar.Top, bar.Right, bar.Top);
            using (Pen bottom = new Pen(xThumb > bar.Left ? ElapsedPenColorBottom : BarPenColorBottom))
                g.DrawLine(bottom, bar.Left, bar.Bottom, bar.Right, bar.Bottom);
            drawScale(g, bar);
            // The thumb is centred on the value's x and spans the full thumb height, starting at
            // the padding.
            Rectangle thumb = new Rectangle(xThumb - ThumbSize.Width / 2, Padding, ThumbSize.Width, ThumbSize.Height);
            int alpha = DrawSemitransparentThumb ? 128 : 255;
            Color inner = Enabled ? ThumbInnerColor : SystemColors.ControlDark;
            // The hover check reads the live mouse position, which is why mouse moves and leaving
            // the control repaint when MouseEffects is on.
            if (MouseEffects && ClientRectangle.Contains(PointToClient(MousePosition)))
                inner = ControlPaint.Light(inner);
            using (Brush b = new SolidBrush(Color.FromArgb(alpha, inner)))
                g.FillRectangle(b, thumb);
            using (Pen p = new Pen(ThumbPenColor))
                g.DrawRectangle(p, thumb);
        }

        /// <summary>Division ticks (with their texts) and, if wanted, the sub division ticks below the bar.</summary>
        private void drawScale(Graphics g, Rectangle bar)
        {
            // No scale is drawn for non-positive divisions or an empty range, where every tick
            // would fall on one x.
            if (ScaleDivisions <= 0 || maximum <= minimum)
                return;
            int y = Padding + ThumbSize.Height;
            using (Pen p = new Pen(TickColor))
            using (Brush text = new SolidBrush(ForeColor))
            {
                for (decimal d = 0; d <= ScaleDivisions; d++)
                {
                    // Tick values are spread evenly, e.g. range 0..100 with 10 divisions gives 0,
                    // 10, …, 100.
                    decimal v = minimum + (maximum - minimum) * d / ScaleDivisions;
                    int x = valueToX(v);
                    g.DrawLine(p, x, y, x, y + 4);
                    if (ShowDivisionsText)
                    {
                        // Example: v 50, TickDivide 10 and TickAdd 1 show 6; the format 0.## drops
                        // trailing zeros.
                        float shown = TickDivide != 0 ? (float)v / TickDivide + TickAdd : (float)v + TickAdd;
                        string s = shown.ToString("0.##");
                        SizeF sz = g.MeasureString(s, Font);
                        g.DrawString(s, Font, text, x - sz.Width / 2, y + 4);
                    }
                    // Sub ticks fill every interval except after the last tick. Example: range
                    // 0..100, 10 divisions and 5 sub divisions put short ticks at v+2, v+4, v+6
                    // and v+8.
                    if (ShowSmallScale && ScaleSubDivisions > 0 && d < ScaleDivisions)
                        for (decimal s = 1; s < ScaleSubDivisions; s++)
                        {
                            int xs = valueToX(v + (maximum - minimum) / ScaleDivisions * s / ScaleSubDivisions);
                            g.DrawLine(p, xs, y, xs, y + 2);
                        }
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            // Taking focus here lets the arrow keys act on the slider after a click.
            Focus();
            mouseDown = true;
            // A press jumps the thumb to the clicked point before any drag.
            Value = xToValue(e.X);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // While the button is held, the thumb follows the mouse; without a drag, moves only
            // repaint for the hover effect.
            if (mouseDown)
                Value = xToValue(e.X);
            else if (MouseEffects)
                Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mouseDown = false;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (MouseEffects)
                Invalidate();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Without this, Left and Right would move focus to another control instead of reaching
            // OnKeyDown.
            return keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Every step goes through Value, so it is clamped and raises ValueChanged. Example: at
            // 6 of 0..7 with LargeChange 5, PageUp gives 7.
            switch (e.KeyCode)
            {
                case Keys.Left: Value = value - SmallChange; break;
                case Keys.Right: Value = value + SmallChange; break;
                case Keys.PageDown: Value = value - LargeChange; break;
                case Keys.PageUp: Value = value + LargeChange; break;
                case Keys.Home: Value = minimum; break;
                case Keys.End: Value = maximum; break;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The thumb's inner colour depends on Enabled, so the control must repaint when
            // Enabled changes.
            Invalidate();
        }
    }
}
